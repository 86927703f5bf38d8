/*
 * Keeps one shared adapter that turns portfolio algo instances on the server into view-model state
 * and sends start, replace and stop requests back. The private constructor hands two handlers to a
 * generic base adapter: InstanceUpdate copies the server's parameter map onto a
 * PortfolioInstanceViewModel, and ExecStaticUpdate recomputes the portfolio's fill totals from its
 * execution rows. The static request methods build string-keyed parameter maps whose keys and
 * encodings match what InstanceUpdate reads back, for example percent offsets divided by 100 on
 * send and multiplied by 100 on receipt. Every static entry point goes through GetInstance, so the
 * handlers are registered on first use.
 */
using CATSBizManager_CSharp;
using System;
using System.Linq;
using WCATSWPF.Const;
using WCATSWPF.ViewModel.Strategy;
using WCATSWPF.ViewModel;
using WCATSWPF.Helper;

namespace WCATSWPF.CATSAdapter
{
    /// <summary>
    /// Process-wide singleton; the static methods reach the base adapter through GetInstance rather
    /// than holding their own state.
    /// </summary>
    public class CATSHYPortfolioAdapter
    {
        /// <summary>
        /// Created lazily by GetInstance and never replaced afterwards.
        /// </summary>
        private static CATSHYPortfolioAdapter _instance;
        private static readonly object _mutext = new object();
        /// <summary>
        /// Base adapter that holds the subscriptions and execution data views; it receives this
        /// class's handlers in the constructor.
        /// </summary>
        private CATSAdapterBase<PortfolioInstanceViewModel> _Adapter;
        public static CATSHYPortfolioAdapter GetInstance()
        {
            // The null check and the creation both run under the lock, so concurrent first callers
            // still share a single instance and a single set of registered handlers.
            lock (_mutext)
            {
                if (_instance == null)
                {
                    _instance = new CATSHYPortfolioAdapter();
                }
                return _instance;
            }
        }
        private CATSHYPortfolioAdapter()
        {
            // Only the second and fourth slots get handlers (instance info and execution
            // statistics); the other slots are passed null.
            _Adapter = new CATSAdapterBase<PortfolioInstanceViewModel>(null, InstanceUpdate, null, ExecStaticUpdate,null);
        }

