/*
 * Watches one symbol's latest price and raises PriceReachEvent when it reaches an upper or lower
 * target. The constructor subscribes to the symbol's common market data and registers a refresh
 * handler, and every refresh runs CheckPriceReach, which also updates the price text. StopMonitor
 * reverses the registration and the subscription. If the symbol is empty or not a known commodity,
 * nothing is subscribed, both targets stay NaN, and checks only clear the price text.
 */
using System;
using WCATSWPF.CATSAdapter;
using CATSBizManager_CSharp;

namespace WCATSWPF.ViewModel.Trade
{
    /// <summary>
    /// 价格监控.
    /// </summary>
    public class HQPriceMonitor : WCATSWPF.Common.BindableBase
    {
        /// <summary>
        /// 监控的品种.
        /// </summary>
        private CommonMDViewModel CommonMD { get; set; }

        /// <summary>
        /// 高于给定价格，触发.
        /// </summary>
        public double HigherTargetPrice { get; private set; } = double.NaN;

        /// <summary>
        /// 低于给定价格，触发.
        /// </summary>
        public double LowerTargetPrice { get; private set; } = double.NaN;

        private string _CurrentPriceString = string.Empty;
        /// <summary>
        /// 当前最新价格.
        /// </summary>
        public string CurrentPriceString
        {
            get { return _CurrentPriceString; }
            set
            {
                if (_CurrentPriceString != value)
                {
                    _CurrentPriceString = value;
                    this.OnPropertyChanged("CurrentPriceString");
                }
            }
        }

        /// <summary>
        /// 价格被触达.
        /// </summary>
        public event EventHandler PriceReachEvent;

        /// <summary>
        /// 行情变化的处理函数.
        /// </summary>
        private EventHandler _MDUpdateHandler;

        public HQPriceMonitor(string symbol, double higherTargetPrice, double lowerTargetPrice)
        {
            if (!string.IsNullOrEmpty(symbol) && CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(symbol) != null)
            {
                this.HigherTargetPrice = higherTargetPrice;
                this.LowerTargetPrice = lowerTargetPrice;

                // The handler delegate is kept in a field so StopMonitor can unregister the same
                // instance.
                this.CommonMD = CATSCommonMDAdapter.SubCommonMD(symbol);

                this._MDUpdateHandler = new EventHandler(MDUpdateHandler);
                this.CommonMD.RegisterWeakRefreshEvent(this._MDUpdateHandler);

                // The current price is shown at once instead of waiting for the first refresh.
                if (this.CommonMD != null && this.CommonMD.Zjcj != null && !this.CommonMD.Zjcj.IsNaN)
                {
                    this.CurrentPriceString = this.CommonMD.Zjcj.ToString();
                }
                else
                {
                    this.CurrentPriceString = string.Empty;
                }
            }
        }

        /// <summary>
        /// 停止监控.
        /// </summary>
        public void StopMonitor()
        {
            if (this.CommonMD != null)
            {
                this.CommonMD.UnRegisterWeakRefreshEvent(this._MDUpdateHandler);
                CATSCommonMDAdapter.UnSubCommonMD(this.CommonMD);
                // Setting CommonMD to null makes repeated calls do nothing, and later checks only
                // clear the price text.
                this.CommonMD = null;
            }
        }

        /// <summary>
        /// 行情更新回调.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void MDUpdateHandler(object sender, EventArgs args)
        {
            CheckPriceReach();
        }

        /// <summary>
        /// 检查价格是否达到目标.
        /// </summary>
        public void CheckPriceReach()
        {
            if (this.CommonMD != null && this.CommonMD.Zjcj != null && !this.CommonMD.Zjcj.IsNaN)
            {
                this.CurrentPriceString = this.CommonMD.Zjcj.ToString();

                // A target applies only when it is a positive number; passing 0 or NaN disables
                // that side. Example: upper 10.5, lower 9.0, latest 10.6 gives flag1 true and logs
                // "rise" with 10.5.
                bool flag1 = !double.IsNaN(this.HigherTargetPrice) && this.HigherTargetPrice > 0 && this.CommonMD.Zjcj.Value >= this.HigherTargetPrice;
                bool flag2 = !double.IsNaN(this.LowerTargetPrice) && this.LowerTargetPrice > 0 && this.CommonMD.Zjcj.Value <= this.LowerTargetPrice;
                // The event fires on every refresh while the price stays beyond a target, not only
                // when it first crosses. If both sides match, the log reports the upper target.
                if (flag1 || flag2)
                {
                    Helper.WHelper.AppendEventLog(Const.LogLevel.Info, "Subject matter of securities {0} Latest Price {1}，achieve {2} Target price {3}", this.CommonMD.SymbolFull, this.CommonMD.Zjcj.Value, flag1?"rise":"fall", flag1? this.HigherTargetPrice : this.LowerTargetPrice);
                    this.PriceReachEvent?.Invoke(this, new EventArgs());
                }
            }
            else
            {
                this.CurrentPriceString = string.Empty;
            }
        }
    }
}
