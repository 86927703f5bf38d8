/*
 * An adorner that makes a child of HorizontalStackCanvas draggable sideways. Setting the attached
 * AttachAdorner property finds the nearest such canvas ancestor and puts one adorner on the
 * element in that canvas's adorner layer. The adorner holds a hidden Thumb; after a press and a
 * move of over 5 pixels it turns the gesture into a thumb drag. The drag handlers write the
 * horizontal offset into Canvas.Left of the canvas child, which the canvas uses to reorder slots.
 * When the drag completes, the handlers may run the data context's FloatCommand, notify the canvas
 * through StopThumb, and reset the offset and z-order.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace DordeRo.Controls
{
    using Controls = System.Windows.Controls;

    public class HorizontalThumbAdorner : Adorner
    {
        /// <summary>
        /// Holds the thumb as this adorner's only visual child.
        /// </summary>
        private VisualCollection visCollec;
        private Controls.Primitives.Thumb _thumb;
        /// <summary>
        /// Press position relative to the adorned element, used for the drag threshold.
        /// </summary>
        private Point _ptMouseDown;
        /// <summary>
        /// Z-index of the canvas child before the drag, put back when the drag completes.
        /// </summary>
        private int _InitialZIndex;

        /// <summary>
        /// Attached flag: true adds a thumb adorner to the element, false only removes it.
        /// </summary>
        public static readonly DependencyProperty AttachAdornerProperty =
           DependencyProperty.RegisterAttached("AttachAdorner", 
                                               typeof(bool),
                                               typeof(HorizontalThumbAdorner),
                                               new PropertyMetadata(false, new PropertyChangedCallback(OnAttachAdornerChanged)));

        public static bool GetAttachAdorner(DependencyObject d)
        {
            return (bool)d.GetValue(AttachAdornerProperty);
        }

        public static void SetAttachAdorner(DependencyObject d, bool attach)
        {
            d.SetValue(AttachAdornerProperty, attach);
        }

        public static void OnAttachAdornerChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {

            UIElement parent = d as UIElement;
            // The walk starts at the element's parent, so an element that is itself a
            // HorizontalStackCanvas is not taken as its own canvas; with no such ancestor nothing
            // is added or removed.
            do
            {
                parent = VisualTreeHelper.GetParent(parent) as UIElement;
            }
            while (!(parent is HorizontalStackCanvas) && parent != null);

            UIElement adorned = d as UIElement;

            if (adorned != null && parent != null )
            {
                AdornerLayer layer = AdornerLayer.GetAdornerLayer(parent);
                var adorners = layer.GetAdorners(adorned);
                // Removing any earlier HorizontalThumbAdorner first keeps at most one per element
                // when the flag is set again.
                if (adorners != null && adorners.Count() > 0)
                {
                    foreach (var adorner in adorners)
                    {
                        if (adorner is HorizontalThumbAdorner)
                        {
                            layer.Remove(adorner);
                        }
                    }
                }
                if ((bool)e.NewValue)
                {
                    layer.Add(new HorizontalThumbAdorner(adorned));
                }
            }
        }

        /// <summary>
        /// Handlers are registered with handledEventsToo set to true, so they still run when inner
        /// controls of the adorned element mark the mouse events handled.
        /// </summary>
        public HorizontalThumbAdorner(UIElement adorned) : base(adorned)
        {
            visCollec = new VisualCollection(this);
            visCollec.Add(_thumb = GetMoveThumb());
            adorned.AddHandler(MouseLeftButtonDownEvent, new MouseButtonEventHandler(OnMouseButtonDown), true);
            adorned.AddHandler(MouseMoveEvent, new MouseEventHandler(OnMouseMove), true);
            adorned.AddHandler(MouseLeftButtonUpEvent, new MouseButtonEventHandler(OnMouseButtonUp), true);
        }


        private void OnMouseButtonDown(object sender, MouseButtonEventArgs e)
        {
            _ptMouseDown = e.GetPosition(this.AdornedElement);
        }

        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                Point ptMouse = e.GetPosition(this.AdornedElement);

                // A move of over 5 pixels on either axis with the left button down counts as a
                // drag. Only then does the thumb become hit-testable and receive a left-button
                // MouseDown, so it takes over the gesture as a drag.
                if (Math.Abs(ptMouse.X - _ptMouseDown.X) > 5 || Math.Abs(ptMouse.Y - _ptMouseDown.Y) > 5)
                {
                    _thumb.IsHitTestVisible = true;
                    _thumb.RaiseEvent(new MouseButtonEventArgs(Mouse.PrimaryDevice, 0, MouseButton.Left)
                    {
                        RoutedEvent = Mouse.MouseDownEvent,
                        Source = _thumb
                    });
                }
            }
        }


        private void OnMouseButtonUp(object sender, MouseButtonEventArgs e)
        {

        }

        /// <summary>
        /// The thumb fills the whole adorner, which measures to the adorned element's rendered
        /// size, so it covers exactly that element.
        /// </summary>
        protected override Size ArrangeOverride(Size finalSize)
        {
            _thumb.Arrange(new Rect(finalSize));
            return finalSize;
        }

        protected override Size MeasureOverride(Size constraint)
        {
            _thumb.Measure(constraint);
            return this.AdornedElement.RenderSize;
        }

        /// <summary>
        /// Returns the ancestor (or the element itself) whose visual parent is the
        /// HorizontalStackCanvas, i.e. the element whose Canvas.Left the canvas reads, or null if
        /// none.
        /// </summary>
        private UIElement GetCanvasChild(UIElement element)
        {
            UIElement parent = element;
            while (parent != null && !(VisualTreeHelper.GetParent(parent) is HorizontalStackCanvas))
            {
                parent = VisualTreeHelper.GetParent(parent) as UIElement;
            }
           
            return parent;
        }

        /// <summary>
        /// Returns the nearest HorizontalStackCanvas above the element, not counting the element
        /// itself, or null.
        /// </summary>
        private HorizontalStackCanvas GetCanvas(UIElement element)
        {
            UIElement parent = element;
            while (parent != null)
            {
                parent = VisualTreeHelper.GetParent(parent) as UIElement;
                if (parent is HorizontalStackCanvas)
                {
                    break;
                }
            }

            if (parent != null)
            {
                return parent as HorizontalStackCanvas;
            }
            return null;
        }

        /// <summary>
        /// The thumb starts at zero opacity and not hit-testable, so ordinary clicks reach the
        /// adorned element until OnMouseMove enables it.
        /// </summary>
        private Controls.Primitives.Thumb GetMoveThumb()
        {
            var thumb = new Controls.Primitives.Thumb
            {
                Opacity = 0,
                Cursor = Cursors.SizeAll,
                Template = new Controls.ControlTemplate(typeof(Controls.Primitives.Thumb))
                {
                    VisualTree = GetFactory(Brushes.Blue)
                },
                IsHitTestVisible = false,
            };

            // Resets the offset to 0, dims the element and lifts its canvas child to z-index 100
            // so it draws above its neighbours while dragged.
            thumb.DragStarted += (s, e) =>
            {
                _thumb.Cursor = Cursors.SizeAll;
                var child = GetCanvasChild(this.AdornedElement);
                if (child == null)
                {
                    return;
                }
                thumb.Opacity = 1;
                AdornedElement.Opacity = 0.4;
              
                Controls.Canvas.SetLeft(child, 0);
                _InitialZIndex = Controls.Panel.GetZIndex(child);
                Controls.Panel.SetZIndex(child, 100);
            };

            // Each delta adds to Canvas.Left, and changing it makes the canvas arrange again,
            // where the offset becomes a slot move.
            thumb.DragDelta += (s, e) =>
            {
                var child = GetCanvasChild(this.AdornedElement);
                if (child == null)
                {
                    return;
                }
                double left = Controls.Canvas.GetLeft(child);
                if (Double.IsNaN(left))
                {
                    left = 0;
                }
                Controls.Canvas.SetLeft(child, left + e.HorizontalChange);
              

                var canvas = GetCanvas(this.AdornedElement);
                if (canvas != null)
                {
                    var ptMouse = Mouse.GetPosition(canvas);
                    // The pointer counts as pulled out when it is more than half the canvas height
                    // above or below it; e.g. height 40 gives y < -20 or y > 60. The cursor then
                    // shows Arrow if the data context is IFloatable, else No.
                    if (ptMouse.Y > 1.5 * canvas.ActualHeight || ptMouse.Y < 0 - 0.5 * canvas.ActualHeight)
                    {
                        var element = this.AdornedElement as FrameworkElement;
                        if (element != null && element.DataContext != null && element.DataContext is IFloatable)
                        {
                            _thumb.Cursor = Cursors.Arrow;
                        }
                        else
                        {
                            _thumb.Cursor = Cursors.No;
                        }

                    }
                    else
                    {
                        _thumb.Cursor = Cursors.SizeAll;
                    }
                }            
            };

            // Uses the same out-of-band test as DragDelta, and a release there with an IFloatable
            // data context runs its FloatCommand.
            thumb.DragCompleted += (s, e) =>
            {
                var canvas = GetCanvas(this.AdornedElement);
                if (canvas != null)
                {
                    var ptMouse = Mouse.GetPosition(canvas);
                    if (ptMouse.Y > 1.5 * canvas.ActualHeight || ptMouse.Y < 0 - 0.5 * canvas.ActualHeight)
                    {
                        var element = this.AdornedElement as FrameworkElement;
                        if (element != null && element.DataContext != null && element.DataContext is IFloatable)
                        {
                            (element.DataContext as IFloatable).FloatCommand.Execute(null);
                        }
                    }
                }


                thumb.Opacity = 0;
                thumb.IsHitTestVisible = false;
                AdornedElement.Opacity = 1;
                if (canvas != null)
                {
                    // Raised before Canvas.Left is reset, so subscribers still see the canvas
                    // state from its last arrange, including any pending order from
                    // GetReArrangeIndexs.
                    canvas.StopThumb();
                }

                var child = GetCanvasChild(this.AdornedElement);
                if (child != null)
                {
                    Controls.Canvas.SetLeft(child, 0);
                    Controls.Panel.SetZIndex(child, _InitialZIndex);
                }
            };
            return thumb;
        }

        /// <summary>
        /// Builds a transparent rectangle as the thumb's template, so the thumb can be hit without
        /// drawing anything visible.
        /// </summary>
        private FrameworkElementFactory GetFactory(Brush back)
        {
            var factory = new FrameworkElementFactory(typeof(Rectangle));
           
            factory.SetValue(Rectangle.FillProperty, Brushes.Transparent);
            factory.SetValue(Rectangle.StrokeProperty, Brushes.Transparent);
            factory.SetValue(Rectangle.StrokeThicknessProperty, 1.0);
          
            return factory;
        }

        /// <summary>
        /// Exposing the thumb through these overrides is what lets it render and receive hit tests.
        /// </summary>
        protected override Visual GetVisualChild(int index)
        {
            return visCollec[index];
        }

        protected override int VisualChildrenCount
        {
            get
            {
                return visCollec.Count;
            }
        }
    }
}
