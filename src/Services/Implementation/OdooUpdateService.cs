/*
 * Creates or updates records in an Odoo backend through a generic DAO: finished, half-finished and
 * simple products, product variants, bills of materials and their lines, routing operations,
 * manufacturing orders with their components and work orders, and stock move lines. Every public
 * method builds its own GenericOdooEntityDao from the context configuration. All except the
 * variant method attach the shared data context from InitContext, which on its first call also
 * loads the reference lists that later lookups search by name. Each entity is passed with an
 * explicit list of property names, and optional foreign keys are added to that list only when
 * supplied. A non-null id takes the update path, which throws when Update returns false; a null id
 * creates the record.
 */
using com.evrivo.lib.OdooQuareVan.Dao;
using com.evrivo.lib.OdooQuareVan.Helpers;
using com.evrivo.lib.OdooQuareVan.Models.Entities.Miscellaneous;
using com.evrivo.lib.OdooQuareVan.Models.Entities.Mrp;
using com.evrivo.lib.OdooQuareVan.Models.Entities.Product;
using com.evrivo.lib.OdooQuareVan.Models.Entities.Stock;
using com.evrivo.lib.OdooQuareVan.Models.Entities.Studio;
using com.evrivo.lib.OdooQuareVan.Models.Enums;
using System.Collections.Concurrent;

namespace com.evrivo.lib.OdooQuareVan.Services.Implementation;

/// <summary>
/// Holds per-instance state: the data context and reference lists are loaded once, and
/// manufacturing orders are cached by id, so one instance should serve a whole related sequence of
/// calls.
/// </summary>
public class OdooUpdateService : IOdooUpdateService
{
	private readonly OdooContext _odooContext;
	/// <summary>
	/// Null until InitContext finishes its loads; after that, every InitContext call returns this
	/// same instance.
	/// </summary>
	private OdooDataContext? _dataContext;
	/// <summary>
	/// The reference lists start empty, so a name lookup made before InitContext has run finds
	/// nothing.
	/// </summary>
	private IEnumerable<ProductCategory> _productCategories = new List<ProductCategory>();
	private IEnumerable<StudioConicite> _studioConicites = new List<StudioConicite>();
	private IEnumerable<Gaufrage> _studioGaufrage = new List<Gaufrage>();
	private IEnumerable<Centilisation> _studioCentilisation = new List<Centilisation>();
	private IEnumerable<StudioHead> _studioHead = new List<StudioHead>();
	private IEnumerable<StudioDecoupe> _studioDecoupe = new List<StudioDecoupe>();
	private IEnumerable<StudioComplexe> _studioComplexes = new List<StudioComplexe>();
	/// <summary>
	/// Maps manufacturing order id to the order as read back from Odoo. It is filled by updates in
	/// CreateOrUpdateOrderFabrication and by GetFabricationOrder, and nothing in this class removes
	/// entries.
	/// </summary>
	private IDictionary<int, FabricationOrder> _fabricationOrders = new ConcurrentDictionary<int, FabricationOrder>();
	private IEnumerable<UnityOfMeasure> _uoms = new List<UnityOfMeasure>();

	public OdooUpdateService(OdooContext odooContext)
	{
		_odooContext = odooContext;
	}

	/// <summary>
	/// Loads categories, the studio lookup tables and units of measure with a DAO bound to a new
	/// data context. The field is assigned only after every GetAll has completed, so if one of them
	/// throws, the next call starts the whole load again.
	/// </summary>
	public async Task<OdooDataContext> InitContext()
	{
		if (_dataContext is not null)
		{
			return _dataContext;
		}
		var dataContext = new OdooDataContext();
		IOdooEntityDao dao = new GenericOdooEntityDao(_odooContext._config);
		dao.Context = dataContext;
		_productCategories = await dao.GetAll<ProductCategory>();
		_studioConicites = await dao.GetAll<StudioConicite>();
		_studioGaufrage = await dao.GetAll<Gaufrage>();
		_studioCentilisation = await dao.GetAll<Centilisation>();
		_studioHead = await dao.GetAll<StudioHead>();
		_studioDecoupe = await dao.GetAll<StudioDecoupe>();
		_studioComplexes = await dao.GetAll<StudioComplexe>();
		_uoms = await dao.GetAll<UnityOfMeasure>();
		return _dataContext = dataContext;
	}

