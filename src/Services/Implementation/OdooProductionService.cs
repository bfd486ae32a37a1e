/*
 * Loads fabrication orders with their related records resolved from an in-memory context. The
 * context is created fresh on each call and filled with every record of nine related entity types.
 * The order's relations are then set as includes and marked cache-only, so the final GetAll links
 * them from that context rather than fetching them separately. Nothing is kept between calls.
 */
using com.evrivo.lib.OdooQuareVan.Dao;
using com.evrivo.lib.OdooQuareVan.Models.Entities;
using com.evrivo.lib.OdooQuareVan.Models.Entities.Product;
using com.evrivo.lib.OdooQuareVan.Models.Entities.Mrp;
using com.evrivo.lib.OdooQuareVan.Models.Entities.Stock;
using com.evrivo.lib.OdooQuareVan.Models.Entities.Miscellaneous;

namespace com.evrivo.lib.OdooQuareVan.Services.Implementation
{
    internal class OdooProductionService : IOdooProductionService
    {
        private readonly OdooContext _odooContext;

        public OdooProductionService(OdooContext odooContext)
        {
            this._odooContext = odooContext;
        }


        public async Task<IEnumerable<FabricationOrder>> GetFabricationOrders()
        {
            IOdooEntityDao dao = new GenericOdooEntityDao(_odooContext._config);
            // A new context per call, so each call fetches all the related tables again.
            OdooDataContext datacontext = new OdooDataContext();
            dao.Context = datacontext;
            await dao.GetAll<Product>();
            await dao.GetAll<Nomenclature>();
            await dao.GetAll<UnityOfMeasure>();
            await dao.GetAll<Company>();
            await dao.GetAll<Location>();
            await dao.GetAll<PickingType>();
            await dao.GetAll<Move>();
            await dao.GetAll<MoveLine>();
            await dao.GetAll<Workorder>();
            // The Article.Nomenclatures path makes a nested include, resolving the product's
            // nomenclatures as well as the product.
            dao.Includes = OdooDataInclude.Build<FabricationOrder>(
                [
                    f => f.Article.Nomenclatures,
                    f => f.Nomenclature,
                    f => f.UnityOfMeasure,
                    f => f.Company,
                    f => f.EmplacementProduction,
                    f => f.EmplacementComposant,
                    f => f.TypeOperation,
                    f => f.Components,
                    f => f.FinishedProducts,
                    f => f.Workorders,
                ]);
            // Cache-only depends on the preloads above; related records not already in the context
            // are not fetched here.
            foreach (OdooDataInclude include in dao.Includes)
            {
                include.CacheOnly = true;
            }
            return await dao.GetAll<FabricationOrder>();
        }
    }
}
