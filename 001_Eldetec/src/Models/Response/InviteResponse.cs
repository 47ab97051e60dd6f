/*
 * Adds the ids of the created relationship and its profile to the base status result.
 */
using Eldetec.Models.Response;

namespace Eldetec.Models.Response;

public class InviteResponse : BaseResponse
{
    public string RelationshipId { get; set; }

    public string RelationshipProfileId { get; set; }
}
