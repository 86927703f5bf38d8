/*
 * Runs the GXPair3 strategy category screen. It groups the instance grid by the long or short
 * account description and saves those two toggles. It imports instances from a CSV file, and it
 * schedules a CSV export of the grid's instances. The category view model reads both grouping keys
 * on first load and rewrites them whenever one toggle changes. The export toggle saves its setting
 * through AddParam, which runs asynchronously and afterwards calls DoCsv to rebuild the export
 * scheduler only if the stored flag actually changed. The import view model parses a chosen file
 * into GXPair3Param rows, checks them, and then creates or starts the instances.
 */
using CATSBizManager_CSharp;
using Microsoft.Win32;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.Utils;
using WCATSWPF.ViewModel.Other;
using WCATSCS;

namespace WCATSWPF.ViewModel.Strategy.GXPair3
{
	public class GXPair3CategoryViewModel : DataGridStrategyCategoryViewModel
    {
		/// <summary>
		/// Backing fields for the two grouping toggles; the setters keep at most one of them true.
		/// </summary>
		private bool _IsLongAccountGroup;
		private bool _IsShortAccountGroup;
		/// <summary>
		/// Held around each scheduled export callback so that export runs cannot overlap.
		/// </summary>
		private readonly object WriteLock = new object();
		/// <summary>
		/// 15:02:00 is both the default time shown in the export dialog and the time argument given
		/// to TaskSchedulerEx.
		/// </summary>
		private readonly static TimeSpan StartTime = new TimeSpan(15, 2, 0);

		public GXPair3CategoryViewModel() : base(StrategyType.GXPair3)
		{
			try
			{
				// Builds the export scheduler from the saved flag without an immediate first run;
				// any exception is ignored so the view model is still created.
				DoCsv(IsAutoExport, false);
			}
			catch (Exception)
			{
			}
		}

		protected override bool InstanceFilter(StrategyInstanceViewModel instance)
        {
			// An instance is shown only when both the UI filter and the search text filter accept
			// it.
			return UIInstanceFilter(instance) && SearchStringFilter(instance);
        }

		/// <summary>
		/// Asks for a single CSV file; if the dialog is cancelled the path stays empty and no
		/// import window opens.
		/// </summary>
		protected override void DoImportCSVFile(object param)
        {
			string path = string.Empty;
			var openfiledlg = new System.Windows.Forms.OpenFileDialog();
			openfiledlg.Filter = "CSV Files (.csv)|*.csv|All Files (*.*)|*.*";
			openfiledlg.FilterIndex = 1;
			openfiledlg.Multiselect = false;

			if (openfiledlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				path = openfiledlg.FileName;
			}

			if (!string.IsNullOrEmpty(path))
			{
				var vm = new GXPair3CSVImportViewModel();
				// Setting FileName parses the file at once, so the window opens already showing
				// the rows or an error message.
				vm.FileName = path;

				var window = new DefaultWindow
				{
					Title = ResourcesHelper.GetResource("Res_ImportVolumeFollowingIntradayTrading"),
					WindowStartupLocation = WindowStartupLocation.CenterScreen,
					ShowInTaskbar = false,
					Owner = Application.Current.MainWindow,
					Width = 1000,
					Height = 600,
					Content = vm,
					ResizeMode = ResizeMode.NoResize
				};

				// The import view model asks to close after a successful add, and that closes this
				// modal window.
				vm.RequestClose += (o, e) =>
				{
					window.Close();
				};

				window.Closed += (o, e) =>
				{
				};

				window.ShowDialog();
			}
        }

		protected override void OnFirstLoad(object param)
        {
			base.OnFirstLoad(param);
            // The long toggle is on unless the stored value is exactly "0", while the short toggle
            // needs exactly "1". Long is applied first, so if both are set, the short setter then
            // clears long and short wins.
            if (WHelper.GetConfigByKey(SettingConst.GUI_VolTo_LongAccountGroup_Check) != "0")
            {
				IsLongAccountGroup = true;
			}
			if (WHelper.GetConfigByKey(SettingConst.GUI_VolTo_ShortAccountGroup_Check) == "1")
			{
				IsShortAccountGroup = true;
			}
		}

