using System;
using System.Threading.Tasks;
using Microsoft.Xaml.Behaviors;

namespace WCATSWPF.Common.Commands {
    /// <summary>
    /// Parameterless form of AsyncCommand&lt;object&gt;. Every overload passes
    /// allowMultipleExecution as false except the last one.
    /// </summary>
    public class AsyncCommand : AsyncCommand<object> {
        public AsyncCommand(Func<Task> executeMethod)
            : this(executeMethod, null, false, null) {
        }

        public AsyncCommand(Func<Task> executeMethod, bool useCommandManager)
            : this(executeMethod, null, false, useCommandManager) {
        }

        public AsyncCommand(Func<Task> executeMethod, Func<bool> canExecuteMethod, bool? useCommandManager = null)
            : this(executeMethod, canExecuteMethod, false, useCommandManager) {
        }

        /// <summary>
        /// Each delegate is wrapped to ignore the command parameter. A null delegate is passed on
        /// as null instead of being wrapped.
        /// </summary>
        public AsyncCommand(Func<Task> executeMethod, Func<bool> canExecuteMethod, bool allowMultipleExecution, bool? useCommandManager = null)
            : base(executeMethod != null ? new Func<object, Task>(o => executeMethod()) : (Func<object, Task>)null, canExecuteMethod != null ? new Func<object, bool>(o => canExecuteMethod()) : null, allowMultipleExecution, useCommandManager) {
        }
    }
}
