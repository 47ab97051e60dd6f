/*
 * Holds one connection between a primary and a related user, with birth details, a phone number
 * and a status. It also carries zodiac data and an optional comparison chart.
 */
using Eldetec.Utilities.Enums;

namespace Eldetec.Models.Response;

public class ConnectionResponse
{
    public string Id { get; set; }

    public string PrimaryUserId { get; set; }

    public string RelatedUserId { get; set; }
       
    public string RelationshipId { get; set; }

    public PronounType Pronoun { get; set; }

    public string FirstName { get; set; }

    public string BirthPlace { get; set; }
       
    public string PlaceId { get; set; }

    /// <summary>
    /// Nullable, so a missing birth date stays null instead of the DateTime default.
    /// </summary>
    public DateTime? BirthDate { get; set; }

    /// <summary>
    /// Kept as raw text, separate from BirthDate.
    /// </summary>
    public string BirthTime { get; set; }

    public string PhoneNumber { get; set; }

    public ConnectionStatus StatusType { get; set; }

    public Models.Data.UserZodiacResponse UserZodiac { get; set; }

    public Models.Data.UserZodiacCards UserZodiacCards { get; set; }

    public CosmicComparisonChart ComparisonChart { get; set; }
}
