/*
 * Holds five settable string properties: order date, order time, client id, node id and write
 * time. It has no logic or validation.
 */
using CATSBizManager_CSharp;
using System.Windows;
using System.Windows.Controls;
using MessageBoxUtils;
using WCATSWPF.Helper;
using System.Security.Cryptography;


namespace WCATSWPF.ViewModel.Trade.ClientTrade
{
    public  class OrderedIdInfo
    {
        public string OrderDate { get; set; }
        public string OrderTime { get; set; }
        public string ClientId { get; set; }
        public string NodeId { get; set; }
        public string WriteTime { get; set; }
    }
}
