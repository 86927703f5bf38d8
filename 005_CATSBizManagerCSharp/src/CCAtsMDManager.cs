/*
 * Wraps the CATSAPI market-data and trade queries into callbacks, caches and events for one
 * CATSBizManager. Each request method uses the handle from bizManager.GetHandle() in the same
 * order: Prepare, SetCatsAcct, parameters, GetNextSequence, then Execute with an anonymous
 * callback. That callback reads GetLastError, walks the result rows with GetNext, fills a CRetVal
 * and passes it to pAnsCB inside a try/catch. Subscription methods keep one holder per symbol in a
 * locked dictionary and attach the caller's publish delegate to a private event; each incoming
 * push first updates a locked cache and then raises that event. Streaming market records are
 * merged with the previous record of the same symbol, so fields the push leaves empty keep their
 * last value. Historical candles can be fetched in chunks and saved into SQLite files under
 * HisMDDirRoot, and ReSubAllTopic replays the recorded subscriptions, waiting for each batch
 * cancel to be acknowledged before subscribing again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CATSAPI_CSharp;
using System.Collections;
using System.Timers;
using System.Threading;
using System.IO;
using System.Reflection;
using System.Data.SQLite;
using System.Data;
using System.Collections.Concurrent;
using System.Globalization;
using System.Threading.Tasks;
using System.Runtime.InteropServices;


namespace CATSBizManager_CSharp
{
    /// <summary>
    /// Market-data side of the business layer. The manager passed to the constructor goes to the
    /// base class, and the bizManager member used throughout supplies the API handle, the request
    /// sequence numbers and the account manager that is told about every market update.
    /// </summary>
    public class CCatsMDManager : CATSBizBase
    {
        /// <summary>
        /// Only the increase-rate holder is created eagerly. The market-data, L2, order-queue and
        /// match-detail holders are created per symbol the first time that symbol is subscribed or
        /// unsubscribed.
        /// </summary>
        public CCatsMDManager(CATSBizManager bizManager) : base(bizManager)
        {
            _IncreaseRateListHolder = new CCATSBizIncreaseRateListHolder(bizManager);
        }

        /// <summary>
        /// Shared by SubIncreaseRateList, SubIncreaseRateListByCnt, UnSubIncreaseRateList and
        /// ReSubAllTopic. All of them go through this one instance, so there is a single
        /// increase-rate subscription per manager whatever the threshold passed in.
        /// </summary>
        private CCATSBizIncreaseRateListHolder _IncreaseRateListHolder;

        /// <summary>
        /// DoQueryCandles and DoBatchQueryCandles send the numeric value as text, so Min1 goes out
        /// as "1" and Day as "2". QueryCandles, GetSqliteFile, GetTableName and SaveCandles handle
        /// only these two values and reject or ignore any other.
        /// </summary>
        public enum PeriodType : int
        {
            Min1 = 1,
            Day = 2,
            // The same two periods under the names the terminal uses.
            PERIOD_1MIN = Min1,
            PERIOD_M1 = Min1,
            PeriodType_Min1 = Min1,
            ePeriodMin1 = Min1,
            ePeriod_1Minute = Min1,
            A_DAY = Day,
            PERIOD_D1 = Day,
            PeriodType_Day = Day,
            day = Day,
            ePeriodDay = Day,
        }

        #region Market

        /// <summary>
        /// Format used for every date sent to the API and for the f_date column, giving a
        /// four-digit year, two-digit month and two-digit day. Parsed as an int, it splits back
        /// with /10000 for the year, %10000/100 for the month and %100 for the day.
        /// </summary>
        public const string yyyyMMdd = "yyyyMMdd";
        /// <summary>
        /// Guards _MarketDataMap and the holder calls made while the map is in use. SubMarketData,
        /// UnSubMarketData, SubBatchMarketData, UnSubBatchMarketData and ReSubAllTopic all take it.
        /// </summary>
        private Object _MarketDataHolderMutex = new Object();
        /// <summary>
        /// One holder per symbol, keyed by the symbol string exactly as the caller passed it. Code
        /// in this class only adds entries and never removes one, so ReSubAllTopic re-subscribes
        /// every symbol that was ever subscribed or unsubscribed through SubMarketData or
        /// UnSubMarketData.
        /// </summary>
        private Dictionary<string, CCATSBizMarketDataHolder> _MarketDataMap
            = new Dictionary<string, CCATSBizMarketDataHolder>();
        /// <summary>
        /// A single multicast event for all symbols. Every handler attached through SubMarketData
        /// or SubBatchMarketData receives the update of every symbol that reaches MarketDataNotify,
        /// not only the symbols it asked for, so handlers must filter on m_strSymbol themselves.
        /// </summary>
        private event T_CatsPubNotify<CATSBizMarketData> _MarketDataEvent;

        /// <summary>
        /// Gets or creates the symbol's holder, asks it to subscribe, and on a 0 return attaches
        /// pubNotify to _MarketDataEvent unless an equal delegate is already attached. The whole
        /// method runs under _MarketDataHolderMutex, so two callers cannot create two holders for
        /// the same symbol. The holder's return code is handed straight back; the asynchronous
        /// result arrives through pAnsCB.
        /// </summary>
        public int SubMarketData(string sSymbol,
            T_CatsPubNotify<CATSBizMarketData> pubNotify,
            T_CatsBizNotify<int> pAnsCB, long pAnsArg)
        {
            lock (_MarketDataHolderMutex)
            {
                CCATSBizMarketDataHolder pMarketDataHolder;
                // Missing symbol: a holder is created, stamped with the symbol and stored before
                // it is used. A second call for the same symbol reuses that holder.
                if (!_MarketDataMap.TryGetValue(sSymbol, out pMarketDataHolder))
                {
                    CCATSBizMarketDataHolder pMarketDataHolderNew = new CCATSBizMarketDataHolder(bizManager);
                    pMarketDataHolderNew.m_sSymbol = sSymbol;
                    _MarketDataMap[sSymbol] = pMarketDataHolderNew;
                    pMarketDataHolder = pMarketDataHolderNew;
                }

                // Only a 0 return leads to registering the publish callback. On any other code the
                // callback is not attached, and the code is returned unchanged.
                int nRetCode = pMarketDataHolder.SubMarketData(pAnsCB, pAnsArg);
                if (nRetCode == 0)
                {
                    bool bExisted = false; // already added before?
                    if (_MarketDataEvent != null)
                    {
                        // Delegate.Equals is true only when two delegates wrap the same method on
                        // the same target. A named method or a cached delegate is therefore
                        // attached once however many symbols it subscribes, while a lambda that
                        // captures local variables is a new object on each call and is attached
                        // again.
                        Delegate[] ds = _MarketDataEvent.GetInvocationList();
                        for (int i = 0; i < ds.Length; i++)
                        {
                            if (ds[i].Equals(pubNotify))
                            {
                                bExisted = true;
                                break;
                            }
                        }
                    }
                    if (!bExisted)
                    {
                        _MarketDataEvent += pubNotify;
                    }
                }

                return nRetCode;
            }
        }

        /// <summary>
        /// Gets or creates the symbol's holder, exactly as SubMarketData does, and forwards the
        /// unsubscribe to it. The publish callback stays attached to _MarketDataEvent, so it keeps
        /// receiving updates for any other subscribed symbol.
        /// </summary>
        public int UnSubMarketData(string sSymbol, T_CatsBizNotify<int> pAnsCB, long pAnsArg)
        {
            lock (_MarketDataHolderMutex)
            {
                CCATSBizMarketDataHolder pMarketDataHolder;
                if (!_MarketDataMap.TryGetValue(sSymbol, out pMarketDataHolder))
                {
                    CCATSBizMarketDataHolder pMarketDataHolderNew = new CCATSBizMarketDataHolder(bizManager);
                    pMarketDataHolderNew.m_sSymbol = sSymbol;
                    _MarketDataMap[sSymbol] = pMarketDataHolderNew;
                    pMarketDataHolder = pMarketDataHolderNew;
                }

                return pMarketDataHolder.UnSubMarketData(pAnsCB, pAnsArg);

            }
        }

        /// <summary>
        /// Raises _MarketDataEvent synchronously on the thread that delivered the data. Handlers
        /// run in invocation-list order; an exception in one handler ends the multicast call, so
        /// later handlers miss that update, and the exception is logged rather than passed back
        /// into the API callback.
        /// </summary>
        public void MarketDataNotify(CATSBizMarketData data)
        {
            if (_MarketDataEvent != null)
            {
                try
                {
                    _MarketDataEvent(data);
                }
                catch (Exception e)
                {
                    CATSBizManager.CATSBiz_logerror("{0}",e.ToString());
                }
            }
        }

        /// <summary>
        /// Turns a scaled integer into a double by dividing by the multiplier. With intValue 123456
        /// and multiplier 10000 the result is 12.3456. A zero multiplier returns 0 instead of
        /// Infinity or NaN.
        /// </summary>
        private double MarketIntToDouble(int intValue, Int64 multiplier)
        {
            if (multiplier == 0)
            {
                return 0;
            }

            // The 1.0 factor makes the division floating point. Without it, 123456 / 10000 would
            // be integer division and give 12.
            double dblPriceValue = 1.0 * intValue / multiplier;

            return dblPriceValue;
        }


        /// <summary>
        /// Same conversion as MarketIntToDouble for 64-bit raw fields, which most prices in
        /// STRealMarketData and the bar structs use. Zero multiplier gives 0 here too.
        /// </summary>
        private double MarketInt64ToDouble(Int64 int64Value, Int64 multiplier)
        {
            if (multiplier == 0)
            {
                return 0;
            }

            double dblPriceValue = 1.0 * int64Value / multiplier;

            return dblPriceValue;
        }

        /// <summary>
        /// Builds a new CATSBizMarketData from one raw record. When bFlag is true (the caller found
        /// a cached record for this symbol), a negative number, a negative date or an empty string
        /// in the raw record means "not sent" and the cached value is copied instead. When bFlag is
        /// false the raw value is converted as is, even if negative, and marketCache is never read,
        /// since every cache access sits behind bFlag &amp;&amp;. This is why the ranking and list
        /// queries can pass null with false. Time, stop mark and yield to maturity are always taken
        /// from the raw record.
        /// </summary>
        private CATSBizMarketData ParseSTRealMarketData(STRealMarketData pRealMarketData
            , CATSBizMarketData marketCache, bool bFlag)
        {
            CATSBizMarketData marketData = new CATSBizMarketData();

            //commonpart
            marketData.m_strSymbol = pRealMarketData.symbol;
            // A negative date in a merged update keeps the cached date string. Otherwise the int
            // is turned into text, so a date int of the YYYYMMDD form becomes the same eight
            // digits as a string.
            if (bFlag && pRealMarketData.date < 0)
            {
                marketData.m_strDate = marketCache.m_strDate;
            }
            else
            {
                marketData.m_strDate = pRealMarketData.date.ToString();
            }
            // The time has no fallback: every record, including a partial one, replaces the time
            // with its own value as text.
            marketData.m_strTime = pRealMarketData.time.ToString();

            // Only the character '1' gives stop mark 1. Any other character, including '0' or a
            // zero char, gives 0, and there is no cache fallback.
            switch (pRealMarketData.stopMark)
            {
                case '1':
                    {
                        marketData.m_nStopMark = 1;
                        break;
                    }
                default:
                    {
                        marketData.m_nStopMark = 0;
                        break;
                    }
            }

            // Copied raw when present. With a cache and a negative value, the cached count is
            // kept.
            if (bFlag && pRealMarketData.cjbs < 0)
            {
                marketData.m_ncjbs = marketCache.m_ncjbs;
            }
            else
            {
                marketData.m_ncjbs = pRealMarketData.cjbs;
            }

            // For strings an empty value, rather than a negative one, means "not sent" when a
            // cached record exists.
            if (bFlag && pRealMarketData.futureCode.Length == 0)
            {
                marketData.m_strFutureCode = marketCache.m_strFutureCode;
            }
            else
            {
                marketData.m_strFutureCode = pRealMarketData.futureCode;
            }

            if (bFlag && pRealMarketData.stkName.Length == 0)
            {
                marketData.m_strstkName = marketCache.m_strstkName;
            }
            else
            {
                marketData.m_strstkName = pRealMarketData.stkName;
            }

            //marketpart
            Int64 iMultiple = CATSBizBase.GetRelativeMulti(pRealMarketData.multiplier);
            // Each numeric field follows the same pattern: a negative raw value with a cache keeps
            // the cached double; otherwise the raw value is divided by iMultiple. With iMultiple
            // 10000, a raw lastPrice of 105000 becomes 10.5.
            if (bFlag && pRealMarketData.lastPrice < 0)
            {
                marketData.m_dblLastPrice = marketCache.m_dblLastPrice;
            }
            else
            {
                marketData.m_dblLastPrice = MarketInt64ToDouble(pRealMarketData.lastPrice, iMultiple);
            }

            if (bFlag && pRealMarketData.openPrice < 0)
            {
                marketData.m_dblOpenPrice = marketCache.m_dblOpenPrice;
            }
            else
            {
                marketData.m_dblOpenPrice = MarketInt64ToDouble(pRealMarketData.openPrice, iMultiple);
            }

            if (bFlag && pRealMarketData.highPrice < 0)
            {
                marketData.m_dblHighPrice = marketCache.m_dblHighPrice;
            }
            else
            {
                marketData.m_dblHighPrice = MarketInt64ToDouble(pRealMarketData.highPrice, iMultiple);
            }

            if (bFlag && pRealMarketData.lowPrice < 0)
            {
                marketData.m_dblLowPrice = marketCache.m_dblLowPrice;
            }
            else
            {
                marketData.m_dblLowPrice = MarketInt64ToDouble(pRealMarketData.lowPrice, iMultiple);
            }

            // The previous close, settlement and limit prices use the same fallback and scaling as
            // the live prices.
            if (bFlag && pRealMarketData.prevClosePrice < 0)
            {
                marketData.m_dblPrevClosePrice = marketCache.m_dblPrevClosePrice;
            }
            else
            {
                marketData.m_dblPrevClosePrice = MarketInt64ToDouble(pRealMarketData.prevClosePrice, iMultiple);
            }

            if (bFlag && pRealMarketData.closePrice < 0)
            {
                marketData.m_dblClosePrice = marketCache.m_dblClosePrice;
            }
            else
            {
                marketData.m_dblClosePrice = MarketInt64ToDouble(pRealMarketData.closePrice, iMultiple);
            }

            if (bFlag && pRealMarketData.highLimited < 0)
            {
                marketData.m_dblHighLimited = marketCache.m_dblHighLimited;
            }
            else
            {
                marketData.m_dblHighLimited = MarketInt64ToDouble(pRealMarketData.highLimited, iMultiple);
            }

            if (bFlag && pRealMarketData.lowLimited < 0)
            {
                marketData.m_dblLowLimited = marketCache.m_dblLowLimited;
            }
            else
            {
                marketData.m_dblLowLimited = MarketInt64ToDouble(pRealMarketData.lowLimited, iMultiple);
            }
            if (bFlag && pRealMarketData.settlement < 0)
            {
                marketData.m_dblSettlement = marketCache.m_dblSettlement;
            }
            else
            {
                marketData.m_dblSettlement = MarketInt64ToDouble(pRealMarketData.settlement, iMultiple);
            }

            if (bFlag && pRealMarketData.prevSettlement < 0)
            {
                marketData.m_dblPrevSettlement = marketCache.m_dblPrevSettlement;
            }
            else
            {
                marketData.m_dblPrevSettlement = MarketInt64ToDouble(pRealMarketData.prevSettlement, iMultiple);
            }

            // The order book is filled level by level from the ten bid/ask pairs. Prices are
            // scaled by iMultiple, volumes are copied unscaled, and each price and each volume
            // falls back to the cache on its own, so a record that sends only some levels keeps
            // the others from the previous record.
            if (bFlag && pRealMarketData.bidPrice1 < 0)
            {
                marketData.m_dblBidPrice[CATSBizBase.INDEXORDERPRICE1] = marketCache.m_dblBidPrice[CATSBizBase.INDEXORDERPRICE1];
            }
            else
            {
                marketData.m_dblBidPrice[CATSBizBase.INDEXORDERPRICE1] = MarketInt64ToDouble(pRealMarketData.bidPrice1, iMultiple);
            }
            if (bFlag && pRealMarketData.bidVol1 < 0)
            {
                marketData.m_nBidVol[CATSBizBase.INDEXORDERPRICE1] = marketCache.m_nBidVol[CATSBizBase.INDEXORDERPRICE1];
            }
            else
            {
                marketData.m_nBidVol[CATSBizBase.INDEXORDERPRICE1] = pRealMarketData.bidVol1;
            }

            if (bFlag && pRealMarketData.askPrice1 < 0)
            {
                marketData.m_dblAskPrice[CATSBizBase.INDEXORDERPRICE1] = marketCache.m_dblAskPrice[CATSBizBase.INDEXORDERPRICE1];
            }
            else
            {
                marketData.m_dblAskPrice[CATSBizBase.INDEXORDERPRICE1] = MarketInt64ToDouble(pRealMarketData.askPrice1, iMultiple);
            }
            if (bFlag && pRealMarketData.askVol1 < 0)
            {
                marketData.m_nAskVol[CATSBizBase.INDEXORDERPRICE1] = marketCache.m_nAskVol[CATSBizBase.INDEXORDERPRICE1];
            }
            else
            {
                marketData.m_nAskVol[CATSBizBase.INDEXORDERPRICE1] = pRealMarketData.askVol1;
            }

            // Level 2 onwards repeat the level-1 rule with the next INDEXORDERPRICE index. The
            // array slots are addressed only through these constants.
            if (bFlag && pRealMarketData.bidPrice2 < 0)
            {
                marketData.m_dblBidPrice[CATSBizBase.INDEXORDERPRICE2] = marketCache.m_dblBidPrice[CATSBizBase.INDEXORDERPRICE2];
            }
            else
            {
                marketData.m_dblBidPrice[CATSBizBase.INDEXORDERPRICE2] = MarketInt64ToDouble(pRealMarketData.bidPrice2, iMultiple);
            }
            if (bFlag && pRealMarketData.bidVol2 < 0)
            {
                marketData.m_nBidVol[CATSBizBase.INDEXORDERPRICE2] = marketCache.m_nBidVol[CATSBizBase.INDEXORDERPRICE2];
            }
            else
            {
                marketData.m_nBidVol[CATSBizBase.INDEXORDERPRICE2] = pRealMarketData.bidVol2;
            }

            if (bFlag && pRealMarketData.askPrice2 < 0)
            {
                marketData.m_dblAskPrice[CATSBizBase.INDEXORDERPRICE2] = marketCache.m_dblAskPrice[CATSBizBase.INDEXORDERPRICE2];
            }
            else
            {
                marketData.m_dblAskPrice[CATSBizBase.INDEXORDERPRICE2] = MarketInt64ToDouble(pRealMarketData.askPrice2, iMultiple);
            }
            if (bFlag && pRealMarketData.askVol2 < 0)
            {
                marketData.m_nAskVol[CATSBizBase.INDEXORDERPRICE2] = marketCache.m_nAskVol[CATSBizBase.INDEXORDERPRICE2];
            }
            else
            {
                marketData.m_nAskVol[CATSBizBase.INDEXORDERPRICE2] = pRealMarketData.askVol2;
            }

            if (bFlag && pRealMarketData.bidPrice3 < 0)
            {
                marketData.m_dblBidPrice[CATSBizBase.INDEXORDERPRICE3] = marketCache.m_dblBidPrice[CATSBizBase.INDEXORDERPRICE3];
            }
            else
            {
                marketData.m_dblBidPrice[CATSBizBase.INDEXORDERPRICE3] = MarketInt64ToDouble(pRealMarketData.bidPrice3, iMultiple);
            }
            if (bFlag && pRealMarketData.bidVol3 < 0)
            {
                marketData.m_nBidVol[CATSBizBase.INDEXORDERPRICE3] = marketCache.m_nBidVol[CATSBizBase.INDEXORDERPRICE3];
            }
            else
            {
                marketData.m_nBidVol[CATSBizBase.INDEXORDERPRICE3] = pRealMarketData.bidVol3;
            }

            if (bFlag && pRealMarketData.askPrice3 < 0)
            {
                marketData.m_dblAskPrice[CATSBizBase.INDEXORDERPRICE3] = marketCache.m_dblAskPrice[CATSBizBase.INDEXORDERPRICE3];
            }
            else
            {
                marketData.m_dblAskPrice[CATSBizBase.INDEXORDERPRICE3] = MarketInt64ToDouble(pRealMarketData.askPrice3, iMultiple);
            }
            if (bFlag && pRealMarketData.askVol3 < 0)
            {
                marketData.m_nAskVol[CATSBizBase.INDEXORDERPRICE3] = marketCache.m_nAskVol[CATSBizBase.INDEXORDERPRICE3];
            }
            else
            {
                marketData.m_nAskVol[CATSBizBase.INDEXORDERPRICE3] = pRealMarketData.askVol3;
            }

            if (bFlag && pRealMarketData.bidPrice4 < 0)
            {
                marketData.m_dblBidPrice[CATSBizBase.INDEXORDERPRICE4] = marketCache.m_dblBidPrice[CATSBizBase.INDEXORDERPRICE4];
            }
            else
            {
                marketData.m_dblBidPrice[CATSBizBase.INDEXORDERPRICE4] = MarketInt64ToDouble(pRealMarketData.bidPrice4, iMultiple);
            }
            if (bFlag && pRealMarketData.bidVol4 < 0)
            {
                marketData.m_nBidVol[CATSBizBase.INDEXORDERPRICE4] = marketCache.m_nBidVol[CATSBizBase.INDEXORDERPRICE4];
            }
            else
            {
                marketData.m_nBidVol[CATSBizBase.INDEXORDERPRICE4] = pRealMarketData.bidVol4;
            }

            if (bFlag && pRealMarketData.askPrice4 < 0)
            {
                marketData.m_dblAskPrice[CATSBizBase.INDEXORDERPRICE4] = marketCache.m_dblAskPrice[CATSBizBase.INDEXORDERPRICE4];
            }
            else
            {
                marketData.m_dblAskPrice[CATSBizBase.INDEXORDERPRICE4] = MarketInt64ToDouble(pRealMarketData.askPrice4, iMultiple);
            }
            if (bFlag && pRealMarketData.askVol4 < 0)
            {
                marketData.m_nAskVol[CATSBizBase.INDEXORDERPRICE4] = marketCache.m_nAskVol[CATSBizBase.INDEXORDERPRICE4];
            }
            else
            {
                marketData.m_nAskVol[CATSBizBase.INDEXORDERPRICE4] = pRealMarketData.askVol4;
            }

            if (bFlag && pRealMarketData.bidPrice5 < 0)
            {
                marketData.m_dblBidPrice[CATSBizBase.INDEXORDERPRICE5] = marketCache.m_dblBidPrice[CATSBizBase.INDEXORDERPRICE5];
            }
            else
            {
                marketData.m_dblBidPrice[CATSBizBase.INDEXORDERPRICE5] = MarketInt64ToDouble(pRealMarketData.bidPrice5, iMultiple);
            }
            if (bFlag && pRealMarketData.bidVol5 < 0)
            {
                marketData.m_nBidVol[CATSBizBase.INDEXORDERPRICE5] = marketCache.m_nBidVol[CATSBizBase.INDEXORDERPRICE5];
            }
            else
            {
                marketData.m_nBidVol[CATSBizBase.INDEXORDERPRICE5] = pRealMarketData.bidVol5;
            }

            if (bFlag && pRealMarketData.askPrice5 < 0)
            {
                marketData.m_dblAskPrice[CATSBizBase.INDEXORDERPRICE5] = marketCache.m_dblAskPrice[CATSBizBase.INDEXORDERPRICE5];
            }
            else
            {
                marketData.m_dblAskPrice[CATSBizBase.INDEXORDERPRICE5] = MarketInt64ToDouble(pRealMarketData.askPrice5, iMultiple);
            }
            if (bFlag && pRealMarketData.askVol5 < 0)
            {
                marketData.m_nAskVol[CATSBizBase.INDEXORDERPRICE5] = marketCache.m_nAskVol[CATSBizBase.INDEXORDERPRICE5];
            }
            else
            {
                marketData.m_nAskVol[CATSBizBase.INDEXORDERPRICE5] = pRealMarketData.askVol5;
            }

            if (bFlag && pRealMarketData.bidPrice6 < 0)
            {
                marketData.m_dblBidPrice[CATSBizBase.INDEXORDERPRICE6] = marketCache.m_dblBidPrice[CATSBizBase.INDEXORDERPRICE6];
            }
            else
            {
                marketData.m_dblBidPrice[CATSBizBase.INDEXORDERPRICE6] = MarketInt64ToDouble(pRealMarketData.bidPrice6, iMultiple);
            }
            if (bFlag && pRealMarketData.bidVol6 < 0)
            {
                marketData.m_nBidVol[CATSBizBase.INDEXORDERPRICE6] = marketCache.m_nBidVol[CATSBizBase.INDEXORDERPRICE6];
            }
            else
            {
                marketData.m_nBidVol[CATSBizBase.INDEXORDERPRICE6] = pRealMarketData.bidVol6;
            }

            if (bFlag && pRealMarketData.askPrice6 < 0)
            {
                marketData.m_dblAskPrice[CATSBizBase.INDEXORDERPRICE6] = marketCache.m_dblAskPrice[CATSBizBase.INDEXORDERPRICE6];
            }
            else
            {
                marketData.m_dblAskPrice[CATSBizBase.INDEXORDERPRICE6] = MarketInt64ToDouble(pRealMarketData.askPrice6, iMultiple);
            }
            if (bFlag && pRealMarketData.askVol6 < 0)
            {
                marketData.m_nAskVol[CATSBizBase.INDEXORDERPRICE6] = marketCache.m_nAskVol[CATSBizBase.INDEXORDERPRICE6];
            }
            else
            {
                marketData.m_nAskVol[CATSBizBase.INDEXORDERPRICE6] = pRealMarketData.askVol6;
            }

            if (bFlag && pRealMarketData.bidPrice7 < 0)
            {
                marketData.m_dblBidPrice[CATSBizBase.INDEXORDERPRICE7] = marketCache.m_dblBidPrice[CATSBizBase.INDEXORDERPRICE7];
            }
            else
            {
                marketData.m_dblBidPrice[CATSBizBase.INDEXORDERPRICE7] = MarketInt64ToDouble(pRealMarketData.bidPrice7, iMultiple);
            }
            if (bFlag && pRealMarketData.bidVol7 < 0)
            {
                marketData.m_nBidVol[CATSBizBase.INDEXORDERPRICE7] = marketCache.m_nBidVol[CATSBizBase.INDEXORDERPRICE7];
            }
            else
            {
                marketData.m_nBidVol[CATSBizBase.INDEXORDERPRICE7] = pRealMarketData.bidVol7;
            }

            if (bFlag && pRealMarketData.askPrice7 < 0)
            {
                marketData.m_dblAskPrice[CATSBizBase.INDEXORDERPRICE7] = marketCache.m_dblAskPrice[CATSBizBase.INDEXORDERPRICE7];
            }
            else
            {
                marketData.m_dblAskPrice[CATSBizBase.INDEXORDERPRICE7] = MarketInt64ToDouble(pRealMarketData.askPrice7, iMultiple);
            }
            if (bFlag && pRealMarketData.askVol7 < 0)
            {
                marketData.m_nAskVol[CATSBizBase.INDEXORDERPRICE7] = marketCache.m_nAskVol[CATSBizBase.INDEXORDERPRICE7];
            }
            else
            {
                marketData.m_nAskVol[CATSBizBase.INDEXORDERPRICE7] = pRealMarketData.askVol7;
            }

            if (bFlag && pRealMarketData.bidPrice8 < 0)
            {
                marketData.m_dblBidPrice[CATSBizBase.INDEXORDERPRICE8] = marketCache.m_dblBidPrice[CATSBizBase.INDEXORDERPRICE8];
            }
            else
            {
                marketData.m_dblBidPrice[CATSBizBase.INDEXORDERPRICE8] = MarketInt64ToDouble(pRealMarketData.bidPrice8, iMultiple);
            }
            if (bFlag && pRealMarketData.bidVol8 < 0)
            {
                marketData.m_nBidVol[CATSBizBase.INDEXORDERPRICE8] = marketCache.m_nBidVol[CATSBizBase.INDEXORDERPRICE8];
            }
            else
            {
                marketData.m_nBidVol[CATSBizBase.INDEXORDERPRICE8] = pRealMarketData.bidVol8;
            }

            if (bFlag && pRealMarketData.askPrice8 < 0)
            {
                marketData.m_dblAskPrice[CATSBizBase.INDEXORDERPRICE8] = marketCache.m_dblAskPrice[CATSBizBase.INDEXORDERPRICE8];
            }
            else
            {
                marketData.m_dblAskPrice[CATSBizBase.INDEXORDERPRICE8] = MarketInt64ToDouble(pRealMarketData.askPrice8, iMultiple);
            }
            if (bFlag && pRealMarketData.askVol8 < 0)
            {
                marketData.m_nAskVol[CATSBizBase.INDEXORDERPRICE8] = marketCache.m_nAskVol[CATSBizBase.INDEXORDERPRICE8];
            }
            else
            {
                marketData.m_nAskVol[CATSBizBase.INDEXORDERPRICE8] = pRealMarketData.askVol8;
            }

            if (bFlag && pRealMarketData.bidPrice9 < 0)
            {
                marketData.m_dblBidPrice[CATSBizBase.INDEXORDERPRICE9] = marketCache.m_dblBidPrice[CATSBizBase.INDEXORDERPRICE9];
            }
            else
            {
                marketData.m_dblBidPrice[CATSBizBase.INDEXORDERPRICE9] = MarketInt64ToDouble(pRealMarketData.bidPrice9, iMultiple);
            }
            if (bFlag && pRealMarketData.bidVol9 < 0)
            {
                marketData.m_nBidVol[CATSBizBase.INDEXORDERPRICE9] = marketCache.m_nBidVol[CATSBizBase.INDEXORDERPRICE9];
            }
            else
            {
                marketData.m_nBidVol[CATSBizBase.INDEXORDERPRICE9] = pRealMarketData.bidVol9;
            }

            if (bFlag && pRealMarketData.askPrice9 < 0)
            {
                marketData.m_dblAskPrice[CATSBizBase.INDEXORDERPRICE9] = marketCache.m_dblAskPrice[CATSBizBase.INDEXORDERPRICE9];
            }
            else
            {
                marketData.m_dblAskPrice[CATSBizBase.INDEXORDERPRICE9] = MarketInt64ToDouble(pRealMarketData.askPrice9, iMultiple);
            }
            if (bFlag && pRealMarketData.askVol9 < 0)
            {
                marketData.m_nAskVol[CATSBizBase.INDEXORDERPRICE9] = marketCache.m_nAskVol[CATSBizBase.INDEXORDERPRICE9];
            }
            else
            {
                marketData.m_nAskVol[CATSBizBase.INDEXORDERPRICE9] = pRealMarketData.askVol9;
            }

            // Tenth and last level stored from the raw record. No further levels are read.
            if (bFlag && pRealMarketData.bidPrice10 < 0)
            {
                marketData.m_dblBidPrice[CATSBizBase.INDEXORDERPRICE10] = marketCache.m_dblBidPrice[CATSBizBase.INDEXORDERPRICE10];
            }
            else
            {
                marketData.m_dblBidPrice[CATSBizBase.INDEXORDERPRICE10] = MarketInt64ToDouble(pRealMarketData.bidPrice10, iMultiple);
            }
            if (bFlag && pRealMarketData.bidVol10 < 0)
            {
                marketData.m_nBidVol[CATSBizBase.INDEXORDERPRICE10] = marketCache.m_nBidVol[CATSBizBase.INDEXORDERPRICE10];
            }
            else
            {
                marketData.m_nBidVol[CATSBizBase.INDEXORDERPRICE10] = pRealMarketData.bidVol10;
            }

            if (bFlag && pRealMarketData.askPrice10 < 0)
            {
                marketData.m_dblAskPrice[CATSBizBase.INDEXORDERPRICE10] = marketCache.m_dblAskPrice[CATSBizBase.INDEXORDERPRICE10];
            }
            else
            {
                marketData.m_dblAskPrice[CATSBizBase.INDEXORDERPRICE10] = MarketInt64ToDouble(pRealMarketData.askPrice10, iMultiple);
            }
            if (bFlag && pRealMarketData.askVol10 < 0)
            {
                marketData.m_nAskVol[CATSBizBase.INDEXORDERPRICE10] = marketCache.m_nAskVol[CATSBizBase.INDEXORDERPRICE10];
            }
            else
            {
                marketData.m_nAskVol[CATSBizBase.INDEXORDERPRICE10] = pRealMarketData.askVol10;
            }

            // Turnover does not use iMultiple. It is divided by the fixed 10000, whatever the
            // record's multiplier.
            if (bFlag && pRealMarketData.turnOver < 0)
            {
                marketData.m_dblTurnover = marketCache.m_dblTurnover;
            }
            else
            {
                marketData.m_dblTurnover = pRealMarketData.turnOver / 10000;
            }

            // The two ratio fields use the 32-bit conversion with the record's iMultiple.
            if (bFlag && pRealMarketData.peRatio1 < 0)
            {
                marketData.m_dblPeRatio1 = marketCache.m_dblPeRatio1;
            }
            else
            {
                marketData.m_dblPeRatio1 = MarketIntToDouble(pRealMarketData.peRatio1, iMultiple);
            }

            if (bFlag && pRealMarketData.peRatio2 < 0)
            {
                marketData.m_dblPeRatio2 = marketCache.m_dblPeRatio2;
            }
            else
            {
                marketData.m_dblPeRatio2 = MarketIntToDouble(pRealMarketData.peRatio2, iMultiple);
            }

            // Like turnover, both delta fields are divided by the fixed 10000 and not by
            // iMultiple.
            if (bFlag && pRealMarketData.prevDelta < 0)
            {
                marketData.m_dblPrevDelta = marketCache.m_dblPrevDelta;
            }
            else
            {
                marketData.m_dblPrevDelta = pRealMarketData.prevDelta / 10000;
            }

            if (bFlag && pRealMarketData.curDelta < 0)
            {
                marketData.m_dblCurDelta = marketCache.m_dblCurDelta;
            }
            else
            {
                marketData.m_dblCurDelta = pRealMarketData.curDelta / 10000;
            }

            // Open interest, volume and current volume are counts, copied without scaling; only a
            // negative value with a cache falls back.
            if (bFlag && pRealMarketData.openInterest < 0)
            {
                marketData.m_nOpenInterest = marketCache.m_nOpenInterest;
            }
            else
            {
                marketData.m_nOpenInterest = pRealMarketData.openInterest;
            }

            if (bFlag && pRealMarketData.prevOpenInterest < 0)
            {
                marketData.m_nPrevOpenInterest = marketCache.m_nPrevOpenInterest;
            }
            else
            {
                marketData.m_nPrevOpenInterest = pRealMarketData.prevOpenInterest;
            }

            if (bFlag && pRealMarketData.volume < 0)
            {
                marketData.m_nVolume = marketCache.m_nVolume;
            }
            else
            {
                marketData.m_nVolume = pRealMarketData.volume;
            }

            if (bFlag && pRealMarketData.curVol < 0)
            {
                marketData.m_nCurVol = marketCache.m_nCurVol;
            }
            else
            {
                marketData.m_nCurVol = pRealMarketData.curVol;
            }

            // IOPV is scaled by iMultiple through the 32-bit conversion.
            if (bFlag && pRealMarketData.IOPV < 0)
            {
                marketData.m_dblIOPV = marketCache.m_dblIOPV;
            }
            else
            {
                marketData.m_dblIOPV = MarketIntToDouble(pRealMarketData.IOPV, iMultiple);
            }

            // accer is the only field whose "not sent" marker is the value 999999999 rather than a
            // negative number. With a cache the cached value is kept. Without a cache that marker
            // becomes NaN, so a first record never shows it as a huge number. Any other value is
            // scaled and then divided by 100.
            if (bFlag && pRealMarketData.accer == 999999999)
            {
                marketData.m_dblAccer = marketCache.m_dblAccer;
            }
            else if (pRealMarketData.accer == 999999999)
            {
                marketData.m_dblAccer = double.NaN;
            }
            else
            {
                // Two divisions: by the multiplier, then by 100. With a raw value of 250 and
                // iMultiple 100, 250/100 = 2.5, and 2.5/100 = 0.025.
                marketData.m_dblAccer = MarketIntToDouble(pRealMarketData.accer, iMultiple) / 100.0;
            }

            // The weighted average bid and ask prices use the 64-bit conversion and the usual
            // negative-value fallback.
            if (bFlag && pRealMarketData.weightedAvgBidPrice < 0)
            {
                marketData.m_dblWeightedAvgBidPrice = marketCache.m_dblWeightedAvgBidPrice;
            }
            else
            {
                marketData.m_dblWeightedAvgBidPrice = MarketInt64ToDouble(pRealMarketData.weightedAvgBidPrice, iMultiple);
            }

            if (bFlag && pRealMarketData.weightedAvgAskPrice < 0)
            {
                marketData.m_dblWeightedAvgAskPrice = marketCache.m_dblWeightedAvgAskPrice;
            }
            else
            {
                marketData.m_dblWeightedAvgAskPrice = MarketInt64ToDouble(pRealMarketData.weightedAvgAskPrice, iMultiple);
            }

            // Status is copied raw; a negative value with a cache keeps the cached status. The
            // yield-to-maturity line after this block has no fallback and is always recomputed
            // from the raw record.
            if (bFlag && pRealMarketData.status < 0)
            {
                marketData.m_nStatus = marketCache.m_nStatus;
            }
            else
            {
                marketData.m_nStatus = pRealMarketData.status;
            }

            //for binary options
            marketData.m_dblYieldToMaturity = MarketIntToDouble(pRealMarketData.yieldToMaturity, iMultiple);

            return marketData;
        }


        /// <summary>
        /// Guards _MarketDataCache. It is held only for the lookup, merge and store, never while
        /// the event fires.
        /// </summary>
        private Object _MarketDataCacheMutex = new Object();
        /// <summary>
        /// The last merged record per symbol. It serves as the fallback source for the next partial
        /// update and as the result of GetMarketData. Entries are replaced on each update and never
        /// removed here.
        /// </summary>
        private Dictionary<string, CATSBizMarketData> _MarketDataCache
            = new Dictionary<string, CATSBizMarketData>();
        /// <summary>
        /// Merge-and-publish path for every streaming market record. Under the cache lock it looks
        /// up the previous record, merges the new one into a fresh object and stores that object.
        /// Outside the lock it first updates the account manager's asset cache and then raises
        /// _MarketDataEvent. Because the cache is stored before the event fires, a handler that
        /// calls GetMarketData sees the value it was just given.
        /// </summary>
        internal void UpdateWhenMarketDataUpdate(STRealMarketData pRealMarketData)
        {
            CATSBizMarketData marketData = null;
            lock (_MarketDataCacheMutex)
            {
                CATSBizMarketData marketCache;
                bool found = _MarketDataCache.TryGetValue(pRealMarketData.symbol, out marketCache);

                // found becomes bFlag. The first record seen for a symbol is therefore taken
                // entirely from the raw fields, negatives included, and later records are merged
                // against it.
                marketData = ParseSTRealMarketData(pRealMarketData, marketCache, found);
                // Keyed by the symbol copied from the raw record, which is the same string used
                // for the lookup above.
                _MarketDataCache[marketData.m_strSymbol] = marketData;
            }

            // The account manager sees the new prices before any subscriber does. Both calls run
            // on the thread that delivered the push.
            bizManager.GetCatsAcctManager().UpdateAssetCacheByMarket(marketData);
            MarketDataNotify(marketData);
        }

        #endregion

        #region MatchDetailL2

        /// <summary>
        /// Guards _MatchDetailL2Map and the L2 holder calls; ReSubAllTopic also takes it while
        /// replaying L2 subscriptions.
        /// </summary>
        private Object _MatchDetailL2HolderMutex = new Object();
        /// <summary>
        /// One L2 holder per symbol. Entries are only added, by subscribe or unsubscribe, and
        /// ReSubAllTopic walks all of them.
        /// </summary>
        private Dictionary<string, CCATSBizMatchDetailL2Holder> _MatchDetailL2Map
            = new Dictionary<string, CCATSBizMatchDetailL2Holder>();
        /// <summary>
        /// One event for every L2 symbol. Each push delivers a list, and handlers receive every
        /// subscribed symbol's lists.
        /// </summary>
        private event T_CatsPubNotify<List<CATSBizMatchDetailL2>> _MatchDetailL2Event;

        /// <summary>
        /// Same flow as SubMarketData, using the L2 holder and event: get or create the holder
        /// under the lock, subscribe through it, and on 0 attach pubNotify once, judged by delegate
        /// equality.
        /// </summary>
        public int SubMatchDetailL2(string sSymbol,
            T_CatsPubNotify<List<CATSBizMatchDetailL2>> pubNotify,
            T_CatsBizNotify<int> pAnsCB, long pAnsArg)
        {
            lock (_MatchDetailL2HolderMutex)
            {
                CCATSBizMatchDetailL2Holder pMatchDetailL2Holder;
                if (!_MatchDetailL2Map.TryGetValue(sSymbol, out pMatchDetailL2Holder))
                {
                    CCATSBizMatchDetailL2Holder pMatchDetailL2HolderNew = new CCATSBizMatchDetailL2Holder(bizManager);
                    pMatchDetailL2HolderNew.m_sSymbol = sSymbol;
                    _MatchDetailL2Map[sSymbol] = pMatchDetailL2HolderNew;
                    pMatchDetailL2Holder = pMatchDetailL2HolderNew;
                }

                int nRetCode = pMatchDetailL2Holder.SubMatchDetailL2(pAnsCB, pAnsArg);

                if (nRetCode == 0)
                {
                    bool bExisted = false; // already added before?
                    if (_MatchDetailL2Event != null)
                    {
                        Delegate[] ds = _MatchDetailL2Event.GetInvocationList();
                        for (int i = 0; i < ds.Length; i++)
                        {
                            if (ds[i].Equals(pubNotify))
                            {
                                bExisted = true;
                                break;
                            }
                        }
                    }
                    if (!bExisted)
                    {
                        _MatchDetailL2Event += pubNotify;
                    }
                }

                return nRetCode;
            }
        }

        /// <summary>
        /// Gets or creates the L2 holder and forwards the cancel. The publish callback stays on
        /// _MatchDetailL2Event.
        /// </summary>
        public int UnSubMatchDetailL2(string sSymbol, T_CatsBizNotify<int> pAnsCB, long pAnsArg)
        {
            lock (_MatchDetailL2HolderMutex)
            {
                CCATSBizMatchDetailL2Holder pMatchDetailL2Holder;
                if (!_MatchDetailL2Map.TryGetValue(sSymbol, out pMatchDetailL2Holder))
                {
                    CCATSBizMatchDetailL2Holder pMatchDetailL2HolderNew = new CCATSBizMatchDetailL2Holder(bizManager);
                    pMatchDetailL2HolderNew.m_sSymbol = sSymbol;
                    _MatchDetailL2Map[sSymbol] = pMatchDetailL2HolderNew;
                    pMatchDetailL2Holder = pMatchDetailL2HolderNew;
                }
                return pMatchDetailL2Holder.UnSubMatchDetailL2(pAnsCB, pAnsArg);
            }
        }


        /// <summary>
        /// Publishes an L2 batch to the handlers. Unlike plain market data, no cache is kept, so
        /// nothing here can be read back later. A handler exception is logged and ends that
        /// invocation.
        /// </summary>
        public void UpdateWhenMatchDetailL2(List<CATSBizMatchDetailL2> list)
        {
            if (_MatchDetailL2Event != null)
            {
                try
                {
                    _MatchDetailL2Event(list);
                }
                catch (Exception e)
                {
                    CATSBizManager.CATSBiz_logerror("{0}",e.ToString());
                }
            }
        }

        #endregion

        #region Commodity

        /// <summary>
        /// Loads commodity definitions for one commodity type and exchange into _CommodityMap. It
        /// returns the request id at once, and the outcome comes later through pAnsCB. In the
        /// callback, retVal.retVal is 1 when the header row says the data came from local storage
        /// and 0 otherwise. The commodity rows are merged into the map by code, later rows
        /// replacing earlier ones, and sMode is recorded so IsCommodityModeInited reports it. This
        /// path does not fill _CommodityIndex; only InitCommodityNew does.
        /// </summary>
        public long InitCommodity(string sMode, string sExchange, bool bForceRefresh, T_CatsBizNotify<int> pAnsCB, long pAnsArg = 0)
        {
            // Prepare comes first, then the account, then the query parameters. Each request
            // method here uses this order before Execute on the same handle.
            CATSAPI_MD.CATSAPI_Prepare_QueryCommodityInfo(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), CATSAPI_MD.FIELD_GetCommodityInfo_getCommodityType, sMode);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "exchange", sExchange);
            // refreshFlag is sent only when a refresh is forced; otherwise the parameter is left
            // out, not sent as "0".
            if (bForceRefresh)
            {
                CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "refreshFlag", "1");
            }
            // The id comes from the manager's sequence. It is logged, stored in retVal.nId and
            // returned, so the caller can match the later callback to this call.
            long lReqID = bizManager.GetNextSequence();

            // retVal is captured by the callback closure. The same object, filled in later, is
            // what pAnsCB receives; the arg field echoes pAnsArg back to the caller.
            CRetVal<int> retVal = new CRetVal<int>();
            retVal.nId = lReqID;
            retVal.retVal = 0;
            retVal.arg = pAnsArg;

            CATSBizManager.CATSBiz_loginfo("Biz InitCommodity({0}):exchange={1},forceRefresh={2},getCommodityType={3}",
                retVal.nId, sExchange, bForceRefresh, sMode);

            if (0 != CATSAPI_MD.CATSAPI_Execute_QueryCommodityInfo(bizManager.GetHandle(), delegate(System.IntPtr pArg)
            {
                int nRetCode = 0;
                string sErrorMsg = "";
                // A nonzero code skips every result read, but the callback still reaches pAnsCB
                // with the code and message, so the caller is answered on both paths.
                nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);

                CATSBizManager.CATSBiz_loginfo("Biz InitCommodity({0}) CB {1},{2}", retVal.nId, nRetCode, sErrorMsg);


                if (nRetCode == 0)
                {
                    // The reply has two parts: a header result set whose first row carries the
                    // isFromLocal flag, then the commodity rows fetched separately below.
                    CATSAPI_MD.CATSAPI_Fetch_QueryCommodityInfoResult(bizManager.GetHandle());

                    // Only the first header row is read. If there is none, retVal.retVal stays 0.
                    if (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        String sFromLocal = "";
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), CATSAPI_MD.FIELD_GetCommodityInfo_isFromLocal, out sFromLocal);
                        if (sFromLocal == "1")
                        {
                            retVal.retVal = 1;
                        }
                        else
                        {
                            retVal.retVal = 0;
                        }
                    }

                    // Switches the handle to the commodity-list result set before the row loop;
                    // GetNext then walks that set until it returns nonzero.
                    CATSAPI_MD.CATSAPI_Fetch_QueryCommodityInfoResult_CommodityInfo(bizManager.GetHandle());

                    List<Commodity> vCommodity = new List<Commodity>();
                    while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        Commodity commodity = new Commodity();

                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), CATSAPI_MD.FIELD_Commodity_commodityCode, out commodity.m_strCommodityCode);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), CATSAPI_MD.FIELD_Commodity_commoditySpell, out commodity.m_strCommoditySpell);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), CATSAPI_MD.FIELD_Commodity_commodityType, out commodity.m_strCommodityType);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), CATSAPI_MD.FIELD_Commodity_commodityName, out commodity.m_strCommodityName);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), CATSAPI_MD.FIELD_Commodity_exchange, out commodity.m_strExchange);
                        // Numeric fields are written through ref into fields that already hold
                        // defaults, so a field missing from the row keeps its default. Strings are
                        // returned through out parameters.
                        CATSAPI.CATSAPI_GetInt64Field(bizManager.GetHandle(), CATSAPI_MD.FIELD_Commodity_circulationVol, ref commodity.m_nCirculationVol);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), CATSAPI_MD.FIELD_Commodity_status, out commodity.m_strStatus);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), CATSAPI_MD.FIELD_Commodity_commoditySubType, out commodity.m_strCommoditySubType);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), CATSAPI_MD.FIELD_Commodity_pre, ref commodity.m_dblPrevClose);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), CATSAPI_MD.FIELD_Commodity_upPrice, ref commodity.m_dblUpPrice);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), CATSAPI_MD.FIELD_Commodity_downPrice, ref commodity.m_dblDownPrice);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), CATSAPI_MD.FIELD_Commodity_multiplier, ref commodity.m_dblMultiplier);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), CATSAPI_MD.FIELD_Commodity_tickSize, ref commodity.m_dblTickSize);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), CATSAPI_MD.FIELD_Commodity_lotSize, ref commodity.m_dblLotSize);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), CATSAPI_MD.FIELD_Commodity_callOrPut, out commodity.m_sCallOrPut);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), CATSAPI_MD.FIELD_Commodity_contractID, out commodity.m_sContractID);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), CATSAPI_MD.FIELD_Commodity_endDate, out commodity.m_sEndDate);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), CATSAPI_MD.FIELD_Commodity_startDate, out commodity.m_sStartDate);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), CATSAPI_MD.FIELD_Commodity_strikePrice, ref commodity.m_dblStrikePrice);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), CATSAPI_MD.FIELD_Commodity_underlying, out commodity.m_sUnderlying);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), CATSAPI_MD.FIELD_Commodity_currency, out commodity.m_sCurrency);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), CATSAPI_MD.FIELD_Commodity_totalVol, out commodity.m_sTotalVol);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), CATSAPI_MD.FIELD_Commodity_ext, out commodity.m_strExt);

                        vCommodity.Add(commodity);
                    }

                    // All rows are read before the lock is taken, so readers of _CommodityMap see
                    // either none or all of this batch.
                    lock (_CommodityMutex)
                    {
                        foreach (Commodity commodity in vCommodity)
                        {
                            _CommodityMap[commodity.m_strCommodityCode] = commodity;
                        }
                        // Recorded only on a successful reply, and even when it returned no rows.
                        // A failed reply leaves the mode unmarked.
                        _InitedCommodityModes.Add(sMode);
                    }

                    CATSBizManager.CATSBiz_loginfo("Biz InitCommodity result count {0}", vCommodity.Count);
                }

                retVal.nRetCode = nRetCode;
                retVal.sErrorMsg = sErrorMsg;
                try
                {
                    // The caller's callback runs on the API's callback thread. Its exceptions are
                    // logged here instead of escaping into native code.
                    pAnsCB(retVal);
                }
                catch (Exception e)
                {
                    CATSBizManager.CATSBiz_logerror("{0}",e.ToString());
                }
            }, (IntPtr)pAnsArg))
            {
                // A nonzero return means Execute failed at once and the callback will not be
                // invoked for this request. BizAfterExecCheck is left to handle that. The id is
                // returned either way.
                BizAfterExecCheck();
            }

            return lReqID;
        }

        /// <summary>
        /// Guards _CommodityMap and _InitedCommodityModes. InitCommodityNew also holds it while
        /// updating _CommodityIndex, so index updates from two replies do not interleave.
        /// </summary>
        private Object _CommodityMutex = new Object();
        /// <summary>
        /// All commodities loaded by any InitCommodity* call, keyed by the full commodity code.
        /// Entries are replaced or added but never removed here.
        /// </summary>
        private Dictionary<string, Commodity> _CommodityMap = new Dictionary<string, Commodity>();
        /// <summary>
        /// Maps a code's part before the first '.' to the full codes sharing it. For example ABC.X1
        /// and ABC.Y2 are both listed under ABC. It is filled only by InitCommodityNew, and
        /// index-type commodities are left out.
        /// </summary>
        private ConcurrentDictionary<string, List<string>> _CommodityIndex = new ConcurrentDictionary<string, List<string>>();
        /// <summary>
        /// Commodity types loaded through InitCommodity. The set uses case-sensitive string
        /// comparison.
        /// </summary>
        private ISet<string> _InitedCommodityModes = new HashSet<string>();

        /// <summary>
        /// Looks up one commodity by its exact code. A null or empty code returns null without
        /// taking the lock, as does an unknown code. The stored object itself is returned, not a
        /// copy.
        /// </summary>
        public Commodity GetCommodity(string sSymbol)
        {
            Commodity commodity = null;
            if (!String.IsNullOrEmpty(sSymbol))
            {
                lock (_CommodityMutex)
                {
                    _CommodityMap.TryGetValue(sSymbol, out commodity);
                }
            }
            return commodity;
        }

        /// <summary>
        /// Returns a new list holding the stored commodity objects. Later loads do not change the
        /// list's membership, but the objects in it are the cached instances.
        /// </summary>
        public IList<Commodity> GetCommodity()
        {
            List<Commodity> commodities = new List<Commodity>();
            lock (_CommodityMutex)
            {
                foreach (KeyValuePair<string, Commodity> item in _CommodityMap)
                {
                    commodities.Add(item.Value);
                }
            }
            return commodities;
        }

        /// <summary>
        /// Returns the first cached commodity whose code starts with the prefix and whose exchange
        /// matches exactly; null if either argument is null or empty or nothing matches. Dictionary
        /// enumeration order is not defined, so when several codes match, which one comes back is
        /// not fixed. StartsWith(string) here is the culture-sensitive overload.
        /// </summary>
        public Commodity GetCommodityStartwith(string symbolStartwith, string exchange)
        {
            Commodity commodity = null;
            if (!String.IsNullOrEmpty(symbolStartwith) && !String.IsNullOrEmpty(exchange))
            {
                lock (_CommodityMutex)
                {
                    var first = _CommodityMap.FirstOrDefault(x => x.Key.StartsWith(symbolStartwith) 
                        && x.Value.m_strExchange == exchange);
                    // With no match FirstOrDefault returns a default pair whose Value is null,
                    // which this check turns into a null result.
                    if (first.Value != null)
                    {
                        commodity = first.Value;
                    }
                }
            }
            
            return commodity;
        }

        /// <summary>
        /// True only after a successful InitCommodity for exactly this mode string. A null mode
        /// returns false without taking the lock.
        /// </summary>
        public bool IsCommodityModeInited(string mode)
        {
            if (mode == null)
            {
                return false;
            }

            lock (_CommodityMutex)
            {
                return _InitedCommodityModes.Contains(mode);
            }
        }

        /// <summary>
        /// Returns the full codes indexed under this exact prefix, or an empty sequence for null or
        /// an unknown prefix. The list returned is the one held in _CommodityIndex, not a copy. No
        /// lock is taken because the index is a ConcurrentDictionary.
        /// </summary>
        public IEnumerable<string> SearchCommodityBySymbol(string symbol)
        {
            if (symbol == null)
            {
                return Enumerable.Empty<string>();
            }

            List<string> commodities;
            if (_CommodityIndex.TryGetValue(symbol, out commodities))
            {
                return commodities;
            }

            return Enumerable.Empty<string>();
        }


        /// <summary>
        /// 初始化商品
        /// </summary>
        /// <param name="pAnsCB"></param>
        /// <param name="pAnsArg"></param>
        /// <returns></returns>
        public long InitCommodityType(T_CatsBizNotify<int> pAnsCB, long pAnsArg = 0)
        {
            // Loads commodity type definitions into _CommodityTypeMap and reports the code through
            // pAnsCB; the request id is returned at once. retVal.retVal is not used here and stays
            // 0.
            CATSAPI_MD.CATSAPI_Prepare_QueryCommodityTypeInfo(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            long lReqID = bizManager.GetNextSequence();

            CRetVal<int> retVal = new CRetVal<int>();
            retVal.nId = lReqID;
            retVal.retVal = 0;
            retVal.arg = pAnsArg;

            CATSBizManager.CATSBiz_loginfo("Biz InitCommodityType({0})", retVal.nId);

            if (0 != CATSAPI_MD.CATSAPI_Execute_QueryCommodityTypeInfo(bizManager.GetHandle(), delegate(System.IntPtr pArg)
            {
                int nRetCode = 0;
                string sErrorMsg = "";
                nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);

                CATSBizManager.CATSBiz_loginfo("Biz InitCommodityType({0}) CB {1},{2}", retVal.nId, nRetCode, sErrorMsg);

                // Rows are read only on success. Each row becomes one CommodityType, and the rows
                // are merged into the map in one locked step.
                if (nRetCode == 0)
                {
                    CATSAPI_MD.CATSAPI_Fetch_QueryCommodityTypeInfoResult(bizManager.GetHandle());

                    List<CommodityType> vCommodityType = new List<CommodityType>();
                    while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        CommodityType commodityType = new CommodityType();

                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), CATSAPI_MD.FIELD_CommodityType_exchange, out commodityType.m_strExchange);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), CATSAPI_MD.FIELD_CommodityType_commodityType, out commodityType.m_strCommodityType);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), CATSAPI_MD.FIELD_CommodityType_commodityTypeName, out commodityType.m_strCommodityTypeName);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), CATSAPI_MD.FIELD_CommodityType_commoditySubType, out commodityType.m_strCommoditySubType);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), CATSAPI_MD.FIELD_CommodityType_commoditySubTypeName, out commodityType.m_strCommoditySubTypeName);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), CATSAPI_MD.FIELD_CommodityType_timeArea, out commodityType.m_strTimeArea);

                        vCommodityType.Add(commodityType);
                    }

                    lock (_CommodityTypeMutex)
                    {
                        foreach (CommodityType item in vCommodityType)
                        {
                            // Key is type, "~", subtype. Type "S" with subtype "A" gives "S~A",
                            // which is the key GetCommodityType(sType, sSubType) builds. A later
                            // row with the same pair replaces the earlier one.
                            _CommodityTypeMap[item.m_strCommodityType + "~" + item.m_strCommoditySubType] = item;
                        }
                    }
                }

                retVal.nRetCode = nRetCode;
                retVal.sErrorMsg = sErrorMsg;
                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception e)
                {
                    CATSBizManager.CATSBiz_logerror("{0}",e.ToString());
                }
            }, (IntPtr)pAnsArg))
            {
                BizAfterExecCheck();
            }

            return lReqID;
        }

        /// <summary>
        /// Guards _CommodityTypeMap.
        /// </summary>
        private Object _CommodityTypeMutex = new Object();
        private Dictionary<string, CommodityType> _CommodityTypeMap
            = new Dictionary<string, CommodityType>();

        /// <summary>
        /// Copies the cached types into a new list; empty before InitCommodityType has succeeded.
        /// </summary>
        public List<CommodityType> GetCommodityType()
        {
            List<CommodityType> vCommodityType = new List<CommodityType>();
            lock (_CommodityTypeMutex)
            {
                foreach (KeyValuePair<string, CommodityType> item in _CommodityTypeMap)
                {
                    vCommodityType.Add(item.Value);
                }
            }
            return vCommodityType;
        }

        /// <summary>
        /// Builds the same "type~subtype" key as the loader. A null argument concatenates as an
        /// empty string, so ("S", null) looks up "S~". An unknown pair returns null.
        /// </summary>
        public CommodityType GetCommodityType(string sType, string sSubType)
        {
            CommodityType commodityType;
            lock (_CommodityTypeMutex)
            {
                _CommodityTypeMap.TryGetValue(sType + "~" + sSubType, out commodityType);
            }

            return commodityType;
        }

        /// <summary>
        /// Guards _AcctTypeToCommodityParamList; it is taken once per row while the reply is read.
        /// </summary>
        private object _AcctTypeToCommodityParamMutex = new Object();
        /// <summary>
        /// Every row from every successful QueryAcctTypeToCommodityParam call is appended. Nothing
        /// in this class clears the list, so repeating the query adds the rows again.
        /// </summary>
        private List<CommodityParam> _AcctTypeToCommodityParamList =
            new List<CommodityParam>();

        /// <summary>
        /// Returns copies made with CopyTo, so changes by the caller do not reach the cached
        /// parameters.
        /// </summary>
        public List<CommodityParam> GetCommodityParams()
        {
            List<CommodityParam> commodityParams = new List<CommodityParam>();
            lock (_AcctTypeToCommodityParamMutex)
            {
                _AcctTypeToCommodityParamList.ForEach(x =>
                {
                    CommodityParam param = new CommodityParam();
                    x.CopyTo(param);
                    commodityParams.Add(param);
                });
            }
            return commodityParams;
        }


        /// <summary>
        /// Loads the account-type-to-commodity parameter rows and appends them to
        /// _AcctTypeToCommodityParamList; pAnsCB gets only the code and message. The request id is
        /// returned at once.
        /// </summary>
        public long QueryAcctTypeToCommodityParam(T_CatsBizNotify<int> pAnsCB, long pAnsArg)
        {
            CATSAPI_MD.CATSAPI_Prepare_QueryAcctTypeToCommodityParam(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            long lReqID = bizManager.GetNextSequence();

            CRetVal<int> retVal = new CRetVal<int>();
            retVal.nId = lReqID;
            retVal.retVal = 0;
            retVal.arg = pAnsArg;

            CATSBizManager.CATSBiz_loginfo("Biz QueryAcctTypeToCommodityParam({0})", retVal.nId);

            if (0 != CATSAPI_MD.CATSAPI_Execute_QueryAcctTypeToCommodityParam(bizManager.GetHandle(), delegate(System.IntPtr pArg)
            {
                int nRetCode = 0;
                string sErrorMsg = "";
                nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);

                CATSBizManager.CATSBiz_loginfo("Biz QueryAcctTypeToCommodityParam({0}) CB {1},{2}", retVal.nId, nRetCode, sErrorMsg);

                if (nRetCode == 0)
                {
                    CATSAPI_MD.CATSAPI_Fetch_QueryAcctTypeToCommodityParamResult(bizManager.GetHandle());

                    while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        var item = new CommodityParam();
                        string acctTypeStr = String.Empty;
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), CATSAPI_MD.FIELD_AcctTypeToCommodityParam_acctType, out acctTypeStr);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), CATSAPI_MD.FIELD_AcctTypeToCommodityParam_commodityType, out item.commodityType);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), CATSAPI_MD.FIELD_AcctTypeToCommodityParam_commoditySubType, out item.commoditySubType);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), CATSAPI_MD.FIELD_AcctTypeToCommodityParam_exchange, out item.exchange);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), CATSAPI_MD.FIELD_Commodity_flag, out item.flag);

                        // The account type field is comma-separated. "A,B" becomes ["A", "B"], and
                        // an empty string becomes a list holding one empty string, as String.Split
                        // does.
                        item.acctTypes = acctTypeStr.Split(new char[] { ',' }).ToList();

                        lock (_AcctTypeToCommodityParamMutex)
                        {
                            _AcctTypeToCommodityParamList.Add(item);
                        }
                    }

                }

                retVal.nRetCode = nRetCode;
                retVal.sErrorMsg = sErrorMsg;
                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception e)
                {
                    CATSBizManager.CATSBiz_logerror("{0}",e.ToString());
                }
            }, (IntPtr)pAnsArg))
            {
                BizAfterExecCheck();
            }

            return lReqID;
        }



        /// <summary>
        /// Returns the text before the first '.'. "ABC.X" gives "ABC", and a code without a dot is
        /// returned whole. Null or empty gives null, which the caller skips.
        /// </summary>
        private string ExtractSymbol(string commodityCode)
        {
            if (String.IsNullOrEmpty(commodityCode))
            {
                return null;
            }
            string[] parts = commodityCode.Split(new char[] { '.' });
            if (parts.Length == 0)
            {
                return null;
            }
            return parts[0];
        }

        /// <summary>
        /// Loads commodities using a list-parameter string instead of a type and exchange, with the
        /// exchange sent empty. It fills _CommodityMap the same way as InitCommodity and also adds
        /// each non-index commodity to _CommodityIndex under its prefix. It does not mark any mode
        /// in _InitedCommodityModes. Its log lines reuse the InitCommodity label.
        /// </summary>
        public long InitCommodityNew(String commodityParam, bool bForceRefresh, T_CatsBizNotify<int> pAnsCB, long pAnsArg)
        {
            CATSAPI_MD.CATSAPI_Prepare_GetCommodityList(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), CATSAPI_MD.FIELD_GetCommodityListParam_getCommodityListParam, commodityParam);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "exchange", "");
            if (bForceRefresh)
            {
                CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "refreshFlag", "1");
            }
            long lReqID = bizManager.GetNextSequence();

            CRetVal<int> retVal = new CRetVal<int>();
            retVal.nId = lReqID;
            retVal.retVal = 0;
            retVal.arg = pAnsArg;

            CATSBizManager.CATSBiz_loginfo("Biz InitCommodity({0}):getCommodityListParam={1},forceRefresh={2}",
                retVal.nId, commodityParam , bForceRefresh);

            if (0 != CATSAPI_MD.CATSAPI_Execute_GetCommodityList(bizManager.GetHandle(), delegate(System.IntPtr pArg)
            {
                int nRetCode = 0;
                string sErrorMsg = "";
                nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);

                CATSBizManager.CATSBiz_loginfo("Biz InitCommodity({0}) CB {1},{2}", retVal.nId, nRetCode, sErrorMsg);


                if (nRetCode == 0)
                {
                    CATSAPI_MD.CATSAPI_Fetch_GetCommodityListResult(bizManager.GetHandle());

                    // As in InitCommodity, the header's isFromLocal flag sets retVal.retVal to 1
                    // or 0.
                    if (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        String sFromLocal = "";
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), CATSAPI_MD.FIELD_GetCommodityInfo_isFromLocal, out sFromLocal);
                        if (sFromLocal == "1")
                        {
                            retVal.retVal = 1;
                        }
                        else
                        {
                            retVal.retVal = 0;
                        }
                    }

                    // Moves to the commodity-list result set before walking its rows.
                    CATSAPI_MD.CATSAPI_Fetch_GetCommodityListResult_CommodityList(bizManager.GetHandle());

                    List<Commodity> vCommodity = new List<Commodity>();
                    while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        Commodity commodity = new Commodity();

                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), CATSAPI_MD.FIELD_Commodity_commodityCode, out commodity.m_strCommodityCode);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), CATSAPI_MD.FIELD_Commodity_commoditySpell, out commodity.m_strCommoditySpell);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), CATSAPI_MD.FIELD_Commodity_commodityType, out commodity.m_strCommodityType);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), CATSAPI_MD.FIELD_Commodity_commodityName, out commodity.m_strCommodityName);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), CATSAPI_MD.FIELD_Commodity_exchange, out commodity.m_strExchange);
                        CATSAPI.CATSAPI_GetInt64Field(bizManager.GetHandle(), CATSAPI_MD.FIELD_Commodity_circulationVol, ref commodity.m_nCirculationVol);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), CATSAPI_MD.FIELD_Commodity_status, out commodity.m_strStatus);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), CATSAPI_MD.FIELD_Commodity_commoditySubType, out commodity.m_strCommoditySubType);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), CATSAPI_MD.FIELD_Commodity_pre, ref commodity.m_dblPrevClose);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), CATSAPI_MD.FIELD_Commodity_upPrice, ref commodity.m_dblUpPrice);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), CATSAPI_MD.FIELD_Commodity_downPrice, ref commodity.m_dblDownPrice);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), CATSAPI_MD.FIELD_Commodity_multiplier, ref commodity.m_dblMultiplier);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), CATSAPI_MD.FIELD_Commodity_tickSize, ref commodity.m_dblTickSize);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), CATSAPI_MD.FIELD_Commodity_lotSize, ref commodity.m_dblLotSize);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), CATSAPI_MD.FIELD_Commodity_callOrPut, out commodity.m_sCallOrPut);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), CATSAPI_MD.FIELD_Commodity_contractID, out commodity.m_sContractID);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), CATSAPI_MD.FIELD_Commodity_endDate, out commodity.m_sEndDate);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), CATSAPI_MD.FIELD_Commodity_startDate, out commodity.m_sStartDate);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), CATSAPI_MD.FIELD_Commodity_strikePrice, ref commodity.m_dblStrikePrice);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), CATSAPI_MD.FIELD_Commodity_underlying, out commodity.m_sUnderlying);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), CATSAPI_MD.FIELD_Commodity_currency, out commodity.m_sCurrency);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), CATSAPI_MD.FIELD_Commodity_totalVol, out commodity.m_sTotalVol);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), CATSAPI_MD.FIELD_Commodity_ext, out commodity.m_strExt);

                        vCommodity.Add(commodity);
                    }

                    lock (_CommodityMutex)
                    {
                        foreach (Commodity com in vCommodity)
                        {
                            _CommodityMap[com.m_strCommodityCode] = com;
                            // Index-type commodities are stored in _CommodityMap but kept out of
                            // the prefix index, so SearchCommodityBySymbol never returns them.
                            if (com.m_strCommodityType != CATSBizBase.COM_TYPE_INDEX)
                            {
                                string symbol = ExtractSymbol(com.m_strCommodityCode);
                                if (symbol == null)
                                {
                                    continue;
                                }
                                // The first code seen for a prefix starts a new list. Later codes
                                // are appended to that same list in place unless already present,
                                // so loading the same code twice leaves it listed once.
                                _CommodityIndex.AddOrUpdate(symbol, new List<string> { com.m_strCommodityCode },
                                    (key, oldValue) =>
                                    {
                                        if (!oldValue.Contains(com.m_strCommodityCode))
                                        {
                                            oldValue.Add(com.m_strCommodityCode);
                                        }
                                        return oldValue;
                                    });
                            }
                        }
                    }

                    CATSBizManager.CATSBiz_loginfo("Biz InitCommodity result count {0}", vCommodity.Count);
                }

                retVal.nRetCode = nRetCode;
                retVal.sErrorMsg = sErrorMsg;
                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception e)
                {
                    CATSBizManager.CATSBiz_logerror("{0}",e.ToString());
                }
            }, (IntPtr)pAnsArg))
            {
                BizAfterExecCheck();
            }

            return lReqID;
        }

        #endregion

        #region ExchangeTrdTime

        /// <summary>
        /// Loads exchange trading-time rows. The whole list is replaced on success instead of being
        /// merged. No log line is written for this request.
        /// </summary>
        public long InitExchangeTrdTime(T_CatsBizNotify<int> pAnsCB, long pAnsArg)
        {
            CATSAPI_Trade.CATSAPI_Prepare_QueryTradeTime(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            long lReqID = bizManager.GetNextSequence();

            CRetVal<int> retVal = new CRetVal<int>();
            retVal.nId = lReqID;
            retVal.retVal = 0;
            retVal.arg = pAnsArg;

            if (0 != CATSAPI_Trade.CATSAPI_Execute_QueryTradeTime(bizManager.GetHandle(), delegate(System.IntPtr pArg)
            {
                int nRetCode = 0;
                string sErrorMsg = "";
                nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                if (nRetCode == 0)
                {
                    CATSAPI_Trade.CATSAPI_Fetch_QueryTradeTimeResult(bizManager.GetHandle());

                    List<CATSBizExchangeTrdTime> vExchangeTrdTime = new List<CATSBizExchangeTrdTime>();
                    while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        CATSBizExchangeTrdTime exchangeTrdTime = new CATSBizExchangeTrdTime();

                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), CATSAPI_Trade.FIELD_QueryTradeTime_exchange, out exchangeTrdTime.m_strExchange);
                        // The subtype field is read by a literal name, unlike the other fields,
                        // which use CATSAPI_Trade constants.
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "commoditySubType", out exchangeTrdTime.m_strCommoditySubType);
                        CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), CATSAPI_Trade.FIELD_QueryTradeTime_beginTime, ref exchangeTrdTime.m_nBeginTime);
                        CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), CATSAPI_Trade.FIELD_QueryTradeTime_endTime, ref exchangeTrdTime.m_nEndTime);
                        // beginTime, endTime and the minute count are read as ints into the
                        // record's existing fields, so a missing field keeps its default.
                        CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), CATSAPI_Trade.FIELD_QueryTradeTime_minites, ref exchangeTrdTime.m_nMinutes);

                        vExchangeTrdTime.Add(exchangeTrdTime);
                    }

                    lock (_ExchangeTrdTimeMutex)
                    {
                        // Swaps the list reference. A caller still holding the old list from
                        // GetExchangeTrdTime keeps the old contents.
                        m_vExchangeTrdTime = vExchangeTrdTime;
                    }
                }

                retVal.nRetCode = nRetCode;
                retVal.sErrorMsg = sErrorMsg;
                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception e)
                {
                    CATSBizManager.CATSBiz_logerror("{0}",e.ToString());
                }
            }, (IntPtr)pAnsArg))
            {
                BizAfterExecCheck();
            }

            return lReqID;
        }


        /// <summary>
        /// Runs BizBeforeExecCheck, then returns the stored list itself: empty before the first
        /// successful InitExchangeTrdTime, and the last loaded list afterwards.
        /// </summary>
        public List<CATSBizExchangeTrdTime> GetExchangeTrdTime()
        {
            BizBeforeExecCheck();

            return m_vExchangeTrdTime;
        }

        private List<CATSBizExchangeTrdTime> m_vExchangeTrdTime = new List<CATSBizExchangeTrdTime>();
        private Object _ExchangeTrdTimeMutex = new Object();

        #endregion

        #region MarketSnapshot

        /// <summary>
        /// Guards _MarketDataSnapshotMap and _MarketSnapshotSymbol. ReSubAllTopic holds it across
        /// the whole cancel-and-resubscribe of snapshots.
        /// </summary>
        private Object _MarketSnapshotMutex = new Object();
        /// <summary>
        /// The latest snapshot per symbol, replaced by each push and never removed here.
        /// </summary>
        private Dictionary<string, CATSBizMarketDataSnapshot> _MarketDataSnapshotMap
            = new Dictionary<string, CATSBizMarketDataSnapshot>();
        /// <summary>
        /// Shared snapshot event. Every handler receives every pushed batch, whatever symbols it
        /// subscribed.
        /// </summary>
        private event T_CatsPubNotify<List<CATSBizMarketDataSnapshot>> _MarketSnapshotEvent;
        /// <summary>
        /// Every symbol passed to SubMarketSnapshotData is appended, even if already present and
        /// even if the subscribe then fails. UnSubMarketSnapshotData does not remove entries, so
        /// ReSubAllTopic resends all of them.
        /// </summary>
        private List<string> _MarketSnapshotSymbol = new List<string>();

        /// <summary>
        /// Stores each snapshot in the batch under the lock, updates the account manager's asset
        /// cache, and then raises the event outside the lock. It always returns 0.
        /// </summary>
        internal int UpdateWhenMarketDataSnapshotUpdate(List<CATSBizMarketDataSnapshot> markets)
        {
            logdebug("Rec market snapshot [{0}]", markets.Count);
            lock (_MarketSnapshotMutex)
            {
                foreach(CATSBizMarketDataSnapshot market in markets)
                {
                    _MarketDataSnapshotMap[market.m_strSymbol] = market;
                }
            }

            bizManager.GetCatsAcctManager().UpdateAssetCacheByMarketSnapshot(markets);

            if (_MarketSnapshotEvent != null)
            {
                try
                {
                    _MarketSnapshotEvent(markets);
                }
                catch (Exception e)
                {
                    CATSBizManager.CATSBiz_logerror("{0}",e.ToString());
                }
            }
            return 0;
        }

        /// <summary>
        /// Push callback for snapshot subscriptions. On a zero error code it reads every row into a
        /// snapshot and forwards a non-empty batch; on an error it drops the push silently.
        /// </summary>
        private void OnMarketSnapshot(IntPtr arg)
        {
            String sErrorMsg = "";
            if (0 == CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg))
            {

                CATSAPI_MD.CATSAPI_Fetch_MarketDataSnapshotResult(bizManager.GetHandle());
                List<CATSBizMarketDataSnapshot> mlist = new List<CATSBizMarketDataSnapshot>();
                while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                {
                    CATSBizMarketDataSnapshot md = new CATSBizMarketDataSnapshot();
                    CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), CATSAPI_MD.FIELD_MarketDataSnapshot_symbol, out md.m_strSymbol);

                    double price = 0;
                    double preClose = 0;
                    double turnOver = 0;
                    Int64 volume = 0;

                    CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), CATSAPI_MD.FIELD_MarketDataSnapshot_lastPrice, ref price);
                    // The previous close is read by its literal field name, while the other fields
                    // use CATSAPI_MD constants.
                    CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "prevClosePrice", ref preClose);
                    CATSAPI.CATSAPI_GetInt64Field(bizManager.GetHandle(), CATSAPI_MD.FIELD_MarketDataSnapshot_volume, ref volume);
                    CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), CATSAPI_MD.FIELD_MarketDataSnapshot_turnover, ref turnOver);
                    CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), CATSAPI_MD.FIELD_MarketDataSnapshot_time, out md.m_strTime);
                    // Both prices pass through a float cast, which keeps about seven significant
                    // digits. For example 12.3456789 becomes roughly 12.34568.
                    md.m_dblLastPrice = (float)price;
                    md.m_dblPreClosePrice = (float)preClose;
                    md.m_nVolume = volume;
                    md.m_dblTurnover = turnOver;
                    mlist.Add(md);
                }

                // An empty batch is not forwarded, so handlers are never called with an empty list
                // from this path.
                if (mlist.Count > 0)
                {
                    bizManager.GetCatsMDManager().UpdateWhenMarketDataSnapshotUpdate(mlist);
                }
            }
        }

        /// <summary>
        /// Records the symbols, sends one snapshot subscribe holding all of them as group
        /// parameters, and attaches pubNotify once after the request is accepted. The return value
        /// is always 0; the real outcome arrives in pAnsCB. If Execute fails at once, a
        /// CATSBizException carrying the API error code is thrown and pubNotify is not attached,
        /// though the symbols stay recorded.
        /// </summary>
        public int SubMarketSnapshotData(List<string> v_Symbols,
            T_CatsPubNotify<List<CATSBizMarketDataSnapshot>> pubNotify,
            T_CatsBizNotify<int> pAnsCB, long pAnsArg = 0)
        {
            lock (_MarketSnapshotMutex)
            {
                foreach (string sSymbol in v_Symbols)
                {
                    _MarketSnapshotSymbol.Add(sSymbol);
                }
            }

            CRetVal<int> retVal = new CRetVal<int>();
            // Snapshot subscriptions do not draw a request id, so nId is 0 in every answer from
            // this method.
            retVal.nId = 0;
            retVal.retVal = 0;
            retVal.arg = pAnsArg;


            CATSAPI_MD.CATSAPI_PreSub_MarketDataSnapshot(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            foreach (string sSymbol in v_Symbols)
            {
                // One group parameter per symbol, in the form "value=" plus the symbol.
                String sRecord = "value=" + sSymbol;
                CATSAPI.CATSAPI_SetGroupParam(bizManager.GetHandle(), sRecord);
            }
            // OnMarketSnapshot receives every later push for this subscription. The anonymous
            // delegate receives the single subscribe answer and forwards it to pAnsCB.
            if (0 != CATSAPI_MD.CATSAPI_Subscribe_MarketDataSnapshot(bizManager.GetHandle(),
                OnMarketSnapshot,
                IntPtr.Zero, delegate(System.IntPtr pArg)
                {
                    String sErrorMsg = "";
                    int nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                    if (nRetCode != 0)
                    {
                        CATSAPI.logerror("SubMarketSnapshotData failed({0})", sErrorMsg);
                    }

                    retVal.nRetCode = nRetCode;
                    retVal.sErrorMsg = sErrorMsg;
                    try
                    {
                        pAnsCB(retVal);
                    }
                    catch (Exception e)
                    {
                        CATSBizManager.CATSBiz_logerror("{0}",e.ToString());
                    }
                }, (IntPtr)pAnsArg))
            {
                // Synchronous failure: the error is logged and turned into an exception, so the
                // caller hears of it both ways.
                String sErrorMsg = "";
                int nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                CATSAPI.logerror("SubMarketSnapshotData failed({0})", sErrorMsg);
                {
                    CATSBizException e = new CATSBizException();
                    e.ErrorCode = nRetCode;
                    e.ErrorMsg = sErrorMsg;
                    e.Level = ExceptionLevel.Normal;
                    throw e;
                }
            }

            // Same duplicate rule as SubMarketData: the delegate is added only if no equal
            // delegate is attached. The loop has no break, but the result is the same.
            bool bExisted = false; // already added before?
            if (_MarketSnapshotEvent != null)
            {
                foreach (var item in _MarketSnapshotEvent.GetInvocationList())
                {
                    if (item.Equals(pubNotify))
                    {
                        bExisted = true;
                    }
                }
            }
            if (!bExisted)
            {
                _MarketSnapshotEvent += pubNotify;
            }

            return 0;
        }

        /// <summary>
        /// Resends the snapshot subscription for the given symbols after a reconnect. New pushes
        /// still go to OnMarketSnapshot. The answer is only logged, and an immediate failure is
        /// logged instead of thrown. It always returns 0.
        /// </summary>
        public int ReSubMarketSnapshotData(List<string> v_Symbols)
        {
            CATSAPI_MD.CATSAPI_PreSub_MarketDataSnapshot(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            foreach (string sSymbol in v_Symbols)
            {
                String sRecord = "value=" + sSymbol;
                CATSAPI.CATSAPI_SetGroupParam(bizManager.GetHandle(), sRecord);
            }
            if (0 != CATSAPI_MD.CATSAPI_Subscribe_MarketDataSnapshot(bizManager.GetHandle(),
                OnMarketSnapshot,
                IntPtr.Zero, delegate(System.IntPtr pArg)
                {
                    String sErrorMsg = "";
                    if (CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg) != 0)
                        CATSAPI.logerror("ReSubMarketSnapshotData failed({0})", sErrorMsg);
                    else
                        CATSAPI.loginfo("ReSubMarketSnapshotData success");
                }, IntPtr.Zero))
            {
                String sErrorMsg = "";
                CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                CATSAPI.logerror("ReSubMarketSnapshotData failed({0})", sErrorMsg);
            }
            return 0;
        }

        /// <summary>
        /// Sends one unsubscribe for the given symbols and reports the answer through pAnsCB. It
        /// leaves _MarketSnapshotSymbol, the cached snapshots and the event handlers as they are.
        /// An immediate failure throws CATSBizException.
        /// </summary>
        public int UnSubMarketSnapshotData(List<string> v_Symbols,
            T_CatsBizNotify<int> pAnsCB, long pAnsArg = 0)
        {
            CRetVal<int> retVal = new CRetVal<int>();
            retVal.nId = 0;
            retVal.retVal = 0;
            retVal.arg = pAnsArg;


            CATSAPI_MD.CATSAPI_PreUnSub_MarketDataSnapshot(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            foreach (string sSymbol in v_Symbols)
            {
                String sRecord = "value=" + sSymbol;
                CATSAPI.CATSAPI_SetGroupParam(bizManager.GetHandle(), sRecord);
            }
            if (0 != CATSAPI_MD.CATSAPI_UnSubscribe_MarketDataSnapshot(bizManager.GetHandle(),
                delegate(IntPtr arg)
                {
                    String sErrorMsg = "";
                    int nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                    if (nRetCode != 0)
                    {
                        CATSAPI.logerror("UnSubMarketSnapshotData failed({0})", sErrorMsg);
                    }

                    retVal.nRetCode = nRetCode;
                    retVal.sErrorMsg = sErrorMsg;
                    try
                    {
                        pAnsCB(retVal);
                    }
                    catch (Exception e)
                    {
                        CATSBizManager.CATSBiz_logerror("{0}",e.ToString());
                    }
                },
                (IntPtr)pAnsArg))
            {
                String sErrorMsg = "";
                int nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                CATSAPI.logerror("UnSubMarketSnapshotData failed({0})", sErrorMsg);
                {
                    CATSBizException e = new CATSBizException();
                    e.ErrorCode = nRetCode;
                    e.ErrorMsg = sErrorMsg;
                    e.Level = ExceptionLevel.Normal;
                    throw e;
                }
            }

            return 0;
        }

        /// <summary>
        /// Cancel step of ReSubAllTopic. Its answer callback calls OneTopicCancelSubComplete
        /// whether or not the cancel succeeded, which releases the WaitForOneTopicCancelSubComplete
        /// that ReSubAllTopic makes next. When Execute itself fails, only a log line is written and
        /// OneTopicCancelSubComplete is not called from here.
        /// </summary>
        public int UnSubMarketSnapshotDataForResub(List<string> v_Symbols)
        {
            CATSAPI_MD.CATSAPI_PreUnSub_MarketDataSnapshot(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            foreach (string sSymbol in v_Symbols)
            {
                String sRecord = "value=" + sSymbol;
                CATSAPI.CATSAPI_SetGroupParam(bizManager.GetHandle(), sRecord);
            }
            if (0 != CATSAPI_MD.CATSAPI_UnSubscribe_MarketDataSnapshot(bizManager.GetHandle(),
                delegate(IntPtr arg)
                {
                    String sErrorMsg = "";
                    if (CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg) != 0)
                        CATSAPI.logerror("UnSubMarketSnapshotDataForResub failed({0})", sErrorMsg);

                    bizManager.OneTopicCancelSubComplete();
                },
                IntPtr.Zero))
            {
                String sErrorMsg = "";
                CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                CATSAPI.logerror("UnSubMarketSnapshotDataForResub failed({0})", sErrorMsg);
            }
            return 0;
        }

        /// <summary>
        /// Returns the stored snapshot for the symbol, or null if none has arrived. A null symbol
        /// makes Dictionary.TryGetValue throw ArgumentNullException.
        /// </summary>
        public CATSBizMarketDataSnapshot GetMarketDataSnapshot(string sSymbol)
        {
            CATSBizMarketDataSnapshot marketDataMy = null;
            lock (_MarketSnapshotMutex)
            {
                _MarketDataSnapshotMap.TryGetValue(sSymbol, out marketDataMy);
            }

            return marketDataMy;
        }

        #endregion

        #region BatchMarketData

        /// <summary>
        /// Subscribes several symbols in one batch request. Symbols whose holder already reports a
        /// subscription are left out, and no holders are created here. Each push decodes one raw
        /// STRealMarketData and goes through the same merge-and-publish path as single-symbol data.
        /// pubNotify is attached once after the request is accepted, an immediate failure throws
        /// CATSBizException, and the method always returns 0.
        /// </summary>
        public int SubBatchMarketData(List<string> v_Symbols,
            T_CatsPubNotify<CATSBizMarketData> pubNotify,
            T_CatsBizNotify<int> pAnsCB, long pAnsArg)
        {
            List<string> symbols = new List<string>();
            lock (_MarketDataHolderMutex)
            {
                foreach (string sSymbol in v_Symbols)
                {
                    CCATSBizMarketDataHolder pMarketDataHolder = null;
                    // A symbol is sent when it has no holder or its holder's subscription flag is
                    // off. If every symbol is filtered out, the request still goes out with no
                    // group parameters.
                    if (!_MarketDataMap.TryGetValue(sSymbol, out pMarketDataHolder) || !pMarketDataHolder.GetSubFlag())
                    {
                        symbols.Add(sSymbol);
                    }
                }
            }

            CRetVal<int> retVal = new CRetVal<int>();
            retVal.nId = 0;
            retVal.retVal = 0;
            retVal.arg = pAnsArg;


            CATSAPI_MD.CATSAPI_PreSub_BatchMarketData(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            foreach (string sSymbol in symbols)
            {
                String sRecord = "value=" + sSymbol;
                CATSAPI.CATSAPI_SetGroupParam(bizManager.GetHandle(), sRecord);
            }
            if (0 != CATSAPI_MD.CATSAPI_Subscribe_BatchMarketData(bizManager.GetHandle(),
                delegate(System.IntPtr pArg)
                {
                    // Each push reads only the first row of the market-data result.
                    CATSAPI_MD.CATSAPI_Fetch_MarketDataResult(bizManager.GetHandle());
                    if (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        int nRecSize = 0;
                        // Marshal.SizeOf gives the unmanaged size of the struct layout. A buffer
                        // shorter than one whole record is ignored, so a truncated push changes no
                        // cache and fires no event.
                        int nMarketDataRealSize = Marshal.SizeOf(typeof(STRealMarketData));
                        IntPtr pRawDatagram = CATSAPI.CATSAPI_GetBuffer(bizManager.GetHandle(), ref nRecSize);
                        if (nRecSize >= nMarketDataRealSize)
                        {
                            // PtrToStructure copies the native bytes into a managed struct, which
                            // is then merged with the cached record for its symbol.
                            STRealMarketData pRealMarketData = (STRealMarketData)Marshal.PtrToStructure(pRawDatagram, typeof(STRealMarketData));

                            bizManager.GetCatsMDManager().UpdateWhenMarketDataUpdate(pRealMarketData);
                        }
                    }
                },
                IntPtr.Zero,
                delegate(System.IntPtr pArg)
                {
                    String sErrorMsg = "";
                    int nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                    if (nRetCode != 0)
                    {
                        CATSAPI.logerror("SubBatchMarketData failed({0})", sErrorMsg);
                    }

                    retVal.nRetCode = nRetCode;
                    retVal.sErrorMsg = sErrorMsg;
                    try
                    {
                        pAnsCB(retVal);
                    }
                    catch (Exception e)
                    {
                        CATSBizManager.CATSBiz_logerror("{0}",e.ToString());
                    }
                }, (IntPtr)pAnsArg))
            {
                String sErrorMsg = "";
                int nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                CATSAPI.logerror("SubBatchMarketData failed({0})", sErrorMsg);
                {
                    CATSBizException e = new CATSBizException();
                    e.ErrorCode = nRetCode;
                    e.ErrorMsg = sErrorMsg;
                    e.Level = ExceptionLevel.Normal;
                    throw e;
                }
            }

            // Same duplicate rule as the other subscribe methods: the delegate is attached only if
            // no equal one is already on _MarketDataEvent.
            bool bExisted = false; // already added before?
            if (_MarketDataEvent != null)
            {
                foreach (var item in _MarketDataEvent.GetInvocationList())
                {
                    if (item.Equals(pubNotify))
                    {
                        bExisted = true;
                    }
                }
            }
            if (!bExisted)
            {
                _MarketDataEvent += pubNotify;
            }

            return 0;
        }

        /// <summary>
        /// Resends the batch subscription for the given symbols, using OnBatchMarketData for pushes
        /// and OnReSubBatchMarketDataAns for the answer. Nothing here filters on holder flags, and
        /// failures are only logged. It always returns 0.
        /// </summary>
        public int ReSubBatchMarketData(List<string> v_Symbols)
        {
            CATSAPI_MD.CATSAPI_PreSub_BatchMarketData(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            foreach (string sSymbol in v_Symbols)
            {
                String sRecord = "value=" + sSymbol;
                CATSAPI.CATSAPI_SetGroupParam(bizManager.GetHandle(), sRecord);
            }
            if (0 != CATSAPI_MD.CATSAPI_Subscribe_BatchMarketData(bizManager.GetHandle(),
                OnBatchMarketData,
                IntPtr.Zero, OnReSubBatchMarketDataAns, IntPtr.Zero))
            {
                String sErrorMsg = "";
                CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                CATSAPI.logerror("ReSubBatchMarketData failed({0})", sErrorMsg);
            }
            return 0;
        }

        /// <summary>
        /// Named form of the batch push handler in SubBatchMarketData: it reads the first row,
        /// checks the buffer holds a whole STRealMarketData, and sends it to
        /// UpdateWhenMarketDataUpdate.
        /// </summary>
        private void OnBatchMarketData(IntPtr arg)
        {
            CATSAPI_MD.CATSAPI_Fetch_MarketDataResult(bizManager.GetHandle());
            if (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
            {
                int nRecSize = 0;
                int nMarketDataRealSize = Marshal.SizeOf(typeof(STRealMarketData));
                IntPtr pRawDatagram = CATSAPI.CATSAPI_GetBuffer(bizManager.GetHandle(), ref nRecSize);
                if (nRecSize >= nMarketDataRealSize)
                {
                    STRealMarketData pRealMarketData = (STRealMarketData)Marshal.PtrToStructure(pRawDatagram, typeof(STRealMarketData));
                    bizManager.GetCatsMDManager().UpdateWhenMarketDataUpdate(pRealMarketData);
                }
            }
        }

        /// <summary>
        /// The answer to a resubscribe is only logged on error; success is silent.
        /// </summary>
        private void OnReSubBatchMarketDataAns(IntPtr arg)
        {
            String sErrorMsg = "";
            if (CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg) != 0)
            {
                CATSAPI.logerror("ReSubBatchMarketData failed({0})", sErrorMsg);
            }
        }

        /// <summary>
        /// Unsubscribes several symbols, honouring holder subscription counts. A symbol whose
        /// holder is subscribed with a count above 1 only has its count decremented and is not
        /// sent. For example, count 3 becomes 2 and nothing goes to the API, while count 1 marks
        /// the holder cancelled and sends the symbol. Symbols without a holder are sent as they
        /// are. An immediate failure throws CATSBizException, and the method always returns 0.
        /// </summary>
        public int UnSubBatchMarketData(List<string> v_Symbols,
            T_CatsBizNotify<int> pAnsCB, long pAnsArg)
        {
            List<string> symbols = new List<string>();
            lock (_MarketDataHolderMutex)
            {
                foreach (string sSymbol in v_Symbols)
                {
                    CCATSBizMarketDataHolder pMarketDataHolder = null;
                    if (_MarketDataMap.TryGetValue(sSymbol, out pMarketDataHolder))
                    {
                        // A holder whose flag is off is cancelled and sent even if its count is
                        // above 1, since the count is checked only when the flag is on.
                        if (pMarketDataHolder.GetSubFlag() && pMarketDataHolder.GetSubCnt() > 1)
                        {
                            pMarketDataHolder.DecSubCnt();
                            continue;
                        }
                        pMarketDataHolder.SubCanceled();
                    }
                    symbols.Add(sSymbol);
                }
            }

            CRetVal<int> retVal = new CRetVal<int>();
            retVal.nId = 0;
            retVal.retVal = 0;
            retVal.arg = pAnsArg;


            CATSAPI_MD.CATSAPI_PreUnSub_BatchMarketData(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            foreach (string sSymbol in symbols)
            {
                String sRecord = "value=" + sSymbol;
                CATSAPI.CATSAPI_SetGroupParam(bizManager.GetHandle(), sRecord);
            }
            if (0 != CATSAPI_MD.CATSAPI_UnSubscribe_BatchMarketData(bizManager.GetHandle(),
                delegate(IntPtr arg)
                {
                    String sErrorMsg = "";
                    int nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                    if (nRetCode != 0)
                    {
                        CATSAPI.logerror("UnSubBatchMarketData failed({0})", sErrorMsg);
                    }

                    retVal.nRetCode = nRetCode;
                    retVal.sErrorMsg = sErrorMsg;
                    try
                    {
                        pAnsCB(retVal);
                    }
                    catch (Exception e)
                    {
                        CATSBizManager.CATSBiz_logerror("{0}",e.ToString());
                    }
                },
                (IntPtr)pAnsArg))
            {
                String sErrorMsg = "";
                int nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                CATSAPI.logerror("UnSubBatchMarketData failed({0})", sErrorMsg);
                {
                    CATSBizException e = new CATSBizException();
                    e.ErrorCode = nRetCode;
                    e.ErrorMsg = sErrorMsg;
                    e.Level = ExceptionLevel.Normal;
                    throw e;
                }
            }

            return 0;

        }

        /// <summary>
        /// Returns the last merged record for the symbol from _MarketDataCache, or null before any
        /// data for it has arrived. The stored object itself is returned.
        /// </summary>
        public CATSBizMarketData GetMarketData(string sSymbol)
        {
            CATSBizMarketData marketDataMy = null;
            lock (_MarketDataCacheMutex)
            {
                _MarketDataCache.TryGetValue(sSymbol, out marketDataMy);
            }

            return marketDataMy;
        }

        /// <summary>
        /// Batch counterpart of UnSubMarketSnapshotDataForResub. Its answer callback signals
        /// OneTopicCancelSubComplete whatever the result, so the waiting ReSubAllTopic can go on.
        /// An immediate Execute failure is only logged and does not signal.
        /// </summary>
        public int UnSubBatchMarketDataForReSub(List<string> v_Symbols)
        {
            CATSAPI_MD.CATSAPI_PreUnSub_BatchMarketData(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            foreach (string sSymbol in v_Symbols)
            {
                String sRecord = "value=" + sSymbol;
                CATSAPI.CATSAPI_SetGroupParam(bizManager.GetHandle(), sRecord);
            }
            if (0 != CATSAPI_MD.CATSAPI_UnSubscribe_BatchMarketData(bizManager.GetHandle(),
                delegate(IntPtr arg)
                {
                    String sErrorMsg = "";
                    if (CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg) != 0)
                        CATSAPI.logerror("UnSubBatchMarketDataForReSub failed({0})", sErrorMsg);

                    bizManager.OneTopicCancelSubComplete();
                },
                IntPtr.Zero))
            {
                String sErrorMsg = "";
                CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                CATSAPI.logerror("UnSubBatchMarketDataForReSub failed({0})", sErrorMsg);
            }
            return 0;
        }

        /// <summary>
        /// 重新订阅:通过连接重新建立的通知
        /// </summary>

        public override void ReSubAllTopic()
        {
            // The market-data block runs first. Every symbol ever placed in _MarketDataMap is
            // cancelled in one batch, the call blocks until the cancel answer arrives, and then
            // the same list is subscribed again. The holder lock is held throughout, so no
            // subscribe or unsubscribe can run in between.
            lock (_MarketDataHolderMutex)
            {
                List<string> symbols = new List<string>();
                foreach (var item in _MarketDataMap)
                {
                    symbols.Add(item.Key);
                }
                // With no recorded symbols, neither the cancel nor the wait happens. Skipping the
                // wait matters, because no answer would ever come to end it.
                if (symbols.Count > 0)
                {
                    UnSubBatchMarketDataForReSub(symbols);
                    bizManager.WaitForOneTopicCancelSubComplete();

                    ReSubBatchMarketData(symbols);
                }
            }

            // Snapshots follow the same cancel-wait-resubscribe pattern under their own lock.
            // Unlike the block above, this one runs even when _MarketSnapshotSymbol is empty.
            lock (_MarketSnapshotMutex)
            {
                UnSubMarketSnapshotDataForResub(_MarketSnapshotSymbol);
                bizManager.WaitForOneTopicCancelSubComplete();

                ReSubMarketSnapshotData(_MarketSnapshotSymbol);
            }

            // The increase-rate holder replays its own subscription.
            _IncreaseRateListHolder.ReSubIncreaseRateList();

            // Each L2 holder replays its own subscription, under the L2 lock.
            lock (_MatchDetailL2HolderMutex)
            {
                foreach (var item in _MatchDetailL2Map)
                {
                    item.Value.ReSubMatchDetailL2();
                }
            }

            // The match-detail cache is emptied before the stock-match holders resubscribe, so the
            // last-50 lists are rebuilt from the new stream.
            ClearMatchDetail();

            lock (matchDetailMutex_)
            {
                foreach (var item in matchDetailHolderMap_)
                {
                    item.Value.ReSubStockMatch();
                }
            }

            // Order-queue holders replay last. The cached order queues in orderQueueMap_ are kept
            // as they are.
            lock (orderQueueMutex_)
            {
                foreach (var item in orderQueueHolderMap_)
                {
                    item.Value.ReSubOrderQueue();
                }
            }
        }

        #endregion

        #region History

        #region Bar
        /// <summary>
        /// Requests minute bars for whole days: only the date parts of beginDate and endDate are
        /// sent, as yyyyMMdd. The request id is returned at once, and the bars arrive in pAnsCB.
        /// Every result row is a buffer of packed STBarNew records, each converted with its own
        /// multiplier.
        /// </summary>
        public long QueryRangeMinuteBar(string sSymbol, DateTime beginDate, DateTime endDate, T_CatsBizNotify<List<CATSBizMemBar>> pAnsCB, long pAnsArg = 0)
        {
            CATSAPI_MD.CATSAPI_Prepare_QueryRangeMinBar(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), CATSAPI_MD.FIELD_QueryRangeMinBar_symbol, sSymbol);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), CATSAPI_MD.FIELD_QueryRangeMinBar_beginDate, beginDate.ToString(yyyyMMdd));
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), CATSAPI_MD.FIELD_QueryRangeMinBar_endDate, endDate.ToString(yyyyMMdd));
            long lReqID = bizManager.GetNextSequence();

            CRetVal<List<CATSBizMemBar>> retVal = new CRetVal<List<CATSBizMemBar>>();
            retVal.nId = lReqID;
            List<CATSBizMemBar> bars = new List<CATSBizMemBar>();
            retVal.retVal = bars;
            retVal.arg = pAnsArg;

            if (0 != CATSAPI_MD.CATSAPI_Execute_QueryRangeMinBarNew(bizManager.GetHandle(),
                delegate(IntPtr arg)
                {
                    int nRetCode = 0;
                    string sErrorMsg = "";
                    nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                    if (nRetCode == 0)
                    {
                        CATSAPI_MD.CATSAPI_Fetch_QueryRangeMinBarResult(bizManager.GetHandle());
                        while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                        {
                            int nRecSize = 0;
                            int nSTBarNewSize = Marshal.SizeOf(typeof(STBarNew));
                            IntPtr pRawDatagram = CATSAPI.CATSAPI_GetBuffer(bizManager.GetHandle(),
                                ref nRecSize);
                            // The integer division ignores any trailing partial record. With a
                            // record size S and a buffer of 3S+4 bytes, three bars are read.
                            int nCount = nRecSize / nSTBarNewSize;

                            for (int i = 0; i < nCount; i++)
                            {
                                // Record i starts at byte offset i*S from the buffer start.
                                STBarNew pBarNew = (STBarNew)Marshal.PtrToStructure(pRawDatagram + i * nSTBarNewSize, typeof(STBarNew));

                                // The scale is taken per bar, so bars in one reply may carry
                                // different multipliers.
                                Int64 iMultiple = CATSBizBase.GetRelativeMulti(pBarNew.multiplier);

                                bars.Add(new CATSBizMemBar() { m_nDate = pBarNew.date, m_nTime = pBarNew.time, m_dblOpenPrice = MarketInt64ToDouble(pBarNew.openPrice, iMultiple), m_dblClosePrice = MarketInt64ToDouble(pBarNew.closePrice, iMultiple), m_dblHighPrice = MarketInt64ToDouble(pBarNew.highPrice, iMultiple), m_dblLowPrice = MarketInt64ToDouble(pBarNew.lowPrice, iMultiple), m_dblPreClosePrice = MarketInt64ToDouble(pBarNew.preClosePrice, iMultiple), m_nVolume = pBarNew.volume, m_dblTurnOver = MarketInt64ToDouble(pBarNew.turnOver, iMultiple) });
                            }
                        }
                    }

                    retVal.nRetCode = nRetCode;
                    retVal.sErrorMsg = sErrorMsg;
                    try
                    {
                        pAnsCB(retVal);
                    }
                    catch (Exception e)
                    {
                        CATSBizManager.CATSBiz_logerror("{0}", e.ToString());
                    }
                }, (IntPtr)pAnsArg))
            {
                BizAfterExecCheck();
            }

            return lReqID;
        }

        #endregion

        #endregion

        #region IncreaseRate
        /// <summary>
        /// Increase-rate handlers. Unlike the other events, it is filled without a duplicate check.
        /// </summary>
        private event T_CatsPubNotify<List<IncreaseRateItem>> _IncreaseRateEvent;

        /// <summary>
        /// A count of 0 or less becomes 50. pubNotify is added on every call, so subscribing twice
        /// with the same delegate makes it fire twice per update. The return value is always 0, and
        /// the holder reports through pAnsCB.
        /// </summary>
        public int SubIncreaseRateListByCnt(double dblMinRatio, int nCnt
            , T_CatsPubNotify<List<IncreaseRateItem>> pubNotify, T_CatsBizNotify<int> pAnsCB, long pAnsArg)
        {
            if (nCnt <= 0)
            {
                nCnt = 50;
            }
            _IncreaseRateListHolder.SubIncreaseRateList(dblMinRatio, nCnt, pAnsCB, pAnsArg);
            _IncreaseRateEvent += pubNotify;
            return 0;
        }

        /// <summary>
        /// Same as SubIncreaseRateListByCnt with the count fixed at 50.
        /// </summary>
        public int SubIncreaseRateList(double dblMinRatio
            , T_CatsPubNotify<List<IncreaseRateItem>> pubNotify, T_CatsBizNotify<int> pAnsCB, long pAnsArg)
        {
            _IncreaseRateListHolder.SubIncreaseRateList(dblMinRatio, 50, pAnsCB, pAnsArg);
            _IncreaseRateEvent += pubNotify;
            return 0;
        }

        /// <summary>
        /// Forwards the cancel to the holder. Handlers stay on _IncreaseRateEvent, and the return
        /// value is always 0.
        /// </summary>
        public int UnSubIncreaseRateList(T_CatsBizNotify<int> pAnsCB, long pAnsArg)
        {
            _IncreaseRateListHolder.UnSubIncreaseRateList(pAnsCB, pAnsArg);
            return 0;
        }

        /// <summary>
        /// Raises _IncreaseRateEvent with the new list. A handler exception is logged, which also
        /// stops the remaining handlers for this update. It always returns 0.
        /// </summary>
        internal int UpdateWhenIncreaseRateListEvent(List<IncreaseRateItem> increaseRateList)
        {
            if (_IncreaseRateEvent != null)
            {
                try
                {
                    _IncreaseRateEvent(increaseRateList);
                }
                catch (Exception e)
                {
                    CATSBizManager.CATSBiz_logerror("{0}",e.ToString());
                }
            }
            return 0;
        }
        #endregion

        #region Candle

        /// <summary>
        /// Relative root for the local candle files, resolved against the process's current
        /// directory until changed.
        /// </summary>
        private string hisMDDirRoot = "md_client_2";
        public string HisMDDirRoot
        {
            get
            {
                return hisMDDirRoot;
            }
            // The setter accepts only a directory that already exists; otherwise it throws
            // ArgumentException and keeps the old root. The getter returns the stored string
            // unchanged.
            set
            {
                if (!Directory.Exists(value))
                {
                    throw new ArgumentException("directory not found: " + value);
                }

                hisMDDirRoot = value;
            }
        }

        /// <summary>
        /// Prepares the local candle store. It fetches the database password list, waiting at most
        /// 10 seconds, then creates the root directory if needed and visits every file beneath it
        /// recursively. Each file that opens with one of the passwords is re-keyed to the last
        /// password of the list. With an empty list the files are only opened and closed. A file
        /// that opens with none of the passwords yields null, which the using statement accepts,
        /// and it is skipped.
        /// </summary>
        public void InitHisMdClientData()
        {
            AutoResetEvent evt = new AutoResetEvent(false);
            GetClientMDPasswordList(cb =>
            {
                // The callback stores whatever list the reply carried. On an error reply that is
                // the empty list GetClientMDPasswordList created, so the field becomes empty.
                mdClientPasswordList = cb.retVal;
                evt.Set();
            });
            // The wait result is ignored. After a timeout the method goes on with the previous
            // list, which is empty before any successful call.
            evt.WaitOne(10000);
            Directory.CreateDirectory(hisMDDirRoot);
            var files = Directory.GetFiles(hisMDDirRoot, "*", SearchOption.AllDirectories);
            foreach (var file in files)
            {
                using (var conn = GetOpendConnection(file, mdClientPasswordList))
                {
                    if (mdClientPasswordList.Count > 0)
                    {
                        if (conn == null)
                        {
                            continue;
                        }
                        // GetOpendConnection tries the list from last to first, so the last entry
                        // is both the first one tried and the one written. A file already on it is
                        // re-keyed to the same value.
                        conn.ChangePassword(mdClientPasswordList.Last());
                    }
                }
            }
        }

        /// <summary>
        /// 通过交易日历反算A股节假日
        /// </summary>
        /// <param name="beginDate"></param>
        /// <param name="endDate"></param>
        /// <param name="tradingDays"></param>
        /// <param name="includeSatSun"></param>
        /// <returns></returns>
        public List<int> GetAShareHoliday(DateTime beginDate, DateTime endDate, List<int> tradingDays, bool includeSatSun = false)
        {
            // Lists every day from beginDate up to but not including endDate as a YYYYMMDD int.
            // The comparison uses the full DateTime, so if endDate's time of day is later than
            // beginDate's, endDate's own day is included too. For a range of one Monday to the
            // following Monday with trading days Monday to Friday, Saturday and Sunday are left,
            // and both are removed unless includeSatSun is true.
            List<int> dayNeedToTest = new List<int>();
            for (DateTime day = beginDate; day < endDate; day = day + TimeSpan.FromDays(1))
            {
                dayNeedToTest.Add(int.Parse(day.ToString(yyyyMMdd)));
            }
            // Except works as a set difference, so duplicates disappear from the result as well.
            List<int> holidays = dayNeedToTest.Except(tradingDays).ToList();
            if (!includeSatSun)
            {
                holidays.RemoveAll(d =>
                {
                    // Each int is turned back into a date with the invariant culture, only to test
                    // for Saturday or Sunday.
                    var dt = DateTime.ParseExact(d.ToString(), yyyyMMdd, CultureInfo.InvariantCulture);
                    return dt.DayOfWeek == DayOfWeek.Saturday
                        || dt.DayOfWeek == DayOfWeek.Sunday;
                });
            }

            return holidays;
        }

        /// <summary>
        /// Asks for the trading calendar between the two dates and returns the request id at once;
        /// pAnsCB receives each row's day as an int. retVal.arg is always 0 here.
        /// </summary>
        public long GetAShareCalendar(DateTime beginDate, DateTime endDate, T_CatsBizNotify<List<int>> pAnsCB)
        {
            BizBeforeExecCheck();
            CATSAPI_MD.CATSAPI_Prepare_GetAShareCalendar(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), CATSAPI_MD.FIELD_GetAShareCalendar_dateBegin, beginDate.ToString(yyyyMMdd));
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), CATSAPI_MD.FIELD_GetAShareCalendar_dateEnd, endDate.ToString(yyyyMMdd));
            long lReqID = bizManager.GetNextSequence();

            CRetVal<List<int>> retVal = new CRetVal<List<int>>();

            List<int> days = new List<int>();
            retVal.nId = lReqID;
            retVal.retVal = days;
            retVal.arg = 0;
            if (0 != CATSAPI_MD.CATSAPI_Execute_GetAShareCalendar(bizManager.GetHandle(), delegate(System.IntPtr pArg)
            {
                int nRetCode = 0;
                string sErrorMsg = "";
                nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);

                if (nRetCode == 0)
                {
                    CATSAPI_MD.CATSAPI_Fetch_GetAShareCalendarResult(bizManager.GetHandle());
                    while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        int nDay = 0;
                        CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), CATSAPI_MD.FIELD_GetAShareCalendar_day, ref nDay);
                        days.Add(nDay);
                    }
                }

                retVal.nRetCode = nRetCode;
                retVal.sErrorMsg = sErrorMsg;
                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception e)
                {
                    CATSBizManager.CATSBiz_logerror(e.ToString());
                }
            }, IntPtr.Zero))
            {
                BizAfterExecCheck();
            }

            return lReqID;
        }

        /// <summary>
        /// Asks for the database password list. The answer is one comma-separated field, read from
        /// the fetched result without a GetNext step, and split into entries: "a,b" gives ["a",
        /// "b"]. An error reply leaves the list empty.
        /// </summary>
        public long GetClientMDPasswordList(T_CatsBizNotify<List<string>> pAnsCB)
        {
            BizBeforeExecCheck();
            CATSAPI_MD.CATSAPI_Prepare_GetPasswordList(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            long lReqID = bizManager.GetNextSequence();

            List<string> passwords = new List<string>();
            CRetVal<List<string>> retVal = new CRetVal<List<string>>();

            retVal.nId = lReqID;
            retVal.retVal = passwords;
            retVal.arg = 0;
            if (0 != CATSAPI_MD.CATSAPI_Execute_GetPasswordList(bizManager.GetHandle(), delegate(IntPtr x)
            {
                int nRetCode = 0;
                String sErrorMsg = "";
                nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                if (nRetCode == 0)
                {
                    CATSAPI_MD.CATSAPI_Fetch_GetPasswordListResult(bizManager.GetHandle());

                    String sList;
                    CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), CATSAPI_MD.FIELD_GetPasswordList_listStr, out sList);
                    passwords.AddRange(sList.Split(",".ToCharArray()));
                }

                retVal.nRetCode = nRetCode;
                retVal.sErrorMsg = sErrorMsg;
                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception e)
                {
                    CATSBizManager.CATSBiz_logerror("{0}",e.ToString());
                }
            }, IntPtr.Zero))
            {
                BizAfterExecCheck();
            }

            return lReqID;
        }

        /// <summary>
        /// Fetches candles for the period. Day is one direct request whose answer goes straight to
        /// pAnsCB. Min1 runs on a background task that splits the range into 100-day windows and
        /// requests them one after another, each window starting where the last ended; a 250-day
        /// range becomes windows of 100, 100 and 50 days. Any other period throws
        /// ArgumentException. The return value is always 0, not a request id.
        /// </summary>
        public long QueryCandles(string symbol, PeriodType period, DateTime beginDateTime, DateTime endDateTime, T_CatsBizNotify<List<CATSBizCandle>> pAnsCB)
        {
            switch (period)
            {
                case PeriodType.Min1:
                    {
                        // The window loop blocks on each reply, so it runs on a pool task. The
                        // caller returns at once, and pAnsCB is called from that task.
                        Task.Factory.StartNew(() =>
                        {
                            CRetVal<List<CATSBizCandle>> retVal = new CRetVal<List<CATSBizCandle>>();
                            retVal.nId = 0;
                            retVal.arg = 0;
                            var candles = new List<CATSBizCandle>();
                            TimeSpan step = TimeSpan.FromDays(100);
                            DateTime stepBegin = beginDateTime;
                            bool reachEnd = false;
                            while (!reachEnd)
                            {
                                DateTime stepEnd = stepBegin + step;
                                if (stepEnd >= endDateTime)
                                {
                                    stepEnd = endDateTime;
                                    reachEnd = true;
                                }

                                // A fresh event per window means a late reply from an earlier
                                // window cannot release a later wait.
                                AutoResetEvent evtDataReady = new AutoResetEvent(false);
                                DoQueryCandles(symbol, period, stepBegin, stepEnd, cb =>
                                {
                                    // Candles are added whatever the window's nRetCode, and that
                                    // code is not copied into retVal. Only a timeout sets an error
                                    // code.
                                    candles.AddRange(cb.retVal);
                                    evtDataReady.Set();
                                });
                                // After 100000 ms without a reply the loop stops with code -2 and
                                // a message naming the window. The candles gathered so far are
                                // still delivered.
                                if (!evtDataReady.WaitOne(100000))
                                {
                                    retVal.nRetCode = -2;
                                    retVal.sErrorMsg = String.Format("query timeout:{0},{1},{2},{3}", symbol, period, stepBegin, stepEnd);
                                    break;
                                }
                                stepBegin = stepEnd;
                            }
                            // ToList hands pAnsCB a copy, separate from the list the window
                            // callbacks filled.
                            retVal.retVal = candles.ToList();
                            try
                            {
                                pAnsCB(retVal);
                            }
                            catch (Exception e)
                            {
                                CATSBizManager.CATSBiz_logerror(e.ToString());
                            }
                        });
                        break;
                    }
                case PeriodType.Day:
                    {
                        DoQueryCandles(symbol, period, beginDateTime, endDateTime, pAnsCB);
                        break;
                    }
                default:
                    {
                        throw new ArgumentException("unsupported period type");
                    }
            }
            

            return 0;
        }
        /// <summary>
        /// Sends one candle query for a symbol, sending the period as its int value, the dates as
        /// yyyyMMdd and the times as HHmmssfff; 09:30 exactly becomes "093000000". Only the first
        /// result row is read, as a buffer of packed STCandle records. Prices use the fixed scale
        /// 10000, so a raw 123400 becomes 12.34. A record whose date or time cannot form a DateTime
        /// is logged and skipped, and the others still load.
        /// </summary>
        public long DoQueryCandles(string symbol, PeriodType period, DateTime beginDateTime, DateTime endDateTime, T_CatsBizNotify<List<CATSBizCandle>> pAnsCB)
        {
            CATSAPI_MD.CATSAPI_Prepare_QueryCandles(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), CATSAPI_MD.FIELD_QueryCandles_symbol, symbol);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), CATSAPI_MD.FIELD_QueryCandles_periodType, ((int)period).ToString());
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), CATSAPI_MD.FIELD_QueryCandles_dateBegin, beginDateTime.ToString(yyyyMMdd));
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), CATSAPI_MD.FIELD_QueryCandles_dateEnd, endDateTime.ToString(yyyyMMdd));
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), CATSAPI_MD.FIELD_QueryCandles_timeBegin, beginDateTime.ToString("HHmmssfff"));
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), CATSAPI_MD.FIELD_QueryCandles_timeEnd, endDateTime.ToString("HHmmssfff"));
            long lReqID = bizManager.GetNextSequence();

            List<CATSBizCandle> candles = new List<CATSBizCandle>();
            CRetVal<List<CATSBizCandle>> retVal = new CRetVal<List<CATSBizCandle>>();

            retVal.nId = lReqID;
            retVal.retVal = candles;
            retVal.arg = 0;
            if (0!=CATSAPI_MD.CATSAPI_Execute_QueryCandles(bizManager.GetHandle(), delegate(IntPtr x)
            {
                int nRetCode = 0;
                string sErrorMsg = "";
                nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);

                if (nRetCode == 0)
                {
                    CATSAPI_MD.CATSAPI_Fetch_QueryCandlesResult(bizManager.GetHandle());
                    if (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        int nRecSize = 0;
                        int nSize = Marshal.SizeOf(typeof(STCandle));
                        IntPtr pRawDatagram = CATSAPI.CATSAPI_GetBuffer(bizManager.GetHandle(), ref nRecSize);

                        int nCount = nRecSize / nSize;
                        for (int i = 0; i < nCount; i++)
                        {
                            // The time is decoded as HHmmssfff. nTime 93000500 gives
                            // 93000500/10000000 = 9 hours, %10000000/100000 = 30 minutes,
                            // %100000/1000 = 0 seconds and %1000 = 500 ms. The date splits as
                            // YYYYMMDD.
                            STCandle stBar = (STCandle)Marshal.PtrToStructure(pRawDatagram + i * nSize, typeof(STCandle));
                            try
                            {
                                candles.Add(new CATSBizCandle
                                {
                                    Symbol = symbol,
                                    DateTimeAt = new DateTime(stBar.nDate / 10000, stBar.nDate % 10000 / 100, stBar.nDate % 100,
                                        stBar.nTime / 10000000, stBar.nTime % 10000000 / 100000, stBar.nTime % 100000 / 1000, stBar.nTime % 1000),
                                    OpenPrice = stBar.nOpen / 10000.0,
                                    HighPrice = stBar.nHigh / 10000.0,
                                    LowPrice = stBar.nLow / 10000.0,
                                    ClosePrice = stBar.nClose / 10000.0,
                                    LastClosePrice = stBar.nLastClose / 10000.0,
                                    PreClosePrice = stBar.nPreClose / 10000.0,
                                    Volume = stBar.iVolume,
                                    TurnOver = stBar.iTurover,
                                    nInterest = stBar.nInterest,
                                    Settle = stBar.nSettle / 10000.0,
                                    PreSettle = stBar.nPreSettle / 10000.0
                                });
                            }
                            catch(Exception e)
                            {
                                CATSBizManager.CATSBiz_logerror("failed to add candle:{0},{1},{2}:{3}",
                                    symbol, stBar.nDate, stBar.nTime, e.ToString());
                            }
                        }
                    }
                }

                retVal.nRetCode = nRetCode;
                retVal.sErrorMsg = sErrorMsg;
                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception e)
                {
                    CATSBizManager.CATSBiz_logerror(e.ToString());
                }
            }, IntPtr.Zero))
            {
                BizAfterExecCheck();
            }

            return lReqID;
        }

        /// <summary>
        /// Batch form of DoQueryCandles: the symbols go as group parameters and period is sent as
        /// the periods parameter alongside the period type. Each candle takes its symbol from the
        /// record, because one reply mixes symbols. Decoding, scaling and skipping of bad records
        /// match DoQueryCandles.
        /// </summary>
        public long DoBatchQueryCandles(IList<string> symbols, PeriodType periodType, int period,
            DateTime beginDateTime, DateTime endDateTime, T_CatsBizNotify<List<CATSBizCandle>> pAnsCB)
        {
            CATSAPI_MD.CATSAPI_Prepare_BatchQueryCandles(bizManager.GetHandle());
            bizManager.SetCatsAcct();

            foreach (var symbol in symbols)
            {
                CATSAPI.CATSAPI_SetGroupParam(bizManager.GetHandle(), "value=" + symbol);
            }

            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), CATSAPI_MD.FIELD_QueryCandles_periodType, ((int)periodType).ToString());
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), CATSAPI_MD.FIELD_QueryCandles_dateBegin, beginDateTime.ToString(yyyyMMdd));
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), CATSAPI_MD.FIELD_QueryCandles_dateEnd, endDateTime.ToString(yyyyMMdd));
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), CATSAPI_MD.FIELD_QueryCandles_timeBegin, beginDateTime.ToString("HHmmssfff"));
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), CATSAPI_MD.FIELD_QueryCandles_timeEnd, endDateTime.ToString("HHmmssfff"));
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), CATSAPI_MD.FIELD_QueryCandles_periods, period.ToString());
            long lReqID = bizManager.GetNextSequence();

            List<CATSBizCandle> candles = new List<CATSBizCandle>();
            CRetVal<List<CATSBizCandle>> retVal = new CRetVal<List<CATSBizCandle>>();

            retVal.nId = lReqID;
            retVal.retVal = candles;
            retVal.arg = 0;
            if (0 != CATSAPI_MD.CATSAPI_Execute_BatchQueryCandles(bizManager.GetHandle(), delegate(IntPtr x)
            {
                int nRetCode = 0;
                string sErrorMsg = "";
                nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);

                if (nRetCode == 0)
                {
                    CATSAPI_MD.CATSAPI_Fetch_BatchQueryCandlesResult(bizManager.GetHandle());
                    if (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        int nRecSize = 0;
                        int nSize = Marshal.SizeOf(typeof(STCandle));
                        IntPtr pRawDatagram = CATSAPI.CATSAPI_GetBuffer(bizManager.GetHandle(), ref nRecSize);

                        int nCount = nRecSize / nSize;
                        for (int i = 0; i < nCount; i++)
                        {
                            STCandle stBar = (STCandle)Marshal.PtrToStructure(pRawDatagram + i * nSize, typeof(STCandle));
                            try
                            {
                                candles.Add(new CATSBizCandle
                                {
                                    Symbol= stBar.symbol,
                                    DateTimeAt = new DateTime(stBar.nDate / 10000, stBar.nDate % 10000 / 100, stBar.nDate % 100,
                                        stBar.nTime / 10000000, stBar.nTime % 10000000 / 100000, stBar.nTime % 100000 / 1000, stBar.nTime % 1000),
                                    OpenPrice = stBar.nOpen / 10000.0,
                                    HighPrice = stBar.nHigh / 10000.0,
                                    LowPrice = stBar.nLow / 10000.0,
                                    ClosePrice = stBar.nClose / 10000.0,
                                    LastClosePrice = stBar.nLastClose / 10000.0,
                                    PreClosePrice = stBar.nPreClose / 10000.0,
                                    Volume = stBar.iVolume,
                                    TurnOver = stBar.iTurover,
                                    nInterest = stBar.nInterest,
                                    Settle = stBar.nSettle / 10000.0,
                                    PreSettle = stBar.nPreSettle / 10000.0
                                });
                            }
                            catch (Exception e)
                            {
                                CATSBizManager.CATSBiz_logerror("failed to add candle:{0},{1}:{2}",
                                    stBar.nDate, stBar.nTime, e.ToString());
                            }
                        }
                    }
                }

                retVal.nRetCode = nRetCode;
                retVal.sErrorMsg = sErrorMsg;
                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception e)
                {
                    CATSBizManager.CATSBiz_logerror(e.ToString());
                }
            }, IntPtr.Zero))
            {
                BizAfterExecCheck();
            }

            return lReqID;
        }

        /// <summary>
        /// Chooses the SQLite file for a period and time. Min1 gives one file per month,
        /// root\candle_m1\candle_min1_ followed by yyyyMM and .data. Day gives one file per year,
        /// root\candle_day\candle_day_ followed by the year and .data. The separators are literal
        /// backslashes. Any other period returns null.
        /// </summary>
        private string GetSqliteFile(PeriodType period, DateTime timeAt)
        {
            switch (period)
            {
                case PeriodType.Min1:
                    {
                        return String.Format(@"{0}\candle_m1\candle_min1_{1}.data", hisMDDirRoot, timeAt.ToString("yyyyMM"));
                    }
                case PeriodType.Day:
                    {
                        return String.Format(@"{0}\candle_day\candle_day_{1}.data", hisMDDirRoot, timeAt.Year);
                    }
                default:
                    {
                        break;
                    }
            }
            return null;
        }

        /// <summary>
        /// Table name is "t_" plus the symbol with every '.' replaced by '_', so "ABC.X" gives
        /// "t_ABC_X". Both periods use the same name because they live in different files. Other
        /// periods throw ArgumentException.
        /// </summary>
        private string GetTableName(String symbol, PeriodType period, DateTime timeAt)
        {
            switch (period)
            {
                case PeriodType.Min1:
                    {
                        return String.Format("t_{0}", symbol).Replace('.', '_');
                    }
                case PeriodType.Day:
                    {
                        return String.Format("t_{0}", symbol).Replace('.', '_');
                    }
                default:
                    {
                        break;
                    }
            }
            throw new ArgumentException("unsupported period type");
        }

        /// <summary>
        /// Copies the password list, so a connection attempt works on a fixed list even if
        /// InitHisMdClientData replaces the field meanwhile.
        /// </summary>
        private List<string> GetClientMDPasswordList()
        {
            List<string> passwords = new List<string>(mdClientPasswordList);
            return passwords;
        }

        /// <summary>
        /// Filled by InitHisMdClientData and empty until then. Every local candle read or write
        /// opens its file with these entries.
        /// </summary>
        private List<string> mdClientPasswordList = new List<string>();

        /// <summary>
        /// Returns an open connection to the file, or null when no password works; the caller owns
        /// and disposes it. A missing file is created with its directories and keyed with the last
        /// password of the list, or left without one if the list is empty. An existing file is
        /// probed: with no passwords it is opened plainly, otherwise each password is tried from
        /// last to first, and the first that opens and can read the table list wins.
        /// </summary>
        private SQLiteConnection GetOpendConnection(string file, List<string> passwords)
        {
            // Reversing a copy leaves the caller's list as it was. ["p1", "p2", "p3"] is tried as
            // p3, p2, p1.
            IEnumerable<string> passwdList = passwords.ToArray().Reverse();
            bool isNewFile = false;
            if (!File.Exists(file))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                SQLiteConnection.CreateFile(file);
                isNewFile = true;
            }

            string cs = "Data Source=" + file + ";Version=3;";
            if (isNewFile)
            {
                SQLiteConnection conn = new SQLiteConnection(cs);
                conn.Open();
                // First() of the reversed sequence is the last entry of the original list, the
                // same one InitHisMdClientData re-keys existing files to.
                if (passwdList.Count() > 0)
                {
                    conn.ChangePassword(passwdList.First());
                }
                return conn;
            }

            if (passwdList.Count() == 0)
            {
                try
                {
                    SQLiteConnection conn = new SQLiteConnection(cs);
                    conn.Open();

                    //试密码：看看是否能读到东西
                    using (SQLiteCommand cmd = new SQLiteCommand(
                        "SELECT name FROM sqlite_master WHERE type='table'", conn))
                    {
                        // Opening alone does not prove the key. Reading the table list does, and
                        // if the read fails the exception is caught below.
                        using (SQLiteDataReader rdr = cmd.ExecuteReader())
                        {
                            rdr.Read();
                        }
                    }

                    return conn;
                }
                catch(Exception e)
                {
                    // Any failure, from opening or from reading, gives null rather than an
                    // exception, so callers decide what a missing connection means.
                    return null;
                }
            }
            else
            {
                foreach (var passwd in passwdList)
                {
                    string csWithPassword = cs;
                    // An empty entry tries the file without a password segment, so an unkeyed file
                    // can still be opened while the list is non-empty.
                    if(passwd.Length > 0)
                    {
                        csWithPassword += "Password=" + passwd;
                    }

                    try
                    {
                        SQLiteConnection conn = new SQLiteConnection(csWithPassword);
                        conn.Open();

                        //试密码：看看是否能读到东西
                        using (SQLiteCommand cmd = new SQLiteCommand(
                            "SELECT name FROM sqlite_master WHERE type='table'", conn))
                        {
                            using (SQLiteDataReader rdr = cmd.ExecuteReader())
                            {
                                rdr.Read();
                            }
                        }

                        return conn;
                    }
                    catch (Exception e)
                    {
                    }
                }
                // Every password failed. The save methods turn this into an exception, and
                // InitHisMdClientData skips the file.
                return null;
            }
        }

        /// <summary>
        /// Saves daily candles into the per-year files. Candles are grouped by year and then by
        /// symbol. Each year's file is opened, one table per symbol is created if needed, and every
        /// candle is written with "replace into" inside one transaction per file. A file that no
        /// password opens throws, but years already committed stay saved.
        /// </summary>
        public void SaveDayCandles(Dictionary<string, List<CATSBizCandle>> allCandles)
        {
            //按合约，年份分类
            Dictionary<int, Dictionary<string, List<CATSBizCandle>>> yearCandles
                = new Dictionary<int, Dictionary<string, List<CATSBizCandle>>>();
            foreach(var item in allCandles)
            {
                var symbol = item.Key;
                var candles = item.Value;
                foreach(var candle in candles)
                {
                    int year = candle.DateTimeAt.Year;
                    if (!yearCandles.ContainsKey(year))
                    {
                        yearCandles[year] = new Dictionary<string, List<CATSBizCandle>>();
                    }
                    if(!yearCandles[year].ContainsKey(symbol))
                    {
                        yearCandles[year][symbol] = new List<CATSBizCandle>();
                    }
                    yearCandles[year][symbol].Add(candle);
                }                
            }

            foreach(var item in yearCandles)
            {
                int year = item.Key;
                // This date serves only to choose the year's file.
                DateTime nowString = new DateTime(year, 1, 1);
                string sqliteFile = GetSqliteFile(PeriodType.Day, nowString);

                // The password list passed here is a copy of mdClientPasswordList made in
                // GetClientMDPasswordList.
                using (var conn = GetOpendConnection(sqliteFile, GetClientMDPasswordList()))
                {
                    if (conn == null)
                    {
                        throw new Exception("no correct database password available");
                    }

                    // One transaction per file. Commit runs only after every symbol of that year
                    // is written, and an exception before it disposes the transaction without
                    // committing.
                    using (var trans = conn.BeginTransaction())
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        foreach (var symbolData in item.Value)
                        {
                            string symbol = symbolData.Key;
                            var candles = symbolData.Value;

                            //建表
                            string tableName = "\"" + GetTableName(symbol, PeriodType.Day, nowString).Replace("\"", "\"\"") + "\"";
                            // The table name built above was quoted as an SQL identifier, with
                            // inner double quotes doubled. f_date is the primary key, so each
                            // symbol table holds one row per day.
                            string tableExpr = String.Format(@"create table if not exists {0}(f_date int, f_open real, f_high real, f_low real, f_close real, f_last_close real, f_prev_close real, f_vol integer, f_turnover integer, f_interest int, f_settle real, f_pre_settle real, primary key(f_date))", tableName);
                            cmd.CommandText = tableExpr;
                            cmd.Parameters.Clear();
                            cmd.ExecuteNonQuery();

                            //存储数据
                            foreach (var candle in candles)
                            {
                                // The command object is reused, so its parameters are cleared
                                // before each row. "replace into" overwrites a row with the same
                                // date instead of failing on the key.
                                cmd.CommandText = String.Format(
                                    @"replace into {0}(f_date, f_open, f_high, f_low, f_close, f_last_close, f_prev_close, f_vol, f_turnover, f_interest, f_settle, f_pre_settle) values (@date,@open,@high,@low,@close,@lastClose,@prevClose,@vol,@turnover,@interest,@settle,@preSettle)",
                                    tableName);
                                cmd.Parameters.Clear();
                                // Only the date is stored, as an int. Two candles on the same day
                                // collapse into one row, the later one winning.
                                cmd.Parameters.AddWithValue("@date", int.Parse(candle.DateTimeAt.ToString(yyyyMMdd)));
                                cmd.Parameters.AddWithValue("@open", candle.OpenPrice);
                                cmd.Parameters.AddWithValue("@high", candle.HighPrice);
                                cmd.Parameters.AddWithValue("@low", candle.LowPrice);
                                cmd.Parameters.AddWithValue("@close", candle.ClosePrice);
                                cmd.Parameters.AddWithValue("@lastClose", candle.LastClosePrice);
                                cmd.Parameters.AddWithValue("@prevClose", candle.PreClosePrice);
                                cmd.Parameters.AddWithValue("@vol", candle.Volume);
                                cmd.Parameters.AddWithValue("@turnover", candle.TurnOver);
                                cmd.Parameters.AddWithValue("@interest", candle.nInterest);
                                cmd.Parameters.AddWithValue("@settle", candle.Settle);
                                cmd.Parameters.AddWithValue("@preSettle", candle.PreSettle);
                                cmd.ExecuteNonQuery();
                            }
                        }

                        trans.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// Wraps a single symbol's candles into the dictionary form and saves them.
        /// </summary>
        public void SaveDayCandles(List<CATSBizCandle> candles, string symbol)
        {
            Dictionary<string, List<CATSBizCandle>> symbolCandles = new Dictionary<string, List<CATSBizCandle>>();
            symbolCandles[symbol] = candles;

            SaveDayCandles(symbolCandles);
        }

        /// <summary>
        /// Same flow as SaveDayCandles, grouped by month. The key is year*100 + month, so month 3
        /// of year Y is Y*100 + 3, and it is split back with /100 and %100 to choose the monthly
        /// file.
        /// </summary>
        public void SaveMin1Candles(Dictionary<string, List<CATSBizCandle>> allCandles)
        {
            //按合约，年份分类
            Dictionary<int, Dictionary<string, List<CATSBizCandle>>> yearCandles
                = new Dictionary<int, Dictionary<string, List<CATSBizCandle>>>();
            foreach(var item in allCandles)
            {
                var symbol = item.Key;
                var candles = item.Value;
                foreach(var candle in candles)
                {
                    int yearMonth = candle.DateTimeAt.Year * 100 + candle.DateTimeAt.Month;
                    if (!yearCandles.ContainsKey(yearMonth))
                    {
                        yearCandles[yearMonth] = new Dictionary<string, List<CATSBizCandle>>();
                    }
                    if(!yearCandles[yearMonth].ContainsKey(symbol))
                    {
                        yearCandles[yearMonth][symbol] = new List<CATSBizCandle>();
                    }
                    yearCandles[yearMonth][symbol].Add(candle);
                }                
            }

            foreach(var item in yearCandles)
            {
                int yearMonth = item.Key;
                DateTime nowString = new DateTime(yearMonth / 100, yearMonth % 100, 1);
                string sqliteFile = GetSqliteFile(PeriodType.Min1, nowString);

                using (var conn = GetOpendConnection(sqliteFile, GetClientMDPasswordList()))
                {
                    if (conn == null)
                    {
                        throw new Exception("no correct database password available");
                    }

                    using (var trans = conn.BeginTransaction())
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        foreach(var symbolData in item.Value)
                        {
                            string symbol = symbolData.Key;
                            var candles = symbolData.Value;

                            //建表
                            string tableName = "\"" + GetTableName(symbol, PeriodType.Min1, nowString).Replace("\"", "\"\"") + "\"";
                            // Minute tables key on date and time together, so one row is kept per
                            // minute.
                            string tableExpr = String.Format(@"create table if not exists {0}(f_date int, f_time int, f_open real, f_high real, f_low real, f_close real, f_last_close real,f_vol integer, f_turnover integer, primary key(f_date, f_time))", tableName);
                            cmd.CommandText = tableExpr;
                            cmd.Parameters.Clear();
                            cmd.ExecuteNonQuery();

                            //存储数据
                            foreach (var candle in candles)
                            {
                                cmd.CommandText = String.Format(
                                    @"replace into {0}(f_date, f_time, f_open, f_high, f_low, f_close, f_last_close, f_vol, f_turnover) values (@date,@time,@open,@high,@low,@close,@lastClose,@vol,@turnover)",
                                    tableName);
                                cmd.Parameters.Clear();
                                cmd.Parameters.AddWithValue("@date", int.Parse(candle.DateTimeAt.ToString(yyyyMMdd)));
                                // Time is stored as an HHmmssfff int, and the leading zero is
                                // lost: 09:31:00.000 becomes 93100000.
                                cmd.Parameters.AddWithValue("@time", int.Parse(candle.DateTimeAt.ToString("HHmmssfff")));
                                cmd.Parameters.AddWithValue("@open", candle.OpenPrice);
                                cmd.Parameters.AddWithValue("@high", candle.HighPrice);
                                cmd.Parameters.AddWithValue("@low", candle.LowPrice);
                                cmd.Parameters.AddWithValue("@close", candle.ClosePrice);
                                cmd.Parameters.AddWithValue("@lastClose", candle.LastClosePrice);
                                cmd.Parameters.AddWithValue("@vol", candle.Volume);
                                cmd.Parameters.AddWithValue("@turnover", candle.TurnOver);
                                cmd.ExecuteNonQuery();
                            }
                        }

                        trans.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// Wraps a single symbol's minute candles into the dictionary form and saves them.
        /// </summary>
        public void SaveMin1Candles(List<CATSBizCandle> candles, string symbol)
        {
            Dictionary<string, List<CATSBizCandle>> symbolCandles = new Dictionary<string, List<CATSBizCandle>>();
            symbolCandles[symbol] = candles;

            SaveMin1Candles(symbolCandles);
        }

        /// <summary>
        /// Sends candles to the saver for the period; any other period throws ArgumentException.
        /// </summary>
        private void SaveCandles(string symbol, PeriodType period, List<CATSBizCandle> candles)
        {
            switch (period)
            {
                case PeriodType.Min1:
                    {
                        SaveMin1Candles(candles, symbol);
                        break;
                    }
                case PeriodType.Day:
                    {
                        SaveDayCandles(candles, symbol);
                        break;
                    }
                default:
                    {
                        throw new ArgumentException("unsupported period type");
                    }
            }
        }

        /// <summary>
        /// Queries candles, saves whatever came back to the local files, and then forwards the same
        /// result to pAnsCB. Candles are saved even when the result carries an error code. If
        /// saving throws, the error is logged and pAnsCB is not called. The return value is always
        /// 0.
        /// </summary>
        public long FillCandles(string symbol, PeriodType period, DateTime beginDateTime, DateTime endDateTime, T_CatsBizNotify<List<CATSBizCandle>> pAnsCB)
        {
            QueryCandles(symbol, period, beginDateTime, endDateTime, cb =>
            {
                try
                {
                    SaveCandles(symbol, period, cb.retVal);
                    pAnsCB(cb);
                }
                catch(Exception e)
                {
                    CATSBizManager.CATSBiz_logerror(e.ToString());
                }
            });
            return 0;
        }

        #endregion

        #region BK
        /// <summary>
        /// Lists BK entries under rootBkid. The first result row holds an STBKInfoRsp header
        /// followed by rsp.count STBKInfo records. The header's errCode and errMsg replace the
        /// API-level code and message, so the caller sees the server's own result.
        /// </summary>
        public long GetBKList(string rootBkid, T_CatsBizNotify<List<CATSBizBKInfo>> pAnsCB)
        {
            BizBeforeExecCheck();
            CATSAPI_MD.CATSAPI_Prepare_GetBKList(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), CATSAPI_MD.FIELD_GetBKList_rootBKId, rootBkid);
            long lReqID = bizManager.GetNextSequence();

            List<CATSBizBKInfo> datas = new List<CATSBizBKInfo>();
            CRetVal<List<CATSBizBKInfo>> retVal = new CRetVal<List<CATSBizBKInfo>>();

            retVal.nId = lReqID;
            retVal.retVal = datas;
            retVal.arg = 0;
            if (0 != CATSAPI_MD.CATSAPI_Execute_GetBKList(bizManager.GetHandle(), delegate(System.IntPtr pArg)
            {
                int nRetCode = 0;
                string sErrorMsg = "";
                nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);

                if (nRetCode == 0)
                {
                    CATSAPI_MD.CATSAPI_Fetch_GetBKListResult(bizManager.GetHandle());
                    if (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        int nRecSize = 0;
                        int nSize = Marshal.SizeOf(typeof(STBKInfo));
                        IntPtr pRawDatagram = CATSAPI.CATSAPI_GetBuffer(bizManager.GetHandle(), ref nRecSize);
                        STBKInfoRsp rsp = (STBKInfoRsp)Marshal.PtrToStructure(pRawDatagram, typeof(STBKInfoRsp));
                        nRetCode = rsp.errCode;
                        sErrorMsg = rsp.errMsg;
                        for (int i = 0; i < rsp.count; i++)
                        {
                            // Record i is read at offset header size + i * record size. With a
                            // header of H bytes and records of S bytes, the third record starts at
                            // H + 2S.
                            STBKInfo bk = (STBKInfo)Marshal.PtrToStructure(
                                pRawDatagram + Marshal.SizeOf(typeof(STBKInfoRsp)) + i * nSize, typeof(STBKInfo));
                            datas.Add(new CATSBizBKInfo {
                                bkid=bk.bkid,
                                name=bk.name,
                                levelNum=bk.levelNum
                            });
                        }
                    }
                }

                retVal.nRetCode = nRetCode;
                retVal.sErrorMsg = sErrorMsg;
                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception e)
                {
                    CATSBizManager.CATSBiz_logerror(e.ToString());
                }
            }, IntPtr.Zero))
            {
                BizAfterExecCheck();
            }

            return lReqID;
        }

        /// <summary>
        /// Lists the components of one BK as of a date. The buffer uses the same STBKInfoRsp
        /// header, followed by STBKComp records, and the header's code and message replace the
        /// API-level ones.
        /// </summary>
        public long GetBKComps(string bkid, DateTime inDate, T_CatsBizNotify<List<CATSBizBKComp>> pAnsCB)
        {
            BizBeforeExecCheck();
            CATSAPI_MD.CATSAPI_Prepare_GetBKComps(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), CATSAPI_MD.FIELD_GetBKComps_bkId, bkid);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), CATSAPI_MD.FIELD_GetBKComps_date, inDate.ToString(yyyyMMdd));
            long lReqID = bizManager.GetNextSequence();

            List<CATSBizBKComp> datas = new List<CATSBizBKComp>();
            CRetVal<List<CATSBizBKComp>> retVal = new CRetVal<List<CATSBizBKComp>>();

            retVal.nId = lReqID;
            retVal.retVal = datas;
            retVal.arg = 0;
            if (0 != CATSAPI_MD.CATSAPI_Execute_GetBKComps(bizManager.GetHandle(), delegate(System.IntPtr pArg)
            {
                int nRetCode = 0;
                string sErrorMsg = "";
                nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);

                if (nRetCode == 0)
                {
                    CATSAPI_MD.CATSAPI_Fetch_GetBKCompsResult(bizManager.GetHandle());
                    if (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        int nRecSize = 0;
                        int nSize = Marshal.SizeOf(typeof(STBKComp));
                        IntPtr pRawDatagram = CATSAPI.CATSAPI_GetBuffer(bizManager.GetHandle(), ref nRecSize);
                        STBKInfoRsp rsp = (STBKInfoRsp)Marshal.PtrToStructure(pRawDatagram, typeof(STBKInfoRsp));
                        nRetCode = rsp.errCode;
                        sErrorMsg = rsp.errMsg;
                        for (int i = 0; i < rsp.count; i++)
                        {
                            STBKComp comp = (STBKComp)Marshal.PtrToStructure(
                                pRawDatagram + Marshal.SizeOf(typeof(STBKInfoRsp)) + i * nSize, typeof(STBKComp));
                            datas.Add(new CATSBizBKComp
                            {
                                symbol=comp.symbol,
                                inDate=comp.inDate,
                            });
                        }
                    }
                }

                retVal.nRetCode = nRetCode;
                retVal.sErrorMsg = sErrorMsg;
                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception e)
                {
                    CATSBizManager.CATSBiz_logerror(e.ToString());
                }
            }, IntPtr.Zero))
            {
                BizAfterExecCheck();
            }

            return lReqID;
        }
        /// <summary>
        /// Fetches derived daily figures for one symbol between two dates. The layout is the
        /// STBKInfoRsp header followed by STDayDerivedIndex records. Each result takes the
        /// requested symbol, not one from the record.
        /// </summary>
        public long GetDayDerivedIndex(string symbol, DateTime dateBegin, DateTime dateEnd, T_CatsBizNotify<List<CATSBizDayDerivedIndex>> pAnsCB)
        {
            BizBeforeExecCheck();
            CATSAPI_MD.CATSAPI_Prepare_GetDayDerivedIndex(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), CATSAPI_MD.FIELD_GetDayDerivedIndex_symbol, symbol);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), CATSAPI_MD.FIELD_GetDayDerivedIndex_dateBegin, dateBegin.ToString(yyyyMMdd));
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), CATSAPI_MD.FIELD_GetDayDerivedIndex_dateEnd, dateEnd.ToString(yyyyMMdd));
            long lReqID = bizManager.GetNextSequence();

            List<CATSBizDayDerivedIndex> datas = new List<CATSBizDayDerivedIndex>();
            CRetVal<List<CATSBizDayDerivedIndex>> retVal = new CRetVal<List<CATSBizDayDerivedIndex>>();

            retVal.nId = lReqID;
            retVal.retVal = datas;
            retVal.arg = 0;
            if (0 != CATSAPI_MD.CATSAPI_Execute_GetDayDerivedIndex(bizManager.GetHandle(), delegate(System.IntPtr pArg)
            {
                int nRetCode = 0;
                string sErrorMsg = "";
                nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);

                if (nRetCode == 0)
                {
                    CATSAPI_MD.CATSAPI_Fetch_GetDayDerivedIndexResult(bizManager.GetHandle());
                    if (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        int nRecSize = 0;
                        int nSize = Marshal.SizeOf(typeof(STDayDerivedIndex));
                        IntPtr pRawDatagram = CATSAPI.CATSAPI_GetBuffer(bizManager.GetHandle(), ref nRecSize);
                        STBKInfoRsp rsp = (STBKInfoRsp)Marshal.PtrToStructure(pRawDatagram, typeof(STBKInfoRsp));
                        nRetCode = rsp.errCode;
                        sErrorMsg = rsp.errMsg;
                        for (int i = 0; i < rsp.count; i++)
                        {
                            STDayDerivedIndex comp = (STDayDerivedIndex)Marshal.PtrToStructure(
                                pRawDatagram + Marshal.SizeOf(typeof(STBKInfoRsp)) + i * nSize, typeof(STDayDerivedIndex));
                            datas.Add(new CATSBizDayDerivedIndex
                            {
                                symbol= symbol,
                                inDate=comp.inDate,
                                HSL=comp.HSL,
                                HSLLTGB=comp.HSLLTGB,
                                marketValue=comp.marketValue,
                                marketValueCir=comp.marketValueCir,
                                pe=comp.pe,
                                pe_ttm=comp.pe_ttm,
                                pb=comp.pb,
                                pcf=comp.pcf,
                                pcf_ttm=comp.pcf_ttm,
                                ps=comp.ps,
                                ps_ttm=comp.ps_ttm,
                                DRZGB=comp.DRZGB,
                                DRLTGB=comp.DRLTGB,
                                DRZYLTGB=comp.DRZYLTGB,
                                DRJZC=comp.DRJZC,
                            });
                        }
                    }
                }

                retVal.nRetCode = nRetCode;
                retVal.sErrorMsg = sErrorMsg;
                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception e)
                {
                    CATSBizManager.CATSBiz_logerror(e.ToString());
                }
            }, IntPtr.Zero))
            {
                BizAfterExecCheck();
            }

            return lReqID;
        }

        /// <summary>
        /// Runs a query given as sqlBase with named parameters. Names and values go as separate
        /// indexed lists with their own counts, paramNames_0 and on, and paramValues_0 and on. The
        /// result gives rows and cols, error fields that replace the API-level ones, column names
        /// col_0 to col_{cols-1}, and cells cell_{row}_{col}. Two rows by three columns reads
        /// col_0..col_2 and cell_0_0..cell_1_2.
        /// </summary>
        public long QueryFDData(String sqlBase, List<string> paramNames, List<string> paramValues, T_CatsBizNotify<CATSFDData> pAnsCB)
        {
            CATSAPI_MD.CATSAPI_Prepare_QueryFDData(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), CATSAPI_MD.FIELD_QueryFDData_sqlBase, sqlBase);

            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "paramNames_count", paramNames.Count.ToString());
            for (int i = 0; i < paramNames.Count; i++)
            {
                CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), String.Format("paramNames_{0}", i), paramNames[i]);
            }

            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "paramValues_count", paramValues.Count.ToString());
            for (int i = 0; i < paramValues.Count; i++)
            {
                CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), String.Format("paramValues_{0}", i), paramValues[i]);
            }
            long lReqID = bizManager.GetNextSequence();

            CATSFDData fdData = new CATSFDData();
            CRetVal<CATSFDData> retVal = new CRetVal<CATSFDData>();

            retVal.nId = lReqID;
            retVal.retVal = fdData;
            retVal.arg = 0;
            if (0 != CATSAPI_MD.CATSAPI_Execute_QueryFDData(bizManager.GetHandle(), delegate(System.IntPtr pArg)
            {
                int nRetCode = 0;
                string sErrorMsg = "";
                nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);

                if (nRetCode == 0)
                {
                    CATSAPI_MD.CATSAPI_Fetch_GetQueryFDDataResult(bizManager.GetHandle());
                    if (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        int rows = CATSBizBase.GetRSInt32(bizManager, CATSAPI_MD.FIELD_GetQueryFDData_rows, 0);
                        int cols = CATSBizBase.GetRSInt32(bizManager, CATSAPI_MD.FIELD_GetQueryFDData_cols, 0);
                        nRetCode = CATSBizBase.GetRSInt32(bizManager, CATSAPI_MD.FIELD_GetQueryFDData_errCode, 0);
                        sErrorMsg = CATSBizBase.GetRSString(bizManager, CATSAPI_MD.FIELD_GetQueryFDData_errMsg);
                        for (int colIndex = 0; colIndex < cols; colIndex++)
                        {
                            fdData.ColumnNames.Add(CATSBizBase.GetRSString(bizManager, String.Format("col_{0}", colIndex)));
                        }
                        for(int rowIndex = 0; rowIndex < rows; rowIndex++)
                        {
                            List<string> row = new List<string>();
                            for(int colIndex = 0; colIndex < cols; colIndex++)
                            {
                                row.Add(CATSBizBase.GetRSString(bizManager, String.Format("cell_{0}_{1}", rowIndex, colIndex)));
                            }
                            fdData.TableData.Add(row);
                        }
                    }
                }

                retVal.nRetCode = nRetCode;
                retVal.sErrorMsg = sErrorMsg;
                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception e)
                {
                    CATSBizManager.CATSBiz_logerror(e.ToString());
                }
            }, IntPtr.Zero))
            {
                BizAfterExecCheck();
            }

            return lReqID;
        }

        #endregion

        #region Intraday bars

        /// <summary>
        /// True when the YYYYMMDD date and HHmmssfff time form a real DateTime. Constructor
        /// failures return false, so nTime 250000000 (hour 25) or a month of 13 is rejected.
        /// </summary>
        private static bool IsValidDateTime(int date, int timems)
        {
            int year = date / 10000;
            int month = (date % 10000) / 100;
            int day = date % 100;

            try
            {
                new DateTime(year, month, day,
                            timems / 10000000, (timems / 100000) % 100, (timems / 1000) % 100, timems % 1000);
            }
            catch(Exception e)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Fetches today's intraday candles for one symbol as CATSBizMemBar. A record with date 0
        /// takes today's local date. A record that still fails IsValidDateTime is logged and
        /// skipped. An exception while adding sets code -2 and stops the loop, keeping the bars
        /// already added. Nothing is returned; the result arrives only through pAnsCB.
        /// </summary>
        public void GetIntradayBars(string symbol, T_CatsBizNotify<List<CATSBizMemBar>> pAnsCB)
        {
            BizBeforeExecCheck();
            CATSAPI_MD.CATSAPI_Prepare_GetIntradayCandles(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), CATSAPI_MD.FIELD_GetIntradayCandles_symbol, symbol);
            long lReqID = bizManager.GetNextSequence();

            List<CATSBizMemBar> bars = new List<CATSBizMemBar>();
            CRetVal<List<CATSBizMemBar>> retVal = new CRetVal<List<CATSBizMemBar>>();

            retVal.nId = lReqID;
            retVal.retVal = bars;
            retVal.arg = 0;
            if (0 != CATSAPI_MD.CATSAPI_Execute_GetIntradayCandles(bizManager.GetHandle(),
                delegate(IntPtr x)
                {
                    int nRetCode = 0;
                    string sErrorMsg = "";
                    nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);

                    if (nRetCode == 0)
                    {
                        CATSAPI_MD.CATSAPI_Fetch_GetIntradayCandlesResult(bizManager.GetHandle());
                        if (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                        {
                            int nRecSize = 0;
                            int nSize = Marshal.SizeOf(typeof(STCandle));
                            IntPtr pRawDatagram = CATSAPI.CATSAPI_GetBuffer(bizManager.GetHandle(), ref nRecSize);

                            int nCount = nRecSize / nSize;
                            for (int i = 0; i < nCount; i++)
                            {
                                STCandle stBar = new STCandle();
                                try
                                {
                                    stBar = (STCandle)Marshal.PtrToStructure(pRawDatagram + i * nSize, typeof(STCandle));

                                    // The local clock fills in a missing date.
                                    int date_ = (stBar.nDate == 0) ? int.Parse(DateTime.Now.ToString(yyyyMMdd)) : stBar.nDate;
                                    if(!IsValidDateTime(date_, stBar.nTime))
                                    {
                                        CATSBizManager.CATSBiz_logerror("skipped error candle:" + Dump(stBar));
                                        continue;
                                    }

                                    // The stored time drops the milliseconds: nTime 93000500
                                    // becomes 93000. Prices use the fixed scale 10000, while
                                    // turnover is copied unscaled.
                                    bars.Add(new CATSBizMemBar
                                    {
                                        m_nDate = date_,
                                        m_nTime = stBar.nTime / 1000,
                                        m_dblOpenPrice = stBar.nOpen / 10000.0,
                                        m_dblHighPrice = stBar.nHigh / 10000.0,
                                        m_dblLowPrice = stBar.nLow / 10000.0,
                                        m_dblClosePrice = stBar.nClose / 10000.0,
                                        m_dblPreClosePrice = stBar.nPreClose / 10000.0,
                                        m_nVolume = stBar.iVolume,
                                        m_dblTurnOver = stBar.iTurover
                                    });
                                }
                                catch (Exception e)
                                {
                                    // stBar is declared outside the try so the failing record can
                                    // be dumped in the log and the returned message.
                                    CATSBizManager.CATSBiz_logerror("adding intraday candle error:{0} {1}", e, Dump(stBar));
                                    nRetCode = -2;
                                    sErrorMsg = "error adding " + Dump(stBar);
                                    break;
                                }
                            }
                        }
                    }

                    retVal.nRetCode = nRetCode;
                    retVal.sErrorMsg = sErrorMsg;
                    try
                    {
                        pAnsCB(retVal);
                    }
                    catch (Exception e)
                    {
                        CATSBizManager.CATSBiz_logerror(e.ToString());
                    }
                }, IntPtr.Zero))
            {
                BizAfterExecCheck();
            }
        }

        /// <summary>
        /// Fetches the latest minute bar for each symbol in one request. Each STBarExNew record
        /// carries its own symbol and multiplier. Only whole records are read, and pAnsArg is
        /// echoed in retVal.arg.
        /// </summary>
        public long GetLastMinBars(IList<string> symbols, T_CatsBizNotify<List<CATSBizMemBarEx>> pAnsCB, long pAnsArg = 0)
        {
            BizBeforeExecCheck();
            CATSAPI_MD.CATSAPI_Prepare_GetLastMinCandles(bizManager.GetHandle());
            bizManager.SetCatsAcct();

            foreach (var symbol in symbols)
            {
                CATSAPI.CATSAPI_SetGroupParam(bizManager.GetHandle(), "value=" + symbol);
            }
            long lReqID = bizManager.GetNextSequence();

            List<CATSBizMemBarEx> bars = new List<CATSBizMemBarEx>();
            CRetVal<List<CATSBizMemBarEx>> retVal = new CRetVal<List<CATSBizMemBarEx>>();
            retVal.nId = lReqID;
            retVal.retVal = bars;
            retVal.arg = pAnsArg;

            if (0 != CATSAPI_MD.CATSAPI_Execute_GetLastMinCandelsNew(bizManager.GetHandle(),
                delegate(IntPtr x)
                {
                    int nRetCode = 0;
                    string sErrorMsg = "";
                    nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);

                    if (nRetCode == 0)
                    {
                        CATSAPI_MD.CATSAPI_Fetch_GetLastMinCandlesResult(bizManager.GetHandle());
                        if (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                        {
                            int nRecSize = 0;
                            int nSize = Marshal.SizeOf(typeof(STBarExNew));
                            IntPtr pRawDatagram = CATSAPI.CATSAPI_GetBuffer(bizManager.GetHandle(), ref nRecSize);

                            int nCount = nRecSize / nSize;
                            for (int i = 0; i < nCount; i++)
                            {
                                STBarExNew stBarEx = (STBarExNew)Marshal.PtrToStructure(pRawDatagram + i * nSize, typeof(STBarExNew));
                                Int64 iMultiple = CATSBizBase.GetRelativeMulti(stBarEx.multiplier);

                                // new string(char[]) keeps every char of the array, including any
                                // trailing '\0' padding.
                                bars.Add(new CATSBizMemBarEx() {
                                    m_strSymbol = new string(stBarEx.symbol),
                                    m_nDate = stBarEx.date,
                                    m_nTime = stBarEx.time,
                                    m_dblOpenPrice = MarketInt64ToDouble(stBarEx.openPrice, iMultiple),
                                    m_dblClosePrice = MarketInt64ToDouble(stBarEx.closePrice, iMultiple),
                                    m_dblHighPrice = MarketInt64ToDouble(stBarEx.highPrice, iMultiple),
                                    m_dblLowPrice = MarketInt64ToDouble(stBarEx.lowPrice, iMultiple),
                                    m_dblPreClosePrice = MarketInt64ToDouble(stBarEx.preClosePrice, iMultiple),
                                    m_nVolume = stBarEx.volume,
                                    m_dblTurnOver = MarketInt64ToDouble(stBarEx.turnOver, iMultiple)
                                });
                            }
                        }
                    }

                    retVal.nRetCode = nRetCode;
                    retVal.sErrorMsg = sErrorMsg;
                    try
                    {
                        pAnsCB(retVal);
                    }
                    catch (Exception e)
                    {
                        CATSBizManager.CATSBiz_logerror(e.ToString());
                    }
                }, ((IntPtr)pAnsArg)))
            {
                BizAfterExecCheck();
            }

            return lReqID;
        }

        #endregion


        #region Trading sessions

        /// <summary>
        /// Derives the exchange as the text after the last '.' of the symbol; without a dot,
        /// LastIndexOf returns -1 and the whole symbol is used. The subtype comes from the cached
        /// commodity, or "" when it is not cached. The other overload does the request.
        /// </summary>
        public void GetTradingSessions(string symbol, T_CatsBizNotify<List<int>> pAnsCB)
        {
            Commodity com = GetCommodity(symbol);
            string exchange = symbol.Substring(symbol.LastIndexOf('.') + 1);
            string subtype = com == null ? "" : com.m_strCommoditySubType;
            GetTradingSessions(exchange, subtype, cb =>
            {
                pAnsCB(cb);
            });
        }

        /// <summary>
        /// Asks for the session times of an exchange and product; pAnsCB receives one int per
        /// result row.
        /// </summary>
        public void GetTradingSessions(string exchange, string product, T_CatsBizNotify<List<int>> pAnsCB)
        {
            BizBeforeExecCheck();
            CATSAPI_MD.CATSAPI_Prepare_GetTradingSessions(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), CATSAPI_MD.FIELD_GetTradingSessions_exchange, exchange);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), CATSAPI_MD.FIELD_GetTradingSessions_product, product);
            long lReqID = bizManager.GetNextSequence();

            List<int> times = new List<int>();
            CRetVal<List<int>> retVal = new CRetVal<List<int>>();

            retVal.nId = lReqID;
            retVal.retVal = times;
            retVal.arg = 0;
            if (0 != CATSAPI_MD.CATSAPI_Execute_GetTradingSessions(bizManager.GetHandle(), delegate(IntPtr x)
            {
                int nRetCode = 0;
                string sErrorMsg = "";
                nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);

                if (nRetCode == 0)
                {
                    CATSAPI_MD.CATSAPI_Fetch_GetTradingSessionsResult(bizManager.GetHandle());
                    while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        int iTime = 0;
                        CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), CATSAPI_MD.FIELD_GetTradingSessions_time, ref iTime);
                        times.Add(iTime);
                    }
                }

                retVal.nRetCode = nRetCode;
                retVal.sErrorMsg = sErrorMsg;
                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception e)
                {
                    CATSBizManager.CATSBiz_logerror(e.ToString());
                }
            }, IntPtr.Zero))
            {
                BizAfterExecCheck();
            }
        }

        #endregion
        #region MD Ranking List

        /// <summary>
        /// Fetches a ranking list described by reqField, which SetParam writes into the request.
        /// When the reply's count is positive and the buffer is an exact multiple of
        /// STRealMarketData, every record is converted with no cache merge, so negative raw values
        /// pass through. If the buffer is not an exact multiple, nothing is parsed and the code
        /// stays 0. pAnsArg is echoed in retVal.arg but not passed to Execute.
        /// </summary>
        public long GetMDRankingList(MDRankListReqField reqField, T_CatsBizNotify<List<CATSBizMarketData>> pAnsCB, long pAnsArg = 0)
        {
            BizBeforeExecCheck();
            CATSAPI_MD.CATSAPI_Prepare_GetMDRankingList(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            SetParam(reqField);
            long lReqID = bizManager.GetNextSequence();

            CRetVal<List<CATSBizMarketData>> retVal = new CRetVal<List<CATSBizMarketData>>();
            retVal.retVal = new List<CATSBizMarketData>();
            retVal.nId = lReqID;
            retVal.arg = pAnsArg;

            CATSBizManager.CATSBiz_loginfo("Biz GetMDRankingList({0}):{1}", 
                lReqID, CATSBizBase.DumpObjectSimple(reqField));
            if (0 != CATSAPI_MD.CATSAPI_Execute_GetMDRankingList(bizManager.GetHandle(), delegate(System.IntPtr pArg)
            {
                int nRetCode = 0;
                string sErrorMsg = "";
                nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                // The code is stored before the result is read, so pAnsCB always sees the
                // API-level code here.
                retVal.nRetCode = nRetCode;
                retVal.sErrorMsg = sErrorMsg;

                CATSBizManager.CATSBiz_loginfo("Biz GetMDRankingList({0}) CB {1},{2}", lReqID, nRetCode, sErrorMsg);

                if (nRetCode == 0)
                {
                    CATSAPI_MD.CATSAPI_Fetch_GetMDRankingListResult(bizManager.GetHandle());
                    if(CATSAPI.CATSAPI_GetNext(bizManager.GetHandle())==0)
                    {
                        int count_ = CATSBizBase.GetRSInt32(bizManager, CATSAPI_MD.FIELD_GetMDRankingList_count, 0);
                        CATSAPI.logdebug(string.Format("GetMDRankingList Count {0}", count_));
                        if (count_ > 0)
                        {
                            int nRecSize = 0;
                            int nSize = Marshal.SizeOf(typeof(STRealMarketData));
                            IntPtr pRawDatagram = CATSAPI.CATSAPI_GetBuffer(bizManager.GetHandle(), ref nRecSize);
                            if (nRecSize % nSize == 0)
                            {
                                while (nRecSize >= nSize)
                                {
                                    STRealMarketData pRealMarketData = (STRealMarketData)Marshal.PtrToStructure(pRawDatagram, typeof(STRealMarketData));

                                    retVal.retVal.Add(ParseSTRealMarketData(pRealMarketData, null, false));
                                    nRecSize -= nSize;
                                    pRawDatagram += nSize;
                                }
                            }
                        }
                    }
                }

                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception e)
                {
                    CATSBizManager.CATSBiz_logerror("{0}",e.ToString());
                }

            }, 0))
            {
                BizAfterExecCheck();
            }

            return lReqID;
        }

        #endregion

        #region MDAccerRankList

        /// <summary>
        /// Copies an accer record field by field without any scaling; the symbol and time char
        /// arrays become strings.
        /// </summary>
        private CATSBizMarketDataAccer ParseSTRealMarketDataAccer(STRealMarketDataAccer pRealMarketData)
        {
            CATSBizMarketDataAccer marketData = new CATSBizMarketDataAccer {
                symbol = new string(pRealMarketData.symbol),
                date = pRealMarketData.date,
                time = new string(pRealMarketData.time),
                accer = pRealMarketData.accer,
                lastPrice = pRealMarketData.lastPrice,
                prevClosePrice = pRealMarketData.prevClosePrice,
                turnOver = pRealMarketData.turnOver,
                volume = pRealMarketData.volume
            };

            return marketData;
        }

        /// <summary>
        /// Fetches the top entries of the accer ranking. Records are read while at least one whole
        /// record remains, and a trailing partial record is ignored. There is no exact-multiple
        /// check, unlike GetMDRankingList.
        /// </summary>
        public long GetMDAccerRankingList(int count, T_CatsBizNotify<List<CATSBizMarketDataAccer>> pAnsCB, long pAnsArg)
        {
            BizBeforeExecCheck();
            CATSAPI_MD.CATSAPI_Prepare_GetMDAccerRankingList(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), CATSAPI_MD.FIELD_GetMDAccerRankingList_count, count.ToString());
            long lReqID = bizManager.GetNextSequence();

            CRetVal<List<CATSBizMarketDataAccer>> retVal = new CRetVal<List<CATSBizMarketDataAccer>>();
            retVal.retVal = new List<CATSBizMarketDataAccer>();
            retVal.nId = lReqID;
            retVal.arg = pAnsArg;

            CATSBizManager.CATSBiz_loginfo("Biz GetMDAccerRankingList({0}):{1}",
                lReqID, string.Format("count={0}", count));
            if (0 != CATSAPI_MD.CATSAPI_Execute_GetMDAccerRankingList(bizManager.GetHandle(), delegate(System.IntPtr pArg)
            {
                int nRetCode = 0;
                string sErrorMsg = "";
                nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                retVal.nRetCode = nRetCode;
                retVal.sErrorMsg = sErrorMsg;

                CATSBizManager.CATSBiz_loginfo("Biz GetMDAccerRankingList({0}) CB {1},{2}", lReqID, nRetCode, sErrorMsg);

                if (nRetCode == 0)
                {
                    CATSAPI_MD.CATSAPI_Fetch_GetMDAccerRankingListResult(bizManager.GetHandle());
                    if (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        int nRecSize = 0;
                        int nSize = Marshal.SizeOf(typeof(STRealMarketDataAccer));
                        IntPtr pRawDatagram = CATSAPI.CATSAPI_GetBuffer(bizManager.GetHandle(), ref nRecSize);

                        while (nRecSize >= nSize)
                        {
                            STRealMarketDataAccer pRealMarketData = (STRealMarketDataAccer)Marshal.PtrToStructure(pRawDatagram, typeof(STRealMarketDataAccer));

                            retVal.retVal.Add(ParseSTRealMarketDataAccer(pRealMarketData));
                            nRecSize -= nSize;
                            pRawDatagram += nSize;
                        }
                    }
                }

                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception e)
                {
                    CATSBizManager.CATSBiz_logerror("{0}",e.ToString());
                }

            }, 0))
            {
                BizAfterExecCheck();
            }
            return lReqID;
        }

        #endregion

        #region QueryMDList

        /// <summary>
        /// Fetches current market data for the listed symbols in one request, decoded exactly like
        /// GetMDRankingList. It uses the ranking list's count field, needs a positive count and an
        /// exact-multiple buffer, and merges nothing with the cache.
        /// </summary>
        public long QueryMDList(List<string> symbols, T_CatsBizNotify<List<CATSBizMarketData>> pAnsCB, long pAnsArg = 0)
        {
            BizBeforeExecCheck();
            CATSAPI_MD.CATSAPI_Prepare_QueryMDList(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            foreach(var symbol in symbols)
                CATSAPI.CATSAPI_SetGroupParam(bizManager.GetHandle(), "value=" + symbol);
            long lReqID = bizManager.GetNextSequence();

            CRetVal<List<CATSBizMarketData>> retVal = new CRetVal<List<CATSBizMarketData>>();
            retVal.retVal = new List<CATSBizMarketData>();
            retVal.nId = lReqID;
            retVal.arg = pAnsArg;

            CATSBizManager.CATSBiz_loginfo("Biz QueryMDList({0}):Count {1},{2}",
                lReqID, symbols.Count,
                String.Join(",", symbols));
            if (0 != CATSAPI_MD.CATSAPI_Execute_QueryMDList(bizManager.GetHandle(), delegate(System.IntPtr pArg)
            {
                int nRetCode = 0;
                string sErrorMsg = "";
                nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                retVal.nRetCode = nRetCode;
                retVal.sErrorMsg = sErrorMsg;

                CATSBizManager.CATSBiz_loginfo("Biz QueryMDList({0}) CB {1},{2}", lReqID, nRetCode, sErrorMsg);

                if (nRetCode == 0)
                {
                    CATSAPI_MD.CATSAPI_Fetch_QueryMDListResult(bizManager.GetHandle());
                    if (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        var count = CATSBizBase.GetRSInt32(bizManager, CATSAPI_MD.FIELD_GetMDRankingList_count, 0);
                        if(count > 0)
                        {
                            int nRecSize = 0;
                            int nSize = Marshal.SizeOf(typeof(STRealMarketData));
                            IntPtr pRawDatagram = CATSAPI.CATSAPI_GetBuffer(bizManager.GetHandle(), ref nRecSize);
                            if (nRecSize % nSize == 0)
                            {
                                while (nRecSize >= nSize)
                                {
                                    STRealMarketData pRealMarketData = (STRealMarketData)Marshal.PtrToStructure(pRawDatagram, typeof(STRealMarketData));

                                    retVal.retVal.Add(ParseSTRealMarketData(pRealMarketData, null, false));
                                    nRecSize -= nSize;
                                    pRawDatagram += nSize;
                                }
                            }
                        }
                    }
                }

                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception e)
                {
                    CATSBizManager.CATSBiz_logerror("{0}",e.ToString());
                }

            }, 0))
            {
                BizAfterExecCheck();
            }

            return lReqID;
        }

        #endregion

        #region MatchDetail and OrderQueue

        /// <summary>
        /// Order-queue handlers. Invoked outside the lock and without a try/catch, so a handler
        /// exception goes back to whoever delivered the queue.
        /// </summary>
        private event T_CatsPubNotify<CATSBizOrderQueue> _OrderQueueEvent;
        /// <summary>
        /// Keeps at most one queue per trade side for each symbol: a queue with the same side is
        /// removed before the new one is added, so buy and sell queues are held side by side. The
        /// event fires after the lock is released. It always returns 0.
        /// </summary>
        public int UpdateWhenOrderQueue(CATSBizOrderQueue orderQueue)
        {
            lock (orderQueueMutex_)
            {
                List<CATSBizOrderQueue> orderQueues = null;
                if (orderQueueMap_.TryGetValue(orderQueue.m_strSymbol, out orderQueues))
                {
                    for (var i = 0; i < orderQueues.Count; i++)
                    {
                        CATSBizOrderQueue item = orderQueues[i];
                        if (item.m_strTradeSide == orderQueue.m_strTradeSide)
                        {
                            orderQueues.Remove(item);
                            break;
                        }
                    }
                    orderQueues.Add(orderQueue);
                }
                else
                {
                    orderQueues = new List<CATSBizOrderQueue>();
                    orderQueues.Add(orderQueue);
                    orderQueueMap_[orderQueue.m_strSymbol] = orderQueues;
                }
            }
            if (_OrderQueueEvent != null)
            {
                _OrderQueueEvent(orderQueue);
            }

            return 0;
        }

        /// <summary>
        /// Builds a CATSBizOrderQueue from the raw struct. The side char becomes a one-char string,
        /// and each entry of abVolume becomes an order at the record's single price. It then stores
        /// and publishes the queue like the other overload.
        /// </summary>
        public int UpdateWhenOrderQueue(STRealMarketData_OrderQueue orderQueue_Internal)
        {
            CATSBizOrderQueue orderQueue = new CATSBizOrderQueue();
            orderQueue.m_nDate = orderQueue_Internal.date;
            orderQueue.m_nTime = orderQueue_Internal.time;
            orderQueue.m_strSymbol = orderQueue_Internal.symbol;
            orderQueue.m_strTradeSide = new string(orderQueue_Internal.side, 1);

            foreach (UInt32 vol in orderQueue_Internal.abVolume)
            {
                CATSBizOrderQueueOrder order = new CATSBizOrderQueueOrder();
                order.m_dblPrice = orderQueue_Internal.price;
                // The UInt32 volume is cast to int. In an unchecked context a value above
                // int.MaxValue wraps to a negative number.
                order.m_nVolume = (int)vol;
                orderQueue.m_vOrders.Add(order);
            }

            lock (orderQueueMutex_)
            {
                List<CATSBizOrderQueue> orderQueues = null;
                if (orderQueueMap_.TryGetValue(orderQueue.m_strSymbol, out orderQueues))
                {
                    for (int i = 0; i < orderQueues.Count; i++)
                    {
                        CATSBizOrderQueue item = orderQueues[i];
                        if (item.m_strTradeSide == orderQueue.m_strTradeSide)
                        {
                            orderQueues.Remove(item);
                            break;
                        }
                    }
                    orderQueues.Add(orderQueue);

                }
                else
                {
                    orderQueues = new List<CATSBizOrderQueue>();
                    orderQueues.Add(orderQueue);
                    orderQueueMap_[orderQueue.m_strSymbol] = orderQueues;
                }
            }

            if (_OrderQueueEvent != null)
            {
                _OrderQueueEvent(orderQueue);
            }

            return 0;
        }

        /// <summary>
        /// Latest queues per symbol, at most one per side, guarded by orderQueueMutex_.
        /// </summary>
        private Dictionary<string, List<CATSBizOrderQueue>> orderQueueMap_ =
            new Dictionary<string, List<CATSBizOrderQueue>>();
        /// <summary>
        /// Guards orderQueueMap_ and orderQueueHolderMap_. ReSubAllTopic also holds it while the
        /// order-queue holders resubscribe.
        /// </summary>
        private Object orderQueueMutex_ = new Object();

        /// <summary>
        /// Returns deep clones of the cached queues for one side: TRADESIDE_BUY when isBuyQueue is
        /// true, TRADESIDE_SELL otherwise, which is the default. The result is empty if nothing is
        /// cached for the symbol.
        /// </summary>
        public List<CATSBizOrderQueue> GetOrderQueue(string sSymbol, bool isBuyQueue = false)
        {
            List<CATSBizOrderQueue> orderQueues = new List<CATSBizOrderQueue>();
            lock (orderQueueMutex_)
            {
                List<CATSBizOrderQueue> orderQueuesMy = null;
                if (orderQueueMap_.TryGetValue(sSymbol, out orderQueuesMy))
                {
                    foreach (CATSBizOrderQueue orderQueue in orderQueuesMy)
                    {
                        if ((isBuyQueue && orderQueue.m_strTradeSide == CATSBizBase.TRADESIDE_BUY)
                            || (!isBuyQueue && orderQueue.m_strTradeSide == CATSBizBase.TRADESIDE_SELL))
                            orderQueues.Add(orderQueue.DeepClone());
                    }
                }
            }
            return orderQueues;
        }

        /// <summary>
        /// Same flow as SubMarketData, using the order-queue holder and _OrderQueueEvent: get or
        /// create the holder under orderQueueMutex_, subscribe, and on 0 attach pubNotify once.
        /// </summary>
        public int SubOrderQueue(string sSymbol,
            T_CatsPubNotify<CATSBizOrderQueue> pubNotify,
            T_CatsBizNotify<int> pAnsCB, long pAnsArg = 0)
        {
            lock (orderQueueMutex_)
            {
                CCATSBizOrderQueueHolder pOrderQueueHolder;
                if (!orderQueueHolderMap_.TryGetValue(sSymbol, out pOrderQueueHolder))
                {
                    CCATSBizOrderQueueHolder pOrderQueueHolderNew = new CCATSBizOrderQueueHolder(bizManager);
                    pOrderQueueHolderNew.m_sSymbol = sSymbol;
                    orderQueueHolderMap_[sSymbol] = pOrderQueueHolderNew;
                    pOrderQueueHolder = pOrderQueueHolderNew;
                }

                int nRetCode = pOrderQueueHolder.SubOrderQueue(pAnsCB, pAnsArg);
                if (nRetCode == 0)
                {
                    bool bExisted = false; // already added before?
                    if (_OrderQueueEvent != null)
                    {
                        Delegate[] ds = _OrderQueueEvent.GetInvocationList();
                        for (int i = 0; i < ds.Length; i++)
                        {
                            if (ds[i].Equals(pubNotify))
                            {
                                bExisted = true;
                                break;
                            }
                        }
                    }
                    if (!bExisted)
                    {
                        _OrderQueueEvent += pubNotify;
                    }
                }

                return nRetCode;
            }
        }

        /// <summary>
        /// Gets or creates the holder and forwards the cancel. Cached queues and handlers stay in
        /// place.
        /// </summary>
        public int UnSubOrderQueue(string sSymbol, T_CatsBizNotify<int> pAnsCB, long pAnsArg = 0)
        {
            lock (orderQueueMutex_)
            {
                CCATSBizOrderQueueHolder pOrderQueueHolder;
                if (!orderQueueHolderMap_.TryGetValue(sSymbol, out pOrderQueueHolder))
                {
                    CCATSBizOrderQueueHolder pOrderQueueHolderNew = new CCATSBizOrderQueueHolder(bizManager);
                    pOrderQueueHolderNew.m_sSymbol = sSymbol;
                    orderQueueHolderMap_[sSymbol] = pOrderQueueHolderNew;
                    pOrderQueueHolder = pOrderQueueHolderNew;
                }

                return pOrderQueueHolder.UnSubOrderQueue(pAnsCB, pAnsArg);
            }
        }

        /// <summary>
        /// One order-queue holder per symbol; entries are only added, and ReSubAllTopic replays all
        /// of them.
        /// </summary>
        private Dictionary<string, CCATSBizOrderQueueHolder> orderQueueHolderMap_ =
            new Dictionary<string, CCATSBizOrderQueueHolder>();

        private event T_CatsPubNotify<CATSBizMatchDetail> _MatchDetailEvent;

        /// <summary>
        /// Guards matchDetailHolderMap_ and the stock-match holder calls.
        /// </summary>
        private Object matchDetailMutex_ = new Object();
        private Dictionary<string, CCATSBizStockMatchDetailHolder> matchDetailHolderMap_ =
            new Dictionary<string, CCATSBizStockMatchDetailHolder>();

        private Object _MatchDetailCacheMutex = new Object();
        /// <summary>
        /// The last 50 match details per symbol, guarded by _MatchDetailCacheMutex. It is emptied
        /// on reconnect, and per symbol when its subscription ends.
        /// </summary>
        private Dictionary<string, List<CATSBizMatchDetail>> _MatchDetailCache =
            new Dictionary<string, List<CATSBizMatchDetail>>();

        /// <summary>
        /// Returns the cached list itself, not a copy, when the symbol has one. Otherwise,
        /// including for null or empty symbols, it returns a new empty list.
        /// </summary>
        public List<CATSBizMatchDetail> GetMatchDetail(String symbol)
        {
            lock (_MatchDetailCacheMutex)
            {
                if (!String.IsNullOrEmpty(symbol) && _MatchDetailCache.ContainsKey(symbol))
                {
                    return _MatchDetailCache[symbol];
                }
                return new List<CATSBizMatchDetail>();
            }
        }

        private void ClearMatchDetail()
        {
            lock (_MatchDetailCacheMutex)
            {
                _MatchDetailCache.Clear();
            }
        }

        private void ClearMatchDetail(String symbol)
        {
            lock (_MatchDetailCacheMutex)
            {
                if (!String.IsNullOrEmpty(symbol) && _MatchDetailCache.ContainsKey(symbol))
                {
                    _MatchDetailCache.Remove(symbol);
                }
            }
        }

        /// <summary>
        /// Appends the detail to its symbol's list, creating the list if needed, and trims it to
        /// the newest 50. The event fires outside the lock and without a try/catch. It always
        /// returns 0.
        /// </summary>
        public int UpdateWhenMatchDetail(CATSBizMatchDetail matchDetail)
        {
            lock (_MatchDetailCacheMutex)
            {
                List<CATSBizMatchDetail> matchDetails = null;
                if (!_MatchDetailCache.TryGetValue(matchDetail.m_strSymbol, out matchDetails))
                {
                    matchDetails = new List<CATSBizMatchDetail>();
                    _MatchDetailCache[matchDetail.m_strSymbol] = matchDetails;
                }
                matchDetails.Add(matchDetail);
                if (matchDetails.Count > 50)
                {
                    // Oldest entries sit at the front. At 51 entries, one is removed from index 0.
                    matchDetails.RemoveRange(0, matchDetails.Count - 50);
                }
            }

            if (_MatchDetailEvent != null)
            {
                _MatchDetailEvent(matchDetail);
            }

            return 0;
        }

        /// <summary>
        /// Same flow as the other subscribe methods, using the stock-match holder and
        /// _MatchDetailEvent.
        /// </summary>
        public int SubMatchDetail(string sSymbol,
            T_CatsPubNotify<CATSBizMatchDetail> pubNotify,
            T_CatsBizNotify<int> pAnsCB, long pAnsArg = 0)
        {
            lock (matchDetailMutex_)
            {
                CCATSBizStockMatchDetailHolder pStockMatchDetailHolder;
                if (!matchDetailHolderMap_.TryGetValue(sSymbol, out pStockMatchDetailHolder))
                {
                    CCATSBizStockMatchDetailHolder pStockMatchDetailHolderNew = new CCATSBizStockMatchDetailHolder(bizManager);
                    pStockMatchDetailHolderNew.m_sSymbol = sSymbol;
                    matchDetailHolderMap_[sSymbol] = pStockMatchDetailHolderNew;
                    pStockMatchDetailHolder = pStockMatchDetailHolderNew;
                }

                int nRetCode = pStockMatchDetailHolder.SubStockMatchDetail(pAnsCB, pAnsArg);
                if (nRetCode == 0)
                {
                    bool bExisted = false; // already added before?
                    if (_MatchDetailEvent != null)
                    {
                        Delegate[] ds = _MatchDetailEvent.GetInvocationList();
                        for (int i = 0; i < ds.Length; i++)
                        {
                            if (ds[i].Equals(pubNotify))
                            {
                                bExisted = true;
                                break;
                            }
                        }
                    }
                    if (!bExisted)
                    {
                        _MatchDetailEvent += pubNotify;
                    }
                }

                return nRetCode;
            }
        }

        /// <summary>
        /// Forwards the cancel. When the holder then reports no subscription, the symbol's cached
        /// details are dropped so GetMatchDetail returns an empty list. The holder's code is
        /// returned unchanged.
        /// </summary>
        public int UnSubMatchDetail(string sSymbol, T_CatsBizNotify<int> pAnsCB, long pAnsArg = 0)
        {
            lock (matchDetailMutex_)
            {
                CCATSBizStockMatchDetailHolder pStockMatchDetailHolder;
                if (!matchDetailHolderMap_.TryGetValue(sSymbol, out pStockMatchDetailHolder))
                {
                    CCATSBizStockMatchDetailHolder pStockMatchDetailHolderNew = new CCATSBizStockMatchDetailHolder(bizManager);
                    pStockMatchDetailHolderNew.m_sSymbol = sSymbol;
                    matchDetailHolderMap_[sSymbol] = pStockMatchDetailHolderNew;
                    pStockMatchDetailHolder = pStockMatchDetailHolderNew;
                }

                int nRetCode = pStockMatchDetailHolder.UnSubStockMatchDetail(pAnsCB, pAnsArg);
                if(!pStockMatchDetailHolder.GetSubFlag())
                {
                    ClearMatchDetail(sSymbol);
                }

                return nRetCode;
            }
        }

        #endregion

        #region etf
        /// <summary>
        /// Fetches one ETF's definition and its component rows. A null fund code is sent as an
        /// empty string. The scalar fields are read straight after the first fetch without a
        /// GetNext step; the components are then read row by row from their own result set.
        /// </summary>
        public long QueryETFInfo(string sFundCode, T_CatsBizNotify<ETFInfo> pAnsCB, long pAnsArg = 0)
        {
            CATSAPI_Trade.CATSAPI_Prepare_QueryETFInfo(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), CATSAPI_Trade.FIELD_QueryETFInfo_fundId, sFundCode ?? String.Empty);
            long lReqID = bizManager.GetNextSequence();

            ETFInfo info = new ETFInfo();

            CRetVal<ETFInfo> retVal = new CRetVal<ETFInfo>();
            retVal.nId = lReqID;
            retVal.retVal = info;
            retVal.arg = pAnsArg;

            CATSBizManager.CATSBiz_loginfo("Biz QueryETFInfo({0}):{1}", retVal.nId, sFundCode);

            if (0 != CATSAPI_Trade.CATSAPI_Execute_QueryETFInfo(bizManager.GetHandle(), delegate(System.IntPtr pArg)
            {
                int nRetCode = 0;
                string sErrorMsg = "";
                nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);

                CATSBizManager.CATSBiz_loginfo("Biz QueryETFInfo({0}) CB {1},{2}", retVal.nId, nRetCode, sErrorMsg);

                if (nRetCode == 0)
                {
                    CATSAPI_Trade.CATSAPI_Fetch_QueryETFInfoResult(bizManager.GetHandle());

                    CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), CATSAPI_Trade.FIELD_QueryETFInfoResult_fundId_jy, out info.m_sFundId_jy);
                    CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), CATSAPI_Trade.FIELD_QueryETFInfoResult_fundId_ss, out info.m_sFundId_ss);
                    CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), CATSAPI_Trade.FIELD_QueryETFInfoResult_tradingDay, out info.m_sTradingDay);
                    CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), CATSAPI_Trade.FIELD_QueryETFInfoResult_cashComponent, ref info.m_dblCashComponent);
                    CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), CATSAPI_Trade.FIELD_QueryETFInfoResult_NAVperCU, ref info.m_dblNAVPerCU);
                    CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), CATSAPI_Trade.FIELD_QueryETFInfoResult_NAV, ref info.m_dblNAV);
                    CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), CATSAPI_Trade.FIELD_QueryETFInfoResult_estimateCashComponent, ref info.m_dblEstimateCashComponent);
                    CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), CATSAPI_Trade.FIELD_QueryETFInfoResult_maxCashRatio, ref info.m_dblMaxCashRation);
                    CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), CATSAPI_Trade.FIELD_QueryETFInfoResult_maxCreation, ref info.m_dblMaxCreation);
                    CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), CATSAPI_Trade.FIELD_QueryETFInfoResult_maxRedemption, ref info.m_dblMaxRedemption);
                    CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), CATSAPI_Trade.FIELD_QueryETFInfoResult_publish, ref info.m_nPublish);
                    CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), CATSAPI_Trade.FIELD_QueryETFInfoResult_creationRedemptionUnit, ref info.m_nCreationRedemptionUnit);
                    CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), CATSAPI_Trade.FIELD_QueryETFInfoResult_creationRedemption, ref info.m_nCreationRedemption);
                    CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), CATSAPI_Trade.FIELD_QueryETFInfoResult_creationLimit, out info.m_nCreationLimit);
                    CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), CATSAPI_Trade.FIELD_QueryETFInfoResult_redemptionLimit, out info.m_nRedemptionLimit);


                    CATSAPI_Trade.CATSAPI_Fetch_QueryETFInfoResult_ComponentsInfo(bizManager.GetHandle());

                    while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        ETFComponent component = new ETFComponent();

                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), CATSAPI_Trade.FIELD_QueryETFInfoResult_ComponentsInfo_fundId_jy, out component.m_sFundId_jy);

                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), CATSAPI_Trade.FIELD_QueryETFInfoResult_ComponentsInfo_stockId, out component.m_sStockId);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), CATSAPI_Trade.FIELD_QueryETFInfoResult_ComponentsInfo_stockName, out component.m_sStockName);
                        CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), CATSAPI_Trade.FIELD_QueryETFInfoResult_ComponentsInfo_quantity, ref component.m_nQuantity);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), CATSAPI_Trade.FIELD_QueryETFInfoResult_ComponentsInfo_cashSubstitute, out component.m_sCashSubstitute);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), CATSAPI_Trade.FIELD_QueryETFInfoResult_ComponentsInfo_cashSubstituteRatio, ref component.m_dblCashSubstituteRatio);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), CATSAPI_Trade.FIELD_QueryETFInfoResult_ComponentsInfo_cashSubstituteAmt, ref component.m_dblCashSubstituteAmt);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), CATSAPI_Trade.FIELD_QueryETFInfoResult_ComponentsInfo_cashSubstituteDiscountRatio, ref component.m_dblCashSubstituteDiscountRatio);

                        info.m_vComponents.Add(component);
                    }
                }

                retVal.nRetCode = nRetCode;
                retVal.sErrorMsg = sErrorMsg;
                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception e)
                {
                    CATSBizManager.CATSBiz_logerror("{0}",e.ToString());
                }
            }, (IntPtr)pAnsArg))
            {
                BizAfterExecCheck();
            }

            return lReqID;
        }

        /// <summary>
        /// Lists every ETF. Each row is read into an ETFInfo with the same scalar fields as
        /// QueryETFInfo, but no components. The result is fetched even after an error, but the loop
        /// runs only when the code is 0, so an error gives an empty list.
        /// </summary>
        public long QueryETFList(T_CatsBizNotify<List<ETFInfo>> pAnsCB, long pAnsArg)
        {
            CATSAPI_Trade.CATSAPI_Prepare_QueryETFList(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            long lReqID = bizManager.GetNextSequence();

            CRetVal<List<ETFInfo>> retVal = new CRetVal<List<ETFInfo>>();
            List<ETFInfo> respList = new List<ETFInfo>();
            retVal.nId = lReqID;
            retVal.retVal = respList;
            retVal.arg = pAnsArg;

            CATSBizManager.CATSBiz_loginfo("Biz QueryETFList({0})", retVal.nId);

            if (0 != CATSAPI_Trade.CATSAPI_Execute_QueryETFList(bizManager.GetHandle(), delegate(System.IntPtr pArg)
          {
              int nRetCode = 0;
              string sErrorMsg = "";
              nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);

              CATSBizManager.CATSBiz_loginfo("Biz QueryETFList({0}) CB {1},{2}", retVal.nId, nRetCode, sErrorMsg);

              CATSAPI_Trade.CATSAPI_Fetch_QueryETFListResult(bizManager.GetHandle());

              while (nRetCode == 0 && CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
              {
                  ETFInfo info = new ETFInfo();

                  CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), CATSAPI_Trade.FIELD_QueryETFInfoResult_fundId_jy, out info.m_sFundId_jy);
                  CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), CATSAPI_Trade.FIELD_QueryETFInfoResult_fundId_ss, out info.m_sFundId_ss);
                  CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), CATSAPI_Trade.FIELD_QueryETFInfoResult_tradingDay, out info.m_sTradingDay);
                  CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), CATSAPI_Trade.FIELD_QueryETFInfoResult_cashComponent, ref info.m_dblCashComponent);
                  CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), CATSAPI_Trade.FIELD_QueryETFInfoResult_NAVperCU, ref info.m_dblNAVPerCU);
                  CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), CATSAPI_Trade.FIELD_QueryETFInfoResult_NAV, ref info.m_dblNAV);
                  CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), CATSAPI_Trade.FIELD_QueryETFInfoResult_estimateCashComponent, ref info.m_dblEstimateCashComponent);
                  CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), CATSAPI_Trade.FIELD_QueryETFInfoResult_maxCashRatio, ref info.m_dblMaxCashRation);
                  CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), CATSAPI_Trade.FIELD_QueryETFInfoResult_maxCreation, ref info.m_dblMaxCreation);
                  CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), CATSAPI_Trade.FIELD_QueryETFInfoResult_maxRedemption, ref info.m_dblMaxRedemption);
                  CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), CATSAPI_Trade.FIELD_QueryETFInfoResult_publish, ref info.m_nPublish);
                  CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), CATSAPI_Trade.FIELD_QueryETFInfoResult_creationRedemptionUnit, ref info.m_nCreationRedemptionUnit);
                  CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), CATSAPI_Trade.FIELD_QueryETFInfoResult_creationRedemption, ref info.m_nCreationRedemption);
                  CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), CATSAPI_Trade.FIELD_QueryETFInfoResult_creationLimit, out info.m_nCreationLimit);
                  CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), CATSAPI_Trade.FIELD_QueryETFInfoResult_redemptionLimit, out info.m_nRedemptionLimit);

                  respList.Add(info);
              }

              retVal.nRetCode = nRetCode;
              retVal.sErrorMsg = sErrorMsg;
              try
              {
                  pAnsCB(retVal);
              }
              catch (Exception e)
              {
                  CATSBizManager.CATSBiz_logerror("{0}",e.ToString());
              }
          }, (IntPtr)pAnsArg))
            {
                BizAfterExecCheck();
            }

            return lReqID;
        }
        #endregion

        #region 工具方法

        /// <summary>
        /// Formats an object as "name=value, " for each public field and then each public property,
        /// leaving a trailing separator. It is used to log intraday candles that failed. A null
        /// argument throws at GetType, and a property getter that throws surfaces as a
        /// TargetInvocationException.
        /// </summary>
        public static String Dump(object o)
        {
            StringBuilder sb = new StringBuilder();
            System.Type objType = o.GetType();
            FieldInfo[] fis = objType.GetFields();
            if (fis.Length > 0)
                foreach (FieldInfo fi in fis)
                {
                    sb.Append(fi.Name).Append("=").Append(fi.GetValue(o)).Append(", ");
                }
            PropertyInfo[] pis = objType.GetProperties();
            if (pis.Length > 0)
                foreach (PropertyInfo pi in pis)
                {
                    sb.Append(pi.Name).Append("=").Append(pi.GetValue(o, null)).Append(", ");
                }
            return sb.ToString();
        }
        #endregion
    }
}
