/*
 * Builds, in code, the row template for a chart comparison. Each row is a grid with a dashed
 * divider on top, a planet name, and two pill-shaped frames that each hold an icon and a sign
 * name. All bindings are by property name on CompareChartCellViewModel, so each row's
 * BindingContext supplies the planet and the primary and secondary zodiac text and images. Colours
 * and the icon converter come from GetResource, which looks in the page's resources first and then
 * the application's. The two frames are built the same way and differ only in the colour keys
 * passed.
 */
using FFImageLoading.Maui;
using Eldetec.Pages;
using Eldetec.ViewModels.Connections.Cells;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;

namespace Eldetec.Pages.Connections
{

    public partial class CompareChartPage : BaseContentPage
    {
        /// <summary>
        /// The 8-unit rows above and below pad the centre row. The first column is fixed at 100
        /// wide for the planet name, and the two sign columns share the rest equally.
        /// </summary>
        Grid LoadDataTemplate()
        {
            var grid = new Grid
            {
                RowSpacing = 0,
                ColumnSpacing = 6,
                RowDefinitions =
                {
                    new RowDefinition(new GridLength(8)),
                    new RowDefinition(GridLength.Star),
                    new RowDefinition(new GridLength(8))
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition(new GridLength(100)),
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(GridLength.Star)
                }
            };

            // The dashed line runs 3 on and 3 off out to X2 of 425. It sits in row 0 and spans all
            // three columns, so it separates this row from the one above it.
            var divider = new Line
            {
                X2 = 425,
                StrokeDashArray = new DoubleCollection(new double[] { 3, 3 }),
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            // GetResource returns an untyped object, so the stroke is set through its bindable
            // property instead of being cast.
            divider.SetValue(Shape.StrokeProperty, GetResource("Gray500"));
            Grid.SetRow(divider, 0);
            Grid.SetColumn(divider, 0);
            Grid.SetColumnSpan(divider, 3);
            grid.Children.Add(divider);

            var planetLabel = new Label
            {
                TextTransform = TextTransform.Uppercase,
                VerticalTextAlignment = TextAlignment.Center,
                TextColor = (Color)GetResource("Black900"),
                FontFamily = "LatoMedium"
            };
            // The Planet value is bound here, and TextTransform shows it in upper case.
            planetLabel.SetBinding(Label.TextProperty, nameof(CompareChartCellViewModel.Planet));
            Grid.SetRow(planetLabel, 1);
            Grid.SetColumn(planetLabel, 0);
            grid.Children.Add(planetLabel);

            // The primary sign uses a cream background with dark icon and text. The secondary sign
            // below reverses this scheme.
            var primaryFrame = CreateZodiacFrame(
                nameof(CompareChartCellViewModel.PrimaryZodiacImage),
                nameof(CompareChartCellViewModel.PrimaryZodiac),
                "Cream100",
                "Black900",
                "Black900");
            // Only the primary frame clips its content to its rounded bounds.
            primaryFrame.IsClippedToBounds = true;
            Grid.SetRow(primaryFrame, 1);
            Grid.SetColumn(primaryFrame, 1);
            grid.Children.Add(primaryFrame);

            var secondaryFrame = CreateZodiacFrame(
                nameof(CompareChartCellViewModel.SecondaryZodiacImage),
                nameof(CompareChartCellViewModel.SecondaryZodiac),
                "Black900",
                "Cream200",
                "Cream200");
            Grid.SetRow(secondaryFrame, 1);
            Grid.SetColumn(secondaryFrame, 2);
            grid.Children.Add(secondaryFrame);

            return grid;
        }

        /// <summary>
        /// imagePath and textPath are binding paths on the row's context. The three key arguments
        /// are resource keys resolved through GetResource.
        /// </summary>
        Frame CreateZodiacFrame(string imagePath, string textPath, string backgroundKey, string iconColorKey, string textColorKey)
        {
            // A corner radius of 15 on a height of 30 rounds both ends fully, which gives the
            // frame its pill shape.
            var frame = new Frame
            {
                Padding = new Thickness(0),
                HasShadow = false,
                CornerRadius = 15,
                HeightRequest = 30,
                HorizontalOptions = LayoutOptions.Start,
                BorderColor = (Color)GetResource("Transparent"),
                BackgroundColor = (Color)GetResource(backgroundKey)
            };

            var stack = new StackLayout
            {
                Spacing = 4,
                Margin = new Thickness(8, 0),
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Start
            };

            var image = new SvgCachedImage
            {
                WidthRequest = 14,
                HeightRequest = 14,
                Aspect = Aspect.AspectFit,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start
            };
            image.SetBinding(CachedImage.SourceProperty, imagePath);
            // The path "." with an explicit source binds to the colour resource itself, not to the
            // row's context. The ColorSvgConverter resource then turns that colour into the
            // image's transformations.
            image.SetBinding(CachedImage.TransformationsProperty,
                new Binding(".", converter: (IValueConverter)GetResource("ColorSvgConverter"), source: GetResource(iconColorKey)));
            stack.Children.Add(image);

            var label = new Label
            {
                FontSize = 14,
                HorizontalOptions = LayoutOptions.Start,
                VerticalTextAlignment = TextAlignment.Center,
                TextColor = (Color)GetResource(textColorKey),
                FontFamily = "LatoMedium"
            };
            label.SetBinding(Label.TextProperty, textPath);
            stack.Children.Add(label);

            frame.Content = stack;
            return frame;
        }

        /// <summary>
        /// Page resources are checked first, so they override application resources with the same
        /// key. The method returns null when the key is in neither, or when there is no current
        /// application.
        /// </summary>
        object GetResource(string key)
        {
            if (Resources.TryGetValue(key, out var value))
                return value;

            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var appValue))
                return appValue;

            return null;
        }
    }
}
