/*
 * One market-data snapshot for a symbol, carrying an acceleration value alongside last price,
 * previous close, turnover and volume.
 */
using System;
using CATSAPI_CSharp;

namespace CATSBizManager_CSharp
{
    public class CATSBizMarketDataAccer
    {
        public string symbol;
        public int date;              ///< UTC日期 yyyymmdd
        public string time;               ///< UTC时间 hhmmss
        public int accer;                ///< 加速度
        /// <summary>
        /// Prices are held as unsigned integers rather than doubles.
        /// </summary>
        public uint lastPrice;           ///< 最新价
        public uint prevClosePrice;     ///< 昨收价
        public Int64 turnOver;           ///< 成交额
        public Int64 volume;             ///< 成交量
    }
}
