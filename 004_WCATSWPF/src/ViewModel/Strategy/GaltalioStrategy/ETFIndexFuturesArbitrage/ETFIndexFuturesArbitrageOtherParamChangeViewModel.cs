/*
 * Edit dialog for an instance's opening parameters. The constructor copies TriggerBasis, TLTimes
 * and SingleOrderCount from the instance's OtherParam into editable properties. UpdateCommand
 * sends the edited values through CATSETFIndexFuturesArbitirageAdapter.UpdateInstanceOpenParam and
 * then closes the dialog. The command is enabled only while at least one value differs from the
 * instance's current OtherParam.
 */
using CATSBizManager_CSharp;
using System;
using System.Windows;
using System.Windows.Input;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Strategy.FutureStockArb;

namespace WCATSWPF.ViewModel.Strategy.GaltalioStrategy.ETFIndexFuturesArbitrage
{
    /// <summary>
    /// ViewModel for updating the open params of an instance
    /// </summary>
    public class ETFIndexFuturesArbitrageOtherParamChangeViewModel : CloseableViewModel
    {
        /// <summary>
        /// May be null. In that case the editable values keep their defaults and IsParamChanged
        /// keeps the command disabled.
        /// </summary>
        private ETFIndexFuturesArbitrageInstanceViewModel ToUpdateInstance  { get; set; }

        private double _TriggerBasis;

        public Double TriggerBasis
        {
            get { return _TriggerBasis; }
            set
            {
                if (_TriggerBasis != value)
                {
                    _TriggerBasis = value;
                    OnPropertyChanged("TriggerBasis");
                }
            }
        }

        private int _TLTimes;

        public int TLTimes
        {
            get { return _TLTimes; }
            set
            {
                if (_TLTimes != value)
                {
                    _TLTimes = value;
                    OnPropertyChanged("TLTimes");
                }
            }
        }

        private int _SingleOrderCount;

        public int SingleOrderCount
        {
            get { return _SingleOrderCount; }
            set
            {
                if (_SingleOrderCount != value)
                {
                    _SingleOrderCount = value;
                    OnPropertyChanged("SingleOrderCount");
                }
            }
        }

        private ICommand _UpdateCommand;

        public ICommand UpdateCommand
        {
            get
            {
                // Created on first access and cached, so every binding shares one command.
                if (_UpdateCommand == null)
                {
                    _UpdateCommand = new RelayCommand((o) =>
                    {
                        CATSETFIndexFuturesArbitirageAdapter.UpdateInstanceOpenParam(TriggerBasis, TLTimes,SingleOrderCount, ToUpdateInstance);
                        // Closing happens only after the adapter call returns. If the call throws,
                        // the dialog stays open.
                        this.CloseCommand.Execute(null);
                    }, (o) =>
                    {
                        return IsParamChanged();
                    });
                }
                return _UpdateCommand;
            }
        }
        
        /// <summary>
        /// Reads OtherParam on every query, so the baseline is the instance's current values, not
        /// the values copied at construction. For example, TLTimes 3 edited to 4 gives true, and
        /// editing it back to 3 gives false again.
        /// </summary>
        private bool IsParamChanged()
        {
            if (ToUpdateInstance == null || ToUpdateInstance.OtherParam == null)
            {
                return false;
            }

            return ToUpdateInstance.OtherParam.TriggerBasis != TriggerBasis
                || ToUpdateInstance.OtherParam.TLTimes != TLTimes
                || ToUpdateInstance.OtherParam.SingleOrderCount != SingleOrderCount;
        }

        public ETFIndexFuturesArbitrageOtherParamChangeViewModel(ETFIndexFuturesArbitrageInstanceViewModel toUpdateInstance)
        {
            ToUpdateInstance = toUpdateInstance;

            // The three values are copied only when both the instance and its OtherParam exist.
            if (ToUpdateInstance != null && ToUpdateInstance.OtherParam != null)
            {
                TriggerBasis = ToUpdateInstance.OtherParam.TriggerBasis;
                TLTimes = ToUpdateInstance.OtherParam.TLTimes;
                SingleOrderCount = ToUpdateInstance.OtherParam.SingleOrderCount;
            }
        }

    }
}
