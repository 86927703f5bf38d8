/*
 * Supplies the shared state and submit flow for dialogs that move assets between trading nodes of
 * a margin account. Construction wires a credit-account selector, the mainland credit asset source
 * and an asset-update callback, then runs the account-change handler once. That handler decides
 * per account whether node transfer is supported and which direction text applies, and ends by
 * asking the subclass to refresh available amounts through OnAssetUpdate. TransferCommand
 * validates with IsValide and CheckValid, confirms with GetConfirmMessage, calls DoTransfer and
 * holds IsSubmitting for about a second; results stay in PromptText for 30 seconds.
 */
using CATSBizManager_CSharp;
using MessageBoxUtils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.DataModel;
using WCATSWPF.ViewModel.Mine;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.FinancingMargin
{
    public class NodeTransferBaseViewModel : BaseViewModel 
    {
        #region 属性
        public string Title { get; set; }

        /// <summary>
        /// 划转方向 -> 1:从当前所在节点到对手节点;2:从对手节点到当前所在节点
        /// </summary>
        private string _TransferDirection = "1";
        public string TransferDirection
        {
            get => _TransferDirection;
            set
            {
                if(_TransferDirection != value)
                {
                    _TransferDirection = value;
                    OnPropertyChanged(nameof(TransferDirection));
                }
            }
        }

        /// <summary>
        /// 划转方向描述
        /// </summary>
        private string _TransferDirecetionDesc = string.Empty;
        public string TransferDirecetionDesc
        {
            get => _TransferDirecetionDesc;
            set
            {
                if (_TransferDirecetionDesc != value)
                {
                    _TransferDirecetionDesc = value;
                    OnPropertyChanged(nameof(TransferDirecetionDesc));
                }
            }
        }

        /// <summary>
        /// Starts true, and is then set by the account-change handler from the account type's
        /// prefix.
        /// </summary>
        private bool _IsSHToSZ = true;
        /// <summary>
        /// 是否沪转深
        /// </summary>
        public bool IsSHToSZ
        {
            get =>  _IsSHToSZ;
            set
            {
                if(_IsSHToSZ != value)
                {
                    _IsSHToSZ = value;
                    OnPropertyChanged(nameof(IsSHToSZ));
                }
            }
        }

        private bool _IsSubmitting = false;
        /// <summary>
        /// IsSubmitting gates both commands. Queuing InvalidateRequerySuggested after a change lets
        /// WPF re-read their can-execute state, so the buttons disable and re-enable.
        /// </summary>
        public bool IsSubmitting
        {
            get => _IsSubmitting;
            set
            {
                if(_IsSubmitting != value)
                {
                    _IsSubmitting = value;
                    OnPropertyChanged(nameof(IsSubmitting));

                    App.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        System.Windows.Input.CommandManager.InvalidateRequerySuggested();
                    }));
                }
            }
        }

        private bool _IsSubmitSuccess = false;
        /// <summary>
        /// 划转委托是否成功
        /// </summary>
        public bool IsSubmitSuccess
        {
            get => _IsSubmitSuccess;
            set
            {
                if(_IsSubmitSuccess != value)
                {
                    _IsSubmitSuccess = value;
                    OnPropertyChanged(nameof(IsSubmitSuccess));
                }
            }
        }

        private bool _IsSupportTransfer = true;
        /// <summary>
        /// 账号是否支持节点划转(对端节点有交易权限(具体双方券商支持不一致):同时至少存在 2 条
        /// 归属于当前账号账号权限交易节点记录)
        /// </summary>
        public bool IsSupportTransfer
        {
            get =>  _IsSupportTransfer;
            set
            {
                if(_IsSupportTransfer != value)
                {
                    _IsSupportTransfer = value;
                    OnPropertyChanged(nameof(IsSupportTransfer));
                }
            }
        }

        private string _PromptText = string.Empty;
        /// <summary>
        /// 提示信息(划转结果, 非划转额度不足等实时场景提示, 30s 后消失)
        /// </summary>
        public string PromptText
        {
            get => _PromptText;
            set
            {
                if (_PromptText != value)
                {
                    _PromptText = value;
                    OnPropertyChanged(nameof(PromptText));
                }
            }
        }

        public override int LayoutRegionCount => 2;
        #endregion 属性

        #region 划转支持数据
        /// <summary>
        /// 最大划转数量
        /// </summary>
        public const int MaxTransferQty = 2000000000;
        /// <summary>
        /// 划转最大金额
        /// </summary>
        public const double MaxTransferAmt = 10000000000;

        /// <summary>
        /// Static, so support results are shared by every instance and keyed by AcctType_Account.
        /// Once a key has a result, later account changes reuse it without querying, and a failed
        /// query is stored as false and not retried.
        /// </summary>
        private static Dictionary<string, bool> TransferAcctSupportInfo = new Dictionary<string, bool>();
        /// <summary>
        /// 当前账户下的资产
        /// </summary>
        private AccountCreditAssetCollection _AccountCreditAssets;
        public AccountCreditAssetCollection AccountCreditAssets
        {
            get => _AccountCreditAssets;
            set
            {
                if (_AccountCreditAssets != value)
                {
                    _AccountCreditAssets = value;
                    OnPropertyChanged(nameof(AccountCreditAssets));
                }
            }
        }
        #endregion

        /// <summary>
        /// Created lazily on the first non-empty prompt and reused afterwards.
        /// </summary>
        private DispatcherTimer _PromptTimer = null;

        private void PropmtForSeconds(string promptText)
        {
            // The text is set before the empty check, so an empty message clears the prompt at
            // once without touching the timer.
            PromptText = promptText;

            if (string.IsNullOrEmpty(promptText)) return;

            // The first non-empty message creates and starts a 30-second timer. Its Tick clears
            // the text and disables the timer rather than discarding it, and later messages
            // re-enable that same timer.
            if (_PromptTimer == null)
            {
                _PromptTimer = new DispatcherTimer();
                _PromptTimer.Interval = System.TimeSpan.FromSeconds(30);
                _PromptTimer.Tick += (object sender, System.EventArgs arg) =>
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

        protected void ShowPropmtMsg(string msg)
        {
            PropmtForSeconds(msg);
        }
         
        /// <summary>
        /// The constructor assigns a SELREVEXAccountComprehensiveInfoViewModel here and subscribes
        /// to AccountChanged on that instance.
        /// </summary>
        public AccountComprehensiveInfoViewModel SELREVEXCreditAccountComprehensiveInfo { get; set; }

        /// <summary>
        /// 两融账号数据源
        /// </summary>
        private AccountCreditAssetCollection Assets { get; set; }

        public NodeTransferBaseViewModel()
        {
            AccountCreditAssets = new AccountCreditAssetCollection();
            SELREVEXCreditAccountComprehensiveInfo = new SELREVEXAccountComprehensiveInfoViewModel();
            // Assets has to be set before the first AccountChanged run below, which filters it by
            // account.
            Assets = CATSAssetAdapter.Singleton.SubMainlandCreditAssets();
            // The handler is kept in a field so the delegate instance registered with the asset
            // adapter stays referenced by this object.
            _AssetUpdateHandler = new System.EventHandler(AssetUpdateHandler);
            CATSAssetAdapter.Singleton.RegisterAssetUpdate(_AssetUpdateHandler);

            SELREVEXCreditAccountComprehensiveInfo.AccountChanged += SELREVEXCreditAccountComprehensiveInfo_AccountChanged;

            // Runs the handler once so support, direction and available amounts are filled for
            // whatever account is selected at construction.
            SELREVEXCreditAccountComprehensiveInfo_AccountChanged(this, System.EventArgs.Empty);
        }

        /// <summary> 两融基础资产更新通知接口，子类重载实现 </summary>
        protected virtual void OnAssetUpdate()
        {
        }

        private System.EventHandler _AssetUpdateHandler;
        /// <summary> 基础资产更新通知接口 </summary>
        private void AssetUpdateHandler(object sender, System.EventArgs arg)
        {
            // Queues OnAssetUpdate on the UI dispatcher, so subclass setters that raise change
            // notifications run on the UI thread whichever thread raised the update.
            App.Current.Dispatcher.BeginInvoke(new System.Action(() => {
                OnAssetUpdate();
            }));
        }

        private async void SELREVEXCreditAccountComprehensiveInfo_AccountChanged(object sender, System.EventArgs e)
        {
            // The previous account's assets are cleared first, so a null current account leaves
            // the list empty.
            AccountCreditAssets.Clear();
            if (SELREVEXCreditAccountComprehensiveInfo.CurrentAccount != null)
            {
                var curAcct = SELREVEXCreditAccountComprehensiveInfo.CurrentAccount;

                // Matches on Account only, not on AcctType.
                var accounts = Assets.Where(x => curAcct.Account == x.Account);
                if(accounts != null && accounts.Count() > 0)
                {
                    AccountCreditAssets.AddRange(accounts);
                }

                var acctKey = $"{curAcct.AcctType}_{curAcct.Account}";
                // The await below lets other UI work run before IsSupportTransfer is updated, so
                // it briefly keeps the previous account's value.
                if (!TransferAcctSupportInfo.ContainsKey(acctKey))
                {
                    var acctNodeInfo = await CATSAwaitAdapter.QueryAcctNodeInfo(curAcct.AcctType, curAcct.Account);
                    if (acctNodeInfo.nRetCode == 0)
                    {
                        // Support needs at least two node records for the account, e.g. a reply
                        // listing 2 nodes gives true and one listing 1 node gives false.
                        TransferAcctSupportInfo[acctKey] = acctNodeInfo.retVal.Count >= 2;
                    }
                    else
                    {
                        TransferAcctSupportInfo[acctKey] = false;
                    }
                }
                 
                IsSupportTransfer = TransferAcctSupportInfo[acctKey];

                // A type beginning with "SH" means Shanghai to Shenzhen, and one beginning with
                // "SZ" the reverse. Any other type, or a null account, sets IsSHToSZ false with
                // empty direction text.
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

            // Called directly, without waiting for the adapter, so the subclass refreshes amounts
            // for the new account. The refresh still runs later through the dispatcher queue.
            AssetUpdateHandler(this, System.EventArgs.Empty);
        }

        public virtual bool IsValide
        {
            get
            {
                // Returns false when no account is selected or the account lacks node-transfer
                // support; subclasses add their amount checks on top of this.
                if (SELREVEXCreditAccountComprehensiveInfo.CurrentAccount == null || !IsSupportTransfer)
                {
                    return false;
                }

                return true;
            }
        }

        public virtual void DoTransfer() { }

        public virtual string GetConfirmMessage()
        {
            return string.Empty;
        }

        public virtual void DoReset() { }

        /// <summary>
        /// The default accepts everything; subclasses override it to enforce their maximum amount
        /// or quantity and show their own message.
        /// </summary>
        public virtual bool CheckValid() {  return true; }
          
        private ICommand _TransferCommand;
        public ICommand TransferCommand =>
             _TransferCommand ?? (_TransferCommand = new RelayCommand(param =>
             {
                 // The can-execute test is repeated here because Execute can still be reached
                 // before a requery has disabled the button.
                 if (IsValide && !IsSubmitting)
                 {
                     // A failing CheckValid has already shown its reminder, so the command stops
                     // without asking for confirmation.
                     if (!CheckValid()) return;

                     var ret = WPFMessageBox.Show(GetConfirmMessage(), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo);
                     // Any answer other than Yes aborts before any state changes.
                     if (ret != MessageBoxResult.Yes)
                     {
                         return;
                     }

                     // The old prompt and success flag are cleared before submitting, so the
                     // dialog reflects only the new result.
                     PromptText = string.Empty;
                     IsSubmitSuccess = false;
                     IsSubmitting = true;
                     // The DoTransfer overrides in these dialogs are async void and return at
                     // their first await, so IsSubmitting is still true here while the request is
                     // in flight.
                     DoTransfer();

                     if (IsSubmitting)
                     {
                         // One second later, IsSubmitting is cleared on the UI thread. The
                         // transfer overrides in these files don't clear it, so this timer
                         // re-enables the command whether or not the reply has arrived.
                         System.Threading.Tasks.Task.Delay(1000).ContinueWith(x =>
                         {
                             System.Windows.Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                             {
                                 IsSubmitting = false;
                             }));
                         }); 
                     }
                 }
             }, param =>
             {
                 return IsValide && !IsSubmitting;
             }));

        private ICommand _ResetCommand;
        public ICommand ResetCommand =>
            _ResetCommand ?? (_ResetCommand = new RelayCommand(param =>
            {
                DoReset();
            }, param =>
            {
                // Reset is blocked only while submitting, and it calls the subclass DoReset, which
                // zeroes the entered amount or quantity.
                return !IsSubmitting;
            }));
    }
}
