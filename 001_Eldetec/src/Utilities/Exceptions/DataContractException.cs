/*
 * Wraps a JSON deserialization failure during an HTTP exchange. It prefixes the JSON error's
 * message with a contract-mismatch label.
 */
using System.Net.Http;
using Newtonsoft.Json;

namespace Eldetec.Utilities.Exceptions;

public class DataContractException : ServiceAccessException
{
    public DataContractException(HttpRequestMessage request, HttpResponseMessage? response, JsonException e) :
        base(request, response, e, $"API Data Contract Mismatch Error: {e.Message}")
    { }
}
