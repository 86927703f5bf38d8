/*
 * Parses per-account ETF order records from a delimited string held on logged-in sub-accounts of
 * one account type, caches them in a lock-guarded static list and serves lookups by account and
 * symbol. LoadYLGESSETFOrderInfo fills the cache through ParseYLGESSETFOrderInfo, and
 * GetYLGESSETFOrderInfo reads it, so lookups return null until a load has run. The class also
 * hands out a process-wide increasing sequence number and holds a shared ETF list with its own
 * lock object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CATSBizManager_CSharp;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Strategy.ETF;

namespace WCATSWPF.ViewModel.Strategy.GoldETFPremiumDiscount
{
    /// <summary>
    /// The property names match the header field names parsed below. Every value is a string, and a
    /// field absent from the header is left as an empty string.
    /// </summary>
    public class YLGESSETFOrderInfo
    {
        public string etf_id { get; set; }
        public string b_serial_no {get; set;}
        public string cust_id { get; set; }
        public string rsp_code { get; set; }
        public string cust_name { get; set; } 
        public string local_serial_no { get; set; } 
        public string acct_no { get; set; } 
        public string deposit_unit { get; set; } 
        public string rsp_msg { get; set; } 
        public string acct_stock_no { get; set; } 
        public string etf_bind_flag { get; set; }
    }
    public class GoldETFUtils
    {
        private static object _SycnYLGESSETFOrderInfo = new object();
        private static List<YLGESSETFOrderInfo> _YLGESSETFOrderInfos = new List<YLGESSETFOrderInfo> { };
        /// <summary>
        /// Returns the first cached record for the account whose etf_id equals the symbol after
        /// WHelper.RipExchange, or null when none matches.
        /// </summary>
        public static YLGESSETFOrderInfo? GetYLGESSETFOrderInfo(string acct,string symbol)
        {
            lock (_SycnYLGESSETFOrderInfo)
            {
                return _YLGESSETFOrderInfos.FirstOrDefault(x => x.acct_no == acct && x.etf_id == WHelper.RipExchange(symbol));
            }
        }

        /// <summary>
        /// Appends without clearing, so a second call adds the same records again and lookups keep
        /// returning the earliest match. An exception is logged and ends the loop, and records
        /// already added are kept.
        /// </summary>
        public static void LoadYLGESSETFOrderInfo()
        {
            try
            {
                foreach (var acc in CATSBizManager.GetInstance().GetCatsAcctManager().GetSubAcctList().Where(x => CATSBizBase.IsYLGESSAcct(x.acctType) && x.m_bLoginFlag))
                {
                    List<YLGESSETFOrderInfo> infos = ParseYLGESSETFOrderInfo(acc.m_strBranchNameEx);
                    if (infos != null && infos.Count > 0)
                    {
                        lock (_SycnYLGESSETFOrderInfo)
                        {
                            _YLGESSETFOrderInfos.AddRange(infos);
                        }
                    }
                }
            } catch (Exception ex)
            {
                WHelper.AppendEventLog(LogLevel.Error, "LoadYLGESSETFOrderInfo error:" + ex.Message);
            }

        }
        /// <summary>
        /// Header field names; ParseYLGESSETFOrderInfo looks up each one's column position in the
        /// header row.
        /// </summary>
        public static readonly string etf_id = "etf_id";
        public static readonly string b_serial_no = "b_serial_no";
        public static readonly string rsp_code = "rsp_code";
        public static readonly string cust_id = "cust_id";
        public static readonly string cust_name = "cust_name";
        public static readonly string local_serial_no = "local_serial_no";
        public static readonly string acct_no = "acct_no";
        public static readonly string deposit_unit = "deposit_unit";
        public static readonly string rsp_msg = "rsp_msg";
        public static readonly string acct_stock_no = "acct_stock_no";
        public static readonly string etf_bind_flag = "etf_bind_flag";


        /// <summary>
        /// The input holds a header part and a data part separated by '∧'. The header lists names
        /// separated by '｜'. Records in the data part are separated by '｜', and their fields are
        /// separated by 'ˇ' and matched to names by position. For example,
        /// "etf_id｜acct_no｜∧E1ˇA1｜E2ˇA2｜" yields two records. Null input or a missing '∧' gives an
        /// empty list.
        /// </summary>
        private static List<YLGESSETFOrderInfo> ParseYLGESSETFOrderInfo(string input)
        {
            List<YLGESSETFOrderInfo> items = new List<YLGESSETFOrderInfo>();

            if (input == null)
                return items;

            // 根据"∧"分割输入数据中的标题行和数据行
            var input_split = input.Split(new char[] { '∧' });
            if (input_split.Length < 2)
                return items;


            // 提取标题行，从不包含最后一个字符的字符串中获取
            var header = input_split[0].TrimEnd('｜').Split(new char[] { '｜' });

            var values = input_split[1]
                            .Split(new[] { '｜' }, StringSplitOptions.RemoveEmptyEntries)
                            .ToList();



            // A record with fewer fields than the header ends the loop early, returning only the
            // records parsed before it; fields beyond the header count are ignored.
            foreach (var v in values)
            {
                // 按"ˇ"分割数据条目
                var value = v.Split(new char[] { 'ˇ' }).ToArray();

                // 确保数据值条数和标题字段数量一致

                if (value.Length < header.Length)
                    return items;


                YLGESSETFOrderInfo item = new YLGESSETFOrderInfo
                {
                    etf_id = Array.IndexOf(header, etf_id) != -1 ? value[Array.IndexOf(header, etf_id)] : "",
                    b_serial_no = Array.IndexOf(header, b_serial_no) != -1 ? value[Array.IndexOf(header, b_serial_no)] : "",
                    cust_id = Array.IndexOf(header, cust_id) != -1 ? value[Array.IndexOf(header, cust_id)] : "",
                    rsp_code = Array.IndexOf(header, rsp_code) != -1 ? value[Array.IndexOf(header, rsp_code)] : "",
                    cust_name = Array.IndexOf(header, cust_name) != -1 ? value[Array.IndexOf(header, cust_name)] : "",
                    local_serial_no = Array.IndexOf(header, local_serial_no) != -1 ? value[Array.IndexOf(header, local_serial_no)] : "",
                    acct_no = Array.IndexOf(header, acct_no) != -1 ? value[Array.IndexOf(header, acct_no)] : "",
                    deposit_unit = Array.IndexOf(header, deposit_unit) != -1 ? value[Array.IndexOf(header, deposit_unit)] : "",
                    rsp_msg = Array.IndexOf(header, rsp_msg) != -1 ? value[Array.IndexOf(header, rsp_msg)] : "",
                    acct_stock_no = Array.IndexOf(header, acct_stock_no) != -1 ? value[Array.IndexOf(header, acct_stock_no)] : "",
                    etf_bind_flag = Array.IndexOf(header, etf_bind_flag) != -1 ? value[Array.IndexOf(header, etf_bind_flag)] : ""
                };

                items.Add(item);
            }
            return items;
        }

        private static object _reqIdLock = new object();
        private static long _reqId = 0;

        /// <summary>
        /// Increments under its own lock, so concurrent callers get distinct values; the first call
        /// returns 1.
        /// </summary>
        public static long GetNextSequence()
        {
            lock (_reqIdLock)
            {
                _reqId++;
                return _reqId;
            }
        }

        /// <summary>
        /// Static ETF list shared across the application, with SyncETFList as its companion lock
        /// object.
        /// </summary>
        public static object SyncETFList = new object();
        public static List<ETFInfoViewModel> ETFList = new List<ETFInfoViewModel>();
    }
}
