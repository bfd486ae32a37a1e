/*
 * Drives the library's services end to end against the server that OdooServerFixture starts, with
 * one test for each job. Each test first records its own data through IOdooGeneralService.Add or
 * the update service. It then reads that data back through the catalog, production, update or
 * general service and checks relations, filters and computed values. All tests in the class share
 * one fixture and so one server, which means records from other tests stay visible. That is why
 * most checks use Contains, Subset, DoesNotContain or Single, filtered by the ids the test just
 * created, instead of comparing whole lists.
 */
using com.evrivo.lib.OdooQuareVan.Dao;
using com.evrivo.lib.OdooQuareVan.Models.Entities.Miscellaneous;
using com.evrivo.lib.OdooQuareVan.Models.Entities.Mrp;
using com.evrivo.lib.OdooQuareVan.Models.Entities.Product;
using com.evrivo.lib.OdooQuareVan.Models.Entities.Res;
using com.evrivo.lib.OdooQuareVan.Models.Entities.Stock;
using com.evrivo.lib.OdooQuareVan.Models.Entities.Studio;
using com.evrivo.lib.OdooQuareVan.Services;

namespace OdooQuareVan.Tests;

/// <summary>One test a job of shared/JOBS.md, on data recorded through the library itself.</summary>
public class JobTests : IClassFixture<OdooServerFixture>
{
    /// <summary>
    /// Shared class fixture: its server lives for the whole class, so every test here sees the
    /// records the other tests added.
    /// </summary>
    private readonly OdooServerFixture _odoo;
    /// <summary>
    /// Resolved in the constructor, which xUnit runs again for each test, so each test gets its own
    /// general service built from the fixture's configuration.
    /// </summary>
    private readonly IOdooGeneralService _general;

    public JobTests(OdooServerFixture odoo)
    {
        _odoo = odoo;
        _general = odoo.Service<IOdooGeneralService>();
    }

    /// <summary>
    /// Reads one record back by id through a freshly resolved general service, so a test checks
    /// what the server stored and not the object that Add or an update call returned.
    /// </summary>
    private Task<T> Read<T>(int id) where T : com.evrivo.lib.OdooQuareVan.Models.Entities.IOdooEntity, new()
        => _odoo.Service<IOdooGeneralService>().GetById<T>(id);

    [Fact]
    public async Task Job01_ServicesResolve_AndLoginNeedsTheRightKey()
    {
        Assert.NotNull(_odoo.Service<IOdooCatalogService>());
        Assert.NotNull(_odoo.Service<IOdooProductionService>());
        Assert.NotNull(_odoo.Service<IOdooUpdateService>());
        // Holds because the fixture records two units of measure before any test runs.
        Assert.NotEmpty(await _general.GetAll<UnityOfMeasure>());

        // Copies host, database and user from the working configuration so that only the key
        // differs, which ties the failure to the key alone.
        var wrongKey = new com.evrivo.lib.OdooQuareVan.Models.Config.OdooXmlRpcConfig
        {
            Host = _odoo.Config.Host, Database = _odoo.Config.Database, Username = _odoo.Config.Username, ApiKey = "wrong"
        };
        await Assert.ThrowsAsync<InvalidCastException>(() => _odoo.Service<IOdooGeneralService>(wrongKey).GetAll<UnityOfMeasure>());
    }

