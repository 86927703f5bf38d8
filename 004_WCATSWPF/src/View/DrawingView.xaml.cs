/*
 * A framework element that displays a single Drawing. Whenever the Drawing dependency property
 * changes, the drawing is rendered into a new DrawingVisual that replaces the element's only
 * visual child. The VisualChildrenCount and GetVisualChild overrides expose that collection so WPF
 * includes the visual in rendering.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace WCATSWPF.View
{
    class DrawingView : System.Windows.FrameworkElement
    {
        public Drawing Drawing
        {
            get { return (Drawing)GetValue(DrawingProperty); }
            set { SetValue(DrawingProperty, value); }
        }

        public static readonly DependencyProperty DrawingProperty =
            DependencyProperty.Register("Drawing", typeof(Drawing), typeof(DrawingView), new PropertyMetadata(null, DrawingChangedCallback));

        /// <summary>
        /// Static callback required by the property metadata; it forwards to the instance method of
        /// the element whose value changed.
        /// </summary>
        public static void DrawingChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((DrawingView)d).DrawingChangedCallback(e);
        }
        private void DrawingChangedCallback(DependencyPropertyChangedEventArgs e)
        {
            var drawingVisual = new DrawingVisual();
            var drawingContext = drawingVisual.RenderOpen();
            drawingContext.DrawDrawing((Drawing)e.NewValue);
            // The context must be closed before the visual's content is committed, and the old
            // visual is then removed so that only one child remains.
            drawingContext.Close();

            Children.Clear();
            Children.Add(drawingVisual);
        }

        protected VisualCollection Children { get; set; }

        public DrawingView()
        {
            Children = new(this);
        }

        // Provide a required override for the VisualChildrenCount property.
        protected override int VisualChildrenCount => Children.Count;

        // Provide a required override for the GetVisualChild method.
        protected override Visual GetVisualChild(int index)
        {
            if (index < 0 || index >= Children.Count)
            {
                throw new ArgumentOutOfRangeException();
            }
            return Children[index];
        }
    }
}
