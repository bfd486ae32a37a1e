/*
 * Starts the Python XML-RPC server script as a child process on a free loopback port and waits for
 * its first output line. It then records two units of measure through the library and keeps their
 * ids for the tests. Service<T> resolves services through a new service collection on each call,
 * and Dispose kills the process.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using com.evrivo.lib.OdooQuareVan;
using com.evrivo.lib.OdooQuareVan.Models.Config;
using com.evrivo.lib.OdooQuareVan.Models.Entities.Miscellaneous;
using com.evrivo.lib.OdooQuareVan.Services;
using Microsoft.Extensions.DependencyInjection;

namespace OdooQuareVan.Tests;

/// <summary>Starts stubs/odoo/odoo_server.py on a free loopback port, with the units of measure the jobs name.</summary>
public sealed class OdooServerFixture : IDisposable
{
    private readonly Process _server;

    public OdooXmlRpcConfig Config { get; }
    public int UnitId { get; }
    public int SquareMetreId { get; }

    public OdooServerFixture()
    {
        // Port 0 lets the system choose a free port; the listener is stopped so that the server
        // can bind that port.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();

        // Walks up from the output folder until it finds the folder that holds the server script.
        var root = new DirectoryInfo(AppContext.BaseDirectory);
        while (!Directory.Exists(Path.Combine(root.FullName, "stubs")))
            root = root.Parent;
        var script = Path.Combine(root.FullName, "stubs", "odoo", "odoo_server.py");
        _server = Process.Start(new ProcessStartInfo("python3", $"\"{script}\" --port {port} --db tests --login tester --password key")
        {
            RedirectStandardOutput = true
        });
        _server.StandardOutput.ReadLine(); // printed once it listens

        Config = new OdooXmlRpcConfig { Host = $"http://127.0.0.1:{port}", Database = "tests", Username = "tester", ApiKey = "key" };
        var general = Service<IOdooGeneralService>();
        // Constructors cannot await, so Result blocks until each unit is recorded.
        UnitId = general.Add(new UnityOfMeasure { Name = "Unités" }).Result.Id;
        SquareMetreId = general.Add(new UnityOfMeasure { Name = "m²" }).Result.Id;
    }

    /// <summary>A service resolved as a caller does, through OdooContext.RegisterServices.</summary>
    public T Service<T>(OdooXmlRpcConfig config = null)
    {
        var services = new ServiceCollection();
        // With no config given, the fixture's own configuration is used.
        new OdooContext(config ?? Config).RegisterServices(services);
        return services.BuildServiceProvider().GetRequiredService<T>();
    }

    public void Dispose()
    {
        _server.Kill();
        _server.Dispose();
    }
}
