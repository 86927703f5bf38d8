/*
 * Keyboard helpers for hotkeys: they map modifier keys to ModifierKeys flags, read which modifiers
 * are held now through WPF's Keyboard, split a flags enum into its values, and build a hotkey's
 * display text. CombineHotkey splits the modifiers, orders them with GetModifierKeysSort, joins
 * them with "+", then adds the key. GetAsyncKeyState is also declared from user32.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Input;

namespace WCATSWPF.Common {
public static partial class KeyboardHelper {
    [DllImport("user32.dll")]
    public static extern ushort GetAsyncKeyState(int vKey);

    /// <summary>
    /// Left and right keys map to the same flag, other keys are skipped, and an empty sequence
    /// gives 0 (None).
    /// </summary>
    public static ModifierKeys ToModifiers(this IEnumerable<Key> ext) {
        ModifierKeys mk = 0;
        foreach (var item in ext) {
            switch (item) {
                case Key.LWin:
                case Key.RWin:
                    mk |= ModifierKeys.Windows;
                    break;
                case Key.LeftShift:
                case Key.RightShift:
                    mk |= ModifierKeys.Shift;
                    break;
                case Key.LeftCtrl:
                case Key.RightCtrl:
                    mk |= ModifierKeys.Control;
                    break;
                case Key.LeftAlt:
                case Key.RightAlt:
                    mk |= ModifierKeys.Alt;
                    break;
            }
        }
        return mk;
    }

    public static ModifierKeys ModifierKeys {
        get {
            // Only the eight keys in CtrlKey are checked with Keyboard.IsKeyDown.
            return (ToModifiers(CtrlKey.Where(Keyboard.IsKeyDown).ToList()));
        }
    }

    /// <summary>
    /// 分解
    /// </summary>
    /// <param name="obj">要分解的标记flag</param>
    public static T[] SplitFlags<T>(T obj, bool removeZero = false)
        where T : struct, IConvertible {
        // Keeps every defined value whose bits are all set in obj; a zero value always passes
        // HasFlag, which is why removeZero exists. For example, Control|Shift gives None, Control
        // and Shift, and removeZero drops None.
        return Enum.GetValues(typeof(T)).Cast<T>()
            .Where(p => ((Enum)(object)obj).HasFlag((Enum)(object)p))
            .Where(p => !removeZero || Convert.ToInt64(p) != 0).ToArray();
    }

    public static readonly Key[] CtrlKey = new Key[] {
        Key.LeftAlt, Key.RightAlt,
        Key.LeftShift, Key.RightShift,
        Key.LeftCtrl, Key.RightCtrl,
        Key.LWin, Key.RWin
    };

    /// <summary>
    /// Place of a modifier in a hotkey's text: Control, Shift, Alt, then Windows.
    /// </summary>
    public static int GetModifierKeysSort(ModifierKeys modifier) {
        // Only single flags match; None or a combined value falls to 4 and sorts last.
        switch (modifier) {
            case ModifierKeys.Control: return 0;
            case ModifierKeys.Shift: return 1;
            case ModifierKeys.Alt: return 2;
            case ModifierKeys.Windows: return 3;
            default: return 4;
        }
    }

    /// <summary>
    /// 合并Hotkey的显示字符串
    /// </summary>
    public static string CombineHotkey(ModifierKeys modifiers, Key key) {
        // For example, Shift|Control with key S becomes "Control+Shift+S" whatever order the bits
        // came in.
        var mks = SplitFlags(modifiers, true)
            .Select(p => new { p, v = GetModifierKeysSort(p) })
            .OrderBy(a => a.v)
            .Select(a => a.p);
        var modifiers_str = string.Join("+", mks) ?? "";

        // With no key the text is the modifiers alone, such as "Control+Alt", or empty when there
        // are none.
        if (key == Key.None) {
            return modifiers_str;
        }
        if (!string.IsNullOrEmpty(modifiers_str)) {
            return $"{modifiers_str}+{key}";
        }
        // No modifiers: just the key's name, such as "F5".
        return $"{key}";
    }
}
}
