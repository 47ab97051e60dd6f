using System.CodeDom.Compiler;
using Eldetec.Utilities.Constants;
#pragma warning disable CS0109
#pragma warning disable CS1591
namespace Eldetec.Controls;

public partial class EntryView
{
    #region BindableProperty : IsReadOnly

    [GeneratedCode("Maui.BindableProperty.Generator.Core.BindableProperty.AutoBindablePropertyGenerator", "0.11.1.0")]
    public static new readonly global::Microsoft.Maui.Controls.BindableProperty IsReadOnlyProperty = global::Microsoft.Maui.Controls.BindableProperty.Create(
        nameof(IsReadOnly),
        typeof(bool),
        declaringType: typeof(global::Eldetec.Controls.EntryView),
        defaultValue: false,
        defaultBindingMode: global::Microsoft.Maui.Controls.BindingMode.OneWay,
        propertyChanged: __IsReadOnlyChanged,
        propertyChanging: __IsReadOnlyChanging);

    public new bool IsReadOnly
    {
        get => (bool)GetValue(IsReadOnlyProperty);
        set => SetValue(IsReadOnlyProperty, value);
    }

    private static void __IsReadOnlyChanged(global::Microsoft.Maui.Controls.BindableObject bindable, object oldValue, object newValue) { }
    private static void __IsReadOnlyChanging(global::Microsoft.Maui.Controls.BindableObject bindable, object oldValue, object newValue) { }
    #endregion

    #region BindableProperty : IsPassword

    [GeneratedCode("Maui.BindableProperty.Generator.Core.BindableProperty.AutoBindablePropertyGenerator", "0.11.1.0")]
    public static new readonly global::Microsoft.Maui.Controls.BindableProperty IsPasswordProperty = global::Microsoft.Maui.Controls.BindableProperty.Create(
        nameof(IsPassword),
        typeof(bool),
        declaringType: typeof(global::Eldetec.Controls.EntryView),
        defaultValue: false,
        defaultBindingMode: global::Microsoft.Maui.Controls.BindingMode.OneWay,
        propertyChanged: __IsPasswordChanged,
        propertyChanging: __IsPasswordChanging);

    public new bool IsPassword
    {
        get => (bool)GetValue(IsPasswordProperty);
        set => SetValue(IsPasswordProperty, value);
    }

    private static void __IsPasswordChanged(global::Microsoft.Maui.Controls.BindableObject bindable, object oldValue, object newValue) { }
    private static void __IsPasswordChanging(global::Microsoft.Maui.Controls.BindableObject bindable, object oldValue, object newValue) { }
    #endregion

    #region BindableProperty : IsRequired

    [GeneratedCode("Maui.BindableProperty.Generator.Core.BindableProperty.AutoBindablePropertyGenerator", "0.11.1.0")]
    public static new readonly global::Microsoft.Maui.Controls.BindableProperty IsRequiredProperty = global::Microsoft.Maui.Controls.BindableProperty.Create(
        nameof(IsRequired),
        typeof(bool),
        declaringType: typeof(global::Eldetec.Controls.EntryView),
        defaultValue: true,
        defaultBindingMode: global::Microsoft.Maui.Controls.BindingMode.OneWay,
        propertyChanged: __IsRequiredChanged,
        propertyChanging: __IsRequiredChanging);

    public new bool IsRequired
    {
        get => (bool)GetValue(IsRequiredProperty);
        set => SetValue(IsRequiredProperty, value);
    }

    private static void __IsRequiredChanged(global::Microsoft.Maui.Controls.BindableObject bindable, object oldValue, object newValue) => ((global::Eldetec.Controls.EntryView)bindable).UpdateTitle();
    private static void __IsRequiredChanging(global::Microsoft.Maui.Controls.BindableObject bindable, object oldValue, object newValue) { }
    #endregion

    #region BindableProperty : IsEnabled

    [GeneratedCode("Maui.BindableProperty.Generator.Core.BindableProperty.AutoBindablePropertyGenerator", "0.11.1.0")]
    public static new readonly global::Microsoft.Maui.Controls.BindableProperty IsEnabledProperty = global::Microsoft.Maui.Controls.BindableProperty.Create(
        nameof(IsEnabled),
        typeof(bool),
        declaringType: typeof(global::Eldetec.Controls.EntryView),
        defaultValue: true,
        defaultBindingMode: global::Microsoft.Maui.Controls.BindingMode.OneWay,
        propertyChanged: __IsEnabledChanged,
        propertyChanging: __IsEnabledChanging);

    public new bool IsEnabled
    {
        get => (bool)GetValue(IsEnabledProperty);
        set => SetValue(IsEnabledProperty, value);
    }

    private static void __IsEnabledChanged(global::Microsoft.Maui.Controls.BindableObject bindable, object oldValue, object newValue) => ((global::Eldetec.Controls.EntryView)bindable).UpdateColors();
    private static void __IsEnabledChanging(global::Microsoft.Maui.Controls.BindableObject bindable, object oldValue, object newValue) { }
    #endregion

