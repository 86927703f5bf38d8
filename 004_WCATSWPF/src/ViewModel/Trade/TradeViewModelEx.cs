/*
 * Builds the trading section's tab set from the user's accounts and function privileges. Each tab
 * holds a trading view model that its generator creates on demand. The constructor appends one tab
 * per business whose account type, or whose required privilege, is present. It then selects the
 * first tab and hooks each tab so that selection changes hide or restore that tab's layout.
 * TradeSymbol routes a symbol to a tab by commodity type and exchange, finds that tab by comparing
 * its Header with the title strings held here, and sets its Symbol. IsEQDTradeVisible records
 * whether an EQD account exists and refreshes the tab view when it changes.
 */
using System.Linq;
using System.Windows.Data;
using WCATSWPF.ViewModel.FinancingMargin;
using static System.Ui_zh_Hans;
using CATSBizManager_CSharp;
using System.ComponentModel;
using WCATSWPF.Const;
using WCATSWPF.CATSAdapter;
using WCATSWPF.ViewModel.Trade.Fjy;
using WCATSWPF.ViewModel.Trade.Option;
using WCATSWPF.ViewModel.Trade.Future;
using WCATSWPF.ViewModel.Trade.YLGESS;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Trade
{
    public class TradeViewModelEx : FrameViewModelEx
    {
        /// <summary>
        /// 行情交易
        /// </summary>
        private string _StockComprehensiveTitle { get { return "Res_MarketTrackingOrder"; } }

        /// <summary>
        /// 期货交易
        /// </summary>
        private string _FutureTradeTitle { get { return "Res_FuturesTrading"; } }

        /// <summary>
        /// 全球交易
        /// </summary>
        private string _FutureOverseaTradeTitle { get { return "Res_GlobalFuturesTrading"; } }

        /// <summary>
        /// 期权交易
        /// </summary>
        private string _OptionTradeTitle { get { return "Res_OptionsTrading"; } }

        /// <summary>
        /// 股票交易下单框
        /// </summary>
        private string _StockTradeComponentTitle { get { return "Res_StockOrderBox"; } }

        /// <summary>
        /// 股票交易
        /// </summary>
        private string _StockTradeTitle { get { return "Res_EquityTrading"; } }

        /// <summary>
        /// 基金交易
        /// </summary>
        private string _FJJJTradeTitle { get { return "Res_FundsTrading"; } }

        /// <summary>
        /// 融资融券交易
        /// </summary>
        private string _CreditTradeTitle { get { return "Res_CreditTrading"; } }

        /// <summary>
        /// 权益登记
        /// </summary>
        private string _EQDTradeTitle { get { return "Res_EqdTransaction"; } }

        /// <summary>
        /// T0闪电密
        /// </summary>
        private string _T0TradeTitle { get { return "Res_QuickTrade"; } }

        /// <summary>
        /// 其他业务
        /// </summary>
        private string _OtherBusinessTitle { get { return "Res_OtherBusiness"; } }
        /// <summary>
        /// 债券业务
        /// </summary>
        private string _BondTitle { get { return "Res_BondBusiness"; } }
        /// <summary>
        /// 上海黄金交易所交易
        /// </summary>
        private string _YLGESSTradeTitle { get { return "YLGESS"; } }
        /// <summary>
        /// 交易选项卡
        /// </summary>
        private string _TradeTabTitle { get { return "Res_Trade"; } }

        /// <summary>
        /// Unlike the other titles, this one comes from the statically imported Ui_zh_Hans member.
        /// The field initializer reads it once for each instance.
        /// </summary>
        private string _LendEntrustTitle = Res_ConvertibleLendingBusiness;

        public TradeViewModelEx()
        {
            // The account list is read once here, and every tab condition below tests this same
            // result. Accounts that appear later do not add tabs to this instance.
            var userAccts = CATSAccountInfoAdapter.GetAccountListCopy();

            //股票交易
            AppendTab(new TabHeaderedContentViewModel()
            {
                Header = _StockTradeTitle,
                IconSource = "/WCATSWPF;component/Image/stockexchange.png",
                AccentIconSource = "/WCATSWPF;component/Image/stockexchangeaccent.png",
                Generator = new ContentGenerator(() => { return new TradeStockLayoutComprehensiveViewModel() { DisplayName = _StockTradeTitle }; })
            });

            //信用交易
            if (userAccts.FirstOrDefault(x => CATSBizBase.IsCreditAcct(x.AcctType)) != null
                || (FuncPrivilegeConst.IsVisible(FuncPrivilegeConst.FUNC_TRADEPANEL)
                    && FuncPrivilegeConst.IsEnabled(FuncPrivilegeConst.FUNC_TRADEPANEL)))
            {
                // The stock tab above is appended unconditionally. The credit tab needs either a
                // credit account or the trade panel function being both visible and enabled.
                // FirstOrDefault(...) != null serves only as an existence test.
                AppendTab(new TabHeaderedContentViewModel()
                {
                    Header = _CreditTradeTitle,
                    IconSource = "/WCATSWPF;component/Image/financingmargin.png",
                    AccentIconSource = "/WCATSWPF;component/Image/financingmarginaccent.png",
                    Generator = new ContentGenerator(() => { return new FinancingMarginViewModel() { DisplayName = _CreditTradeTitle }; })
                });
            }

            //债券交易
            if (userAccts.FirstOrDefault(x => CATSBizBase.IsStockAcct(x.AcctType)) != null
                || userAccts.FirstOrDefault(x => CATSBizBase.IsCreditAcct(x.AcctType)) != null
                || (FuncPrivilegeConst.IsVisible(FuncPrivilegeConst.FUNC_TRADEPANEL)
                    && FuncPrivilegeConst.IsEnabled(FuncPrivilegeConst.FUNC_TRADEPANEL)))
            {
                // The bond tab needs a stock or credit account, or the trade panel privilege. The
                // lend and other-business tabs further down use this same condition.
                AppendTab(new TabHeaderedContentViewModel()
                {
                    Header = _BondTitle,
                    IconSource = "/WCATSWPF;component/Image/achievementchart.png",
                    AccentIconSource = "/WCATSWPF;component/Image/achievementchartaccent.png",
                    Generator = new ContentGenerator(() => { return new WCATSWPF.ViewModel.Trade.Bond.BondTradeViewModel() { DisplayName = _BondTitle }; })
                });
            }
            //国内期货
            if (userAccts.FirstOrDefault(x => CATSBizBase.IsFutureAcct(x.AcctType)) != null
                || userAccts.FirstOrDefault(x => CATSBizBase.IsOptionAcct(x.AcctType)) != null
                || (FuncPrivilegeConst.IsVisible(FuncPrivilegeConst.FUNC_TRADEPANEL)
                    && FuncPrivilegeConst.IsEnabled(FuncPrivilegeConst.FUNC_TRADEPANEL)))
            {
                // The futures and options tabs share one condition: a futures or option account,
                // or the trade panel privilege. Either kind of account therefore shows both tabs.
                AppendTab(new TabHeaderedContentViewModel()
                {
                    Header = _FutureTradeTitle,
                    IconSource = "/WCATSWPF;component/Image/futurestrading.png",
                    AccentIconSource = "/WCATSWPF;component/Image/futurestradingaccent.png",
                    Generator = new ContentGenerator(() => { return new TradeFutureLayoutComprehensiveViewModel() { DisplayName = _FutureTradeTitle }; })
                });
            }

            //期权交易
            if (userAccts.FirstOrDefault(x => CATSBizBase.IsFutureAcct(x.AcctType)) != null
                || userAccts.FirstOrDefault(x => CATSBizBase.IsOptionAcct(x.AcctType)) != null
                || (FuncPrivilegeConst.IsVisible(FuncPrivilegeConst.FUNC_TRADEPANEL)
                    && FuncPrivilegeConst.IsEnabled(FuncPrivilegeConst.FUNC_TRADEPANEL)))
            {
                AppendTab(new TabHeaderedContentViewModel()
                {
                    Header = _OptionTradeTitle,
                    IconSource = "/WCATSWPF;component/Image/onlineoptiontrade.png",
                    AccentIconSource = "/WCATSWPF;component/Image/onlineoptiontradeaccent.png",
                    Generator = new ContentGenerator(() => { return new OptionViewModel() { DisplayName = _OptionTradeTitle }; })
                });
            }

            //国外期货
            if (userAccts.FirstOrDefault(x => CATSBizBase.IsESFutureAcct(x.AcctType)) != null)
            {
                // The overseas futures, EQD and YLGESS tabs depend only on their account type, and
                // the trade panel privilege does not add them. Without such an account,
                // TradeSymbol finds no tab for these commodities and returns.
                AppendTab(new TabHeaderedContentViewModel()
                {
                    Header = _FutureOverseaTradeTitle,
                    IconSource = "/WCATSWPF;component/Image/onlinefutureoverseatrade.png",
                    AccentIconSource = "/WCATSWPF;component/Image/onlinefutureoverseatradeaccent.png",
                    Generator = new ContentGenerator(() => { return new FutureOverseaTradeComprehensiveViewModel() { DisplayName = _FutureOverseaTradeTitle }; })
                });
            }
            //权益登记
            if (userAccts.FirstOrDefault(x => CATSBizBase.IsEQDAcct(x.AcctType)) != null)
            {
                AppendTab(new TabHeaderedContentViewModel()
                {
                    Header = _EQDTradeTitle,
                    IconSource = "/WCATSWPF;component/Image/onlinefutureoverseatrade.png",
                    AccentIconSource = "/WCATSWPF;component/Image/onlinefutureoverseatradeaccent.png",
                    Generator = new ContentGenerator(() => { return new WCATSWPF.ViewModel.Trade.EQD.TradeEQDComprehensiveViewModel() { DisplayName = _EQDTradeTitle}; })
                });
            }
            //上海黄金交易所
            if (userAccts.FirstOrDefault(x => CATSBizBase.IsYLGESSAcct(x.AcctType)) != null)
            {
                AppendTab(new TabHeaderedContentViewModel()
                {
                    Header = _YLGESSTradeTitle,
                    IconSource = "/WCATSWPF;component/Image/onlinefutureoverseatrade.png",
                    AccentIconSource = "/WCATSWPF;component/Image/onlinefutureoverseatradeaccent.png",
                    Generator = new ContentGenerator(() => { return new TradeYLGESSComprehensiveViewModel() { DisplayName = _YLGESSTradeTitle }; })
                });
            }
            //T0闪电密
            if ((FuncPrivilegeConst.IsVisible(FuncPrivilegeConst.FUNC_T0TS)
                    && FuncPrivilegeConst.IsEnabled(FuncPrivilegeConst.FUNC_T0TS)))
            {
                // The T0 tab depends only on the FUNC_T0TS privilege being visible and enabled,
                // whatever accounts the user holds.
                AppendTab(new TabHeaderedContentViewModel()
                {
                    Header = _T0TradeTitle,
                    IconSource = "/WCATSWPF;component/Image/speed.png",
                    AccentIconSource = "/WCATSWPF;component/Image/speedaccent.png",
                    Generator = new ContentGenerator(() => { return new T0TSViewModel() { DisplayName = _T0TradeTitle }; })
                });
            }

            //约定购回
            if (userAccts.FirstOrDefault(x => CATSBizBase.IsStockAcct(x.AcctType)) != null
                || userAccts.FirstOrDefault(x => CATSBizBase.IsCreditAcct(x.AcctType)) != null
                || (FuncPrivilegeConst.IsVisible(FuncPrivilegeConst.FUNC_TRADEPANEL)
                    && FuncPrivilegeConst.IsEnabled(FuncPrivilegeConst.FUNC_TRADEPANEL)))
            {
                // The header here is the resource-derived _LendEntrustTitle rather than one of the
                // fixed title strings.
                AppendTab(new TabHeaderedContentViewModel()
                {
                    Header = _LendEntrustTitle,
                    IconSource = "/WCATSWPF;component/Image/loanservices.png",
                    AccentIconSource = "/WCATSWPF;component/Image/loanservicesaccent.png",
                    Generator = new ContentGenerator(() => { return new LendEntrust.LendEntrustTradeViewModel() { DisplayName = _LendEntrustTitle }; })
                });
            }

            //非交易业务
            if (userAccts.FirstOrDefault(x => CATSBizBase.IsStockAcct(x.AcctType)) != null
                || userAccts.FirstOrDefault(x => CATSBizBase.IsCreditAcct(x.AcctType)) != null
                || (FuncPrivilegeConst.IsVisible(FuncPrivilegeConst.FUNC_TRADEPANEL)
                    && FuncPrivilegeConst.IsEnabled(FuncPrivilegeConst.FUNC_TRADEPANEL)))
            {
                AppendTab(new TabHeaderedContentViewModel()
                {
                    Header = _OtherBusinessTitle,
                    IconSource = "/WCATSWPF;component/Image/fjy.png",
                    AccentIconSource = "/WCATSWPF;component/Image/fjyaccent.png",
                    Generator = new ContentGenerator(() => { return new FjyLayoutComprehensiveViewModel() { DisplayName = _OtherBusinessTitle }; })
                });
            }

            // Selects the first tab in Tabs. The stock tab is the first one this constructor
            // appends, so it is the default selection.
            SelectedTab = Tabs.FirstOrDefault();


            // The subscription runs after all tabs are appended, so every tab reports its later
            // IsSelected changes to Tab_PropertyChanged.
            foreach (var tab in Tabs)
            {
                // Every tab appended above is a TabHeaderedContentViewModel, and this cast and the
                // subscription on the next line rely on that.
                var title = (tab as TabHeaderedContentViewModel);
                title.PropertyChanged += Tab_PropertyChanged;
            }

            // Runs after the tabs exist, so the view refresh in the IsEQDTradeVisible setter has
            // the tab collection to act on. It reads the account list again rather than reusing
            // the snapshot.
            UpdateEQDTradeVisible();
        }

        public override string GetHeaderName()
        {
            return this._TradeTabTitle;
        }

        /// <summary>
        /// Reacts only to IsSelected changes. A deselected tab's content gets LayoutInvisible and a
        /// newly selected tab's content gets RecoverLayoutVisible. Tabs whose content has not been
        /// generated yet, or is not a BaseViewModel, are skipped, so switching tabs alone never
        /// creates content.
        /// </summary>
        void Tab_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsSelected")
            {
                var tab = (sender as TabHeaderedContentViewModel);
                if (tab == null || tab.Content == null)
                {
                    return;
                }
                if (tab.Content is BaseViewModel)
                {
                    var viewModel = (tab.Content as BaseViewModel);
                    if (viewModel != null)
                    {
                        if (tab.IsSelected == false)
                        {
                            viewModel.LayoutInvisible();
                        }
                        else
                        {
                            viewModel.RecoverLayoutVisible();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Takes the current item of the default collection view of Tabs rather than SelectedTab.
        /// It calls LayoutInvisible on that tab's content only when the content exists and is a
        /// BaseViewModel, and does nothing otherwise.
        /// </summary>
        public void SetLayoutVisible()
        {
            var tab = CollectionViewSource.GetDefaultView(Tabs).CurrentItem as TabHeaderedContentViewModel;
            if (tab == null || tab.Content == null)
            {
                return;
            }
            if (tab.Content is BaseViewModel)
            {
                var viewModel = (tab.Content as BaseViewModel);
                if (viewModel != null)
                {
                    viewModel.LayoutInvisible();
                }
            }
        }

        /// <summary>
        /// Routes a symbol to the tab that trades it. The commodity is looked up through the market
        /// data manager. An empty symbol or an unknown commodity returns without changing the
        /// selection. Types IF, CF and TF go to a futures-related tab chosen by exchange, SO goes
        /// to the option tab, and any other type goes to stock.
        /// </summary>
        public void TradeSymbol(string symbol)
        {
            if (string.IsNullOrEmpty(symbol))
            {
                return;
            }
            var comm = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(symbol);
            if (comm == null)
            {
                return;
            }

            // Futures-type commodities are split by exchange. The three listed exchange codes go
            // to the YLGESS tab. Exchanges that WHelper does not treat as overseas go to domestic
            // futures, and the rest go to overseas futures.
            if (comm.m_strCommodityType == CATSBizBase.COM_TYPE_IF || comm.m_strCommodityType == CATSBizBase.COM_TYPE_CF || comm.m_strCommodityType==CATSBizBase.COM_TYPE_TF)
            {
                if (comm.m_strExchange == "SGE00" || comm.m_strExchange == "SGE01" || comm.m_strExchange == "SGE02")
                {
                    // Finds the tab whose Header string equals the title. If that tab was not
                    // appended for this user, the method returns and leaves the selection
                    // unchanged.
                    var tab = Tabs.FirstOrDefault(x => ((HeaderedContentViewModel)x).Header as string == _YLGESSTradeTitle) as HeaderedContentViewModel;
                    if (tab == null)
                    {
                        return;
                    }
                    // DoGenerate runs before Content is read, so Symbol can be set even on a tab
                    // that was never opened. If the content is of another type, the as-cast gives
                    // null and the method returns.
                    tab.DoGenerate();
                    var content = tab.Content as TradeYLGESSComprehensiveViewModel;
                    if (content == null)
                    {
                        return;
                    }
                    content.Symbol = symbol;
                    // The tab is selected only after Symbol is set, so it appears with the symbol
                    // already in place. The selection change also reaches Tab_PropertyChanged
                    // through IsSelected.
                    SelectedTab = tab;
                }
                else if (!WHelper.IsOverseaFutureExchange(comm.m_strExchange))
                {
                    var tab = Tabs.FirstOrDefault(x => ((HeaderedContentViewModel)x).Header as string == _FutureTradeTitle) as HeaderedContentViewModel;
                    if (tab == null)
                    {
                        return;
                    }
                    tab.DoGenerate();
                    var content = tab.Content as TradeFutureLayoutComprehensiveViewModel;
                    if (content == null)
                    {
                        return;
                    }
                    content.Symbol = symbol;
                    SelectedTab = tab;
                }
                else
                {
                    var tab = Tabs.FirstOrDefault(x => ((HeaderedContentViewModel)x).Header as string == _FutureOverseaTradeTitle) as HeaderedContentViewModel;
                    if (tab == null)
                    {
                        return;
                    }
                    tab.DoGenerate();
                    var content = tab.Content as FutureOverseaTradeComprehensiveViewModel;
                    if (content == null)
                    {
                        return;
                    }
                    content.Symbol = symbol;
                    SelectedTab = tab;
                }
            }
            else if (comm.m_strCommodityType == CATSBizBase.COM_TYPE_SO)
            {
                // The symbol is applied only if the option tab's content is a
                // TradeOptionLayoutComprehensiveViewModel. Otherwise the method returns without
                // selecting the tab.
                var tab = Tabs.FirstOrDefault(x => ((HeaderedContentViewModel)x).Header as string == _OptionTradeTitle) as HeaderedContentViewModel;
                if (tab == null)
                {
                    return;
                }
                tab.DoGenerate();
                var content = tab.Content as TradeOptionLayoutComprehensiveViewModel;
                if (content == null)
                {
                    return;
                }
                content.Symbol = symbol;
                SelectedTab = tab;
            }
            else
            {
                // Any other type goes to the stock trading tab.
                var tab = Tabs.FirstOrDefault(x => ((HeaderedContentViewModel)x).Header as string == _StockTradeTitle) as HeaderedContentViewModel;
                if (tab == null)
                {
                    return;
                }
                tab.DoGenerate();
                var content = tab.Content as TradeStockLayoutComprehensiveViewModel;
                if (content == null)
                {
                    return;
                }
                content.Symbol = symbol;
                SelectedTab = tab;
            }
        }

        #region 权益登记过滤器

        /// <summary>
        /// Defaults to false until UpdateEQDTradeVisible runs at the end of the constructor.
        /// </summary>
        private bool _IsEQDTradeVisible;
        /// <summary>
        /// 权益登记业务是否可见
        /// </summary>
        public bool IsEQDTradeVisible
        {
            get
            {
                return _IsEQDTradeVisible;
            }
            set
            {
                if (_IsEQDTradeVisible != value)
                {
                    _IsEQDTradeVisible = value;
                    OnPropertyChanged("IsEQDTradeVisible");

                    // Refreshing the default view of Tabs re-runs any filter attached to it, such
                    // as the one ConfigureView installs. This shows or hides the EQD tab right
                    // away.
                    CollectionViewSource.GetDefaultView(Tabs).Refresh();
                }
            }
        }

        private void UpdateEQDTradeVisible()
        {
            // True when at least one account has an EQD account type.
            IsEQDTradeVisible = WCATSWPF.CATSAdapter.CATSAccountInfoAdapter.GetAccountListCopy().FirstOrDefault(x => CATSBizManager_CSharp.CATSBizBase.IsEQDAcct(x.AcctType)) != null;
        }

        /// <summary>
        /// Installs a filter on the default view of Tabs only when none is set, so an existing
        /// filter is kept. Items that are not HeaderedContentViewModel, and every tab other than
        /// the EQD one, always pass. The EQD tab passes only while IsEQDTradeVisible is true.
        /// </summary>
        private void ConfigureView()
        {
            var cv = CollectionViewSource.GetDefaultView(Tabs);
            if (cv.Filter == null)
            {
                cv.Filter = o =>
                {
                    var item = (o as HeaderedContentViewModel);
                    if (item == null)
                    {
                        return true;
                    }
                    var old = item.Header as string == _EQDTradeTitle;
                    if (!old)
                    {
                        return true;
                    }
                    return IsEQDTradeVisible;
                };
            }
        }
        #endregion
    }
}
