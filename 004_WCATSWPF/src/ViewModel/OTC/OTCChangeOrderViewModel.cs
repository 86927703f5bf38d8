/*
 * Backs a dialog that changes an existing OTC order. The constructor copies the selected order's
 * account, price, quantity and stop price into bindable properties. It also recovers the algo and
 * its inputs from the order's parameter string, and limits the selectable algos to whitelists for
 * the symbol, account type and order type. A PropertyChanged handler on the live algo editor
 * writes the recovered values back into its inputs. ApplyCommand, gated by the validity checks,
 * sends a cancel-replace request with the serialized algo parameters and closes the dialog when
 * the return code is zero.
 */
using CATSBizManager_CSharp;
using WCATSWPF.Const;
using MessageBoxUtils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Security.Policy;
using System.Windows.Input;
using System.Xml.Linq;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.DataModel.Strategy;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Strategy.Algo;
using WCATSWPF.ViewModel.Trade;
using WCATSWPF.ViewModel.Trade.EQD;


namespace WCATSWPF.ViewModel.OTC
{
    /// <summary>
    /// If the constructor receives null, nothing is filled in. Quantity and prices stay NaN, so the
    /// CanExecute check fails on the quantity test and the apply command stays disabled.
    /// </summary>
    public class OTCChangeOrderViewModel : CloseableViewModel
    {
        /// <summary>
        /// Starts as an empty instance rather than null, so the later `SelectItem?.` reads see this
        /// default when no order was given.
        /// </summary>
        private OrderUpdateViewModel _SelectItem = new OrderUpdateViewModel();
        public OrderUpdateViewModel SelectItem
        {
            get { return _SelectItem; }
            set { UpdateProperty(ref _SelectItem, value); }
        }

        public string SymbolText { get; set; } = string.Empty;
        public string AccoutText { get; set; } = string.Empty;


        private OTCAlgoOrderViewModel _Order = new OTCAlgoOrderViewModel();
        public OTCAlgoOrderViewModel Order
        {
            get { return _Order; }
            set { UpdateProperty(ref _Order, value); }
        }

        /// <summary>
        /// NaN means the value is not known. The validity checks and CanExecute treat NaN as
        /// missing, and StopPrice stays NaN unless a stop price is parsed in the constructor.
        /// </summary>
        private double _OrderQty = double.NaN;
        private double _OrderPrice = double.NaN;
        private double _StopPrice = double.NaN;
        private double _LotSize = double.NaN;
        private double _TickSize = double.NaN;
        private bool _IsShowAlgoParam = false;
        private AlgoParamViewModel _AlgoParam;
        private bool _IsHighTouchOrder = false;
        private bool _IsNightOrder = false;
        /// <summary>
        /// Separate from _AlgoParam. It is decoded from the original order's parameter string and
        /// kept only as the source that AlgoParam_PropertyChanged restores values from. It stays
        /// null when no algo ID was found.
        /// </summary>
        private AlgoParamViewModel _algoParam;

