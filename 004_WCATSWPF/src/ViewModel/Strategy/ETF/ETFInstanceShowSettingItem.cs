/*
 * One row of the ETF instance visibility dialog, holding an instance's identity and whether it
 * should be shown. Only NeedToShow raises change notification, so it is the only field the dialog
 * expects to change after creation.
 */
using System;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Strategy.ETF
{
    public class ETFInstanceShowSettingItem : BindableBase
    {
        public string InstanceID { get; set; }

        public Enum_ETFFlag ETFSubType { get; set; }
        public DateTime StartTime { get; set; }

        /// <summary>
        /// The subtype is fixed at construction, while the other identity fields are set through
        /// the object initializer.
        /// </summary>
        public ETFInstanceShowSettingItem(Enum_ETFFlag etfFlag)
        {
            this.ETFSubType = etfFlag;
        }

        private bool _NeedToShow;
        public bool NeedToShow
        {
            get { return _NeedToShow; }
            set
            {
                // Notification fires only on a real change, which the dialog's source-updated
                // command uses to recompute the select-all state.
                if (_NeedToShow != value)
                {
                    _NeedToShow = value;
                    OnPropertyChanged("NeedToShow");
                }
            }
        }

        /// <summary>
        /// 品种代码 cu2401.SHFE形式
        /// </summary>
        public string SymbolFull { get; set; } = string.Empty;
    }
}
