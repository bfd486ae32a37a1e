/*
 * Declares asynchronous general access: fixed queries for workcenters, tools, locations, picking
 * types, company partners and waiting moves, plus generic members for types that implement
 * IOdooEntity and have a parameterless constructor. Filtering comes in three forms: typed
 * OdooCondition params, an OdooSpecification, and untyped object[] conditions.
 */
using com.evrivo.lib.OdooQuareVan.Dao;
using com.evrivo.lib.OdooQuareVan.Models.Entities;
using com.evrivo.lib.OdooQuareVan.Models.Entities.Miscellaneous;
using com.evrivo.lib.OdooQuareVan.Models.Entities.Mrp;
using com.evrivo.lib.OdooQuareVan.Models.Entities.Product;
using com.evrivo.lib.OdooQuareVan.Models.Entities.Res;
using com.evrivo.lib.OdooQuareVan.Models.Entities.Stock;

namespace com.evrivo.lib.OdooQuareVan.Services
{
    public interface IOdooGeneralService
    {
        Task<IEnumerable<Workcenter>> GetWorkCenters();
        Task<IEnumerable<MaintenanceEquipment>> GetTools();
        Task<IEnumerable<Location>> GetLocations();
        Task<IEnumerable<PickingType>> GetPickingTypes();
        Task<IEnumerable<Partner>> GetPartnersCompany();
        Task<T> GetById<T>(int id) where T : IOdooEntity, new();
        Task DeleteById<T>(int id) where T : IOdooEntity, new();
        Task<IEnumerable<T>> GetAll<T>() where T : IOdooEntity, new();
        Task<IEnumerable<T>> GetFiltered<T>(params OdooCondition<T>[] conditions) where T : IOdooEntity, new();
        Task<IEnumerable<T>> GetBySpecification<T>(OdooSpecification<T> specification) where T : IOdooEntity, new();
        /// <summary>
        /// The two Add overloads differ only in the field list. This one has none, and the next
        /// takes insertedFields as a plain array rather than as params.
        /// </summary>
        Task<T> Add<T>(T element) where T : IOdooEntity, new();
        Task<T> Add<T>(T element, string[] insertedFields) where T : IOdooEntity, new();
        Task<IEnumerable<Product>> GetProductsByCategoryIds(IEnumerable<int> categoryIds, params string[] includeStrings);
        Task<IEnumerable<T>> GetByCondition<T>(object[] conditions) where T : IOdooEntity, new();

        Task<IEnumerable<Move>> GetAllWaitingDelivery();

        /// <summary>
        /// Returns rows as string-keyed dictionaries rather than typed entities, and IgnoredTypes
        /// is a params array, so it can be left out.
        /// </summary>
        Task<List<Dictionary<string, object>>> GetAllFieldsByCondition<T>(object[] conditions, params string[] IgnoredTypes) where T : IOdooEntity, new();

        /// <summary>
        /// Takes both a product id and a location id and returns a set of StockData, not a single
        /// number.
        /// </summary>
        Task<IEnumerable<StockData>> CalculateStockInLocation(int productId, int locationId);
    }
}
