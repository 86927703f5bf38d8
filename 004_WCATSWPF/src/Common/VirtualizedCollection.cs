/*
 * Exposes a read-only observable source as an IList whose indexer only answers from a cached
 * window of up to chunkSize consecutive items around a centre index. A read outside the window
 * returns default(T) and queues a load centred on that index at Background priority on the UI
 * dispatcher. The load raises Reset, so bound controls read again and find the item. Source change
 * events shift the cached indexes and the centre, then either reload the window or raise a Count
 * notification. Enumeration, Contains, IndexOf and the typed CopyTo bypass the window and use the
 * source directly, while every mutating member throws NotSupportedException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Threading;

namespace WCATSWPF.Common
{
    public class VirtualizedCollection<T> : IList, INotifyCollectionChanged, INotifyPropertyChanged
    {
        #region fields

        private readonly ReadOnlyObservableCollection<T> _source;
        private readonly Dispatcher _dispatcher;
        private readonly int _chunkSize;
        /// <summary>
        /// Cached items in source order, starting at source index Math.Max(0, _currentCenter -
        /// _chunkSize / 2); the indexer relies on that start formula to map into this list.
        /// </summary>
        private readonly List<T> _loadedItems = new List<T>();
        /// <summary>
        /// Source indexes currently treated as cached; the indexer checks membership here before
        /// touching _loadedItems.
        /// </summary>
        private readonly HashSet<int> _loadedIndexes = new HashSet<int>();
        /// <summary>
        /// -1 means no window has been loaded.
        /// </summary>
        private int _currentCenter = -1;
        private int _lastCount;

        #endregion

        #region events

        public event NotifyCollectionChangedEventHandler CollectionChanged;
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region constructor

        /// <summary>
        /// The dispatcher is captured from Application.Current, so construction needs a running WPF
        /// Application.
        /// </summary>
        public VirtualizedCollection(ReadOnlyObservableCollection<T> source, int chunkSize = 100)
        {
            _source = source ?? throw new ArgumentNullException(nameof(source));
            _chunkSize = chunkSize;
            _dispatcher = Application.Current.Dispatcher;
            _lastCount = source.Count;

            // 监听源数据变化
            ((INotifyCollectionChanged)source).CollectionChanged += SourceCollectionChanged;
        }

        #endregion

        #region properties

        public int Count => _source.Count;

        public bool IsFixedSize => false;

        public bool IsReadOnly => true;

        public bool IsSynchronized => false;

        public object SyncRoot => this;

        /// <summary>
        /// With chunk size 100 and centre 250, the window starts at 200, so index 230 reads
        /// _loadedItems[30]. A miss returns null for reference types and schedules a load, so
        /// callers must tolerate default values on first read.
        /// </summary>
        public T this[int index]
        {
            get
            {
                if (index < 0 || index >= Count)
                    throw new ArgumentOutOfRangeException(nameof(index));

                if (_loadedIndexes.Contains(index))
                {
                    return _loadedItems[index - Math.Max(0, _currentCenter - _chunkSize / 2)];
                }

                RequestLoadChunk(index);
                return default(T);
            }
            set => throw new NotSupportedException();
        }

        object IList.this[int index]
        {
            get => this[index];
            set => throw new NotSupportedException();
        }

        #endregion

        #region methods

        /// <summary>
        /// Out-of-range centres are ignored without raising anything. With Count 120, chunk 100 and
        /// centre 110: start is 60 and end is 119, giving 60 items. With centre 10 the window runs
        /// from 0 to 99. Reset is raised after every successful load, even when the window is
        /// unchanged.
        /// </summary>
        public void LoadChunk(int centerIndex)
        {
            if (centerIndex < 0 || centerIndex >= Count)
                return;

            _currentCenter = centerIndex;

            // 计算要加载的范围
            int start = Math.Max(0, centerIndex - _chunkSize / 2);
            int end = Math.Min(Count - 1, start + _chunkSize - 1);

            // 加载数据块
            _loadedItems.Clear();
            _loadedIndexes.Clear();

            for (int i = start; i <= end; i++)
            {
                _loadedItems.Add(_source[i]);
                _loadedIndexes.Add(i);
            }

            // 通知集合已完全刷新
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(
                NotifyCollectionChangedAction.Reset));
        }

        /// <summary>
        /// Each miss queues its own load, so several misses in one pass queue several loads and the
        /// last one processed defines the window.
        /// </summary>
        private void RequestLoadChunk(int centerIndex)
        {
            _dispatcher.BeginInvoke(new Action(() => LoadChunk(centerIndex)), DispatcherPriority.Background);
        }

        private void SourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    HandleAdd(e.NewStartingIndex, e.NewItems);
                    break;

                case NotifyCollectionChangedAction.Remove:
                    HandleRemove(e.OldStartingIndex, e.OldItems);
                    break;

                case NotifyCollectionChangedAction.Replace:
                    HandleReplace(e.OldStartingIndex, e.OldItems, e.NewItems);
                    break;

                case NotifyCollectionChangedAction.Move:
                    HandleMove(e.OldStartingIndex, e.NewStartingIndex, e.OldItems);
                    break;

                case NotifyCollectionChangedAction.Reset:
                    HandleReset();
                    break;
            }

            _lastCount = _source.Count;
        }

        private void HandleAdd(int startIndex, IList newItems)
        {
            // 调整现有索引
            foreach (var i in _loadedIndexes.Where(i => i >= startIndex).OrderByDescending(i => i).ToList())
            {
                _loadedIndexes.Remove(i);
                _loadedIndexes.Add(i + newItems.Count);
            }

            // 新增项在已加载块之前时，块整体后移
            if (_currentCenter >= 0 && startIndex < _currentCenter - _chunkSize / 2)
            {
                _currentCenter += newItems.Count;
            }

            // 如果新增项在已加载块内，刷新加载（块起点为 0 时块可超出中心 + _chunkSize / 2）
            if (startIndex >= _currentCenter - _chunkSize / 2 &&
                startIndex <= Math.Max(0, _currentCenter - _chunkSize / 2) + _chunkSize)
            {
                LoadChunk(_currentCenter);
            }
            else
            {
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(Count)));
            }
        }

        /// <summary>
        /// Mirrors HandleAdd: indexes inside the removed range are dropped and later ones shift
        /// down, in ascending order to avoid collisions.
        /// </summary>
        private void HandleRemove(int startIndex, IList oldItems)
        {
            // 移除已加载的索引
            foreach (var i in _loadedIndexes.Where(i => i >= startIndex && i < startIndex + oldItems.Count).ToList())
            {
                _loadedIndexes.Remove(i);
            }

            // 调整后续索引
            foreach (var i in _loadedIndexes.Where(i => i >= startIndex + oldItems.Count).OrderBy(i => i).ToList())
            {
                _loadedIndexes.Remove(i);
                _loadedIndexes.Add(i - oldItems.Count);
            }

            // 移除项在已加载块之前时，块整体前移
            if (_currentCenter >= 0 && startIndex < _currentCenter - _chunkSize / 2)
            {
                // Only removed items lying before the window start move the centre. With chunk 100
                // and centre 250 (start 200), removing 10 items at 195 gives Math.Min(10, 5) = 5,
                // so the centre becomes 245.
                _currentCenter -= Math.Min(oldItems.Count, _currentCenter - _chunkSize / 2 - startIndex);
            }

            // 如果移除项在已加载块内，刷新加载（块起点为 0 时块可超出中心 + _chunkSize / 2）
            if (startIndex >= _currentCenter - _chunkSize / 2 &&
                startIndex <= Math.Max(0, _currentCenter - _chunkSize / 2) + _chunkSize)
            {
                // The centre is clamped because the removal may leave it past the new end. If the
                // source is now empty, LoadChunk(-1) returns without raising anything.
                LoadChunk(Math.Min(_currentCenter, Count - 1));
            }
            else
            {
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(Count)));
            }
        }

        /// <summary>
        /// Uses a symmetric centre ± chunk/2 range. A replacement outside it raises no notification
        /// at all.
        /// </summary>
        private void HandleReplace(int index, IList oldItems, IList newItems)
        {
            // 如果替换项在可视范围内，刷新加载
            if (index >= _currentCenter - _chunkSize / 2 &&
                index <= _currentCenter + _chunkSize / 2)
            {
                LoadChunk(_currentCenter);
            }
        }

        /// <summary>
        /// Reloads regardless of positions. With no window loaded, LoadChunk(-1) returns
        /// immediately.
        /// </summary>
        private void HandleMove(int oldIndex, int newIndex, IList movedItems)
        {
            // 简化处理：直接刷新
            LoadChunk(_currentCenter);
        }

        /// <summary>
        /// After this, the next indexer read misses and queues a fresh load around the requested
        /// index.
        /// </summary>
        private void HandleReset()
        {
            _loadedItems.Clear();
            _loadedIndexes.Clear();
            _currentCenter = -1;

            OnCollectionChanged(new NotifyCollectionChangedEventArgs(
                NotifyCollectionChangedAction.Reset));
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(Count)));
        }

        protected virtual void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            CollectionChanged?.Invoke(this, e);
        }

        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            PropertyChanged?.Invoke(this, e);
        }

        public int Add(object value)
        {
            throw new NotSupportedException();
        }

        public void Add(T item)
        {
            throw new NotSupportedException();
        }

        public void Clear()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Non-T values return false, and the search covers the whole source rather than the
        /// window.
        /// </summary>
        public bool Contains(object value)
        {
            if (value is T typedItem)
                return Contains(typedItem);
            return false;
        }

        public bool Contains(T item)
        {
            return _source.Contains(item);
        }

        public int IndexOf(object value)
        {
            if (value is T typedItem)
                return IndexOf(typedItem);
            return -1;
        }

        public int IndexOf(T item)
        {
            return _source.IndexOf(item);
        }

        public void Insert(int index, object value)
        {
            throw new NotSupportedException();
        }

        public void Insert(int index, T item)
        {
            throw new NotSupportedException();
        }

        public void Remove(object value)
        {
            throw new NotSupportedException();
        }

        public void Remove(T item)
        {
            throw new NotSupportedException();
        }

        public void RemoveAt(int index)
        {
            throw new NotSupportedException();
        }

        public void CopyTo(Array array, int index)
        {
            throw new NotSupportedException();
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            _source.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Enumeration reads the source directly, so it yields real items even where the indexer
        /// would return default(T).
        /// </summary>
        public IEnumerator<T> GetEnumerator()
        {
            return _source.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion
    }

}
