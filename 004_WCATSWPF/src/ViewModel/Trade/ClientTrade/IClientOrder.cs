/*
 * Common client order fields: the timestamp, error message, order number, client id and client
 * remark.
 */
using System;

namespace WCATSWPF.ViewModel.Trade.ClientTrade
{
    public interface IClientOrder
    {
        DateTime Time { get; set; }

        string ErrorMsg { get; set; }

        string OrderNo { get; set; }

        string ClientId { get; set; }

        string ClientRemark { get; set; }
    }
}
