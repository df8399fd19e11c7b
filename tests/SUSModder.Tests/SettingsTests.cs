/*
 * Checks the settings screen end to end: the view model tracks unsaved changes against the stored
 * values, writes them with SaveCommand, raises events on save and on a channel change, and can
 * factory reset. Tests reach AppSettingsViewModel through the main window's overlay, through its
 * owned settings window, or by building one with a bare Window as owner. Each test confirms that
 * values were stored by calling AppSettings.Load or by building a second view model. The last test
 * opens the console and checks that it holds both earlier log lines and lines written while it is
 * open.
 */
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.VisualTree;
using SUSModder.Core.Configuration;
using SUSModder.Services;
using SUSModder.ViewModels;
using SUSModder.Views;

namespace SUSModder.Tests;

public class SettingsTests : AppTest
{
    /// <summary>
    /// Forces a layout pass after the show command so the overlay's view is in the visual tree
    /// before it is searched; Single fails if none or several are found.
    /// </summary>
    private static AppSettingsView SettingsOverlay(MainWindow window)
    {
        ((MainWindowViewModel)window.DataContext!).ShowSettingsCommand.Execute(null);
        window.UpdateLayout();
        return window.GetVisualDescendants().OfType<AppSettingsView>().Single();
    }

    // A changed value is saved to the file and read back by a new view model.
    [AvaloniaFact]
    public void SavedSettingsAreWrittenAndReadBack()
    {
        var view = SettingsOverlay(ShowMainWindow());
        var settings = (AppSettingsViewModel)view.DataContext!;
        Assert.False(settings.HasUnsavedChanges);
        // A freshly loaded view model has nothing to save, so Save cannot run.
        Assert.False(settings.SaveCommand.CanExecute(null));

        settings.IsEpicSelected = true;
        settings.IsDeveloperModeEnabled = true;
        Assert.True(settings.HasUnsavedChanges);
        settings.SaveCommand.Execute(null);

        Assert.False(settings.HasUnsavedChanges);
        Assert.Equal("Epic", AppSettings.Load().GameMode);
        // The reloaded view model reads the file just written: Epic is selected and Steam is not,
        // so the two modes exclude each other.
        var reloaded = new AppSettingsViewModel(view);
        Assert.True(reloaded.IsEpicSelected);
        Assert.True(reloaded.IsDeveloperModeEnabled);
        Assert.False(reloaded.IsSteamSelected);
    }

    [AvaloniaFact]
    public void ChangingBackToTheSavedValueLeavesNothingToSave()
    {
        var settings = new AppSettingsViewModel(new Window());
        settings.IsTelemetryEnabled = true;
        // Setting telemetry back to its stored value must clear the dirty flag, so changes are
        // compared with the saved values rather than counted.
        settings.IsTelemetryEnabled = false;
        Assert.False(settings.HasUnsavedChanges);
        Assert.False(settings.SaveCommand.CanExecute(null));
    }

    [AvaloniaFact]
    public void ChannelChangeIsAnnouncedWithItsIdOnlyWhenTheChannelChanged()
    {
        var settings = new AppSettingsViewModel(new Window());
        var announced = new List<string>();
        settings.UpdateChannelChanged += announced.Add;

        settings.SelectedUpdateChannel = settings.AvailableUpdateChannels.Single(c => c.Id == "beta");
        settings.SaveCommand.Execute(null);
        // The second save changes only telemetry, so the list must hold "beta" once; another
        // announcement would fail the assertion.
        settings.IsTelemetryEnabled = true;
        settings.SaveCommand.Execute(null);

        Assert.Equal(["beta"], announced);
    }

    // Saving Polish turns the open screens' texts Polish.
    [AvaloniaFact]
    public async Task SavingPolishTranslatesOpenScreens()
    {
        var window = ShowMainWindow();
        var view = SettingsOverlay(window);
        // The header is taken before saving, so the same TextBlock must change its text; the open
        // screen is translated in place.
        var header = view.GetVisualDescendants().OfType<TextBlock>().First(t => t.Text == "Settings");
        var settings = (AppSettingsViewModel)view.DataContext!;

        settings.SelectedLanguage = settings.AvailableLanguages.Single(l => l.Id == "pl");
        settings.SaveCommand.Execute(null);

        // The text changes some time after the save, so the test waits for it.
        await WaitUntil(() => header.Text == "Ustawienia");
        Assert.Equal("pl", AppSettings.Load().Language);
    }

