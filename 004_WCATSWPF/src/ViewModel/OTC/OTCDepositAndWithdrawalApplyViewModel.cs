/*
 * Holds one account's comprehensive-info view model and a start/end date range, with each property
 * set through UpdateProperty. The constructor creates the account view model and subscribes to its
 * AccountChanged event.
 */
using System;
using System.Windows;
using WCATSWPF.ViewModel.Trade.EQD;
using static WCATSWPF.ViewModel.Trade.EQD.EQDAccountComprehensiveInfoViewModel;

namespace WCATSWPF.ViewModel.OTC
{
    public class OTCDepositAndWithdrawalApplyViewModel:OTCServiceBaseViewModel
    {
        private EQDAccountComprehensiveInfoViewModel _AccountComprehensiveInfo;
        /// <summary>
        /// Only the instance built in the constructor carries the AccountChanged subscription, so a
        /// later replacement is not listened to.
        /// </summary>
        public EQDAccountComprehensiveInfoViewModel AccountComprehensiveInfo { get => _AccountComprehensiveInfo;
            set => UpdateProperty(ref _AccountComprehensiveInfo, value); }

        public DateTime StartDate { get => _StartDate;
            set => UpdateProperty(ref _StartDate, value); }

        public DateTime EndDate { get => _EndDate;
            set => UpdateProperty(ref _EndDate, value); }

        /// <summary>
        /// Both dates default to the local time of construction, time of day included, so the range
        /// starts empty.
        /// </summary>
        private DateTime _StartDate = DateTime.Now;
        private DateTime _EndDate = DateTime.Now;

        /// <summary>
        /// The instance is assigned before subscribing, because the subscription goes through the
        /// property.
        /// </summary>
        public OTCDepositAndWithdrawalApplyViewModel()
        {
            // 初始化单个账户综合信息
            AccountComprehensiveInfo = new EQDAccountComprehensiveInfoViewModel();

            // 监听账户变化事件
            AccountComprehensiveInfo.AccountChanged += AccountComprehensiveInfo_AccountChanged;
        }

        // 响应账户变化
        private void AccountComprehensiveInfo_AccountChanged(object? sender, EventArgs e)
        {
        }
    }
}
