/*
 * Defines five algorithm codes "1" to "5" and a dictionary mapping each code to its algorithm
 * name.
 */
using System.Collections.Generic;

namespace WCATSWPF.ViewModel.Strategy.PortfolioService
{
    public class EDDAlgoType
    {
        public static string ZJPOV6 =  "1";
        public static string ZJTWAP6 = "2";
        public static string ZJVWAP6 = "3";
        public static string ZJVOL6 = "4";
        public static string ZJSniper6 = "5";

        /// <summary>
        /// Static initializers run in text order, so the fields above must stay declared first or
        /// the keys would be null. Reassigning a field later leaves the dictionary's keys
        /// unchanged.
        /// </summary>
        public static Dictionary<string, string> AlgoTypeDic = new Dictionary<string, string>()
        {
            {ZJPOV6, "ZJPOV6"},
            {ZJTWAP6, "ZJTWAP6"},
            {ZJVWAP6, "ZJVWAP6"},
            {ZJVOL6, "ZJVOL6"},
            {ZJSniper6, "ZJSniper6"}
        };
    }
}
