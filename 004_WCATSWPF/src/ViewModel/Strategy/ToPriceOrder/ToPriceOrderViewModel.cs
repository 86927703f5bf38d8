/*
 * View model for a strategy page that offers six price-triggered order types as tabs, each tab
 * building its own content view model on first use and receiving this object as its parent.
 * Changing the selected tab maps the tab's header resource key to a DJXDStrategeSubType held in
 * the `type` field, and sets the dialog title and the help text; the add command and the position
 * double-click handler rely on that field. Export writes a header-only CSV template for the
 * current tab's subtype, and import passes the current tab content to ToPriceOrderHelper. Whether
 * the help panel shows at start comes from a global system parameter, and closing the panel saves
 * "0" to it.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using Microsoft.Win32;
using WCATSWPF.Common;
using WCATSWPF.Common.Mvvm;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Mine;
using Application = System.Windows.Application;
using CommonDialog = System.Windows.Forms.CommonDialog;
using DialogResult = System.Windows.Forms.DialogResult;
using FileDialog = System.Windows.Forms.FileDialog;
using SaveFileDialog = System.Windows.Forms.SaveFileDialog;

namespace WCATSWPF.ViewModel.Strategy.ToPriceOrder
{
    public class ToPriceOrderViewModel : FrameViewModelEx, IShowPosition
    {
        /// <summary>
        /// Resource keys used as tab headers; SetSubType, _TitleHelpMap and the export file names
        /// all compare against these same strings, so a changed key must be changed everywhere it
        /// is matched.
        /// </summary>
        public static string ZFCG => "Res_MoreThan";
        public static string DFCG => "Res_MoreThan_DieFuChaoGuo";
        public static string SZQS => "Res_UpTrend";
        public static string XDQS => "Res_DownTrend";
        public static string CGHL => "Res_HighAndLow";
        public static string CDFT => "Res_BottomBounce_TanDiFanDan";
        #region 各选项卡的帮助内容
        /// <summary>
        /// Help resource keys for the help panel, paired one-to-one with the tab keys above through
        /// _TitleHelpMap.
        /// </summary>
        public static string ZFCGDesc => "Res_IncreaseOverWhenThePriceOfTheMonitoringObjectIncreasesByMoreThan";
        public static string DFCGDesc => "Res_DropMoreThanWhenThePriceDropOfTheMonitoringObjectExceedsThe";
        public static string SZQSDesc => "Res_RisingTrendWhenThePriceOfTheMonitoringObjectRisesMoreThanCertain";
        public static string XDQSDesc => "Res_DownwardTrendWhenThePriceOfTheMonitoredObjectFallsMoreThan";
        public static string CGHLDesc => "Res_RushUpAndFallWhenThePriceOfTheMonitoringObjectRisesMoreThanThe";
        public static string CDFTDesc => "Res_BottomingReboundWhenThePriceOfTheMonitoredObjectFallsMoreThanThe";
        #endregion
        /// <summary>
        /// Maps a tab header key to its help key; GetHelpText returns an empty string for any title
        /// not listed here.
        /// </summary>
        private readonly IDictionary<string, string> _TitleHelpMap = new Dictionary<string, string>()
        {
            { ZFCG,ZFCGDesc },
            { DFCG,DFCGDesc },
            { SZQS,SZQSDesc },
            { XDQS,XDQSDesc },
            { CGHL,CGHLDesc }, 
            { CDFT,CDFTDesc }
        };

        /// <summary>
        /// Overrides the base class value; how the two regions are laid out is decided in
        /// FrameViewModelEx.
        /// </summary>
        public override int LayoutRegionCount => 2;
        /// <summary>
        /// Whether closing the help panel should first show a reminder; it starts from the saved
        /// setting and is cleared after the first reminder, so the reminder shows at most once per
        /// instance.
        /// </summary>
        bool _IsNeedPromptUserAbountHelpInfo = false;
        /// <summary>
        /// The PropertyChanged handler is attached before the tabs are added and before SelectedTab
        /// is set, so a change notification from setting SelectedTab below reaches
        /// ToPriceOrderViewModel_PropertyChanged and fills the title, `type` and the help text.
        /// </summary>
        public ToPriceOrderViewModel()
        {
            // A missing setting falls back to "1", so help is shown on first use; a stored "0"
            // (written by SaveParam) or any value other than "1" hides it.
            _IsNeedPromptUserAbountHelpInfo = GetParam(SettingConst.Strategy_HelpPrompt, "1") == "1" ? true : false;
            this.IsShowHelpInfo = _IsNeedPromptUserAbountHelpInfo;
            PropertyChanged += ToPriceOrderViewModel_PropertyChanged;
            // Header holds a resource key, not display text; the Generator defers creating the
            // content view model until the tab needs it, so a tab's Content can be null before
            // that.
            AppendTab(
                new TabHeaderedContentViewModel()
                {
                    Header = ZFCG,
                    Generator = new ContentGenerator(()=>new UpOverViewModel(this))
                });

            AppendTab(
                new TabHeaderedContentViewModel()
                {
                    Header = DFCG,
                    Generator = new ContentGenerator(() => new DownOverViewModel(this))
                });

            AppendTab(
                new TabHeaderedContentViewModel()
                {
                    Header = SZQS,
                    Generator = new ContentGenerator(() => new RasingTrendViewModel(this))
                });
            AppendTab(
                new TabHeaderedContentViewModel()
                {
                    Header = XDQS,
                    Generator = new ContentGenerator(() => new FallTrendViewModel(this))
                });

            AppendTab(
                new TabHeaderedContentViewModel()
                {
                    Header = CGHL,
                    Generator = new ContentGenerator(() => new FallDownViewModel(this))
                });
            AppendTab(
               new TabHeaderedContentViewModel()
               {
                   Header = CDFT,
                   Generator = new ContentGenerator(() => new BounceBackViewModel(this))
               });

            // Selects the first of the six tabs, the ZFCG tab, which matches the SZTP default of
            // `type`.
            SelectedTab = Tabs.FirstOrDefault();

            // Subscribed after all six tabs are appended; a tab appended later would not get
            // Tab_PropertyChanged.
            foreach (var item in Tabs)
            {
                ((TabHeaderedContentViewModel)item).PropertyChanged += Tab_PropertyChanged;
            }

            // Adds handlers each time it runs, so it is called once, from the constructor.
            FillPosition();
        }

        /// <summary>
        /// Registers two handlers: one refreshes the current tab's asset view when positions are
        /// switched on, the other opens a prefilled add dialog when a position row is
        /// double-clicked.
        /// </summary>
        private void FillPosition()
        {
            this.PropertyChanged += (sender, e) =>
            {
                // The handler is attached to this instance, so this guard only drops notifications
                // with some other sender.
                if (!(sender is ToPriceOrderViewModel))
                {
                    return;
                }
                // Any exception from the refresh is caught and dropped here, so it does not
                // propagate out of the IsShowPosition setter.
                try
                {
                    if (e.PropertyName == nameof(IsShowPosition))
                    {
                        // Content is null until the tab's generator has run, or when it is not a
                        // ToPriceOrderStrategyCategoryBase; either way nothing is refreshed.
                        var content = (this.SelectedTab as TabHeaderedContentViewModel)?.Content as ToPriceOrderStrategyCategoryBase<ToPriceOrderViewModel>;
                        if (content == null)
                        {
                            return;
                        }
                        // Only switching positions on triggers a refresh; switching them off does
                        // nothing here.
                        if (IsShowPosition)
                        {
                            content.RaiseAccountAssetViewChanged();
                        }
                    }
                }
                catch (System.Exception)
                {

                }
            };

            // Registered with this instance as recipient and the position view's double-click
            // token; the message carries the clicked row and the view it came from.
            Messenger.Default.Register<DoubleClickEntry>(
                            this, AccountStockPositionView.DoubleClickToken, (item) =>
                            {
                                var content = (this.SelectedTab as TabHeaderedContentViewModel)?.Content as ToPriceOrderStrategyCategoryBase<ToPriceOrderViewModel>;
                                if (content == null)
                                {
                                    return;
                                }
                                // Ignores empty messages and double-clicks from position views
                                // that do not belong to the current tab's content, as judged by
                                // IsSameView.
                                if (item?.Item == null || !content.IsSameView(item.View))
                                {
                                    return;
                                }

                                // The dialog's subtype is read from the tab content, while the
                                // switch below chooses the parameter type from the `type` field.
                                var vm = new ToPriceOrderAddViewModel(content.StrategeSubType, OprationTypeEnum.Add);

                                // The row may be a stock position or a credit position; the `as`
                                // chain takes whichever type matches.
                                var accountPost = item.Item as AccountStockPositionViewModel ?? item.Item as AccountCreditPositionViewModel;
                                vm.SetAccount(accountPost.Account, accountPost.AccountType);
                                vm.SymbolFull = accountPost.SymbolFull;
                                // Prefills the available quantity cut to an int, for example
                                // 1500.0 becomes 1500.
                                vm.TradeAmount = (int)accountPost.EnabledQty;
                                // "2" is the sell code listed in the CSV template headers, so a
                                // double-clicked holding is prefilled as a sell order.
                                vm.TradeSide = "2";
                                // Sets the monitored symbol to the traded symbol; each cast must
                                // match the parameter view model that ToPriceOrderAddViewModel
                                // builds for that subtype, or an InvalidCastException is thrown.
                                switch (type)
                                {
                                    case DJXDStrategeSubType.SZTP:
                                        ((UpOverParamViewModel)vm.ParamViewModel).MoniterSymbolFull = accountPost.SymbolFull;
                                        break;

                                    case DJXDStrategeSubType.XDTP:
                                        ((DownOverParamViewModel)vm.ParamViewModel).MoniterSymbolFull = accountPost.SymbolFull;
                                        break;
                                    case DJXDStrategeSubType.SZQS:
                                        ((RasingTrendParamViewModel)vm.ParamViewModel).MoniterSymbolFull = accountPost.SymbolFull;
                                        break;
                                    case DJXDStrategeSubType.XDQS:
                                        ((FallTrendParamViewModel)vm.ParamViewModel).MoniterSymbolFull = accountPost.SymbolFull;
                                        break;
                                    case DJXDStrategeSubType.CGHL:
                                        ((FallDownParamViewModel)vm.ParamViewModel).MoniterSymbolFull = accountPost.SymbolFull;
                                        break;
                                    case DJXDStrategeSubType.CDFT:
                                        ((BounceBackParamViewModel)vm.ParamViewModel).MoniterSymbolFull = accountPost.SymbolFull;
                                        break;
                                    case DJXDStrategeSubType.DLXD:
                                        ((EstimatedTotalAmountExceededParamViewModel)vm.ParamViewModel).MoniterSymbolFull = accountPost.SymbolFull;
                                        break;
                                    case DJXDStrategeSubType.ZZZY:
                                        ((ToTargetProfitRiseParamViewModel)vm.ParamViewModel).MoniterSymbolFull = accountPost.SymbolFull;
                                        break;
                                    case DJXDStrategeSubType.XQZY:
                                        ((ToTargetProfitHighStopParamViewModel)vm.ParamViewModel).MoniterSymbolFull = accountPost.SymbolFull;
                                        break;
                                    case DJXDStrategeSubType.DZZS:
                                        ((ToTargetLossDropParamViewModel)vm.ParamViewModel).MoniterSymbolFull = accountPost.SymbolFull;
                                        break;
                                    case DJXDStrategeSubType.ZZZS:
                                        ((ToTargetLossHighPointParamViewModel)vm.ParamViewModel).MoniterSymbolFull = accountPost.SymbolFull;
                                        break;
                                }

                                // Blocks in a modal window until the dialog's view model asks to
                                // close.
                                ShowDlg(vm);
                            });
        }

        /// <summary>
        /// Turns a tab header key into a subtype by exact string comparison, for example
        /// "Res_UpTrend" gives SZQS; a blank or unmatched name leaves `type` as it was.
        /// </summary>
        private void SetSubType(string selectedTabName)
        {
            if (string.IsNullOrWhiteSpace(selectedTabName))
            {
                return;
            }

            if (selectedTabName == ToPriceOrderViewModel.ZFCG)
            {
                type = DJXDStrategeSubType.SZTP;
            }
            else if (selectedTabName == ToPriceOrderViewModel.DFCG)
            {
                type = DJXDStrategeSubType.XDTP;
            }
            else if (selectedTabName == ToPriceOrderViewModel.SZQS)
            {
                type = DJXDStrategeSubType.SZQS;
            }
            else if (selectedTabName == ToPriceOrderViewModel.XDQS)
            {
                type = DJXDStrategeSubType.XDQS;
            }
            else if (selectedTabName == ToPriceOrderViewModel.CGHL)
            {
                type = DJXDStrategeSubType.CGHL;
            }
            else if (selectedTabName == ToPriceOrderViewModel.CDFT)
            {
                type = DJXDStrategeSubType.CDFT;
            }
        }

        /// <summary>
        /// Runs for every property change on every tab; whenever the sender tab is selected, `type`
        /// is re-derived from its DisplayName.
        /// </summary>
        void Tab_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (sender is TabHeaderedContentViewModel)
            {
                var tabHeaderContent = sender as TabHeaderedContentViewModel;
                if (tabHeaderContent != null && tabHeaderContent.IsSelected)
                {
                    // SetSubType changes `type` only when DisplayName equals one of the six header
                    // keys.
                    SetSubType(tabHeaderContent.DisplayName);
                }
            }

            // On selection changes only, the tab's content hides or restores its layout; tabs
            // whose content has not been generated yet are skipped.
            if (e.PropertyName == nameof(TabHeaderedContentViewModel.IsSelected))
            {
                var tabHeaderContent = sender as TabHeaderedContentViewModel;
                if (tabHeaderContent == null || tabHeaderContent.Content == null)
                {
                    return;
                }
                if (tabHeaderContent.Content is BaseViewModel)
                {
                    var strategy = tabHeaderContent.Content as BaseViewModel;
                    if (strategy != null)
                    {
                        // The tab losing selection hides its layout and the one gaining it
                        // restores it, since both tabs raise IsSelected changes.
                        if (!tabHeaderContent.IsSelected)
                        {
                            strategy.LayoutInvisible();
                        }
                        else
                        {
                            strategy.RecoverLayoutVisible();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Keeps SelectedTabTitle, `type` and CurrentHelpText in step with SelectedTab, matching
        /// the property by the literal name "SelectedTab".
        /// </summary>
        private void ToPriceOrderViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SelectedTab")
            {
                if (this.SelectedTab != null)
                {
                    var tabItem = this.SelectedTab as TabHeaderedContentViewModel;
                    if (tabItem != null)
                    {
                        // The header is the resource key, so SelectedTabTitle holds a key such as
                        // "Res_MoreThan", which ShowDlg uses as the window title and GetHelpText
                        // uses as its lookup key.
                        this.SelectedTabTitle = tabItem.Header as string;
                        SetSubType(this.SelectedTabTitle);
                    }
                    else
                    {
                        // A selection that is not a TabHeaderedContentViewModel clears the title,
                        // and GetHelpText then yields an empty string; `type` is left unchanged.
                        this.SelectedTabTitle = string.Empty;
                    }
                }
                else
                {
                    this.SelectedTabTitle = string.Empty;
                }
                CurrentHelpText = GetHelpText(this.SelectedTabTitle);
            }
        }

        /// <summary>
        /// For example "Res_UpTrend" returns
        /// "Res_RisingTrendWhenThePriceOfTheMonitoringObjectRisesMoreThanCertain"; null, empty or
        /// unknown titles return an empty string.
        /// </summary>
        private string GetHelpText(string title)
        {
            if (string.IsNullOrEmpty(title))
            {
                return string.Empty;
            }
            if (this._TitleHelpMap.ContainsKey(title))
            {
                return this._TitleHelpMap[title];
            }
            return string.Empty;
        }
        #region private methods

        /// <summary>
        /// Created on first access and cached, so bindings always get the same command instance.
        /// </summary>
        private ICommand addInstanceCommand;
        /// <summary>
        /// "添加实例" 命令
        /// </summary>
        public ICommand AddInstanceCommand
        {
            get
            {
                if (addInstanceCommand == null)
                {
                    addInstanceCommand = new RelayCommand(o =>
                    {
                        // The command parameter is passed through but DoAddInstance does not use
                        // it.
                        this.DoAddInstance(o);
                    });
                }
                return addInstanceCommand;
            }
        }

        /// <summary>
        /// Uses the subtype of the last selected tab, or SZTP if no tab selection has been handled
        /// yet.
        /// </summary>
        private void DoAddInstance(object paramer)
        {
            ToPriceOrderAddViewModel vm = new ToPriceOrderAddViewModel(type, OprationTypeEnum.Add);
            ShowDlg(vm);
        }

        /// <summary>
        /// Shows the add or edit view model in a modal window 660 by 500, without resizing, centred
        /// on and owned by the main window, titled with the selected tab's key.
        /// </summary>
        private void ShowDlg(ToPriceOrderAddViewModel vm)
        {
            Window tmpWnd = new DefaultWindow
            {
                Title = this.SelectedTabTitle,
                ShowInTaskbar = false,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = Application.Current.MainWindow,
                Width = 660,
                Height = 500,
                Content = vm,
            };
            // Focus is set on Loaded because the named element can only be found once the window's
            // content is loaded; if no "_symbol" element exists, nothing is focused.
            tmpWnd.Loaded += delegate(object sender, RoutedEventArgs arg)
            {
                var symbol = tmpWnd.FindElement<FrameworkElement>("_symbol");
                if (symbol != null)
                {
                    symbol.Focus();
                }
            };
            // Subscribed before ShowDialog because ShowDialog blocks until the window closes;
            // RequestClose is how the view model closes its own window.
            vm.RequestClose += (o, e) => { tmpWnd.Close(); };
            tmpWnd.ShowDialog();
        }

        /// <summary>
        /// Requires a selected tab whose generated content is a ToPriceOrderStrategyCategoryBase;
        /// otherwise the casts throw, and this command has no catch.
        /// </summary>
        private ICommand _ImportCSVCommand;
        public ICommand ImportCSVCommand
        {
            get { return _ImportCSVCommand ?? (_ImportCSVCommand = new RelayCommand(o =>
            {
                ToPriceOrderHelper.DoImportCSVFile((ToPriceOrderStrategyCategoryBase<ToPriceOrderViewModel>)((TabHeaderedContentViewModel)this.SelectedTab).Content);
            })); }
        }

        /// <summary>
        /// 导出CSV模板
        /// </summary>
        private ICommand _ExportCSVCommand;
        public ICommand ExportCSVCommand
        {
            get
            {
                // Reads the subtype from the tab content rather than from `type`; any exception,
                // including a failed cast, is shown in a message box; the command can always
                // execute.
                return _ExportCSVCommand ?? (_ExportCSVCommand = new RelayCommand(param =>
                {
                    try
                    {
                        var vm = (ToPriceOrderStrategyCategoryBase<ToPriceOrderViewModel>)((TabHeaderedContentViewModel)this.SelectedTab).Content;
                        ExportCsVTemplate(vm.StrategeSubType);
                    }
                    catch (System.Exception ex)
                    {
                        MessageBoxUtils.WPFMessageBox.Show(ex.Message, true);
                    }
                }, param => true));
            }
        }

        /// <summary>
        /// 导出CSV模板
        /// </summary>
        /// <param name="type"></param>
        private void ExportCsVTemplate(DJXDStrategeSubType type)
        {
            // The six cases differ only in the default file name and the trigger columns; each
            // writes a single header line and no data rows, and any other subtype does nothing;
            // the parameter `type` hides the field of the same name.
            try
            {
                switch (type)
                {
                    case DJXDStrategeSubType.SZTP:
                        SaveFileDialog sfd = new SaveFileDialog();

                        sfd.DefaultExt = "*.csv";
                        sfd.AddExtension = true;  //是否自动添加后缀名
                        sfd.Filter = "csv files|*.csv";
                        sfd.OverwritePrompt = true;
                        sfd.CheckPathExists = true; //要求必须输入已经存在的路径
                        sfd.Title = "Res_Export";
                        // The default file name is the translated text of the tab's title key, so
                        // the suggested name follows the UI language.
                        sfd.FileName = ResourcesHelper.GetResource("Res_MoreThan");
                        string fName;
                        StringBuilder strHeader = new StringBuilder();
                        // The file is written only when the user confirms, a name is set and
                        // EnsureDirectory returns true for the chosen path.
                        if (sfd.ShowDialog() == DialogResult.OK && sfd.FileName != null && sfd.FileName.EnsureDirectory())
                        {
                            // Opens with append set to false, so an existing file is overwritten;
                            // the GB2312 encoding means a reader must use the same encoding to
                            // read the Chinese headers back.
                            using (StreamWriter sw = new StreamWriter(sfd.FileName, false, System.Text.Encoding.GetEncoding("gb2312")))
                            {
                                // Column order here defines the template; cells are
                                // comma-separated, the line ends with "\n", and bracketed text
                                // lists the codes each column accepts.
                                strHeader.Append("账户类型,");
                                strHeader.Append("账户,");
                                strHeader.Append("监控代码,");              //股票 代码；
                                strHeader.Append("涨幅超过[百分比],");
                                strHeader.Append("证券代码,");              //股票 代码；
                                strHeader.Append("买卖方向[买入:1，卖出:2，融资买入:A，开仓买入:FA，开仓卖出:FB，平仓买入:FC，平仓卖出:FD，平今买入:FG，平今卖出:FH，自动买入:FO，自动卖出:FP],");
                                strHeader.Append("目标量,");
                                strHeader.Append("价格类型[自定义|昨收价|开盘价|最高价|最低价|最新价|卖一价|卖二价|卖三价|卖四价|卖五价|买一价|买二价|买三价|买四价|买五价],");
                                strHeader.Append("价格或偏移[价格=自定义:金额，价格=其他:偏移%],");
                                strHeader.Append("套保标志[投机:1，套利:2，套保:3]\n");

                                // Only the text that ExportData.TryFlushBuff produces from the
                                // header builder is written; if it returns false, the file is
                                // still created but left empty.
                                if (ExportData.TryFlushBuff(strHeader,out fName))
                                {
                                    sw.Write(fName);
                                }
                            }
                            // Runs only after the using block has disposed the writer, so the file
                            // is complete before Helpers.ExplorerSelectFile receives its path.
                            Helpers.ExplorerSelectFile(sfd.FileName);
                        }
                        break;

                    // Same layout as the SZTP template, with a drop-percentage column in place of
                    // the rise percentage.
                    case DJXDStrategeSubType.XDTP:
                        SaveFileDialog dlg1 = new SaveFileDialog();

                        dlg1.DefaultExt = "*.csv";
                        dlg1.AddExtension = true;  //是否自动添加后缀名
                        dlg1.Filter = "csv files|*.csv";
                        dlg1.OverwritePrompt = true;
                        dlg1.CheckPathExists = true; //要求必须输入已经存在的路径
                        dlg1.Title = "Res_Export";
                        dlg1.FileName = ResourcesHelper.GetResource("Res_MoreThan_DieFuChaoGuo");
                        string fName1;
                        StringBuilder strHeader1 = new StringBuilder();
                        if (dlg1.ShowDialog() == DialogResult.OK && dlg1.FileName != null && dlg1.FileName.EnsureDirectory())
                        {
                            using (StreamWriter sw = new StreamWriter(dlg1.FileName, false, System.Text.Encoding.GetEncoding("gb2312")))
                            {
                                strHeader1.Append("账户类型,");
                                strHeader1.Append("账户,");
                                strHeader1.Append("监控代码,");              //股票 代码；
                                strHeader1.Append("跌幅超过[百分比],");
                                strHeader1.Append("证券代码,");              //股票 代码；
                                strHeader1.Append("买卖方向[买入:1，卖出:2，融资买入:A，开仓买入:FA，开仓卖出:FB，平仓买入:FC，平仓卖出:FD，平今买入:FG，平今卖出:FH，自动买入:FO，自动卖出:FP],");
                                strHeader1.Append("目标量,");
                                strHeader1.Append("价格类型[自定义|昨收价|开盘价|最高价|最低价|最新价|卖一价|卖二价|卖三价|卖四价|卖五价|买一价|买二价|买三价|买四价|买五价],");
                                strHeader1.Append("价格或偏移[价格=自定义:金额，价格=其他:偏移%],");
                                strHeader1.Append("套保标志[投机:1，套利:2，套保:3]\n");

                                if (ExportData.TryFlushBuff(strHeader1, out fName1))
                                {
                                    sw.Write(fName1);
                                }
                            }
                            Helpers.ExplorerSelectFile(dlg1.FileName);
                        }
                        break;

                    // Trend templates add four trigger columns: amount kind (absolute 1, ratio 2),
                    // amount, monitor price source (specified 1, today's open 2, previous close 3)
                    // and a specified price used only when the source is 1.
                    case DJXDStrategeSubType.SZQS:
                        SaveFileDialog dlg2 = new SaveFileDialog();

                        dlg2.DefaultExt = "*.csv";
                        dlg2.AddExtension = true;  //是否自动添加后缀名
                        dlg2.Filter = "csv files|*.csv";
                        dlg2.OverwritePrompt = true;
                        dlg2.CheckPathExists = true; //要求必须输入已经存在的路径
                        dlg2.Title = "Res_Export";
                        dlg2.FileName = ResourcesHelper.GetResource("Res_UpTrend");
                        string fName2;
                        StringBuilder strHeader2 = new StringBuilder();
                        if (dlg2.ShowDialog() == DialogResult.OK && dlg2.FileName != null && dlg2.FileName.EnsureDirectory())
                        {
                            using (StreamWriter sw = new StreamWriter(dlg2.FileName, false, System.Text.Encoding.GetEncoding("gb2312")))
                            {
                                strHeader2.Append("账户类型,");
                                strHeader2.Append("账户,");
                                strHeader2.Append("监控代码,");              //股票 代码；
                                strHeader2.Append("继续上涨[绝对值:1，偏移比例:2],");
                                strHeader2.Append("上涨量[依据继续上涨的取值],");
                                strHeader2.Append("监控价[指定价:1，今开价:2，昨收价:3],");
                                strHeader2.Append("指定价[监控价=1:金额，监控价=其他:忽略],");
                                strHeader2.Append("证券代码,");              //股票 代码；
                                strHeader2.Append("买卖方向[买入:1，卖出:2，融资买入:A，开仓买入:FA，开仓卖出:FB，平仓买入:FC，平仓卖出:FD，平今买入:FG，平今卖出:FH，自动买入:FO，自动卖出:FP],");
                                strHeader2.Append("目标量,");
                                strHeader2.Append("价格类型[自定义|昨收价|开盘价|最高价|最低价|最新价|卖一价|卖二价|卖三价|卖四价|卖五价|买一价|买二价|买三价|买四价|买五价],");
                                strHeader2.Append("价格或偏移[价格=自定义:金额，价格=其他:偏移%],");
                                strHeader2.Append("套保标志[投机:1，套利:2，套保:3]\n");

                                if (ExportData.TryFlushBuff(strHeader2, out fName2))
                                {
                                    sw.Write(fName2);
                                }
                            }

                            Helpers.ExplorerSelectFile(dlg2.FileName);
                        }
                        break;

                    // Mirrors the SZQS template, with the columns worded for a continued fall.
                    case DJXDStrategeSubType.XDQS:
                        SaveFileDialog dlg3 = new SaveFileDialog();

                        dlg3.DefaultExt = "*.csv";
                        dlg3.AddExtension = true;  //是否自动添加后缀名
                        dlg3.Filter = "csv files|*.csv";
                        dlg3.OverwritePrompt = true;
                        dlg3.CheckPathExists = true; //要求必须输入已经存在的路径
                        dlg3.Title = "Res_Export";
                        dlg3.FileName = ResourcesHelper.GetResource("Res_DownTrend");
                        string fName3;
                        StringBuilder strHeader3 = new StringBuilder();
                        if (dlg3.ShowDialog() == DialogResult.OK && dlg3.FileName != null && dlg3.FileName.EnsureDirectory())
                        {
                            using (StreamWriter sw = new StreamWriter(dlg3.FileName, false, System.Text.Encoding.GetEncoding("gb2312")))
                            {
                                strHeader3.Append("账户类型,");
                                strHeader3.Append("账户,");
                                strHeader3.Append("监控代码,");              //股票 代码；
                                strHeader3.Append("继续下跌[绝对值:1，偏移比例:2],");
                                strHeader3.Append("下跌量[依据继续下跌的取值],");
                                strHeader3.Append("监控价[指定价:1，今开价:2，昨收价:3],");
                                strHeader3.Append("指定价[监控价=1:金额，监控价=其他:忽略],");
                                strHeader3.Append("证券代码,");              //股票 代码；
                                strHeader3.Append("买卖方向[买入:1，卖出:2，融资买入:A，开仓买入:FA，开仓卖出:FB，平仓买入:FC，平仓卖出:FD，平今买入:FG，平今卖出:FH，自动买入:FO，自动卖出:FP],");
                                strHeader3.Append("目标量,");
                                strHeader3.Append("价格类型[自定义|昨收价|开盘价|最高价|最低价|最新价|卖一价|卖二价|卖三价|卖四价|卖五价|买一价|买二价|买三价|买四价|买五价],");
                                strHeader3.Append("价格或偏移[价格=自定义:金额，价格=其他:偏移%],");
                                strHeader3.Append("套保标志[投机:1，套利:2，套保:3]\n");

                                if (ExportData.TryFlushBuff(strHeader3, out fName3))
                                {
                                    sw.Write(fName3);
                                }
                            }

                            Helpers.ExplorerSelectFile(dlg3.FileName);
                        }
                        break;

                    // Same four trigger columns as the trend templates, worded as a pull-back kind
                    // and amount.
                    case DJXDStrategeSubType.CGHL:
                        SaveFileDialog dlg4 = new SaveFileDialog();

                        dlg4.DefaultExt = "*.csv";
                        dlg4.AddExtension = true;  //是否自动添加后缀名
                        dlg4.Filter = "csv files|*.csv";
                        dlg4.OverwritePrompt = true;
                        dlg4.CheckPathExists = true; //要求必须输入已经存在的路径
                        dlg4.Title = "Res_Export";
                        dlg4.FileName = ResourcesHelper.GetResource("Res_HighAndLow");
                        string fName4;
                        StringBuilder strHeader4 = new StringBuilder();
                        if (dlg4.ShowDialog() == DialogResult.OK && dlg4.FileName != null && dlg4.FileName.EnsureDirectory())
                        {
                            using (StreamWriter sw = new StreamWriter(dlg4.FileName, false, System.Text.Encoding.GetEncoding("gb2312")))
                            {
                                strHeader4.Append("账户类型,");
                                strHeader4.Append("账户,");
                                strHeader4.Append("监控代码,");              //股票 代码；
                                strHeader4.Append("回落量类型[绝对值:1，偏移比例:2],");
                                strHeader4.Append("回落量[依据回落量类型的取值],");
                                strHeader4.Append("监控价[指定价:1，今开价:2，昨收价:3],");
                                strHeader4.Append("指定价[监控价=1:金额，监控价=其他:忽略],");
                                strHeader4.Append("证券代码,");              //股票 代码；
                                strHeader4.Append("买卖方向[买入:1，卖出:2，融资买入:A，开仓买入:FA，开仓卖出:FB，平仓买入:FC，平仓卖出:FD，平今买入:FG，平今卖出:FH，自动买入:FO，自动卖出:FP],");
                                strHeader4.Append("目标量,");
                                strHeader4.Append("价格类型[自定义|昨收价|开盘价|最高价|最低价|最新价|卖一价|卖二价|卖三价|卖四价|卖五价|买一价|买二价|买三价|买四价|买五价],");
                                strHeader4.Append("价格或偏移[价格=自定义:金额，价格=其他:偏移%],");
                                strHeader4.Append("套保标志[投机:1，套利:2，套保:3]\n");

                                if (ExportData.TryFlushBuff(strHeader4, out fName4))
                                {
                                    sw.Write(fName4);
                                }
                            }
                            Helpers.ExplorerSelectFile(dlg4.FileName);
                        }
                        break;

                    // Same four trigger columns as the trend templates, worded as a rebound kind
                    // and amount.
                    case DJXDStrategeSubType.CDFT:
                        SaveFileDialog dlg5 = new SaveFileDialog();

                        dlg5.DefaultExt = "*.csv";
                        dlg5.AddExtension = true;  //是否自动添加后缀名
                        dlg5.Filter = "csv files|*.csv";
                        dlg5.OverwritePrompt = true;
                        dlg5.CheckPathExists = true; //要求必须输入已经存在的路径
                        dlg5.Title = "Res_Export";
                        dlg5.FileName = ResourcesHelper.GetResource("Res_BottomBounce_TanDiFanDan");
                        string fName5;
                        StringBuilder strHeader5 = new StringBuilder();
                        if (dlg5.ShowDialog() == DialogResult.OK && dlg5.FileName != null && dlg5.FileName.EnsureDirectory())
                        {
                            using (StreamWriter sw = new StreamWriter(dlg5.FileName, false, System.Text.Encoding.GetEncoding("gb2312")))
                            {
                                strHeader5.Append("账户类型,");
                                strHeader5.Append("账户,");
                                strHeader5.Append("监控代码,");              //股票 代码；
                                strHeader5.Append("反弹量类型[绝对值:1，偏移比例:2],");
                                strHeader5.Append("反弹量[依据反弹量类型的取值],");
                                strHeader5.Append("监控价[指定价:1，今开价:2，昨收价:3],");
                                strHeader5.Append("指定价[监控价=1:金额，监控价=其他:忽略],");
                                strHeader5.Append("证券代码,");
                                strHeader5.Append("买卖方向[买入:1，卖出:2，融资买入:A，开仓买入:FA，开仓卖出:FB，平仓买入:FC，平仓卖出:FD，平今买入:FG，平今卖出:FH，自动买入:FO，自动卖出:FP],");
                                strHeader5.Append("目标量,");
                                strHeader5.Append("价格类型[自定义|昨收价|开盘价|最高价|最低价|最新价|卖一价|卖二价|卖三价|卖四价|卖五价|买一价|买二价|买三价|买四价|买五价],");
                                strHeader5.Append("价格或偏移[价格=自定义:金额，价格=其他:偏移%],");
                                strHeader5.Append("套保标志[投机:1，套利:2，套保:3]\n");

                                if (ExportData.TryFlushBuff(strHeader5, out fName5))
                                {
                                    sw.Write(fName5);
                                }
                            }
                            Helpers.ExplorerSelectFile(dlg5.FileName);
                        }
                        break;
                }

            }
            catch (System.Exception ex)
            {
                // Any failure from the dialog, the encoding or the write is shown with a reminder
                // caption; a file opened before the failure may be left partly written.
                MessageBoxUtils.WPFMessageBox.Show(ex.Message, ResourcesHelper.GetResource("Res_Remind"), true);
            }
        }
        #endregion

        /// <summary>
        /// Bound to the help panel's visibility; starts from the saved setting and is set to false
        /// by CloseHelpCommand.
        /// </summary>
        private bool _IsShowHelpInfo;
        public bool IsShowHelpInfo
        {
            get
            {
                return _IsShowHelpInfo;
            }

            set
            {
                // Like the other setters here, it raises a notification only when the value really
                // changes, so assigning the same value is silent.
                if (_IsShowHelpInfo != value)
                {
                    _IsShowHelpInfo = value;
                    this.OnPropertyChanged("IsShowHelpInfo");
                }
            }
        }

        /// <summary>
        /// Holds the selected tab's resource key, or an empty string when no
        /// TabHeaderedContentViewModel is selected.
        /// </summary>
        private string _SelectedTabTitle;
        public string SelectedTabTitle
        {
            get
            {
                return _SelectedTabTitle;
            }

            set
            {
                if (_SelectedTabTitle != value)
                {
                    _SelectedTabTitle = value;
                    this.OnPropertyChanged("SelectedTabTitle");
                }
            }
        }

        /// <summary>
        /// Recomputed by ToPriceOrderViewModel_PropertyChanged on every SelectedTab change.
        /// </summary>
        private string _CurrentHelpText;
        /// <summary>
        /// 当前的帮助内容
        /// </summary>
        public string CurrentHelpText
        {
            get
            {
                return this._CurrentHelpText;
            }
            set
            {
                if (_CurrentHelpText != value)
                {
                    _CurrentHelpText = value;
                    this.OnPropertyChanged("CurrentHelpText");
                }
            }
        }

        /// <summary>
        /// Setting it to true makes the handler added in FillPosition refresh the current tab's
        /// account asset view.
        /// </summary>
        protected bool _IsShowPosition = false;
        /// <summary>
        /// 是否显示持仓信息
        /// </summary>
        public bool IsShowPosition
        {
            get
            {
                return _IsShowPosition;
            }
            set
            {
                if (_IsShowPosition != value)
                {
                    _IsShowPosition = value;
                    OnPropertyChanged("IsShowPosition");
                }
            }
        }

        /// <summary>
        /// The current subtype; it starts as SZTP to match the first tab and is written only by
        /// SetSubType.
        /// </summary>
        DJXDStrategeSubType type = DJXDStrategeSubType.SZTP;

        private ICommand _CloseHelpCommand;
        public ICommand CloseHelpCommand
        {
            get
            {
                if (_CloseHelpCommand == null)
                {
                    // On the first close it shows a reminder telling where to reopen help, then
                    // hides the panel and saves the setting; the setting is saved again on every
                    // close.
                    _CloseHelpCommand = new RelayCommand((param) =>
                    {
                        if (_IsNeedPromptUserAbountHelpInfo)
                        {
                            MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_ClickTheQuestionMarkIconAtTheTopRightToViewTheHelpInformation"), ResourcesHelper.GetResource("Res_Remind"), true);
                            _IsNeedPromptUserAbountHelpInfo = false;
                        }
                        this.IsShowHelpInfo = false;
                        SaveParam();
                    });
                }
                return _CloseHelpCommand;
            }
        }

        /// <summary>
        /// Always stores "0" for Strategy_HelpPrompt, so the constructor's check yields false once
        /// that value is read back into the global parameters.
        /// </summary>
        private void SaveParam()
        {
            var systemParamValue = new List<CATSBizManager_CSharp.SystemParamValueField>();
            WHelper.AddToSaveSystemParamValueField(systemParamValue, SettingConst.Strategy_HelpPrompt, "0", "", "WCATS");
            WHelper.SaveSystemParamValueField(systemParamValue, false, false);
        }


        /// <summary>
        /// Reads from the global system parameter dictionary and returns defaultValue when the key
        /// is absent, for example "1" for the help prompt on first use.
        /// </summary>
        private static string GetParam(string key, string defaultValue = "")
        {
            var value = GlobalHelper.GetInstance().GlobalSystemParam;
            if (!value.ContainsKey(key))
            {
                return defaultValue;
            }
            return value[key];
        }
    }

}
