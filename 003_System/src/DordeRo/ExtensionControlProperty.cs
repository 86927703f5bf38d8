/*
 * Declares WPF attached properties that let any element carry extra visual state: brushes for
 * disabled, mouse-over, pressed, selected and focused looks, a corner radius, and several flags.
 * Each is registered once in a static field and read or written through a static Get/Set pair.
 * Most only store a value for whatever binds to them. IsForeverRotate, FocusElement and
 * AutoFocusByMouseOver instead run a change callback that acts on the element at once, and
 * RunningContent is inherited down the element tree.
 */
using System;
using System.Windows; // 引入 WPF 核心库
using System.Windows.Controls;
using System.Windows.Data; // 引入 WPF 数据绑定库
using System.Windows.Documents;  // WPF UI 文档，用于 FlowDocument 高级文本布局
using System.Windows.Input; // 引入 WPF 输入事件库
using System.Windows.Media; // 引入 WPF 图形渲染系统
using System.Windows.Media.Animation; // 使用 WPF 动画系统
using System.Windows.Shapes;  // WPF UI 形状，用于绘制矩形、椭圆等基本图形
using DordeRo;  // 载入顶层命名空间

namespace DordeRo  // 顶层命名空间 WCATSThemes
{
    /*------------------------- *******************************  --------------------*/
    /// <summary>  主题改变可用扩展属性， 用于控件高度集成自定义  MembersControlProperty  </summary>

    public static class ExtensionControlProperty
    {
        // 禁用时背景（DependencyProperty）
        public static readonly DependencyProperty DisableBackgroundProperty =
            DependencyProperty.RegisterAttached("DisableBackground", typeof(Brush), typeof(ExtensionControlProperty),
                new PropertyMetadata(new BrushConverter().ConvertFromString("Transparent")));

        // 禁用时背景（GetSet）
        public static Brush GetDisableBackground(DependencyObject d) => (Brush)d.GetValue(DisableBackgroundProperty);
        /// <summary>
        /// The Transparent default is parsed once at registration, so every element that never sets
        /// DisableBackground shares that one brush instance; a value set on one element does not
        /// affect the others.
        /// </summary>
        public static void SetDisableBackground(DependencyObject d, Brush brush) => d.SetValue(DisableBackgroundProperty, brush);

        // 禁用时前景（DependencyProperty）
        public static readonly DependencyProperty DisableForgroundProperty =
            DependencyProperty.RegisterAttached("DisableForground", typeof(Brush), typeof(ExtensionControlProperty),
                new PropertyMetadata(new BrushConverter().ConvertFromString("Transparent")));

        // 禁用时前景（GetSet）
        public static Brush GetDisableForground(DependencyObject d) => (Brush)d.GetValue(DisableForgroundProperty);
        /// <summary>
        /// No change callback is registered for this or the other brush properties, so setting one
        /// changes nothing by itself; it matters only to code or bindings that read it.
        /// </summary>
        public static void SetDisableForground(DependencyObject d, Brush brush) => d.SetValue(DisableForgroundProperty, brush);

        // 鼠标悬浮时背景（DependencyProperty）
        public static readonly DependencyProperty MouseOverBackgroundProperty =
            DependencyProperty.RegisterAttached("MouseOverBackground", typeof(Brush), typeof(ExtensionControlProperty),
                new PropertyMetadata(new BrushConverter().ConvertFromString("Transparent")));

        // 鼠标悬浮时背景（GetSet）
        public static Brush GetMouseOverBackground(DependencyObject d) => (Brush)d.GetValue(MouseOverBackgroundProperty);
        /// <summary>
        /// The getter casts straight to Brush; that cast cannot fail on a non-null value because
        /// SetValue rejects anything that is not a Brush for a property registered with that type.
        /// </summary>
        public static void SetMouseOverBackground(DependencyObject d, Brush brush) => d.SetValue(MouseOverBackgroundProperty, brush);

        // 鼠标悬浮时前景（DependencyProperty）
        public static readonly DependencyProperty MouseOverForegroundProperty =
            DependencyProperty.RegisterAttached("MouseOverForeground", typeof(Brush), typeof(ExtensionControlProperty),
                new PropertyMetadata(new BrushConverter().ConvertFromString("Transparent")));

        // 鼠标悬浮时前景（GetSet）
        public static Brush GetMouseOverForeground(DependencyObject d) => (Brush)d.GetValue(MouseOverForegroundProperty);
        /// <summary>
        /// A null brush may be stored; the getter then returns null rather than the Transparent
        /// default, since the metadata default applies only while no value is set.
        /// </summary>
        public static void SetMouseOverForeground(DependencyObject d, Brush brush) => d.SetValue(MouseOverForegroundProperty, brush);

