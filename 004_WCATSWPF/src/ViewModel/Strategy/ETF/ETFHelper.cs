/*
 * Process-wide hub that passes ETF display settings from whoever changes them to every view model
 * that subscribed. Code reaches the single shared instance through GetInstance, subscribes to the
 * Changed events, and another part raises them by calling the matching ChangeEvent method with the
 * new value. Each method does nothing when no handler is attached.
 */
using System;
using Google.FlatBuffers;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;

namespace WCATSWPF.ViewModel.Strategy.ETF
{
    public sealed class ETFHelper
    {
        private static readonly object padlock = new object();
        private static ETFHelper mInstance = null;

        /// <summary>
        /// Double-checked locking: the outer null test skips the lock once the instance exists, and
        /// the inner test stops two threads that both saw null from creating two instances.
        /// </summary>
        public static ETFHelper GetInstance()
        {
            if (mInstance == null)
            {
                lock (padlock)
                {
                    if (mInstance == null)
                    {
                        mInstance = new ETFHelper();
                    }
                }
            }
            return mInstance;
        }

        public event Action<bool> CalcPnlUseFeeChanged;
        
        /// <summary>
        /// Raising the event calls every subscribed handler in order on the caller's thread, so
        /// handlers that touch the UI need the caller to be on the dispatcher thread.
        /// </summary>
        public void CalcPnlUseFeeChangeEvent(bool calcPnlUseFee)
        {
            if (CalcPnlUseFeeChanged != null)
            {
                CalcPnlUseFeeChanged(calcPnlUseFee);
            }
        }
        /// <summary>
        /// 显示盈亏
        /// </summary>    
        public event Action<bool> ShowPNLChkChanged;

        /// <summary>
        /// 显示盈亏
        /// </summary>    
        public void ShowPNLChkChangeEvent(bool calcPnlUseFee)
        {
            if (ShowPNLChkChanged != null)
            {
                ShowPNLChkChanged(calcPnlUseFee);
            }
        }
        public event Action<bool> CheckFloatPNLChanged;

        public void CheckFloatPNLChangeEvent(bool checkFloatPNL)
        {
            if (CheckFloatPNLChanged != null)
            {
                CheckFloatPNLChanged(checkFloatPNL);
            }
        }
        public event Action<bool> SHCreationRedemptionLimitUseCJLChanged;

        public void SHCreationRedemptionLimitUseCJLChangeEvent(bool shCRLimitChk)
        {
            if (SHCreationRedemptionLimitUseCJLChanged != null)
            {
                SHCreationRedemptionLimitUseCJLChanged(shCRLimitChk);
            }
        }
        /// <summary>
        /// Carries an integer interval rather than a flag, unlike the other events here.
        /// </summary>
        public event Action<int> BuySellETFSectorIntervalChanged;

        public void BuySellETFSectorIntervalChangeEvent(int interval)
        {
            if (BuySellETFSectorIntervalChanged != null)
            {
                BuySellETFSectorIntervalChanged(interval);
            }
        }
    }
}
