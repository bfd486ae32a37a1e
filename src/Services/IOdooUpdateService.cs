/*
 * Declares asynchronous create-or-update operations for products, nomenclatures and their lines,
 * variants, operations, fabrication orders and their components, work orders and stock move lines.
 * Most take a nullable id of the target record as their first argument and return an int. Records
 * point to each other by int id, so building a structure chains the calls: a product before its
 * nomenclature, a nomenclature before its lines and operations, and a fabrication order before its
 * components and work orders. The fabrication order call has four optional ids that default to
 * null, and the work order call defaults unity to an empty string.
 */
using com.evrivo.lib.OdooQuareVan.Dao;
using com.evrivo.lib.OdooQuareVan.Models.Entities.Product;

namespace com.evrivo.lib.OdooQuareVan.Services
{
    public interface IOdooUpdateService
    {
        /// <summary>
        /// Unlike the catalog service's InitDataContext, this hands the OdooDataContext back to the
        /// caller.
        /// </summary>
        Task<OdooDataContext> InitContext();

        // --- PRODUIT ---
        Task<int> CreateOrUpdateFinishedProduct(
            int? productId, 
            string name,
            int categoryId,
            int conicityId, 
            int? gaufrageId, 
            int centilisationId, 
            string head,
            int cuttingId,
            int? customerId,
            int height,
            string sharePoint,
            bool saleOk,
            bool purchaseOk,
            string complex,
            int? mentionFiscaleId,
            bool crd,
            string BATNumber);

        /// <summary>
        /// unity is optional and defaults to null, so it can be omitted. The other nine arguments
        /// are required.
        /// </summary>
        Task<int> CreateOrUpdateHalfProduct(int? productId,
                                  string name,
                                  int categoryId,
                                  int? customerId,
                                  bool saleOk,
                                  bool purchaseOk,
                                  int step,
                                  int laize,
                                  bool isGeneric,
                                  string? unity = null);

        /// <summary>
        /// Unlike the other product calls, this returns the Product itself rather than an int, and
        /// unity is required here.
        /// </summary>
        Task<Product> CreateOrUpdateRIM(int? productId,
                                  string name,
                                  int categoryId,
                                  string unity);

        // --- NOMENCLATURE ---
        Task<int> CreateOrUpdateNomenclature(
            int? nomenclatureId,
            int productId,
            string unit,
            double quantity,
            bool isVariante);

        /// <summary>
        /// Links a component product to a nomenclature by their ids. toolId is the only reference
        /// that may be null.
        /// </summary>
        Task<int> CreateOrUpdateNomenclatureLine(
            int? nomenclatureLineId,
            int nomenclatureId, 
            int componentId, 
            string unit, 
            double step, 
            double width, 
            double quantity,
            int? toolId);

        /// <summary>
        /// Takes no nullable id of its own. It receives a product id, a value and a characteristic
        /// name, and returns an int.
        /// </summary>
        Task<int> CreateOrGetVariante(int productId, string  variantValue, string caracteristicName);

        // --- OPERATION ---
        Task<int> CreateOrUpdateOperation(int? operationId, 
                                          int nomenclatureId,
                                          string name, 
                                          int seq,
                                          int workcenterId,
                                          int[] toolIds,
                                          double defaultDuration,
                                          double preparationDuration,
                                          int cadence);

        // --- ORDRE DE FABRICATION ---
        Task<int> CreateOrUpdateOrderFabrication(
            int? fabricationOrderId,
            int productId,
            int? nomenclatureId,
            double qty,
            string unity,
            DateTime planned, 
            int? composantLocationId = null,
            int? finishedProductsLocationId = null, 
            int? productionLocationId = null,
            int? ligneDeBonsDeCommandeId = null 
            );

        /// <summary>
        /// nomenclatureLineId may be null while fabricationOrderId is a plain int, so each call
        /// names a fabrication order but need not name a nomenclature line.
        /// </summary>
        Task<int> CreateOrUpdateOrderFabricationComposant(
            int? fabricationOrderComposantId, 
            int? nomenclatureLineId, 
            int fabricationOrderId,
                                         int productId, 
                                         double qty, 
                                         string unity,
                                         string name);

        // --- BON DE TRAVAIL ---
        Task<int> CreateOrUpdateWorkOrder(
            int? workOrderId, 
            int fabricationOrderId, 
            string name, 
            int productId,
                                   int seq,
                                   int workcenterId, 
                                   double defaultDuration, 
                                   DateTime? planned, 
                                   string unity = "");

        // --- MOUVEMENT DE STOCK ---
        Task<int> CreateOrUpdateStockMoveLine(int stockMoveId,
                                           int? moveLineId,
                                           int fromLocationId,
                                           int toLocationId,
                                           int? groupId,
                                           int? ownerId,
                                           double reservedQuantity,
                                           double consumedQuantity);
    }
}
