/*
 * A singleton that resolves four per-account integer settings for payment auto-scan: fail order
 * count, continued fail order count, order speed queue and time unit in milliseconds. Each getter
 * asks AcctParamHelper for its setting key with the given account type and account. A lambda turns
 * the raw value into an int, and falls back to a built-in default when the value is not an
 * integer.
 */
using WCATSWPF.Helper;
using System.Windows;
using WCATSWPF.Common;
using WCATSWPF.View.Trade;
using WCATSWPF.Const;
using WCATSWPF.ViewModel.Trade;
using MessageBoxUtils;

namespace WCATSWPF.ViewModel.FinancingMargin
{
    public class PaymentAutoScanRIndexs
    {
        /// <summary>
        /// Created lazily in GetInstance under _mutext. The constructor is public, so other
        /// instances can still be made directly.
        /// </summary>
        private static PaymentAutoScanRIndexs _instance;
        private static readonly object _mutext = new object();

        /// <summary>
        /// The built-in defaults are 5000, 500, 15 and 1000. Being private, they can only change
        /// inside this class.
        /// </summary>
        private int PaymentAutoScan_RIndex_FailOrderCount { set; get; } = 5000;
        private int PaymentAutoScan_RIndex_FailOrderContinueCount { set; get; } = 500;
        private int PaymentAutoScan_RIndex_OrderSpeedQueue { set; get; } = 15;
        private int PaymentAutoScan_RIndex_TimeUnitMilliseconds { set; get; } = 1000;
        public PaymentAutoScanRIndexs()
        {

        }

        public static PaymentAutoScanRIndexs GetInstance()
        {
            lock (_mutext)
            {
                if (_instance == null)
                {
                    _instance = new PaymentAutoScanRIndexs();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Example: when the stored setting for this account is not an integer, the lambda returns
        /// the default 5000.
        /// </summary>
        public int FailOrderCounts(string acctType, string acct)
        {
            return AcctParamHelper.GetInstance().GetParam(x =>
             {
                 return x.IsInt() ? x.ToInt() : PaymentAutoScan_RIndex_FailOrderCount;
             }, SettingConst.PaymentAutoScan_RIndex_FailOrderCount, acctType, acct);
        }

        public int FailOrderContinueCounts(string acctType, string acct)
        {
            return AcctParamHelper.GetInstance().GetParam(x =>
            {
                return x.IsInt() ? x.ToInt() : PaymentAutoScan_RIndex_FailOrderContinueCount;
            }, SettingConst.PaymentAutoScan_RIndex_FailOrderContinueCount, acctType, acct);
        }

        public int OrderSpeedQueue(string acctType, string acct)
        {
            return AcctParamHelper.GetInstance().GetParam(x =>
           {
               return x.IsInt() ? x.ToInt() : PaymentAutoScan_RIndex_OrderSpeedQueue;
           }, SettingConst.PaymentAutoScan_RIndex_OrderSpeedQueue, acctType, acct);
        }

        public int TimeUnitMilliseconds(string acctType, string acct)
        {
            return AcctParamHelper.GetInstance().GetParam(x =>
            {
                return x.IsInt() ? x.ToInt() : PaymentAutoScan_RIndex_TimeUnitMilliseconds;
            }, SettingConst.PaymentAutoScan_RIndex_TimeUnitMilliseconds, acctType, acct);
        }
    }
}
