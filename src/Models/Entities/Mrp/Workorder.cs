/*
 * Maps mrp.workorder records: the unit of measure, work center, operation, product and production
 * order links, plus the planned start, state and expected duration. Linked unit, work center and
 * production order objects are paired with their id properties through Many2OneProperty.
 */
using System;
using com.evrivo.lib.OdooQuareVan.Models.Entities.Miscellaneous;
using com.evrivo.lib.OdooQuareVan.Helpers;

namespace com.evrivo.lib.OdooQuareVan.Models.Entities.Mrp
{
    [ModelName("mrp.workorder")]
    public class Workorder : OdooEntity
    {

        [ModelField("product_uom_id", EOdooFielType.JOIN)]
        public int UnityOfMeasureId { get; set; }

        [Many2OneProperty(nameof(UnityOfMeasureId))]
        public UnityOfMeasure UnityOfMeasure { get; set; }

        [ModelField("workcenter_id", EOdooFielType.JOIN)]
        public int WorkcenterId { get; set; }

        [Many2OneProperty(nameof(WorkcenterId))]
        public Workcenter Workcenter { get; set; }

        /// <summary>
        /// Nullable, so a work order without an operation keeps null when the link comes back as
        /// false.
        /// </summary>
        [ModelField("operation_id", EOdooFielType.JOIN)]
        public int? OperationId { get; set; }

        [ModelField("date_planned_start", EOdooFielType.VALUE)]
        public DateTime? PlannedDate { get; set; }


        /// <summary>
        /// Stays null when the server returns a non-string such as false.
        /// </summary>
        [ModelField("state", EOdooFielType.VALUE)]
        public string State { get; set; }


        /// <summary>
        /// Reading requires a boxed double; any other runtime type leaves it 0.
        /// </summary>
        [ModelField("duration_expected", EOdooFielType.VALUE)]
        public double Duration { get; set; }


        /// <summary>
        /// Only the product id is mapped; no Many2OneProperty loads the product itself.
        /// </summary>
        [ModelField("product_id", EOdooFielType.JOIN)]
        public int ArticleId { get; set; }

        [ModelField("production_id", EOdooFielType.JOIN)]
        public int FabricationOrderId { get; set; }

        [Many2OneProperty(nameof(FabricationOrderId))]
        public FabricationOrder FabricationOrder { get; set; }

    }
}
