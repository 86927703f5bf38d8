/*
 * Limit-price buy widget that also shows how many shares the account's remaining sell-to-repay
 * balance could buy at the entered price. The balance comes from the mainland credit asset
 * collection: the entry matching the current account and account type supplies
 * Fund.Slo_Surplus_Balance. It is refreshed on account changes and on every asset update, which is
 * marshalled to the creating thread. Each new balance, price change or symbol change recomputes
 * RqSaleBalanceBuyReferenceMaxBuyStockQty, rounded down to whole lots, and a command copies that
 * figure into the order amount.
 */
using CATSBizManager_CSharp;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.ViewModel.Mine;

namespace WCATSWPF.ViewModel.Trade
{
    /// <summary>
    /// 普通限价交易组件
    /// </summary>
    class RqSaleBalanceBuyStockLimitPriceTradeWidgetViewModel : StockLimitPriceTradeWidgetViewModel
    {
        // 可融买标的或可买金额
        private CreditRqSaleBalanceBuyTargetViewModel _RqSaleBalanceBuyTargetViewModel;
        public CreditRqSaleBalanceBuyTargetViewModel RqSaleBalanceBuyTargetViewModel
        {
            get
            {
                return _RqSaleBalanceBuyTargetViewModel;
            }
            set
            {
                if (_RqSaleBalanceBuyTargetViewModel != value)
                {
                    _RqSaleBalanceBuyTargetViewModel = value;
                    OnPropertyChanged("RqSaleBalanceBuyTargetViewModel");
                }
            }
        }

        // 可买标的事件
        private EventHandler _CreditAssetUpdateHandler;

        // 用于可融买标的或可买金额更新
        private AccountCreditAssetCollection _CreditAssets;

        //卖券还款可融买金额
        private double _RqSaleBalanceRemainAmount;
        
        /// <summary>
        /// 卖券还款可融买金额
        /// </summary>
        public double RqSaleBalanceRemainAmount
        {
            get
            {
                return _RqSaleBalanceRemainAmount;
            }
            set
            {
                if (_RqSaleBalanceRemainAmount != value)
                {
                    _RqSaleBalanceRemainAmount = value;
                    OnPropertyChanged("RqSaleBalanceRemainAmount");
                    // Any change to the balance recomputes the reference quantity at once, so the
                    // shown figure follows asset updates without a price change.
                    UpdateRqSaleBalanceBuyReferenceMaxBuyStockQty();
                }
            }
        }

        //卖券还款参考可买股数
        private int _RqSaleBalanceBuyReferenceMaxBuyStockQty;

        /// <summary>
        /// 卖券还款参考可买股数
        /// </summary>
        public int RqSaleBalanceBuyReferenceMaxBuyStockQty
        {
            get
            {
                return _RqSaleBalanceBuyReferenceMaxBuyStockQty;
            }
            set
            {
                if (_RqSaleBalanceBuyReferenceMaxBuyStockQty != value)
                {
                    _RqSaleBalanceBuyReferenceMaxBuyStockQty = value;
                    OnPropertyChanged("RqSaleBalanceBuyReferenceMaxBuyStockQty");
                }
            }
        }

        private ICommand _SetRqSaleBalanceBuyMaxBuyStockQtyCommand;

        /// <summary>
        /// 设置最大卖券还款买数量命令
        /// </summary>
        public ICommand SetRqSaleBalanceBuyMaxBuyStockQtyCommand
        {
            get
            {
                if (_SetRqSaleBalanceBuyMaxBuyStockQtyCommand == null)
                {
                    _SetRqSaleBalanceBuyMaxBuyStockQtyCommand = new RelayCommand(
                        (object param) =>
                        {
                            // Copies the last computed reference quantity, which is 0 whenever no
                            // usable price or symbol is set.
                            AmountValue = RqSaleBalanceBuyReferenceMaxBuyStockQty;
                        });
                }

                return _SetRqSaleBalanceBuyMaxBuyStockQtyCommand;
            }
        }

        /// <summary>
        /// 创建时的线程调度器
        /// </summary>
        private Dispatcher Dispatcher { get; set; }

        public RqSaleBalanceBuyStockLimitPriceTradeWidgetViewModel()
        {
            // Captured here so CreditAssetUpdateHandler can tell whether it runs on the thread
            // that created the widget.
            Dispatcher = Dispatcher.CurrentDispatcher;

            if (_CreditAssets == null)
            {
                _CreditAssets = CATSAssetAdapter.Singleton.SubMainlandCreditAssets();
            }


            // 注册资产查询响应，用于可买标的/金额更新
            _CreditAssetUpdateHandler = new EventHandler(CreditAssetUpdateHandler);
            CATSAssetAdapter.Singleton.RegisterAssetUpdate(_CreditAssetUpdateHandler);
            //监听账户变更
            AccountChangedEvent += AccountComprehensiveInfo_AccountChanged;

            Order.PropertyChanged += Order_PropertyChanged;
        }

        public void initRqSaleBalanceBuyTargetViewModel()
        {
            // Writes the backing field directly, so no RqSaleBalanceBuyTargetViewModel change
            // notification is raised.
            _RqSaleBalanceBuyTargetViewModel = CreditRqSaleBalanceBuyTargetViewModel.getInstance(AccountComprehensiveInfo, Order);
        }

        void AccountComprehensiveInfo_AccountChanged(object sender, EventArgs e)
        {
            OnCurrentAccountChanged();
        }

        /// <summary>
        /// 当前账户发生变更时的回调
        /// </summary>
        public void OnCurrentAccountChanged()
        {
            OnRqSaleBalanceRemainAmountUpdate();
        }

