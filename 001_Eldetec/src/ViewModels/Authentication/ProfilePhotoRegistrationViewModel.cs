/*
 * Drives the sign-up step where a new user may add a profile photo before birth registration.
 * PhotoAsync lets the user take, pick or remove a picture and stores it in Photo, whose setter
 * keeps HasPhoto in step, while IsSkipVisible tracks whether a picture is chosen. NextAsync
 * uploads the chosen file through a pre-signed S3 URL, saves the returned key on the profile,
 * caches the updated profile, logs the step and moves on. With no photo it runs SkipAsync instead,
 * which logs the same step using the cached profile's email and moves on without uploading.
 */
using CommunityToolkit.Mvvm.Input;
using Eldetec.Models.Data;
using Eldetec.Resources.Strings;
using Eldetec.Services.Alert;
using Eldetec.Services.Analytics;
using Eldetec.Services.Authentication;
using Eldetec.Services.Cache;
using Eldetec.Services.Dialog;
using Eldetec.Services.Loading;
using Eldetec.Services.Logging;
using Eldetec.Services.Media;
using Eldetec.Services.Navigation;
using Eldetec.Services.Notification;
using Eldetec.Services.Platform;
using Eldetec.Services.Profile;
using Eldetec.Services.Storage;
using Eldetec.Utilities.Enums;
using Eldetec.Utilities.Extensions;
using Eldetec.Utilities.Helpers;

namespace Eldetec.ViewModels.Authentication;

public partial class ProfilePhotoRegistrationViewModel : AuthenticationViewModelBase
{
    readonly IS3Service _s3;
    readonly IMediaService _media;
    readonly IAnalyticsService _analytics;

    bool _isSkipVisible = true;

    public bool IsSkipVisible
    {
        get => _isSkipVisible;
        set => SetProperty(ref _isSkipVisible, value);
    }

    public override bool BackCommandPopsToRoot => true;

    bool _hasPhoto;

    public bool HasPhoto
    {
        get => _hasPhoto;
        set => SetProperty(ref _hasPhoto, value);
    }

    FileResult? _photo;

    public FileResult? Photo
    {
        get => _photo;
        set
        {
            // Returning on an equal value keeps HasPhoto and the change notice from firing when
            // the same file is set again.
            if (Equals(_photo, value))
                return;

            var oldValue = _photo;
            _photo = value;
            // HasPhoto is updated before Photo's own change notice, so bindings that read both see
            // them agree.
            OnPhotoChanged(oldValue, value);
            OnPropertyChanged();
        }
    }

    public ProfilePhotoRegistrationViewModel(ICacheService cache, IDialogService dialog, ILoadingService loading, ILoggingService logging, IPlatformService platform, INavigationService navigation, ILocalNotificationService localNotification, IAlertService alert, IProfileService profile, IAuthenticationService authentication, IS3Service s3, IMediaService media, IAnalyticsService analytics)
        : base(cache, dialog, loading, logging, platform, navigation, localNotification, alert, profile, authentication)
    {
        _s3 = s3;
        _media = media;
        _analytics = analytics;
    }

    /// <summary>
    /// Starts LogUserOutAsync and then runs the base back step, so leaving this page logs the user
    /// out.
    /// </summary>
    public override async Task BackAsync()
    {
        LogUserOutAsync();
        await base.BackAsync();
    }

    [RelayCommand]
    async Task SkipAsync()
    {
        // The email for the event comes from the cached "UserProfile" entry, the same key
        // NextAsync writes after an upload.
        var user = await _cache.GetObjectAsync<EldetecUserModel>("UserProfile");

        _analytics.LogEvent(AnalyticsHelper.EventNames.UserAccountCreation, new Dictionary<string, string> { { AnalyticsHelper.ParameterNames.Step, "Step 2 - Add a Profile Photo" }, { AnalyticsHelper.ParameterNames.Username, user.Email } });

        await _navigation.GoToAsync($"{nameof(BirthRegistrationViewModel)}?astrologyLevel={AstrologyLevel.Deep}", true);
    }

    [RelayCommand]
    async Task NextAsync()
    {
        if (Photo is null)
        {
            await SkipAsync();
            return;
        }

        await GetFromApiAsync(async () =>
        {
            // The upload runs first because the profile update needs the storage key it returns.
            var profilePicKey = await GetProfilePicKeyAndUploadAsync();

            var updatedProfile = await _profile.UpdateProfilePhotoAsync(profilePicKey);

            // Overwriting the cached profile keeps later reads of "UserProfile" in line with the
            // new photo key.
            await _cache.InsertObjectAsync("UserProfile", updatedProfile);

            _analytics.LogEvent(AnalyticsHelper.EventNames.UserAccountCreation, new Dictionary<string, string> { { AnalyticsHelper.ParameterNames.Step, "Step 2 - Add a Profile Photo" }, { AnalyticsHelper.ParameterNames.Username, updatedProfile.Email } });

            await _navigation.GoToAsync($"{nameof(BirthRegistrationViewModel)}?astrologyLevel={AstrologyLevel.Deep}", true);
        });
    }

    [RelayCommand]
    async Task PhotoAsync()
    {
        try
        {
            // The remove option is offered only when a photo is already set; otherwise null is
            // passed in its place.
            var removePhotoButtonText = Photo is not null ? Strings.RemovePicture : null;

            var result = await _dialog.ShowActionSheetAsync(Strings.ChooseProfilePhoto, Strings.Cancel, removePhotoButtonText, Strings.Camera, Strings.Gallery);

            NativeMedia.IMediaFile? file = null;
            if (result == Strings.RemovePicture)
            {
                // Clearing Photo also clears HasPhoto through the setter, and Skip shows again
                // since there is nothing to upload.
                Photo = null;
                IsSkipVisible = true;
                _dialog.ShowToast(Strings.PhotoRemovedMessage);
                return;
            }
            if (result == Strings.Camera)
            {
                file = await _media.TakePhotoAsync();
            }
            else if (result == Strings.Gallery)
            {
                file = await _media.PickPhotoAsync();
            }
            else if (result == Strings.Cancel)
            {
                _dialog.ShowToast(Strings.NoPhotoSelectedErrorMessage);
                return;
            }

            // The cached FileResult supplies the FullPath that GetProfilePicKeyAndUploadAsync
            // reads later. Skip is then hidden, so a chosen photo goes through Next.
            Photo = await file.SaveToCacheAsync();

            IsSkipVisible = false;
        }
        catch (Exception ex)
        {
            _logging.Log(ex);
            _dialog.ShowToast(ex.GetReadableErrorMessage());
        }
    }

    void OnPhotoChanged(FileResult? oldValue, FileResult? newValue)
    {
        HasPhoto = newValue is not null;
    }

    async Task<string> GetProfilePicKeyAndUploadAsync()
    {
        // Asks for one pre-signed URL and uses the first entry. An empty key is returned if the
        // list is empty or no photo is set.
        var preSignedUrls = await _s3.GetPreSignedUrlAsync(1);

        var preSignedUrl = preSignedUrls.FirstOrDefault();
        if (preSignedUrl is null)
            return string.Empty;

        if (Photo is null)
            return string.Empty;

        // The whole file is read into memory and sent in one request to the pre-signed URL. The
        // profile stores the key, not the URL.
        var bytes = await File.ReadAllBytesAsync(Photo.FullPath);

        await _s3.UploadFileAsync(preSignedUrl.Url, bytes);

        return preSignedUrl.Key;
    }
}
