/*
 * Wraps single numeric values for display, each type pairing a numeric Value with a Brush looked
 * up in Application.Current.Resources and a text form. NaN marks a missing value in the two
 * double-based types, which then show their NAString instead of a number. UICjl turns a quantity
 * into text with magnitude suffixes chosen by language and also derives a count by dividing by a
 * lot size. UIPrice formats with a numeric format string and colours itself by comparing its value
 * to a comparison value. UIDate and UITime render integer dates and minute counts. All brush
 * lookups need a running WPF Application that defines the keys used here.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace WCATSWPF.Common
{
    /// <summary>
    /// Text and HandText are computed once, in the two-argument constructor or when NAString
    /// changes, not on every read.
    /// </summary>
    public class UICjl : IUIData
    {
        private Brush _brush = null;
        private string _NAString = "";
        public string NAString
        {
            get { return _NAString; }
            set
            {
                // Both cached strings are rebuilt because Text shows NAString when the quantity is
                // NaN. HandText never does, since HandCount yields 0 for NaN and is formatted as
                // "0".
                if (_NAString != value) 
                { 
                    _NAString = value;
                    Text = getCjl(_cjl);
                    HandText = getCjl(HandCount);
                } 
            }
        }

        public Brush Brush
        {
            get
            {
                // The resource is read on first access and cached, so later changes to the
                // resource dictionary do not reach an existing instance.
                if (_brush == null)
                {
                    _brush = (Brush)Application.Current.Resources["_cjlbrush"];
                }
                return _brush;
            }
        }

        public double Value
        {
            get { return _cjl; }
        }

        public bool IsNaN
        {
            get { return double.IsNaN(_cjl); }
        }

        public string Text { get; private set; }

        public string HandText { get; private set; }

        public long HandCount
        {
            get
            {
                if (double.IsNaN(_cjl))
                {
                    return 0;
                }
                else
                {
                    // A non-positive lot size falls back to 1, and the long cast truncates toward
                    // zero: 12345 with lot size 100 gives 123.45, then 123.
                    return (long)(_cjl / (_HandUnit <= 0 ? 1d : _HandUnit));
                }
            }
        }
        
        /// <summary>
        /// Default divisor, used by the parameterless constructor.
        /// </summary>
        private double _HandUnit = 100d;
        private double _cjl = double.NaN;

        /// <summary>
        /// Leaves the quantity NaN and Text and HandText null. Setting NAString to "" does not fill
        /// them, because the setter only acts when the value differs.
        /// </summary>
        public UICjl() { }

        public UICjl(double cjl, double lotSize) : this()
        {
            _cjl = cjl;
            _HandUnit = lotSize;
            Text = getCjl(_cjl);
            HandText = getCjl(HandCount);
        }
        
        /// <summary>
        /// Values at or above each threshold are divided and suffixed with the resource for that
        /// key. Lower values print as whole numbers, and negative values always take the f0 branch.
        /// The Chinese branch uses 1e8 and 1e6, dividing by 1e8 and 1e4: 2,500,000 gives "250.0"
        /// plus the Res_TenThousand_Wan resource, and 50,000 prints "50000". Other languages use
        /// 1e9, 1e6 and 1e3: 1,234,567 gives "1.2" plus Res_Million. Number formatting follows the
        /// current culture.
        /// </summary>
        private string getCjl(double cjl)
        {
            if (!double.IsNaN(cjl))
            {
                if (LocalizationHelper.Singleton.IsZh)
                {
                    if (cjl >= 100000000)
                    {
                        return (cjl / 100000000d).ToString("f2") + ResourcesHelper.GetResource("Res_Billion");
                    }
                    else if (cjl >= 1000000)
                    {
                        return (cjl / 10000d).ToString("f1") + ResourcesHelper.GetResource("Res_TenThousand_Wan");
                    }
                    else
                    {
                        return cjl.ToString("f0");
                    }
                }
                else
                {
                    if (cjl >= 1000000000)
                    {
                        return (cjl / 1000000000d).ToString("f2") + ResourcesHelper.GetResource("Res_Billion");
                    }
                    else if (cjl >= 1000000)
                    {
                        return (cjl / 1000000d).ToString("f1") + ResourcesHelper.GetResource("Res_Million");
                    }
                    else if (cjl >= 1000)
                    {
                        return (cjl / 1000d).ToString("f1") + ResourcesHelper.GetResource("Res_Thousand");
                    }
                    else
                        return cjl.ToString("f0");
                }
            }
            else
            {
                return this.NAString;
            }
        }

        public override string ToString()
        {
            return getCjl(this._cjl);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            UICjl cj = obj as UICjl;
            if (cj == null)
            {
                return false;
            }
            else
            {
                // Only Value is compared. Because NaN never equals NaN, two instances both holding
                // NaN are unequal.
                return cj.Value == this.Value;
            }
        }

        public static bool operator ==(UICjl cjl1, UICjl cjl2)
        {
            // The casts to object keep this check from calling the operator recursively. Two nulls
            // compare equal, and one null compares unequal.
            if ((object)cjl1 == null)
            {
                return ((object)cjl2 == null);
            }

            return cjl1.Equals(cjl2);
        }

        public static bool operator !=(UICjl cjl1, UICjl cjl2)
        {
            return (!(cjl1 == cjl2));
        }
    }

    /// <summary>
    /// Value returns the raw integer. The brush is fixed to _equalbrush at construction but can be
    /// reassigned.
    /// </summary>
    public class UIDate : IUIData
    {
        private int _date;

        public double Value { get { return _date; } }

        public Brush Brush { get; set; }
        
        public UIDate(int date)
        {
            this._date = date;
            Brush = (Brush)Application.Current.Resources["_equalbrush"];
        }

        public override string ToString()
        {
            // The integer is sliced by position without validation: 12345678 gives "1234/56/78".
            // Non-positive values, and values without exactly eight digits, give an empty string.
            if (_date > 0)
            {
                string d = _date.ToString();
                if (d.Length == 8)
                {
                    return d.Substring(0, 4) + "/" + d.Substring(4, 2) + "/" + d.Substring(6);
                }
                else
                {
                    return string.Empty;
                }
            }
            else
            {
                return string.Empty;
            }
        }
    }

    /// <summary>
    /// Raises change notifications through BindableBase for Value and Text only.
    /// </summary>
    public class UIPrice : BindableBase, IUIData
    {
        private Brush _brush = null;

        private string _Text;

        public string StringFormat { get; private set; } = "f2";

        private string _NAString = "--";

        /// <summary>
        /// Changing the placeholder rebuilds Text, which matters only while the value is NaN.
        /// </summary>
        public string NAString { get { return _NAString; } set { if (_NAString != value) { _NAString = value; Text = ToString(); } } }

        private double _value = double.NaN;
        private double _comparison = double.NaN;

        public UIPrice(double value, double comparison)
        {
            _value = value;
            _comparison = comparison;
            Text = ToString();
        }

        /// <summary>
        /// The value is its own comparison, so the brush always resolves to _equalbrush.
        /// </summary>
        public UIPrice(double value) : this(value, value) { }

        /// <summary>
        /// The chained constructor has already built Text with "f2", so Text is rebuilt after the
        /// format is replaced.
        /// </summary>
        public UIPrice(double value, double comparison, string stringFormat) : this(value, comparison)
        {
            StringFormat = stringFormat;
            Text = ToString();
        }

        public UIPrice(string value, string comparison, string stringFormat) : this(value, comparison)
        {
            StringFormat = stringFormat;
            Text = ToString();
        }

        /// <summary>
        /// Both strings must be non-empty and both must parse; otherwise neither is stored. In that
        /// case the value stays NaN and Text stays null, while ToString() would still return
        /// NAString.
        /// </summary>
        public UIPrice(string value, string comparison)
        {
            double v;
            double c;
            if (!string.IsNullOrEmpty(value) && !string.IsNullOrEmpty(comparison) && double.TryParse(value, out v) && double.TryParse(comparison, out c))
            {
                this._value = v;
                this._comparison = c;
                Text = ToString();
            }
        }

        public UIPrice(string value) : this(value, value) { }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            UIPrice up = obj as UIPrice;
            if (up == null)
            {
                return false;
            }
            else
            {
                return up.Value == this.Value;
            }
        }

        public static bool operator ==(UIPrice price1, UIPrice price2)
        {
            if ((object)price1 == null)
            {
                return ((object)price2 == null);
            }

            return price1.Equals(price2);
        }

        public static bool operator !=(UIPrice price1, UIPrice price2)
        {
            return (!(price1 == price2));
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Assigning Value raises only the Value notification. Text and the cached Brush keep what
        /// was computed from the earlier value.
        /// </summary>
        public double Value { get { return _value; } set { if (_value != value) { _value = value; OnPropertyChanged(nameof(Value)); } } }

        public bool IsNaN { get { return double.IsNaN(this._value); } }

        public double Comparison { get { return _comparison; } }

        public Brush Brush
        {
            get
            {
                if (_brush == null)
                {
                    _brush = GetBrush();
                }
                return _brush;
            }
        }
        
        /// <summary>
        /// NaN on either side falls through to the equal brush. Otherwise the result is up, equal
        /// or down by comparison: value 10.5 against 10 picks _upbrush.
        /// </summary>
        private Brush GetBrush()
        {
            if (!double.IsNaN(this._value) && !double.IsNaN(this._comparison))
            {
                if (this._value > this._comparison)
                {
                    return Application.Current.Resources["_upbrush"] as Brush;
                }
                else if (this._value == this._comparison)
                {
                    return Application.Current.Resources["_equalbrush"] as Brush;
                }
                else if (this._value < this._comparison)
                {
                    return Application.Current.Resources["_downbrush"] as Brush;
                }
            }
            return (Brush)Application.Current.Resources["_equalbrush"];
        }

        /// <summary>
        /// Formatting uses StringFormat and the current culture.
        /// </summary>
        public override string ToString()
        {
            if (!double.IsNaN(this._value))
            {
                return this._value.ToString(StringFormat);
            }
            else
            {
                return this.NAString;
            }
        }

        public string Text
        {
            get { return _Text; }
            // A notification is raised only when the text actually changes.
            set { if (_Text != value) { _Text = value; OnPropertyChanged(nameof(Text)); } }
        }
    }

    public class UITime : IUIData
    {
        private Brush _brush = null;

        private int _minutes;

        public double Value
        {
            get { return _minutes; }
        }

        public Brush Brush
        {
            get
            {
                if (_brush == null)
                {
                    _brush = (Brush)Application.Current.Resources["_equalbrush"];
                }
                return _brush;
            }
        }

        public UITime(int minutes)
        {
            _minutes = minutes;
        }

        public override string ToString()
        {
            // The minute count is read as minutes from midnight and wraps past a day: 1505 gives
            // h=25, then 1, with m=25, so "01:25". Negative values give an empty string.
            if (_minutes >= 0)
            {
                int h = _minutes / 60;
                h = h % 24;
                int m = _minutes % 60;
                return string.Format("{0:d2}:{1:d2}", h, m);
            }
            else
            {
                return string.Empty;
            }
        }
    }
}
