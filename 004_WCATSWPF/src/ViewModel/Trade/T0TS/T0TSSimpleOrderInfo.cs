using System;

namespace WCATSWPF.ViewModel.Trade.T0TS
{
    /// <summary>
    /// Plain holder for one submitted order and the order screen that placed it.
    /// </summary>
    class T0TSSimpleOrderInfo
    {
        /// <summary>
        /// Ö÷Òª²¦µ¥½çÃæ¶ÔÏó
        /// </summary>
        public T0TSOrderViewModel HostOrderViewModel { get; set; }
        /// <summary>
        /// ÏÂµ¥Á¿
        /// </summary>
        public int OrderQty { get; set; }
        /// <summary>
        /// ÏÂµ¥¼Û
        /// </summary>
        public double OrderPrice { get; set; } = 0.0;

        /// <summary>
        /// ÏÂµ¥Ê±¼ä
        /// </summary>
        public DateTime SubmitTime { get; set; } = DateTime.MinValue;
        /// <summary>
        /// ½»Ò×ÕËºÅ
        /// </summary>
        public string Acct { get; set; } = string.Empty;
        /// <summary>
        /// ½»Ò××ÊÔ´Àà±ð
        /// </summary>
        public string AcctType { get; set; } = string.Empty;
        /// <summary>
        /// ºÏÔ¼×éºÏÖÐÒ»¸öºÏÔ¼µÄ´úÂë
        /// </summary>
        public string Symbol { get; set; } = string.Empty;
        /// <summary>
        /// ÏÂµ¥·½Ïò
        /// </summary>
        public string TradeSide { get; set; } = string.Empty;
        /// <summary>
        /// ¶¨µ¥ºÅ
        /// </summary>
        public string OrderNo { get; set; } = string.Empty;
        /// <summary>
        /// ¶¨µ¥´¦ÀíÍê±Ï£ºtrueÍê±Ï¡¢falseÃ»´¦ÀíÍê±Ï
        /// </summary>
        public Boolean IsOrderComplete { get; set; } = false;

        public T0TSSimpleOrderInfo()
        {
            
        }
    }
}
