/*
 * Declares a status bar style setter that takes a MAUI Graphics color and an optional dark-tint
 * flag.
 */
using Microsoft.Maui.Graphics;

namespace Eldetec.Services.Platform
{
    public interface IPlatformService
	{
        void SetStatusBarStyle(Color color, bool darkStatusBarTint = false);
    }
}
