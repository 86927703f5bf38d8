/*
 * Builds the quotation page as a set of tabs: stocks without condition, then futures, options and
 * an options T-type display when the user's accounts or function privileges allow. Each tab
 * carries a generator that creates its comprehensive view model. Selection changes reach
 * Tab_PropertyChanged, which pauses or resumes the content's layout. ViewSymbolHQ sends a request
 * for one symbol to the tab that matches its commodity type and switches to that tab. Tabs are
 * found again by comparing their Header with the title strings below, so those values also serve
 * as lookup keys.
 */
using CATSBizManager_CSharp;
using System.Linq;

using WCATSWPF.CATSAdapter;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Trade;
using WCATSWPF.ViewModel.Trade.Future;
using WCATSWPF.ViewModel.Trade.Option;
using WCATSWPF.ViewModel.Trade.Option.TDisplay;

namespace WCATSWPF.ViewModel.Analysis
{
    /// <summary>
    /// 行情页面
    /// 
    /// 确保界面布局隐藏时（Layout Invisible）停止刷新
    /// </summary>
    public class HQPageViewModel : FrameViewModelEx
    {
        #region Private Properties
        /// <summary>
        /// The title of StockHQ Tab
        /// </summary>
        string _StockHQTitle
        {
            get
            {
                // Each title getter returns a fixed string used both as the tab Header and as the
                // content's DisplayName. ViewSymbolHQ finds tabs by equality against these same
                // values, so a changed string must stay unique among the tabs.
                return "Res_StockAndFundsQuotation";
            }
        }

        /// <summary>
        /// The title of FutureHQ Tab
        /// </summary>
        string _FutureHQTitle
        {
            get
            {
                return "Res_FuturesQuotation";
            }
        }

        /// <summary>
        /// The title of OptionHQ Tab
        /// </summary>
        string _OptionHQTitle
        {
            get
            {
                return "Res_OptionsQuotation";
            }
        }

        /// <summary>
        /// TDisply Tab Title
        /// </summary>
        string _OptionTDisplayTitle
        {
            get
            {
                return "Res_OptionsTTypeQuotation";
            }
        }

        /// <summary>
        /// HQ Tab Title
        /// </summary>
        string _HQTabTitle
        {
            get
            {
                return "Res_Quotation";
            }
        }
        #endregion

        #region Ctor

