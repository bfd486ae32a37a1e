/*
 * Holds an XML-RPC configuration and registers itself, plus four service interfaces with their
 * implementations, in a dependency injection container.
 */
namespace com.evrivo.lib.OdooQuareVan;

using com.evrivo.lib.OdooQuareVan.Models.Config;
using com.evrivo.lib.OdooQuareVan.Services;
using com.evrivo.lib.OdooQuareVan.Services.Implementation;
using Microsoft.Extensions.DependencyInjection;

public class OdooContext
{
  public OdooXmlRpcConfig _config { get; }
  #region Contructeurs
  public OdooContext(OdooXmlRpcConfig config)
  {
    _config = config;
  }

  #endregion

  public void RegisterServices(IServiceCollection services)
  {
    // Registering this existing instance as a singleton makes every resolution of OdooContext
    // return this same object and configuration.
    services.AddSingleton<OdooContext>(this);
    // Transient lifetime means each resolution of a service interface creates a new instance.
    services.AddTransient<IOdooCatalogService, OdooCatalogService>();
    services.AddTransient<IOdooProductionService, OdooProductionService>();
    services.AddTransient<IOdooGeneralService, OdooGeneralService>();
    services.AddTransient<IOdooUpdateService, OdooUpdateService>();
  }
}
