/*
 * Backs a closable dialog that changes the limit price of an existing SP instance. The constructor
 * copies the instance's current limit price and builds candidate prices from the previous close,
 * walking up or down by side. It also looks up tick and lot size for the price input.
 * UpdateLimitPriceCommand is enabled only while the instance has Passby status and is not paused;
 * executing it sends a changed price through CATSSPAdapter.DoUpdateLimitPrice and closes the
 * dialog.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using WCATSWPF.Common;
using WCATSWPF.CATSAdapter;
using WCATSWPF.ViewModel.Strategy.SP;
using WCATSWPF.Helper;
using CATSBizManager_CSharp;
using System.Windows.Threading;

namespace WCATSWPF.ViewModel.Strategy
{
    /// <summary>
    /// for SP/RB/RO update limit price
    /// </summary>
    public class SPLimitPriceUpdateViewModel : CloseableViewModel
    {
        /// <summary>
        /// The instance whose price is read and updated; set once by the constructor.
        /// </summary>
        private SPViewModel TargetInstance { get; set; }

        /// <summary>
        /// The 0.01 default applies when the commodity cannot be found.
        /// </summary>
        double _CurrentSymbolTickSize = 0.01;
        public double CurrentSymbolTickSize
        {
            get => _CurrentSymbolTickSize;
            set
            {
                if(_CurrentSymbolTickSize!= value)
                {
                    _CurrentSymbolTickSize = value;
                    OnPropertyChanged("CurrentSymbolTickSize");
                }
            }
        }

        double _CurrentSymbolLotSize = 100;
        public double CurrentSymbolLotSize
        {
            get => _CurrentSymbolLotSize;
            set
            {
                if(_CurrentSymbolLotSize!= value)
                {
                    _CurrentSymbolLotSize = value;
                    OnPropertyChanged("CurrentSymbolLotSize");
                }
            }
        }

        List<PriceTuple> _CandidatePriceList;
        public List<PriceTuple> CandidatePriceList
        {
            get => _CandidatePriceList;
            private set
            {
                if (_CandidatePriceList != value)
                {
                    _CandidatePriceList = value;
                    OnPropertyChanged("CandidatePriceList");
                }
            }
        }

        double _LimitPrice;
        public double LimitPrice {
            get => _LimitPrice;
            set
            {
                if(_LimitPrice!= value)
                {
                    _LimitPrice = value;
                    OnPropertyChanged("LimitPrice");
                }
            }
        }
        ICommand _UpdateLimitPriceCommand;
        public ICommand UpdateLimitPriceCommand
        {
            get
            {
                if (_UpdateLimitPriceCommand == null)
                {
                    _UpdateLimitPriceCommand = new RelayCommand(
                        
                        param => {
                            if (TargetInstance == null)
                            {
                                return;
                            }
                            // Rechecked on execute, since status or pause may have changed after
                            // the can-execute test.
                            if (TargetInstance.Status == StrategyStatus.Passby && TargetInstance.IsPaused == false)
                            {
                                // An unchanged price sends nothing, but the dialog still closes
                                // below.
                                if (LimitPrice != TargetInstance.InputParam.SPLimitPrice)
                                {
                                    // The result arrives through the callback, and only failures
                                    // are reported; the message box is queued onto the
                                    // application's dispatcher with BeginInvoke.
                                    CATSSPAdapter.DoUpdateLimitPrice(TargetInstance, LimitPrice, (ret, msg) => {
                                        if (!ret)
                                        {//error
                                            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                            {
                                                MessageBoxUtils.WPFMessageBox.Show(msg, "Res_Remind");
                                            }));
                                        }
                                    });
                                }
                            }
                            // Closes at once, without waiting for the update callback.
                            this.CloseCommand.Execute(null);
                        },
                        param =>
                        {
                            return CanUpdateLimitPrice(param);
                        }
                    );
                }
                return _UpdateLimitPriceCommand;
            }
        }

        /// <summary>
        /// Same condition as the execute path: the instance exists, has Passby status and is not
        /// paused.
        /// </summary>
        private bool CanUpdateLimitPrice(object param)
        {
            if (TargetInstance == null)
            {
                return false;
            }
            if (TargetInstance.Status == StrategyStatus.Passby && TargetInstance.IsPaused == false)
            {
                return true;
            }
            return false;
        }

        public SPLimitPriceUpdateViewModel(SPViewModel instance)
        {
            TargetInstance = instance;
            // TargetInstance is dereferenced here, before the null check below, so the constructor
            // needs a non-null instance.
            LimitPrice = TargetInstance.InputParam.SPLimitPrice;
            InitPriceList();
            if (TargetInstance != null)
            {
                var commodity = !string.IsNullOrEmpty(TargetInstance.SymbolFull) ? CATSBizManager_CSharp.CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(TargetInstance.SymbolFull) : null;
                if (commodity != null)
                {
                    CurrentSymbolTickSize = commodity.m_dblTickSize;
                    CurrentSymbolLotSize = CATSBizBase.GetCommodityLotSize(commodity, TargetInstance.AccountType);
                }
                else
                {
                    CurrentSymbolTickSize = 0.01;
                    CurrentSymbolLotSize = 100.0;
                }
            }
        }

        /// <summary>
        /// Buy sides get the previous close raised in 0.01 steps while the step stays within 0.1,
        /// then the up-limit price; sell sides step down and end with the down-limit price.
        /// Example, buy side, previous close 20.00, tick 0.01: 20.20, 20.40, and so on. An unknown
        /// commodity leaves CandidatePriceList null.
        /// </summary>
        void InitPriceList()
        {
            if(TargetInstance == null)
            {
                return;
            }

            var commodity = CATSBizManager_CSharp.CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(TargetInstance.SymbolFull);
            if (commodity != null)
            {
                List<PriceTuple> priceTuples = new List<PriceTuple>();
                var step = 0.01;
                var format = "f" + WHelper.GetPricePrecision(commodity);
                if (WHelper.IsBuyTradeSide(TargetInstance.TradeSide))
                {
                    for (double i = step; i <= 0.1; i += step)
                    {
                        var value = Math.Round(commodity.m_dblPrevClose * (1 + i), commodity.m_dblTickSize.GetPrecision());
                        priceTuples.Add(new PriceTuple(value.ToString(format), ResourcesHelper.GetResource("Res_ThePriceWasCollectedYesterday") + string.Format("{0:p0}", i)));
                    }
                    priceTuples.Add(new PriceTuple(commodity.m_dblUpPrice.ToString(format), ResourcesHelper.GetResource("Res_UpLimitPrice")));
                }
                else
                {
                    for (double i = -step; i >= -0.1; i -= step)
                    {
                        var value = Math.Round(commodity.m_dblPrevClose * (1 + i), commodity.m_dblTickSize.GetPrecision());
                        priceTuples.Add(new PriceTuple(value.ToString(format), ResourcesHelper.GetResource("Res_PreviousClosingPrice") + string.Format("{0:p0}", i)));
                    }
                    priceTuples.Add(new PriceTuple(commodity.m_dblDownPrice.ToString(format), ResourcesHelper.GetResource("Res_DownLimitPrice")));
                }
                CandidatePriceList = priceTuples;
            }
        }
    }
}
