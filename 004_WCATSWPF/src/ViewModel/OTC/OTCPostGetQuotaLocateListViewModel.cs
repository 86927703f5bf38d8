/*
 * Lists the cached PB signing records of each signing account whose user ID has such records, and
 * on confirmation submits each user's records to the server in batches. The constructor groups the
 * accounts by user ID and collects the records for each user. ConfirmCommand walks those groups
 * and, depending on the replies, either marks accounts logged in or clears their sub-account
 * passwords. It then shows one summary and closes. IsSubmiting blocks both commands while the
 * upload runs.
 */
using CATSBizManager_CSharp;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.OTC
{
    public class OTCPostGetQuotaLocateListViewModel : CloseableViewModel
    {
        private static readonly object _SyncGetEqdPbSignTrade = new object();
        private ICommand _ConfirmCommand;
        private ICommand _CancelCommand;
        public SyncNeedListCollecitonView GetEqdPbSignTradeView { get; set; }
        private ObservableCollectionPlus<OTCGetEqdPbSignTradeItem> _GetEqdPbSignTradeSource = new ObservableCollectionPlus<OTCGetEqdPbSignTradeItem>();
        /// <summary>
        /// Records to submit per user ID; the constructor overwrites the entry when a user appears
        /// for more than one account.
        /// </summary>
        private Dictionary<string, List<OTCGetEqdPbSignTradeItem>> EqdPbSignTradeItemDic = new Dictionary<string, List<OTCGetEqdPbSignTradeItem>>();
        /// <summary>
        /// All signing accounts that belong to each user ID; they are updated together on success
        /// or failure.
        /// </summary>
        private Dictionary<string, List<ModelAccount>> UserIdAcctList = new Dictionary<string, List<ModelAccount>>();
        /// <summary>
        /// Records per request; a user with 23 records is sent in 3 calls of 10, 10 and 3.
        /// </summary>
        private int batchSize = 10;
        public OTCPostGetQuotaLocateListViewModel() : base()
        {
            GetEqdPbSignTradeView = SyncNeedListCollecitonView.SafeCreateView(this._GetEqdPbSignTradeSource, _SyncGetEqdPbSignTrade);

            foreach (ModelAccount acct in OTCServiceUtils.EqdPbSignAccts)
            {
                string acctkey = acct.AcctType + "_" + acct.Account;
                string userID;
                // Only accounts that map to a user ID with cached sign info are shown or
                // submitted.
                if (WHelper.EQDAcctToUserIdMaps.TryGetValue(acctkey, out userID) && OTCServiceUtils.ExistCachePBSignInfo(userID))
                {
                    if (!UserIdAcctList.ContainsKey(userID))
                        UserIdAcctList[userID] = new List<ModelAccount>() { acct };
                    else
                        UserIdAcctList[userID].Add(acct);
                    EqdPbSignTradeItemDic[userID] = OTCServiceUtils.GetCachePBSignInfos(userID);
                    _GetEqdPbSignTradeSource.InsertRange(OTCServiceUtils.GetCachePBSignInfos(userID));
                }
            }
        }


        private BusyViewModel _BusyViewModel = new BusyViewModel();
        public BusyViewModel BusyViewModel
        {
            get
            {
                return _BusyViewModel;
            }
            set
            {
                UpdateProperty(ref _BusyViewModel, value);
            }
        }
        public bool IsConfirmClick { get; private set; }
        public bool IsSubmiting { get; set; }

        public ICommand ConfirmCommand
        {
            get
            {
                if (_ConfirmCommand == null)
                    _ConfirmCommand = new RelayCommand(async o =>
                    {
                        // IsConfirmClick tells the opener that the dialog ended through confirm
                        // rather than cancel.
                        IsConfirmClick = true;
                        _BusyViewModel.Reset(null);
                        _BusyViewModel.Text = "处理中...";
                        IsSubmiting = true;
                        string loginSuccessMsg = string.Empty;
                        string loginFailMsg = string.Empty;
                        foreach (KeyValuePair<string, List<OTCGetEqdPbSignTradeItem>> item in EqdPbSignTradeItemDic)
                        {
                            // Every request is sent for the first signing account, whichever user
                            // the records belong to.
                            string AcctType = OTCServiceUtils.EqdPbSignAccts[0].AcctType;
                            string Acct = OTCServiceUtils.EqdPbSignAccts[0].Account;
                            // 初始化一个JsonSerializerSettings对象
                            JsonSerializerSettings Jsetting = new JsonSerializerSettings();
                            // Null properties are left out of the JSON payload.
                            Jsetting.NullValueHandling = NullValueHandling.Ignore; // 忽略空值
                            Jsetting.StringEscapeHandling = StringEscapeHandling.Default;

                            int ForeachCount = 0;
                            bool batchFailed = false;
                            // A user with no records sends no batch and is reported in neither
                            // list.
                            for (int i = 0; i < item.Value.Count; i += batchSize)
                            {
                                ForeachCount++;
                                string UserSignData = JsonConvert.SerializeObject(item.Value.Skip(i).Take(batchSize).ToList(), Formatting.None, Jsetting);
                                CRetVal<string> putresult = await CATSAwaitAdapter.OTCPutEqdPbSignTrade(AcctType, Acct, UserSignData);
                                // A null reply or a non-zero code fails the batch. The user's
                                // accounts then have their sub-account passwords cleared, and a
                                // line with the error is added, once per failed batch. Later
                                // batches for the same user are still sent.
                                if (putresult == null || putresult.nRetCode != 0)
                                {
                                    batchFailed = true;
                                    if (UserIdAcctList.ContainsKey(item.Key))
                                    {
                                        foreach (ModelAccount userAcct in UserIdAcctList[item.Key])
                                        {
                                            CATSBizManager.GetInstance().GetCatsAcctManager().ClearSubAccPwd(CATSAccountInfoAdapter.GetCATSAccountInfo().CatsAccount, userAcct.AcctType, userAcct.Account);
                                        }
                                        //签约失败
                                        loginFailMsg += item.Key + "-" + putresult?.sErrorMsg + "\r\n";
                                    }
                                }
                                else if (!batchFailed && Math.Ceiling(item.Value.Count / (double)batchSize) == ForeachCount)
                                {
                                    // Reached only on the last batch, when ceil(count / 10) equals
                                    // the number of batches sent and none has failed; with 23
                                    // records that is the third. The accounts are then marked
                                    // logged in and the user ID is added to EqdPbSignUserID.
                                    foreach (ModelAccount userAcct in UserIdAcctList[item.Key])
                                    {
                                        userAcct.IsLogined = true;
                                    }
                                    //签约成功
                                    loginSuccessMsg += item.Key + "\r\n";
                                    OTCServiceUtils.EqdPbSignUserID.Add(item.Key);
                                }
                            }
                        }
                        _BusyViewModel.Close();
                        string sucmsg = string.Empty;
                        string failmsg = string.Empty;
                        // Failures are listed after successes in the single message box.
                        if (loginFailMsg.Length > 0)
                        {
                            failmsg += "以下客户号登录失败：\r\n" + loginFailMsg;
                        }
                        if (loginSuccessMsg.Length > 0)
                        {
                            sucmsg += "以下客户号登录成功：\r\n" + loginSuccessMsg + "\r\n";
                        }
                        MessageBoxUtils.WPFMessageBox.Show(sucmsg + failmsg, ResourcesHelper.GetResource("Res_Remind", null), true);
                        IsSubmiting = false;
                        CloseCommand.Execute(null);
                    }, o => !IsSubmiting);
                return _ConfirmCommand;
            }
        }
        public ICommand CancelCommand
        {
            get
            {
                if (_CancelCommand == null)
                    _CancelCommand = new RelayCommand(o =>
                    {
                        IsConfirmClick = false;
                        CloseCommand.Execute(null);
                    }, o => !IsSubmiting);
                return _CancelCommand;
            }
        }
    }
}
