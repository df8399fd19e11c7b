using Avalonia.Controls;
using Avalonia.Input;
using SUSModder.Core.Configuration;
using SUSModder.ViewModels;

namespace SUSModder.Views;

public partial class MainWindow : Window
{
    public MainWindow()
    {
        InitializeComponent();
        DataContext = new MainWindowViewModel(this);
        // The settings overlay shows the settings file as it is when opened: the settings window may have
        // saved since, and a save from stale values would undo that.
        ViewModel.PropertyChanged += (_, e) =>
        {
            if (e.PropertyName == nameof(MainWindowViewModel.IsAppSettingsVisible) && ViewModel.IsAppSettingsVisible)
            {
                ((AppSettingsViewModel)SettingsOverlay.DataContext!).Show(AppSettings.Load());
            }
        };
    }

    private MainWindowViewModel ViewModel => (MainWindowViewModel)DataContext!;

    private void PlatformSection_Tapped(object? sender, TappedEventArgs e) => ViewModel.OpenSettingsWindowCommand.Execute(null);

    private void SUStatsSection_Tapped(object? sender, TappedEventArgs e) => ViewModel.OpenSUStatsWindowCommand.Execute(null);
}
