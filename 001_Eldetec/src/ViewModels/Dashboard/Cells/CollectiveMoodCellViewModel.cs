/*
 * Builds the dashboard cell for the current collective mood from a CurrentMoodModel, turning its
 * fields into display strings once in the constructor. Each setter ignores an equal value, so
 * OnPropertyChanged fires only on a real change.
 */
using Eldetec.Models.Response;
using Eldetec.Utilities.Extensions;

namespace Eldetec.ViewModels.Dashboard.Cells
{
    public class CollectiveMoodCellViewModel : BaseCellViewModel
    {
        // Fields
        private string? icon;
        private string? displayAspect;
        private string? displayTime;
        private string? description;
        // Backing
        public string? Icon { get => icon; set { if (string.Equals(icon, value)) return; icon = value; OnPropertyChanged(); } }
        public string? DisplayAspect { get => displayAspect; set { if (string.Equals(displayAspect, value)) return; displayAspect = value; OnPropertyChanged(); } }
        public string? DisplayTime { get => displayTime; set { if (string.Equals(displayTime, value)) return; displayTime = value; OnPropertyChanged(); } }
        public string? Description { get => description; set { if (string.Equals(description, value)) return; description = value; OnPropertyChanged(); } }

        public CollectiveMoodCellViewModel(CurrentMoodModel model)
        {
            Title = model.Title;
            Icon = model.TransitingSign.ToZodiacImageName(true);
            // For planet Mars and sign Leo, this gives "Mars in Leo".
            DisplayAspect = $"{model.TransitingPlanet} in {model.TransitingSign}";
            // EndDate is converted to device-local time before TotUntilDay formats it.
            DisplayTime = model.EndDate.ToLocalTime().TotUntilDay();
            // Removes trailing characters found in the platform newline, however many there are,
            // so where it is "\n" the text "Calm\n\n" becomes "Calm".
            Description = model.Content.TrimEnd(Environment.NewLine.ToCharArray());
        }
    }
}
