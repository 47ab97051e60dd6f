/*
 * Builds the subscription paywall page in code: a background image sits under a grid holding a
 * close button, a title, a feature carousel with its indicator, a plan carousel, a purchase
 * button, and redeem and restore links. Each of these is wired to the view model by property
 * bindings.
 */
namespace Eldetec.Pages.Subscriptions
{
    using System.Collections.Generic;
    using Microsoft.Maui;
    using Microsoft.Maui.Controls;
    using Microsoft.Maui.Controls.Internals;
    using Microsoft.Maui.Controls.Shapes;
    using Microsoft.Maui.Graphics;
    using Microsoft.Maui.Layouts;
    using Eldetec.Effects;
    using Eldetec.Utilities.Extensions;
    using Eldetec.Pages.Subscriptions.Selectors;
    using Eldetec.ViewModels.Subscriptions;

    public partial class SubscriptionPaywallPage : BaseContentPage
    {
        private SubscriptionPaywallPage @this;
        private Image image;
        private Grid container;
        private IndicatorView indicatorView;
        private CarouselView carouselView;

        public SubscriptionPaywallPage()
        {
            InitializeComponent();
            // Runs after InitializeComponent, so every binding already exists when the context is
            // set.
            this.SetBindingContext<SubscriptionPaywallViewModel>();
        }

