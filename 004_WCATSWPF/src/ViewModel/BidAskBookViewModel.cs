/*
 * Models a ten-level order book for one symbol. BidAskBookItem holds one level's price, volume,
 * preview and pending quantities with change notification. BidAskBookViewModel creates ten ask and
 * ten bid items once in its constructor and exposes one-level, five-level and reversed views over
 * those same item objects, so a change to an item's properties shows through every view.
 * NotifyUpdate invokes the handlers registered through the event wrapper, and MarketUpdateTime
 * turns a packed numeric time into HH:MM:SS text.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Threading;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Analysis;

namespace WCATSWPF.ViewModel
{
    /// <summary>
    /// 买卖盘
    /// </summary>
    public class BidAskBookItem : BindableBase
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public BidAskBookItem(int index, bool isBid)
        {
            // Index is the zero-based level position, and IsBid picks which side's resource labels
            // IndexChineseText uses.
            Index = index;
            IsBid = isBid;
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public BidAskBookItem(int index, bool isBid, UIPrice price, UICjl count) : this(index, isBid)
        {
            Price = price;
            Count = count;
        }

        /// <summary>
        /// 索引（0开始）
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// 索引（1开始）
        /// </summary>
        public string IndexText
        {
            get
            {
                // Only indices 0 to 9 get a label, shown one-based, so Index 0 reads "1" and Index
                // 9 reads "10"; any other index gives an empty string.
                if (Index > -1 && Index < 10)
                {
                    return IsBid ? (Index + 1).ToString() : (Index + 1).ToString();
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// 汉字索引（1开始）
        /// </summary>
        public string IndexChineseText
        {
            get
            {
                if (Index > -1 && Index < 10)
                {
                    // Looks up an application resource keyed by side and one-based level, so Index
                    // 2 on the ask side reads "_ask3"; the cast expects that resource to be a
                    // string.
                    return IsBid ? (string)Application.Current.Resources["_bid" + (Index + 1).ToString()] : (string)Application.Current.Resources["_ask" + (Index + 1).ToString()];
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// 是否Bid
        /// </summary>
        public bool IsBid { get; private set; }

        /// <summary>
        /// 价格
        /// </summary>
        public UIPrice Price
        {
            get { return _price; }
            set
            {
                if (_price != value)
                {
                    _price = value;
                    OnPropertyChanged(nameof(Price));
                }
            }
        }

        /// <summary>
        /// 数量
        /// </summary>
        public UICjl Count
        {
            get { return _count; }
            set
            {
                if (_count != value)
                {
                    _count = value;
                    OnPropertyChanged(nameof(Count));
                }
            }
        }

        /// <summary>
        /// 变更后数量
        /// </summary>
        public UICjl ChangeCountToPreview
        {
            get { return _ChangeCountToPreview; }
            set
            {
                if (_ChangeCountToPreview != value)
                {
                    _ChangeCountToPreview = value;
                    OnPropertyChanged(nameof(ChangeCountToPreview));
                }
            }
        }

        /// <summary>
        /// 挂单数量
        /// </summary>
        public UICjl PendingCount
        {
            get { return _PendingCount; }
            set
            {
                if (_PendingCount != value)
                {
                    _PendingCount = value;
                    OnPropertyChanged(nameof(PendingCount));
                }
            }
        }

        #region Private
        UIPrice _price;
        UICjl _count;
        UICjl _ChangeCountToPreview;
        UICjl _PendingCount;
        #endregion Private
    }

    /// <summary>
    /// 买卖盘ViewModel
    /// </summary>
    public class BidAskBookViewModel : BaseViewModel
    {
        /// <summary>
        /// 卖盘详细
        /// </summary>
        public ObservableCollection<BidAskBookItem> AskBookItems { get { return _AskBookItems; } }

        /// <summary>
        /// 买盘详细
        /// </summary>
        public ObservableCollection<BidAskBookItem> BidBookItems { get { return _BidBookItems; } }

        /// <summary>
        /// 五档卖盘详细
        /// </summary>
        public IEnumerable<BidAskBookItem> FiveAskBookItems { get; private set; }

        /// <summary>
        /// 五档买盘详细
        /// </summary>
        public IEnumerable<BidAskBookItem> FiveBidBookItems { get; private set; }

        /// <summary>
        /// 一档卖盘详细
        /// </summary>
        public IEnumerable<BidAskBookItem> OneAskBookItems { get; private set; }

        /// <summary>
        /// 一档买盘详细
        /// </summary>
        public IEnumerable<BidAskBookItem> OneBidBookItems { get; private set; }

        /// <summary>
        /// 反转卖盘详细
        /// </summary>
        public IEnumerable<BidAskBookItem> ReverseAskBookItems { get; private set; }

        /// <summary>
        /// 反转五档卖盘详细
        /// </summary>
        public IEnumerable<BidAskBookItem> ReverseFiveAskBookItems { get; private set; }

        /// <summary>
        /// 卖盘总成交金额
        /// </summary>
        public UICjl TotalAskCjje
        {
            get { return _TotalAskCjje; }
            set
            {
                if (_TotalAskCjje != value)
                {
                    _TotalAskCjje = value;
                    OnPropertyChanged(nameof(TotalAskCjje));
                }
            }
        }

        /// <summary>
        /// 买盘总成交金额
        /// </summary>
        public UICjl TotalBidCjje
        {
            get { return _TotalBidCjje; }
            set
            {
                if (_TotalBidCjje != value)
                {
                    _TotalBidCjje = value;
                    OnPropertyChanged(nameof(TotalBidCjje));
                }
            }
        }

        /// <summary>
        /// 是否假行情
        /// </summary>
        public bool IsDummyMD
        {
            get { return _IsDummyMD; }
            set
            {
                if (_IsDummyMD != value)
                {
                    _IsDummyMD = value;
                    OnPropertyChanged(nameof(IsDummyMD));
                }
            }
        }

        /// <summary>
        /// 注册订阅弱引用事件
        /// </summary>
        public void RegisterWeakRefreshEvent(EventHandler handler)
        {
            // Handlers are kept by _EventWrapper instead of a plain event field, and NotifyUpdate
            // is the call that invokes them.
            _EventWrapper.RegisterHandler(handler);
        }

        /// <summary>
        /// 取消注册订阅弱引用事件
        /// </summary>
        public void UnRegisterWeakRefreshEvent(EventHandler handler)
        {
            _EventWrapper.UnRegisterHandler(handler);
        }

        /// <summary>
        /// 通知更新
        /// </summary>
        public void NotifyUpdate()
        {
            // Passes this view model as sender with a new EventArgs; the book items raise their
            // own property changes separately from this call.
            this._EventWrapper.DoHandler(this, new EventArgs());
        }

        //正式行情是否受限
        public bool IsRestricted { get; private set; }
        /// <summary>
        /// Set from the constructor argument, and also the key for the restriction lookup that runs
        /// once during construction.
        /// </summary>
        public string SymbolFull { get; set; } = string.Empty;
        public string MarketUpdateTime {
            get {
                // Blank or whitespace text shows as "--", and so does a parsed value of zero.
                if (string.IsNullOrWhiteSpace(_MarketUpdateTime))
                    return "--";
                else
                {
                    // Any exception while converting or formatting falls back to showing the raw
                    // stored text.
                    try
                    {
                        // The text is read as a packed HHMMSSmmm integer: for 93015500, 93015500 /
                        // 10000000 gives 9, (93015500 % 10000000) / 100000 gives 30 and (93015500
                        // % 100000) / 1000 gives 15, producing "09:30:15" with the milliseconds
                        // dropped.
                        int mtime = _MarketUpdateTime.ToInt(-1);
                        if (mtime == 0)
                            return "--";
                        else
                            return $"{mtime / 10000000:D2}:{(mtime % 10000000) / 100000:D2}:{(mtime % 100000) / 1000:D2}";
                    }
                    catch
                    {
                        return _MarketUpdateTime;
                    }
                }
            }
            set
            {
                // The setter stores the raw string, and the conversion is redone on every read of
                // the getter.
                if (_MarketUpdateTime != value)
                {
                    _MarketUpdateTime = value;
                    OnPropertyChanged(nameof(MarketUpdateTime));
                }
            }
        }

        #region Private
        private UICjl _TotalAskCjje;
        private UICjl _TotalBidCjje;
        private string _MarketUpdateTime;
        private ObservableCollection<BidAskBookItem> _AskBookItems = new ObservableCollection<BidAskBookItem>();
        private ObservableCollection<BidAskBookItem> _BidBookItems = new ObservableCollection<BidAskBookItem>();
        /// <summary>
        /// Starts true, so a new book reports IsDummyMD until a caller sets it to false.
        /// </summary>
        private bool _IsDummyMD = true;
        private WeakReferenceEventWrapper _EventWrapper = new WeakReferenceEventWrapper();
        #endregion Private

        public BidAskBookViewModel(string symbolFull = "")
        {
            // SymbolFull is assigned before the book is built and before the restriction lookup;
            // IsRestricted has a private setter and is assigned only here, so it is not recomputed
            // if SymbolFull changes later.
            SymbolFull = symbolFull;
            InitBidAskBook();
            IsRestricted = MDRestriction.Singleton.IsRestricted(symbolFull);
        }

        private void InitBidAskBook()
        {
            // Each side gets exactly ten levels, indices 0 to 9, which is the range IndexText and
            // IndexChineseText label.
            for (int i = 0; i < 10; i++)
            {
                AskBookItems.Add(new BidAskBookItem(i, false));
            }

            for (int i = 0; i < 10; i++)
            {
                BidBookItems.Add(new BidAskBookItem(i, true));
            }

            // These views are deferred LINQ queries over the live collections rather than copies:
            // each enumeration reads the collections' current items, and all of them share the
            // same BidAskBookItem objects.
            OneAskBookItems = AskBookItems.Take(1);
            OneBidBookItems = BidBookItems.Take(1);
            FiveAskBookItems = AskBookItems.Take(5);
            FiveBidBookItems = BidBookItems.Take(5);
            // Enumerable.Reverse yields ask indices 9 down to 0, and ReverseFiveAskBookItems
            // yields indices 4 down to 0.
            ReverseAskBookItems = AskBookItems.Reverse();
            ReverseFiveAskBookItems = FiveAskBookItems.Reverse();
        }
    }
}
