/*
 * Holds one row of the ranking: symbol, integer date and time, last price, best bid and ask,
 * increase rate, and current and total volume. Each setter raises PropertyChanged only when its
 * value changes. DoubleClickCommand, exposed through IDoubleClickItem, starts a strategy instance
 * for the row's symbol.
 */
using System.Windows.Input;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Strategy.ZTBGM
{
    /// <summary>
    /// 涨跌幅排行榜标的
    /// </summary>
    public class IncreaseRateItemViewModel : BindableBase, IDoubleClickItem
    {
        string _Symbol = string.Empty;
        public string Symbol
        {
            get { return _Symbol; }
            set
            {
                if (_Symbol != value)
                {
                    _Symbol = value;
                    OnPropertyChanged("Symbol");
                } 
            }
        }

        int _Date;
        public int Date
        {
            get { return _Date; }
            set
            {
                if (_Date != value)
                {
                    _Date = value;
                    OnPropertyChanged("Date");
                }
            }
        }

        int _Time;
        public int Time
        {
            get { return _Time; }
            set
            {
                if (_Time != value)
                {
                    _Time = value;
                    OnPropertyChanged("Time");
                }
            }
        }

        /// <summary>
        /// UIPrice values are compared with !=, which means reference equality unless UIPrice
        /// overloads the operator. A new object with equal content may therefore still notify.
        /// </summary>
        UIPrice _LastPrice;
        public UIPrice LastPrice
        {
            get { return _LastPrice; }
            set
            {
                if (_LastPrice != value)
                {
                    _LastPrice = value;
                    OnPropertyChanged("LastPrice");
                }
            }
        }

        UIPrice _BidPrice1;
        public UIPrice BidPrice1
        {
            get { return _BidPrice1; }
            set
            {
                if (_BidPrice1 != value)
                {
                    _BidPrice1 = value;
                    OnPropertyChanged("BidPrice1");
                }
            }
        }

        UIPrice _AskPrice1;
        public UIPrice AskPrice1
        {
            get { return _AskPrice1; }
            set
            {
                if (_AskPrice1 != value)
                {
                    _AskPrice1 = value;
                    OnPropertyChanged("AskPrice1");
                }
            }
        }

        /// <summary>
        /// NaN until a rate is assigned. NaN never equals itself, so assigning NaN again still
        /// notifies.
        /// </summary>
        double _IncreaseRate = double.NaN;
        public double IncreaseRate
        {
            get { return _IncreaseRate; }
            set
            {
                if (_IncreaseRate != value)
                {
                    _IncreaseRate = value;
                    OnPropertyChanged("IncreaseRate");
                }
            }
        }

        int _CurVol;
        public int CurVol
        {
            get { return _CurVol; }
            set
            {
                if (_CurVol != value)
                {
                    _CurVol = value;
                    OnPropertyChanged("CurVol");
                }
            }
        }

        long _Volume;
        public long Volume
        {
            get { return _Volume; }
            set
            {
                if (_Volume != value)
                {
                    _Volume = value;
                    OnPropertyChanged("Volume");
                }
            }
        }
        ICommand _DoubleClickCommand;
        public ICommand DoubleClickCommand
        {
            get
            {
                if (_DoubleClickCommand == null)
                {
                    // The lambda captures this row, so Symbol is read when the command runs, not
                    // when it is created.
                    _DoubleClickCommand = new RelayCommand((param) =>
                    {
                        // Unlike the group commands, this passes an empty flag instead of a
                        // ZTBGMParam constant.
                        ZTBGMCategoryViewModel.StartInstanceByDefaultParam(this.Symbol, string.Empty, true);
                    });
                }
                return _DoubleClickCommand;
            }
        }
    }
}
