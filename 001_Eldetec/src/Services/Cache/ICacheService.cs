/*
 * Declares a key-based object cache. It offers observable and task-based reads, inserts with an
 * optional absolute expiration, invalidation per key, per type or for everything, and flushing.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Eldetec.Services.Cache
{
    public interface ICacheService
    {
        Task<bool> CheckIfCacheExists(string key);

        /// <summary>
        /// Returns an IObservable rather than a Task, so results can arrive over time. fetchFunc is
        /// the delegate that produces a fresh value for the key.
        /// </summary>
        IObservable<T> GetAndFetchLatest<T>(string key, Func<Task<T>> fetchFunc, DateTimeOffset? absoluteExpiration = null);

        IObservable<T> GetObject<T>(string key);

        Task<bool> InvalidateAsync<T>(string key);

        Task<T> GetObjectAsync<T>(string key);

        Task InsertObjectAsync<T>(string key, T value, DateTimeOffset? absoluteExpiration = null);

        Task InvalidateAll();

        Task<IEnumerable<T>> GetAllByTypeAsync<T>();

        Task Flush();

        /// <summary>
        /// Unlike the single-key overload, this one takes several keys and a cancellation token.
        /// </summary>
        Task<bool> InvalidateAsync<T>(IEnumerable<string> keys, CancellationToken cancellationToken = default);

        Task<bool> InvalidateAllAsync<T>(CancellationToken cancellationToken = default);
    }
}
