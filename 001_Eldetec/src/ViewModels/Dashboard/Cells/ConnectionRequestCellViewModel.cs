/*
 * Prepares a connection-request cell from a ConnectionResponse: initials, display name, a
 * formatted phone number and a pending flag, all set once in the constructor. The response is kept
 * in Connection behind a private setter, and each setter raises OnPropertyChanged only when the
 * value differs.
 */
using Eldetec.Models.Response;
using Eldetec.Utilities.Enums;
using Eldetec.Utilities.Extensions;

namespace Eldetec.ViewModels.Dashboard.Cells
{
    public class ConnectionRequestCellViewModel : BaseCellViewModel
    {
        // Fields
        private ConnectionResponse? connection;
        private string? initials;
        private string? displayName;
        private string? phoneNumber;
        private bool isPending;
        // Backing
        public ConnectionResponse? Connection { get => connection; private set { if (Equals(connection, value)) return; connection = value; OnPropertyChanged(); } }
        public string? Initials { get => initials; set { if (string.Equals(initials, value)) return; initials = value; OnPropertyChanged(); } }
        public string? DisplayName { get => displayName; set { if (string.Equals(displayName, value)) return; displayName = value; OnPropertyChanged(); } }
        public string? PhoneNumber { get => phoneNumber; set { if (string.Equals(phoneNumber, value)) return; phoneNumber = value; OnPropertyChanged(); } }
        public bool IsPending { get => isPending; set { if (isPending == value) return; isPending = value; OnPropertyChanged(); } }

        public ConnectionRequestCellViewModel(ConnectionResponse connection)
        {
            Connection = connection;
            Initials = connection.FirstName.ToInitials();
            DisplayName = connection.FirstName.ToDisplayName();
            // FormatPhoneNumber is given an empty string as its second argument.
            PhoneNumber = connection.PhoneNumber.FormatPhoneNumber("");
            // True for both Pending and Declined; any other status gives false, so a declined
            // request is flagged the same as a pending one.
            IsPending = connection.StatusType is ConnectionStatus.Pending or ConnectionStatus.Declined;
        }
    }
}
