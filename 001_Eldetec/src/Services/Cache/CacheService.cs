/*
 * Wraps Akavache's encrypted store, BlobCache.Secure, behind Task- and observable-based helpers
 * for reading, writing and invalidating cached objects. The constructor registers Akavache under
 * the cache name and forces stored dates to local time. Reads turn a missing or unreadable entry
 * into a default value instead of throwing. Every invalidation is followed by a vacuum whose
 * success is reported as a bool. InvalidateAll wipes everything, including FFImageLoading's
 * images, except a fixed set of user-state keys, which it reads first and writes back afterwards.
 */
using System.Reactive.Linq;
using FFImageLoading;
using Eldetec.Models.Data;
using Eldetec.Utilities.Constants;
using Akavache;
using System.Reactive.Threading.Tasks;
#pragma warning disable ReactiveUI005
#pragma warning disable ReactiveUIAndFriends

namespace Eldetec.Services.Cache;

public class CacheService : ICacheService
{
    #region Fields
    
    /// <summary>
    /// Used both for Akavache registration and as BlobCache.ApplicationName, which Akavache uses to
    /// name its storage.
    /// </summary>
    private readonly string _cacheName = "eldetec-sescure-cache";
    private readonly IImageService _image;

    #endregion
    
    #region Constructor
    
    public CacheService(
        IImageService image)
    {
        _image = image;
        Registrations.Start(_cacheName);
        BlobCache.ApplicationName = _cacheName;
        // Dates read back from the secure cache come out as local time, matching the DateTime.Now
        // stamps written at login.
        BlobCache.Secure.ForcedDateTimeKind = DateTimeKind.Local;
    }
    
    #endregion
    
    #region Methods

    public async Task<bool> CheckIfCacheExists(string key)
    {
        var allKeys = await BlobCache.Secure.GetAllKeys();
        var keys = allKeys?.ToList() ?? new List<string>();
        // A null key list is treated as empty, which gives false for any key.
        return keys.Any() && keys.Contains(key);
    }
    
    /// <summary>
    /// Akavache emits the cached value first, if one exists, and then the result of fetchFunc,
    /// which it also writes back, so subscribers may see two values.
    /// </summary>
    public IObservable<T?> GetAndFetchLatest<T>(string key, Func<Task<T?>> fetchFunc, DateTimeOffset? absoluteExpiration = null)
        => BlobCache.Secure.GetAndFetchLatest(key, fetchFunc, absoluteExpiration: absoluteExpiration);
    
    /// <summary>
    /// Akavache signals a missing key with an error; Catch turns that, or any other error, into a
    /// single default value.
    /// </summary>
    public IObservable<T?> GetObject<T>(string key)
            => BlobCache.Secure.GetObject<T?>(key).Catch(Observable.Return<T?>(default));

    public Task<T?> GetObjectAsync<T>(string key) => 
            BlobCache.Secure.GetObject<T?>(key).Catch(Observable.Return<T?>(default)).ToTask();

    public Task InsertObjectAsync<T>(string key, T? value, DateTimeOffset? absoluteExpiration = null) =>
            BlobCache.Secure.InsertObject(key, value, absoluteExpiration).ToTask();

    /// <summary>
    /// On any error the task yields null rather than an empty sequence.
    /// </summary>
    public Task<IEnumerable<T?>?> GetAllByTypeAsync<T>() =>
            BlobCache.Secure.GetAllObjects<T?>().Catch(Observable.Return<IEnumerable<T>?>(null)).ToTask();

    public async Task<bool> InvalidateAsync<T>(string key)
    {
        await BlobCache.Secure.InvalidateObject<T>(key).ToTask();
        // Vacuum drops expired entries; SelectMany/Catch turns its completion into true and any
        // error into false. The invalidation above is not caught, so its errors still propagate.
        return await BlobCache.Secure.Vacuum().SelectMany(_ => Observable.Return(true)).Catch(Observable.Return(false)).ToTask();
    } 
        
    /// <summary>
    /// Batch form of the single-key overload; the token cancels the awaiting of both steps.
    /// </summary>
    public async Task<bool> InvalidateAsync<T>(IEnumerable<string> keys, CancellationToken cancellationToken = default)
    {
        await BlobCache.Secure.InvalidateObjects<T>(keys).ToTask(cancellationToken);
        return await BlobCache.Secure.Vacuum().SelectMany(_ => Observable.Return(true)).Catch(Observable.Return(false)).ToTask(cancellationToken);
    }

    /// <summary>
    /// Removes every entry stored as type T, then vacuums with the same true/false reporting.
    /// </summary>
    public async Task<bool> InvalidateAllAsync<T>(CancellationToken cancellationToken = default)
    {
        await BlobCache.Secure.InvalidateAllObjects<T>().ToTask(cancellationToken);
        return await BlobCache.Secure.Vacuum().SelectMany(_ => Observable.Return(true)).Catch(Observable.Return(false)).ToTask(cancellationToken);
    }

    /// <summary>
    /// Eight keys survive the reset. Because GetObjectAsync returns default for missing entries, a
    /// key that was absent beforehand comes back holding false or null.
    /// </summary>
    public async Task InvalidateAll()
    {
        // Load from cache.
        var onFirstUse = await GetObjectAsync<bool>(CacheKeys.OnFirstUse);
        var notificationSettingState = await GetObjectAsync<bool>(CacheKeys.PreviousNotificationSettingState);
        var myChartContent = await GetObjectAsync<List<MyChartContent>>(CacheKeys.MyChartContent);
        var hasSeenAspectHelper = await GetObjectAsync<bool>(CacheKeys.HasSeenAspectHelper);
        // The gift key is built from the current time, so only the entry under that key is carried
        // over.
        var giftIsPurchased = await GetObjectAsync<bool>(CacheKeys.GiftModalState(DateTime.Now));
        var giftLogs = await GetObjectAsync<List<GiftLog>>(CacheKeys.GiftLogs);
        var hasSeenPaywall = await GetObjectAsync<bool>(CacheKeys.HasSeenPaywall);
        var pendungRequestId = await GetObjectAsync<string>(CacheKeys.PendingConnectionRequestId);
        
        // Clear all cache.
        await BlobCache.Secure.InvalidateAll().ToTask();
        // Awaited directly rather than through Catch, so errors from this vacuum propagate to the
        // caller.
        await BlobCache.Secure.Vacuum().ToTask();
        // Images cached by FFImageLoading are cleared as well, across every cache type.
        await _image.InvalidateCacheAsync(FFImageLoading.Cache.CacheType.All);
        
        // Update back.
        await InsertObjectAsync(CacheKeys.OnFirstUse, onFirstUse);
        await InsertObjectAsync(CacheKeys.PreviousNotificationSettingState, notificationSettingState);
        await InsertObjectAsync(CacheKeys.MyChartContent, myChartContent);
        await InsertObjectAsync(CacheKeys.HasSeenAspectHelper, hasSeenAspectHelper);
        await InsertObjectAsync(CacheKeys.GiftModalState(DateTime.Now), giftIsPurchased);
        await InsertObjectAsync(CacheKeys.GiftLogs, giftLogs);
        await InsertObjectAsync(CacheKeys.HasSeenPaywall, hasSeenPaywall);
        await InsertObjectAsync(CacheKeys.PendingConnectionRequestId, pendungRequestId);
    }

    /// <summary>
    /// Errors during the flush become false, but the Boolean is not exposed through the plain Task
    /// return type.
    /// </summary>
    public Task Flush()
        => BlobCache.Secure.Flush().SelectMany(_ => Observable.Return(true)).Catch(Observable.Return(false)).ToTask();
    
    #endregion
}
