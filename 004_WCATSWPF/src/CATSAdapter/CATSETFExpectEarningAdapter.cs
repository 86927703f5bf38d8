/*
 * Keeps one ETFExpectEarningItemViewModel per ETF symbol, stored in a dictionary for lookup and in
 * an ObservableCollection for binding, both guarded by _mutex. Init rebuilds both from ETF info.
 * SubETFExpectEaring and SubETFCashDelta register push handlers with the FlatBuffers manager and,
 * once a registration succeeds, send a request so pushes start arriving. Each push finds or
 * creates its row under the lock, then queues the property update on the WPF dispatcher at
 * DataBind priority. DIOPV pushes set expected discount and premium earnings, cash-delta pushes
 * set DynamicCashDiff, and both recompute the adjusted "Ex" values under CalCashDiffLock.
 */
using CATSBizManager_CSharp;
using protocol;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Other;
using WCATSWPF.ViewModel.Strategy.ETF;

namespace WCATSWPF.CATSAdapter
{
    public class CATSETFExpectEarningAdapter
    {
        static readonly object _mutex = new object();//多线程互斥
        /// <summary>
        /// Keyed by the ETF symbol. It holds the same view model objects as _earnings, so a lookup
        /// and a grid row point at one instance.
        /// </summary>
        static readonly Dictionary<string, ETFExpectEarningItemViewModel> _earningMap = new Dictionary<string, ETFExpectEarningItemViewModel>();
        /// <summary>
        /// The collection handed out by GetETFExpectEarnings. Rows are added by Init and by the
        /// push handlers, all under _mutex.
        /// </summary>
        static ObservableCollection<ETFExpectEarningItemViewModel> _earnings = new ObservableCollection<ETFExpectEarningItemViewModel>();
        /// <summary>
        /// Serializes the Ex recomputation between the two UpdateModelProperties overloads, so a
        /// DIOPV update and a cash-delta update never interleave on the same values.
        /// </summary>
        private static object CalCashDiffLock = new object();

        /// <summary>
        /// 返回全部ETF平台费盈亏
        /// 使用CollectionViewSource.GetDefaultView(etfview) as ListCollectionView
        /// 异步渲染DataGrid
        /// </summary>
        /// <returns></returns>
        public static IEnumerable<ETFExpectEarningItemViewModel> GetETFExpectEarnings()
        {
            lock (_mutex)
            {
                // The lock covers only the return of the reference. Callers receive the live
                // collection and enumerate it without _mutex.
                return _earnings;
            }
        }

        /// <summary>
        /// 以ETF代码返回行情
        /// </summary>
        /// <param name="symbol"></param>
        /// <returns></returns>
        public static ETFExpectEarningItemViewModel GetETFExpectEarningsBySymbol(string symbol)
        {
            // Returns null for a blank symbol and for a symbol that has no row.
            if (symbol.IsNullOrEmptyOrWhiteSpace())
                return null;

            lock (_mutex)
            {
                if (_earningMap.TryGetValue(symbol, out ETFExpectEarningItemViewModel model))
                    return model;
            }

            return null;
        }

        /// <summary>
        /// 批量初始化
        /// 只负责框架 不对推送计算赋值负责
        /// 收到推送进来可以更新也可以插入 都要支持
        /// </summary>
        /// <param name="etfInfos"></param>
        public static void Init(IEnumerable<ETFInfo> etfInfos)
        {
            // Null or empty input returns before clearing, so the existing rows survive.
            if (etfInfos == null || !etfInfos.Any())
                return;

            lock (_mutex)
            {
                // Clearing drops the old view model objects. References fetched earlier by symbol
                // stop receiving updates, because pushes now resolve to the new rows.
                _earnings.Clear();
                _earningMap.Clear();

                foreach (var etfInfo in etfInfos)
                {
                    // A duplicate fund id is skipped, so the first occurrence wins and the rows
                    // follow the input order.
                    if (!_earningMap.ContainsKey(etfInfo.m_sFundId_ss))
                    {
                        var item = new ETFExpectEarningItemViewModel()
                        {
                            SymbolFull = etfInfo.m_sFundId_ss
                        };

                        _earnings.Add(item);
                        _earningMap[etfInfo.m_sFundId_ss] = item;
                    }
                }
            }
        }

