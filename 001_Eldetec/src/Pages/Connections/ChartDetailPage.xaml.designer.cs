using FFImageLoading.Maui;
using Eldetec.Effects;
using Eldetec.Pages.Connections.Selectors;
using Eldetec.Resources.Strings;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace Eldetec.Pages.Connections
{
    public partial class ChartDetailPage : BaseContentPage
    {
        private ChartDetailPage @this;
        private BoxView foregroundView;
        private Grid NavigationBar;
        private CarouselView carouselView;
        private Grid footerView;

        private void InitializeComponent()
        {
            var chartSelector = new ChartSelector();

            @this = this;

            Resources = new ResourceDictionary();
            Resources.Add("ChartSelector", chartSelector);
            Shell.SetPresentationMode(this, PresentationMode.ModalAnimated);

            Background = new LinearGradientBrush
            {
                StartPoint = new Point(0, 0),
                EndPoint = new Point(0, 1),
                GradientStops =
                {
                    new GradientStop(GetResource<Color>("Blue100"), 0f),
                    new GradientStop(GetResource<Color>("Cream100"), 0.6f),
                    new GradientStop(GetResource<Color>("Cream200"), 0.9f)
                }
            };

            var rootGrid = new Grid
            {
                RowSpacing = 0,
                ColumnSpacing = 0,
                IgnoreSafeArea = true
            };
            rootGrid.SetValue(SafeAreaEffect.HasSafeAreaProperty, true);
            rootGrid.SetValue(SafeAreaEffect.ApplyInsetsProperty, false);
            rootGrid.SetBinding(SafeAreaEffect.SafeAreaInsetsProperty, new Binding("SafeAreaInsets", source: this));
            rootGrid.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
            rootGrid.RowDefinitions.Add(new RowDefinition(GridLength.Star));
            var footerRow = new RowDefinition();
            footerRow.SetBinding(RowDefinition.HeightProperty, new Binding("FooterHeight", source: this));
            rootGrid.RowDefinitions.Add(footerRow);

            // Overlay used for transitions
            foregroundView = new BoxView
            {
                Opacity = 0,
                IsVisible = false,
                Background = new LinearGradientBrush
                {
                    StartPoint = new Point(0, 0),
                    EndPoint = new Point(0, 1),
                    GradientStops =
                    {
                        new GradientStop(GetResource<Color>("Chartreuse300"), 0f),
                        new GradientStop(GetResource<Color>("Cream200"), 0.85f)
                    }
                }
            };
            Grid.SetRow(foregroundView, 0);
            Grid.SetRowSpan(foregroundView, 3);
            rootGrid.Children.Add(foregroundView);

            var noiseImage = new Image
            {
                Aspect = Aspect.AspectFill,
                Source = "bg_noise_texture"
            };
            Grid.SetRow(noiseImage, 0);
            Grid.SetRowSpan(noiseImage, 3);
            rootGrid.Children.Add(noiseImage);

            // Navigation bar
            NavigationBar = new Grid
            {
                RowSpacing = 0,
                Padding = new Thickness(16, 0),
                ColumnSpacing = 0,
                HeightRequest = 44,
                IgnoreSafeArea = true,
                ColumnDefinitions =
                {
                    new ColumnDefinition(new GridLength(30)),
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(new GridLength(30))
                }
            };
            Grid.SetRow(NavigationBar, 0);

            var titleStack = new StackLayout
            {
                Spacing = 4,
                IgnoreSafeArea = true,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            Grid.SetColumn(titleStack, 1);

            var planetImage = new SvgCachedImage
            {
                WidthRequest = 16,
                HeightRequest = 16,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            planetImage.SetBinding(CachedImage.SourceProperty, "PlanetImage");
            planetImage.SetBinding(VisualElement.IsVisibleProperty, new Binding("Position", converter: GetResource<IValueConverter>("IntToBoolConverter")));
            planetImage.SetBinding(CachedImage.TransformationsProperty, new Binding(".", source: GetResource<Color>("Black900"), converter: GetResource<IValueConverter>("ColorSvgConverter")));
            titleStack.Children.Add(planetImage);

            var titleLabel = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                TextTransform = TextTransform.Uppercase,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = GetResource<Color>("Black900")
            };
            titleLabel.SetBinding(Label.TextProperty, "Title");
            titleStack.Children.Add(titleLabel);
            NavigationBar.Children.Add(titleStack);

            var closeButtonFrame = new Frame
            {
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                HasShadow = false,
                CornerRadius = 15f,
                WidthRequest = 30,
                HeightRequest = 30,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
                BorderColor = GetResource<Color>("Transparent"),
                BackgroundColor = GetResource<Color>("Black_4")
            };
            Grid.SetColumn(closeButtonFrame, 2);
            var closeTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            closeTap.SetBinding(TapGestureRecognizer.CommandProperty, "BackCommand");
            closeButtonFrame.GestureRecognizers.Add(closeTap);
            closeButtonFrame.Content = new Image
            {
                WidthRequest = 20,
                HeightRequest = 20,
                Aspect = Aspect.AspectFit,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Source = new FontImageSource
                {
                    Size = 20,
                    Color = GetResource<Color>("Black_60"),
                    Glyph = "×",
                    FontFamily = "FontAwesomeSolid"
                }
            };
            NavigationBar.Children.Add(closeButtonFrame);
            rootGrid.Children.Add(NavigationBar);

            // Chart pages
            carouselView = new CarouselView
            {
                Loop = false,
                PeekAreaInsets = new Thickness(0),
                IsBounceEnabled = false,
                IsScrollAnimated = true
            };
            Grid.SetRow(carouselView, 1);
            carouselView.SetBinding(ItemsView.ItemsSourceProperty, "Items");
            carouselView.PositionChanged += PositionChanged;
            carouselView.SetBinding(CarouselView.IsSwipeEnabledProperty, "IsSwipeable");
            carouselView.ItemTemplate = chartSelector;
            carouselView.SetBinding(CarouselView.PositionProperty, new Binding("Position", BindingMode.OneWayToSource));
            carouselView.ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Horizontal)
            {
                ItemSpacing = 0,
                SnapPointsAlignment = SnapPointsAlignment.End,
                SnapPointsType = SnapPointsType.Mandatory
            };
            var notSwipeableTrigger = new DataTrigger(typeof(CarouselView))
            {
                Binding = new Binding("IsSwipeable"),
                Value = "False"
            };
            notSwipeableTrigger.Setters.Add(new Setter { Property = Grid.RowSpanProperty, Value = 2 });
            carouselView.Triggers.Add(notSwipeableTrigger);
            rootGrid.Children.Add(carouselView);

            // Both users' signs
            var usersGrid = new Grid
            {
                RowSpacing = 4,
                Margin = new Thickness(0, 0, 0, 16),
                Padding = new Thickness(16, 0),
                HeightRequest = 52,
                ColumnSpacing = 12,
                VerticalOptions = LayoutOptions.End,
                RowDefinitions =
                {
                    new RowDefinition(new GridLength(18)),
                    new RowDefinition(new GridLength(30))
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition(GridLength.Auto),
                    new ColumnDefinition(GridLength.Auto)
                }
            };
            Grid.SetRow(usersGrid, 1);
            usersGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("Position", converter: GetResource<IValueConverter>("IntToBoolConverter")));

            var user1TitleLabel = new Label
            {
                FontSize = 11,
                TextTransform = TextTransform.Uppercase,
                Text = Strings.You_,
                TextColor = GetResource<Color>("Chartreuse800"),
                FontFamily = "LatoMediumItalic"
            };
            Grid.SetRow(user1TitleLabel, 0);
            Grid.SetColumn(user1TitleLabel, 0);
            usersGrid.Children.Add(user1TitleLabel);

            var user1PlanetFrame = new Frame
            {
                Padding = new Thickness(0),
                HasShadow = false,
                CornerRadius = 15f,
                HeightRequest = 30,
                IsClippedToBounds = true,
                HorizontalOptions = LayoutOptions.Start,
                BorderColor = GetResource<Color>("Gray500"),
                BackgroundColor = GetResource<Color>("Cream100")
            };
            Grid.SetRow(user1PlanetFrame, 1);
            Grid.SetColumn(user1PlanetFrame, 0);

            var user1PlanetStack = new StackLayout
            {
                Spacing = 4,
                Margin = new Thickness(8, 0),
                IgnoreSafeArea = true,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Start
            };

            var user1ZodiacImage = new SvgCachedImage
            {
                WidthRequest = 14,
                HeightRequest = 14,
                Aspect = Aspect.AspectFit,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start
            };
            user1ZodiacImage.SetBinding(CachedImage.SourceProperty, "PrimaryZodiacImage");
            user1ZodiacImage.SetBinding(CachedImage.TransformationsProperty, new Binding(".", source: GetResource<Color>("Black900"), converter: GetResource<IValueConverter>("ColorSvgConverter")));
            user1PlanetStack.Children.Add(user1ZodiacImage);

            var user1PlanetLabel = new Label
            {
                MaxLines = 1,
                FontSize = 15,
                HorizontalOptions = LayoutOptions.Start,
                VerticalTextAlignment = TextAlignment.Center,
                LineBreakMode = LineBreakMode.TailTruncation,
                TextColor = GetResource<Color>("Black900")
            };
            var user1ZodiacSpan = new Span { FontFamily = "LatoMedium" };
            user1ZodiacSpan.SetBinding(Span.TextProperty, "PrimaryZodiac");
            var user1PlanetSpan = new Span { FontFamily = "LatoMedium" };
            user1PlanetSpan.SetBinding(Span.TextProperty, new Binding("Planet", stringFormat: " {0}"));
            user1PlanetLabel.FormattedText = new FormattedString { Spans = { user1ZodiacSpan, user1PlanetSpan } };
            user1PlanetStack.Children.Add(user1PlanetLabel);
            user1PlanetFrame.Content = user1PlanetStack;
            usersGrid.Children.Add(user1PlanetFrame);

            var user2TitleLabel = new Label
            {
                FontSize = 11,
                TextTransform = TextTransform.Uppercase,
                TextColor = GetResource<Color>("Chartreuse800"),
                FontFamily = "LatoMediumItalic"
            };
            Grid.SetRow(user2TitleLabel, 0);
            Grid.SetColumn(user2TitleLabel, 1);
            user2TitleLabel.SetBinding(Label.TextProperty, new Binding("SecondaryUser", stringFormat: "{0}:"));
            usersGrid.Children.Add(user2TitleLabel);

            var user2PlanetFrame = new Frame
            {
                Padding = new Thickness(0),
                HasShadow = false,
                CornerRadius = 15f,
                HeightRequest = 30,
                HorizontalOptions = LayoutOptions.Start,
                BorderColor = GetResource<Color>("Gray500"),
                BackgroundColor = GetResource<Color>("Cream100")
            };
            Grid.SetRow(user2PlanetFrame, 1);
            Grid.SetColumn(user2PlanetFrame, 1);

            var user2PlanetStack = new StackLayout
            {
                Spacing = 4,
                Margin = new Thickness(8, 0),
                IgnoreSafeArea = true,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Start
            };

            var user2ZodiacImage = new SvgCachedImage
            {
                WidthRequest = 14,
                HeightRequest = 14,
                Aspect = Aspect.AspectFit,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start
            };
            user2ZodiacImage.SetBinding(CachedImage.SourceProperty, "SecondaryZodiacImage");
            user2ZodiacImage.SetBinding(CachedImage.TransformationsProperty, new Binding(".", source: GetResource<Color>("Black900"), converter: GetResource<IValueConverter>("ColorSvgConverter")));
            user2PlanetStack.Children.Add(user2ZodiacImage);

            var user2PlanetLabel = new Label
            {
                MaxLines = 1,
                FontSize = 15,
                HorizontalOptions = LayoutOptions.Start,
                VerticalTextAlignment = TextAlignment.Center,
                LineBreakMode = LineBreakMode.TailTruncation,
                TextColor = GetResource<Color>("Black900")
            };
            var user2ZodiacSpan = new Span { FontFamily = "LatoMedium" };
            user2ZodiacSpan.SetBinding(Span.TextProperty, "SecondaryZodiac");
            var user2PlanetSpan = new Span { FontFamily = "LatoMedium" };
            user2PlanetSpan.SetBinding(Span.TextProperty, new Binding("Planet", stringFormat: " {0}"));
            user2PlanetLabel.FormattedText = new FormattedString { Spans = { user2ZodiacSpan, user2PlanetSpan } };
            user2PlanetStack.Children.Add(user2PlanetLabel);
            user2PlanetFrame.Content = user2PlanetStack;
            usersGrid.Children.Add(user2PlanetFrame);
            rootGrid.Children.Add(usersGrid);

            // Footer with paging
            footerView = new Grid
            {
                RowSpacing = 0,
                ColumnSpacing = 0,
                IgnoreSafeArea = true,
                RowDefinitions =
                {
                    new RowDefinition(new GridLength(52))
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition(new GridLength(16)),
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(GridLength.Auto),
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(new GridLength(16))
                }
            };
            Grid.SetRow(footerView, 2);
            footerView.SetBinding(VisualElement.IsVisibleProperty, "IsSwipeable");
            footerView.BackgroundColor = GetResource<Color>("Cream200");

            var previousButton = new StackLayout
            {
                Spacing = 4,
                IgnoreSafeArea = true,
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start
            };
            Grid.SetColumn(previousButton, 1);
            previousButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("Position", converter: GetResource<IValueConverter>("IntToBoolConverter")));
            var previousTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            previousTap.SetBinding(TapGestureRecognizer.CommandProperty, "ChangePositionCommand");
            previousTap.CommandParameter = Strings.Back;
            previousButton.GestureRecognizers.Add(previousTap);

            var previousButtonImage = new Image
            {
                WidthRequest = 30,
                HeightRequest = 16,
                Aspect = Aspect.AspectFill,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start,
                Source = new FontImageSource
                {
                    Size = 16,
                    Color = GetResource<Color>("Burgundy900"),
                    Glyph = "\uF177",
                    FontFamily = "FontAwesomeThin"
                }
            };
            previousButton.Children.Add(previousButtonImage);

            var previousButtonLabel = new Label
            {
                FontSize = 13,
                TextTransform = TextTransform.Uppercase,
                Text = Strings.Back,
                TextColor = GetResource<Color>("Burgundy900"),
                FontFamily = "LatoBoldItalic"
            };
            previousButton.Children.Add(previousButtonLabel);
            footerView.Children.Add(previousButton);

            var pageIndexLabel = new Label
            {
                FontSize = 14,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = GetResource<Color>("Burgundy900")
            };
            Grid.SetColumn(pageIndexLabel, 2);
            var indexSpan = new Span { FontFamily = "LatoBoldItalic" };
            indexSpan.SetBinding(Span.TextProperty, new Binding("Index", stringFormat: "{0:00}"));
            var pagesSpan = new Span { FontFamily = "LatoBoldItalic" };
            pagesSpan.SetBinding(Span.TextProperty, new Binding("Pages", stringFormat: "/{0:00}"));
            pageIndexLabel.FormattedText = new FormattedString { Spans = { indexSpan, pagesSpan } };
            footerView.Children.Add(pageIndexLabel);

            var nextButton = new StackLayout
            {
                Spacing = 4,
                IgnoreSafeArea = true,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
                Orientation = StackOrientation.Horizontal
            };
            Grid.SetColumn(nextButton, 3);
            nextButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsLastPosition", converter: GetResource<IValueConverter>("InvertedBoolConverter")));
            var nextTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            nextTap.SetBinding(TapGestureRecognizer.CommandProperty, "ChangePositionCommand");
            nextTap.CommandParameter = Strings.Next;
            nextButton.GestureRecognizers.Add(nextTap);

            var nextButtonLabel = new Label
            {
                FontSize = 13,
                HorizontalOptions = LayoutOptions.End,
                TextTransform = TextTransform.Uppercase,
                Text = Strings.Next,
                TextColor = GetResource<Color>("Burgundy900"),
                FontFamily = "LatoBoldItalic"
            };
            var compareTrigger = new DataTrigger(typeof(Label))
            {
                Binding = new Binding("Position"),
                Value = "0"
            };
            compareTrigger.Setters.Add(new Setter { Property = Label.TextProperty, Value = Strings.Compare });
            nextButtonLabel.Triggers.Add(compareTrigger);
            nextButton.Children.Add(nextButtonLabel);

            var nextButtonImage = new Image
            {
                WidthRequest = 30,
                HeightRequest = 16,
                Aspect = Aspect.AspectFill,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
                Source = new FontImageSource
                {
                    Size = 16,
                    Color = GetResource<Color>("Burgundy900"),
                    Glyph = "\uF178",
                    FontFamily = "FontAwesomeThin"
                }
            };
            nextButton.Children.Add(nextButtonImage);
            footerView.Children.Add(nextButton);
            rootGrid.Children.Add(footerView);

            var footerSeparator = new BoxView
            {
                HeightRequest = 1,
                VerticalOptions = LayoutOptions.Start
            };
            Grid.SetRow(footerSeparator, 2);
            footerSeparator.SetBinding(VisualElement.IsVisibleProperty, "IsSwipeable");
            footerSeparator.Color = GetResource<Color>("Burgundy800");
            rootGrid.Children.Add(footerSeparator);

            Content = rootGrid;
        }

        T GetResource<T>(string key)
        {
            if (Resources.TryGetValue(key, out var value) || (Application.Current?.Resources.TryGetValue(key, out value) ?? false))
                return (T)value;
            return default;
        }
    }
}
