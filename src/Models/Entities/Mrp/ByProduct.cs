/*
 * Maps one by-product line of an Odoo bill of materials (mrp.bom.byproduct). It holds the product
 * made alongside the main output, its quantity and its unit, and it is listed by
 * Nomenclature.ByProducts.
 */
namespace com.evrivo.lib.OdooQuareVan.Models.Entities.Mrp
{
    [ModelName("mrp.bom.byproduct")]
    public class ByProduct : OdooWithoutNameEntity
    {
        [ModelField("product_id", EOdooFielType.JOIN)]
        public int ProductId { get; set; }
        [Many2OneProperty("ProductId")]
        public Product.Product Product { get; set; }
        [ModelField("product_qty", EOdooFielType.VALUE)]
        public double Quantite { get; set; }
        [ModelField("product_uom_id", EOdooFielType.JOIN)]
        public int UnityOfMeasureId { get; set; }
        [Many2OneProperty("UnityOfMeasureId")]
        public Entities.Miscellaneous.UnityOfMeasure UnityOfMeasure { get; set; }
    }
}
