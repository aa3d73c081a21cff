// Stand-in for Unity: the host's controls for the packages' part of the stand-in (input actions,
// localized strings, materials, one-shots), which Unity has no API for. The core holds the rest of
// EngineHost.
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.Localization.Settings;

namespace UnityEngine
{
    public static partial class EngineHost
    {
        /// <summary>Every clip played with AudioSource.PlayOneShot, in order.</summary>
        public static readonly List<AudioClip> OneShots = new List<AudioClip>();

        /// <summary>Fires the action's started then performed phases carrying the value, while its map is enabled.</summary>
        public static void Press(InputAction action, object value = null) => action.Press(value);

        /// <summary>Fires the action's canceled phase with a default value, while its map is enabled.</summary>
        public static void Release(InputAction action) => action.Release();

        /// <summary>Puts the text in that locale's string table; a new locale code is added to AvailableLocales.</summary>
        public static void AddLocalizedString(string localeCode, string table, string entry, string text)
        {
            LocalizationSettings.AddString(localeCode, table, entry, text);
        }

        /// <summary>A blank material, as the project's default UI material would be.</summary>
        public static Material CreateMaterial() => new Material();

        static partial void ResetPackages()
        {
            OneShots.Clear();
            EventSystem.current = null;
            LocalizationSettings.Clear();
        }
    }
}