    #region BindableProperty : HasError

    [GeneratedCode("Maui.BindableProperty.Generator.Core.BindableProperty.AutoBindablePropertyGenerator", "0.11.1.0")]
    public static new readonly global::Microsoft.Maui.Controls.BindableProperty HasErrorProperty = global::Microsoft.Maui.Controls.BindableProperty.Create(
        nameof(HasError),
        typeof(bool),
        declaringType: typeof(global::Eldetec.Controls.EntryView),
        defaultValue: false,
        defaultBindingMode: global::Microsoft.Maui.Controls.BindingMode.TwoWay,
        propertyChanged: __HasErrorChanged,
        propertyChanging: __HasErrorChanging);

    public new bool HasError
    {
        get => (bool)GetValue(HasErrorProperty);
        set => SetValue(HasErrorProperty, value);
    }

    private static void __HasErrorChanged(global::Microsoft.Maui.Controls.BindableObject bindable, object oldValue, object newValue) => ((global::Eldetec.Controls.EntryView)bindable).UpdateColors();
    private static void __HasErrorChanging(global::Microsoft.Maui.Controls.BindableObject bindable, object oldValue, object newValue) { }
    #endregion

    #region BindableProperty : IsFocused

    [GeneratedCode("Maui.BindableProperty.Generator.Core.BindableProperty.AutoBindablePropertyGenerator", "0.11.1.0")]
    public static new readonly global::Microsoft.Maui.Controls.BindableProperty IsFocusedProperty = global::Microsoft.Maui.Controls.BindableProperty.Create(
        nameof(IsFocused),
        typeof(bool),
        declaringType: typeof(global::Eldetec.Controls.EntryView),
        defaultValue: false,
        defaultBindingMode: global::Microsoft.Maui.Controls.BindingMode.TwoWay,
        propertyChanged: __IsFocusedChanged,
        propertyChanging: __IsFocusedChanging);

    public new bool IsFocused
    {
        get => (bool)GetValue(IsFocusedProperty);
        set => SetValue(IsFocusedProperty, value);
    }

    private static void __IsFocusedChanged(global::Microsoft.Maui.Controls.BindableObject bindable, object oldValue, object newValue) => ((global::Eldetec.Controls.EntryView)bindable).UpdateColors();
    private static void __IsFocusedChanging(global::Microsoft.Maui.Controls.BindableObject bindable, object oldValue, object newValue) { }
    #endregion

    #region BindableProperty : Title

    [GeneratedCode("Maui.BindableProperty.Generator.Core.BindableProperty.AutoBindablePropertyGenerator", "0.11.1.0")]
    public static new readonly global::Microsoft.Maui.Controls.BindableProperty TitleProperty = global::Microsoft.Maui.Controls.BindableProperty.Create(
        nameof(Title),
        typeof(string),
        declaringType: typeof(global::Eldetec.Controls.EntryView),
        defaultValue: default,
        defaultBindingMode: global::Microsoft.Maui.Controls.BindingMode.OneWay,
        propertyChanged: __TitleChanged,
        propertyChanging: __TitleChanging);

    public new string? Title
    {
        get => (string?)GetValue(TitleProperty);
        set => SetValue(TitleProperty, value);
    }

    private static void __TitleChanged(global::Microsoft.Maui.Controls.BindableObject bindable, object oldValue, object newValue) => ((global::Eldetec.Controls.EntryView)bindable).UpdateTitle();
    private static void __TitleChanging(global::Microsoft.Maui.Controls.BindableObject bindable, object oldValue, object newValue) { }
    #endregion

    #region BindableProperty : TitleTransform

    [GeneratedCode("Maui.BindableProperty.Generator.Core.BindableProperty.AutoBindablePropertyGenerator", "0.11.1.0")]
    public static new readonly global::Microsoft.Maui.Controls.BindableProperty TitleTransformProperty = global::Microsoft.Maui.Controls.BindableProperty.Create(
        nameof(TitleTransform),
        typeof(global::Microsoft.Maui.TextTransform),
        declaringType: typeof(global::Eldetec.Controls.EntryView),
        defaultValue: global::Microsoft.Maui.TextTransform.Uppercase,
        defaultBindingMode: global::Microsoft.Maui.Controls.BindingMode.OneWay,
        propertyChanged: __TitleTransformChanged,
        propertyChanging: __TitleTransformChanging);

    public new global::Microsoft.Maui.TextTransform TitleTransform
    {
        get => (global::Microsoft.Maui.TextTransform)GetValue(TitleTransformProperty);
        set => SetValue(TitleTransformProperty, value);
    }

    private static void __TitleTransformChanged(global::Microsoft.Maui.Controls.BindableObject bindable, object oldValue, object newValue) { }
    private static void __TitleTransformChanging(global::Microsoft.Maui.Controls.BindableObject bindable, object oldValue, object newValue) { }
    #endregion

    #region BindableProperty : Text

