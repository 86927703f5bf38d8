using System.Collections.Generic;
using CATSBizManager_CSharp;
using WCATSWPF.Helper;

namespace WCATSWPF.Const
{
    /// <summary>
    /// The terminal's constants: result codes, the texts and resource keys of the codes the
    /// servers send (credit compacts, hedge flags, risk grades, depth numbers), the exchange lists,
    /// and the connection values read from the program's ini.
    /// </summary>
    public static class WConst
    {
        /// <summary>Result codes of the terminal's own operations (nRetCode).</summary>
        public const int OperSucc = 0;
        public const int OperFail = -1;

        /// <summary>The basket order parameter's special-cash flag as written and read back ("true" turns it on).</summary>
        public const string UseSpcachText = "true";
        public const string NoneUseSpcachText = "false";

        /// <summary>The version of the service agreement this client shows; a server holding an older one shows it again.</summary>
        public const string CSIAgreementVersion = "1.0.0";

        /// <summary>Depth numbers of the order book levels: the last character of "买一".."买十".</summary>
        public static readonly List<string> NumberIndicators = new List<string> { "一", "二", "三", "四", "五", "六", "七", "八", "九", "十" };

        /// <summary>The resource keys of the numbers 1 to 10.</summary>
        public static readonly Dictionary<int, string> NumberTextsMap = new Dictionary<int, string>
        {
            { 1, "Res_One" }, { 2, "Res_Two" }, { 3, "Res_Three" }, { 4, "Res_Four" }, { 5, "Res_Five" },
            { 6, "Res_Six" }, { 7, "Res_Seven" }, { 8, "Res_Eight" }, { 9, "Res_Nine" }, { 10, "Res_Ten" },
        };

        public static readonly List<string> ChinaStockExchangeList = new List<string> { "SH", "SZ", "BJ" };
        public static readonly List<string> ChinaFutureExchangeList = new List<string> { "CFFEX", "SHFE", "DCE", "CZCE", "INE", "GFEX" };
        public static readonly List<string> ChinaOptionExchangeList = new List<string> { "SH", "SZ", "CFFEX", "SHFE", "DCE", "CZCE", "INE", "GFEX" };

        /// <summary>Exchange code to the resource key of its one-character name (沪, 深, 北).</summary>
        public static readonly Dictionary<string, string> StockExchangeToExtraShortNameUIKeyMap = new Dictionary<string, string>
        {
            { "SH", "Res_Shanghai" }, { "SZ", "Res_Shenzhen" }, { "BJ", "Res_Beijing" },
        };

        /// <summary>The price types of a pegged (PK) order to the resource keys of their names.</summary>
        public static readonly Dictionary<string, string> PKPriceTypeToUIKeyMap = new Dictionary<string, string>
        {
            { "PK1", "Res_AbsoluteValue" }, { "PK2", "Res_PreviousClosingPrice" }, { "PK3", "Res_OpeningPrice" },
            { "PK4", "Res_HighPrice" }, { "PK5", "Res_LowPrice" }, { "PK6", "Res_UpLimitPrice" },
            { "PK7", "Res_DownLimitPrice" }, { "PK8", "Res_CurrentPrice" },
        };

        /// <summary>The futures hedge flag (1 speculation, 2 arbitrage, 3 hedging) to the resource key of its name.</summary>
        public static string FutureHedgeFlagToUIKey(string hedgeFlag)
        {
            switch (hedgeFlag)
            {
                case "1":
                    return "Res_Speculation";
                case "2":
                    return "Res_Arbitrage";
                case "3":
                    return "Res_Hedging";
                default:
                    return hedgeFlag ?? string.Empty;
            }
        }

        /// <summary>Investor risk grades (C1..C5).</summary>
        public static readonly Dictionary<int, string> RiskGradeMap = new Dictionary<int, string>
        {
            { 1, "保守型" }, { 2, "谨慎型" }, { 3, "稳健型" }, { 4, "积极型" }, { 5, "激进型" },
        };

        /// <summary>Credit compact type (0 financing, 1 securities lending) to the resource key of its name.</summary>
        public static readonly Dictionary<string, string> AgreeMarginTypeDic = new Dictionary<string, string>
        {
            { "0", "Res_Financing" }, { "1", "融券" },
        };

