// Stand-in for the astrology engine behind the Eldetec API. Planets are laid out by a plain rule (the
// Sun's sign from the calendar, the rest by mean daily motion from a fixed epoch, whole-sign houses
// from an ascendant that turns with the birth hour) and the texts are built from templates, so every
// answer follows from the birth data and the date asked for.
namespace Backend;

/// <summary>
/// Positions places each body at a start longitude plus its daily rate times the days since the
/// epoch, except that the Sun takes its sign from calendar start dates and Mercury and Venus swing
/// sinusoidally around the Sun; retrograde flags come from distance to the Sun or that swing.
/// NatalOf freezes one such sky into a Natal record, with an ascendant moved 15° per hour from the
/// Sun's longitude. Natal resolves point names through Lon, finds aspects with AspectOf, compares
/// today's sky with the chart in Hits, and samples the Moon every six hours in Changes, returning
/// anonymous objects throughout.
/// </summary>
public static class Astro
{
    public static readonly string[] Signs = ["Aries", "Taurus", "Gemini", "Cancer", "Leo", "Virgo", "Libra", "Scorpio", "Sagittarius", "Capricorn", "Aquarius", "Pisces"];
    public static readonly string[] Bodies = ["Sun", "Moon", "Mercury", "Venus", "Mars", "Jupiter", "Saturn", "Uranus", "Neptune", "Pluto", "North Node", "South Node"];
    public static readonly string[] PhaseNames = ["New", "WaxingCrescent", "FirstQuarter", "WaxingGibbous", "Full", "WaningGibbous", "LastQuarter", "WaningCrescent"];
    static readonly double[] L0 = [0, 218.316, 0, 0, 355.433, 34.351, 50.077, 314.055, 304.349, 238.929, 125.045, 305.045];
    public static readonly double[] Rate = [0.9856, 13.1764, 1.2, 1.0, 0.524, 0.0831, 0.0335, 0.0117, 0.006, 0.004, -0.053, -0.053];
    static readonly double[] RetroHalfWidth = [0, 0, 0, 0, 18, 55, 65, 75, 80, 80, 0, 0];
    static readonly (int Month, int Day)[] SignStarts = [(3, 21), (4, 20), (5, 21), (6, 21), (7, 23), (8, 23), (9, 23), (10, 23), (11, 22), (12, 22), (1, 20), (2, 19)];
    static readonly DateTime Epoch = new(2000, 1, 1, 12, 0, 0);

    static readonly string[] Traits = ["bold initiative", "steady patience", "quick curiosity", "tender care", "warm confidence", "careful craft",
        "graceful balance", "deep intensity", "open-hearted adventure", "patient ambition", "inventive independence", "gentle imagination"];
    static readonly string[] HouseThemes = ["self and body", "money and possessions", "communication and neighbours", "home and family",
        "creativity and romance", "work and health", "partnerships", "intimacy and shared resources", "travel and beliefs",
        "career and public life", "friends and community", "rest and the unseen"];
    static readonly Dictionary<string, string> Themes = new()
    {
        ["Sun"] = "identity and purpose", ["Moon"] = "feelings and needs", ["Ascendant"] = "style and first impressions",
        ["Rising"] = "style and first impressions", ["Mercury"] = "thinking and talking", ["Venus"] = "love and values",
        ["Mars"] = "drive and desire", ["Jupiter"] = "growth and luck", ["Saturn"] = "duty and structure", ["Uranus"] = "change and freedom",
        ["Neptune"] = "dreams and intuition", ["Pluto"] = "power and renewal", ["North Node"] = "the path you grow into",
        ["South Node"] = "the gifts you were born with", ["Midheaven"] = "calling and reputation"
    };
    static readonly (int Angle, string Name, string Verb)[] Aspects =
        [(0, "Conjunct", "joins"), (60, "Sextile", "supports"), (90, "Square", "challenges"), (120, "Trine", "flows with"), (180, "Opposition", "faces")];

    public static double Norm(double x) => (x % 360 + 360) % 360;
    public static int SignOf(double lon) => (int)(Norm(lon) / 30) % 12;
    public static string Ord(int n) => n + (n % 100 is 11 or 12 or 13 ? "th" : (n % 10) switch { 1 => "st", 2 => "nd", 3 => "rd", _ => "th" });
    static string Theme(string point) => Themes.GetValueOrDefault(point, point);

