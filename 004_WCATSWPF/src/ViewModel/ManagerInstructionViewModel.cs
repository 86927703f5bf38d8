/*
 * The manager's instruction review screen. It shows a shared instruction collection through a
 * filtered live view, and lets a manager confirm or reject the selected instructions by command or
 * by Ctrl+F1 and Ctrl+F2. It can also auto-reject new instructions that fail black or white list
 * checks and auto-confirm the remaining ones that belong to chosen accounts. The constructor reads
 * settings and starts Init, which loads the lists when the feature is enabled and then builds the
 * view and selection manager on the dispatcher. Property changes persist toggles and re-evaluate
 * auto handling, and every confirm or reject ends in ConfirmInstructions, which sends only
 * untouched New items to the server.
 */
using CATSBizManager_CSharp;
using MessageBoxUtils;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Threading;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Base;
using WCATSWPF.ViewModel.Mine;
using WCATSWPF.ViewModel.Trade;
using static System.Ui_zh_Hans;

namespace WCATSWPF.ViewModel
{
    public class ManagerInstructionViewModel : CloseableViewModel
    {
        private ICommand _ConfirmCommand;
        public ICommand ConfirmCommand
        {
            get
            {
                if (_ConfirmCommand == null)
                {
                    // Has no CanExecute, so it can always run; manager and list-readiness checks
                    // happen inside ConfirmInstructionsEx instead.
                    _ConfirmCommand = new RelayCommand((param) =>
                    {
                        WHelper.AppendEventLog(LogLevel.Debug, "Instruction Confirm Command");

                        // Passing true makes ConfirmInstructionsEx reject any selected instruction
                        // that fails an active black or white list check, instead of confirming
                        // it.
                        ConfirmInstructionsEx(SelectionManager.GetSelectedItems<ReviewInstructionViewModel>(), ReviewInstructionStatus.Confirmed, true);
                    });
                }

                return _ConfirmCommand;
            }
        }

        private ICommand _RejectCommand;
        public ICommand RejectCommand
        {
            get
            {
                if (_RejectCommand == null)
                {
                    _RejectCommand = new RelayCommand((param) =>
                    {
                        WHelper.AppendEventLog(LogLevel.Debug, "Instruction Reject Command");

                        // The true flag has no effect for a rejection, because
                        // ConfirmInstructionsEx only runs list checks when the status is not
                        // Rejected; every selected item goes straight to rejection.
                        ConfirmInstructionsEx(SelectionManager.GetSelectedItems<ReviewInstructionViewModel>(), ReviewInstructionStatus.Rejected, true);
                    });
                }

                return _RejectCommand;
            }
        }

        private ICommand _SetBlackListCommand;
        public ICommand SetBlackListCommand
        {
            get
            {
                if (_SetBlackListCommand == null)
                {
                    _SetBlackListCommand = new RelayCommand((param) =>
                    {
                        var vm = new BlackListSetViewModel();
                        // The dialog gets its own list, either a fresh empty one when none is
                        // loaded or a ToList copy, so edits stay out of BWMng until ConfirmEvent
                        // applies them.
                        vm.BlackList = BWMng.BlackList == null ? new List<BlackItem>() : BWMng.BlackList.ToList();
                        vm.IsUseBlackList = IsUseBlackList;
                        var window = new DefaultWindow()
                        {
                            Title = Res_SetBlacklist,
                            WindowStartupLocation = WindowStartupLocation.CenterOwner,
                            ShowInTaskbar = true,
                            Owner = Application.Current.MainWindow,
                            Padding = new Thickness(0, 0, 0, 0),
                            Width = 500,
                            Height = 600,
                            Content = vm,
                            ResizeMode = ResizeMode.NoResize,
                        };

                        // The window is modeless and only the view model's close request closes
                        // it.
                        vm.RequestClose += (o, e) =>
                        {
                            window.Close();
                        };

                        // Assigning IsUseBlackList fires PropertyChanged, which saves the flag as
                        // a system parameter and re-runs UpdateAutoConfirmNewInstructions, even
                        // when the list itself is unchanged.
                        vm.ConfirmEvent += async (o, e) =>
                        {
                            IsUseBlackList = vm.IsUseBlackList;
                            if (vm.HasChange)
                            {
                                // The local list is replaced before the upload is attempted, so a
                                // failed upload leaves the local copy changed while the server may
                                // still hold the old list.
                                BWMng.UpdateBlackList(vm.BlackList);
                                var ret = await BWMng.ResetUploadBlackList(vm.BlackList);
                                // The await can resume off the UI thread, so the result message is
                                // marshalled back to the application dispatcher.
                                await Application.Current.Dispatcher.BeginInvoke(() =>
                                {
                                    if (ret.nRetCode == 0)
                                    {
                                        WPFMessageBox.Show(Res_BlackListIsUpdatedSuccessfully, Res_Remind);
                                    }
                                    else
                                    {
                                        // A non-zero nRetCode means the upload failed; the
                                        // server's error text is shown together with a warning
                                        // about the server list's state.
                                        WPFMessageBox.Show($"{Res_BlacklistSynchronizationToServerFailed}{ret.sErrorMsg}\r\n{Res_TheBlacklistOfTheServerMayBeInAnIncorrectStatePleaseMakeSureThe}", Res_Remind);
                                    }
                                });
                            }
                        };

                        window.Show();
                    }, (param) => !IsQueryingBlackWhiteList);
                }

                return _SetBlackListCommand;
            }
        }

