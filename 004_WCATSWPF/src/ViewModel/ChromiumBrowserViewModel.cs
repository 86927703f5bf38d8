/*
 * Wraps a CefSharp WinForms browser so it can be shown as a closeable WPF view. The constructor
 * creates the browser for the given URL and attaches keyboard and download handlers. It then hosts
 * the browser in a WindowsFormsHost, which the view binds to. Back, forward and reload commands
 * call the browser directly and report any exception in a message box. Loading-state events
 * refresh the navigation flags, and title events update DisplayName on the dispatcher that created
 * the view model.
 */
using CefSharp;
using CefSharp.WinForms;
using MessageBoxUtils;
using System;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Trade;
using WCATSWPF.ViewModel.Trade.EQD;

namespace WCATSWPF.ViewModel
{
    public class ChromiumBrowserViewModel : CloseableViewModel
    {
        private bool _CanGoBack;
        private bool _CanGoForward;
        private ChromiumWebBrowser _Browser;

        private System.Windows.Input.ICommand _BackCommand;
        private System.Windows.Input.ICommand _ForwardCommand;
        private System.Windows.Input.ICommand _ReloadCommand;
        public Action<bool, CefSharp.DownloadItem> DownloadCallBackEvent;

        public bool CanGoBack
        {
            get => _CanGoBack;
            set
            {
                if (_CanGoBack != value)
                {
                    _CanGoBack = value;
                    OnPropertyChanged(nameof(CanGoBack));
                }
            }
        }
        public bool CanGoForward
        {
            get => _CanGoForward;
            set
            {
                if (_CanGoForward != value)
                {
                    _CanGoForward = value;
                    OnPropertyChanged(nameof(CanGoForward));
                }
            }
        }

        public ChromiumWebBrowser Browser
        {
            get => _Browser;
            set
            {
                if (_Browser != value)
                {
                    _Browser = value;
                    OnPropertyChanged(nameof(Browser));
                }
            }
        }

        public System.Windows.Input.ICommand BackCommand
        {
            get
            {
                if (_BackCommand == null)
                {
                    // An exception thrown by the browser is caught and shown to the user rather
                    // than propagating out of the command.
                    _BackCommand = new RelayCommand((param) => {
                        try
                        {
                            Browser.Back();
                        }
                        catch (Exception ex)
                        {
                            WPFMessageBox.Show(ex.Message, original: true);
                        }
                    });
                }
                return _BackCommand;
            }
        }


        public System.Windows.Input.ICommand ForwardCommand
        {
            get
            {
                if (_ForwardCommand == null)
                {
                    _ForwardCommand = new RelayCommand((param) => {
                        try
                        {
                            Browser.Forward();
                        }
                        catch (Exception ex)
                        {
                            WPFMessageBox.Show(ex.Message, original: true);
                        }
                    });
                }
                return _ForwardCommand;
            }
        }

        public System.Windows.Input.ICommand ReloadCommand
        {
            get
            {
                if (_ReloadCommand == null)
                {
                    _ReloadCommand = new RelayCommand((param) => {
                        try
                        {
                            Browser.Reload();
                        }
                        catch (Exception ex)
                        {
                            WPFMessageBox.Show(ex.Message, original: true);
                        }   
                    }); 
                }
                return _ReloadCommand;
            }
        }

        /// <summary>
        /// Holds the dispatcher of the thread that ran the constructor, so that browser title
        /// events can be marshalled back to it.
        /// </summary>
        private System.Windows.Threading.Dispatcher Dispatcher { get; set; }
        /// <summary>
        /// Created at construction and given the browser as its child; the view displays this host
        /// rather than the browser itself.
        /// </summary>
        public System.Windows.Forms.Integration.WindowsFormsHost WFH { get; private set; } = new System.Windows.Forms.Integration.WindowsFormsHost();

        public ChromiumBrowserViewModel(string url = "", string title = "")
        {
            DisplayName = title;
            // ChromiumWebBrowser starts navigating to this URL; an empty string is passed through
            // unchanged.
            Browser = new ChromiumWebBrowser(url);
            Browser.KeyboardHandler = new CEFKeyBoardHander();            
            Browser.DownloadHandler = new CustomDownloadHandler(); 
            Browser.LoadingStateChanged += Browser_LoadingStateChanged;
            Dispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
            Browser.TitleChanged += (sender, arg) => {
                // BeginInvoke queues the update without blocking the browser's event thread; the
                // extra notification makes bindings refresh DisplayName even if the base setter
                // does not raise one.
                Dispatcher.BeginInvoke(new Action(() => { DisplayName = arg.Title; OnPropertyChanged(nameof(DisplayName)); }));
            };
            // Assigned after all handlers are attached, so no loading or title event is raised
            // before the view model is subscribed.
            WFH.Child = Browser;
        }

        /// <summary>
        /// Copies the browser's navigation flags into bindable properties; the setters notify only
        /// when a flag actually changes.
        /// </summary>
        private void Browser_LoadingStateChanged(object sender, LoadingStateChangedEventArgs e)
        {
            this.CanGoForward = Browser.CanGoForward;
            this.CanGoBack = Browser.CanGoBack;
        }

        /// <summary>
        /// Does nothing; loading is started by the URL passed to the constructor.
        /// </summary>
        protected override void OnLoad(object param)
        {
            
        }
    }
}
