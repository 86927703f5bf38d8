/*
 * Runs the multi-strategy portfolio trading screen and two optional background loops. The scan
 * loop reads an input directory. It stops portfolios named by .stop files and uploads and starts
 * portfolios described by .csv files. The output loop drains a queue of execution statistics into
 * a DBF file, adding each row's portfolio ID and component remark. Statistics enter the queue from
 * adapter static updates and from facade status changes, and repeats equal to the last queued row
 * are dropped. Both loops run only while the view is in its frame (_IsModelViewing) and auto-run
 * is switched on (_IsAutoRunningPortfolioEvent).
 */
using CATSBizManager_CSharp;
using MessageBoxUtils;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using WCATSCS.Utils;
using WCATSCS.Utils.CSVFile;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.NDbfReader;
using WCATSWPF.ViewModel.Trade.ScanOrder;

namespace WCATSWPF.ViewModel.Strategy
{
    /// <summary>
    /// Besides the background work, the view model groups instances by PortfolioID, sorts them by
    /// name, filters them with a debounced text filter and exports execution statistics to CSV.
    /// </summary>
    public class PortfolioExtendStrategyViewModel : StrategyCategoryViewModel, IFrameViewModelObserver
    {
        /// <summary>
        /// Used by CheckValidation to authorize trade accounts for consultant logins. AddedToFrame
        /// replaces it with a new instance the first time it creates the refresh timer.
        /// </summary>
        private ManagerAuthorizeViewModel AuthorizeInfo;
        /// <summary>
        /// Created lazily in AddedToFrame for consultant logins and reloads authorization every 10
        /// seconds. RemovedFromeFrame disables it and AddedToFrame enables it again.
        /// </summary>
        private DispatcherTimer _AuthorizeInfoRefreshTimer;

        /// <summary>
        /// Status codes written into DBF column 13 through ExeStatDBFRecord.Status.
        /// </summary>
        const int STATUS_RUNNING = 0;
        const int STATUS_PAUSED = 1;
        const int STATUS_STOPPED = 2;
        /// <summary>
        /// Last known status per algo instance ID. Filled by SetAlgoInstStatus on facade status
        /// events and lazily by GetAlgoInstStatus.
        /// </summary>
        private ConcurrentDictionary<String, int> algoInstStatus = new ConcurrentDictionary<string, int>();

        /// <summary>
        /// Init runs before IsTimeSort is set, so the privilege checks and thread starts happen
        /// during construction.
        /// </summary>
        public PortfolioExtendStrategyViewModel() : base(StrategyType.MultiStrategyTrade_Compose)
        {
            Init();
            IsTimeSort = false;
        }

        /// <summary>
        /// Static and initially signalled, so the first CSV file goes through at once. DoAutoStart
        /// waits up to one second on it before each file, and the StartAutoPortfolio callback
        /// signals it again. A timeout only logs a warning and the file is processed anyway, so
        /// this paces uploads without strictly serializing them.
        /// </summary>
        static AutoResetEvent allowSaveStartEvt = new AutoResetEvent(true);
        /// <summary>
        /// Holds the delegate passed to RegisterStaticUpdate, so the same handler instance stays
        /// referenced by this object.
        /// </summary>
        private EventHandler _StaticUpdateHandler;

        /// <summary>
        /// Each privilege is checked only once, at construction. The auto-trade privilege starts
        /// the file-scan loop. The DBF-out privilege hooks static updates and facade status changes
        /// and starts the DBF writer loop.
        /// </summary>
        private void Init()
        {
            AuthorizeInfo = new ManagerAuthorizeViewModel(CATSAccountInfoAdapter.GetCATSAccountInfo().ManagerID);
            if (IsAutoPortfolioTradeEnable)
            {
                StartAutoThreads();
            }

            if (IsDBFOutEnable)
            {
                _StaticUpdateHandler = PortfolioExtendStrategyViewModel_StaticUpdatedEvent;
                CATSHYExtendPortfolioAdapter.GetInstance().RegisterStaticUpdate(_StaticUpdateHandler);

                ((INotifyCollectionChanged)InstanceView.SourceCollection).CollectionChanged += (o, e) => {
                    if (e.NewItems != null && e.NewItems.Count > 0)
                    {
                        foreach (var i in e.NewItems)
                        {
                            ((PortfolioExtendInstanceViewModel)i).FacadeStatusChanged += item_FacadeStatusChanged;
                        }
                    }
                };

                // Existing instances are hooked under the view's SyncObject so the collection
                // cannot change while it is enumerated. A failed cast to
                // PortfolioExtendInstanceViewModel would throw here.
                lock (InstanceView.SyncObject)
                {
                    foreach (var o in InstanceView.SourceCollection)
                    {
                        ((PortfolioExtendInstanceViewModel)o).FacadeStatusChanged += item_FacadeStatusChanged;
                    }
                }

                // Starts the writer after the handlers are attached, so it can consume records
                // queued by them.
                StartDBFThread();
            }
        }

        /// <summary>
        /// Maps a facade status string to a status code: "1" gives running, "2" and "3" give
        /// paused, and "4" and "5" give stopped. Any other value, including null or an empty
        /// string, keeps the default of running. For example, "3" returns STATUS_PAUSED (1).
        /// </summary>
        private int ConvertFacadeStatus(String facde)
        {
            int retStatus = STATUS_RUNNING;
            switch (facde)
            {
                case "1":
                    retStatus = STATUS_RUNNING;
                    break;
                case "2":
                    retStatus = STATUS_PAUSED;
                    break;
                case "3":
                    retStatus = STATUS_PAUSED;
                    break;
                case "4":
                    retStatus = STATUS_STOPPED;
                    break;
                case "5":
                    retStatus = STATUS_STOPPED;
                    break;
            }

            return retStatus;
        }

        /// <summary>
        /// The sender is cast with as, so a sender of another type leaves instance null and the
        /// next line throws.
        /// </summary>
        private void item_FacadeStatusChanged(object sender, EventArgs e)
        {
            PortfolioExtendInstanceViewModel instance = sender as PortfolioExtendInstanceViewModel;
            SetAlgoInstStatus(instance.InstanceID, ConvertFacadeStatus(instance.FacadeStatus));
        }

        /// <summary>
        /// Treats the first status seen for an instance, or a status different from the stored one,
        /// as a change. On a change it re-queues every cached statistic of that instance with the
        /// new status, so the DBF receives rows carrying the new status even when no new statistics
        /// arrived. The check and the write are separate steps, not one atomic update.
        /// </summary>
        private void SetAlgoInstStatus(String instId, int status)
        {
            // Example: the first event for an instance always counts as a change, and a later "2"
            // after "3" does not, because both map to STATUS_PAUSED.
            bool bStatusChanged = (false == algoInstStatus.ContainsKey(instId) || (algoInstStatus[instId] != status));
            algoInstStatus[instId] = status;
            if (bStatusChanged)
            {
                CATSBizAlgoExecStaticUpdate algoExecStaticUpdateCache = null;
                //get existing execstat update cache and save status
                if (CATSBizManager.GetInstance().GetCatsAlgoManager().GetAlgoExecStaticUpdateCache(PortfolioCommon.BatchOrderFacadeID, instId, ref algoExecStaticUpdateCache))
                {
                    // The cache is fetched through a ref out-value and is used only when the call
                    // returns true. Each statistic still goes through the duplicate filter in
                    // SafeEnqueueDBFStat, and that filter now sees a different status.
                    algoExecStaticUpdateCache.m_ExecStaticDatas.Values.ToList().ForEach(stat => {
                        SafeEnqueueDBFStat(instId, stat, status);
                    });
                }
            }
        }

