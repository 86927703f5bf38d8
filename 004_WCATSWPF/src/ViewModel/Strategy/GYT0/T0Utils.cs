/*
 * Keeps a set of fee rates stored as system parameters under one category, and a white list for
 * one list owner. A query callback fills the string map FeeParam, and LoadFeeInfos turns that map
 * into a view model, using the Default* rates for keys that are missing or blank. Saving formats
 * the six rates as text, sends them in one call and, on success, copies the sent text into
 * FeeParam, so a later LoadFeeInfos sees it without a new query. White-list calls go to the
 * BlackWhiteListMng built in the constructor, and the async methods complete their tasks from
 * service callbacks.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using WCATSWPF.ViewModel.Base;
using WCATSWPF.Const;
using static WCATSWPF.Helper.WHelper;

namespace WCATSWPF.ViewModel.Strategy.GYT0
{
    public class T0Utils
    {
        #region 费用信息
        /// <summary>
        /// These keys are used both when reading query results and when saving, so a change here
        /// changes which stored parameters are read and written.
        /// </summary>
        private static readonly string KEY_SXF = "SXF";
        private static readonly string KEY_ETF_SXF = "ETF_SXF";
        private static readonly string KEY_GHF_SH = "GHF_SH";
        private static readonly string KEY_GHF_SZ = "GHF_SZ";
        private static readonly string KEY_BUYYHS = "BUYYHS";
        private static readonly string KEY_SELLYHS = "SELLYHS";

        /// <summary>
        /// These are the fallbacks LoadFeeInfos uses when a key is absent or holds only whitespace.
        /// </summary>
        public static readonly double DefaultSELLYHSRate = 0.0005;
        public static readonly double DefaultBUYYHSRate = 0;
        public static readonly double DefaultYJRate = 0.0003;
        public static readonly double DefaultGHFRate_SH = 0.00001;
        public static readonly double DefaultGHFRate_SZ = 0;
        public static readonly double DefaultETFJYRate = 0.0002;

        /// <summary>
        /// Holds raw parameter text by key. Query results are stored under the keys the service
        /// returns, so keys other than the six constants are kept but never read.
        /// </summary>
        ConcurrentDictionary<string, string> FeeParam = new();

        private string CATEGORY { get; set; } = string.Empty;
        private string BlackWhiteListFor { get; set; } = string.Empty;

        public T0Utils(string feeInfoCategory, string blackWhiteListFor)
        {
            this.CATEGORY = feeInfoCategory;
            this.BlackWhiteListFor = blackWhiteListFor;
            BWMng = new BlackWhiteListMng(BlackWhiteListFor);
        }

        /// <summary>
        /// A key that is present but blank counts as missing, so its default rate applies.
        /// </summary>
        bool ContainsKey(string key)
        {
            if (FeeParam.ContainsKey(key) && !FeeParam[key].IsNullOrEmptyOrWhiteSpace())
                return true;

            return false;
        }

        /// <summary>
        /// Callers must check ContainsKey first, because the indexer throws for an absent key. Text
        /// that does not parse gives 0, not the default: "abc" under SXF yields a YJRate of 0, not
        /// 0.0003.
        /// </summary>
        double GetValue(string key)
        {
            if (!double.TryParse(FeeParam[key], out var result))
                return 0;

            return result;
        }

        /// <summary>
        /// No service call is made here; the result reflects whatever FeeParam holds now. With an
        /// empty map it gives YJRate 0.0003, GHFRate_SH 0.00001, SELLYHSRate 0.0005, ETFYJRate
        /// 0.0002, and 0 for the other two rates.
        /// </summary>
        public GYT0FeeInfoViewModel LoadFeeInfos()
        {
            GYT0FeeInfoViewModel feeInfos = new GYT0FeeInfoViewModel();
            if (ContainsKey(KEY_SXF))
                feeInfos.YJRate = GetValue(KEY_SXF);
            else
                feeInfos.YJRate = DefaultYJRate;

            if (ContainsKey(KEY_GHF_SH))
                feeInfos.GHFRate_SH = GetValue(KEY_GHF_SH);
            else
                feeInfos.GHFRate_SH = DefaultGHFRate_SH;

            if (ContainsKey(KEY_GHF_SZ))
                feeInfos.GHFRate_SZ = GetValue(KEY_GHF_SZ);
            else
                feeInfos.GHFRate_SZ = DefaultGHFRate_SZ;

            if (ContainsKey(KEY_BUYYHS))
                feeInfos.BUYYHSRate = GetValue(KEY_BUYYHS);
            else
                feeInfos.BUYYHSRate = DefaultBUYYHSRate;

            if (ContainsKey(KEY_SELLYHS))
                feeInfos.SELLYHSRate = GetValue(KEY_SELLYHS);
            else
                feeInfos.SELLYHSRate = DefaultSELLYHSRate;

            if (ContainsKey(KEY_ETF_SXF))
                feeInfos.ETFYJRate = GetValue(KEY_ETF_SXF);
            else
                feeInfos.ETFYJRate = DefaultETFJYRate;

            return feeInfos;
        }

        /// <summary>
        /// The task never faults. On an error code or a CATSBizException it still completes with
        /// LoadFeeInfos, so callers get the cached values or the defaults instead of an error.
        /// </summary>
        public Task<GYT0FeeInfoViewModel> QueryFeeInfos()
        {
            TaskCompletionSource<GYT0FeeInfoViewModel> tcs = new TaskCompletionSource<GYT0FeeInfoViewModel>();

            SystemParamKeyField keyField = new SystemParamKeyField();
            keyField.category = CATEGORY;
            try
            {
                CATSBizManager.GetInstance().GetCatsAcctManager().QuerySytemParam(keyField, new T_CatsBizNotify<List<CATSBizSystemParam>>(x =>
                {
                    if (x.nRetCode == (int)ErrorCode.ECODE_SUCCESS)
                    {
                        x.retVal.ForEach(y =>
                        {
                            // A later entry with the same key overwrites an earlier one, and
                            // cached keys missing from the result keep their old values.
                            FeeParam[y.m_strParamKey] = y.m_strParamValue;
                        });
                    }
                    else
                    {
                        AppendEventLog(LogLevel.Error, "load GYT0 FEE param fail:{0}", x.sErrorMsg);
                    }

                    // This runs for success and failure codes alike, so the task always completes
                    // once the callback fires.
                    tcs.TrySetResult(LoadFeeInfos());
                }), 0);
            }
            catch (CATSBizException ex)
            {
                AppendEventLog(LogLevel.Error, "Query GYT0 FEE Param fail:[{0}]", ex.ErrorMsg);
                tcs.TrySetResult(LoadFeeInfos());
            }

            return tcs.Task;
        }

        /// <summary>
        /// Returns false without contacting the service when feeInfos is null or any rate is NaN.
        /// Otherwise it returns true only when the service reports ECODE_SUCCESS.
        /// </summary>
        public Task<bool> SaveFeeInfos(GYT0FeeInfoViewModel feeInfos)
        {
            TaskCompletionSource<bool> tcs = new TaskCompletionSource<bool>();

            if (feeInfos == null)
            {
                tcs.TrySetResult(false);
                return tcs.Task;
            }

            List<SystemParamValueField> listToSaveSysParams = new List<SystemParamValueField>();
            // A NaN in any single rate blocks the whole save, so no partial set is ever sent.
            if (double.IsNaN(feeInfos.YJRate)
                || double.IsNaN(feeInfos.GHFRate_SH)
                || double.IsNaN(feeInfos.GHFRate_SZ)
                || double.IsNaN(feeInfos.BUYYHSRate)
                || double.IsNaN(feeInfos.SELLYHSRate)
                || double.IsNaN(feeInfos.ETFYJRate))
            {
                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_CannotBeEmpty"), ResourcesHelper.GetResource("Res_Remind"), true);
                tcs.TrySetResult(false);
                return tcs.Task;

            }
            var val = new SystemParamValueField();
            val.category = CATEGORY;
            val.paramKey = KEY_SXF;
            // The number of decimals differs by key: 8 for YJRate and ETFYJRate, 6 for the GHF
            // rates and 4 for the YHS rates. Extra digits are rounded away, so a SELLYHSRate of
            // 0.00012 is saved as "0.0001".
            val.paramValue = feeInfos.YJRate.ToString("F8");
            listToSaveSysParams.Add(val);

            val = new SystemParamValueField();
            val.category = CATEGORY;
            val.paramKey = KEY_GHF_SH;
            val.paramValue = feeInfos.GHFRate_SH.ToString("F6");
            listToSaveSysParams.Add(val);

            val = new SystemParamValueField();
            val.category = CATEGORY;
            val.paramKey = KEY_GHF_SZ;
            val.paramValue = feeInfos.GHFRate_SZ.ToString("F6");
            listToSaveSysParams.Add(val);

            val = new SystemParamValueField();
            val.category = CATEGORY;
            val.paramKey = KEY_BUYYHS;
            val.paramValue = feeInfos.BUYYHSRate.ToString("F4");
            listToSaveSysParams.Add(val);

            val = new SystemParamValueField();
            val.category = CATEGORY;
            val.paramKey = KEY_SELLYHS;
            val.paramValue = feeInfos.SELLYHSRate.ToString("F4");
            listToSaveSysParams.Add(val);

            val = new SystemParamValueField();
            val.category = CATEGORY;
            val.paramKey = KEY_ETF_SXF;
            val.paramValue = feeInfos.ETFYJRate.ToString("F8"); ;
            listToSaveSysParams.Add(val);

            try
            {
                CATSBizManager.GetInstance().GetCatsAcctManager().SaveSystemParam(listToSaveSysParams, false,
                    new T_CatsBizNotify<int>(x =>
                {
                    if (x.nRetCode == (int)ErrorCode.ECODE_SUCCESS)
                    {
                        listToSaveSysParams.ForEach(lsitem =>
                        {
                            // The cache receives the formatted text that was actually sent, so a
                            // later LoadFeeInfos returns the rounded values.
                            FeeParam[lsitem.paramKey] = lsitem.paramValue;
                        });
                        AppendEventLog(LogLevel.Info, LogShowType.EventWindow, "Remind", "", "Parameter saved successfully");

                    }
                    else
                    {
                        AppendEventLog(LogLevel.Info, LogShowType.EventWindow, "Remind", "Parameter save failed:", x.sErrorMsg);
                    }
                    // Clearing must stay after the copy into FeeParam, or nothing would be cached.
                    listToSaveSysParams.Clear();
                    tcs.TrySetResult(x.nRetCode == (int)ErrorCode.ECODE_SUCCESS);
                }), 0);
            }
            catch (CATSBizException e)
            {
                AppendEventLog(LogLevel.Error, "SaveSystemParam {0}", e.ToString());
                tcs.TrySetResult(false);
            }

            return tcs.Task;

        }
        #endregion

        #region 白名单相关

        
        /// <summary>
        /// Raised by UpdateWhiteList with a null sender once the upload returns, whether it
        /// succeeded or not.
        /// </summary>
        public event EventHandler WhiteListUpdateEvent;
        BlackWhiteListMng BWMng { get; set; }
        /// <summary>
        /// The local list is replaced only when the return code is 0. On failure the existing list
        /// stays as it is, and nothing is reported to the caller.
        /// </summary>
        public async Task LoadWhiteList()
        {
            var rs =await  BWMng.LoadWhiteList();
            if (rs.nRetCode == 0)
                BWMng.UpdateWhiteList(rs.retVal);
        }
        /// <summary>
        /// The local list is updated before the upload, so GetWhiteList returns the new items even
        /// if the upload fails. The upload result is handed back to the caller unchanged.
        /// </summary>
        public async Task<CRetVal<int>> UpdateWhiteList(List<WhiteItem> whiteList)
        {
            BWMng.UpdateWhiteList(whiteList);

           var rs = await BWMng.ResetUploadWhiteList(whiteList);

            WhiteListUpdateEvent?.Invoke(null, new());
            return rs;
        }
        

        /// <summary>
        /// Returns a new list, so callers can add or remove entries without changing the manager's
        /// list. When no list has been loaded it returns an empty list.
        /// </summary>
        public List<WhiteItem> GetWhiteList()
        {
            if (BWMng.WhiteList == null)
                return new List<WhiteItem>();
            return BWMng.WhiteList.ToList();
        }

        /// <summary>
        /// Passes the lookup straight to BlackWhiteListMng, which decides what a miss returns.
        /// </summary>
        public WhiteItem? GetWhiteItem(string acctType,string acct,string symbol)
        {
            return BWMng.GetWhiteItem(acctType, acct, symbol);
        }
        #endregion
    }
}
