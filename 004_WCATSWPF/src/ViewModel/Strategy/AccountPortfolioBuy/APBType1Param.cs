/*
 * Describes the type-1 block of an account-portfolio-buy parameter file. APBType1Param keeps each
 * of its eight settings as the raw text read from the file. It fills them from a parsed line,
 * turns them back into a key/value dictionary and copies them to another object. APBType1ParamEx
 * adds DateTime forms of the wait time and begin time and keeps them in step by listening to its
 * own PropertyChanged. As a result, any route that sets the text properties through their setters,
 * including FillParam and CopyTo, also updates the DateTime values.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Strategy.AccountPortfolioBuy
{
    public class APBType1Param : BindableBase
    {
        /// <summary>
        /// File keys for the eight settings. FillParam and ToDic share them, so renaming one
        /// changes the file format in both directions.
        /// </summary>
        private static readonly string _FundRatioKey        = "fund_ratio"      ;
        private static readonly string _MaxPositionRatioKey = "max_position_ratio";
        private static readonly string _DtTimeWaitKey       = "dt_time_wait"    ;
        private static readonly string _BeginTimeKey        = "begin_time"      ;
        private static readonly string _UpRatioKey          = "up_ratio"        ;
        private static readonly string _MinUpValKey         = "min_up_val"      ;
        private static readonly string _MaxUpValKey         = "max_up_val"      ;
        private static readonly string _MaxOneBuyRatioKey   = "max_one_buy_ratio";


        /// <summary>
        /// Empty until FillParam or CopyTo assigns a value; no parsing or range check happens in
        /// this class.
        /// </summary>
        private string _FundRatio        = string.Empty;
        private string _MaxPositionRatio = string.Empty;
        private string _DtTimeWait       = string.Empty;
        private string _BeginTime        = string.Empty;
        private string _UpRatio          = string.Empty;
        private string _MinUpVal         = string.Empty;
        private string _MaxUpVal         = string.Empty;
        private string _MaxOneBuyRatio   = string.Empty;

        public string FundRatio
        {
            get { return _FundRatio; }
            set
            {
                if (_FundRatio != value)
                {
                    _FundRatio = value;
                    OnPropertyChanged(nameof(FundRatio));
                }
            }
        }

        public string MaxPositionRatio
        {
            get { return _MaxPositionRatio; }
            set
            {
                if (_MaxPositionRatio != value)
                {
                    _MaxPositionRatio = value;
                    OnPropertyChanged(nameof(MaxPositionRatio));
                }
            }
        }

        public string DtTimeWait
        {
            get { return _DtTimeWait; }
            set
            {
                if (_DtTimeWait != value)
                {
                    _DtTimeWait = value;
                    OnPropertyChanged(nameof(DtTimeWait));
                }
            }
        }
        
        public string BeginTime
        {
            get { return _BeginTime; }
            set
            {
                if (_BeginTime != value)
                {
                    _BeginTime = value;
                    OnPropertyChanged(nameof(BeginTime));
                }
            }
        }

        public string UpRatio
        {
            get { return _UpRatio; }
            set
            {
                if (_UpRatio != value)
                {
                    _UpRatio = value;
                    OnPropertyChanged(nameof(UpRatio));
                }
            }
        }

        public string MinUpVal
        {
            get { return _MinUpVal; }
            set
            {
                if (_MinUpVal != value)
                {
                    _MinUpVal = value;
                    OnPropertyChanged(nameof(MinUpVal));
                }
            }
        }

        public string MaxUpVal
        {
            get { return _MaxUpVal; }
            set
            {
                if (_MaxUpVal != value)
                {
                    _MaxUpVal = value;
                    OnPropertyChanged(nameof(MaxUpVal));
                }
            }
        }

        public string MaxOneBuyRatio
        {
            get { return _MaxOneBuyRatio; }
            set
            {
                if (_MaxOneBuyRatio != value)
                {
                    _MaxOneBuyRatio = value;
                    OnPropertyChanged(nameof(MaxOneBuyRatio));
                }
            }
        }

        /// <summary>
        /// Assigns only the keys present and leaves the rest unchanged, so several type-1 lines in
        /// one file add up into one object; a null dictionary is ignored.
        /// </summary>
        public void FillParam(Dictionary<string, string> dic)
        {
            if (dic == null)
            {
                return;
            }

            if (dic.ContainsKey(_FundRatioKey))
            {
                FundRatio = dic[_FundRatioKey];
            }

            if (dic.ContainsKey(_MaxPositionRatioKey))
            {
                MaxPositionRatio = dic[_MaxPositionRatioKey];
            }

            if (dic.ContainsKey(_DtTimeWaitKey))
            {
                DtTimeWait = dic[_DtTimeWaitKey];
            }

            if (dic.ContainsKey(_BeginTimeKey))
            {
                BeginTime = dic[_BeginTimeKey];
            }

            if (dic.ContainsKey(_UpRatioKey))
            {
                UpRatio = dic[_UpRatioKey];
            }

            if (dic.ContainsKey(_MinUpValKey))
            {
                MinUpVal = dic[_MinUpValKey];
            }

            if (dic.ContainsKey(_MaxUpValKey))
            {
                MaxUpVal = dic[_MaxUpValKey];
            }

            if (dic.ContainsKey(_MaxOneBuyRatioKey))
            {
                MaxOneBuyRatio = dic[_MaxOneBuyRatioKey];
            }
        }

        /// <summary>
        /// Always returns all eight keys, empty values included.
        /// </summary>
        public Dictionary<string, string> ToDic()
        {
            return new Dictionary<string, string>
            {
                { _FundRatioKey       , FundRatio         },
                { _MaxPositionRatioKey, MaxPositionRatio  },
                { _DtTimeWaitKey      , DtTimeWait        },
                { _BeginTimeKey       , BeginTime         },
                { _UpRatioKey         , UpRatio           },
                { _MinUpValKey        , MinUpVal          },
                { _MaxUpValKey        , MaxUpVal          },
                { _MaxOneBuyRatioKey  , MaxOneBuyRatio    }
            };
        }

        /// <summary>
        /// Copies through the target's setters, so its PropertyChanged fires for each changed
        /// value. On an APBType1ParamEx target this also recomputes the DateTime fields. A null
        /// target is ignored.
        /// </summary>
        public void CopyTo(APBType1Param param)
        {
            if (param == null)
            {
                return;
            }

            param.FundRatio        = this.FundRatio;
            param.MaxPositionRatio = this.MaxPositionRatio;
            param.DtTimeWait       = this.DtTimeWait;
            param.BeginTime        = this.BeginTime;
            param.UpRatio          = this.UpRatio;
            param.MinUpVal         = this.MinUpVal;
            param.MaxUpVal         = this.MaxUpVal;
            param.MaxOneBuyRatio   = this.MaxOneBuyRatio;
        }
    }

    public class APBType1ParamEx : APBType1Param
    {
        /// <summary>
        /// MinValue means there is no usable wait time; it is also the value before DtTimeWait is
        /// first set.
        /// </summary>
        private DateTime _DtTimeWaitEx = DateTime.MinValue;
        public DateTime DtTimeWaitEx
        {
            get { return _DtTimeWaitEx; }
            set
            {
                if (_DtTimeWaitEx != value)
                {
                    _DtTimeWaitEx = value;
                    OnPropertyChanged(nameof(DtTimeWaitEx));
                }
            }
        }


        /// <summary>
        /// MinValue means BeginTime is empty or was never set.
        /// </summary>
        private DateTime _BeginTimeEx = DateTime.MinValue;
        public DateTime BeginTimeEx
        {
            get { return _BeginTimeEx; }
            set
            {
                if (_BeginTimeEx != value)
                {
                    _BeginTimeEx = value;
                    OnPropertyChanged(nameof(BeginTimeEx));
                }
            }
        }

        public APBType1ParamEx() : base()
        {
            // Subscribing to its own event keeps the DateTime fields derived from the text fields
            // without overriding the base setters.
            this.PropertyChanged += APBType1ParamEx_PropertyChanged;
        }

        private void APBType1ParamEx_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only DtTimeWait and BeginTime changes matter here. Notifications for the Ex
            // properties themselves match neither branch, so there is no recursion.
            if (e.PropertyName == nameof(DtTimeWait))
            {
                if (!string.IsNullOrEmpty(DtTimeWait) && DtTimeWait.IsInt())
                {
                    // Treats DtTimeWait as a number of seconds after 09:30:00, and ParseExact with
                    // a time-only format uses the current date. Example: "120" gives 09:32:00
                    // today.
                    this.DtTimeWaitEx = DateTime.ParseExact("093000", "HHmmss", System.Globalization.CultureInfo.InvariantCulture).AddSeconds(DtTimeWait.ToInt());
                }
                else
                {
                    // Empty or non-integer text resets the value, so a bad entry does not leave an
                    // earlier time in place.
                    this.DtTimeWaitEx = DateTime.MinValue;
                }
            }
            else if (e.PropertyName == nameof(BeginTime))
            {
                if (!string.IsNullOrEmpty(BeginTime))
                {
                    // Pads each colon-separated part to two digits before parsing, so "9:5:0"
                    // becomes "09:05:00"; a part longer than two digits is left as is.
                    string time = string.Join(":", this.BeginTime.Split(':').Select(x => x.PadLeft(2, '0')));
                    this.BeginTimeEx = time.ToDateTime("HH:mm:ss");
                }
                else
                {
                    this.BeginTimeEx = DateTime.MinValue;
                }
            }
        }
    }
}
