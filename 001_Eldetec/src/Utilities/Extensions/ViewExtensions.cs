/*
 * Estimates a view's vertical offset by adding Y values up its parent chain. A positive Y always
 * climbs to the parent. A zero Y climbs only to a parent that is neither a ScrollView nor a
 * ContentPage. A negative Y stops the walk.
 */
using Microsoft.Maui.Controls;

namespace Eldetec.Utilities.Extensions;

public static class ViewExtensions
{
    public static double GetY(this VisualElement? view, double viewY = 0)
    {
        if(view is null) return viewY;

        if(view.Y > 0)
        {
            viewY += view.Y;
            return GetY(view.Parent as VisualElement, viewY);
        }
        else if(view.Y == 0)
        {
            if(view.Parent is VisualElement element && element is not (ScrollView or ContentPage))
            {
                return GetY(element, viewY);
            }
        }

        return viewY;
    }
}
