/*
 * Maps one AccountFuturePositionViewModel to a DBF row by DBFFuturePositionIdx. Direction and
 * hedge flag are written as resource text, looked up by the key that WHelper.DirectionToUIKey or
 * WConst.FutureHedgeFlagToUIKey returns. This means the output follows the resource set in use.
 * Average price and both profits pass through RemoveDot.
 */
using System;
using System.Windows.Controls;

using WCATSWPF.ViewModel.Mine;
using WCATSWPF.DataModel;
using WCATSWPF.Const;
using WCATSWPF.Helper;

namespace WCATSWPF.Utils
{
    public class FuturePosDBFExport : DBFFileRW<AccountFuturePositionViewModel>
    {
        public FuturePosDBFExport(string dbfFilePath)
            : base(dbfFilePath, 8)
        {
        }
        /// <summary>
        /// Strips commas from formatted numbers; null or empty input gives an empty string.
        /// </summary>
        private static string RemoveDot(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return string.Empty;
            }

            return text.Replace(",", "");
        }

        protected override void ToRecord(AccountFuturePositionViewModel stockPosition)
        {

            SetField((uint)DBFFuturePositionIdx.AcccountNo, stockPosition.Account);
            SetField((uint)DBFFuturePositionIdx.AccountType, stockPosition.AccountType);
            SetField((uint)DBFFuturePositionIdx.AccountComment,stockPosition.AccountRemark);
            SetField((uint)DBFFuturePositionIdx.Symbol,stockPosition.SymbolFull);
            // The second argument to GetResource is null for both the direction and the hedge-flag
            // lookups.
            SetField((uint)DBFFuturePositionIdx.Direction, ResourcesHelper.GetResource(WHelper.DirectionToUIKey(stockPosition.Direction), null));
            SetField((uint)DBFFuturePositionIdx.QtyCurr, stockPosition.CurrentQty.ToString());
            SetField((uint)DBFFuturePositionIdx.QtyYesterday, stockPosition.PositionYesterday.ToString());
            // Average price and the two profits drop their commas. CurrMargin is written with its
            // plain ToString and no comma removal.
            SetField((uint)DBFFuturePositionIdx.AvgPrice, RemoveDot(stockPosition.PositionAvgPrice.ToString()));
            SetField((uint)DBFFuturePositionIdx.PositionProfit, RemoveDot(stockPosition.PositionProfit.ToString()));
            SetField((uint)DBFFuturePositionIdx.CovertProfit, RemoveDot(stockPosition.CloseProfit.ToString()));
            SetField((uint)DBFFuturePositionIdx.CurrMargin, stockPosition.CurrMargin.ToString());
            SetField((uint)DBFFuturePositionIdx.HedgeFlag, ResourcesHelper.GetResource(WConst.FutureHedgeFlagToUIKey(stockPosition.HedgeFlag), null));
        }
    }
}
