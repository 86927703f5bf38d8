/*
 * Maps one AccountOptionPositionViewModel to a DBF row indexed by
 * AccountOptionPositionViewModelFieldIdx. Account and contract text is copied as given, and the
 * symbol name is looked up from SymbolFull. Quantities use plain ToString. Prices, profits and
 * market value have their commas stripped by RemoveDot.
 */
using System;
using System.Windows.Controls;

using WCATSWPF.ViewModel.Mine;
using WCATSWPF.DataModel;

namespace WCATSWPF.Utils
{
    public class OptionPosDBFExport : DBFFileRW<AccountOptionPositionViewModel>
    {
        public OptionPosDBFExport(string dbfFilePath)
            : base(dbfFilePath, 8)
        {
        }

        /// <summary>
        /// Removes commas only; null or empty text yields an empty string.
        /// </summary>
        private static string RemoveDot(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return string.Empty;
            }

            return text.Replace(",", "");
        }

        /// <summary>
        /// An empty or whitespace symbol gives an empty name and skips the WHelper.GetCommodityName
        /// lookup.
        /// </summary>
        private static string SymbolFullToName(string symbolFull)
        {
            if (symbolFull.IsNullOrEmptyOrWhiteSpace())
            {
                return string.Empty;
            }
            else
            {
                return Helper.WHelper.GetCommodityName(symbolFull);
            }
        }

        protected override void ToRecord(AccountOptionPositionViewModel optionPosition)
        {
            SetField((uint)AccountOptionPositionViewModelFieldIdx.Account, optionPosition.Account);
            SetField((uint)AccountOptionPositionViewModelFieldIdx.AccountType, optionPosition.AccountType);
            SetField((uint)AccountOptionPositionViewModelFieldIdx.AccountRemark,optionPosition.AccountRemark);
            SetField((uint)AccountOptionPositionViewModelFieldIdx.ContractCode, optionPosition.ContractCode);
            SetField((uint)AccountOptionPositionViewModelFieldIdx.SymbolName, SymbolFullToName(optionPosition.SymbolFull));
            SetField((uint)AccountOptionPositionViewModelFieldIdx.SymbolFull, optionPosition.SymbolFull);
            SetField((uint)AccountOptionPositionViewModelFieldIdx.TargetSymbol, optionPosition.TargetSymbol);
            SetField((uint)AccountOptionPositionViewModelFieldIdx.OptionType, optionPosition.OptionType);
            SetField((uint)AccountOptionPositionViewModelFieldIdx.Direction, optionPosition.Direction);
            // Several columns take properties with different names: OpenQty from RealOpenQty,
            // CloseQty from RealDropQty and StopQty from EntrustDropQty. Further down,
            // RequirementMargin comes from MarginCount and RestDay from RemainDay.
            SetField((uint)AccountOptionPositionViewModelFieldIdx.CurrentQty, optionPosition.CurrentQty.ToString());
            SetField((uint)AccountOptionPositionViewModelFieldIdx.EnabledQty, optionPosition.EnabledQty.ToString());
            SetField((uint)AccountOptionPositionViewModelFieldIdx.OpenQty, optionPosition.RealOpenQty.ToString());
            SetField((uint)AccountOptionPositionViewModelFieldIdx.CloseQty, optionPosition.RealDropQty.ToString());
            SetField((uint)AccountOptionPositionViewModelFieldIdx.StopQty, optionPosition.EntrustDropQty.ToString());
            // There is no NaN check here; whatever the default ToString yields is written after
            // comma removal.
            SetField((uint)AccountOptionPositionViewModelFieldIdx.LastPrice, RemoveDot(optionPosition.LastPrice.ToString()));
            SetField((uint)AccountOptionPositionViewModelFieldIdx.CostPrice, RemoveDot(optionPosition.CostPrice.ToString()));
            SetField((uint)AccountOptionPositionViewModelFieldIdx.PositionProfit, RemoveDot(optionPosition.PositionProfit.ToString()));
            SetField((uint)AccountOptionPositionViewModelFieldIdx.ExecuteProfit, RemoveDot(optionPosition.ExecuteProfit.ToString()));
            SetField((uint)AccountOptionPositionViewModelFieldIdx.MarketValue, RemoveDot(optionPosition.MarketValue.ToString()));
            // A null ExecuteDay is written as an empty string.
            SetField((uint)AccountOptionPositionViewModelFieldIdx.ExecuteDay, optionPosition.ExecuteDay??string.Empty);
            SetField((uint)AccountOptionPositionViewModelFieldIdx.RequirementMargin, optionPosition.MarginCount.ToString());
            SetField((uint)AccountOptionPositionViewModelFieldIdx.RestDay, optionPosition.RemainDay.ToString());
        }
    }
}
