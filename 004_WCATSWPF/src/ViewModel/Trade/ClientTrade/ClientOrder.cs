/*
 * A bindable client order that adds a client id, order number, error message, remark and time to
 * the fields inherited from BaseOrderViewModel. ClientInstructionUtils.TranslateToOrder fills it
 * from an instruction, and ToString renders it as a single log line.
 */
using System;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Trade.ClientTrade
{
    public class ClientOrder : BaseOrderViewModel, IClientOrder
    {
        private string _ClientId;
        public string ClientId
        {
            get
            {
                return this._ClientId;
            }
            set
            {
                // OnPropertyChanged is raised only when the string value differs, so assigning the
                // same id again sends no notification. OrderNo, ErrorMsg and ClientRemark use the
                // same guard.
                if (this._ClientId != value)
                {
                    this._ClientId = value;
                    this.OnPropertyChanged("ClientId");
                }

            }
        }

        public ClientOrder(string clientId)
        {
            // Assigns through the property setter, so a change notification fires during
            // construction whenever clientId is not null.
            this.ClientId = clientId;
        }

        private string _OrderNo;
        public string OrderNo
        {
            get
            {
                return this._OrderNo;
            }
            set
            {
                if (this._OrderNo != value)
                {
                    this._OrderNo = value;
                    this.OnPropertyChanged("OrderNo");
                }

            }
        }

        private string _ErrorMsg;
        public string ErrorMsg
        {
            get
            {
                return this._ErrorMsg;
            }
            set
            {
                if (this._ErrorMsg != value)
                {
                    this._ErrorMsg = value;
                    this.OnPropertyChanged("ErrorMsg");
                }
            }
        }

        private string _ClientRemark;
        public string ClientRemark
        {
            get
            {
                return this._ClientRemark;
            }
            set
            {
                if (this._ClientRemark != value)
                {
                    this._ClientRemark = value;
                    this.OnPropertyChanged("ClientRemark");
                }
            }
        }

        /// <summary>
        /// A plain auto-property: unlike the properties above, it raises no change notification, so
        /// bound views will not see later changes to it.
        /// </summary>
        public DateTime Time { get; set; }
        public override string ToString()
        {
            // Null values among ClientId, Symbol, TradeSide, PriceType and ErrorMsg are replaced
            // with empty text. string.Format also renders a null argument as empty, so a null
            // AcctType or Account prints the same way.
            return string.Format("ClientId:{0},AcctType:{1},Acct:{2},Symbol:{3},TradeSide:{4},PriceType:{5},Price:{6},Qty:{7},ErrMsg:{8}",
                ClientId != null ? ClientId : string.Empty, AcctType, Account, Symbol != null ? Symbol : string.Empty, TradeSide != null ? TradeSide : string.Empty,
                PriceType != null ? PriceType : string.Empty, PriceValue, AmountValue, ErrorMsg != null ? ErrorMsg : string.Empty);
        }
    }
}
