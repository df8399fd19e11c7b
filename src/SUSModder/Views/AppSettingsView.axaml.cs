/*
 * Settings panel view that creates its own view model, makes it the data context, and passes the
 * view model's save and update-channel events to the enclosing MainWindow's view model on the UI
 * thread. A toggle opens or closes the console window. Cancel hides the overlay through the main
 * view model's visibility flag.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.LogicalTree;
using SUSModder.ViewModels;
using System;
using Avalonia.Threading;

namespace SUSModder.Views;
public partial class AppSettingsView : UserControl
{
    private AppSettingsViewModel _viewModel;
    
    public AppSettingsView()
    {
        InitializeComponent();
        
        // The view model is given this view, and it is assigned as DataContext before the event
        // handlers are attached.
        _viewModel = new AppSettingsViewModel(this);
        DataContext = _viewModel;
        
        // Hook up settings saved event to refresh main window
        _viewModel.SettingsSaved += OnSettingsSaved;
        
        // Hook up update channel change event
        _viewModel.UpdateChannelChanged += OnUpdateChannelChanged;
    }
    
    private void OnSettingsSaved()
    {
        // Find the MainWindow and trigger a refresh
        var mainWindow = this.FindLogicalAncestorOfType<MainWindow>();
        var mainVM = mainWindow?.DataContext as MainWindowViewModel;
        // If the view is not under a MainWindow, or that window's DataContext is another type, the
        // save is not followed by a refresh.
        if (mainVM != null)
        {
            // Refresh the entire MainWindow to reflect all changes
            Dispatcher.UIThread.InvokeAsync(async () =>
            {
                await mainVM.RefreshAfterSettingsChangeAsync();
            });
        }
    }
    
    private void OnUpdateChannelChanged(string newChannel)
    {
        var mainWindow = this.FindLogicalAncestorOfType<MainWindow>();
        var mainVM = mainWindow?.DataContext as MainWindowViewModel;
        if (mainVM != null)
        {
            // The posted call is not awaited, so this handler returns before the main view model
            // handles the new channel.
            Dispatcher.UIThread.InvokeAsync(() =>
            {
                mainVM.HandleUpdateChannelChange(newChannel);
            });
        }
    }
    
    private void OnShowConsoleToggled(object? sender, RoutedEventArgs e)
    {
        if (sender is ToggleSwitch toggle)
        {
            // IsChecked is nullable, so a null state is treated like off and closes the console.
            if (toggle.IsChecked == true)
            {
                ConsoleWindow.ShowConsole();
            }
            else
            {
                // Instance is null when no console is open, and then nothing happens.
                ConsoleWindow.Instance?.Close();
            }
        }
    }
    
    private void CancelButton_Click(object? sender, RoutedEventArgs e)
    {
        // Close the settings overlay without saving
        if (this.FindLogicalAncestorOfType<MainWindow>() is { DataContext: MainWindowViewModel mainVM })
        {
            mainVM.IsAppSettingsVisible = false;
        }
    }
}
