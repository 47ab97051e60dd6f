/*
 * Represents one selectable regular subscription option whose displayed price comes from a format
 * string. PriceText is derived from PriceFormat and Price, so both setters notify PriceText
 * alongside their own property.
 */
namespace Eldetec.ViewModels.Subscriptions.Cells;

public class SubscriptionTypeCellViewModel : BaseCellViewModel, ISubscriptionTypeCellViewModel
{
    private string identifier;
    private string period;
    private string price;
    private string priceFormat;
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

            // oldValue and newValue are read around the assignment only so they can be passed to
            // OnPriceTextChanged.
            var oldValue = this.PriceText;
            price = value;
            var newValue = this.PriceText;
            this.OnPriceTextChanged(oldValue, newValue);
            OnPropertyChanged(nameof(PriceText));
            OnPropertyChanged(nameof(Price));
        }
    }

    public string PriceFormat
    {
        get => priceFormat;
        set
        {
            if (string.Equals(priceFormat, value, StringComparison.Ordinal))
            {
                return;
            }

            var oldValue = this.PriceText;
            priceFormat = value;
            var newValue = this.PriceText;
            this.OnPriceTextChanged(oldValue, newValue);
            OnPropertyChanged(nameof(PriceText));
            OnPropertyChanged(nameof(PriceFormat));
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
    /// Returns PriceFormat with Price substituted for {0}. For example, a format of {0} / month and
    /// a price of $4.99 give $4.99 / month. An empty or null format yields an empty string whatever
    /// Price is. A format that uses any placeholder other than {0} makes string.Format throw
    /// FormatException.
    /// </summary>
    public string PriceText
    {
        get
        {
            if (!string.IsNullOrEmpty(PriceFormat))
            {
                return string.Format(PriceFormat, Price);
            }

            return string.Empty;
        }
    }

    public SubscriptionTypeCellViewModel(string identifier, string title, string period, string price, string priceFormat, bool isSelected = false)
    {
        this.Identifier = identifier;
        this.Title = title;
        this.Period = period;
        // PriceFormat is set before Price. While price is still null, PriceText formats the null
        // argument as empty text until Price fills it in.
        this.PriceFormat = priceFormat;
        this.Price = price;
        this.IsSelected = isSelected;
    }

    private void OnPriceTextChanged(string oldValue, string newValue)
    {
        this.OnPropertyChanged(this.PriceText);
    }
}
