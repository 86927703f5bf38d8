/*
 * Sends a customer product-update request to the portfolio service and collects per-account net
 * values for EQD accounts. UpdProdByCustomer translates the account, builds a FlatBuffer request
 * of name/value string columns plus the common service parameters, sends it Base64-encoded and
 * reads a single string back from the response. CATSEQDAvaAmountUpdateAdapter is a lazily created
 * shared instance. Its GetVavNationalNet walks a list of accounts and resolves each EQD account's
 * fund, waiting for it if needed. It maps the fund currency, queries the net value and gathers the
 * results in EQDAvaAmountInfos while IsQuerying is true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using WCATSWPF.DataModel;
using WCATSWPF.ViewModel;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.FinancingMargin;
using WCATSWPF.Const;
using CATSBizManager_CSharp;
using LogLevel = WCATSWPF.Const.LogLevel;
using WCATSWPF.ViewModel.Strategy.PortfolioService;
using Google.FlatBuffers;
using WCATSWPF.ViewModel.Mine;
using WCATSWPF.ViewModel.OTC;
using DordeRo;

namespace WCATSWPF.CATSAdapter
{
    using wellavex = zentevia;
    internal static partial class CATSDLIAwaitAdapter
    {
        /// <summary>
        /// Returns the service's answer in retVal. nRetCode is non-zero when translation, transport
        /// or the service fails, and -1 when an exception is caught.
        /// </summary>
        public static async Task<CRetVal<string>> UpdProdByCustomer(string acctType, string acct, UpdProdByCustomerReq req)
        {
            var ret = new CRetVal<string>();
            try
            {
                var hsAcct = await AgreeMarginAutoHSCreditAcctTradeLoginMng.TranslateFastToHSAcct(acctType, acct);
                // A failed translation records the error and returns at once, so no request is
                // sent.
                if (hsAcct.nRetCode != 0)
                {
                    ret.nRetCode = hsAcct.nRetCode;
                    ret.sErrorMsg = hsAcct.sErrorMsg;
                    return ret;
                }
                // The translated pair replaces the caller's values, so the password lookup, fund
                // account and common parameters below all use the translated account.
                acctType = hsAcct.retVal.Item1;
                acct = hsAcct.retVal.Item2;

                string pwd = string.Empty;
                // The password starts empty and is filled through the ref parameter for the
                // current CATS account's sub-account, then converted with the service AES key.
                CATSBizManager.GetInstance().GetCatsAcctManager().GetSubAccPwd(CATSAccountInfoAdapter.GetCATSAccountInfo().CatsAccount, acctType, acct, ref pwd);
                pwd = GetPwdByServiceAESKey(pwd);

                // 1024 is only the starting buffer size; FlatBufferBuilder grows the buffer as
                // more data is added.
                var builder = new FlatBufferBuilder(1024);
                // Every column is a name/value string pair. Null text fields go out as empty
                // strings, so a null prodCode is sent as "prodCode" = "". Numeric fields are
                // formatted with ToString.
                Offset<wellavex.ColVal>[] colVals = new Offset<wellavex.ColVal>[]
                {
                    wellavex.ColVal.CreateColVal(builder, builder.CreateString("finAcNo"), builder.CreateString(GetFundAcct(acctType, acct) ?? "")),
                    wellavex.ColVal.CreateColVal(builder, builder.CreateString("prodCode"), builder.CreateString(req.prodCode ?? "")),
                    wellavex.ColVal.CreateColVal(builder, builder.CreateString("prodCode2"), builder.CreateString(req.prodCode2 ?? "")),
                    wellavex.ColVal.CreateColVal(builder, builder.CreateString("prodName"), builder.CreateString(req.prodName ?? "")),
                    wellavex.ColVal.CreateColVal(builder, builder.CreateString("prodEnglishName"), builder.CreateString(req.prodEnglishName ?? "")),
                    wellavex.ColVal.CreateColVal(builder, builder.CreateString("prodDepartment"), builder.CreateString(req.prodDepartment ?? "")),
                    wellavex.ColVal.CreateColVal(builder, builder.CreateString("prodType"), builder.CreateString(req.prodType ?? "")),
                    wellavex.ColVal.CreateColVal(builder, builder.CreateString("prodStatus"), builder.CreateString(req.prodStatus ?? "")),
                    wellavex.ColVal.CreateColVal(builder, builder.CreateString("prodDesc"), builder.CreateString(req.prodDesc ?? "")),
                    wellavex.ColVal.CreateColVal(builder, builder.CreateString("assetFoor"), builder.CreateString(req.assetFoor.ToString())),
                    wellavex.ColVal.CreateColVal(builder, builder.CreateString("assetCap"), builder.CreateString(req.assetCap.ToString())),
                    wellavex.ColVal.CreateColVal(builder, builder.CreateString("leverFloor"), builder.CreateString(req.leverFloor.ToString())),
                    wellavex.ColVal.CreateColVal(builder, builder.CreateString("leverCap"), builder.CreateString(req.leverCap.ToString())),
                    wellavex.ColVal.CreateColVal(builder, builder.CreateString("leverInit"), builder.CreateString(req.leverInit.ToString())),
                    wellavex.ColVal.CreateColVal(builder, builder.CreateString("weightType"), builder.CreateString(req.weightType ?? "")),
                    wellavex.ColVal.CreateColVal(builder, builder.CreateString("invObj"), builder.CreateString(req.invObj ?? "")),
                    wellavex.ColVal.CreateColVal(builder, builder.CreateString("invType"), builder.CreateString(req.invType ?? "")),
                    wellavex.ColVal.CreateColVal(builder, builder.CreateString("invSubType"), builder.CreateString(req.invSubType ?? "")),
                    wellavex.ColVal.CreateColVal(builder, builder.CreateString("interestRate"), builder.CreateString(req.interestRate.ToString())),
                    wellavex.ColVal.CreateColVal(builder, builder.CreateString("prodBasis"), builder.CreateString(req.prodBasis ?? "")),
                    wellavex.ColVal.CreateColVal(builder, builder.CreateString("prodBasisCode"), builder.CreateString(req.prodBasisCode ?? "")),
                    wellavex.ColVal.CreateColVal(builder, builder.CreateString("prodBasis2"), builder.CreateString(req.prodBasis2 ?? "")),
                    wellavex.ColVal.CreateColVal(builder, builder.CreateString("prodBasis2Code"), builder.CreateString(req.prodBasis2Code ?? "")),
                    wellavex.ColVal.CreateColVal(builder, builder.CreateString("basisDate"), builder.CreateString(req.basisDate ?? "")),
                    wellavex.ColVal.CreateColVal(builder, builder.CreateString("compactrateKindStr"), builder.CreateString(req.compactrateKindStr ?? "")),
                    wellavex.ColVal.CreateColVal(builder, builder.CreateString("openDir"), builder.CreateString(req.openDir ?? "")),
                    wellavex.ColVal.CreateColVal(builder, builder.CreateString("prodCategory"), builder.CreateString(req.prodCategory ?? "")),
                    wellavex.ColVal.CreateColVal(builder, builder.CreateString("updWeight"), builder.CreateString(req.updWeight.ToString())),
                    wellavex.ColVal.CreateColVal(builder, builder.CreateString("prodDistInit"), builder.CreateString(req.prodDistInit ?? ""))
                };
                // The common parameters must be created on this same builder, because FlatBuffer
                // offsets are only valid inside the builder that made them.
                colVals = colVals.Concat(SetPortfolioSvcCommonParam(acctType, acct, builder)).ToArray();

                // The row takes 0 as its first field, and its vector holds the product columns
                // followed by the common ones.
                var row = wellavex.Row.CreateRow(builder, 0, wellavex.Row.CreateAstColValVector(builder, colVals));
                var request = wellavex.Request.CreateRequest(builder, builder.CreateString(SvcMarginProductProdUpdProdByCustomer), row);
                var rootData = wellavex.RootData.CreateRootData(builder, wellavex.TransData.Request, request.Value);
                // Finish has to run after every table and string is built. It marks rootData as
                // the root that readers start from.
                builder.Finish(rootData.Value);

                // ToSizedArray copies only the written part of the buffer, and Base64 turns it
                // into the text payload that QueryFlatBuffer takes.
                string reqData = Convert.ToBase64String(builder.DataBuffer.ToSizedArray());
                // The decoded form is used only for the info log line; the Base64 payload is what
                // gets sent.
                string reqText = PortfolioServiceUtils.DecodeFlatbufferRequest(reqData);
                WHelper.AppendEventLog(LogLevel.Info, "Biz UpdProdByCustomer " + reqText);

                // The request name comes from the same service constant that was written inside
                // the request.
                var res = await CATSUtilityAdapter.QueryFlatBuffer(GetPortfolioServiceReqName(SvcMarginProductProdUpdProdByCustomer), reqData, CATSBizManager.GetInstance(), 0);
                if (res.nRetCode == 0)
                {
                    var resRoot = wellavex.RootData.GetRootAsRootData(res.retVal);
                    // The root's union is read as a Response.
                    var response = resRoot.StData<wellavex.Response>().Value;
                    if (response.IRetCode == 0)
                    {
                        // Every column of every output row is visited and each one overwrites
                        // retVal. The caller gets the last column value, and retVal stays unset
                        // when there is no output.
                        for (int i = 0; i < response.AstOutputLength; i++)
                        {
                            var outRow = response.AstOutput(i).Value;
                            for (int j = 0; j < outRow.AstColValLength; j++)
                            {
                                var colVal = outRow.AstColVal(j).Value;
                                ret.retVal = colVal.SzColValue;
                            }
                        }
                    }
                    else
                    {
                        // A service-level failure passes the response's own code and error text
                        // through.
                        ret.nRetCode = response.IRetCode;
                        ret.sErrorMsg = response.SzErrInfo;
                    }
                }
                else
                {
                    // A transport failure reported by QueryFlatBuffer is passed through unchanged.
                    ret.nRetCode = res.nRetCode;
                    ret.sErrorMsg = res.sErrorMsg;
                }
            }
            catch (Exception ex)
            {
                // The full exception text goes to the log, while the caller only gets -1 and the
                // message.
                WHelper.AppendEventLog(LogLevel.Error, "Biz UpdProdByCustomer Exception: {0}", ex.ToString());
                ret.nRetCode = -1;
                ret.sErrorMsg = "Exception: " + ex.Message;
            }
            return ret;
        }
    }

    public class CATSEQDAvaAmountUpdateAdapter
    {
        /// <summary>
        /// Serializes the lazy creation in Singleton, so concurrent first reads create just one
        /// instance.
        /// </summary>
        private static object _Mutext = new object();
        private static object _UpdateLock = new object();
        private static CATSEQDAvaAmountUpdateAdapter _Singleton;
        public static CATSEQDAvaAmountUpdateAdapter Singleton
        {
            get
            {
                lock (_Mutext)
                {
                    if (_Singleton == null)
                        _Singleton = new CATSEQDAvaAmountUpdateAdapter();
                    return _Singleton;
                }
            }
        }

        /// <summary>
        /// Set true at the start of GetVavNationalNet and false when the loop completes.
        /// </summary>
        public bool IsQuerying { get; private set; }

        /// <summary>
        /// Holds the results of the latest run. The list is cleared when a run starts and filled as
        /// each query succeeds.
        /// </summary>
        public List<EQDVavNationalNetItem> EQDAvaAmountInfos = new List<EQDVavNationalNetItem>();

        public CATSEQDAvaAmountUpdateAdapter()
        {
        }

        /// <summary>
        /// Processes accounts in order and awaits each query in turn, so only one net-value request
        /// is in flight at a time.
        /// </summary>
        public async Task GetVavNationalNet(List<ModelAccount> Accts)
        {
            IsQuerying = true;

            // Because the list is cleared before the loop, readers during a run see only the
            // accounts finished so far.
            EQDAvaAmountInfos.Clear();

            int counter = 0;

            foreach (var acctItme in Accts)
            {
                // Accounts that are not EQD are skipped and are not counted for throttling.
                if (CATSBizBase.IsEQDAcct(acctItme.AcctType))
                {
                    var infos = CATSAssetAdapter.Singleton.GetEQDFundList();
                    // Looks up the fund by both account number and account type in the asset
                    // adapter's current fund list.
                    var fund = infos.ToList().Find(y => y.Account == acctItme.Account && y.AccountType == acctItme.AcctType);
                    if (fund == null)
                    {
                        // A fund that has not arrived yet is polled for. The account is skipped if
                        // it still does not appear.
                        fund = await DelayGetFundItem(acctItme.AcctType, acctItme.Account);
                        if (fund == null)
                        {
                            continue;
                        }
                    }

                    // Both maps must match: the fund's currency key must map to a code, and that
                    // code must map to a name key. Otherwise the account is skipped and not
                    // counted.
                    if (OTCServiceUtils.CurrencyKeyToCodeUIKeyMap.ContainsKey(fund.Currency)
                        && OTCServiceUtils.CurrencyCodeToNameUIKeyMap.ContainsKey(OTCServiceUtils.CurrencyKeyToCodeUIKeyMap[fund.Currency]))
                    {
                        counter++;
                        string currency = OTCServiceUtils.CurrencyKeyToCodeUIKeyMap[fund.Currency];
                        var res = new CRetVal<EQDVavNationalNetItem>();
                        res = await CATSAwaitAdapter.GetVavNationalNet(acctItme.AcctType, acctItme.Account, currency);
                        if (res.nRetCode == 0 && res != null && res.retVal != null)
                        {
                            // The stored item carries the fund's currency key, not the code that
                            // was sent in the query.
                            res.retVal.Currency = fund.Currency;
                            EQDAvaAmountInfos.Add(res.retVal);
                        }
                        else
                        {
                            // A failed query is only logged; the account is left out of
                            // EQDAvaAmountInfos.
                            WHelper.AppendEventLog(LogLevel.Info, $"Biz GetVavNationalNet {res.sErrorMsg}");
                        }
                        // Pauses 1.5 s after every tenth query. For example, 25 queried accounts
                        // cause pauses after the 10th and 20th queries.
                        if (counter % 10 == 0)
                        {
                            await Task.Delay(1500);
                        }
                    }
                }
            }
            IsQuerying = false;
        }

        /// <summary>
        /// Polls the fund list up to six times, waiting 500 ms before each try, so it gives up
        /// after about 3 s and returns null.
        /// </summary>
        private async Task<FundBaseViewModel> DelayGetFundItem(string acctType, string acct)
        {
            int count = 6;
            do
            {
                // The count drops before each try, from 5 down to 0, so the loop makes exactly six
                // attempts.
                count--;
                await Task.Delay(500);
                var infos = CATSAssetAdapter.Singleton.GetEQDFundList();
                var fund1 = infos.ToList().Find(y => y.Account == acct && y.AccountType == acctType);
                if (fund1 != null)
                {
                    return fund1;
                }
            } while (count > 0);
            return null;
        }
    }
}
