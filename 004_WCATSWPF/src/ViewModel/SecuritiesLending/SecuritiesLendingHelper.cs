/*
 * Keeps static helpers for the securities-lending views: a cache of completed fund-account logins,
 * the login flow that fills it, and field-by-field copies from CATS query result items into view
 * models. UpdateFundAcctInfo logs an account in through the CATS adapter, stores the result with
 * AddFundAcctInfo, then raises CreditAcctAvaliabled on the UI dispatcher. GetFundAcctInfo and
 * RemoveFundAcctInfo read and drop cache entries under the same lock, with matching keys for each
 * account type. Smaller helpers decode a Base64 flatbuffer request into readable text, build and
 * cache a host description string, show a modal wait window without blocking the caller, and check
 * or format numbers and dates.
 */
using Google.FlatBuffers;
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Xml.Linq;
using DordeRo;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.FinancingMargin;
using WCATSWPF.ViewModel.SecuritiesLending;
using ComboBox = System.Windows.Controls.ComboBox;
using MessageBox = System.Windows.MessageBox;

namespace WCATSWPF.ViewModel.SecuritiesLending
{
    /// <summary>
    /// All state here is static, so the login cache and the cached host string are shared by every
    /// caller in the process.
    /// </summary>
    public static class SecuritiesLendingHelper
    {
        /// <summary>
        /// Empty until the first GetOpSite call fills it; later calls return this text unchanged.
        /// </summary>
        private static string _strOpsite = string.Empty;
        /// <summary>
        /// GetFundAcctInfo, AddFundAcctInfo and RemoveFundAcctInfo take this lock around every read
        /// or change of FundAcctInfoCache, so the find-then-add steps in AddFundAcctInfo act as one
        /// unit against the other two.
        /// </summary>
        public static object SyncAcctInfoCacheObject = new object();
        /// <summary>
        /// 被添加进这个cache里的，说明已经完成资金账号的登录。
        /// </summary>
        public static List<ClientIdLogin> FundAcctInfoCache { get; set; } = new List<ClientIdLogin>();
        public static bool IsSubAcctLoginedEventFlag { get; set; } = false;

        /// <summary>
        /// Raised by UpdateLoginAccountFilter with a null sender and null arguments, so handlers
        /// must not read either.
        /// </summary>
        public static EventHandler CreditAcctAvaliabled;

        /// <summary>
        /// 解析flatbuffer协议字符串
        /// </summary>
        /// <param name="req"></param>
        /// <returns></returns>
        public static string DecodeFlatbufferRequest(string req)
        {
            // Any failure while decoding, such as text that is not Base64 or bytes that are not a
            // valid buffer, is logged and yields an empty string instead of an exception.
            try
            {
                // The result is "Body:" followed by the request's input columns as name=value
                // pairs joined by commas, for example "Body:A=1,B=2".
                string result = "Body:";
                var fbBinary = Convert.FromBase64String(req);
                var fbByteBuffer = new ByteBuffer(fbBinary);
                // The root table is read from the start of the buffer and its StData union is read
                // as a Request; the Value access assumes the union and the input table are
                // present.
                var encryptFlagRootData = zentevia.RootData.GetRootAsRootData(fbByteBuffer);
                var requestData = encryptFlagRootData.StData<zentevia.Request>().Value;
                {
                    var in_data = requestData.StInput.Value;
                    var in_data_count = in_data.AstColValLength;
                    // Walks every column/value pair of the request input in order.
                    for (int i = 0; i < in_data_count; i++)
                    {
                        var item = in_data.AstColVal(i).Value;
                        // A column named PASSWORD in any letter case is left out, so its value is
                        // not written into the returned string.
                        if (item.SzColName.ToUpper() != "PASSWORD")
                        {
                            result += item.SzColName;
                            result += "=";
                            result += item.SzColValue;
                            // A comma follows each kept pair except the pair at the last index.
                            if (i < (in_data_count - 1) )
                            {
                                result += ",";
                            }
                        }
                    }
                    return result;
                }
            }
            catch (Exception ex)
            {
                WHelper.AppendEventLog(Const.LogLevel.Error, "DecodeFlatbufferRequest Exception : {0}", ex.ToString());
                return string.Empty;
            }
        }

