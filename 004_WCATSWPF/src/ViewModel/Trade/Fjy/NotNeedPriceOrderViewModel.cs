/*
 * Fjy single order whose IsNeedPriceValue returns false; everything else, including Submit, comes
 * from FjySingleOrderViewModel.
 */
namespace WCATSWPF.ViewModel.Trade.Fjy
{
    /// <summary>
    /// NotNeedPriceOrderViewModel
    /// </summary>
    public class NotNeedPriceOrderViewModel : FjySingleOrderViewModel
    {
        /// <summary>
        /// 不需要价格
        /// </summary>
        public override bool IsNeedPriceValue()
        {
            return false;
        }

        /// <summary>
        /// 创建NotNeedPriceOrderViewModel类的实例
        /// </summary>
        public NotNeedPriceOrderViewModel()
        {
        }
    }
}
