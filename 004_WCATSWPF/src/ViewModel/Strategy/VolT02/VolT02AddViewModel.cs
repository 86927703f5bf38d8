/*
 * Backs the dialog that adds a two-sided strategy instance. The user picks long and short accounts
 * and trade sides, then imports a long list and a short list from two-column CSV files into
 * lock-guarded collections that the UI shows through the two views. ConfirmWhiteListCommand
 * requires both lists to be non-empty and to share no symbol, then copies them into Param.
 * CreateInstance sums their targets and copies Param into a new instance. Account and side choices
 * are kept in static fields after a successful add and restored by the next constructor while the
 * process runs.
 */
using CATSBizManager_CSharp;
using MessageBoxUtils;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using WCATSCS.Utils.CSVFile;
using WCATSWPF.Common;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Strategy.VolT0;
using DefaultWindow = WCATSWPF.DefaultWindow;

namespace WCATSWPF.ViewModel.Strategy.VolT02;

public class VolT02AddViewModel : StrategyAddViewModel
{
    /// <summary>
    /// Created in the constructor over _LongSymbols, with _SyncLongSymbol as its lock, so bindings
    /// read the imported long list through it.
    /// </summary>
    public SyncNeedListCollecitonView LongSymbolView { get; set; }

    public SyncNeedListCollecitonView ShortSymbolView { get; set; }

    private VolT02ParamEx _Param;

    /// <summary>
    ///     参数设置
    /// </summary>
    public VolT02ParamEx Param
    {
        get => _Param;
        set => this.UpdateProperty(ref _Param, value);
    }

    /// <summary>
    /// While true, SwitchTargetTypeCommand cannot execute, so the quantity/amount target mode stays
    /// fixed.
    /// </summary>
    private bool _IsJustViewing;

    /// <summary>
    ///     查看模式
    /// </summary>
    public bool IsJustViewing
    {
        get => _IsJustViewing;
        set => this.UpdateProperty(ref _IsJustViewing, value);
    }

    private bool _IsForChangeParam;

    /// <summary>
    ///     修改参数
    /// </summary>
    public bool IsForChangeParam
    {
        get => _IsForChangeParam;
        set => this.UpdateProperty(ref _IsForChangeParam, value);
    }


    private bool _IsCanChangeAccount = true;

    /// <summary>
    ///     交易账户是否可修改
    /// </summary>
    public bool IsCanChangeAccount
    {
        get => _IsCanChangeAccount;
        set => this.UpdateProperty(ref _IsCanChangeAccount, value);
    }

    /// <summary>
    /// Set to true only after the confirm command has copied both lists into Param; BackCommand
    /// sets it back to false.
    /// </summary>
    private bool _ConfirmWhiteList;

    /// <summary>
    ///     确定白名单按钮
    /// </summary>
    public bool ConfirmWhiteList
    {
        get => _ConfirmWhiteList;
        set => this.UpdateProperty(ref _ConfirmWhiteList, value);
    }

    public event EventHandler ChangeParamEvent;

    private ICommand _ChangeParamCommand;

    /// <summary>
    /// Raises ChangeParamEvent before closing, so handlers run while this view model is still open;
    /// the command is enabled by the result of PrevCheckInputValide.
    /// </summary>
    public ICommand ChangeParamCommand =>
        _ChangeParamCommand ??= new RelayCommand(param =>
        {
            ChangeParamEvent?.Invoke(this, new EventArgs());
            CloseCommand.Execute(null);
        }, param => PrevCheckInputValide());

    private ICommand _SwitchTargetTypeCommand;

    /// <summary>
    /// Flips Param.IsCurrentTargetAmt on each execution; the command is disabled in viewing mode.
    /// </summary>
    public ICommand SwitchTargetTypeCommand =>
        _SwitchTargetTypeCommand ??= new RelayCommand(param => { Param.IsCurrentTargetAmt = !Param.IsCurrentTargetAmt; },
            param => !IsJustViewing);

    // 记住上次账户的选择，记录静态变量，在本次WCATS运行时生效
    private static string _LastestAccountLong = string.Empty;
    /// <summary>
    /// These static fields are shared by every instance of this view model and are written only
    /// after a successful AddStrategy.
    /// </summary>
    private static string _LastestAccountTypeLong = string.Empty;
    private static string _LastestTradeSideLong = string.Empty;