        /// <summary>
        /// 是否为非0数字字符串
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static bool IsIntergerNonZero(this string str)
        {
            // Accepts only digit strings without a leading zero: "15" and "100" pass, while "0",
            // "015", "-3", "1.5" and null or blank input fail.
            return !string.IsNullOrWhiteSpace(str) && Regex.IsMatch(str, @"^[1-9]\d*$");
        }

        public static string GetOpSite()
        {
            // The text is built only while the cache is empty, so the IP/MAC, disk serial and CPU
            // serial lookups run on the first call only.
            if (string.IsNullOrWhiteSpace(_strOpsite))
            {
                StringBuilder sb = new StringBuilder();
                Tuple<String, String> ipMacPair = WHelper.GetLocalIPAndMac("_");
                // The result is a list of KEY=value fields separated by semicolons, between a
                // fixed "PC;" prefix and an "@CATS" suffix, with NA in fields this code does not
                // collect.
                sb.Append("PC;IIP=NA;IPORT=NA;LIP=");
                sb.Append(ipMacPair.Item1 + ";");
                sb.Append("MAC=" + ipMacPair.Item2 + ";");
                // Spaces and newlines are stripped from the disk serial so it stays inside one
                // semicolon-separated field; the CPU serial only has its spaces removed.
                sb.Append("HD=" + WHelper.GetHDSerialNum().Replace(" ", "").Replace("\n", "") + ";");
                sb.Append("PCN=NA;");
                sb.Append("CPU=" + WHelper.GetCPUSerialNo().Replace(" ", "") + ";");
                sb.Append("PI=NA;VOL=NA;@CATS");
                _strOpsite = sb.ToString();
            }
            return _strOpsite;
        }

        public static Window ShowWaitWindow()
        {
            // A fixed 256 by 96 dialog, centred over the main window, with its content taken from
            // the "_requestdialog" application resource; the cast throws if that resource is not a
            // DataTemplate.
            var waitwindow = new DefaultWindow
            {
                ContentTemplate = (DataTemplate)Application.Current.Resources["_requestdialog"],
                ShowInTaskbar = false,
                Icon = null,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = Application.Current.MainWindow,
                Width = 256,
                Height = 96,
                Padding = new Thickness(),
            };
            ExtensionWindowProperty.SetHasCloseBtn(waitwindow, true);
            // Setting the captured variable to null makes the queued ShowDialog below skip the
            // window when it is closed before the dispatcher runs that call.
            waitwindow.Closed += (o, e) =>
            {
                waitwindow.Close();
                waitwindow = null;
            };
            // ShowDialog is queued instead of called, so this method returns the window at once
            // rather than blocking in the modal loop; the caller closes the returned window to end
            // the wait.
            Application.Current.Dispatcher.BeginInvoke(() => { waitwindow?.ShowDialog(); });
            return waitwindow;
        }

