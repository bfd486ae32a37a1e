/*
 * Maps the maintenance.equipment model and adds its active flag, which is true on a newly
 * constructed instance.
 */
using com.evrivo.lib.OdooQuareVan.Helpers;

namespace com.evrivo.lib.OdooQuareVan.Models.Entities.Miscellaneous
{
    [ModelName("maintenance.equipment")]
    public class MaintenanceEquipment : OdooEntity
    {

        [ModelField("active",EOdooFielType.VALUE)]
        public bool Active { get; set; } = true;
    }
}
