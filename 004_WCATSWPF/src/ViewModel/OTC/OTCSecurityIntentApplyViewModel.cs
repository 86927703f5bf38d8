/*
 * A form for an OTC department request to add securities: the user picks a symbol from the
 * account's white list, enters an amount and a remark, and submits. When the account changes, the
 * form is reset. The white list is then read from a cache in OTCServiceUtils for the account's
 * mapped user id, or fetched and cached by LoadWhiteListInfo. Closing the symbol drop-down with a
 * symbol selected queries quota info, which sets TradeDate and ValidFlag. ApplyCommand needs
 * ValidFlag "1" before DoApplySecurity serializes a one-entry locate list to JSON and submits it.
 * Without a user id in EQDAcctToUserIdMaps for the account, no white list is shown.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Google.FlatBuffers;
using CATSBizManager_CSharp;
using DordeRo.Controls;
using MessageBoxUtils;
using Newtonsoft.Json;
using PaaSLib;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.View;

namespace WCATSWPF.ViewModel.OTC
{
    /// <summary>
    /// 场外部门增券申请
    /// </summary>
    public class OTCSecurityIntentApplyViewModel : OTCServiceBaseViewModel
    {
        #region Property member
        /// <summary>
        /// Drop-down candidates, changed only under _SyncSymbolListLock, the lock SymbolListView
        /// was created with.
        /// </summary>
        private readonly ObservableCollection<OTCGetWhiteListSwapOrdItemViewModel> _SymbolListSource = new ObservableCollection<OTCGetWhiteListSwapOrdItemViewModel>();
        private static readonly object _SyncSymbolListLock = new object();
        public SyncNeedListCollecitonView SymbolListView { get; set; }
        private OTCGetWhiteListSwapOrdItemViewModel _SelectSymbol;
        private string _AccoutText = string.Empty;
        private long _Amount;
        private string _TradeDate;
        private string _ValidFlag = string.Empty;
        private string _Remark;
        /// <summary>
        /// Default cap of 100 characters, applied by the Remark setter.
        /// </summary>
        private int _RemarkMaxLength = 100;
        private bool _IsWhiteListSymbol;
        private bool _IsQuerying;
        private bool _IsDropDownOpen;
        /// <summary>
        /// Guards writes to the shared white-list cache; static, so every instance shares it.
        /// </summary>
        private static readonly object _SyncWhiteListInquiryLock = new object();
        #endregion

        /// <summary>
        /// 构造函数
        /// </summary>
        public OTCSecurityIntentApplyViewModel()
        {
            this.SymbolListView = SyncNeedListCollecitonView.SafeCreateView(this._SymbolListSource, _SyncSymbolListLock);
        }

        public OTCGetWhiteListSwapOrdItemViewModel SelectSymbol
        {
            get => _SelectSymbol;
            set
            {
                if (_SelectSymbol != value)
                {
                    _SelectSymbol = value;
                    OnPropertyChanged("SelectSymbol");
                }
            }
        }

        /// <summary>
        /// 账户号
        /// </summary>
        public string AccoutText
        {
            get => _AccoutText;
            set => UpdateProperty(ref _AccoutText, value, nameof(this.AccoutText));
        }

        /// <summary>
        /// 数量
        /// </summary>
        public long Amount
        {
            get => _Amount;
            set => UpdateProperty(ref _Amount, value, nameof(this.Amount));
        }

        /// <summary>
        /// 交易日期(yyyymmdd)
        /// </summary>
        public string TradeDate
        {
            get => _TradeDate;
            set => UpdateProperty(ref _TradeDate, value, nameof(this.TradeDate));
        }

        /// <summary>
        /// 当前是否可借券有效(1是0否)
        /// </summary>
        public string ValidFlag
        {
            get => _ValidFlag;
            set => UpdateProperty(ref _ValidFlag, value, nameof(this.ValidFlag));
        }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            get => _Remark;
            set
            {
                if (_Remark != value)
                {
                    // Longer text is cut. With the default max, a 150-character entry keeps its
                    // first 100, and bindings then receive the cut value through
                    // OnPropertyChanged.
                    if (value.Length > RemarkMaxLength)
                    {
                        //备注文本太长，就截断到最大长度
                        _Remark = value.Substring(0, RemarkMaxLength);
                    }
                    else
                    {
                        _Remark = value;
                    }

                    OnPropertyChanged("Remark");
                }
            }
        }

        /// <summary>
        /// 备注最大长度
        /// </summary>
        public int RemarkMaxLength
        {
            get => _RemarkMaxLength;
            set
            {
                // Changing the max does not re-cut a Remark already stored.
                if (_RemarkMaxLength != value)
                {
                    _RemarkMaxLength = value;
                    OnPropertyChanged("RemarkMaxLength");
                }
            }
        }

        /// <summary>
        /// 查询白名单标的
        /// </summary>
        public bool IsWhiteListSymbol
        {
            get => _IsWhiteListSymbol;
            set => UpdateProperty(ref _IsWhiteListSymbol, value, nameof(this.IsWhiteListSymbol));
        }

        /// <summary>
        /// 是否正在提交
        /// </summary>
        public bool IsQuerying
        {
            get => _IsQuerying;
            set => UpdateProperty(ref _IsQuerying, value, nameof(this.IsQuerying));
        }

        /// <summary>
        /// 标的下拉框是否打开，关闭时查询额度信息
        /// </summary>
        public bool IsDropDownOpen
        {
            get => _IsDropDownOpen;
            set
            {
                if (_IsDropDownOpen != value)
                {
                    _IsDropDownOpen = value;
                    OnPropertyChanged("IsDropDownOpen");
                    // Only a change to closed, with a symbol selected, starts the quota query that
                    // fills TradeDate and ValidFlag.
                    if (SelectSymbol != null && !IsDropDownOpen)
                    {
                        OTCGetMaxQuotaUs();
                    }
                }
            }
        }

        /// <summary>
        /// 当前账号切换时，须重置数据
        /// </summary>
        protected override void OnCurrentAccountChanged()
        {
            // Reset runs first, so a previous account's symbol, amount and quota flags are cleared
            // before the new account's list loads.
            this.Reset();
            lock (_SyncSymbolListLock)
                _SymbolListSource.Clear();
            if (CurrentAccount != null)
            {
                this.AccoutText = CurrentAccount.Account;
                this.QuerySymbolWhiteList();
            }
        }

        private bool IsAmountValid()
        {
            // Any positive amount passes; zero or a negative amount disables ApplyCommand.
            if (Amount > 0 && Amount <= long.MaxValue && Amount % 1 == 0)
                return true;
            return false;
        }

        /// <summary>
        /// 申请命令
        /// </summary>
        public ICommand ApplyCommand
        {
            get
            {
                if (_ApplyCommand == null)
                    _ApplyCommand = new RelayCommand(o =>
                    {
                        // ValidFlag comes from the quota query. Any other value, including the
                        // empty value left by Reset, shows a tip and submits nothing.
                        if(ValidFlag!="1")
                        {
                            WPFMessageBox.Show(ResourcesHelper.GetResource("Res_NotTimeToApplyForSecuritiesTips"), true);
                            return;
                        }
                        this.DoApplySecurity();
                    },
                    o => !IsQuerying
                        && SelectSymbol != null
                        && !string.IsNullOrEmpty(SelectSymbol.Symbol) && IsAmountValid());
                return _ApplyCommand;
            }
        }

        /// <summary>
        /// Clears the form fields but keeps the symbol list and the account text.
        /// </summary>
        private void Reset()
        {
            SelectSymbol = null;
            Amount = 0;
            Remark = string.Empty;
            TradeDate = string.Empty;
            ValidFlag = string.Empty;
        }
        /// <summary>
        /// 重置命令
        /// </summary>
        public ICommand ResetCommand
        {
            get
            {
                if (_ResetCommand == null)
                    _ResetCommand = new RelayCommand(p =>
                    {
                        this.Reset();
                    });
                return _ResetCommand;
            }
        }

        /// <summary>
        /// 查询白名单证券
        /// </summary>
        private async void LoadWhiteListInfo()
        {
            if (this.CurrentAccount == null)
                return;
            CRetVal<List<OTCGetWhiteListSwapOrdItem>> ret = new CRetVal<List<OTCGetWhiteListSwapOrdItem>>();
            List<OTCGetWhiteListSwapOrdItemViewModel> WhiteList = new List<OTCGetWhiteListSwapOrdItemViewModel>();
            // Account type and account are copied here, so the later match check compares against
            // the account the request was sent for.
            var acctType = this.CurrentAccount.AcctType;
            var acct = this.CurrentAccount.Account;
            string userId;
            // The key is account type, an underscore, then the account; without a mapped user id
            // nothing is fetched.
            var key = acctType + "_" + acct;
            if (!WCATSWPF.Helper.WHelper.EQDAcctToUserIdMaps.TryGetValue(key, out userId))
            {
                return;
            }
            // The fetch and conversion run on a pool thread; the results are applied on the UI
            // thread below.
            await Task.Run(async () =>
            {
                ret = await CATSAwaitAdapter.OTCGetWhiteListSwapOrd(acctType, acct);
                if (ret?.nRetCode == 0)
                {
                    if (ret?.retVal != null)
                    {
                        foreach (var it in ret.retVal)
                        {
                            if (it != null)
                            {
                                OTCGetWhiteListSwapOrdItemViewModel view = new OTCGetWhiteListSwapOrdItemViewModel();
                                OTCServiceUtils.CopyOTCGetWhiteListSwapOrd(view, it);
                                WhiteList.Add(view);
                            }
                        }
                    }
                }
            })
            .ContinueWith(x =>
            {
                App.Current.Dispatcher.Invoke(() =>
                {
                    if (ret?.nRetCode == 0)
                    {
                        if (ret?.retVal != null)
                        {
                            lock (_SyncWhiteListInquiryLock)
                            {
                                // The cache entry key is the user id concatenated with the
                                // account; it is written only for a non-blank user id.
                                if (!string.IsNullOrWhiteSpace(userId))
                                    OTCServiceUtils._DicWhiteListSwapOrd[userId + acct] = WhiteList;
                            }
                            // The account may change during the fetch. The cache is updated either
                            // way, but the list is filled only if the current account type and
                            // account still match the request.
                            if (this.CurrentAccount != null && Equals(this.CurrentAccount.Account, acct) && Equals(this.CurrentAccount.AcctType, acctType))
                            {
                                lock (_SyncSymbolListLock)
                                {
                                    _SymbolListSource.Clear();
                                    _SymbolListSource.AddRange(WhiteList);
                                }
                            }
                        }
                    }
                    else
                        WHelper.AppendEventLog(LogLevel.Debug, $"Biz OTCSecurityIntentApplyViewModel OTCGetWhiteListSwapOrd failed:{ret.nRetCode}_{ret.sErrorMsg}");
                });
            });
        }

        /// <summary>
        /// 查询白名单标的
        /// </summary>
        private void QuerySymbolWhiteList()
        {
            if (this.CurrentAccount == null)
                return;
            lock (_SyncSymbolListLock)
                _SymbolListSource.Clear();
            // The selection is cleared along with the list, so a symbol from another account is
            // not kept.
            this.SelectSymbol = null;
            string userId;
            var acctType = this.CurrentAccount.AcctType;
            var acct = this.CurrentAccount.Account;
            var key = acctType + "_" + acct;
            if (!WCATSWPF.Helper.WHelper.EQDAcctToUserIdMaps.TryGetValue(key, out userId))
            {
                return;
            }
            // A blank user id leaves the list empty.
            if (string.IsNullOrWhiteSpace(userId))
                return;
            // A cache hit fills the list at once without a request.
            List<OTCGetWhiteListSwapOrdItemViewModel> WhiteList = OTCServiceUtils.GetCacheWhiteList(userId, acct);
            if (WhiteList != null)
            {
                lock (_SyncSymbolListLock)
                {
                    _SymbolListSource.AddRange(WhiteList);
                }
            }
            else
            {
                // LoadWhiteListInfo is async void and returns at its first await. The cache read
                // straight after it runs before the fetch has finished, so on a first load the
                // fetch fills the list itself when it completes.
                this.LoadWhiteListInfo();
                List<OTCGetWhiteListSwapOrdItemViewModel> firstWhiteList = OTCServiceUtils.GetCacheWhiteList(userId, acct);
                if (firstWhiteList != null)
                {
                    lock (_SyncSymbolListLock)
                    {
                        _SymbolListSource.AddRange(firstWhiteList);
                    }
                }
            }
        }

        /// <summary>
        /// 切换标的，查询场外场地场外场地交易额度信息
        /// </summary>
        public async void OTCGetMaxQuotaUs()
        {
            if (this.SelectSymbol == null)
                return;
            CRetVal<List<OTCGetMaxQuotaUsItem>> ret = new CRetVal<List<OTCGetMaxQuotaUsItem>>();
            List<OTCGetMaxQuotaUsItemViewModel> MaxQuotaUsList = new List<OTCGetMaxQuotaUsItemViewModel>();
            // Symbol, exchange and asset type are captured before the await, so the request uses
            // the selection made when the drop-down closed.
            var symbol = SelectSymbol.Symbol;
            var marketType = SelectSymbol.Exchange;
            var assetType = SelectSymbol.AssetType;

            await Task.Run(async () =>
            {
                // CurrentAccount is read on the worker thread when the request is made.
                ret = await CATSAwaitAdapter.OTCGetMaxQuotaUs(CurrentAccount.AcctType, CurrentAccount.Account, marketType, symbol, assetType);
                if (ret?.nRetCode == 0)
                {
                    if (ret?.retVal != null)
                    {
                        foreach (var it in ret.retVal)
                        {
                            if (it != null)
                            {
                                OTCGetMaxQuotaUsItemViewModel view = new OTCGetMaxQuotaUsItemViewModel();
                                OTCServiceUtils.CopyOTCGetMaxQuotaUs(view, it);
                                MaxQuotaUsList.Add(view);
                            }
                        }
                    }
                }
            })
            .ContinueWith(x =>
            {
                App.Current.Dispatcher.Invoke(() =>
                {
                    if (ret?.nRetCode == 0)
                    {
                        if (ret?.retVal != null)
                        {
                            // Only the first returned item's TradeDate and ValidFlag are used; an
                            // empty list leaves the previous values in place.
                            if (MaxQuotaUsList.Count > 0)
                            {
                                TradeDate = MaxQuotaUsList[0].TradeDate;
                                ValidFlag = MaxQuotaUsList[0].ValidFlag;
                            }
                        }
                    }
                    else
                        WHelper.AppendEventLog(LogLevel.Debug, $"Biz OTCGetMaxQuotaUs failed:{ret.nRetCode}_{ret.sErrorMsg}");
                });
            });
        }

        /// <summary>
        /// 申请增券
        /// </summary>
        private async void DoApplySecurity()
        {
            if (this.SelectSymbol == null)
                return;
            // IsQuerying makes ApplyCommand's CanExecute false while the request is in flight.
            this.IsQuerying = true;
            var inputForm = new OTCPutIntentQuotaApplyReqItemViewModel();

            // Each submission gets a new GUID as its request id.
            inputForm.RequestId = Guid.NewGuid().ToString();
            inputForm.TradeDate = this.TradeDate;
            List<OTCPutIntentQuotaApplyReqLocateListItem> locateList = new List<OTCPutIntentQuotaApplyReqLocateListItem>();
            // A single locate entry carries the selected symbol, exchange, asset type, amount and
            // remark.
            locateList.Add(new OTCPutIntentQuotaApplyReqLocateListItem() { INST_CODE = this.SelectSymbol.Symbol, MARKET_TYPE = this.SelectSymbol.Exchange, ASSET_TYPE = this.SelectSymbol.AssetType, ORDER_COUNT = this.Amount, REMARK = this.Remark });
            // Null properties are left out of the JSON.
            var jsonset = new JsonSerializerSettings()
            {
                NullValueHandling = NullValueHandling.Ignore,
                StringEscapeHandling = StringEscapeHandling.Default
            };
            string jData = JsonConvert.SerializeObject(locateList, Newtonsoft.Json.Formatting.None, jsonset);

            // The await resumes on the caller's context, so the flag and message boxes that follow
            // run where the command was invoked.
            var ret = await CATSAwaitAdapter.OTCPutIntentQuotaApply(CurrentAccount.AcctType, CurrentAccount.Account, inputForm, jData);
            IsQuerying = false;
            if (ret != null && ret.nRetCode == 0)
            {
                // On success, the first returned item's REQ_ID appears in the message, and then
                // SubmitSuccessed is raised.
                WPFMessageBox.Show(string.Format(ResourcesHelper.GetResource("Res_SubmitSuccessfullyOTC"), ret.retVal[0].REQ_ID), ResourcesHelper.GetResource("Res_Remind"));

                SubmitSuccessed?.Invoke(this, new EventArgs());
            }
            else
            {
                // A failure shows the return code and message, and logs them.
                WPFMessageBox.Show(string.Format(ResourcesHelper.GetResource("Res_SubmitFailedOTC"), ret.nRetCode, ret.sErrorMsg), ResourcesHelper.GetResource("Res_Remind"));
                WHelper.AppendEventLog(LogLevel.Debug, $"Biz OTCSecurityApplyViewModel OTCPutQuotaSetOrder failed:{ret.nRetCode}_{ret.sErrorMsg}");
            }
        }

        #region Member
        /// <summary>
        /// Raised after a successful submission, with this view model as the sender.
        /// </summary>
        public EventHandler SubmitSuccessed;
        private ICommand _ApplyCommand;
        private ICommand _ResetCommand;
        #endregion
    }
}