    [GeneratedCode("Maui.BindableProperty.Generator.Core.BindableProperty.AutoBindablePropertyGenerator", "0.11.1.0")]
    public static new readonly global::Microsoft.Maui.Controls.BindableProperty TextProperty = global::Microsoft.Maui.Controls.BindableProperty.Create(
        nameof(Text),
        typeof(string),
        declaringType: typeof(global::Eldetec.Controls.EntryView),
        defaultValue: default,
        defaultBindingMode: global::Microsoft.Maui.Controls.BindingMode.TwoWay,
        propertyChanged: __TextChanged,
        propertyChanging: __TextChanging);

    public new string? Text
    {
        get => (string?)GetValue(TextProperty);
        set => SetValue(TextProperty, value);
    }

    private static void __TextChanged(global::Microsoft.Maui.Controls.BindableObject bindable, object oldValue, object newValue) { }
    private static void __TextChanging(global::Microsoft.Maui.Controls.BindableObject bindable, object oldValue, object newValue) { }
    #endregion

    #region BindableProperty : Placeholder

    [GeneratedCode("Maui.BindableProperty.Generator.Core.BindableProperty.AutoBindablePropertyGenerator", "0.11.1.0")]
    public static new readonly global::Microsoft.Maui.Controls.BindableProperty PlaceholderProperty = global::Microsoft.Maui.Controls.BindableProperty.Create(
        nameof(Placeholder),
        typeof(string),
        declaringType: typeof(global::Eldetec.Controls.EntryView),
        defaultValue: default,
        defaultBindingMode: global::Microsoft.Maui.Controls.BindingMode.OneWay,
        propertyChanged: __PlaceholderChanged,
        propertyChanging: __PlaceholderChanging);

    public new string? Placeholder
    {
        get => (string?)GetValue(PlaceholderProperty);
        set => SetValue(PlaceholderProperty, value);
    }

    private static void __PlaceholderChanged(global::Microsoft.Maui.Controls.BindableObject bindable, object oldValue, object newValue) { }
    private static void __PlaceholderChanging(global::Microsoft.Maui.Controls.BindableObject bindable, object oldValue, object newValue) { }
    #endregion

    #region BindableProperty : MaxLength

    [GeneratedCode("Maui.BindableProperty.Generator.Core.BindableProperty.AutoBindablePropertyGenerator", "0.11.1.0")]
    public static new readonly global::Microsoft.Maui.Controls.BindableProperty MaxLengthProperty = global::Microsoft.Maui.Controls.BindableProperty.Create(
        nameof(MaxLength),
        typeof(int),
        declaringType: typeof(global::Eldetec.Controls.EntryView),
        defaultValue: 2147483647,
        defaultBindingMode: global::Microsoft.Maui.Controls.BindingMode.OneWay,
        propertyChanged: __MaxLengthChanged,
        propertyChanging: __MaxLengthChanging);

    public new int MaxLength
    {
        get => (int)GetValue(MaxLengthProperty);
        set => SetValue(MaxLengthProperty, value);
    }

    private static void __MaxLengthChanged(global::Microsoft.Maui.Controls.BindableObject bindable, object oldValue, object newValue) { }
    private static void __MaxLengthChanging(global::Microsoft.Maui.Controls.BindableObject bindable, object oldValue, object newValue) { }
    #endregion

    #region BindableProperty : Keyboard

    [GeneratedCode("Maui.BindableProperty.Generator.Core.BindableProperty.AutoBindablePropertyGenerator", "0.11.1.0")]
    public static new readonly global::Microsoft.Maui.Controls.BindableProperty KeyboardProperty = global::Microsoft.Maui.Controls.BindableProperty.Create(
        nameof(Keyboard),
        typeof(global::Microsoft.Maui.Keyboard),
        declaringType: typeof(global::Eldetec.Controls.EntryView),
        defaultValue: global::Microsoft.Maui.Keyboard.Default,
        defaultBindingMode: global::Microsoft.Maui.Controls.BindingMode.OneWay,
        propertyChanged: __KeyboardChanged,
        propertyChanging: __KeyboardChanging);

    public new global::Microsoft.Maui.Keyboard? Keyboard
    {
        get => (global::Microsoft.Maui.Keyboard?)GetValue(KeyboardProperty);
        set => SetValue(KeyboardProperty, value);
    }

    private static void __KeyboardChanged(global::Microsoft.Maui.Controls.BindableObject bindable, object oldValue, object newValue) => ((global::Eldetec.Controls.EntryView)bindable).UpdateMasks();
    private static void __KeyboardChanging(global::Microsoft.Maui.Controls.BindableObject bindable, object oldValue, object newValue) { }
    #endregion

    #region BindableProperty : ReturnCommand

    [GeneratedCode("Maui.BindableProperty.Generator.Core.BindableProperty.AutoBindablePropertyGenerator", "0.11.1.0")]
    public static new readonly global::Microsoft.Maui.Controls.BindableProperty ReturnCommandProperty = global::Microsoft.Maui.Controls.BindableProperty.Create(
        nameof(ReturnCommand),
        typeof(global::System.Windows.Input.ICommand),
        declaringType: typeof(global::Eldetec.Controls.EntryView),
        defaultValue: default,
        defaultBindingMode: global::Microsoft.Maui.Controls.BindingMode.OneWay,
        propertyChanged: __ReturnCommandChanged,
        propertyChanging: __ReturnCommandChanging);

