/*
 * Sends image and text shares to the matching platform PlatformShare overload.
 */
using System.IO;

namespace Eldetec.Services.Share;

public partial class ShareService : IShareService
{
	public void Share(string title, string subtitle, Stream imageStream)
	{
		PlatformShare(title, subtitle, imageStream);
	}

	public void Share(string title, string subtitle, string message = "", string url = "")
    {
        PlatformShare(title, subtitle, message, url);
    }
}
