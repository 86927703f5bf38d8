/*
 * Backs a closeable dialog that edits two opening parameters, TriggerBasis and TLTimes, of one
 * existing arbitrage instance. The constructor copies both values from the instance's OtherParam
 * so the form starts with the current settings. UpdateCommand is enabled only while at least one
 * edited value differs from what the instance holds. Running it sends both values through
 * CATSFSArbInstanceAdapter.UpdateInstanceOpenParam and then executes CloseCommand. The dialog
 * never writes to the instance's OtherParam itself.
 */
using System;
using System.Windows.Input;
using WCATSWPF.Common;
using WCATSWPF.CATSAdapter;

namespace WCATSWPF.ViewModel.Strategy.FutureStockArb
{
    /// <summary>
    /// 期现套利对象修改基础参数界面
    /// </summary>
    public class FutureStockArbOpenOtherParamChangeViewModel : CloseableViewModel
    {
        /// <summary>
        /// 当前实例
        /// </summary>
        private FutureStockArbInstanceViewModel ToUpdateInstance
        {
            // Set only by the constructor; it may be null, in which case the form starts at 0 and
            // the command stays disabled.
            get;
            set;
        }

        /// <summary>
        /// 触发基差
        /// </summary>
        private double _TriggerBasis;

        /// <summary>
        /// 天量次数
        /// </summary>
        private int _TLTimes;

        /// <summary>
        /// 修改参数命令
        /// </summary>
        private ICommand _UpdateCommand;

        /// <summary>
        /// 触发基差
        /// </summary>
        public double TriggerBasis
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
        /// <summary>
        /// 天量次数
        /// </summary>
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
        /// <summary>
        /// 修改参数命令
        /// </summary>
        public ICommand UpdateCommand
        {
            get
            {
                // Built lazily on first read and then reused, so every binding gets the same
                // command and the same CanExecute check.
                if (_UpdateCommand == null)
                {
                    _UpdateCommand = new RelayCommand(new Action<object>(o =>
                                                                   {
                                                                       // Close runs only after the adapter call returns; if
                                                                       // that call throws, CloseCommand is skipped and the
                                                                       // dialog stays open.
                                                                       CATSFSArbInstanceAdapter.UpdateInstanceOpenParam(TriggerBasis, TLTimes, ToUpdateInstance);
                                                                       this.CloseCommand.Execute(null);
                                                                   }), new Predicate<object>(o => { return IsParamChanged(); }));
                }
                return _UpdateCommand;
            }
        }

        /// <summary>
        /// Decides whether the update command may run. With no instance or no OtherParam it returns
        /// false. Otherwise it compares each field exactly: with stored TriggerBasis 1.5 and
        /// TLTimes 1, editing TLTimes to 2 gives true, and editing it back to 1 gives false again.
        /// </summary>
        private bool IsParamChanged()
        {
            if (ToUpdateInstance == null || ToUpdateInstance.OtherParam == null)
            {
                return false;
            }
            else
            {
                return ToUpdateInstance.OtherParam.TriggerBasis != TriggerBasis ||
                    ToUpdateInstance.OtherParam.TLTimes != TLTimes ;
            }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="toUpdateInstance">对应哪个对象实例</param>
        public FutureStockArbOpenOtherParamChangeViewModel(FutureStockArbInstanceViewModel toUpdateInstance)
        {
            ToUpdateInstance = toUpdateInstance;
            // When the instance or its OtherParam is null, both fields keep 0; the setters raise
            // notifications here only for values that differ from 0.
            if (ToUpdateInstance != null && ToUpdateInstance.OtherParam != null)
            {
                this.TriggerBasis = ToUpdateInstance.OtherParam.TriggerBasis;
                this.TLTimes = ToUpdateInstance.OtherParam.TLTimes;
            }
        }
    }
}