    private static string _LastestAccountShort = string.Empty;
    private static string _LastestAccountTypeShort = string.Empty;
    private static string _LatestTradeSideShort = string.Empty;

    /// <summary>
    /// Calls the base add first and records the chosen accounts, account types and trade sides only
    /// when it succeeds, so a failed add keeps the previously remembered choices.
    /// </summary>
    protected override bool AddStrategy(bool start, out StrategyInstanceViewModel outInstance)
    {
        if (base.AddStrategy(start, out outInstance))
        {
            _LastestAccountLong = Param.AcctLong;
            _LastestAccountTypeLong = Param.AcctTypeLong;
            _LastestTradeSideLong = Param.TradeSideLong;
            _LastestAccountShort = Param.AcctShort;
            _LastestAccountTypeShort = Param.AcctTypeShort;
            _LatestTradeSideShort = Param.TradeSideShort;

            return true;
        }

        return false;
    }

    #region 白名单

    /// <summary>
    ///     白名单
    /// </summary>
    public ObservableCollection<VolT0WhiteItem> _LongSymbols { get; set; } = new();

    /// <summary>
    /// Guards _LongSymbols for the count, import, intersect and set methods and is handed to the
    /// collection view built in the constructor.
    /// </summary>
    private readonly object _SyncLongSymbol = new();

    /// <summary>
    ///     白名单
    /// </summary>
    public ObservableCollection<VolT0WhiteItem> _ShortSymbols { get; set; } = new();

    private readonly object _SyncShortSymbol = new();

    public VolT02AddViewModel()
    {
        // Param is created first because the restore steps below write into its account infos and
        // trade sides.
        Param = new VolT02ParamEx();
        // 恢复上次账户的选择
        if (!_LastestAccountLong.IsNullOrEmptyOrWhiteSpace() && !_LastestAccountTypeLong.IsNullOrEmptyOrWhiteSpace()
                                                             && Param.AccountComprehensiveInfoLong.IsAccountExist(
                                                                 _LastestAccountLong, _LastestAccountTypeLong))
            Param.AccountComprehensiveInfoLong.SetAccount(_LastestAccountLong, _LastestAccountTypeLong);
        // The short account is restored only when both remembered strings are non-empty and the
        // IsAccountExist call returns true for them; otherwise the default from the new Param is
        // kept.
        if (!string.IsNullOrEmpty(_LastestAccountShort) && !string.IsNullOrEmpty(_LastestAccountTypeShort)
                                                        && Param.AccountComprehensiveInfoLong.IsAccountExist(
                                                            _LastestAccountShort, _LastestAccountTypeShort))
            Param.AccountComprehensiveInfoShort.SetAccount(_LastestAccountShort, _LastestAccountTypeShort);

        // Trade sides are restored separately from accounts, so a remembered side is applied even
        // when its account was not restored.
        if (!_LastestTradeSideLong.IsNullOrEmptyOrWhiteSpace()) Param.TradeSideLong = _LastestTradeSideLong;
        if (!_LatestTradeSideShort.IsNullOrEmptyOrWhiteSpace()) Param.TradeSideShort = _LatestTradeSideShort;

        // The views are built after the collections and their lock objects exist.
        LongSymbolView = SyncNeedListCollecitonView.SafeCreateView(_LongSymbols, _SyncLongSymbol);
        ShortSymbolView = SyncNeedListCollecitonView.SafeCreateView(_ShortSymbols, _SyncShortSymbol);
    }

    /// <summary>
    /// Reads the count under the same lock the import methods use, so it never sees the list
    /// halfway through a clear or add.
    /// </summary>
    private int GetLongSymbolsCount()
    {
        lock (_SyncLongSymbol)
        {
            return _LongSymbols.Count();
        }
    }

    private int GetShortSymbolsCount()
    {
        lock (_SyncShortSymbol)
        {
            return _ShortSymbols.Count();
        }
    }

    private ICommand _ImportLongCSVCommand;

