/*
 * Maps one component line of a bill of materials (mrp.bom.line). It points back to its
 * Nomenclature through NomenclatureId, and forward to the component product with its unit and
 * quantity.
 */
namespace com.evrivo.lib.OdooQuareVan.Models.Entities.Mrp
{
    using Models.Entities.Miscellaneous;

    [ModelName("mrp.bom.line")]
    public class NomenclatureLine : OdooWithoutNameEntity
    {
        [ModelField("bom_id", EOdooFielType.JOIN)]
        public int NomenclatureId { get; set; }
        [Many2OneProperty("NomenclatureId")]
        public Nomenclature Nomenclature { get; set; }
        [ModelField("product_id", EOdooFielType.JOIN)]
        public int ComponentId { get; set; }
        [Many2OneProperty("ComponentId")]
        public Product.Product Component { get; set; }
        [ModelField("product_uom_id", EOdooFielType.JOIN)]
        public int UnityOfMeasureId { get; set; }
        [Many2OneProperty("UnityOfMeasureId")]
        public UnityOfMeasure UnityOfMeasure { get; set; }
        [ModelField("product_qty", EOdooFielType.VALUE)]
        public double Quantity { get; set; }
        /// <summary>
        /// Pas and Laize are custom Studio numbers. Outillage below is a second product join on the
        /// same line, separate from Component.
        /// </summary>
        [ModelField("x_studio_pas", EOdooFielType.VALUE)]
        public double Pas { get; set; }
        [ModelField("x_studio_laize", EOdooFielType.VALUE)]
        public double Laize { get; set; }
        [ModelField("x_studio_article_outillage", EOdooFielType.JOIN)]
        public int OutillageId { get; set; }
        [Many2OneProperty("OutillageId")]
        public Product.Product Outillage { get; set; }
    }
}
