/*
 * Adds numbered badges to the text-showing elements of a window, and removes them again. The
 * static AutomaticTagging walks every FrameworkElement below the element's window and finds an
 * adorner layer for each one. Where no layer is found, it can wrap the element's outermost content
 * wrapper in a new AdornerDecorator. Each visible element with text then gets a badge, or has its
 * existing badge renumbered, and an entry is returned for it. Each entry keeps its adorner, so
 * Update can renumber the badge later. When drawn, a badge outlines the element and puts its
 * number in a circle on the side that the placement rules choose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using WCATSWPF.Common;
namespace WCATSWPF.ViewModel.Strategy.StareMarket.ScreenWordPickingNS
{
    /// <summary>
    /// Draws a one-device-pixel rectangle around the adorned element and a grey circle holding Text
    /// in red, placed by Type, TypeDirect and the space available.
    /// </summary>
    public class AutomaticTaggingAdorner : System.Windows.Documents.Adorner
    {
        /// <summary>
        /// The label shown in the circle; after changing it, call InvalidateVisual, as the
        /// renumbering code does, or the old number stays on screen.
        /// </summary>
        public string Text;

        public AutomaticTaggingAdorner(System.Windows.UIElement adornedElement, string text) : base(adornedElement)
        {
            this.Text = text;
            base.VisualTextRenderingMode = System.Windows.Media.TextRenderingMode.ClearType;
            base.VisualTextHintingMode = System.Windows.Media.TextHintingMode.Fixed;
            var random = new System.Random(Guid.NewGuid().GetHashCode());
        }

        /// <summary>
        /// Fallback placement, used when TypeDirect is unset and the layer has room neither left
        /// nor above; it defaults to L, the first member.
        /// </summary>
        public LocationType Type { get; set; }
        /// <summary>
        /// When set, this replaces the layer-size choice, but a value of L can still be switched to
        /// R by the left-edge check in OnRender.
        /// </summary>
        public LocationType? TypeDirect { get; set; }

        /// <summary>
        /// Both are built on the first render and reused; dpiFactor converts one device pixel into
        /// device-independent units, e.g. at a 1.5 scale M11 is 1.5, dpiFactor is about 0.667, and
        /// the pen is 0.667 units thick.
        /// </summary>
        double dpiFactor;
        System.Windows.Media.Pen pen;
        protected override void OnRender(System.Windows.Media.DrawingContext drawingContext)
        {
            if (pen == null)
            {
                var m = PresentationSource.FromVisual(this).CompositionTarget.TransformToDevice;
                dpiFactor = 1 / m.M11;
                pen = new Pen(WCATSWPF.Common.Helpers.ToSolidColorBrush("#CA17E5"), 1 * dpiFactor);
                // Freezing lets the cached pen be shared across renders without change tracking.
                pen.Freeze();
            }

            // Uses the element's DesiredSize, so the outline and badge positions follow its
            // measured size rather than its arranged size.
            var adornedElementRect = new System.Windows.Rect(base.AdornedElement.DesiredSize);

            var padding = 0;
            var renderRect = new Rect(new Point(-padding, -padding), new Size(adornedElementRect.Width + padding, adornedElementRect.Height + padding));
            // Guidelines half a pen width outside each edge snap the thin border onto device
            // pixels so it renders sharp instead of blurred across two pixels.
            var offset = pen.Thickness / 2;
            var guideSet = new GuidelineSet();
            guideSet.GuidelinesX.Add(adornedElementRect.Left - offset);
            guideSet.GuidelinesX.Add(adornedElementRect.Right + offset);
            guideSet.GuidelinesY.Add(adornedElementRect.Top - offset);
            guideSet.GuidelinesY.Add(adornedElementRect.Bottom + offset);
            drawingContext.PushGuidelineSet(guideSet);
            var drawText = GetDrawText();
            {
                // Replaces the black brush from GetDrawText with red before the text is drawn.
                drawText.SetForegroundBrush(WCATSWPF.Common.Helpers.ToSolidColorBrush("#F71C1C"));

                drawingContext.DrawRectangle(null, pen, renderRect);

            }
            // The circle radius is half of the label's larger dimension, so the circle spans the
            // label; e.g. a label 14 wide and 15 tall gives r = 7.5.
            var r = System.Math.Max(drawText.Width, drawText.Height) / 2;
            var p = pen;
            var brush = WCATSWPF.Common.Helpers.ToSolidColorBrush("#CCCDCF");
            var layer = AdornerLayer.GetAdornerLayer(this.AdornedElement);
            // A local copy, so the placement chosen for this render never overwrites the Type
            // property.
            var Type = this.Type;
            if (TypeDirect.HasValue)
            {
                Type = TypeDirect.Value;
            }
            else if (layer != null)
            {
                // Left is chosen when the layer is at least the element width plus 3r wide; e.g. a
                // 100-wide element with r = 7.5 needs a layer of 122.5 or more; otherwise top is
                // tried with the same rule on height.
                if (layer.ActualWidth >= adornedElementRect.Width + 3 * r)
                {
                    Type = LocationType.L;
                }
                else if (layer.ActualHeight >= adornedElementRect.Height + 3 * r)
                {
                    Type = LocationType.T;
                }

            }
            if (Type == LocationType.L)
            {
                // A left badge is centred at -r and reaches -2r, so if the element sits closer
                // than 2r to its parent's left edge the badge moves right; e.g. X = 10 and r = 7.5
                // gives 10 - 15 < 0, so R is used.
                if (VisualTreeHelper.GetParent(this.AdornedElement) is UIElement parentUiElement)
                {
                    var point = this.AdornedElement.TranslatePoint(new Point(), parentUiElement);
                    if (point.X - 2 * r < 0)
                    {
                        Type = LocationType.R;
                    }
                }
            }
            // Each case centres the label on the circle's centre by subtracting half the label's
            // width and height.
            switch (Type)
            {
                case LocationType.L:
                    {
                        drawingContext.DrawEllipse(brush, p, new Point(-r, adornedElementRect.Height / 2), r, r);
                        drawingContext.DrawText(drawText, new Point(-r - drawText.Width / 2, (adornedElementRect.Height - drawText.Height) / 2));
                        break;
                    }
                case LocationType.T:
                    {
                        // Above the element, with the circle touching the top edge and aligned to
                        // the left edge.
                        drawingContext.DrawEllipse(brush, p, new Point(r, -r), r, r);
                        drawingContext.DrawText(drawText, new Point(r - drawText.Width / 2, -r - drawText.Height / 2));
                        break;
                    }
                case LocationType.R:
                    {
                        drawingContext.DrawEllipse(brush, p, new Point(adornedElementRect.Width + r, adornedElementRect.Height / 2), r, r);
                        drawingContext.DrawText(drawText, new Point(adornedElementRect.Width + r - drawText.Width / 2, (adornedElementRect.Height - drawText.Height) / 2));
                        break;
                    }
                case LocationType.B:
                    {
                        // Below the element, aligned to its left edge.
                        drawingContext.DrawEllipse(brush, p, new Point(r, adornedElementRect.Height + r), r, r);
                        drawingContext.DrawText(drawText, new Point(r - drawText.Width / 2, adornedElementRect.Height + r - drawText.Height / 2));
                        break;
                    }
                case LocationType.IL:
                    {
                        // Inside the element at its left edge, vertically centred.
                        drawingContext.DrawEllipse(brush, p, new Point(r, adornedElementRect.Height / 2), r, r);
                        drawingContext.DrawText(drawText, new Point(r - drawText.Width / 2, (adornedElementRect.Height - drawText.Height) / 2));
                        break;
                    }
                case LocationType.IR:
                    {
                        // Inside at the right edge; for an element narrower than 2r, x is clamped
                        // to 0 so the circle starts at the left edge instead of sticking out past
                        // it.
                        var x = adornedElementRect.Width - (2 * r);
                        if (x < 0)
                        {
                            x = 0;
                        }
                        drawingContext.DrawEllipse(brush, p, new Point(x + r, adornedElementRect.Height / 2), r, r);
                        drawingContext.DrawText(drawText, new Point(x + r - drawText.Width / 2, (adornedElementRect.Height - drawText.Height) / 2));
                        break;
                    }
            }

        }
        public enum LocationType
        {
            L,
            T,
            R,
            B,
            IL,
            IR,
        }
        /// <summary>
        /// 添加
        /// </summary>
        /// <returns>返回全部标签</returns>
        public static List<AutomaticTaggingEntry> AutomaticTagging(UIElement elem, bool isOpen, bool isSkipScroll, Func<FrameworkElement, string, bool> func = null, Func<AutomaticTaggingAdorner, string, bool> addFunc = null)
        {
            // Each descendant is tested separately, but the badge is attached to oldChild, which
            // may be a wrapper above the text element. Badge numbers follow the count of accepted
            // entries, so the third accepted entry shows "3".
            Window window = Window.GetWindow(elem);
            var list = new List<AutomaticTaggingEntry>();
            // ToList takes a snapshot, because the loop below may move elements into new
            // decorators while it is iterating.
            foreach (var child in Helpers.GetChildrenEx<FrameworkElement>(window).ToList())
            {
                var layer = AdornerLayer.GetAdornerLayer(child);

                // With isSkipScroll set, a layer directly under a ScrollContentPresenter is
                // treated as missing, so the element goes through the wrapping path instead.
                if (isSkipScroll)
                {
                    if (layer != null)
                    {
                        if (VisualTreeHelper.GetParent(layer) is System.Windows.Controls.ScrollContentPresenter)
                        {
                            layer = null;
                        }
                    }
                }

                var oldChild = child;
                if (layer == null)
                {
                    // With no layer there is nothing to remove when closing, and only text
                    // elements are worth wrapping.
                    if (!isOpen)
                    {
                        continue;
                    }
                    if (!child.IsTextType())
                    {
                        continue;
                    }

                    // Climbs through parents whose type is exactly ContentControl or
                    // ContentPresenter, not subclasses; oldChild ends as the topmost such wrapper,
                    // or the element itself, and p ends as the first other ancestor.
                    DependencyObject p = oldChild;
                    do
                    {
                        oldChild = p as FrameworkElement;
                        p = VisualTreeHelper.GetParent(p);
                    }
                    while (p != null && (p.GetType() == typeof(ContentControl) || p.GetType() == typeof(ContentPresenter)));
                    // Reaching the root means there is no host that a decorator could be inserted
                    // into.
                    if (p == null)
                    {
                        continue;
                    }
                    layer = AdornerLayer.GetAdornerLayer(oldChild);
                    if (isSkipScroll)
                    {
                        if (layer != null)
                        {
                            if (VisualTreeHelper.GetParent(layer) is System.Windows.Controls.ScrollContentPresenter)
                            {
                                layer = null;
                            }
                        }
                    }
                    if (layer == null)
                    {
                        // Item hosts are left out because an ItemsControl manages their Children.
                        if (p is System.Windows.Controls.Panel panel && !panel.IsItemsHost)
                        {
                            // The decorator takes oldChild's index and oldChild is then removed. A
                            // new decorator is not yet loaded, so oldChild becomes its child in
                            // Loaded, after it has left the panel, because an element can have
                            // only one visual parent.
                            var decorator = new AdornerDecorator();
                            decorator.SetGridSameLayout(oldChild);
                            if (decorator.IsLoaded)
                            {
                                decorator.Child = oldChild;
                            }
                            else
                            {
                                decorator.Loaded += (a, b) =>
                                {
                                    decorator.Child = oldChild;
                                };
                            }
                            var index = panel.Children.IndexOf(oldChild);
                            panel.Children.Insert(index, decorator);
                            panel.Children.Remove(oldChild);
                            // The decorator's layer can be used at once, so the badge is added
                            // below before oldChild is actually inside the decorator.
                            layer = decorator.AdornerLayer;
                        }
                        else
                        if (p is System.Windows.Controls.Border border)
                        {
                            var decorator = new AdornerDecorator();
                            if (decorator.IsLoaded)
                            {
                                decorator.Child = oldChild;
                            }
                            else
                            {
                                decorator.Loaded += (a, b) =>
                                {
                                    decorator.Child = oldChild;
                                };
                            }
                            // Assigning the decorator as the border's child detaches oldChild,
                            // which the Loaded handler then moves into the decorator.
                            border.Child = decorator;
                            layer = decorator.AdornerLayer;
                        }
                        else
                        if (p is System.Windows.Controls.Decorator decorator0)
                        {
                            var decorator = new AdornerDecorator();
                            if (decorator.IsLoaded)
                            {
                                decorator.Child = oldChild;
                            }
                            else
                            {
                                decorator.Loaded += (a, b) =>
                                {
                                    decorator.Child = oldChild;
                                };
                            }
                            // The same swap as for Border, for any other single-child Decorator.
                            decorator0.Child = decorator;
                            layer = decorator.AdornerLayer;
                        }
                        else { continue; }
                    }
                }
                if (isOpen)
                {
                    // Visibility and text are read from child, while the badge goes on oldChild.
                    if (child.IsVisibility() && child.IsTextType())
                    {
                        var p = child.GetVisualText();
                        if (!string.IsNullOrEmpty(p))
                        {
                            // func can filter elements by element and text; null accepts all.
                            if (func == null || func(child, p))
                            {
                                var index = list.Count + 1;
                                // An existing badge on the element or its content wrappers is
                                // reused and renumbered, so running this again does not stack a
                                // second badge on the same element.
                                var adorner = layer.GetAdorners(oldChild)?.OfType<AutomaticTaggingAdorner>().FirstOrDefault();
                                for (var w = VisualTreeHelper.GetParent(oldChild); adorner == null && w != null && (w.GetType() == typeof(ContentControl) || w.GetType() == typeof(ContentPresenter)); w = VisualTreeHelper.GetParent(w))
                                {
                                    adorner = layer.GetAdorners((UIElement)w)?.OfType<AutomaticTaggingAdorner>().FirstOrDefault();
                                }
                                String s = $"{index}";
                                if (adorner == null)
                                {
                                    adorner = new AutomaticTaggingAdorner(oldChild, s);
                                    layer.Add(adorner);
                                }
                                else
                                {
                                    adorner.Text = s;
                                    adorner.InvalidateVisual();
                                }
                                // By this point the badge has already been added or renumbered;
                                // addFunc only decides whether an entry is returned for it.
                                if (addFunc == null || (addFunc != null && addFunc(adorner, p)))
                                {
                                    list.Add(new AutomaticTaggingEntry()
                                    {
                                        Text = p,
                                        Index = index,
                                        Adorner = adorner,
                                        layer = layer,
                                    });
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Reached only with a non-null layer, because a null layer continues earlier
                    // when closing.
                    Remove(layer, child);
                }
            }
            return list;
        }

        /// <summary>
        /// Returns true when at least one badge of this type was removed; GetAdorners gives null
        /// when the element has no adorners.
        /// </summary>
        static bool Remove(AdornerLayer layer, FrameworkElement element)
        {
            bool isRemove = false;
            var adorners = layer.GetAdorners(element);
            if (adorners == null)
            {
                return false;
            }
            foreach (var o in adorners)
            {
                if (o is AutomaticTaggingAdorner adorner)
                {
                    layer.Remove(adorner);
                    isRemove = true;
                }
            }
            return isRemove;
        }
        FormattedText GetDrawText()
        {
            // Uses Verdana with zh-Hans culture; the size and weight set below replace the
            // constructor's 32, and the black brush is recoloured at render.
            var text = new FormattedText(
            Text,
        System.Globalization.CultureInfo.GetCultureInfo("zh-Hans"),
        FlowDirection.LeftToRight,
        new Typeface("Verdana"),
        32,
        Brushes.Black);
            text.SetFontSize(12);
            text.SetFontWeight(FontWeights.Bold);
            return text;
        }
        /// <summary>
        /// Links a displayed number and text to its badge, so a reordered list can renumber badges
        /// on screen; Description, Type and Bg are not filled by AutomaticTagging.
        /// </summary>
        public class AutomaticTaggingEntry
        {
            internal AutomaticTaggingAdorner Adorner;
            internal AdornerLayer layer;
            /// <summary>
            /// Requires Adorner to be set, which only AutomaticTagging does; Index and the badge
            /// label are kept equal.
            /// </summary>
            public void Update(int i)
            {
                this.Index = i;
                Adorner.Text = $"{Index}";
                Adorner.InvalidateVisual();
            }
            public string Description { get; set; }
            public string Text { get; set; }
            public int Index { get; set; }
            public AutomaticTaggingType Type { get; set; }
            public string Bg { get;internal set; }

        }
        public enum AutomaticTaggingType
        {
            Tag,
            ComboBox,
        }
    }
}
