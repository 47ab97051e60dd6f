/*
 * Holds counts of active, inactive and total connections, with only the active connections listed.
 */
namespace Eldetec.Models.Response
{
    public class ConnectionListResponse
    {
        public int ActiveCount { get; set; }

        public int InActiveCount { get; set; }

        public int TotalCount { get; set; }

        public List<ConnectionResponse> ActiveConnections { get; set; }
    }
}
