// Stand-in for the suite's server (token service, router API, SignalR 2 sign-in hub), which
// can't be had here. It listens only where it is told (--urls, loopback addresses only) and
// answers from its seed data and the requests. Tests start it in-process with StartAsync.
namespace LormeNix.ManagementMobile.Server;

public static class StandInServer
{
    /// <summary>
    /// Builds the server from command-line args (which must hold --urls with loopback addresses)
    /// and the seed in seedFolder (default: SeedData beside this assembly).
    /// </summary>
    public static (WebApplication App, DataStore Store, SignalRHub Hub) Create(string[] args, string seedFolder = null)
    {
        var builder = WebApplication.CreateBuilder(new WebApplicationOptions
        {
            Args = args,
            ApplicationName = typeof(StandInServer).Assembly.GetName().Name,
            ContentRootPath = AppContext.BaseDirectory
        });
        var urls = (builder.Configuration["urls"] ?? "").Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        if (urls.Length == 0)
            throw new InvalidOperationException("Tell the server where to listen: --urls http://127.0.0.1:PORT");
        foreach (var url in urls)
            if (!Uri.TryCreate(url, UriKind.Absolute, out var u) || !(u.IsLoopback || u.Host == "localhost"))
                throw new InvalidOperationException($"The server listens on loopback addresses only, not '{url}'.");
        builder.Logging.SetMinimumLevel(LogLevel.Warning);

        var app = builder.Build();
        var store = DataStore.Load(seedFolder);
        var hub = new SignalRHub();
        app.Lifetime.ApplicationStopped.Register(store.Dispose);
        RouterApi.UseBearerTokens(app, store);
        RouterApi.Map(app, store, hub);
        hub.Map(app);
        return (app, store, hub);
    }

    /// <summary>Starts a server on url (port 0 = a free port) and answers once it listens.</summary>
    public static async Task<RunningServer> StartAsync(string url = "http://127.0.0.1:0", string seedFolder = null)
    {
        var (app, store, hub) = Create(new[] { "--urls", url }, seedFolder);
        await app.StartAsync();
        return new RunningServer(app, store, hub);
    }
}

/// <summary>A started in-process server: its base URL, its live data and a way to stop it.</summary>
public sealed class RunningServer : IAsyncDisposable
{
    readonly WebApplication _app;

    internal RunningServer(WebApplication app, DataStore store, SignalRHub hub)
    {
        _app = app;
        Store = store;
        Hub = hub;
        BaseUrl = app.Urls.First().TrimEnd('/');
    }

    /// <summary>The bound base URL without a trailing slash, e.g. "http://127.0.0.1:41234" (the app's ApiUrl).</summary>
    public string BaseUrl { get; }

    /// <summary>The live data: accounts, tokens, records with their current values, the working files.</summary>
    public DataStore Store { get; }

    /// <summary>The sign-in hub: open connection ids.</summary>
    public SignalRHub Hub { get; }

    /// <summary>Stops listening and deletes the working folder.</summary>
    public async Task StopAsync()
    {
        await _app.StopAsync();
        await _app.DisposeAsync();
    }

    public async ValueTask DisposeAsync() => await StopAsync();
}
