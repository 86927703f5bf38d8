/*
 * Lets the user pick one account from a view of accounts supplied by CATSAccountInfoAdapter and
 * hands the pick to whoever subscribes to SelectEvent. The selection is bound through
 * SelectedAccount, and ConfirmCommand reports it and then closes the view through the base class's
 * CloseCommand.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;
using WCATSWPF.Common;
using WCATSWPF.DataModel;
using WCATSWPF.CATSAdapter;

namespace WCATSWPF.ViewModel.Strategy
{
    public class AccountSelectViewModel : CloseableViewModel
    {
        public AccountSelectViewModel()
        {
            LoginedAccountView = CATSAccountInfoAdapter.CreateValideAccountView();
        }

        public event Action<ModelAccount> SelectEvent;

        public ICollectionView LoginedAccountView { get; private set; }

        private ModelAccount _SelectedAccount;
        public ModelAccount SelectedAccount
        {
            get
            {
                return _SelectedAccount;
            }
            set
            {
                if (_SelectedAccount != value)
                {
                    _SelectedAccount = value;
                    OnPropertyChanged(nameof(SelectedAccount));
                }
            }
        }

        private ICommand _ConfirmCommand;
        public ICommand ConfirmCommand
        {
            get
            {
                if (_ConfirmCommand == null)
                    _ConfirmCommand = new RelayCommand(param =>
                    {
                        // Subscribers receive whatever SelectedAccount holds at that moment, which
                        // is null if nothing was chosen; the view closes after the event returns.
                        SelectEvent?.Invoke(SelectedAccount);
                        CloseCommand.Execute(null);
                    });

                return _ConfirmCommand;
            }
        }
    }
}
