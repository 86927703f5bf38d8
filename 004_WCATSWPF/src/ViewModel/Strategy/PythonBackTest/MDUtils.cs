/*
 * Reads locally cached candle databases: SQLite files with a .data extension under
 * md_client_2/candle_day and md_client_2/candle_m1, each holding one table per symbol. A symbol
 * such as A.B maps to the table t_A_B and back. The summary methods sort the files by a field of
 * their names, walk them forward to take each symbol's earliest f_date from the first file holding
 * rows for it, walk them backward to take its latest f_date from the last such file, and merge the
 * two into one CandleSummaryInfo per symbol.
 */
using CATSBizManager_CSharp;
using Microsoft.Data.Sqlite;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace WCATSWPF.ViewModel.Strategy.PythonBackTest
{
    public class MDUtils
    {
        /// <summary>
        /// A relative path, so the folders are resolved against the process's current working
        /// directory.
        /// </summary>
        private static readonly string _MDRootDir = "md_client_2";
        private static readonly string _MDSubDir_Day = "candle_day";
        private static readonly string _MDSubDir_Min1 = "candle_m1";

        /// <summary>
        /// 遍历品种（可能会有重复品种）
        /// </summary>
        /// <param name="sqliteFile"></param>
        /// <returns></returns>
        public static IEnumerable<string> TraversalSymbols(string sqliteFile)
        {
            List<string> symbols = new List<string>();
            // A missing file yields an empty list; checking first matters because GetSQLConnection
            // would otherwise create an empty database at that path.
            if (System.IO.File.Exists(sqliteFile))
            {
                using (var conn = GetSQLConnection(sqliteFile))
                {
                    SqliteCommand select = conn.CreateCommand();
                    select.CommandText = "SELECT name FROM sqlite_master WHERE type='table' ORDER BY name;";

                    using (SqliteDataReader reader = select.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            string name = reader.GetString(0);
                            string[] parts = name.Split('_');
                            // Only names with exactly three underscore-separated parts count, e.g.
                            // t_A_B gives A.B, while t_A_B_C or a name without underscores is
                            // skipped; the leading part is dropped without being checked.
                            if (parts.Length == 3)
                            {
                                symbols.Add(parts[1] + "." + parts[2]);
                            }
                        }
                    }
                }
            }

            return symbols;
        }

        /// <summary>
        /// Opens and returns the connection; the caller owns it and must dispose it.
        /// ReadWriteCreate creates the file when it does not exist.
        /// </summary>
        public static SqliteConnection GetSQLConnection(string sqliteFile, string password = "")
        {
            var sb = new SqliteConnectionStringBuilder
            {
                DataSource = sqliteFile,
                Mode = SqliteOpenMode.ReadWriteCreate,
                Password = password
            };

            var conn = new SqliteConnection(sb.ConnectionString);
            conn.Open();

            return conn;
        }

        public static DateTime GetLatestDate(string sqliteFile, string symbol)
        {
            using (var conn = GetSQLConnection(sqliteFile))
            {
                // Dots become underscores, e.g. A.B gives t_A_B, and the name is wrapped in double
                // quotes with inner quotes doubled so SQLite reads it as one identifier.
                string table = $"t_{symbol}".Replace('.', '_');
                table = "\"" + table.Replace("\"", "\"\"") + "\"";

                string sql = $"select f_date from {table} order by f_date desc limit 1";
                using (SqliteCommand select = conn.CreateCommand())
                {
                    select.CommandText = sql;

                    using (SqliteDataReader q = select.ExecuteReader())
                    {
                        // Assumes the table has at least one row; an empty table makes the read
                        // throw.
                        q.Read();
                        // f_date must read back as exactly yyyyMMdd; any other text makes
                        // ParseExact throw. No existence check precedes the open, so a missing
                        // file is created empty and the query then fails on the absent table.
                        DateTime date = DateTime.ParseExact(q.GetValue(0).ToString(), "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None);

                        return date;
                    }
                }
            }
        }

        /// <summary>
        /// One connection serves every symbol; each gets a single-row query for its newest
        /// (descend) or oldest f_date. A symbol whose table has no rows produces no summary, which
        /// lets a later file supply it in the callers' loops.
        /// </summary>
        private static IEnumerable<CandleSummaryInfo> SearchCandleSummaryInfo(string sqliteFile, IEnumerable<string> symbols, CCatsMDManager.PeriodType period, bool descend = true)
        {
            IList<CandleSummaryInfo> lst = new List<CandleSummaryInfo>();

            // Count() runs the caller's deferred filter once, and the foreach below runs it again.
            if (symbols != null && symbols.Count() > 0)
            {
                using (var conn = GetSQLConnection(sqliteFile))
                {
                    foreach (var symbol in symbols)
                    {
                        string table = $"t_{symbol}".Replace('.', '_');
                        table = "\"" + table.Replace("\"", "\"\"") + "\"";
                        string sql = descend ? $"select f_date from {table} order by f_date desc limit 1" : $"select f_date from {table} order by f_date asc limit 1";
                        using (var cmm = conn.CreateCommand())
                        {
                            cmm.CommandText = sql;
                            using (var q = cmm.ExecuteReader())
                            {
                                if (q.Read())
                                {
                                    CandleSummaryInfo candlesummary = new CandleSummaryInfo();
                                    candlesummary.SymbolFull = symbol;
                                    candlesummary.Period = period;

                                    var val = q.GetValue(0);
                                    //获取的第一个表为日期
                                    if (val != DBNull.Value && DateTime.TryParseExact(val.ToString(), "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime date))
                                    {
                                        if (descend)
                                        {
                                            candlesummary.LastDate = date;
                                        }
                                        else
                                        {
                                            candlesummary.FirstDate = date;
                                        }
                                    }

                                    lst.Add(candlesummary);
                                }
                            }
                        }
                    }
                }
            }

            return lst;
        }

        /// <summary>
        /// 获取1天K线的汇总信息(不排序，不管重复不重复)
        /// </summary>
        /// <returns></returns>
        public static IDictionary<string, CandleSummaryInfo> GetDayCandleSummaryInfos()
        {
            // Returns null when the folder is missing; an empty folder gives an empty dictionary.
            string dir = System.IO.Path.Combine(_MDRootDir, _MDSubDir_Day);
            if (!System.IO.Directory.Exists(dir))
            {
                return null;
            }

            string[] files = System.IO.Directory.GetFiles(dir, "*.data", System.IO.SearchOption.TopDirectoryOnly);
            if (files == null)
            {
                return null;
            }

            Dictionary<string, CandleSummaryInfo> dic = new Dictionary<string, CandleSummaryInfo>();
            // Files are ordered by the third underscore-separated part of their names, compared as
            // strings; a file name with fewer than three parts throws here.
            IList<string> lst = files.OrderBy(x => System.IO.Path.GetFileNameWithoutExtension(x).Split('_')[2]).ToList();

            foreach (var file in lst)
            {
                // Symbols already found in an earlier file are filtered out, so each FirstDate
                // comes from the first file in sort order whose table has rows.
                var symbols = TraversalSymbols(file).Where(x => !dic.ContainsKey(x));
                foreach (var summary in SearchCandleSummaryInfo(file, symbols, CCatsMDManager.PeriodType.PeriodType_Day, descend: false))
                {
                    dic[summary.SymbolFull] = summary;
                }
            }

            //逆序读取
            Dictionary<string, CandleSummaryInfo> dicDesc = new Dictionary<string, CandleSummaryInfo>();
            // Mirror pass from the last file back, so each LastDate comes from the last file in
            // sort order whose table has rows.
            for (int i = (lst.Count - 1); i >= 0; i--)
            {
                var file = lst[i];
                var symbols = TraversalSymbols(file).Where(x => !dicDesc.ContainsKey(x));
                foreach (var summary in SearchCandleSummaryInfo(file, symbols, CCatsMDManager.PeriodType.PeriodType_Day, descend: true))
                {
                    dicDesc[summary.SymbolFull] = summary;
                }
            }

            // Both passes read the same files with the same row test, so every key in dic is also
            // present in dicDesc.
            foreach (var kv in dic)
            {
                //合并结束时间
                kv.Value.LastDate = dicDesc[kv.Key].LastDate;
            }

            return dic;
        }

        /// <summary>
        /// 获取1分钟K线的汇总信息(不排序，不管重复不重复)
        /// </summary>
        /// <returns></returns>
        public static IDictionary<string, CandleSummaryInfo> GetMin1CandleSummaryInfos()
        {
            // Same two-pass scan as the day version, over the one-minute folder and tagged
            // PeriodType_Min1.
            string dir = System.IO.Path.Combine(_MDRootDir, _MDSubDir_Min1);
            if (!System.IO.Directory.Exists(dir))
            {
                return null;
            }

            string[] files = System.IO.Directory.GetFiles(dir, "*.data", System.IO.SearchOption.TopDirectoryOnly);
            if (files == null)
            {
                return null;
            }

            Dictionary<string, CandleSummaryInfo> dic = new Dictionary<string, CandleSummaryInfo>();
            IList<string> lst = files.OrderBy(x => System.IO.Path.GetFileNameWithoutExtension(x).Split('_')[2]).ToList();
            foreach (var file in lst)
            {
                var symbols = TraversalSymbols(file).Where(x => !dic.ContainsKey(x));
                foreach (var summary in SearchCandleSummaryInfo(file, symbols, CCatsMDManager.PeriodType.PeriodType_Min1, descend: false))
                {
                    dic[summary.SymbolFull] = summary;
                }
            }

            //逆序读取
            Dictionary<string, CandleSummaryInfo> dicDesc = new Dictionary<string, CandleSummaryInfo>();
            for (int i = (lst.Count - 1); i >= 0; i--)
            {
                var file = lst[i];
                var symbols = TraversalSymbols(file).Where(x => !dicDesc.ContainsKey(x));
                foreach (var summary in SearchCandleSummaryInfo(file, symbols, CCatsMDManager.PeriodType.PeriodType_Min1, descend: true))
                {
                    dicDesc[summary.SymbolFull] = summary;
                }
            }

            foreach (var kv in dic)
            {
                //合并结束时间
                kv.Value.LastDate = dicDesc[kv.Key].LastDate;
            }

            return dic;
        }
    }
}
