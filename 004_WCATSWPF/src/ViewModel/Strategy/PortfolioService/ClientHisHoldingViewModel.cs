/*
 * Holds one row of a client's historical holding for data binding: account, vac id, name and type,
 * status, open mode, Pnl and ratio figures, initial amount and time stamps. Most setters hand the
 * new value to the base class's UpdateProperty. The three coded properties VacType, Status and
 * OpenMode each have a hand-written setter instead. That setter compares and stores the code,
 * looks up a display string in the matching lookup class, and raises a notification under the
 * code's own name only. Every UIPrice field starts at the shared
 * PortfolioServiceUtils.DefRnfValue.
 */
using System.Net.NetworkInformation;
using System.Timers;
using WCATSWPF.Common;
using WCATSWPF.ViewModel;
using WCATSWPF.ViewModel.Strategy.PortfolioService;

namespace WCATSWPF.ViewModel.Strategy.PortfolioService
{
    public class ClientHisHoldingViewModel
        : BaseViewModel
    {
        private string _VacId = string.Empty;
        private string _VacName = string.Empty;
        private string _VacType = string.Empty;
        /// <summary>
        /// Filled only by the VacType setter through EVacType.GetVacTypeText. As a plain
        /// auto-property it raises no change notification of its own, so it reflects the code only
        /// after VacType has been assigned.
        /// </summary>
        public string VacTypeText { get; set; } = string.Empty;
        private string _Status = string.Empty;
        private string _OpenMode = string.Empty;
        private UIPrice _Pnl = PortfolioServiceUtils.DefRnfValue;
        private UIPrice _PnlRatio = PortfolioServiceUtils.DefRnfValue;
        private UIPrice totalPnl = PortfolioServiceUtils.DefRnfValue;
        private UIPrice totalPnlRatio = PortfolioServiceUtils.DefRnfValue;
        private string _OpTime = string.Empty;
        private UIPrice initAmt = PortfolioServiceUtils.DefRnfValue;
        /// <summary>
        /// AcctType, Acct and UpdTime have no initialiser and read null until assigned, unlike the
        /// other string fields, which start empty.
        /// </summary>
        private string _AcctType;
        private string _Acct;
        private string _UpdTime;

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
        public string VacId
        {
            get => _VacId;
            set
            {
                UpdateProperty(ref _VacId, value);
            }
        }
        public string VacName
        {
            get => _VacName;
            set
            {
                UpdateProperty(ref _VacName, value);
            }
        }
        public string VacType
        {
            get => _VacType;
            set
            {
                // The inequality check skips both the lookup and the notification when the same
                // code is assigned again. The text is written before OnPropertyChanged, so a
                // listener reacting to the VacType change already sees the new VacTypeText.
                if (_VacType != value)
                {
                    _VacType = value;
                    VacTypeText = EVacType.GetVacTypeText(value);
                    OnPropertyChanged("VacType");
                }
            }
        }
        public string Status
        {
            get => _Status;
            set
            {
                // Same pattern as VacType: StatusText is refreshed from
                // EGroupStatus.GetEGroupStatusText before the Status notification, and an
                // unchanged code does nothing.
                if (_Status != value)
                {
                    _Status = value;
                    StatusText = EGroupStatus.GetEGroupStatusText(value);
                    OnPropertyChanged("Status");
                }
            }
        }
        /// <summary>
        /// StatusText starts null. Because _Status starts empty, assigning an empty Status first
        /// changes nothing and leaves StatusText null.
        /// </summary>
        public string StatusText { get; set; }
        public string OpenMode
        {
            get => _OpenMode;
            set
            {
                // OpenModeText is filled from EOpenMode.GetOpenModeText here and, like StatusText,
                // stays null until a code different from the initial empty string arrives.
                if (_OpenMode != value)
                {
                    _OpenMode = value;
                    OpenModeText = EOpenMode.GetOpenModeText(value);
                    OnPropertyChanged("OpenMode");
                }
            }
        }
        public string OpenModeText { get; set; }
        public UIPrice Pnl
        {
            get => _Pnl;
            set
            {
                UpdateProperty(ref _Pnl, value);
            }
        }
        public UIPrice PnlRatio
        {
            get => _PnlRatio;
            set
            {
                UpdateProperty(ref _PnlRatio, value);
            }
        }
        public UIPrice TotalPnl
        {
            get => totalPnl;
            set
            {
                UpdateProperty(ref totalPnl, value);
            }
        }
        public UIPrice TotalPnlRatio
        {
            get => totalPnlRatio;
            set
            {
                UpdateProperty(ref totalPnlRatio, value);
            }
        }
        public string OpTime
        {
            get => _OpTime;
            set
            {
                UpdateProperty(ref _OpTime, value);
            }
        }
        public string UpdTime
        {
            get => _UpdTime;
            set
            {
                UpdateProperty(ref _UpdTime, value);
            }
        }
        public UIPrice InitAmt
        {
            get => initAmt;
            set
            {
                UpdateProperty(ref initAmt, value);
            }
        }
    }
}
