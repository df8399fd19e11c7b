using System.Net;
using System.Net.Sockets;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Threading;
using Microsoft.AspNetCore.Builder;
using SUSModder.Core.Configuration;
using SUSModder.Services;
using SUSModder.Services.Localization;
using SUSModder.Views;

[assembly: AvaloniaTestApplication(typeof(SUSModder.Tests.TestApp))]
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SUSModder.Tests;

/// <summary>
/// The real App on the headless platform, with the console log kept as Program.Main keeps it.
/// </summary>
public static class TestApp
{
    public static AppBuilder BuildAvaloniaApp()
    {
        ConsoleLog.Start();
        return AppBuilder.Configure<App>().UseHeadless(new AvaloniaHeadlessPlatformOptions());
    }
}

/// <summary>
/// Each test gets its own settings and data folders, its own copy of the stand-in's data, and the stand-in
/// on a free loopback port that the ApiBaseUrl setting points at.
/// </summary>
public abstract class AppTest : IDisposable
{
    private readonly WebApplication _stub;
    private readonly List<Window> _windows = new();

    protected AppTest()
    {
        Root = Directory.CreateTempSubdirectory("susmodder-tests-").FullName;
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Root, "config"));
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Root, "data"));
        StubData = Path.Combine(Root, "stub");
        foreach (var file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "data"), "*", SearchOption.AllDirectories))
        {
            var copy = Path.Combine(StubData, Path.GetRelativePath(Path.Combine(AppContext.BaseDirectory, "data"), file));
            Directory.CreateDirectory(Path.GetDirectoryName(copy)!);
            File.Copy(file, copy);
        }
        _stub = SUSModderApiStub.Create(["--urls", "http://127.0.0.1:0", "--DataPath", StubData, "--Logging:LogLevel:Default", "Warning"]);
        _stub.StartAsync().GetAwaiter().GetResult();
        new AppSettings { ApiBaseUrl = _stub.Urls.First() + "/" }.Save();
        LocalizationService.Instance.SetLanguage("en");
    }

    protected string Root { get; }

    protected string StubData { get; }

    protected static string ModsPath => AppSettings.Load().ModsInstallPath;

    public void Dispose()
    {
        foreach (var window in _windows) window.Close();
        ConsoleWindow.Instance?.Close();
        // Off the UI thread: stopping the host there waits on itself.
        Task.Run(() => _stub.StopAsync()).GetAwaiter().GetResult();
        Directory.Delete(Root, true);
    }

    protected MainWindow ShowMainWindow()
    {
        var window = new MainWindow();
        window.Show();
        _windows.Add(window);
        return window;
    }

    protected static void PointApiAtClosedPort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var freePort = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        var settings = AppSettings.Load();
        settings.ApiBaseUrl = $"http://127.0.0.1:{freePort}/";
        settings.Save();
    }

    /// <summary>
    /// Lets the dispatcher and the stand-in work until the condition holds; fails after ten seconds.
    /// </summary>
    protected static async Task WaitUntil(Func<bool> condition)
    {
        for (var i = 0; i < 200; i++)
        {
            Dispatcher.UIThread.RunJobs();
            if (condition()) return;
            await Task.Delay(50);
        }
        Assert.Fail("The condition did not come true in time.");
    }

    protected static async Task<T> WaitFor<T>(Func<T?> find) where T : class
    {
        T? found = null;
        await WaitUntil(() => (found = find()) != null);
        return found!;
    }
}
