/*
 * Maps an Odoo bill of materials (mrp.bom): the product template it builds, plus the quantity and
 * unit it yields. It has three child collections: component lines, work-centre operations and
 * by-products. Each is an id array paired with a typed list that starts empty. Active defaults to
 * true and three selection fields default to fixed keys, so a new instance already carries those
 * values before anything is assigned.
 */
using System.Collections.Generic;

namespace com.evrivo.lib.OdooQuareVan.Models.Entities.Mrp
{
    using Product;
    using Miscellaneous;

    [ModelName("mrp.bom")]
    public class Nomenclature : OdooWithoutNameEntity
    {
        [ModelField("active", EOdooFielType.VALUE)]
        public bool Active { get; set; } = true;
        /// <summary>
        /// Nullable, so an absent company stays null instead of reading as 0.
        /// </summary>
        [ModelField("company_id", EOdooFielType.JOIN)]
        public int? CompanyId { get; set; }
        [ModelField("product_tmpl_id", EOdooFielType.JOIN)]
        public int TemplateId { get; set; }
        [Many2OneProperty("TemplateId")]
        public ProductTemplate Template { get; set; }
        [ModelField("product_uom_id", EOdooFielType.JOIN)]
        public int UnityOfMeasureId { get; set; }
        [Many2OneProperty("UnityOfMeasureId")]
        public UnityOfMeasure UnityOfMeasure { get; set; }
        [ModelField("product_qty", EOdooFielType.VALUE)]
        public double Quantity { get; set; }
        /// <summary>
        /// The defaults normal, asap and flexible are Odoo selection keys, and they must match the
        /// server's allowed values.
        /// </summary>
        [ModelField("type", EOdooFielType.VALUE)]
        public string TypeNomenclature { get; set; } = "normal";
        [ModelField("ready_to_produce", EOdooFielType.VALUE)]
        public string PreparationState { get; set; } = "asap";
        [ModelField("consumption", EOdooFielType.VALUE)]
        public string FlexibleComsumption { get; set; } = "flexible";
        [ModelField("bom_line_ids", EOdooFielType.VALUE)]
        public int[] BomLineIds { get; set; }
        [One2ManyProperty("BomLineIds")]
        public IEnumerable<NomenclatureLine> BomLines { get; set; } = new List<NomenclatureLine>();
        [ModelField("operation_ids", EOdooFielType.VALUE)]
        public int[] RoutingWorkcenterIds { get; set; }
        [One2ManyProperty("RoutingWorkcenterIds")]
        public IEnumerable<RoutingWorkcenter> RoutingWorkcenters { get; set; } = new List<RoutingWorkcenter>();
        [ModelField("byproduct_ids", EOdooFielType.VALUE)]
        public int[] ByProductsIds { get; set; }
        [One2ManyProperty("ByProductsIds")]
        public IEnumerable<ByProduct> ByProducts { get; set; } = new List<ByProduct>();
        /// <summary>
        /// A specific variant id with no navigation property; Template above is the join that is
        /// resolved to an object.
        /// </summary>
        [ModelField("product_id", EOdooFielType.JOIN)]
        public int VarianteId { get; set; }
    }
}
