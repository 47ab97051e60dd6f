// Stand-in for OneSignalSDK.DotNet's OneSignal (Initialize, Login, User.PushSubscription opt-in and
// opt-out, Notifications.Clicked). The device's tap on a push notification is Notifications.Click.
using OneSignalSDK.DotNet.Core.Notifications;
using OneSignalSDK.DotNet.Core.User;
using OneSignalSDK.DotNet.Core.User.Subscriptions;

namespace OneSignalSDK.DotNet
{
    public static class OneSignal
    {
        public static string? AppId { get; private set; }

        public static IUserManager User { get; } = new UserManager();
        public static NotificationsManager Notifications { get; } = new();

        public static void Initialize(string appId)
        {
            AppId = appId;
            Console.WriteLine("[onesignal] initialized");
        }

        /// <summary>
        /// In this stub Login only writes to the console and ignores the token; the real
        /// OneSignal.Login ties the device's user to the external id.
        /// </summary>
        public static void Login(string externalId, string? jwtBearerToken = null)
        {
            Console.WriteLine($"[onesignal] logged in as {externalId}");
        }

        private class UserManager : IUserManager
        {
            public IPushSubscription PushSubscription { get; } = new Push();
        }

        private class Push : IPushSubscription
        {
            public bool OptedIn { get; private set; }

            public void OptIn() => OptedIn = true;

            public void OptOut() => OptedIn = false;
        }
    }
}

namespace OneSignalSDK.DotNet.Core.User
{
    public interface IUserManager
    {
        Subscriptions.IPushSubscription PushSubscription { get; }
    }
}

namespace OneSignalSDK.DotNet.Core.User.Subscriptions
{
    public interface IPushSubscription
    {
        bool OptedIn { get; }
        void OptIn();
        void OptOut();
    }
}

namespace OneSignalSDK.DotNet.Core.Notifications
{
    public interface INotificationsManager
    {
        event EventHandler<NotificationClickedEventArgs> Clicked;
    }

    public interface INotification
    {
        IDictionary<string, object> AdditionalData { get; }
    }

    public class NotificationClickedEventArgs(INotification notification) : EventArgs
    {
        public INotification Notification { get; } = notification;
    }

    public class NotificationsManager : INotificationsManager
    {
        public event EventHandler<NotificationClickedEventArgs>? Clicked;

        /// <summary>The user taps a push notification carrying this additional data.</summary>
        public void Click(IDictionary<string, object> additionalData) =>
            Clicked?.Invoke(this, new NotificationClickedEventArgs(new Notification(additionalData)));

        /// <summary>The app's process ends: its handlers go.</summary>
        public void DetachHandlers() => Clicked = null;

        private record Notification(IDictionary<string, object> AdditionalData) : INotification;
    }
}
