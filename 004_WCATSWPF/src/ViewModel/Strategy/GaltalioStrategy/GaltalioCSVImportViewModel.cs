/*
 * Imports futures rollover parameter rows from a CSV file and creates a rollover strategy instance
 * for each row. GaltalioHelper picks a file through SwitchFile, whose FileName assignment runs
 * LoadFile, then shows this view model in a modal window that closes on RequestClose. LoadFile
 * parses every data line into a FuturesRolloverParamViewModel and replaces Items only when all
 * lines are valid; otherwise Items is kept and ErrorMsg explains the problem. The Add and StartAll
 * commands both run Do, which splits each item into near-leg, far-leg and shared parameters,
 * copies them into a new FutureRolloverInstanceViewModel and executes its operation command.
 */
using CATSBizManager_CSharp;
using MessageBoxUtils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WCATSCS.Utils.CSVFile;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Strategy.GaltalioStrategy.FutureRollover;
using WCATSWPF.ViewModel.Strategy.FutureStockArb;
using WCATSWPF.ViewModel.Trade;
using static CATSBizManager_CSharp.CATSBizMarketData;
using static System.Ui_zh_Hans;

namespace WCATSWPF.ViewModel.Strategy.GaltalioStrategy
{
    public class GaltalioCSVImportViewModel : CloseableViewModel
    {
        #region property

        string _FileName;
        public string FileName
        {
            get { return _FileName; }
            set
            {
                if (_FileName != value)
                {
                    _FileName = value;
                    OnPropertyChanged("FileName");
                    // Loading is tied to this setter and runs only when the name changes, so
                    // choosing the same file again does not reload it. LoadFileCommand covers that
                    // case.
                    LoadFile();
                }
            }
        }

        string _ErrorMsg;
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

        /// <summary>
        /// Replaced as a whole, and only by a fully successful load. A failed load keeps the
        /// previous list, which is still null if nothing has loaded yet.
        /// </summary>
        protected List<FuturesRolloverParamViewModel> _Items;
        public List<FuturesRolloverParamViewModel> Items
        {
            get { return _Items; }
            set
            {
                if (_Items != value)
                {
                    _Items = value;
                    OnPropertyChanged("Items");
                }
            }
        }
        #endregion property

