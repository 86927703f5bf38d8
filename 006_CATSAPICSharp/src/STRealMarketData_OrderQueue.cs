/*
 * Mutable record of public fields, with no behavior of its own.
 */
using System.Collections.Generic;

namespace CATSAPI_CSharp
{
    public class STRealMarketData_OrderQueue
    {
        public string symbol;
        public int date;
        public int time;
        public char side;
        public uint price;
        public uint orderCnt;
        public uint abItems;
        /// <summary>
        /// Starts empty per instance, so callers can append without allocating.
        /// </summary>
        public List<uint> abVolume = new List<uint>();
    }
}
