/*
 * Reads and writes Odoo catalog and manufacturing records through GenericOdooEntityDao instances
 * built per call from the shared OdooContext configuration. Most product reads share one lazily
 * built OdooDataContext. InitContext fills it once with every category, template, variant value,
 * nomenclature, nomenclature line and studio record. Later DAOs attach that context and mark each
 * include CacheOnly, relying on the preloaded set for related records. Each Add method writes
 * without the shared context and then drops it, so the next read reloads everything.
 * GetNomenclatures instead builds a private context on each call.
 */
using com.evrivo.lib.OdooQuareVan.Dao;
using com.evrivo.lib.OdooQuareVan.Models.Entities.Miscellaneous;
using com.evrivo.lib.OdooQuareVan.Models.Entities.Mrp;
using com.evrivo.lib.OdooQuareVan.Models.Entities.Product;
using com.evrivo.lib.OdooQuareVan.Models.Entities.Studio;

namespace com.evrivo.lib.OdooQuareVan.Services.Implementation
{
    internal class OdooCatalogService : IOdooCatalogService
    {
        /// <summary>
        /// Only read here; every DAO in this class is built from its _config.
        /// </summary>
        private readonly OdooContext _odooContext;
        /// <summary>
        /// Shared preloaded context; null means not built yet, or invalidated by an Add method or
        /// InitDataContext. The null! initializer only silences nullability warnings, and
        /// InitContext tests it for null.
        /// </summary>
        private OdooDataContext _dataContext = null!;

        /// <summary>
        /// Returns the cached context or builds a new one. A single DAO bound to a fresh context
        /// loads all records of each listed type; only the category list is kept directly, and the
        /// other results matter through the context. The context is published only after every load
        /// finishes, so a load that throws leaves _dataContext null and the next call starts over.
        /// </summary>
        private async Task<OdooDataContext> InitContext()
        {
            if (_dataContext != null)
            {
                return _dataContext;
            }

            var dataContext = new OdooDataContext();
            IOdooEntityDao dao = new GenericOdooEntityDao(_odooContext._config) { Context = dataContext };

            // Categories are also kept in a field because GetProductsByCategoryNames maps category
            // names to ids from this list.
            _productCategories = await dao.GetAll<ProductCategory>();
            await dao.GetAll<ProductTemplate>();
            await dao.GetAll<ProductVarianteValue>();
            await dao.GetAll<Nomenclature>();
            await dao.GetAll<NomenclatureLine>();
            await dao.GetAll<StudioConicite>();
            await dao.GetAll<StudioHead>();
            await dao.GetAll<StudioComplexe>();
            await dao.GetAll<StudioDecoupe>();

            return _dataContext = dataContext;
        }

        /// <summary>
        /// Empty until the first context build, so it is only meaningful after InitContext has been
        /// awaited.
        /// </summary>
        private IEnumerable<ProductCategory> _productCategories = new List<ProductCategory>();

        public OdooCatalogService(OdooContext odooContext)
        {
            _odooContext = odooContext;
        }

        public async Task<IEnumerable<Product>> GetAllProducts()
        {
            IOdooEntityDao dao = new GenericOdooEntityDao(_odooContext._config)
            {
                Context = await InitContext()
            };
            var includes = OdooDataInclude.Build<Product>(
                    p => p.ProductCategory,
                    p => p.Template.Variantes,
                    p => p.VarianteValues,
                    p => p.Nomenclatures).ToList();
            // The nested BOM-line path under the Nomenclatures collection is added as a dotted
            // string include alongside the lambda ones; those lines come from the NomenclatureLine
            // records preloaded by InitContext.
            includes.AddRange(
                OdooDataInclude.Build<Product>(
                    new[]
                    {
                        "Nomenclatures.BomLines"
                    })
            );
            dao.Includes = includes;

            // Every include, including the string-based one, is marked CacheOnly; all of the
            // related types were loaded by InitContext.
            foreach (var include in dao.Includes)
            {
                include.CacheOnly = true;
            }

            var products = await dao.GetAll<Product>();

            return products;
        }

        public async Task<IEnumerable<Nomenclature>> GetNomenclatures()
        {
            // Uses its own new context rather than the shared one. Units of measure, routings and
            // by-products, which InitContext does not load, are fetched on each call, and the
            // shared cache is left untouched.
            IOdooEntityDao dao = new GenericOdooEntityDao(_odooContext._config)
            {
                Context = new OdooDataContext()
            };

            await dao.GetAll<ProductTemplate>();
            await dao.GetAll<UnityOfMeasure>();
            await dao.GetAll<NomenclatureLine>();
            await dao.GetAll<RoutingWorkcenter>();
            await dao.GetAll<ByProduct>();

            // Includes are set only after the related types are loaded, since each one is
            // CacheOnly and draws on what this context now holds.
            dao.Includes = OdooDataInclude.Build<Nomenclature>(n => n.Template!, n => n.UnityOfMeasure!, n => n.BomLines!, n => n.RoutingWorkcenters!, n => n.ByProducts!);

            foreach (var include in dao.Includes)
            {
                include.CacheOnly = true;
            }

            var nomenclatures = await dao.GetAll<Nomenclature>();

            return nomenclatures;
        }

