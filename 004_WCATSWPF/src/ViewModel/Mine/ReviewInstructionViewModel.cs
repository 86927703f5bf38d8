/*
 * Holds one review instruction for display and selection in a bound list: account, instrument,
 * quantity, price, trade side, status and two UI flags. Each setter raises PropertyChanged only
 * when the new value differs from the stored one, so setting the same value again notifies
 * nothing. The Status setter also times how long an instruction stays New: it stamps the moment
 * the status becomes New, and it writes the elapsed milliseconds to the event log whenever the
 * status later changes to anything else. The static StatusToUIKey lets views turn a status code
 * into a resource key without needing an instance.
 */
using System;
using System.Collections.Generic;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Mine
{
    public class ReviewInstructionViewModel : BindableBase, ISelectableItem
    {
        /// <summary>
        /// Maps ReviewInstructionStatus codes to resource keys. It is filled once in the static
        /// constructor and only read afterwards; a status without an entry here has no key.
        /// </summary>
        private static Dictionary<string, string> _StatusUIKeyMap = new Dictionary<string, string>();

        static ReviewInstructionViewModel()
        {
            _StatusUIKeyMap[ReviewInstructionStatus.New] = "Res_PendingTrial";
            _StatusUIKeyMap[ReviewInstructionStatus.Confirmed] = "Res_Confirmed";
            _StatusUIKeyMap[ReviewInstructionStatus.Rejected] = "Res_Rejected";
        }

        /// <summary>
        /// Returns a resource key, not display text. For example, ReviewInstructionStatus.Rejected
        /// gives "Res_Rejected". A null, empty or unmapped status gives string.Empty, so callers
        /// never get an exception or a null.
        /// </summary>
        public static string StatusToUIKey(string status)
        {
            if (string.IsNullOrEmpty(status))
            {
                return string.Empty;
            }

            if (_StatusUIKeyMap.ContainsKey(status))
            {
                return _StatusUIKeyMap[status];
            }
            else
            {
                return string.Empty;
            }
        }

        private string catsAcct;

        public string CatsAcct
        {
            get
            {
                return catsAcct;
            }
            set
            {
                // The same guard appears in every setter below. Assigning an unchanged value
                // returns without notifying, which avoids redundant binding refreshes.
                if (catsAcct != value)
                {
                    catsAcct = value;

                    OnPropertyChanged("CatsAcct");
                }
            }
        }
        private string acct;

        public string Acct
        {
            get
            {
                return acct;
            }
            set
            {
                if (acct != value)
                {
                    acct = value;

                    OnPropertyChanged("Acct");
                }
            }
        }
        private string acctType;

        public string AcctType
        {
            get
            {
                return acctType;
            }
            set
            {
                if (acctType != value)
                {
                    acctType = value;

                    OnPropertyChanged("AcctType");
                }
            }
        }
        private string instID;

        public string InstID
        {
            get
            {
                return instID;
            }
            set
            {
                if (instID != value)
                {
                    instID = value;

                    OnPropertyChanged("InstID");
                }
            }
        }
        private string symbol;

        public string Symbol
        {
            get
            {
                return symbol;
            }
            set
            {
                if (symbol != value)
                {
                    symbol = value;

                    OnPropertyChanged("Symbol");
                }
            }
        }
        private int qty;

        public int Qty
        {
            get
            {
                return qty;
            }
            set
            {
                if (qty != value)
                {
                    qty = value;

                    OnPropertyChanged("Qty");
                }
            }
        }
        private double price;

        public double Price
        {
            get
            {
                return price;
            }
            set
            {
                if (price != value)
                {
                    price = value;

                    OnPropertyChanged("Price");
                }
            }
        }
        private string tradeSide;

        public string TradeSide
        {
            get
            {
                return tradeSide;
            }
            set
            {
                if (tradeSide != value)
                {
                    tradeSide = value;

                    OnPropertyChanged("TradeSide");
                }
            }
        }
        private string instType;

        public string InstType
        {
            get
            {
                return instType;
            }
            set
            {
                if (instType != value)
                {
                    instType = value;

                    OnPropertyChanged("InstType");
                }
            }
        }
        private string status;

        public string Status
        {
            get
            {
                return status;
            }
            set
            {
                if (status != value)
                {
                    status = value;
                    
                    // Listeners are notified before the timing bookkeeping runs, so a handler that
                    // reads NewTime during this notification still sees the old stamp.
                    OnPropertyChanged("Status");
                    // Entering New records the current time. Any other status is treated as the
                    // end of the wait. NewTime is not cleared after logging, so each further
                    // non-New change logs the time since the last New. For example, New at
                    // 10:00:00.000 and then Confirmed at 10:00:01.250 logs 1250.
                    if (status == ReviewInstructionStatus.New)
                    {
                        NewTime = System.DateTime.Now;
                    }
                    else
                    {
                        // MinValue means this instance has never been set to New, for example a
                        // row created directly as Confirmed, so there is no start time and nothing
                        // is logged.
                        if (NewTime != DateTime.MinValue)
                        {
                            // The message text says "confirmed" for every non-New status,
                            // including Rejected.
                            WHelper.AppendEventLog(LogLevel.Info, $"ReviewInstruction {InstID} confirmed ms : {(DateTime.Now - NewTime).TotalMilliseconds}");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Private and not notified; it exists only to time the New period in the Status setter.
        /// </summary>
        private DateTime NewTime { get; set; } = DateTime.MinValue;

        private DateTime _LastConfirmOrRejectTime = DateTime.MinValue;     
        /// <summary>
        /// Nothing in this class sets this value; it is written from outside and raises a
        /// notification when it changes.
        /// </summary>
        public DateTime LastConfirmOrRejectTime
        {
            get
            {
                return _LastConfirmOrRejectTime;
            }
            set
            {
                if (_LastConfirmOrRejectTime != value)
                {
                    _LastConfirmOrRejectTime = value;
                    OnPropertyChanged("LastConfirmOrRejectTime");
                }
            }
        }

        private bool _IsSelected;
        /// <summary>
        /// Part of ISelectableItem; it notifies only when the selection actually flips.
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return _IsSelected;
            }
            set
            {
                if (_IsSelected != value)
                {
                    _IsSelected = value;
                    OnPropertyChanged("IsSelected");
                }
            }
        }

        /// <summary>
        /// Starts as true, so a new row is editable until someone turns it off.
        /// </summary>
        private bool _IsCurrentEditable = true;
        public bool IsCurrentEditable
        {
            get
            {
                return _IsCurrentEditable;
            }
            set
            {
                if (_IsCurrentEditable != value)
                {
                    _IsCurrentEditable = value;
                    OnPropertyChanged("IsCurrentEditable");
                }
            }
        }
    }
}