        public OTCChangeOrderViewModel(OrderUpdateViewModel selectItem)
        {
            if (selectItem != null)
            {
                SelectItem = selectItem;
                AccoutText = selectItem.Acct;
                OrderPrice = selectItem.OrderPrice;
                OrderQty = selectItem.OrderQty;
                // Get symbol information
                Commodity symbolQuote = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(selectItem.Symbol);
                // An unknown symbol gives an empty name, so SymbolText is then just the symbol
                // with its exchange part removed.
                string curSymbolName = symbolQuote == null ? string.Empty : symbolQuote.m_strCommodityName;
                LotSize = CATSBizBase.GetCommodityLotSize(symbolQuote);
                TickSize = WHelper.GetCommodityTickSize(selectItem.Symbol);
                SymbolText = WHelper.RipExchange(selectItem.Symbol) + " " + curSymbolName;
                Order.AcctType = selectItem.AcctType;
                Order.Account = selectItem.Acct;
                Order.PriceType = selectItem.OrderType;
                // AlgoParam is the same editor object that Order holds, so edits made in the
                // dialog are what GetOrderParam later serializes from Order.
                AlgoParam = Order.AlgoParam;
                // The handler is attached before the algo list is filtered and inputs are
                // restored. It does nothing until _algoParam is assigned further down.
                AlgoParam.PropertyChanged += AlgoParam_PropertyChanged;
                UpdateAlgoList();

                if(selectItem.OrderType=="EQDStopMarket" || selectItem.OrderType == "EQDStopLimit")
                {
                    // The stop price is only read for the two stop order types. It is assigned
                    // only when the value is present and parses as a non-NaN double; otherwise
                    // StopPrice stays NaN and IsStopPriceValid rejects it.
                    string stopPriceStr = OTCServiceUtils.GetOrderParamValue(selectItem.OrderParam, EQDAlgoTradeHelper.OrderParamKey_EQDStopPrice);
                    if(!string.IsNullOrEmpty(stopPriceStr) && stopPriceStr.IsDoubleNotNaN())
                    {
                        StopPrice = double.Parse(stopPriceStr);
                    }
                }

                if (!string.IsNullOrWhiteSpace(selectItem.OrderParam))
                {
                    Dictionary<string, string> param = null;
                    // The out dictionary is used in both branches. The non-fix branch takes only
                    // the algo ID and the flag keys. The fix branch also translates time window,
                    // participation and exposure keys into the names ToAlgoParam matches against.
                    if (!OTCAlgoTradeHelper.IsEQDFixAlgoOrder(selectItem.OrderParam, out param))
                    {
                        if (param != null && param.Count > 0)
                        {
                            string algoToParam = string.Empty;
                            foreach (KeyValuePair<string, string> item in param)
                            {
                                if (item.Key == OTCAlgoTradeHelper.OrderParamKey_AlgoID)
                                {
                                    // Pieces are collected as "key=value;" text, which ToAlgoParam
                                    // splits on ';' and '='. For example, an algo ID of A becomes
                                    // "AlgoType=A;".
                                    algoToParam += "AlgoType=" + item.Value + ";";
                                }
                                else if (item.Key == "TouchType")
                                {
                                    // Only the presence of the key matters; its value is ignored.
                                    IsHighTouchOrder = true;
                                }
                                else if (item.Key == "EQD_NIGHT_ORDER")
                                {
                                    IsNightOrder = true;
                                }
                            }
                            // When no algo ID key was present, the string has no AlgoType entry,
                            // ToAlgoParam returns null, and the live editor keeps its current
                            // selection.
                            _algoParam = ToAlgoParam(algoToParam);
                            if (_algoParam != null)
                            {
                                AlgoParam.OTCSelectAlgoByID(_algoParam.AlgoId);
                                if (_algoParam.InputParam != null && AlgoParam.InputParam != null)
                                {
                                    // The live inputs are replaced with copies, so edits in the
                                    // dialog do not alter the _algoParam objects that the change
                                    // handler restores from.
                                    AlgoParam.InputParam.Clear();
                                    AlgoParam.InputParam.AddRange(_algoParam.InputParam.Select(x => x.Copy()).ToList());
                                }
                            }
                        }
                    }
                    else
                    {
                        if (param != null && param.Count > 0)
                        {
                            string algoToParam = string.Empty;
                            foreach (KeyValuePair<string, string> item in param)
                            {
                                if (item.Key == OTCAlgoTradeHelper.OrderParamKey_AlgoID)
                                {
                                    algoToParam += "AlgoType=" + item.Value + ";";
                                }
                                else if (item.Key == OTCAlgoTradeHelper.OrderParamKey_BeginTime)
                                {
                                    // The stored time is parsed, moved forward eight hours, and
                                    // only the time of day is kept. A value whose time is 01:30:00
                                    // becomes "093000", and one at 20:00:00 wraps past midnight to
                                    // "040000".
                                    DateTime dt = item.Value.ToDateTime("yyyyMMdd-HH:mm:ss");
                                    DateTime newDt = dt.AddHours(8);
                                    algoToParam += "beginTime=" + newDt.ToString("HHmmss") + ";";
                                }
                                else if (item.Key == OTCAlgoTradeHelper.OrderParamKey_EndTime)
                                {
                                    DateTime dt = item.Value.ToDateTime("yyyyMMdd-HH:mm:ss");
                                    DateTime newDt = dt.AddHours(8);
                                    algoToParam += "endTime=" + newDt.ToString("HHmmss") + ";";
                                }
                                else if (item.Key == OTCAlgoTradeHelper.OrderParamKey_MaxPartRate)
                                {
                                    // The maximum participation rate is stored under the
                                    // participateRate input name.
                                    algoToParam += "participateRate=" + item.Value + ";";
                                }
                                else if (item.Key == OTCAlgoTradeHelper.OrderParamKey_MinPartRate)
                                {
                                    algoToParam += "minPartRate=" + item.Value + ";";
                                }
                                else if (item.Key == OTCAlgoTradeHelper.OrderParamKey_QtyExposed)
                                {
                                    algoToParam += "qtyExposed=" + item.Value + ";";
                                }
                                else if (item.Key == "TouchType")
                                {
                                    IsHighTouchOrder = true;
                                }
                            }
                            // Same restore step as the non-fix branch, now also carrying the
                            // translated time window, rate and exposure values.
                            _algoParam = ToAlgoParam(algoToParam);
                            if (_algoParam != null)
                            {
                                AlgoParam.OTCSelectAlgoByID(_algoParam.AlgoId);
                                if (_algoParam.InputParam != null && AlgoParam.InputParam != null)
                                {
                                    AlgoParam.InputParam.Clear();
                                    AlgoParam.InputParam.AddRange(_algoParam.InputParam.Select(x => x.Copy()).ToList());
                                }
                            }
                        }
                    }

                    


                }

            }

        }
        /// <summary>
        /// Combines the two WHelper checks. It is used only to choose the default end time.
        /// </summary>
        private bool IsHKSymbol(string symbol)
        {
            return WHelper.IsGGSymbol(symbol) || WHelper.IsGGTSymbol(symbol);
        }
        private bool IsUSSymbol(string symbol)
        { 
            return WHelper.IsUSSymbol(symbol);
        }