        #region 实例信息更新 App<-SVR
        /// <summary>
        /// Applies a server parameter map to the view model one key at a time, so any key missing
        /// from the update leaves the current value unchanged. Nothing happens if either argument
        /// is null or the map is empty.
        /// </summary>
        private void InstanceUpdate(PortfolioInstanceViewModel vm, AlgoInstanceInfoEx info)
        {
            if (vm == default || info == default)
            {
                return;
            }

            var mParams = info.m_Params;
            if (mParams != null && mParams.Count > 0)
            {
                // The nested parameter object is created on first use so that the writes below
                // never hit a null target.
                if (vm.Parameter.Parameter == null)
                {
                    vm.Parameter.Parameter = new PortfolioParameterViewModel();
                }
                // 写入交易参数
                // The update's own acctType, where sent, decides how its tradeSide is read.
                var acctType = mParams.ContainsKey("acctType") ? mParams["acctType"] : vm.AccountType;
                if (mParams.ContainsKey("tradeSide"))
                {
                    // Option and future accounts carry the open/close choice inside tradeSide, so
                    // that choice is read first and the side is then reduced to "1" for buy and
                    // "2" for any other value.
                    if (CATSBizBase.IsOptionAcct(acctType) || CATSBizBase.IsFutureAcct(acctType))
                    {
                        vm.Parameter.CheckedOpenCloseName = vm.Parameter.GetOpenCloseNameByTradeSide(mParams["tradeSide"]);
                        if (WHelper.IsBuyTradeSide(mParams["tradeSide"]))
                        {
                            vm.Parameter.TradeSide = "1";
                        }
                        else
                        {
                            vm.Parameter.TradeSide = "2";
                        }
                    }
                    else if (CATSBizBase.IsEQDAcct(acctType))
                    {
                        // The start methods pass EQD tradeSide values through EQDTradeSideConvert,
                        // and this applies ConvertBack to values that arrive for an EQD account.
                        vm.Parameter.TradeSide = CATSBizBase.EQDTradeSideConvertBack(mParams["tradeSide"],string.Empty);
                    }
                    else
                    {
                        vm.Parameter.TradeSide = mParams["tradeSide"];
                    }
                }
                // AccountType is only overwritten here, after tradeSide has been read, so the
                // earlier branch already used the merged account type.
                vm.PortfolioID = mParams.ContainsKey("portfolioId") ? mParams["portfolioId"] : vm.PortfolioID;
                vm.Account = mParams.ContainsKey("account") ? mParams["account"] : vm.Account;
                vm.AccountType = mParams.ContainsKey("acctType") ? mParams["acctType"] : vm.AccountType;
                // SetAcct receives the merged values, so an update that has only "account" still
                // pairs it with the existing AccountType.
                vm.Parameter.SetAcct(vm.AccountType, vm.Account);
                if (mParams.ContainsKey("priceType"))
                {
                    vm.Parameter.Parameter.PriceTypeIndex = PortfolioCommon.NewToPriceIndex(mParams["priceType"]);
                }
                if (mParams.ContainsKey("priceRatio"))
                {
                    // The server sends a fraction and the view shows percent: "0.015" becomes
                    // 0.015 × 100 = 1.5. A NaN result becomes 0 rather than being shown.
                    vm.Parameter.Parameter.PriceOffset = double.IsNaN((mParams["priceRatio"]).ToDouble(-1)) ? 0 : (mParams["priceRatio"]).ToDouble(-1) * 100;
                }
                if (mParams.ContainsKey("autoCancelTime"))
                {
                    vm.Parameter.Parameter.AutoCancelSec = (mParams["autoCancelTime"]).ToInt(-1);
                }
                if (mParams.ContainsKey("replacePriceType"))
                {
                    vm.Parameter.Parameter.ReplacePriceTypeIndex = PortfolioCommon.NewToPriceIndex(mParams["replacePriceType"]);
                }
                if (mParams.ContainsKey("replacePriceRatio"))
                {
                    vm.Parameter.Parameter.ReplacePriceOffset = double.IsNaN((mParams["replacePriceRatio"]).ToDouble(-1)) ? 0 : (mParams["replacePriceRatio"]).ToDouble(-1) * 100;
                }
                if (mParams.ContainsKey("maxReplaceCount"))
                {
                    vm.Parameter.Parameter.NumReplace = (mParams["maxReplaceCount"]).ToInt(-1);
                }
                if (mParams.ContainsKey("shares"))
                {
                    // Read as a double and then truncated by the cast, so "3.7" becomes 3 copies.
                    vm.Parameter.NumCopies = (int)mParams["shares"].ToDouble(-1);
                }
                if (mParams.ContainsKey("allowExceedTargetQty"))
                {
                    // Only the exact string "1" counts as true. The start methods write "1" or "0"
                    // for this flag.
                    vm.Parameter.Parameter.CanAmountExcess = mParams["allowExceedTargetQty"] == "1" ? true : false;
                }
                if (mParams.ContainsKey("isManualCancelReplace"))
                {
                    vm.Parameter.Parameter.EnableManualReplace = mParams["isManualCancelReplace"] == "1" ? true : false;
                }
                if(mParams.ContainsKey("amount"))
                {
                    vm.Parameter.OrderAmt = mParams["amount"].ToDouble(-1);
                }
                if (mParams.ContainsKey("spcashStatus"))
                {
                    vm.Parameter.UseSpCash = mParams["spcashStatus"] == "1" ? true : false;
                }
                if (mParams.ContainsKey("donotCancelAndReplaceWhenNoBetterPrice"))
                {
                    vm.Parameter.Parameter.IsDonotCancelAndReplaceWhenNoBetterPrice = mParams["donotCancelAndReplaceWhenNoBetterPrice"] == "1" ? true : false;
                }
                // Uses vm.AccountType after the update above, so a hedge flag is taken only when
                // the merged account is a futures account.
                if (CATSBizBase.IsFutureAcct(vm.AccountType) && mParams.ContainsKey("hedgeFlag"))
                {
                    vm.Parameter.CheckedHedgeFlag = mParams["hedgeFlag"];
                }
                if (mParams.ContainsKey("priceFormula"))
                {
                    vm.Parameter.Parameter.PriceFormula = mParams["priceFormula"];
                }
                if (mParams.ContainsKey("replacePriceFormula"))
                {
                    vm.Parameter.Parameter.ReplacePriceFormula = mParams["replacePriceFormula"];
                }
                if (mParams.ContainsKey("priceTicks"))
                {
                    vm.Parameter.Parameter.PriceTicks = (mParams["priceTicks"]).ToInt(-1);
                }
                if (mParams.ContainsKey("replacePriceTicks"))
                {
                    vm.Parameter.Parameter.ReplacePriceTicks = (mParams["replacePriceTicks"]).ToInt(-1);
                }
                // A view model that is in percent mode switches to tick mode when the update
                // contains priceTicks, and PriceParamIndex follows it (0 for percent, 1 for
                // ticks). No step in this method switches tick mode back to percent.
                if (vm.Parameter.Parameter.IsPercentageOffset)
                {
                    vm.Parameter.Parameter.IsPercentageOffset = !mParams.ContainsKey("priceTicks");
                    vm.Parameter.Parameter.PriceParamIndex = vm.Parameter.Parameter.IsPercentageOffset ? 0 : 1;
                }
                // Same rule for the replace price: replacePriceTicks present means ticks, and
                // ReplacePriceParamIndex becomes 1.
                if (vm.Parameter.Parameter.IsSupplementaryOrderPricePercentageOffset)
                {
                    vm.Parameter.Parameter.IsSupplementaryOrderPricePercentageOffset = !mParams.ContainsKey("replacePriceTicks");
                    vm.Parameter.Parameter.ReplacePriceParamIndex = vm.Parameter.Parameter.IsSupplementaryOrderPricePercentageOffset ? 0 : 1;
                }
            }
        }
        #endregion

