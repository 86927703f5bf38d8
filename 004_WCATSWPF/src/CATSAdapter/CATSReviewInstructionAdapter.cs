/*
 * Keeps one shared, bindable list of review instructions in step with instruction pushes and
 * account changes. Pushed batches enter through the public OnDispatch, which merges each accepted
 * instruction into an ID-keyed dictionary and an observable collection under the collection's sync
 * lock; both hold the same view models. SubInstructions subscribes every sub account once and
 * hooks account events, which rebuild the list from a snapshot through Reset and then resubscribe
 * the affected account. Batches that contain New instructions raise NewInstructionsEvent and,
 * while sound is on, start a beep that repeats until no New instruction is left.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel;
using WCATSWPF.ViewModel.Mine;

namespace WCATSWPF.CATSAdapter
{
    public class CATSReviewInstructionAdapter
    {
        /// <summary>
        /// Raised once per pushed batch with every accepted instruction whose status is New after
        /// the merge, existing ones included; it fires after the collection lock is released, and
        /// Reset never raises it.
        /// </summary>
        public event Action<List<ReviewInstructionViewModel>> NewInstructionsEvent;

        private CATSReviewInstructionAdapter() { }

        private static Object _Mutext = new object();

        private static WeakReferenceEventWrapper _EventWrapper = new WeakReferenceEventWrapper();

        private static CATSReviewInstructionAdapter _Singleton;
        /// <summary>
        /// Created lazily on first read; the lock around the check and the creation keeps
        /// concurrent first reads from building two instances.
        /// </summary>
        public static CATSReviewInstructionAdapter Singleton
        {
            get
            {
                lock (_Mutext)
                {
                    if (_Singleton == null)
                    {
                        _Singleton = new CATSReviewInstructionAdapter();

                    }
                    return _Singleton;
                }
            }
        }

        /// <summary>
        /// Set once under _SubLock, so the first SubInstructions call subscribes and attaches the
        /// account event handlers; later calls skip both, which keeps handlers from being attached
        /// again on each call.
        /// </summary>
        private bool _HasDoSub = false;

        /// <summary>
        /// Maps instruction ID to the same view model object held in _Instructions; the two are
        /// changed together under the collection sync lock, and the map gives updates a direct
        /// lookup instead of a scan.
        /// </summary>
        private Dictionary<string, ReviewInstructionViewModel> _mapInstructions = new Dictionary<string, ReviewInstructionViewModel>();

        private ObservableCollection<ReviewInstructionViewModel> _Instructions = new ObservableCollection<ReviewInstructionViewModel>();

        private CollectionSynchronization _Sync = new CollectionSynchronization();

        /// <summary>
        /// Makes DoEnableCollectionSynchronization act on its first call only; repeated calls do
        /// nothing.
        /// </summary>
        private bool _NeedDoEnableCollectionSynchronization = true;

        public void DoEnableCollectionSynchronization()
        {
            if (_NeedDoEnableCollectionSynchronization)
            {
                _NeedDoEnableCollectionSynchronization = false;
                _Sync.DoEnableCollectionSynchronization(_Instructions);
            }
        }

        public object GetCollectionSyncLock()
        {
            return _Sync.GetCollectionSyncLock();
        }

        private DispatcherTimer _PlaySoundTimer;

        /// <summary>
        /// Time of the last beep; PlaySound compares the current time against it to allow at most
        /// one beep per second.
        /// </summary>
        private DateTime PrevSoundPlayTime { get; set; } = DateTime.MinValue;

        /// <summary>
        /// Static switch set by OpenSoundPlay and CloseSoundPlay, read when a batch with New
        /// instructions arrives.
        /// </summary>
        private static bool IsPlaySound { get; set; } = false;

        /// <summary>
        /// A null or empty batch returns at once, with no events and no refresh.
        /// </summary>
        public void OnDispatch(Dictionary<string, ReviewInstruction> instructionMap)
        {
            if (instructionMap == null || instructionMap.Count == 0)
            {
                return;
            }

            List<ReviewInstructionViewModel> vmlstNew = null;
            // The per-instruction overload does not lock, so the whole batch is merged while this
            // lock is held, keeping the map and the collection consistent for the getters that
            // take the same lock.
            lock (_Sync.GetCollectionSyncLock())
            {
                foreach (var instruction in instructionMap.Values)
                {
                    ReviewInstructionViewModel vm = null;
                    if (OnDispatch(instruction, ref vm))
                    {
                        if (vm?.Status == ReviewInstructionStatus.New)
                        {
                            if (vmlstNew == null)
                            {
                                vmlstNew = new List<ReviewInstructionViewModel>();
                            }
                            vmlstNew.Add(vm);
                        }
                    }
                }
            }

            // Sound and the event run after the lock is released; a batch with no New instruction
            // skips both.
            if (vmlstNew != null && vmlstNew.Count > 0)
            {
                if (IsPlaySound)
                {
                    PlaySound();
                    // The timer is created and toggled through the application dispatcher, so the
                    // DispatcherTimer is built on that dispatcher's thread even when the push
                    // arrives on another thread.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        EnablePlaySoundTimer(true);
                    }));
                }
                NewInstructionsEvent?.Invoke(vmlstNew);
            }
            // Refresh handlers are told after every non-empty batch, even when every instruction
            // failed the account check.
            _EventWrapper.DoHandler(null, new EventArgs());
        }

        /// <summary>
        /// Merges one instruction and returns true with vmRet set when it passes the account check;
        /// returns false and leaves vmRet untouched for null or rejected input. Callers must hold
        /// the collection sync lock.
        /// </summary>
        private bool OnDispatch(ReviewInstruction instruction, ref ReviewInstructionViewModel vmRet, bool reset = false)
        {
            if (instruction == null)
            {
                return false;
            }

            // An instruction is accepted when its account is valid; otherwise only a manager may
            // see it, and only for the special account type or a consultant login account.
            // DoSubInstructions applies the same rule before subscribing.
            if (!CATSAccountInfoAdapter.IsAccountValide(instruction.acct, instruction.acctType))
            {
                if (!CATSAccountInfoAdapter.GetCATSAccountInfo().IsManager || !(CATSBizBase.IsEQDAcctSpecial(instruction.acctType) || CATSAccountInfoAdapter.IsConsultantLoginAccount(instruction.acctType, instruction.acct)))
                {
                    return false;
                }
            }

            ReviewInstructionViewModel vm = null;
            if (_mapInstructions.TryGetValue(instruction.instID, out vm))
            {
                CopyInstruction(instruction, vm);
                // Only New instructions stay editable; any other status also clears the selection.
                vm.IsCurrentEditable = vm.Status == ReviewInstructionStatus.New;
                if (!vm.IsCurrentEditable)
                {
                    vm.IsSelected = false;
                }
                else
                {
                    // During Reset an existing New item keeps its current selection, while a live
                    // push selects it again.
                    if (!reset)
                    {
                        vm.IsSelected = true;
                    }
                }
            }
            else
            {
                // A first-seen instruction is selected exactly when it is New.
                vm = new ReviewInstructionViewModel();
                CopyInstruction(instruction, vm);
                vm.IsCurrentEditable = vm.Status == ReviewInstructionStatus.New;
                vm.IsSelected = vm.IsCurrentEditable;
                _mapInstructions[vm.InstID] = vm;
                // 默认最新的再最前端
                _Instructions.Insert(0, vm);
            }
            vmRet = vm;
            return true;
        }

        /// <summary>
        /// One-time setup; the account event handlers below each start with Reset, so the list is
        /// rebuilt from the snapshot before the affected account is subscribed again.
        /// </summary>
        private void DoSubInstructions()
        {
            lock (_SubLock)
            {
                if (!_HasDoSub)
                {
                    _HasDoSub = true;
                    DoSubInstructions(CATSBizManager.GetInstance().GetCatsAcctManager().GetSubAcctList());

                    // 自己维护账号 当前账户变更的事件
                    GlobalHelper.GetInstance().AccountVerified += (sender, e) =>
                    {
                        Reset();
                        List<CATSSubAcct> subAccts = new List<CATSSubAcct>();
                        subAccts.Add(((GlobalHelper.AccountEventArgs)e).Account);
                        DoSubInstructions(subAccts);
                    };
                    // 自己维护账号 账号被添加 被移除的事件
                    GlobalHelper.GetInstance().AccountAdded += (sender, e) =>
                    {
                        Reset();
                        List<CATSSubAcct> subAccts = new List<CATSSubAcct>();
                        subAccts.Add(((GlobalHelper.AccountEventArgs)e).Account);
                        DoSubInstructions(subAccts);
                    };
                    // Removal, unauthorizing and logout only rebuild the list; the account check
                    // inside Reset then drops instructions whose account no longer qualifies.
                    GlobalHelper.GetInstance().AccountRemoved += (sender, e) =>
                    {
                        Reset();
                    };

                    // 第三方账号授权，解除授权处理逻辑
                    GlobalHelper.GetInstance().AccountAuthorized += (sender, e) =>
                    {
                        Reset();
                        List<CATSSubAcct> subAccts = new List<CATSSubAcct>();
                        subAccts.Add(((GlobalHelper.AccountEventArgs)e).Account);
                        DoSubInstructions(subAccts);
                    };
                    GlobalHelper.GetInstance().AccountUnAuthorized += (sender, e) =>
                    {
                        Reset();
                    };
                    GlobalHelper.GetInstance().AccountUnlogined += (sender, e) =>
                    {
                        Reset();
                    };
                }
            }
        }

        private object _SubLock = new object();

        /// <summary>
        /// Subscribes each qualifying account through the trade manager; pushes go to
        /// CATSAsyncCallbackHandler.BizSubReviewInstructionCallback, and the completion callback
        /// only logs the return code and message.
        /// </summary>
        private void DoSubInstructions(List<CATSSubAcct> subAccts)
        {
            // The try wraps the whole ForEach, so a CATSBizException on one account stops the
            // accounts after it in the list.
            try
            {
                subAccts.ForEach(subAcct =>
                {
                    if (CATSAccountInfoAdapter.IsAccountValide(subAcct.acct, subAcct.acctType) || (CATSAccountInfoAdapter.GetCATSAccountInfo().IsManager && (CATSBizBase.IsEQDAcctSpecial(subAcct.acctType) || CATSAccountInfoAdapter.IsConsultantLoginAccount(subAcct.acctType, subAcct.acct))))
                    {
                        WHelper.AppendEventLog(LogLevel.Info, "Biz SubReviewInstrucion: " + subAcct.acctType + "_" + subAcct.acct);
                        CATSBizManager.GetInstance().GetCatsTrdManager().SubReviewInstrucion(subAcct.acctType, subAcct.acct,  CATSAsyncCallbackHandler.BizSubReviewInstructionCallback, cb =>
                        {
                            WHelper.AppendEventLog(LogLevel.Debug, "Biz SubReviewInstrucion CB:{0}_{1}_{2}_{3}", subAcct.acctType, subAcct.acct, cb.nRetCode, cb.sErrorMsg);
                        });
                    }
                });
            }
            catch (CATSBizException ex)
            {
                WHelper.AppendEventLog(LogLevel.Error, $"Biz SubReviewInstruction Exception: {ex.ErrorCode}_{ex.ErrorMsg}");
            }
        }

        private void CopyInstruction(ReviewInstruction instruction, ReviewInstructionViewModel vm)
        {
            vm.Acct = instruction.acct;
            vm.AcctType = instruction.acctType;
            vm.CatsAcct = instruction.catsAcct;
            vm.InstID = instruction.instID;
            vm.InstType = instruction.instType;
            vm.Status = instruction.status;
            vm.Symbol = instruction.symbol;
            vm.Qty = instruction.qty;
            vm.TradeSide = instruction.tradeSide;
            vm.Price = instruction.price;
        }

        /// <summary>
        /// Rebuilds the list from the trade manager's snapshot by re-merging every snapshot
        /// instruction with reset set, then drops entries whose ID was not accepted. For example,
        /// with A and B listed and a snapshot of B and C where C fails the account check, the
        /// accepted set is {B}, so A is removed and C is not added.
        /// </summary>
        private void Reset()
        {
            WHelper.AppendEventLog(LogLevel.Info, "Reset ReivewInstructions");
            ISet<string> existKeys = new HashSet<string>();
            lock (_Sync.GetCollectionSyncLock())
            {
                IList<ReviewInstruction> instructionLst = CATSBizManager.GetInstance().GetCatsTrdManager().GetReviewInstructionCopy();
                ReviewInstructionViewModel vm = null;
                foreach (var instruction in instructionLst)
                {
                    if (OnDispatch(instruction, ref vm, true))
                    {
                        existKeys.Add(instruction.instID);
                    }
                }

                // 移除指令
                WHelper.RemoveDicAll(_mapInstructions, (k, v) => !existKeys.Contains(k));
                _Instructions.RemoveAll(x => !existKeys.Contains(x.InstID));

            }
            WHelper.AppendEventLog(LogLevel.Info, "Reset ReivewInstructions done");
            // Reset raises only the refresh event; it plays no sound and does not raise
            // NewInstructionsEvent.
            _EventWrapper.DoHandler(null, new EventArgs());
        }

        /// <summary>
        /// Returns a copy taken under the lock, so callers can enumerate it while pushes keep
        /// changing the collection.
        /// </summary>
        public List<ReviewInstructionViewModel> GetNewInstructions()
        {
            lock (_Sync.GetCollectionSyncLock())
            {
                return _Instructions.Where(x => x.Status == ReviewInstructionStatus.New).ToList();
            }
        }

        /// <summary>
        /// Subscribes on first use and returns the live collection itself, unlike GetInstructions,
        /// which copies it under the lock.
        /// </summary>
        public IEnumerable<ReviewInstructionViewModel> SubInstructions()
        {
            DoSubInstructions();
            return _Instructions;
        }

        public List<ReviewInstructionViewModel> GetInstructions()
        {
            lock (_Sync.GetCollectionSyncLock())
            {
                return _Instructions.ToList();
            }
        }


        /// <summary>
        /// Handlers are kept by the static wrapper and called with a null sender after each
        /// non-empty push and each Reset.
        /// </summary>
        public static void RegisterWeakRefreshEvent(EventHandler handler)
        {
            _EventWrapper.RegisterHandler(handler);
        }

        public static void UnRegisterWeakRefreshEvent(EventHandler handler)
        {
            _EventWrapper.UnRegisterHandler(handler);
        }

        private void PlaySound()
        {
            DateTime curTime = DateTime.Now;
            // Throttles beeps to one per second: calls at 0 ms, 400 ms and 1200 ms beep at 0 and
            // 1200, since 400 ms is not more than 1000 ms after the last beep.
            if ((curTime - PrevSoundPlayTime).TotalMilliseconds > 1000)
            {
                PrevSoundPlayTime = curTime;
                // The throttle time is updated at once on the calling thread; only the beep itself
                // is posted to the dispatcher.
                Application.Current.Dispatcher.BeginInvoke(new Action(() => {
                    System.Media.SystemSounds.Beep.Play();
                }));
            }
        }

        /// <summary>
        /// 2000ms 慢轮询 核对是否还需要播放声音
        /// </summary>
        /// <param name="bEnable"></param>
        private void EnablePlaySoundTimer(bool bEnable)
        {
            // The timer is built only on the first enable; after that, enabling and disabling just
            // flip IsEnabled. Disabling before any timer exists does nothing.
            if (_PlaySoundTimer == null)
            {
                if (bEnable)
                {
                    _PlaySoundTimer = new DispatcherTimer();
                    _PlaySoundTimer.Interval = TimeSpan.FromMilliseconds(2000);
                    _PlaySoundTimer.Tick += new EventHandler((sender,arg)=> {
                        lock (_Sync.GetCollectionSyncLock())
                        {
                            // Each tick beeps, through the one-second throttle, while any New
                            // instruction remains; once none is left the timer stops itself, and a
                            // later batch with New items restarts it.
                            if (_Instructions.FirstOrDefault(x => x.Status == ReviewInstructionStatus.New) != null)
                            {
                                PlaySound();
                                return;
                            }
                            else
                            {
                                EnablePlaySoundTimer(false);
                            }
                        }
                    });
                    _PlaySoundTimer.Start();
                }
            }
            else
            {
                _PlaySoundTimer.IsEnabled = bEnable;
            }
        }

        /// <summary>
        /// Turning sound on does not start the timer; beeping begins with the next batch that holds
        /// a New instruction.
        /// </summary>
        public static void OpenSoundPlay()
        {
            IsPlaySound = true;
        }

        public static void CloseSoundPlay()
        {
            IsPlaySound = false;
            // The tick does not read IsPlaySound, so the repeat timer has to be stopped here as
            // well.
            Singleton.EnablePlaySoundTimer(false);
        }
    }
}
