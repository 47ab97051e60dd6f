/*
 * Builds the dashboard cell for the current moon phase: the phase enum drives the title and icon,
 * while the model supplies subtitle, body text and end time, all set once in the constructor.
 */
using Eldetec.Models.Response;
using Eldetec.Resources.Strings;
using Eldetec.Utilities.Extensions;

namespace Eldetec.ViewModels.Dashboard.Cells
{
    public class MoonPhaseCellViewModel : BaseCellViewModel
    {
        // Fields
        private string? icon;
        private string? subtitle;
        private string? description;
        private string? displayTime;
        // Backing
        public string? Icon { get => icon; set { if (string.Equals(icon, value)) return; icon = value; OnPropertyChanged(); } }
        public string? Subtitle { get => subtitle; set { if (string.Equals(subtitle, value)) return; subtitle = value; OnPropertyChanged(); } }
        public string? Description { get => description; set { if (string.Equals(description, value)) return; description = value; OnPropertyChanged(); } }
        public string? DisplayTime { get => displayTime; set { if (string.Equals(displayTime, value)) return; displayTime = value; OnPropertyChanged(); } }

        public MoonPhaseCellViewModel(CurrentMoonPhase model)
        {
            // Title is inherited from BaseCellViewModel; the phase description and Strings.Phase
            // are joined with a space.
            Title = model.MoonPhase.GetDescription() + " " + Strings.Phase;
            Icon = model.MoonPhase.ToIcon();
            Subtitle = model.Title;
            Description = model.Content;
            // Gives two-digit month/day, then 12-hour time with the AM/PM designator; 'at' is
            // quoted so its "t" is not read as the AM/PM specifier.
            DisplayTime = $"{Strings.until} {model.EndDate.ToLocalTime():MM/dd 'at' hh:mm tt}";
        }
    }
}
