/*
 * Shared logic for the inter-node transfer forms: account selection, whether the account may
 * transfer, direction text, submission state and a timed prompt. The constructor subscribes to the
 * asset adapter and to account changes, then runs the account-change handler once so the form
 * starts filled. Each account change looks up whether the account supports transfer, caching the
 * answer per account. It then sets the direction and triggers the asset hooks that subclasses
 * override. TransferCommand drives the submit sequence through the virtual IsValide, CheckValid,
 * GetConfirmMessage and DoTransfer members, and ResetCommand calls DoReset.
 */
using MessageBoxUtils;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.Mine
{
    public class InterNodeTransferBaseViewModel : CloseableViewModel
    {
        public string Title { get; set; }

        /// <summary>
        /// Sent as the request direction by subclasses; it starts at "1" and nothing in this class
        /// changes it.
        /// </summary>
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

        /// <summary>
        /// The account-change handler sets this true only for account types starting with "SH".
        /// </summary>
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

        /// <summary>
        /// While true, both commands are disabled; the setter posts a requery so the buttons
        /// reflect the change.
        /// </summary>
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
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        System.Windows.Input.CommandManager.InvalidateRequerySuggested();
                    }));
                }
            }
        }

        /// <summary>
        /// Cleared before each submit and set by a subclass when the send succeeds.
        /// </summary>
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

        /// <summary>
        /// Copied from the per-account cache in the account-change handler; false makes IsValide
        /// fail.
        /// </summary>
        private bool _IsSupportTransfer = true;
        public bool IsSupportTransfer
        {
            get
            {
                return _IsSupportTransfer;
            }
            set
            {
                if (_IsSupportTransfer != value)
                {
                    _IsSupportTransfer = value;
                    OnPropertyChanged("IsSupportTransfer");
                }
            }
        }

        /// <summary>
        /// Upper limits for transfer requests; the fund subclass checks amounts against
        /// MaxTransferAmt in CheckValid.
        /// </summary>
        public const int MaxTransferQty = 2000000000;

        public const double MaxTransferAmt = 10000000000;

        private DispatcherTimer _PromptTimer;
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
        /// Shows promptText and arms a 30-second DispatcherTimer that clears it. The timer is
        /// created and started on first use; later calls re-enable the same timer, and its Tick
        /// handler disables it after clearing. Null or empty text only clears the prompt and leaves
        /// the timer untouched.
        /// </summary>
        private void PropmtForSeconds(string promptText)
        {
            PromptText = promptText;
            if (!string.IsNullOrEmpty(promptText))
            {
                if (_PromptTimer == null)
                {
                    _PromptTimer = new DispatcherTimer();
                    _PromptTimer.Interval = TimeSpan.FromSeconds(30);
                    _PromptTimer.Tick += (object sender, EventArgs arg) =>
                    {
                        PromptText = string.Empty;
                        _PromptTimer.IsEnabled = false;
                    };
                    _PromptTimer.Start();
                }
                else
                {
                    _PromptTimer.IsEnabled = true;
                }
            }
        }

        protected void ShowPropmtMsg(string msg)
        {
            PropmtForSeconds(msg);
        }

        /// <summary>
        /// Replaced in the constructor by the node-transfer account list; its CurrentAccount and
        /// CurrentAccountFund feed every check and request.
        /// </summary>
        public AccountComprehensiveInfoViewModel TransferAccountComprehensiveInfo { get; set; }


        /// <summary>
        /// Delegate registered with the shared asset adapter in the constructor.
        /// </summary>
        private EventHandler _AssetUpdateHandler;

        public InterNodeTransferBaseViewModel() : base()
        {
            _AssetUpdateHandler = new EventHandler(AssetUpdateHandler);
            CATSAssetAdapter.Singleton.RegisterAssetUpdate(_AssetUpdateHandler);

            // The handler is called directly once, so support, direction and balances are set for
            // the initially selected account without waiting for an AccountChanged event.
            TransferAccountComprehensiveInfo = new NodeTransferAccountComprehensiveInfoViewModel();
            TransferAccountComprehensiveInfo.AccountChanged += FundTransferAccountComprehensiveInfo_AccountChanged;
            FundTransferAccountComprehensiveInfo_AccountChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Asset notifications are marshalled to the UI thread with BeginInvoke before the two
        /// hooks run, so subclasses can update bound properties; this method returns before the
        /// hooks execute.
        /// </summary>
        private void AssetUpdateHandler(object sender, EventArgs arg)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                OnCreditAssetUpdate();
                OnStockAssetUpdate();
            }));
        }

        protected virtual void OnCreditAssetUpdate()
        {
        }

        protected virtual void OnStockAssetUpdate()
        {
        }

        /// <summary>
        /// Static, so support results are shared by every transfer form and kept for the life of
        /// the process; keys have the form AcctType_Account.
        /// </summary>
        private static Dictionary<string, bool> TransferAcctSupportInfo = new Dictionary<string, bool>();

        /// <summary>
        /// Decides transfer support and direction for the current account, then refreshes balances.
        /// Support is looked up once per key. XTS stock accounts are marked supported without a
        /// query. Other accounts query their node info and count as supported when at least two
        /// nodes come back. A failed query caches false, so it is not retried for that account.
        /// </summary>
        private async void FundTransferAccountComprehensiveInfo_AccountChanged(object sender, EventArgs e)
        {
            if (TransferAccountComprehensiveInfo.CurrentAccount != null)
            {
                ModelAccount curAcct = TransferAccountComprehensiveInfo.CurrentAccount;
                string acctKey = curAcct.AcctType + "_" + curAcct.Account;
                if (!TransferAcctSupportInfo.ContainsKey(acctKey))
                {
                    if (!WHelper.IsXTSStockAcct(curAcct.AcctType))
                    {
                        var re = await CATSAwaitAdapter.QueryAcctNodeInfo(curAcct.AcctType, curAcct.Account, "");
                        if (re.nRetCode == 0)
                        {
                            // E.g. a reply listing two nodes gives true, and a reply listing one
                            // node gives false.
                            TransferAcctSupportInfo[acctKey] = re.retVal.Count >= 2;
                        }
                        else
                        {
                            TransferAcctSupportInfo[acctKey] = false;
                        }
                    }
                    else
                    {
                        TransferAcctSupportInfo[acctKey] = true;
                    }
                }

                IsSupportTransfer = TransferAcctSupportInfo[acctKey];

                // Direction depends only on the account type prefix: "SH" means Shanghai to
                // Shenzhen and "SZ" the reverse. Any other prefix leaves no description and
                // IsSHToSZ false.
                if (curAcct.AcctType.StartsWith("SH"))
                {
                    TransferDirecetionDesc = ResourcesHelper.GetResource("Res_TransferFromShanghaiToShenzhen");
                    IsSHToSZ = true;
                }
                else if (curAcct.AcctType.StartsWith("SZ"))
                {
                    this.IsSHToSZ = false;
                    TransferDirecetionDesc = ResourcesHelper.GetResource("Res_TransferFromShenzhenToShanghai");
                }
                else
                {
                    this.IsSHToSZ = false;
                    TransferDirecetionDesc = string.Empty;
                }
            }
            else
            {
                IsSHToSZ = false;
                TransferDirecetionDesc = string.Empty;
            }

            // Runs the asset hooks after every account change, including when no account is
            // selected, so the available balance follows the selection.
            AssetUpdateHandler(this, EventArgs.Empty);
        }

        /// <summary>
        /// Base rule: an account must be selected and must support transfer; subclasses add their
        /// own checks on top of this.
        /// </summary>
        public virtual bool IsValide
        {
            get
            {
                if (TransferAccountComprehensiveInfo.CurrentAccount == null
                    || !IsSupportTransfer)
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Overridable steps of the submit flow; by default they send nothing, confirm with empty
        /// text, reset nothing and accept any input.
        /// </summary>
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

        private ICommand _TransferCommand = null;
        public ICommand TransferCommand
        {
            get
            {
                if (_TransferCommand == null)
                {
                    // Submit sequence: re-check IsValide and IsSubmitting, run CheckValid, then
                    // ask Yes/No with GetConfirmMessage. After a Yes it clears the prompt and the
                    // success flag, marks the form as submitting and calls DoTransfer. Stopping at
                    // any earlier step leaves the state untouched.
                    _TransferCommand = new RelayCommand((p) =>
                    {
                        if (IsValide && !IsSubmitting)
                        {
                            if (!CheckValid())
                            {
                                return;
                            }

                            MessageBoxResult result = MessageBoxUtils.WPFMessageBox.Show(GetConfirmMessage(), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo, isUseSystemMeesageBox: true, showCheckCancel: false);
                            if (result != MessageBoxResult.Yes)
                            {
                                return;
                            }

                            PromptText = string.Empty;
                            IsSubmitSuccess = false;
                            IsSubmitting = true;

                            DoTransfer();

                            // If IsSubmitting is still set when DoTransfer returns, a continuation
                            // clears it on the UI thread about one second later, independently of
                            // when an async DoTransfer finishes.
                            if (IsSubmitting)
                            {
                                Task.Delay(1000).ContinueWith((Task x) =>
                                {
                                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                    {
                                        IsSubmitting = false;
                                    }));
                                });
                            }
                        }
                    }, (param) =>
                    {
                        return IsValide && !IsSubmitting;
                    });
                }
                return _TransferCommand;
            }
        }

        private ICommand _ResetCommand = null;
        public ICommand ResetCommand
        {
            get
            {
                if (_ResetCommand == null)
                {
                    _ResetCommand = new RelayCommand((p) =>
                    {
                        DoReset();
                    }, (param) =>
                    {
                        // Reset is blocked only while a submit is in progress.
                        return !IsSubmitting;
                    });
                }
                return _ResetCommand;
            }
        }
    }

    /// <summary>
    /// Lists only valid SELREVEX stock, SELREVEX credit and XTS stock accounts as transfer sources.
    /// </summary>
    class NodeTransferAccountComprehensiveInfoViewModel : StockAccountComprehensiveInfoViewModel
    {
        protected override bool AccountFilter(ModelAccount account)
        {
            bool bIs = account.IsAccountValide && (WHelper.IsSELREVEXStockAcct(account.AcctType)
                || WHelper.IsSELREVEXCreditAcct(account.AcctType)
                || WHelper.IsXTSStockAcct(account.AcctType));
            return bIs;
        }
    }
}
