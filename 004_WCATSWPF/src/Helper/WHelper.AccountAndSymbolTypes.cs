/*
 * Provides static helpers for the trading UI. One helper rewrites how a property appears in a
 * property grid by registering a TypeDescriptor provider for its type. Another saves system
 * parameters through the business manager and mirrors them into the GlobalHelper cache, either at
 * once or after the server confirms, optionally blocking on a shared wait handle. Account-type
 * strings are classified by base kind and fixed suffixes or prefixes, and symbols by the Commodity
 * record that market data returns; both are mapped to type descriptions that
 * CheckAccountAndSymbolConsistency compares. The rest covers process lookup and shutdown,
 * directory creation, key/value and hex string conversion, and file writing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;
using CATSBizManager_CSharp;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Const;


namespace WCATSWPF.Helper
{
    public static partial class WHelper
    {
        /// <summary>
        /// Applies display attributes to one property of T. Every instance of T read through
        /// TypeDescriptor is affected, not only obj, which is returned unchanged so calls can be
        /// chained. The property name comes from GetPropertyName, so a lambda that is not a plain
        /// member access yields an empty name, finds no descriptor and returns early.
        /// </summary>
        public static object CustomPropertyAttributesWithValue<T>(Expression<Func<T, object>> expr, object obj, string Category = "", string DisplayName = "", bool Browsable = true, bool ReadOnly = false, string Description = "")
        {
            string propName = GetPropertyName(expr);     //获取属性的名字  
            Type type = expr.Parameters[0].Type;         //获取属性所属类的类型  
            if (type == null)
                return obj; 
            try
            {
                // A missing property, for example a name taken from a method call or from a field
                // rather than a property, returns obj with nothing registered.
                PropertyDescriptor pd = TypeDescriptor.GetProperties(type)[propName];
                if (pd == null)
                    return obj; 
                // Counts the matching attributes rewritten in the loop below; after five have been
                // handled, the rest of the array is skipped.
                int modify = 0;
                Attribute[] attrarray = pd.Attributes.Cast<Attribute>().ToArray();
                // Each of the five kinds is appended with the caller's value only when the
                // property lacks it, so the rewrite loop below always has an instance of every
                // kind to work on.
                if (!attrarray.Any(item => item is DisplayNameAttribute))
                {
                    Attribute[] new_attrarray = new Attribute[attrarray.Length + 1];
                    attrarray.CopyTo(new_attrarray, 0);
                    new_attrarray[attrarray.Length] = new DisplayNameAttribute(DisplayName);
                    attrarray = new_attrarray;
                }
                if (!attrarray.Any(item => item is BrowsableAttribute))
                {
                    Attribute[] new_attrarray = new Attribute[attrarray.Length + 1];
                    attrarray.CopyTo(new_attrarray, 0);
                    new_attrarray[attrarray.Length] = new BrowsableAttribute(Browsable);
                    attrarray = new_attrarray;
                }
                if (!attrarray.Any(item => item is DescriptionAttribute))
                {
                    Attribute[] new_attrarray = new Attribute[attrarray.Length + 1];
                    attrarray.CopyTo(new_attrarray, 0);
                    new_attrarray[attrarray.Length] = new DescriptionAttribute(Description);
                    attrarray = new_attrarray;
                }
                if (!attrarray.Any(item => item is ReadOnlyAttribute))
                {
                    Attribute[] new_attrarray = new Attribute[attrarray.Length + 1];
                    attrarray.CopyTo(new_attrarray, 0);
                    new_attrarray[attrarray.Length] = new ReadOnlyAttribute(ReadOnly);
                    attrarray = new_attrarray;
                }
                if (!attrarray.Any(item => item is CategoryAttribute))
                {
                    Attribute[] new_attrarray = new Attribute[attrarray.Length + 1];
                    attrarray.CopyTo(new_attrarray, 0);
                    new_attrarray[attrarray.Length] = new CategoryAttribute(Category);
                    attrarray = new_attrarray;
                }
                // Existing attribute instances are changed in place through their private fields.
                // For the three string attributes an empty argument keeps the current text, while
                // Browsable and ReadOnly are always overwritten with the arguments, even their
                // defaults.
                foreach (Attribute attr in attrarray)
                {
                    if (attr is DescriptionAttribute)
                    {
                        modify++;
                        var att1 = attr as DescriptionAttribute;
                        // If the framework's attribute class has no field of this name, GetField
                        // returns null and SetValue throws; the catch below logs it and the
                        // provider is never registered.
                        att1.GetType().GetField("description", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(att1, Description != "" ? Description : att1.Description);  //描述  
                    }
                    if (attr is BrowsableAttribute)
                    {
                        modify++;
                        var att3 = attr as BrowsableAttribute;
                        att3.GetType().GetField("browsable", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(att3, Browsable);  //是否显示  
                    }
                    if (attr is ReadOnlyAttribute)
                    {
                        modify++;
                        var att4 = attr as ReadOnlyAttribute;
                        att4.GetType().GetField("isReadOnly", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(att4, ReadOnly);  //是否只读  
                    }
                    if (attr is DisplayNameAttribute)
                    {
                        modify++;
                        var att5 = attr as DisplayNameAttribute;
                        att5.GetType().GetField("_displayName", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(att5, (DisplayName != "" ? DisplayName : att5.DisplayName));  //名字  
                    }
                    if (attr is CategoryAttribute)
                    {
                        modify++;
                        var att6 = attr as CategoryAttribute;
                        att6.GetType().GetField("categoryValue", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(att6, (Category != "" ? Category : att6.Category));  //分类  
                    }

                    if (modify == 5)
                        break;
                } 

                // Wraps the type's current descriptor and passes it a property descriptor rebuilt
                // from the edited attribute array. TypeDescriptor.AddProvider then routes later
                // TypeDescriptor lookups for the type through the new provider. Each call
                // registers another provider.
                var typeDescriptor = new WCustomTypeDescriptor(TypeDescriptor.GetProvider(type).GetTypeDescriptor(type));
                var propDescriptor = TypeDescriptor.CreateProperty(type, pd, attrarray);
                typeDescriptor.OverrideProperty(propDescriptor);

                var ap = new WTypeDescriptionProvider(typeDescriptor);

                TypeDescriptor.AddProvider(ap, type); 
            }
            catch(Exception ex)
            {
                // Only the stack trace is logged, and obj is still returned, so callers cannot
                // tell whether the attributes took effect.
                AppendEventLog(LogLevel.Error, "set  propertygridcontrol selectobject error:" + ex.StackTrace);
            }
            return obj;
        }
        /// <summary>
        /// Reads a member name from a selector lambda. A value-type property is boxed to object, so
        /// its body arrives as a Convert UnaryExpression wrapping the MemberExpression; for
        /// example, x =&gt; x.Count gives "Count". A bare x =&gt; x gives the type name of the
        /// parameter, and any other body gives an empty string.
        /// </summary>
        public static string GetPropertyName<T>(Expression<Func<T, object>> expr)
        {
            string propName = "";
            if (expr.Body is UnaryExpression)
                propName = ((MemberExpression)((UnaryExpression)expr.Body).Operand).Member.Name;
            else if (expr.Body is MemberExpression)
                propName = ((MemberExpression)expr.Body).Member.Name;
            else if (expr.Body is ParameterExpression)
                propName = ((ParameterExpression)expr.Body).Type.Name;

            return propName;
        }

        #region 保存系统参数

        /// <summary>
        /// 系统参数的Key定义在CATSBizManager\CATSAccountMgr.cs中： public enum emSystemParamKey
        /// </summary>
        public static List<SystemParamValueField> AddToSaveSystemParamValueField(List<SystemParamValueField> listToSaveSysParams, string strParamKey, string strParamValue, string strRemark = "", string strCategory = "WCATS")
        {
            // A null list is replaced, so callers must keep the returned list instead of the one
            // they passed in.
            if(listToSaveSysParams==null)
                listToSaveSysParams = new List<SystemParamValueField>();
            // Entries are only appended, never merged. Two calls with the same key give two
            // entries, and when they are saved the later one wins in the global cache because the
            // list is applied in order.
            listToSaveSysParams.Add(new SystemParamValueField { category = strCategory, paramKey = strParamKey, paramValue = strParamValue, remark = strRemark });
            return listToSaveSysParams;
        }

        /// <summary>
        /// Saves parameters asynchronously through the account manager. With
        /// bNeedWaitCallBackThenSave false, the global cache is updated before the request is sent
        /// and keeps the new values even if the server rejects them, and this method returns
        /// without waiting. With it true, the cache changes only after a success code, and the
        /// caller blocks on geventSaveGlobalSystemParam for up to iWaittime milliseconds.
        /// </summary>
        public static void SaveSystemParamValueField(List<SystemParamValueField> listToSaveSysParams, bool bCleanBeboreThenSave = false, bool bNeedWaitCallBackThenSave = false, int iWaittime = 5000  , bool bPrompt = true, Action callback = null)
        {
            try
            {
                // A null list throws here and is only logged by the catch. An empty list sends
                // nothing, but in wait mode the method still waits on the event.
                if (listToSaveSysParams.Count > 0)
                {
                    if (!bNeedWaitCallBackThenSave)
                    {
                        listToSaveSysParams.ForEach(lsitem =>
                        {
                            GlobalHelper.GetInstance().GlobalSystemParam[lsitem.paramKey] = lsitem.paramValue;
                        });
                    }
                    CATSBizManager.GetInstance().GetCatsAcctManager().SaveSystemParam(listToSaveSysParams, bCleanBeboreThenSave, new T_CatsBizNotify<int>(delegate (CRetVal<int> x)
                    {
                        try 
                        { 
                            if (x.nRetCode == 0)
                            {
                                if (bNeedWaitCallBackThenSave)
                                {
                                    listToSaveSysParams.ForEach(lsitem =>
                                    {
                                        GlobalHelper.GetInstance().GlobalSystemParam[lsitem.paramKey] = lsitem.paramValue;
                                    });
                                }
                                // The callback clears the caller's list on both success and
                                // failure, so that list must not be reused or read after the save
                                // completes.
                                listToSaveSysParams.Clear();
                                AppendEventLog(LogLevel.Info, LogShowType.EventWindow, "Remind", "", "Parameter saved successfully");
                                if (bNeedWaitCallBackThenSave)
                                {
                                    // The event is set only on success. After a failure, a waiting
                                    // caller sits out the full timeout.
                                    geventSaveGlobalSystemParam.Set();
                                }
                            }
                            else
                            {
                                listToSaveSysParams.Clear();
                                AppendEventLog(LogLevel.Info, LogShowType.EventWindow, "Remind", "Parameter save failed:", x.sErrorMsg);
                            }
                        }
                        finally 
                        { 
                            // The user callback runs in finally, so it fires after success, after
                            // failure and even if logging throws.
                            callback?.Invoke();
                        }
                        
                    }), 0L);

                }
                if (bNeedWaitCallBackThenSave)
                {
                    // The WaitOne result is discarded, so a timeout returns the same way as a
                    // confirmed save.
                    geventSaveGlobalSystemParam.WaitOne(iWaittime);
                }
            }
            catch (Exception ex)
            {
                AppendEventLog(LogLevel.Error, "   SaveSystemParamValueField fail:[{0}]", new object[] { ex.Message });
            }
        }
        #endregion

        /// <summary>
        /// Falls back to the original name when the map has no entry, so untranslated parameters
        /// still show something.
        /// </summary>
        public static string AlgoParamNameTranslate(string paramName)
        {
            string value = string.Empty;
            if (_AlgoParamNameToChineseMap.TryGetValue(paramName, out value))
                return value;
            return paramName;
        }

        public static bool IsChinaExchange(string exchange)
        {
            return WConst.ChinaFutureExchangeList.Contains(exchange) || WConst.ChinaStockExchangeList.Contains(exchange);
        }

        public static bool IsOverseaFutureAcct(this string acctType)
        {
            return CATSBizBase.IsESFutureAcct(acctType) || CATSBizBase.IsHHESFutureAcct(acctType);
        }

        public static bool IsOverseaFutureExchange(string exchange)
        {
            // Any exchange code outside the domestic futures list counts as overseas, including
            // unknown or misspelled codes.
            return !WConst.ChinaFutureExchangeList.Contains(exchange);
        }

        public static bool IsOverseaOptionExchange(string exchange)
        {
            return !WConst.ChinaOptionExchangeList.Contains(exchange);
        }

        public static bool IsNormalStockAcct(string acctType)
        {
            return acctType == CATSBizBase.ACCT_TYPE_STOCK;
        }

        public static bool IsNormalCreditAcct(string acctType)
        {
            return acctType == CATSBizBase.ACCT_TYPE_CREDIT;
        }

        public static bool IsFastStockAcct(string acctType)
        {
            // Requires a stock account whose second-to-last character is 'F'. A type of one
            // character is rejected by the length test before indexing.
            return CATSBizBase.IsStockAcct(acctType) && acctType.Length >= 2 && acctType.ToArray()[acctType.Length - 2] == 'F';
        }

        public static bool IsFastCreditAcct(string acctType)
        {
            return CATSBizBase.IsCreditAcct(acctType) && acctType.Length >= 2 && acctType.ToArray()[acctType.Length - 2] == 'F';
        }

        public static bool IsSELREVEXStockAcct(this string acctType)
        {
            return CATSBizBase.IsStockAcct(acctType) && acctType.EndsWith(SELREVEXPrefix + CATSBizBase.ACCT_TYPE_STOCK);
        }

        public static bool IsSELREVEXCreditAcct(this string acctType)
        {
            return CATSBizBase.IsCreditAcct(acctType) && acctType.EndsWith(SELREVEXPrefix + CATSBizBase.ACCT_TYPE_CREDIT);
        }

        public static bool IsSELREVEXOptionAcct(this string acctType)
        {
            // Unlike the stock and credit checks, an extra "0" sits between the prefix and the
            // option type code.
            return CATSBizBase.IsOptionAcct(acctType) && acctType.EndsWith(SELREVEXPrefix + "0" + CATSBizBase.ACCT_TYPE_OPTION);
        }

        public static bool IsATPStockAcct(string acctType)
        {
            return CATSBizBase.IsStockAcct(acctType) && acctType.EndsWith(ATPPrefix + CATSBizBase.ACCT_TYPE_STOCK);
        }

        public static bool IsATPCreditAcct(string acctType)
        {
            return CATSBizBase.IsCreditAcct(acctType) && acctType.EndsWith(ATPPrefix + CATSBizBase.ACCT_TYPE_CREDIT);
        }

        public static bool IsXTSStockAcct(string acctType)
        {
            return CATSBizBase.IsStockAcct(acctType) && acctType.EndsWith(XTSPrefix + CATSBizBase.ACCT_TYPE_STOCK);
        }

        public static bool IsCYMERELAcct(this string acctType)
        {
            // Checks the three characters just before the last one. The type must end in "CYMEREL"
            // plus exactly one trailing character.
            return CATSBizBase.IsStockAcct(acctType) && acctType.Length >= 4 && acctType.Substring(acctType.Length - 4, 3) == "CYMEREL";
        }

        public static bool IsGGTAcct(this string acctType)
        {
            // Tests the two characters just before the last one, so a stock type passes when it
            // ends in "HK" followed by exactly one more character.
            return CATSBizBase.IsStockAcct(acctType) && acctType.Length >= 3 && acctType.Substring(acctType.Length - 3, 2) == "HK";
        }

        public static bool IsGWStockAcct(this string acctType)
        {
            // The GW family is recognised by the remark that CATSAccountInfoAdapter returns for
            // the type, not by the type string itself.
            return CATSBizBase.IsStockAcct(acctType) && CATSAccountInfoAdapter.GetAcctTypeRemark(acctType) == "GW";
        }

        public static bool IsGWFutureAcct(string acctType)
        {
            return CATSBizBase.IsFutureAcct(acctType) && CATSAccountInfoAdapter.GetAcctTypeRemark(acctType) == "GW";
        }

        public static bool IsGWAcct(this string acctType)
        {
            return CATSAccountInfoAdapter.GetAcctTypeRemark(acctType) == "GW";
        }

        public static bool IsA5Acct(this string acctType)
        {
            // Covers only the plain A5 stock and credit suffixes; the OPR variants have their own
            // checks below.
            return IsA5StockAcct(acctType) || IsA5CreditAcct(acctType);
        }

        public static bool IsA5StockAcct(this string acctType)
        {
            return CATSBizBase.IsStockAcct(acctType) && acctType.EndsWith(A5Prefix + CATSBizBase.ACCT_TYPE_STOCK);
        }

        public static bool IsA5CreditAcct(string acctType)
        {
            return CATSBizBase.IsCreditAcct(acctType) && acctType.EndsWith(A5Prefix + CATSBizBase.ACCT_TYPE_CREDIT);
        }

        public static bool IsA5OPRAcct(this string acctType)
        {
            // Accepts either base kind with either OPR suffix, so it joins IsA5StockOPRAcct and
            // IsA5CreditOPRAcct into one check.
            return (CATSBizBase.IsStockAcct(acctType) || CATSBizBase.IsCreditAcct(acctType)) && (acctType.EndsWith(A5Prefix + AOPRPrefix + CATSBizBase.ACCT_TYPE_STOCK) || acctType.EndsWith(A5Prefix + AOPRPrefix + CATSBizBase.ACCT_TYPE_CREDIT));
        }

        public static bool IsA5StockOPRAcct(string acctType)
        {
            return CATSBizBase.IsStockAcct(acctType) && acctType.EndsWith(A5Prefix + AOPRPrefix + CATSBizBase.ACCT_TYPE_STOCK);
        }

        public static bool IsA5CreditOPRAcct(string acctType)
        {
            return CATSBizBase.IsCreditAcct(acctType) && acctType.EndsWith(A5Prefix + AOPRPrefix + CATSBizBase.ACCT_TYPE_CREDIT);
        }

        public static bool IsRISKFILL0Acct(string acctType)
        {
            return CATSBizBase.IsStockAcct(acctType) && acctType.EndsWith(RISKFILLPrefix + CATSBizBase.ACCT_TYPE_STOCK);
        }

        public static bool IsZYA8StockAcct(this string acctType)
        {
            // These three suffix checks do not test the base account kind, and a null type throws
            // on EndsWith.
            return acctType.EndsWith(ZYProfix + A8Profix + CATSBizBase.ACCT_TYPE_STOCK);
        }
        public static bool IsZYA8FutureAcct(string acctType)
        {
            return acctType.EndsWith(ZYProfix + A8Profix + CATSBizBase.ACCT_TYPE_FUTURE);
        }
        public static bool IsZYA80BStockAcct(string acctType)
        {
            return acctType.EndsWith(ZYProfix + A80BProfix);
        }
        public static bool IsZYA8Acct(string acctType)
        {
            // Unlike the suffix checks above, this matches a leading prefix, ignores case and
            // returns false for null.
            return acctType != null && acctType.StartsWith(ZYA8Profix, StringComparison.OrdinalIgnoreCase);
        }

        public static bool IsAlreadyExistProcess(string fileFullPath, bool extractSamePath)
        {
            if (string.IsNullOrEmpty(fileFullPath))
                return false;
            // Matching is by executable name without extension, so "C:\a\tool.exe" finds every
            // running process named "tool".
            var procObjs = Process.GetProcessesByName(Path.GetFileNameWithoutExtension(fileFullPath));
            if (procObjs == null || procObjs.Length == 0)
                return false;
            // With extractSamePath false, any process of that name counts. With it true, the full
            // path must match as an exact, case-sensitive string, and processes whose MainModule
            // cannot be read are treated as non-matching.
            return !extractSamePath || procObjs.Any(x =>
            {
                try
                {
                    return x.MainModule.FileName == fileFullPath;
                }
                catch (Exception)
                {
                    return false;
                }
            });
        }

        public static Process StartProcess(string fileName, string args)
        {
            var process = new Process();
            process.StartInfo = new ProcessStartInfo(fileName, args);
            // Shell execution lets fileName be anything the shell can open. The caller owns the
            // returned Process object.
            process.StartInfo.UseShellExecute = true;
            process.Start();
            return process;
        }

        public static void KillProcess(string fileFullPath)
        {
            if(string.IsNullOrEmpty(fileFullPath))
                return;
            var name = Path.GetFileNameWithoutExtension(fileFullPath);
            var procObjs = Process.GetProcessesByName(name);
            if (procObjs == null || procObjs.Length == 0)
                return;
            // Only the first process whose main module path equals the given path is targeted.
            // Processes whose module cannot be read are skipped.
            var process = procObjs.FirstOrDefault(x =>
            {
                try
                {
                    return x.MainModule.FileName == fileFullPath;
                }
                catch (Exception)
                { 
                    return false;
                } 
            });
            if(process == null)
                return;
            // The name check follows the close request with no wait and counts every process
            // sharing the name, not only the matched one. While any of them remains, the matched
            // process is killed.
            process.CloseMainWindow();
            if(Process.GetProcessesByName(name).Length > 0)
                process.Kill();           
        }

        public static bool EnsureDirectory(this string fileName)
        {
            string folder = fileName;
            // A path with an extension is taken as a file and its parent folder is used.
            // "C:\logs\a.txt" gives "C:\logs", but a folder path like "C:\logs\v1.2" is also
            // treated as a file because ".2" counts as an extension.
            if (!string.IsNullOrEmpty(Path.GetExtension(fileName)))
            {
                folder = Path.GetDirectoryName(fileName);
            }

            try
            {
                if (!Directory.Exists(folder))
                {
                    Directory.CreateDirectory(folder);
                }
                else
                {
                    return true;
                }
            }
            catch (Exception)
            { }

            // Creation errors are swallowed and the result is decided by whether the folder exists
            // now. A bare "a.txt" has an empty parent, so creation throws and the method returns
            // false.
            return Directory.Exists(folder);
        }

        public static void EnsureDirectoryThrowException(string fileName)
        {
            if (!WHelper.EnsureDirectory(fileName))
            {
                // The exception text is the localized resource message followed directly by the
                // path that failed.
                throw new Exception(ResourcesHelper.GetResource("Res_FailedToCreatePath", WordsType.Text | WordsType.Error, null) + fileName);
            }
        }

        public static bool IsCommodity(this string symbolFull)
        {
            // A symbol counts as a commodity only when market data returns a record for it, so
            // symbols not yet loaded read as unknown.
            return !string.IsNullOrEmpty(symbolFull) && CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(symbolFull) != null;
        }

        /// <summary>Throws when market data does not know the symbol.</summary>
        public static void CheckCommoditySymbol(this string symbolFull)
        {
            // Null and empty symbols throw as well, because IsCommodity rejects them before the
            // lookup.
            if (!symbolFull.IsCommodity())
            {
                throw new Exception(ResourcesHelper.GetResource("Res_IncorrectValueEnteredInCode") + ":" + symbolFull);
            }
        }

        /// <summary>The Chromium browser's files (CefSharp) stand beside the program.</summary>
        public static bool IsExistCefSharePath()
        {
            // Only CefSharp.dll in the application base directory is checked; other browser files
            // are not looked at.
            return File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CefSharp.dll"));
        }

        public static bool IsFutureCommodity(Commodity commodity)
        {
            return commodity != null && IsFutureCommodityType(commodity.m_strCommodityType);
        }

        public static bool IsOptionCommodity(Commodity commodity)
        {
            return commodity != null && IsOptionCommodityType(commodity.m_strCommodityType);
        }

        public static bool IsFutureCommodityType(string type)
        {
            return type == "05" || type == "06" || type == "07";        //05期货，06黄金，07白银
        }

        public static bool IsOptionCommodityType(string type)
        {
            // "0O" counts both as an option type here and as a futures option in
            // IsFutureOptionCommodityType.
            return type == "08" || type == "09" || type == "0O";        //08股票期权，09商品期权，0O期货期权
        }

        public static bool IsFutureOptionCommodityType(string type)
        {
            return type == "0O";
        }

        /// <summary>
        /// Maps a symbol to one of the shared type descriptions by its commodity record. Futures
        /// are tested first and split by exchange, then options, then the "HKSZ" and "HKSH"
        /// suffixes, and everything else is stock. An empty or unknown symbol gives an empty
        /// string.
        /// </summary>
        private static string GetSymbolTypeDesc(string symbolFull)
        {
            if (!string.IsNullOrEmpty(symbolFull))
            {
                var commodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(symbolFull);
                if (commodity != null)
                {
                    if (IsFutureCommodityType(commodity.m_strCommodityType))
                    {
                        if (IsOverseaFutureExchange(commodity.m_strExchange))
                            return _OverseaFuturetype;
                        return _FutureType;
                    }
                    else if (IsOptionCommodityType(commodity.m_strCommodityType))
                        return _OptionType;
                    else if (symbolFull.EndsWith("HKSZ") || symbolFull.EndsWith("HKSH"))
                        return _GGTType;
                    return _StockType;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Maps an account type to the same descriptions used for symbols, so the two can be
        /// compared directly. Stock and credit both count as stock, and any other kind gives an
        /// empty string.
        /// </summary>
        private static string GetAccountTypeDesc(string acctType)
        {
            if (!string.IsNullOrEmpty(acctType))
            {
                if (CATSBizBase.IsStockAcct(acctType) || CATSBizBase.IsCreditAcct(acctType))
                {
                    if (IsGGTAcct(acctType))
                        return _GGTType;
                    return _StockType;
                }
                else if (CATSBizBase.IsFutureAcct(acctType))
                {
                    if (IsOverseaFutureAcct(acctType))
                        return _OverseaFuturetype;
                    return _FutureType;
                }
                else if (CATSBizBase.IsOptionAcct(acctType))
                    return _OptionType;
                else if (CATSBizBase.IsEQDAcct(acctType))
                    return _EQDType;
            }
            return string.Empty;
        }

        public static bool IsFutureSymbol(this string symbolFull)
        {
            string symbolType = GetSymbolTypeDesc(symbolFull);
            // Matches both domestic and overseas futures; IsChinaFutureSymbol and
            // IsOverseaFutureSymbol separate the two.
            return symbolType == _FutureType || symbolType == _OverseaFuturetype;
        }

        public static bool IsOverseaFutureSymbol(string symbolFull)
        {
            string symbolType = GetSymbolTypeDesc(symbolFull);
            return symbolType == _OverseaFuturetype;
        }

        public static bool IsGGTSymbol(this string symbol)
        {
            string symbolType = GetSymbolTypeDesc(symbol);
            return symbolType == _GGTType;
        }

        public static bool IsGGSymbol(this string symbolFull)
        {
            // "HKZ", "HKSZ" and "HKSH" symbols do not end in "HK", so this returns false for them.
            return !string.IsNullOrEmpty(symbolFull) && IsCommodity(symbolFull) && symbolFull.EndsWith("HK");
        }

        public static bool IsHKZSymbol(this string symbolFull)
        {
            return !string.IsNullOrEmpty(symbolFull) && IsCommodity(symbolFull) && symbolFull.EndsWith("HKZ");
        }

        //海外市场美股判断
        public static bool IsUSSymbol(string symbolFull)
        {
            return !string.IsNullOrEmpty(symbolFull) && IsCommodity(symbolFull) && symbolFull.EndsWith("US");
        }

        public static bool IsOptionSymbol(string symbolFull)
        {
            string symbolType = GetSymbolTypeDesc(symbolFull);
            return symbolType == _OptionType;
        }

        public static bool IsCallOptionSymbol(string symbolFull)
        {
            if (!string.IsNullOrEmpty(symbolFull))
            {
                var commodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(symbolFull);
                // Only the commodity type COM_TYPE_SO is checked here, so other option types are
                // never reported as calls, even with m_sCallOrPut "C".
                if (commodity != null && commodity.m_strCommodityType == CATSBizBase.COM_TYPE_SO && commodity.m_sCallOrPut == "C")
                {
                    return true;
                }
            }
            return false;
        }

        public static bool IsPutOptionSymbol(string symbolFull)
        {
            if (!string.IsNullOrEmpty(symbolFull))
            {
                var commodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(symbolFull);
                if (commodity != null && commodity.m_strCommodityType == CATSBizBase.COM_TYPE_SO && commodity.m_sCallOrPut == "P")
                {
                    return true;
                }
            }
            return false;
        }

        public static bool IsYLGESSSymbol(string symbolFull)
        {
            return !string.IsNullOrEmpty(symbolFull) && IsCommodity(symbolFull) && symbolFull.EndsWith("SGE");
        }

        public static bool IsChinaFutureSymbol(string symbolFull)
        {
            var symbolType = GetSymbolTypeDesc(symbolFull);
            return symbolType == _FutureType;
        }

        /// <summary>
        /// Returns whether an order in symbolFull may go through an account of acctType.
        /// </summary>
        public static bool CheckAccountAndSymbolConsistency(string acctType, string symbolFull)
        {
            // The ALTALIA tradeable check runs first, so it can reject a symbol even for account kinds
            // that the rules below always accept.
            if (CATSBizBase.IsALTALIAAcct(acctType) && !ALTALIAHelper.GetInstance().CheckTradeable(symbolFull))
                return false;
           
            // EQD, SWAP, YLGESS and CSICR accounts accept any symbol, including one market data
            // does not know.
            var acctTypeDesc = GetAccountTypeDesc(acctType);
            if (acctTypeDesc == _EQDType)
                return true;
            if (CATSBizBase.IsSWAPAcct(acctType))
            {
                return true;
            }
            if (CATSBizBase.IsYLGESSAcct(acctType))
            {
                return true;
            }
            if (CATSBizBase.IsCSICRAcct(acctType))
            { 
                return true;
            }

            // The descriptions must be equal. An account type and a symbol that both map to an
            // empty string also count as consistent.
            var isConsistency = acctTypeDesc == GetSymbolTypeDesc(symbolFull);
            if (!isConsistency)
            {
                // Fallbacks for known cross-kind cases. A futures account trading an option has
                // descriptions for futures and options that differ, but it is accepted here. GW
                // stock accounts and the listed A5, RISKFILL, ZYA8 and SELREVEX stock accounts may
                // trade GGT symbols.
                if (CATSBizBase.IsFutureAcct(acctType) && IsOptionSymbol(symbolFull))
                    isConsistency = true;
                else if (IsGWStockAcct(acctType) && IsGGTSymbol(symbolFull))
                    isConsistency = true;
                else if (IsA5StockAcct(acctType) || IsA5StockOPRAcct(acctType) || IsRISKFILL0Acct(acctType) || IsZYA8StockAcct(acctType) || IsSELREVEXStockAcct(acctType))
                {
                    if (IsGGTSymbol(symbolFull))
                        isConsistency = true;
                }
            }
            return isConsistency;
        }

        public static Dictionary<string, string> StringToDic(this string text, string splitter, string valSep)
        {
            if (string.IsNullOrEmpty(text))
                return new Dictionary<string, string>();

            try
            {
                // Each character of splitter is a separate delimiter and only the first valSep in
                // an entry separates key from value. For example, "a=1;b=x=y;c" with ";" and "="
                // gives a→1, b→x=y and c→empty. A duplicate key or a null splitter throws inside
                // the try, and the result is an empty dictionary.
                return text.Split(splitter.ToCharArray(), StringSplitOptions.RemoveEmptyEntries)
                    .Where(x => x.Trim().Length > 0)
                    .Select(x => WHelper.SplitByFirstDelim(x, valSep))
                    .ToDictionary(x => x[0].Trim(), x => x[1].Trim());
            }
            catch (Exception)
            { }
            return new Dictionary<string, string>();
        }

        public static string DicToString(this Dictionary<string, string> dic, string splitter, string valSep)
        {
            var sb = new StringBuilder();
            if (dic == null || dic.Count == 0)
                return string.Empty;
            foreach (var item in dic)
            {
                if (sb.Length > 0)
                    sb.Append(splitter);
                // Nothing is escaped, so the output parses back through StringToDic only when keys
                // and values contain neither separator and have no outer whitespace.
                sb.Append($"{item.Key}{valSep}{item.Value}");
            }
            return sb.ToString();
        }

        public static string[] SplitByFirstDelim(string str, string delmi)
        {
            if (str == null)
                return null;
            if (delmi == null)
                return new string[] { str, string.Empty };
            int index = str.IndexOf(delmi);
            if (index < 0)
                return new string[] { str, string.Empty };
            // Returns at most two parts and never more. For example, "k=v=w" with "=" gives ["k",
            // "v=w"]. With an empty delimiter IndexOf returns 0 and Math.Max skips one character,
            // so "abc" gives ["", "bc"].
            return new string[] { str.Substring(0, index), str.Substring(index + Math.Max(delmi.Length, 1)) };
        }

        public static string PKPriceTypeToUIKey(string pkPriceType)
        {
            if (!string.IsNullOrEmpty(pkPriceType) && WConst.PKPriceTypeToUIKeyMap.ContainsKey(pkPriceType))
                return WConst.PKPriceTypeToUIKeyMap[pkPriceType];
            return string.Empty;
        }

        public static string ToHexString(this string text, Encoding encoding)
        {
            if (encoding == null || string.IsNullOrEmpty(text))
                return string.Empty;
            else
                return string.Join("", encoding.GetBytes(text).Select(x => x.ToString("X2")).ToArray());
        }

        public static string FromHexString(this string hexStr, Encoding encoding)
        {
            // An odd length returns an empty string. Non-hex characters make Convert.ToByte throw,
            // and that exception is not caught here.
            if (string.IsNullOrEmpty(hexStr) || hexStr.Length % 2 != 0 || encoding == null)
                return string.Empty;
            else
            {
                byte[] bytes = new byte[hexStr.Length / 2];
                for (int i = 0; i < hexStr.Length / 2; i++)
                    bytes[i] = Convert.ToByte(hexStr.Substring(i * 2, 2), 16);
                // The bytes are decoded with the given encoding, so it must match the one
                // ToHexString used for the text to come back unchanged.
                return encoding.GetString(bytes);
            }
        }


        public static List<string> ParseStringByDelimiters(string input, char[] delimiters)
        {
            // 如果输入为空或仅包含空白字符，则返回一个空列表
            if (string.IsNullOrWhiteSpace(input))
            {
                return new List<string>();
            }

            // 使用String.Split分割字符串，指定分隔符数组和StringSplitOptions.RemoveEmptyEntries
            string[] substrings = input.Split(delimiters, StringSplitOptions.RemoveEmptyEntries);

            // 创建一个列表来存储最终的分割子字符串
            List<string> resultList = new List<string>();

            // 遍历分割后的子字符串数组
            foreach (var substring in substrings)
            {
                // 去除子字符串两端的空白字符
                var trimmedSubstring = substring.Trim();

                // 如果去除空白字符后的子字符串不为空，则将其添加到结果列表中
                if (!string.IsNullOrEmpty(trimmedSubstring))
                {
                    resultList.Add(trimmedSubstring);
                }
            }

            // 返回分割后的子字符串列表
            return resultList;
        }


       
        public static void SaveToFile(string fileName, string content)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                throw new ArgumentNullException("fileName");
            }
            // FileMode.Create overwrites any existing file, and FileShare.None blocks other
            // readers while it is open.
            FileStream fs = new FileStream(fileName, FileMode.Create, FileAccess.Write, FileShare.None);
            // Disposing the writer also closes the FileStream. Encoding.UTF8 writes a byte-order
            // mark at the start of the file.
            using (StreamWriter sw = new StreamWriter(fs, Encoding.UTF8))
            {
                sw.Write(content);
                sw.Flush();
            }
        }
    }
}
