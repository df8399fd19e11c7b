/*
 * Builds the Avalonia styles for a status bar: a top-edged bar, sections that grow and recolour
 * under the pointer, fixed-size icon boxes, two text tiers and a pulsing ellipse.
 * PopulateStatusBarStyles appends every style, in order, to a caller-supplied Styles collection.
 * CreateStatusBarStyles wraps it so each call returns a new collection. Brushes are named dynamic
 * resources, so they re-resolve when the resource dictionary or theme changes.
 */
using System;
using Avalonia;
using Avalonia.Animation;
using Avalonia.Animation.Easings;
using Avalonia.Controls;
using Avalonia.Controls.Shapes;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Media.Transformation;
using Avalonia.Styling;

namespace CompiledAvaloniaXaml
{
    public partial class AnimationStyles
    {
        public static void PopulateStatusBarStyles(IServiceProvider serviceProvider, Styles styles)
        {
            // Thickness runs left, top, right, bottom, so only a 1px top edge is drawn. The
            // shadow's negative y offset (-2) throws it upward, above the bar.
            styles.Add(new Style(x => x.OfType<Border>().Class("status-bar"))
            {
                Setters =
                {
                    new Setter(Border.BackgroundProperty, new DynamicResourceExtension("StatusBarBackgroundBrush")),
                    new Setter(Border.BorderBrushProperty, new DynamicResourceExtension("StatusBarBorderBrush")),
                    new Setter(Border.BorderThicknessProperty, new Thickness(0d, 1d, 0d, 0d)),
                    new Setter(Border.BoxShadowProperty, BoxShadows.Parse("0 -2 8 0 #15000000")),
                    new Setter(Decorator.PaddingProperty, new Thickness(0d, 10d, 0d, 10d)),
                }
            });

            // The base background is explicitly transparent, so the hover style below has
            // something to replace. The 200 ms transitions animate any change to RenderTransform
            // or Opacity, including the hover scale and its reversal when the pointer leaves.
            styles.Add(new Style(x => x.OfType<Border>().Class("status-section"))
            {
                Setters =
                {
                    new Setter(Border.BackgroundProperty, new ImmutableSolidColorBrush(Colors.Transparent)),
                    new Setter(Decorator.PaddingProperty, new Thickness(10d, 5d, 10d, 5d)),
                    new Setter(Border.CornerRadiusProperty, new CornerRadius(6d)),
                    new Setter(Animatable.TransitionsProperty, new Transitions
                    {
                        new TransformOperationsTransition
                        {
                            Property = Visual.RenderTransformProperty,
                            Duration = TimeSpan.FromMilliseconds(200),
                        },
                        new DoubleTransition
                        {
                            Property = Visual.OpacityProperty,
                            Duration = TimeSpan.FromMilliseconds(200),
                        },
                    }),
                }
            });

            // This style is added after the base section style and carries the extra :pointerover
            // class. A 100px-wide section therefore renders about 102px wide while hovered.
            // RenderTransform is visual only, so neighbouring layout does not shift.
            styles.Add(new Style(x => x.OfType<Border>().Class("status-section").Class(":pointerover"))
            {
                Setters =
                {
                    new Setter(Border.BackgroundProperty, new DynamicResourceExtension("StatusBarSectionHoverBrush")),
                    new Setter(Visual.RenderTransformProperty, TransformOperations.Parse("scale(1.02)")),
                }
            });

            // Width and height are fixed, so the icon container stays 40x40 whatever its content,
            // and it is centred in both directions within its slot.
            styles.Add(new Style(x => x.OfType<Border>().Class("status-icon-container"))
            {
                Setters =
                {
                    new Setter(Layoutable.WidthProperty, 40d),
                    new Setter(Layoutable.HeightProperty, 40d),
                    new Setter(Border.CornerRadiusProperty, new CornerRadius(8d)),
                    new Setter(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center),
                    new Setter(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center),
                    new Setter(Border.BoxShadowProperty, BoxShadows.Parse("0 2 4 0 #40000000")),
                }
            });

            styles.Add(new Style(x => x.OfType<TextBlock>().Class("status-main-text"))
            {
                Setters =
                {
                    new Setter(TextBlock.FontSizeProperty, 14d),
                    new Setter(TextBlock.FontWeightProperty, FontWeight.SemiBold),
                    new Setter(TextBlock.ForegroundProperty, new DynamicResourceExtension("TextPrimaryBrush")),
                }
            });

            // This opacity multiplies with the brush's own alpha, so secondary text is dimmer than
            // the brush alone would make it.
            styles.Add(new Style(x => x.OfType<TextBlock>().Class("status-sub-text"))
            {
                Setters =
                {
                    new Setter(TextBlock.FontSizeProperty, 11d),
                    new Setter(TextBlock.FontWeightProperty, FontWeight.Normal),
                    new Setter(TextBlock.ForegroundProperty, new DynamicResourceExtension("TextSecondaryBrush")),
                    new Setter(Visual.OpacityProperty, 0.7d),
                }
            });

            // Any opacity change on the ellipse eases over one second with a sine curve rather
            // than jumping.
            styles.Add(new Style(x => x.OfType<Ellipse>().Class("status-pulse"))
            {
                Setters =
                {
                    new Setter(Animatable.TransitionsProperty, new Transitions
                    {
                        new DoubleTransition
                        {
                            Property = Visual.OpacityProperty,
                            Duration = TimeSpan.FromSeconds(1),
                            Easing = new SineEaseInOut(),
                        },
                    }),
                }
            });

            // Over two seconds, the keyframes below take opacity from 1 down to 0.5 at the 1s mark
            // and back to 1 at 2s, repeating without end.
            Animation pulseAnimation = new Animation
            {
                Duration = TimeSpan.FromSeconds(2),
                IterationCount = IterationCount.Infinite,
            };
            pulseAnimation.Children.Add(new KeyFrame
            {
                Cue = new Cue(0d),
                Setters = { new Setter(Visual.OpacityProperty, 1d) },
            });
            pulseAnimation.Children.Add(new KeyFrame
            {
                Cue = new Cue(0.5d),
                Setters = { new Setter(Visual.OpacityProperty, 0.5d) },
            });
            pulseAnimation.Children.Add(new KeyFrame
            {
                Cue = new Cue(1d),
                Setters = { new Setter(Visual.OpacityProperty, 1d) },
            });

            // The Not(:pointerover) selector means the pulse runs only while the pointer is
            // outside the ellipse. It stops on hover and restarts when the pointer leaves.
            styles.Add(new Style(x => x.OfType<Ellipse>().Class("status-pulse").Not(y => y.Class(":pointerover")))
            {
                Animations = { pulseAnimation },
            });
        }

        /// <summary>
        /// Each call builds fresh Style, Animation and Transitions objects, so the returned
        /// collection shares no instances with earlier calls.
        /// </summary>
        public static Styles CreateStatusBarStyles(IServiceProvider serviceProvider)
        {
            Styles styles = new Styles();
            PopulateStatusBarStyles(serviceProvider, styles);
            return styles;
        }
    }
}
