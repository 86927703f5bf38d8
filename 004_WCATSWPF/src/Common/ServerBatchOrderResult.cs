/*
 * Holds the results a server returns for single and batched order requests. ServerResult pairs a
 * success flag with a message, and Check turns a failure into an exception. A batch counts as
 * successful when its result list is non-empty. The slice subclass adds the count, offset and
 * orders of one part of a split batch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WCATSWPF.ViewModel;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.Common
{
    public class ServerResult
    {
        public bool IsSuccess { get; set; }
        public string? Msg { get; set; }

        public void Check()
        {
            if (!IsSuccess)
            {
                throw new Exception(Msg);
            }
        }

        public override string ToString()
        {
            return $"{(IsSuccess ? ResourcesHelper.GetResource("Res_Success") : ResourcesHelper.GetResource("Res_Failed"))}:{Msg}";
        }
    }

    public class ServerBatchOrderResult
    {
        public List<ServerResult>? Results;

        public string? BatchNo { get; set; }

        internal void CheckResults()
        {
            if (!IsSuccess)
            {
               throw new Exception(ResourcesHelper.GetResource("Res_ErrorInReturnResult"));
            }
        }

        public bool IsSuccess
        {
            get
            {
                // The IsSuccess of individual entries is not examined, and a null or empty list
                // counts as failure.
                return Results != null && Results.Count > 0;
            }
        }

        public override string ToString()
        {
            return Results != null ? string.Join(",", Results.Select(p => $"{p }")) : "";
        }
    }

    /// <summary>
    /// 拆分服务器提交批量订单结果
    /// </summary>
    public class ServerSliceBatchOrderResult : ServerBatchOrderResult
    {
        public int Count { get; set; }
        public int Offset { get; set; }
        public IList<OrderParamViewModel> Orders { get; internal set; }
    }
}
