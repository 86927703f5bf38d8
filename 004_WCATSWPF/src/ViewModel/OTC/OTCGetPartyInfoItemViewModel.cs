/*
 * Holds one institution entry from the party-info query, shaped for WPF binding: two identifiers,
 * a name, a numeric weight and a nested list of data rows. PartyId, PartyName, Weight and Data
 * store through the base class's UpdateProperty helper. UserId is a plain auto-property, so
 * assigning it runs no helper at all.
 */
using System.Collections.Generic;
using System.Windows;

namespace WCATSWPF.ViewModel.OTC
{
    /// <summary>
    /// 查询主经纪商信息 返回Item
    /// </summary>
    public class OTCGetPartyInfoItemViewModel : BaseViewModel
    {
        /// <summary>
        /// 参与人ID
        /// </summary>
        public string UserId { get; set; } = string.Empty;
        /// <summary>
        /// 机构ID
        /// </summary>
        private string _PartyId = string.Empty;
        /// <summary>
        /// 机构ID
        /// </summary>
        public string PartyId
        {
            get
            {
                return _PartyId;
            }
            set
            {
                UpdateProperty(ref _PartyId, value);
            }
        }

        /// <summary>
        /// 机构名称
        /// </summary>
        private string _PartyName = string.Empty;
        /// <summary>
        /// 机构名称
        /// </summary>
        public string PartyName
        {
            get
            {
                return _PartyName;
            }
            set
            {
                UpdateProperty(ref _PartyName, value);
            }
        }

        /// <summary>
        /// 权重
        /// </summary>
        private double _Weight;
        /// <summary>
        /// 权重
        /// </summary>
        public double Weight
        {
            get
            {
                return _Weight;
            }
            set
            {
                UpdateProperty(ref _Weight, value);
            }
        }

        /// <summary>
        /// 列表
        /// </summary>
        private List<OTCGetPartyInfoDataItemViewModel> _Data;
        /// <summary>
        /// 列表
        /// </summary>
        public List<OTCGetPartyInfoDataItemViewModel> Data
        {
            get
            {
                return _Data;
            }
            set
            {
                // Only swapping in a different List reaches this setter; adding to or removing
                // from the list already held does not pass through UpdateProperty. _Data has no
                // initializer, so Data reads null until a list is assigned.
                UpdateProperty(ref _Data, value);
            }
        }

    }
}
