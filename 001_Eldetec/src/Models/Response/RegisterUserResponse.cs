/*
 * Reports whether registration succeeded, with a list of code and description errors.
 */
namespace Eldetec.Models.Response
{
    public class RegisterUserResponse
    {
        public bool Succeeded { get; set; }

        public List<Error> Errors { get; set; }
    }

    public class Error
    {
        public string Code { get; set; }

        public string Description { get; set; }
    }
}
