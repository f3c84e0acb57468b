// Replacement for SmartLocalization's LanguageManager: one key/value file per language, Resources/Languages/<code>.json.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

/// <summary>
/// Texts of the current language. The supported languages are the files present; "en" is loaded at first use.
/// </summary>
public class LanguageManager
{
    private const string FallbackLanguage = "en";

    private static LanguageManager instance;
    private Dictionary<string, string> texts = new Dictionary<string, string>();

    private LanguageManager()
    {
        SetDefaultLanguage(FallbackLanguage);
    }

    public static LanguageManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new LanguageManager();
            }

            return instance;
        }
    }

    /// <summary>
    /// Loads that language's file; false (and nothing changes) when it is not supported.
    /// </summary>
    public bool SetDefaultLanguage(string languageCode)
    {
        if (!IsLanguageSupported(languageCode))
        {
            return false;
        }

        texts = ReadTexts(FilePath(languageCode));
        return true;
    }

    /// <summary>
    /// The two-letter code of the current UI culture, e.g. "en".
    /// </summary>
    public string GetSystemLanguage()
    {
        return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
    }

    public bool IsLanguageSupported(string languageCode)
    {
        return !string.IsNullOrEmpty(languageCode) && languageCode.IndexOfAny(Path.GetInvalidFileNameChars()) < 0
            && File.Exists(FilePath(languageCode));
    }

    /// <summary>
    /// The text of that key in the current language, or null.
    /// </summary>
    public string GetTextValue(string key)
    {
        string text;
        return key != null && texts.TryGetValue(key, out text) ? text : null;
    }

    private static string FilePath(string languageCode)
    {
        return Path.Combine(AppContext.BaseDirectory, "Resources", "Languages", languageCode + ".json");
    }

    /// <summary>
    /// Reads a flat object {"KEY": "text"} or {"entries": [{"key": .., "value": ..}]}.
    /// </summary>
    private static Dictionary<string, string> ReadTexts(string path)
    {
        Dictionary<string, string> result = new Dictionary<string, string>();
        using (JsonDocument document = JsonDocument.Parse(File.ReadAllText(path)))
        {
            JsonElement root = document.RootElement;
            JsonElement entries;
            if (root.TryGetProperty("entries", out entries) && entries.ValueKind == JsonValueKind.Array)
            {
                foreach (JsonElement entry in entries.EnumerateArray())
                {
                    result[entry.GetProperty("key").GetString()] = Text(entry.GetProperty("value"));
                }
            }
            else
            {
                foreach (JsonProperty entry in root.EnumerateObject())
                {
                    result[entry.Name] = Text(entry.Value);
                }
            }
        }

        return result;
    }

    private static string Text(JsonElement value)
    {
        return value.ValueKind == JsonValueKind.String ? value.GetString() : value.GetRawText();
    }
}
