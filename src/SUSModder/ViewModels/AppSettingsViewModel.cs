/*
 * Edits the settings file through bound properties. Show copies an AppSettings into them and keeps
 * it as the saved baseline. Every later property change recomputes HasUnsavedChanges against that
 * baseline, and Save writes the edited values over a fresh load of the file. SettingsSaved fires
 * after a save or a factory reset; UpdateChannelChanged fires only when the saved channel differs
 * from the one on disk. The owner control supplies the top level for the folder picker and, when
 * it is a Window, is what Close closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Platform.Storage;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using SUSModder.Core.Configuration;
using SUSModder.Services;
using SUSModder.Services.Localization;

namespace SUSModder.ViewModels;

/// <summary>
/// A choice of a settings list: what is stored, and what is shown.
/// </summary>
public record SettingOption(string Id, string DisplayName);

/// <summary>
/// The settings of AppSettingsView and AppSettingsWindow, loaded from and saved to the settings file.
/// </summary>
public partial class AppSettingsViewModel : ObservableObject
{
    private readonly Control _owner;
    /// <summary>
    /// Baseline for SameAs; it stays null only until the constructor's Show call sets it.
    /// </summary>
    private AppSettings _saved = null!;

    public AppSettingsViewModel(Control owner)
    {
        _owner = owner;
        var loc = LocalizationService.Instance;
        Title = loc["Settings.WindowTitle"];
        AvailableUpdateChannels =
        [
            new("stable", loc["Settings.UpdateChannel.Stable"]),
            new("beta", loc["Settings.UpdateChannel.Beta"]),
        ];
        // Runs after AvailableUpdateChannels is filled, because Show picks the channel from that
        // list.
        Show(AppSettings.Load());
    }

    public event Action? SettingsSaved;

    public event Action<string>? UpdateChannelChanged;

    public string Title { get; }

    public List<SettingOption> AvailableLanguages { get; } = [new("en", "English"), new("pl", "Polski")];

    public List<SettingOption> AvailableUpdateChannels { get; }

    [ObservableProperty]
    public partial bool IsSteamSelected { get; set; }

    [ObservableProperty]
    public partial bool IsEpicSelected { get; set; }

    [ObservableProperty]
    public partial SettingOption SelectedLanguage { get; set; }

    [ObservableProperty]
    public partial string ModsInstallPath { get; set; }

    [ObservableProperty]
    public partial bool IsTelemetryEnabled { get; set; }

    [ObservableProperty]
    public partial SettingOption SelectedUpdateChannel { get; set; }

    [ObservableProperty]
    public partial bool IsDeveloperModeEnabled { get; set; }

    /// <summary>
    /// True only while a value differs from what was loaded or last saved.
    /// </summary>
    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(SaveCommand))]
    public partial bool HasUnsavedChanges { get; set; }

    protected override void OnPropertyChanged(PropertyChangedEventArgs e)
    {
        base.OnPropertyChanged(e);
        // Skipping HasUnsavedChanges itself stops its own change notification from triggering
        // another recompute.
        if (e.PropertyName != nameof(HasUnsavedChanges))
        {
            // Show sets _saved before any property, so each assignment compares against the new
            // baseline; a file whose Language is "de" shows English, the first option, and so
            // reads as unsaved right after loading.
            HasUnsavedChanges = !SameAs(_saved);
        }
    }

    /// <summary>
    /// CanExecute follows HasUnsavedChanges, which notifies SaveCommand whenever it changes.
    /// </summary>
    [RelayCommand(CanExecute = nameof(HasUnsavedChanges))]
    private void Save()
    {
        // Loading afresh keeps the fields this view does not edit, such as the API base URL, the
        // SUStats password and the stats flag.
        var settings = AppSettings.Load();
        // The channel is compared with the value on disk, not with _saved, before that value is
        // overwritten.
        var channelChanged = settings.UpdateChannel != SelectedUpdateChannel.Id;
        settings.GameMode = IsEpicSelected ? "Epic" : "Steam";
        settings.Language = SelectedLanguage.Id;
        settings.ModsInstallPath = ModsInstallPath;
        settings.IsTelemetryEnabled = IsTelemetryEnabled;
        settings.UpdateChannel = SelectedUpdateChannel.Id;
        settings.IsDeveloperModeEnabled = IsDeveloperModeEnabled;
        settings.Save();
        _saved = settings;
        // Set explicitly because the new baseline may match every property, and then no property
        // change would run the recompute.
        HasUnsavedChanges = false;
        Console.WriteLine($"[Settings] Saved to {AppSettings.FilePath}");
        SettingsSaved?.Invoke();
        // UpdateChannelChanged is raised after SettingsSaved and carries the channel just written.
        if (channelChanged) UpdateChannelChanged?.Invoke(settings.UpdateChannel);
    }

    [RelayCommand]
    private async Task BrowseModsPathAsync()
    {
        // The owner must be attached to a visual tree for GetTopLevel to find its window.
        var folders = await TopLevel.GetTopLevel(_owner)!.StorageProvider.OpenFolderPickerAsync(
            new FolderPickerOpenOptions { Title = LocalizationService.Instance["Settings.Paths.ModsInstallPath.Label"] });
        // A cancelled picker returns no folders, and a folder with no local path returns null;
        // either way the path stays unchanged.
        if (folders.Count > 0 && folders[0].TryGetLocalPath() is { } path)
        {
            ModsInstallPath = path;
        }
    }

    [RelayCommand]
    private void ResetModsPath() => ModsInstallPath = AppSettings.DefaultModsInstallPath;

    /// <summary>
    /// Removes the settings file and every mod installed in the mods install folder, and shows the defaults.
    /// </summary>
    [RelayCommand]
    private void FactoryReset()
    {
        // The mods path is read from disk before the file is deleted, so the saved folder is
        // cleaned, not any unsaved edit.
        var modsPath = AppSettings.Load().ModsInstallPath;
        if (File.Exists(AppSettings.FilePath)) File.Delete(AppSettings.FilePath);
        foreach (var modFolder in Directory.Exists(modsPath) ? Directory.GetDirectories(modsPath) : [])
        {
            // Only folders holding ModInstaller's version marker are deleted; any other folder in
            // the mods path stays.
            if (ModInstaller.InstalledVersion(modsPath, Path.GetFileName(modFolder)) != null) Directory.Delete(modFolder, true);
        }
        Console.WriteLine($"[Settings] Factory reset: removed {AppSettings.FilePath} and the mods installed in {modsPath}");
        // new AppSettings() gives the defaults without reading a file and becomes the new
        // baseline.
        Show(new AppSettings());
        SettingsSaved?.Invoke();
    }

    [RelayCommand]
    private void Close() => (_owner as Window)?.Close();

    /// <summary>
    /// Shows the given settings as the saved ones.
    /// </summary>
    public void Show(AppSettings settings)
    {
        _saved = settings;
        // Any game mode other than "Epic" shows as Steam, so Show sets the two flags as opposites.
        IsSteamSelected = settings.GameMode != "Epic";
        IsEpicSelected = settings.GameMode == "Epic";
        // An unknown language or channel falls back to the first option of its list.
        SelectedLanguage = AvailableLanguages.FirstOrDefault(l => l.Id == settings.Language) ?? AvailableLanguages[0];
        ModsInstallPath = settings.ModsInstallPath;
        IsTelemetryEnabled = settings.IsTelemetryEnabled;
        SelectedUpdateChannel = AvailableUpdateChannels.FirstOrDefault(c => c.Id == settings.UpdateChannel) ?? AvailableUpdateChannels[0];
        IsDeveloperModeEnabled = settings.IsDeveloperModeEnabled;
    }

    /// <summary>
    /// IsSteamSelected is not compared, since Save derives GameMode from IsEpicSelected alone.
    /// </summary>
    private bool SameAs(AppSettings settings) =>
        IsEpicSelected == (settings.GameMode == "Epic")
        && SelectedLanguage?.Id == settings.Language
        && ModsInstallPath == settings.ModsInstallPath
        && IsTelemetryEnabled == settings.IsTelemetryEnabled
        && SelectedUpdateChannel?.Id == settings.UpdateChannel
        && IsDeveloperModeEnabled == settings.IsDeveloperModeEnabled;
}
