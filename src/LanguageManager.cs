using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Texts of the current language, read from the key=value file Resources/&lt;Language&gt;.txt
/// (English.txt, Spanish.txt, Korean.txt, French.txt).
/// </summary>
public static class LanguageManager
{
    private static Dictionary<string, string> texts;

    public static Language CurrentLanguage { get; private set; }

    public static void LoadLanguageFile(Language language)
    {
        CurrentLanguage = language;
        texts = new Dictionary<string, string>();

        TextAsset file = Resources.Load(language.ToString()) as TextAsset;
        if (file == null)
        {
            Debug.LogError("Language file not found: " + language);
            return;
        }

        foreach (string line in file.text.Split('\n'))
        {
            // One "key=value" a line; the value runs to the end of the line and may hold '='.
            int separator = line.IndexOf('=');
            if (separator <= 0)
            {
                continue;
            }
            string key = line.Substring(0, separator).Trim();
            texts[key] = line.Substring(separator + 1).Trim();
        }
    }

    /// <summary>
    /// The text of key in the current language; a key with no text shows as itself.
    /// </summary>
    public static string GetText(string key)
    {
        // Nothing loaded yet: the current language (English until one is chosen).
        if (texts == null)
        {
            LoadLanguageFile(CurrentLanguage);
        }
        string text;
        if (key != null && texts.TryGetValue(key, out text))
        {
            return text;
        }
        return key;
    }
}