        public async Task<IEnumerable<Product>> GetFinishedProducts()
        {
            IOdooEntityDao dao = new GenericOdooEntityDao(_odooContext._config) { Context = await InitContext() };
            dao.Includes = OdooDataInclude.Build<Product>(
                p => p.ProductCategory,
                p => p.Template.Variantes,
                p => p.VarianteValues,
                p => p.Nomenclatures);

            foreach (var include in dao.Includes)
            {
                include.CacheOnly = true;
            }

            // With the leading wildcard this matches names ending in -PF: "CAP-12-PF" matches,
            // while "CAP-PF-12" does not.
            var productCondition = new OdooCondition<Product>(
                p => p.Name,
                OdooOperator.LIKE,
                "%-PF");

            var products = await dao.GetByConditon(productCondition);

            return products;
        }

        public async Task<IEnumerable<Product>> GetProductsWithoutBom()
        {
            IOdooEntityDao dao = new GenericOdooEntityDao(_odooContext._config) { Context = await InitContext() };
            dao.Includes = OdooDataInclude.Build<Product>(
                p => p.ProductCategory,
                p => p.Template.Variantes,
                p => p.VarianteValues,
                p => p.Nomenclatures);

            foreach (var include in dao.Includes)
            {
                include.CacheOnly = true;
            }

            // Comparing the nomenclature id list to false selects products that have no
            // nomenclature attached.
            var productCondition = new OdooCondition<Product>(
                p => p.NomenclatureIds,
                OdooOperator.EQUAL,
                false);

            var products = await dao.GetByConditon(productCondition);

            return products;
        }

        public async Task<Product> AddProduct(Product product)
        {
            // This DAO has no context, so the write does not touch the cache; the cache is then
            // dropped so the new product appears on the next read.
            var dbProduct = await new GenericOdooEntityDao(_odooContext._config).Add(product);

            _dataContext = null!;

            return dbProduct;
        }

        public async Task<Nomenclature> AddNomenclature(Nomenclature nomenclature)
        {
            IOdooEntityDao dao = new GenericOdooEntityDao(_odooContext._config);
            var dbNomenclature = await dao.Add(nomenclature);
            var lines = new List<NomenclatureLine>();
            // BomLines must be non-null. Each line gets the new header's id before it is written,
            // so the header has to be added first. Lines are added one at a time, so a failure
            // partway leaves the header and the earlier lines already added.
            foreach (var line in nomenclature.BomLines!)
            {
                line.NomenclatureId = dbNomenclature.Id;
                var dbLine = await dao.Add(line);
                lines.Add(dbLine);
            }

            // The returned nomenclature carries the lines returned by the DAO, not the input
            // lines.
            dbNomenclature.BomLines = [.. lines];

            _dataContext = null!;

            return dbNomenclature;
        }

        public async Task<FabricationOrder> AddFabricationOrder(FabricationOrder fabrication)
        {
            var fabricationOrder = await new GenericOdooEntityDao(_odooContext._config).Add(fabrication);

            // Invalidated like the other writes, even though fabrication orders are not among the
            // types InitContext preloads.
            _dataContext = null!;

            return fabricationOrder;
        }

        public async Task<WorkcenterProductivity> AddSuivisHoraire(WorkcenterProductivity workcenterProductivity)
        {
            var dbWorkcenterProductivity = await new GenericOdooEntityDao(_odooContext._config).Add(workcenterProductivity);

            _dataContext = null!;

            return dbWorkcenterProductivity;
        }

        public async Task<IEnumerable<Product>> GetProductsByCategoryId(int categoryId)
        {
            IOdooEntityDao dao = new GenericOdooEntityDao(_odooContext._config) { Context = await InitContext() };
            dao.Includes = OdooDataInclude.Build<Product>(
                p => p.ProductCategory,
                p => p.Template.Variantes,
                p => p.VarianteValues,
                p => p.Nomenclatures);

            foreach (var include in dao.Includes)
            {
                include.CacheOnly = true;
            }

            // Filters on the raw category id, so unlike the name-based lookup this does not need
            // the category list.
            var productCondition = new OdooCondition<Product>(
                p => p.CategoryId,
                OdooOperator.EQUAL,
                categoryId);

            var products = await dao.GetByConditon(productCondition);

            return products;
        }

