using CATSBizManager_CSharp;
using System;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Analysis
{
    /// <summary>
    /// One trade record for the trade-detail list. These are plain auto-properties with no change
    /// notification, so fill them before the item is added to a bound list.
    /// </summary>
    public class MatchDetailViewModel : BaseViewModel
    {
        #region Ctor
        public MatchDetailViewModel()
        {

        }
        #endregion

        #region Public Properites
        /// <summary>
        /// Time of Match
        /// </summary>
        public DateTime Time { get; set; }

        /// <summary>
        /// Price of Match
        /// </summary>
        public UIPrice Price { get; set; }

        /// <summary>
        /// Total Qty of Match
        /// </summary>
        public Int32 Qty { get; set; }

        /// <summary>
        /// Display counterpart of Qty. Nothing here keeps the two in step; callers set both.
        /// </summary>
        public Int32 QtyDisplay { get; set; }

        /// <summary>
        /// Cumulation / Increment
        /// </summary>
        public Int32 Increment { get; set; }

        public Int32 IncrementDisplay { get; set; }

        /// <summary>
        /// Extra prop corresponded to MatchDetail
        /// </summary>
        public Int32 Prop { get; set; }

        /// <summary>
        /// 对应Prop，用于指定详细标识：
        /// eg:买、卖、大单买、大单卖 等
        /// </summary>
        public String PropText { get; set; }
        #endregion
    }
}
