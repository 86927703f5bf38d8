/*
 * Adds an order-book view model to the market-data notifier and reads the price at one book level.
 * GetPrice maps an ask or bid level to a position in the five-item ask or bid list. It returns
 * null when no book is set, when the item or its price is null, or for any other level.
 */
using System.Linq;
using WCATSWPF.Contracts;
using WCATSWPF.Model;

namespace WCATSWPF.ViewModel
{
    public class BidAskBookMd : NotifyMD
    {
        private bool disposed = false;
        protected BidAskBookViewModel _BidAskBook;
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                disposed = true;
                base.Dispose(disposing);
            }
        }

        ~BidAskBookMd()
        {
            Dispose(false);
        }
        public BidAskBookViewModel BidAskBook
        {
            get
            {
                return _BidAskBook;
            }
            set
            {
                if (_BidAskBook != value)
                {
                    _BidAskBook = value; OnPropertyChanged("BidAskBook");
                }
            }
        }

        public double? GetPrice(PkType type)
        {
            // The field is read once, so the null check and the lookup below use the same book
            // even if the property is reassigned meanwhile.
            BidAskBookViewModel bidask = _BidAskBook;
            if (bidask == null)
            {
                return null;
            }

            switch (type)
            {
                case PkType.ASK_1:
                case PkType.ASK_2:
                case PkType.ASK_3:
                case PkType.ASK_4:
                // Subtracting 8 makes the level zero-based, so ASK_1 reads the first item only if
                // the ask levels are consecutive values starting at 8; bids do the same with 13.
                case PkType.ASK_5: return bidask.FiveAskBookItems.ElementAt((int)type - 8)?.Price?.Value;
                case PkType.BID_1:
                case PkType.BID_2:
                case PkType.BID_3:
                case PkType.BID_4:
                case PkType.BID_5: return bidask.FiveBidBookItems.ElementAt((int)type - 13)?.Price?.Value;
            }
            return null;
        }
    }
}