    static double SunLon(DateTime t)
    {
        var (start, sign) = (DateTime.MinValue, 0);
        for (var year = t.Year - 1; year <= t.Year; year++)
            for (var i = 0; i < 12; i++)
                if (new DateTime(year, SignStarts[i].Month, SignStarts[i].Day) is var s && s <= t && s > start)
                    (start, sign) = (s, i);
        return sign * 30 + Math.Min(29.99, (t - start).TotalDays * Rate[0]);
    }

    /// <summary>Longitude and retrograde flag of each of the Bodies at a moment.</summary>
    public static (double Lon, bool Retro)[] Positions(DateTime t)
    {
        var days = (t - Epoch).TotalDays;
        var sun = SunLon(t);
        var result = new (double, bool)[Bodies.Length];
        for (var i = 0; i < Bodies.Length; i++)
        {
            var lon = L0[i] + Rate[i] * days;
            var retro = RetroHalfWidth[i] > 0 && Math.Abs(Norm(lon - sun) - 180) < RetroHalfWidth[i];
            if (i == 0) lon = sun;
            if (i is 2 or 3)
            {
                var phase = 2 * Math.PI * days / (i == 2 ? 115.88 : 583.92) + i;
                lon = sun + (i == 2 ? 22 : 46) * Math.Sin(phase);
                retro = Math.Cos(phase) < (i == 2 ? -0.83 : -0.93);
            }
            result[i] = (Norm(lon), retro);
        }
        return result;
    }

    /// <summary>The birth chart; a birth time of its own moves the ascendant, noon stands in otherwise.</summary>
    public static Natal? NatalOf(DateTime? birthDate, string? birthTime)
    {
        if (birthDate is null)
            return null;
        var hasTime = TimeSpan.TryParse(birthTime, out var time);
        var moment = birthDate.Value.Date + (hasTime ? time : TimeSpan.FromHours(12));
        var positions = Positions(moment);
        return new Natal(positions, Norm(positions[0].Lon + (moment.TimeOfDay.TotalHours - 6) * 15), hasTime);
    }

    /// <summary>The aspect a separation makes within the orb, and how far past exact it is.</summary>
    static (string Name, string Verb, double Delta)? AspectOf(double separation, double orb)
    {
        foreach (var (angle, name, verb) in Aspects)
            foreach (var target in new[] { angle, 360 - angle })
            {
                var delta = Norm(separation - target + 180) - 180;
                if (Math.Abs(delta) <= (angle == 60 ? orb * 0.75 : orb))
                    return (name, verb, delta);
            }
        return null;
    }

    /// <summary>When a body at this longitude entered its sign and when it leaves it.</summary>
    static (DateTime Start, DateTime End) SignWindow(double lon, double rate, DateTime at)
    {
        var into = Norm(lon) % 30;
        var (back, ahead) = rate > 0 ? (into, 30 - into) : (30 - into, into);
        return (at.AddDays(-Math.Min(back / Math.Abs(rate), 3650)), at.AddDays(Math.Min(ahead / Math.Abs(rate), 3650)));
    }

    static object Section(string title, IEnumerable<object> data) => new { Title = title, Data = data.ToList() };

    public record Hit(string Transiting, string NatalPoint, string Aspect, string Verb, double Delta, DateTime Start, DateTime End, double Lon, double Rate, bool ShortTerm);

    public record Natal((double Lon, bool Retro)[] P, double Asc, bool HasTime)
    {
        public static readonly string[] Points = ["Sun", "Moon", "Ascendant", "Mercury", "Venus", "Mars", "Jupiter", "Saturn", "Uranus", "Neptune", "Pluto", "North Node", "South Node", "Midheaven"];
        static readonly string[] ComparedPoints = ["Sun", "Moon", "Rising", "Mercury", "Venus", "Mars", "Jupiter", "Saturn", "Uranus", "Neptune", "Pluto"];

        public int AscSign => SignOf(Asc);
        public int House(double lon) => (SignOf(lon) - AscSign + 12) % 12 + 1;
        public double Lon(string point) => point switch
        {
            "Ascendant" or "Rising" => Asc,
            "Midheaven" => Norm(Asc + 270),
            "The Nodes" or "Nodes" => P[10].Lon,
            _ => P[Array.IndexOf(Bodies, point)].Lon
        };
        public string SignName(string point) => Signs[SignOf(Lon(point))];
        public int HouseOf(string point) => House(Lon(point));

