using CATSBizManager_CSharp;
using System;
using System.Collections.Generic; 
using System.Collections.ObjectModel; 
using System.Linq;
using System.Windows;
using System.Windows.Data; 
using System.Windows.Threading;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel;
using WCATSWPF.ViewModel.Analysis;
using WCATSWPF.ViewModel.Mine;
using WCATSWPF.ViewModel.Other;
using WHelper = WCATSWPF.Helper.WHelper;

namespace WCATSWPF.CATSAdapter
{
    /// <summary>
    /// CATS资产适配器类
    /// </summary>
    public partial class CATSAssetAdapter
    {
        /// <summary>
        /// 内部唯一实例
        /// </summary>
        private static CATSAssetAdapter _Singleton;

        public static CATSAssetAdapter Singleton
        {
            get
            {
                // The instance is created lazily under a lock, so concurrent first calls all get
                // the same instance.
                lock (_Mutext)
                {
                    if (_Singleton == null)
                    {
                        _Singleton = new CATSAssetAdapter();
                    }
                    return _Singleton;
                }
            }
        }

        /// <summary>
        /// Handlers are held through weak references, so a view that registers does not stay alive
        /// because of this singleton.
        /// </summary>
        private WeakReferenceEventWrapper _EventWrapper = new WeakReferenceEventWrapper(); 
        private WeakReferenceEventWrapper _SWAPAssetSubedEventWrapper = new WeakReferenceEventWrapper();

        private ObservableCollection<FundBaseViewModel> _FundCollection = new ObservableCollection<FundBaseViewModel>();
        private ObservableCollection<object> _PositionCollection = new WCATSWPF.Common.ObservableCollectionEx<object>();

        private ObservableCollection<AccountCreditCompactViewModel> _CreditCompactCollection =
            new ObservableCollection<AccountCreditCompactViewModel>();

        //记录对应的币种的positionlist
        private IDictionary<string, ObservableCollection<object>> _MoneyPositionCollectionMap =
            new Dictionary<string, ObservableCollection<object>>();

        //记录对应的币种的fundlist
        private IDictionary<string, ObservableCollection<FundBaseViewModel>> _MoneyFundCollectionMap =
            new Dictionary<string, ObservableCollection<FundBaseViewModel>>();

        //资产数据集合同步锁
        public readonly object _AssetCollectionSynchronizationLock = new object();
        private object _PositionCollectionSynchronizationLock = new object();
        private object _FundCollectionSynchronizationLock = new object();
        private object _CreditCompactCollectionSynchronizationLock = new object();

        //标志是否收到资产数据完成的标志
        public bool HasAssetDataUpdated { get; set; }

        //数量引用数（外部每使用一次引用数加1，不使用引用数减1，当引用数不大于0时，停止相关子账户持仓订阅）
        //主子账户资产（中国境内证券资产）引用数
        private int _MainlandStockAssetsReferenceCount = 0;

        private AccountStockAssetCollection _MainlandStockAssets;

        //主子账户资产（中国境内信用账户资产）引用数
        private int _MainlandCreidtAssetsReferenceCount = 0;

        private AccountCreditAssetCollection _MainlandCreditAssets;

        //主子账户资产（中国境内期货头寸）引用数
        private int _MainlandFutureAssetsReferenceCount = 0;

        private AccountFutureAssetCollection _MainlandFutureAssets;

        //主子账户资产（中国境内期权头寸）引用数
        private int _MainlandOptionAssetReferenceCount = 0;

        private AccountOptionAssetCollection _MainlandOptionAssets;

        //主子账户资产（港股资产）引用数
        private int _HKStockAssetsReferenceCount = 0;

        private AccountStockAssetCollection _HKStockAssets;

        //主子账户资产（海外期货账户）引用数
        private int _OverseaAssetsReferenceCount = 0;

        private AccountOverseaFutureAssetCollection _OverseaAssets;

        //主子账户资产（期权账户）引用数
        private int _EQDAssetsReferenceCount = 0;

        private AccountEQDAssetCollection _EQDAssets;

        //主子账户资产（CSB账户）引用数
        private int _CYMERELAssetsReferenceCount = 0;

        private AccountStockAssetCollection _CYMERELAssets;

        //主子账户资产（YLG_ESS账户）引用数
        private int _YLGESSAssetsReferenceCount = 0;