        void LoadFile()
        {
            try
            {
                // Cleared first so that a successful reload removes the previous error text. Every
                // failure below ends in the outer catch, which logs it and sets ErrorMsg.
                ErrorMsg = string.Empty;
                if (string.IsNullOrEmpty(FileName) || !File.Exists(FileName)) throw new Exception(Res_FileDoesNotExist + FileName);
                List<FuturesRolloverParamViewModel> items = new List<FuturesRolloverParamViewModel>();
                using (var r = new WCATSCS.Utils.CSVFile.CSVReader(FileName, ',', '"', true))
                {
                    // Drops lines with no fields and lines whose only field is blank, such as a
                    // trailing empty line. A line like " , " has two fields, so it is kept and
                    // then fails as a row error.
                    var lines = r.Lines().Where(x => x.Length > 0 && !(x.Length == 1 && string.IsNullOrEmpty(x[0].Trim())))// 数据解析不小心多一行空行
                        .ToList();
                    Checks.CheckCsvColumns(lines, new Type[] { typeof(FuturesRolloverParamViewModel) });//校验csv标题列是否与定义类一致
                    // Errors are gathered for every line instead of stopping at the first, so the
                    // user sees all bad rows in one message.
                    var errorlist = new List<string>();
                    for (int i = 0; i < lines.Count; i++)
                    {
                        var l = lines[i];
                        string errormsg = string.Empty;
                        // Row keeps this 1-based position among kept lines. The error text below
                        // adds one more, so the first data line is reported as line[2].
                        int index = i + 1;// 行号
                        try
                        {
                            // Columns are consumed strictly in order through k. A short line
                            // throws IndexOutOfRangeException at the first missing column, which
                            // becomes that row's error, and extra trailing columns are ignored.
                            int k = 0;
                            var item = new FuturesRolloverParamViewModel();
                            item.Row = index;
                            item.AcctType = l[k++].Trim();
                            item.Account = l[k++].Trim();// 账户 
                            // The account must pass this check before SetAccount is called;
                            // otherwise the row fails with the not-logged-in message.
                            if (!CATSAccountInfoAdapter.IsAccountValide(item.Account, item.AcctType))
                                throw new Exception(Res_Account + item.Account + Res_NotLoggedIn);
                            item.SetAccount(item.Account, item.AcctType);
                            item.Symbol = l[k++].Trim();

                            item.TradeSide = CheckTradeSide(l[k++].Trim());//交易方向
                            item.PriceType = CheckPriceType(l[k++].Trim());//价格类型
                            // Convert.ToInt32 throws on empty text, on non-integers and on values
                            // outside the int range. Each of these is caught below as a row error.
                            item.PriceOffsetTicks = Convert.ToInt32(l[k++].Trim());
                            item.PriceTypeBD = CheckPriceType(l[k++].Trim());//补单价格类型
                            item.ReplacePriceOffsetTicks = Convert.ToInt32(l[k++].Trim());
                            item.AutoCancelSec = Convert.ToInt32(l[k++].Trim());
                            item.NumReplace = Convert.ToInt32(l[k++].Trim());
                            item.HedgeFlag = CheckHedgeFlag(l[k++].Trim());
                            //远期
                            item.FarSymbol = l[k++].Trim();
                            // TradeSide has already passed CheckTradeSide, so exactly one branch
                            // applies: FC gives FA and FD gives FB. Do repeats the same mapping
                            // when it builds the far leg.
                            if (item.TradeSide == "FC")
                            {
                                item.FarTradeSide = "FA";
                            }
                            else if (item.TradeSide == "FD")
                            {
                                item.FarTradeSide = "FB";
                            }
                            item.FarPriceType = CheckPriceType(l[k++].Trim());//价格类型
                            item.FarPriceOffsetTicks = Convert.ToInt32(l[k++].Trim());
                            item.FarPriceTypeBD = CheckPriceType(l[k++].Trim());//补单价格类型
                            item.FarReplacePriceOffsetTicks = Convert.ToInt32(l[k++].Trim());
                            item.FarAutoCancelSec = Convert.ToInt32(l[k++].Trim());
                            item.FarNumReplace = Convert.ToInt32(l[k++].Trim());
                            item.FarHedgeFlag = CheckHedgeFlag(l[k++].Trim());
                            item.TriggerBasis = Convert.ToDouble(l[k++].Trim());
                            item.OrderInterval = Convert.ToInt32(l[k++].Trim());
                            item.SingleOrderCount = Convert.ToInt32(l[k++].Trim());
                            item.TLTimes = Convert.ToInt32(l[k++].Trim());
                            item.OrderSequence = CheckOrderSequence(l[k++].Trim());
                            items.Add(item);
                        }
                        catch (Exception e)
                        {
                            errormsg = $"line[{index + 1}] {Res_Error_ChuCuo}{e.Message}";
                            errorlist.Add(errormsg);
                            continue;
                        }
                    }

                    // Any row error discards all parsed rows, so nothing is published unless the
                    // whole file is valid. A file with only blank lines ends in the no-data error.
                    if (errorlist.Count > 0) throw new Exception(Res_WrongDataFormatTheDetailsAreAsFollows + "\r\n" + string.Join("\r\n", errorlist));
                    if (items.Count == 0) throw new Exception(Res_CSVHasNoData);
                    Items = items;
                }
            }
            catch (Exception e)
            {
                // The message goes both to the event log and to ErrorMsg for the dialog. Items
                // stays as it was.
                WHelper.AppendEventLog(LogLevel.Error, e.Message);
                ErrorMsg = e.Message;
            }
        }

