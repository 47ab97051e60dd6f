/*
 * Builds the row layout for a comparison chart as a template that creates a fresh one-row grid for
 * each item. The grid holds a planet name, then an image and a text for each of two zodiac values.
 * Each binding names only a property, so it resolves against whatever binding context the list
 * assigns to that row.
 */
using Eldetec.ViewModels.Connections.Cells;

namespace Eldetec.Pages.Connections;
public partial class CompareChartPage
{
    private static DataTemplate CreateCompareChartCellTemplate() =>
        new(() =>
        {
            var planetLabel =
                new Label();

            // Using nameof keeps the binding path in step if the view-model property is renamed.
            planetLabel.SetBinding(
                Label.TextProperty,
                nameof(CompareChartCellViewModel.Planet));

            var primaryZodiacImage =
                new Image();

            primaryZodiacImage.SetBinding(
                Image.SourceProperty,
                nameof(CompareChartCellViewModel.PrimaryZodiacImage));

            var primaryZodiacLabel =
                new Label();

            primaryZodiacLabel.SetBinding(
                Label.TextProperty,
                nameof(CompareChartCellViewModel.PrimaryZodiac));

            var secondaryZodiacImage =
                new Image();

            secondaryZodiacImage.SetBinding(
                Image.SourceProperty,
                nameof(CompareChartCellViewModel.SecondaryZodiacImage));

            var secondaryZodiacLabel =
                new Label();

            secondaryZodiacLabel.SetBinding(
                Label.TextProperty,
                nameof(CompareChartCellViewModel.SecondaryZodiac));

            // Auto columns take the images' natural width and the three star columns split the
            // rest equally; 300 wide with two 20-wide images leaves about 86.7 each.
            var grid =
                new Grid
                {
                    ColumnDefinitions =
                    {
                        new ColumnDefinition(GridLength.Star),
                        new ColumnDefinition(GridLength.Auto),
                        new ColumnDefinition(GridLength.Star),
                        new ColumnDefinition(GridLength.Auto),
                        new ColumnDefinition(GridLength.Star)
                    }
                };

            // Grid.Add takes column before row, so the texts sit in columns 0, 2 and 4 and the
            // images in 1 and 3.
            grid.Add(planetLabel, 0, 0);
            grid.Add(primaryZodiacImage, 1, 0);
            grid.Add(primaryZodiacLabel, 2, 0);
            grid.Add(secondaryZodiacImage, 3, 0);
            grid.Add(secondaryZodiacLabel, 4, 0);

            return grid;
        });
}
