/*
 * Loads reference data for ETF arbitrage and turns index weights into per-stock share quantities.
 * An ETF is mapped to its tracked index by a financial-data SQL query, and the index's constituent
 * weights come from the Tushare Pro index_weight API over HTTP. Each weight is then multiplied by
 * the ETF's creation-unit market value and divided by the constituent's end-of-day close, with
 * closes rescaled by adjustment factors. getIndexWeight is the entry point: it returns cached
 * quantities or starts a background loadIndexWeightQty, which calls getIndexSymbol,
 * loadIndexWeightFromTushare, getLastTradeDayInPreviousMonth, loadETFMarketValue and
 * loadIndexComponentsEODPrice in that order. Separate static members fetch Shanghai ETF creation
 * and redemption limits into a static dictionary and look them up by code.
 */
using CATSBizManager_CSharp;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Strategy.PythonBackTest;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Const;
using System.Text.Json;
using System.Net.Http;

namespace WCATSWPF.ViewModel.Strategy.ETF
{
    /// <summary>
    /// All caches live on the one instance handed out by getInstance. Entries are only added or
    /// overwritten here, never cleared, so loaded data persists for the life of that instance.
    /// </summary>
    internal class ExteneralDataHelper
    {
        private static ExteneralDataHelper instance;
        /// <summary>
        /// Maps an index code to constituent code, then to a (weight date, weight percent) pair. It
        /// is replaced per index by initIndexWeight.
        /// </summary>
        private Dictionary<string, Dictionary<string, System.Tuple<string, float>>> indexWeight = new Dictionary<string, Dictionary<string, System.Tuple<string, float>>>();
        /// <summary>
        /// Holds the ETF symbols whose loadIndexWeightQty is in progress. While a symbol is
        /// present, getIndexWeight returns null for it. Reads and writes inside loadIndexWeightQty
        /// take indexWeightLoadingLock.
        /// </summary>
        private Dictionary<string, bool> indexWeightLoading = new Dictionary<string, bool>();
        /// <summary>
        /// Counts finished load attempts per ETF. It is incremented in loadIndexWeightQty's finally
        /// block whether the load succeeded or not, and getIndexWeight stops starting loads once
        /// the count reaches 10.
        /// </summary>
        private Dictionary<string, int> indexWeightLoadTimes = new Dictionary<string, int>();
        private readonly object indexWeightLoadingLock = new object();
        /// <summary>
        /// Keyed by exchange trade code plus ".SH". GetETFUpperLimitData fills it and GetSHETFInfo
        /// reads it.
        /// </summary>
        public static Dictionary<string, ResultItem> SHETFInfoDic = new Dictionary<string, ResultItem>();
        private static object SHETFInfoLock = new object();

        /// <summary>
        /// loadSystemParam returns this value only when the global system parameters have no entry
        /// under tushareProTokenKey.
        /// </summary>
        private string tushareProTokenDefault = "YOUR_TUSHARE_PRO_TOKEN";
        private string tushareProTokenKey = "ALGO.ETFArbitrage.TusharePro.Token";

        /// <summary>
        /// Caches ETF-to-index codes. An entry is written only when the query returned at least one
        /// row, so an ETF with no row is queried again on each call.
        /// </summary>
        private Dictionary<string, string> etfToIndexDict = new Dictionary<string, string>();

        /// <summary>
        /// Holds the creation-unit market value per ETF. It is keyed by symbol only, not by date,
        /// so the first successfully loaded date is reused for every later date.
        /// </summary>
        private Dictionary<string, float> etfMarketValueDict = new Dictionary<string, float>();
        /// <summary>
        /// Holds the close per security code, possibly rescaled by an adjustment-factor ratio. It
        /// is keyed by code only, so a code already present is skipped by both price loaders
        /// whatever date is asked for.
        /// </summary>
        private Dictionary<string, float> eodPriceDict = new Dictionary<string, float>();
        /// <summary>
        /// Final output of loadIndexWeightQty: ETF symbol, then constituent code, then share
        /// quantity. getIndexWeight returns these inner dictionaries directly.
        /// </summary>
        private Dictionary<string, Dictionary<string, float>> indexWeightQty = new Dictionary<string, Dictionary<string, float>>();
        private ExteneralDataHelper()
        {
        }
        /// <summary>
        /// Creates the instance on the first call and returns that same object on every later call.
        /// </summary>
        public static ExteneralDataHelper getInstance()
        {
            if (instance == null)
            {
                instance = new ExteneralDataHelper();
            }
            return instance;
        }

        /// <summary>
        /// Doubles single quotes so a value can sit inside a quoted SQL literal; for example O'X
        /// becomes O''X. A null input gives null.
        /// </summary>
        private static string escapeSql(string value)
        {
            return value?.Replace("'", "''");
        }