        // 鼠标悬浮时外边框画刷（DependencyProperty）
        public static readonly DependencyProperty MouseOverBorderBrushProperty =
            DependencyProperty.RegisterAttached("MouseOverBorderBrush", typeof(Brush), typeof(ExtensionControlProperty),
                new PropertyMetadata(new BrushConverter().ConvertFromString("Transparent")));

        // 鼠标悬浮时外边框画刷（GetSet）
        public static Brush GetMouseOverBorderBrush(DependencyObject d) => (Brush)d.GetValue(MouseOverBorderBrushProperty);
        /// <summary>
        /// MouseOverBorderBrush, SelectedBorderBrush and FocusBorderBrush are independent values;
        /// nothing here chooses between them when an element is hovered, selected and focused at
        /// once.
        /// </summary>
        public static void SetMouseOverBorderBrush(DependencyObject d, Brush brush) => d.SetValue(MouseOverBorderBrushProperty, brush);

        // 圆角角度（DependencyProperty）
        public static readonly DependencyProperty CornerRadiusProperty =
            DependencyProperty.RegisterAttached("CornerRadius", typeof(CornerRadius), typeof(ExtensionControlProperty), new
                PropertyMetadata(new CornerRadius(0, 0, 0, 0)));

        // 圆角角度（GetSet）
        public static CornerRadius GetCornerRadius(DependencyObject d) => (CornerRadius)d.GetValue(CornerRadiusProperty);
        /// <summary>
        /// CornerRadius is a struct, so an unset element reads a zero radius on all four corners
        /// rather than null, and the unboxing cast in the getter cannot fail.
        /// </summary>
        public static void SetCornerRadius(DependencyObject d, CornerRadius radius) => d.SetValue(CornerRadiusProperty, radius);

        // 按下时背景（DependencyProperty）
        public static readonly DependencyProperty PressedBackgroundProperty =
            DependencyProperty.RegisterAttached("PressedBackground", typeof(Brush), typeof(ExtensionControlProperty),
                new PropertyMetadata(new BrushConverter().ConvertFromString("Transparent")));

        // 按下时背景（GetSet）
        public static Brush GetPressedBackground(DependencyObject d) => (Brush)d.GetValue(PressedBackgroundProperty);
        /// <summary>
        /// PressedBackground and PressedForeground have separate defaults, so setting only one
        /// leaves the other Transparent.
        /// </summary>
        public static void SetPressedBackground(DependencyObject d, Brush brush) => d.SetValue(PressedBackgroundProperty, brush);

        // 按下时前景（DependencyProperty）
        public static readonly DependencyProperty PressedForegroundProperty =
            DependencyProperty.RegisterAttached("PressedForeground", typeof(Brush), typeof(ExtensionControlProperty),
                new PropertyMetadata(new BrushConverter().ConvertFromString("Transparent")));

        // 按下时前景（GetSet）
        public static Brush GetPressedForeground(DependencyObject d) => (Brush)d.GetValue(PressedForegroundProperty);
        public static void SetPressedForeground(DependencyObject d, Brush brush) => d.SetValue(PressedForegroundProperty, brush);

        // 选中时文本颜色（DependencyProperty）
        public static readonly DependencyProperty SelectedForegroundProperty =
            DependencyProperty.RegisterAttached("SelectedForeground", typeof(Brush), typeof(ExtensionControlProperty),
                new PropertyMetadata(new BrushConverter().ConvertFromString("Transparent")));
        // 选中时文本颜色（GetSet）
        public static Brush GetSelectedForeground(DependencyObject d) => (Brush)d.GetValue(SelectedForegroundProperty);
        /// <summary>
        /// Get and Set accept any DependencyObject, not only controls, so these values can be
        /// stored on any object that takes attached properties.
        /// </summary>
        public static void SetSelectedForeground(DependencyObject d, Brush brush) => d.SetValue(SelectedForegroundProperty, brush);
        // 选中时背景色（DependencyProperty）
        public static readonly DependencyProperty SelectedBackgroundProperty =
            DependencyProperty.RegisterAttached("SelectedBackground", typeof(Brush), typeof(ExtensionControlProperty),
                new PropertyMetadata(new BrushConverter().ConvertFromString("Transparent")));

        // 选中时背景色（GetSet）
        public static Brush GetSelectedBackground(DependencyObject d) => (Brush)d.GetValue(SelectedBackgroundProperty);
        public static void SetSelectedBackground(DependencyObject d, Brush brush) => d.SetValue(SelectedBackgroundProperty, brush);

        // 选中时外边框画刷（DependencyProperty）
        public static readonly DependencyProperty SelectedBorderBrushProperty =
            DependencyProperty.RegisterAttached("SelectedBorderBrush", typeof(Brush), typeof(ExtensionControlProperty),
                new PropertyMetadata(new BrushConverter().ConvertFromString("Transparent")));

