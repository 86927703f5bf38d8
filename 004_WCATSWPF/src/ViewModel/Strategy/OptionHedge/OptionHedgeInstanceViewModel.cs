/*
 * Wraps one option-hedge strategy instance and turns its stored parameters into editing dialogs
 * and back. The Param fields are delimited strings, either one "ALL" group or several named
 * groups. ParseAllHedgeData and ParseGroupData split those strings. CopyAllAccountParam or
 * CopyGroupParam rebuilds a dialog view model from them, chosen by HedgeType "0" or "1", and shows
 * it modally. The dialog's ChangeParamEvent handler serializes the edited values back into Param
 * and, when the instance is not Ready, sends them through CATSOptionHedgeAdapter.DoUpdate. Start,
 * stop, pause and resume are delegated to the same adapter.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Common.Converter;
using WCATSWPF.Const;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Strategy.OptionHedge
{
    /// <summary>
    /// Its property-changed handler relays base-class changes (InstanceID, StartTime, Message,
    /// Account) to derived display values, always via Application.Current.Dispatcher.BeginInvoke.
    /// Those updates therefore run later on the UI thread, not inside the notifying call.
    /// </summary>
    public class OptionHedgeInstanceViewModel : StrategyInstanceViewModel, IPausableStrategyViewModel
    {
        string _AcctDesc = string.Empty;
        public string AcctDesc
        {
            get { return _AcctDesc; }
            set
            {
                if (_AcctDesc != value)
                {
                    _AcctDesc = value;
                    OnPropertyChanged("AcctDesc");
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
                    OnPropertyChanged("Param");
                }
            }
        }

        private bool _IsShowingStat;
        public bool IsShowingStat
        {
            get { return _IsShowingStat; }
            set
            {
                if (_IsShowingStat != value)
                {
                    _IsShowingStat = value;
                    OnPropertyChanged("IsShowingStat");
                    // Creates the detail view model lazily the first time statistics are shown and
                    // none exists. An existing one is reused, keeping its InstanceID and tab
                    // state.
                    if (_IsShowingStat && InstanceExtraViewModel == null)
                    {
                        InstanceExtraViewModel = new OptionHedgeInstanceExtraViewModel();
                    }
                }
            }
        }

        OptionHedgeInstanceExtraViewModel _InstanceExtraViewModel;
        public OptionHedgeInstanceExtraViewModel InstanceExtraViewModel
        {
            get { return _InstanceExtraViewModel; }
            private set
            {
                if (_InstanceExtraViewModel != value)
                {
                    _InstanceExtraViewModel = value;
                    OnPropertyChanged("InstanceExtraViewModel");
                }
            }
        }

        MessageLevel _MsgLevel;
        public MessageLevel MsgLevel
        {
            get { return _MsgLevel; }
            private set
            {
                if (_MsgLevel != value)
                {
                    _MsgLevel = value;
                    this.OnPropertyChanged("MsgLevel");
                }
            }
        }

        /// <summary>
        /// Param and the detail view model are created before the PropertyChanged handler is
        /// attached, so later relays can assume both are present. The handler still checks them for
        /// null.
        /// </summary>
        public OptionHedgeInstanceViewModel()
            : base(StrategyType.OptionHedge)
        {
            Param = new OptionHedgeParamViewModel();
            InstanceExtraViewModel = new OptionHedgeInstanceExtraViewModel();
            this.PropertyChanged += (sender, arg) =>
            {
                if (arg.PropertyName == "InstanceID")
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (this.InstanceExtraViewModel != null)
                        {
                            // Forwarding the id makes the detail panel drop and possibly rebuild
                            // its suborder collection for the new instance.
                            this.InstanceExtraViewModel.InstanceID = this.InstanceID;
                        }
                    }));
                }
                else if (arg.PropertyName == "StartTime")
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (Param != null)
                        {
                            // The format is fixed, with a 24-hour clock. For example, 2:05:09 PM
                            // on 3 March 2017 becomes "2017-03-03 14:05:09".
                            Param.StartTime = this.StartTime.ToString("yyyy-MM-dd HH:mm:ss");
                        }
                    }));
                }
                else if (arg.PropertyName == "Message")
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        StrategyMessageToIndicatorConverter converter = new StrategyMessageToIndicatorConverter();
                        // The indicator converter is reused outside binding to turn the message
                        // text into a MessageLevel. The last three arguments are not needed and
                        // are passed as null.
                        MsgLevel = (MessageLevel)converter.Convert(Message, null, null, null);
                    }));
                }

                // This is a separate if, not an else-if, so these names are always checked as
                // well. An Account change and an AccountType change each rebuild AcctDesc.
                if (arg.PropertyName == "Account" || arg.PropertyName == "AccountType")
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        ModelAccount modelAccount = CATSAccountInfoAdapter.GetModelAccount(this.Account, this.AccountType);
                        if (modelAccount != null)
                        {
                            // For account "A1", type "T" and remark "R", this gives "A1  [T]  R".
                            // Without a model account the remark is left empty but the trailing
                            // spaces remain.
                            this.AcctDesc = $"{this.Account}  [{this.AccountType}]  {modelAccount.Remark}";
                        }
                        else
                        {
                            this.AcctDesc = this.Account + "  [" + this.AccountType + "]  ";
                        }
                    }));
                }
            };
        }

        protected override void OnLatestInstanceChanged()
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (InstanceExtraViewModel != null)
                {
                    InstanceExtraViewModel.OnUpdateChildIDs();
                }
            }));
        }

        /// <summary>
        /// Returns the entries after the first GroupSuffix, split on TableDelim. For name +
        /// GroupSuffix + "a" + TableDelim + "b" it returns ["a", "b"]; with no TableDelim it
        /// returns a single element. It returns null when the source is blank or has no
        /// GroupSuffix, so callers must check for null.
        /// </summary>
        private string[] ParseAllHedgeData(string source)
        {
            //示例："ALL#0000001|102034563,BUY,2|10000,SELL,3^0000008,BUY,3"（注意，UsedForHedge分组用的是^分隔）
            string[] arrGroup = null;
            if (!source.IsNullOrEmptyOrWhiteSpace() && source.Contains(OptionHedgeUtils.GroupSuffix))
            {
                string contents = source.Substring(source.IndexOf(OptionHedgeUtils.GroupSuffix) + 1);
                if (contents != null)
                {
                    if (contents.Contains(OptionHedgeUtils.TableDelim))
                    {
                        arrGroup = contents.Split(OptionHedgeUtils.TableDelim);
                    }
                    else { arrGroup = new[] { contents }; }
                }
            }
            return arrGroup;
        }

        /// <summary>
        /// Maps each group name to its entries from ParseAllHedgeData. A blank input gives an empty
        /// dictionary, never null. Group names come before the first GroupSuffix and must be
        /// unique, because Dictionary.Add throws on a repeated key. A group whose name part is
        /// blank is skipped.
        /// </summary>
        private Dictionary<string, string[]> ParseGroupData(string strCashDelta)
        {
            Dictionary<string, string[]> dicCashDelta = new Dictionary<string, string[]>();
            if (strCashDelta.IsNullOrEmptyOrWhiteSpace())
            {
                return dicCashDelta;
            }
            if (strCashDelta.Contains(OptionHedgeUtils.GroupDelim))
            {
                string[] arrGroup = strCashDelta.Split(OptionHedgeUtils.GroupDelim);
                if (arrGroup != null)
                {
                    foreach (var group in arrGroup)
                    {
                        // Every group piece must contain GroupSuffix: IndexOf returns -1
                        // otherwise, and Substring throws ArgumentOutOfRangeException.
                        string groupName = group.Substring(0, group.IndexOf(OptionHedgeUtils.GroupSuffix));
                        if (!groupName.IsNullOrEmptyOrWhiteSpace())
                        {
                            dicCashDelta.Add(groupName, ParseAllHedgeData(group));
                        }
                    }
                }
            }
            else
            {
                // The single-group case locates the name with a literal '#' rather than
                // GroupSuffix, so a string without '#' throws here in the same way.
                string groupName = strCashDelta.Substring(0, strCashDelta.IndexOf('#'));
                if (!groupName.IsNullOrEmptyOrWhiteSpace())
                {
                    dicCashDelta.Add(groupName, ParseAllHedgeData(strCashDelta));
                }
            }
            return dicCashDelta;
        }

        /// <summary>
        /// Editing is offered only while the instance is Ready. A HedgeType other than "0" or "1",
        /// or a null one, leaves the switch without opening any dialog.
        /// </summary>
        protected override void DoChangeInstanceParam(object param)//修改策略参数
        {
            if (Status == StrategyStatus.Ready)
            {
                // ToInt runs only when HedgeType is not null, and the int? result matches neither
                // case when it is null.
                switch (Param.HedgeType?.ToInt())
                {
                    case 0:
                        CopyAllAccountParam(false, true, false);
                        break;
                    case 1:
                        CopyGroupParam(false, true, false);
                        break;
                }
            }
        }

        /// <summary>
        /// Viewing works in any status and passes isJustViewing only, so the dialog opens
        /// read-only.
        /// </summary>
        protected override void DoViewInstanceParam(object param)//查看策略参数
        {
            switch (Param.HedgeType?.ToInt())
            {
                case 0:
                    CopyAllAccountParam(true, false, false);
                    break;
                case 1:
                    CopyGroupParam(true, false, false);
                    break;
            }
        }

        /// <summary>
        /// The update path passes isForUpdate, and the dialog then locks the buy and sell order
        /// parameters. CanUpdateInstance allows this only while Executing.
        /// </summary>
        protected override void DoUpdateInstance(object param)
        {
            switch (Param.HedgeType?.ToInt())
            {
                case 0:
                    CopyAllAccountParam(false, false, true);
                    break;
                case 1:
                    CopyGroupParam(false, false, true);
                    break;
            }
        }

        ICommand _StartNewInstanceCommand;
        public ICommand StartNewInstanceCommand
        {
            get
            {
                if (_StartNewInstanceCommand == null)
                {
                    _StartNewInstanceCommand = new RelayCommand(
                        (param) =>
                        {
                            // The status is checked again inside execute because the command can
                            // run without its CanExecute being consulted first.
                            if (this.Status == StrategyStatus.Stopped)
                            {
                                DoStartNewInstance(param);
                            }
                        },
                        (param) => { return this.Status == StrategyStatus.Stopped; }
                    );
                }
                return _StartNewInstanceCommand;
            }
        }
        /// <summary>
        /// All three flags are false here, the only case that lets the dialog switch underlying,
        /// through IsSwitchUndering.
        /// </summary>
        private void DoStartNewInstance(object param)
        {
            switch (Param.HedgeType?.ToInt())
            {
                case 0:
                    CopyAllAccountParam(false, false, false);
                    break;
                case 1:
                    CopyGroupParam(false, false, false);
                    break;
            }
        }

        /// <summary>
        /// Exactly one flag is true, or none for a new instance. The method rebuilds the
        /// whole-account dialog from the flat "ALL" strings in Param, wires its events, then blocks
        /// in ShowDialog until RequestClose closes the window. Parameters are written back only
        /// from ChangeParamEvent.
        /// </summary>
        private void CopyAllAccountParam(bool isJustViewing, bool isForChange, bool isForUpdate)
        {
            OptionHedgeByAllAccountAddViewModel vm = new OptionHedgeByAllAccountAddViewModel();
            vm.Param.CopyTo(this.Param);
            vm.OptionAccountComprehensiveInfo.SetAccount(Param.Acct, Param.AcctType);
            // Captured before the dialog opens. SelectOptionInfoChanged compares against this
            // value, so reselecting the original underlying does not clear what was already
            // chosen.
            string oldUnderlying = vm.Param.Underlying;
            vm.SelectedOptionInfo = new OptionInfoViewModel(vm.Param.Underlying);
            vm.MoveToCurrentOption();

            vm.UsedForContractVM.IsSwitchUndering = !isJustViewing && !isForChange && !isForUpdate;
            vm.UsedForContractVM.Underlying = Param.Underlying;
            vm.NotParticiateHedgeContractVm.Underlying = vm.Param.Underlying;
            vm.UsedForContractVM.LoadOptionContractSource(Param.Underlying);

            // The cash delta needs at least four ItemDelim-separated values after the group
            // prefix, in the order threshold min, threshold max, target min, target max. Fewer
            // values leave the dialog's defaults in place.
            if (!Param.HedgeCashDelta.IsNullOrEmptyOrWhiteSpace() && Param.HedgeCashDelta.Contains(OptionHedgeUtils.GroupSuffix))
            {
                string contents = Param.HedgeCashDelta.Substring(Param.HedgeCashDelta.IndexOf(OptionHedgeUtils.GroupSuffix) + 1);
                if (contents != null)
                {
                    string[] arrItems = contents.Split(OptionHedgeUtils.ItemDelim);
                    if (arrItems != null && arrItems.Length >= 4)
                    {
                        vm.CashDeltaThresholdMin = arrItems[0].ToDouble();
                        vm.CashDeltaThresholdMax = arrItems[1].ToDouble();
                        vm.CashDeltaTargetValueMin = arrItems[2].ToDouble();
                        vm.CashDeltaTargetValueMax = arrItems[3].ToDouble();
                    }
                }
            }

            if (!Param.Volatility.IsNullOrEmptyOrWhiteSpace())
            {
                //"20160629=3.85|20160930=3.89|20161230=3.92|20170331=3.87|20170630=3.84|20170929=3.86|20171229=3.89"
                Dictionary<string, string> dicVolatility = WHelper.StringToDic(Param.Volatility, OptionHedgeUtils.TableDelim.ToString(), OptionHedgeUtils.ItemDelim.ToString());
                if (dicVolatility != null)
                {
                    foreach (var item in dicVolatility)
                    {
                        // Stored dates are matched by string equality against EndDate.Date. A
                        // stored date with no row in VolatilityList is dropped silently.
                        VolatilityItem volatilityItem = vm.VolatilityList.FirstOrDefault(x => x.EndDate.Date == item.Key);
                        if (volatilityItem != null)
                        {
                            volatilityItem.Volatility = item.Value.ToDouble();
                        }
                    }
                }
            }
            if (!Param.HedgeIntervalTime.IsNullOrEmptyOrWhiteSpace())
            {
                vm.HedgeIntervalTime = Param.HedgeIntervalTime.ToInt();
            }
            if (!Param.HedgeOptionSpecified.IsNullOrEmptyOrWhiteSpace() && Param.HedgeOptionSpecified.Contains(OptionHedgeUtils.GroupSuffix))
            {
                string[] arrHedgeOptionSpecified = ParseAllHedgeData(Param.HedgeOptionSpecified);
                if (arrHedgeOptionSpecified != null)
                {
                    foreach (var row in arrHedgeOptionSpecified)
                    {
                        // Each entry is contract id, direction and quantity. Contracts unknown to
                        // the market-data manager are skipped rather than reported.
                        string[] arrItems = row.Split(OptionHedgeUtils.ItemDelim);
                        if (arrItems != null && row.Length >= 2)
                        {
                            Commodity commodityInfo = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(arrItems[0]);
                            if (commodityInfo != null)
                            {
                                OptionBaseInfo baseInfo = new OptionBaseInfo(vm.Param.Underlying, commodityInfo);
                                baseInfo.Direction = new OptionDirction();
                                baseInfo.Direction.Direction = arrItems[1];
                                baseInfo.Qty = arrItems[2].ToInt();
                                vm.NotParticiateHedgeContractVm.SelectedContractList.Add(baseInfo);
                            }
                        }
                    }
                }
            }
            // If OptionUsedToHedge has no GroupSuffix, IndexOf gives -1 and the +1 makes the start
            // 0, so the whole string is used. A null OptionUsedToHedge throws here.
            var idWithFutureAcct = Param.OptionUsedToHedge.Substring(Param.OptionUsedToHedge.IndexOf(OptionHedgeUtils.GroupSuffix) + 1);
            var findFutureSomething = vm.UsedForContractVM.FutureContractSource.FirstOrDefault(x => x.ContractID == idWithFutureAcct);
            // The future contract type is chosen only when the stored id matches a loaded future
            // contract and a future account string exists. Everything else falls back to Option.
            if (findFutureSomething != null && !vm.Param.FutureAcctUsedToHedge.IsNullOrEmptyOrWhiteSpace())
            {
                vm.UsedForContractVM.ContractType = "StockIndexFuture";
            }
            else
            {
                vm.UsedForContractVM.ContractType = "Option";
            }
            if (vm.UsedForContractVM.ContractType == "Option")
            {
                string[] arrUsedFor = ParseAllHedgeData(Param.OptionUsedToHedge);
                if (arrUsedFor != null)
                {
                    Commodity commodityInfo = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(arrUsedFor[0]);
                    if (commodityInfo != null)
                    {
                        // Any value other than "C", including an empty one, is treated as a put.
                        if (commodityInfo.m_sCallOrPut == "C")
                        {
                            vm.UsedForContractVM.OptionType = "Call";
                        }
                        else
                        {
                            vm.UsedForContractVM.OptionType = "Put";
                        }
                    }
                    // Two used-for entries mean a two-leg setup. A single entry keeps whatever
                    // LegType the dialog started with.
                    if (arrUsedFor.Length == 2)
                    {
                        vm.UsedForContractVM.LegType = "TwoLegs";
                    }
                    if (vm.UsedForContractVM.OptionContractSource != null)
                    {
                        vm.UsedForContractVM.CurrentSelectedOptionContract =
                            vm.UsedForContractVM.OptionContractSource.FirstOrDefault(x => x.DisplayInfo.ContractID == arrUsedFor[0]);
                    }
                }
            }
            else if (Param.OptionUsedToHedge != null && Param.OptionUsedToHedge.Contains(OptionHedgeUtils.GroupSuffix) &&
                        vm.UsedForContractVM.FutureContractSource != null && Param.FutureAcctUsedToHedge.Contains(OptionHedgeUtils.GroupSuffix))
            {
                string contents = Param.FutureAcctUsedToHedge.Substring(Param.FutureAcctUsedToHedge.IndexOf(OptionHedgeUtils.GroupSuffix) + 1);
                if (contents != null)
                {
                    string[] arrItems = contents.Split(OptionHedgeUtils.ItemDelim);
                    if (arrItems != null && arrItems.Length >= 3)
                    {
                        if (vm.UsedForContractVM.FutureAccountComprehensiveInfo != null)
                        {
                            // The stored order is account type, then account, then hedge flag.
                            // SetAccount takes the account first, hence the swapped indices.
                            vm.UsedForContractVM.FutureAccountComprehensiveInfo.SetAccount(arrItems[1], arrItems[0]);
                        }
                        string futureContractId = Param.OptionUsedToHedge.Substring(Param.OptionUsedToHedge.IndexOf(OptionHedgeUtils.GroupSuffix) + 1);
                        vm.UsedForContractVM.CurrentSelectedFutureContract =
                    vm.UsedForContractVM.FutureContractSource.FirstOrDefault(x => x.ContractID == futureContractId);
                        vm.UsedForContractVM.HedgeFlag = arrItems[2];
                    }
                }
            }

            vm.BuyParam.IsJustViewing = isJustViewing;
            vm.BuyParam.OrderParam.PriceType = Param.BuyPriceType;
            vm.BuyParam.OrderParam.PriceOffsetTicks = Param.BuyTicks.ToInt();
            vm.BuyParam.OrderParam.AutoCancelSec = Param.BuyAutoCancelTime.ToInt();
            vm.BuyParam.OrderParam.ReplacePriceType = Param.BuyReplacePriceType;
            vm.BuyParam.OrderParam.ReplacePriceOffsetTicks = Param.BuyReplaceTicks.ToInt();
            vm.BuyParam.OrderParam.NumReplace = Param.BuyMaxReplaceCount.ToInt();

            vm.SellParam.IsJustViewing = isJustViewing;
            vm.SellParam.OrderParam.PriceType = Param.SellPriceType;
            vm.SellParam.OrderParam.PriceOffsetTicks = Param.SellTicks.ToInt();
            vm.SellParam.OrderParam.AutoCancelSec = Param.SellAutoCancelTime.ToInt();
            vm.SellParam.OrderParam.ReplacePriceType = Param.SellReplacePriceType;
            vm.SellParam.OrderParam.ReplacePriceOffsetTicks = Param.SellReplaceTicks.ToInt();
            vm.SellParam.OrderParam.NumReplace = Param.SellMaxReplaceCount.ToInt();

            // During an update the order parameters are shown read-only even though the rest of
            // the dialog stays editable.
            if (isForUpdate)
            {
                vm.BuyParam.IsJustViewing = true;
                vm.SellParam.IsJustViewing = true;
            }
            vm.IsForChangeParam = isForChange;
            vm.IsJustViewing = isJustViewing;
            vm.IsForUpdateParam = isForUpdate;
            // A modal window owned by the main window. The width grows when the UI language is not
            // Chinese, and the height is fixed.
            Window window = new DefaultWindow
            {
                Title = "整个账户对冲",
                ShowInTaskbar = false,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = Application.Current.MainWindow,
                Width = LocalizationHelper.Singleton.IsZh ? 850 : 940,
                Height = 850,
                Content = vm,
            };
            vm.SelectOptionInfoChanged += (o, e) =>
            {
                // A blank underlying, or a return to the one the dialog opened with, keeps the
                // current selections. Any other underlying clears the non-participating contracts
                // and retargets the used-for picker.
                if (vm.SelectedOptionInfo.Underlying.IsNullOrEmptyOrWhiteSpace()) { return; }
                if (oldUnderlying == vm.SelectedOptionInfo.Underlying) { return; }
                vm.NotParticiateHedgeContractVm.Underlying = vm.SelectedOptionInfo.Underlying;
                vm.NotParticiateHedgeContractVm.SelectedContractList = new ObservableCollection<OptionBaseInfo>();
                vm.UsedForContractVM.Underlying = vm.SelectedOptionInfo.Underlying;
            };
            vm.ChangeParamEvent += (sender, e) =>//修改参数调用
            {
                // Nothing is written back until validation passes, so a rejected edit leaves Param
                // untouched.
                if (!vm.ValidateInput()) { return; }
                this.AccountType = vm.OptionAccountComprehensiveInfo.CurrentAccount.AcctType;
                this.Account = vm.OptionAccountComprehensiveInfo.CurrentAccount.Account;
                Param.AcctType = this.AccountType;
                Param.Acct = this.Account;

                Param.HedgeType = "0";
                Param.Underlying = vm.SelectedOptionInfo.Underlying;
                string strSpecified = "";
                if (vm.NotParticiateHedgeContractVm.SelectedContractList != null)
                {
                    foreach (var item in vm.NotParticiateHedgeContractVm.SelectedContractList)
                    {
                        // For contracts A (BUY, 2) and B (SELL, 3), the loop builds "A,BUY,2",
                        // TableDelim, "B,SELL,3", TableDelim. The trailing delimiter is then
                        // trimmed and "ALL#" is prefixed. An empty list stays "" with no prefix.
                        strSpecified += $"{item.ContractID},{item.Direction.Direction},{item.Qty}{OptionHedgeUtils.TableDelim}";
                    }
                    if (strSpecified.Length > 0)
                    {
                        strSpecified = strSpecified.TrimEnd(OptionHedgeUtils.TableDelim);
                        strSpecified = "ALL#" + strSpecified;
                    }
                }
                Param.HedgeOptionSpecified = strSpecified;
                string strUsedFor = "";
                foreach (var item in vm.UsedForContractVM.SelectedUsedForContractList)
                {
                    strUsedFor += $"{item.ContractID}{OptionHedgeUtils.TableDelim}";
                }
                if (strUsedFor.Length > 0)
                {
                    strUsedFor = strUsedFor.TrimEnd(OptionHedgeUtils.TableDelim);
                    strUsedFor = "ALL#" + strUsedFor;
                }
                Param.OptionUsedToHedge = strUsedFor;
                // The future account string is rewritten only for the future contract type.
                // Choosing Option leaves the previous FutureAcctUsedToHedge value in Param.
                if (vm.UsedForContractVM.ContractType == "StockIndexFuture")
                {
                    Param.FutureAcctUsedToHedge = $"ALL{OptionHedgeUtils.GroupSuffix}" +
                        $"{vm.UsedForContractVM.FutureAccountComprehensiveInfo.CurrentAccount.AcctType}{OptionHedgeUtils.ItemDelim}" +
                        $"{vm.UsedForContractVM.FutureAccountComprehensiveInfo.CurrentAccount.Account}{OptionHedgeUtils.ItemDelim}{vm.UsedForContractVM.HedgeFlag}";
                }
                string strVolatility = "";
                foreach (VolatilityItem volItem in vm.VolatilityList)
                {
                    // Zero volatilities are omitted, so clearing a value removes its date from the
                    // stored string. On the next load that row keeps its default.
                    if (volItem.Volatility != 0)
                    {
                        strVolatility += volItem.EndDate.Date + OptionHedgeUtils.ItemDelim + volItem.Volatility + OptionHedgeUtils.TableDelim;
                    }
                }
                strVolatility = strVolatility.TrimEnd(OptionHedgeUtils.TableDelim);
                Param.Volatility = strVolatility; // "20170331=3.8934564|20170630=3.5667678"
                string cashDelta = $"ALL#{vm.CashDeltaThresholdMin},{vm.CashDeltaThresholdMax},{vm.CashDeltaTargetValueMin},{vm.CashDeltaTargetValueMax}";
                // Only a Ready instance takes the new cash delta into Param directly. A running
                // instance has it sent only through paramForChange below, so Param.HedgeCashDelta
                // keeps its previous value.
                if (Status == StrategyStatus.Ready)
                {
                    Param.HedgeCashDelta = cashDelta;
                }

                Param.HedgeIntervalTime = vm.HedgeIntervalTime.ToString();
                Param.BuyPriceType = vm.BuyParam.OrderParam.PriceType;
                Param.BuyTicks = vm.BuyParam.OrderParam.PriceOffsetTicks.ToString();
                Param.BuyAutoCancelTime = vm.BuyParam.OrderParam.AutoCancelSec.ToString();
                Param.BuyReplacePriceType = vm.BuyParam.OrderParam.ReplacePriceType;
                Param.BuyReplaceTicks = vm.BuyParam.OrderParam.ReplacePriceOffsetTicks.ToString();
                Param.BuyMaxReplaceCount = vm.BuyParam.OrderParam.NumReplace.ToString();

                Param.SellPriceType = vm.SellParam.OrderParam.PriceType;
                Param.SellTicks = vm.SellParam.OrderParam.PriceOffsetTicks.ToString();
                Param.SellAutoCancelTime = vm.SellParam.OrderParam.AutoCancelSec.ToString();
                Param.SellReplacePriceType = vm.SellParam.OrderParam.ReplacePriceType;
                Param.SellReplaceTicks = vm.SellParam.OrderParam.ReplacePriceOffsetTicks.ToString();
                Param.SellMaxReplaceCount = vm.SellParam.OrderParam.NumReplace.ToString();

                // For a running instance, a separate parameter object carries the new cash delta
                // to DoUpdate. Only a failure is reported, through a message box queued on the UI
                // dispatcher, and success shows nothing.
                if (Status != StrategyStatus.Ready)
                {
                    OptionHedgeParamViewModel paramForChange = new OptionHedgeParamViewModel();
                    paramForChange.CopyTo(this.Param);
                    paramForChange.HedgeCashDelta = cashDelta;
                    CATSOptionHedgeAdapter.DoUpdate(this, paramForChange, (ret, msg) =>
                    {
                        if (ret == false)
                        {
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_FailedToModifyPolicy") + msg,
                                            ResourcesHelper.GetResource("Res_Remind"), true);
                            }));
                        }
                    });
                }
            };
            vm.RequestClose += (o, e) =>
            {
                window.Close();
            };
            window.ShowDialog();
        }

        /// <summary>
        /// Same flow as CopyAllAccountParam, but the parameter strings hold several named groups.
        /// Each group found in HedgeOptionSpecified is rebuilt as an
        /// OptionHedgeAddSingleGroupViewModel with its own cash delta, hedging contract and future
        /// account, and added to the dialog's group collection.
        /// </summary>
        private void CopyGroupParam(bool isJustViewing, bool isForChange, bool isForUpdate)
        {
            OptionHedgeByGroupAddViewModel vm = new OptionHedgeByGroupAddViewModel();
            vm.Param.CopyTo(this.Param);
            vm.OptionAccountComprehensiveInfo.SetAccount(Param.Acct, Param.AcctType);
            string oldUnderlying = vm.Param.Underlying;
            vm.SelectedOptionInfo = new OptionInfoViewModel(vm.Param.Underlying);
            vm.MoveToCurrentOption();

            //0000001#102034563,102034514,1133;102021002,102021003^0000002#102023417,102023418,1134;102022200,102022201,1234
            if (!Param.Volatility.IsNullOrEmptyOrWhiteSpace())
            {
                //"20160629=3.85|20160930=3.89|20161230=3.92|20170331=3.87|20170630=3.84|20170929=3.86|20171229=3.89"
                Dictionary<string, string> dicVolatility = WHelper.StringToDic(Param.Volatility, OptionHedgeUtils.TableDelim.ToString(), OptionHedgeUtils.ItemDelim.ToString());
                if (dicVolatility != null)
                {
                    foreach (var item in dicVolatility)
                    {
                        VolatilityItem volatilityItem = vm.VolatilityList.FirstOrDefault(x => x.EndDate.Date == item.Key);
                        if (volatilityItem != null)
                        {
                            volatilityItem.Volatility = item.Value.ToDouble();
                        }
                    }
                }
            }
            if (!Param.HedgeIntervalTime.IsNullOrEmptyOrWhiteSpace())
            {
                vm.HedgeIntervalTime = Param.HedgeIntervalTime.ToInt();
            }
            vm.BuyParam.IsJustViewing = isJustViewing;
            vm.BuyParam.OrderParam.PriceType = Param.BuyPriceType;
            vm.BuyParam.OrderParam.PriceOffsetTicks = Param.BuyTicks.ToInt();
            vm.BuyParam.OrderParam.AutoCancelSec = Param.BuyAutoCancelTime.ToInt();
            vm.BuyParam.OrderParam.ReplacePriceType = Param.BuyReplacePriceType;
            vm.BuyParam.OrderParam.ReplacePriceOffsetTicks = Param.BuyReplaceTicks.ToInt();
            vm.BuyParam.OrderParam.NumReplace = Param.BuyMaxReplaceCount.ToInt();

            vm.SellParam.IsJustViewing = isJustViewing;
            vm.SellParam.OrderParam.PriceType = Param.SellPriceType;
            vm.SellParam.OrderParam.PriceOffsetTicks = Param.SellTicks.ToInt();
            vm.SellParam.OrderParam.AutoCancelSec = Param.SellAutoCancelTime.ToInt();
            vm.SellParam.OrderParam.ReplacePriceType = Param.SellReplacePriceType;
            vm.SellParam.OrderParam.ReplacePriceOffsetTicks = Param.SellReplaceTicks.ToInt();
            vm.SellParam.OrderParam.NumReplace = Param.SellMaxReplaceCount.ToInt();

            if (isForUpdate)
            {
                vm.BuyParam.IsJustViewing = true;
                vm.SellParam.IsJustViewing = true;
            }

            // The four strings are parsed independently and joined by group name. Groups are
            // created only for names present in HedgeOptionSpecified, and entries for other names
            // in the other strings are ignored.
            Dictionary<string, string[]> dicHedgeOptionSpecified = ParseGroupData(Param.HedgeOptionSpecified);
            Dictionary<string, string[]> dicCashDelta = ParseGroupData(Param.HedgeCashDelta);
            Dictionary<string, string[]> dicOptionUsedToHedge = ParseGroupData(Param.OptionUsedToHedge);
            Dictionary<string, string[]> dicUsedForFutureAcct = ParseGroupData(Param.FutureAcctUsedToHedge);
            if (dicHedgeOptionSpecified != null)
            {
                // The market-data list is materialized once. The CFFEX index-future filter is
                // deferred, though, so it runs again on every FirstOrDefault inside the loop.
                var allFutureCommodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity().ToList().Where(
                    x => x.m_strExchange == "CFFEX" && x.m_strCommodityType == CATSBizBase.COM_TYPE_IF);
                foreach (var item in dicHedgeOptionSpecified)
                {
                    // These stay 0 unless the group's cash delta has exactly four values. A
                    // malformed or missing entry yields all-zero thresholds, not the dialog
                    // defaults.
                    double cashDeltaMax = 0, cashDeltaMin = 0, cashDeltaTargetMax = 0, cashDeltaTargetMin = 0;
                    OptionHedgeAddSingleGroupViewModel singleGroupVm = new OptionHedgeAddSingleGroupViewModel(vm.Param.Underlying,
                        vm.OptionAccountComprehensiveInfo?.CurrentAccount?.AcctType, vm.OptionAccountComprehensiveInfo?.CurrentAccount?.Account, true);
                    singleGroupVm.UsedForContractVM.LoadOptionContractSource(Param.Underlying);
                    //cash delta阈值
                    if (dicCashDelta != null && dicCashDelta.ContainsKey(item.Key))
                    {
                        string[] thresholds = dicCashDelta[item.Key][0].Split(OptionHedgeUtils.ItemDelim);
                        if (thresholds != null && thresholds.Length == 4)
                        {
                            cashDeltaMin = thresholds[0].ToDouble();
                            cashDeltaMax = thresholds[1].ToDouble();
                            cashDeltaTargetMin = thresholds[2].ToDouble();
                            cashDeltaTargetMax = thresholds[3].ToDouble();
                        }
                    }
                    //持仓用于对冲
                    if (dicOptionUsedToHedge != null && dicOptionUsedToHedge.ContainsKey(item.Key) && dicOptionUsedToHedge[item.Key].Length >= 1)
                    {
                        var usedToHedge = dicOptionUsedToHedge[item.Key][0];
                        if (allFutureCommodity != null)
                        {
                            // A group hedges with an index future when its first used-for entry is
                            // a CFFEX index-future code. Otherwise it is treated as options, with
                            // the call/put and two-leg rules of the whole-account dialog.
                            if (allFutureCommodity.FirstOrDefault(x => x.m_strCommodityCode == usedToHedge) != null)
                            {
                                singleGroupVm.UsedForContractVM.ContractType = "StockIndexFuture";
                                singleGroupVm.UsedForContractVM.CurrentSelectedFutureContract =
                                    singleGroupVm.UsedForContractVM.FutureContractSource.FirstOrDefault(x => x.ContractID == usedToHedge);
                            }
                            else
                            {
                                singleGroupVm.UsedForContractVM.ContractType = "Option";
                                string[] arrUsedFor = dicOptionUsedToHedge[item.Key];
                                if (arrUsedFor != null)
                                {
                                    Commodity commodityInfo = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(arrUsedFor[0]);
                                    if (commodityInfo != null)
                                    {
                                        if (commodityInfo.m_sCallOrPut == "C")
                                        {
                                            singleGroupVm.UsedForContractVM.OptionType = "Call";
                                        }
                                        else
                                        {
                                            singleGroupVm.UsedForContractVM.OptionType = "Put";
                                        }
                                    }
                                    if (arrUsedFor.Length == 2)
                                    {
                                        singleGroupVm.UsedForContractVM.LegType = "TwoLegs";
                                    }
                                    if (singleGroupVm.UsedForContractVM.OptionContractSource != null)
                                    {
                                        singleGroupVm.UsedForContractVM.CurrentSelectedOptionContract =
                                            singleGroupVm.UsedForContractVM.OptionContractSource.FirstOrDefault(x => x.DisplayInfo.ContractID == arrUsedFor[0]);
                                    }
                                }
                            }

                        }
                    }
                    if (item.Value != null)
                    {
                        foreach (var participate in item.Value)
                        {
                            string[] arrItems = participate.Split(OptionHedgeUtils.ItemDelim);
                            if (arrItems != null && participate.Length >= 2)
                            {
                                Commodity commodityInfo = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(arrItems[0]);
                                if (commodityInfo != null)
                                {
                                    OptionBaseInfo baseInfo = new OptionBaseInfo(vm.Param.Underlying, commodityInfo);
                                    baseInfo.Direction = new OptionDirction();
                                    baseInfo.Direction.Direction = arrItems[1];
                                    baseInfo.Qty = arrItems[2].ToInt();
                                    singleGroupVm.ParticiateHedgeContractVm.SelectedContractList.Add(baseInfo);
                                }
                            }
                        }
                    }
                    //期指账户
                    if (dicUsedForFutureAcct != null && dicUsedForFutureAcct.ContainsKey(item.Key))
                    {
                        string[] arrItems = dicUsedForFutureAcct[item.Key][0].Split(OptionHedgeUtils.ItemDelim);
                        if (arrItems != null && arrItems.Length >= 3)
                        {
                            if (singleGroupVm.UsedForContractVM.FutureAccountComprehensiveInfo != null)
                            {
                                // The stored order is account type, account, hedge flag, and
                                // SetAccount takes the account first.
                                singleGroupVm.UsedForContractVM.FutureAccountComprehensiveInfo.SetAccount(arrItems[1], arrItems[0]);
                            }
                            singleGroupVm.UsedForContractVM.HedgeFlag = arrItems[2];
                        }
                    }
                    singleGroupVm.GroupName = item.Key;
                    singleGroupVm.CashDeltaThresholdMax = cashDeltaMax;
                    singleGroupVm.CashDeltaThresholdMin = cashDeltaMin;
                    singleGroupVm.CashDeltaTargetValueMax = cashDeltaTargetMax;
                    singleGroupVm.CashDeltaTargetValueMin = cashDeltaTargetMin;
                    // Groups are added in dictionary enumeration order, not sorted by name.
                    vm.GroupCollectionVM.AddGroup(singleGroupVm);
                }
            }
            vm.IsForChangeParam = isForChange;
            vm.IsJustViewing = isJustViewing;
            vm.IsForUpdateParam = isForUpdate;
            Window window = new DefaultWindow
            {
                Title = "分组对冲",
                ShowInTaskbar = false,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = Application.Current.MainWindow,
                Width = LocalizationHelper.Singleton.IsZh ? 850 : 940,
                Height = 750,
                Content = vm,
            };
            vm.SelectOptionInfoChanged += (o, e) =>
            {
                if (vm.SelectedOptionInfo.Underlying.IsNullOrEmptyOrWhiteSpace()) { return; }
                if (oldUnderlying == vm.SelectedOptionInfo.Underlying) { return; }
                // Changing to a new underlying discards every group, since their contracts belong
                // to the old underlying. Returning to the original underlying keeps them.
                if (!vm.GroupCollectionVM.IsGroupListEmpty)
                {
                    vm.GroupCollectionVM.RemoveAllGroup();
                }
            };
            vm.ChangeParamEvent += (sender, e) =>//修改参数调用
            {
                if (!vm.ValidateInput()) { return; }
                this.AccountType = vm.OptionAccountComprehensiveInfo.CurrentAccount.AcctType;
                this.Account = vm.OptionAccountComprehensiveInfo.CurrentAccount.Account;
                Param.AcctType = this.AccountType;
                Param.Acct = this.Account;
                Param.HedgeType = "1";
                Param.Underlying = vm.SelectedOptionInfo.Underlying;
                string GroupHedgeOptionSpecified = "";
                string GroupOptionUsedToHedge = "";
                string groupUsedForFutureAcct = "";
                string strHedgeCashDelta = "";
                // Each group contributes name + GroupSuffix + its values + GroupDelim to each
                // string it has data for. The trailing GroupDelim is trimmed after the loop, so
                // two groups G1 and G2 give G1 data, GroupDelim, G2 data.
                foreach (OptionHedgeAddSingleGroupViewModel item in vm.GroupCollectionVM.GetGroupList())
                {
                    string strSpecified = "";
                    string strUsedFor = "";
                    foreach (OptionBaseInfo singleSpecified in item.ParticiateHedgeContractVm.SelectedContractList)
                    {
                        strSpecified += $"{singleSpecified.ContractID},{singleSpecified.Direction.Direction},{singleSpecified.Qty}{OptionHedgeUtils.TableDelim}";
                    }
                    // A group without selected contracts adds nothing to HedgeOptionSpecified,
                    // although its cash delta is still written below.
                    if (strSpecified.Length > 0)
                    {
                        strSpecified = strSpecified.TrimEnd(OptionHedgeUtils.TableDelim);
                        strSpecified = item.GroupName + OptionHedgeUtils.GroupSuffix + strSpecified;
                        GroupHedgeOptionSpecified += $"{strSpecified}{OptionHedgeUtils.GroupDelim}";
                    }
                    //判断持仓用于对冲
                    foreach (var singleUsed in item.UsedForContractVM.SelectedUsedForContractList)
                    {
                        strUsedFor += $"{singleUsed.ContractID}{OptionHedgeUtils.TableDelim}";
                    }
                    if (strUsedFor.Length > 0)
                    {
                        strUsedFor = strUsedFor.TrimEnd(OptionHedgeUtils.TableDelim);
                        strUsedFor = $"{item.GroupName}{OptionHedgeUtils.GroupSuffix}{strUsedFor}";
                        GroupOptionUsedToHedge += $"{strUsedFor}{OptionHedgeUtils.GroupDelim}";
                    }
                    // Only future-type groups with a current account are written. Option groups
                    // have no entry in FutureAcctUsedToHedge.
                    if (item.UsedForContractVM.ContractType == "StockIndexFuture")
                    {
                        var account = item.UsedForContractVM.FutureAccountComprehensiveInfo?.CurrentAccount;
                        if (account != null)
                        {
                            groupUsedForFutureAcct += $"{item.GroupName}{OptionHedgeUtils.GroupSuffix}{account.AcctType}{OptionHedgeUtils.ItemDelim}{account.Account}{OptionHedgeUtils.ItemDelim}{item.UsedForContractVM.HedgeFlag}{OptionHedgeUtils.GroupDelim}";
                        }
                    }
                    string cashDeltaItem = $"{item.GroupName}{OptionHedgeUtils.GroupSuffix}{item.CashDeltaThresholdMin},{item.CashDeltaThresholdMax},{item.CashDeltaTargetValueMin},{item.CashDeltaTargetValueMax}";
                    strHedgeCashDelta += $"{cashDeltaItem}{OptionHedgeUtils.GroupDelim}";
                }
                Param.HedgeOptionSpecified = GroupHedgeOptionSpecified.Length > 0 ? GroupHedgeOptionSpecified.TrimEnd(OptionHedgeUtils.GroupDelim) : "";
                Param.OptionUsedToHedge = GroupOptionUsedToHedge.Length > 0 ? GroupOptionUsedToHedge.TrimEnd(OptionHedgeUtils.GroupDelim) : "";
                Param.FutureAcctUsedToHedge = groupUsedForFutureAcct.Length > 0 ? groupUsedForFutureAcct.TrimEnd(OptionHedgeUtils.GroupDelim) : "";
                // The instance-level future account is filled only when the dialog has a selected
                // account. Otherwise the previous values stay in Param.
                if (vm.SelectedAccount != null)
                {
                    Param.FutureAcctType = vm.SelectedAccount.AcctType;
                    Param.FutureAcct = vm.SelectedAccount.Account;
                    Param.FutureHedgeFlag = vm.HedgeFlag;
                }
                strHedgeCashDelta = strHedgeCashDelta.Length > 0 ? strHedgeCashDelta.TrimEnd(OptionHedgeUtils.GroupDelim) : "";
                // As in the whole-account path, a Ready instance stores the cash delta in Param,
                // while a running one sends it only with paramForChange.
                if (Status == StrategyStatus.Ready)
                {
                    Param.HedgeCashDelta = strHedgeCashDelta;
                }

                string strVolatility = "";
                foreach (VolatilityItem volItem in vm.VolatilityList)
                {
                    if (volItem.Volatility != 0)
                    {
                        strVolatility += volItem.EndDate.Date + OptionHedgeUtils.ItemDelim + volItem.Volatility + OptionHedgeUtils.TableDelim;
                    }
                }
                Param.Volatility = strVolatility.TrimEnd(OptionHedgeUtils.TableDelim); // "20170331=3.8934564|20170630=3.5667678"

                Param.HedgeIntervalTime = vm.HedgeIntervalTime.ToString();
                Param.BuyPriceType = vm.BuyParam.OrderParam.PriceType;
                Param.BuyTicks = vm.BuyParam.OrderParam.PriceOffsetTicks.ToString();
                Param.BuyAutoCancelTime = vm.BuyParam.OrderParam.AutoCancelSec.ToString();
                Param.BuyReplacePriceType = vm.BuyParam.OrderParam.ReplacePriceType;
                Param.BuyReplaceTicks = vm.BuyParam.OrderParam.ReplacePriceOffsetTicks.ToString();
                Param.BuyMaxReplaceCount = vm.BuyParam.OrderParam.NumReplace.ToString();

                Param.SellPriceType = vm.SellParam.OrderParam.PriceType;
                Param.SellTicks = vm.SellParam.OrderParam.PriceOffsetTicks.ToString();
                Param.SellAutoCancelTime = vm.SellParam.OrderParam.AutoCancelSec.ToString();
                Param.SellReplacePriceType = vm.SellParam.OrderParam.ReplacePriceType;
                Param.SellReplaceTicks = vm.SellParam.OrderParam.ReplacePriceOffsetTicks.ToString();
                Param.SellMaxReplaceCount = vm.SellParam.OrderParam.NumReplace.ToString();

                if (Status != StrategyStatus.Ready)
                {
                    OptionHedgeParamViewModel paramForChange = new OptionHedgeParamViewModel();
                    paramForChange.CopyTo(this.Param);
                    paramForChange.HedgeCashDelta = strHedgeCashDelta;
                    CATSOptionHedgeAdapter.DoUpdate(this, paramForChange, (ret, msg) =>
                    {
                        if (ret == false)
                        {
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_FailedToModifyPolicy") + msg,
                                            ResourcesHelper.GetResource("Res_Remind"), true);
                            }));
                        }
                    });
                }
            };
            vm.RequestClose += (o, e) =>
            {
                window.Close();
            };
            window.ShowDialog();
        }

        /// <summary>
        /// The adapter reports the outcome through OptionHedgeAck.
        /// </summary>
        public override void DoStart(Action<bool, string> OptionHedgeAck)
        {
            CATSOptionHedgeAdapter.DoStart(this, OptionHedgeAck);
        }

        protected override void DoStop(Action<bool, string> callback)
        {
            CATSOptionHedgeAdapter.DoStop(this, callback);
        }

        bool _IsPaused = false;
        public bool IsPaused
        {
            get { return _IsPaused; }
            set
            {
                if (_IsPaused != value)
                {
                    _IsPaused = value;
                    this.OnPropertyChanged("IsPaused");
                }
            }
        }

        ICommand _pauseresumecommand;
        public ICommand PauseResumeCommand
        {
            get
            {
                if (_pauseresumecommand == null)
                {
                    // IsPaused decides the direction: a paused instance is resumed, otherwise it
                    // is paused. Nothing happens outside the Executing status.
                    _pauseresumecommand = new RelayCommand((param) =>
                    {
                        if (Status == StrategyStatus.Executing)
                        {
                            if (this.IsPaused == true)
                            {
                                DoResume();
                            }
                            else
                            {
                                DoPause();
                            }
                        }
                    }, (param) => { return !IsOperating && CanPauseResume(param); });
                }
                return _pauseresumecommand;
            }
        }

        public bool CanPauseResume(object param)
        {
            if (Status == StrategyStatus.Executing)
            {
                return true;
            }
            return false;
        }

        void DoPause()
        {
            CATSOptionHedgeAdapter.PauseInstance(this);
        }

        void DoResume()
        {
            CATSOptionHedgeAdapter.ResumeInstance(this);
        }
        /// <summary>
        /// Updates are allowed only while the strategy is executing, which is the only state in
        /// which DoUpdateInstance opens the dialog in update mode.
        /// </summary>
        protected override bool CanUpdateInstance(object param)
        {
            return Status == StrategyStatus.Executing;
        }
    }
}