        private AccountYLGESSAssetCollection _YLGESSAssets;

        //主子账户资产（SWAP账户）引用数
        private int _SWAPAssetsReferenceCount = 0;

        private AccountSWAPAssetCollection _SWAPAssets;

        //主子账户资产（EQD_LIST和SWAP_LIST账户）的资金
        private int _EQDAndSWAPFundsReferenceCount = 0;

        private AccountEQDAndSWAPFundCollection _EQDAndSWAPFunds;

        //汇总资产（中国境内证券汇总资产）引用数
        private int _MainlandAssetSummaryReferenceCount = 0;

        private AssetSummary _MainlandAssetSummary;
        private PositionGroupGroup _MainlandTopPositionGroup;
        private FundGroupGroup _MainlandTopFundGroup;

        //汇总资产（港股资产）引用数
        private int _HKAssetSummaryReferenceCount = 0;

        private AssetSummary _HKAssetSummary;
        private PositionGroupGroup _HKTopPositionGroup;
        private FundGroupGroup _HKTopFundGroup;

        //汇总资产（期权境内汇总资产）引用数
        private int _EQDRMBAssetSummaryReferenceCount = 0;

        //汇总资产（期权香港汇总资产）引用数
        private int _EQDHKDAssetSummaryReferenceCount = 0;

        //汇总资产（期权美国汇总资产）引用数
        private int _EQDUSDAssetSummaryReferenceCount = 0;

        private AccountEQDAssetSummaryCollection _EQDRMBAssetSummary;
        private AccountEQDAssetSummaryCollection _EQDHKDAssetSummary;
        private AccountEQDAssetSummaryCollection _EQDUSDAssetSummary;

        //期权和SWAP的汇总
        private int _EQDAndSWAPRMBAssetSummaryReferenceCount = 0;
        private AccountEQDAssetSummaryCollection _EQDAndSWAPRMBAssetSummary;

        /// <summary>
        /// 仅当需要在非UI线程下显示数据时调用，不应全局调用
        /// </summary>
        private bool _NeedDoEnableCollectionSynchronization = true;

        // 线程互斥对象
        private object _ThreadMutext = new object(); //数据加载锁

        private object _MDListSynchronizationLock = new object(); //市场行情数据锁
        private Dictionary<string, CommonMDViewModel> _SubMDList = new Dictionary<string, CommonMDViewModel>();

        private Dictionary<string, BasicMDViewModel> _SubMDSnapshotList = new Dictionary<string, BasicMDViewModel>();
        private CATSAssetAdapter() { }

        /// <summary>
        /// 在登陆成功账户教育后，调用此接口开始订阅账户资产
        /// </summary>
        static public void DoSubAssetUpdate()
        {
            lock (_SubLock)
            {
                // Subscription and the account event hookups happen once per process. Without the
                // flag, each call would add another copy of every handler and subscribe every
                // account again.
                if (!_HasDoSub)
                {
                    _HasDoSub = true;

                    // This subscribes every sub-account known at login. Accounts that show up
                    // later are handled one at a time by the events below.
                    var list = CATSBizManager.GetInstance().GetCatsAcctManager().GetSubAcctList();

                    SubAssetUpdate(list);

                    GlobalHelper.GetInstance().AccountVerified += (sender, e) =>
                    {
                        // Each account change first runs the asset-update callback with a null
                        // result so that dependent views refresh. Only events that supply an
                        // account then subscribe that single account.
                        CATSAsyncCallbackHandler.BizSubAssetUpdateCallback(null);
                        SubAssetUpdate(
                            new List<CATSSubAcct>() { ((GlobalHelper.AccountEventArgs)e).Account });
                    };

                    GlobalHelper.GetInstance().AccountAdded += (sender, e) =>
                    {
                        CATSAsyncCallbackHandler.BizSubAssetUpdateCallback(null);
                        SubAssetUpdate(
                            new List<CATSSubAcct>() { ((GlobalHelper.AccountEventArgs)e).Account });
                    };

                    GlobalHelper.GetInstance().AccountRemoved += (sender, e) =>
                    {
                        CATSAsyncCallbackHandler.BizSubAssetUpdateCallback(null);
                    };

                    GlobalHelper.GetInstance().AccountAuthorized += (sender, e) =>
                    {
                        CATSAsyncCallbackHandler.BizSubAssetUpdateCallback(null);
                        SubAssetUpdate(
                            new List<CATSSubAcct>() { ((GlobalHelper.AccountEventArgs)e).Account });
                    };

                    GlobalHelper.GetInstance().AccountUnAuthorized += (sender, e) =>
                    {
                        CATSAsyncCallbackHandler.BizSubAssetUpdateCallback(null);
                    };

                    GlobalHelper.GetInstance().AccountUnlogined += (sender, e) =>
                    {
                        CATSAsyncCallbackHandler.BizSubAssetUpdateCallback(null);
                    };

                    GlobalHelper.GetInstance().PledgeCloseAccountSubFundUpdate += (sender, e) =>
                    {
                        CATSAsyncCallbackHandler.BizSubAssetUpdateCallback(null);
                        SubAssetUpdate(
                            new List<CATSSubAcct>() { ((GlobalHelper.AccountEventArgs)e).Account });
                    }; 
                }
            }
        }

