/*
 * Loads a seven-column CSV of algorithm master orders, checks each row, and turns the rows into
 * algorithm instances that are either started or only added. Assigning FileName, whether directly
 * or through SwitchFileCommand, clears the old state and calls LoadFile. LoadFile parses the file
 * with ParseFileContent and marks invalid rows. In Position mode it also rejects credit, future
 * and option accounts and duplicate rows, shows a modal confirmation of current holdings, and
 * rewrites each row's quantity and side as the difference from the held position. It then sets the
 * concurrency prompt, Lines and FilterLines, and the reference buy and sell totals. AddCommand
 * runs AddStrategy on a worker thread and closes the window on success, while the error-only
 * toggle switches FilterLines between Lines and ErrorLines.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using MessageBoxUtils;
using WCATSCS.Utils.CSVFile;
using DordeRo;
using WCATSWPF.Common;
using WCATSWPF.Common.Commands;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Strategy.Algo
{
    #region 主单批量导入算法

    /// <summary>
    /// 算法CSV导入ViewModel
    /// </summary>
    public class AlgoCSVImportViewModel : CloseableViewModel
    {
        /// <summary>
        /// Current CSV path; assigning a different value through the property resets state and
        /// reloads the file.
        /// </summary>
        private string _FileName;
        private string _ConcurrentQuantityPrompt;
        private string _ErrorMsg;
        /// <summary>
        /// Rows parsed from the current file, in file order; AddCommand and AddStrategy both
        /// require every row here to pass IsValide.
        /// </summary>
        private List<AlgoCSVLineViewModel> _Lines;
        /// <summary>
        /// The list the grid shows: either the same list as Lines or ErrorLines, depending on the
        /// error-only toggle.
        /// </summary>
        private List<AlgoCSVLineViewModel> _FilterLines;
        /// <summary>
        /// Subset of the parsed rows that fail IsValide; LoadFile also sets IsHasError on each of
        /// them.
        /// </summary>
        private List<AlgoCSVLineViewModel> _ErrorLines;

        /// <summary>
        /// True when the last parse found invalid rows; it blocks position conversion and the
        /// reference-amount totals. LoadFile only raises it and never clears it, so callers reset
        /// it before loading.
        /// </summary>
        private bool _HasInvalideLine;
        /// <summary>
        /// Shown while AddStrategy runs, and hidden again on every path that ends the add.
        /// </summary>
        private bool _MaskLayerVisible;
        private bool _IsOnlyDisplayMasterOrdersWithErrorMessages;

        private BusyViewModel _BusyViewModel = new BusyViewModel();

        private ICommand _Addcommand;
        private ICommand _OpenFileCommand;
        private ICommand _LoadFileCommand;
        private ICommand _SwitchFileCommand;

        private AlgoCSVImportTargetType _TargetType;

        /// <summary>
        /// Unit label for the target column, fixed in the constructor from TargetType.
        /// </summary>
        public string UnitText { get; set; } = string.Empty;

        /// <summary>
        /// 主单文件路径
        /// </summary>
        public string FileName
        {
            get
            {
                return _FileName;
            }
            set
            {
                // Assigning the same path again does nothing, so LoadFileCommand is the way to
                // re-read an unchanged file.
                if (_FileName != value)
                {
                    _FileName = value;

                    OnPropertyChanged("FileName");

                    // The reset must come before LoadFile. LoadFile sets HasInvalideLine only when
                    // the file has rows, so a stale true would skip Position handling and the
                    // amount totals.
                    Lines = null;
                    HasInvalideLine = false;

                    ErrorMsg = string.Empty;

                    LoadFile();
                }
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
                if (_ConcurrentQuantityPrompt != value)
                {
                    _ConcurrentQuantityPrompt = value;

                    OnPropertyChanged("ConcurrentQuantityPrompt");
                }
            }
        }

        /// <summary>
        /// 错误信息
        /// </summary>
        public string ErrorMsg
        {
            get
            {
                return _ErrorMsg;
            }
            set
            {
                if (_ErrorMsg != value)
                {
                    _ErrorMsg = value;

                    OnPropertyChanged("ErrorMsg");
                }
            }
        }

        /// <summary>
        /// 主单数据行
        /// </summary>
        public List<AlgoCSVLineViewModel> Lines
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

                    // AddCommand's CanExecute depends on Lines, so WPF is asked to re-query
                    // command states whenever the list reference changes.
                    CommandManager.InvalidateRequerySuggested();
                }
            }
        }

        public List<AlgoCSVLineViewModel> FilterLines
        {
            get
            {
                return _FilterLines;
            }
            set
            {
                if (_FilterLines != value)
                {
                    _FilterLines = value;

                    OnPropertyChanged("FilterLines");
                }
            }
        }

        public List<AlgoCSVLineViewModel> ErrorLines
        {
            get
            {
                return _ErrorLines;
            }
            set
            {
                if (_ErrorLines != value)
                {
                    _ErrorLines = value;

                    OnPropertyChanged("ErrorLines");
                }
            }
        }

        public bool HasInvalideLine
        {
            get
            {
                return _HasInvalideLine;
            }
            set
            {
                if (_HasInvalideLine != value)
                {
                    _HasInvalideLine = value;

                    OnPropertyChanged("HasInvalideLine");
                }
            }
        }

        public bool MaskLayerVisible
        {
            get
            {
                return _MaskLayerVisible;
            }
            set
            {
                if (_MaskLayerVisible != value)
                {
                    _MaskLayerVisible = value;

                    OnPropertyChanged("MaskLayerVisible");
                }
            }
        }

        public bool IsOnlyDisplayMasterOrdersWithErrorMessages
        {
            get
            {
                return _IsOnlyDisplayMasterOrdersWithErrorMessages;
            }
            set
            {
                if (_IsOnlyDisplayMasterOrdersWithErrorMessages != value)
                {
                    _IsOnlyDisplayMasterOrdersWithErrorMessages = value;

                    OnPropertyChanged("IsOnlyDisplayMasterOrdersWithErrorMessages");

                    // Reapplies the filter at once so the grid follows the checkbox; this does
                    // nothing until a file has loaded.
                    HasErrorDataFilter();
                }
            }
        }

        public BusyViewModel BusyViewModel
        {
            get
            {
                return _BusyViewModel;
            }
            set
            {
                UpdateProperty(ref _BusyViewModel, value);
            }
        }

        /// <summary>
        /// 添加
        /// </summary>
        public ICommand AddCommand
        {
            get
            {
                if (_Addcommand == null)
                {
                    // The command parameter is the string "true" to start the instances right
                    // away; any other value only adds them.
                    _Addcommand = new AsyncCommand<object>(async (o) =>
                    {

                        // The mask and busy indicator are raised on the UI thread before the
                        // background work begins.
                        MaskLayerVisible = true;

                        _BusyViewModel.Reset();

                        // AddStrategy runs on the thread pool, so closing the window is marshalled
                        // to the dispatcher. On failure AddStrategy has already cleared the busy
                        // state itself, so this block handles only the success path.
                        await Task.Run(new Action(() =>
                        {
                            if (AddStrategy((string)o == "true" ? true : false))
                            {
                                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    CloseCommand.Execute("");
                                }));
                                _BusyViewModel.Close();
                                MaskLayerVisible = false;
                            }
                        }));

                    }, (o) =>
                    {
                        // The command is enabled only when a file is loaded and no row fails
                        // IsValide. An empty Lines list also passes this check.
                        return Lines != null && Lines.FirstOrDefault(x => !x.IsValide()) == null;
                    });
                }
                return _Addcommand;
            }
        }

        // 添加策略到m窗口中，返回是否完成了添加 - 假如没有添加就要把状态恢复。
        private bool AddStrategy(bool start)
        {
            //解除mask层 
            if (Lines != null)
            {
                // Validity is checked again here because Lines may have changed since CanExecute
                // ran. Any invalid row falls through to the reset-and-return-false path at the
                // end.
                var unValidLine = Lines.FirstOrDefault(x => !x.IsValide());
                if (unValidLine == null)
                {
                    // One AlgoInstanceViewModel is built per CSV line, in file order, copying the
                    // account, account type, symbol and side as they stand.
                    IList<AlgoInstanceViewModel> instructions = new List<AlgoInstanceViewModel>();

                    foreach (var line in Lines)
                    {
                        var instuction = new AlgoInstanceViewModel();

                        instuction.Account = line.Account;
                        instuction.AccountType = line.AcctType;
                        instuction.SymbolFull = line.SymbolFull;
                        instuction.TradeSide = line.TradeSide;

                        // The Param column is turned into a key/value dictionary, and the
                        // stockAcct and hedgeFlag entries are copied only when they are present.
                        var paramDict = AlgoCSVLineViewModel.DoDictionary(line.Param);
                        if (paramDict != null && paramDict.ContainsKey("stockAcct"))
                        {
                            instuction.StockAcct = paramDict["stockAcct"];
                        }

                        if (paramDict != null && paramDict.ContainsKey("hedgeFlag"))
                        {
                            instuction.HedgeFlag = paramDict["hedgeFlag"];
                        }

                        // In Amt mode the target column is read as a money amount (double).
                        // Otherwise it is read as a share count (long). Text that does not parse
                        // makes Parse throw, which ends the Task.Run work.
                        if(TargetType == AlgoCSVImportTargetType.Amt)
                        {
                            instuction.TargetAmt = double.Parse(line.TargetQty);
                        }
                        else
                        {
                            instuction.TargetQty = long.Parse(line.TargetQty);
                        }
                        
                        instuction.AlgoParam = line.ConvertToAlgoParam();

                        // Each instance records the CSV name without folder or extension; for
                        // example, "D:\orders\batch1.csv" becomes "batch1".
                        instuction.SourceFileName = System.IO.Path.GetFileNameWithoutExtension(FileName);

                        instructions.Add(instuction);
                    }

                    // Amount targets need algorithm support. If any instance's algorithm lacks it,
                    // nothing is started or added. The distinct AlgoIds are listed once each, so
                    // rows using X, X, Y give "X，Y", and false is returned.
                    if(TargetType == AlgoCSVImportTargetType.Amt)
                    {
                        var NotSupportAmt = instructions.Where(x => x.AlgoParam.IsSupportAmtTarget == false).ToList();

                        if(NotSupportAmt.Count > 0)
                        {
                            HashSet<string> algoSet = new HashSet<string>();

                            foreach (var item in NotSupportAmt)
                            {
                                algoSet.Add(item.AlgoParam.AlgoId);
                            }

                            // The busy indicator and mask are cleared before the message is
                            // queued, so the user can act once the box is dismissed.
                            _BusyViewModel.Close();
                            MaskLayerVisible = false;

                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                WPFMessageBox.Show(ResourcesHelper.GetResource("Res_Algo")+string.Join("，",algoSet.ToArray())+ ResourcesHelper.GetResource("Res_OrderByTargetAmountIsNotSupported"), ResourcesHelper.GetResource("Res_Remind"), true);
                            }));

                            return false;
                        }
                    }

                    // Starting passes the whole list to StartInstances in one call. Adding
                    // registers each instance with the factory one by one and does not start it.
                    if (start)
                    {
                        StrategyInstanceOperateUtils.StartInstances(instructions);
                    }
                    else
                    {

                        foreach (var instruction in instructions)
                        {
                            StrategyViewModelFactoryEx.GetInstance().AddStrategy(instruction);
                        }
                        
                    }

                    return true;
                }
            }

            // This is reached when Lines is null or a row is invalid. The busy state is cleared so
            // the caller's mask does not stay up.
            _BusyViewModel.Close();
            MaskLayerVisible = false;
            return false;
        }

        /// <summary>
        /// 打开CSV文件
        /// </summary>
        public ICommand OpenFileCommand
        {
            get
            {
                if (_OpenFileCommand == null)
                {
                    // Opens the CSV with the application the shell associates with its type. Any
                    // failure, such as a missing file, is shown in an error box instead of being
                    // thrown.
                    _OpenFileCommand = new RelayCommand((o) =>
                    {
                        if (!string.IsNullOrEmpty(FileName))
                        {
                            try
                            {
                                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(FileName) { UseShellExecute = true });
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

        /// <summary>
        /// 加载CSV文件
        /// </summary>
        public ICommand LoadFileCommand
        {
            get
            {
                if (_LoadFileCommand == null)
                {
                    // Rereads the current path. State is reset first, for the same reason as in
                    // the FileName setter.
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
                        // A WinForms dialog with the CSV filter preselected and single selection.
                        // Choosing a file assigns FileName, which reloads only when the path
                        // differs.
                        System.Windows.Forms.OpenFileDialog openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
                        openFileDialog1.Filter = "CSV Files (.csv)|*.csv|All Files (*.*)|*.*";
                        openFileDialog1.FilterIndex = 1;
                        openFileDialog1.Multiselect = false;

                        if (openFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                        {
                            FileName = openFileDialog1.FileName;
                        }
                    });
                }
                return _SwitchFileCommand;
            }
        }

        public AlgoCSVImportTargetType TargetType
        {
            get { return _TargetType; }
            // The setter is private, so the target type is fixed for the life of the view model
            // once the constructor sets it.
            private set
            {
                if (_TargetType != value)
                {
                    _TargetType = value;
                    OnPropertyChanged("TargetType");
                }
            }
        }

        public AlgoCSVImportViewModel(AlgoCSVImportTargetType targetType)
        {
            TargetType = targetType;
            // Amt mode labels targets with Res_Element; every other mode uses Res_Shares.
            UnitText = (TargetType == AlgoCSVImportTargetType.Amt ? ResourcesHelper.GetResource("Res_Element") : ResourcesHelper.GetResource("Res_Shares"));
        }

        /// <summary>
        /// Returns false at the first repeat of the AcctType_Account_SymbolFull key and true
        /// otherwise, including for an empty list. For example, two rows that share type, account
        /// and symbol give the same key, so the result is false.
        /// </summary>
        public static bool CheckRepeat(List<AlgoCSVLineViewModel> lines)
        {
            HashSet<string> mark = new HashSet<string>();

            foreach (var item in lines)
            {
                string key = string.Format("{0}_{1}_{2}", item.AcctType, item.Account, item.SymbolFull);
                
                if (mark.Contains(key))
                {
                    return false;
                }
                mark.Add(key);
            }

            return true;
        }

        /// <summary>
        /// 加载CSV文件
        /// </summary>
        private void LoadFile()
        {
            try
            {
                // ParseFileContent throws when any non-blank row lacks exactly seven fields. The
                // catch below turns that into ErrorMsg.
                var result = ParseFileContent(FileName);

                // An empty result leaves ErrorLines and HasInvalideLine as they were, and the
                // caller has already reset HasInvalideLine.
                if (result != null && result.Count() > 0)
                {
                    //刷新_ErrorlLines属性  用于错误信息过滤
                    ErrorLines = result.Where(x => !x.IsValide()).ToList();

                    HasInvalideLine = ErrorLines.Count > 0;

                    ErrorLines.ForEach(p => p.IsHasError = true);
                }
                //设目标持仓估值 根据持仓估算处理
                if (!HasInvalideLine && TargetType == AlgoCSVImportTargetType.Position)
                {
                    //检查存在另一种情况是。一个账户不能有两笔相同的证券 Distinct

                    //只有股票才有加载持仓   如果没有持仓信息

                    if (result.Exists(x => CATSBizBase.IsCreditAcct(x.AcctType) || CATSBizBase.IsFutureAcct(x.AcctType) || CATSBizBase.IsOptionAcct(x.AcctType)))
                    {
                        ErrorMsg = ResourcesHelper.GetResource("Res_TheMethodOfSettingTheTargetPositionQuantityIsOnlySuitableFor");
                        result.Clear();

                        return;
                    }
                    else
                    {
                        if(!CheckRepeat(result))
                        {
                            ErrorMsg = ResourcesHelper.GetResource("Res_TheWayToSetTheTargetPositionQuantityIsThatTheSameAccountCannot");
                            result.Clear();

                            return;
                        }

                        //这里就需要展当前 持仓给予确认修改
                        ContentViewModel contentWindow = new ContentViewModel(new AlgoCSVLinePositionConfirmViewModel(result.Select(x =>
                        {
                            var check = new AlgoCSVLinePositionCheckViewModel()
                            {
                                AcctType = x.AcctType,
                                Account = x.Account,
                                SymbolFull = x.SymbolFull,
                                TargetPositionQty = x.TargetQty.ToLong(-1),
                            };

                            CATSBizTradeAcctPosition position;
                            if (CATSBizManager.GetInstance().GetCatsAcctManager().GetAcctPositonCopy(x.AcctType, x.Account, x.SymbolFull, out position, "", "", "", ""))
                            {
                                check.CurrentQty = position.m_nCurrentQty;
                            }
                            else
                            {
                                check.CurrentQty = 0;
                            }

                            var diff = check.TargetPositionQty - check.CurrentQty;
                            check.TradeSide = ((diff >= 0) ? "1" : "2");
                            check.TargetQty = System.Math.Abs(diff);

                            return check;
                        }).ToList()));
                        // The confirmation content is enabled before the window is shown.
                        contentWindow.IsEnabled = true;

                        // A fixed-size 680×600 modal window whose own close button is hidden, so
                        // it closes only when the content raises RequestClose.
                        Window window = new DefaultWindow
                        {
                            Title = ResourcesHelper.GetResource("Res_PleaseCheckThePositionAndTargetTradingVolumeCarefully"),
                            ShowInTaskbar = false,
                            Padding = new Thickness(0, 0, 0, 16), //内容边框距离底部16
                            ResizeMode = ResizeMode.NoResize,
                            WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner,
                            Owner = null,
                            Width = 680,//根据描述  列表  
                            Height = 600,//根据描述  列表  
                            Content = contentWindow,
                            ContentTemplate = System.Windows.Application.Current.Resources["_ContentViewModelDataTemplate2"] as System.Windows.DataTemplate,
                        };

                        //重新定义关闭函数关闭窗口   
                        ExtensionWindowProperty.SetHasCloseBtn(window, false);
                        contentWindow.RequestClose += (sender, e) =>
                        {
                            window.Close();
                        };

                        // ShowDialog blocks until the window closes. The result is not checked, so
                        // the rows below are adjusted however the dialog ended.
                        window.ShowDialog();

                        // Quantities are recomputed from a fresh position read, not from the
                        // dialog rows. Rows that need no trade are then dropped; for example, a
                        // target of 500 against a holding of 500 gives 0 and is removed.
                        AdjustTargetQtyFromPositions(result);
                        result.RemoveAll(x => x.TargetQty.ToLong(-1) <= 0);
                    }
                }

                //限制并发数提示
                ConcurrentQuantityPrompt = SetConcurrentQuantityPrompt(result);

                // Both properties point at the same list after a load, whatever the error-only
                // toggle is set to.
                Lines = FilterLines = result;

                // 计算金额 
                if(!HasInvalideLine)
                {
                    // Reference totals are computed only when every row is valid. Otherwise both
                    // totals become NaN.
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
                // Any exception from parsing, position lookups or the dialog ends here. Its
                // message becomes ErrorMsg, the totals become NaN, and Lines keeps the value the
                // caller reset it to.
                ErrorMsg = ex.Message;

                ReferenceTatoalBuyAmount = Double.NaN;
                ReferenceTatoalSellAmount = Double.NaN;
            }
        }

        /// <summary>
        /// 调整目标交易量
        /// </summary>
        /// <param name="lines"></param>
        private void AdjustTargetQtyFromPositions(List<AlgoCSVLineViewModel> lines)
        {
            // Converts each row's desired holding into a trade. A row with a position and a valid
            // target gets side "1" or "2" with the absolute difference, so target "300" against a
            // holding of 100 gives "1" and "200". A row with an invalid target gets "1" and "-1",
            // and a row with no position keeps its quantity as a buy.
            if (lines == null || lines.Count == 0)
            {
                return;
            }

            foreach (var item in lines)
            {
                //从持仓处理得到目标交易量和方向
                CATSBizTradeAcctPosition position;
                if (CATSBizManager.GetInstance().GetCatsAcctManager().GetAcctPositonCopy(item.AcctType, item.Account, item.SymbolFull, out position, "", "", "", ""))
                {
                    if (item.IsTargetQtyValide())
                    {
                        var amt = item.TargetQty.ToLong(-1) - position.m_nCurrentQty;
                        item.TradeSide = ((amt >= 0) ? "1" : "2");
                        item.TargetQty = (System.Math.Abs(amt)).ToString();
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
        /// 解析CSV文件内容
        /// </summary>
        /// <param name="fileName"></param>
        private List<AlgoCSVLineViewModel> ParseFileContent(string fileName)
        {
            // Fields are split on commas, and double quotes enclose fields. Blank lines, meaning
            // rows with no fields or a single whitespace-only field, are dropped before
            // validation.
            using (CSVReader reader = new CSVReader(fileName, ',', '"'))
            {
                List<AlgoCSVLineViewModel> instructions = new List<AlgoCSVLineViewModel>();

                List<string[]> lineList = reader.Lines().Where(x => x.Length > 0 && !(x.Length == 1 && string.IsNullOrEmpty(x[0].Trim()))).ToList(); // 去掉空行
                // 验证数据是否满足要求
                List<string> areErrors = new List<string>();
                // The index i counts only the non-blank rows and starts at 0, so the number in the
                // message is not the file's line number.
                for (int i = 0; i < lineList.Count; i++)
                {
                    if (lineList[i].Length != 7)
                    {
                        areErrors.Add(string.Format(ResourcesHelper.GetResource("Res_TheFirst") + "{0}" + ResourcesHelper.GetResource("Res_TheNumberOfFieldsInRowDataDoesNotMeetTheRequirements"), i));
                    }
                }

                if (areErrors.Count > 0)
                {
                    // All field-count errors are gathered into one exception, one per line, so the
                    // user sees every bad row at once.
                    throw new Exception(string.Format(ResourcesHelper.GetResource("Res_WrongDataFormatTheDetailsAreAsFollows") + "\r\n{0}", string.Join("\r\n", areErrors)));
                }

                foreach (var line in lineList)
                {
                    // Column order is account type, account, symbol, target quantity or amount,
                    // trade side, algorithm id, and parameter string.
                    AlgoCSVLineViewModel instruction = new AlgoCSVLineViewModel(TargetType);

                    instruction.AcctType = line[0].Trim();
                    instruction.Account = line[1].Trim();
                    try
                    {
                        // A symbol whose extracted exchange is not "US" is padded first, and then
                        // the exchange suffix is appended. If any helper throws, the raw trimmed
                        // text is kept, so a bad symbol surfaces later through validation instead
                        // of aborting the parse.
                        string excode = line[2].Trim();
                        if (Helper.WHelper.ExtractExchange(excode) != "US")
                        {
                            //如果是香港股 去掉自动不足5位的
                            excode = Helper.WHelper.PadSymbol(line[2].Trim());
                        }

                        instruction.SymbolFull = Helper.WHelper.AppendExchange(excode);
                    }
                    catch (Exception)
                    {
                        instruction.SymbolFull = line[2].Trim();
                    }
                    
                    instruction.TargetQty = line[3].Trim();
                    instruction.TradeSide = line[4].Trim();
                    instruction.AlgoID = line[5].Trim();
                    instruction.Param = line[6].Trim();

                    // 支持修改CSV设置不同目标交易量文件里的单位
                    if(TargetType == AlgoCSVImportTargetType.Amt)
                    {
                        instruction.UnitText = ResourcesHelper.GetResource("Res_Element");
                    }
                    else
                    {
                        instruction.UnitText = Helper.WHelper.GetQtyUnitText(instruction.SymbolFull, instruction.AcctType);
                    }

                    instructions.Add(instruction);
                }

                return instructions;
            }
        }
        #endregion

        #region 目标交易量和目标金额

        private double _ReferenceTatoalBuyAmount;

        public double ReferenceTatoalBuyAmount
        {
            get { return _ReferenceTatoalBuyAmount; }
            set
            {
                if (_ReferenceTatoalBuyAmount != value)
                {
                    _ReferenceTatoalBuyAmount = value;
                    OnPropertyChanged("ReferenceTatoalBuyAmount");
                }
            }
        }

        private double _ReferenceTatoalSellAmount;

        public double ReferenceTatoalSellAmount
        {
            get { return _ReferenceTatoalSellAmount; }
            set
            {
                if (_ReferenceTatoalSellAmount != value)
                {
                    _ReferenceTatoalSellAmount = value;
                    OnPropertyChanged("ReferenceTatoalSellAmount");
                }
            }
        }

        /// <summary>
        /// 计算参考买入卖出金额
        /// </summary>
        /// <param name="instructions"></param>
        public void DoCalculateBuySellReferenceAmountInfo(IEnumerable<AlgoCSVLineViewModel> instructions)
        {
            // Amt mode sums the target amounts directly. Other modes sum quantity × price × the
            // commodity multiplier, where price is 100 for bond rows of subtype GZNHG and the
            // previous close otherwise. Non-numeric targets count as 0, and sides that are not a
            // buy count as sells.
            double totalBuyAmt = 0;
            double totalSellAmt = 0;

            if (instructions != null && instructions.Count() > 0)
            {
                if(TargetType == AlgoCSVImportTargetType.Amt)
                {
                    foreach (var item in instructions)
                    {
                        double amt = 0;

                        if (item.TargetQty.IsDouble())
                        {
                            amt = item.TargetQty.ToDouble(-1);
                        }

                        if (WHelper.IsBuyTradeSide(item.TradeSide))
                        {
                            totalBuyAmt += amt;
                        }
                        else
                        {
                            totalSellAmt += amt;
                        }
                    }
                }
                else
                {
                    foreach (var item in instructions)
                    {
                        int qty = 0;

                        if (item.TargetQty.IsInt())
                        {
                            qty = item.TargetQty.ToInt(-1);
                        }

                        bool isMainBoardM3 = false;
                        var commodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(item.SymbolFull);

                        if (commodity != null)
                        {
                            isMainBoardM3 = (commodity.m_strCommodityType == CATSBizBase.COM_TYPE_BONDS && commodity.m_strCommoditySubType == CATSBizBase.COM_SUBTYPE_GZNHG);
                        }

                        // 主板做市商批计算总交易金额的时候每只按照100元来计算
                        if (WHelper.IsBuyTradeSide(item.TradeSide))
                        {
                            totalBuyAmt += (isMainBoardM3 ? 100 : Helper.WHelper.GetPrevClosePrice(item.SymbolFull)) * qty * CATSBizBase.GetCommodityMultiplier(commodity, item.AcctType);
                        }
                        else
                        {
                            totalSellAmt += (isMainBoardM3 ? 100 : Helper.WHelper.GetPrevClosePrice(item.SymbolFull)) * qty * CATSBizBase.GetCommodityMultiplier(commodity, item.AcctType);
                        }
                    }
                }
            }

            // 列表里面计算出来的金额需要除以10000
            totalBuyAmt = totalBuyAmt / 10000;
            totalSellAmt = totalSellAmt / 10000;

            ReferenceTatoalBuyAmount = totalBuyAmt;
            ReferenceTatoalSellAmount = totalSellAmt;
        }

        #endregion

        #region 设置限制并发Prompt（RSBD-13516）

        /// <summary>
        /// 设置限制并发Prompt
        /// </summary>
        /// <param name="lines"></param>
        public string SetConcurrentQuantityPrompt(List<AlgoCSVLineViewModel> lines)
        {
            // Returns the warning for the first credit-account row that is not a SELREVEX credit
            // account. The limit appears in full-width parentheses only when HSCreditAlgoLimit is
            // positive. If no such row exists, it returns an empty string.
            foreach (var item in lines)
            {
                //只有集中交易信用账户
                if (CATSBizBase.IsCreditAcct(item.AcctType) && CATSBizBase.IsSELREVEXCreditAcct(item.AcctType) == false)
                {
                    if (WHelper.HSCreditAlgoLimit > 0)
                    {
                        return ResourcesHelper.GetResource("Res_ThereIsALimitToTheNumberOfConcurrentAlgorithmInstancesRunningOnCentralizedTradingCreditAccounts")+ "（" + WHelper.HSCreditAlgoLimit.ToString() + "）"
                                + ResourcesHelper.GetResource("Res_WhichMayResultInTheRiskOfSomeAlgorithmStartupFailuresDuringBatchAlgorithmStartupPleaseBeAware");
                    }
                    else
                    {
                        return ResourcesHelper.GetResource("Res_ThereIsALimitToTheNumberOfConcurrentAlgorithmInstancesRunningOnCentralizedTradingCreditAccounts")
                                + ResourcesHelper.GetResource("Res_WhichMayResultInTheRiskOfSomeAlgorithmStartupFailuresDuringBatchAlgorithmStartupPleaseBeAware");
                    }
                }
            }
            return "";
        }
        #endregion

        #region 是否只显示有错误原因的行

        // 用于错误行筛选
        public void HasErrorDataFilter()
        {
            // Before any file has loaded there is nothing to filter. After that, FilterLines
            // becomes the shared ErrorLines or Lines list, not a copy.
            if(Lines == null)
            {
                return;
            }
            FilterLines = IsOnlyDisplayMasterOrdersWithErrorMessages ? ErrorLines : Lines;
        }

        #endregion
    }

}
