/*
 * Represents one selectable promotional subscription option, carrying its store identifier, period
 * and prices along with a date-range label and a sale label. The constructor derives Date and
 * Offer from the start and end dates. Disclaimer is computed from FullPrice, so the FullPrice
 * setter raises a Disclaimer notification as well as its own.
 */
using Eldetec.Resources.Strings;

namespace Eldetec.ViewModels.Subscriptions.Cells;

public class SubscriptionOfferTypeCellViewModel : BaseCellViewModel, ISubscriptionTypeCellViewModel
{
    private string identifier;
    private string period;
    private string price;
    private string date;
    private string offer;
    private string fullPrice;
    private bool isSelected;

    public string Identifier
    {
        get => identifier;
        set
        {
            if (string.Equals(identifier, value, StringComparison.Ordinal))
            {
                return;
            }

            identifier = value;
            OnPropertyChanged(nameof(Identifier));
        }
    }

    public string Period
    {
        get => period;
        set
        {
            if (string.Equals(period, value, StringComparison.Ordinal))
            {
                return;
            }

            period = value;
            OnPropertyChanged(nameof(Period));
        }
    }

    public string Price
    {
        get => price;
        set
        {
            if (string.Equals(price, value, StringComparison.Ordinal))
            {
                return;
            }

            price = value;
            OnPropertyChanged(nameof(Price));
        }
    }

    public string Date
    {
        get => date;
        set
        {
            if (string.Equals(date, value, StringComparison.Ordinal))
            {
                return;
            }

            date = value;
            OnPropertyChanged(nameof(Date));
        }
    }

    public string Offer
    {
        get => offer;
        set
        {
            if (string.Equals(offer, value, StringComparison.Ordinal))
            {
                return;
            }

            offer = value;
            OnPropertyChanged(nameof(Offer));
        }
    }

    public string FullPrice
    {
        get => fullPrice;
        set
        {
            if (string.Equals(fullPrice, value, StringComparison.Ordinal))
            {
                return;
            }

            // Disclaimer is notified before FullPrice itself. fullPrice is already updated at that
            // point, so a bound view that reads Disclaimer gets the new price.
            var oldValue = this.FullPrice;
            fullPrice = value;
            this.OnPropertyChanged(nameof(Disclaimer));
            var newValue = this.FullPrice;
            this.OnFullPriceChanged(oldValue, newValue);
            OnPropertyChanged(nameof(FullPrice));
        }
    }

    public bool IsSelected
    {
        get => isSelected;
        set
        {
            if (isSelected == value)
            {
                return;
            }

            isSelected = value;
            OnPropertyChanged(nameof(IsSelected));
        }
    }

    /// <summary>
    /// Inserts FullPrice as argument {0} into the localized auto-renew text. A null FullPrice is
    /// formatted as an empty string.
    /// </summary>
    public string Disclaimer => string.Format(Strings.Auto_renews_at__0__annually__Cancel_at_any_time_, this.FullPrice);

    public SubscriptionOfferTypeCellViewModel(string identifier, string title, string period, string price, string fullPrice, DateTime startDate, DateTime endDate, bool isSelected = false)
    {
        this.Identifier = identifier;
        this.Title = title;
        this.Period = period;
        this.Price = price;
        this.FullPrice = fullPrice;
        this.IsSelected = isSelected;
        // Each date is formatted as an abbreviated month and a two-digit day in the current
        // culture. For example, 24 and 27 November give Nov 24-Nov 27 in English.
        this.Date = $"{startDate:MMM dd}-{endDate:MMM dd}";
        // Only the date parts are compared, using the local clock. On the end date the Cyber
        // Monday text is shown, and on any other day, including days before the start, the Black
        // Friday text is shown.
        this.Offer = DateTime.Now.Date == endDate.Date ? Eldetec.Resources.Strings.Strings.Cyber_Monday : Eldetec.Resources.Strings.Strings.Black_Friday;
    }

    private void OnFullPriceChanged(string oldValue, string newValue)
    {
        this.OnPropertyChanged(this.Disclaimer);
    }
}
