// Stand-in for FFImageLoading's image service (FFImageLoading.IImageService and its implementation)
// and the UseFFImageLoading builder extension. It keeps the configuration and an in-memory cache of
// the loaded image bytes, keyed by source; nothing is decoded.
using System.Collections.Concurrent;
using System.Reflection;
using FFImageLoading.Cache;
using FFImageLoading.Config;
using Microsoft.Extensions.DependencyInjection;

namespace FFImageLoading
{
    public interface IImageService
    {
        void Initialize(Configuration configuration);

        Task InvalidateCacheAsync(CacheType cacheType);
    }

    public class ImageService : IImageService
    {
        private readonly ConcurrentDictionary<string, byte[]> _memoryCache = new();

        public Configuration Config { get; private set; } = new();

        public void Initialize(Configuration configuration) => Config = configuration;

        public Task InvalidateCacheAsync(CacheType cacheType)
        {
            // This stub keeps no disk cache, so Disk and None clear nothing; only Memory and All
            // empty the byte cache.
            if (cacheType is CacheType.Memory or CacheType.All)
                _memoryCache.Clear();
            return Task.CompletedTask;
        }

        /// <summary>Reads the source's bytes once and keeps them; null when the source has none.</summary>
        public async Task<byte[]?> LoadAsync(ImageSource? source)
        {
            var key = KeyOf(source);
            if (key is null)
                return null;
            if (_memoryCache.TryGetValue(key, out var cached))
                return cached;

            await using var stream = await OpenAsync(source!);
            if (stream is null)
                return null;
            using var memory = new MemoryStream();
            await stream.CopyToAsync(memory);
            return _memoryCache[key] = memory.ToArray();
        }

        /// <summary>
        /// Only URI and file sources get a key here. Any other source, such as a stream, loads as
        /// null, unlike FFImageLoading, which loads those too.
        /// </summary>
        private static string? KeyOf(ImageSource? source) => source switch
        {
            UriImageSource uri => uri.Uri?.OriginalString,
            FileImageSource file => file.File,
            _ => null
        };

        private async Task<Stream?> OpenAsync(ImageSource source)
        {
            switch (source)
            {
                case UriImageSource { Uri.Scheme: "resource" } uri:
                    var name = uri.Uri.OriginalString["resource://".Length..];
                    return AppDomain.CurrentDomain.GetAssemblies()
                        .Where(a => !a.IsDynamic && a.GetManifestResourceNames().Contains(name))
                        .Select(a => a.GetManifestResourceStream(name))
                        .FirstOrDefault();
                case UriImageSource uri:
                    using (var http = new HttpClient { Timeout = TimeSpan.FromSeconds(Config.HttpReadTimeout) })
                        return new MemoryStream(await http.GetByteArrayAsync(uri.Uri));
                case FileImageSource file:
                    return File.Exists(file.File) ? File.OpenRead(file.File) : null;
                default:
                    return null;
            }
        }
    }
}

namespace FFImageLoading.Maui
{
    public static class MauiAppBuilderExtensions
    {
        public static MauiAppBuilder UseFFImageLoading(this MauiAppBuilder builder)
        {
            builder.Services.AddSingleton<IImageService, ImageService>();
            return builder;
        }
    }
}