    public new global::System.Windows.Input.ICommand? ReturnCommand
    {
        get => (global::System.Windows.Input.ICommand?)GetValue(ReturnCommandProperty);
        set => SetValue(ReturnCommandProperty, value);
    }

    private static void __ReturnCommandChanged(global::Microsoft.Maui.Controls.BindableObject bindable, object oldValue, object newValue) { }
    private static void __ReturnCommandChanging(global::Microsoft.Maui.Controls.BindableObject bindable, object oldValue, object newValue) { }
    #endregion

    #region BindableProperty : ReturnCommandParameter

    [GeneratedCode("Maui.BindableProperty.Generator.Core.BindableProperty.AutoBindablePropertyGenerator", "0.11.1.0")]
    public static new readonly global::Microsoft.Maui.Controls.BindableProperty ReturnCommandParameterProperty = global::Microsoft.Maui.Controls.BindableProperty.Create(
        nameof(ReturnCommandParameter),
        typeof(object),
        declaringType: typeof(global::Eldetec.Controls.EntryView),
        defaultValue: default,
        defaultBindingMode: global::Microsoft.Maui.Controls.BindingMode.OneWay,
        propertyChanged: __ReturnCommandParameterChanged,
        propertyChanging: __ReturnCommandParameterChanging);

    public new object? ReturnCommandParameter
    {
        get => (object?)GetValue(ReturnCommandParameterProperty);
        set => SetValue(ReturnCommandParameterProperty, value);
    }

    private static void __ReturnCommandParameterChanged(global::Microsoft.Maui.Controls.BindableObject bindable, object oldValue, object newValue) { }
    private static void __ReturnCommandParameterChanging(global::Microsoft.Maui.Controls.BindableObject bindable, object oldValue, object newValue) { }
    #endregion

    #region BindableProperty : ReturnType

    [GeneratedCode("Maui.BindableProperty.Generator.Core.BindableProperty.AutoBindablePropertyGenerator", "0.11.1.0")]
    public static new readonly global::Microsoft.Maui.Controls.BindableProperty ReturnTypeProperty = global::Microsoft.Maui.Controls.BindableProperty.Create(
        nameof(ReturnType),
        typeof(global::Microsoft.Maui.ReturnType),
        declaringType: typeof(global::Eldetec.Controls.EntryView),
        defaultValue: global::Microsoft.Maui.ReturnType.Done,
        defaultBindingMode: global::Microsoft.Maui.Controls.BindingMode.OneWay,
        propertyChanged: __ReturnTypeChanged,
        propertyChanging: __ReturnTypeChanging);

    public new global::Microsoft.Maui.ReturnType ReturnType
    {
        get => (global::Microsoft.Maui.ReturnType)GetValue(ReturnTypeProperty);
        set => SetValue(ReturnTypeProperty, value);
    }

    private static void __ReturnTypeChanged(global::Microsoft.Maui.Controls.BindableObject bindable, object oldValue, object newValue) { }
    private static void __ReturnTypeChanging(global::Microsoft.Maui.Controls.BindableObject bindable, object oldValue, object newValue) { }
    #endregion

    #region BindableProperty : Error

    [GeneratedCode("Maui.BindableProperty.Generator.Core.BindableProperty.AutoBindablePropertyGenerator", "0.11.1.0")]
    public static new readonly global::Microsoft.Maui.Controls.BindableProperty ErrorProperty = global::Microsoft.Maui.Controls.BindableProperty.Create(
        nameof(Error),
        typeof(string),
        declaringType: typeof(global::Eldetec.Controls.EntryView),
        defaultValue: default,
        defaultBindingMode: global::Microsoft.Maui.Controls.BindingMode.OneWay,
        propertyChanged: __ErrorChanged,
        propertyChanging: __ErrorChanging);

    public new string? Error
    {
        get => (string?)GetValue(ErrorProperty);
        set => SetValue(ErrorProperty, value);
    }

    private static void __ErrorChanged(global::Microsoft.Maui.Controls.BindableObject bindable, object oldValue, object newValue) { }
    private static void __ErrorChanging(global::Microsoft.Maui.Controls.BindableObject bindable, object oldValue, object newValue) { }
    #endregion

    #region BindableProperty : Helper

    [GeneratedCode("Maui.BindableProperty.Generator.Core.BindableProperty.AutoBindablePropertyGenerator", "0.11.1.0")]
    public static new readonly global::Microsoft.Maui.Controls.BindableProperty HelperProperty = global::Microsoft.Maui.Controls.BindableProperty.Create(
        nameof(Helper),
        typeof(string),
        declaringType: typeof(global::Eldetec.Controls.EntryView),
        defaultValue: default,
        defaultBindingMode: global::Microsoft.Maui.Controls.BindingMode.OneWay,
        propertyChanged: __HelperChanged,
        propertyChanging: __HelperChanging);