        /// <summary>
        /// For each valid sub-account, a credit account gets a credit-fund subscription first.
        /// Every account gets an asset and a PMS asset subscription, and a futures account also gets a
        /// position-detail subscription. Invalid accounts are skipped without any message.
        /// </summary>
        static void SubAssetUpdate(List<CATSSubAcct> subAccts)
        {
            try
            {
                // A CATSBizException from any account ends the loop. Accounts after the failing
                // one in the list are then not subscribed.
                subAccts.ForEach((subAcct) =>
                {
                    if (CATSAccountInfoAdapter.IsAccountValide(subAcct.acct, subAcct.acctType))
                    {
                        if (CATSBizBase.IsCreditAcct(subAcct.acctType))
                        {
                            WHelper.AppendEventLog(LogLevel.Info,
                                "Biz SubCreditAssetUpdate: " + subAcct.acctType + "_" + subAcct.acct);
                            //主子账户统一订阅信用账户信用资金更新
                            CATSBizManager.GetInstance().GetCatsAcctManager()
                                .SubCreditAssetUpdate(
                                subAcct,
                                CATSAsyncCallbackHandler.BizSubCreditAssetUpdateCallback,
                                cb =>
                                {
                                     WHelper.AppendEventLog(LogLevel.Debug,
                                        "Biz SubCreditAssetUpdateCB:" + "{0}_{1}_{2}_{3}", subAcct.acctType, subAcct.acct, cb.nRetCode, cb.sErrorMsg
                                        );
                                });
                        }

                        WHelper.AppendEventLog(LogLevel.Info,
                                "Biz SubAssetUpdate: " + subAcct.acctType + "_" + subAcct.acct);
                        //主子账户统一订阅资产更新
                        CATSBizManager.GetInstance().GetCatsAcctManager().SubAssetUpdate(
                                subAcct,
                                CATSAsyncCallbackHandler.BizSubAssetUpdateCallback,
                                cb =>
                                {
                                    WHelper.AppendEventLog(LogLevel.Debug,
                                        "Biz SubAssetUpdateCB:" + "{0}_{1}_{2}_{3}", subAcct.acctType, subAcct.acct, cb.nRetCode, cb.sErrorMsg
                                        );
                                });
                        //主子账户统一订阅PMS资产更新（数据服务的PMS资金/持仓查询读取其缓存）
                        CATSBizManager.GetInstance().GetCatsAcctManager().SubPMSAssetUpdate(subAcct, CATSAsyncCallbackHandler.BizSubPMSAssetUpdateCallback,
                                cb => WHelper.AppendEventLog(LogLevel.Debug, "Biz SubPMSAssetUpdateCB:" + "{0}_{1}_{2}_{3}", subAcct.acctType, subAcct.acct, cb.nRetCode, cb.sErrorMsg), 0);

                        if (CATSBizBase.IsFutureAcct(subAcct.acctType))
                        {
                            WHelper.AppendEventLog(LogLevel.Info,
                                "Biz SubFuturePositionDetail: " + subAcct.acctType + "_" + subAcct.acct);
                            //主子账户统一订阅资产详细更新
                            CATSBizManager.GetInstance().GetCatsAcctManager().SubFuturePositionDetail(
                                subAcct,
                                CATSAsyncCallbackHandler.BizSubFuturePositionDetailCallback,
                                cb =>
                                {
                                    WHelper.AppendEventLog(LogLevel.Debug,
                                        "Biz SubFuturePositionDetailCB:" + "{0}_{1}_{2}_{3}", subAcct.acctType, subAcct.acct, cb.nRetCode, cb.sErrorMsg
                                        );
                                });
                        }
                    }
                });
            }
            catch (CATSBizException e)
            {
                WHelper.AppendEventLog(LogLevel.Error, LogShowType.ConsoleEventMsgBox, "",
                    "Subscription asset update failed", "Failed to subscribe to asset update. Please log in the system again:{0}",
                        e.ErrorMsg);
                ClientAlertManager.Singleton.AppendLocalAlert(
                    String.Format(
                    ResourcesHelper.GetResource("Res_SubscriptionAssetUpdateFailed") +
                        "{0}", e.ErrorMsg), "");
            }
        }

