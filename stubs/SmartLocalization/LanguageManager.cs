// Replacement for SmartLocalization's LanguageManager: one key/value file per language, Resources/Languages/<code>.json.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

// Texts of the current language; the supported languages are the files present. "en" is loaded at first use.
public class LanguageManager
{
    private static LanguageManager instance;
    private Dictionary<string, string> texts = new Dictionary<string, string>();

    private LanguageManager()
    {
        SetDefaultLanguage("en");
    }

    public static LanguageManager Instance => instance ??= new LanguageManager();

    // Nothing changes when the language is not supported.
    public void SetDefaultLanguage(string languageCode)
    {
        if (IsLanguageSupported(languageCode))
        {
            texts = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath(languageCode)));
        }
    }

    public string GetSystemLanguage()
    {
        return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
    }

    public bool IsLanguageSupported(string languageCode)
    {
        return !string.IsNullOrEmpty(languageCode) && languageCode.IndexOfAny(Path.GetInvalidFileNameChars()) < 0
            && File.Exists(FilePath(languageCode));
    }

    // The text of that key in the current language, or null.
    public string GetTextValue(string key)
    {
        return key != null && texts.TryGetValue(key, out string text) ? text : null;
    }

    private static string FilePath(string languageCode)
    {
        return Path.Combine(AppContext.BaseDirectory, "Resources", "Languages", languageCode + ".json");
    }
}
