/*
 * Holds the shared state and command flow for moving an option account between exchange nodes.
 * Derived view models supply the validation, the confirmation text, the transfer and the reset
 * through the virtual methods. Construction subscribes to the mainland option asset set and its
 * update notifications. It then runs the account-change handler once, so the filtered assets, the
 * direction flags and the cached node-support flag match the starting account. Asset updates and
 * account changes both reach OnOptionUpdate through the UI dispatcher. The transfer command runs
 * the validity check, CheckValid, a Yes/No confirmation and then DoTransfer, and IsSubmitting
 * blocks a second submit in the meantime.
 */
using CATSBizManager_CSharp;
using MessageBoxUtils;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Linq;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Mine;

namespace WCATSWPF.ViewModel.Trade.Option
{
    //期权节点转托管
    public class OptionNodeTransferBaseViewModel : BaseViewModel
    {
        public string Title { get; set; }
        private string _TransferDirection = "1";
        public string TransferDirection
        {
            get
            {
                return _TransferDirection;
            }
            set
            {
                if (_TransferDirection != value)
                {
                    _TransferDirection = value;
                    OnPropertyChanged("TransferDirection");
                }
            }
        }

        private string _TransferDirecetionDesc = string.Empty;
        public string TransferDirecetionDesc
        {
            get
            {
                return _TransferDirecetionDesc;
            }
            set
            {
                if (_TransferDirecetionDesc != value)
                {
                    _TransferDirecetionDesc = value;
                    OnPropertyChanged("TransferDirecetionDesc");
                }
            }
        }

        private bool _IsSHToSZ = true;
        public bool IsSHToSZ
        {
            get
            {
                return _IsSHToSZ;
            }
            set
            {
                if (_IsSHToSZ != value)
                {
                    _IsSHToSZ = value;
                    OnPropertyChanged("IsSHToSZ");
                }
            }
        }