        /// <summary>
        /// 注册资产更新事件
        /// </summary>
        /// <param name="handler"></param>
        public void RegisterAssetUpdate(EventHandler handler)
        {
            _EventWrapper.RegisterHandler(handler);
        }

        /// <summary>
        /// 取消注册资产更新事件
        /// </summary>
        /// <param name="handler"></param>
        public void UnRegisterAssetUpdate(EventHandler handler)
        {
            _EventWrapper.UnRegisterHandler(handler);
        }

        /// <summary>
        /// 注册SWAP订阅事件（成功订阅资产数据时触发）
        /// </summary>
        /// <param name="handler"></param>
        public void RegisterAssetSubed(EventHandler handler)
        {
            _SWAPAssetSubedEventWrapper.RegisterHandler(handler);
        }

        /// <summary>
        /// 取消注册SWAP订阅事件（成功订阅资产数据时触发）
        /// </summary>
        /// <param name="handler"></param>
        public void UnRegisterAssetSubed(EventHandler handler)
        {
            _SWAPAssetSubedEventWrapper.UnRegisterHandler(handler);
        }

        /// <summary>
        /// 派发事件
        /// </summary>
        public void OnDispatch(bool bRefresh)
        {
            // The position and fund lists are refreshed first because the summaries further down
            // are computed from the lists for currency keys "0" and "2".
            UpdatePositionCollection(bRefresh);
            UpdateFundCollection(bRefresh);
            // Available and withdrawable cash are recomputed before the compact list adds entries
            // for new credit accounts, so a newly added account gets its cash figures on the next
            // dispatch.
#if OTHER_VERSION // another version of the credit compact rows: one row per credit account carrying its cash (AccountCreditCompactViewModel.SECompactInfo, ModelAccount.acctDetail, which exist nowhere); CATSAssetAdapter.AcctPositionsAndFunds.cs builds the rows per contract (UpdateCreditCompacts)
            UpdateCreditFundCollection();
            UpdateCreditCompactCollection();
#endif


            //更新境外持仓资产
            if (_HKStockAssetsReferenceCount > 0)
            {
                UpdateStockAssets("2", _HKStockAssets, false);
            }
            //更新境内证券账户资产
            if (_MainlandStockAssetsReferenceCount > 0)
            {
                UpdateStockAssets("0", _MainlandStockAssets, false);
            }
            //更新信用账户的资产数据
            if (_MainlandCreidtAssetsReferenceCount > 0)
            {
                UpdateCreditAssets("0", _MainlandCreditAssets);
            }
            //更新境内期货账户的资产数据
            if (_MainlandFutureAssetsReferenceCount > 0)
            {
                UpdateFutureAssets("0", _MainlandFutureAssets, false);
            }
            //更新境内期权账户的资产数据
            if (_MainlandOptionAssetReferenceCount > 0)
            {
                UpdateOptoinAssets("0", _MainlandOptionAssets);
            }
            // 更新海外期货资产数据
            if (_OverseaAssetsReferenceCount > 0)
            {
                UpdateOverseaFutureAssets(_OverseaAssets);
            }
            // 更新期权资产数据
            if (_EQDAssetsReferenceCount > 0)
            {
                UpdateEQDAssets(_EQDAssets);
            }

            //更新CSBAsset数据
            if (_CYMERELAssetsReferenceCount > 0)
            {
                UpdateStockAssets("", _CYMERELAssets, true);
            }

            //更新SWAPAsset数据
            if (_SWAPAssetsReferenceCount > 0)
            {
                UpdateSWAPAssets(_SWAPAssets);
            }

            //更新EQDAndSWAPFunds
            if (_EQDAndSWAPFundsReferenceCount > 0)
            {
                UpdateEQDAndSWAPFunds(_EQDAndSWAPFunds);
            }

            //更新汇总资产的计算
            if (_MainlandAssetSummaryReferenceCount > 0)
            {
                // The totals are built on a fresh object and then copied into the bound instance.
                // Bound views never see a half-summed total, and the summary object keeps its
                // identity.
                var summary = new AssetSummary(_MainlandAssetSummary.Currency);
                //计算境内持仓市值总和
                UpdateSummaryAssetPositionCalculation(summary, GetPositionCollectionByMoney("0"));
                //计算境内资金总和
                UpdateSummaryAssetFundCalculation(summary, GetFundCollectionByMoney("0"));
                //计算盈亏比
                UpdateSummaryAssetRatioCalculation(summary);
                summary.CopyTo(_MainlandAssetSummary);
            }

            //更新境外汇总资产计算
            if (_HKAssetSummaryReferenceCount > 0)
            {
                var summary = new AssetSummary(_HKAssetSummary.Currency);
                //计算境外持仓市值总和
                UpdateSummaryAssetPositionCalculation(summary, GetPositionCollectionByMoney("2"));
                //计算境外资金总和
                UpdateSummaryAssetFundCalculation(summary, GetFundCollectionByMoney("2"));
                //计算盈亏比
                UpdateSummaryAssetRatioCalculation(summary);
                summary.CopyTo(_HKAssetSummary);
            }
            //更新报盘资产
            if (_YLGESSAssetsReferenceCount > 0)
            {
                UpdateYLGESSAssets(_YLGESSAssets);
            }

            //更新期权境内资产的汇总申报
            if (_EQDRMBAssetSummaryReferenceCount > 0)
            {
                UpdateEQDRMBSummaryAssetPositionCalculation(_EQDRMBAssetSummary);
            }
            //更新期权香港资产的汇总申报
            if (_EQDHKDAssetSummaryReferenceCount > 0)
            {
                UpdateEQDHKDSummaryAssetPositionCalculation(_EQDHKDAssetSummary);
            }
            //更新期权美国资产的汇总申报
            if (_EQDUSDAssetSummaryReferenceCount > 0)
            {
                UpdateEQDUSDSummaryAssetPositionCalculation(_EQDUSDAssetSummary);
            }

            //更新期权和SWAP的对冲资产的汇总申报
            if (_EQDAndSWAPRMBAssetSummaryReferenceCount > 0)
            {
                UpdateEQDAndSWAPRMBSummaryAssetPositionCalculation(_EQDAndSWAPRMBAssetSummary);
            }

            
            // 设置数据更新完成标志
            HasAssetDataUpdated = true;
            // 派发出去
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background,
                                             new Action(() =>
                                             {
                                             _EventWrapper.DoHandler(this, new EventArgs());
                                             })
                                    );

        }

