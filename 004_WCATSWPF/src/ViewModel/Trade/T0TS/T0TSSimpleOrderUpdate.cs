/*
 * Holds the progress of one order (quantity, order number, filled quantity and amount, and order
 * and last-change times) on top of the T0TSFee base, and can copy itself.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using CATSBizManager_CSharp;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Trade.T0TS
{
    public class T0TSSimpleOrderUpdate : T0TSFee
    {
        /// <summary>
        /// ÏÂµ¥Á¿
        /// </summary>
        public int m_nOrderQty = 0;

        // ¶¨µ¥ºÅ
        public String m_strOrderNo;

        // ³É½»Á¿
        public int m_nFilledQty = 0;

        // ³É½»½ð¶î
        public Double m_dblFilledAmount = 0;

        // Ê±¼ä
        public DateTime m_OrderTime;

        // ×îºó±ä¶¯Ê±¼ä
        public DateTime m_LastTime;

        /// <summary>
        /// MemberwiseClone makes a shallow copy: value fields are duplicated, and reference-type
        /// fields share the same objects.
        /// </summary>
        public T0TSSimpleOrderUpdate DeepClone()
        {
            return MemberwiseClone() as T0TSSimpleOrderUpdate;
        }
    }
}
