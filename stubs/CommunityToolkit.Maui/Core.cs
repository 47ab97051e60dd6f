// Stand-in for CommunityToolkit.Maui.Core: ExpandedChangedEventArgs, SnackbarOptions, NavigationBarStyle
// and ToObservableCollection.
using System.Collections.ObjectModel;

namespace CommunityToolkit.Maui.Core
{
    public class ExpandedChangedEventArgs(bool isExpanded) : EventArgs
    {
        public bool IsExpanded { get; } = isExpanded;
    }

    /// <summary>
    /// Only the three colours; the toolkit's class also has fonts, character spacing and corner
    /// radius.
    /// </summary>
    public class SnackbarOptions
    {
        public Color BackgroundColor { get; set; } = Colors.LightGray;
        public Color TextColor { get; set; } = Colors.Black;
        public Color ActionButtonTextColor { get; set; } = Colors.Black;
    }

    public enum NavigationBarStyle
    {
        Default = 0,
        LightContent = 1,
        DarkContent = 2
    }
}

namespace CommunityToolkit.Maui.Core.Extensions
{
    public static class ObservableCollectionExtensions
    {
        public static ObservableCollection<T> ToObservableCollection<T>(this IEnumerable<T> source) => new(source);
    }
}
