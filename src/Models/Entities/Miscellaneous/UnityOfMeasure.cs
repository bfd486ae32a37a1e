/*
 * Maps the uom.uom model with an active flag that starts as true when constructed.
 */
using com.evrivo.lib.OdooQuareVan.Helpers;

namespace com.evrivo.lib.OdooQuareVan.Models.Entities.Miscellaneous
{
    [ModelName("uom.uom")]
    public class UnityOfMeasure : OdooEntity
    {
        [ModelField("active", EOdooFielType.VALUE)]
        public bool Active { get; set; } = true;
    }
}
