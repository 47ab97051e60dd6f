// The plain-net10.0 half of PlatformService. The Android half (PlatformService.android.cs) colours the
// Android status bar; this build has no status bar, so it only keeps the last colour asked for.
using Microsoft.Maui.Graphics;

namespace Eldetec.Services.Platform;

public partial class PlatformService
{
	public Color? StatusBarColor { get; private set; }

	private void PlatformSetStatusBarColor(Color color, bool darkStatusBarTint)
	{
		StatusBarColor = color;
	}
}