        /// <summary>
        /// Runs on every property change of the algo editor, because e.PropertyName is not checked.
        /// Each current input takes the value of the same-named input in _algoParam, so matching
        /// inputs are set back to the recovered values each time the editor raises a change. Inputs
        /// with no recovered value get a default only if they are the begin or end time.
        /// </summary>
        private void AlgoParam_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (sender  is AlgoParamViewModel algoParamViewModel)
            {
                if (algoParamViewModel.InputParam != null && _algoParam !=null && _algoParam.InputParam != null)
                {
                    foreach (var algoItem in algoParamViewModel.InputParam)
                    {
                        // Matches by ParamName, and the first match wins.
                        var matchingItem = _algoParam.InputParam.ToList().Find(a => a.ParamName == algoItem.ParamName);
                        if (matchingItem != null)
                        {
                            algoItem.Value = matchingItem.Value;
                        }
                        else
                        {
                            if (algoItem.ParamName == OTCAlgoTradeHelper.ParamName_BeginTime)
                            {
                                try
                                {
                                    // Date-time inputs receive a DateTime built by
                                    // WHelper.ToDateTime, while integer inputs receive the raw
                                    // string. For the begin time, only US symbols get a default;
                                    // other markets keep the current value.
                                    if (algoItem is DateTimeHMAlgoParam || algoItem is DateTimeHMSAlgoParam)
                                    {
                                        if (IsUSSymbol(SelectItem?.Symbol))
                                        {
                                            algoItem.Value = WHelper.ToDateTime("93000", null);
                                        }
                                    }
                                    else if (algoItem is IntegerAlgoParam)
                                    {
                                        if (IsUSSymbol(SelectItem?.Symbol))
                                        {
                                            algoItem.Value = "93000";
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // A failed conversion is logged and not rethrown, so the loop
                                    // continues with the next input.
                                    WHelper.AppendEventLog(LogLevel.Error, "Exception : {0} \r\n{1}", ex.Message, ex.StackTrace);
                                }
                            }

                            if (algoItem.ParamName == OTCAlgoTradeHelper.ParamName_EndTime)
                            {
                                try
                                {
                                    if (algoItem is DateTimeHMAlgoParam || algoItem is DateTimeHMSAlgoParam)
                                    {
                                        // US and HK symbols share one end-time default; every
                                        // other symbol gets the other value.
                                        algoItem.Value = (IsUSSymbol(SelectItem?.Symbol) || IsHKSymbol(SelectItem?.Symbol)) ? WHelper.ToDateTime("160000", null) : WHelper.ToDateTime("145500", null);
                                    }
                                    else if (algoItem is IntegerAlgoParam)
                                    {
                                        algoItem.Value = (IsUSSymbol(SelectItem?.Symbol) || IsHKSymbol(SelectItem?.Symbol)) ? "160000" : "145500";
                                    }
                                }
                                catch (Exception ex)
                                {
                                    WHelper.AppendEventLog(LogLevel.Error, "Exception : {0} \r\n{1}", ex.Message, ex.StackTrace);
                                }
                            }
                        }
                    }
                }
            }

        }

        /// <summary>
        /// The key that DicToAlgoParam requires; it matches the "AlgoType=" prefix written by the
        /// constructor.
        /// </summary>
        static string _AlgoIDKey = "AlgoType";
       
        /// <summary>
        /// Parses "key=value;" text into a dictionary, then builds an algo editor from it. For
        /// example, "AlgoType=A;beginTime=093000;" selects algo A and sets the beginTime input's
        /// StringValue to "093000".
        /// </summary>
        public AlgoParamViewModel ToAlgoParam(string instructionParam)
        {
            return DicToAlgoParam(ToDictionary(instructionParam));
        }
        public Dictionary<string, string> ToDictionary(string paramValueString)
        {
            return WHelper.StringToDic(paramValueString, ";", "=");
        }
        private AlgoParamViewModel DicToAlgoParam(Dictionary<string, string> mapInputParam)
        {
            // Without an algo ID there is nothing to select, so callers get null and skip the
            // restore.
            if (mapInputParam == null || !mapInputParam.ContainsKey(_AlgoIDKey))
            {
                return null;
            }
            // A fresh order view model with the same account and account type yields an editor
            // that is independent of the live AlgoParam. Only its AlgoParam is kept.
            AlgoParamViewModel algoParam = new OTCAlgoOrderViewModel 
                                                    {
                                                        Account = SelectItem.Acct, AcctType = SelectItem.AcctType  }.AlgoParam;
            algoParam.OTCSelectAlgoByID(mapInputParam[_AlgoIDKey]);
            foreach (var input in mapInputParam)
            {
                if (input.Key == _AlgoIDKey)
                {
                    continue;
                }
                // Keys that match no input of the selected algo are dropped silently.
                BaseAlgoParam param = algoParam.InputParam.FirstOrDefault(x => x.ParamName == input.Key);
                if (param != null)
                {
                    param.StringValue = input.Value;
                }
            }
            return algoParam;
        }


        public double OrderQty
        {
            get
            {
                return _OrderQty;
            }
            set
            {
                UpdateProperty(ref _OrderQty, value);
            }
        }
        public double OrderPrice
        {
            get
            {
                return _OrderPrice;
            }
            set
            {
                UpdateProperty(ref _OrderPrice, value);
            }
        }

        public double StopPrice
        {
            get
            {
                return _StopPrice;
            }
            set
            {
                UpdateProperty(ref _StopPrice, value);
            }
        }
        public double LotSize
        {
            get
            {
                return _LotSize;
            }
            set
            {
                UpdateProperty(ref _LotSize, value);
            }
        }
        public double TickSize
        {
            get
            {
                return _TickSize;
            }
            set
            {
                UpdateProperty(ref _TickSize, value);
            }
        }

        public bool IsShowAlgoParam
        {
            get
            {
                return _IsShowAlgoParam;
            }
            set
            {
                UpdateProperty(ref _IsShowAlgoParam, value);
            }
        }
        public AlgoParamViewModel AlgoParam
        {
            get
            {
                return _AlgoParam;
            }
            set
            {
                UpdateProperty(ref _AlgoParam, value);
            }
        }

        public bool IsHighTouchOrder
        {
            get
            {
                return _IsHighTouchOrder;
            }
            set
            {
                UpdateProperty(ref _IsHighTouchOrder, value);
            }
        }

        public bool IsNightOrder
        {
            get
            {
                return _IsNightOrder;
            }
            set
            {
                UpdateProperty(ref _IsNightOrder, value);
            }
        }


        private bool _IsQuerying = false;
        private ICommand _ApplyCommand;

        public bool IsQuerying
        {
            get
            {
                return _IsQuerying;
            }
            set
            {
                UpdateProperty(ref _IsQuerying, value);
            }
        }

        public ICommand ApplyCommand
        {
            get
            {
                // Created once, on first read. CanExecute requires that no request is in flight,
                // the price is valid for the order type, the quantity is known, the algo inputs
                // are valid and the stop price is valid.
                if (_ApplyCommand == null)
                {
                    _ApplyCommand = new RelayCommand(
                                    param =>
                                    {
                                        DoChangeOrder();
                                    },
                                    param =>
                                    {
                                        return !IsQuerying && IsOrderPriceValid() && !Double.IsNaN(OrderQty) && AlgoParam.IsValid && IsStopPriceValid();
                                    });
                }
                return _ApplyCommand;
            }
        }
       

        private async void DoChangeOrder()
        {
            // While this is true, CanExecute returns false, which blocks a second submit until the
            // response arrives.
            IsQuerying = true;
            CancelReplaceInfo info = new CancelReplaceInfo();
            info.acctType = SelectItem?.AcctType;
            info.acct = SelectItem?.Acct;
            info.symbol = SelectItem?.Symbol;
            Commodity symbolQuote = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(info.symbol);
            // The side conversion uses the commodity type, or an empty type when the symbol is not
            // found.
            info.tradeSide = CATSBizBase.EQDTradeSideConvert(SelectItem?.TradeSide, symbolQuote != null ? symbolQuote.m_strCommodityType : string.Empty);
            info.origOrderNo = SelectItem?.OrderNo;
            info.orderQty = OrderQty.ToString();
            info.orderType = SelectItem?.OrderType; 
            // For order type "1" and stop-market orders, the original price is resent and the
            // edited OrderPrice is ignored. This matches IsOrderPriceValid, which checks the
            // edited price only for "0" and stop-limit orders.
            if ("1" == SelectItem?.OrderType || "EQDStopMarket" == SelectItem?.OrderType)
            {
                info.orderPrice = SelectItem?.OrderPrice.ToString();
            }
            else
            {
                info.orderPrice = OrderPrice.ToString();
            }
            info.orderParam = GetOrderParam(Order);
            if (IsNightOrder)
            {
                // The night-order marker is added as a bare '|'-separated token with no value.
                info.orderParam = info.orderParam + "|EQD_NIGHT_ORDER";
            }
            CRetVal<int> retVal = await CATSAwaitAdapter.CancelReplace(info);

            // Cleared before any message is shown, so the command is re-enabled on both success
            // and failure.
            IsQuerying = false;

            if (retVal != null && retVal.nRetCode == 0)
            {
                WPFMessageBox.Show(string.Format(
                                   ResourcesHelper.GetResource("Res_Modifyorder")
                                   + ResourcesHelper.GetResource("Res_Success")
                                   ), ResourcesHelper.GetResource("Res_Remind"), true);
                // The dialog closes only on return code zero. On failure it stays open and shows
                // the code and message.
                this.CloseCommand.Execute(null);
            }
            else
            {
                WPFMessageBox.Show($"[{retVal?.nRetCode}]{retVal?.sErrorMsg}", ResourcesHelper.GetResource("Res_Remind"), true);
            }
        }

       

        /// <summary>
        /// Returns an empty string for a null order or one that is not an OTCAlgoOrderViewModel.
        /// Fix and GFix EQD accounts get the serialized algo parameters plus optional high-touch
        /// and stop-price entries. SWAP accounts get nothing. Any other account gets only the
        /// high-touch entry, when flagged.
        /// </summary>
        private string GetOrderParam(OrderViewModel order)
        {
            if (order == null)
            {
                return string.Empty;
            }
            //change EQD order
            if (order is OTCAlgoOrderViewModel)
            {
                OTCAlgoOrderViewModel qalgoOrderViewModel = order as OTCAlgoOrderViewModel;
                if (CATSBizBase.IsFixEQDAcct(order.AcctType) ||CATSBizBase.IsGFixEQDAcct(order.AcctType))
                {
                    Dictionary<string, string> paramValuesToDic = OTCAlgoTradeHelper.GetOrderParamInfo(qalgoOrderViewModel.AlgoParam.AlgoId, qalgoOrderViewModel.AlgoParam);
                    string result = IsHighTouchOrder ? OTCAlgoTradeHelper.ConvertDicToString(paramValuesToDic)+'|'+$"{EQDAlgoTradeHelper.OrderParamKey_HighTouch}@HighTouch" : OTCAlgoTradeHelper.ConvertDicToString(paramValuesToDic);
                    if (order.PriceType == "EQDStopMarket" || order.PriceType== "EQDStopLimit")
                    {
                        // The stop price is appended only to a non-blank result. Serialized
                        // parameters "X" with StopPrice 12.5 give "X|" followed by the stop key,
                        // then "@12.5". With no algo parameters the whole string stays empty.
                        result = string.IsNullOrWhiteSpace(result) ? string.Empty : $"{result}|{EQDAlgoTradeHelper.OrderParamKey_EQDStopPrice}@{StopPrice}";
                    }
                    return result;
                }
                else if(CATSBizBase.IsSWAPAcct(order.AcctType))
                {
                    return string.Empty;
                }
                else
                {
                    Dictionary<string, string> paramValuesToDic = OTCAlgoTradeHelper.GetOrderParamInfo(qalgoOrderViewModel.AlgoParam.AlgoId, qalgoOrderViewModel.AlgoParam);
                    return IsHighTouchOrder ? $"{EQDAlgoTradeHelper.OrderParamKey_HighTouch}@HighTouch" : string.Empty;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Starts from the future or overseas whitelist depending on the symbol. It then intersects
        /// with the quick-algo whitelist for QF or QGF EQD account types, and with the market-price
        /// whitelist for order type "1". DMA is removed unless the original parameter string
        /// already contains it.
        /// </summary>
        private void UpdateAlgoList()
        {
            if (string.IsNullOrEmpty(SelectItem?.Symbol))
            {
                // With no symbol, the editor is left with no selection and an empty source.
                AlgoParam.SelectedAlgoItem = null;
                AlgoParam.OTCAlgoInfoSource.Clear();
                return;
            }
            List<string> algoList = new List<string>();
            if(WHelper.IsFutureSymbol(SelectItem?.Symbol))
            {
                algoList = OTCServiceUtils.GetFutureAlgoWhiteList(); 
                if (CATSBizBase.IsQFEQDAcct(SelectItem?.AcctType) || CATSBizBase.IsQGFEQDAcct(SelectItem?.AcctType))
                {
                    algoList = OTCServiceUtils.GetIntersection(algoList,OTCServiceUtils.GetEQDQuickAlgoWhiteList());
                }
                if ("1" == SelectItem?.OrderType)
                {
                    algoList = OTCServiceUtils.GetIntersection(algoList, OTCServiceUtils.GetMarketPriceOrderAlgoWhiteList());
                }
            }
            else 
            {
                algoList = OTCServiceUtils.GetOverseaExchangeAlgoWhiteList();  
                if (CATSBizBase.IsQFEQDAcct(SelectItem?.AcctType) || CATSBizBase.IsQGFEQDAcct(SelectItem?.AcctType))
                {
                    algoList = OTCServiceUtils.GetIntersection(algoList, OTCServiceUtils.GetEQDQuickAlgoWhiteList());
                }
                if ("1" == SelectItem?.OrderType)
                {
                    algoList = OTCServiceUtils.GetIntersection(algoList, OTCServiceUtils.GetMarketPriceOrderAlgoWhiteList());
                }
            }
            if (SelectItem != null && !SelectItem.OrderParam.Contains(OTCAlgoTradeHelper.AlgoID_DMA))
            {
                algoList.Remove(OTCAlgoTradeHelper.AlgoID_DMA);
            }

            AlgoParam.OTCFilterAlgoInfoSource(algoList);
        }

        /// <summary>
        /// Only stop orders need a positive, known stop price; every other order type passes.
        /// </summary>
        private bool IsStopPriceValid()
        {
            if (SelectItem?.OrderType == "EQDStopMarket" || SelectItem?.OrderType == "EQDStopLimit")
            {
                return !Double.IsNaN(StopPrice) && StopPrice > 0;
            }
            else
            {
                return true;
            }
            
        }
        /// <summary>
        /// Orders of type "0" and stop-limit orders need a positive, known price; every other order
        /// type passes.
        /// </summary>
        private bool IsOrderPriceValid()
        {
            if (SelectItem?.OrderType == "0" || SelectItem?.OrderType == "EQDStopLimit")
            {
                return !Double.IsNaN(OrderPrice) && OrderPrice > 0;
            }
            else
            {
                return true;
            }
        }
    }
}
