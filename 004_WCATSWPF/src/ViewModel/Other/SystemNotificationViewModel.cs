/*
 * Holds the view models for announcements and client messages. CATSNotificationItem describes one
 * announcement and flags it critical from its Level text. CATSNotificationManager is a shared,
 * lock-guarded instance holding AlertItems and SelectedItem, and it presents itself as the content
 * of one owned dialog. That dialog closes through the RequestClose event the manager inherits, and
 * its Closing handler clears the window reference so a later ShowAlertItems can open it again.
 * ClientAlertItem is a message-centre entry whose properties raise change notifications only when
 * a value differs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using WCATSWPF.Common;
using WCATSWPF.DataModel;
using System.Windows;
using System.Runtime.CompilerServices;
using System.Windows.Threading;
using System.Windows.Controls;
using WCATSWPF.Helper;
using CATSBizManager_CSharp;

namespace WCATSWPF.ViewModel.Other
{
    public class CATSNotificationItem : BindableBase
    {

        /// <summary>
        /// These are plain auto-properties with no change notification, so values are expected to
        /// be set before the item is bound.
        /// </summary>
        public string Title { get; set; }
        
        public string Content { get; set; }

        public string Level { get; set; }

        public string Type { get; set; }

        public string Node { get; set; }

        public bool IsCritical
        {
            get
            {
                // Level is converted with ToInt, passing -1 as the second argument. A converted
                // value of 100 or more marks the item critical, so "150" is critical and "99" is
                // not.
                return Level.ToInt(-1) >= 100;
            }
        }

        public DateTime StartDate { get; set; }

        public DateTime EndDate { get; set; }

    }

    public class CATSNotificationManager : CloseableViewModel
    {
        private object _WindowMutext = new object();
        private IEnumerable<CATSNotificationItem> _AlertItems;
        private CATSNotificationItem _SelectedItem;
        private Window _ShowingWindow;

        private static CATSNotificationManager _Singleton = null;
        private static object _Mutext = new object();

        /// <summary>
        /// The lock makes concurrent first reads from several threads yield one instance.
        /// </summary>
        public static CATSNotificationManager Singleton
        {
            get
            {
                lock (_Mutext)
                {
                    if (_Singleton == null)
                    {
                        _Singleton = new CATSNotificationManager();
                    }
                    return _Singleton;
                }
            }
        }

        public IEnumerable<CATSNotificationItem> AlertItems
        {
            get
            {
                return _AlertItems;
            }
            // Comparison is by reference. Assigning a new collection notifies the view, but
            // changing the contents of the same collection raises nothing here.
            set
            {
                if (_AlertItems != value)
                {
                    _AlertItems = value;
                    OnPropertyChanged("AlertItems");
                }
            }
        }

        public CATSNotificationItem SelectedItem
        {
            get
            {
                return _SelectedItem;
            }
            set
            {
                if (_SelectedItem != value)
                {
                    _SelectedItem = value;
                    OnPropertyChanged("SelectedItem");
                }
            }
        }

        public void ShowAlertItems()
        {
            // The work runs on the UI thread and does nothing when there are no items or no main
            // window. If a window is already shown, it is left as it is.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (AlertItems == null || AlertItems.Count() == 0)
                {
                    return;
                }
                if (Application.Current.MainWindow == null)
                {
                    return;
                }

                lock (_WindowMutext)
                {
                    if (_ShowingWindow == null)
                    {
                        // The dialog is owned by the main window and kept out of the taskbar. Its
                        // content is this manager, drawn with the "_notificationdialog" template.
                        Window window = new DefaultWindow()
                        {
                            Title = ResourcesHelper.GetResource("Res_AnnouncementInformation"),                            
                            ShowInTaskbar = false,
                            ResizeMode = ResizeMode.CanResize,
                            WindowStartupLocation = WindowStartupLocation.CenterScreen,
                            Padding = new Thickness(0, 0, 0, 0),
                            Owner = Application.Current.MainWindow,
                            Width = 1024,
                            Height = 600,
                            Content = this,
                            ContentTemplate = Application.Current.Resources["_notificationdialog"] as DataTemplate
                        };
                        // This sets HasMinimalBtn to false on the window through the DordeRo
                        // attached property.
                        DordeRo.ExtensionWindowProperty.SetHasMinimalBtn(window, false);
                        // Removing the handler before adding it keeps exactly one RequestClose
                        // subscription, even though a new window is created after each close.
                        this.RequestClose -= CATSNotificationManager_RequestClose;
                        this.RequestClose += CATSNotificationManager_RequestClose;
                        window.Closing += Window_Closing;
                        _ShowingWindow = window;
                        _ShowingWindow.Show();
                    }
                }
            }));
        }

        /// <summary>
        /// A request to close from the view model closes the current window, which in turn runs
        /// Window_Closing.
        /// </summary>
        private void CATSNotificationManager_RequestClose(object sender, EventArgs e)
        {
            if (_ShowingWindow != null)
            {
                _ShowingWindow.Close();
            }
        }

        /// <summary>
        /// Clearing the reference lets the next ShowAlertItems create a new dialog.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            lock (_WindowMutext)
            {
                _ShowingWindow = null;
            }
        }
    }

    /// <summary>
    /// 消息中心对象
    /// </summary>
    public class ClientAlertItem : BaseViewModel
    {
        /// <summary>
        /// Every string field starts as empty rather than null, so bindings see "" until a caller
        /// assigns something else.
        /// </summary>
        private string _Key = string.Empty;
        /// <summary>
        /// 消息标识，<see cref="Key"/>
        /// </summary>
        public string Key
        {
            get
            {
                return _Key;
            }
            set
            {
                // Setting the same value again raises no PropertyChanged, which avoids redundant
                // refreshes of the view. The other setters follow the same rule.
                if (_Key != value)
                {
                    _Key = value;
                    OnPropertyChanged("Key");
                }
            }
        }

        private string _Value = string.Empty;
        /// <summary>
        /// 消息内容，<see cref="Value"/>
        /// </summary>
        public string Value
        {
            get
            {
                return _Value;
            }
            set
            {
                if (_Value != value)
                {
                    _Value = value;
                    OnPropertyChanged("Value");
                }
            }
        }

        private string _Title = string.Empty;
        /// <summary>
        /// 消息标题，<see cref="Title"/>
        /// </summary>
        public string Title
        {
            get
            {
                return _Title;
            }
            set
            {
                if (_Title != value)
                {
                    _Title = value;
                    OnPropertyChanged("Title");
                }
            }
        }

        private string _ExtraMessage = string.Empty;
        /// <summary>
        /// 扩展消息，<see cref="ExtraMessage"/>
        /// </summary>
        public string ExtraMessage
        {
            get
            {
                return _ExtraMessage;
            }
            set
            {
                if (_ExtraMessage != value)
                {
                    _ExtraMessage = value;
                    OnPropertyChanged("ExtraMessage");
                }
            }
        }

        /// <summary>
        /// Time starts at the default DateTime until it is set.
        /// </summary>
        private DateTime _Time;
        /// <summary>
        /// 消息时间，<see cref="Time"/>
        /// </summary>
        public DateTime Time
        {
            get
            {
                return _Time;
            }
            set
            {
                if (_Time != value)
                {
                    _Time = value;
                    OnPropertyChanged("Time");
                }
            }
        }
    }

}
