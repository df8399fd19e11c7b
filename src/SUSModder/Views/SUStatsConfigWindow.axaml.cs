/*
 * Avalonia window that loads its markup, binds a new SUStatsConfigViewModel, and closes itself
 * from its click handler.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using SUSModder.ViewModels;

namespace SUSModder.Views;

public partial class SUStatsConfigWindow : Window
{
    public SUStatsConfigWindow()
    {
        InitializeComponent();
        // Each window instance gets its own view model.
        DataContext = new SUStatsConfigViewModel();
    }

    private void CloseButton_Click(object? sender, RoutedEventArgs e)
    {
        Close();
    }
}
