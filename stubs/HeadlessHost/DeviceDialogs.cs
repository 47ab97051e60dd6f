// Stands in for the Android platform's alert dialogs and action sheets behind MAUI's
// Page.DisplayAlert / DisplayActionSheet: the window's services answer MAUI's dialog keys, and each
// dialog is answered as the Acr.UserDialogs stand-in's prompts are, by UserDialogs.Responder.
using Acr.UserDialogs;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls.Internals;

namespace HeadlessHost;

sealed class DeviceDialogs(IServiceProvider app) : IKeyedServiceProvider
{
    public object GetService(Type serviceType) => app.GetService(serviceType);

    public object GetKeyedService(Type serviceType, object serviceKey) => serviceKey switch
    {
        "Microsoft.Maui.Controls.DisplayAlert" => (Func<Page, AlertArguments, Task<bool>>)Alert,
        "Microsoft.Maui.Controls.DisplayActionSheet" => (Func<Page, ActionSheetArguments, Task<string>>)ActionSheet,
        _ => (app as IKeyedServiceProvider)?.GetKeyedService(serviceType, serviceKey)
    };

    public object GetRequiredKeyedService(Type serviceType, object serviceKey) =>
        GetKeyedService(serviceType, serviceKey) ?? throw new InvalidOperationException($"No service for {serviceType} keyed {serviceKey}.");

    static Task<bool> Alert(Page page, AlertArguments args)
    {
        var buttons = new[] { args.Accept, args.Cancel }.OfType<string>().ToList();
        // Nothing is drawn. A dialog with one button is asked as Alert and one with two as
        // Confirm, and the responder's answer stands for the button the user taps.
        var answer = Ask(new DialogPrompt(args.Accept == null ? "Alert" : "Confirm", args.Title, args.Message, buttons));
        return Task.FromResult(args.Accept != null && answer == args.Accept);
    }

    static Task<string> ActionSheet(Page page, ActionSheetArguments args)
    {
        var buttons = args.Buttons.Append(args.Destruction).Append(args.Cancel).OfType<string>().ToList();
        return Task.FromResult(Ask(new DialogPrompt("ActionSheet", args.Title, null, buttons)) ?? args.Cancel);
    }

    static string Ask(DialogPrompt prompt)
    {
        var answer = UserDialogs.Responder(prompt);
        Console.WriteLine($"[dialog] {prompt.Kind} '{prompt.Title}' {prompt.Message} [{string.Join(" | ", prompt.Buttons)}] -> {answer}");
        return answer;
    }
}
