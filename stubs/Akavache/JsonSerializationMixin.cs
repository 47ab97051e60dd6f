// Stand-in for Akavache's object extensions on IBlobCache (JSON serialization and bulk mixins):
// GetObject, InsertObject, GetAllObjects, GetAndFetchLatest and the invalidations.
using System.Reactive;
using System.Reactive.Linq;

namespace Akavache;

public static class JsonSerializationMixin
{
    public static IObservable<T> GetObject<T>(this IBlobCache cache, string key) =>
        BlobStore.Run(() => Store(cache).TryGet<T>(key, out var value) ? value : throw new KeyNotFoundException($"The given key '{key}' was not present in the cache."));

    public static IObservable<Unit> InsertObject<T>(this IBlobCache cache, string key, T value, DateTimeOffset? absoluteExpiration = null) =>
        BlobStore.Run(() => Store(cache).Insert(key, value, absoluteExpiration));

    public static IObservable<IEnumerable<T>> GetAllObjects<T>(this IBlobCache cache) =>
        BlobStore.Run(() => (IEnumerable<T>)Store(cache).GetAllOfType<T>());

    /// <summary>Emits the cached value if there is one, then fetches, stores and emits the fresh value.</summary>
    public static IObservable<T?> GetAndFetchLatest<T>(this IBlobCache cache, string key, Func<Task<T>> fetchFunc, DateTimeOffset? absoluteExpiration = null) =>
        Observable.Create<T?>(async observer =>
        {
            // This overload takes no fetch predicate, no invalidate-on-error flag and no cache
            // validation predicate, unlike Akavache's, so each subscription always fetches.
            if (Store(cache).TryGet<T>(key, out var cached))
                observer.OnNext(cached);
            var fetched = await fetchFunc();
            Store(cache).Insert(key, fetched, absoluteExpiration);
            observer.OnNext(fetched);
            observer.OnCompleted();
        });

    public static IObservable<Unit> InvalidateObject<T>(this IBlobCache cache, string key) =>
        BlobStore.Run(() => Store(cache).Remove([key]));

    public static IObservable<Unit> InvalidateObjects<T>(this IBlobCache cache, IEnumerable<string> keys) =>
        BlobStore.Run(() => Store(cache).Remove(keys));

    public static IObservable<Unit> InvalidateAllObjects<T>(this IBlobCache cache) =>
        BlobStore.Run(() => Store(cache).RemoveType<T>());

    /// <summary>
    /// Only this stub's own stores are accepted, whereas Akavache's extensions work on any
    /// IBlobCache.
    /// </summary>
    private static BlobStore Store(IBlobCache cache) =>
        cache as BlobStore ?? throw new NotSupportedException("Only the caches of BlobCache are supported.");
}