        /// <summary>
        /// 一个ETF前端界面模型 订阅DIOPV推送
        /// </summary>
        /// <param name="symbol">ETF代码 带交易所后缀</param>
        public static void SubETFExpectEaring(string symbol)
        {
            if (string.IsNullOrWhiteSpace(symbol))
            {
                return;
            }

            // The first callback receives each push and the second receives the registration
            // result.
            CATSBizManager.GetInstance().GetFlatBuffersManager().SubDIOPV(symbol,
                 (ret) =>
                 {
                     OnDIOPVUpdate(ret);
                 },
                 (ret) =>
                 {
                     // Only nRetCode 0 counts as success, and only then is the follow-up request
                     // sent.
                     if (ret != null && ret.nRetCode == 0)
                     {
                         //订阅成功 发接口请求推送内容
                         Task.Run(async () =>
                         {
                             // The request runs on a thread-pool task so the registration callback
                             // does not wait. A failure only raises a local alert and is not
                             // retried.
                             var requestRet = await CATSAwaitAdapter.SubDIOPV(symbol);
                             if (requestRet.nRetCode != 0)
                             {
                                 ClientAlertManager.Singleton.AppendLocalAlert($"IOPV订阅请求失败：{requestRet.nRetCode},{requestRet.sErrorMsg}，ETF代码：{symbol}", "");
                             }
                         });
                     }
                     else
                     {
                         ClientAlertManager.Singleton.AppendLocalAlert($"IOPV订阅失败：{ret.nRetCode},{ret.sErrorMsg}，ETF代码：{symbol}", "");
                     }
                 });
        }

        private static void OnDIOPVUpdate(FB_DIOPVResult item)
        {
            ETFExpectEarningItemViewModel model = null;

            try
            {
                //callback 在行情线程中更新
                lock (_mutex)
                {
                    // A push without a symbol is dropped before any row is created.
                    if (item.EtfSymbol.IsNullOrEmptyOrWhiteSpace())
                        return;

                    // A push for a symbol missing from Init creates a new row here. Its SymbolFull
                    // is set later, in UpdateModelProperties on the dispatcher.
                    if (!_earningMap.TryGetValue(item.EtfSymbol, out model))
                    {
                        model = new ETFExpectEarningItemViewModel();

                        _earnings.Add(model);
                        _earningMap[item.EtfSymbol] = model;
                    }
                }

                //在UI线程更新
                App.Current.Dispatcher.InvokeAsync(() =>
                {
                    try
                    {
                        UpdateModelProperties(model, item);
                    }
                    catch (Exception ex)
                    {
                        HandleUpdateException(ex);
                    }
                }, System.Windows.Threading.DispatcherPriority.DataBind);
            }
            catch (Exception ex)
            {
                HandleUpdateException(ex);
            }
        }

        /// <summary>
        /// Same registration pattern as SubETFExpectEaring, for the cash-difference stream.
        /// </summary>
        public static void SubETFCashDelta(string symbol)
        {
            if (string.IsNullOrWhiteSpace(symbol))
            {
                return;
            }

            CATSBizManager.GetInstance().GetFlatBuffersManager().SubCashDelta(symbol,
                (ret) =>
                {
                    OnCashDeltaUpdate(ret);
                },
                (ret) =>
                {
                    if (ret != null && ret.nRetCode == 0)
                    {
                        //订阅成功 发接口请求推送内容
                        Task.Run(async () =>
                        {
                            var requestRet = await CATSAwaitAdapter.SubCashDelta(symbol);
                            if (requestRet.nRetCode != 0)
                            {
                                ClientAlertManager.Singleton.AppendLocalAlert($"CashDelta订阅请求失败：{requestRet.nRetCode},{requestRet.sErrorMsg}，ETF代码：{symbol}", "");
                            }
                        });
                    }
                    else
                    {
                        ClientAlertManager.Singleton.AppendLocalAlert($"CashDelta订阅失败：{ret.nRetCode}, {ret.sErrorMsg}，ETF代码：{symbol}", "");
                    }
                });
        }

