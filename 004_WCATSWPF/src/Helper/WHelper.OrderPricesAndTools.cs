using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using CATSBizManager_CSharp;
using CATSUpdateDll;
using CefSharp;
using Microsoft.Win32;
using PaaSLib;
using WCATSWPF.Const;
using WCATSWPF.DataModel;
using WCATSWPF.ViewModel;
using WCATSWPF.ViewModel.Strategy.GYT0;
using MessageBox = MessageBoxUtils.WPFMessageBox;
using WinForms = System.Windows.Forms;
using System.Text.Json;
using System.Windows.Threading;
using WinPoint = System.Drawing.Point;
using WinRectangle = System.Drawing.Rectangle;
using System.Windows.Interop;
using InteropPoint = System.Windows.Point;

namespace WCATSWPF.Helper
{
    public static partial class WHelper
    {
        // 修改外部参与相关代码 - 开始

        public static bool ConfirmMaxBatchTradeOrderQuantity(long targetQty, ref bool confirmed)
        {
            #region 判断是否拒单
            // 事前风控，校验最大委托数量限制
            if (BasicSettingViewModel.RejectMaxQuantityBeforeTradeCheck())
            {
                string maxQty = BasicSettingViewModel.GetRejectBeforeTradeMaxQuantity();
                if (!string.IsNullOrEmpty(maxQty) && maxQty.IsLong() && (targetQty >= maxQty.ToLong()))
                {
                    MessageBox.Show($"{ResourcesHelper.GetResource("Res_TheCurrentOrderQuantityIs")}{targetQty}{ResourcesHelper.GetResource("Res_Shares")}，{ResourcesHelper.GetResource("Res_TheNumberOfOrdersExceeds")}{maxQty}{ResourcesHelper.GetResource("Res_Shares")}，委托拒绝", ResourcesHelper.GetResource("Res_Remind"), true);
                    return false;
                }
            }
            #endregion
            #region 判断是否提示二次确认
            // 事前风控，校验最大委托数量限制
            if (BasicSettingViewModel.ConfirmMaxQuantityBeforeTradeCheck())
            {
                string maxQty = BasicSettingViewModel.GetConfirmBeforeTradeMaxQuantity();
                if (!string.IsNullOrEmpty(maxQty) && maxQty.IsLong() && (targetQty >= maxQty.ToLong()))
                {
                    System.Windows.MessageBoxResult result = MessageBox.Show($"{ResourcesHelper.GetResource("Res_TheCurrentOrderQuantityIs")}{targetQty}{ResourcesHelper.GetResource("Res_Shares")}，{ResourcesHelper.GetResource("Res_TheNumberOfOrdersExceeds")}{maxQty}{ResourcesHelper.GetResource("Res_Shares")}，{ResourcesHelper.GetResource("Res_ConfirmOrderSubmission")}", ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo, true, false);
                    if (result != MessageBoxResult.Yes)
                    {
                        confirmed = false;
                        return false;
                    }
                    confirmed = true;
                }
            }
            #endregion
            return true;
        }

