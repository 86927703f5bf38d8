/*
 * Describes one type-2 block of the parameter file: a minimum and maximum ratio plus three generic
 * values, all held as raw text. It mirrors the type-1 class: FillParam reads a parsed line, ToDic
 * writes one back and CopyTo copies every field to another object.
 */
using System.Collections.Generic;

using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Strategy.AccountPortfolioBuy
{
    public class APBType2Param : BindableBase
    {
        /// <summary>
        /// File keys, shared by FillParam and ToDic.
        /// </summary>
        private static readonly string _MinRatioKey = "min_ratio";
        private static readonly string _MaxRatioKey = "max_ratio";
        private static readonly string _Param1Key = "param1";
        private static readonly string _Param2Key = "param2";
        private static readonly string _Param3Key = "param3";

        /// <summary>
        /// All five fields start empty and take whatever text the file provides; nothing here
        /// parses or checks them.
        /// </summary>
        private string _MinRatio = string.Empty;
        public string MinRatio
        {
            get { return _MinRatio; }
            set
            {
                if (_MinRatio != value)
                {
                    _MinRatio = value;
                    OnPropertyChanged(nameof(MinRatio));
                }
            }
        }

        private string _MaxRatio = string.Empty;
        public string MaxRatio
        {
            get { return _MaxRatio; }
            set
            {
                if (_MaxRatio != value)
                {
                    _MaxRatio = value;
                    OnPropertyChanged(nameof(MaxRatio));
                }
            }
        }

        private string _Param1 = string.Empty;
        public string Param1
        {
            get { return _Param1; }
            set
            {
                if (_Param1 != value)
                {
                    _Param1 = value;
                    OnPropertyChanged(nameof(Param1));
                }
            }
        }

        private string _Param2 = string.Empty;
        public string Param2
        {
            get { return _Param2; }
            set
            {
                if (_Param2 != value)
                {
                    _Param2 = value;
                    OnPropertyChanged(nameof(Param2));
                }
            }
        }

        private string _Param3 = string.Empty;
        public string Param3
        {
            get { return _Param3; }
            set
            {
                if (_Param3 != value)
                {
                    _Param3 = value;
                    OnPropertyChanged(nameof(Param3));
                }
            }
        }

        /// <summary>
        /// Assigns only the keys that are present; a null dictionary changes nothing.
        /// </summary>
        public void FillParam(Dictionary<string, string> dic)
        {
            if (dic == null)
            {
                return;
            }

            if (dic.ContainsKey(_MinRatioKey))
            {
                MinRatio = dic[_MinRatioKey];
            }

            if (dic.ContainsKey(_MaxRatioKey))
            {
                MaxRatio = dic[_MaxRatioKey];
            }

            if (dic.ContainsKey(_Param1Key))
            {
                Param1 = dic[_Param1Key];
            }

            if (dic.ContainsKey(_Param2Key))
            {
                Param2 = dic[_Param2Key];
            }

            if (dic.ContainsKey(_Param3Key))
            {
                Param3 = dic[_Param3Key];
            }
        }

        /// <summary>
        /// The two ratios are always written, even when empty, while param1 to param3 are written
        /// only when non-empty. Example: MinRatio "", MaxRatio "0.5", Param1 "3", Param2 "" and
        /// Param3 "7" give min_ratio, max_ratio, param1 and param3, with no param2.
        /// </summary>
        public Dictionary<string, string> ToDic()
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic[_MinRatioKey] = MinRatio;
            dic[_MaxRatioKey] = MaxRatio;

            // An empty optional value is left out of the dictionary entirely rather than written
            // as an empty entry.
            if (!string.IsNullOrEmpty(Param1))
            {
                dic[_Param1Key] = Param1;
            }

            if (!string.IsNullOrEmpty(Param2))
            {
                dic[_Param2Key] = Param2;
            }

            if (!string.IsNullOrEmpty(Param3))
            {
                dic[_Param3Key] = Param3;
            }

            return dic;
        }

        /// <summary>
        /// Copies all five fields, empty ones included, through the target's setters so its
        /// bindings are notified; a null target is ignored.
        /// </summary>
        public void CopyTo(APBType2Param param)
        {
            if (param == null)
            {
                return;
            }

            param.MinRatio = MinRatio;
            param.MaxRatio = MaxRatio;
            param.Param1 = Param1;
            param.Param2 = Param2;
            param.Param3 = Param3;
        }
    }
}
