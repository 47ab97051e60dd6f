/*
 * Keeps a time picker's chosen time in a nullable, two-way bindable value, so that "no time" can
 * be represented. Changes to Time, or losing focus while the current minute is shown, go through
 * AssignValue. AssignValue logs an analytics event, copies Time into NullableTime and runs the
 * bound command with the time text. CleanTime logs a placeholder event, clears NullableTime and
 * runs the command with null. Setting NullableTime to a value pushes it back into Time.
 */
using System.Globalization;
using System.Windows.Input;
using Eldetec.Services.Analytics;
using Maui.BindableProperty.Generator.Core;
using Microsoft.Extensions.DependencyInjection;

namespace Eldetec.Controls
{
    public partial class NullableTimePicker : TimePicker
    {
        IAnalyticsService _analytics;

        public NullableTimePicker()
		{
            // This gives a 12-hour clock with an AM/PM designator, so 14:05 is shown as "2:05 PM".
            Format = "h:mm tt";
            _analytics = App.ServiceProvider.GetService<IAnalyticsService>();
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            TimeSpan now = DateTime.Now.TimeOfDay;

            // Time is compared with the current time of day to the displayed minute, and only when
            // focus is lost; a time change itself is logged through the first clause.
            if (propertyName == TimeProperty.PropertyName ||
                (propertyName == IsFocusedProperty.PropertyName &&
                !IsFocused &&
                Time is TimeSpan time && time.Hours == now.Hours && time.Minutes == now.Minutes))
            {
                AssignValue();
            }

            if (propertyName == NullableTimeProperty.PropertyName && NullableTime.HasValue)
            {
                // Setting Time raises a Time change, which calls AssignValue and writes the same
                // value back into NullableTime. Because the value is unchanged, no further change
                // is raised. A null NullableTime leaves the shown Time as it is.
                Time = NullableTime.Value;
            }
        }

        public void CleanTime()
        {
            _analytics.LogEvent("Birth Time Selected", new Dictionary<string, string>
            {
                { "Actual TimeSpan", "N/A" },
                { "Formatted TimeSpan Text", "Unknown" },
                { "Text Format", Format },
                { "Current TimeZone", $"{TimeZoneInfo.Local.BaseUtcOffset.Hours}" },
                { "Current Locale", TimeZoneInfo.Local.DisplayName ?? "" },
                { "Current Culture Info", CultureInfo.CurrentCulture.EnglishName ?? "" },
            });

            NullableTime = null;

            // A null argument tells the command that the time was cleared.
            OnTimeChangedCommand?.Execute(null);
        }

        public void AssignValue()
        {
            _analytics.LogEvent("Birth Time Selected", new Dictionary<string, string>
            {
                { "Actual TimeSpan", $"{Time}" },
                { "Formatted TimeSpan Text", Time.ToString() },
                { "Text Format", Format },
                { "Current TimeZone", $"{TimeZoneInfo.Local.BaseUtcOffset.Hours}" },
                { "Current Locale", TimeZoneInfo.Local.DisplayName ?? "" },
                { "Current Culture Info", CultureInfo.CurrentCulture.EnglishName ?? "" },
            });

            NullableTime = Time;

            // TimeSpan.ToString() uses the invariant constant format, not Format, so 14:05 is
            // passed as "14:05:00".
            OnTimeChangedCommand?.Execute(Time.ToString());
        }


        [AutoBindable(
            DefaultValue = "null",
            DefaultBindingMode = nameof(BindingMode.TwoWay))]
        private readonly TimeSpan? _nullableTime;

        [AutoBindable(
            DefaultValue = "true",
            DefaultBindingMode = nameof(BindingMode.OneWay))]
        private readonly bool _showUnknownButton;

        [AutoBindable(
            DefaultValue = "null",
            DefaultBindingMode = nameof(BindingMode.OneWay))]
        private readonly ICommand _onTimeChangedCommand;
    }
}
