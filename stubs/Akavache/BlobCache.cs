// Stand-in for Akavache's static BlobCache, Registrations.Start and the IBlobCache /
// ISecureBlobCache caches. Secure persists to a JSON file under
// FileSystem.AppDataDirectory/blobcache/<ApplicationName>.
using System.Reactive;
using System.Reactive.Linq;
using Microsoft.Maui.Storage;
using Newtonsoft.Json;

namespace Akavache;

/// <summary>
/// Declares only a few members of Akavache's IBlobCache. The byte-level Get, Insert and Invalidate,
/// Scheduler and Shutdown are absent, so data is reached only through the extension methods.
/// </summary>
public interface IBlobCache
{
    DateTimeKind? ForcedDateTimeKind { get; set; }
    IObservable<IEnumerable<string>> GetAllKeys();
    IObservable<Unit> InvalidateAll();
    IObservable<Unit> Vacuum();
    IObservable<Unit> Flush();
}

public interface ISecureBlobCache : IBlobCache;

public static class Registrations
{
    /// <summary>Names the application and (re)loads its on-disk caches from their files.</summary>
    public static void Start(string applicationName)
    {
        BlobCache.ApplicationName = applicationName;
        BlobCache.Load();
    }
}

/// <summary>
/// Offers only Secure, unlike Akavache, whose BlobCache also has LocalMachine, UserAccount and
/// InMemory.
/// </summary>
public static class BlobCache
{
    private static readonly Dictionary<string, BlobStore> Stores = [];
    private static string? _applicationName;
    private static BlobStore? _secure;

    public static string ApplicationName
    {
        get => _applicationName ?? throw new InvalidOperationException("Set BlobCache.ApplicationName (or call Registrations.Start) first.");
        set
        {
            if (value == _applicationName)
                return;
            _applicationName = value;
            Load();
        }
    }

    public static ISecureBlobCache Secure => Loaded(ref _secure);

    internal static void Load()
    {
        lock (Stores)
        {
            var folder = Path.Combine(FileSystem.AppDataDirectory, "blobcache", ApplicationName);
            _secure = Persistent(Path.Combine(folder, "Secure.json"));
        }
    }

    private static BlobStore Persistent(string file)
    {
        // One store per file, so calls still running from an earlier start write to the same data.
        if (!Stores.TryGetValue(file, out var store))
            Stores[file] = store = new BlobStore(file);
        store.Reload();
        return store;
    }

    private static BlobStore Loaded(ref BlobStore? store)
    {
        if (store is null)
            Load();
        return store!;
    }
}

internal class BlobStore(string file) : ISecureBlobCache
{
    internal class Entry
    {
        public string TypeName { get; set; } = string.Empty;
        public string Json { get; set; } = "null";
        public DateTimeOffset CreatedAt { get; set; }
        public DateTimeOffset? ExpiresAt { get; set; }

        [JsonIgnore]
        public bool IsExpired => ExpiresAt is { } expiry && expiry <= DateTimeOffset.Now;
    }

    private Dictionary<string, Entry> _entries = [];

    public DateTimeKind? ForcedDateTimeKind { get; set; }

    internal void Reload()
    {
        lock (this)
            _entries = File.Exists(file)
                ? JsonConvert.DeserializeObject<Dictionary<string, Entry>>(File.ReadAllText(file)) ?? []
                : [];
    }

    internal static IObservable<T> Run<T>(Func<T> work) => Observable.Defer(() => Observable.Return(work()));

    internal static IObservable<Unit> Run(Action work) => Run(() => { work(); return Unit.Default; });

    public IObservable<IEnumerable<string>> GetAllKeys() =>
        Run(() => Locked(() => (IEnumerable<string>)_entries.Where(e => !e.Value.IsExpired).Select(e => e.Key).ToList()));

    public IObservable<Unit> InvalidateAll() => Run(() => Change(() => _entries.Clear()));

    public IObservable<Unit> Vacuum() =>
        Run(() => Change(() => _entries.Where(e => e.Value.IsExpired).Select(e => e.Key).ToList().ForEach(k => _entries.Remove(k))));

    public IObservable<Unit> Flush() => Run(() => Change(() => { }));

    internal void Insert<T>(string key, T value, DateTimeOffset? absoluteExpiration) =>
        Change(() => _entries[key] = new Entry
        {
            TypeName = typeof(T).FullName ?? typeof(T).Name,
            Json = JsonConvert.SerializeObject(value),
            CreatedAt = DateTimeOffset.Now,
            ExpiresAt = absoluteExpiration
        });

    internal bool TryGet<T>(string key, out T value)
    {
        var entry = Locked(() => _entries.GetValueOrDefault(key));
        if (entry is null || entry.IsExpired)
        {
            value = default!;
            return false;
        }
        value = Read<T>(entry.Json);
        return true;
    }

    internal List<T> GetAllOfType<T>()
    {
        var typeName = typeof(T).FullName ?? typeof(T).Name;
        return Locked(() => _entries.Values.Where(e => !e.IsExpired && e.TypeName == typeName).ToList())
            .Select(e => Read<T>(e.Json)).ToList();
    }

    internal void Remove(IEnumerable<string> keys) => Change(() => keys.ToList().ForEach(k => _entries.Remove(k)));

    internal void RemoveType<T>()
    {
        var typeName = typeof(T).FullName ?? typeof(T).Name;
        Change(() => _entries.Where(e => e.Value.TypeName == typeName).Select(e => e.Key).ToList().ForEach(k => _entries.Remove(k)));
    }

    private T Read<T>(string json) => JsonConvert.DeserializeObject<T>(json, new JsonSerializerSettings
    {
        DateTimeZoneHandling = ForcedDateTimeKind switch
        {
            DateTimeKind.Local => DateTimeZoneHandling.Local,
            DateTimeKind.Utc => DateTimeZoneHandling.Utc,
            DateTimeKind.Unspecified => DateTimeZoneHandling.Unspecified,
            _ => DateTimeZoneHandling.RoundtripKind
        }
    })!;

    private TResult Locked<TResult>(Func<TResult> read)
    {
        lock (this) return read();
    }

    // Every change is written through to the file at once.
    private void Change(Action change)
    {
        lock (this)
        {
            change();
            Directory.CreateDirectory(Path.GetDirectoryName(file)!);
            File.WriteAllText(file + ".tmp", JsonConvert.SerializeObject(_entries));
            File.Move(file + ".tmp", file, true);
        }
    }
}
