/*
 * Answers per-account trading limits and switches by reading named settings through
 * AcctParamHelper and falling back to built-in defaults. ClientTradeRIndexs is a lazily created
 * single instance whose constructor caches per-type speed defaults once, taking them from
 * GlobalHelper.GlobalSystemParam only if AcctParamHelper is not yet initialized at that moment. An
 * account type string is mapped to AcctTypeEnum, then to a setting key, then to a per-account
 * value or the cached default. ClientTradeSpeedRIndex pairs an order count with a time window and
 * lets subclasses decide which instructions that pair applies to.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.Concurrent;
using WCATSWPF.Helper;
using WCATSWPF.Const;

namespace WCATSWPF.ViewModel.Trade.ClientTrade
{
    /// <summary>
    /// Shared holder for all account-level limit settings; callers obtain it through GetInstance
    /// and read values per call, so per-account values are fetched fresh each time while the speed
    /// defaults stay fixed after construction.
    /// </summary>
    public class ClientTradeRIndexs
    {
        /// <summary>
        /// Created on first GetInstance call and never replaced, so the defaults loaded by the
        /// constructor last for the life of the process.
        /// </summary>
        private static ClientTradeRIndexs _instance = null;

        private static readonly object _mutext = new object();

        /// <summary>
        /// Creation and the null check both happen inside the lock, so two threads racing on the
        /// first call still get one instance and LoadDefaultRIndex runs once.
        /// </summary>
        public static ClientTradeRIndexs GetInstance()
        {
            lock (_mutext)
            {
                if (_instance == null)
                {
                    _instance = new ClientTradeRIndexs();
                }

                return _instance;
            }
        }

        /// <summary>
        /// Private so the only way in is GetInstance; the default load therefore depends on whether
        /// AcctParamHelper was initialized before the first GetInstance call.
        /// </summary>
        private ClientTradeRIndexs()
        {
            LoadDefaultRIndex();
        }

        /// <summary>
        /// Built-in speed defaults per account type; LoadDefaultRIndex may overwrite the Option,
        /// Future, Credit and Stock groups from global settings, and the private setters keep them
        /// read-only outside this class.
        /// </summary>
        public bool RIndex_OptionSpeedRCEnable { get; private set; } = true;
        public int RIndex_OptionOrderCountPerTimeUnit { get; private set; } = 6;
        public int RIndex_OptionTimeUnitMilliseconds { get; private set; } = 1000;

        public bool RIndex_FutureSpeedRCEnable { get; private set; } = false;
        public int RIndex_FutureOrderCountPerTimeUnit { get; private set; } = 1000;
        public int RIndex_FutureTimeUnitMilliseconds { get; private set; } = 1000;

        public bool RIndex_CreditSpeedRCEnable { get; private set; } = false;
        public int RIndex_CreditOrderCountPerTimeUnit { get; private set; } = 1000;
        public int RIndex_CreditTimeUnitMilliseconds { get; private set; } = 1000;

        public bool RIndex_StockSpeedRCEnable { get; private set; } = false;
        public int RIndex_StockOrderCountPerTimeUnit { get; private set; } = 1000;
        public int RIndex_StockTimeUnitMilliseconds { get; private set; } = 1000;

        /// <summary>
        /// The EQD group is not read by LoadDefaultRIndex, so these initial values (enabled, 5
        /// orders per 1000 ms) are always its defaults.
        /// </summary>
        public bool RIndex_EQDSpeedRCEnable { get; private set; } = true;
        public int RIndex_EQDOrderCountPerTimeUnit { get; private set; } = 5;
        public int RIndex_EQDTimeUnitMilliseconds { get; private set; } = 1000;


        /// <summary>
        /// Maps each account type to the setting key for its speed switch; every enum member has an
        /// entry so the indexer lookup in IsRCEnable cannot miss, and Unknown maps to an empty key
        /// that makes the getter throw.
        /// </summary>
        private Dictionary<AcctTypeEnum, string> AcctTypeToRCEnableParamKey { get; set; } = new Dictionary<AcctTypeEnum, string>()
        {
            { AcctTypeEnum.Stock,   SettingConst.ClientTrade_RIndex_StockRCEnable },
            { AcctTypeEnum.Credit,  SettingConst.ClientTrade_RIndex_CreditRCEnable },
            { AcctTypeEnum.Future,  SettingConst.ClientTrade_RIndex_FutureRCEnable },
            { AcctTypeEnum.Option,  SettingConst.ClientTrade_RIndex_OptionRCEnable },
            { AcctTypeEnum.EQD,     SettingConst.ClientTrade_RIndex_EQDRCEnable },
            { AcctTypeEnum.Unknown, string.Empty },
        };

        /// <summary>
        /// Same layout as the switch map, used by OrderCountPerTimeUnit; Unknown again maps to an
        /// empty key.
        /// </summary>
        private Dictionary<AcctTypeEnum, string> AcctTypeToOrderCountPerTimeUnitParamKey { get; set; } = new Dictionary<AcctTypeEnum, string>()
        {
            { AcctTypeEnum.Stock,   SettingConst.ClientTrade_RIndex_StockOrderCountPerTimeUnit },
            { AcctTypeEnum.Credit,  SettingConst.ClientTrade_RIndex_CreditOrderCountPerTimeUnit },
            { AcctTypeEnum.Future,  SettingConst.ClientTrade_RIndex_FutureOrderCountPerTimeUnit },
            { AcctTypeEnum.Option,  SettingConst.ClientTrade_RIndex_OptionOrderCountPerTimeUnit },
            { AcctTypeEnum.EQD,  SettingConst.ClientTrade_RIndex_EQDOrderCountPerTimeUnit },
            { AcctTypeEnum.Unknown, string.Empty },
        };

        /// <summary>
        /// Same layout, used by TimeUnitMilliseconds; Unknown again maps to an empty key.
        /// </summary>
        private Dictionary<AcctTypeEnum, string> AcctTypeToUnitMillisecondsParamKey { get; set; } = new Dictionary<AcctTypeEnum, string>()
        {
            { AcctTypeEnum.Stock,   SettingConst.ClientTrade_RIndex_StockTimeUnitMilliseconds },
            { AcctTypeEnum.Credit,  SettingConst.ClientTrade_RIndex_CreditTimeUnitMilliseconds },
            { AcctTypeEnum.Future,  SettingConst.ClientTrade_RIndex_FutureTimeUnitMilliseconds },
            { AcctTypeEnum.Option,  SettingConst.ClientTrade_RIndex_OptionTimeUnitMilliseconds },
            { AcctTypeEnum.EQD,  SettingConst.ClientTrade_RIndex_EQDTimeUnitMilliseconds },
            { AcctTypeEnum.Unknown, string.Empty },
        };

        /// <summary>
        /// Unknown covers empty account types and any type none of the CATSBizBase checks
        /// recognize.
        /// </summary>
        public enum AcctTypeEnum { Stock, Credit, Future, Option, EQD, Unknown };

        /// <summary>
        /// Fills the speed defaults once from the global parameter dictionary; absent or
        /// non-integer values leave the property initializers in place.
        /// </summary>
        private void LoadDefaultRIndex()
        {

            // Only runs when per-account settings are unavailable; if AcctParamHelper is already
            // initialized, the initializer defaults are kept and per-account values are used at
            // query time instead.
            if (!AcctParamHelper.GetInstance().IsInited)
            {
                //优先 GlobalHelper 的配置
                ConcurrentDictionary<string, string> dictParam = GlobalHelper.GetInstance().GlobalSystemParam;

                string strOptionSpeedRCEnable = dictParam.ContainsKey(SettingConst.ClientTrade_RIndex_OptionRCEnable) ? dictParam[SettingConst.ClientTrade_RIndex_OptionRCEnable] : string.Empty;
                string strOptionOrderCountPerTimeUnit = dictParam.ContainsKey(SettingConst.ClientTrade_RIndex_OptionOrderCountPerTimeUnit) ? dictParam[SettingConst.ClientTrade_RIndex_OptionOrderCountPerTimeUnit] : string.Empty;
                string strOptionTimeUnitMilliseconds = dictParam.ContainsKey(SettingConst.ClientTrade_RIndex_OptionTimeUnitMilliseconds) ? dictParam[SettingConst.ClientTrade_RIndex_OptionTimeUnitMilliseconds] : string.Empty;

                // Option is enabled unless the value is exactly "0", so a missing key (read as
                // empty) keeps it enabled; e.g. "" gives true and "0" gives false.
                RIndex_OptionSpeedRCEnable = (strOptionSpeedRCEnable != "0");

                // Counts are only replaced by non-empty text that passes IsInt; e.g. "10" sets the
                // Option count to 10, while "abc" keeps 6.
                if (!string.IsNullOrEmpty(strOptionOrderCountPerTimeUnit) && strOptionOrderCountPerTimeUnit.IsInt())
                {
                    RIndex_OptionOrderCountPerTimeUnit = strOptionOrderCountPerTimeUnit.ToInt();
                }

                if (!string.IsNullOrEmpty(strOptionTimeUnitMilliseconds) && strOptionTimeUnitMilliseconds.IsInt())
                {
                    RIndex_OptionTimeUnitMilliseconds = strOptionTimeUnitMilliseconds.ToInt();
                }

                string strFutureSpeedRCEnable = dictParam.ContainsKey(SettingConst.ClientTrade_RIndex_FutureRCEnable) ? dictParam[SettingConst.ClientTrade_RIndex_FutureRCEnable] : string.Empty;
                string strFutureOrderCountPerTimeUnit = dictParam.ContainsKey(SettingConst.ClientTrade_RIndex_FutureOrderCountPerTimeUnit) ? dictParam[SettingConst.ClientTrade_RIndex_FutureOrderCountPerTimeUnit] : string.Empty;
                string strFutureTimeUnitMilliseconds = dictParam.ContainsKey(SettingConst.ClientTrade_RIndex_FutureTimeUnitMilliseconds) ? dictParam[SettingConst.ClientTrade_RIndex_FutureTimeUnitMilliseconds] : string.Empty;

                // Unlike Option, Future, Credit and Stock are enabled only by exactly "1", so a
                // missing key or any other text turns them off.
                RIndex_FutureSpeedRCEnable = (strFutureSpeedRCEnable == "1") ? true : false;

                if (!string.IsNullOrEmpty(strFutureOrderCountPerTimeUnit) && strFutureOrderCountPerTimeUnit.IsInt())
                {
                    RIndex_FutureOrderCountPerTimeUnit = strFutureOrderCountPerTimeUnit.ToInt();
                }

                if (!string.IsNullOrEmpty(strFutureTimeUnitMilliseconds) && strFutureTimeUnitMilliseconds.IsInt())
                {
                    RIndex_FutureTimeUnitMilliseconds = strFutureTimeUnitMilliseconds.ToInt();
                }

                string strCreditSpeedRCEnable = dictParam.ContainsKey(SettingConst.ClientTrade_RIndex_CreditRCEnable) ? dictParam[SettingConst.ClientTrade_RIndex_CreditRCEnable] : string.Empty;
                string strCreditOrderCountPerTimeUnit = dictParam.ContainsKey(SettingConst.ClientTrade_RIndex_CreditOrderCountPerTimeUnit) ? dictParam[SettingConst.ClientTrade_RIndex_CreditOrderCountPerTimeUnit] : string.Empty;
                string strCreditTimeUnitMilliseconds = dictParam.ContainsKey(SettingConst.ClientTrade_RIndex_CreditTimeUnitMilliseconds) ? dictParam[SettingConst.ClientTrade_RIndex_CreditTimeUnitMilliseconds] : string.Empty;

                RIndex_CreditSpeedRCEnable = (strCreditSpeedRCEnable == "1") ? true : false;

                if (!string.IsNullOrEmpty(strCreditOrderCountPerTimeUnit) && strCreditOrderCountPerTimeUnit.IsInt())
                {
                    RIndex_CreditOrderCountPerTimeUnit = strCreditOrderCountPerTimeUnit.ToInt();
                }

                if (!string.IsNullOrEmpty(strCreditTimeUnitMilliseconds) && strCreditTimeUnitMilliseconds.IsInt())
                {
                    RIndex_CreditTimeUnitMilliseconds = strCreditTimeUnitMilliseconds.ToInt();
                }

                // The Stock group follows the Future and Credit rules: "1" enables it, and counts
                // change only on valid integers.
                string strStockSpeedRCEnable = dictParam.ContainsKey(SettingConst.ClientTrade_RIndex_StockRCEnable) ? dictParam[SettingConst.ClientTrade_RIndex_StockRCEnable] : string.Empty;
                string strStockOrderCountPerTimeUnit = dictParam.ContainsKey(SettingConst.ClientTrade_RIndex_StockOrderCountPerTimeUnit) ? dictParam[SettingConst.ClientTrade_RIndex_StockOrderCountPerTimeUnit] : string.Empty;
                string strStockTimeUnitMilliseconds = dictParam.ContainsKey(SettingConst.ClientTrade_RIndex_StockTimeUnitMilliseconds) ? dictParam[SettingConst.ClientTrade_RIndex_StockTimeUnitMilliseconds] : string.Empty;

                RIndex_StockSpeedRCEnable = (strStockSpeedRCEnable == "1") ? true : false;

                if (!string.IsNullOrEmpty(strStockOrderCountPerTimeUnit) && strStockOrderCountPerTimeUnit.IsInt())
                {
                    RIndex_StockOrderCountPerTimeUnit = strStockOrderCountPerTimeUnit.ToInt();
                }

                if (!string.IsNullOrEmpty(strStockTimeUnitMilliseconds) && strStockTimeUnitMilliseconds.IsInt())
                {
                    RIndex_StockTimeUnitMilliseconds = strStockTimeUnitMilliseconds.ToInt();
                }
            }
        }

        /// <summary>
        /// The first matching check wins, so the order Option, Future, Credit, Stock, EQD decides
        /// the result for any type string that more than one check accepts.
        /// </summary>
        private AcctTypeEnum AcctTypeToEnum(string acctType)
        {
            // Null or empty strings never reach CATSBizBase and become Unknown.
            if (string.IsNullOrEmpty(acctType))
            {
                return AcctTypeEnum.Unknown;
            }

            if (CATSBizBase.IsOptionAcct(acctType))
            {
                return AcctTypeEnum.Option;
            }

            if (CATSBizBase.IsFutureAcct(acctType))
            {
                return AcctTypeEnum.Future;
            }

            if (CATSBizBase.IsCreditAcct(acctType))
            {
                return AcctTypeEnum.Credit;
            }

            if (CATSBizBase.IsStockAcct(acctType))
            {
                return AcctTypeEnum.Stock;
            }

            if (CATSBizBase.IsEQDAcct(acctType))
            {
                return AcctTypeEnum.EQD;
            }

            return AcctTypeEnum.Unknown;
        }

        /// <summary>
        /// Fallback values used by the converter lambdas below when the per-account text does not
        /// parse; trading is off by default and the failure and reject limits default to 100000.
        /// </summary>
        private bool ClientTrade_RIndex_TradeEnable { get; set; } = false;

        private int ClientTrade_RIndex_FailOrderCount { get; set; } = 100000;

        private int ClientTrade_RIndex_RejectOrderCounts { get; set; } = 100000;

        private int ClientTrade_RIndex_FailCancelCounts { get; set; } = 100000;

        private int ClientTrade_RIndex_SameCancelCount { get; set; } = 5;

        /// <summary>
        /// The percentage fallbacks are fractions, e.g. 0.3 with a base count of 10000.
        /// </summary>
        private double ClientTrade_RIndex_FailOrderPercent { get; set; } = 0.3;

        private int ClientTrade_RIndex_FailOrderPercentBaseCount { get; set; } = 10000;

        private int ClientTrade_RIndex_FailOrderContinueCount { get; set; } = 1000;

        private double ClientTrade_RIndex_RejectOrderPercent { get; set; } = 0.3;

        private int ClientTrade_RIndex_RejectOrderPercentBaseCount { get; set; } = 10000;

        /// <summary>
        /// Fallback for OptionOrderCountCountPerTimeUinit when an option account's value is not an
        /// integer.
        /// </summary>
        private int ClientTrade_RIndex_OptionOrderCodeCountPerTimeUnit { get; set; } = 4;

        private bool ClientTrade_RIndex_ExchangeForbidden_SH { get; set; } = false;

        private bool ClientTrade_RIndex_ExchangeForbidden_SZ { get; set; } = false;


        /// <summary>
        /// Returns the cached switch for the type; Unknown and anything else give false.
        /// </summary>
        private bool DefaultIsSpeedRCEnable(AcctTypeEnum enumAcctType)
        {
            switch (enumAcctType)
            {
                case AcctTypeEnum.Stock:
                    {
                        return RIndex_StockSpeedRCEnable;
                    }

                case AcctTypeEnum.Credit:
                    {
                        return RIndex_CreditSpeedRCEnable;
                    }

                case AcctTypeEnum.Future:
                    {
                        return RIndex_FutureSpeedRCEnable;
                    }

                case AcctTypeEnum.Option:
                    {
                        return RIndex_OptionSpeedRCEnable;
                    }

                case AcctTypeEnum.EQD:
                    {
                        return RIndex_EQDSpeedRCEnable;
                    }

                case AcctTypeEnum.Unknown:
                default:
                    {
                        return false;
                    }
            }
        }

        /// <summary>
        /// Returns the cached count for the type, or -1 for Unknown and anything else.
        /// </summary>
        private int DefaultOrderCountPerTimeUnit(AcctTypeEnum enumAcctType)
        {
            switch (enumAcctType)
            {
                case AcctTypeEnum.Stock:
                    {
                        return RIndex_StockOrderCountPerTimeUnit;
                    }

                case AcctTypeEnum.Credit:
                    {
                        return RIndex_CreditOrderCountPerTimeUnit;
                    }

                case AcctTypeEnum.Future:
                    {
                        return RIndex_FutureOrderCountPerTimeUnit;
                    }

                case AcctTypeEnum.Option:
                    {
                        return RIndex_OptionOrderCountPerTimeUnit;
                    }

                case AcctTypeEnum.EQD:
                    {
                        return RIndex_EQDOrderCountPerTimeUnit;
                    }

                case AcctTypeEnum.Unknown:
                default:
                    {
                        return -1;
                    }
            }
        }

        /// <summary>
        /// Returns the cached window length in milliseconds for the type, or -1 for Unknown and
        /// anything else.
        /// </summary>
        private int DefaultTimeUnitMilliseconds(AcctTypeEnum enumAcctType)
        {
            switch (enumAcctType)
            {
                case AcctTypeEnum.Stock:
                    {
                        return RIndex_StockTimeUnitMilliseconds;
                    }

                case AcctTypeEnum.Credit:
                    {
                        return RIndex_CreditTimeUnitMilliseconds;
                    }

                case AcctTypeEnum.Future:
                    {
                        return RIndex_FutureTimeUnitMilliseconds;
                    }

                case AcctTypeEnum.Option:
                    {
                        return RIndex_OptionTimeUnitMilliseconds;
                    }

                case AcctTypeEnum.EQD:
                    {
                        return RIndex_EQDTimeUnitMilliseconds;
                    }

                case AcctTypeEnum.Unknown:
                default:
                    {
                        return -1;
                    }
            }
        }

        /// <summary>
        /// Resolves the speed switch for one account: type to key, then the per-account setting if
        /// AcctParamHelper is initialized, otherwise the cached default.
        /// </summary>
        public bool IsRCEnable(string acctType, string acct)
        {
            AcctTypeEnum enumAcctType = AcctTypeToEnum(acctType);

            string strRIndexParamKey = AcctTypeToRCEnableParamKey[enumAcctType];
            // An Unknown type has an empty key here, so an empty or unrecognized account type
            // raises an exception with an empty message before any setting is read.
            if (string.IsNullOrEmpty(strRIndexParamKey))
            {
                throw new Exception("");
            }

            // Before AcctParamHelper is initialized only the defaults cached at construction are
            // available.
            if (!AcctParamHelper.GetInstance().IsInited)
            {
                return DefaultIsSpeedRCEnable(enumAcctType);
            }

            string strRIndexParamValue = AcctParamHelper.GetInstance().GetParam(strRIndexParamKey, acctType, acct);

            // An empty per-account value falls through to the cached default for the type rather
            // than counting as disabled.
            if (!string.IsNullOrEmpty(strRIndexParamValue))
            {
                // Option keeps its "anything but 0" rule, matching how its default was parsed,
                // e.g. "2" gives true for Option but false for Stock.
                if (enumAcctType == AcctTypeEnum.Option)
                {
                    return (strRIndexParamValue != "0");
                }

                return (strRIndexParamValue == "1") ? true : false;
            }
            else
            {
                //走默认
                return DefaultIsSpeedRCEnable(enumAcctType);
            }
        }

        /// <summary>
        /// Same flow as IsRCEnable but for the order count; a per-account value that is not an
        /// integer, e.g. "5.5", falls back to the cached default.
        /// </summary>
        public int OrderCountPerTimeUnit(string acctType, string acct)
        {
            AcctTypeEnum enumAcctType = AcctTypeToEnum(acctType);

            string strRIndexParamKey = AcctTypeToOrderCountPerTimeUnitParamKey[enumAcctType];
            // Throws for empty or unrecognized account types, like IsRCEnable.
            if (string.IsNullOrEmpty(strRIndexParamKey))
            {
                throw new Exception("");
            }

            if (!AcctParamHelper.GetInstance().IsInited)
            {
                return DefaultOrderCountPerTimeUnit(enumAcctType);
            }

            string strRIndexParamValue = AcctParamHelper.GetInstance().GetParam(strRIndexParamKey, acctType, acct);

            if (!string.IsNullOrEmpty(strRIndexParamValue) && strRIndexParamValue.IsInt())
            {
                return strRIndexParamValue.ToInt();
            }
            else
            {
                //走默认
                return DefaultOrderCountPerTimeUnit(enumAcctType);
            }
        }

        /// <summary>
        /// Same flow for the window length in milliseconds; invalid or empty per-account text falls
        /// back to the cached default.
        /// </summary>
        public int TimeUnitMilliseconds(string acctType, string acct)
        {
            AcctTypeEnum enumAcctType = AcctTypeToEnum(acctType);

            string strRIndexParamKey = AcctTypeToUnitMillisecondsParamKey[enumAcctType];
            // Throws for empty or unrecognized account types, like IsRCEnable.
            if (string.IsNullOrEmpty(strRIndexParamKey))
            {
                throw new Exception("");
            }

            if (!AcctParamHelper.GetInstance().IsInited)
            {
                return DefaultTimeUnitMilliseconds(enumAcctType);
            }

            string strRIndexParamValue = AcctParamHelper.GetInstance().GetParam(strRIndexParamKey, acctType, acct);

            if (!string.IsNullOrEmpty(strRIndexParamValue) && strRIndexParamValue.IsInt())
            {
                return strRIndexParamValue.ToInt();
            }
            else
            {
                //走默认
                return DefaultTimeUnitMilliseconds(enumAcctType);
            }
        }

        /// <summary>
        /// The converter turns the account's raw text into an int and substitutes the private
        /// default when it does not pass IsInt; e.g. "abc" yields 100000. The remaining limit
        /// getters follow this pattern with their own key and default.
        /// </summary>
        public int FailOrderCounts(string acctType, string acct)
        {
            return AcctParamHelper.GetInstance().GetParam<int>((x) =>
            {
                return x.IsInt() ? x.ToInt() : ClientTrade_RIndex_FailOrderCount;
            }, SettingConst.ClientTrade_RIndex_FailOrderCount, acctType, acct);
        }

        public int RejectOrderCounts(string acctType, string acct)
        {
            return AcctParamHelper.GetInstance().GetParam<int>((x) =>
            {
                return x.IsInt() ? x.ToInt() : ClientTrade_RIndex_RejectOrderCounts;
            }, SettingConst.ClientTrade_RIndex_RejectOrderCounts, acctType, acct);
        }

        public int FailCancelCounts(string acctType, string acct)
        {
            return AcctParamHelper.GetInstance().GetParam<int>((x) =>
            {
                return x.IsInt() ? x.ToInt() : ClientTrade_RIndex_FailCancelCounts;
            }, SettingConst.ClientTrade_RIndex_FailCancelCounts, acctType, acct);
        }

        public int SameCancelCount(string acctType, string acct)
        {
            return AcctParamHelper.GetInstance().GetParam<int>((x) =>
            {
                return x.IsInt() ? x.ToInt() : ClientTrade_RIndex_SameCancelCount;
            }, SettingConst.ClientTrade_RIndex_SameCancelCount, acctType, acct);
        }

        public double FailOrderPercent(string acctType, string acct)
        {
            return AcctParamHelper.GetInstance().GetParam<double>((x) =>
            {
                return x.IsDouble() ? x.ToDouble() : ClientTrade_RIndex_FailOrderPercent;
            }, SettingConst.ClientTrade_RIndex_FailOrderPercent, acctType, acct);
        }

        public int FailOrderPercentBaseCount(string acctType, string acct)
        {
            return AcctParamHelper.GetInstance().GetParam<int>((x) =>
            {
                return x.IsInt() ? x.ToInt() : ClientTrade_RIndex_FailOrderPercentBaseCount;
            }, SettingConst.ClientTrade_RIndex_FailOrderPercentBaseCount, acctType, acct);
        }

        public int FailOrderContinueCounts(string acctType, string acct)
        {
            return AcctParamHelper.GetInstance().GetParam<int>((x) =>
            {
                return x.IsInt() ? x.ToInt() : ClientTrade_RIndex_FailOrderContinueCount;
            }, SettingConst.ClientTrade_RIndex_FailOrderContinueCount, acctType, acct);
        }

        public double RejectOrderPercent(string acctType, string acct)
        {
            return AcctParamHelper.GetInstance().GetParam<double>((x) =>
            {
                return x.IsDouble() ? x.ToDouble() : ClientTrade_RIndex_RejectOrderPercent;
            }, SettingConst.ClientTrade_RIndex_RejectOrderPercent, acctType, acct);
        }

        public int RejectOrderPercentBaseCount(string acctType, string acct)
        {
            return AcctParamHelper.GetInstance().GetParam<int>((x) =>
            {
                return x.IsInt() ? x.ToInt() : ClientTrade_RIndex_RejectOrderPercentBaseCount;
            }, SettingConst.ClientTrade_RIndex_RejectOrderPercentBaseCount, acctType, acct);
        }

        /// <summary>
        /// Non-empty text enables trading only if it is exactly "1"; empty text uses the private
        /// default, which is false.
        /// </summary>
        public bool IsTradeEnable(string acctType, string acct)
        {
            return AcctParamHelper.GetInstance().GetParam<bool>((x) =>
            {
                return (!string.IsNullOrEmpty(x)) ? (x == "1") : ClientTrade_RIndex_TradeEnable;
            }, SettingConst.ClientTrade_RIndex_OrderEnable, acctType, acct);
        }

        /// <summary>
        /// Non-option accounts skip the setting entirely and get 100000000; for option accounts,
        /// negative integers are raised to 0 by Math.Max, e.g. "-3" gives 0, and non-integers give
        /// 4.
        /// </summary>
        public int OptionOrderCountCountPerTimeUinit(string acctType, string acct)
        {
            if (!CATSBizBase.IsOptionAcct(acctType))
            {
                return 100000000;
            }

            return AcctParamHelper.GetInstance().GetParam<int>((x) =>
            {
                return (x.IsInt()) ? Math.Max(0, x.ToInt()) : ClientTrade_RIndex_OptionOrderCodeCountPerTimeUnit;
            }, SettingConst.ClientTrade_RIndex_OptionOrderCodeCountPerTimeUnit, acctType, acct);
        }

        /// <summary>
        /// Same rule as IsTradeEnable: only "1" sets the flag, and empty text gives the private
        /// default of false.
        /// </summary>
        public bool IsExchangeForbidden_SH(string acctType, string acct)
        {
            return AcctParamHelper.GetInstance().GetParam<bool>((x) =>
            {
                return (!string.IsNullOrEmpty(x)) ? (x == "1") : ClientTrade_RIndex_ExchangeForbidden_SH;
            }, SettingConst.ClientTrade_RIndex_ExchangeForbidden_SH, acctType, acct);
        }

        /// <summary>
        /// Same rule as IsExchangeForbidden_SH, using its own key and default.
        /// </summary>
        public bool IsExchangeForbidden_SZ(string acctType, string acct)
        {
            return AcctParamHelper.GetInstance().GetParam<bool>((x) =>
            {
                return (!string.IsNullOrEmpty(x)) ? (x == "1") : ClientTrade_RIndex_ExchangeForbidden_SZ;
            }, SettingConst.ClientTrade_RIndex_ExchangeForbidden_SZ, acctType, acct);
        }

        /// <summary>
        /// Negative integers are raised to 0 and unparsable text also gives 0, so the result is
        /// never below 0.
        /// </summary>
        public int ExchangeOrderCountPerTimeUnit_SH(string acctType, string acct)
        {
            return AcctParamHelper.GetInstance().GetParam<int>((x) =>
            {
                return (x.IsInt()) ? Math.Max(0, x.ToInt()) : 0;
            }, SettingConst.ClientTrade_RIndex_ExchangeOrderCountPerTimeUnit_SH, acctType, acct);
        }

        /// <summary>
        /// Same rule as ExchangeOrderCountPerTimeUnit_SH, using its own key.
        /// </summary>
        public int ExchangeOrderCountPerTimeUnit_SZ(string acctType, string acct)
        {
            return AcctParamHelper.GetInstance().GetParam<int>((x) =>
            {
                return (x.IsInt()) ? Math.Max(0, x.ToInt()) : 0;
            }, SettingConst.ClientTrade_RIndex_ExchangeOrderCountPerTimeUnit_SZ, acctType, acct);
        }
    }

    /// <summary>
    /// A speed limit expressed as at most OrderCountPerTimeUnit orders per TimeUnitMilliseconds;
    /// subclasses supply IsMatchInstruction to say which instructions the limit covers.
    /// </summary>
    public abstract class ClientTradeSpeedRIndex
    {
        //Option,Future,Credit,Stock
        public int OrderCountPerTimeUnit { get; set; }

        //毫秒
        public int TimeUnitMilliseconds { get; set; }

        /// <summary>
        /// Stores the two values unchanged; no range check is made, so a -1 from the default
        /// lookups would be kept as is.
        /// </summary>
        public ClientTradeSpeedRIndex(int orderCountPerTimeUnit, int timeUnitMilliseconds)
        {
            OrderCountPerTimeUnit = orderCountPerTimeUnit;
            TimeUnitMilliseconds = timeUnitMilliseconds;
        }

        /// <summary>
        /// Implemented by each subclass to select the instructions its count and window apply to.
        /// </summary>
        public abstract bool IsMatchInstruction(ClientInstruction inst);
    }

    /// <summary>
    /// Applies the inherited count and window only to instructions that ClientInstructionUtils
    /// classifies as credit orders.
    /// </summary>
    public class CreditClientTradeSpeedRIndex : ClientTradeSpeedRIndex
    {
        public CreditClientTradeSpeedRIndex(int orderCountPerTimeUnit, int timeUnitMilliseconds) : base(orderCountPerTimeUnit, timeUnitMilliseconds)
        {
        }

        /// <summary>
        /// Delegates the whole decision to ClientInstructionUtils.IsCreditOrderInstruction, so
        /// changing what counts as a credit order changes which instructions this limit covers.
        /// </summary>
        public override bool IsMatchInstruction(ClientInstruction inst)
        {
            return ClientInstructionUtils.IsCreditOrderInstruction(inst);
        }
    }
}
