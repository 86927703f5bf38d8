/*
 * Tracks check-box selection over the items of a CollectionView that implement ISelectableItem. It
 * has an editing mode in which only items marked IsCurrentEditable can be selected. Commands from
 * the view change IsSelected on items, then UpdateEditableAndSelectInfo recounts and sets
 * SelectedCount and the tri-state IsAllSelected; SelectionChanged is raised for single and
 * select-all changes. While editing, the manager listens to the view's collection changes, works
 * out editability of new items through the overridable UpdateInstanceEditable, and queues a
 * recount.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel
{
  public class ItemsSelectionManager : BindableBase
  {
    public CollectionView ItemsView { get; private set; }
    /// <summary>
    /// Lock taken while enumerating the view in ItemsViewToSelectableItems; a new private object is
    /// used when none is passed.
    /// </summary>
    public object ViewLock { get; private set; }

    public bool IsUpdateSelectInfoInSelectionChanged { get; set; } = true;
    public bool IsUpdateSelectInfoInCollectionChange { get; set; } = true;

    /// <summary>
    /// Returns a list copy made under ViewLock, so callers can iterate and change selection without
    /// holding the lock. Items that do not implement ISelectableItem are left out.
    /// </summary>
    public IList<ISelectableItem> ItemsViewToSelectableItems()
    {
      lock (ViewLock)
      {
        return ItemsView
          .Cast<object>()
          .Where(x => x is ISelectableItem)
          .Select(x => x as ISelectableItem)
          .ToList();

      }
    }
    /// <summary>
    /// Selected items not of type T are dropped rather than returned as null.
    /// </summary>
    public IList<T> GetSelectedItems<T>() where T : BindableBase
    {
      return ItemsViewToSelectableItems()
        .Where(x => x.IsSelected)
        .Select(x => x as T)
        .Where(x => x != null)
        .ToList();
    }

    // 返回一个Items副本
    public List<T> GetSelectedItemsEx<T>(bool isThrow = false) where T : ISelectableItem
    {
      // Unlike GetSelectedItems, this reads ItemsView without taking ViewLock. With isThrow, an
      // empty result throws with a localized message instead.
      var items = ItemsView.OfType<T>().Where(x => x.IsSelected).ToList();
      if (isThrow && items.Count == 0)
        throw new Exception(ResourcesHelper.GetResource("Res_PleaseSelectAtLeastOneItem"));

      return items;
    }

    // 编辑模组用到的方法和接口
    public ItemsSelectionManager(CollectionView itemsView, object syncLock)
    {
      this.ItemsView = itemsView;
      this.ViewLock = syncLock ?? new object();
    }

    public event Action SelectionChanged;

    private ICommand _SelectCheckBoxSourceUpdatedCommand;
    public ICommand SelectCheckBoxSourceUpdatedCommand
    {
      get
      {
        if (this._SelectCheckBoxSourceUpdatedCommand == null)
        {
          // Runs after a single row's check box changes. The recount happens only in editing mode
          // and can be turned off with IsUpdateSelectInfoInSelectionChanged.
          _SelectCheckBoxSourceUpdatedCommand = new RelayCommand((object param) =>
          {
            if (this.IsEditingIteration && this.IsUpdateSelectInfoInSelectionChanged)
              this.UpdateEditableAndSelectInfo(false);

            this.SelectionChanged?.Invoke();

          });
        }

        return this._SelectCheckBoxSourceUpdatedCommand;
      }
    }

    private ICommand _SelectAllCheckBoxCommand;
    public ICommand SelectAllCheckBoxCommand
    {
      get
      {
        if (this._SelectAllCheckBoxCommand == null)
        {
          _SelectAllCheckBoxCommand = new RelayCommand((object param) =>
          {
            // Header check-box cycle: from mixed (null) or all selected, editable items are
            // cleared, and only from false are they all selected. Non-editable items keep their
            // state. When the view has no selectable items, nothing happens, not even
            // SelectionChanged.
            var sels = this.ItemsViewToSelectableItems();
            if (sels.Count() > 0)
            {
              if (this.IsAllSelected == null)
              {
                foreach (var sel in sels)
                {
                  if (sel.IsCurrentEditable)
                    sel.IsSelected = false;
                }
              }
              else if (this.IsAllSelected == true)
              {
                foreach (var sel in sels)
                {
                  if (sel.IsCurrentEditable)
                    sel.IsSelected = false;
                }
              }
              else
              {
                foreach (var sel in sels)
                {
                  if (sel.IsCurrentEditable)
                    sel.IsSelected = true;
                }
              }

              this.UpdateEditableAndSelectInfo(false);
              this.SelectionChanged?.Invoke();
            }

          });
        }

        return this._SelectAllCheckBoxCommand;
      }
    }

    public EventHandler IsAllSelectedChanged;
    bool? _IsAllSelected;
    public bool? IsAllSelected
    {
      get => _IsAllSelected;
      set
      {
        if (_IsAllSelected != value)
        {
          _IsAllSelected = value;
          // IsAllSelectedChanged fires before PropertyChanged.
          this.IsAllSelectedChanged?.Invoke(this, new EventArgs());
          OnPropertyChanged("IsAllSelected");
        }
      }
    }

    /// <summary>
    /// Counts selected and editable items, optionally recomputing editability first; every selected
    /// item is counted, editable or not. With 4 editable items, 0 selected gives false, 4 gives
    /// true and 2 gives null. With no editable item the result is false whatever is selected. Three
    /// editable items with 2 of them and 1 non-editable item selected also yields true.
    /// </summary>
    public void UpdateEditableAndSelectInfo(bool updateEditable)
    {
      int currentEditable = 0;
      int selected = 0;
      foreach (var sel in this.ItemsViewToSelectableItems())
      {
        if (updateEditable)
          this.UpdateInstanceEditable(sel, this.EditingType);

        if (sel.IsSelected)
          selected++;

        if (sel.IsCurrentEditable)
          currentEditable++;
      }

      this.SelectedCount = selected;

      if (currentEditable == 0)
      {
        this.IsAllSelected = false;
      }
      else
      {
        if (this.SelectedCount == 0)
          this.IsAllSelected = false;
        else if (this.SelectedCount == currentEditable)
          this.IsAllSelected = true;
        else
          this.IsAllSelected = null;
      }
    }

    /// <summary>
    /// Passed to UpdateInstanceEditable; set from EditCommand's parameter.
    /// </summary>
    private string _EditingType = "0";
    public string EditingType
    {
      get => _EditingType;
      set
      {
        if (_EditingType != value)
        {
          _EditingType = value;
          OnPropertyChanged("EditingType");
        }
      }
    }

    private ICommand _EditCommand;
    public ICommand EditCommand
    {
      get
      {
        if (_EditCommand == null)
          _EditCommand = new RelayCommand(o =>
          {
            this.EditingType = o as string;
            this.IsEditingIteration = true;
          });
        return _EditCommand;
      }
    }

    //设置指定的List为Editable, true Editable, false UnEditable
    public void SetCurrentEditable(bool v)
    {
      foreach (var item in this.ItemsViewToSelectableItems())
      {
        item.IsCurrentEditable = v;
      }
    }


    //设置或修改编辑模组后，附加操作
    public EventHandler IsEditingIterationChanged;
    bool _IsEditingIteration = false;
    public bool IsEditingIteration
    {
      get { return _IsEditingIteration; }
      set
      {
        if (this._IsEditingIteration != value)
        {
          this._IsEditingIteration = value;
          this.IsEditingIterationChanged?.Invoke(this, new EventArgs());
          OnPropertyChanged("IsEditingIteration");

          ((INotifyCollectionChanged)this.ItemsView).CollectionChanged -= ViewItems_CollectionChanged;

          // Leaving edit mode clears all selections and makes every item editable again.
          if (!this._IsEditingIteration)
          {
            foreach (var item in this.ItemsViewToSelectableItems())
            {
              item.IsSelected = false;
              item.IsCurrentEditable = true;
            }
          }
          else
          {
            ((INotifyCollectionChanged)this.ItemsView).CollectionChanged += ViewItems_CollectionChanged;

            // Entering edit mode computes editability per item and preselects every item that
            // turns out editable.
            var srcList = ItemsViewToSelectableItems();
            if (srcList != null && srcList.Count > 0)
              foreach (var item in srcList)
              {
                this.UpdateInstanceEditable(item, this.EditingType);

                if (item.IsCurrentEditable)
                  item.IsSelected = true;
              }
          }

          this.UpdateEditableAndSelectInfo(false);
        }
      }
    }

    private ICommand _SelectGroupItemsCommand;
    public ICommand SelectGroupItemsCommand
    {
      get
      {
        if (this._SelectGroupItemsCommand == null)
        {
          _SelectGroupItemsCommand = new RelayCommand((object paramer) =>
          {
            // Expects an object[] holding a string and a sequence of items; only the editable
            // items among them are selected. An ArgumentException while setting selection stops
            // the loop and skips the recount.
            object[] args = (object[])paramer;
            if (args != null && args.Length == 2 && args[0] is string && args[1] is IEnumerable<object>)
            {
              string defaultValue = args[0] as string;
              IEnumerable<object> targetObjects = args[1] as IEnumerable<object>;
              try
              {
                foreach (var item in targetObjects)
                {
                  ISelectableItem instanceETF = item as ISelectableItem;
                  if (instanceETF != null)
                  {
                    if (instanceETF.IsCurrentEditable)
                    {
                      instanceETF.IsSelected = true;
                    }
                  }
                }

                this.UpdateEditableAndSelectInfo(false);
              }
              catch (ArgumentException) { }
            }
          });
        }
        return this._SelectGroupItemsCommand;
      }
    }

    private ICommand _UnSelectGroupItemsCommand;
    public ICommand UnSelectGroupItemsCommand
    {
      get
      {
        if (this._UnSelectGroupItemsCommand == null)
        {
          _UnSelectGroupItemsCommand = new RelayCommand((object paramer) =>
          {
            // Same parameter rules as SelectGroupItemsCommand, but clears selection instead.
            object[] args = (object[])paramer;
            if (args != null && args.Length == 2 && args[0] is string && args[1] is IEnumerable<object>)
            {
              string defaultValue = args[0] as string;
              IEnumerable<object> targetObjects = args[1] as IEnumerable<object>;

              try
              {
                foreach (var item in targetObjects)
                {
                  ISelectableItem instanceETF = item as ISelectableItem;
                  if (instanceETF != null)
                  {
                    if (instanceETF.IsCurrentEditable)
                    {
                      instanceETF.IsSelected = false;
                    }
                  }
                }

                this.UpdateEditableAndSelectInfo(false);
              }
              catch (ArgumentException) { }
            }
          });
        }
        return this._UnSelectGroupItemsCommand;
      }
    }

    void ViewItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
      // Added or replaced items get editability computed one by one. A Reset carries no item list,
      // so it recomputes editability for all items.
      if (e.Action == NotifyCollectionChangedAction.Add || e.Action == NotifyCollectionChangedAction.Replace)
      {
        if (e.NewItems != null && e.NewItems.Count > 0)
        {
          foreach (var item in e.NewItems)
          {
            ISelectableItem instanceETF = item as ISelectableItem;
            if (instanceETF != null)
            {
              this.UpdateInstanceEditable(instanceETF, this.EditingType);
            }
          }
        }
      }
      else if (e.Action == NotifyCollectionChangedAction.Reset)
      {
        foreach (var item in this.ItemsViewToSelectableItems())
        {
          this.UpdateInstanceEditable(item, this.EditingType);
        }
      }

      // The recount is queued through TryBeginInvoke rather than run inside the change
      // notification, and can be turned off with IsUpdateSelectInfoInCollectionChange.
      if (this.IsUpdateSelectInfoInCollectionChange)
        this.ItemsView.TryBeginInvoke(new Action(() =>
        {
          this.UpdateEditableAndSelectInfo(false);
        }));
    }

    int _SelectedCount;
    public int SelectedCount
    {
      get => _SelectedCount;
      set
      {
        if (_SelectedCount != value)
        {
          _SelectedCount = value;
          OnPropertyChanged("SelectedCount");
        }
      }
    }

    /// <summary>
    /// The base rule makes every item editable; subclasses override it to decide by
    /// currentEditType.
    /// </summary>
    protected virtual void UpdateInstanceEditable(ISelectableItem item, string currentEditType)
    {
      if (item == null)
        return;

      item.IsCurrentEditable = true;
    }

    protected bool _IsEnabled = true;
    public bool IsEnabled
    {
      get => _IsEnabled;
      set
      {
        if (_IsEnabled != value)
        {
          _IsEnabled = value;
          OnPropertyChanged("IsEnabled");
        }
      }
    }
  }
}
