/*
 * Gathers the fixed values the app reads by name: contact and page targets, string keys for hubs,
 * transits, messages, fonts, images and in-app products, and a large set of color properties. The
 * colors are not stored here. Each color property passes its own name to
 * ResourceHelper.GetResourceValue<Color>, so the lookup happens at the moment of reading, against
 * whatever resources that helper consults. Many string constants are built with nameof, so their
 * value is exactly the identifier. Product, image and icon constants are literals, so their text
 * does not depend on the member name. Renaming a nameof constant or a color property therefore
 * also changes the key it carries.
 */
using Eldetec.Utilities.Helpers;
using Microsoft.Maui.Graphics;

namespace Eldetec.Utilities.Constants;

/// <summary>
/// Holds only constants, two static date fields and computed color getters, so there is no
/// construction step and no per-instance state to set up or reset.
/// </summary>
public static class AppConstants
{
    /// <summary>
    /// The value is a single dotted name with no directory part. Editing it changes which settings
    /// source is named wherever this constant is read.
    /// </summary>
    public const string AppSettingsPath = "Eldetec.appsettings.json";

    /// <summary>
    /// The contact address and external pages are plain literals. Editing them changes the targets
    /// without touching any resource key or nameof-based value.
    /// </summary>
    public const string ContactUsMailId = "support@starbond.example";
    public const string PrivacyPolicyPage = "https://www.starbond.example/privacy-policy";
    public const string TermsAndConditionPage = "https://www.starbond.example/terms-and-conditions";
    public const string AppStorePage = "https://apps.apple.com/us/app/eldetec-relate-deeper/id0000000000";
    public const string VitalCheckPage = "https://www.vitalchek.com/order_main.aspx?eventtype=BIRTH";
    public const string GoogleRedeemPage = "https://play.google.com/redeem";
    public const string AppLinkUrl = "https://link.starbond.example";

    /// <summary>
    /// This string uses a settings scheme rather than https. It only has meaning where the platform
    /// handles that scheme, which the iOS suffix on the name reflects.
    /// </summary>
    public const string NotificationSettingsiOS = "app-settings:root=NOTIFICATIONS_ID";

