/*
 * Maps one AccountEQDPositionViewModel to a DBF row by DBFEQDPosIdx. It writes the exchange, the
 * symbol, a display name looked up from the full symbol, the direction, four quantities as their
 * default text, the commodity type, the currency and the account.
 */
using System.Windows.Controls;

using WCATSWPF.ViewModel.Mine;
using WCATSWPF.DataModel;

namespace WCATSWPF.Utils
{
    public class EQDPosDBFExport : DBFFileRW<AccountEQDPositionViewModel>
    {
        public EQDPosDBFExport(string dbfFilePath)
            : base(dbfFilePath, 8)
        {
        }

        /// <summary>
        /// A blank or whitespace symbol gives an empty name without calling
        /// WHelper.GetCommodityName.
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
        protected override void ToRecord(AccountEQDPositionViewModel eqdPosition)
        {
            SetField((uint)DBFEQDPosIdx.Market, eqdPosition.Exchange);
            SetField((uint)DBFEQDPosIdx.Symbol, eqdPosition.SymbolFull);
            SetField((uint)DBFEQDPosIdx.Name, SymbolFullToName(eqdPosition.SymbolFull));
            SetField((uint)DBFEQDPosIdx.Flag, eqdPosition.Direction);
            // Quantities use their default ToString, with no format and no NaN check.
            SetField((uint)DBFEQDPosIdx.CurrentVol, eqdPosition.CurrentQty.ToString());
            SetField((uint)DBFEQDPosIdx.AvailVol, eqdPosition.EnableQty.ToString());
            SetField((uint)DBFEQDPosIdx.OpenVol, eqdPosition.OpenQty.ToString());
            SetField((uint)DBFEQDPosIdx.CloseVol, eqdPosition.CloseQty.ToString());
            SetField((uint)DBFEQDPosIdx.CommodityType, eqdPosition.CommodityType);
            SetField((uint)DBFEQDPosIdx.Currency, eqdPosition.Currency);
            SetField((uint)DBFEQDPosIdx.AccountNo, eqdPosition.Account);
            SetField((uint)DBFEQDPosIdx.AccountType, eqdPosition.AccountType);
        }
    }
}
