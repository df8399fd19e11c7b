/*
 * Holds the state of the SUStats panel: a password checked against the server through
 * SUSModderApiClient, and a stats switch, both kept in AppSettings. Each change loads the settings
 * file afresh, sets one field and saves it, so every save starts from what is on disk. The
 * constructor reads the switch and, if a password was remembered, starts a check without waiting
 * for it. The check sets IsChecking, IsAuthenticated, ServerName and a coloured password status
 * line. Logout clears the login and turns stats off, and each change of the switch fills the
 * second status line through OnIsStatsEnabledChanged.
 */
using System;
using System.Threading.Tasks;
using Avalonia.Media;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using SUSModder.Core.Configuration;
using SUSModder.Services;
using SUSModder.Services.Localization;

namespace SUSModder.ViewModels;

/// <summary>
/// The SUStats login and stats switch, checked against the server and kept in the settings.
/// </summary>
public partial class SUStatsConfigViewModel : ObservableObject
{
    private static readonly IBrush Green = new SolidColorBrush(Color.Parse("#4CAF50"));
    private static readonly IBrush Red = new SolidColorBrush(Color.Parse("#F44336"));
    private readonly LocalizationService _loc = LocalizationService.Instance;

    /// <summary>
    /// Takes the stats switch from the settings, and checks a remembered password by itself.
    /// </summary>
    public SUStatsConfigViewModel()
    {
        var settings = AppSettings.Load();
        // When the stored value is true this differs from the default false, so
        // OnIsStatsEnabledChanged runs: it saves the same value back and fills the status, which
        // the next line hides again.
        IsStatsEnabled = settings.IsStatsEnabled;
        // The loaded value is not a change: no status until the switch is used.
        HasStatus = false;
        if (!string.IsNullOrEmpty(settings.SUStatsPassword))
        {
            Password = settings.SUStatsPassword;
            RememberLogin = true;
            // The check is started but not awaited; its outcome reaches the view later through the
            // bound properties.
            _ = CheckPasswordAsync();
        }
    }

    [ObservableProperty]
    public partial string? Password { get; set; }

    [ObservableProperty]
    public partial bool IsChecking { get; set; }

    [ObservableProperty]
    public partial string? PasswordStatusMessage { get; set; }

    [ObservableProperty]
    public partial IBrush? PasswordStatusColor { get; set; }

    [ObservableProperty]
    public partial bool RememberLogin { get; set; }

    [ObservableProperty]
    public partial bool IsAuthenticated { get; set; }

    [ObservableProperty]
    public partial string? ServerName { get; set; }

    [ObservableProperty]
    public partial bool IsStatsEnabled { get; set; }

    [ObservableProperty]
    public partial bool HasStatus { get; set; }

    [ObservableProperty]
    public partial string? StatusIcon { get; set; }

    [ObservableProperty]
    public partial string? StatusMessage { get; set; }

    [ObservableProperty]
    public partial IBrush? StatusTextColor { get; set; }

    [ObservableProperty]
    public partial IBrush? StatusBackgroundColor { get; set; }

    [ObservableProperty]
    public partial IBrush? StatusBorderColor { get; set; }

    [RelayCommand]
    private async Task CheckPasswordAsync()
    {
        // An empty or null password stops before any request, and IsAuthenticated and ServerName
        // keep their earlier values.
        if (string.IsNullOrEmpty(Password))
        {
            SetPasswordStatus(_loc["SUStatsConfig.PasswordEmpty"], Red);
            return;
        }
        IsChecking = true;
        try
        {
            using var client = new SUSModderApiClient();
            // A null name from the login call counts as a rejection on the next line.
            ServerName = await client.LoginSUStatsAsync(Password);
            IsAuthenticated = ServerName != null;
            if (IsAuthenticated)
            {
                SetPasswordStatus(_loc["SUStatsConfig.PasswordAccepted"], Green);
                var settings = AppSettings.Load();
                // Settings change only on acceptance; with RememberLogin off, an accepted login
                // removes any stored password, while a rejection leaves it.
                settings.SUStatsPassword = RememberLogin ? Password : null;
                settings.Save();
            }
            else
            {
                SetPasswordStatus(_loc["SUStatsConfig.PasswordRejected"], Red);
            }
            Console.WriteLine($"[SUStats] Password check: {(IsAuthenticated ? "accepted by " + ServerName : "rejected")}");
        }
        catch (Exception ex)
        {
            // ServerName is not reset here, so after a failed call it keeps the value from before.
            IsAuthenticated = false;
            SetPasswordStatus(_loc["SUStatsConfig.ServerUnreachable"], Red);
            Console.WriteLine($"[SUStats] Password check failed: {ex.Message}");
        }
        finally
        {
            // Runs on every path, so the busy state always clears.
            IsChecking = false;
        }
    }

    [RelayCommand]
    private void Logout()
    {
        IsAuthenticated = false;
        ServerName = null;
        Password = null;
        RememberLogin = false;
        // If stats were on, this goes through OnIsStatsEnabledChanged, which saves the switch as
        // off and shows the off status.
        IsStatsEnabled = false;
        PasswordStatusMessage = null;
        var settings = AppSettings.Load();
        settings.SUStatsPassword = null;
        settings.Save();
        Console.WriteLine("[SUStats] Logged out");
    }

    partial void OnIsStatsEnabledChanged(bool value)
    {
        var settings = AppSettings.Load();
        settings.IsStatsEnabled = value;
        settings.Save();
        HasStatus = true;
        StatusIcon = value ? "✅" : "⛔";
        // string.Format turns a null ServerName into an empty string, which is what happens when
        // stats are switched on before any accepted login.
        StatusMessage = value ? string.Format(_loc["SUStatsConfig.StatsOn"], ServerName) : _loc["SUStatsConfig.StatsOff"];
        var color = value ? Green : Red;
        StatusTextColor = color;
        StatusBorderColor = color;
        // Same colour at 15% opacity, built anew on each change.
        StatusBackgroundColor = new SolidColorBrush(((ISolidColorBrush)color).Color, 0.15);
    }

    private void SetPasswordStatus(string message, IBrush color)
    {
        PasswordStatusMessage = message;
        PasswordStatusColor = color;
    }
}
