using Avalonia;
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.Media;
using Avalonia.Styling;
using Avalonia.VisualTree;
using SUSModder.Core.Configuration;
using SUSModder.Core.Models;
using SUSModder.Services;
using SUSModder.ViewModels;
using SUSModder.Views;

namespace SUSModder.Tests;

public class MainWindowTests : AppTest
{
    /// <summary>
    /// Cards are picked out by their mod-card style class among all Borders in the visual tree, so
    /// they are counted only once the list is rendered.
    /// </summary>
    private static List<Border> ModCards(Window window) =>
        window.GetVisualDescendants().OfType<Border>().Where(b => b.Classes.Contains("mod-card")).ToList();

    // The main window with the colour schemes, the mod-card style and the three overlays.
    [AvaloniaFact]
    public async Task MainWindowStartsWithThemesStylesAndOverlays()
    {
        var window = ShowMainWindow();
        var vm = (MainWindowViewModel)window.DataContext!;
        await WaitUntil(() => ModCards(window).Count == 3);
        Assert.Equal(140, ModCards(window)[0].Bounds.Width);

        // Each variant is requested in turn and the brush looked up for the window's actual
        // variant; resetting to Default afterwards keeps later tests, which share the application,
        // from running in a forced theme.
        Application.Current!.RequestedThemeVariant = ThemeVariant.Dark;
        window.TryFindResource("AccentBrush", window.ActualThemeVariant, out var dark);
        Application.Current.RequestedThemeVariant = ThemeVariant.Light;
        window.TryFindResource("AccentBrush", window.ActualThemeVariant, out var light);
        Application.Current.RequestedThemeVariant = ThemeVariant.Default;
        Assert.Equal(Color.FromUInt32(0xFF4299E1), ((ISolidColorBrush)dark!).Color);
        Assert.Equal(Color.FromUInt32(0xFF0D6EFD), ((ISolidColorBrush)light!).Color);

        // All three overlays are opened without closing any; IsEffectivelyVisible also requires
        // every ancestor to be visible, and UpdateLayout brings the tree up to date first.
        vm.ShowSettingsCommand.Execute(null);
        vm.ShowAboutCommand.Execute(null);
        vm.ShowSUStatsCommand.Execute(null);
        window.UpdateLayout();
        Assert.True(window.GetVisualDescendants().OfType<AppSettingsView>().Single().IsEffectivelyVisible);
        Assert.True(window.GetVisualDescendants().OfType<InfoPanel>().Single().IsEffectivelyVisible);
        Assert.True(window.GetVisualDescendants().OfType<SUStatsConfigView>().Single().IsEffectivelyVisible);
    }

    // The stand-in's mods as cards, the installed one not dimmed.
    [AvaloniaFact]
    public async Task ModListShowsServerModsAndDimsTheOnesNotInstalled()
    {
        // Installed before the window exists, so the first load of the mod list already sees it.
        using (var client = new SUSModderApiClient())
        {
            await ModInstaller.InstallAsync(client, ModsPath, "BetterLobby", "2.1.0");
        }
        var window = ShowMainWindow();
        await WaitUntil(() => ModCards(window).Count == 3);

        // Cards are keyed by their mod's name: the installed mod keeps full opacity while one not
        // installed is dimmed below 1.
        var opacity = ModCards(window).ToDictionary(card => ((ModConfiguration)card.DataContext!).Name, card => card.Opacity);
        Assert.Equal(1.0, opacity["BetterLobby"]);
        Assert.True(opacity["ExtraRoles"] < 1.0);
        // The first mod's Icon must be the path of an existing local file.
        Assert.True(File.Exists(((MainWindowViewModel)window.DataContext!).Mods[0].Icon));
    }

