/*
 * String constants for calls to Google's Places and Time Zone web services: relative endpoint
 * paths, query parameter keys, place type names and response status codes. Callers build requests
 * from these values and check responses against them.
 */
namespace Eldetec.Utilities.Constants;

public static class GoogleConstants
{
    #region Endpoints
    
    public const string PlaceSearch = "place/autocomplete/json";
    public const string PlaceDetails = "place/details/json";
    public const string TimeZone = "timezone/json";
    
    #endregion
    
    #region Query Parameters
    
    /// <summary>
    /// Comma-separated list that limits a Place Details response to geometry and UTC offset.
    /// </summary>
    public const string PlaceDetailsRequiredFields = "geometry,utc_offset";
    
    #endregion
    
    #region Types
    
    public const string LocalityType = "locality";
    public const string SublocalityType = "sublocality";
    public const string Neighborhood = "neighborhood";
    public const string AdministrativeAreaLevel3Type = "administrative_area_level_3";
    /// <summary>
    /// This is the key of the types parameter or field, not a type value.
    /// </summary>
    public const string Types = "types";

    #endregion
    
    #region Response Properties
    
    public const string Input = "input";
    
    #endregion
    
    #region Query Parameter Keys
    
    public const string Key = "key";
    
    #endregion
    
    #region ResponseCodes

    /// <summary>
    /// Values of the status field in Google web service responses; ZERO_RESULTS means the call
    /// succeeded but matched nothing.
    /// </summary>
    public static class ResponseCode
    {
        public const string Ok = "OK";
        public const string ZeroResults = "ZERO_RESULTS";

    }
    
    #endregion
}
