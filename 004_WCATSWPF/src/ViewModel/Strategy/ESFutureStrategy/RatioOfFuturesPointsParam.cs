/*
 * Holds the settings for a two-leg futures strategy: for each of the Call and Put legs an account,
 * an account type and a full symbol, plus four begin/end time windows, all stored as strings.
 * Every property raises a change notification through BindableBase, and only when its value
 * actually changes. The base class checks that every field is filled, copies the values onto
 * another instance, and loads or saves the eight time strings through global system parameters
 * under matching keys. The derived view model keeps one account-info object per leg and mirrors
 * its current account into the string fields. It also adds DateTime twins of the times, and any
 * change to a twin is written back as an HHmmss string. After the strings are filled from
 * elsewhere, LoadTimeFromBase and LoadAcctFromBase push them into those twins and account objects.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Web;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Trade;
using WCATSWPF.ViewModel.Trade.Future;

namespace WCATSWPF.ViewModel.Strategy.ESFutureStrategy
{
    /// <summary>
    /// 期货对锁参数
    /// 注意添加属性时，会调用 Clone方法复制参数属性
    /// </summary>
    public class RatioOfFuturesPointsParam : BindableBase
    {
        /// <summary>
        /// Call账户
        /// </summary>
        private string _CallAcctType = string.Empty;

        /// <summary>
        /// Like every string property here, the setter compares before it assigns, so
        /// PropertyChanged fires only on a real change. All string fields start empty, so an
        /// untouched instance fails CheckValide.
        /// </summary>
        public string CallAcctType
        {
            get { return _CallAcctType; }
            set { if (_CallAcctType != value) { _CallAcctType = value; OnPropertyChanged("CallAcctType"); } }
        }

        private string _CallAcct = string.Empty;

        public string CallAcct
        {
            get { return _CallAcct; }
            set { if (_CallAcct != value) { _CallAcct = value; OnPropertyChanged("CallAcct"); } }
        }

        private string _CallSymbolFull = string.Empty;

        public string CallSymbolFull
        {
            get { return _CallSymbolFull; }
            set { if (_CallSymbolFull != value) { _CallSymbolFull = value; OnPropertyChanged("CallSymbolFull"); } }
        }

        /// <summary>
        /// Put账户
        /// </summary>
        private string _PutAcctType = string.Empty;

        public string PutAcctType
        {
            get { return _PutAcctType; }
            set { if (_PutAcctType != value) { _PutAcctType = value; OnPropertyChanged("PutAcctType"); } }
        }

        private string _PutAcct = string.Empty;

        public string PutAcct
        {
            get { return _PutAcct; }
            set { if (_PutAcct != value) { _PutAcct = value; OnPropertyChanged("PutAcct"); } }
        }

        private string _PutSymbolFull = string.Empty;

        public string PutSymbolFull
        {
            get { return _PutSymbolFull; }
            set { if (_PutSymbolFull != value) { _PutSymbolFull = value; OnPropertyChanged("PutSymbolFull"); } }
        }

        /// <summary>
        /// 交易时间
        /// </summary>
        private string _BeginTime1 = string.Empty;

        /// <summary>
        /// The four begin/end pairs are kept as plain strings. The view model subclass writes them
        /// in HHmmss form, so 09:30:00 becomes "093000". Nothing in this class checks the format or
        /// that a begin time comes before its end time.
        /// </summary>
        public string BeginTime1
        {
            get { return _BeginTime1; }
            set { if (_BeginTime1 != value) { _BeginTime1 = value; OnPropertyChanged("BeginTime1"); } }
        }

        private string _EndTime1 = string.Empty;

        public string EndTime1
        {
            get { return _EndTime1; }
            set { if (_EndTime1 != value) { _EndTime1 = value; OnPropertyChanged("EndTime1"); } }
        }

        private string _BeginTime2 = string.Empty;

        public string BeginTime2
        {
            get { return _BeginTime2; }
            set { if (_BeginTime2 != value) { _BeginTime2 = value; OnPropertyChanged("BeginTime2"); } }
        }

        private string _EndTime2 = string.Empty;

        public string EndTime2
        {
            get { return _EndTime2; }
            set { if (_EndTime2 != value) { _EndTime2 = value; OnPropertyChanged("EndTime2"); } }
        }

        private string _BeginTime3 = string.Empty;

        public string BeginTime3
        {
            get { return _BeginTime3; }
            set { if (_BeginTime3 != value) { _BeginTime3 = value; OnPropertyChanged("BeginTime3"); } }
        }

        private string _EndTime3 = string.Empty;

        public string EndTime3
        {
            get { return _EndTime3; }
            set { if (_EndTime3 != value) { _EndTime3 = value; OnPropertyChanged("EndTime3"); } }
        }

        private string _BeginTime4 = string.Empty;

        public string BeginTime4
        {
            get { return _BeginTime4; }
            set { if (_BeginTime4 != value) { _BeginTime4 = value; OnPropertyChanged("BeginTime4"); } }
        }

        private string _EndTime4 = string.Empty;

        public string EndTime4
        {
            get { return _EndTime4; }
            set { if (_EndTime4 != value) { _EndTime4 = value; OnPropertyChanged("EndTime4"); } }
        }

        /// <summary>
        /// 克隆
        /// </summary>
        /// <returns></returns>
        public RatioOfFuturesPointsParam Clone()
        {
            // MemberwiseClone makes a shallow copy of the same runtime type. Called on
            // RatioOfFuturesPointsParamViewModel, it returns a view model whose
            // CallAccountComprehensiveInfo and PutAccountComprehensiveInfo refer to the same
            // objects as the source, because only references are copied.
            return this.MemberwiseClone() as RatioOfFuturesPointsParam;
        }

        /// <summary>
        /// 复制参数
        /// </summary>
        /// <param name="param"></param>
        public void CopyTo(RatioOfFuturesPointsParam param)
        {
            // A null target is ignored without raising an exception.
            if (param == null)
            {
                return;
            }
            // Values go through the target's setters, so the target raises PropertyChanged for
            // each value that differs. Only the fourteen strings are copied. On a view model
            // target, the DateTime twins and the account-info objects keep their old state until
            // LoadTimeFromBase and LoadAcctFromBase are called.
            param.CallAcct = this.CallAcct;
            param.CallAcctType = this.CallAcctType;
            param.CallSymbolFull = this.CallSymbolFull;
            param.PutAcct = this.PutAcct;
            param.PutAcctType = this.PutAcctType;
            param.PutSymbolFull = this.PutSymbolFull;
            param.BeginTime1 = this.BeginTime1;
            param.BeginTime2 = this.BeginTime2;
            param.BeginTime3 = this.BeginTime3;
            param.BeginTime4 = this.BeginTime4;
            param.EndTime1 = this.EndTime1;
            param.EndTime2 = this.EndTime2;
            param.EndTime3 = this.EndTime3;
            param.EndTime4 = this.EndTime4;
        }

        /// <summary>
        /// 加载默认的交易时间段
        /// 为了方便在父界面或者其他界面修改交易时间，添加调用此方法
        /// </summary>
        public void LoadDefaultTimes()
        {
            // Each of the eight times is read from the global system parameter map under its own
            // key. A missing key gives an empty string, which later makes CheckValide return
            // false. SaveToDefaultTimes writes under the same eight keys, so the two methods
            // round-trip.
            this.BeginTime1 = Helper.GlobalHelper.GetInstance().GlobalSystemParam.ContainsKey(Const.SettingConst.RatioOfFuturesPoints_BeginTime1) ? Helper.GlobalHelper.GetInstance().GlobalSystemParam[Const.SettingConst.RatioOfFuturesPoints_BeginTime1] : string.Empty;
            this.BeginTime2 = Helper.GlobalHelper.GetInstance().GlobalSystemParam.ContainsKey(Const.SettingConst.RatioOfFuturesPoints_BeginTime2) ? Helper.GlobalHelper.GetInstance().GlobalSystemParam[Const.SettingConst.RatioOfFuturesPoints_BeginTime2] : string.Empty;
            this.BeginTime3 = Helper.GlobalHelper.GetInstance().GlobalSystemParam.ContainsKey(Const.SettingConst.RatioOfFuturesPoints_BeginTime3) ? Helper.GlobalHelper.GetInstance().GlobalSystemParam[Const.SettingConst.RatioOfFuturesPoints_BeginTime3] : string.Empty;
            this.BeginTime4 = Helper.GlobalHelper.GetInstance().GlobalSystemParam.ContainsKey(Const.SettingConst.RatioOfFuturesPoints_BeginTime4) ? Helper.GlobalHelper.GetInstance().GlobalSystemParam[Const.SettingConst.RatioOfFuturesPoints_BeginTime4] : string.Empty;
            this.EndTime1 = Helper.GlobalHelper.GetInstance().GlobalSystemParam.ContainsKey(Const.SettingConst.RatioOfFuturesPoints_EndTime1) ? Helper.GlobalHelper.GetInstance().GlobalSystemParam[Const.SettingConst.RatioOfFuturesPoints_EndTime1] : string.Empty;
            this.EndTime2 = Helper.GlobalHelper.GetInstance().GlobalSystemParam.ContainsKey(Const.SettingConst.RatioOfFuturesPoints_EndTime2) ? Helper.GlobalHelper.GetInstance().GlobalSystemParam[Const.SettingConst.RatioOfFuturesPoints_EndTime2] : string.Empty;
            this.EndTime3 = Helper.GlobalHelper.GetInstance().GlobalSystemParam.ContainsKey(Const.SettingConst.RatioOfFuturesPoints_EndTime3) ? Helper.GlobalHelper.GetInstance().GlobalSystemParam[Const.SettingConst.RatioOfFuturesPoints_EndTime3] : string.Empty;
            this.EndTime4 = Helper.GlobalHelper.GetInstance().GlobalSystemParam.ContainsKey(Const.SettingConst.RatioOfFuturesPoints_EndTime4) ? Helper.GlobalHelper.GetInstance().GlobalSystemParam[Const.SettingConst.RatioOfFuturesPoints_EndTime4] : string.Empty;
        }

        /// <summary>
        /// 保存到默认的交易时间段全局变量
        /// </summary>
        public void SaveToDefaultTimes()
        {
            // Entries for all eight times are collected into one list first and then passed to a
            // single SaveSystemParamValueField call, rather than saved one key at a time.
            List<SystemParamValueField> fields = new List<SystemParamValueField>();
            Helper.WHelper.AddToSaveSystemParamValueField(fields, Const.SettingConst.RatioOfFuturesPoints_BeginTime1, BeginTime1);
            Helper.WHelper.AddToSaveSystemParamValueField(fields, Const.SettingConst.RatioOfFuturesPoints_BeginTime2, BeginTime2);
            Helper.WHelper.AddToSaveSystemParamValueField(fields, Const.SettingConst.RatioOfFuturesPoints_BeginTime3, BeginTime3);
            Helper.WHelper.AddToSaveSystemParamValueField(fields, Const.SettingConst.RatioOfFuturesPoints_BeginTime4, BeginTime4);
            Helper.WHelper.AddToSaveSystemParamValueField(fields, Const.SettingConst.RatioOfFuturesPoints_EndTime1, EndTime1);
            Helper.WHelper.AddToSaveSystemParamValueField(fields, Const.SettingConst.RatioOfFuturesPoints_EndTime2, EndTime2);
            Helper.WHelper.AddToSaveSystemParamValueField(fields, Const.SettingConst.RatioOfFuturesPoints_EndTime3, EndTime3);
            Helper.WHelper.AddToSaveSystemParamValueField(fields, Const.SettingConst.RatioOfFuturesPoints_EndTime4, EndTime4);
            Helper.WHelper.SaveSystemParamValueField(fields);
        }

        /// <summary>
        /// 检查参数是否合法
        /// </summary>
        /// <returns></returns>
        public bool CheckValide()
        {
            //账户类型、账号、合约和交易时间不能为空
            if (string.IsNullOrEmpty(CallAcct) || string.IsNullOrEmpty(this.CallAcctType)
                || string.IsNullOrEmpty(this.CallSymbolFull)
                || string.IsNullOrEmpty(this.PutAcct) || string.IsNullOrEmpty(this.PutAcctType)
                || string.IsNullOrEmpty(PutSymbolFull)
                || string.IsNullOrEmpty(BeginTime1) || string.IsNullOrEmpty(BeginTime2) || string.IsNullOrEmpty(BeginTime3) || string.IsNullOrEmpty(BeginTime4)
                || string.IsNullOrEmpty(EndTime1) || string.IsNullOrEmpty(EndTime2) || string.IsNullOrEmpty(EndTime3) || string.IsNullOrEmpty(EndTime4))
            {
                // Only emptiness is tested. Any non-empty text passes, including a time not in
                // HHmmss form or an end earlier than its begin, and a single empty field among the
                // fourteen is enough to fail.
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// 双腿对锁策略参数视图模型
    /// </summary>
    public class RatioOfFuturesPointsParamViewModel : RatioOfFuturesPointsParam
    {
        /// <summary>
        /// 设置Call账户
        /// </summary>
        /// <param name="account"></param>
        /// <param name="acctType"></param>
        public void SetCallAccount(string account, string acctType)
        {
            // Forwards to the Call leg's account-info object. If that object raises
            // AccountChanged, CallAccountComprehensiveInfo_AccountChanged copies its current
            // account back into CallAcct and CallAcctType.
            this.CallAccountComprehensiveInfo.SetAccount(account, acctType);
        }

        /// <summary>
        /// 设置Put账户
        /// </summary>
        /// <param name="account"></param>
        /// <param name="acctType"></param>
        public void SetPutAccount(string account, string acctType)
        {
            // Same as SetCallAccount but for the Put leg, which syncs back through
            // PutAccountComprehensiveInfo_AccountChanged.
            this.PutAccountComprehensiveInfo.SetAccount(account, acctType);
        }

        /// <summary>
        /// 左腿账户综合信息
        /// </summary>
        public AccountComprehensiveInfoViewModel CallAccountComprehensiveInfo { get; private set; }

        /// <summary>
        /// 右腿账户综合信息
        /// </summary>
        public AccountComprehensiveInfoViewModel PutAccountComprehensiveInfo { get; private set; }

        /// <summary>
        /// 交易时间1（时间类型）
        /// </summary>
        private DateTime _BeginTime1Ex = DateTime.MinValue;

        /// <summary>
        /// Each DateTime twin starts at DateTime.MinValue. When it is set to a different value, its
        /// PropertyChanged notification is picked up by
        /// RatioOfFuturesPointsParamViewModel_PropertyChanged and written into the matching string
        /// property in HHmmss form.
        /// </summary>
        public DateTime BeginTime1Ex
        {
            get { return _BeginTime1Ex; }
            set { if (_BeginTime1Ex != value) { _BeginTime1Ex = value; this.OnPropertyChanged("BeginTime1Ex"); } }
        }

        private DateTime _EndTime1Ex = DateTime.MinValue;

        public DateTime EndTime1Ex
        {
            get { return _EndTime1Ex; }
            set { if (_EndTime1Ex != value) { _EndTime1Ex = value; this.OnPropertyChanged("EndTime1Ex"); } }
        }

        private DateTime _BeginTime2Ex = DateTime.MinValue;

        public DateTime BeginTime2Ex
        {
            get { return _BeginTime2Ex; }
            set { if (_BeginTime2Ex != value) { _BeginTime2Ex = value; this.OnPropertyChanged("BeginTime2Ex"); } }
        }

        private DateTime _EndTime2Ex = DateTime.MinValue;

        public DateTime EndTime2Ex
        {
            get { return _EndTime2Ex; }
            set { if (_EndTime2Ex != value) { _EndTime2Ex = value; this.OnPropertyChanged("EndTime2Ex"); } }
        }

        private DateTime _BeginTime3Ex = DateTime.MinValue;

        public DateTime BeginTime3Ex
        {
            get { return _BeginTime3Ex; }
            set { if (_BeginTime3Ex != value) { _BeginTime3Ex = value; this.OnPropertyChanged("BeginTime3Ex"); } }
        }

        private DateTime _EndTime3Ex = DateTime.MinValue;

        public DateTime EndTime3Ex
        {
            get { return _EndTime3Ex; }
            set { if (_EndTime3Ex != value) { _EndTime3Ex = value; this.OnPropertyChanged("EndTime3Ex"); } }
        }

        private DateTime _BeginTime4Ex = DateTime.MinValue;

        public DateTime BeginTime4Ex
        {
            get { return _BeginTime4Ex; }
            set { if (_BeginTime4Ex != value) { _BeginTime4Ex = value; this.OnPropertyChanged("BeginTime4Ex"); } }
        }

        private DateTime _EndTime4Ex = DateTime.MinValue;

        public DateTime EndTime4Ex
        {
            get { return _EndTime4Ex; }
            set { if (_EndTime4Ex != value) { _EndTime4Ex = value; this.OnPropertyChanged("EndTime4Ex"); } }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public RatioOfFuturesPointsParamViewModel()
        {
            // The handler is attached before anything else, so every later change to a DateTime
            // twin is mirrored into the string properties, including changes made by
            // LoadTimeFromBase.
            this.PropertyChanged += RatioOfFuturesPointsParamViewModel_PropertyChanged;
            this.CallAccountComprehensiveInfo = new FutureOverseaAccountComprehensiveInfoViewModel(); //这里初始化确保外界可以依赖它注册账户变更事件
            this.PutAccountComprehensiveInfo = new FutureOverseaAccountComprehensiveInfoViewModel();

            //订阅账户变更事件
            this.CallAccountComprehensiveInfo.AccountChanged += CallAccountComprehensiveInfo_AccountChanged;
            this.PutAccountComprehensiveInfo.AccountChanged += PutAccountComprehensiveInfo_AccountChanged;

            // Seeds the string account fields from whatever current account each new info object
            // already has, using empty strings when there is none. Later changes arrive through
            // the two AccountChanged handlers subscribed above.
            this.PutAcct = this.PutAccountComprehensiveInfo.CurrentAccount != null ? this.PutAccountComprehensiveInfo.CurrentAccount.Account : string.Empty;
            this.PutAcctType = this.PutAccountComprehensiveInfo.CurrentAccount != null ? this.PutAccountComprehensiveInfo.CurrentAccount.AcctType : string.Empty;

            this.CallAcct = this.CallAccountComprehensiveInfo.CurrentAccount != null ? this.CallAccountComprehensiveInfo.CurrentAccount.Account : string.Empty;
            this.CallAcctType = this.CallAccountComprehensiveInfo.CurrentAccount != null ? this.CallAccountComprehensiveInfo.CurrentAccount.AcctType : string.Empty;
        }

        /// <summary>
        /// 从基础参数加载交易时间
        /// </summary>
        public void LoadTimeFromBase()
        {
            // Parses each HHmmss string into its DateTime twin with the ToDateTime extension. Each
            // twin that changes fires the property handler, which writes the value back into the
            // same string. For example, "093000" read as 09:30:00 is stored again as "093000",
            // which equals the old value, so no further notification follows.
            this.BeginTime1Ex = BeginTime1.ToDateTime("HHmmss");
            this.BeginTime2Ex = BeginTime2.ToDateTime("HHmmss");
            this.BeginTime3Ex = BeginTime3.ToDateTime("HHmmss");
            this.BeginTime4Ex = BeginTime4.ToDateTime("HHmmss");

            this.EndTime1Ex = EndTime1.ToDateTime("HHmmss");
            this.EndTime2Ex = EndTime2.ToDateTime("HHmmss");
            this.EndTime3Ex = EndTime3.ToDateTime("HHmmss");
            this.EndTime4Ex = EndTime4.ToDateTime("HHmmss");
        }

        /// <summary>
        /// 从基础参数加载账户
        /// </summary>
        public void LoadAcctFromBase()
        {
            // Pushes the string account fields into the two account-info objects, Call first and
            // then Put, for instance after CopyTo has filled the strings from another instance.
            this.SetCallAccount(this.CallAcct, this.CallAcctType);
            this.SetPutAccount(this.PutAcct, this.PutAcctType);
        }

        private void RatioOfFuturesPointsParamViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only the eight Ex names are handled. Notifications for the string properties
            // themselves match no branch, so writing BeginTime1 here does not re-enter the
            // handler, and the sync runs one way only, from twin to string.
            if (e.PropertyName == "BeginTime1Ex")
            {
                // A twin at DateTime.MinValue would format as "000000". The twin setters notify
                // only on a change, so that value reaches the string only if a twin is set back to
                // MinValue after holding another value.
                this.BeginTime1 = this.BeginTime1Ex.ToString("HHmmss");
            }
            else if (e.PropertyName == "BeginTime2Ex")
            {
                this.BeginTime2 = this.BeginTime2Ex.ToString("HHmmss");
            }
            else if (e.PropertyName == "BeginTime3Ex")
            {
                this.BeginTime3 = this.BeginTime3Ex.ToString("HHmmss");
            }
            else if (e.PropertyName == "BeginTime4Ex")
            {
                this.BeginTime4 = this.BeginTime4Ex.ToString("HHmmss");
            }
            else if (e.PropertyName == "EndTime1Ex")
            {
                this.EndTime1 = this.EndTime1Ex.ToString("HHmmss");
            }
            else if (e.PropertyName == "EndTime2Ex")
            {
                this.EndTime2 = this.EndTime2Ex.ToString("HHmmss");
            }
            else if (e.PropertyName == "EndTime3Ex")
            {
                this.EndTime3 = this.EndTime3Ex.ToString("HHmmss");
            }
            else if (e.PropertyName == "EndTime4Ex")
            {
                this.EndTime4 = this.EndTime4Ex.ToString("HHmmss");
            }
        }

        private void PutAccountComprehensiveInfo_AccountChanged(object sender, EventArgs e)
        {
            // A null CurrentAccount clears both Put fields, so CheckValide returns false until a
            // Put account is chosen.
            this.PutAcct = this.PutAccountComprehensiveInfo.CurrentAccount != null ? this.PutAccountComprehensiveInfo.CurrentAccount.Account : string.Empty;
            this.PutAcctType = this.PutAccountComprehensiveInfo.CurrentAccount != null ? this.PutAccountComprehensiveInfo.CurrentAccount.AcctType : string.Empty;
        }

        private void CallAccountComprehensiveInfo_AccountChanged(object sender, EventArgs e)
        {
            // A null CurrentAccount clears both Call fields, which likewise makes CheckValide
            // return false.
            this.CallAcct = this.CallAccountComprehensiveInfo.CurrentAccount != null ? this.CallAccountComprehensiveInfo.CurrentAccount.Account : string.Empty;
            this.CallAcctType = this.CallAccountComprehensiveInfo.CurrentAccount != null ? this.CallAccountComprehensiveInfo.CurrentAccount.AcctType : string.Empty;
        }
    }
}