	/// <summary>
	/// Builds a stockable, lot-tracked product from the arguments and either updates productId or
	/// creates a new record, returning the product id.
	/// </summary>
	public async Task<int> CreateOrUpdateFinishedProduct(int? productId, string name, int categoryId, int conicityId, int? gaufrageId, int centilisationId, string head, int cuttingId, int? customerId, int height, string sharePoint, bool saleOk, bool purchaseOk, string complex, int? mentionFiscaleId, bool crd, string BATNumber)
	{
		IOdooEntityDao dao = new GenericOdooEntityDao(_odooContext._config);
		dao.Context = await InitContext();

		// The head must match a loaded StudioHead display name, ignoring case and surrounding
		// spaces; for example " Vis " matches "vis". If nothing matches, ArgumentException is
		// thrown before anything is sent.
		StudioHead? studioHead = _studioHead.FirstOrDefault(c => c.DisplayName?.ToLower().Trim() == head?.ToLower().Trim()) ?? throw new ArgumentException($"head not found");
		// The complex is optional: when no display name matches, studioComplexe is null and
		// ComplexeId is neither set nor sent.
		StudioComplexe? studioComplexe = _studioComplexes.FirstOrDefault(c => c.DisplayName?.ToLower().Trim() == complex?.ToLower().Trim());

		// Fields left without a value are set to the -1 placeholder. ClientSpecific uses a lifted
		// comparison, so a null customerId gives false, and so does 0.
		var product = new Product
		{
			Name = name,
			CategoryId = categoryId,
			IdDecoupe = cuttingId,
			Height = height,
			PartnerId = customerId,
			IdConicite = conicityId,
			CentilisationId = centilisationId,
			GaufrageId = gaufrageId ?? -1,
			IdTypeTete = studioHead?.Id ?? -1,
			LinkedContacts = customerId == null ? [] : [(int)customerId!],
			SaleOk = saleOk,
			PurchaseOk = purchaseOk,
			Type = TypeProduct.STOCKABLE.GetOdooFieldValue(),
			Tracking = TrackingProduct.LOT.GetOdooFieldValue(),
			LienSharePoint = sharePoint,
			ComplexeId = studioComplexe?.Id ?? -1,
			MentionFiscaleId = mentionFiscaleId ?? -1,
			CrdPF = crd,
			BatNumber = BATNumber,
			ClientSpecific = customerId > 0
		};

		// These properties are always sent; the optional ones are appended below only when they
		// carry a real id.
		List<string> fields = ["Name", "CategoryId", "IdDecoupe", "CentilisationId", "IdTypeTete", "PartnerId", "IdConicite", "Height", "LinkedContacts", "SaleOk", "PurchaseOk", "Type", "Tracking", "LienSharePoint", "CrdPF", "BatNumber", "ClientSpecific"];

		// The pattern `is > 0` is false for null, 0 and negative values, so a gaufrageId of 0 is
		// kept off the field list.
		if (gaufrageId is > 0)
		{
			fields.Add("GaufrageId");
		}

		if (studioComplexe is not null)
		{
			fields.Add("ComplexeId");
		}
		if (mentionFiscaleId is > 0)
		{
			fields.Add("MentionFiscaleId");
		}

		var id = -1;
		// Update reports success as a bool. On false an exception is thrown, so a caller never
		// receives an id for a write that failed.
		if (productId != null)
		{
			product.Id = productId.Value;
			if (await dao.Update(product, fields.ToArray()))
			{
				id = product.Id;
			}
			else
			{
				throw new Exception("update error");
			}
		}
		else
		{
			// The create path returns the new id given by AddWithoutGet and never reaches the -1
			// default.
			return await dao.AddWithoutGet(product, fields.ToArray());
		}

		return id;
	}


