/*
 * Drives the main window. On construction it applies the saved settings and starts loading the mod
 * list without awaiting it, marking a mod installed when its folder holds a version marker.
 * Commands open the version dialog, which installs the chosen version; the add-on window for an
 * installed mod; the settings window, whose events call back into RefreshAfterSettingsChangeAsync
 * and HandleUpdateChannelChange; and update checks that compare the server's newest version with
 * AppVersion. Server failures are caught and reported through StatusMessage. SelectedMod gates
 * ShowVersions and ShowDllMods through their CanExecute checks.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using Avalonia.Controls;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using SUSModder.Core.Configuration;
using SUSModder.Core.Models;
using SUSModder.Services;
using SUSModder.Services.Localization;
using SUSModder.Views;

namespace SUSModder.ViewModels;

public partial class MainWindowViewModel : ObservableObject
{
    private readonly Window _owner;
    private readonly LocalizationService _loc = LocalizationService.Instance;

    public MainWindowViewModel(Window owner)
    {
        _owner = owner;
        ApplySettings(AppSettings.Load());
        // The task is discarded; LoadModsAsync catches its own exceptions.
        _ = LoadModsAsync();
    }

    /// <summary>
    /// The program's own version, from the build.
    /// </summary>
    public string AppVersion { get; } = typeof(MainWindowViewModel).Assembly
        .GetCustomAttribute<AssemblyInformationalVersionAttribute>()!.InformationalVersion.Split('+')[0];

    public ObservableCollection<ModConfiguration> Mods { get; } = new();

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(ShowVersionsCommand), nameof(ShowDllModsCommand))]
    public partial ModConfiguration? SelectedMod { get; set; }

    [ObservableProperty]
    public partial bool IsMenuOpen { get; set; }

    [ObservableProperty]
    public partial bool IsAppSettingsVisible { get; set; }

    [ObservableProperty]
    public partial bool IsInfoPanelVisible { get; set; }

    [ObservableProperty]
    public partial bool IsSUStatsConfigVisible { get; set; }

    [ObservableProperty]
    public partial string GameMode { get; set; } = "";

    [ObservableProperty]
    public partial string ModsInstallPath { get; set; } = "";

    [ObservableProperty]
    public partial string UpdateChannel { get; set; } = "";

    /// <summary>
    /// The status bar's word on the server: update state, or that it cannot be reached.
    /// </summary>
    [ObservableProperty]
    public partial string StatusMessage { get; set; } = "";

    /// <summary>
    /// Applies saved settings to the main window: language of every open screen, mod list under the
    /// mods path, status bar.
    /// </summary>
    public async Task RefreshAfterSettingsChangeAsync()
    {
        var settings = AppSettings.Load();
        // The language is applied first, so the status texts set during the reload use it.
        _loc.SetLanguage(settings.Language);
        ApplySettings(settings);
        await LoadModsAsync();
    }

    /// <summary>
    /// Takes the new update channel and checks it again, answering in the status bar.
    /// </summary>
    public void HandleUpdateChannelChange(string newChannel)
    {
        UpdateChannel = newChannel;
        _ = CheckChannelAsync(newChannel, false);
    }

    public async Task LoadModsAsync()
    {
        try
        {
            using var client = new SUSModderApiClient();
            var mods = await client.GetModsAsync();
            foreach (var mod in mods)
            {
                // Uses the ModsInstallPath just applied; a mod with no marker file gets a null
                // Version and counts as not installed.
                mod.Version = ModInstaller.InstalledVersion(ModsInstallPath, mod.Name);
                mod.IsInstalled = mod.Version != null;
            }
            // The list is cleared only after the fetch succeeds, so the old rows stay visible
            // during a reload.
            Mods.Clear();
            foreach (var mod in mods) Mods.Add(mod);
        }
        catch (Exception ex)
        {
            // On failure the list is emptied, not left stale.
            Mods.Clear();
            StatusMessage = _loc["Status.ServerUnreachable"];
            Console.WriteLine($"[Mods] Could not load the mod list: {ex.Message}");
        }
    }

    /// <summary>
    /// True when the candidate version is newer than the current one: numeric parts compare as numbers,
    /// and a release is newer than its own pre-release.
    /// </summary>
    public static bool IsNewerVersion(string candidate, string current)
    {
        var (candidateParts, candidateTag) = SplitVersion(candidate);
        var (currentParts, currentTag) = SplitVersion(current);
        // Missing parts count as 0, so 1.2 equals 1.2.0.
        for (var i = 0; i < Math.Max(candidateParts.Length, currentParts.Length); i++)
        {
            var a = i < candidateParts.Length ? candidateParts[i] : 0;
            var b = i < currentParts.Length ? currentParts[i] : 0;
            // For example, 1.10.0 against 1.9.3: the first parts are equal, then 10 > 9 returns
            // true.
            if (a != b) return a > b;
        }
        // Equal numbers fall to the tags: 1.2.0 beats 1.2.0-beta, 1.2.0-beta never beats 1.2.0,
        // and two tags compare ordinally, so beta.2 beats beta.10.
        if (candidateTag == currentTag) return false;
        if (candidateTag == null) return true;
        return currentTag != null && string.CompareOrdinal(candidateTag, currentTag) > 0;
    }

    [RelayCommand]
    private void ToggleMenu() => IsMenuOpen = !IsMenuOpen;

    [RelayCommand(CanExecute = nameof(HasSelectedMod))]
    private async Task ShowVersionsAsync()
    {
        // CanExecute ensures a mod is selected; it is captured so that later selection changes do
        // not affect this install.
        var mod = SelectedMod!;
        // A mod that is not installed passes "-" as its current version.
        var versions = new VersionSelectionViewModel(mod.Name, mod.Version ?? "-");
        var dialog = new VersionSelectionDialog { DataContext = versions };
        // Versions load while the dialog is shown; the task is not awaited, so the dialog opens at
        // once.
        _ = versions.LoadVersionsAsync();
        var chosen = await dialog.ShowDialog<ModVersionHistory?>(_owner);
        // A null result means the dialog closed without a choice.
        if (chosen == null) return;
        try
        {
            using var client = new SUSModderApiClient();
            await ModInstaller.InstallAsync(client, ModsInstallPath, mod.Name, chosen.Version);
            mod.Version = chosen.Version;
            mod.IsInstalled = true;
            // IsInstalled has just become true, and only a SelectedMod change would otherwise
            // re-check ShowDllModsCommand.
            ShowDllModsCommand.NotifyCanExecuteChanged();
        }
        catch (Exception ex)
        {
            // Version and IsInstalled keep their earlier values when the install throws.
            StatusMessage = string.Format(_loc["Status.InstallFailed"], mod.Name);
            Console.WriteLine($"[Mods] Installing {mod.Name} {chosen.Version} failed: {ex.Message}");
        }
    }

    private bool HasSelectedMod() => SelectedMod != null;

    [RelayCommand(CanExecute = nameof(IsSelectedModInstalled))]
    private async Task ShowDllModsAsync()
    {
        // The add-on window works on this mod's folder under the current ModsInstallPath.
        var addOns = new DllModSelectionViewModel(Path.Combine(ModsInstallPath, SelectedMod!.Name));
        var window = new Window
        {
            Title = _loc["DllManager.ViewTitle"],
            Width = 700,
            Height = 600,
            WindowStartupLocation = WindowStartupLocation.CenterOwner,
            Content = new DllModSelectionView { DataContext = addOns },
        };
        // Add-ons load while the modal window is open.
        _ = addOns.LoadAsync();
        await window.ShowDialog(_owner);
    }

    private bool IsSelectedModInstalled() => SelectedMod?.IsInstalled == true;

    [RelayCommand]
    private void ShowSUStats() => IsSUStatsConfigVisible = true;

    [RelayCommand]
    private void ShowSettings() => IsAppSettingsVisible = true;

    [RelayCommand]
    private void ShowAbout() => IsInfoPanelVisible = true;

    /// <summary>
    /// Reads the channel from disk on each run, not from the UpdateChannel property; this manual
    /// check shows a dialog when the app is up to date.
    /// </summary>
    [RelayCommand]
    private Task CheckForUpdatesAsync() => CheckChannelAsync(AppSettings.Load().UpdateChannel, true);

    /// <summary>
    /// Opens the settings window over the main window; its saves refresh the main window.
    /// </summary>
    [RelayCommand]
    private void OpenSettingsWindow()
    {
        var window = new AppSettingsWindow();
        var settings = (AppSettingsViewModel)window.DataContext!;
        // Each save reloads the language, settings and mods in the background; the refresh task is
        // discarded.
        settings.SettingsSaved += () => _ = RefreshAfterSettingsChangeAsync();
        settings.UpdateChannelChanged += HandleUpdateChannelChange;
        // Show, not ShowDialog: the settings window is owned by the main window but does not block
        // it.
        window.Show(_owner);
    }

    [RelayCommand]
    private void OpenSUStatsWindow() => new SUStatsConfigWindow().Show(_owner);

    private async Task CheckChannelAsync(string channel, bool showDialog)
    {
        try
        {
            using var client = new SUSModderApiClient();
            var latest = await client.GetLatestVersionAsync(channel);
            Console.WriteLine($"[Updates] Newest version on {channel}: {latest}");
            // When an update is available, the method returns early and shows no dialog, even for
            // a manual check.
            if (IsNewerVersion(latest, AppVersion))
            {
                StatusMessage = string.Format(_loc["Status.UpdateAvailable"], latest);
                return;
            }
            StatusMessage = _loc["Status.UpToDate"];
            if (showDialog) await new NoUpdateDialog(AppVersion).ShowDialog(_owner);
        }
        catch (Exception ex)
        {
            // Network errors, a null reply and any other failure are all reported here.
            StatusMessage = _loc["Status.UpdateCheckFailed"];
            Console.WriteLine($"[Updates] Update check failed: {ex.Message}");
        }
    }

    private void ApplySettings(AppSettings settings)
    {
        GameMode = settings.GameMode;
        ModsInstallPath = settings.ModsInstallPath;
        UpdateChannel = settings.UpdateChannel;
    }

    /// <summary>
    /// For example, 1.2.3-rc.1 splits at the first dash into parts [1,2,3] and tag rc.1; 2.0 gives
    /// [2,0] and no tag.
    /// </summary>
    private static (int[] Parts, string? Tag) SplitVersion(string version)
    {
        var dash = version.IndexOf('-');
        var release = dash < 0 ? version : version[..dash];
        // Parts that are not numbers become 0, so 1.x reads as 1.0.
        var parts = Array.ConvertAll(release.Split('.'), part => int.TryParse(part, out var number) ? number : 0);
        return (parts, dash < 0 ? null : version[(dash + 1)..]);
    }
}
