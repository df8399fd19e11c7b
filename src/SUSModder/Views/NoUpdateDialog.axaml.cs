/*
 * Dialog window that shows a current-version string, or a dash when built without one, and closes
 * itself from its OK click handler.
 */
using Avalonia.Controls;

namespace SUSModder.Views;

public partial class NoUpdateDialog : Window
{
    public NoUpdateDialog()
    {
        InitializeComponent();
        CurrentVersionText.Text = "-"; 
    }
    
    /// <summary>
    /// Chaining to this() loads the markup first, so CurrentVersionText exists before the dash is
    /// overwritten.
    /// </summary>
    public NoUpdateDialog(string currentVersion) : this()
    {
        CurrentVersionText.Text = currentVersion;
    }

    private void OkButton_Click(object sender, Avalonia.Interactivity.RoutedEventArgs e)
    {
        Close();
    }
}
