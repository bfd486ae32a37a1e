/*
 * Maps a stock location (stock.location); Active defaults to true on a new instance.
 */
namespace com.evrivo.lib.OdooQuareVan.Models.Entities.Stock
{
    [ModelName("stock.location")]
    public class Location : OdooEntity
    {
        [ModelField("active", EOdooFielType.VALUE)]
        public bool Active { get; set; } = true;
    }
}