    [Fact]
    public async Task Job02_BrowseCatalogue_ProductsComeWithTheirRelations()
    {
        var category = await _general.Add(new ProductCategory { Name = "Browse" });
        var product = await _general.Add(new Product { Name = "Browse tube", CategoryId = category.Id });
        var component = await _general.Add(new Product { Name = "Browse film" });
        // A nomenclature on the product's template with one line that takes two of the component.
        await _odoo.Service<IOdooCatalogService>().AddNomenclature(new Nomenclature
        {
            TemplateId = product.TemplateId, Quantity = 1, BomLines = [new NomenclatureLine { ComponentId = component.Id, Quantity = 2 }]
        });
        // Gives the product a variant value, which the test then expects in VarianteValues; as
        // Job16 shows, the first variant of a product is the product itself.
        await _odoo.Service<IOdooUpdateService>().CreateOrGetVariante(product.Id, "Browse red", "Browse colour");

        var catalog = _odoo.Service<IOdooCatalogService>();
        // InitDataContext is called before GetAllProducts, the order in which the catalog is used
        // here.
        await catalog.InitDataContext();
        var found = (await catalog.GetAllProducts()).Single(p => p.Id == product.Id);
        Assert.Equal("Browse", found.ProductCategory.Name);
        Assert.Equal(product.TemplateId, found.Template.Id);
        // The template has exactly one variant, the product itself, because CreateOrGetVariante
        // reused it rather than making a new product.
        Assert.Equal(product.Id, Assert.Single(found.Template.Variantes).Id);
        Assert.Equal("Browse red", Assert.Single(found.VarianteValues).Name);
        Assert.Equal(component.Id, Assert.Single(Assert.Single(found.Nomenclatures).BomLines).ComponentId);
        // The new category holds only this product, so the result must be exactly its id.
        Assert.Equal([product.Id], (await catalog.GetProductsByCategoryId(category.Id)).Select(p => p.Id));
    }

    [Fact]
    public async Task Job03_FinishedProductFilters_ReturnOnlyTheMatchingProducts()
    {
        // Three products are recorded: plain ends in -PF and has no BOM, withBom ends in -PF and
        // gets a nomenclature, and half ends in -SF; the conicity is only on plain.
        var conicity = await _general.Add(new StudioConicite { Name = "Conicity 3" });
        var plain = await _general.Add(new Product { Name = "Filter plain-PF", IdConicite = conicity.Id });
        var withBom = await _general.Add(new Product { Name = "Filter bom-PF" });
        var half = await _general.Add(new Product { Name = "Filter half-SF" });
        await _general.Add(new Nomenclature { TemplateId = withBom.TemplateId, Quantity = 1 });
        var catalog = _odoo.Service<IOdooCatalogService>();

        var finished = await catalog.GetFinishedProducts();
        // Every finished product ends in -PF, so half is excluded by name.
        Assert.All(finished, p => Assert.EndsWith("-PF", p.Name));
        // Other tests add -PF products too, so this only checks that both new ids are among the
        // finished ones, with the first set as the superset.
        Assert.Subset(finished.Select(p => p.Id).ToHashSet(), new HashSet<int> { plain.Id, withBom.Id });
        var withoutBom = (await catalog.GetProductsWithoutBom()).Select(p => p.Id).ToList();
        // Products without a BOM may be of any suffix, so both plain and half belong here while
        // withBom must not.
        Assert.Subset(withoutBom.ToHashSet(), new HashSet<int> { plain.Id, half.Id });
        Assert.DoesNotContain(withBom.Id, withoutBom);
        var finishedWithoutBom = await catalog.GetFinishedProductsWithoutNomenclature();
        // The conicity relation comes back loaded on the finished product without nomenclature.
        Assert.Equal("Conicity 3", finishedWithoutBom.Single(p => p.Id == plain.Id).Conicite.Name);
        // Every returned product is both finished by name and has an empty, not null,
        // Nomenclatures list.
        Assert.All(finishedWithoutBom, p => Assert.True(p.Name.EndsWith("-PF") && !p.Nomenclatures.Any()));
    }

    [Fact]
    public async Task Job04_ProductFamilies_ComeFromTheNamedCategoriesOnly()
    {
        // Local helper: records a category with the given name and one product in it, and returns
        // the product's id.
        async Task<int> ProductIn(string categoryName)
        {
            var category = await _general.Add(new ProductCategory { Name = categoryName });
            return (await _general.Add(new Product { Name = "Family of " + categoryName, CategoryId = category.Id })).Id;
        }
        var head = await ProductIn("MP Tête");
        var skirt = await ProductIn("Complexe BIO");
        var other = await ProductIn("Divers");
        var catalog = _odoo.Service<IOdooCatalogService>();

        // The families are chosen by category name: the product under MP Tête is the only head
        // complex, the one under Complexe BIO the only skirt complex, and Divers is reached by
        // naming it.
        Assert.Equal([head], (await catalog.GetHeadComplexProducts()).Select(p => p.Id));
        Assert.Equal([skirt], (await catalog.GetSkirtComplexProducts()).Select(p => p.Id));
        Assert.Equal([other], (await catalog.GetProductsByCategoryNames("Divers")).Select(p => p.Id));
        // No product is recorded here under a forming tooling category, and the test expects an
        // empty list.
        Assert.Empty(await catalog.GetOutillageFormageProducts());
    }

