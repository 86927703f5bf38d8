/*
 * Backs a dialog that imports pair-trading instances from a CSV file. Picking a file through
 * SwitchFileCommand sets FileName, and its setter clears the previous result and calls LoadFile.
 * LoadFile runs ParseFileContent, publishes the rows in Lines, flags any invalid row in
 * HasInvalideLine and turns exceptions into ErrorMsg. AddCommand is enabled only while Lines is
 * non-null and holds no invalid row. It turns every row into an instance view model, then either
 * starts them all or only registers them, and closes the dialog. LoadFileCommand parses the same
 * path again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using WCATSCS.Utils.CSVFile;

using WCATSWPF.Helper;
using WCATSWPF.Common;
using static WCATSWPF.Common.EnumHelper;
using System.Windows;

namespace WCATSWPF.ViewModel.Strategy.PairTrading3
{
    public class PairTrading3CSVImportViewModel : CloseableViewModel
    {
        private string _FileName;
        private string _ErrorMsg;
        /// <summary>
        /// Null until a parse succeeds, and reset to null before each load, so a failed parse
        /// leaves no stale rows behind and AddCommand stays disabled.
        /// </summary>
        private IEnumerable<PairTrading3ParamsEx> _Lines;
        private bool _HasInvalideLine;


        #region Property

        public string FileName
        {
            get { return _FileName; }
            set
            {
                if (_FileName != value)
                {
                    _FileName = value;
                    OnPropertyChanged("FileName");
                    // Clearing the old rows, flag and message before LoadFile means a failed parse
                    // leaves only the new ErrorMsg. Assigning the same path again skips all of
                    // this, so an unchanged file is reloaded through LoadFileCommand instead.
                    Lines = null;
                    HasInvalideLine = false;
                    ErrorMsg = string.Empty;
                    LoadFile();
                }
            }
        }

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

        public IEnumerable<PairTrading3ParamsEx> Lines
        {
            get { return _Lines; }
            set
            {
                // The comparison is by reference, so any newly parsed list counts as a change even
                // if its rows are equal.
                if (!ReferenceEquals(_Lines, value))
                {
                    _Lines = value;
                    OnPropertyChanged("Lines");

                    // Forces WPF to re-evaluate CanExecute at once, so AddCommand enables or
                    // disables as soon as the rows change.
                    CommandManager.InvalidateRequerySuggested();
                }
            }
        }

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

        #region Command

        private ICommand _Addcommand;
        public ICommand AddCommand
        {
            get
            {
                if (_Addcommand == null)
                {
                    // CanExecute passes when Lines is non-null and no row has IsValide false. An
                    // empty list also passes; adding it creates no instances but still returns
                    // true and closes the dialog.
                    _Addcommand = new WCATSWPF.Common.RelayCommand(param =>
                    {
                        // The parameter string "true" starts the new instances at once, and any
                        // other string or null only registers them. The dialog closes only when
                        // AddStrategy reports success.
                        if (AddStrategy((string)param == "true" ? true : false))
                            CloseCommand.Execute("");
                    }, param => Lines != null && Lines.FirstOrDefault(x => x.IsValide == false) == null);
                }

                return _Addcommand;
            }
        }

        /// <summary>
        /// Repeats AddCommand's CanExecute test, so nothing is added and false is returned when
        /// Lines is null or any row is invalid. Otherwise it returns true after every row has been
        /// handed on.
        /// </summary>
        private bool AddStrategy(bool start)
        {
            if (Lines != null)
            {
                var invalidLine = Lines.FirstOrDefault(x => !x.IsValide);

                if (invalidLine == null)
                {
                    IList<StrategyInstanceViewModel> instances = new List<StrategyInstanceViewModel>();
                    foreach (var instance in Lines)
                    {
                        // Each instance is built with the long-trader flag set to true, and the
                        // imported row then overwrites its Param values through CopyTo.
                        PairTrading3InstanceViewModel ins = new PairTrading3InstanceViewModel(true);
                        instance.CopyTo(ins.Param);//应用导入数据
                        instances.Add(ins);
                    }

                    //根据参数是否立即启动
                    if (start)
                    {
                        // The whole batch is handed over at once for starting. The else branch
                        // only registers each instance with the factory and starts none of them.
                        StrategyInstanceOperateUtils.StartInstances(instances);
                    }
                    else
                    {
                        foreach (var item in instances)
                        {
                            StrategyViewModelFactory.GetInstance().AddStrategy(item);
                        }
                    }

                    return true;
                }
            }

            return false;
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
                    _OpenFileCommand = new WCATSWPF.Common.RelayCommand(param =>
                    {
                        // The shell opens the path with whatever program is associated with its
                        // file type. A failure such as a missing file is shown in an error box and
                        // is not rethrown.
                        if (!string.IsNullOrEmpty(FileName))
                        {
                            try
                            {
                                //打开指定路径下的File
                                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(FileName)
                                {
                                    UseShellExecute = true
                                });
                            }
                            catch (Exception ex)
                            {
                                MessageBoxUtils.WPFMessageBox.Show(ex.Message, ResourcesHelper.GetResource("Res_AbnormalInformation"), MessageBoxButton.OK, MessageBoxImage.Error, true);
                            }
                        }
                    }, param =>
                    {
                        if (!string.IsNullOrEmpty(FileName))
                        {
                            return true;
                        }
                        return false;
                    });
                }

                return _OpenFileCommand;
            }
        }


        private ICommand _LoadFileCommand;
        /// <summary>
        /// 加载文件
        /// </summary>
        public ICommand LoadFileCommand
        {
            get
            {
                if (_LoadFileCommand == null)
                {
                    _LoadFileCommand = new WCATSWPF.Common.RelayCommand(param =>
                    {
                        // Same reset as the FileName setter, so reloading the current path starts
                        // from a clean state.
                        ErrorMsg = string.Empty;
                        Lines = null;
                        HasInvalideLine = false;
                        LoadFile();
                    }, param =>
                    {
                        if (!string.IsNullOrEmpty(FileName))
                        {
                            return true;
                        }
                        return false;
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
                    _SwitchFileCommand = new WCATSWPF.Common.RelayCommand(param =>
                    {
                        // Only one file can be picked, with .csv files shown first and an
                        // all-files filter as the second choice. Cancelling leaves FileName and
                        // the loaded rows untouched.
                        System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog();
                        openFileDialog.Filter = "CSV Files (.csv)|*.csv|All Files (*.*)|*.*";
                        openFileDialog.FilterIndex = 1;
                        openFileDialog.Multiselect = false;

                        if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                        {
                            // The FileName setter starts the load, so no separate load call is
                            // needed here.
                            this.FileName = openFileDialog.FileName;
                        }
                    });
                }

                return _SwitchFileCommand;
            }
        }

        #endregion




        /// <summary>
        /// Any exception from reading or parsing ends up in ErrorMsg, including the row-numbered
        /// ones from ParseFileContent. In that case Lines keeps the null set by the earlier reset,
        /// because the assignment never completes.
        /// </summary>
        private void LoadFile()
        {
            try
            {
                Lines = ParseFileContent(FileName);

                // HasInvalideLine is set only for a non-empty list. An empty file keeps the false
                // set by the caller's reset.
                if (Lines != null && Lines.Count() > 0)
                {
                    var invalidLine = Lines.FirstOrDefault(x => !x.IsValide);

                    HasInvalideLine = (invalidLine != null);
                }
            }
            catch (Exception ex)
            {
                ErrorMsg = ex.Message;
            }
        }

        /// <summary>
        /// Columns are read by position: two account fields, target symbol, trade side, target
        /// quantity, algorithm type, start time and end time. An error in any row aborts the whole
        /// file, so a partly valid file yields no rows.
        /// </summary>
        private List<PairTrading3ParamsEx> ParseFileContent(string fileName)
        {
            using (CSVReader csvReader = new CSVReader(fileName, ',', '"', true))
            {
                var lines = new List<PairTrading3ParamsEx>();       //最终返回结果
                // Rows with no fields are dropped, and so are rows whose single field is blank.
                // Empty lines therefore neither reach the column check nor advance the row
                // counter.
                List<string[]> list = csvReader.Lines().Where(x => x.Length != 0 && (x.Length != 1 || !string.IsNullOrEmpty(x[0].Trim()))).ToList();
                Checks.CheckCsvColumns(list, typeof(PairTrading3ParamsEx));

                ISet<string> tradeAccts = new HashSet<string>();    //所有交易帐号
                // A key joins account type, account and full symbol. The same symbol twice on one
                // account rejects the whole file, while the same symbol on two different accounts
                // is accepted.
                ISet<string> targetSymbols = new HashSet<string>(); //所有目标证券代码+品种类型

                int index = 0; //行号
                try
                {
                    foreach (string[] arr in list)
                    {
                        index++;

                        int i = 0;
                        var line = new PairTrading3ParamsEx(true);//默认为true

                        // SetAccount takes the first two columns. The index i advances with each
                        // read, so the order of the assignments below is the column order.
                        line.SetAccount(arr[i++].Trim(), arr[i++].Trim());

                        #region 处理同一交易账号上的相同证券

                        var targetSymbol = arr[i++].Trim();

                        try
                        {
                            // If padding succeeds but adding the exchange fails, the padded code
                            // is kept. If padding itself fails, the trimmed raw text is kept, and
                            // in neither case is an error raised here.
                            targetSymbol = WHelper.PadSymbol(targetSymbol);
                            line.SymbolFull = WHelper.AppendExchange(targetSymbol, true, true);
                        }
                        catch (Exception)
                        {
                            line.SymbolFull = targetSymbol;//如果是错误的证券，不做处理，继续赋值
                        }
                        String key = $"{line.AccountType}_{line.Acct}_{line.SymbolFull}";
                        if (targetSymbols.Contains(key))
                        {
                            throw new Exception(ResourcesHelper.GetResource("Res_ATargetInDifferentInstancesOfTheSameTradingAccountHasBothLongAnd") + line.SymbolFull);
                        }

                        targetSymbols.Add(key);

                        #endregion

                        line.TradeSide = arr[i++].Trim();

                        line.TargetQty = arr[i++].Trim().GetInt();

                        #region 算法类型
                        line.AlgoType = EnumHelper.CheckEnum(EnumHelper.ToEnum<AlgoType>(arr[i++].Trim()));
                        #endregion

                        // Left-padding to six digits lets a time written without its leading zero
                        // parse. For example, 93000 becomes 093000 and reads as 09:30:00.
                        line.StartTime = arr[i++].Trim().PadLeft(6, '0').ToDateTime("HHmmss");
                        line.EndTime = arr[i++].Trim().PadLeft(6, '0').ToDateTime("HHmmss");

                        lines.Add(line);
                    }
                }
                catch (Exception ex)
                {
                    // index was already incremented for the failing row, so a failure in the first
                    // kept row reports 2. Errors from the reader and from the column check above
                    // are thrown without a row number.
                    throw new Exception($"行号:{(index + 1)},{ex.Message}");
                }

                return lines;
            }
        }
    }

}
