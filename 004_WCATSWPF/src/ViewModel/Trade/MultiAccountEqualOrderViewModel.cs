/*
 * Turns one order entered for several accounts into per-account OrderViewModel sub-orders and
 * submits them as a batch. Before submission, the PrevSubmitOrderEvent handler runs
 * CreatedSubOrders, which copies this order to each selected account. It then splits the quantity
 * for distribution batches, or replaces it with each account's enabled position for sell batches
 * with sell-all. The private orders list is the shared state: GetComfirmText lists it, and Submit
 * drops zero-quantity entries, hands the rest to CATSOrderBatchBySingleOrderAdapter and reports
 * per-sub-order results on the UI thread.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;
using MessageBoxUtils;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Const;

namespace WCATSWPF.ViewModel.Trade
{
    /// <summary>
    /// 批量委托的交易项
    /// </summary>
    public class MultiAccountEqualOrderViewModel : OrderViewModel
    {
        /// <summary>
        /// Chains to the parameterless constructor for event wiring; only this overload sets the
        /// trade type, which decides whether quantities are split or taken from positions.
        /// </summary>
        public MultiAccountEqualOrderViewModel(MultiAccountTradeType mAccountTradeType)
            : this()
        {
            AutoCancelSec = 3;

            this.multiAccountTradeType = mAccountTradeType;
        }

        /// <summary>
        /// CorrType and CorrId are passed unchanged to
        /// CATSOrderBatchBySingleOrderAdapter.SubBatchOrder together with the sub-orders.
        /// </summary>
        private string _CorrType = string.Empty;
        public string CorrType
        {
            get { return _CorrType; }
            set
            {
                if (_CorrType != value)
                {
                    _CorrType = value;

                    OnPropertyChanged("CorrType");
                }
            }
        }
        private string _CorrId = string.Empty;
        public string CorrId
        {
            get { return _CorrId; }
            set
            {
                if (_CorrId != value)
                {
                    _CorrId = value;

                    OnPropertyChanged("CorrId");
                }
            }
        }
        /// <summary>
        /// AggresivePriceTicks and PassivePriceTicks become this order's PriceTicks in
        /// CreatedSubOrders for price types AL and PL respectively; every other type gets zero.
        /// </summary>
        private int _AggresivePriceTicks;
        public int AggresivePriceTicks
        {
            get { return _AggresivePriceTicks; }
            set
            {
                if (_AggresivePriceTicks != value)
                {
                    _AggresivePriceTicks = value;

                    OnPropertyChanged("AggresivePriceTicks");
                }
            }
        }

        private int _PassivePriceTicks;

        public int PassivePriceTicks
        {
            get { return _PassivePriceTicks; }
            set
            {
                if (_PassivePriceTicks != value)
                {
                    _PassivePriceTicks = value;

                    OnPropertyChanged("PassivePriceTicks");
                }
            }
        }

        /// <summary>
        /// Each entry becomes one sub-order in CreatedSubOrders. The list is also summed over for
        /// weights in proportional distribution, and read by the batch-sell widget to decide the
        /// credit button.
        /// </summary>
        private List<ModelAccount> selectedAccounts = new List<ModelAccount>();
        /// <summary>
        /// 已选的账户
        /// </summary>
        public List<ModelAccount> SelectedAccounts
        {
            get { return selectedAccounts; }
            set
            {
                if (selectedAccounts != value)
                {
                    selectedAccounts = value;
                    OnPropertyChanged("SelectedAccounts");
                }
            }
        }

        public MultiAccountEqualOrderViewModel()
        {
            this.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(MultiAccountEqualOrderViewModel_PropertyChanged);
            this.PrevSubmitOrderEvent += MultiAccountEqualOrderViewModel_PrevSubmitOrderEvent;
        }

        /// <summary>
        /// The result of CreatedSubOrders becomes args.Confirm, so an account/symbol mismatch is
        /// passed back through it as false.
        /// </summary>
        void MultiAccountEqualOrderViewModel_PrevSubmitOrderEvent(object sender, PrevSubmitEventArgs args)
        {
            args.Confirm = this.CreatedSubOrders();
        }

        void MultiAccountEqualOrderViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Expects orders to have been built by CreatedSubOrders. Sub-orders with quantity zero or
        /// below are removed first, e.g. sell-all accounts whose enabled position is zero. If none
        /// remain, SubComplete reports failure without calling the adapter. Returns true in both
        /// cases; the outcome travels through SubComplete.
        /// </summary>
        protected override bool Submit()
        {
            orders.RemoveAll(delegate (OrderViewModel a)
            {
                return a.AmountValue <= 0;
            });

            if (orders.Count > 0)
            {
                CATSOrderBatchBySingleOrderAdapter.SubBatchOrder(orders,
                                                                 (ret, no, results) =>
                                                                 {
                                                                         // Work on the adapter's result is queued to the UI
                                                                         // dispatcher before the message is built and orders
                                                                         // are recorded.
                                                                         System.Windows.Application.Current.Dispatcher.BeginInvoke(delegate ()
                                                                         {
                                                                             StringBuilder strBlr = new StringBuilder();
                                                                             if (ret == true)
                                                                             {
                                                                                 strBlr.Append(ResourcesHelper.GetResource("Res_SuccessfulCommission"));
                                                                             }
                                                                             else
                                                                             {
                                                                                 strBlr.Append(ResourcesHelper.GetResource("Res_DelegationFailed_WeiTuoShiBai"));
                                                                             }
                                                                             if (results != null && results.Count > 0)
                                                                             {
                                                                                 strBlr.AppendLine();
                                                                                 // Lines are numbered from 1. A non-empty Item1 is
                                                                                 // treated as the sub-order's order number and shown
                                                                                 // as success; otherwise Item2 is shown as the
                                                                                 // failure text.
                                                                                 foreach (var x in results)
                                                                                 {
                                                                                     strBlr.AppendLine($"{results.IndexOf(x) + 1}. {(!string.IsNullOrEmpty(x.Item1) ? ResourcesHelper.GetResource("Res_SubDelegationSucceededOrderNo") : ResourcesHelper.GetResource("Res_SubDelegateFailed"))}：{(!string.IsNullOrEmpty(x.Item1) ? x.Item1 : x.Item2)}");
                                                                                 }
                                                                             }
                                                                             // Only results with an order number are recorded as
                                                                             // cancellable, each carrying the order number with
                                                                             // empty account and account type.
                                                                             RecordLatestOrders(results.Where(x => !string.IsNullOrEmpty(x.Item1)).Select(x => new TradeCancelItem() { AcctType = string.Empty, Acct = string.Empty, OrderNoToCancel = x.Item1 }).ToList());
                                                                             this.SubComplete(ret, strBlr.ToString());
                                                                         });
                                                                 },
                                                                 CorrType, CorrId);
            }
            else
            {
                SubComplete(false, ResourcesHelper.GetResource("Res_OrderQuantityMustBeGreaterThanZero"));
            }

            return true;
        }

        #region 多账户通算委托

        /// <summary>
        /// Set only by the typed constructor. In CreatedSubOrders it decides whether quantities are
        /// split (distribution) or taken from positions (sell with sell-all); in the validation
        /// overrides it decides whether sell-all applies.
        /// </summary>
        private MultiAccountTradeType multiAccountTradeType;

        /// <summary>
        /// Sub-orders built by CreatedSubOrders; null until the first build, then cleared and
        /// refilled on each build.
        /// </summary>
        private List<OrderViewModel> orders;

        private string distributionType;
        /// <summary>
        /// 分配类型
        /// <para> 0 平均分配 </para>
        /// <para> 1 按体量比例分配 </para>
        /// </summary>
        public string DistributionType
        {
            get { return distributionType; }
            set
            {
                if (distributionType != value)
                {
                    distributionType = value;
                    OnPropertyChanged("DistributionType");
                }
            }
        }

        private string selectedSubPriceType;
        /// <summary>
        /// 选中的市价委托类型
        /// </summary>
        public string SelectedSubPriceType
        {
            get { return selectedSubPriceType; }
            set
            {
                if (selectedSubPriceType != value)
                {
                    selectedSubPriceType = value;
                    OnPropertyChanged("SelectedSubPriceType");
                }
            }
        }

        /// <summary>
        /// Splits this order's AmountValue over the sub-orders according to DistributionType. The
        /// step is 100, or 1 when the first sub-order's account is a futures or option account. Any
        /// other DistributionType leaves the quantities as CreatedSubOrders set them.
        /// </summary>
        private void AllocateQty(List<OrderViewModel> orders)
        {
            if (orders != null && orders.Count > 0)
            {
                int operand = 100;
                if (CATSBizBase.IsFutureAcct(orders.FirstOrDefault()?.AcctType) || CATSBizBase.IsOptionAcct(orders.FirstOrDefault()?.AcctType))
                {
                    operand = 1;
                }
                if (DistributionType.Equals("0"))
                {
                    // Even split: each share is truncated to the step, and the last sub-order also
                    // takes the remainder, e.g. 1050 over 4 accounts with step 100 gives 200, 200,
                    // 200 and 450.
                    int nQty = ((int)(AmountValue / orders.Count / operand) * operand);

                    orders.ForEach(x =>
                    {
                        x.AmountValue = nQty;

                        if (x == orders.LastOrDefault())
                        {
                            x.AmountValue = x.AmountValue + (AmountValue - nQty * orders.Count);
                        }
                    });
                }

                if (DistributionType.Equals("1"))
                {

                    // Proportional split. When buying, the total is the sum of each selected
                    // account's enabled balance from its fund entry with money type "0"; when
                    // selling, it is the sum of each account's enabled position in this symbol.
                    int nAllocated = 0;
                    double dblTotalEnabledBalance = 0;

                    foreach (ModelAccount modelAccount in SelectedAccounts)
                    {
                        if (WHelper.IsBuyTradeSide(this.TradeSide))
                        {

                            List<CATSBizTradeAcctFund> acctFundGroups = CATSBizManager.GetInstance().GetCatsAcctManager().GetTrdAcctFundCopy(modelAccount.AcctType, modelAccount.Account);

                            if (acctFundGroups != null)
                            {
                                if (acctFundGroups.FirstOrDefault(y => y.m_strMoneyType == "0") != null)
                                {
                                    dblTotalEnabledBalance += acctFundGroups.FirstOrDefault(y => y.m_strMoneyType == "0").m_dblEnabledBalance;
                                    continue;
                                }
                            }
                            // Reached when the account has no fund list or no entry with money
                            // type "0"; the account then adds nothing to the total and gets a zero
                            // weight below.
                            WHelper.AppendEventLog(LogLevel.Warn, "Account ({0}) RMB capital information does not exist", modelAccount.Account);
                        }
                        else
                        {
                            CATSBizTradeAcctPosition position = null;
                            if (CATSBizManager.GetInstance().GetCatsAcctManager().GetAcctPositonCopy(modelAccount.AcctType, modelAccount.Account, this.Symbol, out position))
                            {
                                dblTotalEnabledBalance += position.m_nEnabledQty;
                            }
                        }
                    }

                    orders.ForEach(x =>
                    {
                        double dblAccountEnabledBalance = 0;
                        if (WHelper.IsBuyTradeSide(this.TradeSide))
                        {
                            List<CATSBizTradeAcctFund> acctFundGroups = CATSBizManager.GetInstance().GetCatsAcctManager().GetTrdAcctFundCopy(x.AcctType, x.Account);

                            if (acctFundGroups != null)
                            {
                                if (acctFundGroups.FirstOrDefault(y => y.m_strMoneyType == "0") != null)
                                    dblAccountEnabledBalance = acctFundGroups.FirstOrDefault(y => y.m_strMoneyType == "0").m_dblEnabledBalance / dblTotalEnabledBalance;
                            }
                        }
                        else
                        {
                            CATSBizTradeAcctPosition position = null;
                            if (CATSBizManager.GetInstance().GetCatsAcctManager().GetAcctPositonCopy(x.AcctType, x.Account, this.Symbol, out position))
                            {
                                dblAccountEnabledBalance = position.m_nEnabledQty / dblTotalEnabledBalance;
                            }
                        }

                        // Each share is truncated to the step and the last order takes whatever
                        // remains, so the parts sum to AmountValue, e.g. 1000 at weights 0.25/0.75
                        // → 200 then 800. With a zero total every share is zero and the last order
                        // takes the whole quantity.
                        int nTemp = dblTotalEnabledBalance > 0 ? ((int)(AmountValue * dblAccountEnabledBalance / operand) * operand) : 0;
                        if (x == orders.LastOrDefault())
                        {
                            nTemp = (int)AmountValue - nAllocated;
                        }
                        nAllocated += nTemp;
                        x.AmountValue = nTemp;

                    });
                }
            }
        }



        public override bool IsMultiAccountTrade()
        {
            return true;
        }

        /// <summary>
        /// 量是否有效
        /// </summary>
        /// <param name="tradeSide"></param>
        /// <returns></returns>
        protected override bool IsAmountValueValide(string tradeSide)
        {
            //当前为卖出类型并且勾选了清仓卖出
            if (multiAccountTradeType == MultiAccountTradeType.MultiAccountSell && IsSellAllPosition)
            {
                //不进行数量校验
                return true;
            }

            return base.IsAmountValueValide(tradeSide);
        }

        /// <summary>
        /// 价格是否有效
        /// </summary>
        /// <param name="tradeSide"></param>
        /// <returns></returns>
        protected override bool IsPriceValueValide(string tradeSide)
        {
            // After the base price check passes, a symbol for which IsKCBSymbol is true is refused
            // with price type SP, with a message naming that price type.
            if (base.IsPriceValueValide(tradeSide))
            {
                if (IsKCBSymbol(Symbol) && this.PriceType == "SP")
                {
                    MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_ScienceAndTechnologyInnovationBoardStockIsNotSupportedDueToThe", WordsType.TimeLevel)
                        + ResourcesHelper.GetResource(WHelper.OrderTypeToUIKey(PriceType)),
                        ResourcesHelper.GetResource("Res_Remind"), true
                        );

                    return false;
                }
                return true;
            }
            return false;
        }

        public override bool IsValide
        {
            get
            {
                // Requires at least one account, a symbol and a price type. The price must be
                // non-NaN unless it is not needed or the type is not "0". The quantity must be a
                // number, except in sell-all sell mode where NaN is allowed. The symbol must
                // resolve to a commodity that is not an index.
                if (SelectedAccounts != null && SelectedAccounts.Count > 0 &&
                    !string.IsNullOrEmpty(this.Symbol) &&
                    !string.IsNullOrEmpty(this.PriceType) &&
                    (!IsNeedPriceValue() || this.PriceType != "0" || !double.IsNaN(PriceValue)) &&
                    (!double.IsNaN(AmountValue) || (multiAccountTradeType == MultiAccountTradeType.MultiAccountSell && IsSellAllPosition))
                    )
                {
                    Commodity commodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(this.Symbol);
                    if (commodity == null || commodity.m_strCommodityType == CATSBizBase.COM_TYPE_INDEX)
                    {
                        return false;
                    }
                    return true;
                }
                return false;
            }
        }

        private bool _IsSellAllPosition = false;
        public bool IsSellAllPosition
        {
            get
            {
                return _IsSellAllPosition;
            }
            set
            {
                if (_IsSellAllPosition != value)
                {
                    _IsSellAllPosition = value;

                    OnPropertyChanged("IsSellAllPosition");
                }
            }
        }

        /// <summary>
        /// One StockAccountComprehensiveInfoViewModel is reused: for each sub-order it is pointed
        /// at that account and symbol, and its EnablePositionQty becomes the sub-order's quantity.
        /// Quantities of zero or less are later dropped by Submit.
        /// </summary>
        private void SetSellAllPosition(List<OrderViewModel> orders)
        {
            var viewModel = new StockAccountComprehensiveInfoViewModel();

            foreach (var order in orders)
            {
                viewModel.SetAccount(order.Account, order.AcctType);
                viewModel.CurrentSymbol = order.Symbol;

                order.AmountValue = viewModel.EnablePositionQty;
            }
        }

        /// <summary>
        /// Lists each sub-order's account and quantity once CreatedSubOrders has filled orders, so
        /// the dialog shows split or sell-all quantities; otherwise it shows only the confirmation
        /// prompt.
        /// </summary>
        public override string GetComfirmText()
        {
            if (orders != null && orders.Count > 0)
            {
                StringBuilder builder = new StringBuilder();


                builder.Append(ResourcesHelper.GetResource("Res_TheOrderDetailsAreAsFollows", WordsType.NomalLevel));
                builder.AppendLine();
                foreach (var order in orders)
                {
                    builder.Append($"{ResourcesHelper.GetResource("Res_Account", WordsType.TimeLevel | WordsType.NomalLevel)}{order.Account},{ResourcesHelper.GetResource("Res_OrderQuantity_XiaDanLiang", WordsType.TimeLevel | WordsType.NomalLevel)}{order.AmountValue}");
                    builder.AppendLine();
                }
                builder.Append(ResourcesHelper.GetResource("Res_ConfirmOrderSubmission"));
                return builder.ToString();
            }

            return ResourcesHelper.GetResource("Res_ConfirmOrderSubmission");
        }

        /// <summary>
        /// 批量委托账户跟代码是否匹配
        /// </summary>
        /// <returns></returns>
        protected override bool IsAccountFellowSymbol()
        {
            // Account/symbol consistency is checked per account in CreatedSubOrders instead.
            return true;
        }
        /// <summary>
        /// Rebuilds orders from SelectedAccounts. PriceTicks is set on this order first, then each
        /// sub-order is copied from this order and given its account, and price type "1" is
        /// replaced by SelectedSubPriceType. The first account whose type does not match the symbol
        /// shows a message and returns false, leaving orders with only the sub-orders added before
        /// it.
        /// </summary>
        private bool CreatedSubOrders()
        {
            if (orders == null)
            {
                orders = new List<OrderViewModel>();
            }
            else
            {
                orders.Clear();
            }


            if (PriceType == "PL")
            {
                PriceTicks = PassivePriceTicks;
            }
            else if (PriceType == "AL")
            {
                PriceTicks = AggresivePriceTicks;
            }
            else
            {
                PriceTicks = 0;
            }

            foreach (ModelAccount a in this.SelectedAccounts)
            {
                OrderViewModel order = new OrderViewModel();
                this.CopyOrder(order);
                order.Account = a.Account;
                order.AcctType = a.AcctType;
                if (PriceType == "1")
                {
                    order.PriceType = SelectedSubPriceType;
                }

                if (!WHelper.CheckAccountAndSymbolConsistency(order.AcctType, order.Symbol))
                {
                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_UnderlyingCodeAndAccountTypeAreNotMatchedCanTTrade"), ResourcesHelper.GetResource("Res_Remind"), true);
                    return false;
                }

                orders.Add(order);
            }

            // Quantity is split only for distribution (均摊) batches; a sell batch without sell-all keeps the full
            // entered quantity on every sub-order as copied.
            if (multiAccountTradeType == MultiAccountTradeType.MultiAccountDistribution)
            {
                AllocateQty(orders);
            }

            // Runs after the distribution step; in a sell batch it overwrites every sub-order
            // quantity with that account's enabled position.
            if (multiAccountTradeType == MultiAccountTradeType.MultiAccountSell && IsSellAllPosition)
            {
                SetSellAllPosition(orders);
            }

            return true;
        }
        #endregion
    }
}
