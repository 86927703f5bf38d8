/*
 * Backs the form for adding or editing a GYBB strategy. The user picks an account and a symbol and
 * fills a GYBBParam; from there the form can preview it, show filled history or turn it into a
 * GYBBInstanceViewModel. Setting SymbolFull or switching account refreshes the symbol's lot size
 * and then asks the server for instances with status "0". If one matches the current symbol, its
 * dates, target quantity, price limit and filled quantity are loaded into Param; otherwise
 * defaults are filled in. CheckInputIsValid must pass before a strategy is added or previewed, and
 * it normalises the comma-separated price nodes and algo quantities in Param as it checks them.
 */
using MessageBoxUtils;
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.ViewModel.Trade;
namespace WCATSWPF.ViewModel.Strategy.GYBB;
public class GYBBAddViewModel : StrategyAddViewModel
{
    /// <summary>
    /// Account list for this form: it keeps only valid accounts whose type passes IsStockAcct,
    /// IsCreditAcct or IsEQDAcct.
    /// </summary>
    public class BBAccountComprehensiveInfoViewModel : WCATSWPF.ViewModel.Trade.AccountComprehensiveInfoViewModel
    {
        protected override bool AccountFilter(DataModel.ModelAccount account)
        {
            return account.IsAccountValide && (CATSBizManager_CSharp.CATSBizBase.IsStockAcct(account.AcctType) || CATSBizManager_CSharp.CATSBizBase.IsCreditAcct(account.AcctType) || CATSBizManager_CSharp.CATSBizBase.IsEQDAcct(account.AcctType));               
        }
    }
    #region 成员
    /// <summary>
    /// 策略参数
    /// </summary>
    private GYBBParam _Param;

    /// <summary>
    /// Set once in the constructor; the SymbolFull and IsJustViewing setters and the account
    /// handler all write into it, so it must exist before any of them runs.
    /// </summary>
    public GYBBParam Param
    {
        get
        {
            return _Param;
        }
        set
        {
            UpdateProperty(ref _Param, value);
        }
    }
    #endregion

