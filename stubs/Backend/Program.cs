// Stand-in for every server the app and LormeMex.Maui call (see BackendServer).
// Start: dotnet run --project stubs/Backend -- --urls http://127.0.0.1:5080
var app = Backend.BackendServer.Build(args);
app.Run();