        public HQPageViewModel()
        {
            // The account list is copied and read once here, so the set of tabs is decided only at
            // construction.
            var accounts = CATSAccountInfoAdapter.GetAccountListCopy();

            //1.0 Stock HQ 
            AppendTab(new TabHeaderedContentViewModel()
            {
                Header = _StockHQTitle,
                IconSource = "/WCATSWPF;component/Image/onlinestocktrade.png",
                AccentIconSource = "/WCATSWPF;component/Image/onlinestocktradeaccent.png",
                Generator = new ContentGenerator(() => {
                    // The stock tab is added without any condition and before the others, so it is
                    // what SelectedTab defaults to.
                    return new TradeStockHQLayoutComprehensiveViewModel()
                    {
                        DisplayName = _StockHQTitle
                    };
                })
            });

            //2.0 Futures HQ
            var eligibleFuturesAccount = accounts.FirstOrDefault(x => CATSBizBase.IsFutureAcct(x.AcctType));
            // The futures tab appears when there is any futures account, any options account, or
            // the futures quotation function is both visible and enabled; for example, a user with
            // only an options account still gets it.
            var eligibleOptionsAccountForFutures = accounts.FirstOrDefault(x => CATSBizBase.IsOptionAcct(x.AcctType));
            if (eligibleFuturesAccount != null
                || eligibleOptionsAccountForFutures != null
                || (FuncPrivilegeConst.IsVisible(FuncPrivilegeConst.FUNC_HQPANEL_FUTURE)
                && FuncPrivilegeConst.IsEnabled(FuncPrivilegeConst.FUNC_HQPANEL_FUTURE)))
            {
                AppendTab(new TabHeaderedContentViewModel()
                {
                    Header = _FutureHQTitle,
                    IconSource = "/WCATSWPF;component/Image/onlinefuturetrade.png",
                    AccentIconSource = "/WCATSWPF;component/Image/onlinefuturetradeaccent.png",
                    Generator = new ContentGenerator(() => {
                        return new TradeFutureHQLayoutComprehensiveViewModel()
                        {
                            DisplayName = _FutureHQTitle
                        };
                    })
                });
            }


            //3.0 Options HQ
            var eligibleOptionsAccount = accounts.FirstOrDefault(x => CATSBizBase.IsOptionAcct(x.AcctType));
            // Same test as the futures tab but against the options privilege; since either account
            // kind qualifies, a user with any futures or options account gets both tabs.
            var eligibleFuturesAccountForOptions = accounts.FirstOrDefault(x => CATSBizBase.IsFutureAcct(x.AcctType));
            if (eligibleOptionsAccount != null
                || eligibleFuturesAccountForOptions != null
                || (FuncPrivilegeConst.IsVisible(FuncPrivilegeConst.FUNC_HQPANEL_OPTION)
                && FuncPrivilegeConst.IsEnabled(FuncPrivilegeConst.FUNC_HQPANEL_OPTION)))
            {
                AppendTab(new TabHeaderedContentViewModel()
                {
                    Header = _OptionHQTitle,
                    IconSource = "/WCATSWPF;component/Image/optionmarket.png",
                    AccentIconSource = "/WCATSWPF;component/Image/optionmarketaccent.png",
                    Generator = new ContentGenerator(() =>
                    {
                        return new TradeOptionHQLayoutComprehensiveViewModel()
                        {
                            DisplayName = _OptionHQTitle
                        };
                    })
                });
            }

            //4.0 TDisplay HQ
            if (eligibleFuturesAccount != null
                || eligibleOptionsAccountForFutures != null
                || (FuncPrivilegeConst.IsVisible(FuncPrivilegeConst.FUNC_HQPANEL_OPTION)
                && FuncPrivilegeConst.IsEnabled(FuncPrivilegeConst.FUNC_HQPANEL_OPTION)))
            {
                // The T-type display uses the futures tab's account variables with the options
                // privilege, which hold for the same accounts as the options test, so it appears
                // under the same conditions as the options quotation tab.
                AppendTab(new TabHeaderedContentViewModel()
                {
                    Header = _OptionTDisplayTitle,
                    IconSource = "/WCATSWPF;component/Image/optionquotation.png",
                    AccentIconSource = "/WCATSWPF;component/Image/optionquotationaccent.png",
                    Generator = new ContentGenerator(() =>
                    {
                        return new TDisplayComprehensiveViewModel()
                        {
                            DisplayName = _OptionTDisplayTitle
                        };
                    })
                });
            }

            //5.0 设置默认的 SelectedTab
            this.SelectedTab = Tabs.FirstOrDefault();

            //6.0        
            foreach (var item in Tabs)
            {
                ((TabHeaderedContentViewModel)item).PropertyChanged += Tab_PropertyChanged;
            }
        }
        #endregion

        #region Override Base
        /// <summary>
        /// The page's own header is the Res_Quotation string, separate from the per-tab titles.
        /// </summary>
        public override string GetHeaderName()
        {
            return _HQTabTitle;
        }
        #endregion

