/*
 * Builds the form for adding an option hedge strategy by groups, holding the hedge flag choices, a
 * sorted and filtered list of logged-in futures accounts, the group list and the order parameters.
 * The user first picks an option account and underlying, then adds named groups through
 * AddGroupCommand, which opens a modal dialog and rejects duplicate group names. AddStrategy reads
 * the current option account and SelectedOptionInfo without null checks, so it relies on
 * ValidateInput having passed first. It flattens every group into delimited strings on Param,
 * hands Param to a new instance, registers that instance with the factory and runs its operation
 * command.
 */
using CATSBizManager_CSharp;
using MessageBoxUtils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Strategy.OptionHedge
{
    public class OptionHedgeByGroupAddViewModel : OptionHedgeTargetInfoViewModel
    {
        IList<string> _HedgeFlagList;//投保标志

        public IList<string> HedgeFlagList
        {
            get { return _HedgeFlagList; }
            set
            {
                if (_HedgeFlagList != value)
                {
                    _HedgeFlagList = value;
                    this.OnPropertyChanged("HedgeFlagList");
                }
            }
        }
        /// <summary>
        /// Defaults to "1", the first entry that the constructor puts in HedgeFlagList.
        /// </summary>
        private string _HedgeFlag = "1";
        public string HedgeFlag
        {
            get { return _HedgeFlag; }
            set
            {
                if (_HedgeFlag != value)
                {
                    _HedgeFlag = value;
                    this.OnPropertyChanged("HedgeFlag");
                }
            }
        }
        private OptionHedgeParamViewModel _Param;

        public OptionHedgeParamViewModel Param
        {
            get { return _Param; }
            set
            {
                if (_Param != value)
                {
                    _Param = value;
                    this.OnPropertyChanged("Param");
                }
            }
        }

        private OptionHedgeGroupCollectionViewModel _GroupCollectionVM;//现金Delta分组列表ViewModel

        public OptionHedgeGroupCollectionViewModel GroupCollectionVM
        {
            get { return _GroupCollectionVM; }
            set
            {
                if (_GroupCollectionVM != value)
                {
                    _GroupCollectionVM = value;
                    this.OnPropertyChanged("GroupCollectionVM");
                }
            }
        }

        /// <summary>
        /// 可选择的账户如果有变化,用此view进行通知
        /// </summary>
        public ICollectionView LoginedAccountsView { get; private set; }

        /// <summary>
        /// Sorting and the filter are set on this source, and LoginedAccountsView is its View, so
        /// both take effect in what the view shows and in its CurrentItem.
        /// </summary>
        private CollectionViewSource LoginedAccountsSource { get; set; }

        /// <summary>
        /// 获取选择的账户
        /// </summary>
        public ModelAccount SelectedAccount
        {
            // Null when the view has no current item, including after the constructor moves the
            // position to -1.
            get { return this.LoginedAccountsView.CurrentItem as ModelAccount; }
        }

        public OptionHedgeByGroupAddViewModel()
        {
            // The view is taken before the sorts and filter are added, so it is the same object
            // that later shows sorted, filtered data.
            this.LoginedAccountsSource = CATSAccountInfoAdapter.CreateValideAccountViewSource();
            this.LoginedAccountsView = this.LoginedAccountsSource.View;
            // Accounts are ordered by SortIndex first, then by Account name as a tie-breaker, both
            // ascending.
            this.LoginedAccountsSource.SortDescriptions.Add(new SortDescription("SortIndex", ListSortDirection.Ascending));
            this.LoginedAccountsSource.SortDescriptions.Add(new SortDescription("Account", ListSortDirection.Ascending));
            // Keeps only items whose AcctType CATSBizBase.IsFutureAcct accepts, so the view lists
            // futures accounts only.
            this.LoginedAccountsSource.Filter += (o, e) =>
            {
                ModelAccount acct = e.Item as ModelAccount;
                e.Accepted = CATSBizBase.IsFutureAcct(acct.AcctType);
            };
            // Count runs over the filtered view; when any account remains, moving to position -1
            // leaves none preselected, so SelectedAccount stays null until the user picks one.
            if (this.LoginedAccountsView.Cast<ModelAccount>().Count() > 0)
            {
                this.LoginedAccountsView.MoveCurrentToPosition(-1);
            }
            // The list order "1", "3", "2" is the order the choices are offered in.
            HedgeFlagList = new List<string> { "1", "3", "2" };

            // The null-conditional chain passes null type and account when no option account is
            // current at construction time.
            this.GroupCollectionVM = new OptionHedgeGroupCollectionViewModel(this.OptionAccountComprehensiveInfo?.CurrentAccount?.AcctType, this.OptionAccountComprehensiveInfo?.CurrentAccount?.Account);

            this.Param = new OptionHedgeParamViewModel();
            // The flag separates the two order panels: AddStrategy reads BuyParam for the Buy
            // fields and SellParam for the Sell fields.
            this.BuyParam = new OptionHedgeOrderParamViewModel(true);
            this.SellParam = new OptionHedgeOrderParamViewModel(false);
        }

        /// <summary>
        /// Checks run in order and stop at the first failure; the message box is queued with
        /// BeginInvoke, so false is returned before the box appears.
        /// </summary>
        public override bool ValidateInput()
        {
            if (this.OptionAccountComprehensiveInfo.CurrentAccount == null)
            {
                Application.Current.Dispatcher.BeginInvoke(() => WPFMessageBox.Show("请选择期权账户", true), null);
                return false;
            }
            if (this.SelectedOptionInfo == null)
            {
                Application.Current.Dispatcher.BeginInvoke(() => WPFMessageBox.Show("请选择被对冲的期权品种", true), null);
                return false;
            }
            if (this.GroupCollectionVM.IsGroupListEmpty)
            {
                Application.Current.Dispatcher.BeginInvoke(() => WPFMessageBox.Show("请至少添加一个分组", true), null);
                return false;
            }
            return true;
        }

        public override bool AddStrategy(bool start)
        {
            OptionHedgeInstanceViewModel ins = new OptionHedgeInstanceViewModel();
            ins.AccountType = this.OptionAccountComprehensiveInfo.CurrentAccount.AcctType;
            ins.Account = this.OptionAccountComprehensiveInfo.CurrentAccount.Account;

            this.Param.AcctType = ins.AccountType;
            this.Param.Acct = ins.Account;
            // This form always sends hedge type "1", whatever HedgeFlag holds.
            this.Param.HedgeType = "1";
            this.Param.Underlying = this.SelectedOptionInfo.Underlying;
            //处理合约分组参数
            var hedgeGrps = "";
            var usedForContractGrps = "";
            var cashDeltaThresholdGrps = "";
            string futureAcctGrps = "";
            foreach (var item in this.GroupCollectionVM.GetGroupList())
            {
                string hedgeOptionStr = "";
                string usedForContractStr = "";
                string cashDelta = "";
                foreach (var hedgeItem in item.ParticiateHedgeContractVm.SelectedContractList)
                {
                    // Each contract becomes "ContractID,Direction,Qty" followed by TableDelim;
                    // e.g. group G1 with contract A, direction d, qty 2 gives "G1", then
                    // GroupSuffix, then "A,d,2".
                    hedgeOptionStr += $"{hedgeItem.ContractID},{hedgeItem.Direction.Direction},{hedgeItem.Qty}{OptionHedgeUtils.TableDelim}";
                }
                // A group with no selected hedge contracts adds nothing to hedgeGrps, so group
                // names can appear in the cash delta string but not here.
                if (hedgeOptionStr.Length > 0)
                {
                    hedgeOptionStr = hedgeOptionStr.TrimEnd(OptionHedgeUtils.TableDelim);
                    hedgeOptionStr = $"{item.GroupName}{OptionHedgeUtils.GroupSuffix}{hedgeOptionStr}";
                    hedgeGrps += $"{hedgeOptionStr}{OptionHedgeUtils.GroupDelim}";
                }

                foreach (var usedForItem in item.UsedForContractVM.SelectedUsedForContractList)
                {
                    usedForContractStr += $"{usedForItem.ContractID}{OptionHedgeUtils.TableDelim}";
                }
                if (usedForContractStr.Length > 0)
                {
                    usedForContractStr = usedForContractStr.TrimEnd(OptionHedgeUtils.TableDelim);
                    usedForContractStr = $"{item.GroupName}{OptionHedgeUtils.GroupSuffix}{usedForContractStr}";
                    usedForContractGrps += $"{usedForContractStr}{OptionHedgeUtils.GroupDelim}";
                }
                //期货账户
                if (item.UsedForContractVM.ContractType == "StockIndexFuture")
                {
                    ModelAccount futureAcct = item.UsedForContractVM.FutureAccountComprehensiveInfo?.CurrentAccount;
                    if (futureAcct != null)
                    {
                        futureAcctGrps += $"{item.GroupName}{OptionHedgeUtils.GroupSuffix}{futureAcct.AcctType}{OptionHedgeUtils.ItemDelim}{futureAcct.Account}{OptionHedgeUtils.ItemDelim}{item.UsedForContractVM.HedgeFlag}{OptionHedgeUtils.GroupDelim}";
                    }
                }

                //处理现金Delta阈值
                cashDelta = $"{item.GroupName}#{item.CashDeltaThresholdMin},{item.CashDeltaThresholdMax},{item.CashDeltaTargetValueMin},{item.CashDeltaTargetValueMax}";
                cashDeltaThresholdGrps += $"{cashDelta}{OptionHedgeUtils.GroupDelim}";


            }
            // Empty accumulators stay empty; TrimEnd strips every trailing GroupDelim, not just
            // one.
            this.Param.HedgeOptionSpecified = hedgeGrps.Length > 0 ? hedgeGrps.TrimEnd(OptionHedgeUtils.GroupDelim) : "";
            this.Param.OptionUsedToHedge = usedForContractGrps.Length > 0 ? usedForContractGrps.TrimEnd(OptionHedgeUtils.GroupDelim) : "";
            this.Param.FutureAcctUsedToHedge = futureAcctGrps.Length > 0 ? futureAcctGrps.TrimEnd(OptionHedgeUtils.GroupDelim) : "";
            this.Param.HedgeCashDelta = cashDeltaThresholdGrps.Length > 0 ? cashDeltaThresholdGrps.TrimEnd(OptionHedgeUtils.GroupDelim) : "";

            //处理波动率
            string vols = "";
            // Rows with Volatility 0 are left out; each kept row is the end date, ItemDelim and
            // the volatility, joined by TableDelim.
            foreach (var item in this.VolatilityList)
            {
                if (item.Volatility != 0)
                {
                    vols += $"{item.EndDate.Date}{OptionHedgeUtils.ItemDelim}{item.Volatility}{OptionHedgeUtils.TableDelim}";
                }
            }
            // With no kept rows vols stays empty, and TrimEnd on an empty string returns it
            // unchanged.
            vols = vols.TrimEnd(OptionHedgeUtils.TableDelim);
            this.Param.Volatility = vols;
            this.Param.HedgeIntervalTime = this.HedgeIntervalTime.ToString();

            // Order settings are stored on Param as strings, buy and sell in the same six fields
            // each.
            this.Param.BuyPriceType = this.BuyParam.OrderParam.PriceType;
            this.Param.BuyTicks = this.BuyParam.OrderParam.PriceOffsetTicks.ToString();
            this.Param.BuyAutoCancelTime = this.BuyParam.OrderParam.AutoCancelSec.ToString();
            this.Param.BuyReplacePriceType = this.BuyParam.OrderParam.ReplacePriceType;
            this.Param.BuyReplaceTicks = this.BuyParam.OrderParam.ReplacePriceOffsetTicks.ToString();
            this.Param.BuyMaxReplaceCount = this.BuyParam.OrderParam.NumReplace.ToString();

            this.Param.SellPriceType = this.SellParam.OrderParam.PriceType;
            this.Param.SellTicks = this.SellParam.OrderParam.PriceOffsetTicks.ToString();
            this.Param.SellAutoCancelTime = this.SellParam.OrderParam.AutoCancelSec.ToString();
            this.Param.SellReplacePriceType = this.SellParam.OrderParam.ReplacePriceType;
            this.Param.SellReplaceTicks = this.SellParam.OrderParam.ReplacePriceOffsetTicks.ToString();
            this.Param.SellMaxReplaceCount = this.SellParam.OrderParam.NumReplace.ToString();

            // Adding without start gives a paused instance.
            this.Param.IsPause = !start;
            // CopyTo runs before the instance is registered and before its operation command
            // executes; the method returns true regardless of what these calls do.
            ins.Param.CopyTo(this.Param);
            StrategyViewModelFactory.GetInstance().AddStrategy(ins);
            ins.OperationCommand.Execute(null);
            return true;
        }

        /// <summary>
        /// Created on first access; it raises ChangeParamEvent to every subscriber first and only
        /// then runs CloseCommand, so handlers still see this form open.
        /// </summary>
        private ICommand _ChangeParamCommand;
        public event EventHandler ChangeParamEvent;
        public ICommand ChangeParamCommand
        {
            get
            {
                if (_ChangeParamCommand == null)
                {
                    _ChangeParamCommand = new RelayCommand(param =>
                   {
                       if (this.ChangeParamEvent != null)
                       {
                           this.ChangeParamEvent(this, new EventArgs());
                       }
                       this.CloseCommand.Execute(null);
                   });
                }
                return _ChangeParamCommand;
            }
        }

        /// <summary>
        /// Created on first access; the dialog's view model is built from the underlying and the
        /// option account, so both are checked first and a missing one stops the command with a
        /// message.
        /// </summary>
        private ICommand _AddGroupCommand;
        public ICommand AddGroupCommand
        {
            get
            {
                if (_AddGroupCommand == null)
                {
                    _AddGroupCommand = new RelayCommand(obj =>
                         {
                             if (this.OptionAccountComprehensiveInfo == null || this.OptionAccountComprehensiveInfo.CurrentAccount == null)
                             {
                                 Application.Current.Dispatcher.BeginInvoke(() =>
                                 {
                                     WPFMessageBox.Show("请先选择期权账户", true);
                                 }, null);
                                 return;
                             }
                             if (this.SelectedOptionInfo == null)
                             {
                                 Application.Current.Dispatcher.BeginInvoke(() =>
                                 {
                                     WPFMessageBox.Show("请先选择被对冲期权品种", true);
                                 }, null);
                                 return;
                             }
                             OptionHedgeAddSingleGroupViewModel addGroup = new OptionHedgeAddSingleGroupViewModel(this.SelectedOptionInfo.Underlying, this.OptionAccountComprehensiveInfo.CurrentAccount.AcctType, this.OptionAccountComprehensiveInfo.CurrentAccount.Account, false, true);
                             // Owned by the main window and centred on it; width is 640 in Chinese
                             // and 760 otherwise, height fixed at 490.
                             Window w = new DefaultWindow()
                             {
                                 Title = "添加分组",
                                 ShowInTaskbar = false,
                                 ResizeMode = ResizeMode.NoResize,
                                 WindowStartupLocation = WindowStartupLocation.CenterOwner,
                                 Owner = Application.Current.MainWindow,
                                 Width = LocalizationHelper.Singleton.IsZh ? 640 : 760, Height = 490.0,
                                 Content = addGroup
                             };
                             // A duplicate group name shows a message and keeps the dialog open;
                             // otherwise the group is added and the window is closed.
                             addGroup.Confirmed += (o, e) =>
                               {
                                   OptionHedgeAddSingleGroupViewModel hedgeVM = o as OptionHedgeAddSingleGroupViewModel;
                                   if (hedgeVM != null)
                                   {
                                       if (this.GroupCollectionVM.ExistGroup(hedgeVM.GroupName))
                                       {
                                           Application.Current.Dispatcher.BeginInvoke(() =>
                                           {
                                               WPFMessageBox.Show("分组名已存在", true);
                                           }, null);
                                           return;
                                       }
                                       this.GroupCollectionVM.AddGroup(hedgeVM);
                                       w.Close();
                                   }
                               };
                             // Closing through RequestClose adds no group.
                             addGroup.RequestClose += (o, e) =>
                               {
                                   w.Close();
                               };
                             // ShowDialog blocks until one of the handlers above closes the
                             // window.
                             w.ShowDialog();
                         });
                }
                return _AddGroupCommand;
            }
        }

    }



}