        public object Zodiac() => new
        {
            Sun = SignName("Sun"), Moon = SignName("Moon"), Ascendant = SignName("Ascendant"), Mercury = SignName("Mercury"), Venus = SignName("Venus"),
            Mars = SignName("Mars"), Jupiter = SignName("Jupiter"), Saturn = SignName("Saturn"), Uranus = SignName("Uranus"), Neptune = SignName("Neptune"),
            Pluto = SignName("Pluto"), SouthNode = SignName("South Node"), Midheaven = SignName("Midheaven")
        };

        public object Cards(string cardType)
        {
            object[] Card(string point, string planet)
            {
                var (sign, house) = (SignOf(Lon(point)), HouseOf(point));
                var reading = $"{point} in {Signs[sign]} brings {Traits[sign]} to {Theme(point)}.";
                return [new
                {
                    ZodiacId = sign + 1, HouseId = house, PlanetType = planet, Zodiac = Signs[sign], Card = 1, Description = reading,
                    ShortDescription = $"{point} in {Signs[sign]}", CardType = cardType,
                    CardPlanetDescriptions = new[]
                    {
                        new { Header = $"{point} in {Signs[sign]}", Description = reading },
                        new { Header = $"{Ord(house)} house", Description = $"{point} acts through {HouseThemes[house - 1]}." }
                    }
                }];
            }
            return new
            {
                SunCards = Card("Sun", "Sun"), MoonCards = Card("Moon", "Moon"), AscendantCards = Card("Ascendant", "Ascendant"),
                MercuryCards = Card("Mercury", "Mercury"), VenusCards = Card("Venus", "Venus"), MarsCards = Card("Mars", "Mars"),
                JupiterCards = Card("Jupiter", "Jupiter"), SaturnCards = Card("Saturn", "Saturn"), UranusCards = Card("Uranus", "Uranus"),
                NeptuneCards = Card("Neptune", "Neptune"), PlutoCards = Card("Pluto", "Pluto"), SouthNodeCards = Card("South Node", "SouthNode"),
                MidheavenCards = Card("Midheaven", "Midheaven")
            };
        }

        public object Horoscope() => new
        {
            Houses = Enumerable.Range(1, 12).Select(h => (AscSign + h - 1) % 12).Select((s, i) =>
                new { HouseId = i + 1, SignId = s + 1, Sign = Signs[s], StartDegree = s * 30.0, EndDegree = s * 30.0 + 30 }).ToList(),
            Planets = Bodies.Select((b, i) => new
            {
                Name = b, SignId = SignOf(P[i].Lon) + 1, Sign = Signs[SignOf(P[i].Lon)], House = House(P[i].Lon),
                FullDegree = Math.Round(P[i].Lon, 2), IsRetrograde = P[i].Retro
            }).ToList()
        };

        /// <summary>Whole-sign houses hold whole signs, so no sign is intercepted.</summary>
        public object Wheel() => new { Chart = Horoscope(), SignIntercepts = Array.Empty<object>() };

        static object MyCard(int index, bool grouped, string title, string icon, string content) =>
            new { Index = index, Grouped = grouped, Title = title, Font = "fa-solid", Icon = icon, Content = content };

        /// <summary>The readings of each point: by sign and by house (about tab, index 0), in love (index 1).</summary>
        public List<object> MyChart()
        {
            var list = new List<object>();
            foreach (var point in Points)
            {
                var name = point == "Ascendant" ? "Rising" : point;
                var (sign, house) = (SignOf(Lon(point)), HouseOf(point));
                var header = name == "Rising" ? $"{Signs[sign]} Rising" : $"{name} in {Signs[sign]}";
                list.Add(new
                {
                    Index = 0, Intro = $"Your {name} speaks of {Theme(name)}.", TransitHouse = (int?)null, TransitSign = Signs[sign], Header = header, NatalPlanet = name,
                    Cards = new[]
                    {
                        MyCard(0, false, "Your gift", "fa-star", $"{header} gives your {Theme(name)} {Traits[sign]}."),
                        MyCard(1, true, "In daily life", "fa-sun", $"Day to day, {header} shows as {Traits[sign]} in how you handle {Theme(name)}."),
                        MyCard(2, true, "Your challenge", "fa-mountain", $"Too much {Traits[sign]} can crowd out {Traits[(sign + 6) % 12]}; {header} grows by making room for it.")
                    }
                });
                if (name is not ("Rising" or "Midheaven"))
                    list.Add(new
                    {
                        Index = 0, Intro = $"Your {name} works through your {Ord(house)} house.", TransitHouse = (int?)house, TransitSign = (string?)null,
                        Header = $"{name} in the {Ord(house)} house", NatalPlanet = name,
                        Cards = new[]
                        {
                            MyCard(0, false, "Where it shows", "fa-house", $"{name} in the {Ord(house)} house puts your {Theme(name)} to work in {HouseThemes[house - 1]}."),
                            MyCard(1, false, "How to use it", "fa-compass", $"Give {HouseThemes[house - 1]} your attention and your {Theme(name)} follow.")
                        }
                    });
                if (name != "Midheaven")
                    list.Add(new
                    {
                        Index = 1, Intro = $"{header} in love.", TransitHouse = (int?)null, TransitSign = Signs[sign], Header = $"{header} in relationships", NatalPlanet = name,
                        Cards = new[]
                        {
                            MyCard(0, false, "In love", "fa-heart", $"In relationships {header} offers {Traits[sign]}."),
                            MyCard(1, false, "What you need", "fa-hand-holding-heart", $"{header} needs a partner who welcomes {Traits[(sign + 4) % 12]}.")
                        }
                    });
            }
            return list;
        }

