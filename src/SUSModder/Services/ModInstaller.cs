using System;
using System.IO;
using System.IO.Compression;
using System.Threading.Tasks;

namespace SUSModder.Services;

/// <summary>
/// Installs mod versions into &lt;ModsInstallPath&gt;/&lt;mod name&gt;/, which records the installed version.
/// </summary>
public static class ModInstaller
{
    private const string VersionFileName = ".susmodder-version";

    /// <summary>
    /// The version installed in the mod's folder; null when it is not installed.
    /// </summary>
    public static string? InstalledVersion(string modsPath, string modName)
    {
        var versionFile = Path.Combine(modsPath, modName, VersionFileName);
        return File.Exists(versionFile) ? File.ReadAllText(versionFile).Trim() : null;
    }

    /// <summary>
    /// Downloads the version and unpacks it into the mod's folder, replacing what was there.
    /// </summary>
    public static async Task InstallAsync(SUSModderApiClient client, string modsPath, string modName, string version)
    {
        var package = await client.DownloadModVersionAsync(modName, version);
        var modFolder = Path.Combine(modsPath, modName);
        if (Directory.Exists(modFolder)) Directory.Delete(modFolder, true);
        ZipFile.ExtractToDirectory(new MemoryStream(package), modFolder);
        await File.WriteAllTextAsync(Path.Combine(modFolder, VersionFileName), version);
        Console.WriteLine($"[Mods] Installed {modName} {version} into {modFolder}");
    }
}