    [Fact]
    public async Task Job05_GetNomenclatures_ComeWithTheirParts()
    {
        var product = await _general.Add(new Product { Name = "Bom tube" });
        var bom = await _general.Add(new Nomenclature { TemplateId = product.TemplateId, UnityOfMeasureId = _odoo.UnitId, Quantity = 1 });
        // The BOM line uses the product itself as its component, which is enough to check that
        // lines are loaded.
        await _general.Add(new NomenclatureLine { NomenclatureId = bom.Id, ComponentId = product.Id, Quantity = 1 });
        await _general.Add(new RoutingWorkcenter { Name = "Print", NomenclatureId = bom.Id });

        // Picks the new BOM out of all nomenclatures and checks that its template, unit, lines and
        // routing operations come back loaded.
        var found = (await _odoo.Service<IOdooCatalogService>().GetNomenclatures()).Single(n => n.Id == bom.Id);
        Assert.Equal("Bom tube", found.Template.Name);
        Assert.Equal("Unités", found.UnityOfMeasure.Name);
        Assert.Equal(product.Id, Assert.Single(found.BomLines).ComponentId);
        Assert.Equal("Print", Assert.Single(found.RoutingWorkcenters).Name);
        // No by-product was recorded, so the list is empty rather than null.
        Assert.Empty(found.ByProducts);
    }

    [Fact]
    public async Task Job06_RecordCatalogueData_ComesBackReadFromTheServer()
    {
        var catalog = _odoo.Service<IOdooCatalogService>();
        // AddProduct returns the product with its TemplateId set, and reading that template back
        // gives the same name.
        var product = await catalog.AddProduct(new Product { Name = "Recorded tube" });
        Assert.Equal("Recorded tube", (await Read<ProductTemplate>(product.TemplateId)).Name);

        var bom = await catalog.AddNomenclature(new Nomenclature
        {
            TemplateId = product.TemplateId, Quantity = 1, BomLines = [new NomenclatureLine { ComponentId = product.Id, Quantity = 3 }]
        });
        // AddNomenclature records the lines passed inline and sets each line's NomenclatureId to
        // the new BOM, keeping its quantity of 3.
        Assert.Equal(product.TemplateId, bom.TemplateId);
        var line = Assert.Single(bom.BomLines);
        Assert.Equal((bom.Id, 3.0), (line.NomenclatureId, line.Quantity));

        var order = await catalog.AddFabricationOrder(new FabricationOrder { Name = "OF-6", ArticleId = product.Id, QuantityToProduce = 4 });
        Assert.Equal((product.Id, 4.0), (order.ArticleId, order.QuantityToProduce));
        var start = new DateTime(2026, 1, 2, 8, 0, 0);
        // A productivity entry with only a start time gets a server id, and its start comes back
        // equal to the one sent, with no shift.
        var productivity = await catalog.AddSuivisHoraire(new WorkcenterProductivity { DateDebut = start });
        Assert.True(productivity.Id > 0);
        Assert.Equal(start, productivity.DateDebut);
    }

