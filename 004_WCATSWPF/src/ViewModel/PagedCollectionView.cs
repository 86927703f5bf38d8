/*
 * Shows a list one page at a time. The whole list stays in the underlying view, but GetItemAt
 * returns items only for indexes inside the current page and null for any other index. PageIndex
 * is the single piece of navigation state. Every move method and both commands go through its
 * setter, which refreshes the view and raises PageChanged and a property change. The page count
 * and CanChangePage are recomputed from the item count at construction and whenever an observable
 * source list changes. The change handler also decides whether the visible page is affected before
 * refreshing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows.Input;
using System.Windows.Data;//CollectionView在此命名空间下
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel
{
    public class PagedCollectionView : CollectionView, IPagedCollectionView
    {
        /// <summary>  
        /// 数据集  
        /// </summary>  
        private readonly IList _innerList;
        /// <summary>  
        /// 分页大小  
        /// </summary>  
        private readonly int _PageSize;


        public event EventHandler<EventArgs> PageChanged;

        private ICommand _NextPageCommand = null;
        public ICommand NextPageCommand
        {
            get
            {
                if (_NextPageCommand == null)
                {
                    // Created once on first access and then reused. CanExecute allows moving
                    // forward only while the 1-based PageIndex is below PageCount.
                    _NextPageCommand = new RelayCommand((object o) =>
                    {
                        MoveToNextPage();
                    },
                    (object o) =>
                    {
                        if (PageIndex < PageCount)
                        {
                            return true;
                        }
                        return false;
                    }
                    );
                }

                return _NextPageCommand;
            }
        }
        private ICommand _PreviousPageCommand = null;
        public ICommand PreviousPageCommand
        {
            get
            {
                if (_PreviousPageCommand == null)
                {
                    _PreviousPageCommand = new RelayCommand((object o) =>
                    {
                        MoveToPreviousPage();
                    },
                    (object o) =>
                    {
                        if (PageIndex > 1)
                        {
                            return true;
                        }
                        return false;
                    }
                    );
                }

                return _PreviousPageCommand;
            }
        }

        private string _name = String.Empty;
        private int _PageIndex = 1;
        #region PagedViewerModel

        public PagedCollectionView(IList innerList, int pageSize)
            : base(innerList)
        {
            _innerList = innerList;
            this._PageSize = pageSize;
            // Ceiling division: 25 items with a page size of 10 give (25 + 9) / 10 = 3 pages, and
            // an empty list gives 0 pages. pageSize must be positive, or this division throws.
            this.PageCount = (this.Count + this._PageSize - 1) / this._PageSize;
            this.CanChangePage = this.PageCount > 1;

            var notifyCollectionChanged = innerList as INotifyCollectionChanged;
            if (notifyCollectionChanged != null)
            {
                notifyCollectionChanged.CollectionChanged += notify_CollectionChanged;
            }

            PropertyChanged += PagedCollectionView_PropertyChanged;
        }

        /// <summary>
        /// Asks WPF to re-query CanExecute on commands, so the Next and Previous buttons reflect
        /// the new page.
        /// </summary>
        private void PagedCollectionView_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(PageIndex))
            {
                CommandManager.InvalidateRequerySuggested();
            }
        }

        //若是集合发生了改变则重新刷新View
        private void notify_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // The same ceiling division as in the constructor, applied to the item count after the
            // change.
            this.PageCount = (this.Count + this._PageSize - 1) / this._PageSize;
            this.CanChangePage = this.PageCount > 1;
            // If the list shrinks below the current page, moving to the last page already
            // refreshes the view. With 0 pages this keeps PageIndex at 1.
            if (_PageIndex > _PageCount || _PageIndex < 1)
            {
                PageIndex = Math.Max(_PageCount, 1);
                return;
            }

            // Count is already the size after removal, so Count + 1 is the size before it. The
            // view refreshes when the removed index was before the current page, or inside it
            // while items remained beyond the page end to shift in. Example: on page 2 with size
            // 10 and 30 items before removal, removing index 12 gives 12 < 20 and 30 > 20, so the
            // view refreshes.
            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                if (e.OldStartingIndex < (_PageIndex - 1) * _PageSize //删除项在当前页前面
                    || ((e.OldStartingIndex < _PageIndex * _PageSize) && Count + 1 > _PageIndex * _PageSize)) //删除项在当前页,及起后面有项时
                {
                    this.Refresh();
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                this.Refresh();
            }
            else if (e.Action == NotifyCollectionChangedAction.Add)
            {
                // The view refreshes when the insert lands before the current page, or inside it
                // but not as the new last item (index Count - 1). Example: on page 1 with size 10
                // and 5 items, adding at index 5 makes Count 6; 5 < 5 is false, so there is no
                // refresh.
                if (e.NewStartingIndex < (_PageIndex - 1) * _PageSize    //添加项在当前页前面
                    || ((e.NewStartingIndex < _PageIndex * _PageSize) && (e.NewStartingIndex < Count - 1)))//添加项在当前页(显示页,不包含添加项后的相关页)
                {
                    this.Refresh();
                }
            }
        }

        public string Name
        {
            set
            {
                if (_name != value)
                {
                    _name = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("Name"));
                }
            }
            get
            {
                return _name;
            }
        }


        /// <summary>
        /// 重载获取Item方法  
        /// </summary>  
        /// <param name="index">索引</param>  
        /// <returns>数据项</returns>  
        public override object GetItemAt(int index)
        {
            //获取当前索引位置在当前分页大小
            int pageStartIndex = (this.PageIndex - 1) * this.PageSize;

            // index is absolute in the full list, not relative to the page. With PageIndex 3 and
            // PageSize 10, only indexes 20 to 29 return items.
            if (index >= pageStartIndex && index < pageStartIndex + this.PageSize)
            {
                return base.GetItemAt(index);
            }       
            return null;
        }
        #endregion
        /// <summary>
        /// 当前索引，从1开始
        /// </summary>
        public int PageIndex
        {
            get { return _PageIndex; }
            // Always refreshes and notifies, even when the value is unchanged. PageChanged fires
            // before the PageIndex property change, and that property change triggers the command
            // re-query. There is no range check here; MoveToPage checks the range before calling
            // it.
            set
            {
                _PageIndex = value;
                this.Refresh();
                if (this.PageChanged != null)
                {
                    this.PageChanged(this, new EventArgs());
                }

                OnPropertyChanged(new PropertyChangedEventArgs("PageIndex"));
            }
        }

        /// <summary>
        /// 每一页数量
        /// </summary>
        public int PageSize
        {
            get { return _PageSize; }
        }
        /// <summary>
        /// 总的页数
        /// </summary>
        private int _PageCount;
        /// <summary>
        /// Set only from the item count, and notifies only when the value actually differs.
        /// </summary>
        public int PageCount
        {
            get { return _PageCount; }
            private set
            {
                if (_PageCount != value)
                {
                    _PageCount = value;
                    OnPropertyChanged("PageCount");
                }
            }
        }
        /// <summary>
        /// 是否可以操作
        /// </summary>
        private bool _CanChangePage;
        /// <summary>
        /// True only when there are more than one page.
        /// </summary>
        public bool CanChangePage
        {
            get { return _CanChangePage; }
            private set
            {
                if (_CanChangePage != value)
                {
                    _CanChangePage = value;
                    OnPropertyChanged("CanChangePage");
                }
            }
        }

        /// <summary>
        /// 移动到第一页  
        /// </summary>
        public bool MoveToFirstPage()
        {
            // Refreshes the view even when it is already on page 1, because the PageIndex setter
            // always refreshes.
            this.PageIndex = 1;
            return true;
        }

        /// <summary>
        /// 移动到下一页  
        /// </summary>
        public bool MoveToNextPage()
        {
            // Returns false on the last page. With 0 pages, both this method and
            // MoveToPreviousPage return false.
            if (this.PageIndex < this.PageCount)
            {
                this.PageIndex += 1;
                return true;
            }
            return false;
        }

        /// <summary>
        /// 移动到前一页  
        /// </summary>
        public bool MoveToPreviousPage()
        {
            if (this.PageIndex > 1)
            {
                this.PageIndex -= 1;
                return true;
            }
            return false;
        }

        public bool MoveToLastPage()
        {
            // Unlike MoveToPage, this has no range check: with zero pages, PageIndex becomes 0.
            this.PageIndex = this.PageCount;
            return true;
        }

        public bool MoveToPage(int pageIndex)
        {
            // Accepts 1 through PageCount inclusive. For example, with 3 pages, 0 and 4 return
            // false and leave the page unchanged.
            if (pageIndex > 0 && pageIndex <= this.PageCount)
            {
                this.PageIndex = pageIndex;
                return true;
            }
            return false;
        }

        private void OnPropertyChanged(string propertyName)
        {
            // Adapts a property name to the base view's PropertyChangedEventArgs overload.
            this.OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
        }
    }
}