        #region 算法执行统计信息更新 App<-SVR
        /// <summary>
        /// Recomputes the portfolio totals from the execution rows each time it is called. Apart
        /// from the null check, the statistics object's contents are not read.
        /// </summary>
        private void ExecStaticUpdate(PortfolioInstanceViewModel vm, CATSBizAlgoExecStaticUpdate staticUpdate)
        {
            if (vm == default || staticUpdate == default)
            {
                return;
            }
            int filledQty = 0;
            int targetQty = 0;
            double filledAmount = 0;
            int complete = 0;
            int num = 0;

            // Prefers the view model's own data view and falls back to looking it up by
            // InstanceID. If neither exists, the totals are left unchanged.
            var dataView = vm.ExecStatisDataView == null ? _Adapter.GetExecStatisDatasView(vm.InstanceID) : vm.ExecStatisDataView;
            if (dataView == null)
            {
                return;
            }
            // The view's SyncObject is held for the whole enumeration so that other code locking
            // the same object cannot change the rows mid-sum. The totals are written to the view
            // model only after the lock is released.
            lock (dataView.SyncObject)
            {
                foreach (StrategyExecStatisDataViewModel item in dataView.SourceCollection)
                {
                    num++;
                    filledQty += item.FilledQty;
                    targetQty += item.TargetQty;
                    // A row with a zero target also counts as complete, because 0 >= 0.
                    if (item.FilledQty >= item.TargetQty)
                    {
                        complete++;
                    }
                    // Notional is average price × filled quantity × contract multiplier; for
                    // example 10.5 × 200 × 1 = 2100. A row whose average price is NaN adds 0.
                    filledAmount += double.IsNaN(item.AvgFilledPrice.Value) ? 0 : item.AvgFilledPrice.Value * item.FilledQty * CATSBizBase.GetCommodityMultiplier(item.SymbolFull, item.AcctType);
                    if (CATSBizBase.IsEQDAcct(item.AcctType))
                    {
                        // For EQD rows the side shown comes from the portfolio's TradeSide,
                        // converted back, and not from the row itself.
                        item.Tradeside = CATSBizBase.EQDTradeSideConvertBack(vm.TradeSide, string.Empty);
                    }
                }
            }
            vm.TargetQty = targetQty;
            vm.FilledQty = filledQty;
            vm.FilledAmount = filledAmount;
            vm.CompleteComponentNum = complete;
            vm.PortfolioComponentNum = num;
        }
        #endregion

