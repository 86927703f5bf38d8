/*
 * Records client usage events as rows in a local password-protected SQLite table and later drains
 * them to the CATS server. GetInstance returns one shared instance, and Init creates the file and
 * table. AppendLog writes one row, or a transaction of rows, stamped with the current CATS account
 * and the local date and time. UploadLog reads every row, deletes them all, folds candle-download
 * rows into one summed entry and sends the rest in batches of 100 through the account manager. One
 * static lock covers appends and the read-and-delete, so no row is added between them.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Const;

namespace WCATSWPF.Helper
{
    /// <summary>
    /// ItemCode 统计在localuald.dat
    /// </summary>
    public class ClientUsageLogDetail
    {
        static readonly string _SqliteFilePath = "localuald.dat";

        static readonly string TableName           = "UsageLogDetail";

        static readonly string _Pwd                = "<sqlite-password>";

        /// <summary>
        /// Written to ITEMTYPE of every row appended by either AppendLog overload.
        /// </summary>
        static readonly string ClientItemType       = "wcats5.0";
        /// <summary>
        /// Both AppendLog overloads store this value in TERMINATESTATE for every row.
        /// </summary>
        static readonly string TerminateState_Finish= "0";
        static readonly string TerminateState_Abort = "1";

        static readonly string Field_CatsAcct      = "CATSACCT";
        static readonly string Field_AcctType      = "ACCTTYPE";
        static readonly string Field_Acct          = "ACCT";
        static readonly string Field_UsedDate      = "USEDDATE";
        static readonly string Field_UsedTime      = "USEDTIME";
        static readonly string Field_ItemType      = "ITEMTYPE";
        static readonly string Field_ItemCode      = "ITEMCODE";
        static readonly string Field_TerminateState = "TERMINATESTATE";
        static readonly string Field_IntParam1     = "INTPARAM1";
        static readonly string Field_IntParam2     = "INTPARAM2";
        static readonly string Field_StrParam1     = "STRPARAM1";
        static readonly string Field_StrParam2     = "STRPARAM2";
        static readonly string Field_NumParam1     = "NUMPARAM1";
        static readonly string Field_NumParam2     = "NUMPARAM2";

        /// <summary>
        /// Guards both the singleton creation and every database access in AppendLog and FetchLog.
        /// Because it is static, instances built with another path share it too.
        /// </summary>
        static readonly object _mutext = new object();
        static ClientUsageLogDetail _instance;
        /// <summary>
        /// Lazily builds the one instance bound to localuald.dat under the shared lock. Callers
        /// still need Init before the first append.
        /// </summary>
        public static ClientUsageLogDetail GetInstance()
        {
            lock (_mutext)
            {
                if (_instance == null) {
                    _instance = new ClientUsageLogDetail(_SqliteFilePath);
                }
                return _instance;
            }
        }
        public string SqliteFilePath { get; private set; }

        /// <summary>
        /// Opens nothing; the file is touched only by Init and the later calls.
        /// </summary>
        public ClientUsageLogDetail(string filePath)
        {
            this.SqliteFilePath = filePath;
        }

        /// <summary>
        /// Creates the database file and the UsageLogDetail table with all fourteen columns as
        /// text. Failures are only logged at Debug level; without the table, the inserts below fail
        /// and return false.
        /// </summary>
        public void Init()
        {
            try
            {
                SqliteHelper.CreateFile(SqliteFilePath, _Pwd);
                SqliteHelper.CreateTable(SqliteFilePath, TableName, _Pwd,
                    new string[] {Field_CatsAcct, Field_AcctType, Field_Acct, Field_UsedDate, Field_UsedTime, Field_ItemType,
                        Field_ItemCode, Field_TerminateState, Field_IntParam1, Field_IntParam2, Field_StrParam1, Field_StrParam2, Field_NumParam1, Field_NumParam2 },
                        new string[] {"text", "text", "text", "text", "text", "text",
                        "text", "text", "text", "text", "text", "text", "text", "text" });
            }
            catch (Exception ex) {
                WHelper.AppendEventLog(LogLevel.Debug, "init localuald exception: " + ex.Message);
            }
        }

        /// <summary>
        /// Splits a comma list into exactly six slots matching INTPARAM1 through NUMPARAM2, padding
        /// missing slots with empty strings and dropping parts beyond six. For example "5,3,,,12"
        /// gives 5, 3, empty, empty, 12, empty, and null or empty input gives six empties.
        /// </summary>
        private string[] ParseParamEx(string paramEx)
        {
            string[] result = new string[] { string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty};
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

        private static void SetValues(Microsoft.Data.Sqlite.SqliteCommand cmd, params string[] values)
        {
            cmd.Parameters.Clear();
            for (int i = 0; i < values.Length; i++)
            {
                cmd.Parameters.AddWithValue("@p" + i, values[i] ?? string.Empty);
            }
        }

        /// <summary>
        /// Writes one row with the given item code, account fields and paramEx slots, and returns
        /// whether SQLite reported any changed row. Any exception, including a missing table or a
        /// failing account lookup, is logged and turns into false.
        /// </summary>
        public bool AppendLog(string itemCode, string acctType="", string acct="", string paramEx="")
        {
            lock (_mutext)
            {
                try
                {
                    using (var conn = SqliteHelper.OpenFile(SqliteFilePath, _Pwd))
                    {
                        using (var cmd = conn.CreateCommand())
                        {
                            // The CATS account is read at write time, so the row records whoever
                            // is logged in when the event is appended.
                            var catsAcct = CATSAccountInfoAdapter.GetCATSAccountInfo().CatsAccount;
                            var useddate = DateTime.Now.ToString("yyyyMMdd");
                            var usedtime = DateTime.Now.ToString("HHmmss");
                            var itemType = ClientItemType;
                            var terminateState = ClientUsageLogDetail.TerminateState_Finish;

                            var paramEx1 = ParseParamEx(paramEx);
          
                            // REPLACE INTO is SQLite's insert-or-replace. The values go through
                            // parameters; only the table and column names are spliced into the
                            // text.
                            cmd.CommandText = $"replace into {TableName}({Field_CatsAcct}, {Field_AcctType}, {Field_Acct}, {Field_UsedDate},{Field_UsedTime}, {Field_ItemType}, {Field_ItemCode}, {Field_TerminateState}," +
                                $"{Field_IntParam1}, {Field_IntParam2}, {Field_StrParam1}, {Field_StrParam2}, {Field_NumParam1}, {Field_NumParam2})" +
                                " values (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12, @p13)";
                            SetValues(cmd, catsAcct, acctType, acct, useddate, usedtime, itemType, itemCode, terminateState,
                                paramEx1[0], paramEx1[1], paramEx1[2], paramEx1[3], paramEx1[4], paramEx1[5]);
                            return cmd.ExecuteNonQuery() > 0;
                        }
                    }
                }
                catch (Exception ex)
                {
                    WHelper.AppendEventLog(LogLevel.Debug, "append localuald exception: " + ex.Message);
                }
                return false;
            }
        }

        /// <summary>
        /// Writes one row per list position, all with the same item code, inside one transaction.
        /// Returns false when any list is null or the counts differ. Equal empty lists write
        /// nothing and return true, and null entries become empty strings.
        /// </summary>
        public bool AppendLog(string itemCode, IList<string> accTypes, IList<string> accts, IList<string> paramExs)
        {
            lock (_mutext)
            {
                if (accTypes == null || accts == null || paramExs == null || accTypes.Count != accts.Count || accts.Count !=paramExs.Count)
                {
                    return false;
                }
                // Pairs the lists by index into (acctType, acct, paramEx) triples. The count check
                // above guarantees Zip drops nothing.
                var listRet = accTypes.Zip(accts, (f, s) =>
                {
                    return new Tuple<string, string>(f, s);
                }).Zip(paramExs, (f, s) =>
                {
                    return new Tuple<string, string, string>(f.Item1, f.Item2, s);
                }).ToList();
                try
                {
                    using (var conn = SqliteHelper.OpenFile(SqliteFilePath, _Pwd))
                    {
                        using (var trans = conn.BeginTransaction())
                        {
                            using (var cmd = conn.CreateCommand())
                            {
                                // If any row throws, the exception leaves ForEach before Commit.
                                // The transaction is then disposed uncommitted, so none of the
                                // batch's rows are kept and the method returns false.
                                listRet.ForEach(x =>
                                {

                                    // Account, date and time are read again for each row, so rows
                                    // in one batch can differ in USEDTIME.
                                    var catsAcct = CATSAccountInfoAdapter.GetCATSAccountInfo().CatsAccount;
                                    var useddate = DateTime.Now.ToString("yyyyMMdd");
                                    var usedtime = DateTime.Now.ToString("HHmmss");
                                    var itemType = ClientItemType;
                                    var terminateState = ClientUsageLogDetail.TerminateState_Finish;

                                    var paramEx1 = ParseParamEx(x.Item3 == null ? string.Empty : x.Item3);
                                    string acctType = x.Item1 == null ? string.Empty : x.Item1;
                                    string acct = x.Item2 == null ? string.Empty : x.Item2;

                                    cmd.CommandText = $"replace into {TableName}({Field_CatsAcct}, {Field_AcctType}, {Field_Acct}, {Field_UsedDate},{Field_UsedTime}, {Field_ItemType}, {Field_ItemCode}, {Field_TerminateState}," +
                                $"{Field_IntParam1}, {Field_IntParam2}, {Field_StrParam1}, {Field_StrParam2}, {Field_NumParam1}, {Field_NumParam2})" +
                                " values (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12, @p13)";
                                    SetValues(cmd, catsAcct, acctType, acct, useddate, usedtime, itemType, itemCode, terminateState,
                                        paramEx1[0], paramEx1[1], paramEx1[2], paramEx1[3], paramEx1[4], paramEx1[5]);
                                    cmd.ExecuteNonQuery();
                                });

                                trans.Commit();
                            }
                        }
                    }
                    return true;
                }
                catch (Exception ex)
                {
                    WHelper.AppendEventLog(LogLevel.Debug, "append localuald exception: " + ex.Message);
                }
                return false;
            }
        }

        /// <summary>
        /// Returns every stored row and then empties the table, so each row is handed out once.
        /// Both steps run under the shared lock, so no append can land between the select and the
        /// delete. On an exception the rows read so far are returned, and if it happened before the
        /// delete, the table keeps its rows.
        /// </summary>
        private List<UsageLogDetailEx> FetchLog()
        {
            lock (_mutext)
            {
                List<UsageLogDetailEx> usageLogDetailExList = new List<UsageLogDetailEx>();
                try
                {
                    using (var conn = SqliteHelper.OpenFile(SqliteFilePath, _Pwd))
                    {
                        using (var cmd = conn.CreateCommand())
                        {
                            string sSql = "select * from " + TableName;
                            cmd.CommandText = sSql;
                            using (var rs = cmd.ExecuteReader())
                            {
                                while (rs.Read())
                                {
                                    UsageLogDetailEx usageLogDetailEx = new UsageLogDetailEx()
                                    {
                                        catsAcct = rs.GetString(0),
                                        acctType = rs.GetString(1),
                                        acct = rs.GetString(2),
                                        useddate = rs.GetString(3),
                                        usedtime = rs.GetString(4),
                                        itemType = rs.GetString(5),
                                        itemCode = rs.GetString(6),
                                        terminateState = rs.GetString(7),
                                        paramExt = string.Empty
                                    };
                                    List<string> fieldExts = new List<string>();
                                    // Ordinals 8 to 13 are the six paramEx slots. Joining them
                                    // restores the six-slot comma form ParseParamEx reads; for
                                    // example 5, 3, empty, empty, 12, empty becomes "5,3,,,12,".
                                    for (int i = 8; i < 14; i++)
                                    {
                                        fieldExts.Add(rs.GetString(i));
                                    }
                                    usageLogDetailEx.paramExt = string.Join(",", fieldExts);
                                    usageLogDetailExList.Add(usageLogDetailEx);
                                }
                            }
                            sSql = "delete from " + TableName;
                            cmd.CommandText = sSql;
                            cmd.ExecuteNonQuery();
                        }
                    }
                }
                catch (Exception ex)
                {
                    WHelper.AppendEventLog(LogLevel.Debug, "fetch localuald exception: " + ex.Message);
                }
                return usageLogDetailExList;
            }
        }

        /// <summary>
        /// Sends the given logs to the server in chunks of 100, after folding every candle-download
        /// row into a single row; does nothing for null or empty input.
        /// </summary>
        private void UploadLog(List<UsageLogDetail> logs)
        {
            if (logs == null || logs.Count == 0)
            {
                return;
            }

            // 将所有下载行情的日志移出，累加后合并为一条统计日志
            var mergeLogs = ExtensionMethods.RemoveAll(logs, x => x.itemCode == ClientUsageLogKey.Detail_CandlesDownload);
            if (mergeLogs != null && mergeLogs.Count > 0)
            {
                // Slots 0, 1 and 4 are INTPARAM1, INTPARAM2 and NUMPARAM1. Each is converted with
                // ToInt(0) and summed, then written back below in the same six-slot layout.
                var mergeParams = mergeLogs.Select(x => ParseParamEx(x.paramExt)).ToList();
                var intParam1Sum = mergeParams.Sum(x =>
                {
                    return x[0].ToInt(0);
                });

                var intParam2Sum = mergeParams.Sum(x =>
                {
                    return x[1].ToInt(0);
                });

                var numParam1Sum = mergeParams.Sum(x =>
                {
                    return x[4].ToInt(0);
                });

                // Account and item fields come from the last merged row. The package is a plain
                // UsageLogDetail, so it carries no used date or time, and it is added after all
                // other rows.
                var lastMergeLog = mergeLogs[mergeLogs.Count - 1];
                UsageLogDetail logPackage = new UsageLogDetail()
                {
                    catsAcct = lastMergeLog.catsAcct,
                    acctType = lastMergeLog.acctType,
                    acct = lastMergeLog.acct,
                    itemType = lastMergeLog.itemType,
                    itemCode = lastMergeLog.itemCode,
                    terminateState = lastMergeLog.terminateState,
                    paramExt = $"{intParam1Sum},{intParam2Sum},,,{numParam1Sum},"
                };

                logs.Add(logPackage);
            }

            // Chunks of up to 100 start at startIndex; for example, 250 logs go out as 100, 100
            // and 50.
            int startIndex = 0;
            int sendStep = 100;
            do
            {
                int curSendStep = Math.Min(sendStep, logs.Count - startIndex);
                List<UsageLogDetail> sendLogs = logs.GetRange(startIndex, curSendStep);
                // Set by the server callback, or when a CATSBizException is caught. Between chunks
                // the loop waits on it for at most 100 ms, so a slow reply delays the next chunk
                // by no more than that.
                var autoEvent = new AutoResetEvent(false);
                try
                {
                    CATSBizManager.GetInstance().GetCatsAcctManager().AddUsageLogDetail(sendLogs, (ret) =>
                    {
                        autoEvent.Set();
                        if (ret.nRetCode == 0)
                        {
                            WHelper.AppendEventLog(LogLevel.Info, $"{sendLogs.Count} localuald success");
                        }
                        else
                        {
                            WHelper.AppendEventLog(LogLevel.Info, $"{sendLogs.Count} localuald failed: {ret.sErrorMsg}");
                        }
                    });
                }
                catch (CATSBizException ex)
                {
                    autoEvent.Set();
                    WHelper.AppendEventLog(LogLevel.Error, "localuald exeception: " + ex.Message);
                }

                startIndex += curSendStep;
                // After the last chunk the loop exits without waiting for its callback.
                if (startIndex >= logs.Count)
                {
                    break;
                }
                autoEvent.WaitOne(100);
            } while (true);
        }

        /// <summary>
        /// Drains the local store and uploads it. Up to 100 rows are sent on the calling thread;
        /// larger sets go on a background task so the caller is not held across several chunks. The
        /// rows are already deleted locally before sending starts.
        /// </summary>
        public void UploadLog()
        {
            List<UsageLogDetail> logs = FetchLog().Select(x => x as UsageLogDetail).ToList();
            if (logs == null || logs.Count == 0)
            {
                return;
            }
            if (logs.Count <= 100)
            {
                UploadLog(logs);
            } else
            {
                Task.Factory.StartNew(() => {
                    {
                        UploadLog(logs);
                    }
                });
            }
        }
    }

    /// <summary>
    /// A usage log row as the local store keeps it: the server's UsageLogDetail with the date and
    /// time it was recorded.
    /// </summary>
    public class UsageLogDetailEx : UsageLogDetail
    {
        /// <summary>
        /// Holds USEDDATE in the yyyyMMdd form AppendLog writes.
        /// </summary>
        public string useddate { get; set; }
        /// <summary>
        /// Holds USEDTIME in the HHmmss form AppendLog writes.
        /// </summary>
        public string usedtime { get; set; }
    }
}