    [Fact]
    public async Task Job07_ReferenceLists_HoldTheRecordedOnes()
    {
        await _general.Add(new Workcenter { Name = "Press", Code = "P1" });
        await _general.Add(new MaintenanceEquipment { Name = "Die" });
        await _general.Add(new Location { Name = "Shelf" });
        await _general.Add(new PickingType { Name = "Manufacturing" });
        var company = await _general.Add(new Partner { Name = "Cosmetics SA", CompanyType = "company" });
        // Two partners differ only in CompanyType, so GetPartnersCompany must keep the company and
        // leave out the person.
        var person = await _general.Add(new Partner { Name = "Jane Doe", CompanyType = "person" });

        Assert.Contains(await _general.GetWorkCenters(), w => w.Code == "P1");
        Assert.Contains(await _general.GetTools(), t => t.Name == "Die");
        Assert.Contains(await _general.GetLocations(), l => l.Name == "Shelf");
        Assert.Contains(await _general.GetPickingTypes(), p => p.Name == "Manufacturing");
        var partners = await _general.GetPartnersCompany();
        Assert.Contains(partners, p => p.Id == company.Id);
        Assert.DoesNotContain(partners, p => p.Id == person.Id);
    }

    [Fact]
    public async Task Job08_GenericRecords_ReadFilterIncludeCreateAndDelete()
    {
        var category = await _general.Add(new ProductCategory { Name = "Generic" });
        // Add with a field list sends only Name and CategoryId.
        var product = await _general.Add(new Product { Name = "Generic tube", CategoryId = category.Id }, ["Name", "CategoryId"]);

        Assert.Equal("Generic tube", (await _general.GetById<Product>(product.Id)).Name);
        Assert.Contains(await _general.GetAll<ProductCategory>(), c => c.Id == category.Id);
        // The same product is found three ways: by a typed condition on Name, by a raw domain
        // triple that uses the Odoo field name categ_id, and by a specification that also loads
        // ProductCategory.
        Assert.Equal([product.Id], (await _general.GetFiltered(new OdooCondition<Product>(p => p.Name, OdooOperator.EQUAL, "Generic tube"))).Select(p => p.Id));
        Assert.Equal([product.Id], (await _general.GetByCondition<Product>([new object[] { "categ_id", "=", category.Id }])).Select(p => p.Id));
        var specified = await _general.GetBySpecification(new OdooSpecification<Product>
        {
            Conditions = [new OdooCondition<Product>(p => p.Id, OdooOperator.EQUAL, product.Id)],
            Includes = OdooDataInclude.Build<Product>(p => p.ProductCategory)
        });
        Assert.Equal("Generic", Assert.Single(specified).ProductCategory.Name);

        // After the delete, filtering on its id returns nothing.
        await _general.DeleteById<Product>(product.Id);
        Assert.Empty(await _general.GetFiltered(new OdooCondition<Product>(p => p.Id, OdooOperator.EQUAL, product.Id)));
    }

    [Fact]
    public async Task Job09_ProductsByCategoryIds_ComeWithTheAskedIncludes()
    {
        var category = await _general.Add(new ProductCategory { Name = "Ids 9" });
        var product = await _general.Add(new Product { Name = "Ids 9 tube", CategoryId = category.Id });
        await _general.Add(new Product { Name = "Ids 9 other" });

        // Includes are passed as strings, with a dotted path loading the template's variants; the
        // second product has no category and must not be returned.
        var found = Assert.Single(await _odoo.Service<IOdooGeneralService>().GetProductsByCategoryIds([category.Id], "ProductCategory", "Template.Variantes"));
        Assert.Equal("Ids 9", found.ProductCategory.Name);
        Assert.Equal(product.Id, Assert.Single(found.Template.Variantes).Id);
    }

    [Fact]
    public async Task Job10_WaitingDeliveries_ArePfMovesToACustomerInAnOpenState()
    {
        // Only the waiting move combines a -PF product, the Partners/Customers destination and the
        // confirmed state; each of the others changes one of these: the state to done, the
        // destination to WH/Stock, or the product to one without -PF.
        var customers = await _general.Add(new Location { Name = "Partners/Customers" });
        var stock = await _general.Add(new Location { Name = "WH/Stock" });
        var finished = await _general.Add(new Product { Name = "Delivery box-PF" });
        var raw = await _general.Add(new Product { Name = "Delivery film" });
        async Task<int> Move(Product product, Location to, string state)
            => (await _general.Add(new Move { Name = "Delivery", ArticleId = product.Id, EmplacementDestId = to.Id, State = state })).Id;
        var waiting = await Move(finished, customers, "confirmed");
        int[] others = [await Move(finished, customers, "done"), await Move(finished, stock, "assigned"), await Move(raw, customers, "waiting")];

        var found = (await _general.GetAllWaitingDelivery()).Select(m => m.Id).ToList();
        Assert.Contains(waiting, found);
        Assert.Empty(found.Intersect(others));
    }

