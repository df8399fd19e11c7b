namespace SUSModder.Core.Models;

/// <summary>
/// One published version of a mod.
/// </summary>
public class ModVersionHistory
{
    public string Name { get; set; } = "";

    public string Version { get; set; } = "";

    public string VersionFormatted => $"v{Version}";

    public string? AmongUsVersion { get; set; }

    public string? PublishedAt { get; set; }

    public string? Description { get; set; }
}