        /// <summary>
        /// Mirrors OnDIOPVUpdate: it finds or creates the row under _mutex, then updates it on the
        /// dispatcher.
        /// </summary>
        private static void OnCashDeltaUpdate(FB_CashDeltaResult item)
        {
            ETFExpectEarningItemViewModel model = null;

            try
            {
                //callback 在行情线程中更新
                lock (_mutex)
                {
                    if (item.EtfSymbol.IsNullOrEmptyOrWhiteSpace())
                        return;

                    if (!_earningMap.TryGetValue(item.EtfSymbol, out model))
                    {
                        model = new ETFExpectEarningItemViewModel();

                        _earnings.Add(model);
                        _earningMap[item.EtfSymbol] = model;
                    }
                }

                //在UI线程更新
                App.Current.Dispatcher.InvokeAsync(() =>
                {
                    try
                    {
                        UpdateModelProperties(model, item);
                    }
                    catch (Exception ex)
                    {
                        HandleUpdateException(ex);
                    }
                }, System.Windows.Threading.DispatcherPriority.DataBind);
            }
            catch (Exception ex)
            {
                HandleUpdateException(ex);
            }
        }

        /// <summary>
        /// 原地更新DIOPV数据
        /// </summary>
        /// <param name="model"></param>
        /// <param name="item"></param>
        private static void UpdateModelProperties(ETFExpectEarningItemViewModel model, FB_DIOPVResult item)
        {
            model.SymbolFull = item.EtfSymbol;
            model.ExpectBelowProfit = new UIPrice(item.DiscountEE, 0d);
            model.ExpectOverProfit = new UIPrice(item.PremiumEE, 0d);

            // A value of 0 is treated as no data and shown as NaN.
            model.IOPV = item.IOPV == 0 ? double.NaN : item.IOPV;
            model.DIOPV = item.DIOPV == 0 ? double.NaN : item.DIOPV;
            model.BuyDIOPV = item.Bid1DIOPV == 0 ? double.NaN : item.Bid1DIOPV;
            model.SellDIOPV = item.Ask1DIOPV == 0 ? double.NaN : item.Ask1DIOPV;

            // Example: DiscountEE 100, PremiumEE 80 and DynamicCashDiff 5 give ExpectBelowProfitEx
            // 105 and ExpectOverProfitEx 75. When the cash difference is NaN or infinite, both Ex
            // values equal the raw figures.
            lock (CalCashDiffLock)
            {
                if (!Helpers.IsNaNOrInfinityDouble(model.DynamicCashDiff))
                {
                    if (!Helpers.IsNaNOrInfinityDouble(item.DiscountEE))
                        model.ExpectBelowProfitEx = new UIPrice(item.DiscountEE + model.DynamicCashDiff, 0d);
                    else
                        model.ExpectBelowProfitEx = new UIPrice(item.DiscountEE, 0d);

                    if (!Helpers.IsNaNOrInfinityDouble(item.PremiumEE))
                        model.ExpectOverProfitEx = new UIPrice(item.PremiumEE - model.DynamicCashDiff, 0d);
                    else
                        model.ExpectOverProfitEx = new UIPrice(item.PremiumEE, 0d);
                }
                else//若DynamicCashDiff无效，保持原值
                {
                    model.ExpectBelowProfitEx = new UIPrice(item.DiscountEE, 0d);
                    model.ExpectOverProfitEx = new UIPrice(item.PremiumEE, 0d);
                }
            }
        }

