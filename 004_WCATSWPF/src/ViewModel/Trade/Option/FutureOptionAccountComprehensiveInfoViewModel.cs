/*
 * Two account-info view models that differ from their base in which accounts they list, and for
 * futures options also in a flag for the selected account. The futures-option one lists valid
 * futures or option accounts that are not overseas futures, and updates IsCurrentAccountOption at
 * construction and on each account change. The other lists valid accounts that
 * WHelper.IsSELREVEXOptionAcct accepts.
 */
using CATSBizManager_CSharp;
using System;
using System.Runtime.CompilerServices;
using WCATSWPF.Helper;
using static WCATSWPF.Helper.WHelper;
using WCATSWPF.DataModel;

namespace WCATSWPF.ViewModel.Trade.Option
{
    public class FutureOptionAccountComprehensiveInfoViewModel : AccountComprehensiveInfoViewModel
    {
        public FutureOptionAccountComprehensiveInfoViewModel()
        {
            this.AccountChanged += FutureOptionAccountComprehensiveInfoViewModel_AccountChanged;
            // Sets the flag for the account selected at construction, before any change event
            // arrives.
            UpdateFutureOptionFlag();
        }


        private void FutureOptionAccountComprehensiveInfoViewModel_AccountChanged(object sender, EventArgs e)
        {
            UpdateFutureOptionFlag();
        }

        private bool _IsCurrentAccountOption;
        /// <summary>
        /// 当前账户是否期权
        /// </summary>
        public bool IsCurrentAccountOption
        {
            get
            {
                return this._IsCurrentAccountOption;
            }
            set
            {
                this.UpdateProperty<bool>(ref this._IsCurrentAccountOption, value, "IsCurrentAccountOption");
            }
        }

        private void UpdateFutureOptionFlag()
        {
            // False when no account is selected.
            this.IsCurrentAccountOption = this.CurrentAccount != null && CATSBizBase.IsOptionAcct(this.CurrentAccount.AcctType);
        }

        protected override bool AccountFilter(ModelAccount account)
        {
            return account.IsAccountValide
                    && !WHelper.IsOverseaFutureAcct(account.AcctType) //海外期货暂时剔除
                    && (CATSBizBase.IsFutureAcct(account.AcctType) || CATSBizBase.IsOptionAcct(account.AcctType));
        }

    }

    /// <summary>
    /// 港股通期权
    /// </summary>
    public class SELREVEXOptionAccountComprehensiveInfoViewModel : AccountComprehensiveInfoViewModel
    {
        protected override bool AccountFilter(ModelAccount account)
        {
            return account.IsAccountValide
                    && WHelper.IsSELREVEXOptionAcct(account.AcctType);
        }
    }
}
