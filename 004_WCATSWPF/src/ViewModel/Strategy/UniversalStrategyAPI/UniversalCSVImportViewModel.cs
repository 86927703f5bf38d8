/*
 * Reads strategy instructions from a file through the injected Reader, checks them and turns them
 * into running strategies. Setting FileName, directly or through the file dialog, clears Lines,
 * HasInvalideLine and ErrorMsg and then calls LoadFile. LoadFile reads and checks the lines. In
 * position-target mode it also shows a modal confirmation and converts each target position into a
 * trade quantity. It then publishes Lines and the reference buy and sell totals. AddCommand runs
 * AddStrategy on a worker thread, and AddStrategy sends the lines to UniversalAPI. TargetType
 * decides whether the quantity column is read as shares, amounts or target positions.
 */
using CATSBizManager_CSharp;
using MessageBoxUtils;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reactive.Subjects;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using DordeRo;
using WCATSWPF.Common;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Strategy;
using WCATSWPF.ViewModel.Strategy.Algo;
using Application = System.Windows.Application;

namespace WCATSWPF.ViewModel.Strategy.UniversalStrategyAPI
{
	public class UniversalCSVImportViewModel : CloseableViewModel
	{
		/// <summary>
		/// Set only by the constructor; AddStrategy copies it onto every instruction before
		/// execution.
		/// </summary>
		protected string SourceChannel
		{
			get;
			set;
		}= string.Empty;

		private BusyViewModel _BusyViewModel= new BusyViewModel();

		private string _FileName;

		private string _ConcurrentQuantityPrompt;

		public string FileName
		{
			get
			{
				return _FileName;
			}
			set
			{
				if (_FileName == value) return; 
				_FileName = value;
                OnPropertyChanged("FileName");
				// Earlier results are reset before LoadFile, so a failed load leaves no stale
				// lines or flags. Picking the same path again stops at the equality guard above,
				// so reloading that file goes through LoadFileCommand.
				Lines = null;
				HasInvalideLine = false;
				ErrorMsg= string.Empty;
				LoadFile();
			}
		}

		public string ConcurrentQuantityPrompt
		{
			get
			{
				return _ConcurrentQuantityPrompt;
			}
			set
			{
				if (_ConcurrentQuantityPrompt == value) return;
				_ConcurrentQuantityPrompt = value;
				OnPropertyChanged("ConcurrentQuantityPrompt");
			}
		}

		private string _ErrorMsg;

		public string ErrorMsg
		{
			get
			{
				return _ErrorMsg;
			}
			set
			{
				if (_ErrorMsg == value) return;
				_ErrorMsg = value;
				OnPropertyChanged("ErrorMsg");
			}
		}

		private IEnumerable<UniversalInstruction> _Lines;

		public IEnumerable<UniversalInstruction> Lines
		{
			get
			{
				return _Lines;
			}
			set
			{
				if (_Lines != value)
				{
                    _Lines = value;
                    OnPropertyChanged("Lines");

					// Asks WPF to query command CanExecute states again, because checks such as
					// IsValidate depend on Lines.
					CommandManager.InvalidateRequerySuggested();
				}
			}
		}
        
        private bool _HasInvalideLine;
        
		/// <summary>
		/// 存在无效的指令行
		/// </summary>
		public bool HasInvalideLine
        {
			get
			{
				return _HasInvalideLine;
			}
			set
			{
				if (_HasInvalideLine == value) return;
				_HasInvalideLine = value;
				OnPropertyChanged("HasInvalideLine");
			}
		}

		/// <summary>
		/// 检查csv是否存在重复的交易账户和symbol
		/// </summary>
		/// <returns>true：表示没有重复的；false：表示有重复的</returns>
		public static bool CheckRepeat(List<UniversalInstruction> lines)
		{
			// The key joins AcctType, Account and SymbolFull, and the first repeated key returns
			// false. For example, two lines with the same account type, account "A1" and the same
			// symbol give false even if their quantities differ. An empty list returns true.
			var temp = new HashSet<string>();
			foreach (var item in lines)
			{
				string key = $"{item.AcctType}_{item.Account}_{item.SymbolFull}";
				if (temp.Contains(key))
				{
					//存在重复
					return false;
				}
				temp.Add(key);
			}
			return true;
		}

