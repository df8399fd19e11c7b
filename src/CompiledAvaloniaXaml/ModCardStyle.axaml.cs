/*
 * Builds Avalonia style sets for mod cards shown in a ListBox and for menu and hamburger buttons.
 * Each Populate method appends Style objects, each made of a selector and its setters, to a Styles
 * collection the caller supplies. Each Create method makes an empty Styles and passes it to the
 * matching Populate method, so the styles are built only once that call is made. The mod card set
 * also puts two converters into that collection's own resource dictionary, built only on first
 * lookup. Brushes are given as DynamicResource keys, so they resolve from whatever resources are
 * in scope where the styles apply and follow later changes to those resources.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Styling;
using Avalonia.Media;
using Avalonia.Markup.Xaml.MarkupExtensions;

namespace CompiledAvaloniaXaml
{
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
    public partial class AnimationStyles
    {
        /// <summary>
        /// Builds a fresh Styles and fills it through PopulateModCardStyles, as
        /// CreateModCardStylesFromPopulator does.
        /// </summary>
        public static global::Avalonia.Styling.Styles CreateModCardStyles(global::System.IServiceProvider serviceProvider)
        {
            // A new Styles on every call means each result has its own resource dictionary, so the
            // duplicate-key risk noted on PopulateModCardStyles cannot arise here.
            var styles = new Avalonia.Styling.Styles();
            // The serviceProvider is handed straight through; the converters get their own
            // provider from the deferred resource lambdas when they are first looked up.
            PopulateModCardStyles(serviceProvider, styles);
            // The caller owns the returned collection and must add it to a control's or
            // application's Styles before any selector in it can match.
            return styles;
        }

        /// <summary>
        /// Appends to styles rather than replacing it, so calling this twice on the same Styles
        /// adds every style again, and adding a converter key that already exists in the dictionary
        /// may fail.
        /// </summary>
        public static void PopulateModCardStyles(global::System.IServiceProvider serviceProvider, global::Avalonia.Styling.Styles styles)
        {
            // Assumes styles.Resources is a ResourceDictionary; the cast throws
            // InvalidCastException otherwise. The converters are registered deferred, so each is
            // built only when first looked up by key, and the keys must match the names bindings
            // use.
            var resources = (Avalonia.Controls.ResourceDictionary)styles.Resources;

            // StringToBitmapConverter
            resources.AddDeferred("StringToBitmapConverter", provider => ModCardConverters.BuildStringToBitmapConverter(provider));

            // InstallStatusToOpacityConverter
            resources.AddDeferred("InstallStatusToOpacityConverter", provider => ModCardConverters.BuildInstallStatusToOpacityConverter(provider));


            // ModCard
            styles.Add(new Avalonia.Styling.Style(selector => selector.OfType<Avalonia.Controls.Border>().Class("mod-card"))
            {
                Setters =
                {
                    new Avalonia.Styling.Setter(Avalonia.Controls.Border.WidthProperty, 140.0),
                    new Avalonia.Styling.Setter(Avalonia.Controls.Border.HeightProperty, 140.0),
                    new Avalonia.Styling.Setter(Avalonia.Layout.Layoutable.MarginProperty, new Avalonia.Thickness(10)),
                    new Avalonia.Styling.Setter(Avalonia.Controls.Border.PaddingProperty, new Avalonia.Thickness(10)),
                    new Avalonia.Styling.Setter(Avalonia.Controls.Border.BackgroundProperty, new Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension("ModCardBackgroundBrush")),
                    new Avalonia.Styling.Setter(Avalonia.Controls.Border.CornerRadiusProperty, new Avalonia.CornerRadius(8)),
                    new Avalonia.Styling.Setter(Avalonia.Controls.Border.BorderBrushProperty, new Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension("ModCardBorderBrush")),
                    new Avalonia.Styling.Setter(Avalonia.Controls.Border.BorderThicknessProperty, new Avalonia.Thickness(1))
                }
            });

            // ModIcon
            styles.Add(new Avalonia.Styling.Style(selector => selector.OfType<Avalonia.Controls.Image>().Class("mod-icon"))
            {
                Setters =
                {
                    new Avalonia.Styling.Setter(Avalonia.Controls.Image.WidthProperty, 64.0),
                    new Avalonia.Styling.Setter(Avalonia.Controls.Image.HeightProperty, 64.0),
                    new Avalonia.Styling.Setter(Avalonia.Layout.Layoutable.HorizontalAlignmentProperty, Avalonia.Layout.HorizontalAlignment.Center)
                }
            });

            // ModName
            styles.Add(new Avalonia.Styling.Style(selector => selector.OfType<Avalonia.Controls.TextBlock>().Class("mod-name"))
            {
                Setters =
                {
                    new Avalonia.Styling.Setter(Avalonia.Controls.TextBlock.FontWeightProperty, Avalonia.Media.FontWeight.Bold),
                    new Avalonia.Styling.Setter(Avalonia.Controls.TextBlock.FontSizeProperty, 16.0),
                    new Avalonia.Styling.Setter(Avalonia.Controls.TextBlock.ForegroundProperty, new Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension("TextPrimaryBrush")),
                    new Avalonia.Styling.Setter(Avalonia.Controls.TextBlock.TextAlignmentProperty, Avalonia.Media.TextAlignment.Center),
                    new Avalonia.Styling.Setter(Avalonia.Controls.TextBlock.TextWrappingProperty, Avalonia.Media.TextWrapping.Wrap),
                    new Avalonia.Styling.Setter(Avalonia.Layout.Layoutable.HorizontalAlignmentProperty, Avalonia.Layout.HorizontalAlignment.Center),
                    new Avalonia.Styling.Setter(Avalonia.Layout.Layoutable.VerticalAlignmentProperty, Avalonia.Layout.VerticalAlignment.Center)
                }
            });

            // ListBoxItem
            styles.Add(new Avalonia.Styling.Style(selector => selector.OfType<Avalonia.Controls.ListBoxItem>())
            {
                Setters =
                {
                    new Avalonia.Styling.Setter(Avalonia.Controls.Primitives.TemplatedControl.PaddingProperty, new Avalonia.Thickness(0)),
                    new Avalonia.Styling.Setter(Avalonia.Layout.Layoutable.MarginProperty, new Avalonia.Thickness(0)),
                    new Avalonia.Styling.Setter(Avalonia.Controls.Primitives.TemplatedControl.BackgroundProperty, new Avalonia.Media.Immutable.ImmutableSolidColorBrush(Colors.Transparent))
                }
            });

            // Template() makes the selector match the ContentPresenter inside a selected item's
            // control template rather than a logical child, and clears its background to
            // transparent. The earlier ListBoxItem style covers only the item's own Background, so
            // this one is needed as well. With no fill, selection is shown only through the
            // ModCardSelected border and shadow below.
            styles.Add(new Avalonia.Styling.Style(selector => selector.OfType<Avalonia.Controls.ListBoxItem>().Class(":selected").Template().OfType<Avalonia.Controls.Presenters.ContentPresenter>())
            {
                Setters =
                {
                    new Avalonia.Styling.Setter(Avalonia.Controls.Presenters.ContentPresenter.BackgroundProperty, new Avalonia.Media.Immutable.ImmutableSolidColorBrush(Colors.Transparent))
                }
            });

            // ModCardSelected
            styles.Add(new Avalonia.Styling.Style(selector => selector.OfType<Avalonia.Controls.ListBoxItem>().Class(":selected").Descendant().OfType<Avalonia.Controls.Border>().Class("mod-card"))
            {
                Setters =
                {
                    new Avalonia.Styling.Setter(Avalonia.Controls.Border.BorderBrushProperty, new Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension("AccentBrush")),
                    new Avalonia.Styling.Setter(Avalonia.Controls.Border.BorderThicknessProperty, new Avalonia.Thickness(3)),
                    new Avalonia.Styling.Setter(Avalonia.Controls.Border.BoxShadowProperty, Avalonia.Media.BoxShadows.Parse("0 0 15 2 #80FF6B6B"))
                }
            });

            // Descendant() lets the mod-card Border sit at any depth under the item, not only as a
            // direct child. In Avalonia a later matching style wins for the same property. This
            // style is added after ModCardSelected, so a card that is selected and hovered shows a
            // thickness of 2 instead of 3. It keeps the selected box shadow, because only
            // ModCardSelected sets one.
            styles.Add(new Avalonia.Styling.Style(selector => selector.OfType<Avalonia.Controls.ListBoxItem>().Class(":pointerover").Descendant().OfType<Avalonia.Controls.Border>().Class("mod-card"))
            {
                Setters =
                {
                    new Avalonia.Styling.Setter(Avalonia.Controls.Border.BorderBrushProperty, new Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension("AccentBrush")),
                    new Avalonia.Styling.Setter(Avalonia.Controls.Border.BorderThicknessProperty, new Avalonia.Thickness(2))
                }
            });
        }

        /// <summary>
        /// The body is the same as CreateModCardStyles, so either method returns an equal, separate
        /// collection of converters and styles.
        /// </summary>
        public static global::Avalonia.Styling.Styles CreateModCardStylesFromPopulator(global::System.IServiceProvider serviceProvider)
        {
            // This collection starts empty. Its Resources must be a ResourceDictionary for the
            // cast in PopulateModCardStyles to succeed.
            var styles = new Avalonia.Styling.Styles();
            // All seven mod card styles and both converter entries are added in one pass. Their
            // order sets which style wins when several of them match.
            PopulateModCardStyles(serviceProvider, styles);
            // Nothing is cached, so each call builds new Style objects and new deferred converter
            // entries.
            return styles;
        }

        /// <summary>
        /// Unlike the mod card set, this one adds no resources and never touches styles.Resources,
        /// so the collection passed in may have any kind of resource dictionary. Like the other
        /// Populate method, it appends, and calling it twice adds every style again. Thickness
        /// takes left, top, right and bottom here. MenuButton therefore gets 10 of padding above
        /// and below and none at the sides, plus a 5 bottom margin that spaces stacked buttons.
        /// HamburgerButton gets 5 of padding on the left and right only.
        /// </summary>
        public static void PopulateMenuButtonStyles(global::System.IServiceProvider serviceProvider, global::Avalonia.Styling.Styles styles)
        {
            // MenuButton
            styles.Add(new Avalonia.Styling.Style(selector => selector.OfType<Avalonia.Controls.Button>().Class("menu-button"))
            {
                Setters =
                {
                    new Avalonia.Styling.Setter(Avalonia.Controls.Button.HorizontalContentAlignmentProperty, Avalonia.Layout.HorizontalAlignment.Left),
                    new Avalonia.Styling.Setter(Avalonia.Controls.Button.PaddingProperty, new Avalonia.Thickness(0, 10, 0, 10)),
                    new Avalonia.Styling.Setter(Avalonia.Controls.Button.BackgroundProperty, new Avalonia.Media.Immutable.ImmutableSolidColorBrush(Colors.Transparent)),
                    new Avalonia.Styling.Setter(Avalonia.Controls.Button.ForegroundProperty, new DynamicResourceExtension("TextPrimaryBrush")),
                    new Avalonia.Styling.Setter(Avalonia.Controls.Button.MarginProperty, new Avalonia.Thickness(0, 0, 0, 5))
                }
            });

            // HamburgerButton
            styles.Add(new Avalonia.Styling.Style(selector => selector.OfType<Avalonia.Controls.Button>().Class("hamburger-button"))
            {
                Setters =
                {
                    new Avalonia.Styling.Setter(Avalonia.Controls.Button.PaddingProperty, new Avalonia.Thickness(5, 0, 5, 0)),
                    new Avalonia.Styling.Setter(Avalonia.Controls.Button.BackgroundProperty, new Avalonia.Media.Immutable.ImmutableSolidColorBrush(Colors.Transparent)),
                    new Avalonia.Styling.Setter(Avalonia.Controls.Button.BorderThicknessProperty, new Avalonia.Thickness(0, 0, 0, 0)),
                    new Avalonia.Styling.Setter(Avalonia.Controls.Button.ForegroundProperty, new DynamicResourceExtension("TextPrimaryBrush"))
                }
            });

            // MenuItem styles
            styles.Add(new Avalonia.Styling.Style(selector => selector.OfType<Avalonia.Controls.StackPanel>().Class("menu-item"))
            {
                Setters =
                {
                    new Avalonia.Styling.Setter(Avalonia.Controls.StackPanel.OrientationProperty, Avalonia.Layout.Orientation.Horizontal),
                    new Avalonia.Styling.Setter(Avalonia.Controls.StackPanel.SpacingProperty, 10.0)
                }
            });

            // Only the font size is set, at 18. Width, alignment and colour come from the
            // TextBlock's defaults or from other styles in scope.
            styles.Add(new Avalonia.Styling.Style(selector => selector.OfType<Avalonia.Controls.TextBlock>().Class("menu-icon"))
            {
                Setters =
                {
                    new Avalonia.Styling.Setter(Avalonia.Controls.TextBlock.FontSizeProperty, 18.0)
                }
            });

            // Centres the text vertically within its row. Inside a horizontal menu-item
            // StackPanel, each child is as tall as the row, so a larger 18-size icon and this text
            // can share a centre line.
            styles.Add(new Avalonia.Styling.Style(selector => selector.OfType<Avalonia.Controls.TextBlock>().Class("menu-text"))
            {
                Setters =
                {
                    new Avalonia.Styling.Setter(Avalonia.Controls.TextBlock.VerticalAlignmentProperty, Avalonia.Layout.VerticalAlignment.Center)
                }
            });
        }

        /// <summary>
        /// Follows the same pattern as CreateModCardStyles, but the result holds only the five
        /// button and menu styles and no resources.
        /// </summary>
        public static global::Avalonia.Styling.Styles CreateMenuButtonStyles(global::System.IServiceProvider serviceProvider)
        {
            // A fresh collection for each call, so callers never share Style instances between two
            // results.
            var styles = new Avalonia.Styling.Styles();
            // The serviceProvider is passed on unchanged to PopulateMenuButtonStyles.
            PopulateMenuButtonStyles(serviceProvider, styles);
            // The returned Styles applies only once it is added to a Styles collection in the
            // visual or logical tree. The DynamicResource keys it uses must resolve there.
            return styles;
        }
    }
}
