/*
 * Builds the control's visual tree in code: title, tooltip, helper and error labels, plus a
 * bordered entry row, each bound to this control.
 */
using Akavache;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace Eldetec.Controls;

public partial class EntryView : StackLayout
{
    private EntryView @this;
    private Label titleLabel;
    private Border container;
    private Entry entry;
    private Button primaryButton;

    /// <summary>
    /// Styles, colors and converters come from the running application's resource dictionary.
    /// </summary>
    private static object FindResource(string key) => Application.Current.Resources[key];

    private void InitializeComponent()
    {
        @this = this;
        Spacing = 0;
        Orientation = StackOrientation.Vertical;

        var header = new StackLayout
        {
            Spacing = 4,
            Margin = new Thickness(4, 0, 4, 2),
            Orientation = StackOrientation.Horizontal
        };

        titleLabel = new Label { Style = (Style)FindResource("InputLabel") };
        titleLabel.SetBinding(Label.TextTransformProperty, "TitleTransform");
        titleLabel.BindingContext = this;
        var titleErrorTrigger = new DataTrigger(typeof(Label)) { Binding = new Binding("HasError"), Value = "True" };
        titleErrorTrigger.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = FindResource("Red700") });
        titleLabel.Triggers.Add(titleErrorTrigger);
        header.Children.Add(titleLabel);

        var tooltipButton = new ImageButton
        {
            WidthRequest = 16,
            HeightRequest = 16,
            Aspect = Aspect.AspectFit,
            HorizontalOptions = LayoutOptions.End,
            VerticalOptions = LayoutOptions.Center
        };
        tooltipButton.SetBinding(VisualElement.IsVisibleProperty, "HasTooltip");
        tooltipButton.SetBinding(ImageButton.CommandProperty, "TooltipCommand");
        tooltipButton.BindingContext = this;
        tooltipButton.Source = new FontImageSource
        {
            Size = 16,
            Color = (Color)FindResource("Black900"),
            Glyph = "\uF05A",
            FontFamily = "FontAwesomeSolid"
        };
        header.Children.Add(tooltipButton);
        Children.Add(header);

        var helperLabel = new Label { Margin = new Thickness(4, 0) };
        helperLabel.SetBinding(Label.TextProperty, "Helper");
        helperLabel.Style = (Style)FindResource("HelperLabel");
        helperLabel.BindingContext = this;
        helperLabel.SetBinding(VisualElement.IsVisibleProperty,
            new Binding("Helper", converter: (IValueConverter)FindResource("IsStringNotNullOrEmptyConverter")));
        var helperErrorTrigger = new DataTrigger(typeof(Label)) { Binding = new Binding("HasError"), Value = "True" };
        helperErrorTrigger.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = FindResource("Red800") });
        helperLabel.Triggers.Add(helperErrorTrigger);
        Children.Add(helperLabel);

        var errorLabel = new Label { Margin = new Thickness(4, 0) };
        errorLabel.SetBinding(Label.TextProperty, "Error");
        errorLabel.SetBinding(VisualElement.IsVisibleProperty, "HasError");
        errorLabel.Style = (Style)FindResource("ErrorLabel");
        errorLabel.BindingContext = this;
        Children.Add(errorLabel);

        container = new Border { Style = (Style)FindResource("InputContainer") };

        var inputRow = new StackLayout
        {
            Spacing = 8,
            Orientation = StackOrientation.Horizontal
        };

        var errorIcon = new Image
        {
            Aspect = Aspect.AspectFit,
            WidthRequest = 24,
            HeightRequest = 24,
            VerticalOptions = LayoutOptions.Center,
            HorizontalOptions = LayoutOptions.Start
        };
        errorIcon.SetBinding(VisualElement.IsVisibleProperty, "HasError");
        errorIcon.BindingContext = this;
        errorIcon.Source = new FontImageSource
        {
            Size = 16,
            Color = (Color)FindResource("Red700"),
            Glyph = "\uF06A",
            FontFamily = "FontAwesomeLight"
        };
        inputRow.Children.Add(errorIcon);

        entry = new Entry();
        entry.Focused += OnFocused;
        entry.Unfocused += OnFocused;
        entry.Completed += OnCompleted;
        entry.TextChanged += OnTextChanged;
        entry.SetBinding(Entry.TextProperty, "Text");
        entry.IsSpellCheckEnabled = false;
        entry.SetBinding(Entry.KeyboardProperty, "Keyboard");
        entry.IsTextPredictionEnabled = false;
        entry.BackgroundColor = (Color)FindResource("Transparent");
        entry.SetBinding(InputView.MaxLengthProperty, "MaxLength");
        entry.SetBinding(VisualElement.IsEnabledProperty, "IsEnabled");
        entry.SetBinding(InputView.IsReadOnlyProperty, "IsReadOnly");
        entry.SetBinding(Entry.ReturnTypeProperty, "ReturnType");
        entry.HorizontalOptions = LayoutOptions.FillAndExpand;
        entry.SetBinding(Entry.IsPasswordProperty, "IsPassword");
        entry.SetBinding(Entry.PlaceholderProperty, "Placeholder");
        entry.Style = (Style)FindResource("InputEntry");
        entry.SetBinding(Entry.ReturnCommandProperty, "ReturnCommand");
        entry.SetBinding(Entry.CursorPositionProperty, "CursorPosition");
        entry.SetBinding(Entry.SelectionLengthProperty, "SelectionLength");
        entry.BindingContext = this;
        entry.SetBinding(Entry.ReturnCommandParameterProperty, "ReturnCommandParameter");

        var disabledState = new VisualState { Name = "Disabled" };
        disabledState.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = FindResource("Transparent") });
        disabledState.Setters.Add(new Setter { Property = Entry.TextColorProperty, Value = FindResource("Gray600") });
        var commonStates = new VisualStateGroup { Name = "CommonStates" };
        commonStates.States.Add(disabledState);
        VisualStateManager.GetVisualStateGroups(entry).Add(commonStates);
        inputRow.Children.Add(entry);

        primaryButton = new Button
        {
            Padding = new Thickness(0),
            IsVisible = false,
            HorizontalOptions = LayoutOptions.End
        };
        primaryButton.SetBinding(Button.TextProperty, "PrimaryTitle");
        primaryButton.SetBinding(Button.FontSizeProperty, "PrimarySize");
        primaryButton.SetBinding(Button.CommandProperty, "PrimaryCommand");
        primaryButton.SetBinding(Button.TextColorProperty, "PrimaryColor");
        primaryButton.SetBinding(VisualElement.IsEnabledProperty, "PrimaryEnabled");
        primaryButton.SetBinding(Button.FontFamilyProperty, "PrimaryFontFamily");
        primaryButton.SetBinding(Button.TextTransformProperty, "PrimaryTransform");
        primaryButton.BindingContext = this;

        var glyphTrigger = new DataTrigger(typeof(Button))
        {
            Binding = new Binding("PrimaryGlyph", converter: (IValueConverter)FindResource("IsStringNotNullOrEmptyConverter")),
            Value = "True"
        };
        glyphTrigger.Setters.Add(new Setter { Property = VisualElement.WidthRequestProperty, Value = 24d });
        glyphTrigger.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 24d });
        glyphTrigger.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center });
        glyphTrigger.Setters.Add(new Setter { Property = Button.TextProperty, Value = new Binding("PrimaryGlyph") });
        primaryButton.Triggers.Add(glyphTrigger);

        var primaryDisabledTrigger = new DataTrigger(typeof(Button)) { Binding = new Binding("IsEnabled"), Value = "False" };
        primaryDisabledTrigger.Setters.Add(new Setter { Property = Button.TextColorProperty, Value = FindResource("Gray500") });
        primaryButton.Triggers.Add(primaryDisabledTrigger);
        inputRow.Children.Add(primaryButton);

        container.Content = inputRow;
        Children.Add(container);
    }
}