        /// <summary>
        /// Runs the MD client initialization only when HasInit is false. If initialization reports
        /// failure it logs an error but still returns BizInstance, which is why every caller checks
        /// the result for null.
        /// </summary>
        public static async Task<CATSBizManager> getFDBizManager()
        {
            if (!WCATSWPF.ViewModel.Strategy.PythonBackTest.MDClientBizManager.HasInit)
            {
                bool ret = await InitMDClientBizManager();
                if (!ret)
                {
                    WHelper.AppendEventLog(Const.LogLevel.Error, "Error.InitMDClientBizManager.");
                }
            }
            return WCATSWPF.ViewModel.Strategy.PythonBackTest.MDClientBizManager.BizInstance;
        }
        /// <summary>
        /// Turns the callback-style Init into an awaitable Task that completes with the callback's
        /// bool. The message is discarded, and TrySetResult ignores any callback after the first.
        /// </summary>
        private static Task<bool> InitMDClientBizManager()
        {
            TaskCompletionSource<bool> tcs = new TaskCompletionSource<bool>();
            MDClientBizManager.Init(delegate (bool ret, string msg)
            {
                tcs.TrySetResult(ret);
            }
            );
            return tcs.Task;
        }

        /// <summary>
        /// Uses the first cell of the first row returned for this ETF and the fixed relation type
        /// code. It returns "" when there is no biz manager, a non-zero return code or no rows.
        /// </summary>
        public async Task<string> getIndexSymbol(string etfSymbol)
        {
            if (etfToIndexDict.ContainsKey(etfSymbol))
            {
                return etfToIndexDict[etfSymbol];
            }
            string ret = "";
            CATSBizManager bizManager = await getFDBizManager();
            if (bizManager != null)
            {
                string sql = "select s_info_ralatedcode from RalatedSecuritiesCode where s_info_windcode='" + escapeSql(etfSymbol) + "' and s_relation_typcode='115003001'"; //ETFJJGSRELETION...（115003001）
                List<string> paramNames = new List<string>();
                List<string> paramValues = new List<string>();
                CRetVal<CATSFDData> qryResult = await CATSAwaitAdapter.QueryFDData(sql, paramNames, paramValues, bizManager);
                if (qryResult.nRetCode == 0)
                {
                    if (qryResult.retVal?.TableData?.Count > 0)
                    {
                        ret = qryResult.retVal.TableData[0][0];
                        etfToIndexDict[etfSymbol] = ret;
                        WHelper.AppendEventLog(Const.LogLevel.Info, "getIndexSymbol:" + etfSymbol + ":" + ret);
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Returns close × adjustment ratio × creationRedemptionUnit. For example, close 4.0,
        /// factor on the date 1.2 and newest factor 1.5 give a ratio of 0.8, so a unit of 1,000,000
        /// yields 3,200,000. A result of 0 is never cached, so a failed load is tried again.
        /// </summary>
        public async Task<float> loadETFMarketValue(string etfSymbol, string tradeDate, int creationRedemptionUnit = 0)
        {
            if (etfMarketValueDict.ContainsKey(etfSymbol))
            {
                return etfMarketValueDict[etfSymbol];
            }
            float ret = 0;
            CATSBizManager bizManager = await getFDBizManager();
            if (bizManager != null)
            {
                string sql = $"select s_dq_close, s_dq_adjfactor from ChinaClosedFundEODPrice where s_info_windcode='{escapeSql(etfSymbol)}' and trade_dt='{escapeSql(tradeDate)}'";
                List<string> paramNames = new List<string>();
                List<string> paramValues = new List<string>();
                // With a unit of zero or less no query runs and 0 is returned, which
                // loadIndexWeightQty treats as failure.
                if (creationRedemptionUnit > 0)
                {
                    CRetVal<CATSFDData> qryResult = await CATSAwaitAdapter.QueryFDData(sql, paramNames, paramValues, bizManager);
                    if ((qryResult != null) && (qryResult.nRetCode == 0))
                    {
                        if (qryResult.retVal?.TableData?.Count > 0)
                        {
                            float s_dq_close = 0;
                            if (float.TryParse(qryResult.retVal.TableData[0][0], out s_dq_close))
                            {
                                float s_dq_adjfactor = 1;
                                float s_dq_adjfactor_latest = 0;
                                // The ratio is computed only when the factor on the trade date
                                // parses as a positive number. Otherwise the factor stays 1 and
                                // the raw close is used.
                                if (float.TryParse(qryResult.retVal.TableData[0][1], out s_dq_adjfactor_latest) && s_dq_adjfactor_latest > 0)
                                {
                                    // Takes the fund's newest adjustment factor over all dates.
                                    // The rownum filter around the date-descending subquery keeps
                                    // only the top row.
                                    sql = $"select * from (select s_dq_adjfactor from ChinaClosedFundEODPrice where s_info_windcode='{escapeSql(etfSymbol)}' order by trade_dt desc) where rownum<=1";
                                    qryResult = await CATSAwaitAdapter.QueryFDData(sql, paramNames, paramValues, bizManager);
                                    if ((qryResult != null) && qryResult.nRetCode == 0)
                                    {
                                        if (qryResult.retVal?.TableData?.Count > 0)
                                        {
                                            float s_dq_adjfactor_prev = 0;
                                            if (float.TryParse(qryResult.retVal.TableData[0][0], out s_dq_adjfactor_prev) && s_dq_adjfactor_prev > 0)
                                            {
                                                // Puts the historical close on the basis of the
                                                // newest factor. If this query fails or returns
                                                // nothing, the factor stays 1.
                                                s_dq_adjfactor = s_dq_adjfactor_latest / s_dq_adjfactor_prev;
                                            }
                                        }
                                        else
                                        {
                                            WHelper.AppendEventLog(Const.LogLevel.Warn, "Error.loadETFMarketValue.adj.No Data." + etfSymbol + "," + tradeDate);
                                        }
                                    }
                                    else
                                    {
                                        WHelper.AppendEventLog(Const.LogLevel.Warn, $"Error.loadETFMarketValue.adj.nRetCode Not Right.{etfSymbol},{tradeDate},{qryResult?.nRetCode}");
                                    }
                                }
                                ret = s_dq_close * s_dq_adjfactor * creationRedemptionUnit;
                                etfMarketValueDict[etfSymbol] = ret;
                            }
                        }
                        else
                        {
                            WHelper.AppendEventLog(Const.LogLevel.Warn, "Error.loadETFMarketValue.No Data." + etfSymbol + "," + tradeDate);
                        }
                    }
                    else
                    {
                        WHelper.AppendEventLog(Const.LogLevel.Warn, $"Error.loadETFMarketValue.nRetCode Not Right.{etfSymbol},{tradeDate},{qryResult?.nRetCode}");
                    }
                }
            }
            return ret;
        }
        /// <summary>
        /// Loads closes for the ETF's own components that are not cached yet, for the given date.
        /// It then rescales each close by the ratio of its factor on that date to the newest factor
        /// found in a second query.
        /// </summary>
        public async Task loadComponentEODPrice(ETFInfoViewModel ETFInfo, string tradeDate)
        {
            string symbols = "";
            // Builds a SQL IN list such as 'A','B' from uncached codes only. If every code is
            // cached the list stays empty and no query runs.
            ETFInfo?.Components?.ForEach(x =>
            {
                if (!eodPriceDict.ContainsKey(x.SymbolFull))
                {
                    if (symbols == "")
                    {
                        symbols += "'" + escapeSql(x.SymbolFull) + "'";
                    }
                    else
                    {
                        symbols += ",";
                        symbols += "'" + escapeSql(x.SymbolFull) + "'";
                    }
                }
            });
            if (symbols != "")
            {
                CATSBizManager bizManager = await getFDBizManager();
                if (bizManager != null)
                {
                    Dictionary<string, float> s_dq_adjfactor_dict = new Dictionary<string, float>();
                    string sql = $"select s_info_windcode, s_dq_close, s_dq_adjfactor from AShareEODPrices where s_info_windcode in ({symbols}) and trade_dt='{escapeSql(tradeDate)}'";
                    List<string> paramNames = new List<string>();
                    List<string> paramValues = new List<string>();
                    CRetVal<CATSFDData> qryResult = await CATSAwaitAdapter.QueryFDData(sql, paramNames, paramValues, bizManager);
                    if ((qryResult != null) && (qryResult.nRetCode == 0))
                    {
                        // Rows whose close does not parse are skipped, and a factor is recorded
                        // only for rows whose close parsed.
                        qryResult.retVal.TableData?.ForEach(x =>
                        {
                            float tmp = 0;
                            if (float.TryParse(x[1], out tmp))
                            {
                                eodPriceDict[x[0]] = tmp;
                                float tmp2 = 0;
                                if (float.TryParse(x[2], out tmp2))
                                {
                                    s_dq_adjfactor_dict[x[0]] = tmp2;
                                }
                            }
                        });
                        if (s_dq_adjfactor_dict.Count > 0)
                        {
                            Dictionary<string, int> symbolsDone = new Dictionary<string, int>();
                            // The row limit equals the component count and rows are ordered by
                            // date only. A code is therefore rescaled only if one of its rows
                            // falls inside that limit.
                            sql = $"select * from (select s_info_windcode, s_dq_close, s_dq_adjfactor from AShareEODPrices where s_info_windcode in ({symbols}) order by trade_dt desc) where rownum<={ETFInfo?.Components?.Count}";
                            WHelper.AppendEventLog(Const.LogLevel.Info, $"Info.loadComponentEODPrice.sql.{sql}");
                            qryResult = await CATSAwaitAdapter.QueryFDData(sql, paramNames, paramValues, bizManager);
                            if ((qryResult != null) && (qryResult.nRetCode == 0))
                            {
                                qryResult.retVal.TableData?.ForEach(x =>
                                {
                                    float tmp = 0;
                                    if (float.TryParse(x[2], out tmp))
                                    {
                                        // Rows arrive newest first and symbolsDone lets each code
                                        // be adjusted once, so the newest differing factor is the
                                        // one used. For example, close 10 with factor 2 on the
                                        // date and newest factor 4 becomes 5. Codes whose factor
                                        // is unchanged keep the raw close.
                                        if (s_dq_adjfactor_dict.ContainsKey(x[0]) && eodPriceDict.ContainsKey(x[0]) && !symbolsDone.ContainsKey(x[0]) && s_dq_adjfactor_dict[x[0]] != tmp)
                                        {
                                            eodPriceDict[x[0]] = eodPriceDict[x[0]] * s_dq_adjfactor_dict[x[0]] / tmp;
                                            symbolsDone[x[0]] = 1;
                                            WHelper.AppendEventLog(Const.LogLevel.Info, $"Info.loadComponentEODPrice.s_dq_adjfactor_dict.{ETFInfo.ETFSymbol},{x[0]},{eodPriceDict[x[0]]},{s_dq_adjfactor_dict[x[0]]},{tmp}");
                                        }
                                    }
                                });
                            }
                        }
                    }
                    else
                    {
                        WHelper.AppendEventLog(Const.LogLevel.Error, $"Error.loadComponentEODPrice.nRetCode Not Right.{ETFInfo.ETFSymbol},{tradeDate},{qryResult?.nRetCode}");
                    }
                }
            }
        }
        /// <summary>
        /// Does the same work as loadComponentEODPrice for a plain list of codes and is used by
        /// loadIndexWeightQty. It additionally skips result rows with fewer than three columns, and
        /// stocks must not be null.
        /// </summary>
        public async Task loadIndexComponentsEODPrice(List<string> stocks, string tradeDate)
        {
            string symbols = "";
            stocks.ForEach(x =>
            {
                if (!eodPriceDict.ContainsKey(x))
                {
                    if (symbols == "")
                    {
                        symbols += "'" + escapeSql(x) + "'";
                    }
                    else
                    {
                        symbols += ",";
                        symbols += "'" + escapeSql(x) + "'";
                    }
                }
            });
            if (symbols != "")
            {
                CATSBizManager bizManager = await getFDBizManager();
                if (bizManager != null)
                {
                    Dictionary<string, float> s_dq_adjfactor_dict = new Dictionary<string, float>();
                    string sql = $"select s_info_windcode, s_dq_close, s_dq_adjfactor from AShareEODPrices where s_info_windcode in ({symbols}) and trade_dt='{escapeSql(tradeDate)}'";
                    List<string> paramNames = new List<string>();
                    List<string> paramValues = new List<string>();
                    CRetVal<CATSFDData> qryResult = await CATSAwaitAdapter.QueryFDData(sql, paramNames, paramValues, bizManager);
                    if ((qryResult != null) && (qryResult.nRetCode == 0))
                    {
                        qryResult.retVal.TableData?.ForEach(x =>
                        {
                            if (x == null || x.Count < 3)
                            {
                                WHelper.AppendEventLog(Const.LogLevel.Warn, $"Error.loadComponentEODPrice.Result Not Right.TableData is null or Col Count<3");
                                return;
                            }
                            float tmp = 0;
                            if (float.TryParse(x[1], out tmp))
                            {
                                eodPriceDict[x[0]] = tmp;
                                float tmp2 = 0;
                                if (float.TryParse(x[2], out tmp2))
                                {
                                    s_dq_adjfactor_dict[x[0]] = tmp2;
                                }
                            }
                        });
                        if (s_dq_adjfactor_dict.Count > 0)
                        {
                            Dictionary<string, int> symbolsDone = new Dictionary<string, int>();
                            // The row limit is the number of requested codes, and ordering is by
                            // date across all of them.
                            sql = $"select * from (select s_info_windcode, s_dq_close, s_dq_adjfactor from AShareEODPrices where s_info_windcode in ({symbols}) order by trade_dt desc) where rownum<={stocks.Count}";
                            qryResult = await CATSAwaitAdapter.QueryFDData(sql, paramNames, paramValues, bizManager);
                            if ((qryResult != null) && (qryResult.nRetCode == 0))
                            {
                                qryResult.retVal.TableData?.ForEach(x =>
                                {
                                    float tmp = 0;
                                    if (float.TryParse(x[2], out tmp))
                                    {
                                        if (s_dq_adjfactor_dict.ContainsKey(x[0]) && eodPriceDict.ContainsKey(x[0]) && !symbolsDone.ContainsKey(x[0]) && s_dq_adjfactor_dict[x[0]] != tmp)
                                        {
                                            eodPriceDict[x[0]] = eodPriceDict[x[0]] * s_dq_adjfactor_dict[x[0]] / tmp;
                                            symbolsDone[x[0]] = 1;
                                            WHelper.AppendEventLog(Const.LogLevel.Info, $"Info.loadComponentEODPrice.sql.{x[0]},{eodPriceDict[x[0]]},{s_dq_adjfactor_dict[x[0]] / tmp}");
                                        }
                                    }
                                });
                            }
                            else
                            {
                                WHelper.AppendEventLog(Const.LogLevel.Error, $"Error.loadComponentEODPrice.s_dq_adjfactor_dict.nRetCode Not Right.{qryResult?.nRetCode}");
                            }
                        }
                    }
                    else
                    {
                        WHelper.AppendEventLog(Const.LogLevel.Error, $"Error.loadComponentEODPrice.nRetCode Not Right.{tradeDate},{qryResult?.nRetCode}");
                    }
                }
            }
        }
        /// <summary>
        /// Never blocks. It returns cached quantities, or returns null and may start a background
        /// load, so callers must call again later. It returns null for an empty symbol, while a
        /// load for that symbol is running, and permanently once 10 attempts have finished without
        /// a result.
        /// </summary>
        public Dictionary<string, float> getIndexWeight(ETFInfoViewModel ETFInfo, string tradeDate = "")
        {
            string etfSymbol = ETFInfo.ETFSymbol;
            if (etfSymbol == "")
            {
                return null;
            }
            if (indexWeightLoading.ContainsKey(etfSymbol))
            {
                return null;
            }
            if (indexWeightQty.ContainsKey(etfSymbol))
            {
                return indexWeightQty[etfSymbol];
            }
            // Amounts to: no attempts recorded yet, or fewer than 10.
            if (!indexWeightLoadTimes.ContainsKey(etfSymbol) || indexWeightLoadTimes.ContainsKey(etfSymbol) && indexWeightLoadTimes[etfSymbol] < 10)
            {
                lock (indexWeightLoadingLock)
                {
                    // The task only starts the load; the in-progress flag is set inside
                    // loadIndexWeightQty. Two close calls can therefore both start tasks, and
                    // TryAdd there lets only one of them do the work.
                    Task.Factory.StartNew(() => loadIndexWeightQty(ETFInfo, tradeDate));
                }
            }
            return null;
        }
        /// <summary>
        /// Runs as async void with all exceptions caught inside. Any early return leaves
        /// indexWeightQty without an entry, so a later getIndexWeight can retry until the attempt
        /// limit is reached.
        /// </summary>
        private async void loadIndexWeightQty(ETFInfoViewModel ETFInfo, string tradeDate = "")
        {
            string etfSymbol = ETFInfo.ETFSymbol;
            bool started = false;
            try
            {
                lock (indexWeightLoadingLock)
                {
                    // TryAdd returns false when another load for this symbol is already running.
                    // In that case nothing is loaded, but the finally block still counts an
                    // attempt.
                    started = indexWeightLoading.TryAdd(etfSymbol, true);
                }
                if (started)
                {
                    string indexSymbol = await getIndexSymbol(etfSymbol);
                    if (indexSymbol?.Length > 0)
                    {
                        // Makes a synchronous HTTP call that fills indexWeight under the index
                        // code. The lines below check whether that produced any weights.
                        loadIndexWeightFromTushare(indexSymbol, tradeDate);
                    }
                    // An empty index code is never a key here, so an unmapped ETF ends at this
                    // point.
                    if (!indexWeight.ContainsKey(indexSymbol))
                    {
                        return;
                    }
                    if (indexWeight[indexSymbol].Count == 0)
                    {
                        return;
                    }
                    // initIndexWeight keeps entries from one date, so the first entry's date
                    // stands for the whole set.
                    string weightDate = indexWeight[indexSymbol].Values.First().Item1;//tradeDate 是最近调整的日期
                    WHelper.AppendEventLog(Const.LogLevel.Warn, $"loadIndexWeightQty.{etfSymbol}, {indexSymbol}, {weightDate}");
                    string lastTradeDayInPreviousMonth = await getLastTradeDayInPreviousMonth();
                    // Prefers the last trading day before the current month, as found in the index
                    // price table, when that lookup returns a non-empty date that differs.
                    if (lastTradeDayInPreviousMonth != "" && lastTradeDayInPreviousMonth != weightDate)
                    {
                        weightDate = lastTradeDayInPreviousMonth;
                        WHelper.AppendEventLog(Const.LogLevel.Warn, $"weightDate adjust to last trade day in previous month.{etfSymbol}, {indexSymbol}, {weightDate}");
                    }
                    double mv = await loadETFMarketValue(etfSymbol, weightDate, ETFInfo.CreationRedemptionUnit);
                    if (mv <= 0)
                    {
                        return;
                    }
                    Dictionary<string, System.Tuple<string, float>> weightDict = indexWeight[indexSymbol];
                    //load index components EODprice
                    List<string> stocks = weightDict.Keys.ToList();
                    await loadIndexComponentsEODPrice(stocks, weightDate);
                    Dictionary<string, float> etfComponentsQty = new Dictionary<string, float>();
                    foreach (KeyValuePair<string, System.Tuple<string, float>> p in weightDict)
                    {
                        if (eodPriceDict.ContainsKey(p.Key))
                        {
                            // Quantity = market value × weight percent / close / 100. For example,
                            // 3,200,000 × 2.5 / 20 / 100 = 4,000 shares. Constituents with no
                            // close are left out of the result.
                            etfComponentsQty[p.Key] = (float)(mv * p.Value.Item2 / eodPriceDict[p.Key] / 100);//100%
                        }
                    }
                    // From here on getIndexWeight returns this dictionary without loading again.
                    indexWeightQty[etfSymbol] = etfComponentsQty;
                }
            }
            catch (Exception ex)
            {
                WHelper.AppendEventLog(Const.LogLevel.Error, "Exception.loadIndexWeightQty." + ex.Message);
            }
            finally
            {
                // Clears the in-progress flag only when this call set it, so a skipped duplicate
                // call cannot clear another call's flag. Every call counts one attempt.
                lock (indexWeightLoadingLock)
                {
                    if (started && indexWeightLoading.ContainsKey(ETFInfo.ETFSymbol))
                    {
                        indexWeightLoading.Remove(ETFInfo.ETFSymbol);
                    }
                    if (!indexWeightLoadTimes.ContainsKey(ETFInfo.ETFSymbol))
                    {
                        indexWeightLoadTimes[ETFInfo.ETFSymbol] = 0;
                    }
                    indexWeightLoadTimes[ETFInfo.ETFSymbol] = indexWeightLoadTimes[ETFInfo.ETFSymbol] + 1;
                }
            }
        }
        /// <summary>
        /// Reads from the global system parameters and returns defaultValue when the key is absent.
        /// </summary>
        private string loadSystemParam(string key, string defaultValue)
        {
            IDictionary<string, string> GlobalSystemParam = GlobalHelper.GetInstance().GlobalSystemParam;
            if (GlobalSystemParam.ContainsKey(key)) { return GlobalSystemParam[key]; }
            return defaultValue;
        }
        /// <summary>
        /// Builds the first day of the current month as yyyyMM01 and returns the newest trade_dt
        /// before it for a fixed index code. It returns "" when there is no biz manager, no row, a
        /// bad return code or an exception.
        /// </summary>
        private async Task<string> getLastTradeDayInPreviousMonth()
        {
            string tradeDate = "";
            try
            {
                CATSBizManager bizManager = await ExteneralDataHelper.getFDBizManager();
                if (bizManager != null)
                {
                    DateTime dt = DateTime.Now;
                    string date = dt.ToString("yyyyMM");
                    date += "01";
                    string sql = "select * from (select trade_dt from AIndexEODPrices where s_info_windcode='000016.SH' and trade_dt<'" + date + "' order by trade_dt desc) where rownum<=1";
                    List<string> paramNames = new List<string>();
                    List<string> paramValues = new List<string>();
                    CRetVal<CATSFDData> qryResult = await CATSAwaitAdapter.QueryFDData(sql, paramNames, paramValues, bizManager);
                    if (qryResult != null && qryResult.nRetCode == 0)
                    {
                        // The rownum filter allows at most one row. Any row with at least one
                        // column supplies the date.
                        qryResult.retVal.TableData?.ForEach(delegate (List<string> x)
                        {
                            if (x != null && x.Count > 0)
                            {
                                tradeDate = x[0];
                            }
                            else
                            {
                                WHelper.AppendEventLog(Const.LogLevel.Warn, $"Error.getLastTradeDayInLastMonth.Result Not Right.TableData is null or Col Count<1");
                            }
                        });
                    }
                    else
                    {
                        WHelper.AppendEventLog(Const.LogLevel.Warn, $"Error.getLastTradeDayInLastMonth.nRetCode Not Right.{qryResult.nRetCode}");
                    }
                }
            }
            catch (Exception ex)
            {
                WHelper.AppendEventLog(Const.LogLevel.Warn, "Error.getLastTradeDayInLastMonth.nRetCode Not Right." + ex.Message);
            }
            return tradeDate;
        }
        /// <summary>
        /// Returns the first day of the month before a yyyyMMdd string, and ignores the day.
        /// January rolls back to December of the previous year, and months below 10 get a leading
        /// zero. An empty input means today, and a non-numeric input gives "".
        /// </summary>
        private string getStartDate(string tradeDate)
        {
            string tmp = "";
            if (tradeDate == "")
            {
                tradeDate = DateTime.Now.ToString("yyyyMMdd");
            }
            int tradeDateInt = 0;
            if (int.TryParse(tradeDate, out tradeDateInt))
            {
                int year = tradeDateInt / 10000;
                int month = tradeDateInt % 10000 / 100;
                int newYear = year;
                int newMonth = month - 1;
                if (month == 1)
                {
                    newYear = year - 1;
                    newMonth = 12;
                }
                if (newMonth < 10)
                {
                    tmp = $"{newYear}0{newMonth}01";
                }
                else
                {
                    tmp = $"{newYear}{newMonth}01";
                }
            }
            return tmp;
        }
        /// <summary>
        /// First asks for weights over the whole previous calendar month. If that fails or has no
        /// items, it steps back up to 12 times. Each step asks for the window from the first day of
        /// the month before tradeDate up to tradeDate, and then moves tradeDate to that start. Only
        /// the first non-empty response is stored, through initIndexWeight.
        /// </summary>
        private void loadIndexWeightFromTushare(string symbol, string tradeDate = "")
        {
            string token = loadSystemParam(tushareProTokenKey, tushareProTokenDefault);
            string param = "";

            DateTime dtCurrentMonth = DateTime.Now;
            dtCurrentMonth = dtCurrentMonth.AddDays(1 - DateTime.Now.Day); //本月第一天  
            dtCurrentMonth = dtCurrentMonth.AddMonths(-1); //上月第一天
            // Formatting as a long date and parsing back drops the time of day, so only the
            // calendar date remains.
            dtCurrentMonth = Convert.ToDateTime(dtCurrentMonth.ToLongDateString());//转为常用日期格式  
            string startDate = dtCurrentMonth.ToString("yyyyMMdd");

            DateTime dtLastMonth = DateTime.Now;
            dtLastMonth = dtLastMonth.AddDays(1 - DateTime.Now.Day); //本月第一天
            dtLastMonth = dtLastMonth.AddDays(-1);  //上月最后一天 
            dtLastMonth = Convert.ToDateTime(dtLastMonth.ToLongDateString());//转为常用日期格式  
            string endDate = dtLastMonth.ToString("yyyyMMdd");

            param = $"\"index_code\":\"{symbol}\", \"start_date\":\"{startDate}\", \"end_date\":\"{endDate}\"";
            param = "{" + param + "}";
            TushareProResponseJson respJson = tushareProDataAccess("index_weight", token, param);
            // Any of a null response, a non-zero code or an empty item list triggers the
            // month-by-month fallback.
            if (respJson == null || respJson.code != 0 || respJson.data.items.Count == 0)
            {
                //往前调12个月
                for (int i = 0; i < 12; i++)
                {
                    startDate = getStartDate(tradeDate);
                    if (startDate == "")
                    {
                        WHelper.AppendEventLog(Const.LogLevel.Warn, $"Error.loadIndexWeight.startDate is NULL.");
                        return;
                    }
                    // When tradeDate was passed as "", the first fallback request has an empty
                    // end_date, although getStartDate uses today to pick its start.
                    param = $"\"index_code\":\"{symbol}\", \"start_date\":\"{startDate}\", \"end_date\":\"{tradeDate}\"";
                    param = "{" + param + "}";
                    respJson = tushareProDataAccess("index_weight", token, param);
                    if (respJson == null || respJson.code != 0 || respJson.data.items.Count == 0)
                    {
                        // The next window ends where this one started, so each failed step moves
                        // exactly one month earlier.
                        tradeDate = startDate;
                        WHelper.AppendEventLog(Const.LogLevel.Warn, $"Warn.loadIndexWeight.respJson Not Right.i={i}");
                    }
                    else
                    {
                        initIndexWeight(symbol, respJson.data.items);
                        break;
                    }
                }
            }
            else
            {
                initIndexWeight(symbol, respJson.data.items);
            }
        }
        /// <summary>
        /// Reads column 1 as the constituent code, column 2 as the date (yyyyMMdd strings sort in
        /// date order) and column 3 as the weight. The first parsable row fixes the date, and new
        /// codes are accepted only at the current date. An existing code moves to a later date when
        /// one appears, which also moves the current date. Rows whose weight does not parse are
        /// ignored.
        /// </summary>
        private void initIndexWeight(string symbol, List<List<string>> items)
        {
            Dictionary<string, System.Tuple<string, float>> dict = new Dictionary<string, System.Tuple<string, float>>();
            string trade_date = string.Empty;
            items.ForEach(x =>
            {
                float tmp = 0;
                if (float.TryParse(x[3], out tmp))
                {
                    if (dict.ContainsKey(x[1]))
                    {
                        if (string.Compare(x[2], dict[x[1]].Item1) > 0)
                        {
                            dict[x[1]] = new System.Tuple<string, float>(x[2], tmp);
                            trade_date = x[2];
                        }
                    }
                    else
                    {
                        if (trade_date == string.Empty || trade_date == x[2])
                        {
                            dict[x[1]] = new System.Tuple<string, float>(x[2], tmp);
                            trade_date = x[2];
                        }
                    }
                }
            });
            indexWeight[symbol] = dict;
        }
        /// <summary>
        /// Newtonsoft fills these fields by matching JSON property names. data.items holds rows of
        /// strings in the order listed by data.fields.
        /// </summary>
        class TushareProResponseJson
        {
            public string request_id;
            public int code;
            public string msg;
            public string fields;
            public TushareProResponseJsonData data;
        }
        class TushareProResponseJsonData
        {
            public List<string> fields;
            public List<List<string>> items;
        }
        /// <summary>
        /// Holds one Shanghai ETF listing. GetETFUpperLimitData fills only the trade code, creation
        /// limit, redemption limit and creation-redemption unit.
        /// </summary>
        public class ResultItem
        {
            public string NAV { get; set; }
            public string TRADING_DAY { get; set; }
            public string FILE_ID { get; set; }
            public string CREATION_REDEMPTION_UNIT { get; set; }
            public string FUND_NAME { get; set; }
            public string REDEMPTION_LIMIT { get; set; }
            public string PRE_TRADING_DAY { get; set; }
            public string PRE_CASH_COMPONENT { get; set; }
            public string FUND_COMP_NAME { get; set; }
            public string ETF_TYPE { get; set; }
            public string ESTIMATED_CASH_COMPONENT { get; set; }
            public string CREATION_REDEMPTION { get; set; }
            public string RECORD_NUM { get; set; }
            public string PUBLISH_IOPV { get; set; }
            public string NAVPERCU { get; set; }
            public string TRADE_CODE { get; set; }
            public string MAX_CASH_RATIO { get; set; }
            public string FUNDID1 { get; set; }
            public string CREATION_LIMIT { get; set; }
        }
        /// <summary>
        /// POSTs a JSON body built by string formatting, with params inserted as raw JSON.
        /// Encoding.ASCII turns any non-ASCII character into '?'. It returns null after a network
        /// error, an empty body or JSON that fails to deserialize.
        /// </summary>
        private TushareProResponseJson tushareProDataAccess(string apiName, string token, string param, string fields = "")
        {
            string httpUrl = "http://api.tushare.pro";
            string context = $"\"api_name\": \"{apiName}\",\"token\": \"{token}\",\"params\":{param},\"fields\":\"{fields}\"";
            context = "{" + context + "}";
            string respBody = "";
            try
            {
                HttpWebRequest request = WebRequest.CreateHttp(httpUrl);
                request.Method = "POST";
                request.ContentType = "application/json";
                byte[] data = Encoding.ASCII.GetBytes(context);
                request.ContentLength = data.Length;
                using (Stream requestStream = request.GetRequestStream())
                {
                    requestStream.Write(data, 0, data.Length);
                }
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    using (Stream stream = response.GetResponseStream())
                    {
                        using (StreamReader reader = new StreamReader(stream, Encoding.GetEncoding("UTF-8")))
                        {
                            respBody = reader.ReadToEnd();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WHelper.Log(Const.LogLevel.Error, "Error.tushareProDataAccess." + ex.Message);
            }
            TushareProResponseJson ret = null;
            if (respBody != "")
            {

                try
                {
                    ret = JsonConvert.DeserializeObject<TushareProResponseJson>(respBody);
                }
                catch (Exception ex)
                {
                    WHelper.Log(Const.LogLevel.Error, "Error.strToJson." + ex.Message);
                }
            }
            return ret;
        }

        /// <summary>
        /// Sends a GET with a Referer header and a 10-second timeout, then reads the "result"
        /// array. TryAdd keeps the first entry for each code, so a rerun does not refresh existing
        /// entries. A missing property throws and is caught, which stops the remaining items while
        /// keeping those already added.
        /// </summary>
        public static void GetETFUpperLimitData()
        {
            try
            {
                string url = "https://query.sse.com.cn/commonQuery.do?isPagination=false&sqlId=COMMON_SSE_CP_JJLB_ETFJJGK_GGSGSHQD_JBXX_C";
                var httpRequest = (HttpWebRequest)WebRequest.Create(url);
                httpRequest.Method = "GET";
                httpRequest.Referer = "https://www.sse.com.cn";
                httpRequest.Timeout = 10000;
                HttpWebResponse httpResponse = (HttpWebResponse)httpRequest.GetResponse();
                using (StreamReader reader = new StreamReader(httpResponse.GetResponseStream(), Encoding.GetEncoding("utf-8")))
                {
                    string respBody = reader.ReadToEnd();
                    JsonDocument doc = JsonDocument.Parse(respBody);
                    JsonElement root = doc.RootElement;
                    if (root.TryGetProperty("result", out JsonElement result) && result.ValueKind == JsonValueKind.Array)
                    {
                        foreach (JsonElement item in result.EnumerateArray())
                        {
                            ResultItem tmp = new ResultItem()
                            {
                                TRADE_CODE = item.GetProperty("TRADE_CODE").GetString(),
                                CREATION_LIMIT = item.GetProperty("CREATION_LIMIT").GetString(),
                                REDEMPTION_LIMIT = item.GetProperty("REDEMPTION_LIMIT").GetString(),
                                CREATION_REDEMPTION_UNIT = item.GetProperty("CREATION_REDEMPTION_UNIT").GetString(),
                            };
                            SHETFInfoDic.TryAdd(tmp.TRADE_CODE + ".SH", tmp);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WHelper.Log(Const.LogLevel.Error, "Error.GetETFUpperLimitData." + ex.Message);
            }
        }
        /// <summary>
        /// Takes SHETFInfoLock for the lookup. It returns null when the code, in the form trade
        /// code plus ".SH", has not been loaded.
        /// </summary>
        public static ResultItem GetSHETFInfo(string symbol)
        {
            lock (SHETFInfoLock)
            {
                if (SHETFInfoDic.TryGetValue(symbol, out ResultItem value))
                {
                    return value;
                }
            }
            return null;
        }
    }
}
