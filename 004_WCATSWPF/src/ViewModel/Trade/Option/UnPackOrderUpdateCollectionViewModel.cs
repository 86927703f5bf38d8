/*
 * Narrows a shared order collection to the single-leg orders that split an option combination. An
 * order passes only if it is an option combination order with side "OCS" and its combination code
 * and exchange match an entry in OCTypes.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace WCATSWPF.ViewModel.Trade.Option
{
    /// <summary>
    /// 拆分期权组合下的期权组合单笔委托VM
    /// </summary>
    public class UnPackOrderUpdateCollectionViewModel : OCOrderUpdateCollectionViewModel
    {
        /// <summary>
        /// 拆分期权组合下的期权组合单笔委托VM
        /// </summary>
        /// <param name="orderSource">原始数据集合</param>
        /// <param name="syncLock">同步锁对象</param>
        /// <param name="ocTypes">期权组合类型</param>
        public UnPackOrderUpdateCollectionViewModel(ObservableCollection<OrderUpdateViewModel> orderSource,
            object syncLock, List<OptionCombinationTypeViewModel> ocTypes) : 
            base(orderSource, syncLock, ocTypes)
        {

        }

        /// <summary>
        /// 期权拆分下的期权组合单笔委托过滤条件：
        /// 1、期权组合单边报单方向 == OCS
        /// 2、期权组合类型存在
        /// </summary>
        protected override bool OrderViewFilter(OrderUpdateViewModel order)
        {
            var ocOrder = order as OptionCombinationOrderUpdateViewModel;
            if (ocOrder != null && ocOrder.TradeSide == "OCS")
            {
                // Code and exchange must both match. If OCTypes is null, the ?. operator gives
                // null here, so the order is excluded.
                return OCTypes?.FirstOrDefault(x => x.OptionCombinationCode == ocOrder.OptionCombinationCode && 
                    x.Exchange == ocOrder.Exchange) != null;
            }
            return false;
        }
    }
}
