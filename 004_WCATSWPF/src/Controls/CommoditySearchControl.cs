/*
 * Implements a commodity search box: typing changes the Text dependency property, which clears the
 * chosen Commodity and schedules a debounced search. The search goes through CommodityIndexer, is
 * filtered by AcceptTypes and the exchange lists, and fills CommodityList, which the templated
 * popup DataGrid shows. Up/Down move the grid selection, and Enter or a mouse click on a row sets
 * Commodity, which writes the full code back into Text and raises CommodityChanged. TextEmpty
 * fires whenever Text becomes empty. The two derived classes only give the control their own
 * default style keys.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using ThemeControls = DordeRo.Controls;
using WCATSWPF.Common;
using WCATSWPF.Helper;
using WCATSWPF.DataModel;

namespace WCATSWPF.Controls
{
    [TemplatePart(Name = PART_TextBox, Type = typeof(TextBox))]
    [TemplatePart(Name = PART_Datagrid, Type = typeof(DataGrid))]
    public class CommoditySearchBaseControl : Control, INotifyPropertyChanged
    {
        internal const string PART_TextBox = "PART_TextBox";
        internal const string PART_Popup = "PART_Popup";
        internal const string PART_Datagrid = "PART_Datagrid";

        public event EventHandler CommodityChanged;
        public event EventHandler TextEmpty;

        ThemeControls.WatermarkTextBox _InputTextBox;
        Popup _Popup;
        DataGrid _CommodityListDataGrid;
        Commodity _Commodity;

        /// <summary>
        /// Set when Text changes to a non-empty value that does not match the current Commodity,
        /// and cleared once a search has run, so the timer and the Enter key together run at most
        /// one search per change.
        /// </summary>
        bool _IsNeedToSearch;
        object _NeedToSearchLock = new object();

        DispatcherTimer _SymbolFilterTimer;
        /// <summary>
        /// Time of the latest qualifying Text change, which the timer compares against to detect a
        /// 200 ms pause in typing.
        /// </summary>
        DateTime _LatestSymbolFilterTime = DateTime.MinValue;
        object _TimerLock = new object();

        static CommoditySearchBaseControl()
        {
            AcceptTypesProperty = DependencyProperty.Register("AcceptTypes", typeof(string), typeof(CommoditySearchBaseControl),
                new PropertyMetadata(string.Empty));

            ExcludeExchangesProperty = DependencyProperty.Register("ExcludeExchanges", typeof(string), typeof(CommoditySearchBaseControl),
                new PropertyMetadata(string.Empty));

            IncludeExchangesProperty = DependencyProperty.Register("IncludeExchanges", typeof(string), typeof(CommoditySearchBaseControl),
                new PropertyMetadata(string.Empty));

            TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(CommoditySearchBaseControl),
                new PropertyMetadata(string.Empty, TextPropertyChangedCallback));

            RelativeLocationProperty = DependencyProperty.Register("RelativeLocation", typeof(string), typeof(CommoditySearchBaseControl),
            new PropertyMetadata(""));

            CommodityListProperty = DependencyProperty.Register("CommodityList", typeof(ObservableRangeCollection<ModelCATSEditCommodity>),
                typeof(CommoditySearchBaseControl), new PropertyMetadata(null));
        }

        public CommoditySearchBaseControl()
        {
            // Each instance gets its own collection here because a reference-type default in
            // PropertyMetadata would be shared by every instance.
            SetValue(CommodityListProperty, new ObservableRangeCollection<ModelCATSEditCommodity>());

            // Registered with handledEventsToo set to true so the handler still runs after the
            // DataGrid has marked the mouse-down as handled.
            AddHandler(UIElement.MouseDownEvent, new MouseButtonEventHandler(OnMouseDownHandler), true);
        }

        private void OnMouseDownHandler(object sender, MouseButtonEventArgs e)
        {
            // OriginalSource可能是inline元素
            if (!(e.OriginalSource is DependencyObject)) return;

            // Only clicks inside the result grid count, so clicks on the text box or elsewhere
            // never change the selection.
            if (e.OriginalSource == _CommodityListDataGrid ||
                TreeHelper.IsDescendantOf((DependencyObject)e.OriginalSource, _CommodityListDataGrid))
            {
                // 如果是ScrollBar被点中就别处理，直接返回
                if (TreeHelper.FindParent<ScrollBar>((DependencyObject)e.OriginalSource) != null)
                    return;

                // By this point the grid has already moved its selection to the clicked row, so
                // SelectedItem is the row under the mouse.
                var selectedCommodity = _CommodityListDataGrid.SelectedItem as ModelCATSEditCommodity;

                if (selectedCommodity != null)
                {
                    Commodity = selectedCommodity.mCommodity;
                }
            }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            _InputTextBox = GetTemplateChild(PART_TextBox) as ThemeControls.WatermarkTextBox;
            _InputTextBox.PreviewKeyDown += TextBox_PreviewKeyDown;
            _InputTextBox.PreviewKeyUp += TextBox_PreviewKeyUp;
            _InputTextBox.TextChanged += TextBox_TextChanged;
            _InputTextBox.GotFocus += TextBox_GotFocus;
            _InputTextBox.LostFocus += TextBox_LostFocus;
            _Popup = GetTemplateChild(PART_Popup) as Popup;

            _CommodityListDataGrid = GetTemplateChild(PART_Datagrid) as DataGrid;

            // Pushes any Text set before the template was applied into the freshly created text
            // box.
            _InputTextBox.Text = Text;

            // 移动光标到末尾
            if (!string.IsNullOrEmpty(Text))
            {
                _InputTextBox.CaretIndex = Text.Length;
            }

            // Reopens the popup when the template is reapplied while the user is typing with a
            // non-empty query.
            if (_InputTextBox != null && _InputTextBox.IsFocused && !string.IsNullOrEmpty(Text))
            {
                OpenPopup();
            }
        }

        private void OpenPopup()
        {
            if (_Popup != null && !_Popup.IsOpen)
            {
                _Popup.IsOpen = true;
            }
        }

        private void ClosePopup()
        {
            if (_Popup != null && _Popup.IsOpen)
            {
                _Popup.IsOpen = false;
            }
        }

        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // 处理 Text 与 Commodity.m_strCommodityCode 字符串不一致的情况
            if (Commodity != null && _InputTextBox.Text != Commodity.m_strCommodityCode)
            {
                _InputTextBox.Text = Commodity.m_strCommodityCode;
            }
            ClosePopup();
        }

        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            // Swaps in the code with RipExchange applied and selects it all, so the user can
            // either type over it or edit it.
            if (Commodity != null && _InputTextBox.Text == Commodity.m_strCommodityCode)
            {
                _InputTextBox.Text = Commodity.m_strCommodityCode.RipExchange();
                _InputTextBox.SelectAll();
            }
        }

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            //原来每次输入都更新Text，当用户快速输入时会造成卡顿
            //加条件判断，减少刷新次数
            if (Commodity != null && (_InputTextBox.Text == Commodity.m_strCommodityCode || _InputTextBox.Text == Commodity.m_strCommodityCode.RipExchange()))
                return;
            Text = _InputTextBox.Text;
        }

        private void TextBox_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                // Runs any pending search at once, so pressing Enter before the debounce timer
                // fires still picks from up-to-date results.
                DoSearchIfNeed();

                // With no selected row, Enter clears Commodity, leaving the typed text as it is.
                var commodity = _CommodityListDataGrid.SelectedItem as ModelCATSEditCommodity;
                if (commodity != null)
                {
                    Commodity = commodity.mCommodity;
                }
                else
                {
                    Commodity = null;
                }

                e.Handled = true;
            }
            else
            {
                base.OnPreviewKeyUp(e);
            }
        }

        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Up:
                    // Stops at the first row so Up never moves the index to -1.
                    if (_CommodityListDataGrid.SelectedIndex > 0)
                    {
                        _CommodityListDataGrid.SelectedIndex--;
                        if (_CommodityListDataGrid.SelectedItem != null)
                        {
                            _CommodityListDataGrid.ScrollIntoView(_CommodityListDataGrid.SelectedItem);
                        }
                    }
                    break;
                case Key.Down:
                    _CommodityListDataGrid.SelectedIndex++;
                    if (_CommodityListDataGrid.SelectedItem != null)
                    {
                        _CommodityListDataGrid.ScrollIntoView(_CommodityListDataGrid.SelectedItem);
                    }
                    break;
            }

            base.OnPreviewKeyDown(e);
        }

        /// <summary>
        /// Asks the indexer for every match with "ALL", then filters lazily, and Take stops
        /// enumeration once topNumber commodities pass the filter. An AcceptTypes entry only
        /// applies when it is non-empty, because splitting an empty string yields a single empty
        /// entry. A commodity whose exchange is in the exclude list is kept only if the include
        /// list also names that exchange. For example, with ExcludeExchanges "X,Y" and
        /// IncludeExchanges "Y", a commodity on X is dropped and one on Y is kept.
        /// </summary>
        public IEnumerable<Commodity> SearchCommodities(string text, int topNumber)
        {
            var commodities = CommodityIndexer.GetInstance().Search(text, null, "ALL");
            return commodities.Where(x =>
            {
                bool accept = true;
                if (AcceptTypesList.Any(t => t.Length > 0))
                {
                    accept = AcceptTypesList.Contains(x.m_strCommodityType);
                }

                if (accept && ExcludeExchangeList.Any() && ExcludeExchangeList.Contains(x.m_strExchange))
                {
                    if (IncludeExchangeList.Any())
                    {
                        accept = IncludeExchangeList.Contains(x.m_strExchange);
                    }
                }

                return accept;
            }).Take(topNumber);
        }

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
        #endregion

        /// <summary>
        /// Setting this to a commodity writes its full code into Text. Setting it to null leaves
        /// Text as it is.
        /// </summary>
        public Commodity Commodity
        {
            get
            {
                return _Commodity;
            }
            private set
            {
                if (_Commodity != value)
                {
                    // The field is assigned before Text is set so that the Text callback sees a
                    // match with the new code and takes its display-only branch instead of
                    // clearing Commodity again.
                    _Commodity = value;
                    OnPropertyChanged("Commodity");

                    if (_Commodity != null)
                    {
                        Text = _Commodity.m_strCommodityCode;
                    }

                    if (CommodityChanged != null)
                    {
                        CommodityChanged(this, new EventArgs());
                    }
                }
            }
        }

        /// <summary>
        /// Replaces CommodityList with up to 15 wrapped search results for the current Text. If the
        /// default view then has no current item, it moves to the first row so there is a starting
        /// point for keyboard selection. The lock keeps the flag check, the search and the flag
        /// reset together.
        /// </summary>
        private void DoSearchIfNeed()
        {
            lock (_NeedToSearchLock)
            {
                if (!_IsNeedToSearch) { return; }

                CommodityList.ReplaceRange(
                    SearchCommodities(Text, 15)
                    .Select(x => new ModelCATSEditCommodity(x)));

                if (CommodityList.Count > 0 && CollectionViewSource.GetDefaultView(CommodityList).CurrentPosition == -1)
                {
                    CollectionViewSource.GetDefaultView(CommodityList).MoveCurrentToPosition(0);
                }

                _IsNeedToSearch = false;
            }
        }

        /// <summary>
        /// Creates and starts the timer on first enable and afterwards only toggles IsEnabled. Each
        /// 20 ms tick checks whether a search is due and, if so, queues DoSearchIfNeed and disables
        /// the timer until the next Text change enables it again.
        /// </summary>
        private void OperateSymbolFilterTimer(bool bEnable)
        {
            lock (_TimerLock)
            {
                if (_SymbolFilterTimer == null)
                {
                    if (bEnable)
                    {
                        _SymbolFilterTimer = new DispatcherTimer();
                        _SymbolFilterTimer.Interval = TimeSpan.FromMilliseconds(20);
                        _SymbolFilterTimer.Tick += (sender, arg) =>
                        {
                            //如果符合三种情况之一, 则开始搜索
                            //1 200ms内没有重新输入
                            //2 没有键入或者长度为6或8,需要即时刷新的时候
                            if ((DateTime.Now - _LatestSymbolFilterTime).TotalMilliseconds >= 200 || string.IsNullOrEmpty(Text) || Text.Length == 6 || Text.Length == 8)
                            {
                                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    DoSearchIfNeed();
                                }));
                                OperateSymbolFilterTimer(false);
                            }
                        };
                        _SymbolFilterTimer.Start();
                    }
                }
                else
                {
                    _SymbolFilterTimer.IsEnabled = bEnable;
                }
            }
        }

        /// <summary>
        /// Handles two cases. When Text equals the current Commodity's code, the text is only being
        /// displayed, so stale results are cleared and the box shows either the stripped code
        /// (while focused) or the full code. Otherwise the user changed the query: Commodity is
        /// cleared, and either the list is emptied or a search is flagged and the debounce timer is
        /// restarted, and the inner text box is synced to Text.
        /// </summary>
        private void TextPropertyChangedCallback(DependencyPropertyChangedEventArgs e)
        {
            if (Commodity != null && Commodity.m_strCommodityCode == Text)
            {
                // 设置Text，清空Commodity，清空搜索出来的CommodityList
                CommodityList.Clear();

                //绑定cmb和setting界面 因为搜索出来 不会下拉 就会出现实际选中值 与界面显示的不一样
                //更改为只有输入框有焦点的时候才更改
                if (_InputTextBox.IsFocused)
                {
                    _InputTextBox.Text = Commodity.m_strCommodityCode.RipExchange();
                    // 移动光标到末尾
                    _InputTextBox.CaretIndex = _InputTextBox.Text.Length;
                }
                else
                {
                    _InputTextBox.Text = Commodity.m_strCommodityCode;
                }
            }
            else
            {
                Commodity = null;

                if (string.IsNullOrEmpty(Text))
                {
                    CommodityList.Clear();
                }
                else
                {
                    // Each change pushes back the 200 ms pause that the timer waits for.
                    _LatestSymbolFilterTime = DateTime.Now;
                    lock (_NeedToSearchLock)
                    {
                        _IsNeedToSearch = true;
                    }

                    // 有请求就重置选中的索引
                    if (_CommodityListDataGrid != null)
                        _CommodityListDataGrid.SelectedIndex = -1;

                    OperateSymbolFilterTimer(true);
                }

                // 处理巧克力文本框内部Text绑定属性更改，但是输入框中没有更新的问题
                if (_InputTextBox != null && _InputTextBox.Text != Text)
                {
                    _InputTextBox.Text = Text;
                }
            }

            // This runs for both branches, so any non-empty Text typed while focused keeps the
            // popup open, including the display-only case.
            if (_InputTextBox != null && _InputTextBox.IsFocused && !string.IsNullOrEmpty(Text))
            {
                OpenPopup();
            }

            if (string.IsNullOrEmpty(Text) && TextEmpty != null)
            {
                TextEmpty(this, new EventArgs());
            }
        }

        /// <summary>
        /// Dependency property callbacks must be static, so this forwards to the instance handler
        /// on the changed control.
        /// </summary>
        private static void TextPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as CommoditySearchBaseControl;
            if (control != null)
            {
                control.TextPropertyChangedCallback(e);
            }
        }

        protected IEnumerable<string> AcceptTypesList
        {
            get
            {
                // An empty string splits into one empty entry, which is why the filter in
                // SearchCommodities tests for entries with length greater than zero.
                return AcceptTypes.Split(',');
            }
        }

        protected IEnumerable<string> ExcludeExchangeList
        {
            get
            {
                return ExcludeExchanges.Split(',');
            }
        }

        protected IEnumerable<string> IncludeExchangeList
        {
            get
            {
                return IncludeExchanges.Split(',');
            }
        }

        public static readonly DependencyProperty AcceptTypesProperty;

        public string AcceptTypes
        {
            get
            {
                return (string)GetValue(AcceptTypesProperty);
            }
            set
            {
                SetValue(AcceptTypesProperty, value);
            }
        }

        public static readonly DependencyProperty ExcludeExchangesProperty;

        public string ExcludeExchanges
        {
            get
            {
                return (string)GetValue(ExcludeExchangesProperty);
            }
            set
            {
                SetValue(ExcludeExchangesProperty, value);
            }
        }

        public static readonly DependencyProperty IncludeExchangesProperty;

        public string IncludeExchanges
        {
            get
            {
                return (string)GetValue(IncludeExchangesProperty);
            }
            set
            {
                SetValue(IncludeExchangesProperty, value);
            }
        }

        public static readonly DependencyProperty TextProperty;

        public string Text
        {
            get
            {
                return (string)GetValue(TextProperty);
            }
            set
            {
                SetValue(TextProperty, value);
            }
        }

        public static readonly DependencyProperty RelativeLocationProperty;

        public string RelativeLocation
        {
            get
            {
                return (string)GetValue(RelativeLocationProperty);
            }
            set
            {
                SetValue(RelativeLocationProperty, value);
            }
        }

        public static readonly DependencyProperty CommodityListProperty;

        /// <summary>
        /// Read-only from outside: the collection instance is created once in the constructor, and
        /// searches only change its contents through ReplaceRange and Clear.
        /// </summary>
        public ObservableRangeCollection<ModelCATSEditCommodity> CommodityList
        {
            get
            {
                return (ObservableRangeCollection<ModelCATSEditCommodity>)GetValue(CommodityListProperty);
            }
        }
    }

    [TemplatePart(Name = PART_TextBox, Type = typeof(TextBox))]
    [TemplatePart(Name = PART_Datagrid, Type = typeof(DataGrid))]
    public class CommoditySearchPanel : CommoditySearchBaseControl
    {
        static CommoditySearchPanel()
        {
            // Points the control at its own default style, which supplies the template with the
            // named text box, popup and grid parts.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CommoditySearchPanel), new FrameworkPropertyMetadata(typeof(CommoditySearchPanel)));
        }

        public CommoditySearchPanel()
            : base()
        {

        }


    }

    public class CommoditySearchTextBox : CommoditySearchPanel
    {
        static CommoditySearchTextBox()
        {
            // Overrides the style key again, so this subclass uses its own default template while
            // keeping all the search behaviour of the base control.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CommoditySearchTextBox), new FrameworkPropertyMetadata(typeof(CommoditySearchTextBox)));
        }
        public CommoditySearchTextBox()
            : base()
        {
        }
    }
}
