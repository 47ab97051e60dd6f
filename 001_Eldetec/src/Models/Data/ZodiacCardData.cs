/*
 * Describes one zodiac card: its planet, sign, card number, card type and texts, with optional
 * zodiac and house ids. CardDescriptionModel holds one header and description pair for a card's
 * planet descriptions.
 */
using Eldetec.Utilities.Enums;
using System.Collections.ObjectModel;

namespace Eldetec.Models.Data;

public class ZodiacCardData
{
    public int? ZodiacId { get; set; }

    public int? HouseId { get; set; }

    public Planet PlanetType { get; set; }

    public Zodiac Zodiac { get; set; }

    public int Card { get; set; }

    public string Description { get; set; }

    public string ShortDescription { get; set; }

    /// <summary>
    /// Being observable, this collection raises change events when entries are added or removed.
    /// </summary>
    public ObservableCollection<CardDescriptionModel> CardPlanetDescriptions { get; set; }

    public CardType CardType { get; set; }
}

public class CardDescriptionModel(string header, string description)
{
    public string Header { get; set; } = header;

    public string Description { get; set; } = description;
}
