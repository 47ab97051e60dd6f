/*
 * Toggles a chart between collapsed and expanded by animating the bound CanvasHeight row height
 * when the chart raises its expand event. The chart's IsExpanded flag chooses the branch.
 * Expanding saves the label offset and the current height before animating. Collapsing restores
 * both saved values, releases the chart's resources and refocuses its hit area. Any exception is
 * only written to debug output.
 */
using System.Diagnostics;
using CommunityToolkit.Maui.Extensions;
using Eldetec.Core.Classes;
using Eldetec.Core.Controls;
using Eldetec.ViewModels.Connections;
using Maui.BindableProperty.Generator.Core;

namespace Eldetec.Pages.Connections;

public partial class ChartPage : BaseContentPage
{
    #region Init

    /// <summary>
    /// Built once in the constructor to tween CanvasHeight from 12 to 120; each expand commits it
    /// again.
    /// </summary>
    readonly Animation? _animation;
    /// <summary>
    /// Holds the height from before the last expand and stays 0 until the first expand, so a
    /// collapse before that falls back to 12.
    /// </summary>
    double _chartExpandedHeight;
    /// <summary>
    /// Null until the first expand, so until then a collapse leaves the label's TranslationX
    /// unchanged.
    /// </summary>
    double? _labelTranslationX;
    
    #region Properties

    [AutoBindable(DefaultValue = "new GridLength(12)")] readonly GridLength _canvasHeight;

    #endregion
    
    #endregion
    
    #region Constructor
    
    public ChartPage(ChartViewModel viewModel)
    {
        InitializeComponent();
        
        BindingContext = viewModel;
        NavigationPage.SetHasNavigationBar(this, false);
        NavigationPage.SetHasBackButton(this, false);
        
        _animation = new Animation(v => CanvasHeight = new GridLength(v), 12, 120, Easing.CubicInOut);
    }

    #endregion

    #region Events

    void ChartControl_OnExpandEvent(object? sender, bool e)
    {
        try
        {
            var chartControl = sender as ChartControl;
            
            if (chartControl is not null)
            {
                // Expanded
                if (!chartControl.IsExpanded)
                {
                    _labelTranslationX = CenterLabel.TranslationX;
                    CenterLabel.TranslationX = 0;
                    _chartExpandedHeight = CanvasHeight.Value;
                    chartControl.IsExpanded = true;

                    // When the tween finishes, the callback replaces the final height with
                    // RequestedSize divided by 8; for example, 960 gives 120.
                    _animation?.Commit(this, "LabelTransition", 8, 220, Easing.CubicInOut,
                        (v, c) => { CanvasHeight = new GridLength(chartControl.RequestedSize / 8); });
                }
                else // Collapse
                {
                    chartControl.ReleaseResources();

                    if (_labelTranslationX is not null)
                        CenterLabel.TranslationX = (double)_labelTranslationX;

                    // Restores the saved height, or 12 when none above zero was saved.
                    if (_chartExpandedHeight > 0)
                        CanvasHeight = new GridLength(_chartExpandedHeight);
                    else
                        CanvasHeight = new GridLength(12);
                    chartControl.HitAreaCanvas.Focus();

                    chartControl.IsExpanded = false;
                }
            }
            else
            {
                Debug.WriteLine("ChartControl_OnExpandEvent: ChartControl is null");
            }
        }
        catch (Exception e2)
        {
            Debug.WriteLine(e2.Message);
        }
    }

    #endregion
}
