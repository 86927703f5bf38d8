/*
 * Represents one portfolio entry from the parameter file: a security code under the key "code" and
 * its ratio under "ratio", both kept as text.
 */
using System.Collections.Generic;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Strategy.AccountPortfolioBuy
{
    public class APBPortfolioComponent : BindableBase
    {
        private static readonly string _SymbolFullKey = "code";
        private static readonly string _RatioKey = "ratio";

        private string _SymbolFull = string.Empty;
        /// <summary>
        /// After APBParamReader loads it, this holds the padded code with the exchange appended,
        /// not the raw text from the file.
        /// </summary>
        public string SymbolFull
        {
            get { return _SymbolFull; }
            set
            {
                if (_SymbolFull != value)
                {
                    _SymbolFull = value;
                    OnPropertyChanged(nameof(SymbolFull));
                }
            }
        }

        private string _Ratio = string.Empty;
        public string Ratio
        {
            get { return _Ratio; }
            set
            {
                if (_Ratio != value)
                {
                    _Ratio = value;
                    OnPropertyChanged(nameof(Ratio));
                }
            }
        }

        /// <summary>
        /// Assigns only the keys present, so missing ones keep their current values; a null
        /// dictionary changes nothing.
        /// </summary>
        public void FillParam(Dictionary<string, string> dic)
        {
            if (dic == null)
            {
                return;
            }

            if (dic.ContainsKey(_SymbolFullKey))
            {
                SymbolFull = dic[_SymbolFullKey];
            }

            if (dic.ContainsKey(_RatioKey))
            {
                Ratio = dic[_RatioKey];
            }
        }

        /// <summary>
        /// Always writes both keys, even when a value is empty, using the same key names that
        /// FillParam reads.
        /// </summary>
        public Dictionary<string, string> ToDic()
        {
            return new Dictionary<string, string>
            {
                {_SymbolFullKey, SymbolFull },
                {_RatioKey, Ratio }
            };
        }
    }
}
