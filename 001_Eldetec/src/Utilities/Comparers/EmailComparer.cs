/*
 * Treats two contact emails as equal when their addresses match regardless of case, and hashes the
 * same lower-cased text so hashing agrees with equality.
 */
namespace Eldetec.Utilities.Comparers;

using Eldetec.Models.Data;
using Eldetec.Utilities.Extensions;

public class EmailComparer : IEqualityComparer<ContactEmail>
{
    public bool Equals(ContactEmail x, ContactEmail y)
    {
        return x.Email.ToLowerInvariant() == y.Email.ToLowerInvariant();
    }

    public int GetHashCode(ContactEmail x)
    {
        return x.Email.ToLowerInvariant().GetHashCode();
    }
}