        private void EnableCollectionSynchronization(System.Collections.IEnumerable collection, Object lockObject)
        {
            // A null collection is ignored, so callers can pass the currency-keyed lists before
            // anything has filled them.
            if (null == collection)
            {
                return;
            }
            // Binding synchronization must be registered on the UI dispatcher, so a call from any
            // other thread is marshalled there synchronously and only returns once registration is
            // done.
            if (System.Windows.Threading.Dispatcher.CurrentDispatcher != Application.Current.Dispatcher)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    BindingOperations.EnableCollectionSynchronization(collection, lockObject);
                }
                                                           );
            }
            else
            {
                BindingOperations.EnableCollectionSynchronization(collection, lockObject);
            }
        }

        public object GetPositionCollectionSyncLock()
        {
            return _PositionCollectionSynchronizationLock;
        }

        public object GetFundCollectionSyncLock()
        {
            return _FundCollectionSynchronizationLock;
        }

        public object GetAssetCollectionSyncLock()
        {
            return _AssetCollectionSynchronizationLock;
        }

        public object GetCreditCompactCollectionSyncLock()
        {
            return _CreditCompactCollectionSynchronizationLock;
        }

        #region 为UI线程绑定资产集合数据提供支撑

        /// <summary>
        /// 在UI线程使用相应的资产数据集合前必须先调用此接口
        /// </summary>
        public void DoEnableCollectionSynchronization()
        {
            if (_NeedDoEnableCollectionSynchronization)
            {
                // The flag is cleared before any registration, so a second call never registers
                // the same collections again. It is not locked, so two threads entering together
                // could both get past the check.
                _NeedDoEnableCollectionSynchronization = false;

                EnableCollectionSynchronization(_PositionCollection, _PositionCollectionSynchronizationLock);
                EnableCollectionSynchronization(_FundCollection, _FundCollectionSynchronizationLock);
                EnableCollectionSynchronization(_CreditCompactCollection, _CreditCompactCollectionSynchronizationLock);
                // These calls create the currency-keyed position and fund lists for keys "0" and
                // "2" if they are missing. The UI then binds to the same instances that OnDispatch
                // later reads.
                EnableCollectionSynchronization(GetPositionCollectionByMoney("0"), _PositionCollectionSynchronizationLock);
                EnableCollectionSynchronization(GetPositionCollectionByMoney("2"), _PositionCollectionSynchronizationLock);
                EnableCollectionSynchronization(GetFundCollectionByMoney("0"), _FundCollectionSynchronizationLock);
                EnableCollectionSynchronization(GetFundCollectionByMoney("2"), _FundCollectionSynchronizationLock);

                EnableCollectionSynchronization(_SubMDList, _MDListSynchronizationLock);
                EnableCollectionSynchronization(_SubMDSnapshotList, _MDListSynchronizationLock);

                // Each asset collection is created here only if no earlier code has created it.
                // Only a collection created in this call gets synchronization registered.
                if (null == _MainlandStockAssets)
                {
                    _MainlandStockAssets =
                        new AccountStockAssetCollection();
                    EnableCollectionSynchronization(_MainlandStockAssets, _AssetCollectionSynchronizationLock);
                }

                if (null == _MainlandCreditAssets)
                {
                    _MainlandCreditAssets =
                        new AccountCreditAssetCollection();
                    EnableCollectionSynchronization(_MainlandCreditAssets, _AssetCollectionSynchronizationLock);
                }

                if (null == _MainlandFutureAssets)
                {
                    _MainlandFutureAssets =
                        new AccountFutureAssetCollection();
                    EnableCollectionSynchronization(_MainlandFutureAssets, _AssetCollectionSynchronizationLock);
                }

                if (null == _MainlandOptionAssets)
                {
                    _MainlandOptionAssets =
                        new AccountOptionAssetCollection();
                    EnableCollectionSynchronization(_MainlandOptionAssets, _AssetCollectionSynchronizationLock);
                }

                if (null == _HKStockAssets)
                {
                    _HKStockAssets =
                        new AccountStockAssetCollection();
                    EnableCollectionSynchronization(_HKStockAssets, _AssetCollectionSynchronizationLock);
                }

                if (null == _OverseaAssets)
                {
                    _OverseaAssets =
                        new AccountOverseaFutureAssetCollection();
                    EnableCollectionSynchronization(_OverseaAssets, _AssetCollectionSynchronizationLock);
                }

                if (null == _EQDAssets)
                {
                    _EQDAssets =
                        new AccountEQDAssetCollection();
                    EnableCollectionSynchronization(_EQDAssets, _AssetCollectionSynchronizationLock);
                }

                if (null == _CYMERELAssets)
                {
                    _CYMERELAssets =
                        new AccountStockAssetCollection();
                    EnableCollectionSynchronization(_CYMERELAssets, _AssetCollectionSynchronizationLock);
                }

                if (null == _YLGESSAssets)
                {
                    _YLGESSAssets =
                        new AccountYLGESSAssetCollection();
                    EnableCollectionSynchronization(_YLGESSAssets, _AssetCollectionSynchronizationLock);
                }

                if (null == _EQDRMBAssetSummary)
                {
                    _EQDRMBAssetSummary =
                        new AccountEQDAssetSummaryCollection();
                    // The option summary collections share the position lock, not the asset lock.
                    // Any code that writes to them must take
                    // _PositionCollectionSynchronizationLock.
                    EnableCollectionSynchronization(_EQDRMBAssetSummary, _PositionCollectionSynchronizationLock);
                }

                if (null == _EQDHKDAssetSummary)
                {
                    _EQDHKDAssetSummary =
                        new AccountEQDAssetSummaryCollection();
                    EnableCollectionSynchronization(_EQDHKDAssetSummary, _PositionCollectionSynchronizationLock);
                }

                if (null == _EQDUSDAssetSummary)
                {
                    _EQDUSDAssetSummary =
                        new AccountEQDAssetSummaryCollection();
                    EnableCollectionSynchronization(_EQDUSDAssetSummary, _PositionCollectionSynchronizationLock);
                }

                if (null == _EQDAndSWAPRMBAssetSummary)
                {
                    _EQDAndSWAPRMBAssetSummary =
                        new AccountEQDAssetSummaryCollection();
                    EnableCollectionSynchronization(_EQDAndSWAPRMBAssetSummary, _PositionCollectionSynchronizationLock);
                }

                if (null == _SWAPAssets)
                {
                    _SWAPAssets =
                        new AccountSWAPAssetCollection();
                    EnableCollectionSynchronization(_SWAPAssets, _AssetCollectionSynchronizationLock);
                }

                if (null == _EQDAndSWAPFunds)
                {
                    _EQDAndSWAPFunds =
                        new AccountEQDAndSWAPFundCollection();
                    EnableCollectionSynchronization(_EQDAndSWAPFunds, _AssetCollectionSynchronizationLock);
                }
            }//end if (_NeedDoEnableCollectionSynchronization)
        }

        public ObservableCollection<object> GetPositionCollection()
        {
            return _PositionCollection;
        }

        public ObservableCollection<FundBaseViewModel> GetFundCollection()
        {
            return _FundCollection;
        }

        public ObservableCollection<object> GetPositionCollectionByMoney(string currency)
        {
            // Creating a missing list and returning an existing one both happen under
            // _ThreadMutext, so two threads asking for a new key get the same list. Reading or
            // changing the list's contents still requires the position lock.
            lock (_ThreadMutext)
            {
                ObservableCollection<object> priceCollection = null;
                if (_MoneyPositionCollectionMap.ContainsKey(currency))
                {
                    priceCollection = _MoneyPositionCollectionMap[currency];
                }
                else
                {
                    priceCollection = new ObservableCollection<object>();
                    _MoneyPositionCollectionMap[currency] = priceCollection;
                }

                return priceCollection;
            }
        }


        private ObservableCollection<FundBaseViewModel> GetFundCollectionByMoney(string currency)
        {
            // This works the same way as the position lookup, and the result is guarded by the
            // fund lock.
            lock (_ThreadMutext)
            {
                ObservableCollection<FundBaseViewModel> priceCollection = null;
                if (_MoneyFundCollectionMap.ContainsKey(currency))
                {
                    priceCollection = _MoneyFundCollectionMap[currency];
                }
                else
                {
                    priceCollection = new ObservableCollection<FundBaseViewModel>();
                    _MoneyFundCollectionMap[currency] = priceCollection;
                }

                return priceCollection;
            }
        }

        public ObservableCollection<AccountCreditCompactViewModel> GetCreditCompactCollection()
        {
            return _CreditCompactCollection;
        }