        public static bool IsDate(this string strDate)
        {
            try
            {
                // Accepts only eight digits that form a real calendar date: "20101216" passes,
                // while "20100230" and "2010-12-16" fail.
                DateTime sTime = new DateTime();
                //- 日期类型字符串,其可接受格式: - 年月日:"20101216"
                return DateTime.TryParseExact(strDate, "yyyyMMdd", null, DateTimeStyles.None, out sTime);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 科学记数法保留两位小数<para/>
        /// 先四舍五入保留3位小数，然后再根据第三位小数判断：若为0，并且后面的值大于0则进1，若后面的值都为0则不进位，若为1-4，则进1
        /// </summary>
        /// <param name="num">数字</param>
        /// <returns></returns>
        public static string KeepTwoDecimals(decimal num)
        {
            // Works on the decimal's text: 1.2349 and 1.5 take the branch with a decimal point,
            // while 5 goes straight to the last branch.
            string str = num.ToString();
            if (str.Contains("."))
            {
                // The pattern keeps the integer part and at most three decimals by cutting off the
                // rest, not rounding, so 1.2349 gives "1.234" and 1.5 gives "1.500".
                string str1 = Convert.ToDouble(Regex.Match(num.ToString(), @"[\d]+.[\d]{0,3}").Value).ToString("0.000");
                // The text after the third character past the point is the third decimal digit:
                // "1.234" gives 4.
                int iPotLen1 = Convert.ToInt32(str1.Substring(str1.IndexOf(".") + 3));
                if (iPotLen1 == 0)
                {
                    // When the third decimal is 0, any nonzero digit beyond it still rounds up:
                    // 1.2301 gives "1.24", while 1.2300 gives "1.23". Inputs that end at the third
                    // decimal or before have no digits beyond it.
                    if(str.Length > str1.IndexOf(".") + 3)
                    {
                        if (Convert.ToInt32(str.Substring(str1.IndexOf(".") + 3)) > 0)
                        {
                            return (Convert.ToDouble(str1) + 0.01).ToString("0.00");
                        }
                        else
                        {
                            return Convert.ToDouble(str1).ToString("0.00");
                        }
                    }
                    else
                    {
                        return Convert.ToDouble(str1).ToString("0.00");
                    }
                }
                // A third decimal of 1 to 4 adds 0.01 before formatting to two places, so 1.234
                // becomes 1.244 and prints "1.24".
                if (iPotLen1 > 0 && iPotLen1 < 5)
                {
                    return (Convert.ToDouble(str1) + 0.01).ToString("0.00");
                }
                else
                {
                    // For a third decimal of 5 to 9, the "0.00" format rounds up by itself, so
                    // 1.237 prints "1.24".
                    return Convert.ToDouble(str1).ToString("0.00");
                }
            }
            else
            {
                // With no decimal point in the text, an integer such as 5 just gains ".00" and
                // prints "5.00".
                return Convert.ToDouble(str).ToString("0.00");
            }
        }

        /// <summary>
        /// Returns null when the account has no completed login. SELREVEX credit accounts match on
        /// ClientId alone. Other non-A5 accounts match on FundAccount alone.
        /// </summary>
        public static ClientIdLogin GetFundAcctInfo(string acctType, string acct)
        {
            lock (SyncAcctInfoCacheObject)
            {
                // A5 credit accounts match on AcctType plus ClientId, so one client can hold a
                // separate entry for each A5 account type.
                if (WHelper.IsA5CreditAcct(acctType))
                {
                    return FundAcctInfoCache.FirstOrDefault(x => x.AcctType == acctType && x.ClientId == acct);
                }
                else if (WHelper.IsSELREVEXCreditAcct(acctType))
                {
                    return FundAcctInfoCache.FirstOrDefault(x => x.ClientId == acct);
                }
                else
                {
                    return FundAcctInfoCache.FirstOrDefault(x => x.FundAccount == acct);
                }
            }
        }

        /// <summary>
        /// acctInfo must be non-null. Entries are unique per key: A5 and SELREVEX use AcctType plus
        /// ClientId, and other accounts use AcctType plus FundAccount.
        /// </summary>
        public static void AddFundAcctInfo(ClientIdLogin acctInfo)
        {
            lock (SyncAcctInfoCacheObject)
            {
                if (WHelper.IsA5CreditAcct(acctInfo.AcctType))
                {
                    // For A5, the new token is first copied onto every cached entry with this
                    // ClientId, whatever its AcctType, before the entry for this exact type is
                    // added or updated.
                    foreach (var item in FundAcctInfoCache.FindAll(x => x.ClientId == acctInfo.ClientId))
                    {
                        if (item != null)
                        {
                            item.Token = acctInfo.Token;
                        }
                    }
                    //添加一个新的虚拟账号实例或者更新一个这样的账号实例
                    var realElement = FundAcctInfoCache.Find(x => x.AcctType == acctInfo.AcctType && x.ClientId == acctInfo.ClientId);
                    // An existing entry keeps all its other fields and takes only the new token,
                    // here and in the two branches below, so a repeated login never adds a second
                    // entry.
                    if (null == realElement)
                        FundAcctInfoCache.Add(acctInfo);
                    else
                        realElement.Token = acctInfo.Token;
                }
                else if (WHelper.IsSELREVEXCreditAcct(acctInfo.AcctType))
                {
                    var existingAcctInfo = FundAcctInfoCache.Find(x => x.AcctType == acctInfo.AcctType && x.ClientId == acctInfo.ClientId);
                    if (null == existingAcctInfo)
                        FundAcctInfoCache.Add(acctInfo);
                    else
                        existingAcctInfo.Token = acctInfo.Token;
                }
                else
                {
                    var existingAcctInfo = FundAcctInfoCache.Find(x => x.AcctType == acctInfo.AcctType && x.FundAccount == acctInfo.FundAccount);
                    if(null == existingAcctInfo)
                        FundAcctInfoCache.Add(acctInfo);
                    else
                        existingAcctInfo.Token = acctInfo.Token;
                }
            }
        }

        /// <summary>
        /// Called after each successful login with the account type and account that were logged
        /// in; for SELREVEX accounts these are the translated pair. The returned task is not
        /// awaited.
        /// </summary>
        public static Func<string, string, Task> ActQueryPermission { get; set; }

        /// <summary>
        /// Returns false for non-credit accounts, for a failed SELREVEX translation and for a login
        /// whose return code is not 0. Returns true once the login succeeds, even when it returns
        /// no account data.
        /// </summary>
        public static async Task<bool> UpdateFundAcctInfo(CATSBizManager_CSharp.CATSSubAcct subAcct)
        {
            string acctType = subAcct.acctType;
            string acct = subAcct.acct;
            if (!CATSBizManager_CSharp.CATSBizBase.IsCreditAcct(acctType))
            {
                return false;
            }
            // A SELREVEX account is first translated into another account type and account, and
            // the login below runs on that translated pair.
            if (CATSBizManager_CSharp.CATSBizBase.IsSELREVEXCreditAcct(acctType))
            {
                CATSBizManager_CSharp.CRetVal<Tuple<string, string>> tTranslateRetVal = await AgreeMarginAutoHSCreditAcctTradeLoginMng.AutoTranslateFastAcctToHSAndLogin(acctType, acct);
                if (null != tTranslateRetVal && 0 == tTranslateRetVal.nRetCode && tTranslateRetVal.retVal != null)
                {
                    acctType = tTranslateRetVal.retVal.Item1;
                    acct = tTranslateRetVal.retVal.Item2;
                }
                else
                {
                    return false;
                }
            }
            // The branch follows the translated type: A5 credit accounts log in by client id and
            // all other types by fund account.
            if (WHelper.IsA5CreditAcct(acctType))
            {
                CATSBizManager_CSharp.CRetVal<ClientIdLogin> retVal = await CATSAwaitAdapter.CatsClientIdLogin(acctType, acct);
                if (retVal.nRetCode == 0)
                {
                    if (retVal.retVal != null)
                    {
                        AddFundAcctInfo(retVal.retVal);
                        ActQueryPermission?.Invoke(acctType, acct);
                    }
                    // Awaiting the dispatcher operation means this method resumes only after
                    // CreditAcctAvaliabled handlers have run on the UI thread; this also happens
                    // when the login returned no account data.
                    await Application.Current.Dispatcher.BeginInvoke(UpdateLoginAccountFilter);
                }
                else
                {
                    return false;
                }
            }
            else
            {
                CATSBizManager_CSharp.CRetVal<ClientIdLogin> retVal = await CATSAwaitAdapter.FundAccountLogin(acctType, acct);
                if (retVal.nRetCode == 0)
                {
                    if (retVal.retVal != null)
                    {
                        // Tests the original type, not the translated one. Storing the original
                        // account as ClientId lets the SELREVEX lookups in GetFundAcctInfo and
                        // RemoveFundAcctInfo, which match on ClientId alone, find this entry.
                        if (WHelper.IsSELREVEXCreditAcct(subAcct.acctType))
                        {
                            retVal.retVal.ClientId = subAcct.acct;
                        }
                        AddFundAcctInfo(retVal.retVal);
                        ActQueryPermission?.Invoke(acctType, acct);
                    }
                    await Application.Current.Dispatcher.BeginInvoke(UpdateLoginAccountFilter);
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Uses the same keys as GetFundAcctInfo, so a SELREVEX entry is found by ClientId whatever
        /// its AcctType. Only the first match is removed, and nothing happens when no entry
        /// matches.
        /// </summary>
        public static void RemoveFundAcctInfo(CATSBizManager_CSharp.CATSSubAcct subAcct)
        {
            lock (SyncAcctInfoCacheObject)
            {
                ClientIdLogin info = null;
                if (WHelper.IsA5CreditAcct(subAcct.acctType))
                {
                    info = FundAcctInfoCache.Find(x => x.AcctType == subAcct.acctType && x.ClientId == subAcct.acct);
                }
                else if (WHelper.IsSELREVEXCreditAcct(subAcct.acctType))
                {
                    info = FundAcctInfoCache.Find(x => x.ClientId == subAcct.acct);
                }
                else
                {
                    info = FundAcctInfoCache.Find(x => x.AcctType == subAcct.acctType && x.FundAccount == subAcct.acct);
                }
                if (info != null)
                {
                    FundAcctInfoCache.Remove(info);
                }
            }
        }

        /// <summary>
        /// 更新登录帐户的过滤器
        /// </summary>
        public static void UpdateLoginAccountFilter()
        {
            // Does nothing when no handler is subscribed; UpdateFundAcctInfo queues this call on
            // the UI dispatcher after each successful login.
            CreditAcctAvaliabled?.Invoke(null, null);
        }

        /// <summary>
        /// CATS约定返回
        /// </summary>
        /// <param name="vm"></param>
        /// <param name="item"></param>
        public static void CopyContractVoucherInputItem(ContractVoucherInputViewModel vm, AvailablepoolCatsQueryItem item)
        {
            vm.BUSI_CODE = item.BusiCode;
            vm.SECU_CODE = item.StockCode;
            // CATS接口文档约定：“交易市场，2深证，H沪普通交易（非信用comb_type = 0），B沪专项交易（信用comb_type = 1 or 2）
            // UI用字符串表示这些值。
            if (item.ExchangeType == "2")
            {
                // The UI shows "0" where CATS sends "2"; any value starting with "B", such as
                // "B1", becomes plain "B", and every other value is copied as it is.
                vm.MARKET = "0";
            }
            else if (item.ExchangeType.StartsWith("B"))
            {
                vm.MARKET = "B";
            }
            else
            {
                vm.MARKET = item.ExchangeType;
            }
            // The minimum term fills SL_DAYS and the item's Term fills MAX_SL_DAYS.
            vm.SL_DAYS = item.MinTerm;
            vm.MAX_SL_DAYS = item.Term;
            vm.CHG_QTY = item.Qty;
            vm.REMARK = item.Remark;
            vm.SECU_NAME = item.StockName;
            vm.FareWay = item.FareWay;
        }

        /// <summary>
        /// TPricingStrategy_RecommendSecuListQuerysum CATS约定返回
        /// </summary>
        /// <param name="vm"></param>
        /// <param name="item"></param>
        public static void CopyRecommendSecuListQuerysumItem(ContractVoucherInputViewModel vm, RecommendSecuListQuerysumItem item)
        {
            // Uses the same market mapping as CopyContractVoucherInputItem.
            if (item.ExchangeType == "2")
            {
                vm.MARKET = "0";
            }
            else if (item.ExchangeType.StartsWith("B"))
            {
                vm.MARKET = "B";
            }
            else
            {
                vm.MARKET = item.ExchangeType;
            }
            vm.SECU_CODE = item.StockCode;
            vm.BUSI_CODE = item.BusiCode;
            vm.SL_DAYS = item.MinTerm;
            // MAX_SL_DAYS takes MaxTerm here, where the available-pool copy uses Term.
            vm.MAX_SL_DAYS = item.MaxTerm;
            vm.SECU_NAME = item.StockName;
            vm.CHG_QTY = item.Qty; //可申请数量=项目总量-项目剩余未借数量
            vm.REMARK = item.Remark;
            vm.FareWay = item.FareWay;
        }

        /// <summary>
        /// TPricingStrategy_PricingQuerycats
        /// </summary>
        /// <param name="vm"></param>
        /// <param name="item"></param>
        public static void CopyTPricingStrategyPricingQueryCatsItem(ContractVoucherInputViewModel vm, TPricingStrategyPricingQueryCatsItem item)
        {
            vm.SL_RATE = item.FeeRate; //授权标的最低借出费率
            vm.SUB_FEE_RATE = item.PreRate; //授权标的最低借入费率
            vm.PENALTY_RATE = item.PostRate; //授权标的最低罚息费率
            vm.DisRate = item.DisRate; //折扣率
            vm.ZqRate = item.ZqRate; //折前费率
            vm.ZqPreRate = item.ZqPreRate; //是折前借入费率
            vm.ZqPostRate = item.ZqPostRate; //折前罚息费率
            vm.BID_FLAG = item.BidFlag;
        }

        public static void CopyTPricingStrategyBidPreRateQueryItem(TPricingStrategyBidPreRateQueryViewModel vm, TPricingStrategyBidPreRateQueryItem item)
        {
            vm.PreRate = item.PreRate.ToDouble(-1);
        }

        public static void CopyAuctionPrameItem(AuctionPrameViewModel vm, PriceBidItem item)
        {
            // The target names differ from the source: BID_INSTRUCT_VERSION takes the item's
            // Remark and VERSION takes its ICFVersion.
            vm.Qualification = item.Qualification;
            vm.BID_INSTRUCT_VERSION = item.Remark;
            vm.VERSION = item.ICFVersion;
        }

        public static void CopyPriceBidBidMatchParamItem(AuctionPrameViewModel vm, PriceBidBidMatchItem item)
        {
            vm.BID_CODE = item.BidCode;
            vm.MARKET = item.ExchangeType;
            vm.SECU_CODE = item.StockCode;
            vm.SECU_NAME = item.StockName;
            vm.BUSI_CODE = item.BusiCode;
            vm.MIN_SL_DAYS = item.MinTerm;
            vm.MAX_SL_DAYS = item.MaxTerm;
            vm.BID_START_TIME = item.BidStartTime;
            // The no-cancel time comes from BidFbtCancelTime, and CATS_AMOUNT takes the shown
            // quantity, ShowQty.
            vm.BID_NONCANCEL_TIME = item.BidFbtCancelTime;
            vm.BID_STOP_TIME = item.BidEndTime;
            vm.CATS_AMOUNT = item.ShowQty;
            vm.MIN_AMOUNT = item.MinBidQty;
            vm.START_RATE = item.MinBidRate;
            vm.HIGHEST_RATE = item.MaxBidRate;
            vm.BID_CUST_COUNT = item.BidCustCount;
            vm.BID_STATUS = item.BidStatus;
            vm.AppDateType = item.AppDateType;
            vm.AppDate = item.AppDate;
        }

        public static void CopyPriceBidBidMatchDetailParamItem(AuctionPrameViewModel vm, PriceBidBidMatchDetailItem item)
        {
            // Copies the same fields as CopyPriceBidBidMatchParamItem, plus the bid increment,
            // five price and quantity levels and the summed quantity.
            vm.BID_CODE = item.BidCode;
            vm.MARKET = item.ExchangeType;
            vm.SECU_CODE = item.StockCode;
            vm.SECU_NAME = item.StockName;
            vm.BUSI_CODE = item.BusiCode;
            vm.MIN_SL_DAYS = item.MinTerm;
            vm.MAX_SL_DAYS = item.MaxTerm;
            vm.BID_START_TIME = item.BidStartTime;
            vm.BID_NONCANCEL_TIME = item.BidFbtCancelTime;
            vm.BID_STOP_TIME = item.BidEndTime;
            vm.CATS_AMOUNT = item.ShowQty;
            vm.MIN_AMOUNT = item.MinBidQty;
            vm.START_RATE = item.MinBidRate;
            vm.BID_INCREMENT = item.BidIncrement;
            vm.HIGHEST_RATE = item.MaxBidRate;
            vm.BID_CUST_COUNT = item.BidCustCount;
            vm.BID_STATUS = item.BidStatus;
            vm.AppDateType = item.AppDateType;
            vm.AppDate = item.AppDate;
            // Level N price goes to BID_RATE N and level N quantity to BID_AMOUNT N, for N from 1
            // to 5; SumQty fills ORDER_AMOUNT.
            vm.BID_RATE1 = item.BidPrice1;
            vm.BID_RATE2 = item.BidPrice2;
            vm.BID_RATE3 = item.BidPrice3;
            vm.BID_RATE4 = item.BidPrice4;
            vm.BID_RATE5 = item.BidPrice5;
            vm.BID_AMOUNT1 = item.BidQty1;
            vm.BID_AMOUNT2 = item.BidQty2;
            vm.BID_AMOUNT3 = item.BidQty3;
            vm.BID_AMOUNT4 = item.BidQty4;
            vm.BID_AMOUNT5 = item.BidQty5;
            vm.ORDER_AMOUNT = item.SumQty;
        }

        public static void CopyPriceBidAppBidOrderParamItem(AuctionPrameViewModel vm, PriceBidAppBidOrderItem item)
        {
            // Only the application number is copied, into BID_ORDER_ID.
            vm.BID_ORDER_ID = item.BidAppNo;
        }

        public static void CopyPriceBidBidOrderParamItem(AuctionPrameViewModel vm, PriceBidBidOrderItem item)
        {
            // SL_DAYS takes Term and AMOUNT takes OrderQty; the other fields are copied across
            // under matching names.
            vm.BID_ORDER_ID = item.BidAppNo;
            vm.BID_CODE = item.BidCode;
            vm.MARKET = item.ExchangeType;
            vm.SECU_CODE = item.StockCode;
            vm.SECU_NAME = item.StockName;
            vm.BUSI_CODE = item.BusiCode;
            vm.SL_DAYS = item.Term;
            vm.AMOUNT = item.OrderQty;
            vm.PreAllocateQty = item.PreAllocateQty;
            vm.AssignQty = item.AssignQty;
            vm.BID_RATE = item.BidRate;
            vm.BID_ORDER_TIME = item.BidOrderTime;
            vm.BID_ORDER_STATUS = item.BidOrderStatus;
            vm.AppDateType = item.AppDateType; 
            vm.REMARK = item.Remark;
        }

        public static void CopyPriceBidAppBlBOrderForBidParamItem(AgreeMarginBidRoundApplyTicketsViewModel vm, PriceBidAppBlBOrderForBidItem item)
        {
            // Only the application number is copied.
            vm.AppNo = item.AppNo;
        }
        public static void CopyTDirectTradingUpstreamOrdersQryParamItem(TargetUpstreamOrderInfo vm, TDirectTradingUpstreamOrdersQryItem item)
        {
            // Every field is copied under the same name.
            vm.StockCode = item.StockCode;
            vm.StockName = item.StockName;
            vm.AllocateQty = item.AllocateQty;
            vm.Term = item.Term;
            vm.Rate = item.Rate;
            vm.CbpconferId = item.CbpconferId;
            vm.OrderStatus = item.OrderStatus;
        }

        public static void CopyTDirectTradingRefBCompactOpenQryParamItem(TargetUpstreamCompactInfo vm, TDirectTradingRefBCompactOpenQryItem item)
        {
            // Every field is copied under the same name, including both compact numbers and all Ex
            // fields.
            vm.StockCode = item.StockCode;
            vm.StockName = item.StockName;
            vm.CsfCompactNo = item.CsfCompactNo;
            vm.OppCsfCompactNo = item.OppCsfCompactNo;
            vm.LeftQty = item.LeftQty;
            vm.Term = item.Term;
            vm.StartDate = item.StartDate;
            vm.EndDate = item.EndDate;
            vm.SourceType = item.SourceType;
            vm.ClientName = item.ClientName;
            vm.CompanyName = item.CompanyName;
            vm.AllocateQty = item.AllocateQty;
            vm.SrcAssignQty = item.SrcAssignQty;
            vm.ExQty = item.ExQty;
            vm.ExIndex = item.ExIndex;
            vm.ExCloseDate = item.ExCloseDate;
            vm.ExStatus = item.ExStatus;
        }
        public static void CopyExtendQuotaQueryParamItem(AgreeMarginExtendQuotaViewModel vm, ExtendQuotaQueryParamItem item) 
        {
            // Every field is copied under the same name.
            vm.CompactEndDate = item.CompactEndDate;
            vm.StockCode = item.StockCode;
            vm.StockName = item.StockName;
            vm.ExtendSumQty = item.ExtendSumQty;
            vm.ExtendReferTerm = item.ExtendReferTerm;
            vm.ExtendReferQty = item.ExtendReferQty;
        }
        /// <summary>
        /// TExpiresManagerFrozenQuery
        /// </summary>
        /// <param name="vm"></param>
        /// <param name="item"></param>
        public static void CopyDedicatedPoolFrozenQueryItem(ExpireManageInputViewModel vm, DedicatedPoolFrozenQueryItem item)
        {
            vm.TRD_DATE = item.TrdDate;
            vm.ACCOUNT = item.FundAccount;
            // Only "2" is mapped to "0" here; unlike the contract-voucher copies, values starting
            // with "B" are kept as they are.
            if (item.ExchangeType == "2")
            {
                vm.MARKET = "0";
            }
            else
            {
                vm.MARKET = item.ExchangeType;
            }
            vm.SECU_CODE = item.StockCode;
            vm.SECU_NAME = item.StockName;
            vm.MATURITY_AMT = item.MaturityQty;
            vm.OVERDUE_AMT = item.OverdueQty;
            vm.EXTENED_AMT = item.ExtendedQty;
            vm.RETURNED_AMT = item.ReturnedQty;
            vm.FROZEN_AMT = item.FrozenQty;
            vm.TRANS_AMT = item.TransQty;
            vm.CLOSED_AMT = item.ClosedQty;
            vm.PENDING = item.Pending;
            vm.AVAILABLE_QTY = item.AvailableQty;
            vm.KJ_AVL_QTY = item.KjAvlQty;
            vm.SYS_TYPE = item.SysType;
            vm.KJ_CAN_TRANS_QTY = item.KjCanTransQty;
        }
        /// <summary>
        /// TPreLoanMaker_QueryCats
        /// </summary>
        /// <param name="vm"></param>
        /// <param name="item"></param>
        public static void CopyProgrammeMakeQueryCatsItem(ContractVoucherInputViewModel vm, ProgrammeMakeQueryCatsItem item)
        {
            // ORDER_ID takes AppNo while CONTRACT_NO, set below, takes HsAppNo.
            vm.ORDER_ID = item.AppNo;
            vm.BUSI_CODE = item.BusiCode;
            vm.ACCOUNT = item.FundAccount;
            if (item.ExchangeType == "2") 
            {
                vm.MARKET = "0";
            }
            else if (item.ExchangeType.StartsWith("B"))
            {
                vm.MARKET = "B";
            }
            else
            {
                vm.MARKET = item.ExchangeType;
            }
            vm.SECU_CODE = item.StockCode;
            vm.APP_DATE = item.AppDate;
            vm.APP_DATE_TYPE = item.AppDateType;
            vm.SECU_NAME = item.StockName;
            vm.SL_DAYS = item.Term;
            vm.ORDER_QTY = item.Qty;
            // The fee, pre and post rates fill SL_FEE_RATE, SUB_FEE_RATE and FINE_RATE.
            vm.SL_FEE_RATE = item.FeeRate;
            vm.SUB_FEE_RATE = item.PreRate;
            vm.FINE_RATE = item.PostRate;
            vm.BID_FLAG = item.BidFlag;
            vm.CONTRACT_NO = item.HsAppNo;
            vm.ORDER_TIME = item.OrderMakerTime;
            vm.AutoPostponeFlag = item.AutoPostponeFlag;
        }
    }
}
