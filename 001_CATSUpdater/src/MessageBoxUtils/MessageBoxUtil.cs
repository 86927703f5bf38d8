/*
 * Shows a modal message box built from WPF instead of the system dialog, with the same overload
 * set as MessageBox.Show. Each public Show overload forwards its arguments by name to ShowCore,
 * which fills in defaults for anything not given. ShowCore builds a Window hosting a
 * WPFMessageBoxControl, plays a system sound matched to the icon and sets a MessageBoxViewModel as
 * the window's DataContext. It then blocks in ShowDialog until the window closes and returns the
 * view model's Result. WPFMessageBoxControl only supplies the content element, whose look comes
 * from a style keyed by its type.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Media;
using WCATSWPF.Common;

namespace MessageBoxUtils
{
    public static class WPFMessageBox
    {
        /// <summary>
        /// With no caption argument the title is empty, and the OK button, no icon, no default
        /// result and no options all come from ShowCore's defaults.
        /// </summary>
        public static MessageBoxResult Show(
            string messageBoxText)
        {
            return (ShowCore(
                owner: null,
                messageBoxText: messageBoxText));
        }

        public static MessageBoxResult Show(
            string messageBoxText,
            string caption)
        {
            return (ShowCore(
                owner: null,
                messageBoxText: messageBoxText,
                caption: caption));
        }

        /// <summary>
        /// With an owner, the dialog centres over that window instead of the application's main
        /// window.
        /// </summary>
        public static MessageBoxResult Show(
            Window owner,
            string messageBoxText)
        {
            return (ShowCore(
                owner: owner,
                messageBoxText: messageBoxText));
        }

        public static MessageBoxResult Show(
            string messageBoxText,
            string caption,
            MessageBoxButton button)
        {
            return (ShowCore(
                owner: null,
                messageBoxText: messageBoxText,
                caption: caption,
                button: button));
        }

        public static MessageBoxResult Show(
            Window owner,
            string messageBoxText,
            string caption)
        {
            return (ShowCore(
                owner: owner,
                messageBoxText: messageBoxText,
                caption: caption));
        }

        public static MessageBoxResult Show(
            string messageBoxText,
            string caption,
            MessageBoxButton button,
            MessageBoxImage icon)
        {
            return (ShowCore(
                owner: null,
                messageBoxText: messageBoxText,
                caption: caption,
                button: button,
                icon: icon));
        }

        public static MessageBoxResult Show(
            Window owner,
            string messageBoxText,
            string caption,
            MessageBoxButton button)
        {
            return (ShowCore(
                owner: owner,
                messageBoxText: messageBoxText,
                caption: caption,
                button: button));
        }

        public static MessageBoxResult Show(
            string messageBoxText,
            string caption,
            MessageBoxButton button,
            MessageBoxImage icon,
            MessageBoxResult defaultResult)
        {
            return (ShowCore(
                owner: null,
                messageBoxText: messageBoxText,
                caption: caption,
                button: button,
                icon: icon,
                defaultResult: defaultResult));
        }

        public static MessageBoxResult Show(
            Window owner,
            string messageBoxText,
            string caption,
            MessageBoxButton button,
            MessageBoxImage icon)
        {
            return (ShowCore(
                owner: owner,
                messageBoxText: messageBoxText,
                caption: caption,
                button: button,
                icon: icon));
        }

        /// <summary>
        /// Options are passed through, but DefaultDesktopOnly or ServiceNotification make ShowCore
        /// throw before any window is created.
        /// </summary>
        public static MessageBoxResult Show(
            string messageBoxText,
            string caption,
            MessageBoxButton button,
            MessageBoxImage icon,
            MessageBoxResult defaultResult,
            MessageBoxOptions options)
        {
            return (ShowCore(
                owner: null,
                messageBoxText: messageBoxText,
                caption: caption,
                button: button,
                icon: icon,
                defaultResult: defaultResult,
                options: options));
        }

        public static MessageBoxResult Show(
            Window owner,
            string messageBoxText,
            string caption,
            MessageBoxButton button,
            MessageBoxImage icon,
            MessageBoxResult defaultResult)
        {
            return (ShowCore(
                owner: owner,
                messageBoxText: messageBoxText,
                caption: caption,
                button: button,
                icon: icon,
                defaultResult: defaultResult));
        }

        public static MessageBoxResult Show(
            Window owner,
            string messageBoxText,
            string caption,
            MessageBoxButton button,
            MessageBoxImage icon,
            MessageBoxResult defaultResult,
            MessageBoxOptions options)
        {
            return (ShowCore(
                owner: owner,
                messageBoxText: messageBoxText,
                caption: caption,
                button: button,
                icon: icon,
                defaultResult: defaultResult,
                options: options));
        }

        /// <summary>
        /// The defaults give the most basic message box: an empty caption, a single OK button, no
        /// icon, no preselected result and no options. Every public overload reaches the dialog
        /// only through here.
        /// </summary>
        private static MessageBoxResult ShowCore(
            Window owner,
            string messageBoxText,
            string caption = "",
            MessageBoxButton button = MessageBoxButton.OK,
            MessageBoxImage icon = MessageBoxImage.None,
            MessageBoxResult defaultResult = MessageBoxResult.None,
            MessageBoxOptions options = System.Windows.MessageBoxOptions.None)
        {
            // Each flag is tested on its own bit, so a combination such as RightAlign |
            // DefaultDesktopOnly still throws NotImplementedException here.
            if ((options & MessageBoxOptions.DefaultDesktopOnly) == MessageBoxOptions.DefaultDesktopOnly)
            {
                throw new NotImplementedException();
            }
            if ((options & MessageBoxOptions.ServiceNotification) == MessageBoxOptions.ServiceNotification)
            {
                throw new NotImplementedException();
            }
            var control = new WPFMessageBoxControl();
            // The window sizes itself to the control's content but is capped at 660 by 640 units,
            // so long text cannot grow it past that. Without an owner argument it is owned by, and
            // centred over, the application's main window.
            var win = new Window
            {
                Title = caption,
                ShowInTaskbar = false,
                Owner = owner ?? Application.Current.MainWindow,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Content = control,
                SizeToContent = SizeToContent.WidthAndHeight,
                MaxWidth = 660,
                MaxHeight = 640,
            };

            // The sound plays before ShowDialog because that call does not return until the window
            // is closed.
            PlayMessageBeep(icon);

            // The view model receives the window itself along with every argument, so the buttons
            // it exposes can act on this window. The control's template reads everything through
            // DataContext.
            var vm = new MessageBoxViewModel(win, caption, messageBoxText, button, icon, defaultResult, options);
            win.DataContext = vm;
            // Closed fires however the window is shut, including from the title bar, so
            // CloseCommand runs even when no button was pressed.
            win.Closed += (o, e) =>
            {
                vm.CloseCommand.Execute(null);
            };
            // Blocks here in a nested message loop until the window closes; the value returned is
            // whatever vm.Result holds at that point.
            win.ShowDialog();

            return vm.Result;
        }

        /// <summary>
        /// Maps the icon to the matching system sound, and any value without a case, including
        /// None, plays the default Beep. Error and Stop share a value with Hand, Warning with
        /// Exclamation, and Information with Asterisk, so they fall into those cases.
        /// </summary>
        private static void PlayMessageBeep(MessageBoxImage icon)
        {
            switch (icon)
            {
                case MessageBoxImage.Hand:
                    SystemSounds.Hand.Play();
                    break;
                case MessageBoxImage.Exclamation:
                    SystemSounds.Exclamation.Play();
                    break;
                case MessageBoxImage.Question:
                    SystemSounds.Question.Play();
                    break;
                case MessageBoxImage.Asterisk:
                    SystemSounds.Asterisk.Play();
                    break;
                default:
                    SystemSounds.Beep.Play();
                    break;
            }
        }
    }

    /// <summary>
    /// Stays empty because its visuals come wholly from the default style keyed by this type.
    /// </summary>
    public class WPFMessageBoxControl : Control
    {
        static WPFMessageBoxControl()
        {
            // Makes WPF use the theme style keyed by WPFMessageBoxControl instead of inheriting
            // Control's, so the dialog's layout lives in that style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(WPFMessageBoxControl), new FrameworkPropertyMetadata(typeof(WPFMessageBoxControl)));
        }
        public WPFMessageBoxControl()
        {
        }
    }
}
