// Stand-in for NativeMedia's MediaGallery (gallery pick and camera capture), MediaPickRequest,
// MediaPickResult, MediaFileType and IMediaFile. The gallery holds the files the host or a test
// names in PickSource; the camera "takes" the file named in CaptureSource.
namespace NativeMedia;

public enum MediaFileType
{
    Image,
    Video
}

public interface IMediaFile : IDisposable
{
    string? Extension { get; }
    string? ContentType { get; }
    MediaFileType? Type { get; }
    Task<Stream> OpenReadAsync();
}

public class MediaPickRequest(int selectionLimit = 1, params MediaFileType[] types)
{
    public int SelectionLimit { get; } = selectionLimit;
    public MediaFileType[] Types { get; } = types;
}

public class MediaPickResult(IEnumerable<IMediaFile> files)
{
    public IEnumerable<IMediaFile> Files { get; } = files;
}

public static class MediaGallery
{
    /// <summary>Paths of the files in the device's gallery, in the order a user would pick them. Empty: the user cancels.</summary>
    public static List<string> PickSource { get; set; } = [];

    /// <summary>Path of the photo the camera takes; null: the device has no camera.</summary>
    public static string? CaptureSource { get; set; }

    public static bool CheckCapturePhotoSupport() => CaptureSource is not null;

    public static Task<IMediaFile> CapturePhotoAsync(CancellationToken token = default)
    {
        token.ThrowIfCancellationRequested();
        if (CaptureSource is null)
            throw new NotSupportedException("This device has no camera.");
        return Task.FromResult<IMediaFile>(new MediaFile(CaptureSource));
    }

    public static Task<MediaPickResult> PickAsync(MediaPickRequest request, CancellationToken token = default)
    {
        token.ThrowIfCancellationRequested();
        var files = PickSource
            .Select(path => new MediaFile(path))
            .Where(f => request.Types.Length == 0 || (f.Type is { } type && request.Types.Contains(type)))
            .Take(Math.Max(request.SelectionLimit, 1))
            .ToList<IMediaFile>();
        return Task.FromResult(new MediaPickResult(files));
    }
}

internal class MediaFile(string path) : IMediaFile
{
    private static readonly Dictionary<string, string> ContentTypes = new(StringComparer.OrdinalIgnoreCase)
    {
        [".jpg"] = "image/jpeg", [".jpeg"] = "image/jpeg", [".png"] = "image/png", [".gif"] = "image/gif",
        [".webp"] = "image/webp", [".heic"] = "image/heic", [".bmp"] = "image/bmp",
        [".mp4"] = "video/mp4", [".mov"] = "video/quicktime", [".3gp"] = "video/3gpp"
    };

    private readonly List<Stream> _opened = [];

    public string? Extension => System.IO.Path.GetExtension(path).TrimStart('.');
    public string? ContentType => ContentTypes.GetValueOrDefault(System.IO.Path.GetExtension(path));

    public MediaFileType? Type => ContentType?.Split('/')[0] switch
    {
        "image" => MediaFileType.Image,
        "video" => MediaFileType.Video,
        _ => null
    };

    public Task<Stream> OpenReadAsync()
    {
        Stream stream = File.OpenRead(path);
        _opened.Add(stream);
        return Task.FromResult(stream);
    }

    public void Dispose()
    {
        _opened.ForEach(s => s.Dispose());
        _opened.Clear();
    }
}
