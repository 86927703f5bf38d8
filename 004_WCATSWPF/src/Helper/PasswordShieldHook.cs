namespace WCATSWPF.Helper;

using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Threading;

/// <summary>
/// The low-level keyboard hook behind KeyboardShieldController: while a shielded password or text
/// box has the focus of the foreground window, key presses are taken out of the system's keyboard
/// path, turned into characters here and handed to the active controller's Apply methods on its
/// own thread. Tab, Enter and Escape still pass, so focus moves and dialogs work as before.
/// </summary>
internal static class PasswordShieldHook
{
    private const Int32 WH_KEYBOARD_LL = 13;
    private const Int32 WM_KEYDOWN = 0x0100;
    private const Int32 WM_SYSKEYDOWN = 0x0104;
    private const UInt32 VK_BACK = 0x08, VK_TAB = 0x09, VK_RETURN = 0x0D, VK_ESCAPE = 0x1B, VK_DELETE = 0x2E;
    private const UInt32 VK_SHIFT = 0x10, VK_CONTROL = 0x11, VK_MENU = 0x12, VK_CAPITAL = 0x14;
    // End, Home and the four arrow keys run from 0x23 to 0x28.
    private const UInt32 VK_END = 0x23, VK_DOWN = 0x28;

    [StructLayout(LayoutKind.Sequential)]
    private struct KBDLLHOOKSTRUCT
    {
        public UInt32 vkCode;
        public UInt32 scanCode;
        public UInt32 flags;
        public UInt32 time;
        public IntPtr dwExtraInfo;
    }

    private delegate IntPtr LowLevelKeyboardProc(Int32 nCode, IntPtr wParam, IntPtr lParam);

    [DllImport("user32.dll", SetLastError = true)]
    private static extern IntPtr SetWindowsHookEx(Int32 idHook, LowLevelKeyboardProc lpfn, IntPtr hMod, UInt32 dwThreadId);

    [DllImport("user32.dll", SetLastError = true)]
    private static extern Boolean UnhookWindowsHookEx(IntPtr hhk);

    [DllImport("user32.dll")]
    private static extern IntPtr CallNextHookEx(IntPtr hhk, Int32 nCode, IntPtr wParam, IntPtr lParam);

    [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
    private static extern IntPtr GetModuleHandle(String lpModuleName);

    [DllImport("user32.dll")]
    private static extern Int16 GetKeyState(Int32 nVirtKey);

    [DllImport("user32.dll")]
    private static extern Int32 ToUnicode(UInt32 wVirtKey, UInt32 wScanCode, Byte[] lpKeyState,
        [Out, MarshalAs(UnmanagedType.LPWStr)] StringBuilder pwszBuff, Int32 cchBuff, UInt32 wFlags);

    // Kept in a field so the delegate the system calls is not collected while installed.
    private static readonly LowLevelKeyboardProc _proc = HookProc;
    private static IntPtr _hook = IntPtr.Zero;

    /// <summary>
    /// Removes the hook if installed and installs it again, which puts it first in the hook chain.
    /// False when the system refuses the hook.
    /// </summary>
    internal static Boolean Reinstall()
    {
        Uninstall();
        using (var module = Process.GetCurrentProcess().MainModule)
        {
            _hook = SetWindowsHookEx(WH_KEYBOARD_LL, _proc, GetModuleHandle(module?.ModuleName), 0);
        }
        return _hook != IntPtr.Zero;
    }

    internal static void Uninstall()
    {
        if (_hook != IntPtr.Zero)
        {
            UnhookWindowsHookEx(_hook);
            _hook = IntPtr.Zero;
        }
    }

    private static IntPtr HookProc(Int32 nCode, IntPtr wParam, IntPtr lParam)
    {
        if (nCode < 0)
        {
            return CallNextHookEx(_hook, nCode, wParam, lParam);
        }

        var controller = KeyboardShieldController.ActiveController;
        if (controller == null)
        {
            return CallNextHookEx(_hook, nCode, wParam, lParam);
        }
        if (!controller.IsStillFocused())
        {
            // The hook is global: once the control or its window has lost the focus, the
            // controller is switched off and the key goes on as usual.
            controller.Dispatcher.BeginInvoke(new Action(controller.DeactivateFromHook));
            return CallNextHookEx(_hook, nCode, wParam, lParam);
        }

        var info = Marshal.PtrToStructure<KBDLLHOOKSTRUCT>(lParam);
        UInt32 vk = info.vkCode;
        if (vk == VK_TAB || vk == VK_RETURN || vk == VK_ESCAPE
            || vk == VK_SHIFT || vk == VK_CONTROL || vk == VK_MENU || vk == VK_CAPITAL
            || (vk >= 0xA0 && vk <= 0xA5) || IsDown(VK_CONTROL) || IsDown(VK_MENU))
        {
            // Focus keys, modifiers and shortcuts are left to the window.
            return CallNextHookEx(_hook, nCode, wParam, lParam);
        }

        Int32 message = wParam.ToInt32();
        if (message == WM_KEYDOWN || message == WM_SYSKEYDOWN)
        {
            Action edit = null;
            if (vk == VK_BACK)
            {
                edit = controller.ApplyBackspace;
            }
            else if (vk == VK_DELETE)
            {
                edit = controller.ApplyDelete;
            }
            else if (vk >= VK_END && vk <= VK_DOWN)
            {
                Boolean shift = IsDown(VK_SHIFT);
                edit = () => controller.ApplyNavigation(vk, shift);
            }
            else
            {
                String text = ToText(vk, info.scanCode);
                if (!String.IsNullOrEmpty(text))
                {
                    edit = () => controller.ApplyChars(text);
                }
            }
            if (edit != null)
            {
                controller.Dispatcher.BeginInvoke(DispatcherPriority.Input, edit);
            }
        }

        // Key down and key up of every other key are swallowed, so no other program sees them.
        KeyboardShieldController.CountSwallowed();
        return 1;
    }

    private static Boolean IsDown(UInt32 vk) => (GetKeyState((Int32)vk) & 0x8000) != 0;

    /// <summary>The character(s) the key gives with the current Shift and Caps Lock state.</summary>
    private static String ToText(UInt32 vk, UInt32 scanCode)
    {
        var state = new Byte[256];
        if (IsDown(VK_SHIFT))
        {
            state[VK_SHIFT] = 0x80;
        }
        if ((GetKeyState((Int32)VK_CAPITAL) & 0x0001) != 0)
        {
            state[VK_CAPITAL] = 0x01;
        }
        var buffer = new StringBuilder(8);
        // Flag 4: leave the keyboard state of dead keys as it is.
        Int32 count = ToUnicode(vk, scanCode, state, buffer, buffer.Capacity, 4);
        if (count <= 0)
        {
            return null;
        }
        String text = buffer.ToString(0, count);
        return text.Length > 0 && !Char.IsControl(text[0]) ? text : null;
    }
}
