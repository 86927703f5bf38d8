/*
 * Holds a symbol and its basic market-data view model, raising a property-change notification only
 * when a setter receives a value different from the current one. IsCallDirect and Handler are
 * plain auto-properties with no logic here.
 */
using System;
using System.Net.Sockets;
using WCATSWPF.Common;
using WCATSWPF.Contracts;
using WCATSWPF.ViewModel.Analysis;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel
{
    public class SymbolMD:ViewModelBase, ISymbolMD,IBasicMDViewModel
    {
        protected string _Symbol = null;

        public bool IsCallDirect { get; set; } = false;

        public EventHandler Handler { get; set; }

        public virtual string Symbol
        {
            get { return _Symbol; }
            set
            {
                // Strings compare by value, so assigning the same text again raises nothing.
                if (this._Symbol != value)
                {
                    _Symbol = value;
                    this.OnPropertyChanged("Symbol");
                }
            }
        }

        protected BasicMDViewModel _MDViewModel = null;
        public BasicMDViewModel MDViewModel
        {
            get { return _MDViewModel; }
            set
            {
                // Compared by reference, so only a different object raises MDViewModel.
                if (_MDViewModel!=value)
                {
                    _MDViewModel = value;
                    OnPropertyChanged("MDViewModel");
                }
            }
        }
    }
}
