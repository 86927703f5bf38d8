/*
 * Client-side cancel request that extends TradeCancelItem with a client ID, order number, error
 * message and remark. Each of these raises a property-change notification only when its value
 * actually changes.
 */
using System;

namespace WCATSWPF.ViewModel.Trade.ClientTrade
{
    public class ClientCancel : TradeCancelItem, IClientOrder
    {
        private string _ClientId;
        public string ClientId
        {
            get => _ClientId;
            set
            {
                // Assigning the same string again raises no event; the other setters follow the
                // same pattern.
                if (_ClientId != value)
                {
                    _ClientId = value;
                    OnPropertyChanged(nameof(ClientId));
                }
            }
        }

        private string _OrderNo;
        public string OrderNo
        {
            get => _OrderNo;
            set
            {
                if (_OrderNo != value)
                {
                    _OrderNo = value;
                    OnPropertyChanged(nameof(OrderNo));
                }
            }
        }

        private string _ErrorMsg;
        public string ErrorMsg
        {
            get => _ErrorMsg;
            set
            {
                if (_ErrorMsg != value)
                {
                    _ErrorMsg = value;
                    OnPropertyChanged(nameof(ErrorMsg));
                }
            }
        }

        private string _ClientRemark;
        public string ClientRemark
        {
            get => _ClientRemark;
            set
            {
                if (_ClientRemark != value)
                {
                    _ClientRemark = value;
                    OnPropertyChanged(nameof(ClientRemark));
                }
            }
        }
        public DateTime Time { get; set; }//父单的数据不带Time字段

        /// <summary>
        /// ClientId is set through its property, so a change notification is raised during
        /// construction.
        /// </summary>
        public ClientCancel(string clientId)
        {
            this.ClientId = clientId;
        }

        /// <summary>
        /// Builds a one-line description in which null text fields print as empty strings, e.g. a
        /// missing OrderNo yields "OrderNo:,".
        /// </summary>
        public override string ToString()
        {
            return $"ClientID:{ClientId},AcctType:{AcctType},Acct:{Acct},OrderNoToCancel:{(OrderNoToCancel != null ? OrderNoToCancel : string.Empty)},OrderNo:{(OrderNo != null ? OrderNo : string.Empty)},ErrMsg:{(ErrorMsg != null ? ErrorMsg : string.Empty)},ClientRemark{(ClientRemark != null ? ClientRemark : string.Empty)}";
        }
    }
}
