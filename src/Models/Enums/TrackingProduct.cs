/*
 * Tracking modes, where each member's ModelField attribute holds the string it maps to.
 */
namespace com.evrivo.lib.OdooQuareVan.Models.Enums
{
    public enum TrackingProduct
    {
        [ModelField("serial", EOdooFielType.VALUE)] SERIAL,
        [ModelField("lot", EOdooFielType.VALUE)] LOT,
        [ModelField("none", EOdooFielType.VALUE)] NONE
    }
}
