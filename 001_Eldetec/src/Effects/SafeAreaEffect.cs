namespace Eldetec.Effects;

/// <summary>
/// Represents an effect that provides safe area insets for a view, which is used to automatically add padding for notches and home indicators.
/// </summary>
public class SafeAreaEffect : RoutingEffect
{
    /// <summary>
    /// BindableProperty for the safe area insets. Sets default value as new Thickness(0).
    /// </summary>
    public static readonly BindableProperty SafeAreaInsetsProperty =
        BindableProperty.CreateAttached(
            "SafeAreaInsets",
            typeof(Thickness),
            typeof(SafeAreaEffect),
            null,
            BindingMode.TwoWay);

    /// <summary>
    /// BindableProperty to indicate whether insets should be applied.
    /// </summary>
    public static readonly BindableProperty ApplyInsetsProperty =
        BindableProperty.CreateAttached(
          "ApplyInset",
          typeof(bool),
          typeof(SafeAreaEffect),
          true,
          BindingMode.OneWay);

    /// <summary>
    /// BindableProperty indicating whether the view has a safe area.
    /// </summary>
    public static readonly BindableProperty HasSafeAreaProperty =
        BindableProperty.CreateAttached(nameof(HasSafeAreaProperty).Replace("Property", ""), typeof(bool), typeof(SafeAreaEffect), false, BindingMode.OneWay, propertyChanged: OnHasSafeAreaChanged);

    /// <summary>
    /// Gets the safe area insets for the specified view.
    /// </summary>
    /// <param name="view">The view.</param>
    /// <returns>The safe area inset value of the view.</returns>
    public static Thickness GetSafeAreaInsets(BindableObject view)
    {
        // The cast assumes a Thickness is stored under this property.
        return (Thickness)view.GetValue(SafeAreaInsetsProperty);
    }

    /// <summary>
    /// Sets the safe area insets for the specified view.
    /// </summary>
    /// <param name="view">The view.</param>
    /// <param name="value">The thickness value.</param>
    public static void SetSafeAreaInsets(BindableObject view, Thickness value)
    {
        // The property is TwoWay, so a value written here also flows back to a bound source.
        view.SetValue(SafeAreaInsetsProperty, value);
    }

    /// <summary>
    /// Gets whether the view should have a safe area.
    /// </summary>
    /// <param name="view">The view.</param>
    /// <returns>True if safe area should be applied.</returns>
    public static bool GetApplyInsets(BindableObject view)
    {
        return (bool)view.GetValue(ApplyInsetsProperty);
    }

    /// <summary>
    /// Sets whether the view should have a safe area.
    /// </summary>
    /// <param name="view">The view.</param>
    /// <param name="value">The value.</param>
    public static void SetApplyInsets(BindableObject view, bool value)
    {
        view.SetValue(ApplyInsetsProperty, value);
    }

    /// <summary>
    /// Gets the safe area of the view.
    /// </summary>
    /// <param name="view">The view.</param>
    public static bool GetHasSafeArea(BindableObject view)
    {
        return (bool)view.GetValue(HasSafeAreaProperty);
    }

    /// <summary>
    /// Sets the safe area of the view.
    /// </summary>
    /// <param name="view">The view.</param>
    /// <param name="value">The value.</param>
    public static void SetHasSafeArea(BindableObject view, bool value)
    {
        view.SetValue(HasSafeAreaProperty, value);
    }

    /// <summary>
    /// Runs only when HasSafeArea actually changes value, so an unchanged true does not add a
    /// second effect. A change to true attaches an effect. A change to false detaches one.
    /// </summary>
    private static void OnHasSafeAreaChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var view = bindable as Element;
        // The attached property can sit on any BindableObject, but only an Element has an Effects
        // collection. Anything else is ignored.
        if (view == null) return;

        if ((bool)newValue)
        {
            // The safe area was enabled
            view.Effects.Add(new SafeAreaEffect());
        }
        else
        {
            // The safe area was disabled
            var effect = view.Effects.FirstOrDefault(e => e is SafeAreaEffect);
            // Only the first SafeAreaEffect found is removed. If more than one was added some
            // other way, the rest stay.
            if (effect != null)
            {
                view.Effects.Remove(effect);
            }
        }
    }
}
