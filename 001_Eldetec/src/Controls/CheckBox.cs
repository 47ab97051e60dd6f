using Eldetec.Utilities.Constants;

using System.Runtime.CompilerServices;
using System.Windows.Input;

namespace Eldetec.Controls;

/// <summary>
/// An Image that acts as a tick box. Tapping flips IsChecked, and the picture swaps between the two
/// sources.
/// </summary>
public class CheckBox : Image
{
    // When we use this bindable property we will let the user pass the image source they want it to be when it is checked
    public static readonly BindableProperty CheckedSourceProperty = BindableProperty.Create(nameof(CheckedSource), typeof(ImageSource), typeof(CheckBox), null, BindingMode.OneWay);

    // At the beginning we don't know what the value is and the user can't pass value to these property to change it
    // Because we don't need others to interacting with these property, we just need to know it's value
    private readonly bool _isChecked;

    /// <summary>
    /// TwoWay, so a tap sends the new state back to the bound source.
    /// </summary>
    public static readonly BindableProperty IsCheckedProperty = BindableProperty.Create(nameof(IsChecked), typeof(bool), typeof(CheckBox), false, BindingMode.TwoWay);

    public bool IsChecked
    {
        get { return (bool)GetValue(IsCheckedProperty); }
        set { SetValue(IsCheckedProperty, value); }
    }

    public static readonly BindableProperty UncheckedSourceProperty = BindableProperty.Create(nameof(UncheckedSource), typeof(ImageSource), typeof(CheckBox), null, BindingMode.OneWay);

    [System.ComponentModel.TypeConverter(typeof(ImageSourceConverter))]
    public ImageSource CheckedSource
    {
        get { return (ImageSource)GetValue(CheckedSourceProperty); }
        set { SetValue(CheckedSourceProperty, value); }
    }

    [System.ComponentModel.TypeConverter(typeof(ImageSourceConverter))]
    public ImageSource UncheckedSource
    {
        get { return (ImageSource)GetValue(UncheckedSourceProperty); }
        set { SetValue(UncheckedSourceProperty, value); }
    }

    public CheckBox()
    {
        // This is a fixed 16×16 box. AspectFill fills it even when a source image has different
        // proportions.
        WidthRequest = 16;
        HeightRequest = 16;

        Aspect = Aspect.AspectFill;

        BackgroundColor = AppConstants.White;

        // Tapping the checkbox toggles its checked state
        GestureRecognizers.Add(new TapGestureRecognizer
        {
            NumberOfTapsRequired = 1,
            Command = new Command(UpdateIsChecked)
        });

        // IsChecked starts as false, so this shows UncheckedSource. Sources set later from markup
        // redraw the image through OnPropertyChanged.
        UpdateImageSource();
    }

    // This is to determine what to do when bindable property changed
    protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
    {
        base.OnPropertyChanged(propertyName);

        // These names match because each bindable property was created with nameof of its CLR
        // property. Renaming one without the other stops the image from updating.
        if (propertyName == nameof(IsChecked) ||
            propertyName == nameof(CheckedSource) ||
            propertyName == nameof(UncheckedSource))
        {
            UpdateImageSource();
        }
    }

    // This is the method to change the image source
    private void UpdateImageSource()
    {
        // A null source for the current state leaves the box showing only its white background.
        Source = IsChecked ? CheckedSource : UncheckedSource;
    }

    // This is the method to invert the is checked value
    // What we need to do is setting IsChecked with a new value which change the bindable property
    private void UpdateIsChecked() { IsChecked = !IsChecked; }
}