        private ICommand _SetWhiteListCommand;
        public ICommand SetWhiteListCommand
        {
            get
            {
                if (_SetWhiteListCommand == null)
                {
                    _SetWhiteListCommand = new RelayCommand((param) =>
                    {
                        var vm = new WhiteListSetViewModel();
                        // Each WhiteItem is copied into an editable WhiteItemEx; the forbidden
                        // trade side is rebuilt from its text form rather than copied as a field.
                        vm.WhiteList.AddRange(BWMng.WhiteList == null ? new List<WhiteListSetViewModel.WhiteItemEx>() : BWMng.WhiteList.Select(x =>
                        {
                            var ret = new WhiteListSetViewModel.WhiteItemEx()
                            {
                                SubAcctType = x.SubAcctType,
                                SubAcct = x.SubAcct,
                                Symbol = x.Symbol,
                                LongLimitQty = x.LongLimitQty,
                                ShortLimitQty = x.ShortLimitQty,
                            };
                            ret.SetForbiddenTradeSide(x.ForbiddenTradeSideText);
                            return ret;
                        }).ToList());
                        vm.IsUseWhiteList = IsUseWhiteList;
                        var window = new DefaultWindow()
                        {
                            Title = Res_SetUpWhiteList,
                            WindowStartupLocation = WindowStartupLocation.CenterOwner,
                            ShowInTaskbar = true,
                            Owner = Application.Current.MainWindow,
                            Padding = new Thickness(0, 0, 0, 0),
                            Width = 600,
                            Height = 600,
                            Content = vm,
                            ResizeMode = ResizeMode.NoResize,
                        };

                        vm.RequestClose += (o, e) =>
                        {
                            window.Close();
                        };

                        vm.ConfirmEvent += async (o, e) =>
                        {
                            // As with the black list, setting this property persists the flag and
                            // re-evaluates auto handling through the PropertyChanged handler.
                            IsUseWhiteList = vm.IsUseWhiteList;
                            if (vm.HasChange)
                            {
                                // Edited items are converted back to WhiteItem so the manager and
                                // the upload receive the plain item type.
                                var wlist = vm.WhiteList.Select(x => (WhiteItem)x).ToList();

                                BWMng.UpdateWhiteList(wlist);
                                var ret = await BWMng.ResetUploadWhiteList(wlist);
                                await Application.Current.Dispatcher.BeginInvoke(() =>
                                {
                                    if (ret.nRetCode == 0)
                                    {
                                        WPFMessageBox.Show(Res_WhiteListIsUpdatedSuccessfully, Res_Remind);
                                    }
                                    else
                                    {
                                        WPFMessageBox.Show($"{Res_WhiteListSynchronizationToServerFailed}{ret.sErrorMsg}\r\n{Res_TheWhitelistOfTheServerMayBeInAnIncorrectStatePleaseMakeSureThe}", Res_Remind);
                                    }
                                });
                            }
                        };

                        window.Show();
                    }, (param) => !IsQueryingBlackWhiteList);
                }

                return _SetWhiteListCommand;
            }
        }

        private ICommand _LoadBlackWhiteListCommand;
        public ICommand LoadBlackWhiteListCommand
        {
            get
            {
                if (_LoadBlackWhiteListCommand == null)
                {
                    // Runs only when the feature is enabled; the IsQueryingBlackWhiteList test
                    // repeats the CanExecute condition as a guard against a direct Execute call
                    // during a load.
                    _LoadBlackWhiteListCommand = new RelayCommand(async (param) =>
                    {
                        if (CanUseBlackWhiteList && IsQueryingBlackWhiteList == false)
                        {
                            await LoadBlackWhiteList();
                        }
                    }, (param) => !IsQueryingBlackWhiteList);
                }

                return _LoadBlackWhiteListCommand;
            }
        }

        /// <summary>
        /// Created in Init on the captured dispatcher; it stays null until then, which the
        /// SelectedFilterText setter checks for.
        /// </summary>
        private SyncNeedListCollecitonView collectionView;
        public SyncNeedListCollecitonView CollctionView
        {
            get
            {
                return collectionView;
            }
            set
            {
                if (collectionView != value)
                {
                    collectionView = value;
                    OnPropertyChanged("CollctionView");
                }
            }
        }

