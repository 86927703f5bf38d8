/*
 * Attack order price choices. Most members carry a PkType attribute naming the quote level they
 * read, and a Description resource key for display.
 */
using System.ComponentModel;
using WCATSWPF.Model;

namespace WCATSWPF.ViewModel.Strategy.ComprehensiveStrategy
{
    /// <summary>
    /// 进攻委托价格
    /// </summary>
    public enum AttackPriceType
    {
        [PkType(PkType.ASK_5)]
        [Description("Res_ForFive")]
        SellPrice5 = 0,

        [PkType(PkType.ASK_4)]
        [Description("Res_SellFor4")]
        SellPrice4 = 1,

        [PkType(PkType.ASK_3)]
        [Description("Res_SellFor3")]
        SellPrice3 = 2,

        [PkType(PkType.ASK_2)]
        [Description("Res_ThePriceIs2")]
        SellPrice2 = 3,

        [PkType(PkType.ASK_1)]
        [Description("Res_Sell1Price")]
        SellPrice1 = 4,

        [PkType(PkType.BID_1)]
        [Description("Res_Buy1Price")]
        Buy1 = 5,

        /// <summary>
        /// P1 and P2 have no PkType attribute, and their Description is literal percentage text
        /// rather than a resource key.
        /// </summary>
        [Description("1%")]
        P1 = 6,

        [Description("2%")]
        P2 = 7,
    }
}
