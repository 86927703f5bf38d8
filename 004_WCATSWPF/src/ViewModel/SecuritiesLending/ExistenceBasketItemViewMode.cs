/*
 * Shows the detail rows of one basket contract. The constructor stores the requesting row and
 * wraps the observable collection in a synchronized view under ViewLock. On load, that stored row
 * drives a single compact query while a wait window is shown. The results replace the collection's
 * contents under a lock, and a message box reports any failure code and text.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.SecuritiesLending;
using WCATSWPF.ViewModel.Trade;
using System.Collections.Concurrent;
using System.Threading.Tasks;

namespace WCATSWPF.ViewModel.SecuritiesLending
{
	/// <summary>
	/// 合约篮子详细查询
	/// </summary>
	public class ExistenceBasketItemViewMode : CloseableViewModel
    {
        /// <summary>
        /// Row passed to the constructor. Its AcctType, FundAccount and CompactNo become the
        /// query's account type, account ID and PreAgreeID, so it must be non-null when OnLoad
        /// runs.
        /// </summary>
        private AgreeMarginCompactViewModel _requestMod;

        private ObservableCollection<AgreeMarginCompactViewModel> _ExistenceBasketItemRspDataSource = new ObservableCollection<AgreeMarginCompactViewModel>();
        public ObservableCollection<AgreeMarginCompactViewModel> ExistenceBasketItemRspDataSource
        {
            get { return _ExistenceBasketItemRspDataSource; }
            set
            {
                if (_ExistenceBasketItemRspDataSource != value)
                {
                    _ExistenceBasketItemRspDataSource = value;
                    OnPropertyChanged("ExistenceBasketItemRspDataSource");
                }
            }
        }
        /// <summary>
        /// Shared with the synchronized view created in the constructor.
        /// </summary>
        public object ViewLock { get; private set; } = new object();
        private CollectionSynchronization ColSync { get; set; } = new CollectionSynchronization();

        private SyncNeedListCollecitonView _CollctionExistenceBasketItemView;
        public SyncNeedListCollecitonView CollctionExistenceBasketItemView
        {
            get { return _CollctionExistenceBasketItemView; }
            set
            {
                if (_CollctionExistenceBasketItemView != value)
                {
                    _CollctionExistenceBasketItemView = value;
                    OnPropertyChanged("CollctionExistenceBasketItemView");
                }
            }
        }
        public ExistenceBasketItemViewMode(AgreeMarginCompactViewModel mod) : base()
        {
            // The view wraps the original collection instance; the refresh clears and refills that
            // same instance, so the view keeps tracking it.
            CollctionExistenceBasketItemView = SyncNeedListCollecitonView.SafeCreateView(_ExistenceBasketItemRspDataSource, this.ViewLock);

            this._requestMod = mod;
        }

        protected override void OnLoad(object param)
        {
            // There is no refresh command here; the query runs only when the base class triggers a
            // load.
            SyncRefreshNC009BasketItemData(_requestMod);
        }
        /// <summary>
        /// The wait window closes before the result is checked, so the failure message never
        /// appears under it. Success shows nothing.
        /// </summary>
        private async void SyncRefreshNC009BasketItemData(AgreeMarginCompactViewModel mod)
        {
            var waitWidow = SecuritiesLendingHelper.ShowWaitWindow();
            var convObj = await this.RefreshNC009BasketItemData(mod);
            waitWidow.Close();
            if (convObj.Item1 != (int)ErrorCode.ec_success)
            {
                MessageBoxUtils.WPFMessageBox.Show($"{"篮子合约详细查询失败:"}[{convObj.Item1}]{convObj.Item2}", ResourcesHelper.GetResource("Res_Remind"));
            }
        }
        /// <summary>
        /// Returns -1 with a fixed text on a null adapter reply, the success code after refilling
        /// the list, or the server's code and message after logging.
        /// </summary>
        private async Task<Tuple<int, string>> RefreshNC009BasketItemData(AgreeMarginCompactViewModel inputmod)
        {
            string sAcctType = inputmod.AcctType;
            string sAcctID = inputmod.FundAccount;
            string portfolioID = "";
            string applyDateID = "";
            string ApplyCode = "";
            string InvestType = "";
            string AgreeType = "";
            string ContractType = "";
            // ApplyStatus and ApplyFlag are the only fixed non-empty filters besides the values
            // taken from the row; every other filter is an empty string.
            string ApplyStatus = "A";
            string signDateMin = "";
            string signDateMax = "";
            string ApplyType = "";
            string ApplyFlag = "2";
            string PreAgreeID = inputmod.CompactNo;
            string REGISTRADDR = "";
            string FAX = "";
            string EMAIL = "";
            string REMARK = "";
            string BIRTH_DATE = "";
            string SEX = "";
            string POST_CODE = "";
            string CONTACT_WAY = "";

            // PreAgreeID is passed last, after an extra empty literal that follows ApplyFlag. The
            // argument order must match the adapter's parameter order.
            var convObj = await CATSAdapter.CATSAwaitAdapter.QueryCreditAgreeMarginCompactNew(sAcctType, sAcctID, portfolioID, applyDateID, ApplyCode, InvestType, AgreeType, ContractType, ApplyStatus, signDateMin, signDateMax, ApplyType, ApplyFlag, "", REGISTRADDR, FAX, EMAIL, REMARK, BIRTH_DATE, SEX, POST_CODE, CONTACT_WAY, PreAgreeID);

            if (convObj == null)
            {
                return new Tuple<int, string>(-1, "篮子合约详细查询失败");
            }
            if (convObj.nRetCode == (int)ErrorCode.ec_success)
            {
                lock (ColSync.GetCollectionSyncLock())
                {
                    ExistenceBasketItemRspDataSource.Clear();
                    List<AgreeMarginCompactViewModel> retVal = convObj.retVal;
                    if (retVal != null && retVal.Count > 0)
                    {
                        retVal.ForEach((p) => ExistenceBasketItemRspDataSource.Add(p));
                    }
                }
                return new Tuple<int, string>((int)ErrorCode.ec_success, "篮子合约详细查询成功");
            }
            WCATSWPF.Helper.WHelper.AppendEventLog(WCATSWPF.Const.LogLevel.Error, "ZZSvc_NC0009 message query error : " + convObj?.sErrorMsg);
            return new Tuple<int, string>(convObj.nRetCode, convObj.sErrorMsg);
        }
    }
}
