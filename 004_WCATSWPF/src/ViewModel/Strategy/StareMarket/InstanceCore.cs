using System;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Strategy.StareMarket
{
    /// <summary>
    /// Base of the stare-market view models and instances: the run state shown in the grid, its
    /// message, and the lock under which the state moves.
    /// </summary>
    public class InstanceCore : ViewModelBase
    {
        /// <summary>
        /// Held while State is read and changed together with the database row.
        /// </summary>
        public readonly object StateLock = new object();

        protected StrategyDbStatus _State = StrategyDbStatus.Ready;
        public StrategyDbStatus State
        {
            get
            {
                return _State;
            }
            set
            {
                if (_State != value)
                {
                    _State = value;
                    OnPropertyChanged(nameof(State));
                }
            }
        }

        protected string _Message;
        public string Message
        {
            get
            {
                return _Message;
            }
            set
            {
                if (_Message != value)
                {
                    _Message = value;
                    OnPropertyChanged(nameof(Message));
                }
            }
        }

        protected bool _IsOperating;
        /// <summary>
        /// True while a start or stop is under way (or the instance is done), which disables the
        /// commands that change it.
        /// </summary>
        public bool IsOperating
        {
            get
            {
                return _IsOperating;
            }
            set
            {
                if (_IsOperating != value)
                {
                    _IsOperating = value;
                    OnPropertyChanged(nameof(IsOperating));
                }
            }
        }

        protected DateTime _Time;
        public DateTime Time
        {
            get
            {
                return _Time;
            }
            set
            {
                if (_Time != value)
                {
                    _Time = value;
                    OnPropertyChanged(nameof(Time));
                }
            }
        }
    }
}
