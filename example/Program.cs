// The library's example: records a unit of measure, a category, a head and a finished product on an Odoo server,
// then prints the finished products. Arguments: host [database] [login] [api key].
using com.evrivo.lib.OdooQuareVan;
using com.evrivo.lib.OdooQuareVan.Models.Config;
using com.evrivo.lib.OdooQuareVan.Models.Entities.Miscellaneous;
using com.evrivo.lib.OdooQuareVan.Models.Entities.Product;
using com.evrivo.lib.OdooQuareVan.Models.Entities.Studio;
using com.evrivo.lib.OdooQuareVan.Services;
using Microsoft.Extensions.DependencyInjection;

var config = new OdooXmlRpcConfig
{
    Host = args[0],
    Database = args.ElementAtOrDefault(1) ?? "odoo",
    Username = args.ElementAtOrDefault(2) ?? "admin",
    ApiKey = args.ElementAtOrDefault(3) ?? "admin"
};
var services = new ServiceCollection();
new OdooContext(config).RegisterServices(services);
var provider = services.BuildServiceProvider();

var general = provider.GetRequiredService<IOdooGeneralService>();
await general.Add(new UnityOfMeasure { Name = "Unités" });
var category = await general.Add(new ProductCategory { Name = "Produits finis" });
await general.Add(new StudioHead { DisplayName = "Tête standard" });

var update = provider.GetRequiredService<IOdooUpdateService>();
await update.CreateOrUpdateFinishedProduct(null, "Tube 50ml-PF", category.Id, 1, null, 1, "Tête standard", 1, null,
    120, "", true, false, "", null, false, "BAT-001");

foreach (var product in await provider.GetRequiredService<IOdooCatalogService>().GetFinishedProducts())
    Console.WriteLine($"{product.Id} {product.Name} ({product.ProductCategory?.Name})");