        // 选中时外边框画刷（GetSet）
        public static Brush GetSelectedBorderBrush(DependencyObject d) => (Brush)d.GetValue(SelectedBorderBrushProperty);
        public static void SetSelectedBorderBrush(DependencyObject d, Brush brush) => d.SetValue(SelectedBorderBrushProperty, brush);

        // 禁用时遮罩背景（DependencyProperty）
        public static readonly DependencyProperty DisabledMaskBackgroundProperty =
            DependencyProperty.RegisterAttached("DisabledMaskBackground", typeof(Brush), typeof(ExtensionControlProperty),
                new PropertyMetadata(new BrushConverter().ConvertFromString("Transparent")));

        /// <summary>
        /// Get/Set pair for the disabled mask brush, which like the other brushes defaults to the
        /// shared Transparent instance.
        /// </summary>
        public static Brush GetDisabledMaskBackground(DependencyObject d) => (Brush)d.GetValue(DisabledMaskBackgroundProperty);
        public static void SetDisabledMaskBackground(DependencyObject d, Brush brush) => d.SetValue(DisabledMaskBackgroundProperty, brush);

        // 鼠标悬浮透明度效果（DependencyProperty）
        public static readonly DependencyProperty IsMouseOverOpacityProperty =
            DependencyProperty.RegisterAttached("IsMouseOverOpacity", typeof(bool),
                typeof(ExtensionControlProperty), new PropertyMetadata(default(bool)));

        // 鼠标悬浮透明度效果（GetSet）
        public static bool GetIsMouseOverOpacity(DependencyObject d) => (bool)d.GetValue(IsMouseOverOpacityProperty);
        /// <summary>
        /// Defaults to false and has no callback, so turning it on changes no opacity here; it is
        /// only a flag for readers of the property.
        /// </summary>
        public static void SetIsMouseOverOpacity(DependencyObject d, bool opacity) => d.SetValue(IsMouseOverOpacityProperty, opacity);

        // 焦点边框画刷属性（DependencyProperty）
        public static readonly DependencyProperty FocusBorderBrushProperty =
            DependencyProperty.RegisterAttached("FocusBorderBrush", typeof(Brush), typeof(ExtensionControlProperty),
                new PropertyMetadata(new BrushConverter().ConvertFromString("Transparent")));

        // 焦点边框画刷属性（GetSet）
        public static Brush GetFocusBorderBrush(DependencyObject d) => (Brush)d.GetValue(FocusBorderBrushProperty);
        public static void SetFocusBorderBrush(DependencyObject d, Brush brush) => d.SetValue(FocusBorderBrushProperty, brush);

        // 永久旋转属性（DependencyProperty）
        public static readonly DependencyProperty IsForeverRotateProperty =
            DependencyProperty.RegisterAttached("IsForeverRotate", typeof(bool), typeof(ExtensionControlProperty),
                new PropertyMetadata(default(bool), new PropertyChangedCallback(IsForeverRotateCallback)));

