using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CATSBizManager_CSharp;
using Google.FlatBuffers;
using zentevia;

namespace WCATSWPF.CATSAdapter
{
    /// <summary>
    /// One row of a business query's answer: its columns by name.
    /// </summary>
    public class BizQueryRow
    {
        public Dictionary<string, string> AstColSet { get; } = new Dictionary<string, string>();
    }

    /// <summary>
    /// The answer of a business query: its code and message and the rows (nCount of them).
    /// </summary>
    public class BizQueryResult
    {
        public int nRetCode;
        public string sErrorMsg;
        public int nCount;
        public List<BizQueryRow> retDataset = new List<BizQueryRow>();
    }

    public static class CATSBizQuery
    {
        /// <summary>
        /// A business query by type and service (e.g. "ZENTEVIA", "QryDirectTradeComapctInfo"):
        /// the parameters go as the columns of one zentevia row (header and input alike, as the
        /// other NewZZSvc requests send them) to the request "type_service"; each output row of the
        /// answer comes back as its columns by name.
        /// </summary>
        public static async Task<BizQueryResult> Query(this CATSBizManager bizMng, string bizType, string bizSvcType, CATSBizManager.BizParam param)
        {
            var result = new BizQueryResult();
            var builder = new FlatBufferBuilder(1024);
            var cols = new List<Offset<ColVal>>();
            foreach (var kv in param.Params)
            {
                cols.Add(ColVal.CreateColVal(builder, builder.CreateString(kv.Key), builder.CreateString(kv.Value ?? "")));
            }
            var headerRow = Row.CreateRow(builder, 0, Row.CreateAstColValVector(builder, cols.ToArray()));
            var inputRow = Row.CreateRow(builder, 0, Row.CreateAstColValVector(builder, cols.ToArray()));
            var request = Request.CreateRequest(builder, builder.CreateString(bizSvcType), headerRow, inputRow);
            var rootData = RootData.CreateRootData(builder, TransData.Request, request.Value);
            builder.Finish(rootData.Value);
            var requestStr = Convert.ToBase64String(builder.DataBuffer.ToSizedArray());

            var retData = await CATSUtilityAdapter.QueryFlatBuffer($"{bizType}_{bizSvcType}", requestStr, bizMng);
            if (retData.nRetCode != 0)
            {
                result.nRetCode = retData.nRetCode;
                result.sErrorMsg = retData.sErrorMsg;
                return result;
            }

            var respData = RootData.GetRootAsRootData(retData.retVal);
            if (respData.StDataType != TransData.Response)
            {
                result.nRetCode = CRetCodeType.e_return_fail;
                result.sErrorMsg = $"{bizType}_{bizSvcType}: the answer is no Response";
                return result;
            }
            var resp = respData.StData<Response>().Value;
            result.nRetCode = resp.IRetCode;
            result.sErrorMsg = resp.SzErrInfo;
            if (resp.IRetCode != 0)
            {
                return result;
            }
            for (int i = 0; i < resp.AstOutputLength; i++)
            {
                var row = resp.AstOutput(i).Value;
                var bizRow = new BizQueryRow();
                for (int j = 0; j < row.AstColValLength; j++)
                {
                    var col = row.AstColVal(j).Value;
                    bizRow.AstColSet[col.SzColName ?? ""] = col.SzColValue;
                }
                result.retDataset.Add(bizRow);
            }
            result.nCount = result.retDataset.Count;
            return result;
        }
    }
}