	/// <summary>
	/// Creates or updates a half-finished product. The same unit of measure is used for both
	/// purchase and stock, and unity defaults to "m²" when it is blank.
	/// </summary>
	public async Task<int> CreateOrUpdateHalfProduct(int? productId,
		string name,
		int categoryId,
		int? customerId,
		bool saleOk,
		bool purchaseOk,
		int step,
		int laize,
		bool isGeneric,
		string? unity = null)
	{
		IOdooEntityDao dao = new GenericOdooEntityDao(_odooContext._config);
		dao.Context = await InitContext();

		if (string.IsNullOrWhiteSpace(unity))
		{
			unity = "m²";
		}

		// The unit name must match exactly, including case, unlike the head lookup in
		// CreateOrUpdateFinishedProduct, which ignores case and spaces.
		var foundUom = _uoms.FirstOrDefault(u => u.Name == unity);
		if (foundUom is null)
		{
			throw new KeyNotFoundException($"Unity of measure {unity} was not found");
		}

		var product = new Product
		{
			Name = name,
			CategoryId = categoryId,
			PartnerId = customerId,
			LinkedContacts = customerId == null ? [] : [(int)customerId!],
			SaleOk = saleOk,
			PurchaseOk = purchaseOk,
			Type = TypeProduct.STOCKABLE.GetOdooFieldValue(),
			Tracking = TrackingProduct.LOT.GetOdooFieldValue(),
			Step = step,
			LaizeSF = laize,
			UnityOfMeasureBuyId = foundUom.Id,
			UnityOfMeasureId = foundUom.Id,
			IsGenericHalfProduct = isGeneric
		};

		List<string> fields = ["Name", "CategoryId", "PartnerId", "LinkedContacts", "SaleOk", "PurchaseOk", "Type", "Tracking", "UnityOfMeasureBuyId", "UnityOfMeasureId", "Step", "LaizeSF", "IsGenericHalfProduct"];
		if (productId != null)
		{
			product.Id = productId.Value;
			if (!await dao.Update(product, fields.ToArray()))
			{
				throw new Exception("update error");
			}
			else
			{
				return product.Id;
			}
		}
		else
		{
			return await dao.AddWithoutGet(product, fields.ToArray());
		}
	}


	/// <summary>
	/// Creates or updates a plain product that can be neither sold nor bought, and returns a
	/// Product rather than an id.
	/// </summary>
	public async Task<Product> CreateOrUpdateRIM(int? productId,
		string name,
		int categoryId,
		string? unity = null)
	{
		IOdooEntityDao dao = new GenericOdooEntityDao(_odooContext._config);
		dao.Context = await InitContext();

		if (string.IsNullOrWhiteSpace(unity))
		{
			unity = "m²";
		}

		var foundUom = _uoms.FirstOrDefault(u => u.Name == unity);
		if (foundUom is null)
		{
			throw new KeyNotFoundException($"Unity of measure {unity} was not found");
		}

		var product = new Product
		{
			Name = name,
			CategoryId = categoryId,
			UnityOfMeasureId = foundUom.Id,
			UnityOfMeasureBuyId = foundUom.Id,
			SaleOk = false,
			PurchaseOk = false
		};

		List<string> fields = ["Name", "CategoryId", "UnityOfMeasureId", "UnityOfMeasureBuyId", "SaleOk", "PurchaseOk"];
		if (productId != null)
		{
			product.Id = productId.Value;
			if (!await dao.Update(product, fields.ToArray()))
			{
				throw new Exception("update error");
			}
			else
			{
				// On update, the object returned is the one built locally, not re-read, so only
				// the properties set above hold stored values.
				return product;
			}
		}
		else
		{
			// On create, the product returned by dao.Add is passed back to the caller.
			return await dao.Add(product, fields.ToArray());
		}
	}


