/*
 * Backs a dialog that edits the buy-side and sell-side order parameters of the hedge strategy
 * together. The constructor creates one ETFAndFuturesHedgeTradeParamViewModel per side, each
 * already filled with its defaults. Confirm raises ChangeParamEvent and then closes; Cancel only
 * closes. A subscriber that reads BuyParam and SellParam inside the handler therefore sees the
 * edited values before the dialog goes away.
 */
using System;
using WCATSWPF.Common;
using System.Windows.Input;
using WCATSWPF.ViewModel.Trade;
using WCATSWPF.CATSAdapter;
using System.Windows.Xps;

namespace WCATSWPF.ViewModel.Strategy.ESFutureStrategy
{
    public class ETFAndFuturesHedgeUpdateParamViewModel : CloseableViewModel
    {
        #region properties

        private ETFAndFuturesHedgeTradeParamViewModel _BuyParam;
        private ETFAndFuturesHedgeTradeParamViewModel _SellParam;

        /// <summary>
        /// The setter is private, and only the constructor assigns the two side objects here.
        /// </summary>
        public ETFAndFuturesHedgeTradeParamViewModel BuyParam
        {
            get { return _BuyParam; }
            private set
            {
                if (_BuyParam != value)
                {
                    _BuyParam = value;
                    OnPropertyChanged(nameof(BuyParam));
                }
            }
        }

        public ETFAndFuturesHedgeTradeParamViewModel SellParam
        {
            get { return _SellParam; }
            private set
            {
                if (_SellParam != value)
                {
                    _SellParam = value;
                    OnPropertyChanged(nameof(SellParam));
                }
            }
        }

        #endregion

        #region constructor

        public ETFAndFuturesHedgeUpdateParamViewModel()
        {
            BuyParam = new ETFAndFuturesHedgeTradeParamViewModel(true);
            SellParam = new ETFAndFuturesHedgeTradeParamViewModel(false);
        }

        #endregion

        #region Command

        private ICommand _ConfirmCommand;

        public ICommand ConfirmCommand
        {
            get
            {
                if (_ConfirmCommand == null)
                {
                    // Created on first access and cached, so every binding shares one command
                    // instance.
                    _ConfirmCommand = new RelayCommand(prop =>
                    {
                        // Runs synchronously before CloseCommand, so handlers can read the edited
                        // parameters while this view model is still open.
                        ChangeParamEvent?.Invoke(this, new EventArgs());
                        this.CloseCommand.Execute("");
                        return;
                    });
                }
                return _ConfirmCommand;
            }
        }

        /// <summary>
        /// A public delegate field, not an event, so any holder can add with +=, replace all
        /// subscribers with =, or invoke it.
        /// </summary>
        public EventHandler ChangeParamEvent;

        private ICommand _CancelCommand;

        public ICommand CancelCommand
        {
            get
            {
                if (_CancelCommand == null)
                {
                    _CancelCommand = new RelayCommand(p =>
                    {
                        this.CloseCommand.Execute("");
                    });
                }
                return _CancelCommand;
            }
        }

        #endregion
    }
}
