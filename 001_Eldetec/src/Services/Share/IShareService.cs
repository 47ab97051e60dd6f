/*
 * Declares two share overloads: one for an image stream, and one for text whose message and url
 * default to empty strings.
 */
using System.IO;

namespace Eldetec.Services.Share
{
    public interface IShareService
    {
        void Share(string title, string subtitle, Stream imageStream);

        void Share(string title, string subtitle, string message = "", string url = "");
    }
}
