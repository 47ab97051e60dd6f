/*
 * Holds a key and URL pair mapped from lowercase JSON names, with observable setters.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Newtonsoft.Json;

namespace Eldetec.Models.Response;

public class PreSignedUrlModelResponse : ObservableObject
{
    
    private string key;
    [JsonProperty("key")]
    public string Key
    {
        get { return key; }
        set
        {
            // An ordinal comparison, so a value that differs only in case counts as new and raises
            // a notification.
            if (string.Equals(key, value, StringComparison.Ordinal))
            {
                return;
            }

            key = value;
            OnPropertyChanged(nameof(Key));
        }
    }

    /// <summary>
    /// Set independently of Key; nothing here checks that the two values belong together.
    /// </summary>
    private string url;
    [JsonProperty("url")]
    public string Url
    {
        get { return url; }
        set
        {
            if (string.Equals(url, value, StringComparison.Ordinal))
            {
                return;
            }

            url = value;
            OnPropertyChanged(nameof(Url));
        }
    }
}
