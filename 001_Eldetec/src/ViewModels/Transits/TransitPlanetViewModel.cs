/*
 * Shows one planet's transit details from values passed in through navigation. Title, Header and
 * Description are shown as given, and the planet arrives as text converted to a Planet. InitAsync
 * derives whether the planet is in the primal triad and which image to show, so it must run after
 * the query values have been applied. The screen uses a cream status bar while open and restores
 * black on back.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using Eldetec.Services.Cache;
using Eldetec.Services.Dialog;
using Eldetec.Services.Loading;
using Eldetec.Services.Logging;
using Eldetec.Services.Navigation;
using Eldetec.Services.Notification;
using Eldetec.Services.Platform;
using Eldetec.Utilities.Extensions;
using Eldetec.Utilities.Constants;
using Eldetec.Utilities.Enums;

namespace Eldetec.ViewModels.Transits;

[QueryProperty(TitleKey, TitleKey)]
[QueryProperty(HeaderKey, HeaderKey)]
[QueryProperty(PlanetKey, PlanetKey)]
[QueryProperty(DescriptionKey, DescriptionKey)]
public class TransitPlanetViewModel(
    ICacheService cache,
    IDialogService dialog,
    ILoadingService loading,
    ILoggingService logging,
    IPlatformService platform,
    INavigationService navigation,
    ILocalNotificationService localNotification) : BaseViewModel(cache, dialog, loading, logging, platform, navigation, localNotification)
{
    /// <summary>
    /// Each key equals its property name, so the QueryProperty attributes map each query parameter
    /// onto the setter of the same name.
    /// </summary>
    public const string TitleKey = nameof(Title);
    private string? _title;

    public string Title
    {
        get => this._title;
        set
        {
            // Equal text, compared ordinally, returns without a change notification; the same
            // pattern guards the other setters.
            if (string.Equals(this._title, value, StringComparison.Ordinal))
            {
                return;
            }

            this._title = value;

            this.OnPropertyChanged(nameof(this.Title));
        }
    }

    public const string HeaderKey = nameof(Header);
    private string? _header;

    public string Header
    {
        get => this._header;
        set
        {
            if (string.Equals(this._header, value, StringComparison.Ordinal))
            {
                return;
            }

            this._header = value;

            this.OnPropertyChanged(nameof(this.Header));
        }
    }

    /// <summary>
    /// Write-only input: the text is converted by ToPlanetTransit. Null or empty is ignored, so
    /// _planet keeps its default value.
    /// </summary>
    public const string PlanetKey = nameof(PlanetParam);
    private Planet _planet;
    public string PlanetParam
    {
        set
        {
            if (string.IsNullOrEmpty(value))
            {
                return;
            }

            this._planet = value.ToPlanetTransit();
        }
    }

    public const string DescriptionKey = nameof(Description);
    private string? _description;

    public string Description
    {
        get => this._description;
        set
        {
            if (string.Equals(this._description, value, StringComparison.Ordinal))
            {
                return;
            }

            this._description = value;

            this.OnPropertyChanged(nameof(this.Description));
        }
    }

    /// <summary>
    /// Not a query value; InitAsync computes it from _planet.
    /// </summary>
    private bool _isPrimalTriad;

    public bool IsPrimalTriad
    {
        get => this._isPrimalTriad;
        set
        {
            if (this._isPrimalTriad == value)
            {
                return;
            }
            this._isPrimalTriad = value;
            this.OnPropertyChanged(nameof(this.IsPrimalTriad));
        }
    }

    /// <summary>
    /// Image name chosen in InitAsync according to IsPrimalTriad.
    /// </summary>
    private string? _planetImage;

    public string PlanetImage
    {
        get => this._planetImage;
        set
        {
            if (string.Equals(this._planetImage, value, StringComparison.Ordinal))
            {
                return;
            }

            this._planetImage = value;
            this.OnPropertyChanged(nameof(this.PlanetImage));
        }
    }

    public override Task InitAsync()
    {
        // Reads _planet as set by PlanetParam; if that parameter was not passed, the default
        // Planet value is used.
        this.IsPrimalTriad = this._planet.IsPrimalTriadPlanet();
        // Primal triad planets use their icon, while all other planets use the level-two image
        // name.
        this.PlanetImage = this.IsPrimalTriad ? this._planet.PlanetToIcon() : this._planet.PlanetToImageNameLevel2();

        this._platform.SetStatusBarStyle(AppConstants.Cream200, true);

        return base.InitAsync();
    }

    public override Task BackAsync()
    {
        // Switches back to the black style before base navigation runs.
        this._platform.SetStatusBarStyle(AppConstants.Black, false);

        return base.BackAsync();
    }
}
