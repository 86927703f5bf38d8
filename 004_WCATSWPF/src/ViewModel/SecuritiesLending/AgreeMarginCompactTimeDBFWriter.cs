/*
 * Copies the margin compacts of every valid credit account into a DBF file at a fixed interval.
 * StartTimeWrite opens the file once and starts a DispatcherTimer. Each tick queries the accounts
 * one after another, and then WriteCompacts merges the results by CompactNo, overwriting known
 * rows and appending new ones. _KeyToVMS keeps the last data seen for each compact, so a compact
 * missing from a later query is rewritten with its old values and the new timestamp. Stop halts
 * the timer, closes the file and forgets both maps.
 */
using CATSBizManager_CSharp;
using MessageBoxUtils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;
using WCATSWPF.View.Trade;

namespace WCATSWPF.ViewModel.SecuritiesLending
{
    public class AgreeMarginCompactTimeDBFWriter
    {
        AgreeMarginCompactRW compactRW;
        DispatcherTimer timerCompact;
        Dispatcher currentDispather;
        /// <summary>
        /// Set while a tick is running, so a tick that fires during the account queries returns at
        /// once instead of overlapping.
        /// </summary>
        bool IsInTransaction { get; set; }


        /// <summary>
        /// Maps a compact number to its DBF row. It starts empty, so this instance appends every
        /// compact the first time it sees it, even if the file already holds a row for that
        /// compact.
        /// </summary>
        Dictionary<string, int> _KeyToIndex = new Dictionary<string, int>();
        Dictionary<string, AgreeMarginCompactViewModel> _KeyToVMS = new Dictionary<string, AgreeMarginCompactViewModel>();

        public AgreeMarginCompactTimeDBFWriter()
        {
        }

        void WriteCompacts(List<AgreeMarginCompactViewModel> compacts)
        {
            if (compactRW == null || compacts == null)
            {
                return;
            }
            // toWrites starts from every cached compact, so a compact that drops out of the latest
            // query is still rewritten.
            Dictionary<string, AgreeMarginCompactViewModel> toWrites = new Dictionary<string, AgreeMarginCompactViewModel>();
            foreach (var key in _KeyToVMS.Keys)
            {
                var compact = _KeyToVMS[key];
                toWrites[key] = compact;
            }
            foreach (var compact in compacts)
            {
                var key = compact.CompactNo;
                // If one batch has duplicate compact numbers, the last one wins.
                toWrites[key] = compact;
                _KeyToVMS[key] = compact;
            }
            // One timestamp, with milliseconds, is stamped on every row written in this pass.
            var timeStamp = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff");
            foreach (var key in _KeyToIndex.Keys)
            {
                // Compacts that already have a row are overwritten in place and removed from
                // toWrites, which leaves only new keys to append.
                if (toWrites.ContainsKey(key))
                {
                    compactRW.WriteRecord(_KeyToIndex[key], toWrites[key], timeStamp);
                    toWrites.Remove(key);
                }
            }
            foreach (var key in toWrites.Keys)
            {
                compactRW.WriteRecord(-1, toWrites[key], timeStamp);
                // Example: the file holds 5 records, an append makes the count 6, so the new
                // compact maps to row 5.
                _KeyToIndex[key] = compactRW.GetRecordNumber() - 1;
            }
        }

        public void StartTimeWrite(string filePath, double interval)
        {
            // A second call while running does nothing, even with a different path or interval;
            // interval is in milliseconds.
            if (compactRW == null)
            {
                compactRW = new AgreeMarginCompactRW(filePath);
                currentDispather = Dispatcher.CurrentDispatcher;
                timerCompact = new DispatcherTimer { IsEnabled = true };
                timerCompact.Tick += TimerCompact_Tick;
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
            // This local hides the field and records the dispatcher the tick started on, before
            // any await.
            var currentDispather = Dispatcher.CurrentDispatcher;
            List<AgreeMarginCompactViewModel> compacts = new List<AgreeMarginCompactViewModel>();
            List<ModelAccount> subAccts = CATSAccountInfoAdapter.GetAccountListCopy().Where(x => x.IsAccountValide && CATSBizBase.IsCreditAcct(x.AcctType)).ToList();
            foreach (ModelAccount subAcct in subAccts)
            {
                // Each account's query is awaited before the next starts, so compacts is never
                // added to by two tasks at once.
                await Task.Run(async () =>
                {
                    var response = await CATSAwaitAdapter.QueryCreditAgreeMarginCompactNew(subAcct.AcctType, subAcct.Account,"","","","","","", "A", "", "", "", "", "", "", "", "", "", "", "", "", "", "");
                    // A null response or null result for an account is skipped without a log
                    // entry.
                    if (response?.retVal != null)
                    {
                        compacts.AddRange(response.retVal);
                    }
                });
            }
            // If the code after the awaits runs on a different thread, writing and clearing the
            // flag are sent to the starting dispatcher; otherwise they run directly.
            if (currentDispather != Dispatcher.CurrentDispatcher)
            {
                await currentDispather.BeginInvoke(new Action(() =>
                {
                    WriteCompacts(compacts);
                    IsInTransaction = false;
                }));
            }
            else
            {
                WriteCompacts(compacts);
                IsInTransaction = false;
            }
        }

        public void Stop()
        {
            if (timerCompact != null)
            {
                timerCompact.Stop();
                timerCompact = null;
            }
            if (compactRW != null)
            {
                compactRW.Close();
                compactRW = null;
            }
            // Clearing both maps means a later StartTimeWrite begins with no row mapping and no
            // cached compacts.
            _KeyToIndex.Clear();
            _KeyToVMS.Clear();
        }
    }
}
