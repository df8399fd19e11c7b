/*
 * Holds the user's settings as one JSON document: Load reads it with System.Text.Json and Save
 * writes it back indented. Each property initializer is the value used when the file is absent or
 * leaves that key out.
 */
using System;
using System.IO;
using System.Text.Json;

namespace SUSModder.Core.Configuration;

/// <summary>
/// The settings file, &lt;ApplicationData&gt;/SUSModder/settings.json; defaults when there is none.
/// </summary>
public class AppSettings
{
    public string GameMode { get; set; } = "Steam";

    public string Language { get; set; } = "en";

    public string ModsInstallPath { get; set; } = DefaultModsInstallPath;

    public bool IsTelemetryEnabled { get; set; }

    public string UpdateChannel { get; set; } = "stable";

    public bool IsDeveloperModeEnabled { get; set; }

    public string ApiBaseUrl { get; set; } = "http://localhost:5080/";

    public string? SUStatsPassword { get; set; }

    public bool IsStatsEnabled { get; set; }

    /// <summary>
    /// DoNotVerify returns the path even when the folder does not exist yet; Save creates it when
    /// needed.
    /// </summary>
    public static string FilePath =>
        Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.DoNotVerify), "SUSModder", "settings.json");

    public static string DefaultModsInstallPath =>
        Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify), "SUSModder", "Mods");

    /// <summary>
    /// A missing file, or a file holding the JSON literal null, gives a default instance; malformed
    /// JSON throws out of Deserialize.
    /// </summary>
    public static AppSettings Load()
    {
        return File.Exists(FilePath) ? JsonSerializer.Deserialize<AppSettings>(File.ReadAllText(FilePath)) ?? new() : new();
    }

    public void Save()
    {
        // The SUSModder folder may not exist on the first save; CreateDirectory does nothing when
        // it already does.
        Directory.CreateDirectory(Path.GetDirectoryName(FilePath)!);
        File.WriteAllText(FilePath, JsonSerializer.Serialize(this, new JsonSerializerOptions { WriteIndented = true }));
    }
}
