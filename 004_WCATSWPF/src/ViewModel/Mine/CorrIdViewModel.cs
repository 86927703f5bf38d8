/*
 * Holds one bindable CorrId string that starts empty, and its setter passes each new value through
 * the base class's UpdateProperty.
 */
using WCATSWPF.Common;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Helper;
using System.Windows;
using WCATSWPF.DataModel;
using System.Collections.Concurrent;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.Mine
{
    public class CorrIdViewModel : BindableBase
    {
        private string _CorrId = string.Empty;
        public string CorrId
        {
            get { return _CorrId; }
            set { UpdateProperty(ref _CorrId, value); }
        }
    }
}
