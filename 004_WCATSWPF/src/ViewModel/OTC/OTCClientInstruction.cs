/*
 * Plain data holder for one client instruction. It carries the instruction type, order identity,
 * account, symbol, quantity, price, side, order type and parameters, plus algo settings such as
 * the time window and participation and exposure limits.
 */
using Newtonsoft.Json;
using System.Web;
using WCATSWPF.ViewModel;
using CATSBizManager_CSharp;

namespace WCATSWPF.ViewModel.OTC
{
    public class OTCClientInstruction
    {
        //C.Cancel 修改, O.Order下单
        public const char TYPE_ORDER = 'O';
        public const char TYPE_CANCEL_ORDER = 'C';

        public char InstructionType { get; set; }
        public string OrderNo { get; set; }
        public string ClientId { get; set; }
        public string AcctType { get; set; }

        public string Acct {  get; set; }
        public string Symbol { get; set; }
        public int Qty { get; set; }
        public double Price { get; set; }
        public string Tradeside { get; set; }
        public string OrderType { get; set; }
        public string OrderParam { get; set; }

        public string ClientRemark {  get; set; }

        public string AlgoType { get; set; }
        public string StartTime{ get; set; }
        public string EndTime { get; set; }

        /// <summary>
        /// Nullable, so an algo limit can be left unset, which is different from zero.
        /// </summary>
        public int? FollowUpRatio { get; set; }

        public int? MaximumParticipateRate { get; set; }

        public int? ExposedQuantity { get; set; }

        public int? MinimumParticipateRate { get; set; }

        public string SubContractID { get; set; }
    }
}