        // 永久旋转属性（GetSet）
        public static bool GetIsForeverRotate(DependencyObject d) => (bool)d.GetValue(IsForeverRotateProperty);
        /// <summary>
        /// WPF runs IsForeverRotateCallback only when the value actually changes, so setting true
        /// twice starts one animation, not two.
        /// </summary>
        public static void SetIsForeverRotate(DependencyObject d, bool rotate) => d.SetValue(IsForeverRotateProperty, rotate);
        /// <summary>
        /// Starts or stops the endless spin; targets that are not UIElements are ignored, since
        /// only they have a RenderTransform.
        /// </summary>
        public static void IsForeverRotateCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is not UIElement uiElement) return;
            if ((bool)e.NewValue)
            {
                // Any transform already on the element is replaced; the new RotateTransform pivots
                // at 0,0, so the spin turns around the point given by RenderTransformOrigin, which
                // is the top-left corner unless set.
                uiElement.RenderTransform = new RotateTransform();
                Storyboard storyboard = new Storyboard();
                DoubleAnimation animation = new DoubleAnimation();
                // With no From, each pass runs from the base angle 0 to 360 degrees over 15
                // seconds, which is 24 degrees per second, and RepeatBehavior.Forever restarts it
                // without end.
                animation.To = 360;
                animation.Duration = new Duration(TimeSpan.FromSeconds(15));
                animation.RepeatBehavior = RepeatBehavior.Forever;
                Storyboard.SetTarget(animation, uiElement);
                // The path steps from the element into its RenderTransform and then to Angle,
                // which is why the RotateTransform must be assigned before the storyboard begins.
                Storyboard.SetTargetProperty(animation, new PropertyPath("(UIElement.RenderTransform).(RotateTransform.Angle)"));
                storyboard.Children.Add(animation);
                // The storyboard is not kept anywhere, so stopping cannot go through it; the false
                // branch works on the transform instead.
                storyboard.Begin();
            }
            else if (uiElement.RenderTransform is RotateTransform rotate)
            {
                // Passing null to BeginAnimation removes the animations on Angle, so the angle
                // falls back to its base value while the transform stays on the element; if the
                // element's RenderTransform has since become another kind, nothing is stopped.
                rotate.BeginAnimation(RotateTransform.AngleProperty, null);
            }
        }

        // 焦点元素属性（DependencyProperty）
        public static readonly DependencyProperty FocusElementProperty =
            DependencyProperty.RegisterAttached("FocusElement", typeof(UIElement), typeof(ExtensionControlProperty),
                new PropertyMetadata(null, new PropertyChangedCallback(FocusElementChangedCallback)));

        // 焦点元素属性（GetSet）
        public static UIElement GetFocusElement(DependencyObject d) => (UIElement)d.GetValue(FocusElementProperty);
        public static void SetFocusElement(DependencyObject d, UIElement brush) => d.SetValue(FocusElementProperty, brush);
        /// <summary>
        /// The host d is not used: the element held in the property gets keyboard focus wherever
        /// the property is attached. A null value does nothing, and setting the same element again
        /// does not refire because the value is unchanged.
        /// </summary>
        public static void FocusElementChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UIElement element = e.NewValue as UIElement ;
            if (element != null)
            {
                Keyboard.Focus(element);
                // For a TextBox the whole text is also selected, so the next keystroke replaces
                // it.
                if (element is TextBox)
                    (element as TextBox).SelectAll();
            }
        }

        // 自动焦点属性（DependencyProperty）
        public static readonly DependencyProperty AutoFocusByMouseOverProperty =
            DependencyProperty.RegisterAttached("AutoFocusByMouseOver", typeof(bool), typeof(ExtensionControlProperty),
                new PropertyMetadata(false, new PropertyChangedCallback(AutoFocusByMouseOverChangedCallback)));


        // 自动焦点属性（GetSet）
        public static bool GetAutoFocusByMouseOver(DependencyObject d) => (bool)d.GetValue(AutoFocusByMouseOverProperty);
        public static void SetAutoFocusByMouseOver(DependencyObject d, bool auto) => d.SetValue(AutoFocusByMouseOverProperty, auto);
        /// <summary>
        /// Only TextBox hosts are handled. True attaches the static box_MouseEnter and false
        /// detaches that same delegate, and because the callback fires only on a real change,
        /// handlers never stack on one box.
        /// </summary>
        public static void AutoFocusByMouseOverChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TextBox box = d as TextBox;
            if (box == null) return;
            if ((bool)e.NewValue)
            {
                box.MouseEnter += box_MouseEnter;
                return;
            }
            box.MouseEnter -= box_MouseEnter;
        }
        /// <summary>
        /// One static handler serves every TextBox with the flag on, finding the box through
        /// sender; merely hovering takes keyboard focus from whatever held it and selects all the
        /// text.
        /// </summary>
        static void box_MouseEnter(object sender, MouseEventArgs e)
        {
            TextBox box = sender as TextBox;
            if (box == null)
                return;
            Keyboard.Focus(box);
            box.SelectAll();
        }

        // 显示条目总数属性（DependencyProperty）
        public static readonly DependencyProperty IsShowItemsCountProperty = 
            DependencyProperty.RegisterAttached("IsShowItemsCount", typeof(bool),typeof(ExtensionControlProperty), 
            new PropertyMetadata(default(bool)));

        // 显示条目总数属性（GetSet）
        public static bool GetIsShowItemsCount(DependencyObject d) => (bool)d.GetValue(IsShowItemsCountProperty);
        /// <summary>
        /// IsShowItemsCount is a bare flag, false by default, with no callback.
        /// </summary>
        public static void SetIsShowItemsCount(DependencyObject d, bool opacity) => d.SetValue(IsShowItemsCountProperty, opacity);


        // 右下角定制条目总数内容属性（DependencyProperty）
        public static readonly DependencyProperty RunningContentProperty =
            DependencyProperty.RegisterAttached("RunningContent", typeof(object), typeof(ExtensionControlProperty),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits, OnRunningContentChangedCallback));
        // 右下角定制条目总数内容属性（GetSet）
        public static object GetRunningContent(this DependencyObject obj) => obj.GetValue(RunningContentProperty);
        /// <summary>
        /// RunningContent is registered with Inherits, so a value set on a container is returned by
        /// GetRunningContent for every descendant that sets none of its own; the pair are extension
        /// methods, so obj.SetRunningContent(value) also works.
        /// </summary>
        public static void SetRunningContent(this DependencyObject obj, object value) => obj.SetValue(RunningContentProperty, value);
        private static void OnRunningContentChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d != null && e.NewValue !=null)
            {
                var newValue = e.NewValue;
            }
        }

    }

}
