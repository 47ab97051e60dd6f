/*
 * Wraps a link-shortening web API behind one shared instance. SetApiKey must run first: it creates
 * the HttpClient carrying the API key header and sets the base URL that the create, update, delete
 * and deferred-link calls append paths to. Those calls send JSON, and the create, update and
 * delete calls turn every failure into a plain Exception.
 */
using System.Text.Json;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Storage;
using System.Net.Http.Json;

namespace LormeMex.Maui
{
    public class LormeMex
    {
        static LormeMex _instance;
        /// <summary>
        /// _instance is declared first and is still null here, so the initializer creates one
        /// instance when the class is first used.
        /// </summary>
        public static LormeMex Instance = (_instance ?? (_instance = new LormeMex()));

        /// <summary>
        /// Invoked by CheckForDeferredDeepLinkAsync with each link it finds, besides any callback
        /// given to SetApiKey.
        /// </summary>
        public Action<Link> OnDeferredLink;

        internal const string DefaultApiUrl = "https://shortener.example";

        private string _baseApiUrl = DefaultApiUrl;

        private string _apiKey;

        private HttpClient _httpClient;

        public void SetApiKey(string apiKey, Action<Link> onDeferredLinkFound = null, string baseApiUrl = DefaultApiUrl)
        {
            _apiKey = apiKey;
            _baseApiUrl = baseApiUrl;
            // Each call creates a new client, so a later call changes key and base URL for all
            // following requests.
            _httpClient = new HttpClient();
            _httpClient.DefaultRequestHeaders.Add("X-API-KEY", _apiKey);

            if (onDeferredLinkFound != null)
            {
                // The discarded task lets SetApiKey return at once; the callback runs on a
                // thread-pool thread and only when a link is found.
                _ = Task.Run(async () =>
                {
                    var link = await CheckForDeferredDeepLinkAsync();
                    if (link != null)
                    {
                        onDeferredLinkFound(link);
                    }
                });
            }
        }

        public async void HandleUniversalLink(string url, Action<Exception, Link> OnFinished)
        {
            try
            {
                var response = await _httpClient.GetAsync(url + "/GetLink");

                if (response.IsSuccessStatusCode)
                {
                    var link = await response.Content.ReadFromJsonAsync<Link>();
                    if (link != null)
                    {
                        OnFinished(null, link);
                    }
                }
                else
                {
                    OnFinished?.Invoke(new Exception($"Error retrieving deep link: {response.StatusCode}"), null);
                }
            }
            catch (Exception ex)
            {
                OnFinished?.Invoke(new Exception($"Error retrieving deep link: {ex.Message}"), null);
            }

        }

        public async Task<CreateOrUpdateLinkResponse> CreateLinkAsync(CreateLinkRequest link)
        {


            // This check sits outside the try, so the caller gets this exact message before any
            // request is sent.
            if (!link.AppId.HasValue || link.AppId.Value == 0)
            {
                throw new Exception("App Id must be valid");
            }

            try
            {


                var response = await _httpClient.PostAsync(_baseApiUrl + "/Link", JsonContent.Create(link));

                if (response.IsSuccessStatusCode)
                {
                    return await response.Content.ReadFromJsonAsync<CreateOrUpdateLinkResponse>();
                }

                throw new Exception("There was a problem creating the link");
            }
            catch (Exception ex)
            {
                // This catch also receives the non-success exception above, so network errors and
                // rejected requests give the same message, without the original exception.
                throw new Exception("There was a problem creating the link");
            }

        }

        public async Task<CreateOrUpdateLinkResponse> UpdateLinkAsync(int linkId, CreateLinkRequest link)
        {


            if (!link.AppId.HasValue || link.AppId.Value == 0)
            {
                throw new Exception("App Id must be valid.");
            }

            if (linkId == 0)
            {
                throw new Exception("linkId must be valid.");
            }

            try
            {


                // For linkId 42 this sends PUT to the base URL plus "/Link/42".
                var response = await _httpClient.PutAsync($"{_baseApiUrl}/Link/{linkId}", JsonContent.Create(link));

                if (response.IsSuccessStatusCode)
                {
                    return await response.Content.ReadFromJsonAsync<CreateOrUpdateLinkResponse>();
                }

                throw new Exception("There was a problem updating the link");
            }
            catch (Exception ex)
            {
                throw new Exception("There was a problem updating the link");
            }
        }

        public async Task DeleteLinkAsync(int linkId)
        {



            if (linkId == 0)
            {
                throw new Exception("linkId must be valid.");
            }

            try
            {
                var response = await _httpClient.DeleteAsync($"{_baseApiUrl}/Link/{linkId}");

                if (!response.IsSuccessStatusCode)
                {

                    throw new Exception("There was a problem deleting the link");
                }

            }
            catch (Exception ex)
            {
                throw new Exception("There was a problem deleting the link");
            }

        }

        public async Task<Link> CheckForDeferredDeepLinkAsync()
        {
            // Without an API key no request is made and null is returned.
            if (!string.IsNullOrEmpty(_apiKey))
            {

                var fingerprint = await GetDeviceFingerprintAsync();

                var response = await _httpClient.PostAsync($"{_baseApiUrl}/Link/checkdeferred", JsonContent.Create(fingerprint));

                // Only a 200 response is read as a link; other success codes such as 204 return
                // null.
                if (response.IsSuccessStatusCode && response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    var link = await response.Content.ReadFromJsonAsync<Link>();
                    if (OnDeferredLink != null)
                    {
                        OnDeferredLink(link);
                    }
                    return link;
                }
            }
            return null;
        }

        private async Task<DeviceFingerprint> GetDeviceFingerprintAsync()
        {
            string screenResolution = "";

            // Display metrics are read on the main thread; dividing pixels by density gives
            // device-independent units, e.g. 1080x2340 pixels at density 3 gives "360x780".
            await MainThread.InvokeOnMainThreadAsync(() =>
            {
                var displayInfo = DeviceDisplay.Current.MainDisplayInfo;
                double screenWidth = displayInfo.Width / displayInfo.Density;
                double screenHeight = displayInfo.Height / displayInfo.Density;
                screenResolution = $"{screenWidth}x{screenHeight}";
            });
            string timeZone = TimeZoneInfo.Local.Id;

            return new DeviceFingerprint
            {

                ScreenResolution = screenResolution,

                Timezone = timeZone,
                IpAddress = "0.0.0.0"
            };
        }

        /// <summary>
        /// Body posted to the deferred-link check; LinkId is not set when it is built, so it is
        /// sent as 0.
        /// </summary>
        internal class DeviceFingerprint
        {
            public string IpAddress { get; set; }
            public string ScreenResolution { get; set; }
            public string Timezone { get; set; }
            public int LinkId { get; set; }
        }
    }
}
