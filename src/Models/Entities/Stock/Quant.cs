/*
 * Maps stock on hand for one product at one location (stock.quant), with available and reserved
 * quantities.
 */
using System;

namespace com.evrivo.lib.OdooQuareVan.Models.Entities.Stock
{
    [ModelName("stock.quant")]
    public class Quant : OdooWithoutNameEntity
    {

        /// <summary>
        /// Not nullable, unlike the other dates here, so a new instance holds DateTime.MinValue.
        /// </summary>
        [ModelField("in_date", EOdooFielType.VALUE)]
        public DateTime InDate { get; set; }
        [ModelField("location_id", EOdooFielType.JOIN)]
        public int? LocationId { get; set; }
        [ModelField("product_id", EOdooFielType.JOIN)]
        public int? ProductId { get; set; }

        /// <summary>
        /// Quantities are float, while Move and MoveLine use double.
        /// </summary>
        [ModelField("available_quantity", EOdooFielType.VALUE)]
        public float AvailableQuantity { get; set; }
        [ModelField("reserved_quantity", EOdooFielType.VALUE)]
        public float ReservedQuantity { get; set; }
        [ModelField("product_uom_id", EOdooFielType.JOIN)]
        public int? ProductUomId { get; set; }
    }
}
