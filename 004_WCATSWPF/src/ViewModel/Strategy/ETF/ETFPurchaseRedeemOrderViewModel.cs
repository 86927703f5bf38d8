/*
 * Order model for ETF creation and redemption. It matches the entered symbol against ETFList by
 * either fund id: on each SymbolChanged, and again before submission if no match is held. Before
 * submitting, an unmatched symbol that is an ETF-type fund needs the user's Yes; any other
 * unmatched symbol is refused. Submit copies this order, swaps in the matched FundId_ss, and
 * scales the quantity by the creation/redemption unit. It then sends the order asynchronously and
 * reports the outcome on the UI thread. ETFList must be assigned before a symbol change or submit,
 * because each lookup calls FirstOrDefault on it.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using WCATSWPF.Const;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.Strategy.ETF
{
    public class ETFPurchaseRedeemOrderViewModel : SingleOrderViewModel
    {
        private List<ETFInfoViewModel> _ETFList;
        public List<ETFInfoViewModel> ETFList
        {
            get { return _ETFList; }
            set
            {
                if (_ETFList != value)
                {
                    _ETFList = value;
                    OnPropertyChanged(nameof(ETFList));
                }
            }
        }

        public override bool IsNeedPriceValue() => false;

        ETFInfoViewModel _CurrentETF;
        public ETFInfoViewModel CurrentETF
        {
            get { return _CurrentETF; }
            set
            {
                if (_CurrentETF != value)
                {
                    _CurrentETF = value;
                    OnPropertyChanged(nameof(CurrentETF));
                }
            }
        }



        public ETFPurchaseRedeemOrderViewModel()
        {
            // Both handlers are attached once, for the life of the order model.
            this.SymbolChanged += ETFPurchaseRedeemOrderViewModel_SymbolChanged;
            this.PrevSubmitOrderEvent += ETFPurchaseRedeemOrderViewModel_PrevSubmitOrderEvent;
        }

        private void ETFPurchaseRedeemOrderViewModel_PrevSubmitOrderEvent(object sender, PrevSubmitEventArgs args)
        {
            if (CurrentETF == null)
            {
                // Retried here because ETFList may have been filled only after the symbol was
                // chosen.
                CurrentETF = ETFList.FirstOrDefault(x => x.FundId_jy == this.Symbol || x.FundId_ss == this.Symbol);
            }
            if (CurrentETF == null)
            {
                var comm = CATSBizManager_CSharp.CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(this.Symbol);
                // Only fund commodities of the ETF or GZETF subtype get the option to continue.
                // For these, Confirm is true only when the user answers Yes.
                if (comm.m_strCommodityType == CATSBizBase.COM_TYPE_FUND && (comm.m_strCommoditySubType == CATSBizBase.COM_SUBTYPE_ETF || comm.m_strCommoditySubType == CATSBizBase.COM_SUBTYPE_GZETF))
                {
                    args.Confirm = MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_NoPurchaseRedemptionCodeFoundContinue"), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo, true) == MessageBoxResult.Yes;

                }
                else
                {
                    MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseInputVaildETFCode"), ResourcesHelper.GetResource("Res_Remind"), true);
                    args.Confirm = false;
                }

            }
        }

        private void ETFPurchaseRedeemOrderViewModel_SymbolChanged(object sender, EventArgs e)
        {
            // A symbol with no match in either id column sets CurrentETF back to null, so a stale
            // match never carries over to a new symbol.
            CurrentETF = ETFList.FirstOrDefault(x => x.FundId_jy == this.Symbol || x.FundId_ss == this.Symbol);

            //重置CurrentSymbolLotSize 为1, 数量数值调整按钮会有不跳的结果, 所以一选代码时为了对股票->基金做转换，先将CurrentSymbolLotSize重置为一
            //重置为 1 后则会在 StockTradeWidgetViewModel.cs  从Order.UpdateQty 中执行CurrentSymbolQtyInputStep 的运算结果
            CurrentSymbolLotSize = 1;


        }

        protected override bool Submit()
        {
            // Amount-by-money orders are rejected before any lookup or copy.
            if (this.IsMoneyAmount)
            {
                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_TheSpecifiedAmountDelegationMethodIsNotSupported"), ResourcesHelper.GetResource("Res_Remind"));
                return false;
            }

            if (CurrentETF == null)
            {
                CurrentETF = ETFList.FirstOrDefault(x => x.FundId_jy == this.Symbol || x.FundId_ss == this.Symbol);
            }


            OrderViewModel orderData = new OrderViewModel();
            this.CopyOrder(orderData);
            // With a match, the order goes out under FundId_ss even if the user entered FundId_jy.
            // Without one, the typed symbol is sent as is.
            orderData.Symbol = CurrentETF != null ? CurrentETF.FundId_ss : this.Symbol;
            // The entered quantity counts units. Example: 3 units with a CreationRedemptionUnit of
            // 100000 send 300000. Without a match, the entered value is sent unchanged.
            orderData.AmountValue = CurrentETF != null ? this.AmountValue * CurrentETF.CreationRedemptionUnit : this.AmountValue;
            orderData.PriceValue = 0;
            // The price type is chosen by IsCRB0Acct on the account type, and the price is fixed
            // at 0 just above.
            orderData.PriceType = CATSBizManager_CSharp.CATSBizBase.IsCRB0Acct(this.AcctType) ? "1" : "0";

            //下单委托
            CATSOrderSingleAdapter.SubSingleOrder(orderData, (ret, msg) =>
            {
                // SubComplete is run through the application dispatcher with BeginInvoke, so the
                // UI-bound state it updates is changed on the UI thread.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.SubComplete(ret, ret ? string.Format(ResourcesHelper.GetResource("Res_SuccessfulOrderOrderNo", WordsType.WORDS_TYPE_771) + "{0}", msg) : string.Format(ResourcesHelper.GetResource("Res_OrderFailed", WordsType.WORDS_TYPE_771) + "{0}", msg));
                }));
            },
            CorrType,
            CorrId);

            // True means the order was handed off, not that it succeeded. The outcome arrives
            // later through SubComplete.
            return true;
        }
    }
}
