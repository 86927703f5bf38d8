/*
 * Keeps the client's commodity list in step with the server. The public entry points queue work on
 * the WPF dispatcher, set a request flag and call one of two handlers. A full or partial reload
 * waits a random delay, retries the server load, rebuilds the commodity index and raises the
 * update event; if every retry fails, the app closes. A loading-mode change requests only the
 * parameter strings that are not yet in the static loaded list. After each pass, the handler calls
 * HandleCommodityUpdate again to pick up flags set while it was busy. The parameter strings come
 * from the default configuration for the account types, merged with the customer configuration.
 */
using CATSBizManager_CSharp;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace WCATSWPF.ViewModel
{
    class CommodityUpdateMng
    {
        /// <summary>
        /// While true, HandleCommodityUpdate returns at once but leaves the request flags set, so
        /// the follow-up call made after the running pass picks them up.
        /// </summary>
        private bool IsHanding { get; set; } = false; // 是否正在处理中，避免重入问题
        /// <summary>
        /// Set by HandleCommodityLoadingModeChange and cleared by the first handler branch that
        /// takes it.
        /// </summary>
        private bool LoadingModeChangeFlag { get; set; } = false; // 批量与实时模式切换标记
        /// <summary>
        /// Set by HandleCommodityReload. HandleCommodityUpdate checks it before
        /// LoadingModeChangeFlag, so when both are set the full reload runs first and the mode
        /// change waits for the follow-up call.
        /// </summary>
        private bool CommodityReloadFlag { get; set; } = false; // 全量 or 增量
        /// <summary>
        /// Set by both partial entry points just before they call HandlePartialCommodityUpdate.
        /// </summary>
        private bool PartialReloadFlag { get; set; } = false; // 部分加载走重载分支

        /// <summary>
        /// Guards _InitedCommodityParams, which is static and so shared by every instance.
        /// </summary>
        private static object _CommodityParamsMutex = new object();
        /// <summary>
        /// Grows only by appending, so duplicates can occur; the Except in QueryCommoditysIfNeed
        /// treats it as a set, so duplicates do not change which params count as new.
        /// </summary>
        private static List<string> _InitedCommodityParams = new List<string> { }; // 已经加载的合约类型和交易所

        public CommodityUpdateMng()
        {
        }

        /// <summary>
        /// Returns before anything happens. The flag write and the handler run later on the UI
        /// thread, where the flags and IsHanding are read.
        /// </summary>
        public void HandleCommodityLoadingModeChange()
        {
            App.Current.Dispatcher.BeginInvoke(() =>
            {
                LoadingModeChangeFlag = true; // 更新标记，使得后续在 HandleCommodityUpdate 中检查
                HandleCommodityUpdate();
            });
        }

        public void HandleCommodityReload()
        {
            // Same queuing as the mode-change entry, but this request is handled by the
            // full-reload branch.
            App.Current.Dispatcher.BeginInvoke(() =>
            {
                CommodityReloadFlag = true; // 更新标记，使得后续在 HandleCommodityUpdate 中检查
                HandleCommodityUpdate();
            });
        }

        // 按交易所处理合约加载
        public void HandleCommodityUpdateByExchange(List<string> exchangeList)
        {
            // An empty or null exchange list yields no params. HandlePartialCommodityUpdate then
            // returns at once and PartialReloadFlag stays set.
            App.Current.Dispatcher.BeginInvoke(() =>
            {
                PartialReloadFlag = true;
                var commodityParams = GetCommodityListParamByExchange(exchangeList);
                HandlePartialCommodityUpdate(commodityParams);
            });
        }

        // 仅加载部分合约 - 入口
        public void HandlePartialCommodity(List<string> commodityParams)
        {
            // The caller passes finished request strings, which skip the default/customer merge.
            App.Current.Dispatcher.BeginInvoke(() =>
            {
                PartialReloadFlag = true; // 更新标记，使得后续在 HandlePartialCommodityUpdate 中检查
                HandlePartialCommodityUpdate(commodityParams);
            });
        }

        /// <summary>
        /// Each pass handles at most one flag, then re-enters itself on the dispatcher. Re-entry
        /// repeats until no flag is set and the final branch clears IsHanding.
        /// </summary>
        private async void HandleCommodityUpdate()
        {
            if (IsHanding)
            {
                return; // 处理正在进行中，直接返回
            }

            IsHanding = true; // 设置标记，表示正在处理中

            // Built once per pass from the current configuration. The same list is sent to the
            // server and, on success, recorded as loaded.
            var commodityParams = GetCommodityListParam();
            if (CommodityReloadFlag) // 全量加载
            {
                // Cleared before the long await, so a reload requested during the wait sets it
                // again and is run by the follow-up call.
                CommodityReloadFlag = false;

                // ReloadCommoditys waits at least 60 s before its first attempt, so IsHanding
                // stays true for minutes. Calls arriving meanwhile return early but keep their
                // flags.
                bool success = await ReloadCommoditys(3, commodityParams);
                string t_success = success ? "1" : "0";

                // Awaiting the dispatcher operation makes IsHanding clear on the UI thread before
                // the recursive call below, so that call passes the guard.
                await App.Current.Dispatcher.BeginInvoke(() =>
                {
                    IsHanding = false;

                    if (t_success == "1")
                    {
                        // Recording these params lets a later mode change skip them in
                        // QueryCommoditysIfNeed.
                        UpdateInitedCommodityParams(commodityParams);

                        // 处理可能未处理的调用：在处理过程中访问器再次被调用
                        HandleCommodityUpdate(); // 递归处理以确保最新数据，从而避免服务端数据版本不对导致的行情不返回。
                    }
                    else
                    {
                        // Running out of retries is fatal: the user is told to log in again and
                        // the application is closed.
                        MessageBoxUtils.WPFMessageBox.Show(System.ResourcesHelper.GetResource("Res_CanTReloadProductCodeListPleaseReLoginSystem"), System.ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, true, false);
                        App.DoCloseApp(true);
                        App.Current.Shutdown();
                    }
                });
            }
            else if (LoadingModeChangeFlag)
            {
                // Cleared before the query, so a mode change arriving during it is handled by the
                // follow-up call.
                LoadingModeChangeFlag = false;

                // A failed query does not stop the pass. The follow-up call still runs, and the
                // unrecorded params are requested again on the next mode change.
                await QueryCommoditysIfNeed(3, commodityParams);

                await App.Current.Dispatcher.BeginInvoke(() =>
                {
                    IsHanding = false;

                    // 处理可能未处理的调用：在处理过程中访问器再次被调用
                    HandleCommodityUpdate(); // 递归处理以确保最新数据减少用户交互。避免整列交互时候重复查询合约。
                });
            }
            else
            {
                // No flag is pending. This is where the chain of recursive calls ends.
                IsHanding = false; // 处理完成，将标记设置为false，允许下一次访问
            }
        }

        /// <summary>
        /// Does the same work as HandleCommodityUpdate, but on the supplied params instead of the
        /// full merged list. A successful reload ends with a HandleCommodityUpdate call, which
        /// handles any full-reload or mode-change flag still pending.
        /// </summary>
        private async void HandlePartialCommodityUpdate(List<string> commodityParams)
        {
            if (commodityParams == null || commodityParams.Count == 0)
            {
                return;
            }
            if (IsHanding)
            {
                IsHanding = true;
            }
            if (PartialReloadFlag) // 全量加载
            {
                PartialReloadFlag = false;

                // Only the supplied params are reloaded, with the same random delays and three
                // attempts as a full reload.
                bool success = await ReloadCommoditys(3, commodityParams);
                string t_success = success ? "1" : "0";

                await App.Current.Dispatcher.BeginInvoke(() =>
                {
                    if (t_success == "1")
                    {
                        // Records only this partial list; the full merged list is not added here.
                        UpdateInitedCommodityParams(commodityParams);

                        // 处理可能未处理的调用：在处理过程中访问器再次被调用
                        HandleCommodityUpdate(); // 递归处理以确保最新数据，从而避免服务端数据版本不对导致的行情不返回。
                    }
                    else
                    {
                        MessageBoxUtils.WPFMessageBox.Show(System.ResourcesHelper.GetResource("Res_CanTReloadProductCodeListPleaseReLoginSystem"), System.ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, true, false);
                        App.DoCloseApp(true);
                        App.Current.Shutdown();
                    }
                });
            }
            else if (LoadingModeChangeFlag)
            {
                LoadingModeChangeFlag = false;

                // Only the supplied params that are not yet recorded are queried.
                await QueryCommoditysIfNeed(3, commodityParams);

                await App.Current.Dispatcher.BeginInvoke(() =>
                {
                    IsHanding = false;

                    // 处理可能未处理的调用：在处理过程中访问器再次被调用
                    HandleCommodityUpdate(); // 递归处理以确保最新数据减少用户交互。避免整列交互时候重复查询合约。
                });
            }
            else
            {
                IsHanding = false; // 处理完成，将标记设置为false，允许下一次访问
            }
        }

        /// <summary>
        /// Waits (60 + Random.Next(0, 80)) seconds, which is 60 to 139 s; for example, Next
        /// returning 25 gives 85000 ms. The post-decrement loop decides the result. Success on the
        /// first try moves the count from 3 to 2, and 2 &gt;= 0 means success. Success on the third
        /// try leaves 0, which is still success. Three failures end with the count at -1, which is
        /// failure, after one more delay. InitCommodityType runs only before the first attempt.
        /// </summary>
        private static async Task<bool> ReloadCommoditys(int nRetryCount, List<string> commodityParams)
        {
            // 连接重连的问题，需要一个Random等待，这个等待包括：
            // (60 + Random(0 ~ 80)) * 1000 毫秒
            var delay = (new System.Random().Next(0, 80) + 60) * 1000;
            Helper.WHelper.AppendEventLog(Const.LogLevel.Info, $"random delay {delay} millisec to reload partial commodity");
            await Task.Delay(delay);
            bool needInitCommodityType = true;
            Helper.WHelper.AppendEventLog(Const.LogLevel.Debug, $"commodityParam[{string.Join("|", commodityParams)}] reInit partial commodity...");
            while (nRetryCount-- > 0)
            {
                if (needInitCommodityType)
                {
                    needInitCommodityType = false;
                    await CATSAdapter.CATSAwaitAdapter.InitCommodityType();
                }
                // Last argument is false here, while the incremental query passes true; any
                // non-zero nRetCode counts as a failed attempt.
                if ((await CATSAdapter.CATSAwaitAdapter.InitCommodityNew(commodityParams, CATSBizManager_CSharp.CommoditySyncMode.MODE_FAST_SYNC, false)).nRetCode == 0)
                    break;
                else
                {
                    delay = (new System.Random().Next(0, 80) + 60) * 1000;
                    Helper.WHelper.AppendEventLog(Const.LogLevel.Info, $"random delay {delay} millisec to reload partial commodity");
                    await Task.Delay(delay);
                }
            }
            var result = nRetryCount >= 0 ? "success" : "failed";
            Helper.WHelper.AppendEventLog(Const.LogLevel.Debug, $"commodityParam[{string.Join("|", commodityParams)}] reInit partial commdoity {result}...");

            if (nRetryCount < 0)
            {
                return false;
            }

            // The index is built from every commodity the market-data manager now holds, not only
            // the reloaded ones. This runs on a worker task before subscribers are notified
            // through RaiseCommodityUpdated.
            await Task.Factory.StartNew(() =>
            {
                Helper.CommodityIndexer.GetInstance().CreateIndex(
                        CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity().ToList());
                Helper.GlobalHelper.GetInstance().RaiseCommodityUpdated();
            });

            return true;
        }

        /// <summary>
        /// Requests only new params. For example, with recorded [A,B] and params [B,C], only [C] is
        /// sent. It makes up to three attempts 100 ms apart with no initial delay. On success the
        /// whole commodityParams list is recorded, not just the new part. The index is rebuilt, but
        /// no update event is raised.
        /// </summary>
        private static async Task QueryCommoditysIfNeed(int nRetryCount, List<string> commodityParams)
        {
            Helper.WHelper.AppendEventLog(Const.LogLevel.Debug, "check for query commodity if need,params " + string.Join("|", commodityParams));
            bool shouldCreateIndex = false;
            // 判断是否需要查询
            bool hasNewCommodityParam = false;
            List<string> incrParms = new List<string>();
            // Pairs with the lock in UpdateInitedCommodityParams so the difference is taken
            // against a consistent list.
            lock (_CommodityParamsMutex)
            {
                incrParms = commodityParams.Except(_InitedCommodityParams).ToList();
                hasNewCommodityParam = incrParms.Count() > 0;
            }
            if (hasNewCommodityParam)
            {
                Helper.WHelper.AppendEventLog(Const.LogLevel.Debug, "query commodity because of params changed...");

                while (nRetryCount-- > 0)
                {
                    if ((await CATSAdapter.CATSAwaitAdapter.InitCommodityNew(incrParms, CATSBizManager_CSharp.CommoditySyncMode.MODE_FAST_SYNC, true)).nRetCode == 0)
                    {
                        shouldCreateIndex = true;
                        break;
                    }
                    await Task.Delay(100);
                }

                // The count is still >= 0 only if an attempt succeeded, as traced in
                // ReloadCommoditys. On failure nothing is recorded, so the same params count as
                // new next time.
                if (nRetryCount >= 0)
                {
                    UpdateInitedCommodityParams(commodityParams);
                }

                var result = nRetryCount >= 0 ? "success" : "failed";
                Helper.WHelper.AppendEventLog(Const.LogLevel.Debug, $"query commdoity with params({string.Join("|", incrParms)}) {result}...");
            }

            if (shouldCreateIndex)
            {
                await Task.Factory.StartNew(() =>
                {
                    Helper.CommodityIndexer.GetInstance().CreateIndex(
                        CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity().ToList());
                });
            }
        }

        /// <summary>
        /// Default entries come first. Customer entries follow with any exchanges the defaults
        /// already cover removed. Distinct then drops request strings that are exactly equal,
        /// keeping the first occurrence.
        /// </summary>
        public static List<string> GetCommodityListParam()
        {
            List<string> commodityParams = new List<string>();

            List<string> defaultParams = GetDefaultCommodityListParams();
            if (defaultParams.Count > 0)
            {
                commodityParams.AddRange(defaultParams);
            }

            List<string> customerParams = GetCustomerCommodityListParams();
            if (customerParams.Count > 0)
            {
                List<string> dedupedCustomerParams = DeduplicateCustomerParams(defaultParams, customerParams);
                commodityParams.AddRange(dedupedCustomerParams);
            }

            return commodityParams.Distinct().ToList();
        }

        /// <summary>
        /// Params are "type1,type2;x;exch1,exch2;flag" with at least 4 fields. A customer entry
        /// loses every exchange that the defaults have for all of its types with the same flag.
        /// Example: default "A;..;SH,SZ;11" and customer "A;..;SZ,HK;11" give customer
        /// "A;..;HK;11". An entry left with no exchanges is dropped entirely. Entries with fewer
        /// than 4 fields pass through unchanged.
        /// </summary>
        private static List<string> DeduplicateCustomerParams(List<string> defaultParams, List<string> customerParams)
        {
            // Key is "type_flag". The value is the union of exchanges from every default entry
            // listing that type with that flag.
            var defaultExchangesByCommodityAndFlag = new Dictionary<string, HashSet<string>>();

            foreach (var defaultParam in defaultParams)
            {
                var parts = defaultParam.Split(';');
                if (parts.Length >= 4)
                {
                    var commodityTypes = parts[0].Split(new[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);
                    var exchanges = parts[2].Split(new[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);
                    var flag = parts[3];

                    foreach (var commodityType in commodityTypes)
                    {
                        var key = $"{commodityType}_{flag}";
                        if (!defaultExchangesByCommodityAndFlag.ContainsKey(key))
                        {
                            defaultExchangesByCommodityAndFlag[key] = new HashSet<string>();
                        }

                        foreach (var exchange in exchanges)
                        {
                            defaultExchangesByCommodityAndFlag[key].Add(exchange);
                        }
                    }
                }
            }

            var result = new List<string>();

            foreach (var customerParam in customerParams)
            {
                var parts = customerParam.Split(';');
                if (parts.Length < 4)
                {
                    result.Add(customerParam);
                    continue;
                }

                var commodityTypes = parts[0].Split(new[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);
                var exchanges = parts[2].Split(new[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);
                var flag = parts[3];

                // The Length check matters because All over no types is true, which would strip
                // every exchange. An example of the all-types rule: default "A;..;SH;11" with
                // customer "A,B;..;SH;11" keeps SH, because B_11 has no default exchanges.
                var filteredExchanges = new List<string>(exchanges);

                // An exchange is removed only when the defaults cover it for every type of the
                // entry.
                filteredExchanges.RemoveAll(ex => commodityTypes.Length > 0 && commodityTypes.All(commodityType =>
                    defaultExchangesByCommodityAndFlag.TryGetValue($"{commodityType}_{flag}", out var defaultExchanges) && defaultExchanges.Contains(ex)));

                // An entry with every exchange removed is dropped.
                if (filteredExchanges.Count > 0)
                {
                    // The string is rebuilt from the first four fields only, so any later fields
                    // are dropped. The type list and second field keep their original text, and
                    // the kept exchanges keep their order.
                    var filteredParam = $"{parts[0]};{parts[1]};{string.Join(",", filteredExchanges)};{parts[3]}";
                    result.Add(filteredParam);
                }
            }

            return result;
        }

        public static List<string> GetDefaultCommodityListParams()
        {
            return DefaultCommodityListParamsFilter().Select(x => x.ToReqString()).ToList();
        }

        /// <summary>
        /// Order of the result: DEFAULT0 entries, then DEFAULTA entries, then entries matching each
        /// distinct sub-account type. The account pass skips entries that CommodityParamEqual finds
        /// already present.
        /// </summary>
        private static List<CommodityParam> DefaultCommodityListParamsFilter()
        {
            List<CommodityParam> commdityListParams = new List<CommodityParam>();
            // 加载默认配置
            var commodityParams = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodityParams();
            List<string> acctTypes = CATSBizManager.GetInstance().GetCatsAcctManager().GetSubAcctList().Select(x => x.acctType).Distinct().ToList();
            // 加载集合 DEFAULT0 合约
            List<CommodityParam> dEFAULT0 = commodityParams.Where(x => x.acctTypes.Contains("DEFAULT0")).ToList();
            if (dEFAULT0.Count() > 0)
                commdityListParams.AddRange(dEFAULT0);
            // 加载集合 DEFAULTA 合约
            List<CommodityParam> dEFAULTA = commodityParams.Where(x => x.acctTypes.Contains("DEFAULTA")).ToList();
            if (dEFAULTA.Count() > 0)
                commdityListParams.AddRange(dEFAULTA);
            // 加载账户对应合约
            acctTypes.ForEach(x =>
            {
                commodityParams.ForEach(y =>
                {
                    if (y.acctTypes.Contains(x))
                    {
                        if (!commdityListParams.Exists(t => CommodityParam.CommodityParamEqual(t, y)))
                            commdityListParams.Add(y);
                    }
                });
            });
            // Applies only when some account is CSICR. In that case DEFAULT0 entries are removed
            // unless a stock account exists, and DEFAULTA entries unless a future account exists.
            if (acctTypes.Any(CATSBizBase.IsCSICRAcct)) // 解决信用户下普通账户，引入 DEFAULT0 后信用账户数据无法卷入，导致行情不更新
            {
                if (!acctTypes.Any(CATSBizBase.IsStockAcct) && dEFAULT0.Count > 0)
                {
                    commdityListParams.RemoveAll(dEFAULT0.Contains);
                }

                if (!acctTypes.Any(CATSBizBase.IsFutureAcct) && dEFAULTA.Count > 0)
                {
                    commdityListParams.RemoveAll(dEFAULTA.Contains);
                }
            }
            // Entries with a blank commodity type are removed last, after any adding and removing
            // above.
            commdityListParams.RemoveAll(x => x.commodityType.IsNullOrEmptyOrWhiteSpace());
            return commdityListParams;
        }

        public static List<string> GetCustomerCommodityListParams()
        {
            return CustomerCommodityListParamsFilter().Select(x => x.ToReqString()).ToList();
        }

        /// <summary>
        /// Keeps the first of any customer entries that CommodityParamEqual treats as equal.
        /// Blank-type entries are removed.
        /// </summary>
        private static List<CommodityParam> CustomerCommodityListParamsFilter()
        {
            List<CommodityParam> commdityListParams = new List<CommodityParam>();

            // 加载客户定制配置
            List<CommodityParam> commodityCustomerParams = BasicSettingViewModel.GetCommodityCustomerParams();
            if (commodityCustomerParams.Count > 0)
            {
                foreach (var customerParam in commodityCustomerParams)
                {
                    if (!commdityListParams.Exists(x => CommodityParam.CommodityParamEqual(x, customerParam)))
                    {
                        commdityListParams.Add(customerParam);
                    }
                }
            }

            commdityListParams.RemoveAll(x => x.commodityType.IsNullOrEmptyOrWhiteSpace());
            return commdityListParams;
        }

        /// <summary>
        /// Builds one "11"-flag request per requested exchange, in input order. For example, with
        /// exchanges [SH] and flag-11 entries "A,B" on "SH,SZ" and "C" on "SZ", the result is one
        /// param with types "A,B", exchange SH and flag 11. Entry exchanges are trimmed before
        /// matching, but the requested names are used as given. Customer and default entries both
        /// count, with overlapping types merged by Distinct.
        /// </summary>
        public static List<string> GetCommodityListParamByExchange(List<string> exchanges)
        {
            // 按照交易所自定义加载合约类型
            if (exchanges == null || exchanges.Count == 0)
            {
                return new List<string>();
            }

            List<string> commodityParams = new List<string>();
            // 自定义的合约类型参数按照交易所归集
            List<CommodityParam> commParams = new List<CommodityParam>();

            var defaultParams = DefaultCommodityListParamsFilter();
            if (defaultParams.Count > 0)
            {
                commParams.AddRange(defaultParams);
            }

            var customerParams = CustomerCommodityListParamsFilter();
            if (customerParams.Count > 0)
            {
                commParams.AddRange(customerParams);
            }

            // 此处应该按交易所归类，加载对应的合约类型和交易所
            var filterableParams = commParams
                .Where(p => p.flag == "11" && p.exchange.Split(',').Select(e => e.Trim()).Any(e => exchanges.Contains(e)))
                .ToList();

            foreach (var exchange in exchanges)
            {
                // 归集此交易所下的所有合约类型
                var types = filterableParams
                            .Where(p => p.exchange.Split(',').Select(e => e.Trim()).Contains(exchange))
                            .SelectMany(p => p.commodityType.Split(","))
                            .Select(t => t.Trim())
                            .Where(t => !string.IsNullOrWhiteSpace(t))
                            .Distinct()
                            .ToList();

                // An exchange with no matching types produces no request.
                if (types.Any())
                {
                    var param = new CommodityParam
                    {
                        commodityType = string.Join(",", types),
                        exchange = exchange,
                        flag = "11"
                    };

                    commodityParams.Add(param.ToReqString());
                }
            }

            return commodityParams;
        }

        public static void UpdateInitedCommodityParams(List<string> commodityParams)
        {
            lock (_CommodityParamsMutex)
            {
                // Null or empty input is ignored, and the list is appended without removing
                // duplicates.
                if (commodityParams != null && commodityParams.Count > 0)
                {
                    _InitedCommodityParams.AddRange(commodityParams);
                }
            }
        }

        private static object _ReloadAllCommodityMutex = new object();
        private static bool _IsReloadAllCommodity = false;
        /// <summary>
        /// True while ReloadAllCommodity is between setting and clearing the flag.
        /// </summary>
        public static bool IsReloadAllCommodity()
        {
            lock (_ReloadAllCommodityMutex)
            {
                return _IsReloadAllCommodity;
            }
        }

        /// <summary>
        /// Requests every commodity with an empty param list and MODE_ALL. On a zero return code it
        /// rebuilds the index and raises the update event. The flag is cleared after both success
        /// and a non-zero return code.
        /// </summary>
        public static async void ReloadAllCommodity()
        {
            lock (_ReloadAllCommodityMutex)
            {
                _IsReloadAllCommodity = true;
            }
            if ((await CATSAdapter.CATSAwaitAdapter.InitCommodityNew(new List<string>(), CATSBizManager_CSharp.CommoditySyncMode.MODE_ALL, true)).nRetCode == 0)
            {
                Helper.WHelper.AppendEventLog(Const.LogLevel.Debug, $"ReloadAllCommodity commdoity success");
                await Task.Factory.StartNew(() =>
                {
                    Helper.CommodityIndexer.GetInstance().CreateIndex(
                                CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity().ToList());
                    Helper.GlobalHelper.GetInstance().RaiseCommodityUpdated();
                });
            }
            lock (_ReloadAllCommodityMutex)
            {
                _IsReloadAllCommodity = false;
            }
        }
    }
}
