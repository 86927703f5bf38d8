/*
 * Basket buy price choices, each mapped to a quote level via PkType and to a display resource key,
 * valued from 0 for SellPrice5_1 to 8 for P2.
 */
using System.ComponentModel;
using WCATSWPF.Const;
using WCATSWPF.Model;

namespace WCATSWPF.ViewModel.Strategy.ComprehensiveStrategy
{
    /// <summary>
    /// 篮子买入委托价格
    /// </summary>
    public enum BasketBuyingPriceType
    {

        /// <summary>
        /// Same ASK_5 level as SellPrice5 but with an extra attribute argument of 10, as
        /// SellPrice1_1 has for ASK_1.
        /// </summary>
        [PkType(PkType.ASK_5, 10)]
        [Description("Res_Sell501")]
        SellPrice5_1 = 0,

        [PkType(PkType.ASK_5)]
        [Description("Res_ForFive")]
        SellPrice5 = 1,

        [PkType(PkType.ASK_4)]
        [Description("Res_SellFor4")]
        SellPrice4 = 2,

        [PkType(PkType.ASK_3)]
        [Description("Res_SellFor3")]
        SellPrice3 = 3,

        [PkType(PkType.ASK_2)]
        [Description("Res_ThePriceIs2")]
        SellPrice2 = 4,

        [PkType(PkType.ASK_1)]
        [Description("Res_Sell1Price")]
        SellPrice1 = 5,

        [PkType(PkType.ASK_1, 10)]
        [Description("Res_Sell1Price01")]
        SellPrice1_1 = 6,

        /// <summary>
        /// Percentage members carry no PkType, so a lookup of the quote level finds no attribute on
        /// them.
        /// </summary>
        [Description("1%")]
        P1 = 7,

        [Description("2%")]
        P2 = 8,
    }
}