    [Fact]
    public async Task Job11_FieldExport_GivesStoredFieldsLessIgnoredTypes_ThenOneRowPerRecord()
    {
        var category = await _general.Add(new ProductCategory { Name = "Fields 11", CompleteName = "All / Fields 11" });

        // Fields typed integer are left out of the header row.
        var rows = await _general.GetAllFieldsByCondition<ProductCategory>([new object[] { "name", "=", "Fields 11" }], "integer");
        // rows[0] maps each kept field name to its type, here name and complete_name, both char.
        Assert.Equal(new Dictionary<string, object> { ["name"] = "char", ["complete_name"] = "char" }, rows[0]);
        // Every row after the header is one record: only one category matches the name, and its
        // row still carries the id next to the field values.
        var row = Assert.Single(rows.Skip(1));
        Assert.Equal((category.Id, "All / Fields 11"), (row["id"], row["complete_name"]));
    }

    [Fact]
    public async Task Job12_StockInLocation_IsDoneInMinusOutByUnit()
    {
        var product = await _general.Add(new Product { Name = "Stock film" });
        var shelf = (await _general.Add(new Location { Name = "Stock shelf" })).Id;
        var elsewhere = (await _general.Add(new Location { Name = "Stock elsewhere" })).Id;
        // Records one move line of the product between two locations, in the given unit and
        // quantity, with done as the default status.
        async Task Line(int from, int to, int unit, double quantity, string state = "done")
            => await _general.Add(new MoveLine { ArticleId = product.Id, DeId = from, VersId = to, UnityOfMeasureId = unit, DoneQantity = quantity, Status = state });
        await Line(elsewhere, shelf, _odoo.UnitId, 10);
        await Line(shelf, elsewhere, _odoo.UnitId, 3);
        await Line(elsewhere, shelf, _odoo.SquareMetreId, 5);
        await Line(elsewhere, shelf, _odoo.UnitId, 100, "assigned");

        // Stock is summed per unit as done quantities in minus done quantities out. For the unit,
        // 10 in less 3 out gives 7; for m², 5 in gives 5. The 100 left in state assigned is not
        // counted.
        var stockData = await _general.CalculateStockInLocation(product.Id, shelf);
        Assert.Equal(new Dictionary<int, double> { [_odoo.UnitId] = 7, [_odoo.SquareMetreId] = 5 }, stockData.ToDictionary(s => s.UomId, s => s.Quantity));
    }

    [Fact]
    public async Task Job13_FabricationOrders_ComeWithTheirParts()
    {
        var product = await _general.Add(new Product { Name = "Order tube" });
        var bom = await _general.Add(new Nomenclature { TemplateId = product.TemplateId, Quantity = 1 });
        var company = await _general.Add(new Company { Name = "QuareVan" });
        var production = await _general.Add(new Location { Name = "Virtual/Production" });
        var components = await _general.Add(new Location { Name = "WH/Components" });
        var pickingType = await _general.Add(new PickingType { Name = "Fabrication" });
        var order = await _general.Add(new FabricationOrder
        {
            Name = "OF-13", ArticleId = product.Id, NomenclatureId = bom.Id, UnityOfMeasureId = _odoo.UnitId, CompanyId = company.Id,
            EmplacementProductionId = production.Id, EmplacementComposantId = components.Id, TypeOperationId = pickingType.Id
        });
        // The component move points at the order through FabricationOrderId, while the finished
        // move uses ProductionFabricationOrderId and carries one move line.
        await _general.Add(new Move { Name = "Component", ArticleId = product.Id, FabricationOrderId = order.Id });
        var finishedMove = await _general.Add(new Move { Name = "Finished", ArticleId = product.Id, ProductionFabricationOrderId = order.Id });
        await _general.Add(new MoveLine { MoveId = finishedMove.Id, ArticleId = product.Id });
        await _general.Add(new Workorder { Name = "Print", FabricationOrderId = order.Id });

        // Reads the orders through the production service and checks that every relation of the
        // new one is loaded.
        var found = (await _odoo.Service<IOdooProductionService>().GetFabricationOrders()).Single(o => o.Id == order.Id);
        // The article comes with its own nomenclatures, so the BOM is reached both through the
        // article and directly through the order.
        Assert.Equal(bom.Id, Assert.Single(found.Article.Nomenclatures).Id);
        Assert.Equal(bom.Id, found.Nomenclature.Id);
        Assert.Equal("Unités", found.UnityOfMeasure.Name);
        Assert.Equal("QuareVan", found.Company.Name);
        Assert.Equal("Virtual/Production", found.EmplacementProduction.Name);
        Assert.Equal("WH/Components", found.EmplacementComposant.Name);
        Assert.Equal("Fabrication", found.TypeOperation.Name);
        Assert.Equal("Component", Assert.Single(found.Components).Name);
        // Finished products are move lines: the single one is the line recorded under the finished
        // move.
        Assert.Equal(finishedMove.Id, Assert.Single(found.FinishedProducts).MoveId);
        Assert.Equal("Print", Assert.Single(found.Workorders).Name);
    }

