/*
 * Provides a templated search box that filters navigation pages as the user types and lets them
 * pick one from a popup grid, along with a flag-test extension, key classification helpers and a
 * control that rotates through a list of content with a vertical slide. In TabSearchEdit, a key-up
 * in the inner text box marks a search as pending and starts a short polling timer. The timer, or
 * the popup closing, runs that search, which refills NavigatePageList; closing the popup then
 * turns the selected row into NavigatePage. Setting NavigatePage writes its SubPageName back into
 * both the outer Text and the inner text box, while outside changes to Text look the page up again
 * through the main view model. TextScrollControl advances its ContentList every five seconds by
 * sliding two stacked panels up by the container height and then swapping their roles.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using DordeRo.Controls;
using WCATSWPF.Common;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel;
using System.ComponentModel;
using System.Windows.Threading;
using System.Windows.Input;
using System.Collections.ObjectModel;

namespace WCATSWPF.Controls
{
    /// <summary>
    /// TabSearchEdit derives from WatermarkTextBox, when visual tree is built,
    /// it will get parts from visual tree and input content process will be hooked on those components.
    /// </summary>
    [TemplatePart(Name = PART_TextBox, Type = typeof(TextBox))]
    [TemplatePart(Name = PART_Popup, Type = typeof(Popup))]
    [TemplatePart(Name = PART_Datagrid, Type = typeof(DataGrid))]
    [TemplatePart(Name = PART_Grid, Type = typeof(Grid))]
    public class TabSearchEdit : WatermarkTextBox, INotifyPropertyChanged
    {
        /// <summary>
        /// These names must match the x:Name values in the control template; OnApplyTemplate finds
        /// the parts by them, and a missing part leaves its field null.
        /// </summary>
        internal const string PART_TextBox = "PART_TextBox";
        internal const string PART_Popup = "PART_Popup";
        internal const string PART_Datagrid = "PART_Datagrid";
        internal const string PART_Grid = "PART_Grid";

        /// <summary>
        /// Text box.
        /// </summary>
        private WatermarkTextBox TextBox;

        /// <summary>
        /// Popup.
        /// </summary>
        private Popup Popup;

        /// <summary>
        /// Datagrid.
        /// </summary>
        private DataGrid Datagrid;

        /// <summary>
        /// Grid.
        /// </summary>
        private Grid Grid;

        /// <summary>
        /// Holds the page chosen from the popup. It is set only through the private NavigatePage
        /// setter, which also syncs the text and raises PropertyChanged.
        /// </summary>
        public static DependencyProperty NavigatePageProperty = DependencyProperty.Register(
            "NavigatePage", typeof(NavigatePageInfo), typeof(TabSearchEdit), new PropertyMetadata(null));


        /// <summary>
        /// No default list is given here; the constructor creates the list so that each instance
        /// gets its own collection rather than one shared default.
        /// </summary>
        public static readonly DependencyProperty NavigatePageListProperty = DependencyProperty.Register(
            "NavigatePageList", typeof(ObservableRangeCollection<NavigatePageInfo>), typeof(TabSearchEdit), new PropertyMetadata(null));


        /// <summary>
        /// Set by a typing key-up and cleared once DoSearchIfNeed has run, so a burst of typing
        /// leads to at most one pending search, whether the timer or the popup closing gets to it
        /// first.
        /// </summary>
        private bool _IsNeedToSearch;
        private object _NeedToSearchLock = new object();
        /// <summary>
        /// Time of the latest typing key-up; the filter timer measures the pause since this moment.
        /// </summary>
        private DateTime _LatestPageFilterTime = DateTime.MinValue;
        /// <summary>
        /// Created on first use and then only enabled or disabled, so later bursts of typing reuse
        /// the same timer and Tick handler.
        /// </summary>
        private DispatcherTimer _PageFilterTimer;
        private object _TimerLock = new object();

        #region "Constructor"
        /// <summary>
        /// Hooks the outer control's own events; the inner parts are hooked later in
        /// OnApplyTemplate once the template exists.
        /// </summary>
        public TabSearchEdit()
        {
            NavigatePageList = new ObservableRangeCollection<NavigatePageInfo>();
            LostFocus += TabSearchEdit_LostFocus;
            TextChanged += TabSearchEdit_TextChanged;

            GotKeyboardFocus += TabSearchEdit_GotKeyboardFocus;
        }

        /// <summary>
        /// Sends keyboard focus on to the templated inner text box, so keystrokes reach the
        /// PreviewKeyDown and PreviewKeyUp handlers attached to it.
        /// </summary>
        private void TabSearchEdit_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            TextBox.Focus();
        }

        /// <summary>
        /// Leaving the control closes the popup, and Popup_Closed then commits the selected row as
        /// NavigatePage.
        /// </summary>
        private void TabSearchEdit_LostFocus(object sender, RoutedEventArgs e)
        {
            ClosePopup();
        }

        /// <summary>
        /// TextChanged bubbles, so edits made inside the inner text box also arrive here. Edits
        /// whose OriginalSource is the inner box are ignored, and only a change to the outer Text
        /// from elsewhere, such as a binding, triggers a fresh lookup.
        /// </summary>
        private void TabSearchEdit_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (TextBox == null)
            {
                return;
            }

            if (TextBox.Text != base.Text && e.OriginalSource != TextBox)
            {
                // When the page found has the same SubPageName as the current one,
                // UpdateNavigatePage leaves NavigatePage alone, which ends the round trip started
                // when the NavigatePage setter writes Text.
                NavigatePageInfo page = MainWindowViewModel.Singleton.GetNavigatePage(base.Text);
                UpdateNavigatePage(page);
            }
        }

        /// <summary>
        /// Picks up the template parts and wires their events; this must run before the key and
        /// popup handlers can work, since they use these fields.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            this.TextBox = base.GetTemplateChild(PART_TextBox) as WatermarkTextBox;
            if (TextBox != null)
            {
                TextBox.PreviewKeyDown += TextBox_PreviewKeyDown;
                TextBox.PreviewKeyUp += TextBox_PreviewKeyUp;
            }

            Popup = base.GetTemplateChild(PART_Popup) as Popup;
            if (Popup != null)
            {
                Popup.Opened += new EventHandler(Popup_Opened);
                Popup.Closed += new EventHandler(Popup_Closed);
            }

            Datagrid = base.GetTemplateChild(PART_Datagrid) as DataGrid;

            Grid = base.GetTemplateChild(PART_Grid) as Grid;
            if (Grid != null)
            {
                // Makes bindings inside the grid, such as the data grid's rows, resolve against
                // this control's own properties like NavigatePageList.
                Grid.DataContext = this;
            }


            // Text set before the template was applied never reached the inner box, so the page is
            // looked up here once to bring the two in line.
            if (TextBox != null && TextBox.Text != base.Text)
            {
                NavigatePageInfo page = MainWindowViewModel.Singleton.GetNavigatePage(base.Text);
                UpdateNavigatePage(page);
            }
        }

        private void Popup_Opened(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Order matters here. A pending search runs first, so the selection reflects the latest
        /// typed text. The selected row, which may be null, then becomes NavigatePage, and the
        /// inner text is rewritten to that page's name.
        /// </summary>
        private void Popup_Closed(object sender, EventArgs e)
        {
            DoSearchIfNeed();
            NavigatePageInfo page = Datagrid.SelectedItem as NavigatePageInfo;
            NavigatePage = page;
            RefreshNavigatePage();
        }

        /// <summary>
        /// Arrow keys and Enter are marked handled. Enter also closes the popup, which commits the
        /// choice. Tab, Escape, Windows, Ctrl and Alt are let through unchanged. Any other key
        /// counts as typing and schedules a search.
        /// </summary>
        private void TextBox_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Up:
                case Key.Down:
                    e.Handled = true;
                    break;
                case Key.Enter:
                    ClosePopup();
                    e.Handled = true;
                    break;
                case Key.Tab:
                    break;
                case Key.Escape:
                    break;
                case Key.LWin:
                case Key.RWin:
                    break;
                case Key.LeftCtrl:
                case Key.RightCtrl:
                case Key.LeftAlt:
                case Key.RightAlt:
                    break;
                default:
                    _LatestPageFilterTime = DateTime.Now;
                    lock (_NeedToSearchLock)
                    {
                        _IsNeedToSearch = true;
                    }
                    // Clearing the selection lets DoSearch select the first row of the new
                    // results.
                    Datagrid.SelectedIndex = -1;
                    OperatePageFilterTimer(true);
                    break;
            }
        }

        /// <summary>
        /// Runs the search only when typing has marked one as pending, then clears the flag;
        /// calling it twice in a row searches once.
        /// </summary>
        private void DoSearchIfNeed()
        {
            lock (_NeedToSearchLock)
            {
                if (_IsNeedToSearch)
                {
                    DoSearch();
                    _IsNeedToSearch = false;
                }
            }

        }

        /// <summary>
        /// true starts the polling timer, creating it if needed; false only pauses it. Calling it
        /// with false before the timer exists does nothing.
        /// </summary>
        private void OperatePageFilterTimer(bool bEnable)
        {
            lock (_TimerLock)
            {
                if (_PageFilterTimer == null)
                {
                    if (bEnable)
                    {
                        _PageFilterTimer = new DispatcherTimer();
                        _PageFilterTimer.Interval = TimeSpan.FromMilliseconds(20);
                        _PageFilterTimer.Tick += delegate
                        {
                            // Fires when the millisecond component of the time since the last
                            // keystroke reaches 100, or straight away when the inner text is
                            // exactly 6 or 8 characters long. After firing, the timer switches
                            // itself off until the next typing key-up.
                            if ((DateTime.Now - _LatestPageFilterTime).Milliseconds >= 100
                                || ((!string.IsNullOrEmpty(TextBox.Text))
                                    && (TextBox.Text.Length == 6 || TextBox.Text.Length == 8)))
                            {
                                // The search is queued on the dispatcher rather than run inside
                                // the tick, and the timer is paused in the same tick so it cannot
                                // queue a second search.
                                Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    DoSearchIfNeed();
                                }));
                                OperatePageFilterTimer(false);
                            }
                        };
                        _PageFilterTimer.Start();
                    }
                }
                else
                {
                    _PageFilterTimer.IsEnabled = bEnable;
                }
            }
        }

        /// <summary>
        /// Refills the result list from the current inner text, then selects the first row if
        /// nothing is selected. After a typing key-up has cleared the selection, the top match
        /// becomes the default pick.
        /// </summary>
        private void DoSearch()
        {
            Search(TextBox.Text);
            if (Datagrid.SelectedIndex < 0 && Datagrid.Items.Count > 0)
            {
                Datagrid.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Down opens the popup and moves the selection one row down. Up moves it up but never
        /// above row 0. Enter is swallowed only while the popup is open, so the text box does not
        /// act on it. Other typing keys also open the popup.
        /// </summary>
        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Down:
                    OpenPopup();
                    ++Datagrid.SelectedIndex;
                    break;
                case Key.Up:
                    if (Datagrid.SelectedIndex > 0)
                    {
                        --Datagrid.SelectedIndex;
                    }
                    break;
                case Key.Enter:
                    if (Popup.IsOpen)
                    {
                        e.Handled = true;
                    }
                    break;
                case Key.Tab:
                    break;
                case Key.Escape:
                    break;
                case Key.LWin:
                case Key.RWin:
                    break;
                case Key.LeftCtrl:
                case Key.RightCtrl:
                case Key.LeftAlt:
                case Key.RightAlt:
                    break;
                default:
                    base.OnPreviewKeyDown(e);
                    OpenPopup();
                    break;
            }
        }
        #endregion "} Constructor"

        #region "Public Functions"
        /// <summary>
        /// Uses the candidate indexer when a subclass has set one, and otherwise the shared
        /// NavigatePageIndexer instance. ReplaceRange swaps the whole list for at most the first 30
        /// matches.
        /// </summary>
        public void Search(string text)
        {
            NavigatePageList.ReplaceRange(
                (CandidateNavigatePageIndexer ?? NavigatePageIndexer.GetInstance()).Search(text).Take(30));
        }
        #endregion "} Public Functions"

        #region "Public Properties"
        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

        /// <summary>
        /// Replaces NavigatePage when the found page has a different SubPageName or no page is set
        /// yet, and keeps the current one when the names match. A null result becomes an empty
        /// NavigatePageInfo rather than null.
        /// </summary>
        private void UpdateNavigatePage(NavigatePageInfo page)
        {
            if (page != null && (NavigatePage == null || NavigatePage.SubPageName != page.SubPageName))
            {
                NavigatePage = page;
            }
            else if (page == null)
            {
                NavigatePage = new NavigatePageInfo();
            }
        }

        /// <summary>
        /// Reports false until the template supplies a popup.
        /// </summary>
        public bool IsPopupOpen
        {
            get { return (Popup != null && Popup.IsOpen); }
        }

        /// <summary>
        /// Setting IsOpen only when it differs keeps repeated calls from raising the popup's Opened
        /// or Closed events again.
        /// </summary>
        private void OpenPopup()
        {
            if (Popup != null)
            {
                if (!Popup.IsOpen)
                {
                    Popup.IsOpen = true;
                }
            }
        }

        private void ClosePopup()
        {
            if (Popup != null)
            {
                if (Popup.IsOpen)
                {
                    Popup.IsOpen = false;
                }
            }
        }

        /// <summary>
        /// Shows the chosen page's name in the inner box with all of its text selected, so the next
        /// keystroke replaces it; with no page the box is cleared.
        /// </summary>
        private void RefreshNavigatePage()
        {
            if (NavigatePage == null)
            {
                TextBox.Text = string.Empty;
            }
            else
            {
                TextBox.Text = NavigatePage.SubPageName;
                TextBox.SelectAll();
            }
        }
        #endregion "} Public Properties"

        #region "Binding Properties"
        public ObservableRangeCollection<NavigatePageInfo> NavigatePageList
        {
            get
            {
                return this.GetValue(NavigatePageListProperty) as ObservableRangeCollection<NavigatePageInfo>;
            }
            set
            {
                this.SetValue(NavigatePageListProperty, value);
            }
        }

        /// <summary>
        /// The setter stores the value, pushes its name into the outer Text, and then raises
        /// PropertyChanged, so listeners see a Text that already matches.
        /// </summary>
        public NavigatePageInfo NavigatePage
        {
            get
            {
                return this.GetValue(NavigatePageProperty) as NavigatePageInfo;
            }
            private set
            {
                this.SetValue(NavigatePageProperty, value);
                this.UpdateTextProperty(value);
                this.OnPropertyChanged("NavigatePage");
            }
        }

        /// <summary>
        /// Writes Text through SetValue only when the value actually differs, which avoids a
        /// needless TextChanged. For a null page it also clears the inner box, because the outer
        /// Text does not reach it directly.
        /// </summary>
        private void UpdateTextProperty(NavigatePageInfo navigatePage)
        {
            if ((navigatePage == null) && (this.Text != string.Empty))
            {
                this.SetValue(System.Windows.Controls.TextBox.TextProperty, string.Empty);
            }
            else if ((navigatePage != null) && (this.Text != navigatePage.SubPageName))
            {
                this.SetValue(System.Windows.Controls.TextBox.TextProperty, navigatePage.SubPageName);
            }

            if (navigatePage == null)
            {
                if (TextBox.Text != string.Empty)
                {
                    TextBox.Text = string.Empty;
                }
            }

        }


        /// <summary>
        /// Lets a subclass narrow the pages Search looks through; when it is null, the shared
        /// indexer is used.
        /// </summary>
        protected NavigatePageIndexer CandidateNavigatePageIndexer
        {
            get;
            set;
        }
        #endregion "} Binding Properties"
    }

    /// <summary>
    /// True only when every bit set in option is also set in allOptions. For example, with
    /// allOptions = A|B, option A gives true and A|C gives false; an option with no bits set always
    /// gives true.
    /// </summary>
    public static class TextBoxFilterOptionsExtension
    {
        public static bool ContainsOption(this TextBoxFilterOptions allOptions, TextBoxFilterOptions option)
        {
            return (allOptions & option) == option;
        }
    }

    /// <summary>
    /// Some keyboard helper.
    /// </summary>
    public class KeyboardHelper
    {
        public const int OemPeriod = 0xBE;
        /// <summary>
        /// Key in controlKeys represents the control key.
        /// </summary>
        private static readonly List<Key> _controlKeys = new List<Key>()
        {
            Key.Back,
            Key.CapsLock,
            Key.Down,
            Key.End,
            Key.Enter,
            Key.Escape,
            Key.Home,
            Key.Insert,
            Key.Left,
            Key.PageDown,
            Key.PageUp,
            Key.Right,
            Key.Tab,
            Key.Up
        };

        /// <summary>
        /// Judge whether the specified key is an digit.
        /// </summary>
        /// <param name="key">Key.</param>
        /// <returns>True if the specified key is a digit, otherwise false.</returns>
        public static bool IsDigit(Key key)
        {
            // Counted as held when Shift is among the current keyboard modifiers at the time of
            // the call.
            bool isShiftKeyDown = (Keyboard.Modifiers & ModifierKeys.Shift) > 0;
            // Top-row digits count only without Shift, while numeric keypad digits count whether
            // or not Shift is held. Both checks rely on the Key enum listing each range in order.
            if (key >= Key.D0 && key <= Key.D9 && !isShiftKeyDown)
            {
                return true;
            }
            // 小键盘数字键
            if (key >= Key.NumPad0 && key <= Key.NumPad9)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Judge whether the specified key is a control key.
        /// </summary>
        /// <param name="key">Key.</param>
        /// <returns>True if the specified key is a control key, otherwise false.</returns>
        public static bool IsControlKeys(Key key)
        {
            // A plain membership test against the fixed list above; modifier keys such as Shift or
            // Ctrl are not in it.
            return _controlKeys.Contains(key);
        }

        /// <summary>
        /// ".", could be "." from "Decimal" or "OemPeriod"
        /// </summary>
        public static bool IsDot(Key key)
        {
            // The keypad Decimal key always counts as a dot, but OemPeriod counts only without
            // Shift.
            bool isShiftKeyDown = (Keyboard.Modifiers & ModifierKeys.Shift) > 0;
            bool isDot = false;
            if (key == Key.Decimal)
            {
                isDot = true;
            }
            if (key == Key.OemPeriod && !isShiftKeyDown)
            {
                isDot = true;
            }
            return isDot;
        }

        /// <summary>
        /// Also accepts a raw key code equal to the OemPeriod constant, so callers holding only a
        /// virtual key code still get a match even when the Key value alone does not.
        /// </summary>
        public static bool IsDot(Key key, int keyCode)
        {
            return IsDot(key) || keyCode == OemPeriod;
        }

        /// <summary>
        /// Covers only the letter keys A to Z, with no check of Shift or Caps Lock, relying on the
        /// Key enum listing the letters in order.
        /// </summary>
        public static bool IsCharacter(Key key)
        {
            if (key >= Key.A && key <= Key.Z)
            {
                return true;
            }
            return false;
        }

    }


    /// <summary>
    /// Shows one item of ContentList at a time in a visible panel and brings in the next item
    /// through a second panel held one container height below it.
    /// </summary>
    public class TextScrollControl : Control
    {
        public static readonly DependencyProperty ContentListProperty;
        private Panel _Container;
        private Panel _PanelVisible;
        private ContentControl _ContentVisible;
        private Panel _PanelHide;
        private ContentControl _ContentHide;
        private DispatcherTimer _Timer;

        public ObservableCollection<object> ContentList
        {
            get { return (ObservableCollection<object>)GetValue(ContentListProperty); }
            set { SetValue(ContentListProperty, value); }
        }

        /// <summary>
        /// Registers ContentList with a change callback that moves the collection subscription, and
        /// points the default style key at this type so the theme supplies its template.
        /// </summary>
        static TextScrollControl()
        {
            ContentListProperty = DependencyProperty.Register("ContentList",
            typeof(ObservableCollection<object>), typeof(TextScrollControl),
            new UIPropertyMetadata(new PropertyChangedCallback(OnPropertyChangedCallback)));
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TextScrollControl),
                                                     new FrameworkPropertyMetadata(typeof(TextScrollControl)));
        }

        private static void OnPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TextScrollControl control = d as TextScrollControl;
            if (control != null)
            {
                control.OnPropertyChangedCallback(e);
            }
        }

        /// <summary>
        /// Keeps the shown item valid. If the visible part is missing, nothing happens. A null list
        /// clears the display. An item no longer in the list is replaced by the first item, or by
        /// null when the list is empty. When nothing is shown yet, the first item is shown if there
        /// is one.
        /// </summary>
        private void OnContentUpdated()
        {
            if (_ContentVisible == null)
            {
                return;
            }
            object oContentVisible = _ContentVisible.Content;
            if (ContentList == null)
            {
                _ContentVisible.Content = null;
                return;
            }
            if ((oContentVisible != null) &&
                !ContentList.Contains(oContentVisible))
            {

                if (ContentList.Count > 0)
                {
                    _ContentVisible.Content = ContentList[0];
                }
                else
                {
                    _ContentVisible.Content = null;
                }
            }
            if (oContentVisible == null &&
                ContentList.Count > 0)
            {
                _ContentVisible.Content = ContentList[0];
            }
        }

        /// <summary>
        /// Any change rechecks the shown item, and an Add also scrolls straight to the next item
        /// without waiting for the timer.
        /// </summary>
        private void ContentListCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            this.OnContentUpdated();
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                this.ScrollToNext();
            }
        }

        /// <summary>
        /// Moves the CollectionChanged handler from the old list to the new one, so changes to a
        /// list that has been replaced no longer reach this control.
        /// </summary>
        private void OnPropertyChangedCallback(DependencyPropertyChangedEventArgs e)
        {
            ObservableCollection<object> newList = e.NewValue as ObservableCollection<object>;
            ObservableCollection<object> oldList = e.OldValue as ObservableCollection<object>;
            if (oldList != null)
            {
                oldList.CollectionChanged -= ContentListCollectionChanged;
            }
            if (newList != null)
            {
                newList.CollectionChanged += ContentListCollectionChanged;
            }
            this.OnContentUpdated();
        }

        /// <summary>
        /// Loads the item after the visible one into the hidden panel and animates it into view.
        /// With Count 3 and the visible item at index 2, the new index is (2+1)%3 = 0, so it wraps
        /// to the first. Nothing happens when the visible item is not in the list or the list has
        /// one item or fewer.
        /// </summary>
        private void ScrollToNext()
        {
            if (_ContentVisible == null || ContentList == null)
            {
                return;
            }
            object currentContent = _ContentVisible.Content;
            int index = ContentList.IndexOf(currentContent);
            if (index > -1)
            {
                if (ContentList.Count > 1)
                {
                    index = (index + 1) % ContentList.Count;
                    _ContentHide.Content = ContentList[index];
                    DoScollAnimation();
                }
            }


        }

        /// <summary>
        /// Creates a five-second timer on first enable; later calls only switch the existing timer
        /// on or off.
        /// </summary>
        private void OperateTimer(bool bEnable)
        {
            if (_Timer == null)
            {
                if (bEnable == true)
                {
                    _Timer = new DispatcherTimer();
                    _Timer.Interval = TimeSpan.FromSeconds(5);
                    _Timer.Tick += delegate
                    {
                        ScrollToNext();
                    };
                    _Timer.Start();
                }
            }
            else
            {
                _Timer.IsEnabled = bEnable;
            }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            _ContentVisible = GetTemplateChild("_contentVisible") as ContentControl;
            _ContentHide = GetTemplateChild("_contentHide") as ContentControl;
            _PanelVisible = GetTemplateChild("_gridVisible") as Panel;
            _PanelHide = GetTemplateChild("_gridHide") as Panel;
            // The container is the visible content's parent panel. Its ActualHeight sets how far
            // each slide moves.
            _Container = VisualTreeHelper.GetParent(_ContentVisible) as Panel;
            OnContentUpdated();
            OperateTimer(true);
        }

        /// <summary>
        /// Puts the visible panel at the top and the hidden one just below the container, ready for
        /// the next slide.
        /// </summary>
        private void ResetPosition()
        {
            if (_PanelVisible != null && _PanelHide != null)
            {
                _PanelVisible.Margin = new Thickness(0, 0, 0, 0);
                _PanelHide.Margin = new Thickness(0, _Container.ActualHeight, 0, 0);
            }
        }

        /// <summary>
        /// Swaps the field references only; the panels stay in place in the visual tree, and the
        /// one that has just slid in becomes the visible one.
        /// </summary>
        private void ExchangeVisibleAndHide()
        {
            var tempPanel = _PanelVisible;
            _PanelVisible = _PanelHide;
            _PanelHide = tempPanel;
            var tempContentControl = _ContentVisible;
            _ContentVisible = _ContentHide;
            _ContentHide = tempContentControl;
        }

        /// <summary>
        /// Over one second, the visible panel's top margin goes from 0 to minus the container
        /// height while the hidden panel's goes from plus that height to 0. For a 30-pixel
        /// container, one slides from 0 to -30 and the other from 30 to 0.
        /// </summary>
        private void DoScollAnimation()
        {
            var storyBoard = new System.Windows.Media.Animation.Storyboard();
            storyBoard.FillBehavior = System.Windows.Media.Animation.FillBehavior.HoldEnd;
            Duration moveDuration = new Duration(TimeSpan.FromSeconds(1));
            System.Windows.Media.Animation.ThicknessAnimation animationVisible =
                new System.Windows.Media.Animation.ThicknessAnimation
                    {
                        // 移动范围为 ActualHeight
                        From = new Thickness(0, 0, 0, 0),
                        To = new Thickness(0, -_Container.ActualHeight, 0, 0),
                        Duration = moveDuration
                    };
            System.Windows.Media.Animation.Storyboard.SetTarget(animationVisible, _PanelVisible);
            System.Windows.Media.Animation.Storyboard.SetTargetProperty(animationVisible, new PropertyPath("Margin"));
            storyBoard.Children.Add(animationVisible);

            System.Windows.Media.Animation.ThicknessAnimation animationHide =
                new System.Windows.Media.Animation.ThicknessAnimation
                    {
                        // 移动范围为 ActualHeight
                        From = new Thickness(0, _Container.ActualHeight, 0, 0),
                        To = new Thickness(0, 0, 0, 0),
                        Duration = moveDuration
                    };
            System.Windows.Media.Animation.Storyboard.SetTarget(animationHide, _PanelHide);
            System.Windows.Media.Animation.Storyboard.SetTargetProperty(animationHide, new PropertyPath("Margin"));
            storyBoard.Children.Add(animationHide);

            // After the swap and the margin reset, Stop removes the held animated values, so the
            // local margins set by ResetPosition take effect for the next cycle.
            storyBoard.Completed +=
                delegate
                {
                    // 交换 Visible 的  Panel 和 Hide 的 Panel
                    ExchangeVisibleAndHide();
                    ResetPosition();
                    storyBoard.Stop();
                };
            storyBoard.Begin();
        }
    }
}
