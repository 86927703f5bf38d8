/*
 * Drives the automatic selling side of the strategy. Start creates and starts a Session, and
 * replacing a session disposes the old one. CloseAsync cancels the current session and always
 * re-enables the control afterwards. Check adds the sell-parameter check and the requirement that
 * some watched stock holds a position.
 */
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.Strategy.ComprehensiveStrategy.BuyLowSellHighNS.SellNS
{
    /// <summary>
    /// 自动下单
    /// </summary>
    public class AutoOrder : BuyLowSellHighBase
    {
        protected Session _Session;

        public AutoOrder(BuyLowSellHigh buyLowSellHigh) : base(buyLowSellHigh) { }

        public Session Session
        {
            get => _Session;
            set
            {
                if (_Session != value)
                {
                    _Session?.Dispose();
                    _Session = value;

                    OnPropertyChanged("Session");
                }
            }
        }

        protected override async void CloseAsync()
        {
            try
            {
                if (_Session != null)
                {
                    // A failed cancel is swallowed; the finally block still sets IsEnabled back to
                    // true.
                    await _Session.Cancel();
                }
            }
            catch (System.Exception)
            {
            }
            finally { IsEnabled = true; }
        }

        public override void Check()
        {
            base.Check();
            BuyLowSellHigh.Param.CheckSell();
            BuyLowSellHigh.OptionalStock.CheckPosition();
        }

        protected override void Start()
        {
            Session = new Session(this);
            _Session.Start();
        }
    }
}