        public async Task<IEnumerable<Product>> GetProductsByCategoryNames(params string[] categoryNames)
        {
            IOdooEntityDao dao = new GenericOdooEntityDao(_odooContext._config) { Context = await InitContext() };

            // Names must match exactly, using ordinal string equality. Several categories with the
            // same name all contribute ids, and if none match, the id array is empty. Example:
            // names Complexe and Teintes against categories 4 Complexe, 7 Teintes and 9 Mandrins
            // give [4, 7].
            var categoriesIds = _productCategories.Where(c => categoryNames.Contains(c.Name)).Select(c => c.Id).ToArray();

            // A lighter include set: the template without its variants, and no nomenclatures.
            dao.Includes = OdooDataInclude.Build<Product>(
                p => p.ProductCategory,
                p => p.Template,
                p => p.VarianteValues);

            foreach (var include in dao.Includes)
            {
                include.CacheOnly = true;
            }

            var productCondition = new OdooCondition<Product>(
                p => p.CategoryId,
                OdooOperator.IN,
                categoriesIds);

            var products = await dao.GetByConditon(productCondition);

            return products;
        }

        public async Task<IEnumerable<Product>> GetFinishedProductsWithoutNomenclature()
        {
            IOdooEntityDao dao = new GenericOdooEntityDao(_odooContext._config) { Context = await InitContext() };
            // Also includes Conicite, TypeTete and Decoupe, which are drawn like the others from
            // the preloaded context.
            dao.Includes = OdooDataInclude.Build<Product>(
                p => p.ProductCategory,
                p => p.Template.Variantes,
                p => p.VarianteValues,
                p => p.Nomenclatures,
                p => p.Conicite,
                p => p.TypeTete,
                p => p.Decoupe);

            foreach (var include in dao.Includes)
            {
                include.CacheOnly = true;
            }

            var productCondition = new OdooCondition<Product>(
                p => p.NomenclatureIds,
                OdooOperator.EQUAL,
                false);

            var productNameCondition = new OdooCondition<Product>(
                p => p.Name,
                OdooOperator.LIKE,
                "%-PF");
            
            // Both conditions go to the DAO in one call, combining the no-nomenclature filter of
            // GetProductsWithoutBom with the -PF name filter of GetFinishedProducts.
            var products = await dao.GetByConditon(productCondition, productNameCondition);

            return products;
        }

        /// <summary>
        /// Each wrapper below passes fixed category names. A product is returned when its category
        /// name exactly equals any of them, so this call can cover up to three categories, or more
        /// if names repeat.
        /// </summary>
        public async Task<IEnumerable<Product>> GetSkirtComplexProducts()
            => await GetProductsByCategoryNames("Complexe", "Complexe BIO", "Complexe standard");

        public async Task<IEnumerable<Product>> GetHeadComplexProducts()
            => await GetProductsByCategoryNames("MP Tête");

        public async Task<IEnumerable<Product>> GetSkirtSemiFinishedProducts()
            => await GetProductsByCategoryNames("Semi fini de jupe");

        public async Task<IEnumerable<Product>> GetHeadSemiFinishedProducts()
            => await GetProductsByCategoryNames("Semi fini de tête");

        public async Task<IEnumerable<Product>> GetFilmMACProducts()
            => await GetProductsByCategoryNames("Film MAC");

        public async Task<IEnumerable<Product>> GetRIMProducts()
            => await GetProductsByCategoryNames("Reference d'impression");

        public async Task<IEnumerable<Product>> GetTeintesProducts()
            => await GetProductsByCategoryNames("Teintes");

        public async Task<IEnumerable<Product>> GetTimbreFiscalProducts()
            => await GetProductsByCategoryNames("Timbres");

        public async Task<IEnumerable<Product>> GetOutillageHELIOProducts()
            => await GetProductsByCategoryNames("Outillage HELIO", "Cylindre");

        public async Task<IEnumerable<Product>> GetOutillageFormageProducts()
            => await GetProductsByCategoryNames("Outillage Formage", "Poinçon Matrice Tête", "Poinçon Matrice Jupe", "Mandrins", "MAC", "Formage manuel");

        /// <summary>
        /// Drops any cached context and rebuilds it immediately, so the bulk load happens now
        /// rather than on the next read.
        /// </summary>
        public async Task InitDataContext()
        {
            _dataContext = null!;
            await InitContext();
        }

        /// <summary>
        /// Treats products as equal by Id alone. Two nulls compare equal, while a null and a
        /// product do not, because the lifted comparison of a null Id with a value is false.
        /// </summary>
        private class ProductComparer : IEqualityComparer<Product?>
        {
            public bool Equals(Product? x, Product? y)
            {
                if (x?.Id == y?.Id)
                {
                    return true;
                }

                return false;
            }

            /// <summary>
            /// Hashes by Id to stay consistent with Equals; this method expects a non-null product.
            /// </summary>
            public int GetHashCode(Product obj)
            {
                return obj.Id.GetHashCode();
            }
        }
    }
}
