/*
 * Extends the OTC order view model with a stop price and algorithm parameters. Validation adds a
 * positive stop price for the two EQD stop price types, and it defers to AlgoParam when the algo
 * panel is shown. Confirmation opens a modal dialog bound to this instance, then reads
 * IsConfirmOrder once the dialog closes. Whenever AlgoParam replaces its InputParam list, the
 * begin time is adjusted, and for US or HK symbols the end time is reset from the current Symbol.
 */
using System;
using System.Windows.Controls;
using WCATSWPF.ViewModel.Trade;
using WCATSWPF.Const;
using System.ComponentModel;
using System.Windows.Threading;
using System.Windows;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;
using PaaSLib;
using WCATSWPF.ViewModel.Strategy.Algo;
using WCATSWPF.DataModel.Strategy;
using WCATSWPF.ViewModel.Base;
using System.Xml.XPath;
using CATSBizManager_CSharp;
using MessageBoxUtils;
using System.Data.Common;

namespace WCATSWPF.ViewModel.OTC
{
    public class OTCAlgoOrderViewModel : OTCOrderViewModel
    {
        /// <summary>
        /// Built in the constructor from mock EQD algorithm types and infos. Changes to its
        /// InputParam list are watched through PropertyChanged.
        /// </summary>
        public AlgoParamViewModel AlgoParam { get; set; }
        /// <summary>
        /// Result of the confirmation dialog. CustomerConfirm reads it only after the modal window
        /// has closed.
        /// </summary>
        private bool _IsConfirmOrder = false;
        public bool IsConfirmOrder
        {
            get
            {
                return _IsConfirmOrder;
            }
            set
            {
                if (_IsConfirmOrder != value)
                {
                    _IsConfirmOrder = value;
                    OnPropertyChanged("IsConfirmOrder");
                }
            }
        }

        /// <summary>
        /// NaN marks a stop price that has not been entered yet.
        /// </summary>
        private double _StopPrice = double.NaN;
        public double StopPrice
        {
            get
            {
                return _StopPrice;
            }
            set
            {
                if (_StopPrice != value)
                {
                    _StopPrice = value;
                    OnPropertyChanged("StopPrice");
                }
            }
        }

        public override bool IsNeedPriceValue()
        {
            // Price type "1" and stop-market orders need no price value, so the base check is
            // skipped for them.
            if (PriceType == "1" || PriceType == "EQDStopMarket") return false;
            return base.IsNeedPriceValue();
        }

        public override bool IsValide
        {
            get
            {
                if (base.IsValide)
                {
                    if (PriceType == "EQDStopMarket" || PriceType == "EQDStopLimit")
                    {
                        // The NaN test is needed because every comparison with NaN is false.
                        // Without it, an unset stop price would pass the <= 0 check.
                        if (StopPrice <= 0 || double.IsNaN(StopPrice))
                        {
                            return false;
                        }
                    }

                    // When the algo panel is shown, the algorithm parameters decide the result.
                    // Otherwise the order is valid once the checks above pass.
                    if (IsShowAlgoParam)
                    {
                        return AlgoParam.IsValid;
                    }
                    return true;
                }
                return false;
            }
        }

        protected override bool IsPriceValueValide(string tradeSide)
        {
            if (PriceType == "EQDStopMarket" || PriceType == "EQDStopLimit")
            {
                // Shows a reminder box and refuses the order. If the stop price passes, the base
                // class still checks the price itself.
                if (StopPrice <= 0)
                {
                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_TheStopPriceMustBeGreaterThan0OTC"), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, true);
                    return false;
                }
            }
            return base.IsPriceValueValide(tradeSide);
        }

        public override bool CustomerConfirm()
        {
            // The dialog is skipped when IgnoreConfirm is set or the basic settings do not ask for
            // confirmation before trading.
            if (!IgnoreConfirm && BasicSettingViewModel.ConfirmBeforeTrade())
            {
                ShowConfirmDialog();
                // ShowDialog blocks until the window closes, so the flag is read only after the
                // user has answered.
                if (IsConfirmOrder == false) return false;
            }
            return true;
        }

