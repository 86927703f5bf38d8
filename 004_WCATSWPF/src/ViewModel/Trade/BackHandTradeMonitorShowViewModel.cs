/*
 * Shows a given list of back-hand monitors for one account. The view wraps the list, and an entry
 * stays visible only if it is a BackHandTradeMonitor whose source order matches both
 * CurrentAccount's account and its account type. A null account, a missing source order or an item
 * of another type hides the entry.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using WCATSWPF.DataModel;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Trade
{
    /// <summary>
    /// 后手单交易监控管理类
    /// </summary>
    public class BackHandTradeMonitorShowViewModel : CloseableViewModel
    {
        public ICollectionView MonitorView { get; private set; }

        public ModelAccount CurrentAccount { get; private set; }

        public BackHandTradeMonitorShowViewModel(IList monitorList, ModelAccount currentAccount)
        {
            CurrentAccount = currentAccount;
            MonitorView = new ListCollectionViewEx(monitorList);
            // SourceOrderItem is fetched again on each filter pass, so a monitor whose order
            // becomes known later appears only when the view refilters.
            MonitorView.Filter = item =>
            {
                if (item is BackHandTradeMonitor monitor)
                {
                    if (CurrentAccount != null)
                    {
                        var soureOrderItem = monitor.SourceOrderItem;
                        if (soureOrderItem != null && soureOrderItem.Acct == CurrentAccount.Account && soureOrderItem.AcctType == CurrentAccount.AcctType)
                        {
                            return true;
                        }
                    }
                }
                return false;
            };
        }
    }
}