    /// <summary>
    /// Each color is a getter, not a field. Every read calls
    /// ResourceHelper.GetResourceValue&lt;Color&gt; with nameof of the property, so ChetwodeBlue
    /// looks up the key "ChetwodeBlue". A resource under that exact name is needed for the value to
    /// resolve, and renaming the property renames the key. Nothing is cached in this class, so a
    /// changed resource value is picked up on the next read.
    /// </summary>
    public static Color ChetwodeBlue => ResourceHelper.GetResourceValue<Color>(nameof(ChetwodeBlue));
    public static Color SonicSilver => ResourceHelper.GetResourceValue<Color>(nameof(SonicSilver));
    public static Color Silver => ResourceHelper.GetResourceValue<Color>(nameof(Silver));
    public static Color MattBlack => ResourceHelper.GetResourceValue<Color>(nameof(MattBlack));
    public static Color AquarellePurple => ResourceHelper.GetResourceValue<Color>(nameof(AquarellePurple));
    public static Color ChateauGreen => ResourceHelper.GetResourceValue<Color>(nameof(ChateauGreen));
    public static Color Aluminium => ResourceHelper.GetResourceValue<Color>(nameof(Aluminium));
    public static Color VenetianRed => ResourceHelper.GetResourceValue<Color>(nameof(VenetianRed));
    public static Color GulfBlue => ResourceHelper.GetResourceValue<Color>(nameof(GulfBlue));
    public static Color BlackRussian => ResourceHelper.GetResourceValue<Color>(nameof(BlackRussian));
    public static Color WildBlueYonder => ResourceHelper.GetResourceValue<Color>(nameof(WildBlueYonder));
    public static Color PeachAsh => ResourceHelper.GetResourceValue<Color>(nameof(PeachAsh));
    public static Color Tuscany => ResourceHelper.GetResourceValue<Color>(nameof(Tuscany));
    public static Color Opium => ResourceHelper.GetResourceValue<Color>(nameof(Opium));
    public static Color Eigengrau => ResourceHelper.GetResourceValue<Color>(nameof(Eigengrau));
    public static Color DesertStorm => ResourceHelper.GetResourceValue<Color>(nameof(DesertStorm));
    public static Color Schooner => ResourceHelper.GetResourceValue<Color>(nameof(Schooner));
    public static Color DimGray => ResourceHelper.GetResourceValue<Color>(nameof(DimGray));
    public static Color Periwinkle => ResourceHelper.GetResourceValue<Color>(nameof(Periwinkle));
    public static Color Gumbo => ResourceHelper.GetResourceValue<Color>(nameof(Gumbo));
    public static Color Biscay => ResourceHelper.GetResourceValue<Color>(nameof(Biscay));
    public static Color FloralWhite => ResourceHelper.GetResourceValue<Color>(nameof(FloralWhite));
    public static Color Shocking => ResourceHelper.GetResourceValue<Color>(nameof(Shocking));
    public static Color YellowOrange => ResourceHelper.GetResourceValue<Color>(nameof(YellowOrange));
    public static Color LightBlue => ResourceHelper.GetResourceValue<Color>(nameof(LightBlue));
    /// <summary>
    /// Black, White and Transparent go through the same resource lookup as every other entry. They
    /// are not taken from the graphics library's built-in Colors, so they follow whatever the
    /// resources define under those names.
    /// </summary>
    public static Color Black => ResourceHelper.GetResourceValue<Color>(nameof(Black));
    public static Color White => ResourceHelper.GetResourceValue<Color>(nameof(White));
    public static Color Transparent => ResourceHelper.GetResourceValue<Color>(nameof(Transparent));
    /// <summary>
    /// From here the palette moves to tonal families with numeric suffixes, such as Gray800 down to
    /// Gray100. The suffix is part of the resource key, so each step has to be defined under that
    /// exact name, for example "Gray800".
    /// </summary>
    public static Color White900 => ResourceHelper.GetResourceValue<Color>(nameof(White900));
    public static Color Cream500 => ResourceHelper.GetResourceValue<Color>(nameof(Cream500));
    public static Color Cream400 => ResourceHelper.GetResourceValue<Color>(nameof(Cream400));
    public static Color Cream300 => ResourceHelper.GetResourceValue<Color>(nameof(Cream300));
    public static Color Cream200 => ResourceHelper.GetResourceValue<Color>(nameof(Cream200));
    public static Color Cream100 => ResourceHelper.GetResourceValue<Color>(nameof(Cream100));
    public static Color Black900 => ResourceHelper.GetResourceValue<Color>(nameof(Black900));
    public static Color Gray800 => ResourceHelper.GetResourceValue<Color>(nameof(Gray800));
    public static Color Gray700 => ResourceHelper.GetResourceValue<Color>(nameof(Gray700));
    public static Color Gray600 => ResourceHelper.GetResourceValue<Color>(nameof(Gray600));
    public static Color Gray500 => ResourceHelper.GetResourceValue<Color>(nameof(Gray500));
    public static Color Gray400 => ResourceHelper.GetResourceValue<Color>(nameof(Gray400));
    public static Color Gray300 => ResourceHelper.GetResourceValue<Color>(nameof(Gray300));
    public static Color Gray200 => ResourceHelper.GetResourceValue<Color>(nameof(Gray200));
    public static Color Gray100 => ResourceHelper.GetResourceValue<Color>(nameof(Gray100));
    public static Color Chartreuse900 => ResourceHelper.GetResourceValue<Color>(nameof(Chartreuse900));
    public static Color Chartreuse800 => ResourceHelper.GetResourceValue<Color>(nameof(Chartreuse800));
    public static Color Chartreuse700 => ResourceHelper.GetResourceValue<Color>(nameof(Chartreuse700));
    public static Color Chartreuse600 => ResourceHelper.GetResourceValue<Color>(nameof(Chartreuse600));
    public static Color Chartreuse500 => ResourceHelper.GetResourceValue<Color>(nameof(Chartreuse500));
    public static Color Chartreuse400 => ResourceHelper.GetResourceValue<Color>(nameof(Chartreuse400));
    public static Color Chartreuse300 => ResourceHelper.GetResourceValue<Color>(nameof(Chartreuse300));
    public static Color Chartreuse200 => ResourceHelper.GetResourceValue<Color>(nameof(Chartreuse200));
    public static Color Chartreuse100 => ResourceHelper.GetResourceValue<Color>(nameof(Chartreuse100));
    public static Color Burgundy900 => ResourceHelper.GetResourceValue<Color>(nameof(Burgundy900));
    public static Color Burgundy800 => ResourceHelper.GetResourceValue<Color>(nameof(Burgundy800));
    public static Color Burgundy700 => ResourceHelper.GetResourceValue<Color>(nameof(Burgundy700));
    public static Color Burgundy600 => ResourceHelper.GetResourceValue<Color>(nameof(Burgundy600));
    public static Color Burgundy500 => ResourceHelper.GetResourceValue<Color>(nameof(Burgundy500));
    public static Color Burgundy400 => ResourceHelper.GetResourceValue<Color>(nameof(Burgundy400));
    public static Color Burgundy300 => ResourceHelper.GetResourceValue<Color>(nameof(Burgundy300));
    public static Color Burgundy200 => ResourceHelper.GetResourceValue<Color>(nameof(Burgundy200));
    public static Color Burgundy100 => ResourceHelper.GetResourceValue<Color>(nameof(Burgundy100));
    public static Color Orange900 => ResourceHelper.GetResourceValue<Color>(nameof(Orange900));
    public static Color Orange800 => ResourceHelper.GetResourceValue<Color>(nameof(Orange800));
    public static Color Orange700 => ResourceHelper.GetResourceValue<Color>(nameof(Orange700));
    public static Color Orange600 => ResourceHelper.GetResourceValue<Color>(nameof(Orange600));
    public static Color Orange500 => ResourceHelper.GetResourceValue<Color>(nameof(Orange500));
    public static Color Orange400 => ResourceHelper.GetResourceValue<Color>(nameof(Orange400));
    public static Color Orange300 => ResourceHelper.GetResourceValue<Color>(nameof(Orange300));
    public static Color Orange200 => ResourceHelper.GetResourceValue<Color>(nameof(Orange200));
    public static Color Orange100 => ResourceHelper.GetResourceValue<Color>(nameof(Orange100));
    public static Color Blue900 => ResourceHelper.GetResourceValue<Color>(nameof(Blue900));
    public static Color Blue800 => ResourceHelper.GetResourceValue<Color>(nameof(Blue800));
    public static Color Blue700 => ResourceHelper.GetResourceValue<Color>(nameof(Blue700));
    public static Color Blue600 => ResourceHelper.GetResourceValue<Color>(nameof(Blue600));
    public static Color Blue500 => ResourceHelper.GetResourceValue<Color>(nameof(Blue500));
    public static Color Blue400 => ResourceHelper.GetResourceValue<Color>(nameof(Blue400));
    public static Color Blue300 => ResourceHelper.GetResourceValue<Color>(nameof(Blue300));
    public static Color Blue200 => ResourceHelper.GetResourceValue<Color>(nameof(Blue200));
    public static Color Blue100 => ResourceHelper.GetResourceValue<Color>(nameof(Blue100));
    public static Color Gold900 => ResourceHelper.GetResourceValue<Color>(nameof(Gold900));
    public static Color Gold800 => ResourceHelper.GetResourceValue<Color>(nameof(Gold800));
    public static Color Gold700 => ResourceHelper.GetResourceValue<Color>(nameof(Gold700));
    public static Color Gold600 => ResourceHelper.GetResourceValue<Color>(nameof(Gold600));
    public static Color Gold500 => ResourceHelper.GetResourceValue<Color>(nameof(Gold500));
    public static Color Gold400 => ResourceHelper.GetResourceValue<Color>(nameof(Gold400));
    public static Color Gold300 => ResourceHelper.GetResourceValue<Color>(nameof(Gold300));
    public static Color Gold200 => ResourceHelper.GetResourceValue<Color>(nameof(Gold200));
    public static Color Gold100 => ResourceHelper.GetResourceValue<Color>(nameof(Gold100));
    public static Color Red900 => ResourceHelper.GetResourceValue<Color>(nameof(Red900));
    public static Color Red800 => ResourceHelper.GetResourceValue<Color>(nameof(Red800));
    public static Color Red700 => ResourceHelper.GetResourceValue<Color>(nameof(Red700));
    public static Color Red600 => ResourceHelper.GetResourceValue<Color>(nameof(Red600));
    public static Color Red500 => ResourceHelper.GetResourceValue<Color>(nameof(Red500));
    public static Color Red400 => ResourceHelper.GetResourceValue<Color>(nameof(Red400));
    public static Color Red300 => ResourceHelper.GetResourceValue<Color>(nameof(Red300));
    public static Color Red200 => ResourceHelper.GetResourceValue<Color>(nameof(Red200));
    public static Color Red100 => ResourceHelper.GetResourceValue<Color>(nameof(Red100));
    public static Color Pink900 => ResourceHelper.GetResourceValue<Color>(nameof(Pink900));
    public static Color Pink800 => ResourceHelper.GetResourceValue<Color>(nameof(Pink800));
    public static Color Pink700 => ResourceHelper.GetResourceValue<Color>(nameof(Pink700));
    public static Color Pink600 => ResourceHelper.GetResourceValue<Color>(nameof(Pink600));
    public static Color Pink500 => ResourceHelper.GetResourceValue<Color>(nameof(Pink500));
    public static Color Pink400 => ResourceHelper.GetResourceValue<Color>(nameof(Pink400));
    public static Color Pink300 => ResourceHelper.GetResourceValue<Color>(nameof(Pink300));
    public static Color Pink200 => ResourceHelper.GetResourceValue<Color>(nameof(Pink200));
    public static Color Pink100 => ResourceHelper.GetResourceValue<Color>(nameof(Pink100));
    /// <summary>
    /// The green family runs down to a 50 step below 100. Its key is still just the property name,
    /// so Green50 looks up "Green50".
    /// </summary>
    public static Color Green900 => ResourceHelper.GetResourceValue<Color>(nameof(Green900));
    public static Color Green700 => ResourceHelper.GetResourceValue<Color>(nameof(Green700));
    public static Color Green600 => ResourceHelper.GetResourceValue<Color>(nameof(Green600));
    public static Color Green500 => ResourceHelper.GetResourceValue<Color>(nameof(Green500));
    public static Color Green400 => ResourceHelper.GetResourceValue<Color>(nameof(Green400));
    public static Color Green300 => ResourceHelper.GetResourceValue<Color>(nameof(Green300));
    public static Color Green200 => ResourceHelper.GetResourceValue<Color>(nameof(Green200));
    public static Color Green100 => ResourceHelper.GetResourceValue<Color>(nameof(Green100));
    public static Color Green50 => ResourceHelper.GetResourceValue<Color>(nameof(Green50));

