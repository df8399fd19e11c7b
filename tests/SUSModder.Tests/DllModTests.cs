using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using SUSModder.Core.Configuration;
using SUSModder.Services;
using SUSModder.ViewModels;
using SUSModder.Views;

namespace SUSModder.Tests;

public class DllModTests : AppTest
{
    /// <summary>
    /// Set by OpenFromMenu; each test reads it only after that call.
    /// </summary>
    private string _pluginsFolder = "";

    private async Task<DllModSelectionViewModel> OpenFromMenu(MainWindow window)
    {
        using (var client = new SUSModderApiClient())
        {
            await ModInstaller.InstallAsync(client, ModsPath, "ExtraRoles", "1.1.0");
        }
        _pluginsFolder = Path.Combine(ModsPath, "ExtraRoles", "BepInEx", "plugins");
        File.WriteAllText(Path.Combine(_pluginsFolder, "ChatFilter.dll"), "installed before");
        var vm = (MainWindowViewModel)window.DataContext!;
        // The window loads the mod list by itself; picking by name before all three arrive would
        // make Single throw.
        await WaitUntil(() => vm.Mods.Count == 3);
        vm.SelectedMod = vm.Mods.Single(m => m.Name == "ExtraRoles");
        vm.ShowDllModsCommand.Execute(null);
        // The dialog is the only window owned by the main window; its content is a
        // DllModSelectionView whose DataContext is the view model.
        var host = await WaitFor(() => window.OwnedWindows.SingleOrDefault());
        var addOns = (DllModSelectionViewModel)((DllModSelectionView)host.Content!).DataContext!;
        await WaitUntil(() => addOns.AvailableMods.Count == 3);
        return addOns;
    }

    private static ModConfiguration AddOn(DllModSelectionViewModel vm, string name) => vm.AvailableMods.Single(a => a.Name == name);

    // Tick one, untick an installed one, apply.
    [AvaloniaFact]
    public async Task ApplyInstallsTickedAndRemovesUntickedAddOns()
    {
        var addOns = await OpenFromMenu(ShowMainWindow());
        Assert.True(AddOn(addOns, "ChatFilter").IsInstalled);
        Assert.True(AddOn(addOns, "ChatFilter").IsSelected);
        Assert.Equal("No changes", addOns.ApplyButtonText);

        AddOn(addOns, "FpsCounter").IsSelected = true;
        AddOn(addOns, "ChatFilter").IsSelected = false;
        // Ticking one add-on that is not installed and unticking one that is gives one install and
        // one removal.
        Assert.Equal("Apply: install 1, remove 1", addOns.ApplyButtonText);
        await addOns.ApplyChangesCommand.ExecuteAsync(null);

        Assert.Equal("FpsCounter add-on placeholder build", File.ReadAllText(Path.Combine(_pluginsFolder, "FpsCounter.dll")).Trim());
        Assert.False(File.Exists(Path.Combine(_pluginsFolder, "ChatFilter.dll")));
        // One result line per operation, so two here.
        Assert.Equal(2, addOns.OperationResults.Split('\n', StringSplitOptions.RemoveEmptyEntries).Length);
        Assert.True(addOns.IsShowingResults);
        addOns.BackCommand.Execute(null);
        Assert.False(addOns.IsShowingResults);
    }

    [AvaloniaFact]
    public async Task FailedDownloadIsReportedWhileTheOthersGoOn()
    {
        var addOns = await OpenFromMenu(ShowMainWindow());
        File.Delete(Path.Combine(StubData, "dll-mods", "FpsCounter.dll"));
        AddOn(addOns, "FpsCounter").IsSelected = true;
        AddOn(addOns, "ColorPicker").IsSelected = true;

        await addOns.ApplyChangesCommand.ExecuteAsync(null);

        Assert.Contains("✗ FpsCounter:", addOns.OperationResults);
        Assert.Contains("✓ ColorPicker installed", addOns.OperationResults);
        Assert.True(File.Exists(Path.Combine(_pluginsFolder, "ColorPicker.dll")));
        Assert.False(AddOn(addOns, "FpsCounter").IsInstalled);
    }

    [AvaloniaFact]
    public async Task CloseClosesTheHostingWindowAndNoServerMeansNoAddOns()
    {
        var window = ShowMainWindow();
        var addOns = await OpenFromMenu(window);
        addOns.CloseCommand.Execute(null);
        Assert.Empty(window.OwnedWindows);

        // The view model is built directly so its load meets the closed port; the add-on list
        // stays empty and LoadAsync does not throw.
        PointApiAtClosedPort();
        var offline = new DllModSelectionViewModel(Path.Combine(ModsPath, "ExtraRoles"));
        await offline.LoadAsync();
        Assert.Empty(offline.AvailableMods);
    }
}
