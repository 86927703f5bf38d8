/*
 * Lower-case algorithm kinds twap, vwap and pov, with implicit values 0 to 2.
 */
using CATSBizManager_CSharp;
using System.Windows.Controls.Primitives;

namespace WCATSWPF.ViewModel.Strategy.PairTrading3;

public enum AlgoType
{
    twap,
    vwap,
    pov
}
