// Stand-in for the suite's server, run on its own:
//   dotnet run --project stubs/Server -- --urls http://127.0.0.1:5080
// It listens only where it is told (loopback addresses) and serves its seed data (SeedData).
using LormeNix.ManagementMobile.Server;

try
{
    var (app, store, _) = StandInServer.Create(args);
    await app.StartAsync();
    Console.WriteLine($"Stand-in server listening on {string.Join(", ", app.Urls)}; working files in {store.WorkFolder}. Ctrl+C stops it.");
    await app.WaitForShutdownAsync();
    return 0;
}
catch (InvalidOperationException ex)
{
    Console.Error.WriteLine(ex.Message);
    return 2;
}
