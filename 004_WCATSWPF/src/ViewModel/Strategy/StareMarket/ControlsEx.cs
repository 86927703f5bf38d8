/*
 * Draws tree-style connector glyphs for a hierarchical list, picks a row template by nesting
 * level, and keeps a totals grid's column widths matched to a DataGrid. PathEx redraws itself
 * whenever any of its dependency properties changes and chooses what to draw from PathType,
 * IsChecked and, for child rows, the BuyInstance in its DataContext.
 * StareMarketInstanceLevelSelector maps a BuyInstance's Type to one of two templates.
 * DataGridTotalsRowBehavior attaches to a Grid inside a DataGrid and rebuilds the Grid's columns
 * each time the DataGrid's column collection changes.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;
using System.Windows.Data;
using Microsoft.Xaml.Behaviors;
using System.Windows.Threading;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Strategy.StareMarket
{
    /// <summary>
    /// Panel that paints its own lines and box in OnRender rather than arranging children; every
    /// property below routes its change callback to Update so the drawing follows the bound state.
    /// </summary>
    public class PathEx : Panel
    {
        public bool IsChecked
        {
            get { return (bool)GetValue(IsCheckedProperty); }
            set { SetValue(IsCheckedProperty, value); }
        }

        public static readonly DependencyProperty IsCheckedProperty =
            DependencyProperty.Register("IsChecked", typeof(bool), typeof(PathEx), new PropertyMetadata(false, OnIsCheckedChangedCallback));

        /// <summary>
        /// Each change callback casts the sender and calls Update; the null check only skips
        /// objects that are not PathEx.
        /// </summary>
        private static void OnIsCheckedChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var detector = d as PathEx;
            if (detector == null)
            {
                return;
            }

            detector.Update();
        }


        public PathType PathType
        {
            get { return (PathType)GetValue(PathTypeProperty); }
            set { SetValue(PathTypeProperty, value); }
        }

        /// <summary>
        /// Defaults to None, which draws nothing until a concrete type is set.
        /// </summary>
        public static readonly DependencyProperty PathTypeProperty =
            DependencyProperty.Register("PathType", typeof(PathType), typeof(PathEx), new PropertyMetadata(PathType.None, OnPathTypeChangedCallback));

        private static void OnPathTypeChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var detector = d as PathEx;
            if (detector == null)
            {
                return;
            }

            detector.Update();
        }

        public object UpdateObject
        {
            get { return GetValue(UpdateObjectProperty); }
            set { SetValue(UpdateObjectProperty, value); }
        }

        /// <summary>
        /// OnRender never reads this value, so its only effect is that binding or setting a new
        /// object forces a re-measure and redraw.
        /// </summary>
        public static readonly DependencyProperty UpdateObjectProperty =
            DependencyProperty.Register("UpdateObject", typeof(object), typeof(PathEx), new PropertyMetadata(null, OnUpdateObjectChangedCallback));

        private static void OnUpdateObjectChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var detector = d as PathEx;
            if (detector == null)
            {
                return;
            }

            detector.Update();
        }

        /// <summary>
        /// Invalidating both measure and visual makes WPF run OnRender again with the current
        /// property values.
        /// </summary>
        private void Update()
        {
            InvalidateMeasure();
            InvalidateVisual();
        }

        public Brush Foreground
        {
            get { return (Brush)GetValue(ForegroundProperty); }
            set { SetValue(ForegroundProperty, value); }
        }

        /// <summary>
        /// Defaults to Transparent, so the pen draws nothing visible until a brush is supplied.
        /// </summary>
        public static readonly DependencyProperty ForegroundProperty =
            DependencyProperty.Register("Foreground", typeof(Brush), typeof(PathEx), new PropertyMetadata(Brushes.Transparent, OnForegroundChangedCallback));

        private static void OnForegroundChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var detector = d as PathEx;
            if (detector == null)
            {
                return;
            }

            detector.Update();
        }

        /// <summary>
        /// Builds all shapes into one DrawingGroup using a 1-pixel pen, then draws it in a single
        /// call; any exception inside is swallowed, so that pass draws nothing.
        /// </summary>
        protected override void OnRender(DrawingContext dc)
        {
            base.OnRender(dc);
            try
            {
                int stroke = 1;
                double width = RenderSize.Width;
                double height = RenderSize.Height;
                Pen pen = new Pen(Foreground, stroke);
                DrawingGroup group = new DrawingGroup();
                double x_center = width / 2.0;

                switch (PathType)
                {
                    // Draws a square of side width-1 centred vertically with a horizontal bar
                    // through its middle; for width 9 and height 21, y1 = 6, y2 = 14, the bar runs
                    // from (2,10) to (7,10) and the square spans (1,6) with size 8x8.
                    case PathType.Level0Header:
                        {
                            int x1 = stroke;
                            int y1 = (int)((height - width) / 2.0);
                            double x2 = width - 1d;
                            double y2 = y1 + width - 1;
                            int y1y2 = (int)((y1 + y2) / 2.0);
                            int x1_left_margin = stroke;
                            group.Children.Add(new GeometryDrawing(null, pen, new LineGeometry(new Point(x1 + x1_left_margin, y1y2), new Point(x2 - x1_left_margin, y1y2))));
                            group.Children.Add(new GeometryDrawing(null, pen, new RectangleGeometry(new Rect(x1, y1, width - 1, width - 1))));
                            // Unchecked adds a vertical bar through the square, turning the minus
                            // into a plus; checked leaves the minus, so the glyph reflects the
                            // expanded state.
                            if (!IsChecked)
                            {
                                int y1_Bottom_Margin = stroke;
                                group.Children.Add(new GeometryDrawing(null, pen, new LineGeometry(new Point(x_center, y1 + y1_Bottom_Margin), new Point(x_center, y2 - y1_Bottom_Margin * 2))));
                            }
                        }
                        break;
                    // Same box and sign as Level0Header, plus vertical connectors from the top
                    // edge down to the box and from the box down to the bottom edge, linking it to
                    // rows above and below.
                    case PathType.Level0:
                        {
                            int x1 = stroke;
                            int y1 = (int)((height - width) / 2.0);
                            double x2 = width - 1d;
                            double y2 = y1 + width - 1;
                            int y1y2 = (int)((y1 + y2) / 2.0);
                            group.Children.Add(new GeometryDrawing(null, pen, new LineGeometry(new Point(x_center, 0), new Point(x_center, y1))));
                            group.Children.Add(new GeometryDrawing(null, pen, new LineGeometry(new Point(x_center, y2), new Point(x_center, height))));
                            int x1_left_margin = stroke;
                            group.Children.Add(new GeometryDrawing(null, pen, new LineGeometry(new Point(x1 + x1_left_margin, y1y2), new Point(x2 - x1_left_margin, y1y2))));
                            group.Children.Add(new GeometryDrawing(null, pen, new RectangleGeometry(new Rect(x1, y1, width - 1, width - 1))));
                            if (!IsChecked)
                            {
                                int y1_Bottom_Margin = stroke;
                                group.Children.Add(new GeometryDrawing(null, pen, new LineGeometry(new Point(x_center, y1 + y1_Bottom_Margin), new Point(x_center, y2 - y1_Bottom_Margin * 2))));
                            }
                        }
                        break;
                    // A single vertical line along the left edge, full height, continuing the tree
                    // trunk through a row.
                    case PathType.Line:
                        {
                            group.Children.Add(new GeometryDrawing(null, pen, new LineGeometry(new Point(0, 0), new Point(0, height))));
                        }
                        break;
                    // Draws only when the DataContext is a BuyInstance: a horizontal branch at
                    // mid-height, plus a vertical trunk on the left edge.
                    case PathType.Level1:
                        {
                            if (DataContext is BuyInstance instance)
                            {
                                double height2 = height / 2.0;
                                group.Children.Add(new GeometryDrawing(null, pen, new LineGeometry(new Point(0, height2), new Point(width, height2))));
                                // The last child gets a trunk from the top only to mid-height,
                                // forming an end elbow; other children get a full-height trunk
                                // that continues to the next sibling.
                                if (instance.Parent.Children.Last() == instance)
                                {
                                    group.Children.Add(new GeometryDrawing(null, pen, new LineGeometry(new Point(0, 0), new Point(0, height2))));
                                }
                                else
                                {
                                    group.Children.Add(new GeometryDrawing(null, pen, new LineGeometry(new Point(0, 0), new Point(0, height))));
                                }
                            }
                        }
                        break;
                    case PathType.None:
                        break;
                }
                // Aliased edges keep the 1-pixel lines on whole pixels instead of anti-aliased
                // over two.
                RenderOptions.SetEdgeMode(group, EdgeMode.Aliased);
                dc.DrawDrawing(group);
            }
            catch (Exception)
            {
            }
        }
    }

    /// <summary>
    /// Returns Level0 or Level1 according to the BuyInstance's Type; any other item or level yields
    /// null, leaving the container to its default template.
    /// </summary>
    public class StareMarketInstanceLevelSelector : DataTemplateSelector
    {
        public DataTemplate Level0 { get; set; }

        public DataTemplate Level1 { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var info = item as BuyInstance;
            if (info == null)
            {
                return null;
            }
            switch (info.Type)
            {
                case InstanceLevel.Level0:
                    return this.Level0;
                case InstanceLevel.Level1:
                    return this.Level1;
                default:
                    return null;
            }
        }
    }


    /// <summary>
    /// Keeps the attached Grid's columns the same width as the ancestor DataGrid's columns, so
    /// cells placed in it line up under the grid's columns.
    /// </summary>
    public class DataGridTotalsRowBehavior : Behavior<Grid>
    {
        private DataGrid dt;
        protected override void OnAttached()
        {
            base.OnAttached();
            // The Grid must sit inside a DataGrid; dt holds whatever FindParentEx returns and is
            // used by every later call.
            dt = AssociatedObject.FindParentEx<DataGrid>();
            // Removing before adding keeps a single subscription if the behavior is attached more
            // than once.
            dt.Columns.CollectionChanged -= Columns_CollectionChanged;
            dt.Columns.CollectionChanged += Columns_CollectionChanged;
            Update();
        }

        private void Update()
        {
            try
            {
                // Columns are rebuilt from scratch on each change, so the Grid always has exactly
                // one ColumnDefinition per DataGrid column, in the same order; an exception stops
                // the rebuild part way and is ignored.
                AssociatedObject.ColumnDefinitions.Clear();
                foreach (var item in dt.Columns)
                {
                    ColumnDefinition column = new ColumnDefinition();
                    // Each width is bound to its DataGrid column's ActualWidth through
                    // GridLengthConverter, so later resizes flow through the binding without
                    // calling Update again.
                    column.SetBinding(ColumnDefinition.WidthProperty, new Binding("ActualWidth") { Converter = new GridLengthConverter() { }, Source = item });
                    AssociatedObject.ColumnDefinitions.Add(column);
                }
            }
            catch (Exception)
            {
            }
        }

        private void Columns_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Update();
        }

        /// <summary>
        /// Unhooks the column handler so the DataGrid does not keep calling into a detached
        /// behavior.
        /// </summary>
        protected override void OnDetaching()
        {
            base.OnDetaching();
            if (dt != null)
            {
                dt.Columns.CollectionChanged -= Columns_CollectionChanged;
            }
        }
    }
}
