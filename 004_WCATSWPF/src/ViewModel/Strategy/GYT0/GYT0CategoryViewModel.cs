/*
 * Holds the category-level view model for a family of T0 strategy types. It opens dialogs for
 * white-list editing, fee settings and back-testing, pushes white-list and fee changes to every
 * instance of its StrategyType, and runs a scheduled CSV export. IsAutoExport reads a stored
 * enable flag: turning it on goes through ShowDlg, turning it off saves directly, and both paths
 * end in AddParam. AddParam's completion callback calls DoCsv again when the flag really flipped.
 * DoCsv keeps one TaskSchedulerEx whose callback writes a Pnl and a Stats CSV on the UI thread,
 * then posts a local alert.
 */
using CATSBizManager_CSharp;
using MessageBoxUtils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.Model;
using WCATSWPF.Utils;
using WCATSWPF.View;
using WCATSWPF.ViewModel.Other;
using WCATSWPF.ViewModel.Strategy.QUADAVIK;

namespace WCATSWPF.ViewModel.Strategy.GYT0
{
    /// <summary>
    /// Each instance serves one StrategyType handed to the base constructor. Nearly every member
    /// branches on that value through parallel if/else chains. A type with no branch falls through
    /// to generic behaviour: no running check before white-list edits, auto-export reported as off,
    /// "Pnl"/"Stats" file prefixes and the DTrade default folder.
    /// </summary>
    public class GYT0CategoryViewModel : DataGridStrategyCategoryViewModel
    {
        /// <summary>
        /// 设置白名单命令
        /// </summary>
        private ICommand _SetWhiteListCommand;
        public ICommand SetWhiteListCommand
        {
            get
            {
                // The ?? operator builds the RelayCommand only while the field is still null.
                // Every later read returns the same object, so all bindings share one command and
                // one set of lambdas.
                _SetWhiteListCommand = _SetWhiteListCommand ?? new RelayCommand(
                    param =>
                    {
                        //策略运行期间，不可以修改白名单
                        if (StrategyType == StrategyType.GYT0Plus 
                            || StrategyType == StrategyType.TLT0
                            || StrategyType == StrategyType.TLT0_ZY
                            || StrategyType == StrategyType.LHHJT0
                            || StrategyType == StrategyType.HXT0
                            || StrategyType == StrategyType.YLT0
                            || StrategyType == StrategyType.ZCETFT0
                            || StrategyType == StrategyType.ZCT0
                            || StrategyType == StrategyType.KFT0
                            || StrategyType == StrategyType.QNDT0
                            || StrategyType == StrategyType.XTT0
                            || StrategyType == StrategyType.FTT0
                            || StrategyType == StrategyType.HXSTableT0
                            || StrategyType == StrategyType.KFPlusT0
                            || StrategyType == StrategyType.XHT0
                            || StrategyType == StrategyType.JGT0
                            || StrategyType == StrategyType.KFGYT0
                            || StrategyType == StrategyType.KFGYPlusT0
                            || StrategyType == StrategyType.SYWT0
                            )
                        {
                            // HasRunningInstance looks at every instance of this StrategyType, not
                            // only the selected one. A single instance in the Executing status is
                            // enough to block the edit.
                            if (HasRunningInstance())
                            {
                                // The early return after the message box means no dialog and no
                                // view model are created when the edit is refused.
                                WPFMessageBox.Show("策略运行期间不允许修改白名单", ResourcesHelper.GetResource("Res_Remind"), true);
                                return;
                            }
                        }
                        // The dialog view model gets the same StrategyType, so it reads and edits
                        // the white list of this category only.
                        GYT0WhiteListSetViewModel vm = new GYT0WhiteListSetViewModel(StrategyType);
                        // Owner plus CenterOwner places the dialog over the main window. Leaving
                        // it out of the taskbar and fixing the size keeps it a plain 600 by 570
                        // modal box.
                        Window window = new DefaultWindow
                        {
                            Title = ResourcesHelper.GetResource("Res_WhitelistManagement"),
                            ShowInTaskbar = false,
                            ResizeMode = ResizeMode.NoResize,
                            WindowStartupLocation = WindowStartupLocation.CenterOwner,
                            Owner = Application.Current.MainWindow,
                            Width = 600,
                            Height = 570,
                            Content = vm
                        };
                        // The white list is loaded from the window's Loaded event rather than
                        // right after construction, so the load starts only once the dialog
                        // content is in place.
                        window.Loaded += (o, e) =>
                        {
                            vm.LoadWhiteList();
                        };
                        // RequestClose lets the dialog view model close its window without holding
                        // a reference to it. Without this handler the view model would have no way
                        // to end ShowDialog.
                        vm.RequestClose += (o, e) =>
                        {
                            window.Close();
                        };
                        // ShowDialog blocks this command until the window closes. Nothing here
                        // refreshes instances afterwards; that work is left to the
                        // WhiteListUpdateEvent subscription made in initWhiteList.
                        window.ShowDialog();
                    },
                    param =>
                    {
                        // The command can always execute. The running-instance rule is checked
                        // inside the execute action instead, so the user gets a message box rather
                        // than a disabled control.
                        return true;
                    });

                return _SetWhiteListCommand;
            }
        }
        /// <summary>
        /// 设置收费项
        /// </summary>
        private ICommand _SetFeeInfoCommand;
        public ICommand SetFeeInfoCommand
        {
            get
            {
                // Built once through ??, so repeated binding reads do not attach fresh handlers.
                _SetFeeInfoCommand = _SetFeeInfoCommand ?? new RelayCommand(
                    param =>
                    {
                        // The fee dialog is scoped to this StrategyType, matching the
                        // QueryFeeInfos call made in the constructor.
                        GYT0FeeInfoSettingViewModel vm = new GYT0FeeInfoSettingViewModel(StrategyType);
                        // Modal dialog owned by the main window. Its size depends on the UI
                        // language: 350 by 450 when IsChs is true, and 430 by 500 otherwise, which
                        // leaves room for the longer non-Chinese labels.
                        Window window = new DefaultWindow
                        {
                            Title = ResourcesHelper.GetResource("Res_SetTransactionRate"),
                            ShowInTaskbar = false,
                            ResizeMode = ResizeMode.NoResize,
                            WindowStartupLocation = WindowStartupLocation.CenterOwner,
                            Owner = Application.Current.MainWindow,
                            Width = (LocalizationHelper.Singleton.IsChs ? 350 : 430),
                            Height = (LocalizationHelper.Singleton.IsChs ? 450 : 500),
                            Content = vm
                        };
                        // Each SaveEvent from the dialog pushes the fee settings to every instance
                        // of this type through UpdateFeeInfo. If the dialog raises the event
                        // twice, both saves are pushed.
                        vm.SaveEvent += (o, e) =>
                        {
                            UpdateFeeInfo();
                        };
                        vm.RequestClose += (o, e) =>
                        {
                            window.Close();
                        };
                        // ShowDialog returns only after RequestClose has closed the window, or
                        // after the user closes it.
                        window.ShowDialog();
                    },
                    param =>
                    {
                        return true;
                    });

                return _SetFeeInfoCommand;
            }
        }

        /// <summary>
        /// Cached back-test command; unlike the two commands above, it is created without a
        /// canExecute delegate.
        /// </summary>
        private ICommand _BackTestCommand;
        public ICommand BackTestCommand
        {
            get
            {
                // Lazily created through ?? like the other commands. Each execution still builds a
                // new window and view model.
                _BackTestCommand = _BackTestCommand ?? new RelayCommand(
                    param =>
                    {
                        // A fresh back-test view model for this StrategyType on every execution,
                        // so no state carries over between windows.
                        GYT0MockBackTestViewModel vm = new GYT0MockBackTestViewModel(StrategyType);
                        // This window has no Owner, is centred on the screen and appears in the
                        // taskbar. Show, not ShowDialog, returns at once, so several back-test
                        // windows can be open side by side with the main window.
                        Window window = new DefaultWindow
                        {
                            Title = ResourcesHelper.GetResource("Res_DtradeBacktest"),
                            WindowStartupLocation = WindowStartupLocation.CenterScreen,
                            ShowInTaskbar = true,
                            Width = 680,
                            Height = 600,
                            Content = vm,
                            ResizeMode = ResizeMode.NoResize
                        };
                        window.Show();
                    });

                return _BackTestCommand;
            }
        }

        /// <summary>
        /// Set once in the constructor and raised through UpdateProperty so bindings see the
        /// change.
        /// </summary>
        private bool _IsBackTestEnable = false;
        public bool IsBackTestEnable
        {
            get { return _IsBackTestEnable; }
            set
            {
                // UpdateProperty from the base class receives the field by ref together with the
                // property name used for change notification.
                UpdateProperty(ref _IsBackTestEnable, value, "IsBackTestEnable");
            }
        }

        /// <summary>
        /// True only for TLT0 and TLT0_ZY, computed at the end of the constructor.
        /// </summary>
        private bool _IsTLT0 = false;
        public bool IsTLT0
        {
            get { return _IsTLT0; }
            set
            {
                UpdateProperty(ref _IsTLT0, value, "IsTLT0");
            }
        }

        /// <summary>
        /// Currently selected sub-instance. The setter also wires the single-stop event of each
        /// newly selected sub-instance.
        /// </summary>
        private GYT0SubInstanceViewModel _CurrentSelectedSubInstance;
        public GYT0SubInstanceViewModel CurrentSelectedSubInstance
        {
            get { return _CurrentSelectedSubInstance; }
            set 
            { 
                // The inequality guard skips notification and wiring when the same object is
                // assigned again.
                if(_CurrentSelectedSubInstance != value)
                {
                    _CurrentSelectedSubInstance = value; 
                    OnPropertyChanged("CurrentSelectedSubInstance");
                    // A null selection clears the property but attaches nothing.
                    if(CurrentSelectedSubInstance != null)
                    {
                        // Attaching SingleStopComand means a stop of this single sub-strategy
                        // resets the editing state of the quantity area.
                        CurrentSelectedSubInstance.SingleStopComandEvent += SingleStopComand;
                    }
                }
            }
        }

