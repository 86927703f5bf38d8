/*
 * Keeps each trade account's authorization flag and product name in line with the manager's
 * authorization list, and raises global events when an account's authorization flips. StartRefresh
 * must run first: it captures the account list, builds the authorization view model for the
 * current manager ID, refreshes at once and then every 10 seconds on a dispatcher timer. Each
 * refresh reloads the authorization items and, on success, walks every account to update it and
 * compare its old and new status.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using WCATSWPF.CATSAdapter;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel
{
    /// <summary>
    /// 交易账号，授权状态刷新迭代器，用于更新账户的授权状态，并触发订阅了对应事件的模块响应
    /// </summary>
    public class TradeAccountAuthorizeStatusRefresher
    {
        private ManagerAuthorizeViewModel AuthorizeInfo;
        private DispatcherTimer _AuthorizeInfoRefreshTimer;

        public IEnumerable<DataModel.ModelAccount> TradeAccounts { get; private set; }

        public TradeAccountAuthorizeStatusRefresher() 
        {
            
        }

        /// <summary>
        /// 启动刷新工作
        /// </summary>
        public void StartRefresh()
        {
            // Read-only wrapper over the adapter's observable collection, so accounts added there
            // later are also visited by refreshes.
            TradeAccounts = new ReadOnlyObservableCollection<DataModel.ModelAccount>(CATSAccountInfoAdapter.GetAccountList());

            AuthorizeInfo = new ManagerAuthorizeViewModel(CATSAccountInfoAdapter.GetCATSAccountInfo().ManagerID);

            _AuthorizeInfoRefreshTimer = new DispatcherTimer();
            _AuthorizeInfoRefreshTimer.Interval = TimeSpan.FromSeconds(10);
            _AuthorizeInfoRefreshTimer.Tick += (o, e) =>
            {
                RefreshAuthorizeInfo();
            };
            _AuthorizeInfoRefreshTimer.Start();

            // Immediate first refresh, since the timer's first tick comes only after 10 seconds.
            RefreshAuthorizeInfo();
        }

        /// <summary>
        /// 请求刷新账户授权状态，并触发对应的事件
        /// </summary>
        private void RefreshAuthorizeInfo()
        {
            // On a failed load (ret false) accounts keep their previous values and no event is
            // raised; msg is not used.
            AuthorizeInfo.LoadAuthorize((ret, msg) => 
            {
                if (ret)
                {
                    foreach(var tradeAccount in TradeAccounts) 
                    {
                        // 原授权状态
                        var oldStatus = tradeAccount.IsAuthorized;

                        // An item must match both account and account type; the first match wins.
                        var authorizeItem = AuthorizeInfo.AuthorizeItems.FirstOrDefault(x => x.Account == tradeAccount.Account && x.Accttype == tradeAccount.AcctType);
                        //更新
                        if (authorizeItem != null)
                        {
                            tradeAccount.IsAuthorized = authorizeItem.Status;
                            tradeAccount.ProductName = authorizeItem.ProductName;
                        }
                        else
                        {
                            tradeAccount.IsAuthorized = false;
                            tradeAccount.ProductName = string.Empty;
                        }

                        //触发订阅了账户授权状态变化事件的处理逻辑

                        if (oldStatus == false && tradeAccount.IsAuthorized == true)
                        {
                            // Only a real transition raises an event: false to true raises
                            // Authorized, true to false raises UnAuthorized, and an unchanged
                            // status raises none.
                            GlobalHelper.GetInstance().RaiseAccountAuthorizedEvent(tradeAccount);
                        }
                        else if(oldStatus == true && tradeAccount.IsAuthorized == false)
                        {
                            GlobalHelper.GetInstance().RaiseAccountUnAuthorizedEvent(tradeAccount);
                        }
                    }
                }
            });
        }
        
    }
}
