/*
 * Represents one basket derivative strategy instance. It holds the BDSParam, shows the price
 * difference and fill amounts, and hands start, stop, pause and resume to CATSBDSAdapter. Viewing
 * and amending parameters open a BDSAddViewModel window seeded from Param, and amendments copy
 * back only while the instance is Ready. Live updates are allowed only while Executing and paused.
 * They open a BDSUpdateViewModel on a copy of OtherParam, check the market-data time limit, and
 * send an "updateParams" config only when a compared field changed. Pause changes trigger a
 * command requery so buttons refresh.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Base;

namespace WCATSWPF.ViewModel.Strategy.BasketDerivativeStrategy
{
    // 篮子衍生品的Strategy
    public class BDSInstanceViewModel : StrategyInstanceViewModel, IPausableStrategyViewModel
    {
        public override bool IsSupportInstanceSubscribe { get { return true; } }

        private BDSParam _Param;
        public BDSParam Param
        {
            get
            {
                return _Param;
            }
            set
            {
                if (_Param != value)
                {
                    _Param = value;
                    this.OnPropertyChanged("Param");
                }
            }
        }

        private double _CurrentPriceDiff;
        public double CurrentPriceDiff
        {
            get { return _CurrentPriceDiff; }

            set
            {
                if (_CurrentPriceDiff != value)
                {
                    _CurrentPriceDiff = value;
                    OnPropertyChanged("CurrentPriceDiff");
                }
            }
        }

        private double _FutureFillAmount;
        public double FutureFillAmount
        {
            get { return _FutureFillAmount; }
            set
            {
                if (_FutureFillAmount != value)
                {
                    _FutureFillAmount = value;
                    OnPropertyChanged("FutureFillAmount");
                }
            }
        }

        private double _StockFillAmount;
        public double StockFillAmount
        {
            get { return _StockFillAmount; }
            set
            {
                if (_StockFillAmount != value)
                {
                    _StockFillAmount = value;
                    OnPropertyChanged("StockFillAmount");
                }
            }
        }

        private double _NetFillAmount;
        public double NetFillAmount
        {
            get { return _NetFillAmount; }
            set
            {
                if (_NetFillAmount != value)
                {
                    _NetFillAmount = value;
                    OnPropertyChanged("NetFillAmount");
                }
            }
        }

        public BDSInstanceViewModel()
            : base(StrategyType.BasketDerivativeStrategy)
        {
            // Starts with a fresh BDSParam, and replacing it through the setter notifies bindings.
            Param = new BDSParam();
        }

        /// <summary>
        /// The adapter reports the outcome through the callback as a success flag and a message.
        /// </summary>
        public override void DoStart(Action<bool, string> callback)
        {
            CATSBDSAdapter.DoStart(this, callback);
        }

        protected override void DoStop(Action<bool, string> callback)
        {
            CATSBDSAdapter.DoStop(this, callback);
        }

        private bool _IsPaused;
        public bool IsPaused
        {
            get { return _IsPaused; }
            set
            {
                if (_IsPaused != value)
                {
                    _IsPaused = value;
                    this.OnPropertyChanged("IsPaused");

                    // The requery is posted to the UI dispatcher, so CanExecute states such as
                    // PauseResumeCommand's are re-evaluated there.
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        System.Windows.Input.CommandManager.InvalidateRequerySuggested();
                    }));
                }
            }
        }

        private ICommand _pauseresumecommand;
        public ICommand PauseResumeCommand
        {
            get
            {
                if (_pauseresumecommand == null)
                {
                    // When Executing, a paused instance is resumed and a running one is paused,
                    // and in any other status nothing happens. This command does not set IsPaused
                    // itself.
                    _pauseresumecommand = new RelayCommand((param) =>
                    {
                        if (Status == StrategyStatus.Executing)
                        {
                            if (IsPaused)
                            {
                                DoResume();
                            }
                            else
                            {
                                DoPause();
                            }
                        }
                    }, (param) =>
                    {
                        // Enabled only while no operation is in progress and the status is
                        // Executing.
                        return !IsOperating && CanPauseResume(param);
                    });
                }
                return _pauseresumecommand;
            }
        }

        public bool CanPauseResume(object param)
        {
            return (Status == StrategyStatus.Executing);
        }

        void DoResume()
        {
            CATSBDSAdapter.DoResume(this);
        }

        void DoPause()
        {
            CATSBDSAdapter.DoPause(this);
        }

        protected override void DoViewInstanceParam(object param)
        {
            // This is a view-only window: no ChangeParamEvent handler is attached, so nothing
            // flows back into Param.
            BDSAddViewModel itemdatasource = new BDSAddViewModel(true);
            itemdatasource.IsJustViewing = true;
            itemdatasource.IsForChangeParam = false;
            itemdatasource.CopyFromParam(Param);

            // The window is 880 wide for a Chinese UI and 1000 otherwise, with a fixed height of
            // 770.
            DefaultWindow window = new DefaultWindow
            {
                Title = ResourcesHelper.GetResource("Res_Check") + WCATSWPF.Common.Helpers.GetStrategyResource(this.StrategyType) + ResourcesHelper.GetResource("Res_Example_ShiLi"),
                ShowInTaskbar = false,
                ResizeMode = System.Windows.ResizeMode.NoResize,
                Padding = new Thickness(0, 0, 0, 0),
                WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner,
                Owner = System.Windows.Application.Current.MainWindow,
                Width = LocalizationHelper.Singleton.IsZh ? 880 : 1000,
                Height = 770,
                Content = itemdatasource
            };

            itemdatasource.RequestClose += (o, e) =>
            {
                window.Close();
            };

            window.ShowDialog();
        }

        protected override void DoChangeInstanceParam(object param)
        {
            // Amending is allowed only in Ready, and in any other status the call does nothing.
            if (Status == StrategyStatus.Ready)
            {
                BDSAddViewModel itemdatasource = new BDSAddViewModel(false);
                itemdatasource.IsJustViewing = false;
                itemdatasource.IsForChangeParam = true;
                itemdatasource.CopyFromParam(Param);
                DefaultWindow window = new DefaultWindow
                {
                    Title = ResourcesHelper.GetResource("Res_Amend") + WCATSWPF.Common.Helpers.GetStrategyResource(this.StrategyType) + ResourcesHelper.GetResource("Res_Example_ShiLi"),
                    ShowInTaskbar = false,
                    ResizeMode = System.Windows.ResizeMode.NoResize,
                    Padding = new Thickness(0, 0, 0, 0),
                    WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner,
                    Owner = System.Windows.Application.Current.MainWindow,
                    Width = LocalizationHelper.Singleton.IsZh ? 880 : 1000,
                    Height = 770,
                    Content = itemdatasource
                };

                itemdatasource.ChangeParamEvent += (sender, e) =>
                {
                    // Edits are copied into the existing Param object, which is not replaced.
                    itemdatasource.CopyToParam(Param);
                    // If the window ends without basket info, Param's basket info is set to null
                    // instead of keeping the old value.
                    if (itemdatasource.BBasketInfo == null && Param.BBasketInfo != null)
                    {
                        // 出现在设置面板的时候不开放对Param.BBasketInfo的设置
                        Param.BBasketInfo = null;
                    }
                };

                itemdatasource.RequestClose += (o, e) =>
                {
                    window.Close();
                };

                window.ShowDialog();
            }

        }

        protected override void DoUpdateInstance(object param)
        {
            // Only a paused, Executing instance can be updated, which matches CanUpdateInstance.
            if (Status == StrategyStatus.Executing && IsPaused)
            {
                BDSUpdateViewModel itemdatasource = new BDSUpdateViewModel();
                // The window edits a copy. This handler never writes back to Param.OtherParam; new
                // values go only to the adapter.
                this.Param.OtherParam.CopyTo(itemdatasource.OtherParam);

                DefaultWindow window = new DefaultWindow
                {
                    Title = ResourcesHelper.GetResource("Res_ModifyArbitrageParameters"),
                    ShowInTaskbar = false,
                    ResizeMode = System.Windows.ResizeMode.NoResize,
                    WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner,
                    Owner = System.Windows.Application.Current.MainWindow,
                    Width = 390,
                    Height = 390,
                    Content = itemdatasource
                };

                itemdatasource.UpdateEvent += (sender, e) =>
                {
                    // With the check on, a zero limit is rejected: e.IsValid is set to false and
                    // nothing is sent. For example, check on with MaxMarketDataTimeDiffSec 0 shows
                    // the reminder.
                    if (itemdatasource.OtherParam.IsMarketDataTimeDiffCheck && itemdatasource.OtherParam.MaxMarketDataTimeDiffSec == 0)
                    {
                        MessageBoxUtils.WPFMessageBox.Show(string.Format("{0}不能为0", ResourcesHelper.GetResource("Res_MarketDataTimeDiffCheck")),
                            ResourcesHelper.GetResource("Res_Remind"));
                        e.IsValid = false;
                        return;
                    }

                    // Sends only if one of these seven fields differs. Changes only to
                    // OrderInterval, OrderFullFilledIntervalTime or the two breakout flags send
                    // nothing.
                    if (itemdatasource.OtherParam.TriggerBasis != Param.OtherParam.TriggerBasis ||
                        itemdatasource.OtherParam.SingleOrderCount != Param.OtherParam.SingleOrderCount ||
                        itemdatasource.OtherParam.MaxPlacingQty != Param.OtherParam.MaxPlacingQty ||
                        itemdatasource.OtherParam.MaxUnBlanceAmt != Param.OtherParam.MaxUnBlanceAmt ||
                        itemdatasource.OtherParam.MaxRejectCount != Param.OtherParam.MaxRejectCount ||
                        itemdatasource.OtherParam.MaxMarketDataTimeDiffSec != Param.OtherParam.MaxMarketDataTimeDiffSec ||
                        itemdatasource.OtherParam.IsMarketDataTimeDiffCheck != Param.OtherParam.IsMarketDataTimeDiffCheck
                        )
                    {
                        Dictionary<string, string> config = new Dictionary<string, string>();
                        config["type"] = "updateParams";
                        config[CATSBDSAdapter._TrigerPriceDiff] = itemdatasource.OtherParam.TriggerBasis.ToString();
                        config[CATSBDSAdapter._TrigerSingleQty] = itemdatasource.OtherParam.SingleOrderCount.ToString();
                        config[CATSBDSAdapter._MaxPlacingQty] = itemdatasource.OtherParam.MaxPlacingQty.ToString();
                        config[CATSBDSAdapter._MaxUnBlanceAmt] = itemdatasource.OtherParam.MaxUnBlanceAmt.ToString();
                        config[CATSBDSAdapter._MaxRejectCount] = itemdatasource.OtherParam.MaxRejectCount.ToString();
                        // With the check off, the limit is sent as "0" whatever the window holds.
                        // For example, check off with 2 sends "0".
                        config[CATSBDSAdapter._MaxMarketDataTimeDiffSec] = itemdatasource.OtherParam.IsMarketDataTimeDiffCheck ? itemdatasource.OtherParam.MaxMarketDataTimeDiffSec.ToString() : "0";

                        // Success shows nothing. A failure message is posted to the UI dispatcher
                        // before the message box is shown.
                        CATSBDSAdapter.DoUpdate(this, config, (bool ret, string msg) =>
                        {
                            if (!ret)
                            {
                                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    MessageBoxUtils.WPFMessageBox.Show(msg, ResourcesHelper.GetResource("Res_Remind"));
                                }));
                            }
                        });
                    }
                };

                itemdatasource.RequestClose += (a, b) =>
                {
                    window.Close();
                };

                window.ShowDialog();
            }
        }

        /// <summary>
        /// Mirrors the guard in DoUpdateInstance.
        /// </summary>
        protected override bool CanUpdateInstance(object param)
        {
            return Status == StrategyStatus.Executing && IsPaused;
        }
    }
}