        private void ShowConfirmDialog()
        {
            OTCOrderConfirmBoxViewModel vm = new OTCOrderConfirmBoxViewModel(this);
            // The dialog view model becomes the content of a fixed-size modal window, which is
            // owned by and centred on the main window.
            Window win = new DefaultWindow()
            {
                ShowInTaskbar = false,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,

                Owner = System.Windows.Application.Current.MainWindow,
                Title = "订单确认",

                Padding = new Thickness(0f, 0f, 0f, 0f),

                Width = 550d,
                Height = 320d,
                Content = vm
            };

            // The window closes when the dialog view model raises RequestClosing.
            vm.RequestClosing += (o, e) =>
            {
                win.Close();
            };

            win.ShowDialog();
        }

        public OTCAlgoOrderViewModel()
        {
            AlgoParam = new AlgoParamViewModel(new OTCAlgoTradeHelper(OTCAlgoTradeHelper.BuildEQDFixMockAlgoTypes(), OTCAlgoTradeHelper.BuildEQDFixMockAlgoInfos()));
            AlgoParam.PropertyChanged += AlgoParam_PropertyChanged;
        }

        private bool IsHKSymbol(string symbol)
        {
            return WHelper.IsGGSymbol(symbol) || WHelper.IsGGTSymbol(symbol);
        }

        private bool IsUSSymbol(string symbol)
        {
            return WHelper.IsUSSymbol(symbol);
        }

        private void AlgoParam_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a replacement of the InputParam list triggers the time defaults. Other property
            // names from AlgoParam are ignored here.
            if (e.PropertyName == "InputParam")
            {
                if (AlgoParam.InputParam != null)
                {
                    foreach (var param in AlgoParam.InputParam)
                    {
                        if (param.ParamName == OTCAlgoTradeHelper.ParamName_BeginTime)
                        {
                            try
                            {
                                // Time-typed begin parameters hold a DateTime. For US symbols the
                                // value is built from the fixed "93000" string. For other symbols,
                                // a time that has already passed is moved up to now.
                                if (param is DateTimeHMAlgoParam || param is DateTimeHMSAlgoParam)
                                {
                                    if (IsUSSymbol(Symbol))
                                    {
                                        param.Value = WHelper.ToDateTime("93000");
                                    }
                                    else
                                    {
                                        if ((DateTime)param.Value <= DateTime.Now)
                                        {
                                            param.Value = DateTime.Now;
                                        }
                                    }
                                }
                                else if (param is IntegerAlgoParam)
                                {
                                    // Integer-typed begin times are HHmmss numbers. For example,
                                    // at 10:15:30 stimenow is 101530, so a stored 93000 becomes
                                    // 101530 while 140000 is kept.
                                    if (IsUSSymbol(Symbol))
                                    {
                                        param.Value = "93000";
                                    }
                                    else
                                    {
                                        var stimenow = Convert.ToInt64(DateTime.Now.ToString("HHmmss"));
                                        if ((long)param.Value < stimenow)
                                        {
                                            param.Value = stimenow;
                                        }
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                // A failed cast or conversion is logged, and the loop still goes
                                // on to the remaining parameters.
                                WHelper.AppendEventLog(LogLevel.Error, "Exception : {0} \r\n{1}", ex.Message, ex.StackTrace);
                            }
                        }
                    }
                }

                // End time defaults apply only to US and HK symbols, and only after the begin time
                // has been adjusted.
                if (IsUSSymbol(Symbol) || IsHKSymbol(Symbol))
                {
                    InitEndTime();
                }
            }
        }

        /// <summary>
        /// Sets the first EndTime parameter it finds and then stops. The break in the catch also
        /// ends the loop when setting the value throws.
        /// </summary>
        private void InitEndTime()
        {
            if (AlgoParam.InputParam != null)
            {
                foreach (var param in AlgoParam.InputParam)
                {
                    if (param.ParamName == OTCAlgoTradeHelper.ParamName_EndTime)
                    {
                        try
                        {
                            if (param is DateTimeHMAlgoParam || param is DateTimeHMSAlgoParam)
                            {
                                // The DateTime form is built from the same HHmmss string that
                                // integer-typed parameters receive directly.
                                param.Value = WHelper.ToDateTime((IsUSSymbol(Symbol) || IsHKSymbol(Symbol)) ? "160000" : "145500");
                            }
                            else if (param is IntegerAlgoParam)
                            {
                                param.Value = (IsUSSymbol(Symbol) || IsHKSymbol(Symbol)) ? "160000" : "145500";
                            }
                            break;
                        }
                        catch (Exception ex)
                        {
                            WHelper.AppendEventLog(LogLevel.Error, "Exception : {0} \r\n{1}", ex.Message, ex.StackTrace);
                            break;
                        }
                    }
                }
            }
        }
    }
}
