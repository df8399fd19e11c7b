/*
 * Starts the Avalonia application. It loads the compiled XAML, installs the dark and light theme
 * dictionaries and three style sets, then applies the saved language and opens the main window
 * when running under a classic desktop lifetime.
 */
using Avalonia;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Markup.Xaml;
using Avalonia.Markup.Xaml.XamlIl.Runtime;
using Avalonia.Styling;
using CompiledAvaloniaXaml;
using SUSModder.Core.Configuration;
using SUSModder.Services.Localization;
using SUSModder.Views;

namespace SUSModder;

public partial class App : Application
{
    /// <summary>
    /// Fluent theme, the dark and light schemes as theme dictionaries (the variant follows the system),
    /// and the mod-card, menu-button and status-bar styles.
    /// </summary>
    public override void Initialize()
    {
        AvaloniaXamlLoader.Load(this);
        // One root service provider, created with no parent, is shared by every theme and style
        // builder below.
        var sp = XamlIlRuntimeHelpers.CreateRootServiceProviderV3(null);
        // Keyed by ThemeVariant, so Avalonia picks the dictionary that matches the active variant.
        Resources.ThemeDictionaries[ThemeVariant.Dark] = AnimationStyles.CreateDarkTheme(sp);
        Resources.ThemeDictionaries[ThemeVariant.Light] = AnimationStyles.CreateLightTheme(sp);
        Styles.Add(AnimationStyles.CreateModCardStyles(sp));
        Styles.Add(AnimationStyles.CreateMenuButtonStyles(sp));
        Styles.Add(AnimationStyles.CreateStatusBarStyles(sp));
    }

    public override void OnFrameworkInitializationCompleted()
    {
        // Settings are read from disk here; with no file, the default language "en" is loaded.
        LocalizationService.Instance.SetLanguage(AppSettings.Load().Language);
        if (ApplicationLifetime is IClassicDesktopStyleApplicationLifetime desktop)
        {
            desktop.MainWindow = new MainWindow();
        }
        base.OnFrameworkInitializationCompleted();
    }
}
