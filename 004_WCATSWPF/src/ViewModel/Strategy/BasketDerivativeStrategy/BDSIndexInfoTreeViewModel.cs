using CATSBizManager_CSharp;
using WCATSWPF.CATSAdapter;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Base;
using WCATSWPF.View;
using WCATSWPF.ViewModel.Trade;
using WCATSWPF.ViewModel.Strategy;
using WCATSWPF.View.Trade;
using System.Speech;
using System.Windows;
using WCATSWPF.View.Strategy;

namespace WCATSWPF.ViewModel.Strategy.BasketDerivativeStrategy
{
}