        public static bool ConfirmMaxBatchTradeOrderAmount(double targetAmt, ref bool confirmed)
        {
            #region 判断是否拒单
            // 事前风控，校验最大委托金额限制
            if (BasicSettingViewModel.RejectMaxAmountBeforeTradeCheck())
            {
                string maxAmt = BasicSettingViewModel.GetRejectBeforeTradeMaxAmount();
                if (!string.IsNullOrEmpty(maxAmt) && maxAmt.IsDouble() && (targetAmt >= maxAmt.ToDouble()))
                {
                    MessageBox.Show($"{ResourcesHelper.GetResource("Res_TheCurrentOrderAmountIs")}{(targetAmt / 10000.0).ToString("f2")}{ResourcesHelper.GetResource("Res_TenThousand")}，{ResourcesHelper.GetResource("Res_TheCommissionAmountExceeds")}{(maxAmt.ToDouble() / 10000.0).ToString("f2")}{ResourcesHelper.GetResource("Res_TenThousand")}，委托拒绝", ResourcesHelper.GetResource("Res_Remind"), true);
                    return false;
                }
            }
            #endregion
            #region 判断是否提示二次确认
            // 事前风控，校验最大委托金额限制
            if (BasicSettingViewModel.ConfirmMaxAmountBeforeTradeCheck())
            {
                string maxAmt = BasicSettingViewModel.GetConfirmBeforeTradeMaxAmount();
                if (!string.IsNullOrEmpty(maxAmt) && maxAmt.IsDouble() && (targetAmt >= maxAmt.ToDouble()))
                {
                    System.Windows.MessageBoxResult result = MessageBox.Show($"{ResourcesHelper.GetResource("Res_TheCurrentOrderAmountIs")}{(targetAmt / 10000.0).ToString("f2")}{ResourcesHelper.GetResource("Res_TenThousand")}，{ResourcesHelper.GetResource("Res_TheCommissionAmountExceeds")}{maxAmt.ToDouble() / 10000.0}{ResourcesHelper.GetResource("Res_TenThousand")}，{ResourcesHelper.GetResource("Res_ConfirmOrderSubmission")}", ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo, true, false);
                    if (result != MessageBoxResult.Yes)
                    {
                        confirmed = false;
                        return false;
                    }
                    confirmed = true;
                }
            }
            #endregion
            return true;
        }

        /// <summary>
        /// 偏离度提示
        /// </summary>
        /// <param name="noticeType"></param>
        /// <param name="priceDeviation"></param>
        /// <returns></returns>
        public static bool NoticePriceDeviation(string noticeType, string priceDeviation)
        {
            var msg = ResourcesHelper.GetResource("Res_ExceedingPriceDeviationSetValue");
            var noticeEmun = (RiskSettingAcctParamHelper.NoticeTypeEnum)Enum.Parse(typeof(RiskSettingAcctParamHelper.NoticeTypeEnum), noticeType);
            switch (noticeEmun)
            {
                case RiskSettingAcctParamHelper.NoticeTypeEnum.Remind: //每次提示
                    var result = MessageBox.Show(msg + priceDeviation + "，" + ResourcesHelper.GetResource("Res_ConfirmSubmission"), ResourcesHelper.GetResource("Res_Remind"), System.Windows.MessageBoxButton.YesNo, true, false);
                    return result == MessageBoxResult.Yes;
                case RiskSettingAcctParamHelper.NoticeTypeEnum.Refuse:
                case RiskSettingAcctParamHelper.NoticeTypeEnum.All:
                    MessageBox.Show(msg + priceDeviation, ResourcesHelper.GetResource("Res_Remind"), true);
                    return false;
                default:
                    break;
            }
            return true;
        }

        public static void SaveESAccountNeedVerifyInfo(string acctType, string acct, bool needVerify)
        {
            if (IsOverseaFutureAcct(acctType))
            {
                List<Tuple<string, string>> notNeedVerifyAcctList = GlobalHelper.GetInstance().GlobalSystemParam.ContainsKey(SettingConst.TradeLogin_NotNeedVerifyESAccts)
                    ? GlobalHelper.GetInstance().GlobalSystemParam[SettingConst.TradeLogin_NotNeedVerifyESAccts]
                        .Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries)
                        .Where(x => x.Trim().Length > 0).Select(x => x.Split("_".ToCharArray())).Select(x => new Tuple<string, string>(x[0], x[1])).ToList()
                    : new List<Tuple<string, string>>();
                var diff = false;
                if (needVerify)
                {
                    diff = (notNeedVerifyAcctList.RemoveAll(x => x.Item1 == acctType && x.Item2 == acct) > 0);
                }
                else
                {
                    if (!notNeedVerifyAcctList.Exists(x => x.Item1 == acctType && x.Item2 == acct))
                    {
                        notNeedVerifyAcctList.Add(new Tuple<string, string>(acctType, acct));
                        diff = true;
                    }
                }

                if (diff)
                {
                    string notVerifyAcctStr = string.Join("|", notNeedVerifyAcctList.Select(x => x.Item1 + "_" + x.Item2));
                    List<CATSBizManager_CSharp.SystemParamValueField> changeList =
                        new List<CATSBizManager_CSharp.SystemParamValueField>();
                    AddToSaveSystemParamValueField(changeList, SettingConst.TradeLogin_NotNeedVerifyESAccts, notVerifyAcctStr, "", "WCATS");
                    SaveSystemParamValueField(changeList, false, false, 5000, true, null);
                }
            }
        }

