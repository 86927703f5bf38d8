/*
 * Wraps an AlgoInfo record so it can be shown in a list. Most properties read straight through to
 * the wrapped record's fields. GroupName and Enabled are settable values kept on the wrapper
 * itself, with GroupName starting as a localized "unclassified" text. ShallowCopy gives a caller a
 * new wrapper whose GroupName and Enabled can change on their own.
 */
using System;
using WCATSWPF.Helper;
using CATSBizManager_CSharp;


namespace WCATSWPF.DataModel
{
    /// <summary>
    /// 算法信息
    /// </summary>
    [Serializable]
    public class ModelAlgoInfo
    {
        private AlgoInfo algoInfo = null;
        
        /// <summary>
        /// 外部访问的算法数据
        /// </summary>
        public AlgoInfo AlgoInfo { get { return algoInfo; } }

        /// <summary>
        /// 组名称
        /// </summary>
        public string GroupName { get; set; } = "Res_Unclassified".GetResource();

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="info">AlgoInfo</param>
        public ModelAlgoInfo(AlgoInfo info)
        {
            algoInfo = info;
        }
        
        // AlgoInfo fields
        public string Key { get { return algoInfo.sAlgoId; } }
        public string Description { get { return algoInfo.sDescription; } }
        public string NameEn { get { return algoInfo.sAlgoName; } }
        public string Name { get { return algoInfo.sDisplayName; } }
        public string CopyRight { get { return algoInfo.sOwner; } }
        public string FeeInfo
        {
            get
            {
                // Unlike the other pass-through getters, this one checks for a null record, so a
                // wrapper built with null still returns the free-admission text here. An empty fee
                // string also falls back to that text.
                if (algoInfo != null && !string.IsNullOrEmpty(algoInfo.sFee))
                {
                    return algoInfo.sFee;
                }
                return "Res_FreeAdmission".GetResource();
            }
        }

        /// <summary>
        /// 是否有权限使用
        /// </summary>
        public bool Enabled { set; get; }
        public string UpdateTime { get { return algoInfo.sUpdateTime; } }
        public string Performance { get { return string.Empty; } }
        public string Purpose { get { return algoInfo.sPurpose; } }
        public string Risk { get { return algoInfo.sRiskLevel; } }
        public string Scope { get { return algoInfo.sScope; } }
        public int UsedTimes { get { return algoInfo.nUserTimes; } }
        public ModelAlgoInfo ShallowCopy()
        {
            // MemberwiseClone copies the AlgoInfo reference, not the record, so both wrappers read
            // the same underlying fields.
            return (ModelAlgoInfo)this.MemberwiseClone();
        }
    }
}
