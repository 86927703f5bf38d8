/*
 * Bindable, serializable settings for one attack-selling run; each setter raises PropertyChanged
 * only when the value actually changes. Session reads them in GetOrders and
 * InstanceSession.GetRoundLotSizeQty. Check rejects unusable values with localized messages, and
 * ToString renders the values one per line.
 */
using System;
using System.Text;
using WCATSWPF.Common;
using WCATSWPF.Helper;
using WCATSWPF.Model;

namespace WCATSWPF.ViewModel.Strategy.ComprehensiveStrategy.AttackSellingNS
{
    [Serializable]
    public class Param : ViewModelBase
    {
        public AttackPriceType PriceType
        {
            get { return _PriceType; }
            set
            {
                if (_PriceType != value)
                {
                    _PriceType = value;
                    OnPropertyChanged("PriceType");
                }
            }
        }
        /// <summary>
        /// Session.GetPrice maps this choice either to a book price of the instance or to a
        /// multiple of the frame price.
        /// </summary>
        protected AttackPriceType _PriceType = AttackPriceType.Buy1;

        /// <summary>
        /// Compared directly with the frame's ZDF, which Session logs in percent format, so 0.05
        /// means 5%. A frame below it is skipped for that trigger only.
        /// </summary>
        protected double _UpThreshold ;
        /// <summary>
        /// 涨跌幅阈值
        /// </summary>
        public double UpThreshold
        {
            get { return _UpThreshold; }
            set
            {
                if (_UpThreshold != value)
                {
                    _UpThreshold = value;
                    OnPropertyChanged("UpThreshold");
                }
            }
        }

        /// <summary>
        /// Subtracted from the instance's first ZDF. With a first ZDF of 0.08 and 0.02 here, any
        /// later ZDF under 0.06 stops the instance for good.
        /// </summary>
        protected double _MaximumCallback ;
        /// <summary>
        /// 最大回调%
        /// </summary>
        public double MaximumCallback
        {
            get { return _MaximumCallback; }
            set
            {
                if (_MaximumCallback != value)
                {
                    _MaximumCallback = value;
                    OnPropertyChanged("MaximumCallback");
                }
            }
        }

        /// <summary>
        /// 委托间隔
        /// </summary>
        protected int _CommissionInterval ;
        /// <summary>
        /// Seconds. Session turns this into MinTime, the shortest gap allowed between two orders of
        /// the same instance.
        /// </summary>
        public int CommissionInterval
        {
            get { return _CommissionInterval; }
            set
            {
                if (_CommissionInterval != value)
                {
                    _CommissionInterval = value;
                    OnPropertyChanged("CommissionInterval");
                }
            }
        }

        /// <summary>
        /// Added unchanged to the chosen price. Check rejects only NaN and infinity, so zero and
        /// negative values pass.
        /// </summary>
        protected double _PriceGoesDown ;
        /// <summary>
        /// 价格下跌点（分）
        /// </summary>
        public double PriceGoesDown
        {
            get { return _PriceGoesDown; }
            set
            {
                if (_PriceGoesDown != value)
                {
                    _PriceGoesDown = value;
                    OnPropertyChanged("PriceGoesDown");
                }
            }
        }

        /// <summary>
        /// Applied to the enabled position only on the instance's first order; the resulting
        /// allocation then stays fixed for the session.
        /// </summary>
        protected double _SellingRatio ;
        /// <summary>
        /// 卖出比例%
        /// </summary>
        public double SellingRatio
        {
            get { return _SellingRatio; }
            set
            {
                if (_SellingRatio != value)
                {
                    _SellingRatio = value;
                    OnPropertyChanged("SellingRatio");
                }
            }
        }

        /// <summary>
        /// GetRoundLotSizeQty compares this with the remaining share count exactly as stored, and
        /// caps each order to it after rounding down to whole lots.
        /// </summary>
        protected double _SingleTransactionQty ;
        /// <summary>
        /// 单次交易数量（万股）
        /// </summary>
        public double SingleTransactionQty
        {
            get { return _SingleTransactionQty; }
            set
            {
                if (_SingleTransactionQty != value)
                {
                    _SingleTransactionQty = value;
                    OnPropertyChanged("SingleTransactionQty");
                }
            }
        }




        public Param()
        {
            StareMarket.TestHelper.InitParam2(this);
        }
        /// <summary>
        /// Throws on the first bad value it finds. UpThreshold and PriceType are not checked.
        /// </summary>
        public void Check()
        {
            if (Helpers.IsNaNOrInfinityDouble(PriceGoesDown))
            {
                throw new Exception($"[{"Res_PriceRisePoints_JiaGeShangFuFen".TryGetResource()}={PriceGoesDown}]");
            }
            if (SellingRatio <= 0)
            {
                throw new Exception($"[{"Res_SellingRatio".TryGetResource()}%={SellingRatio}] <= 0");
            }
            if (MaximumCallback <= 0)
            {
                throw new Exception($"[{"Res_MaximumCallback_ZuiDaHuiDiao".TryGetResource()}%={MaximumCallback}] <= 0");
            }
            if (CommissionInterval <= 0)
            {
                throw new Exception($"[{"Res_DelegateIntervalSec".TryGetResource()}={CommissionInterval}] <= 0");
            }
            if (SingleTransactionQty <= 0)
            {
                throw new Exception($"[{"Res_NumberOfSingleTransactions10000Shares".TryGetResource()}={SingleTransactionQty}] <= 0");
            }
        }
        public override string ToString()
        {
            var sb = new StringBuilder(5 * 32 + 60 + 75).
                AppendLine($"{"Res_PurchasePrice_MaiRuJiaGe".TryGetResource()}{PriceType}").
                AppendLine($"{"Res_SellingRatio".TryGetResource()}%:{SellingRatio}").
                AppendLine($"{"Res_RiseThreshold_ZhangFuYuZhi".TryGetResource()}%:{UpThreshold}").
                AppendLine($"{"Res_MaximumCallback_ZuiDaHuiDiao".TryGetResource()}%:{MaximumCallback}").
                AppendLine($"{"Res_DelegateIntervalSec".TryGetResource()}{CommissionInterval}").
                AppendLine($"{"Res_PriceDownPoints_JiaGeXiaFuFen".TryGetResource()}{PriceGoesDown}").
                AppendLine($"{"Res_NumberOfSingleTransactions10000Shares".TryGetResource()}{SingleTransactionQty}");
            // The last AppendLine leaves a line break at the end, and TrimEnd runs on the builder
            // before the string is produced.
            sb.TrimEnd();
            return sb.ToString();
        }
    }
}
