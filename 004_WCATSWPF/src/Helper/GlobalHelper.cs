/*
 * Holds application-wide state and notifications in one lazily created instance reached through
 * GetInstance. Log text goes through AppendEventLog, which cuts long descriptions into pieces of
 * at most 900 characters and hands each piece to InsertBizLog on a thread-pool task; InsertBizLog
 * routes it by level to the CATSBizManager logging calls. Shared tables (margin targets, function
 * privileges, system parameters, price differences), app settings, the lock flag, server addresses
 * and the password live in fields whose getters return the same instances, so callers read and
 * change them in place. Account changes are announced first to a normal event and then to a
 * weak-reference wrapper, with the ModelAccount as sender. Connection, commodity and tab changes
 * use plain events only.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CATSBizManager_CSharp;
using WCATSWPF.Const;
using WCATSWPF.DataModel;

namespace WCATSWPF.Helper
{
    public sealed class GlobalHelper
    {
        public GlobalHelper()
        {
        }

        /// <summary>
        /// Starts at 10000 and changes only through GetNextID, so the first ID handed out is 10001,
        /// the second 10002, and so on for this instance.
        /// </summary>
        private int intCounter = 10000;

        /// <summary>
        /// Interlocked.Increment adds one and returns the new value in a single atomic step, so
        /// callers on different threads never receive the same number.
        /// </summary>
        public int GetNextID()
        {
            return Interlocked.Increment(ref intCounter);
        }

        /// <summary>
        /// Created by the first GetInstance call; padlock guards that creation so only one instance
        /// is built.
        /// </summary>
        private static GlobalHelper mInstance = null;
        private static readonly object padlock = new object();
        public static bool InDesignMode = true;

        /// <summary>
        /// Makes AppendEventLog calls take turns, so one description is split and dispatched before
        /// another caller starts. It does not cover the writes themselves, which run later on the
        /// tasks.
        /// </summary>
        private static object logLock = new object();

        /// <summary>
        /// Routes one piece of log text to the CATSBizManager call for its level. Fatal and Error
        /// both go to the error log, and any LogLevel value not listed in the switch produces no
        /// output. The text is passed as the argument to a "{0}" template rather than as the
        /// template itself.
        /// </summary>
        private static Action<LogLevel, string> InsertBizLog = new Action<LogLevel, string>((level, log) =>
        {
            switch (level)
            {
                case LogLevel.Fatal:
                case LogLevel.Error:
                    CATSBizManager.CATSBiz_logerror("{0}", log);
                    break;

                case LogLevel.Warn:
                    CATSBizManager.CATSBiz_logwarn("{0}", log);
                    break;

                case LogLevel.Info:
                    CATSBizManager.CATSBiz_loginfo("{0}", log);
                    break;

                case LogLevel.Debug:
                    CATSBizManager.CATSBiz_logdebug("{0}", log);
                    break;
            }
        });

        private List<LogModel> mlistLogModel = new List<LogModel>();

        /// <summary>
        /// Double-checked locking: the outer null test skips the lock once the instance exists, and
        /// the inner test stops a thread that was waiting on padlock from building a second
        /// instance.
        /// </summary>
        public static GlobalHelper GetInstance()
        {
            if (mInstance == null)
            {
                lock (padlock)
                {
                    if (mInstance == null)
                    {
                        mInstance = new GlobalHelper();
                    }
                }
            }
            return mInstance;
        }

        #region Event

        public event EventHandler CommodityCodeLoaded;

        /// <summary>
        /// The sender and e parameters are not used; handlers always receive this helper and a new
        /// EventArgs.
        /// </summary>
        public void RaiseCommodityCodeLoaded(object sender, EventArgs e)
        {
            if (CommodityCodeLoaded != null)
            {
                CommodityCodeLoaded(this, new EventArgs());
            }
        }

        #endregion Event

        #region Log

        /// <summary>
        /// Only level and description reach the log. The description is cut into pieces of at most
        /// 900 characters, and each piece is written by its own Task.Run. The tasks are started but
        /// not awaited, so the method returns before anything is written, and pieces of one
        /// description can reach the log in any order.
        /// </summary>
        public void AppendEventLog(string source, string title, string description, LogLevel level, LogShowType showtype)
        {
            lock (logLock)
            {
                int max = 900;
                List<Task> tasks = new List<Task>();
                // Example: a 2000-character description gives pieces of 900, 900 and 200
                // characters, starting at index 0, 900 and 1800. A description of exactly 900
                // characters takes the else branch as a single piece.
                if (description.Length > max)
                {
                    int index = 0;
                    while (index < description.Length)
                    {
                        // Math.Min keeps the last piece from running past the end of the string.
                        int length = Math.Min(description.Length - index, max);
                        // part is declared inside the loop, so each task's lambda captures its own
                        // piece rather than the last one.
                        string part = description.Substring(index, length);
                        tasks.Add(Task.Run(() =>
                        {
                            InsertBizLog(level, part);
                        }));
                        index += length;
                    }
                }
                else
                {
                    tasks.Add(Task.Run(() =>
                    {
                        InsertBizLog(level, description);
                    }));
                }
            }
        }

        #endregion Log



        #region Global Param

        /// <summary>
        /// This plain Dictionary is returned by reference through GlobalMarginTarget, so every
        /// caller reads and changes the same table.
        /// </summary>
        private Dictionary<string, MarginTarget> gMarginTarget = new Dictionary<string, MarginTarget>();//保证金参数表，股票

        public Dictionary<string, MarginTarget> GlobalMarginTarget
        {
            get { return gMarginTarget; }
        }

        /// <summary>
        /// Shared the same way as the margin table: GlobalFuncPrivilege hands out this one
        /// instance.
        /// </summary>
        private Dictionary<string, CatsFunctionProp> gFuncPrivilege = new Dictionary<string, CatsFunctionProp>();//功能参数表

        public Dictionary<string, CatsFunctionProp> GlobalFuncPrivilege
        {
            get { return gFuncPrivilege; }
        }

        /// <summary>
        /// 系统参数全局表
        /// </summary>
        private ConcurrentDictionary<string, string> gSystemParam = new ConcurrentDictionary<string, string>();

        /// <summary>
        /// Unlike the two tables above, this one is a ConcurrentDictionary, so single adds and
        /// lookups from several threads are atomic.
        /// </summary>
        public ConcurrentDictionary<string, string> GlobalSystemParam
        {
            get { return gSystemParam; }
        }

        /// <summary>
        /// Starts empty and is written only through SetCatsPasswor; CatsPassword exposes it
        /// read-only.
        /// </summary>
        private string mCatsPassword = string.Empty;

        public string CatsPassword { get => mCatsPassword; }


        public void SetCatsPasswor(string pwd)
        {
            mCatsPassword = pwd;
        }


        #endregion Global Param



        #region App Setting

        /// <summary>
        /// A plain field with a getter and setter; nothing in this class reacts when it changes.
        /// </summary>
        private bool mAppLocked = false;

        public bool AppLocked
        {
            get { return mAppLocked; }
            set { mAppLocked = value; }
        }

        /// <summary>
        /// Defaults that apply until other code changes this object: no safe login, empty
        /// questions, answers and mobile, and font sizes 12, 10 and 8 for large, normal and small.
        /// </summary>
        private ModelAppSetting mAppsetting = new ModelAppSetting()
        {
            SafeLogin = false,
            Question1 = string.Empty,
            Question2 = string.Empty,
            Question3 = string.Empty,
            Answer1 = string.Empty,
            Answer2 = string.Empty,
            Answer3 = string.Empty,
            Mobile = string.Empty,
            FontSizeLarge = 12F,
            FontSizeNormal = 10F,
            FontSizeSmall = 8F,
        };

        /// <summary>
        /// Returns the same instance each time, so a change made through it is seen by every
        /// reader.
        /// </summary>
        public ModelAppSetting GlobalAppSetting
        {
            get { return mAppsetting; }
        }

        #endregion App Setting

        #region Account Event

        #region Event Verify

        /// <summary>
        /// 登录校验成功后引发此事件，弱引用
        /// </summary>
        private WeakReferenceEventWrapper _WeakAccountVerified;

        /// <summary>
        /// Creates the wrapper on first access, so this getter never returns null; subscribers
        /// register on the returned wrapper.
        /// </summary>
        public WeakReferenceEventWrapper WeakAccountVerified
        {
            get
            {
                if (_WeakAccountVerified == null)
                    _WeakAccountVerified = new WeakReferenceEventWrapper();
                return _WeakAccountVerified;
            }
        }

        /// <summary>
        /// 登录校验成功后引发此事件
        /// </summary>
        public event EventHandler AccountVerified;

        /// <summary>
        /// Carries the account as a new CATSSubAcct built from the model's AcctType and Account.
        /// </summary>
        public class AccountEventArgs : EventArgs
        {
            public CATSSubAcct Account;
        }

        /// <summary>
        /// Calls the AccountVerified subscribers first, then the weak wrapper. The ModelAccount is
        /// the sender, not this helper, and each channel gets its own AccountEventArgs instance.
        /// Because the WeakAccountVerified getter creates the wrapper on demand, the weak handlers
        /// are reached whenever this method runs.
        /// </summary>
        public void RaiseAccountVerifiedEvent(ModelAccount model)
        {
            if (AccountVerified != null)
            {
                AccountVerified(model, new AccountEventArgs() { Account = new CATSSubAcct() { acctType = model.AcctType, acct = model.Account } });
            }

            if (WeakAccountVerified != null)
            {
                WeakAccountVerified.DoHandler(model, new AccountEventArgs() { Account = new CATSSubAcct() { acctType = model.AcctType, acct = model.Account } });
            }
        }

        #endregion Event Verify

        #region Event Added

        /// <summary>
        /// 加入账号后引发此事件，弱引用
        /// </summary>
        private WeakReferenceEventWrapper _WeakAccountAdded;

        public WeakReferenceEventWrapper WeakAccountAdded
        {
            get
            {
                if (_WeakAccountAdded == null)
                    _WeakAccountAdded = new WeakReferenceEventWrapper();
                return _WeakAccountAdded;
            }
        }

        /// <summary>
        /// 加入账号后引发此事件
        /// </summary>
        public event EventHandler AccountAdded;

        /// <summary>
        /// Same two-step notification as RaiseAccountVerifiedEvent, for AccountAdded and then
        /// WeakAccountAdded.
        /// </summary>
        public void RaiseAccountAddedEvent(ModelAccount model)
        {
            if (AccountAdded != null)
            {
                AccountAdded(model, new AccountEventArgs() { Account = new CATSSubAcct() { acctType = model.AcctType, acct = model.Account } });
            }

            if (WeakAccountAdded != null)
            {
                WeakAccountAdded.DoHandler(model, new AccountEventArgs() { Account = new CATSSubAcct() { acctType = model.AcctType, acct = model.Account } });
            }
        }

        #endregion Event Added

        #region Event Removed

        /// <summary>
        /// 删除账号后引发此事件，弱引用
        /// </summary>
        private WeakReferenceEventWrapper _WeakAccountRemoved;

        public WeakReferenceEventWrapper WeakAccountRemoved
        {
            get
            {
                if (_WeakAccountRemoved == null)
                    _WeakAccountRemoved = new WeakReferenceEventWrapper();
                return _WeakAccountRemoved;
            }
        }

        /// <summary>
        /// 删除账号后引发此事件
        /// </summary>
        public event EventHandler AccountRemoved;

        /// <summary>
        /// Same two-step notification, for AccountRemoved and then WeakAccountRemoved.
        /// </summary>
        public void RaiseAccountRemovedEvent(ModelAccount model)
        {
            if (AccountRemoved != null)
            {
                AccountRemoved(model, new AccountEventArgs() { Account = new CATSSubAcct() { acctType = model.AcctType, acct = model.Account } });
            }

            if (WeakAccountRemoved != null)
            {
                WeakAccountRemoved.DoHandler(model, new AccountEventArgs() { Account = new CATSSubAcct() { acctType = model.AcctType, acct = model.Account } });
            }
        }

        #endregion Event Removed

        #region Event Authorized

        /// <summary>
        /// 交易员授权账号后引发此事件，弱引用
        /// </summary>
        private WeakReferenceEventWrapper _WeakAccountAuthorized;

        public WeakReferenceEventWrapper WeakAccountAuthorized
        {
            get
            {
                if (_WeakAccountAuthorized == null)
                    _WeakAccountAuthorized = new WeakReferenceEventWrapper();
                return _WeakAccountAuthorized;
            }
        }

        /// <summary>
        /// 交易员授权账号后引发此事件
        /// </summary>
        public event EventHandler AccountAuthorized;

        /// <summary>
        /// Same two-step notification, for AccountAuthorized and then WeakAccountAuthorized.
        /// </summary>
        public void RaiseAccountAuthorizedEvent(ModelAccount model)
        {
            if (AccountAuthorized != null)
            {
                AccountAuthorized(model, new AccountEventArgs() { Account = new CATSSubAcct() { acctType = model.AcctType, acct = model.Account } });
            }

            if (WeakAccountAuthorized != null)
            {
                WeakAccountAuthorized.DoHandler(model, new AccountEventArgs() { Account = new CATSSubAcct() { acctType = model.AcctType, acct = model.Account } });
            }
        }

        #endregion Event Authorized

        #region Event UnAuthorized

        /// <summary>
        /// 交易员取消账号授权后引发此事件，弱引用
        /// </summary>
        private WeakReferenceEventWrapper _WeakAccountUnAuthorized;

        public WeakReferenceEventWrapper WeakAccountUnAuthorized
        {
            get
            {
                if (_WeakAccountUnAuthorized == null)
                    _WeakAccountUnAuthorized = new WeakReferenceEventWrapper();
                return _WeakAccountUnAuthorized;
            }
        }

        /// <summary>
        /// 交易员取消账号授权后引发此事件
        /// </summary>
        public event EventHandler AccountUnAuthorized;

        /// <summary>
        /// Same two-step notification, for AccountUnAuthorized and then WeakAccountUnAuthorized.
        /// </summary>
        public void RaiseAccountUnAuthorizedEvent(ModelAccount model)
        {
            if (AccountUnAuthorized != null)
            {
                AccountUnAuthorized(model, new AccountEventArgs() { Account = new CATSSubAcct() { acctType = model.AcctType, acct = model.Account } });
            }

            if (WeakAccountUnAuthorized != null)
            {
                WeakAccountUnAuthorized.DoHandler(model, new AccountEventArgs() { Account = new CATSSubAcct() { acctType = model.AcctType, acct = model.Account } });
            }
        }

        #endregion Event UnAuthorized

        #region Event Unlogined

        /// <summary>
        /// 交易员账号下线后引发此事件，弱引用
        /// </summary>
        private WeakReferenceEventWrapper _WeakAccountUnlogined;

        public WeakReferenceEventWrapper WeakAccountUnlogined
        {
            get
            {
                if (_WeakAccountUnlogined == null)
                    _WeakAccountUnlogined = new WeakReferenceEventWrapper();
                return _WeakAccountUnlogined;
            }
        }

        /// <summary>
        /// 交易员账号下线后引发此事件
        /// </summary>
        public event EventHandler AccountUnlogined;

        /// <summary>
        /// Same two-step notification, for AccountUnlogined and then WeakAccountUnlogined.
        /// </summary>
        public void RaiseAccountUnloginedEvent(ModelAccount model)
        {
            if (AccountUnlogined != null)
            {
                AccountUnlogined(model, new AccountEventArgs() { Account = new CATSSubAcct() { acctType = model.AcctType, acct = model.Account } });
            }

            if (WeakAccountUnlogined != null)
            {
                WeakAccountUnlogined.DoHandler(model, new AccountEventArgs() { Account = new CATSSubAcct() { acctType = model.AcctType, acct = model.Account } });
            }
        }

        #endregion Event Unlogined

        #region Event CreditCloseAccountSubOrderUpdate

        public event EventHandler CreditCloseAccountSubOrderUpdate;

        /// <summary>
        /// This event has no weak wrapper: only the strong subscribers are called, with the model
        /// as sender.
        /// </summary>
        public void CreditCloseAccountSubOrderUpdateEvent(ModelAccount model)
        {
            if (CreditCloseAccountSubOrderUpdate != null)
            {
                CreditCloseAccountSubOrderUpdate(model, new AccountEventArgs() { Account = new CATSSubAcct() { acctType = model.AcctType, acct = model.Account } });
            }
        }

        #endregion Event CreditCloseAccountSubOrderUpdate

        #region Event PledgeCloseAccountSubFundUpdate

        public event EventHandler PledgeCloseAccountSubFundUpdate;

        /// <summary>
        /// Strong subscribers only, with the model as sender, as in
        /// CreditCloseAccountSubOrderUpdateEvent.
        /// </summary>
        public void PledgeCloseAccountSubFundEvent(ModelAccount model)
        {
            if (PledgeCloseAccountSubFundUpdate != null)
            {
                PledgeCloseAccountSubFundUpdate(model, new AccountEventArgs() { Account = new CATSSubAcct() { acctType = model.AcctType, acct = model.Account } });
            }
        }

        #endregion Event PledgeCloseAccountSubFundUpdate

        #region Event EqdInstAccountSubOrderUpdate

        public event EventHandler EqdInstAccountSubOrderUpdate;

        /// <summary>
        /// Strong subscribers only, with the model as sender.
        /// </summary>
        public void EqdInstAccountSubOrderUpdateEvent(ModelAccount model)
        {
            if (EqdInstAccountSubOrderUpdate != null)
            {
                EqdInstAccountSubOrderUpdate(model, new AccountEventArgs() { Account = new CATSSubAcct() { acctType = model.AcctType, acct = model.Account } });
            }
        }

        #endregion Event EqdInstAccountSubOrderUpdate

        #endregion Account Event
        #region HQ Trade Event

        public event EventHandler HQReconnected;

        /// <summary>
        /// Connection events pass this helper as sender with an empty EventArgs, unlike the account
        /// events.
        /// </summary>
        public void RaiseHQReconnectedEvent()
        {
            if (HQReconnected != null)
            {
                HQReconnected(this, new EventArgs());
            }
        }

        public event EventHandler HQDisconnected;

        public void RaiseHQDisconnectedEvent()
        {
            if (HQDisconnected != null)
            {
                HQDisconnected(this, new EventArgs());
            }
        }

        /// <summary>
        /// The address and the port are kept as strings that callers set; this class itself does
        /// not read them.
        /// </summary>
        public string HQServerAddr { get; set; }

        public string HQServerPort { get; set; }

        public event EventHandler TradeReconnected;

        public void RaiseTradeReconnectedEvent()
        {
            if (TradeReconnected != null)
            {
                TradeReconnected(this, new EventArgs());
            }
        }

        public event EventHandler TradeDisconnected;

        public void RaiseTradeDisconnectedEvent()
        {
            if (TradeDisconnected != null)
            {
                TradeDisconnected(this, new EventArgs());
            }
        }

        public string TradeServerAddr { get; set; }

        public string TradeServerPort { get; set; }


        public event EventHandler CommodityUpdated;

        /// <summary>
        /// ?.Invoke reads the delegate once and calls it only when there is at least one
        /// subscriber, the same effect as the null checks above.
        /// </summary>
        public void RaiseCommodityUpdated()
        {
            CommodityUpdated?.Invoke(this, new EventArgs());
        }

        public event EventHandler ProductAutoAuthorizedUpdated;

        public void RaiseProductAutoAuthorizedUpdated()
        {
            ProductAutoAuthorizedUpdated?.Invoke(this, new EventArgs());
        }

        #endregion HQ Trade Event



        #region Global Market Diff

        /// <summary>
        /// 全局价差数据 [markettype API][symbol  PriceDiffCollection]
        /// </summary>
        public ConcurrentDictionary<string, ConcurrentDictionary<string, PriceDiffCollection>> GlobalPriceDiffs { get; set; } = new ConcurrentDictionary<string, ConcurrentDictionary<string, PriceDiffCollection>>();

        #endregion Global Market Diff



        #region StrategyPage Tab

        public event Action<string> StrategyTabChanged;

        /// <summary>
        /// Handlers receive only the header name string; no sender is passed.
        /// </summary>
        public void RaiseStrategyTabChangedEvent(string headerName)
        {
            StrategyTabChanged?.Invoke(headerName);
        }
        #endregion StrategyPage Tab

        #region MainWindow Tab

        public event Action<string> MainWindowTabChanged;

        /// <summary>
        /// Same pattern as RaiseStrategyTabChangedEvent, passing the main window tab title.
        /// </summary>
        public void RaiseMainWindowTabChangedEvent(string title)
        {
            MainWindowTabChanged?.Invoke(title);
        }

        #endregion MainWindow Tab
    }
}
