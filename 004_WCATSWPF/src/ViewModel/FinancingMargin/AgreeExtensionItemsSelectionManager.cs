/*
 * Selection manager for margin extension rows that also decides whether each row may be edited.
 * The base class calls UpdateInstanceEditable for each item, and this override sets the row's
 * IsCurrentEditable from its PostponeFlag.
 */
using System.Windows.Data;
using DordeRo;
using WCATSWPF.ViewModel.FinancingMargin;

namespace WCATSWPF.ViewModel.FinancingMargin
{
    public class AgreeExtensionItemsSelectionManager : ItemsSelectionManager
    {
        public AgreeExtensionItemsSelectionManager(CollectionView itemsView, object syncLock)
            : base(itemsView, syncLock)
        {

        }

        //重写了父类的方法，根据该行数据状态，设置其是否可编辑；目前，这里是设置已延期数据行是不可操作的；
        protected override void UpdateInstanceEditable(ISelectableItem item, string currentEditType)
        {
            // Items of any other type are left untouched.
            AgreeMarginConfirmRspViewModel marginViewModel = item as AgreeMarginConfirmRspViewModel;
            if (marginViewModel == null)
            {
                return;
            }

            // Only the exact string "1" locks a row. Null, empty or any other flag value makes it
            // editable. currentEditType is not used here.
            if (marginViewModel.PostponeFlag == "1")
            {
                marginViewModel.IsCurrentEditable = false;
            }
            else
            {
                marginViewModel.IsCurrentEditable = true;
            }
        }
    }
}
