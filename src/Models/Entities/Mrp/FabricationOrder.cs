/*
 * Maps an Odoo manufacturing order (mrp.production) onto a typed entity. Each many-to-one
 * reference is stored twice: an int id property carries the ModelField attribute, and an object
 * property's Many2OneProperty attribute names that id property as a string, so renaming one means
 * renaming both. One-to-many links pair an int[] of ids with an IEnumerable through
 * One2ManyProperty. Those collections start as empty lists, so a new order exposes no null
 * collections until they are assigned. The order ties a product and bill of materials to stock:
 * raw-material moves, finished move lines, work orders, and the locations between which they run.
 */
using com.evrivo.lib.OdooQuareVan.Models.Entities.Stock;
using System;
using System.Collections.Generic;

namespace com.evrivo.lib.OdooQuareVan.Models.Entities.Mrp
{
    using Miscellaneous;
    using Stock;

    [ModelName("mrp.production")]
    public class FabricationOrder : OdooEntity
    {
        /// <summary>
        /// As a plain int, this id is 0 on a new instance until it is set, unlike the nullable
        /// PlannedDate.
        /// </summary>
        [ModelField("product_id", EOdooFielType.JOIN)]
        public int ArticleId { get; set; }
        [Many2OneProperty("ArticleId")]
        public Product.Product Article { get; set; }
        [ModelField("bom_id", EOdooFielType.JOIN)]
        public int NomenclatureId { get; set; }
        [Many2OneProperty("NomenclatureId")]
        public Nomenclature Nomenclature { get; set; }
        [ModelField("product_qty", EOdooFielType.VALUE)]
        public double QuantityToProduce { get; set; }
        [ModelField("product_uom_id", EOdooFielType.JOIN)]
        public int UnityOfMeasureId { get; set; }
        [Many2OneProperty("UnityOfMeasureId")]
        public UnityOfMeasure UnityOfMeasure { get; set; }
        /// <summary>
        /// Nullable, so an order without a planned start stays null rather than taking a default
        /// DateTime.
        /// </summary>
        [ModelField("date_planned_start", EOdooFielType.VALUE)]
        public DateTime? PlannedDate { get; set; }
        /// <summary>
        /// State and Consumption hold Odoo selection keys as plain strings, and nothing here checks
        /// their values.
        /// </summary>
        [ModelField("state", EOdooFielType.VALUE)]
        public string State { get; set; }
        [ModelField("company_id", EOdooFielType.JOIN)]
        public int CompanyId { get; set; }
        [Many2OneProperty("CompanyId")]
        public Miscellaneous.Company Company { get; set; }
        [ModelField("consumption", EOdooFielType.VALUE)]
        public string Consumption { get; set; }
        /// <summary>
        /// A custom Studio field read as text, so no joined object pairs with it.
        /// </summary>
        [ModelField("x_studio_customet_ass", EOdooFielType.VALUE)]
        public string Client { get; set; }
        [ModelField("production_location_id", EOdooFielType.JOIN)]
        public int EmplacementProductionId { get; set; }
        [Many2OneProperty("EmplacementProductionId")]
        public Stock.Location EmplacementProduction { get; set; }
        [ModelField("location_src_id", EOdooFielType.JOIN)]
        public int EmplacementComposantId { get; set; }
        /// <summary>
        /// A custom Studio join kept as a bare id; unlike the locations around it, no navigation
        /// property resolves it.
        /// </summary>
        [ModelField("x_studio_many2one_field_FPEDb", EOdooFielType.JOIN)]
        public int LigneDeBonsDeCommandeId { get; set; }
        [Many2OneProperty("EmplacementComposantId")]
        public Location EmplacementComposant { get; set; }
        [ModelField("location_dest_id", EOdooFielType.JOIN)]
        public int EmplacementFinishedProductsId { get; set; }
        [Many2OneProperty("EmplacementFinishedProductsId")]
        public Location EmplacementFinishedProducts { get; set; }
        [ModelField("picking_type_id", EOdooFielType.JOIN)]
        public int TypeOperationId { get; set; }
        [Many2OneProperty("TypeOperationId")]
        public PickingType TypeOperation { get; set; }
        [ModelField("move_raw_ids", EOdooFielType.VALUE)]
        public int[] ComponentsIds { get; set; }
        [One2ManyProperty("ComponentsIds")]
        public IEnumerable<Move> Components { get; set; } = new List<Move>();
        /// <summary>
        /// Finished output is linked at stock.move.line level, while the raw materials above are
        /// whole stock.move records.
        /// </summary>
        [ModelField("finished_move_line_ids", EOdooFielType.VALUE)]
        public int[] FinishedProductsIds { get; set; }
        [One2ManyProperty("FinishedProductsIds")]
        public IEnumerable<MoveLine> FinishedProducts { get; set; } = new List<MoveLine>();
        [ModelField("workorder_ids", EOdooFielType.VALUE)]
        public int[] WorkorderIds { get; set; }
        [One2ManyProperty("WorkorderIds")]
        public IEnumerable<Workorder> Workorders { get; set; } = new List<Workorder>();
        /// <summary>
        /// Finished moves are carried as raw ids only, and no collection property here resolves
        /// them.
        /// </summary>
        [ModelField("move_finished_ids", EOdooFielType.VALUE)]
        public int[] MoveFinishedIds { get; set; }
    }
}
