/*
 * Card categories are numbered from one, so zero matches no member.
 */
namespace Eldetec.Utilities.Enums;

public enum CardType
{
    Planet = 1,
    ZodiacInPlanet,
    MetaZodiacInPlanet,
    Relationship,
    MetaRelationship,
    HouseInPlanet,
    Connection
}
