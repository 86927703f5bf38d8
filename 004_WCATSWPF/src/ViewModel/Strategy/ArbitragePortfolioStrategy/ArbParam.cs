/*
 * Bundles the full parameter set of an arbitrage strategy: up to eight leg targets, the shared
 * order settings, separate buy and sell order parameters, three begin/end time windows and an
 * immediate-start flag. Each property raises PropertyChanged under its own name only when a
 * different value is assigned. Changes inside a nested object such as SettingInfo or a target
 * raise nothing here. The constructor creates only legs A and B, the settings and both order
 * parameters, so the other legs start null.
 */
using System;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Base;

namespace WCATSWPF.ViewModel.Strategy.ArbitragePortfolioStrategy
{
    /// <summary>
    /// 量化参数设置
    /// </summary>
    public class ArbParam : BindableBase
    {
        /// <summary>
        /// Created by the constructor; replacing the instance notifies, but editing its contents
        /// does not.
        /// </summary>
        private ArbTargetInfo _TargetA;
        /// <summary>
        /// A腿合约
        /// </summary>
        public ArbTargetInfo TargetA
        {
            get { return _TargetA; }
            set
            {
                if (_TargetA != value)
                {
                    _TargetA = value;
                    OnPropertyChanged("TargetA");
                }
            }
        }

        /// <summary>
        /// Also created by the constructor, so A and B are the only legs that are non-null on a new
        /// instance.
        /// </summary>
        private ArbTargetInfo _TargetB;
        /// <summary>
        /// B腿合约
        /// </summary>
        public ArbTargetInfo TargetB
        {
            get { return _TargetB; }
            set
            {
                if (_TargetB != value)
                {
                    _TargetB = value;
                    OnPropertyChanged("TargetB");
                }
            }
        }

        /// <summary>
        /// Legs C and D, like E to H, are not created by the constructor and stay null until
        /// assigned, so readers must check them before use.
        /// </summary>
        private ArbTargetInfo _TargetC;
        /// <summary>
        /// C腿合约
        /// </summary>
        public ArbTargetInfo TargetC
        {
            get { return _TargetC; }
            set
            {
                if (_TargetC != value)
                {
                    _TargetC = value;
                    OnPropertyChanged("TargetC");
                }
            }
        }

        private ArbTargetInfo _TargetD;
        /// <summary>
        /// D腿合约
        /// </summary>
        public ArbTargetInfo TargetD
        {
            get { return _TargetD; }
            set
            {
                if (_TargetD != value)
                {
                    _TargetD = value;
                    OnPropertyChanged("TargetD");
                }
            }
        }

        /// <summary>
        /// Legs E onward carry no labels; they follow the same pattern and also start null.
        /// </summary>
        private ArbTargetInfo _TargetE;
        public ArbTargetInfo TargetE
        {
            get { return _TargetE; }
            set
            {
                if (_TargetE != value)
                {
                    _TargetE = value;
                    OnPropertyChanged("TargetE");
                }
            }
        }

        private ArbTargetInfo _TargetF;
        public ArbTargetInfo TargetF
        {
            get { return _TargetF; }
            set
            {
                if (_TargetF != value)
                {
                    _TargetF = value;
                    OnPropertyChanged("TargetF");
                }
            }
        }

        private ArbTargetInfo _TargetG;
        public ArbTargetInfo TargetG
        {
            get { return _TargetG; }
            set
            {
                if (_TargetG != value)
                {
                    _TargetG = value;
                    OnPropertyChanged("TargetG");
                }
            }
        }

        private ArbTargetInfo _TargetH;
        public ArbTargetInfo TargetH
        {
            get { return _TargetH; }
            set
            {
                if (_TargetH != value)
                {
                    _TargetH = value;
                    OnPropertyChanged("TargetH");
                }
            }
        }

        /// <summary>
        /// A separate instance from the one owned by ArbOrderSettingInfoViewModel; values move
        /// between the two only if something copies them, for example ArbOrderSettingInfo.CopyTo.
        /// </summary>
        private ArbOrderSettingInfo _SettingInfo;
        /// <summary>
        /// 报单设置
        /// </summary>
        public ArbOrderSettingInfo SettingInfo
        {
            get { return _SettingInfo; }
            set
            {
                if (_SettingInfo != value)
                {
                    // Setting it to null is allowed and notifies like any other change.
                    _SettingInfo = value;
                    OnPropertyChanged("SettingInfo");
                }
            }
        }

