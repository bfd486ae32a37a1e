/*
 * Maps an operation type (stock.picking.type); Active defaults to true on a new instance.
 */
namespace com.evrivo.lib.OdooQuareVan.Models.Entities.Stock
{
    [ModelName("stock.picking.type")]
    public class PickingType : OdooEntity
    {
        [ModelField("active", EOdooFielType.VALUE)]
        public bool Active { get; set; } = true;
    }
}