		private void LoadFile()
		{
			try
			{
				// A null Reader makes LoadInstructions return null, so ToList throws
				// ArgumentNullException; the catch below puts its message in ErrorMsg.
				var retLines = LoadInstructions(FileName).ToList();
				// In amount mode the quantity column holds the amount, so it is copied into
				// TargetAmt, which DoCalculateBuySellReferenceAmountInfo reads; AddStrategy later
				// blanks TargetQty.
				if (TargetType == AlgoCSVImportTargetType.Amt)
				{
					retLines.ForEach(x =>
					{
						x.TargetAmt = x.TargetQty;
					});
				}

				//check
				if (retLines != null && retLines.Count() > 0)
				{
					// An empty list skips this step and leaves the flag false, because the callers
					// reset it before LoadFile.
					HasInvalideLine = retLines.FirstOrDefault(x => !UniversalUtils.CheckInstructionValide(x)) != null;
				}

				if (!HasInvalideLine && TargetType == AlgoCSVImportTargetType.Position)
                {
                    // Credit, future and option accounts are rejected. The early return happens
                    // before Lines is assigned, so Lines keeps the null set by the caller, and the
                    // prompt and totals keep their earlier values.
                    if (retLines.Exists(x => x.AcctType.IsCreditAcct() || x.AcctType.IsFutureAcct() || x.AcctType.IsOptionAcct()))
                    {
                        ErrorMsg = ResourcesHelper.GetResource("Res_TheMethodOfSettingTheTargetPositionQuantityIsOnlySuitableFor");
                        retLines.Clear();
                        return;
                    }

					if (!CheckRepeat(retLines))
                    {
                        ErrorMsg = ResourcesHelper.GetResource("Res_TheWayToSetTheTargetPositionQuantityIsThatTheSameAccountCannot");
                        retLines.Clear();
                        return;
                    }

					// Each confirmation row takes the target from TargetQty, with -1 when it can't
					// be parsed. The current quantity comes from the position copy, or is 0 when
					// there is none. The sign of target minus current picks side "1" (zero or
					// more) or "2", and the size becomes the quantity. Example: target 500 and
					// current 800 give -300, so side "2" and quantity 300.
					var viewModel = new ContentViewModel(new AlgoCSVLinePositionConfirmViewModel(retLines.Select(x =>
					{
						AlgoCSVLinePositionCheckViewModel viewmodel = new AlgoCSVLinePositionCheckViewModel();
						viewmodel.AcctType = x.AcctType;
						viewmodel.Account = x.Account;
						viewmodel.SymbolFull = x.SymbolFull;
						viewmodel.TargetPositionQty = x.TargetQty.ToLong(-1);

                        CATSBizTradeAcctPosition outAcctData;
                        if (CATSBizManager.GetInstance().GetCatsAcctManager().GetAcctPositonCopy(x.AcctType, x.Account, x.SymbolFull, out outAcctData))
                        {
                            viewmodel.CurrentQty = outAcctData.m_nCurrentQty;
                        }
                        else{
                            viewmodel.CurrentQty = 0;
                        }
						
						var temp = viewmodel.TargetPositionQty - viewmodel.CurrentQty;
						viewmodel.TradeSide = temp >= 0 ? "1" : "2";
						viewmodel.TargetQty = Math.Abs(temp);

						return viewmodel;
					}).ToList()));
					viewModel.IsEnabled = true;
					Window window = new DefaultWindow
					{
						Title = ResourcesHelper.GetResource("Res_PleaseCheckThePositionAndTargetTradingVolumeCarefully"),
						ShowInTaskbar = false,
						Padding = new Thickness(0, 0, 0, 16),
						ResizeMode = ResizeMode.NoResize,
						WindowStartupLocation = WindowStartupLocation.CenterOwner,
						Owner = null,
						Width = 680,
						Height = 600,
						Content = viewModel,
						ContentTemplate = Application.Current.Resources["_ContentViewModelDataTemplate2"] as DataTemplate,
					};
					// The close button is hidden, so the modal dialog closes only through the view
					// model's RequestClose; ShowDialog blocks until then.
					ExtensionWindowProperty.SetHasCloseBtn(window, false);
					viewModel.RequestClose += (sender, e) =>
					{
						window.Close();
					};
					window.ShowDialog();

					// Turns TargetQty from a target position into a trade quantity. Lines whose
					// result is zero or unparseable are then dropped. Example: target 800 and
					// holding 800 give "0", so the line is removed. A negative target becomes "-1"
					// and is also removed.
					AdjustTargetQtyFromPositions(retLines);
					retLines.RemoveAll(x => x.TargetQty.ToLong(-1) <= 0);
				}

				// Computed on the final list, after position-mode lines have been removed.
				ConcurrentQuantityPrompt = SetConcurrentQuantityPrompt(retLines);

				Lines = retLines;
                
				// Totals are calculated only when every line is valid; otherwise both are set to
				// NaN.
				if (!HasInvalideLine)
				{
					DoCalculateBuySellReferenceAmountInfo(Lines);
				}
				else
				{
					ReferenceTatoalBuyAmount = Double.NaN;
					ReferenceTatoalSellAmount = Double.NaN;
				}
			}
			catch (Exception ex)
			{
				// Any failure in reading, checking or the confirmation dialog ends up here. Lines
				// keeps whatever value it had before the failing step.
				ErrorMsg = ex.Message;
				ReferenceTatoalBuyAmount = Double.NaN;
				ReferenceTatoalSellAmount = Double.NaN;
			}
		}