        /// <summary>Aspects between the points of the chart, once from each side; both sides share the title and planet text.</summary>
        public List<object> NatalAspects()
        {
            var points = Points.Where(p => p != "South Node" && (HasTime || p is not ("Ascendant" or "Midheaven"))).ToArray();
            var list = new List<object>();
            foreach (var a in points)
                foreach (var b in points)
                    if (a != b && AspectOf(Norm(Lon(b) - Lon(a)), 8) is { } aspect
                        && (Array.IndexOf(points, a) < Array.IndexOf(points, b) ? (a, b) : (b, a)) is var (first, second))
                        list.Add(new
                        {
                            Title = $"{first} {aspect.Name.ToLowerInvariant()} {second}", Subtitle = $"{Math.Abs(aspect.Delta):0.0}° orb",
                            PlanetIntro = $"Your {a} in {SignName(a)} speaks of {Theme(a)}.", PlanetContent = $"Your {first} {aspect.Verb} your {second}.",
                            Aspect = aspect.Name, AspectContent = $"Your {Theme(a)} {aspect.Verb} your {Theme(b)}: {SignName(a)} meets {SignName(b)}.",
                            NatalPlanet = a, TransitPlanet = b
                        });
            return list;
        }

        /// <summary>Aspects the moving planets make to the natal planets on a date.</summary>
        public IEnumerable<Hit> Hits(DateTime at)
        {
            var sky = Positions(at);
            for (var t = 0; t < 10; t++)
            {
                if (t == 1) continue;
                var (shortTerm, orb, rate) = (t <= 4, t <= 4 ? 5.0 : 2.0, Math.Abs(Rate[t]));
                for (var n = 0; n < 10; n++)
                    if (AspectOf(Norm(sky[t].Lon - P[n].Lon), orb) is { } a)
                        yield return new Hit(Bodies[t], Bodies[n], a.Name, a.Verb, a.Delta, at.AddDays(-(a.Delta + orb) / rate),
                            at.AddDays((orb - a.Delta) / rate), sky[t].Lon, Rate[t], shortTerm);
            }
        }

        object HouseInfo(string planet, int house, DateTime? start, DateTime? end) => new
        {
            HouseId = house, ShortHouseText = $"{Ord(house)} house", FullHouseText = $"{planet} in your {Ord(house)} house",
            ActivationText = $"Activates your {HouseThemes[house - 1]}", StartDate = start, EndDate = end, Title = $"{Ord(house)} house",
            SubTitle = HouseThemes[house - 1],
            HouseContent = new[] { new { Title = $"{planet} in your {Ord(house)} house", Content = $"{planet} brings {Theme(planet)} into your {HouseThemes[house - 1]}." } }
        };

