// Stand-in for Plugin.LocalNotification's UseLocalNotification builder extension and its
// ILocalNotificationBuilder / IAndroidLocalNotificationBuilder.
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Hosting;
using Plugin.LocalNotification.AndroidOption;

namespace Plugin.LocalNotification;

public interface ILocalNotificationBuilder
{
    ILocalNotificationBuilder AddCategory(NotificationCategory category);
    ILocalNotificationBuilder AddAndroid(Action<IAndroidLocalNotificationBuilder> android);
}

public interface IAndroidLocalNotificationBuilder
{
    IAndroidLocalNotificationBuilder AddChannel(NotificationChannelRequest channelRequest);
}

public static class LocalNotificationExtensions
{
    /// <summary>
    /// Unlike the plugin, this hooks no platform lifecycle events; it only fills the shared center
    /// and registers it as INotificationService.
    /// </summary>
    public static MauiAppBuilder UseLocalNotification(this MauiAppBuilder builder, Action<ILocalNotificationBuilder>? configureDelegate = null)
    {
        var center = LocalNotificationCenter.Current;
        center.Categories.Clear();
        center.Channels.Clear();
        configureDelegate?.Invoke(new Builder(center));
        builder.Services.AddSingleton<INotificationService>(center);
        return builder;
    }

    private class Builder(NotificationCenter center) : ILocalNotificationBuilder, IAndroidLocalNotificationBuilder
    {
        public ILocalNotificationBuilder AddCategory(NotificationCategory category)
        {
            center.Categories.Add(category);
            return this;
        }

        public ILocalNotificationBuilder AddAndroid(Action<IAndroidLocalNotificationBuilder> android)
        {
            android(this);
            return this;
        }

        public IAndroidLocalNotificationBuilder AddChannel(NotificationChannelRequest channelRequest)
        {
            center.Channels.Add(channelRequest);
            return this;
        }
    }
}