        /// <summary>
        /// 单支策略停止时修改数量区域编辑区域状态
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SingleStopComand(object sender, EventArgs e)
        {
            // The as-cast yields null when nothing is selected or when the selected instance is
            // not a GYT0InstanceViewModel; in that case the event is ignored.
            var gyt0Instance = CurrentSelectedInstance as GYT0InstanceViewModel;
            if(gyt0Instance != null)
            {
                // The editing flag is cleared on whichever instance is CurrentSelectedInstance
                // when the event arrives.
                gyt0Instance.SubInstanceSelectionManager.IsEditingIteration = false;
            }
        }

        /// <summary>
        /// 15:02:00, used in two places: as the time argument given to TaskSchedulerEx in DoCsv and
        /// as the Time shown in the auto-export directory dialog.
        /// </summary>
        private static readonly TimeSpan StartTime = new TimeSpan(15, 2, 0);
        /// <summary>
        /// The default export folders are relative paths, so they resolve against the process's
        /// current directory. GYT0 and GYT0Plus use this first folder. The DoCsv fallback also uses
        /// it for any type without its own branch.
        /// </summary>
        private static readonly string _DefaultAutoExportCSVDir = @".\DTradeCsvExport";
        /// <summary>
        /// The remaining defaults apply only when the per-type configuration entry read with
        /// GetConfigByKey is null, empty or whitespace.
        /// </summary>
        private static readonly string _DefaultTLT0AutoExportCSVDir = @".\TLT0DTradeCsvExport";
        private static readonly string _DefaultTLT0ZYAutoExportCSVDir = @".\TLT0ZYDTradeCsvExport";
        private static readonly string _DefaultHJT0AutoExportCSVDir = @".\HJT0DTradeCsvExport";
        private static readonly string _DefaultHXT0AutoExportCSVDir = @".\HXT0DTradeCsvExport";
        private static readonly string _DefaultYLT0AutoExportCSVDir = @".\YLT0DTradeCsvExport";
        private static readonly string _DefaultZCETFT0AutoExportCSVDir = @".\ZCETFT0DTradeCsvExport";
        private static readonly string _DefaultZCT0AutoExportCSVDir = @".\ZCT0DTradeCsvExport";
        private static readonly string _DefaultKFT0AutoExportCSVDir = @".\KFDTradeCsvExport";
        private static readonly string _DefaultQNDT0AutoExportCSVDir = @".\QNDDTradeCsvExport";
        private static readonly string _DefaultXTT0AutoExportCSVDir = @".\XTDTradeCsvExport";
        private static readonly string _DefaultFTT0AutoExportCSVDir = @".\FTDTradeCsvExport";
        private static readonly string _DefaultHXSTableT0AutoExportCSVDir = @".\HXSTableDTradeCsvExport";
        private static readonly string _DefaultKFPlusT0AutoExportCSVDir = @".\KFPlusDTradeCsvExport";
        private static readonly string _DefaultXHT0AutoExportCSVDir = @".\XHDTradeCsvExport";
        private static readonly string _DefaultJGT0AutoExportCSVDir = @".\JGDTradeCsvExport";
        private static readonly string _DefaultKFGYT0AutoExportCSVDir = @".\KFGYDTradeCsvExport";
        private static readonly string _DefaultKFGYPlusT0AutoExportCSVDir = @".\KFGYPlusDTradeCsvExport";
        private static readonly string _DefaultSYWT0AutoExportCSVDir = @".\SYWDTradeCsvExport";
        /// <summary>
        /// Backs IsAutoExportEnabled. AddParam sets it to false while a setting save is pending,
        /// and the save's completion callback sets it back to true.
        /// </summary>
        protected bool _IsAutoExportEnabled = true;
        protected bool _IsAutoExportVisibility = true;
        /// <summary>
        /// The one live export scheduler for this view model. It stays null until DoCsv runs with
        /// true, and DoCsv disposes it before it is replaced or dropped.
        /// </summary>
        protected TaskSchedulerEx _TaskSchedulerEx;

        /// <summary>
        /// Per-object lock that serialises the export callbacks of this view model's scheduler, so
        /// two runs never pick file names or write at the same time.
        /// </summary>
        private readonly object WriteLock = new object();
        /// <summary>
        /// The constructor sets the back-test flag, queries fees, schedules export, starts the
        /// white-list load and sets IsTLT0. The white-list load is asynchronous, so construction
        /// can finish before the list arrives.
        /// </summary>
        public GYT0CategoryViewModel(StrategyType type) : base(type)
        {
            // Back-testing is offered only in a debug-version account and only for plain GYT0. For
            // example, GYT0Plus in a debug build still gets false.
            IsBackTestEnable = CATSAccountInfoAdapter.GetCATSAccountInfo().IsDebugVersion() && type == StrategyType.GYT0;
            // Fee information for this type is queried up front, before any fee dialog or export
            // runs.
            GYT0Utils.QueryFeeInfos(StrategyType);
            // The export schedule starts from the stored flag with doRunFirst true. Any exception
            // is swallowed so that a failed schedule does not stop the view model from being
            // built.
            try
            {
                DoCsv(IsAutoExport, true);
            }
            catch (Exception) { }

            // initWhiteList is async void. The constructor regains control at its first await and
            // cannot observe load failures.
            initWhiteList();

            // IsTLT0 is set last. A property-changed notification raised during construction
            // reaches only handlers that are already attached.
            IsTLT0 = type == StrategyType.TLT0 || type == StrategyType.TLT0_ZY;
        }

        /// <summary>
        /// 获取白名单信息
        /// </summary>
        private async void initWhiteList()
        {
            // The handler is attached before the load is awaited, so an update raised while the
            // load is in progress still triggers a refresh.
            GYT0Utils.GetInstance(StrategyType).WhiteListUpdateEvent += GYT0Utils_WhiteListUpdateEvent;
            await GYT0Utils.LoadWhiteList(StrategyType);
            // The refresh after the initial load runs through the dispatcher because the code
            // after the await may not resume on the UI thread. The instance view models are
            // refreshed there.
            await Application.Current.Dispatcher.BeginInvoke(() =>
            {
                UpdateWhiteList();
            });
        }

        /// <summary>
        /// 接收到白名单更新事件
        /// </summary>
        private void GYT0Utils_WhiteListUpdateEvent(object sender, EventArgs e)
        {
            // The update event can arrive on any thread. BeginInvoke queues the refresh on the UI
            // thread and returns without waiting for it.
            Application.Current.Dispatcher.BeginInvoke(() =>
            {
                UpdateWhiteList();
            });
        }

        /// <summary>
        /// 更新白名单
        /// </summary>
        private void UpdateWhiteList()
        {
            // Every instance of this StrategyType known to the factory is cast with as and asked
            // to refresh its participation data from the current white list.
            List<GYT0InstanceViewModel> instanceList = StrategyViewModelFactory.GetInstance().GetInstanceList(StrategyType).Select(x => x as GYT0InstanceViewModel).ToList();
            instanceList?.ForEach(x => x.UpdateParticipateInfos());
        }

        /// <summary>
        /// 是否有正在运行的实例
        /// </summary>
        /// <returns></returns>
        private bool HasRunningInstance()
        {
            // Collects all instances of this StrategyType from the factory in the same way as
            // UpdateWhiteList.
            List<GYT0InstanceViewModel> instanceList = StrategyViewModelFactory.GetInstance().GetInstanceList(StrategyType).Select(x => x as GYT0InstanceViewModel).ToList();
            if (instanceList != null)
            {
                // FirstOrDefault returns null when no instance is Executing, so the comparison
                // yields true if at least one instance is running.
                return instanceList.FirstOrDefault(x => x.Status == StrategyStatus.Executing) != null;
            }
            return false;
        }

        /// <summary>
        /// 修改收费项
        /// </summary>
        private void UpdateFeeInfo()
        {
            // Pushes the fee settings just saved in the fee dialog to every instance of this
            // StrategyType.
            List<GYT0InstanceViewModel> instanceList = StrategyViewModelFactory.GetInstance().GetInstanceList(StrategyType).Select(x => x as GYT0InstanceViewModel).ToList();
            instanceList?.ForEach(x => x.UpdateFeeInfo());
        }

        /// <summary>
        /// Exposes the in-progress state of a setting save. It reads false from the start of
        /// AddParam until the save completes, and notifies only on a real change.
        /// </summary>
        public bool IsAutoExportEnabled
        {
            get { return _IsAutoExportEnabled; }
            set
            {
                if (_IsAutoExportEnabled != value)
                {
                    _IsAutoExportEnabled = value;
                    OnPropertyChanged("IsAutoExportEnabled");
                }
            }
        }

        /// <summary>
        /// IsAutoExport has no backing field, so raising its change notification makes bindings
        /// read the stored flag again.
        /// </summary>
        private void RaiseIsAutoExportChanged()
        {
            OnPropertyChanged(nameof(IsAutoExport));
        }

