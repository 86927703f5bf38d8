/*
 * Holds one manager's product-authorization items and answers whether a trade account or a product
 * is authorized. An adapter call fills or refreshes the shared AuthorizeItems collection before it
 * reports through a callback. The two Refresh methods reload that collection and then evaluate the
 * stored items.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using WCATSWPF.CATSAdapter;

namespace WCATSWPF.ViewModel
{
    #region ManagerAuthorizeViewModel

    public class ManagerAuthorizeViewModel : CloseableViewModel
    {
        public string ManagerID { get; private set; }
        public ObservableCollection<AuthorizeItemViewModel> AuthorizeItems { get; private set; }

        public ManagerAuthorizeViewModel(string managerID)
        {
            ManagerID = managerID;
            AuthorizeItems = new ObservableCollection<AuthorizeItemViewModel>();
        }

        /// <summary>
        /// Always returns true. Success or failure of the load reaches the caller only through the
        /// callback's flag and message.
        /// </summary>
        public bool LoadAuthorize(Action<bool, string> callback)
        {
            CATSManagerAuthorizeAdapter.LoadAuthorize(ManagerID, AuthorizeItems, callback);
            return true;
        }

        /// <summary>
        /// Only the first item matching both account and account type counts. If there is no match,
        /// the account is treated as not authorized.
        /// </summary>
        public bool IsTradeAccountAuthorized(string account, string acctType)
        {
            AuthorizeItemViewModel item = AuthorizeItems.FirstOrDefault(x => x.Account == account && x.Accttype == acctType);
            return (item != null) && item.Status;
        }

        /// <summary>
        /// Covers only items under the CATS account that is current at the time of the call. The
        /// product counts as authorized only when at least one item matches and every matching item
        /// has Status true.
        /// </summary>
        public bool IsProductAuthorized(string productID)
        {
            if (string.IsNullOrEmpty(productID))
                return false;
            bool isAuthorized = false;
            string currentCatsacct = CATSAccountInfoAdapter.GetCATSAccountInfo().CatsAccount;
            var itemList = AuthorizeItems.Where(x => (x.Catsacct == currentCatsacct) && (x.ProductId == productID)).ToList();
            // For example, three matching items with statuses true, true and false give false. No
            // matching items also gives false.
            if (itemList != null && itemList.Count > 0)
            {
                isAuthorized = true;
                foreach (var item in itemList)
                {
                    if (!item.Status)
                    {
                        isAuthorized = false;
                        break;
                    }
                }
            }
            return isAuthorized;
        }

        public void RefreshTradeAccountAuthorizeStatus(string account, string acctType, Action<bool> callback)
        {
            // The load's own success flag and message are ignored. The callback is given whatever
            // the reloaded collection then says for this account.
            CATSManagerAuthorizeAdapter.LoadAuthorize(ManagerID, AuthorizeItems, (ret, msg) =>
            {
                callback?.Invoke(IsTradeAccountAuthorized(account, acctType));
            });
        }

        public void RefreshProductAuthorizeStatus(string productID, Action<bool> callback)
        {
            CATSManagerAuthorizeAdapter.LoadAuthorize(ManagerID, AuthorizeItems, (ret, msg) =>
            {
                callback?.Invoke(IsProductAuthorized(productID));
            });
        }
    }
    #endregion
}
