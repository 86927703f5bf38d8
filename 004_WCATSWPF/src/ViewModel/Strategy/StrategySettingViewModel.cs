/*
 * Backs the settings dialog where strategies are picked. The constructor flattens the child nodes
 * of each given tree node into ItemList, checking those whose names appear in the comma-separated
 * StrategyList configuration value. SaveCommand writes the checked names back to that same key and
 * then closes the dialog.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using WCATSWPF.Common;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Strategy
{

    /// <summary>复杂交易：设置页</summary>
    public class StrategySettingViewModel : CloseableViewModel, INotifyPropertyChanged
    {
        private ICommand _SaveCommand;

		public ObservableCollection<StrategyItem> ItemList { get; set; }

        public ICommand SaveCommand
        {
            get
            {
                if (_SaveCommand == null)
                {
                    // Created once on first access and then reused; its can-execute predicate
                    // always returns true.
                    _SaveCommand = new RelayCommand((param) =>
                    {
                        if (ItemList != null)
                        {
                            string strStrategyList = ""; int CheckedCount = 0;
                            foreach (var item in ItemList)
                            {
                                if (item.IsStrategyChecked)
                                {
                                    CheckedCount++;
                                    // The eleventh checked item stops the save, so nothing is
                                    // written and the dialog stays open.
                                    if (CheckedCount > 10)
                                    {
                                        MessageBoxUtils.WPFMessageBox.Show("最多只能选择10个", ResourcesHelper.GetResource("Res_Remind"));
                                        return;
                                    }
                                    // Each name gets a trailing comma, which is trimmed before
                                    // saving. For example, checked items A and B build "A,B," and
                                    // store "A,B"; with nothing checked, an empty string is
                                    // stored.
                                    strStrategyList = strStrategyList + item.StrategyName + ",";
                                }
                            }
                            WHelper.ModifyConfiguration("StrategyList", strStrategyList.TrimEnd(','), "");
                        }
                        // Runs even when ItemList is null, so the dialog then closes without
                        // saving anything.
                        CloseCommand.Execute(null);
                    }
                    , (param) => true);
                }
                return _SaveCommand;
            }
        }

		public StrategySettingViewModel(ObservableCollection<TreeNode> nodes)
        {
            // With null nodes ItemList stays null, and saving then skips straight to closing.
            if (nodes != null)
            {
                var olds = WHelper.GetConfigByKey("StrategyList", "");
                ItemList = new ObservableCollection<StrategyItem>();                
                foreach (var tnode in nodes)
                {
                    if (tnode != null)
                    {
                        foreach (var cnode in tnode.ChildNodes)
                        {                            
                            // An item starts checked only when its Name exactly equals one of the
                            // comma-split entries of the saved value; a null saved value leaves
                            // every item unchecked.
                            ItemList.Add(new StrategyItem()
                            {
                                IsStrategyChecked = olds != null && olds.Split(',').ToArray().Contains(cnode.Name),
                                StrategyText = ResourcesHelper.GetResource(cnode.Text),
                                StrategyName = cnode.Name
                            });
                        }
                    }                    
                }
            }

        }
    }
}