        /// <summary>
        /// Read-only view of the stored per-type enable flag. Setting it does not store anything
        /// directly: true opens ShowDlg and false starts a save, and the visible value follows
        /// whatever ends up stored.
        /// </summary>
        public bool IsAutoExport
        {
            get
            {
                bool value = false;
                // GYT0 and GYT0Plus share one enable key. Every other listed type has its own key.
                if (StrategyType == StrategyType.GYT0 || StrategyType == StrategyType.GYT0Plus)
                {
                    // Only the exact string "1" counts as enabled; any other stored text reads as
                    // false.
                    value = GetParam(SettingConst.GUI_GYT0_AutoExportDTradePnlCsvEnable, "") == "1";
                }
                else if (StrategyType == StrategyType.TLT0)
                {
                    value = GetParam(SettingConst.GUI_TLT0_AutoExportDTradePnlCsvEnable, "") == "1";
                }
                else if(StrategyType == StrategyType.TLT0_ZY)
                {
                    value = GetParam(SettingConst.GUI_TLT0ZY_AutoExportDTradePnlCsvEnable, "") == "1";
                }
                else if (StrategyType == StrategyType.LHHJT0)
                {
                    value = GetParam(SettingConst.GUI_HJT0_AutoExportDTradePnlCsvEnable, "") == "1";
                }
                else if (StrategyType == StrategyType.HXT0)
                {
                    value = GetParam(SettingConst.GUI_HXT0_AutoExportDTradePnlCsvEnable, "") == "1";
                }
                else if (StrategyType == StrategyType.YLT0)
                {
                    value = GetParam(SettingConst.GUI_YLT0_AutoExportDTradePnlCsvEnable, "") == "1";
                }
                else if (StrategyType == StrategyType.ZCETFT0)
                {
                    value = GetParam(SettingConst.GUI_ZCETFT0_AutoExportDTradePnlCsvEnable, "") == "1";
                }
                else if (StrategyType == StrategyType.ZCT0)
                {
                    value = GetParam(SettingConst.GUI_ZCT0_AutoExportDTradePnlCsvEnable, "") == "1";
                }
                else if (StrategyType == StrategyType.KFT0)
                {
                    value = GetParam(SettingConst.GUI_KFT0_AutoExportDTradePnlCsvEnable, "") == "1";
                }
                else if (StrategyType == StrategyType.QNDT0)
                {
                    value = GetParam(SettingConst.GUI_QNDT0_AutoExportDTradePnlCsvEnable, "") == "1";
                }
                else if (StrategyType == StrategyType.XTT0)
                {
                    value = GetParam(SettingConst.GUI_XTT0_AutoExportDTradePnlCsvEnable, "") == "1";
                }
                else if (StrategyType == StrategyType.FTT0)
                {
                    value = GetParam(SettingConst.GUI_FTT0_AutoExportDTradePnlCsvEnable, "") == "1";
                }
                else if (StrategyType == StrategyType.HXSTableT0)
                {
                    value = GetParam(SettingConst.GUI_HXSTableT0_AutoExportDTradePnlCsvEnable, "") == "1";
                }
                else if (StrategyType == StrategyType.KFPlusT0)
                {
                    value = GetParam(SettingConst.GUI_KFPlusT0_AutoExportDTradePnlCsvEnable, "") == "1";
                }
                else if (StrategyType == StrategyType.XHT0)
                {
                    value = GetParam(SettingConst.GUI_XHT0_AutoExportDTradePnlCsvEnable, "") == "1";
                }
                else if (StrategyType == StrategyType.JGT0)
                {
                    value = GetParam(SettingConst.GUI_JGT0_AutoExportDTradePnlCsvEnable, "") == "1";
                }
                else if (StrategyType == StrategyType.KFGYT0)
                {
                    value = GetParam(SettingConst.GUI_KFGYT0_AutoExportDTradePnlCsvEnable, "") == "1";
                }
                else if (StrategyType == StrategyType.KFGYPlusT0)
                {
                    value = GetParam(SettingConst.GUI_KFGYPlusT0_AutoExportDTradePnlCsvEnable, "") == "1";
                }
                else if (StrategyType == StrategyType.SYWT0)
                {
                    value = GetParam(SettingConst.GUI_SYWT0_AutoExportDTradePnlCsvEnable, "") == "1";
                }
                // A type that matches no branch always reports false, so DoCsv never schedules an
                // export for it.
                return value;
            }
            set
            {
                // Exceptions from the dialog or the save are swallowed so that a binding write
                // never throws. The finally block still re-syncs the bound value.
                try
                {
                    // Enabling requires the user to choose a directory. ShowDlg saves "1" only
                    // when its view model raises SettingEvent; closing the dialog without it
                    // leaves the flag unchanged.
                    if (value)
                    {
                        ShowDlg();
                    }
                    else
                    {
                        // Disabling writes "0" under this type's enable key through AddParam, with
                        // no dialog.
                        AddParam(list =>
                        {
                            if (StrategyType == StrategyType.GYT0 || StrategyType == StrategyType.GYT0Plus)
                            {
                                WHelper.AddToSaveSystemParamValueField(list, SettingConst.GUI_GYT0_AutoExportDTradePnlCsvEnable, "0", "", "WCATS");
                            }
                            else if (StrategyType == StrategyType.TLT0)
                            {
                                WHelper.AddToSaveSystemParamValueField(list, SettingConst.GUI_TLT0_AutoExportDTradePnlCsvEnable, "0", "", "WCATS");
                            }
                            else if (StrategyType == StrategyType.TLT0_ZY)
                            {
                                WHelper.AddToSaveSystemParamValueField(list, SettingConst.GUI_TLT0ZY_AutoExportDTradePnlCsvEnable, "0", "", "WCATS");
                            }
                            else if (StrategyType == StrategyType.LHHJT0)
                            {
                                WHelper.AddToSaveSystemParamValueField(list, SettingConst.GUI_HJT0_AutoExportDTradePnlCsvEnable, "0", "", "WCATS");
                            }
                            else if (StrategyType == StrategyType.HXT0)
                            {
                                WHelper.AddToSaveSystemParamValueField(list, SettingConst.GUI_HXT0_AutoExportDTradePnlCsvEnable, "0", "", "WCATS");
                            }
                            else if (StrategyType == StrategyType.YLT0)
                            {
                                WHelper.AddToSaveSystemParamValueField(list, SettingConst.GUI_YLT0_AutoExportDTradePnlCsvEnable, "0", "", "WCATS");
                            }
                            else if (StrategyType == StrategyType.ZCETFT0)
                            {
                                WHelper.AddToSaveSystemParamValueField(list, SettingConst.GUI_ZCETFT0_AutoExportDTradePnlCsvEnable, "0", "", "WCATS");
                            }
                            else if (StrategyType == StrategyType.ZCT0)
                            {
                                WHelper.AddToSaveSystemParamValueField(list, SettingConst.GUI_ZCT0_AutoExportDTradePnlCsvEnable, "0", "", "WCATS");
                            }
                            else if (StrategyType == StrategyType.KFT0)
                            {
                                WHelper.AddToSaveSystemParamValueField(list, SettingConst.GUI_KFT0_AutoExportDTradePnlCsvEnable, "0", "", "WCATS");
                            }
                            else if (StrategyType == StrategyType.QNDT0)
                            {
                                WHelper.AddToSaveSystemParamValueField(list, SettingConst.GUI_QNDT0_AutoExportDTradePnlCsvEnable, "0", "", "WCATS");
                            }
                            else if (StrategyType == StrategyType.XTT0)
                            {
                                WHelper.AddToSaveSystemParamValueField(list, SettingConst.GUI_XTT0_AutoExportDTradePnlCsvEnable, "0", "", "WCATS");
                            }
                            else if (StrategyType == StrategyType.FTT0)
                            {
                                WHelper.AddToSaveSystemParamValueField(list, SettingConst.GUI_FTT0_AutoExportDTradePnlCsvEnable, "0", "", "WCATS");
                            }
                            else if (StrategyType == StrategyType.HXSTableT0)
                            {
                                WHelper.AddToSaveSystemParamValueField(list, SettingConst.GUI_HXSTableT0_AutoExportDTradePnlCsvEnable, "0", "", "WCATS");
                            }
                            else if (StrategyType == StrategyType.KFPlusT0)
                            {
                                WHelper.AddToSaveSystemParamValueField(list, SettingConst.GUI_KFPlusT0_AutoExportDTradePnlCsvEnable, "0", "", "WCATS");
                            }
                            else if (StrategyType == StrategyType.XHT0)
                            {
                                WHelper.AddToSaveSystemParamValueField(list, SettingConst.GUI_XHT0_AutoExportDTradePnlCsvEnable, "0", "", "WCATS");
                            }
                            else if (StrategyType == StrategyType.JGT0)
                            {
                                WHelper.AddToSaveSystemParamValueField(list, SettingConst.GUI_JGT0_AutoExportDTradePnlCsvEnable, "0", "", "WCATS");
                            }
                            else if (StrategyType == StrategyType.KFGYT0)
                            {
                                WHelper.AddToSaveSystemParamValueField(list, SettingConst.GUI_KFGYT0_AutoExportDTradePnlCsvEnable, "0", "", "WCATS");
                            }
                            else if (StrategyType == StrategyType.KFGYPlusT0)
                            {
                                WHelper.AddToSaveSystemParamValueField(list, SettingConst.GUI_KFGYPlusT0_AutoExportDTradePnlCsvEnable, "0", "", "WCATS");
                            }
                            else if (StrategyType == StrategyType.SYWT0)
                            {
                                WHelper.AddToSaveSystemParamValueField(list, SettingConst.GUI_SYWT0_AutoExportDTradePnlCsvEnable, "0", "", "WCATS");
                            }

                        }, isChanged =>
                        {
                            if (isChanged)
                            {
                                try
                                {
                                    DoCsv(IsAutoExport, true);
                                }
                                catch (Exception) { }
                            }
                        });
                    }
                }
                catch (Exception)
                {

                }
                finally
                {
                    // Always re-notifies. For example, if the user ticks the box and closes the
                    // directory dialog without confirming, nothing is saved and the getter still
                    // returns false, so the box unticks again.
                    RaiseIsAutoExportChanged();
                }
            }
        }

