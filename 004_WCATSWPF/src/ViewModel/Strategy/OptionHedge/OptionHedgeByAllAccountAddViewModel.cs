/*
 * Backs the form that creates an option hedge strategy over a whole option account. Besides the
 * inherited target fields, it holds the parameter object, a list of contracts left out of hedging
 * and the contract used to hedge. ValidateInput checks the account, the hedged option product and
 * the hedging choice. AddStrategy then packs every selection into delimited strings on Param,
 * passes them to a new OptionHedgeInstanceViewModel, registers it and runs its operation command.
 * Several packed fields carry an ALL prefix.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.Strategy.OptionHedge
{
    public class OptionHedgeByAllAccountAddViewModel : OptionHedgeTargetInfoViewModel
    {
        private OptionHedgeParamViewModel _Param;

        public OptionHedgeParamViewModel Param
        {
            get { return _Param; }
            set
            {
                if (_Param != value)
                {
                    _Param = value;
                    OnPropertyChanged(nameof(Param));
                }
            }
        }

        private OptionHedgeSelectListViewModel _NotParticiateHedgeContractVm;

        public OptionHedgeSelectListViewModel NotParticiateHedgeContractVm
        {
            get { return _NotParticiateHedgeContractVm; }
            set
            {
                if (_NotParticiateHedgeContractVm != value)
                {
                    _NotParticiateHedgeContractVm = value;
                    OnPropertyChanged("NotParticiateHedgeContractVm");
                }
            }
        }

        private OptionContractUsedForHedgeViewModel _UsedForContractVM;
        public OptionContractUsedForHedgeViewModel UsedForContractVM
        {
            get { return _UsedForContractVM; }
            set
            {
                if (_UsedForContractVM != value)
                {
                    _UsedForContractVM = value;
                    OnPropertyChanged("UsedForContractVM");
                }
            }
        }

        public OptionHedgeByAllAccountAddViewModel()
        {
            Param = new OptionHedgeParamViewModel();
            
            // Contracts selected here are written into HedgeOptionSpecified by AddStrategy.
            NotParticiateHedgeContractVm = new OptionHedgeSelectListViewModel(false) { Title = ResourcesHelper.GetResource("Res_ContractsNotInvolvedInHedging") };
            // Created with IsSwitchUndering left true and no Underlying, so options load only once
            // Underlying is set or LoadOptionContractSource is called.
            UsedForContractVM = new OptionContractUsedForHedgeViewModel();

            BuyParam = new OptionHedgeOrderParamViewModel(true);
            SellParam = new OptionHedgeOrderParamViewModel(false);
        }

        /// <summary>
        /// Stops at the first failure and posts its message asynchronously. The order is option
        /// account, hedged option product, then either futures account before futures contract, or
        /// the option contract. An empty not-hedged list is allowed.
        /// </summary>
        public override bool ValidateInput()
        {
            if (OptionAccountComprehensiveInfo.CurrentAccount == null)
            {
                Application.Current.Dispatcher.BeginInvoke(
                        new Action(() =>
                        {
                            MessageBoxUtils.WPFMessageBox.Show("请选择期权账户", true);
                        }), null);
                return false;
            }

            if (SelectedOptionInfo == null)
            {
                Application.Current.Dispatcher.BeginInvoke(
                        new Action(() =>
                        {
                            MessageBoxUtils.WPFMessageBox.Show("请选择被对冲的期权品种", true);
                        }), null);
                return false;
            }
            
            if (UsedForContractVM.ContractType == OptionContractUsedForHedgeViewModel.StockIndexFutureContract)
            {
                // OptionContractUsedForHedgeViewModel's constructor creates
                // FutureAccountComprehensiveInfo, so only CurrentAccount is tested here.
                if (UsedForContractVM.FutureAccountComprehensiveInfo.CurrentAccount == null)
                {
                    Application.Current.Dispatcher.BeginInvoke(
                    new Action(() =>
                    {
                        MessageBoxUtils.WPFMessageBox.Show("请选择用于对冲的期货账户", true);
                    }), null);
                    return false;
                }
                if (UsedForContractVM.SelectedUsedForContractList.Count == 0)
                {
                    Application.Current.Dispatcher.BeginInvoke(
                    new Action(() =>
                    {
                        MessageBoxUtils.WPFMessageBox.Show("请选择用于对冲的股指期货合约", true);
                    }), null);
                    return false;
                }
            }
            if (UsedForContractVM.ContractType == OptionContractUsedForHedgeViewModel.OptionContract)
            {
                if (UsedForContractVM.SelectedUsedForContractList.Count == 0)
                {
                    Application.Current.Dispatcher.BeginInvoke(
                    new Action(() =>
                    {
                        MessageBoxUtils.WPFMessageBox.Show("请选择用于对冲的期权合约", true);
                    }), null);
                    return false;
                }
            }
            return true;
        }


        public event EventHandler ChangeParamEvent;
        private ICommand _ChangeParamCommand;

        public ICommand ChangeParamCommand
        {
            get
            {
                // Raises ChangeParamEvent before closing this view, so handlers run while the
                // form's state is still in place.
                _ChangeParamCommand = _ChangeParamCommand ?? new RelayCommand(param =>
                    {
                        this.ChangeParamEvent?.Invoke(this, new EventArgs());
                        this.CloseCommand.Execute(null);
                    });
                return _ChangeParamCommand;
            }
        }

        /// <summary>
        /// Assumes ValidateInput passed, because the option account, SelectedOptionInfo and, for a
        /// futures hedge, the futures account are dereferenced without null checks. Returns true in
        /// every case.
        /// </summary>
        public override bool AddStrategy(bool start)
        {
            OptionHedgeInstanceViewModel svm = new OptionHedgeInstanceViewModel();
            svm.AccountType = OptionAccountComprehensiveInfo.CurrentAccount.AcctType;
            svm.Account = OptionAccountComprehensiveInfo.CurrentAccount.Account;
            
            Param.AcctType = svm.AccountType;
            Param.Acct = svm.Account;
            // HedgeType is a fixed value for this whole-account form.
            Param.HedgeType = "0";
            Param.Underlying = SelectedOptionInfo.Underlying;

            string strHegde = "";

            // Each not-hedged contract becomes "ID,direction,qty^", trailing TableDelim characters
            // are trimmed, and "ALL#" is prefixed. With no contracts the field stays an empty
            // string without the prefix.
            if(NotParticiateHedgeContractVm.SelectedContractList != null)
            {
                foreach (OptionBaseInfo obi in NotParticiateHedgeContractVm.SelectedContractList)
                {
                    strHegde = strHegde + $"{obi.ContractID},{obi.Direction.Direction},{obi.Qty}^";
                }
                if (strHegde.Length > 0)
                {
                    strHegde = strHegde.TrimEnd(OptionHedgeUtils.TableDelim);
                    strHegde = "ALL#" + strHegde;
                }
            }
            Param.HedgeOptionSpecified = strHegde;

            string optionUsedToHedge = "";
            // Hedging contract IDs are joined by TableDelim. For example, C1 with its TwoLegs
            // partner P1 gives "ALL#C1", then TableDelim, then "P1". An empty list leaves
            // OptionUsedToHedge empty.
            foreach (ContractBaseInfo cbi in UsedForContractVM.SelectedUsedForContractList)
            {
                optionUsedToHedge += $"{cbi.ContractID}{OptionHedgeUtils.TableDelim}";
            }
            if (optionUsedToHedge.Length > 0)
            {
                optionUsedToHedge = optionUsedToHedge.TrimEnd(OptionHedgeUtils.TableDelim);
                optionUsedToHedge = "ALL#" + optionUsedToHedge;
            }

            Param.OptionUsedToHedge = optionUsedToHedge;

            if (UsedForContractVM.ContractType == OptionContractUsedForHedgeViewModel.StockIndexFutureContract)
            {
                // Set only for a futures hedge: ALL and GroupSuffix, then account type, account
                // and hedge flag separated by ItemDelim.
                Param.FutureAcctUsedToHedge = $"ALL{OptionHedgeUtils.GroupSuffix}{UsedForContractVM.FutureAccountComprehensiveInfo.CurrentAccount.AcctType}{OptionHedgeUtils.ItemDelim}{UsedForContractVM.FutureAccountComprehensiveInfo.CurrentAccount.Account}{OptionHedgeUtils.ItemDelim}{UsedForContractVM.HedgeFlag}";
            }

            string v = "";
            // Only items with non-zero volatility are sent, each as end date, ItemDelim,
            // volatility and TableDelim. If every item is zero, the field is an empty string.
            foreach (VolatilityItem vi in VolatilityList)
            {
                if (vi.Volatility != 0)
                {
                    v += (vi.EndDate.Date + OptionHedgeUtils.ItemDelim + vi.Volatility + OptionHedgeUtils.TableDelim);
                }
            }
            v = v.TrimEnd(OptionHedgeUtils.TableDelim);
            Param.Volatility = v;

            // The order is trigger min, trigger max, target min, target max; for example -100,
            // 100, -20, 20 gives "ALL#-100,100,-20,20".
            Param.HedgeCashDelta = $"ALL#{CashDeltaThresholdMin},{CashDeltaThresholdMax},{CashDeltaTargetValueMin},{CashDeltaTargetValueMax}";
            Param.HedgeIntervalTime = HedgeIntervalTime.ToString();

            // Buy and sell order settings are copied as strings, field by field, from the two
            // OptionHedgeOrderParamViewModel instances made in the constructor.
            Param.BuyPriceType = BuyParam.OrderParam.PriceType;
            Param.BuyTicks = BuyParam.OrderParam.PriceOffsetTicks.ToString();
            Param.BuyAutoCancelTime = BuyParam.OrderParam.AutoCancelSec.ToString();

            Param.BuyReplacePriceType = BuyParam.OrderParam.ReplacePriceType;
            Param.BuyReplaceTicks = BuyParam.OrderParam.ReplacePriceOffsetTicks.ToString();
            Param.BuyMaxReplaceCount = BuyParam.OrderParam.NumReplace.ToString();

            Param.SellPriceType = SellParam.OrderParam.PriceType;
            Param.SellTicks = SellParam.OrderParam.PriceOffsetTicks.ToString();
            Param.SellAutoCancelTime = SellParam.OrderParam.AutoCancelSec.ToString();

            Param.SellReplacePriceType = SellParam.OrderParam.ReplacePriceType;
            Param.SellReplaceTicks = SellParam.OrderParam.ReplacePriceOffsetTicks.ToString();
            Param.SellMaxReplaceCount = SellParam.OrderParam.NumReplace.ToString();

            // Passing start as false creates the strategy paused.
            Param.IsPause = !start;

            // The filled Param is handed to the instance's parameter object through CopyTo before
            // the instance is registered and its operation command runs.
            svm.Param.CopyTo(Param);

            StrategyViewModelFactory.GetInstance().AddStrategy(svm);

            svm.OperationCommand.Execute(null);

            return true;
        }
    }
}