        /// <summary>
        /// 卖券还款可融买金额更新方法
        /// </summary>
        private void OnRqSaleBalanceRemainAmountUpdate()
        {
            // The balance drops to 0 in four cases: there is no account info, the asset collection
            // is empty, no asset matches the current account and type, or the match has no Fund.
            if (AccountComprehensiveInfo != null && _CreditAssets.Count > 0)
            {
                AccountCreditAssetViewModel model = AccountComprehensiveInfo.CurrentAccount == null ? null : _CreditAssets.FirstOrDefault(x => (x.Account == AccountComprehensiveInfo.CurrentAccount.Account && x.AccountType == AccountComprehensiveInfo.CurrentAccount.AcctType));

                if (model != null && model.Fund != null)
                {
                    if (model.Fund.Slo_Surplus_Balance != RqSaleBalanceRemainAmount)
                    {
                        RqSaleBalanceRemainAmount = model.Fund.Slo_Surplus_Balance;
                    }
                }
                else
                {
                    RqSaleBalanceRemainAmount = 0;
                }
            }
            else
            {
                RqSaleBalanceRemainAmount = 0;
            }
        }

        /// <summary>
        /// 资产更新时卖券还款可融买金额/标的变更事件处理器
        /// </summary>
        private void CreditAssetUpdateHandler(object sender, EventArgs arg)
        {
            // Asset updates may arrive on another thread; they are queued to the creating
            // dispatcher so the bound properties change on that thread.
            if (Dispatcher.CurrentDispatcher != Dispatcher)
            {
                // 跨线程调用
                Dispatcher.BeginInvoke(() =>
                {
                    OnRqSaleBalanceRemainAmountUpdate();
                });

                return;
            }

            OnRqSaleBalanceRemainAmountUpdate();
        }

        /// <summary>
        /// 属性变更处理器
        /// </summary>
        private void Order_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "PriceValue": //修改价格
                    UpdateRqSaleBalanceBuyReferenceMaxBuyStockQty();
                    break;

                case "Symbol": //当前合约变更呢
                    UpdateRqSaleBalanceBuyReferenceMaxBuyStockQty();
                    break;
            }
        }

        /// <summary>
        /// Without a symbol, or for an index commodity, the quantity is 0 and the figure is hidden.
        /// With a commodity but no usable price (a price type needing none, NaN or 0, or no account
        /// info), the quantity is 0, but visibility still follows
        /// IsNeedShowReferenceMaxBuyStockQty.
        /// </summary>
        private void UpdateRqSaleBalanceBuyReferenceMaxBuyStockQty()
        {
            if (!string.IsNullOrEmpty(Order.Symbol))
            {
                Commodity commodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(Order.Symbol);
                if (commodity != null && commodity.m_strCommodityType != CATSBizBase.COM_TYPE_INDEX)
                {
                    if (Order.IsNeedPriceValue() && !double.IsNaN(Order.PriceValue) && Order.PriceValue != 0 && AccountComprehensiveInfo != null)
                    {
                        double dbCommodityMultiplier = CATSBizBase.GetCommodityMultiplier(Order.Symbol, Order.AcctType);

                        // For this subtype the balance is divided by 100 instead of by price times
                        // multiplier. For example, 25,050 gives 250, which with a lot size of 10
                        // stays 250.
                        if (commodity.m_strCommoditySubType == CATSBizBase.COM_SUBTYPE_GZNHG)
                        {
                            // 期权标的，期权金相当于每股可买多少钱
                            RqSaleBalanceBuyReferenceMaxBuyStockQty = ((int)(RqSaleBalanceRemainAmount / 100)) / (int)Order.CurrentSymbolLotSize * (int)Order.CurrentSymbolLotSize;
                        }
                        else
                        {
                            // Example: a balance of 10,000 at price 9.5, multiplier 1 and lot size
                            // 100 gives 1,052 shares. Integer division by the lot size and
                            // multiplication back cut this to 1,000.
                            RqSaleBalanceBuyReferenceMaxBuyStockQty = ((int)(RqSaleBalanceRemainAmount / (Order.PriceValue * dbCommodityMultiplier))) / (int)Order.CurrentSymbolLotSize * (int)Order.CurrentSymbolLotSize;
                        }
                    }
                    else
                    {
                        RqSaleBalanceBuyReferenceMaxBuyStockQty = 0;
                    }

                    ShowReferenceMaxBuyStockQty = IsNeedShowReferenceMaxBuyStockQty();
                }
                else
                {
                    RqSaleBalanceBuyReferenceMaxBuyStockQty = 0;
                    ShowReferenceMaxBuyStockQty = false;
                }
            }
            else
            {
                RqSaleBalanceBuyReferenceMaxBuyStockQty = 0;
                ShowReferenceMaxBuyStockQty = false;
            }
        }

        /// <summary>
        /// Unlike the quantity calculation, this also needs the order to be quantity-based, so
        /// money-amount orders never show the figure.
        /// </summary>
        private bool IsNeedShowReferenceMaxBuyStockQty()
        {
            if (string.IsNullOrEmpty(Order.Symbol))
            {
                return false;
            }

            Commodity commodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(Order.Symbol);
            if (commodity != null && commodity.m_strCommodityType != CATSBizBase.COM_TYPE_INDEX
                && !Order.IsMoneyAmount && Order.IsNeedPriceValue() && !double.IsNaN(Order.PriceValue) && Order.PriceValue != 0)
            {
                return true;
            }

            return false;
        }
    }
}
