using System;
using Avalonia.Controls;
using Avalonia.Threading;
using SUSModder.Services;

namespace SUSModder.Views;

/// <summary>
/// Shows this session's console log, and new lines as they come. One at a time.
/// </summary>
public partial class ConsoleWindow : Window
{
    public ConsoleWindow()
    {
        InitializeComponent();
        LogText.Text = ConsoleLog.Text;
        ConsoleLog.Written += OnWritten;
    }

    /// <summary>
    /// The open console, null once it is closed.
    /// </summary>
    public static ConsoleWindow? Instance { get; private set; }

    /// <summary>
    /// Opens the console, or brings the open one forward.
    /// </summary>
    public static void ShowConsole()
    {
        if (Instance != null)
        {
            Instance.Activate();
            return;
        }
        Instance = new ConsoleWindow();
        Instance.Show();
    }

    protected override void OnClosed(EventArgs e)
    {
        ConsoleLog.Written -= OnWritten;
        Instance = null;
        base.OnClosed(e);
    }

    private void OnWritten(string text)
    {
        Dispatcher.UIThread.Post(() =>
        {
            LogText.Text += text;
            LogScroller.ScrollToEnd();
        });
    }
}
