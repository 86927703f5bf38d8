/*
 * Window where the user assigns hot keys to T0TS functions, bound to the settings singleton. Edit
 * mode is toggled with Escape, and while editing, the next non-modifier key becomes the current
 * item's hot key. A key that another function already uses with the same modifiers raises an
 * exception. The button saves the settings and closes the window.
 */
using System;
using MessageBoxUtils;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Trade.T0TS
{
    /// <summary>
    /// T0TSTradeSettingView.xaml µÄ½»»¥Âß¼­
    /// </summary>
    public partial class T0TSTradeSettingView : Window
    {
        public T0TSTradeSettingView()
        {
            InitializeComponent();

            // Load refreshes the singleton's working copies before they become the DataContext, so
            // each time the window opens it shows the saved configuration.
            T0TSTradeSettingViewModel.Singleton.Load();
            DataContext = T0TSTradeSettingViewModel.Singleton;
        }

        private void UIElement_OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // While the grid is read-only, every key passes through untouched.
            if (this._items.IsReadOnly) return;
            var key = e.Key == Key.System ? e.SystemKey : e.Key;
            // Delete calls SetHotKey on the current item with the Delete key and no modifiers, and
            // is not marked handled.
            if(key== Key.Delete)
            {
                var obj = T0TSUtils.CurrentHotKeyItem;
                if (obj != null)
                {
                    obj.HotKey.SetHotKey(true, key, System.Windows.Input.ModifierKeys.None, string.Empty, false);
                }
                return;

            }
            // A modifier key pressed alone is left unhandled, so the key that follows it supplies
            // the actual combination.
            if (key == Key.System || key == Key.LeftCtrl || key == Key.RightCtrl || key == Key.LeftAlt || key == Key.RightAlt || key == Key.LWin || key == Key.RWin || key == Key.LeftShift || key == Key.RightShift)
            {
                return;
            }
            e.Handled = true;
            // Back and Enter are swallowed outside edit mode so they do not act on the grid.
            if (!T0TSUtils.IsEdit && (key == Key.Back || key == Key.Enter)) return;
            // Escape flips between read-only and edit mode and keeps T0TSUtils.IsEdit in step.
            if (key == Key.Escape)
            {
                this._items.IsReadOnly = !this._items.IsReadOnly;
                T0TSUtils.IsEdit = !this._items.IsReadOnly;
                return;
            }
            System.Windows.Input.ModifierKeys hotKeyModifiers = T0TSUtils.CurrentHotKeyItem.EditHotKeyModifier;
            if (hotKeyModifiers == System.Windows.Input.ModifierKeys.None)
            {
                if (key == Key.ImeProcessed)
                {
                    return;
                }
            }
            else
            {
                // The conflict check runs only when modifiers are present, and skips the item
                // being edited by comparing Type.
                T0TSHotKeyFunction obj = this._items.Items.OfType<T0TSHotKeyFunction>().FirstOrDefault<T0TSHotKeyFunction>(p => p.Type != T0TSUtils.CurrentHotKeyItem.Type && p.HotKey.Equals(new HotKey(key, hotKeyModifiers)));
                if (obj != null)
                {
                    ThrowHotkeyException(hotKeyModifiers, key);
                }
            }
            // After the key is assigned, the grid returns to read-only and edit mode ends.
            T0TSUtils.CurrentHotKeyItem.HotKey.SetHotKey(true, key, hotKeyModifiers, string.Empty, false);
            this._items.IsReadOnly = true;
            T0TSUtils.IsEdit = false;
        }

        /// <summary>
        /// The message is the combined hot key text followed by the resource text.
        /// </summary>
        private static void ThrowHotkeyException(System.Windows.Input.ModifierKeys hotKeyModifiers, Key key)
        {
            throw new Exception(
                    KeyboardHelper.CombineHotkey(hotKeyModifiers, key) + ResourcesHelper.GetResource("Res_OccupiedAndUnusable"));
        }

        /// <summary>
        /// The window closes only when saving does not throw.
        /// </summary>
        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            try
            {
                T0TSTradeSettingViewModel.Singleton.ExecuteSaveCommand();
                this.Close();
            }
            catch (Exception ex)
            {
                WPFMessageBox.Show(this, ex.Message, ResourcesHelper.GetResource("Res_Remind"),
                    true);
            }
        }
    }
}
