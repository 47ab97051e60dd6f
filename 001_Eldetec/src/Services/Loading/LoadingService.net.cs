// The plain-net10.0 half of LoadingService. The Android half (LoadingService.android.cs) shows the
// loading page in an Android dialog; this build has no dialog and draws nothing, so it builds the
// page as that half does and keeps whether the indicator is showing.
using Eldetec.Pages.Shared;

namespace Eldetec.Services.Loading;

public partial class LoadingService
{
    private CustomLoadingPage? _loading;

    public bool IsShowing { get; private set; }

    public void PlatformShow()
    {
        // Built lazily on first show, parented to the main page, as the Android half does.
        if (_loading is null && Application.Current?.MainPage is Page mainPage)
            _loading = new CustomLoadingPage { Parent = mainPage };

        IsShowing = true;
    }

    public void PlatformHide()
    {
        IsShowing = false;
    }
}