        /// <summary>Credit compact status to the resource key (or text) of its name.</summary>
        public static readonly Dictionary<string, string> AccountAgreeMarginStatusDic = new Dictionary<string, string>
        {
            { "0", "Res_OpenPositionNotReturned" }, { "1", "部分归还" }, { "2", "Res_TheContractHasExpired" },
            { "3", "Res_CustomerSettlement" }, { "4", "手工了结" }, { "5", "Res_NoLiabilityFormed" },
        };

        /// <summary>Credit compact expiry status to its text.</summary>
        public static readonly Dictionary<string, string> ExpireTypeDic = new Dictionary<string, string>
        {
            { "0", "未到期" }, { "1", "已到期" },
        };

        /// <summary>Credit compact source (the cash group: 0 ordinary, 1 special) to its text.</summary>
        public static readonly Dictionary<string, string> CompactSourceDic = new Dictionary<string, string>
        {
            { "0", "普通头寸" }, { "1", "专项头寸" },
        };

        /// <summary>Account types the credit/pledge close algorithms take, to their text.</summary>
        public static readonly Dictionary<string, string> AlgoCloseAccountTypeMap = new Dictionary<string, string>
        {
            { CATSBizBase.ACCT_TYPE_HS_STOCK_CLOSE, "普通平仓账户" },
            { CATSBizBase.ACCT_TYPE_HS_CREDIT_CLOSE, "信用平仓账户" },
            { CATSBizBase.ACCT_TYPE_HS_HKSTOCK_CLOSE, "港股通平仓账户" },
        };

        /// <summary>Operate types of the credit close algorithm (MQHQ trade side C, MQCK 2, MQHK D).</summary>
        public static readonly Dictionary<string, string> CreditAlgoCloseOperateTypeMap = new Dictionary<string, string>
        {
            { "MQHQ", "融券还券" }, { "MQCK", "卖出偿还" }, { "MQHK", "融券划款" },
        };

        /// <summary>Compact types of the credit close algorithm: ordinary/special lending (MQHQ), financing (MQHK), all (MQCK).</summary>
        public static readonly Dictionary<string, string> CreditAlgoCloseCompactTypeMap = new Dictionary<string, string>
        {
            { "PTRQ", "普通融券" }, { "ZXRQ", "专项融券" }, { "PTRZ", "普通融资" }, { "ZXRZ", "专项融资" }, { "HYBH", "合约不指定" },
        };

        /// <summary>Compact type to the compact source (CompactSourceDic) its compacts carry.</summary>
        public static readonly Dictionary<string, string> CreditAlgoCloseCompactType2Soucre = new Dictionary<string, string>
        {
            { "PTRQ", "0" }, { "ZXRQ", "1" }, { "PTRZ", "0" }, { "ZXRZ", "1" },
        };

        /// <summary>Compact type to the cash group (1 ordinary, 2 special) the close request sends; same keys as CreditAlgoCloseCompactType2Soucre.</summary>
        public static readonly Dictionary<string, string> CreditAlgoCloseCompactType2Cashgroup = new Dictionary<string, string>
        {
            { "PTRQ", "1" }, { "ZXRQ", "2" }, { "PTRZ", "1" }, { "ZXRZ", "2" },
        };

        /// <summary>Order types of the credit close algorithm: automatic (ZDGH) or sequential (SXGH) return.</summary>
        public static readonly Dictionary<string, string> CreditAlgoCloseOrderTypeMap = new Dictionary<string, string>
        {
            { "ZDGH", "自动归还" }, { "SXGH", "顺序归还" },
        };

        /// <summary>The main flag of a stock account (1 main, 0 not).</summary>
        public static readonly Dictionary<string, string> CreditAlgoCloseMainFlagMap = new Dictionary<string, string>
        {
            { "1", "主" }, { "0", "辅" },
        };

        /// <summary>The DES key and IV of the EQD user tokens kept in the settings: the business layer's.</summary>
        public static string GetEQDDesKey()
        {
            return CATSBizBase.QuantumFactor;
        }

        public static string GetEQDDesIv()
        {
            return CATSBizBase.QuantumRatio;
        }

        private static readonly IniRW _ini = new IniRW("");

        /// <summary>The user, password and server name the terminal connects to the CATS servers with: [cats] of the program's ini.</summary>
        public static string GetCatsUser()
        {
            return _ini.ReadString("cats", "user", string.Empty);
        }

        public static string GetCatsPassword()
        {
            return _ini.ReadString("cats", "password", string.Empty);
        }

        public static string GetCatsServerName()
        {
            return _ini.ReadString("cats", "serverName", string.Empty);
        }
    }
}