		/// <summary>
		/// For each line that has a position copy, a target of zero or more becomes its difference
		/// from the current quantity, with the side taken from the sign. A negative or unparseable
		/// target becomes side "1" with "-1". Example: target 1000 and holding 400 give side "1"
		/// and "600". Without a position copy the side becomes "1" and TargetQty keeps the target
		/// unchanged.
		/// </summary>
		private void AdjustTargetQtyFromPositions(List<UniversalInstruction> lines)
		{
			if (lines == null || lines.Count == 0)
			{
				return;
			}

			foreach (var item in lines)
			{
                CATSBizTradeAcctPosition outAcctData;
                if (CATSBizManager.GetInstance().GetCatsAcctManager().GetAcctPositonCopy(item.AcctType, item.Account, item.SymbolFull, out outAcctData))
                {
                    if (item.TargetQty.ToLong(-1) >= 0)
                    {
                        var tempQty = item.TargetQty.ToLong(-1) - outAcctData.m_nCurrentQty;
                        item.TradeSide = tempQty >= 0 ? "1" : "2";
                        item.TargetQty = Math.Abs(tempQty).ToString();
                    }
                    else
                    {
                        item.TradeSide = "1";
                        item.TargetQty = "-1";
                    }
                }
                else
                {
                    item.TradeSide = "1";
                }
			}
		}

		/// <summary>
		/// 参考总买入金额
		/// </summary>
		private double _ReferenceTatoalBuyAmount;

		/// <summary>
		/// 参考总买入金额
		/// </summary>
		public double ReferenceTatoalBuyAmount
		{
			get
			{
				return _ReferenceTatoalBuyAmount;
			}
			set
			{
                if (_ReferenceTatoalBuyAmount == value) return;
                _ReferenceTatoalBuyAmount = value;
				OnPropertyChanged("ReferenceTatoalBuyAmount");
			}
		}

		/// <summary>
		/// 参考总卖出金额 
		/// </summary>
		private double _ReferenceTatoalSellAmount;

		/// <summary>               
		/// 参考总卖出金额
		/// </summary>
		public double ReferenceTatoalSellAmount
		{
			get
			{
				return _ReferenceTatoalSellAmount;
			}
			set
			{
                if (_ReferenceTatoalSellAmount == value) return;
                _ReferenceTatoalSellAmount = value;
				OnPropertyChanged("ReferenceTatoalSellAmount");
			}
		}
        
		private ICommand _OpenFileCommand;
		
		/// <summary>
		/// 打开文件
		/// </summary>
		public ICommand OpenFileCommand
        {
			get
			{
				if (_OpenFileCommand == null)
				{
					// Opens the file with the shell's default handler; any failure is shown in an
					// error box and is not rethrown.
					_OpenFileCommand = new RelayCommand((o) =>
					{
						if (!string.IsNullOrEmpty(FileName))
						{
							try
							{
								Process.Start(new ProcessStartInfo(FileName) { UseShellExecute = true });
							}
							catch (Exception ex)
							{
								WPFMessageBox.Show(ex.Message, ResourcesHelper.GetResource("Res_AbnormalInformation"), MessageBoxButton.OK, MessageBoxImage.Error);
							}
						}
					}, (o) =>
					{
						return !string.IsNullOrEmpty(FileName);
					});
				}
				return _OpenFileCommand;
			}
		}

		private ICommand _LoadFileCommand;