        object TransitOf(Hit h)
        {
            var (start, end) = SignWindow(h.Lon, h.Rate, h.Start.AddDays((h.End - h.Start).TotalDays / 2));
            return new
            {
                TransitingPlanet = h.Transiting, TransitingPlanetHouse = HouseInfo(h.Transiting, House(h.Lon), start, end), NatalPlanet = h.NatalPoint,
                h.Aspect, AlternateAspect = h.Verb, Title = $"{h.Transiting} {h.Aspect.ToLowerInvariant()} natal {h.NatalPoint}",
                Subtitle = h.ShortTerm ? "Short-term transit" : "Long-term transit", ActivationText = $"Active {h.Start:MMM d} - {h.End:MMM d, yyyy}",
                content = $"Transiting {h.Transiting} {h.Verb} your natal {h.NatalPoint}: {Theme(h.Transiting)} meets your {Theme(h.NatalPoint)}.",
                HintText = $"Notice where {Theme(h.NatalPoint)} asks for {Traits[SignOf(h.Lon)]}.", hintTextTitle = "Hint",
                hintTextHeader = $"Working with {h.Transiting}", StartDate = h.Start, EndDate = h.End
            };
        }

        public object Transits(DateTime at)
        {
            List<object> Group(bool shortTerm) => Hits(at).Where(h => h.ShortTerm == shortTerm).GroupBy(h => h.NatalPoint)
                .OrderBy(g => Array.IndexOf(Bodies, g.Key))
                .Select(g => (object)new
                {
                    Title = $"Your natal {g.Key}", SortOrder = Array.IndexOf(Bodies, g.Key),
                    NatalPlanetHouse = HouseInfo(g.Key, HouseOf(g.Key), null, null), transitContent = g.Select(TransitOf).ToList()
                }).ToList();
            return new { ShortTerm = Group(true), LongTerm = Group(false) };
        }

        public static object Reminder(Hit h) => new
        {
            TransitingPlanet = h.Transiting, NatalPlanet = h.NatalPoint, h.Aspect, Title = $"{h.Transiting} {h.Aspect.ToLowerInvariant()} your {h.NatalPoint}",
            Subtitle = $"{Theme(h.Transiting)} and your {Theme(h.NatalPoint)}",
            content = $"{h.Transiting} {h.Verb} your {h.NatalPoint} until {h.End:MMM d}: a time when {Theme(h.Transiting)} touches your {Theme(h.NatalPoint)}.",
            StartDate = h.Start, EndDate = h.End, OrbStartDate = (DateTime?)h.Start, IsShortTerm = h.ShortTerm
        };

        /// <summary>The transits close to exact on a date.</summary>
        public List<object> Reminders(DateTime at) =>
            Hits(at).Where(h => Math.Abs(h.Delta) <= (h.ShortTerm ? 1.5 : 1)).Select(Reminder).ToList();

        /// <summary>The transits of the coming four weeks, for scheduling notifications.</summary>
        public List<object> UpcomingReminders(DateTime at) => Enumerable.Range(0, 5).SelectMany(w => Hits(at.AddDays(7 * w)))
            .DistinctBy(h => (h.Transiting, h.NatalPoint, h.Aspect)).Select(Reminder).ToList();

        public List<object> RelatedReminders(DateTime at, string? natal, string? transiting) => Hits(at)
            .Where(h => (h.NatalPoint == natal) != (h.Transiting == transiting)).Select(Reminder).ToList();

        object MoonSign(DateTime at, bool personal)
        {
            var moon = Positions(at)[1].Lon;
            var (sign, house) = (SignOf(moon), House(moon));
            var (start, end) = SignWindow(moon, Rate[1], at);
            return new
            {
                Title = personal ? $"Moon in your {Ord(house)} house" : $"Moon in {Signs[sign]}", TransitHouse = personal ? house.ToString() : null,
                TransitingPlanet = "Moon", TransitingSign = Signs[sign], StartDate = start, EndDate = end,
                DisplayAspect = personal ? $"Moon in the {Ord(house)} house" : $"Moon in {Signs[sign]}", DisplayTime = $"until {end:ddd, MMM d}",
                Content = personal ? $"Your feelings turn to {HouseThemes[house - 1]}; tend to it with {Traits[sign]}."
                    : $"The Moon in {Signs[sign]} colours everyone's mood with {Traits[sign]}."
            };
        }

        object SelfCare(string natal, string aspect, string verb, DateTime exact, double hours, string sign) => new
        {
            Title = $"Moon {verb} your {natal}", TransitPlanet = "Moon", AspectType = aspect, NatalPlanet = natal, StartDate = exact.AddHours(-hours),
            ExactTime = exact, EndDate = exact.AddHours(hours), DisplayAspect = $"Moon {aspect} {natal}", DisplayTime = $"{exact:MMM d, h:mm tt}",
            Content = $"With the Moon in {sign} meeting your {natal}, care for your {Theme(natal)} with {Traits[Array.IndexOf(Signs, sign)]}."
        };