    /// <summary>
    /// This is a static field rather than const because C# does not allow DateTime constants. It is
    /// initialized once, before the class is first used.
    /// </summary>
    public static DateTime MinimumDate = new(1900, 1, 1);

    /// <summary>
    /// This is the upper bound paired with MinimumDate. The year-month-day constructor gives both
    /// values midnight as the time of day and DateTimeKind.Unspecified, so comparing them with
    /// local or UTC values treats them as plain calendar dates.
    /// </summary>
    public static DateTime MaximumDate = new(2100, 12, 31);

    /// <summary>
    /// This key is a literal rather than nameof. Renaming the constant leaves the key "custom"
    /// unchanged; only editing the string changes what is looked up.
    /// </summary>
    public const string OneSignalPayloadKey = "custom";

    /// <summary>
    /// This is a one-letter literal key. Like OneSignalPayloadKey, its value is fixed text that
    /// does not follow the constant's name.
    /// </summary>
    public const string OneSignalAdditionalDataKey = "a";

    //Hub keys
    public const string Tab = nameof(Tab);
    /// <summary>
    /// Hub keys use nameof, so each value equals its identifier: Daily is "Daily" and MoonInSign is
    /// "MoonInSign". Any stored or compared text that uses these keys stays in step only while the
    /// member names stay unchanged.
    /// </summary>
    public const string Panel = nameof(Panel);
    public const string Content = nameof(Content);
    public const string Daily = nameof(Daily);
    public const string MyChart = nameof(MyChart);
    public const string Transits = nameof(Transits);
    public const string Relationships = nameof(Relationships);
    public const string MoonInSign = nameof(MoonInSign);
    public const string MoonInHouse = nameof(MoonInHouse);
    public const string MoonPhase = nameof(MoonPhase);
    public const string MoonConjunction = nameof(MoonConjunction);
    public const string TransitReminders = nameof(TransitReminders);
    public const string CurrentSky = nameof(CurrentSky);