		/// <summary>
		/// 读取文件
		/// </summary>
		public ICommand LoadFileCommand
		{
			get
			{
				if (_LoadFileCommand == null)
				{
					// Unlike the FileName setter, which ignores an unchanged value, this always
					// reloads the current path.
					_LoadFileCommand = new RelayCommand((o) =>
					{
						ErrorMsg = string.Empty;
						Lines = null;
						HasInvalideLine = false;
						LoadFile();
					}, (o) =>
					{
						return !string.IsNullOrEmpty(FileName);
					});
				}
				return _LoadFileCommand;
			}
		}

		private ICommand _SwitchFileCommand;

		/// <summary>
		/// 切换文件
		/// </summary>
		public ICommand SwitchFileCommand
		{
			get
			{
				if (_SwitchFileCommand == null)
				{
					_SwitchFileCommand = new RelayCommand((param) =>
					{
						// Single CSV selection; cancelling leaves FileName unchanged, while
						// choosing a file loads it through the FileName setter.
						OpenFileDialog dlg = new OpenFileDialog();
						dlg.Filter = "CSV Files (.csv)|*.csv|All Files (*.*)|*.*";
						dlg.FilterIndex = 1;
						dlg.Multiselect = false;
						if (dlg.ShowDialog() == DialogResult.OK)
						{
							FileName = dlg.FileName;
						}
					});
				}
				return _SwitchFileCommand;
			}
		}
                                
		private bool _IsCanOperation=true;

		public BusyViewModel BusyViewModel
		{
			get
			{
				return _BusyViewModel;
			}
			set
			{
				this.UpdateProperty(ref _BusyViewModel, value);
			}
		}

		public bool IsCanOperation
		{
			get
			{
				return _IsCanOperation;
			}
			set
			{
				this.UpdateProperty(ref _IsCanOperation, value);
			}
		}

		private bool _MaskLayerVisible;

		public bool MaskLayerVisible
		{
			get
			{
				return _MaskLayerVisible;
			}
			set
			{
                if (_MaskLayerVisible == value) return;
                _MaskLayerVisible = value;
				OnPropertyChanged("MaskLayerVisible");
			}
		}

		/// <summary>
		/// Becomes true only after AddStrategy has sent the lines for execution.
		/// </summary>
		public bool HasAddStrategy { get; set; }

		private ICommand _Addcommand;


		public ICommand AddCommand
	    {
			get
			{
				if (this._Addcommand == null)
				{
					// The mask and busy view are set on the UI thread, and AddStrategy runs on the
					// thread pool. A command parameter of "true" selects starting the strategies.
					// On success the close is queued to the dispatcher and the mask is cleared
					// from the worker. On failure AddStrategy clears the mask and busy view
					// itself.
					this._Addcommand = new Common.Commands.AsyncCommand<object>(async (o) =>
					{
						MaskLayerVisible= true;
                        _BusyViewModel.Reset(null);
						await Task.Run(() =>
						{
							if (AddStrategy((string)o == "true"))
							{
								Application.Current.Dispatcher.BeginInvoke(new Action(() =>
								{
									CloseCommand.Execute("");
								}));
								_BusyViewModel.Close();
								MaskLayerVisible = false;
							}
						});
					}, o => IsValidate, null);
				}
				return this._Addcommand;
			}
		}
		public bool IsValidate
		{
			get 
			{
				// An empty list counts as valid, because FirstOrDefault finds no failing line;
				// only a null Lines gives false.
				if (Lines != null)
				{
					return Lines.FirstOrDefault(x => !UniversalUtils.CheckInstructionValide(x)) == null;
				}
				return false;
			}
		}

		public void Check()
		{
			if (Lines == null)
			{
				throw new System.Exception("没有读取到指令或者某些行的指令格式有误!");
			}

			// Every field of every line is checked. The first non-empty error key found is turned
			// into its resource text and thrown; a missing resource gives an empty message.
			var checkFieldItems = EnumHelper.GetEnumValues<UniversalInstructionFields>();
			foreach (var item in Lines)
			{
				foreach (var field in checkFieldItems)
				{
					var errStr = UniversalUtils.GetErrorDescription(field, item);
					if (!string.IsNullOrEmpty(errStr))
					{
						throw new Exception(ResourcesHelper.GetResource(errStr) ?? "");
					}
				}
			}
		}

