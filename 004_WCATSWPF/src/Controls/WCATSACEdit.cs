/*
 * A WPF autocomplete symbol box. The outer control's Text holds the full symbol, and the inner
 * template TextBox shows what the user types. A key-up that is not navigation marks a search as
 * pending and starts a 20 ms dispatcher timer. The timer runs the search once typing pauses or the
 * text reaches 6 or 8 characters. The search fills CommodityList with at most 15 matches, filtered
 * by type and exchange. Closing the popup commits the selected row as Commodity, and that rewrites
 * both texts.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;
using WCATSWPF.Common;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;
using DordeRo.Controls;

namespace WCATSWPF.Controls
{
    /// <summary>
    /// The template must supply these named parts; OnApplyTemplate looks each one up and tolerates
    /// a missing part only where it checks for null.
    /// </summary>
    [TemplatePart(Name = "PART_TextBox", Type = typeof(TextBox))]
    [TemplatePart(Name = "PART_Popup", Type = typeof(Popup))]
    [TemplatePart(Name = "PART_Datagrid", Type = typeof(DataGrid))]
    [TemplatePart(Name = "PART_Grid", Type = typeof(Grid))]
    public class WCATSACEdit:WatermarkTextBox,  System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Holds the chosen commodity; it is written only through the private Commodity setter,
        /// which also syncs both texts and raises PropertyChanged.
        /// </summary>
        public static DependencyProperty CommodityProperty =
            DependencyProperty.Register("Commodity", typeof(ModelCATSEditCommodity),
                                        typeof(WCATSACEdit), new PropertyMetadata(null));
        public static readonly DependencyProperty CommodityListProperty =
          DependencyProperty.Register("CommodityList", typeof(ObservableRangeCollection<ModelCATSEditCommodity>),
                                      typeof(WCATSACEdit), new PropertyMetadata(null));
       
        /// <summary>
        /// Comma-separated commodity types; the change callback splits it into AcceptTypesList, and
        /// an empty string turns the type filter off.
        /// </summary>
        public static readonly DependencyProperty AcceptTypesProperty =
           DependencyProperty.Register("AcceptTypes", typeof(string), typeof(WCATSACEdit),
                                       new PropertyMetadata(string.Empty, OnAcceptTypesChanged));

        /// <summary>
        /// Comma-separated exchanges to reject in Search; split into ExcludeExchangeList by its
        /// callback.
        /// </summary>
        public static readonly DependencyProperty ExcludeExchangesProperty =
          DependencyProperty.Register("ExcludeExchanges", typeof(string), typeof(WCATSACEdit),
                                      new PropertyMetadata(string.Empty, OnExcludeExchangesChanged));

        /// <summary>
        /// Comma-separated exchanges to allow in Search; when non-empty, any commodity on an
        /// exchange outside this list is dropped.
        /// </summary>
        public static readonly DependencyProperty IncludeExchangesProperty =
         DependencyProperty.Register("IncludeExchanges", typeof(string), typeof(WCATSACEdit),
                                     new PropertyMetadata(string.Empty, OnIncludeExchangesChanged));


        internal const string PART_TextBox = "PART_TextBox";

        internal const string PART_Popup = "PART_Popup";

        internal const string PART_Datagrid = "PART_Datagrid";

        internal const string PART_Grid = "PART_Grid";

        /// <summary>
        /// Template parts stay null until OnApplyTemplate runs, so handlers that touch them first
        /// check TextBox or Popup.
        /// </summary>
        private WatermarkTextBox TextBox;

        private Popup Popup;

        private DataGrid Datagrid;

        private Grid Grid;

        /// <summary>
        /// Chooses whether the inner box shows SymbolFull or Symbol after a commodity is committed.
        /// </summary>
        public static readonly DependencyProperty IsShowExchangeProperty =
           DependencyProperty.Register("IsShowExchange", typeof(bool), typeof(WCATSACEdit),
                                       new PropertyMetadata(false));

        public static readonly DependencyProperty IsShowNameProperty =
           DependencyProperty.Register("IsShowName", typeof(bool), typeof(WCATSACEdit),
                                       new PropertyMetadata(true));

        /// <summary>
        /// When set to a non-empty list, a restricted indexer is built in the background and
        /// replaces the global one for Search.
        /// </summary>
        public static readonly DependencyProperty CandidateSymbolsProperty =
            DependencyProperty.Register("CandidateSymbols", typeof(List<string>), typeof(WCATSACEdit),
                                        new PropertyMetadata(null, OnCandidateSymbolsChanged));

        /// <summary>
        /// Passed straight to the indexer's Search on every query; its change callback does
        /// nothing.
        /// </summary>
        public static readonly DependencyProperty AcctTypeProperty =
            DependencyProperty.Register("AcctType", typeof(string), typeof(WCATSACEdit),
                                        new PropertyMetadata(string.Empty, OnAcctTypeChanged));




        /// <summary>
        /// Each instance gets its own result collection here, since the registered default for
        /// CommodityListProperty is null.
        /// </summary>
        public WCATSACEdit()
        {
            CommodityList = new ObservableRangeCollection<ModelCATSEditCommodity>();
            this.LostFocus += WCATSACEdit_LostFocus;
            this.TextChanged += WCATSACEdit_TextChanged;
            this.GotKeyboardFocus += WCATSACEdit_GotKeyboardFocus;
        }

        /// <summary>
        /// Forwards keyboard focus from the outer control to the inner text box, so typing lands in
        /// the template part.
        /// </summary>
        private void WCATSACEdit_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (TextBox == null)
                return;
            TextBox.Focus();
        }

        private void WCATSACEdit_LostFocus(object sender, RoutedEventArgs e)
        {
            ClosePopup();
        }

        /// <summary>
        /// TextChanged is a routed event, so edits in the inner box bubble up here too; the
        /// OriginalSource check keeps only changes to this control's own Text, such as a binding
        /// update. In that case the text is looked up as a commodity code and committed.
        /// </summary>
        private void WCATSACEdit_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (TextBox == null)
                return;
            if (TextBox.Text != this.Text && e.OriginalSource != TextBox)
            {
                Commodity com = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(this.Text);
                UpdateCommodity(com);
            }
        }

        /// <summary>
        /// Grid's DataContext is set to the control so template bindings resolve against its
        /// properties. A Text value assigned before the template existed is then resolved into a
        /// Commodity once the inner box is available.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            TextBox = this.GetTemplateChild(PART_TextBox) as WatermarkTextBox;
            if (TextBox != null)
            {
                TextBox.PreviewKeyDown += TextBox_PreviewKeyDown;
                TextBox.PreviewKeyUp += TextBox_PreviewKeyUp;
            }
            Popup = this.GetTemplateChild(PART_Popup) as Popup;
            if (Popup != null)
            {
                Popup.Opened += Popup_Opened;
                Popup.Closed += Popup_Closed;

            }
            Datagrid = this.GetTemplateChild(PART_Datagrid) as DataGrid;
            Grid = this.GetTemplateChild(PART_Grid) as Grid;
            if (Grid != null)
            {
                Grid.DataContext = this;
            }

            if (TextBox != null && TextBox.Text != this.Text)
            {
                Commodity com = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(this.Text);
                UpdateCommodity(com);
            }

        }

        private void Popup_Opened(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Any pending search runs first so the grid reflects the latest typed text before its
        /// selection is read. With no row selected, Commodity becomes null and RefreshSymbol clears
        /// the box.
        /// </summary>
        private void Popup_Closed(object sender, EventArgs e)
        {

            DoSearchIfNeed();
            ModelCATSEditCommodity comm = this.Datagrid.SelectedItem as ModelCATSEditCommodity;
            this.Commodity = comm;
            RefreshSymbol();
        }

        /// <summary>
        /// Up and Down are consumed because PreviewKeyDown already moved the grid selection. Enter
        /// closes the popup, and its Closed handler commits the row. Tab, Escape and modifier keys
        /// leave the search state alone.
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
                case Key.Escape:

                    break;
                case Key.LWin:
                case Key.RWin:
                case Key.LeftCtrl:
                case Key.RightCtrl:
                case Key.LeftAlt:
                case Key.RightAlt:
                    break;
                default:
                    // Any other key-up stamps the time and sets the pending flag. It also clears
                    // the selection so DoSearch can preselect the top match of the new results,
                    // then arms the timer.
                    _LatestSymbolFilterTime = DateTime.Now;
                    lock (_NeedToSearchLock)
                    {
                        _IsNeedToSearch = true;
                    }
                    this.Datagrid.SelectedIndex = -1;
                    OperateSymbolFilterTimer(true);
                    break;
            }
        }

        /// <summary>
        /// Set by key-ups and cleared by DoSearchIfNeed; this lets the timer and the popup close
        /// share a single pending search.
        /// </summary>
        private bool _IsNeedToSearch = false;

        private DateTime _LatestSymbolFilterTime = DateTime.MinValue;

        private object _NeedToSearchLock = new object();

        /// <summary>
        /// Created on the first key-up and then only enabled or disabled, never replaced.
        /// </summary>
        private DispatcherTimer _SymbolFilterTimer = null;

        private object _TimerLock = new object();

        /// <summary>
        /// Runs the search at most once per pending flag. Whichever of the timer tick or the popup
        /// close comes first does the work, and the other finds the flag already cleared.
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
        /// The first call with true builds and starts the timer. Later calls only toggle IsEnabled,
        /// so the Tick handler is attached once.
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
                                // Fires when the Milliseconds part of the time since the last
                                // key-up is at least 100, or immediately when the inner text is 6
                                // or 8 characters long. The search is queued on the dispatcher and
                                // the timer is paused until the next key-up.
                                if (DateTime.Now.Subtract(_LatestSymbolFilterTime).Milliseconds >= 100 ||
                                    (!string.IsNullOrEmpty(TextBox.Text) && (TextBox.Text.Length == 6 || TextBox.Text.Length == 8)))
                                {

                                    Dispatcher.BeginInvoke(new Action(() =>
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
        /// After refreshing the results, the first row is preselected if nothing is selected. This
        /// way Enter or losing focus commits the top match.
        /// </summary>
        private void DoSearch()
        {
            Search(TextBox.Text);
            if (this.Datagrid.SelectedIndex < 0 && Datagrid.Items.Count > 0)
            {
                this.Datagrid.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Down opens the popup and advances the selection, so from -1 it goes to row 0. Up stops
        /// at row 0. Enter is swallowed while the popup is open, and the matching key-up closes it.
        /// </summary>
        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {

                case Key.Down:
                    OpenPopup();
                    this.Datagrid.SelectedIndex = this.Datagrid.SelectedIndex + 1;
                    break;
                case Key.Up:
                    if (this.Datagrid.SelectedIndex > 0)
                    {
                        this.Datagrid.SelectedIndex = this.Datagrid.SelectedIndex - 1;
                    }
                    break;
                case Key.Enter:
                    if (this.Popup.IsOpen)
                    {
                        e.Handled = true;
                    }
                    break;

                case Key.Tab:
                case Key.Escape:
                    break;
                case Key.LWin:
                case Key.RWin:
                case Key.LeftCtrl:
                case Key.RightCtrl:
                case Key.LeftAlt:
                case Key.RightAlt:
                    break;

                // Ordinary typing keys get the base handling and open the popup. The search itself
                // waits for the key-up and the timer.
                default:
                    base.OnPreviewKeyDown(e);
                    OpenPopup();
                    break;
            }
        }

        /// <summary>
        /// Queries the candidate indexer when one is set, or else the global instance. Each of the
        /// three filters applies only when its list is non-empty. For example, with AcceptTypes
        /// "A,B" and IncludeExchanges empty, a commodity of type "C" is dropped whatever its
        /// exchange. Only the first 15 hits replace the list contents.
        /// </summary>
        public void Search(string text)
        {
            IEnumerable<Commodity> finds = (CandidateComodityIndexer ?? CommodityIndexer.GetInstance()).Search(text,
                x =>
                {
                    if (AcceptTypesList.Any())
                    {
                        if (!AcceptTypesList.Contains(x.m_strCommodityType))
                            return false;
                    }
                    if (ExcludeExchangeList.Any())
                    {
                        if (ExcludeExchangeList.Contains(x.m_strExchange))
                            return false;
                    }
                    if (IncludeExchangeList.Any())
                    {
                        if (!IncludeExchangeList.Contains(x.m_strExchange))
                            return false;
                    }
                    return true;
                }, AcctType);
            CommodityList.ReplaceRange(finds.Take(15).Select(x => new ModelCATSEditCommodity(x)));
        }
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(name));
        }

        #region Commodity update




        /// <summary>
        /// A null lookup result still yields a non-null, empty model rather than null. A found
        /// commodity replaces the current one only when its code differs from the current
        /// SymbolFull, which avoids repeated change notifications for the same symbol.
        /// </summary>
        private void UpdateCommodity(Commodity commodity)
        {
            if (commodity != null)
            {
                if (this.Commodity == null || (Commodity.SymbolFull != commodity.m_strCommodityCode))
                {
                    this.Commodity = new ModelCATSEditCommodity(commodity);
                }
            }
            else
            {
                this.Commodity = new ModelCATSEditCommodity();
            }
        }
        #endregion

        #region Private Helper
        /// <summary>
        /// Reports false before the template is applied or when the template has no popup.
        /// </summary>
        public bool IsPopupOpen
        {
            get { return Popup != null ? Popup.IsOpen : false; }
        }
        private void OpenPopup()
        {
            if (Popup != null && !Popup.IsOpen)
            {
                Popup.IsOpen = true;
            }
        }

        private void ClosePopup()
        {
            if (Popup != null && Popup.IsOpen)
            {
                Popup.IsOpen = false;
            }
        }

        /// <summary>
        /// After a commit, the inner box shows the chosen symbol fully selected, so the next
        /// keystroke replaces it.
        /// </summary>
        private void RefreshSymbol()
        {
            if (Commodity == null)
            {
                TextBox.Text = string.Empty;
            }
            else
            {
                TextBox.Text = IsShowExchange ? Commodity.SymbolFull : Commodity.Symbol;
                TextBox.SelectAll();
            }
        }

        #endregion

        #region Public Properties

        public ObservableRangeCollection<ModelCATSEditCommodity> CommodityList
        {
            get { return (ObservableRangeCollection<ModelCATSEditCommodity>)GetValue(CommodityListProperty); }
            set { SetValue(CommodityListProperty, value); }
        }

        /// <summary>
        /// The private setter keeps the dependency property, both texts and INotifyPropertyChanged
        /// listeners in step. Changing the commodity outside this class therefore means going
        /// through UpdateCommodity or the popup.
        /// </summary>
        public ModelCATSEditCommodity Commodity { get { return (ModelCATSEditCommodity)GetValue(CommodityProperty); } private set { SetValue(CommodityProperty, value); UpdateTextProperty(value); OnPropertyChanged("Commodity"); } }

        /// <summary>
        /// The outer Text always receives SymbolFull, while the inner box gets Symbol or SymbolFull
        /// depending on IsShowExchange. Setting Text here raises TextChanged, which the handler
        /// above may answer with a lookup of the same code.
        /// </summary>
        private void UpdateTextProperty(ModelCATSEditCommodity commodity)
        {
            if (commodity == null && this.Text != string.Empty)
            {
                this.SetValue(System.Windows.Controls.TextBox.TextProperty, string.Empty);
            }
            else if (commodity != null && this.Text != commodity.SymbolFull)
            {
                this.SetValue(System.Windows.Controls.TextBox.TextProperty, commodity.SymbolFull);
            }

            if (commodity == null && this.TextBox.Text != string.Empty)
            {
                this.TextBox.Text = string.Empty;
            }
            else if (commodity != null && this.TextBox.Text != commodity.Symbol)
            {
                this.TextBox.Text = IsShowExchange ? commodity.SymbolFull : commodity.Symbol;
            }


        }

        /// <summary>
        /// When non-null, this limits Search to the commodities built from CandidateSymbols.
        /// </summary>
        protected CommodityIndexer CandidateComodityIndexer
        {
            get;
            set;
        }

        public string AcceptTypes
        {
            get { return (string)GetValue(AcceptTypesProperty); }
            set { SetValue(AcceptTypesProperty, value); }
        }

        public string ExcludeExchanges
        {
            get { return (string)GetValue(ExcludeExchangesProperty); }
            set { SetValue(ExcludeExchangesProperty, value); }
        }

        public string IncludeExchanges
        {
            get { return (string)GetValue(IncludeExchangesProperty); }
            set { SetValue(IncludeExchangesProperty, value); }
        }

        /// <summary>
        /// These start empty so every filter is off until its comma-separated property is set.
        /// </summary>
        protected IEnumerable<string> AcceptTypesList { get; set; } = new List<string>();

        protected IEnumerable<string> ExcludeExchangeList { get; set; } = new List<string>();

        protected IEnumerable<string> IncludeExchangeList { get; set; } = new List<string>();

        public bool IsShowExchange
        {
            get { return (bool)GetValue(IsShowExchangeProperty); }
            set { SetValue(IsShowExchangeProperty, value); }
        }

        public bool IsShowName
        {
            get { return (bool)GetValue(IsShowNameProperty); }
            set { SetValue(IsShowNameProperty, value); }
        }

        public string AcctType
        {
            get { return (string)GetValue(AcctTypeProperty); }
            set { SetValue(AcctTypeProperty, value); }
        }  

        public List<string> CandidateSymbols
        {
            get { return (List<string>)GetValue(CandidateSymbolsProperty); }
            set { SetValue(CandidateSymbolsProperty, value); }
        }

        /// <summary>
        /// Splits on commas only, without trimming. "A, B" yields "A" and " B", and entries must
        /// match commodity values exactly.
        /// </summary>
        private static void OnAcceptTypesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            WCATSACEdit edit = d as WCATSACEdit;
            string newValue = e.NewValue as string;
            edit.AcceptTypesList = !string.IsNullOrEmpty(newValue) ? newValue.Split(',').ToList() : new List<string>();
        }

        private static void OnExcludeExchangesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            WCATSACEdit edit = d as WCATSACEdit;
            string newValue = e.NewValue as string;
            edit.ExcludeExchangeList = !string.IsNullOrEmpty(newValue) ? newValue.Split(',').ToList() : new List<string>();
        }

        private static void OnIncludeExchangesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            WCATSACEdit edit = d as WCATSACEdit;
            string newValue = e.NewValue as string;
            edit.IncludeExchangeList = !string.IsNullOrEmpty(newValue) ? newValue.Split(',').ToList() : new List<string>();
        }

        /// <summary>
        /// A non-empty list is resolved to commodities on a background task, with unknown symbols
        /// dropped, and the indexer is swapped in when that task finishes. Until then, Search uses
        /// the previous indexer. A null or empty list installs an indexer over no commodities,
        /// which is non-null, so Search does not fall back to the global instance.
        /// </summary>
        private static void OnCandidateSymbolsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            WCATSACEdit edit = d as WCATSACEdit;
            List<string> newValue = e.NewValue as List<string>;
            if (newValue != null && newValue.Count > 0)
            {
                Task.Factory.StartNew(new System.Action(() =>
                   {
                       CommodityIndexer indexer = new CommodityIndexer(
                            newValue.Select(x => CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(x)).Where(x => x != null).ToList());
                       edit.CandidateComodityIndexer = indexer;
                   }));
            }
            else
            {
                edit.CandidateComodityIndexer = new CommodityIndexer(new List<Commodity>(0));
            }
        }
        private static void OnAcctTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }
        #endregion

    }


}
