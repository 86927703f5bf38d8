/*
 * Links an ItemsControl to a SelectionContainer object so code outside the view can read the
 * control's multi-selection and push an initial selection once. When the SelectionContainer
 * property changes or the behavior attaches, the container receives the control and Reg runs. Reg
 * applies the pending selection at once if the control is loaded, and adds a one-shot
 * SourceUpdated handler that tries again later. Only ListBox and DataGrid selections are read or
 * written.
 */
using Microsoft.Xaml.Behaviors;
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;


namespace WCATSWPF.Common
{
    public class FastSelectionBehavior : Behavior<ItemsControl>
    {
        public SelectionContainer SelectionContainer
        {
            get { return (SelectionContainer)GetValue(SelectionContainerProperty); }
            set { SetValue(SelectionContainerProperty, value); }
        }

        // Using a DependencyProperty as the backing store for SelectionContainer. 
        public static readonly DependencyProperty SelectionContainerProperty =
            DependencyProperty.Register("SelectionContainer", typeof(SelectionContainer), typeof(FastSelectionBehavior), new PropertyMetadata(null, new PropertyChangedCallback(OnSelectionContainerChangedCallback)));

        /// <summary>
        /// Any exception while handing over the container, including d not being this behavior, is
        /// swallowed; the property value itself still changes.
        /// </summary>
        private static void OnSelectionContainerChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                (d as FastSelectionBehavior).OnSelectionContainerChanged(e.NewValue as SelectionContainer);

            }
            catch (Exception)
            {

            }
        }

        private void OnSelectionContainerChanged(SelectionContainer value)
        {
            if (value != null)
            {
                // A non-null container learns which control to query; with null this is skipped
                // and Reg then returns early.
                value.ItemsControl = AssociatedObject;
            }
            Reg();
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            // The property can be set before attachment, when AssociatedObject is still null and
            // Reg returns early, so the handover is repeated here.
            OnSelectionContainerChanged(SelectionContainer);
        }
        private void Reg()
        {
            if (SelectionContainer == null || AssociatedObject is null)
            {
                return;
            }
            if (AssociatedObject.IsLoaded)
            {
                Start();
            }
            // Removing before adding keeps a single subscription even when Reg runs several times.
            AssociatedObject.SourceUpdated -= AssociatedObject_SourceUpdated;
            AssociatedObject.SourceUpdated += AssociatedObject_SourceUpdated;
        }

        private void AssociatedObject_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            // The handler removes itself before trying Start. If Start finds nothing to do, a
            // later attempt needs Reg to run again, for example when a new container is assigned.
            AssociatedObject.SourceUpdated -= AssociatedObject_SourceUpdated;
            Start();
        }

        private void Unreg()
        {
            if (AssociatedObject != null)
            {
                AssociatedObject.SourceUpdated -= AssociatedObject_SourceUpdated;
            }
        }

        private void Start()
        {
            // Runs only once items exist and an initial selection is pending; selection is reset to
            // the pending items and the list is set to null so it is used only once.
            if (AssociatedObject.Items.Count > 0 && SelectionContainer.InitSelectionItems != null)
            {
                // ListBox and DataGrid are handled separately; for any other ItemsControl the
                // pending list stays set.
                if (AssociatedObject is ListBox listBox)
                {
                    listBox.SelectedItems.Clear();
                    foreach (var item in SelectionContainer.InitSelectionItems)
                    {
                        listBox.SelectedItems.Add(item);
                    }
                    SelectionContainer.InitSelectionItems = null;
                    return;
                }
                if (AssociatedObject is DataGrid dGrid)
                {
                    dGrid.SelectedItems.Clear();
                    foreach (var item in SelectionContainer.InitSelectionItems)
                    {
                        dGrid.SelectedItems.Add(item);
                    }
                    SelectionContainer.InitSelectionItems = null;
                    return;
                }
            }
        }

        protected override void OnDetaching()
        {
            // Unsubscribes before base.OnDetaching, while AssociatedObject is still available.
            Unreg();
            base.OnDetaching();
        }
    }


    /// <summary>
    /// 多选快速获取
    /// </summary>
    public class SelectionContainer : ViewModelBase
    {
        /// <summary>
        /// 一次性赋值
        /// </summary>
        public IList InitSelectionItems { get; set; }
        /// <summary>
        /// Set by FastSelectionBehavior when this container is assigned to it; null until then.
        /// </summary>
        public ItemsControl ItemsControl { get; internal set; }
        public SelectionContainer(IList initSelectionItems = null)
        {
            InitSelectionItems = initSelectionItems;
        }

        /// <summary>
        /// Returns an empty list without throwing when no control is attached or the control is
        /// neither ListBox nor DataGrid. isThrow only matters for an empty selection on a supported
        /// control.
        /// </summary>
        public List<T> GetSelectedItems<T>(bool isThrow = true)
        {
            if (ItemsControl is null)
            {
                return new List<T>();
            }
            if (ItemsControl is ListBox listBox)
            {
                return GetList<T>(listBox.SelectedItems, isThrow);
            }
            if (ItemsControl is DataGrid dGrid)
            {
                return GetList<T>(dGrid.SelectedItems, isThrow);
            }
            return new List<T>();
        }

        private static List<T> GetList<T>(IList selectedItems, bool isThrow)
        {
            // ToList evaluates Cast<T>, so an item that is not a T throws InvalidCastException
            // here; with isThrow, an empty selection throws the localized please-select message.
            var selectedDatas = selectedItems.Cast<T>().ToList();
            if (isThrow && selectedDatas.Count == 0)
            {
                throw new Exception(ResourcesHelper.GetResource(nameof(Res.Res_PleaseSelectAtLeastOneItem)));
            }
            return selectedDatas;
        }
    }
}
