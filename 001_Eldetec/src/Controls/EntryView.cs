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
    #endregion

}
