/*
 * Provides the shared account fields of asset view models: selection and edit flags, currency,
 * account, account type and descriptive texts. Changing Account or AccountType rebuilds AcctDesc
 * and Remark from the model account that CATSAccountInfoAdapter returns for that pair. AssetInfo
 * adds the abstract position-view factory that each concrete asset type fills in.
 */
using WCATSWPF.CATSAdapter;

namespace WCATSWPF.ViewModel.Mine
{
  public class AssetBaseInfo : BaseViewModel, IAssetBaseInfo, ISelectableItem
    {
        protected bool _IsSelected = false;
        public bool IsSelected
        {
            get { return _IsSelected; }
            set {if(_IsSelected != value)
                { _IsSelected = value; OnPropertyChanged("IsSelected"); }}
        }

        protected bool _IsCurrentEditable = true;
        public bool IsCurrentEditable
        {
            get { return _IsCurrentEditable; }
            set { if (_IsCurrentEditable != value) { _IsCurrentEditable = value; OnPropertyChanged("IsCurrentEditable"); } }
        }

        private string _currency = string.Empty;
        public string Currency
        {
            get { return _currency; }
            set { if (_currency != value) { _currency = value; OnPropertyChanged("Currency"); } }
        }

        private string _Account = string.Empty;
        public string Account
        {
            get { return _Account; }
            // UpdateAcctDesc runs before the Account notification, so AcctDesc and Remark already
            // hold the new text when listeners hear of the change.
            set { if (_Account != value) { _Account = value; UpdateAcctDesc(); OnPropertyChanged("Account"); } }
        }

        private string _AccountType = string.Empty;
        public string AccountType
        {
            get { return _AccountType; }
            set { if (_AccountType != value) { _AccountType = value; UpdateAcctDesc(); OnPropertyChanged("AccountType"); } }
        }

        private string _AccountRemark = string.Empty;
        public string AccountRemark
        {
            get { return _AccountRemark; }
            set { if (_AccountRemark != value) { _AccountRemark = value;  OnPropertyChanged("AccountRemark"); } }
        }

        private string _AcctDesc = string.Empty;
        public string AcctDesc
        {
            get { return _AcctDesc; }
            set { if (_AcctDesc != value) { _AcctDesc = value; OnPropertyChanged("AcctDesc"); } }
        }


        /// <summary>
        /// Example: Account "A1" with AccountType "T" and model remark "R" gives "A1  [T]  R"; with
        /// no model account it gives "A1  [T]  " and empties Remark. While only one of the two is
        /// set, the lookup uses the other's empty string.
        /// </summary>
        private void UpdateAcctDesc()
        {
            var modelAccount = CATSAccountInfoAdapter.GetModelAccount(Account, AccountType);
            if (modelAccount != null)
            {
                AcctDesc = string.Format("{0}  [{1}]  {2}", Account, AccountType, modelAccount.Remark);
                Remark = modelAccount.Remark;
            } //如果正常取到账户信息，则将账户信息formart后在账户栏内显示
            else
            {
                AcctDesc = Account + "  [" + AccountType + "]  ";
                Remark = string.Empty;
            }  //如果没有取到账户信息，则只显示账户和账户类型
        }

        private string _Remark = string.Empty;
        public string Remark
        {
            get { return _Remark; }
            set { this.UpdateProperty(ref _Remark, value, "Remark");  }
        }

        private string _ExtAcct = string.Empty;
        public string ExtAcct
        {
            get { return _ExtAcct; }
            set { this.UpdateProperty(ref _ExtAcct, value, "ExtAcct"); }
        }
    }

    abstract public class AssetInfo : AssetBaseInfo
    {
        /// <summary>
        /// Implementations return a view over the shared position list filtered to this asset's
        /// account, as the YLGESS asset does.
        /// </summary>
        abstract public SyncNeedListCollecitonView CreatePositionView();
    }

}
