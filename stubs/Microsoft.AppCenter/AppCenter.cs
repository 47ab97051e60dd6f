// Stand-in for Microsoft.AppCenter's AppCenter.Start and SetUserId, Analytics.TrackEvent and Crashes (TrackError,
// NotifyUserConfirmation, UserConfirmation). What would be sent to the service is kept in lists
// (readable by tests) and written to the console.
namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        public static string? UserId { get; private set; }

        /// <summary>
        /// The appSecret is ignored and no service starts; only the service names are printed.
        /// </summary>
        public static void Start(string appSecret, params Type[] services)
        {
            Console.WriteLine($"[appcenter] started {string.Join(", ", services.Select(s => s.Name))}");
        }

        public static void SetUserId(string userId) => UserId = userId;
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public record TrackedEvent(string Name, IReadOnlyDictionary<string, string> Properties);

    public class Analytics
    {
        private static readonly List<TrackedEvent> Events = [];

        public static IReadOnlyList<TrackedEvent> TrackedEvents
        {
            get { lock (Events) return [.. Events]; }
        }

        public static void TrackEvent(string name, IDictionary<string, string>? properties = null)
        {
            var tracked = new TrackedEvent(name, new Dictionary<string, string>(properties ?? new Dictionary<string, string>()));
            lock (Events) Events.Add(tracked);
            Console.WriteLine($"[appcenter] event {name} {string.Join(", ", tracked.Properties.Select(p => $"{p.Key}={p.Value}"))}");
        }
    }
}

namespace Microsoft.AppCenter.Crashes
{
    public enum UserConfirmation
    {
        DontSend,
        Send,
        AlwaysSend
    }

    public record TrackedError(Exception Exception, IReadOnlyDictionary<string, string> Properties);

    public class Crashes
    {
        private static readonly List<TrackedError> Errors = [];

        public static UserConfirmation? Confirmation { get; private set; }

        public static IReadOnlyList<TrackedError> TrackedErrors
        {
            get { lock (Errors) return [.. Errors]; }
        }

        /// <summary>
        /// This stub only stores the answer, while AppCenter's call sends or drops the pending
        /// crash reports.
        /// </summary>
        public static void NotifyUserConfirmation(UserConfirmation confirmation) => Confirmation = confirmation;

        public static void TrackError(Exception exception, IDictionary<string, string>? properties = null)
        {
            var tracked = new TrackedError(exception, new Dictionary<string, string>(properties ?? new Dictionary<string, string>()));
            lock (Errors) Errors.Add(tracked);
            Console.WriteLine($"[appcenter] error {exception.GetType().Name}: {exception.Message}");
        }
    }
}
