/*
 * Loads the sub-entrusts of one basket entrust record into a bound list. The constructor wraps the
 * backing collection in a synchronized view that uses ViewLock. OnLoad starts an asynchronous
 * query keyed by the input record's account and AppNo. The query clears the list, then on success
 * formats each row's time and adds the rows, or on failure logs the error and shows a message. In
 * either case it finally asks WPF to re-evaluate command states.
 */
#region

using CATSBizManager_CSharp;
using MessageBoxUtils;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Const;
using WCATSWPF.Helper;

#endregion

namespace WCATSWPF.ViewModel.SecuritiesLending
{
    public class BasketItemEntrustViewMode : CloseableViewModel
    {
        /// <summary>
        /// The constructor builds CollctionEntrustView over this exact instance, so only in-place
        /// changes such as Clear and Add reach that view.
        /// </summary>
        private ObservableCollection<AgreeMarginEntrustViewModel> _ContractVoucherEntrustRspDataSource = new ObservableCollection<AgreeMarginEntrustViewModel>();
        private SyncNeedListCollecitonView collectionEntrustView;

        public ObservableCollection<AgreeMarginEntrustViewModel> ContractVoucherEntrustRspDataSource
        {
            get => _ContractVoucherEntrustRspDataSource;
            set
            {
                if (_ContractVoucherEntrustRspDataSource != value)
                {
                    _ContractVoucherEntrustRspDataSource = value;
                    OnPropertyChanged(nameof(ContractVoucherEntrustRspDataSource));
                }
            }
        }

        private CollectionSynchronization ColSync { get; set; } = new();

        /// <summary>
        /// Passed with the collection to SafeCreateView, tying the view to this lock object.
        /// </summary>
        public object ViewLock { get; private set; } = new();

        public SyncNeedListCollecitonView CollctionEntrustView
        {
            get => collectionEntrustView;
            set { if (collectionEntrustView != value) { collectionEntrustView = value; OnPropertyChanged(nameof(CollctionEntrustView)); } }
        }

        private AgreeMarginEntrustViewModel _inputmod;

        /// <summary>
        /// The record is only stored here, and the query waits until OnLoad.
        /// </summary>
        public BasketItemEntrustViewMode(AgreeMarginEntrustViewModel mod)
        {
            CollctionEntrustView = SyncNeedListCollecitonView.SafeCreateView(_ContractVoucherEntrustRspDataSource, ViewLock);
            _inputmod = mod;
        }

        /// <summary>
        /// remind viewmode to refresh data
        /// </summary>
        /// <param name="param"></param>
        protected override void OnLoad(object param)
        {
            // Without an input record the list stays empty and no query is sent.
            if (_inputmod != null)
            {
                QueryBasketItemEntrust(_inputmod);
            }
        }

        /// <summary>
        /// basket item entruste
        /// </summary>
        /// <param name="model">params mod</param>
        private async void QueryBasketItemEntrust(AgreeMarginEntrustViewModel model)
        {
            var acctType = model.AcctType;
            // For A5 credit accounts the client ID goes in the fund account slot; otherwise the
            // record's FundAccount is used.
            string fundAcct = WHelper.IsA5CreditAcct(model.AcctType) ? model.ClientID : model.FundAccount;
            var contractNo = "";
            var startDate = "";
            var endDate = "";
            var begNo = "";
            var count = "";
            var undo = "2";
            var exchangeType = "";
            var stkCode = "";
            var stkType = "";
            var bsFlag = "0";
            var entrustStatus = "";
            var isBatch = "";
            var batchNo = "";
            var batchGetNo = "";
            var appointNo = "";
            // AppNo and the account are the only values taken from the input record; the other
            // filters are fixed strings or blank.
            var appNo = model.AppNo;
            var sGroupType = "";
            var sEntrustCode = "";
            var sEntrustStatus = "";
            
            CRetVal<System.Collections.Generic.List<AgreeMarginEntrustViewModel>> entrustOrders = await CATSAwaitAdapter.QueryCreditAgreeMarginApplyOrderNew(
                                acctType,
                                fundAcct,
                                contractNo,
                                startDate,
                                endDate,
                                begNo,
                                "",
                                count,
                                undo,
                                exchangeType,
                                stkCode,
                                stkType,
                                bsFlag,
                                entrustStatus,
                                isBatch,
                                batchNo,
                                batchGetNo,
                                appointNo,
                                appNo,
                                sGroupType,
                                sEntrustCode,
                                sEntrustStatus);

            // Clearing happens after the await on every outcome, so a failed query leaves the list
            // empty rather than showing stale rows.
            ContractVoucherEntrustRspDataSource.Clear();

            // A null result or any nonzero return code takes the error branch.
            if (entrustOrders != null && entrustOrders.nRetCode == 0)
            {
                var rspModels = entrustOrders.retVal;
                if (rspModels != null && rspModels.Count > 0)
                {
                    rspModels.ForEach(a =>
                    {
                        // CurrTime is read as an integer HHMMSSmmm with the milliseconds dropped;
                        // for example, 93015000 gives 93015000/10000000=9, 3015000/100000=30, and
                        // 15000/1000=15, producing "CurrDate 09:30:15".
                        a.CurrTimeFormat = $"{a.CurrDate} {(int.Parse(a.CurrTime.TrimEnd()) / 10000000).ToString("00")}:{(int.Parse(a.CurrTime.TrimEnd()) % 10000000 / 100000).ToString("00")}:{(int.Parse(a.CurrTime.TrimEnd()) % 100000 / 1000).ToString("00")}";
                    });

                    rspModels.ForEach(p =>
                    {
                        ContractVoucherEntrustRspDataSource.Add(p);
                    });
                }
            }
            else
            {
                // With a null result, the null-conditional accesses leave the code and message
                // blank in the log and dialog text.
                WHelper.AppendEventLog(LogLevel.Error, $"NewZZSvc_NC0008 message query error :{entrustOrders?.nRetCode} {entrustOrders?.sErrorMsg}");

                WPFMessageBox.Show($"篮子子委托查询失败:" + $"[{entrustOrders?.nRetCode}]" + entrustOrders?.sErrorMsg, ResourcesHelper.GetResource("Res_Remind", null), true);
            }
            // Makes WPF re-query CanExecute on commands, dispatched to the UI thread, after the
            // list has changed.
            await Application.Current.Dispatcher.BeginInvoke(new Action(() => { CommandManager.InvalidateRequerySuggested(); }));
        }
    }
}
