/*
 * Widget for placing reverse repo orders. Its own order view model accepts only GZNHG commodities
 * and shows a message box for a non-positive amount or one that is not a whole number of lots.
 * Changing the symbol or the account's enabled balance recomputes ReferenceMaxBuyStockQty from
 * account funds, and a command copies that value into AmountValue. When WHelper says the chosen
 * symbol and price type need no limit price, PriceValue is reset to NaN. The offered price types
 * are fixed to "0".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using CATSBizManager_CSharp;
using WCATSWPF.Common;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Trade.Bond
{
    public class ReverseRepoTradeWidgeViewModel : StockTradeWidgetViewModel
    {
        class SmartOrderViewModelEx : SmartOrderViewModel
        {
            public SmartOrderViewModelEx() : base()
            {

            }

            /// <summary>
            /// Valid only when base validation passes and the symbol resolves to a GZNHG commodity;
            /// an unknown symbol is invalid.
            /// </summary>
            public override bool IsValide
            {
                get
                {
                    if (base.IsValide)
                    {
                        var comm = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(Symbol);
                        return comm != null && comm.m_strCommoditySubType == CATSBizBase.COM_SUBTYPE_GZNHG;
                    }
                    return false;
                }
            }
            /// <summary>
            /// 回购数量须大于0，并且是最小交易单位的整数倍
            /// </summary>
            /// <returns></returns>
            protected override bool IsAmountValueValide(string tradeSide)
            {
                // A failure of either check shows one message and returns false. When
                // CurrentSymbolLotSize is 0, the message mentions only the positive rule; with a
                // lot size of 10, it asks for a multiple of 10.
                if (!(AmountValue > 0) || !CheckAmoutLotSize(AmountValue))
                {
                    if (CurrentSymbolLotSize == 0)
                    {
                        MessageBoxUtils.WPFMessageBox.Show("回购数量应该大于0", ResourcesHelper.GetResource("Res_Remind", null));                       
                    }
                    else
                    {
                        MessageBoxUtils.WPFMessageBox.Show($"回购数量应该大于0，并且是{CurrentSymbolLotSize}的整数倍", ResourcesHelper.GetResource("Res_Remind", null));                                      
                    }
                    return false;
                }
                return true;
            }
        }

        public override OrderViewModel Order
        {
            get
            {
                return _orderEx;
            }
        }
        /// <summary>
        /// Holds the codes that pass the same subtype and "R-"/"GC" filter as the layout's lists.
        /// </summary>
        public System.Collections.Generic.List<string> GZNHGSymbols { get; private set; }
        string _RepoTradeSide;
        public string RepoTradeSide
        {
            get { return _RepoTradeSide; }
            set { UpdateProperty(ref _RepoTradeSide, value); }
        }
        SmartOrderViewModelEx _orderEx = new SmartOrderViewModelEx();
        public ReverseRepoTradeWidgeViewModel(string tradeSide)
        {
            RepoTradeSide = tradeSide;
            // Side "2" maps to "Res_GZNHG"; any other side maps to "Res_GZZHG".
            DisplayName = tradeSide == "2" ? "Res_GZNHG" : "Res_GZZHG";

            // Uses the same value that BondReverseRepoLayoutViewModel.FilterEx matches in its
            // order list.
            _orderEx.CorrType = "CLIENT_GZNHG_ORDER";
            Order.SymbolChanged += Order_SymbolChanged;
            this.PropertyChanged += ReverseRepoTradeWidgeViewModel_PropertyChanged;
            GZNHGSymbols = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity().Where(x => x.m_strCommoditySubType == CATSBizBase.COM_SUBTYPE_GZNHG && (x.m_strCommoditySpell.StartsWith("R-") || x.m_strCommoditySpell.StartsWith("GC"))).Select(x => x.m_strCommodityCode).ToList();
        }

        /// <summary>
        /// Order matters here: the price type list is refreshed first, so the no-limit-price test
        /// uses the current SelectedPriceType.
        /// </summary>
        private void Order_SymbolChanged(object sender, EventArgs e)
        {
            this.UpdatePriceTypeList();
            if (WHelper.MarketPriceTradeNotNeedLimitPrice(Order.Symbol, SelectedPriceType))
            {
                //市价交易不必要输入交易价格，可能会被本地变量影响
                Order.PriceValue = double.NaN;
            }
            UpdateReferenceMaxBuyStockQty();
        }

        /// <summary>
        /// Repeats the price reset when the user switches price type without changing the symbol.
        /// </summary>
        private void ReverseRepoTradeWidgeViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SelectedPriceType" && WHelper.MarketPriceTradeNotNeedLimitPrice(Order.Symbol, SelectedPriceType))
            {
                //市价交易不必要输入交易价格，可能会被本地变量影响
                Order.PriceValue = double.NaN;
            }
        }
        protected override void OnCurrentAccountEnabledBalanceChanged()
        {
            UpdateReferenceMaxBuyStockQty();
        }
        /// <summary>
        /// Example: buying power 123456.0 with lot size 10 gives 123456/100 = 1234.56, which
        /// truncates to 1234. Then 1234/10 = 123 in integer division, and 123*10 = 1230. With lot
        /// size 0 the result is 1234. An empty symbol, or one that is not GZNHG, gives 0.
        /// </summary>
        private void UpdateReferenceMaxBuyStockQty()
        {
            if (!string.IsNullOrEmpty(Order.Symbol))
            {
                var comm = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(Order.Symbol);
                if (comm != null && comm.m_strCommoditySubType == CATSBizBase.COM_SUBTYPE_GZNHG)
                {
                    double accountbuyingpower = 0.0;
                    // Non-CYMEREL accounts take the enabled balance of the fund in the commodity's
                    // currency: "0", "2" or "1"; any other currency leaves buying power at 0.
                    if (!AccountComprehensiveInfo.IsCYMERELAccount)
                    {
                        if (comm.m_sCurrency == "0")
                        {
                            var accountfund = AccountComprehensiveInfo.CurrentAccountFund;
                            accountbuyingpower = accountfund != null ? accountfund.EnabledBalance : 0.0;
                        }
                        else if (comm.m_sCurrency == "2")
                        {
                            var accountfund = AccountComprehensiveInfo.CurrentAccountHKFund;

                            accountbuyingpower = accountfund != null ? accountfund.EnabledBalance : 0.0;
                        }
                        else if (comm.m_sCurrency == "1")
                        {
                            var accountfund = AccountComprehensiveInfo.CurrentAccountUSDFund;
                            accountbuyingpower = accountfund != null ? accountfund.EnabledBalance : 0.0;
                        }
                    }
                    else
                    {
                        // These accounts take buying power from CalcCurrentBuyingPower in the
                        // commodity's currency instead of a fund balance.
                        accountbuyingpower = AccountComprehensiveInfo.CalcCurrentBuyingPower(comm.m_sCurrency);
                    }
                    // The cast truncates any fractional lot size; a value below 1 becomes 0, which
                    // takes the branch without lot rounding.
                    int lotSize = (int)Order.CurrentSymbolLotSize;
                    ReferenceMaxBuyStockQty = lotSize > 0 ? ((int)((accountbuyingpower / 100))) / lotSize * lotSize : (int)(accountbuyingpower / 100);
                }
                else
                {
                    ReferenceMaxBuyStockQty = 0;
                }
            }
            else
            {
                ReferenceMaxBuyStockQty = 0;
            }
        }
        int _ReferenceMaxBuyStockQty;
        /// <summary>
        /// Raises change notification only when the computed quantity actually differs.
        /// </summary>
        public int ReferenceMaxBuyStockQty
        {
            get { return _ReferenceMaxBuyStockQty; }
            set
            {
                if (_ReferenceMaxBuyStockQty != value)
                {
                    _ReferenceMaxBuyStockQty = value;
                    OnPropertyChanged("ReferenceMaxBuyStockQty");
                }
            }
        }

        ICommand _SetMaxBuyStockQtyCommand;
        public ICommand SetMaxBuyStockQtyCommand
        {
            get
            {
                if (_SetMaxBuyStockQtyCommand == null)
                {
                    // The command parameter is unused; it copies the latest
                    // ReferenceMaxBuyStockQty, which may be 0.
                    _SetMaxBuyStockQtyCommand = new RelayCommand((param) =>
                    {
                        AmountValue = ReferenceMaxBuyStockQty;
                    });
                }
                return _SetMaxBuyStockQtyCommand;
            }
        }

        //回购交易的交易方式固定为0：限价
        protected override IEnumerable<string> GetPriceTypeList(string market)
        {
            return new List<string> { "0" };
        }
    }
}
