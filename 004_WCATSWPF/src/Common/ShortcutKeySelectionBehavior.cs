/*
 * Keeps ISelectableItem.IsSelected on a DataGrid's rows in step with the grid's own selection
 * while the bound ItemsSelectionManager has IsEditingIteration set, and adds Space-key toggling
 * for multi-row selections. Attaching or binding a manager calls Do, which waits for the grid's
 * Loaded event if needed. Start then caches the manager's update command, sets the selection mode
 * and, through Init, subscribes to the manager, plus the grid's click and selection events only
 * while editing. Toggling IsEditingIteration repeats the mode and subscription steps. The grid
 * handlers prune or reject selections, then execute the cached command so the manager can refresh.
 */
using Microsoft.Xaml.Behaviors;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WCATSWPF.ViewModel;

namespace WCATSWPF.Common
{
    /// <summary>
    /// 与ItemsSelectionManager配套使用
    /// </summary>
    public class ShortcutKeySelectionBehavior : Behavior<DataGrid>
    {
        public ItemsSelectionManager ItemsSelectionManager
        {
            get { return (ItemsSelectionManager)GetValue(ItemsSelectionManagerProperty); }
            set { SetValue(ItemsSelectionManagerProperty, value); }
        }

        public static readonly DependencyProperty ItemsSelectionManagerProperty =
            DependencyProperty.Register("ItemsSelectionManager", typeof(ItemsSelectionManager), typeof(ShortcutKeySelectionBehavior), new PropertyMetadata(null, OnItemsSelectionManagerChangedCallback));

        /// <summary>
        /// SelectionMode是否可以重置
        /// </summary>
        public bool IsResetSelectionMode { get; set; } = true;

        private static void OnItemsSelectionManagerChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is ShortcutKeySelectionBehavior bh)
            {
                if (e.NewValue is ItemsSelectionManager obj)
                {
                    // A non-null manager starts the behavior, and clearing it unsubscribes.
                    bh.Do();
                }
                else
                {
                    bh.Unreg();
                }
            }
        }

        private void Do()
        {
            if (ItemsSelectionManager == null || this.AssociatedObject == null)
            {
                return;
            }

            if (this.AssociatedObject.IsLoaded)
            {
                Start();
            }
            else
            {
                // Removing before adding keeps a single Loaded subscription if Do runs more than
                // once before the grid loads.
                AssociatedObject.Loaded -= AssociatedObject_Loaded;
                AssociatedObject.Loaded += AssociatedObject_Loaded;
            }
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            Do();
        }

        private void AssociatedObject_Loaded(object sender, RoutedEventArgs e)
        {
            // One-shot, so Start runs once per wait for Loaded.
            AssociatedObject.Loaded -= AssociatedObject_Loaded;
            Start();
        }

        RelayCommand? updateCommand;
        
        private void Start()
        {
            // The as cast gives null when the command is not a RelayCommand, and RaiseUpdate then
            // does nothing.
            updateCommand = ItemsSelectionManager.SelectCheckBoxSourceUpdatedCommand as RelayCommand;
            InitSelectionMode(ItemsSelectionManager);
            Init();
        }
        
        private void Unreg()
        {
            if (ItemsSelectionManager != null)
            {
                ItemsSelectionManager.PropertyChanged -= _ItemsSelectionManager_PropertyChanged;
            }
            if (AssociatedObject != null)
            {
                AssociatedObject.PreviewMouseLeftButtonDown -= AssociatedObject_PreviewMouseLeftButtonDown;
                AssociatedObject.SelectionChanged -= AssociatedObject_SelectionChanged;
            }
        }

        private void Init()
        {
            if (ItemsSelectionManager == null || AssociatedObject == null) return;
            // Unsubscribing first means repeated Init calls never stack duplicate handlers. The
            // manager subscription stays even when editing is off, so later toggles are still
            // seen.
            Unreg();
            // 通过 IsEditingIteration 启动/关闭选择处理
            ItemsSelectionManager.PropertyChanged += _ItemsSelectionManager_PropertyChanged;
            if (ItemsSelectionManager.IsEditingIteration)
            {
                AssociatedObject.PreviewMouseLeftButtonDown += AssociatedObject_PreviewMouseLeftButtonDown;
                AssociatedObject.SelectionChanged += AssociatedObject_SelectionChanged;
            }
        }

        private void _ItemsSelectionManager_PropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (sender is not ItemsSelectionManager obj) return;
            try
            {
                if (e.PropertyName == nameof(ItemsSelectionManager.IsEditingIteration))
                {
                    InitSelectionMode(obj);
                    Init();
                }
            }
            catch (Exception)
            {

            }
        }

        private void InitSelectionMode(ItemsSelectionManager obj)
        {
            if (obj.IsEditingIteration)
            {
                this.AssociatedObject.SelectionMode = DataGridSelectionMode.Extended;
            }
            else
            {
                // With IsResetSelectionMode false, leaving editing keeps whatever mode the grid
                // has, such as Extended left over from editing.
                if (IsResetSelectionMode)
                {
                    this.AssociatedObject.SelectionMode = DataGridSelectionMode.Single;
                }
            }
        }

        private void AssociatedObject_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Unsubscribed while running so that the Remove below, which raises
                // SelectionChanged again, does not re-enter this handler; the finally block
                // resubscribes.
                AssociatedObject.SelectionChanged -= AssociatedObject_SelectionChanged;

                // 添加选项
                // 其实只会加入一个单元选项
                foreach (var item in e.AddedItems.OfType<ISelectableItem>())
                {
                    if (item.IsCurrentEditable == false)
                    {
                        this.AssociatedObject.SelectedItems.Remove(item);
                    }
                    // Non-editable rows are dropped from the grid selection and end up unselected,
                    // while editable ones become selected.
                    item.IsSelected = item.IsCurrentEditable;
                }

                // 移除选项
                foreach (var p in e.RemovedItems.OfType<ISelectableItem>())
                {
                    p.IsSelected = false;
                }

                // With Ctrl or Shift held the grid may select a range, so every row still in
                // SelectedItems is marked. ToList snapshots the collection before the loop changes
                // anything.
                if (WPFHelper.IsCtrlPressed || WPFHelper.IsShiftPressed)
                {
                    // 表格自动选择
                    foreach (var item in AssociatedObject.SelectedItems.OfType<ISelectableItem>().ToList())
                    {
                        item.IsSelected = true;
                    }
                }
            }
            catch (Exception)
            {

            }
            finally
            {
                AssociatedObject.SelectionChanged += AssociatedObject_SelectionChanged;
                // Runs even when the body threw, because that exception is swallowed above.
                RaiseUpdate();
            }
        }

        private void RaiseUpdate()
        {
            updateCommand?.Execute(null);
        }

        private void AssociatedObject_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // 如果仅单击，则只留下一条选项
                var row = Helpers.GetElemByHitTestSimple<DataGrid, DataGridRow>(this.AssociatedObject, e.GetPosition(AssociatedObject));
                if (row?.DataContext is ISelectableItem obj)
                {
                    if (!WPFHelper.IsCtrlPressed && !WPFHelper.IsShiftPressed)
                    {
                        // Iterates backwards because Remove shifts the indexes of later items.
                        for (int i = AssociatedObject.SelectedItems.Count - 1; i >= 0; i--)
                        {
                            var item = AssociatedObject.SelectedItems[i];
                            if (item != obj)
                            {
                                AssociatedObject.SelectedItems.Remove(item);
                            }
                        }
                        // 更新数据源中的选中状态
                        lock (ItemsSelectionManager.ViewLock)
                        {
                            // ItemsView is enumerated under the manager's ViewLock, and every item
                            // other than the clicked one is cleared.
                            foreach (var item in ItemsSelectionManager.ItemsView.OfType<ISelectableItem>())
                            {
                                if (obj != item)
                                {
                                    item.IsSelected = false;
                                }
                            }
                        }

                        RaiseUpdate();
                    }
                }
            }
            catch (Exception)
            {

            }
        }

        protected override void OnDetaching()
        {
            Unreg();
            base.OnDetaching();
        }
    }

    /// <summary>
    /// 空格选择行
    /// </summary>
    public class SpaceSelectionBehavior : Behavior<DataGrid>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            Reg();
        }

        private void Unreg()
        {
            AssociatedObject.PreviewKeyDown -= AssociatedObject_PreviewKeyDown;
        }

        void Reg()
        {
            AssociatedObject.PreviewKeyDown -= AssociatedObject_PreviewKeyDown;
            AssociatedObject.PreviewKeyDown += AssociatedObject_PreviewKeyDown;
        }

        private void AssociatedObject_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Space)
            {
                var selecteds = this.AssociatedObject.SelectedItems.OfType<ISelectableItem>().ToList();
                // Only multi-row selections are toggled. e.Handled is not set, so the grid still
                // receives the Space key.
                if (selecteds.Count > 1)
                {
                    // If every row is already selected they are all cleared; otherwise all are
                    // set. For example, with 3 rows of which 2 are selected, all 3 become
                    // selected.
                    var flag = !selecteds.All(p => p.IsSelected);

                    foreach (var item in selecteds)
                    {
                        item.IsSelected = flag;
                    }
                }
            }
        }

        protected override void OnDetaching()
        {
            Unreg();
            base.OnDetaching();
        }
    }
}