        /// <summary>
        /// 原地更新CashDelta数据
        /// 以下代码有极端情况，cashDelta已更新，但再次订阅dIOPV前，showGetter计算值不为0
        /// 若已更新过dIOPV，暂不考虑此问题
        /// </summary>
        /// <param name="model"></param>
        /// <param name="item"></param>
        private static void UpdateModelProperties(ETFExpectEarningItemViewModel model, FB_CashDeltaResult item)
        {
            model.SymbolFull = item.EtfSymbol;
            // A CashDelta of 0 becomes NaN. The block below then does nothing, so the Ex values
            // keep whatever they held, possibly including an earlier cash difference.
            model.DynamicCashDiff = item.CashDelta == 0 ? double.NaN : item.CashDelta;

            lock (CalCashDiffLock)
            {
                if (!Helpers.IsNaNOrInfinityDouble(model.DynamicCashDiff))
                {
                    // The base value comes from the last DIOPV update. If that value is missing or
                    // not finite, the Ex value copies it, or becomes NaN when there is no base
                    // UIPrice.
                    if (model.ExpectBelowProfit != null && !Helpers.IsNaNOrInfinityDouble(model.ExpectBelowProfit.Value))
                        model.ExpectBelowProfitEx = new UIPrice(model.ExpectBelowProfit.Value + model.DynamicCashDiff, 0d);
                    else
                        model.ExpectBelowProfitEx = model.ExpectBelowProfit != null ? new UIPrice(model.ExpectBelowProfit.Value, 0d) : new UIPrice(double.NaN);

                    if (model.ExpectOverProfit != null && !Helpers.IsNaNOrInfinityDouble(model.ExpectOverProfit.Value))
                        model.ExpectOverProfitEx = new UIPrice(model.ExpectOverProfit.Value - model.DynamicCashDiff, 0d);
                    else
                        model.ExpectOverProfitEx = model.ExpectOverProfit != null ? new UIPrice(model.ExpectOverProfit.Value, 0d) : new UIPrice(double.NaN);
                }
            }
        }

        /// <summary>
        /// Both the DIOPV and cash-delta paths log through here with the same message text.
        /// </summary>
        private static void HandleUpdateException(Exception ex)
        {
            WHelper.AppendEventLog
                (LogLevel.Error, LogShowType.ConsoleEvent, "", "remind",
                "OnDIOPVUpdate exception,information:{0},\n{1}",
                ex.Message, ex.StackTrace);
        }

        /// <summary>
        /// A null failure or a blank symbol is ignored. Otherwise a local alert is raised and
        /// nothing else changes.
        /// </summary>
        public static void BizSubETFFailedCallback(ETFSubFailInfo failInfo)
        {
            if (failInfo == null || failInfo.symbol.IsNullOrEmptyOrWhiteSpace())
                return;

            ClientAlertManager.Singleton.AppendLocalAlert($"IOPV订阅失败：{failInfo.errCode},{failInfo.errMsg}，ETF代码：{failInfo.symbol}", "");
        }

        public static void UnSubETFExpectEaring(string symbol)
        {
            if (string.IsNullOrWhiteSpace(symbol))
            {
                return;
            }

            // The unsubscribe result is ignored, and the symbol's row stays in both the map and
            // the collection.
            CATSBizManager.GetInstance().GetFlatBuffersManager().UnsubDIOPV(symbol,
              (ret) =>
              {
              });
        }

        public static void UnSubETFCashDelta(string symbol)
        {
            if (string.IsNullOrWhiteSpace(symbol))
            {
                return;
            }

            // Same as UnSubETFExpectEaring, for the cash-difference stream: the result is ignored
            // and the row is kept.
            CATSBizManager.GetInstance().GetFlatBuffersManager().UnsubCashDelta(symbol,
              (ret) =>
              {
              });
        }
    }
}
