/*
 * Keeps a map from registration id to HotKey. The id is passed to RegisterHotKey and comes back in
 * WM_HOTKEY's wParam, so WndProc dispatches by lookup. Each added hot key is watched through
 * PropertyChanged, so a change to Key, Modifiers or Enabled updates the Windows registration under
 * the same id. Dispose unregisters every id before detaching the window hook.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Input;
using System.Windows.Interop;

namespace WCATSWPF.Common
{
    /// <summary>
    /// Registers hot keys with Windows for a window (RegisterHotKey) and raises their HotKeyPressed
    /// when the window receives WM_HOTKEY. A hot key is registered while it is Enabled: disabling
    /// unregisters it, enabling registers it again. Dispose unregisters them all.
    /// </summary>
    public sealed class HotKeyHost : IDisposable
    {
        private const int WM_HOTKEY = 0x0312;
        /// <summary>
        /// Holding the keys down yields one WM_HOTKEY rather than auto-repeated ones.
        /// </summary>
        private const int MOD_NOREPEAT = 0x4000;

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool RegisterHotKey(IntPtr hWnd, int id, int fsModifiers, int vk);

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool UnregisterHotKey(IntPtr hWnd, int id);

        private readonly HwndSource _hwndSource;
        private readonly Dictionary<int, HotKey> _hotKeys = new Dictionary<int, HotKey>();
        // One counter for all hosts: several hosts register on the main window, and WM_HOTKEY
        // names the hot key only by this id.
        private static int _nextId = 0xA000;
        private bool _disposed;

        public HotKeyHost(HwndSource hwndSource)
        {
            _hwndSource = hwndSource ?? throw new ArgumentNullException(nameof(hwndSource));
            _hwndSource.AddHook(WndProc);
        }

        public IEnumerable<HotKey> HotKeys
        {
            // Returns a copy, so callers may add or remove hot keys while enumerating it.
            get { return _hotKeys.Values.ToList(); }
        }

        /// <summary>Adds the hot key; throws HotKeyAlreadyRegisteredException when Windows refuses it.</summary>
        public void AddHotKey(HotKey hotKey)
        {
            if (hotKey == null)
            {
                throw new ArgumentNullException(nameof(hotKey));
            }
            // ContainsValue uses HotKey.Equals, so another instance with the same key and
            // modifiers counts as a duplicate, even when disabled.
            if (_hotKeys.ContainsValue(hotKey))
            {
                throw new HotKeyAlreadyRegisteredException("HotKey already registered!", hotKey);
            }
            int id = _nextId++;
            if (hotKey.Enabled)
            {
                // Registration comes before the subscription and the map entry: if Windows refuses
                // the key, the exception leaves nothing recorded and the id is skipped.
                Register(id, hotKey);
            }
            hotKey.PropertyChanged += HotKey_PropertyChanged;
            _hotKeys[id] = hotKey;
        }

        public bool RemoveHotKey(HotKey hotKey)
        {
            // Matched by Equals, so any instance with the same key and modifiers removes the
            // stored one; when nothing matches, the default pair has a null Value.
            var entry = _hotKeys.FirstOrDefault(kv => kv.Value.Equals(hotKey));
            if (entry.Value == null)
            {
                return false;
            }
            entry.Value.PropertyChanged -= HotKey_PropertyChanged;
            // Called even for a disabled hot key that was never registered; the result is ignored.
            UnregisterHotKey(_hwndSource.Handle, entry.Key);
            return _hotKeys.Remove(entry.Key);
        }

        private void Register(int id, HotKey hotKey)
        {
            int vk = KeyInterop.VirtualKeyFromKey(hotKey.Key);
            // ModifierKeys values equal the Win32 MOD_ flags, so the cast passes them through:
            // Control+Shift is 6, and with MOD_NOREPEAT 0x4006.
            if (!RegisterHotKey(_hwndSource.Handle, id, (int)hotKey.Modifiers | MOD_NOREPEAT, vk))
            {
                throw new HotKeyAlreadyRegisteredException("HotKey already registered!", hotKey, new Win32Exception(Marshal.GetLastWin32Error()));
            }
        }

        private void HotKey_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var hotKey = (HotKey)sender;
            // Looked up by reference, because after a Key change two stored hot keys may compare
            // equal.
            int id = _hotKeys.First(kv => ReferenceEquals(kv.Value, hotKey)).Key;
            if (e.PropertyName == nameof(HotKey.Enabled))
            {
                if (hotKey.Enabled)
                {
                    // A refusal here throws out of the HotKey property setter that raised the
                    // change.
                    Register(id, hotKey);
                }
                else
                {
                    UnregisterHotKey(_hwndSource.Handle, id);
                }
            }
            else if ((e.PropertyName == nameof(HotKey.Key) || e.PropertyName == nameof(HotKey.Modifiers)) && hotKey.Enabled)
            {
                // Re-registered under the same id so WM_HOTKEY still maps to this hot key; a
                // disabled hot key needs nothing, since enabling registers its current values.
                UnregisterHotKey(_hwndSource.Handle, id);
                Register(id, hotKey);
            }
        }

        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == WM_HOTKEY && _hotKeys.TryGetValue(wParam.ToInt32(), out HotKey hotKey))
            {
                hotKey.OnHotKeyPressed();
                // Marks the message as handled for WPF; other messages are left untouched.
                handled = true;
            }
            return IntPtr.Zero;
        }

        public void Dispose()
        {
            if (_disposed)
            {
                return;
            }
            _disposed = true;
            // Unregistered while the hook is still attached; the hook is removed only afterwards.
            foreach (var kv in _hotKeys)
            {
                kv.Value.PropertyChanged -= HotKey_PropertyChanged;
                UnregisterHotKey(_hwndSource.Handle, kv.Key);
            }
            _hotKeys.Clear();
            _hwndSource.RemoveHook(WndProc);
        }
    }
}
