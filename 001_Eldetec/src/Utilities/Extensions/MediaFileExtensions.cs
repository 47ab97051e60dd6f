using NativeMedia;

namespace Eldetec.Utilities.Extensions;

public static class MediaFileExtensions
{
    /// <summary>
    /// Copies the picked or captured file into the app's cache folder under a new name and returns
    /// it as a FileResult; no file gives null.
    /// </summary>
    public static async Task<FileResult?> SaveToCacheAsync(this IMediaFile? file)
    {
        if (file is null) return null;

        var path = Path.Combine(FileSystem.CacheDirectory, $"{Guid.NewGuid()}.{file.Extension}");
        using (var source = await file.OpenReadAsync())
        using (var target = File.Create(path))
            await source.CopyToAsync(target);

        return new FileResult(path, file.ContentType);
    }
}
