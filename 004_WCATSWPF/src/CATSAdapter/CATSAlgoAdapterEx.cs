/*
 * Exposes general algorithm instances through a singleton wrapper around CATSAdapterBase.
 * SubInstance subscribes every algorithm that AlgoHelper reports as both visible and enabled, and
 * the static Do* methods forward start, stop, update, pause and resume to the base adapter.
 * InstanceUpdate copies incoming instance parameters into the view model, translating standard
 * names to each algorithm's own parameter names, normalizing time strings and formatting the limit
 * price. The output-parameter collection is built and filled on the application dispatcher, with
 * WPF collection synchronization bound to a lock that GetParamCollectionSyncLock shares with other
 * writers. StartParams adds the source file name so that InstanceUpdate can read it back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Threading;
using CATSBizManager_CSharp;
using WCATSWPF.Helper;
using WCATSWPF.DataModel.Strategy;
using WCATSWPF.Const;
using Window = System.Windows.Window;
using WCATSWPF.DataModel;
using WCATSWPF.ViewModel.Strategy.Algo;

namespace WCATSWPF.CATSAdapter
{
    // 实例化类,用来绑定，跨线程更新
    public class CATSAlgoAdapterEx
    {
        private static CATSAlgoAdapterEx _instance = null;
        private CATSAdapterBase<AlgoInstanceViewModel> _Adapter = null;

        /// <summary>
        /// Uses the static _mutext declared at the end of the class. Its initializer runs before
        /// any static member is first used, so the lock exists here.
        /// </summary>
        public static CATSAlgoAdapterEx GetInstance()
        {
            lock (_mutext)
            {
                if (_instance == null)
                {
                    _instance = new CATSAlgoAdapterEx();
                }

                return _instance;
            }
        }

        /// <summary>
        /// WPF binding locks on this object when reading synchronized collections. Code that
        /// modifies those collections off the UI thread should lock the object returned by
        /// GetParamCollectionSyncLock.
        /// </summary>
        private object _ParamCollectionSynchronizationLock = new object();
        private CATSAlgoAdapterEx()
        {
            _Adapter = new CATSAdapterBase<AlgoInstanceViewModel>(null, InstanceUpdate, StartParams, null, null);
        }

        /// <summary>
        /// 订阅算法
        /// </summary>
        public static void SubInstance()
        {
           
            // The algorithm list is snapshotted with ToList, and each algorithm passing both
            // checks gets one SubInstance call.
            AlgoHelper.GetInstance().MapAlgoInfo.Values.ToList().Where(x=> AlgoHelper.GetInstance().IsAlgoVisible(x.sAlgoId) && AlgoHelper.GetInstance().IsAlgoEnabled(x.sAlgoId)).ToList().ForEach(algoInfo =>
                {
                   GetInstance()._Adapter.SubInstance(algoInfo.sAlgoId);
                });
        }

        /// <summary>
        /// Normalizes a time string. "930" pads to "0930" and becomes "09:30". "93000" pads to
        /// "093000" and becomes "09:30:00". An 8-character "09:30:00" is re-parsed as is. Longer
        /// strings, or values outside HH 00–23 and mm/ss 00–59, come back unchanged.
        /// </summary>
        private string FormatIntegerTime(string time)
        {
            if (string.IsNullOrEmpty(time))
            {
                return string.Empty;
            }
            
            try
            {
                // Lengths are tested from shortest up, so a 5- or 6-digit value always takes the
                // HHmmss branch.
                if (time.Length <= 4)
                {
                    var parsedTime = DateTime.ParseExact(time.PadLeft(4,'0'), "HHmm", CultureInfo.InvariantCulture);
                    return parsedTime.ToString("HH:mm");
                }
                if (time.Length <= 6)
                {
                    var parsedTime = DateTime.ParseExact(time.PadLeft(6,'0'), "HHmmss", CultureInfo.InvariantCulture);
                    return parsedTime.ToString("HH:mm:ss");
                }
                if (time.Length <= 8)
                {
                    var parsedTime = DateTime.ParseExact(time, "HH:mm:ss", CultureInfo.InvariantCulture);
                    return parsedTime.ToString("HH:mm:ss");
                }
            }
            catch (FormatException)
            {
                // 时间格式错误时返回原始字符串
            }
            
            return time;
        }

        private void EnableParamCollectionSynchronization(IEnumerable collection)
        {
            if (collection == null)
                return;
            
            // When called off the dispatcher thread, the registration is marshalled synchronously
            // to the application dispatcher. Calls already on it register directly.
            if (Dispatcher.CurrentDispatcher != System.Windows.Application.Current.Dispatcher)
            {
                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                {
                   BindingOperations.EnableCollectionSynchronization(collection, _ParamCollectionSynchronizationLock);
                });
            }
            else
            {
                BindingOperations.EnableCollectionSynchronization(collection, _ParamCollectionSynchronizationLock);
            }
        }

        public object GetParamCollectionSyncLock()
        {
            return _ParamCollectionSynchronizationLock;
        }
        
        /// <summary>
        /// 实例初始化。
        /// 收到事件后，修改对象的属性，从数据模型转换为视模型
        /// </summary>
        /// <param name="vm">The vm.</param>
        /// <param name="info">The information.</param>
        private void InstanceUpdate(AlgoInstanceViewModel vm, AlgoInstanceInfoEx info)
        {
            if (vm == null || info == null)
            {
                return;
            }

            string currentAlgoId = info.algoId;

            // 字典表后台运算较大，优化，
            Dictionary<string, string> dicInstanceParam = null;
            //这个地方有可能在运行的时候发生异常
            try
            {
                // The parameters are copied first so later lookups work on a stable snapshot. If
                // the source changes during the copy, the warning is logged and the whole update
                // is skipped, because dicInstanceParam stays null.
                if (info.m_Params != null && info.m_Params.Count > 0)
                {
                    dicInstanceParam = new Dictionary<string, string>(info.m_Params);
                }
            }
            catch (System.InvalidOperationException)
            {
                WHelper.AppendEventLog(LogLevel.Warn, "CACH.InstanceUpdate: collection changed。InstanceID:{0}", info.algoInstId);
            }
            catch (Exception ex)
            {
                WHelper.AppendEventLog(LogLevel.Error, "CACH.InstanceUpdate Exception:{0}", ex.Message);
            }

            if (dicInstanceParam != null && dicInstanceParam.Count > 0)
            {
                // Standard names are translated per algorithm, so every lookup below uses whatever
                // key this algorithm defines for account, side, quantity and similar fields.
                // "stockAcct" is looked up directly, without translation.
                string sAccountName = AlgoHelper.GetInstance().StdNameToParamName(currentAlgoId, "acct");
                string sAccountType = AlgoHelper.GetInstance().StdNameToParamName(currentAlgoId, "acctType");
                string sTradeSide = AlgoHelper.GetInstance().StdNameToParamName(currentAlgoId, "tradeSide");
                string sTargetQtyName = AlgoHelper.GetInstance().StdNameToParamName(currentAlgoId, "targetQty");
                string sTargetAmtName = AlgoHelper.GetInstance().StdNameToParamName(currentAlgoId, "targetAmt");
                string sSymbol = AlgoHelper.GetInstance().StdNameToParamName(currentAlgoId, "symbol");
                string sHedgeFlag = AlgoHelper.GetInstance().StdNameToParamName(currentAlgoId, "hedgeFlag");
                string sExtAcct = AlgoHelper.GetInstance().StdNameToParamName(currentAlgoId, "extAcct");

                if (dicInstanceParam.ContainsKey(sAccountName))
                {
                    vm.Account = dicInstanceParam[sAccountName];
                }

                if (dicInstanceParam.ContainsKey("stockAcct"))
                {
                    vm.StockAcct = dicInstanceParam["stockAcct"];
                }

                if (dicInstanceParam.ContainsKey(sAccountType))
                {
                    vm.AccountType = dicInstanceParam[sAccountType];
                }
                if (dicInstanceParam.ContainsKey(sTradeSide))
                {
                    vm.TradeSide = dicInstanceParam[sTradeSide];
                }
                if (dicInstanceParam.ContainsKey(sTargetQtyName))
                {
                    vm.TargetQty = dicInstanceParam[sTargetQtyName].ToLong();
                }
                if (dicInstanceParam.ContainsKey(sTargetAmtName))
                {
                    vm.TargetAmt = dicInstanceParam[sTargetAmtName].ToDouble();
                }
                if (dicInstanceParam.ContainsKey(sSymbol))
                {
                    vm.SymbolFull = dicInstanceParam[sSymbol];
                }
                if (dicInstanceParam.ContainsKey(sHedgeFlag))
                {
                    vm.HedgeFlag = dicInstanceParam[sHedgeFlag];
                }
                if (dicInstanceParam.ContainsKey(AlgoInstanceViewModel._SourceFileNameParamKey))
                {
                    vm.SourceFileName = dicInstanceParam[AlgoInstanceViewModel._SourceFileNameParamKey];
                }
                if (dicInstanceParam.ContainsKey(sExtAcct))
                {
                    vm.ExtAcct = dicInstanceParam[sExtAcct];
                }

                // Only keys already present in CalRemainQtyParamDic are refreshed, and no new keys
                // are added from the instance.
                foreach (var kvp in vm.CalRemainQtyParamDic)
                {
                    if (dicInstanceParam.ContainsKey(kvp.Key))
                    {
                        vm.CalRemainQtyParamDic[kvp.Key] = dicInstanceParam[kvp.Key];
                    }
                }

                // Loads this algorithm's input-parameter definitions into AlgoParam, so the loop
                // below fills the right set.
                vm.AlgoParam.SelectAlgoByID(currentAlgoId, false);
                if (vm.AlgoParam.InputParam != null)
                {
                    foreach (BaseAlgoParam param in vm.AlgoParam.InputParam)
                    {
                        if (dicInstanceParam.ContainsKey(param.ParamName))
                        {
                            param.StringValue = dicInstanceParam[param.ParamName];
                        }
                        
                        // Names are compared case-insensitively. The numeric names "6205" and
                        // "6206" are treated as start and end time alongside the named forms.
                        if (string.Compare(param.ParamName, "startTime", true) == 0 || 
                            string.Compare(param.ParamName, "beginTime", true) == 0 || 
                            string.Compare(param.ParamName, "6205", true) == 0 )
                        {
                            vm.AlgoStartTime = FormatIntegerTime(param.StringValue);
                        }
                        else if (string.Compare(param.ParamName, "endTime", true) == 0 || string.Compare(param.ParamName, "6206", true) == 0)
                        {
                            vm.AlgoEndTime = FormatIntegerTime(param.StringValue);
                        }
                        else if (string.Compare(param.ParamName, "cfw_esop_id", true) == 0)
                        {
                            vm.CfwEsopId = param.StringValue;
                        }
                        else if(String.Compare(param.ParamName, "limitPrice", true) == 0)
                        {
                            // The limit price is shown with at least 3 decimals. For example, a
                            // symbol precision of 2 gives "f3", turning "10.5" into "10.500", and
                            // a precision of 4 gives "f4".
                            var sPricePrecisionFormat = $"f{Math.Max(WHelper.GetPricePrecision(vm.SymbolFull), 3)}";
                            vm.LimitPrice = param.StringValue.ToDouble().ToString(sPricePrecisionFormat);
                        }
                    }
                }

                // Queued asynchronously on the UI dispatcher, so this part runs after
                // InstanceUpdate returns. It uses the captured snapshot, which is not reassigned
                // afterwards.
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                {
                    // The output collection is created once per view model, on the first update,
                    // and its synchronization is enabled before it is assigned. Later updates only
                    // refresh values.
                    if(vm.AlgoOutputParam == null)
                    {
                        var param = new ObservableCollection<BaseAlgoParam>(AlgoHelper.GetInstance().LoadBaseParam(currentAlgoId, true));
                        EnableParamCollectionSynchronization(param);
                        vm.AlgoOutputParam = param;
                    }
                    foreach (var param in vm.AlgoOutputParam)
                    {
                        if (dicInstanceParam.ContainsKey(param.ParamName))
                        {
                            param.StringValue = dicInstanceParam[param.ParamName];
                        }
                    }
                }));
            }
        }


        private Dictionary<string, string> StartParams(AlgoInstanceViewModel vm)
        { 
            // The source file name is added under the same key that InstanceUpdate reads, so it
            // survives a round trip through the instance parameters.
            var paramDic = AlgoHelper.GetInstance().GenAlgoStartParams(vm);
            paramDic[AlgoInstanceViewModel._SourceFileNameParamKey] = vm.SourceFileName;
            return paramDic;
        }

        /// <summary>
        /// 停止账户算法
        /// </summary>
        /// <param name="vm">算法调用ViewModel</param>
        /// <param name="callback">异步调用回调客户端判断函数</param>
        public static void DoStop(AlgoInstanceViewModel vm, System.Action<bool,string> callback = null)
        {
            // Unlike DoResume and DoPause, this wrapper returns nothing, so callers learn the
            // outcome only through the callback.
            GetInstance()._Adapter.DoStopInstance(vm, callback);
        }

        /// <summary>
        /// 启动账户算法（手工提供合法参数）
        /// </summary>
        /// <param name="vm">算法调用ViewModel</param>
        /// <param name="callback">异步调用回调客户端判断函数</param>
        public static void DoStart(AlgoInstanceViewModel vm, System.Action<bool,string> callback = null)
        {
            GetInstance()._Adapter.DoStartInstance(vm, callback);
        }

        /// <summary>
        /// 更新交易客户端的运行参数
        /// </summary>
        /// <param name="vm">算法调用ViewModel</param>
        /// <param name="param">参数</param>
        public static void DoUpdate(AlgoInstanceViewModel vm, Dictionary<string, string> param, System.Action<bool,string> callback = null)
        {
            // Forwards only the supplied dictionary, not the parameters that StartParams builds.
            GetInstance()._Adapter.DoUpdateInstance(vm, param, callback);
        }

        /// <summary>
        /// 恢复单个交易客户端
        /// </summary>
        /// <param name="vm"></param>
        public static bool DoResume(AlgoInstanceViewModel vm, System.Action<bool,string> callback = null)
        {
            return GetInstance()._Adapter.DoResumeInstance(vm,callback);
        }

        /// <summary>
        /// 暂停单个交易客户端
        /// </summary>
        /// <param name="vm"></param>
        public static bool DoPause(AlgoInstanceViewModel vm, System.Action<bool,string> callback = null)
        {
            return GetInstance()._Adapter.DoPauseInstance(vm,callback);
        }

        /// <summary>
        /// Static lock used by GetInstance for the lazy singleton creation.
        /// </summary>
        private static readonly Object _mutext = new object();
    }
}
