/*
 * Drives the TTrade strategy category page. Its commands open modal dialogs for the white list and
 * the fee rates, and after each change every listed TTrade instance is refreshed on the UI thread.
 * On construction it starts a fee query, arms the daily CSV export if the saved setting is on, and
 * begins loading the white list. The IsAutoExport toggle reads a saved system parameter. Turning
 * it on goes through a directory dialog and turning it off saves "0"; both paths go through
 * AddParam, which disables the toggle while saving and rebuilds the export scheduler through DoCsv
 * only when the stored flag changed. Each scheduled run writes a newly numbered CSV of pending and
 * fill information and posts a local alert with the outcome.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using CATSBizManager_CSharp;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Other;
using WCATSWPF.ViewModel.Strategy.GYT0;

namespace WCATSWPF.ViewModel.Strategy.TTrade
{
    /// <summary>
    /// 策略二类型的策略类别页面
    /// </summary>
    public class TTradeCategoryViewModel : DataGridStrategyCategoryViewModel
    {
        private ICommand _SetWhiteListCommand;
        private ICommand _SetFeeInfoCommand;
        /// <summary>
        /// Holds the current daily export scheduler. DoCsv disposes it before creating a
        /// replacement, and creates none while export is off.
        /// </summary>
        protected Utils.TaskSchedulerEx _TaskSchedulerEx;

        /// <summary>
        /// 设置白名单
        /// </summary>
        public ICommand SetWhiteListCommand
        {
            get
            {
                if (_SetWhiteListCommand == null)
                {
                    // A new white list dialog is built on each run. Loading waits for the window's
                    // Loaded event, and ShowDialog blocks until the view model asks to close.
                    _SetWhiteListCommand = new RelayCommand(
                            param =>
                            {
                                var vm = new TTradeWhiteListSetViewModel();

                                var window = new DefaultWindow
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

                                window.Loaded += (o, e) =>
                                {
                                    vm.LoadWhiteList();
                                };

                                vm.RequestClose += (o, e) =>
                                {
                                    window.Close();
                                };

                                window.ShowDialog();
                            },
                            param =>
                            {
                                return true;
                            }
                        );
                }

                return _SetWhiteListCommand;
            }
        }


        /// <summary>
        /// 设置收费信息
        /// </summary>
        public ICommand SetFeeInfoCommand
        {
            get
            {
                if (_SetFeeInfoCommand == null)
                {
                    // The window size depends on LocalizationHelper.Singleton.IsChs. Saving in the
                    // dialog raises SaveEvent, which pushes the new fee rates into every TTrade
                    // instance through UpdateFeeInfo.
                    _SetFeeInfoCommand = new RelayCommand(
                            param =>
                            {
                                var vm = new TTradeFeeInfoSettingViewModel();

                                var window = new DefaultWindow
                                {
                                    Title = ResourcesHelper.GetResource("Res_SetTransactionRate"),
                                    ShowInTaskbar = false,
                                    ResizeMode = ResizeMode.NoResize,
                                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                                    Owner = Application.Current.MainWindow,
                                    Width = LocalizationHelper.Singleton.IsChs ? 300 : 380,
                                    Height = LocalizationHelper.Singleton.IsChs ? 320 : 340,
                                    Content = vm
                                };

                                vm.SaveEvent += (o, e) =>
                                {
                                    this.UpdateFeeInfo();
                                };

                                vm.RequestClose += (o, e) =>
                                {
                                    window.Close();
                                };

                                window.ShowDialog();
                            },
                            param =>
                            {
                                return true;
                            }
                        );
                }

                return _SetFeeInfoCommand;
            }
        }

        public TTradeCategoryViewModel() : base(StrategyType.TTrade)
        {
            // Starts the fee query without awaiting it; the returned task is discarded.
            _ = TTradeUtils.QueryFeeInfos();

            // If the saved setting enables export, the scheduler is armed here with doRunFirst
            // false. Any exception is caught so construction still finishes.
            try
            {
                DoCsv(IsAutoExport, false);
            }
            catch (Exception)
            {
            }

            initWhiteList();
        }

        private async void initWhiteList()
        {
            // Subscribes before loading, so an update raised while the list is still loading also
            // reaches UpdateWhiteList.
            TTradeUtils.WhiteListUpdateEvent += this.TTradeUtils_WhiteListUpdateEvent;

            await TTradeUtils.LoadWhiteList();

            // Queues the instance refresh on the UI dispatcher, the same way the event handler
            // below does.
            await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.UpdateWhiteList();
            }));
        }

        private void TTradeUtils_WhiteListUpdateEvent(object sender, EventArgs e)
        {
            // Queues the refresh on the UI dispatcher instead of running it on the thread that
            // raised the event.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.UpdateWhiteList();
            }));
        }

        /// <summary>
        /// 更新白名单信息
        /// </summary>
        private void UpdateWhiteList()
        {
            // Takes the factory's instances for this category's StrategyType and asks each one to
            // rebuild its participation info.
            var intanceList = StrategyViewModelFactory.GetInstance().GetInstanceList(StrategyType).Select(x => x as TTradeInstanceViewModel).ToList();
            intanceList?.ForEach(x =>
            {
                x.UpdateParticipateInfos();
            });
        }

        /// <summary>
        /// 更新策略参数
        /// </summary>
        private void UpdateFeeInfo()
        {
            // Takes the factory's instances for this category's StrategyType and asks each one to
            // refresh its fee info after the fee dialog saves.
            var intanceList = StrategyViewModelFactory.GetInstance().GetInstanceList(StrategyType).Select(x => x as TTradeInstanceViewModel).ToList();
            intanceList?.ForEach(x =>
            {
                x.UpdateFeeInfo();
            });
        }

        /// <summary>
        /// Bound to the toggle's enabled state. AddParam turns it off while a save is in progress,
        /// so the toggle cannot be flipped again before the result returns.
        /// </summary>
        protected bool _IsAutoExportEnabled = true;
        private readonly object WriteLock = new object();
        /// <summary>
        /// The time of day 15:02:00. It is passed to the export scheduler and shown in the settings
        /// dialog.
        /// </summary>
        private static readonly TimeSpan StartTime = new TimeSpan(15, 2, 0);
        /// <summary>
        /// Relative default folder, used when no export directory has been saved. It resolves
        /// against the process working directory.
        /// </summary>
        private static readonly string _DefaultAutoExportCSVDir = ".\\TTradeCsvExport";

        public bool IsAutoExportEnabled
        {
            get => _IsAutoExportEnabled;
            set
            {
                if (_IsAutoExportEnabled != value)
                {
                    _IsAutoExportEnabled = value;
                    OnPropertyChanged(nameof(IsAutoExportEnabled));
                }
            }
        }

        /// <summary>
        /// Makes the bound control re-read the stored flag instead of keeping whatever the user
        /// clicked.
        /// </summary>
        private void RaiseIsAutoExportChanged()
        {
            OnPropertyChanged(nameof(IsAutoExport));
        }

        public bool IsAutoExport
        {
            // Only the stored string "1" counts as enabled; any other value reads as off.
            get { return "1" == GetParam(Const.SettingConst.GUI_TTrade_AutoExportDTradePnlCsvEnable); }
            set
            {
                try
                {
                    // Turning on does not save directly: ShowDlg saves "1" and the directory only
                    // if the user confirms. Turning off saves "0" and, once the stored value has
                    // actually changed, stops the scheduler through DoCsv.
                    if (value)
                    {
                        ShowDlg();
                    }
                    else
                    {
                        AddParam(list =>
                        {
                            Helper.WHelper.AddToSaveSystemParamValueField(list, Const.SettingConst.GUI_TTrade_AutoExportDTradePnlCsvEnable, "0");
                        }, isChanged =>
                        {
                            if (isChanged)
                            {
                                try
                                {
                                    DoCsv(IsAutoExport, false);
                                }
                                catch (Exception)
                                {
                                }
                            }
                        });
                    }
                }
                catch (Exception)
                {
                    
                }
                finally
                {
                    // Runs even when the directory dialog was cancelled. In that case nothing was
                    // saved, so the re-read returns the old value and the check box goes back to
                    // unchecked.
                    RaiseIsAutoExportChanged();
                }
            }
        }

        private void ShowDlg()
        {
            TTradeAutoExportDTradePnlCsvViewModel vm = new TTradeAutoExportDTradePnlCsvViewModel();
            // The dialog starts with the fixed export time and the saved directory, or the default
            // folder if none is saved.
            vm.Time = StartTime;
            vm.OutputDir = GetParam(Const.SettingConst.GUI_TTrade_AutoExportDTradePnlCsvDir, _DefaultAutoExportCSVDir);

            DefaultWindow window = new DefaultWindow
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
            // On confirm, the enable flag and the chosen directory are saved together in one list.
            // If the flag changed, the scheduler is rebuilt with doRunFirst true.
            vm.SettingEvent += (a, b) =>
            {
                AddParam(list =>
                {
                    Helper.WHelper.AddToSaveSystemParamValueField(list, Const.SettingConst.GUI_TTrade_AutoExportDTradePnlCsvEnable, "1");
                    Helper.WHelper.AddToSaveSystemParamValueField(list, Const.SettingConst.GUI_TTrade_AutoExportDTradePnlCsvDir, vm.OutputDir);
                }, isChanged =>
                {
                    if (isChanged)
                    {
                        try
                        {
                            DoCsv(IsAutoExport, true);
                        }
                        catch (Exception)
                        {
                        }
                    }
                });
            };
            vm.RequestClose += (a, b) =>
            {
                window.Close();
            };

            window.ShowDialog();
        }

        /// <summary>
        /// The caller fills the list of parameters to save. The current IsAutoExport is captured
        /// before saving so the callback can report whether the stored flag changed. For example,
        /// going from off to a saved "1" gives true; saving the same flag again with a new
        /// directory gives false, and the scheduler is not rebuilt.
        /// </summary>
        public void AddParam(Action<System.Collections.Generic.List<SystemParamValueField>> action, Action<bool> callback)
        {
            var list = new System.Collections.Generic.List<SystemParamValueField>();

            action.Invoke(list);

            this.IsAutoExportEnabled = false;

            var oldValue = this.IsAutoExport;

            // The completion action re-enables the toggle and refreshes the binding before
            // invoking the callback.
            Helper.WHelper.SaveSystemParamValueField(list, false, false, 5000, true, () =>
            {
                this.IsAutoExportEnabled = true;
                RaiseIsAutoExportChanged();
                callback?.Invoke(oldValue != IsAutoExport);
            });
        }

        /// <summary>
        /// Disposes the old scheduler first on every call, so each call leaves at most one
        /// scheduler created here.
        /// </summary>
        private void DoCsv(bool value, bool doRunFirst)
        {
            _TaskSchedulerEx?.Dispose();
            if (value)
            {
                _TaskSchedulerEx = new Utils.TaskSchedulerEx((obj) =>
                {
                    // WriteLock keeps runs from overlapping. The work runs synchronously on the UI
                    // thread, and InstanceView.SyncObject is held while the instances are read.
                    lock (WriteLock)
                    {
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            try
                            {
                                lock (InstanceView.SyncObject)
                                {
                                    var datetime = DateTime.Today;
                                    // The directory is read on every run, so a directory saved
                                    // later takes effect without rebuilding the scheduler. A
                                    // missing folder is created.
                                    var logDir = GetParam(Const.SettingConst.GUI_TTrade_AutoExportDTradePnlCsvDir, _DefaultAutoExportCSVDir);

                                    if (!System.IO.Directory.Exists(logDir))
                                    {
                                        System.IO.Directory.CreateDirectory(logDir);
                                    }

                                    string logFileName;
                                    int index = 1;

                                    //防止重复写入
                                    while (true)
                                    {
                                        // Picks the first unused file name for today. For example,
                                        // if the _1 and _2 files for today already exist, this run
                                        // writes _3.
                                        logFileName = System.IO.Path.Combine(logDir, $"TTradePnl_{datetime:yyyy-MM-dd}_{index}.csv");
                                        if (!System.IO.File.Exists(logFileName))
                                            break;

                                        index++;
                                    }

                                    // Writes the file as UTF-8, one chunk per item from
                                    // ExportData, and closes it before the completion alert is
                                    // posted.
                                    using (var writer = new StreamWriter(logFileName, false, System.Text.Encoding.UTF8))
                                    {
                                        foreach (var item in ExportData.GetPendingAndFillInfosCSVData(InstanceView.Cast<TTradeInstanceViewModel>().ToArray()))
                                        {
                                            writer.Write(item);
                                        }
                                    }

                                    ClientAlertManager.Singleton.AppendLocalAlert(ResourcesHelper.GetResource("Res_TTradeAutomaticExportExecutionStatisticsInformationCompletedFile", WordsType.Prefix) + logFileName);
                                }
                            }
                            catch (Exception ex)
                            {
                                // Any failure during the run, including directory or file errors,
                                // is reported as a local alert with the exception message.
                                ClientAlertManager.Singleton.AppendLocalAlert(ResourcesHelper.GetResource("Res_TheStatisticalInformationOfTTradeAutomaticExportExecutionIs", WordsType.Prefix) + ex.Message);
                            }
                        });
                    }
                }
                , TimeSpan.FromSeconds(1)
                , StartTime
                , doRunFirst);
            }
        }

        private ICommand _AutoExportDTradePnlCsvCommand;
        public ICommand AutoExportDTradePnlCsvCommand
        {
            get
            {
                if (_AutoExportDTradePnlCsvCommand == null)
                {
                    _AutoExportDTradePnlCsvCommand = new RelayCommand(
                            param =>
                            {
                            },
                            param =>
                            {
                                return true;
                            }
                        );
                }

                return _AutoExportDTradePnlCsvCommand;
            }
        }
    }
}
