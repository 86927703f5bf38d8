/*
 * Shows a still bitmap copy of another element in an Image while IsShow is true, and clears the
 * Image otherwise. Changing either Elem or IsShow re-renders, so the picture shows Elem only as it
 * looked at that moment. Any rendering failure also leaves the Image empty.
 */
using Microsoft.Xaml.Behaviors;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace WCATSWPF.Common
{
    /// <summary>
    /// 显示时把元素渲染为快照图片
    /// </summary>
    public class SnapshotImageBehavior : Behavior<Image>
    {
        public SnapshotImageBehavior()
        {
        }
        
        /// <summary>
        ///主窗体
        /// </summary>
        public System.Windows.FrameworkElement Elem
        {
            get { return (System.Windows.FrameworkElement)GetValue(ElemProperty); }
            set { SetValue(ElemProperty, value); }
        }

        public static readonly DependencyProperty ElemProperty =
            DependencyProperty.Register("Elem", typeof(System.Windows.FrameworkElement), typeof(SnapshotImageBehavior), new PropertyMetadata(null, OnElemChangedCallback));

        private static void OnElemChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var obj = d as SnapshotImageBehavior;
            obj?.Update();
        }

        public bool IsShow
        {
            get { return (bool)GetValue(IsShowProperty); }
            set { SetValue(IsShowProperty, value); }
        }

        public static readonly DependencyProperty IsShowProperty =
            DependencyProperty.Register("IsShow", typeof(bool), typeof(SnapshotImageBehavior), new PropertyMetadata(false, OnIsShowChangedCallback));

        private static void OnIsShowChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var obj = d as SnapshotImageBehavior;
            obj?.Update();
        }

        private void Update()
        {
            // Property changes that arrive before the behavior is attached are ignored. OnAttached
            // does not call Update, so nothing appears until the next change.
            if (AssociatedObject == null)
            {
                return;
            }

            try
            {
                if (IsShow)
                {
                    // Size comes from ActualWidth and ActualHeight, truncated to whole pixels at
                    // 96 DPI. An element not yet laid out has zero size, which RenderTargetBitmap
                    // rejects, and the catch then clears Source, as it also does for a null Elem.
                    var result = new RenderTargetBitmap((int)Elem.ActualWidth, (int)Elem.ActualHeight, 96, 96,
                        System.Windows.Media.PixelFormats.Pbgra32);
                    result.Render(Elem);
                    // Freezing makes the bitmap read-only and usable from other threads.
                    result.Freeze();
                    AssociatedObject.Source = result;
                }
                else
                {
                    AssociatedObject.Source = null;
                }
            }
            catch (Exception)
            {
                AssociatedObject.Source = null;
            }
        }

        protected override void OnAttached()
        {
            base.OnAttached();

        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
        }
    }
}