        public static bool IsESAccountNotNeedVerfiy(string acctType, string acct)
        {
            return GlobalHelper.GetInstance().GlobalSystemParam.ContainsKey(SettingConst.TradeLogin_NotNeedVerifyESAccts)
                    ? GlobalHelper.GetInstance().GlobalSystemParam[SettingConst.TradeLogin_NotNeedVerifyESAccts]
                        .Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries)
                        .Where(x => x.Trim().Length > 0).Select(x => x.Split("_".ToCharArray())).Select(x => new Tuple<string, string>(x[0], x[1])).ToList().Exists(x => x.Item1 == acctType && x.Item2 == acct)
                    : false;
        }
        // 修改外部参与相关代码 - 结束

        public static string GetQtyUnitText(this string symbol, string acctType)
        {
            var unit = ResourcesHelper.GetResource("Res_Shares");
            if (symbol.IsNullOrEmptyOrWhiteSpace() || acctType.IsNullOrEmptyOrWhiteSpace())
            {
                return ResourcesHelper.GetResource("Res_Shares");
            }
            var commodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(symbol);
            if (commodity != null &&
                commodity.m_strCommodityType == CATSBizBase.COM_TYPE_BONDS)//基金
            {
                unit = ResourcesHelper.GetResource("Res_Sheet");//--张
                if (acctType != null && IsGWStockAcct(acctType))
                {
                    if (commodity.m_strExchange == "SH")
                    {
                        unit = ResourcesHelper.GetResource("Res_Lot");//--手
                    }
                }
            }
            if (symbol.EndsWith(".SGE"))
            {
                unit = ResourcesHelper.GetResource("Res_Lot");  // 上金所的合约 -- 手
            }
            return unit;
        }

        #region encrpt
        //des
        public static string DESEncrypt(string text, string key, string iv)
        {
            byte[] bkey = Encoding.UTF8.GetBytes(key.Substring(0, 8));
            byte[] biv = Encoding.UTF8.GetBytes(iv.Substring(0, 8));
            byte[] bText = Encoding.UTF8.GetBytes(text);
            DESCryptoServiceProvider des = new DESCryptoServiceProvider();
            MemoryStream ms = new MemoryStream();
            CryptoStream cs = new CryptoStream(ms, des.CreateEncryptor(bkey, biv), CryptoStreamMode.Write);
            cs.Write(bText, 0, bText.Length);
            cs.FlushFinalBlock();
            return Convert.ToBase64String(ms.ToArray());
        }

        public static string DESDecrypt(string text, string key, string iv)
        {
            byte[] bkey = Encoding.UTF8.GetBytes(key.Substring(0, 8));
            byte[] biv = Encoding.UTF8.GetBytes(iv.Substring(0, 8));
            byte[] bText = Convert.FromBase64String(text);
            DESCryptoServiceProvider des = new DESCryptoServiceProvider();
            MemoryStream ms = new MemoryStream();
            CryptoStream cs = new CryptoStream(ms, des.CreateDecryptor(bkey, biv), CryptoStreamMode.Write);
            cs.Write(bText, 0, bText.Length);
            cs.FlushFinalBlock();
            return Encoding.UTF8.GetString(ms.ToArray());
        }
        #endregion

        #region tool

        /// <summary>
        /// 获取订单价格,竞价交易和固定价格交易不需要传价格,直接返回0
        /// </summary>
        /// <param name="priceType"></param>
        /// <param name="priceValue"></param>
        /// <returns></returns>
        public static double GetOrderPrice(this string symbol, string priceType, double priceValue, double tickSize)
        {
            if (IsTradeRegistrationEnable)
            {
                if ((!IsNeedPriceValue(priceType) && !IsKCBSymbol(symbol) && !IsSHStockOrFundSymbol(symbol) && !IsBJSymbol(symbol)) || double.IsNaN(priceValue))
                {
                    return 0;
                }
                return Math.Round(priceValue, tickSize.GetPrecision());
            }
            if ((!IsNeedPriceValue(priceType) && !IsKCBSymbol(symbol) && !IsBJSymbol(symbol)) || double.IsNaN(priceValue))
            {
                return 0;
            }
            return Math.Round(double.IsNaN(priceValue) ? 0 : priceValue, tickSize.GetPrecision());
        }

        /// <summary>
        /// 是否以最新价申报
        /// </summary>
        /// <param name="symbol"></param>
        /// <param name="priceType"></param>
        /// <returns></returns>
        public static bool MarketPriceTradeNotNeedLimitPrice(string symbol, string priceType)
        {
            if (IsTradeRegistrationEnable)
            {
                return (!IsSHStockSymbol(symbol) && !IsSHFundSymbol(symbol) && !IsKCBSymbol(symbol) && !IsBJSymbol(symbol)) && (!IsNeedPriceValue(priceType));
            }
            return (!IsKCBSymbol(symbol) && !IsBJSymbol(symbol)) && !IsNeedPriceValue(priceType);
        }

        /// <summary>
        /// 上证的全市场类型股票：科创板 + 注册制股票、基金
        /// </summary>
        /// <param name="symbol"></param>
        /// <returns></returns>
        public static bool IsSHFullMarketPriceTypeSymbol(this string symbol)
        {
            if (IsTradeRegistrationEnable)
            {
                return IsSHStockOrFundSymbol(symbol) || IsKCBSymbol(symbol);
            }
            return IsKCBSymbol(symbol);
        }

        /// <summary>
        /// 上证的最优五档和市价剩余撤销类型股票：注册制股票、基金
        /// </summary>
        /// <param name="symbol"></param>
        /// <returns></returns>
        public static bool IsRegistrationMarketLimitPriceSymbol(string symbol)
        {
            return IsTradeRegistrationEnable && IsSHStockOrFundSymbol(symbol);
        }

        /// <summary>
        /// 判断针对科创板注册制标的是否开启了10%涨跌幅限制
        /// 开启交易所涨跌幅限制的标的进入集中申报阶段时，买入申报价格不得高于前收盘价格的110%，卖出申报价格不得低于前收盘价格的90%
        /// 此限制可参考：https://static.sse.com.cn/star/disclosure/memordebulletin/c_202312/aa47dba7f00d4730bdb8d67fb7eed492.pdf
        /// </summary>
        /// <param name="symbol"></param>
        /// <returns></returns>
        public static bool IsRegistrationPriceCageSymbol(string symbol)
        {
            // 深证市场机制有变化，自动申报取消有限价申报类型，暂时单纯使用SZ交易所进行判断。
            // 上证不清楚为什么开启涨跌幅限制之后是计价方式限价委托的标的才进行成交价校验，目前全部涨跌幅限制的标的进行均进行成交价校验。
            return IsTradeRegistrationEnable && (IsSZPriceCageSymbol(symbol) || IsCYBSymbol(symbol) || IsSHPriceCageStockSymbol(symbol));
        }

        public static string AESEncrypt(string str, string aesKey)
        {
            string enStr = string.Empty;
            if (!string.IsNullOrEmpty(str) && !string.IsNullOrEmpty(aesKey))
            {
                var toEncryptArray = Encoding.UTF8.GetBytes(str);

                using (var aes = Aes.Create())
                {
                    var iv = new byte[16];
                    for (int i = 0; i < iv.Length; i++)
                    {
                        iv[i] = 0;
                    }
                    aes.IV = iv;

                    aes.Key = Convert.FromBase64String(aesKey);
                    aes.Mode = CipherMode.ECB;
                    aes.Padding = PaddingMode.PKCS7;
                    // NOTE: 服务端默认传值是128
                    aes.BlockSize = 128;

                    var resultArray = aes.CreateEncryptor().TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
                    enStr = Convert.ToBase64String(resultArray, 0, resultArray.Length);
                }
            }
            return enStr;
        }

        public static string AESDecrypt(string str, string aesKey)
        {
            string deStr = string.Empty;
            if (!string.IsNullOrEmpty(str) && !string.IsNullOrEmpty(aesKey))
            {
                var toDecryptArray = Convert.FromBase64String(str);

                using (var aes = Aes.Create())
                {
                    var iv = new byte[16];
                    for (int i = 0; i < iv.Length; i++)
                    {
                        iv[i] = 0;
                    }
                    aes.IV = iv;

                    aes.Key = Convert.FromBase64String(aesKey);
                    aes.Mode = CipherMode.ECB;
                    aes.Padding = PaddingMode.PKCS7;
                    // NOTE: 服务端默认传值是128
                    aes.BlockSize = 128;

                    var resultArray = aes.CreateDecryptor().TransformFinalBlock(toDecryptArray, 0, toDecryptArray.Length);
                    deStr = Encoding.UTF8.GetString(resultArray);
                }
            }
            return deStr;
        }
        #endregion

        #region 获取客户端主机信息
        /// <summary>
        /// 获取操作站登录信息
        /// </summary>
        /// <returns></returns>
        public static string GetOpStation()
        {
            if (_opStation.IsNullOrEmptyOrWhiteSpace())
            {
                Tuple<string, string> internetIPAndPort = GetInternetIPAndPort();
                string iip = internetIPAndPort.Item1;
                string iport = internetIPAndPort.Item2;
                Tuple<string, string> ipAndMac = GetLocalIPAndMac("|");
                string lip = ipAndMac.Item1;
                string mac = ipAndMac.Item2;
                string hd = WHelper.GetHDSerialNum();
                string pcn = WHelper.GetPCName();
                string cpu = WHelper.GetCPUSerialNo();

                // 为兼容测试环境交易拆分，设置默认值
                _opStation = $"PC;IIP={iip};IPORT={iport};LIP={lip};MAC={mac};HD={hd};PCN={pcn};CPU={cpu};PI=NA;VOL=NA;@CATS";
            }
            return _opStation;
        }

        public static bool IsEQDSwapAllAccount(string acct)
        {
            return (acct != null && acct.ToLower().Contains("swapall"));
        }

        /// <summary>
        /// 获取柜台下所有资金账号的子账号类型
        /// </summary>
        /// <returns></returns>
        public static List<string> GetSubAcctTypes()
        {
            lock (_AcctTypeMutex)
            {
                if (_AcctTypes.Count() == 0)
                {
                    _AcctTypes.AddRange(CATSBizManager.GetInstance().GetCatsAcctManager().GetSubAcctList().Select(x => x.acctType).Distinct().ToList());
                }
                return _AcctTypes.Copy();
            }
        }
        public static bool IsInt(string str)
        {
            return int.TryParse(str, out _);
        }

        /// <summary>
        /// 判断是不是QFEQD或QGFEQD账号类型下的主账号
        /// </summary>
        /// <param name="acctType"></param>
        /// <param name="acct"></param>
        /// <returns></returns>
        public static bool IsNormalQFEQDLoginType(string acctType, string acct)
        {
            CATSSubAcct mainFlag = CATSBizManager.GetInstance().GetCatsAcctManager().GetSubAcctList()
                .Where(x => (CATSBizBase.IsQFEQDAcct(acctType) || CATSBizBase.IsQGFEQDAcct(acctType)) && x.acctType == acctType && x.acct == acct)
                .FirstOrDefault();
            if (mainFlag != null && mainFlag.m_strMainFlag == "1")
            {
                return true;
            }
            return false;
        }
        #endregion

        /// <summary>
        /// 获取GYT0策略子任务状态对应文本
        /// </summary>
        /// <param name="subStatus"></param>
        /// <returns></returns>
        public static string GetGYT0SubStatusText(GYT0SubInstanceStatus subStatus)
        {
            if (GYT0SubStatusTextDic.TryGetValue(subStatus, out string data))
            {
                return data;
            }
            return string.Empty;
        }
        /// <summary>
        /// 判断算法交易ID是否属于CEP算法
        /// <param name="acctType"> 当前登录交易账户类型 </param>
        /// <param name="acct"> 当前登录交易账户 </param>
        /// <param name="algoId"> 算法交易ID </param>
        /// <return> 是否属于CEP算法 </return>
        /// </summary>
        public static bool IsCepAlgoId(string acctType, string acct, string algoId)
        {
            if (algoId.IsNullOrEmptyOrWhiteSpace())
            {
                return false;
            }

            string enableAlgoIdStr = AcctParamHelper.GetInstance().GetParam(CEPAlgoIdConfKey, acctType, acct);
            if (string.IsNullOrWhiteSpace(enableAlgoIdStr))
            {
                return false;
            }
            Dictionary<string, string> algoIdDic = StringToDic(enableAlgoIdStr, "|", "=");
            if (!algoIdDic.TryGetValue(algoId, out string algoIdNodeValue) || string.IsNullOrWhiteSpace(algoIdNodeValue))
            {
                return false;
            }

            Dictionary<string, string> nodeDic = StringToDic(algoIdNodeValue, ",", ":");
            if (!nodeDic.TryGetValue(CATSBizManager.GetInstance().g_NodeId, out string confNodeKey))
            {
                return false;
            }

            return confNodeKey == CEPNodeKey;
        }

        /// <summary>
        /// 根据CatsAcct判断算法交易ID是否属于CEP算法
        /// <param name="algoId"> 算法交易ID </param>
        /// <return> 是否属于CEP算法 </return>
        /// </summary>
        public static bool IsCepAlgoIdByCatsAcct(string algoId)
        {
            if (algoId.IsNullOrEmptyOrWhiteSpace())
            {
                return false;
            }

            foreach (Dictionary<string, string> dic in _cepDics.Value)
            {
                if (dic.TryGetValue(algoId, out string algoIdNodeStr)
                    && !string.IsNullOrWhiteSpace(algoIdNodeStr)
                    && StringToDic(algoIdNodeStr, ",", ":").TryGetValue(CATSBizManager.GetInstance().g_NodeId, out string confNodeKey)
                    && confNodeKey == CEPNodeKey)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 初始化【CEP委托算法ID对应的节点Key配置】的字典对象
        /// </summary>
        private static List<Dictionary<string, string>> InitializeCepDics()
        {
            // 从CATS账户级参数标志中获取配置
            var enableAlgoIdStrList = AcctParamHelper.GetInstance().GetParamByCatsAcct(CEPAlgoIdConfKey);

            // 转换组装为字典对象
            List<Dictionary<string, string>> dics = new List<Dictionary<string, string>>();
            if (enableAlgoIdStrList?.Count > 0)
            {
                foreach (var algoIdStr in enableAlgoIdStrList)
                {
                    dics.Add(StringToDic(algoIdStr, "|", "="));
                }
            }
            return dics;
        }

        /// <summary>
        /// 判断登录交易账户，是否在CEP节点登录策略账户，如登录CATS则登录CATS节点
        /// <param name="acctType"> 交易账户类型 </param>
        /// <param name="acct"> 交易账户 </param>
        /// <return> 是否属于CEP节点登录策略账户 </return>
        /// </summary>
        public static bool IsCepNodeLogin(string acctType, string acct)
        {
            if (acctType.IsNullOrEmptyOrWhiteSpace() || acct.IsNullOrEmptyOrWhiteSpace())
            {
                return false;
            }
            string confStrValue = AcctParamHelper.GetInstance().GetParam(CEPLoginNodeConfKey, acctType, acct);
            if (string.IsNullOrWhiteSpace(confStrValue))
            {
                return false;
            }
            if (!StringToDic(confStrValue, ",", ":").TryGetValue(CATSBizManager.GetInstance().g_NodeId, out string nodeConfStrValue))
            {
                return false;
            }
            if (nodeConfStrValue.IsNullOrEmptyOrWhiteSpace())
            {
                return false;
            }
            return nodeConfStrValue.Split('|').Contains(CEPNodeKey);
        }
 
        /// <summary>
        /// 获取双精度浮点数的小数位数
        /// </summary>
        /// <param name="number">双精度浮点数</param>
        /// <returns>小数位数</returns>
        public static int GetDoubleDecimalPlaces(this double number)
        {
            // 转换为字符串，保留足够的精度
            string numStr = number.ToString("0.####################", System.Globalization.CultureInfo.InvariantCulture);

            // 查找小数点位置
            int decimalPointIndex = numStr.IndexOf('.');

            // 如果没有小数点，说明是整数
            if (decimalPointIndex == -1)
            {
                return 0;
            }
            else
            {
                // 返回小数点后的位数
                return numStr.Length - decimalPointIndex - 1;
            }
        }

        public static bool IsDebugMode()
        {
#if NOTDEBUG
            return false;
#else
            return true;
#endif
        }

        //-------------------------------------------------------- GETF Create/redeem Monitor Points key convert methods

        public static string GoldETFCreateMonitorTypeToUIKey(string monitorType)
        {
            if (monitorType == "1") return "AU9999溢折率";
            if (monitorType == "2") return "AU(T+D)溢折率";
            if (monitorType == "3") return "AU9999申购溢折率";
            if (monitorType == "4") return "AU(T+D)申购溢折率";
            return "";
        }

        public static string GoldETFRedeemMonitorTypeToUIKey(string monitorType)
        {
            if (monitorType == "1") return "AU9999溢折率";
            if (monitorType == "2") return "AU(T+D)溢折率";
            if (monitorType == "3") return "AU9999赎回溢折率";
            if (monitorType == "4") return "AU(T+D)赎回溢折率";
            return "";
        }

        public static string GoldETFPriceTypeToUIKey(string priceType)
        {
            if (priceType == "14") return "买一价";
            if (priceType == "9") return "卖一价";
            if (priceType == "8") return "最新价";
            return "";
        }

        // auto arbitrage
        public static string GoldETFAutoArbitrageTypeUIKeyToValue(this string autoArbitrageTypeUIKey)
        {
            if (autoArbitrageTypeUIKey == "Res_CashCreation") return "1";
            if (autoArbitrageTypeUIKey == "Res_InKindCreation") return "2";
            return "";
        }

        // auto arbitrage
        public static string GoldETFAutoArbitrageTypeValueToUIKey(this string autoArbitrageType)
        {
            if (autoArbitrageType == "1") return "Res_CashCreation";
            if (autoArbitrageType == "2") return "Res_InKindCreation";
            return "";
        }
        //----------------------------------------

        /// <summary>
        /// 判断持仓是否为主股东账户持仓
        /// </summary>
        /// <param name="stockAccts"></param>
        /// <param name="pos"></param>
        /// <returns></returns>
        public static bool IsMainStockPos(List<ModelStockAccount> stockAccts, CATSBizTradeAcctPosition pos)
        {
            if (pos == null)
            {
                return false;
            }
            // 非证券类账戶持仓可以是空，则默認为主账户
            if (pos.m_strStockAcct.IsNullOrEmptyOrWhiteSpace())
            {
                return true;
            }
            // 请求主股东的话，先判断对应市场主账户是否为当前股东
            return stockAccts == null || pos == null || stockAccts.Any(x => x.StockAcct == pos.m_strStockAcct && x.MainFlag == "1" && x.Exchange == ExtractExchange(pos.m_strSymbol));
        }

        /// <summary>
        /// 判断持仓是否为主股东账户持仓
        /// </summary>
        /// <param name="stockAccts"></param>
        /// <param name="symbol"></param>
        /// <param name="stockAcct"></param>
        /// <returns></returns>
        public static bool IsMainStockPos(List<ModelStockAccount> stockAccts, string symbol, string stockAcct)
        {
            if (symbol == null)
            {
                return false;
            }
            // 非证券类账戶持仓可以是空，则默認为主账户
            if (stockAcct.IsNullOrEmptyOrWhiteSpace())
            {
                return true;
            }
            // 请求主股东的话，先判断对应市场主账户是否为当前股东
            return stockAccts == null || stockAccts.Any(x => x.StockAcct == stockAcct && x.MainFlag == "1" && x.Exchange == ExtractExchange(symbol));
        }

        /// <summary>
        /// 比较纯数字版本号
        /// </summary>
        /// <param name="v1"></param>
        /// <param name="v2"></param>
        /// <returns></returns>
        public static int CompareNumericVersion(this string v1, string v2)
        {
            if (string.IsNullOrEmpty(v1) && string.IsNullOrEmpty(v2)) return 0;
            if (string.IsNullOrEmpty(v1)) return -1;
            if (string.IsNullOrEmpty(v2)) return 1;
            
            long num1, num2;
            if (!long.TryParse(v1, out num1)) num1 = 0;
            if (!long.TryParse(v2, out num2)) num2 = 0;
            
            return num1.CompareTo(num2);
        }

        /// <summary>
        /// 比较点号分割的版本号（如 4.05.1786）
        /// </summary>
        /// <param name="v1"></param>
        /// <param name="v2"></param>
        /// <returns></returns>
        public static int CompareDotVersion(this string v1, string v2)
        {
            if (string.IsNullOrEmpty(v1) && string.IsNullOrEmpty(v2)) return 0;
            if (string.IsNullOrEmpty(v1)) return -1;
            if (string.IsNullOrEmpty(v2)) return 1;
            
            string[] parts1 = v1.Split('.');
            string[] parts2 = v2.Split('.');
            int maxLength = Math.Max(parts1.Length, parts2.Length);
            
            for (int i = 0; i < maxLength; i++)
            {
                string p1 = i < parts1.Length ? parts1[i] : "0";
                string p2 = i < parts2.Length ? parts2[i] : "0";
                
                int n1, n2;
                if (!int.TryParse(p1, out n1)) n1 = 0;
                if (!int.TryParse(p2, out n2)) n2 = 0;
                
                if (n1 != n2) return n1.CompareTo(n2);
            }
            
            return 0;
        }

        /// <summary>
        /// 从StructuredData.CustPayload中提取ZYA8模型opt_id
        /// </summary>
        /// <param name="payload">CustPayload字符串</param>
        /// <returns>opt_id值，如果没有则返回null</returns>
        public static string ExtractZYA8OptId(string payload)
        {
            if (string.IsNullOrEmpty(payload)) return null;
            
            var parts = payload.Split(';', StringSplitOptions.RemoveEmptyEntries);
            foreach (var part in parts)
            {
                if (part.StartsWith("optId:", StringComparison.Ordinal))
                {
                    return part.Substring("optId:".Length).Trim();
                }
            }
            return null;
        }
    }
}