        #region 版本1需求变更
        /// <summary>
        /// Each Check method returns its input unchanged when it is in the allowed set. Otherwise
        /// it hands the column label, the bad value and the allowed list to Helpers.ThrowValues,
        /// and any exception raised there becomes the row's error in LoadFile. Matching is exact
        /// and case-sensitive, so fc is rejected.
        /// </summary>
        private string CheckTradeSide(string v)
        {
            if (v != "FD" && v != "FC")
            {
                Common.Helpers.ThrowValues("开平仓方向", v, "空平:FD,多平:FC");
            }
            return v;
        }

        private string CheckOrderSequence(string v)
        {
            if (v != "1" && v != "2")
            {
                Common.Helpers.ThrowValues("执行方式", v, "先近期后远期:1,先远期后近期:2");
            }
            return v;
        }


        /// <summary>
        /// Codes are compared as strings, not numbers, so 20 passes but 20.0 or 020 does not.
        /// </summary>
        private string CheckPriceType(string v)
        {
            if (v != "20" && v != "19" && v != "14" && v != "9" && v != "7"
                && v != "6" && v != "8")
            {
                Common.Helpers.ThrowValues("价格类型", v, "对价:20,市价:19,买一:14,卖一:9,跌停价:7,涨停价:6,最新价:8");
            }
            return v;
        }


        /// <summary>
        /// Accepts only the digit strings 1, 2 and 3, after the caller's trim.
        /// </summary>
        private string CheckHedgeFlag(string v)
        {
            if (v != "1" && v != "2" && v != "3")
            {
                Common.Helpers.ThrowValues("投机套保标识", v, "投机:1,套利:2,套保:3");
            }
            return v;
        }
        #endregion

        /// <summary>
        /// Keyed by the resource key string; it holds only the futures rollover mapping.
        /// </summary>
        public static readonly Dictionary<string, Type> StrategeSubType2ModelTypeDic = new()// strateSubType模型类型对应关系
        {
            { "Res_FuturesRollover", typeof(FuturesRolloverParamViewModel)},
        };
        #region command

        ICommand _OpenFileCommand;
        public ICommand OpenFileCommand
        {
            get
            {
                if (_OpenFileCommand == null)
                {
                    // Built once and cached. CanExecute is false while FileName is empty, and the
                    // check inside the action also covers direct Execute calls.
                    _OpenFileCommand = new RelayCommand((o) =>
                    {
                        if (string.IsNullOrEmpty(FileName)) return;
                        try
                        {
                            // UseShellExecute opens the CSV with whatever program the system
                            // associates with it. A failure is shown in a message box rather than
                            // thrown.
                            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(FileName) { UseShellExecute = true });
                        }
                        catch (Exception es)
                        {
                            MessageBoxUtils.WPFMessageBox.Show(es.Message, Res_AbnormalInformation);
                        }
                    }, (o) => { return !string.IsNullOrEmpty(FileName); });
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
                    _LoadFileCommand = new RelayCommand((o) =>
                    {
                        LoadFile();
                    }, (o) => { return !string.IsNullOrEmpty(FileName); });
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
                    _SwitchFileCommand = new RelayCommand((param) =>
                    {
                        SwitchFile();
                    });
                }
                return _SwitchFileCommand;
            }
        }

        /// <summary>
        /// Returns whether the user confirmed the dialog, and sets FileName only in that case; this
        /// loads the file if the name differs from the current one. GaltalioHelper uses a false
        /// result to skip showing the window.
        /// </summary>
        public bool SwitchFile()
        {
            string file = String.Empty;
            var ret = DlgHelper.OpenCsvFileDialog(out file);
            if (ret) FileName = file;
            return ret;
        }