        /// <summary>
        /// Buy and sell parameters are distinct instances, so editing one leaves the other
        /// unchanged.
        /// </summary>
        private StrategyOrderParam _BuyOrderParam;
        /// <summary>
        /// 买报单设置
        /// </summary>
        public StrategyOrderParam BuyOrderParam
        {
            get { return _BuyOrderParam; }
            set
            {
                if (_BuyOrderParam != value)
                {
                    _BuyOrderParam = value;
                    OnPropertyChanged("BuyOrderParam");
                }
            }
        }

        /// <summary>
        /// Replacing this object notifies SellOrderParam; changes to its own fields are not
        /// forwarded.
        /// </summary>
        private StrategyOrderParam _SellOrderParam;
        /// <summary>
        /// 卖报单设置
        /// </summary>
        public StrategyOrderParam SellOrderParam
        {
            get { return _SellOrderParam; }
            set
            {
                if (_SellOrderParam != value)
                {
                    _SellOrderParam = value;
                    OnPropertyChanged("SellOrderParam");
                }
            }
        }

        /// <summary>
        /// Unset times keep default(DateTime), which is DateTime.MinValue. DateTime != compares
        /// ticks only, so assigning the same moment with a different Kind raises no change.
        /// </summary>
        private DateTime _BeginTime1;
        /// <summary>
        /// 开始时间1
        /// </summary>
        public DateTime BeginTime1
        {
            get { return _BeginTime1; }
            set
            {
                if (_BeginTime1 != value)
                {
                    _BeginTime1 = value;
                    OnPropertyChanged("BeginTime1");
                }
            }
        }

        private DateTime _EndTime1;
        /// <summary>
        /// 结束时间1
        /// </summary>
        public DateTime EndTime1
        {
            get { return _EndTime1; }
            set
            {
                if (_EndTime1 != value)
                {
                    _EndTime1 = value;
                    OnPropertyChanged("EndTime1");
                }
            }
        }

        /// <summary>
        /// The second and third windows follow the same pattern, and the class does not check that
        /// an end time follows its begin time.
        /// </summary>
        private DateTime _BeginTime2;
        /// <summary>
        /// 开始时间2
        /// </summary>
        public DateTime BeginTime2
        {
            get { return _BeginTime2; }
            set
            {
                if (_BeginTime2 != value)
                {
                    _BeginTime2 = value;
                    OnPropertyChanged("BeginTime2");
                }
            }
        }

        private DateTime _EndTime2;
        /// <summary>
        /// 结束时间2
        /// </summary>
        public DateTime EndTime2
        {
            get { return _EndTime2; }
            set
            {
                if (_EndTime2 != value)
                {
                    _EndTime2 = value;
                    OnPropertyChanged("EndTime2");
                }
            }
        }

        private DateTime _BeginTime3;
        /// <summary>
        /// 开始时间3
        /// </summary>
        public DateTime BeginTime3
        {
            get { return _BeginTime3; }
            set
            {
                if (_BeginTime3 != value)
                {
                    _BeginTime3 = value;
                    OnPropertyChanged("BeginTime3");
                }
            }
        }

        private DateTime _EndTime3;
        /// <summary>
        /// 结束时间3
        /// </summary>
        public DateTime EndTime3
        {
            get { return _EndTime3; }
            set
            {
                if (_EndTime3 != value)
                {
                    _EndTime3 = value;
                    OnPropertyChanged("EndTime3");
                }
            }
        }

        /// <summary>
        /// Starts false, and nothing in this class ties it to the time windows.
        /// </summary>
        private bool _IsBeginAtOnce;
        /// <summary>
        /// 立即开始
        /// </summary>
        public bool IsBeginAtOnce
        {
            get { return _IsBeginAtOnce; }
            set
            {
                if (_IsBeginAtOnce != value)
                {
                    _IsBeginAtOnce = value;
                    OnPropertyChanged("IsBeginAtOnce");
                }
            }
        }

        /// <summary>
        /// Builds only the objects that must exist for a new parameter set; legs C to H and all
        /// times keep their defaults.
        /// </summary>
        public ArbParam()
        {
            TargetA = new ArbTargetInfo();
            TargetB = new ArbTargetInfo();
            // Starts with ArbOrderSettingInfo's own defaults, so its CheckValide returns 1 until
            // Expression is filled in.
            SettingInfo = new ArbOrderSettingInfo();
            // Both order parameters receive the same constructor argument, 50000, so they start
            // identical.
            BuyOrderParam = new StrategyOrderParam(50000);
            SellOrderParam = new StrategyOrderParam(50000);
        }

    }
}
