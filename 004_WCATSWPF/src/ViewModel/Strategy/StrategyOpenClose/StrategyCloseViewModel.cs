/*
 * Drives the position-closing monitor. Positions are loaded from a dump into a
 * PositionCloseMonitorEngine, and default close conditions are read from the global system
 * parameters. The engine's trigger and clear events are turned into UniversalInstructions and
 * executed through UniversalAPI. Before a position is loaded or acted on, IsAlreadyClosing scans
 * the shared strategy instance collection under its lock, so a position that already has an
 * instance on this channel is skipped. When a new instance appears in that collection, its
 * position is taken out of the monitor. Defaults are edited in a modal dialog, saved back through
 * StrategyOpenCloseUtils and optionally applied to the monitor.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Threading;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Strategy.UniversalStrategyAPI;

namespace WCATSWPF.ViewModel.Strategy.StrategyOpenClose
{
    public class StrategyCloseViewModel : UniversalStrategyViewModel
    {
        #region Command

        private ICommand _SwitchApplyDefaultParamCommand;
        private ICommand _SetParamCommand;
        private ICommand _LoadParamFormFileCommand;

        /// <summary>
        /// Whether saved defaults are applied to the monitored positions on first load. It starts
        /// true and is replaced in OnFirstLoad by the stored setting.
        /// </summary>
        private bool _IsApplyDefaultParamCheck = true;
        public bool IsApplyDefaultParamCheck
        {
            get { return _IsApplyDefaultParamCheck; }
            set
            {
                if (_IsApplyDefaultParamCheck != value)
                {
                    _IsApplyDefaultParamCheck = value;
                    OnPropertyChanged("IsApplyDefaultParamCheck");
                }
            }
        }

        public ICommand SwitchApplyDefaultParamCommand
        {
            get
            {
                if (_SwitchApplyDefaultParamCommand == null)
                {
                    _SwitchApplyDefaultParamCommand = new RelayCommand(
                        param =>
                        {
                            // Toggles first, then writes "1" or "0" under the same key that
                            // OnFirstLoad reads with a default of "1", so the choice is kept
                            // across sessions.
                            IsApplyDefaultParamCheck = !IsApplyDefaultParamCheck;
                            {
                                var list = new List<SystemParamValueField>();
                                WHelper.AddToSaveSystemParamValueField(list, SettingConst.StrategyOpenClose_CloseParam_LoadDefaultCheck
                                    , IsApplyDefaultParamCheck ? "1" : "0");
                                WHelper.SaveSystemParamValueField(list);
                            }
                        }
                        );
                }
                return _SwitchApplyDefaultParamCommand;
            }
        }
        public ICommand SetParamCommand
        {
            get
            {
                if (_SetParamCommand == null)
                {
                    _SetParamCommand = new RelayCommand(
                        param =>
                        {
                            ShowDefaultParamWindow();
                        }
                        );
                }
                return _SetParamCommand;
            }
        }
        public ICommand LoadParamFormFileCommand
        {
            get
            {
                if (_LoadParamFormFileCommand == null)
                {
                    _LoadParamFormFileCommand = new RelayCommand(
                        param =>
                        {
                            LoadParamFromFile();
                        }
                        );
                }
                return _LoadParamFormFileCommand;
            }
        }
        private void LoadParamFromFile()
        {
            // filePath starts empty, so the file dialog is always shown. Cancelling it leaves the
            // path empty, and nothing is read.
            string filePath = String.Empty;
            if (String.IsNullOrEmpty(filePath))
            {
                var openFileDialog = new OpenFileDialog();
                openFileDialog.Filter = "CSV Files (.csv)|*.csv|All Files (*.*)|*.*";
                openFileDialog.FilterIndex = 1;
                openFileDialog.Multiselect = false;
                if (openFileDialog.ShowDialog() == DialogResult.OK)
                {
                    filePath = openFileDialog.FileName;
                }
            }
            if (!String.IsNullOrEmpty(filePath))
            {
                try
                {
                    // Reading the file and filling the monitor share one try block, so a failure
                    // in either ends in the same message box, which shows the exception text.
                    var reader = new StrategyCloseParamReader();
                    var paramDict = reader.ReadParamFile(filePath);
                    Monitor.FillParams(paramDict);
                }
                catch (Exception ex)
                {
                    MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_FailedToLoadParameterFile", WordsType.FirstUpper | WordsType.Colon) + ex.Message, ResourcesHelper.GetResource("Res_Remind"));
                }
            }
        }
        /// <summary>
        /// Opens a modal editor seeded with the currently saved defaults: both the per-position
        /// StrategyCloseParam and the total PositionTotalCloseCondition.
        /// </summary>
        private void ShowDefaultParamWindow()
        {
            var settingViewModel = new StrategyCloseParamSettingViewModel();
            StrategyCloseParam param = new StrategyCloseParam();
            StrategyOpenCloseUtils.LoadCloseParamFromDefault(param);
            settingViewModel.InitSettingParam(param);

            PositionTotalCloseCondition totalParam = new PositionTotalCloseCondition();
            StrategyOpenCloseUtils.LoadTotalCloseParamFromDefault(totalParam);
            settingViewModel.InitTotalParam(totalParam);

            var window = new DefaultWindow
            {
                Title = ResourcesHelper.GetResource("Res_SettingTheDefaultParametersForClearance"),
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                ShowInTaskbar = false,
                Owner = System.Windows.Application.Current.MainWindow,
                Width = 1350,
                Height = 740,
                Content = settingViewModel,
                ResizeMode = ResizeMode.NoResize,
            };
            settingViewModel.RequestClosing += (o, e) =>
            {
                window.Close();
            };
            // On confirm, both parameter sets are saved as the new defaults first. Only a Yes
            // answer also pushes them into the monitor, so No changes the stored defaults but not
            // the running positions.
            settingViewModel.ConfirmEvent += (o, e) =>
            {
                var param = settingViewModel.GetSettingParam();
                StrategyOpenCloseUtils.SaveCloseParamToDefault(param);

                var totalParam = settingViewModel.GetTotalParam();
                StrategyOpenCloseUtils.SaveTotalCloseParamToDefault(totalParam);

                var ret = MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_TheDefaultParametersHaveBeenSetWhetherToApplyDefaultParametersTo"), ResourcesHelper.GetResource("Res_Remind"), System.Windows.MessageBoxButton.YesNo, true, false);
                if (ret == System.Windows.MessageBoxResult.Yes)
                {
                    Monitor.FillAllWithSameParam(param);
                    Monitor.TotalCloseCondition = totalParam;
                }

            };
            // ShowDialog blocks until the window is closed, which the view model's RequestClosing
            // event triggers.
            window.ShowDialog();
        }

        #endregion
        /// <summary>
        /// Engine holding the monitored positions and their conditions; its TriggerEvent and
        /// ClearEvent are hooked in the constructor.
        /// </summary>
        public PositionCloseMonitorEngine Monitor { get; set; } = new PositionCloseMonitorEngine();

        public StrategyCloseViewModel(string sourceChannel)
            : base(sourceChannel, false, false)
        {
            Monitor.TriggerEvent += Monitor_TriggerEvent;
            Monitor.ClearEvent += Monitor_ClearEvent;
            Layout_IsBottomSideVisible = true;

            // The instance collection is watched only if it raises change notifications; otherwise
            // a newly started instance does not remove its position from the monitor.
            var collectionEvent = InstanceView.SourceCollection as INotifyCollectionChanged;
            if (collectionEvent != null)
            {
                collectionEvent.CollectionChanged +=
                    new NotifyCollectionChangedEventHandler(AccountClosePositionViewModel_CollectionChanged);
            }
        }

        protected override void RefreshGroup()
        {
        }
        /// <summary>
        /// Positions are loaded first, then defaults. The per-position close parameters are applied
        /// only when the stored check setting is "1", which is also the value used when the setting
        /// is unset. The total close condition is loaded in every case.
        /// </summary>
        protected override void OnFirstLoad(object param)
        {
            base.OnFirstLoad(param);

            LoadPositions();

            this.IsApplyDefaultParamCheck = GetParam(SettingConst.StrategyOpenClose_CloseParam_LoadDefaultCheck, "1")  == "1" ? true : false;
            {
                if (IsApplyDefaultParamCheck)
                {
                    StrategyCloseParam closeParam = new StrategyCloseParam();
                    StrategyOpenCloseUtils.LoadCloseParamFromDefault(closeParam);
                    Monitor.FillAllWithSameParam(closeParam);
                }
                var totalParam = new PositionTotalCloseCondition();
                StrategyOpenCloseUtils.LoadTotalCloseParamFromDefault(totalParam);
                Monitor.TotalCloseCondition = totalParam;
            }
        }

        /// <summary>
        /// On Add, each added item that is a StrategyInstanceViewModel on this channel has its
        /// position taken out of the monitor.
        /// </summary>
        void AccountClosePositionViewModel_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only Add actions are handled; removals and resets do not put positions back into the
            // monitor.
            if (e.Action == NotifyCollectionChangedAction.Add && e.NewItems != null)
            {
                foreach (var newItem in e.NewItems)
                {
                var instance = newItem as StrategyInstanceViewModel;
                if (instance != null && instance.SourceChannel == SourceChannel)
                {
                    // The removal is queued with BeginInvoke, so it runs asynchronously on the UI
                    // dispatcher rather than inside the collection-change notification.
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(
                        () =>
                        {
                            Monitor.RemovePosition(instance.AccountType, instance.Account, instance.SymbolFull);
                        }
                        ));

                }
                }
            }
        }

        /// <summary>
        /// Handles one position's trigger. If an instance with the same account type, account and
        /// symbol already exists on this channel, nothing is sent. Otherwise one instruction, built
        /// from the item's own strategy type and parameters, is executed. A non-empty message goes
        /// to both the event log and the local alerts.
        /// </summary>
        private void Monitor_TriggerEvent(PositionMonitorItemEx obj, string msg)
        {
            if (IsAlreadyClosing(obj.AcctType, obj.Account, obj.SymbolFull))
            {
                //已经在平仓了
                return;
            }

            UniversalAPI.ExecuteInstruction(CreateInstruction(obj));

            if (!String.IsNullOrEmpty(msg))
            {
                WHelper.AppendEventLog(LogLevel.Info, msg);
                ViewModel.Other.ClientAlertManager.Singleton.AppendLocalAlert(msg);
            }

        }
        /// <summary>
        /// Handles a batch clear. Items that are already being closed are dropped. Every remaining
        /// item is sent as a single-order instruction using the shared parameter set built below,
        /// and the instructions are executed in sequence.
        /// </summary>
        private void Monitor_ClearEvent(IEnumerable<PositionMonitorItemEx> items, string msg)
        {
            if (items == null || items.Count() == 0)
            {
                return;
            }
            var keepItems = items.Where(x => !IsAlreadyClosing(x.AcctType, x.Account, x.SymbolFull)).ToList();
            if (keepItems.Count == 0)
            {
                //已经在平仓了
                return;
            }

            // One parameter object serves the whole batch, and each instruction gets its own
            // conversion through FromSingleOrderParam. OrderPrice is NaN, the auto-cancel time is
            // 5 and NumReplace is 0.
            SingleOrderStrategyParamViewModel param = new SingleOrderStrategyParamViewModel();
            param.OrderPrice = double.NaN;
            param.PriceType = "18";
            param.PriceOffsetPercent = 0;
            param.PriceOffset = 0;
            param.ReplacePriceType = "18";
            param.ReplacePriceOffsetPercent = 0;
            param.ReplacePriceOffset = 0;
            param.AutoCancelSec = 5;
            param.NumReplace = 0;
            param.AllowPendingLastOrder = true;

            var ints = keepItems.Select(x =>
            {
                var inst = CreateInstruction(x);
                inst.StrategyType = UniversalUtils._SingleOrder_TypeKey;
                inst.Param = UniversalUtils.FromSingleOrderParam(param);
                return inst;
            }).Where(x => x != null).ToList();
            UniversalAPI.SequenceExecuteInstructions(ints);

            if (!String.IsNullOrEmpty(msg))
            {
                WHelper.AppendEventLog(LogLevel.Info, msg);
                ViewModel.Other.ClientAlertManager.Singleton.AppendLocalAlert(msg);
            }

        }

        /// <summary>
        /// Returns the enabled quantity of the first position in the account's copied position list
        /// whose symbol equals symbolFull, or 0 when the account holds no such position. Stock and
        /// credit accounts return the same field as all other account types.
        /// </summary>
        private long GetTargetQty(string acctType, string account, string symbolFull)
        {
            List<ModelStockAccount> stkAccts = WHelper.GetStockAccts(acctType, account);
            var positions = CATSBizManager.GetInstance().GetCatsAcctManager().GetAcctPositonCopy(acctType, account);
            foreach (CATSBizTradeAcctPosition pos in positions)
            {
                if (pos.m_strSymbol == symbolFull)
                {
                    if (CATSBizBase.IsStockAcct(acctType) || CATSBizBase.IsCreditAcct(acctType)) //股票账户
                    {
                        WHelper.IsMainStockPos(stkAccts, pos); //是否主股东证账户
                        return pos.m_nEnabledQty;
                    }

                    return pos.m_nEnabledQty;
                }
            }
            return 0;
        }

        /// <summary>
        /// Returns null for a null item. Otherwise TradeSide is "2" and TargetQty comes from
        /// GetTargetQty at the moment of the call, so it reflects the account's enabled quantity
        /// when the event fires, not when the position was loaded.
        /// </summary>
        private UniversalInstruction CreateInstruction(PositionMonitorItemEx item)
        {
            if (item == null)
            {
                return null;
            }

            var targetQty = GetTargetQty(item.AcctType, item.Account, item.SymbolFull);
            UniversalInstruction inst = new UniversalInstruction
            {
                SourceChannel = this.SourceChannel,
                AcctType = item.AcctType,
                Account = item.Account,
                SymbolFull = item.SymbolFull,
                TradeSide = "2",
                TargetQty = targetQty.ToString(),
                StrategyType = item.StrategyType,
                Param = item.StrategyParam,
            };

            return inst;
        }

        /// <summary>
        /// Each dump key is split on '_' into account type, account, symbol and a fourth field
        /// converted with ToInt(-1). Keys need at least four parts for this indexing. Positions
        /// that already have a closing instance on this channel are not added.
        /// </summary>
        public void LoadPositions()
        {
            var loaddump = new PositionDump();
            loaddump.DoDump((ret) =>
            {
                var data = loaddump.LoadDump();
                foreach (var kv in data)
                {
                    var strs = kv.Key.Split('_');
                    if (IsAlreadyClosing(strs[0], strs[1], strs[2]))
                    {
                        continue;
                    }
                    Monitor.AppendPosition(strs[0], strs[1], strs[2], strs[3].ToInt(-1), kv.Value);
                }
            });
        }

        #region private

        /// <summary>
        /// Enumerates while holding the instance view's SyncObject, so the scan does not interleave
        /// with changes made under the same lock. A match needs the same source channel, account
        /// type, account and symbol.
        /// </summary>
        private bool IsAlreadyClosing(string acctType, string acct, string symbol)
        {
            lock (InstanceView.SyncObject)
            {
                foreach (StrategyInstanceViewModel item in InstanceView.SourceCollection)
                {
                    if (item.SourceChannel == this.SourceChannel
                        && item.AccountType == acctType && item.Account == acct && item.SymbolFull == symbol)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Returns the global system parameter stored under key, or defaultValue when the key is
        /// absent.
        /// </summary>
        private static String GetParam(string key, String defaultValue = "")
        {
            var sysParams = GlobalHelper.GetInstance().GlobalSystemParam;
            return sysParams.ContainsKey(key) ? sysParams[key] : defaultValue;
        }

        #endregion

        #region override and interface

        /// <summary>
        /// If the engine is still monitoring when the view is removed, its start/stop toggle
        /// command is executed to stop it, and the user is told that monitoring stopped.
        /// </summary>
        public override void RemovedFromeFrame()
        {
            base.RemovedFromeFrame();
            if (Monitor != null && Monitor.IsMonitoring)
            {
                Monitor.StartStopMonitorCommand.Execute(null);
                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_StoppedMonitoring"), ResourcesHelper.GetResource("Res_Remind"));
            }
        }

        #endregion

    }
}