    /// <summary>
    /// The parameter must be an ImportTargetType, or the cast throws. The amount/quantity mode is
    /// set before the dialog opens, so cancelling the dialog still changes IsLongAmtImport.
    /// </summary>
    public ICommand ImportLongCSVCommand =>
        _ImportLongCSVCommand ??= new RelayCommand(param =>
        {
            var importType = (ImportTargetType)param;

            Param.IsLongAmtImport = importType == ImportTargetType.Amt;
            var openFileDialog = new System.Windows.Forms.OpenFileDialog();
            openFileDialog.Filter = "CSV Files (.csv)|*.csv|All Files (*.*)|*.*";
            openFileDialog.FilterIndex = 1;
            openFileDialog.Multiselect = false;
            if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                ImportLongCSV(openFileDialog.FileName, Param.IsLongAmtImport);
            }
        });

    /// <summary>
    /// Clears the long list before anything else, so any error below leaves it empty. Validation
    /// runs in two passes: a column-count check that stops at the first bad row, then a parse of
    /// every row that collects all errors before anything is added.
    /// </summary>
    private void ImportLongCSV(string fileName, bool isLongAmtImport)
    {
        lock (_SyncLongSymbol)
        {
            _LongSymbols.Clear();
        }

        try
        {
            using (var reader = new CSVReader(fileName, ',', '"'))
            {
                var newList = new List<VolT0WhiteItem>();
                // Drops rows with no fields and rows whose single field is blank after trimming,
                // so blank lines are skipped; a row such as ",," still has three fields and fails
                // the column check.
                var lines = reader.Lines().Where(x => x.Length != 0 && (x.Length != 1 || !string.IsNullOrEmpty(x[0].Trim()))).ToList();
                var csvErrorMsgList = new List<string>();
                for (int i = 0; i < lines.Count; i++)
                {
                    // 检查列数
                    if (lines[i].Length != 2)
                    {
                        csvErrorMsgList.Add($"{ResourcesHelper.GetResource("Res_TheNumberOfColumnsInTheFileContentDoesNotMeetTheRequirementsThe", WordsType.SpaceAfter)}{2}{ResourcesHelper.GetResource("Res_ColumnData", WordsType.SpaceBefore | WordsType.LowerCase)}");
                        break;
                    }
                }

                if (csvErrorMsgList.Count > 0)
                {
                    // The exception is caught at the end of this method and its message shown in a
                    // reminder box.
                    throw new Exception(string.Format(ResourcesHelper.GetResource("Res_WrongDataFormatTheDetailsAreAsFollows", WordsType.SpaceAfter | WordsType.Colon) + "\r\n{0}", string.Join("\r\n", csvErrorMsgList)));
                }

                // Holds symbols already accepted; HashSet<string> compares with the default
                // ordinal, case-sensitive comparer after trimming, so "a" and "A" count as
                // different symbols.
                var csvSymbolLineNoDic = new HashSet<string>();
                // 解析数据
                foreach (var line in lines)
                {
                    var item = new VolT0WhiteItem();
                    item.SymbolFull = line[0].Trim();
                    // In quantity mode the second field must pass IsInt; a failing row is reported
                    // and skipped with continue, so it never reaches the duplicate check.
                    if (!isLongAmtImport)
                    {
                        var qty = line[1].Trim();
                        if (!qty.IsInt())
                        {
                            csvErrorMsgList.Add(
                                string.Format(
                                    ResourcesHelper.GetResource("Res_TheFirst", WordsType.SpaceAfter) + "{0}目标量({1})" + ResourcesHelper.GetResource("Res_MustBeAnInteger", WordsType.SpaceAfter | WordsType.LowerCase),
                                    lines.IndexOf(line) + 1, qty));
                            continue;
                        }

                        item.TargetQty = qty.ToInt();
                    }
                    else
                    {
                        var amt = line[1].Trim();
                        if (!amt.IsInt() && !amt.IsDouble())
                        {
                            csvErrorMsgList.Add(
                                string.Format(
                                    ResourcesHelper.GetResource("Res_TheFirst", WordsType.SpaceAfter) + "{0}目标金额({1})" + ResourcesHelper.GetResource("Res_MustBeAnInteger", WordsType.SpaceAfter | WordsType.LowerCase),
                                    lines.IndexOf(line) + 1, amt));
                            continue;
                        }

                        item.TargetAmt = amt.ToDouble();
                    }

                    // The first occurrence of a symbol is kept and later ones are reported; rows
                    // "A,1", "B,2", "A,3" give an error for row 3.
                    if (csvSymbolLineNoDic.Contains(item.SymbolFull))
                    {
                        csvErrorMsgList.Add(
                            string.Format(
                                ResourcesHelper.GetResource("Res_TheFirst", WordsType.SpaceAfter) + "{0}" + ResourcesHelper.GetResource("Res_TheInformationOfTheLineIsRepeatedThereCannotBeALineWithTheSame", WordsType.SpaceAfter),
                                lines.IndexOf(line) + 1));
                    }
                    else
                    {
                        csvSymbolLineNoDic.Add(item.SymbolFull);
                        newList.Add(item);
                    }
                }

                // 判断解析内容是否通过
                if (csvErrorMsgList.Count > 0)
                {
                    throw new Exception(string.Format(ResourcesHelper.GetResource("Res_WrongDataFormatTheDetailsAreAsFollows", WordsType.SpaceAfter | WordsType.Colon) + "\r\n{0}", string.Join("\r\n", csvErrorMsgList)));
                }

                // 保存导入数据
                if (newList.Count > 0)
                {
                    lock (_SyncLongSymbol)
                    {
                        _LongSymbols.AddRange(newList);
                    }
                }
            }
        }
        catch (Exception ex)
        {
            WPFMessageBox.Show(ex.Message, ResourcesHelper.GetResource("Res_Remind"));
        }
    }

    private ICommand _ImportShortCSVCommand;

    /// <summary>
    /// Same flow as the long import, but drives IsShortAmtImport and the short list.
    /// </summary>
    public ICommand ImportShortCSVCommand =>
        _ImportShortCSVCommand ??= new RelayCommand(param =>
        {
            var importType = (ImportTargetType)param;

            Param.IsShortAmtImport = importType == ImportTargetType.Amt;
            var openFileDialog = new System.Windows.Forms.OpenFileDialog();
            openFileDialog.Filter = "CSV Files (.csv)|*.csv|All Files (*.*)|*.*";
            openFileDialog.FilterIndex = 1;
            openFileDialog.Multiselect = false;
            if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                ImportShortCSV(openFileDialog.FileName, Param.IsShortAmtImport);
            }
        });

    /// <summary>
    /// Mirrors ImportLongCSV, using _ShortSymbols and _SyncShortSymbol.
    /// </summary>
    private void ImportShortCSV(string fileName, bool isShortAmtImport)
    {
        lock (_SyncShortSymbol)
        {
            _ShortSymbols.Clear();
        }

        try
        {
            using (var reader = new CSVReader(fileName, ',', '"'))
            {
                var newList = new List<VolT0WhiteItem>();
                var lines = reader.Lines().Where(x => x.Length != 0 && (x.Length != 1 || !string.IsNullOrEmpty(x[0].Trim()))).ToList();
                var csvErrorMsgList = new List<string>();
                for (int i = 0; i < lines.Count; i++)
                {
                    // 检查列数
                    if (lines[i].Length != 2)
                    {
                        csvErrorMsgList.Add($"{ResourcesHelper.GetResource("Res_TheNumberOfColumnsInTheFileContentDoesNotMeetTheRequirementsThe", WordsType.SpaceAfter)}{2}{ResourcesHelper.GetResource("Res_ColumnData", WordsType.SpaceBefore | WordsType.LowerCase)}");
                        break;
                    }
                }

                if (csvErrorMsgList.Count > 0)
                {
                    throw new Exception(string.Format(ResourcesHelper.GetResource("Res_WrongDataFormatTheDetailsAreAsFollows", WordsType.SpaceAfter | WordsType.Colon) + "\r\n{0}", string.Join("\r\n", csvErrorMsgList)));
                }

                var csvSymbolLineNoDic = new HashSet<string>();
                // 解析数据
                foreach (var line in lines)
                {
                    var item = new VolT0WhiteItem();
                    item.SymbolFull = line[0].Trim();
                    if (!isShortAmtImport)
                    {
                        var qty = line[1].Trim();
                        if (!qty.IsInt())
                        {
                            csvErrorMsgList.Add(
                                string.Format(
                                    ResourcesHelper.GetResource("Res_TheFirst", WordsType.SpaceAfter) + "{0}目标量({1})" + ResourcesHelper.GetResource("Res_MustBeAnInteger", WordsType.SpaceAfter | WordsType.LowerCase),
                                    lines.IndexOf(line) + 1, qty));
                            continue;
                        }

                        item.TargetQty = qty.ToInt();
                    }
                    else
                    {
                        var amt = line[1].Trim();
                        if (!amt.IsInt() && !amt.IsDouble())
                        {
                            csvErrorMsgList.Add(
                                string.Format(
                                    ResourcesHelper.GetResource("Res_TheFirst", WordsType.SpaceAfter) + "{0}目标金额({1})" + ResourcesHelper.GetResource("Res_MustBeAnInteger", WordsType.SpaceAfter | WordsType.LowerCase),
                                    lines.IndexOf(line) + 1, amt));
                            continue;
                        }

                        item.TargetAmt = amt.ToDouble();
                    }

                    if (csvSymbolLineNoDic.Contains(item.SymbolFull))
                    {
                        csvErrorMsgList.Add(
                            string.Format(
                                ResourcesHelper.GetResource("Res_TheFirst", WordsType.SpaceAfter) + "{0}" + ResourcesHelper.GetResource("Res_TheInformationOfTheLineIsRepeatedThereCannotBeALineWithTheSame", WordsType.SpaceAfter),
                                lines.IndexOf(line) + 1));
                    }
                    else
                    {
                        csvSymbolLineNoDic.Add(item.SymbolFull);
                        newList.Add(item);
                    }
                }

                // 判断解析内容是否通过
                if (csvErrorMsgList.Count > 0)
                {
                    throw new Exception(string.Format(ResourcesHelper.GetResource("Res_WrongDataFormatTheDetailsAreAsFollows", WordsType.SpaceAfter | WordsType.Colon) + "\r\n{0}", string.Join("\r\n", csvErrorMsgList)));
                }

                // 保存导入数据
                if (newList.Count > 0)
                {
                    lock (_SyncShortSymbol)
                    {
                        _ShortSymbols.AddRange(newList);
                    }
                }
            }
        }
        catch (Exception ex)
        {
            WPFMessageBox.Show(ex.Message, ResourcesHelper.GetResource("Res_Remind"));
        }
    }

    private ICommand _ConfirmWhiteListCommand;

    /// <summary>
    /// Checks in order: long list empty, short list empty, symbols shared by both lists; the first
    /// failure shows its message and stops.
    /// </summary>
    public ICommand ConfirmWhiteListCommand =>
        _ConfirmWhiteListCommand ??= new RelayCommand(param =>
        {
            if (GetLongSymbolsCount() == 0)
            {
                WPFMessageBox.Show("请导入多头名单", ResourcesHelper.GetResource("Res_Remind"));
                return;
            }

            if (GetShortSymbolsCount() == 0)
            {
                WPFMessageBox.Show("请导入空头名单", ResourcesHelper.GetResource("Res_Remind"));
                return;
            }

            var sameSymbols = GetSameSymbol();
            if (sameSymbols != null && sameSymbols.Count > 0)
            {
                // 多空名单代码都是一只时，就直接打开逐笔委托界面
                if (_LongSymbols.Count == 1 && _ShortSymbols.Count == 1)
                {
                    // Closes this view through the base close hooks before the new modal window is
                    // shown.
                    PrevRequestClose();
                    OnRequestClose();
                    var volt0 =
                        new VolT0AddViewModel(_LongSymbols[0].SymbolFull)
                            ;
                    var window = new DefaultWindow
                    {
                        Title = $"{ResourcesHelper.GetResource("Res_Add")}{Helpers.GetStrategyResource(StrategyType.VolT0)}{ResourcesHelper.GetResource("Res_Example_ShiLi")}",
                        ShowInTaskbar = false,
                        ResizeMode = ResizeMode.NoResize,
                        WindowStartupLocation = WindowStartupLocation.CenterOwner,
                        Owner = Application.Current.MainWindow,
                        Width = 400,
                        Height = 550,
                        Content = volt0
                    };
                    // The new window closes when its view model raises RequestClose.
                    volt0.RequestClose += (o, e) => { window.Close(); };
                    // ShowDialog blocks until that window closes.
                    window.ShowDialog();
                    return;
                }

                // With more than one item on a side, the overlap is only reported, comma-joined,
                // and nothing is copied into Param, so the lists stay unconfirmed.
                WPFMessageBox.Show("多空名单存在相同代码：" + string.Join(",", sameSymbols), ResourcesHelper.GetResource("Res_Remind"));
            }
            else
            {
                // Replaces the contents of Param's lists with the current imports; CreateInstance
                // sums these lists, not the import collections.
                Param.LongWhiteList.Clear();
                Param.LongWhiteList.AddRange(_LongSymbols);
                Param.ShortWhiteList.Clear();
                Param.ShortWhiteList.AddRange(_ShortSymbols);
                ConfirmWhiteList = true;
            }
        });

    private ICommand _BackCommand;

    /// <summary>
    /// Returns to list editing; Param's lists keep their confirmed contents until the next
    /// confirmation.
    /// </summary>
    public ICommand BackCommand => _BackCommand ??= new RelayCommand(param =>
    {
        ConfirmWhiteList = false;
    });

    /// <summary>
    /// Copies the symbols of each list under its own lock, then intersects them. Intersect returns
    /// distinct values in long-list order: long [A, B] and short [B, C] give [B]; with no overlap
    /// the result is an empty list.
    /// </summary>
    private List<string> GetSameSymbol()
    {
        List<string> longSymbols = new List<string>();
        List<string> shortSymbols = new List<string>();
        lock (_SyncLongSymbol)
        {
            longSymbols.AddRange(_LongSymbols.Select(x => x.SymbolFull));
        }

        lock (_SyncShortSymbol)
        {
            shortSymbols.AddRange(_ShortSymbols.Select(x => x.SymbolFull));
        }

        return longSymbols.Intersect(shortSymbols).ToList();
    }

    /// <summary>
    /// Replaces the long list under its lock; a null argument is ignored and the current items
    /// stay. Param.LongWhiteList and ConfirmWhiteList are not touched.
    /// </summary>
    public void SetLongWhiteList(List<VolT0WhiteItem> whiteItems)
    {
        if (whiteItems == null) return;
        lock (_SyncLongSymbol)
        {
            _LongSymbols.Clear();
            _LongSymbols.AddRange(whiteItems);
        }
    }

    public void SetShortWhiteList(List<VolT0WhiteItem> whiteItems)
    {
        if (whiteItems == null) return;
        lock (_SyncShortSymbol)
        {
            _ShortSymbols.Clear();
            _ShortSymbols.AddRange(whiteItems);
        }
    }

    #endregion

    /// <summary>
    /// Writes only the total that matches each side's import mode, leaving the other field as it
    /// was. For example, amount-mode long items of 100.5 and 200 set TargetAmtLong to 300.5. Param
    /// is then copied into the new instance.
    /// </summary>
    public override StrategyInstanceViewModel CreateInstance()
    {
        var instance = new VolT02InstanceViewModel();
        if (Param.IsLongAmtImport)
        {
            Param.TargetAmtLong = Param.LongWhiteList.Sum(x => x.TargetAmt);
        }
        else
        {
            Param.TargetQtyLong = Param.LongWhiteList.Sum(x => x.TargetQty);
        }

        if (Param.IsShortAmtImport)
        {
            Param.TargetAmtShort = Param.ShortWhiteList.Sum(x => x.TargetAmt);
        }
        else
        {
            Param.TargetQtyShort = Param.ShortWhiteList.Sum(x => x.TargetQty);
        }

        Param.CopyTo(instance.Param);
        return instance;
    }

    /// <summary>
    /// Returns the code of the first failed check in a fixed order, or 0 when all pass. For
    /// example, with both accounts and both sides set but MaxNetAmt at 0, the result is 5. The
    /// imported lists are not checked here.
    /// </summary>
    public override int GetInputCode()
    {
        if (Param.AccountComprehensiveInfoLong.CurrentAccount == null)
        {
            return 1;
        }

        if (Param.AccountComprehensiveInfoShort.CurrentAccount == null)
        {
            return 2;
        }

        if (Param.TradeSideLong.IsNullOrEmptyOrWhiteSpace())
        {
            return 3;
        }

        if (Param.TradeSideShort.IsNullOrEmptyOrWhiteSpace())
        {
            return 4;
        }

        if (Param.MaxNetAmt <= 0)
        {
            return 5;
        }

        // The property pattern fails when AlgoParam is null or its SelectedAlgoItem is null, and
        // either case returns 6.
        if (Param.AlgoParam is not { SelectedAlgoItem: not null })
        {
            return 6;
        }

        return 0;
    }

    /// <summary>
    /// Keys match the codes returned by GetInputCode. Values 1 to 4 are resource keys, while 5 and
    /// 6 are literal text.
    /// </summary>
    protected override Dictionary<int, string> InitCodeToMsgDic()
    {
        return new()
        {
            { 1, "Res_PleaseSelectLongTradingAccount" },
            { 2, "Res_PleaseSelectShortTradingAccount" },
            { 3, "Res_PleaseSelectTheDirectionOfMultiEntrustment" },
            { 4, "Res_PleaseSelectTheDirectionOfShortOrder" },
            { 5, "请设置多空敞口金额" },
            { 6, "请选择算法" },
        };
    }
}