    [Fact]
    public async Task Job14_FinishedProduct_IsCreatedThenUpdated_AndAnUnknownHeadIsRefused()
    {
        var category = await _general.Add(new ProductCategory { Name = "Finished" });
        var head = await _general.Add(new StudioHead { DisplayName = "Tête 14" });
        var update = _odoo.Service<IOdooUpdateService>();
        // Wraps CreateOrUpdateFinishedProduct with fixed arguments, so that calls differ only in
        // id, name and head name.
        Task<int> Save(int? id, string name, string headName) => update.CreateOrUpdateFinishedProduct(
            id, name, category.Id, 1, null, 1, headName, 1, null, 80, "", true, false, "", null, false, "BAT-14");

        var id = await Save(null, "Tube 14-PF", "Tête 14");
        // Updating returns the same id, and the head name " tête 14", with a leading space and a
        // lower-case letter, still resolves to the head recorded as Tête 14.
        Assert.Equal(id, await Save(id, "Tube 14 bis-PF", " tête 14"));
        var saved = await Read<Product>(id);
        Assert.Equal(("Tube 14 bis-PF", head.Id, category.Id, "BAT-14"), (saved.Name, saved.IdTypeTete, saved.CategoryId, saved.BatNumber));
        // A head name that matches no recorded head is refused with an ArgumentException.
        await Assert.ThrowsAsync<ArgumentException>(() => Save(null, "Tube 14 ter-PF", "Tête inconnue"));
    }

    [Fact]
    public async Task Job15_HalfProductAndPrintReference_TakeTheNamedUnit()
    {
        var category = await _general.Add(new ProductCategory { Name = "Half" });
        var update = _odoo.Service<IOdooUpdateService>();
        var first = _odoo.Service<IOdooUpdateService>();
        // Two creations run at once on one update service, which must both complete before the
        // rest of the test.
        await Task.WhenAll(first.CreateOrUpdateHalfProduct(null, "Half 15 a", category.Id, null, false, true, 1, 1, true),
            first.CreateOrUpdateHalfProduct(null, "Half 15 b", category.Id, null, false, true, 1, 1, true));

        // Without a unit name the half product is given m².
        var half = await update.CreateOrUpdateHalfProduct(null, "Half 15", category.Id, null, false, true, 300, 120, true);
        Assert.Equal(_odoo.SquareMetreId, (await Read<Product>(half)).UnityOfMeasureId);
        // Updating with Unités keeps the same id and switches the unit.
        Assert.Equal(half, await update.CreateOrUpdateHalfProduct(half, "Half 15", category.Id, null, false, true, 300, 120, true, "Unités"));
        Assert.Equal(_odoo.UnitId, (await Read<Product>(half)).UnityOfMeasureId);

        // An empty unit name also gives m² to the print reference, and Unités switches it on
        // update.
        var rim = await update.CreateOrUpdateRIM(null, "RIM 15", category.Id, "");
        Assert.Equal(("RIM 15", _odoo.SquareMetreId), (rim.Name, rim.UnityOfMeasureId));
        await update.CreateOrUpdateRIM(rim.Id, "RIM 15 bis", category.Id, "Unités");
        Assert.Equal(("RIM 15 bis", _odoo.UnitId), ((await Read<Product>(rim.Id)).Name, (await Read<Product>(rim.Id)).UnityOfMeasureId));

        // A unit name that matches no recorded unit fails with a KeyNotFoundException.
        await Assert.ThrowsAsync<KeyNotFoundException>(() => update.CreateOrUpdateRIM(null, "RIM 15 ter", category.Id, "furlong"));
    }

