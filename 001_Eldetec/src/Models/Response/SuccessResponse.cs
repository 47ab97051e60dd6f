/*
 * Holds a stored success flag and a message returned by a call.
 */
namespace Eldetec.Models.Response;

public class SuccessResponse
{
    public bool IsSuccess { get; set; }

    public string Message { get; set; }
}
