/*
 * Lets the user import a seven-column CSV whose rows give an account, symbol, trade side, target
 * and limit price, then add one strategy per row as a batch. LoadFile parses the file into
 * PairFileInfo objects and checks every row, filling FileSource only when no row has an error.
 * AddInstanceCommand asks the user to confirm. Then, for each row, it points the shared
 * Pairs3ParamsItem at that row, sets a batch id and count, and calls AddStrategy. CreateInstance
 * copies that shared item, as it stands at the time, into a new Pairs3Params, so one instance's
 * values stay apart from the next row's.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using WCATSCS.Utils.CSVFile;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Helper;
using static CATSBizManager_CSharp.CATSBizManager;

namespace WCATSWPF.ViewModel.Strategy.Pairs3
{
    public class Pairs3AddViewModel : StrategyAddViewModel
    {
        /// <summary>
        /// 资金池中文件列表
        /// </summary>
        private ObservableCollectionPlus<PairFileInfo> _FileSource = new ObservableCollectionPlus<PairFileInfo>();
        /// <summary>
        /// Holds the rows of the last successful import; LoadFile clears it after confirmation and
        /// refills it. Its Count is both the basket count shown in the confirmation and the
        /// pairsCnt given to every row.
        /// </summary>
        public ObservableCollectionPlus<PairFileInfo> FileSource
        {
            get
            { return _FileSource; }
            set
            { UpdateProperty(ref _FileSource, value); }
        }
        /// <summary>
        /// One parameter object reused for every row in a batch. The add loop overwrites FileInfo,
        /// pairsId and pairsCnt on it before each AddStrategy call.
        /// </summary>
        public Pairs3Params Pairs3ParamsItem { get; set; } = new Pairs3Params();
        /// <summary>
        /// 文件名
        /// </summary>
        private string _FileName = string.Empty;
        /// <summary>
        /// Full path picked in the open dialog. OpenFileCommand opens this file and is disabled
        /// while the path is empty.
        /// </summary>
        public string FileName
        {
            get
            { return _FileName; }
            set
            { UpdateProperty(ref _FileName, value); }
        }

        /// <summary>
        /// 交易方向（1：买开 2:卖开 A :买平 B:卖平 C:申购 D:赎回 FA:担保品买入 FB:担保品卖出 FC :担保品买入锁定 FD:担保品卖出解锁 FG:融资买入 FH:融券卖出 E30 E40:信用账户下达两融现券还款合约）
        /// </summary>
        private HashSet<string> TradeSides = new HashSet<string>() { "1", "2", "A", "B", "C", "D", "FA", "FB", "FC", "FD", "FG", "FH", "E30", "E40" };

        /// <summary>
        /// PairsId
        /// </summary>
        private string _PairsId { get; set; } = string.Empty;

        /// <summary>
        /// PairsCnt
        /// </summary>
        private string _PairsCnt { get; set; } = string.Empty;

        /// <summary>
        /// 只读
        /// </summary>
        private bool _IsJustViewing = false;
        public bool IsJustViewing
        {
            get { return _IsJustViewing; }
            set
            {
                if (_IsJustViewing != value)
                {
                    _IsJustViewing = value;
                    OnPropertyChanged(nameof(IsJustViewing));
                }
            }
        }
        /// <summary>
        /// 是否修改参数
        /// </summary>
        private bool _IsForChangeParam = false;
        public bool IsForChangeParam
        {
            get { return _IsForChangeParam; }
            set
            {
                if (_IsForChangeParam != value)
                {
                    _IsForChangeParam = value;
                    OnPropertyChanged(nameof(IsForChangeParam));
                }
            }
        }

        #region 添加操作

        private ICommand _addInstancecommand;
        public ICommand AddInstanceCommand
        {
            get
            {
                if (this._addInstancecommand == null)
                {
                    this._addInstancecommand = new RelayCommand(
                        param =>
                        {
                            // If nothing has been imported, IsComplateInput shows a prompt and the
                            // command returns before any confirmation.
                            if (!IsComplateInput())
                            {
                                return;
                            }

                            try
                            {
                                // Only the string "true" means start after adding; any other
                                // string, or null, adds without starting.
                                var needStart = (string)param == "true" ? true : false;
                                StringBuilder stringBuilder = new StringBuilder();
                                //批量启动时，对篮子数量进行提示
                                stringBuilder.Append($"蓝子数量：{FileSource.Count}\r\n");

                                // An algorithm type missing from algoTypeDic shows as blank text
                                // instead of causing a failed lookup.
                                string selectAlgoText = Pairs3Helpers.algoTypeDic.ContainsKey(Pairs3ParamsItem.algoType) ? Pairs3Helpers.algoTypeDic[Pairs3ParamsItem.algoType] : "";
                                stringBuilder.Append($"{Sr.Resource.Res_AlgoType}：{selectAlgoText}\r\n");
                                stringBuilder.Append(needStart ? "确认启动策略？" : "确认添加策略？");
                                //不点是取消
                                if (MessageBoxUtils.WPFMessageBox.Show(stringBuilder.ToString(), Sr.Resource.Res_Remind, MessageBoxButton.YesNo, true) != MessageBoxResult.Yes)
                                    return;

                                // One GUID serves the whole batch. Each row's pairsId is its file
                                // name, then "_", then this GUID: for a file named basket, every
                                // row gets "basket_" followed by the same GUID. pairsCnt is the
                                // row count, e.g. "3" for three rows.
                                _PairsId = Guid.NewGuid().ToString();
                                _PairsCnt = FileSource.Count.ToString();

                                // The result of AddStrategy is not checked. If an exception
                                // escapes partway, the rows before it are already added, the rest
                                // are skipped and CloseCommand is never reached.
                                foreach (var item in FileSource)
                                {
                                    Pairs3ParamsItem.FileInfo = item;
                                    Pairs3ParamsItem.pairsId = item.FileName + "_" + _PairsId;
                                    Pairs3ParamsItem.pairsCnt = _PairsCnt;
                                    StrategyInstanceViewModel instance;
                                    AddStrategy(needStart, out instance);
                                }
                                CloseCommand.Execute("");
                            }
                            catch (Exception exp)
                            {
                                MessageBoxUtils.WPFMessageBox.Show(exp.Message, true);
                            }
                        },
                        param => this.PrevCheckInputValide()
                        );
                }
                return this._addInstancecommand;
            }
        }

        /// <summary>
        /// Adds nothing to the base behaviour and passes the base result straight through.
        /// </summary>
        protected override bool AddStrategy(bool start, out StrategyInstanceViewModel outInstance)
        {
            if (base.AddStrategy(start, out outInstance))
            {
                return true;
            }
            return false;
        }
        #endregion

        #region CreateInstance

        public override StrategyInstanceViewModel CreateInstance()
        {
            // CopyFrom fills a new Pairs3Params, so each instance keeps its own values after
            // Pairs3ParamsItem is overwritten for the next row. The account and account type come
            // from the row when FileInfo is set.
            Pairs3InstanceViewModel vm = new Pairs3InstanceViewModel();
            vm.Param = new Pairs3Params();
            vm.Param.CopyFrom(Pairs3ParamsItem);
            if (Pairs3ParamsItem.FileInfo != null)
            {
                vm.AccountType = Pairs3ParamsItem.FileInfo.acctType;
                vm.Account = Pairs3ParamsItem.FileInfo.acct;
            }
            vm.SymbolFull = Pairs3ParamsItem.FileInfo.symbol;
            return vm;
        }

        #endregion

        #region ImportCSVCommand
        private ICommand _ImportCSVCommand;
        /// <summary>
        /// Always able to run; the whole import happens in LoadFile.
        /// </summary>
        public ICommand ImportCSVCommand
        {
            get
            {
                if (this._ImportCSVCommand == null)
                {
                    this._ImportCSVCommand = new RelayCommand(
                        param => ImportCSV());
                }
                return this._ImportCSVCommand;
            }
        }

        /// <summary>
        /// 查看打开导入的文件
        /// </summary>
        private ICommand _OpenFileCommand;
        public ICommand OpenFileCommand
        {
            get
            {
                if (this._OpenFileCommand == null)
                {
                    // Opens the imported file with whatever application the shell links to it. A
                    // launch failure is shown in an error box rather than thrown.
                    this._OpenFileCommand = new RelayCommand(
                        param =>
                        {
                            if (!string.IsNullOrEmpty(FileName))
                            {
                                try
                                {
                                    //using default app
                                    Process.Start(new ProcessStartInfo(FileName) { UseShellExecute = true });
                                }
                                catch (Exception exp)
                                {
                                    MessageBoxUtils.WPFMessageBox.Show(exp.Message, Sr.Resource.Res_AbnormalInformation, MessageBoxButton.OK, MessageBoxImage.Error, true);
                                }
                            }
                        }, param => !string.IsNullOrEmpty(FileName));
                }
                return this._OpenFileCommand;
            }
        }

        /// <summary>
        ///  导入csv
        /// </summary>
        private void ImportCSV()
        {
            LoadFile();
        }
        /// <summary>
        /// 资金池配对交易导入文件
        /// </summary>
        private void LoadFile()
        {
            // Any exception in here ends the import and is shown in a reminder box, including the
            // column-count exception thrown below.
            try
            {
                System.Windows.Forms.OpenFileDialog openDlg = new System.Windows.Forms.OpenFileDialog();
                openDlg.DefaultExt = "*.csv";
                openDlg.AddExtension = true;
                openDlg.Filter = "CSV Files (.csv)|*.csv|All Files (*.*)|*.*";
                openDlg.CheckPathExists = true;
                openDlg.Title = Sr.Resource.Res_Import;


                var ret = openDlg.ShowDialog();
                // Cancelling the dialog leaves FileName and FileSource unchanged.
                if (ret == System.Windows.Forms.DialogResult.OK && openDlg.FileName != null)
                {
                    // FileName takes the new path before the clear prompt. If the user declines,
                    // it points at the new file while the old rows stay.
                    FileName = openDlg.FileName;
                    //用于录入的列表中除标题外，还存在其他数据
                    if (FileSource.Count > 0)
                    {
                        //导入前会清空之前列表中的内容
                        if (MessageBoxUtils.WPFMessageBox.Show(Sr.Resource.Res_ExistingDataWillBeClearedDuringImportDoYouWantToContinue, Sr.Resource.Res_Remind, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes, true) != MessageBoxResult.Yes)
                            return;
                        // The list is cleared before the file is read, so a file that then fails
                        // the checks leaves the list empty.
                        FileSource.Clear();
                    }

                    using (CSVReader reader = new CSVReader(openDlg.FileName, ',', '\"'))
                    {

                        // All lines are read into memory first, so the column check can cover the
                        // whole file before any row is parsed.
                        List<string[]> list = reader.Lines().ToList();

                        //验证文件格式，不符合格式要求的不加载
                        List<string> list1 = new List<string>();
                        for (int i = 0; i < list.Count; i++)
                        {
                            // The scan stops at the first row without exactly seven fields and
                            // records one message. The throw below turns that message into the
                            // import error, so no row is loaded.
                            if (list[i].Length != 7)
                            {
                                list1.Add($"{Sr.Resource.Res_TheNumberOfColumnsInTheFileContentDoesNotMeetTheRequirementsThe}{7}{Sr.Resource.Res_ColumnData}");
                                break;
                            }
                        }
                        if (list1.Count > 0)
                        {
                            throw new Exception(string.Format($"{Sr.Resource.Res_WrongDataFormatTheDetailsAreAsFollows}" +
                                                              "\r\n{0}", string.Join("\r\n", list1)));
                        }
                        // Row errors pile up here instead of stopping the loop, so one pass
                        // reports every problem in the file. index is raised before the checks, so
                        // the first row is numbered 1.
                        StringBuilder errorStr = new StringBuilder();
                        int index = 0;
                        List<PairFileInfo> pairFileInfoList = new List<PairFileInfo>();
                        //索引从1开始
                        foreach (var item in list)
                        {
                            PairFileInfo pairFileInfo = new PairFileInfo();
                            index++;

                            #region  acctType
                            // Column 0 is the account type and column 1 the account. Both are
                            // required, and each blank one gets its own message.
                            if (string.IsNullOrWhiteSpace(item[0].Trim()))
                            {
                                errorStr.Append(string.Format($"{Sr.Resource.Res_RowIndexDataOTC}", index));
                                errorStr.Append($"{Sr.Resource.Res_Error}：");
                                errorStr.Append(string.Format("账户类型不能为空"));
                                errorStr.Append("\r\n");
                            }
                            #endregion

                            #region acct
                            if (string.IsNullOrWhiteSpace(item[1]))
                            {
                                errorStr.Append(string.Format($"{Sr.Resource.Res_RowIndexDataOTC}", index));
                                errorStr.Append($"{Sr.Resource.Res_Error}：");
                                errorStr.Append(string.Format("账户不能为空"));
                                errorStr.Append("\r\n");
                            }
                            // The account is checked against the account type, using trimmed
                            // values, only when both are present. It is stored on the row only if
                            // that check passes.
                            if (!string.IsNullOrWhiteSpace(item[0].Trim()) && !string.IsNullOrWhiteSpace(item[1]))
                            {
                                if (CATSAccountInfoAdapter.IsAccountValide(item[1].Trim(), item[0].Trim()))
                                {
                                    pairFileInfo.acctType = item[0].Trim();
                                    pairFileInfo.acct = item[1].Trim();
                                }
                                else
                                {
                                    errorStr.Append(string.Format($"{Sr.Resource.Res_RowIndexDataOTC}", index));
                                    errorStr.Append($"{Sr.Resource.Res_Error}：");
                                    errorStr.Append(Sr.Resource.Res_TheAccountDoesNotExistHasNotBeenLoggedInOrHasNotBeenAuthorized);
                                    errorStr.Append("\r\n");
                                }
                            }
                            #endregion

                            #region symbol
                            if (string.IsNullOrWhiteSpace(item[2]))
                            {
                                errorStr.Append(string.Format($"{Sr.Resource.Res_RowIndexDataOTC}", index));
                                errorStr.Append($"{Sr.Resource.Res_Error}：");
                                errorStr.Append(string.Format("证券代码不能为空"));
                                errorStr.Append("\r\n");
                            }
                            else
                            {
                                // A non-blank symbol is accepted only if the market data manager
                                // knows it; see IsSymbolValide.
                                if (IsSymbolValide(item[2].Trim()))
                                {
                                    pairFileInfo.symbol = item[2].Trim();
                                }
                                else
                                {
                                    errorStr.Append(string.Format($"{Sr.Resource.Res_RowIndexDataOTC}", index));
                                    errorStr.Append($"{Sr.Resource.Res_Error}：");
                                    errorStr.Append(Sr.Resource.Res_TheStockCodeDoesNotExist);
                                    errorStr.Append("\r\n");
                                }
                            }
                            #endregion

                            #region 交易方向
                            if (string.IsNullOrWhiteSpace(item[3]))
                            {
                                errorStr.Append(string.Format($"{Sr.Resource.Res_RowIndexDataOTC}", index));
                                errorStr.Append($"{Sr.Resource.Res_Error}：");
                                errorStr.Append("交易方向不能为空");
                                errorStr.Append("\r\n");

                            }
                            else
                            {
                                // The trimmed trade side must be in TradeSides. The set compares
                                // with case, so "fa" is rejected while "FA" passes.
                                if (TradeSides.Contains(item[3].Trim()))
                                {
                                    pairFileInfo.tradeSide = item[3].Trim();
                                }
                                else
                                {
                                    errorStr.Append(string.Format($"{Sr.Resource.Res_RowIndexDataOTC}", index));
                                    errorStr.Append($"{Sr.Resource.Res_Error}：");
                                    errorStr.Append("交易方向输入有误");
                                    errorStr.Append("\r\n");
                                }
                            }
                            #endregion

                            #region 目标数量，目标金额
                            // Exactly one of target quantity (column 4) and target amount (column
                            // 5) may be filled. Both filled or both blank is an error, and the
                            // blank one keeps its field default on the row.
                            if (!item[4].Trim().IsNullOrEmptyOrWhiteSpace() && !item[5].Trim().IsNullOrEmptyOrWhiteSpace())
                            {
                                errorStr.Append(string.Format($"{Sr.Resource.Res_RowIndexDataOTC}", index));
                                errorStr.Append($"{Sr.Resource.Res_Error}：");
                                errorStr.Append(string.Format("目标数量，目标金额不能同时输入"));
                                errorStr.Append("\r\n");
                            }
                            else if (item[4].Trim().IsNullOrEmptyOrWhiteSpace() && item[5].Trim().IsNullOrEmptyOrWhiteSpace())
                            {
                                errorStr.Append(string.Format($"{Sr.Resource.Res_RowIndexDataOTC}", index));
                                errorStr.Append($"{Sr.Resource.Res_Error}：");
                                errorStr.Append(string.Format("目标数量，目标金额不能同时为空"));
                                errorStr.Append("\r\n");
                            }
                            else
                            {
                                if (!item[4].Trim().IsNullOrEmptyOrWhiteSpace())//默认值就是-1
                                {
                                    // The value must parse as a number that is not NaN and is
                                    // above 0. It is then rounded to a whole number through the
                                    // "0" format, so "150.7" becomes 151.
                                    if (item[4].Trim().IsDoubleNotNaN() && item[4].Trim().ToDouble() > 0)
                                        pairFileInfo.targetQty = item[4].Trim().ToDouble().ToString("0").ToDouble();
                                    else
                                    {
                                        errorStr.Append(string.Format($"{Sr.Resource.Res_RowIndexDataOTC}", index));
                                        errorStr.Append($"{Sr.Resource.Res_Error}：");
                                        errorStr.Append("目标数量必须为大于0的正整数");
                                        errorStr.Append("\r\n");
                                    }
                                }
                                if (!item[5].Trim().IsNullOrEmptyOrWhiteSpace())//默认值就是-1
                                {
                                    // Same check for a positive number, then rounded to two
                                    // decimals through "0.00", so "10.1234" becomes 10.12.
                                    if (item[5].Trim().IsDoubleNotNaN() && item[5].Trim().ToDouble() > 0)
                                        pairFileInfo.targetAmt = item[5].Trim().ToDouble().ToString("0.00").ToDouble();
                                    else
                                    {
                                        errorStr.Append(string.Format($"{Sr.Resource.Res_RowIndexDataOTC}", index));
                                        errorStr.Append($"{Sr.Resource.Res_Error}：");
                                        errorStr.Append("目标金额必须为大于0的数值型");
                                        errorStr.Append("\r\n");
                                    }
                                }
                            }
                            #endregion

                            #region 限价
                            // The limit price may be left out. When given, it must be a number of
                            // at least 0, so 0 passes here while the targets must be above 0.
                            if (!item[6].Trim().IsNullOrEmptyOrWhiteSpace())//默认值是-1                            
                            {
                                if (item[6].Trim().IsDoubleNotNaN() && item[6].Trim().ToDouble() >= 0)
                                    pairFileInfo.limitPrice = item[6].Trim().ToDouble();
                                else
                                {
                                    errorStr.Append(string.Format($"{Sr.Resource.Res_RowIndexDataOTC}", index));
                                    errorStr.Append($"{Sr.Resource.Res_Error}：");
                                    errorStr.Append("限价必须为大于或等于0的数值型");
                                    errorStr.Append("\r\n");
                                }
                            }
                            #endregion

                            // Every row is tagged with the file name minus its extension, which
                            // the add loop uses to build pairsId. Rows with errors still go into
                            // this local list but are thrown away below.
                            pairFileInfo.FileName = Path.GetFileNameWithoutExtension(openDlg.FileName);
                            pairFileInfoList.Add(pairFileInfo);
                        }

                        // All or nothing: a single error anywhere shows the full error text and
                        // loads no rows. Only a file with no errors reaches FileSource.
                        if (errorStr.ToString().Length > 0)
                        {
                            MessageBoxUtils.WPFMessageBox.Show(errorStr.ToString(), Sr.Resource.Res_Remind, true);
                        }
                        else
                        {
                            FileSource.InsertRange(pairFileInfoList);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBoxUtils.WPFMessageBox.Show(ex.Message, Sr.Resource.Res_Remind, true);
            }
        }

        /// <summary>
        /// A symbol counts as valid when the market data manager returns a commodity for it, that
        /// is, any non-null result.
        /// </summary>
        private bool IsSymbolValide(string SymbolFull)
        {
            // 获取合约信息
            var commodity = CATSBizManager_CSharp.CATSBizManager.GetInstance()
                            .GetCatsMDManager()
                            .GetCommodity(SymbolFull);
            return commodity != null;
        }



        #endregion

        #region GetInputCode

        /// <summary>
        /// Always returns 0, and InitCodeToMsgDic returns an empty map, so no input code has a
        /// message here.
        /// </summary>
        public override int GetInputCode()
        {
            return 0;
        }
        #endregion

        #region InitCodeToMsgDic
        protected override Dictionary<int, string> InitCodeToMsgDic()
        {
            return new Dictionary<int, string>();
        }


        #endregion

        /// <summary>
        /// Checked when the add command runs. This is separate from PrevCheckInputValide, which
        /// decides whether the command can run at all.
        /// </summary>
        private bool IsComplateInput()
        {
            if (FileSource.Count == 0)
            {
                MessageBoxUtils.WPFMessageBox.Show("请导入文件", Sr.Resource.Res_Remind, true);
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// One imported CSV row. The bound properties are set through UpdateProperty, while FileName is
    /// a plain auto-property set once per row during import.
    /// </summary>
    public class PairFileInfo : BindableBase
    {
        public string FileName { get; set; } = string.Empty;

        private string _acctType = string.Empty;
        public string acctType
        {
            get
            { return _acctType; }
            set
            { UpdateProperty(ref _acctType, value); }
        }
        private string _acct = string.Empty;
        public string acct
        {
            get
            { return _acct; }
            set
            { UpdateProperty(ref _acct, value); }
        }

        private string _symbol;
        public string symbol
        {
            get
            { return _symbol; }
            set
            { UpdateProperty(ref _symbol, value); }
        }

        private string _tradeSide = string.Empty;
        public string tradeSide
        {
            get
            { return _tradeSide; }
            set
            { UpdateProperty(ref _tradeSide, value); }
        }

        /// <summary>
        /// targetQty, targetAmt and limitPrice start at 0 unless the matching column supplies a
        /// value.
        /// </summary>
        private double _targetQty;
        public double targetQty
        {
            get
            { return _targetQty; }
            set
            { UpdateProperty(ref _targetQty, value); }
        }

        private double _targetAmt;
        public double targetAmt
        {
            get
            { return _targetAmt; }
            set
            { UpdateProperty(ref _targetAmt, value); }
        }


        private double _limitPrice;
        public double limitPrice
        {
            get
            { return _limitPrice; }
            set
            { UpdateProperty(ref _limitPrice, value); }
        }
    }
}