    //Transit keys
    public const string Title = nameof(Title);
    /// <summary>
    /// Transit keys follow the same nameof pattern: Title is the string "Title" and TransitHouse is
    /// "TransitHouse". Renaming any of them changes the key text.
    /// </summary>
    public const string Date = nameof(Date);
    public const string TransitSign = nameof(TransitSign);
    public const string TransitHouse = nameof(TransitHouse);
    public const string TransitPlanet = nameof(TransitPlanet);
    public const string NatalPlanet = nameof(NatalPlanet);

    //Messages
    public const string OnBirthTimeUpdatedMessage = nameof(OnBirthTimeUpdatedMessage);

    //In app products
    public const string MontlyIdentifier = "monthly_eldetec_all_access";
    /// <summary>
    /// Product identifiers are literals whose wording does not follow one pattern. The monthly one
    /// puts the period first, while the yearly, quarterly and early-bird ones put it last. None can
    /// therefore be built from another by swapping a single word.
    /// </summary>
    public const string YearlyIdentifier = "eldetec_all_access_yearly";
    public const string QuarterlyIdentifier = "eldetec_all_access_quarterly";
    public const string EarlyBirdIdentifier = "eldetec_all_access_early_bird";

    //Fonts
    public const string LatoLight = nameof(LatoLight);
    /// <summary>
    /// Font constants are nameof values, so LatoLight is "LatoLight". They carry the font name as
    /// text, so each has to match the name its font is registered under for a FontFamily lookup to
    /// find it.
    /// </summary>
    public const string LatoLightItalic = nameof(LatoLightItalic);
    public const string LatoItalic = nameof(LatoItalic);
    public const string LatoRegular = nameof(LatoRegular);
    public const string LatoMedium = nameof(LatoMedium);
    public const string LatoMediumItalic = nameof(LatoMediumItalic);
    public const string LatoSemiBold = nameof(LatoSemiBold);
    public const string LatoSemiBoldItalic = nameof(LatoSemiBoldItalic);
    public const string LatoBold = nameof(LatoBold);
    public const string LatoBoldItalic = nameof(LatoBoldItalic);
    public const string LatoBlack = nameof(LatoBlack);

