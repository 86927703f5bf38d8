/*
 * Backs the widget for exercising an option in the current account. When the order symbol changes,
 * it drops the previous underlying's market data, reads the position quantity, and loads the
 * contract's call/put flag, strike, underlying, multiplier and end date. It then subscribes to the
 * underlying's market data so each refresh recomputes the exercise profit. An account change
 * re-reads the quantity and recomputes both the profit and the available exercise balance. Just
 * before submit, the order's price type and value are overwritten.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Analysis;
using WCATSWPF.ViewModel.Mine;

namespace WCATSWPF.ViewModel.Trade.Option
{
    public class OptionExerciseTradeWidgetViewModel: OptionTradeWidgetViewModel
    {
        private string _OptionType = string.Empty;
        /// <summary>
        /// These values match the "C" test in CalcExerciseProfit; any OptionType other than "C"
        /// gets the negative sign there.
        /// </summary>
        public List<string> OptionTypeList { get; private set; } = [ "C", "P"];

        private string _ExercisePrice = string.Empty;
        private string _RemainDays = string.Empty;
        private DateTime _EndDate = DateTime.MinValue;
        private string _ExerciseProfit = string.Empty;
        private string _AvailableExerciseBalance = string.Empty;
        private string _Underlying = string.Empty;
        private OptionExerciseOrderViewModel _Order;
        private long _CurrentQty;
        /// <summary>
        /// Starts at 1 and goes back to 1 when no contract is found, so with no contract loaded the
        /// profit formula sees 1 rather than 0.
        /// </summary>
        private double _Multiplier = 1;

        /// <summary>
        /// Created on first read. The constructor's first access creates it, so every handler below
        /// attaches to that one instance.
        /// </summary>
        public override OrderViewModel Order
        {
            get
            {
                if (_Order==null)
                {
                    _Order = new OptionExerciseOrderViewModel();
                }

                return _Order;
            }
        }

        public OptionExerciseTradeWidgetViewModel()
        {
            DisplayName = Res.Res_OptionExercise;

            // The pre-submit handler forces price type "0" and price value 0, whatever the user
            // entered.
            Order.PrevSubmitOrderEvent += Order_PrevSubmitOrderEvent;
            // Kept in a field so the delegate registered on one underlying's market data is the
            // same instance unregistered from it later. It is set before any SymbolChanged can
            // fire.
            _MDViewModelUpdatedHandler = MDViewModel_Updated;

            Order.SymbolChanged += Order_SymbolChanged;
            AccountChangedEvent += OptionExerciseTradeWidgetViewModel_AccountChangedEvent;
        }

        private void Order_PrevSubmitOrderEvent(object sender, OrderViewModel.PrevSubmitEventArgs args)
        {

            Order.PriceType = "0";
            Order.PriceValue = 0;
        }

        /// <summary>
        /// Both derived values depend on CurrentQty, so the quantity is re-read for the new account
        /// first. With no current account, empty account type and account are passed.
        /// </summary>
        private void OptionExerciseTradeWidgetViewModel_AccountChangedEvent(object? sender, EventArgs e)
        {
            CurrentQty = GetPositionCurrentQty(AccountComprehensiveInfo.CurrentAccount?.AcctType ?? string.Empty,
                AccountComprehensiveInfo.CurrentAccount?.Account ?? string.Empty, Order.Symbol);

            CalcAvailableExerciseBalance();
            CalcExerciseProfit();
        }
        /// <summary>
        /// Returns m_nCurrentQty from the copied position, or 0 when GetAcctPositonCopy reports no
        /// position for this account and symbol.
        /// </summary>
        private long GetPositionCurrentQty(string acctType, string acct, string symbol)
        {
            if (CATSBizManager.GetInstance().GetCatsAcctManager().GetAcctPositonCopy(acctType, acct, symbol, out CATSBizTradeAcctPosition acctPosition))
            {
                return acctPosition.m_nCurrentQty;
            }

            return 0;
        }
        public string OptionType
        {
            get => _OptionType; set
            {
                UpdateProperty(ref _OptionType, value);
            }
        }
        public string ExercisePrice
        {
            get => _ExercisePrice; set
            {
                UpdateProperty(ref _ExercisePrice, value);
            }
        }
        public string RemainDays
        {
            get => _RemainDays; set
            {
                UpdateProperty(ref _RemainDays, value);
            }
        }
        public string ExerciseProfit
        {
            get => _ExerciseProfit;
            set
            {
                UpdateProperty(ref _ExerciseProfit, value);
            }
        }
        public string AvailableExerciseBalance
        {
            get => _AvailableExerciseBalance; set
            {
                UpdateProperty(ref _AvailableExerciseBalance, value);
            }
        }
        public string Underlying
        {
            get => _Underlying;
            set
            {
                UpdateProperty(ref _Underlying, value);
            }
        }

        private BasicMDViewModel _UnderlyingMD;
        private EventHandler _MDViewModelUpdatedHandler;

        public BasicMDViewModel UnderlyingMD
        {
            get => _UnderlyingMD;
            set
            {
                UpdateProperty(ref _UnderlyingMD, value);
            }
        }

        public long CurrentQty { get => _CurrentQty;
            set
            {
                UpdateProperty(ref _CurrentQty, value);
            }
        }


        public double Multiplier
        {
            get => _Multiplier;
            set
            {
                UpdateProperty(ref _Multiplier, value);
            }
        }
        public DateTime EndDate
        {
            get => _EndDate;
            set
            {
                UpdateProperty(ref _EndDate, value);
            }
        }


        /// <summary>
        /// Example: CurrentQty 10, Zjcj 3.20, strike 3.00, Multiplier 10000, call gives 10 × 0.20 ×
        /// 10000 × 1 = "20000.00"; the same put gives "-20000.00". A quantity of 0 or less gives
        /// "0.00".
        /// </summary>
        private void CalcExerciseProfit()
        {
            // The SymbolFull test keeps a snapshot that still belongs to another underlying from
            // being priced against this strike. A non-numeric strike, or a missing or NaN Zjcj,
            // blanks the result.
            if (UnderlyingMD!=null&&UnderlyingMD.SymbolFull==Underlying && ExercisePrice.IsDouble() && UnderlyingMD.Zjcj != null && !UnderlyingMD.Zjcj.IsNaN)
            {
                //行权盈亏s=合约乘数*（标的最新价-行权价格）×持仓量*(认购1=认沽-1)；
                ExerciseProfit = ((CurrentQty > 0 ? CurrentQty * (UnderlyingMD.Zjcj.Value - ExercisePrice.ToDouble(0)) * Multiplier * (OptionType == "C" ? 1 : -1) : 0).ToString("f2"));
            }
            else
            {
                ExerciseProfit = string.Empty;
            }
        }

        /// <summary>
        /// Only on the contract's end date does the whole CurrentQty count as exercisable. For
        /// example, 10 held on the end date gives "10", and any other day or an unset EndDate gives
        /// "0".
        /// </summary>
        private void CalcAvailableExerciseBalance()
        {
            if (EndDate!=DateTime.MinValue&& EndDate.Date== DateTime.Now.Date)
            {
                AvailableExerciseBalance = CurrentQty.ToString();
            }
            else
            {
                AvailableExerciseBalance = "0";
            }
        }

        /// <summary>
        /// Runs on each refresh of the subscribed underlying snapshot.
        /// </summary>
        private void MDViewModel_Updated(object? sender, EventArgs e)
        {
            CalcExerciseProfit();
        }

        /// <summary>
        /// Steps are ordered: release the old subscription, read the quantity, load contract
        /// fields, subscribe, then compute. Profit and balance both need the fresh CurrentQty and
        /// EndDate.
        /// </summary>
        private void Order_SymbolChanged(object? sender, EventArgs e)
        {
            //取消前一个品种的行情
            if (UnderlyingMD != null)
            {
                // Unregistering before UnSubCommonMD uses the handler still attached to the old
                // snapshot.
                UnderlyingMD.UnRegisterWeakRefreshEvent(_MDViewModelUpdatedHandler);
                CATSMDSnapshotAdapter.UnSubCommonMD(UnderlyingMD);
            }

            CurrentQty = GetPositionCurrentQty(AccountComprehensiveInfo.CurrentAccount?.AcctType ?? string.Empty,
                AccountComprehensiveInfo.CurrentAccount?.Account ?? string.Empty, Order.Symbol);

            Commodity commodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(Order.Symbol);
            if (commodity != null)
            {
                OptionType = commodity.m_sCallOrPut;
                ExercisePrice = WHelper.GetPriceString(commodity.m_dblStrikePrice, commodity);
                ExerciseProfit = string.Empty;
                Underlying = commodity.m_sUnderlying;
                Multiplier = commodity.m_dblMultiplier;
                try
                {
                    // m_sEndDate must be exactly yyyyMMdd. If parsing throws, the exception is
                    // swallowed, and EndDate and RemainDays keep their previous values, which
                    // CalcAvailableExerciseBalance then uses.
                    EndDate = DateTime.ParseExact(commodity.m_sEndDate, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
                    // EndDate is midnight of the end date. With 1 day 6 hours left, Days is 1 and
                    // the result is "2". On the end date itself, the negative part-day truncates
                    // to 0 and gives "1". A day later, Math.Max clamps the result to "0".
                    RemainDays = Math.Max(0, (EndDate - DateTime.Now).Days + 1).ToString();
                }
                catch (Exception)
                {

                }

                // Subscribe first, then register, so refreshes of the new snapshot trigger
                // CalcExerciseProfit. The immediate call below covers data that is already
                // present.
                UnderlyingMD = CATSMDSnapshotAdapter.SubCommonMD(Underlying);

                UnderlyingMD.RegisterWeakRefreshEvent(_MDViewModelUpdatedHandler);
                
                CalcExerciseProfit();
            }
            else
            {
                // With no contract every derived field is cleared, so the profit stays blank until
                // a valid symbol is chosen.
                OptionType = string.Empty;
                ExercisePrice = string.Empty;
                Underlying = string.Empty;
                RemainDays = string.Empty;
                EndDate = DateTime.MinValue;
                ExerciseProfit = string.Empty;
                Multiplier = 1;
            }

            // Runs for both branches, after EndDate has been set or cleared.
            CalcAvailableExerciseBalance();
        }

        /// <summary>
        /// Returns the base class's list unchanged.
        /// </summary>
        protected override IEnumerable<string> GetPriceTypeList(string market)
        {
            return base.GetPriceTypeList(market);
        }

    }
}
