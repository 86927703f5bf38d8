/*
 * Keeps the list of option hedge groups for one account type and account, and drives the dialogs
 * that view, edit and delete those groups. Every read or change of the group collection takes
 * _SyncObj. Groups are matched by GroupName: AddGroup skips a name that is already present, and
 * UpdateGroup replaces the group by name. Editing first pulls a group's contracts out of two
 * shared registries in OptionHedgeUtils, each under its own lock. It then opens a modal dialog on
 * a fresh view model and puts contracts back when that dialog raises Confirmed, Canceled or
 * RequestClose. Deleting asks the user first, then drops the group and removes its contracts from
 * both registries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.Collections.ObjectModel;
using WCATSWPF.Common;
using System.Windows;

namespace WCATSWPF.ViewModel.Strategy.OptionHedge
{
    /// <summary>
    /// Owns the group collection that the list binds to and the per-group commands the list raises.
    /// The account strings given to the constructor are passed to every dialog view model it
    /// builds.
    /// </summary>
    public class OptionHedgeGroupCollectionViewModel : CloseableViewModel
    {
        /// <summary>
        /// Backing field. The setter below is the only place that replaces it.
        /// </summary>
        private ObservableCollection<OptionHedgeAddSingleGroupViewModel> _GroupCollectionView;
        /// <summary>
        /// True when the collection holds no group. The count is read under _SyncObj, the same lock
        /// the methods that change the collection take.
        /// </summary>
        public bool IsGroupListEmpty 
        {
            get
            {
                lock (_SyncObj)
                {
                    return GroupCollectionView.Count == 0;
                }
            }
        }
        /// <summary>
        /// The setter raises a change notification only when a different collection instance is
        /// assigned. Adding, removing or replacing items is reported by ObservableCollection
        /// itself, not by this property.
        /// </summary>
        public ObservableCollection<OptionHedgeAddSingleGroupViewModel> GroupCollectionView 
        {
            get
            {
                return _GroupCollectionView;
            }

            set
            {
                if (_GroupCollectionView != value)
                {
                    _GroupCollectionView = value;
                    OnPropertyChanged("GroupCollectionView");
                }
            }
        }

        /// <summary>
        /// Guards every read and change of GroupCollectionView in this class. A C# lock is
        /// re-entrant on the same thread, so Confirmed can hold it while calling UpdateGroup, which
        /// takes it again without blocking.
        /// </summary>
        private object _SyncObj = new object();
        /// <summary>
        /// Account type and account handed to each OptionHedgeAddSingleGroupViewModel that
        /// GroupClickCommand builds. The constructor sets them; they are public fields with no
        /// change notification.
        /// </summary>
        public string OptionAcctType = string.Empty;
        public string OptionAccount = string.Empty;

        /// <summary>
        /// Starts with an empty collection. The setter's notification fires here because the
        /// backing field is still null.
        /// </summary>
        public OptionHedgeGroupCollectionViewModel(string acctType, string account)
        {
            this.GroupCollectionView = new ObservableCollection<OptionHedgeAddSingleGroupViewModel>();
            this.OptionAcctType = acctType;
            this.OptionAccount = account;
        }

        /// <summary>
        /// 获取策略组列表
        /// </summary>
        public OptionHedgeAddSingleGroupViewModel[] GetGroupList()
        {
            // Copies the current items into a new array while holding the lock, so callers can
            // iterate the result while the collection keeps changing. The array holds the same
            // group objects, and it is empty when there are no groups.
            lock (_SyncObj) { 
            OptionHedgeAddSingleGroupViewModel[] lst = new OptionHedgeAddSingleGroupViewModel[GroupCollectionView.Count];
            GroupCollectionView.CopyTo(lst, 0);
            return lst;
            }
        }

        /// <summary>
        /// 策略组是否存在
        /// </summary>
        /// <param name="groupName"></param>
        public bool ExistGroup(string groupName)
        {
            // Only the argument is trimmed: " A " finds a stored "A", but "A" does not find a
            // stored "A ". String == is ordinal and case-sensitive, so "a" does not match "A". An
            // empty collection returns false without touching groupName.
            lock (_SyncObj)
            { 
            if (GroupCollectionView.Count > 0)
            {
                return GroupCollectionView.FirstOrDefault(x => x.GroupName == groupName.Trim()) != null;
            }
            }
            return false;
        }

        /// <summary>
        /// 增加一个分组
        /// </summary>
        /// <param name="vm"></param>
        public void AddGroup(OptionHedgeAddSingleGroupViewModel vm)
        {
            // A null group is ignored.
            if (vm == null)
            {
                return;
            }
            lock (_SyncObj)
            {
                // A group whose GroupName is already stored is skipped silently; the name is
                // compared exactly, without trimming. The void result does not tell the caller
                // whether anything was added.
                if (GroupCollectionView.FirstOrDefault(x => x.GroupName == vm.GroupName) == null)
                {
                    GroupCollectionView.Add(vm);
                }
            }
        }

        /// <summary>
        /// 更新一个风控组
        /// </summary>
        /// <param name="vm"></param>
        public void UpdateGroup(OptionHedgeAddSingleGroupViewModel vm)
        {
            if (vm == null)
            {
                return;
            }
            lock (_SyncObj)
            { 
            // Writes vm into the slot of the stored group with the same GroupName, so the group
            // keeps its position and ObservableCollection reports a replace. If no stored group
            // has that name, nothing changes, so this method never adds a group.
            if (GroupCollectionView.FirstOrDefault(x => x.GroupName == vm.GroupName) != null)
            {
                    int existIndex = -1;
                    // Looked up again to get the object for IndexOf. If either step finds nothing,
                    // existIndex stays -1 and nothing is written.
                    OptionHedgeAddSingleGroupViewModel existVm = GroupCollectionView.FirstOrDefault(x => x.GroupName == vm.GroupName);
                    if(existVm != null)
                    {
                        existIndex = GroupCollectionView.IndexOf(existVm);
                        if (existIndex >= 0)
                        {
                            GroupCollectionView[existIndex] = vm;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Empties the collection under the lock. The contract registries in OptionHedgeUtils are
        /// left as they are.
        /// </summary>
        public void RemoveAllGroup()
        {
            lock (_SyncObj)
            {
                GroupCollectionView.Clear();
            }
        }

        /// <summary>
        /// Created on first access and reused afterwards.
        /// </summary>
        ICommand _GroupClickCommand;
        public ICommand GroupClickCommand
        {
            get
            {
                if (_GroupClickCommand == null)
                {

                    // Expects an object[] of exactly three items: the clicked group, the viewing
                    // flag and the update flag. Any other parameter returns without action. Both
                    // flags are converted through their string form with ToBoolean(false).
                    _GroupClickCommand = new RelayCommand(param =>
                    {
                        if (param != null && param is object[])
                        {
                            object[] paramArray = param as object[];
                            if (paramArray.Length != 3)
                            {
                                return;
                            }

                            OptionHedgeAddSingleGroupViewModel existVm = paramArray[0] as OptionHedgeAddSingleGroupViewModel;
                            bool isJustViewing = paramArray[1].ToString().ToBoolean(false);
                            bool isForUpdate = paramArray[2].ToString().ToBoolean(false);
                            // If the first item is not a group view model, nothing happens.
                            if (existVm != null)
                            {
                                //修改
                                if (!isJustViewing)
                                {
                                    // Edit path. Builds a new dialog view model with IsModify set
                                    // and copies the name and the four cash delta bounds from the
                                    // clicked group. The stored group itself is left untouched
                                    // until Confirmed swaps it out.
                                    OptionHedgeAddSingleGroupViewModel vm = new OptionHedgeAddSingleGroupViewModel(existVm.Underlying, OptionAcctType, OptionAccount, true, false);
                                    vm.IsModify = true;
                                    vm.IsJustViewing = false;
                                    // Passes the third parameter through unchanged.
                                    vm.IsForUpdateParam = isForUpdate;
                                    vm.GroupName = existVm.GroupName;

                                    vm.CashDeltaThresholdMax = existVm.CashDeltaThresholdMax;
                                    vm.CashDeltaThresholdMin = existVm.CashDeltaThresholdMin;
                                    vm.CashDeltaTargetValueMax = existVm.CashDeltaTargetValueMax;
                                    vm.CashDeltaTargetValueMin = existVm.CashDeltaTargetValueMin;

                                    // The dialog edits its own copy of the participating list, so
                                    // the group keeps its list until Confirmed replaces the group.
                                    vm.ParticiateHedgeContractVm.SelectedContractList = new ObservableCollection<OptionBaseInfo>(existVm.ParticiateHedgeContractVm.SelectedContractList);
                                    // IsSwitchUndering is cleared before the underlying's option
                                    // source is loaded. The used-for settings are then copied
                                    // field by field from the group.
                                    vm.UsedForContractVM.IsSwitchUndering = false;
                                    vm.UsedForContractVM.LoadOptionContractSource(existVm.Underlying);
                                    // Assigned directly from the group, rather than wrapped in a
                                    // new collection as the participating list is above.
                                    vm.UsedForContractVM.SelectedUsedForContractList = existVm.UsedForContractVM.SelectedUsedForContractList;
                                    vm.UsedForContractVM.ContractType = existVm.UsedForContractVM.ContractType;
                                    vm.UsedForContractVM.LegType = existVm.UsedForContractVM.LegType;
                                    vm.UsedForContractVM.OptionType = existVm.UsedForContractVM.OptionType;
                                    vm.UsedForContractVM.CurrentSelectedFutureContract = existVm.UsedForContractVM.CurrentSelectedFutureContract;
                                    vm.UsedForContractVM.CurrentSelectedOptionContract = existVm.UsedForContractVM.CurrentSelectedOptionContract;
                                    vm.UsedForContractVM.FutureContractSource = existVm.UsedForContractVM.FutureContractSource;
                                    vm.UsedForContractVM.OptionContractSource = existVm.UsedForContractVM.OptionContractSource;
                                    // These run only after every selection and source above has
                                    // been assigned, so they act on the copied values.
                                    vm.UsedForContractVM.MoveToCurrentOptionContract();
                                    vm.UsedForContractVM.MoveToCurrentFutureContract();

                                    // This is null when the group has no future account info or no
                                    // current account. In that case SetAccount and the hedge flag
                                    // copy are skipped, and the dialog keeps whatever it started
                                    // with.
                                    var cacheAccount = existVm.UsedForContractVM.FutureAccountComprehensiveInfo?.CurrentAccount;

                                    if (cacheAccount != null)
                                    {
                                        vm.UsedForContractVM.FutureAccountComprehensiveInfo.SetAccount(cacheAccount.Account, cacheAccount.AcctType);
                                        vm.UsedForContractVM.HedgeFlag = existVm.UsedForContractVM.HedgeFlag;
                                    }

                                    // Keeps a reference to the participating list and a separate
                                    // view model holding the used-for settings, both read before
                                    // the dialog can change anything. Canceled restores the dialog
                                    // from these; Canceled and RequestClose re-register contracts
                                    // from oldParticiateContract.
                                    OptionHedgeSelectListViewModel oldParticiateContract = existVm.ParticiateHedgeContractVm;
                                    // Filled from the group before the dialog opens, so its values
                                    // reflect the group as it stood when it was clicked.
                                    OptionContractUsedForHedgeViewModel oldUsedForContract = new OptionContractUsedForHedgeViewModel();
                                    oldUsedForContract.SelectedUsedForContractList = existVm.UsedForContractVM.SelectedUsedForContractList;
                                    oldUsedForContract.ContractType = existVm.UsedForContractVM.ContractType;
                                    oldUsedForContract.LegType = existVm.UsedForContractVM.LegType;
                                    oldUsedForContract.OptionType = existVm.UsedForContractVM.OptionType;
                                    oldUsedForContract.CurrentSelectedFutureContract = existVm.UsedForContractVM.CurrentSelectedFutureContract;
                                    oldUsedForContract.CurrentSelectedOptionContract = existVm.UsedForContractVM.CurrentSelectedOptionContract;
                                    oldUsedForContract.FutureContractSource = existVm.UsedForContractVM.FutureContractSource;
                                    oldUsedForContract.OptionContractSource = existVm.UsedForContractVM.OptionContractSource;
                                    oldUsedForContract.MoveToCurrentOptionContract();
                                    oldUsedForContract.MoveToCurrentFutureContract();

                                    //从全局可选中合约清除本组内已使用的合约
                                    lock (OptionHedgeUtils.g_SyncGroupContractObj)
                                    {
                                        // Loops over the dialog's copy, which at this point still
                                        // holds the same items as the group's list. RemoveAll
                                        // drops every registry entry with a matching ContractID,
                                        // duplicates included.
                                        foreach (OptionBaseInfo item in vm.ParticiateHedgeContractVm.SelectedContractList)
                                        {
                                            OptionHedgeUtils.g_ExistGroupContractInfo.RemoveAll(x => x.ContractID == item.ContractID);
                                        }
                                    }
                                    // Takes this group's hedging contracts out of their own
                                    // registry under that registry's lock. Only Canceled,
                                    // RequestClose and RemoveCommand touch this registry
                                    // afterwards; Confirmed leaves it as it is.
                                    lock (OptionHedgeUtils.g_SyncGroupUsedForContractObj)
                                    {
                                        // Matching is by ContractID only, so every entry sharing
                                        // an ID is removed, whichever group added it.
                                        foreach (ContractBaseInfo item in vm.UsedForContractVM.SelectedUsedForContractList)
                                        {
                                            OptionHedgeUtils.g_ExistGroupUsedForContractInfo.RemoveAll(x => x.ContractID == item.ContractID);
                                        }
                                    }


                                    // The window shows the dialog view model as its content,
                                    // centred on the main window. The width is 640 when
                                    // LocalizationHelper reports Chinese and 760 otherwise.
                                    Window window = new DefaultWindow
                                    {
                                        Title = "修改分组",
                                        ShowInTaskbar = false,
                                        ResizeMode = ResizeMode.NoResize,
                                        WindowStartupLocation = WindowStartupLocation.CenterOwner,
                                        Owner = System.Windows.Application.Current.MainWindow,
                                        Padding = new Thickness(0, 0, 0, 0),
                                        Width = System.LocalizationHelper.Singleton.IsZh ? 640 : 760,
                                        Height = 450,
                                        Content = vm
                                    };
                                    // Confirmed: the sender is the dialog view model. If its
                                    // GroupName still names a stored group, UpdateGroup puts the
                                    // dialog view model in that group's place, so it becomes the
                                    // group from then on. If the name matches no stored group, the
                                    // collection stays as it was, but the contracts below are
                                    // still registered.
                                    vm.Confirmed += (o, e) =>
                                    {
                                        OptionHedgeAddSingleGroupViewModel newVm = o as OptionHedgeAddSingleGroupViewModel;
                                        if (newVm != null)
                                        {
                                            if (ExistGroup(newVm.GroupName))
                                            {
                                                lock (_SyncObj)
                                                {
                                                    UpdateGroup(newVm);
                                                }
                                            }
                                        }
                                        // Registers the participating contracts of the edited
                                        // list, which the group now holds; an empty list adds
                                        // nothing.
                                        lock (OptionHedgeUtils.g_SyncGroupContractObj)
                                        {
                                            if (vm.ParticiateHedgeContractVm.SelectedContractList != null && vm.ParticiateHedgeContractVm.SelectedContractList.Count > 0)
                                            {
                                                OptionHedgeUtils.g_ExistGroupContractInfo.AddRange(vm.ParticiateHedgeContractVm.SelectedContractList);
                                            }
                                        }
                                        // Closing the window ends the ShowDialog call below.
                                        window.Close();
                                    };
                                    // Canceled: puts the group's original participating view model
                                    // back on the dialog view model and restores the used-for
                                    // selections and sources from the snapshot. It then reloads
                                    // the contract list that matches the snapshot's ContractType:
                                    // the future list for "StockIndexFuture", and the option list
                                    // for any other value, null included.
                                    vm.Canceled += (o, e) =>
                                    {
                                        OptionHedgeAddSingleGroupViewModel newVm = o as OptionHedgeAddSingleGroupViewModel;
                                        if (newVm != null)
                                        {
                                            newVm.ParticiateHedgeContractVm = oldParticiateContract;

                                            newVm.UsedForContractVM.SelectedUsedForContractList = oldUsedForContract.SelectedUsedForContractList;
                                            oldUsedForContract.ContractType = existVm.UsedForContractVM.ContractType;
                                            newVm.UsedForContractVM.LegType = oldUsedForContract.LegType;
                                            newVm.UsedForContractVM.OptionType = oldUsedForContract.OptionType;
                                            newVm.UsedForContractVM.CurrentSelectedFutureContract = oldUsedForContract.CurrentSelectedFutureContract;
                                            newVm.UsedForContractVM.CurrentSelectedOptionContract = oldUsedForContract.CurrentSelectedOptionContract;
                                            newVm.UsedForContractVM.FutureContractSource = oldUsedForContract.FutureContractSource;
                                            newVm.UsedForContractVM.OptionContractSource = oldUsedForContract.OptionContractSource;
                                            if (oldUsedForContract.ContractType == "StockIndexFuture")
                                            {
                                                newVm.UsedForContractVM.SetFutureContractList();
                                            }
                                            else
                                            {
                                                newVm.UsedForContractVM.SetOptionContractList();
                                            }
                                            newVm.UsedForContractVM.MoveToCurrentOptionContract();
                                            newVm.UsedForContractVM.MoveToCurrentFutureContract();
                                        }

                                        // Re-registers the original participating contracts with
                                        // AddRange. AddRange appends them as they are, without
                                        // looking for IDs already in the registry.
                                        lock (OptionHedgeUtils.g_SyncGroupContractObj)
                                        {
                                            if (vm.ParticiateHedgeContractVm.SelectedContractList != null && oldParticiateContract.SelectedContractList.Count > 0)
                                            {
                                                OptionHedgeUtils.g_ExistGroupContractInfo.AddRange(oldParticiateContract.SelectedContractList);
                                            }
                                        }
                                        // Re-adds each restored used-for contract whose
                                        // IsFutureContract is false and whose ContractID is not
                                        // yet registered. Future contracts are not added here.
                                        lock (OptionHedgeUtils.g_SyncGroupUsedForContractObj)
                                        {
                                            foreach (ContractBaseInfo item in newVm.UsedForContractVM.SelectedUsedForContractList)
                                            {
                                                if (!item.IsFutureContract && !OptionHedgeUtils.g_ExistGroupUsedForContractInfo.Exists(x => x.ContractID == item.ContractID))
                                                {
                                                    OptionHedgeUtils.g_ExistGroupUsedForContractInfo.Add(item);
                                                }
                                            }
                                        }
                                        window.Close();
                                    };

                                    // RequestClose: leaves the dialog and the group as they are
                                    // and only re-registers contracts from the click-time
                                    // snapshot. It uses the same rules as Canceled: every
                                    // participating contract is appended, and a used-for contract
                                    // is added only when it is not a future and its ContractID is
                                    // not yet present.
                                    vm.RequestClose += (o, e) =>
                                    {
                                        lock (OptionHedgeUtils.g_SyncGroupContractObj)
                                        {
                                            if (oldParticiateContract.SelectedContractList != null && oldParticiateContract.SelectedContractList.Count > 0)
                                            {
                                                OptionHedgeUtils.g_ExistGroupContractInfo.AddRange(oldParticiateContract.SelectedContractList);
                                            }
                                        }
                                        lock (OptionHedgeUtils.g_SyncGroupUsedForContractObj)
                                        {
                                            foreach (ContractBaseInfo item in oldUsedForContract.SelectedUsedForContractList)
                                            {
                                                if (!item.IsFutureContract && !OptionHedgeUtils.g_ExistGroupUsedForContractInfo.Exists(x => x.ContractID == item.ContractID))
                                                {
                                                    OptionHedgeUtils.g_ExistGroupUsedForContractInfo.Add(item);
                                                }
                                            }
                                        }
                                        window.Close();
                                    };
                                    // Modal: this blocks until one of the handlers above closes
                                    // the window. The registry edits made before this call are
                                    // undone by Confirmed, Canceled or RequestClose.
                                    window.ShowDialog();

                                }
                                //查看
                                else
                                {
                                    // View path. Fills a dialog view model with IsJustViewing set,
                                    // in the same order as the edit path. It receives the group's
                                    // own participating view model rather than a copy, and neither
                                    // registry is changed.
                                    OptionHedgeAddSingleGroupViewModel vm = new OptionHedgeAddSingleGroupViewModel(existVm.Underlying, OptionAcctType, OptionAccount, true, false);
                                    vm.IsJustViewing = true;
                                    vm.IsModify = false;
                                    vm.IsForUpdateParam = isForUpdate;
                                    vm.GroupName = existVm.GroupName;
                                    vm.CashDeltaThresholdMax = existVm.CashDeltaThresholdMax;
                                    vm.CashDeltaThresholdMin = existVm.CashDeltaThresholdMin;
                                    vm.CashDeltaTargetValueMax = existVm.CashDeltaTargetValueMax;
                                    vm.CashDeltaTargetValueMin = existVm.CashDeltaTargetValueMin;

                                    vm.ParticiateHedgeContractVm = existVm.ParticiateHedgeContractVm;
                                    vm.UsedForContractVM.IsSwitchUndering = false;
                                    vm.UsedForContractVM.LoadOptionContractSource(existVm.Underlying);
                                    vm.UsedForContractVM.SelectedUsedForContractList = existVm.UsedForContractVM.SelectedUsedForContractList;
                                    vm.UsedForContractVM.ContractType = existVm.UsedForContractVM.ContractType;
                                    vm.UsedForContractVM.LegType = existVm.UsedForContractVM.LegType;
                                    vm.UsedForContractVM.OptionType = existVm.UsedForContractVM.OptionType;
                                    vm.UsedForContractVM.CurrentSelectedFutureContract = existVm.UsedForContractVM.CurrentSelectedFutureContract;
                                    vm.UsedForContractVM.CurrentSelectedOptionContract = existVm.UsedForContractVM.CurrentSelectedOptionContract;
                                    vm.UsedForContractVM.FutureContractSource = existVm.UsedForContractVM.FutureContractSource;
                                    vm.UsedForContractVM.OptionContractSource = existVm.UsedForContractVM.OptionContractSource;
                                    vm.UsedForContractVM.MoveToCurrentOptionContract();
                                    vm.UsedForContractVM.MoveToCurrentFutureContract();

                                    var cacheAccount = existVm.UsedForContractVM.FutureAccountComprehensiveInfo?.CurrentAccount;

                                    if (cacheAccount != null)
                                    {
                                        
                                        vm.UsedForContractVM.FutureAccountComprehensiveInfo.SetAccount(cacheAccount.Account, cacheAccount.AcctType);
                                        vm.UsedForContractVM.HedgeFlag = existVm.UsedForContractVM.HedgeFlag;
                                    }

                                    // Filled from the group before the dialog opens, then moved to
                                    // the current contracts as in the edit path.
                                    OptionContractUsedForHedgeViewModel existUsedForContractVm = new OptionContractUsedForHedgeViewModel()
                                    {
                                        SelectedUsedForContractList = existVm.UsedForContractVM.SelectedUsedForContractList,
                                        ContractType = existVm.UsedForContractVM.ContractType,
                                        LegType = existVm.UsedForContractVM.LegType,
                                        OptionType = existVm.UsedForContractVM.OptionType,
                                        CurrentSelectedFutureContract = existVm.UsedForContractVM.CurrentSelectedFutureContract,
                                        CurrentSelectedOptionContract = existVm.UsedForContractVM.CurrentSelectedOptionContract,
                                        FutureContractSource = existVm.UsedForContractVM.FutureContractSource,
                                        OptionContractSource = existVm.UsedForContractVM.OptionContractSource
                                    };
                                    existUsedForContractVm.MoveToCurrentOptionContract();
                                    existUsedForContractVm.MoveToCurrentFutureContract();

                                    // The same window setup as the edit dialog, titled for
                                    // viewing.
                                    Window window = new DefaultWindow
                                    {
                                        Title = "查看分组",
                                        ShowInTaskbar = false,
                                        ResizeMode = ResizeMode.NoResize,
                                        WindowStartupLocation = WindowStartupLocation.CenterOwner,
                                        Owner = System.Windows.Application.Current.MainWindow,
                                        Padding = new Thickness(0, 0, 0, 0),
                                        Width = System.LocalizationHelper.Singleton.IsZh ? 640 : 760,
                                        Height = 450,
                                        Content = vm
                                    };

                                    // Only Canceled and RequestClose are handled, and both just
                                    // close the window. Nothing is written back to the group or to
                                    // the registries.
                                    vm.Canceled += (o, e) =>
                                    {
                                        window.Close();
                                    };
                                    vm.RequestClose += (o, e) =>
                                    {
                                        window.Close();
                                    };
                                    // Modal, as in the edit path.
                                    window.ShowDialog();
                                }
                            }
                        }
                    });
                }
                return _GroupClickCommand;
            }
        }


        /// <summary>
        /// Created on first access and reused afterwards.
        /// </summary>
        ICommand _RemoveCommand;
        public ICommand RemoveCommand
        {
            get
            {
                if (_RemoveCommand == null)
                {
                    // Takes the group view model itself as its parameter. Null, or any other type,
                    // does nothing.
                    _RemoveCommand = new RelayCommand(o =>
                    {
                        if (o != null)
                        {
                            OptionHedgeAddSingleGroupViewModel vm = o as OptionHedgeAddSingleGroupViewModel;
                            if (vm != null)
                            {
                                // Asks the user to answer Yes or No. Any result other than Yes
                                // leaves the collection and the registries unchanged.
                                MessageBoxResult result = MessageBoxUtils.WPFMessageBox.Show(string.Format("确定要删除分组[{0}]" + "Res_DoYou".GetResource(WordsType.Both), vm.GroupName), "Res_Remind".GetResource(), MessageBoxButton.YesNo, MessageBoxImage.Question,true,false);
                                OptionHedgeAddSingleGroupViewModel existVm = null;
                                if (result == MessageBoxResult.Yes)
                                {
                                    lock (_SyncObj)
                                    {
                                        if (GroupCollectionView.Count > 0)
                                        {
                                            // Looks the group up by GroupName rather than by
                                            // reference, so the stored group with that name is
                                            // removed even when the parameter is a different
                                            // object with the same name.
                                            existVm = GroupCollectionView.FirstOrDefault(x => x.GroupName == vm.GroupName);
                                            if (existVm != null)
                                            {
                                                GroupCollectionView.Remove(existVm);
                                            }
                                        }
                                    }

                                    // Registry cleanup runs after the collection lock is released
                                    // and takes one registry lock at a time. It runs only when a
                                    // stored group was found, and it removes every entry that
                                    // shares a ContractID with the group's participating
                                    // contracts.
                                    lock (OptionHedgeUtils.g_SyncGroupContractObj)
                                    {
                                        if (existVm != null && existVm.ParticiateHedgeContractVm != null)
                                        {
                                            foreach (OptionBaseInfo item in existVm.ParticiateHedgeContractVm.SelectedContractList)
                                            {
                                                OptionHedgeUtils.g_ExistGroupContractInfo.RemoveAll(x => x.ContractID == item.ContractID);
                                            }
                                        }
                                    }

                                    // The same ContractID cleanup for the group's used-for
                                    // contracts. Future contracts are removed here as well, unlike
                                    // the re-adding in the edit dialog handlers.
                                    lock (OptionHedgeUtils.g_SyncGroupUsedForContractObj)
                                    {
                                        if (existVm != null && existVm.UsedForContractVM != null)
                                        {
                                            foreach (ContractBaseInfo item in existVm.UsedForContractVM.SelectedUsedForContractList)
                                            {
                                                OptionHedgeUtils.g_ExistGroupUsedForContractInfo.RemoveAll(x => x.ContractID == item.ContractID);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    });
                }
                return _RemoveCommand;
            }
        }

    }
}