        /// <summary>
        /// Plain notifying flag, true by default. This class only reads it through the getter and
        /// does not change it elsewhere.
        /// </summary>
        public bool IsAutoExportVisibility
        {
            get { return _IsAutoExportVisibility; }
            set
            {
                if (_IsAutoExportVisibility != value)
                {
                    _IsAutoExportVisibility = value;
                    OnPropertyChanged("IsAutoExportVisibility");
                }
            }
        }

        /// <summary>
        /// Builds and shows the directory dialog used to enable auto-export. The dialog is
        /// prefilled with StartTime, a per-type tip and the current or default folder, and
        /// confirming it saves the flag together with the folder.
        /// </summary>
        private void ShowDlg()
        {
            GYT0AutoExportDTradePnlCsvViewModel vm = new GYT0AutoExportDTradePnlCsvViewModel();
            // The dialog shows the same StartTime that DoCsv passes to the scheduler.
            vm.Time = StartTime;
            if (StrategyType == StrategyType.GYT0 || StrategyType == StrategyType.GYT0Plus)
            {
                vm.AutoExportTip = ResourcesHelper.GetResource("Res_PleaseKeepTheDTradePolicyInterfaceOpenAndTheSoftwareCannotBe");
                // GYT0 and GYT0Plus read their folder from the system parameters through GetParam,
                // with the default folder as fallback. The other types read a local configuration
                // entry.
                var dir = GetParam(SettingConst.GUI_GYT0_AutoExportDTradePnlCsvDir, _DefaultAutoExportCSVDir);
                vm.OutputDir = dir;
            }
            else if (StrategyType == StrategyType.TLT0)
            {
                vm.AutoExportTip = ResourcesHelper.GetResource("Res_PleaseKeepTheTLT0TradePolicyInterfaceOpenAndTheSoftwareCannotBe");
                string dir = WHelper.GetConfigByKey(SettingConst.GUI_TLT0_AutoExportDTradePnlCsvDir, "");
                // IsNullOrWhiteSpace catches both a missing entry and a blank one. For example, an
                // entry of "   " falls back to the TLT0 default folder.
                if (string.IsNullOrWhiteSpace(dir))
                {
                    dir = _DefaultTLT0AutoExportCSVDir;
                }
                vm.OutputDir = dir;
            }
            else if (StrategyType == StrategyType.TLT0_ZY)
            {
                vm.AutoExportTip = ResourcesHelper.GetResource("Res_PleaseKeepTheTLT0ZYTradePolicyInterfaceOpenAndTheSoftwareCannotBe");
                string dir = WHelper.GetConfigByKey(SettingConst.GUI_TLT0ZY_AutoExportDTradePnlCsvDir, "");
                if (string.IsNullOrWhiteSpace(dir))
                {
                    dir = _DefaultTLT0ZYAutoExportCSVDir;
                }
                vm.OutputDir = dir;
            }
            else if (StrategyType == StrategyType.LHHJT0)
            {
                vm.AutoExportTip = ResourcesHelper.GetResource("Res_PleaseKeepTheHJT0TradePolicyInterfaceOpenAndTheSoftwareCannotBe");
                string dir = WHelper.GetConfigByKey(SettingConst.GUI_HJT0_AutoExportDTradePnlCsvDir, "");
                if (string.IsNullOrWhiteSpace(dir))
                {
                    dir = _DefaultHJT0AutoExportCSVDir;
                }
                vm.OutputDir = dir;
            }
            else if (StrategyType == StrategyType.HXT0)
            {
                vm.AutoExportTip = ResourcesHelper.GetResource("Res_PleaseKeepTheHXT0TradePolicyInterfaceOpenAndTheSoftwareCannotBe");
                string dir = WHelper.GetConfigByKey(SettingConst.GUI_HXT0_AutoExportDTradePnlCsvDir, "");
                if (string.IsNullOrWhiteSpace(dir))
                {
                    dir = _DefaultHXT0AutoExportCSVDir;
                }
                vm.OutputDir = dir;
            }
            else if (StrategyType == StrategyType.YLT0)
            {
                vm.AutoExportTip = ResourcesHelper.GetResource("Res_PleaseKeepTheYLT0TradePolicyInterfaceOpenAndTheSoftwareCannotBe");
                string dir = WHelper.GetConfigByKey(SettingConst.GUI_YLT0_AutoExportDTradePnlCsvDir, "");
                if (string.IsNullOrWhiteSpace(dir))
                {
                    dir = _DefaultYLT0AutoExportCSVDir;
                }
                vm.OutputDir = dir;
            }
            else if (StrategyType == StrategyType.ZCETFT0)
            {
                vm.AutoExportTip = ResourcesHelper.GetResource("Res_PleaseKeepTheZCETFT0TradePolicyInterfaceOpenAndTheSoftwareCannotBe");
                string dir = WHelper.GetConfigByKey(SettingConst.GUI_ZCETFT0_AutoExportDTradePnlCsvDir, "");
                if (string.IsNullOrWhiteSpace(dir))
                {
                    dir = _DefaultZCETFT0AutoExportCSVDir;
                }
                vm.OutputDir = dir;
            }
            else if (StrategyType == StrategyType.ZCT0)
            {
                vm.AutoExportTip = ResourcesHelper.GetResource("Res_PleaseKeepTheZCT0TradePolicyInterfaceOpenAndTheSoftwareCannotBe");
                string dir = WHelper.GetConfigByKey(SettingConst.GUI_ZCT0_AutoExportDTradePnlCsvDir, "");
                if (string.IsNullOrWhiteSpace(dir))
                {
                    dir = _DefaultZCT0AutoExportCSVDir;
                }
                vm.OutputDir = dir;
            }
            else if (StrategyType == StrategyType.KFT0)
            {
                vm.AutoExportTip = ResourcesHelper.GetResource("Res_PleaseKeepTheKFT0TradePolicyInterfaceOpenAndTheSoftwareCannotBe");
                string dir = WHelper.GetConfigByKey(SettingConst.GUI_KFT0_AutoExportDTradePnlCsvDir, "");
                if (string.IsNullOrWhiteSpace(dir))
                {
                    dir = _DefaultKFT0AutoExportCSVDir;
                }
                vm.OutputDir = dir;
            }
            else if (StrategyType == StrategyType.QNDT0)
            {
                vm.AutoExportTip = ResourcesHelper.GetResource("Res_PleaseKeepTheQNDT0TradePolicyInterfaceOpenAndTheSoftwareCannotBe");
                string dir = WHelper.GetConfigByKey(SettingConst.GUI_QNDT0_AutoExportDTradePnlCsvDir, "");
                if (string.IsNullOrWhiteSpace(dir))
                {
                    dir = _DefaultQNDT0AutoExportCSVDir;
                }
                vm.OutputDir = dir;
            }
            else if (StrategyType == StrategyType.XTT0)
            {
                vm.AutoExportTip = ResourcesHelper.GetResource("Res_PleaseKeepTheXTT0TradePolicyInterfaceOpenAndTheSoftwareCannotBe");
                string dir = WHelper.GetConfigByKey(SettingConst.GUI_XTT0_AutoExportDTradePnlCsvDir, "");
                if (string.IsNullOrWhiteSpace(dir))
                {
                    dir = _DefaultXTT0AutoExportCSVDir;
                }
                vm.OutputDir = dir;
            }
            else if (StrategyType == StrategyType.FTT0)
            {
                vm.AutoExportTip = ResourcesHelper.GetResource("Res_PleaseKeepTheFTT0TradePolicyInterfaceOpenAndTheSoftwareCannotBe");
                string dir = WHelper.GetConfigByKey(SettingConst.GUI_FTT0_AutoExportDTradePnlCsvDir, "");
                if (string.IsNullOrWhiteSpace(dir))
                {
                    dir = _DefaultFTT0AutoExportCSVDir;
                }
                vm.OutputDir = dir;
            }
            else if (StrategyType == StrategyType.HXSTableT0)
            {
                vm.AutoExportTip = ResourcesHelper.GetResource("Res_PleaseKeepTheHXSTableT0TradePolicyInterfaceOpenAndTheSoftwareCannotBe");
                string dir = WHelper.GetConfigByKey(SettingConst.GUI_HXSTableT0_AutoExportDTradePnlCsvDir, "");
                if (string.IsNullOrWhiteSpace(dir))
                {
                    dir = _DefaultHXSTableT0AutoExportCSVDir;
                }
                vm.OutputDir = dir;
            }
            else if (StrategyType == StrategyType.KFPlusT0)
            {
                vm.AutoExportTip = ResourcesHelper.GetResource("Res_PleaseKeepTheKFPlusT0TradePolicyInterfaceOpenAndTheSoftwareCannotBe");
                string dir = WHelper.GetConfigByKey(SettingConst.GUI_KFPlusT0_AutoExportDTradePnlCsvDir, "");
                if (string.IsNullOrWhiteSpace(dir))
                {
                    dir = _DefaultKFPlusT0AutoExportCSVDir;
                }
                vm.OutputDir = dir;
            }
            else if (StrategyType == StrategyType.XHT0)
            {
                vm.AutoExportTip = ResourcesHelper.GetResource("Res_PleaseKeepTheXHT0TradePolicyInterfaceOpenAndTheSoftwareCannotBe");
                string dir = WHelper.GetConfigByKey(SettingConst.GUI_XHT0_AutoExportDTradePnlCsvDir, "");
                if (string.IsNullOrWhiteSpace(dir))
                {
                    dir = _DefaultXHT0AutoExportCSVDir;
                }
                vm.OutputDir = dir;
            }
            else if (StrategyType == StrategyType.JGT0)
            {
                vm.AutoExportTip = ResourcesHelper.GetResource("Res_PleaseKeepTheJGT0TradePolicyInterfaceOpenAndTheSoftwareCannotBe");
                string dir = WHelper.GetConfigByKey(SettingConst.GUI_JGT0_AutoExportDTradePnlCsvDir, "");
                if (string.IsNullOrWhiteSpace(dir))
                {
                    dir = _DefaultJGT0AutoExportCSVDir;
                }
                vm.OutputDir = dir;
            }
            else if (StrategyType == StrategyType.KFGYT0)
            {
                vm.AutoExportTip = ResourcesHelper.GetResource("Res_PleaseKeepTheKFGYT0TradePolicyInterfaceOpenAndTheSoftwareCannotBe");
                string dir = WHelper.GetConfigByKey(SettingConst.GUI_KFGYT0_AutoExportDTradePnlCsvDir, "");
                if (string.IsNullOrWhiteSpace(dir))
                {
                    dir = _DefaultKFGYT0AutoExportCSVDir;
                }
                vm.OutputDir = dir;
            }
            else if (StrategyType == StrategyType.KFGYPlusT0)
            {
                vm.AutoExportTip = ResourcesHelper.GetResource("Res_PleaseKeepTheKFGYPlusT0TradePolicyInterfaceOpenAndTheSoftwareCannotBe");
                string dir = WHelper.GetConfigByKey(SettingConst.GUI_KFGYPlusT0_AutoExportDTradePnlCsvDir, "");
                if (string.IsNullOrWhiteSpace(dir))
                {
                    dir = _DefaultKFGYPlusT0AutoExportCSVDir;
                }
                vm.OutputDir = dir;
            }
            else if (StrategyType == StrategyType.SYWT0)
            {
                vm.AutoExportTip = ResourcesHelper.GetResource("Res_PleaseKeepTheSYWT0TradePolicyInterfaceOpenAndTheSoftwareCannotBe");
                string dir = WHelper.GetConfigByKey(SettingConst.GUI_SYWT0_AutoExportDTradePnlCsvDir, "");
                if (string.IsNullOrWhiteSpace(dir))
                {
                    dir = _DefaultSYWT0AutoExportCSVDir;
                }
                vm.OutputDir = dir;
            }

            // Modal 500 by 240 dialog owned by the main window. ShowDialog below blocks until
            // RequestClose closes it.
            Window window = new DefaultWindow
            {
                Title = ResourcesHelper.GetResource("Res_SettingTheDirectory"),
                ShowInTaskbar = false,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = Application.Current.MainWindow,
                Width = 500,
                Height = 240,
                Content = vm
            };
            // Raised when the user confirms the dialog. It saves "1" under the enable key and
            // records vm.OutputDir as the folder for this type.
            vm.SettingEvent += delegate (object a, EventArgs b)
            {
                AddParam(list =>
                {
                    if (StrategyType == StrategyType.GYT0 || StrategyType == StrategyType.GYT0Plus)
                    {
                        WHelper.AddToSaveSystemParamValueField(list, SettingConst.GUI_GYT0_AutoExportDTradePnlCsvEnable, "1", "", "WCATS");
                        // For GYT0 and GYT0Plus, the flag and the folder both go into the same
                        // parameter list and are saved together by AddParam.
                        WHelper.AddToSaveSystemParamValueField(list, SettingConst.GUI_GYT0_AutoExportDTradePnlCsvDir, vm.OutputDir, "", "WCATS");
                    }
                    else if (StrategyType == StrategyType.TLT0)
                    {
                        WHelper.AddToSaveSystemParamValueField(list, SettingConst.GUI_TLT0_AutoExportDTradePnlCsvEnable, "1", "", "WCATS");
                        // For the other types the folder is written with ModifyConfiguration while
                        // the list is being built. That happens before SaveSystemParamValueField
                        // runs, so the folder is written even if saving the flag fails.
                        WHelper.ModifyConfiguration(SettingConst.GUI_TLT0_AutoExportDTradePnlCsvDir, vm.OutputDir);
                    }
                    else if (StrategyType == StrategyType.TLT0_ZY)
                    {
                        WHelper.AddToSaveSystemParamValueField(list, SettingConst.GUI_TLT0ZY_AutoExportDTradePnlCsvEnable, "1", "", "WCATS");
                        WHelper.ModifyConfiguration(SettingConst.GUI_TLT0ZY_AutoExportDTradePnlCsvDir, vm.OutputDir);
                    }
                    else if (StrategyType == StrategyType.LHHJT0)
                    {
                        WHelper.AddToSaveSystemParamValueField(list, SettingConst.GUI_HJT0_AutoExportDTradePnlCsvEnable, "1", "", "WCATS");
                        WHelper.ModifyConfiguration(SettingConst.GUI_HJT0_AutoExportDTradePnlCsvDir, vm.OutputDir);
                    }
                    else if (StrategyType == StrategyType.HXT0)
                    {
                        WHelper.AddToSaveSystemParamValueField(list, SettingConst.GUI_HXT0_AutoExportDTradePnlCsvEnable, "1", "", "WCATS");
                        WHelper.ModifyConfiguration(SettingConst.GUI_HXT0_AutoExportDTradePnlCsvDir, vm.OutputDir);
                    }
                    else if (StrategyType == StrategyType.YLT0)
                    {
                        WHelper.AddToSaveSystemParamValueField(list, SettingConst.GUI_YLT0_AutoExportDTradePnlCsvEnable, "1", "", "WCATS");
                        WHelper.ModifyConfiguration(SettingConst.GUI_YLT0_AutoExportDTradePnlCsvDir, vm.OutputDir);
                    }
                    else if (StrategyType == StrategyType.ZCETFT0)
                    {
                        WHelper.AddToSaveSystemParamValueField(list, SettingConst.GUI_ZCETFT0_AutoExportDTradePnlCsvEnable, "1", "", "WCATS");
                        WHelper.ModifyConfiguration(SettingConst.GUI_ZCETFT0_AutoExportDTradePnlCsvDir, vm.OutputDir);
                    }
                    else if (StrategyType == StrategyType.ZCT0)
                    {
                        WHelper.AddToSaveSystemParamValueField(list, SettingConst.GUI_ZCT0_AutoExportDTradePnlCsvEnable, "1", "", "WCATS");
                        WHelper.ModifyConfiguration(SettingConst.GUI_ZCT0_AutoExportDTradePnlCsvDir, vm.OutputDir);
                    }
                    else if (StrategyType == StrategyType.KFT0)
                    {
                        WHelper.AddToSaveSystemParamValueField(list, SettingConst.GUI_KFT0_AutoExportDTradePnlCsvEnable, "1", "", "WCATS");
                        WHelper.ModifyConfiguration(SettingConst.GUI_KFT0_AutoExportDTradePnlCsvDir, vm.OutputDir);
                    }
                    else if (StrategyType == StrategyType.QNDT0)
                    {
                        WHelper.AddToSaveSystemParamValueField(list, SettingConst.GUI_QNDT0_AutoExportDTradePnlCsvEnable, "1", "", "WCATS");
                        WHelper.ModifyConfiguration(SettingConst.GUI_QNDT0_AutoExportDTradePnlCsvDir, vm.OutputDir);
                    }
                    else if (StrategyType == StrategyType.XTT0)
                    {
                        WHelper.AddToSaveSystemParamValueField(list, SettingConst.GUI_XTT0_AutoExportDTradePnlCsvEnable, "1", "", "WCATS");
                        WHelper.ModifyConfiguration(SettingConst.GUI_XTT0_AutoExportDTradePnlCsvDir, vm.OutputDir);
                    }
                    else if (StrategyType == StrategyType.FTT0)
                    {
                        WHelper.AddToSaveSystemParamValueField(list, SettingConst.GUI_FTT0_AutoExportDTradePnlCsvEnable, "1", "", "WCATS");
                        WHelper.ModifyConfiguration(SettingConst.GUI_FTT0_AutoExportDTradePnlCsvDir, vm.OutputDir);
                    }
                    else if (StrategyType == StrategyType.HXSTableT0)
                    {
                        WHelper.AddToSaveSystemParamValueField(list, SettingConst.GUI_HXSTableT0_AutoExportDTradePnlCsvEnable, "1", "", "WCATS");
                        WHelper.ModifyConfiguration(SettingConst.GUI_HXSTableT0_AutoExportDTradePnlCsvDir, vm.OutputDir);
                    }
                    else if (StrategyType == StrategyType.KFPlusT0)
                    {
                        WHelper.AddToSaveSystemParamValueField(list, SettingConst.GUI_KFPlusT0_AutoExportDTradePnlCsvEnable, "1", "", "WCATS");
                        WHelper.ModifyConfiguration(SettingConst.GUI_KFPlusT0_AutoExportDTradePnlCsvDir, vm.OutputDir);
                    }
                    else if (StrategyType == StrategyType.XHT0)
                    {
                        WHelper.AddToSaveSystemParamValueField(list, SettingConst.GUI_XHT0_AutoExportDTradePnlCsvEnable, "1", "", "WCATS");
                        WHelper.ModifyConfiguration(SettingConst.GUI_XHT0_AutoExportDTradePnlCsvDir, vm.OutputDir);
                    }
                    else if (StrategyType == StrategyType.JGT0)
                    {
                        WHelper.AddToSaveSystemParamValueField(list, SettingConst.GUI_JGT0_AutoExportDTradePnlCsvEnable, "1", "", "WCATS");
                        WHelper.ModifyConfiguration(SettingConst.GUI_JGT0_AutoExportDTradePnlCsvDir, vm.OutputDir);
                    }
                    else if (StrategyType == StrategyType.KFGYT0)
                    {
                        WHelper.AddToSaveSystemParamValueField(list, SettingConst.GUI_KFGYT0_AutoExportDTradePnlCsvEnable, "1", "", "WCATS");
                        WHelper.ModifyConfiguration(SettingConst.GUI_KFGYT0_AutoExportDTradePnlCsvDir, vm.OutputDir);
                    }
                    else if (StrategyType == StrategyType.KFGYPlusT0)
                    {
                        WHelper.AddToSaveSystemParamValueField(list, SettingConst.GUI_KFGYPlusT0_AutoExportDTradePnlCsvEnable, "1", "", "WCATS");
                        WHelper.ModifyConfiguration(SettingConst.GUI_KFGYPlusT0_AutoExportDTradePnlCsvDir, vm.OutputDir);
                    }
                    else if (StrategyType == StrategyType.SYWT0)
                    {
                        WHelper.AddToSaveSystemParamValueField(list, SettingConst.GUI_SYWT0_AutoExportDTradePnlCsvEnable, "1", "", "WCATS");
                        WHelper.ModifyConfiguration(SettingConst.GUI_SYWT0_AutoExportDTradePnlCsvDir, vm.OutputDir);
                    }
                }, isChanged =>
                {
                    // isChanged is true only when the enable flag flips. If export is already on
                    // and only the folder changes, the scheduler is not rebuilt. The new folder
                    // still takes effect, because each export run reads the folder again.
                    if (isChanged)
                    {
                        try
                        {
                            DoCsv(IsAutoExport, true);
                        }
                        catch (Exception) { }
                    }
                });
            };
            // Lets the dialog view model close its own window, which ends ShowDialog.
            vm.RequestClose += delegate (object a, EventArgs b)
            {
                window.Close();
            };
            window.ShowDialog();
        }


