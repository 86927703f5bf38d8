/*
 * Dialog view model that collects a YLGESS account and a trading unit. ConfirmCommand checks that
 * the account view model and its current account exist and that TradingUnits is not blank. If
 * either check fails, it shows a reminder box and stays open. Otherwise it raises ConfirmEvent and
 * closes.
 */
using System;
using System.Windows;
using System.Windows.Input;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Trade;
using WCATSWPF.ViewModel.Trade.YLGESS;
using ResourcesHelper = System.ResourcesHelper;

namespace WCATSWPF.ViewModel.Strategy.GoldETFPremiumDiscount
{
    public class YLGESSMarketingAddViewModel : CloseableViewModel
    {
        public event EventHandler ConfirmEvent;

        private ICommand _ConfirmCommand;
        public ICommand ConfirmCommand
        {
            get
            {
                if (_ConfirmCommand == null)
                {
                    _ConfirmCommand = new RelayCommand((param) =>
                    {
                        if (YLGESSAccount == null || YLGESSAccount.CurrentAccount == null)
                        {
                            MessageBoxUtils.WPFMessageBox.Show($"{System.ResourcesHelper.GetResource("Res_TheAccountDoesNotExistHasNotBeenLoggedInOrHasNotBeenAuthorized")}", ResourcesHelper.GetResource("Res_Remind"), true);
                            return;
                        }
                        if (TradingUnits.IsNullOrEmptyOrWhiteSpace())
                        {
                            // The message says the trading unit cannot be empty.
                            MessageBoxUtils.WPFMessageBox.Show("交易单元不能为空",ResourcesHelper.GetResource("Res_Remind"), true);
                            return;
                        }


                        // Handlers run while the dialog is still open. Either failed check above
                        // returns before this point, so it is not raised.
                        ConfirmEvent?.Invoke(this, new EventArgs());
                        CloseCommand.Execute(null);
                    });
                }
                return _ConfirmCommand;
            }
        }
        /// <summary>
        /// Starts as a YLGESSAccountComprehensiveInfoViewModel. The constructor subscribes to
        /// AccountChanged on this initial instance.
        /// </summary>
        public AccountComprehensiveInfoViewModel YLGESSAccount { get; set; } = new YLGESSAccountComprehensiveInfoViewModel();

        private string _TradingUnits;
        public string TradingUnits
        {
            get { return _TradingUnits; }
            set
            {
                if (_TradingUnits != value)
                {
                    _TradingUnits = value;
                    OnPropertyChanged(nameof(TradingUnits));
                }
            }
        }

        public YLGESSMarketingAddViewModel()
        {
            YLGESSAccount.AccountChanged += YLGESSAccount_AccountChanged;
        }

        private void YLGESSAccount_AccountChanged(object sender, EventArgs e)
        {
        }

    }
}
