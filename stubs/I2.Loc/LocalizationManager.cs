// Stand-in for I2 Localization (I2.Loc): terms come from the data file Resources/I2Languages.json, an object of
// languages, each an object of term → text. The current language is kept; a term missing in it falls back to English,
// and a term missing from the file is returned as itself.
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        static Dictionary<string, Dictionary<string, string>> sources;
        static string current = "English";

        static LocalizationManager() { Host.ResetStatics += () => { sources = null; current = "English"; }; }

        static Dictionary<string, Dictionary<string, string>> Sources
        {
            get
            {
                if (sources != null) return sources;
                var file = Resources.Load<TextAsset>("I2Languages");
                sources = file == null ? new Dictionary<string, Dictionary<string, string>>()
                    : JsonSerializer.Deserialize<Dictionary<string, Dictionary<string, string>>>(file.text);
                return sources;
            }
        }

        public static event System.Action OnLocalizeEvent;

        public static string CurrentLanguage
        {
            get => current;
            set
            {
                if (!HasLanguage(value)) { Debug.LogWarning("I2: no language " + value); return; }
                current = value;
                OnLocalizeEvent?.Invoke();
            }
        }
        public static bool HasLanguage(string language) => Sources.ContainsKey(language);

        public static string GetTranslation(string Term, bool FixForRTL = true, int maxLineLengthForRTL = 0, bool ignoreRTLnumbers = true, bool applyParameters = false, GameObject localParametersRoot = null, string overrideLanguage = null)
        {
            if (Term == null) return null;
            string lang = overrideLanguage ?? current;
            if (Sources.TryGetValue(lang, out var terms) && terms.TryGetValue(Term, out var text)) return text;
            if (Sources.TryGetValue("English", out var english) && english.TryGetValue(Term, out var fallback)) return fallback;
            return Term;
        }
    }
}
