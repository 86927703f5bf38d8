using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Strategy.StareMarket
{
    /// <summary>
    /// The test quote of MdTestWindow: latest price (Value), average price (Cjjj) and how many
    /// quotes to send (Num).
    /// </summary>
    public class MdTestViewModel : DoubleTestViewModel
    {
        protected double _Cjjj;
        public double Cjjj
        {
            get { return _Cjjj; }
            set
            {
                if (_Cjjj != value)
                {
                    _Cjjj = value;
                    OnPropertyChanged(nameof(Cjjj));
                }
            }
        }

        protected int _Num;
        public int Num
        {
            get { return _Num; }
            set
            {
                if (_Num != value)
                {
                    _Num = value;
                    OnPropertyChanged(nameof(Num));
                }
            }
        }
    }
}
