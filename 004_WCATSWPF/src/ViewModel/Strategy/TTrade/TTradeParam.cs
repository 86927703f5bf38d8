/*
 * Reuses GYT0Param unchanged as the T+0 trading parameter type.
 */
using WCATSWPF.ViewModel.Strategy.QUADAVIK;

namespace WCATSWPF.ViewModel.Strategy.TTrade
{
    public class TTradeParam : GYT0Param
    {
        public TTradeParam() : base()
        {

        }
    }
}
