/*
 * Declares asynchronous catalog operations over products, nomenclatures, fabrication orders and
 * workcenter productivity records. Most members return a set of products, each with its own
 * filter, from all products to single named families. The four Add members take one record and
 * return a value of the same type. InitDataContext takes and returns nothing, so whatever it
 * prepares stays inside the implementation.
 */
using com.evrivo.lib.OdooQuareVan.Models.Entities.Mrp;
using com.evrivo.lib.OdooQuareVan.Models.Entities.Product;

namespace com.evrivo.lib.OdooQuareVan.Services
{
    public interface IOdooCatalogService
    {
        Task InitDataContext();
        Task<IEnumerable<Product>> GetAllProducts();
        Task<IEnumerable<Product>> GetFinishedProducts();
        Task<IEnumerable<Product>> GetProductsWithoutBom();
        Task<IEnumerable<Product>> GetProductsByCategoryId(int categoryId);
        Task<IEnumerable<Nomenclature>> GetNomenclatures();
        Task<Product> AddProduct(Product product);
        Task<Nomenclature> AddNomenclature(Nomenclature nomenclature);
        Task<FabricationOrder> AddFabricationOrder(FabricationOrder fabricationOrder);
        Task<WorkcenterProductivity> AddSuivisHoraire(WorkcenterProductivity workcenterProductivity);
        Task<IEnumerable<Product>> GetFinishedProductsWithoutNomenclature();
        /// <summary>
        /// Takes any number of category names, including none, because the names arrive as a params
        /// array.
        /// </summary>
        Task<IEnumerable<Product>> GetProductsByCategoryNames(params string[] categoryNames);
        Task<IEnumerable<Product>> GetSkirtComplexProducts();
        Task<IEnumerable<Product>> GetHeadComplexProducts();
        Task<IEnumerable<Product>> GetSkirtSemiFinishedProducts();
        Task<IEnumerable<Product>> GetHeadSemiFinishedProducts();
        Task<IEnumerable<Product>> GetFilmMACProducts();
        Task<IEnumerable<Product>> GetRIMProducts();
        Task<IEnumerable<Product>> GetTeintesProducts();
        Task<IEnumerable<Product>> GetTimbreFiscalProducts();
        Task<IEnumerable<Product>> GetOutillageHELIOProducts();
        Task<IEnumerable<Product>> GetOutillageFormageProducts();



    }
}
