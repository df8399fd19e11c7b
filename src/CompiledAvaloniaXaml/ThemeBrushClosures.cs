using System;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Media;

// Global namespace, beside XamlIlContext: the holders and brush builders that AnimationStyles' dark and
// light schemes name.

/// <summary>
/// Marks the dark scheme's load context.
/// </summary>
public sealed class DarkThemeHolder
{
    public static readonly DarkThemeHolder Singleton = new();
}

/// <summary>
/// Marks the light scheme's load context.
/// </summary>
public sealed class LightThemeHolder
{
    public static readonly LightThemeHolder Singleton = new();
}

/// <summary>
/// Builds the dark scheme's brushes. Each builder looks its colour up through the provider it is
/// handed, so it resolves in the dictionary being filled.
/// </summary>
public class DarkThemeBrushClosure
{
    public static object BuildPrimaryBackgroundBrush(IServiceProvider sp) => Brush(sp, "PrimaryBackgroundColor");
    public static object BuildSecondaryBackgroundBrush(IServiceProvider sp) => Brush(sp, "SecondaryBackgroundColor");
    public static object BuildTertiaryBackgroundBrush(IServiceProvider sp) => Brush(sp, "TertiaryBackgroundColor");
    public static object BuildMenuBackgroundBrush(IServiceProvider sp) => Brush(sp, "MenuBackgroundColor");
    public static object BuildCardBackgroundBrush(IServiceProvider sp) => Brush(sp, "CardBackgroundColor");
    public static object BuildBorderBrush(IServiceProvider sp) => Brush(sp, "BorderColor");
    public static object BuildTextPrimaryBrush(IServiceProvider sp) => Brush(sp, "TextPrimaryColor");
    public static object BuildTextSecondaryBrush(IServiceProvider sp) => Brush(sp, "TextSecondaryColor");
    public static object BuildAccentBrush(IServiceProvider sp) => Brush(sp, "AccentColor");
    public static object BuildDangerBrush(IServiceProvider sp) => Brush(sp, "DangerColor");
    public static object BuildSuccessBrush(IServiceProvider sp) => Brush(sp, "SuccessColor");
    public static object BuildWindowBackgroundBrush(IServiceProvider sp) => Brush(sp, "WindowBackgroundColor");
    public static object BuildPaneBackgroundBrush(IServiceProvider sp) => Brush(sp, "PaneBackgroundColor");
    public static object BuildModCardBackgroundBrush(IServiceProvider sp) => Brush(sp, "ModCardBackgroundColor");
    public static object BuildModCardBorderBrush(IServiceProvider sp) => Brush(sp, "ModCardBorderColor");
    public static object BuildGridSplitterBrush(IServiceProvider sp) => Brush(sp, "GridSplitterColor");
    public static object BuildListBoxSelectionBrush(IServiceProvider sp) => Brush(sp, "ListBoxSelectionColor");
    public static object BuildInstallPathBorderBrush(IServiceProvider sp) => Brush(sp, "InstallPathBorderColor");

    // HeartsBackgroundBrush has no colour key and nothing reads it.
    public static object BuildHeartsBackgroundBrush(IServiceProvider sp) => new SolidColorBrush();
    public static object BuildDllButtonBrush(IServiceProvider sp) => Brush(sp, "DllButtonColor");
    public static object BuildStatusBarBackgroundBrush(IServiceProvider sp) => Brush(sp, "StatusBarBackgroundColor");
    public static object BuildStatusBarBorderBrush(IServiceProvider sp) => Brush(sp, "StatusBarBorderColor");
    public static object BuildStatusBarSectionHoverBrush(IServiceProvider sp) => Brush(sp, "StatusBarSectionHoverColor");

    private static SolidColorBrush Brush(IServiceProvider sp, string colorKey) =>
        new((Color)new StaticResourceExtension(colorKey).ProvideValue(sp)!);
}

/// <summary>
/// Builds the light scheme's brushes: the same builders, resolving in the light dictionary.
/// </summary>
public class LightThemeBrushClosure : DarkThemeBrushClosure
{
}
