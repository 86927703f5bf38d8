/*
 * Drives the futures close-position dialog for one position. The constructor subscribes the
 * position's bid/ask book, builds a futures trade widget and prefills it from the position, and
 * unsubscribes the book when the dialog requests closing. The limit and market close commands set
 * the widget's price type and pass the precomputed trade side to the order's submit command. When
 * the order completes, the dialog closes itself.
 */
using CATSBizManager_CSharp;
using System;
using System.Linq;
using System.Runtime.Remoting;
using System.Windows.Input;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Mine;

namespace WCATSWPF.ViewModel.Trade.Future
{
    /// <summary>
    /// 期货板块平仓
    /// </summary>
    public class FuturePositionCloseViewModel : CloseableViewModel
    {
        public FutureTradeWidgetViewModel Widget { get; private set; }
        public AccountFuturePositionViewModel Position { get; set; }
        private BidAskBookViewModel _BidAsk;
        public BidAskBookViewModel BidAsk
        {
            get { return this._BidAsk; }
            set
            {
                if (this._BidAsk != value)
                {
                    this._BidAsk = value;
                    base.OnPropertyChanged("BidAsk");
                }
            }
        }

        public FuturePositionCloseViewModel(AccountFuturePositionViewModel position)
        {
            this.Position = position;
            // This subscription is paired with the UnSubBidAsk in the RequestClosing handler
            // below. That handler reads the BidAsk property at close time, so replacing BidAsk
            // would make it unsubscribe the new book rather than this one.
            this.BidAsk = CATSCommonMDAdapter.SubBidAsk(position.SymbolFull);
            this.Widget = new FutureTradeWidgetViewModel();
            // Init needs Widget to exist and Position to be set, so it runs after both
            // assignments.
            this.Init();

            this.RequestClosing += (sender, e) =>
            {
                CATSCommonMDAdapter.UnSubBidAsk(BidAsk);
            };
        }

        private ICommand _SetPriceCommand;
        public ICommand SetPriceCommand
        {
            get
            {
                if (null == this._SetPriceCommand)
                {
                    this._SetPriceCommand = new RelayCommand((param) =>
                    {
                        // Non-double parameters, including null, are ignored and leave the price
                        // unchanged.
                        if (param is double)
                        {
                            this.Widget.Order.PriceValue = (double)param;
                        }
                    });
                }
                return this._SetPriceCommand;
            }
        }

        private ICommand _LimitPriceCloseCommand;
        public ICommand LimitPriceCloseCommand
        {
            get
            {
                if (null == this._LimitPriceCloseCommand)
                {
                    this._LimitPriceCloseCommand = new RelayCommand((param) =>
                    {
                        // Sets price type "0" first, then submits only if the order's command
                        // still allows the trade side.
                        this.Widget.SelectedPriceType = "0";
                        if (this.Widget.Order.SubmitOrderCommand.CanExecute(this.TradeSideWithOpenClose))
                        {
                            this.Widget.Order.SubmitOrderCommand.Execute(this.TradeSideWithOpenClose);
                        }
                    }, (param) =>
                    {
                        // Disabled while TradeSideWithOpenClose is empty, which Init leaves so for
                        // any direction other than "2" and "3".
                        return !string.IsNullOrEmpty(this.TradeSideWithOpenClose) && this.Widget.Order.SubmitOrderCommand.CanExecute(this.TradeSideWithOpenClose);
                    });
                }
                return this._LimitPriceCloseCommand;
            }
        }

        private ICommand _MarketPriceCloseCommand;
        public ICommand MarketPriceCloseCommand
        {
            get
            {
                if (null == this._MarketPriceCloseCommand)
                {
                    this._MarketPriceCloseCommand = new RelayCommand((param) =>
                    {
                        // Same flow as the limit close, but with price type "1".
                        this.Widget.SelectedPriceType = "1";
                        if (this.Widget.Order.SubmitOrderCommand.CanExecute(this.TradeSideWithOpenClose))
                        {
                            this.Widget.Order.SubmitOrderCommand.Execute(this.TradeSideWithOpenClose);
                        }

                    }, (param) =>
                        {
                            return !string.IsNullOrEmpty(this.TradeSideWithOpenClose) && this.Widget.Order.SubmitOrderCommand.CanExecute(this.TradeSideWithOpenClose);
                        });
                }
                return this._MarketPriceCloseCommand;
            }
        }

        public string TradeSideWithOpenClose { get; set; }

        private void Init()
        {
            // A fresh account-info model is created for each dialog, and the position's account is
            // looked up among its logged-in accounts by both account and account type.
            this.Widget.AccountComprehensiveInfo = new FutureAccountComprehensiveInfoViewModel();

            ModelAccount account = this.Widget.AccountComprehensiveInfo.LoginedAccountsView.Cast<ModelAccount>().FirstOrDefault((x) => x.Account == this.Position.Account && x.AcctType == this.Position.AccountType);
            if (account != null)
            {
                this.Widget.AccountComprehensiveInfo.SetAccount(account.Account, account.AcctType);
            }
            else
            {
                // When no logged-in account matches, the selection is cleared with an empty
                // account and type.
                this.Widget.AccountComprehensiveInfo.SetAccount(string.Empty, string.Empty);
            }

            this.Widget.Order.Symbol = this.Position.SymbolFull;
            this.Widget.CheckedHedgeFlag = this.Position.HedgeFlag;
            this.Widget.SelectedPriceType = "0";
            // The whole current quantity is prefilled, so a position holding 5 gives an amount of
            // 5.
            this.Widget.AmountValue = this.Position.CurrentQty;
            this.Widget.CheckedOpenCloseName = FutureTradeWidgetViewModel._OpenCloseName_Close;
            // Direction "2" maps to the widget's sell side code and "3" to its buy side code; any
            // other direction leaves the trade side null and both close commands disabled.
            if (this.Position.Direction == "2")
            {
                this.TradeSideWithOpenClose = this.Widget.SellTradeSideWithOpenClose;
            }
            else if (this.Position.Direction == "3")
            {
                this.TradeSideWithOpenClose = this.Widget.BuyTradeSideWithOpenClose;
            }
            this.Widget.Order.PopupPromptText = true;
            // Subscribed once per dialog; the handler closes the dialog.
            this.Widget.Order.CompleteEvent += new Action<bool?>(this.Order_CompleteEvent);
        }
        private void Order_CompleteEvent(bool? obj)
        {
            // Closes on any completion result, whether true, false or null, because the argument
            // is not read.
            this.CloseCommand.Execute(null);
        }
    }
}
