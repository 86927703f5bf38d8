/*
 * Two enums: whether an import target is a quantity or an amount, and two page indices.
 */
using WCATSWPF.Model;
using System.Windows;
using WCATSWPF.ViewModel.Base;

namespace WCATSWPF.ViewModel.Strategy.VolT02
{
    public enum ImportTargetType
    {
        Qty,
        Amt
    }

    public enum VolT02PageIndex
    {
        WhiteListPage,
        OrderParamPage
    }

}
