/*
 * Declares operations on connections: listing them, and reading one, its profile and its chart
 * contents. It also covers adding, updating and deleting connections, confirming a relationship,
 * inviting a contact and checking contact statuses. Single-connection reads take a string id, and
 * add and update take a ConnectionRequest.
 */
using Eldetec.Models.Data;
using Eldetec.Models.Request;
using Eldetec.Models.Response;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Eldetec.Services.Connection
{
    public interface IConnectionsService
    {
        public Task<ConnectionListResponse> GetConnectionsAsync();

        public Task<ConnectionResponse> GetConnectionAsync(string id);

        public Task<ConnectionProfileResponse> GetConnectionProfileAsync(string id);

        Task<ConnectionChartContent> GetConnectionChartContentAsync(string id);

        Task<WheelChartContent> GetConnectionWheelChartContentAsync(string id);

        /// <summary>
        /// Takes a planet string in addition to the connection id.
        /// </summary>
        Task<ConnectionChartComparisonContent> GetConnectionChartComparisonContentAsync(string id, string planet);

        public Task AddConnectionAsync(ConnectionRequest request);

        public Task DeleteChartAsync(string id, bool delete);

        public Task DeleteConnectionAsync(string id);

        public Task<ConnectionResponse> UpdateConnectionAsync(ConnectionRequest request);

        /// <summary>
        /// requestAccepted carries the accept or decline answer for the given relationship id.
        /// </summary>
        public Task ConfirmConnectionAsync(string relationshipId, bool requestAccepted);

        public Task ConfirmConnectionByAppLinkAsync(string relationshipId);

        public Task<InviteResponse> InviteContactAsync(InviteContactRequest request);

        /// <summary>
        /// Sends a batch of ContactRequest items and receives a list of ContactResponse. The token
        /// lets callers cancel the call.
        /// </summary>
        public Task<List<ContactResponse>> GetContactsStatusAsync(List<ContactRequest> request, CancellationToken token = default);
    }
}
