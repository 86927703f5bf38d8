/*
 * Wraps the option-pricing, strategy, hedging, portfolio and option-combination requests of the
 * CATSAPI layer, and caches pushed account publish data. Most request methods run one sequence on
 * the handle from bizManager.GetHandle(): BizBeforeExecCheck, a Prepare call, SetCatsAcct, the
 * parameters, an id from GetNextSequence, a TS_Notify_t callback that reads the result set, then
 * Execute, with BizAfterExecCheck called only when Execute returns non-zero. Results reach the
 * caller only through the supplied callback, as a CRetVal carrying the id, the caller's arg, the
 * code and the message. Pushed data enters through AccountPublishDataNotify, is merged per type
 * under a lock, and goes on to handlers registered by SubAccountPublishData.
 */
using System;
using System.Collections.Generic;
using CATSAPI_CSharp;

namespace CATSBizManager_CSharp
{
    // 期权定价
    public class CCatsOptionManager : CATSBizBase
    {
        /// <summary>
        /// The holder gets the same bizManager that is passed to the base class;
        /// SubAccountPublishData and ReSubAllTopic both act through it.
        /// </summary>
        public CCatsOptionManager(CATSBizManager bizManager) 
            : base(bizManager)
        {
            _AccountPublishDataHolder = new CCATSBizAccountPublishDataHolder(bizManager);
        }

        /// <summary>
        /// Subscription state for account publish data. SubAccountPublishData adds a local handler
        /// only when this holder's subscribe call returns 0, and ReSubAllTopic forwards to it.
        /// </summary>
        private CCATSBizAccountPublishDataHolder _AccountPublishDataHolder;

        /// <summary>
        /// Guards only _AccountPublishDataMap; the event is raised after this lock is released.
        /// </summary>
        private object _AccountPublishDataMutex = new object();
        /// <summary>
        /// Latest publish data keyed by m_sType, one entry per type. AccountPublishDataNotify
        /// merges into it in place, and GetAccountPublishData hands out DeepClone results of its
        /// entries.
        /// </summary>
        private Dictionary<string, AccountPublishData> _AccountPublishDataMap = new Dictionary<string, AccountPublishData>();
        /// <summary>
        /// Multicast list of subscriber handlers. SubAccountPublishData adds each distinct delegate
        /// at most once, and nothing in this class removes one.
        /// </summary>
        private event T_CatsPubNotify<List<AccountPublishData>> _AccountPublishDataEvent;
        /// <summary>
        /// Merges a pushed batch into the cache, then passes the batch as received to the
        /// subscribers. For a type already cached, the message is replaced and each incoming key
        /// overwrites or adds to the cached key/value map; cached keys missing from the incoming
        /// item are kept. Example: cached {a=1,b=2}, incoming {b=3,c=4} gives {a=1,b=3,c=4} with
        /// the new message.
        /// </summary>
        internal void AccountPublishDataNotify(List<AccountPublishData> datas)
        {
            lock (_AccountPublishDataMutex)
            {
                foreach (var item in datas)
                {
                    AccountPublishData area = null;
                    // Lookup is by m_sType only. Two items with the same type in one batch
                    // therefore end up as a single cache entry, the second merged into the first.
                    if (_AccountPublishDataMap.TryGetValue(item.m_sType, out area))
                    {
                        area.m_sMsg = item.m_sMsg;
                        foreach (var kv in item.m_vKeyValues)
                            area.m_vKeyValues[kv.Key] = kv.Value;
                    }
                    else
                    {
                        // A new type stores the incoming object itself, not a copy, so later
                        // merges for that type change this same object, which is also an element
                        // of the datas list given to the handlers.
                        _AccountPublishDataMap[item.m_sType] = item;
                    }
                }
            }

            // Handlers run outside the lock, so the mutex is not held while their code executes.
            // An exception from any handler is logged and not rethrown; because the multicast
            // delegate is invoked directly, a throwing handler also stops the handlers after it
            // for this batch.
            if (_AccountPublishDataEvent != null)
            {
                try
                {
                    _AccountPublishDataEvent(datas);
                }
                catch (Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }
            }
        }