        private bool _IsSubmitting = false;
        public bool IsSubmitting
        {
            get
            {
                return _IsSubmitting;
            }
            set
            {
                if (_IsSubmitting != value)
                {
                    _IsSubmitting = value;
                    OnPropertyChanged("IsSubmitting");
                    // The commands' CanExecute results depend on IsSubmitting, so WPF is asked to
                    // requery them. Posting through the dispatcher keeps that requery on the UI
                    // thread whichever thread sets the flag.
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        CommandManager.InvalidateRequerySuggested();
                    }), new object[] { });
                }
            }
        }

        private bool _IsSubmitSuccess = false;
        public bool IsSubmitSuccess
        {
            get
            {
                return _IsSubmitSuccess;
            }
            set
            {
                if (_IsSubmitSuccess != value)
                {
                    _IsSubmitSuccess = value;
                    OnPropertyChanged("IsSubmitSuccess");
                }
            }
        }

        private string _PromptText = string.Empty;
        public string PromptText
        {
            get
            {
                return _PromptText;
            }
            set
            {
                if (_PromptText != value)
                {
                    _PromptText = value;
                    OnPropertyChanged("PromptText");
                }
            }
        }

        /// <summary>
        /// Created on the first non-empty prompt and reused for every later one; each tick switches
        /// it off again.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer _PromptTimer = null;

        /// <summary>
        /// Fixed at two regions for this class; derived pages inherit this value unless they
        /// override it.
        /// </summary>
        public override int LayoutRegionCount
        {
            get
            {
                return 2;
            }
        }


        /// <summary>
        /// Sets the prompt, and for non-empty text arranges for the next timer tick to clear it, 30
        /// seconds after the timer starts. Empty text only clears the prompt and leaves the timer
        /// untouched; later prompts re-enable the same timer instead of building a new one.
        /// </summary>
        private void PropmtForSeconds(string promptText)
        {
            PromptText = promptText;
            if (!string.IsNullOrEmpty(promptText))
            {
                if (_PromptTimer == null)
                {
                    _PromptTimer = new System.Windows.Threading.DispatcherTimer();
                    _PromptTimer.Interval = TimeSpan.FromSeconds(30);
                    _PromptTimer.Tick += new EventHandler((sender, arg)=>
                    {
                        PromptText = string.Empty;
                        // Disabling the timer here makes it fire once per prompt; the else branch
                        // below enables it again for the next prompt.
                        _PromptTimer.IsEnabled = false;
                    });
                    _PromptTimer.Start();
                }
                else
                {
                    _PromptTimer.IsEnabled = true;
                }
            }
        }

        private AccountOptionAssetCollection _AccountOptionAssets;
        public AccountOptionAssetCollection AccountOptionAssets
        {
            get { return _AccountOptionAssets; }
            set
            {
                if (_AccountOptionAssets != value)
                {
                    _AccountOptionAssets = value;
                    OnPropertyChanged("AccountOptionAssets");
                }
            }
        }

        protected void ShowPropmtMsg(string msg)
        {
            PropmtForSeconds(msg);
        }

        public AccountComprehensiveInfoViewModel OptionAccountComprehensiveInfo { get; set; }

        /// <summary>
        /// The unfiltered mainland option asset set; AccountOptionAssets receives only the rows of
        /// the current account.
        /// </summary>
        private AccountOptionAssetCollection Assets { get; set; }

        /// <summary>
        /// The field is static, so the result is shared by every instance and keyed by account type
        /// plus account. A key already in the dictionary is never queried again, and a failed query
        /// is stored as false for the rest of the process.
        /// </summary>
        private static Dictionary<string, bool> TransferAcctSupportInfo = new Dictionary<string, bool>();

        public OptionNodeTransferBaseViewModel()
        {
            AccountOptionAssets = new AccountOptionAssetCollection();
            OptionAccountComprehensiveInfo = new SELREVEXOptionAccountComprehensiveInfoViewModel();
            Assets = CATSAssetAdapter.Singleton.SubMainlandOptionAssets();
            _AssetUpdateHandler = new EventHandler(AssetUpdateHandler);
            // The delegate is kept in a field so the exact instance that was registered stays
            // reachable.
            CATSAssetAdapter.Singleton.RegisterAssetUpdate(_AssetUpdateHandler);
            this.OptionAccountComprehensiveInfo.AccountChanged += OptionAccountComprehensiveInfo_AccountChanged;
            // Calling the handler once here fills the assets and direction for the account the
            // info view model starts with. Any part after its first await finishes later.
            OptionAccountComprehensiveInfo_AccountChanged(this, EventArgs.Empty);
        }
        private EventHandler _AssetUpdateHandler;
        /// <summary>
        /// Whatever thread raises the update, OnOptionUpdate runs through the dispatcher. The
        /// account-change handler also calls this method to refresh after a switch.
        /// </summary>
        private void AssetUpdateHandler(object sender, EventArgs arg)
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                OnOptionUpdate();
            }), new object[] { });
        }

        /// <summary>
        /// Hook for derived pages to refresh from the latest assets; it is empty here.
        /// </summary>
        protected virtual void OnOptionUpdate()
        {
        }

        /// <summary>
        /// Being async void, this handler is not awaited by its callers. Everything before the
        /// await runs at once, so the asset list updates immediately, while the direction flags are
        /// set only after a needed node query completes. When the key is already cached, the whole
        /// method runs synchronously.
        /// </summary>
        private async void OptionAccountComprehensiveInfo_AccountChanged(object sender, EventArgs e)
        {
            AccountOptionAssets.Clear();
            if (this.OptionAccountComprehensiveInfo.CurrentAccount != null)
            {
                var curAcct = this.OptionAccountComprehensiveInfo.CurrentAccount;
                // Matching on both the account number and the account type keeps the same number
                // under two account types apart.
                var filteredAssets = Assets.Where(x => (curAcct.Account == x.Account) && (curAcct.AcctType == x.AccountType));
                // When nothing matches, the list stays empty after the Clear above.
                if ((filteredAssets != null) && (filteredAssets.Count() > 0))
                {
                    AccountOptionAssets.AddRange(filteredAssets);
                }

                // For example, AcctType "SHX" with Account "1001" gives the key "SHX_1001".
                var acctKey = curAcct.AcctType + "_" + curAcct.Account;
                if (!TransferAcctSupportInfo.ContainsKey(acctKey))
                {
                    var qryRet = await CATSAwaitAdapter.QueryAcctNodeInfo(curAcct.AcctType, curAcct.Account, string.Empty);
                    if (qryRet.nRetCode == 0)
                    {
                        // Support means at least two node entries came back: two entries give true
                        // and one gives false.
                        TransferAcctSupportInfo[acctKey] = qryRet.retVal.Count >= 2;
                    }
                    else
                    {
                        TransferAcctSupportInfo[acctKey] = false;
                    }
                }

                // The direction follows the account type prefix. SH accounts go to Shenzhen and SZ
                // accounts go to Shanghai; any other prefix gets no text and IsSHToSZ false.
                if (curAcct.AcctType.StartsWith("SH"))
                {
                    TransferDirecetionDesc = ResourcesHelper.GetResource("Res_TransferFromShanghaiToShenzhen");
                    IsSHToSZ = true;
                }
                else if (curAcct.AcctType.StartsWith("SZ"))
                {
                    IsSHToSZ = false;
                    TransferDirecetionDesc = ResourcesHelper.GetResource("Res_TransferFromShenzhenToShanghai");
                }
                else
                {
                    IsSHToSZ = false;
                    TransferDirecetionDesc = string.Empty;
                }
            }
            else
            {
                IsSHToSZ = false;
                TransferDirecetionDesc = string.Empty;
            }
            // Runs last, so OnOptionUpdate sees the new account's assets and direction.
            AssetUpdateHandler(this, EventArgs.Empty);
        }


        /// <summary>
        /// The base rule needs only a selected account. TransferCommand tests this in both its
        /// CanExecute and its action.
        /// </summary>
        public virtual bool IsValide
        {
            get
            {
                if (OptionAccountComprehensiveInfo.CurrentAccount == null)
                {
                    return false;
                }
                return true;
            }
        }

        public virtual void DoTransfer()
        {

        }

        public virtual string GetConfirmMessage()
        {
            return string.Empty;
        }

        public virtual void DoReset()
        {

        }

        public virtual bool CheckValid()
        {
            return true;
        }

        private ICommand _TransferCommand;
        /// <summary>
        /// 2,000,000,000 is below int.MaxValue (2,147,483,647), so a quantity at this limit still
        /// fits in an int.
        /// </summary>
        public const int MaxTransferQty = 2000000000;
        public const double MaxTransferAmt = 10000000000.0;//100亿
        public ICommand TransferCommand
        {
            get
            {
                if (_TransferCommand == null)
                {
                    _TransferCommand = new RelayCommand(new Action<object>((p) => 
                    {
                        // The action repeats the CanExecute condition, so even a direct Execute
                        // call cannot start a second submit.
                        if (this.IsValide && !IsSubmitting)
                        {
                            if (!CheckValid())
                            {
                                return;
                            }

                            var promptText = GetConfirmMessage();
                            if (WPFMessageBox.Show(promptText, ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo, true, false) == MessageBoxResult.Yes)
                            {
                                // The earlier prompt and success flag are reset before DoTransfer
                                // runs, so stale results from a previous submit do not remain.
                                PromptText = string.Empty;
                                IsSubmitSuccess = false;
                                IsSubmitting = true;
                                DoTransfer();
                                // If IsSubmitting is still set when DoTransfer returns, it is
                                // cleared one second later. The Task.Delay continuation runs on a
                                // pool thread, so the flag is set through the dispatcher.
                                if (IsSubmitting)
                                {
                                    System.Threading.Tasks.Task.Delay(1000).ContinueWith((x)=>
                                    {
                                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                        {
                                            IsSubmitting = false;
                                        }), new object[] { });
                                    });
                                }
                            }
                        }
                    }), (param) => { return this.IsValide && (!IsSubmitting); });
                }
                return _TransferCommand;
            }
        }
        private ICommand _ResetCommand;
        public ICommand ResetCommand
        {
            get
            {
                if (_ResetCommand == null)
                {
                    // Reset needs no selected account and is blocked only while a submit is in
                    // progress.
                    _ResetCommand = new RelayCommand(new Action<object>((p) =>
                    {
                        DoReset();
                    }), (param) => { return (!IsSubmitting); });
                }
                return _ResetCommand;
            }
        }
    }
}