        /// <summary>
        /// Returns the cached status when present. Otherwise it looks the instance up through
        /// StrategyViewModelFactory, converts its facade status and caches the result. An unknown
        /// instance returns STATUS_RUNNING without caching, so the lookup is repeated on the next
        /// call.
        /// </summary>
        private int GetAlgoInstStatus(String instId)
        {
            if (algoInstStatus.ContainsKey(instId))
            {
                return algoInstStatus[instId];
            }
            else
            {
                var target = StrategyViewModelFactory.GetInstance().GetInstanceByID(instId) as PortfolioExtendInstanceViewModel;
                if (target != null)
                {
                    int status = ConvertFacadeStatus(target.FacadeStatus);
                    algoInstStatus[instId] = status;
                    return status;
                }
                else
                {
                    return STATUS_RUNNING;
                }
            }
        }

        /// <summary>
        /// Handles statistic pushes from CATSHYExtendPortfolioAdapter. It casts e to
        /// StaticUpdateEventArgs, which throws for any other argument type. Every statistic in the
        /// update is queued with the instance's current status, and SafeEnqueueDBFStat drops
        /// unchanged repeats.
        /// </summary>
        private void PortfolioExtendStrategyViewModel_StaticUpdatedEvent(object sender, EventArgs e)
        {
            var updateArgs = (CATSHYExtendPortfolioAdapter.StaticUpdateEventArgs)e;
            var staticUpdate = updateArgs.staticUpdate;
            WHelper.AppendEventLog(LogLevel.Debug, "====pubbed {0} execupdate", staticUpdate.m_ExecStaticDatas.Values.Count);

            staticUpdate.m_ExecStaticDatas.Values.ToList().ForEach(stat => {
                SafeEnqueueDBFStat(staticUpdate.m_strAlgoInstanceId, stat, GetAlgoInstStatus(staticUpdate.m_strAlgoInstanceId));
            });
        }


        private bool _IsAutoRunningPortfolio = false;
        /// <summary>
        /// Setting a new value notifies bindings and mirrors the flag into
        /// _IsAutoRunningPortfolioEvent, which releases or parks both background loops. Assigning
        /// the current value does nothing.
        /// </summary>
        public bool IsAutoRunningPortfolio
        {
            get { return _IsAutoRunningPortfolio; }
            set
            {
                if (_IsAutoRunningPortfolio != value)
                {
                    _IsAutoRunningPortfolio = value;
                    OnPropertyChanged("IsAutoRunningPortfolio");
                    if (_IsAutoRunningPortfolio)
                    {
                        _IsAutoRunningPortfolioEvent.Set();
                    }
                    else
                    {
                        _IsAutoRunningPortfolioEvent.Reset();
                    }
                }
            }
        }

        /// <summary>
        /// Visibility and enablement come from separate privilege checks, so the command can be
        /// visible but still refuse to start.
        /// </summary>
        public bool IsAutoPortfolioTradeVisible
        {
            get
            {
                return FuncPrivilegeConst.IsVisible(FuncPrivilegeConst.FUNC_AUTOPORTFOLIOTRADE);
            }
        }

        /// <summary>
        /// Both properties re-read the privilege on every access. Init uses them only once, to
        /// decide which loops to start.
        /// </summary>
        private bool IsAutoPortfolioTradeEnable => FuncPrivilegeConst.IsEnabled(FuncPrivilegeConst.FUNC_AUTOPORTFOLIOTRADE);

        private bool IsDBFOutEnable => FuncPrivilegeConst.IsEnabled(FuncPrivilegeConst.FUNC_AUTOPORTFOLIOTRADE_DBFOUT);

        private ICommand _AutoRunPortfolioCommand;