        #region 订阅实例信息 App->SVR
        public static void SubPortfolioInstance()
        {
            // Calling GetInstance here also makes sure the handlers are registered before the
            // subscription is made.
            GetInstance()._Adapter.SubInstance(PortfolioCommon.AlgoID);
        }
        #endregion

        #region 创建启动 App->SVR
        /// <summary>
        /// Builds the start request from the order and sends it asynchronously. The callback gets
        /// (true, empty) when nRetCode is 0, and otherwise (false, a localized message). Nothing is
        /// sent and the callback is not invoked when portfolioID is empty or order is null.
        /// </summary>
        public static void DoStartPortfolio(string portfolioID, PortfolioOrderParameterViewModelEx order, Action<bool, string> callback = null)
        {
            if (string.IsNullOrEmpty(portfolioID) || order == default)
            {
                return;
            }
            try
            {
                AlgoStartField algoStartField = new AlgoStartField();
                algoStartField.algoId = PortfolioCommon.AlgoID;
                algoStartField.mParams["acctType"] = order.SelectedAccount.AcctType;
                algoStartField.mParams["account"] = order.SelectedAccount.Account;
                algoStartField.mParams["portfolioId"] = portfolioID;
                if (CATSBizBase.IsOptionAcct(order.SelectedAccount.AcctType) || (CATSBizBase.IsFutureAcct(order.SelectedAccount.AcctType)))
                {
                    // Option and future accounts send a side that also carries the open/close
                    // choice; other accounts send the plain TradeSide.
                    algoStartField.mParams["tradeSide"] = order.GetTradeSideWidthOpenClose();
                }
                else
                {
                    algoStartField.mParams["tradeSide"] = order.TradeSide;
                }
                algoStartField.mParams["priceType"] = PortfolioCommon.ToPriceType(order.Parameter.PriceTypeIndex);
                // Percent is turned into a fraction with six decimals: PriceOffset 1.5 becomes
                // "0.015000". InstanceUpdate multiplies by 100 to get it back.
                algoStartField.mParams["priceRatio"] = $"{order.Parameter.PriceOffset / 100:f6}";
                algoStartField.mParams["autoCancelTime"] = order.Parameter.AutoCancelSec.ToString();
                algoStartField.mParams["replacePriceType"] = PortfolioCommon.ToPriceType(order.Parameter.ReplacePriceTypeIndex);
                algoStartField.mParams["replacePriceRatio"] = $"{order.Parameter.ReplacePriceOffset / 100:f6}";
                algoStartField.mParams["maxReplaceCount"] = order.Parameter.NumReplace.ToString();
                algoStartField.mParams["shares"] = order.NumCopies.ToString();
                // These three flags come from shared settings rather than from the order, and they
                // are encoded as "true"/"false", unlike the "1"/"0" flags below.
                algoStartField.mParams["notBuyOnLLAndSellOnHL"] = PortfolioCommon.GetNotBuyOnLLAndSellOnHL() ? "true" : "false";
                algoStartField.mParams["notSellOnLLAndBuyOnHL"] = PortfolioCommon .GetNotSellOnLLAndBuyOnHL() ? "true" : "false";
                algoStartField.mParams["truncateOrderPrice"] = PortfolioCommon.GetTruncateOrderPrice() ? "true" : "false";
                algoStartField.mParams["allowExceedTargetQty"] = order.Parameter.CanAmountExcess ? "1" : "0";
                algoStartField.mParams["isManualCancelReplace"] = order.Parameter.EnableManualReplace ? "1" : "0";
                algoStartField.mParams["donotCancelAndReplaceWhenNoBetterPrice"] = order.Parameter.IsDonotCancelAndReplaceWhenNoBetterPrice ? "1" : "0";
                // "amount" is sent only when it is positive, so a zero or negative amount leaves
                // the key out altogether.
                if (order.OrderAmt > 0)
                {
                    algoStartField.mParams["amount"] = order.OrderAmt.ToString();
                }
                if (order.IsFutureAcct)
                {
                    algoStartField.mParams["hedgeFlag"] = order.CheckedHedgeFlag;
                }
                if (order.ShowUseSpCash)
                {
                    algoStartField.mParams["spcashStatus"] = order.UseSpCash ? "1" : "0";
                }
                // The EQD conversion has to run after tradeSide has been written above. The key is
                // found with a case-insensitive compare, which matches the "tradeSide" entry.
                if (CATSBizBase.IsEQDAcct(order.SelectedAccount.AcctType))
                {
                    var key = algoStartField.mParams.Keys.FirstOrDefault(x => string.Compare("tradeside", x, true) == 0);
                    if (key != null)
                    {
                        algoStartField.mParams[key] = CATSBizBase.EQDTradeSideConvert(algoStartField.mParams[key], string.Empty);
                    }
                }
                // The result arrives in the callback passed to AlgoStart; this method returns
                // without waiting for it.
                CATSBizManager.GetInstance().GetCatsAlgoManager().AlgoStart(algoStartField, (x) =>
                {
                    if (callback != null)
                    {
                        callback(x.nRetCode == 0, x.nRetCode == 0 ? string.Empty : $"{ResourcesHelper.GetResource("Res_Combination")}[{portfolioID}]{ResourcesHelper.GetResource("Res_DelegationRequestFailed", WordsType.DataError)}{x.sErrorMsg}");
                    }
                });
            }
            catch (CATSBizException e)
            {
                // Only CATSBizException is caught here; it is logged and then reported through the
                // callback. Any other exception propagates to the caller.
                WHelper.AppendEventLog(LogLevel.Error, $"Combination[{portfolioID}]Delegation request exception:{e.Message}");
                if (callback != null)
                {
                    callback(false, $"{ResourcesHelper.GetResource("Res_Combination")}[{portfolioID}]{ResourcesHelper.GetResource("Res_DelegationRequestException", WordsType.DataError)}{e.Message}");
                }
            }
        }
        /// <summary>
        /// Same flow as DoStartPortfolio, with three differences: the account can come from
        /// PlaceOrderCurrentAccount, price types use NewToPriceType, and each price is sent as a
        /// formula, a ratio or a tick count.
        /// </summary>
        public static void NewDoStartPortfolio(string portfolioID, PortfolioOrderParameterViewModelEx order, Action<bool, string> callback = null)
        {
            if (string.IsNullOrEmpty(portfolioID) || order == default)
            {
                return;
            }
            try
            {
                // Orders imported by available quantity are placed on PlaceOrderCurrentAccount;
                // all others use SelectedAccount. The chosen acctType drives the tradeSide and EQD
                // branches below.
                var acctType = order.ImporType == PortfolioImportType.ImportByAvailableQuantity? order.PlaceOrderCurrentAccount.AcctType : order.SelectedAccount.AcctType;
                var account = order.ImporType == PortfolioImportType.ImportByAvailableQuantity ? order.PlaceOrderCurrentAccount.Account : order.SelectedAccount.Account;
                AlgoStartField algoStartField = new AlgoStartField();
                algoStartField.algoId = PortfolioCommon.AlgoID;
                algoStartField.mParams["acctType"] = acctType;
                algoStartField.mParams["account"] = account;
                algoStartField.mParams["portfolioId"] = portfolioID;
                if (CATSBizBase.IsOptionAcct(acctType) || (CATSBizBase.IsFutureAcct(acctType)))
                {
                    algoStartField.mParams["tradeSide"] = order.GetTradeSideWidthOpenClose();
                }
                else
                {
                    algoStartField.mParams["tradeSide"] = order.TradeSide;
                }
                algoStartField.mParams["priceType"] = PortfolioCommon.NewToPriceType(order.Parameter.PriceTypeIndex);
                algoStartField.mParams["autoCancelTime"] = order.Parameter.AutoCancelSec.ToString();
                algoStartField.mParams["replacePriceType"] = PortfolioCommon.NewToPriceType(order.Parameter.ReplacePriceTypeIndex);
                algoStartField.mParams["maxReplaceCount"] = order.Parameter.NumReplace.ToString();
                algoStartField.mParams["shares"] = order.NumCopies.ToString();
                algoStartField.mParams["notBuyOnLLAndSellOnHL"] = PortfolioCommon.GetNotBuyOnLLAndSellOnHL() ? "true" : "false";
                algoStartField.mParams["notSellOnLLAndBuyOnHL"] = PortfolioCommon.GetNotSellOnLLAndBuyOnHL() ? "true" : "false";
                algoStartField.mParams["truncateOrderPrice"] = PortfolioCommon.GetTruncateOrderPrice() ? "true" : "false";
                algoStartField.mParams["allowExceedTargetQty"] = order.Parameter.CanAmountExcess ? "1" : "0";
                algoStartField.mParams["isManualCancelReplace"] = order.Parameter.EnableManualReplace ? "1" : "0";
                algoStartField.mParams["donotCancelAndReplaceWhenNoBetterPrice"] = order.Parameter.IsDonotCancelAndReplaceWhenNoBetterPrice ? "1" : "0";
                // Index 15 sends only the formula. Any other index sends an empty formula plus
                // exactly one of priceRatio or priceTicks. InstanceUpdate reads the presence of
                // priceTicks to pick tick mode again.
                if (order.Parameter.PriceTypeIndex == 15)
                {
                    algoStartField.mParams["priceFormula"] = order.Parameter.PriceFormula;
                }
                else 
                {
                    algoStartField.mParams["priceFormula"] = "";
                    if(order.Parameter.IsPercentageOffset)
                    {
                        // A NaN offset is sent as "0"; otherwise 2.5 percent becomes "0.025000".
                        algoStartField.mParams["priceRatio"] = double.IsNaN(order.Parameter.PriceOffset) ? "0" : $"{order.Parameter.PriceOffset / 100:f6}";
                    }
                    else 
                    {
                        algoStartField.mParams["priceTicks"] = order.Parameter.PriceTicks.ToString();
                    }
                }
                // The replace price follows the same three-way rule, using the supplementary-order
                // percent flag.
                if (order.Parameter.ReplacePriceTypeIndex == 15)
                {
                    algoStartField.mParams["replacePriceFormula"] = order.Parameter.ReplacePriceFormula;
                }
                else
                {
                    algoStartField.mParams["replacePriceFormula"] = "";
                    if (order.Parameter.IsSupplementaryOrderPricePercentageOffset)
                    {
                        algoStartField.mParams["replacePriceRatio"] = double.IsNaN(order.Parameter.ReplacePriceOffset) ? "0" : $"{order.Parameter.ReplacePriceOffset / 100:f6}";
                    }
                    else
                    {
                        algoStartField.mParams["replacePriceTicks"] = order.Parameter.ReplacePriceTicks.ToString();
                    }
                }
                if (order.OrderAmt > 0)
                {
                    algoStartField.mParams["amount"] = order.OrderAmt.ToString();
                }
                if (order.IsFutureAcct)
                {
                    algoStartField.mParams["hedgeFlag"] = order.CheckedHedgeFlag;
                }
                if (order.ShowUseSpCash)
                {
                    algoStartField.mParams["spcashStatus"] = order.UseSpCash ? "1" : "0";
                }
                // As in DoStartPortfolio, the EQD side is converted last, once tradeSide has
                // already been placed in the map.
                if (CATSBizBase.IsEQDAcct(acctType))
                {
                    var key = algoStartField.mParams.Keys.FirstOrDefault(x => string.Compare("tradeside", x, true) == 0);
                    if (key != null)
                    {
                        algoStartField.mParams[key] = CATSBizBase.EQDTradeSideConvert(algoStartField.mParams[key], string.Empty);
                    }
                }
                CATSBizManager.GetInstance().GetCatsAlgoManager().AlgoStart(algoStartField, (x) =>
                {
                    if (callback != null)
                    {
                        callback(x.nRetCode == 0, x.nRetCode == 0 ? string.Empty : $"{ResourcesHelper.GetResource("Res_Combination")}[{portfolioID}]{ResourcesHelper.GetResource("Res_DelegationRequestFailed", WordsType.DataError)}{x.sErrorMsg}");
                    }
                });
            }
            catch (CATSBizException e)
            {
                WHelper.AppendEventLog(LogLevel.Error, $"Combination[{portfolioID}]Delegation request exception:{e.Message}");
                if (callback != null)
                {
                    callback(false, $"{ResourcesHelper.GetResource("Res_Combination")}[{portfolioID}]{ResourcesHelper.GetResource("Res_DelegationRequestException", WordsType.DataError)}{e.Message}");
                }
            }
        }
        #endregion

