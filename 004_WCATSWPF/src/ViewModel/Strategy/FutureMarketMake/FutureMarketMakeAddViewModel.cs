/*
 * Backs the dialog for entering, viewing or amending a futures market-making strategy's
 * parameters. Setting SymbolFull looks up the commodity and pushes its tick size, decimal format
 * and lot size into ParamViewModel, which holds the editable values. Before a strategy is created
 * or changed, CheckValide tests the start and end times against the day window and, when one
 * applies, the symbol's night window, then range-checks the volumes and the timeout. AddStrategy
 * copies the inputs into a new instance view model, registers it and runs its operation command.
 * In amend mode, ChangeParamCommand instead raises ChangeParamEvent so the owning instance can
 * copy the values back.
 */
using CATSBizManager_CSharp;
using MessageBoxUtils;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using WCATSWPF.Common;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.Strategy.FutureMarketMake
{
    /// <summary>
    /// 期货做市策略；参数输入视图模型
    /// </summary>
    public class FutureMarketMakeAddViewModel : BaseAddViewModel
    {
        #region 内部数据

        //交易时间段
        //日盘策略交易时段：9:00 -- 15:00
        //夜盘策略交易时段：21:00 -- 23:30，上期所部分品种夜盘时段不同
        private static readonly string[] _Day_TimeZone = { "090000", "150000" };
        /// <summary>
        /// Default night window, used for any exchange other than SHFE; SHFE symbols get one of the
        /// three windows below, chosen by the first two letters of the symbol.
        /// </summary>
        private static readonly string[] _Night_TimeZone = { "210000", "233000" };
        //夜盘上海期货交易所的交易时间
        private static readonly string[] _Night_TimeZone_ShangHai1 = { "210000", "023000" };//黄金白银 21:00 to 02:30
        /// <summary>
        /// Prefixes are compared with the upper-cased first two characters of the symbol, so a
        /// symbol starting with "ag" matches "AG".
        /// </summary>
        private static readonly string[] _Night_ShangHai1_CommodityPrefix = new string[] { "AU", "AG" };
        /// <summary>
        /// An end earlier than the start marks a window that runs past midnight; CheckTimeValide
        /// treats zoneStart &gt;= zoneEnd as wrapping.
        /// </summary>
        private static readonly string[] _Night_TimeZone_ShangHai2 = { "210000", "010000" };//铜铝铅锌镍锡 21:00 to 01:00
        private static readonly string[] _Night_ShangHai2_CommodityPrefix = new string[] { "CU", "AL", "PB", "ZN", "NI", "SN" };
        private static readonly string[] _Night_TimeZone_ShangHai3 = { "210000", "230000" };//螺纹,热卷,沥青,橡胶 21:00 to 23:00
        private static readonly string[] _Night_ShangHai3_CommodityPrefix = new string[] { "RB", "HC", "BU", "RU" };
        #endregion

        #region 账户构建

        /// <summary>
        /// Narrows the account list to valid accounts for which IsFutureAcct or IsYLGESSAcct holds,
        /// excluding those WHelper reports as oversea futures accounts.
        /// </summary>
        public class FutureMarketMakeAccountComprehensiveInfoViewModel : AccountComprehensiveInfoViewModel
        {
            protected override bool AccountFilter(ModelAccount account)
            {
                return account.IsAccountValide && !WHelper.IsOverseaFutureAcct(account.AcctType)
                    && (CATSBizBase.IsFutureAcct(account.AcctType) || CATSBizBase.IsYLGESSAcct(account.AcctType));
            }
        }
        /// <summary>
        /// Set once in the constructor; IsInputCompleted treats a null CurrentAccount as incomplete
        /// input.
        /// </summary>
        public AccountComprehensiveInfoViewModel AccountComprehensiveInfo { get; private set; }

        /// <summary>
        /// Used when reopening an existing instance, to preselect its account.
        /// </summary>
        public void SetAccount(string account, string acctType)
        {
            this.AccountComprehensiveInfo.SetAccount(account, acctType);
        }

        #endregion

        public string SymbolFull
        {
            get
            {
                return mSymbolFull;
            }
            // Assigning a symbol refreshes the contract settings in ParamViewModel, so callers
            // restoring stored parameters must do so after setting this, or these values overwrite
            // theirs.
            set
            {               
                mSymbolFull = value;
                Commodity comm = string.IsNullOrEmpty(mSymbolFull) ? null : CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(mSymbolFull);
                if (comm != null)
                {
                    this.ParamViewModel.TickSize = (decimal)comm.m_dblTickSize;
                    // The fourth element of decimal.GetBits is the flags word, and its third byte
                    // (on a little-endian machine) is the scale; a tick size of 0.01 (scale 2)
                    // gives "F2", and 0.5 gives "F1".
                    this.ParamViewModel.FormatStr = "F" + BitConverter.GetBytes(decimal.GetBits(this.ParamViewModel.TickSize)[3])[2];
                    this.ParamViewModel.CurrentSymbolLotSize = comm.m_dblLotSize;
                }
                else//默认值
                {
                    // For an empty or unknown symbol, falls back to a 0.01 tick and a lot size of
                    // 100; FormatStr keeps its previous value.
                    this.ParamViewModel.TickSize = 0.01m;
                    this.ParamViewModel.CurrentSymbolLotSize = 100;
                }
                OnPropertyChanged("SymbolFull");
            }
        }
        private string mSymbolFull = string.Empty;

        private FutureMarketMakeParamViewModel _ParamViewModel;
        /// <summary>
        /// Private setter: the object is created in the constructor and kept, so bindings and
        /// FocusLogicBox stay tied to one instance.
        /// </summary>
        public FutureMarketMakeParamViewModel ParamViewModel
        {
            get { return _ParamViewModel; }
            private set
            {
                if (_ParamViewModel != value)
                {
                    _ParamViewModel = value;
                    OnPropertyChanged("ParamViewModel");
                }
            }
        }

        #region 参数展示

        private bool _IsJustViewing;
        /// <summary>
        /// Set true when an existing instance's parameters are shown read-only.
        /// </summary>
        public bool IsJustViewing
        {
            get { return _IsJustViewing; }
            set
            {
                if (_IsJustViewing != value)
                {
                    _IsJustViewing = value;
                    OnPropertyChanged("IsJustViewing");
                }
            }
        }

        #endregion

        #region 参数修改

        private bool _IsForChangeParam;
        /// <summary>
        /// True when the dialog amends an existing instance, where ChangeParamCommand takes the
        /// place of the add flow.
        /// </summary>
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

        private bool _IsForChangeBeforeRun = true;
        /// <summary>
        /// Defaults to true; the instance view model sets it from whether the strategy is still
        /// Ready.
        /// </summary>
        public bool IsForChangeBeforeRun
        {
            get { return _IsForChangeBeforeRun; }
            set
            {
                if (_IsForChangeBeforeRun != value)
                {
                    _IsForChangeBeforeRun = value;
                    OnPropertyChanged("IsForChangeBeforeRun");
                }
            }
        }
        public event EventHandler ChangeParamEvent;
        private ICommand _ChangeParamCommand;
        /// <summary>
        /// Created lazily and cached. It is enabled only while IsInputCompleted holds; on execute
        /// it validates again with CheckValide, which shows its own message on failure, then raises
        /// ChangeParamEvent before closing so handlers can still read this view model's values.
        /// </summary>
        public ICommand ChangeParamCommand
        {
            get
            {
                if (_ChangeParamCommand == null)
                {
                    _ChangeParamCommand = new RelayCommand(param =>
                    {
                        if (this.CheckValide())
                        {
                            if (this.ChangeParamEvent != null) this.ChangeParamEvent(this, new EventArgs());
                            //直接关闭
                            this.CloseCommand.Execute(null);
                        }
                    },
                    param => { return this.IsInputCompleted(); }
                    );
                }
                return _ChangeParamCommand;
            }
        }
        #endregion

        public FocusManagerLogicBox FocusLogicBox { get; set; }
        private string SourceChannel { get; set; }
        /// <summary>
        /// StartTime defaults to now and OrderVolume to 10. EndTime is 15:00 today if the current
        /// time is before 21:00 today (early morning included), otherwise 23:30 today; ParseExact
        /// with only a time fills in today's date.
        /// </summary>
        public FutureMarketMakeAddViewModel(string sourceChannel = "")
        {
            SourceChannel = sourceChannel;
            FocusLogicBox = new FocusManagerLogicBox();
            this.ParamViewModel = new FutureMarketMakeParamViewModel()
            {
                FocusLogicBox = FocusLogicBox,
                OrderVolume = 10
            };
            this.ParamViewModel.StartTime = System.DateTime.Now;
            //根据时间判断
            if (System.DateTime.Now < System.DateTime.ParseExact("210000", "HHmmss", CultureInfo.InvariantCulture))
            {
                this.ParamViewModel.EndTime = System.DateTime.ParseExact("150000", "HHmmss", CultureInfo.InvariantCulture);
            }
            else
            {
                this.ParamViewModel.EndTime = System.DateTime.ParseExact("233000", "HHmmss", CultureInfo.InvariantCulture);
            }
            this.AccountComprehensiveInfo = new FutureMarketMakeAccountComprehensiveInfoViewModel();
        }
        /// <summary>
        /// The day window does not depend on the symbol; every symbol gets 09:00 to 15:00.
        /// </summary>
        private string[] GetFutureDayTimeZone(string symbol)
        {
            return _Day_TimeZone;
        }
        /// <summary>
        /// Returns null, meaning no night session is accepted, for an empty symbol, an unknown
        /// commodity, or an SHFE symbol whose prefix is in none of the three lists. Other exchanges
        /// get the default 21:00 to 23:30 window.
        /// </summary>
        private string[] GetFutureNightTimeZone(string symbol)
        {
            if (string.IsNullOrEmpty(symbol))
            {
                return null;
            }
            var comm = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(symbol);
            if (comm == null)
            {
                return null;
            }
            if (comm.m_strExchange == "SHFE")
            {
                // Assumes the symbol has at least two characters; Substring throws otherwise.
                var prefix = symbol.Substring(0, 2).ToUpper();
                if (_Night_ShangHai1_CommodityPrefix.Contains(prefix))
                {
                    return _Night_TimeZone_ShangHai1;
                }
                else if (_Night_ShangHai2_CommodityPrefix.Contains(prefix))
                {
                    return _Night_TimeZone_ShangHai2;
                }
                else if (_Night_ShangHai3_CommodityPrefix.Contains(prefix))
                {
                    return _Night_TimeZone_ShangHai3;
                }
                return null;
            }

            return _Night_TimeZone;
        }
        /// <summary>
        /// All four values are full DateTimes, so dates count as well as times, and the zone bounds
        /// carry today's date from ParseExact. When zoneStart &lt; zoneEnd, both times must lie
        /// inside the zone and start must precede end. Otherwise the zone wraps midnight: each time
        /// must be at or after zoneStart or at or before zoneEnd, and either the span stays on one
        /// side of midnight or it crosses from after zoneStart to before zoneEnd.
        /// </summary>
        private bool CheckTimeValide(DateTime zoneStart, DateTime zoneEnd, DateTime startTime, DateTime endTime)
        {
            if (zoneStart < zoneEnd)
            {
                return (zoneStart <= startTime && startTime <= zoneEnd
                && zoneStart <= endTime && endTime <= zoneEnd
                && (startTime < endTime));
            }
            else
            {
                // Example with a zone of 21:00 to 02:30: 22:00 to 01:00 fails start < end but
                // passes the crossing rule, 21:30 to 23:00 passes the one-side rule, and 01:00 to
                // 02:00 passes because end 02:00 is before zoneStart.
                return (zoneStart <= startTime || startTime <= zoneEnd)
               && (zoneStart <= endTime || endTime <= zoneEnd)
               && ((startTime < endTime && !(startTime <= zoneEnd && zoneStart <= endTime)) || (zoneStart <= startTime && endTime <= zoneEnd));
            }
        }
        /// <summary>
        /// Shows a reminder and returns false at the first failed rule, in this order: time window,
        /// max single-leg volume, order volume, cancel timeout. Each numeric value must be greater
        /// than 0 and at most 1000.
        /// </summary>
        private bool CheckValide()
        {
            //时间段
            var dayTimeZone = GetFutureDayTimeZone(this.SymbolFull);
            var nightTimeZone = GetFutureNightTimeZone(this.SymbolFull);

            // dayTimeZone is never null, so only the night bounds need a guard; MaxValue fills
            // them when there is no night window and is never compared, because the check below
            // short-circuits on null.
            var dayStart = System.DateTime.ParseExact(dayTimeZone[0], "HHmmss", CultureInfo.InvariantCulture);
            var dayEnd = System.DateTime.ParseExact(dayTimeZone[1], "HHmmss", CultureInfo.InvariantCulture);
            var nightStart = System.DateTime.MaxValue;
            var nightEnd = System.DateTime.MaxValue;
            if (nightTimeZone != null)
            {
                nightStart = System.DateTime.ParseExact(nightTimeZone[0], "HHmmss", CultureInfo.InvariantCulture);
                nightEnd = System.DateTime.ParseExact(nightTimeZone[1], "HHmmss", CultureInfo.InvariantCulture);
            }
            // The times pass if they fit the day window or, when one exists, the night window.
            if (!CheckTimeValide(dayStart, dayEnd, this.ParamViewModel.StartTime, this.ParamViewModel.EndTime)
                && (nightTimeZone == null || !CheckTimeValide(nightStart, nightEnd, this.ParamViewModel.StartTime, this.ParamViewModel.EndTime)))
            {
                WPFMessageBox.Show(ResourcesHelper.GetResource("Res_TheStartTimeAndEndTimeMustBeTheSameAsTheDayTimeOrNightTimeAndThe"), ResourcesHelper.GetResource("Res_Remind"));
                return false;
            }
            if (this.ParamViewModel.MaxSingleLegVolume <= 0 || this.ParamViewModel.MaxSingleLegVolume > 1000)
            {
                WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseEnterTheValidMaximumUnilateralPositionQuantityWhichMustBe"), ResourcesHelper.GetResource("Res_Remind"));
                return false;
            }
            if (this.ParamViewModel.OrderVolume <= 0 || this.ParamViewModel.OrderVolume > 1000)
            {
                WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseInputValidOrderLotSizeMustBeGreaterThan0AndLessThan1000"), ResourcesHelper.GetResource("Res_Remind"));
                return false;
            }
            if (this.ParamViewModel.CancelTimeOut <= 0 || this.ParamViewModel.CancelTimeOut > 1000)
            {
                WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseEnterTheValidCancellationTimeoutSecondsWhichMustBeGreater"), ResourcesHelper.GetResource("Res_Remind"));
                return false;
            }
            return true;
        }

        /// <summary>
        /// Requires a selected account and a symbol the market-data manager recognises; it shows no
        /// messages, so it can serve as a command's can-execute test.
        /// </summary>
        protected override bool IsInputCompleted()
        {
            if (this.AccountComprehensiveInfo.CurrentAccount == null)
            {
                return false;
            }
            if (string.IsNullOrEmpty(this.SymbolFull))
            {
                return false;
            }
            //合法性判断
            if (CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(SymbolFull) == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// start becomes IsBeginAtOnce on the new instance; a validation failure returns false
        /// before anything is created.
        /// </summary>
        protected override bool AddStrategy(bool start)
        {
            //合法性判断
            if (!CheckValide())
            {
                // Nothing has been created or registered at this point.
                return false;
            }
            //构建策略实例
            FutureMarketMakeInstanceViewModel vm = new FutureMarketMakeInstanceViewModel();
            // Precondition: CurrentAccount must be non-null here, as IsInputCompleted requires.
            vm.Account = this.AccountComprehensiveInfo.CurrentAccount.Account;
            vm.AccountType = this.AccountComprehensiveInfo.CurrentAccount.AcctType;
            vm.SymbolFull = this.SymbolFull;
            vm.SourceChannel = SourceChannel;
            // Values are copied into the instance's own InputParam, so later edits in this dialog
            // do not reach it.
            this.ParamViewModel.CopyTo(vm.InputParam);
            vm.InputParam.IsBeginAtOnce = start;

            //然后加入管理员
            StrategyViewModelFactory.GetInstance().AddStrategy(vm);
            //驱动启动流程
            vm.OperationCommand.Execute(null);
            // Reached only after the instance has been registered with the factory and its
            // operation command has run.
            return true;
        }
    }
}
