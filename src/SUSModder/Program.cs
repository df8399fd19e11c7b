using System;
using Avalonia;
using SUSModder.Services;

namespace SUSModder;

internal static class Program
{
    /// <summary>
    /// Keeps this session's console log for ConsoleWindow, then starts the app.
    /// </summary>
    [STAThread]
    public static void Main(string[] args)
    {
        ConsoleLog.Start();
        Console.WriteLine("[App] SUSModder starting");
        BuildAvaloniaApp().StartWithClassicDesktopLifetime(args);
    }

    public static AppBuilder BuildAvaloniaApp()
        => AppBuilder.Configure<App>()
            .UsePlatformDetect()
            .LogToTrace();
}