		public bool IsLongAccountGroup
		{
			get { return _IsLongAccountGroup; }
			// Turning long on clears short through the field rather than its setter, which avoids
			// re-entering the setter and a second regroup. Short's "0" is saved and a change is
			// raised for it by hand. Turning long off leaves short as it is, so both can be off
			// and the grid is then ungrouped.
			set
			{
				if (_IsLongAccountGroup != value)
				{
					_IsLongAccountGroup = value;
					OnPropertyChanged("IsLongAccountGroup");
					if (_IsLongAccountGroup == true)
					{
						_IsShortAccountGroup = false;
						WHelper.ModifyConfiguration(SettingConst.GUI_VolTo_ShortAccountGroup_Check, _IsShortAccountGroup ? "1" : "0", "");
						OnPropertyChanged("IsShortAccountGroup");
					}
					// Regrouping is queued on the UI dispatcher after a 50 ms delay instead of
					// running inline in the setter.
					Task.Delay(50).ContinueWith(x =>
					{
						Application.Current.Dispatcher.BeginInvoke(new Action(() =>
						{
							RefreshGroup();
						}));
					});
					WHelper.ModifyConfiguration(SettingConst.GUI_VolTo_LongAccountGroup_Check, _IsLongAccountGroup ? "1" : "0", "");
				}
			}
		}
		public bool IsShortAccountGroup
		{
			get { return _IsShortAccountGroup; }
			set
			{
				// Mirrors IsLongAccountGroup: turning short on clears long through its field,
				// saves "0" for it, and queues the same delayed regroup.
				if (_IsShortAccountGroup != value)
				{
					_IsShortAccountGroup = value;
					OnPropertyChanged("IsShortAccountGroup");
                    if (_IsShortAccountGroup == true)
                    {
						_IsLongAccountGroup = false;
						WHelper.ModifyConfiguration(SettingConst.GUI_VolTo_LongAccountGroup_Check, _IsLongAccountGroup ? "1" : "0", "");
						OnPropertyChanged("IsLongAccountGroup");
					}
					Task.Delay(50).ContinueWith(x =>
					{
						Application.Current.Dispatcher.BeginInvoke(new Action(() =>
						{
							RefreshGroup();
						}));
					});
					WHelper.ModifyConfiguration(SettingConst.GUI_VolTo_ShortAccountGroup_Check, _IsShortAccountGroup ? "1" : "0", "");
				}
			}
		}

		/// <summary>
		/// Rebuilds grouping under the view's SyncObject inside DeferRefresh, so the view regroups
		/// once when the block ends. Old groups are always cleared first. Long takes precedence if
		/// both flags are set, and with neither set the view stays ungrouped. Live grouping lets
		/// rows move between groups when their description values change.
		/// </summary>
		private void RefreshGroup()
		{
			if (InstanceView != null)
			{
				lock (InstanceView.SyncObject)
				{
					using (InstanceView.DeferRefresh())
					{
						InstanceView.IsLiveGrouping = true;
						InstanceView.GroupDescriptions.Clear();
						InstanceView.LiveGroupingProperties.Clear();
						if (IsLongAccountGroup)
						{
							InstanceView.LiveGroupingProperties.Add("Param.AcctLongDesc");
							var groupByCustom = new PropertyGroupDescription("Param.AcctLongDesc");
							InstanceView.GroupDescriptions.Add(groupByCustom);
						}
						else if (IsShortAccountGroup)
						{
							InstanceView.LiveGroupingProperties.Add("Param.AcctShortDesc");
							var groupByCustom = new PropertyGroupDescription("Param.AcctShortDesc");
							InstanceView.GroupDescriptions.Add(groupByCustom);
						}
					}
				}
			}
		}

