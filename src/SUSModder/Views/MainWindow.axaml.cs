using Avalonia.Controls;
using Avalonia.Input;
using SUSModder.ViewModels;

namespace SUSModder.Views;

public partial class MainWindow : Window
{
    public MainWindow()
    {
        InitializeComponent();
        DataContext = new MainWindowViewModel(this);
    }

    private MainWindowViewModel ViewModel => (MainWindowViewModel)DataContext!;

    private void PlatformSection_Tapped(object? sender, TappedEventArgs e) => ViewModel.OpenSettingsWindowCommand.Execute(null);

    private void SUStatsSection_Tapped(object? sender, TappedEventArgs e) => ViewModel.OpenSUStatsWindowCommand.Execute(null);
}