        object Phase(DateTime at)
        {
            var sky = Positions(at);
            var past = Norm(Norm(sky[1].Lon - sky[0].Lon) + 22.5);
            var index = (int)(past / 45) % 8;
            var start = at.AddDays(-(past - index * 45) / 12.19);
            var (sign, trait) = (Signs[SignOf(sky[1].Lon)], Traits[SignOf(sky[1].Lon)]);
            return new
            {
                Title = $"Moon in {sign}", MoonPhase = PhaseNames[index], StartDate = start, EndDate = start.AddDays(45 / 12.19),
                Content = index switch
                {
                    0 => $"A new cycle begins in {sign}: set an intention around {trait}.",
                    4 => $"The full Moon in {sign} lights up what has grown since the new Moon.",
                    < 4 => $"The light grows: build on what you started with {trait}.",
                    _ => $"The light wanes: let go of what no longer needs {trait}."
                }
            };
        }

        static int PhaseIndex(DateTime at) => Positions(at) is var sky ? (int)(Norm(Norm(sky[1].Lon - sky[0].Lon) + 22.5) / 45) % 8 : 0;

        public object SkySection(DateTime at)
        {
            var sky = Positions(at);
            return Section("The current sky", new[] { 0, 2, 3, 4, 5, 6, 7, 8, 9 }.Select(i =>
            {
                var (sign, house) = (SignOf(sky[i].Lon), House(sky[i].Lon));
                var (start, end) = SignWindow(sky[i].Lon, Rate[i], at);
                var planet = Bodies[i];
                return (object)new
                {
                    Title = $"{planet} in {Signs[sign]}", TransitHouse = house.ToString(), TransitPlanet = planet, TransitingSign = Signs[sign],
                    StartDate = start, EndDate = end,
                    Content = new[]
                    {
                        new { Title = $"{planet} in {Signs[sign]}", Description = $"{planet} in {Signs[sign]} gives {Theme(planet)} a note of {Traits[sign]}." },
                        new { Title = "For everyone", Description = $"Expect {Theme(planet)} to move with {Traits[sign]} until {end:MMM d}." }
                    },
                    AdditionalModel = new
                    {
                        Title = $"{planet} in your {Ord(house)} house", TransitHouse = house.ToString(), TransitPlanet = planet, TransitingSign = Signs[sign],
                        StartDate = start, EndDate = end,
                        Content = new[] { new { Title = $"Your {Ord(house)} house", Description = $"{planet} stirs your {HouseThemes[house - 1]}." } }
                    }
                };
            }));
        }

        public object MoodSection(DateTime at, bool personal) =>
            Section(personal ? "Your mood" : "Collective mood", [MoonSign(at, personal)]);

        public object SelfCareSection(DateTime at)
        {
            var moon = Positions(at)[1].Lon;
            return Section("Self-care check-in", Enumerable.Range(0, 10)
                .Select(n => (Natal: Bodies[n], Aspect: AspectOf(Norm(moon - P[n].Lon), 8)))
                .Where(x => x.Aspect != null)
                .Select(x => SelfCare(x.Natal, x.Aspect!.Value.Name, x.Aspect.Value.Verb, at.AddDays(-x.Aspect.Value.Delta / Rate[1]), 15, Signs[SignOf(moon)])));
        }

        public object Daily(DateTime at) => new
        {
            CurrentSky = SkySection(at), CurrentMoodSign = MoodSection(at, false), CurrentMoodHouse = MoodSection(at, true),
            CurrentSelfCare = SelfCareSection(at), CurrentMoonPhase = new[] { Phase(at) }
        };

        /// <summary>The Moon's signs of the coming week.</summary>
        public object MoodNotifications(DateTime at) =>
            Section("Moon sign", Changes(at, 7, t => SignOf(Positions(t)[1].Lon)).Select(t => MoonSign(t, false)));

        /// <summary>The moments, six hours apart over the coming days, at which a value changes (the first one too).</summary>
        static IEnumerable<DateTime> Changes(DateTime at, int days, Func<DateTime, int> value)
        {
            var last = -1;
            for (var t = at; t < at.AddDays(days); t = t.AddHours(6))
            {
                var current = value(t);
                if (current != last)
                    yield return t;
                last = current;
            }
        }

