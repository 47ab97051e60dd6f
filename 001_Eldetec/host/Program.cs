// The start program: runs the app on the headless host stand-in against the servers its settings
// name (start the backend stand-in first), prints the page on screen after start and after each
// navigation, hands each link given as an argument over as MainActivity.OnNewIntent does, and runs
// until its standard input ends. The app keeps its data under ~/.local/share/eldetec-host.
using HeadlessHost;

var dataRoot = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "eldetec-host");
var app = await HeadlessApp.StartAsync(dataRoot, page => Console.WriteLine($"[screen] {page.GetType().Name}"));

foreach (var link in args)
{
    Console.WriteLine($"[link] {link}");
    var error = await app.HandOverLinkAsync(link);
    if (error != null)
        Console.WriteLine($"[link] not handed to the app: {error.Message}");
}

while (Console.ReadLine() != null)
{
}

await app.StopAsync();