        /// <summary>
        /// Returns copies of cached publish data: every cached type when sType is null or empty,
        /// otherwise at most the one entry for that type. An unknown type yields an empty list,
        /// never null.
        /// </summary>
        public List<AccountPublishData> GetAccountPublishData(string sType)
        {
            List<AccountPublishData> ret = new List<AccountPublishData>();
            lock (_AccountPublishDataMutex)
            {
                // Null and empty string both select the whole cache, so a real type with an empty
                // name can't be requested alone.
                if (sType == null || sType.Length == 0)
                {
                    foreach (var kv in _AccountPublishDataMap)
                    {
                        // DeepClone runs while the lock is held, so each copy reflects one
                        // consistent state of its entry with respect to AccountPublishDataNotify.
                        ret.Add(kv.Value.DeepClone());
                    }
                }
                else
                {
                    AccountPublishData data = null;
                    if (_AccountPublishDataMap.TryGetValue(sType, out data))
                    {
                        ret.Add(data.DeepClone());
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Requests OMM model data with no input beyond the CATS account. The returned id from
        /// GetNextSequence is also stored in retVal.nId so the caller can match the callback to the
        /// call; arg is stored in retVal.arg and also passed to Execute as an IntPtr.
        /// </summary>
        public long QueryOMMModelData(T_CatsBizNotify<OMMModelData> pAnsCB, long arg)
        {
            BizBeforeExecCheck();
            // In each API request here Prepare comes first, then SetCatsAcct, then any parameters;
            // new parameters belong after SetCatsAcct.
            CATSAPI_CSharp.CATSAPI_Option.CATSAPI_Prepare_QueryOMMModelData(bizManager.GetHandle());
            bizManager.SetCatsAcct();

            long rid = bizManager.GetNextSequence();
            // Placeholder response: the callback replaces it only when nRetCode is 0, so a failed
            // call delivers this empty object rather than null.
            OMMModelData respField = new OMMModelData();
            // retVal is captured by the callback closure, so the callback writes its results into
            // this same object before passing it to pAnsCB.
            CRetVal<OMMModelData> retVal = new CRetVal<OMMModelData>();
            retVal.nId = rid;
            retVal.retVal = respField;
            retVal.arg = arg;

            ///回调函数
            CATSAPI_CSharp.TS_Notify_t cb = (IntPtr x) =>
            {
                // The callback ignores its IntPtr argument and reads everything back from the
                // shared handle, starting with the last error.
                int nRetCode = 0;
                string sErrMsg = "";
                // A non-zero code skips all result parsing; the code and message are still
                // forwarded to pAnsCB.
                nRetCode = CATSAPI_CSharp.CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrMsg);

                if (nRetCode == 0)
                {
                    ///获取返回值

                    OMMModelData _respField = new OMMModelData();
                    //ELEMENT OMMInstrument
                    CATSAPI_CSharp.CATSAPI_Option.CATSAPI_Fetch_QueryOMMModelDataResult_OmmInstruments(bizManager.GetHandle());
                    // Each Fetch call selects one sub-result, and GetNext returning 0 means a row
                    // is positioned for the field getters; the loop ends at the first non-zero.
                    // Sections are read in the order instruments, underlyings, models, and an
                    // empty section leaves its list empty.
                    while (CATSAPI_CSharp.CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        // A fresh OMMInstrument per row keeps the list entries independent of each
                        // other.
                        OMMInstrument m_vOMMInstruments = new OMMInstrument();
                        CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "exchange", out m_vOMMInstruments.m_sExchange);
                        CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "optionCode", out m_vOMMInstruments.m_sOptionCode);
                        CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "underling", out m_vOMMInstruments.m_sUnderling);
                        // strikePrice is the only numeric column of an instrument row; the rest
                        // are read as strings, expiryDate included.
                        CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "strikePrice", ref m_vOMMInstruments.m_dblStrikePrice);
                        CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "expiryDate", out m_vOMMInstruments.m_sExpiryDate);
                        CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "maturityMonthYear", out m_vOMMInstruments.m_sMaturityMonthYear);
                        CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "underlyingInstrumentId", out m_vOMMInstruments.m_sUnderlyingInstrumentId);
                        _respField.m_vOMMInstruments.Add(m_vOMMInstruments);
                    }
                    //ELEMENT Underlings
                    CATSAPI_CSharp.CATSAPI_Option.CATSAPI_Fetch_QueryOMMModelDataResult_Underlings(bizManager.GetHandle());
                    while (CATSAPI_CSharp.CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        string m_vUnderlings;
                        // Underlying and model rows carry a single "value" column each, collected
                        // as plain strings.
                        CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "value", out m_vUnderlings);
                        _respField.m_vUnderlings.Add(m_vUnderlings);
                    }
                    //ELEMENT Models
                    CATSAPI_CSharp.CATSAPI_Option.CATSAPI_Fetch_QueryOMMModelDataResult_Models(bizManager.GetHandle());
                    while (CATSAPI_CSharp.CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        string m_vModels;
                        CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "value", out m_vModels);
                        _respField.m_vModels.Add(m_vModels);
                    }

                    // Only on success does the object built here replace the placeholder set
                    // before Execute.
                    retVal.retVal = _respField;
                }

                // Code and message are set for both outcomes; on success the code is 0 and the
                // message is whatever GetLastError returned.
                retVal.nRetCode = nRetCode;
                retVal.sErrorMsg = sErrMsg;

                try
                {
                    // Exceptions from the caller's handler are caught and logged so they do not
                    // propagate out of the callback.
                    pAnsCB(retVal);
                }
                catch (Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }
            };


            // cb is handed to the CATSAPI layer here. A non-zero Execute result leads to
            // BizAfterExecCheck, yet rid is returned either way, so receiving an id does not by
            // itself show that the request was accepted.
            if (CATSAPI_CSharp.CATSAPI_Option.CATSAPI_Execute_QueryOMMModelData(bizManager.GetHandle(), cb, (IntPtr)arg) != 0)
            {
                BizAfterExecCheck();
            }

            return rid;

        }
        /// <summary>
        /// Sends a wing-curve query for one underlying. Scalar filters go in as named params, and
        /// each OptionParam in field.m_vParams becomes one group param; an empty list sends no
        /// groups.
        /// </summary>
        public long QueryWingCurve(QueryWingCurveReqField field, T_CatsBizNotify<QueryWingCurveRespField> pAnsCB, long arg)
        {
            BizBeforeExecCheck();
            CATSAPI_CSharp.CATSAPI_Option.CATSAPI_Prepare_QueryWingCurve(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            //prepare param
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "expiriesWithoutParams", field.m_sExpiriesWithoutParams);
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "expiriesWithParams", field.m_sExpiriesWithParams);
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "underlying", field.m_sUnderlying);
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "priceOption", field.m_sPriceOption);
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "putCall", field.m_sPutCall);
            // field.m_vParams must be non-null, since foreach dereferences it.
            foreach (var param in field.m_vParams)
            {
                // Packs one parameter set into a single semicolon-separated key=value string with
                // thirteen keys in fixed order, the last two spelled "Ref" and "ATM". Example:
                // DC=0.1 and DSM=0.2 start it as "dc=0.1;dsm=0.2;". Interpolation formats the
                // doubles with the current culture.
                string strParam = $"dc={param.m_dblDC};dsm={param.m_dblDSM};uc={param.m_dblUC};usm={param.m_dblUSM};vr={param.m_dblVR};sr={param.m_dblSR};pc={param.m_dblPC};cc={param.m_dblCC};vcr={param.m_dblVCR};scr={param.m_dblSCR};ssr={param.m_dblSSR};Ref={param.m_dblREF};ATM={param.m_dblATM}";
                CATSAPI_CSharp.CATSAPI.CATSAPI_SetGroupParam(bizManager.GetHandle(), strParam);
            }

            // The sequence id is drawn only after all parameters are set, just before the callback
            // and Execute.
            long rid = bizManager.GetNextSequence();
            // Empty placeholder returned to the caller when the query fails.
            QueryWingCurveRespField respField = new QueryWingCurveRespField();
            CRetVal<QueryWingCurveRespField> retVal = new CRetVal<QueryWingCurveRespField>();
            retVal.nId = rid;
            retVal.retVal = respField;
            retVal.arg = arg;

            ///回调函数
            CATSAPI_CSharp.TS_Notify_t cb = (IntPtr x) =>
            {
                int nRetCode = 0;
                string sErrMsg = "";

                // Parsing below runs only when this code is 0.
                nRetCode = CATSAPI_CSharp.CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrMsg);

                if (nRetCode == 0)
                {
                    ///获取返回值

                    QueryWingCurveRespField _respField = new QueryWingCurveRespField();
                    // Header fields are read right after this Fetch without a GetNext call, unlike
                    // the row sets that follow.
                    CATSAPI_CSharp.CATSAPI_Option.CATSAPI_Fetch_QueryWingCurveResult(bizManager.GetHandle());
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "expiriesWithoutParams", out _respField.m_sExpiriesWithoutParams);
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "expiriesWithParams", out _respField.m_sExpiriesWithParams);
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "underlying", out _respField.m_sUnderlying);
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "priceOption", out _respField.m_sPriceOption);
                    // dataSize is the only integer header field; the *RecNo fields are read as
                    // strings.
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "dataSize", ref _respField.m_nDataSize);
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "curveRecNo", out _respField.m_sCurveRecNo);
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "bidVolRecNo", out _respField.m_sBidVolRecNo);
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "askVolRecNo", out _respField.m_sAskVolRecNo);
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "currentStrikeVolRecNo", out _respField.m_sCurrentStrikeVolRecNo);
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "marketStrikeVolRecNo", out _respField.m_sMarketStrikeVolRecNo);
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "greeksRecNo", out _respField.m_sGreeksRecNo);

                    //ELEMENT bidVol
                    CATSAPI_CSharp.CATSAPI_Option.CATSAPI_Fetch_QueryWingCurveResult_BidVols(bizManager.GetHandle());
                    // Seven row sets follow in the order bid vols, ask vols, current strike vols,
                    // market strike vols, greeks, params, curves; each loop stops at the first
                    // non-zero GetNext.
                    while (CATSAPI_CSharp.CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        PriceVols m_vBidVols = new PriceVols();
                        // Bid and ask rows are x/y pairs stored as PriceVols.
                        CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "x", ref m_vBidVols.m_dblX);
                        CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "y", ref m_vBidVols.m_dblY);
                        _respField.m_vBidVols.Add(m_vBidVols);
                    }
                    //ELEMENT askVol
                    CATSAPI_CSharp.CATSAPI_Option.CATSAPI_Fetch_QueryWingCurveResult_AskVols(bizManager.GetHandle());
                    while (CATSAPI_CSharp.CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        PriceVols m_vAskVols = new PriceVols();
                        CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "x", ref m_vAskVols.m_dblX);
                        CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "y", ref m_vAskVols.m_dblY);
                        _respField.m_vAskVols.Add(m_vAskVols);
                    }
                    //ELEMENT currentStrikeVol
                    CATSAPI_CSharp.CATSAPI_Option.CATSAPI_Fetch_QueryWingCurveResult_CurrentStrikeVols(bizManager.GetHandle());
                    while (CATSAPI_CSharp.CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        OptionStrikeVol m_vCurrentStrikeVolRecNo = new OptionStrikeVol();
                        // Current and market strike-vol rows share the OptionStrikeVol shape
                        // (strike, vol) but go to separate lists.
                        CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "strike", ref m_vCurrentStrikeVolRecNo.m_dblStrike);
                        CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "vol", ref m_vCurrentStrikeVolRecNo.m_dblVol);
                        _respField.m_vCurrentStrikeVolRecNo.Add(m_vCurrentStrikeVolRecNo);
                    }
                    //ELEMENT marketStrikeVol
                    CATSAPI_CSharp.CATSAPI_Option.CATSAPI_Fetch_QueryWingCurveResult_MarketStrikeVols(bizManager.GetHandle());
                    while (CATSAPI_CSharp.CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        OptionStrikeVol m_vMarketStrikeVolRecNo = new OptionStrikeVol();
                        CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "strike", ref m_vMarketStrikeVolRecNo.m_dblStrike);
                        CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "vol", ref m_vMarketStrikeVolRecNo.m_dblVol);
                        _respField.m_vMarketStrikeVolRecNo.Add(m_vMarketStrikeVolRecNo);
                    }
                    //ELEMENT greek
                    CATSAPI_CSharp.CATSAPI_Option.CATSAPI_Fetch_QueryWingCurveResult_Greeks(bizManager.GetHandle());
                    while (CATSAPI_CSharp.CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        OptionGreek m_vGreeks = new OptionGreek();
                        // Only strike and vega are read for each greek row.
                        CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "strike", ref m_vGreeks.m_dblStrike);
                        CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "vega", ref m_vGreeks.m_dblVega);
                        _respField.m_vGreeks.Add(m_vGreeks);
                    }
                    //ELEMENT params
                    CATSAPI_CSharp.CATSAPI_Option.CATSAPI_Fetch_QueryWingCurveResult_Params(bizManager.GetHandle());
                    while (CATSAPI_CSharp.CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        OptionParam m_vParams = new OptionParam();
                        // Parameter rows use the same thirteen column names as the group params
                        // sent by this method, so a returned set has the same shape as one sent.
                        CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "dc", ref m_vParams.m_dblDC);
                        CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "dsm", ref m_vParams.m_dblDSM);
                        CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "uc", ref m_vParams.m_dblUC);
                        CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "usm", ref m_vParams.m_dblUSM);
                        CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "vr", ref m_vParams.m_dblVR);
                        CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "sr", ref m_vParams.m_dblSR);
                        CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "pc", ref m_vParams.m_dblPC);
                        CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "cc", ref m_vParams.m_dblCC);
                        CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "vcr", ref m_vParams.m_dblVCR);
                        CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "scr", ref m_vParams.m_dblSCR);
                        CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "ssr", ref m_vParams.m_dblSSR);
                        CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "Ref", ref m_vParams.m_dblREF);
                        CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "ATM", ref m_vParams.m_dblATM);
                        _respField.m_vParams.Add(m_vParams);
                    }
                    //ELEMENT curve
                    CATSAPI_CSharp.CATSAPI_Option.CATSAPI_Fetch_QueryWingCurveResult_Curves(bizManager.GetHandle());
                    while (CATSAPI_CSharp.CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        OptionCurve m_vCurves = new OptionCurve();
                        // Curve points are read as x/y pairs into OptionCurve.
                        CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "x", ref m_vCurves.m_dblX);
                        CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "y", ref m_vCurves.m_dblY);
                        _respField.m_vCurves.Add(m_vCurves);
                    }

                    // The filled response replaces the placeholder only on the success path.
                    retVal.retVal = _respField;
                }

                retVal.nRetCode = nRetCode;
                retVal.sErrorMsg = sErrMsg;

                try
                {
                    // pAnsCB always receives retVal, with either parsed data or the placeholder
                    // and an error code.
                    pAnsCB(retVal);
                }
                catch (Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }
            };


            // As in QueryOMMModelData, arg goes to Execute as an IntPtr and the id is returned
            // whatever Execute reports.
            if (CATSAPI_CSharp.CATSAPI_Option.CATSAPI_Execute_QueryWingCurve(bizManager.GetHandle(), cb, (IntPtr)arg) != 0)
            {
                BizAfterExecCheck();
            }

            return rid;

        }
        /// <summary>
        /// Queries the wing curve for one expiry with an explicit parameter set. Unlike
        /// QueryWingCurve, the thirteen parameters are sent as separate named params prefixed
        /// "currentParam." instead of as group params.
        /// </summary>
        public long QueryWingCurveWithParam(QueryWingCurveWithParamReqField field, T_CatsBizNotify<QueryWingCurveWithParamRespField> pAnsCB, long arg)
        {
            BizBeforeExecCheck();
            CATSAPI_CSharp.CATSAPI_Option.CATSAPI_Prepare_QueryWingCurveWithParam(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            //prepare param
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "currentParam.dc", field.m_dblCurrentParam_dc.ToString());
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "currentParam.dsm", field.m_dblCurrentParam_dsm.ToString());
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "currentParam.uc", field.m_dblCurrentParam_uc.ToString());
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "currentParam.usm", field.m_dblCurrentParam_usm.ToString());
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "currentParam.vr", field.m_dblCurrentParam_vr.ToString());
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "currentParam.sr", field.m_dblCurrentParam_sr.ToString());
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "currentParam.pc", field.m_dblCurrentParam_pc.ToString());
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "currentParam.cc", field.m_dblCurrentParam_cc.ToString());
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "currentParam.vcr", field.m_dblCurrentParam_vcr.ToString());
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "currentParam.scr", field.m_dblCurrentParam_scr.ToString());
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "currentParam.ssr", field.m_dblCurrentParam_ssr.ToString());
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "currentParam.Ref", field.m_dblCurrentParam_Ref.ToString());
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "currentParam.ATM", field.m_dblCurrentParam_ATM.ToString());
            // Expiry, underlying and priceOption follow the parameter values; put/call is not sent
            // by this method.
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "expiry", field.m_sExpiry);
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "underlying", field.m_sUnderlying);
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "priceOption", field.m_sPriceOption);

            // Id drawn after the parameters, as in the other requests.
            long rid = bizManager.GetNextSequence();
            QueryWingCurveWithParamRespField respField = new QueryWingCurveWithParamRespField();
            CRetVal<QueryWingCurveWithParamRespField> retVal = new CRetVal<QueryWingCurveWithParamRespField>();
            retVal.nId = rid;
            retVal.retVal = respField;
            retVal.arg = arg;

            ///回调函数
            CATSAPI_CSharp.TS_Notify_t cb = (IntPtr x) =>
            {
                int nRetCode = 0;
                string sErrMsg = "";

                nRetCode = CATSAPI_CSharp.CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrMsg);

                if (nRetCode == 0)
                {
                    ///获取返回值

                    QueryWingCurveWithParamRespField _respField = new QueryWingCurveWithParamRespField();
                    // The header carries the curve parameters as scalar fields before the row
                    // sets, and one strike-vol row set replaces the current/market pair of
                    // QueryWingCurve.
                    CATSAPI_CSharp.CATSAPI_Option.CATSAPI_Fetch_QueryWingCurveWithParamResult(bizManager.GetHandle());
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "expiries", out _respField.m_sExpiries);
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "underlying", out _respField.m_sUnderlying);
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "priceOption", out _respField.m_sPriceOption);
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "dataSize", ref _respField.m_nDataSize);
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "curveRecNo", out _respField.m_sCurveRecNo);
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "bidVolRecNo", out _respField.m_sBidVolRecNo);
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "askVolRecNo", out _respField.m_sAskVolRecNo);
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "askVolRecNo", out _respField.m_sAskVolRecNo);
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "strikeVolRecNo", out _respField.m_sStrikeVolRecNo);
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "greeksRecNo", out _respField.m_sGreeksRecNo);
                    // Header parameter fields mirror the currentParam.* inputs but are read under
                    // their bare names, e.g. "dc" for "currentParam.dc".
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "dc", ref _respField.m_dblDC);
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "dsm", ref _respField.m_dblDSM);
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "uc", ref _respField.m_dblUC);
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "usm", ref _respField.m_dblUSM);
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "vr", ref _respField.m_dblVR);
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "sr", ref _respField.m_dblSR);
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "pc", ref _respField.m_dblPC);
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "cc", ref _respField.m_dblCC);
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "vcr", ref _respField.m_dblVCR);
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "scr", ref _respField.m_dblSCR);
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "ssr", ref _respField.m_dblSSR);
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "Ref", ref _respField.m_dblREF);
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "ATM", ref _respField.m_dblATM);

                    //ELEMENT bidVols
                    CATSAPI_CSharp.CATSAPI_Option.CATSAPI_Fetch_QueryWingCurveWithParamResult_BidVols(bizManager.GetHandle());
                    // Row sets are read in the order bid vols, ask vols, strike vols, greeks,
                    // params, curves; an empty set leaves its list empty.
                    while (CATSAPI_CSharp.CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        PriceVols m_vBidVols = new PriceVols();
                        CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "x", ref m_vBidVols.m_dblX);
                        CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "y", ref m_vBidVols.m_dblY);
                        _respField.m_vBidVols.Add(m_vBidVols);
                    }
                    //ELEMENT askVols
                    CATSAPI_CSharp.CATSAPI_Option.CATSAPI_Fetch_QueryWingCurveWithParamResult_AskVols(bizManager.GetHandle());
                    while (CATSAPI_CSharp.CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        PriceVols m_vAskVols = new PriceVols();
                        CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "x", ref m_vAskVols.m_dblX);
                        CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "y", ref m_vAskVols.m_dblY);
                        _respField.m_vAskVols.Add(m_vAskVols);
                    }
                    //ELEMENT strikeVols
                    CATSAPI_CSharp.CATSAPI_Option.CATSAPI_Fetch_QueryWingCurveWithParamResult_StrikeVols(bizManager.GetHandle());
                    while (CATSAPI_CSharp.CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        OptionStrikeVol m_vStrikeVols = new OptionStrikeVol();
                        // Strike-vol rows fill OptionStrikeVol from the strike and vol columns.
                        CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "strike", ref m_vStrikeVols.m_dblStrike);
                        CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "vol", ref m_vStrikeVols.m_dblVol);
                        _respField.m_vStrikeVols.Add(m_vStrikeVols);
                    }
                    //ELEMENT greeks
                    CATSAPI_CSharp.CATSAPI_Option.CATSAPI_Fetch_QueryWingCurveWithParamResult_Greeks(bizManager.GetHandle());
                    while (CATSAPI_CSharp.CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        OptionGreek m_vGreeks = new OptionGreek();
                        CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "strike", ref m_vGreeks.m_dblStrike);
                        CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "vega", ref m_vGreeks.m_dblVega);
                        _respField.m_vGreeks.Add(m_vGreeks);
                    }
                    //ELEMENT params
                    CATSAPI_CSharp.CATSAPI_Option.CATSAPI_Fetch_QueryWingCurveWithParamResult_Params(bizManager.GetHandle());
                    while (CATSAPI_CSharp.CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        OptionParam m_vParams = new OptionParam();
                        CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "dc", ref m_vParams.m_dblDC);
                        CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "dsm", ref m_vParams.m_dblDSM);
                        CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "uc", ref m_vParams.m_dblUC);
                        CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "usm", ref m_vParams.m_dblUSM);
                        CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "vr", ref m_vParams.m_dblVR);
                        CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "sr", ref m_vParams.m_dblSR);
                        CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "pc", ref m_vParams.m_dblPC);
                        CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "cc", ref m_vParams.m_dblCC);
                        CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "vcr", ref m_vParams.m_dblVCR);
                        CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "scr", ref m_vParams.m_dblSCR);
                        CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "ssr", ref m_vParams.m_dblSSR);
                        CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "Ref", ref m_vParams.m_dblREF);
                        CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "ATM", ref m_vParams.m_dblATM);
                        _respField.m_vParams.Add(m_vParams);
                    }
                    //ELEMENT curves
                    CATSAPI_CSharp.CATSAPI_Option.CATSAPI_Fetch_QueryWingCurveWithParamResult_Curves(bizManager.GetHandle());
                    while (CATSAPI_CSharp.CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        OptionCurve m_vCurves = new OptionCurve();
                        CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "x", ref m_vCurves.m_dblX);
                        CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "y", ref m_vCurves.m_dblY);
                        _respField.m_vCurves.Add(m_vCurves);
                    }

                    // Replaces the placeholder only when nRetCode was 0.
                    retVal.retVal = _respField;
                }

                retVal.nRetCode = nRetCode;
                retVal.sErrorMsg = sErrMsg;

                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }
            };


            // Id returned regardless of the Execute result; the callback carries the outcome.
            if (CATSAPI_CSharp.CATSAPI_Option.CATSAPI_Execute_QueryWingCurveWithParam(bizManager.GetHandle(), cb, (IntPtr)arg) != 0)
            {
                BizAfterExecCheck();
            }

            return rid;

        }

        /// <summary>
        /// Sets model parameters for a model, expiries, underlyings and put/call selection. Each
        /// OptionParam becomes one group param with the same thirteen-key layout as QueryWingCurve.
        /// The callback carries only status: retVal.retVal stays 0 whatever the outcome.
        /// </summary>
        public long SetModelParam(SetModelParamReqField field, T_CatsBizNotify<int> pAnsCB, long arg)
        {
            BizBeforeExecCheck();
            CATSAPI_CSharp.CATSAPI_Option.CATSAPI_Prepare_SetModelParam(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            //prepare param
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "model", field.m_sModel);
            // The wire names are plural ("expiries", "underlyings") while the source fields are
            // m_sExpiry and m_sUnderlying.
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "expiries", field.m_sExpiry);
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "underlyings", field.m_sUnderlying);
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "putCall", field.m_sPutCall);
            foreach (var param in field.m_vParams)
            {
                // Same key order and spelling as in QueryWingCurve; both strings must stay in step
                // with the param row columns read back.
                string strParam =$"dc={param.m_dblDC};dsm={param.m_dblDSM};uc={param.m_dblUC};usm={param.m_dblUSM};vr={param.m_dblVR};sr={param.m_dblSR};pc={param.m_dblPC};cc={param.m_dblCC};vcr={param.m_dblVCR};scr={param.m_dblSCR};ssr={param.m_dblSSR};Ref={param.m_dblREF};ATM={param.m_dblATM}";
                CATSAPI_CSharp.CATSAPI.CATSAPI_SetGroupParam(bizManager.GetHandle(), strParam);
            }

            long rid = bizManager.GetNextSequence();
            // Status-only result: the int payload is fixed at 0 and callers read nRetCode and
            // sErrorMsg.
            CRetVal<int> retVal = new CRetVal<int>();
            retVal.nId = rid;
            retVal.retVal = 0;
            retVal.arg = arg;

            ///回调函数
            CATSAPI_CSharp.TS_Notify_t cb = (IntPtr x) =>
            {
                // No result set is fetched in this callback, so the code and message from
                // GetLastError are all the caller receives.
                int nRetCode = 0;
                string sErrMsg;
                nRetCode = CATSAPI_CSharp.CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrMsg);

                retVal.nRetCode = nRetCode;
                retVal.sErrorMsg = sErrMsg;

                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }
            };


            if (CATSAPI_CSharp.CATSAPI_Option.CATSAPI_Execute_SetModelParam(bizManager.GetHandle(), cb, (IntPtr)arg) != 0)
            {
                BizAfterExecCheck();
            }

            return rid;

        }
        /// <summary>
        /// Saves strategy parameters for a strategy and portfolio. Each element becomes
        /// "catsAcct=..;strategy=..;type=..;paramKey=..;paramValue=..;remark=..", taking account
        /// and strategy from the element itself, apart from the top-level strategy param.
        /// </summary>
        public long SaveOptionStrategeParam(SaveOptionStrategeParamReqField field, T_CatsBizNotify<int> pAnsCB, long arg)
        {
            BizBeforeExecCheck();
            CATSAPI_CSharp.CATSAPI_Option.CATSAPI_Prepare_SaveOptionStrategeParam(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            //prepare param
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "strategy", field.m_sStrategy);
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "portfolio", field.m_sPortfolio);
            foreach (var param in field.m_vParams)
            {
                // Example: an element with type T, key K and value V gives a group string
                // containing "type=T;paramKey=K;paramValue=V" between its strategy and remark
                // entries.
                string strParam = $"catsAcct={param.m_sCatsAcct};strategy={param.m_sStrategy};type={param.m_sType};paramKey={param.m_sParamKey};paramValue={param.m_sParamValue};remark={param.m_sRemark}";
                CATSAPI_CSharp.CATSAPI.CATSAPI_SetGroupParam(bizManager.GetHandle(), strParam);
            }
            // Status-only request: retVal.retVal is set to 0 and not changed by the callback.
            long rid = bizManager.GetNextSequence();
            CRetVal<int> retVal = new CRetVal<int>();
            retVal.nId = rid;
            retVal.retVal = 0;
            retVal.arg = arg;

            ///回调函数
            CATSAPI_CSharp.TS_Notify_t cb = (IntPtr x) =>
            {
                int nRetCode = 0;
                string sErrMsg;
                nRetCode = CATSAPI_CSharp.CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrMsg);

                retVal.nRetCode = nRetCode;
                retVal.sErrorMsg = sErrMsg;

                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }
            };


            if (CATSAPI_CSharp.CATSAPI_Option.CATSAPI_Execute_SaveOptionStrategeParam(bizManager.GetHandle(), cb, (IntPtr)arg) != 0)
            {
                BizAfterExecCheck();
            }

            return rid;
        }
        /// <summary>
        /// Queries strategy parameters filtered by strategy, type and key. The list is created
        /// before Execute and filled in place in the callback, so pAnsCB receives that same list,
        /// empty when the call fails or returns no rows.
        /// </summary>
        public long QueryOptionStrategyParam(QueryOptionStrategyParamReqField field, T_CatsBizNotify<List<OptionStrategyParam>> pAnsCB, long arg)
        {
            BizBeforeExecCheck();
            CATSAPI_CSharp.CATSAPI_Option.CATSAPI_Prepare_QueryOptionStrategeParam(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            //prepare param
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "strategy", field.m_sStrategy);
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "type", field.m_sType);
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "paramKey", field.m_sParamKey);

            long rid = bizManager.GetNextSequence();
            // Captured by the callback and appended to directly; retVal.retVal already points at
            // it.
            List<OptionStrategyParam> respField = new List<OptionStrategyParam>();
            CRetVal<List<OptionStrategyParam>> retVal = new CRetVal<List<OptionStrategyParam>>();
            retVal.nId = rid;
            retVal.retVal = respField;
            retVal.arg = arg;

            ///回调函数
            CATSAPI_CSharp.TS_Notify_t cb = (IntPtr x) =>
            {
                int nRetCode = 0;
                string sErrMsg = "";

                nRetCode = CATSAPI_CSharp.CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrMsg);

                if (nRetCode == 0)
                {
                    ///获取返回值

                    // ELEMENT Field
                    CATSAPI_CSharp.CATSAPI_Option.CATSAPI_Fetch_QueryOptionStrategeParamResult(bizManager.GetHandle());
                    // Each row becomes one OptionStrategyParam, in the order GetNext yields them.
                    while (CATSAPI_CSharp.CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        OptionStrategyParam param1 = new OptionStrategyParam();
                        CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "catsAcct", out param1.m_sCatsAcct);
                        CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "strategy", out param1.m_sStrategy);
                        CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "paramKey", out param1.m_sParamKey);
                        CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "paramValue", out param1.m_sParamValue);
                        CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "remark", out param1.m_sRemark);
                        CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "type", out param1.m_sType);

                        respField.Add(param1);
                    }
                }

                retVal.nRetCode = nRetCode;
                retVal.sErrorMsg = sErrMsg;

                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }
            };


            if (CATSAPI_CSharp.CATSAPI_Option.CATSAPI_Execute_QueryOptionStrategeParam(bizManager.GetHandle(), cb, (IntPtr)arg) != 0)
            {
                BizAfterExecCheck();
            }

            return rid;
        }
        /// <summary>
        /// Deletes strategy parameters by key. Each key becomes a group param "value=&lt;key&gt;",
        /// so two keys mean two SetGroupParam calls; an empty list sends strategy and type with no
        /// keys. v_ParamKeys must be non-null.
        /// </summary>
        public long DelOptionStrategeParam(string sStrategy, string sType, List<string> v_ParamKeys, T_CatsBizNotify<int> pAnsCB, long arg)
        {
            BizBeforeExecCheck();
            CATSAPI_CSharp.CATSAPI_Option.CATSAPI_Prepare_DelOptionStrategeParam(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            //prepare param
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "strategy", sStrategy);
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "type", sType);
            foreach (var param in v_ParamKeys)
            {
                // Example: key "k1" is sent as "value=k1".
                string strParam = $"value={param}";
                CATSAPI_CSharp.CATSAPI.CATSAPI_SetGroupParam(bizManager.GetHandle(), strParam);
            }
            long rid = bizManager.GetNextSequence();
            CRetVal<int> retVal = new CRetVal<int>();
            retVal.nId = rid;
            retVal.retVal = 0;
            retVal.arg = arg;

            ///回调函数
            CATSAPI_CSharp.TS_Notify_t cb = (IntPtr x) =>
            {
                int nRetCode = 0;
                string sErrMsg;
                nRetCode = CATSAPI_CSharp.CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrMsg);

                retVal.nRetCode = nRetCode;
                retVal.sErrorMsg = sErrMsg;

                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }
            };


            if (CATSAPI_CSharp.CATSAPI_Option.CATSAPI_Execute_DelOptionStrategeParam(bizManager.GetHandle(), cb, (IntPtr)arg) != 0)
            {
                BizAfterExecCheck();
            }

            return rid;
        }
        /// <summary>
        /// Sends a notification with a type, an id and a name/value parameter collection.
        /// skipResponse goes out as the literal "true" or "false", and each entry of m_mParams
        /// becomes one group param "name=K;value=V", in the collection's enumeration order.
        /// </summary>
        public long EASNotification(EASNotificationField field, T_CatsBizNotify<int> pAnsCB, long arg)
        {
            BizBeforeExecCheck();
            CATSAPI_CSharp.CATSAPI_Option.CATSAPI_Prepare_DelOptionStrategeParam(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            //prepare param
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "type", field.m_sType);
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "id", field.m_sId);
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "skipResponse", field.m_bSkipResponse?"true":"false");
            foreach (var param in field.m_mParams)
            {
                // Example: an entry with key "a" and value "1" is sent as "name=a;value=1".
                string strParam =$"name={param.Key};value={param.Value}";
                CATSAPI_CSharp.CATSAPI.CATSAPI_SetGroupParam(bizManager.GetHandle(), strParam);
            }
            long rid = bizManager.GetNextSequence();
            // Status-only result; retVal.retVal stays 0.
            CRetVal<int> retVal = new CRetVal<int>();
            retVal.nId = rid;
            retVal.retVal = 0;
            retVal.arg = arg;

            ///回调函数
            CATSAPI_CSharp.TS_Notify_t cb = (IntPtr x) =>
            {
                int nRetCode = 0;
                string sErrMsg;
                nRetCode = CATSAPI_CSharp.CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrMsg);

                retVal.nRetCode = nRetCode;
                retVal.sErrorMsg = sErrMsg;

                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }
            };


            if (CATSAPI_CSharp.CATSAPI_Option.CATSAPI_Execute_DelOptionStrategeParam(bizManager.GetHandle(), cb, (IntPtr)arg) != 0)
            {
                BizAfterExecCheck();
            }

            return rid;
        }
        /// <summary>
        /// Lists strategies matching a strategy and portfolio filter; each row fills catsAcct,
        /// strategy and portfolio into an OptionStrategyInfo appended to the list created before
        /// Execute.
        /// </summary>
        public long QueryOptionStrategy(string sStrategy, string sPortfolio, T_CatsBizNotify<List<OptionStrategyInfo>> pAnsCB, long arg)
        {
            BizBeforeExecCheck();
            CATSAPI_CSharp.CATSAPI_Option.CATSAPI_Prepare_QueryOptionStrategy(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            //prepare param
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "strategy", sStrategy);
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "portfolio", sPortfolio);

            long rid = bizManager.GetNextSequence();
            List<OptionStrategyInfo> respField = new List<OptionStrategyInfo>();
            CRetVal<List<OptionStrategyInfo>> retVal = new CRetVal<List<OptionStrategyInfo>>();
            retVal.nId = rid;
            retVal.retVal = respField;
            retVal.arg = arg;

            ///回调函数
            CATSAPI_CSharp.TS_Notify_t cb = (IntPtr x) =>
            {
                int nRetCode = 0;
                string sErrMsg = "";

                nRetCode = CATSAPI_CSharp.CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrMsg);

                if (nRetCode == 0)
                {
                    ///获取返回值

                    // ELEMENT Field
                    CATSAPI_CSharp.CATSAPI_Option.CATSAPI_Fetch_QueryOptionStrategyResult(bizManager.GetHandle());
                    // Rows are appended in GetNext order; with a non-zero error code the list
                    // stays empty.
                    while (CATSAPI_CSharp.CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        OptionStrategyInfo param1 = new OptionStrategyInfo();
                        CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "catsAcct", out param1.m_sCatsAcct);
                        CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "strategy", out param1.m_sStrategy);
                        CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "portfolio", out param1.m_sPortfolio);

                        respField.Add(param1);
                    }
                }

                retVal.nRetCode = nRetCode;
                retVal.sErrorMsg = sErrMsg;

                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }
            };


            if (CATSAPI_CSharp.CATSAPI_Option.CATSAPI_Execute_QueryOptionStrategy(bizManager.GetHandle(), cb, (IntPtr)arg) != 0)
            {
                BizAfterExecCheck();
            }

            return rid;
        }
        /// <summary>
        /// Deletes one strategy by name; the callback carries only a status code and message, with
        /// retVal.retVal fixed at 0.
        /// </summary>
        public long DelOptionStratege(string sStrategy, T_CatsBizNotify<int> pAnsCB, long arg)
        {
            BizBeforeExecCheck();
            CATSAPI_CSharp.CATSAPI_Option.CATSAPI_Prepare_DeleteOptionStrategy(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            //prepare param
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "strategy", sStrategy);
            long rid = bizManager.GetNextSequence();
            CRetVal<int> retVal = new CRetVal<int>();
            retVal.nId = rid;
            retVal.retVal = 0;
            retVal.arg = arg;

            ///回调函数
            CATSAPI_CSharp.TS_Notify_t cb = (IntPtr x) =>
            {
                int nRetCode = 0;
                string sErrMsg;
                nRetCode = CATSAPI_CSharp.CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrMsg);

                retVal.nRetCode = nRetCode;
                retVal.sErrorMsg = sErrMsg;

                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }
            };


            if (CATSAPI_CSharp.CATSAPI_Option.CATSAPI_Execute_DeleteOptionStrategy(bizManager.GetHandle(), cb, (IntPtr)arg) != 0)
            {
                BizAfterExecCheck();
            }

            return rid;
        }
        /// <summary>
        /// Saves hedging parameters. The strategy name goes out under "strategy" while each group
        /// row is tagged "hedgingStrategy" from its element, and every row's catsAcct comes from
        /// bizManager.GetCatsAcct() rather than from the element, unlike SaveOptionStrategeParam.
        /// </summary>
        public long SaveOptionHedgingParam(string sHedgingStrategy, string sPortfolio, List<OptionHedgingParams> v_Field, T_CatsBizNotify<int> pAnsCB, long arg)
        {
            BizBeforeExecCheck();
            CATSAPI_CSharp.CATSAPI_Option.CATSAPI_Prepare_SaveOptionHedgingParam(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            //prepare param
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "strategy", sHedgingStrategy);
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "portfolio", sPortfolio);
            foreach (var param in v_Field)
            {
                // Example: element key K and value V give "catsAcct=<current
                // acct>;hedgingStrategy=<element
                // strategy>;paramKey=K;paramValue=V;remark=<remark>".
                string strParam =$"catsAcct={bizManager.GetCatsAcct()};hedgingStrategy={param.m_sHedgingStrategy};paramKey={param.m_sParamKey};paramValue={param.m_sParamValue};remark={param.m_sRemark}";
                CATSAPI_CSharp.CATSAPI.CATSAPI_SetGroupParam(bizManager.GetHandle(), strParam);
            }
            long rid = bizManager.GetNextSequence();
            CRetVal<int> retVal = new CRetVal<int>();
            retVal.nId = rid;
            retVal.retVal = 0;
            retVal.arg = arg;

            ///回调函数
            CATSAPI_CSharp.TS_Notify_t cb = (IntPtr x) =>
            {
                int nRetCode = 0;
                string sErrMsg;
                nRetCode = CATSAPI_CSharp.CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrMsg);

                retVal.nRetCode = nRetCode;
                retVal.sErrorMsg = sErrMsg;

                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }
            };


            if (CATSAPI_CSharp.CATSAPI_Option.CATSAPI_Execute_SaveOptionHedgingParam(bizManager.GetHandle(), cb, (IntPtr)arg) != 0)
            {
                BizAfterExecCheck();
            }

            return rid;
        }
        /// <summary>
        /// Queries hedging parameters by strategy and key; each row fills an OptionHedgingParams,
        /// including catsAcct as read from the row, into the list created before Execute.
        /// </summary>
        public long QueryOptionHedgingParam(string sHedgingStrategy, string sParamKey, T_CatsBizNotify<List<OptionHedgingParams>> pAnsCB, long arg)
        {
            BizBeforeExecCheck();
            CATSAPI_CSharp.CATSAPI_Option.CATSAPI_Prepare_QueryOptionHedgingParam(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            //prepare param
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "hedgingStrategy", sHedgingStrategy);
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "paramKey", sParamKey);

            long rid = bizManager.GetNextSequence();
            List<OptionHedgingParams> respField = new List<OptionHedgingParams>();
            CRetVal<List<OptionHedgingParams>> retVal = new CRetVal<List<OptionHedgingParams>>();
            retVal.nId = rid;
            retVal.retVal = respField;
            retVal.arg = arg;

            ///回调函数
            CATSAPI_CSharp.TS_Notify_t cb = (IntPtr x) =>
            {
                int nRetCode = 0;
                string sErrMsg = "";

                nRetCode = CATSAPI_CSharp.CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrMsg);

                if (nRetCode == 0)
                {
                    ///获取返回值

                    // ELEMENT Field
                    CATSAPI_CSharp.CATSAPI_Option.CATSAPI_Fetch_QueryOptionHedgingParamResult(bizManager.GetHandle());
                    // Five string columns per row; an empty result leaves the list empty but still
                    // calls pAnsCB with code 0.
                    while (CATSAPI_CSharp.CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        OptionHedgingParams param1 = new OptionHedgingParams();
                        CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "catsAcct", out param1.m_sCatsAcct);
                        CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "hedgingStrategy", out param1.m_sHedgingStrategy);
                        CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "paramKey", out param1.m_sParamKey);
                        CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "paramValue", out param1.m_sParamValue);
                        CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "remark", out param1.m_sRemark);

                        respField.Add(param1);
                    }
                }

                retVal.nRetCode = nRetCode;
                retVal.sErrorMsg = sErrMsg;

                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }
            };


            if (CATSAPI_CSharp.CATSAPI_Option.CATSAPI_Execute_QueryOptionHedgingParam(bizManager.GetHandle(), cb, (IntPtr)arg) != 0)
            {
                BizAfterExecCheck();
            }

            return rid;
        }
        /// <summary>
        /// Deletes hedging parameters by key, using the same "value=&lt;key&gt;" group layout as
        /// DelOptionStrategeParam, with the strategy name sent under "strategy".
        /// </summary>
        public long DelOptionHedgingParam(string sHedgingStrategy, List<string> v_ParamKeys, T_CatsBizNotify<int> pAnsCB, long arg)
        {
            BizBeforeExecCheck();
            CATSAPI_CSharp.CATSAPI_Option.CATSAPI_Prepare_DeleteOptionHedgingParam(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            //prepare param
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "strategy", sHedgingStrategy);
            foreach (var param in v_ParamKeys)
            {
                string strParam = $"value={param}";
                CATSAPI_CSharp.CATSAPI.CATSAPI_SetGroupParam(bizManager.GetHandle(), strParam);
            }
            long rid = bizManager.GetNextSequence();
            CRetVal<int> retVal = new CRetVal<int>();
            retVal.nId = rid;
            retVal.retVal = 0;
            retVal.arg = arg;

            ///回调函数
            CATSAPI_CSharp.TS_Notify_t cb = (IntPtr x) =>
            {
                int nRetCode = 0;
                string sErrMsg;
                nRetCode = CATSAPI_CSharp.CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrMsg);

                retVal.nRetCode = nRetCode;
                retVal.sErrorMsg = sErrMsg;

                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }
            };


            if (CATSAPI_CSharp.CATSAPI_Option.CATSAPI_Execute_DeleteOptionHedgingParam(bizManager.GetHandle(), cb, (IntPtr)arg) != 0)
            {
                BizAfterExecCheck();
            }

            return rid;
        }
        /// <summary>
        /// Lists hedging strategies, reusing OptionStrategyInfo as the row type.
        /// </summary>
        public long QueryOptionHedgingStrategy(string sSHedgingtrategy, string sPortfolio, T_CatsBizNotify<List<OptionStrategyInfo>> pAnsCB, long arg)
        {
            BizBeforeExecCheck();
            CATSAPI_CSharp.CATSAPI_Option.CATSAPI_Prepare_QueryOptionHedgingStrategy(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            //prepare param
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "hedgingStrategy", sSHedgingtrategy);
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "portfolio", sPortfolio);

            long rid = bizManager.GetNextSequence();
            List<OptionStrategyInfo> respField = new List<OptionStrategyInfo>();
            CRetVal<List<OptionStrategyInfo>> retVal = new CRetVal<List<OptionStrategyInfo>>();
            retVal.nId = rid;
            retVal.retVal = respField;
            retVal.arg = arg;

            ///回调函数
            CATSAPI_CSharp.TS_Notify_t cb = (IntPtr x) =>
            {
                int nRetCode = 0;
                string sErrMsg = "";

                nRetCode = CATSAPI_CSharp.CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrMsg);

                if (nRetCode == 0)
                {
                    ///获取返回值

                    // ELEMENT Field
                    CATSAPI_CSharp.CATSAPI_Option.CATSAPI_Fetch_QueryOptionHedgingStrategyResult(bizManager.GetHandle());
                    while (CATSAPI_CSharp.CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        OptionStrategyInfo param1 = new OptionStrategyInfo();
                        CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "catsAcct", out param1.m_sCatsAcct);
                        // The row's "hedgingStrategy" column is stored in m_sStrategy, so callers
                        // read the hedging strategy name from that field.
                        CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "hedgingStrategy", out param1.m_sStrategy);
                        CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "portfolio", out param1.m_sPortfolio);

                        respField.Add(param1);
                    }
                }

                retVal.nRetCode = nRetCode;
                retVal.sErrorMsg = sErrMsg;

                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }
            };


            if (CATSAPI_CSharp.CATSAPI_Option.CATSAPI_Execute_QueryOptionHedgingStrategy(bizManager.GetHandle(), cb, (IntPtr)arg) != 0)
            {
                BizAfterExecCheck();
            }

            return rid;

        }
        /// <summary>
        /// Deletes one hedging strategy, sent under "hedgingStrategy"; the callback carries status
        /// only.
        /// </summary>
        public long DelOptionHedgingStratege(string sHedgingStrategy, T_CatsBizNotify<int> pAnsCB, long arg)
        {
            BizBeforeExecCheck();
            CATSAPI_CSharp.CATSAPI_Option.CATSAPI_Prepare_DeleteOptionHedgingStrategy(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            //prepare param
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "hedgingStrategy", sHedgingStrategy);
            long rid = bizManager.GetNextSequence();
            CRetVal<int> retVal = new CRetVal<int>();
            retVal.nId = rid;
            retVal.retVal = 0;
            retVal.arg = arg;

            ///回调函数
            CATSAPI_CSharp.TS_Notify_t cb = (IntPtr x) =>
            {
                int nRetCode = 0;
                string sErrMsg;
                nRetCode = CATSAPI_CSharp.CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrMsg);

                retVal.nRetCode = nRetCode;
                retVal.sErrorMsg = sErrMsg;

                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }
            };


            if (CATSAPI_CSharp.CATSAPI_Option.CATSAPI_Execute_DeleteOptionHedgingStrategy(bizManager.GetHandle(), cb, (IntPtr)arg) != 0)
            {
                BizAfterExecCheck();
            }

            return rid;
        }
        /// <summary>
        /// Saves portfolios. Only the portfolio name is taken from each element; catsAcct is the
        /// current bizManager.GetCatsAcct() value for every row, so an account set on an element is
        /// not sent.
        /// </summary>
        public long SaveOptionPortfolio(List<OptionPortfolio> v_Field, T_CatsBizNotify<int> pAnsCB, long arg)
        {
            BizBeforeExecCheck();
            CATSAPI_CSharp.CATSAPI_Option.CATSAPI_Prepare_SaveOptionPortfolio(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            //prepare param
            foreach (var param in v_Field)
            {
                // Example: elements P1 and P2 give two group params,
                // "catsAcct=<acct>;portfolio=P1" and "catsAcct=<acct>;portfolio=P2".
                string strParam =$"catsAcct={bizManager.GetCatsAcct()};portfolio={param.m_sPortfolio}";
                CATSAPI_CSharp.CATSAPI.CATSAPI_SetGroupParam(bizManager.GetHandle(), strParam);
            }
            long rid = bizManager.GetNextSequence();
            CRetVal<int> retVal = new CRetVal<int>();
            retVal.nId = rid;
            retVal.retVal = 0;
            retVal.arg = arg;

            ///回调函数
            CATSAPI_CSharp.TS_Notify_t cb = (IntPtr x) =>
            {
                int nRetCode = 0;
                string sErrMsg;
                nRetCode = CATSAPI_CSharp.CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrMsg);

                retVal.nRetCode = nRetCode;
                retVal.sErrorMsg = sErrMsg;

                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }
            };


            if (CATSAPI_CSharp.CATSAPI_Option.CATSAPI_Execute_SaveOptionPortfolio(bizManager.GetHandle(), cb, (IntPtr)arg) != 0)
            {
                BizAfterExecCheck();
            }

            return rid;
        }
        /// <summary>
        /// Queries portfolios by name; each row fills catsAcct and portfolio into a new
        /// OptionPortfolio appended to the list created before Execute.
        /// </summary>
        public long QueryOptionPortfolio(string sPortfolio, T_CatsBizNotify<List<OptionPortfolio>> pAnsCB, long arg)
        {
            BizBeforeExecCheck();
            CATSAPI_CSharp.CATSAPI_Option.CATSAPI_Prepare_QueryOptionPortfolio(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            //prepare param
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "portfolio", sPortfolio);

            long rid = bizManager.GetNextSequence();
            List<OptionPortfolio> respField = new List<OptionPortfolio>();
            CRetVal<List<OptionPortfolio>> retVal = new CRetVal<List<OptionPortfolio>>();
            retVal.nId = rid;
            retVal.retVal = respField;
            retVal.arg = arg;

            ///回调函数
            CATSAPI_CSharp.TS_Notify_t cb = (IntPtr x) =>
            {
                int nRetCode = 0;
                string sErrMsg = "";

                nRetCode = CATSAPI_CSharp.CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrMsg);

                if (nRetCode == 0)
                {
                    ///获取返回值

                    CATSAPI_CSharp.CATSAPI_Option.CATSAPI_Fetch_QueryOptionPortfolioResult(bizManager.GetHandle());
                    // Unlike most queries in this class, the portfolio result is read without
                    // selecting a named sub-result; rows come straight from this Fetch.
                    while (CATSAPI_CSharp.CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        OptionPortfolio param1 = new OptionPortfolio();
                        CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "catsAcct", out param1.m_sCatsAcct);
                        CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "portfolio", out param1.m_sPortfolio);
                        respField.Add(param1);
                    }
                }

                retVal.nRetCode = nRetCode;
                retVal.sErrorMsg = sErrMsg;

                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }
            };


            if (CATSAPI_CSharp.CATSAPI_Option.CATSAPI_Execute_QueryOptionPortfolio(bizManager.GetHandle(), cb, (IntPtr)arg) != 0)
            {
                BizAfterExecCheck();
            }

            return rid;
        }

        /// <summary>
        /// Registers pubNotify for pushed account publish data after asking the holder to
        /// subscribe. The handler is added only when the holder returns 0, and only if no equal
        /// delegate is already in the list. The return value is 0 in every case, so it does not say
        /// whether registration happened.
        /// </summary>
        public int SubAccountPublishData(T_CatsPubNotify<List<AccountPublishData>> pubNotify, T_CatsBizNotify<int> pAnsCB, long pAnsArg)
        {
            if(_AccountPublishDataHolder.SubAccountPublishData(pAnsCB, pAnsArg)==0)
            {
                bool hasAdd = false;

                if (_AccountPublishDataEvent != null)
                {
                    // Delegate equality compares target and method, so the same method on the same
                    // object is registered once even if passed as a new delegate instance.
                    foreach (var v in _AccountPublishDataEvent.GetInvocationList())
                    {
                        if(v.Equals(pubNotify))
                        {
                            hasAdd = true;
                            break;
                        }
                    }
                }
                // A null pubNotify matches nothing above, and adding null to the event leaves it
                // unchanged.
                if(!hasAdd)
                {
                    _AccountPublishDataEvent += pubNotify;
                }
            }
            return 0;
        }

        /// <summary>
        /// Re-subscription is forwarded to the holder only; handlers already in
        /// _AccountPublishDataEvent stay as they are.
        /// </summary>
        public override void ReSubAllTopic()
        {
            _AccountPublishDataHolder.ReSubAccountPublishData();
        }

        /// <summary>
        /// Confirms an option-combination request. Parameters come from SetParam(req), and the
        /// first result row is copied by FillResponse into the response. No id is returned, so
        /// callers match the callback through retVal.nId or retVal.arg.
        /// </summary>
        public void ConfirmOptionCombinationInfo(ConfirmOptionCombinationInfoReq req, T_CatsBizNotify<ConfirmOptionCombinationInfoRsp> pAnsCB, long arg = 0)
        {
            BizBeforeExecCheck();
            CATSAPI_CSharp.CATSAPI_Option.CATSAPI_Prepare_ConfirmOptionCombinationInfo(bizManager.GetHandle());

            bizManager.SetCatsAcct();
            // SetParam(req) follows SetCatsAcct, the same order as the explicit SetParam calls in
            // the older methods.
            SetParam(req);
            
            long rid = bizManager.GetNextSequence();
            CRetVal<ConfirmOptionCombinationInfoRsp> retVal = new CRetVal<ConfirmOptionCombinationInfoRsp>();
            // Created before Execute so FillResponse in the callback fills this instance, and a
            // failed or empty result still delivers a non-null object.
            retVal.retVal = new ConfirmOptionCombinationInfoRsp();
            retVal.nId = rid;
            retVal.arg = arg;

            // The request is logged with its sequence id before Execute, and the callback logs the
            // same id with its result code.
            CATSBizManager.CATSBiz_loginfo($"Biz ConfirmOptionCombinationInfo({retVal.nId}):{DumpObjectSimple(req)}");

            ///回调函数
            CATSAPI_CSharp.TS_Notify_t cb = (IntPtr x) =>
            {
                int nRetCode = 0;
                string sErrMsg = "";
                nRetCode = CATSAPI_CSharp.CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrMsg);

                CATSBizManager.CATSBiz_loginfo($"Biz ConfirmOptionCombinationInfo({retVal.nId}) CB {nRetCode},{sErrMsg}");

                if (nRetCode == 0)
                {
                    ///获取返回值

                    CATSAPI_CSharp.CATSAPI_Option.CATSAPI_Fetch_ConfirmOptionCombinationInfoResult(bizManager.GetHandle());
                    
                    // Only the first row is read; with no row the response stays as constructed.
                    if (CATSAPI_CSharp.CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        FillResponse(retVal.retVal);
                        
                    }
                }

                retVal.nRetCode = nRetCode;
                retVal.sErrorMsg = sErrMsg;

                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }
            };


            // IntPtr.Zero goes to Execute instead of arg, which travels only in retVal.arg.
            if (CATSAPI_CSharp.CATSAPI_Option.CATSAPI_Execute_ConfirmOptionCombinationInfo(bizManager.GetHandle(), cb, IntPtr.Zero) != 0)
            {
                BizAfterExecCheck();
            }
            
        }

        /// <summary>
        /// Packs or unpacks an option combination. For accounts where IsA5OPTIONAcct holds, the
        /// request goes as a single order through the trade manager; for other accounts it uses the
        /// option-combination Prepare/Execute sequence. Either way the callback's string is an
        /// order number, empty on failure or with no row.
        /// </summary>
        public void PackOrUnPackOptionCombination(PackOrUnPackOptionCombinationReq req, T_CatsBizNotify<string> pAnsCB, long arg = 0)
        {
            if (CATSBizBase.IsA5OPTIONAcct(req.acctType))
            {
                // This branch skips BizBeforeExecCheck and draws no sequence from bizManager;
                // retVal.nId is the value SingleOrder returns.
                var retVal = new CRetVal<string>() { retVal = String.Empty, arg = arg };
                SingleOrderField field = new SingleOrderField() 
                { 
                    acctType = req.acctType, 
                    acct = req.acct,                    
                    symbol = req.firstOptionCode, 
                    orderQty = req.orderQty, 
                    tradeSide = req.optionCombinationBS,
                    orderType = String.Empty
                };
                // Second leg, combination code and combination id travel in orderParam as
                // pipe-separated key=value pairs, e.g.
                // "OptComSecondOptionCode=S|OptComCode=C|OptComId=I".
                field.orderParam = $"OptComSecondOptionCode={req.secondOptionCode}|OptComCode={req.optionCombinationCode}|OptComId={req.optionCombinationID}";
                // The SingleOrder result is mapped onto the string-typed retVal; the try also
                // covers pAnsCB, so handler exceptions are logged here. The trailing 0 is the arg
                // given to SingleOrder.
                retVal.nId = CATSBizManager.GetInstance().GetCatsTrdManager().SingleOrder(field, ret =>
                {
                    try
                    {
                        retVal.nRetCode = ret.nRetCode;
                        if (ret.nRetCode == 0)
                        {
                            // Success yields the order number, or an empty string when the result
                            // object or its orderNo is null; the error message is cleared.
                            retVal.retVal = ret.retVal?.orderNo ?? String.Empty;
                            retVal.sErrorMsg = String.Empty;
                        }
                        else
                        {
                            // On failure the trade manager's code and message are passed through
                            // unchanged and retVal.retVal stays empty.
                            retVal.sErrorMsg = ret.sErrorMsg;
                        }

                        CATSBizManager.CATSBiz_loginfo($"Biz PackOrUnPackOptionCombination({retVal.nId}) CB {ret.nRetCode},{retVal.sErrorMsg}");

                        pAnsCB(retVal);

                    }
                    catch (Exception ex)
                    {
                        CATSBizManager.CATSBiz_logerror(ex.ToString());
                    }
                }, 0);
                CATSBizManager.CATSBiz_loginfo($"Biz PackOrUnPackOptionCombination({retVal.nId})");
                // Returning here keeps the CATSAPI path below from also running for A5 option
                // accounts.
                return;
            }

            {
                // The braces only scope these locals apart from the A5 branch's retVal.
                BizBeforeExecCheck();
                CATSAPI_CSharp.CATSAPI_Option.CATSAPI_Prepare_PackOrUnPackOptionCombination(bizManager.GetHandle());

                bizManager.SetCatsAcct();
                SetParam(req);

                long rid = bizManager.GetNextSequence();
                CRetVal<string> retVal = new CRetVal<string>();
                retVal.retVal = String.Empty;
                retVal.nId = rid;
                retVal.arg = arg;

                CATSBizManager.CATSBiz_loginfo($"Biz PackOrUnPackOptionCombination({retVal.nId}):{DumpObjectSimple(req)}");

                ///回调函数
                CATSAPI_CSharp.TS_Notify_t cb = (IntPtr x) =>
                {
                    int nRetCode = 0;
                    string sErrMsg = "";
                    nRetCode = CATSAPI_CSharp.CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrMsg);

                    CATSBizManager.CATSBiz_loginfo($"Biz PackOrUnPackOptionCombination({retVal.nId}) CB {nRetCode},{sErrMsg}");

                    if (nRetCode == 0)
                    {
                        ///获取返回值

                        CATSAPI_CSharp.CATSAPI_Option.CATSAPI_Fetch_PackOrUnPackOptionCombinationResult(bizManager.GetHandle());

                        if (CATSAPI_CSharp.CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                        {
                            // orderNo comes from the first row; with no row the empty string set
                            // above remains.
                            retVal.retVal = GetRSString(bizManager, "orderNo");
                        }
                    }

                    retVal.nRetCode = nRetCode;
                    retVal.sErrorMsg = sErrMsg;

                    try
                    {
                        pAnsCB(retVal);
                    }
                    catch (Exception ex)
                    {
                        CATSBizManager.CATSBiz_logerror(ex.ToString());
                    }
                };


                // Same Execute pattern as ConfirmOptionCombinationInfo, with IntPtr.Zero as the
                // native argument.
                if (CATSAPI_CSharp.CATSAPI_Option.CATSAPI_Execute_PackOrUnPackOptionCombination(bizManager.GetHandle(), cb, IntPtr.Zero) != 0)
                {
                    BizAfterExecCheck();
                }
            }
            
        }

        /// <summary>
        /// Queries combination positions. positionStr comes from the first row of the main result,
        /// and each row of the Items sub-result is filled by FillResponse into a new
        /// OptionCombinationPosition appended to m_Postions.
        /// </summary>
        public void QueryOptionCombinationPositions(OptionCombinationPositionsReq req, T_CatsBizNotify<OptionCombinationPositionsRsp> pAnsCB, long arg = 0)
        {
            BizBeforeExecCheck();
            CATSAPI_CSharp.CATSAPI_Option.CATSAPI_Prepare_QueryOptionCombinationPositions(bizManager.GetHandle());

            bizManager.SetCatsAcct();
            SetParam(req);

            long rid = bizManager.GetNextSequence();
            CRetVal<OptionCombinationPositionsRsp> retVal = new CRetVal<OptionCombinationPositionsRsp>();
            retVal.retVal = new OptionCombinationPositionsRsp();
            retVal.nId = rid;
            retVal.arg = arg;

            CATSBizManager.CATSBiz_loginfo($"Biz QueryOptionCombinationPositions({retVal.nId}):{DumpObjectSimple(req)}");

            ///回调函数
            CATSAPI_CSharp.TS_Notify_t cb = (IntPtr x) =>
            {
                int nRetCode = 0;
                string sErrMsg = "";
                nRetCode = CATSAPI_CSharp.CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrMsg);

                CATSBizManager.CATSBiz_loginfo($"Biz QueryOptionCombinationPositions({retVal.nId}) CB {nRetCode},{sErrMsg}");

                if (nRetCode == 0)
                {
                    ///获取返回值

                    CATSAPI_CSharp.CATSAPI_Option.CATSAPI_Fetch_QueryOptionCombinationPositionsResult(bizManager.GetHandle());

                    // positionStr stays at its default when the main result has no row; items are
                    // read either way.
                    if (CATSAPI_CSharp.CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        retVal.retVal.positionStr = GetRSString(bizManager, "positionStr");
                    }

                    // Switching to the Items sub-result happens after the header read, so this
                    // order must be kept for positionStr to come from the header row.
                    CATSAPI_CSharp.CATSAPI_Option.CATSAPI_Fetch_QueryOptionCombinationPositionsResult_Items(bizManager.GetHandle());
                    while (CATSAPI_CSharp.CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        var position = new OptionCombinationPosition();
                        FillResponse(position);

                        retVal.retVal.m_Postions.Add(position);
                    }
                }

                retVal.nRetCode = nRetCode;
                retVal.sErrorMsg = sErrMsg;

                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }
            };


            if (CATSAPI_CSharp.CATSAPI_Option.CATSAPI_Execute_QueryOptionCombinationPositions(bizManager.GetHandle(), cb, IntPtr.Zero) != 0)
            {
                BizAfterExecCheck();
            }
        }

        /// <summary>
        /// Same two-stage read as QueryOptionCombinationPositions: positionStr from the header row,
        /// then each item row into m_OrderUpdates.
        /// </summary>
        public void QueryOptionCombinationOrderUpdates(OptionCombinationOrderUpdatesReq req, T_CatsBizNotify<OptionCombinationOrderUpdatesRsp> pAnsCB, long arg = 0)
        {
            BizBeforeExecCheck();
            CATSAPI_CSharp.CATSAPI_Option.CATSAPI_Prepare_QueryOptionCombinationOrderUpdates(bizManager.GetHandle());

            bizManager.SetCatsAcct();
            SetParam(req);

            long rid = bizManager.GetNextSequence();
            CRetVal<OptionCombinationOrderUpdatesRsp> retVal = new CRetVal<OptionCombinationOrderUpdatesRsp>();
            retVal.retVal = new OptionCombinationOrderUpdatesRsp();
            retVal.nId = rid;
            retVal.arg = arg;

            CATSBizManager.CATSBiz_loginfo($"Biz QueryOptionCombinationOrderUpdates({retVal.nId}):{DumpObjectSimple(req)}");

            ///回调函数
            CATSAPI_CSharp.TS_Notify_t cb = (IntPtr x) =>
            {
                int nRetCode = 0;
                string sErrMsg = "";
                nRetCode = CATSAPI_CSharp.CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrMsg);

                CATSBizManager.CATSBiz_loginfo($"Biz QueryOptionCombinationOrderUpdates({retVal.nId}) CB {nRetCode},{sErrMsg}");

                if (nRetCode == 0)
                {
                    ///获取返回值

                    CATSAPI_CSharp.CATSAPI_Option.CATSAPI_Fetch_QueryOptionCombinationOrderUpdatesResult(bizManager.GetHandle());

                    // Header first, then the Items sub-result; no header row leaves positionStr
                    // unset but does not stop the item loop.
                    if (CATSAPI_CSharp.CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        retVal.retVal.positionStr = GetRSString(bizManager, "positionStr");
                    }

                    CATSAPI_CSharp.CATSAPI_Option.CATSAPI_Fetch_QueryOptionCombinationOrderUpdatesResult_Items(bizManager.GetHandle());
                    while (CATSAPI_CSharp.CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        var orderUpdate = new OptionCombinationOrderUpdate();
                        FillResponse(orderUpdate);

                        retVal.retVal.m_OrderUpdates.Add(orderUpdate);
                    }
                }

                retVal.nRetCode = nRetCode;
                retVal.sErrorMsg = sErrMsg;

                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }
            };


            if (CATSAPI_CSharp.CATSAPI_Option.CATSAPI_Execute_QueryOptionCombinationOrderUpdates(bizManager.GetHandle(), cb, IntPtr.Zero) != 0)
            {
                BizAfterExecCheck();
            }
        }

        /// <summary>
        /// Exercises an option combination by the same two routes as PackOrUnPackOptionCombination.
        /// On the single-order route tradeSide comes from the optional parameter, empty when null,
        /// and orderType is left unset; the CATSAPI route does not use tradeSide.
        /// </summary>
        public void ExerciseOptionCombination(ExerciseOptionCombinationReq req, T_CatsBizNotify<string> pAnsCB, long arg, string tradeSide = null)
        {
            if (CATSBizBase.IsA5OPTIONAcct(req.acctType))
            {
                var retVal = new CRetVal<string>() { retVal = String.Empty, arg = arg };
                // Unlike the pack/unpack order, this one carries no combination code or id, and
                // orderParam holds only the second leg, e.g. "OptComSecondOptionCode=S".
                SingleOrderField field = new SingleOrderField()
                {
                    acctType = req.acctType,
                    acct = req.acct,
                    symbol = req.firstOptionCode,
                    orderQty = req.orderQty,
                    tradeSide = tradeSide ?? String.Empty
                };
                field.orderParam = $"OptComSecondOptionCode={req.secondOptionCode}";
                // Result mapping matches the pack/unpack branch: order number or empty on success,
                // the trade manager's code and message on failure.
                retVal.nId = CATSBizManager.GetInstance().GetCatsTrdManager().SingleOrder(field, ret =>
                {
                    try
                    {
                        retVal.nRetCode = ret.nRetCode;
                        if (ret.nRetCode == 0)
                        {
                            retVal.retVal = ret.retVal?.orderNo ?? String.Empty;
                            retVal.sErrorMsg = String.Empty;
                        }
                        else
                        {
                            retVal.sErrorMsg = ret.sErrorMsg;
                        }

                        CATSBizManager.CATSBiz_loginfo($"Biz ExerciseOptionCombination({retVal.nId}) CB {ret.nRetCode},{retVal.sErrorMsg}");

                        pAnsCB(retVal);

                    }
                    catch (Exception ex)
                    {
                        CATSBizManager.CATSBiz_logerror(ex.ToString());
                    }
                }, 0);
                CATSBizManager.CATSBiz_loginfo($"Biz ExerciseOptionCombination({retVal.nId})");
                // Keeps the CATSAPI route from also running for A5 option accounts.
                return;
            }

            {
                BizBeforeExecCheck();
                CATSAPI_CSharp.CATSAPI_Option.CATSAPI_Prepare_ExerciseOptionCombination(bizManager.GetHandle());

                bizManager.SetCatsAcct();
                SetParam(req);

                long rid = bizManager.GetNextSequence();
                CRetVal<string> retVal = new CRetVal<string>();
                retVal.retVal = String.Empty;
                retVal.nId = rid;
                retVal.arg = arg;

                CATSBizManager.CATSBiz_loginfo($"Biz ExerciseOptionCombination({retVal.nId}):{DumpObjectSimple(req)}");

                ///回调函数
                CATSAPI_CSharp.TS_Notify_t cb = (IntPtr x) =>
                {
                    int nRetCode = 0;
                    string sErrMsg = "";
                    nRetCode = CATSAPI_CSharp.CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrMsg);

                    CATSBizManager.CATSBiz_loginfo($"Biz ExerciseOptionCombination({retVal.nId}) CB {nRetCode},{sErrMsg}");

                    if (nRetCode == 0)
                    {
                        ///获取返回值

                        CATSAPI_CSharp.CATSAPI_Option.CATSAPI_Fetch_ExerciseOptionCombinationResult(bizManager.GetHandle());

                        if (CATSAPI_CSharp.CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                        {
                            // Order number from the first row of the exercise result; empty when
                            // there is no row.
                            retVal.retVal = GetRSString(bizManager, "orderNo");
                        }
                    }

                    retVal.nRetCode = nRetCode;
                    retVal.sErrorMsg = sErrMsg;

                    try
                    {
                        pAnsCB(retVal);
                    }
                    catch (Exception ex)
                    {
                        CATSBizManager.CATSBiz_logerror(ex.ToString());
                    }
                };


                if (CATSAPI_CSharp.CATSAPI_Option.CATSAPI_Execute_ExerciseOptionCombination(bizManager.GetHandle(), cb, IntPtr.Zero) != 0)
                {
                    BizAfterExecCheck();
                }
            }
        }

        /// <summary>
        /// Confirms an exercise request; the first row is copied by FillResponse into
        /// ExerciseOptionCombinationConfirmRsp. There is no A5 branch here, so every account type
        /// uses the CATSAPI route.
        /// </summary>
        public void ConfirmExerciseOptionCombinationInfo(ExerciseOptionCombinationConfirmReq req, T_CatsBizNotify<ExerciseOptionCombinationConfirmRsp> pAnsCB, long arg = 0)
        {
            BizBeforeExecCheck();
            CATSAPI_CSharp.CATSAPI_Option.CATSAPI_Prepare_ExerciseOptionCombinationConfirm(bizManager.GetHandle());

            bizManager.SetCatsAcct();
            SetParam(req);

            long rid = bizManager.GetNextSequence();
            CRetVal<ExerciseOptionCombinationConfirmRsp> retVal = new CRetVal<ExerciseOptionCombinationConfirmRsp>();
            retVal.retVal = new ExerciseOptionCombinationConfirmRsp();
            retVal.nId = rid;
            retVal.arg = arg;

            CATSBizManager.CATSBiz_loginfo($"Biz ConfirmExerciseOptionCombinationInfo({retVal.nId}):{DumpObjectSimple(req)}");

            ///回调函数
            CATSAPI_CSharp.TS_Notify_t cb = (IntPtr x) =>
            {
                int nRetCode = 0;
                string sErrMsg = "";
                nRetCode = CATSAPI_CSharp.CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrMsg);

                CATSBizManager.CATSBiz_loginfo($"Biz ConfirmExerciseOptionCombinationInfo({retVal.nId}) CB {nRetCode},{sErrMsg}");

                if (nRetCode == 0)
                {
                    ///获取返回值

                    CATSAPI_CSharp.CATSAPI_Option.CATSAPI_Fetch_ExerciseOptionCombinationConfirmResult(bizManager.GetHandle());

                    if (CATSAPI_CSharp.CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        // With no row the response object stays as constructed, still non-null.
                        FillResponse(retVal.retVal);

                    }
                }

                retVal.nRetCode = nRetCode;
                retVal.sErrorMsg = sErrMsg;

                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }
            };


            if (CATSAPI_CSharp.CATSAPI_Option.CATSAPI_Execute_ExerciseOptionCombinationConfirm(bizManager.GetHandle(), cb, IntPtr.Zero) != 0)
            {
                BizAfterExecCheck();
            }
        }

        /// <summary>
        /// Reads positionStr from the header row, then each item row into a new
        /// ExerciseOptionCombinationOrderUpdate appended to m_OrderUpdates.
        /// </summary>
        public void QueryExerciseOptionCombinationOrderUpdates(ExerciseOptionCombinationOrderUpdatesReq req, T_CatsBizNotify<ExerciseOptionCombinationOrderUpdatesRsp> pAnsCB, long arg = 0)
        {
            BizBeforeExecCheck();
            CATSAPI_CSharp.CATSAPI_Option.CATSAPI_Prepare_QueryExerciseOptionCombinationOrderUpdates(bizManager.GetHandle());

            bizManager.SetCatsAcct();
            SetParam(req);

            long rid = bizManager.GetNextSequence();
            CRetVal<ExerciseOptionCombinationOrderUpdatesRsp> retVal = new CRetVal<ExerciseOptionCombinationOrderUpdatesRsp>();
            retVal.retVal = new ExerciseOptionCombinationOrderUpdatesRsp();
            retVal.nId = rid;
            retVal.arg = arg;

            CATSBizManager.CATSBiz_loginfo($"Biz QueryExerciseOptionCombinationOrderUpdates({retVal.nId}):{DumpObjectSimple(req)}");

            ///回调函数
            CATSAPI_CSharp.TS_Notify_t cb = (IntPtr x) =>
            {
                int nRetCode = 0;
                string sErrMsg = "";
                nRetCode = CATSAPI_CSharp.CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrMsg);

                CATSBizManager.CATSBiz_loginfo($"Biz QueryExerciseOptionCombinationOrderUpdates({retVal.nId}) CB {nRetCode},{sErrMsg}");

                if (nRetCode == 0)
                {
                    ///获取返回值

                    CATSAPI_CSharp.CATSAPI_Option.CATSAPI_Fetch_QueryExerciseOptionCombinationOrderUpdatesResult(bizManager.GetHandle());

                    if (CATSAPI_CSharp.CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        retVal.retVal.positionStr = GetRSString(bizManager, "positionStr");
                    }

                    CATSAPI_CSharp.CATSAPI_Option.CATSAPI_Fetch_QueryExerciseOptionCombinationOrderUpdatesResult_Items(bizManager.GetHandle());
                    while (CATSAPI_CSharp.CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        var orderUpdate = new ExerciseOptionCombinationOrderUpdate();
                        FillResponse(orderUpdate);

                        retVal.retVal.m_OrderUpdates.Add(orderUpdate);
                    }
                }

                retVal.nRetCode = nRetCode;
                retVal.sErrorMsg = sErrMsg;

                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }
            };


            if (CATSAPI_CSharp.CATSAPI_Option.CATSAPI_Execute_QueryExerciseOptionCombinationOrderUpdates(bizManager.GetHandle(), cb, IntPtr.Zero) != 0)
            {
                BizAfterExecCheck();
            }
        }

        /// <summary>
        /// Queries the combination types open to an account. acctType and acct are set directly as
        /// params instead of through SetParam, and are written to the log as plain text.
        /// </summary>
        public void QueryOptionCombinationTypes(string acctType, string acct, T_CatsBizNotify<List<OptionCombinationType>> pAnsCB, long arg = 0)
        {
            BizBeforeExecCheck();
            CATSAPI_CSharp.CATSAPI_Option.CATSAPI_Prepare_QueryOptionCombinationType(bizManager.GetHandle());

            bizManager.SetCatsAcct();
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctType", acctType);
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acct", acct);

            long rid = bizManager.GetNextSequence();
            CRetVal<List<OptionCombinationType>> retVal = new CRetVal<List<OptionCombinationType>>();
            retVal.retVal = new List<OptionCombinationType>();
            retVal.nId = rid;
            retVal.arg = arg;

            CATSBizManager.CATSBiz_loginfo($"Biz QueryOptionCombinationTypes({retVal.nId}):acctType={acctType},acct={acct}");

            ///回调函数
            CATSAPI_CSharp.TS_Notify_t cb = (IntPtr x) =>
            {
                int nRetCode = 0;
                string sErrMsg = "";
                nRetCode = CATSAPI_CSharp.CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrMsg);

                CATSBizManager.CATSBiz_loginfo($"Biz QueryOptionCombinationTypes({retVal.nId}) CB {nRetCode},{sErrMsg}");

                if (nRetCode == 0)
                {
                    ///获取返回值

                    CATSAPI_CSharp.CATSAPI_Option.CATSAPI_Fetch_QueryOptionCombinationTypeResult(bizManager.GetHandle());
                    // The header row is stepped over and the GetNext result ignored; nothing is
                    // read from it before the Items sub-result is selected.
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetNext(bizManager.GetHandle());

                    CATSAPI_CSharp.CATSAPI_Option.CATSAPI_Fetch_QueryOptionCombinationTypeResult_Items(bizManager.GetHandle());
                    // Each item row becomes one OptionCombinationType filled by FillResponse; the
                    // list stays empty on failure.
                    while (CATSAPI_CSharp.CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        var optionCombinationType = new OptionCombinationType();
                        FillResponse(optionCombinationType);

                        retVal.retVal.Add(optionCombinationType);
                    }
                }

                retVal.nRetCode = nRetCode;
                retVal.sErrorMsg = sErrMsg;

                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }
            };


            if (CATSAPI_CSharp.CATSAPI_Option.CATSAPI_Execute_QueryOptionCombinationType(bizManager.GetHandle(), cb, IntPtr.Zero) != 0)
            {
                BizAfterExecCheck();
            }
        }


        /// <summary>
        /// Transfers covered positions; the callback's string is the "entustNo" column of the first
        /// row, empty when the call fails or returns no row.
        /// </summary>
        public void OptionCoveredTransfer(OptionCoveredTransferReq req, T_CatsBizNotify<string> pAnsCB, long arg)
        {
            BizBeforeExecCheck();
            CATSAPI_CSharp.CATSAPI_Option.CATSAPI_Prepare_OptionCoveredTransfer(bizManager.GetHandle());

            bizManager.SetCatsAcct();
            SetParam(req);

            long rid = bizManager.GetNextSequence();
            CRetVal<string> retVal = new CRetVal<string>();
            retVal.retVal = String.Empty;
            retVal.nId = rid;
            retVal.arg = arg;

            CATSBizManager.CATSBiz_loginfo($"Biz OptionCoveredTransfer({retVal.nId}):{DumpObjectSimple(req)}");

            ///回调函数
            CATSAPI_CSharp.TS_Notify_t cb = (IntPtr x) =>
            {
                int nRetCode = 0;
                string sErrMsg = "";
                nRetCode = CATSAPI_CSharp.CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrMsg);

                CATSBizManager.CATSBiz_loginfo($"Biz OptionCoveredTransfer({retVal.nId}) CB {nRetCode},{sErrMsg}");

                if (nRetCode == 0)
                {
                    ///获取返回值

                    CATSAPI_CSharp.CATSAPI_Option.CATSAPI_Fetch_OptionCoveredTransferResult(bizManager.GetHandle());
                    if (CATSAPI_CSharp.CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        retVal.retVal = GetRSString(bizManager, "entustNo");
                    }
                }

                retVal.nRetCode = nRetCode;
                retVal.sErrorMsg = sErrMsg;

                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }
            };


            if (CATSAPI_CSharp.CATSAPI_Option.CATSAPI_Execute_OptionCoveredTransfer(bizManager.GetHandle(), cb, IntPtr.Zero) != 0)
            {
                BizAfterExecCheck();
            }
        }

        /// <summary>
        /// Queries a covered quantity; the callback's value is the "qty" column of the first row
        /// read with GetRSInt64, and stays 0 when the call fails or returns no row.
        /// </summary>
        public void QueryOptionCoveredQty(QueryOptionCoveredQtyReq req, T_CatsBizNotify<long> pAnsCB, long arg)
        {
            BizBeforeExecCheck();
            CATSAPI_CSharp.CATSAPI_Option.CATSAPI_Prepare_QueryOptionCoveredQty(bizManager.GetHandle());

            bizManager.SetCatsAcct();
            SetParam(req);

            long rid = bizManager.GetNextSequence();
            CRetVal<long> retVal = new CRetVal<long>();
            retVal.retVal = 0;
            retVal.nId = rid;
            retVal.arg = arg;

            CATSBizManager.CATSBiz_loginfo($"Biz QueryOptionCoveredQty({retVal.nId}):{DumpObjectSimple(req)}");

            ///回调函数
            CATSAPI_CSharp.TS_Notify_t cb = (IntPtr x) =>
            {
                int nRetCode = 0;
                string sErrMsg = "";
                nRetCode = CATSAPI_CSharp.CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrMsg);

                CATSBizManager.CATSBiz_loginfo($"Biz QueryOptionCoveredQty({retVal.nId}) CB {nRetCode},{sErrMsg}");

                if (nRetCode == 0)
                {
                    ///获取返回值

                    CATSAPI_CSharp.CATSAPI_Option.CATSAPI_Fetch_QueryOptionCoveredQtyResult(bizManager.GetHandle());
                    if (CATSAPI_CSharp.CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        // The third argument is 0, the same value retVal.retVal starts with.
                        retVal.retVal = GetRSInt64(bizManager, "qty", 0);
                    }
                }

                retVal.nRetCode = nRetCode;
                retVal.sErrorMsg = sErrMsg;

                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }
            };


            if (CATSAPI_CSharp.CATSAPI_Option.CATSAPI_Execute_QueryOptionCoveredQty(bizManager.GetHandle(), cb, IntPtr.Zero) != 0)
            {
                BizAfterExecCheck();
            }
        }
    }
}
