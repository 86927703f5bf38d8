/*
 * Composes the fund-transfer page from an account-info view model and three child view models:
 * deposit/withdrawal application, fund allocation and fast fund allocation. The constructor
 * creates the account info first and then hands its CurrentAccount to each child. Because the
 * account-change handler is empty, the children keep the account they were given at construction.
 * MDViewModel is exposed for binding but is not set here.
 */
using WCATSWPF.ViewModel.Trade.EQD;
using System;
using System.Windows.Controls;
using System.Windows;
using WCATSWPF.Common;
using WCATSWPF.CATSAdapter;

namespace WCATSWPF.ViewModel.OTC
{
    /// <summary>
    /// 忽略 OTC 资金调拨（开户插金、出金申请）
    /// </summary>
    public class OTCFundTransferViewModel : OTCServiceBaseViewModel
    {
        private EQDAccountComprehensiveInfoViewModel _AccountComprehensiveInfo;
        public EQDAccountComprehensiveInfoViewModel AccountComprehensiveInfo
        {
            get { return _AccountComprehensiveInfo; }
            set
            {
                UpdateProperty(ref _AccountComprehensiveInfo, value);
            }
        }

        private OTCDepositAndWithdrawalApplyViewModel _DepositAndWithdrawaVm;
        public OTCDepositAndWithdrawalApplyViewModel DepositAndWithdrawaVm
        {
            get { return _DepositAndWithdrawaVm; }
            set
            {
                UpdateProperty(ref _DepositAndWithdrawaVm, value);
            }
        }

        private OTCFundAllocationViewModel _FundAllocationVm;
        public OTCFundAllocationViewModel FundAllocationVm
        {
            get { return _FundAllocationVm; }
            set
            {
                UpdateProperty(ref _FundAllocationVm, value);
            }
        }
        private OTCFastFundAllocationViewModel _FastFundAllocationVm;
        public OTCFastFundAllocationViewModel FastFundAllocationVm
        {
            get { return _FastFundAllocationVm; }
            set
            {
                UpdateProperty(ref _FastFundAllocationVm, value);
            }
        }
        private CommonMDViewModel _mdViewModel;
        public CommonMDViewModel MDViewModel
        {
            get { return _mdViewModel; }
            set
            {
                UpdateProperty(ref _mdViewModel, value);
            }
        }
        public OTCFundTransferViewModel()
        {
            AccountComprehensiveInfo = new EQDAccountComprehensiveInfoViewModel();
            AccountComprehensiveInfo.AccountChanged += AccountComprehensiveInfo_AccountChanged;

            // All three null checks are true inside the constructor, since the backing fields
            // start as null.
            if (DepositAndWithdrawaVm == null)
            {
                DepositAndWithdrawaVm = new OTCDepositAndWithdrawalApplyViewModel();
                // Copies the account value present right now; later changes to
                // AccountComprehensiveInfo are not forwarded by this class.
                DepositAndWithdrawaVm.CurrentAccount = AccountComprehensiveInfo.CurrentAccount;
            }
                
            if (FundAllocationVm == null)
            {
                FundAllocationVm = new OTCFundAllocationViewModel();
                FundAllocationVm.CurrentAccount = AccountComprehensiveInfo.CurrentAccount;
            }
                
            if (FastFundAllocationVm == null)
            {
                FastFundAllocationVm = new OTCFastFundAllocationViewModel();
                FastFundAllocationVm.CurrentAccount = AccountComprehensiveInfo.CurrentAccount;
            }
               
        }
        /// <summary>
        /// Subscribed in the constructor but has no body, so account switches do not reach the
        /// child view models.
        /// </summary>
        private void AccountComprehensiveInfo_AccountChanged(object sender, EventArgs e)
        {
        }
    }
}
