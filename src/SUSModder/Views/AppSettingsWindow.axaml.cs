/*
 * Settings window that builds its own view model from itself and opens or closes the console
 * window as a toggle switch changes.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Interactivity;
using SUSModder.ViewModels;

namespace SUSModder.Views;

public partial class AppSettingsWindow : Window
{
    public AppSettingsWindow()
    {
        InitializeComponent();
        DataContext = new AppSettingsViewModel(this);
    }

    private void OnShowConsoleToggled(object sender, RoutedEventArgs e)
    {
        if (sender is ToggleSwitch toggle)
        {
            // IsChecked is nullable, so an indeterminate (null) state is treated as off and closes
            // the console.
            if (toggle.IsChecked == true)
            {
                ConsoleWindow.ShowConsole();
            }
            else
            {
                // Does nothing when no console instance exists.
                ConsoleWindow.Instance?.Close();
            }
        }
    }
}
