/*
 * Backs a message box window. The constructor stores what to show and builds one command per
 * button. The Is*Visible properties pick buttons from the MessageBoxButton value, and Result
 * records the outcome, staying None until a command sets it. The four button commands all go
 * through Choose, while CloseCommand only fills in the default result; it neither closes the
 * window nor tells the content.
 */
using System;
using System.Windows;
using System.Windows.Input;
using DordeRo;

namespace MessageBoxUtils
{
    /// <summary>
    /// The content of a WPFMessageBox window: its text, icon and buttons (the view is the
    /// DataTemplate in Themes/Generic.xaml). A button first tells IMsgBox content (OnYes may throw to
    /// keep the window open), then sets Result and closes the window; a window
    /// closed otherwise (Enter, the close button) gives the default result.
    /// </summary>
    public class MessageBoxViewModel
    {
        private readonly Window _window;
        private readonly MessageBoxResult _defaultResult;

        public MessageBoxViewModel(Window window, string caption, object message, MessageBoxButton button,
            MessageBoxImage icon, MessageBoxResult defaultResult, MessageBoxOptions options)
        {
            // _window may be null; Choose then records Result without closing anything.
            _window = window;
            _defaultResult = defaultResult;
            Caption = caption;
            Message = message;
            Button = button;
            Icon = icon;
            Options = options;

            OkCommand = new RelayCommand(p => Choose(MessageBoxResult.OK));
            CancelCommand = new RelayCommand(p => Choose(MessageBoxResult.Cancel));
            YesCommand = new RelayCommand(p => Choose(MessageBoxResult.Yes));
            NoCommand = new RelayCommand(p => Choose(MessageBoxResult.No));
            // CloseCommand skips Tell, so IMsgBox content is not told about a default result.
            // Example: a YesNo box with default No, closed without a button, gets Result No, and
            // OnNo is never called.
            CloseCommand = new RelayCommand(p =>
            {
                if (Result == MessageBoxResult.None)
                {
                    Result = _defaultResult;
                }
            });
        }

        public string Caption { get; }
        public object Message { get; }
        public MessageBoxButton Button { get; }
        public MessageBoxImage Icon { get; }
        public MessageBoxOptions Options { get; }

        public MessageBoxResult Result { get; private set; } = MessageBoxResult.None;

        /// <summary>
        /// Buttons by value: OK shows OK; OKCancel shows OK and Cancel; YesNo shows Yes and No;
        /// YesNoCancel shows Yes, No and Cancel.
        /// </summary>
        public bool IsOkVisible => Button == MessageBoxButton.OK || Button == MessageBoxButton.OKCancel;
        public bool IsCancelVisible => Button == MessageBoxButton.OKCancel || Button == MessageBoxButton.YesNoCancel;
        public bool IsYesVisible => Button == MessageBoxButton.YesNo || Button == MessageBoxButton.YesNoCancel;
        /// <summary>
        /// No is shown exactly when Yes is, since both occur only in YesNo and YesNoCancel.
        /// </summary>
        public bool IsNoVisible => IsYesVisible;

        /// <summary>
        /// The text is looked up on every read, so it is in whatever language is current when the
        /// binding reads it. The OK button uses the Res_Confirm key.
        /// </summary>
        public string OkText => ResourcesHelper.GetResource("Res_Confirm", null);
        public string CancelText => ResourcesHelper.GetResource("Res_Cancel", null);
        public string YesText => ResourcesHelper.GetResource("Res_Yes", null);
        public string NoText => ResourcesHelper.GetResource("Res_No", null);

        public bool HasIcon => Icon != MessageBoxImage.None;

        /// <summary>The mark drawn in the icon's circle.</summary>
        public string IconGlyph
        {
            get
            {
                switch (Icon)
                {
                    case MessageBoxImage.Error: return "\u2715";
                    case MessageBoxImage.Warning: return "!";
                    case MessageBoxImage.Question: return "?";
                    case MessageBoxImage.Information: return "i";
                    default: return string.Empty;
                }
            }
        }

        /// <summary>The colour of the icon's circle.</summary>
        public string IconColor
        {
            get
            {
                switch (Icon)
                {
                    case MessageBoxImage.Error: return "#FFE53935";
                    case MessageBoxImage.Warning: return "#FFFFA000";
                    case MessageBoxImage.Question: return "#FF1E88E5";
                    // Information, None and any other value all fall to this colour; HasIcon is
                    // false for None, so the view can hide the circle in that case.
                    default: return "#FF43A047";
                }
            }
        }

        public ICommand OkCommand { get; }
        public ICommand CancelCommand { get; }
        public ICommand YesCommand { get; }
        public ICommand NoCommand { get; }
        public ICommand CloseCommand { get; }

        private void Choose(MessageBoxResult result)
        {
            // When Tell fails, Result and the window are left as they were, so the user can press
            // a button again.
            if (!Tell(result))
                return;
            Result = result;
            _window?.Close();
        }

        /// <summary>Tells IMsgBox content which result closes the box; false (after showing why) when its OnYes throws.</summary>
        internal bool Tell(MessageBoxResult result)
        {
            if (Message is IMsgBox box)
            {
                try
                {
                    // OK counts as yes; Cancel and No count as no. Example: OK on an OKCancel box
                    // runs OnYes, and Cancel runs OnNo.
                    if (result == MessageBoxResult.Yes || result == MessageBoxResult.OK) box.OnYes(); else box.OnNo();
                }
                catch (Exception ex)
                {
                    // The catch covers OnNo as well as OnYes, so an exception from either is shown
                    // in a further message box and keeps this one open.
                    WPFMessageBox.ShowError(ex);
                    return false;
                }
            }
            // Content that is not IMsgBox always passes, so its box closes on the first press.
            return true;
        }
    }
}
