using System.ComponentModel;
using WCATSWPF.Model;

namespace WCATSWPF.ViewModel.Strategy.ComprehensiveStrategy.AttackSellingNS
{
    /// <summary>
    /// 进攻卖出委托价格: the buy levels of the book (the selling side of the buying
    /// AttackPriceType), START5 below the fifth buy level by 0.10 (an Offset in hundredths, as in
    /// BasketBuyingPriceType), and the two percentage choices without PkType.
    /// </summary>
    public enum AttackPriceType
    {
        [PkType(PkType.BID_1)]
        [Description("Res_Buy1Price")]
        Buy1 = 0,

        [PkType(PkType.BID_2)]
        [Description("Res_Buy2")]
        Buy2 = 1,

        [PkType(PkType.BID_3)]
        [Description("Res_Buy3")]
        Buy3 = 2,

        [PkType(PkType.BID_4)]
        [Description("Res_Buy4")]
        Buy4 = 3,

        [PkType(PkType.BID_5)]
        [Description("Res_Buy5")]
        Buy5 = 4,

        [PkType(PkType.BID_5, -10)]
        [Description("Res_Buy5")]
        START5 = 5,

        [Description("1%")]
        P1 = 6,

        [Description("2%")]
        P2 = 7,
    }
}
