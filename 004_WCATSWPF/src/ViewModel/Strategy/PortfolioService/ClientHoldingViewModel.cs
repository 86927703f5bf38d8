/*
 * Holds one row of a client's current holding for data binding: account and product codes, status
 * and vac status, open mode and direction, asset, debt, interest and lever figures, Pnl values,
 * weights and time stamps. Plain values go through the base class's UpdateProperty. Each coded
 * string (OpenMode, ExtendFlag, OpenDir, Status, VacStatus, VacType) has a hand-written setter
 * instead. That setter stores the code, looks up its display text in the matching lookup class and
 * raises a notification under the code's name only. The class computes nothing itself: every
 * figure, including IsLeverRatioBigLeverCap, is assigned from outside.
 */
using System.Net.NetworkInformation;
using System.Timers;
using WCATSWPF.Common;
using WCATSWPF.ViewModel;
using WCATSWPF.ViewModel.Strategy.PortfolioService;

namespace WCATSWPF.ViewModel.Strategy.PortfolioService
{
    public class ClientHoldingViewModel: BaseViewModel
    {
        private string _ProdCode = string.Empty;
        private string _OpenMode = string.Empty;
        /// <summary>
        /// ExtendFlagText starts empty while _extendFlag starts null. So the first ExtendFlag
        /// assignment of any non-null code, even an empty string, runs the lookup, while assigning
        /// null first leaves the text empty.
        /// </summary>
        public string ExtendFlagText { get; set; } = string.Empty;
        private string _OpenDir = string.Empty;
        public string OpenDirText { get; set; } = string.Empty;
        /// <summary>
        /// Every UIPrice field starts at the shared PortfolioServiceUtils.DefRnfValue, so a row
        /// bound before data arrives shows that default rather than null.
        /// </summary>
        private UIPrice _InitAmount = PortfolioServiceUtils.DefRnfValue;
        private UIPrice _InitLever = PortfolioServiceUtils.DefRnfValue;
        private UIPrice _LeverInit = PortfolioServiceUtils.DefRnfValue;
        private string _VacId = string.Empty;
        private string _VacName = string.Empty;
        private string _Status = string.Empty;
        private string _vacStatus = string.Empty;
        public string VacStatusText { get; set; } = string.Empty;
        private string _ProdName = string.Empty;
        private UIPrice _TotalAsset = PortfolioServiceUtils.DefRnfValue;
        private UIPrice _TotalDebt = PortfolioServiceUtils.DefRnfValue;
        private UIPrice _CacheAsset = PortfolioServiceUtils.DefRnfValue;
        private UIPrice _ScrAsset = PortfolioServiceUtils.DefRnfValue;
        private UIPrice _OsPrincipal = PortfolioServiceUtils.DefRnfValue;
        private UIPrice _OsInterest = PortfolioServiceUtils.DefRnfValue;
        private UIPrice _IntRate = PortfolioServiceUtils.DefRnfValue;
        private UIPrice _NetAsset = PortfolioServiceUtils.DefRnfValue;
        private UIPrice _CostNetAsset = PortfolioServiceUtils.DefRnfValue;
        private UIPrice _Pnl = PortfolioServiceUtils.DefRnfValue;
        private UIPrice _PnlRatio = PortfolioServiceUtils.DefRnfValue;
        private UIPrice _LeverRatio = PortfolioServiceUtils.DefRnfValue;
        private UIPrice _Deviation = PortfolioServiceUtils.DefRnfValue;
        private string _OpTime = string.Empty;
        private string _VacType = string.Empty;
        public string VacTypeText { get; set; } = string.Empty;
        private UIPrice _LeverCap = PortfolioServiceUtils.DefRnfValue;
        private UIPrice _LeverFloor = PortfolioServiceUtils.DefRnfValue;
        private UIPrice totalPnl = PortfolioServiceUtils.DefRnfValue;
        private UIPrice totalPnlRatio = PortfolioServiceUtils.DefRnfValue;
        private string prodCode2 = string.Empty;
        private string prodBasis = string.Empty;
        /// <summary>
        /// AcctType, Acct and UpdTime have no initialiser and read null until assigned; the other
        /// string fields start empty.
        /// </summary>
        private string _AcctType;
        private string _Acct;
        private string _extendFlag;
        private string _UpdWeight = string.Empty;
        private string _UpdTime;
        private bool _IsLeverRatioBigLeverCap;
        private UIPrice _TransferBalance = PortfolioServiceUtils.DefRnfValue;