		/// <summary>
		/// 添加策略
		/// </summary>
		/// <param name="start">是否为添加策略时选择启动该策略菜单项</param>
		public virtual bool AddStrategy(bool start)
		{
			if (Lines != null && TargetType == AlgoCSVImportTargetType.Amt)
			{
				// ToList copies only the sequence, and the instruction objects are shared, so
				// TargetQty is blanked on Lines' own items. This runs before the validity check,
				// so it also takes effect when the method then returns false.
				Lines.ToList().ForEach(x => x.TargetQty = string.Empty);
			}

			// Validity is checked again here, after TargetQty may have been blanked.
			if (Lines != null && Lines.FirstOrDefault(x => !UniversalUtils.CheckInstructionValide(x)) == null)
			{
				foreach (var item in Lines)
				{
					item.SourceChannel = SourceChannel;
				}

				//检查目标类型和订单类型是否匹配
				if (TargetType == AlgoCSVImportTargetType.Amt)
				{
					// In amount mode every line must resolve to Alog. This method runs on a worker
					// thread from AddCommand, so the message is posted to the UI dispatcher.
					if (Lines.FirstOrDefault(x => UniversalUtils.GetInstructionType(x.StrategyType, x.TradeSide) != StrategyType.Alog) != null)
					{
						_BusyViewModel.Close();
						MaskLayerVisible = false;
						Application.Current.Dispatcher.BeginInvoke(new Action(() =>
						{
							WPFMessageBox.Show(ResourcesHelper.GetResource("Res_TargetAmountCanBeAppliedToSomeTypeOfAlgoOrdersOnly"), true);
						}));
						return false;
					}
					else
					{
						// Converts each line to an algo instance and collects the AlgoIds that
						// don't support amount targets. The HashSet lists each id once, joined
						// with a full-width comma.
						var algos = Lines.Select(x => UniversalUtils.ToAlgoInstance(x)).ToList().Where(x => !x.AlgoParam.IsSupportAmtTarget).ToList();
						if (algos.Count > 0)
                        {
							HashSet<string> algoSet = new HashSet<string>();
							foreach (var item in algos)
							{
								algoSet.Add(item.AlgoParam.AlgoId);
							}
							_BusyViewModel.Close();
							MaskLayerVisible = false;
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                WPFMessageBox.Show(ResourcesHelper.GetResource("Res_Algo", WordsType.ALGO_TERM) + string.Join("，", algoSet.ToArray()) + ResourcesHelper.GetResource("Res_OrderByTargetAmountIsNotSupported", WordsType.USER_CLIENT_ERROR), ResourcesHelper.GetResource("Res_Remind"), true);
                            }));
							return false;
                        }
					}
				}

