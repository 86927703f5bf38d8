/*
 * Three ObservableCollection variants that make bulk changes without one notification per item.
 * ObservableCollectionEx writes straight to the inner Items list while DeferNotify is set and
 * relies on SendNotify afterwards. ObservableCollectionPlus suppresses CollectionChanged during
 * InsertRange and BatchRemove and raises a single Reset at the end. ObservableRangeCollection
 * adds, removes or replaces through Items and then raises one Reset.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace WCATSWPF.Common
{
    /// <summary>
    /// ObservableCollection的扩展类,主要增加提供一个DeferNotify属性，这个属性控制集合的各种操作是否触发集合变更事件
    /// 例如：批量删除数据的时候，一个个删除无意义（耗时，触发了事件导致高频刷新），那么就可以先暂时停止事件通知，然后执行完之后在恢复通知
    /// 因此当批量删除的时候，可以确保该对象不会发生任何事件，但是一定要注意，恢复的时候，一定要显示的调用SendNotify()方法来通知UI发生了变化，不
    /// 然数据会不同步.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class ObservableCollectionEx<T> : ObservableCollection<T>
    {
        public ObservableCollectionEx()
        {
            this.DeferNotify = false;
        }
        public ObservableCollectionEx(IEnumerable<T> collection)
            : base(collection)
        {
            this.DeferNotify = false;
        }
        /// <summary>
        /// Add and Insert both reach here through the base class, so with DeferNotify set neither
        /// raises any event; SetItem and MoveItem are not overridden and still notify.
        /// </summary>
        protected override void InsertItem(int index, T item)
        {
            if (!this.DeferNotify)
            {
                base.InsertItem(index, item);
            }
            else
            {
                this.Items.Insert(index, item);
            }
        }
        protected override void RemoveItem(int index)
        {
            if (!this.DeferNotify)
            {
                base.RemoveItem(index);
            }
            else
            {
                this.Items.RemoveAt(index);
            }
        }
        protected override void ClearItems()
        {
            if (!this.DeferNotify)
            {
                base.ClearItems();
            }
            else
            {
                this.Items.Clear();
            }
        }
        public bool DeferNotify { get; set; }
        public void SendNotify()
        {
            // Count and Item[] are raised with the Reset so bindings to the count and the indexer
            // refresh as well; each call forces a full refresh of bound views.
            this.OnPropertyChanged(new PropertyChangedEventArgs("Count"));
            this.OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
            this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
    }

    /// <summary>
    /// ObservableCollection的扩展类
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class ObservableCollectionPlus<T> : ObservableCollectionEx<T>
    {
        /// <summary>
        /// 初始化基类
        /// </summary>
        public ObservableCollectionPlus() : base() { }
        /// <summary>
        /// 禁止通知
        /// </summary>
        private bool _suppressNotification = false;

        #region  public Methods
        /// <summary>
        /// 重写OnCollectionChanged
        /// </summary>
        /// <param name="e"></param>
        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            //如果禁止通知为false,就执行基类的OnCollectionChanged方法
            if (!_suppressNotification)
            {
                base.OnCollectionChanged(e);
            }
        }
        /// <summary>
        /// 批量添加元素
        /// </summary>
        /// <param name="list"></param>
        public void InsertRange(IEnumerable<T> list)
        {
            // A null list is ignored; an empty list still raises a Reset.
            if (list == null)
                return;
            //批量添加的时候，先停止OnCollectionChanged的通知
            _suppressNotification = true;

            foreach (T item in list)
            {
                // Unless DeferNotify is set, base.Add goes through the inherited InsertItem, so
                // PropertyChanged for Count and Item[] still fires for each item; only
                // CollectionChanged is held back.
                base.Add(item);
            }
            //所有元素添加完值后，再恢复OnCollectionChanged的通知
            _suppressNotification = false;
            //通知绑定控件通知UI刷新
            this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
        public void BatchRemove(Func<T, bool> condition)
        {
            _suppressNotification = true;

            var itemsToRemove = new List<T>();
            // Matches are collected first because removing from the collection while enumerating
            // it would throw.
            foreach (var item in this)
            {
                if (condition(item))
                {
                    itemsToRemove.Add(item);
                }
            }

            foreach (var item in itemsToRemove)
            {
                // Remove drops the first equal element each time, so an item listed twice removes
                // two occurrences.
                this.Remove(item);
            }

            _suppressNotification = false;
            this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
        /// <summary>
        /// 批量删除集合中的项
        /// </summary>
        /// <param name="itemsToRemove">要移除的项的可枚举集合</param>
        public void BatchRemove(IEnumerable<T> itemsToRemove)
        {
            _suppressNotification = true;
            // The finally restores notifications and sends the Reset even if an exception stops
            // the loop part-way.
            try
            {
                foreach (var item in itemsToRemove)
                {
                    this.Remove(item);
                }
            }
            finally
            {
                _suppressNotification = false;
                this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
        }
        #endregion

    }
    /// <summary>
    /// 继承ObservableCollection实现可以添加范围的Observable集合
    /// </summary>
    /// <typeparam name="T">集合内元素的类型</typeparam>
    public class ObservableRangeCollection<T> : ObservableCollection<T>
    {
        /// <summary>
        /// 继承父类的无参构造
        /// </summary>
        public ObservableRangeCollection() : base() { }

        /// <summary>
        /// 以已有集合初始化
        /// </summary>
        /// <param name="collection">初始集合</param>
        public ObservableRangeCollection(IEnumerable<T> collection) : base(collection) { }

        /// <summary>
        /// 新增集合范围方法
        /// </summary>
        /// <param name="collection">要添加的集合</param>
        public void AddRange(IEnumerable<T> collection)
        {
            if (collection == null)
                throw new ArgumentNullException("collection");

            // Writing to Items bypasses InsertItem, so only the single Reset below is raised, with
            // no PropertyChanged for Count or Item[].
            foreach (var i in collection)
                Items.Add(i);

            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        /// <summary>
        /// 移除集合范围方法
        /// </summary>
        /// <param name="collection">要移除的集合</param>
        public void RemoveRange(IEnumerable<T> collection)
        {
            if (collection == null)
                throw new ArgumentNullException("collection");

            // Items.Remove takes out the first equal element and ignores items that are not
            // present.
            foreach (var i in collection)
                Items.Remove(i);

            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        /// <summary>
        /// 清空集合并加入一个新项
        /// </summary>
        /// <param name="item">新项</param>
        public void Replace(T item)
        {
            // Wraps the item in a one-element array, so the collection ends up holding exactly
            // that item.
            ReplaceRange(new T[] { item });
        }

        /// <summary>
        /// 清空集合并加入一个新集合
        /// </summary>
        /// <param name="collection">新集合</param>
        public void ReplaceRange(IEnumerable<T> collection)
        {
            if (collection == null) throw new ArgumentNullException("collection");
            // Clearing and refilling happen before one Reset, so bound views see the new contents
            // in a single refresh.
            Items.Clear();
            foreach (var i in collection) Items.Add(i);
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
    }
}