        public string AcctType 
        {
            get => _AcctType;
            set
            {
                UpdateProperty(ref _AcctType, value);
            }
        }
        public string Acct
        {
            get => _Acct;
            set
            {
                UpdateProperty(ref _Acct, value);
            }
        }
        public string ProdCode { 
            get => _ProdCode;
            set
            {
                UpdateProperty(ref _ProdCode, value);

            }
        }
        public string OpenMode {
            get => _OpenMode;
            set
            {
                // The lookup text is set before the OpenMode notification. OpenModeText itself has
                // no notification and stays null until a code different from the initial empty
                // string is assigned.
                if (_OpenMode != value)
                {
                    _OpenMode = value;
                    OpenModeText = EOpenMode.GetOpenModeText(value);
                    OnPropertyChanged("OpenMode");
                }
            }
        }
        public string OpenModeText { get; set; }
        public string ExtendFlag {
            get => _extendFlag;
            set
            {
                if (_extendFlag != value)
                {
                    // A repeated code skips the EExtendFlag lookup and the notification.
                    // ExtendFlagText is only ever written here.
                    _extendFlag = value;
                    ExtendFlagText = EExtendFlag.GetExtendFlagText(value);
                    OnPropertyChanged("ExtendFlag");
                }
            }
        }
        public string OpenDir {
            get => _OpenDir;
            set
            {
                // OpenDirText is initialised empty, so unlike OpenModeText and StatusText it never
                // reads null, even before the first OpenDir assignment.
                if (_OpenDir != value)
                {
                    _OpenDir = value;
                    OpenDirText = EOpenDir.GetOpenDirText(value);
                    OnPropertyChanged("OpenDir");
                }
            }
        }
        public UIPrice InitAmount {
            get => _InitAmount;
            set
            {
                UpdateProperty(ref _InitAmount, value);
            }
        }
        public UIPrice InitLever {
            get => _InitLever;
            set
            {
                UpdateProperty(ref _InitLever, value);
            }
        }
        /// <summary>
        /// InitLever and LeverInit are independent fields; neither setter touches the other.
        /// </summary>
        public UIPrice LeverInit {
            get => _LeverInit;
            set
            {
                UpdateProperty(ref _LeverInit, value);
            }
        }
        public string VacId {
            get => _VacId;
            set
            {
                UpdateProperty(ref _VacId, value);
            }
        }
        public string VacName {
            get => _VacName;
            set
            {
                UpdateProperty(ref _VacName, value);
            }
        }
        public string Status { 
            get => _Status;
            set
            {
                // Status and VacStatus are separate codes translated through different tables,
                // EGroupStatus and EVacStatus. Setting one never updates the other's text.
                if (_Status != value)
                {
                    _Status = value;
                    StatusText = EGroupStatus.GetEGroupStatusText(value);
                    OnPropertyChanged("Status");
                }
            }
        }
        public string VacStatus {
            get => _vacStatus;
            set
            {
                // VacStatusText starts empty and is replaced only when a different code arrives;
                // the notification is raised as VacStatus, not VacStatusText.
                if (_vacStatus != value)
                {
                    _vacStatus = value;
                    VacStatusText = EVacStatus.GetVacStatusText(value);
                    OnPropertyChanged("VacStatus");
                }
            }
        }
        public string StatusText { get; set; }
        public string ProdName {
            get => _ProdName;
            set
            {
                UpdateProperty(ref _ProdName, value);
            }
        }
        /// <summary>
        /// TotalAsset, TotalDebt, NetAsset and the other amounts are stored independently; no
        /// setter here recomputes NetAsset, Pnl or a ratio from them.
        /// </summary>
        public UIPrice TotalAsset {
            get => _TotalAsset;
            set
            {
                UpdateProperty(ref _TotalAsset, value);
            }
        }
        public UIPrice TotalDebt {
            get => _TotalDebt;
            set
            {
                UpdateProperty(ref _TotalDebt, value);
            }
        }
        public UIPrice CacheAsset {
            get => _CacheAsset;
            set
            {
                UpdateProperty(ref _CacheAsset, value);
            }
        }
        public UIPrice ScrAsset {
            get => _ScrAsset;
            set
            {
                UpdateProperty(ref _ScrAsset, value);
            }
        }
        public UIPrice OsPrincipal {
            get => _OsPrincipal;
            set
            {
                UpdateProperty(ref _OsPrincipal, value);
            }
        }
        public UIPrice OsInterest {
            get => _OsInterest;
            set
            {
                UpdateProperty(ref _OsInterest, value);
            }
        }
        public UIPrice IntRate {
            get => _IntRate;
            set
            {
                // Unlike its neighbours, this setter compares with != directly instead of calling
                // UpdateProperty. Whether reassigning an equal price counts as unchanged therefore
                // depends on how UIPrice defines inequality.
                if (_IntRate != value)
                {
                    _IntRate = value;
                    OnPropertyChanged("IntRate");
                }
            }
        }
        public UIPrice NetAsset {
            get => _NetAsset;
            set
            {
                UpdateProperty(ref _NetAsset, value);
            }
        }
        public UIPrice CostNetAsset {
            get => _CostNetAsset;
            set
            {
                UpdateProperty(ref _CostNetAsset, value);
            }
        }
        public UIPrice Pnl {
            get => _Pnl;
            set
            {
                UpdateProperty(ref _Pnl, value);
            }
        }
        public UIPrice PnlRatio {
            get => _PnlRatio;
            set
            {
                UpdateProperty(ref _PnlRatio, value);
            }
        }
        public UIPrice LeverRatio {
            get => _LeverRatio;
            set
            {
                UpdateProperty(ref _LeverRatio, value);
            }
        }
        public UIPrice Deviation {
            get => _Deviation;
            set
            {
                UpdateProperty(ref _Deviation, value);
            }
        }
        public string OpTime {
            get => _OpTime;
            set
            {
                UpdateProperty(ref _OpTime, value);
            }
        }
        public string VacType {
            get => _VacType;
            set
            {
                // Same pattern as the other coded setters: VacTypeText comes from
                // EVacType.GetVacTypeText and is written before the VacType notification.
                if (_VacType != value)
                {
                    _VacType = value;
                    VacTypeText = EVacType.GetVacTypeText(value);
                    OnPropertyChanged("VacType");
                }
            }
        }
        public string UpdTime {
            get => _UpdTime;
            set
            {
                UpdateProperty(ref _UpdTime, value);
            }
        }
        //双杠杆产品
        public UIPrice LeverCap { 
            // LeverCap and LeverFloor are stored as given; nothing here keeps LeverFloor below
            // LeverCap or checks LeverRatio against either.
            get => _LeverCap;
            set
            {
                UpdateProperty(ref _LeverCap, value);
            }
        }
        public UIPrice LeverFloor { 
            get => _LeverFloor;
            set
            {
                UpdateProperty(ref _LeverFloor, value);
            }
        }
        /// <summary>
        /// Defaults to false and changes only when assigned. The class does not compare LeverRatio
        /// with LeverCap when either of them changes.
        /// </summary>
        public bool IsLeverRatioBigLeverCap 
        {
            //杠杆比例超过杠杆上限区域用红色标记
            get => _IsLeverRatioBigLeverCap;
            set
            {
                UpdateProperty(ref _IsLeverRatioBigLeverCap, value);

            }
        }
        /// <summary>
        /// TotalPnl and TotalPnlRatio are held separately from Pnl and PnlRatio; none of the four
        /// is derived from another in this class.
        /// </summary>
        public UIPrice TotalPnl {
            get => totalPnl; 
            set
            {
                UpdateProperty(ref totalPnl, value);
            }
        }
        public UIPrice TotalPnlRatio {
            get => totalPnlRatio; 
            set
            {
                UpdateProperty(ref totalPnlRatio, value);
            }
        }
        public string ProdCode2 {
            get => prodCode2; 
            set => UpdateProperty(ref prodCode2, value); }
        public string ProdBasis {
            get => prodBasis; 
            set => UpdateProperty(ref prodBasis, value); }
        //明细为绝对权重
        public string UpdWeight {
            // Kept as a string, not a UIPrice, so any numeric formatting is left to whoever fills
            // or displays it.
            get => _UpdWeight;
            set
            {
                UpdateProperty(ref _UpdWeight, value);
            }
        }

        /// <summary>
        /// Starts at DefRnfValue like the other price fields until a value is assigned.
        /// </summary>
        public UIPrice TransferBalance {
            get => _TransferBalance;
            set
            {
                UpdateProperty(ref _TransferBalance, value);
            }
        }
    }
}
