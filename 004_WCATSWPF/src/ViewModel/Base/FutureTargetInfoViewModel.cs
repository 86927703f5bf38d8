/*
 * Adds a hedge flag to the generic trade target and to its view model for futures accounts.
 * FutureTargetInfo carries HedgeFlag next to the inherited account, symbol, side and quantity
 * fields. It copies the flag only into another FutureTargetInfo and rejects an empty flag after
 * the base checks pass. FutureTargetInfoViewModel overrides the lazily created TargetInfo and
 * AccountComprehensiveInfo properties, so the base constructor builds the futures variants. On
 * each account change it rebuilds HedgeFlagList from the account type, then keeps the current flag
 * inside that list.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Trade;
using WCATSWPF.ViewModel.Trade.Future;

namespace WCATSWPF.ViewModel.Base
{
    public class FutureTargetInfo : TargetInfo
    {
        private string _HedgeFlag = string.Empty;
        public string HedgeFlag
        {
            get { return _HedgeFlag; }
            set
            {
                // The equality guard keeps PropertyChanged from firing when the same flag is
                // assigned again.
                if (_HedgeFlag != value)
                {
                    _HedgeFlag = value;
                    OnPropertyChanged("HedgeFlag");
                }
            }
        }

        /// <summary>
        /// Base fields are copied first through base.CopyTo. The hedge flag follows only when the
        /// target is itself a FutureTargetInfo, so copying into a plain TargetInfo drops it without
        /// error.
        /// </summary>
        public override void CopyTo(TargetInfo info)
        {
            if (info == null)
            {
                return;
            }
            base.CopyTo(info);
            if (info is FutureTargetInfo)
            {
                var futureInfo = info as FutureTargetInfo;
                futureInfo.HedgeFlag = this.HedgeFlag;
            }
        }

        /// <summary>
        /// Base codes 1 to 5 take priority, so 6 is returned only for an otherwise valid target
        /// with an empty flag. For example, an empty account together with an empty flag yields 1,
        /// not 6.
        /// </summary>
        public override int CheckValide()
        {
            int err = base.CheckValide();
            if (err != 0)
            {
                return err;
            }
            if(string.IsNullOrEmpty(this.HedgeFlag))
            {
                return 6;
            }
            return 0;
        }
    }

    class FutureTargetInfoViewModel : TargetInfoViewModel
    {
        /// <summary>
        /// The base constructor reads this property, and virtual dispatch reaches this override.
        /// The backing field therefore holds a FutureTargetInfo from the first access, which the
        /// "as FutureTargetInfo" casts in OnAccountChanged rely on.
        /// </summary>
        public override TargetInfo TargetInfo
        {
            get 
            {
                if (this._TargetInfo == null)
                {
                    this._TargetInfo = new FutureTargetInfo();
                }
                return this._TargetInfo;
            }
        }

        /// <summary>
        /// For the same reason, the account model created during base construction is the futures
        /// variant.
        /// </summary>
        public override AccountComprehensiveInfoViewModel AccountComprehensiveInfo
        {
            get
            {
                if (this._AccountComprehensiveInfo == null)
                {
                    this._AccountComprehensiveInfo = new FutureAccountComprehensiveInfoViewModel();
                }
                return this._AccountComprehensiveInfo;
            }
        }


        private IList<string> _HedgeFlagList;
        public IList<string> HedgeFlagList
        {
            get { return _HedgeFlagList; }
            set
            {
                if (_HedgeFlagList != value)
                {
                    _HedgeFlagList = value;
                    OnPropertyChanged("HedgeFlagList");
                }
            }
        }

        public FutureTargetInfoViewModel()
        {

        }


        /// <summary>
        /// Futures accounts get a code list: two codes for an overseas futures account, three
        /// otherwise. Any other account type gets an empty list.
        /// </summary>
        private void UpdateHedgeFlagList(string acctType)
        {

            if (CATSBizBase.IsFutureAcct(acctType))
            {
                if (WHelper.IsOverseaFutureAcct(acctType))
                {
                    // 投机、保值
                    this.HedgeFlagList = new List<string>() { "1", "3" };
                }
                else
                {
                    // 投机、保值、套利 
                    this.HedgeFlagList = new List<string>() { "1", "3", "2" };
                }


            }
            else
            {
                // An empty list, never null, is assigned, so OnAccountChanged can test Count after
                // this call.
                this.HedgeFlagList = new List<string>();
            }
        }

        /// <summary>
        /// Runs first from the base constructor and then on every account change. Base logic syncs
        /// the account and trade side before the hedge list is rebuilt. For example, with flag "2",
        /// switching to an overseas futures account gives list {"1","3"}, and the flag becomes "1".
        /// </summary>
        protected override void OnAccountChanged()
        {
            base.OnAccountChanged();
            // With no account model or no current account, an empty account type is passed, which
            // produces an empty list.
            this.UpdateHedgeFlagList(this.AccountComprehensiveInfo != null && AccountComprehensiveInfo.CurrentAccount != null ? AccountComprehensiveInfo.CurrentAccount.AcctType : string.Empty);
            // Without a current account the existing hedge flag is left untouched.
            if (this.AccountComprehensiveInfo.CurrentAccount != null)
            {
                if (this.HedgeFlagList == null || this.HedgeFlagList.Count == 0)
                {
                    (this.TargetInfo as FutureTargetInfo).HedgeFlag = string.Empty;
                    return;
                }
                if (!this.HedgeFlagList.Contains((this.TargetInfo as FutureTargetInfo).HedgeFlag))
                {
                    (this.TargetInfo as FutureTargetInfo).HedgeFlag = HedgeFlagList[0];
                }
            }
        }
    }
}
