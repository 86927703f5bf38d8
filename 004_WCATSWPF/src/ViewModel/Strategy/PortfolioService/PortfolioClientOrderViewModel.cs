/*
 * Loads the orders of one algo instance into a list shown through a synchronized view. The query
 * runs on a pool thread and each non-null row becomes a new PortfolioClientOrderViewModel; the
 * list update then runs on the dispatcher under a static lock. A reply is discarded when _instnId
 * has changed since the call. For current orders, the rows are shown only when their algoId equals
 * _instnId.
 */
using CATSBizManager_CSharp;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using Microsoft.Win32;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq.Expressions;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;

namespace WCATSWPF.ViewModel.Strategy.PortfolioService
{
    public class PortfolioClientOrderViewModel : ClientOrderViewModel
    {

        public SyncNeedListCollecitonView ClientOrderView { get; set; }
        private ObservableCollection<PortfolioClientOrderViewModel> _ClientOrderSource = new ObservableCollection<PortfolioClientOrderViewModel>();
        /// <summary>
        /// Id of the instance on display, set by the caller. Both the check for an outdated reply
        /// and the algoId match compare against it.
        /// </summary>
        public string _instnId { get; set; } = string.Empty;
        /// <summary>
        /// Static, so it is shared by every instance, including the row objects this class builds.
        /// </summary>
        private static readonly object _SyncClientOrderLock = new object();
        public void Clear()
        {
            _ClientOrderSource.Clear();
        }
        public PortfolioClientOrderViewModel()
        {
            ClientOrderView = SyncNeedListCollecitonView.SafeCreateView(_ClientOrderSource, _SyncClientOrderLock);
        }
        /// <summary>
        /// Returns at the first await. IsHisClientOrder only decides whether the algoId match
        /// applies, and the same query is sent either way.
        /// </summary>
        public async void LoadClientOrder(string acctType, string acct, string algoId, bool IsHisClientOrder=false)
        {
            // A blank id sends no query and leaves the list unchanged.
            if (string.IsNullOrWhiteSpace(algoId))
            {
                return;
            }
            // The instance shown when the query is sent; a reply that arrives after another
            // instance was selected is dropped.
            string instnId = _instnId;
            // Ends as the algoId of the last non-null order; with no orders it stays empty.
            string ReturnAlgoId = string.Empty;
            CRetVal<List<ClientOrderItem>> ret = new CRetVal<List<ClientOrderItem>>();
            List<PortfolioClientOrderViewModel> ClientOrders = new List<PortfolioClientOrderViewModel>();
            await Task.Run(async () =>
            {
                ret = await CATSDLIAwaitAdapter.QueryMarginClientOrder(acctType: acctType, acct: acct, algoId: algoId);
                if (ret?.nRetCode == 0)//success
                {
                    if (ret?.retVal != null)
                    {
                        foreach (var order in ret.retVal)
                        {
                            if (order != null)
                            {
                                PortfolioClientOrderViewModel js = new PortfolioClientOrderViewModel();
                                PortfolioServiceUtils.CopyClientOrder(js, order);
                                ReturnAlgoId = order.algoId;
                                ClientOrders.Add(js);
                            }
                        }
                    }
                }
                return;
            }).ContinueWith(x =>
            {
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    // Example: called while _instnId is "A1", then the user switches to "A2"
                    // before the reply arrives; "A1" differs from "A2", so the reply is ignored
                    // and the list is untouched.
                    if (instnId != _instnId)
                    {
                        return;
                    }
                    if (ret?.nRetCode == 0)//success
                    {
                        if (ret?.retVal != null)
                        {
                            lock (_SyncClientOrderLock)
                            {
                                // Cleared before the check, so a reply whose orders belong to
                                // another instance leaves an empty list.
                                _ClientOrderSource.Clear();
                                // History queries skip the algoId check and show all their
                                // rows.
                                if (IsHisClientOrder)
                                {
                                    _ClientOrderSource.AddRange(ClientOrders);
                                }
                                else
                                {
                                    // Example: with _instnId "A1" and the last row's algoId "A1",
                                    // the rows are shown; if the last row's algoId were "A3", the
                                    // list would stay empty.
                                    if (ReturnAlgoId == _instnId)
                                    {
                                        _ClientOrderSource.AddRange(ClientOrders);
                                    }
                                }
      
                            }
                        }
                        else
                        {
                            // A success code with a null list is cleared and logged like a
                            // failure.
                            lock (_SyncClientOrderLock)
                            {
                                _ClientOrderSource.Clear();
                            }
                            WCATSWPF.Helper.WHelper.AppendEventLog(Const.LogLevel.Debug, $"Biz QueryMarginClientOrder CB:{ret?.nRetCode}_{ret?.sErrorMsg}");
                        }
                    }
                    else
                    {
                        lock (_SyncClientOrderLock)
                        {
                            _ClientOrderSource.Clear();
                        }
                        WCATSWPF.Helper.WHelper.AppendEventLog(Const.LogLevel.Debug, $"Biz QueryMarginClientOrder CB:{ret?.nRetCode}_{ret?.sErrorMsg}");
                    }

                }));
            });
        }
    }
}
