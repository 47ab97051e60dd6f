// The plain-net10.0 half of ShareService. The Android half (ShareService.android.cs) hands an intent to
// Android, which this build lacks; here the same shares go through MAUI Essentials' Share.
using System;
using System.IO;
using System.Linq;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using Microsoft.Maui.Storage;

namespace Eldetec.Services.Share;

public partial class ShareService
{
	private async void PlatformShare(string title, string subtitle, Stream imageStream)
	{
		var filePath = Path.Combine(FileSystem.CacheDirectory, $"{Guid.NewGuid()}.png");
		using (var file = File.Create(filePath))
			await imageStream.CopyToAsync(file);

		await Microsoft.Maui.ApplicationModel.DataTransfer.Share.Default.RequestAsync(new ShareFileRequest(title, new ShareFile(filePath, "image/png")));
	}

	private async void PlatformShare(string title, string subtitle, string message = "", string url = "")
	{
		var text = string.Join(Environment.NewLine, new[] { message, url }.Where(x => !string.IsNullOrWhiteSpace(x)));

		await Microsoft.Maui.ApplicationModel.DataTransfer.Share.Default.RequestAsync(new ShareTextRequest { Title = title, Subject = subtitle, Text = text });
	}
}
