// Stand-in for Unity's Localization package (UnityEngine.Localization, .Settings) and the
// AsyncOperationHandle it returns (UnityEngine.ResourceManagement.AsyncOperations): locales, a
// selected locale and string tables that the host fills (EngineHost.AddLocalizedString). No asset
// tables on disk, no smart strings, no locale selectors or preloading; every operation is done at once.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Localization.Settings;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    /// <summary>A finished operation: as a yielded IEnumerator it ends at once.</summary>
    public class AsyncOperationHandle<T> : IEnumerator
    {
        internal AsyncOperationHandle(T result)
        {
            Result = result;
        }

        public T Result { get; }

        /// <summary>The handle is done, so a handler runs as soon as it is added.</summary>
        public event Action<AsyncOperationHandle<T>> Completed
        {
            add => value?.Invoke(this);
            remove { }
        }

        public bool MoveNext() => false;
        object IEnumerator.Current => null;
        void IEnumerator.Reset() { }
    }
}

namespace UnityEngine.Localization
{
    public struct LocaleIdentifier
    {
        internal LocaleIdentifier(string code)
        {
            Code = code;
        }

        public string Code { get; }
    }

    public class Locale : ScriptableObject
    {
        public LocaleIdentifier Identifier { get; private set; }

        public static Locale CreateLocale(string code)
        {
            Locale locale = CreateInstance<Locale>();
            locale.name = code;
            locale.Identifier = new LocaleIdentifier(code);
            return locale;
        }
    }

    /// <summary>A table and entry name; the text is the entry in the selected locale's table.</summary>
    [Serializable]
    public class LocalizedString
    {
        [SerializeField] string table;
        [SerializeField] string entry;

        public LocalizedString() { }

        public LocalizedString(string table, string entry)
        {
            this.table = table;
            this.entry = entry;
        }

        public event Action<string> StringChanged;

        /// <summary>The entry's text for the selected locale; the entry name itself when there is none.</summary>
        public string GetLocalizedString() => LocalizationSettings.Lookup(table, entry);

        public AsyncOperationHandle<string> GetLocalizedStringAsync() => new AsyncOperationHandle<string>(GetLocalizedString());

        /// <summary>Calls the StringChanged handlers with the current text.</summary>
        public void RefreshString() => StringChanged?.Invoke(GetLocalizedString());
    }
}

namespace UnityEngine.Localization.Settings
{
    public class LocalesProvider
    {
        /// <summary>In the order the host added them.</summary>
        public List<Locale> Locales { get; } = new List<Locale>();
    }

    public static class LocalizationSettings
    {
        static readonly Dictionary<(string locale, string table, string entry), string> strings =
            new Dictionary<(string, string, string), string>();
        static Locale selected;

        public static AsyncOperationHandle<object> InitializationOperation => new AsyncOperationHandle<object>(null);

        public static LocalesProvider AvailableLocales { get; } = new LocalesProvider();

        /// <summary>The locale set last; the first available one when none has been set.</summary>
        public static Locale SelectedLocale
        {
            get
            {
                if (selected != null) return selected;
                return AvailableLocales.Locales.Count > 0 ? AvailableLocales.Locales[0] : null;
            }
            set => selected = value;
        }

        /// <summary>Adds the text, and the locale to AvailableLocales if it is new.</summary>
        internal static void AddString(string localeCode, string table, string entry, string text)
        {
            if (AvailableLocales.Locales.Find(l => l.Identifier.Code == localeCode) == null)
                AvailableLocales.Locales.Add(Locale.CreateLocale(localeCode));
            strings[(localeCode, table, entry)] = text;
        }

        internal static string Lookup(string table, string entry)
        {
            Locale locale = SelectedLocale;
            if (locale != null && strings.TryGetValue((locale.Identifier.Code, table, entry), out string text)) return text;
            return entry ?? string.Empty;
        }

        internal static void Clear()
        {
            strings.Clear();
            AvailableLocales.Locales.Clear();
            selected = null;
        }
    }
}
