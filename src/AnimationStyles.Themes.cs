/*
 * Builds the dark and light colour schemes as Avalonia resource dictionaries, with one Populate
 * and one Create method for each scheme. Each Populate method opens a XAML context over the target
 * dictionary and adds plain Color entries at once. It then registers Brush entries as deferred
 * factories bound to that context, and closes the context's parent stack and name scope. Each
 * Create method only allocates an empty ResourceDictionary and hands it to the matching Populate
 * method. Both schemes fill the same key set, so a lookup by key works whichever dictionary is
 * active.
 */
using System;
using Avalonia.Controls;
using Avalonia.Markup.Xaml.XamlIl.Runtime;
using Avalonia.Media;

namespace CompiledAvaloniaXaml;

public partial class AnimationStyles
{
    /// <summary>
    /// Fills a dictionary the caller already owns rather than returning a new one, so the caller
    /// can pass in an existing root. The dictionary must not already hold any of these keys: Add
    /// follows the IDictionary contract and rejects a duplicate, so a second call on the same
    /// instance fails at the first colour key.
    /// </summary>
    public static void PopulateDarkTheme(IServiceProvider sp, ResourceDictionary rootInstance)
    {
        // The context carries the service provider, the holder object and the resource URI of the
        // dark theme. Every deferred brush factory below receives this same context, so it stays
        // in use after this method returns.
        XamlIlContext.Context<ResourceDictionary> context = new XamlIlContext.Context<ResourceDictionary>(sp, new object[] {
                    DarkThemeHolder.Singleton}, "avares://SUSModder/Themes/DarkTheme.axaml");
        // Root and intermediate root are set before any entry is added, so that anything resolved
        // through the context later finds this dictionary as its root.
        context.RootObject = rootInstance;
        context.IntermediateRoot = rootInstance;
        // The dictionary stays on the context's parent stack while entries are added; the matching
        // PopParent at the end keeps the stack balanced.
        context.PushParent(rootInstance);
        // The 45 is the exact number of entries added below: 22 Color keys plus 23 Brush keys.
        // Reserving them up front avoids repeated growth. If you add or remove keys, update it
        // too.
        rootInstance.EnsureCapacity(rootInstance.Count + 45);
        // Colours are stored as ready values, unlike the brushes below. Many keys share one value,
        // and the groups differ between the two schemes, so editing one key's value does not move
        // the keys that merely share it.
        rootInstance.Add("PrimaryBackgroundColor", Color.FromUInt32(4279901483U));
        rootInstance.Add("SecondaryBackgroundColor", Color.FromUInt32(4281153352U));
        rootInstance.Add("TertiaryBackgroundColor", Color.FromUInt32(4283061608U));
        rootInstance.Add("MenuBackgroundColor", Color.FromUInt32(4280232247U));
        rootInstance.Add("CardBackgroundColor", Color.FromUInt32(4281153352U));
        rootInstance.Add("BorderColor", Color.FromUInt32(4283061608U));
        rootInstance.Add("TextPrimaryColor", Color.FromUInt32(4294441724U));
        rootInstance.Add("TextSecondaryColor", Color.FromUInt32(4288720576U));
        // In this scheme AccentColor, ListBoxSelectionColor, InstallPathBorderColor and
        // StatusBarBorderColor all hold the same value. In the light scheme StatusBarBorderColor
        // matches BorderColor instead.
        rootInstance.Add("AccentColor", Color.FromUInt32(4282554849U));
        rootInstance.Add("DangerColor", Color.FromUInt32(4293213758U));
        rootInstance.Add("SuccessColor", Color.FromUInt32(4282956664U));
        // WindowBackgroundColor, GridSplitterColor and StatusBarBackgroundColor repeat the
        // PrimaryBackgroundColor value in this scheme. SecondaryBackgroundColor is likewise
        // repeated by the card and pane background keys.
        rootInstance.Add("WindowBackgroundColor", Color.FromUInt32(4279901483U));
        rootInstance.Add("PaneBackgroundColor", Color.FromUInt32(4281153352U));
        rootInstance.Add("ModCardBackgroundColor", Color.FromUInt32(4281153352U));
        rootInstance.Add("ModCardBorderColor", Color.FromUInt32(4283061608U));
        rootInstance.Add("GridSplitterColor", Color.FromUInt32(4279901483U));
        rootInstance.Add("ListBoxSelectionColor", Color.FromUInt32(4282554849U));
        rootInstance.Add("InstallPathBorderColor", Color.FromUInt32(4282554849U));
        rootInstance.Add("DllButtonColor", Color.FromUInt32(4289429775U));
        rootInstance.Add("StatusBarBackgroundColor", Color.FromUInt32(4279901483U));
        rootInstance.Add("StatusBarBorderColor", Color.FromUInt32(4282554849U));
        rootInstance.Add("StatusBarSectionHoverColor", Color.FromUInt32(553648127U));
        // Brushes are stored as factories and only created the first time the key is looked up,
        // not while the theme loads. Each builder must stay paired with its key; swapping
        // two builders swaps the brushes those keys return.
        rootInstance.AddDeferred("PrimaryBackgroundBrush", XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<object>(DarkThemeBrushClosure.BuildPrimaryBackgroundBrush, context));
        rootInstance.AddDeferred("SecondaryBackgroundBrush", XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<object>(DarkThemeBrushClosure.BuildSecondaryBackgroundBrush, context));
        rootInstance.AddDeferred("TertiaryBackgroundBrush", XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<object>(DarkThemeBrushClosure.BuildTertiaryBackgroundBrush, context));
        rootInstance.AddDeferred("MenuBackgroundBrush", XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<object>(DarkThemeBrushClosure.BuildMenuBackgroundBrush, context));
        rootInstance.AddDeferred("CardBackgroundBrush", XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<object>(DarkThemeBrushClosure.BuildCardBackgroundBrush, context));
        rootInstance.AddDeferred("BorderBrush", XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<object>(DarkThemeBrushClosure.BuildBorderBrush, context));
        rootInstance.AddDeferred("TextPrimaryBrush", XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<object>(DarkThemeBrushClosure.BuildTextPrimaryBrush, context));
        rootInstance.AddDeferred("TextSecondaryBrush", XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<object>(DarkThemeBrushClosure.BuildTextSecondaryBrush, context));
        rootInstance.AddDeferred("AccentBrush", XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<object>(DarkThemeBrushClosure.BuildAccentBrush, context));
        rootInstance.AddDeferred("DangerBrush", XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<object>(DarkThemeBrushClosure.BuildDangerBrush, context));
        rootInstance.AddDeferred("SuccessBrush", XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<object>(DarkThemeBrushClosure.BuildSuccessBrush, context));
        rootInstance.AddDeferred("WindowBackgroundBrush", XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<object>(DarkThemeBrushClosure.BuildWindowBackgroundBrush, context));
        rootInstance.AddDeferred("PaneBackgroundBrush", XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<object>(DarkThemeBrushClosure.BuildPaneBackgroundBrush, context));
        rootInstance.AddDeferred("ModCardBackgroundBrush", XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<object>(DarkThemeBrushClosure.BuildModCardBackgroundBrush, context));
        rootInstance.AddDeferred("ModCardBorderBrush", XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<object>(DarkThemeBrushClosure.BuildModCardBorderBrush, context));
        rootInstance.AddDeferred("GridSplitterBrush", XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<object>(DarkThemeBrushClosure.BuildGridSplitterBrush, context));
        rootInstance.AddDeferred("ListBoxSelectionBrush", XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<object>(DarkThemeBrushClosure.BuildListBoxSelectionBrush, context));
        rootInstance.AddDeferred("InstallPathBorderBrush", XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<object>(DarkThemeBrushClosure.BuildInstallPathBorderBrush, context));
        // HeartsBackgroundBrush is the only brush key here with no same-named Color key above.
        // That is why there are 23 brush keys against 22 colour keys.
        rootInstance.AddDeferred("HeartsBackgroundBrush", XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<object>(DarkThemeBrushClosure.BuildHeartsBackgroundBrush, context));
        rootInstance.AddDeferred("DllButtonBrush", XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<object>(DarkThemeBrushClosure.BuildDllButtonBrush, context));
        rootInstance.AddDeferred("StatusBarBackgroundBrush", XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<object>(DarkThemeBrushClosure.BuildStatusBarBackgroundBrush, context));
        rootInstance.AddDeferred("StatusBarBorderBrush", XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<object>(DarkThemeBrushClosure.BuildStatusBarBorderBrush, context));
        rootInstance.AddDeferred("StatusBarSectionHoverBrush", XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<object>(DarkThemeBrushClosure.BuildStatusBarSectionHoverBrush, context));
        // Pops the dictionary pushed before the entries were added, returning the parent stack to
        // its starting depth.
        context.PopParent();
        // The name scope is completed only after every entry has been added.
        context.AvaloniaNameScope.Complete();
    }

