/*
 * Loads localised UI strings into a single dictionary keyed by OsuString. Supplied defaults or
 * English are loaded first, and the chosen language is laid over them, so keys it lacks keep the
 * base text. Text comes from a file in the Localisation folder, otherwise from an embedded
 * resource, and is parsed as key=value lines. SetLanguage resolves a language code and reloads; if
 * that language can't be loaded, it downloads the file in the background and retries through the
 * scheduler. GetString loads on first use and returns an empty string for unknown keys.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using GeckoEngine.Helpers;
using osu.Configuration;
using osu.Helpers;

namespace osu.Localisation;

public static class LocalisationManager
{
    /// <summary>
    /// Cleared by SetLanguage to force a reload; LoadLanguageOrDefaults sets it even when loading
    /// fails, so GetString does not retry a failed load on every call.
    /// </summary>
    public static bool IsInitialised;
    private static readonly Dictionary<OsuString,string> Strings = [];

    public static string CurrentLanguage = string.Empty;

    /// <summary>
    /// When set, GetString returns enum member names instead of translated text.
    /// </summary>
    public static bool ShowTranslationKey { private get; set; } = false;

    public static string GetString(OsuString stringType)
    {
        if (!IsInitialised) LoadLanguageOrDefaults();

        if (ShowTranslationKey)
            return stringType.ToString();

        return Strings.TryGetValue(stringType, out var strValue) ? strValue : string.Empty;
    }

    public static bool SetLanguage(string? langCode = null, Action? onCompletionAction = null, string? defaults = null)
    {
        var currentThread = Thread.CurrentThread;
        if (string.IsNullOrEmpty(langCode) || langCode == "unknown")
        {
            // Attempt to read language from system

            var culture = currentThread.CurrentUICulture.Name;
            // Culture names shorter than two characters fall back to "en".
            var currentTwoLetterIsoLanguageName = culture.Length >= 2 ? culture[..2] : "en";

            // For ms, vi and zh the full culture name is kept, for example zh-TW rather than zh;
            // other languages keep only the first two letters, so de-DE becomes de.
            if (currentTwoLetterIsoLanguageName != "ms" &&
                           currentTwoLetterIsoLanguageName != "vi" &&
                           currentTwoLetterIsoLanguageName != "zh")
            {
                langCode = currentTwoLetterIsoLanguageName;
            }
            else
            {
                langCode = culture;
            }
        }

        // Reset so LoadLanguageOrDefaults reloads instead of returning early.
        IsInitialised = false;
        CurrentLanguage = langCode;

        if (!LoadLanguageOrDefaults(defaults))
        {
            // For whatever reason we failed to load the requested language.
            // Start an async download and return `false` so importants things may be deferred.
            GameBase.RunBackgroundThread(async () =>
            {
                // On a successful download the same SetLanguage call is queued again and then
                // finds the file on disk; a failed download is not retried here.
                if (await DownloadLanguage(CurrentLanguage))
                {
                    GameBase.Scheduler.Add(() => SetLanguage(langCode, onCompletionAction, defaults));
                }
            });

            // The dictionary already holds the base strings at this point, because the load fills
            // them in before it tries the language.
            return false;
        }

        try
        {
            // An unknown code throws; the error is reported, but the language is still saved and
            // the callback still runs.
            currentThread.CurrentUICulture = new CultureInfo(langCode);
        }
        catch (Exception e)
        {
            Console.WriteLine($"Error while setting UI Culture:\n{e}");
            GameBase.Instance.ErrorSubmission.Submit(e);
        }

        ConfigManager.sLanguage = langCode;
        onCompletionAction?.Invoke();

        return true;
    }

    [SuppressMessage("ReSharper", "MethodSupportsCancellation")]
    private static async Task<bool> DownloadLanguage(string langCode)
    {
        using var client = new HttpClient();
        client.BaseAddress = new Uri("https://m1.localisation-host.example/release/Localisation/");
        client.DefaultRequestHeaders.TryAddWithoutValidation("User-Agent", "osu!");
        const string localisation_directory = "Localisation";
        var filename = Path.Combine(localisation_directory, langCode + ".txt");

        // Appends today's date as a file time, so the request URL changes each day.
        var response = await client.GetAsync($"{langCode}.txt?{DateTime.Today.ToFileTimeUtc()}");
        if (!response.IsSuccessStatusCode)
            return false;

        var text = await response.Content.ReadAsStringAsync();
        if (string.IsNullOrEmpty(text))
            return false;

        if (!Directory.Exists(localisation_directory))
            Directory.CreateDirectory(localisation_directory);

        File.WriteAllText(filename, text, Encoding.UTF8);
        return true;
    }

    private static bool LoadLanguageOrDefaults(string defaults = "")
    {
        // Ensure no other thread is loading a translation
        lock (Strings)
        {
            // Another thread may have finished loading while this one waited for the lock.
            if (IsInitialised) return true;

            try
            {
                Strings.Clear();
                if (!string.IsNullOrEmpty(defaults))
                {
                    ReadResourcesFromString(defaults);
                }
                else
                {
                    // English is the base layer unless a defaults string replaces it.
                    ReadResources("en");
                }

                // Overlay default English strings with existing unloaded strings.
                return CurrentLanguage == "en" || ReadResources(CurrentLanguage);
            }
            finally
            {
                // Set in finally, so it becomes true even when reading throws.
                IsInitialised = true;
            }
        }
    }

    /// <summary>
    /// Deserialize in-memory string content to a dictionary.
    /// </summary>
    private static bool ReadResourcesFromString(string input)
    {
        using (var sr = new StringReader(input))
        {
            while (sr.Peek() != -1)
            {
                var line = sr.ReadLine();
                if (line == null) break;
                var sep = line.IndexOf('=');
                // Lines without '=' or starting with '=' are skipped.
                if (sep <= 0) continue; //bad line?

                try
                {
                    // Text before the first '=' must name an OsuString member exactly; anything
                    // else throws and the empty catch drops the line. Literal \n sequences become
                    // newlines, so "A=one\ntwo" stores two lines. A later line with the same key
                    // overwrites an earlier one, which is how the chosen language overrides the
                    // base.
                    Strings[(OsuString)Enum.Parse(typeof(OsuString), line.Remove(sep))] = line[(sep + 1)..].Replace("\\n", "\n");
                }
                catch { }
            }
            return true;
        }
    }

    /// <summary>
    /// Attempt to load a language into the Strings dictionary
    /// </summary>
    /// <param name="lang">Language (as two digit ISO 639-1 code)</param>
    /// <returns>Whether loading was successful.</returns>
    private static bool ReadResources(string lang)
    {
        var input = ReadResourcesFromFile(lang);
        // A file on disk wins over the embedded copy, so a downloaded file replaces the bundled
        // translation.
        input ??= ReadResourcesFromAssembly(lang);

        if (input == null) return false;

        try
        {
            ReadResourcesFromString(input);
        }
        catch
        {
            return false;
        }

        return true;
    }


    private static string? ReadResourcesFromAssembly(string lang)
    {
        var assembly = Assembly.GetExecutingAssembly();
        // For "en" the key is osu.Localisation.en.txt.
        var resourceKey = $"osu.Localisation.{lang}.txt";

        using var stream = assembly.GetManifestResourceStream(resourceKey);
        if (stream == null) return null;

        using var reader = new StreamReader(stream);
        return reader.ReadToEnd();
    }

    private static string? ReadResourcesFromFile(string lang)
    {
        const string localisation_directory = "Localisation";
        var filename = Path.Combine(localisation_directory, lang + ".txt");

        if (!Directory.Exists(localisation_directory) || !File.Exists(filename))
            return null;

        var text = File.ReadAllText(filename);
        // Whitespace-only files count as missing, so the embedded resource is tried next.
        if (string.IsNullOrWhiteSpace(text)) return null;

        return text;
    }
}
