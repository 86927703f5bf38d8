/*
 * Writes overseas-futures position view models as DBF records, with fields 0 through 13 per
 * position; reading a record back throws. Direction and hedge flag are first mapped to UI resource
 * keys and written as the looked-up resource text. Market value gets a fixed "0.00" format, and
 * the price, profit and margin figures are written from ToString with commas removed.
 */
using System;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Mine;

namespace WCATSWPF.Utils
{
    public class OverseaFuturePosDBFExport : DBFFileRW<AccountOverseaFuturePositionViewModel>
    {
        public OverseaFuturePosDBFExport(string dbfFilePath) : base(dbfFilePath, 8)
        {
        }

        private static string RemoveDot(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return string.Empty;
            }
            return text.Replace(",", "");
        }

        protected override AccountOverseaFuturePositionViewModel FromRecord(int index)
        {
            throw new System.NotSupportedException();
        }

        protected override void ToRecord(AccountOverseaFuturePositionViewModel overseaFuturePosition)
        {
            this.SetField(0, overseaFuturePosition.Account);
            this.SetField(1, overseaFuturePosition.AccountType);
            this.SetField(2, overseaFuturePosition.AccountRemark);
            this.SetField(3, overseaFuturePosition.SymbolFull);
            // The direction is not written as a raw value: WHelper turns it into a resource key
            // and ResourcesHelper supplies the text that gets exported.
            this.SetField(4, ResourcesHelper.GetResource(WHelper.DirectionToUIKey(overseaFuturePosition.Direction)));
            this.SetField(5, overseaFuturePosition.CurrentQty.ToString());
            this.SetField(6, RemoveDot(overseaFuturePosition.CostPrice.ToString()));
            this.SetField(7, RemoveDot(overseaFuturePosition.PreSettlePrice.ToString()));
            this.SetField(8, RemoveDot(overseaFuturePosition.PositionProfit.ToString()));
            this.SetField(9, RemoveDot(overseaFuturePosition.CurrMargin.ToString()));
            this.SetField(10, RemoveDot(overseaFuturePosition.DutyUsedBail.ToString()));
            // Market value alone gets a fixed format here, so 12.3 is written as "12.30".
            this.SetField(11, overseaFuturePosition.MarketValue.ToString("0.00"));
            this.SetField(12, ResourcesHelper.GetResource(Const.WConst.FutureHedgeFlagToUIKey(overseaFuturePosition.HedgeFlag)));
            this.SetField(13, overseaFuturePosition.Currency);
        }
    }
}
