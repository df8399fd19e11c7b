/*
 * Dialog window for picking a mod version: tapping a row sets the view model's selection, and the
 * view model's events close the window with the chosen version, or with null on cancel.
 */
using Avalonia.Controls;
using SUSModder.ViewModels;
using SUSModder.Core.Models;
using Avalonia.Input;

namespace SUSModder.Views;

public partial class VersionSelectionDialog : Window
{
	public VersionSelectionDialog()
	{
		InitializeComponent();
	}

	protected override void OnLoaded(Avalonia.Interactivity.RoutedEventArgs e)
	{
		base.OnLoaded(e);

		// The DataContext must be set before the window loads, or no close handlers are attached.
		if (DataContext is VersionSelectionViewModel viewModel)
		{
			viewModel.VersionSelected += (sender, version) =>
			{
				Close(version);
			};

			viewModel.Cancelled += (sender, args) =>
			{
				Close(null);
			};
		}
	}

	private void Version_Tapped(object? sender, TappedEventArgs e)
	{
		// Only taps on a Border bound to a ModVersionHistory change the selection.
		if (sender is Border border && border.DataContext is ModVersionHistory version)
		{
			if (DataContext is VersionSelectionViewModel viewModel)
			{
				viewModel.SelectedVersion = version;
			}
		}
	}
}
