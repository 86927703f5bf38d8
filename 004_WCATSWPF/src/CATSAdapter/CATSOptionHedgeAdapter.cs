/*
 * Connects option delta-hedge strategy instances on the CATS back end with their WPF view models.
 * A lazily created singleton wraps a CATSAdapterBase and hands it three callbacks: StartParams
 * turns a view model's settings into string key/value pairs, InstanceUpdate applies parameters the
 * back end reports, and ExecStaticUpdate is the static-update handler. The public static methods
 * forward to that wrapped adapter. InstanceUpdate copies known keys onto vm.Param and sets up the
 * cash-delta view model from the configured hedge option texts. It then parses the delimited
 * hedged, specified and position cash-delta strings into OptionHedgeCashInstance rows. Every
 * change to CashDeltaVM is queued on the WPF dispatcher, so the clear and the updates run in the
 * order they were queued.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using CATSBizManager_CSharp;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Strategy.OptionHedge;

namespace WCATSWPF.CATSAdapter
{
    /// <summary>
    /// Construct only through GetInstance: the constructor is private, and the callbacks it
    /// registers are instance methods of the singleton.
    /// </summary>
    public class CATSOptionHedgeAdapter
    {
        #region FIELD
       
        /// <summary>
        /// Algorithm ID that SubInstance passes to the wrapped adapter when subscribing.
        /// </summary>
        public static readonly string OptionDeltaHedge_AlgoID = "OptionDeltaHedgeStrategy";


        /// <summary>
        /// Guards the check-then-create in GetInstance, so concurrent first calls still produce
        /// only one instance.
        /// </summary>
        private static readonly object _mutext = new object();
        private static CATSOptionHedgeAdapter _instance;

        /// <summary>
        /// Set once in the constructor. Every static operation below reaches the back end through
        /// this object.
        /// </summary>
        private CATSAdapterBase<OptionHedgeInstanceViewModel> _Adapter = null;

        #endregion

        /// <summary>
        /// Minimum number of ItemDelim-separated fields in a cash-delta row: symbol, direction and
        /// hedge quantity, then the five cash greeks that CopyCashDelta reads at indexes 3 to 7.
        /// Rows with fewer fields are skipped.
        /// </summary>
        const int OutParanCount = 8;
        /// <summary>
        /// Creates the singleton on the first call and returns the same object afterwards. The
        /// whole check runs under the lock, so every call takes the lock, not only the first.
        /// </summary>
        public static CATSOptionHedgeAdapter GetInstance()
        {
            lock (_mutext)
            {
                if (null == _instance)
                {
                    _instance = new CATSOptionHedgeAdapter();
                }

                return _instance;
            }
        }

        /// <summary>
        /// Registers the instance-update, start-parameter and static-update callbacks with the base
        /// adapter, passing null as its first argument.
        /// </summary>
        private CATSOptionHedgeAdapter()
        {
            _Adapter = new CATSAdapterBase<OptionHedgeInstanceViewModel>
                 (null,
                 InstanceUpdate,
                 StartParams,
                 ExecStaticUpdate
                );
        }

        /// <summary>
        /// Subscribes under OptionDeltaHedge_AlgoID through the singleton, creating the singleton
        /// if this is the first call.
        /// </summary>
        public static void SubInstance()
        {
            CATSOptionHedgeAdapter.GetInstance()._Adapter.SubInstance(OptionDeltaHedge_AlgoID);
        }

        #region serverside operations

        /// <summary>
        /// Forwards to the base adapter's start, which holds StartParams as its parameter-building
        /// callback. The return value comes straight from the base adapter, and the optional
        /// callback is passed through unchanged.
        /// </summary>
        public static bool DoStart(OptionHedgeInstanceViewModel vm, Action<bool, string> callback = null)
        {
            return CATSOptionHedgeAdapter.GetInstance()._Adapter.DoStartInstance(vm, callback);
        }

        /// <summary>
        /// Forwards the stop request and the optional callback to the base adapter and returns its
        /// result.
        /// </summary>
        public static bool DoStop(OptionHedgeInstanceViewModel vm, Action<bool, string> callback = null)
        {
            return CATSOptionHedgeAdapter.GetInstance()._Adapter.DoStopInstance(vm, callback);
        }

        /// <summary>
        /// Sends edited parameters for an instance. Returns false without contacting the adapter
        /// when either argument is null. Otherwise it builds the same keys as StartParams plus
        /// type=updateParams, and it always sends isPause as "false", whatever the current pause
        /// state.
        /// </summary>
        public static bool DoUpdate(OptionHedgeInstanceViewModel vm, OptionHedgeParamViewModel updateParam, Action<bool, string> callback = null)
        {
            if (null == vm || null == updateParam)
            {
                return false;
            }
            // A collection initializer calls Add for each entry, so a key added twice throws
            // ArgumentException at run time. Keep every key unique and spelled the way
            // InstanceUpdate reads it back.
            Dictionary<string, string> updateParams = new Dictionary<string, string>
            {
                {"acctType", updateParam.AcctType},
                {"acct", updateParam.Acct},
                {"type", "updateParams"},
                {"isPause", 
                    "false"},
                {"underlying", 
                    updateParam.Underlying},
                {"hedgeType", 
                    updateParam.HedgeType},
                {"strHedgeOptionSpecified", 
                    updateParam.HedgeOptionSpecified},
                {"strOptionUsedToHedge", 
                    updateParam.OptionUsedToHedge},
                {"strFutureAcctUsedToHedge", 
                    updateParam.FutureAcctUsedToHedge},
                {"futureAcctType", updateParam.FutureAcctType},
                {"futureAcct", updateParam.FutureAcct},
                {"futureHedgeFlag", updateParam.FutureHedgeFlag},
                {"strVolatility", 
                    updateParam.Volatility},
                {"strHedgeCashDelta", 
                    updateParam.HedgeCashDelta},
                {"hedgeIntervalTime", 
                    updateParam.HedgeIntervalTime},
                {"buyPriceType", 
                    updateParam.BuyPriceType},
                {"buyTicks", 
                    updateParam.BuyTicks},
                {"buyAutoCancelTime", 
                    updateParam.BuyAutoCancelTime},
                {"buyReplacePriceType", 
                    updateParam.BuyReplacePriceType},
                {"buyReplaceTicks", 
                    updateParam.BuyReplaceTicks},
                {"buyMaxReplaceCount", 
                    updateParam.BuyMaxReplaceCount},
                {"sellPriceType", 
                    updateParam.SellPriceType},
                {"sellTicks", 
                    updateParam.SellTicks},
                {"sellAutoCancelTime", 
                    updateParam.SellAutoCancelTime},
                {"sellReplacePriceType", 
                    updateParam.SellReplacePriceType},
                {"sellReplaceTicks", 
                    updateParam.SellReplaceTicks},
                {"sellMaxReplaceCount", 
                    updateParam.SellMaxReplaceCount}
            };

            return CATSOptionHedgeAdapter.GetInstance()._Adapter.DoUpdateInstance(vm, updateParams, callback);
        }

        /// <summary>
        /// Builds the start-time parameter map from vm.Param, so vm and vm.Param must both be
        /// non-null. IsPause is a bool whose ToString gives "True" or "False"; it is lowercased to
        /// "true" or "false", the same form as the literal DoUpdate sends.
        /// </summary>
        private Dictionary<string, string> StartParams(OptionHedgeInstanceViewModel vm)
        {
            return new Dictionary<string, string>() 
            {
                {"acctType",vm.Param.AcctType},
                {"acct",vm.Param.Acct},
                {"isPause", vm.Param.IsPause.ToString().ToLower()},
                {"underlying", vm.Param.Underlying},
                {"hedgeType", vm.Param.HedgeType},
                {"strHedgeOptionSpecified",vm.Param.HedgeOptionSpecified},
                {"strOptionUsedToHedge", vm.Param.OptionUsedToHedge},
                {"strFutureAcctUsedToHedge", vm.Param.FutureAcctUsedToHedge},
                {"futureAcctType", vm.Param.FutureAcctType},
                {"futureAcct", vm.Param.FutureAcct},
                {"futureHedgeFlag", vm.Param.FutureHedgeFlag},
                {"strVolatility",vm.Param.Volatility},
                {"strHedgeCashDelta", vm.Param.HedgeCashDelta},
                {"hedgeIntervalTime", vm.Param.HedgeIntervalTime},
                {"buyPriceType", vm.Param.BuyPriceType},
                {"buyTicks", vm.Param.BuyTicks},
                {"buyAutoCancelTime", vm.Param.BuyAutoCancelTime},
                {"buyReplacePriceType", vm.Param.BuyReplacePriceType},
                {"buyReplaceTicks", vm.Param.BuyReplaceTicks},
                {"buyMaxReplaceCount", vm.Param.BuyMaxReplaceCount},
                {"sellPriceType", vm.Param.SellPriceType},
                {"sellTicks", vm.Param.SellTicks},
                {"sellAutoCancelTime", vm.Param.SellAutoCancelTime},
                {"sellReplacePriceType", vm.Param.SellReplacePriceType},
                {"sellReplaceTicks", vm.Param.SellReplaceTicks},
                {"sellMaxReplaceCount", vm.Param.SellMaxReplaceCount}
            };
        }

        /// <summary>
        /// Update derived parameters and fill out
        /// </summary>
        /// <param name="vm"></param>
        /// <param name="info"></param>
        private void InstanceUpdate(OptionHedgeInstanceViewModel vm, AlgoInstanceInfoEx info)
        {
            // A null view model or null info ends the method at once; every later step
            // dereferences both.
            if (null == vm || null == info)
            {
                return;
            }
            // Any exception from the parsing or the helpers below is caught and logged with the
            // instance ID. Parameter values already copied before the failure stay applied.
            try
            {
                // Parameters the back end reports for this instance, all as strings. A null or
                // empty map skips both the parameter copy and all the cash-delta work.
                Dictionary<string, string> fields = info.m_Params;
                if (fields != null && fields.Count > 0)
                {
                    // Each key is copied only when present, so a partial update leaves the other
                    // vm.Param values as they were. These are the same keys that StartParams and
                    // DoUpdate send.
                    if (fields.ContainsKey("acctType"))
                    {
                        vm.Param.AcctType = fields["acctType"];
                    }
                    if (fields.ContainsKey("acct"))
                    {
                        vm.Param.Acct = fields["acct"];
                    }
                    if (fields.ContainsKey("underlying"))
                    {
                        vm.Param.Underlying = fields["underlying"];
                    }
                    if (fields.ContainsKey("hedgeType"))
                    {
                        vm.Param.HedgeType = fields["hedgeType"];
                    }
                    if (fields.ContainsKey("strHedgeOptionSpecified"))
                    {
                        vm.Param.HedgeOptionSpecified = fields["strHedgeOptionSpecified"];
                    }
                    if (fields.ContainsKey("strOptionUsedToHedge"))
                    {
                        vm.Param.OptionUsedToHedge = fields["strOptionUsedToHedge"];
                    }
                    if (fields.ContainsKey("futureAcctType"))
                    {
                        vm.Param.FutureAcctType = fields["futureAcctType"];
                    }
                    if (fields.ContainsKey("futureAcct"))
                    {
                        vm.Param.FutureAcct = fields["futureAcct"];
                    }
                    if (fields.ContainsKey("futureHedgeFlag"))
                    {
                        vm.Param.FutureHedgeFlag = fields["futureHedgeFlag"];
                    }
                    if (fields.ContainsKey("strFutureAcctUsedToHedge"))
                    {
                        vm.Param.FutureAcctUsedToHedge = fields["strFutureAcctUsedToHedge"];
                    }
                    if (fields.ContainsKey("strVolatility"))
                    {
                        vm.Param.Volatility = fields["strVolatility"];
                    }
                    if (fields.ContainsKey("strHedgeCashDelta"))
                    {
                        vm.Param.HedgeCashDelta = fields["strHedgeCashDelta"];
                    }
                    if (fields.ContainsKey("hedgeIntervalTime"))
                    {
                        vm.Param.HedgeIntervalTime = fields["hedgeIntervalTime"];
                    }
                    if (fields.ContainsKey("buyPriceType"))
                    {
                        vm.Param.BuyPriceType = fields["buyPriceType"];
                    }
                    if (fields.ContainsKey("buyTicks"))
                    {
                        vm.Param.BuyTicks = fields["buyTicks"];
                    }
                    if (fields.ContainsKey("buyAutoCancelTime"))
                    {
                        vm.Param.BuyAutoCancelTime = fields["buyAutoCancelTime"];
                    }
                    if (fields.ContainsKey("buyReplacePriceType"))
                    {
                        vm.Param.BuyReplacePriceType = fields["buyReplacePriceType"];
                    }
                    if (fields.ContainsKey("buyReplaceTicks"))
                    {
                        vm.Param.BuyReplaceTicks = fields["buyReplaceTicks"];
                    }
                    if (fields.ContainsKey("buyMaxReplaceCount"))
                    {
                        vm.Param.BuyMaxReplaceCount = fields["buyMaxReplaceCount"];
                    }
                    if (fields.ContainsKey("sellPriceType"))
                    {
                        vm.Param.SellPriceType = fields["sellPriceType"];
                    }
                    if (fields.ContainsKey("sellTicks"))
                    {
                        vm.Param.SellTicks = fields["sellTicks"];
                    }
                    if (fields.ContainsKey("sellAutoCancelTime"))
                    {
                        vm.Param.SellAutoCancelTime = fields["sellAutoCancelTime"];
                    }
                    if (fields.ContainsKey("sellReplacePriceType"))
                    {
                        vm.Param.SellReplacePriceType = fields["sellReplacePriceType"];
                    }
                    if (fields.ContainsKey("sellReplaceTicks"))
                    {
                        vm.Param.SellReplaceTicks = fields["sellReplaceTicks"];
                    }
                    if (fields.ContainsKey("sellMaxReplaceCount"))
                    {
                        vm.Param.SellMaxReplaceCount = fields["sellMaxReplaceCount"];
                    }

                    //Instantiate and manage cash delta alone
                    string strUpdatedHedgedCashDelta = null;
                    // Outputs of ParseHedgedCashDelta. They stay null when the matching detail key
                    // is absent, and the list checks near the end of the method rely on that.
                    Dictionary<string, List<OptionHedgeCashInstance>> dicHedgedCashDelta = null;
                    List<OptionHedgeCashInstance> listOfHedgedCashDelta = null;
                    Dictionary<string, List<OptionHedgeCashInstance>> dicSpeciCashDelta = null;
                    List<OptionHedgeCashInstance> listOfSpecifiedCashDelta = null;

                    //Initialize cash delta view model
                    if (!vm.InstanceExtraViewModel.CashDeltaVM.IsInited())
                    {
                        // Called while CashDeltaVM does not report itself initialized. It reads
                        // HedgeType, OptionUsedToHedge and HedgeOptionSpecified, so it must come
                        // after the parameter copy above. Its dispatcher call is queued before any
                        // update queued below in this pass.
                        this.InitCashDelta(vm);
                    }

                    if (fields.ContainsKey("hedgedCashDeltaDetail"))
                    {
                        strUpdatedHedgedCashDelta = fields["hedgedCashDeltaDetail"];
                        // Parses the hedged rows into instances tagged HedgedCashDelta. The flat
                        // list is what gets pushed to the view model further down.
                        ParseHedgedCashDelta(strUpdatedHedgedCashDelta, vm.Param.HedgeType,
                            OptionHedgeCashDeltaType.HedgedCashDelta,
                            out dicHedgedCashDelta, out listOfHedgedCashDelta);
                    }

                    if (fields.ContainsKey("specifiedCashDeltaDetail"))
                    {
                        strUpdatedHedgedCashDelta = fields["specifiedCashDeltaDetail"];
                        // Same parsing for the specified-option rows, tagged SpecifiedCashDelta.
                        // It reuses strUpdatedHedgedCashDelta as a scratch string.
                        ParseHedgedCashDelta(strUpdatedHedgedCashDelta, vm.Param.HedgeType,
                            OptionHedgeCashDeltaType.SpecifiedCashDelta,
                            out dicSpeciCashDelta, out listOfSpecifiedCashDelta);
                    }

                    //Position cash delta
                    if (fields.ContainsKey("positionCashDeltaDetail"))
                    {
                        //Open position needs to be cleared to avoid open/close affecting each other.
                        Application.Current.Dispatcher.BeginInvoke(() =>
                        {
                            // The dispatcher runs same-priority BeginInvoke work in queue order,
                            // so this clear runs before every position update queued below in the
                            // same pass.
                            vm.InstanceExtraViewModel?.CashDeltaVM.ClearPositionCashDelta();
                        });

                        string strUpdatePositionCashDelta = fields["positionCashDeltaDetail"];
                        // An empty detail string still clears the table above but adds no rows.
                        if (strUpdatePositionCashDelta.Length > 0)
                        {
                            // Nested format: GroupDelim separates groups, TableDelim separates the
                            // rows inside a group, and ItemDelim separates a row's fields. Unlike
                            // ParseHedgedCashDelta, this loop does not fill in a group prefix for
                            // rows that lack GroupSuffix.
                            var arrHedgedGroupData = strUpdatePositionCashDelta.Split(OptionHedgeUtils.GroupDelim);
                            if (arrHedgedGroupData != null && arrHedgedGroupData.Length > 0)
                            {
                                foreach (var item in arrHedgedGroupData)
                                {
                                    var arrSymbolDetail = item.Split(OptionHedgeUtils.TableDelim);
                                    if (arrSymbolDetail != null && arrSymbolDetail.Length > 0)
                                    {
                                        foreach (var symbol in arrSymbolDetail)
                                        {
                                            var arrSymbolSubDetail = symbol.Split(OptionHedgeUtils.ItemDelim);
                                            // Rows with fewer than OutParanCount fields are
                                            // skipped; CopyCashDelta applies the same guard.
                                            if (arrSymbolSubDetail == null || arrSymbolSubDetail.Length < OutParanCount)
                                            {
                                                continue;
                                            }

                                            // A new instance is created for each row inside the
                                            // loop, so each queued lambda captures its own object.
                                            var oCashInstance = new OptionHedgeCashInstance();
                                            oCashInstance.HedgeType = vm.Param.HedgeType;
                                            oCashInstance.CashDeltaType = OptionHedgeCashDeltaType.PositionCashDelta;
                                            CopyCashDelta(oCashInstance, arrSymbolSubDetail);
                                            // CopyCashDelta leaves Symbol unassigned when the
                                            // contract field contains GroupSuffix but does not
                                            // split into exactly two parts. Rows without a symbol
                                            // are not sent to the view model.
                                            if (oCashInstance.Symbol != null && oCashInstance.Symbol.Length > 0)
                                            {
                                                Application.Current.Dispatcher.BeginInvoke(() =>
                                                {
                                                    vm.InstanceExtraViewModel?.CashDeltaVM.UpdatePositionCashDelta(oCashInstance);
                                                });
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    if (listOfHedgedCashDelta != null)
                    {
                        // Each hedged row is queued separately. foreach gives each iteration its
                        // own item variable, so each lambda sees its own element rather than the
                        // last one.
                        foreach (var item in listOfHedgedCashDelta)
                        {
                            Application.Current.Dispatcher.BeginInvoke(() =>
                            {
                                vm.InstanceExtraViewModel?.CashDeltaVM.UpdateHedgedCashDelta(item);
                            });
                        }
                    }
                    if (listOfSpecifiedCashDelta != null)
                    {
                        // Specified rows are queued after the position and hedged updates, and the
                        // UI thread applies them in that order.
                        foreach (var item in listOfSpecifiedCashDelta)
                        {
                            Application.Current.Dispatcher.BeginInvoke(() =>
                            {
                                vm.InstanceExtraViewModel?.CashDeltaVM.UpdateSpeciCashDelta(item);
                            });
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // info is non-null here because of the guard at the top, so algoInstId can be read
                // for the log message.
                WHelper.AppendEventLog(LogLevel.Error, LogShowType.ConsoleEvent, "", "remind",
 "Background parameter incomplete or abnormal, instance not shown,ID{0},information:{1},\n{2}", info.algoInstId, ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Initialize cash value
        ///     Key:        Group name/Contract ID
        ///     Contract Id format: cleaning class name-instrument name-expiration time--strike price-buying or selling-Call/Put  .IF1305-Delta-2013-05-17--2000-Buy-Call
        ///     Initial instance value:     true     "group No.": cash delta is withdrawn based on group No. cash delta summation
        ///                                 false"Class name-time limit-Call/Put": cash delta contract amount without rolling up
        ///                                   "Class name-Instrument ID-Call/Put"
        /// </summary>
        /// <param name="vm"></param>
        private void InitCashDelta(OptionHedgeInstanceViewModel vm)
        {
            // HedgeType arrives as a string. It is converted with ToInt(-1) and cast to
            // OptionHedgeType, which selects grouped or flat parsing for both option texts below.
            OptionHedgeType hedgeType = (OptionHedgeType)vm.Param.HedgeType.ToInt(-1);
            //IF1305-Delta-2013-05-17--2000-Buy-Call
            Dictionary<string, List<ContractBaseInfo>> hedgedCashDeltaDetailDic = new Dictionary<string, List<ContractBaseInfo>>();
            Dictionary<string, List<OptionBaseInfo>> speciCashDeltaDetailDic = new Dictionary<string, List<OptionBaseInfo>>();

            // The flat lists are filled only when the type is not GroupHedge, and the group maps
            // only when it is; the other pair stays empty.
            List<ContractBaseInfo> hedgedCashDeltaDetailList = new List<ContractBaseInfo>();
            List<OptionBaseInfo> speciCashDeltaDetailList = new List<OptionBaseInfo>();

            //Parse actual cash delta
            if (!vm.Param.OptionUsedToHedge.IsNullOrEmptyOrWhiteSpace())
            {
                if (hedgeType == OptionHedgeType.GroupHedge)
                {
                    // ParseGroupData maps each group name to the entries after that group's
                    // GroupSuffix. Each entry becomes a ContractBaseInfo holding only its
                    // ContractID.
                    Dictionary<string, string[]> dicOptionToHedge = this.ParseGroupData(vm.Param.OptionUsedToHedge);
                    if (dicOptionToHedge != null)
                    {
                        foreach (var item in dicOptionToHedge)
                        {
                            if (item.Value != null)
                            {
                                List<ContractBaseInfo> itemList = new List<ContractBaseInfo>();
                                foreach (var sub in item.Value)
                                {
                                    ContractBaseInfo obj = new ContractBaseInfo();
                                    obj.ContractID = sub;
                                    itemList.Add(obj);
                                }
                                if (hedgedCashDeltaDetailDic.ContainsKey(item.Key))
                                {
                                    hedgedCashDeltaDetailDic[item.Key].AddRange(itemList);
                                }
                                else
                                {
                                    hedgedCashDeltaDetailDic.Add(item.Key, itemList);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Non-group mode still expects text that starts with a group name and
                    // GroupSuffix. ParseAllHedgeData returns null for text without the suffix, and
                    // then this list stays empty.
                    string[] arrHedgedCashDeltaData = this.ParseAllHedgeData(vm.Param.OptionUsedToHedge);
                    if (arrHedgedCashDeltaData != null)
                    {
                        foreach (var item in arrHedgedCashDeltaData)
                        {
                            ContractBaseInfo obj = new ContractBaseInfo();
                            obj.ContractID = item;
                            hedgedCashDeltaDetailList.Add(obj);
                        }
                    }
                }
            }
            //Cash value specified for hedging
            if (!vm.Param.HedgeOptionSpecified.IsNullOrEmptyOrWhiteSpace())
            {
                if (hedgeType == OptionHedgeType.GroupHedge)
                {
                    Dictionary<string, string[]> dicOptionToHedge = this.ParseGroupData(vm.Param.HedgeOptionSpecified);
                    if (dicOptionToHedge != null)
                    {
                        foreach (var item in dicOptionToHedge)
                        {
                            if (item.Value != null)
                            {
                                List<OptionBaseInfo> itemList = new List<OptionBaseInfo>();
                                foreach (var sub in item.Value)
                                {
                                    // Each specified entry needs at least three ItemDelim fields:
                                    // commodity code, direction and quantity. Shorter entries are
                                    // skipped, and the quantity is converted with ToInt(-1).
                                    var subItem = sub.Split(OptionHedgeUtils.ItemDelim);
                                    if (subItem == null || subItem.Length < 3)
                                    {
                                        continue;
                                    }

                                    // Entries whose commodity code is not found by GetCommodity
                                    // are dropped. The resulting list can therefore be shorter
                                    // than the configured text.
                                    Commodity oCommodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(subItem[0]);
                                    if (null == oCommodity)
                                    {
                                        continue;
                                    }

                                    var optionInfo = new OptionBaseInfo(vm.Param.Underlying,
                                        oCommodity);
                                    optionInfo.Direction = new OptionDirction();
                                    optionInfo.Direction.Direction = subItem[1];
                                    optionInfo.Qty = subItem[2].ToInt(-1);
                                    itemList.Add(optionInfo);
                                }
                                if (speciCashDeltaDetailDic.ContainsKey(item.Key))
                                {
                                    speciCashDeltaDetailDic[item.Key].AddRange(itemList);
                                }
                                else
                                {
                                    speciCashDeltaDetailDic.Add(item.Key, itemList);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Same three-field entry format as the group branch, taken from the single
                    // section after the first GroupSuffix.
                    string[] arrOptionHedgeData = this.ParseAllHedgeData(vm.Param.HedgeOptionSpecified);
                    if (arrOptionHedgeData != null)
                    {
                        foreach (var item in arrOptionHedgeData)
                        {
                            var optionItem = item.Split(OptionHedgeUtils.ItemDelim);
                            if (optionItem == null || optionItem.Length < 3)
                            {
                                continue;
                            }

                            Commodity oCommodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(optionItem[0]);
                            if (null == oCommodity)
                            {
                                continue;
                            }

                            var optionInfo = new OptionBaseInfo(vm.Param.Underlying,
                                oCommodity);
                            optionInfo.Direction = new OptionDirction();
                            optionInfo.Direction.Direction = optionItem[1];
                            optionInfo.Qty = optionItem[2].ToInt(-1);

                            speciCashDeltaDetailList.Add(optionInfo);
                        }
                    }
                }
            }

            // Picks the group or the all-account initializer by comparing the numeric HedgeType
            // with 1, not by the enum. The structures built above are then handed over on the UI
            // thread.
            if (vm.Param.HedgeType.ToInt(-1) == 1)
            {
                if (hedgedCashDeltaDetailDic != null && speciCashDeltaDetailDic != null)
                {
                    Application.Current.Dispatcher.BeginInvoke(() =>
                    {
                        vm.InstanceExtraViewModel?.CashDeltaVM.InitGroupCashDetail(hedgedCashDeltaDetailDic,
                            speciCashDeltaDetailDic);
                    });
                }
            }
            else
            {
                // Every other HedgeType value takes the all-account path, which receives the flat
                // lists.
                Application.Current.Dispatcher.BeginInvoke(() =>
                {
                    vm.InstanceExtraViewModel?.CashDeltaVM.InitAllAccountCashDetail(hedgedCashDeltaDetailList,
                        speciCashDeltaDetailList);
                });
            }
        }



        /// <summary>
        /// The body is empty, so static execution updates passed in by the base adapter leave the
        /// view model unchanged.
        /// </summary>
        private void ExecStaticUpdate(OptionHedgeInstanceViewModel vm, CATSBizAlgoExecStaticUpdate staticUpdate)
        {
        }

        #endregion

        #region public methods

        /// <summary>
        /// Forwards to the base adapter's pause. Unlike DoStart and DoStop, it takes no callback.
        /// </summary>
        public static bool PauseInstance(OptionHedgeInstanceViewModel vm)
        {
            return CATSOptionHedgeAdapter.GetInstance()._Adapter.DoPauseInstance(vm);
        }

        /// <summary>
        /// Counterpart of PauseInstance; it forwards to the base adapter's resume and returns its
        /// result.
        /// </summary>
        public static bool ResumeInstance(OptionHedgeInstanceViewModel vm)
        {
            return CATSOptionHedgeAdapter.GetInstance()._Adapter.DoResumeInstance(vm);
        }

        #endregion

        #region private methods
        /// <summary>
        /// Fills one OptionHedgeCashInstance from a split row. Index 0 is the contract ID, 1 the
        /// direction, 2 the hedge quantity, and 3 to 7 are cash delta, gamma, vega, theta and rho.
        /// Returns without changes when fewer than OutParanCount fields are given. HedgeType must
        /// be set beforehand, since it decides whether the group name is kept.
        /// </summary>
        private void CopyCashDelta(OptionHedgeCashInstance cashInstance, string[] arrDetail)
        {
            if (cashInstance == null || arrDetail == null || arrDetail.Length < OutParanCount)
            {
                return;
            }

            //contract Id
            if (arrDetail[0].Contains(OptionHedgeUtils.GroupSuffix))
            {
                string[] strTmp = arrDetail[0].Split(OptionHedgeUtils.GroupSuffix);
                // Requires exactly two parts: the group name before GroupSuffix and the symbol
                // after it. Otherwise Symbol is not assigned, and the callers drop the row.
                if (strTmp != null && strTmp.Length == 2) //The front and back must have
                {
                    // The group name is stored only for hedge type 1. For other types, only the
                    // symbol after the suffix is kept.
                    if (cashInstance.HedgeType.ToInt(-1) == 1)
                    {
                        cashInstance.GroupName = strTmp[0];
                    }
                    cashInstance.Symbol = strTmp[1];
                }
            }
            else
            {
                cashInstance.Symbol = arrDetail[0];
            }
            // All five greeks are wrapped in a UIPrice built with the same arguments 0 and "f4".
            double tmpDecimal = 0;
            string tmpFormat = "f4";



            cashInstance.Direction = arrDetail[1];
            cashInstance.HedgeQty = arrDetail[2];
            cashInstance.CashDelta = new Common.UIPrice(arrDetail[3].ToDouble(-1), tmpDecimal, tmpFormat);
            cashInstance.CashGamma = new Common.UIPrice(arrDetail[4].ToDouble(-1), tmpDecimal, tmpFormat);
            cashInstance.CashVega = new Common.UIPrice(arrDetail[5].ToDouble(-1), tmpDecimal, tmpFormat);
            cashInstance.CashTheta = new Common.UIPrice(arrDetail[6].ToDouble(-1), tmpDecimal, tmpFormat);
            cashInstance.CashRho = new Common.UIPrice(arrDetail[7].ToDouble(-1), tmpDecimal, tmpFormat);
        }

        /// <summary>
        /// Splits a cash-delta detail string into instances tagged with cashDeltaType. Both outputs
        /// are always fresh and non-null, and empty input returns both empty. The list gets every
        /// row that ends up with a symbol. The dictionary is filled only for hedge type 1, keyed by
        /// group name with GroupSuffix trimmed.
        /// </summary>
        private void ParseHedgedCashDelta(string strHedgedCashDelta,
            string hedgeType,
            OptionHedgeCashDeltaType cashDeltaType,
            out Dictionary<string, List<OptionHedgeCashInstance>> hedgedCashDeltaDic,
            out List<OptionHedgeCashInstance> hedgeCashDeltaList)
        {
            hedgedCashDeltaDic = new Dictionary<string, List<OptionHedgeCashInstance>>();
            hedgeCashDeltaList = new List<OptionHedgeCashInstance>();
            if (strHedgedCashDelta.Length <= 0)
            {
                return;
            }

            //group1/group2;
            string[] arrHedgedGroupData =
                strHedgedCashDelta.Split(OptionHedgeUtils.GroupDelim);
            if (arrHedgedGroupData == null)
            {
                return;
            }
            foreach (string item in arrHedgedGroupData)
            {
                string[] arrSymbolDetail = item.Split(OptionHedgeUtils.TableDelim);
                if (arrSymbolDetail == null || arrSymbolDetail.Length == 0)
                {
                    continue;
                }
                //cash delta corresponding to group
                List<OptionHedgeCashInstance> cashDeltaPerGroup = new List<OptionHedgeCashInstance>();
                string tmpGroupId = "";
                // The group prefix comes from the first row of each group: its text up to and
                // including the first GroupSuffix. If the suffix is missing or at position 0, the
                // prefix stays empty and the group is not added to the dictionary.
                var groupIndex = arrSymbolDetail[0].IndexOf(OptionHedgeUtils.GroupSuffix);
                if (groupIndex > 0)
                {
                    tmpGroupId = arrSymbolDetail[0].Substring(0, groupIndex + 1);
                }
                foreach (var detail in arrSymbolDetail)
                {
                    string[] arrSymbolSubDetail = detail.Split(OptionHedgeUtils.ItemDelim);
                    if (arrSymbolSubDetail == null || arrSymbolSubDetail.Length < OutParanCount)
                    {
                        continue;
                    }
                    
                    // The check looks at the whole row text. A row with no GroupSuffix anywhere
                    // gets the first row's prefix, so CopyCashDelta can split it into group and
                    // symbol. Example: a first row starting with G1 and the suffix gives the
                    // prefix G1 plus suffix, and a later row beginning SYM2 becomes G1, suffix,
                    // SYM2.
                    if (!detail.Contains(OptionHedgeUtils.GroupSuffix))
                    {
                        //Live data completion group No.
                        arrSymbolSubDetail[0] = tmpGroupId + arrSymbolSubDetail[0];
                    }

                    OptionHedgeCashInstance oCashInstance = new OptionHedgeCashInstance();
                    oCashInstance.HedgeType = hedgeType;
                    oCashInstance.CashDeltaType = cashDeltaType;
                    CopyCashDelta(oCashInstance, arrSymbolSubDetail);
                    // Rows that CopyCashDelta could not give a symbol are left out of both
                    // outputs.
                    if (oCashInstance.Symbol != null && oCashInstance.Symbol.Length > 0)
                    {
                        hedgeCashDeltaList.Add(oCashInstance);
                        cashDeltaPerGroup.Add(oCashInstance);
                    }
                }

                if (hedgeType.ToInt(-1) == 1 && !tmpGroupId.IsNullOrEmptyOrWhiteSpace())
                {
                    // TrimEnd removes the trailing suffix to leave the bare group name. If a later
                    // group part has the same group name, its rows are appended to the existing
                    // list.
                    tmpGroupId = tmpGroupId.TrimEnd(OptionHedgeUtils.GroupSuffix);
                    if (!hedgedCashDeltaDic.ContainsKey(tmpGroupId))
                    {
                        hedgedCashDeltaDic.Add(tmpGroupId, cashDeltaPerGroup);
                    }
                    else
                    {
                        hedgedCashDeltaDic[tmpGroupId].AddRange(cashDeltaPerGroup);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the entries after the first GroupSuffix in source, split on TableDelim, or a
        /// one-element array when there is no TableDelim. Returns null for blank text or text
        /// without GroupSuffix. Example: G1, suffix, A, TableDelim, B gives A and B; a suffix as
        /// the last character gives a single empty string.
        /// </summary>
        private string[] ParseAllHedgeData(string source)
        {
            string[] arrHedgedCashDeltaData = null;
            if (!source.IsNullOrEmptyOrWhiteSpace())
            {
                if (source.Contains(OptionHedgeUtils.GroupSuffix))
                {
                    string tmpCashDeltaData = source.Substring(source.IndexOf(OptionHedgeUtils.GroupSuffix) + 1);
                    if (tmpCashDeltaData != null)
                    {
                        if (tmpCashDeltaData.Contains(OptionHedgeUtils.TableDelim))
                        {
                            arrHedgedCashDeltaData = tmpCashDeltaData.Split(OptionHedgeUtils.TableDelim);
                        }
                        else
                        {
                            arrHedgedCashDeltaData = new string[] { tmpCashDeltaData };
                        }
                    }
                }
            }
            return arrHedgedCashDeltaData;
        }

        /// <summary>
        /// Maps each group name to its entries. Text with GroupDelim is split into several groups;
        /// text without it is treated as one group. The group name is the text before the first
        /// GroupSuffix, and blank input returns an empty map.
        /// </summary>
        private Dictionary<string, string[]> ParseGroupData(string strCashDelta)
        {
            Dictionary<string, string[]> htCashDelta = new Dictionary<string, string[]>();
            if (strCashDelta.IsNullOrEmptyOrWhiteSpace())
            {
                return htCashDelta;
            }
            if (strCashDelta.Contains(OptionHedgeUtils.GroupDelim))
            {
                string[] arrCashDeltaData = strCashDelta.Split(OptionHedgeUtils.GroupDelim);
                if (arrCashDeltaData != null)
                {
                    foreach (var item in arrCashDeltaData)
                    {
                        // A part with no GroupSuffix makes IndexOf return -1, and Substring then
                        // throws ArgumentOutOfRangeException. A repeated group name makes Add
                        // throw ArgumentException. Both exceptions pass through InitCashDelta and
                        // are caught in InstanceUpdate.
                        string groupId = item.Substring(0, item.IndexOf(OptionHedgeUtils.GroupSuffix));
                        // A part that starts with GroupSuffix gives an empty group name and is
                        // skipped.
                        if (!groupId.IsNullOrEmptyOrWhiteSpace())
                        {
                            htCashDelta.Add(groupId, this.ParseAllHedgeData(item));
                        }
                    }
                }
            }
            else
            {
                string groupId = strCashDelta.Substring(0, strCashDelta.IndexOf(OptionHedgeUtils.GroupSuffix));
                if (!groupId.IsNullOrEmptyOrWhiteSpace())
                {
                    htCashDelta.Add(groupId, this.ParseAllHedgeData(strCashDelta));
                }
            }
            return htCashDelta;
        }
        #endregion
    }
}