        /// <summary>
        /// Runs a setting save. action fills a fresh parameter list, the save runs, and callback
        /// receives whether IsAutoExport differs from its value before the save.
        /// </summary>
        public void AddParam(Action<List<SystemParamValueField>> action, Action<bool> callback)
        {
            List<SystemParamValueField> list = new List<SystemParamValueField>();
            // The builder runs synchronously, so any ModifyConfiguration calls inside it happen
            // before the save starts.
            action.Invoke(list);
            // Cleared before the save so that bindings can see a save in progress; the completion
            // callback sets it back.
            IsAutoExportEnabled = false;
            // Snapshot taken before the save. It is compared with the value read in the completion
            // callback.
            bool isAutoExport = IsAutoExport;
            // The list and the fixed arguments go to WHelper. The lambda runs when the save
            // completes and is the only place that finishes the sequence.
            WHelper.SaveSystemParamValueField(list, false, false, 5000, true, () =>
            {
                // Re-enables first, then re-notifies IsAutoExport. Example: before is false, the
                // save stores "1", now is true, so callback gets true and DoCsv(true, true)
                // schedules the export.
                IsAutoExportEnabled = true;
                RaiseIsAutoExportChanged();
                callback?.Invoke(isAutoExport != IsAutoExport);
            });
        }

