using Eldetec.ViewModels.Connections;

namespace Eldetec.ViewModels;

/// <summary>
/// Shell query keys, equal to the ids the receiving view models declare.
/// </summary>
public static class Navigation
{
    public const string ScreenKey = AddChartViewModel.ScreenKey;
    public const string ConnectionParam = AddChartViewModel.ConnectionKey;
    public const string HouseParam = ChartDetailViewModel.HouseKey;
    public const string ZodiacParam = ChartDetailViewModel.ZodiacKey;
    public const string PlanetParam = ChartDetailViewModel.PlanetKey;
    public const string SecondaryUserParam = ChartDetailViewModel.SecondaryUserKey;
    public const string ComparisonChartParam = CompareChartViewModel.ComparisonChartKey;
}