         /// <summary>
         /// Set to false by AddParam while a parameter save is pending and back to true in its
         /// completion callback.
         /// </summary>
         protected bool _IsAutoExportEnabled = true;
         public bool IsAutoExportEnabled
         {
             get { return _IsAutoExportEnabled; }
             set
             {
                if (_IsAutoExportEnabled != value)
                {
                    _IsAutoExportEnabled = value; OnPropertyChanged("IsAutoExportEnabled");
                }
            }
        }

        /// <summary>
        /// Only raises the notification; bindings then call the getter, which reads the saved
        /// parameter again.
        /// </summary>
        void RaiseIsAutoExportChanged()
        {
            OnPropertyChanged("IsAutoExport");
        }

        /// <summary>
        /// The getter reads the system parameter on every call and is true only for "1". The setter
        /// never stores the value: true opens the directory dialog, and false saves "0". The
        /// finally block re-notifies, so if the dialog is cancelled the binding reads back the
        /// unchanged saved value.
        /// </summary>
        public bool IsAutoExport
        {
            get
            {
                string param_IsAutoExport = GetParam(SettingConst.GUI_GXPairs_AutoExportGXPair3PnlCsvEnable, "");
                return param_IsAutoExport == "1";
            }
            set
            {
                try
                {
                    if (value == true)
                    {
                        ShowDlg();
                    }
                    else
                    {
                        AddParam((List<SystemParamValueField> list) =>
                        {
                            WHelper.AddToSaveSystemParamValueField(list, SettingConst.GUI_GXPairs_AutoExportGXPair3PnlCsvEnable, "0", "", "WCATS");
                        }, (bool isChanged) =>
                        {
                            if (isChanged)
                            {
                                try
                                {
                                    // With the flag now off, DoCsv only disposes the existing
                                    // scheduler.
                                    DoCsv(IsAutoExport, false);
                                }
                                catch (Exception e)
                                {
                                }
                            }
                        });
                    }
                }
                catch
                {
                }
                finally
                {
                    RaiseIsAutoExportChanged();
                }
            }
        }

        /// <summary>
        /// A relative path, so it resolves against the process's current directory when the export
        /// runs.
        /// </summary>
        private static readonly string _DefaultAutoExportCSVDir = @".\GXPair3CsvExport";

