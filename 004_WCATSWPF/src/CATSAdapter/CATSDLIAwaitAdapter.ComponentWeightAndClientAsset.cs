using CATSBizManager_CSharp;
using zentevia;
using Google.FlatBuffers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.FinancingMargin;
using WCATSWPF.ViewModel.Strategy.PortfolioService;
namespace WCATSWPF.CATSAdapter
{
    internal static partial class CATSDLIAwaitAdapter
    {
        // SVC_Client_SLO_SELLBUY
#if OTHER_VERSION // another version of GetClientSloSellbuy: CATSDLIAwaitAdapter.ProductsAndPlans.cs builds it
        public static async Task<CRetVal<List<ClientSloSellbuyItem>>> GetClientSloSellbuy(
           string acctType,
           string acct
       )
        {
            var retVal = new CRetVal<List<ClientSloSellbuyItem>>();
            retVal.retVal = new List<ClientSloSellbuyItem>();

            try
            {
                //FastAcct ==> HSAcct
                var taskHsAccTranslate = await AgreeMarginAutoHSCreditAcctTradeLoginMng.TranslateFastToHSAcct(
                    acctType,
                    acct);
                if (taskHsAccTranslate.nRetCode != 0)
                {
                    retVal.nRetCode = taskHsAccTranslate.nRetCode;
                    retVal.sErrorMsg = taskHsAccTranslate.sErrorMsg;
                }
                // From here on, acctType and acct hold the broker's form of the account. The
                // request fields below are built from that form.
                acctType = taskHsAccTranslate.retVal.Item1;
                acct = taskHsAccTranslate.retVal.Item2;

                var builder = new FlatBufferBuilder(1024);

                // 컬럼리스트
                var Acolvallist = new List<Offset<ColVal>>();
                // The strings are created inside the CreateColVal arguments, so their offsets
                // exist before the ColVal table that points to them. FlatBuffers needs this:
                // everything a table points to must be built before the table starts.
                Acolvallist.AddRange(new[] {
                    ColVal.CreateColVal(builder, builder.CreateString("finAcNo"), builder.CreateString(GetFundAcct(acctType,acct)??"")),
                });
                // The common parameters are added after finAcNo, so the columns go out in that
                // order in the row.
                Acolvallist.AddRange(SetPortfolioSvcCommonParam(acctType, acct, builder));

                // 데이터 레코드
                var rowoffset = 0;
                // The vector of column offsets is built before the Row table that holds it. The
                // order is child first, then parent.
                var row = Row.CreateRow(
                    builder,
                    rowoffset,
                    Row.CreateAstColValVector(builder, Acolvallist.ToArray())
                );

                // The service name string sent in the request also picks the request name passed
                // to QueryFlatBuffer below. The two must name the same service.
                var req = Request.CreateRequest(
                    builder,
                    builder.CreateString(SvcClientSloSellbuy),
                    row // 데이터 
                );

                var rootData = RootData.CreateRootData(
                    builder,
                    TransData.Request,
                    req.Value
                );
                // Finish has to run before the buffer is read. ToSizedArray then returns only the
                // bytes written, not the whole 1024-byte start capacity, which grows as needed.
                builder.Finish(rootData.Value);
                // The packet is sent as Base64 text because QueryFlatBuffer takes the request as a
                // string.
                var Js_packet = Convert.ToBase64String(builder.DataBuffer.ToSizedArray());
                //테스트 출력
                var strReqWELLAVEX = PortfolioServiceUtils.DecodeFlatbufferRequest(Js_packet);
                WHelper.AppendEventLog(LogLevel.Info, $"Biz GetClientSloSellbuy {strReqWELLAVEX}");
                var response = await CATSUtilityAdapter.QueryFlatBuffer(GetPortfolioServiceReqName(SvcClientSloSellbuy), Js_packet, CATSBizManager.GetInstance(), 0);
                // This is a transport or framework failure. No reply buffer is read in that case.
                if (response.nRetCode != 0)
                {
                    retVal.nRetCode = response.nRetCode;
                    retVal.sErrorMsg = response.sErrorMsg;
                    return retVal;
                }

                // A reply that arrived can still carry a service-side error code. That code and
                // its message are passed to the caller as they are.
                var dataRes = RootData.GetRootAsRootData(response.retVal).StData<Response>().Value;
                if (dataRes.IRetCode != 0)
                {
                    retVal.nRetCode = dataRes.IRetCode;
                    retVal.sErrorMsg = dataRes.SzErrInfo;
                    return retVal;
                }

                // Each output row becomes one item. If there are zero rows, the result is an empty
                // list with code 0.
                for (int i = 0; i < dataRes.AstOutputLength; i++)
                {
                    var rowres = dataRes.AstOutput(i).Value;

                    var ToHsitem = new ClientSloSellbuyItem ();
                    for (int j = 0; j < rowres.AstColValLength; j++)
                    {
                        try
                        {
                            var colval = rowres.AstColVal(j).Value;
                            var propName = colval.SzColName;
                            var propValue = colval.SzColValue;
                            // Each column name must match a public property of the item exactly,
                            // including case, because GetProperty does an ordinal lookup. Columns
                            // with no matching property give null and are skipped.
                            var prop = ToHsitem.GetType().GetProperty(propName);
                            // The value is always passed as a string, so the property must be of
                            // type string. Any other property type makes SetValue throw, and the
                            // catch below handles that.
                            prop?.SetValue(ToHsitem, propValue);
                        }
                        catch (Exception ex)
                        {
                            // A bad column only marks the whole result -1. The loop goes on with
                            // the next column, and the partly filled item is still added to the
                            // list.
                            retVal.nRetCode = -1;
                            retVal.sErrorMsg = ex.Message;
                            WHelper.AppendEventLog(LogLevel.Error, $"Biz GetClientSloSellbuy {retVal.sErrorMsg}");
                        }
                    }

                    retVal.retVal.Add(ToHsitem);
                }
            }
            catch (Exception ex)
            {
                // The outer catch also covers failures while translating the account, building the
                // request or parsing the reply. The list may hold the items added before the
                // failure.
                WHelper.AppendEventLog(LogLevel.Error, $"Biz GetClientSloSellbuy Exception: {ex.ToString()}");
                retVal.nRetCode = -1;
                retVal.sErrorMsg = "Exception: " + ex.Message;
            }
            return retVal;
        }
#endif
        //상품코드로 상품구성요소 상품 받아오기
#if OTHER_VERSION // another version of GetProdByDist: CATSDLIAwaitAdapter.ProductsAndPlans.cs builds it
        public static async Task<CRetVal<List<ProductItem>>> GetProdByDist(
            string acctType,
            string acct,
            string prodDist)
        {
            string curAcctType;
            string curAcct;
            var retVal = new CRetVal<List<ProductItem>>();
            retVal.retVal = new List<ProductItem>();

            try
            {
                // Keep the account as the caller gave it, before it is translated to the broker's
                // form. Each returned item is stamped with this caller-side pair, not the
                // translated one.
                curAcctType = acctType;
                curAcct = acct;
                //FastAcct ==> HSAcct
                var taskHsAccTranslate = await AgreeMarginAutoHSCreditAcctTradeLoginMng.TranslateFastToHSAcct(
                    acctType,
                    acct);
                if(taskHsAccTranslate.nRetCode != 0)
                {
                    retVal.nRetCode = taskHsAccTranslate.nRetCode;
                    retVal.sErrorMsg = taskHsAccTranslate.sErrorMsg;
                }
                acctType = taskHsAccTranslate.retVal.Item1;
                acct = taskHsAccTranslate.retVal.Item2;

                var builder = new FlatBufferBuilder(1024);

                // 컬럼리스트
                var Acolvallist = new List<Offset<ColVal>>();
                // prodDist is sent as an empty string when it is null.
                Acolvallist.AddRange(new[] {
                    ColVal.CreateColVal(builder, builder.CreateString("finAcNo"), builder.CreateString(GetFundAcct(acctType,acct)??"")),
                    ColVal.CreateColVal(builder, builder.CreateString("prodDist"), builder.CreateString(prodDist??""))
                });
                Acolvallist.AddRange(SetPortfolioSvcCommonParam(acctType, acct, builder));

                // 데이터 레코드
                var rowoffset = 0;
                var row = Row.CreateRow(
                    builder,
                    rowoffset,
                    Row.CreateAstColValVector(builder, Acolvallist.ToArray())
                );

                var req = Request.CreateRequest(
                    builder,
                    builder.CreateString(SvcMarginProductGetProdByDist),
                    row // 데이터 
                );

                var rootData = RootData.CreateRootData(
                    builder,
                    TransData.Request,
                    req.Value
                );
                builder.Finish(rootData.Value);
                var Js_packet = Convert.ToBase64String(builder.DataBuffer.ToSizedArray());
                //테스트 출력
                var strReqWELLAVEX = PortfolioServiceUtils.DecodeFlatbufferRequest(Js_packet);
                WHelper.AppendEventLog(LogLevel.Info, $"Biz GetProdByDist {strReqWELLAVEX}");
                var response = await CATSUtilityAdapter.QueryFlatBuffer(GetPortfolioServiceReqName(SvcMarginProductGetProdByDist), Js_packet, CATSBizManager.GetInstance(), 0);
                if (response.nRetCode != 0)
                {
                    retVal.nRetCode = response.nRetCode;
                    retVal.sErrorMsg = response.sErrorMsg;
                    return retVal;
                }

                var dataRes = RootData.GetRootAsRootData(response.retVal).StData<Response>().Value;
                if (dataRes.IRetCode != 0)
                {
                    retVal.nRetCode = dataRes.IRetCode;
                    retVal.sErrorMsg = dataRes.SzErrInfo;
                    return retVal;
                }

                for (int i = 0; i < dataRes.AstOutputLength; i++)
                {
                    var rowres = dataRes.AstOutput(i).Value;

                    var ToHsitem = new ProductItem();
                    for (int j = 0; j < rowres.AstColValLength; j++)
                    {
                        try
                        {
                            var colval = rowres.AstColVal(j).Value;
                            var propName = colval.SzColName;
                            var propValue = colval.SzColValue;
                            // Column names are matched to ProductItem properties here in the same
                            // way as in GetClientSloSellbuy. Unknown names are skipped and the
                            // values are set as strings.
                            var prop = ToHsitem.GetType().GetProperty(propName);
                            prop?.SetValue(ToHsitem, propValue);
                        }
                        catch (Exception ex)
                        {
                            // A column failure sets -1 but does not stop the row. The item still
                            // gets the account fields and is added.
                            retVal.nRetCode = -1;
                            retVal.sErrorMsg = ex.Message;
                            WHelper.AppendEventLog(LogLevel.Error, $"Biz GetProdByDist {retVal.sErrorMsg}");
                        }
                    }
                    // These fields are set after the column loop, so they override any acctType or
                    // finAcNo column the service returns.
                    ToHsitem.acctType = curAcctType;
                    ToHsitem.finAcNo = curAcct;
                    retVal.retVal.Add(ToHsitem);
                }
            }
            catch (Exception ex)
            {
                WHelper.AppendEventLog(LogLevel.Error, $"Biz GetProdByDist Exception: {ex.ToString()}");
                retVal.nRetCode = -1;
                retVal.sErrorMsg = "Exception: " + ex.Message;
            }
            return retVal;
        }
#endif

