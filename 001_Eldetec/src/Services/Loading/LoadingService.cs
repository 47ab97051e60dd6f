/*
 * Forwards Show and Hide to the platform's partial implementation.
 */
namespace Eldetec.Services.Loading;

public partial class LoadingService : ILoadingService
{
    public void Show()
    {
        PlatformShow();
    }

    public void Hide()
    {
        PlatformHide();
    }
}
