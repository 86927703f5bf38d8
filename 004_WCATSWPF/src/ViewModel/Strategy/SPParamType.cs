/*
 * Four SP parameter kinds, implicitly numbered 0 to 3, inside the CustomZone region.
 */
using System.Windows;
using System.Windows.Controls;

namespace WCATSWPF.ViewModel.Strategy
{
    #region CustomZone

    public enum SPParamType
    {
        SPMR,
        SPMC,
        ZDGPMR,
        ZDGPMC
    }

    #endregion
}
