/*
 * ICommand that reports itself not executable for a set time after each run, on top of an optional
 * caller predicate. A Stopwatch started at construction supplies the time. Execute runs the action
 * and then stamps the time, and CanExecute compares the time since that stamp with the interval.
 * Buttons are only refreshed when WPF raises CommandManager.RequerySuggested, so a control may
 * stay disabled past the interval until that happens.
 */
using System;
using System.Diagnostics;
using System.Windows.Input;

namespace WCATSWPF.Common {
public class IntervalLimitCommand : ICommand {
    private readonly Action<object> _execute;

    private readonly Predicate<object> _canExecute;

    private readonly Stopwatch _sw = Stopwatch.StartNew();
    private TimeSpan _interval;
    /// <summary>
    /// Starts at zero, so the limit also applies right after construction: with a 500 ms interval,
    /// CanExecute at 200 ms returns false because 200 - 0 &lt; 500.
    /// </summary>
    private TimeSpan _last;

    public IntervalLimitCommand(Action<object> execute, int msInterval)
        : this(execute, null, msInterval) {
    }

    public IntervalLimitCommand(Action<object> execute, Predicate<object> canExecute, int msInterval) {
        if (execute == null)
            throw new ArgumentNullException(nameof(execute));

        _interval = TimeSpan.FromMilliseconds(msInterval);
        _execute = execute;
        _canExecute = canExecute;
    }

    public bool CanExecute(object parameter) {
        return !IsLimited() && (_canExecute == null || _canExecute(parameter));
    }

    public event EventHandler CanExecuteChanged {
        add { CommandManager.RequerySuggested += value; }
        remove { CommandManager.RequerySuggested -= value; }
    }

    public void Execute(object parameter) {
        _execute(parameter);
        // The stamp is taken after the action, so if the action throws, no new cooldown starts.
        TimeTag();
    }

    /// <summary>
    /// Public so callers can start a cooldown without running the action.
    /// </summary>
    public void TimeTag() {
        _last = _sw.Elapsed;
    }

    private bool IsLimited() {
        return _sw.Elapsed - _last < _interval;
    }
}
}
