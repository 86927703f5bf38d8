/*
 * Reports whether a key press should open or close a drop-down popup: Alt with the Up or Down
 * arrow, or F4.
 */
using System.Windows.Input;

namespace WCATSWPF.Helper
{
    internal class KeyboardUtilities
    {
        internal static bool IsKeyModifyingPopupState(KeyEventArgs e)
        {
            return ((Keyboard.Modifiers & ModifierKeys.Alt) == ModifierKeys.Alt &&
                (e.SystemKey == Key.Down || e.SystemKey == Key.Up)) ||
                e.Key == Key.F4;
        }
    }
}
