/*
 * Drives the OTC algorithmic order ticket. It keeps display flags for pre-open, US symbol, stop
 * orders and market orders in step with the symbol, account and algorithm. Three PropertyChanged
 * handlers, on the widget, the order and the algorithm parameters, set the same flags, so a change
 * in one can cascade into the others. Before submission, Order_PrevSubmitOrderEvent may set
 * Confirm to false. GetOrderParam picks a branch by account type and builds a pipe-separated
 * parameter string, appending optional segments in a fixed order.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using MessageBoxUtils;
using WCATSWPF.ViewModel.Strategy;
using WCATSWPF.ViewModel.Trade;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Trade.EQD;
using WCATSWPF.ViewModel.Strategy.Algo;

namespace WCATSWPF.ViewModel.OTC
{
    /// <summary>
    /// 场外算法下单控件(这里主要用来处理下单界面显示和下单)
    /// </summary>
    public class OTCAlgoTradeWidgetViewModel : OTCTradeWidgetViewModel
    { 
        #region Fields

        private OTCAlgoOrderViewModel _Order;
        /// <summary>
        /// 是否是盘前市场交易数据
        /// </summary>
        private bool _IsPreOpen = false;
        /// <summary>
        /// 是否显示盘前交易区分字段
        /// </summary>
        private bool _IsDisplayPreOpen = false;

        /// <summary>
        /// 是否是美股代码
        /// </summary>
        private bool _IsUSSymbol = false;

        /// <summary>
        /// 仓位方向Index(0:多 |1：平 |2：空)
        /// </summary>
        private byte _TradeDirectIndex = 0;

        #endregion

        #region Propertys

        /// <summary>
        /// Order
        /// </summary>
        public override OrderViewModel Order
        {
            get
            {
                // The first read creates the order. Later reads return that same instance, which
                // is the one the constructor's handlers subscribe to.
                if (_Order == null)
                    _Order = new OTCAlgoOrderViewModel();
                return _Order;
            }
        }

        /// <summary>
        /// 是否是盘前市场交易数据Flag
        /// </summary>
        public bool IsPreOpen
        {
            get { return _IsPreOpen; }
            set { UpdateProperty(ref _IsPreOpen, value, "IsPreOpen"); }
        }

        /// <summary>
        /// 是否是消息盘前交易区分Flag
        /// </summary>
        public bool IsDisplayPreOpen
        {
            get { return _IsDisplayPreOpen; }
            set { UpdateProperty(ref _IsDisplayPreOpen, value, "IsDisplayPreOpen"); }
        }

        /// <summary>
        /// 是否是美股标的flag
        /// </summary>
        public bool IsUSSymbol
        {
            get { return _IsUSSymbol; }
            set { UpdateProperty(ref _IsUSSymbol, value, "IsUSSymbol"); }
        }

        /// <summary>
        /// 算法参数
        /// </summary>
        private AlgoParamViewModel _AlgoParam { get; set; }

        #endregion
       
        #region Cons

        /// <summary>
        /// Cons
        /// </summary>
        public OTCAlgoTradeWidgetViewModel()
        {
            this.DisplayName = "Res_Algo";
            // Reading Order here creates it. The pre-submit handler must be attached before any
            // submission can happen so that the account and algorithm checks can veto it.
            this.Order.PrevSubmitOrderEvent += new OrderViewModel.PrevSubmitEventHander(Order_PrevSubmitOrderEvent);

            PropertyChanged += new PropertyChangedEventHandler(EQDAlgoTradeWidgetViewModel_PropertyChanged);
            Order.PropertyChanged += Order_PropertyChanged;

            // The getter builds an OTCAlgoOrderViewModel, so this cast normally succeeds. The
            // parameter object is captured once in _AlgoParam, and Order_PropertyChanged reads its
            // AlgoId.
            OTCAlgoOrderViewModel dOrder = this.Order as OTCAlgoOrderViewModel;
            if (dOrder != null)
            {
                _AlgoParam = dOrder.AlgoParam;
                _AlgoParam.PropertyChanged += AlgoParam_PropertyChanged;
            }
        }

       

        #endregion

        /// <summary>
        /// 仓位反向Index(0:多 |1：平 |2：空)
        /// </summary>
        public byte TradeDirectIndex
        {
            get { return _TradeDirectIndex; }
            set { UpdateProperty(ref _TradeDirectIndex, value, "TradeDirectIndex"); }
        }

        #region Methods

        /// <summary>
        /// 交易控件数据项变化更新交易控件相应数据
        /// </summary>
        private void EQDAlgoTradeWidgetViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // 如果价格类型没有被赋值则被赋默认值为价格类型列表第一项
            if (e.PropertyName == "SelectedPriceType")
            {
                // Only an empty selection is filled, so a price type the user already picked is
                // kept. With a null or empty list nothing is assigned. The assignment re-enters
                // this handler, but the now non-empty value stops it there.
                if (string.IsNullOrEmpty(SelectedPriceType) && PriceTypeList != null &&
                    PriceTypeList.Count() > 0)
                {
                    SelectedPriceType = PriceTypeList.ToList()[0];
                }
            }
            else if (e.PropertyName == "IsUSSymbol" || e.PropertyName == "DayNightTabIndex" || e.PropertyName == "IsUSNightSession") //当前服务器是否是夜盘服务器或者标的变化
            {
                // Night-session state is recomputed first because the branch below reads
                // IsUSNightSession.
                UpdateUSNightSession();

                if (IsUSNightSession)
                {
                    ApplyUSNightSessionRestrictions();
                }
                else
                {
                    IsShowMarketOrder = true;
                    // Outside the US night session, stop orders are allowed only once the order
                    // has a non-blank symbol. For example, an empty symbol gives false.
                    IsCandDoStopProfitOrStopLoss = (Order != null && !Order.Symbol.IsNullOrEmptyOrWhiteSpace());
                    UpdateAlgoList();
                }
            }
        }

        /// <summary>
        /// 提交之前确定
        /// </summary>
        private void Order_PrevSubmitOrderEvent(object sender, OrderViewModel.PrevSubmitEventArgs args)
        {
            // SWAP accounts are checked only on the symbol's exchange and return early, so the
            // algorithm checks below never run for them.
            if (CATSBizBase.IsSWAPAcct(Order.AcctType))
            {
                string commodity = WHelper.GetCommodityExchange(Order.Symbol);
                // A blank exchange means none could be derived from the symbol. The order is
                // rejected before the China-exchange test.
                if (commodity.IsNullOrEmptyOrWhiteSpace())
                {
                    WPFMessageBox.Show("标的代码格式不正确", System.ResourcesHelper.GetResource("Res_Remind"), true);
                    args.Confirm = false;
                    return;
                }
                //非中国交易所的合约不能通过windCode交易
                if (!WHelper.IsChinaExchange(commodity))
                {
                    WPFMessageBox.Show(System.ResourcesHelper.GetResource("Res_UnderlyingCodeAndAccountTypeAreNotMatchedCanTTrade"), System.ResourcesHelper.GetResource("Res_Remind"), true);
                    args.Confirm = false;
                    return;
                }
                // A SWAP order on a China exchange is confirmed whatever algorithm is chosen.
                args.Confirm = true;
                return;
            }
            OTCAlgoOrderViewModel algoOrder = this.Order as OTCAlgoOrderViewModel;
            // Having no algorithm (an empty AlgoId) or choosing DMA is confirmed for every
            // non-SWAP account type.
            if (algoOrder.AlgoParam.AlgoId == string.Empty || algoOrder.AlgoParam.AlgoId == OTCAlgoTradeHelper.AlgoID_DMA)
            {
                args.Confirm = true;
            }
            else
            {
                // Any other algorithm needs a FIX or GFIX EQD account; otherwise Confirm is set to
                // false. For FIX and GFIX accounts, Confirm keeps whatever value the caller gave
                // it.
                if (!CATSBizBase.IsFixEQDAcct(Order.AcctType) && !CATSBizBase.IsGFixEQDAcct(Order.AcctType))
                {
                    WPFMessageBox.Show(System.ResourcesHelper.GetResource("Res_AlgorithmicTransactionsAreOnlyApplicableToFixEqdAccount"), System.ResourcesHelper.GetResource("Res_Remind"), true);
                    args.Confirm = false;
                }
            }
        }

        /// <summary>
        /// 获取下单参数信息
        /// </summary>
        /// <param name="order"></param>
        /// <returns></returns>
        protected override string GetOrderParam(OrderViewModel order)
        {
            // A null order, or one that is not an OTCAlgoOrderViewModel, yields an empty string.
            if (order == null)
                return string.Empty;

            if (order is OTCAlgoOrderViewModel) //场外算法下单控件
            {
                OTCAlgoOrderViewModel algoOrder = order as OTCAlgoOrderViewModel;
                //获取下单参数(EQD商品类型为GFIX 或 FIX)
                if (CATSBizBase.IsFixEQDAcct(order.AcctType) || CATSBizBase.IsGFixEQDAcct(order.AcctType))
                {
                    // QF accounts that allow FAK/FOK use a short string built here instead of the
                    // algorithm dictionary.
                    if (CATSBizBase.IsQFEQDAcct(order.AcctType) && IsCandDoFakorFokOrder)
                    {
                        string orderParam = IsHighTouchOrder ? EQDAlgoTradeHelper.OrderParamKey_HighTouch + "@HighTouch" : string.Empty;

                        if (algoOrder.AlgoParam.AlgoId == OTCAlgoTradeHelper.AlgoID_DMA)
                        {
                            // An empty orderParam becomes exactly "TC_IOC|VC_AV". A high-touch one
                            // becomes "TC_IOC|VC_AV|<key>@HighTouch". Other price types leave it
                            // unchanged.
                            if (SelectPriceTypeText == _LimitFAKOrder)
                            {
                                orderParam = string.IsNullOrWhiteSpace(orderParam) ? "TC_IOC|VC_AV" : "TC_IOC|VC_AV|" + orderParam;
                            }
                            else if (SelectPriceTypeText == _LimitFOKOrder)
                            {
                                orderParam = string.IsNullOrWhiteSpace(orderParam) ? "TC_IOC|VC_CV" : "TC_IOC|VC_CV|" + orderParam;
                            }
                        }
                        else
                        {
                            if (IsDisplayPreOpen)
                            {
                                // For non-DMA algorithms, when the pre-open field is shown,
                                // orderParam is replaced outright. It becomes the pre-open segment
                                // if pre-open is chosen outside the night session, and an empty
                                // string otherwise.
                                orderParam = (IsPreOpen && !IsNightSession) ? EQDAlgoTradeHelper.OrderParamKey_PreOpen + "@Y" : string.Empty;
                            }
                        }

                        return orderParam;
                    }
                    Dictionary<string, string> orderParmInfo = OTCAlgoTradeHelper.GetOrderParamInfo(algoOrder.AlgoParam.AlgoId, algoOrder.AlgoParam);
                    // The algorithm's parameters are flattened to a string. For high-touch orders,
                    // "|<key>@HighTouch" is appended.
                    string ret = IsHighTouchOrder ? OTCAlgoTradeHelper.ConvertDicToString(orderParmInfo) + "|" + EQDAlgoTradeHelper.OrderParamKey_HighTouch + "@HighTouch" : OTCAlgoTradeHelper.ConvertDicToString(orderParmInfo);

                    //止盈或止损
                    if (IsCandDoStopProfitOrStopLoss)
                    {
                        // The stop price is added only for the two EQD stop price types and only
                        // when ret is non-empty, so it never stands alone. It is read from _Order,
                        // the same object that Order returns.
                        if (order.PriceType == "EQDStopMarket" ||
                            order.PriceType == "EQDStopLimit")
                        {
                            // 止盈价（如果有就一定要带上传，不能为空）
                            ret = ret.IsNullOrEmptyOrWhiteSpace()
                                ? string.Empty
                                : $"{ret}|{EQDAlgoTradeHelper.OrderParamKey_EQDStopPrice}@{this._Order.StopPrice}";
                        }
                    }
                    // The sub-contract segment follows the same rule: it is appended only when a
                    // sub-contract is set and ret is not empty.
                    if (IsYZTContract || IsSwapAllContract)
                    {
                        if (!string.IsNullOrEmpty(CurrentSubContract))
                        {
                            ret = ret.IsNullOrEmptyOrWhiteSpace()
                                ? string.Empty
                                : $"{ret}|{EQDAlgoTradeHelper.OrderParamKey_EQDSubContract}@{CurrentSubContract}";
                        }
                    }
                    if (IsDisplayPreOpen)
                    {
                        // "<key>@Y" is added only when pre-open is chosen and the session is not a
                        // night session.
                        ret = (IsPreOpen && !IsNightSession) ? ret + "|" + EQDAlgoTradeHelper.OrderParamKey_PreOpen + "@Y" : ret;
                    }

                    if (IsUSNightSession)
                    {
                        // The night marker is appended even when ret is empty, in which case the
                        // result starts with "|". Example: params "A@1" with high touch in the US
                        // night session give "A@1|<key>@HighTouch|EQD_NIGHT_ORDER".
                        ret = ret + "|EQD_NIGHT_ORDER";
                    }
                    return ret;
                }

                if (CATSBizBase.IsSWAPAcct(order.AcctType))
                {
                    // A hidden parameter panel means no algorithm was chosen, so nothing is sent.
                    if (!algoOrder.IsShowAlgoParam)//未显示算法参数表明没有选择算法
                    {
                        return string.Empty;
                    }
                    // SWAP parameters are keyed by the selected item's NameEn rather than by
                    // AlgoId.
                    Dictionary<string, string> orderParmInfo = OTCAlgoTradeHelper.GetOrderParamInfo(algoOrder.AlgoParam.SelectedAlgoItem.NameEn, algoOrder.AlgoParam);
                    string orderParam = OTCAlgoTradeHelper.ConvertDicToString(orderParmInfo);

                    // These are the same FAK/FOK prefixes as in the DMA branch above, applied here
                    // to whichever algorithm is selected.
                    if (SelectPriceTypeText == _LimitFAKOrder)
                    {
                        orderParam = string.IsNullOrWhiteSpace(orderParam) ? "TC_IOC|VC_AV" : "TC_IOC|VC_AV|" + orderParam;
                    }
                    else if (SelectPriceTypeText == _LimitFOKOrder)
                    {
                        orderParam = string.IsNullOrWhiteSpace(orderParam) ? "TC_IOC|VC_CV" : "TC_IOC|VC_CV|" + orderParam;
                    }
                    if (IsUSNightSession)
                    {
                        orderParam = orderParam + "|EQD_NIGHT_ORDER";
                    }
                    return orderParam;
                }

                //非EQD商品类型
                else
                {
                    // For the remaining account types, segments are added in this order: algorithm
                    // parameters, then pre-open, then high-touch, then night.
                    string ret = OTCAlgoTradeHelper.ConvertDicToString(OTCAlgoTradeHelper.GetOrderParamInfo(algoOrder.AlgoParam.AlgoId, algoOrder.AlgoParam));
                    if (IsDisplayPreOpen)
                    {
                        ret = (IsPreOpen && !IsNightSession) ? ret + "|" + EQDAlgoTradeHelper.OrderParamKey_PreOpen + "@Y" : ret;
                    }

                    if (IsHighTouchOrder)
                    {
                        ret = $"{ret}|{EQDAlgoTradeHelper.OrderParamKey_HighTouch}@{"HighTouch"}";
                    }

                    if (IsUSNightSession)
                    {
                        ret = ret + "|EQD_NIGHT_ORDER";
                    }
                    return ret;
                }
            }

            // Reached only when the order is not an OTCAlgoOrderViewModel.
            return string.Empty;
        }

        private void AlgoParam_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            AlgoParamViewModel param = sender as AlgoParamViewModel;

            if (Order != null && !Order.Symbol.IsNullOrEmptyOrWhiteSpace() && WHelper.IsUSSymbol(Order.Symbol))
            {
                // For US symbols, only DMA and POV show the pre-open field; every other algorithm
                // hides it.
                if (param.AlgoId == "DMA" || param.AlgoId == "POV")
                {
                    IsDisplayPreOpen = true;
                }
                else
                {
                    IsDisplayPreOpen = false;
                }

                // In the US night session, stop and market orders are both switched off; in the
                // day session both are switched on.
                if (IsUSNightSession)//美股为夜盘服务器
                {
                    IsCandDoStopProfitOrStopLoss = false;
                    IsShowMarketOrder = false;
                }
                else
                {
                    IsCandDoStopProfitOrStopLoss = true;
                    IsShowMarketOrder = true;
                }
            }
            else
            {
                // For a non-US or empty symbol, pre-open and stop orders are turned off, while
                // IsShowMarketOrder keeps its last value.
                IsDisplayPreOpen = false;
                IsCandDoStopProfitOrStopLoss = false;
            }
        }

        /// <summary>
        /// This mirrors AlgoParam_PropertyChanged but runs on order changes and reads the captured
        /// _AlgoParam. It leaves IsShowMarketOrder alone and also sets IsUSSymbol.
        /// </summary>
        private void Order_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Order != null && !Order.Symbol.IsNullOrEmptyOrWhiteSpace() && WHelper.IsUSSymbol(Order.Symbol))
            {
                if (_AlgoParam.AlgoId == "DMA" || _AlgoParam.AlgoId == "POV")
                {
                    IsDisplayPreOpen = true;
                }
                else
                {
                    IsDisplayPreOpen = false;
                }

                if (IsUSNightSession)//美股为夜盘服务器
                {
                    IsCandDoStopProfitOrStopLoss = false;
                }
                else
                {
                    IsCandDoStopProfitOrStopLoss = true;
                }
                // IsUSSymbol is one of the names the widget handler watches. That handler
                // recomputes the night session, the market-order flag and the algorithm list.
                IsUSSymbol = true;
            }
            else
            {
                // Here the stop-order flag keeps its value. Clearing IsUSSymbol is what can make
                // the widget handler recompute it.
                IsDisplayPreOpen = false;
                IsUSSymbol = false;
            }
        }
        #endregion

    }
}
