/*
 * Exposes the WPF Dispatcher of a T0TS object, so callers can marshal work onto its thread.
 */
using System.Windows;
using System.Windows.Controls;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Base;

namespace WCATSWPF.ViewModel.Trade.T0TS
{
    public interface IT0TSDispatcherObject
    {
        System.Windows.Threading.Dispatcher Dispatcher { get; }
    }
}
