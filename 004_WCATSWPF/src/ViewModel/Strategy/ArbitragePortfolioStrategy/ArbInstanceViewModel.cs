/*
 * Keeps the bindable state of one arbitrage-portfolio strategy instance and starts the dialogs and
 * adapter calls that act on it. The state is the instance's ArbParam, the forward and opposite
 * expression results, the current side, and four groups of filled quantities and two groups of
 * ignored odd-lot quantities for legs A through H. Every setter raises PropertyChanged only when
 * the value differs. Start, stop, pause, resume and live updates all go through
 * CATSArbitragePortfolioStrategyAdapter, with this instance passed in. Run-log export works in two
 * steps: a LatestRunLog change sets NeedToWriteLog, and EnqueuePendingLogLines later moves new log
 * entries into PendingLogWrites for another part of the program to drain.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows;
using System.Windows.Input;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Properties;

namespace WCATSWPF.ViewModel.Strategy.ArbitragePortfolioStrategy
{
    /// <summary>
    /// The base is constructed with StrategyType.ArbitragePortfolio, and the class implements
    /// IPausableStrategyViewModel through IsPaused and PauseResumeCommand.
    /// </summary>
    public class ArbInstanceViewModel : StrategyInstanceViewModel, IPausableStrategyViewModel
    {
        /// <summary>
        /// Direction codes are the keys of _StrategySideDic. CurStrategySide is matched against
        /// them exactly, so "F" or "O" gets a label and any other value, including lower case,
        /// shows "--".
        /// </summary>
        private static readonly string FORWARD_DIRECTION = "F";
        private static readonly string OPPOSITE_DIRECTION = "O";

        /// <summary>
        /// Param is assigned before the handler is attached, so that first Param change does not
        /// reach ArbInstanceViewModel_PropertyChanged. The handler only reacts to LatestRunLog,
        /// which it receives through this object's own PropertyChanged.
        /// </summary>
        public ArbInstanceViewModel() : base(StrategyType.ArbitragePortfolio)
        {
            Param = new ArbParam();
            PropertyChanged += ArbInstanceViewModel_PropertyChanged;
        }

        #region Properties

        /// <summary>
        /// The setter notifies only when a different object is assigned. Code that edits fields on
        /// the existing Param, as the change-parameter dialog does, raises no Param notification
        /// here.
        /// </summary>
        private ArbParam _Param;
        public ArbParam Param
        {
            get => _Param;
            set
            {
                if (_Param != value)
                {
                    _Param = value;
                    OnPropertyChanged(nameof(Param));
                }
            }
        }

        /// <summary>
        /// The forward expression result as display text, empty until set. Its numeric form is
        /// ForwardExpressionResultValue.
        /// </summary>
        private string _ForwardExpressionResult = string.Empty;

        public string ForwardExpressionResult
        {
            get => _ForwardExpressionResult;
            set
            {
                if (_ForwardExpressionResult != value)
                {
                    _ForwardExpressionResult = value;
                    OnPropertyChanged(nameof(ForwardExpressionResult));
                }
            }
        }

        /// <summary>
        /// The opposite expression result as display text, paired with
        /// OppositeExpressionResultValue. It starts empty.
        /// </summary>
        private string _OppositeExpressionResult = string.Empty;

        public string OppositeExpressionResult
        {
            get => _OppositeExpressionResult;
            set
            {
                if (_OppositeExpressionResult != value)
                {
                    _OppositeExpressionResult = value;
                    OnPropertyChanged(nameof(OppositeExpressionResult));
                }
            }
        }

        /// <summary>
        /// Starts as NaN, meaning no value yet. Because NaN != NaN is true in C#, assigning NaN
        /// while the field already holds NaN still passes the check and raises PropertyChanged
        /// again. The same holds for every NaN-initialised double below.
        /// </summary>
        private double _ForwardExpressionResultValue = double.NaN;

        public double ForwardExpressionResultValue
        {
            get => _ForwardExpressionResultValue;
            set
            {
                if (_ForwardExpressionResultValue != value)
                {
                    _ForwardExpressionResultValue = value;
                    OnPropertyChanged(nameof(ForwardExpressionResultValue));
                }
            }
        }

        /// <summary>
        /// Numeric opposite expression result. Like the forward value, it starts as NaN and
        /// re-notifies on each NaN assignment.
        /// </summary>
        private double _OppositeExpressionResultValue = double.NaN;

        public double OppositeExpressionResultValue
        {
            get => _OppositeExpressionResultValue;
            set
            {
                if (_OppositeExpressionResultValue != value)
                {
                    _OppositeExpressionResultValue = value;
                    OnPropertyChanged(nameof(OppositeExpressionResultValue));
                }
            }
        }

        /// <summary>
        /// Setting the side also recomputes CurStrategySideCn. For example, "F" gives
        /// "Res_Forward", "O" gives "Res_Reverse", and null or "X" gives "--". The value stored is
        /// the resource key returned by StrategyTradeToUIKey, not translated text.
        /// </summary>
        private string _CurStrategySide = string.Empty;

        public string CurStrategySide
        {
            get => _CurStrategySide;
            set
            {
                if (_CurStrategySide != value)
                {
                    _CurStrategySide = value;
                    OnPropertyChanged(nameof(CurStrategySide));
                    // This runs after the side's own notification, so listeners see
                    // CurStrategySide change first and CurStrategySideCn change second.
                    CurStrategySideCn = StrategyTradeToUIKey(_CurStrategySide);
                }
            }
        }

        /// <summary>
        /// Starts as "--", the same value StrategyTradeToUIKey returns for an empty side, so it
        /// matches the initial empty CurStrategySide.
        /// </summary>
        private string _CurStrategySideCn = "--";

        public string CurStrategySideCn
        {
            get => _CurStrategySideCn;
            set
            {
                if (_CurStrategySideCn != value)
                {
                    _CurStrategySideCn = value;
                    OnPropertyChanged(nameof(CurStrategySideCn));
                }
            }
        }

        /// <summary>
        /// FinishFilledQty for legs A through H, one property per leg, all starting as NaN until a
        /// value is assigned. The same eight-leg pattern repeats for CurFilledQty,
        /// OppoFinishFilledQty and OppoCurFilledQty below.
        /// </summary>
        private double _AFinishFilledQty = double.NaN;

        public double AFinishFilledQty
        {
            get => _AFinishFilledQty;
            set
            {
                if (_AFinishFilledQty != value)
                {
                    _AFinishFilledQty = value;
                    OnPropertyChanged(nameof(AFinishFilledQty));
                }
            }
        }

        /// <summary>
        /// Leg B of the FinishFilledQty group. It starts as NaN and follows the same change check.
        /// </summary>
        private double _BFinishFilledQty = double.NaN;

        public double BFinishFilledQty
        {
            get => _BFinishFilledQty;
            set
            {
                if (_BFinishFilledQty != value)
                {
                    _BFinishFilledQty = value;
                    OnPropertyChanged(nameof(BFinishFilledQty));
                }
            }
        }

        /// <summary>
        /// Leg C of the FinishFilledQty group. It starts as NaN and follows the same change check.
        /// </summary>
        private double _CFinishFilledQty = double.NaN;

        public double CFinishFilledQty
        {
            get => _CFinishFilledQty;
            set
            {
                if (_CFinishFilledQty != value)
                {
                    _CFinishFilledQty = value;
                    OnPropertyChanged(nameof(CFinishFilledQty));
                }
            }
        }

        private double _DFinishFilledQty = double.NaN;

        public double DFinishFilledQty
        {
            get => _DFinishFilledQty;
            set
            {
                if (_DFinishFilledQty != value)
                {
                    _DFinishFilledQty = value;
                    OnPropertyChanged(nameof(DFinishFilledQty));
                }
            }
        }

        private double _EFinishFilledQty = double.NaN;

        public double EFinishFilledQty
        {
            get => _EFinishFilledQty;
            set
            {
                if (_EFinishFilledQty != value)
                {
                    _EFinishFilledQty = value;
                    OnPropertyChanged(nameof(EFinishFilledQty));
                }
            }
        }

        private double _FFinishFilledQty = double.NaN;

        public double FFinishFilledQty
        {
            get => _FFinishFilledQty;
            set
            {
                if (_FFinishFilledQty != value)
                {
                    _FFinishFilledQty = value;
                    OnPropertyChanged(nameof(FFinishFilledQty));
                }
            }
        }

        private double _GFinishFilledQty = double.NaN;

        public double GFinishFilledQty
        {
            get => _GFinishFilledQty;
            set
            {
                if (_GFinishFilledQty != value)
                {
                    _GFinishFilledQty = value;
                    OnPropertyChanged(nameof(GFinishFilledQty));
                }
            }
        }

        private double _HFinishFilledQty = double.NaN;

        public double HFinishFilledQty
        {
            get => _HFinishFilledQty;
            set
            {
                if (_HFinishFilledQty != value)
                {
                    _HFinishFilledQty = value;
                    OnPropertyChanged(nameof(HFinishFilledQty));
                }
            }
        }

        /// <summary>
        /// CurFilledQty for legs A through H. These are separate fields from the FinishFilledQty
        /// group, and each also starts as NaN.
        /// </summary>
        private double _ACurFilledQty = double.NaN;

        public double ACurFilledQty
        {
            get => _ACurFilledQty;
            set
            {
                if (_ACurFilledQty != value)
                {
                    _ACurFilledQty = value;
                    OnPropertyChanged(nameof(ACurFilledQty));
                }
            }
        }

        /// <summary>
        /// Leg B of the CurFilledQty group. It starts as NaN and follows the same change check.
        /// </summary>
        private double _BCurFilledQty = double.NaN;

        public double BCurFilledQty
        {
            get => _BCurFilledQty;
            set
            {
                if (_BCurFilledQty != value)
                {
                    _BCurFilledQty = value;
                    OnPropertyChanged(nameof(BCurFilledQty));
                }
            }
        }

        private double _CCurFilledQty = double.NaN;

        public double CCurFilledQty
        {
            get => _CCurFilledQty;
            set
            {
                if (_CCurFilledQty != value)
                {
                    _CCurFilledQty = value;
                    OnPropertyChanged(nameof(CCurFilledQty));
                }
            }
        }

        private double _DCurFilledQty = double.NaN;

        public double DCurFilledQty
        {
            get => _DCurFilledQty;
            set
            {
                if (_DCurFilledQty != value)
                {
                    _DCurFilledQty = value;
                    OnPropertyChanged(nameof(DCurFilledQty));
                }
            }
        }

        private double _ECurFilledQty = double.NaN;

        public double ECurFilledQty
        {
            get => _ECurFilledQty;
            set
            {
                if (_ECurFilledQty != value)
                {
                    _ECurFilledQty = value;
                    OnPropertyChanged(nameof(ECurFilledQty));
                }
            }
        }

        private double _FCurFilledQty = double.NaN;

        public double FCurFilledQty
        {
            get => _FCurFilledQty;
            set
            {
                if (_FCurFilledQty != value)
                {
                    _FCurFilledQty = value;
                    OnPropertyChanged(nameof(FCurFilledQty));
                }
            }
        }

        private double _GCurFilledQty = double.NaN;

        public double GCurFilledQty
        {
            get => _GCurFilledQty;
            set
            {
                if (_GCurFilledQty != value)
                {
                    _GCurFilledQty = value;
                    OnPropertyChanged(nameof(GCurFilledQty));
                }
            }
        }

        private double _HCurFilledQty = double.NaN;

        public double HCurFilledQty
        {
            get => _HCurFilledQty;
            set
            {
                if (_HCurFilledQty != value)
                {
                    _HCurFilledQty = value;
                    OnPropertyChanged(nameof(HCurFilledQty));
                }
            }
        }

        /// <summary>
        /// OppoFinishFilledQty for legs A through H. It mirrors FinishFilledQty with its own
        /// NaN-initialised fields.
        /// </summary>
        private double _AOppoFinishFilledQty = double.NaN;

        public double AOppoFinishFilledQty
        {
            get => _AOppoFinishFilledQty;
            set
            {
                if (_AOppoFinishFilledQty != value)
                {
                    _AOppoFinishFilledQty = value;
                    OnPropertyChanged(nameof(AOppoFinishFilledQty));
                }
            }
        }

        /// <summary>
        /// Leg B of the OppoFinishFilledQty group. It starts as NaN and follows the same change
        /// check.
        /// </summary>
        private double _BOppoFinishFilledQty = double.NaN;

        public double BOppoFinishFilledQty
        {
            get => _BOppoFinishFilledQty;
            set
            {
                if (_BOppoFinishFilledQty != value)
                {
                    _BOppoFinishFilledQty = value;
                    OnPropertyChanged(nameof(BOppoFinishFilledQty));
                }
            }
        }

        private double _COppoFinishFilledQty = double.NaN;

        public double COppoFinishFilledQty
        {
            get => _COppoFinishFilledQty;
            set
            {
                if (_COppoFinishFilledQty != value)
                {
                    _COppoFinishFilledQty = value;
                    OnPropertyChanged(nameof(COppoFinishFilledQty));
                }
            }
        }

        private double _DOppoFinishFilledQty = double.NaN;

        public double DOppoFinishFilledQty
        {
            get => _DOppoFinishFilledQty;
            set
            {
                if (_DOppoFinishFilledQty != value)
                {
                    _DOppoFinishFilledQty = value;
                    OnPropertyChanged(nameof(DOppoFinishFilledQty));
                }
            }
        }

        private double _EOppoFinishFilledQty = double.NaN;

        public double EOppoFinishFilledQty
        {
            get => _EOppoFinishFilledQty;
            set
            {
                if (_EOppoFinishFilledQty != value)
                {
                    _EOppoFinishFilledQty = value;
                    OnPropertyChanged(nameof(EOppoFinishFilledQty));
                }
            }
        }

        private double _FOppoFinishFilledQty = double.NaN;

        public double FOppoFinishFilledQty
        {
            get => _FOppoFinishFilledQty;
            set
            {
                if (_FOppoFinishFilledQty != value)
                {
                    _FOppoFinishFilledQty = value;
                    OnPropertyChanged(nameof(FOppoFinishFilledQty));
                }
            }
        }

        private double _GOppoFinishFilledQty = double.NaN;

        public double GOppoFinishFilledQty
        {
            get => _GOppoFinishFilledQty;
            set
            {
                if (_GOppoFinishFilledQty != value)
                {
                    _GOppoFinishFilledQty = value;
                    OnPropertyChanged(nameof(GOppoFinishFilledQty));
                }
            }
        }

        private double _HOppoFinishFilledQty = double.NaN;

        public double HOppoFinishFilledQty
        {
            get => _HOppoFinishFilledQty;
            set
            {
                if (_HOppoFinishFilledQty != value)
                {
                    _HOppoFinishFilledQty = value;
                    OnPropertyChanged(nameof(HOppoFinishFilledQty));
                }
            }
        }

        /// <summary>
        /// OppoCurFilledQty for legs A through H. It mirrors CurFilledQty with its own
        /// NaN-initialised fields.
        /// </summary>
        private double _AOppoCurFilledQty = double.NaN;

        public double AOppoCurFilledQty
        {
            get => _AOppoCurFilledQty;
            set
            {
                if (_AOppoCurFilledQty != value)
                {
                    _AOppoCurFilledQty = value;
                    OnPropertyChanged(nameof(AOppoCurFilledQty));
                }
            }
        }

        /// <summary>
        /// Leg B of the OppoCurFilledQty group. It starts as NaN and follows the same change check.
        /// </summary>
        private double _BOppoCurFilledQty = double.NaN;

        public double BOppoCurFilledQty
        {
            get => _BOppoCurFilledQty;
            set
            {
                if (_BOppoCurFilledQty != value)
                {
                    _BOppoCurFilledQty = value;
                    OnPropertyChanged(nameof(BOppoCurFilledQty));
                }
            }
        }

        private double _COppoCurFilledQty = double.NaN;

        public double COppoCurFilledQty
        {
            get => _COppoCurFilledQty;
            set
            {
                if (_COppoCurFilledQty != value)
                {
                    _COppoCurFilledQty = value;
                    OnPropertyChanged(nameof(COppoCurFilledQty));
                }
            }
        }

        private double _DOppoCurFilledQty = double.NaN;

        public double DOppoCurFilledQty
        {
            get => _DOppoCurFilledQty;
            set
            {
                if (_DOppoCurFilledQty != value)
                {
                    _DOppoCurFilledQty = value;
                    OnPropertyChanged(nameof(DOppoCurFilledQty));
                }
            }
        }

        private double _EOppoCurFilledQty = double.NaN;

        public double EOppoCurFilledQty
        {
            get => _EOppoCurFilledQty;
            set
            {
                if (_EOppoCurFilledQty != value)
                {
                    _EOppoCurFilledQty = value;
                    OnPropertyChanged(nameof(EOppoCurFilledQty));
                }
            }
        }

        private double _FOppoCurFilledQty = double.NaN;

        public double FOppoCurFilledQty
        {
            get => _FOppoCurFilledQty;
            set
            {
                if (_FOppoCurFilledQty != value)
                {
                    _FOppoCurFilledQty = value;
                    OnPropertyChanged(nameof(FOppoCurFilledQty));
                }
            }
        }

        private double _GOppoCurFilledQty = double.NaN;

        public double GOppoCurFilledQty
        {
            get => _GOppoCurFilledQty;
            set
            {
                if (_GOppoCurFilledQty != value)
                {
                    _GOppoCurFilledQty = value;
                    OnPropertyChanged(nameof(GOppoCurFilledQty));
                }
            }
        }

        private double _HOppoCurFilledQty = double.NaN;

        public double HOppoCurFilledQty
        {
            get => _HOppoCurFilledQty;
            set
            {
                if (_HOppoCurFilledQty != value)
                {
                    _HOppoCurFilledQty = value;
                    OnPropertyChanged(nameof(HOppoCurFilledQty));
                }
            }
        }

        // A
        private double _AIgnoreOddLotQty;

        /// <summary>
        /// IgnoreOddLotQty for legs A through H. Unlike the filled quantities, these fields start
        /// at 0, not NaN, so they read as zero until a value is assigned.
        /// </summary>
        public double AIgnoreOddLotQty
        {
            get => _AIgnoreOddLotQty;
            set
            {
                if (_AIgnoreOddLotQty != value)
                {
                    _AIgnoreOddLotQty = value;
                    OnPropertyChanged(nameof(AIgnoreOddLotQty));
                }
            }
        }

        // B
        private double _BIgnoreOddLotQty;

        /// <summary>
        /// Leg B of the IgnoreOddLotQty group, starting at 0.
        /// </summary>
        public double BIgnoreOddLotQty
        {
            get => _BIgnoreOddLotQty;
            set
            {
                if (_BIgnoreOddLotQty != value)
                {
                    _BIgnoreOddLotQty = value;
                    OnPropertyChanged(nameof(BIgnoreOddLotQty));
                }
            }
        }

        // C
        private double _CIgnoreOddLotQty;

        public double CIgnoreOddLotQty
        {
            get => _CIgnoreOddLotQty;
            set
            {
                if (_CIgnoreOddLotQty != value)
                {
                    _CIgnoreOddLotQty = value;
                    OnPropertyChanged(nameof(CIgnoreOddLotQty));
                }
            }
        }

        // D
        private double _DIgnoreOddLotQty;

        public double DIgnoreOddLotQty
        {
            get => _DIgnoreOddLotQty;
            set
            {
                if (_DIgnoreOddLotQty != value)
                {
                    _DIgnoreOddLotQty = value;
                    OnPropertyChanged(nameof(DIgnoreOddLotQty));
                }
            }
        }

        // E
        private double _EIgnoreOddLotQty;

        public double EIgnoreOddLotQty
        {
            get => _EIgnoreOddLotQty;
            set
            {
                if (_EIgnoreOddLotQty != value)
                {
                    _EIgnoreOddLotQty = value;
                    OnPropertyChanged(nameof(EIgnoreOddLotQty));
                }
            }
        }

        // F
        private double _FIgnoreOddLotQty;

        public double FIgnoreOddLotQty
        {
            get => _FIgnoreOddLotQty;
            set
            {
                if (_FIgnoreOddLotQty != value)
                {
                    _FIgnoreOddLotQty = value;
                    OnPropertyChanged(nameof(FIgnoreOddLotQty));
                }
            }
        }

        // G
        private double _GIgnoreOddLotQty;

        public double GIgnoreOddLotQty
        {
            get => _GIgnoreOddLotQty;
            set
            {
                if (_GIgnoreOddLotQty != value)
                {
                    _GIgnoreOddLotQty = value;
                    OnPropertyChanged(nameof(GIgnoreOddLotQty));
                }
            }
        }

        // H
        private double _HIgnoreOddLotQty;

        public double HIgnoreOddLotQty
        {
            get => _HIgnoreOddLotQty;
            set
            {
                if (_HIgnoreOddLotQty != value)
                {
                    _HIgnoreOddLotQty = value;
                    OnPropertyChanged(nameof(HIgnoreOddLotQty));
                }
            }
        }

        // A
        private double _AOppoIgnoreOddLotQty;

        /// <summary>
        /// OppoIgnoreOddLotQty for legs A through H. It mirrors IgnoreOddLotQty and also starts at
        /// 0.
        /// </summary>
        public double AOppoIgnoreOddLotQty
        {
            get => _AOppoIgnoreOddLotQty;
            set
            {
                if (_AOppoIgnoreOddLotQty != value)
                {
                    _AOppoIgnoreOddLotQty = value;
                    OnPropertyChanged(nameof(AOppoIgnoreOddLotQty));
                }
            }
        }

        // B
        private double _BOppoIgnoreOddLotQty;

        /// <summary>
        /// Leg B of the OppoIgnoreOddLotQty group, starting at 0.
        /// </summary>
        public double BOppoIgnoreOddLotQty
        {
            get => _BOppoIgnoreOddLotQty;
            set
            {
                if (_BOppoIgnoreOddLotQty != value)
                {
                    _BOppoIgnoreOddLotQty = value;
                    OnPropertyChanged(nameof(BOppoIgnoreOddLotQty));
                }
            }
        }

        // C
        private double _COppoIgnoreOddLotQty;

        public double COppoIgnoreOddLotQty
        {
            get => _COppoIgnoreOddLotQty;
            set
            {
                if (_COppoIgnoreOddLotQty != value)
                {
                    _COppoIgnoreOddLotQty = value;
                    OnPropertyChanged(nameof(COppoIgnoreOddLotQty));
                }
            }
        }

        // D
        private double _DOppoIgnoreOddLotQty;

        public double DOppoIgnoreOddLotQty
        {
            get => _DOppoIgnoreOddLotQty;
            set
            {
                if (_DOppoIgnoreOddLotQty != value)
                {
                    _DOppoIgnoreOddLotQty = value;
                    OnPropertyChanged(nameof(DOppoIgnoreOddLotQty));
                }
            }
        }

        // E
        private double _EOppoIgnoreOddLotQty;

        public double EOppoIgnoreOddLotQty
        {
            get => _EOppoIgnoreOddLotQty;
            set
            {
                if (_EOppoIgnoreOddLotQty != value)
                {
                    _EOppoIgnoreOddLotQty = value;
                    OnPropertyChanged(nameof(EOppoIgnoreOddLotQty));
                }
            }
        }

        // F
        private double _FOppoIgnoreOddLotQty;

        public double FOppoIgnoreOddLotQty
        {
            get => _FOppoIgnoreOddLotQty;
            set
            {
                if (_FOppoIgnoreOddLotQty != value)
                {
                    _FOppoIgnoreOddLotQty = value;
                    OnPropertyChanged(nameof(FOppoIgnoreOddLotQty));
                }
            }
        }

        // G
        private double _GOppoIgnoreOddLotQty;

        public double GOppoIgnoreOddLotQty
        {
            get => _GOppoIgnoreOddLotQty;
            set
            {
                if (_GOppoIgnoreOddLotQty != value)
                {
                    _GOppoIgnoreOddLotQty = value;
                    OnPropertyChanged(nameof(GOppoIgnoreOddLotQty));
                }
            }
        }

        // H
        private double _HOppoIgnoreOddLotQty;

        public double HOppoIgnoreOddLotQty
        {
            get => _HOppoIgnoreOddLotQty;
            set
            {
                if (_HOppoIgnoreOddLotQty != value)
                {
                    _HOppoIgnoreOddLotQty = value;
                    OnPropertyChanged(nameof(HOppoIgnoreOddLotQty));
                }
            }
        }

        private int _FinishTimes = 0;

        /// <summary>
        /// Counter that starts at 0. It notifies only when assigned a different integer.
        /// </summary>
        public int FinishTimes
        {
            get => _FinishTimes;
            set
            {
                if (_FinishTimes != value)
                {
                    _FinishTimes = value;
                    OnPropertyChanged(nameof(FinishTimes));
                }
            }
        }

        private int _OppoFinishTimes = 0;

        /// <summary>
        /// Counter paired with FinishTimes, also starting at 0 and notifying only on change.
        /// </summary>
        public int OppoFinishTimes
        {
            get => _OppoFinishTimes;
            set
            {
                if (_OppoFinishTimes != value)
                {
                    _OppoFinishTimes = value;
                    OnPropertyChanged(nameof(OppoFinishTimes));
                }
            }
        }

        /// <summary>
        /// Set to true by ArbInstanceViewModel_PropertyChanged whenever LatestRunLog changes.
        /// Nothing in this class sets it back to false.
        /// </summary>
        public bool NeedToWriteLog { get; set; } = false;

        /// <summary>
        /// Each item pairs a target file path (Key) with the text to append (Value).
        /// ConcurrentQueue lets EnqueuePendingLogLines add items while a reader on another thread
        /// dequeues them, without sharing a lock.
        /// </summary>
        public ConcurrentQueue<KeyValuePair<string, string>> PendingLogWrites { get; } = new ConcurrentQueue<KeyValuePair<string, string>>();

        /// <summary>
        /// Index in the run-log collection of the first entry not yet queued. It advances only
        /// inside EnqueuePendingLogLines.
        /// </summary>
        private int _LogWriteCursor = 0;
        /// <summary>
        /// Makes the header line get queued only once per instance, on the first call that passes
        /// the early checks, whatever filePath later calls use.
        /// </summary>
        private bool _LogHeaderWritten = false;

        /// <summary>
        /// Queues the CSV header once, then one line per run-log entry from _LogWriteCursor to the
        /// end. For example, with 5 entries and cursor 0, it queues the header and entries 0 to 4
        /// and sets the cursor to 5. Once 2 more entries arrive, the next call queues entries 5 and
        /// 6 and sets the cursor to 7. If the collection has shrunk below the cursor, nothing is
        /// queued and the cursor drops to the new count.
        /// </summary>
        public void EnqueuePendingLogLines(string filePath)
        {
            // An empty path or a missing log view returns before any state changes, so a later
            // valid call still catches up on every entry.
            if (string.IsNullOrEmpty(filePath))
                return;
            if (RunLogsView == null || RunLogsView.SourceCollection == null)
                return;

            // The snapshot is taken while holding RunLogsView.SyncObject, so the count and entries
            // read here stay consistent with any code that changes the collection under the same
            // lock.
            lock (RunLogsView.SyncObject)
            {
                // Cast throws InvalidCastException if any item is not a StrategyRunLogViewModel.
                // The resulting list is a fixed snapshot that the loop below indexes.
                var downList = RunLogsView.SourceCollection.Cast<StrategyRunLogViewModel>().ToList();

                if (!_LogHeaderWritten)
                {
                    // The header is two localized column names separated by a comma and ended with
                    // CRLF, matching the two-field lines queued below.
                    var header = new StringBuilder();
                    header.Append(ResourcesHelper.GetResource("Res_Time")).Append(",");
                    header.Append(ResourcesHelper.GetResource("Res_News")).Append("\r\n");
                    PendingLogWrites.Enqueue(new KeyValuePair<string, string>(filePath, header.ToString()));
                    _LogHeaderWritten = true;
                }

                for (int i = _LogWriteCursor; i < downList.Count; i++)
                {
                    var logModel = downList[i];
                    // Each line is the entry time in "yyyy-MM-dd HH:mm:ss" form, a comma, the
                    // message, and CRLF.
                    string line = logModel.Time.ToString("yyyy-MM-dd HH:mm:ss") + "," + logModel.Message + "\r\n";
                    PendingLogWrites.Enqueue(new KeyValuePair<string, string>(filePath, line));
                }
                // Moving the cursor to the snapshot count marks every entry just queued as
                // written, so repeated calls never queue an entry twice.
                _LogWriteCursor = downList.Count;
            }
        }

        /// <summary>
        /// Acts only on LatestRunLog notifications and ignores every other property name. This
        /// makes it a cheap flag-setter on every PropertyChanged raised by this object.
        /// </summary>
        private void ArbInstanceViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(LatestRunLog))
            {
                NeedToWriteLog = true;
            }
        }

        /// <summary>
        /// Maps each direction code to a resource key. It is shared by all instances and only read
        /// by StrategyTradeToUIKey.
        /// </summary>
        private static Dictionary<string, string> _StrategySideDic = new Dictionary<string, string>
        {
            { FORWARD_DIRECTION, "Res_Forward" },
            { OPPOSITE_DIRECTION, "Res_Reverse" }
        };

        /// <summary>
        /// Returns the mapped resource key or "--". The null/empty test must come first, because
        /// Dictionary.ContainsKey throws ArgumentNullException for a null key.
        /// </summary>
        private string StrategyTradeToUIKey(string strategySide)
        {
            if (!string.IsNullOrEmpty(strategySide) && _StrategySideDic.ContainsKey(strategySide))
                return _StrategySideDic[strategySide];

            return "--";
        }

        #endregion

        #region Strategy Operation

        /// <summary>
        /// Hands start-up to the adapter with this instance. The callback receives a success flag
        /// and a message.
        /// </summary>
        public override void DoStart(Action<bool, string> callback)
        {
            CATSArbitragePortfolioStrategyAdapter.DoStart(this, callback);
        }

        /// <summary>
        /// Stops the instance through the adapter, with the same success-and-message callback shape
        /// as DoStart.
        /// </summary>
        protected override void DoStop(Action<bool, string> callback)
        {
            CATSArbitragePortfolioStrategyAdapter.DoStop(this, callback);
        }

        private bool _IsPaused;

        /// <summary>
        /// After a change, CommandManager.InvalidateRequerySuggested is posted to the application
        /// dispatcher so WPF re-asks each command's CanExecute. Otherwise buttons tied to
        /// PauseResumeCommand and the update command could keep a stale enabled state, even when
        /// this setter runs off the UI thread.
        /// </summary>
        public bool IsPaused
        {
            get => _IsPaused;
            set
            {
                if (_IsPaused != value)
                {
                    _IsPaused = value;
                    OnPropertyChanged(nameof(IsPaused));
                    Application.Current.Dispatcher.BeginInvoke(new Action(() => { CommandManager.InvalidateRequerySuggested(); }));
                }
            }
        }

        /// <summary>
        /// 暂停/继续命令
        /// </summary>
        private ICommand _pauseresumecommand = null;

        /// <summary>
        /// Created lazily and cached, so every binding shares one RelayCommand. It is enabled only
        /// while not IsOperating and Status is Executing. Execute checks Status again, then asks
        /// the adapter to resume if IsPaused or to pause otherwise. It does not change IsPaused
        /// itself.
        /// </summary>
        public ICommand PauseResumeCommand
        {
            get
            {
                if (_pauseresumecommand == null)
                {
                    _pauseresumecommand = new RelayCommand(param =>
                    {
                        if (Status == StrategyStatus.Executing)
                        {
                            if (IsPaused)
                                DoResume();
                            else
                                DoPause();
                        }
                    }, param => !IsOperating && CanPauseResume(param));
                }

                return _pauseresumecommand;
            }
        }

        /// <summary>
        /// Pausing and resuming share one enablement rule, being in the Executing state. The param
        /// argument is ignored.
        /// </summary>
        public bool CanPauseResume(object param)
        {
            return Status == StrategyStatus.Executing;
        }

        /// <summary>
        /// Resume request through the adapter. It is reached only from PauseResumeCommand when
        /// IsPaused is true.
        /// </summary>
        private void DoResume()
        {
            CATSArbitragePortfolioStrategyAdapter.DoResume(this);
        }

        /// <summary>
        /// Pause request through the adapter. It is reached only from PauseResumeCommand when
        /// IsPaused is false.
        /// </summary>
        private void DoPause()
        {
            CATSArbitragePortfolioStrategyAdapter.DoPause(this);
        }

        /// <summary>
        /// Opens a modal, view-only ArbAddViewModel dialog filled from Param. The window is 970
        /// wide when LocalizationHelper reports Chinese and 1310 otherwise, and 720 high.
        /// ShowDialog blocks until the view model raises RequestClose or the user closes the
        /// window.
        /// </summary>
        protected override void DoViewInstanceParam(object param)
        {
            var vm = new ArbAddViewModel();
            vm.IsJustViewing = true;
            vm.IsForChangeParam = false;
            vm.CopyFromParam(Param);

            var window = new DefaultWindow
            {
                Title = ResourcesHelper.GetResource("Res_Check") + Common.Helpers.GetStrategyResource(StrategyType) + ResourcesHelper.GetResource("Res_Example_ShiLi"),
                ShowInTaskbar = false,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = Application.Current.MainWindow,
                Width = LocalizationHelper.Singleton.IsZh ? 970 : 1310,
                Height = 720,
                Content = vm,
            };
            vm.RequestClose += (o, e) => { window.Close(); };
            window.ShowDialog();
        }

        /// <summary>
        /// Editing parameters is allowed only in the Ready state, and the call does nothing in any
        /// other state. The dialog is filled from Param, and when it raises ChangeParamEvent its
        /// values are written back into the same Param object.
        /// </summary>
        protected override void DoChangeInstanceParam(object param)
        {
            if (Status == StrategyStatus.Ready)
            {
                var vm = new ArbAddViewModel();
                vm.IsJustViewing = false;
                vm.IsForChangeParam = true;
                vm.CopyFromParam(Param);

                var window = new DefaultWindow
                {
                    Title = ResourcesHelper.GetResource("Res_Check") + Common.Helpers.GetStrategyResource(StrategyType) + ResourcesHelper.GetResource("Res_Example_ShiLi"),
                    ShowInTaskbar = false,
                    ResizeMode = ResizeMode.NoResize,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    Owner = Application.Current.MainWindow,
                    Width = LocalizationHelper.Singleton.IsZh ? 970 : 1310,
                    Height = 700,
                    Content = vm,
                };
                vm.ChangeParamEvent += (sender, e) =>
                {
                    vm.CopyToParam(Param);
                    // After CopyToParam, any of TargetC through TargetH that is null in the dialog
                    // but still set on Param is cleared. This way a leg removed in the dialog does
                    // not remain on Param. TargetA and TargetB are not touched by this step.
                    if (vm.TargetC == null && Param.TargetC != null)
                        Param.TargetC = null;
                    if (vm.TargetD == null && Param.TargetD != null)
                        Param.TargetD = null;
                    if (vm.TargetE == null && Param.TargetE != null)
                        Param.TargetE = null;
                    if (vm.TargetF == null && Param.TargetF != null)
                        Param.TargetF = null;
                    if (vm.TargetG == null && Param.TargetG != null)
                        Param.TargetG = null;
                    if (vm.TargetH == null && Param.TargetH != null)
                        Param.TargetH = null;
                };
                vm.RequestClose += (o, e) => { window.Close(); };
                window.ShowDialog();
            }
        }
        /// <summary>
        /// Live updates are allowed only while Executing and paused, the same rule as
        /// CanUpdateInstance. The dialog's SettingInfo is first filled from Param.SettingInfo.
        /// </summary>
        protected override void DoUpdateInstance(object param)
        {
            if (Status == StrategyStatus.Executing && IsPaused)
            {
                var vm = new ArbUpdateViewModel();
                Param.SettingInfo.CopyTo(vm.SettingInfo.SettingInfo);

                var window = new DefaultWindow
                {
                    Title = ResourcesHelper.GetResource("Res_ModifyPolicyFormula"),
                    ShowInTaskbar = false,
                    ResizeMode = ResizeMode.NoResize,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    Owner = Application.Current.MainWindow,
                    Width = 460,
                    Height = 280,
                    Content = vm,
                };
                vm.UpdateEvent += (a, b) =>
                {
                    // Builds the "updateParams" request. Expression, compareType and compareValue
                    // are always sent. The opposite compare pair is sent only when
                    // OppositeExpressionEnable is true, and trigerIntervalTime only when it is a
                    // finite number. For example, NaN omits that key entirely.
                    Dictionary<string, string> updateDic = new Dictionary<string, string>();
                    updateDic["type"] = "updateParams";
                    updateDic["expression"] = vm.SettingInfo.SettingInfo.Expression;
                    updateDic["compareType"] = vm.SettingInfo.SettingInfo.CompareType.ToString();
                    updateDic["compareValue"] = vm.SettingInfo.SettingInfo.CompareValue.ToString();
                    if (vm.SettingInfo.SettingInfo.OppositeExpressionEnable)
                    {
                        updateDic["oppositeCompareType"] = vm.SettingInfo.SettingInfo.OppositeCompareType.ToString();
                        updateDic["oppositeCompareValue"] = vm.SettingInfo.SettingInfo.OppositeCompareValue.ToString();
                    }
                    if (!Common.Helpers.IsNaNOrInfinityDouble(vm.SettingInfo.SettingInfo.TrigerIntervalTime))
                    {
                        updateDic["trigerIntervalTime"] = vm.SettingInfo.SettingInfo.TrigerIntervalTime.ToString();
                    }
                    // On success this callback does nothing, so the dialog stays until it raises
                    // RequestClose. On failure the message box is posted to the UI dispatcher,
                    // because the callback may arrive on another thread.
                    CATSArbitragePortfolioStrategyAdapter.DoUpdate(this, updateDic, (ret, msg) =>
                    {
                        if (!ret)
                        {
                            //错误就不关掉UpdateParam窗口了，防止用户需要重复输入信息
                            Application.Current.Dispatcher.BeginInvoke(new Action(() => {
                                MessageBoxUtils.WPFMessageBox.Show(msg, ResourcesHelper.GetResource("Res_Remind"), true);
                            }));
                        }
                    });
                };
                vm.RequestClose += (a, b) => { window.Close(); };
                window.ShowDialog();
            }
        }

        /// <summary>
        /// Enablement for the update command, using the same Executing-and-paused rule that
        /// DoUpdateInstance checks again before opening the dialog.
        /// </summary>
        protected override bool CanUpdateInstance(object param)
        {
            return Status == StrategyStatus.Executing && IsPaused;
        }

        private ICommand _StartNewInstanceCommand = null;

        /// <summary>
        /// Created lazily and cached. It is enabled only when Status is Stopped, and Execute checks
        /// Stopped again before opening the dialog.
        /// </summary>
        public ICommand StartNewInstanceCommand
        {
            get
            {
                if (_StartNewInstanceCommand == null)
                {
                    _StartNewInstanceCommand = new RelayCommand(param =>
                    {
                        if (Status == StrategyStatus.Stopped)
                            DoStartNewInstance(param);
                    }, param => Status == StrategyStatus.Stopped);
                }

                return _StartNewInstanceCommand;
            }
        }

        /// <summary>
        /// Opens the add dialog in normal mode, neither view-only nor change-parameter, prefilled
        /// from this instance's Param. The dialog is given SourceGroup as its file name, or an
        /// empty string when SourceGroup is null. This window is 700 high, against 720 for the
        /// view-only dialog.
        /// </summary>
        private void DoStartNewInstance(object param)
        {
            var vm = new ArbAddViewModel();
            vm.IsJustViewing = false;
            vm.IsForChangeParam = false;
            vm.CopyFromParam(Param);
            vm.StrategyFileName = this.SourceGroup ?? string.Empty;
            var window = new DefaultWindow
            {
                Title = ResourcesHelper.GetResource("Res_Check") + Common.Helpers.GetStrategyResource(StrategyType) + ResourcesHelper.GetResource("Res_Example_ShiLi"),
                ShowInTaskbar = false,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = Application.Current.MainWindow,
                Width = LocalizationHelper.Singleton.IsZh ? 970 : 1310,
                Height = 700,
                Content = vm,
            };
            vm.RequestClose += (o, e) => { window.Close(); };
            window.ShowDialog();
        }

        #endregion Strategy Operation
    }
}
