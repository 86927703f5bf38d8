using System;

namespace WCATSWPF.ViewModel.Trade.T0TS
{
    /// <summary>
    /// Serialized without FunctionEvent, so subscribers are not written out and must subscribe
    /// again after loading.
    /// </summary>
    [Serializable]
    public class T0TSHotKeyFunction
    {
        public T0TSHotKeyFunctionType Type { get; set; }
        public T0TSHotKeyFunctionInfo Info { get; private set; }

        public Common.HotKey HotKey { get; set; }

        /// <summary>
        /// The modifier chosen for this row in the settings grid; a key pressed there is taken with
        /// it (None: the key alone).
        /// </summary>
        public System.Windows.Input.ModifierKeys EditHotKeyModifier { get; set; }

        [field: NonSerialized]
        public event Action FunctionEvent;

        public T0TSHotKeyFunction(T0TSHotKeyFunctionType type, T0TSHotKeyFunctionInfo info, Common.HotKey hotKey)
        {
            Type = type;
            Info = info;
            HotKey = hotKey;
        }

        public void RaiseFunction()
        {
            FunctionEvent?.Invoke();
        }

        /// <summary>
        /// Two functions are equal when they have the same Type, whatever their Info or HotKey.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null || !(obj is T0TSHotKeyFunction))
                return false;
            if (ReferenceEquals(obj, this))
                return true;
            T0TSHotKeyFunction o = obj as T0TSHotKeyFunction;
            return this.Type == o.Type;
        }
        public override int GetHashCode()
        {
            // Hashes by Type, so objects that compare equal also hash equally.
            return Type.GetHashCode();
        }
        public override string ToString()
        {
            return Type.ToString();
        }
    }
}
