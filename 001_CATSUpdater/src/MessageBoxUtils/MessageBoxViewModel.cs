/*
 * Backs a custom message box window: the constructor copies the caller's choices into read-only
 * properties that the window binds to, and the visibility and default flags are worked out from
 * ButtonOption and DefaultResult on each read. Each button command stores its answer in Result and
 * then closes the window. CloseCommand runs after closing and fills Result only when no button
 * did, so the caller reads Result once the window is gone.
 */
using System;
using System.Windows;
using System.Windows.Input;
using WCATSWPF.Common;

namespace MessageBoxUtils
{
    /// <summary>
    /// DataContext of the WPFMessageBox window: the text, which buttons show, and the result the
    /// pressed button (or closing the window) leaves in Result.
    /// </summary>
    public class MessageBoxViewModel : BindableBase
    {
        private readonly Window _view;

        public MessageBoxViewModel(Window view, string title, string message, MessageBoxButton buttonOption, MessageBoxImage image, MessageBoxResult defaultResult, MessageBoxOptions options)
        {
            _view = view;
            Message = message;
            ButtonOption = buttonOption;
            DefaultResult = defaultResult;
            // Options are bit flags, so each one is tested by masking, and RtlReading and
            // RightAlign can both be set at once.
            FlowDirection = (options & MessageBoxOptions.RtlReading) == MessageBoxOptions.RtlReading ? FlowDirection.RightToLeft : FlowDirection.LeftToRight;
            TextAlignment = (options & MessageBoxOptions.RightAlign) == MessageBoxOptions.RightAlign ? TextAlignment.Right : TextAlignment.Left;
        }

        public string Message { get; private set; }
        public MessageBoxButton ButtonOption { get; private set; }
        public MessageBoxResult DefaultResult { get; private set; }
        public FlowDirection FlowDirection { get; private set; }
        public TextAlignment TextAlignment { get; private set; }

        public bool IsOkVisible => ButtonOption == MessageBoxButton.OK || ButtonOption == MessageBoxButton.OKCancel;
        public bool IsCancelVisible => ButtonOption == MessageBoxButton.OKCancel || ButtonOption == MessageBoxButton.YesNoCancel;
        public bool IsYesNoVisible => ButtonOption == MessageBoxButton.YesNo || ButtonOption == MessageBoxButton.YesNoCancel;

        /// <summary>
        /// With no default given, the first button gets it: OKCancel makes OK the default, while
        /// YesNo and YesNoCancel make Yes the default because no OK button shows.
        /// </summary>
        public bool IsOkDefault => DefaultResult == MessageBoxResult.OK || (DefaultResult == MessageBoxResult.None && IsOkVisible);
        public bool IsYesDefault => DefaultResult == MessageBoxResult.Yes || (DefaultResult == MessageBoxResult.None && !IsOkVisible);
        public bool IsNoDefault => DefaultResult == MessageBoxResult.No;
        public bool IsCancelDefault => DefaultResult == MessageBoxResult.Cancel;

        private MessageBoxResult _Result = MessageBoxResult.None;
        public MessageBoxResult Result
        {
            get { return _Result; }
            set
            {
                if (_Result != value)
                {
                    _Result = value;
                    OnPropertyChanged("Result");
                }
            }
        }

        private ICommand _OkCommand;
        /// <summary>
        /// Each command is built on its first read and then reused, so repeated bindings get the
        /// same instance.
        /// </summary>
        public ICommand OkCommand => _OkCommand ??= new RelayCommand(param => CloseWith(MessageBoxResult.OK));

        private ICommand _CancelCommand;
        public ICommand CancelCommand => _CancelCommand ??= new RelayCommand(param => CloseWith(MessageBoxResult.Cancel));

        private ICommand _YesCommand;
        public ICommand YesCommand => _YesCommand ??= new RelayCommand(param => CloseWith(MessageBoxResult.Yes));

        private ICommand _NoCommand;
        public ICommand NoCommand => _NoCommand ??= new RelayCommand(param => CloseWith(MessageBoxResult.No));

        /// <summary>
        /// Runs when the window has closed. Closed without a button (title bar, Alt+F4), the box
        /// answers as the system message box does: Cancel where there is a Cancel button, OK for a
        /// lone OK button.
        /// </summary>
        private ICommand _CloseCommand;
        public ICommand CloseCommand => _CloseCommand ??= new RelayCommand(param =>
        {
            // A button already set Result before the window closed, so its answer stands.
            if (Result != MessageBoxResult.None)
                return;
            // A YesNo box closed this way keeps None, since neither branch matches it.
            if (IsCancelVisible)
                Result = MessageBoxResult.Cancel;
            else if (ButtonOption == MessageBoxButton.OK)
                Result = MessageBoxResult.OK;
        });

        private void CloseWith(MessageBoxResult result)
        {
            // Result is set before Close so that CloseCommand, which runs once the window has
            // closed, sees it and leaves it alone.
            Result = result;
            _view.Close();
        }
    }
}
