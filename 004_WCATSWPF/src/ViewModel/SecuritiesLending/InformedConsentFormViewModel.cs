/*
 * Shows a securities-lending bid consent notice and makes the user wait through a countdown before
 * confirming, then records the consent for the current account. OnFirstLoad disables confirmation
 * and starts WaitCanConfirm on a background task. That task writes the remaining seconds into
 * WaitSecond every second, then sets it to "确认" and enables IsCanConfirm. ConfirmCommand runs
 * SyncSubmitNC0302Data, which awaits SubmitNC0302Data using the account and version passed to the
 * constructor. A zero result marks _IsSuccessReturn and asks the view to close; any other result
 * is logged and shown to the user.
 */
using System;
using System.Collections.Concurrent;
using System.Reactive;
using System.Threading.Tasks;
using System.Windows.Input;
using CATSBizManager_CSharp;
using DynamicData;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.SecuritiesLending
{
    public class InformedConsentFormViewModel : CloseableViewModel
    {
        #region 数据 
        public string BID_INSTRUCT_VERSION 
        {
            get => _BID_INSTRUCT_VERSION;
            set
            {
                if (_BID_INSTRUCT_VERSION != value)
                {
                    _BID_INSTRUCT_VERSION = value;
                    OnPropertyChanged("BID_INSTRUCT_VERSION");
                }
            }
        }
        public string BID_INSTRUCT_VERSION2
        {
            get => _BID_INSTRUCT_VERSION2;
            set
            {
                if (_BID_INSTRUCT_VERSION2 != value)
                {
                    _BID_INSTRUCT_VERSION2 = value;
                    OnPropertyChanged("BID_INSTRUCT_VERSION2");
                }
            }
        }

        public ICommand ConfirmCommand
        { 
            get
            {
                if(_ConfirmCommand == null)
                {
                    // The command is created on the first get and the same instance is returned
                    // afterwards.
                    _ConfirmCommand = new RelayCommand(o =>  
                    { 
                        SyncSubmitNC0302Data();
                    });
                }
                return _ConfirmCommand;
            }
        }
        public AccountComprehensiveInfoViewModel AccountComprehensiveInfo
        {
            get => _AccountComprehensiveInfo;
            private set 
            {
                if (_AccountComprehensiveInfo != value)
                {
                    _AccountComprehensiveInfo = value;
                    OnPropertyChanged("AccountComprehensiveInfo");
                }
            }
        }
        public string WaitSecond
        {
            get => this.waitsecond;
            set
            {
                if (this.waitsecond != value)
                {
                    this.waitsecond = value;
                    this.OnPropertyChanged("WaitSecond");
                }
            }
        }
        public bool IsCanConfirm
        {
            get => this.isCanConfirm;
            set
            {
                if (this.isCanConfirm != value)
                {
                    this.isCanConfirm = value;
                    this.OnPropertyChanged("IsCanConfirm");
                }
            }
        }
        public bool IsNeedRequest
        {
            get => this.isNeedRequest;
            set
            {
                if (this.isNeedRequest != value)
                {
                    this.isNeedRequest = value;
                    this.OnPropertyChanged("IsNeedRequest");
                }
            }
        }

        /// <summary>
        /// This is the fixed second half of the notice text, shown after the link held in
        /// BID_INSTRUCT_VERSION.
        /// </summary>
        private string _BID_INSTRUCT_VERSION2 = "（可点击跳转）。点击“确认”按钮代表您已阅读知情书且同意其中条款。";
        /// <summary>
        /// This is the countdown length in seconds, used both for the first WaitSecond value and
        /// for the loop bound in WaitCanConfirm.
        /// </summary>
        private int _TotalWaitSecond = 10;

        #endregion

        #region 构造函数
        private CollectionSynchronization ColSync { get; set; } = new CollectionSynchronization();
        
        /// <summary>
        /// url is the text shown in BID_INSTRUCT_VERSION, while version is kept privately and sent
        /// with the consent request. The account view model is written to its field directly, so no
        /// change notification is raised here.
        /// </summary>
        public InformedConsentFormViewModel(AccountComprehensiveInfoViewModel accountComprehensiveInfo, string url,string version,bool isneedrequest = true)
        {
            BID_INSTRUCT_VERSION = url;
            _AccountComprehensiveInfo = accountComprehensiveInfo;
            VERSION = version;
            IsNeedRequest = isneedrequest;
        }
        #endregion
        #region 初始化
        protected override void OnFirstLoad(object param)
        {
            // Confirmation stays disabled on every first load until the background countdown
            // finishes.
            IsCanConfirm = false;
            WaitSecond = _TotalWaitSecond.ToString();
            Task.Run(() => 
            { 
                WaitCanConfirm();
            });
        }
        #endregion

        #region 事件方法
        /// <summary>
        /// This stays false unless a submission returns code 0, and it is never reset to false.
        /// </summary>
        public bool _IsSuccessReturn;
        private string _BID_INSTRUCT_VERSION;
        private string VERSION;
        private ICommand _ConfirmCommand;
        private AccountComprehensiveInfoViewModel _AccountComprehensiveInfo;
        private string waitsecond;
        private bool isCanConfirm;
        private bool isNeedRequest;

        /// <summary>
        /// This runs on a thread-pool thread and blocks it with Thread.Sleep. Each pass sleeps one
        /// second before decrementing, so with 10 the label first reads "10" and then "9" after one
        /// second.
        /// </summary>
        private void WaitCanConfirm()
        {
            int icount = _TotalWaitSecond;
            for (int i = 0; i <= _TotalWaitSecond; i++)
            {
                System.Threading.Thread.Sleep(1000);
                var txt = --icount;
                WaitSecond = txt.ToString();
            }
            // This sets the property, so a change notification is raised and a bound label
            // switches from the last count to "确认".
            WaitSecond = "确认";
            IsCanConfirm = true;
        }
        /// <summary>
        /// This is async void, so the command returns before the request finishes. The outcome is
        /// handled only through the close request or the message box.
        /// </summary>
        private async void SyncSubmitNC0302Data()
        {
            #region 竞拍知情书确认
            var result = await SubmitNC0302Data();
            #endregion
            if (result.Item1 == 0)
            {
                _IsSuccessReturn = true;
                OnRequestClose();
            }
            else
            {
                WHelper.AppendEventLog(LogLevel.Error, "NewZZSvc_NC0301 message query error : " + result.Item2);
                MessageBoxUtils.WPFMessageBox.Show($"竞拍知情书确认失败:[{result.Item1}]{result.Item2}", System.ResourcesHelper.GetResource("Res_Remind", null), true);
            }

        }

        /// <summary>
        /// Returns (code, message). A null reply gives -1, nRetCode 0 gives 0 with a success text,
        /// and any other code is logged and returned with the server's error text.
        /// </summary>
        private async Task<Tuple<int,string>> SubmitNC0302Data()
        {
            // If there is no account view model or current account, null is passed for both the
            // account type and the account.
            string acctype = AccountComprehensiveInfo?.CurrentAccount?.AcctType;
            string account = AccountComprehensiveInfo?.CurrentAccount?.Account;
            string version = VERSION;
            // The local time is sent as the consent timestamp in yyyy-MM-dd HH:mm:ss form.
            string date = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            var result = await CATSAwaitAdapter.DoAgreeMarginBidInformedConsent(acctype, account, version, date);
            if (result == null)
            {
                return new Tuple<int, string>(-1, "竞拍知情书确认失败");
            }
            if (result.nRetCode == 0)
            {
                return new Tuple<int, string>(0, "竞拍知情书确认成功");
            }
            WHelper.AppendEventLog(LogLevel.Error, $"NewZZSvc_NC0302 message query error :{result.nRetCode},{result.sErrorMsg}");
            return new Tuple<int, string>(result.nRetCode, result.sErrorMsg);
        }

        #endregion


    }
}
