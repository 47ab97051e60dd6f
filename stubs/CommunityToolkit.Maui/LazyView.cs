// Stand-in for CommunityToolkit.Maui.Views.LazyView and LazyView<TView>.
namespace CommunityToolkit.Maui.Views;

/// <summary>A view whose content is created only when LoadViewAsync is called.</summary>
public abstract class LazyView : ContentView
{
    bool hasLazyViewLoaded;

    public bool HasLazyViewLoaded
    {
        get => hasLazyViewLoaded;
        protected set
        {
            hasLazyViewLoaded = value;
            OnPropertyChanged();
        }
    }

    public abstract ValueTask LoadViewAsync(CancellationToken token = default);
}

/// <summary>Creates a TView as its content; it inherits this view's BindingContext.</summary>
public class LazyView<TView> : LazyView where TView : View, new()
{
    public override ValueTask LoadViewAsync(CancellationToken token = default)
    {
        token.ThrowIfCancellationRequested();
        Content = new TView();
        HasLazyViewLoaded = true;
        return ValueTask.CompletedTask;
    }
}