#if OTHER_VERSION // another version of the credit compact rows: one row per credit account carrying its cash (AccountCreditCompactViewModel.SECompactInfo, ModelAccount.acctDetail, which exist nowhere); CATSAssetAdapter.AcctPositionsAndFunds.cs builds the rows per contract (UpdateCreditCompacts)
        /// <summary>
        /// 更新信用账户相关资金
        /// </summary>
        private void UpdateCreditFundCollection()
        {
            CATSAccountInfoAdapter.GetAccountListCopy().Where(act => act.isCreditAccount)
                .ToList().ForEach(account =>
            { 
                {
                    //查找信用账户数据对象
                    AccountCreditCompactViewModel.SECompactInfo creditAccount = AccountCreditCompactViewModel.SECompactInfo.InvalidData;
                    // The lookup is done under the compact-list lock, but the cash fields are
                    // written after the lock is released.
                    lock (_CreditCompactCollectionSynchronizationLock)
                    {
                        creditAccount =
                            (from pos in _CreditCompactCollection
                             let acctInfo = pos as AccountCreditCompactViewModel.SECompactInfo
                             where account.account == acctInfo.account &&
                                   account.acctDetail.acctType == acctInfo.acctType
                             select pos)
                                .Cast<AccountCreditCompactViewModel.SECompactInfo>()
                                .FirstOrDefault();
                    }
                    if (null != creditAccount)
                    {
                        //可用资金=当前资金-冻结资金-冻结手续费
                        creditAccount.CanUseMoney = creditAccount.CurrentMoney - creditAccount.FrozenMoney - creditAccount.FrozenFee;
                        //可取资金=当前资金-上日可用资金-冻结资金-冻结手续费
                        if (CATSBizBase.IsLocalCreditAcct(account.acctDetail.acctType))
                        {
                            creditAccount.CanGetMoney = creditAccount.CurrentMoney - creditAccount.YesadjustableMarginAvlLC - creditAccount.FrozenMoney - creditAccount.FrozenFee;
                        }
                        else if (CATSBizBase.IsHLCreditAcct(account.acctDetail.acctType))
                        {
                            // For this account type, withdrawable cash is capped by both the
                            // current balance and the broker-reported withdrawable amount. With
                            // 1000 and 800, the result is 800.
                            creditAccount.CanGetMoney = Math.Min(creditAccount.CurrentMoney, creditAccount.CanWithdrawFunds);
                        }
                        else
                        {
                            creditAccount.CanGetMoney = creditAccount.CurrentMoney - creditAccount.YesadjustableMarginAvlLC - creditAccount.FrozenMoney - creditAccount.FrozenFee;
                        }
                    }
                }
            });
        }

        /// <summary>
        /// 更新信用账户综合数据
        /// </summary>
        private void UpdateCreditCompactCollection()
        {
            //创建一个表保存创建的index
            var existCompactKeys = new List<string>();
            //遍历信用账户
            CATSAccountInfoAdapter.GetAccountListCopy().Where(account => account.isCreditAccount)
                .ToList().ForEach(
                account =>
               {
                   lock (_CreditCompactCollectionSynchronizationLock)
                   {
                       existCompactKeys.Add(account.acctDetail.acctType + "\t" + account.account);
                       // An entry is added only when its key is missing, so existing view models
                       // and their bindings stay in place across dispatches.
                       if (!_CreditCompactCollection.Exists(item => item.Key == account.acctDetail.acctType + "\t" + account.account))
                       {
                           _CreditCompactCollection.Add(
                                new AccountCreditCompactViewModel()
                                {
                                    account = account,
                                    Key = account.acctDetail.acctType + "\t" + account.account,
                                }
                            );
                       }
                   }
               });
            //移除已经删除的账户
            lock (_CreditCompactCollectionSynchronizationLock)
            {
                // Entries whose account is no longer in the credit account list are removed. If
                // there are no credit accounts, the list is emptied.
                _CreditCompactCollection.RemoveAll(item => !existCompactKeys.Contains(item.Key));
            }
        }
#endif
        #endregion

        #region 核心方法，持仓调用CATS获取持仓头寸数据

        /// <summary>
        /// This returns a snapshot taken under the position lock, so callers can loop over it while
        /// updates change the live list. The items themselves are shared with that list.
        /// </summary>
        private IEnumerable<BasePositionViewModel> GetFundPositionListCopy(string acctType, String account, string currency)
        {
            //复制响应的集合
            ObservableCollection<object> priceCollection = GetPositionCollectionByMoney(currency);
            //复制响应的集合
            List<BasePositionViewModel> positionList = new List<BasePositionViewModel>();

            lock (_PositionCollectionSynchronizationLock)
            {
                foreach (var posItem in priceCollection)
                {
                    var pos = posItem as BasePositionViewModel;
                    // Items that are not position view models are skipped. A match needs both the
                    // account and the account type to be equal.
                    if (pos != null && pos.Account == account
                                    && pos.AccountType == acctType)
                    {
                        positionList.Add(pos);
                    }
                }
            }

            return positionList;
        }

        #endregion
    }
}