        /// <summary>
        /// These attributes tell nullable analysis that the five named fields are all assigned
        /// here, which is why the constructor needs no null checks.
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.MemberNotNull(nameof(@this))]
        [global::System.Diagnostics.CodeAnalysis.MemberNotNull(nameof(image))]
        [global::System.Diagnostics.CodeAnalysis.MemberNotNull(nameof(container))]
        [global::System.Diagnostics.CodeAnalysis.MemberNotNull(nameof(indicatorView))]
        [global::System.Diagnostics.CodeAnalysis.MemberNotNull(nameof(carouselView))]
        private void InitializeComponent()
        {
            var layout = new AbsoluteLayout();
            var pageImage = new Image();
            var pageContainer = new Grid();
            var pageIndicatorView = new IndicatorView();
            var pageCarouselView = new CarouselView();

            INameScope nameScope = NameScope.GetNameScope(this) ?? new NameScope();
            NameScope.SetNameScope(this, nameScope);
            nameScope.RegisterName("this", this);
            if (StyleId is null) StyleId = "this";
            nameScope.RegisterName("image", pageImage);
            if (pageImage.StyleId is null) pageImage.StyleId = "image";
            nameScope.RegisterName("container", pageContainer);
            if (pageContainer.StyleId is null) pageContainer.StyleId = "container";
            nameScope.RegisterName("indicatorView", pageIndicatorView);
            if (pageIndicatorView.StyleId is null) pageIndicatorView.StyleId = "indicatorView";
            nameScope.RegisterName("carouselView", pageCarouselView);
            if (pageCarouselView.StyleId is null) pageCarouselView.StyleId = "carouselView";

            @this = this;
            image = pageImage;
            container = pageContainer;
            indicatorView = pageIndicatorView;
            carouselView = pageCarouselView;

            Resources = new ResourceDictionary();
            Resources.Add("SubscriptionTypeSelector", new SubscriptionTypeSelector());

            var commonStates = new VisualStateGroup { Name = "CommonStates" };
            var normalState = new VisualState { Name = "Normal" };
            normalState.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = FindStaticResource("Transparent") });
            commonStates.States.Add(normalState);
            var selectedState = new VisualState { Name = "Selected" };
            selectedState.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = FindStaticResource("Burgundy300") });
            commonStates.States.Add(selectedState);
            var indicatorBorderStyle = new Style(typeof(Border));
            indicatorBorderStyle.Setters.Add(new Setter { Property = VisualStateManager.VisualStateGroupsProperty, Value = new VisualStateGroupList { commonStates } });
            Resources.Add("IndicatorBorderStyle", indicatorBorderStyle);

            BackgroundColor = (Color)FindStaticResource("FloralWhite");

            layout.IgnoreSafeArea = true;
            layout.SetValue(SafeAreaEffect.HasSafeAreaProperty, true);
            layout.SetValue(SafeAreaEffect.ApplyInsetsProperty, false);
            layout.SetBinding(SafeAreaEffect.SafeAreaInsetsProperty, new Binding("SafeAreaInsets", source: this));

            pageImage.Aspect = Aspect.Fill;
            pageImage.VerticalOptions = LayoutOptions.Start;
            pageImage.MinimumHeightRequest = 83;
            AbsoluteLayout.SetLayoutBounds(pageImage, new Rect(0, 0, 1, -1));
            AbsoluteLayout.SetLayoutFlags(pageImage, AbsoluteLayoutFlags.WidthProportional);
            pageImage.Source = "bg_paywall";
            layout.Children.Add(pageImage);

            pageContainer.RowSpacing = 0.0;
            pageContainer.Padding = new Thickness(0, 12);
            AbsoluteLayout.SetLayoutFlags(pageContainer, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(pageContainer, new Rect(0, 0, 1, 1));
            pageContainer.RowDefinitions = new RowDefinitionCollection
            {
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Star),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(new GridLength(178)),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
            };

            var closeFrame = new Frame();
            Grid.SetRow(closeFrame, 0);
            closeFrame.Padding = new Thickness(0.0);
            closeFrame.HasShadow = false;
            closeFrame.CornerRadius = 15;
            closeFrame.Margin = new Thickness(0, 0, 12, 0);
            closeFrame.VerticalOptions = LayoutOptions.Start;
            closeFrame.HorizontalOptions = LayoutOptions.End;
            closeFrame.IsClippedToBounds = true;
            closeFrame.BorderColor = (Color)FindStaticResource("Nero");

            var closeButton = new Button();
            closeButton.Margin = new Thickness(0.0);
            closeButton.Padding = new Thickness(0.0);
            closeButton.FontSize = 20.0;
            closeButton.CornerRadius = 15;
            closeButton.WidthRequest = 30.0;
            closeButton.HeightRequest = 30.0;
            closeButton.VerticalOptions = LayoutOptions.Center;
            closeButton.HorizontalOptions = LayoutOptions.Center;
            closeButton.SetBinding(Button.CommandProperty, nameof(SubscriptionPaywallViewModel.BackCommand));
            closeButton.TextColor = (Color)FindStaticResource("Nero");
            closeButton.Text = "×";
            closeButton.BackgroundColor = (Color)FindStaticResource("FloralWhite");
            closeButton.FontFamily = "FontAwesomeRegular";
            closeFrame.Content = closeButton;
            pageContainer.Children.Add(closeFrame);

            var titleLabel = new Label();
            Grid.SetRow(titleLabel, 1);
            titleLabel.Margin = new Thickness(16, 0);
            titleLabel.FontSize = 24.0;
            titleLabel.MaxLines = 2;
            titleLabel.VerticalOptions = LayoutOptions.Start;
            titleLabel.HorizontalOptions = LayoutOptions.Center;
            titleLabel.TextColor = (Color)FindStaticResource("Nero");
            titleLabel.Text = global::Eldetec.Resources.Strings.Strings.Unlock_ELDETEC_All_Access;
            titleLabel.FontFamily = "LatoItalic";
            pageContainer.Children.Add(titleLabel);

            var featureCarousel = new CarouselView();
            Grid.SetRow(featureCarousel, 2);
            featureCarousel.Loop = false;
            featureCarousel.PeekAreaInsets = new Thickness(0.0);
            featureCarousel.SetBinding(ItemsView.ItemsSourceProperty, nameof(SubscriptionPaywallViewModel.Items));
            featureCarousel.IndicatorView = pageIndicatorView;
            featureCarousel.VerticalOptions = LayoutOptions.FillAndExpand;
            featureCarousel.ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Horizontal)
            {
                ItemSpacing = 0.0,
                SnapPointsAlignment = SnapPointsAlignment.Center,
                SnapPointsType = SnapPointsType.MandatorySingle,
            };
            featureCarousel.ItemTemplate = CreateSubscriptionCellTemplate();
            pageContainer.Children.Add(featureCarousel);

            Grid.SetRow(pageIndicatorView, 3);
            pageIndicatorView.Margin = new Thickness(0, 8);
            pageIndicatorView.VerticalOptions = LayoutOptions.Center;
            pageIndicatorView.HorizontalOptions = LayoutOptions.Center;
            pageIndicatorView.IndicatorColor = (Color)FindStaticResource("Transparent");
            pageIndicatorView.SelectedIndicatorColor = (Color)FindStaticResource("Transparent");
            var indicatorTemplate = new DataTemplate();
            indicatorTemplate.LoadTemplate = new IndicatorDotTemplate { parentValues = new object[] { this } }.LoadDataTemplate;
            pageIndicatorView.IndicatorTemplate = indicatorTemplate;
            pageContainer.Children.Add(pageIndicatorView);

            Grid.SetRow(pageCarouselView, 4);
            pageCarouselView.Loop = false;
            pageCarouselView.HeightRequest = 178;
            pageCarouselView.PeekAreaInsets = new Thickness(32, 0);
            pageCarouselView.SetBinding(ItemsView.ItemsSourceProperty, nameof(SubscriptionPaywallViewModel.Subscriptions));
            pageCarouselView.SetBinding(CarouselView.CurrentItemProperty, nameof(SubscriptionPaywallViewModel.CurrentSubscription));
            pageCarouselView.ItemTemplate = (DataTemplate)FindStaticResource("SubscriptionTypeSelector");
            pageCarouselView.ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Horizontal)
            {
                ItemSpacing = 12.0,
                SnapPointsAlignment = SnapPointsAlignment.Center,
                SnapPointsType = SnapPointsType.Mandatory,
            };
            pageContainer.Children.Add(pageCarouselView);

            var purchaseBorder = new Border();
            Grid.SetRow(purchaseBorder, 5);
            purchaseBorder.Padding = new Thickness(0.0);
            purchaseBorder.StrokeThickness = 1.0;
            purchaseBorder.Margin = new Thickness(16, 12, 16, 0);
            purchaseBorder.HeightRequest = 48;
            purchaseBorder.Stroke = (Color)FindStaticResource("Nero");
            purchaseBorder.StrokeShape = new RoundRectangle
            {
                CornerRadius = new CornerRadius(24.0),
                StrokeThickness = 0.0,
            };
            var purchaseTap = new TapGestureRecognizer();
            purchaseTap.NumberOfTapsRequired = 1;
            purchaseTap.SetBinding(TapGestureRecognizer.CommandProperty, nameof(SubscriptionPaywallViewModel.PurchaseSubscriptionCommand));
            purchaseBorder.GestureRecognizers.Add(purchaseTap);
            purchaseBorder.Background = new LinearGradientBrush
            {
                GradientStops =
                {
                    new GradientStop { Offset = 0.0f, Color = (Color)FindStaticResource("LavenderBlue") },
                    new GradientStop { Offset = 0.35f, Color = (Color)FindStaticResource("Tumbleweed") },
                    new GradientStop { Offset = 0.7f, Color = (Color)FindStaticResource("CarrotOrange") },
                    new GradientStop { Offset = 1.0f, Color = (Color)FindStaticResource("Madang") },
                },
            };

            var purchaseLabel = new Label();
            purchaseLabel.VerticalOptions = LayoutOptions.Center;
            purchaseLabel.HorizontalOptions = LayoutOptions.Center;
            purchaseLabel.TextColor = (Color)FindStaticResource("White");
            purchaseLabel.SetBinding(Label.TextProperty, nameof(SubscriptionPaywallViewModel.SubscriptionButtonText));
            purchaseLabel.FontFamily = "LatoSemiBold";
            purchaseBorder.Content = purchaseLabel;
            pageContainer.Children.Add(purchaseBorder);

            var redeemLabel = new Label();
            Grid.SetRow(redeemLabel, 6);
            redeemLabel.Margin = new Thickness(0, 12, 0, 0);
            redeemLabel.TextTransform = TextTransform.Uppercase;
            redeemLabel.HorizontalOptions = LayoutOptions.Center;
            redeemLabel.TextDecorations = TextDecorations.Underline;
            redeemLabel.TextColor = (Color)FindStaticResource("Gold800");
            redeemLabel.Text = global::Eldetec.Resources.Strings.Strings.Redeem_Code;
            redeemLabel.FontFamily = "LatoBoldItalic";
            var redeemTap = new TapGestureRecognizer();
            redeemTap.NumberOfTapsRequired = 1;
            redeemTap.SetBinding(TapGestureRecognizer.CommandProperty, nameof(SubscriptionPaywallViewModel.RedeemCodeCommand));
            redeemLabel.GestureRecognizers.Add(redeemTap);
            pageContainer.Children.Add(redeemLabel);

            var restoreLabel = new Label();
            Grid.SetRow(restoreLabel, 7);
            restoreLabel.Margin = new Thickness(0, 12, 0, 0);
            restoreLabel.TextTransform = TextTransform.Uppercase;
            restoreLabel.HorizontalOptions = LayoutOptions.Center;
            restoreLabel.TextDecorations = TextDecorations.Underline;
            restoreLabel.TextColor = (Color)FindStaticResource("Gold800");
            restoreLabel.Text = global::Eldetec.Resources.Strings.Strings.Restore_Purchase;
            restoreLabel.FontFamily = "LatoBoldItalic";
            var restoreTap = new TapGestureRecognizer();
            restoreTap.NumberOfTapsRequired = 1;
            restoreTap.SetBinding(TapGestureRecognizer.CommandProperty, nameof(SubscriptionPaywallViewModel.RestoreSubscriptionCommand));
            restoreLabel.GestureRecognizers.Add(restoreTap);
            pageContainer.Children.Add(restoreLabel);

            layout.Children.Add(pageContainer);
            Content = layout;
        }

        /// <summary>
        /// Looks in the page dictionary first, then the application dictionary, and throws if
        /// neither holds the key. The page dictionary is replaced early in InitializeComponent and
        /// holds only two entries, so colour keys resolve from the application.
        /// </summary>
        private object FindStaticResource(string key)
        {
            if (Resources.TryGetValue(key, out var value))
                return value;
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            throw new KeyNotFoundException($"StaticResource not found for key {key}");
        }
    }
}
