/*
 * Lets the user pick accounts from a list and mark them for deletion. The constructor builds an
 * AccountInfoView over the caller's collection with a private lock object, registers that lock
 * with WPF so the collection may be changed off the UI thread, and sets up the view's selection
 * manager. After a Yes confirmation, DeleteCommand sets IsDelete on each selected account and
 * raises DeleteComplteted; removing the accounts is left to whoever handles the event.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using WCATSWPF.Common;
using WCATSWPF.ViewModel;
using WCATSWPF.ViewModel.Strategy;

namespace WCATSWPF.ViewModel.Strategy.CreditAlgoClosePosition
{
	public class DeleteFundAccountViewModel : CloseableViewModel
	{

		public event EventHandler DeleteComplteted;
		public DeleteFundAccountViewModel(ObservableCollection<AccountInfoViewModel> accounts)
        {
			_AccountsSync = new CollectionSynchronization();
			_Accounts = new ObservableCollection<AccountInfoViewModel>();
			// The view wraps the caller's own collection, so IsDelete is set on the same account
			// objects the caller holds.
			_Accounts = accounts;
			FundAccountListView = AccountInfoView.CreateAccountInfoView(_Accounts, _AccountsSync);
			BindingOperations.EnableCollectionSynchronization(_Accounts, _AccountsSync);
			if (FundAccountListView is AccountInfoView view)
            {
				view.InitSelectionManager();
			}
		}

		private SyncNeedListCollecitonView _FundAccountListView;
		public SyncNeedListCollecitonView FundAccountListView
		{
			get { return _FundAccountListView; }
			set {
				if (_FundAccountListView != value)
				{
					_FundAccountListView = value;
					OnPropertyChanged("FundAccountListView");
				}
			}
		}

		private object _AccountsSync;
		private ObservableCollection<AccountInfoViewModel> _Accounts;

		#region 删除信用账户命令
		private ICommand _DeleteCommand;
		public ICommand DeleteCommand
		{
			get
			{
				if (_DeleteCommand == null)
				{
					_DeleteCommand = new RelayCommand((param) =>
					{
						if (MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_ConfirmDeleteAccount"), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo) != MessageBoxResult.Yes)
							return;

						List<AccountInfoViewModel> arySelectedAccounts = (FundAccountListView as AccountInfoView).SelectionManager.GetSelectedItems<AccountInfoViewModel>().ToList();

                        // With nothing selected, no account changes and the event is not raised.
                        if (arySelectedAccounts != null && arySelectedAccounts.Count > 0)
                        {
                            foreach (AccountInfoViewModel account in arySelectedAccounts)
                            {
                                account.IsDelete = true;
                            }
                            DeleteComplteted?.Invoke(this, new EventArgs());
						}
					});
				}

				return _DeleteCommand;
			}
		}
		#endregion
	}
}