        /// <summary>
        /// Replaces the export schedule. The old scheduler is always disposed. When value is true,
        /// a new one is created; doRunFirst is passed through to it unchanged.
        /// </summary>
        private void DoCsv(bool value, bool doRunFirst)
        {
            // The ?. skips disposal when no scheduler exists yet. Disposing before creating keeps
            // at most one live scheduler, even when DoCsv is called repeatedly.
            _TaskSchedulerEx?.Dispose();
            if (value)
            {
                // The scheduler is given the export callback, a one-second span, StartTime and
                // doRunFirst. The callback ignores its argument.
                _TaskSchedulerEx = new TaskSchedulerEx(obj =>
                {
                    // WriteLock is taken outside the dispatcher call. A second callback of this
                    // view model waits here until the first has finished writing.
                    lock (WriteLock)
                    {
                        // Dispatcher.Invoke runs the export synchronously on the UI thread, so the
                        // scheduler's thread blocks until files are written and the alert is
                        // posted.
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            try
                            {
                                // InstanceView.SyncObject is also held while the instance
                                // collection is enumerated, so changes made by other code that
                                // locks it cannot interleave with the export.
                                lock (InstanceView.SyncObject)
                                {
                                    // DateTime.Today carries only the date with time zero, so only
                                    // the date appears in the yyyy-MM-dd part of each file name.
                                    var now = DateTime.Today;
                                    // Starting value for any type without its own branch. GYT0 and
                                    // GYT0Plus then overwrite it from the system parameter.
                                    string dir = _DefaultAutoExportCSVDir;
                                    if (StrategyType == StrategyType.GYT0 || StrategyType == StrategyType.GYT0Plus)
                                    {
                                        // Read on every run, so a folder changed in ShowDlg
                                        // applies to the next export without rebuilding the
                                        // scheduler.
                                        dir = GetParam(SettingConst.GUI_GYT0_AutoExportDTradePnlCsvDir, _DefaultAutoExportCSVDir);
                                    }
                                    else if (StrategyType == StrategyType.TLT0)
                                    {
                                        dir = WHelper.GetConfigByKey(SettingConst.GUI_TLT0_AutoExportDTradePnlCsvDir, "");
                                        if (string.IsNullOrWhiteSpace(dir))
                                        {
                                            dir = _DefaultTLT0AutoExportCSVDir;
                                        }
                                    }
                                    else if (StrategyType == StrategyType.TLT0_ZY)
                                    {
                                        dir = WHelper.GetConfigByKey(SettingConst.GUI_TLT0ZY_AutoExportDTradePnlCsvDir, "");
                                        if (string.IsNullOrWhiteSpace(dir))
                                        {
                                            dir = _DefaultTLT0ZYAutoExportCSVDir;
                                        }
                                    }
                                    else if (StrategyType == StrategyType.LHHJT0)
                                    {
                                        dir = WHelper.GetConfigByKey(SettingConst.GUI_HJT0_AutoExportDTradePnlCsvDir, "");
                                        if (string.IsNullOrWhiteSpace(dir))
                                        {
                                            dir = _DefaultHJT0AutoExportCSVDir;
                                        }
                                    }
                                    else if (StrategyType == StrategyType.HXT0)
                                    {
                                        dir = WHelper.GetConfigByKey(SettingConst.GUI_HXT0_AutoExportDTradePnlCsvDir, "");
                                        if (string.IsNullOrWhiteSpace(dir))
                                        {
                                            dir = _DefaultHXT0AutoExportCSVDir;
                                        }
                                    }
                                    else if (StrategyType == StrategyType.YLT0)
                                    {
                                        dir = WHelper.GetConfigByKey(SettingConst.GUI_YLT0_AutoExportDTradePnlCsvDir, "");
                                        if (string.IsNullOrWhiteSpace(dir))
                                        {
                                            dir = _DefaultYLT0AutoExportCSVDir;
                                        }
                                    }
                                    else if (StrategyType == StrategyType.ZCETFT0)
                                    {
                                        dir = WHelper.GetConfigByKey(SettingConst.GUI_ZCETFT0_AutoExportDTradePnlCsvDir, "");
                                        if (string.IsNullOrWhiteSpace(dir))
                                        {
                                            dir = _DefaultZCETFT0AutoExportCSVDir;
                                        }
                                    }
                                    else if (StrategyType == StrategyType.ZCT0)
                                    {
                                        dir = WHelper.GetConfigByKey(SettingConst.GUI_ZCT0_AutoExportDTradePnlCsvDir, "");
                                        if (string.IsNullOrWhiteSpace(dir))
                                        {
                                            dir = _DefaultZCT0AutoExportCSVDir;
                                        }
                                    }
                                    else if (StrategyType == StrategyType.KFT0)
                                    {
                                        dir = WHelper.GetConfigByKey(SettingConst.GUI_KFT0_AutoExportDTradePnlCsvDir, "");
                                        if (string.IsNullOrWhiteSpace(dir))
                                        {
                                            dir = _DefaultKFT0AutoExportCSVDir;
                                        }
                                    }
                                    else if (StrategyType == StrategyType.QNDT0)
                                    {
                                        dir = WHelper.GetConfigByKey(SettingConst.GUI_QNDT0_AutoExportDTradePnlCsvDir, "");
                                        if (string.IsNullOrWhiteSpace(dir))
                                        {
                                            dir = _DefaultQNDT0AutoExportCSVDir;
                                        }
                                    }
                                    else if (StrategyType == StrategyType.XTT0)
                                    {
                                        dir = WHelper.GetConfigByKey(SettingConst.GUI_XTT0_AutoExportDTradePnlCsvDir, "");
                                        if (string.IsNullOrWhiteSpace(dir))
                                        {
                                            dir = _DefaultXTT0AutoExportCSVDir;
                                        }
                                    }
                                    else if (StrategyType == StrategyType.FTT0)
                                    {
                                        dir = WHelper.GetConfigByKey(SettingConst.GUI_FTT0_AutoExportDTradePnlCsvDir, "");
                                        if (string.IsNullOrWhiteSpace(dir))
                                        {
                                            dir = _DefaultFTT0AutoExportCSVDir;
                                        }
                                    }
                                    else if (StrategyType == StrategyType.HXSTableT0)
                                    {
                                        dir = WHelper.GetConfigByKey(SettingConst.GUI_HXSTableT0_AutoExportDTradePnlCsvDir, "");
                                        if (string.IsNullOrWhiteSpace(dir))
                                        {
                                            dir = _DefaultHXSTableT0AutoExportCSVDir;
                                        }
                                    }
                                    else if (StrategyType == StrategyType.KFPlusT0)
                                    {
                                        dir = WHelper.GetConfigByKey(SettingConst.GUI_KFPlusT0_AutoExportDTradePnlCsvDir, "");
                                        if (string.IsNullOrWhiteSpace(dir))
                                        {
                                            dir = _DefaultKFPlusT0AutoExportCSVDir;
                                        }
                                    }
                                    else if (StrategyType == StrategyType.XHT0)
                                    {
                                        dir = WHelper.GetConfigByKey(SettingConst.GUI_XHT0_AutoExportDTradePnlCsvDir, "");
                                        if (string.IsNullOrWhiteSpace(dir))
                                        {
                                            dir = _DefaultXHT0AutoExportCSVDir;
                                        }
                                    }
                                    else if (StrategyType == StrategyType.JGT0)
                                    {
                                        dir = WHelper.GetConfigByKey(SettingConst.GUI_JGT0_AutoExportDTradePnlCsvDir, "");
                                        if (string.IsNullOrWhiteSpace(dir))
                                        {
                                            dir = _DefaultJGT0AutoExportCSVDir;
                                        }
                                    }
                                    else if (StrategyType == StrategyType.KFGYT0)
                                    {
                                        dir = WHelper.GetConfigByKey(SettingConst.GUI_KFGYT0_AutoExportDTradePnlCsvDir, "");
                                        if (string.IsNullOrWhiteSpace(dir))
                                        {
                                            dir = _DefaultKFGYT0AutoExportCSVDir;
                                        }
                                    }
                                    else if (StrategyType == StrategyType.KFGYPlusT0)
                                    {
                                        dir = WHelper.GetConfigByKey(SettingConst.GUI_KFGYPlusT0_AutoExportDTradePnlCsvDir, "");
                                        if (string.IsNullOrWhiteSpace(dir))
                                        {
                                            dir = _DefaultKFGYPlusT0AutoExportCSVDir;
                                        }
                                    }
                                    else if (StrategyType == StrategyType.SYWT0)
                                    {
                                        dir = WHelper.GetConfigByKey(SettingConst.GUI_SYWT0_AutoExportDTradePnlCsvDir, "");
                                        if (string.IsNullOrWhiteSpace(dir))
                                        {
                                            dir = _DefaultSYWT0AutoExportCSVDir;
                                        }
                                    }
                                    // CreateDirectory also creates any missing parent folders of a
                                    // nested path and does nothing if the folder appears in
                                    // between.
                                    if (!Directory.Exists(dir))
                                    {
                                        Directory.CreateDirectory(dir);
                                    }

                                    // scsv and ssCsv receive the Pnl and Stats file paths chosen
                                    // by the two loops below.
                                    string scsv;
                                    string pnlName = "Pnl";
                                    string ssCsv;
                                    string statsName = "Stats";
                                    // Per-type file prefixes. A type with no branch here keeps
                                    // "Pnl" and "Stats".
                                    if (StrategyType == StrategyType.GYT0)
                                    {
                                        pnlName = "DTradePnl";
                                        statsName = "DTradeStats";
                                    }
                                    else if (StrategyType == StrategyType.GYT0Plus)
                                    {
                                        pnlName = "DTradePlusPnl";
                                        statsName = "DTradePlusStats";
                                    }
                                    else if (StrategyType == StrategyType.LHHJT0)
                                    {
                                        pnlName = "LHHJPnl";
                                        statsName = "LHHJStats";
                                    }
                                    else if (StrategyType == StrategyType.TLT0)
                                    {
                                        pnlName = "TLPnl";
                                        statsName = "TLStats";
                                    }
                                    else if (StrategyType == StrategyType.TLT0_ZY)
                                    {
                                        pnlName = "TLZYPnl";
                                        statsName = "TLZYStats";
                                    }
                                    else if (StrategyType == StrategyType.HXT0)
                                    {
                                        pnlName = "HXPnl";
                                        statsName = "HXStats";
                                    }
                                    else if (StrategyType == StrategyType.YLT0)
                                    {
                                        pnlName = "YLPnl";
                                        statsName = "YLStats";
                                    }
                                    else if (StrategyType == StrategyType.ZCETFT0)
                                    {
                                        pnlName = "ZCETFPnl";
                                        statsName = "ZCETFStats";
                                    }
                                    else if (StrategyType == StrategyType.ZCT0)
                                    {
                                        pnlName = "ZCPnl";
                                        statsName = "ZCStats";
                                    }
                                    else if (StrategyType == StrategyType.KFT0)
                                    {
                                        pnlName = "KFPnl";
                                        statsName = "KFStats";
                                    }
                                    else if (StrategyType == StrategyType.QNDT0)
                                    {
                                        pnlName = "QNDPnl";
                                        statsName = "QNDStats";
                                    }
                                    else if (StrategyType == StrategyType.FTT0)
                                    {
                                        pnlName = "FTPnl";
                                        statsName = "FTStats";
                                    }
                                    else if (StrategyType == StrategyType.HXSTableT0)
                                    {
                                        pnlName = "HXSTablePnl";
                                        statsName = "HXSTableStats";
                                    }
                                    else if (StrategyType == StrategyType.KFPlusT0)
                                    {
                                        pnlName = "KFPlusT0Pnl";
                                        statsName = "KFPlusT0Stats";
                                    }
                                    else if (StrategyType == StrategyType.XHT0)
                                    {
                                        pnlName = "XHT0Pnl";
                                        statsName = "XHT0Stats";
                                    }
                                    else if (StrategyType == StrategyType.JGT0)
                                    {
                                        pnlName = "JGT0Pnl";
                                        statsName = "JGT0Stats";
                                    }
                                    else if (StrategyType == StrategyType.KFGYT0)
                                    {
                                        pnlName = "KFGYT0Pnl";
                                        statsName = "KFGYT0Stats";
                                    }
                                    else if (StrategyType == StrategyType.KFGYPlusT0)
                                    {
                                        pnlName = "KFGYPlusT0Pnl";
                                        statsName = "KFGYPlusT0Stats";
                                    }
                                    else if (StrategyType == StrategyType.SYWT0)
                                    {
                                        pnlName = "SYWT0Pnl";
                                        statsName = "SYWT0Stats";
                                    }
                                    // Picks the first unused suffix. If DTradePnl_<date>_1.csv and
                                    // _2.csv already exist, i ends at 3, so files from earlier
                                    // runs on the same day are never overwritten.
                                    int i = 1;
                                    while (true)
                                    {
                                        scsv = Path.Combine(dir, $"{pnlName}_{now:yyyy-MM-dd}_{i}.csv");
                                        if (File.Exists(scsv))
                                        {
                                            i++;
                                            continue;
                                        }
                                        break;
                                    }
                                    // The Stats suffix is searched separately. Pnl_<date>_3 can
                                    // pair with Stats_<date>_1 if the folders hold different
                                    // numbers of earlier files.
                                    int k = 1;
                                    while (true)
                                    {
                                        ssCsv = Path.Combine(dir, $"{statsName}_{now:yyyy-MM-dd}_{k}.csv");
                                        if (File.Exists(ssCsv))
                                        {
                                            k++;
                                            continue;
                                        }
                                        break;
                                    }
                                    // append is false, and the path was just checked as unused, so
                                    // a new file is created. Encoding.UTF8 makes StreamWriter
                                    // write a byte-order mark first.
                                    using (var writer = new StreamWriter(scsv, false, Encoding.UTF8))
                                    {
                                        // Cast<GYT0InstanceViewModel> throws if any instance in
                                        // the view has another type. The exception goes to the
                                        // catch below and becomes a failure alert.
                                        foreach (string line in ExportData.GetPendingAndFillInfosCSVData(InstanceView.Cast<GYT0InstanceViewModel>().ToArray()))
                                        {
                                            // Write adds no line break, so the row separators must
                                            // already be part of the strings ExportData returns.
                                            writer.Write(line);
                                        }
                                    }
                                    using (var writer = new StreamWriter(ssCsv, false, Encoding.UTF8))
                                    {
                                        // The statistics file covers the same instances, cast to
                                        // the base StrategyInstanceViewModel.
                                        foreach (string line in ExportData.GetStrategyInstanceStatisCSVData(InstanceView.Cast<StrategyInstanceViewModel>().ToList()))
                                        {
                                            writer.Write(line);
                                        }
                                    }

                                    // Generic success text followed by the Pnl file path. The GYT0
                                    // branch repeats it, and types without a branch keep it; only
                                    // the Pnl path is named, not the Stats path.
                                    string content = $"{ResourcesHelper.GetResource("Res_DTradeAutomaticExportExecutionStatisticsInformationCompletedFile")}{scsv}";
                                    if (StrategyType == StrategyType.GYT0 || StrategyType == StrategyType.GYT0Plus)
                                    {
                                        content = $"{ResourcesHelper.GetResource("Res_DTradeAutomaticExportExecutionStatisticsInformationCompletedFile")}{scsv}";
                                    }
                                    else if (StrategyType == StrategyType.TLT0)
                                    {
                                        content = $"{ResourcesHelper.GetResource("Res_TLT0DTradeAutomaticExportExecutionStatisticsInformationCompletedFile")}{scsv}";
                                    }
                                    else if (StrategyType == StrategyType.TLT0_ZY)
                                    {
                                        content = $"{ResourcesHelper.GetResource("Res_TLT0ZYDTradeAutomaticExportExecutionStatisticsInformationCompletedFile")}{scsv}";
                                    }
                                    else if (StrategyType == StrategyType.LHHJT0)
                                    {
                                        content = $"{ResourcesHelper.GetResource("Res_HJT0DTradeAutomaticExportExecutionStatisticsInformationCompletedFile")}{scsv}";
                                    }
                                    else if (StrategyType == StrategyType.ZCETFT0)
                                    {
                                        content = $"{ResourcesHelper.GetResource("Res_ZCETFT0DTradeAutomaticExportExecutionStatisticsInformationCompletedFile")}{scsv}";
                                    }
                                    else if (StrategyType == StrategyType.ZCT0)
                                    {
                                        content = $"{ResourcesHelper.GetResource("Res_ZCT0DTradeAutomaticExportExecutionStatisticsInformationCompletedFile")}{scsv}";
                                    }
                                    else if(StrategyType == StrategyType.KFT0)
                                    {
                                        content = $"{ResourcesHelper.GetResource("Res_KFT0DTradeAutomaticExportExecutionStatisticsInformationCompletedFile")}{scsv}";
                                    }
                                    else if (StrategyType == StrategyType.QNDT0)
                                    {
                                        content = $"{ResourcesHelper.GetResource("Res_QNDT0DTradeAutomaticExportExecutionStatisticsInformationCompletedFile")}{scsv}";
                                    }
                                    else if (StrategyType == StrategyType.XTT0)
                                    {
                                        content = $"{ResourcesHelper.GetResource("Res_XTT0DTradeAutomaticExportExecutionStatisticsInformationCompletedFile")}{scsv}";
                                    }
                                    else if (StrategyType == StrategyType.FTT0)
                                    {
                                        content = $"{ResourcesHelper.GetResource("Res_FTT0DTradeAutomaticExportExecutionStatisticsInformationCompletedFile")}{scsv}";
                                    }
                                    else if (StrategyType == StrategyType.HXSTableT0)
                                    {
                                        content = $"{ResourcesHelper.GetResource("Res_HXSTableT0DTradeAutomaticExportExecutionStatisticsInformationCompletedFile")}{scsv}";
                                    }
                                    else if (StrategyType == StrategyType.KFPlusT0)
                                    {
                                        content = $"{ResourcesHelper.GetResource("Res_KFPlusT0DTradeAutomaticExportExecutionStatisticsInformationCompletedFile")}{scsv}";
                                    }
                                    else if (StrategyType == StrategyType.XHT0)
                                    {
                                        content = $"{ResourcesHelper.GetResource("Res_XHT0DTradeAutomaticExportExecutionStatisticsInformationCompletedFile")}{scsv}";
                                    }
                                    else if (StrategyType == StrategyType.JGT0)
                                    {
                                        content = $"{ResourcesHelper.GetResource("Res_JGT0DTradeAutomaticExportExecutionStatisticsInformationCompletedFile")}{scsv}";
                                    }
                                    else if (StrategyType == StrategyType.KFGYT0)
                                    {
                                        content = $"{ResourcesHelper.GetResource("Res_KFGYT0DTradeAutomaticExportExecutionStatisticsInformationCompletedFile")}{scsv}";
                                    }
                                    else if (StrategyType == StrategyType.KFGYPlusT0)
                                    {
                                        content = $"{ResourcesHelper.GetResource("Res_KFGYPlusT0DTradeAutomaticExportExecutionStatisticsInformationCompletedFile")}{scsv}";
                                    }
                                    else if (StrategyType == StrategyType.SYWT0)
                                    {
                                        content = $"{ResourcesHelper.GetResource("Res_SYWT0DTradeAutomaticExportExecutionStatisticsInformationCompletedFile")}{scsv}";
                                    }
                                    // The alert is posted only after both files are closed.
                                    ClientAlertManager.Singleton.AppendLocalAlert(content);
                                }
                            }
                            catch (Exception e)
                            {
                                // Any failure while resolving the folder, creating it, picking
                                // names, casting or writing lands here. Its message is appended to
                                // a per-type prefix, or to the generic one for types without a
                                // branch, and is not rethrown.
                                string content = $"{ResourcesHelper.GetResource("Res_TheStatisticalInformationOfDTradeAutomaticExportExecutionIs")}{e.Message}";
                                if (StrategyType == StrategyType.GYT0 || StrategyType == StrategyType.GYT0Plus)
                                {
                                    content = $"{ResourcesHelper.GetResource("Res_TheStatisticalInformationOfDTradeAutomaticExportExecutionIs")}{e.Message}";
                                }
                                else if (StrategyType == StrategyType.TLT0)
                                {
                                    content = $"{ResourcesHelper.GetResource("Res_TheStatisticalInformationOfTLT0DTradeAutomaticExportExecutionIs")}{e.Message}";
                                }
                                else if (StrategyType == StrategyType.TLT0_ZY)
                                {
                                    content = $"{ResourcesHelper.GetResource("Res_TheStatisticalInformationOfTLT0ZYDTradeAutomaticExportExecutionIs")}{e.Message}";
                                }
                                else if (StrategyType == StrategyType.LHHJT0)
                                {
                                    content = $"{ResourcesHelper.GetResource("Res_TheStatisticalInformationOfHJT0DTradeAutomaticExportExecutionIs")}{e.Message}";
                                }
                                else if (StrategyType == StrategyType.HXT0)
                                {
                                    content = $"{ResourcesHelper.GetResource("Res_TheStatisticalInformationOfHXT0DTradeAutomaticExportExecutionIs")}{e.Message}";
                                }
                                else if (StrategyType == StrategyType.YLT0)
                                {
                                    content = $"{ResourcesHelper.GetResource("Res_TheStatisticalInformationOfYLT0DTradeAutomaticExportExecutionIs")}{e.Message}";
                                }
                                else if(StrategyType == StrategyType.KFT0)
                                {
                                    content = $"{ResourcesHelper.GetResource("Res_TheStatisticalInformationOfKFT0DTradeAutomaticExportExecutionIs")}{e.Message}";
                                }
                                else if (StrategyType == StrategyType.QNDT0)
                                {
                                    content = $"{ResourcesHelper.GetResource("Res_TheStatisticalInformationOfQNDT0DTradeAutomaticExportExecutionIs")}{e.Message}";
                                }
                                else if (StrategyType == StrategyType.XTT0)
                                {
                                    content = $"{ResourcesHelper.GetResource("Res_TheStatisticalInformationOfXTT0DTradeAutomaticExportExecutionIs")}{e.Message}";
                                }
                                else if (StrategyType == StrategyType.FTT0)
                                {
                                    content = $"{ResourcesHelper.GetResource("Res_TheStatisticalInformationOfFTT0DTradeAutomaticExportExecutionIs")}{e.Message}";
                                }
                                else if (StrategyType == StrategyType.HXSTableT0)
                                {
                                    content = $"{ResourcesHelper.GetResource("Res_TheStatisticalInformationOfHXSTableT0DTradeAutomaticExportExecutionIs")}{e.Message}";
                                }
                                else if (StrategyType == StrategyType.KFPlusT0)
                                {
                                    content = $"{ResourcesHelper.GetResource("Res_TheStatisticalInformationOfKFPlusT0DTradeAutomaticExportExecutionIs")}{e.Message}";
                                }
                                else if (StrategyType == StrategyType.XHT0)
                                {
                                    content = $"{ResourcesHelper.GetResource("Res_TheStatisticalInformationOfXHT0DTradeAutomaticExportExecutionIs")}{e.Message}";
                                }
                                else if (StrategyType == StrategyType.JGT0)
                                {
                                    content = $"{ResourcesHelper.GetResource("Res_TheStatisticalInformationOfJGT0DTradeAutomaticExportExecutionIs")}{e.Message}";
                                }
                                else if (StrategyType == StrategyType.KFGYT0)
                                {
                                    content = $"{ResourcesHelper.GetResource("Res_TheStatisticalInformationOfKFGYT0DTradeAutomaticExportExecutionIs")}{e.Message}";
                                }
                                else if (StrategyType == StrategyType.KFGYPlusT0)
                                {
                                    content = $"{ResourcesHelper.GetResource("Res_TheStatisticalInformationOfKFGYPlusT0DTradeAutomaticExportExecutionIs")}{e.Message}";
                                }
                                else if (StrategyType == StrategyType.SYWT0)
                                {
                                    content = $"{ResourcesHelper.GetResource("Res_TheStatisticalInformationOfSYWT0T0DTradeAutomaticExportExecutionIs")}{e.Message}";
                                }
                                // Failures are reported through the same local alert channel as
                                // successes.
                                ClientAlertManager.Singleton.AppendLocalAlert(content);
                            }
                        });
                    }
                }, TimeSpan.FromSeconds(1), StartTime, doRunFirst);
            }
        }

        /// <summary>
        /// Backing field for AutoExportDTradePnlCsvCommand, null until the first read.
        /// </summary>
        private ICommand _AutoExportDTradePnlCsvCommand = null;
        public ICommand AutoExportDTradePnlCsvCommand
        {
            get
            {
                // The null check creates the command once; every later read returns the same
                // instance.
                if (_AutoExportDTradePnlCsvCommand == null)
                {
                    _AutoExportDTradePnlCsvCommand = new RelayCommand(
                        param =>
                        {
                        }, param =>
                        {
                            return true;
                        });
                }

                return _AutoExportDTradePnlCsvCommand;
            }
        }
    }
}