    [Fact]
    public async Task Job16_Variants_GiveTheVariantProductOfEachValue()
    {
        var product = await _general.Add(new Product { Name = "Variant tube" });
        // A different attribute already holds a value named Red 16, so a lookup by value name
        // alone would find it.
        var size = await _general.Add(new ProductAttribute { Name = "Size 16" });
        await _general.Add(new ProductAttributeValue { Name = "Red 16", AttributeId = size.Id });
        var update = _odoo.Service<IOdooUpdateService>();

        // The first variant reuses the product itself and returns its id.
        var red = await update.CreateOrGetVariante(product.Id, "Red 16", "Colour 16");
        Assert.Equal(product.Id, red);
        var redValue = Assert.Single(await _general.GetFiltered(new OdooCondition<ProductVarianteValue>(v => v.TemplateId, OdooOperator.EQUAL, product.TemplateId)));
        // The value the variant links to does not belong to Size 16, even though its name matches.
        Assert.NotEqual(size.Id, (await Read<ProductAttributeValue>(redValue.ValueId)).AttributeId);
        // A second value gives a new variant product on the same template.
        var blue = await update.CreateOrGetVariante(product.Id, "Blue 16", "Colour 16");
        Assert.NotEqual(red, blue);
        Assert.Equal(product.TemplateId, (await Read<Product>(blue)).TemplateId);
        // Asking again for an existing value returns the variant already made, not a new one.
        Assert.Equal(red, await update.CreateOrGetVariante(product.Id, "Red 16", "Colour 16"));
    }

    [Fact]
    public async Task Job17_NomenclatureLinesAndOperations_AreCreatedUpdatedAndLinked()
    {
        var product = await _general.Add(new Product { Name = "Bom 17" });
        var component = await _general.Add(new Product { Name = "Film 17" });
        var workcenter = await _general.Add(new Workcenter { Name = "Press 17" });
        var update = _odoo.Service<IOdooUpdateService>();

        // Each object is created with a null id and then updated by passing its id back, and every
        // update must return that same id.
        var bom = await update.CreateOrUpdateNomenclature(null, product.Id, "Unités", 1, false);
        Assert.Equal(bom, await update.CreateOrUpdateNomenclature(bom, product.Id, "Unités", 2, true));
        var line = await update.CreateOrUpdateNomenclatureLine(null, bom, component.Id, "m²", 10, 20, 1, null);
        Assert.Equal(line, await update.CreateOrUpdateNomenclatureLine(line, bom, component.Id, "m²", 10, 20, 4, null));
        var operation = await update.CreateOrUpdateOperation(null, bom, "Print", 1, workcenter.Id, [], 30, 5, 100);
        Assert.Equal(operation, await update.CreateOrUpdateOperation(operation, bom, "Print 2", 1, workcenter.Id, [], 30, 5, 100));

        var saved = await Read<Nomenclature>(bom);
        // The saved BOM takes its template from the product, keeps the product as VarianteId, and
        // holds the quantity 2 from the update.
        Assert.Equal((product.TemplateId, product.Id, 2.0), (saved.TemplateId, saved.VarianteId, saved.Quantity));
        // The line and the operation are linked to the BOM, which lists exactly each of them.
        Assert.Equal([line], saved.BomLineIds);
        Assert.Equal([operation], saved.RoutingWorkcenterIds);
        Assert.Equal(4, (await Read<NomenclatureLine>(line)).Quantity);
        Assert.Equal("Print 2", (await Read<RoutingWorkcenter>(operation)).Name);
    }

