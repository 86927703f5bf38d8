/*
 * Holds the editable parameters of a grid order: the date window, quantities, upper price limit,
 * grid bounds and count, speed, and either an equal-grid buy-back quantity or strings of extra
 * price nodes and per-sheet quantities. Properties raise change notifications for binding. Some
 * setters keep derived values consistent: BeginDate resets EndDate, and Style resets IsEqualGrid.
 * The two list strings are converted from full-width to half-width characters as they are set.
 * CopyTo moves values between instances, which the dialogs and the instance view model do when
 * opening and confirming.
 */
using CATSBizManager_CSharp;
using System;
using System.Text.Json.Serialization;
using WCATSWPF.Common;


namespace WCATSWPF.ViewModel.Strategy.GYBB
{
    public class GYBBParam : BindableBase
    {
        /// <summary>
        /// These are the values of Style: _Equal ("0") selects equal grid spacing and is the
        /// default, and _Unequal ("1") selects explicit price nodes.
        /// </summary>
        public static readonly string _Unequal = "1";
        public static readonly string _Equal = "0";

        public FocusManagerLogicBox FocusLogicBox { get; set; }
        public bool IsForChangeParam { get; set; }

        private string _Style = _Equal;

        /// <summary>
        /// Starts true to agree with the default Style of _Equal.
        /// </summary>
        private bool _IsEqualGrid = true;
        private DateTime _BeginDate;
        public DateTime BeginDate
        {
            get { return _BeginDate; }
            set
            {
                this.UpdateProperty(ref _BeginDate, value);
                // Every BeginDate change recomputes EndDate as BeginDate plus the day count of
                // BeginDate's month plus 14 h 50 min, keeping BeginDate's time of day. A 09:30
                // begin in a 30-day month therefore ends 31 days later at 00:20, and a different
                // end must be set after BeginDate.
                EndDate = BeginDate.AddDays(DateTime.DaysInMonth(BeginDate.Year, BeginDate.Month)) + new TimeSpan(0, 14, 50, 0);
            }
        }
        private DateTime _EndDate;
        public DateTime EndDate
        {
            get { return _EndDate; }
            set { this.UpdateProperty(ref _EndDate, value); }
        }
        private long _TargetQty;
        public long TargetQty
        {
            get { return _TargetQty; }
            set { this.UpdateProperty(ref _TargetQty, value); }
        }
        private int _BuyBackQty;
        public int BuyBackQty
        {
            get { return _BuyBackQty; }
            set { this.UpdateProperty(ref _BuyBackQty, value); }
        }
        private string _Type;
        public string Type
        {
            get { return _Type; }
            set { this.UpdateProperty(ref _Type, value); }
        }
        private double _UpLimitPrice;
        public double UpLimitPrice
        {
            get { return _UpLimitPrice; }
            set { this.UpdateProperty(ref _UpLimitPrice, value); }
        }
        private double _GridHigh;
        public double GridHigh
        {
            get { return _GridHigh; }
            set { this.UpdateProperty(ref _GridHigh, value); }
        }
        private double _GridLow;
        public double GridLow
        {
            get { return _GridLow; }
            set { this.UpdateProperty(ref _GridLow, value); }
        }
        private int _GridNum;
        public int GridNum
        {
            get { return _GridNum; }
            set { this.UpdateProperty(ref _GridNum, value); }
        }
       
        public string Style
        {
            get { return _Style; }
            set
            {
               
                this.UpdateProperty(ref _Style, value);
                // Any value other than _Equal, including _Unequal and null, makes IsEqualGrid
                // false.
                IsEqualGrid = value == _Equal;
            }
        }
        public bool IsEqualGrid
        {
            get { return _IsEqualGrid; }
            set { this.UpdateProperty(ref _IsEqualGrid, value); }
        }
        private double _Speed;
        public double Speed
        {
            get
            {
                return _Speed;
            }
            set { this.UpdateProperty(ref _Speed, value); }
        }

        private string _otherpricenode;
        public string OtherPriceNode
        {
            get => _otherpricenode;
            set
            {
                if (_otherpricenode != value)
                {
                    _otherpricenode = value;
                    // The raw value is stored first, then assigned back through this same setter
                    // after ToDBC; the inner call stores and announces the converted text if
                    // conversion changed it, and stops at the inequality check if it did not.
                    OtherPriceNode = ToDBC(OtherPriceNode);
                    OnPropertyChanged(nameof(OtherPriceNode));
                }
            }
        }

        public static string ToDBC(string input)
        {
            // Full-width to half-width conversion: the ideographic space 12288 becomes 32, and
            // codes 65281 to 65374 shift down by 65248 onto 33 to 126, so a full-width comma 65292
            // becomes 44. Every other character is left unchanged.
            char[] c = input.ToCharArray();
            for (int i = 0; i < c.Length; i++)
            {
                //半角的空格为32，全角的为12288
                if (c[i] == 12288)
                {
                    c[i] = (char)32;
                    continue;
                }

                if (c[i] > 65280 && c[i] < 65375)
                    c[i] = (char)(c[i] - 65248);
            }
            return new string(c);
        }

