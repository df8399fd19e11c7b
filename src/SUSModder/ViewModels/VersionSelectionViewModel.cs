/*
 * Lists the server's versions of one mod and reports the user's choice through events.
 * LoadVersionsAsync fills Versions from SUSModderApiClient and must be called by the owner, since
 * the constructor does not start it. SelectVersion raises VersionSelected with the chosen entry
 * and Cancel raises Cancelled, leaving it to the listener to close the dialog and act.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using SUSModder.Core.Models;
using SUSModder.Services;
using SUSModder.Services.Localization;

namespace SUSModder.ViewModels;

/// <summary>
/// The versions of one mod, for VersionSelectionDialog.
/// </summary>
public partial class VersionSelectionViewModel : ObservableObject
{
    public VersionSelectionViewModel(string modName, string currentVersion)
    {
        ModName = modName;
        CurrentVersion = currentVersion;
    }

    public event EventHandler<ModVersionHistory>? VersionSelected;

    public event EventHandler? Cancelled;

    public string ModName { get; }

    /// <summary>
    /// The installed version, a dash when none is.
    /// </summary>
    public string CurrentVersion { get; }

    public ObservableCollection<ModVersionHistory> Versions { get; } = new();

    [ObservableProperty]
    public partial bool IsLoading { get; set; }

    [ObservableProperty]
    public partial bool HasError { get; set; }

    [ObservableProperty]
    public partial string? ErrorMessage { get; set; }

    /// <summary>
    /// Each change of selection re-evaluates SelectVersionCommand, which can run only while a
    /// version is selected, so VersionSelected never carries null.
    /// </summary>
    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(SelectVersionCommand))]
    public partial ModVersionHistory? SelectedVersion { get; set; }

    public async Task LoadVersionsAsync()
    {
        IsLoading = true;
        HasError = false;
        try
        {
            using var client = new SUSModderApiClient();
            // Entries are appended to the existing collection without clearing it first.
            foreach (var version in await client.GetVersionsAsync(ModName)) Versions.Add(version);
        }
        catch (Exception ex)
        {
            HasError = true;
            // The exception's message fills the localized template's placeholder; ErrorMessage is
            // not reset when a later load succeeds, but HasError is.
            ErrorMessage = string.Format(LocalizationService.Instance["Tools.VersionSelection.ErrorMessage"], ex.Message);
            Console.WriteLine($"[Mods] Could not load the versions of {ModName}: {ex.Message}");
        }
        finally
        {
            IsLoading = false;
        }
    }

    [RelayCommand(CanExecute = nameof(HasSelectedVersion))]
    private void SelectVersion() => VersionSelected?.Invoke(this, SelectedVersion!);

    private bool HasSelectedVersion() => SelectedVersion != null;

    [RelayCommand]
    private void Cancel() => Cancelled?.Invoke(this, EventArgs.Empty);
}
