/*
 * Computes the display figures for one category's portfolio. Market value and net assets come from
 * PMS positions priced with snapshot last prices, and day profit and loss plus buy and sell filled
 * amounts come from the order update manager. Update reads positions through the shared trade
 * manager, skips values that are NaN or infinite, and calls Post on the snapshot manager. It then
 * sums executions by side while holding the manager's SyncObject. Each figure is a property that
 * raises a change notification, so bound views refresh only when a value actually differs.
 */
using CATSBizManager_CSharp;
using System.Linq;
using DordeRo;
using WCATSWPF.Common;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.Strategy.ComprehensiveStrategy
{
    public class CategoryPosition : ViewModelBase
    {
        private CategoryEnum category;
        private OrderUpdateMng orderUpdateMng;
        /// <summary>
        /// Taken from the CATSBizManager singleton, so every instance reads the same trade manager.
        /// </summary>
        private readonly CCatsTrdManager trd ;
        private ComprehensiveStrategyViewModel comprehensiveStrategyViewModel;
        public ComprehensiveStrategyViewModel ComprehensiveStrategyViewModel => comprehensiveStrategyViewModel;
     
        public CategoryPosition(CategoryEnum category, ComprehensiveStrategyViewModel comprehensiveStrategyViewModel, OrderUpdateMng orderUpdateMng)
        {
            this.category = category;
            this.comprehensiveStrategyViewModel = comprehensiveStrategyViewModel;
            this.orderUpdateMng = orderUpdateMng;
            trd = CATSBizManager.GetInstance().GetCatsTrdManager();
        }
      
        /// <summary>
        /// Worked example: a position with cumulative buy 1000, cumulative sell 400, net quantity
        /// 500 and last price 10 adds 10 × 600 = 6000 to market value and 10 × 500 = 5000 to net
        /// assets. A NaN price skips both. An invalid market value also skips net assets. An
        /// invalid net asset skips only net assets.
        /// </summary>
        public void Update(SnapshotMDMng snapshotMDMng)
        {
            var ms=comprehensiveStrategyViewModel.AccountSymbol.Account;
            double marketValue = 0;
            double netAssets = 0;
            // The portfolio id comes from the category, and the account type and account come from
            // the parent's selected account. Only the dictionary's values are used.
            var dic = trd.GetPMSPosition(CSUtils.GetPortfolioId(category), ms.AcctType, ms.Account);
            foreach (var item in dic.Values)
            {
                var price = snapshotMDMng.TryGetLastPrice(item.sSymbol);
                if (!price.IsNaNOrInfinityDouble())
                {
                    var value = price * (item.nCumBuyQty - item.nCumSellQty);
                    if (!value.IsNaNOrInfinityDouble())
                    {
                        marketValue += value;
                        var netasset = price * item.nNetQty;
                        if (!netasset.IsNaNOrInfinityDouble())
                            netAssets += netasset;
                    }

                }
            }
            snapshotMDMng.Post();
            MarketValue = marketValue;
            NetAssets = netAssets;

            // The lock is held across both the P&L call and the enumeration, so both read the
            // manager under the same lock that other users of SyncObject take.
            lock (orderUpdateMng.SyncObject)
            {
                ProfitAndLossOfTheDay = orderUpdateMng.GetPnl(comprehensiveStrategyViewModel.SnapshotMDMng);
                double buyAmt=0;
                double sellAmt=0;
                // Flattens the per-key lists of execution statistics. Any side that IsBuyTradeSide
                // rejects counts as a sell, so fills of 3000 buy and 1200 of any other side give
                // BuyAmt 3000 and SellAmt 1200.
                foreach (var item in orderUpdateMng.ExecDStatisDatasDic.Values.SelectMany(p=>p))
                {
                    if (WHelper.IsBuyTradeSide(item.m_strTradeSide))
                        buyAmt += item.m_dblFilledAmt;
                    else
                        sellAmt += item.m_dblFilledAmt;
                }
                // The totals are assigned only after the loop, so bindings never see a partial
                // sum.
                BuyAmt = buyAmt;
                SellAmt = sellAmt;
            }
        }

        /// <summary>
        /// Builds a proxy property type over CATSBizExecStatisDatasEx with ViewModelBase as its
        /// base. Each property name is cut at the index that IndexOfEx returns for char.IsUpper,
        /// and the name is kept whole when that index is -1. If the index is the first capital,
        /// m_dblFilledAmt maps to FilledAmt.
        /// </summary>
        public static readonly System.Type proxy = TypeHelper.CreateInstanceProxyPropertyType(
                typeof(CATSBizExecStatisDatasEx), typeof(ViewModelBase), p =>
                {
                    var index = p.Name.IndexOfEx(char.IsUpper);
                    if (index == -1)
                        return p.Name;
                    return p.Name.Substring(index);
                });

        protected double _ProfitAndLossOfTheDay;
        public double ProfitAndLossOfTheDay
        {
            get { return _ProfitAndLossOfTheDay; }
            set
            {
                if (_ProfitAndLossOfTheDay != value)
                {
                    _ProfitAndLossOfTheDay = value;
                    OnPropertyChanged(nameof(ProfitAndLossOfTheDay));
                }
            }
        }

        protected double _NetAssets;
        public double NetAssets
        {
            get { return _NetAssets; }
            set
            {
                if (_NetAssets != value)
                {
                    _NetAssets = value;
                    OnPropertyChanged(nameof(NetAssets));
                }
            }
        }

        protected double _MarketValue;
        public double MarketValue
        {
            get { return _MarketValue; }
            set
            {
                if (_MarketValue != value)
                {
                    _MarketValue = value;
                    OnPropertyChanged(nameof(MarketValue));
                }
            }
        }

        protected double _EnabledBalance;
        public double EnabledBalance
        {
            get { return _EnabledBalance; }
            set
            {
                if (_EnabledBalance != value)
                {
                    _EnabledBalance = value;
                    OnPropertyChanged(nameof(EnabledBalance));
                }
            }
        }

        protected double _BuyAmt;
        public double BuyAmt
        {
            get { return _BuyAmt; }
            set
            {
                if (_BuyAmt != value)
                {
                    _BuyAmt = value;
                    OnPropertyChanged(nameof(BuyAmt));
                }
            }
        }

        protected double _SellAmt;
        public double SellAmt
        {
            get { return _SellAmt; }
            set
            {
                if (_SellAmt != value)
                {
                    _SellAmt = value;
                    OnPropertyChanged(nameof(SellAmt));
                }
            }
        }



    }
}
