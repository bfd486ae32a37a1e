/*
 * Maps a product attribute (product.attribute). CreateVariant defaults to the always key on a new
 * instance.
 */
namespace com.evrivo.lib.OdooQuareVan.Models.Entities.Product
{
    [ModelName("product.attribute")]
    public class ProductAttribute : OdooEntity
    {
        [ModelField("display_type", EOdooFielType.VALUE)]
        public string DisplayType { get; set; }
        [ModelField("create_variant", EOdooFielType.VALUE)]
        public string CreateVariant { get; set; } = "always";
    }
}
