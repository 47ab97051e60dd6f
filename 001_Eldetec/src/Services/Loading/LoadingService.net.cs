// The plain-net10.0 half of LoadingService. The Android half (LoadingService.android.cs) shows an
// Android dialog; this build draws nothing, so it only keeps whether the indicator is showing.
namespace Eldetec.Services.Loading;

public partial class LoadingService
{
    public bool IsShowing { get; private set; }

    public void PlatformShow()
    {
        IsShowing = true;
    }

    public void PlatformHide()
    {
        IsShowing = false;
    }
}