        ICommand _Addcommand;
        public ICommand AddCommand
        {
            get
            {
                if (_Addcommand == null)
                {
                    _Addcommand = new RelayCommand((o) =>
                    {
                        // Add and StartAll share Do and differ only in isStart, which becomes each
                        // instance's IsBeginAtOnce.
                        Do(false);
                    }, (o) => { return true; });
                }
                return _Addcommand;
            }
        }

        /// <summary>
        /// Processes Items in order. An exception at any item stops the loop, leaves instances
        /// already executed in place, skips the close and is shown in a message box.
        /// </summary>
        private void Do(bool isStart)
        {
            try
            {
                foreach (var item in Items)
                {
                    FutureStockArbFutureParam nearparmviewmodel = new FutureStockArbFutureParam();
                    FutureStockArbFutureParam farparmviewmodel = new FutureStockArbFutureParam();
                    FutureRolloverOtherParamViewModel orderparmviewmodel = new FutureRolloverOtherParamViewModel();

                    #region 赋值

                    nearparmviewmodel.Account = item.Account;
                    nearparmviewmodel.AcctType = item.AcctType;
                    nearparmviewmodel.AutoCancelSec = item.AutoCancelSec;
                    nearparmviewmodel.HedgeFlag = item.HedgeFlag;
                    nearparmviewmodel.NumReplace = item.NumReplace;
                    nearparmviewmodel.PriceOffsetTicks = item.PriceOffsetTicks;
                    nearparmviewmodel.PriceType = item.PriceType;
                    nearparmviewmodel.PriceTypeBD = item.PriceTypeBD;
                    nearparmviewmodel.ReplacePriceOffsetTicks = item.ReplacePriceOffsetTicks;
                    nearparmviewmodel.Symbol = item.Symbol;
                    nearparmviewmodel.TradeSide = item.TradeSide;

                    farparmviewmodel.Account = item.Account;
                    farparmviewmodel.AcctType = item.AcctType;
                    farparmviewmodel.AutoCancelSec = item.FarAutoCancelSec;
                    farparmviewmodel.HedgeFlag = item.FarHedgeFlag;
                    farparmviewmodel.NumReplace = item.FarNumReplace;
                    farparmviewmodel.PriceOffsetTicks = item.FarPriceOffsetTicks;
                    farparmviewmodel.PriceType = item.FarPriceType;
                    farparmviewmodel.PriceTypeBD = item.FarPriceTypeBD;
                    farparmviewmodel.ReplacePriceOffsetTicks = item.FarReplacePriceOffsetTicks;
                    farparmviewmodel.Symbol = item.FarSymbol;
                    // Uses the same mapping as LoadFile, FC to FA and FD to FB, taken from the
                    // near leg's side.
                    if (nearparmviewmodel.TradeSide == "FC")
                    {
                        farparmviewmodel.TradeSide = "FA";
                    }
                    else if (nearparmviewmodel.TradeSide == "FD")
                    {
                        farparmviewmodel.TradeSide = "FB";
                    }
                    orderparmviewmodel.TriggerBasis = item.TriggerBasis;
                    orderparmviewmodel.OrderInterval = item.OrderInterval;
                    orderparmviewmodel.SingleOrderCount = item.SingleOrderCount;
                    orderparmviewmodel.TLTimes = item.TLTimes;
                    orderparmviewmodel.OrderSequence = item.OrderSequence;

                    // All three parameter objects get the same UseforType value.
                    nearparmviewmodel.UseforType = 3;
                    farparmviewmodel.UseforType = 3;
                    orderparmviewmodel.UseforType = 3;

                    // Looks up market data for both contracts. The current basis is filled in only
                    // when both are available; otherwise CurrentBasis is left untouched.
                    var nearInd = CATSBizManager.GetInstance().GetCatsMDManager().GetMarketData(nearparmviewmodel.Symbol);
                    var farInd = CATSBizManager.GetInstance().GetCatsMDManager().GetMarketData(farparmviewmodel.Symbol);
                    if (farInd != null && nearInd != null)
                    {
                        double basis = 0;
                        switch (nearparmviewmodel.TradeSide)
                        {
                            case "FD":
                                {
                                    // FD uses the far bid minus the near ask at the first price
                                    // level. For example, a far bid of 3520 and a near ask of 3500
                                    // gives 20, which is passed to UIPrice with the f2 format.
                                    basis = farInd.m_dblBidPrice[0] - nearInd.m_dblAskPrice[0];
                                    orderparmviewmodel.CurrentBasis = new UIPrice(basis, 0, "f2");
                                    orderparmviewmodel.CurrentBasisTitle = Res_CurrentPriceDifferenceForwardPurchasePriceRecentSalePrice;
                                    break;
                                }
                            case "FC":
                                {
                                    // FC uses the opposite sides of the same two books: the far
                                    // ask minus the near bid.
                                    basis = farInd.m_dblAskPrice[0] - nearInd.m_dblBidPrice[0];
                                    orderparmviewmodel.CurrentBasis = new UIPrice(basis, 0, "f2");
                                    orderparmviewmodel.CurrentBasisTitle = Res_CurrentPriceDifferenceForwardSalePriceRecentPurchasePrice;
                                    break;
                                }
                            // Items from LoadFile carry only FD or FC, so this NaN branch covers
                            // any other trade side.
                            default:
                                orderparmviewmodel.CurrentBasis = new UIPrice(double.NaN);
                                orderparmviewmodel.CurrentBasisTitle = "Res_CurrentSpread";
                                break;
                        }
                    }
                    #endregion
                    // Creates a fresh instance per item. The copy helpers move the three parameter
                    // sets into the instance's own objects before its operation command runs with
                    // a null argument.
                    var proxycontrol = new FutureRolloverInstanceViewModel();
                    FutureStockArbParamHelper.CopyFutureParam(nearparmviewmodel, proxycontrol.NearFutureParam);
                    FutureStockArbParamHelper.CopyFutureParam(farparmviewmodel, proxycontrol.FarFutureParam);
                    FutureStockArbParamHelper.CopyZQOtherParam(orderparmviewmodel, proxycontrol.OtherParam);

                    proxycontrol.IsBeginAtOnce = isStart;
                    proxycontrol.OperationCommand.Execute(null);
                }
                // Reached only after every item has been executed without an exception.
                CloseCommand.Execute("");
            }
            catch (Exception e)
            {
                WPFMessageBox.Show(e.Message, true);
            }
        }

