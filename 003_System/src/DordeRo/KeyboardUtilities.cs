/*
 * Reports whether a key event is Alt+Down or Alt+Up, read from SystemKey because Alt combinations
 * arrive as system keys, or is F4.
 */
using System.Windows.Input;

namespace DordeRo
{
    internal class KeyboardUtilities
    {
        internal static bool IsKeyModifyingPopupState(KeyEventArgs e)
        {
            return ((Keyboard.Modifiers & ModifierKeys.Alt) == ModifierKeys.Alt && (e.SystemKey == Key.Down || e.SystemKey == Key.Up)) || e.Key == Key.F4;
        }
    }
}
