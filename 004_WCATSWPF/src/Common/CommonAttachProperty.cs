/*
 * Attached properties that let XAML add behaviour to WPF elements. They resize a T0TS trade
 * window, show or collapse a DataGrid's first column, copy picked text to the clipboard on Alt
 * plus double-click, and keep a tooltip open while the mouse stays over its target. They also
 * carry inheritable corner radius, brush, image URI and style values for templates. Most change
 * callbacks detach a handler before attaching it again, so setting a value repeatedly never stacks
 * subscriptions. LangChangedModel, stored on a window through LangChanged, subscribes to the
 * messenger's language token and refreshes the window's bindings when the language changes.
 */
using Google.FlatBuffers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using WCATSWPF.Common.Mvvm;
using WCATSWPF.ViewModel.Trade.T0TS;
using ToolTip = System.Windows.Controls.ToolTip;

namespace WCATSWPF.Common
{
    public static class CommonAttachProperty
    {
        /// <summary>
        /// Only has an effect on a T0TSTradeWindow; on other elements the value is stored and the
        /// callback does nothing.
        /// </summary>
        public static readonly DependencyProperty SetHeightByMarketQuotationsProperty = DependencyProperty.RegisterAttached(
            "SetHeightByMarketQuotations",
            typeof(bool),
            typeof(CommonAttachProperty),
            new PropertyMetadata(OnSetHeightByMarketQuotationsChangedCallback));
        public static bool GetSetHeightByMarketQuotations(DependencyObject obj)
        {
            return (bool)obj.GetValue(SetHeightByMarketQuotationsProperty);
        }

        public static void SetSetHeightByMarketQuotations(DependencyObject obj, bool value)
        {
            obj.SetValue(SetHeightByMarketQuotationsProperty, value);
        }
        private static void OnSetHeightByMarketQuotationsChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The pattern also filters out a null or non-bool new value, so clearing the property
            // leaves the height as it is.
            if (d is T0TSTradeWindow t && e.NewValue is bool isOpen)
            {
                SetHeightByMarketQuotations(t, isOpen);
            }
        }

        /// <summary>
        /// Static, so it is captured once for the process and shared by every window that uses this
        /// property.
        /// </summary>
        private static double? OriginHeight { set; get; }
        /// <summary>
        /// True restores the remembered full height; false shrinks the window so it ends where the
        /// buy/sell grid begins.
        /// </summary>
        public static void SetHeightByMarketQuotations(WCATSWPF.ViewModel.Trade.T0TS.T0TSTradeWindow obj, bool v)
        {
            if (OriginHeight == null)
            {
                // The first call records the window's height, but never less than 606, e.g. a
                // 500-high window records 606 and a 700-high one records 700.
                OriginHeight = Math.Max(obj.Height, 606);
            }
            if (v)
            {
                obj.Height = OriginHeight.Value;
            }
            else
            {
                // Fallback height when the window has no buy/sell grid.
                var value = 192;
                if (obj.BuySellGrid != null)
                {
                    // The grid's top-left corner in window coordinates becomes the new height,
                    // e.g. Y = 250.7 gives 250 after the int cast, so everything from the grid
                    // down is cut off.
                    var p = obj.BuySellGrid.TranslatePoint(new Point(), obj);
                    value = (int)p.Y;
                }
                obj.Height = value;
            }
        }

        /// <summary>
        /// Typed as object so XAML can bind any value; Get turns it into a visibility for column 0
        /// of a DataGrid.
        /// </summary>
        public static readonly DependencyProperty HideFirstSelectColumnProperty = DependencyProperty.RegisterAttached(
            "HideFirstSelectColumn",
            typeof(object),
            typeof(CommonAttachProperty),
            new PropertyMetadata(null, OnHideFirstSelectColumnChangedCallback));
        public static object GetHideFirstSelectColumn(DependencyObject obj)
        {
            return obj.GetValue(HideFirstSelectColumnProperty);
        }

