/*
 * Wraps the NativeMedia gallery to take one photo, pick one image or pick several images. Each
 * entry point first checks the matching platform permission and requests it if it is not granted.
 * A refusal makes the call return null instead of opening the camera or picker, and cancellation
 * tokens go straight to the gallery calls.
 */
using NativeMedia;
using Eldetec.Services.Alert;
using Strings = Eldetec.Resources.Strings;

namespace Eldetec.Services.Media;

public class MediaService : IMediaService
{
    private readonly IAlertService _alert;

    public MediaService(IAlertService alert)
    {
        _alert = alert;
    }

    public async Task<IMediaFile?> TakePhotoAsync(CancellationToken token = default)
    {
        if (!await CheckAndRequestPermission<Permissions.Camera>(Strings.Strings.Camera, Strings.Strings.Please_allow_camera_access_in_settings_to_take_photos_))
        {
            return null;
        }

        // The result is also null when the device reports no photo capture support, so callers
        // cannot tell this case apart from a denied permission.
        return MediaGallery.CheckCapturePhotoSupport() ? await MediaGallery.CapturePhotoAsync(token) : null;
    }

    public async Task<IMediaFile?> PickPhotoAsync(CancellationToken token = default)
    {
        // Requests a single image and returns its first file, or null when the picker returns no
        // result or no files.
        return await CheckAndRequestPermission<Permissions.Photos>(Strings.Strings.Photo, Strings.Strings.Please_allow_photo_access_in_settings_for_picking_photos_) ? (await MediaGallery.PickAsync(new MediaPickRequest(1, MediaFileType.Image), token))?.Files?.FirstOrDefault() : null;
    }

    public async Task<IEnumerable<IMediaFile>?> PickPhotosAsync(int selectionLimit, CancellationToken token = default)
    {
        if (!await CheckAndRequestPermission<Permissions.Photos>(Strings.Strings.Photo, Strings.Strings.Please_allow_photo_access_in_settings_for_picking_photos_))
        {
            return null;
        }

        // selectionLimit caps how many images the picker allows; the returned sequence is null
        // when the picker returns nothing.
        return (await MediaGallery.PickAsync(new MediaPickRequest(selectionLimit, MediaFileType.Image), token))?.Files;
    }

    private async Task<bool> CheckAndRequestPermission<T>(string title, string message) where T : Permissions.BasePermission, new()
    {
        T permission = new();
        // A request is made only when the current status is not Granted, so a permission that is
        // already granted shows no prompt.
        if (await permission.CheckStatusAsync() != PermissionStatus.Granted)
        {
            if (await permission.RequestAsync() != PermissionStatus.Granted)
            {
                return false;
            }
        }

        return true;
    }
}