    #region 标的证券
    /// <summary>
    /// Changing the symbol reloads tick and lot size from market data. Lot size also depends on the
    /// current account type, so with no account a null type is passed to GetCommodityLotSize.
    /// </summary>
    public string SymbolFull
    {
        get
        {
            return mSymbolFull;
        }
        set
        {
            if (mSymbolFull != value)
            {
                mSymbolFull = value;
                var commodity = string.IsNullOrEmpty(mSymbolFull) ? null : CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(mSymbolFull);
                if (commodity != null)
                {
                    Param.CurrentSymbolTickSize = commodity.m_dblTickSize;
                    Param.CurrentSymbolLotSize = CATSBizBase.GetCommodityLotSize(commodity, AccountComprehensiveInfo?.CurrentAccount?.AcctType);
                }
                else
                {
                    // An empty symbol, or one market data does not know, falls back to a tick of
                    // 0.01 and a lot of 100.
                    Param.CurrentSymbolTickSize = 0.01;
                    Param.CurrentSymbolLotSize = 100;
                }
                OnPropertyChanged("SymbolFull");

                // The handler is queued on the dispatcher rather than run inline, so it starts
                // after this setter and its notification finish; a blank symbol skips it.
                if (!string.IsNullOrWhiteSpace(SymbolFull))
                {
                    //这样通知一次，是为了让查询策略实例里的信息
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        AccountComprehensiveInfo_AccountChanged(null, null);
                    }));
                }
            }
        }
    }
    #endregion

    #region 预览
    /// <summary>
    /// Also pushed into Param.IsJustViewing. While true, a query that finds no matching instance
    /// leaves the current dates, target quantity and price as they are instead of resetting them.
    /// </summary>
    public bool IsJustViewing
    {
        get => _IsJustViewing;
        set
        {
            if (_IsJustViewing != value)
            {
                _IsJustViewing = value;
                Param.IsJustViewing = IsJustViewing;
                OnPropertyChanged("IsJustViewing");
            }
        }
    }
    /// <summary>
    /// Only stored and announced here; unlike the other two flags it starts true.
    /// </summary>
    public bool IsForChangeBeforeRun
    {
        get => _IsForChangeBeforeRun;
        set
        {
            if (_IsForChangeBeforeRun != value)
            {
                _IsForChangeBeforeRun = value;
                OnPropertyChanged("IsForChangeBeforeRun");
            }
        }
    }
    private bool _IsJustViewing;
    private bool _IsForChangeBeforeRun = true;

    public bool IsForChangeParam
    {
        get { return _IsForChangeParam; }
        set
        {
            if (_IsForChangeParam != value)
            {
                _IsForChangeParam = value;
                OnPropertyChanged("IsForChangeParam");
            }
        }
    }
    private bool _IsForChangeParam;

    /// <summary>
    /// 修改参数事件
    /// </summary>
    public event EventHandler ChangeParamEvent;

    /// <summary>
    /// 修改参数事件命令
    /// </summary>
    public ICommand ChangeParamCommand
    {
        get
        {
            if (_ChangeParamCommand == null)
            {
                // Raises ChangeParamEvent with empty EventArgs before closing through the
                // inherited CloseCommand, so handlers run while the form is still open. The
                // command is enabled only while PrevCheckInputValide returns true.
                _ChangeParamCommand = new RelayCommand((param) =>
                {
                    ChangeParamEvent?.Invoke(this, new System.EventArgs());
                    CloseCommand.Execute(null);
                }, (param) =>
                {
                    return PrevCheckInputValide();
                });
            }
            return _ChangeParamCommand;
        }
    }
    /// <summary>
    /// 修改参数事件命令
    /// </summary>
    private ICommand _ChangeParamCommand;

    /// <summary>
    /// 添加策略
    /// </summary>
    protected override bool AddStrategy(bool start, out StrategyInstanceViewModel outInstance)
    {
        // outInstance stays null on every failure path and is set only after the instance has been
        // handed to the base class.
        outInstance = null;
        //Check input
        if (!CheckInputIsValid())
        {
            return false;
        }

        var si = CreateInstance();
        if (si == null)
        {
            return false;
        }
        // Hands the built instance to the inherited overload, passing start on as given.
        AddStrategy(start, si);

        outInstance = si;
        return true;
    }

    /// <summary>
    /// 预览命令
    /// </summary>
    public ICommand PreviewCommand
    {
        get
        {
            if (_PreviewCommand == null)
            {
                // Validation runs first, so the preview only sees input that passed
                // CheckInputIsValid, including the normalised price nodes and algo quantities. The
                // preview gets the live Param object and opens as a modal 500 by 500 window over
                // the main window.
                _PreviewCommand = new RelayCommand((param) =>
                {
                    //Check input
                    if (!CheckInputIsValid())
                    {
                        return;
                    }

                    var vm = new GYBBPreViewViewModel(Param);
                    Window win = new DefaultWindow()
                    {
                        Title = ResourcesHelper.GetResource("Res_Preview"),
                        ShowInTaskbar = false,
                        ResizeMode = ResizeMode.NoResize,
                        WindowStartupLocation = WindowStartupLocation.CenterOwner,
                        Owner = Application.Current.MainWindow,
                        Width = 500,
                        Height = 500,
                        Content = vm
                    };
                    // The preview view model closes its own window by raising RequestClose.
                    vm.RequestClose += (o, e) => { win.Close(); };
                    win.ShowDialog();
                });
            }
            return _PreviewCommand;
        }
    }

    /// <summary>
    /// 预览命令
    /// </summary>
    private ICommand _PreviewCommand;

    /// <summary>
    /// 查看执行记录命令
    /// </summary>
    public ICommand ShowHistoryRecordCommand
    {
        get
        {
            if (_ShowHistoryRecordCommand == null)
            {
                _ShowHistoryRecordCommand = new RelayCommand((param) =>
                {
                    // There is no input check here: with no account selected, account type and
                    // account are null. Begin date, end date and status are sent as 0, 0 and "0".
                    var vm = new GYBBHisRecordViewModel(AccountComprehensiveInfo.CurrentAccount?.AcctType, AccountComprehensiveInfo.CurrentAccount?.Account, SymbolFull, Param.Type, 0, 0, 0.ToString());
                    Window win = new DefaultWindow()
                    {
                        Title = ResourcesHelper.GetResource("Res_Historicaldetails"),
                        ShowInTaskbar = false,
                        ResizeMode = ResizeMode.NoResize,
                        WindowStartupLocation = WindowStartupLocation.CenterOwner,
                        Owner = Application.Current.MainWindow,
                        Padding = new Thickness(0, 0, 0, 0),
                        Width = 500,
                        Height = 250,
                        Content = vm
                    };
                    vm.RequestClosing += (o, e) => { win.Close(); };
                    win.ShowDialog();
                });
            }
            return _ShowHistoryRecordCommand;
        }
    }

    /// <summary>
    /// 查看执行记录命令
    /// </summary>
    private ICommand _ShowHistoryRecordCommand;
    #endregion


    /// <summary>
    /// Created in the constructor as a BBAccountComprehensiveInfoViewModel, so its account list
    /// follows the filter above.
    /// </summary>
    public AccountComprehensiveInfoViewModel AccountComprehensiveInfo { get; private set; }
    /// <summary>
    /// Both arrays are cleared at the start of every CheckInputIsValid call and hold the split
    /// entries only as far as that call got.
    /// </summary>
    string[] OtherPriceNodeArr;
    string[] AlgoQtyArr;
    /// <summary>
    /// Backing field of SymbolFull. The account handler and the checks read it directly rather than
    /// through the property.
    /// </summary>
    private string mSymbolFull = string.Empty;
    public FocusManagerLogicBox FocusLogicBox { get; set; }
    #region 构造函数
    public GYBBAddViewModel()
    {
        AccountComprehensiveInfo = new BBAccountComprehensiveInfoViewModel
        {
        };
        // The handler is subscribed before Param exists, but it is first run only after Param is
        // built, since it and GYBBQueryHisInstance write into Param. The same FocusManagerLogicBox
        // is given to Param.
        AccountComprehensiveInfo.AccountChanged += AccountComprehensiveInfo_AccountChanged;
        FocusLogicBox = new FocusManagerLogicBox();
        Param = new GYBBParam()
        {
            FocusLogicBox = FocusLogicBox
        };
        // Runs the handler once by hand; with the symbol still empty this does no commodity lookup
        // and no server query.
        AccountComprehensiveInfo_AccountChanged(null, null);
    }

    /// <summary>
    /// Called on account changes, by the SymbolFull setter and once by the constructor, the last
    /// two with null arguments. Lot size is refreshed because it depends on the account type; tick
    /// size is left as it is. The server query runs only when both an account and a symbol are set.
    /// </summary>
    private void AccountComprehensiveInfo_AccountChanged(object sender, EventArgs e)
    {
        var commodity = string.IsNullOrEmpty(mSymbolFull) ? null : CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(mSymbolFull);
        if (commodity != null)
        {
            Param.CurrentSymbolLotSize = CATSBizBase.GetCommodityLotSize(commodity, AccountComprehensiveInfo?.CurrentAccount?.AcctType);
        }
        if (AccountComprehensiveInfo.CurrentAccount?.Account != null && !string.IsNullOrWhiteSpace(mSymbolFull))
        {
            // Param.Type and status "0" go to the server; matching on the symbol happens
            // afterwards on the client.
            GYBBQueryHisInstance(AccountComprehensiveInfo.CurrentAccount?.AcctType, AccountComprehensiveInfo.CurrentAccount?.Account, Param.Type, 0.ToString());
        }
    }

    /// <summary>
    /// async void, so callers do not wait, and several calls can overlap; each resets Param and
    /// then writes into it when its own reply arrives.
    /// </summary>
    private async void GYBBQueryHisInstance(string acctType, string acct, string type, string status)
    {
        // Reset before awaiting, so the form shows no executing instance, zero filled and a zero
        // price limit until the reply is in.
        Param.ExecutedQty = 0;
        Param.IsExistExcutingInstance = false;
        Param.IsUpLimitPriceEqualZero = true;

        var ret = await CATSAwaitAdapter.GYBBQueryHisInstance(acctType, acct, type, status);
        if (ret?.nRetCode == (int)ErrorCode.ECODE_SUCCESS)
        {
            if (!string.IsNullOrWhiteSpace(mSymbolFull))
            {
                if (ret?.retVal.Count > 0)
                {
                    // Only the first returned instance whose symbol equals the current symbol is
                    // used.
                    if (ret?.retVal.Find(a => a.symbol == mSymbolFull) != null)
                    {
                        var item = ret?.retVal.Find(a => a.symbol == mSymbolFull);
                        // beginDate and endDate arrive as eight-digit yyyyMMdd numbers; a value of
                        // any other shape makes ParseExact throw.
                        Param.BeginDate = DateTime.ParseExact(item.beginDate.ToString(), "yyyyMMdd", CultureInfo.CurrentCulture);
                        Param.EndDate = DateTime.ParseExact(item.endDate.ToString(), "yyyyMMdd", CultureInfo.CurrentCulture);
                        Param.TargetQty = item.targetQty;
                        Param.UpLimitPrice = item.upLimitPrice;
                        Param.IsUpLimitPriceEqualZero = item.upLimitPrice == 0;
                        Param.IsExistExcutingInstance = true;
                        // Filled quantity is fetched only for a matched instance, with zero begin
                        // and end dates. A failure here leaves ExecutedQty at 0 but keeps the
                        // instance values loaded above.
                        var ret1 = await CATSAwaitAdapter.GYBBQueryHisFilledQty(acctType, acct, item.symbol, type, 0, 0);
                        if (ret1 != null && ret1.nRetCode == (int)ErrorCode.ECODE_SUCCESS)
                        {
                            Param.ExecutedQty = ret1.retVal;
                        }
                        else
                        {
                            Helper.WHelper.AppendEventLog(LogLevel.Error, $"GYBBQueryHisFilledQty Fail:{ret1?.nRetCode}-{ret1?.sErrorMsg}");
                            MessageBoxUtils.WPFMessageBox.Show($"Query Fail:{ret1?.nRetCode}-{ret1?.sErrorMsg}", ResourcesHelper.GetResource("Res_Remind"));
                        }
                        // Returning here skips the defaults below.
                        return;
                    }
                }
            }
            // Reached on success when there is no symbol, no instance or no match. In view-only
            // mode Param is left untouched.
            if (!IsJustViewing)
            {
                Param.BeginDate = DateTime.Now;
                // The end date is today at midnight, plus the number of days in the current month,
                // plus 14:50. On any day of a 30-day month this gives 14:50 on the date 30 days
                // ahead.
                Param.EndDate = DateTime.Today.AddDays(DateTime.DaysInMonth(DateTime.Now.Year, DateTime.Now.Month)) + new TimeSpan(14, 50, 0);
                Param.TargetQty = 0;
                Param.UpLimitPrice = 0;
            }
        }
        else
        {
            // A null reply also lands here, and the message then shows an empty code and text.
            Helper.WHelper.AppendEventLog(LogLevel.Error, $"GYBBQueryHisInstance Fail:{ret?.nRetCode}-{ret?.sErrorMsg}");
            MessageBoxUtils.WPFMessageBox.Show($"Query Fail:{ret?.nRetCode}-{ret?.sErrorMsg}", ResourcesHelper.GetResource("Res_Remind"));
        }
    }
    #endregion
    #region 公共方法
    #region 创建实例
    /// <summary>
    /// 创建策略实例，指定失败返回null
    /// </summary>
    public override StrategyInstanceViewModel CreateInstance()
    {
        // Always builds a new instance and does no input check itself; AddStrategy validates
        // before calling it.
        var instance = new GYBBInstanceViewModel(StrategyType.GYBB);
        //初始化算法单公共属性
        instance.AccountType = AccountComprehensiveInfo.CurrentAccount?.AcctType ?? string.Empty;
        instance.Account = AccountComprehensiveInfo.CurrentAccount?.Account ?? string.Empty;
        // Symbol and account go onto the instance itself. The strategy settings are copied from
        // Param into the instance's own Param by CopyTo.
        instance.SymbolFull = SymbolFull;

        //初始化算法单参数
        Param.CopyTo(instance.Param);
        return instance;
    }
    #endregion
    #endregion
    #region 输入检查
    /// <summary>
    /// 获取策略输入代码, 策略输入代码非 0 则弹框提示
    /// </summary>
    public override int GetInputCode()
    {
        // Checks run in this order and the first failure decides the code; with no account and no
        // symbol, only no_select_account is reported. This path checks dates and Speed, which
        // CheckInputIsValid does not, while the grid checks exist only in CheckInputIsValid.
        if (AccountComprehensiveInfo.CurrentAccount == null)
            return (int)StrategyInputCode.no_select_account;
        if (string.IsNullOrEmpty(SymbolFull))
            return (int)StrategyInputCode.no_select_symbol;
        // DateTime.MinValue is taken to mean the date is not yet set.
        if (Param.BeginDate == DateTime.MinValue)
            return (int)StrategyInputCode.no_select_begin_time;
        if (Param.EndDate == DateTime.MinValue)
            return (int)StrategyInputCode.no_select_end_time;
        if (Param.Speed <= 0)
            return (int)StrategyInputCode.no_input_speed;

        return (int)StrategyInputCode.success;
    }

    /// <summary>
    /// 策略输入代码客户端信息, message 使用 ResourcesHelper.GetResource(message) 可以生成目标语言的信息
    /// </summary>
    protected override Dictionary<int, string> InitCodeToMsgDic()
    {
        // Every failure code GetInputCode can return has a resource key here; success needs none.
        return new Dictionary<int, string>
        {
            { (int)StrategyInputCode.no_select_account, "Res_PleaseSelectTradingAccount" },
            { (int)StrategyInputCode.no_select_symbol, "Res_PleaseInputStockCode" },
            { (int)StrategyInputCode.no_select_begin_time, "Res_PleaseEnterTheStartTime" },
            { (int)StrategyInputCode.no_select_end_time, "Res_PleaseEnterTheEndTime" },
            { (int)StrategyInputCode.no_input_speed, "Res_TradeSpeedMustGreaterThanZero" }
        };
    }

    /// <summary>
    /// 检查输入是否符合标准
    /// </summary>
    /// <returns></returns>
    private bool CheckInputIsValid()
    {
        // Starts by dropping arrays from an earlier call, so no entries from that call survive.
        OtherPriceNodeArr = null;
        AlgoQtyArr = null;
        // Each failure shows one message and returns at once, so only the first problem found is
        // reported.
        if (string.IsNullOrWhiteSpace(AccountComprehensiveInfo?.CurrentAccount?.Account))
        {
            MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseSelectTradingAccount"), ResourcesHelper.GetResource("Res_Remind"));
            return false;
        }
        if (string.IsNullOrWhiteSpace(mSymbolFull))
        {
            MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseInputStockCode"), ResourcesHelper.GetResource("Res_Remind"));
            return false;
        }
        // These quantities and prices are compared with 0 exactly; zero is the only value rejected
        // here.
        if (Param.TargetQty == 0)
        {
            MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_Targetvolumegreaterthanzero"), ResourcesHelper.GetResource("Res_Remind"));
            return false;
        }
        if (Param.UpLimitPrice == 0)
        {
            MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_Pricegreaterthanzero"), ResourcesHelper.GetResource("Res_Remind"));
            return false;
        }
        if (Param.GridHigh == 0)
        {
            MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_Gridhighpricegreaterthanzero"), ResourcesHelper.GetResource("Res_Remind"));
            return false;
        }
        if (Param.GridLow == 0)
        {
            MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_Gridlowpricegreaterthanzero"), ResourcesHelper.GetResource("Res_Remind"));
            return false;
        }
        // Equal low and high pass; only a low above the high is rejected.
        if (Param.GridLow > Param.GridHigh)
        {
            MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_Thelowerlimitofthegridcannotbegreaterthantheupperlimitofthegrid"), ResourcesHelper.GetResource("Res_Remind"));
            return false;
        }
        if (Param.GridNum == 0)
        {
            MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_GridQuantitymustbegreaterthanzero"), ResourcesHelper.GetResource("Res_Remind"));
            return false;
        }
        // Equal grid needs only a buy-back quantity, which may not exceed the remaining target
        // TargetQty - ExecutedQty. For example, a target of 10000 with 4000 filled allows up to
        // 6000. Otherwise price nodes and algo quantities are checked.
        if (Param.IsEqualGrid)
        {
            if (Param.BuyBackQty == 0)
            {
                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_Buybackvolumemustbegreaterthanzero"), ResourcesHelper.GetResource("Res_Remind"));
                return false;
            }
            if (Param.BuyBackQty > Param.TargetQty - Param.ExecutedQty)
            {
                MessageBoxUtils.WPFMessageBox.Show($"今日最大回购量设置有误，今日最大回购量{Param.BuyBackQty}超过剩余目标回购量{Param.TargetQty - Param.ExecutedQty}", ResourcesHelper.GetResource("Res_Remind"));
                return false;
            }
        }
        else
        {
            // A grid of N cells needs N - 1 inner price nodes, so a single-cell grid asks for
            // none.
            if (Param.GridNum > 1)
            {
                if (string.IsNullOrWhiteSpace(Param.OtherPriceNode))
                {
                    MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_Pricenodescannotbeempty"), ResourcesHelper.GetResource("Res_Remind"));
                    return false;
                }
                else
                {
                    // The text is normalised and written back to Param: the ToDBC result is
                    // trimmed and its outer commas removed, so ",10.5,10.2," becomes "10.5,10.2".
                    // Empty inner entries are kept.
                    Param.OtherPriceNode = GYBBParam.ToDBC(Param.OtherPriceNode).Trim().TrimEnd(',').TrimStart(',');
                    if (Param.OtherPriceNode.Contains(","))
                    {
                        OtherPriceNodeArr = Param.OtherPriceNode.Split(',');
                        if (OtherPriceNodeArr?.Length != (Param.GridNum - 1))
                        {
                            MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_Pricenodesaresetincorrectlypleasereset"), ResourcesHelper.GetResource("Res_Remind"));
                            return false;
                        }
                    }
                    else
                    {
                        // With no comma the whole text counts as one node, which matches only a
                        // grid of 2.
                        OtherPriceNodeArr = new string[] { Param.OtherPriceNode };
                        if (OtherPriceNodeArr?.Length != (Param.GridNum - 1))
                        {
                            MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_Pricenodesaresetincorrectlypleasereset"), ResourcesHelper.GetResource("Res_Remind"));
                            return false;
                        }
                    }

                    // The last entry is checked here because the loop below checks each entry only
                    // when it is element i - 1.
                    if (!OtherPriceNodeArr[OtherPriceNodeArr.Length - 1].Trim().IsDecimal())
                    {
                        MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_Pricenodesaresetincorrectlypleasereset"), ResourcesHelper.GetResource("Res_Remind"));
                        return false;
                    }
                    var bOk = true;
                    // Nodes must run from high to low, and equal neighbours pass. For
                    // 10.5,10.2,10.4 the pair 10.2 < 10.4 clears bOk, so the order message is
                    // shown.
                    for (int i = 1; i < OtherPriceNodeArr.Length; i++)
                    {
                        if (!OtherPriceNodeArr[i - 1].Trim().IsDecimal())
                        {
                            MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_Pricenodesaresetincorrectlypleasereset"), ResourcesHelper.GetResource("Res_Remind"));
                            return false;
                        }
                        if (double.Parse(OtherPriceNodeArr[i - 1]) < double.Parse(OtherPriceNodeArr[i]))
                        {
                            bOk = false;
                        }
                    }
                    // Once the nodes are ordered, only the outer ones need range checks. The first
                    // must not exceed GridHigh, and the last, at index GridNum - 2, must not fall
                    // below GridLow. With GridNum 4, GridHigh 11 and GridLow 9, the nodes
                    // 10.8,10.2,9.5 pass.
                    if (bOk)//正序
                    {
                        if (Param.GridNum == 2)
                        {
                            if (double.Parse(OtherPriceNodeArr[0].Trim()) > Param.GridHigh)
                            {
                                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_Pricenodesaresetincorrectlygreaterthanthegridhighprice"), ResourcesHelper.GetResource("Res_Remind"));
                                return false;
                            }
                            else if (double.Parse(OtherPriceNodeArr[0].Trim()) < Param.GridLow)
                            {
                                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_Pricenodesaresetincorrectlylessthanthegridlowprice"), ResourcesHelper.GetResource("Res_Remind"));
                                return false;
                            }
                        }
                        else
                        {
                            if (double.Parse(OtherPriceNodeArr[0].Trim()) > Param.GridHigh)
                            {
                                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_Pricenodesaresetincorrectlygreaterthanthegridhighprice"), ResourcesHelper.GetResource("Res_Remind"));
                                return false;
                            }
                            else if (double.Parse(OtherPriceNodeArr[Param.GridNum - 2].Trim()) < Param.GridLow)
                            {
                                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_Pricenodesaresetincorrectlylessthanthegridlowprice"), ResourcesHelper.GetResource("Res_Remind"));
                                return false;
                            }
                        }
                    }
                    else
                    {
                        MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_Pricenodesaresetincorrectlyarrangetheminorderfromhightolow"), ResourcesHelper.GetResource("Res_Remind"));
                        return false;
                    }
                }
            }
            // Algo quantities are required whether or not price nodes were needed.
            if (string.IsNullOrWhiteSpace(Param.AlgoQty))
            {
                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_Algocapacitycannotbeempty"), ResourcesHelper.GetResource("Res_Remind"));
                return false;
            }
            // Normalised and written back in the same way as the price nodes.
            Param.AlgoQty = GYBBParam.ToDBC(Param.AlgoQty).Trim().TrimEnd(',').TrimStart(',');
            if (Param.AlgoQty.Contains(","))
            {
                AlgoQtyArr = Param.AlgoQty.Split(',');
                // A grid of N cells needs N + 1 quantities, for example 100,200,300 for two cells.
                if (AlgoQtyArr?.Length != (Param.GridNum + 1))
                {
                    MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_Algocapacityissetincorrectly"), ResourcesHelper.GetResource("Res_Remind"));
                    return false;
                }
            }
            else
            {
                AlgoQtyArr = new string[] { Param.AlgoQty };
                if (AlgoQtyArr?.Length != (Param.GridNum + 1))
                {
                    MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_Algocapacityissetincorrectly"), ResourcesHelper.GetResource("Res_Remind"));
                    return false;
                }
            }

            // Each entry must be an integer, and their sum may not exceed the remaining target
            // TargetQty - ExecutedQty. With 100,200,300 (sum 600), a target of 1000 and 500
            // already filled, 600 > 500, so the input is rejected.
            var sum = 0;
            for (int i = 0; i < AlgoQtyArr.Length; i++)
            {
                if (!AlgoQtyArr[i].Trim().IsInt())
                {
                    MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_Algocapacityissetincorrectly"), ResourcesHelper.GetResource("Res_Remind"));
                    return false;
                }
                sum += int.Parse(AlgoQtyArr[i].Trim());
            }
            if (Param.TargetQty - Param.ExecutedQty < sum)
            {
                MessageBoxUtils.WPFMessageBox.Show($"算法单容量设置，算法单容量总和{sum}超过剩余目标回购量{Param.TargetQty - Param.ExecutedQty}", ResourcesHelper.GetResource("Res_Remind"));
                return false;
            }
        }
        // On success the normalised strings stay in Param and the split entries stay in the two
        // array fields.
        return true;
    }
    #endregion
}
