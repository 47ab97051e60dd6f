
/*
 * Stores a first-run flag in platform preferences under one key; it reads as true until something
 * writes false.
 */
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Storage;
using System.Runtime.CompilerServices;

namespace LormeMex.Maui
{
    static class BrimeNoSettings
    {
        const string FirstRunKey = "IsFirstRun";
        static readonly bool IsFirstRunDefault = true;

        public static bool IsFirstRun
        {
            get => Preferences.Get(FirstRunKey, IsFirstRunDefault);
            set => Preferences.Set(FirstRunKey, value);
        }
    }

}
