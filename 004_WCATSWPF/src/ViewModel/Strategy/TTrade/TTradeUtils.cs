/*
 * Gives T+0 trading pages one shared T0Utils. It is created lazily under a lock with the
 * TTRADE_FEE category and the T+0 black/white list selector. Fee and white list calls are
 * forwarded to it. The instance's white list update event is passed on through a static event, so
 * listeners subscribe here without ever holding the instance.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using CATSBizManager_CSharp;

using WCATSWPF.CATSAdapter;
using WCATSWPF.ViewModel.Base;
using WCATSWPF.ViewModel.Strategy.GYT0;

namespace WCATSWPF.ViewModel.Strategy.TTrade
{
    /// <summary>
    /// T+0交易页面相关方法类
    /// </summary>
    internal class TTradeUtils
    {
        /// <summary>
        /// Built on the first GetInstance call and then kept. Every static method below reaches
        /// T0Utils through it.
        /// </summary>
        static private T0Utils _instance;
        public static T0Utils GetInstance()
        {
            // The lock makes concurrent first calls build a single instance and attach the
            // forwarding handler once, so each update is raised once here.
            lock(_mutext)
            {
                if (_instance == null)
                {
                    _instance = new T0Utils(TTRADE_FEE_CATEGORY, BlackWhiteListMng.TTradeWhiteBlackListFor);
                    _instance.WhiteListUpdateEvent += _instance_WhiteListUpdateEvent;
                }
                return _instance;
            }
        }
        private static void _instance_WhiteListUpdateEvent(object sender, EventArgs e)
        {
            WhiteListUpdateEvent?.Invoke(sender, e);
        }
        public static GYT0FeeInfoViewModel LoadFeeInfos()
        {
            return GetInstance().LoadFeeInfos();
        }

        public static Task<GYT0FeeInfoViewModel> QueryFeeInfos()
        {
            return GetInstance().QueryFeeInfos();
        }

        public static Task<bool> SaveFeeInfos(GYT0FeeInfoViewModel feeInfos)
        {
            return GetInstance().SaveFeeInfos(feeInfos);
        }

        /// <summary>
        /// Static readonly fields are initialized before GetInstance first reads them, so the
        /// category and lock object are already set.
        /// </summary>
        private static readonly string TTRADE_FEE_CATEGORY = "TTRADE_FEE";
        private static readonly object _mutext = new object();


        #region BlackWhieList

        //获取白名单更新通知
        public static event EventHandler WhiteListUpdateEvent;

        /// <summary>
        /// 加载股票账户白名单
        /// </summary>
        public async static Task LoadWhiteList()
        {
            await GetInstance().LoadWhiteList();
        }

        /// <summary>
        /// 更新股票账户白名单
        /// </summary>
        /// <param name="whiteList"></param>
        public async static Task<CRetVal<int>> UpdateWhiteList(List<WhiteItem> whiteList)
        {
            return await GetInstance().UpdateWhiteList(whiteList);
        }

        /// <summary>
        /// 获取股票账户白名单
        /// </summary>
        public static List<WhiteItem> GetWhiteList()
        {
            return GetInstance().GetWhiteList();
        }

        public static WhiteItem GetWhiteItem(string acctType, string acct, string symbol)
        {
            return GetInstance().GetWhiteItem(acctType, acct, symbol);
        }
        #endregion
    }
}
