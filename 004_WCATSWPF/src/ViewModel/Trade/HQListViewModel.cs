/*
 * Keeps a bindable list of market-data rows, keyed by full symbol, in step with the market-data
 * subscriptions behind them. Symbols can be appended, removed or reset to an exact set, or the
 * whole list can be rebuilt. Each path subscribes only symbols that have no cached row and whose
 * commodity type is in NeedMDCommodityType. Other symbols reuse a cached row, or get a plain
 * unsubscribed row if the commodity is known. Append, Remove and Reset cast MyStockHQList to
 * ObservableCollection and enumerate it, so UpdateHQList must have assigned one first.
 * HQListChanged is raised at most once per call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using WCATSWPF.ViewModel.Analysis;
using CATSBizManager_CSharp;
using WCATSWPF.CATSAdapter;
using System.Windows;

namespace WCATSWPF.ViewModel.Trade
{
    public class HQListViewModel : BaseViewModel
    {
        /// <summary>
        /// 当前选中的行情
        /// </summary>
        public event EventHandler SelectedChanged;

        /// <summary>
        /// 行情列表发生变化.
        /// </summary>
        public event EventHandler HQListChanged;

        /// <summary>
        /// 关心的行情品种的市场类型
        /// </summary>
        private static ISet<string> NeedMDCommodityType { get; set; } = new HashSet<string>() {
            "01",
            "02",
            "03",
            "04",
            "05"
        };

        private BasicMDViewModel _SelectedMDItem;
        /// <summary>
        /// 当前选中的行情
        /// </summary>
        public BasicMDViewModel SelectedMDItem
        {
            get { return this._SelectedMDItem; }
            set
            {
                // The check is by reference, so assigning the row that is already selected raises
                // neither PropertyChanged nor SelectedChanged.
                if (this._SelectedMDItem != value)
                {
                    this._SelectedMDItem = value;
                    this.OnPropertyChanged("SelectedMDItem");

                    // 通知外部对象
                    this.SelectedChanged?.Invoke(this, new EventArgs());
                }
            }
        }

        private IEnumerable<BasicMDViewModel> _MyStockHQList;
        /// <summary>
        /// 行情列表
        /// </summary>
        public IEnumerable<BasicMDViewModel> MyStockHQList
        {
            get { return this._MyStockHQList; }
            // Only UpdateHQList assigns this, always with a new ObservableCollection, so bindings
            // receive a fresh instance on each rebuild.
            private set
            {
                if (this._MyStockHQList != value)
                {
                    this._MyStockHQList = value;
                    this.OnPropertyChanged("MyStockHQList");
                }
            }
        }

        /// <summary>
        /// 缓存之前的行情.
        /// </summary>
        private ISet<BasicMDViewModel> CacheMDs = new HashSet<BasicMDViewModel>();

        /// <summary>
        /// Returns true only if at least one listed row was removed; null or empty input, empty
        /// symbols and symbols not in the list give false. Removed rows also leave CacheMDs, so a
        /// later append subscribes them again.
        /// </summary>
        private bool RemoveSymbolsInternal(IList<string> symbols)
        {
            if (symbols == null || symbols.Count == 0)
            {
                return false;
            }

            List<BasicMDViewModel> oldMDs = new List<BasicMDViewModel>();
            foreach (string symbol in symbols)
            {
                if (string.IsNullOrEmpty(symbol))
                {
                    continue;
                }

                BasicMDViewModel oldMD = MyStockHQList.FirstOrDefault(x => x.SymbolFull == symbol);
                if (oldMD != null)
                {
                    // Clearing the selection before removing the row keeps SelectedMDItem from
                    // pointing at a row outside the list, and raises SelectedChanged with null.
                    if (oldMD == this.SelectedMDItem)
                    {
                        this.SelectedMDItem = null;
                    }

                    ((ObservableCollection<BasicMDViewModel>)MyStockHQList).Remove(oldMD);
                    CacheMDs.Remove(oldMD);
                    oldMDs.Add(oldMD);
                }
            }

            // All removed rows are unsubscribed in one batch; the call is made even when nothing
            // was removed.
            CATSMDSnapshotAdapter.BatchUnSubCommonMD(oldMDs.ToList());

            return oldMDs.Count > 0;
        }

        /// <summary>
        /// 清除.
        /// </summary>
        /// <param name="symbols"></param>
        protected void RemoveSymbols(IList<string> symbols)
        {
            if (RemoveSymbolsInternal(symbols))
            {
                this.HQListChanged?.Invoke(this, new EventArgs());
            }
        }

        /// <summary>
        /// Returns true as soon as any non-empty symbol is not already listed, even if none of them
        /// is finally added (for example an unknown commodity). Example: list [A], input [A, "", B]
        /// gives newSymbols [B].
        /// </summary>
        private bool AppendSymbolsInternal(IList<string> symbols)
        {
            if (symbols == null || symbols.Count == 0)
            {
                return false;
            }

            List<string> newSymbols = symbols.Where(x => {
                if (string.IsNullOrEmpty(x))
                {
                    return false;
                }
                return (this.MyStockHQList.FirstOrDefault(y => y.SymbolFull == x) == null);
            }).ToList();
            if (newSymbols.Count == 0)
            {
                return false;
            }

            // 预先订阅行情.
            IList<BasicMDViewModel> mds = CATSMDSnapshotAdapter.BatchSubCommonMD(newSymbols.Where(x => {
                // A cached row already exists for this symbol, so it is reused below instead of
                // being subscribed again.
                if (this.CacheMDs.FirstOrDefault(y => y.SymbolFull == x) != null)
                {
                    return false;
                }

                Commodity commodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(x);
                // Only commodities whose type is in the watched set get a live subscription;
                // unknown commodities are skipped here and dropped below.
                if (commodity != null && NeedMDCommodityType.Contains(commodity.m_strCommodityType))
                {
                    return true;
                }

                return false;
            }).ToList());

            // Each new symbol takes its freshly subscribed row, else its cached row, else a new
            // row if the commodity is known. Rows are appended in input order.
            foreach (string symbol in newSymbols)
            {
                BasicMDViewModel md = mds.FirstOrDefault(x => x.SymbolFull == symbol);
                if (md == null)
                {
                    BasicMDViewModel cacheMd = this.CacheMDs.FirstOrDefault(y => y.SymbolFull == symbol);
                    if (cacheMd != null)
                    {
                        md = cacheMd;
                    }
                    else
                    {
                        Commodity commodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(symbol);
                        if (commodity != null)
                        {
                            // This row is created without a subscription; it covers known
                            // commodities outside the watched types.
                            md = new BasicMDViewModel(symbol);
                        }
                    }
                }
                if (md != null)
                {
                    ((ObservableCollection<BasicMDViewModel>)this.MyStockHQList).Add(md);
                }
            }

            return true;
        }

        /// <summary>
        /// 追加.
        /// </summary>
        /// <param name="symbols"></param>
        protected void AppendSymbols(IList<string> symbols)
        {
            if (AppendSymbolsInternal(symbols))
            {
                this.HQListChanged?.Invoke(this, new EventArgs());
            }
        }

        /// <summary>
        /// 重置自选股.
        /// </summary>
        /// <param name="symbols"></param>
        protected void ResetSymbols(IList<string> symbols)
        {
            if (symbols == null)
            {
                // A null input is treated as an empty set, so the reset removes every row.
                symbols = new List<string>();
            }

            List<string> oldSymbols = this.MyStockHQList.Select(x => x.SymbolFull).ToList();
            // Only rows missing from the new set are removed; symbols in both sets are left alone.
            // Example: list [A, B], input [B, C] removes A and appends C.
            List<string> removeList = oldSymbols.Where(x => {
                return symbols.Contains(x) == false;
            }).ToList();
            bool flag1 = RemoveSymbolsInternal(removeList);
            // Both steps always run, and their results are combined so the event fires once.
            bool flag2 = AppendSymbolsInternal(symbols);
            if (flag1 || flag2)
            {
                this.HQListChanged?.Invoke(this, new EventArgs());
            }
        }

        /// <summary>
        /// Rebuilds the list in symbolList order as a new collection, reusing cached rows. It
        /// raises HQListChanged even when nothing changed. symbolList is enumerated twice, so it
        /// should be a stable sequence.
        /// </summary>
        protected void UpdateHQList(IEnumerable<string> symbolList)
        {
            IEnumerable<BasicMDViewModel> oldHQList = this.MyStockHQList;

            ObservableCollection<BasicMDViewModel> newHQList = new ObservableCollection<BasicMDViewModel>();
            // Caching the current rows first lets symbols present in both the old and new lists
            // keep their existing rows and subscriptions.
            CacheHQ();

            // 预先订阅行情.
            IList<BasicMDViewModel> mds = CATSMDSnapshotAdapter.BatchSubCommonMD(symbolList.Where(x => {
                if (this.CacheMDs.FirstOrDefault(y => y.SymbolFull == x) != null)
                {
                    return false;
                }

                Commodity commodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(x);
                if (commodity !=null && NeedMDCommodityType.Contains(commodity.m_strCommodityType))
                {
                    return true;
                }

                return false;
            }).ToList());

            foreach (string symbol in symbolList)
            {
                BasicMDViewModel md = mds.FirstOrDefault(x => x.SymbolFull == symbol);
                if (md == null)
                {
                    BasicMDViewModel cacheMd = this.CacheMDs.FirstOrDefault(y => y.SymbolFull == symbol);
                    if (cacheMd != null)
                    {
                        md = cacheMd;
                    }
                    else
                    {
                        Commodity commodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(symbol);
                        if (commodity != null)
                        {
                            md = new BasicMDViewModel(symbol);
                        }
                    }
                }
                if (md != null)
                {
                    newHQList.Add(md);
                }
            }

            // Sets the new collection's default view to the current selection, so it carries over
            // to the rebuilt list when that row is still present.
            System.Windows.Data.CollectionViewSource.GetDefaultView(newHQList).MoveCurrentTo(this.SelectedMDItem);
            this.MyStockHQList = newHQList;

            // 清除旧的订阅.
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() => {
                if (oldHQList != null)
                {
                    CATSMDSnapshotAdapter.BatchUnSubCommonMD(oldHQList.Where(x => {
                        return this.CacheMDs.Contains(x) == false;
                    }).ToList());
                }
            }));

            this.HQListChanged?.Invoke(this, new EventArgs());
        }

        protected void CacheHQ()
        {
            if (MyStockHQList != null)
            {
                // The set ignores duplicates, and it only grows here; rows leave it only through
                // RemoveSymbolsInternal.
                CacheMDs.UnionWith(MyStockHQList);
            }
        }

        protected void ClearCache()
        {
            // Unsubscribes cached rows not currently shown, or every cached row when there is no
            // list; CacheMDs itself is not emptied.
            CATSMDSnapshotAdapter.BatchUnSubCommonMD(CacheMDs.Where(x => MyStockHQList == null || MyStockHQList.Contains(x) == false).ToList());
        }
    }
}
