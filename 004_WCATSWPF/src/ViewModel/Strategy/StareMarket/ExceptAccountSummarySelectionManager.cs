/*
 * Selection manager over a collection view that never lets the account-summary row become
 * editable.
 */
using System.Windows.Data;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Mine;

namespace WCATSWPF.ViewModel.Strategy.StareMarket
{
    /// <summary>
    /// 排除[账户汇总]
    /// </summary>
    public class ExceptAccountSummarySelectionManager : ItemsSelectionManager
    {
        public ExceptAccountSummarySelectionManager(CollectionView itemsView, object syncLock) : base(itemsView, syncLock)
        {
        }
        protected override void UpdateInstanceEditable(ISelectableItem item, string currentEditType)
        {
            if (item is AccountStockAssetViewModel accountStockAsset)
            {
                // A row whose Account equals the summary account string is locked and skips the
                // base editability rules; every other item, including non-asset items, goes to the
                // base class.
                if (accountStockAsset.Account == CATSAdapter.CATSAssetAdapter._AccountSummaryString)
                {
                    item.IsCurrentEditable = false;
                    return;
                }


            }
            base.UpdateInstanceEditable(item, currentEditType);
        }
    }
}