    // A chosen version is installed and recorded, and the dialog shows it next time.
    [AvaloniaFact]
    public async Task ChosenVersionIsInstalledAndShownAsCurrent()
    {
        var window = ShowMainWindow();
        var vm = (MainWindowViewModel)window.DataContext!;
        await WaitUntil(() => vm.Mods.Count == 3);
        vm.SelectedMod = vm.Mods.Single(m => m.Name == "ExtraRoles");

        vm.ShowVersionsCommand.Execute(null);
        var dialog = await WaitFor(() => window.OwnedWindows.OfType<VersionSelectionDialog>().SingleOrDefault());
        var versions = (VersionSelectionViewModel)dialog.DataContext!;
        // Before any install the dialog shows a dash as the current version.
        Assert.Equal("-", versions.CurrentVersion);
        await WaitUntil(() => versions.Versions.Count == 3);
        dialog.UpdateLayout();
        // The 1.1.0 entry is found by its DataContext and clicked with a mouse down and up 10
        // pixels inside it, so the selection comes through the list's input handling rather than
        // the property.
        var entry = dialog.GetVisualDescendants().OfType<Border>().First(b => b.DataContext is ModVersionHistory { Version: "1.1.0" });
        var point = entry.TranslatePoint(new Point(10, 10), dialog)!.Value;
        dialog.MouseDown(point, MouseButton.Left);
        dialog.MouseUp(point, MouseButton.Left);
        Assert.Equal("1.1.0", versions.SelectedVersion?.Version);
        versions.SelectVersionCommand.Execute(null);
        // The command's task ends after the chosen version is installed, so awaiting it keeps the
        // README check from racing the install.
        await vm.ShowVersionsCommand.ExecutionTask!;

        Assert.Equal("ExtraRoles 1.1.0", File.ReadAllText(Path.Combine(ModsPath, "ExtraRoles", "README.txt")).Trim());
        Assert.True(vm.SelectedMod.IsInstalled);
        vm.ShowVersionsCommand.Execute(null);
        dialog = await WaitFor(() => window.OwnedWindows.OfType<VersionSelectionDialog>().SingleOrDefault());
        // The reopened dialog reads the recorded version; it is then cancelled and the command
        // awaited, so nothing stays pending.
        Assert.Equal("1.1.0", ((VersionSelectionViewModel)dialog.DataContext!).CurrentVersion);
        ((VersionSelectionViewModel)dialog.DataContext!).CancelCommand.Execute(null);
        await vm.ShowVersionsCommand.ExecutionTask!;
    }

    [AvaloniaFact]
    public async Task CancelInstallsNothingAndAnotherVersionReplacesTheOldFiles()
    {
        var window = ShowMainWindow();
        var vm = (MainWindowViewModel)window.DataContext!;
        await WaitUntil(() => vm.Mods.Count == 3);
        using (var client = new SUSModderApiClient())
        {
            await ModInstaller.InstallAsync(client, ModsPath, "MapTweaks", "0.9.0");
        }
        var modFolder = Path.Combine(ModsPath, "MapTweaks");
        // A file that no package contains, to tell whether installing another version replaces the
        // folder.
        File.WriteAllText(Path.Combine(modFolder, "left-over.txt"), "old");
        vm.SelectedMod = vm.Mods.Single(m => m.Name == "MapTweaks");

        vm.ShowVersionsCommand.Execute(null);
        var dialog = await WaitFor(() => window.OwnedWindows.OfType<VersionSelectionDialog>().SingleOrDefault());
        ((VersionSelectionViewModel)dialog.DataContext!).CancelCommand.Execute(null);
        await vm.ShowVersionsCommand.ExecutionTask!;
        // Cancelling installs nothing, so the extra file is still there.
        Assert.True(File.Exists(Path.Combine(modFolder, "left-over.txt")));

        vm.ShowVersionsCommand.Execute(null);
        dialog = await WaitFor(() => window.OwnedWindows.OfType<VersionSelectionDialog>().SingleOrDefault());
        var versions = (VersionSelectionViewModel)dialog.DataContext!;
        await WaitUntil(() => versions.Versions.Count == 2);
        // Here the selection is set on the property directly, unlike the click in the previous
        // test.
        versions.SelectedVersion = versions.Versions.Single(v => v.Version == "1.0.0");
        versions.SelectVersionCommand.Execute(null);
        await vm.ShowVersionsCommand.ExecutionTask!;
        // The extra file is gone, so the new version replaces the folder instead of unpacking over
        // it.
        Assert.False(File.Exists(Path.Combine(modFolder, "left-over.txt")));
        Assert.Equal("MapTweaks 1.0.0", File.ReadAllText(Path.Combine(modFolder, "README.txt")).Trim());
        Assert.Equal("1.0.0", ModInstaller.InstalledVersion(ModsPath, "MapTweaks"));
    }

    [AvaloniaFact]
    public async Task ServerDownGivesVersionErrorAndEmptyModList()
    {
        var window = ShowMainWindow();
        var vm = (MainWindowViewModel)window.DataContext!;
        await WaitUntil(() => vm.Mods.Count == 3);
        vm.SelectedMod = vm.Mods.Single(m => m.Name == "ExtraRoles");
        // The mod list has already loaded, so only the versions request meets the closed port.
        PointApiAtClosedPort();

        vm.ShowVersionsCommand.Execute(null);
        var dialog = await WaitFor(() => window.OwnedWindows.OfType<VersionSelectionDialog>().SingleOrDefault());
        var versions = (VersionSelectionViewModel)dialog.DataContext!;
        await WaitUntil(() => versions.HasError && !versions.IsLoading);
        Assert.Empty(versions.Versions);
        dialog.UpdateLayout();
        var message = dialog.GetVisualDescendants().OfType<TextBlock>().Single(t => t.Text == versions.ErrorMessage);
        var errorBorder = message.FindAncestorOfType<Border>()!;
        // WaitFor retries until the hit test yields a Visual; the point at the dialog's centre
        // must lie within the error's Border, so the error is what sits on top there.
        var hit = await WaitFor(() => dialog.InputHitTest(new Point(dialog.Bounds.Width / 2, dialog.Bounds.Height / 2)) as Visual);
        Assert.Contains(errorBorder, hit.GetSelfAndVisualAncestors());
        versions.CancelCommand.Execute(null);
        await vm.ShowVersionsCommand.ExecutionTask!;

        // A second main window, built while the port is closed, loads no mods and shows the
        // unreachable message.
        vm = (MainWindowViewModel)ShowMainWindow().DataContext!;
        await WaitUntil(() => vm.StatusMessage == "The server cannot be reached");
        Assert.Empty(vm.Mods);
    }

