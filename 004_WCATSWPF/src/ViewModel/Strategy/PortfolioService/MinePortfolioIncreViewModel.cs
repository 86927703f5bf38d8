/*
 * Hosts two tabs for adding to one client holding: a stock position increase page and a collateral
 * buy-in page. Each page's child view model is created on first use, and its ExcuteCompleted is
 * forwarded to this object's ExecetePlanSucceed. Changing TabSelectedIndex schedules
 * SwitchTabChanged on the UI dispatcher about 100 ms later. The first visit to the stock tab asks
 * the user to confirm a tips message, and declining hides that tab and moves to the collateral
 * tab.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using WCATSWPF.Common;
using WCATSWPF.Helper;
using WCATSWPF.Const;
using CATSBizManager_CSharp;

namespace WCATSWPF.ViewModel.Strategy.PortfolioService
{
    public class MinePortfolioIncreViewModel : CloseableViewModel
    {
        /// <summary>
        /// Cleared on the first stock-tab visit, so the confirmation prompt appears at most once
        /// per instance.
        /// </summary>
        private bool _FirstLoad { get; set; } = true;
        public EventHandler ExecetePlanSucceed;
        private bool _IsShowStockPositionIncrease = true;
        public MinePortfolioIncreViewModel(ClientHoldingViewModel holdItem)
        {
            HoldingItem = holdItem;

            if (StockIncreVm == null)
            {
                StockIncreVm = new PortfolioStockPositionIncreaseViewModel(HoldingItem);
            }
            StockIncreVm.ExcuteCompleted += ExecetePlanSuccee;
            // _TabSelectedIndex starts at CollateralBuyIndex, so this counts as a change from 1 to
            // 0 and schedules the delayed switch that shows the first-load prompt. StockIncreVm
            // already exists by then, so that switch only runs the prompt.
            TabSelectedIndex = StockIncrIndex;
        }

        private void ExecetePlanSuccee(object sender, EventArgs e)
        {
            ExecetePlanSucceed?.Invoke(null, null);
        }
        /// <summary>
        /// Forwards only to child view models that have been created; a tab never visited still has
        /// a null view model and is skipped.
        /// </summary>
        public void UnSubMDs()
        {
            StockIncreVm?.UnSubMDs();
            CollateralBuyInVm?.UnSubMDs();
        }
        private PortfolioStockPositionIncreaseViewModel _StockIncreVm;

        public PortfolioStockPositionIncreaseViewModel StockIncreVm
        {
            get => _StockIncreVm;
            set => UpdateProperty(ref _StockIncreVm, value);
        }

        private PortfolioCollateralBuyInViewModel _collateralBuyInVm;

        public PortfolioCollateralBuyInViewModel CollateralBuyInVm
        {
            get => _collateralBuyInVm;
            set => UpdateProperty(ref _collateralBuyInVm, value);
        }

        public bool IsShowStockPositionIncrease
        {
            get => _IsShowStockPositionIncrease;

            set => UpdateProperty(ref _IsShowStockPositionIncrease, value);
        }
        public const int StockIncrIndex = 0;
        public const int CollateralBuyIndex = 1;

        private ClientHoldingViewModel HoldingItem { get; set; }
        int _TabSelectedIndex = CollateralBuyIndex;
        public int TabSelectedIndex
        {
            get => _TabSelectedIndex;
            set
            {
                if (_TabSelectedIndex != value)
                {
                    _TabSelectedIndex = value;
                    // Captured on the setting thread so the delayed continuation, which runs on a
                    // thread-pool thread, can marshal the switch back to it.
                    var currentDispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;

                    // 延时100毫秒，不然UI界面，会出现卡死的情况，切换到融劵买入界面出现卡死
                    Task.Delay(100).ContinueWith(
                        x => currentDispatcher.Invoke(() =>
                        {
                            this.SwitchTabChanged(value);
                        }));
                    // Raised right away, before the delayed switch has created the tab's view
                    // model.
                    OnPropertyChanged("TabSelectedIndex");
                }
            }
        }

        private void SwitchTabChanged(int index)
        {
            switch (index)
            {
                case StockIncrIndex:
                    {
                        if (StockIncreVm == null)
                        {
                            StockIncreVm = new PortfolioStockPositionIncreaseViewModel(HoldingItem);
                            StockIncreVm.ExcuteCompleted += ExecetePlanSuccee;
                        }

                        //第一次加载才有提示
                        if (_FirstLoad)
                        {
                            _FirstLoad = false;
                            var result = MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PortfolioStockPositionIncreaseTips"), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo);
                           // 保存操作日志
                           if (result == MessageBoxResult.Yes)
                            {
                                 string catsAcct = CATSBizManager.GetInstance().GetCatsAcct();
                                 string logContent = $@"{catsAcct}-{HoldingItem?.Acct}-DLI加仓提示确认-{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:ffff")}";
                                 // The usage log key gets an HHmmss suffix. The content holds the
                                 // CATS account, the holding account and a timestamp with four
                                 // fractional-second digits.
                                 ClientUsageLog.GetInstance().AppendLog(ClientUsageLogKey.Statis_WELLAVEXStockIncre + DateTime.Now.ToString("HHmmss"),"","",$@",,{logContent},,,");
                                 WHelper.AppendEventLog(LogLevel.Info,ClientUsageLogKey.Statis_WELLAVEXStockIncre + "_"+ logContent);
                                // Flushes the usage log on a background task so the UI thread does
                                // not wait on it.
                                System.Threading.Tasks.Task.Factory.StartNew(() => ClientUsageLog.GetInstance().UpdateLog());                                
                           }
                            else
                            {
                                IsShowStockPositionIncrease = false;
                                // Set from inside the dispatcher callback, which schedules another
                                // delayed switch, this time to CollateralBuyIndex. That switch
                                // creates CollateralBuyInVm.
                                TabSelectedIndex = CollateralBuyIndex;
                            }
                        }                        
                    }
                    break;
                case CollateralBuyIndex:
                    {
                        if (CollateralBuyInVm == null )
                        {
                            CollateralBuyInVm = new PortfolioCollateralBuyInViewModel(HoldingItem);
                            CollateralBuyInVm.ExcuteCompleted += ExecetePlanSuccee;
                        }


                    }
                    break;
            }
        }
    }
}
