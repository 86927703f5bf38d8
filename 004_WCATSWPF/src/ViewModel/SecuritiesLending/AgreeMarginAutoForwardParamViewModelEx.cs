/*
 * Row model for the postpone-flag dialog. It holds display fields copied from a compact, the
 * submit outcome in RetMsg and IsHandleSuccessful, and an AutoFlag that notifies listeners and
 * decides whether the day count is editable. Flag "0" or empty locks the days, "1" or "2" unlocks
 * them, and any other value leaves IsCanChangeDays as it was.
 */
using System;
using System.Collections.Generic;

namespace WCATSWPF.ViewModel.SecuritiesLending
{
    public class AgreeMarginAutoForWardParamViewModelEx: AgreeMarginAutoForWardParamViewModel
    {
        /// <summary>
        /// 原自动展期天数
        /// </summary>
        public string OriPostponeDays { get; set; }

        public string AutoPostponeFlagRemark { get; set; }

        public string SlDay { get; set; }

        public string CompactStatus { get; set; }

        public string Symbol { get; set; }

        public string SymbolName { get; set; }

        public string BeginDate { get; set; }

        public string EndDate { get; set; }

        public string Qty { get; set; }

        private string retmsg;
        public string RetMsg
        {
            get { return this.retmsg; }
            set { this.UpdateProperty(ref retmsg, value); }
        }

        /// <summary>
        /// Plain auto-property with no change notification. The batch submit reads it to skip rows
        /// that already succeeded.
        /// </summary>
        public bool IsHandleSuccessful { get; set; }

        public event EventHandler AutoFlagChangedEvent;
        Dictionary<string, string> dicAutoFlag = EAutoPostponeFlag.FilteAutoPostponeFlagDic(false, ["0", "1", "2"]);
        public Dictionary<string, string> DicAutoFlag
        {
            get { return dicAutoFlag; }
            set
            {
                if (dicAutoFlag != value)
                {
                    dicAutoFlag = value;
                    OnPropertyChanged("DicAutoFlag");
                }
            }
        }

        private string autoflag;
        public string AutoFlag
        {
            get
            {
                return autoflag;
            }
            set
            {
                if (autoflag != value)
                {
                    autoflag = value;
                    // Raised after the field is stored but before IsCanChangeDays and the AutoFlag
                    // notification change. A handler therefore sees the new flag and can set
                    // PostponeDays first.
                    AutoFlagChangedEvent?.Invoke(this, new EventArgs());
                    if(value == "0" || value == string.Empty)
                    {
                        IsCanChangeDays = false;
                    }
                    else if(value == "2" || value == "1")
                    {
                        IsCanChangeDays = true;
                    }
                    OnPropertyChanged("AutoFlag");
                }
            }
        }

        private bool _IsCanChangeDays;
        public bool IsCanChangeDays
        {
            get { return _IsCanChangeDays; }
            set { UpdateProperty(ref _IsCanChangeDays, value); }
        }

    }
}
