/*
 * Describes a hotkey function: its scope, description and optional group, plus parameter values
 * held as one "|"-separated text that GetInt and GetDouble read by position.
 */
using System;
using System.Linq;

namespace WCATSWPF.ViewModel.Trade.T0TS
{
    [Serializable]
    public class T0TSHotKeyFunctionInfo
    {
        public T0TSHotKeyFunctionScope Scope { get; set; }
        public string Desc { get; set; }

        /// <summary>
        /// Get-only, so it is fixed by the constructor and is None unless one is given.
        /// </summary>
        public HotKeyGroupType HotKeyGroupType { get; }

        /// <summary>
        /// Null when the text was null or empty. Otherwise it holds one entry per segment, empty
        /// segments included, so "5||0.5" gives three.
        /// </summary>
        private string[] Values { get; set; }

        readonly string SeparatorChar = "|";

        public string Name { get; set; }

        public T0TSHotKeyFunctionInfo(T0TSHotKeyFunctionScope scope, string valueText, string desc, HotKeyGroupType hotKeyGroupType = HotKeyGroupType.None)
        {
            Scope = scope;
            SetValueText(valueText);
            Desc = desc;
            HotKeyGroupType = hotKeyGroupType;
        }

        public void SetValueText(string valueText)
        {
            if (string.IsNullOrEmpty(valueText))
            {
                Values = null;
                return;
            }
            Values = valueText.Split(SeparatorChar.ToArray());
        }

        /// <summary>
        /// Joins with the same separator, so text given to SetValueText comes back unchanged. Null
        /// or empty text comes back as an empty string.
        /// </summary>
        public string GetValueText()
        {
            if (Values == null || Values.Length == 0)
            {
                return string.Empty;
            }
            return string.Join(SeparatorChar, Values);
        }

        /// <summary>
        /// Returns 0 for a missing, out-of-range or non-integer entry. For "5|0.5", GetInt(2) is 0
        /// and GetDouble(2) is NaN, since there are only two entries.
        /// </summary>
        public int GetInt(int index)
        {
            if (Values != null && Values.Length > index && Values[index].IsInt())
            {
                return Values[index].ToInt(-1);
            }
            return 0;
        }

        /// <summary>
        /// Falls back to NaN rather than 0, so callers can tell a missing value from a real zero.
        /// </summary>
        public double GetDouble(int index)
        {
            if (Values != null && Values.Length > index && Values[index].IsDouble())
            {
                return Values[index].ToDouble();
            }
            return double.NaN;
        }
    }
}
