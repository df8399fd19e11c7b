/*
 * Builds its own view model on construction, and on a close click clears IsSUStatsConfigVisible on
 * the view model of the enclosing MainWindow.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.LogicalTree;
using SUSModder.ViewModels;

namespace SUSModder.Views;

public partial class SUStatsConfigView : UserControl
{
    public SUStatsConfigView()
    {
        InitializeComponent();
        DataContext = new SUStatsConfigViewModel();
    }

    private void CloseButton_Click(object? sender, RoutedEventArgs e)
    {
        var mainWindow = this.FindLogicalAncestorOfType<MainWindow>();
        // If no MainWindow ancestor exists, or its DataContext isn't a MainWindowViewModel, the
        // click does nothing.
        if (mainWindow?.DataContext is MainWindowViewModel mainVm)
        {
            mainVm.IsSUStatsConfigVisible = false;
        }
    }
}
