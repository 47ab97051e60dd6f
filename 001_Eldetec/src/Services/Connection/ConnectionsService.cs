/*
 * Builds each connection route from the configured API base URL, the "connections" segment and any
 * further segments, then sends it through IApiService. Reads return the reply's Data, or null when
 * no reply object comes back. Add, delete and confirm calls throw the reply away. Flags and ids
 * travel as query parameters. Only InviteContactAsync catches exceptions; every other call lets
 * failures from the API service reach the caller.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Eldetec.Models.Configuration;
using Eldetec.Models.Data;
using Eldetec.Models.Request;
using Eldetec.Models.Response;
using Eldetec.Services.Api;
using Eldetec.Utilities.Extensions;
using Eldetec.Utilities.Helpers;

namespace Eldetec.Services.Connection
{
    /// <summary>
    /// Connection routes sit under the "connections" segment. Nothing is cached here: the callers
    /// keep what they fetch under their own cache keys.
    /// </summary>
    public class ConnectionsService : IConnectionsService
    {
        /// <summary>
        /// Segment names; Route appends them after Connections in the order they are given.
        /// </summary>
        private const string Connections = "connections";
        private const string Profile = "profile";
        private const string Chart = "chart";
        private const string WheelChart = "wheelchart";
        private const string Comparison = "comparison";
        private const string Confirm = "confirm";
        private const string Link = "link";
        private const string Invite = "invite";
        private const string Contacts = "contacts";
        private const string Status = "status";

        private readonly AppConfig _appConfig;
        private readonly IApiService _api;

        /// <summary>
        /// The base URL is not read here; Route reads it from the config on each call.
        /// </summary>
        public ConnectionsService(AppConfig appConfig, IApiService api)
        {
            _appConfig = appConfig;
            _api = api;
        }

        public async Task<ConnectionListResponse> GetConnectionsAsync()
        {
            // Route() with no segments is the bare connections route.
            var response = await _api.PrepareAndSendRequest<ConnectionListResponse>(HttpMethod.Get, Route().Uri, null);
            return response?.Data;
        }

        public async Task<ConnectionResponse> GetConnectionAsync(string id)
        {
            var response = await _api.PrepareAndSendRequest<ConnectionResponse>(HttpMethod.Get, Route(id).Uri, null);
            return response?.Data;
        }

        public async Task<ConnectionProfileResponse> GetConnectionProfileAsync(string id)
        {
            // Route(id, Profile) appends connections, then the id, then profile as path segments.
            var response = await _api.PrepareAndSendRequest<ConnectionProfileResponse>(HttpMethod.Get, Route(id, Profile).Uri, null);
            return response?.Data;
        }

        public async Task<ConnectionChartContent> GetConnectionChartContentAsync(string id)
        {
            var response = await _api.PrepareAndSendRequest<ConnectionChartContent>(HttpMethod.Get, Route(id, Chart).Uri, null);
            return response?.Data;
        }

        public async Task<WheelChartContent> GetConnectionWheelChartContentAsync(string id)
        {
            var response = await _api.PrepareAndSendRequest<WheelChartContent>(HttpMethod.Get, Route(id, WheelChart).Uri, null);
            return response?.Data;
        }

        public async Task<ConnectionChartComparisonContent> GetConnectionChartComparisonContentAsync(string id, string planet)
        {
            var builder = Route(id, Comparison);
            // The planet travels by its display text, e.g. "North Node".
            builder.AppendQueryParameter(nameof(planet), planet);

            var response = await _api.PrepareAndSendRequest<ConnectionChartComparisonContent>(HttpMethod.Get, builder.Uri, null);
            return response?.Data;
        }

        public async Task AddConnectionAsync(ConnectionRequest request)
        {
            // The reply is read as a ConnectionResponse and then dropped.
            await _api.PrepareAndSendRequest<ConnectionResponse>(HttpMethod.Post, Route().Uri, request);
        }

        public async Task DeleteChartAsync(string id, bool delete)
        {
            var builder = Route(id, Chart);
            // The flag is sent as the text "True" or "False", which is what bool.ToString gives.
            builder.AppendQueryParameter(nameof(delete), delete.ToString());

            // Typed as object because nothing is read from the reply.
            await _api.PrepareAndSendRequest<object>(HttpMethod.Delete, builder.Uri, null);
        }

        public async Task DeleteConnectionAsync(string id)
        {
            await _api.PrepareAndSendRequest<object>(HttpMethod.Delete, Route(id).Uri, null);
        }

        public async Task<ConnectionResponse> UpdateConnectionAsync(ConnectionRequest request)
        {
            // Unlike the GET and DELETE calls, no id goes into the path; only the request body is
            // sent.
            var response = await _api.PrepareAndSendRequest<ConnectionResponse>(HttpMethod.Put, Route().Uri, request);
            return response?.Data;
        }

        public async Task ConfirmConnectionAsync(string relationshipId, bool requestAccepted)
        {
            // Goes to connections/confirm with both values as query parameters and no body.
            var builder = Route(Confirm);
            builder.AppendQueryParameter(nameof(relationshipId), relationshipId);
            builder.AppendQueryParameter(nameof(requestAccepted), requestAccepted.ToString());

            await _api.PrepareAndSendRequest<object>(HttpMethod.Post, builder.Uri, null);
        }

        public async Task ConfirmConnectionByAppLinkAsync(string relationshipId)
        {
            // Goes to connections/confirm/link and carries only the relationship id.
            var builder = Route(Confirm, Link);
            builder.AppendQueryParameter(nameof(relationshipId), relationshipId);

            await _api.PrepareAndSendRequest<object>(HttpMethod.Post, builder.Uri, null);
        }

        /// <summary>
        /// Never throws: a failed invite comes back as a response whose IsSuccess is false, with the
        /// reason in Message.
        /// </summary>
        public async Task<InviteResponse> InviteContactAsync(InviteContactRequest request)
        {
            try
            {
                var response = await _api.PrepareAndSendRequest<InviteResponse>(HttpMethod.Post, Route(Invite).Uri, request);
                // A reply with no Data still yields an InviteResponse, so there is something to
                // carry the status.
                var invite = response?.Data ?? new InviteResponse();
                // A body without a status of its own takes the status of the reply.
                if (invite.StatusCode == default)
                {
                    // For example, a 200 reply whose body leaves StatusCode unset returns OK; with
                    // no reply object at all, it falls back to 500.
                    invite.StatusCode = response?.StatusCode ?? HttpStatusCode.InternalServerError;
                }

                return invite;
            }
            catch (Exception ex)
            {
                // Any thrown failure, from the transport or elsewhere, becomes a 500 with a
                // readable message, so callers check the result instead of catching.
                return new InviteResponse { StatusCode = HttpStatusCode.InternalServerError, Message = ExceptionHelper.GetReadableErrorMessage(ex) };
            }
        }

        public async Task<List<ContactResponse>> GetContactsStatusAsync(List<ContactRequest> request, CancellationToken token = default)
        {
            // The token is passed through so a contacts check can be cancelled. A reply with no
            // Data gives an empty list rather than null.
            var response = await _api.PrepareAndSendRequest<List<ContactResponse>>(HttpMethod.Post, Route(Contacts, Status).Uri, request, token: token);
            return response?.Data ?? [];
        }

        /// <summary>
        /// Starts from a fresh UriBuilder on each call, so a caller can add query parameters
        /// without affecting other calls. Segments follow "connections" in argument order; for
        /// example, Route(id, Chart) gives connections, then the id, then chart.
        /// </summary>
        private UriBuilder Route(params string[] segments)
        {
            var builder = new UriBuilder(_appConfig.ApiConfig.BaseUrl);
            builder.AppendUrlSegment(Connections);

            foreach (var segment in segments)
            {
                builder.AppendUrlSegment(segment);
            }

            return builder;
        }
    }
}