        private string _AlgoQty;
        public string AlgoQty
        {
            get => _AlgoQty;
            set
            {
                if (_AlgoQty != value)
                {
                    _AlgoQty = value;
                    // Uses the same store-then-normalise pattern as OtherPriceNode.
                    AlgoQty = ToDBC(AlgoQty);
                    OnPropertyChanged(nameof(AlgoQty));
                }
            }
        }

        #region 合约信息

        /// <summary>
        /// The default tick size of 0.01 and lot size of 100 apply until other values are assigned
        /// or copied in; the preview takes its decimal places from the tick size.
        /// </summary>
        private double _CurrentSymbolTickSize = 0.01;
        public double CurrentSymbolTickSize
        {
            get => _CurrentSymbolTickSize;
            set
            {
                if (_CurrentSymbolTickSize != value)
                {
                    _CurrentSymbolTickSize = value;
                    OnPropertyChanged(nameof(CurrentSymbolTickSize));
                }
            }
        }

        private double _CurrentSymbolLotSize = 100;
        public double CurrentSymbolLotSize
        {
            get => _CurrentSymbolLotSize;
            set
            {
                if (_CurrentSymbolLotSize != value)
                {
                    _CurrentSymbolLotSize = value;
                    OnPropertyChanged(nameof(CurrentSymbolLotSize));
                }
            }
        }

        #endregion

        #region 【是否存在运行中实例】
        private bool _IsExistExcutingInstance;

        /// <summary>
        /// 是否存在运行中实例
        /// </summary>
        public bool IsExistExcutingInstance
        {
            get => _IsExistExcutingInstance;
            set
            {
                if (_IsExistExcutingInstance != value)
                {
                    _IsExistExcutingInstance = value;
                    OnPropertyChanged(nameof(IsExistExcutingInstance));
                }
            }
        }

        #endregion

        private bool isUpLimitPriceEqualZero = true;
        public bool IsUpLimitPriceEqualZero
        {
            get => isUpLimitPriceEqualZero;
            set
            {
                if (isUpLimitPriceEqualZero != value)
                {
                    isUpLimitPriceEqualZero = value;
                    OnPropertyChanged(nameof(IsUpLimitPriceEqualZero));
                }
            }
        }

        private long executedQty = 0;
        public long ExecutedQty
        {
            get => executedQty;
            set
            {
                if (executedQty != value)
                {
                    executedQty = value;
                    OnPropertyChanged(nameof(ExecutedQty));
                }
            }
        }


        #region 实例查看字段

        private bool _IsJustViewing;
        /// <summary>
        /// 是否只用来进行查看实例参数
        /// </summary>
        public bool IsJustViewing
        {
            get => _IsJustViewing;
            set
            {
                if (_IsJustViewing != value)
                {
                    _IsJustViewing = value;
                    OnPropertyChanged(nameof(IsJustViewing));
                }
            }
        }

        #endregion


        /// <summary>
        /// BeginDate is set first, which derives an EndDate from the current time; EndDate is then
        /// overwritten from today's midnight, so new parameters end at exactly 14:50 after the
        /// current month's day count.
        /// </summary>
        public GYBBParam()
        {
            this.BeginDate = DateTime.Now;
            this.EndDate = DateTime.Today.AddDays(DateTime.DaysInMonth(DateTime.Now.Year, DateTime.Now.Month)) + new TimeSpan(0, 14, 50, 00);
            Type = "default";
            Speed = 2;
        }
        public void CopyTo(GYBBParam param)
        {
            // A null target is ignored.
            if (param == null)
                return;
            // BeginDate must be copied before EndDate because its setter replaces EndDate; copying
            // EndDate second keeps the source's value.
            param.BeginDate = this.BeginDate;
            param.EndDate = this.EndDate;
            param.TargetQty = this.TargetQty;
            param.Type = this.Type;
            param.UpLimitPrice = this.UpLimitPrice;
            param.GridHigh = this.GridHigh;
            param.GridLow = this.GridLow;
            param.GridNum = this.GridNum;
            param.Speed = this.Speed;
            param.CurrentSymbolLotSize = this.CurrentSymbolLotSize;
            param.CurrentSymbolTickSize = this.CurrentSymbolTickSize;
            // Style is copied before the branch, so the target's IsEqualGrid already matches the
            // style chosen below.
            param.Style = this.Style;


            // Only the quantity fields of the active style are copied: equal grid copies
            // BuyBackQty, unequal copies OtherPriceNode and AlgoQty, and the target keeps its old
            // values for the rest. FocusLogicBox, IsForChangeParam, IsJustViewing, ExecutedQty and
            // the two flag properties are never copied.
            if (this.IsEqualGrid)
            {
                param.BuyBackQty = this.BuyBackQty;
            }
            else
            {
                param.OtherPriceNode = this.OtherPriceNode;
                param.AlgoQty = this.AlgoQty;
            }
        }
    }
}
