/*
 * Holds the buy and sell trigger settings as checkbox-plus-value parameters and validates them
 * before use. Buying has an average-offset and a daily-decline condition with amounts in
 * CheckedTargetParam. Selling has matching conditions held as CheckedDoubleParam. CheckBuy and
 * CheckSell throw an Exception with a message on the first rule that fails.
 */
using CATSBizManager_CSharp;
using WCATSWPF.Common;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Model;

namespace WCATSWPF.ViewModel.Strategy.ComprehensiveStrategy.BuyLowSellHighNS
{
    public class Param : ViewModelBase
    {
        /// <summary>
        /// The buy conditions use CheckedTargetParam, which carries both a Value and a Result
        /// amount. The sell conditions carry only a double.
        /// </summary>
        protected CheckedTargetParam _BuyAverageOffset = new CheckedTargetParam();
        protected CheckedTargetParam _BuyDecline = new CheckedTargetParam();
        protected CheckedDoubleParam _SellAverageOffset = new CheckedDoubleParam();
        protected CheckedDoubleParam _SellDecline = new CheckedDoubleParam();

        public CheckedTargetParam BuyAverageOffset
        {
            get => _BuyAverageOffset;
            set
            {
                if (_BuyAverageOffset != value)
                {
                    _BuyAverageOffset = value;
                    OnPropertyChanged("BuyAverageOffset");
                }
            }
        }

        public CheckedTargetParam BuyDecline
        {
            get => _BuyDecline;
            set
            {
                if (_BuyDecline != value)
                {
                    _BuyDecline = value;
                    OnPropertyChanged("BuyDecline");
                }
            }
        }

        public CheckedDoubleParam SellAverageOffset
        {
            get => _SellAverageOffset;
            set
            {
                if (_SellAverageOffset != value)
                {
                    _SellAverageOffset = value;
                    OnPropertyChanged("SellAverageOffset");
                }
            }
        }

        public CheckedDoubleParam SellDecline
        {
            get => _SellDecline;
            set
            {
                if (_SellDecline != value)
                {
                    _SellDecline = value;
                    OnPropertyChanged("SellDecline");
                }
            }
        }

        /// <summary>
        /// Rules are checked in a fixed order: first at least one condition must be ticked, then
        /// each ticked condition's amount is checked, and for the decline condition its value must
        /// not be negative. For example, with only BuyDecline ticked and Value = -1, the amount
        /// check runs first and then the negative-value exception is thrown.
        /// </summary>
        internal void CheckBuy()
        {
            if (!BuyAverageOffset.IsChecked && !BuyDecline.IsChecked)
            {
                throw new Exception(ResourcesHelper.GetResource("Res_SelectAtLeastOneTriggerCondition"));
            }
            // An unticked condition is not validated at all, so its stale values never block a
            // buy.
            if (BuyAverageOffset.IsChecked)
            {
                Checks.CheckAmtTenThousand(BuyAverageOffset.Result, "均线偏离买入金额");
            }
            if (BuyDecline.IsChecked)
            {
                Checks.CheckAmtTenThousand(BuyDecline.Result, "当日跌幅买入金额");
                if (BuyDecline.Value < 0)
                {
                    throw new Exception("当日跌幅不能为负数");
                }
            }
        }

        /// <summary>
        /// Selling only requires that one condition is ticked. No amount or sign checks are made
        /// here.
        /// </summary>
        internal void CheckSell()
        {
            if (!SellAverageOffset.IsChecked && !SellDecline.IsChecked)
            {
                throw new Exception(ResourcesHelper.GetResource("Res_SelectAtLeastOneTriggerCondition"));
            }
        }
    }
}
