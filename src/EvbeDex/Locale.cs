/*
 * The player's language and country, from the system's culture, and the choice among the locale
 * keys that a piece of content offers.
 */
using System;
using System.Globalization;

namespace EvbeDex
{
  public class Locale
  {
    private static Locale instance;
    public static Locale Instance
    {
      get
      {
        if (instance == null)
        {
          instance = new Locale();
        }
        return instance;
      }
    }

    /// <summary>The two-letter language, for example "en".</summary>
    public string GetDefaultLanguageOrLocale()
    {
      string language = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
      return language == "iv" ? "en" : language;
    }

    /// <summary>The two-letter country, for example "US", or an empty string when the culture has none.</summary>
    public string GetDefaultCountry()
    {
      string name = CultureInfo.CurrentCulture.Name;
      if (name.Length == 0)
      {
        return string.Empty;
      }
      try
      {
        return new RegionInfo(name).TwoLetterISORegionName;
      }
      catch (ArgumentException)
      {
        return string.Empty;
      }
    }

    /// <summary>
    /// Picks the key matching the language and country ("en-US" or "en_US"), then the language
    /// alone, then English, then the first key offered.
    /// </summary>
    public string GetLocale(string[] available)
    {
      string language = GetDefaultLanguageOrLocale();
      string country = GetDefaultCountry();
      string[] wanted = { language + "-" + country, language + "_" + country, language, "en" };
      foreach (string candidate in wanted)
      {
        foreach (string key in available)
        {
          if (string.Equals(key, candidate, StringComparison.OrdinalIgnoreCase))
          {
            return key;
          }
        }
      }
      return available.Length > 0 ? available[0] : null;
    }
  }
}
