/*
 * Holds one T0TSAccountInfo, given at construction, and exposes it through a read-only property;
 * it computes nothing itself.
 */
using WCATSWPF.ViewModel.Trade.T0TS;

namespace WCATSWPF.ViewModel.Trade.T0TS
{
    public class T0TSAccountStatisInfoShowViewModel
    {
        #region Property

        public T0TSAccountInfo AccountInfo { get; private set; }

        #endregion

        #region Constructor

        public T0TSAccountStatisInfoShowViewModel(T0TSAccountInfo accountInfo)
        {
            this.AccountInfo = accountInfo;

        }
        #endregion
    }
}
