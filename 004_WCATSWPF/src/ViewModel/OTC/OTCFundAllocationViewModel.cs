/*
 * Holds an account-info view model and a date range whose start and end both default to the moment
 * of construction. It subscribes to the account-change event with a handler that does nothing, so
 * at present account switches have no effect here. The view model is created by the fund-transfer
 * page, which sets its CurrentAccount.
 */
using CATSBizManager_CSharp;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Trade.EQD;
using System;
using System.Windows;
using WCATSWPF.Const;
using System.Security.Principal;
using System.Reactive.Linq;
using WCATSWPF.ViewModel.OTC;

namespace WCATSWPF.ViewModel.OTC
{
    /// <summary>
    /// 忽略 场外资金调拨 
    /// </summary>
    public class OTCFundAllocationViewModel : OTCServiceBaseViewModel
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


        /// <summary>
        /// DateTime.Now includes the time of day, so both dates carry the construction time, not
        /// midnight.
        /// </summary>
        private DateTime _StartDate = DateTime.Now;
        public DateTime StartDate
        {
            get { return _StartDate; }
            set
            {
                UpdateProperty(ref _StartDate, value);
            }
        }

        private DateTime _EndDate = DateTime.Now;

        public DateTime EndDate
        {
            get { return _EndDate; }
            set
            {
                UpdateProperty(ref _EndDate, value);
            }
        }
        public OTCFundAllocationViewModel()
        {
            AccountComprehensiveInfo = new EQDAccountComprehensiveInfoViewModel();
            // The handler is empty, so a change of account leaves the dates and other state
            // untouched.
            AccountComprehensiveInfo.AccountChanged += AccountComprehensiveInfo_AccountChanged; ;
        }

        private void AccountComprehensiveInfo_AccountChanged(object sender, EventArgs e)
        {

        }
    }
}