        #region Routine
        /// <summary>
        /// Only IsSelected changes matter: the tab losing selection calls LayoutInvisible on its
        /// content and the tab gaining it calls RecoverLayoutVisible. A tab whose Content is still
        /// null, or is not a BaseViewModel, is ignored.
        /// </summary>
        void Tab_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsSelected")
            {
                var tabHeaderContent = sender as TabHeaderedContentViewModel;
                if (tabHeaderContent == null || tabHeaderContent.Content == null)
                    return;

                if (tabHeaderContent.Content is BaseViewModel)
                {
                    var content = tabHeaderContent.Content as BaseViewModel;
                    if (content != null)
                    {
                        if (!tabHeaderContent.IsSelected)
                        {
                            content.LayoutInvisible();
                        }
                        else
                        {
                            content.RecoverLayoutVisible();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 设置 layout visible
        /// </summary>
        public void SetLayoutVisible()
        {
            // Takes the current item of the default collection view over Tabs, not SelectedTab,
            // and calls LayoutInvisible on its content. Nothing happens when there is no current
            // tab or its Content is null.
            var tabHeadedContentViewModel = System.Windows.Data.CollectionViewSource.GetDefaultView(this.Tabs).CurrentItem as TabHeaderedContentViewModel;

            if (tabHeadedContentViewModel == null || tabHeadedContentViewModel.Content == null)
                return;

            if (tabHeadedContentViewModel.Content is BaseViewModel)
            {
                var content = tabHeadedContentViewModel.Content as BaseViewModel;
                if (content != null)
                {
                    content.LayoutInvisible();
                }
            }
        }


        /// <summary>
        /// 查看某合约的HQ
        /// </summary>
        /// <param name="symbol"></param>
        public void ViewSymbolHQ(string symbol)
        {
            // Empty symbols, and symbols the market-data manager returns no commodity for, are
            // ignored and leave the selected tab unchanged.
            if (string.IsNullOrEmpty(symbol))
                return;
            //1.
            Commodity comm = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(symbol);
            if (comm == null)
                return;
            //2.
            if (WHelper.IsFutureCommodityType(comm.m_strCommodityType))
            {
                //Stock方向内盘期货改为查看期货行情
                if (!WHelper.IsOverseaFutureExchange(comm.m_strExchange))
                {
                    // Reached only for a domestic futures commodity; an overseas futures commodity
                    // matches neither this test nor the option or stock branches and leaves the
                    // page as it is.
                    var tabHeaderContent = Tabs.FirstOrDefault(x => (string)((TabHeaderedContentViewModel)x).Header == _FutureHQTitle) as TabHeaderedContentViewModel;

                    // The futures tab exists only when the constructor's conditions held, so a
                    // missing tab ends the request.
                    if (tabHeaderContent == null)
                        return;

                    // DoGenerate is called before Content is read. The symbol is then handed to
                    // that view model, and the tab is selected last, so it shows with the symbol
                    // already set.
                    tabHeaderContent.DoGenerate();
                    var content = tabHeaderContent.Content as TradeFutureHQLayoutComprehensiveViewModel;
                    if (content == null)
                        return;

                    content.Symbol = symbol;

                    SelectedTab = tabHeaderContent;
                    return;
                }
            }
            else
            {
                // Options commodities go to the options tab, found by its title as in the futures
                // case.
                if (WHelper.IsOptionCommodityType(comm.m_strCommodityType))
                {
                    var tabHeaderContent = Tabs.FirstOrDefault(x => (string)((TabHeaderedContentViewModel)x).Header == _OptionHQTitle) as TabHeaderedContentViewModel;

                    if (tabHeaderContent == null)
                        return;

                    tabHeaderContent.DoGenerate();
                    var content = tabHeaderContent.Content as TradeOptionHQLayoutComprehensiveViewModel;
                    if (content == null)
                        return;

                    content.Symbol = symbol;

                    SelectedTab = tabHeaderContent;
                    return;
                }

                //3.
                {
                    // Every commodity that is neither futures nor options falls back to the stock
                    // tab.
                    var tabHeaderContent = Tabs.FirstOrDefault(x => (string)((TabHeaderedContentViewModel)x).Header == _StockHQTitle) as TabHeaderedContentViewModel;

                    if (tabHeaderContent == null)
                        return;

                    tabHeaderContent.DoGenerate();
                    var content = tabHeaderContent.Content as TradeStockHQLayoutComprehensiveViewModel;
                    if (content == null)
                        return;

                    content.Symbol = symbol;

                    SelectedTab = tabHeaderContent;
                }
            }
        }
        #endregion
    }
}
