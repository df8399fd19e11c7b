/*
 * Drives the SUStats password check, the remembered login and the stats switch through
 * SUStatsConfigViewModel in a headless Avalonia app, with the window and wait helpers coming from
 * AppTest. Each test reaches the view model either through the main window's commands and visual
 * tree or by building it directly. The password check is asynchronous, so every test awaits
 * CheckPasswordCommand before asserting. Several tests build a new view model to see what an
 * earlier one stored in the settings file.
 */
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Interactivity;
using Avalonia.VisualTree;
using SUSModder.Core.Configuration;
using SUSModder.ViewModels;
using SUSModder.Views;

namespace SUSModder.Tests;

public class SUStatsTests : AppTest
{
    // A known password authenticates and shows the server's name.
    [AvaloniaFact]
    public async Task KnownPasswordAuthenticatesWithTheServerName()
    {
        var window = ShowMainWindow();
        ((MainWindowViewModel)window.DataContext!).ShowSUStatsCommand.Execute(null);
        // Single fails unless the show command put exactly one SUStatsConfigView into the window's
        // visual tree.
        var view = window.GetVisualDescendants().OfType<SUStatsConfigView>().Single();
        var stats = (SUStatsConfigViewModel)view.DataContext!;

        stats.Password = "skeld-league";
        await stats.CheckPasswordCommand.ExecuteAsync(null);

        Assert.True(stats.IsAuthenticated);
        Assert.Equal("Skeld League EU", stats.ServerName);
        Assert.Equal("Password accepted", stats.PasswordStatusMessage);
    }

    // The SUStats window opens from the status bar with its own view model, and Close closes it.
    [AvaloniaFact]
    public async Task SUStatsWindowOpensFromStatusBarAndCloses()
    {
        var window = ShowMainWindow();
        ((MainWindowViewModel)window.DataContext!).OpenSUStatsWindowCommand.Execute(null);
        // The owned window appears after the command returns, so the test awaits WaitFor until
        // SingleOrDefault finds it.
        var statsWindow = await WaitFor(() => window.OwnedWindows.OfType<SUStatsConfigWindow>().SingleOrDefault());
        Assert.IsType<SUStatsConfigViewModel>(statsWindow.DataContext);

        // The password is typed into the named TextBox rather than set on the view model, so it
        // reaches the view model only through the binding.
        statsWindow.FindControl<TextBox>("PasswordTextBox")!.Text = "crewmate-night";
        await ((SUStatsConfigViewModel)statsWindow.DataContext!).CheckPasswordCommand.ExecuteAsync(null);
        Assert.Equal("Friday Night Crew", ((SUStatsConfigViewModel)statsWindow.DataContext!).ServerName);

        // Last() relies on Close being the final button in visual order; reordering the window's
        // buttons would click a different one.
        var close = statsWindow.GetVisualDescendants().OfType<Button>().Last();
        close.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        Assert.Empty(window.OwnedWindows);
    }

    [AvaloniaFact]
    public async Task EmptyPasswordIsRefusedWithoutCallingTheServer()
    {
        // The empty check must give the prompt without going to the server; the following
        // non-empty check reaches the unreachable endpoint and reports that instead.
        PointApiAtClosedPort();
        var stats = new SUStatsConfigViewModel();
        await stats.CheckPasswordCommand.ExecuteAsync(null);
        Assert.Equal("Enter the password", stats.PasswordStatusMessage);

        stats.Password = "anything";
        await stats.CheckPasswordCommand.ExecuteAsync(null);
        Assert.Equal("The server cannot be reached", stats.PasswordStatusMessage);
        Assert.False(stats.IsAuthenticated);
    }

    [AvaloniaFact]
    public async Task WrongPasswordIsRejected()
    {
        var stats = new SUStatsConfigViewModel { Password = "not-a-password" };
        await stats.CheckPasswordCommand.ExecuteAsync(null);
        Assert.False(stats.IsAuthenticated);
        Assert.Equal("Wrong password", stats.PasswordStatusMessage);
        // A rejected password must not be stored.
        Assert.Null(AppSettings.Load().SUStatsPassword);
    }

    [AvaloniaFact]
    public async Task RememberedLoginIsCheckedAgainUntilLogout()
    {
        // RememberLogin together with an accepted password is what lets the next instance log in
        // by itself.
        var first = new SUStatsConfigViewModel { Password = "skeld-league", RememberLogin = true };
        await first.CheckPasswordCommand.ExecuteAsync(null);

        var second = new SUStatsConfigViewModel();
        // The new view model checks the stored password in the background, so the test polls
        // rather than awaiting a command.
        await WaitUntil(() => second.IsAuthenticated);
        Assert.Equal("Skeld League EU", second.ServerName);
        // Turning stats on before logout lets the third instance show that logout also resets the
        // switch.
        second.IsStatsEnabled = true;
        second.LogoutCommand.Execute(null);

        var third = new SUStatsConfigViewModel();
        Assert.Null(third.Password);
        Assert.False(third.RememberLogin);
        Assert.False(third.IsStatsEnabled);
        Assert.Null(AppSettings.Load().SUStatsPassword);
    }

    [AvaloniaFact]
    public void StatsSwitchIsKeptAndShownInTheStatus()
    {
        var stats = new SUStatsConfigViewModel();
        Assert.False(stats.HasStatus);
        stats.IsStatsEnabled = true;

        Assert.True(stats.HasStatus);
        // A fresh view model reads true, so the switch is stored as soon as it changes, with no
        // save command.
        Assert.True(new SUStatsConfigViewModel().IsStatsEnabled);
        stats.IsStatsEnabled = false;
        Assert.Equal("Stats recording is off", stats.StatusMessage);
        Assert.False(new SUStatsConfigViewModel().IsStatsEnabled);
    }
}
