using Eldetec.Utilities.Constants;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Input;

namespace Eldetec.Controls;

public partial class NavigationBar : Grid
{
    #region Lifecycle
    public NavigationBar()
    {
        this.InitializeComponent();
    }
    #endregion

    #region Event
    void TapGestureRecognizer_Tapped(object sender, EventArgs e)
    {
        if (this.BackCommand?.CanExecute(this.IsBackEnabled) == true)
        {
            this.BackCommand?.Execute(null);
        }
    }
    #endregion

    #region Property
    // Bindable Title
    public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(NavigationBar), null, BindingMode.TwoWay, propertyChanged: TitleChanged, propertyChanging: TitleChanging);

    [GeneratedCode("Maui.BindableProperty.Generator.Core.BindableProperty.AutoBindablePropertyGenerator", "0.11.1.0")]
    [ExcludeFromCodeCoverage]
    public string Title
    {
        get => (string)this.GetValue(TitleProperty);
        set => this.SetValue(TitleProperty, value);
    }

    static void TitleChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var control = (NavigationBar)bindable;
    }

    static void TitleChanging(BindableObject bindable, object oldValue, object newValue)
    {
        var control = (NavigationBar)bindable;
    }

    // Bindable TitleColor
    public static readonly BindableProperty TitleColorProperty = BindableProperty.Create(nameof(TitleColor), typeof(Microsoft.Maui.Graphics.Color), typeof(NavigationBar), AppConstants.White, BindingMode.TwoWay, propertyChanged: TitleColorChanged, propertyChanging: TitleColorChanging);

    [GeneratedCode("Maui.BindableProperty.Generator.Core.BindableProperty.AutoBindablePropertyGenerator", "0.11.1.0")]
    [ExcludeFromCodeCoverage]
    public Microsoft.Maui.Graphics.Color TitleColor
    {
        get => (Microsoft.Maui.Graphics.Color)this.GetValue(TitleColorProperty);
        set => this.SetValue(TitleColorProperty, value);
    }

    static void TitleColorChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var control = (NavigationBar)bindable;
    }

    static void TitleColorChanging(BindableObject bindable, object oldValue, object newValue)
    {
        var control = (NavigationBar)bindable;
    }

    // Bindable TitleSize
    public static readonly BindableProperty TitleSizeProperty = BindableProperty.Create(nameof(TitleSize), typeof(double), typeof(NavigationBar), 18.0d, BindingMode.TwoWay, propertyChanged: TitleSizeChanged, propertyChanging: TitleSizeChanging);

    [GeneratedCode("Maui.BindableProperty.Generator.Core.BindableProperty.AutoBindablePropertyGenerator", "0.11.1.0")]
    [ExcludeFromCodeCoverage]
    public double TitleSize
    {
        get => (double)this.GetValue(TitleSizeProperty);
        set => this.SetValue(TitleSizeProperty, value);
    }

    static void TitleSizeChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var control = (NavigationBar)bindable;
    }

    static void TitleSizeChanging(BindableObject bindable, object oldValue, object newValue)
    {
        var control = (NavigationBar)bindable;
    }

    // Bindable TitleFontFamily
    public static readonly BindableProperty TitleFontFamilyProperty = BindableProperty.Create(nameof(TitleFontFamily), typeof(string), typeof(NavigationBar), "LatoBold", BindingMode.TwoWay, propertyChanged: TitleFontFamilyChanged, propertyChanging: TitleFontFamilyChanging);

    [GeneratedCode("Maui.BindableProperty.Generator.Core.BindableProperty.AutoBindablePropertyGenerator", "0.11.1.0")]
    [ExcludeFromCodeCoverage]
    public string TitleFontFamily
    {
        get => (string)this.GetValue(TitleFontFamilyProperty);
        set => this.SetValue(TitleFontFamilyProperty, value);
    }

    static void TitleFontFamilyChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var control = (NavigationBar)bindable;
    }

    static void TitleFontFamilyChanging(BindableObject bindable, object oldValue, object newValue)
    {
        var control = (NavigationBar)bindable;
    }

    // Bindable IsBackEnabled
    public static readonly BindableProperty IsBackEnabledProperty = BindableProperty.Create(nameof(IsBackEnabled), typeof(bool), typeof(NavigationBar), true, BindingMode.TwoWay, propertyChanged: IsBackEnabledChanged, propertyChanging: IsBackEnabledChanging);

    [GeneratedCode("Maui.BindableProperty.Generator.Core.BindableProperty.AutoBindablePropertyGenerator", "0.11.1.0")]
    [ExcludeFromCodeCoverage]
    public bool IsBackEnabled
    {
        get => (bool)this.GetValue(IsBackEnabledProperty);
        set => this.SetValue(IsBackEnabledProperty, value);
    }

    static void IsBackEnabledChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var control = (NavigationBar)bindable;
    }

    static void IsBackEnabledChanging(BindableObject bindable, object oldValue, object newValue)
    {
        var control = (NavigationBar)bindable;
    }

    // Bindable BackIcon
    public static readonly BindableProperty BackIconProperty = BindableProperty.Create(nameof(BackIcon), typeof(string), typeof(NavigationBar), "〈", BindingMode.TwoWay, propertyChanged: BackIconChanged, propertyChanging: BackIconChanging);

    [GeneratedCode("Maui.BindableProperty.Generator.Core.BindableProperty.AutoBindablePropertyGenerator", "0.11.1.0")]
    [ExcludeFromCodeCoverage]
    public string BackIcon
    {
        get => (string)this.GetValue(BackIconProperty);
        set => this.SetValue(BackIconProperty, value);
    }

    static void BackIconChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var control = (NavigationBar)bindable;
    }

    static void BackIconChanging(BindableObject bindable, object oldValue, object newValue)
    {
        var control = (NavigationBar)bindable;
    }

    // Bindable BackTintColor
    public static readonly BindableProperty BackTintColorProperty = BindableProperty.Create(nameof(BackTintColor), typeof(Microsoft.Maui.Graphics.Color), typeof(NavigationBar), AppConstants.ChetwodeBlue, BindingMode.TwoWay, propertyChanged: BackTintColorChanged, propertyChanging: BackTintColorChanging);

    [GeneratedCode("Maui.BindableProperty.Generator.Core.BindableProperty.AutoBindablePropertyGenerator", "0.11.1.0")]
    [ExcludeFromCodeCoverage]
    public Microsoft.Maui.Graphics.Color BackTintColor
    {
        get => (Microsoft.Maui.Graphics.Color)this.GetValue(BackTintColorProperty);
        set => this.SetValue(BackTintColorProperty, value);
    }

    static void BackTintColorChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var control = (NavigationBar)bindable;
    }

    static void BackTintColorChanging(BindableObject bindable, object oldValue, object newValue)
    {
        var control = (NavigationBar)bindable;
    }

    // Bindable BackIconFontFamily
    public static readonly BindableProperty BackIconFontFamilyProperty = BindableProperty.Create(nameof(BackIconFontFamily), typeof(string), typeof(NavigationBar), "FontAwesomeRegular", BindingMode.TwoWay, propertyChanged: BackIconFontFamilyChanged, propertyChanging: BackIconFontFamilyChanging);

    [GeneratedCode("Maui.BindableProperty.Generator.Core.BindableProperty.AutoBindablePropertyGenerator", "0.11.1.0")]
    [ExcludeFromCodeCoverage]
    public string BackIconFontFamily
    {
        get => (string)this.GetValue(BackIconFontFamilyProperty);
        set => this.SetValue(BackIconFontFamilyProperty, value);
    }

    static void BackIconFontFamilyChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var control = (NavigationBar)bindable;
    }

    static void BackIconFontFamilyChanging(BindableObject bindable, object oldValue, object newValue)
    {
        var control = (NavigationBar)bindable;
    }

    // Bindable BackText
    public static readonly BindableProperty BackTextProperty = BindableProperty.Create(nameof(BackText), typeof(string), typeof(NavigationBar), "Back", BindingMode.TwoWay, propertyChanged: BackTextChanged, propertyChanging: BackTextChanging);

    [GeneratedCode("Maui.BindableProperty.Generator.Core.BindableProperty.AutoBindablePropertyGenerator", "0.11.1.0")]
    [ExcludeFromCodeCoverage]
    public string BackText
    {
        get => (string)this.GetValue(BackTextProperty);
        set => this.SetValue(BackTextProperty, value);
    }

    static void BackTextChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var control = (NavigationBar)bindable;
    }

    static void BackTextChanging(BindableObject bindable, object oldValue, object newValue)
    {
        var control = (NavigationBar)bindable;
    }

    // Bindable BackTextSize
    public static readonly BindableProperty BackTextSizeProperty = BindableProperty.Create(nameof(BackTextSize), typeof(double), typeof(NavigationBar), 16.0d, BindingMode.TwoWay, propertyChanged: BackTextSizeChanged, propertyChanging: BackTextSizeChanging);

    [GeneratedCode("Maui.BindableProperty.Generator.Core.BindableProperty.AutoBindablePropertyGenerator", "0.11.1.0")]
    [ExcludeFromCodeCoverage]
    public double BackTextSize
    {
        get => (double)this.GetValue(BackTextSizeProperty);
        set => this.SetValue(BackTextSizeProperty, value);
    }

    static void BackTextSizeChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var control = (NavigationBar)bindable;
    }

    static void BackTextSizeChanging(BindableObject bindable, object oldValue, object newValue)
    {
        var control = (NavigationBar)bindable;
    }

    // Bindable IsBackTextVisible
    public static readonly BindableProperty IsBackTextVisibleProperty = BindableProperty.Create(nameof(IsBackTextVisible), typeof(bool), typeof(NavigationBar), true, BindingMode.TwoWay, propertyChanged: IsBackTextVisibleChanged, propertyChanging: IsBackTextVisibleChanging);

    [GeneratedCode("Maui.BindableProperty.Generator.Core.BindableProperty.AutoBindablePropertyGenerator", "0.11.1.0")]
    [ExcludeFromCodeCoverage]
    public bool IsBackTextVisible
    {
        get => (bool)this.GetValue(IsBackTextVisibleProperty);
        set => this.SetValue(IsBackTextVisibleProperty, value);
    }

    static void IsBackTextVisibleChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var control = (NavigationBar)bindable;
    }

    static void IsBackTextVisibleChanging(BindableObject bindable, object oldValue, object newValue)
    {
        var control = (NavigationBar)bindable;
    }

    // Bindable BackTextFontFamily
    public static readonly BindableProperty BackTextFontFamilyProperty = BindableProperty.Create(nameof(BackTextFontFamily), typeof(string), typeof(NavigationBar), "LatoBlack", BindingMode.TwoWay, propertyChanged: BackTextFontFamilyChanged, propertyChanging: BackTextFontFamilyChanging);

    [GeneratedCode("Maui.BindableProperty.Generator.Core.BindableProperty.AutoBindablePropertyGenerator", "0.11.1.0")]
    [ExcludeFromCodeCoverage]
    public string BackTextFontFamily
    {
        get => (string)this.GetValue(BackTextFontFamilyProperty);
        set => this.SetValue(BackTextFontFamilyProperty, value);
    }

    static void BackTextFontFamilyChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var control = (NavigationBar)bindable;
    }

    static void BackTextFontFamilyChanging(BindableObject bindable, object oldValue, object newValue)
    {
        var control = (NavigationBar)bindable;
    }

    // Bindable BackCommand
    public static readonly BindableProperty BackCommandProperty = BindableProperty.Create(nameof(BackCommand), typeof(ICommand), typeof(NavigationBar), null, BindingMode.TwoWay, propertyChanged: BackCommandChanged, propertyChanging: BackCommandChanging);

    [GeneratedCode("Maui.BindableProperty.Generator.Core.BindableProperty.AutoBindablePropertyGenerator", "0.11.1.0")]
    [ExcludeFromCodeCoverage]
    public ICommand BackCommand
    {
        get => (ICommand)this.GetValue(BackCommandProperty);
        set => this.SetValue(BackCommandProperty, value);
    }

    static void BackCommandChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var control = (NavigationBar)bindable;
    }

    static void BackCommandChanging(BindableObject bindable, object oldValue, object newValue)
    {
        var control = (NavigationBar)bindable;
    }

    // Bindable IsLargeTitle
    public static readonly BindableProperty IsLargeTitleProperty = BindableProperty.Create(nameof(IsLargeTitle), typeof(bool), typeof(NavigationBar), false, BindingMode.TwoWay, propertyChanged: IsLargeTitleChanged, propertyChanging: IsLargeTitleChanging);

    [GeneratedCode("Maui.BindableProperty.Generator.Core.BindableProperty.AutoBindablePropertyGenerator", "0.11.1.0")]
    [ExcludeFromCodeCoverage]
    public bool IsLargeTitle
    {
        get => (bool)this.GetValue(IsLargeTitleProperty);
        set => this.SetValue(IsLargeTitleProperty, value);
    }

    static void IsLargeTitleChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var control = (NavigationBar)bindable;
    }

    static void IsLargeTitleChanging(BindableObject bindable, object oldValue, object newValue)
    {
        var control = (NavigationBar)bindable;
    }

    // Bindable IsRightTitle
    public static readonly BindableProperty IsRightTitleProperty = BindableProperty.Create(nameof(IsRightTitle), typeof(bool), typeof(NavigationBar), false, BindingMode.TwoWay, propertyChanged: IsRightTitleChanged, propertyChanging: IsRightTitleChanging);

    [GeneratedCode("Maui.BindableProperty.Generator.Core.BindableProperty.AutoBindablePropertyGenerator", "0.11.1.0")]
    [ExcludeFromCodeCoverage]
    public bool IsRightTitle
    {
        get => (bool)this.GetValue(IsRightTitleProperty);
        set => this.SetValue(IsRightTitleProperty, value);
    }

    static void IsRightTitleChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var control = (NavigationBar)bindable;
    }

    static void IsRightTitleChanging(BindableObject bindable, object oldValue, object newValue)
    {
        var control = (NavigationBar)bindable;
    }
    #endregion
}
