/*
 * Builds an 8-by-8 bordered shape whose colors and style come from resource lookups, and chooses a
 * cell template per list item. FindResource checks each entry of parentValues in order, returning
 * the first VisualElement resource matching the key, then falls back to application resources. The
 * selector returns the offer template only for SubscriptionOfferTypeCellViewModel items.
 */
#pragma warning disable IDE0060
#pragma warning disable CA1416
#pragma warning disable CA1860
#pragma warning disable CA1050
#pragma warning disable CA1822
#pragma warning disable CS1998
#pragma warning disable IDE0028
#pragma warning disable IDE0017
#pragma warning disable CS1717
#pragma warning disable 1998
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;
using Eldetec.Pages.Subscriptions.Cells;
using Eldetec.ViewModels.Subscriptions.Cells;

namespace Eldetec.Pages.Subscriptions
{
	public partial class SubscriptionPaywallPage : global::Eldetec.Pages.BaseContentPage
	{
		private sealed partial class IndicatorDotTemplate
		{
			/// <summary>
			/// Must be assigned before LoadDataTemplate runs, since FindResource enumerates it;
			/// earlier entries take precedence.
			/// </summary>
			internal object[] parentValues;

			internal object LoadDataTemplate()
			{
				var indicator = new Border
				{
					WidthRequest = 8,
					HeightRequest = 8,
					StrokeThickness = 1,
					VerticalOptions = LayoutOptions.Center
				};
				indicator.BackgroundColor = (Color)FindResource("Transparent");
				var stroke = FindResource("Burgundy900");
				// The resource may be a Color, which is wrapped in a SolidColorBrush, or already a
				// Brush, which is used as is.
				indicator.Stroke = stroke is Color strokeColor ? new SolidColorBrush(strokeColor) : (Brush)stroke;
				indicator.Style = (Style)FindResource("IndicatorBorderStyle");
				// A radius of 4 is half the 8-unit size, so the outline is fully round.
				indicator.StrokeShape = new RoundRectangle
				{
					CornerRadius = new CornerRadius(4),
					StrokeThickness = 0
				};
				return indicator;
			}

			private object FindResource(string key)
			{
				foreach (var parent in parentValues)
				{
					if (parent is VisualElement element && element.Resources.TryGetValue(key, out var value))
					{
						return value;
					}
				}
				// Stays null when no parent holds the key and there is no current application.
				object applicationValue = null;
				Application.Current?.Resources.TryGetValue(key, out applicationValue);
				return applicationValue;
			}
		}
	}
}

namespace Eldetec.Pages.Subscriptions.Selectors
{
	public class SubscriptionTypeSelector : DataTemplateSelector
	{
		public DataTemplate SubscriptionTypeCell { get; } = new DataTemplate(typeof(SubscriptionTypeCell));

		public DataTemplate SubscriptionOfferTypeCell { get; } = new DataTemplate(typeof(SubscriptionOfferTypeCell));

		protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
		{
			// Any other item, including null, gets the subscription-type cell.
			if (!(item is SubscriptionOfferTypeCellViewModel))
			{
				return this.SubscriptionTypeCell;
			}
			return this.SubscriptionOfferTypeCell;
		}
	}
}
