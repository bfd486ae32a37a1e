/*
 * Maps a template-level attribute value (product.template.attribute.value), the record that
 * Product.VarianteValues lists. It refers to its template, the underlying ProductAttributeValue
 * and its ProductAttributeLine by bare ids only.
 */
namespace com.evrivo.lib.OdooQuareVan.Models.Entities.Product
{
    [ModelName("product.template.attribute.value")]
    public class ProductVarianteValue : OdooEntity
    {
        [ModelField("display_name", EOdooFielType.VALUE)]
        public string DisplayName { get; set; }
        [ModelField("product_tmpl_id", EOdooFielType.JOIN)]
        public int TemplateId { get; set; }
        [ModelField("product_attribute_value_id", EOdooFielType.JOIN)]
        public int ValueId { get; set; }
        [ModelField("attribute_line_id", EOdooFielType.JOIN)]
        public int LineId { get; set; }
    }
}
