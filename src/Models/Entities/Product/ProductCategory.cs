/*
 * Maps a product category (product.category) together with its complete_name text.
 */
namespace com.evrivo.lib.OdooQuareVan.Models.Entities.Product
{
    [ModelName("product.category")]
    public class ProductCategory : OdooEntity
    {
        [ModelField("complete_name", EOdooFielType.VALUE)]
        public string CompleteName { get; set; }
    }
}
