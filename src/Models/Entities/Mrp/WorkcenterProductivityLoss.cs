using com.evrivo.lib.OdooQuareVan.Helpers;

namespace com.evrivo.lib.OdooQuareVan.Models.Entities.Mrp
{
    /// <summary>
    /// Maps the mrp.workcenter.productivity.loss model, whose records are referenced through
    /// loss_id.
    /// </summary>
    [ModelName("mrp.workcenter.productivity.loss")]
    public class WorkcenterProductivityLoss : OdooEntity
    {

    }
}
