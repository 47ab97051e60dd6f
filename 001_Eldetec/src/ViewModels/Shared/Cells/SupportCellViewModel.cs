/*
 * One row in the support list. It adds a description and an EmailTypes value to the base setting
 * cell, both with change-notifying setters. SupportViewModel uses EmailType to choose the email
 * subject and body.
 */
using Eldetec.Utilities.Enums;
using Eldetec.ViewModels.UserProfile.Cells;

namespace Eldetec.ViewModels.Shared.Cells;

public class SupportCellViewModel : SettingCellViewModel
{
    #region Public Variables
    private string _description;

    public string Description
    {
        get => _description;
        set
        {
            // Ordinal comparison means a change only in case still counts as a change and raises
            // PropertyChanged.
            if (string.Equals(_description, value, StringComparison.Ordinal))
                return;
            _description = value;
            OnPropertyChanged();
        }
    }

    private EmailTypes _emailType;

    public EmailTypes EmailType
    {
        get => _emailType;
        set
        {
            if (_emailType == value)
                return;

            _emailType = value;
            OnPropertyChanged();
        }
    }

    #endregion

    #region Constructor

    /// <summary>
    /// EmailType defaults to Default, which SupportViewModel ignores when the row is selected.
    /// </summary>
    public SupportCellViewModel(string title, string icon, string description, EmailTypes emailType = EmailTypes.Default)
        : base(title, icon, true)
    {
        Description = description;
        EmailType = emailType;
    }
    #endregion
}
