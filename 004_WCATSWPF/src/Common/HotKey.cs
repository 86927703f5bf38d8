using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Windows.Input;
using WCATSWPF.ViewModel;

namespace WCATSWPF.Common
{
    /// <summary>
    /// A key with its modifiers that the program may register as a system-wide hot key
    /// (HotKeyHost). Two hot keys are equal when key and modifiers are; HotKeyPressed fires while
    /// the hot key is Enabled. Saved with the program's configuration (HotKeyModel).
    /// </summary>
    [Serializable]
    public class HotKey : INotifyPropertyChanged, ISerializable, IEquatable<HotKey>
    {
        private Key _key;
        private ModifierKeys _modifiers;
        private bool _enabled;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>Raised when the hot key is pressed while enabled.</summary>
        public event EventHandler<HotKeyEventArgs> HotKeyPressed;

        /// <summary>For the XML serializer of the configuration: no key, disabled.</summary>
        public HotKey()
        {
        }

        public HotKey(Key key, ModifierKeys modifiers, bool enabled = true)
        {
            _key = key;
            _modifiers = modifiers;
            _enabled = enabled;
        }

        protected HotKey(SerializationInfo info, StreamingContext context)
        {
            _key = (Key)info.GetValue("Key", typeof(Key));
            _modifiers = (ModifierKeys)info.GetValue("Modifiers", typeof(ModifierKeys));
            _enabled = info.GetBoolean("Enabled");
        }

        public Key Key
        {
            get { return _key; }
            set { if (_key != value) { _key = value; OnPropertyChanged(nameof(Key)); OnPropertyChanged(nameof(IsEmpty)); } }
        }

        public ModifierKeys Modifiers
        {
            get { return _modifiers; }
            set { if (_modifiers != value) { _modifiers = value; OnPropertyChanged(nameof(Modifiers)); } }
        }

        public bool Enabled
        {
            get { return _enabled; }
            set { if (_enabled != value) { _enabled = value; OnPropertyChanged(nameof(Enabled)); } }
        }

        /// <summary>No key is assigned.</summary>
        public bool IsEmpty
        {
            get { return _key == Key.None; }
        }

        /// <summary>Takes key, modifiers and state of a saved hot key.</summary>
        public void SetHotKey(HotKeyModel model)
        {
            if (model?.HotKey == null)
            {
                return;
            }
            Key = model.HotKey.Key;
            Modifiers = model.HotKey.Modifiers;
            Enabled = model.HotKey.Enabled;
        }

        /// <summary>
        /// Takes a key pressed in the T0TS hot-key settings. Its callers pass string.Empty and false
        /// for the last two arguments; what else they could carry is not known from the code, so
        /// they change nothing here.
        /// </summary>
        public void SetHotKey(bool enabled, Key key, ModifierKeys modifiers, string description, bool isGlobal)
        {
            Key = key;
            Modifiers = modifiers;
            Enabled = enabled;
        }

        internal void OnHotKeyPressed()
        {
            if (Enabled)
            {
                HotKeyPressed?.Invoke(this, new HotKeyEventArgs(this));
            }
        }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Key", _key, typeof(Key));
            info.AddValue("Modifiers", _modifiers, typeof(ModifierKeys));
            info.AddValue("Enabled", _enabled);
        }

        public bool Equals(HotKey other)
        {
            return other != null && _key == other._key && _modifiers == other._modifiers;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as HotKey);
        }

        public override int GetHashCode()
        {
            return ((int)_modifiers << 16) ^ (int)_key;
        }

        /// <summary>e.g. "Control + F4", or the key alone.</summary>
        public override string ToString()
        {
            return _modifiers == ModifierKeys.None ? _key.ToString() : string.Format("{0} + {1}", _modifiers, _key);
        }
    }
}
