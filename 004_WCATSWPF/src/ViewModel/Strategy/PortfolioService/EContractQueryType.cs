/*
 * Holds the two contract query codes and a shared dictionary mapping each code to its localized
 * label.
 */
using System;
using System.Collections.Generic;

namespace WCATSWPF.ViewModel.Strategy.PortfolioService
{
    public class EContractQueryType
    {
        public const String Unfinished = "0";
        public const String Closed = "1";
        /// <summary>
        /// Both labels are fetched once, when the class is first initialized.
        /// </summary>
        public static readonly Dictionary<String, String> ContractQueryTypeDic = new Dictionary<String, String>() { { Unfinished, System.ResourcesHelper.GetResource("Res_Unfinished") }, { Closed, System.ResourcesHelper.GetResource("Res_Closed") } };
    }
}