	/// <summary>
	/// Returns the id of the product variant that carries varianteValue, first creating the
	/// attribute, its value and the template's attribute line when they do not exist. No data
	/// context is attached before the early queries, and the method returns -1 when no product
	/// matches.
	/// </summary>
	public async Task<int> CreateOrGetVariante(int productId, string varianteValue, string caracteristicName)
	{
		IOdooEntityDao dao = new GenericOdooEntityDao(_odooContext._config);

		var product = await dao.GetById<Product>(productId);
		// Every later lookup is scoped to the template of the given product, not to the product
		// itself.
		var templateId = product.TemplateId;

		var templateCondition = new OdooCondition<ProductVarianteValue>(p => p.TemplateId, OdooOperator.EQUAL, templateId);

		//Specific value
		var productVarianteValues = await dao.GetByConditon<ProductVarianteValue>(templateCondition);

		// Value names are compared exactly, including case.
		var productVarianteValue = productVarianteValues.FirstOrDefault(v => v.Name == varianteValue);

		if (productVarianteValue is null)
		{

			//variante isn't where we looking for, need to know if another value exist
			var lineId = productVarianteValues.FirstOrDefault()?.LineId ?? -1;

			int productAttributeId = -1;
			ProductAttributeValue? value;
			// caracteristicName is used only in this branch; when a line already exists, its
			// attribute is reused whatever name was passed.
			if (lineId < 0)
			{

				//if not create a new one
				OdooCondition<ProductAttribute> caracteristicCondition = new(p => p.Name, OdooOperator.LIKE, caracteristicName);
				var caracteristicAttributes = await dao.GetByConditon(caracteristicCondition);
				// The LIKE condition can return several attributes, and the first one returned is
				// used.
				var productAttribute = caracteristicAttributes.FirstOrDefault();

				if (productAttribute is null)
				{
					productAttribute = new ProductAttribute
					{
						Name = caracteristicName
					};

					productAttribute = await dao.Add(productAttribute, ["Name", "CreateVariant"]);
				}

				productAttributeId = productAttribute.Id;

				//...Need to create variante value
				OdooCondition<ProductAttributeValue> productAttributeCondition = new(p => p.Name, OdooOperator.LIKE, varianteValue);
				// LIKE can return values whose names only partly match, so the in-memory filter
				// below keeps only an exact name.
				var productAttributeValues = await dao.GetByConditon<ProductAttributeValue>(productAttributeCondition, new(p => p.AttributeId, OdooOperator.EQUAL, productAttributeId));
				value = productAttributeValues.FirstOrDefault(v => v.Name == varianteValue);

				if (value is null)
				{
					value = new ProductAttributeValue
					{
						Name = varianteValue,
						AttributeId = productAttributeId
					};

					value = await dao.Add(value, ["Name", "AttributeId"]);
				}

				//...Need to create line
				var line = new ProductAttributeLine
				{
					AttributeId = productAttribute.Id,
					TemplateId = templateId,
					valueIds = [value.Id]
				};
				// Creates the line that attaches the attribute to the template, starting with just
				// the new value.
				line = await dao.Add(line, ["AttributeId", "TemplateId", "valueIds"]);
				lineId = line.Id;
			}
			else
			{
				//attribute configuration already existe
				var line = await dao.GetById<ProductAttributeLine>(lineId);
				productAttributeId = line.AttributeId;

				OdooCondition<ProductAttributeValue> productAttributeCondition = new(p => p.AttributeId, OdooOperator.EQUAL, productAttributeId);
				var productAttributeValues = await dao.GetByConditon<ProductAttributeValue>(productAttributeCondition);
				value = productAttributeValues.FirstOrDefault(v => v.Name == varianteValue);

				if (value is null)
				{
					value = new ProductAttributeValue
					{
						Name = varianteValue,
						AttributeId = productAttributeId
					};

					value = await dao.Add(value, ["Name", "AttributeId"]);
				}

				// A HashSet keeps the value ids free of duplicates, so adding 7 to [4, 7] still
				// gives [4, 7].
				var valueIds = line.valueIds.ToHashSet();

				valueIds.Add(value.Id);
				line.valueIds = [.. valueIds];
				// The bool returned by this Update is not checked here.
				await dao.Update(line, ["valueIds"]);
			}

			// Queries again, filtering on both the template and the value, to get the
			// template-level variant value tied to the chosen attribute value.
			productVarianteValues = await dao.GetByConditon<ProductVarianteValue>(templateCondition, new OdooCondition<ProductVarianteValue>(p => p.ValueId, OdooOperator.EQUAL, value.Id));

			productVarianteValue = productVarianteValues.FirstOrDefault();//Should be a specific value
		}

		// The template and product queries below run against a new, empty data context.
		dao.Context = new OdooDataContext();

		var templateProductCondition = new OdooCondition<Product>(p => p.TemplateId, OdooOperator.EQUAL, templateId);

		var productTemplate = await dao.GetById<ProductTemplate>(templateId);
		var products = await dao.GetByConditon(templateProductCondition);
		// Picks the first product of the template whose value ids are null or contain the variant
		// value. For example, with products holding [12] and [15] and a variant value id of 15,
		// the second product's id is returned.
		return products?.FirstOrDefault(p => p.VarianteValueIds == null || p.VarianteValueIds.Contains(productVarianteValue.Id))?.Id ?? -1;
	}


