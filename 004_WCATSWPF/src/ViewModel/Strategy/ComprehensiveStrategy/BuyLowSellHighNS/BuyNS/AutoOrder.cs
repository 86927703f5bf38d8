/*
 * Runs one automatic order session at a time for its strategy. Start builds a new Session from
 * this object and starts it. The Session setter disposes any previous session before storing the
 * new one. CloseAsync cancels the current session, shows any error in a message box and then
 * re-enables the control. Check adds the buy-parameter validation to the base checks.
 */
using System;
using System.Windows;
using WCATSWPF.Common;
using WCATSWPF.Helper;
using WCATSWPF.View;

namespace WCATSWPF.ViewModel.Strategy.ComprehensiveStrategy.BuyLowSellHighNS.BuyNS
{
    public class AutoOrder : BuyLowSellHighBase
    {
        protected Session _Session;

        public AutoOrder(BuyLowSellHigh buyLowSellHigh) : base(buyLowSellHigh)
        {
        }
        public Session Session
        {
            get => _Session;
            set
            {
                if (_Session != value)
                {
                    // The old session is disposed before it is replaced, so a restart never leaves
                    // two sessions holding resources.
                    _Session?.Dispose();
                    _Session = value;
                    this.OnPropertyChanged(nameof(Session));
                }
            }
        }

        protected override async void CloseAsync()
        {
            try
            {
                if (_Session != null)
                {
                    await _Session.Cancel();
                }
            }
            catch (Exception ex)
            {
                MessageBoxUtils.WPFMessageBox.ShowError(ex);
            }
            finally
            {
                // This runs in finally, so the control is re-enabled even when cancelling throws
                // or no session exists.
                IsEnabled = true;
            }
        }


        public override void Check()
        {
            base.Check();
            this.BuyLowSellHigh.Param.CheckBuy();
        }
        protected override void Start()
        {
            this.Session = new Session(this);
            _Session.Start();
        }
    }
}
