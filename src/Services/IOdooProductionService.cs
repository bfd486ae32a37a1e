/*
 * Declares one asynchronous member that returns a set of FabricationOrder records.
 */
using com.evrivo.lib.OdooQuareVan.Models.Entities.Mrp;

namespace com.evrivo.lib.OdooQuareVan.Services
{
    public interface IOdooProductionService
    {
        Task<IEnumerable<FabricationOrder>> GetFabricationOrders();
    }
}