				if (start)
				{
					// Starting passes the whole list in one call; otherwise each line is executed
					// on its own, in list order.
					UniversalAPI.SequenceExecuteInstructions(Lines.ToList());
				}
				else
				{
					foreach (var item in Lines)
					{
						UniversalAPI.ExecuteInstruction(item);
					}
				}
				HasAddStrategy = true;
				return true;
			}

			_BusyViewModel.Close();
			MaskLayerVisible = false;
			return false;
		}

		private bool _IsForGeneralConfirm;

		public bool IsForGeneralConfirm
		{
			get
			{
				return _IsForGeneralConfirm;
			}
			set
			{
				if (_IsForGeneralConfirm != value)
				{
					_IsForGeneralConfirm = value;
					OnPropertyChanged("IsForGeneralConfirm");
				}
			}
		}

		public UniversalCSVImportViewModel(string sourceChannel ,IUniversalInstructionReader reader, AlgoCSVImportTargetType targetType = AlgoCSVImportTargetType.Qty)
		{
			// No file is loaded here; loading starts only when FileName is set.
			TargetType = targetType;
			SourceChannel = sourceChannel;
			Reader = reader;
		}

		/// <summary>
		/// 策略指令读取器
		/// </summary>
		public IUniversalInstructionReader Reader
		{
			get;
			set;
		}

		/// <summary>
		/// 加载策略指令文件
		/// </summary>
		IEnumerable<UniversalInstruction> LoadInstructions(string fileName)
		{
			return Reader?.ReadInstructionFile(fileName);
		}

		AlgoCSVImportTargetType _TargetType;

		public AlgoCSVImportTargetType TargetType
		{
			get
			{
				return _TargetType;
			}
			set
			{
				if (_TargetType != value)
				{
					_TargetType = value;
					OnPropertyChanged("TargetType");
					// UnitText is derived from TargetType, so its change is raised as well.
					RaiseUnitTextChanged();
				}
			}
		}

		public string UnitText
		{
			get
			{
				// Only amount mode uses the element unit; Qty and Position both show shares.
				if (TargetType == AlgoCSVImportTargetType.Amt)
				{
					return ResourcesHelper.GetResource("Res_Element");
				}
				return ResourcesHelper.GetResource("Res_Shares");
			}
		}

		public void RaiseUnitTextChanged()
		{
			OnPropertyChanged("UnitText");
		}

		/// <summary>
		/// Lines with a buy side add to the buy total, and all others add to the sell total,
		/// whatever the local names say. In amount mode the value is TargetAmt, or 0 if it is not a
		/// double. Otherwise it is quantity (0 if not an int) × price × multiplier. The price is
		/// 100 for bond commodities of the GZNHG subtype and the previous close for everything
		/// else. Both sums are divided by 10000. Example: a buy of 1000 at close 12.5 with
		/// multiplier 1 gives 12500, published as 1.25. Null or empty input publishes 0 for both.
		/// </summary>
		public void DoCalculateBuySellReferenceAmountInfo(IEnumerable<UniversalInstruction> instructions)
		{
			double allAmount = 0;
			double buyAmount = 0;
			if (instructions != null && instructions.Count() > 0)
			{
				if (TargetType == AlgoCSVImportTargetType.Amt)
				{
					foreach (var item in instructions)
					{
						double targetAmt = 0d;
						if (item.TargetAmt.IsDouble())
						{
							targetAmt = item.TargetAmt.ToDouble(-1d);
						}

						if (item.TradeSide.IsBuyTradeSide())
						{
							allAmount += (targetAmt);
						}
						else
						{
							buyAmount += (targetAmt);
						}
					}
				}
				else
				{
					foreach (var item in instructions)
					{
						int count = 0;
						if (item.TargetQty.IsInt())
						{
							count = item.TargetQty.ToInt(-1);
						}

						bool isBond = false;
						Commodity tempCOMM = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(item.SymbolFull);
						if (tempCOMM != null)
						{
							isBond = (tempCOMM.m_strCommodityType == CATSBizBase.COM_TYPE_BONDS
									&& tempCOMM.m_strCommoditySubType == CATSBizBase.COM_SUBTYPE_GZNHG);
						}

						if (item.TradeSide.IsBuyTradeSide())
						{
							allAmount += ((isBond ? 100 : WHelper.GetPrevClosePrice(item.SymbolFull)) * count * CATSBizBase.GetCommodityMultiplier(item.SymbolFull, item.AcctType));
						}
						else
						{
							buyAmount += ((isBond ? 100 : WHelper.GetPrevClosePrice(item.SymbolFull)) * count * CATSBizBase.GetCommodityMultiplier(item.SymbolFull, item.AcctType));
						}
					}
				}
			}
			allAmount = allAmount / 10000;
			buyAmount = buyAmount / 10000;
			ReferenceTatoalBuyAmount = allAmount;
			ReferenceTatoalSellAmount = buyAmount;
        }

		/// <summary>
		/// 根据导入的行判断是否有集中交易的信用账户，导入信用账户时，给出并发上限的提示
		/// </summary>
		/// <param name="lines">要设置的指令行数据</param>
		public string SetConcurrentQuantityPrompt(List<UniversalInstruction> lines)
		{
			// Returns the prompt for the first credit account that is not an SELREVEX credit account;
			// the limit is put in the text only when it is positive. No such line gives an empty
			// string.
			foreach (var item in lines)
			{
				if (item.AcctType.IsCreditAcct() && !item.AcctType.IsSELREVEXCreditAcct())
				{
					if (WHelper.HSCreditAlgoLimit > 0)
					{
						// The limit goes in full-width parentheses between the two resource texts.
						return ResourcesHelper.GetResource("Res_ThereIsALimitToTheNumberOfConcurrentAlgorithmInstancesRunningOnCentralizedTradingCreditAccounts")+"（"+ WHelper.HSCreditAlgoLimit.ToString()+"）"+ ResourcesHelper.GetResource("Res_WhichMayResultInTheRiskOfSomeAlgorithmStartupFailuresDuringBatchAlgorithmStartupPleaseBeAware");
					}
					else
                    {
						return ResourcesHelper.GetResource("Res_ThereIsALimitToTheNumberOfConcurrentAlgorithmInstancesRunningOnCentralizedTradingCreditAccounts") + ResourcesHelper.GetResource("Res_WhichMayResultInTheRiskOfSomeAlgorithmStartupFailuresDuringBatchAlgorithmStartupPleaseBeAware");
					}

                }
			}
			return "";
		}
	}
}
