/*
 * Loads risk-control account parameters of category "setting.rc" through CATSAwaitAdapter, parses
 * each one into a TradeRiskSettingItem, picks the setting that applies to an account and symbol,
 * and writes edits back by comparing them with what was loaded. One shared instance from
 * GetInstance holds three lists: the parsed settings, a trimmed copy of the raw parameters, and
 * the parameter dictionary entries. LoadRiskSetting fills the first two lists, and both the
 * lookups and SyncAcctParams read them, so it has to run first. Parameter values are
 * comma-separated key:value pairs; GetParamValue builds them and InitParams reads them back.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using WCATSWPF.CATSAdapter;
using WCATSWPF.ViewModel;
using WCATSWPF.ViewModel.Base;

namespace WCATSWPF.Helper
{
    /* acctParam - riskControl sample
        {
        "catsAcct": "CATS03",
        "acctType": "Algo",
        "acct": "SF01",
        "category": "setting.rc",
        "paramKey": "Algo",
        "paramValue": "Qty:1000,Amt:10000,Deviation:0.1,Notice:2",
        "createTime": "2022-02-02T02:00:00Z",
        "lastUpdateTime": "2022-02-02T02:00:00Z"
        },
        {
        "catsAcct": "CATS03",
        "acctType": "Algo",
        "acct": "SF02",
        "category": "setting.rc",
        "paramKey": "Algo",
        "paramValue": "Amt:20000,Deviation:0.01",
        "createTime": "2022-02-02T02:00:00Z",
        "lastUpdateTime": "2022-02-02T02:00:00Z"
        },
        {
        "catsAcct": "CATS03",
        "acctType": "Algo",
        "acct": "SF02",
        "category": "setting.rc",
        "paramKey": "Algo_MA",
        "paramValue": "Qty:2000",
        "createTime": "2022-02-02T02:00:00Z",
        "lastUpdateTime": "2022-02-02T02:00:00Z"
        },
        {
        "catsAcct": "CATS03",
        "acctType": "Trade",
        "acct": "",
        "category": "setting.rc",
        "paramKey": "Trade",
        "paramValue": "Qty:3000,Amt:20000,Deviation:0.01,Notice:0",
        "createTime": "2022-02-02T02:00:00Z",
        "lastUpdateTime": "2022-02-02T02:00:00Z"
        },
    */

    public class RiskSettingAcctParamHelper
    {
        public enum NoticeTypeEnum { Remind, Refuse, All };
        /// <summary>
        /// Category used to query parameters and to filter them in InitParams; SyncAcctParams also
        /// requires it when it matches items.
        /// </summary>
        public static readonly string CategoryKey = "setting.rc";

        /// <summary>
        /// The part of paramKey before '_' selects the manual type, so "Algo_MA" gives ManualType
        /// "Algo" and FutureVariety "MA".
        /// </summary>
        public static readonly string ManualAlgoKey = "Algo";
        public static readonly string ManualTradeKey = "Trade";

        /// <summary>
        /// Keys inside paramValue, as in "Qty:1000,Amt:10000,Deviation:0.1,Notice:2".
        /// </summary>
        public static readonly string QtyKey = "Qty";
        public static readonly string AmtKey = "Amt";
        public static readonly string NoticeKey = "Notice";
        public static readonly string DeviationKey = "Deviation";
        /// <summary>
        /// Prefix of the fallback key tried for non-future symbols when no account-specific entry
        /// matches.
        /// </summary>
        public static readonly string AllKey = "All";

        public static readonly char KeyDelimiter = '_';
        public static readonly char ParamDelimiter = ',';
        public static readonly char AssignmentDelimiter = ':';

        /// <summary>
        /// Trimmed snapshot of the last loaded raw parameters; SyncAcctParams uses it to decide
        /// which items to add, update or delete.
        /// </summary>
        private List<AcctParamItem> Params { get; set; } = new List<AcctParamItem>();
        /// <summary>
        /// Parsed settings that the Get*RiskSettingItem lookups search.
        /// </summary>
        private List<TradeRiskSettingItem> RiskSettingList { get; set; } = new List<TradeRiskSettingItem>();

        /// <summary>
        /// Dictionary entries for the category, refreshed by LoadAcctParamItemList before
        /// SyncAcctParams adds new keys.
        /// </summary>
        private List<DictAcctParamItem> AcctParamItemList { get; set; } = new List<DictAcctParamItem>();

        public static readonly object _mutext = new object();
        private static RiskSettingAcctParamHelper _instance;

        public static RiskSettingAcctParamHelper GetInstance()
        {
            lock (_mutext)
            {
                // Creation happens inside the lock, so concurrent first callers all receive the
                // same instance.
                if (_instance == null)
                {
                    _instance = new RiskSettingAcctParamHelper();
                }
                return _instance;
            }
        }
        public async Task<CRetVal<int>> LoadRiskSetting()
        {
            // Both lists are cleared before the query, so a failed query leaves no stale settings
            // behind.
            RiskSettingList.Clear();
            Params.Clear();

            CRetVal<int> retVal = new CRetVal<int>();
            CRetVal<List<AcctParamItem>> ret = await CATSAwaitAdapter.QueryAcctParam("", "", CategoryKey, "");
            retVal.nRetCode = ret.nRetCode;
            retVal.sErrorMsg = ret.sErrorMsg;

            if (ret.nRetCode == 0)
            {
                InitParams(ret.retVal);
            }
            else
            {
                retVal.nRetCode = ret.nRetCode;
                retVal.sErrorMsg = ret.sErrorMsg;
                // An error message that contains both "NOT" and "EXIST" is treated as "nothing
                // configured": the code is reset to 0 while the message is kept, and the lists
                // stay empty.
                if (!IsNotFilterErrmsg(retVal.sErrorMsg))
                {
                    retVal.nRetCode = 0;
                }
            }

            return retVal;
        }

        public async Task<CRetVal<int>> LoadAcctParamItemList()
        {
            // On a failed query the list stays empty and the error code and message are passed
            // back to the caller.
            AcctParamItemList.Clear();

            CRetVal<int> ret = new CRetVal<int>();
            CRetVal<List<DictAcctParamItem>> cRetValDictAcctParam = await CATSAwaitAdapter.QueryDictAcctParam(CategoryKey, string.Empty);
            if (cRetValDictAcctParam.nRetCode == 0)
            {
                if (cRetValDictAcctParam.retVal != null && cRetValDictAcctParam.retVal.Count > 0)
                {
                    AcctParamItemList.AddRange(cRetValDictAcctParam.retVal);
                }
            }
            else
            {
                ret.nRetCode = cRetValDictAcctParam.nRetCode;
                ret.sErrorMsg = cRetValDictAcctParam.sErrorMsg;
            }
            return ret;
        }

        /// <summary>
        /// Adds parsed items to RiskSettingList without clearing it first (LoadRiskSetting clears
        /// it), and then replaces Params.
        /// </summary>
        public void InitParams(List<AcctParamItem> paramList)
        {
            if (paramList != null)
            {
                foreach (AcctParamItem ap in paramList)
                {
                    if (ap.category != CategoryKey)
                        continue;

                    // "Algo" splits into one part and "Algo_MA" into two; with three or more parts
                    // only the first is used and FutureVariety stays unset.
                    string[] keys = ap.paramKey.Split(KeyDelimiter);

                    if (keys != null)
                    {
                        TradeRiskSettingItem item = new TradeRiskSettingItem();
                       
                        item.ManualType = keys[0];

                        item.SubAcctType = ap.acctType;
                        item.SubAcct = ap.acct;

                        if (keys.Length == 2)
                        {
                            item.FutureVariety = keys[1];
                        }

                        // paramValue is split on ',' and ':'. Any key that is missing leaves that
                        // property untouched, and values are stored as strings without checks.
                        Dictionary<string, string> dicParam = WHelper.StringToDic(ap.paramValue, ParamDelimiter.ToString(), AssignmentDelimiter.ToString());
                        if (dicParam != null)
                        {
                            string valueStr;
                            if (dicParam.TryGetValue(QtyKey, out valueStr))
                            {
                                item.Qty = valueStr;
                            }
                            if (dicParam.TryGetValue(AmtKey, out valueStr))
                            {
                                item.Amt = valueStr;
                            }
                            if (dicParam.TryGetValue(DeviationKey, out valueStr))
                            {
                                item.PriceDeviation = valueStr;
                            }
                            if (dicParam.TryGetValue(NoticeKey, out valueStr))
                            {
                                item.NoticeType = valueStr;
                            }
                        }
                        RiskSettingList.Add(item);
                    }
                }

                // Params keeps every item in paramList, including other categories, with fields
                // trimmed and null fields turned into empty strings.
                Params = paramList.Select(x => new AcctParamItem
                {
                    catsAcct = x.catsAcct != null ? x.catsAcct.Trim() : string.Empty,
                    acctType = x.acctType != null ? x.acctType.Trim() : string.Empty,
                    acct = x.acct != null ? x.acct.Trim() : string.Empty,
                    category = x.category != null ? x.category.Trim() : string.Empty,
                    paramKey = x.paramKey != null ? x.paramKey.Trim() : string.Empty,
                    paramValue = x.paramValue != null ? x.paramValue.Trim() : string.Empty,
                    createTime = x.createTime != null ? x.createTime.Trim() : string.Empty,
                    lastUpdateTime = x.lastUpdateTime != null ? x.lastUpdateTime.Trim() : string.Empty
                }).ToList();
            }
        }

        public TradeRiskSettingItem GetAlgoRiskSettingItem(string acctType, string acct, string symbol)
        {
            return GetRiskSettingItem(acctType, acct, symbol, ManualAlgoKey);
        }

        public TradeRiskSettingItem GetTradeRiskSettingItem(string acctType, string acct, string symbol)
        {
            return GetRiskSettingItem(acctType, acct, symbol, ManualTradeKey);
        }

        /// <summary>
        /// Future symbols match by variety and then by account; other symbols match on the item's
        /// Key string, first for the account and then for the "All" entry. The result is null when
        /// nothing matches.
        /// </summary>
        private TradeRiskSettingItem GetRiskSettingItem(string acctType, string acct, string symbol, string manualType)
        {
            string futureVariety = string.Empty;
            if (WHelper.IsFutureSymbol(symbol))
            {
                // Matching ignores case, and a variety matches anywhere inside the symbol; the
                // first match in load order wins.
                List<TradeRiskSettingItem> list = RiskSettingList.Where(x => x.ManualType == manualType && symbol.ToUpper().Contains(x.FutureVariety.ToUpper())).ToList();
                if (list != null && list.Count > 0)
                {
                    // With the sample data, a symbol containing "MA" for acctType "Algo" and acct
                    // "SF02" returns the "Algo_MA" item with Qty 2000.
                    TradeRiskSettingItem item = list.FirstOrDefault(x => x.SubAcctType == acctType && x.SubAcct == acct);
                    if (item != null)
                    {
                        return item;
                    }
                    else
                    {
                     
                        // Falls back to an entry that has both acctType and acct empty, and
                        // returns null if there is none.
                        item = list.FirstOrDefault(x => x.SubAcctType == string.Empty && x.SubAcct == string.Empty);               
                        return item;                     
                    }
                }
                else
                {
                    return null;
                }
            }
            else
            {
                // futureVariety is always empty on this path, so for acctType "Algo", acct "SF01"
                // and manual type "Algo" the key is "Algo_SF01_Algo_".
                string key = $"{acctType}_{acct}_{manualType}_{futureVariety}";

                TradeRiskSettingItem item = RiskSettingList.FirstOrDefault(x => x.Key == key);

                if (item != null)
                {
                    return item;
                }

                // Fallback key, for example "All_Algo_".
                key = $"{AllKey}_{manualType}_{futureVariety}";

                item = RiskSettingList.FirstOrDefault(x => x.Key == key);

                return item;
            }
        }

        public List<TradeRiskSettingItem> GetTradeRiskSettingList()
        {
            return RiskSettingList.Copy();
        }

        /// <summary>
        /// Non-blank fields are appended as "Key:value," in the fixed order Qty, Amt, Deviation,
        /// Notice, and the trailing comma is removed. For example qty "1000", amt "", deviation
        /// "0.1" and notice "2" give "Qty:1000,Deviation:0.1,Notice:2"; all blank gives "".
        /// </summary>
        public string GetParamValue(string qty, string amt, string deviation, string noticeType)
        {
            return (string.Empty + (!qty.IsNullOrEmptyOrWhiteSpace() ? $"{QtyKey}{AssignmentDelimiter}{qty}{ParamDelimiter}" : string.Empty)
                                 + (!amt.IsNullOrEmptyOrWhiteSpace() ? $"{AmtKey}{AssignmentDelimiter}{amt}{ParamDelimiter}" : string.Empty)
                                 + (!deviation.IsNullOrEmptyOrWhiteSpace() ? $"{DeviationKey}{AssignmentDelimiter}{deviation}{ParamDelimiter}" : string.Empty)
                                 + (!noticeType.IsNullOrEmptyOrWhiteSpace() ? $"{NoticeKey}{AssignmentDelimiter}{noticeType}{ParamDelimiter}" : string.Empty))
                    .TrimEnd(ParamDelimiter);
        }

        /// <summary>
        /// Returns false only for a message that contains both "not" and "exist" in any case;
        /// callers treat that as harmless. A blank message returns true.
        /// </summary>
        private bool IsNotFilterErrmsg(string msg)
        {
            if (msg.IsNullOrEmptyOrWhiteSpace())
            {
                return true;
            }

            if (msg.ToUpper().Contains("NOT") && msg.ToUpper().Contains("EXIST"))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Items are matched on acctType, acct and paramKey. Params is not updated here, so a later
        /// sync compares against the old snapshot unless LoadRiskSetting runs again.
        /// </summary>
        public async Task<bool> SyncAcctParams(List<AcctParamItem> acctParams)
        {
            bool ret = true;
            // Incoming items with no match in Params are added; those with a match are updated.
            List<AcctParamItem> addItems = acctParams.Where(a => { return !Params.Exists(x => { return x.acctType == a.acctType && x.acct == a.acct && x.category == RiskSettingAcctParamHelper.CategoryKey && x.paramKey == a.paramKey; }); }).ToList();
            List<AcctParamItem> updateItems = acctParams.Where(a => { return Params.Exists(x => { return x.acctType == a.acctType && x.acct == a.acct && x.category == RiskSettingAcctParamHelper.CategoryKey && x.paramKey == a.paramKey; }); }).ToList();
            // Here the category check applies to the incoming item, so incoming items must carry
            // "setting.rc" or the existing entries they match end up in the delete set.
            List<AcctParamItem> deleteItems = Params.Where(a => { return !acctParams.Exists(x => { return x.acctType == a.acctType && x.acct == a.acct && x.category == RiskSettingAcctParamHelper.CategoryKey && x.paramKey == a.paramKey; }); }).ToList();

            CRetVal<List<AcctParamResult>> addRes = null;
            CRetVal<List<AcctParamResult>> updateRes = null;
            CRetVal<List<AcctParamResult>> deleteRes = null;

            if (addItems.Count > 0)
            {
                // Before adding, each distinct new paramKey must exist in the dictionary; missing
                // keys are created using the key as their name.
                List<string> dictFutureItems = addItems.Select(i => i.paramKey).Distinct().ToList();
                if (dictFutureItems.Count > 0)
                {
                    List<DictAcctParamItem> addDictAcctParamItems = new List<DictAcctParamItem>();
                    // The dictionary is reloaded first so that keys added elsewhere are not
                    // created twice.
                    await LoadAcctParamItemList();
                    dictFutureItems.ForEach(x =>
                    {
                        DictAcctParamItem item = AcctParamItemList.Find(y => { return y.paramKey == x; });
                        if (item == null)
                        {
                            addDictAcctParamItems.Add(new DictAcctParamItem
                            {
                                category = CategoryKey,
                                paramKey = x,
                                paramName = x,
                                direction = string.Empty
                            });
                        }
                    });

                    if (addDictAcctParamItems.Count > 0)
                    {
                        await CATSAwaitAdapter.AddDictAcctParam(addDictAcctParamItems);
                    }
                }

                // Add, update and delete run one after another, each awaited before the next
                // starts.
                addRes = await CATSAwaitAdapter.AddAcctParam(addItems);
            }

            if (updateItems.Count > 0)
            {
                updateRes = await CATSAwaitAdapter.UpdateAcctParam(updateItems);
            }

            if (deleteItems.Count > 0)
            {
                deleteRes = await CATSAwaitAdapter.DeleteAcctParam(deleteItems);
            }

            // The value returned is false if any operation that ran reported an item error.
            if (addRes != null)
            {
                // Only per-item errorCode values are checked; any value other than "0" fails the
                // sync.
                ret = addRes.retVal.FirstOrDefault(x => x.errorCode != "0") == null ? true : false;
            }

            if (updateRes != null)
            {
                ret = ret && (updateRes.retVal.FirstOrDefault(x => x.errorCode != "0") == null ? true : false);
            }

            if (deleteRes != null)
            {
                // Delete errors whose message says the item does not exist are ignored, so
                // deleting an item that is already gone still counts as success.
                ret = ret && (deleteRes.retVal.FirstOrDefault(x => x.errorCode != "0" && IsNotFilterErrmsg(x.errorMsg)) == null ? true : false);
            }

            return ret;
        }
    }
}
