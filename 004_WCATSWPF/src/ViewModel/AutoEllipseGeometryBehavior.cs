/*
 * Keeps an EllipseGeometry fitted to the element it is attached to: setting the attached property
 * hooks the element's SizeChanged event and fits the geometry at once, and each later resize
 * refits it. The geometry is read back from the attached property on every update, so the static
 * handlers hold no per-element state.
 */
using System.Windows;
using System.Windows.Media;
using WCATSWPF.ViewModel.Analysis;

namespace WCATSWPF.ViewModel
{
    /// <summary>
    /// Ellipse Geometry联动行为
    /// </summary>
    public static class AutoEllipseGeometryBehavior
    {
        /// <summary>
        /// 中心点属性
        /// </summary>
        public static readonly DependencyProperty AutoEllipseGeometryProperty =
            DependencyProperty.RegisterAttached("AutoEllipseGeometry", typeof(EllipseGeometry), typeof(AutoEllipseGeometryBehavior), new PropertyMetadata(null, OnCenterPointPropertyChanged));

        /// <summary>
        /// 获取Ellipse Geometry联动行为的参数
        /// </summary>
        public static EllipseGeometry GetAutoEllipseGeometry(DependencyObject d)
        {
            return (EllipseGeometry)d.GetValue(AutoEllipseGeometryProperty);
        }

        /// <summary>
        /// 设置Ellipse Geometry联动行为的参数
        /// </summary>
        public static void SetAutoEllipseGeometry(DependencyObject d, EllipseGeometry value)
        {
            d.SetValue(AutoEllipseGeometryProperty, value);
        }

        /// <summary>
        /// 属性发生变化
        /// </summary>
        private static void OnCenterPointPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is not FrameworkElement fe) return;

            // 添加操作之前移除SizeChanged事件
            fe.SizeChanged -= Fe_SizeChanged;

            // Because the handler was removed just above, replacing one geometry with another
            // never adds a second handler, and setting null leaves the element unhooked.
            if (e.NewValue != null)
            {
                // 添加事件
                fe.SizeChanged += Fe_SizeChanged;

                // 任意时刻均更新一次
                UpdateEllipseGeometry(fe);
            }
        }

        /// <summary>
        /// 控件尺寸发生变化
        /// </summary>
        private static void Fe_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            UpdateEllipseGeometry(sender as FrameworkElement);
        }

        /// <summary>
        /// 更新Ellipse Geometry
        /// </summary>
        private static void UpdateEllipseGeometry(FrameworkElement fe)
        {
            if (GetAutoEllipseGeometry(fe) is EllipseGeometry eg)
            {
                // Inscribes the ellipse in the element's laid-out bounds: a 200 by 100 element
                // gives Center (100, 50), RadiusX 100 and RadiusY 50.
                eg.Center = new Point(fe.ActualWidth / 2, fe.ActualHeight / 2);
                eg.RadiusX = fe.ActualWidth / 2;
                eg.RadiusY = fe.ActualHeight / 2;
            }
        }
    }
}
