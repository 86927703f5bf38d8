/*
 * Imports algorithm orders from a nine-column CSV, logs in each row's account in the background,
 * and starts one credit close-position algorithm instance per row. Choosing or reloading a file
 * runs LoadFile, which starts a login worker, parses rows into line view models and queues them
 * for login. It then totals the buy and sell reference amounts and groups rows by account, symbol
 * and side. Login callbacks are counted per load generation, and CsvIsValid turns true only when
 * every row logs in successfully and no row is invalid, which enables the add command. Starting
 * checks each group against its quantity limit, asks for confirmation, then starts the instances
 * strictly one after another.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using WCATSCS.Utils.CSVFile;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Strategy.Algo;

namespace WCATSWPF.ViewModel.Strategy.A5TradeSvc
{
	public class TradeSvcCSVImportViewModel : CloseableViewModel
	{
		/// <summary>
		/// Overwritten by the constructor; selects whether column six is a quantity or an amount,
		/// which changes the parameter key sent to the algorithm and how reference totals are
		/// derived.
		/// </summary>
		private TradeSvcImportTargetType _ImportTargetType = TradeSvcImportTargetType.Qty;
		public TradeSvcImportTargetType ImportTargetType
		{
			get { return _ImportTargetType; }
			set { UpdateProperty(ref _ImportTargetType, value); }
		}

		/// <summary>
		/// Passed unchanged to every row's DoAccountLogin call made by the login worker.
		/// </summary>
		public string OperatorNo { get; set; } = string.Empty;
		public string OperatorPasswd { get; set; } = string.Empty;

		/// <summary>
		/// Queue of rows awaiting login; ParseFileContent appends under _doLoginLock and the worker
		/// drains and clears it under the same lock.
		/// </summary>
		List<TradeSvcCSVLineViewModel> _DoAccountLoginList = new List<TradeSvcCSVLineViewModel>();
		object _doLoginLock = new object();
		/// <summary>
		/// Guards the generation, the completion count and the completion flag, which LoadFile,
		/// login callbacks and the worker all share.
		/// </summary>
		object _calLoginCountLock = new object();
		/// <summary>
		/// Volatile because the worker thread polls it to learn when the queue will receive no more
		/// rows.
		/// </summary>
		volatile bool _ParseIsDone = false;

		/// <summary>
		/// Keyed by account type, account, symbol and side; DoCalculateBuySellReferenceAmountInfo
		/// fills it with summed quantities and AddCommand reads it for limit checks.
		/// </summary>
		Dictionary<string, TradeSvcCSVLineViewModel> GroupInsts = new Dictionary<string, TradeSvcCSVLineViewModel>();

		public TradeSvcCSVImportViewModel(TradeSvcImportTargetType type)
		{
			this.ImportTargetType = type;
		}
		#region 属性

		private string _FileName;

		public string FileName
		{
			get { return _FileName; }
			set
			{
				// Only a changed path triggers a reload; LoadFileCommand re-reads the same path.
				if (_FileName != value)
				{
					_FileName = value;

					OnPropertyChanged("FileName");

					Lines = null;
					this.HasInvalideLine = false;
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

		private bool _CsvIsValid = false;

		public bool CsvIsValid
		{
			get => _CsvIsValid;
			set
			{
				if (_CsvIsValid != value)
				{
					_CsvIsValid = value;
					OnPropertyChanged("CsvIsValid");
				}
			}
		}

		List<TradeSvcCSVLineViewModel> _Lines;

		public List<TradeSvcCSVLineViewModel> Lines
		{
			get { return _Lines; }
			set
			{
				if (_Lines != value)
				{
					_Lines = value;
					OnPropertyChanged("Lines");
					// Lines feeds the add command's CanExecute, so WPF is asked to re-evaluate
					// command states.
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
				if (_HasInvalideLine != value)
				{
					_HasInvalideLine = value;
					OnPropertyChanged("HasInvalideLine");
				}
			}
		}
		#endregion

		#region 命令绑定
		ICommand _Addcommand;
		public ICommand AddCommand
		{
			get
			{
				if (_Addcommand == null)
				{
					_Addcommand = new RelayCommand(
						o =>
						{
							// Each group sums all rows for one account, symbol and side, so the
							// limit check sees the combined quantity; the first non-zero result
							// shows its message and aborts before anything starts.
							foreach (KeyValuePair<string, TradeSvcCSVLineViewModel> group in GroupInsts)
							{
								TradeSvcCSVLineViewModel csvLineVM = group.Value;
								int nCheckResult = CATSTradeSvcRccAdapter.GetInstance().CheckAlgoQty(csvLineVM.AccountType, csvLineVM.Account, csvLineVM.AccountName,
											csvLineVM.SymbolFull, csvLineVM.TradeSide, csvLineVM.TargetQty.ToDouble(-1));
								string sErrMsg = CATSTradeSvcRccAdapter.GetInstance().GetErrMsg(nCheckResult);
								if (sErrMsg.IsNullOrEmptyOrWhiteSpace())
								{
									// Fallback text for a code that has no message; it is shown
									// only if the code is non-zero.
									sErrMsg = "超过日交易总量";
								}
								if (nCheckResult != 0)
								{
									MessageBoxUtils.WPFMessageBox.Show(group.Key + ":" + sErrMsg, ResourcesHelper.GetResource("Res_Remind"));
									return;
								}
							}
							if (this.ImportTargetType == TradeSvcImportTargetType.Qty)
							{
								if (MessageBoxUtils.WPFMessageBox.Show("算法单是按目标量下单，确认全部启动？", ResourcesHelper.GetResource("Res_Remind"), enumMessageButtons: System.Windows.MessageBoxButton.YesNo) != System.Windows.MessageBoxResult.Yes)
								{
									return;
								}
							}
							else
							{
								if (MessageBoxUtils.WPFMessageBox.Show("算法单是按目标金额下单，确认全部启动？", ResourcesHelper.GetResource("Res_Remind"), enumMessageButtons: System.Windows.MessageBoxButton.YesNo) != System.Windows.MessageBoxResult.Yes)
								{
									return;
								}
							}
							// The window closes as soon as StartStrategy returns; with several
							// rows the starts continue on a background task after that.
							StartStrategy();
							CloseCommand.Execute("");
						},
						x => CsvIsValid && Lines != null && Lines.FirstOrDefault(v => !v.IsValide()) == null);
				}
				return _Addcommand;
			}
		}

		private void StartStrategy()
		{
			if (Lines != null)
			{
				if (Lines.FirstOrDefault(v => !v.IsValide()) == null)
				{
					// Copies the rows into a separate list, so the starting loop keeps its rows
					// even if a reload assigns a new list to Lines.
					List<TradeSvcCSVLineViewModel> startInstanceList = new List<TradeSvcCSVLineViewModel>();
					foreach (TradeSvcCSVLineViewModel line in Lines)
					{
						startInstanceList.Add(line);
					}

					// Several rows run on a background task because each start blocks until its
					// callback fires; a single row runs on the calling thread.
					if (startInstanceList.Count() > 1)
					{
						Task.Factory.StartNew(() =>
						{
							StartInstanceOnebyOne(startInstanceList);
						});
					}
					else
					{
						StartInstanceOnebyOne(startInstanceList);
					}
				}
			}
		}

		private void StartInstanceOnebyOne(List<TradeSvcCSVLineViewModel> startInstanceList)
		{
			if (startInstanceList == null || startInstanceList.Count() == 0)
			{
				return;
			}

			DateTime dtStart = DateTime.Now;
			for (int i = 0; i < startInstanceList.Count; i++)
			{
				// A fresh event for each row; StartAlgo's callback sets it and WaitOne blocks the
				// loop, so instances start strictly in order and i still names the current row
				// when the callback reads it.
				AutoResetEvent autoEvent = new AutoResetEvent(false);

				Dictionary<string, string> param = new Dictionary<string, string>();
				param["account"] = startInstanceList[i].Account;
				param["accountType"] = startInstanceList[i].AccountType;
				param["symbolFull"] = startInstanceList[i].SymbolFull;
				// The sixth CSV column is sent under targetQty or targetAmt depending on the
				// import mode, with the text passed as written.
				if (ImportTargetType == TradeSvcImportTargetType.Qty)
				{
					param["targetQty"] = startInstanceList[i].TargetQty.ToString();
				}
				else
				{
					param["targetAmt"] = startInstanceList[i].TargetQty.ToString();
				}
				param["tradeSide"] = startInstanceList[i].TradeSide.ToString();

				AlgoParamViewModel algoParam = startInstanceList[i].ConvertToAlgoParam();

				var vm = new A5CreditAlgoClosePosition.CreditAlgoCloseAddViewModel(param, algoParam, null);
				vm.SourceID = startInstanceList[i].AccountName;
				vm.SourceChannel = "tradeSvc";
				if (vm != null)
				{
					vm.StartAlgo((ret, instanceId) =>
					{
						// A start counts as successful only with a true result and a non-empty
						// instance id; otherwise the second callback argument is shown as the
						// error text.
						if (ret && instanceId.Length > 0)
						{
							// Commits the account and stock account for the new instance; only a
							// commit failure is reported, through the UI dispatcher.
							CATSAdapter.CATSCreditClosePositionAdapter.CommitAlgoInstanceParam(new CATSBizManager_CSharp.CommitAlgoInstanceParamReq
							{
								acct = startInstanceList[i].Account,
								acctType = startInstanceList[i].AccountType,
								algoId = algoParam.AlgoId,
								algoInstanceId = instanceId,
								stockAccount = startInstanceList[i].StockAccount,
								compactIdStr = "",
								cashgroupProp = ""
							},
							(retCommit, retmsg) =>
							{
								if (retCommit == false)
								{
									System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
									{
										MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_AlgorithmFailedToStart") + "：" + retmsg, ResourcesHelper.GetResource("Res_Remind"));
									}));
								}
							});
						}
						else
						{
							System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
							{
								MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_AlgorithmFailedToStart") + "：" + instanceId, ResourcesHelper.GetResource("Res_Remind"));
							}));
						}
						// Set on both branches, so the loop moves on after any callback.
						autoEvent.Set();
					}, false);

					autoEvent.WaitOne(-1);
				}
			}
			// Logs the row count and the wall time of the whole serial start.
			WHelper.AppendEventLog(WCATSWPF.Const.LogLevel.Info, $"{startInstanceList.Count} strategyinstance start total {(DateTime.Now - dtStart).TotalMilliseconds} ms");
		}

		ICommand _OpenFileCommand;
		public ICommand OpenFileCommand
		{
			get
			{
				if (_OpenFileCommand == null)
				{
					_OpenFileCommand = new RelayCommand(
						o =>
						{
							if (!string.IsNullOrEmpty(this.FileName))
							{
								try
								{
									// UseShellExecute opens the CSV in the program associated with
									// its extension.
									System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(this.FileName) { UseShellExecute = true });
								}
								catch (Exception ex)
								{
									MessageBoxUtils.WPFMessageBox.Show(ex.Message, ResourcesHelper.GetResource("Res_AbnormalInformation"),
										System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
								}
							}
						}, o => !string.IsNullOrEmpty(this.FileName));
				}
				return _OpenFileCommand;
			}
		}

		ICommand _LoadFileCommand;
		public ICommand LoadFileCommand
		{
			get
			{
				if (_LoadFileCommand == null)
				{
					_LoadFileCommand = new RelayCommand(
						o =>
						{
							// Re-reads the current path, which assigning the same FileName would
							// not do.
							ErrorMsg = string.Empty;
							Lines = null;
							this.HasInvalideLine = false;
							LoadFile();
						}, o => !string.IsNullOrEmpty(this.FileName));
				}
				return _LoadFileCommand;
			}
		}

		ICommand _SwitchFileCommand;
		public ICommand SwitchFileCommand
		{
			get
			{
				if (_SwitchFileCommand == null)
				{
					_SwitchFileCommand = new RelayCommand(
						param =>
						{
							System.Windows.Forms.OpenFileDialog fileDialog = new System.Windows.Forms.OpenFileDialog();
							fileDialog.Filter = "CSV Files (.csv)|*.csv|All Files (*.*)|*.*";
							fileDialog.FilterIndex = 1;
							fileDialog.Multiselect = false;
							// Assigning FileName runs the reset and LoadFile through its setter.
							if (fileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
							{
								this.FileName = fileDialog.FileName;
							}
						}
					);
				}
				return _SwitchFileCommand;
			}
		}
		#endregion

		#region 判断及初始化方法

		void LoadFile()
		{
			try
			{
				// Cleared here because DoCalculateBuySellReferenceAmountInfo adds to existing
				// groups rather than replacing them.
				GroupInsts.Clear();
				// The login worker starts before parsing. It drains _DoAccountLoginList every 20
				// ms while ParseFileContent is still adding rows to it, and it stops once parsing
				// has finished and the list is drained, or once every row has reported a login result.
				lock (_calLoginCountLock)
				{
					// Bumping the generation makes login handlers attached to rows of an earlier
					// load return without counting.
					_LoadGeneration++;
					_LoginCompleteCount = 0;
					_LoginIsComplete = false;
				}
				// Reset before the worker starts; left true, the worker would stop after its first
				// drain.
				_ParseIsDone = false;
				RunDoAccountLogin();
				List<TradeSvcCSVLineViewModel> list = null;
				try
				{
					list = ParseFileContent(this.FileName);
				}
				finally
				{
					// Set in finally, so the worker stops even when parsing throws.
					_ParseIsDone = true;
				}
				if (list != null && list.Count() > 0)
				{
					this.HasInvalideLine = list.FirstOrDefault(v => !v.IsValide()) != null;
				}
				Lines = list;
				// Reference totals are computed and GroupInsts filled only when every row is
				// valid; otherwise both totals show NaN.
				if (this.HasInvalideLine == false)
					DoCalculateBuySellReferenceAmountInfo(this.Lines);
				else
				{
					this.ReferenceTatoalBuyAmount = double.NaN;
					this.ReferenceTatoalSellAmount = double.NaN;
				}
			}
			catch (Exception exp)
			{
				// Field-count errors from ParseFileContent end up here as ErrorMsg, and Lines
				// stays null.
				this.ErrorMsg = exp.Message;
				this.ReferenceTatoalBuyAmount = double.NaN;
				this.ReferenceTatoalSellAmount = double.NaN;
			}
		}

		/// <summary>
		/// _LoginCompleteCount counts rows that reported any login result in the current
		/// generation; _LoginSuccessCount counts only successes.
		/// </summary>
		int _LoginCompleteCount = 0;
		int _LoginSuccessCount = 0;
		bool _LoginIsComplete = false;
		int _LoadGeneration = 0;

		List<TradeSvcCSVLineViewModel> ParseFileContent(string fileName)
		{
			using (CSVReader csv = new CSVReader(fileName))
			{
				_LoginSuccessCount = 0;
				// Captured so each handler created in this parse knows which load it belongs to.
				int loadGeneration = _LoadGeneration;
				CsvIsValid = false;

				List<TradeSvcCSVLineViewModel> result = new List<TradeSvcCSVLineViewModel>();

				// Drops rows that have no fields or one blank field, so trailing empty lines do
				// not fail the nine-field check.
				List<string[]> lines = csv.Lines().Where(x => x.Length != 0 && (x.Length != 1 || !string.IsNullOrEmpty(x[0].Trim()))).ToList();
				List<string> errorStr = new List<string>();
				for (int i = 0; i < lines.Count; i++)
				{
					// All rows are checked before any is converted, and every wrong row is listed;
					// the reported number is i, counted from zero over the filtered rows.
					if (lines[i].Length != 9)
					{
						errorStr.Add(string.Format(ResourcesHelper.GetResource("Res_TheFirst", CultureInfo.CurrentUICulture) + "{0}" + ResourcesHelper.GetResource("Res_TheNumberOfFieldsInRowDataDoesNotMeetTheRequirements", CultureInfo.CurrentUICulture), i));
					}
				}
				if (errorStr.Count > 0)
				{
					throw new Exception(string.Format(ResourcesHelper.GetResource("Res_WrongDataFormatTheDetailsAreAsFollows", CultureInfo.CurrentUICulture) + "\r\n" + "{0}", string.Join("\r\n", errorStr)));
				}

				//账户类型,账户,账户名称(自定义),股东账户,合约,可标价数量,买卖标识,算法ID,参数详细

				foreach (string[] line in lines)
				{
					// Index four, the symbol, is handled separately below; the other eight columns
					// are copied after trimming.
					TradeSvcCSVLineViewModel line_VM = new TradeSvcCSVLineViewModel(this.ImportTargetType)
					{
						AccountType = line[0].Trim(),
						Account = line[1].Trim(),
						AccountName = line[2].Trim(),
						StockAccount = line[3].Trim(),
						TargetQty = line[5].Trim(),
						TradeSide = line[6].Trim(),
						AlgoID = line[7].Trim(),
						Param = line[8].Trim()
					};
					try
					{
						// Pads the code and appends an exchange suffix; if either call throws, the
						// trimmed raw text is kept.
						string strFirstSymbol = WHelper.PadSymbol(line[4].Trim());
						line_VM.SymbolFull = WHelper.AppendExchange(strFirstSymbol);
					}
					catch (Exception)
					{
						line_VM.SymbolFull = line[4].Trim();
					}
					// Queued before the handler is attached, and the worker may log the row in at
					// once.
					lock (_doLoginLock)
					{
						_DoAccountLoginList.Add(line_VM);
					}
					line_VM.LoginResultChanged += (o, e) =>
					{
						lock (_calLoginCountLock)
						{
							// Handlers left from an earlier load are ignored.
							if (loadGeneration != _LoadGeneration)
							{
								return;
							}
							_LoginCompleteCount++;
							// Done when the count equals the filtered row count: with 3 rows the
							// third result sets _LoginIsComplete, which the worker reads to exit.
							if (_LoginCompleteCount == lines.Count)
							{
								_LoginIsComplete = true;
								System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
								{
									CommandManager.InvalidateRequerySuggested();
								}));
							}
						}
						if (line_VM.LoginResult == A5CreditAlgoClosePosition.AccountLoginResultType.SUCCESS)
						{
							// Incremented atomically, because login callbacks can run
							// concurrently.
							if (Interlocked.Increment(ref _LoginSuccessCount) == lines.Count)
							{
								this.CsvIsValid = this.HasInvalideLine == false;
							}
						}
					};

					result.Add(line_VM);
				}
				return result;
			}
		}
		void RunDoAccountLogin()
		{
			Task.Factory.StartNew(
			() =>
			{
				while (true)
				{
					// Polls every 20 ms, first checking whether every row has reported; if so it
					// resets the flag and ends.
					Thread.Sleep(20);
					lock (_calLoginCountLock)
					{
						if (_LoginIsComplete)
						{
							_LoginCompleteCount = 0;
							_LoginIsComplete = false;
							break;
						}
					}
					// Read before draining: if parsing had finished by then, every row is already
					// queued, so this drain is the last one needed.
					bool parseDone = _ParseIsDone;
					lock (_doLoginLock)
					{
						int count = 0;
						foreach (TradeSvcCSVLineViewModel instance in this._DoAccountLoginList)
						{
							count++;
							instance.DoAccountLogin(this.OperatorNo, this.OperatorPasswd);
							// After every 21 logins the loop pauses 100 ms and the counter
							// restarts.
							if (count > 20)
							{
								Thread.Sleep(100);
								count = 0;
							}
						}
						// Cleared after the logins, so each queued row gets one login attempt.
						this._DoAccountLoginList.Clear();
					}
					if (parseDone)
					{
						break;
					}
				}
			}
			);
		}

		double _ReferenceTatoalBuyAmount;
		/// <summary>
		/// 当前策略任务预计全部买入所需金额（万元）
		/// </summary>
		public double ReferenceTatoalBuyAmount
		{
			get { return _ReferenceTatoalBuyAmount; }
			set
			{
				if (_ReferenceTatoalBuyAmount != value)
				{
					_ReferenceTatoalBuyAmount = value;
					this.OnPropertyChanged("ReferenceTatoalBuyAmount");
				}
			}
		}
		double _ReferenceTatoalSellAmount;
		/// <summary>
		/// 当前策略任务预计全部卖出所需金额（万元）
		/// </summary>
		public double ReferenceTatoalSellAmount
		{
			get { return _ReferenceTatoalSellAmount; }
			set
			{
				if (_ReferenceTatoalSellAmount != value)
				{
					_ReferenceTatoalSellAmount = value;
					this.OnPropertyChanged("ReferenceTatoalSellAmount");
				}
			}
		}
		/// <summary>
		/// Turns each row into a quantity, sums it into GroupInsts by key, and adds previous close
		/// × quantity × multiplier to the buy or sell total according to the side.
		/// </summary>
		public void DoCalculateBuySellReferenceAmountInfo(IEnumerable<TradeSvcCSVLineViewModel> instructions)
		{
			double totalBuyAmount = 0, totalSellAmount = 0;
			if (instructions != null && instructions.Count() > 0)
			{
				foreach (var strategyInstruction in instructions)
				{
					double targetQty = 0;
					double mult = CATSBizManager_CSharp.CATSBizBase.GetCommodityMultiplier(strategyInstruction.SymbolFull, "");

					string strKey = $"{strategyInstruction.AccountType}_{strategyInstruction.Account}_{strategyInstruction.SymbolFull}_{strategyInstruction.TradeSide}";
					TradeSvcCSVLineViewModel group_VM;
					if (this.ImportTargetType == TradeSvcImportTargetType.Qty)
					{
						targetQty = strategyInstruction.TargetQty.ToDouble(-1);
					}
					else
					{
						double price = WHelper.GetCommodityLastPrice(strategyInstruction.SymbolFull);
						if (price > 0 && mult != 0)
						{
							// Amount mode converts money to quantity: 100000 at last price 10 with
							// multiplier 1 gives 10000; without a positive price or with a zero
							// multiplier the quantity stays 0.
							targetQty = strategyInstruction.TargetQty.ToDouble(-1) / price / mult;
						}
					}
					if (GroupInsts.TryGetValue(strKey, out group_VM))
					{
						// Rows that share a key add up: two buy rows of 500 and 300 for one
						// account and symbol make a group of 800.
						group_VM.TargetQty = (group_VM.TargetQty.ToDouble(-1) + targetQty).ToString();
					}
					else
					{
						// Groups are always quantity-typed, since any amounts have already been
						// converted.
						GroupInsts[strKey] = new TradeSvcCSVLineViewModel(TradeSvcImportTargetType.Qty)
						{
							AccountType = strategyInstruction.AccountType,
							Account = strategyInstruction.Account,
							AccountName = strategyInstruction.AccountName,
							SymbolFull = strategyInstruction.SymbolFull,
							TradeSide = strategyInstruction.TradeSide,
							TargetQty = targetQty.ToString()
						};
					}
					if (WHelper.IsBuyTradeSide(strategyInstruction.TradeSide))
					{
						totalBuyAmount += (WHelper.GetPrevClosePrice(strategyInstruction.SymbolFull) * targetQty * mult);
					}
					else
					{
						totalSellAmount += (WHelper.GetPrevClosePrice(strategyInstruction.SymbolFull) * targetQty * mult);
					}
				}
			}

			// Divides by 10000 to give units of ten thousand: 10000 units at previous close 10
			// with multiplier 1 come to 100000, reported as 10.
			totalBuyAmount /= 10000;
			totalSellAmount /= 10000;
			this.ReferenceTatoalBuyAmount = totalBuyAmount;
			this.ReferenceTatoalSellAmount = totalSellAmount;
		}
		#endregion
	}
}