        /// <summary>
        /// Toggles auto-run. When it is off, the command checks the privilege and opens the
        /// parameter window. When it is on, the command switches auto-run off at once without any
        /// dialog.
        /// </summary>
        public ICommand AutoRunPortfolioCommand
        {
            get
            {
                if (_AutoRunPortfolioCommand == null)
                {
                    _AutoRunPortfolioCommand = new RelayCommand(
                        param =>
                        {
                            if (IsAutoRunningPortfolio == false)
                            {
                                //enable check
                                if (false == IsAutoPortfolioTradeEnable)
                                {
                                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_TheFunctionIsNotAuthorizedPleaseContactTheBusinessPersonnel"), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, MessageBoxImage.Warning);
                                    return;
                                }
                                // The continuation after the 50 ms delay runs on a pool thread, so
                                // the window is built inside a Dispatcher BeginInvoke on the UI
                                // thread.
                                Task.Delay(50).ContinueWith( x => {
                                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                    {
                                        var pe = new PortfolioExtendParamSaveViewModel(false, "");
                                        pe.ConfirmText = ResourcesHelper.GetResource("Res_Running");
                                        var window = new DefaultWindow
                                        {
                                            Title = ResourcesHelper.GetResource("Res_AutoScanParameters"),
                                            ShowInTaskbar = false,
                                            ResizeMode = ResizeMode.NoResize,
                                            WindowStartupLocation = WindowStartupLocation.CenterOwner,
                                            Owner = Application.Current.MainWindow,
                                            Width = 960,
                                            Height = 690,
                                            Content = pe
                                        };

                                        // The confirm handler does not close the window. Closing
                                        // happens only through RequestClose.
                                        pe.RequestClose += (a, b) => { window.Close(); };
                                        pe.ConfirmEvent += (a, b) =>
                                        {
                                            // Auto-run starts only if default parameters already
                                            // exist in the global system parameters; otherwise the
                                            // user is told and the flag stays off.
                                            if (IsDefaultParamsReady())
                                            {
                                                IsAutoRunningPortfolio = true;
                                            }
                                            else
                                            {
                                                WPFMessageBox.Show(ResourcesHelper.GetResource("Res_SinceNoDefaultParametersAreSetTheAutoScanFunctionWillNotBe"), ResourcesHelper.GetResource("Res_Remind"));
                                            }
                                        };

                                        // Modal, so the UI dispatcher stays in this dialog until
                                        // the window closes.
                                        window.ShowDialog();
                                    }));
                                });
                            }
                            else
                            {
                                IsAutoRunningPortfolio = false;
                            }
                        });
                }
                return _AutoRunPortfolioCommand;
            }
        }

        /// <summary>
        /// Calls CATSHYExtendPortfolioAdapter.DoStop for every instance whose PortfolioID matches,
        /// including several instances of the same portfolio. It runs while holding
        /// InstanceView.SyncObject, so the stops happen under that lock.
        /// </summary>
        private void AutoStopPortfolio(String portfolioID)
        {
            lock (InstanceView.SyncObject)
            {
                foreach (PortfolioExtendInstanceViewModel instance in InstanceView.SourceCollection)
                {
                    if (instance.PortfolioID == portfolioID)
                    {
                        CATSHYExtendPortfolioAdapter.DoStop(instance, null);
                    }
                }
            }
        }

        /// <summary>
        /// Returns true only when the exact key chkKey is present in GlobalSystemParam and some key
        /// contains sysparamHead. Because chkKey begins with sysparamHead, its presence satisfies
        /// both conditions.
        /// </summary>
        private static bool IsDefaultParamsReady()
        {
            const string sysparamHead = "WCATSCS.GUI.Strategy.Strategy.HYPortfolioOrder.HYPortfolioOrderSpecificAccountPopUp.";
            const string chkKey = "WCATSCS.GUI.Strategy.Strategy.HYPortfolioOrder.HYPortfolioOrderSpecificAccountPopUp.wComboBoxSimpleStrategeType"; //NOTE if this value is valid, means default param exists in file

            return GlobalHelper.GetInstance().GlobalSystemParam.ContainsKey(chkKey) && GlobalHelper.GetInstance().GlobalSystemParam.Keys.Any(x => x.Contains(sysparamHead));
        }

        /// <summary>
        /// Set by AddedToFrame and reset by RemovedFromeFrame. Both loops block on it at the top of
        /// each pass.
        /// </summary>
        private ManualResetEvent _IsModelViewing = new ManualResetEvent(false);
        /// <summary>
        /// Mirrors IsAutoRunningPortfolio. Both loops wait on it after _IsModelViewing.
        /// </summary>
        private ManualResetEvent _IsAutoRunningPortfolioEvent = new ManualResetEvent(false);
        /// <summary>
        /// Reset when a remark query starts and set when its result, a failure or an empty answer
        /// arrives. FillPortfolioCompRemarkAndPID blocks on it after a remark lookup misses.
        /// </summary>
        private ManualResetEvent remarkReadyEvent = new ManualResetEvent(false);

        /// <summary>
        /// Filled by SafeEnqueueDBFStat from event handlers and drained by the DBF writer loop.
        /// </summary>
        ConcurrentQueue<ExeStatDBFRecord> execStatqueue = new ConcurrentQueue<ExeStatDBFRecord>();
        /// <summary>
        /// Maps "portfolioId_acctType_acct_symbol_tradeSide" to a component remark. It is a plain
        /// Dictionary written from query callbacks and read by the DBF writer loop.
        /// </summary>
        Dictionary<String, String> portfolioCompToRemark = new Dictionary<String, String>();
        /// <summary>
        /// Portfolio IDs whose query returned no rows. InitPortfolioRemarks signals at once for
        /// these instead of querying again.
        /// </summary>
        HashSet<String> invalidPortfolioIds = new HashSet<string>();
        /// <summary>
        /// The last record queued for each ExeStatDBFRecord key. It is used only to drop an
        /// incoming statistic equal to what was already queued.
        /// </summary>
        ConcurrentDictionary<String, ExeStatDBFRecord> dbfStatCache = new ConcurrentDictionary<String, ExeStatDBFRecord>();

        /// <summary>
        /// One pending DBF row. AlgoInstId, Stat and Status are set when the record is queued.
        /// PortfolioId and Remark are filled on the writer thread just before the row is written.
        /// </summary>
        private class ExeStatDBFRecord
        {
            public String AlgoInstId { get; set; }
            public CATSBizManager_CSharp.CATSBizExecStatisDatas Stat { get; set; }
            public Int32 Status { get; set; }
            public String Remark { get; set; }
            public String PortfolioId { get; set; }
            
            /// <summary>
            /// The key is "{algoInstId}_{stat.GetDataKey()}", so each statistic line of an instance
            /// has its own cache slot.
            /// </summary>
            public static String GetKey(String algoInstId, CATSBizManager_CSharp.CATSBizExecStatisDatas stat)
            {
                return string.Format("{0}_{1}", algoInstId, stat.GetDataKey());
            }

            public String GetKey()
            {
                return GetKey(AlgoInstId, Stat);
            }

            /// <summary>
            /// True only when the instance ID, the status and every statistic field compared below
            /// match the stored record. Fields that are not compared do not affect the duplicate
            /// check.
            /// </summary>
            public bool IsDataEqual(String algoInstId, CATSBizManager_CSharp.CATSBizExecStatisDatas stat, Int32 status)
            {
                bool algoInstEqual = (algoInstId == AlgoInstId);
                bool statEqual = (stat.m_strAcctType == Stat.m_strAcctType)
                    && (stat.m_strAcct == Stat.m_strAcct)
                    && (stat.m_strSymbol == Stat.m_strSymbol)
                    && (stat.m_strTradeSide == Stat.m_strTradeSide)
                    && (stat.m_nTargetQty == Stat.m_nTargetQty)
                    && (stat.m_nOrderQty == Stat.m_nOrderQty)
                    && (stat.m_nFilledQty == Stat.m_nFilledQty)
                    && (stat.m_nPendingQty == Stat.m_nPendingQty)
                    && (stat.m_nCancelQty == Stat.m_nCancelQty)
                    && (stat.m_nRejectQty == Stat.m_nRejectQty)
                    && (stat.m_nOrderCnt == Stat.m_nOrderCnt)
                    && (stat.m_nCancelCnt == Stat.m_nCancelCnt)
                    && (stat.m_nFilledCnt == Stat.m_nFilledCnt)
                    && (stat.m_nPendingCnt == Stat.m_nPendingCnt)
                    && (stat.m_nRejectCnt == Stat.m_nRejectCnt)
                    && (stat.m_strRemark == Stat.m_strRemark)
                    && (stat.m_strLastOrderNo == Stat.m_strLastOrderNo)
                    && (stat.m_nLastOrderStatus == Stat.m_nLastOrderStatus)
                    && (stat.m_strLastOrderType == Stat.m_strLastOrderType)
                    && (stat.m_strLastError == Stat.m_strLastError);
                bool statusEqual = (status == Status);
                return algoInstEqual && statEqual && statusEqual;
            }
        }


        /// <summary>
        /// Loads component remarks for one portfolio into portfolioCompToRemark. It queries the
        /// portfolio and then, for each returned portfolio, its components. remarkReadyEvent is set
        /// after a component callback has stored its rows, or directly on a non-zero return code,
        /// an empty result or a known-invalid ID.
        /// </summary>
        private void InitPortfolioRemarks(String portfolioId)
        {
            // For a known-invalid ID the method signals without querying, so the waiting caller is
            // released at once.
            if (invalidPortfolioIds.Contains(portfolioId))
            {
                remarkReadyEvent.Set();
                return;
            }
            // Reset before querying so that a waiter blocks until this query's outcome instead of
            // passing on an earlier signal.
            remarkReadyEvent.Reset();
            try
            {
                CATSBizManager.GetInstance().GetCatsTrdManager().QueryCommonPortfolio(PortfolioCommon.BatchOrderFacadeID, portfolioId, x =>
                {
                    // A failed query signals without marking the ID invalid, so the next missing
                    // lookup for this portfolio queries again.
                    if (x.nRetCode != 0)
                    {
                        remarkReadyEvent.Set();
                        return;
                    }
                    // An empty result marks the ID invalid permanently for the life of this
                    // object.
                    if (x.retVal.Count == 0)
                    {
                        invalidPortfolioIds.Add(portfolioId);
                        remarkReadyEvent.Set();
                        return;
                    }
                    x.retVal.ForEach(p =>
                    {
                        CATSBizManager.GetInstance().GetCatsTrdManager().QueryCommonComponent(p.sPortfolioId, "", y =>
                        {
                            y.retVal.ForEach(c =>
                            {
                                // Expects sExtraParam shaped as "k:v,k:v"; a pair without a colon,
                                // a duplicate key or a missing acctType, acct or tradeSide key
                                // skips that component with an error log.
                                try
                                {
                                    var extraParams = c.sExtraParam.Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries).ToDictionary(r => r.Split(":".ToCharArray())[0], r => r.Split(":".ToCharArray())[1]);
                                    // The key layout must match the one built in
                                    // FillPortfolioCompRemarkAndPID. For example, portfolio "P1"
                                    // with acctType "1", acct "A01", symbol "600000.SH" and
                                    // tradeSide "B" gives "P1_1_A01_600000.SH_B".
                                    var componetKey = string.Format("{0}_{1}_{2}_{3}_{4}", p.sPortfolioId, extraParams["acctType"], extraParams["acct"], c.sSymbol, extraParams["tradeSide"]);
                                    // A later component with the same key overwrites the earlier
                                    // remark.
                                    portfolioCompToRemark[componetKey] = c.sRemark;
                                }
                                catch (Exception ex)
                                {
                                    WHelper.AppendEventLog(LogLevel.Error, "component extra param parse failed:{0}, {1}", c.sExtraParam, ex.Message);
                                }
                            });
                            remarkReadyEvent.Set();
                        }, 0);
                    });
                }, 0);
            }
            catch (CATSBizException cex)
            {
                WHelper.AppendEventLog(LogLevel.Debug, "Portfolio load failed![{0}]", cex.ErrorMsg);
                WHelper.AppendEventLog(LogLevel.Error, LogShowType.ConsoleEventMsgBox, "", "Failed to load combination list", "Failed to load combination list:{0},\r\n You need to log in again and try again. Click OK to exit the system ", cex.ErrorMsg);
                WPFMessageBox.Show(string.Format(ResourcesHelper.GetResource("Res_FailedToLoadCombinationList") + "{0},\r\n" + ResourcesHelper.GetResource("Res_YouNeedToLogInAgainAndTryAgainClickOKToExitTheSystem"), cex.ErrorMsg), ResourcesHelper.GetResource("Res_Remind"));
                Environment.Exit(1);
            }
        }

        /// <summary>
        /// Runs on the DBF writer thread. It finds the algo instance, reads its "portfolioId"
        /// parameter and looks up the remark by the composite key. On a miss it reloads that
        /// portfolio's remarks and blocks until remarkReadyEvent is set. If there is no instance or
        /// no portfolioId parameter, both fields are set to empty strings.
        /// </summary>
        private void FillPortfolioCompRemarkAndPID(ExeStatDBFRecord record)
        {
            var algoInst = CATSBizManager.GetInstance().GetCatsAlgoManager().GetAlgoInstanceExList(PortfolioCommon.BatchOrderFacadeID).Where(x => x.algoInstId == record.AlgoInstId).FirstOrDefault();
            string portfolioId = "";
            string remark = "";
            if (algoInst != null && algoInst.m_Params.ContainsKey("portfolioId"))
            {
                portfolioId = algoInst.m_Params["portfolioId"];
                // Built from the statistic's own account, symbol and side. In
                // InitPortfolioRemarks, acctType, acct and tradeSide come from the component's
                // extra parameters instead.
                var componetKey = string.Format("{0}_{1}_{2}_{3}_{4}", portfolioId, record.Stat.m_strAcctType, record.Stat.m_strAcct, record.Stat.m_strSymbol, record.Stat.m_strTradeSide);
                if (portfolioCompToRemark.ContainsKey(componetKey))
                {
                    remark = portfolioCompToRemark[componetKey];
                }
                else
                {
                    InitPortfolioRemarks(portfolioId);
                    // Writing to the DBF pauses here until the remark query signals.
                    remarkReadyEvent.WaitOne();
                    if (portfolioCompToRemark.ContainsKey(componetKey))
                    {
                        remark = portfolioCompToRemark[componetKey];
                    }
                }
            }
            record.PortfolioId = portfolioId;
            record.Remark = remark;
        }

        /// <summary>
        /// Queues a statistic for DBF output only if three checks pass. The algo instance must
        /// still be listed for the facade. Its invokeType parameter must be "auto_wpf" or "auto",
        /// so manually started instances are skipped. The statistic must also differ from the last
        /// record queued under the same key.
        /// </summary>
        private void SafeEnqueueDBFStat(String algoInstId, CATSBizManager_CSharp.CATSBizExecStatisDatas stat, Int32 status)
        {
            WHelper.AppendEventLog(LogLevel.Info, "=====enter SafeEnqueueDBFStat : {0}--{1}", algoInstId, status);
            var algoInst = CATSBizManager.GetInstance().GetCatsAlgoManager().GetAlgoInstanceExList(PortfolioCommon.BatchOrderFacadeID).FirstOrDefault(inst => (inst.algoInstId == algoInstId));
            if (algoInst == null)
            {
                WHelper.AppendEventLog(LogLevel.Error, "====no instance info, skipped:{0}", WHelper.DumpObjectSimple(stat));
                return;
            }
            string invokeType = WHelper.SafeGetValueFromDic(algoInst.m_Params, "invokeType");
            if ((invokeType != "auto_wpf") && (invokeType != "auto"))
            {
                WHelper.AppendEventLog(LogLevel.Info, "!!!!!!not auto invoke stat, skipped.invokeType = {0}", invokeType);
                return;
            }
            var key = ExeStatDBFRecord.GetKey(algoInstId, stat);
            // Uses ContainsKey followed by the indexer as two separate lookups. Any difference in
            // the compared fields or in the status lets the record through.
            if ((dbfStatCache.ContainsKey(key)) && (dbfStatCache[key].IsDataEqual(algoInstId, stat, status)))
            {
                WHelper.AppendEventLog(LogLevel.Info, "====duplicate stat skipped:{0}", WHelper.DumpObjectSimple(stat));
                return;
            }
            WHelper.AppendEventLog(LogLevel.Info, "===== ready SafeEnqueueDBFStat");
            var record = new ExeStatDBFRecord
            {
                AlgoInstId = algoInstId,
                Stat = stat,
                Status = status,
            };
            execStatqueue.Enqueue(record);
            WHelper.AppendEventLog(LogLevel.Info, "===== after enqueue SafeEnqueueDBFStat,size : {0}", execStatqueue.Count);
            // The cache is updated after enqueuing. A later call with the same data and status is
            // then dropped, while the same data with a new status is written again.
            dbfStatCache[key] = record;
        }

        /// <summary>
        /// Writes rows to the configured DBF file through a single lazily created instance. The
        /// file is opened when the static field is first initialized. A failed open throws, and
        /// because it happens in a static initializer it surfaces as a TypeInitializationException
        /// on that and every later access, which the writer loop logs.
        /// </summary>
        class ExeStatDBFHelper
        {
            static ExeStatDBFHelper instance = new ExeStatDBFHelper();
            public static ExeStatDBFHelper Instance() { return instance; }

            /// <summary>
            /// Native handle filled by DBF_Open and used for every field write and append.
            /// </summary>
            IntPtr libPtr = IntPtr.Zero;
            /// <summary>
            /// Column definitions read from the target file and passed to every
            /// DBF_SetField_TrimLength call.
            /// </summary>
            private readonly IColumn[] _columns;

            private ExeStatDBFHelper()
            {
                // Both the directory and the file name come from configuration and are resolved
                // against the application base directory.
                string dirPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, WHelper.GetConfigByKey("autoPortfolioOutputDir", ""));
                String destFile = Path.Combine(dirPath, WHelper.GetConfigByKey("autoPortfolioDBFFile", ""));
                _columns = DBFLib.GetDbfColumns(destFile);
                // A non-zero return from DBF_Open is treated as failure.
                if (DBFLib.DBF_Open(ref libPtr, destFile, 10) != 0)
                {
                    throw new Exception(ResourcesHelper.GetResource("Res_FailedToOpenTheDBFFilePleaseConfirmThatTheDBFFileExistsNoOther"));
                }
                WHelper.AppendEventLog(LogLevel.Debug, "dbf open success:{0}", destFile);
            }

            /// <summary>
            /// Fills field indexes 0 to 17 in a fixed order, then appends the row. The DBF's column
            /// order must match these indexes. The numbers are written with ToString, which formats
            /// doubles with the current culture.
            /// </summary>
            public void AppendRecord(ExeStatDBFRecord record)
            {
                DBFLib.DBF_SetField_TrimLength(libPtr, 0, record.PortfolioId, _columns);
                DBFLib.DBF_SetField_TrimLength(libPtr, 1, record.Stat.m_strAcctType, _columns);
                DBFLib.DBF_SetField_TrimLength(libPtr, 2, record.Stat.m_strAcct, _columns);
                DBFLib.DBF_SetField_TrimLength(libPtr, 3, record.Stat.m_strSymbol, _columns);
                DBFLib.DBF_SetField_TrimLength(libPtr, 4, record.Stat.m_strTradeSide, _columns);
                DBFLib.DBF_SetField_TrimLength(libPtr, 5, record.Stat.m_nTargetQty.ToString(), _columns);
                DBFLib.DBF_SetField_TrimLength(libPtr, 6, record.Stat.m_nOrderQty.ToString(), _columns);
                DBFLib.DBF_SetField_TrimLength(libPtr, 7, record.Stat.m_nFilledQty.ToString(), _columns);
                DBFLib.DBF_SetField_TrimLength(libPtr, 8, record.Stat.m_nCancelQty.ToString(), _columns);
                DBFLib.DBF_SetField_TrimLength(libPtr, 9, record.Stat.m_nRejectQty.ToString(), _columns);
                DBFLib.DBF_SetField_TrimLength(libPtr, 10, record.Stat.m_nOrderCnt.ToString(), _columns);
                DBFLib.DBF_SetField_TrimLength(libPtr, 11, record.Stat.m_dblOrderPrice.ToString(), _columns);
                DBFLib.DBF_SetField_TrimLength(libPtr, 12, record.Stat.m_dblAvgPrice.ToString(), _columns);
                DBFLib.DBF_SetField_TrimLength(libPtr, 13, record.Status.ToString(), _columns);
                DBFLib.DBF_SetField_TrimLength(libPtr, 14, record.Stat.m_strRemark, _columns);
                DBFLib.DBF_SetField_TrimLength(libPtr, 15, record.Remark, _columns);
                DBFLib.DBF_SetField_TrimLength(libPtr, 16, record.Stat.m_nLastOrderStatus.ToString(), _columns);
                DBFLib.DBF_SetField_TrimLength(libPtr, 17, record.Stat.m_strLastError, _columns);
                DBFLib.DBF_AppendRecord(libPtr);
            }
        }


        /// <summary>
        /// Handles each *.stop file that has not been renamed with a .read suffix. The file is
        /// marked done before the stop is issued, so it is not picked up again even if stopping
        /// throws. The file name without its extension is the portfolio ID; for example,
        /// "P001.stop" stops every instance of portfolio "P001".
        /// </summary>
        private void DoAutoStop(String fileDir)
        {
            //处理AutoStop文件
            Directory.GetFiles(fileDir, "*.stop", SearchOption.TopDirectoryOnly)
                .Where(x => !Path.GetFileName(x).EndsWith(".read"))
                .ToList().ForEach(x =>
                {
                    MarkFileDone(x, false);
                    String portfolioID = Path.GetFileNameWithoutExtension(x);
                    WHelper.AppendEventLog(LogLevel.Info, "auto trade: stop portfolio {0}", portfolioID);
                    AutoStopPortfolio(portfolioID);
                });
        }

        /// <summary>
        /// Renames a processed file to "[Error.]&lt;name&gt;.&lt;timestamp&gt;.read" so later scans
        /// skip it. If that name is taken, it adds an increasing index before ".read" and builds a
        /// fresh timestamp until the name is free. The "Error." prefix marks a file that failed
        /// validation.
        /// </summary>
        private static void MarkFileDone(string filePath, bool hasError)
        {
            var dir = Path.GetDirectoryName(filePath);
            var newName = $"{(hasError ? "Error." : "")}{(Path.GetFileName(filePath))}.{DateTime.Now.ToString("yyyyMMddHHmmssffff")}.read";
            var newPath = Path.Combine(dir, newName);
            int index = 1;
            while (File.Exists(newPath))
            {
                var name = $"{(hasError ? "Error." : "")}{Path.GetFileName(filePath)}.{DateTime.Now.ToString("yyyyMMddHHmmssffff")}.{index++}.read";
                newPath = Path.Combine(dir, name);
            }
            File.Move(filePath, newPath);
            WHelper.AppendEventLog(LogLevel.Info, "File {0} Add suffix read", filePath);
        }

        /// <summary>
        /// Reads every row and converts each one with ConvertToLine. If any row converts to null,
        /// for example because of a wrong column count, the whole file is rejected with null. The
        /// returned sequence is a lazy projection over the stored rows, so each enumeration by a
        /// caller runs ConvertToLine again.
        /// </summary>
        public static IEnumerable<PortfolioExtendAutoRunCSVLine> ReadPortfolioCSVFile(String filePath)
        {
            using (CSVReader reader = new CSVReader(filePath))
            {
                var lines = reader.Lines().ToList();
                if (lines != null)
                {
                    var strategyLines = lines.Select(tokens => PortfolioExtendAutoRunCSVLine.ConvertToLine(tokens));
                    foreach (var line in strategyLines)
                    {
                        if (line == null)
                        {
                            WHelper.AppendEventLog(LogLevel.Error, string.Format("Automatic combination of order documents {0} Wrong content: wrong number of columns included ", Path.GetFileName(filePath)));
                            return null;
                        }
                    }
                    return strategyLines;
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Returns false at the first line that fails a check. Lines that are null are skipped. An
        /// empty sequence returns true.
        /// </summary>
        public bool CheckValidation(IEnumerable<PortfolioExtendAutoRunCSVLine> lines)
        {
            bool isConsultant = CATSAccountInfoAdapter.GetCATSAccountInfo().IsConsultant;
            var accts = new HashSet<String>();
            foreach (PortfolioExtendAutoRunCSVLine line in lines)
            {
                if (line != null)
                {
                    if (isConsultant)
                    {
                        // A consultant login must be authorized for the account through
                        // AuthorizeInfo. Any other login must have the account logged in.
                        if (false == AuthorizeInfo.IsTradeAccountAuthorized(line.Account, line.AccountType))
                        {
                            return false;
                        }
                    }
                    else
                    {
                        if (false == WHelper.IsAccountLoggedIn(line.AccountType, line.Account))
                        {
                            return false;
                        }
                    }
                    // The symbol is checked after its exchange suffix is added and must resolve to
                    // a known commodity.
                    if (CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(WHelper.AppendExchange(line.Symbol, false)) == null)
                    {
                        return false;
                    }
                    if (line.Qty.IsInt() == false)
                    {
                        return false;
                    }
                    if (WHelper.TradesideToUIKey(line.TradeSide).Length <= 0)
                    {
                        return false;
                    }
                    if (line.BuyPrice.IsDouble() == false)
                    {
                        return false;
                    }
                    if (line.SellPrice.IsDouble() == false)
                    {
                        return false;
                    }
                    // Duplicate rows are rejected. For example, two lines that both give
                    // "1_A01_600000_B" make the whole file invalid.
                    var acctKey = $"{line.AccountType}_{line.Account}_{line.Symbol}_{line.TradeSide}";
                    if (accts.Contains(acctKey))
                    {
                        return false;
                    }
                    accts.Add(acctKey);
                }
            }
            return true;

        }

        /// <summary>
        /// Starts a saved portfolio using default parameters from a fresh
        /// PortfolioExtendParamSaveViewModel. The callback releases allowSaveStartEvt whatever the
        /// result, so the next CSV file can proceed.
        /// </summary>
        private static void StartAutoPortfolio(String portfolioID)
        {
            var paramView = new PortfolioExtendParamSaveViewModel(false, "");
            WHelper.AppendEventLog(LogLevel.Info, "==== Start ordering StartAutoPortfolio , ID:{0}", portfolioID);
            CATSHYExtendPortfolioAdapter.DoStartPortfolio(portfolioID, paramView.ParamViewModel, "1", true, (ret, msg) =>
            {
                allowSaveStartEvt.Set();
            });
        }
        /// <summary>
        /// Saves a portfolio whose ID and name are both saveID and whose remark marks it as made by
        /// auto-run, with one component per non-null line. It starts the portfolio only if the save
        /// succeeds. After a failed save nothing signals allowSaveStartEvt, so the next file waits
        /// the full one-second timeout.
        /// </summary>
        private static void UploadPortfolioAndAutoStart(String saveID, IEnumerable<PortfolioExtendAutoRunCSVLine> lines)
        {
            var portfolio = new PortfolioViewModel
            {
                CatsAcct = CATSBizManager_CSharp.CATSBizManager.GetInstance().GetCatsAcct(),
                PortfolioType = PortfolioCommon.MultiStrategyAlgoID,
                PortfolioId = saveID,
                PortfolioName = saveID,
                ExtraParam = string.Empty,
                Remark = "_temp_for_auto_portfolio_",
            };
            foreach (var line in lines)
            {
                if (line != null)
                {
                    portfolio.Componets.Add(new PortfolioExtendComponetViewModel
                    {
                        PortfolioId = saveID,
                        AccountType = line.AccountType,
                        Account = line.Account,
                        Symbol = WHelper.AppendExchange(line.Symbol, false),
                        Qty = line.Qty,
                        TradeSide = line.TradeSide,
                        BuyPrice = line.BuyPrice,
                        SellPrice = line.SellPrice,
                        Remark = line.Remark
                    });
                }
            }
            // A portfolio with no components is neither saved nor started, and only a log entry is
            // written.
            if (portfolio.Componets.Count > 0)
            {
                WHelper.AppendEventLog(LogLevel.Info, "==== Upload combination ，ID:{0},comNum:{1}", saveID, portfolio.Componets.Count);
                portfolio.SavePortfolio((ret, msg) =>
                {
                    if (ret == true)
                    {
                        StartAutoPortfolio(portfolio.PortfolioId);
                    }
                });
            }
            else
            {
                WHelper.AppendEventLog(LogLevel.Info, "==== The combination content is empty ，ID:{0},comNum:{1}", saveID, portfolio.Componets.Count);
            }
        }

        /// <summary>
        /// Returns the number of lines read, which DoAutoStart uses for pacing, even when the file
        /// failed validation. The file is renamed with the "Error." prefix unless it was valid and
        /// sent for upload. If an exception is thrown before MarkFileDone, the file keeps its name
        /// and is scanned again on the next pass.
        /// </summary>
        private int HandleAutoStartFile(String filePath)
        {
            int ret = 0;
            try
            {
                var fileName = Path.GetFileName(filePath);
                IEnumerable<PortfolioExtendAutoRunCSVLine> inputLines = ReadPortfolioCSVFile(filePath);
                bool bError = true;
                // Count() enumerates the lazy sequence, running ConvertToLine again for every row.
                if (inputLines != null && inputLines.Count() > 0)
                {
                    if (CheckValidation(inputLines))
                    {
                        bError = false;
                        //Write Log!
                        WHelper.AppendEventLog(LogLevel.Info, "Read to file {0} in total {1} Row data ", fileName, inputLines.Count());
                        // The portfolio ID is the file name without its extension, so "P001.csv"
                        // saves and starts portfolio "P001".
                        UploadPortfolioAndAutoStart(Path.GetFileNameWithoutExtension(filePath), inputLines);
                    }
                    else
                    {
                        WHelper.AppendEventLog(LogLevel.Error, string.Format("Automatic combination of order documents ({0}) Error, please check the content", fileName));
                    }
                }
                else
                {
                    WHelper.AppendEventLog(LogLevel.Error, string.Format("No files ordered from portfolio ({0}) A valid line was read", fileName));
                }
                ret = inputLines?.Count() ?? 0;
                MarkFileDone(filePath, bError);
            }
            catch (Exception ex)
            {
                WHelper.AppendEventLog(LogLevel.Error, string.Format("Processing group files {0} There is an exception:{1}", Path.GetFileName(filePath), ex.Message));
            }
            return ret;
        }

        /// <summary>
        /// Processes each *.csv file that has not been renamed with a .read suffix. Before each
        /// file it waits up to one second for the previous start callback. Once the running line
        /// total exceeds 1000, it sleeps one second and resets the total. For example, files of 600
        /// and then 500 lines give 1100, so a pause follows the second file.
        /// </summary>
        private void DoAutoStart(String fileDir)
        {
            int num = 0;
            var filePaths = Directory.GetFiles(fileDir, "*.csv", SearchOption.TopDirectoryOnly).Where(x => !Path.GetFileName(x).EndsWith(".read")).ToList();
            if (filePaths == null)
            {
                return;
            }
            foreach (var filePath in filePaths)
            {
                if (!allowSaveStartEvt.WaitOne(1000))
                {
                    WHelper.AppendEventLog(LogLevel.Warn, $"allowSaveStartEvt wait timeout");
                }
                num += HandleAutoStartFile(filePath);
                if (num > 1000)
                {
                    num = 0;
                    Thread.Sleep(1000);
                }
            }

        }

        /// <summary>
        /// Starts the file-scan loop on a task. Each pass waits for the view and auto-run gates,
        /// handles stop files before start files, and then sleeps. WaitOne without a timeout
        /// returns true when released, so the loop has no exit. An exception is logged and the pass
        /// ends early.
        /// </summary>
        private void StartAutoThreads()
        {
            Task.Factory.StartNew(() =>
            {
                while (_IsModelViewing.WaitOne())
                {
                    _IsAutoRunningPortfolioEvent.WaitOne();
                    try
                    {
                        var fileDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, WHelper.GetConfigByKey("autoPortfolioInputDir", ""));
                        DoAutoStop(fileDir);
                        DoAutoStart(fileDir);
                    }
                    catch (Exception ex)
                    {
                        WHelper.AppendEventLog(LogLevel.Error, string.Format("Exception in reading combination order process:{0}", ex.Message));
                    }
                    var intervalConfig = WHelper.GetConfigByKey("autoPortfolioScanIntervalMs", "");
                    if (intervalConfig.IsInt())
                    {
                        // The interval has a 100 ms floor. For example, "50" sleeps 100 ms, "500"
                        // sleeps 500 ms, and a non-integer value sleeps 100 ms.
                        Thread.Sleep(Math.Max(int.Parse(intervalConfig), (100)));
                    }
                    else
                    {
                        Thread.Sleep(100);
                    }
                }
            });

        }

        /// <summary>
        /// Starts the DBF writer loop. Each pass waits for both gates, then drains the whole queue.
        /// For each record it fills the portfolio ID and remark and appends the row. An exception
        /// ends the drain for that pass, and the record being handled is not re-queued; the
        /// remaining records wait for the next pass.
        /// </summary>
        private void StartDBFThread()
        {
            Task.Factory.StartNew(() =>
            {
                WHelper.AppendEventLog(LogLevel.Info, "====3333333");
                while (_IsModelViewing.WaitOne())
                {
                    WHelper.AppendEventLog(LogLevel.Info, "====444444");
                    _IsAutoRunningPortfolioEvent.WaitOne();
                    WHelper.AppendEventLog(LogLevel.Info, "====queue size:{0}", execStatqueue.Count);
                    try
                    {
                        WHelper.AppendEventLog(LogLevel.Info, "====55555");
                        int appendNum = 0;
                        while (!execStatqueue.IsEmpty)
                        {
                            ExeStatDBFRecord record;
                            if (execStatqueue.TryDequeue(out record))
                            {
                                appendNum++;
                                WHelper.AppendEventLog(LogLevel.Info, "====try append rec {0}", appendNum);
                                FillPortfolioCompRemarkAndPID(record);
                                WHelper.AppendEventLog(LogLevel.Info, "====after FillPortfolioCompRemarkAndPID");
                                ExeStatDBFHelper.Instance().AppendRecord(record);
                            }
                        }
                        WHelper.AppendEventLog(LogLevel.Info, "====66666");
                        if (appendNum > 0)
                        {
                            WHelper.AppendEventLog(LogLevel.Info, "wrote {0} records to dbf", appendNum);
                        }
                    }
                    catch (Exception ex)
                    {
                        WHelper.AppendEventLog(LogLevel.Info, "====77777");
                        WHelper.AppendEventLog(LogLevel.Error, LogShowType.ConsoleEventAlert, "Automatic combination order", "Exception in auto write DBF process", "{0}", ex.Message);
                    }

                    String intervalConfig = WHelper.GetConfigByKey("autoPortfolioOutputIntervalMs", "");
                    // The interval has a 10 ms floor. For example, "5" sleeps 10 ms, "200" sleeps
                    // 200 ms, and a non-integer value sleeps 100 ms.
                    Thread.Sleep(intervalConfig.IsInt() ? Math.Max(10, Convert.ToInt32(intervalConfig)) : 100);
                    WHelper.AppendEventLog(LogLevel.Info, "====888888");
                }
                WHelper.AppendEventLog(LogLevel.Info, "write dbf thread exited");
                WHelper.AppendEventLog(LogLevel.Info, "====99999999");
            });
        }

        /// <summary>
        /// Adds PortfolioID grouping only when the view has no grouping yet, so repeated calls do
        /// not stack levels.
        /// </summary>
        protected override void DoGroup()
        {
            lock (InstanceView.SyncObject)
            {
                if (InstanceView.GroupDescriptions.Count == 0)
                {
                    InstanceView.GroupDescriptions.Add(new PropertyGroupDescription("PortfolioID"));
                }
            }
        }

        /// <summary>
        /// Orders instances by PortfolioID, ascending when IsNameSort is true and descending
        /// otherwise. Both arguments are expected to be PortfolioExtendInstanceViewModel objects.
        /// </summary>
        public override int NameCompare(Object x, Object y)
        {
            PortfolioExtendInstanceViewModel instX = x as PortfolioExtendInstanceViewModel;
            PortfolioExtendInstanceViewModel instY = y as PortfolioExtendInstanceViewModel;
            if (IsNameSort.Value)
            {
                return instX.PortfolioID.CompareTo(instY.PortfolioID);
            }
            return instY.PortfolioID.CompareTo(instX.PortfolioID);
        }


        private ICommand _ExportStaticDatasCommand;
        /// <summary>
        /// The command is created on first access and then reused.
        /// </summary>
        public ICommand ExportStaticDatasCommand
        {
            get
            {
                if (_ExportStaticDatasCommand == null)
                {
                    _ExportStaticDatasCommand = new RelayCommand(param =>
                    {
                        ExportStaticDatasToCSV();
                    });
                }
                return _ExportStaticDatasCommand;
            }
        }

        /// <summary>
        /// Asks for a target file, then writes a 17-column header followed by one row for each
        /// execution statistic of each instance. After the writer is disposed, it offers to open
        /// the file in the shell's default program.
        /// </summary>
        private void ExportStaticDatasToCSV()
        {
            var dlg = new System.Windows.Forms.SaveFileDialog()
            {
                DefaultExt = "*.csv",
                AddExtension = true,
                Filter = "csv files|*.csv",
                OverwritePrompt = true,
                CheckPathExists = true,
                Title = ResourcesHelper.GetResource("Res_ExportAllExecutionStatistics"),
                FileName = string.Format("{0}_"+ResourcesHelper.GetResource("Res_PerformStatistics")+"_{1}", ResourcesHelper.GetResource("Res_MultiStrategyPortfolioTrading"), DateTime.Now.Date.ToShortDateString().Replace('/', '_')),
            };

            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK && dlg.FileName != null)
            {
                using (var writer = new CSVWriter(dlg.FileName))
                {
                    writer.WriteLine(new string[]{
                       ResourcesHelper.GetResource("Res_CombinationID"),
                       ResourcesHelper.GetResource("Res_AccountType"),
                       ResourcesHelper.GetResource("Res_Account"),
                       ResourcesHelper.GetResource("Res_Code"),
                       ResourcesHelper.GetResource("Res_Trade"),
                       ResourcesHelper.GetResource("Res_Kaiping"),
                       ResourcesHelper.GetResource("Res_TargetVolume"),
                       ResourcesHelper.GetResource("Res_OrderQuantity_WeiTuoLiang"),
                       ResourcesHelper.GetResource("Res_Volume"),
                       ResourcesHelper.GetResource("Res_Surplus"),
                       ResourcesHelper.GetResource("Res_NoOfOrderCancellation"),
                       ResourcesHelper.GetResource("Res_NoOfOrderRejection"),
                       ResourcesHelper.GetResource("Res_PendingQty"),
                       ResourcesHelper.GetResource("Res_NoOfOrders"),
                       ResourcesHelper.GetResource("Res_AvgPriceOfOrder"),
                       ResourcesHelper.GetResource("Res_AvgPrice"),
                       ResourcesHelper.GetResource("Res_News"),
                    }, false);

                    // The outer lock keeps the instance list stable. The inner lock does the same
                    // for each instance's statistics view while its rows are written.
                    lock (InstanceView.SyncObject)
                    {
                        foreach (PortfolioExtendInstanceViewModel vm in InstanceView.SourceCollection)
                        {
                            if (vm.ExecStatisDataView != null)
                            {
                                lock (vm.ExecStatisDataView.SyncObject)
                                {
                                    foreach (StrategyExecStatisDataViewModel item in vm.ExecStatisDataView.SourceCollection)
                                    {
                                        // Column order matches the header: portfolio, account
                                        // type, account, symbol, side, open/close, target,
                                        // ordered, filled, remaining, cancelled, rejected,
                                        // pending, order count, order price, average fill price
                                        // and message.
                                        writer.WriteLine(new string[]{
                                        vm.PortfolioID,
                                        item.AcctType,
                                        item.Acct,
                                        item.SymbolFull,
                                        ResourcesHelper.GetResource(WHelper.TradeSideToUIKey(item.Tradeside,item.AcctType)),
                                        WHelper.GetOpenCloseName(item.Tradeside,item.AcctType),
                                        item.TargetQty.ToString(),
                                        item.OrderQty.ToString(),
                                        item.FilledQty.ToString(),
                                        item.RemainQty.ToString(),
                                        item.CancelQty.ToString(),
                                        item.RejectQty.ToString(),
                                        item.PendingQty.ToString(),
                                        item.OrderCount.ToString(),
                                        item.OrderPrice.ToString(),
                                        item.AvgFilledPrice.ToString(),
                                        item.Message
                                    }, false);
                                    }
                                }
                            }
                        }
                    }
                }
                // Asked after the using block, so the file is already flushed and closed when it
                // is opened.
                if(MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_FileExportedSuccessfullyDoYouWantToOpenIt"), ResourcesHelper.GetResource("Res_Inquiry_XunWen"), MessageBoxButton.YesNo, true) == MessageBoxResult.Yes)
                {
                    // A failure to launch the file is ignored, and the export itself has already
                    // succeeded.
                    try
                    {
                        Process tempProcess = new Process();
                        tempProcess.StartInfo.FileName = dlg.FileName;
                        tempProcess.StartInfo.UseShellExecute = true;
                        tempProcess.Start();
                    }
                    catch (Exception)
                    {

                    }

                }
            }
        }

        private static ICommand _SwitchPortfolioIDGroupCommand;
        /// <summary>
        /// Static toggle for any bound collection. The parameter must be an object[] holding a
        /// string and an IEnumerable&lt;object&gt;; any other shape does nothing. If the
        /// collection's default view has grouping, all group levels are cleared. Otherwise
        /// PortfolioID grouping is added inside DeferRefresh, so the view refreshes only once.
        /// </summary>
        public static ICommand SwitchPortfolioIDGroupCommand
        {
            get
            {
                if (_SwitchPortfolioIDGroupCommand == null)
                {
                    _SwitchPortfolioIDGroupCommand = new RelayCommand(param =>
                    {
                        object[] args = (object[])param;
                        if (args != null && (args.Length == 2))
                        {
                            if (args[0] is String && args[1] is IEnumerable<object>)
                            {
                                IEnumerable<Object> iterSource = args[1] as IEnumerable<object>;
                                if (iterSource != null)
                                {
                                    ICollectionView CustomSourceView = CollectionViewSource.GetDefaultView(iterSource);
                                    if (CustomSourceView.GroupDescriptions.Count > 0)
                                    {
                                        CustomSourceView.GroupDescriptions.Clear();
                                    }
                                    else
                                    {
                                        using (CustomSourceView.DeferRefresh())
                                        {
                                            var groupDesc = new PropertyGroupDescription("PortfolioID");
                                            CustomSourceView.GroupDescriptions.Add(groupDesc);
                                        }
                                    }
                                }
                            }
                        }
                    });
                }
                return _SwitchPortfolioIDGroupCommand;
            }
        }

        private ICommand _SwitchPortfolioIDGroupCommandEx;

        /// <summary>
        /// Toggles a second grouping level on InstanceView. With exactly two levels it removes the
        /// one at index 1. With any other count it adds a PortfolioID level, so with no levels the
        /// first call adds a single level.
        /// </summary>
        public ICommand SwitchPortfolioIDGroupCommandEx
        {
            get
            {
                if (_SwitchPortfolioIDGroupCommandEx == null)
                {
                    _SwitchPortfolioIDGroupCommandEx = new RelayCommand(param =>
                    {
                        lock (InstanceView.SyncObject)
                        {
                            if (InstanceView.GroupDescriptions.Count == 2)
                            {
                                InstanceView.GroupDescriptions.RemoveAt(1);
                            }
                            else
                            {
                                var groupDesc = new PropertyGroupDescription("PortfolioID");
                                InstanceView.GroupDescriptions.Add(groupDesc);
                            }
                        }
                    });
                }
                return _SwitchPortfolioIDGroupCommandEx;
            }
        }

        /// <summary>
        /// For consultant logins, authorization is reloaded at once. On the first call the
        /// AuthorizeInfo is replaced and a 10-second refresh timer is created; later calls only
        /// re-enable that timer. Setting _IsModelViewing then releases both background loops.
        /// </summary>
        public void AddedToFrame()
        {
            if (CATSAccountInfoAdapter.GetCATSAccountInfo().IsConsultant)
            {
                AuthorizeInfo.LoadAuthorize(null);
                if (_AuthorizeInfoRefreshTimer == null)
                {
                    AuthorizeInfo = new ManagerAuthorizeViewModel(CATSAccountInfoAdapter.GetCATSAccountInfo().ManagerID);
                    _AuthorizeInfoRefreshTimer = new DispatcherTimer();
                    _AuthorizeInfoRefreshTimer.Interval = TimeSpan.FromSeconds(10);
                    _AuthorizeInfoRefreshTimer.Tick += (o, e) => { AuthorizeInfo.LoadAuthorize(null); };
                    _AuthorizeInfoRefreshTimer.Start();
                }
                else
                {
                    _AuthorizeInfoRefreshTimer.IsEnabled = true;
                }
            }
            _IsModelViewing.Set();
        }

        /// <summary>
        /// Pauses the authorization timer and closes the view gate. It also turns auto-run off and
        /// tells the user if auto-run had been on. Passes already running finish, and both loops
        /// then block at their next wait.
        /// </summary>
        public void RemovedFromeFrame()
        {
            if (_AuthorizeInfoRefreshTimer != null)
            {
                _AuthorizeInfoRefreshTimer.IsEnabled = false;
            }
            _IsModelViewing.Reset();
            //切换到其他模块时，停止自动下单
            var wasStart = IsAutoRunningPortfolio;
            IsAutoRunningPortfolio = false;
            if (wasStart)
            {
                WPFMessageBox.Show(ResourcesHelper.GetResource("Res_TheMultiOrderCombinationStrategyHasBeenTurnedOff"), ResourcesHelper.GetResource("Res_Remind"));
            }

        }
        /// <summary>
        /// Always allows the view to be removed.
        /// </summary>
        public bool PrevRemoveConfirm()
        {
            return true;
        }

        private String _FilterString = String.Empty;
        /// <summary>
        /// Each change records its time and enables the debounce timer. The view refreshes only
        /// after typing pauses, not on every keystroke.
        /// </summary>
        public String FilterString
        {
            get { return _FilterString; }
            set
            {
                if (_FilterString != value)
                {
                    _FilterString = value;
                    OnPropertyChanged("FilterString");
                    _LatestSymbolFilterTime = DateTime.Now;
                    OperateSymbolFilterTimer(true);
                }
            }
        }

        private DateTime _LatestSymbolFilterTime = DateTime.MinValue;
        private DispatcherTimer _SymbolFilterTimer = null;
        private object _TimerLock = new object();

        /// <summary>
        /// Creates the 20 ms timer on the first enable request and afterwards only switches
        /// IsEnabled. Each tick compares the Milliseconds part of the elapsed TimeSpan since the
        /// last edit with 300. When that value reaches 300, the tick refreshes InstanceView on the
        /// dispatcher under SyncObject and disables the timer.
        /// </summary>
        private void OperateSymbolFilterTimer(bool bEnable)
        {
            lock (_TimerLock)
            {
                if (_SymbolFilterTimer == null)
                {
                    if (bEnable)
                    {
                        _SymbolFilterTimer = new DispatcherTimer();
                        _SymbolFilterTimer.Interval = new TimeSpan(0, 0, 0, 0, 20);
                        _SymbolFilterTimer.Tick += (object sender, EventArgs arg) =>
                        {
                            if ((DateTime.Now - _LatestSymbolFilterTime).Milliseconds >= 300)
                            {
                                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    if (InstanceView != null)
                                    {
                                        lock (InstanceView.SyncObject)
                                        {
                                            InstanceView.Refresh();
                                        }
                                    }
                                }));
                                OperateSymbolFilterTimer(false);
                            }
                        };
                        _SymbolFilterTimer.Start();
                    }
                }
                else
                {
                    _SymbolFilterTimer.IsEnabled = bEnable;
                }
            }
        }

        /// <summary>
        /// An empty filter shows every instance. Otherwise it keeps instances whose PortfolioID
        /// contains the text, using String.Contains, which is an ordinal, case-sensitive match.
        /// </summary>
        protected override bool InstanceFilter(StrategyInstanceViewModel instance)
        {
            var pe = instance as PortfolioExtendInstanceViewModel;
            return string.IsNullOrEmpty(FilterString) || pe.PortfolioID.Contains(FilterString);
        }
    }
}
