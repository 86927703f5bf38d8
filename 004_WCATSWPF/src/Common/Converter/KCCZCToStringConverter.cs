/*
 * Labels a contract by the KCCZCCL or KCCZCZL key in its extension field, but only for stocks of
 * the KCB, BTSG or KCBCDR subtype found by the market data manager. Every other contract yields an
 * empty string.
 */
using System;
using System.Collections.Generic;
using System.Windows.Data;
using CATSBizManager_CSharp;
using System.Windows;

namespace WCATSWPF.Common.Converter
{
    public class KCCZCToStringConverter : IValueConverter
    {
        /// <param name="value">合约ID</param>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null contract ID returns boolean false rather than a string.
            if (value == null)
            {
                return false;
            }

            // The value's ToString form is the lookup ID. An unknown contract gives null and falls
            // through to the empty string.
            CATSBizManager_CSharp.Commodity lxdmM = CATSBizManager_CSharp.CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(value.ToString());

            if (lxdmM != null)
            {
                if (lxdmM.m_strCommodityType == CATSBizBase.COM_TYPE_STOCK
                    && (lxdmM.m_strCommoditySubType == CATSBizBase.COM_SUBTYPE_KCB
                    || lxdmM.m_strCommoditySubType == CATSBizBase.COM_SUBTYPE_BTSG
                    || lxdmM.m_strCommoditySubType == CATSBizBase.COM_SUBTYPE_KCBCDR))
                {
                    if (!string.IsNullOrEmpty(lxdmM.m_strExt))
                    {
                        // Only the presence of each key in the parsed ';'- and ':'-separated text
                        // matters, not its value.
                        Dictionary<string, string> _exts = CATSBizBase.StringToDic(lxdmM.m_strExt, ";", ":");
                        if (_exts.Count > 0)
                        {
                            // KCCZCCL is tested first, so when both keys are present Res_Becoming1
                            // wins.
                            if (_exts.ContainsKey("KCCZCCL"))
                            {
                                return ResourcesHelper.GetResource("Res_Becoming1");
                            }
                            if (_exts.ContainsKey("KCCZCZL"))
                            {
                                return ResourcesHelper.GetResource("Res_Become");
                            }
                        }
                    }
                }
            }

            return string.Empty;
        }

        public object ConvertBack(object value, Type targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