    /// <summary>
    /// Convenience wrapper that allocates a fresh, empty dictionary. Because it is empty, the
    /// duplicate-key rule of PopulateDarkTheme cannot be hit on this path.
    /// </summary>
    public static ResourceDictionary CreateDarkTheme(IServiceProvider sp)
    {
        ResourceDictionary rootInstance = new ResourceDictionary();
        PopulateDarkTheme(sp, rootInstance);
        return rootInstance;
    }

    /// <summary>
    /// Same sequence as PopulateDarkTheme, with the light values, the light holder and the light
    /// theme's resource URI. The same duplicate-key rule applies, so a dictionary already filled by
    /// the dark scheme cannot be filled again here.
    /// </summary>
    public static void PopulateLightTheme(IServiceProvider sp, ResourceDictionary rootInstance)
    {
        XamlIlContext.Context<ResourceDictionary> context = new XamlIlContext.Context<ResourceDictionary>(sp, new object[] {
                    LightThemeHolder.Singleton}, "avares://SUSModder/Themes/LightTheme.axaml");
        context.RootObject = rootInstance;
        context.IntermediateRoot = rootInstance;
        context.PushParent(rootInstance);
        // Same count as in the dark scheme, 22 colours plus 23 brushes. The two schemes must keep
        // identical key sets for a key to resolve in both.
        rootInstance.EnsureCapacity(rootInstance.Count + 45);
        // In this scheme PrimaryBackgroundColor, CardBackgroundColor, ModCardBackgroundColor and
        // StatusBarBackgroundColor share one value. In the dark scheme the card keys follow
        // SecondaryBackgroundColor instead.
        rootInstance.Add("PrimaryBackgroundColor", Color.FromUInt32(4294967295U));
        rootInstance.Add("SecondaryBackgroundColor", Color.FromUInt32(4294507002U));
        rootInstance.Add("TertiaryBackgroundColor", Color.FromUInt32(4293520623U));
        rootInstance.Add("MenuBackgroundColor", Color.FromUInt32(4294046708U));
        rootInstance.Add("CardBackgroundColor", Color.FromUInt32(4294967295U));
        rootInstance.Add("BorderColor", Color.FromUInt32(4292797158U));
        rootInstance.Add("TextPrimaryColor", Color.FromUInt32(4280362281U));
        // SecondaryBackgroundColor's value is reused by StatusBarSectionHoverColor in this scheme
        // only.
        rootInstance.Add("TextSecondaryColor", Color.FromUInt32(4285298045U));
        // AccentColor, ListBoxSelectionColor and InstallPathBorderColor share a value here, as
        // they do in the dark scheme.
        rootInstance.Add("AccentColor", Color.FromUInt32(4279070461U));
        rootInstance.Add("DangerColor", Color.FromUInt32(4292621637U));
        rootInstance.Add("SuccessColor", Color.FromUInt32(4279863124U));
        rootInstance.Add("WindowBackgroundColor", Color.FromUInt32(4294309365U));
        rootInstance.Add("PaneBackgroundColor", Color.FromUInt32(4293454056U));
        rootInstance.Add("ModCardBackgroundColor", Color.FromUInt32(4294967295U));
        rootInstance.Add("ModCardBorderColor", Color.FromUInt32(4291611852U));
        rootInstance.Add("GridSplitterColor", Color.FromUInt32(4292730333U));
        rootInstance.Add("ListBoxSelectionColor", Color.FromUInt32(4279070461U));
        rootInstance.Add("InstallPathBorderColor", Color.FromUInt32(4279070461U));
        rootInstance.Add("DllButtonColor", Color.FromUInt32(4294947655U));
        rootInstance.Add("StatusBarBackgroundColor", Color.FromUInt32(4294967295U));
        rootInstance.Add("StatusBarBorderColor", Color.FromUInt32(4292797158U));
        rootInstance.Add("StatusBarSectionHoverColor", Color.FromUInt32(4294507002U));
        // The key-to-builder pairing must stay aligned, as in the dark scheme. The same builder in
        // LightThemeBrushClosure and DarkThemeBrushClosure backs the same key.
        rootInstance.AddDeferred("PrimaryBackgroundBrush", XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<object>(LightThemeBrushClosure.BuildPrimaryBackgroundBrush, context));
        rootInstance.AddDeferred("SecondaryBackgroundBrush", XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<object>(LightThemeBrushClosure.BuildSecondaryBackgroundBrush, context));
        rootInstance.AddDeferred("TertiaryBackgroundBrush", XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<object>(LightThemeBrushClosure.BuildTertiaryBackgroundBrush, context));
        rootInstance.AddDeferred("MenuBackgroundBrush", XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<object>(LightThemeBrushClosure.BuildMenuBackgroundBrush, context));
        rootInstance.AddDeferred("CardBackgroundBrush", XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<object>(LightThemeBrushClosure.BuildCardBackgroundBrush, context));
        rootInstance.AddDeferred("BorderBrush", XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<object>(LightThemeBrushClosure.BuildBorderBrush, context));
        rootInstance.AddDeferred("TextPrimaryBrush", XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<object>(LightThemeBrushClosure.BuildTextPrimaryBrush, context));
        rootInstance.AddDeferred("TextSecondaryBrush", XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<object>(LightThemeBrushClosure.BuildTextSecondaryBrush, context));
        rootInstance.AddDeferred("AccentBrush", XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<object>(LightThemeBrushClosure.BuildAccentBrush, context));
        rootInstance.AddDeferred("DangerBrush", XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<object>(LightThemeBrushClosure.BuildDangerBrush, context));
        rootInstance.AddDeferred("SuccessBrush", XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<object>(LightThemeBrushClosure.BuildSuccessBrush, context));
        rootInstance.AddDeferred("WindowBackgroundBrush", XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<object>(LightThemeBrushClosure.BuildWindowBackgroundBrush, context));
        rootInstance.AddDeferred("PaneBackgroundBrush", XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<object>(LightThemeBrushClosure.BuildPaneBackgroundBrush, context));
        rootInstance.AddDeferred("ModCardBackgroundBrush", XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<object>(LightThemeBrushClosure.BuildModCardBackgroundBrush, context));
        rootInstance.AddDeferred("ModCardBorderBrush", XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<object>(LightThemeBrushClosure.BuildModCardBorderBrush, context));
        rootInstance.AddDeferred("GridSplitterBrush", XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<object>(LightThemeBrushClosure.BuildGridSplitterBrush, context));
        rootInstance.AddDeferred("ListBoxSelectionBrush", XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<object>(LightThemeBrushClosure.BuildListBoxSelectionBrush, context));
        rootInstance.AddDeferred("InstallPathBorderBrush", XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<object>(LightThemeBrushClosure.BuildInstallPathBorderBrush, context));
        rootInstance.AddDeferred("HeartsBackgroundBrush", XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<object>(LightThemeBrushClosure.BuildHeartsBackgroundBrush, context));
        rootInstance.AddDeferred("DllButtonBrush", XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<object>(LightThemeBrushClosure.BuildDllButtonBrush, context));
        rootInstance.AddDeferred("StatusBarBackgroundBrush", XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<object>(LightThemeBrushClosure.BuildStatusBarBackgroundBrush, context));
        rootInstance.AddDeferred("StatusBarBorderBrush", XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<object>(LightThemeBrushClosure.BuildStatusBarBorderBrush, context));
        rootInstance.AddDeferred("StatusBarSectionHoverBrush", XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<object>(LightThemeBrushClosure.BuildStatusBarSectionHoverBrush, context));
        // Balances the PushParent above before the name scope is completed.
        context.PopParent();
        context.AvaloniaNameScope.Complete();
    }

    /// <summary>
    /// Allocates a fresh dictionary and fills it with the light scheme. An empty dictionary cannot
    /// collide on keys.
    /// </summary>
    public static ResourceDictionary CreateLightTheme(IServiceProvider sp)
    {
        ResourceDictionary rootInstance = new ResourceDictionary();
        PopulateLightTheme(sp, rootInstance);
        return rootInstance;
    }
}
