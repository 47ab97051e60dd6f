/*
 * Declares the paywall page's private fields for its named XAML elements, plus a static factory
 * that builds the item template for subscription cells.
 */
namespace Eldetec.Pages.Subscriptions;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class SubscriptionPaywallPage : BaseContentPage
{
    #region XAML members

#pragma warning disable
    /// <summary>
    /// None of these fields has an initializer, so each one holds null until it is assigned, and
    /// reading it before then yields null.
    /// </summary>
    private global::Microsoft.Maui.Controls.ContentPage paywall;
    private global::Microsoft.Maui.Controls.Grid titleContainer;
    private global::Microsoft.Maui.Controls.Label titleLabel;
    /// <summary>
    /// Typed as the base View, so any kind of view fits here, but members of a subclass need a
    /// cast.
    /// </summary>
    private global::Microsoft.Maui.Controls.View segment;
    private global::Microsoft.Maui.Controls.CollectionView optionsCollectionView;
    private global::Microsoft.Maui.Controls.Button restoreButton;
    private global::Microsoft.Maui.Controls.StackLayout savePercentageContainer;
    private global::Microsoft.Maui.Controls.Label savePercentageLabel;
    private global::Microsoft.Maui.Controls.Label welcomeLabel;
    private global::Microsoft.Maui.Controls.Label subscriptionIncludesApplicationLabel;
    private global::Microsoft.Maui.Controls.Label unlimitedCoursesLabel;
    private global::Microsoft.Maui.Controls.Label proAnalyticsLabel;
    private global::Microsoft.Maui.Controls.Label studyIndefinitelyLabel;
    private global::Microsoft.Maui.Controls.Label singleCourseUnlockLabel;
    private global::Microsoft.Maui.Controls.Label justForU;
    private global::Microsoft.Maui.Controls.Label customPlanLabel;
    private global::Microsoft.Maui.Controls.Label customizeTotalWordsLabel;
    /// <summary>
    /// This is a StackLayout, not a Button, so it has no Clicked event and needs a gesture
    /// recognizer to react to taps.
    /// </summary>
    private global::Microsoft.Maui.Controls.StackLayout purchaseButton;
    private global::Microsoft.Maui.Controls.Label purchaseButtonLabel;
    private global::Microsoft.Maui.Controls.StackLayout purchaseButtonPointsContainer;
    private global::Eldetec.Pages.Subscriptions.Cells.SubscriptionCell SubscriptionCell;
    private global::Microsoft.Maui.Controls.Label privacyTermsLabel;
    private global::Microsoft.Maui.Controls.Label privacyPolicy;
    private global::Microsoft.Maui.Controls.Label cancelAnytimeLabel;
#pragma warning restore
    #endregion

    /// <summary>
    /// The method is static and reads no instance state, and each call returns a new DataTemplate.
    /// </summary>
    private static global::Microsoft.Maui.Controls.DataTemplate CreateSubscriptionCellTemplate()
    {
        // The lambda runs each time the template is inflated, so every item gets its own new cell.
        // The fully qualified name makes the constructor call refer to the cell type, not the
        // field that shares its name.
        return new global::Microsoft.Maui.Controls.DataTemplate(() => new global::Eldetec.Pages.Subscriptions.Cells.SubscriptionCell());
    }
}
