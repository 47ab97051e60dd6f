/*
 * Declares a loading indicator controlled by paired Show and Hide calls.
 */
namespace Eldetec.Services.Loading
{
    public interface ILoadingService
    {
        void Show();

        void Hide();
    }
}
