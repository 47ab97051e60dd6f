/*
 * Sets the status bar colour and tint through the platform-specific partial method.
 */
using Microsoft.Maui.Graphics;

namespace Eldetec.Services.Platform;

public partial class PlatformService : IPlatformService
{
	public void SetStatusBarStyle(Color color, bool darkStatusBarTint = false)
	{
		PlatformSetStatusBarColor(color, darkStatusBarTint);
	}
}
