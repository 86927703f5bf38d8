/*
 * Keeps a flat, UI-bound list of cash Greek rows for an option hedge monitor. The same row objects
 * are also linked into a parent/child tree through AddChildren. One of two init methods builds the
 * group headers (position, summary, hedged, specified) and the per-contract rows, and it does so
 * only once. After that, the three Update methods copy pushed figures into matching rows, re-total
 * the affected headers, and derive the summary from the other headers. The add, init, clear and
 * update methods and the IsShowAllChild loop all lock _SyncObject, and updates return early until
 * an init has set _hasInited.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Strategy.OptionHedge
{
    /// <summary>
    /// 期权对冲警示现金Delta监控效果界面的ViewModel
    /// </summary>
    public class OptionHedgeInstanceCashDeltaViewModel : BaseViewModel
    {
        #region public variable

        /// <summary>
        /// Position Cash Delta，总共要进行监控的策略中原始CashDelta包含的数据集合
        /// </summary>
        public const string GROUP_PositionCashDelta = "PositionCashDelta";

        /// <summary>
        /// Hedged Cash Delta，策略中参与对冲的Cash Delta包含的数据集合合集
        /// </summary>
        public const string GROUP_HedgedCashDelta = "HedgedCashDelta";

        /// <summary>
        /// Specified Cash Delta，策略中指定不用参与对冲的Cash Delta包含的数据集合合集
        /// </summary>
        public const string GROUP_SpecifiedCashDelta = "SpecifiedCashDelta";

        /// <summary>
        /// 策略中 (原始CashDelta - 指定不用参与对冲的CashDelta) = (参与对冲的CashDelta) 的数据集合合集
        /// </summary>
        public const string GROUP_Summary = "Summary";

        /// <summary>
        /// 默认的CashDelta信息
        /// </summary>
        public const double DefVal = 0;

        /// <summary>
        /// 默认的UIPrice格式
        /// </summary>
        public const string DefPrecision = "f4";

        #endregion

        #region private variable

        /// <summary>
        /// CashDelta监控界面的监控节点集合
        /// </summary>
        private ObservableCollection<OptionHedgeInstanceNodeViewModel> _CashDeltaNodes;

        /// <summary>
        /// CashDelta监控界面的监控节点集合
        /// </summary>
        public ObservableCollection<OptionHedgeInstanceNodeViewModel> CashDeltaNodes
        {
            // Returns the node collection that the constructor creates; nothing else in this class
            // reads or fills it.
            get { return _CashDeltaNodes; }
            set
            {
                // Assigning the same collection again raises no PropertyChanged. Only a different
                // instance, including null, notifies bound views.
                if (_CashDeltaNodes != value)
                {
                    _CashDeltaNodes = value;
                    // The literal must match the property name, or bindings on CashDeltaNodes will
                    // not refresh.
                    OnPropertyChanged("CashDeltaNodes");
                }
            }
        }

        /// <summary>
        /// CashDelta监控详情集合
        /// </summary>
        private ObservableCollection<OptionHedgeCashInstance> _CashDeltaDetail;
        /// <summary>
        /// CashDelta监控详情集合
        /// </summary>
        public ObservableCollection<OptionHedgeCashInstance> CashDeltaDetail
        {
            // Every method below works on whatever collection is stored here at the moment it is
            // called.
            get { return _CashDeltaDetail; }
            set
            {
                // Same identity check as CashDeltaNodes. Assigning a new collection makes later
                // lookups, inits and updates see only the rows of that collection.
                if (_CashDeltaDetail != value)
                {
                    _CashDeltaDetail = value;
                    // The literal must match the property name for bindings on CashDeltaDetail to
                    // pick up a replaced collection.
                    OnPropertyChanged("CashDeltaDetail");
                }
            }
        }

        /// <summary>
        /// 是否显示所有子节点
        /// </summary>  
        protected bool _IsShowAllChild;

        /// <summary>
        /// 是否显示所有子节点 反映到UI界面上
        /// </summary>
        public bool IsShowAllChild
        {
            // Reads the backing field, which SetIsShowAllChild writes. The per-row IsShowChild
            // flags can drift from it when rows are toggled one by one.
            get { return _IsShowAllChild; }
            set
            {
                // Only a real change runs the propagation below. Setting the current value again
                // leaves every row's IsShowChild as it is, even if rows were toggled individually
                // in the meantime.
                if (_IsShowAllChild != value)
                {
                    // The flag is stored and PropertyChanged is raised before any row is touched,
                    // and outside the lock. A bound view therefore sees the new flag slightly
                    // before the rows follow.
                    SetIsShowAllChild(value);
                    // This lock stops the init, add and update methods from adding or inserting
                    // rows while the loop enumerates the collection. A change during enumeration
                    // would make the enumerator throw.
                    lock (_SyncObject)
                    {
                        // Covers every row in the flat list, both group headers and Level1
                        // contract rows, across all accounts.
                        foreach (var instance in CashDeltaDetail)
                        {
                            instance.IsShowChild = value;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 设置是否显示所有子节点
        /// </summary>
        /// <param name="value"></param>
        private void SetIsShowAllChild(bool value)
        {
            // Writes the backing field directly so that the notification below is raised exactly
            // once per change.
            _IsShowAllChild = value;
            RaiseIsShowAllChildChanged();
        }

        /// <summary>
        /// 触发是否显示所有子节点PropertyChanged事件
        /// </summary>
        private void RaiseIsShowAllChildChanged()
        {
            // The property name is passed as a literal, so renaming IsShowAllChild means changing
            // this string too.
            OnPropertyChanged("IsShowAllChild");
        }

        /// <summary>
        /// 记录是否已经初始化
        /// </summary>
        private bool _hasInited = false;

        /// <summary>
        /// 同步对象
        /// </summary>
        public object _SyncObject { get; set; } = new object();

        #endregion

        #region Initial

        /// <summary>
        /// 构造函数
        /// </summary>
        public OptionHedgeInstanceCashDeltaViewModel()
        {
            // 初始化UC
            CashDeltaDetail = new ObservableCollection<OptionHedgeCashInstance>();

            //初始化节点布局
            CashDeltaNodes = new ObservableCollection<OptionHedgeInstanceNodeViewModel>();
        }

        /// <summary>
        /// 添加实例 不直接添加监控详情集合中 只添加当前层级Level0|Level1的根节点
        /// </summary>
        /// <param name="instance"></param> 
        public void AddInstance(OptionHedgeCashInstance instance)
        {
            // Monitor locks are re-entrant for the owning thread. The recursive calls below for
            // children therefore take this lock again without blocking.
            lock (_SyncObject)
            {
                // A null instance adds nothing. This also makes a null entry in a parent's
                // Children harmless during the recursion.
                if (instance == null)
                {
                    return;
                }

                // Rows are de-duplicated by Key across the whole flat list. When a row with the
                // same Key already exists, the incoming instance is dropped together with its
                // whole subtree, even if some children are new.
                OptionHedgeCashInstance existInstance = CashDeltaDetail.FirstOrDefault(x => x.Key == instance.Key);
                if (existInstance == null)
                {
                    // The parent is appended before its children, so the flat list ends up in
                    // pre-order. For example, P with children C1 (which has child D) and C2 yields
                    // P, C1, D, C2.
                    CashDeltaDetail.Add(instance);
                    if (instance.Children != null)
                    {
                        foreach (OptionHedgeCashInstance children in instance.Children)
                        {
                            // Each child goes through the same null and Key checks, so a child
                            // whose Key is already present is skipped on its own.
                            AddInstance(children);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 返回是否已经初始化
        /// </summary>
        public bool IsInited()
        {
            // Reading under the lock means a caller never sees true while an init method is still
            // adding rows.
            lock (_SyncObject)
            {
                return this._hasInited;
            }
        }

        /// <summary>
        /// 单账户初始化
        /// </summary>
        /// <param name="hedgedCashDeltaList">参与对冲的CashDelta列表 esh1809</param>
        /// /// <param name="speciHedgedCashDeltaList">参与对冲的指定仓位CashDelta列表 esh1810 sell -4</param>
        public void InitAllAccountCashDetail(List<ContractBaseInfo> hedgedCashDeltaList, List<OptionBaseInfo> speciHedgedCashDeltaList)
        {
            // The whole build runs under one lock, so no update can interleave with a half-built
            // tree.
            lock (_SyncObject)
            {
                // Initialisation happens at most once per instance. Both init methods share
                // _hasInited, so after either one has run, a second call to either returns without
                // adding rows.
                if (_hasInited)
                {
                    return;
                }

                // This is the position group header: a Level0 row with IsOnlyShowGroup set. The
                // update methods find it by the PositionCashDelta type plus that flag. Its Level1
                // rows are not created here; UpdatePositionCashDelta adds them as data arrives.
                OptionHedgeCashInstance positionCashDeltaGroup = new OptionHedgeCashInstance()
                {
                    GroupName = GROUP_PositionCashDelta,
                    CashDeltaType = OptionHedgeCashDeltaType.PositionCashDelta,
                    IsOnlyShowGroup = true,
                    IsShowChild = false,
                    Type = InstanceLevel.Level0,
                };
                // The position header sits at the top of the list, and UpdatePositionCashDelta
                // inserts the first position row directly below it.
                CashDeltaDetail.Add(positionCashDeltaGroup);

                #region Summary

                // The summary header leaves IsOnlyShowGroup unset. Updates with HedgeType 0, and
                // ClearPositionCashDelta, find it by GroupName equal to GROUP_Summary, a name only
                // this single-account layout uses.
                OptionHedgeCashInstance summaryGroup = new OptionHedgeCashInstance()
                {
                    CashDeltaType = OptionHedgeCashDeltaType.Summary,
                    GroupName = GROUP_Summary,
                    IsShowChild = false,
                    Type = InstanceLevel.Level0,
                };
                // The summary follows the position header. Its hedged and specified child headers
                // are appended after it, each followed by its rows.
                CashDeltaDetail.Add(summaryGroup);

                #endregion

                #region HedgedCashDelta

                // This is the single hedged header in this layout. Flat-list lookups by
                // GROUP_HedgedCashDelta plus IsOnlyShowGroup land on it.
                OptionHedgeCashInstance hedgedCashDeltaGroup = new OptionHedgeCashInstance()
                {
                    GroupName = GROUP_HedgedCashDelta,
                    CashDeltaType = OptionHedgeCashDeltaType.HedgedCashDelta,
                    IsOnlyShowGroup = true,
                    IsShowChild = false,
                    Type = InstanceLevel.Level0,
                };
                // The hedged header is both linked into the summary's Children and appended to the
                // flat list. Both are needed: the HedgeType-0 updates search the flat list, while
                // the other update branches walk Children.
                summaryGroup.AddChildren(hedgedCashDeltaGroup);
                // Appended right after the summary, before any hedged rows, so its rows follow it
                // contiguously.
                CashDeltaDetail.Add(hedgedCashDeltaGroup);

                // Adds one Level1 row per hedged contract. The list must be non-null but may be
                // empty, in which case the header has no rows.
                foreach (ContractBaseInfo hedgedCashDeltaContract in hedgedCashDeltaList)
                {
                    // Each row is identified only by ContractID as Symbol. UpdateHedgedCashDelta
                    // later matches pushed data to these rows by Symbol alone.
                    OptionHedgeCashInstance hedgedCashDelta = new OptionHedgeCashInstance()
                    {
                        Symbol = hedgedCashDeltaContract.ContractID,
                        GroupName = string.Empty,
                        CashDeltaType = OptionHedgeCashDeltaType.HedgedCashDelta,
                        Type = InstanceLevel.Level1,
                    };
                    // Linked under the hedged header so that the tree view and the Children-based
                    // updates can reach the row.
                    hedgedCashDeltaGroup.AddChildren(hedgedCashDelta);
                    CashDeltaDetail.Add(hedgedCashDelta);
                }

                #endregion

                #region SpeciHedgedCashDelta

                // The specified header mirrors the hedged one and comes after all hedged rows. The
                // single-account order is therefore: position header, summary, hedged header,
                // hedged rows, specified header, specified rows.
                OptionHedgeCashInstance speciHedgedCashDeltaGroup = new OptionHedgeCashInstance()
                {
                    GroupName = GROUP_SpecifiedCashDelta,
                    CashDeltaType = OptionHedgeCashDeltaType.SpecifiedCashDelta,
                    IsOnlyShowGroup = true,
                    IsShowChild = false,
                    Type = InstanceLevel.Level0,
                };
                // Second child of the summary. The summary formulas subtract or add its values,
                // depending on which update path runs.
                summaryGroup.AddChildren(speciHedgedCashDeltaGroup);
                CashDeltaDetail.Add(speciHedgedCashDeltaGroup);

                // The list must be non-null but may be empty. Each entry becomes one Level1
                // specified row.
                foreach (var speciHedgedCashDelta in speciHedgedCashDeltaList)
                {
                    // Specified rows also carry the direction and quantity, with Qty turned into a
                    // string for HedgeQty. UpdateSpeciCashDelta matches them by a key built from
                    // group name, symbol and direction rather than by symbol alone.
                    OptionHedgeCashInstance speciHedgedCashDeltaContract = new OptionHedgeCashInstance()
                    {
                        Symbol = speciHedgedCashDelta.ContractID,
                        Direction = speciHedgedCashDelta.Direction.Direction,
                        HedgeQty = speciHedgedCashDelta.Qty.ToString(),
                        GroupName = string.Empty,
                        CashDeltaType = OptionHedgeCashDeltaType.SpecifiedCashDelta,
                        Type = InstanceLevel.Level1,
                    };
                    // Linked under the specified header as well as appended to the flat list, like
                    // the hedged rows.
                    speciHedgedCashDeltaGroup.AddChildren(speciHedgedCashDeltaContract);
                    CashDeltaDetail.Add(speciHedgedCashDeltaContract);
                }

                #endregion

                // Set last, still under the lock, so IsInited and the update methods only see true
                // once every row is present.
                _hasInited = true;
            }


        }

        /// <summary>
        /// 多账户初始化
        /// </summary>
        /// <param name="hedgedCashDeltaDic">参与对冲的CashDelta列表 esh1809</param>
        public void InitGroupCashDetail(Dictionary<string, List<ContractBaseInfo>> hedgedCashDeltaDic, Dictionary<string, List<OptionBaseInfo>> speciHedgedCashDeltaDic)
        {

            // Same locking and once-only guard as the single-account init. The two methods share
            // _hasInited, so only the first of them called ever builds rows.
            lock (_SyncObject)
            {
                if (_hasInited)
                {
                    return;
                }

                // A single position header is created for all accounts. Position rows from every
                // account therefore total into the same header.
                OptionHedgeCashInstance positionCashDeltaGroup = new OptionHedgeCashInstance()
                {
                    GroupName = GROUP_PositionCashDelta,
                    CashDeltaType = OptionHedgeCashDeltaType.PositionCashDelta,
                    IsOnlyShowGroup = true,
                    IsShowChild = false,
                    Type = InstanceLevel.Level0,
                };
                CashDeltaDetail.Add(positionCashDeltaGroup);

                // Each dictionary key becomes its own summary block, and blocks follow the
                // dictionary's enumeration order. Keys that appear only in the specified
                // dictionary get no block.
                foreach (var hedgedCashDeltaKV in hedgedCashDeltaDic)
                {
                    #region Summary

                    // Here the summary's GroupName is the account key rather than GROUP_Summary.
                    // The multi-account update branches find it by GroupName and the Summary type;
                    // lookups by GROUP_Summary do not match it.
                    OptionHedgeCashInstance summaryGroup = new OptionHedgeCashInstance()
                    {
                        CashDeltaType = OptionHedgeCashDeltaType.Summary,
                        GroupName = hedgedCashDeltaKV.Key,
                        IsShowChild = false,
                        Type = InstanceLevel.Level0,
                    };
                    // The summary opens its account block. Its two child headers and their rows
                    // are appended after it, before the next account's summary.
                    CashDeltaDetail.Add(summaryGroup);

                    #endregion

                    #region HedgedCashDelta

                    // Every block has a hedged header with the same GROUP_HedgedCashDelta name, so
                    // flat-list lookups by that name return the first block's header. The non-zero
                    // HedgeType branches instead reach the right one through the matching
                    // summary's Children.
                    OptionHedgeCashInstance hedgedCashDeltaGroup = new OptionHedgeCashInstance()
                    {
                        GroupName = GROUP_HedgedCashDelta,
                        CashDeltaType = OptionHedgeCashDeltaType.HedgedCashDelta,
                        IsOnlyShowGroup = true,
                        IsShowChild = false,
                        Type = InstanceLevel.Level0,
                    };
                    // This link is what lets the per-account update branches find the hedged
                    // header for the account.
                    summaryGroup.AddChildren(hedgedCashDeltaGroup);
                    CashDeltaDetail.Add(hedgedCashDeltaGroup);

                    // The account's contract list must be non-null. Each contract becomes one
                    // Level1 hedged row under this account's header.
                    foreach (ContractBaseInfo hedgedCashDeltaContract in hedgedCashDeltaKV.Value)
                    {
                        // Unlike the single-account build, GroupName is not set on these rows.
                        OptionHedgeCashInstance hedgedCashDelta = new OptionHedgeCashInstance()
                        {
                            Symbol = hedgedCashDeltaContract.ContractID,
                            CashDeltaType = OptionHedgeCashDeltaType.HedgedCashDelta,
                            Type = InstanceLevel.Level1,
                        };
                        // Per-account sums in UpdateHedgedCashDelta are taken from this header's
                        // Children, so the row must be linked here to be counted.
                        hedgedCashDeltaGroup.AddChildren(hedgedCashDelta);
                        CashDeltaDetail.Add(hedgedCashDelta);
                    }

                    #endregion

                    #region SpeciHedgedCashDelta

                    // Created for every account even when the specified dictionary has no entry
                    // for it, so each summary always has both child headers.
                    OptionHedgeCashInstance speciHedgedCashDeltaGroup = new OptionHedgeCashInstance()
                    {
                        GroupName = GROUP_SpecifiedCashDelta,
                        CashDeltaType = OptionHedgeCashDeltaType.SpecifiedCashDelta,
                        IsOnlyShowGroup = true,
                        IsShowChild = false,
                        Type = InstanceLevel.Level0,
                    };
                    // The second child link. The per-account branches of the updates locate this
                    // header by type and Level0 among the summary's Children.
                    summaryGroup.AddChildren(speciHedgedCashDeltaGroup);
                    CashDeltaDetail.Add(speciHedgedCashDeltaGroup);

                    // An account missing from the specified dictionary, or mapped to null, simply
                    // ends up with an empty specified group.
                    if (speciHedgedCashDeltaDic.ContainsKey(hedgedCashDeltaKV.Key))
                    {
                        // A single indexer read after ContainsKey. The key is known to exist at
                        // this point, so no exception is possible.
                        List<OptionBaseInfo> speciHedgeList = speciHedgedCashDeltaDic[hedgedCashDeltaKV.Key];
                        if (speciHedgeList != null)
                        {
                            foreach (var speciHedgedCashDelta in speciHedgeList)
                            {
                                // Built the same way as the single-account specified rows, but
                                // without GroupName. UpdateSpeciCashDelta's per-account branch
                                // matches these rows by a key that has no group part.
                                OptionHedgeCashInstance speciHedgedCashDeltaContract = new OptionHedgeCashInstance()
                                {
                                    Symbol = speciHedgedCashDelta.ContractID,
                                    Direction = speciHedgedCashDelta.Direction.Direction,
                                    HedgeQty = speciHedgedCashDelta.Qty.ToString(),
                                    CashDeltaType = OptionHedgeCashDeltaType.SpecifiedCashDelta,
                                    Type = InstanceLevel.Level1,
                                };
                                // The per-account sum in UpdateSpeciCashDelta reads this header's
                                // Children, so the row must be linked to count.
                                speciHedgedCashDeltaGroup.AddChildren(speciHedgedCashDeltaContract);
                                CashDeltaDetail.Add(speciHedgedCashDeltaContract);
                            }
                        }
                    }

                    #endregion
                }

                // Set only after every account block is complete, under the same lock as the
                // build.
                _hasInited = true;
            }

        }

        /// <summary>
        /// 清空策略中原始CashDelta的数据
        /// </summary>
        public void ClearPositionCashDelta()
        {

            // Holds the same lock as the updates, so a position push cannot interleave with the
            // removal and reset.
            lock (_SyncObject)
            {
                // Removes every Level1 position row of all accounts and keeps all group headers,
                // hedged rows and specified rows. It then resets the two headers below.
                if (CashDeltaDetail != null)
                {
                    //Clear原始数据
                    CashDeltaDetail.RemoveAll(x => x.CashDeltaType == OptionHedgeCashDeltaType.PositionCashDelta && x.Type == InstanceLevel.Level1);

                    //重置父节点：PositionCashDelta
                    OptionHedgeCashInstance posCashInst = CashDeltaDetail.FirstOrDefault(x => x.CashDeltaType == OptionHedgeCashDeltaType.PositionCashDelta && x.IsOnlyShowGroup);
                    // The position header gets fresh NaN UIPrice objects instead of the 0 written
                    // by SetCashDeltaDefValue. The next UpdatePositionCashDelta replaces them with
                    // a real total.
                    SetCashDeltaInitValue(posCashInst);

                    //重置父节点：Summary
                    OptionHedgeCashInstance summaryCashInst = CashDeltaDetail.FirstOrDefault(x => x.GroupName == GROUP_Summary);
                    // Only the summary named GROUP_Summary is reset, which is the single-account
                    // one. Multi-account summaries keep their last values.
                    SetCashDeltaInitValue(summaryCashInst);
                }

            }
        }

        /// <summary>
        /// 更新策略中原始CashDelta的数据
        /// </summary>
        /// <param name="instance"></param>
        public void UpdatePositionCashDelta(OptionHedgeCashInstance instance)
        {

            // A null push is rejected before the lock is taken; the remaining guards run under the
            // lock.
            if (instance == null)
            {
                return;
            }

            lock (_SyncObject)
            {
                // Pushes that arrive before an init method has run are dropped, not queued.
                if (!_hasInited)
                {
                    return;
                }

                // A push with a blank Symbol is ignored, since Symbol is part of the row key built
                // next.
                if (instance.Symbol.IsNullOrEmptyOrWhiteSpace())
                {
                    return;
                }

                /**
                 * 2020-04-24 esh1924：在新版模块当中，portfolio的cash delta发生变化的时候，向监控模块推送整个策略的所有对应的合约的cash delta的数值信息，
                 * ！！！舍弃作为一个数据增量计算并推送到模块。给监控模块进行处理的这样的设计！！！
                 */

                string key = $"{instance.GroupName}_{instance.Symbol}_{instance.Direction}";

                //重置父节点：PositionCashDelta
                OptionHedgeCashInstance posCashInst = CashDeltaDetail.FirstOrDefault(x => x.CashDeltaType == OptionHedgeCashDeltaType.PositionCashDelta && x.IsOnlyShowGroup);

                //查看当前数据是否已经存在 目前参与对冲的指数Portfolio的数据 只有一行记录
                OptionHedgeCashInstance positionCashDeltaInst = CashDeltaDetail.FirstOrDefault(x => x.Key == key && x.CashDeltaType == OptionHedgeCashDeltaType.PositionCashDelta && x.Type == InstanceLevel.Level1);
                // An existing Level1 position row with the same Key receives the new values
                // through Copy. The key joins group, symbol and direction with underscores: for G,
                // S and D it is "G_S_D".
                if (positionCashDeltaInst != null)
                {
                    // The stored row object stays in place, so its position in the list and its
                    // tree links are unchanged.
                    positionCashDeltaInst.Copy(instance, false);
                }
                else
                {
                    // A new push is retyped as a Level1 position row, and the incoming object
                    // itself becomes the stored row. Later pushes with the same key are copied
                    // into it.
                    instance.Type = InstanceLevel.Level1;
                    instance.CashDeltaType = OptionHedgeCashDeltaType.PositionCashDelta;
                    instance.GroupName = instance.GroupName;//有可能会存在不同策略对应相同的品种 Portfolio 需要进行区分
                    // Without a position header the new row is neither linked nor inserted. After
                    // either init there is exactly one such header.
                    if (posCashInst != null)
                    {
                        posCashInst.AddChildren(instance);
                        //最后一行的记录追加
                        OptionHedgeCashInstance lastInst = CashDeltaDetail.LastOrDefault(x => x.CashDeltaType == OptionHedgeCashDeltaType.PositionCashDelta && x.Type == InstanceLevel.Level1);
                        // Inserting after the last existing position row keeps all position rows
                        // together below their header, in arrival order. For example, with the
                        // header at 0 and rows at 1 and 2, the new row goes to 3 and pushes the
                        // summary block down.
                        if (lastInst != null)
                        {
                            CashDeltaDetail.Insert(CashDeltaDetail.IndexOf(lastInst) + 1, instance);
                        }
                        else
                        {
                            // The first position row goes directly below the header.
                            CashDeltaDetail.Insert(CashDeltaDetail.IndexOf(posCashInst) + 1, instance);
                        }
                    }
                }
                /**
                 * 2020-04-23 esh1923：手动导入持仓的灯管数据，不会出现持仓的数据增量更新
                 *  
                 *  每次新的cashdelta值进来，都是一份完整的cashdelta信息，所以每一次都需要进行遍历计算
                 */

                //更新父节点：PositionCashDelta
                double paretnDeltaCash = 0;
                // These accumulators are reused below for the summary results once the position
                // total has been written.
                double paretnGammaCash = 0;
                double paretnVegaCash = 0;
                double paretnThetaCash = 0;
                double paretnRhoCash = 0;

                // The header is re-totalled from all Level1 position rows on each push rather than
                // adjusted incrementally. For example, rows with CashDelta 100 and -40 give a
                // header CashDelta of 60. With no rows, all five header values come out as 0.
                List<OptionHedgeCashInstance> posCashInstList =
                    CashDeltaDetail.Where(x => x.CashDeltaType == OptionHedgeCashDeltaType.PositionCashDelta && x.Type == InstanceLevel.Level1).ToList();

                if (posCashInstList != null)
                {
                    // Zeroes the header's current UIPrice values before summing. The sums read
                    // only the Level1 rows, and SetCashDeltaUiValue then replaces those UIPrice
                    // objects.
                    SetCashDeltaDefValue(posCashInst);

                    // Row values are added without any NaN filter, so a single NaN row makes that
                    // Greek's header total NaN.
                    foreach (OptionHedgeCashInstance posCashDelta in posCashInstList)
                    {
                        paretnDeltaCash += posCashDelta.CashDelta.Value;
                        paretnGammaCash += posCashDelta.CashGamma.Value;
                        paretnVegaCash += posCashDelta.CashVega.Value;
                        paretnThetaCash += posCashDelta.CashTheta.Value;
                        paretnRhoCash += posCashDelta.CashRho.Value;
                    }
                    SetCashDeltaUiValue(posCashInst, paretnDeltaCash, paretnGammaCash, paretnVegaCash, paretnThetaCash, paretnRhoCash);
                }

                // Only pushes whose HedgeType converts to 0 recompute the summary. For any other
                // value the position header is still re-totalled, but no summary changes.
                if (instance.HedgeType.ToInt(-1) == 0)//hedge
                {
                    #region 更新父节点：Summary

                    // Each header is the first match by name in the flat list, which in the
                    // single-account layout is the only one.
                    OptionHedgeCashInstance summaryCashInst = CashDeltaDetail.FirstOrDefault(x => x.GroupName == GROUP_Summary);
                    OptionHedgeCashInstance hedgedCashInst = CashDeltaDetail.FirstOrDefault(x => x.GroupName == GROUP_HedgedCashDelta && x.IsOnlyShowGroup);
                    OptionHedgeCashInstance speciHedgedCashInst = CashDeltaDetail.FirstOrDefault(x => x.GroupName == GROUP_SpecifiedCashDelta && x.IsOnlyShowGroup);

                    // If no row is named GROUP_Summary, as in the multi-account layout, the
                    // summary step is skipped.
                    if (summaryCashInst != null)
                    {
                        // Zeroes the summary's current values before the new totals replace them.
                        // The formula below does not read the summary itself.
                        SetCashDeltaDefValue(summaryCashInst);

                        // Summary = position total + hedged total − specified total, computed per
                        // Greek. A missing hedged or specified header, or a value
                        // Helpers.IsNaNOrInfinityDouble flags, counts as 0, while the position
                        // value is used as is. Example: 60 + 25 − 10 = 75.
                        paretnDeltaCash = posCashInst.CashDelta.Value +
                            (hedgedCashInst != null && !Helpers.IsNaNOrInfinityDouble(hedgedCashInst.CashDelta.Value) ? hedgedCashInst.CashDelta.Value : 0) -
                            (speciHedgedCashInst != null && !Helpers.IsNaNOrInfinityDouble(speciHedgedCashInst.CashDelta.Value) ? speciHedgedCashInst.CashDelta.Value : 0);

                        paretnGammaCash = posCashInst.CashGamma.Value +
                            (hedgedCashInst != null && !Helpers.IsNaNOrInfinityDouble(hedgedCashInst.CashGamma.Value) ? hedgedCashInst.CashGamma.Value : 0) -
                            (speciHedgedCashInst != null && !Helpers.IsNaNOrInfinityDouble(speciHedgedCashInst.CashGamma.Value) ? speciHedgedCashInst.CashGamma.Value : 0);

                        paretnVegaCash = posCashInst.CashVega.Value +
                            (hedgedCashInst != null && !Helpers.IsNaNOrInfinityDouble(hedgedCashInst.CashVega.Value) ? hedgedCashInst.CashVega.Value : 0) -
                            (speciHedgedCashInst != null && !Helpers.IsNaNOrInfinityDouble(speciHedgedCashInst.CashVega.Value) ? speciHedgedCashInst.CashVega.Value : 0);

                        paretnThetaCash = posCashInst.CashTheta.Value +
                            (hedgedCashInst != null && !Helpers.IsNaNOrInfinityDouble(hedgedCashInst.CashTheta.Value) ? hedgedCashInst.CashTheta.Value : 0) -
                            (speciHedgedCashInst != null && !Helpers.IsNaNOrInfinityDouble(speciHedgedCashInst.CashTheta.Value) ? speciHedgedCashInst.CashTheta.Value : 0);

                        paretnRhoCash = posCashInst.CashRho.Value +
                            (hedgedCashInst != null && !Helpers.IsNaNOrInfinityDouble(hedgedCashInst.CashRho.Value) ? hedgedCashInst.CashRho.Value : 0) -
                            (speciHedgedCashInst != null && !Helpers.IsNaNOrInfinityDouble(speciHedgedCashInst.CashRho.Value) ? speciHedgedCashInst.CashRho.Value : 0);

                        // Stores the five derived totals as new UIPrice objects on the summary
                        // row.
                        SetCashDeltaUiValue(summaryCashInst, paretnDeltaCash, paretnGammaCash, paretnVegaCash, paretnThetaCash, paretnRhoCash);
                    }

                    #endregion
                }
            }


        }

        /// <summary>
        /// 更新策略中参与对冲CashDelta的数据
        /// </summary>
        /// <param name="instance"></param>
        public void UpdateHedgedCashDelta(OptionHedgeCashInstance instance)
        {

            // A null push is rejected before locking, matching UpdatePositionCashDelta.
            if (instance == null)
            {
                return;
            }

            lock (_SyncObject)
            {
                // Pushes that arrive before initialisation are dropped.
                if (!_hasInited)
                {
                    return;
                }

                // A blank Symbol cannot match any hedged row, since rows are found by Symbol.
                if (instance.Symbol.IsNullOrEmptyOrWhiteSpace())
                {
                    return;
                }

                // HedgeType 0 works on headers found by name in the flat list, i.e. the
                // single-account layout. Any other value goes through the summary whose GroupName
                // equals the push's GroupName.
                if (instance.HedgeType.ToInt(-1) == 0)//hedge
                {
                    //查看当前数据是否已经存在 目前参与对冲的指数HedgedCash的数据 只有一行记录
                    OptionHedgeCashInstance hedgedCashDelta =
                        CashDeltaDetail.FirstOrDefault(x => x.Symbol == instance.Symbol && x.CashDeltaType == OptionHedgeCashDeltaType.HedgedCashDelta
                        && x.Type == InstanceLevel.Level1);
                    // The row is matched by Symbol only, taking the first hedged Level1 row with
                    // it. An unknown symbol adds no row, but the totals are still recomputed.
                    if (hedgedCashDelta != null)
                    {
                        hedgedCashDelta.Copy(instance, false);
                    }

                    //计算所有参与对冲CashDelta的数据
                    double paretnDeltaCash = 0;
                    double paretnGammaCash = 0;
                    double paretnVegaCash = 0;
                    double paretnThetaCash = 0;
                    double paretnRhoCash = 0;

                    // The first hedged header by name receives the total.
                    OptionHedgeCashInstance hedgedCashInst = CashDeltaDetail.FirstOrDefault(x => x.GroupName == GROUP_HedgedCashDelta && x.IsOnlyShowGroup);
                    // Sums every hedged Level1 row in the whole flat list, across all groups. For
                    // example, rows of 10 and 15 give a header of 25.
                    List<OptionHedgeCashInstance> hedgedCashInstList =
                        CashDeltaDetail.Where(x => x.CashDeltaType == OptionHedgeCashDeltaType.HedgedCashDelta && x.Type == InstanceLevel.Level1).ToList();

                    //重置hedgedCashInstList
                    if (hedgedCashInst != null && hedgedCashInstList != null)
                    {
                        // Zeroes the header's existing values, then replaces them with the fresh
                        // total below.
                        SetCashDeltaDefValue(hedgedCashInst);

                        foreach (OptionHedgeCashInstance hedgedCash in hedgedCashInstList)
                        {
                            paretnDeltaCash += hedgedCash.CashDelta.Value;
                            paretnGammaCash += hedgedCash.CashGamma.Value;
                            paretnVegaCash += hedgedCash.CashVega.Value;
                            paretnThetaCash += hedgedCash.CashTheta.Value;
                            paretnRhoCash += hedgedCash.CashRho.Value;
                        }

                        // Writes the hedged total; the summary formula below reads it straight
                        // back.
                        SetCashDeltaUiValue(hedgedCashInst, paretnDeltaCash, paretnGammaCash, paretnVegaCash, paretnThetaCash, paretnRhoCash);
                    }

                    #region 更新父节点：Summary

                    // All three summary inputs are looked up again, so the summary reflects the
                    // hedged header just written.
                    OptionHedgeCashInstance summaryCashInst = CashDeltaDetail.FirstOrDefault(x => x.GroupName == GROUP_Summary);
                    OptionHedgeCashInstance posCashInst = CashDeltaDetail.FirstOrDefault(x => x.CashDeltaType == OptionHedgeCashDeltaType.PositionCashDelta && x.IsOnlyShowGroup);
                    OptionHedgeCashInstance speciHedgedCashInst = CashDeltaDetail.FirstOrDefault(x => x.GroupName == GROUP_SpecifiedCashDelta && x.IsOnlyShowGroup);

                    // Without a GROUP_Summary row the summary is left untouched.
                    if (summaryCashInst != null)
                    {
                        SetCashDeltaDefValue(summaryCashInst);

                        // Same formula as in UpdatePositionCashDelta: position + hedged −
                        // specified per Greek, with flagged or missing hedged and specified values
                        // taken as 0. Example: 60 + 25 − 10 = 75.
                        paretnDeltaCash = posCashInst.CashDelta.Value +
                            (hedgedCashInst != null && !Helpers.IsNaNOrInfinityDouble(hedgedCashInst.CashDelta.Value) ? hedgedCashInst.CashDelta.Value : 0) -
                            (speciHedgedCashInst != null && !Helpers.IsNaNOrInfinityDouble(speciHedgedCashInst.CashDelta.Value) ? speciHedgedCashInst.CashDelta.Value : 0);

                        paretnGammaCash = posCashInst.CashGamma.Value +
                            (hedgedCashInst != null && !Helpers.IsNaNOrInfinityDouble(hedgedCashInst.CashGamma.Value) ? hedgedCashInst.CashGamma.Value : 0) -
                            (speciHedgedCashInst != null && !Helpers.IsNaNOrInfinityDouble(speciHedgedCashInst.CashGamma.Value) ? speciHedgedCashInst.CashGamma.Value : 0);

                        paretnVegaCash = posCashInst.CashVega.Value +
                            (hedgedCashInst != null && !Helpers.IsNaNOrInfinityDouble(hedgedCashInst.CashVega.Value) ? hedgedCashInst.CashVega.Value : 0) -
                            (speciHedgedCashInst != null && !Helpers.IsNaNOrInfinityDouble(speciHedgedCashInst.CashVega.Value) ? speciHedgedCashInst.CashVega.Value : 0);

                        paretnThetaCash = posCashInst.CashTheta.Value +
                            (hedgedCashInst != null && !Helpers.IsNaNOrInfinityDouble(hedgedCashInst.CashTheta.Value) ? hedgedCashInst.CashTheta.Value : 0) -
                            (speciHedgedCashInst != null && !Helpers.IsNaNOrInfinityDouble(speciHedgedCashInst.CashTheta.Value) ? speciHedgedCashInst.CashTheta.Value : 0);

                        paretnRhoCash = posCashInst.CashRho.Value +
                            (hedgedCashInst != null && !Helpers.IsNaNOrInfinityDouble(hedgedCashInst.CashRho.Value) ? hedgedCashInst.CashRho.Value : 0) -
                            (speciHedgedCashInst != null && !Helpers.IsNaNOrInfinityDouble(speciHedgedCashInst.CashRho.Value) ? speciHedgedCashInst.CashRho.Value : 0);

                        // Publishes the new summary values as fresh UIPrice objects.
                        SetCashDeltaUiValue(summaryCashInst, paretnDeltaCash, paretnGammaCash, paretnVegaCash, paretnThetaCash, paretnRhoCash);
                    }

                    #endregion
                }
                else//esh1809
                {
                    // Finds this account's summary by the push's GroupName and the Summary type.
                    // If there is none, the push is ignored entirely.
                    OptionHedgeCashInstance summaryInstance = CashDeltaDetail.FirstOrDefault(x => x.GroupName == instance.GroupName && x.CashDeltaType == OptionHedgeCashDeltaType.Summary);
                    if (summaryInstance != null)
                    {
                        // The sum accumulators start at 0 and stay 0 when the hedged header has no
                        // rows.
                        double sumDeltaCash = 0, sumGammaCash = 0, sumVegaCash = 0, sumThetaCash = 0, sumRhoCash = 0;
                        double paretnDeltaCash = 0;
                        double paretnGammaCash = 0;
                        double paretnVegaCash = 0;
                        double paretnThetaCash = 0;
                        double paretnRhoCash = 0;

                        // Both child headers come from this summary's Children, not the flat list.
                        // Each account's own headers are used even though all of them share the
                        // same names.
                        OptionHedgeCashInstance speciHedgedCashInst = summaryInstance.Children.FirstOrDefault(x => x.CashDeltaType == OptionHedgeCashDeltaType.SpecifiedCashDelta && x.Type == InstanceLevel.Level0);
                        OptionHedgeCashInstance hedgedCashInst = summaryInstance.Children.FirstOrDefault(x => x.CashDeltaType == OptionHedgeCashDeltaType.HedgedCashDelta && x.Type == InstanceLevel.Level0);
                        // If the account has no hedged header, the list is null. The row update
                        // and the hedged total are then skipped, and the hedged sums stay 0.
                        List<OptionHedgeCashInstance> specInstanceList = hedgedCashInst?.Children.Where(x => x.Type == InstanceLevel.Level1).ToList();
                        if (specInstanceList != null)
                        {
                            // The first Level1 row of this account with the push's Symbol takes
                            // the new values. Rows of other accounts are never touched.
                            OptionHedgeCashInstance chickInstance = specInstanceList.FirstOrDefault(x => x.Symbol == instance.Symbol && x.Type == InstanceLevel.Level1);
                            if (chickInstance != null)
                            {
                                chickInstance.Copy(instance, false);
                            }
                        }

                        // The hedged header is rewritten only when the account has at least one
                        // hedged row. With none, the header keeps its old values while the summary
                        // below uses 0.
                        if (specInstanceList != null && specInstanceList.Count > 0)
                        {
                            foreach (OptionHedgeCashInstance spec in specInstanceList)
                            {
                                sumDeltaCash += spec.CashDelta.Value;
                                sumGammaCash += spec.CashGamma.Value;
                                sumVegaCash += spec.CashVega.Value;
                                sumThetaCash += spec.CashTheta.Value;
                                sumRhoCash += spec.CashRho.Value;
                            }

                            // Example: this account's hedged rows of 10 and 15 give its hedged
                            // header a value of 25.
                            SetCashDeltaUiValue(hedgedCashInst, sumDeltaCash, sumGammaCash, sumVegaCash, sumThetaCash, sumRhoCash);
                        }

                        // Zeroes the account summary before its new values are written.
                        SetCashDeltaDefValue(summaryInstance);
                        // Here the summary is hedged rows' sum + specified header value, with no
                        // position term. A missing or flagged specified value counts as 0.
                        // Example: 25 + 10 = 35.
                        paretnDeltaCash = sumDeltaCash + (speciHedgedCashInst != null && !Helpers.IsNaNOrInfinityDouble(speciHedgedCashInst.CashDelta.Value) ? speciHedgedCashInst.CashDelta.Value : 0);
                        paretnGammaCash = sumGammaCash + (speciHedgedCashInst != null && !Helpers.IsNaNOrInfinityDouble(speciHedgedCashInst.CashGamma.Value) ? speciHedgedCashInst.CashGamma.Value : 0);
                        paretnVegaCash = sumVegaCash + (speciHedgedCashInst != null && !Helpers.IsNaNOrInfinityDouble(speciHedgedCashInst.CashVega.Value) ? speciHedgedCashInst.CashVega.Value : 0);
                        paretnThetaCash = sumThetaCash + (speciHedgedCashInst != null && !Helpers.IsNaNOrInfinityDouble(speciHedgedCashInst.CashTheta.Value) ? speciHedgedCashInst.CashTheta.Value : 0);
                        paretnRhoCash = sumRhoCash + (speciHedgedCashInst != null && !Helpers.IsNaNOrInfinityDouble(speciHedgedCashInst.CashRho.Value) ? speciHedgedCashInst.CashRho.Value : 0);
                        // Publishes this account's summary values.
                        SetCashDeltaUiValue(summaryInstance, paretnDeltaCash, paretnGammaCash, paretnVegaCash, paretnThetaCash, paretnRhoCash);
                    }
                }
            }


        }

        /// <summary>
        /// 更新策略中指定不参与对冲CashDelta的数据
        /// </summary>
        /// <param name="instance"></param>
        public void UpdateSpeciCashDelta(OptionHedgeCashInstance instance)
        {

            // A null push is rejected before locking.
            if (instance == null)
            {
                return;
            }

            lock (_SyncObject)
            {
                if (!_hasInited)
                {
                    // Pushes that arrive before initialisation are dropped.
                    return;
                }

                // A blank Symbol is ignored, since the row key is built from it.
                if (instance.Symbol.IsNullOrEmptyOrWhiteSpace())
                {
                    return;
                }
                // Same split as UpdateHedgedCashDelta: HedgeType 0 uses flat-list headers, and any
                // other value goes through the account summary named by the push's GroupName.
                if (instance.HedgeType.ToInt(-1) == 0)//esh1809
                {

                    // The key joins group, symbol and direction with underscores, the same shape
                    // UpdatePositionCashDelta builds.
                    string key = $"{instance.GroupName}_{instance.Symbol}_{instance.Direction}";

                    //查看当前数据是否已经存在 目前参与对冲的指数Portfolio的数据 只有一行记录
                    OptionHedgeCashInstance speciHedgedCashDelta =
                        CashDeltaDetail.FirstOrDefault(x => x.Key == key && x.CashDeltaType == OptionHedgeCashDeltaType.SpecifiedCashDelta && x.Type == InstanceLevel.Level1);
                    // The first specified Level1 row with this Key takes the new values through
                    // Copy. An unmatched key adds no row, but the totals are still recomputed.
                    if (speciHedgedCashDelta != null)
                    {
                        speciHedgedCashDelta.Copy(instance, false);
                    }

                    //计算所有指定仓位CashDelta的数据
                    double paretnDeltaCash = 0;
                    double paretnGammaCash = 0;
                    double paretnVegaCash = 0;
                    double paretnThetaCash = 0;
                    double paretnRhoCash = 0;

                    // The first specified header by name receives the total.
                    OptionHedgeCashInstance speciHedgedCashInst = CashDeltaDetail.FirstOrDefault(x => x.GroupName == GROUP_SpecifiedCashDelta && x.IsOnlyShowGroup);
                    // Unlike the hedged totalling, only specified rows whose GroupName equals the
                    // push's count toward the header.
                    List<OptionHedgeCashInstance> speciHedgedCashInstList =
                        CashDeltaDetail.Where(x => x.CashDeltaType == OptionHedgeCashDeltaType.SpecifiedCashDelta && x.Type == InstanceLevel.Level1 && x.GroupName == instance.GroupName).ToList();

                    //重置speciHedgedCashInstList
                    if (speciHedgedCashInst != null && speciHedgedCashInstList != null)
                    {
                        // Zeroes the header, then replaces it with the fresh total.
                        SetCashDeltaDefValue(speciHedgedCashInst);

                        foreach (OptionHedgeCashInstance speciHedgedCash in speciHedgedCashInstList)
                        {
                            paretnDeltaCash += speciHedgedCash.CashDelta.Value;
                            paretnGammaCash += speciHedgedCash.CashGamma.Value;
                            paretnVegaCash += speciHedgedCash.CashVega.Value;
                            paretnThetaCash += speciHedgedCash.CashTheta.Value;
                            paretnRhoCash += speciHedgedCash.CashRho.Value;
                        }

                        // Example: matching specified rows of 4 and 6 give the header a value of
                        // 10.
                        SetCashDeltaUiValue(speciHedgedCashInst, paretnDeltaCash, paretnGammaCash, paretnVegaCash, paretnThetaCash, paretnRhoCash);
                    }

                    #region 更新父节点：Summary

                    // The summary inputs are looked up after the specified header has been
                    // rewritten, so the formula sees the new total.
                    OptionHedgeCashInstance summaryCashInst = CashDeltaDetail.FirstOrDefault(x => x.GroupName == GROUP_Summary);
                    OptionHedgeCashInstance posCashInst = CashDeltaDetail.FirstOrDefault(x => x.CashDeltaType == OptionHedgeCashDeltaType.PositionCashDelta && x.IsOnlyShowGroup);
                    OptionHedgeCashInstance hedgedCashInst = CashDeltaDetail.FirstOrDefault(x => x.GroupName == GROUP_HedgedCashDelta && x.IsOnlyShowGroup);

                    // Without a GROUP_Summary row the summary is left as it was.
                    if (summaryCashInst != null)
                    {
                        SetCashDeltaDefValue(summaryCashInst);

                        // Position + hedged − specified per Greek, the same as the other HedgeType
                        // 0 paths. Example: 60 + 25 − 10 = 75.
                        paretnDeltaCash = posCashInst.CashDelta.Value +
                            (hedgedCashInst != null && !Helpers.IsNaNOrInfinityDouble(hedgedCashInst.CashDelta.Value) ? hedgedCashInst.CashDelta.Value : 0) -
                            (speciHedgedCashInst != null && !Helpers.IsNaNOrInfinityDouble(speciHedgedCashInst.CashDelta.Value) ? speciHedgedCashInst.CashDelta.Value : 0);

                        paretnGammaCash = posCashInst.CashGamma.Value +
                            (hedgedCashInst != null && !Helpers.IsNaNOrInfinityDouble(hedgedCashInst.CashGamma.Value) ? hedgedCashInst.CashGamma.Value : 0) -
                            (speciHedgedCashInst != null && !Helpers.IsNaNOrInfinityDouble(speciHedgedCashInst.CashGamma.Value) ? speciHedgedCashInst.CashGamma.Value : 0);

                        paretnVegaCash = posCashInst.CashVega.Value +
                            (hedgedCashInst != null && !Helpers.IsNaNOrInfinityDouble(hedgedCashInst.CashVega.Value) ? hedgedCashInst.CashVega.Value : 0) -
                            (speciHedgedCashInst != null && !Helpers.IsNaNOrInfinityDouble(speciHedgedCashInst.CashVega.Value) ? speciHedgedCashInst.CashVega.Value : 0);

                        paretnThetaCash = posCashInst.CashTheta.Value +
                            (hedgedCashInst != null && !Helpers.IsNaNOrInfinityDouble(hedgedCashInst.CashTheta.Value) ? hedgedCashInst.CashTheta.Value : 0) -
                            (speciHedgedCashInst != null && !Helpers.IsNaNOrInfinityDouble(speciHedgedCashInst.CashTheta.Value) ? speciHedgedCashInst.CashTheta.Value : 0);

                        paretnRhoCash = posCashInst.CashRho.Value +
                            (hedgedCashInst != null && !Helpers.IsNaNOrInfinityDouble(hedgedCashInst.CashRho.Value) ? hedgedCashInst.CashRho.Value : 0) -
                            (speciHedgedCashInst != null && !Helpers.IsNaNOrInfinityDouble(speciHedgedCashInst.CashRho.Value) ? speciHedgedCashInst.CashRho.Value : 0);

                        // Publishes the recomputed summary.
                        SetCashDeltaUiValue(summaryCashInst, paretnDeltaCash, paretnGammaCash, paretnVegaCash, paretnThetaCash, paretnRhoCash);
                    }

                    #endregion
                }
                else//esh1809
                {
                    // Finds the account summary by the push's GroupName and the Summary type. If
                    // there is none, the push is ignored.
                    OptionHedgeCashInstance summaryInstance = CashDeltaDetail.FirstOrDefault(x => x.GroupName == instance.GroupName && x.CashDeltaType == OptionHedgeCashDeltaType.Summary);
                    if (summaryInstance != null)
                    {
                        // This key has no group part: for symbol S and direction D it is "_S_D".
                        // It is matched against the Key of this account's specified rows.
                        string key = "_" + instance.Symbol + "_" + instance.Direction;
                        double sumDeltaCash = 0, sumGammaCash = 0, sumVegaCash = 0, sumThetaCash = 0, sumRhoCash = 0;
                        double paretnDeltaCash = 0;
                        double paretnGammaCash = 0;
                        double paretnVegaCash = 0;
                        double paretnThetaCash = 0;
                        double paretnRhoCash = 0;

                        // Both headers are taken from this account summary's Children, so the
                        // right account's headers are used.
                        OptionHedgeCashInstance speciHedgedCashInst = summaryInstance.Children.FirstOrDefault(x => x.CashDeltaType == OptionHedgeCashDeltaType.SpecifiedCashDelta && x.Type == InstanceLevel.Level0);
                        OptionHedgeCashInstance hedgedCashInst = summaryInstance.Children.FirstOrDefault(x => x.CashDeltaType == OptionHedgeCashDeltaType.HedgedCashDelta && x.Type == InstanceLevel.Level0);
                        // If there is no specified header the list is null. The row update and the
                        // header total are then skipped, and the sums stay 0.
                        List<OptionHedgeCashInstance> specInstanceList = speciHedgedCashInst?.Children.Where(x => x.Type == InstanceLevel.Level1).ToList();
                        if (specInstanceList != null)
                        {
                            // Only rows under this account's specified header are searched, and
                            // the first one with a matching Key takes the new values.
                            OptionHedgeCashInstance chickInstance = specInstanceList.FirstOrDefault(x => x.Key == key && x.Type == InstanceLevel.Level1);
                            if (chickInstance != null)
                            {
                                chickInstance.Copy(instance, false);
                            }
                        }

                        // The specified header is rewritten only when the account has at least one
                        // specified row.
                        if (specInstanceList != null && specInstanceList.Count > 0)
                        {
                            foreach (OptionHedgeCashInstance spec in specInstanceList)
                            {
                                sumDeltaCash += spec.CashDelta.Value;
                                sumGammaCash += spec.CashGamma.Value;
                                sumVegaCash += spec.CashVega.Value;
                                sumThetaCash += spec.CashTheta.Value;
                                sumRhoCash += spec.CashRho.Value;
                            }

                            // Example: this account's specified rows of 4 and 6 give its header a
                            // value of 10.
                            SetCashDeltaUiValue(speciHedgedCashInst, sumDeltaCash, sumGammaCash, sumVegaCash, sumThetaCash, sumRhoCash);
                        }

                        // Zeroes the account summary before its new values are written.
                        SetCashDeltaDefValue(summaryInstance);
                        // Here the summary is hedged header value + specified rows' sum, with no
                        // position term. A missing or flagged hedged value counts as 0. Example:
                        // 25 + 10 = 35.
                        paretnDeltaCash = (hedgedCashInst != null && !Helpers.IsNaNOrInfinityDouble(hedgedCashInst.CashDelta.Value) ? hedgedCashInst.CashDelta.Value : 0) + sumDeltaCash;
                        paretnGammaCash = (hedgedCashInst != null && !Helpers.IsNaNOrInfinityDouble(hedgedCashInst.CashGamma.Value) ? hedgedCashInst.CashGamma.Value : 0) + sumGammaCash;
                        paretnVegaCash = (hedgedCashInst != null && !Helpers.IsNaNOrInfinityDouble(hedgedCashInst.CashVega.Value) ? hedgedCashInst.CashVega.Value : 0) + sumVegaCash;
                        paretnThetaCash = (hedgedCashInst != null && !Helpers.IsNaNOrInfinityDouble(hedgedCashInst.CashTheta.Value) ? hedgedCashInst.CashTheta.Value : 0) + sumThetaCash;
                        paretnRhoCash = (hedgedCashInst != null && !Helpers.IsNaNOrInfinityDouble(hedgedCashInst.CashRho.Value) ? hedgedCashInst.CashRho.Value : 0) + sumRhoCash;
                        // Publishes this account's summary values.
                        SetCashDeltaUiValue(summaryInstance, paretnDeltaCash, paretnGammaCash, paretnVegaCash, paretnThetaCash, paretnRhoCash);
                    }
                }

            }


        }

        /// <summary>
        /// 设置为CashDelta的默认0值
        /// </summary>
        /// <param name="inst"></param>
        private void SetCashDeltaDefValue(OptionHedgeCashInstance inst)
        {
            // All three value helpers do nothing for a null row. Callers can therefore pass
            // unresolved lookups without checking them first.
            if (inst == null)
            {
                return;
            }

            // Mutates the Value of each existing UIPrice object instead of replacing it. This
            // differs from the other two helpers, which assign new objects.
            inst.CashDelta.Value = DefVal;
            inst.CashGamma.Value = DefVal;
            inst.CashVega.Value = DefVal;
            inst.CashTheta.Value = DefVal;
            inst.CashRho.Value = DefVal;
        }

        /// <summary>
        /// 设置为CashDelta的初始值
        /// </summary>
        /// <param name="inst"></param>
        private void SetCashDeltaInitValue(OptionHedgeCashInstance inst)
        {
            // Used by ClearPositionCashDelta to mark headers as having no value yet.
            if (inst == null)
            {
                return;
            }

            // Each Greek gets a new UIPrice built from NaN, replacing the previous object.
            inst.CashDelta = new UIPrice(double.NaN);
            inst.CashGamma = new UIPrice(double.NaN);
            inst.CashVega = new UIPrice(double.NaN);
            inst.CashTheta = new UIPrice(double.NaN);
            inst.CashRho = new UIPrice(double.NaN);
        }

        /// <summary>
        /// 设置为CashDelta的UI显示值
        /// </summary>
        /// <param name="inst"></param>
        /// <param name="delta"></param>
        /// <param name="gamma"></param>
        /// <param name="vega"></param>
        /// <param name="theta"></param>
        /// <param name="rho"></param>
        private void SetCashDeltaUiValue(OptionHedgeCashInstance inst, double delta, double gamma, double vega, double theta, double rho)
        {
            // Called after each re-total to publish the five computed values on a header or
            // summary row.
            if (inst == null)
            {
                return;
            }

            // Each Greek gets a new UIPrice built with DefVal and DefPrecision. "f4" is the .NET
            // fixed-point format string for four decimal places.
            inst.CashDelta = new UIPrice(delta, DefVal, DefPrecision);
            inst.CashGamma = new UIPrice(gamma, DefVal, DefPrecision);
            inst.CashVega = new UIPrice(vega, DefVal, DefPrecision);
            inst.CashTheta = new UIPrice(theta, DefVal, DefPrecision);
            inst.CashRho = new UIPrice(rho, DefVal, DefPrecision);
        }

        #endregion
    }
}
