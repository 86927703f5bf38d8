/*
 * Draws tree-connector glyphs for option hedge rows straight into the panel's render output. The
 * glyph depends on PathType: a boxed minus or plus for headers and level-0 rows, with stems above
 * and below for level-0 rows; a plain vertical guide; or a level-1 branch whose vertical stroke
 * stops halfway on the last child. Each of the four dependency properties calls Update on change,
 * which invalidates measure and visual so OnRender runs again. UpdateObject is never read while
 * drawing, so binding a value to it only forces a redraw. Stroke colour comes from Foreground, and
 * strokes are one unit thick.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace WCATSWPF.ViewModel.Strategy.OptionHedge
{
    public class OptionPathEx : Panel
    {
        #region IsChecked
        /// <summary>
        /// Identifies the IsChecked dependency property.
        /// </summary>
        public static readonly DependencyProperty IsCheckedProperty =
        DependencyProperty.Register(
            "IsChecked", typeof(bool), typeof(OptionPathEx),
            new PropertyMetadata(false, OnIsCheckedChangedCallback));

        public bool IsChecked
        {
            get
            {
                return (bool)GetValue(IsCheckedProperty);
            }
            set
            {
                SetValue(IsCheckedProperty, value);
            }
        }

        /// <summary>
        /// Toggling the expanded state must redraw, because the vertical stroke of the plus sign
        /// depends on it.
        /// </summary>
        private static void OnIsCheckedChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            OptionPathEx optionPathEx = d as OptionPathEx;
            if (optionPathEx != null)
            {
                optionPathEx.Update();
            }
        }
        #endregion

        #region PathType
        /// <summary>
        /// Identifies the PathType dependency property.
        /// </summary>
        public static readonly DependencyProperty PathTypeProperty =
        DependencyProperty.Register(
            "PathType", typeof(PathType), typeof(OptionPathEx),
            new PropertyMetadata(PathType.None, OnPathTypeChangedCallback));

        public PathType PathType
        {
            get
            {
                return (PathType)GetValue(PathTypeProperty);

            }
            set
            {
                SetValue(PathTypeProperty, value);
            }
        }

        private static void OnPathTypeChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            OptionPathEx optionPathEx = d as OptionPathEx;
            if (optionPathEx != null)
            {
                optionPathEx.Update();
            }
        }
        #endregion
        #region UpdateObject

        public static readonly DependencyProperty UpdateObjectProperty =
        DependencyProperty.Register(
            "UpdateObject", typeof(object), typeof(OptionPathEx),
            new PropertyMetadata(null, OnUpdateObjectChangedCallback));

        /// <summary>
        /// The value itself is ignored; any change, such as a rebound data item, just schedules a
        /// redraw.
        /// </summary>
        public object UpdateObject
        {
            get
            {
                return GetValue(UpdateObjectProperty);
            }
            set
            {
                SetValue(UpdateObjectProperty, value);
            }
        }

        private static void OnUpdateObjectChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            OptionPathEx optionPathEx = d as OptionPathEx;
            if (optionPathEx != null)
            {
                optionPathEx.Update();
            }
        }

        private void Update()
        {
            // Measure is invalidated along with the visual, so layout runs again before the panel
            // is re-rendered.
            InvalidateMeasure();
            InvalidateVisual();
        }
        #endregion

        #region Foreground
        /// <summary>
        /// With the Transparent default, nothing is visible until a brush is assigned.
        /// </summary>
        public static readonly DependencyProperty ForegroundProperty =
        DependencyProperty.Register(
            "Foreground", typeof(Brush), typeof(OptionPathEx),
            new PropertyMetadata(Brushes.Transparent, OnForegroundChangedCallback));

        public Brush Foreground
        {
            get
            {
                return (Brush)GetValue(ForegroundProperty);
            }
            set
            {
                SetValue(ForegroundProperty, value);
            }
        }

        private static void OnForegroundChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            OptionPathEx optionPathEx = d as OptionPathEx;
            if (optionPathEx != null)
            {
                optionPathEx.Update();
            }
        }

        #endregion

        protected override void OnRender(DrawingContext dc)
        {
            base.OnRender(dc);

            // An exception while building the drawing is caught and discarded, and that render
            // pass draws no glyph.
            try
            {
                // This value is used both as the pen thickness and as the inset of the box and its
                // strokes.
                int pathMarginX = 1;
                var actualWidth = RenderSize.Width;//外部控件的宽度
                var actualHeight = RenderSize.Height;//外部控件的高度
                var pen = new Pen(Foreground, pathMarginX);
                var drawingGroup = new DrawingGroup();
                // Vertical strokes sit at half the width, so they line up between rows of equal
                // width.
                double horCenter = actualWidth / 2;
                switch (PathType)
                {
                    case PathType.Level0Header:
                        {
                            var x = pathMarginX;
                            // The box is a square with side width minus one, centred vertically.
                            // For width 11 and height 21: y = 5, bottom = 15, and the middle is
                            // 10. The horizontal stroke runs from (2,10) to (9,10), and the rect
                            // is (1,5,10,10).
                            var y = (int)((actualHeight - actualWidth) / 2);
                            var right = actualWidth - 1;
                            var bottom = y + actualWidth - 1;
                            var fromHandlePointY = (int)((y + bottom) / 2);
                            var handleOffset = pathMarginX;
                            drawingGroup.Children.Add(new GeometryDrawing(null, pen,
                                new LineGeometry(new Point(x + handleOffset, fromHandlePointY), new Point(right - handleOffset, fromHandlePointY))));
                            //绘制矩形
                            drawingGroup.Children.Add(new GeometryDrawing(null, pen,
                                new RectangleGeometry(new Rect(x, y, actualWidth - 1, actualWidth - 1))));
                            // When unchecked, a vertical stroke crosses the horizontal one to make
                            // a plus. For the 11 by 21 example it runs at x 5.5 from 6 to 13. When
                            // checked, only the minus remains.
                            if (!this.IsChecked)
                            {
                                var gap = pathMarginX;
                                drawingGroup.Children.Add(new GeometryDrawing(null, pen,
                                    new LineGeometry(new Point(horCenter, y + gap), new Point(horCenter, bottom - gap * 2))));
                            }
                        }
                        break;
                    case PathType.Level0:
                        {
                            var x = pathMarginX;
                            var y = (int)((actualHeight - actualWidth) / 2);
                            var right = actualWidth - 1;
                            var bottom = y + actualWidth - 1;
                            var fromHandlePointY = (int)((y + bottom) / 2);
                            //绘制从线
                            drawingGroup.Children.Add(new GeometryDrawing(null, pen,
                                new LineGeometry(new Point(horCenter, 0), new Point(horCenter, y))));
                            // This stroke, together with the one drawn from the top edge down to
                            // the box, links the box to the rows above and below.
                            drawingGroup.Children.Add(new GeometryDrawing(null, pen,
                                new LineGeometry(new Point(horCenter, bottom), new Point(horCenter, actualHeight))));
                            //绘制水平线
                            var handleOffset1 = pathMarginX;
                            drawingGroup.Children.Add(new GeometryDrawing(null, pen,
                                new LineGeometry(new Point(x + handleOffset1, fromHandlePointY), new Point(right - handleOffset1, fromHandlePointY))));
                            //绘制矩形
                            drawingGroup.Children.Add(new GeometryDrawing(null, pen,
                                new RectangleGeometry(new Rect(x, y, actualWidth - 1, actualWidth - 1))));
                            // Same plus or minus rule as the header case.
                            if (!this.IsChecked)
                            {
                                var gap = pathMarginX;
                                drawingGroup.Children.Add(new GeometryDrawing(null, pen,
                                    new LineGeometry(new Point(horCenter, y + gap), new Point(horCenter, bottom - gap * 2))));
                            }
                        }
                        break;
                    case PathType.Line:
                        {
                            // A full-height line at the left edge, for rows that only pass the
                            // guide through.
                            drawingGroup.Children.Add(new GeometryDrawing(null, pen,
                                new LineGeometry(new Point(0, 0), new Point(0, actualHeight))));
                        }
                        break;
                    case PathType.Level1:
                        {
                            // Level1 needs its data item to know whether it is the last child;
                            // with any other DataContext nothing is drawn.
                            OptionHedgeCashInstance instance = this.DataContext as OptionHedgeCashInstance;
                            if (instance != null)
                            {
                                // The horizontal branch sits at mid-height and spans the full
                                // width.
                                double ver = actualHeight / 2;
                                //绘制横线代表cash
                                drawingGroup.Children.Add(new GeometryDrawing(null, pen,
                                new LineGeometry(new Point(0, ver), new Point(actualWidth, ver))));
                                //绘制竖线代表仓位
                                if (instance.Parent.Children.Last() == instance)
                                {
                                    // The last child's vertical stroke stops at the branch,
                                    // forming an L so the guide ends at this row.
                                    drawingGroup.Children.Add(new GeometryDrawing(null, pen,
                                new LineGeometry(new Point(0, 0), new Point(0, ver))));
                                }
                                else
                                {
                                    // Any other child keeps the vertical line at full height so
                                    // the guide continues to its next sibling.
                                    drawingGroup.Children.Add(new GeometryDrawing(null, pen,
                                new LineGeometry(new Point(0, 0), new Point(0, actualHeight))));
                                }
                            }
                        }
                        break;
                    case PathType.None:
                    default:
                        break;
                }

                // Aliased edge mode turns off anti-aliasing for these one-unit strokes so they
                // stay sharp.
                RenderOptions.SetEdgeMode(drawingGroup, EdgeMode.Aliased);
                dc.DrawDrawing(drawingGroup);
            }
            catch (Exception)
            {
            }
        }
    }




}
