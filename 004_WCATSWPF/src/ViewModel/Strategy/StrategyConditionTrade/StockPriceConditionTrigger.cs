/*
 * Watches the latest price and the change ratio of one symbol and raises TriggerEvent when they
 * cross the configured limits. Start subscribes to common market data and registers a handler so
 * every refresh runs CheckCondition; it also queues one check on the dispatcher. A limit left at
 * NaN is switched off. Stop unregisters and unsubscribes, and a later Start subscribes again.
 */
using System;
using System.Net.Http.Headers;
using System.Reactive.Joins;
using System.Security.Policy;
using System.Windows;
using System.Windows.Threading;
using Microsoft.Win32;
using Xceed.Wpf.AvalonDock.Layout;

namespace WCATSWPF.ViewModel.Strategy.StrategyConditionTrade
{
    public class StockPriceConditionTrigger : IConditionTrigger
    {
        //TriggerEvent(int type,string msg) type: 0:低于设定Value 1:高于设定value
        public event Action<int, string> TriggerEvent;

        public string SymbolFull { get; set; }
        //与最新价相关
        public double UpLimitPrice { get; set; } = double.NaN;

        public double UpLimitPricePercent { get; set; } = double.NaN;

        public double DownLimitPrice { get; set; } = double.NaN;

        public double DownLimitPricePercent { get; set; } = double.NaN;

        private CommonMDViewModel MD { get; set; }

        private EventHandler _MDUpdateHandler;

        public StockPriceConditionTrigger(string symbol)
        {
            this.SymbolFull = symbol;
            // Created once so Start and Stop register and unregister the same delegate instance.
            this._MDUpdateHandler = new EventHandler(MDUpdateHandler);
        }

        private void MDUpdateHandler(object sender, EventArgs arg)
        {
            CheckCondition();
        }

        private void CheckCondition()
        {
            // Down side: the absolute price limit is tested first and the percent limit only when
            // that branch does not fire, so one check raises at most one type 0 event. Example:
            // DownLimitPrice 10 and Zjcj 9.8 fire here even when ZDF is also below
            // DownLimitPricePercent.
            if (!double.IsNaN(this.DownLimitPrice) && this.MD.Zjcj != null && !this.MD.Zjcj.IsNaN && this.MD.Zjcj.Value <= this.DownLimitPrice)
            {
                var msg = string.Format(ResourcesHelper.GetResource("Res_MonitoringTarget", WordsType.Phrase | WordsType.Capitalized) + "{0}，" + ResourcesHelper.GetResource("Res_CurrentPrice_DangQianJiaGe", WordsType.Phrase) + "{1}," + ResourcesHelper.GetResource("Res_EqualToOrLowerThanTheSetPrice", WordsType.Phrase) + "{2}", Helper.WHelper.GetCommodityName(this.SymbolFull), this.MD.Zjcj.ToString(), this.DownLimitPrice.ToString());
                TriggerEvent?.Invoke(0, msg);
            }
            else if (!double.IsNaN(this.DownLimitPricePercent) && this.MD.ZDF != null && !this.MD.ZDF.IsNaN && this.MD.ZDF.Value <= this.DownLimitPricePercent)
            {
                // The limit is printed with the p2 format, so it is held as a ratio: -0.05 shows
                // as about -5.00%.
                var msg = string.Format(ResourcesHelper.GetResource("Res_MonitoringTarget", WordsType.Phrase | WordsType.Capitalized) + "{0}，" + ResourcesHelper.GetResource("Res_CurrentRiseAndFall", WordsType.Phrase) + "{1}," + ResourcesHelper.GetResource("Res_EqualToOrLowerThanTheSetRange", WordsType.Phrase) + "{2}", Helper.WHelper.GetCommodityName(this.SymbolFull), this.MD.ZDF.ToString(), this.DownLimitPricePercent.ToString("p2"));
                TriggerEvent?.Invoke(0, msg);
            }

            // The up side is checked independently of the down side, so when the up limit is at or
            // below the down limit one price can raise both a type 0 and a type 1 event in the
            // same check.
            if (!double.IsNaN(this.UpLimitPrice) && this.MD.Zjcj != null && !this.MD.Zjcj.IsNaN && this.MD.Zjcj.Value >= this.UpLimitPrice)
            {
                var msg = string.Format(ResourcesHelper.GetResource("Res_MonitoringTarget", WordsType.Phrase | WordsType.Capitalized) + "{0}，" + ResourcesHelper.GetResource("Res_CurrentPrice_DangQianJiaGe", WordsType.Phrase) + "{1}," + ResourcesHelper.GetResource("Res_EqualToOrGreaterThanTheSetPrice", WordsType.Phrase) + "{2}", Helper.WHelper.GetCommodityName(this.SymbolFull), this.MD.Zjcj.ToString(), this.UpLimitPrice.ToString());
                TriggerEvent?.Invoke(1, msg);
            }
            else if (!double.IsNaN(this.UpLimitPricePercent) && this.MD.ZDF != null && !this.MD.ZDF.IsNaN && this.MD.ZDF.Value >= this.UpLimitPricePercent)
            {
                var msg = string.Format(ResourcesHelper.GetResource("Res_MonitoringTarget", WordsType.Phrase | WordsType.Capitalized) + "{0}，" + ResourcesHelper.GetResource("Res_CurrentRiseAndFall", WordsType.Phrase) + "{1}," + ResourcesHelper.GetResource("Res_EqualToOrGreaterThanTheSetRange", WordsType.Phrase) + "{2}", Helper.WHelper.GetCommodityName(this.SymbolFull), this.MD.ZDF.ToString(), this.UpLimitPricePercent.ToString("p2"));
                TriggerEvent?.Invoke(1, msg);
            }
        }

        #region
        /// <summary>
        /// Returns false only for an empty symbol; calling it again while subscribed skips the
        /// subscription but still queues a check.
        /// </summary>
        public bool Start()
        {
            if (string.IsNullOrEmpty(this.SymbolFull))
                return false;

            if (this.MD == null)
            {
                this.MD = CATSAdapter.CATSCommonMDAdapter.SubCommonMD(this.SymbolFull);
                this.MD.RegisterWeakRefreshEvent(this._MDUpdateHandler);
            }

            // Evaluates the current values without waiting for the next refresh; the MD check
            // covers a Stop that runs before this queued call.
            Application.Current.Dispatcher.BeginInvoke(() =>
            {
                if (this.MD != null)
                    this.CheckCondition();
            });
            return true;
        }

        /// <summary>
        /// MD is cleared here, so a later Start subscribes again.
        /// </summary>
        public void Stop()
        {
            if (this.MD != null)
            {
                this.MD.UnRegisterWeakRefreshEvent(this._MDUpdateHandler);
                CATSAdapter.CATSCommonMDAdapter.UnSubCommonMD(this.MD);
                this.MD = null;
            }
        }

        #endregion

        public override string ToString()
        {
            // Shows all four limits, with NaN for those that are switched off.
            return $"symbol:{SymbolFull},UpLimitPrice:{UpLimitPrice},UpLimitPricePercent:{UpLimitPricePercent},DownLimitPrice:{DownLimitPrice},DownLimitPricePercent:{DownLimitPricePercent}";
        }
    }
}
