/*
 * Wraps a single WPF dependency property so that code can bind a data source path to a standalone
 * object and read the bound result through Value. Each closed type T registers its own Value
 * property, because the static field belongs to each generic instantiation separately.
 */
using System.Windows;
using System.Windows.Data;
using System.Windows.Threading;
using Xceed.Wpf.AvalonDock.Layout;

namespace WCATSWPF.Common
{
    /// <summary>
    /// 依赖变量
    /// </summary>
    /// <typeparam name="T"></typeparam>
    internal sealed class DependencyVariable<T> : DependencyObject
    {
        private static readonly DependencyProperty valueProperty = DependencyProperty.Register(nameof(Value), typeof(T), typeof(DependencyVariable<T>));
        public static DependencyProperty ValueProperty => valueProperty;

        /// <summary>
        /// 获取依赖属性
        /// </summary>
        public T Value
        {
            get => (T)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        /// <summary>
        /// 设置绑定
        /// </summary>
        /// <param name="binding"></param>
        public void SetBinding(Binding binding)
        {
            BindingOperations.SetBinding(this, ValueProperty, binding);
        }

        /// <summary>
        /// 创建绑定
        /// </summary>
        /// <param name="dataContext"></param>
        /// <param name="propertyPath"></param>
        public void SetBinding(object dataContext, string propertyPath)
        {
            // The source is set explicitly, so the binding does not depend on any DataContext. For
            // example, SetBinding(vm, "Order.Price") tracks vm.Order.Price.
            SetBinding(new Binding(propertyPath)
            {
                Source = dataContext,
            });
        }
    }


}
