/*
 * Maps a stock move (stock.move), the record listed by FabricationOrder.Components. It carries the
 * product and quantity to move, origin and destination locations, and the company. It also has two
 * ids back to manufacturing orders and several custom Studio values.
 */
using System;

namespace com.evrivo.lib.OdooQuareVan.Models.Entities.Stock
{
    using Entities.Miscellaneous;

    [ModelName("stock.move")]
    public class Move : OdooEntity
    {
        [ModelField("product_id", EOdooFielType.JOIN)]
        public int ArticleId { get; set; }
        [Many2OneProperty("ArticleId")]
        public Product.Product Article { get; set; }
        [ModelField("product_uom_qty", EOdooFielType.VALUE)]
        public double QuantiteAConsommer { get; set; }
        [ModelField("product_uom", EOdooFielType.JOIN)]
        public int UnityOfMeasureId { get; set; }
        [ModelField("x_studio_client", EOdooFielType.VALUE)]
        public string Client { get; set; }
        [ModelField("reference", EOdooFielType.VALUE)]
        public string Reference { get; set; }
        [ModelField("origin", EOdooFielType.VALUE)]
        public string Origin { get; set; }
        [ModelField("x_studio_ref_client", EOdooFielType.VALUE)]
        public string Description { get; set; }
        [ModelField("state", EOdooFielType.VALUE)]
        public string State { get; set; }
        /// <summary>
        /// A custom related field read as a plain double, with no join.
        /// </summary>
        [ModelField("x_studio_related_field_OYs7y", EOdooFielType.VALUE)]
        public double Tarif { get; set; }
        [ModelField("propagate_cancel", EOdooFielType.VALUE)]
        public bool PropagateCancel { get; set; }
        [ModelField("location_id", EOdooFielType.JOIN)]
        public int EmplacementOrigineId { get; set; }
        [Many2OneProperty("EmplacementOrigineId")]
        public Location EmplacementOrigine { get; set; }
        [ModelField("location_dest_id", EOdooFielType.JOIN)]
        public int EmplacementDestId { get; set; }
        [Many2OneProperty("EmplacementDestId")]
        public Location EmplacementDest { get; set; }
        [ModelField("company_id", EOdooFielType.JOIN)]
        public int CompanyId { get; set; }
        [Many2OneProperty("CompanyId")]
        public Company Societe { get; set; }
        /// <summary>
        /// Component moves carry raw_material_production_id, while finished-goods moves carry
        /// production_id. Whichever is unset reads 0.
        /// </summary>
        [ModelField("raw_material_production_id", EOdooFielType.JOIN)]
        public int FabricationOrderId { get; set; }
        /// <summary>
        /// Nullable, so a move not created from a bill line keeps null here.
        /// </summary>
        [ModelField("bom_line_id", EOdooFielType.JOIN)]
        public int? BomLineId { get; set; }
        [ModelField("production_id", EOdooFielType.JOIN)]
        public int ProductionFabricationOrderId { get; set; }
        /// <summary>
        /// Nullable, so a move without a delivery date stays null.
        /// </summary>
        [ModelField("x_studio_date_livr", EOdooFielType.VALUE)]
        public DateTime? DateLivr { get; set; }
        /// <summary>
        /// Mapped as VALUE although it holds an id, so no joined object pairs with it.
        /// </summary>
        [ModelField("x_studio_ligne_de_cde_id", EOdooFielType.VALUE)]
        public int CommandLineId { get; set; }
    }
}
