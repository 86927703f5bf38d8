using CATSBizManager_CSharp;
using Google.FlatBuffers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.FinancingMargin;
using WCATSWPF.ViewModel.Strategy.PortfolioService;

namespace WCATSWPF.CATSAdapter
{
    using wellavex = zentevia;
    internal static partial class CATSDLIAwaitAdapter
    {
#if OTHER_VERSION // another version of SetProdByCustomer, named as the service constant it sends: CATSDLIAwaitAdapter.ProductsAndPlans.cs builds it
        /// <summary>
        /// Creates or updates a product for the customer's credit account. It returns a single
        /// value taken from the service reply in retVal.
        /// </summary>
        public static async Task<CRetVal<string>> SvcMarginProductProdSetProdByCustomer(string acctType, string acct, SetProdByCustomerReq req)
        {
            var ret = new CRetVal<string>();

            try
            {
                var acctRet = await AgreeMarginAutoHSCreditAcctTradeLoginMng.TranslateFastToHSAcct(acctType, acct);
                if (acctRet.nRetCode != 0)
                {
                    ret.nRetCode = acctRet.nRetCode;
                    ret.sErrorMsg = acctRet.sErrorMsg;
                    return ret;
                }
                // From here on, acctType and acct hold the translated credit account. The password
                // lookup, GetFundAcct and the common parameters all see the translated pair, not
                // the fast-trading one the caller passed in.
                acctType = acctRet.retVal.Item1;
                acct = acctRet.retVal.Item2;

                var pwd = String.Empty;
                // This must run after the translation because the sub-account password is looked
                // up by the translated account pair.
                var tmpRetSubAccPwd = CATSBizManager.GetInstance().GetCatsAcctManager().GetSubAccPwd(CATSAccountInfoAdapter.GetCATSAccountInfo().CatsAccount, acctType, acct, ref pwd);
                pwd = CATSDLIAwaitAdapter.GetPwdByServiceAESKey(pwd);

                var fbb = new FlatBufferBuilder(1024);

                var cvLst = new List<Offset<wellavex.ColVal>>
                {
                    wellavex.ColVal.CreateColVal(fbb, fbb.CreateString("finAcNo"), fbb.CreateString(CATSDLIAwaitAdapter.GetFundAcct(acctType, acct) ?? "")),
                    wellavex.ColVal.CreateColVal(fbb, fbb.CreateString("prodCode2"), fbb.CreateString(req.prodCode2 ?? "")),
                    wellavex.ColVal.CreateColVal(fbb, fbb.CreateString("prodName"), fbb.CreateString(req.prodName ?? "")),
                    wellavex.ColVal.CreateColVal(fbb, fbb.CreateString("prodEnglishName"), fbb.CreateString(req.prodEnglishName ?? "")),
                    wellavex.ColVal.CreateColVal(fbb, fbb.CreateString("prodDepartment"), fbb.CreateString(req.prodDepartment ?? "")),
                    wellavex.ColVal.CreateColVal(fbb, fbb.CreateString("prodType"), fbb.CreateString(req.prodType ?? "")),
                    wellavex.ColVal.CreateColVal(fbb, fbb.CreateString("prodStatus"), fbb.CreateString(req.prodStatus ?? "")),
                    wellavex.ColVal.CreateColVal(fbb, fbb.CreateString("prodDesc"), fbb.CreateString(req.prodDesc ?? "")),
                    wellavex.ColVal.CreateColVal(fbb, fbb.CreateString("assetFoor"), fbb.CreateString($"{req.assetFoor}")),
                    wellavex.ColVal.CreateColVal(fbb, fbb.CreateString("assetCap"), fbb.CreateString($"{req.assetCap}")),
                    wellavex.ColVal.CreateColVal(fbb, fbb.CreateString("leverFloor"), fbb.CreateString($"{req.leverFloor}")),
                    wellavex.ColVal.CreateColVal(fbb, fbb.CreateString("leverCap"), fbb.CreateString($"{req.leverCap}")),
                    wellavex.ColVal.CreateColVal(fbb, fbb.CreateString("leverInit"), fbb.CreateString($"{req.leverInit}")),
                    wellavex.ColVal.CreateColVal(fbb, fbb.CreateString("weightType"), fbb.CreateString(req.weightType ?? "")),
                    wellavex.ColVal.CreateColVal(fbb, fbb.CreateString("invObj"), fbb.CreateString(req.invObj ?? "")),
                    wellavex.ColVal.CreateColVal(fbb, fbb.CreateString("invType"), fbb.CreateString(req.invType ?? "")),
                    wellavex.ColVal.CreateColVal(fbb, fbb.CreateString("invSubType"), fbb.CreateString(req.invSubType ?? "")),
                    wellavex.ColVal.CreateColVal(fbb, fbb.CreateString("interestRate"), fbb.CreateString($"{req.interestRate}")),
                    wellavex.ColVal.CreateColVal(fbb, fbb.CreateString("prodBasis"), fbb.CreateString(req.prodBasis ?? "")),
                    wellavex.ColVal.CreateColVal(fbb, fbb.CreateString("prodBasisCode"), fbb.CreateString(req.prodBasisCode ?? "")),
                    wellavex.ColVal.CreateColVal(fbb, fbb.CreateString("prodBasis2"), fbb.CreateString(req.prodBasis2 ?? "")),
                    wellavex.ColVal.CreateColVal(fbb, fbb.CreateString("prodBasis2Code"), fbb.CreateString(req.prodBasis2Code ?? "")),
                    wellavex.ColVal.CreateColVal(fbb, fbb.CreateString("basisDate"), fbb.CreateString(req.basisDate ?? "")),
                    wellavex.ColVal.CreateColVal(fbb, fbb.CreateString("compactrateKindStr"), fbb.CreateString(req.compactrateKindStr ?? "")),
                    wellavex.ColVal.CreateColVal(fbb, fbb.CreateString("openDir"), fbb.CreateString(req.openDir ?? "")),
                    wellavex.ColVal.CreateColVal(fbb, fbb.CreateString("prodCategory"), fbb.CreateString(req.prodCategory ?? "")),
                    wellavex.ColVal.CreateColVal(fbb, fbb.CreateString("updWeight"), fbb.CreateString($"{req.updWeight}")),
                    wellavex.ColVal.CreateColVal(fbb, fbb.CreateString("prodDistInit"), fbb.CreateString(req.prodDistInit ?? "")),
                };

                // The shared portfolio-service columns are added after the business columns.
                // Everything goes into one row with index 0.
                cvLst.AddRange(CATSDLIAwaitAdapter.SetPortfolioSvcCommonParam(acctType, acct, fbb));

                var req1Rows = wellavex.Row.CreateRow(fbb, 0, wellavex.Row.CreateAstColValVector(fbb, cvLst.ToArray()));
                var req2 = wellavex.Request.CreateRequest(fbb, fbb.CreateString(CATSDLIAwaitAdapter.SvcMarginProductProdSetProdByCustomer), req1Rows);
                var reqRoot = wellavex.RootData.CreateRootData(fbb, wellavex.TransData.Request, req2.Value);
                // Finish may only be called after every offset above has been built, because the
                // builder cannot accept new objects once the root is finished. ToSizedArray
                // returns only the bytes in use, not the whole 1024-byte starting buffer.
                fbb.Finish(reqRoot.Value);
                var queryString = Convert.ToBase64String(fbb.DataBuffer.ToSizedArray());

                // The request is decoded back into text only for the log. The Base64 queryString
                // is what is actually sent.
                var reqString = PortfolioServiceUtils.DecodeFlatbufferRequest(queryString);
                WHelper.AppendEventLog(LogLevel.Info, $"Biz SetProdByCustomer {reqString}");

                // The transport name comes from GetPortfolioServiceReqName, while the function id
                // inside the request body is the raw constant. Both must name the same service.
                var retQuery = await CATSUtilityAdapter.QueryFlatBuffer(CATSDLIAwaitAdapter.GetPortfolioServiceReqName(CATSDLIAwaitAdapter.SvcMarginProductProdSetProdByCustomer), queryString, CATSBizManager.GetInstance());
                if (retQuery.nRetCode == 0)
                {
                    // Transport success only means a reply arrived. The service's own result is in
                    // rsp.IRetCode and must be checked separately.
                    var root = wellavex.RootData.GetRootAsRootData(retQuery.retVal);

                    var rsp = root.StData<wellavex.Response>().Value;
                    if (rsp.IRetCode == 0)
                    {
                        for (int i = 0; i < rsp.AstOutputLength; i++)
                        {
                            var item = rsp.AstOutput(i).Value;
                            for (int j = 0; j < item.AstColValLength; j++)
                            {
                                var colVal = item.AstColVal(j).Value;
                                // Every column overwrites retVal, so the result is the value of
                                // the last column in the last output row. If the service returns
                                // no rows or columns, retVal stays null even though nRetCode is 0.
                                ret.retVal = colVal.SzColValue;
                            }
                        }
                    }
                    else
                    {
                        ret.nRetCode = rsp.IRetCode;
                        ret.sErrorMsg = rsp.SzErrInfo;
                    }
                }
                else
                {
                    ret.nRetCode = retQuery.nRetCode;
                    ret.sErrorMsg = retQuery.sErrorMsg;
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one from the translation or from parsing the reply, is
                // logged in full. The caller gets -1 and the message only.
                WHelper.AppendEventLog(LogLevel.Error, $"Biz SetProdByCustomer Exception: {ex.ToString()}");
                ret.nRetCode = -1;
                ret.sErrorMsg = "Exception: " + ex.Message;
            }

            return ret;
        }
#endif
        
        /// <summary>
        /// Sets the component weights of a product. Each output row becomes one
        /// ProductProdCalculationWeightItem.
        /// </summary>
        public static async Task<CRetVal<List<ProductProdCalculationWeightItem>>> SetProdWeight(string acctType, string acct, string prodCode, string weightType, string componentWeight)
        {
            var ret = new CRetVal<List<ProductProdCalculationWeightItem>>();
            // retVal starts as an empty list, so every return path gives callers a list, never
            // null.
            ret.retVal = new List<ProductProdCalculationWeightItem>();

            try
            {
                var acctRet = await AgreeMarginAutoHSCreditAcctTradeLoginMng.TranslateFastToHSAcct(acctType, acct);
                if (acctRet.nRetCode != 0)
                {
                    ret.nRetCode = acctRet.nRetCode;
                    ret.sErrorMsg = acctRet.sErrorMsg;
                    return ret;
                }
                acctType = acctRet.retVal.Item1;
                acct = acctRet.retVal.Item2;

                var fbb = new FlatBufferBuilder(1024);

                var cvLst = new List<Offset<wellavex.ColVal>>();

                cvLst.AddRange(new Offset<wellavex.ColVal>[]{
                    wellavex.ColVal.CreateColVal(fbb, fbb.CreateString("finAcNo"), fbb.CreateString(CATSDLIAwaitAdapter.GetFundAcct(acctType, acct) ?? "")),
                    wellavex.ColVal.CreateColVal(fbb, fbb.CreateString("prodCode"), fbb.CreateString(prodCode ?? "")),
                    wellavex.ColVal.CreateColVal(fbb, fbb.CreateString("weightType"), fbb.CreateString(weightType ?? "")),
                    wellavex.ColVal.CreateColVal(fbb, fbb.CreateString("componentWeight"), fbb.CreateString(componentWeight ?? "")),
                });

                cvLst.AddRange(CATSDLIAwaitAdapter.SetPortfolioSvcCommonParam(acctType, acct, fbb));

                var req1Rows = wellavex.Row.CreateRow(fbb, 0, wellavex.Row.CreateAstColValVector(fbb, cvLst.ToArray()));
                var req2 = wellavex.Request.CreateRequest(fbb, fbb.CreateString(CATSDLIAwaitAdapter.SvcMarginProductProdSetProdWeight), req1Rows);
                var reqRoot = wellavex.RootData.CreateRootData(fbb, wellavex.TransData.Request, req2.Value);
                fbb.Finish(reqRoot.Value);
                var queryString = Convert.ToBase64String(fbb.DataBuffer.ToSizedArray());

                var reqString = PortfolioServiceUtils.DecodeFlatbufferRequest(queryString);
                WHelper.AppendEventLog(LogLevel.Info, $"Biz SetProdWeight " + reqString);

                var retQuery = await CATSUtilityAdapter.QueryFlatBuffer(CATSDLIAwaitAdapter.GetPortfolioServiceReqName(CATSDLIAwaitAdapter.SvcMarginProductProdSetProdWeight), queryString, CATSBizManager.GetInstance());
                // If the transport fails, the method returns early with the empty list and the
                // transport error.
                if (retQuery.nRetCode != 0)
                {
                    ret.nRetCode = retQuery.nRetCode;
                    ret.sErrorMsg = retQuery.sErrorMsg;
                    return ret;
                }

                var root = wellavex.RootData.GetRootAsRootData(retQuery.retVal);
                var rsp = root.StData<wellavex.Response>().Value;
                // If the service rejects the request, the method returns its code and message with
                // the empty list.
                if (rsp.IRetCode != 0)
                {
                    ret.nRetCode = rsp.IRetCode;
                    ret.sErrorMsg = rsp.SzErrInfo;
                    return ret;
                }
                
                // Rows keep the order the service sends them in. Zero rows gives an empty list
                // with nRetCode 0.
                for (int i = 0; i < rsp.AstOutputLength; i++)
                {
                    var item = rsp.AstOutput(i).Value;
                    var reqRow = new ProductProdCalculationWeightItem();
                    for (int j = 0; j < item.AstColValLength; j++)
                    {
                        try
                        {
                            var colVal = item.AstColVal(j).Value;
                            var colName = colVal.SzColName;
                            var colValue = colVal.SzColValue;
                            // Each returned column is matched to a property of the same name by
                            // reflection. Columns with no matching property are skipped by the
                            // null-conditional call. A matching property must accept a string,
                            // because SetValue throws when the value's type does not fit.
                            reqRow.GetType().GetProperty(colName)?.SetValue(reqRow, colValue);
                        }
                        catch (Exception ex)
                        {
                            // One bad column marks the whole call as failed with -1, but the loop
                            // keeps going. The row is still added with whatever fields were set,
                            // so callers can get a filled list together with an error code.
                            ret.nRetCode = -1;
                            ret.sErrorMsg = ex.Message;
                            WHelper.AppendEventLog(LogLevel.Error, $"Biz SetProdWeight " + ret.sErrorMsg);
                        }
                    }
                    ret.retVal.Add(reqRow);
                }
            }
            catch (Exception ex)
            {
                WHelper.AppendEventLog(LogLevel.Error, $"Biz SetProdWeight Exception: {ex.ToString()}");
                ret.nRetCode = -1;
                ret.sErrorMsg = "Exception: " + ex.Message;
            }

            return ret;
        }
        
#if OTHER_VERSION // another version of TxnPlanGenLongRebalance, named as the service constant it sends: CATSDLIAwaitAdapter.ProductsAndPlans.cs builds it
        /// <summary>
        /// Asks the service for a long-side rebalancing trade plan for one product and vacId. Each
        /// output row becomes one TradePlanItem.
        /// </summary>
        public static async Task<CRetVal<List<TradePlanItem>>> SvcTxnPlanGenLongRebalance(string acctType, string acct, string prodCode, string vacId)
        {
            var ret = new CRetVal<List<TradePlanItem>>();
            // retVal starts as an empty list so that error returns still carry a list.
            ret.retVal = new List<TradePlanItem>();
            
            try
            {
                var acctRet = await AgreeMarginAutoHSCreditAcctTradeLoginMng.TranslateFastToHSAcct(acctType, acct);
                if (acctRet.nRetCode != 0)
                {
                    ret.nRetCode = acctRet.nRetCode;
                    ret.sErrorMsg = acctRet.sErrorMsg;
                    return ret;
                }
                acctType = acctRet.retVal.Item1;
                acct = acctRet.retVal.Item2;

                var fbb = new FlatBufferBuilder(1024);

                var cvLst = new List<Offset<wellavex.ColVal>>();

                cvLst.AddRange(new Offset<wellavex.ColVal>[]{
                    wellavex.ColVal.CreateColVal(fbb, fbb.CreateString("finAcNo"), fbb.CreateString(CATSDLIAwaitAdapter.GetFundAcct(acctType, acct) ?? "")),
                    wellavex.ColVal.CreateColVal(fbb, fbb.CreateString("prodCode"), fbb.CreateString(prodCode ?? "")),
                    wellavex.ColVal.CreateColVal(fbb, fbb.CreateString("vacId"), fbb.CreateString(vacId ?? "")),
                });

                cvLst.AddRange(CATSDLIAwaitAdapter.SetPortfolioSvcCommonParam(acctType, acct, fbb));

                var req1Rows = wellavex.Row.CreateRow(fbb, 0, wellavex.Row.CreateAstColValVector(fbb, cvLst.ToArray()));
                var req2 = wellavex.Request.CreateRequest(fbb, fbb.CreateString(CATSDLIAwaitAdapter.SvcTxnPlanGenLongRebalance), req1Rows);
                var reqRoot = wellavex.RootData.CreateRootData(fbb, wellavex.TransData.Request, req2.Value);
                fbb.Finish(reqRoot.Value);
                var queryString = Convert.ToBase64String(fbb.DataBuffer.ToSizedArray());

                var reqString = PortfolioServiceUtils.DecodeFlatbufferRequest(queryString);
                WHelper.AppendEventLog(LogLevel.Info, $"Biz TxnPlanGenLongRebalance " + reqString);

                var retQuery = await CATSUtilityAdapter.QueryFlatBuffer(CATSDLIAwaitAdapter.GetPortfolioServiceReqName(CATSDLIAwaitAdapter.SvcTxnPlanGenLongRebalance), queryString, CATSBizManager.GetInstance());
                // On a transport failure, the method returns early with the empty plan.
                if (retQuery.nRetCode != 0)
                {
                    ret.nRetCode = retQuery.nRetCode;
                    ret.sErrorMsg = retQuery.sErrorMsg;
                    return ret;
                }

                var root = wellavex.RootData.GetRootAsRootData(retQuery.retVal);
                var rsp = root.StData<wellavex.Response>().Value;
                // If the service returns an error, its code and text are passed through unchanged.
                if (rsp.IRetCode != 0)
                {
                    ret.nRetCode = rsp.IRetCode;
                    ret.sErrorMsg = rsp.SzErrInfo;
                    return ret;
                }

                for (int i = 0; i < rsp.AstOutputLength; i++)
                {
                    var item = rsp.AstOutput(i).Value;
                    var reqRow = new TradePlanItem();
                    for (int j = 0; j < item.AstColValLength; j++)
                    {
                        try
                        {
                            var colVal = item.AstColVal(j).Value;
                            var colName = colVal.SzColName;
                            var colValue = colVal.SzColValue;
                            // The same reflection rule applies here. Only string-typed properties
                            // named like the columns get filled, and unknown columns are ignored.
                            reqRow.GetType().GetProperty(colName)?.SetValue(reqRow, colValue);
                        }
                        catch (Exception ex)
                        {
                            // The error is recorded but the row is still appended, so a partly
                            // filled plan item can reach the caller.
                            ret.nRetCode = -1;
                            ret.sErrorMsg = ex.Message;
                            WHelper.AppendEventLog(LogLevel.Error, $"Biz TxnPlanGenLongRebalance " + ret.sErrorMsg);
                        }
                    }
                    ret.retVal.Add(reqRow);
                }
            }
            catch (Exception ex)
            {
                // The log prefix matches the Info entry above so that a request and its failure
                // can be paired in the event log.
                WHelper.AppendEventLog(LogLevel.Error, $"Biz TxnPlanGenLongRebalance Exception: {ex.ToString()}");
                ret.nRetCode = -1;
                ret.sErrorMsg = "Exception: " + ex.Message;
            }

            return ret;
        }
#endif
    }
}
