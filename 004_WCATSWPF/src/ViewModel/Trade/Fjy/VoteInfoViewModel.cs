/*
 * Holds one vote entry for binding: its identifying codes and names, the voting date range, the
 * chosen result and quantity, and three checkbox flags. Every settable property raises a change
 * only when the new value differs. VoteResultCommand is the only code here that keeps the
 * checkboxes consistent: it stores the command parameter as VoteResult and checks just the box
 * matching "1", "2" or "3". The key property joins the symbol and the meeting code into one
 * string.
 */
using System.Windows.Input;

namespace WCATSWPF.ViewModel.Trade.Fjy
{
    public class VoteInfoViewModel : BaseViewModel
    {
        /// <summary>
        /// Defaults to empty rather than null, like every string field here except VoteResult.
        /// </summary>
        private string _VoteCode = string.Empty;
        /// <summary>
        /// 表决代码
        /// </summary>
        public string VoteCode
        {
            get { return _VoteCode; }
            set
            {
                if (_VoteCode != value)
                {
                    _VoteCode = value;
                    OnPropertyChanged(nameof(VoteCode));
                }
            }
        }

        private string _Symbol = string.Empty;
        public string Symbol
        {
            get { return _Symbol; }
            set
            {
                if (_Symbol != value)
                {
                    _Symbol = value;
                    OnPropertyChanged(nameof(Symbol));
                }
            }
        }

        private string _MeetingCode = string.Empty;
        /// <summary>
        /// 会议/层次代码
        /// </summary>
        public string MeetingCode
        {
            get { return _MeetingCode; }
            set
            {
                if (_MeetingCode != value)
                {
                    _MeetingCode = value;
                    OnPropertyChanged(nameof(MeetingCode));
                }
            }
        }
        private string _MeetingName = string.Empty;
        /// <summary>
        /// 会议/层次名称
        /// </summary>
        public string MeetingName
        {
            get { return _MeetingName; }
            set
            {
                if (_MeetingName != value)
                {
                    _MeetingName = value;
                    OnPropertyChanged(nameof(MeetingName));
                }
            }
        }

        private string _MotionCode = string.Empty;
        /// <summary>
        /// 提案代码
        /// </summary>
        public string MotionCode
        {
            get { return _MotionCode; }
            set
            {
                if (_MotionCode != value)
                {
                    _MotionCode = value;
                    OnPropertyChanged(nameof(MotionCode));
                }
            }
        }

        private string _MotionName = string.Empty;
        /// <summary>
        /// 提案名称
        /// </summary>
        public string MotionName
        {
            get { return _MotionName; }
            set
            {
                if (_MotionName != value)
                {
                    _MotionName = value;
                    OnPropertyChanged(nameof(MotionName));
                }
            }
        }

        private string _MotionType = string.Empty;
        /// <summary>
        /// 提案类型
        /// </summary>
        public string MotionType
        {
            get { return _MotionType; }
            set
            {
                if (_MotionType != value)
                {
                    _MotionType = value;
                    OnPropertyChanged(nameof(MotionType));
                }
            }
        }

        /// <summary>
        /// Defaults to allowing abstention; VoteResultCommand does not consult this flag, so a "3"
        /// parameter still sets AbstainChecked.
        /// </summary>
        private bool _AlloweAbstention = true;
        /// <summary>
        /// 是否允许弃权
        /// </summary>
        public bool AlloweAbstention
        {
            get { return _AlloweAbstention; }
            set
            {
                if (_AlloweAbstention != value)
                {
                    _AlloweAbstention = value;
                    OnPropertyChanged(nameof(AlloweAbstention));
                }
            }
        }

        /// <summary>
        /// Held as a plain integer, with no parsing or range check here, and it is not compared
        /// with EndDate.
        /// </summary>
        private int _BeginDate;
        /// <summary>
        /// 表决开始日期
        /// </summary>
        public int BeginDate
        {
            get { return _BeginDate; }
            set
            {
                if (_BeginDate != value)
                {
                    _BeginDate = value;
                    OnPropertyChanged(nameof(BeginDate));
                }
            }
        }

        private int _EndDate;
        /// <summary>
        /// 表决截止日期
        /// </summary>
        public int EndDate
        {
            get { return _EndDate; }
            set
            {
                if (_EndDate != value)
                {
                    _EndDate = value;
                    OnPropertyChanged(nameof(EndDate));
                }
            }
        }

        /// <summary>
        /// Null until it is set, and after the command runs it holds the string form of the
        /// parameter.
        /// </summary>
        private string _VoteResult;
        /// <summary>
        /// 表决结果
        /// </summary>
        public string VoteResult
        {
            get { return _VoteResult; }
            set
            {
                if (_VoteResult != value)
                {
                    _VoteResult = value;
                    OnPropertyChanged(nameof(VoteResult));
                }
            }
        }

        /// <summary>
        /// Stored as a 64-bit count, and nothing here ties it to the result or the checkboxes.
        /// </summary>
        private long _VoteQty;
        /// <summary>
        /// 表决数量
        /// </summary>
        public long VoteQty
        {
            get { return _VoteQty; }
            set
            {
                if (_VoteQty != value)
                {
                    _VoteQty = value;
                    OnPropertyChanged(nameof(VoteQty));
                }
            }
        }

        /// <summary>
        /// Computed on each read and raises no change event of its own; for example, Symbol "A" and
        /// MeetingCode "M1" give "A_M1". Empty parts still keep the underscore, so two empty codes
        /// give "_".
        /// </summary>
        public string key { get { return Symbol + "_" + MeetingCode; } }

        /// <summary>
        /// Setting a checkbox directly does not clear the other two, since only VoteResultCommand
        /// keeps a single one of the three set.
        /// </summary>
        private bool _AgreeChecked;
        /// <summary>
        /// 同意 复选框
        /// </summary>
        public bool AgreeChecked
        {
            get { return _AgreeChecked; }
            set
            {
                if (_AgreeChecked != value)
                {
                    _AgreeChecked = value;
                    OnPropertyChanged(nameof(AgreeChecked));
                }
            }
        }

        private bool _OpposeChecked;
        /// <summary>
        /// 不同意 复选框
        /// </summary>
        public bool OpposeChecked
        {
            get { return _OpposeChecked; }
            set
            {
                if (_OpposeChecked != value)
                {
                    _OpposeChecked = value;
                    OnPropertyChanged(nameof(OpposeChecked));
                }
            }
        }

        private bool _AbstainChecked;
        /// <summary>
        /// 弃权 复选框
        /// </summary>
        public bool AbstainChecked
        {
            get { return _AbstainChecked; }
            set
            {
                if (_AbstainChecked != value)
                {
                    _AbstainChecked = value;
                    OnPropertyChanged(nameof(AbstainChecked));
                }
            }
        }

        private ICommand _VoteResultCommand;
        public ICommand VoteResultCommand
        {
            get
            {
                // Built once on first read and cached.
                return _VoteResultCommand
                ?? (_VoteResultCommand = new Common.RelayCommand((param) =>
                {
                    // A null parameter leaves the result and the checkboxes unchanged.
                    if (param != null)
                    {
                        VoteResult = param.ToString();
                        // All three flags are reassigned from the same string, so at most one is
                        // true. Any other value clears all three while VoteResult still takes that
                        // value; for example, "4" stores "4" with no box checked.
                        AgreeChecked = VoteResult == "1";
                        OpposeChecked = VoteResult == "2";
                        AbstainChecked = VoteResult == "3";
                    }
                }));
            }
        }
    }
}