        public static void SetHideFirstSelectColumn(DependencyObject obj, object value)
        {
            obj.SetValue(HideFirstSelectColumnProperty, value);
        }
        private static void OnHideFirstSelectColumnChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is DataGrid t)
            {
                try
                {
                    // Columns of a grid that has not loaded may not exist yet, so the update is
                    // deferred to Loaded.
                    if (t.IsLoaded)
                    {
                        Show(t, Get(e.NewValue));
                    }
                    else
                    {
                        // Removing before adding keeps a single Loaded subscription however often
                        // the value changes before loading.
                        t.Loaded -= Obj_Loaded;
                        t.Loaded += Obj_Loaded;
                    }
                }
                catch (Exception)
                {

                }
            }
        }
        /// <summary>
        /// Only a boxed true gives Visible; false, null, strings and any other value give
        /// Collapsed.
        /// </summary>
        private static Visibility Get(object obj)
        {
            if (!Equals(true, obj))
            {
                return Visibility.Collapsed;
            }
            return Visibility.Visible;
        }
        private static void Obj_Loaded(object sender, RoutedEventArgs e)
        {
            if (sender is DataGrid obj)
            {
                // One-shot handler: it detaches itself and reads the property's value at load
                // time, not the value that scheduled it.
                obj.Loaded -= Obj_Loaded;
                try
                {
                    Show(obj, Get(GetHideFirstSelectColumn(obj)));
                }
                catch (Exception)
                {

                }
            }
        }
        private static void Show(DataGrid obj, Visibility v)
        {
            obj.Columns[0].Visibility = v;
        }

        /// <summary>
        /// Plain inheritable-free bool flag with no callback; the extension accessors make it
        /// usable from code as obj.GetIsChecked().
        /// </summary>
        public static readonly DependencyProperty IsCheckedProperty = DependencyProperty.RegisterAttached(
            "IsChecked",
            typeof(bool),
            typeof(CommonAttachProperty),
            new PropertyMetadata(false));

        public static bool GetIsChecked(this DependencyObject obj)
        {
            return (bool)obj.GetValue(IsCheckedProperty);
        }

        public static void SetIsChecked(this DependencyObject obj, bool value)
        {
            obj.SetValue(IsCheckedProperty, value);
        }

        public static readonly DependencyProperty ScreenWordPickingProperty = DependencyProperty.RegisterAttached(
            "ScreenWordPicking",
            typeof(bool),
            typeof(CommonAttachProperty),
            new PropertyMetadata(false, OnScreenWordPickingChangedCallback));
        public static bool GetScreenWordPicking(UIElement obj)
        {
            return (bool)obj.GetValue(ScreenWordPickingProperty);
        }

        public static void SetScreenWordPicking(this UIElement obj, bool value)
        {
            obj.SetValue(ScreenWordPickingProperty, value);
        }
        /// <summary>
        /// The handler is always removed first and re-added only for true, so false or null
        /// disables picking and repeated true values keep one subscription.
        /// </summary>
        private static void OnScreenWordPickingChangedCallback(object d, DependencyPropertyChangedEventArgs e)
        {
            if (d is UIElement obj)
            {
                obj.PreviewMouseLeftButtonDown -= Obj_Preview; ;
                if (Equals(true, e.NewValue))
                {
                    obj.PreviewMouseLeftButtonDown += Obj_Preview;
                }
            }
        }

        private static void Obj_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            try
            {
                var key = e.Key == System.Windows.Input.Key.System ? e.SystemKey : e.Key;
                if (key == System.Windows.Input.Key.F1)
                {
                    if (OnCopy(sender, true))
                    {
                        e.Handled = true;
                    }
                }
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Copies only on a double-click with Alt held; any exception from picking or the clipboard
        /// is swallowed.
        /// </summary>
        private static void Obj_Preview(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (e.ClickCount == 2 && Keyboard.Modifiers.HasFlag(ModifierKeys.Alt))
                {
                    OnCopy(sender);
                }
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// When isUseDataContext is true, the text from Helpers.PickDataContext is tried first; if
        /// that is empty, or the flag is false, the words from Helpers.PickWord are joined one per
        /// line. Returns true only when something was copied.
        /// </summary>
        private static bool OnCopy(object sender, bool isUseDataContext = false)
        {
            if (sender is not UIElement obj)
            {
                return false;
            }
            if (isUseDataContext)
            {
                var text = Helpers.PickDataContext(obj);
                if (!string.IsNullOrEmpty(text))
                {
                    SetClipboardAndShowMsgBox(obj, text);
                    return true;
                }
            }
            var words = Helpers.PickWord(obj);
            if (words.Count > 0)
            {
                var txt = string.Join(Environment.NewLine, words);
                SetClipboardAndShowMsgBox(obj, txt);
                return true;
            }
            return false;
        }
        private static void SetClipboardAndShowMsgBox(UIElement elem, string text)
        {
            // Places the text on the clipboard through the Windows Forms API, then shows it in a
            // message box that closes on a timeout, owned by the element's window.
            System.Windows.Forms.Clipboard.SetDataObject(text);
            MessageBoxUtils.WPFMessageBox.ShowTimeout(Window.GetWindow(elem), text, ResourcesHelper.GetResource("Res_CopySucceeded"));
        }

        /// <summary>
        /// Inherits flag: a value set on a container flows to every descendant that does not set
        /// its own, and the default radius is 3.
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.RegisterAttached("CornerRadius",
            typeof(CornerRadius),
            typeof(CommonAttachProperty),
            new FrameworkPropertyMetadata(new CornerRadius(3), FrameworkPropertyMetadataOptions.Inherits));
        public static CornerRadius GetCornerRadius(DependencyObject obj)
        {
            return (CornerRadius)obj.GetValue(CornerRadiusProperty);
        }

        public static void SetCornerRadius(DependencyObject obj, CornerRadius value)
        {
            obj.SetValue(CornerRadiusProperty, value);
        }

        /// <summary>
        /// Brushes and URIs below default to null and are inherited down the tree in the same way,
        /// so templates can read the normal, mouse-over and pressed values set on an ancestor.
        /// </summary>
        public static readonly DependencyProperty NormalBrushProperty = DependencyProperty.RegisterAttached("NormalBrush",
            typeof(Brush),
            typeof(CommonAttachProperty),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits));
        public static Brush GetNormalBrush(DependencyObject obj)
        {
            return (Brush)obj.GetValue(NormalBrushProperty);
        }

        public static void SetNormalBrush(DependencyObject obj, Brush value)
        {
            obj.SetValue(NormalBrushProperty, value);
        }

        public static readonly DependencyProperty MouseOverBrushProperty = DependencyProperty.RegisterAttached("MouseOverBrush",
            typeof(Brush),
            typeof(CommonAttachProperty),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits));
        public static Brush GetMouseOverBrush(DependencyObject obj)
        {
            return (Brush)obj.GetValue(MouseOverBrushProperty);
        }

        public static void SetMouseOverBrush(DependencyObject obj, Brush value)
        {
            obj.SetValue(MouseOverBrushProperty, value);
        }

        public static readonly DependencyProperty PressedBrushProperty = DependencyProperty.RegisterAttached("PressedBrush",
            typeof(Brush),
            typeof(CommonAttachProperty),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits));
        public static Brush GetPressedBrush(DependencyObject obj)
        {
            return (Brush)obj.GetValue(PressedBrushProperty);
        }

        public static void SetPressedBrush(DependencyObject obj, Brush value)
        {
            obj.SetValue(PressedBrushProperty, value);
        }

        #region 设置：图片地址 属性

        public static readonly DependencyProperty NormalUriProperty = DependencyProperty.RegisterAttached("NormalUri",
            typeof(Uri),
            typeof(CommonAttachProperty),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits));
        public static Uri GetNormalUri(DependencyObject obj)
        {
            return (Uri)obj.GetValue(NormalUriProperty);
        }

        public static void SetNormalUri(DependencyObject obj, Uri value)
        {
            obj.SetValue(NormalUriProperty, value);
        }

        public static readonly DependencyProperty MouseOverUriProperty = DependencyProperty.RegisterAttached("MouseOverUri",
            typeof(Uri),
            typeof(CommonAttachProperty),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits));
        public static Uri GetMouseOverUri(DependencyObject obj)
        {
            return (Uri)obj.GetValue(MouseOverUriProperty);
        }

        public static void SetMouseOverUri(DependencyObject obj, Uri value)
        {
            obj.SetValue(MouseOverUriProperty, value);
        }

        public static readonly DependencyProperty PressedUriProperty = DependencyProperty.RegisterAttached("PressedUri",
            typeof(Uri),
            typeof(CommonAttachProperty),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits));
        public static Uri GetPressedUri(DependencyObject obj)
        {
            return (Uri)obj.GetValue(PressedUriProperty);
        }

        public static void SetPressedUri(DependencyObject obj, Uri value)
        {
            obj.SetValue(PressedUriProperty, value);
        }

        /// <summary>
        /// Inherited style that templates can apply to an image element.
        /// </summary>
        public static readonly DependencyProperty ImageStyleProperty = DependencyProperty.RegisterAttached("ImageStyle",
            typeof(Style),
            typeof(CommonAttachProperty),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits));
        public static Style GetImageStyle(DependencyObject obj)
        {
            return (Style)obj.GetValue(ImageStyleProperty);
        }

        public static void SetImageStyle(DependencyObject obj, Style value)
        {
            obj.SetValue(ImageStyleProperty, value);
        }

        #endregion

        /// <summary>
        /// Lets a tooltip stay open while the mouse is over its target; double-clicking the tooltip
        /// closes it.
        /// </summary>
        public static readonly DependencyProperty IsOpenForeverProperty = DependencyProperty.RegisterAttached(
            "IsOpenForever",
            typeof(bool),
            typeof(CommonAttachProperty),
            new PropertyMetadata(false, OnIsOpenForeverChangedCallback));
        public static bool GetIsOpenForever(ToolTip obj)
        {
            return (bool)obj.GetValue(IsOpenForeverProperty);
        }

        public static void SetIsOpenForever(ToolTip obj, bool value)
        {
            obj.SetValue(IsOpenForeverProperty, value);
        }
        private static void OnIsOpenForeverChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is not ToolTip tip)
            {
                return;
            }
            // A non-bool value leaves the current handlers in place; a bool first removes both
            // handlers, and true adds them back once.
            if (e.NewValue is bool isOpen)
            {
                tip.PreviewMouseDoubleClick -= Obj_MouseDoubleClick;
                tip.Closed -= Obj_Closed;
                if (isOpen)
                {
                    tip.PreviewMouseDoubleClick += Obj_MouseDoubleClick;
                    tip.Closed += Obj_Closed;
                }
            }
        }
        private static void Obj_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (sender is not ToolTip tip)
            {
                return;
            }
            // Setting IsOpen to false raises Closed, which runs Obj_Closed below.
            tip.IsOpen = false;
        }
        private static void Obj_Closed(object sender, RoutedEventArgs e)
        {
            if (sender is not ToolTip tip)
            {
                return;
            }
            try
            {
                // A null PlacementTarget throws here; the catch swallows it and the tooltip stays
                // closed.
                if (tip.PlacementTarget.IsMouseOver)
                {
                    // The reopen is queued on the current thread's dispatcher at Send priority
                    // instead of done inline, so it runs after the closing in progress has
                    // finished.
                    System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Send, () =>
                    {
                        tip.IsOpen = true;
                    });
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Holds the LangChangedModel for a window; the model clears this value itself when the
        /// window closes.
        /// </summary>
        public static readonly DependencyProperty LangChangedProperty = DependencyProperty.RegisterAttached("LangChanged",
            typeof(LangChangedModel),
            typeof(CommonAttachProperty),
            new PropertyMetadata(null));
        public static LangChangedModel GetLangChanged(this Window obj)
        {
            return (LangChangedModel)obj.GetValue(LangChangedProperty);
        }

        public static void SetLangChanged(this Window obj, LangChangedModel value)
        {
            obj.SetValue(LangChangedProperty, value);
        }
    }
    /// <summary>
    /// Keeps one window's bindings in step with the current language: it registers with the
    /// messenger on construction and unregisters when the window closes.
    /// </summary>
    public class LangChangedModel
    {
        private Window window;
        public LangChangedModel(Window window)
        {
            this.window = window;
            // Registration happens in the constructor, so creating the model is enough to start
            // listening.
            this.Reg();
        }
        private void Window_Closed(object sender, EventArgs e)
        {
            window.Closed -= Window_Closed;
            this.UnReg();
            // Clearing the attached value releases the window's reference to this model after both
            // subscriptions are gone.
            window.SetLangChanged(null);
        }
        private void Reg()
        {
            // Unregistering first means a second Reg call leaves a single Closed handler and a
            // single messenger registration.
            UnReg();
            window.Closed += Window_Closed;
            // The window is the recipient and LocalizationHelper.Token the token, so UnReg must
            // pass the same pair to remove this registration.
            Mvvm.Messenger.Default.Register<LocalizationHelper>(window, LocalizationHelper.Token, LangChanged);
        }
        private void UnReg()
        {
            window.Closed -= Window_Closed;
            Mvvm.Messenger.Default.Unregister<LocalizationHelper>(window, LocalizationHelper.Token, LangChanged);
        }
        private void LangChanged(LocalizationHelper item)
        {
            // Records whether the message arrived on the window's UI thread before the work is
            // marshalled there.
            var sw = window.Dispatcher.CheckAccess();
            window.TryBeginInvoke(() =>
        {
            var s = System.Diagnostics.Stopwatch.StartNew();
            s.Restart();
            try
            {
                // Only when the message came from another thread is the culture applied again, on
                // the UI thread, before bindings are refreshed.
                if (!sw)
                {
                    LocalizationHelper.Singleton.SetCultureInfo();
                }
                // Walks the descendants returned by GetChildrenEx; the try surrounds the whole
                // loop, so one exception ends the walk for the remaining elements.
                foreach (var item in window.GetChildrenEx<DependencyObject>())
                {
                    BindingExpression bind = null;
                    if (item is Visifire.Charts.Chart chart)
                    {
                        // Charts are re-rendered, and their Content binding, if any, is refreshed
                        // below as well.
                        chart.InvokeRender();
                    }
                    // Checks run in a fixed order and the first binding found wins, so a
                    // HeaderedContentControl with a bound Content does not get its Header
                    // refreshed.
                    if (bind == null && item is ContentControl)
                    {
                        bind = BindingOperations.GetBindingExpression(item, ContentControl.ContentProperty);
                    }
                    if (bind == null && item is TextBox)
                    {
                        bind = BindingOperations.GetBindingExpression(item, TextBox.TextProperty);
                    }
                    if (bind == null && item is TextBlock textBlock)
                    {
                        bind = BindingOperations.GetBindingExpression(item, TextBlock.TextProperty);
                        if (bind == null)
                        {
                            // A TextBlock whose Text is not bound may hold runs with their own
                            // bindings, so its inlines are searched instead.
                            UpdateInlines(textBlock.Inlines.ToList());
                        }
                    }
                    if (bind == null && item is HeaderedContentControl)
                    {
                        bind = BindingOperations.GetBindingExpression(item, HeaderedContentControl.HeaderProperty);
                    }
                    if (bind == null && item is DataGridColumn)
                    {
                        bind = BindingOperations.GetBindingExpression(item, DataGridColumn.HeaderProperty);
                    }
                    if (bind != null)
                    {
                        // UpdateTarget reads the source again, so converters and localized
                        // resources give the new language's text.
                        bind.UpdateTarget();
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                s.Stop();
                // Elapsed time of the refresh is written to the console, even when the walk
                // stopped on an exception.
                Console.WriteLine($"start:{s.Elapsed}");
            }
        });
        }
        /// <summary>
        /// Recurses into nested spans and refreshes each Run's Text binding; other inline types are
        /// skipped. The collections are copied with ToList before iterating.
        /// </summary>
        private static void UpdateInlines(IList<Inline> inlines)
        {
            if (inlines != null)
            {
                foreach (var item in inlines)
                {
                    if (item is Span span)
                    {
                        UpdateInlines(span.Inlines.ToList());
                    }
                    else if (item is Hyperlink link)
                    {
                        UpdateInlines(link.Inlines.ToList());
                    }
                    else if (item is Run run)
                    {
                        var bind = BindingOperations.GetBindingExpression(run, Run.TextProperty);
                        bind?.UpdateTarget();
                    }
                }
            }
        }
    }
}
