/*
 * Manages a strip of tab view models that can be torn off into floating windows and brought back.
 * Adding or removing a tab hooks or unhooks its close and float requests. Floating moves a view
 * model out of the tab collection into a view-model-to-window map until it is unfloated or its
 * window closes. Selection changes made outside navigation are written to the shared history in
 * GlobalNavigate under its lock. A drag-reorder command rewrites the tab order while keeping the
 * current item.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Data;
using System.Collections.Specialized;
using System.Windows;
using System.Collections.Generic;
using DordeRo.Controls;
using WCATSWPF.Common;
using System.Linq;
using System.Windows.Input;
using DordeRo;

namespace WCATSWPF.ViewModel
{
    public class FrameViewModelEx : BaseViewModel 
    {
        ObservableCollection<BaseViewModel> _Tabs;
        BaseViewModel _SelectedTab;
        BaseViewModel _LastSelectedTab;



        public IEnumerable<BaseViewModel> Tabs => _Tabs;

        public event EventHandler SelectTabChanged;

        public BaseViewModel SelectedTab
        {
            get => _SelectedTab;
            set
            {
                if (_SelectedTab != value)
                {
                    _SelectedTab = value;

                    OnPropertyChanged("SelectedTab");

                    if (value != null)
                        LastSelectedTab = value;

                    // While the main window reports IsNavigating, the history is left untouched
                    // and only SelectTabChanged is raised.
                    if (!MainWindowViewModel.Singleton.IsNavigating)
                        lock (GlobalNavigate.SyncHistory)
                        {
                            var latestTab = GlobalNavigate.HistoryTabs.LastOrDefault();
                            // When the newest history entry belongs to a frame with the same
                            // header name, no entry is added. An entry with no SubTab yet takes
                            // this selection, and an entry already pointing at this tab is kept as
                            // it is.
                            if (latestTab != null && latestTab.ParentTab != null && latestTab.ParentTab.GetHeaderName() == this.GetHeaderName())
                            {
                                if (latestTab.SubTab == null)
                                {
                                    latestTab.SubTab = _SelectedTab;
                                    // Subscribers are still notified of this selection.
                                    SelectTabChanged?.Invoke(this, new EventArgs());
                                    // Returning here skips the event at the end of the setter,
                                    // which is why each branch raises SelectTabChanged itself.
                                    return;
                                }
                                else if (latestTab.SubTab == _SelectedTab)
                                {
                                    SelectTabChanged?.Invoke(this, new EventArgs());
                                    return;
                                }
                            }

                            // With three entries already present, Count becomes 4 and
                            // CurrentNavigatePosition becomes 3, the index of the new entry.
                            GlobalNavigate.HistoryTabs.Add(new NavigateTab() { ParentTab = this, SubTab = _SelectedTab });
                            MainWindowViewModel.Singleton.CurrentNavigatePosition = GlobalNavigate.HistoryTabs.Count - 1;
                        }

                    if (SelectTabChanged != null)
                        SelectTabChanged(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// Reselects the last chosen tab through the SelectedTab setter, so the restore is also
        /// recorded in history when not navigating.
        /// </summary>
        protected override void OnLoad(object param)
        {
            if (this.SelectedTab == null && this.LastSelectedTab != null)
                this.SelectedTab = this.LastSelectedTab;

            base.OnLoad(param);
        }

        public event EventHandler TabClosed;

        /// <summary>
        /// Set only from the SelectedTab setter and only to non-null values, so clearing the
        /// selection keeps it.
        /// </summary>
        public BaseViewModel LastSelectedTab
        {
            get => _LastSelectedTab;
            private set
            {
                if (_LastSelectedTab != value)
                {
                    _LastSelectedTab = value;
                    OnPropertyChanged("LastSelectedTab");
                }
            }
        }

        /// <summary>
        /// When true, both float paths refuse to remove the only remaining tab.
        /// </summary>
        bool _KeepLastOne = true;
        public bool KeepLastOne
        {
            get => _KeepLastOne;
            set
            {
                if (_KeepLastOne != value)
                {
                    _KeepLastOne = value;
                    OnPropertyChanged("KeepLastOne");
                }
            }
        }

        public FrameViewModelEx()
        {
            _Tabs = new ObservableCollection<BaseViewModel>();
            _Tabs.CollectionChanged += new NotifyCollectionChangedEventHandler(Tabs_CollectionChanged);
        }

        public void AppendTab(BaseViewModel vm)
        {
            this.AppendTab(vm, true);
        }

        IDictionary<BaseViewModel, Window> _FloatingWindowMap = new Dictionary<BaseViewModel, Window>();
        /// <summary>
        /// A view model already among the tabs is only made current. A floated one has its window
        /// restored and activated instead of being added. needNotifyObserver is false when a view
        /// model returns from its window, so AddedToFrame is skipped for it.
        /// </summary>
        private void AppendTab(BaseViewModel vm, bool needNotifyObserver)
        {
            if (vm == null)
                return;

            if (!this.Tabs.Contains(vm))
            {
                if (!_FloatingWindowMap.ContainsKey(vm))
                {
                    _Tabs.Add(vm);
                    CollectionViewSource.GetDefaultView(this.Tabs).MoveCurrentTo(vm);
                }
                else
                {
                    Window floatingWindow = _FloatingWindowMap[vm];
                    if (floatingWindow.WindowState == WindowState.Minimized)
                        floatingWindow.WindowState = WindowState.Normal;

                    floatingWindow.Activate();
                }

                if (needNotifyObserver)
                {
                    if (vm is IFrameViewModelObserver)
                    {
                        (vm as IFrameViewModelObserver).AddedToFrame();
                    }
                }
            }
            else
            {
                CollectionViewSource.GetDefaultView(this.Tabs).MoveCurrentTo(vm);
            }
        }

        /// <summary>
        /// Keeps subscriptions in step with membership. Removing with a new delegate works because
        /// delegates to the same method and target compare equal. StopThumbCommand's assignments
        /// arrive as Replace changes, which hook the incoming tab and unhook the outgoing one.
        /// </summary>
        private void Tabs_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // 添加关闭通知处理函数
            if (e.NewItems != null && e.NewItems.Count > 0)
            {
                foreach (var item in e.NewItems)
                {
                    if (item is ICloseable)
                    {
                        ((ICloseable)item).RequestClosing += new EventHandler(Tab_PrevRequestClose);
                    }

                    if (item is IFloatable)
                    {
                        ((IFloatable)item).FloatRequest += new FloatEventHandler(Tab_FloatRequest);
                    }
                }
            }

            // 删除关闭通知处理函数
            if (e.OldItems != null && e.OldItems.Count > 0)
            {
                foreach (var item in e.OldItems)
                {
                    if (item is ICloseable)
                    {
                        ((ICloseable)item).RequestClosing -= new EventHandler(Tab_PrevRequestClose);
                    }

                    if (item is IFloatable)
                    {
                        ((IFloatable)item).FloatRequest -= new FloatEventHandler(Tab_FloatRequest);
                    }
                }
            }
        }

        /// <summary>
        /// Ignored for view models not among the tabs, or for the last tab while KeepLastOne is
        /// set.
        /// </summary>
        void Tab_FloatRequest(object sender, FloatEventArgs e)
        {
            BaseViewModel vm = sender as BaseViewModel;
            if (_Tabs.Contains(vm))
            {
                if (KeepLastOne && _Tabs.Count == 1)
                    return;

                _Tabs.Remove(vm);
                ShowInFloatWindow(vm, e.Source, false, 0, 0, 0, 0);
            }
        }

        /// <summary>
        /// An observer can veto through PrevRemoveConfirm. When it agrees, RemovedFromeFrame runs
        /// before removal, and TabClosed is raised after the removal has unhooked the tab.
        /// </summary>
        void Tab_PrevRequestClose(object sender, EventArgs e)
        {
            BaseViewModel vm = sender as BaseViewModel;
            if (_Tabs.Contains(vm))
            {
                if (vm is IFrameViewModelObserver)
                {
                    IFrameViewModelObserver o = vm as IFrameViewModelObserver;
                    if (!o.PrevRemoveConfirm())
                        return;

                    o.RemovedFromeFrame();
                }

                _Tabs.Remove(vm);

                if (TabClosed != null)
                    TabClosed(sender, e);
            }
        }

        /// <summary>
        /// The handlers and map entry are removed before the window is closed, so the window's
        /// Closed handler finds no entry and does not run the close path again.
        /// </summary>
        void Tab_UnfloatRequest(object sender, EventArgs e)
        {
            BaseViewModel vm = sender as BaseViewModel;

            IFloatable fl = sender as IFloatable;
            if (fl != null)
            {
                fl.UnfloatRequest -= new EventHandler(Tab_UnfloatRequest);
            }

            ICloseable cl = sender as ICloseable;
            if (cl != null)
            {
                cl.RequestClosing -= new EventHandler(Tab_PreRequestClose_InWindow);
            }

            Window floatWnd = _FloatingWindowMap[vm];
            _FloatingWindowMap.Remove(vm);
            if (floatWnd != null)
                floatWnd.Close();

            this.AppendTab(vm, false);
        }

        /// <summary>
        /// Runs when a floated view model asks to close or when its window closes. needAppendTab
        /// ends true when no observer is involved or the observer confirms, and the view model is
        /// then dropped; otherwise it returns to the tabs. A view model that is not ICloseable
        /// always returns.
        /// </summary>
        void Tab_PreRequestClose_InWindow(object sender, EventArgs e)
        {
            BaseViewModel vm = sender as BaseViewModel;

            IFloatable fl = sender as IFloatable;
            if (fl != null)
            {
                fl.UnfloatRequest -= new EventHandler(Tab_UnfloatRequest);
            }

            ICloseable cl = sender as ICloseable;
            if (cl != null)
            {
                cl.RequestClosing -= new EventHandler(Tab_PreRequestClose_InWindow);
            }

            bool needAppendTab = true; // 未直接关闭，添加到FrameViewModel中
            if (cl != null)
            {
                if (vm is IFrameViewModelObserver)
                {
                    IFrameViewModelObserver o = vm as IFrameViewModelObserver;
                    needAppendTab = o.PrevRemoveConfirm();
                    if (needAppendTab)
                    {
                        o.RemovedFromeFrame();
                    }
                }
            }

            Window floatWnd;
            // The IsVisible check skips a window that is already closed, such as the one whose
            // Closed event started this call.
            _FloatingWindowMap.TryGetValue(vm, out floatWnd);
            _FloatingWindowMap.Remove(vm);
            if (floatWnd != null && floatWnd.IsVisible)
                floatWnd.Close();

            // 仅当点击关闭按钮，且确认关闭时，终止添加
            if (cl == null || !needAppendTab)
                this.AppendTab(vm, false);
        }

        public virtual string GetHeaderName()
        {
            return string.Empty;
        }

        /// <summary>
        /// The parameter must be the HorizontalStackCanvas. GetReArrangeIndexs gives, for each new
        /// position, the old index of the tab to put there, and a null result leaves the order as
        /// it is.
        /// </summary>
        public ICommand StopThumbCommand
        {
            get
            {
                if (_StopThumbCommand == null)
                    _StopThumbCommand = new RelayCommand(o => {

                        HorizontalStackCanvas canvas = o as HorizontalStackCanvas;
                        if (canvas != null)
                        {
                            System.Collections.Generic.IList<int> result = canvas.GetReArrangeIndexs();
                            if (result != null)
                            {
                                // 重新调整视图Items后会造成CurrentItem丢失，需要获取后重新设置
                                var currentItem = CollectionViewSource.GetDefaultView(_Tabs).CurrentItem;

                                // Copying first keeps the in-place writes from being read back by
                                // later indexes. With tabs [A, B, C] and indexes [2, 0, 1],
                                // tempVMs is [C, A, B], and so are the tabs afterwards.
                                List<BaseViewModel> tempVMs = new List<BaseViewModel>();
                                tempVMs.AddRange(result.Select(x => _Tabs[x]));

                                for (int i = 0; i < tempVMs.Count; ++i)
                                {
                                    _Tabs[i] = tempVMs[i];
                                }

                                if (currentItem != null)
                                    CollectionViewSource.GetDefaultView(_Tabs).MoveCurrentTo(currentItem);
                            }
                        }
                    });
                return _StopThumbCommand;
            }
        }
        private ICommand _StopThumbCommand;

        public Type FloatWindowType { get; set; }

        /// <summary>
        /// Builds and shows the window for a view model already taken out of the tabs. It uses
        /// FloatWindowType when set, which needs a parameterless constructor, or DefaultWindow
        /// otherwise. Source "double" centers the window on screen, any other source places it at
        /// the mouse, and initSize overrides both with the given bounds.
        /// </summary>
        private Window ShowInFloatWindow(BaseViewModel vm, string source, bool initSize, double left, double top, double width, double height)
        {
            Window window = FloatWindowType != null ? (Window)Activator.CreateInstance(FloatWindowType) : new DefaultWindow();

            window.Padding = new Thickness(0, 0, 0, 0);
            window.ShowInTaskbar = true;
            window.ShowActivated = true;
            window.WindowStartupLocation = source == "double" ? WindowStartupLocation.CenterScreen : WindowStartupLocation.Manual;

            window.Content = vm;
            Binding b = new Binding();
            b.Source = vm;
            b.Path = new PropertyPath("DisplayName");
            window.SetBinding(Window.TitleProperty, b);
            window.Loaded += (a, s) =>
            {
                window.Activate();
            };
            // Searches by window because that is all the handler has. If the unfloat or close path
            // has already removed the entry, nothing runs.
            window.Closed += (a, s) =>
            {
                foreach (var kv in _FloatingWindowMap)
                {
                    if (kv.Value == window)
                    {
                        Tab_PreRequestClose_InWindow(kv.Key, new EventArgs());
                        break;
                    }
                }
            };

            _FloatingWindowMap[vm] = window;

            IFloatable fl = vm as IFloatable;
            if (fl != null)
            {
                fl.UnfloatRequest += new EventHandler(Tab_UnfloatRequest);
            }

            ICloseable cl = vm as ICloseable;
            if (cl != null)
            {
                cl.RequestClosing += new EventHandler(Tab_PreRequestClose_InWindow);
            }

            // Puts the cursor at the window's horizontal middle, 8 pixels below its top edge.
            if (source != "double")
            {
                var xy = Helper.WHelper.GetMousePosition();
                window.Left = xy.X - window.ActualWidth / 2;
                window.Top = xy.Y - 8;
            }

            if (initSize)
            {
                window.WindowStartupLocation = WindowStartupLocation.Manual;
                window.Left = left;
                window.Top = top;
                window.Width = width;
                window.Height = height;
            }

            window.Show();

            return window;
        }

        /// <summary>
        /// Passes source "double", so the window is centered unless initSize gives bounds. Returns
        /// null in the same cases in which Tab_FloatRequest ignores a request.
        /// </summary>
        public Window FloatToWindow(BaseViewModel vm, bool initSize, double left, double top, double width, double height)
        {
            if (_Tabs.Contains(vm))
            {
                if (KeepLastOne && _Tabs.Count == 1)
                    return null;

                _Tabs.Remove(vm);
                return ShowInFloatWindow(vm, "double", initSize, left, top, width, height);
            }

            return null;
        }

        public void CloseAllFloatWindow()
        {
            // The values are copied to a list first because each Close fires the Closed handler,
            // which removes that window's entry from the map during the loop.
            _FloatingWindowMap.Values.ToList().ForEach(x => x.Close());
        }
    }
}