	/// <summary>
	/// Creates or updates a bill of materials for the template of productId. Unity has no default
	/// here, so a blank name only matches a unit with that exact name.
	/// </summary>
	public async Task<int> CreateOrUpdateNomenclature(int? nomenclatureId, int productId, string unity, double quantity, bool isVariante)
	{
		IOdooEntityDao dao = new GenericOdooEntityDao(_odooContext._config);
		dao.Context = await InitContext();

		var foundUom = _uoms.FirstOrDefault(u => u.Name == unity);
		if (foundUom is null)
		{
			throw new KeyNotFoundException($"Unity of measure {unity} was not found");
		}

		var productCondition = new OdooCondition<Product>(p => p.Id, OdooOperator.EQUAL, productId);
		// The product must exist: FirstOrDefault returns null otherwise, and reading TemplateId
		// then throws.
		var product = (await dao.GetByConditon(productCondition)).FirstOrDefault();
		var nomenclature = new Nomenclature
		{
			TemplateId = product!.TemplateId,
			Quantity = quantity,
			UnityOfMeasureId = foundUom.Id,
			VarianteId = productId
		};

		List<string> fields = ["TemplateId", "Quantity", "UnityOfMeasureId"];

		// VarianteId is always set on the object, but it is sent only when the BOM is tied to one
		// variant; otherwise the BOM applies to the whole template.
		if (isVariante)
		{
			fields.Add("VarianteId");
		}

		if (nomenclatureId != null)
		{
			nomenclature.Id = nomenclatureId.Value;
			if (!await dao.Update(nomenclature, fields.ToArray()))
			{
				throw new Exception("update error");
			}
			else
			{
				return nomenclature.Id;
			}
		}
		else
		{
			return await dao.AddWithoutGet(nomenclature, fields.ToArray());
		}
	}

	/// <summary>
	/// Creates or updates a BOM component line with step and width. The unit defaults to "Unités"
	/// and the tool is optional.
	/// </summary>
	public async Task<int> CreateOrUpdateNomenclatureLine(int? nomenclatureLineId,
		int nomenclatureId,
		int componentId,
		string unity,
		double step,
		double width,
		double quantity,
		int? toolId)
	{
		IOdooEntityDao dao = new GenericOdooEntityDao(_odooContext._config);
		dao.Context = await InitContext();

		if (string.IsNullOrWhiteSpace(unity))
		{
			unity = "Unités";
		}
		var foundUom = _uoms.FirstOrDefault(u => u.Name == unity);
		if (foundUom is null)
		{
			throw new KeyNotFoundException($"Unity of measure {unity} was not found");
		}

		var nomenclatureLine = new NomenclatureLine
		{
			NomenclatureId = nomenclatureId,
			ComponentId = componentId,
			Pas = step,
			Laize = width,
			OutillageId = toolId ?? -1,
			Quantity = quantity,
			UnityOfMeasureId = foundUom.Id,
		};


		List<string> fields = ["NomenclatureId", "ComponentId", "Pas", "Laize", "Quantity", "UnityOfMeasureId"];
		// A null, zero or negative toolId leaves OutillageId off the field list, so the -1
		// placeholder is never sent.
		if (toolId != null)
		{
			if (toolId > 0)
			{
				fields.Add("OutillageId");
			}
		}

		if (nomenclatureLineId != null)
		{
			nomenclatureLine.Id = nomenclatureLineId.Value;
			if (!await dao.Update(nomenclatureLine, fields.ToArray()))
			{
				throw new Exception("update error");
			}
			else
			{
				return nomenclatureLine.Id;
			}
		}
		else
		{
			return await dao.AddWithoutGet(nomenclatureLine, fields.ToArray());
		}
	}