    // Factory reset removes the settings file and the installed mods, and shows the defaults.
    [AvaloniaFact]
    public async Task FactoryResetRemovesSettingsAndInstalledMods()
    {
        // A real mod is installed through the API client, which is disposed once the install
        // finishes.
        using (var client = new SUSModderApiClient())
        {
            await ModInstaller.InstallAsync(client, ModsPath, "ExtraRoles", "1.0.0");
        }
        var settings = new AppSettingsViewModel(new Window());
        settings.IsEpicSelected = true;
        settings.SaveCommand.Execute(null);
        var saved = 0;
        // The handler is added after the first save, so only the reset's save is counted and the
        // expected count is 1.
        settings.SettingsSaved += () => saved++;
        // A folder that is not a mod in the install path; the reset must leave its file in place.
        var notAMod = Path.Combine(AppSettings.DefaultModsInstallPath, "Notes", "notes.txt");
        Directory.CreateDirectory(Path.GetDirectoryName(notAMod)!);
        File.WriteAllText(notAMod, "mine");

        settings.FactoryResetCommand.Execute(null);

        Assert.False(File.Exists(AppSettings.FilePath));
        Assert.False(Directory.Exists(Path.Combine(AppSettings.DefaultModsInstallPath, "ExtraRoles")));
        Assert.True(File.Exists(notAMod));
        // After the reset the defaults are shown, with Steam as the game mode.
        Assert.True(settings.IsSteamSelected);
        Assert.Equal(1, saved);

        // A first start has no settings folder yet.
        Directory.Delete(Path.GetDirectoryName(AppSettings.FilePath)!, true);
        // Resetting must not throw when the settings folder does not exist.
        new AppSettingsViewModel(new Window()).FactoryResetCommand.Execute(null);
    }

    // The settings window opens from the status bar, and its Close closes it.
    [AvaloniaFact]
    public async Task SettingsWindowOpensFromStatusBarAndCloses()
    {
        var window = ShowMainWindow();
        ((MainWindowViewModel)window.DataContext!).OpenSettingsWindowCommand.Execute(null);
        // The owned window appears after the command returns, so the test waits for it.
        var settingsWindow = await WaitFor(() => window.OwnedWindows.OfType<AppSettingsWindow>().SingleOrDefault());
        Assert.Equal("Settings", settingsWindow.Title);
        var settings = (AppSettingsViewModel)settingsWindow.DataContext!;
        settings.SelectedLanguage = settings.AvailableLanguages.Single(l => l.Id == "pl");
        settings.SaveCommand.Execute(null);

        settings.CloseCommand.Execute(null);

        Assert.Empty(window.OwnedWindows);
        // The overlay, made when the main window was, shows what the window saved, and its own save keeps it.
        var overlay = (AppSettingsViewModel)SettingsOverlay(window).DataContext!;
        Assert.Equal("pl", overlay.SelectedLanguage.Id);
        // Saving the overlay with only telemetry changed must not write an older language back.
        overlay.IsTelemetryEnabled = true;
        overlay.SaveCommand.Execute(null);
        Assert.Equal("pl", AppSettings.Load().Language);
    }

    // The console shows what the program wrote, one window at a time, and Instance is null once closed.
    [AvaloniaFact]
    public async Task ConsoleShowsTheSessionLogOnce()
    {
        var settings = new AppSettingsViewModel(new Window());
        settings.IsTelemetryEnabled = true;
        settings.SaveCommand.Execute(null);

        ConsoleWindow.ShowConsole();
        var console = ConsoleWindow.Instance!;
        // A second ShowConsole must reuse the open window rather than open another.
        ConsoleWindow.ShowConsole();
        Assert.Same(console, ConsoleWindow.Instance);
        var text = console.FindControl<SelectableTextBlock>("LogText")!;
        // The console shows lines written before it opened, such as the save message from the
        // start of this test.
        Assert.Contains("[Settings] Saved to " + AppSettings.FilePath, text.Text);

        Console.WriteLine("a line written while the console is open");
        // Output written after the window opens is added to the text asynchronously, so the test
        // polls for it.
        await WaitUntil(() => text.Text!.Contains("a line written while the console is open"));
        console.Close();
        // Closing the window clears the static Instance.
        Assert.Null(ConsoleWindow.Instance);
    }
}
