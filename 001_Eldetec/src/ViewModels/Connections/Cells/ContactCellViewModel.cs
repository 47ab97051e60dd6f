/*
 * Backs one row in the connections list. It merges an address-book Contact with an optional server
 * ContactResponse that may be null. The constructor derives the names, initials, photo fields,
 * status and sign from both. UpdateContact later refreshes only the fields that come from the
 * server, and it leaves the address-book data and the split names as they are. Every property
 * raises PropertyChanged only when its value changes.
 */
using Eldetec.Models.Data;
using Contact = Eldetec.Models.Data.Contact;
using Eldetec.Models.Response;
using Eldetec.Utilities.Enums;
using Eldetec.Utilities.Extensions;

namespace Eldetec.ViewModels.Connections.Cells;

/// <summary>
/// Represents the ViewModel for a contact cell in the Connections list.
/// </summary>
public class ContactCellViewModel : BaseCellViewModel
{
    private Contact _contact;
    private ContactResponse _user;
    private ConnectionStatus _userStatus;
    private bool _hasUser;
    private string _firstName;
    private string _lastName;
    private string _displayName;
    private string _displayInitials;
    private bool _hasPhoto;
    private byte[] _photo;
    private string _photoUrl;
    private string _zodiac;
    private string _planetImage;

    #region Address Book

    /// <summary>
    /// The setter is private, so only the constructor assigns the contact.
    /// </summary>
    public Contact Contact
    {
        get => _contact;
        private set
        {
            // Equals here uses Contact's own equality.
            if (Equals(_contact, value)) return;
            _contact = value;
            OnPropertyChanged(nameof(Contact));
        }
    }

    /// <summary>
    /// Contact can be in following states:
    /// 1. Not registered with Eldetec and not a eldetec user
    /// 2. Registered with Eldetec but not a eldetec user.
    /// 3. Registered with Eldetec and is a eldetec user.
    /// 4. Not registered with Eldetec but is a eldetec user.
    /// </summary>
    public ContactResponse User
    {
        get => _user;
        private set
        {
            if (Equals(_user, value)) return;
            _user = value;
            OnPropertyChanged(nameof(User));
        }
    }

    /// <summary>
    /// A null user maps to ConnectionStatus.Invite in both the constructor and UpdateContact.
    /// </summary>
    public ConnectionStatus StatusType
    {
        get => _userStatus;
        set
        {
            if (_userStatus == value) return;
            _userStatus = value;
            OnPropertyChanged(nameof(StatusType));
        }
    }

    public bool HasUser
    {
        get => _hasUser;
        set
        {
            if (_hasUser == value) return;
            _hasUser = value;
            OnPropertyChanged(nameof(HasUser));
        }
    }

    public string FirstName
    {
        get => _firstName;
        set
        {
            if (string.Equals(_firstName, value, StringComparison.Ordinal)) return;
            _firstName = value;
            OnPropertyChanged(nameof(FirstName));
        }
    }

    public string LastName
    {
        get => _lastName;
        set
        {
            if (string.Equals(_lastName, value, StringComparison.Ordinal)) return;
            _lastName = value;
            OnPropertyChanged(nameof(LastName));
        }
    }

    public string DisplayName
    {
        get => _displayName;
        set
        {
            if (string.Equals(_displayName, value, StringComparison.Ordinal)) return;
            _displayName = value;
            OnPropertyChanged(nameof(DisplayName));
        }
    }

    public string DisplayInitials
    {
        get => _displayInitials;
        set
        {
            if (string.Equals(_displayInitials, value, StringComparison.Ordinal)) return;
            _displayInitials = value;
            OnPropertyChanged(nameof(DisplayInitials));
        }
    }

    public bool HasPhoto
    {
        get => _hasPhoto;
        set
        {
            if (_hasPhoto == value) return;
            _hasPhoto = value;
            OnPropertyChanged(nameof(HasPhoto));
        }
    }

    public byte[] Photo
    {
        get => _photo;
        set
        {
            // Arrays compare by reference, so a new array with identical bytes still raises a
            // change.
            if (Equals(_photo, value)) return;
            _photo = value;
            OnPropertyChanged(nameof(Photo));
        }
    }

    public string PhotoUrl
    {
        get => _photoUrl;
        set
        {
            if (string.Equals(_photoUrl, value, StringComparison.Ordinal)) return;
            _photoUrl = value;
            OnPropertyChanged(nameof(PhotoUrl));
        }
    }

    public string Zodiac
    {
        get => _zodiac;
        set
        {
            if (string.Equals(_zodiac, value, StringComparison.Ordinal)) return;
            _zodiac = value;
            OnPropertyChanged(nameof(Zodiac));
        }
    }

    public string PlanetImage
    {
        get => _planetImage;
        set
        {
            if (string.Equals(_planetImage, value, StringComparison.Ordinal)) return;
            _planetImage = value;
            OnPropertyChanged(nameof(PlanetImage));
        }
    }

    #endregion

    /// <summary>
    /// Initializes a new instance of the <see cref="ContactCellViewModel"/> class.
    /// </summary>
    /// <param name="contact">The contact.</param>
    /// <param name="user">The user.</param>
    public ContactCellViewModel(Contact contact, ContactResponse user)
    {
        // contact must be non-null and have a non-null DisplayName. Otherwise the property reads
        // and the Split below throw.
        User = user;
        Contact = contact;
        HasUser = user?.HasUserProfile ?? false;
        StatusType = user?.StatusType ?? ConnectionStatus.Invite;
        // A photo is shown if either the local contact photo or a server image URL exists.
        HasPhoto = contact.HasPhoto || !string.IsNullOrEmpty(user?.ImageUrl);
        Photo = contact.Photo;
        // Local photo bytes take precedence, so PhotoUrl is empty whenever Photo has at least one
        // byte. With no user, PhotoUrl stays null.
        PhotoUrl = Photo is { Length: > 0 } ? string.Empty : user?.ImageUrl;
        DisplayName = contact.DisplayName;
        // Splitting on spaces drops empty entries. So " Ana  Maria Lopez" gives FirstName "Ana"
        // and LastName "Maria", and any third word is ignored. A one-word name leaves LastName
        // empty, because ElementAtOrDefault returns null and that becomes string.Empty.
        var nameArray = DisplayName.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        DisplayInitials = contact.DisplayName.ToInitials();
        FirstName = nameArray?.ElementAtOrDefault(0) ?? string.Empty;
        LastName = nameArray?.ElementAtOrDefault(1) ?? string.Empty;
        Zodiac = user?.SunSign ?? string.Empty;
        // The icon is always the Sun's, whatever Zodiac holds.
        PlanetImage = Planet.Sun.PlanetToIcon();
    }

    public void UpdateContact(ContactResponse user)
    {
        User = user;
        HasUser = user?.HasUserProfile ?? false;
        StatusType = user?.StatusType ?? ConnectionStatus.Invite;
        // HasPhoto can only switch on here. Once it is true, a later user without an image does
        // not clear it.
        HasPhoto = HasPhoto || !string.IsNullOrEmpty(user?.ImageUrl);
        PhotoUrl = Photo is { Length: > 0 } ? string.Empty : user?.ImageUrl;
        Zodiac = user?.SunSign ?? string.Empty;
        PlanetImage = Planet.Sun.PlanetToIcon();
    }
}
