using CommunityToolkit.Mvvm.ComponentModel;

namespace SUSModder.Core.Configuration;

/// <summary>
/// A mod of the main list or a DLL add-on, as the server describes it, with its local state.
/// </summary>
public partial class ModConfiguration : ObservableObject
{
    public string Name { get; set; } = "";

    /// <summary>
    /// A mod's local icon file, or an add-on's emoji.
    /// </summary>
    public string? Icon { get; set; }

    public string? Category { get; set; }

    public string? Description { get; set; }

    /// <summary>
    /// The installed version of a mod, or an add-on's version.
    /// </summary>
    public string? Version { get; set; }

    public string? WarningMessage { get; set; }

    [ObservableProperty]
    public partial bool IsInstalled { get; set; }

    [ObservableProperty]
    public partial bool IsSelected { get; set; }
}
