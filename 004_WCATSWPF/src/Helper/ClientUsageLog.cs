using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Const;

namespace WCATSWPF.Helper
{
    /// <summary>
    /// Counts how often the client's functions are used (ClientUsageLogKey codes) per day and
    /// account, and sends the counts to the server's usage log (UpdateUsageLog). The counts wait
    /// in memory until the next UpdateLog; ClientUsageLogDetail keeps the per-use rows.
    /// </summary>
    public class ClientUsageLog
    {
        public static readonly string ClientItemType = "wcats5.0";
        public static readonly string TerminateState_Finish = "0";
        public static readonly string TerminateState_Abort = "1";
        public static readonly string RequestType_Add = "ADD";

        static readonly object _mutext = new object();
        static ClientUsageLog _instance;
        public static ClientUsageLog GetInstance()
        {
            lock (_mutext)
            {
                return _instance ??= new ClientUsageLog();
            }
        }

        private readonly Dictionary<(string useddate, string acctType, string acct, string itemCode, string paramExt), int> _counts
            = new Dictionary<(string, string, string, string, string), int>();

        public void Init()
        {
            lock (_mutext)
            {
                _counts.Clear();
            }
        }

        /// <summary>
        /// The six comma-separated extension fields of a log (INTPARAM1, INTPARAM2, STRPARAM1,
        /// STRPARAM2, NUMPARAM1, NUMPARAM2); missing ones are empty.
        /// </summary>
        public static string[] ParseParamEx(string paramEx)
        {
            string[] result = new string[] { string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty };
            if (!string.IsNullOrEmpty(paramEx))
            {
                string[] parts = paramEx.Split(',');
                for (int i = 0; i < result.Length && i < parts.Length; i++)
                {
                    result[i] = parts[i];
                }
            }
            return result;
        }

        /// <summary>One more use of itemCode today.</summary>
        public bool AppendLog(string itemCode, string acctType = "", string acct = "", string paramEx = "")
        {
            if (string.IsNullOrEmpty(itemCode))
            {
                return false;
            }
            lock (_mutext)
            {
                var key = (DateTime.Now.ToString("yyyyMMdd"), acctType ?? "", acct ?? "", itemCode, paramEx ?? "");
                _counts.TryGetValue(key, out int n);
                _counts[key] = n + 1;
                return true;
            }
        }

        /// <summary>Sends the counts gathered since the last call; they are kept for the next call when sending fails.</summary>
        public void UpdateLog()
        {
            List<UsageLog> logs;
            lock (_mutext)
            {
                var catsAcct = CATSAccountInfoAdapter.GetCATSAccountInfo().CatsAccount;
                logs = _counts.Select(p => new UsageLog
                {
                    reqType = RequestType_Add,
                    catsAcct = catsAcct,
                    acctType = p.Key.acctType,
                    acct = p.Key.acct,
                    itemType = ClientItemType,
                    itemCode = p.Key.itemCode,
                    terminateState = TerminateState_Finish,
                    useddate = p.Key.useddate,
                    usedCount = p.Value.ToString(),
                    paramExt = p.Key.paramExt,
                }).ToList();
                _counts.Clear();
            }
            if (logs.Count > 0 && !UpdateLog(logs))
            {
                lock (_mutext)
                {
                    foreach (var log in logs)
                    {
                        var key = (log.useddate, log.acctType, log.acct, log.itemCode, log.paramExt);
                        _counts.TryGetValue(key, out int n);
                        _counts[key] = n + int.Parse(log.usedCount);
                    }
                }
            }
        }

        /// <summary>Sends the given logs; false when the server could not be reached.</summary>
        public bool UpdateLog(List<UsageLog> logs)
        {
            if (logs == null || logs.Count == 0)
            {
                return true;
            }
            try
            {
                CATSBizManager.GetInstance().GetCatsAcctManager().UpdateUsageLog(logs, ret =>
                {
                    if (ret.nRetCode != 0)
                    {
                        WHelper.AppendEventLog(LogLevel.Debug, "update usage log failed: " + ret.sErrorMsg);
                    }
                });
                return true;
            }
            catch (Exception ex)
            {
                WHelper.AppendEventLog(LogLevel.Debug, "update usage log exception: " + ex.Message);
                return false;
            }
        }
    }
}
