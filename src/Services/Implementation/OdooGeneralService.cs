/*
 * Wraps a generic entity DAO to offer create, delete and query operations, plus a few fixed
 * queries for locations, picking types, tools, work centres, company partners and waiting moves.
 * Most methods hand off to the shared `_dao`. Specification and product-category queries each
 * build a fresh DAO, so they can attach their own context and includes without changing the shared
 * one. Product-category queries use a data context that is built on first use and kept. Each
 * included entity type is preloaded into it once per service instance, then the includes are
 * marked cache-only. Stock per location is computed locally from done move lines.
 */
using com.evrivo.lib.OdooQuareVan.Dao;
using com.evrivo.lib.OdooQuareVan.Models.Entities;
using com.evrivo.lib.OdooQuareVan.Models.Entities.Mrp;
using com.evrivo.lib.OdooQuareVan.Models.Entities.Product;
using System.Collections.Concurrent;
using System.Reflection;
using com.evrivo.lib.OdooQuareVan.Models.Entities.Miscellaneous;
using com.evrivo.lib.OdooQuareVan.Models.Entities.Res;
using com.evrivo.lib.OdooQuareVan.Models.Entities.Stock;
using com.evrivo.lib.OdooQuareVan.Models.Entities.Studio;

namespace com.evrivo.lib.OdooQuareVan.Services.Implementation
{
    internal class OdooGeneralService : IOdooGeneralService
    {
        private readonly OdooContext _odooContext;
        private readonly GenericOdooEntityDao _dao;
        /// <summary>
        /// Built by the first call to InitContext and returned by every later call, so data loaded
        /// into it builds up for the life of the service.
        /// </summary>
        private OdooDataContext _dataContext;
        /// <summary>
        /// Keyed by the include's declared property type, which may be a generic collection type
        /// rather than the entity type itself; only the key's presence is checked.
        /// </summary>
        private ConcurrentDictionary<Type, bool> _contextInitialized = new();

        public OdooGeneralService(OdooContext odooContext)
        {
            this._odooContext = odooContext;
            this._dao = new(_odooContext._config);
        }
        /// <summary>
        /// Returns the cached context, or creates one bound to a new DAO and fills it with all
        /// StudioComplexe records before storing and returning it.
        /// </summary>
        private async Task<OdooDataContext> InitContext()
        {
            if (_dataContext != null)
                return _dataContext;
            var dataContext = new OdooDataContext();
            IOdooEntityDao dao = new GenericOdooEntityDao(_odooContext._config);
            dao.Context = dataContext;
            await dao.GetAll<StudioComplexe>();
            return _dataContext = dataContext;
        }
        public async Task<T> Add<T>(T element) where T : IOdooEntity, new()
        {
            return await _dao.Add<T>(element);
        }
        public async Task<T> Add<T>(T element, string[] insertedFields) where T : IOdooEntity, new()
        {
            return await _dao.Add<T>(element, insertedFields);
        }
        public async Task DeleteById<T>(int id) where T : IOdooEntity, new()
        {
            await _dao.Delete<T>(id);
        }
        public async Task<IEnumerable<T>> GetAll<T>() where T : IOdooEntity, new()
        {
            return await _dao.GetAll<T>();
        }
        public async Task<IEnumerable<T>> GetFiltered<T>(params OdooCondition<T>[] conditions) where T : IOdooEntity, new()
        {
            return await _dao.GetByConditon<T>(conditions);
        }
        public async Task<IEnumerable<T>> GetBySpecification<T>(OdooSpecification<T> specification) where T : IOdooEntity, new()
        {

            // A new DAO keeps the shared _dao's Context, CacheOnly and Includes unchanged by this
            // query's settings.
            GenericOdooEntityDao dao = new(_odooContext._config);
            dao.Context = specification.Context;
            dao.CacheOnly = specification.IncludeOnlyFromContext;
            // Copies IncludeOnlyFromContext onto each include so related data, like the main
            // query, is resolved only from the specification's context when that flag is set.
            foreach (OdooDataInclude include in specification.Includes)
            {
                include.CacheOnly = specification.IncludeOnlyFromContext;
            }
            dao.Includes = specification.Includes;
            return await dao.GetByConditon<T>(specification.Conditions.ToArray());
        }
        public async Task<T> GetById<T>(int id) where T : IOdooEntity, new()
        {
            return await _dao.GetById<T>(id);
        }

        public async Task<IEnumerable<Product>> GetProductsByCategoryIds(IEnumerable<int> categoryIds, params string[] includeStrings)
        {
            // Bound to the shared context from InitContext, so records preloaded here are reused
            // by later calls.
            IOdooEntityDao dao = new GenericOdooEntityDao(_odooContext._config);
            dao.Context = await InitContext();
            OdooCondition<Product> condition = new OdooCondition<Product>
                            (p => p.CategoryId, OdooOperator.IN, categoryIds.ToArray());
            var includes = OdooDataInclude.Build<Product>(includeStrings);
            foreach (var include in includes)
            {
                // Passes the open generic GetAll so LoadIncludes can close it over each include's
                // entity type by reflection.
                await LoadIncludes(dao, typeof(IOdooEntityDao).GetMethod(nameof(IOdooEntityDao.GetAll))!, include);
                // Set after the preload, so when the products are fetched their related records
                // are read from the context instead of being queried again.
                include.CacheOnly = true;
            }
            dao.Includes = includes;
            return await dao.GetByConditon<Product>(condition);
        }

