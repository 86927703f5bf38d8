/*
 * Shows WPF message boxes through many public overloads, and every one of them ends in ShowCore.
 * ShowCore either hands the call to the system MessageBox or builds a Window. For that window it
 * picks a default result, sets the content and applies an application window style. The content is
 * a MessageBoxViewModel, or a read-only rich text view with clickable links when copying is
 * allowed. ShowCore then plays a sound, wires the focus, Enter, Closing and Closed handlers, shows
 * the window modally or not, and returns vm.Result. ShowTimeout adds a closing timer through the
 * onInit hook, which runs after every handler is attached and just before the window is shown.
 */
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Media;
using System.Text.RegularExpressions;
using System.Windows;
using System.Text.RegularExpressions.Generated;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace MessageBoxUtils
{
    // The options callers pass by name: isModel/isDialog (modal, like bDialog), silence (no sound),
    // isTopMostWindow/showTopmost, isRequestFocus, informational/showError (the icon), original/
    // isUseSystemMeesageBox (the system box), enumMessageButtons (the buttons). The others ask for
    // what the box already does or has no part for (its window always has a close button and takes
    // the theme's window style, it needs no owner handle, it has no clear button or check box, and
    // no time to close after is configured): they change nothing.
    public static partial class WPFMessageBox
    {
        public static MessageBoxResult Show(string messageBoxText, bool bDialog = true, bool isTopMostWindow = true, bool isRequestFocus = false,
            bool informational = false, bool original = false, bool isShowClose = true, bool ShowColse = true)
        {
            // The caption is empty and the button is OK, so ShowCore makes OK the default result;
            // the informational flag picks only between the Information icon and no icon.
            return ShowCore(null, messageBoxText, "", bDialog, icon: informational ? MessageBoxImage.Information : MessageBoxImage.None,
                topmost: isTopMostWindow, requestFocus: isRequestFocus, systemBox: original);
        }

        public static MessageBoxResult Show(string messageBoxText, string caption, bool bDialog = true, bool isDialog = true, bool silence = false,
            bool showTopmost = true, bool showError = false, bool original = false, bool isUseSystemMeesageBox = false,
            MessageBoxButton enumMessageButtons = MessageBoxButton.OK, bool isShowClose = true, bool AutoTheme = true, bool isClearButtonVisible = false)
        {
            // The box is modal only when both bDialog and isDialog are true; if either is false,
            // Show returns at once and the result is read before the user can answer.
            return ShowCore(null, messageBoxText, caption, bDialog && isDialog, button: enumMessageButtons, icon: showError ? MessageBoxImage.Error : MessageBoxImage.None,
                silence: silence, topmost: showTopmost, systemBox: original || isUseSystemMeesageBox);
        }

        public static MessageBoxResult Show(Window owner, string messageBoxText, bool bDialog = true)
        {
            // The box has an empty caption, an OK button and no icon, and its window starts
            // centred on the owner.
            return ShowCore(owner, messageBoxText, "", bDialog);
        }

        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button, bool bDialog = true , bool isCanCopy = false,
            bool isModel = true, bool silence = false, bool isUseSystemMeesageBox = false, bool isShowClose = true, bool ShowColse = true,
            bool isConfirm = true, bool showCheckCancel = true, bool isAutoCloseAfterConfigTime = false)
        {
            // With isCanCopy set, the copyable text view replaces the content and has only its own
            // confirm button, so the requested buttons are not shown.
            return ShowCore(null, messageBoxText, caption, bDialog && isModel, isCanCopy, button, silence: silence, systemBox: isUseSystemMeesageBox);
        }

        public static MessageBoxResult Show(Window owner, string messageBoxText, string caption, bool bDialog = true)
        {
            return ShowCore(owner, messageBoxText, caption, bDialog);
        }

        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon, bool bDialog = true, bool isCanCopy = false,
            bool isModel = true, bool showTopmost = true, bool AutoTheme = true, bool needswindowhwnd = true)
        {
            return ShowCore(null, messageBoxText, caption, bDialog && isModel, isCanCopy, button, icon, topmost: showTopmost);
        }

        public static MessageBoxResult Error(string messageBoxText, Window window = null, bool bDialog = true, bool isCanCopy = false)
        {
            // The caption comes from the "Res_Remind" resource, and the Error icon makes ShowCore
            // play the Hand system sound unless the box is silenced.
            return ShowCore(window, messageBoxText, ResourcesHelper.GetResource("Res_Remind", null), bDialog, isCanCopy, MessageBoxButton.OK, MessageBoxImage.Error);
        }

        /// <summary>The same, for callers that import the class with using static.</summary>
        public static void ShowError(Exception ex)
        {
            // The call binds to the extension overload below with its defaults: modal,
            // cancellations ignored, and the message only.
            ShowError(ex, null);
        }

        public static void ShowError(this Exception ex, Window window = null, bool bDialog = true, bool ignoreOperationCanceledException = true, bool showstacktrace = false)
        {
            // Cancellation exceptions, including subclasses of OperationCanceledException, return
            // without a box by default, so a cancelled operation shows nothing.
            if (ignoreOperationCanceledException && ex is OperationCanceledException)
                return;

            // Only the message is shown, unless the stack trace is asked for (ToString gives the
            // type, message, inner exceptions and stack trace).
            Error(showstacktrace ? ex.ToString() : ex.Message, window, bDialog);
        }

        public static MessageBoxResult Show(Window owner, string messageBoxText, string caption, MessageBoxButton button, bool bDialog = true, bool isCanCopy = false)
        {
            return ShowCore(owner, messageBoxText, caption, bDialog, isCanCopy, button);
        }

        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult, bool bDialog = true , bool isCanCopy = false,
            bool showTopmost = true)
        {
            // An explicit defaultResult decides which button gets focus on load and what Closing
            // passes to the view model; None lets ShowCore choose.
            return ShowCore(null, messageBoxText, caption, bDialog, isCanCopy, button, icon, defaultResult, topmost: showTopmost);
        }

		public static MessageBoxResult Show(Window owner, string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon, bool bDialog = true, bool isCanCopy = false)
		{
			return ShowCore(owner, messageBoxText, caption, bDialog, isCanCopy, button, icon);
		}

		public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon,
            MessageBoxResult defaultResult, MessageBoxOptions options, bool bDialog = true , bool isCanCopy = false)
        {
            // These options never reach the system box here, so DefaultDesktopOnly or
            // ServiceNotification always makes ShowCore throw NotImplementedException.
            return ShowCore(null, messageBoxText, caption, bDialog, isCanCopy, button, icon, defaultResult, options);
        }

        public static MessageBoxResult Show(Window owner, string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon,
            MessageBoxResult defaultResult, bool bDialog = true, bool isCanCopy = false)
        {
            return ShowCore(owner, messageBoxText, caption, bDialog, isCanCopy, button, icon, defaultResult);
        }

        public static MessageBoxResult Show(Window owner, string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon,
            MessageBoxResult defaultResult, MessageBoxOptions options, bool bDialog = true , bool isCanCopy = false)
        {
            return ShowCore(owner, messageBoxText, caption, bDialog, isCanCopy, button, icon, defaultResult, options);
        }

        // Without a time, the second the other copy notices wait.
        public static void ShowTimeout(Window owner, string messageBoxText, string caption,int milliseconds = 1000,bool bDialog = true, bool isCanCopy = false)
        {
            // The result is discarded, and the onInit hook gets the window after all ShowCore
            // handlers are attached but before it is shown.
            ShowCore(owner, messageBoxText, caption, bDialog, isCanCopy, onInit: w =>
            {
                //!!重要：清除值
                w.ClearValue(FrameworkElement.MaxWidthProperty);
                // Clearing both caps that ShowCore set lets SizeToContent grow the window past 660
                // by 640 for long text.
                w.ClearValue(FrameworkElement.MaxHeightProperty);

                // Both closures capture this variable; it stays null until Loaded, so a window
                // closed before loading has no timer to stop.
                DispatcherTimer _DispatcherTimer = null;

                w.Closed += (a, b) =>
                {
                    try
                    {
                        _DispatcherTimer?.Stop();
                    }
                    catch (Exception)
                    {
                    }
                };

                w.Loaded += delegate
                {
                    if (milliseconds > 0)
                    {
                        // This DispatcherTimer constructor starts the timer at once, and it ticks
                        // after the given time (1000 ms by default); zero or a negative time
                        // creates no timer, and the box stays open until the user closes it.
                        _DispatcherTimer = new DispatcherTimer(TimeSpan.FromMilliseconds(milliseconds), DispatcherPriority.Normal, (sender, args) =>
                        {
                            var timer = (DispatcherTimer)sender;
                            try
                            {
                                // Close goes through the Closing handler, which may cancel it; the
                                // timer is stopped in finally either way, so it fires only once.
                                w.Close();
                            }
                            catch (Exception)
                            {
                            }
                            finally
                            {
                                timer.Stop();
                            }
                        }, Dispatcher.CurrentDispatcher);
                    }
                };
            });
        }

        public static void ShowTimeout(Window owner, object CurrentContent, string Title, int ms)
        {
            // The content is shown as its ToString text, and null content passes on as null text.
            ShowTimeout(owner, CurrentContent?.ToString(), Title, ms);
        }

        public static void ShowTimeout(string messageBoxText, int milliseconds, bool bDialog = true, bool isCanCopy = false)
        {
            // The box has no owner, and its caption comes from the "Res_Remind" resource.
            ShowTimeout(null, messageBoxText, ResourcesHelper.GetResource("Res_Remind", null), milliseconds, bDialog, isCanCopy);
        }

        private static MessageBoxResult ShowCore(Window owner, object messageBoxText, string caption = "", bool bDialog = true, bool isCanCopy = false,
            MessageBoxButton button = MessageBoxButton.OK, MessageBoxImage icon = MessageBoxImage.None, MessageBoxResult defaultResult = MessageBoxResult.None,
            MessageBoxOptions options = MessageBoxOptions.None, Action<Window> onInit = null,
            bool silence = false, bool topmost = true, bool requestFocus = false, bool systemBox = false)
        {
            // The callers' "original"/"use the system message box": the plain Windows box, same
            // text, caption, buttons and icon.
            if (systemBox)
                return MessageBox.Show(messageBoxText?.ToString(), caption, button, icon, defaultResult, options);


            // These two options are only honoured by the system box; the WPF window throws for
            // them.
            if ((options & MessageBoxOptions.DefaultDesktopOnly) == MessageBoxOptions.DefaultDesktopOnly)
                throw new NotImplementedException();

            if ((options & MessageBoxOptions.ServiceNotification) == MessageBoxOptions.ServiceNotification)
                throw new NotImplementedException();

            // Modal boxes stay out of the taskbar. Every box stays on top of other windows unless
            // its caller asks otherwise.
            var window = new Window
            {
                Title = caption,
                ShowInTaskbar = !bDialog,
                Topmost = topmost,
                Owner = owner,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                SizeToContent = SizeToContent.WidthAndHeight,
                MaxWidth = 660,
                MaxHeight = 640
            };

            // An unset default follows the button set: OK and OKCancel get OK, and YesNo and
            // YesNoCancel get Yes.
            if (defaultResult == MessageBoxResult.None)
            {
                defaultResult = (button == MessageBoxButton.OK || button == MessageBoxButton.OKCancel) ? MessageBoxResult.OK : MessageBoxResult.Yes;
            }

            // The view model gets the window, and its Result is the value ShowCore returns.
            var vm = new MessageBoxViewModel(window, caption, messageBoxText, button, icon, defaultResult, options);

            if (!isCanCopy)
            {
                window.Content = vm;
            }
            else
            {
                // The copyable view replaces the content, but vm is still built and still takes
                // part in Closing and Closed.
                SetCanCopyContentStyle(window, messageBoxText.ToString());
            }

            // The application's "_DefaultWindow" style wins, and "_CustomWindow" is used only when
            // that key is absent.
            if(Application.Current.Resources.Contains("_DefaultWindow"))
            {
                window.Style = (Style)Application.Current.Resources["_DefaultWindow"];
            }
            else
            {
                window.Style = (Style)Application.Current.Resources["_CustomWindow"];
            }

            // The sound plays before the window is shown, whether or not the box is modal.
            if (!silence)
                PlayMessageBeep(icon);

            //默认焦点处理
            window.Loaded += (o, e) =>
            {
                // The keys cover every MessageBoxResult value (None, OK, Cancel, Yes and No), so
                // the lookup below cannot miss.
                var controlNames = new Dictionary<MessageBoxResult, string> { { MessageBoxResult.Yes, "_yesbtn" }, { MessageBoxResult.No, "_nobtn" }, { MessageBoxResult.OK, "_okbtn" }, { MessageBoxResult.Cancel, "_cancelbtn" }, { MessageBoxResult.None, "" }, };

                var controlName = controlNames[defaultResult];

                if (requestFocus)
                    window.Activate();

                if (!string.IsNullOrEmpty(controlName))
                {
                    // The search runs on Loaded because the template's named buttons exist in the
                    // visual tree only after the window has loaded.
                    var element = FindElement<FrameworkElement>(window, controlName);

                    if (element != null)
                    {
                        element.Focus();
                    }
                }
            };

            // A preview handler sees Enter before the focused button does, so Enter closes the box
            // through the Closing rule with the default result.
            window.PreviewKeyDown += (o, e) =>
            {
                if (e.Key == Key.Enter)
                {
                    //确认
                    window.Close();
                }
            };

            // Closed without a button (Enter, the close button): IMsgBox content is told of the default result first.
            window.Closing += (o, e) => e.Cancel = vm.Result == MessageBoxResult.None && !vm.Tell(defaultResult);

            window.Closed += (o, e) =>
            {
                // The close command runs only after the window has closed, including closes by the
                // timer or the copy view's button.
                vm.CloseCommand.Execute(null);
            };

            //提供给异步弹窗创建计时器
            onInit?.Invoke(window);

            // ShowDialog blocks until the window closes, and Show returns at once.
            if (bDialog)
                window.ShowDialog();//阻止，有返回结果
            else
                window.Show();//不阻止，无返回结果

            return vm.Result;
        }

        #region 辅助方法

        /// <summary>
        /// 获取子控件列表
        /// </summary>
        /// <param name="parent"></param>
        /// <returns></returns>
        static List<FrameworkElement> AllChildren(DependencyObject parent)
        {
            // A depth-first pre-order walk of the visual tree collects FrameworkElements at every
            // depth, still descending through children that are not FrameworkElements; the parent
            // itself is never included.
            List<FrameworkElement> _List = new List<FrameworkElement>();

            if (parent == null)
            {
                // A null parent gives an empty list, so FindElement then returns default.
                return _List;
            }

            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                var _Child = VisualTreeHelper.GetChild(parent, i);

                if (_Child is FrameworkElement)
                {
                    _List.Add(_Child as FrameworkElement);
                }

                _List.AddRange(AllChildren(_Child));
            }

            return _List;
        }

        /// <summary>
        /// find element
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="parentContainer">must not null</param>
        /// <param name="controlName"></param>
        /// <returns></returns>
        public static T FindElement<T>(DependencyObject parentContainer, string controlName)
        {
            // The first element in depth-first order whose Name matches wins; if that element is
            // not a T, Cast throws instead of skipping it.
            return AllChildren(parentContainer).OfType<FrameworkElement>().Where(x => x.Name.Equals(controlName)).Cast<T>().FirstOrDefault();
        }

		private static void PlayMessageBeep(MessageBoxImage icon)
        {
            // MessageBoxImage.Hand and Stop share Error's value, Exclamation shares Warning's and
            // Asterisk shares Information's, so each pair plays the same sound; None falls to
            // Beep.
            switch (icon)
            {
                case MessageBoxImage.Error:
                    SystemSounds.Hand.Play();
                    break;
                case MessageBoxImage.Warning:
                    SystemSounds.Exclamation.Play();
                    break;
                case MessageBoxImage.Question:
                    SystemSounds.Question.Play();
                    break;
                case MessageBoxImage.Information:
                    SystemSounds.Asterisk.Play();
                    break;
                default:
                    SystemSounds.Beep.Play();
                    break;
            }
        }

        #endregion

        #region 业务便捷
        /// <summary>
        /// Blocks until closed and returns true only for Yes. The message may be any object, e.g. a
        /// view model shown through its template (param.YesNo()).
        /// </summary>
        public static bool YesNo(this object msg) => ShowCore(null, msg, ResourcesHelper.GetResource("Res_Remind", null), button: MessageBoxButton.YesNo, icon: MessageBoxImage.Question, defaultResult: MessageBoxResult.Yes) == MessageBoxResult.Yes;

        /// <summary>
        /// Builds the copyable content: plain runs with hyperlinks at each URL, in a read-only dark
        /// RichTextBox above a confirm button; any exception falls back to a plain wrapping
        /// TextBox.
        /// </summary>
        public static void SetCanCopyContentStyle(Window window, string messageBoxText)
        {
            try
            {
                var urlBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF37A9FF"));
                var darkBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF1E212B"));
                var whiteBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFFFFFFF"));

                var matches = MatchUrl().Matches(messageBoxText);
                // The matched URL strings are kept in text order and placed by searching from the
                // end of the previous link.
                var link = matches.Cast<Match>().Select(m => m.Value).ToList();
                var paragraph = new Paragraph();

                int lastIndex = 0;

                foreach (var url in link)
                {
                    if (matches.Count > 0)
                    {
                        int urlIndex = messageBoxText.IndexOf(url, lastIndex);
                        if (urlIndex > lastIndex)
                        {
                            paragraph.Inlines.Add(new Run(messageBoxText.Substring(lastIndex, urlIndex - lastIndex)));
                        }

                        var hyperlink = new Hyperlink(new Run(url))
                        {
                            NavigateUri = new Uri(url)
                        };

                        hyperlink.RequestNavigate += (_, e) =>
                        {
                            // UseShellExecute opens the link with the system's default handler for
                            // its scheme.
                            Process.Start(new ProcessStartInfo(e.Uri.ToString()) { UseShellExecute = true });
                            e.Handled = true;
                        };

                        lastIndex = urlIndex + url.Length;

                        // Each link gets its own style that sets its foreground to the link blue.
                        Style style = new Style(typeof(Hyperlink));
                        style.Setters.Add(new Setter(Hyperlink.ForegroundProperty, urlBrush));
                        Trigger trigger = new Trigger
                        {
                            Property = Hyperlink.IsMouseOverProperty,
                            Value = true
                        };
                        trigger.Setters.Add(new Setter(Hyperlink.ForegroundProperty, urlBrush));

                        hyperlink.Style = style;
                        paragraph.Inlines.Add(hyperlink);
                        paragraph.Margin = new Thickness(0);
                        paragraph.LineHeight = double.NaN;
                    }
                }

                // The tail after the last link is added only when links exist; without them the
                // whole text becomes one plain run below.
                if (lastIndex < messageBoxText.Length)
                {
                    if (matches.Count > 0)
                    {
                        paragraph.Inlines.Add(new Run(messageBoxText.Substring(lastIndex)));
                    }
                }

                var richTextBox = new RichTextBox
                {
                    IsReadOnly = true,
                    Width = 560,
                    Height = 160,
                    IsDocumentEnabled = true,
                    Background = darkBrush,
                    Foreground = whiteBrush,
                    BorderThickness = new Thickness(0),
                    Padding = new Thickness(0),
                    VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
                    HorizontalScrollBarVisibility = ScrollBarVisibility.Auto
                };

                var template = new ControlTemplate(typeof(RichTextBox));

                FrameworkElementFactory borderFactory = new FrameworkElementFactory(typeof(Border));
                borderFactory.SetValue(Border.BackgroundProperty, Brushes.Transparent);
                borderFactory.SetValue(Border.BorderThicknessProperty, new Thickness(0));

                FrameworkElementFactory scrollViewerFactory = new FrameworkElementFactory(typeof(ScrollViewer));
                scrollViewerFactory.SetValue(FrameworkElement.NameProperty, "PART_ContentHost");
                scrollViewerFactory.SetValue(Control.PaddingProperty, new Thickness(0));
                borderFactory.AppendChild(scrollViewerFactory);

                // With links, the built paragraph replaces the document's default content; without
                // them, a single run holds the whole text.
                if (matches.Count > 0)
                {
                    richTextBox.Document.Blocks.Clear();
                    richTextBox.Document.Blocks.Add(paragraph);
                }
                else
                {
                    richTextBox.Document.Blocks.Clear();
                    richTextBox.Document.Blocks.Add(new Paragraph(new Run(messageBoxText)));
                }

                // The button text comes from the "Res_Confirm" resource, and clicking it closes
                // the window, so Closing hands the default result to the view model.
                var okButton = new Button
                {
                    Content = ResourcesHelper.GetResource("Res_Confirm", null),
                    Width = 64,
                    HorizontalAlignment = HorizontalAlignment.Right,
                    Height = 28,
                    Margin = new Thickness(0, 10, 0, 0)
                }.Also(b =>
                {
                    b.Click += (_, __) => { window.Close(); };
                });

                // This panel replaces any content set before, so the view model is not displayed
                // in copy mode.
                window.Content = new StackPanel
                {
                    Children = { richTextBox, okButton }
                };
            }
            catch (Exception)
            {
                // The fallback keeps the text selectable for copying but has no links and no
                // confirm button.
                window.Content = new TextBox
                {
                    Text = messageBoxText,
                    IsReadOnly = true,
                    TextWrapping = TextWrapping.Wrap
                };
            }
        }
        /// <summary>
        /// Runs the action on the value and returns the same value, so setup can be chained inside
        /// an initializer expression.
        /// </summary>
        private static T Also<T>(this T it, Action<T> action)
        {
            action(it);
            return it;
        }


        [GeneratedRegex("https?://[A-Za-z0-9\\-._~:/?#[\\]@!$&'()*+,;=%]+")]
        private static partial Regex MatchUrl();

        #endregion
    }
}
