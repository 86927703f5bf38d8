/*
 * Declares attached properties that describe a window's chrome: three flags for whether the
 * minimise, maximise and close buttons exist, each defaulting to true, and a title bar brush
 * defaulting to Transparent. None registers a change callback, so a value takes effect only
 * through whatever reads or binds to it.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;
using DordeRo; 

namespace DordeRo  // 顶层命名空间 WCATSThemes
{
    /*------------------------- *******************************  --------------------*/
    /// <summary>  Window窗体扩展属性  </summary>
    public static class ExtensionWindowProperty
    {      
        #region 属性

        // 是否包含最小化按钮（DependencyProperty）
        public static readonly DependencyProperty HasMinimalBtnProperty =
            DependencyProperty.RegisterAttached("HasMinimalBtn", typeof(bool), typeof(ExtensionWindowProperty), new
                PropertyMetadata(true));

        // 是否包含最小化按钮（GetSet）
        public static bool GetHasMinimalBtn(DependencyObject d) => (bool)d.GetValue(HasMinimalBtnProperty);
        /// <summary>
        /// Default true means a window that never sets HasMinimalBtn still reads the button as
        /// present; only an explicit false turns it off.
        /// </summary>
        public static void SetHasMinimalBtn(DependencyObject d, bool has) => d.SetValue(HasMinimalBtnProperty, has);

        // 是否包含最大化按钮（DependencyProperty）
        public static readonly DependencyProperty HasMaximalBtnProperty =
            DependencyProperty.RegisterAttached("HasMaximalBtn", typeof(bool), typeof(ExtensionWindowProperty), new
                PropertyMetadata(true));

        // 是否包含最大化按钮（GetSet）
        public static bool GetHasMaximalBtn(DependencyObject d) => (bool)d.GetValue(HasMaximalBtnProperty);
        /// <summary>
        /// HasMaximalBtn is independent of HasMinimalBtn, so either button can be hidden while the
        /// other stays.
        /// </summary>
        public static void SetHasMaximalBtn(DependencyObject d, bool has) => d.SetValue(HasMaximalBtnProperty, has);

        // 是否包含关闭按钮（DependencyProperty）
        public static readonly DependencyProperty HasCloseBtnProperty =
            DependencyProperty.RegisterAttached("HasCloseBtn", typeof(bool), typeof(ExtensionWindowProperty), new
                PropertyMetadata(true));

        // 是否包含关闭按钮（GetSet）
        public static bool GeHasCloseBtn(DependencyObject d) => (bool)d.GetValue(HasCloseBtnProperty);
        /// <summary>
        /// Unlike the other setters here, SetHasCloseBtn is an extension method, so
        /// window.SetHasCloseBtn(false) works; the value is read back through GeHasCloseBtn.
        /// </summary>
        public static void SetHasCloseBtn(this DependencyObject d, bool has) => d.SetValue(HasCloseBtnProperty, has);

        // 标题栏背景属性（DependencyProperty）
        public static readonly DependencyProperty TitleBarBackgroundProperty =
            DependencyProperty.RegisterAttached("TitleBarBackground", typeof(Brush), typeof(ExtensionWindowProperty), 
            new PropertyMetadata(new BrushConverter().ConvertFromString("Transparent")));

        // 标题栏背景属性（GetSet）
        public static Brush GetTitleBarBackground(DependencyObject d) => (Brush)d.GetValue(TitleBarBackgroundProperty);
        /// <summary>
        /// The Transparent brush is parsed once at registration and shared by every window that
        /// sets no title bar background of its own.
        /// </summary>
        public static void SetTitleBarBackground(DependencyObject d, Brush brush) => d.SetValue(TitleBarBackgroundProperty, brush);

        #endregion
    }
}