        ICommand _StartAllCommand;
        public ICommand StartAllCommand
        {
            get
            {
                if (_StartAllCommand == null)
                {
                    _StartAllCommand = new RelayCommand((o) =>
                    {
                        Do(true);
                    }, (o) => { return true; });
                }
                return _StartAllCommand;
            }
        }

        #endregion
    }

    public class CsvTemplateSelector : DataTemplateSelector
    {
        public DataTemplate FuturesRolloverParamViewModel { get; set; }

        /// <summary>
        /// Ignores both the item and the container and returns the one configured template.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            return FuturesRolloverParamViewModel;
        }
    }

    public class GaltalioHelper
    {
        public static void DoImportCSVFile()
        {
            GaltalioCSVImportViewModel vm = new GaltalioCSVImportViewModel();
            // If the file dialog is cancelled, no window is shown. Otherwise the file has already
            // been loaded, so any error text is in place when the window opens.
            if (!vm.SwitchFile()) return;

            DefaultWindow window = new DefaultWindow()
            {
                Title = Res_ImportFile,
                WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner,
                ShowInTaskbar = false,
                Owner = System.Windows.Application.Current.MainWindow,
                Width = 660,
                Height = 600,
                Content = vm,
                ResizeMode = System.Windows.ResizeMode.NoResize,
            };
            // Lets the view model close this window by raising RequestClose. ShowDialog then
            // blocks until the window is closed.
            vm.RequestClose += (o, e) => { window.Close(); };
            window.ShowDialog();
        }
    }
}