    /// <summary>
    /// These are icon font families, one constant per style. Again the value is the member name, so
    /// FontAwesomeSolid is "FontAwesomeSolid".
    /// </summary>
    public const string FontAwesomeBrands = nameof(FontAwesomeBrands);
    public const string FontAwesomeDuotone = nameof(FontAwesomeDuotone);
    public const string FontAwesomeLight = nameof(FontAwesomeLight);
    public const string FontAwesomeRegular = nameof(FontAwesomeRegular);
    public const string FontAwesomeSolid = nameof(FontAwesomeSolid);
    public const string FontAwesomeThin = nameof(FontAwesomeThin);

    /// <summary>
    /// Sharp variants are separate names, not an option on the families above. Using one means
    /// passing a different constant, for example FontAwesomeSharpSolid instead of FontAwesomeSolid.
    /// </summary>
    public const string FontAwesomeSharpLight = nameof(FontAwesomeSharpLight);
    public const string FontAwesomeSharpRegular = nameof(FontAwesomeSharpRegular);
    public const string FontAwesomeSharpSolid = nameof(FontAwesomeSharpSolid);
    public const string FontAwesomeSharpThin = nameof(FontAwesomeSharpThin);

    /// <summary>
    /// Only regular, medium and semibold weights have constants here. Medium and semibold come in
    /// upright and italic pairs, and the italic for Regular is the plain PlayfairDisplayItalic.
    /// </summary>
    public const string PlayfairDisplayItalic = nameof(PlayfairDisplayItalic);
    public const string PlayfairDisplayRegular = nameof(PlayfairDisplayRegular);
    public const string PlayfairDisplayMedium = nameof(PlayfairDisplayMedium);
    public const string PlayfairDisplayMediumItalic = nameof(PlayfairDisplayMediumItalic);
    public const string PlayfairDisplaySemiBold = nameof(PlayfairDisplaySemiBold);
    public const string PlayfairDisplaySemiBoldItalic = nameof(PlayfairDisplaySemiBoldItalic);