        #region 其他操作 App->SVR
        /// <summary>
        /// Sends an update for a running instance: the replace type, the price type and one price
        /// form, chosen by the same index-15 and percent-or-ticks rule as the start path. This
        /// method has no try/catch, so a CATSBizException thrown by AlgoUpdate reaches the caller.
        /// </summary>
        public static void DoReplaceOrder(PortfolioInstanceViewModel instance, PortfolioReplaceViewModel replace, Action<bool, string> callback = null)
        {
            if(instance == default || replace == null)
            {
                return;
            }
            var algoUpdateField = new AlgoUpdateField();
            algoUpdateField.algoId = PortfolioCommon.AlgoID;
            // The server instance is addressed by InstanceID. PortfolioID is used only in the
            // failure message.
            algoUpdateField.algoInstanceId = instance.InstanceID;
            algoUpdateField.mParams["type"] = replace.ReplaceOption;
            algoUpdateField.mParams["priceType"] = PortfolioCommon.NewToPriceType(replace.PriceTypeIndex);
            if (replace.PriceTypeIndex == 15)
            {
                algoUpdateField.mParams["priceFormula"] = replace.PriceFormula;
            }
            else 
            {
                algoUpdateField.mParams["priceFormula"] = "";
                if (replace.IsPercentageOffset)
                {
                    // Converted from percent to a six-decimal fraction, with NaN sent as "0",
                    // exactly as in the start path.
                    algoUpdateField.mParams["priceRatio"] = double.IsNaN(replace.PriceOffset) ? "0" : $"{replace.PriceOffset / 100:f6}";
                }
                else 
                {
                    algoUpdateField.mParams["priceTicks"] = replace.PriceTicks.ToString();
                }
            }
            algoUpdateField.mParams["donotCancelAndReplaceWhenNoBetterPrice"] = replace.IsDonotCancelAndReplaceWhenNoBetterPrice ? "1" : "0";
            CATSBizManager.GetInstance().GetCatsAlgoManager().AlgoUpdate(algoUpdateField, (x) =>
            {
                if (callback != null)
                {
                    // On success the callback gets a localized "request sent" text; on failure it
                    // gets the portfolio ID and the server's error message on a new line.
                    callback(x.nRetCode == 0, x.nRetCode == 0 ? $"{ResourcesHelper.GetResource("Res_CombinedOffsetRequestSent")}" : string.Format(ResourcesHelper.GetResource("Res_Combination") + "[{0}]" + ResourcesHelper.GetResource("Res_WithdrawalRequestFailed", WordsType.Default) + "\r\n{1}", instance.PortfolioID, x.sErrorMsg));
                }
            });
        }

        public static void DoStop(PortfolioInstanceViewModel vm, Action<bool, string> callback = null)
        {
            // Stopping is handled entirely by the base adapter, which receives the view model and
            // the callback unchanged.
            GetInstance()._Adapter.DoStopInstance(vm, callback);
        }
        #endregion
    }
}
