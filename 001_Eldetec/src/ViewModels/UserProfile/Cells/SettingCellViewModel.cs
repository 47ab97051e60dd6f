/*
 * Holds one settings-menu row: icon text and whether a disclosure indicator shows, alongside the
 * inherited title, notifying the view only on real changes.
 */
namespace Eldetec.ViewModels.UserProfile.Cells;

public partial class SettingCellViewModel : BaseCellViewModel
{
	private string icon;
	public string Icon
	{
		get => icon;
		set
		{
			if (string.Equals(icon, value, StringComparison.Ordinal))
				return;
			icon = value;
			OnPropertyChanged();
		}
	}

	bool hasDisclosure;
	public bool HasDisclosure
	{
		get => hasDisclosure;
		set
		{
			if (hasDisclosure == value) return;
			hasDisclosure = value;
			OnPropertyChanged();
		}
	}

	/// <summary>
	/// Rows default to showing the disclosure indicator; pass false to hide it.
	/// </summary>
	public SettingCellViewModel(string title, string icon, bool hasDisclosure = true)
	{
		Title = title;
		Icon = icon;
		HasDisclosure = hasDisclosure;
	}
}