    public new string? Helper
    {
        get => (string?)GetValue(HelperProperty);
        set => SetValue(HelperProperty, value);
    }

    private static void __HelperChanged(global::Microsoft.Maui.Controls.BindableObject bindable, object oldValue, object newValue) { }
    private static void __HelperChanging(global::Microsoft.Maui.Controls.BindableObject bindable, object oldValue, object newValue) { }
    #endregion

    #region BindableProperty : CursorPosition

    [GeneratedCode("Maui.BindableProperty.Generator.Core.BindableProperty.AutoBindablePropertyGenerator", "0.11.1.0")]
    public static new readonly global::Microsoft.Maui.Controls.BindableProperty CursorPositionProperty = global::Microsoft.Maui.Controls.BindableProperty.Create(
        nameof(CursorPosition),
        typeof(int),
        declaringType: typeof(global::Eldetec.Controls.EntryView),
        defaultValue: 0,
        defaultBindingMode: global::Microsoft.Maui.Controls.BindingMode.OneWay,
        propertyChanged: __CursorPositionChanged,
        propertyChanging: __CursorPositionChanging);

    public new int CursorPosition
    {
        get => (int)GetValue(CursorPositionProperty);
        set => SetValue(CursorPositionProperty, value);
    }

    private static void __CursorPositionChanged(global::Microsoft.Maui.Controls.BindableObject bindable, object oldValue, object newValue) { }
    private static void __CursorPositionChanging(global::Microsoft.Maui.Controls.BindableObject bindable, object oldValue, object newValue) { }
    #endregion

    #region BindableProperty : SelectionLength

    [GeneratedCode("Maui.BindableProperty.Generator.Core.BindableProperty.AutoBindablePropertyGenerator", "0.11.1.0")]
    public static new readonly global::Microsoft.Maui.Controls.BindableProperty SelectionLengthProperty = global::Microsoft.Maui.Controls.BindableProperty.Create(
        nameof(SelectionLength),
        typeof(int),
        declaringType: typeof(global::Eldetec.Controls.EntryView),
        defaultValue: 0,
        defaultBindingMode: global::Microsoft.Maui.Controls.BindingMode.OneWay,
        propertyChanged: __SelectionLengthChanged,
        propertyChanging: __SelectionLengthChanging);

    public new int SelectionLength
    {
        get => (int)GetValue(SelectionLengthProperty);
        set => SetValue(SelectionLengthProperty, value);
    }

    private static void __SelectionLengthChanged(global::Microsoft.Maui.Controls.BindableObject bindable, object oldValue, object newValue) { }
    private static void __SelectionLengthChanging(global::Microsoft.Maui.Controls.BindableObject bindable, object oldValue, object newValue) { }
    #endregion

    #region BindableProperty : HasPrimary

    [GeneratedCode("Maui.BindableProperty.Generator.Core.BindableProperty.AutoBindablePropertyGenerator", "0.11.1.0")]
    public static new readonly global::Microsoft.Maui.Controls.BindableProperty HasPrimaryProperty = global::Microsoft.Maui.Controls.BindableProperty.Create(
        nameof(HasPrimary),
        typeof(bool),
        declaringType: typeof(global::Eldetec.Controls.EntryView),
        defaultValue: false,
        defaultBindingMode: global::Microsoft.Maui.Controls.BindingMode.OneWay,
        propertyChanged: __HasPrimaryChanged,
        propertyChanging: __HasPrimaryChanging);

    public new bool HasPrimary
    {
        get => (bool)GetValue(HasPrimaryProperty);
        set => SetValue(HasPrimaryProperty, value);
    }

    private static void __HasPrimaryChanged(global::Microsoft.Maui.Controls.BindableObject bindable, object oldValue, object newValue) => ((global::Eldetec.Controls.EntryView)bindable).UpdateHasPrimary();
    private static void __HasPrimaryChanging(global::Microsoft.Maui.Controls.BindableObject bindable, object oldValue, object newValue) { }
    #endregion

    #region BindableProperty : PrimaryEnabled

    [GeneratedCode("Maui.BindableProperty.Generator.Core.BindableProperty.AutoBindablePropertyGenerator", "0.11.1.0")]
    public static new readonly global::Microsoft.Maui.Controls.BindableProperty PrimaryEnabledProperty = global::Microsoft.Maui.Controls.BindableProperty.Create(
        nameof(PrimaryEnabled),
        typeof(bool),
        declaringType: typeof(global::Eldetec.Controls.EntryView),
        defaultValue: true,
        defaultBindingMode: global::Microsoft.Maui.Controls.BindingMode.OneWay,
        propertyChanged: __PrimaryEnabledChanged,
        propertyChanging: __PrimaryEnabledChanging);

    public new bool PrimaryEnabled
    {
        get => (bool)GetValue(PrimaryEnabledProperty);
        set => SetValue(PrimaryEnabledProperty, value);
    }

