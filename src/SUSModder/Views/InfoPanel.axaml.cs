/*
 * Avalonia control whose close button hides the info panel by clearing the view model's visibility
 * flag.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using SUSModder.ViewModels;

namespace SUSModder.Views;

public partial class InfoPanel : UserControl
{
    public InfoPanel()
    {
        InitializeComponent();
    }

    private void CloseButton_Click(object? sender, RoutedEventArgs e)
    {
        // Clicks do nothing unless the DataContext is a MainWindowViewModel.
        if (DataContext is MainWindowViewModel vm)
        {
            vm.IsInfoPanelVisible = false;
        }
    }
}
