/*
 * Maps a detailed stock move line (stock.move.line), the record listed by
 * FabricationOrder.FinishedProducts. It holds one product quantity moved between two locations
 * under a parent Move, which it names only through MoveId.
 */
using System;

namespace com.evrivo.lib.OdooQuareVan.Models.Entities.Stock
{
    using Models.Entities.Miscellaneous;
    
    [ModelName("stock.move.line")]
    public class MoveLine : OdooWithoutNameEntity
    {
        [ModelField("product_id", EOdooFielType.JOIN)]
        public int ArticleId { get; set; }
        [ModelField("move_id", EOdooFielType.JOIN)]
        public int MoveId { get; set; }
        [Many2OneProperty("ArticleId")]
        public Product.Product Article { get; set; }
        [ModelField("owner_id", EOdooFielType.JOIN)]
        public int OwnerId { get; set; }
        /// <summary>
        /// DoneQantity is the quantity processed, and ReservedQuantity reads product_uom_qty. Both
        /// are expressed in this line's UnityOfMeasure.
        /// </summary>
        [ModelField("qty_done", EOdooFielType.VALUE)]
        public double DoneQantity { get; set; }
        [ModelField("state", EOdooFielType.VALUE)]
        public string Status { get; set; }
        [ModelField("product_uom_qty", EOdooFielType.VALUE)]
        public double ReservedQuantity { get; set; }
        [ModelField("product_uom_id", EOdooFielType.JOIN)]
        public int UnityOfMeasureId { get; set; }
        [Many2OneProperty("UnityOfMeasureId")]
        public UnityOfMeasure UnityOfMeasure { get; set; }
        /// <summary>
        /// De is the source location and Vers the destination; each pairs with its id through
        /// Many2OneProperty.
        /// </summary>
        [ModelField("location_id", EOdooFielType.JOIN)]
        public int DeId { get; set; }
        [Many2OneProperty("DeId")]
        public Location De { get; set; }
        [ModelField("location_dest_id", EOdooFielType.JOIN)]
        public int VersId { get; set; }
        [Many2OneProperty("VersId")]
        public Location Vers { get; set; }
        [ModelField("company_id", EOdooFielType.JOIN)]
        public int CompanyId { get; set; }
        [Many2OneProperty("CompanyId")]
        public Company Societe { get; set; }
        /// <summary>
        /// Both dates are nullable, so absent stamps stay null.
        /// </summary>
        [ModelField("date", EOdooFielType.VALUE)]
        public DateTime? Date { get; set; }
        [ModelField("write_date", EOdooFielType.VALUE)]
        public DateTime? WriteDate { get; set; }
    }
}
