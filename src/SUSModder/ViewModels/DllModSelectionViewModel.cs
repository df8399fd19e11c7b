/*
 * Manages one mod's DLL add-ons as ticks. LoadAsync fills AvailableMods from the server and marks
 * each add-on installed when its DLL file exists. ApplyChangesAsync downloads or deletes the files
 * whose tick differs from the installed state, collects one result line per add-on and then sets
 * IsShowingResults. Every property change of an add-on recomputes the install and remove counts in
 * the Apply button text. CloseRequested lets the hosting view close its window.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using SUSModder.Core.Configuration;
using SUSModder.Services;
using SUSModder.Services.Localization;

namespace SUSModder.ViewModels;

/// <summary>
/// The server's DLL add-ons for one installed mod, kept in &lt;mod folder&gt;/BepInEx/plugins/&lt;name&gt;.dll.
/// </summary>
public partial class DllModSelectionViewModel : ObservableObject
{
    private readonly string _pluginsFolder;
    private readonly LocalizationService _loc = LocalizationService.Instance;

    public DllModSelectionViewModel(string modFolder)
    {
        // Add-ons live under the mod's own BepInEx/plugins folder, so each installed mod has its
        // own set.
        _pluginsFolder = Path.Combine(modFolder, "BepInEx", "plugins");
        ApplyButtonText = _loc["DllManager.NoChanges"];
    }

    public event EventHandler? CloseRequested;

    public ObservableCollection<ModConfiguration> AvailableMods { get; } = new();

    /// <summary>
    /// Says what Apply will do, following the ticks.
    /// </summary>
    [ObservableProperty]
    public partial string ApplyButtonText { get; set; }

    [ObservableProperty]
    public partial bool IsShowingResults { get; set; }

    [ObservableProperty]
    public partial string OperationResults { get; set; } = "";

    /// <summary>
    /// Lists the server's add-ons, ticking the installed ones; none when the server cannot be reached.
    /// </summary>
    public async Task LoadAsync()
    {
        try
        {
            using var client = new SUSModderApiClient();
            foreach (var addOn in await client.GetDllModsAsync())
            {
                // An add-on counts as installed when <Name>.dll exists, whatever version the file
                // is.
                addOn.IsInstalled = File.Exists(DllPath(addOn));
                addOn.IsSelected = addOn.IsInstalled;
                // Any property change, including IsInstalled set by Apply, recomputes the button
                // text.
                addOn.PropertyChanged += (_, _) => UpdateApplyButtonText();
                AvailableMods.Add(addOn);
            }
        }
        catch (Exception ex)
        {
            // A failure partway through keeps the add-ons already added to the list.
            Console.WriteLine($"[DLL] Could not load the add-ons: {ex.Message}");
        }
    }

    [RelayCommand]
    private async Task ApplyChangesAsync()
    {
        var results = new StringBuilder();
        using var client = new SUSModderApiClient();
        // ToList takes a snapshot of the pending add-ons before IsInstalled changes inside the
        // loop.
        foreach (var addOn in AvailableMods.Where(a => a.IsSelected != a.IsInstalled).ToList())
        {
            string line;
            try
            {
                if (addOn.IsSelected)
                {
                    Directory.CreateDirectory(_pluginsFolder);
                    // The file is written only after the download completes, so a failed download
                    // creates no new DLL.
                    await File.WriteAllBytesAsync(DllPath(addOn), await client.DownloadDllModAsync(addOn.Name));
                    addOn.IsInstalled = true;
                    line = string.Format(_loc["DllManager.Installed"], addOn.Name);
                }
                else
                {
                    // File.Delete does nothing when the file is already gone.
                    File.Delete(DllPath(addOn));
                    addOn.IsInstalled = false;
                    line = string.Format(_loc["DllManager.Removed"], addOn.Name);
                }
            }
            catch (Exception ex)
            {
                // A failing add-on is reported and the loop continues, so one error does not stop
                // the others.
                line = string.Format(_loc["DllManager.Failed"], addOn.Name, ex.Message);
            }
            results.AppendLine(line);
            Console.WriteLine($"[DLL] {line}");
        }
        // With nothing pending, the results show the no-changes text.
        OperationResults = results.Length > 0 ? results.ToString() : _loc["DllManager.NoChanges"];
        IsShowingResults = true;
    }

    [RelayCommand]
    private void Back() => IsShowingResults = false;

    [RelayCommand]
    private void Close() => CloseRequested?.Invoke(this, EventArgs.Empty);

    private string DllPath(ModConfiguration addOn) => Path.Combine(_pluginsFolder, addOn.Name + ".dll");

    private void UpdateApplyButtonText()
    {
        var toInstall = AvailableMods.Count(a => a.IsSelected && !a.IsInstalled);
        var toRemove = AvailableMods.Count(a => !a.IsSelected && a.IsInstalled);
        // For example, two new ticks and one removed tick give the ApplyButton format filled with
        // 2 and 1.
        ApplyButtonText = toInstall + toRemove == 0
            ? _loc["DllManager.NoChanges"]
            : string.Format(_loc["DllManager.ApplyButton"], toInstall, toRemove);
    }
}