        //상품코드로 상품구성요소 상품 비중 받아오기
        public static async Task<CRetVal<List<ProductProdCalculationWeightItem>>> GetProdComponentWeight(
           string acctType,
           string acct,
           string prodCode
       )
        {
            var retVal = new CRetVal<List<ProductProdCalculationWeightItem>>();
            retVal.retVal = new List<ProductProdCalculationWeightItem>();

            try
            {
                //FastAcct ==> HSAcct
                var taskHsAccTranslate = await AgreeMarginAutoHSCreditAcctTradeLoginMng.TranslateFastToHSAcct(
                    acctType,
                    acct);
                if (taskHsAccTranslate.nRetCode != 0)
                {
                    retVal.nRetCode = taskHsAccTranslate.nRetCode;
                    retVal.sErrorMsg = taskHsAccTranslate.sErrorMsg;
                    return retVal;
                }
                acctType = taskHsAccTranslate.retVal.Item1;
                acct = taskHsAccTranslate.retVal.Item2;

                var builder = new FlatBufferBuilder(1024);

                // 컬럼리스트
                var Acolvallist = new List<Offset<ColVal>>();
                // prodCode is sent as an empty string when it is null.
                Acolvallist.AddRange(new[] {
                    ColVal.CreateColVal(builder, builder.CreateString("finAcNo"), builder.CreateString(GetFundAcct(acctType,acct)??"")),
                    ColVal.CreateColVal(builder, builder.CreateString("prodCode"), builder.CreateString(prodCode??""))
                });
                Acolvallist.AddRange(SetPortfolioSvcCommonParam(acctType, acct, builder));

                // 데이터 레코드
                var rowoffset = 0;
                var row = Row.CreateRow(
                    builder,
                    rowoffset,
                    Row.CreateAstColValVector(builder, Acolvallist.ToArray())
                );

                var req = Request.CreateRequest(
                    builder,
                    builder.CreateString(SvcMarginProductProdGetProdComponentWeight),
                    row // 데이터 
                );

                var rootData = RootData.CreateRootData(
                    builder,
                    TransData.Request,
                    req.Value
                );
                builder.Finish(rootData.Value);
                var Js_packet = Convert.ToBase64String(builder.DataBuffer.ToSizedArray());
                //테스트 출력
                var strReqWELLAVEX = PortfolioServiceUtils.DecodeFlatbufferRequest(Js_packet);
                WHelper.AppendEventLog(LogLevel.Info, $"Biz GetProdComponentWeight {strReqWELLAVEX}");
                var response = await CATSUtilityAdapter.QueryFlatBuffer(GetPortfolioServiceReqName(SvcMarginProductProdGetProdComponentWeight), Js_packet, CATSBizManager.GetInstance(), 0);
                if (response.nRetCode != 0)
                {
                    retVal.nRetCode = response.nRetCode;
                    retVal.sErrorMsg = response.sErrorMsg;
                    return retVal;
                }

                var dataRes = RootData.GetRootAsRootData(response.retVal).StData<Response>().Value;
                if (dataRes.IRetCode != 0)
                {
                    retVal.nRetCode = dataRes.IRetCode;
                    retVal.sErrorMsg = dataRes.SzErrInfo;
                    return retVal;
                }

                for (int i = 0; i < dataRes.AstOutputLength; i++)
                {
                    var rowres = dataRes.AstOutput(i).Value;

                    var ToHsitem = new ProductProdCalculationWeightItem();
                    for (int j = 0; j < rowres.AstColValLength; j++)
                    {
                        try
                        {
                            var colval = rowres.AstColVal(j).Value;
                            var propName = colval.SzColName;
                            var propValue = colval.SzColValue;
                            var prop = ToHsitem.GetType().GetProperty(propName);
                            // Weight columns are mapped by name to string properties, the same way
                            // as in the other methods.
                            prop?.SetValue(ToHsitem, propValue);
                        }
                        catch (Exception ex)
                        {
                            retVal.nRetCode = -1;
                            retVal.sErrorMsg = ex.Message;
                            WHelper.AppendEventLog(LogLevel.Error, $"Biz GetProdComponentWeight {retVal.sErrorMsg}");
                        }
                    }

                    retVal.retVal.Add(ToHsitem);
                }
            }
            catch (Exception ex)
            {
                WHelper.AppendEventLog(LogLevel.Error, $"Biz GetProdComponentWeight Exception: {ex.ToString()}");
                retVal.nRetCode = -1;
                retVal.sErrorMsg = "Exception: " + ex.Message;
            }
            return retVal;
        }
        /// <summary>
        /// This method translates the account and builds the column list. It returns the empty
        /// list, or an error code if an exception was thrown.
        /// </summary>
        public static async Task<CRetVal<List<ClientAssetItem>>> GetClientAsset(
           string acctType,
           string acct,
           string vacId
       )
        {
            string curAcctType;
            string curAcct;
            var retVal = new CRetVal<List<ClientAssetItem>>();
            retVal.retVal = new List<ClientAssetItem>();

            try
            {
                //FastAcct ==> HSAcct
                var taskHsAccTranslate = await AgreeMarginAutoHSCreditAcctTradeLoginMng.TranslateFastToHSAcct(
                    acctType,
                    acct);
                if (taskHsAccTranslate.nRetCode != 0)
                {
                    retVal.nRetCode = taskHsAccTranslate.nRetCode;
                    retVal.sErrorMsg = taskHsAccTranslate.sErrorMsg;
                    return retVal;
                }
                acctType = taskHsAccTranslate.retVal.Item1;
                acct = taskHsAccTranslate.retVal.Item2;

                var builder = new FlatBufferBuilder(1024);

                // 컬럼리스트
                var Acolvallist = new List<Offset<ColVal>>();
                // vacId is sent as an empty string when it is null.
                Acolvallist.AddRange(new[] {
                    ColVal.CreateColVal(builder, builder.CreateString("finAcNo"), builder.CreateString(GetFundAcct(acctType,acct)??"")),
                    ColVal.CreateColVal(builder, builder.CreateString("vacId"), builder.CreateString(vacId??""))
                });
                Acolvallist.AddRange(SetPortfolioSvcCommonParam(acctType, acct, builder));
            }
            catch (Exception ex)
            {
                WHelper.AppendEventLog(LogLevel.Error, $"Biz GetProdComponentWeight Exception: {ex.ToString()}");
                retVal.nRetCode = -1;
                retVal.sErrorMsg = "Exception: " + ex.Message;
            }
            return retVal;
        }
    }
}
