/*
 * Shows a contacts list whose rows are built in code rather than in XAML, and moves focus out of
 * the search field whenever the list scrolls. The constructor loads the XAML, calls the extension
 * that sets a ContactsViewModel binding context, and installs a template factory that creates a
 * new ContactRowTemplate for each row it builds. Each row's bindings read properties of its own
 * item for name, photo, zodiac and connection status. Its buttons reach up to the enclosing
 * ContactsViewModel for GiftMode and for the gift, confirm and invite commands. Colours, styles
 * and converters come from FindResource, which searches the page's resources before the
 * application's.
 */
using System.Collections.Generic;
using Eldetec.Resources.Strings;
using Eldetec.Utilities.Enums;
using Eldetec.Utilities.Extensions;
using Eldetec.ViewModels.Connections;
using Eldetec.ViewModels.Connections.Cells;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace Eldetec.Pages.Connections
{
    public partial class ContactsPage
    {
        public ContactsPage()
        {
            // Must run first: it creates the named XAML elements collectionView and searchView
            // that the later lines and the scroll handler use.
            InitializeComponent();
            this.SetBindingContext<ContactsViewModel>();
            // The factory runs once for each row view the list builds, so every row gets its own
            // visual tree. Passing the page in parentValues lets FindResource try the page's
            // resource dictionary before the application's.
            collectionView.ItemTemplate = new DataTemplate(() => new ContactRowTemplate { parentValues = new object[] { this } }.LoadDataTemplate());
        }

        private void CollectionView_Scrolled(object sender, ItemsViewScrolledEventArgs e) => searchView.Unfocus();

        private sealed partial class ContactRowTemplate
        {
            /// <summary>
            /// The objects whose resource dictionaries FindResource searches, in array order,
            /// before falling back to the application; entries that are not VisualElements are
            /// skipped.
            /// </summary>
            internal object[] parentValues;

            /// <summary>
            /// Builds a fresh row tree on each call and returns its root Grid as object, the shape
            /// the DataTemplate factory expects. Every FindResource lookup happens here, at build
            /// time, so a missing key throws while the list is creating rows rather than later.
            /// </summary>
            internal object LoadDataTemplate()
            {
                // Rows of 16, star, star and 16 with a 78 height request leave 46 for the two star
                // rows, 23 each. Columns are a 16 edge, 44 avatar, 12 gap, 14 icon, star text, 12
                // gap, Auto status area and 16 edge. That is 114 fixed width plus whatever the
                // Auto column's content needs, with the remainder going to the text.
                var grid = new Grid
                {
                    Padding = new Thickness(0),
                    RowSpacing = 0,
                    ColumnSpacing = 0,
                    HeightRequest = 78,
                    RowDefinitions =
                    {
                        new RowDefinition(new GridLength(16)),
                        new RowDefinition(GridLength.Star),
                        new RowDefinition(GridLength.Star),
                        new RowDefinition(new GridLength(16))
                    },
                    ColumnDefinitions =
                    {
                        new ColumnDefinition(new GridLength(16)),
                        new ColumnDefinition(new GridLength(44)),
                        new ColumnDefinition(new GridLength(12)),
                        new ColumnDefinition(new GridLength(14)),
                        new ColumnDefinition(GridLength.Star),
                        new ColumnDefinition(new GridLength(12)),
                        new ColumnDefinition(GridLength.Auto),
                        new ColumnDefinition(new GridLength(16))
                    }
                };
                grid.BackgroundColor = (Color)FindResource("Transparent");

                // A corner radius of 22 is half the 44 size, so the frame is a circle, and
                // clipping keeps the photo inside it.
                var avatarFrame = new Frame
                {
                    Margin = new Thickness(0),
                    Padding = new Thickness(0),
                    HasShadow = false,
                    CornerRadius = 22f,
                    WidthRequest = 44,
                    HeightRequest = 44,
                    VerticalOptions = LayoutOptions.Center,
                    IsClippedToBounds = true
                };
                // Rows 1 and 2 together, in the 44-wide column, so the avatar is centred across
                // the two text lines.
                Grid.SetRow(avatarFrame, 1);
                Grid.SetColumn(avatarFrame, 1);
                Grid.SetRowSpan(avatarFrame, 2);
                avatarFrame.BorderColor = (Color)FindResource("Black900");
                avatarFrame.BackgroundColor = (Color)FindResource("Chartreuse100");

                var avatarGrid = new Grid();

                var initialsLabel = new Label
                {
                    FontSize = 20,
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                // Paths such as this resolve against the row's item, not against the page's view
                // model.
                initialsLabel.SetBinding(Label.TextProperty, nameof(ContactCellViewModel.DisplayInitials));
                initialsLabel.TextColor = (Color)FindResource("Black900");
                initialsLabel.FontFamily = "LatoSemiBold";
                // The initials and the photo both take their visibility from HasPhoto; the
                // initials pass it through the converter stored under InvertedBoolConverter.
                initialsLabel.SetBinding(VisualElement.IsVisibleProperty,
                    new Binding(nameof(ContactCellViewModel.HasPhoto), converter: (IValueConverter)FindResource("InvertedBoolConverter")));
                avatarGrid.Children.Add(initialsLabel);

                var photoImage = new Image
                {
                    WidthRequest = 44,
                    HeightRequest = 44,
                    Aspect = Aspect.AspectFill
                };
                photoImage.SetBinding(VisualElement.IsVisibleProperty, nameof(ContactCellViewModel.HasPhoto));
                // The Photo value goes through the converter registered under
                // ByteArrayToImageSourceConverter; this is the source the image uses while the
                // trigger below is not active.
                photoImage.SetBinding(Image.SourceProperty,
                    new Binding(nameof(ContactCellViewModel.Photo), converter: (IValueConverter)FindResource("ByteArrayToImageSourceConverter")));
                // While the converted PhotoUrl matches the trigger's Value, the setter replaces
                // Source with a binding to PhotoUrl. When the condition stops matching, Source
                // goes back to the Photo binding above.
                var photoUrlTrigger = new DataTrigger(typeof(Image))
                {
                    Binding = new Binding("PhotoUrl", converter: (IValueConverter)FindResource("IsStringNotNullOrEmptyConverter")),
                    Value = "True"
                };
                // A Binding used as a setter value is applied as a binding, so the image follows
                // later PhotoUrl changes while the trigger is active.
                photoUrlTrigger.Setters.Add(new Setter
                {
                    Property = Image.SourceProperty,
                    Value = new Binding("PhotoUrl")
                });
                photoImage.Triggers.Add(photoUrlTrigger);
                avatarGrid.Children.Add(photoImage);

                avatarFrame.Content = avatarGrid;
                grid.Children.Add(avatarFrame);

                var nameLabel = new Label
                {
                    FontSize = 18
                };
                Grid.SetRow(nameLabel, 1);
                // Columns 3 and 4 together, so the name starts at the icon column and runs across
                // the stretching text column.
                Grid.SetColumn(nameLabel, 3);
                Grid.SetColumnSpan(nameLabel, 2);
                nameLabel.SetBinding(Label.TextProperty, nameof(ContactCellViewModel.DisplayName));
                nameLabel.VerticalTextAlignment = TextAlignment.Center;
                nameLabel.TextColor = (Color)FindResource("Black900");
                nameLabel.FontFamily = "LatoBold";
                // While HasUser matches "False", the name spans both star rows instead of sitting
                // in the upper one only; it drops back to row 1 when the condition clears.
                var noUserTrigger = new DataTrigger(typeof(Label))
                {
                    Binding = new Binding(nameof(ContactCellViewModel.HasUser)),
                    Value = "False"
                };
                noUserTrigger.Setters.Add(new Setter
                {
                    Property = Grid.RowSpanProperty,
                    Value = 2
                });
                nameLabel.Triggers.Add(noUserTrigger);
                grid.Children.Add(nameLabel);

                var planetImage = new FFImageLoading.Maui.SvgCachedImage
                {
                    WidthRequest = 14,
                    HeightRequest = 14,
                    Aspect = Aspect.AspectFit,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Start
                };
                // Lower line, in the 14-wide column reserved for this icon; it is shown only while
                // HasUser is true.
                Grid.SetRow(planetImage, 2);
                Grid.SetColumn(planetImage, 3);
                planetImage.SetBinding(VisualElement.IsVisibleProperty, nameof(ContactCellViewModel.HasUser));
                planetImage.SetBinding(FFImageLoading.Maui.CachedImage.SourceProperty, nameof(ContactCellViewModel.PlanetImage));
                // The binding source is the Black900 resource itself and the path is the source,
                // so the converter receives that colour value as its input.
                planetImage.SetBinding(FFImageLoading.Maui.CachedImage.TransformationsProperty,
                    new Binding(Binding.SelfPath,
                        converter: (IValueConverter)FindResource("ColorSvgConverter"),
                        source: FindResource("Black900")));
                grid.Children.Add(planetImage);

                var zodiacLabel = new Label
                {
                    FontSize = 14,
                    Margin = new Thickness(4, 0, 0, 0)
                };
                // Same lower line as the icon, in the stretching column; the 4-unit left margin
                // separates the text from the icon.
                Grid.SetRow(zodiacLabel, 2);
                Grid.SetColumn(zodiacLabel, 4);
                zodiacLabel.SetBinding(Label.TextProperty, nameof(ContactCellViewModel.Zodiac));
                zodiacLabel.VerticalTextAlignment = TextAlignment.Center;
                zodiacLabel.TextColor = (Color)FindResource("Gray700");
                zodiacLabel.FontFamily = "LatoLight";
                grid.Children.Add(zodiacLabel);

                var giftButton = new Button
                {
                    Margin = new Thickness(0),
                    FontSize = 14,
                    Padding = new Thickness(16, 0),
                    ContentLayout = new Button.ButtonContentLayout(Button.ButtonContentLayout.ImagePosition.Right, 8),
                    HorizontalOptions = LayoutOptions.End
                };
                // The gift button and the status grid below share column 6, rows 1 and 2. Only
                // their GiftMode bindings separate them: the status grid's goes through the
                // InvertedBoolConverter resource.
                Grid.SetRow(giftButton, 1);
                Grid.SetColumn(giftButton, 6);
                Grid.SetRowSpan(giftButton, 2);
                // The parameter is the row's own item, so the page-level command receives the
                // contact whose button was tapped.
                giftButton.SetBinding(Button.CommandParameterProperty, Binding.SelfPath);
                giftButton.Style = (Style)FindResource("SecondaryButton");
                giftButton.Text = Strings.Send_Gift;
                giftButton.SetBinding(VisualElement.IsVisibleProperty,
                    new Binding("GiftMode", source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(ContactsViewModel))));
                giftButton.SetBinding(Button.CommandProperty,
                    new Binding("GiftCommand", source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(ContactsViewModel))));
                var giftIcon = new FontImageSource
                {
                    Size = 16
                };
                giftIcon.Color = (Color)FindResource("Orange300");
                giftIcon.Glyph = "〉";
                giftIcon.FontFamily = "FontAwesomeRegular";
                giftButton.ImageSource = giftIcon;
                grid.Children.Add(giftButton);

                var statusGrid = new Grid
                {
                    RowSpacing = 0,
                    ColumnSpacing = 0
                };
                Grid.SetRow(statusGrid, 1);
                Grid.SetColumn(statusGrid, 6);
                Grid.SetRowSpan(statusGrid, 2);
                statusGrid.SetBinding(VisualElement.IsVisibleProperty,
                    new Binding("GiftMode",
                        converter: (IValueConverter)FindResource("InvertedBoolConverter"),
                        source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(ContactsViewModel))));

                // Hidden by default; its trigger shows it only while StatusType equals
                // ConnectionStatus.Confirm. When the status changes, IsVisible reverts to false.
                var confirmButton = new Button
                {
                    Margin = new Thickness(0),
                    FontSize = 14,
                    Padding = new Thickness(16, 0),
                    IsVisible = false,
                    HorizontalOptions = LayoutOptions.End
                };
                confirmButton.SetBinding(Button.CommandParameterProperty, Binding.SelfPath);
                confirmButton.Style = (Style)FindResource("SecondaryButton");
                confirmButton.Text = Strings.Confirm;
                // Same ancestor lookup as the gift button, so the row item arrives as the
                // parameter of the page view model's ConfirmCommand.
                confirmButton.SetBinding(Button.CommandProperty,
                    new Binding("ConfirmCommand", source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(ContactsViewModel))));
                var confirmTrigger = new DataTrigger(typeof(Button))
                {
                    Binding = new Binding(nameof(ContactCellViewModel.StatusType)),
                    Value = ConnectionStatus.Confirm
                };
                confirmTrigger.Setters.Add(new Setter
                {
                    Property = VisualElement.IsVisibleProperty,
                    Value = true
                });
                confirmButton.Triggers.Add(confirmTrigger);
                statusGrid.Children.Add(confirmButton);

                // Built like the confirm button and placed in the same status cell; it is visible
                // only while StatusType equals ConnectionStatus.Invite.
                var inviteButton = new Button
                {
                    Margin = new Thickness(0),
                    FontSize = 14,
                    Padding = new Thickness(16, 0),
                    IsVisible = false,
                    ContentLayout = new Button.ButtonContentLayout(Button.ButtonContentLayout.ImagePosition.Right, 8),
                    HorizontalOptions = LayoutOptions.End
                };
                inviteButton.SetBinding(Button.CommandParameterProperty, Binding.SelfPath);
                inviteButton.Style = (Style)FindResource("SecondaryButton");
                inviteButton.Text = Strings.Invite;
                inviteButton.SetBinding(Button.CommandProperty,
                    new Binding("InviteCommand", source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(ContactsViewModel))));
                var inviteIcon = new FontImageSource
                {
                    Size = 16
                };
                inviteIcon.Color = (Color)FindResource("Orange300");
                inviteIcon.Glyph = "〉";
                inviteIcon.FontFamily = "FontAwesomeRegular";
                inviteButton.ImageSource = inviteIcon;
                var inviteTrigger = new DataTrigger(typeof(Button))
                {
                    Binding = new Binding(nameof(ContactCellViewModel.StatusType)),
                    Value = ConnectionStatus.Invite
                };
                inviteTrigger.Setters.Add(new Setter
                {
                    Property = VisualElement.IsVisibleProperty,
                    Value = true
                });
                inviteButton.Triggers.Add(inviteTrigger);
                statusGrid.Children.Add(inviteButton);

                // The third element stacked in the status cell; its own visibility comes from
                // StatusType through the converter registered under PlainConverter.
                var connectedLayout = new StackLayout
                {
                    Spacing = 4,
                    HorizontalOptions = LayoutOptions.End,
                    Orientation = StackOrientation.Horizontal
                };
                connectedLayout.SetBinding(VisualElement.IsVisibleProperty,
                    new Binding(nameof(ContactCellViewModel.StatusType), converter: (IValueConverter)FindResource("PlainConverter")));

                // Starts hidden and is shown only for ConnectionStatus.Connected, so for other
                // statuses the label below stands alone.
                var connectedImage = new Image
                {
                    IsVisible = false,
                    WidthRequest = 24,
                    HeightRequest = 24,
                    Aspect = Aspect.AspectFit,
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.Center
                };
                var connectedIcon = new FontImageSource
                {
                    Size = 20
                };
                connectedIcon.Color = (Color)FindResource("Orange600");
                connectedIcon.Glyph = "\uE15A";
                connectedIcon.FontFamily = "FontAwesomeRegular";
                connectedImage.Source = connectedIcon;
                var connectedImageTrigger = new DataTrigger(typeof(Image))
                {
                    Binding = new Binding(nameof(ContactCellViewModel.StatusType)),
                    Value = ConnectionStatus.Connected
                };
                connectedImageTrigger.Setters.Add(new Setter
                {
                    Property = VisualElement.IsVisibleProperty,
                    Value = true
                });
                connectedImage.Triggers.Add(connectedImageTrigger);
                connectedLayout.Children.Add(connectedImage);

                // The label starts as Pending in Gray700. For every status other than Connected it
                // keeps that text and colour whenever its layout is visible.
                var statusLabel = new Label
                {
                    FontSize = 17,
                    HorizontalOptions = LayoutOptions.End,
                    HorizontalTextAlignment = TextAlignment.End,
                    VerticalTextAlignment = TextAlignment.Center
                };
                statusLabel.TextColor = (Color)FindResource("Gray700");
                statusLabel.Text = Strings.Pending;
                statusLabel.FontFamily = "LatoItalic";
                var connectedLabelTrigger = new DataTrigger(typeof(Label))
                {
                    Binding = new Binding(nameof(ContactCellViewModel.StatusType)),
                    Value = ConnectionStatus.Connected
                };
                // The Orange800 colour is looked up once, while the row is built, and the setter
                // stores that object.
                connectedLabelTrigger.Setters.Add(new Setter
                {
                    Property = Label.TextColorProperty,
                    Value = FindResource("Orange800")
                });
                connectedLabelTrigger.Setters.Add(new Setter
                {
                    Property = Label.TextProperty,
                    Value = Strings.Connected
                });
                statusLabel.Triggers.Add(connectedLabelTrigger);
                connectedLayout.Children.Add(statusLabel);

                statusGrid.Children.Add(connectedLayout);
                grid.Children.Add(statusGrid);

                // Placed in the bottom 16-high row and spanning all 8 columns. End alignment puts
                // the half-unit line at the row's lower edge, the bottom of the cell.
                var separator = new BoxView
                {
                    HeightRequest = 0.5,
                    VerticalOptions = LayoutOptions.End
                };
                Grid.SetRow(separator, 3);
                Grid.SetColumnSpan(separator, 8);
                separator.Color = (Color)FindResource("Gray700");
                grid.Children.Add(separator);

                return grid;
            }

            /// <summary>
            /// Looks up a key in each VisualElement in parentValues in order, then in
            /// Application.Current.Resources. It returns the first hit and throws
            /// KeyNotFoundException if neither has the key. It searches only the dictionaries of
            /// the listed elements themselves, not those of their parents.
            /// </summary>
            private object FindResource(string key)
            {
                // A null array skips straight to the application resources.
                if (parentValues != null)
                {
                    foreach (var parent in parentValues)
                    {
                        // An element whose Resources is null is skipped rather than failing the
                        // lookup.
                        if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out var value))
                            return value;
                    }
                }

                // Without a current application, the lookup falls through to the exception.
                if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var appValue))
                    return appValue;

                throw new KeyNotFoundException($"StaticResource not found for key {key}");
            }
        }
    }
}