	/// <summary>
	/// Creates or updates a routing operation on a BOM, with its work center, sequence, durations
	/// and cadence.
	/// </summary>
	public async Task<int> CreateOrUpdateOperation(int? operationId,
		int nomenclatureId,
		string name,
		int seq,
		int workcenterId,
		int[] toolIds,
		double defaultDuration,
		double preparationDuration,
		int cadence)
	{
		IOdooEntityDao dao = new GenericOdooEntityDao(_odooContext._config);
		dao.Context = await InitContext();

		var routingWorkcenter = new RoutingWorkcenter
		{
			Name = name,
			Sequence = seq,
			WorkcenterId = workcenterId,
			NomenclatureId = nomenclatureId,
			Duree = defaultDuration,
			TempsPreparation = preparationDuration,
			Cadence = cadence
		};

		List<string> fields = ["Name", "Sequence", "WorkcenterId", "NomenclatureId", "Duree", "CalculDuree", "TempsPreparation", "Cadence"];

		if (operationId != null)
		{
			routingWorkcenter.Id = operationId.Value;
			if (!await dao.Update(routingWorkcenter, fields.ToArray()))
			{
				throw new Exception("update error");
			}
			else
			{
				return routingWorkcenter.Id;
			}
		}
		else
		{
			return await dao.AddWithoutGet(routingWorkcenter, fields.ToArray());
		}
	}


	/// <summary>
	/// Creates or updates a manufacturing order. Each location and order-line id is assigned and
	/// sent only when it is given, and the order always ends up with a finished-product stock move.
	/// </summary>
	public async Task<int> CreateOrUpdateOrderFabrication(int? fabricationOrderId, int productId, int? nomenclatureId, double qty, string unity, DateTime planned, int? composantLocationId = null, int? finishedProductsLocationId = null, int? productionLocationId = null, int? ligneDeBonsDeCommandeId = null)
	{
		IOdooEntityDao dao = new GenericOdooEntityDao(_odooContext._config);
		dao.Context = await InitContext();


		if (string.IsNullOrWhiteSpace(unity))
		{
			unity = "Unités";
		}

		var foundUom = _uoms.FirstOrDefault(u => u.Name == unity);
		if (foundUom is null)
		{
			throw new KeyNotFoundException($"Unity of measure {unity} was not found");
		}

		var fabricationOrder = new FabricationOrder
		{
			ArticleId = productId,
			NomenclatureId = nomenclatureId ?? -1,
			UnityOfMeasureId = foundUom.Id,
			QuantityToProduce = qty,
			PlannedDate = planned
		};

		List<string> fields = ["ArticleId", "UnityOfMeasureId", "QuantityToProduce", "PlannedDate"];
		if (nomenclatureId != null)
		{
			fields.Add("NomenclatureId");
		}
		if (composantLocationId != null)
		{
			fabricationOrder.EmplacementComposantId = composantLocationId.Value;
			fields.Add("EmplacementComposantId");
		}
		if (finishedProductsLocationId != null)
		{
			fabricationOrder.EmplacementFinishedProductsId = finishedProductsLocationId.Value;
			fields.Add("EmplacementFinishedProductsId");
		}
		if (productionLocationId != null)
		{
			fabricationOrder.EmplacementProductionId = productionLocationId.Value;
			fields.Add("EmplacementProductionId");
		}
		if (ligneDeBonsDeCommandeId != null)
		{
			fabricationOrder.LigneDeBonsDeCommandeId = ligneDeBonsDeCommandeId.Value;
			fields.Add("LigneDeBonsDeCommandeId");
		}

		if (fabricationOrderId != null)
		{
			fabricationOrder.Id = fabricationOrderId.Value;
			if (!await dao.Update(fabricationOrder, fields.ToArray()))
			{
				throw new Exception("update error");
			}
			else
			{
				// Reads the order back with a separate DAO that has no data context. The stored
				// copy is cached so that later component calls use its stored locations.
				var storedOrder = await new GenericOdooEntityDao(_odooContext._config).GetById<FabricationOrder>(fabricationOrder.Id);
				_fabricationOrders[fabricationOrder.Id] = storedOrder;
				// A finished move is added only when the stored order has none, so repeated
				// updates do not add another one.
				if (storedOrder.MoveFinishedIds is null || !storedOrder.MoveFinishedIds.Any())
				{
					await InsertFinishedMoveLines(dao, storedOrder);
				}
				return fabricationOrder.Id;
			}
		}
		else
		{
			// The order created here is not cached; GetFabricationOrder fetches it the first time
			// a component refers to it.
			var insertedOrder = await dao.Add(fabricationOrder, fields.ToArray());
			await InsertFinishedMoveLines(dao, insertedOrder);
			return insertedOrder.Id;
		}
	}