        /// <summary>
        /// These resource keys serve both as the filter choices shown to the user and as the exact
        /// strings ConfigView compares against to pick a filter.
        /// </summary>
        public static string _NeedReviewText => "Res_PendingTrial";
        public static string _ReviewedText => "Res_Reviewed";
        public static string _AllText => "Res_All";
        private string[] _FilterTextList;
        public string[] FilterTextList
        {
            get => _FilterTextList;
            private set
            {
                if (_FilterTextList != value)
                {
                    _FilterTextList = value;
                    OnPropertyChanged(nameof(FilterTextList));
                }
            }
        }

        private string _SelectedFilterText;
        public string SelectedFilterText
        {
            get
            {
                return _SelectedFilterText;
            }

            set
            {
                if (_SelectedFilterText != value)
                {
                    _SelectedFilterText = value;
                    OnPropertyChanged(nameof(SelectedFilterText));

                    // Before Init has built the view and selection manager, a new choice is only
                    // stored; Init's own ConfigView call applies it later.
                    if (value != null && CollctionView != null && SelectionManager != null)
                    {
                        // The filter is rebuilt on the view's own dispatcher, and if the selection
                        // manager is in editing mode its editable and selected state is refreshed
                        // to match the newly filtered items.
                        CollctionView.Dispatcher.BeginInvoke(() =>
                        {
                            ConfigView();

                            if (SelectionManager.IsEditingIteration)
                            {
                                SelectionManager.UpdateEditableAndSelectInfo(false);
                            }
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Holds the accounts the user picks for auto-confirm; its selection changes drive
        /// AutoConfirmMultiAccountComprehensiveInfo_SelectChanged.
        /// </summary>
        public MultiSelectAllAccountComprehensiveInfoViewModel AutoConfirmMultiAccountComprehensiveInfo { get; private set; } = new MultiSelectAllAccountComprehensiveInfoViewModel();

        private bool _CanAutoConfirm;
        public bool CanAutoConfirm
        {
            get { return _CanAutoConfirm; }
            set
            {
                if (_CanAutoConfirm != value)
                {
                    _CanAutoConfirm = value;
                    OnPropertyChanged("CanAutoConfirm");
                    WHelper.AppendEventLog(LogLevel.Debug, $"CanAutoConfirm: {CanAutoConfirm}");
                }
            }
        }

        private bool _CanUseBlackWhiteList;
        public bool CanUseBlackWhiteList
        {
            get { return _CanUseBlackWhiteList; }
            set
            {
                if (_CanUseBlackWhiteList != value)
                {
                    _CanUseBlackWhiteList = value;
                    OnPropertyChanged("CanUseBlackWhiteList");
                    WHelper.AppendEventLog(LogLevel.Debug, $"CanUseBlackWhiteList: {CanUseBlackWhiteList}");
                }
            }
        }

        /// <summary>
        /// Assigned in Init on the dispatcher, so it is null until that block runs.
        /// </summary>
        public ItemsSelectionManager SelectionManager { get; set; }

        /// <summary>
        /// Static so the global hotkeys are registered with the main window only once, however many
        /// instances exist.
        /// </summary>
        private static HotKeyHost HKHost { get; set; }

        /// <summary>
        /// The instance that hotkey presses act on; each constructor overwrites it.
        /// </summary>
        private static ManagerInstructionViewModel HotKeyTarget;

        private bool _IsBlackWhiteListReady;
        public bool IsBlackWhiteListReady
        {
            get { return _IsBlackWhiteListReady; }
            set
            {
                if (_IsBlackWhiteListReady != value)
                {
                    _IsBlackWhiteListReady = value;
                    OnPropertyChanged("IsBlackWhiteListReady");
                    WHelper.AppendEventLog(LogLevel.Debug, $"IsBlackWhiteListReady: {IsBlackWhiteListReady}");
                }
            }
        }

        private bool _IsQueryingBlackWhiteList;
        public bool IsQueryingBlackWhiteList
        {
            get { return _IsQueryingBlackWhiteList; }
            set
            {
                if (_IsQueryingBlackWhiteList != value)
                {
                    _IsQueryingBlackWhiteList = value;
                    OnPropertyChanged("IsQueryingBlackWhiteList");
                }
            }
        }

        private bool _IsUseWhiteList;
        public bool IsUseWhiteList
        {
            get { return _IsUseWhiteList; }
            set
            {
                if (_IsUseWhiteList != value)
                {
                    _IsUseWhiteList = value;
                    OnPropertyChanged("IsUseWhiteList");
                    WHelper.AppendEventLog(LogLevel.Debug, $"IsUseWhiteList: {IsUseWhiteList}");
                }
            }
        }

        private bool _IsUseBlackList;
        public bool IsUseBlackList
        {
            get { return _IsUseBlackList; }
            set
            {
                if (_IsUseBlackList != value)
                {
                    _IsUseBlackList = value;
                    OnPropertyChanged("IsUseBlackList");
                    WHelper.AppendEventLog(LogLevel.Debug, $"IsUseBlackList: {IsUseBlackList}");
                }
            }
        }

        private bool _IsPlaySound;
        public bool IsPlaySound
        {
            get { return _IsPlaySound; }
            set
            {
                if (_IsPlaySound != value)
                {
                    _IsPlaySound = value;
                    OnPropertyChanged("IsPlaySound");
                    WHelper.AppendEventLog(LogLevel.Debug, $"IsPlaySound: {IsPlaySound}");
                }
            }
        }

        /// <summary>
        /// The previous selected-account count, kept so SelectChanged can tell whether accounts
        /// were added or removed.
        /// </summary>
        private int SelectedAccountCount { get; set; }

        private BlackWhiteListMng BWMng { get; set; } = new BlackWhiteListMng(BlackWhiteListMng.ManagerInstructionWhiteBlackListFor);

        /// <summary>
        /// Guards the check-and-stamp step in ConfirmInstructions so overlapping manual and
        /// automatic calls cannot send the same instruction twice.
        /// </summary>
        private object ConfirmLock = new object();
        public ManagerInstructionViewModel()
            : base()
        {
            DisplayName = "Res_MyInstructions";

            this.PropertyChanged += ManagerInstructionViewModel_PropertyChanged;
            AutoConfirmMultiAccountComprehensiveInfo.SelectChanged += AutoConfirmMultiAccountComprehensiveInfo_SelectChanged;
            // Seeds the count so the first SelectChanged compares against the real starting
            // selection.
            this.SelectedAccountCount = AutoConfirmMultiAccountComprehensiveInfo.SelectionManager.SelectedCount;


            this.FilterTextList = new string[] { _NeedReviewText, _ReviewedText, _AllText };
            // Sets the backing field directly, so the setter's dispatch to ConfigView is skipped;
            // the view does not exist yet, and Init applies this filter once it does.
            this._SelectedFilterText = _NeedReviewText;

            try
            {
                // The hotkey host is static, so Ctrl+F1 and Ctrl+F2 are registered once per
                // process; presses are routed to the most recently created instance.
                HotKeyTarget = this;
                if (HKHost == null)
                {
                    // Hotkeys are bound to the main window's HWND, so they work only while that
                    // window's handle exists; any failure is logged and construction carries on.
                    HKHost = new HotKeyHost(HwndSource.FromVisual(Application.Current.MainWindow) as HwndSource);

                    var confirmKey = new HotKey(Key.F1, ModifierKeys.Control, true);
                    confirmKey.HotKeyPressed += ConfirmKey_HotKeyPressed;

                    var rejectKey = new HotKey(Key.F2, ModifierKeys.Control, true);
                    rejectKey.HotKeyPressed += RejectKey_HotKeyPressed;

                    HKHost.AddHotKey(confirmKey);
                    HKHost.AddHotKey(rejectKey);
                }
            }
            catch (Exception ex)
            {
                WHelper.AppendEventLog(LogLevel.Error, "register hotkey failed in instruction manage");
            }

            // Init is async void, so the constructor returns before the lists load or the view
            // exists.
            Init();
        }

        private void AutoConfirmMultiAccountComprehensiveInfo_SelectChanged(object sender, EventArgs e)
        {
            var oldCount = SelectedAccountCount;
            this.SelectedAccountCount = AutoConfirmMultiAccountComprehensiveInfo.SelectionManager.SelectedCount;
            // Auto-confirm only re-runs when accounts are added. It then scans the adapter's
            // current new instructions so pending ones for the newly chosen accounts get
            // confirmed, while removing accounts does nothing.
            if (this.SelectedAccountCount > oldCount)
            {
                AutoConfirmNewInstructions(CATSReviewInstructionAdapter.Singleton.GetNewInstructions());
            }
        }

        protected override void OnFirstLoad(object param)
        {
            base.OnFirstLoad(param);

            // A reminder at first display, because with the feature on, list checks can reject
            // instructions automatically.
            if (CanUseBlackWhiteList)
            {
                WPFMessageBox.Show(Res_YouHaveOpenedTheBlackAndWhiteListFunctionPleaseBeSureToCheck, Res_Remind);
            }
        }

        private async void Init()
        {
            // Captured before any await so the view, which must belong to this thread, is built
            // here even if the load resumes elsewhere.
            var currtentDispatcher = Dispatcher.CurrentDispatcher;

            // A stored value of "1" means enabled; null, empty or any other value means disabled.
            // These two go through their setters, so PropertyChanged fires and the handler may
            // already subscribe to new-instruction events here.
            this.CanAutoConfirm = AcctParamHelper.GetInstance().GetParam(x => !String.IsNullOrEmpty(x) ? x == "1" : false, SettingConst.Other_ManagerInstruction_AutoConfirm);
            this.CanUseBlackWhiteList = AcctParamHelper.GetInstance().GetParam(x => !String.IsNullOrEmpty(x) ? x == "1" : false, SettingConst.Other_ManagerInstruction_BlackWhiteList);
            // These three flags are written to backing fields, so they raise no PropertyChanged,
            // which avoids saving the just-read values back and defers auto handling to the call
            // in the dispatcher block below.
            _IsUseWhiteList = GlobalHelper.GetInstance().GlobalSystemParam.ContainsKey(SettingConst.ManagerInstruction_UseWhiteList) ? GlobalHelper.GetInstance().GlobalSystemParam[SettingConst.ManagerInstruction_UseWhiteList] == "1" : false;
            _IsUseBlackList = GlobalHelper.GetInstance().GlobalSystemParam.ContainsKey(SettingConst.ManagerInstruction_UseBlackList) ? GlobalHelper.GetInstance().GlobalSystemParam[SettingConst.ManagerInstruction_UseBlackList] == "1" : false;
            _IsPlaySound = GlobalHelper.GetInstance().GlobalSystemParam.ContainsKey(SettingConst.ManagerInstruction_PlaySound) ? GlobalHelper.GetInstance().GlobalSystemParam[SettingConst.ManagerInstruction_PlaySound] == "1" : false;

            if (this.IsPlaySound)
            {
                CATSReviewInstructionAdapter.OpenSoundPlay();
            }
            else
            {
                CATSReviewInstructionAdapter.CloseSoundPlay();
            }


            // With the feature enabled, order updates are subscribed and both lists are loaded
            // before the view is built, so the first auto-confirm pass can use them.
            if (CanUseBlackWhiteList)
            {
                CATSOrderUpdateExAdapter.DoSubOrderUpdate();
                await LoadBlackWhiteList();
            }

            await currtentDispatcher.BeginInvoke((() =>
            {
                // Runs after the lists load, so any instructions already pending are checked and
                // confirmed with the final flags.
                UpdateAutoConfirmNewInstructions();

                // The view wraps the adapter's shared instruction collection together with its
                // sync lock; the as cast gives null if the collection is not an
                // ObservableCollection of ReviewInstructionViewModel.
                CollctionView = SyncNeedListCollecitonView.SafeCreateView(CATSReviewInstructionAdapter.Singleton.SubInstructions() as ObservableCollection<ReviewInstructionViewModel>,
                CATSReviewInstructionAdapter.Singleton.GetCollectionSyncLock());

                // The selection manager shares the view's sync object, so selection reads are
                // serialized with collection changes.
                SelectionManager = new ReviewInstructionsSelectionManager(CollctionView, CollctionView.SyncObject);
                OnPropertyChanged("SelectionManager");

                ConfigView();

                // Managers start in edit mode, which is done by executing EditCommand with an
                // empty string.
                if (CATSAccountInfoAdapter.GetCATSAccountInfo().IsManager)
                {
                    SelectionManager.EditCommand.Execute(String.Empty);
                }


                if (CanUseBlackWhiteList)
                {
                    // Once loading has failed, ConfirmInstructionsEx refuses every confirm and
                    // reject while either list is switched on, and this message tells the user so.
                    if (IsBlackWhiteListReady == false)
                    {
                        WHelper.AppendEventLog(LogLevel.Debug, $"can use black white list,but load black white list failed");
                        WPFMessageBox.Show(Res_DueToAnErrorLoadingTheBlacklistNoCommandsWillBeConfirmedOr, Res_Remind, MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                }
            }));
        }

        /// <summary>
        /// Loads the white list and then the black list from the server, one after the other. Each
        /// local list is replaced only when its own call returns nRetCode 0, so a failed load keeps
        /// whatever was there before. Readiness requires both calls to succeed. While the flag is
        /// set, all three list commands report that they cannot execute.
        /// </summary>
        private async System.Threading.Tasks.Task LoadBlackWhiteList()
        {
            IsQueryingBlackWhiteList = true;

            var whiteRet = await BWMng.LoadWhiteList();
            if (whiteRet.nRetCode == 0)
            {
                BWMng.UpdateWhiteList(whiteRet.retVal);
            }

            var blackRet = await BWMng.LoadBlackList();
            if (blackRet.nRetCode == 0)
            {
                BWMng.UpdateBlackList(blackRet.retVal);
            }

            // For example, if the white list loads but the black list fails, the lists are not
            // ready, so ShouldCheckBlackList and ShouldCheckWhiteList both return false and manual
            // actions are blocked while either list is in use.
            IsBlackWhiteListReady = whiteRet.nRetCode == 0 && blackRet.nRetCode == 0;

            IsQueryingBlackWhiteList = false;


            // Writes every entry of both lists to the debug log after each load.
            WHelper.AppendEventLog(LogLevel.Debug, $"black list:");
            BWMng.BlackList?.ForEach(x => WHelper.AppendEventLog(LogLevel.Debug, $"{x.SubAcctType} {x.SubAcct} {x.Symbol}"));
            WHelper.AppendEventLog(LogLevel.Debug, $"white list:");
            BWMng.WhiteList?.ForEach(x => WHelper.AppendEventLog(LogLevel.Debug, $"{x.SubAcctType} {x.SubAcct} {x.Symbol} {x.LongLimitQty} {x.ShortLimitQty} {x.ForbiddenTradeSideText}"));
        }

        private void ManagerInstructionViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "CanAutoConfirm")
            {
                UpdateAutoConfirmNewInstructions();

                // Turning auto-confirm off also clears every chosen account, so turning it back on
                // starts with no accounts selected.
                if (CanAutoConfirm == false)
                {
                    foreach (var account in AutoConfirmMultiAccountComprehensiveInfo.SelectionManager.ItemsViewToSelectableItems())
                    {
                        account.IsSelected = false;
                    }
                }
            }
            else if (e.PropertyName == "CanUseBlackWhiteList")
            {
                // The check in UpdateAutoConfirmNewInstructions depends on this flag, so the event
                // subscription is re-evaluated whenever it changes.
                UpdateAutoConfirmNewInstructions();
            }
            else if (e.PropertyName == "IsUseWhiteList")
            {
                UpdateAutoConfirmNewInstructions();

                var fields = new List<SystemParamValueField>();
                // Saved as "1" or "0", the same encoding Init reads back from GlobalSystemParam.
                WHelper.AddToSaveSystemParamValueField(fields, SettingConst.ManagerInstruction_UseWhiteList, IsUseWhiteList ? "1" : "0");
                WHelper.SaveSystemParamValueField(fields);
            }
            else if (e.PropertyName == "IsUseBlackList")
            {
                UpdateAutoConfirmNewInstructions();

                var fields = new List<SystemParamValueField>();
                WHelper.AddToSaveSystemParamValueField(fields, SettingConst.ManagerInstruction_UseBlackList, IsUseBlackList ? "1" : "0");
                WHelper.SaveSystemParamValueField(fields);
            }
            else if (e.PropertyName == "IsPlaySound")
            {
                // Switching the flag starts or stops sound playback in the adapter straight away,
                // and the new value is then persisted.
                if (this.IsPlaySound)
                {
                    CATSReviewInstructionAdapter.OpenSoundPlay();
                }
                else
                {
                    CATSReviewInstructionAdapter.CloseSoundPlay();
                }

                var fields = new List<SystemParamValueField>();
                WHelper.AddToSaveSystemParamValueField(fields, SettingConst.ManagerInstruction_PlaySound, IsPlaySound ? "1" : "0");
                WHelper.SaveSystemParamValueField(fields);
            }
        }

        /// <summary>
        /// Subscribes to new-instruction events when auto-confirm is on or when the list feature
        /// has a list in use. In that case it also processes the instructions already pending. For
        /// example, with CanAutoConfirm false but CanUseBlackWhiteList and IsUseBlackList true, new
        /// instructions are still screened and denied ones rejected; otherwise it unsubscribes.
        /// </summary>
        private void UpdateAutoConfirmNewInstructions()
        {
            if (this.CanAutoConfirm || (this.CanUseBlackWhiteList && (IsUseWhiteList || IsUseBlackList)))
            {
                CATSReviewInstructionAdapter.Singleton.NewInstructionsEvent += Singleton_NewInstructionsEvent;
                AutoConfirmNewInstructions(CATSReviewInstructionAdapter.Singleton.GetNewInstructions());
            }
            else
            {
                CATSReviewInstructionAdapter.Singleton.NewInstructionsEvent -= Singleton_NewInstructionsEvent;
            }
        }

        private void Singleton_NewInstructionsEvent(List<ReviewInstructionViewModel> insts)
        {
            AutoConfirmNewInstructions(insts);
        }

        /// <summary>
        /// List checks need all three conditions: the feature enabled, both lists loaded, and that
        /// list switched on.
        /// </summary>
        private bool ShouldCheckWhiteList()
        {
            return CanUseBlackWhiteList && IsBlackWhiteListReady && IsUseWhiteList;
        }

        private bool ShouldCheckBlackList()
        {
            return CanUseBlackWhiteList && IsBlackWhiteListReady && IsUseBlackList;
        }

        /// <summary>
        /// Returns the New instructions that fail an active check; a non-zero result from
        /// CheckBlackList or CheckWhiteList counts as a denial, and instructions in any other
        /// status are never returned. Empty or null input yields an empty list.
        /// </summary>
        private List<ReviewInstructionViewModel> FetchBlackWhiteDenyInsts(IList<ReviewInstructionViewModel> insts)
        {
            if (insts == null || insts.Count == 0)
            {
                return new List<ReviewInstructionViewModel>();
            }

            var ret1 = insts.Where(x => x.Status == ReviewInstructionStatus.New).Where((x =>
            {
                // The black list is checked first and a hit returns at once, so a black-listed
                // instruction is never run through the white list check as well.
                if (ShouldCheckBlackList())
                {
                    if (BWMng.CheckBlackList(x.AcctType, x.Acct, x.Symbol) != 0)
                    {
                        return true;
                    }
                }

                if (ShouldCheckWhiteList())
                {
                    // Unlike the black list, the white list check also takes the trade side and
                    // quantity, so an otherwise allowed symbol can be denied for its side or size.
                    if (BWMng.CheckWhiteList(x.AcctType, x.Acct, x.Symbol, x.TradeSide, x.Qty) != 0)
                    {
                        return true;
                    }
                }

                return false;
            })).ToList();

            return ret1;
        }

        /// <summary>
        /// Screens and then confirms, in that order. Denied instructions are taken out of the
        /// caller's list and rejected. What remains is confirmed only when its account is among the
        /// chosen auto-confirm accounts. For example, with chosen accounts {X} and instructions A
        /// on X (black-listed), B on X and C on Y, A is rejected, B confirmed and C left pending
        /// for manual review.
        /// </summary>
        private void AutoConfirmNewInstructions(List<ReviewInstructionViewModel> insts)
        {
            if (insts == null || insts.Count == 0)
            {
                return;
            }


            if (ShouldCheckBlackList() || ShouldCheckWhiteList())
            {
                var whiteDenyInsts = FetchBlackWhiteDenyInsts(insts);

                if (whiteDenyInsts.Count > 0)
                {
                    // This changes the list passed in, whether it came from GetNewInstructions or
                    // from the event, so denied items are not considered for confirmation below.
                    insts.RemoveAll(x => whiteDenyInsts.Contains(x));

                    // False is passed because these items were just screened, so
                    // ConfirmInstructionsEx does not run the list checks again.
                    ConfirmInstructionsEx(whiteDenyInsts, ReviewInstructionStatus.Rejected, false);
                }
            }

            if (CanAutoConfirm)
            {
                var autoAccts = AutoConfirmMultiAccountComprehensiveInfo.GetSelectedAccount();
                // An instruction matches only when both the account type and the account number
                // equal a chosen account.
                var ret = insts.Where(x => autoAccts.FirstOrDefault(y => y.AcctType == x.AcctType && y.Account == x.Acct) != null).ToList();
                if (ret.Count > 0)
                {
                    WHelper.AppendEventLog(LogLevel.Debug, $"Instruction Auto Confirm");
                    ConfirmInstructionsEx(ret, ReviewInstructionStatus.Confirmed, false);
                }
            }
        }

        private void ConfirmKey_HotKeyPressed(object sender, HotKeyEventArgs e)
        {
            // The handler is attached by the first instance but acts on the most recently created
            // one through the static target.
            HotKeyTarget?.ConfirmCommand.Execute(null);
        }

        private void RejectKey_HotKeyPressed(object sender, HotKeyEventArgs e)
        {
            HotKeyTarget?.RejectCommand.Execute(null);
        }
        /// <summary>
        /// Applies the filter for SelectedFilterText while holding the view's sync lock, and inside
        /// DeferRefresh so swapping the filter causes a single refresh. Live filtering on Status
        /// moves items in and out of the view as their status changes. A text that matches none of
        /// the three keys leaves the previous filter in place.
        /// </summary>
        protected void ConfigView()
        {
            lock (CollctionView.SyncObject)
            {
                using (CollctionView.DeferRefresh())
                {
                    ListCollectionView viewInstance = this.CollctionView;
                    if (viewInstance != null)
                    {
                        viewInstance.IsLiveFiltering = true;
                        // Guarded because ConfigView runs again on each filter change, and Status
                        // must be registered only once.
                        if (viewInstance.LiveFilteringProperties.Count == 0)
                        {
                            viewInstance.LiveFilteringProperties.Add("Status");
                        }

                        if (SelectedFilterText == _AllText)
                        {
                            viewInstance.Filter = (item) =>
                            {
                                return true;
                            };
                        }
                        else if (SelectedFilterText == _ReviewedText)
                        {
                            viewInstance.Filter = (item) =>
                            {
                                // Only Confirmed and Rejected count as reviewed; New and any other
                                // status are hidden under this choice.
                                var inst = item as ReviewInstructionViewModel;
                                return inst.Status == ReviewInstructionStatus.Confirmed ||
                                inst.Status == ReviewInstructionStatus.Rejected;
                            };
                        }
                        else if (SelectedFilterText == _NeedReviewText)
                        {
                            viewInstance.Filter = (item) =>
                            {
                                var inst = item as ReviewInstructionViewModel;
                                return inst.Status == ReviewInstructionStatus.New;
                            };
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds a separate view over the same shared collection and lock that shows only New
        /// instructions and updates live as their status changes.
        /// </summary>
        protected SyncNeedListCollecitonView CreateNewInstructionView()
        {
            var view = SyncNeedListCollecitonView.SafeCreateView(CATSReviewInstructionAdapter.Singleton.SubInstructions() as ObservableCollection<ReviewInstructionViewModel>,
                CATSReviewInstructionAdapter.Singleton.GetCollectionSyncLock());


            view.IsLiveFiltering = true;
            view.LiveFilteringProperties.Add("Status");
            view.Filter = (item) =>
            {
                var inst = item as ReviewInstructionViewModel;
                return inst.Status == ReviewInstructionStatus.New;
            };

            return view;
        }

        /// <summary>
        /// just call, does reject or confirm
        /// </summary>
        private async void ConfirmInstructionsEx(IList<ReviewInstructionViewModel> insts, string status, bool checkWhiteList)
        {
            // Only managers may confirm or reject; for anyone else the call is logged and dropped,
            // and this includes auto-confirm.
            if (CATSAccountInfoAdapter.GetCATSAccountInfo().IsManager == false)
            {
                WHelper.AppendEventLog(LogLevel.Info, "only manager can confirm or reject instructions");
                return;
            }

            // If the feature is enabled and a list is in use but the lists failed to load, nothing
            // is sent, so instructions are not acted on without their checks.
            if (CanUseBlackWhiteList && IsBlackWhiteListReady == false)
            {
                if (IsUseBlackList || IsUseWhiteList)
                {
                    WHelper.AppendEventLog(LogLevel.Info, "should check black or white list,but black or white list is not ready");
                    return;
                }
            }

            if (insts == null || insts.Count == 0) return;

            // Only the manual commands pass true; the automatic path has already screened its
            // instructions before calling here.
            if (checkWhiteList)
            {
                if (ShouldCheckBlackList() || ShouldCheckWhiteList())
                {
                    if (status != ReviewInstructionStatus.Rejected)
                    {
                        var whiteDenyInsts = FetchBlackWhiteDenyInsts(insts);

                        if (whiteDenyInsts.Count > 0)
                        {
                            // Denied items are removed from the caller's list and their rejection
                            // is awaited before the remaining items are sent with the requested
                            // status.
                            insts.RemoveAll(x => whiteDenyInsts.Contains(x));

                            await ConfirmInstructions(whiteDenyInsts, ReviewInstructionStatus.Rejected);
                        }
                    }
                }
            }

            await ConfirmInstructions(insts, status);
        }


        /// <summary>
        /// Under ConfirmLock, skips anything not New or already stamped, then stamps
        /// LastConfirmOrRejectTime so a repeated hotkey or an overlapping automatic pass cannot
        /// send the same instruction again. Each kept item is copied into a ReviewInstruction with
        /// the target status, and the whole batch goes to the server in one awaited call.
        /// </summary>
        private async System.Threading.Tasks.Task<CRetVal<int>> ConfirmInstructions(IList<ReviewInstructionViewModel> insts, string status)
        {
            if (insts != null && insts.Count > 0)
            {
                var now = DateTime.Now;
                var insts2 = new List<ReviewInstruction>();
                lock (ConfirmLock)
                {
                    foreach (var item in insts)
                    {
                        if (item.Status != ReviewInstructionStatus.New) continue;
                        if (item.LastConfirmOrRejectTime != DateTime.MinValue) continue;
                        // All items in one batch share the same timestamp, and any non-MinValue
                        // value marks the item as already sent.
                        item.LastConfirmOrRejectTime = now;

                        ReviewInstruction inst = new ReviewInstruction();
                        inst.acct = item.Acct;
                        inst.acctType = item.AcctType;
                        inst.catsAcct = item.CatsAcct;
                        inst.instID = item.InstID;
                        inst.instType = item.InstType;
                        inst.symbol = item.Symbol;
                        inst.qty = item.Qty;
                        inst.tradeSide = item.TradeSide;
                        inst.price = item.Price;

                        inst.status = status;
                        insts2.Add(inst);
                    }
                }

                return await CATSAwaitAdapter.ConfirmReviewInstruction(insts2);
            }

            // Empty or null input never reaches the server and reports success with a count of
            // zero.
            return new CRetVal<int>() { nRetCode = 0, retVal = 0 };
        }

        /// <summary>
        /// The account picker used for auto-confirm. It accepts accounts that are valid, of the
        /// special EQD type, or a consultant login account, and it supplies no position view.
        /// </summary>
        public class MultiSelectAllAccountComprehensiveInfoViewModel : MultiSelectAccountComprehensiveInfoViewModel
        {
            protected override bool AccountFilter(ModelAccount account)
            {
                return account.IsAccountValide || CATSBizBase.IsEQDAcctSpecial(account.AcctType) || CATSAccountInfoAdapter.IsConsultantLoginAccount(account.AcctType, account.Account);
            }

            protected override SyncNeedListCollecitonView CreateMultiAccountPositionView()
            {
                return null;
            }
        }
    }
}