        /// <summary>
        /// Loads every record of the include's entity type into the DAO's context unless that
        /// property type was already loaded, then does the same for each sub-include at any depth.
        /// </summary>
        private async Task LoadIncludes(IOdooEntityDao dao, MethodInfo genericGetAll, OdooDataInclude include)
        {
            if (!_contextInitialized.TryGetValue(include.PropertyType, out var _))
            {
                var finalType = include.PropertyType;
                // For a collection property such as List<X>, the entity to load is the first
                // generic argument X.
                if (finalType.IsGenericType)
                {
                    finalType = finalType.GetGenericArguments()[0];
                }
                await (Task)genericGetAll.MakeGenericMethod(finalType).Invoke(dao, null);
                // Recorded only after the load finishes; sub-includes are still walked even when
                // this type was already loaded.
                _contextInitialized[include.PropertyType] = true;
            }
            foreach (var subInclude in include.SubInclusions)
            {
                await LoadIncludes(dao, genericGetAll, subInclude);
            }
        }

        public async Task<IEnumerable<Location>> GetLocations()
        {
            return await _dao.GetAll<Location>();
        }
        public async Task<IEnumerable<PickingType>> GetPickingTypes()
        {
            return await _dao.GetAll<PickingType>();
        }

        public async Task<IEnumerable<MaintenanceEquipment>> GetTools()
        {
            return await _dao.GetAll<MaintenanceEquipment>();
        }

        public async Task<IEnumerable<Workcenter>> GetWorkCenters()
        {
            return await _dao.GetAll<Workcenter>();
        }
        public async Task<IEnumerable<Partner>> GetPartnersCompany()
        {
            // CompanyType is filtered on the server by the condition and again locally by the
            // Where.
            return (await this.GetFiltered<Partner>(
                new OdooCondition<Partner>(p => p.CompanyType, OdooOperator.EQUAL, "company")
                )).Where(c => c.CompanyType == "company").ToList();
        }

        public async Task<IEnumerable<T>> GetByCondition<T>(object[] conditions)
            where T : IOdooEntity, new() 
            => await _dao.GetRequest<T>(conditions);
        public async Task<List<Dictionary<string, object>>> GetAllFieldsByCondition<T>(object[] conditions, params string[] IgnoredTypes)
            where T : IOdooEntity, new() 
            => await _dao.GetAllFieldsByCondition<T>(conditions, IgnoredTypes);

        /// <summary>
        /// Adds DoneQantity for done move lines of the product whose VersId is the location and
        /// subtracts those whose DeId is the location, giving one total per unit of measure. For
        /// example, inputs of 10 and 5 in unit 1, with outputs of 3 in unit 1 and 2 in unit 4, give
        /// 12 for unit 1 and -2 for unit 4.
        /// </summary>
        public async Task<IEnumerable<StockData>> CalculateStockInLocation(int productId, int locationId)
        {
            var inputs = await this.GetByCondition<MoveLine>(
                [new OdooCondition<MoveLine>(q => q.Status, OdooOperator.EQUAL, "done").ToXmlRpcCondition(),
                    new OdooCondition<MoveLine>(q => q.ArticleId, OdooOperator.EQUAL, productId).ToXmlRpcCondition(),
                    new OdooCondition<MoveLine>(q => q.VersId, OdooOperator.EQUAL, locationId).ToXmlRpcCondition()]);
            var outputs = await this.GetByCondition<MoveLine>(
                [new OdooCondition<MoveLine>(q => q.Status, OdooOperator.EQUAL, "done").ToXmlRpcCondition(),
                    new OdooCondition<MoveLine>(q => q.ArticleId, OdooOperator.EQUAL, productId).ToXmlRpcCondition(),
                    new OdooCondition<MoveLine>(q => q.DeId, OdooOperator.EQUAL, locationId).ToXmlRpcCondition()]);
            var qtyByUom = new Dictionary<int, double>();
            foreach (var inputByUoM in inputs.GroupBy(e => e.UnityOfMeasureId))
            {
                qtyByUom.TryAdd(inputByUoM.Key, 0);
                qtyByUom[inputByUoM.Key] += inputByUoM.Sum(e => e.DoneQantity);
            }
            foreach (var outputByUoM in outputs.GroupBy(e => e.UnityOfMeasureId))
            {
                // TryAdd starts at 0 a unit seen only in outputs, so its total comes out negative.
                qtyByUom.TryAdd(outputByUoM.Key, 0);
                qtyByUom[outputByUoM.Key] -= outputByUoM.Sum(e => e.DoneQantity);
            }
            return qtyByUom.Keys.Select(uomId => new StockData() {
                ProductId = productId,
                LocationId = locationId,
                UomId = uomId,
                Quantity = qtyByUom[uomId]
            });
        }

        public async Task<IEnumerable<Move>> GetAllWaitingDelivery()
        {
            // Prefix-notation domain: the two "&" join the "PF" product match, the "cus"
            // destination match and the OR group; the four "|" join the five state terms. "ilike"
            // is a case-insensitive partial match.
            object[]? conditions = ["&",
                   "&",
                   (new string[] { "product_id", "ilike", "PF" }),
                 (new string[] { "location_dest_id", "ilike", "cus" }),

                    "|",
                        "|",
                            "|",
                                "|",
                                    (new string[] { "state", "=", "draft" }),
                                (new string[] { "state", "=", "waiting" }),
                            (new string[] { "state", "=", "confirmed" }),
                        (new string[] { "state", "=", "partially_available" }),
                    (new string[] { "state", "=", "assigned" })];

            return await _dao.GetRequest<Move>(conditions);
        }
    }
}