	/// <summary>
	/// Adds one stock move for the produced article. It carries the full quantity to produce, goes
	/// from the order's production location to its finished-products location, and is named after
	/// the product.
	/// </summary>
	private static async Task InsertFinishedMoveLines(IOdooEntityDao dao, FabricationOrder fabricationOrder)
	{
		var productFabricated = await dao.GetById<Product>(fabricationOrder.ArticleId);

		var stockMove = new Move
		{
			ProductionFabricationOrderId = fabricationOrder.Id,
			ArticleId = fabricationOrder.ArticleId,
			QuantiteAConsommer = fabricationOrder.QuantityToProduce,
			UnityOfMeasureId = fabricationOrder.UnityOfMeasureId,
			EmplacementOrigineId = fabricationOrder.EmplacementProductionId,
			EmplacementDestId = fabricationOrder.EmplacementFinishedProductsId,
			Name = productFabricated.Name
		};

		await dao.Add(stockMove, ["ProductionFabricationOrderId", "ArticleId", "QuantiteAConsommer", "UnityOfMeasureId", "EmplacementOrigineId", "EmplacementDestId", "PropagateCancel", "Name"]);
	}

	/// <summary>
	/// Creates or updates a component stock move of a manufacturing order and returns its id. The
	/// unit defaults to "Unités".
	/// </summary>
	public async Task<int> CreateOrUpdateOrderFabricationComposant(int? fabricationOrderComposantId, int? nomenclatureLineId, int fabricationOrderId, int productId, double qty, string unity, string name)
	{
		IOdooEntityDao dao = new GenericOdooEntityDao(_odooContext._config);
		dao.Context = await InitContext();

		// The parent order is resolved before the unit check, so a missing order fails first. Its
		// locations give the move's route: with a component location of 8 and a production
		// location of 15, the move goes from 8 to 15.
		FabricationOrder parent = await GetFabricationOrder(dao, fabricationOrderId);

		if (string.IsNullOrWhiteSpace(unity))
		{
			unity = "Unités";
		}

		var foundUom = _uoms.FirstOrDefault(u => u.Name == unity);
		if (foundUom is null)
		{
			throw new KeyNotFoundException($"Unity of measure {unity} was not found");
		}

		var composant = new Move
		{
			Name = name,
			ArticleId = productId,
			FabricationOrderId = fabricationOrderId,
			QuantiteAConsommer = qty,
			EmplacementDestId = parent.EmplacementProductionId,
			EmplacementOrigineId = parent.EmplacementComposantId,
			UnityOfMeasureId = foundUom.Id,
			BomLineId = nomenclatureLineId
		};


		List<string> fields = ["Name", "ArticleId", "FabricationOrderId", "UnityOfMeasureId", "QuantiteAConsommer", "EmplacementDestId", "EmplacementOrigineId", "PropagateCancel"];
		// The BOM line link is sent only when supplied, so components added by hand stay unlinked.
		if (nomenclatureLineId != null)
		{
			fields.Add("BomLineId");
		}

		var id = -1;

		if (fabricationOrderComposantId != null)
		{
			composant.Id = fabricationOrderComposantId.Value;
			if (!await dao.Update(composant, fields.ToArray()))
			{
				throw new Exception("update error");
			}
			else
			{
				id = composant.Id;
			}
		}
		else
		{
			return await dao.AddWithoutGet(composant, fields.ToArray());
		}
		return id;
	}

