/*
 * Holds the OneClickSellingParam that a one-click selling dialog binds to, and raises change
 * notification when it is replaced.
 */
namespace WCATSWPF.ViewModel.Strategy.StareMarket;

#region System
using System.Windows;
#endregion
#region PresentationFramework
using System.Windows.Controls;
#endregion
#region PaaSLib
using WCATSWPF;
using WCATSWPF.Common;
using WCATSWPF.CATSAdapter;
using WCATSWPF.ViewModel.Trade;
#endregion

public class OneClickSellingDlg: ViewModelBase
{
    #region Param

    protected OneClickSellingParam _Param;

    public OneClickSellingParam Param
    {
        get => _Param;
        set
        {
            if (_Param != value)
            {
                _Param = value;

                OnPropertyChanged(nameof(Param));
            }
        }
    }

    #endregion

}
