/*
 * Loads and saves the default settings of the futures/stock arbitrage parameter panels as string
 * entries in the global system-parameter store, and copies parameter objects field by field. Every
 * entry key comes from GetConfKey, which joins three parts with dots: a top flag naming the
 * strategy and phase (looked up in _TopPrefixMap), a second flag naming the leg or the "other"
 * section (looked up in _SecondPrefixMap), and a property name. Load methods read each key through
 * GetParam and parse the text, using a default only when the key is absent. Save methods collect
 * the same keys with formatted values into one list and pass it to
 * WHelper.SaveSystemParamValueField in a single call. A Load and its Save must use the same flags,
 * property names and text formats, or saved values will not read back.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Strategy.GaltalioStrategy.BasketFutturesIndexArb;
using WCATSWPF.ViewModel.Strategy.GaltalioStrategy.CalendarSpreadArbitrage;
using WCATSWPF.ViewModel.Strategy.GaltalioStrategy.ETFIndexFuturesArbitrage;

namespace WCATSWPF.ViewModel.Strategy.FutureStockArb
{
    //参数面处理类
    public class FutureStockArbParamHelper
    {
        /// <summary>
        /// Each strategy prefix is the first segment of an entry key and is reached through
        /// _TopPrefixMap. This one is top flag "0", the open phase of the basket strategy.
        /// </summary>
        private static readonly string _BasketOpenPrefix = "Strategy.IFArbitrage.ArbOpen";//现金流开仓交易参数前缀
        /// <summary>
        /// Top flag "1". This text starts with the text of _BasketOpenPrefix, but the keys still
        /// differ because GetConfKey puts a dot after the prefix. For example,
        /// "Strategy.IFArbitrage.ArbOpen.Future.Account" and
        /// "Strategy.IFArbitrage.ArbOpenETF.Future.Account" are separate keys.
        /// </summary>
        private static readonly string _ETFOpenPrefix = "Strategy.IFArbitrage.ArbOpenETF";//ETF开仓交易参数前缀
        /// <summary>
        /// Top flag "2". It is used with the near and far leg flags "3" and "4" and with the other
        /// section "2".
        /// </summary>
        private static readonly string _GaltalioRolloverPrefix = "Strategy.Dlapha.Rollover";//D-alpha相反策略前缀
        /// <summary>
        /// Top flag "3". It is used with the near leg "3", the far leg "4" and the other section
        /// "2".
        /// </summary>
        private static readonly string _GaltalioCalendarSpread = "Strategy.Galtalio.CalendarSpread";//D-alpha跨期套转前缀
        /// <summary>
        /// Top flag "4". It is used with the near leg, the far leg and the other section.
        /// </summary>
        private static readonly string _GaltalioETFIndexFuture = "Strategy.Galtalio.ETFIndexFuture";//D-alpha指数ETF前缀
        /// <summary>
        /// Top flag "5". It is used with the near leg, the far leg and the other section.
        /// </summary>
        private static readonly string _GaltalioBasketFutureIndex = "Strategy.Galtalio.BasketFutureIndex";//D-alpha篮子前缀
        /// <summary>
        /// Second flag "0". The second-level prefixes are shared by every strategy and form the
        /// middle segment of each key.
        /// </summary>
        private static readonly string _FutureParamPrefix = "Future";//交易参数前缀
        /// <summary>
        /// Second flag "1". It holds the stock or pair leg of a strategy.
        /// </summary>
        private static readonly string _StockParamPrefix = "Stock";//篮子交易参数前缀
        /// <summary>
        /// Second flag "2". Every loader and saver of "other" fields passes "2" directly instead of
        /// taking it as an argument.
        /// </summary>
        private static readonly string _OtherParamPrefix = "Other";//其他交易参数前缀
        /// <summary>
        /// Second flag "3". It holds the near leg for the roll and the Galtalio/Dlapha strategies.
        /// </summary>
        private static readonly string _NearFutureParamPrefix = "NearFuture";//近月
        /// <summary>
        /// Second flag "4". It holds the far leg for the same strategies.
        /// </summary>
        private static readonly string _FarFutureParamPrefix = "FarFuture";//远月
        /// <summary>
        /// Top flag "6". The close phase reuses the basket loaders and savers with this flag.
        /// </summary>
        private static readonly string _BasketClosePrefix = "Strategy.IFArbitrage.ArbClose";//现金流平仓交易参数前缀
        /// <summary>
        /// Top flag "7". Like the open pair, its keys stay apart from the "6" keys only because of
        /// the dot after the prefix.
        /// </summary>
        private static readonly string _ETFClosePrefix = "Strategy.IFArbitrage.ArbCloseETF";//ETF平仓交易参数前缀
        /// <summary>
        /// Top flag "8". Only the future leg, the pair leg and OrderInterval are stored under it.
        /// </summary>
        private static readonly string _ForceClosePrefix = "Strategy.IFArbitrage.ArbForceClose";//强平参数前缀
        /// <summary>
        /// Top flag "9". Its near and far legs hold only the base fields. HedgeFlag is kept in its
        /// other section.
        /// </summary>
        private static readonly string _ZQPrefix = "Strategy.IFArbitrage.ZQ";//展期参数前缀
        //顶层标识-前缀映射
        private static readonly Dictionary<string, string> _TopPrefixMap = new Dictionary<string, string>()
        {
            { "0", _BasketOpenPrefix },
            { "1", _ETFOpenPrefix },
            { "2", _GaltalioRolloverPrefix },
            { "3", _GaltalioCalendarSpread },
            { "4", _GaltalioETFIndexFuture },
            { "5", _GaltalioBasketFutureIndex },
            { "6", _BasketClosePrefix },
            { "7", _ETFClosePrefix },
            { "8", _ForceClosePrefix },
            { "9", _ZQPrefix },
        };
        //第二级标识-前缀映射
        private static readonly Dictionary<string, string> _SecondPrefixMap = new Dictionary<string, string>() {
            { "0", _FutureParamPrefix },
            { "1", _StockParamPrefix },
            { "2", _OtherParamPrefix },
            { "3",_NearFutureParamPrefix},
            { "4",_FarFutureParamPrefix},
        };

        /// <summary>
        /// Returns the stored text for a key, or defaultValue when the key is absent. A key that
        /// exists with an empty value returns the empty string, not the default, so a numeric
        /// caller that uses int.Parse on it throws FormatException.
        /// </summary>
        private static string GetParam(string key,string defaultValue = "")
        {
            // Every load in this class reads this one shared parameter collection, taken from the
            // GlobalHelper singleton.
            var globalParams = GlobalHelper.GetInstance().GlobalSystemParam;

            // The membership check keeps a missing key from reaching the indexer and turns it into
            // the caller's default.
            if (!globalParams.ContainsKey(key))
            {
                return defaultValue;
            }

            return globalParams[key];
        }

        /// <summary>
        /// Builds the dotted entry key from the two flags and the property name. For example,
        /// GetConfKey("9","3","PriceType") gives "Strategy.IFArbitrage.ZQ.NearFuture.PriceType".
        /// </summary>
        private static string GetConfKey(string topFlag,string secondFlag,string propertyName)
        {
            // Both maps are plain dictionaries, so any flag outside "0"–"9" here, or outside
            // "0"–"4" on the next line, throws KeyNotFoundException instead of producing a key.
            string prefix = _TopPrefixMap[topFlag];
            string secondPrefix = _SecondPrefixMap[secondFlag];

            // propertyName is added as it is, so a Load and its Save must spell each property name
            // the same way for a value to read back.
            return $"{prefix}.{secondPrefix}.{propertyName}";
        }

        //加载参数的缺省值并赋值给参数
        private static void LoadDefaultParam(FutureStockArbParam param,string topFlag,string secondFlag)
        {
            // A null parameter object loads nothing. Otherwise the account pair is set first, and
            // then the price and order fields follow.
            if (param == null)
            {
                return;
            }

            //resetAccount
            param.SetAccount(GetParam(GetConfKey(topFlag, secondFlag, "Account"), ""), GetParam(GetConfKey(topFlag, secondFlag, "AcctType"), ""));

            // Text fields are taken as stored. Numeric fields use int.Parse, so a stored
            // non-integer throws FormatException partway through and leaves the later fields
            // unchanged.
            param.PriceType = GetParam(GetConfKey(topFlag, secondFlag, "PriceType"), "");
            // When the key is absent, the default "0" becomes 0 ticks.
            param.PriceOffsetTicks = int.Parse(GetParam(GetConfKey(topFlag, secondFlag, "PriceOffsetTicks"), "0"));

            param.PriceTypeBD = GetParam(GetConfKey(topFlag, secondFlag, "PriceTypeBD"), "");
            // When absent, the replace offset becomes 0 ticks, the same as the main offset.
            param.ReplacePriceOffsetTicks = int.Parse(GetParam(GetConfKey(topFlag, secondFlag, "ReplacePriceOffsetTicks"), "0"));

            // When absent, the default "5" gives AutoCancelSec = 5.
            param.AutoCancelSec = int.Parse(GetParam(GetConfKey(topFlag, secondFlag, "AutoCancelSec"), "5"));

            // When absent, the default "3" gives NumReplace = 3.
            param.NumReplace = int.Parse(GetParam(GetConfKey(topFlag, secondFlag, "NumReplace"), "3"));
        }

        //加载交易其他参数的缺省值并赋值给参数
        private static void LoadDefaultOtherParam(FutureStockArbOpenOtherParam otherParam, string topFlag)
        {
            // A null object loads nothing. Every key is read from section "2" of the given top
            // flag, so the open, close, Rollover and Galtalio panels share this one set of
            // property names.
            if (otherParam == null)
            {
                return;
            }

            // double.Parse uses the current culture, the same culture double.ToString uses when
            // the value is saved, so the value round-trips as long as the culture stays the same.
            otherParam.TriggerBasis = double.Parse(GetParam(GetConfKey(topFlag, "2", "TriggerBasis"), "0"));
            // When absent, OrderInterval is 5.
            otherParam.OrderInterval = int.Parse(GetParam(GetConfKey(topFlag, "2", "OrderInterval"), "5"));

            // When absent, SingleOrderCount is 1.
            otherParam.SingleOrderCount = int.Parse(GetParam(GetConfKey(topFlag, "2", "SingleOrderCount"), "1"));

            // When absent, TLTimes is 1.
            otherParam.TLTimes = int.Parse(GetParam(GetConfKey(topFlag, "2", "TLTimes"), "1"));
            // OrderSequence is free text and stays empty when the key is absent.
            otherParam.OrderSequence = GetParam(GetConfKey(topFlag, "2", "OrderSequence"), "");
            // The stored text must be exactly six digits in HHmmss form, or ParseExact throws. The
            // default "145700" becomes 14:57:00 on today's date, because the format has no date
            // fields. The saver writes only HHmmss back, so only the time of day persists.
            otherParam.EndTime = DateTime.ParseExact(GetParam(GetConfKey(topFlag, "2", "EndTime"), "145700"), "HHmmss", CultureInfo.InvariantCulture);
            // When absent, MaxPlacingQty is 0.
            otherParam.MaxPlacingQty = int.Parse(GetParam(GetConfKey(topFlag, "2", "MaxPlacingQty"), "0"));

            // MaxUnBlanceAmt is parsed with the same current-culture rule as TriggerBasis, and
            // defaults to 0.
            otherParam.MaxUnBlanceAmt = double.Parse(GetParam(GetConfKey(topFlag, "2", "MaxUnBlanceAmt"), "0"));
            // Only the exact text "1" gives true. Any other value, including "true", gives false.
            // SaveDefaultOtherParam writes "1" or "0" to match.
            otherParam.IsDownStopStockNotBuy = GetParam(GetConfKey(topFlag, "2", "IsDownStopStockNotBuy"), "0") == "1" ? true : false;
            // Uses the same "1"/"0" encoding as the flag above.
            otherParam.IsUpStopStockNotSell = GetParam(GetConfKey(topFlag, "2", "IsUpStopStockNotSell"), "0") == "1" ? true : false;
        }

        //加载现金流开仓策略的期货参数
        public static void LoadBasketFutureDefaultParam(FutureStockArbFutureParam param)
        {
            // Reads the base fields under "Strategy.IFArbitrage.ArbOpen.Future." and then
            // HedgeFlag from the same section.
            LoadDefaultParam(param,"0","0");

            // HedgeFlag is not part of the shared base set, so each futures loader reads it
            // separately. It is empty when the key is absent.
            param.HedgeFlag = GetParam(GetConfKey("0","0","HedgeFlag"),"");
        }

        //加载ETF开仓策略的期货参数
        public static void LoadETFFutureDefaultParam(FutureStockArbFutureParam param)
        {
            // Same pattern as the basket futures loader, but the keys sit under
            // "Strategy.IFArbitrage.ArbOpenETF.Future.".
            LoadDefaultParam(param, "1", "0");

            param.HedgeFlag = GetParam(GetConfKey("1", "0", "HedgeFlag"), "");
        }

        //加载现金流开仓策略的股票参数
        private static void LoadBasketStockExtendParam(FutureStockArbBasketParam param,string topFlag)
        {
            // Reads the basket-only stock fields from section "1" of topFlag. The open loader
            // ("0") and the close loader ("6") both use this method.
            param.BasketName = GetParam(GetConfKey(topFlag,"1","BasketName"),"");
            // When absent, CompleteRatio is 0.5, unlike the ETF stock leg, whose default is 0.
            param.CompleteRatio = double.Parse(GetParam(GetConfKey(topFlag, "1", "CompleteRatio"), "0.5"));
            param.ComponentStockReplaceType = GetParam(GetConfKey(topFlag, "1", "ComponentStockReplaceType"), "");
            param.ComponentStockQtyType = GetParam(GetConfKey(topFlag, "1", "ComponentStockQtyType"), "");
            // This value goes through the ToInt extension with argument 1 rather than int.Parse.
            // The saver writes it with ToString.
            param.PerBasket2FutureQty = GetParam(GetConfKey(topFlag, "1", "PerBasket2FutureQty"), "").ToInt(1);
            param.StockReplaceSymbolFull = GetParam(GetConfKey(topFlag, "1", "StockReplaceSymbolFull"), "");
        }
        /// <summary>
        /// Loads the base fields at ("0","1") and then the basket fields with the same top flag, so
        /// every key sits under "Strategy.IFArbitrage.ArbOpen.Stock.".
        /// </summary>
        public static void LoadBasketStockDefaultParam(FutureStockArbBasketParam param)
        {
            LoadDefaultParam(param, "0", "1");

            LoadBasketStockExtendParam(param, "0");
        }

        //加载ETF开仓策略的股票参数
        private static void LoadETFStockExtendParam(FutureStockArbETFParam param,string topFlag)
        {
            // Uses the same "1"/"0" encoding as the other flags. Only "1" turns confidence on.
            param.EnableConfidence = GetParam(GetConfKey(topFlag, "1", "EnableConfidence"), "0") == "1" ? true : false;
            // When absent, Confidence is 0.
            param.Confidence = double.Parse(GetParam(GetConfKey(topFlag, "1", "Confidence"), "0"));
            // When absent, CompleteRatio is 0 here, unlike the basket default of 0.5.
            param.CompleteRatio = double.Parse(GetParam(GetConfKey(topFlag, "1", "CompleteRatio"), "0"));
        }
        /// <summary>
        /// Loads the base fields and then the ETF-only fields, all under
        /// "Strategy.IFArbitrage.ArbOpenETF.Stock.".
        /// </summary>
        public static void LoadETFStockDefaultParam(FutureStockArbETFParam param)
        {
            LoadDefaultParam(param, "1", "1");

            LoadETFStockExtendParam(param, "1");
        }

        //加载现金流开仓策略的其他参数
        public static void LoadBasketOtherDefaultParam(FutureStockArbOpenBasketOtherParam param)
        {
            // The parameter passes into LoadDefaultOtherParam, so its type derives from
            // FutureStockArbOpenOtherParam. This loader adds only BasisCalculateWay to the shared
            // set.
            LoadDefaultOtherParam(param, "0");

            // BasisCalculateWay is kept as text and is empty when absent.
            param.BasisCalculateWay = GetParam(GetConfKey("0", "2", "BasisCalculateWay"), "");
        }

        //加载ETF开仓策略的其他参数
        public static void LoadETFOtherDefaultParam(FutureStockArbOpenOtherParam param)
        {
            // The ETF open panel has no fields beyond the shared "other" set.
            LoadDefaultOtherParam(param, "1");
        }

        #region 平仓
        //加载现金流平仓策略的期货参数
        public static void LoadCloseBasketFutureDefaultParam(FutureStockArbFutureParam param)
        {
            // The close phase reuses the open loaders' shape with top flag "6", so the keys become
            // "Strategy.IFArbitrage.ArbClose.Future.*".
            LoadDefaultParam(param, "6", "0");

            param.HedgeFlag = GetParam(GetConfKey("6", "0", "HedgeFlag"), "");
        }

        //加载ETF平仓策略的期货参数
        public static void LoadCloseETFFutureDefaultParam(FutureStockArbFutureParam param)
        {
            // Keys become "Strategy.IFArbitrage.ArbCloseETF.Future.*".
            LoadDefaultParam(param, "7", "0");

            param.HedgeFlag = GetParam(GetConfKey("7", "0", "HedgeFlag"), "");
        }

        //加载现金流平仓策略的股票参数
        public static void LoadCloseBasketStockDefaultParam(FutureStockArbBasketParam param)
        {
            // Reuses the basket stock fields with top flag "6", giving keys under
            // "Strategy.IFArbitrage.ArbClose.Stock.".
            LoadDefaultParam(param, "6", "1");

            LoadBasketStockExtendParam(param, "6");
        }

        //加载ETF平仓策略的股票参数
        public static void LoadCloseETFStockDefaultParam(FutureStockArbETFParam param)
        {
            // Reuses the ETF stock fields under "Strategy.IFArbitrage.ArbCloseETF.Stock.".
            LoadDefaultParam(param, "7", "1");

            LoadETFStockExtendParam(param, "7");
        }

        //加载现金流平仓策略的其他参数
        public static void LoadCloseBasketOtherDefaultParam(FutureStockArbOpenBasketOtherParam param)
        {
            // Loads the shared other set under "Strategy.IFArbitrage.ArbClose.Other." and then
            // BasisCalculateWay from the same section.
            LoadDefaultOtherParam(param, "6");

            param.BasisCalculateWay = GetParam(GetConfKey("6", "2", "BasisCalculateWay"), "");
        }

        //加载ETF平仓策略的其他参数
        public static void LoadCloseETFOtherDefaultParam(FutureStockArbOpenOtherParam param)
        {
            // Loads only the shared other set, under "Strategy.IFArbitrage.ArbCloseETF.Other.".
            LoadDefaultOtherParam(param, "7");
        }
        #endregion

        //强平参数
        public static void LoadForceCloseFutureDefaultParam(FutureStockArbFutureParam param)
        {
            // Reads the base fields and HedgeFlag under
            // "Strategy.IFArbitrage.ArbForceClose.Future.".
            LoadDefaultParam(param, "8", "0");

            param.HedgeFlag = GetParam(GetConfKey("8", "0", "HedgeFlag"), "");
        }
        /// <summary>
        /// Reads the pair leg of the force-close panel from section "1" under the force-close
        /// prefix. It loads only the base fields, with no HedgeFlag or stock extras.
        /// </summary>
        public static void LoadForceClosePairDefaultParam(FutureStockArbParam param)
        {
            LoadDefaultParam(param, "8", "1");
        }
        public static void LoadForceCloseOtherDefaultParam(FutureStockArbOpenOtherParam param)
        {
            // Reads only OrderInterval, default 5, instead of calling LoadDefaultOtherParam, so
            // the object's other fields keep whatever values they already have.
            param.OrderInterval = int.Parse(GetParam(GetConfKey("8", "2", "OrderInterval"), "5"));
        }

        //展期
        public static void LoadZQNearFutureDefaultParam(FutureStockArbFutureParam param)
        {
            // Reads the base fields under "Strategy.IFArbitrage.ZQ.NearFuture.". The roll's
            // HedgeFlag is read by LoadZQOtherDefaultParam, not by the leg loaders.
            LoadDefaultParam(param, "9", "3");
        }
        public static void LoadZQFarFutureDefaultParam(FutureStockArbFutureParam param)
        {
            // Same as the near leg, but under "Strategy.IFArbitrage.ZQ.FarFuture.".
            LoadDefaultParam(param, "9", "4");
        }
        /// <summary>
        /// Reads exactly four keys from "Strategy.IFArbitrage.ZQ.Other." directly. It does not call
        /// LoadDefaultOtherParam, so EndTime, TLTimes and the stop flags are not touched.
        /// </summary>
        public static void LoadZQOtherDefaultParam(FutureStockArbZQOtherParam param)
        {
            param.HedgeFlag = GetParam(GetConfKey("9", "2", "HedgeFlag"), "");
            // Uses current-culture double parsing and defaults to 0 when absent.
            param.TriggerBasis = double.Parse(GetParam(GetConfKey("9", "2", "TriggerBasis"), "0"));
            // When absent, OrderInterval is 5, the same default as the shared loader.
            param.OrderInterval = int.Parse(GetParam(GetConfKey("9", "2", "OrderInterval"), "5"));
            // OrderSequence stays empty when absent.
            param.OrderSequence = GetParam(GetConfKey("9", "2", "OrderSequence"), "");
        }

        //D-alpha相反策略的期货参数
        public static void LoadGaltalioRolloverNearFutureDefaultParam(FutureStockArbFutureParam param)
        {
            // Reads the base fields and HedgeFlag under "Strategy.Dlapha.Rollover.NearFuture.".
            LoadDefaultParam(param, "2", "3");

            param.HedgeFlag = GetParam(GetConfKey("2", "3", "HedgeFlag"), "");
        }
        public static void LoadGaltalioRolloverFarFutureDefaultParam(FutureStockArbFutureParam param)
        {
            // Reads the same fields under "Strategy.Dlapha.Rollover.FarFuture.".
            LoadDefaultParam(param, "2", "4");

            param.HedgeFlag = GetParam(GetConfKey("2", "4", "HedgeFlag"), "");
        }
        public static void LoadGaltalioRolloverOtherDefaultParam(FutureStockArbZQOtherParam param)
        {
            // Unlike the ZQ other loader, this one loads the whole shared other set under
            // "Strategy.Dlapha.Rollover.Other." and then adds HedgeFlag, even though both take the
            // same parameter type.
            LoadDefaultOtherParam(param, "2");

            param.HedgeFlag = GetParam(GetConfKey("2", "2", "HedgeFlag"), "");
        }

        //加载D-alpha跨期套转策略
        public static void LoadGaltalioCalendarSpreadNearFutureDefaultParam(CalendarSpreadArbEmptyParamViewModel param)
        {
            // The view model passes into LoadDefaultParam, so it derives from FutureStockArbParam.
            // Its leg-specific keys sit under "Strategy.Galtalio.CalendarSpread.NearFuture.".
            LoadDefaultParam(param, "3", "3");

            param.HedgeFlag = GetParam(GetConfKey("3", "3", "HedgeFlag"), "");
            var v1 = GetParam(GetConfKey("3", "3", "ShortContractVol"), "");
            // A missing or blank value gives 0 instead of making int.Parse fail on empty text.
            // Non-blank text that is not an integer still throws.
            param.ShortContractVol = string.IsNullOrWhiteSpace(v1) ? 0 : int.Parse(v1);
            var v2 = GetParam(GetConfKey("3", "3", "ShortContractOrderNum"), "");
            // Uses the same blank-to-zero rule as ShortContractVol.
            param.ShortContractOrderNum = string.IsNullOrWhiteSpace(v2) ? 0 : int.Parse(v2);
            var v3 = GetParam(GetConfKey("3", "3", "CloseToday"), "");
            // Only the exact lowercase "true" gives true, so "True" or "1" give false. The saver
            // lowercases bool.ToString(), turning "True" into "true", to match this test.
            param.CloseToday = v3.Equals("true") ? true : false;
        }
        public static void LoadGaltalioCalendarSpreadFarFutureDefaultParam(CalendarSpreadArbLongParamViewModel param)
        {
            // Mirrors the near leg under "Strategy.Galtalio.CalendarSpread.FarFuture." with the
            // Long* field names.
            LoadDefaultParam(param, "3", "4");

            param.HedgeFlag = GetParam(GetConfKey("3", "4", "HedgeFlag"), "");
            var v1 = GetParam(GetConfKey("3", "4", "LongContractVol"), "");
            // Uses the same blank-to-zero rule as on the near leg.
            param.LongContractVol = string.IsNullOrWhiteSpace(v1) ? 0 : int.Parse(v1);
            var v2 = GetParam(GetConfKey("3", "4", "LongContractOrderNum"), "");
            param.LongContractOrderNum = string.IsNullOrWhiteSpace(v2) ? 0 : int.Parse(v2);
            var v3 = GetParam(GetConfKey("3", "4", "CloseToday"), "");
            // Uses the same exact-lowercase "true" test.
            param.CloseToday = v3.Equals("true") ? true : false;
        }
        public static void LoadGaltalioCalendarSpreadOtherDefaultParam(CalendarSpreadArbitrageOtherParamViewModel param)
        {
            // Loads the shared other set under "Strategy.Galtalio.CalendarSpread.Other." and then
            // two fields specific to this strategy.
            LoadDefaultOtherParam(param, "3");

            param.HedgeFlag = GetParam(GetConfKey("3", "2", "HedgeFlag"), "");
            // This test is the inverse of CloseToday. Only the exact text "false" gives false, and
            // anything else, including an empty stored value, gives true. A missing key falls back
            // to "false" and so gives false.
            param.ContinueIfFirstLegOrderFailed = GetParam(GetConfKey("3", "2", "ContinueIfFirstLegOrderFailed"), "false").Equals("false") ? false : true;
        }

        //D-alpha指数ETF策略
        public static void LoadGaltalioETFIndexNearFutureDefaultParam(ETFIndexFuturesFutureParamViewModel param)
        {
            // Reads the base fields and HedgeFlag under
            // "Strategy.Galtalio.ETFIndexFuture.NearFuture.".
            LoadDefaultParam(param, "4", "3");

            param.HedgeFlag = GetParam(GetConfKey("4", "3", "HedgeFlag"), "");
        }
        public static void LoadGaltalioETFIndexFarFutureDefaultParam(ETFIndexFuturesArbSpotParamViewModel param)
        {
            // The far leg loads the base fields and then HundredCompleteRatio. It has no
            // HedgeFlag.
            LoadDefaultParam(param, "4", "4");

            int tmp = 0;
            // TryParse leaves tmp at 0 when the key is missing, empty or not an integer, so this
            // field never throws. For example, "85" gives 85 and "8.5" gives 0.
            int.TryParse(GetParam(GetConfKey("4", "4", "HundredCompleteRatio"), ""), out tmp);
            param.HundredCompleteRatio = tmp;
        }
        public static void LoadGaltalioETFIndexOtherDefaultParam(ETFIndexFuturesArbOtherParamViewModel param)
        {
            // Loads the shared other set and HedgeFlag under
            // "Strategy.Galtalio.ETFIndexFuture.Other.".
            LoadDefaultOtherParam(param, "4");

            param.HedgeFlag = GetParam(GetConfKey("4", "2", "HedgeFlag"), "");
        }

        //D-alpha篮子指数策略
        public static void LoadGaltalioBasketNearFutureDefaultParam(BasketFuturesIndexArbFutureParamViewModel param)
        {
            // Reads the base fields and HedgeFlag under
            // "Strategy.Galtalio.BasketFutureIndex.NearFuture.".
            LoadDefaultParam(param, "5", "3");

            param.HedgeFlag = GetParam(GetConfKey("5", "3", "HedgeFlag"), "");
        }
        public static void LoadGaltalioBasketFarFutureDefaultParam(BasketFuturesIndexArbSpotParamViewModel param)
        {
            LoadDefaultParam(param, "5", "4");

            int tmp = 0;
            // Uses the same TryParse-to-0 rule as the ETF index far leg.
            int.TryParse(GetParam(GetConfKey("5", "4", "HundredCompleteRatio"), ""), out tmp);
            param.HundredCompleteRatio = tmp;

            // ComponentStockQtyType is read from the far-leg section, where its saver writes it.
            // It stays empty when absent.
            param.ComponentStockQtyType = GetParam(GetConfKey("5", "4", "ComponentStockQtyType"), "");
        }
        public static void LoadGaltalioBasketOtherDefaultParam(BasketFuturesIndexArbOtherParamViewModel param)
        {
            // Loads the shared other set and HedgeFlag under
            // "Strategy.Galtalio.BasketFutureIndex.Other.".
            LoadDefaultOtherParam(param, "5");

            param.HedgeFlag = GetParam(GetConfKey("5", "2", "HedgeFlag"), "");
        }

        //保存参数的缺省值
        private static void SaveDefaultParam(FutureStockArbParam param, string topFlag, string secondFlag, List<SystemParamValueField> list)
        {
            // A null object or a null list adds nothing. Otherwise the keys appended here are the
            // same ones LoadDefaultParam reads.
            if (param == null || list == null)
            {
                return;
            }

            // Every entry in this class is added with the same two trailing arguments, "" and
            // "WCATS". Account and AcctType are stored under separate keys and read back together
            // through SetAccount.
            WHelper.AddToSaveSystemParamValueField(list, GetConfKey(topFlag, secondFlag, "Account"), param.Account, "", "WCATS");
            WHelper.AddToSaveSystemParamValueField(list, GetConfKey(topFlag, secondFlag, "AcctType"), param.AcctType, "", "WCATS");

            WHelper.AddToSaveSystemParamValueField(list, GetConfKey(topFlag, secondFlag, "PriceType"), param.PriceType, "", "WCATS");
            // Integers are written with ToString(), which int.Parse in LoadDefaultParam accepts
            // back.
            WHelper.AddToSaveSystemParamValueField(list, GetConfKey(topFlag, secondFlag, "PriceOffsetTicks"), param.PriceOffsetTicks.ToString(), "", "WCATS");

            WHelper.AddToSaveSystemParamValueField(list, GetConfKey(topFlag, secondFlag, "PriceTypeBD"), param.PriceTypeBD, "", "WCATS");
            WHelper.AddToSaveSystemParamValueField(list, GetConfKey(topFlag, secondFlag, "ReplacePriceOffsetTicks"), param.ReplacePriceOffsetTicks.ToString(), "", "WCATS");

            WHelper.AddToSaveSystemParamValueField(list, GetConfKey(topFlag, secondFlag, "AutoCancelSec"), param.AutoCancelSec.ToString(), "", "WCATS");

            WHelper.AddToSaveSystemParamValueField(list, GetConfKey(topFlag, secondFlag, "NumReplace"), param.NumReplace.ToString(), "", "WCATS");
        }

        //保存交易其他参数的缺省值
        private static void SaveDefaultOtherParam(FutureStockArbOpenOtherParam otherParam, string topFlag, List<SystemParamValueField> list)
        {
            // A null object or list adds nothing. The keys match LoadDefaultOtherParam, all in
            // section "2" of topFlag.
            if (otherParam == null || list == null)
            {
                return;
            }

            // Doubles are written in the current culture, matching the parse used on load.
            WHelper.AddToSaveSystemParamValueField(list, GetConfKey(topFlag, "2", "TriggerBasis"), otherParam.TriggerBasis.ToString(), "", "WCATS");
            WHelper.AddToSaveSystemParamValueField(list, GetConfKey(topFlag, "2", "OrderInterval"), otherParam.OrderInterval.ToString(), "", "WCATS");

            WHelper.AddToSaveSystemParamValueField(list, GetConfKey(topFlag, "2", "SingleOrderCount"), otherParam.SingleOrderCount.ToString(), "", "WCATS");

            WHelper.AddToSaveSystemParamValueField(list, GetConfKey(topFlag, "2", "TLTimes"), otherParam.TLTimes.ToString(), "", "WCATS");
            WHelper.AddToSaveSystemParamValueField(list, GetConfKey(topFlag, "2", "OrderSequence"), otherParam.OrderSequence, "", "WCATS");
            // Only the time of day is written. For example, 14:57:00 becomes "145700" and the date
            // is dropped.
            WHelper.AddToSaveSystemParamValueField(list, GetConfKey(topFlag, "2", "EndTime"), otherParam.EndTime.ToString("HHmmss"), "", "WCATS");
            WHelper.AddToSaveSystemParamValueField(list, GetConfKey(topFlag, "2", "MaxPlacingQty"), otherParam.MaxPlacingQty.ToString(), "", "WCATS");

            WHelper.AddToSaveSystemParamValueField(list, GetConfKey(topFlag, "2", "MaxUnBlanceAmt"), otherParam.MaxUnBlanceAmt.ToString(), "", "WCATS");
            // Booleans are written as "1" or "0", the only encoding the loader turns into true.
            WHelper.AddToSaveSystemParamValueField(list, GetConfKey(topFlag, "2", "IsDownStopStockNotBuy"), otherParam.IsDownStopStockNotBuy ? "1" : "0", "", "WCATS");
            WHelper.AddToSaveSystemParamValueField(list, GetConfKey(topFlag, "2", "IsUpStopStockNotSell"), otherParam.IsUpStopStockNotSell ? "1" : "0", "", "WCATS");

        }


        //保存现金流开仓策略的期货参数
        public static void SaveBasketFutureDefaultParam(FutureStockArbFutureParam param)
        {
            // Each public saver builds a fresh list, adds the base and extra entries, and then
            // makes one SaveSystemParamValueField call, so all of a panel's entries are handed
            // over together.
            List<SystemParamValueField> list = new List<SystemParamValueField>();

            SaveDefaultParam(param, "0", "0", list);

            // HedgeFlag is added after the base fields under the same ("0","0") section that
            // LoadBasketFutureDefaultParam reads.
            WHelper.AddToSaveSystemParamValueField(list, GetConfKey("0", "0", "HedgeFlag"), param.HedgeFlag, "", "WCATS");

            WHelper.SaveSystemParamValueField(list);
        }

        //保存ETF开仓策略的期货参数
        public static void SaveETFFutureDefaultParam(FutureStockArbFutureParam param)
        {
            // Same sequence as the basket futures saver, with top flag "1".
            List<SystemParamValueField> list = new List<SystemParamValueField>();

            SaveDefaultParam(param, "1", "0", list);

            WHelper.AddToSaveSystemParamValueField(list, GetConfKey("1", "0", "HedgeFlag"), param.HedgeFlag, "", "WCATS");

            WHelper.SaveSystemParamValueField(list);
        }

        //保存现金流开仓策略的股票参数
        private static void SaveBasketStockExtendParam(FutureStockArbBasketParam param, string topFlag, List<SystemParamValueField> list)
        {
            // Null object or list adds nothing. The keys match LoadBasketStockExtendParam.
            if (param == null || list == null)
            {
                return;
            }

            WHelper.AddToSaveSystemParamValueField(list, GetConfKey(topFlag, "1", "BasketName"), param.BasketName, "", "WCATS");
            WHelper.AddToSaveSystemParamValueField(list, GetConfKey(topFlag, "1", "CompleteRatio"), param.CompleteRatio.ToString(), "", "WCATS");
            WHelper.AddToSaveSystemParamValueField(list, GetConfKey(topFlag, "1", "ComponentStockReplaceType"), param.ComponentStockReplaceType, "", "WCATS");
            WHelper.AddToSaveSystemParamValueField(list, GetConfKey(topFlag, "1", "ComponentStockQtyType"), param.ComponentStockQtyType, "", "WCATS");
            // PerBasket2FutureQty is written as integer text, which the ToInt read turns back into
            // a number.
            WHelper.AddToSaveSystemParamValueField(list, GetConfKey(topFlag, "1", "PerBasket2FutureQty"), param.PerBasket2FutureQty.ToString(), "", "WCATS");
            WHelper.AddToSaveSystemParamValueField(list, GetConfKey(topFlag, "1", "StockReplaceSymbolFull"), param.StockReplaceSymbolFull, "", "WCATS");
        }
        public static void SaveBasketStockDefaultParam(FutureStockArbBasketParam param)
        {
            // Adds the base fields and the basket fields to one list before a single save,
            // mirroring LoadBasketStockDefaultParam.
            List<SystemParamValueField> list = new List<SystemParamValueField>();

            SaveDefaultParam(param, "0", "1", list);

            SaveBasketStockExtendParam(param, "0", list);

            WHelper.SaveSystemParamValueField(list);
        }

        //保存ETF开仓策略的股票参数
        private static void SaveETFStockExtendParam(FutureStockArbETFParam param, string topFlag, List<SystemParamValueField> list)
        {
            // Confidence and CompleteRatio follow the same keys and formats that
            // LoadETFStockExtendParam reads, with the flag written as "1" or "0".
            WHelper.AddToSaveSystemParamValueField(list, GetConfKey(topFlag, "1", "EnableConfidence"), param.EnableConfidence ? "1" : "0", "", "WCATS");
            WHelper.AddToSaveSystemParamValueField(list, GetConfKey(topFlag, "1", "Confidence"), param.Confidence.ToString(), "", "WCATS");
            WHelper.AddToSaveSystemParamValueField(list, GetConfKey(topFlag, "1", "CompleteRatio"), param.CompleteRatio.ToString(), "", "WCATS");
        }
        public static void SaveETFStockDefaultParam(FutureStockArbETFParam param)
        {
            // Base and ETF stock entries under "Strategy.IFArbitrage.ArbOpenETF.Stock." go out in
            // one save.
            List<SystemParamValueField> list = new List<SystemParamValueField>();

            SaveDefaultParam(param, "1", "1", list);

            SaveETFStockExtendParam(param, "1", list);

            WHelper.SaveSystemParamValueField(list);
        }

        //保存现金流开仓策略的其他参数
        public static void SaveBasketOtherDefaultParam(FutureStockArbOpenBasketOtherParam param)
        {
            // Shared other entries plus BasisCalculateWay, all in section "2" of top flag "0".
            List<SystemParamValueField> list = new List<SystemParamValueField>();

            SaveDefaultOtherParam(param, "0", list);

            WHelper.AddToSaveSystemParamValueField(list, GetConfKey("0", "2", "BasisCalculateWay"), param.BasisCalculateWay, "", "WCATS");

            WHelper.SaveSystemParamValueField(list);
        }

        //保存ETF开仓策略的其他参数
        public static void SaveETFOtherDefaultParam(FutureStockArbOpenOtherParam param)
        {
            // Writes only the shared other set, because the ETF open panel has nothing beyond it.
            List<SystemParamValueField> list = new List<SystemParamValueField>();

            SaveDefaultOtherParam(param, "1", list);

            WHelper.SaveSystemParamValueField(list);
        }

        #region 平仓
        //保存现金流平仓策略的期货参数
        public static void SaveCloseBasketFutureDefaultParam(FutureStockArbFutureParam param)
        {
            // Same as the open basket futures saver, but under
            // "Strategy.IFArbitrage.ArbClose.Future.".
            List<SystemParamValueField> list = new List<SystemParamValueField>();

            SaveDefaultParam(param, "6", "0", list);

            WHelper.AddToSaveSystemParamValueField(list, GetConfKey("6", "0", "HedgeFlag"), param.HedgeFlag, "", "WCATS");

            WHelper.SaveSystemParamValueField(list);
        }

        //保存ETF平仓策略的期货参数
        public static void SaveCloseETFFutureDefaultParam(FutureStockArbFutureParam param)
        {
            // Saves under "Strategy.IFArbitrage.ArbCloseETF.Future.".
            List<SystemParamValueField> list = new List<SystemParamValueField>();

            SaveDefaultParam(param, "7", "0", list);

            WHelper.AddToSaveSystemParamValueField(list, GetConfKey("7", "0", "HedgeFlag"), param.HedgeFlag, "", "WCATS");

            WHelper.SaveSystemParamValueField(list);
        }

        //保存现金流平仓策略的股票参数
        public static void SaveCloseBasketStockDefaultParam(FutureStockArbBasketParam param)
        {
            // Reuses the basket stock entries with top flag "6", matching
            // LoadCloseBasketStockDefaultParam.
            List<SystemParamValueField> list = new List<SystemParamValueField>();

            SaveDefaultParam(param, "6", "1", list);

            SaveBasketStockExtendParam(param, "6", list);

            WHelper.SaveSystemParamValueField(list);
        }

        //保存ETF平仓策略的股票参数
        public static void SaveCloseETFStockDefaultParam(FutureStockArbETFParam param)
        {
            // Reuses the ETF stock entries with top flag "7".
            List<SystemParamValueField> list = new List<SystemParamValueField>();

            SaveDefaultParam(param, "7", "1", list);

            SaveETFStockExtendParam(param, "7", list);

            WHelper.SaveSystemParamValueField(list);
        }

        //保存现金流平仓策略的其他参数
        public static void SaveCloseBasketOtherDefaultParam(FutureStockArbOpenBasketOtherParam param)
        {
            // Shared other set plus BasisCalculateWay under
            // "Strategy.IFArbitrage.ArbClose.Other.".
            List<SystemParamValueField> list = new List<SystemParamValueField>();

            SaveDefaultOtherParam(param, "6", list);

            WHelper.AddToSaveSystemParamValueField(list, GetConfKey("6", "2", "BasisCalculateWay"), param.BasisCalculateWay, "", "WCATS");

            WHelper.SaveSystemParamValueField(list);
        }

        //保存ETF平仓策略的其他参数
        public static void SaveCloseETFOtherDefaultParam(FutureStockArbOpenOtherParam param)
        {
            // Saves only the shared other set, under top flag "7".
            List<SystemParamValueField> list = new List<SystemParamValueField>();

            SaveDefaultOtherParam(param, "7", list);

            WHelper.SaveSystemParamValueField(list);
        }
        #endregion

        //强平参数
        public static void SaveForceCloseFutureDefaultParam(FutureStockArbFutureParam param)
        {
            // Saves the base fields and HedgeFlag under
            // "Strategy.IFArbitrage.ArbForceClose.Future.".
            List<SystemParamValueField> list = new List<SystemParamValueField>();

            SaveDefaultParam(param, "8", "0", list);

            WHelper.AddToSaveSystemParamValueField(list, GetConfKey("8", "0", "HedgeFlag"), param.HedgeFlag, "", "WCATS");

            WHelper.SaveSystemParamValueField(list);
        }
        public static void SaveForceClosePairDefaultParam(FutureStockArbParam param)
        {
            // Saves only the base fields for the pair leg in section "1", matching
            // LoadForceClosePairDefaultParam.
            List<SystemParamValueField> list = new List<SystemParamValueField>();

            SaveDefaultParam(param, "8", "1", list);

            WHelper.SaveSystemParamValueField(list);
        }
        public static void SaveForceCloseOtherDefaultParam(FutureStockArbOpenOtherParam param)
        {
            // Saves only OrderInterval, the one other field the force-close loader reads back.
            List<SystemParamValueField> list = new List<SystemParamValueField>();

            WHelper.AddToSaveSystemParamValueField(list, GetConfKey("8", "2", "OrderInterval"), param.OrderInterval.ToString(), "", "WCATS");

            WHelper.SaveSystemParamValueField(list);
        }

        //展期参数
        public static void SaveZQNearFutureDefaultParam(FutureStockArbFutureParam param)
        {
            // Saves only the base fields, under "Strategy.IFArbitrage.ZQ.NearFuture.".
            List<SystemParamValueField> list = new List<SystemParamValueField>();

            SaveDefaultParam(param, "9", "3", list);

            WHelper.SaveSystemParamValueField(list);
        }
        public static void SaveZQFarFutureDefaultParam(FutureStockArbFutureParam param)
        {
            // Saves only the base fields, under "Strategy.IFArbitrage.ZQ.FarFuture.".
            List<SystemParamValueField> list = new List<SystemParamValueField>();

            SaveDefaultParam(param, "9", "4", list);

            WHelper.SaveSystemParamValueField(list);
        }
        public static void SaveZQOtherDefaultParam(FutureStockArbZQOtherParam param)
        {
            // Saves exactly the four keys LoadZQOtherDefaultParam reads, without calling
            // SaveDefaultOtherParam.
            List<SystemParamValueField> list = new List<SystemParamValueField>();

            WHelper.AddToSaveSystemParamValueField(list, GetConfKey("9", "2", "HedgeFlag"), param.HedgeFlag, "", "WCATS");
            WHelper.AddToSaveSystemParamValueField(list, GetConfKey("9", "2", "TriggerBasis"), param.TriggerBasis.ToString(), "", "WCATS");
            WHelper.AddToSaveSystemParamValueField(list, GetConfKey("9", "2", "OrderInterval"), param.OrderInterval.ToString(), "", "WCATS");
            WHelper.AddToSaveSystemParamValueField(list, GetConfKey("9", "2", "OrderSequence"), param.OrderSequence, "", "WCATS");

            WHelper.SaveSystemParamValueField(list);
        }

        //D-alpha相反策略的期货参数
        public static void SaveGaltalioRolloverNearFutureDefaultParam(FutureStockArbFutureParam param)
        {
            // Saves the base fields and HedgeFlag under "Strategy.Dlapha.Rollover.NearFuture.".
            List<SystemParamValueField> list = new List<SystemParamValueField>();

            SaveDefaultParam(param, "2", "3", list);

            WHelper.AddToSaveSystemParamValueField(list, GetConfKey("2", "3", "HedgeFlag"), param.HedgeFlag, "", "WCATS");

            WHelper.SaveSystemParamValueField(list);
        }
        public static void SaveGaltalioRolloverFarFutureDefaultParam(FutureStockArbFutureParam param)
        {
            // Saves the same fields under "Strategy.Dlapha.Rollover.FarFuture.".
            List<SystemParamValueField> list = new List<SystemParamValueField>();

            SaveDefaultParam(param, "2", "4", list);

            WHelper.AddToSaveSystemParamValueField(list, GetConfKey("2", "4", "HedgeFlag"), param.HedgeFlag, "", "WCATS");

            WHelper.SaveSystemParamValueField(list);
        }
        public static void SaveGaltalioRolloverOtherDefaultParam(FutureStockArbZQOtherParam param)
        {
            // Unlike the ZQ other saver, this one writes the full shared other set and then
            // HedgeFlag, mirroring its loader.
            List<SystemParamValueField> list = new List<SystemParamValueField>();

            SaveDefaultOtherParam(param, "2", list);

            WHelper.AddToSaveSystemParamValueField(list, GetConfKey("2", "2", "HedgeFlag"), param.HedgeFlag, "", "WCATS");
            WHelper.SaveSystemParamValueField(list);
        }

        //保存D-alpha跨期套转策略
        public static void SaveGaltalioCalendarSpreadNearFutureDefaultParam(CalendarSpreadArbEmptyParamViewModel param)
        {
            // Adds the base fields and then the near-leg extras under
            // "Strategy.Galtalio.CalendarSpread.NearFuture.".
            List<SystemParamValueField> list = new List<SystemParamValueField>();

            SaveDefaultParam(param,"3","3", list);

            WHelper.AddToSaveSystemParamValueField(list, GetConfKey("3", "3", "HedgeFlag"), param.HedgeFlag, "", "WCATS");
            WHelper.AddToSaveSystemParamValueField(list, GetConfKey("3", "3", "ShortContractVol"), param.ShortContractVol.ToString(), "", "WCATS");
            WHelper.AddToSaveSystemParamValueField(list, GetConfKey("3", "3", "ShortContractOrderNum"), param.ShortContractOrderNum.ToString(), "", "WCATS");
            // Lowercasing turns "True" into "true", the only text the loader treats as true.
            WHelper.AddToSaveSystemParamValueField(list, GetConfKey("3", "3", "CloseToday"), param.CloseToday.ToString().ToLower(), "", "WCATS");

            WHelper.SaveSystemParamValueField(list);
        }
        public static void SaveGaltalioCalendarSpreadFarFutureDefaultParam(CalendarSpreadArbLongParamViewModel param)
        {
            // Mirrors the near-leg saver with the Long* fields under the FarFuture section.
            List<SystemParamValueField> list = new List<SystemParamValueField>();

            SaveDefaultParam(param, "3", "4",list);

            WHelper.AddToSaveSystemParamValueField(list, GetConfKey("3", "4", "HedgeFlag"), param.HedgeFlag, "", "WCATS");
            WHelper.AddToSaveSystemParamValueField(list, GetConfKey("3", "4", "LongContractVol"), param.LongContractVol.ToString(), "", "WCATS");
            WHelper.AddToSaveSystemParamValueField(list, GetConfKey("3", "4", "LongContractOrderNum"), param.LongContractOrderNum.ToString(), "", "WCATS");
            WHelper.AddToSaveSystemParamValueField(list, GetConfKey("3", "4", "CloseToday"), param.CloseToday.ToString().ToLower(), "", "WCATS");
            WHelper.SaveSystemParamValueField(list);
        }
        public static void SaveGaltalioCalendarSpreadOtherDefaultParam(CalendarSpreadArbitrageOtherParamViewModel param)
        {
            // Saves the shared other set, HedgeFlag and the first-leg flag in one list.
            List<SystemParamValueField> list = new List<SystemParamValueField>();

            SaveDefaultOtherParam(param, "3", list);

            WHelper.AddToSaveSystemParamValueField(list, GetConfKey("3", "2", "HedgeFlag"), param.HedgeFlag, "", "WCATS");
            // Written as "true" or "false" in lowercase. The loader maps only the exact "false" to
            // false.
            WHelper.AddToSaveSystemParamValueField(list, GetConfKey("3", "2", "ContinueIfFirstLegOrderFailed"), param.ContinueIfFirstLegOrderFailed.ToString().ToLower(), "", "WCATS");

            WHelper.SaveSystemParamValueField(list);
        }

        //D-alpha指数ETF策略
        public static void SaveGaltalioETFIndexNearFutureDefaultParam(ETFIndexFuturesFutureParamViewModel param)
        {
            // Saves the base fields and HedgeFlag under
            // "Strategy.Galtalio.ETFIndexFuture.NearFuture.".
            List<SystemParamValueField> list = new List<SystemParamValueField>();

            SaveDefaultParam(param, "4", "3", list);

            WHelper.AddToSaveSystemParamValueField(list, GetConfKey("4", "3", "HedgeFlag"), param.HedgeFlag, "", "WCATS");

            WHelper.SaveSystemParamValueField(list);
        }
        public static void SaveGaltalioETFIndexFarFutureDefaultParam(ETFIndexFuturesArbSpotParamViewModel param)
        {
            // Saves the base fields and HundredCompleteRatio for the far leg. There is no
            // HedgeFlag, matching its loader.
            List<SystemParamValueField> list = new List<SystemParamValueField>();

            SaveDefaultParam(param, "4", "4", list);

            // Integer text that the loader's TryParse reads back exactly.
            WHelper.AddToSaveSystemParamValueField(list, GetConfKey("4", "4", "HundredCompleteRatio"), param.HundredCompleteRatio.ToString(), "", "WCATS");
            WHelper.SaveSystemParamValueField(list);
        }
        public static void SaveGaltalioETFIndexOtherDefaultParam(ETFIndexFuturesArbOtherParamViewModel param)
        {
            // Saves the shared other set and HedgeFlag under
            // "Strategy.Galtalio.ETFIndexFuture.Other.".
            List<SystemParamValueField> list = new List<SystemParamValueField>();

            SaveDefaultOtherParam(param, "4", list);

            WHelper.AddToSaveSystemParamValueField(list, GetConfKey("4", "2", "HedgeFlag"), param.HedgeFlag, "", "WCATS");

            WHelper.SaveSystemParamValueField(list);
        }

        //D-alpha篮子指数策略
        public static void SaveGaltalioBasketNearFutureDefaultParam(BasketFuturesIndexArbFutureParamViewModel param)
        {
            // Saves the base fields and HedgeFlag under
            // "Strategy.Galtalio.BasketFutureIndex.NearFuture.".
            List<SystemParamValueField> list = new List<SystemParamValueField>();

            SaveDefaultParam(param, "5", "3", list);

            WHelper.AddToSaveSystemParamValueField(list, GetConfKey("5", "3", "HedgeFlag"), param.HedgeFlag, "", "WCATS");

            WHelper.SaveSystemParamValueField(list);
        }
        public static void SaveGaltalioBasketFarFutureDefaultParam(BasketFuturesIndexArbSpotParamViewModel param)
        {
            // Saves the base fields, HundredCompleteRatio and ComponentStockQtyType, all in the
            // far-leg section.
            List<SystemParamValueField> list = new List<SystemParamValueField>();

            SaveDefaultParam(param, "5", "4", list);

            WHelper.AddToSaveSystemParamValueField(list, GetConfKey("5", "4", "HundredCompleteRatio"), param.HundredCompleteRatio.ToString(), "", "WCATS");
            // This is stored under the far leg keys so that LoadGaltalioBasketFarFutureDefaultParam
            // reads it back.
            WHelper.AddToSaveSystemParamValueField(list, GetConfKey("5", "4", "ComponentStockQtyType"), param.ComponentStockQtyType.ToString(), "", "WCATS");
            WHelper.SaveSystemParamValueField(list);
        }
        public static void SaveGaltalioBasketOtherDefaultParam(BasketFuturesIndexArbOtherParamViewModel param)
        {
            // Saves the shared other set and HedgeFlag under
            // "Strategy.Galtalio.BasketFutureIndex.Other.".
            List<SystemParamValueField> list = new List<SystemParamValueField>();

            SaveDefaultOtherParam(param, "5", list);

            WHelper.AddToSaveSystemParamValueField(list, GetConfKey("5", "2", "HedgeFlag"), param.HedgeFlag, "", "WCATS");

            WHelper.SaveSystemParamValueField(list);
        }

        /// <summary>
        /// Copies the base fields from source into the existing target object and creates nothing.
        /// If either argument is null, nothing is copied. It also copies UseforType, Symbol and
        /// TradeSide, which no load or save method here reads or writes.
        /// </summary>
        public static void CopyParam(FutureStockArbParam source,FutureStockArbParam target)
        {
            if(source == null || target == null)
            {
                return;
            }

            // The account pair goes through SetAccount, just as on load, instead of being assigned
            // field by field.
            target.SetAccount(source.Account, source.AcctType);
            target.UseforType = source.UseforType;

            target.AutoCancelSec = source.AutoCancelSec ;
            target.NumReplace = source.NumReplace ;
            target.PriceOffsetTicks = source.PriceOffsetTicks ;
            target.PriceType = source.PriceType ;
            target.PriceTypeBD = source.PriceTypeBD;
            target.ReplacePriceOffsetTicks = source.ReplacePriceOffsetTicks ;
            target.Symbol = source.Symbol ;
            target.TradeSide = source.TradeSide ;
        }

        /// <summary>
        /// Copies the shared other fields and UseforType. Fields added by derived types are left to
        /// the derived copy methods.
        /// </summary>
        public static void CopyOtherParam(FutureStockArbOpenOtherParam source,FutureStockArbOpenOtherParam target)
        {
            if (source == null || target == null)
            {
                return;
            }

            target.EndTime = source.EndTime;
            target.OrderInterval = source.OrderInterval ;
            target.OrderSequence = source.OrderSequence;
            target.SingleOrderCount = source.SingleOrderCount ;
            target.TLTimes = source.TLTimes ;
            target.TriggerBasis = source.TriggerBasis ;
            target.UseforType = source.UseforType;
            target.MaxPlacingQty = source.MaxPlacingQty;
            target.MaxUnBlanceAmt = source.MaxUnBlanceAmt;
            target.IsDownStopStockNotBuy = source.IsDownStopStockNotBuy;
            target.IsUpStopStockNotSell = source.IsUpStopStockNotSell;
        }

        /// <summary>
        /// Runs the base copy and then adds HedgeFlag. Calling CopyParam alone on a futures object
        /// would leave the target's HedgeFlag unchanged.
        /// </summary>
        public static void CopyFutureParam(FutureStockArbFutureParam source, FutureStockArbFutureParam target)
        {
            if (source == null || target == null)
            {
                return;
            }

            CopyParam(source,target);

            target.HedgeFlag = source.HedgeFlag;
        }

        /// <summary>
        /// Runs the base copy and then the basket fields, including ComponentStockQtyType, so
        /// target ends up with the same set that the basket Load and Save handle.
        /// </summary>
        public static void CopyBasketParam(FutureStockArbBasketParam source, FutureStockArbBasketParam target)
        {
            if (source == null || target == null)
            {
                return;
            }

            CopyParam(source, target);

            target.BasketName = source.BasketName;
            target.CompleteRatio = source.CompleteRatio;
            target.ComponentStockReplaceType = source.ComponentStockReplaceType;
            target.PerBasket2FutureQty = source.PerBasket2FutureQty;
            target.StockReplaceSymbolFull = source.StockReplaceSymbolFull;
            target.ComponentStockQtyType = source.ComponentStockQtyType;
        }

        /// <summary>
        /// Runs the base copy and then the three ETF stock fields.
        /// </summary>
        public static void CopyETFParam(FutureStockArbETFParam source, FutureStockArbETFParam target)
        {
            if (source == null || target == null)
            {
                return;
            }

            CopyParam(source, target);

            target.EnableConfidence = source.EnableConfidence;
            target.Confidence = source.Confidence;
            target.CompleteRatio = source.CompleteRatio;
        }

        /// <summary>
        /// Runs the shared other copy and then BasisCalculateWay.
        /// </summary>
        public static void CopyBasketOtherParam(FutureStockArbOpenBasketOtherParam source, FutureStockArbOpenBasketOtherParam target)
        {
            if (source == null || target == null)
            {
                return;
            }

            CopyOtherParam(source, target);

            target.BasisCalculateWay = source.BasisCalculateWay;
        }

        /// <summary>
        /// Copies the full shared other set and HedgeFlag, so EndTime and the other shared fields
        /// are copied even though the ZQ loader and saver handle only four keys.
        /// </summary>
        public static void CopyZQOtherParam(FutureStockArbZQOtherParam source, FutureStockArbZQOtherParam target)
        {
            if (source == null || target == null)
            {
                return;
            }

            CopyOtherParam(source, target);

            target.HedgeFlag = source.HedgeFlag;
        }
    }
}
