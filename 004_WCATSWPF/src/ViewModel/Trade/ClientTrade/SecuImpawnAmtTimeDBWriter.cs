/*
 * Periodically queries impawn amounts for each valid stock or credit account on a DispatcherTimer
 * and mirrors them into a DBF file through SecuImpawnAmtRW. StartTimeWrite opens the file and
 * starts the timer once; Stop halts the timer, closes the file and forgets all keys. Each item is
 * keyed by account type, account, stock account and symbol. _KeyToIndex remembers which record
 * each key occupies, so later ticks overwrite that record in place instead of appending.
 * IsInTransaction stops a tick from running while an earlier tick's awaits are still pending.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CATSBizManager_CSharp;
using WCATSWPF.CATSAdapter; 
using System.Windows.Threading;
using WCATSWPF.DataModel; 

namespace WCATSWPF.ViewModel.Trade.ClientTrade
{
    public class SecuImpawnAmtTimeDBWriter
    {
        private SecuImpawnAmtRW impawnAmtRW;
        private DispatcherTimer timerCompact;
        private Dispatcher currentDispather; 

        /// <summary>
        /// Set at the start of a tick and cleared only after all of that tick's writes finish.
        /// </summary>
        private bool IsInTransaction { get; set; }

        /// <summary>
        /// Maps each key to its record index in the file, while _KeyToVMS keeps the latest item per
        /// key across every account.
        /// </summary>
        Dictionary<string, int> _KeyToIndex = new Dictionary<string, int>();
        Dictionary<string, SecuImpawnAmtQryItem> _KeyToVMS = new Dictionary<string, SecuImpawnAmtQryItem>();
        /// <summary>
        /// Seeds actVMs with every known item, then overlays this call's items. Keys that already
        /// have a record are rewritten only if this call supplied them, and are then dropped from
        /// actVMs. Whatever remains can only be this call's new keys, and these are appended.
        /// </summary>
        private void WriteItems(string acctType, string acct, List<SecuImpawnAmtQryItem> items)
        {
            if (impawnAmtRW == null)
                return;
            if (items == null)
                return;

            // Starts from every item seen so far, but only this account's rows are rewritten.
            Dictionary<string, SecuImpawnAmtQryItem> actVMs = new Dictionary<string, SecuImpawnAmtQryItem>();
            HashSet<string> callKeys = new HashSet<string>();

            foreach (var key in _KeyToVMS.Keys)
            {
                var vms = _KeyToVMS[key];
                actVMs[key] = vms;
            }

            foreach (var item in items)
            {
                // The key is a plain concatenation of the four parts with no separator between
                // them.
                string key = acctType + acct + item.stockAccount + item.symbol;
                actVMs[key] = item;
                callKeys.Add(key);
                _KeyToVMS[key] = item;
            }

            string time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff");
            foreach (var key in _KeyToIndex.Keys)
            {
                if (actVMs.ContainsKey(key))
                {
                    // Only rows from this call's account are rewritten with its acctType and acct.
                    if (callKeys.Contains(key))
                        impawnAmtRW.WriteRecord(_KeyToIndex[key], acctType, acct, actVMs[key], time);
                    actVMs.Remove(key);
                }
            }

            foreach (var key in actVMs.Keys)
            {
                impawnAmtRW.WriteRecord(-1, acctType, acct, actVMs[key], time);
                // Takes the new record's index as the record count minus one, which relies on the
                // append having added exactly the last record.
                _KeyToIndex[key] = impawnAmtRW.GetRecordNumber() - 1; 
            }
        }

        /// <summary>
        /// Does nothing if already started. The interval is in milliseconds, and the timer ticks on
        /// the dispatcher of the thread that calls this method.
        /// </summary>
        public void StartTimeWrite(string filePath, double interval)
        {
            if (impawnAmtRW == null)
            {
                impawnAmtRW = new SecuImpawnAmtRW(filePath);

                currentDispather = Dispatcher.CurrentDispatcher;
                timerCompact = new System.Windows.Threading.DispatcherTimer();
                timerCompact.IsEnabled = true;
                timerCompact.Tick += new EventHandler(TimerCompact_Tick);
                timerCompact.Interval = TimeSpan.FromMilliseconds(interval);
                timerCompact.Start();
            }
        }

        private async void TimerCompact_Tick(object sender, EventArgs e)
        {
            if (IsInTransaction)
            {
                return;
            }

            IsInTransaction = true;

            // Captured before the awaits. If the code resumes on another thread after them, the
            // writes are marshalled back to this dispatcher; otherwise they run directly.
            Dispatcher currentDispather = System.Windows.Threading.Dispatcher.CurrentDispatcher;
            Dictionary<Tuple<string, string>, List<SecuImpawnAmtQryItem>> compacts = new Dictionary<Tuple<string, string>, List<SecuImpawnAmtQryItem>>();

            // Works on a copy of the account list, keeping only valid stock and credit accounts.
            var accts = CATSAccountInfoAdapter.GetAccountListCopy().Where(x => x.IsAccountValide &&
                (x.AcctType == CATSBizBase.ACCT_TYPE_STOCK || x.AcctType == CATSBizBase.ACCT_TYPE_CREDIT)).ToList();

            foreach (var acct in accts)
            {
                // Queries run one account at a time, and the results are keyed by (account type,
                // account) so each batch is written under its own account.
                compacts[new Tuple<string, string>(acct.AcctType, acct.Account)] = await CATSSecuImpawnAmtAdapter.Query(acct.AcctType, acct.Account, "");
            }
      
            if(currentDispather != Dispatcher.CurrentDispatcher)
            {
                await currentDispather.BeginInvoke(new Action(() =>
                {
                    foreach (var kvp in compacts)
                    {
                        WriteItems(kvp.Key.Item1, kvp.Key.Item2, kvp.Value);
                    }
                    IsInTransaction = false;
                }));
            }
            else
            { 
                foreach (var kvp in compacts)
                {
                    WriteItems(kvp.Key.Item1, kvp.Key.Item2, kvp.Value);
                }
                IsInTransaction = false;
            }

        }

        /// <summary>
        /// 停止写入
        /// </summary>
        public void Stop()
        {
            // Stops the timer before closing the file, so no further tick writes to it.
            if (timerCompact != null)
            {
                timerCompact.Stop();
                timerCompact = null;
            }

            if (impawnAmtRW != null)
            {
                impawnAmtRW.Close();
                impawnAmtRW = null;
            } 

            // Clearing both maps means a restart treats every item as new and appends it again.
            _KeyToIndex.Clear();
            _KeyToVMS.Clear();
        }
    }
}