    private static void __PrimaryEnabledChanged(global::Microsoft.Maui.Controls.BindableObject bindable, object oldValue, object newValue) { }
    private static void __PrimaryEnabledChanging(global::Microsoft.Maui.Controls.BindableObject bindable, object oldValue, object newValue) { }
    #endregion

    #region BindableProperty : PrimaryGlyph

    [GeneratedCode("Maui.BindableProperty.Generator.Core.BindableProperty.AutoBindablePropertyGenerator", "0.11.1.0")]
    public static new readonly global::Microsoft.Maui.Controls.BindableProperty PrimaryGlyphProperty = global::Microsoft.Maui.Controls.BindableProperty.Create(
        nameof(PrimaryGlyph),
        typeof(string),
        declaringType: typeof(global::Eldetec.Controls.EntryView),
        defaultValue: default,
        defaultBindingMode: global::Microsoft.Maui.Controls.BindingMode.OneWay,
        propertyChanged: __PrimaryGlyphChanged,
        propertyChanging: __PrimaryGlyphChanging);

    public new string? PrimaryGlyph
    {
        get => (string?)GetValue(PrimaryGlyphProperty);
        set => SetValue(PrimaryGlyphProperty, value);
    }

    private static void __PrimaryGlyphChanged(global::Microsoft.Maui.Controls.BindableObject bindable, object oldValue, object newValue) { }
    private static void __PrimaryGlyphChanging(global::Microsoft.Maui.Controls.BindableObject bindable, object oldValue, object newValue) { }
    #endregion

    #region BindableProperty : PrimaryTitle

    [GeneratedCode("Maui.BindableProperty.Generator.Core.BindableProperty.AutoBindablePropertyGenerator", "0.11.1.0")]
    public static new readonly global::Microsoft.Maui.Controls.BindableProperty PrimaryTitleProperty = global::Microsoft.Maui.Controls.BindableProperty.Create(
        nameof(PrimaryTitle),
        typeof(string),
        declaringType: typeof(global::Eldetec.Controls.EntryView),
        defaultValue: default,
        defaultBindingMode: global::Microsoft.Maui.Controls.BindingMode.OneWay,
        propertyChanged: __PrimaryTitleChanged,
        propertyChanging: __PrimaryTitleChanging);

    public new string? PrimaryTitle
    {
        get => (string?)GetValue(PrimaryTitleProperty);
        set => SetValue(PrimaryTitleProperty, value);
    }

    private static void __PrimaryTitleChanged(global::Microsoft.Maui.Controls.BindableObject bindable, object oldValue, object newValue) { }
    private static void __PrimaryTitleChanging(global::Microsoft.Maui.Controls.BindableObject bindable, object oldValue, object newValue) { }
    #endregion

    #region BindableProperty : PrimarySize

    [GeneratedCode("Maui.BindableProperty.Generator.Core.BindableProperty.AutoBindablePropertyGenerator", "0.11.1.0")]
    public static new readonly global::Microsoft.Maui.Controls.BindableProperty PrimarySizeProperty = global::Microsoft.Maui.Controls.BindableProperty.Create(
        nameof(PrimarySize),
        typeof(double),
        declaringType: typeof(global::Eldetec.Controls.EntryView),
        defaultValue: 16.0,
        defaultBindingMode: global::Microsoft.Maui.Controls.BindingMode.OneWay,
        propertyChanged: __PrimarySizeChanged,
        propertyChanging: __PrimarySizeChanging);

    public new double PrimarySize
    {
        get => (double)GetValue(PrimarySizeProperty);
        set => SetValue(PrimarySizeProperty, value);
    }

    private static void __PrimarySizeChanged(global::Microsoft.Maui.Controls.BindableObject bindable, object oldValue, object newValue) { }
    private static void __PrimarySizeChanging(global::Microsoft.Maui.Controls.BindableObject bindable, object oldValue, object newValue) { }
    #endregion

    #region BindableProperty : PrimaryColor

    [GeneratedCode("Maui.BindableProperty.Generator.Core.BindableProperty.AutoBindablePropertyGenerator", "0.11.1.0")]
    public static new readonly global::Microsoft.Maui.Controls.BindableProperty PrimaryColorProperty = global::Microsoft.Maui.Controls.BindableProperty.Create(
        nameof(PrimaryColor),
        typeof(global::Microsoft.Maui.Graphics.Color),
        declaringType: typeof(global::Eldetec.Controls.EntryView),
        defaultValue: global::Eldetec.Utilities.Constants.AppConstants.Gray800,
        defaultBindingMode: global::Microsoft.Maui.Controls.BindingMode.OneWay,
        propertyChanged: __PrimaryColorChanged,
        propertyChanging: __PrimaryColorChanging);

    public new global::Microsoft.Maui.Graphics.Color? PrimaryColor
    {
        get => (global::Microsoft.Maui.Graphics.Color?)GetValue(PrimaryColorProperty);
        set => SetValue(PrimaryColorProperty, value);
    }

    private static void __PrimaryColorChanged(global::Microsoft.Maui.Controls.BindableObject bindable, object oldValue, object newValue) { }
    private static void __PrimaryColorChanging(global::Microsoft.Maui.Controls.BindableObject bindable, object oldValue, object newValue) { }
    #endregion

