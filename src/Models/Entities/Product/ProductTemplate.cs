/*
 * Maps a product template (product.template), the parent of Product variants. It holds the variant
 * ids, the attribute lines and a StudioComplexe join, along with unit and link fields shared with
 * Product.
 */
using System.Collections.Generic;

namespace com.evrivo.lib.OdooQuareVan.Models.Entities.Product
{
    using Studio;

    [ModelName("product.template")]
    public class ProductTemplate : OdooEntity
    {
        [ModelField("uom_id", EOdooFielType.JOIN)]
        public int UnityOfMeasureId { get; set; }
        [ModelField("uom_po_id", EOdooFielType.JOIN)]
        public int UnityOfMeasureBuyId { get; set; }
        [ModelField("x_studio_lien_sharepoint", EOdooFielType.VALUE)]
        public string LienSharePoint { get; set; }
        [ModelField("product_variant_ids", EOdooFielType.VALUE)]
        public int[] VarianteIds { get; set; }
        /// <summary>
        /// Unlike the collections on Product, Variantes and AttributeLines have no initializer.
        /// They are null on a new instance until assigned.
        /// </summary>
        [One2ManyProperty("VarianteIds")]
        public IEnumerable<Product> Variantes { get; set; }
        [ModelField("x_studio_complexe", EOdooFielType.JOIN)]
        public int ComplexeId { get; set; }
        [Many2OneProperty("ComplexeId")]
        public StudioComplexe Complexe { get; set; }
        [ModelField("attribute_line_ids", EOdooFielType.VALUE)]
        public int[] AttributeLineIds { get; set; }
        [One2ManyProperty("AttributeLineIds")]
        public IEnumerable<ProductAttributeLine> AttributeLines { get; set; }
    }
}