    // No newer version opens NoUpdateDialog with the current version; a newer one is named in the status bar.
    [AvaloniaFact]
    public async Task CheckForUpdatesShowsDialogOrNamesTheNewerVersion()
    {
        var window = ShowMainWindow();
        var vm = (MainWindowViewModel)window.DataContext!;
        vm.CheckForUpdatesCommand.Execute(null);
        var dialog = await WaitFor(() => window.OwnedWindows.OfType<NoUpdateDialog>().SingleOrDefault());
        Assert.Equal("2.3.3-beta", dialog.FindControl<TextBlock>("CurrentVersionText")!.Text);
        // Raising Click on OK closes the dialog and lets the command finish; the assertion below
        // checks no owned window is left.
        dialog.FindControl<Button>("OkButton")!.RaiseEvent(new Avalonia.Interactivity.RoutedEventArgs(Button.ClickEvent));
        await vm.CheckForUpdatesCommand.ExecutionTask!;
        Assert.Empty(window.OwnedWindows);

        File.WriteAllText(Path.Combine(StubData, "updates.json"), """{ "stable": "2.3.2", "beta": "2.4.0-beta" }""");
        var settings = AppSettings.Load();
        settings.UpdateChannel = "beta";
        settings.Save();
        await vm.CheckForUpdatesCommand.ExecuteAsync(null);
        Assert.Equal("Version 2.4.0-beta is available", vm.StatusMessage);
    }

    [AvaloniaFact]
    public async Task ChannelChangeChecksTheNewChannel()
    {
        // Beta 2.3.3 counts as newer than the app's 2.3.3-beta, since a release outranks its own
        // pre-release, as the ordering test below requires.
        File.WriteAllText(Path.Combine(StubData, "updates.json"), """{ "stable": "2.3.2", "beta": "2.3.3" }""");
        var vm = (MainWindowViewModel)ShowMainWindow().DataContext!;
        // Changing the channel starts a check by itself; with no task to await, the test waits for
        // the status message.
        vm.HandleUpdateChannelChange("beta");
        Assert.Equal("beta", vm.UpdateChannel);
        await WaitUntil(() => vm.StatusMessage == "Version 2.3.3 is available");
    }

    [AvaloniaFact]
    public void VersionOrderComparesNumbersAndPutsReleasesAfterPreReleases()
    {
        // Parts compare as numbers, so 10 beats 9, although "2.10.0" sorts before "2.9.0" as text.
        Assert.True(MainWindowViewModel.IsNewerVersion("2.10.0", "2.9.0"));
        Assert.False(MainWindowViewModel.IsNewerVersion("2.9.0", "2.10.0"));
        Assert.True(MainWindowViewModel.IsNewerVersion("2.3.3", "2.3.3-beta"));
        Assert.False(MainWindowViewModel.IsNewerVersion("2.3.3-beta", "2.3.3"));
        Assert.False(MainWindowViewModel.IsNewerVersion("2.3.3-beta", "2.3.3-beta"));
        // Equal versions are not newer, and 2.3.2 is older than 2.3.3 with or without a
        // pre-release suffix.
        Assert.False(MainWindowViewModel.IsNewerVersion("2.3.2", "2.3.3-beta"));
    }

    // The About panel shows the app version.
    [AvaloniaFact]
    public void AboutPanelShowsTheAppVersion()
    {
        var window = ShowMainWindow();
        ((MainWindowViewModel)window.DataContext!).ShowAboutCommand.Execute(null);
        window.UpdateLayout();
        var panel = window.GetVisualDescendants().OfType<InfoPanel>().Single();
        // The panel prefixes the version with a v, unlike NoUpdateDialog, which shows it bare.
        Assert.Contains(panel.GetVisualDescendants().OfType<TextBlock>(), t => t.Text == "v2.3.3-beta");
    }
}