    #region BindableProperty : PrimaryFontFamily

    [GeneratedCode("Maui.BindableProperty.Generator.Core.BindableProperty.AutoBindablePropertyGenerator", "0.11.1.0")]
    public static new readonly global::Microsoft.Maui.Controls.BindableProperty PrimaryFontFamilyProperty = global::Microsoft.Maui.Controls.BindableProperty.Create(
        nameof(PrimaryFontFamily),
        typeof(string),
        declaringType: typeof(global::Eldetec.Controls.EntryView),
        defaultValue: "LatoBold",
        defaultBindingMode: global::Microsoft.Maui.Controls.BindingMode.OneWay,
        propertyChanged: __PrimaryFontFamilyChanged,
        propertyChanging: __PrimaryFontFamilyChanging);

    public new string? PrimaryFontFamily
    {
        get => (string?)GetValue(PrimaryFontFamilyProperty);
        set => SetValue(PrimaryFontFamilyProperty, value);
    }

    private static void __PrimaryFontFamilyChanged(global::Microsoft.Maui.Controls.BindableObject bindable, object oldValue, object newValue) { }
    private static void __PrimaryFontFamilyChanging(global::Microsoft.Maui.Controls.BindableObject bindable, object oldValue, object newValue) { }
    #endregion

    #region BindableProperty : PrimaryTransform

    [GeneratedCode("Maui.BindableProperty.Generator.Core.BindableProperty.AutoBindablePropertyGenerator", "0.11.1.0")]
    public static new readonly global::Microsoft.Maui.Controls.BindableProperty PrimaryTransformProperty = global::Microsoft.Maui.Controls.BindableProperty.Create(
        nameof(PrimaryTransform),
        typeof(global::Microsoft.Maui.TextTransform),
        declaringType: typeof(global::Eldetec.Controls.EntryView),
        defaultValue: global::Microsoft.Maui.TextTransform.None,
        defaultBindingMode: global::Microsoft.Maui.Controls.BindingMode.OneWay,
        propertyChanged: __PrimaryTransformChanged,
        propertyChanging: __PrimaryTransformChanging);

    public new global::Microsoft.Maui.TextTransform PrimaryTransform
    {
        get => (global::Microsoft.Maui.TextTransform)GetValue(PrimaryTransformProperty);
        set => SetValue(PrimaryTransformProperty, value);
    }

    private static void __PrimaryTransformChanged(global::Microsoft.Maui.Controls.BindableObject bindable, object oldValue, object newValue) { }
    private static void __PrimaryTransformChanging(global::Microsoft.Maui.Controls.BindableObject bindable, object oldValue, object newValue) { }
    #endregion

    #region BindableProperty : PrimaryCommand

    [GeneratedCode("Maui.BindableProperty.Generator.Core.BindableProperty.AutoBindablePropertyGenerator", "0.11.1.0")]
    public static new readonly global::Microsoft.Maui.Controls.BindableProperty PrimaryCommandProperty = global::Microsoft.Maui.Controls.BindableProperty.Create(
        nameof(PrimaryCommand),
        typeof(global::System.Windows.Input.ICommand),
        declaringType: typeof(global::Eldetec.Controls.EntryView),
        defaultValue: default,
        defaultBindingMode: global::Microsoft.Maui.Controls.BindingMode.OneWay,
        propertyChanged: __PrimaryCommandChanged,
        propertyChanging: __PrimaryCommandChanging);

    public new global::System.Windows.Input.ICommand? PrimaryCommand
    {
        get => (global::System.Windows.Input.ICommand?)GetValue(PrimaryCommandProperty);
        set => SetValue(PrimaryCommandProperty, value);
    }

    private static void __PrimaryCommandChanged(global::Microsoft.Maui.Controls.BindableObject bindable, object oldValue, object newValue) { }
    private static void __PrimaryCommandChanging(global::Microsoft.Maui.Controls.BindableObject bindable, object oldValue, object newValue) { }
    #endregion

    #region BindableProperty : HasTooltip

    [GeneratedCode("Maui.BindableProperty.Generator.Core.BindableProperty.AutoBindablePropertyGenerator", "0.11.1.0")]
    public static new readonly global::Microsoft.Maui.Controls.BindableProperty HasTooltipProperty = global::Microsoft.Maui.Controls.BindableProperty.Create(
        nameof(HasTooltip),
        typeof(bool),
        declaringType: typeof(global::Eldetec.Controls.EntryView),
        defaultValue: false,
        defaultBindingMode: global::Microsoft.Maui.Controls.BindingMode.OneWay,
        propertyChanged: __HasTooltipChanged,
        propertyChanging: __HasTooltipChanging);

    public new bool HasTooltip
    {
        get => (bool)GetValue(HasTooltipProperty);
        set => SetValue(HasTooltipProperty, value);
    }

    private static void __HasTooltipChanged(global::Microsoft.Maui.Controls.BindableObject bindable, object oldValue, object newValue) { }
    private static void __HasTooltipChanging(global::Microsoft.Maui.Controls.BindableObject bindable, object oldValue, object newValue) { }
    #endregion

