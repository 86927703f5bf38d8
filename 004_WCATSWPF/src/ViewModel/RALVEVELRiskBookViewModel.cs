/*
 * Steps the user through a series of risk pages, making them wait a fixed countdown on each page
 * before the button can be used. The host shows a page by calling SetStepContent, which sets the
 * index and content and restarts the one-second timer. The confirm command does not advance the
 * index itself. Before the last step it raises StepChanged with the next index for the host to
 * load; on the last step it raises ConfirmedEvent. Disposal stops the timer and disposes the
 * current content if it is disposable.
 */
using System;
using System.Windows.Input;
using System.Windows.Threading;
using DordeRo;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel
{
    public class RALVEVELRiskBookViewModel : CloseableViewModel
    {
        private int _currentIndex = 0;
        private int _totalCount = 4;
        private DispatcherTimer _timer;
        private bool _canProceed = false;
        private bool _isEnabled = true;
        private int _remainingSeconds = 6;
        private object _currentContent;

        private const int WAIT_SECONDS = 6;

        public int CurrentIndex
        {
            get => _currentIndex;
            set {
                // Also notifies the properties derived from the index, so the step number and
                // button text refresh with it.
                if (_currentIndex != value)
                {
                    _currentIndex = value;
                    OnPropertyChanged(nameof(CurrentIndex));
                    OnPropertyChanged(nameof(CurrentStepNumber));
                    OnPropertyChanged(nameof(IsLastStep));
                    OnPropertyChanged(nameof(ButtonText));
                }
            }
        }

        public int TotalCount
        {
            get => _totalCount;
            set => this.UpdateProperty(ref _totalCount, value, nameof(TotalCount));
        }

        public int CurrentStepNumber => _currentIndex + 1;
        /// <summary>
        /// With the default total of 4, index 3 is the last step; an index past the end also counts
        /// as last.
        /// </summary>
        public bool IsLastStep => _currentIndex >= _totalCount - 1;
        public string ButtonText => IsLastStep ? "确定" : "下一步";
        /// <summary>
        /// While the countdown runs, the label includes the remaining seconds, such as "下一步 (4s)";
        /// once CanProceed is true, the plain label is shown.
        /// </summary>
        public string ButtonTextWithCountdown => CanProceed ? ButtonText : IsLastStep ? $"确定 ({_remainingSeconds}s)" : $"下一步 ({_remainingSeconds}s)";

        public bool CanProceed
        {
            get => _canProceed;
            set
            {
                if (_canProceed != value)
                {
                    _canProceed = value;
                    OnPropertyChanged(nameof(CanProceed));
                    OnPropertyChanged(nameof(ButtonTextWithCountdown));
                }
            }
        }

        public int RemainingSeconds
        {
            get => _remainingSeconds;
            set
            {
                if (_remainingSeconds != value)
                {
                    _remainingSeconds = value;
                    OnPropertyChanged(nameof(RemainingSeconds));
                    OnPropertyChanged(nameof(ButtonTextWithCountdown));
                }
            }
        }

        public object CurrentContent
        {
            get => _currentContent;
            set
            {
                if (_currentContent != value)
                {
                    _currentContent = value;
                    OnPropertyChanged(nameof(CurrentContent));
                }
            }
        }

        public bool IsEnabled
        {
            get => _isEnabled;
            set => this.UpdateProperty(ref _isEnabled, value, nameof(IsEnabled));
        }

        public event EventHandler ConfirmedEvent;
        public event EventHandler<StepChangedEventArgs> StepChanged;

        private ICommand _confirmCommand;
        public ICommand ConfirmCommand
        {
            get
            {
                if (_confirmCommand == null)
                {
                    _confirmCommand = new RelayCommand(param =>
                    {
                        // The guard runs inside the command because RelayCommand is given no
                        // CanExecute, so clicks during the countdown are simply ignored.
                        if (!CanProceed)
                        {
                            return;
                        }

                        if (IsLastStep)
                        {
                            this.OnConfirmed();
                        }
                        else
                        {
                            GoToNextStep();
                        }
                    });
                }
                return _confirmCommand;
            }
        }

        public RALVEVELRiskBookViewModel(int totalCount = 4)
        {
            // The fields are written directly, so construction raises no notifications; the
            // countdown starts only when SetStepContent or StartTimer is called.
            _totalCount = totalCount;
            _currentIndex = 0;
            this.CanProceed = false;
            this.IsEnabled = true;
            _remainingSeconds = WAIT_SECONDS;
        }

        /// <summary>
        /// This is the only shown path that both sets the index and restarts the countdown;
        /// StepChanged handlers are expected to call it with the new page.
        /// </summary>
        public void SetStepContent(int index, object content)
        {
            CurrentIndex = index;
            CurrentContent = content;
            StartTimer();
        }

        public void StartTimer()
        {
            CanProceed = false;
            RemainingSeconds = WAIT_SECONDS;

            // Any earlier timer is stopped and unhooked first, so only one timer ever ticks at a
            // time.
            StopTimer();
            _timer = new DispatcherTimer
            {
                Interval = TimeSpan.FromSeconds(1)
            };
            _timer.Tick += this.OnTimerTick;
            _timer.Start();
        }

        public void StopTimer()
        {
            if (_timer != null)
            {
                _timer.Stop();
                _timer.Tick -= this.OnTimerTick;
                _timer = null;
            }
        }

        public void GoToNextStep()
        {
            // Requires the countdown to have finished, the same condition the command checks; the
            // index changes only when the host responds to StepChanged.
            if (!IsLastStep && CanProceed)
            {
                var nextIndex = CurrentIndex + 1;
                this.OnStepChanged(nextIndex);
            }
        }

        /// <summary>
        /// Returns to the first step with the countdown locked but not running, and with no
        /// content.
        /// </summary>
        public void Reset()
        {
            StopTimer();
            CurrentIndex = 0;
            CanProceed = false;
            RemainingSeconds = WAIT_SECONDS;
            CurrentContent = null;
        }

        /// <summary>
        /// Ends the wait at once, as if the countdown had reached zero; it does nothing if
        /// proceeding is already allowed.
        /// </summary>
        public void SkipCurrentTimer()
        {
            if (!CanProceed)
            {
                CanProceed = true;
                RemainingSeconds = 0;
                StopTimer();
            }
        }

        private void OnTimerTick(object sender, EventArgs e)
        {
            // Starting from 6, the first five ticks count down to 1 and the sixth tick unlocks the
            // button, so the wait lasts about six seconds.
            if (RemainingSeconds > 1)
            {
                RemainingSeconds--;
            }
            else
            {
                CanProceed = true;
                RemainingSeconds = 0;
                StopTimer();
            }
        }

        protected virtual void OnConfirmed()
        {
            ConfirmedEvent?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void OnStepChanged(int nextIndex)
        {
            StepChanged?.Invoke(this, new StepChangedEventArgs(nextIndex));
        }

        /// <summary>
        /// Only the content held at disposal time is disposed; content that SetStepContent replaced
        /// earlier is not disposed here.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                StopTimer();

                if (CurrentContent is IDisposable disposable)
                {
                    disposable.Dispose();
                }          
            }

            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// Carries the index of the step the host should show next.
    /// </summary>
    public class StepChangedEventArgs : EventArgs
    {
        public int NextIndex { get; private set; }

        public StepChangedEventArgs(int nextIndex)
        {
            this.NextIndex = nextIndex;
        }
    }
}
