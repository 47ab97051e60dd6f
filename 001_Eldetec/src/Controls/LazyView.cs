using CommunityToolkit.Maui.Views;

namespace Eldetec.Controls;

public class LazyView<TView> : CommunityToolkit.Maui.Views.LazyView<TView> where TView : View, new()
{
    /// <summary>
    /// Awaits the toolkit's base load unchanged, passing the cancellation token through.
    /// </summary>
    public override async ValueTask LoadViewAsync(CancellationToken token)
    {
        await base.LoadViewAsync(token);
    }
}
