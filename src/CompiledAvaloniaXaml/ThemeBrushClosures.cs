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
    public static object Build_1(IServiceProvider sp) => Brush(sp, "PrimaryBackgroundColor");
    public static object Build_2(IServiceProvider sp) => Brush(sp, "SecondaryBackgroundColor");
    public static object Build_3(IServiceProvider sp) => Brush(sp, "TertiaryBackgroundColor");
    public static object Build_4(IServiceProvider sp) => Brush(sp, "MenuBackgroundColor");
    public static object Build_5(IServiceProvider sp) => Brush(sp, "CardBackgroundColor");
    public static object Build_6(IServiceProvider sp) => Brush(sp, "BorderColor");
    public static object Build_7(IServiceProvider sp) => Brush(sp, "TextPrimaryColor");
    public static object Build_8(IServiceProvider sp) => Brush(sp, "TextSecondaryColor");
    public static object Build_9(IServiceProvider sp) => Brush(sp, "AccentColor");
    public static object Build_10(IServiceProvider sp) => Brush(sp, "DangerColor");
    public static object Build_11(IServiceProvider sp) => Brush(sp, "SuccessColor");
    public static object Build_12(IServiceProvider sp) => Brush(sp, "WindowBackgroundColor");
    public static object Build_13(IServiceProvider sp) => Brush(sp, "PaneBackgroundColor");
    public static object Build_14(IServiceProvider sp) => Brush(sp, "ModCardBackgroundColor");
    public static object Build_15(IServiceProvider sp) => Brush(sp, "ModCardBorderColor");
    public static object Build_16(IServiceProvider sp) => Brush(sp, "GridSplitterColor");
    public static object Build_17(IServiceProvider sp) => Brush(sp, "ListBoxSelectionColor");
    public static object Build_18(IServiceProvider sp) => Brush(sp, "InstallPathBorderColor");

    // HeartsBackgroundBrush has no colour key and nothing reads it.
    public static object Build_19(IServiceProvider sp) => new SolidColorBrush();
    public static object Build_20(IServiceProvider sp) => Brush(sp, "DllButtonColor");
    public static object Build_21(IServiceProvider sp) => Brush(sp, "StatusBarBackgroundColor");
    public static object Build_22(IServiceProvider sp) => Brush(sp, "StatusBarBorderColor");
    public static object Build_23(IServiceProvider sp) => Brush(sp, "StatusBarSectionHoverColor");

    private static SolidColorBrush Brush(IServiceProvider sp, string colorKey) =>
        new((Color)new StaticResourceExtension(colorKey).ProvideValue(sp)!);
}

/// <summary>
/// Builds the light scheme's brushes: the same builders, resolving in the light dictionary.
/// </summary>
public class LightThemeBrushClosure : DarkThemeBrushClosure
{
}
