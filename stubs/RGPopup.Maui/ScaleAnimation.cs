// Stand-in for RGPopup.Maui's popup animations: IPopupAnimation, MoveAnimationOptions and
// ScaleAnimation (its settings are kept; nothing is drawn here, so nothing is animated).
using RGPopup.Maui.Enums;
using RGPopup.Maui.Interfaces.Animations;

namespace RGPopup.Maui.Interfaces.Animations
{
    /// <summary>
    /// Empty in this stub, unlike RGPopup.Maui's interface, which declares the Preparing,
    /// Disposing, Appearing and Disappearing steps of a popup.
    /// </summary>
    public interface IPopupAnimation
    {
    }
}

namespace RGPopup.Maui.Enums
{
    public enum MoveAnimationOptions
    {
        Center,
        Left,
        Right,
        Top,
        Bottom
    }
}

namespace RGPopup.Maui.Animations
{
    public class ScaleAnimation : IPopupAnimation
    {
        public uint DurationIn { get; set; } = 200;
        public uint DurationOut { get; set; } = 200;
        public Easing EasingIn { get; set; } = Easing.Linear;
        public Easing EasingOut { get; set; } = Easing.Linear;
        public bool HasBackgroundAnimation { get; set; } = true;
        public MoveAnimationOptions PositionIn { get; set; } = MoveAnimationOptions.Center;
        public MoveAnimationOptions PositionOut { get; set; } = MoveAnimationOptions.Center;
        public double ScaleIn { get; set; } = 0.8;
        public double ScaleOut { get; set; } = 0.8;
    }
}