        /// <summary>The Moon's conjunctions with the natal planets in the coming week.</summary>
        public object SelfCareNotifications(DateTime at)
        {
            var moon = Positions(at)[1].Lon;
            return Section("Moon check-in", Enumerable.Range(0, 10)
                .Select(n => (Natal: Bodies[n], Exact: at.AddDays(Norm(P[n].Lon - moon) / Rate[1])))
                .Where(x => x.Exact < at.AddDays(7)).OrderBy(x => x.Exact)
                .Select(x => SelfCare(x.Natal, "Conjunct", "joins", x.Exact, 12, Signs[SignOf(Positions(x.Exact)[1].Lon)])));
        }

        /// <summary>The Moon's phases of the coming month.</summary>
        public List<object> PhaseNotifications(DateTime at) => Changes(at, 30, PhaseIndex).Select(t => Phase(t)).ToList();

        public object ChartContent()
        {
            static object Card(int index, string title, string icon, string text) => new { Index = index, Title = title, Font = "fa-solid", Icon = icon, Description = text };
            return new
            {
                SignContent = Points.Select(p => new
                {
                    NatalPlanet = p, Sign = SignName(p), Intro = $"Their {p} speaks of {Theme(p)}.",
                    Header = p == "Ascendant" ? $"{SignName(p)} Rising" : $"{p} in {SignName(p)}",
                    Cards = new[]
                    {
                        Card(0, "Their nature", "fa-star", $"{p} in {SignName(p)} gives their {Theme(p)} {Traits[SignOf(Lon(p))]}."),
                        Card(1, "With you", "fa-heart", $"Meet their {Theme(p)} with {Traits[(SignOf(Lon(p)) + 4) % 12]}.")
                    }
                }).ToList(),
                HouseContent = Points.Where(p => p is not ("Ascendant" or "Midheaven")).Select(p => new
                {
                    NatalPlanet = p, HouseId = HouseOf(p), Header = $"{p} in the {Ord(HouseOf(p))} house",
                    Cards = new[] { Card(0, "Where it shows", "fa-house", $"Their {Theme(p)} plays out in {HouseThemes[HouseOf(p) - 1]}.") }
                }).ToList()
            };
        }

        /// <summary>This chart (the viewer's) against another, point by point.</summary>
        public object ComparisonChart(Natal other, string name) => new
        {
            Title = $"You and {name}", Body = $"Your Sun in {SignName("Sun")} and {name}'s Sun in {other.SignName("Sun")}, point by point.",
            Comparisons = ComparedPoints.Select((p, i) => new { Index = i, Planet = p, PrimaryUserSign = TimedSign(p), SecondaryUserSign = other.TimedSign(p) }).ToList()
        };

        /// <summary>The sign of a point; none for Moon and Rising when the birth time is unknown.</summary>
        string? TimedSign(string point) => HasTime || point is not ("Moon" or "Rising") ? SignName(point) : null;

        public object Comparison(Natal other, string planet, string name)
        {
            var (mine, theirs) = (SignOf(Lon(planet)), SignOf(other.Lon(planet)));
            var apart = Math.Min((theirs - mine + 12) % 12, (mine - theirs + 12) % 12) * 30;
            var (_, kind, verb) = Aspects.Where(a => a.Angle == apart).DefaultIfEmpty((apart, "Mixed", "meets")).First();
            return new
            {
                ChartComparison = new
                {
                    PrimaryUserPlanet = planet, RelatedUserPlanet = planet, PrimaryUserSign = Signs[mine], RelatedUserSign = Signs[theirs],
                    Intro = $"How your {Theme(planet)} and {name}'s meet.", Header = $"Your {planet} and {name}'s {planet}",
                    Subheader = $"{Signs[mine]} {verb} {Signs[theirs]} ({kind.ToLowerInvariant()})",
                    Cards = new[]
                    {
                        new { Index = 0, Title = "Where you meet", Font = "fa-solid", Icon = "fa-handshake", Description = $"Your {Traits[mine]} {verb} their {Traits[theirs]}." },
                        new { Index = 1, Title = "Where you differ", Font = "fa-solid", Icon = "fa-scale-balanced", Description = $"Where you bring {Traits[mine]}, {name} brings {Traits[theirs]}." },
                        new { Index = 2, Title = "Growing together", Font = "fa-solid", Icon = "fa-seedling", Description = $"Share your {Theme(planet)} openly and let {Signs[theirs]} teach {Signs[mine]}." }
                    }
                }
            };
        }
    }
}