    #region BindableProperty : TooltipCommand

    [GeneratedCode("Maui.BindableProperty.Generator.Core.BindableProperty.AutoBindablePropertyGenerator", "0.11.1.0")]
    public static new readonly global::Microsoft.Maui.Controls.BindableProperty TooltipCommandProperty = global::Microsoft.Maui.Controls.BindableProperty.Create(
        nameof(TooltipCommand),
        typeof(global::System.Windows.Input.ICommand),
        declaringType: typeof(global::Eldetec.Controls.EntryView),
        defaultValue: default,
        defaultBindingMode: global::Microsoft.Maui.Controls.BindingMode.OneWay,
        propertyChanged: __TooltipCommandChanged,
        propertyChanging: __TooltipCommandChanging);

    public new global::System.Windows.Input.ICommand? TooltipCommand
    {
        get => (global::System.Windows.Input.ICommand?)GetValue(TooltipCommandProperty);
        set => SetValue(TooltipCommandProperty, value);
    }

    private static void __TooltipCommandChanged(global::Microsoft.Maui.Controls.BindableObject bindable, object oldValue, object newValue) { }
    private static void __TooltipCommandChanging(global::Microsoft.Maui.Controls.BindableObject bindable, object oldValue, object newValue) { }
    #endregion

    #region BindableProperty : HasMask

    [GeneratedCode("Maui.BindableProperty.Generator.Core.BindableProperty.AutoBindablePropertyGenerator", "0.11.1.0")]
    public static new readonly global::Microsoft.Maui.Controls.BindableProperty HasMaskProperty = global::Microsoft.Maui.Controls.BindableProperty.Create(
        nameof(HasMask),
        typeof(bool),
        declaringType: typeof(global::Eldetec.Controls.EntryView),
        defaultValue: false,
        defaultBindingMode: global::Microsoft.Maui.Controls.BindingMode.OneWay,
        propertyChanged: __HasMaskChanged,
        propertyChanging: __HasMaskChanging);

    public new bool HasMask
    {
        get => (bool)GetValue(HasMaskProperty);
        set => SetValue(HasMaskProperty, value);
    }

    private static void __HasMaskChanged(global::Microsoft.Maui.Controls.BindableObject bindable, object oldValue, object newValue) => ((global::Eldetec.Controls.EntryView)bindable).UpdateMasks();
    private static void __HasMaskChanging(global::Microsoft.Maui.Controls.BindableObject bindable, object oldValue, object newValue) { }
    #endregion

    #region BindableProperty : Mask

    [GeneratedCode("Maui.BindableProperty.Generator.Core.BindableProperty.AutoBindablePropertyGenerator", "0.11.1.0")]
    public static new readonly global::Microsoft.Maui.Controls.BindableProperty MaskProperty = global::Microsoft.Maui.Controls.BindableProperty.Create(
        nameof(Mask),
        typeof(string),
        declaringType: typeof(global::Eldetec.Controls.EntryView),
        defaultValue: default,
        defaultBindingMode: global::Microsoft.Maui.Controls.BindingMode.OneWay,
        propertyChanged: __MaskChanged,
        propertyChanging: __MaskChanging);

    public new string? Mask
    {
        get => (string?)GetValue(MaskProperty);
        set => SetValue(MaskProperty, value);
    }

    private static void __MaskChanged(global::Microsoft.Maui.Controls.BindableObject bindable, object oldValue, object newValue) => ((global::Eldetec.Controls.EntryView)bindable).UpdateMasks();
    private static void __MaskChanging(global::Microsoft.Maui.Controls.BindableObject bindable, object oldValue, object newValue) { }
    #endregion

    #region BindableProperty : ForceCursorPositionEnd

    [GeneratedCode("Maui.BindableProperty.Generator.Core.BindableProperty.AutoBindablePropertyGenerator", "0.11.1.0")]
    public static new readonly global::Microsoft.Maui.Controls.BindableProperty ForceCursorPositionEndProperty = global::Microsoft.Maui.Controls.BindableProperty.Create(
        nameof(ForceCursorPositionEnd),
        typeof(bool),
        declaringType: typeof(global::Eldetec.Controls.EntryView),
        defaultValue: false,
        defaultBindingMode: global::Microsoft.Maui.Controls.BindingMode.OneWay,
        propertyChanged: __ForceCursorPositionEndChanged,
        propertyChanging: __ForceCursorPositionEndChanging);

    public new bool ForceCursorPositionEnd
    {
        get => (bool)GetValue(ForceCursorPositionEndProperty);
        set => SetValue(ForceCursorPositionEndProperty, value);
    }

    private static void __ForceCursorPositionEndChanged(global::Microsoft.Maui.Controls.BindableObject bindable, object oldValue, object newValue) { }
    private static void __ForceCursorPositionEndChanging(global::Microsoft.Maui.Controls.BindableObject bindable, object oldValue, object newValue) { }
    #endregion

}
