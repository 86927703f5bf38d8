/*
 * Plain data records implementing ITradingSessionData: a one-minute candle with top-of-book quote
 * and OHLC prices, an extended candle with volume, turnover, TWAP and VWAP, and an order record
 * with fill, cancel and timing fields. Every Clone uses MemberwiseClone, so the copy is shallow;
 * its string fields point to the same immutable strings. Each ToString prints Day and Time with
 * Time padded to at least four digits, so a Time of 931 becomes "0931".
 */
using CATSBizManager_CSharp;
using System;
using System.Speech.Synthesis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.TCA
{
    public class TCAMin1Candle : ITradingSessionData
    {
        public string Symbol { get; set; } // Symbol

        public string Exchange { get; set; } // Exchange

        public string Day { get; set; } // 日期

        public int Time { get; set; } // 时间

        public double Bid1 { get; set; } // 买一价

        public double Ask1 { get; set; } // 卖一价

        public long BidVolume1 { get; set; } // 买一量

        public long AskVolume1 { get; set; } // 卖一量

        public double OpenPrice { get; set; }

        public double HighPrice { get; set; }

        public double LowPrice { get; set; }

        public double ClosePrice { get; set; }
        /// <summary>
        /// Shallow copy of every property, cast back to this type before being returned as the
        /// interface.
        /// </summary>
        public ITradingSessionData Clone()
        {
            return (TCAMin1Candle)MemberwiseClone();
        }

        public override string ToString()
        {
            // The "d4" format only sets a minimum width, so values under four digits get leading
            // zeros and longer values print in full.
            return Day + " " + Time.ToString("d4");
        }
    }
    /// <summary>
    /// Holds per-minute aggregates rather than quotes; it shares Symbol, Exchange, Day and Time
    /// with TCAMin1Candle, so the two can be matched by those fields.
    /// </summary>
    public class TCAMin1CandleEx : ITradingSessionData
    {
        public string Symbol { get; set; } // Symbol

        public string Exchange { get; set; } // Exchange

        public string Day { get; set; } // 日期

        public int Time { get; set; } // 时间

        public long CandleVolume { get; set; }

        public double CandleTurnover { get; set; }

        public double CandleTWAP { get; set; }

        public double CandelVWAP { get; set; }

        public ITradingSessionData Clone()
        {
            return (TCAMin1CandleEx)MemberwiseClone();
        }

        public override string ToString()
        {
            return Day + " " + Time.ToString("d4");
        }
    }

    /// <summary>
    /// ToString identifies the record by Day and Time, while OrderTimeStr and EndTimeStr format the
    /// HHMMSS-style integers for display.
    /// </summary>
    public class TCAOrder : ITradingSessionData
    {
        public string Day { get; set; } // 日期

        public int Time { get; set; } // 时间

        public string Symbol { get; set; } // Symbol

        public long OrderQty { get; set; } // 委托数量

        public double OrderPrice { get; set; } // 委托价格

        public string TradeSide { get; set; } // 交易方向

        public long FilledQty { get; set; } // 成交数量

        public double AvgPrice { get; set; } // 成交均价

        public long CancelQty { get; set; } // 撤单数量

        public int Status { get; set; } // 委托状态

        public int OrderTime { get; set; } // 委托时间

        public int EndTime { get; set; } // 结束时间

        public string OrderTimeStr => ConvertTime(OrderTime);

        public string EndTimeStr => ConvertTime(EndTime);

        /// <summary>
        /// Reads the integer as HHMMSS. For 93005: 93005 / 10000 = 9, 93005 / 100 % 100 = 30 and
        /// 93005 % 100 = 5, giving "09:30:05".
        /// </summary>
        private string ConvertTime(int time)
        {
            try
            {
                return string.Format("{0:d2}:{1:d2}:{2:d2}", time / 10000, time / 100 % 100, time % 100);
            }
            catch (Exception) { }
            // Fallback shows the raw number if formatting throws.
            return time.ToString();
        }
        public ITradingSessionData Clone()
        {
            return (TCAOrder)MemberwiseClone();
        }

        public override string ToString()
        {
            return Day + " " + Time.ToString("d4");
        }


    }

}