        private void ShowDlg()
        {
            // Time and OutputDir are prefilled from StartTime and the saved directory, or the
            // default directory if none is saved.
            var vm = new GXPair3AutoExportRzrqMatchPnlCsvViewModel();

            vm.Time = StartTime;
            vm.OutputDir = GetParam(SettingConst.GUI_GXPairs_AutoExportGXPair3PnlCsvDir, _DefaultAutoExportCSVDir);

            var window = new DefaultWindow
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

            // Saves the enable flag and the directory in one batch. If the flag was already on and
            // only the directory changed, isChanged is false and the scheduler is kept, but each
            // export reads the directory again, so the new one is still used.
            vm.SettingEvent += (a, b) =>
            {
                AddParam((List<SystemParamValueField> list) =>
                {
                    WHelper.AddToSaveSystemParamValueField(list, SettingConst.GUI_GXPairs_AutoExportGXPair3PnlCsvEnable, "1", "", "WCATS");
                    WHelper.AddToSaveSystemParamValueField(list, SettingConst.GUI_GXPairs_AutoExportGXPair3PnlCsvDir, vm.OutputDir, "", "WCATS");
                }, (bool isChanged) =>
                {
                    if (isChanged)
                    {
                        try
                        {
                            DoCsv(IsAutoExport, true);
                        }
                        catch (Exception e)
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
        /// The caller's action fills the list to save, and the toggle is disabled until the save
        /// completes. The flag is captured before the save so the callback can report a real
        /// change. For example, with "0" stored and the user enabling export, storeValue is false,
        /// IsAutoExport becomes true, and the callback receives true, which leads to DoCsv(true,
        /// true).
        /// </summary>
        public void AddParam(Action<List<SystemParamValueField>> action, Action<bool> callback)
        {
            List<SystemParamValueField> list = new List<SystemParamValueField>();
            action.Invoke(list);
            IsAutoExportEnabled = false;

            bool storeValue = IsAutoExport;
            WHelper.SaveSystemParamValueField(list, 
                false, 
                false, 
                5000,
                true, 
                () =>
                {
                    IsAutoExportEnabled = true;
                    RaiseIsAutoExportChanged();
                    callback?.Invoke(storeValue != IsAutoExport);
                });
        }

        /// <summary>
        /// The current export scheduler; DoCsv disposes it and replaces it.
        /// </summary>
        protected WCATSWPF.Utils.TaskSchedulerEx _TaskSchedulerEx;
        private void DoCsv(bool value, bool doRunFirst)
        {
            // Any previous scheduler is disposed before anything else, so calling DoCsv with false
            // simply tears export down.
            var old = _TaskSchedulerEx;
            if (old != null)
            {
                old.Dispose();
                old = null;
            }

            if (value == true)
            {
                _TaskSchedulerEx = new TaskSchedulerEx((obj) =>
                {
                    lock (WriteLock)
                    {
                        // Export runs synchronously on the UI dispatcher and under the view's
                        // SyncObject, because it enumerates InstanceView.
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            try
                            {
                                lock (this.InstanceView.SyncObject)
                                {
                                    var date = DateTime.Today;
                                    string dir = GetParam(SettingConst.GUI_GXPairs_AutoExportGXPair3PnlCsvDir, _DefaultAutoExportCSVDir);
                                    if (!Directory.Exists(dir)) Directory.CreateDirectory(dir);
                                    string fileName;
                                    // Picks the first unused index for today's file name. For
                                    // example, if the _1 and _2 files already exist, index ends at
                                    // 3.
                                    int index = 1;
                                    while (true)
                                    {
                                        fileName = Path.Combine(dir, $"GXPair3Pnl_{date.ToString("yyyy-MM-dd")}_{index}.csv");
                                        if (File.Exists(fileName) == false) break;
                                        index++;
                                    }
                                    // Overwrite mode is harmless here because the name was just
                                    // chosen as new; Encoding.UTF8 writes a byte order mark first.
                                    using (var fileWriter = new StreamWriter(fileName, false, Encoding.UTF8))
                                    {
                                        // Takes a snapshot of the view's current items, so only
                                        // rows that pass the filter are exported, in view order.
                                        // An item of another type would fail the cast, and that
                                        // failure is reported by the catch below.
                                        foreach (var str in ExportData.GetGXPair3CSVData(this.InstanceView.Cast<GXPair3InstanceViewModel>().ToArray()))
                                        {
                                            fileWriter.Write(str);
                                        }
                                    }
                                    ClientAlertManager.Singleton.AppendLocalAlert(ResourcesHelper.GetResource("Res_GXPair3AutomaticExportExecutionStatisticsInformationCompletedFile", WordsType.Message) + fileName);
                                }
                            }

                            catch (Exception ex)
                            {
                                // Export failures become a local alert carrying the exception
                                // message.
                                ClientAlertManager.Singleton.AppendLocalAlert(ResourcesHelper.GetResource("Res_TheStatisticalInformationOfGXPair3AutomaticExportExecutionIs", WordsType.Message) + ex.Message);
                            }
                        });
                    }
                }, TimeSpan.FromSeconds(1), StartTime, doRunFirst);
            }
        }

        private System.Windows.Input.ICommand _AutoExportGXPari3PnlCsvCommand;
        public System.Windows.Input.ICommand AutoExportDTradePnlCsvCommand
        {
            get
            {
                if (_AutoExportGXPari3PnlCsvCommand == null)
                {
                    _AutoExportGXPari3PnlCsvCommand = new RelayCommand(param =>
                    {
                    }, param =>
                    {
                        return true;
                    });
                }

                return _AutoExportGXPari3PnlCsvCommand;
            }
        }

    }



	/// <summary>
	/// Holds the chosen file, the parsed rows and the error state for the import dialog; AddCommand
	/// turns valid rows into instances.
	/// </summary>
	public class GXPair3CSVImportViewModel : CloseableViewModel
    {
		private string _FileName;
		public string FileName
		{
			get { return _FileName; }
			set
			{
				// Clears the earlier results before parsing, so a failed parse does not leave
				// stale rows shown.
				if (_FileName != value)
				{
					_FileName = value;
					OnPropertyChanged("FileName");

					Lines = null;
					HasInvalideLine = false;
					ErrorMsg = string.Empty;
					LoadFile();
				}
			}
		}

		private string _ErrorMsg;
		public string ErrorMsg
		{
			get { return _ErrorMsg; }
			set
			{
				if (_ErrorMsg != value)
				{
					_ErrorMsg = value;
					OnPropertyChanged("ErrorMsg");
				}
			}
		}

		private IEnumerable<GXPair3Param> _Lines;
		public IEnumerable<GXPair3Param> Lines
		{
			get { return _Lines; }
			set
			{
				if (_Lines != value)
				{
					_Lines = value;
					OnPropertyChanged("Lines");
					// Makes WPF re-query CanExecute, so AddCommand becomes enabled or disabled as
					// soon as Lines changes.
					CommandManager.InvalidateRequerySuggested();
				}
			}
		}

		private bool _HasInvalideLine;
		public bool HasInvalideLine
		{
			get { return _HasInvalideLine; }
			set
			{
				// Set only when at least one row was parsed and one of them has IsValide false.
				if (_HasInvalideLine != value)
				{
					_HasInvalideLine = value;
					OnPropertyChanged("HasInvalideLine");
				}
			}
		}

		private ICommand _Addcommand;
		public ICommand AddCommand
		{
			get
			{
				if (_Addcommand == null)
				{
					// A parameter of "true" starts the new instances; anything else only adds
					// them. The dialog closes only when AddStrategy succeeds.
					_Addcommand = new RelayCommand(o =>
					{
						if (AddStrategy((string)o == "true" ? true : false))
						{
							CloseCommand.Execute("");
						}
					}, o =>
					{
						// Enabled only when rows exist and every row is valid. An empty list
						// passes, so adding it closes the dialog and creates nothing.
						return Lines != null ? Lines.FirstOrDefault(x => !x.IsValide) == null : false;
					});
				}

				return _Addcommand;
			}
		}

		private bool AddStrategy(bool start)
		{
			if (Lines != null)
			{
				// Validity is checked again here because Execute can be called without CanExecute
				// being consulted.
				if (Lines.FirstOrDefault(x => !x.IsValide) == null)
				{
					IList<StrategyInstanceViewModel> strategys = new List<StrategyInstanceViewModel>();
					foreach (var line in Lines)
					{
						// Each row is copied into the Param of a new instance.
						var strategy = new GXPair3InstanceViewModel();
						line.CopyTo(strategy.Param);
						strategys.Add(strategy);
					}

					if (start)
					{
						// Starting passes the whole batch in one call, while the add-only path
						// registers each instance separately with the factory.
						StrategyInstanceOperateUtils.StartInstances(strategys);
					}
					else
					{
						foreach (var strategy in strategys)
						{
							StrategyViewModelFactory.GetInstance().AddStrategy(strategy);
						}
					}

					return true;
				}
			}

			return false;
		}

		private ICommand _OpenFileCommand;
		public ICommand OpenFileCommand
		{
			get
			{
				if (_OpenFileCommand == null)
				{
					_OpenFileCommand = new RelayCommand(o =>
					{
						if (!string.IsNullOrEmpty(FileName))
						{
							try
							{
								// Opens the file with the shell's default program for it; any
								// failure is shown in a message box.
								System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(FileName)
								{
									UseShellExecute = true
								});
							}
							catch (Exception ex)
							{
								MessageBoxUtils.WPFMessageBox.Show(ex.Message, ResourcesHelper.GetResource("Res_AbnormalInformation"), MessageBoxButton.OK, MessageBoxImage.Error, true, false);
							}
						}
					}, o =>
					{
						return !string.IsNullOrEmpty(FileName);
					});
				}

				return _OpenFileCommand;
			}
		}

		private ICommand _LoadFileCommand;
		public ICommand LoadFileCommand
		{
			get
			{
				if (_LoadFileCommand == null)
				{
					// Reparsing goes through this command because assigning the same FileName
					// again is ignored by its setter.
					_LoadFileCommand = new RelayCommand(o =>
					{
						ErrorMsg = string.Empty;
						Lines = null;
						HasInvalideLine = false;

						LoadFile();
					}, o =>
					{
						return !string.IsNullOrEmpty(FileName);
					});
				}

				return _LoadFileCommand;
			}
		}

		private ICommand _SwitchFileCommand;
		public ICommand SwitchFileCommand
		{
			get
			{
				if (_SwitchFileCommand == null)
				{
					_SwitchFileCommand = new RelayCommand(param =>
					{
						var openfiledlg = new System.Windows.Forms.OpenFileDialog();
						openfiledlg.Filter = "CSV Files (.csv)|*.csv|All Files (*.*)|*.*";
						openfiledlg.FilterIndex = 1;
						openfiledlg.Multiselect = false;

						if (openfiledlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
						{
							// Picking the same path again does not reload the file, since the
							// FileName setter skips equal values.
							FileName = openfiledlg.FileName;
						}
					});
				}

				return _SwitchFileCommand;
			}
		}

		private void LoadFile()
		{
			try
			{
				// If parsing throws, Lines stays null and ErrorMsg holds the message, which keeps
				// AddCommand disabled.
				Lines = ParseFileContent(FileName);

				if (Lines != null && Lines.Count() > 0)
				{
					HasInvalideLine = Lines.FirstOrDefault(x => !x.IsValide) != null;
				}
			}
			catch (Exception ex)
			{
				ErrorMsg = ex.Message;
			}
		}

		private List<GXPair3Param> ParseFileContent(string fileName)
		{
			using (var reader = new WCATSCS.Utils.CSVFile.CSVReader(fileName, ',', '\"', true))
			{
				List<GXPair3Param> result = new List<GXPair3Param>();

				// Drops rows with no fields and rows whose single field is blank.
				var lines = reader.Lines().Where(x => x.Length != 0 && !(x.Length == 1 && string.IsNullOrEmpty(x[0].Trim()))).ToList();

				// 下边这几个函数能够检查出很多场景的错误（但20字段的情况无效），使用gxpair3类（GXPair3Param.FIELDS）明确传入标题头来解决。
				Common.Checks.CheckCsvColumns(lines, new[] { typeof(GXPair3Param) });

				// Keys take the form account type, account and symbol. A row whose short key
				// matches an earlier row's long key, or the reverse, is rejected. For example, row
				// 1 long on account A for symbol X followed by row 2 short on A for X throws. The
				// checks run before the current row's keys are added, so each row is compared only
				// with earlier rows.
				ISet<string> symbolBuySet = new HashSet<string>();
				ISet<string> symbolSellSet = new HashSet<string>();
				int csvRow = 0;
				try
				{
					foreach (var fileds in lines)
					{
						csvRow++;

						GXPair3Param param = new GXPair3Param();

						int csvIndex = 0;
						// Columns are read in a fixed order: two for the long account, two for the
						// short account, then symbol, long side, short side, target rate, target
						// quantity, mode, style, maximum exposure, maximum loss, start time and
						// end time. A short row throws on indexing and gets its row number added
						// below.
						param.SetAccountLong(fileds[csvIndex++].Trim(), fileds[csvIndex++].Trim());
						param.SetAccountShort(fileds[csvIndex++].Trim(), fileds[csvIndex++].Trim());

						string symbol = fileds[csvIndex++].Trim();
						try
						{
							// If padding or appending the exchange throws, the trimmed raw symbol
							// is kept as it is.
							symbol = WHelper.PadSymbol(symbol);
							param.SymbolFull = WHelper.AppendExchange(symbol, true, true);
						}
						catch (Exception)
						{
							param.SymbolFull = symbol;
						}

                        //Check target
                        var buyKey = $"{param.AcctTypeLong}_{param.AcctLong}_{param.SymbolFull}";
                        var sellKey = $"{param.AcctTypeShort}_{param.AcctShort}_{param.SymbolFull}";

						if (symbolBuySet.Contains(sellKey))
						{
							throw new Exception(ResourcesHelper.GetResource("Res_ATargetInDifferentInstancesOfTheSameTradingAccountHasBothLongAnd", WordsType.Message) + $"{param.SymbolFull}");
						}

                        if (symbolSellSet.Contains(buyKey))
                        {
							throw new Exception(ResourcesHelper.GetResource("Res_ATargetInDifferentInstancesOfTheSameTradingAccountHasBothLongAnd", WordsType.Message) + $"{param.SymbolFull}");
						}

						symbolBuySet.Add(buyKey);
						symbolSellSet.Add(sellKey);
                        param.TradeSideLong = fileds[csvIndex++].Trim();
                        param.TradeSideShort = fileds[csvIndex++].Trim();
						param.TargetRate = fileds[csvIndex++].Trim().GetDouble();
						param.TargetQty = fileds[csvIndex++].Trim().GetInt();
						param.TradingMode = EnumHelper.CheckEnum(EnumHelper.ToEnum<TradingMode>(fileds[csvIndex++].Trim()));
						param.TradingStyle = EnumHelper.CheckEnum(EnumHelper.ToEnum<TradingStyle>(fileds[csvIndex++].Trim()));
						param.MaxExposureQty = fileds[csvIndex++].Trim().GetInt();
						param.MaxLoss = fileds[csvIndex++].Trim().GetDouble();
						// Times are left-padded to six digits before parsing as HHmmss, so "93000"
						// becomes "093000", which is 09:30:00.
						param.StartTime = fileds[csvIndex++].Trim().PadLeft(6, '0').ToDateTime("HHmmss");
						param.EndTime = fileds[csvIndex++].Trim().PadLeft(6, '0').ToDateTime("HHmmss");

						result.Add(param);
					}
				}
				catch (Exception ex)
				{
					// csvRow counts kept rows from 1, and one is added, so a failure on the first
					// data row reports 2. Because blank rows were filtered out, this number can
					// differ from the line number in the file.
					throw new Exception($"行号:{csvRow + 1},{ex.Message}");
				}

				return result;
			}
		}
	}

	public static class GXPair3Helpers
    {
		/// <summary>
		/// A shared template for dialogs: a fixed-size 400 by 520 window centred on the main
		/// window, with the given view model as its content.
		/// </summary>
		public static DefaultWindow GetWindow(object vm)
        {
			return new DefaultWindow
			{
				ShowInTaskbar = false,
				ResizeMode = ResizeMode.NoResize,
				WindowStartupLocation = WindowStartupLocation.CenterOwner,
				Owner = Application.Current.MainWindow,
				Width = 400,
				Height = 520,
				Content = vm
			};
		}
		/// <summary>
		/// A new list is returned on each call, so callers may change it without affecting other
		/// callers.
		/// </summary>
		public static List<string> GetSellSide()
		{
			return new List<string>() { "2", "B", "D" };
		}
		public static List<string> GetBuySide()
		{
			return new List<string>() { "1", "A", "C" };
		}
	}


}