	/// <summary>
	/// Fetches an order at most once per id and then serves it from _fabricationOrders, including
	/// orders cached earlier by updates.
	/// </summary>
	private async Task<FabricationOrder> GetFabricationOrder(IOdooEntityDao dao, int fabricationOrderId)
	{
		if (!_fabricationOrders.ContainsKey(fabricationOrderId))
		{
			_fabricationOrders[fabricationOrderId] = await dao.GetById<FabricationOrder>(fabricationOrderId);
		}

		return _fabricationOrders[fabricationOrderId];
	}

	/// <summary>
	/// Creates or updates a work order on a manufacturing order. The unit defaults to "Unités" and
	/// the planned date may be null.
	/// </summary>
	public async Task<int> CreateOrUpdateWorkOrder(int? workOrderId, int fabricationOrderId, string name, int productId, int seq, int workcenterId, double defaultDuration, DateTime? planned, string unity = "")
	{
		IOdooEntityDao dao = new GenericOdooEntityDao(_odooContext._config);
		dao.Context = await InitContext();

		if (string.IsNullOrWhiteSpace(unity))
		{
			unity = "Unités";
		}

		var foundUom = _uoms.FirstOrDefault(u => u.Name == unity);
		if (foundUom is null)
		{
			throw new KeyNotFoundException($"Unity of measure {unity} was not found");
		}


		var workorder = new Workorder
		{
			Name = name,
			FabricationOrderId = fabricationOrderId,
			WorkcenterId = workcenterId,
			Duration = defaultDuration,
			ArticleId = productId,
			UnityOfMeasureId = foundUom.Id,
			PlannedDate = planned
		};

		List<string> fields = ["Name", "Duration", "ArticleId", "WorkcenterId", "UnityOfMeasureId", "PlannedDate"];

		var id = -1;
		if (workOrderId != null)
		{
			workorder.Id = workOrderId.Value;
			if (!await dao.Update(workorder, fields.ToArray()))
			{
				throw new Exception("update error");
			}
			else
			{
				id = workorder.Id;
			}
		}
		else
		{
			// FabricationOrderId is sent only when creating, so an update never changes which
			// order a work order belongs to.
			fields.Add("FabricationOrderId");
			return await dao.AddWithoutGet(workorder, fields.ToArray());
		}
		return id;
	}

	/// <summary>
	/// Creates or updates a move line under stockMoveId. The move is read first so that the line
	/// copies its product and unit of measure.
	/// </summary>
	public async Task<int> CreateOrUpdateStockMoveLine(int stockMoveId, int? moveLineId, int fromLocationId, int toLocationId, int? groupId, int? ownerId, double reservedQuantity, double consumedQuantity)
	{
		IOdooEntityDao dao = new GenericOdooEntityDao(_odooContext._config);
		dao.Context = await InitContext();


		Move stockMove = await dao.GetById<Move>(stockMoveId);

		var moveLine = new MoveLine
		{
			Id = moveLineId ?? -1,
			ArticleId = stockMove.ArticleId,
			DeId = fromLocationId,
			VersId = toLocationId,
			DoneQantity = consumedQuantity,
			ReservedQuantity = reservedQuantity,
			MoveId = stockMoveId,
			UnityOfMeasureId = stockMove.UnityOfMeasureId,
			OwnerId = ownerId ?? -1
		};

		List<string> fields = ["MoveId", "ArticleId", "DoneQantity", "ReservedQuantity", "DeId", "VersId", "UnityOfMeasureId"];

		// The owner is sent only when given; otherwise the -1 placeholder stays local.
		if (ownerId != null)
		{
			fields.Add("OwnerId");
		}

		var id = -1;

		if (moveLineId != null)
		{
			if (!await dao.Update(moveLine, fields.ToArray()))
			{
				throw new Exception("update error");
			}
			else
			{
				id = moveLine.Id;
			}
		}
		else
		{
			return await dao.AddWithoutGet(moveLine, fields.ToArray());
		}
		return id;
	}
}
