/*
 * Defines the build's region, its platform addresses and a static settings holder whose values
 * start as field defaults and are then overwritten by Load. The static constructor runs Load once
 * on the settings file in streaming assets before any member is first used. Load parses the lines
 * into a key/value map, then copies each recognised key onto its field, so keys absent from the
 * file keep their previous values. Load can be called again with another path to overlay more
 * settings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The region a build is made for.
/// </summary>
public enum eNation
{
    /// <summary>
    /// Enum.Parse in GameConfig.Load accepts either these names, in any case, or their numbers.
    /// </summary>
    eChina = 0,
    eGlobal = 1,
    eKorean = 2,
    Tencent = 3,
    JAPAN = 4,
    US = 5,
    VNM = 6,
    IDN = 7,
}

/// <summary>
/// Addresses of the platform services, without the scheme (GameConfig.bUseHttps picks it).
/// </summary>
public class PlatformUrlData
{
    /// <summary>
    /// Both stay empty until a settings file gives gapiURL or serviceURL.
    /// </summary>
    public string gapiURL = "";
    public string serviceURL = "";
}

/// <summary>
/// Build and platform settings. Read once from the settings file that ships with the game
/// ("GameConfig.txt" in streaming assets: one "key=value" a line, '#' starts a comment).
/// </summary>
public static class GameConfig
{
    public const string SettingsFile = "GameConfig.txt";

    /// <summary>
    /// These initial values are used when the settings file is missing or lacks the key.
    /// </summary>
    public static eNation nation = eNation.eChina;
    public static bool bUseHttps = false;
    public static PlatformUrlData platformUrlData = new PlatformUrlData();
    public static string strLanguage = "cn";
    public static string strTDID = "";
    public static string channelId = "";
    public static bool bIsBasePackage = false;
    public static string strGameSDKConfigPlatForm = "";
    public static string localShowVersion = "";
    public static string localVersion = "";
    public static string packageVersion = "";
    public static bool bIsUseIxvovelLogin = false;

    static GameConfig()
    {
        // An empty streaming assets path skips loading, so every default stays.
        string strDir = Application.streamingAssetsPath;
        if (!string.IsNullOrEmpty(strDir))
        {
            Load(Path.Combine(strDir, SettingsFile));
        }
    }

    /// <summary>
    /// Applies the settings in a file; a missing file leaves every value as it is.
    /// </summary>
    public static bool Load(string strFile)
    {
        // Returns false without touching any field, so defaults or earlier loaded values stay.
        if (!File.Exists(strFile))
        {
            Debug.LogWarning("GameConfig: no settings file at " + strFile);
            return false;
        }

        Dictionary<string, string> values = new Dictionary<string, string>();
        foreach (string rawLine in File.ReadAllLines(strFile))
        {
            string line = rawLine.Trim();
            // Lines are trimmed first, so an indented '#' still marks a comment and blank lines of
            // spaces are skipped.
            if (line.Length == 0 || line[0] == '#')
            {
                continue;
            }
            // Skips lines with no '=' (-1) or with an empty key (0); only the first '=' splits, so
            // "a=b=c" gives key "a" and value "b=c".
            int nEq = line.IndexOf('=');
            if (nEq <= 0)
            {
                continue;
            }
            // A repeated key keeps its last value; keys compare case-sensitively, and keys not
            // read below are ignored.
            values[line.Substring(0, nEq).Trim()] = line.Substring(nEq + 1).Trim();
        }

        string value;
        if (values.TryGetValue("nation", out value))
        {
            // Matches names in any case or a number ("jAPAN" or "4" both give JAPAN); an unknown
            // name throws, and when called from the static constructor that surfaces as a type
            // initialisation failure.
            nation = (eNation)Enum.Parse(typeof(eNation), value, true);
        }
        if (values.TryGetValue("bUseHttps", out value))
        {
            bUseHttps = ParseBool(value);
        }
        if (values.TryGetValue("gapiURL", out value))
        {
            platformUrlData.gapiURL = value;
        }
        if (values.TryGetValue("serviceURL", out value))
        {
            platformUrlData.serviceURL = value;
        }
        if (values.TryGetValue("strLanguage", out value))
        {
            strLanguage = value;
        }
        if (values.TryGetValue("strTDID", out value))
        {
            strTDID = value;
        }
        if (values.TryGetValue("channelId", out value))
        {
            channelId = value;
        }
        if (values.TryGetValue("bIsBasePackage", out value))
        {
            bIsBasePackage = ParseBool(value);
        }
        if (values.TryGetValue("strGameSDKConfigPlatForm", out value))
        {
            strGameSDKConfigPlatForm = value;
        }
        if (values.TryGetValue("localShowVersion", out value))
        {
            localShowVersion = value;
        }
        if (values.TryGetValue("localVersion", out value))
        {
            localVersion = value;
        }
        if (values.TryGetValue("packageVersion", out value))
        {
            packageVersion = value;
        }
        if (values.TryGetValue("bIsUseIxvovelLogin", out value))
        {
            bIsUseIxvovelLogin = ParseBool(value);
        }
        return true;
    }

    static bool ParseBool(string value)
    {
        // Only "1" or "true" in any case give true; anything else, such as "yes", sets the field
        // to false.
        return value == "1" || string.Equals(value, "true", StringComparison.OrdinalIgnoreCase);
    }
}
