/*
 * Maps one possible value of a product attribute (product.attribute.value), tied to its attribute
 * by id only.
 */
namespace com.evrivo.lib.OdooQuareVan.Models.Entities.Product
{
    [ModelName("product.attribute.value")]
    public class ProductAttributeValue : OdooEntity
    {
        [ModelField("display_name", EOdooFielType.VALUE)]
        public string DisplayName { get; set; }

        [ModelField("attribute_id", EOdooFielType.JOIN)]
        public int AttributeId { get; set; }
    }
}