    [Fact]
    public async Task Job18_FabricationOrder_ComponentsAndWorkOrders_AreCreatedAndUpdated()
    {
        var product = await _general.Add(new Product { Name = "Order 18" });
        var component = await _general.Add(new Product { Name = "Film 18" });
        var workcenter = await _general.Add(new Workcenter { Name = "Press 18" });
        var update = _odoo.Service<IOdooUpdateService>();
        var planned = new DateTime(2026, 3, 4, 5, 6, 7);

        // The order is created for 5 and later updated to 6; the component goes from 2 to 3 and
        // the work order duration from 30 to 45.
        var order = await update.CreateOrUpdateOrderFabrication(null, product.Id, null, 5, "Unités", planned);
        var move = await update.CreateOrUpdateOrderFabricationComposant(null, null, order, component.Id, 2, "", "Film");
        Assert.Equal(move, await update.CreateOrUpdateOrderFabricationComposant(move, null, order, component.Id, 3, "", "Film"));
        var workorder = await update.CreateOrUpdateWorkOrder(null, order, "Print", product.Id, 1, workcenter.Id, 30, planned);
        Assert.Equal(workorder, await update.CreateOrUpdateWorkOrder(workorder, order, "Print", product.Id, 1, workcenter.Id, 45, planned));
        Assert.Equal(order, await update.CreateOrUpdateOrderFabrication(order, product.Id, null, 6, "Unités", planned));

        var saved = await Read<FabricationOrder>(order);
        Assert.Equal((product.Id, 6.0, planned), (saved.ArticleId, saved.QuantityToProduce, saved.PlannedDate));
        // Exactly one finished move exists after the create and the update, so the update does not
        // add a second one.
        Assert.Single(saved.MoveFinishedIds);
        Assert.Equal([move], saved.ComponentsIds);
        Assert.Equal([workorder], saved.WorkorderIds);
        Assert.Equal(3, (await Read<Move>(move)).QuantiteAConsommer);
        Assert.Equal(45, (await Read<Workorder>(workorder)).Duration);

        var production = await _general.Add(new Location { Name = "Production 18" });
        // This order is recorded directly, with a production location but no finished move.
        var recorded = await _general.Add(new FabricationOrder { Name = "OF-18", ArticleId = product.Id, UnityOfMeasureId = _odoo.UnitId, EmplacementProductionId = production.Id });
        // Updating it creates its single finished move, whose origin is the order's production
        // location.
        await update.CreateOrUpdateOrderFabrication(recorded.Id, product.Id, null, 2, "Unités", planned);
        var finished = await Read<Move>(Assert.Single((await Read<FabricationOrder>(recorded.Id)).MoveFinishedIds));
        Assert.Equal(production.Id, finished.EmplacementOrigineId);
    }

    [Fact]
    public async Task Job19_StockMoveLine_IsCreatedFromItsMoveThenUpdated()
    {
        var product = await _general.Add(new Product { Name = "Line 19" });
        var from = (await _general.Add(new Location { Name = "From 19" })).Id;
        var to = (await _general.Add(new Location { Name = "To 19" })).Id;
        var move = await _general.Add(new Move { Name = "Move 19", ArticleId = product.Id, UnityOfMeasureId = _odoo.UnitId });
        var update = _odoo.Service<IOdooUpdateService>();

        // The line is created from its move, then updated from 2 to 5.
        var line = await update.CreateOrUpdateStockMoveLine(move.Id, null, from, to, null, null, 1, 2);
        Assert.Equal(line, await update.CreateOrUpdateStockMoveLine(move.Id, line, from, to, null, null, 1, 5));
        var saved = await Read<MoveLine>(line);
        // The line takes its product and unit from the move, since neither is passed to the update
        // call.
        Assert.Equal((move.Id, product.Id, _odoo.UnitId, from, to, 5.0), (saved.MoveId, saved.ArticleId, saved.UnityOfMeasureId, saved.DeId, saved.VersId, saved.DoneQantity));
    }
}
