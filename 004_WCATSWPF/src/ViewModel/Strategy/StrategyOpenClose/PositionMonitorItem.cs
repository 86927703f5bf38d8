/*
 * Models one monitored position with its take-profit and stop-loss conditions, plus an extended
 * view model that adds bindable price, rate and strategy fields and two dialog commands.
 * PositionMonitorItem keeps the raw position fields and two condition lists, and CheckCondition
 * scans them against a rate. PositionMonitorItemEx turns its StrategyType key into a display name
 * and decodes StrategyParam into a parameter view for display. It round-trips the conditions
 * through StrategyCloseParam: BuildCloseParam seeds the settings dialog, and ApplyCloseParam
 * writes back what the user confirms.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Strategy.UniversalStrategyAPI;
using WCATSWPF.ViewModel.Strategy.Algo;
using WCATSWPF.ViewModel;
namespace WCATSWPF.ViewModel.Strategy.StrategyOpenClose
{
    /// <summary>
    /// These fields are plain auto-properties with no change notification; only the properties
    /// added in PositionMonitorItemEx raise PropertyChanged.
    /// </summary>
    public class PositionMonitorItem : BindableBase
    {
        public string AcctType { get; set; } = string.Empty;

        public string Account { get; set; } = string.Empty;

        public string SymbolFull { get; set; } = string.Empty;

        /// <summary>
        /// NaN marks an unknown cost, which PriceString shows as --.
        /// </summary>
        public double CostPrice { get; set; } = double.NaN;

        public int PositionQty { get; set; }

        /// <summary>
        /// ApplyCloseParam fills this list with two entries and LossConditions with one, and any of
        /// them may be null.
        /// </summary>
        public ObservableCollection<PositionCloseCondition> ProfitConditions { get; set; } = new ObservableCollection<PositionCloseCondition>();

        public ObservableCollection<PositionCloseCondition> LossConditions { get; set; } = new ObservableCollection<PositionCloseCondition>();

        /// <summary>
        /// Returns true as soon as any take-profit condition, then any stop-loss condition, is met
        /// for the rate. A null profit entry is skipped; a null loss entry ends the check with
        /// false, even if later entries would match.
        /// </summary>
        public bool CheckCondition(double rate)
        {
            // Profit entries are checked first with high: true, so a met profit condition returns
            // true even when a loss condition would also be met. Empty lists yield false.
            foreach (var singleCondition in ProfitConditions)
            {
                if (singleCondition == null)
                {
                    continue;
                }
                if (singleCondition.CheckCondition(rate, high: true))
                {
                    return true;
                }
            }
            foreach (var singleCondition in LossConditions)
            {
                if (singleCondition == null)
                {
                    return false;
                }
                if (singleCondition.CheckCondition(rate, high: false))
                {
                    return true;
                }
            }
            return false;
        }
    }

    public class PositionMonitorItemEx : PositionMonitorItem
    {
        /// <summary>
        /// Starts as a UIPrice holding NaN. The setter raises LastPrice only when the new value
        /// differs by the != comparison.
        /// </summary>
        private UIPrice _LastPrice = new UIPrice(double.NaN);

        public UIPrice LastPrice
        {
            get
            {
                return _LastPrice;
            }
            set
            {
                if (_LastPrice != value)
                {
                    _LastPrice = value;
                    OnPropertyChanged("LastPrice");
                }
            }
        }

        /// <summary>
        /// Follows the same pattern as LastPrice, raising ProfitRate.
        /// </summary>
        private UIPrice _ProfitRate = new UIPrice(double.NaN);

        public UIPrice ProfitRate
        {
            get
            {
                return _ProfitRate;
            }
            set
            {
                if (_ProfitRate != value)
                {
                    _ProfitRate = value;
                    OnPropertyChanged("ProfitRate");
                }
            }
        }

        private string _StrategyType = string.Empty;

        public string StrategyType
        {
            get
            {
                return _StrategyType;
            }
            set
            {
                if (_StrategyType != value)
                {
                    _StrategyType = value;
                    OnPropertyChanged("StrategyType");

                    // StrategyTypeName has a private setter and is derived only here, so it
                    // follows every change of StrategyType.
                    WCATSWPF.ViewModel.StrategyType? strategyType = UniversalUtils.GetInstructionType(_StrategyType, "2");

                    if (strategyType.HasValue)
                    {
                        // Buy scan orders are named as the sell scan order type, matching how the
                        // settings dialog treats them. A key that does not map clears the name.
                        if (strategyType.Value == WCATSWPF.ViewModel.StrategyType.Buy_ScanOrder)
                        {
                            strategyType = WCATSWPF.ViewModel.StrategyType.Sell_ScanOrder;
                        }
                        StrategyTypeName = StrategyInstanceViewModel.GetStrategyName(strategyType.Value).GetResource();
                    }
                    else
                    {
                        StrategyTypeName = string.Empty;
                    }
                }
            }
        }

        /// <summary>
        /// Stays null until StrategyType first changes.
        /// </summary>
        private string _StrategyTypeName;

        public string StrategyTypeName
        {
            get
            {
                return _StrategyTypeName;
            }
            private set
            {
                if (_StrategyTypeName != value)
                {
                    _StrategyTypeName = value;
                    OnPropertyChanged("StrategyTypeName");
                }
            }
        }

        private string _StrategyParam = string.Empty;

        public string StrategyParam
        {
            get
            {
                return _StrategyParam;
            }
            set
            {
                if (_StrategyParam != value)
                {
                    _StrategyParam = value;
                    OnPropertyChanged("StrategyParam");
                }
            }
        }
        /// <summary>
        /// Created on first access and reused afterwards.
        /// </summary>
        private System.Windows.Input.ICommand _ViewStrategyParamCommand;
        public System.Windows.Input.ICommand ViewStrategyParamCommand
        {

            get
            {
                if (_ViewStrategyParamCommand == null)
                {
                    _ViewStrategyParamCommand = new WCATSWPF.Common.RelayCommand(param =>
                    {
                        object vm = null;

                        // Decodes the current StrategyParam according to its type key into the
                        // object the dialog displays, again treating buy scan orders as sell scan
                        // orders.
                        WCATSWPF.ViewModel.StrategyType? instrType = UniversalUtils.GetInstructionType(StrategyType, "2");
                        if (instrType.HasValue)
                        {
                            var strategyType = instrType.Value == WCATSWPF.ViewModel.StrategyType.Buy_ScanOrder
                                ? WCATSWPF.ViewModel.StrategyType.Sell_ScanOrder
                                : instrType.Value;

                            switch (strategyType)
                            {
                                // Algo parameters are shown as the object ToAlgoParam returns.
                                case WCATSWPF.ViewModel.StrategyType.Alog:
                                    {
                                        var algoParam = UniversalUtils.ToAlgoParam(StrategyParam);
                                        vm = algoParam;
                                    }
                                    break;
                                case WCATSWPF.ViewModel.StrategyType.Buy_ScanOrder:
                                case WCATSWPF.ViewModel.StrategyType.Sell_ScanOrder:
                                    {
                                        // Scan order text is parsed as SPMC and copied into a new
                                        // SPParamViewModel for display.
                                        var sp = UniversalUtils.ToSPParam(StrategyParam, SPParamType.SPMC);
                                        var spMonitor = new SPParamViewModel(SPParamType.SPMC, new FocusManagerLogicBox());
                                        sp.CopyTo(spMonitor);

                                        vm = spMonitor;
                                    }
                                    break;
                                case WCATSWPF.ViewModel.StrategyType.SingleOrder:
                                    {
                                        // Single-order parameters are copied into the Ex view
                                        // model that the dialog template displays.
                                        var so = UniversalUtils.ToSingleOrderParam(StrategyParam);
                                        SingleOrderStrategyParamViewModelEx so2 = new SingleOrderStrategyParamViewModelEx();
                                        so.CopyTo(so2);
                                        vm = so2;
                                    }
                                    break;
                                // Other types leave vm null and fall through to the reminder
                                // message.
                                default:
                                    break;
                            }
                        }

                        if (vm != null)
                        {
                            // Wraps vm in ContentViewModel, shown through the
                            // _ContentViewModelDataTemplate2 resource. RequestClose closes the
                            // window.
                            var contentVM = new ContentViewModel(vm);
                            DefaultWindow w = new DefaultWindow
                            {
                                Title = "Res_Check".GetResource() + "Res_Parameters".GetResource(),
                                ShowInTaskbar = false,
                                ResizeMode = ResizeMode.NoResize,
                                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                                Owner = System.Windows.Application.Current.MainWindow,
                                Width = 480,
                                Height = 500,
                                Content = contentVM,
                                ContentTemplate = System.Windows.Application.Current.Resources["_ContentViewModelDataTemplate2"] as System.Windows.DataTemplate
                            };

                            contentVM.RequestClose += (sender, e) => w.Close();

                            // The dialog is modal, so the command returns only after the window
                            // closes.
                            w.ShowDialog();
                        }
                        else
                        {
                            MessageBoxUtils.WPFMessageBox.Show("Res_CorrectParameterIsNotSetUpYet".GetResource(), "Res_Remind".GetResource(), true);
                        }
                    });
                }

                return _ViewStrategyParamCommand;
            }
        }

        private System.Windows.Input.ICommand _SetParamCommand;
        public System.Windows.Input.ICommand SetParamCommand
        {

            get
            {
                if (_SetParamCommand == null)
                {
                    _SetParamCommand = new WCATSWPF.Common.RelayCommand(param =>
                    {
                        var vm = new StrategyCloseParamSettingViewModel();
                        // The editor starts from a StrategyCloseParam built by BuildCloseParam.
                        // This item changes only when ApplyCloseParam runs on confirm.
                        vm.InitSettingParam(BuildCloseParam());
                        var window = new DefaultWindow
                        {
                            Title = "Res_SetTheTargetClearanceParameters".GetResource(),
                            WindowStartupLocation = WindowStartupLocation.CenterScreen,
                            ShowInTaskbar = false,
                            Owner = System.Windows.Application.Current.MainWindow,
                            Width = 1350,
                            Height = 700,
                            Content = vm,
                            ResizeMode = ResizeMode.NoResize,
                        };
                        vm.RequestClosing += (o, e) => window.Close();
                        // ConfirmCommand raises this event before closing the dialog, so the
                        // settings are read and applied while the editor still exists. Among the
                        // code shown, only ConfirmCommand raises ConfirmEvent, so any other way of
                        // closing applies nothing.
                        vm.ConfirmEvent += (o, e) =>
                        {
                            this.ApplyCloseParam(vm.GetSettingParam());
                        };
                        window.ShowDialog();
                    });
                }

                return _SetParamCommand;
            }
        }

        #region // internal 方法

        /// <summary>
        /// Carries only the first two profit entries and the first loss entry. Extra entries are
        /// ignored, and a missing or null entry leaves that property null. For example,
        /// ProfitConditions with one entry sets ProfitCondition1 and leaves ProfitCondition2 null.
        /// </summary>
        private StrategyCloseParam BuildCloseParam()
        {
            var closeParam = new StrategyCloseParam();
            closeParam.StrategyType = StrategyType;
            closeParam.StrategyParam = StrategyParam;
            if (ProfitConditions.Count > 0)
            {
                closeParam.ProfitCondition1 = ProfitConditions[0] != null ? ProfitConditions[0].Clone() : null;
            }
            if (ProfitConditions.Count > 1)
            {
                closeParam.ProfitCondition2 = ProfitConditions[1] != null ? ProfitConditions[1].Clone() : null;
            }
            if (LossConditions.Count > 0)
            {
                closeParam.LossCondition = LossConditions[0] != null ? LossConditions[0].Clone() : null;
            }
            return closeParam;
        }
        private void ApplyCloseParam(StrategyCloseParam closeParam)
        {
            // A null argument leaves the item unchanged.
            if (closeParam == null)
            {
                return;
            }
            // Assigning through the property setter also refreshes StrategyTypeName.
            this.StrategyType = closeParam.StrategyType;
            this.StrategyParam = closeParam.StrategyParam;
            // Lists are rebuilt with exactly two profit entries and one loss entry; these may be
            // null, which CheckCondition skips in the profit list.
            ProfitConditions.Clear();
            ProfitConditions.Add(closeParam.ProfitCondition1);
            ProfitConditions.Add(closeParam.ProfitCondition2);
            LossConditions.Clear();
            LossConditions.Add(closeParam.LossCondition);
        }

        /// <summary>
        /// Computed on every read, with no change notification of its own.
        /// </summary>
        public string PriceString
        {
            get
            {
                // A NaN cost shows as --. Otherwise the n format uses the symbol's price
                // precision, or two decimals when there is no symbol. For example, 1234.5 with n2
                // gives 1,234.50 under a culture that groups digits with commas.
                if (double.IsNaN(CostPrice))
                {
                    return "--";
                }
                else
                {
                    if(!string.IsNullOrEmpty(this.SymbolFull))
                        return CostPrice.ToString(string.Format("n{0}", WCATSWPF.Helper.WHelper.GetPricePrecision(this.SymbolFull)));
                    else
                        return CostPrice.ToString("n2");
                }
                
            }
        }
        #endregion
    }
}
