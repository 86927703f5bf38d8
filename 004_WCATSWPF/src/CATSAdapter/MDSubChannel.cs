/*
 * Subscribes and unsubscribes market data one symbol per request through the CATS market-data
 * manager, tagging each request with the next id from GlobalHelper. Outcomes come back only as log
 * lines, plus a local alert when a subscription is refused. A CATSBizException thrown by the call
 * is logged at Debug level and swallowed. The batch methods repeat the single-symbol call for each
 * entry.
 */
using CATSBizManager_CSharp;
using System.Collections.Generic;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Other;

namespace WCATSWPF.CATSAdapter
{
    using Const = WCATSWPF.Const;

    public class MDSubChannel : IMDChannel
    {
        public void SubMD(string symbol)
        {
            try
            {
                long reqId = GlobalHelper.GetInstance().GetNextID();
                // The market data itself goes to
                // CATSAsyncCallbackHandler.BizSubMarketDataCallback; this lambda only reports
                // whether the subscription request succeeded.
                CATSBizManager.GetInstance().GetCatsMDManager().SubMarketData(symbol, CATSAsyncCallbackHandler.BizSubMarketDataCallback, (CRetVal<int> retVal) =>
                {
                    if (retVal.nRetCode == 0)
                    {
                        WHelper.AppendEventLog(Const.LogLevel.Debug, "SubMarketDataSuccessed:{0}：{1}", symbol, retVal.sErrorMsg);
                    }
                    else
                    {
                        WHelper.AppendEventLog(Const.LogLevel.Debug, "SubMarketDataFailed:{0}:{1}", symbol, retVal.sErrorMsg);
                        ClientAlertManager.Singleton.AppendLocalAlert(ResourcesHelper.GetResource("Res_SubMarketDataFailed", WordsType.WORDS_TYPE_AFX_WORDS) + retVal.sErrorMsg);
                    }

                }, reqId);
            }
            catch (CATSBizException ex)
            {
                WHelper.AppendEventLog(Const.LogLevel.Debug, "SubMarketDataFailed:{0}:{1}", symbol, ex.ErrorMsg);
            }

        }

        public void BatchSubMD(List<string> symbols)
        {
            if(symbols == null || symbols.Count == 0)
            {
                return;
            }
            // Each symbol is its own request. Because SubMD catches CATSBizException, such a
            // failure on one symbol does not stop the rest. A null or empty list does nothing.
            symbols.ForEach(x => SubMD(x));
        }

        public void UnsubMD(string symbol)
        {
            try
            {
                long reqId = GlobalHelper.GetInstance().GetNextID();
                // Unsubscribe failures are only logged, with no alert to the user.
                CATSBizManager.GetInstance().GetCatsMDManager().UnSubMarketData(symbol, (x) =>
                {
                    if (x.nRetCode == 0)
                    {
                        WHelper.AppendEventLog(Const.LogLevel.Debug, "UnSubMarketDataSuccessed:{0}：{1}", symbol, x.sErrorMsg);
                    }
                    else
                    {
                        WHelper.AppendEventLog(Const.LogLevel.Debug, "UnSubMarketDataFailed:{0}:{1}", symbol, x.sErrorMsg);
                    }
                }, reqId);
            }
            catch (CATSBizException ex)
            {
                WHelper.AppendEventLog(Const.LogLevel.Debug, "UnSubMarketDataFailed:{0}:{1}", symbol, ex.ErrorMsg);
            }
        }

        public void BatchUnsubMD(List<string> symbols)
        {
            if (symbols == null || symbols.Count == 0)
            {
                return;
            }
            symbols.ForEach(x => UnsubMD(x));
        }
    }
}
