/*
 * Keeps process-wide registries in static members: a set of cached client ids, a list of
 * ordered-id records waiting to be written, and a list of accounts marked done.
 * PopWriteDBFOrderedIdInfos takes the waiting records in bulk. Every accessor shown takes a lock
 * before it touches its collection. The client-id set and the write list each have their own lock
 * object, while the account list is locked on itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WCATSWPF.DataModel;

namespace WCATSWPF.ViewModel.Trade.ClientTrade
{
    public sealed class DBFUniqueIdGolbalHelper
    {
        public static object LockCacheDBFClientId = new object();
        public static HashSet<string> CacheDBFClientIds = new HashSet<string>();


        public static object LockWriteDBFClientId = new object();
        public static List<OrderedIdInfo> WriteDBFClientIds = new List<OrderedIdInfo>();
        public static bool ContainsDBFClientId(string clId)
        {
            lock (LockCacheDBFClientId)
            {
                return CacheDBFClientIds.Contains(clId);
            }
        }

        public static void AddDBFCacheCleintId(string clId)
        {
            lock (LockCacheDBFClientId)
            {
                // HashSet.Add ignores an id that is already present.
                CacheDBFClientIds.Add(clId);
            }
        }

        public static void AddDBFCacheCleintIds(List<string> clIds)
        {
            lock (LockCacheDBFClientId)
            {
                // The whole list is added under one lock, so a concurrent lookup sees either none
                // or all of it.
                clIds.ForEach(x =>
                {
                    CacheDBFClientIds.Add(x);
                });
            }
        }

        public static void AddWriteDBFClientId(OrderedIdInfo orderedId)
        {
            lock (LockWriteDBFClientId)
            {
                WriteDBFClientIds.Add(orderedId);
            }
        }

        public static void AddWriteDBFClientId(string clId)
        {
            lock (LockWriteDBFClientId)
            {
                // Stamps the record from the local clock at the time of the call, with the date as
                // yyyy-MM-dd and the time to milliseconds as HH:mm:ss.fff.
                WriteDBFClientIds.Add(new OrderedIdInfo { OrderDate = DateTime.Now.ToString("yyyy-MM-dd"), OrderTime = DateTime.Now.ToString("HH:mm:ss.fff"), ClientId = clId });
            }
        }

        /// <summary>
        /// Copies and clears the list under one lock, so each record is returned by exactly one
        /// call; it returns null, not an empty list, when nothing is waiting.
        /// </summary>
        public static List<OrderedIdInfo> PopWriteDBFOrderedIdInfos()
        {
            OrderedIdInfo[] idInfos = null;
            lock (LockWriteDBFClientId)
            {
                if (WriteDBFClientIds.Count() > 0)
                {
                    idInfos = new OrderedIdInfo[WriteDBFClientIds.Count];
                    WriteDBFClientIds.CopyTo(idInfos);
                    WriteDBFClientIds.Clear();
                }
            }
            if (idInfos == null)
            {
                return null;
            }
            return idInfos.ToList();
        }

        //Histoirc PUB
        public static object LockHistPubDoneAcct = new object();
        public static List<ModelAccount> HistPubDoneAcct = new List<ModelAccount>();

        public static bool IsInHistPubDoneAcct(string acctType, string acct)
        {
            lock (HistPubDoneAcct)
            {
                // An account matches only when both type and number match.
                return HistPubDoneAcct.FirstOrDefault((x) => x.AcctType == acctType && x.Account == acct) != null;
            }
        }

        public static void AddHistPubDoneAcct(string acctType, string acct)
        {
            lock (HistPubDoneAcct)
            {
                // No duplicate check is made, so the same account can be added more than once; the
                // lookup still finds it.
                HistPubDoneAcct.Add(new ModelAccount
                {
                    AcctType = acctType,
                    Account = acct
                });
            }
        }
    }
}
