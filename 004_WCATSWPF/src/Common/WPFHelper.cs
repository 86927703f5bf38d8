using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace WCATSWPF.Common
{
    /// <summary>
    /// WPF tree, keyboard, window and snapshot helpers used by views and view models.
    /// </summary>
    public static class WPFHelper
    {
        /// <summary>
        /// The element named <paramref name="name"/> of type T under <paramref name="root"/>: looked up in
        /// the root's name scope first, then in its visual and logical trees; null when none.
        /// </summary>
        public static T FindElement<T>(this DependencyObject root, string name) where T : class
        {
            if (root == null || string.IsNullOrEmpty(name))
            {
                return null;
            }
            if (root is FrameworkElement fe && fe.FindName(name) is T byScope)
            {
                return byScope;
            }
            return FindByName<T>(root, name, new System.Collections.Generic.HashSet<DependencyObject>());
        }

        private static T FindByName<T>(DependencyObject parent, string name, System.Collections.Generic.HashSet<DependencyObject> seen) where T : class
        {
            if (!seen.Add(parent))
            {
                return null;
            }
            if (parent is T found && (parent as FrameworkElement)?.Name == name)
            {
                return found;
            }
            if (parent is Visual || parent is System.Windows.Media.Media3D.Visual3D)
            {
                for (int i = 0, count = VisualTreeHelper.GetChildrenCount(parent); i < count; i++)
                {
                    var result = FindByName<T>(VisualTreeHelper.GetChild(parent, i), name, seen);
                    if (result != null)
                    {
                        return result;
                    }
                }
            }
            foreach (var child in LogicalTreeHelper.GetChildren(parent).OfType<DependencyObject>())
            {
                var result = FindByName<T>(child, name, seen);
                if (result != null)
                {
                    return result;
                }
            }
            return null;
        }

        /// <summary>The first descendant (the element itself included) of the given type, depth first.</summary>
        public static Visual GetDescendantByType(Visual element, Type type)
        {
            if (element == null)
            {
                return null;
            }
            if (type.IsInstanceOfType(element))
            {
                return element;
            }
            (element as FrameworkElement)?.ApplyTemplate();
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
            {
                var found = GetDescendantByType(VisualTreeHelper.GetChild(element, i) as Visual, type);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        public static bool IsCtrlPressed
        {
            get { return (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control; }
        }

        public static bool IsShiftPressed
        {
            get { return (Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift; }
        }

        /// <summary>Whether the element shows text a user can pick words from.</summary>
        public static bool IsTextType(this DependencyObject item)
        {
            return item is TextBlock || item is TextBox || item is RichTextBox || item is Run;
        }

        /// <summary>The container (for example the TabItem) of the control's selected item; null when none.</summary>
        public static T GetSelectedGeneratorItem<T>(this Selector selector) where T : DependencyObject
        {
            return selector?.SelectedItem == null ? null : selector.ItemContainerGenerator.ContainerFromItem(selector.SelectedItem) as T;
        }

        /// <summary>Whether the element is shown on screen now.</summary>
        public static bool IsVisibility(this UIElement element)
        {
            return element != null && element.Visibility == Visibility.Visible && element.IsVisible;
        }

        /// <summary>
        /// Gives the element the grid cell, span and margin of the one it takes the place of, so
        /// wrapping an element in a panel keeps the layout.
        /// </summary>
        public static void SetGridSameLayout(this FrameworkElement element, FrameworkElement source)
        {
            Grid.SetRow(element, Grid.GetRow(source));
            Grid.SetColumn(element, Grid.GetColumn(source));
            Grid.SetRowSpan(element, Grid.GetRowSpan(source));
            Grid.SetColumnSpan(element, Grid.GetColumnSpan(source));
            element.Margin = source.Margin;
            element.HorizontalAlignment = source.HorizontalAlignment;
            element.VerticalAlignment = source.VerticalAlignment;
        }

        public static IntPtr GetHandle(Window window)
        {
            return new WindowInteropHelper(window).Handle;
        }

        /// <summary>A rectangle in screen pixels converted to the window's device-independent units.</summary>
        public static Rect GetDpiBasedBounds(Visual window, Rect bounds)
        {
            var source = PresentationSource.FromVisual(window);
            if (source?.CompositionTarget == null)
            {
                return bounds;
            }
            Matrix m = source.CompositionTarget.TransformFromDevice;
            return new Rect(m.Transform(bounds.TopLeft), m.Transform(bounds.BottomRight));
        }

        /// <summary>Closes every open window of the application of type T.</summary>
        public static void CloseAppWindow<T>() where T : Window
        {
            foreach (var window in Application.Current.Windows.OfType<T>().ToList())
            {
                window.Close();
            }
        }

        /// <summary>The visual rendered at 96 dpi to a bitmap of its size.</summary>
        public static BitmapSource GetSnapshotBitmap(Visual visual)
        {
            Rect bounds = VisualTreeHelper.GetDescendantBounds(visual);
            int width = Math.Max(1, (int)Math.Ceiling(bounds.Width));
            int height = Math.Max(1, (int)Math.Ceiling(bounds.Height));
            var rtb = new RenderTargetBitmap(width, height, 96, 96, PixelFormats.Pbgra32);
            var dv = new DrawingVisual();
            using (DrawingContext dc = dv.RenderOpen())
            {
                dc.DrawRectangle(new VisualBrush(visual), null, new Rect(new Point(), bounds.Size));
            }
            rtb.Render(dv);
            return rtb;
        }

        public static void SaveBitmapSource2Png(BitmapSource bitmap, string fileName)
        {
            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(bitmap));
            using (var fs = new FileStream(fileName, FileMode.Create))
            {
                encoder.Save(fs);
            }
        }

        public static void SaveVisual2Png(Visual visual, string fileName)
        {
            SaveBitmapSource2Png(GetSnapshotBitmap(visual), fileName);
        }

        private static bool _textBoxEnterToTab;
        private static bool _passwordBoxEnterToTab;
        private static bool _textBoxHandlerRegistered;
        private static bool _passwordBoxHandlerRegistered;

        /// <summary>From now on Enter in a TextBox that takes no return moves the focus on, as Tab does.</summary>
        public static void RegisterTextBoxEnterToTab()
        {
            _textBoxEnterToTab = true;
            if (!_textBoxHandlerRegistered)
            {
                _textBoxHandlerRegistered = true;
                EventManager.RegisterClassHandler(typeof(TextBox), UIElement.PreviewKeyDownEvent, new KeyEventHandler((s, e) =>
                {
                    if (_textBoxEnterToTab && !((TextBox)s).AcceptsReturn)
                    {
                        MoveFocusOnEnter(s, e);
                    }
                }));
            }
        }

        public static void UnRegisterTextBoxEnterToTab()
        {
            _textBoxEnterToTab = false;
        }

        /// <summary>From now on Enter in a PasswordBox moves the focus on, as Tab does.</summary>
        public static void RegisterPasswordBoxEnterToTab()
        {
            _passwordBoxEnterToTab = true;
            if (!_passwordBoxHandlerRegistered)
            {
                _passwordBoxHandlerRegistered = true;
                EventManager.RegisterClassHandler(typeof(PasswordBox), UIElement.PreviewKeyDownEvent, new KeyEventHandler((s, e) =>
                {
                    if (_passwordBoxEnterToTab)
                    {
                        MoveFocusOnEnter(s, e);
                    }
                }));
            }
        }

        public static void UnRegisterPasswordBoxEnterToTab()
        {
            _passwordBoxEnterToTab = false;
        }

        private static void MoveFocusOnEnter(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter && sender is UIElement element)
            {
                element.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                e.Handled = true;
            }
        }
        /// <summary>The window's bounds on screen; a maximized window gives the bounds it is restored to.</summary>
        public static Rect GetRealRect(this Window window)
        {
            return window.WindowState == WindowState.Maximized ? window.RestoreBounds : new Rect(window.Left, window.Top, window.ActualWidth, window.ActualHeight);
        }

        /// <summary>The text an element shows: a text block's, a text box's, or a content control's string content.</summary>
        public static string GetVisualText(this DependencyObject element)
        {
            switch (element)
            {
                case TextBlock textBlock: return textBlock.Text;
                case TextBox textBox: return textBox.Text;
                case ContentControl contentControl: return contentControl.Content as string;
                default: return null;
            }
        }
    }
}