    //Background Images
    public const string Clouds = "bg_clouds";
    /// <summary>
    /// Background image names are literals with a bg_ prefix and no file extension. The string is
    /// the image's base name, and renaming the constant does not change it.
    /// </summary>
    public const string Paywall = "bg_paywall";
    public const string NoiseTexture = "bg_noise_texture";
    public const string TransitsTop = "bg_transits_top";
    public const string TransitsBottom = "bg_transits_bottom";
    public const string Splash = "bg_splash";

    //Icons
    public const string LockQuestion = "ic_lock_question";
    /// <summary>
    /// Most icon names carry an ic_ prefix, but SouthNode and NorthNode below do not. The prefix
    /// therefore cannot be assumed for every icon.
    /// </summary>
    public const string PowerPlanet = "ic_power_planet";
    public const string SouthNode = "south_node";
    public const string NorthNode = "north_node";
    public const string Trine = "ic_trine";
    public const string Square = "ic_square";
    public const string Sextile = "ic_sextile";
    public const string Opposition = "ic_opposition";
    public const string Conjunction = "ic_conjunction";
    public const string MyChartIcon = "ic_my_chart";
    public const string DailyIcon = "ic_daily";
    public const string ConnectionsIcon = "ic_connections";
    public const string BirthChartIcon = "ic_birth_chart";
    public const string CompareChartIcon = "ic_compare_charts";
    public const string GiftsChallengesIcon = "ic_gifts_challenges";
    public const string MoreChartsIcon = "ic_more_charts";
    public const string TimeScrollIcon = "ic_time_scroll";
    public const string TransitRemindersIcon = "ic_transit_reminders";
    /// <summary>
    /// There are eight moon phase icons. They are listed alphabetically rather than in cycle order,
    /// so their position here says nothing about the sequence of phases.
    /// </summary>
    public const string MoonFirstQuarterIcon = "ic_moon_first_quarter";
    public const string MoonFullIcon = "ic_moon_full";
    public const string MoonLastQuarterIcon = "ic_moon_last_quarter";
    public const string MoonNewIcon = "ic_moon_new";
    public const string MoonWaningCrescentIcon = "ic_moon_waning_crescent";
    public const string MoonWaningGibbousIcon = "ic_moon_waning_gibbous";
    public const string MoonWaxingCrescentIcon = "ic_moon_waxing_crescent";
    public const string MoonWaxingGibbousIcon = "ic_moon_waxing_gibbous";

    //Images
    public const string Connections = "img_connections";
    /// <summary>
    /// Image names use an img_ prefix, except EldetecAstrology, whose value has no prefix at all.
    /// </summary>
    public const string AspectHelperVenus = "img_aspect_helper_venus";
    public const string AspectHelperNeptune = "img_aspect_helper_neptune";
    public const string EmptySet = "img_empty_set";
    public const string Blob = "img_blob";
    public const string IllustrationTransits = "img_illustration_transits";
    public const string EldetecAstrology = "eldetec_astrology";

    /// <summary>
    /// Gift identifiers are literals like the subscription identifiers above. This one includes a
    /// year in its text, so it names that single product rather than following a recurring pattern.
    /// </summary>
    public const string ValentineGiftIdentifier = "valentine_gift_subscription_2024";
    /// <summary>
    /// This value is the yearly subscription identifier plus a _gift suffix, so YearlyIdentifier is
    /// a prefix of it. A StartsWith test against "eldetec_all_access_yearly" would match both, so
    /// the two can only be told apart by comparing the full string.
    /// </summary>
    public const string YearlyGiftIdentifier = "eldetec_all_access_yearly_gift";
}
