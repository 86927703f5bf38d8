/*
 * Builds the EQD algo order form on top of the plain order form, with algo parameters from
 * EQDAlgoTradeHelper's BuildEQDFixMockAlgoTypes and BuildEQDFixMockAlgoInfos lists. The order
 * counts as valid only when both the base order and the algo parameters are valid, and it never
 * asks for a price. Each time AlgoParam raises a change for InputParam, any begin-time parameter
 * is moved up to the current time if it lies in the past. For symbols that IsHKSymbol accepts, the
 * end-time parameter is then reset.
 */
using CATSBizManager_CSharp;
using System;
using WCATSWPF.ViewModel.Strategy.Algo;
using WCATSWPF.DataModel.Strategy;
using WCATSWPF.Helper;
using WCATSWPF.Const;
using System.ComponentModel;

namespace WCATSWPF.ViewModel.Trade.EQD
{
    public class EQDAlgoOrderViewModel : EQDOrderViewModel
    {
        public AlgoParamViewModel AlgoParam { get; set; }

        public EQDAlgoOrderViewModel() : 
            base() 
        {
            AlgoParam = new AlgoParamViewModel(new EQDAlgoTradeHelper(EQDAlgoTradeHelper.BuildEQDFixMockAlgoTypes(), EQDAlgoTradeHelper.BuildEQDFixMockAlgoInfos()), null, true);
            // The subscription drives the begin-time and end-time adjustments below, so it must be
            // attached to the AlgoParam instance the form actually uses.
            AlgoParam.PropertyChanged += AlgoParam_PropertyChanged;
        }

        public override bool IsNeedPriceValue()
        {
            return false;
        }

        public override bool IsValide
        {
            get
            {
                // Both checks must pass, so a valid base order with an invalid algo parameter
                // still blocks submission.
                return base.IsValide && AlgoParam.IsValid;
            }
        }

        private bool IsHKSymbol(string symbol)
        {
            return symbol.IsGGSymbol() || symbol.IsGGTSymbol();
        }

        private void AlgoParam_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Reacts only to a replaced InputParam set; edits to single parameter values don't
            // pass this check.
            if (e.PropertyName == "InputParam")
            {
                if (AlgoParam.InputParam != null)
                {
                    foreach (var item in AlgoParam.InputParam)
                    {
                        // Every parameter is scanned with no break, so each one named
                        // ParamName_BeginTime is clamped.
                        if (item.ParamName == EQDAlgoTradeHelper.ParamName_BeginTime)
                        {
                            try
                            {
                                // Time-typed parameters are compared as DateTime values. A past
                                // time is replaced by DateTime.Now.
                                if (item is DateTimeHMAlgoParam || item is DateTimeHMSAlgoParam)
                                {
                                    if ((DateTime)item.Value <= DateTime.Now)
                                    {
                                        item.Value = DateTime.Now;
                                    }
                                }
                                else if (item is IntegerAlgoParam)
                                {
                                    // Integer parameters hold the time as an HHmmss number. At
                                    // 10:05:30 the current value is 100530, so a stored 93000 is
                                    // raised to 100530, while 140000 is kept.
                                    var currentTimeValue = long.Parse(DateTime.Now.ToString("HHmmss"));
                                    if ((long)item.Value < currentTimeValue)
                                    {
                                        item.Value = currentTimeValue;
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                WHelper.AppendEventLog(LogLevel.Error, "Exception : {0} \r\n{1}", ex.Message, ex.StackTrace);
                            }
                        }
                    }
                }

                if (IsHKSymbol(Symbol))
                {
                    InitEndTime();
                }
            }
        }

        /// <summary>
        /// Sets the first ParamName_EndTime parameter to "160000" when IsHKSymbol accepts the
        /// symbol, and to "145500" otherwise. Time-typed parameters get the value through
        /// WHelper.ToDateTime, integer parameters get the string itself.
        /// </summary>
        private void InitEndTime()
        {
            if (AlgoParam.InputParam != null)
            {
                foreach (var item in AlgoParam.InputParam)
                {
                    if (item.ParamName == EQDAlgoTradeHelper.ParamName_EndTime)
                    {
                        try
                        {
                            if (item is DateTimeHMAlgoParam || item is DateTimeHMSAlgoParam)
                            {
                                item.Value = WHelper.ToDateTime(IsHKSymbol(Symbol) ? "160000" : "145500", null);
                            }
                            else if (item is IntegerAlgoParam)
                            {
                                item.Value = IsHKSymbol(Symbol) ? "160000" : "145500";
                            }
                        }
                        catch (Exception ex)
                        {
                            WHelper.AppendEventLog(LogLevel.Error, "Exception : {0} \r\n{1}", ex.Message, ex.StackTrace);
                        }
                        // Stops after the first end-time parameter, whether or not setting it
                        // threw.
                        return;
                    }
                }
            }
        }

    }
}
