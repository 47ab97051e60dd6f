/*
 * Builds a MAUI resource dictionary of named and implicit control styles in code. It first merges
 * colors loaded from Colors.xaml, which the style setters then look up by key.
 */
using System.Collections.Generic;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace Eldetec.Resources.Styles
{
    public partial class Styles : global::Microsoft.Maui.Controls.ResourceDictionary
    {
        public Styles()
        {
            var colors = new ResourceDictionary();
            global::Microsoft.Maui.Controls.Xaml.ResourceDictionaryHelpers.LoadFromSource(colors, new System.Uri("Resources/Styles/Colors.xaml", System.UriKind.Relative), "Resources/Styles/Colors.xaml", GetType().Assembly, null);
            MergedDictionaries.Add(colors);
            // Must run after the merge: style setters resolve color keys through this dictionary,
            // falling back to application resources or throwing.
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            var primaryButton = new Style(typeof(Button))
            {
                Setters =
                {
                    Set(Button.PaddingProperty, new Thickness(0)),
                    Set(View.MarginProperty, new Thickness(16, 0)),
                    Set(Button.BorderWidthProperty, 1d),
                    Set(Button.FontSizeProperty, 18d),
                    Set(Button.CornerRadiusProperty, 24),
                    Set(VisualElement.HeightRequestProperty, 48d),
                    Set(Button.ContentLayoutProperty, new Button.ButtonContentLayout(Button.ButtonContentLayout.ImagePosition.Left, 8)),
                    Set(Button.TextColorProperty, StaticResource("Black900")),
                    Set(Button.BorderColorProperty, StaticResource("Black900")),
                    Set(VisualElement.BackgroundColorProperty, StaticResource("Chartreuse200")),
                    Set(Button.FontFamilyProperty, "LatoBold"),
                }
            };
            Add("PrimaryButton", primaryButton);

            var secondaryButton = new Style(typeof(Button))
            {
                Setters =
                {
                    Set(Button.PaddingProperty, new Thickness(0)),
                    Set(View.MarginProperty, new Thickness(16, 0)),
                    Set(Button.BorderWidthProperty, 1d),
                    Set(Button.FontSizeProperty, 18d),
                    Set(Button.CornerRadiusProperty, 24),
                    Set(VisualElement.HeightRequestProperty, 48d),
                    Set(Button.ContentLayoutProperty, new Button.ButtonContentLayout(Button.ButtonContentLayout.ImagePosition.Left, 8)),
                    Set(Button.TextColorProperty, StaticResource("Orange300")),
                    Set(Button.BorderColorProperty, StaticResource("Black900")),
                    Set(VisualElement.BackgroundColorProperty, StaticResource("Burgundy900")),
                    Set(Button.FontFamilyProperty, "LatoBold"),
                }
            };
            Add("SecondaryButton", secondaryButton);

            var inputContainer = new Style(typeof(Border))
            {
                Setters =
                {
                    Set(Border.PaddingProperty, new Thickness(12, 0)),
                    Set(View.MarginProperty, new Thickness(0, 8, 0, 0)),
                    Set(VisualElement.HeightRequestProperty, 48d),
                    Set(Border.StrokeThicknessProperty, 1d),
                    Set(Border.StrokeProperty, StaticResource("Gray400")),
                    Set(VisualElement.BackgroundColorProperty, StaticResource("White900")),
                    Set(Border.StrokeShapeProperty, new global::Microsoft.Maui.Controls.Shapes.RoundRectangle
                    {
                        CornerRadius = new CornerRadius(12),
                        StrokeThickness = 0,
                    }),
                    Set(VisualElement.ShadowProperty, new Shadow
                    {
                        Radius = 1f,
                        Opacity = 0.1f,
                        Offset = new Point(0, 1),
                        Brush = new SolidColorBrush(new Color(0.2f, 0.6039216f, 0.9411765f, 1f)),
                    }),
                }
            };
            Add("InputContainer", inputContainer);

            var inputEntry = new Style(typeof(Entry))
            {
                Setters =
                {
                    Set(Entry.FontSizeProperty, 16d),
                    Set(VisualElement.HeightRequestProperty, 48d),
                    Set(Entry.VerticalTextAlignmentProperty, TextAlignment.Center),
                    Set(Entry.HorizontalTextAlignmentProperty, TextAlignment.Start),
                    Set(VisualElement.BackgroundColorProperty, StaticResource("Transparent")),
                    Set(Entry.TextColorProperty, StaticResource("Gray800")),
                    Set(Entry.PlaceholderColorProperty, StaticResource("Gray800")),
                    Set(Entry.FontFamilyProperty, "LatoRegular"),
                }
            };
            Add("InputEntry", inputEntry);

            var inputPicker = new Style(typeof(Picker))
            {
                Setters =
                {
                    Set(Picker.FontSizeProperty, 16d),
                    Set(VisualElement.HeightRequestProperty, 48d),
                    Set(Picker.VerticalTextAlignmentProperty, TextAlignment.Center),
                    Set(Picker.HorizontalTextAlignmentProperty, TextAlignment.Start),
                    Set(VisualElement.BackgroundColorProperty, StaticResource("Transparent")),
                    Set(Picker.TextColorProperty, StaticResource("Gray800")),
                    Set(Picker.TitleColorProperty, StaticResource("Gray800")),
                    Set(Picker.FontFamilyProperty, "LatoRegular"),
                }
            };
            Add("InputPicker", inputPicker);

            var inputLabel = new Style(typeof(Label))
            {
                Setters =
                {
                    Set(Label.FontSizeProperty, 13d),
                    Set(View.HorizontalOptionsProperty, LayoutOptions.Start),
                    Set(Label.VerticalTextAlignmentProperty, TextAlignment.Center),
                    Set(View.VerticalOptionsProperty, LayoutOptions.FillAndExpand),
                    Set(Label.HorizontalTextAlignmentProperty, TextAlignment.Start),
                    Set(Label.TextColorProperty, StaticResource("Gray700")),
                    Set(Label.FontFamilyProperty, "LatoBold"),
                }
            };
            Add("InputLabel", inputLabel);

            var helperLabel = new Style(typeof(Label))
            {
                Setters =
                {
                    Set(Label.FontSizeProperty, 15d),
                    Set(Label.VerticalTextAlignmentProperty, TextAlignment.Center),
                    Set(View.VerticalOptionsProperty, LayoutOptions.FillAndExpand),
                    Set(Label.HorizontalTextAlignmentProperty, TextAlignment.Start),
                    Set(View.HorizontalOptionsProperty, LayoutOptions.FillAndExpand),
                    Set(Label.TextColorProperty, StaticResource("Gray700")),
                    Set(Label.FontFamilyProperty, "LatoLight"),
                }
            };
            Add("HelperLabel", helperLabel);

            var errorLabel = new Style(typeof(Label))
            {
                Setters =
                {
                    Set(Label.FontSizeProperty, 15d),
                    Set(Label.VerticalTextAlignmentProperty, TextAlignment.Center),
                    Set(View.VerticalOptionsProperty, LayoutOptions.FillAndExpand),
                    Set(Label.HorizontalTextAlignmentProperty, TextAlignment.Start),
                    Set(View.HorizontalOptionsProperty, LayoutOptions.FillAndExpand),
                    Set(Label.TextColorProperty, StaticResource("Red800")),
                    Set(Label.FontFamilyProperty, "LatoLight"),
                }
            };
            Add("ErrorLabel", errorLabel);

            var linkLabel = new Style(typeof(Label))
            {
                Setters =
                {
                    Set(Label.FontSizeProperty, 13d),
                    Set(View.VerticalOptionsProperty, LayoutOptions.Center),
                    Set(View.HorizontalOptionsProperty, LayoutOptions.Center),
                    Set(Label.TextDecorationsProperty, TextDecorations.Underline),
                    Set(Label.VerticalTextAlignmentProperty, TextAlignment.Center),
                    Set(Label.HorizontalTextAlignmentProperty, TextAlignment.Center),
                    Set(Label.TextColorProperty, StaticResource("Chartreuse700")),
                    Set(Label.FontFamilyProperty, "LatoMediumItalic"),
                }
            };
            Add("LinkLabel", linkLabel);

            var separatorHeight = Set(VisualElement.HeightRequestProperty, 4d);
            var separatorBrush = new LinearGradientBrush
            {
                EndPoint = new Point(0, 1),
                GradientStops =
                {
                    new GradientStop { Offset = 0.1f, Color = (Color)StaticResource("Selago") },
                    new GradientStop { Offset = 1f, Color = (Color)StaticResource("White") },
                }
            };
            var graySeparator = new Style(typeof(BoxView))
            {
                Setters =
                {
                    separatorHeight,
                    Set(VisualElement.BackgroundProperty, separatorBrush),
                }
            };
            Add("GraySeparator", graySeparator);

            var eldetecButtonStyle = new Style(typeof(Button))
            {
                Setters =
                {
                    Set(Button.TextColorProperty, StaticResource("White")),
                    Set(Button.FontSizeProperty, 16d),
                    Set(Button.FontFamilyProperty, "LatoSemiBold"),
                    Set(View.MarginProperty, new Thickness(16, 0)),
                    Set(VisualElement.HeightRequestProperty, 48d),
                    Set(Button.CornerRadiusProperty, 24),
                }
            };
            Add("EldetecButtonStyle", eldetecButtonStyle);

            var eldetecLabelStyle = new Style(typeof(Label))
            {
                Setters =
                {
                    Set(Label.TextColorProperty, StaticResource("White")),
                    Set(Label.FontSizeProperty, 14d),
                    Set(Label.HorizontalTextAlignmentProperty, TextAlignment.Center),
                    Set(Label.FontFamilyProperty, "LatoBlack"),
                    Set(Label.FontAttributesProperty, FontAttributes.Bold),
                    Set(View.MarginProperty, new Thickness(16, 0)),
                    Set(VisualElement.HeightRequestProperty, 44d),
                }
            };
            Add("EldetecLabelStyle", eldetecLabelStyle);

            Add(new Style(typeof(ScrollView))
            {
                Setters =
                {
                    Set(ScrollView.HorizontalScrollBarVisibilityProperty, ScrollBarVisibility.Never),
                    Set(ScrollView.VerticalScrollBarVisibilityProperty, ScrollBarVisibility.Never),
                    Set(VisualElement.BackgroundColorProperty, StaticResource("Transparent")),
                    Set(ScrollView.OrientationProperty, ScrollOrientation.Vertical),
                }
            });

            Add(new Style(typeof(CarouselView))
            {
                Setters =
                {
                    Set(ItemsView.HorizontalScrollBarVisibilityProperty, ScrollBarVisibility.Never),
                    Set(ItemsView.VerticalScrollBarVisibilityProperty, ScrollBarVisibility.Never),
                    Set(VisualElement.BackgroundColorProperty, StaticResource("Transparent")),
                    Set(CarouselView.IsBounceEnabledProperty, false),
                    Set(CarouselView.LoopProperty, false),
                }
            });

            Add(new Style(typeof(ListView))
            {
                Setters =
                {
                    Set(ListView.HorizontalScrollBarVisibilityProperty, ScrollBarVisibility.Never),
                    Set(ListView.VerticalScrollBarVisibilityProperty, ScrollBarVisibility.Never),
                    Set(ListView.SeparatorVisibilityProperty, SeparatorVisibility.None),
                    Set(VisualElement.BackgroundColorProperty, StaticResource("Transparent")),
                }
            });

            Add(new Style(typeof(CollectionView))
            {
                Setters =
                {
                    Set(ItemsView.HorizontalScrollBarVisibilityProperty, ScrollBarVisibility.Never),
                    Set(ItemsView.VerticalScrollBarVisibilityProperty, ScrollBarVisibility.Never),
                    Set(VisualElement.BackgroundColorProperty, StaticResource("Transparent")),
                }
            });

            Add(new Style(typeof(RefreshView))
            {
                Setters =
                {
                    Set(VisualElement.BackgroundColorProperty, StaticResource("Transparent")),
                }
            });

            Add(new Style(typeof(Image))
            {
                Setters =
                {
                    Set(VisualElement.BackgroundColorProperty, StaticResource("Transparent")),
                }
            });

            Add(new Style(typeof(ImageButton))
            {
                Setters =
                {
                    Set(VisualElement.BackgroundColorProperty, StaticResource("Transparent")),
                }
            });

            Add(new Style(typeof(Label))
            {
                Setters =
                {
                    Set(Label.FontSizeProperty, 16d),
                    Set(Label.TextColorProperty, StaticResource("Black")),
                    Set(VisualElement.BackgroundColorProperty, StaticResource("Transparent")),
                    Set(Label.FontFamilyProperty, "LatoRegular"),
                }
            });

            Add(new Style(typeof(Entry))
            {
                Setters =
                {
                    Set(Entry.FontSizeProperty, 16d),
                    Set(Entry.TextColorProperty, StaticResource("Black")),
                    Set(VisualElement.BackgroundColorProperty, StaticResource("Transparent")),
                    Set(Entry.FontFamilyProperty, "LatoRegular"),
                }
            });

            Add(new Style(typeof(Editor))
            {
                Setters =
                {
                    Set(Editor.FontSizeProperty, 16d),
                    Set(Editor.TextColorProperty, StaticResource("Black")),
                    Set(VisualElement.BackgroundColorProperty, StaticResource("Transparent")),
                    Set(Editor.FontFamilyProperty, "LatoRegular"),
                }
            });

            Add(new Style(typeof(Span))
            {
                Setters =
                {
                    Set(Span.FontSizeProperty, 16d),
                    Set(Span.FontFamilyProperty, "LatoRegular"),
                }
            });

            Add(new Style(typeof(SearchBar))
            {
                Setters =
                {
                    Set(SearchBar.FontSizeProperty, 16d),
                    Set(VisualElement.BackgroundColorProperty, StaticResource("Transparent")),
                    Set(SearchBar.FontFamilyProperty, "LatoRegular"),
                }
            });

            Add(new Style(typeof(SearchHandler))
            {
                Setters =
                {
                    Set(SearchHandler.FontSizeProperty, 16d),
                    Set(SearchHandler.TextColorProperty, StaticResource("Black")),
                    Set(SearchHandler.BackgroundColorProperty, StaticResource("Transparent")),
                    Set(SearchHandler.FontFamilyProperty, "LatoRegular"),
                }
            });

            Add(new Style(typeof(Picker))
            {
                Setters =
                {
                    Set(Picker.FontSizeProperty, 16d),
                    Set(Picker.TextColorProperty, StaticResource("Black")),
                    Set(VisualElement.BackgroundColorProperty, StaticResource("Transparent")),
                    Set(Picker.FontFamilyProperty, "LatoRegular"),
                }
            });

            Add(new Style(typeof(DatePicker))
            {
                Setters =
                {
                    Set(DatePicker.FontSizeProperty, 16d),
                    Set(DatePicker.TextColorProperty, StaticResource("Black")),
                    Set(VisualElement.BackgroundColorProperty, StaticResource("Transparent")),
                    Set(DatePicker.FontFamilyProperty, "LatoRegular"),
                }
            });

            Add(new Style(typeof(TimePicker))
            {
                Setters =
                {
                    Set(TimePicker.FontSizeProperty, 16d),
                    Set(TimePicker.TextColorProperty, StaticResource("Black")),
                    Set(VisualElement.BackgroundColorProperty, StaticResource("Transparent")),
                    Set(TimePicker.FontFamilyProperty, "LatoRegular"),
                }
            });

            Add(new Style(typeof(Button))
            {
                Setters =
                {
                    Set(Button.FontSizeProperty, 16d),
                    Set(Button.TextColorProperty, StaticResource("Black")),
                    Set(VisualElement.BackgroundColorProperty, StaticResource("Transparent")),
                    Set(Button.FontFamilyProperty, "LatoRegular"),
                }
            });

            Add(new Style(typeof(Shell))
            {
                Setters =
                {
                    Set(Shell.BackgroundColorProperty, StaticResource("Black")),
                    Set(Shell.ForegroundColorProperty, StaticResource("ChetwodeBlue")),
                    Set(Shell.TitleColorProperty, StaticResource("White")),
                    Set(Shell.DisabledColorProperty, StaticResource("Aluminium")),
                    Set(Shell.UnselectedColorProperty, StaticResource("Aluminium")),
                    Set(Shell.NavBarHasShadowProperty, false),
                    Set(Shell.TabBarBackgroundColorProperty, StaticResource("MattBlack")),
                    Set(Shell.TabBarForegroundColorProperty, StaticResource("ChetwodeBlue")),
                    Set(Shell.TabBarTitleColorProperty, StaticResource("ChetwodeBlue")),
                    Set(Shell.TabBarUnselectedColorProperty, StaticResource("Aluminium")),
                }
            });

            Add(new Style(typeof(NavigationPage))
            {
                Setters =
                {
                    Set(NavigationPage.BarBackgroundColorProperty, StaticResource("Black")),
                    Set(NavigationPage.BarTextColorProperty, StaticResource("White")),
                }
            });
        }

        private static Setter Set(BindableProperty property, object value)
        {
            return new Setter { Property = property, Value = value };
        }

        private object StaticResource(string key)
        {
            if (TryGetValue(key, out var value))
                return value;

            // Checked only after the local and merged entries miss.
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;

            // A missing key makes construction fail.
            throw new KeyNotFoundException($"StaticResource not found for key {key}");
        }
    }
}
