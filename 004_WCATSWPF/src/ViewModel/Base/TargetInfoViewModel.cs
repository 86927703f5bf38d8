/*
 * Keeps a TargetInfo in step with an account-selection view model and supplies the trade sides
 * valid for the selected account type. Both objects are created lazily through virtual properties,
 * so subclasses can substitute their own types. The constructor subscribes to both AccountChanged
 * events and then runs OnAccountChanged once. A target account change is pushed to the account
 * model, and the target is cleared if the model does not settle on the same account. An account
 * model change copies its account into the target, rebuilds TradeSideList and keeps TradeSide
 * within it.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using WCATSWPF.Common;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.Base
{
    public class TargetInfoViewModel : BindableBase
    {
        /// <summary>
        /// Protected so subclass overrides of TargetInfo can populate the same field.
        /// </summary>
        protected TargetInfo _TargetInfo;
        public virtual TargetInfo TargetInfo
        {
            get 
            {
                if (this._TargetInfo == null)
                {
                    this._TargetInfo = new TargetInfo();
                }
                return this._TargetInfo;
            }
        }

        protected AccountComprehensiveInfoViewModel _AccountComprehensiveInfo;
        public virtual AccountComprehensiveInfoViewModel AccountComprehensiveInfo 
        {
            get
            {
                if (this._AccountComprehensiveInfo == null)
                {
                    // The base view model defaults to a stock-account model. Subclasses override
                    // the property to change this.
                    this._AccountComprehensiveInfo = new StockAccountComprehensiveInfoViewModel();
                }
                return this._AccountComprehensiveInfo;
            }
        }


        public IList<string> _TradeSideList;
        public IList<string> TradeSideList 
        { 
            get
            {
                return _TradeSideList;
            }
            private set
            {
                if (this._TradeSideList != value)
                {
                    _TradeSideList = value;
                    this.OnPropertyChanged("TradeSideList");
                }
            }
        }

        /// <summary>
        /// Subscriptions come before the initial OnAccountChanged call. Virtual calls here reach
        /// subclass overrides before the subclass constructor body has run.
        /// </summary>
        public TargetInfoViewModel()
        {
            this.TargetInfo.AccountChanged += this.TargetInfo_AccountChanged;
            this.AccountComprehensiveInfo.AccountChanged += this.AccountComprehensiveInfo_AccountChanged;
            this.OnAccountChanged();
        }

        /// <summary>
        /// Pushes the target's account into the account model. If the model then has no current
        /// account, or a different account or type, the target's account is blanked.
        /// </summary>
        private void TargetInfo_AccountChanged(object? sender, EventArgs e)
        {
            this.AccountComprehensiveInfo.SetAccount(this.TargetInfo.Acct, this.TargetInfo.AcctType);
            if (this.AccountComprehensiveInfo.CurrentAccount == null
                || !(this.AccountComprehensiveInfo.CurrentAccount.Account == this.TargetInfo.Acct)
                || !(this.AccountComprehensiveInfo.CurrentAccount.AcctType == this.TargetInfo.AcctType))
            {
                // Blanking goes through SetAccount. When the target held an account, this raises
                // AccountChanged again and re-enters this handler with empty values.
                this.TargetInfo.SetAccount(string.Empty, string.Empty);
            }

        }

        private void AccountComprehensiveInfo_AccountChanged(object? sender, EventArgs e)
        {
            OnAccountChanged();
        }
        
        /// <summary>
        /// Order matters: the target gets the account first, then the side list is rebuilt, then
        /// TradeSide is adjusted. For example, moving from a stock account (list {"1","2"}) to a
        /// domestic futures account leaves side "1" outside {"FA",...}, so it becomes "FA".
        /// </summary>
        protected virtual void OnAccountChanged()
        {
            this.SetAccountInfoToTarget();
            this.UpdateTradeSideList(this.AccountComprehensiveInfo != null && AccountComprehensiveInfo.CurrentAccount != null ? AccountComprehensiveInfo.CurrentAccount.AcctType : string.Empty);
            // With no current account, TradeSide keeps its previous value.
            if (this.AccountComprehensiveInfo.CurrentAccount != null)
            {
                // An account type with no known sides clears the side rather than leaving a stale
                // value.
                if (this.TradeSideList.Count == 0)
                {
                    this.TargetInfo.TradeSide = string.Empty;
                    return;
                }
                if (!this.TradeSideList.Contains(this.TargetInfo.TradeSide))
                {
                    this.TargetInfo.TradeSide = TradeSideList[0];
                }
            }
        }

        #region 交易方向列表

        /// <summary>
        /// Account type families are tested in order, and the first match wins. An unrecognised
        /// type yields an empty list.
        /// </summary>
        private void UpdateTradeSideList(string acctType)
        {

            if (CATSBizBase.IsStockAcct(acctType))
            {
                // 1证券账户
                // 买入、卖出
                this.TradeSideList = new List<string>() { "1", "2" };
            }
            else if (CATSBizBase.IsCreditAcct(acctType))
            {
                // 14两融账户
                // 买入、开仓买入、平仓卖出、卖出、开仓卖出、平仓买入
                this.TradeSideList = new List<string>() { "1", "A", "2", "B", "C", "D" };
            }
            else if (CATSBizBase.IsFutureAcct(acctType))
            {
                if (WHelper.IsOverseaFutureAcct(acctType))
                {
                    // 海外期货账户，没有开平标识
                    // 买入、卖出
                    this.TradeSideList = new List<string>() { "1", "2" };
                }
                else
                {
                    // 12期货账户
                    // 买开、卖开、卖平、买平、卖平今、买平今
                    this.TradeSideList = new List<string>() { "FA", "FC", "FG", "FB", "FD", "FH" };
                }

            }
            else if (CATSBizBase.IsOptionAcct(acctType))
            {
                // 13期权账户
                // 买开、卖开、卖平、买平
                this.TradeSideList = new List<string>() { "FA", "FC", "FB", "FD", "OA", "OB" };
            }
            else if (CATSBizBase.IsFixEQDAcct(acctType) || CATSBizBase.IsGFixEQDAcct(acctType))
            {
                // 收益互换买入、收益互换卖出、收益互换合约建仓、收益互换合约平仓
                this.TradeSideList = new List<string>() { "1", "2", "E30", "E40" };
            }
            else
            {
                // Empty rather than null, because OnAccountChanged reads Count without a null
                // check.
                this.TradeSideList = new List<string>();
            }
        }
        #endregion

        #region 账户相关工具
        /// <summary>
        /// With no current account, the target is cleared to empty account and type. SetAccount
        /// raises the target's AccountChanged only if it held something before.
        /// </summary>
        private void SetAccountInfoToTarget()
        {
            //账户没有设置时清空目标账户
            if (this.AccountComprehensiveInfo.CurrentAccount != null)
            {
                TargetInfo.SetAccount(this.AccountComprehensiveInfo.CurrentAccount.Account, this.AccountComprehensiveInfo.CurrentAccount.AcctType);
            }
            else
            {
                TargetInfo.SetAccount(string.Empty, string.Empty);
            }

        }
        #endregion
    }
}
