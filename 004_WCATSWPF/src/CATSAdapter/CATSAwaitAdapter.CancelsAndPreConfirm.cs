  /*
   * Sends four securities-lending requests to the back-end service and turns each reply into a
   * view model: a pricing-parameter query by version, a subscription order cancel, a bid-quote
   * cancel and a subscription pre-confirmation. Every method takes the same path. It builds one
   * FlatBuffers request whose first row holds the common columns from SetAgreeMarginCommonParam
   * and whose second row holds the method's own columns, encodes it as Base64, logs a decoded copy
   * and awaits CATSUtilityAdapter.QueryFlatBuffer. The reply is checked for a transport error,
   * then for a service error, and only then are its output rows copied onto a new view model by
   * matching column names to property names. Each call has its own builder and result, so calls
   * share nothing but the column-name constants.
   */
  using CATSBizManager_CSharp;
  using Google.FlatBuffers;
  using WCATSWPF.Const;
  using WCATSWPF.Helper;
  using WCATSWPF.ViewModel.SecuritiesLending;
  using zentevia;

  namespace WCATSWPF.CATSAdapter;

  internal static partial class CATSAwaitAdapter
  {
      /// <summary>
      /// Column names of the pre-confirmation request (GetAppPreConfirmInfo): the fund account
      /// goes under "FundAccount" as in every other request of this service, the others under
      /// their own names.
      /// </summary>
      private const string FunAccount = "FundAccount";
      /// <summary>
      /// These strings are sent as-is as column names in the pre-confirmation row, so changing any
      /// value changes the request the server receives.
      /// </summary>
      private const string SecuCode = "SecuCode";
      private const string StockMkt = "StockMkt";
      private const string BusinessType = "BusinessType";
      private const string AppDate = "AppDate";
      private const string AppDateType = "AppDateType";
      private const string AppQty = "AppQty";
      private const string SlTerm = "SlTerm";
      private const string SlRate = "SlRate";
      private const string SubSlFees = "SubSlFees";
      private const string FineRate = "FineRate";
      private const string AgentSeatNo = "AgentSeatNo";
      private const string TrustParty = "TrustParty";
      private const string BidFlag = "BidFlag";
      private const string FundLendRate = "FundLendRate";
      private const string AutoPostponeAgreeFlag = "AutoPostponeAgreeFlag";
      private const string PostponeDeadline = "PostponeDeadline";
      private const string PostponeNum = "PostponeNum";

      /// <summary>
      /// 查询建议信息
      /// </summary>
      /// <param name="acctType"></param>
      /// <param name="acct"></param>
      /// <param name="version"></param>
      /// <returns></returns>
      public static async Task<CRetVal<AuctionPrameViewModel>> GetUpdataMessageInfo(string acctType, string acct, string version)
      {
          // The service code goes into the request body, while sendServiceName, derived from the
          // same code, is the name the query is sent and logged under.
          string sendService = SvcPriceBidICFConfirm;
          string sendServiceName = GetAgreeMarginServiceReqName(SvcPriceBidICFConfirm);
          CRetVal<AuctionPrameViewModel> retVal = new CRetVal<AuctionPrameViewModel>();
          // Filled in before sending so callers get a non-null view model even when the query
          // fails or the reply has no output rows.
          retVal.retVal = new AuctionPrameViewModel();
          // Copies of the caller's account identifiers, written onto the parsed model only after
          // every reply column has been applied.
          string _acctType = acctType;
          string _acct = acct;
          // 1024 bytes is only the starting capacity; the builder grows as strings and tables are
          // added.
          FlatBufferBuilder fbbuilder = new FlatBufferBuilder(1024);
          // The common columns are built in this same builder because FlatBuffers offsets only
          // point into the buffer that created them.
          var astColVal = SetAgreeMarginCommonParam(acctType, acct, fbbuilder);
          // If no fund account info is found, the null-conditional yields null and an empty string
          // is sent under FundAccount.
          var fundAccount = SecuritiesLendingHelper.GetFundAcctInfo(acctType, acct)?.FundAccount;
          // Each string is created before the ColVal that refers to it, since FlatBuffers needs
          // child objects finished before their parent; a blank or whitespace-only version is sent
          // as an empty string.
          Offset<ColVal>[] orderCol = [
                          ColVal.CreateColVal(fbbuilder, fbbuilder.CreateString("FundAccount"), fbbuilder.CreateString(fundAccount ?? "")),
                          ColVal.CreateColVal(fbbuilder, fbbuilder.CreateString("ICFVersion"), fbbuilder.CreateString(string.IsNullOrWhiteSpace(version) ? "" : version))
          ];
          int begin = 0;
          // frow carries the common columns and rrow the request-specific ones; both vectors must
          // exist before the rows that hold them are created.
          var frow = Row.CreateRow(fbbuilder, begin, Row.CreateAstColValVector(fbbuilder, [.. astColVal]));
          var rrow = Row.CreateRow(fbbuilder, begin, Row.CreateAstColValVector(fbbuilder, orderCol.ToArray()));
          var request = Request.CreateRequest(fbbuilder, fbbuilder.CreateString(sendService), frow, rrow);
          // The request is wrapped in the root union tagged TransData.Request, which the receiving
          // side uses to tell requests from responses.
          var root = RootData.CreateRootData(fbbuilder, TransData.Request, request.Value);
          // Finish must come before the bytes are read; ToSizedArray copies only the filled part
          // of the buffer, not its unused space.
          fbbuilder.Finish(root.Value);
          var sendData = Convert.ToBase64String(fbbuilder.DataBuffer.ToSizedArray());
          // The decoded text is used only for the log line; the Base64 data is what gets sent.
          var tmpstr = SecuritiesLendingHelper.DecodeFlatbufferRequest(sendData);
          WHelper.AppendEventLog(LogLevel.Info, " Info of send " + sendServiceName + ": " + tmpstr);
          var rqRet = await CATSUtilityAdapter.QueryFlatBuffer(sendServiceName, sendData, CATSBizManager.GetInstance());
          // Three outcomes: a nonzero transport code, a nonzero service code, or success with
          // output rows to parse.
          if (rqRet.nRetCode == 0)
          {
              var rootBuffer = RootData.GetRootAsRootData(rqRet.retVal);
              // The root union must hold a Response; reading .Value on an empty union throws, and
              // nothing here catches it.
              var responseBuffer = rootBuffer.StData<zentevia.Response>().Value;
              if (responseBuffer.IRetCode == 0)
              {
                  // Each row builds a new model that replaces retVal.retVal, so with several rows
                  // the last one wins, and with none the empty model set earlier is returned.
                  for (int i = 0; i < responseBuffer.AstOutputLength; i++)
                  {
                      var row = responseBuffer.AstOutput(i);
                      var input = new AuctionPrameViewModel();
                      for (int j = 0; j < row.Value.AstColValLength; j++)
                      {
                          try
                          {
                              var coloum = row.Value.AstColVal(j);
                              string name = coloum.Value.SzColName;
                              string value = coloum.Value.SzColValue;
                              // The property lookup is case-sensitive and covers public properties
                              // only; unknown column names are skipped by the null-conditional,
                              // and a property whose type is not string makes SetValue throw,
                              // which lands in the catch below.
                              input.GetType().GetProperty(name)?.SetValue(input, value);
                          }
                          catch (Exception ex)
                          {
                              // A failed column marks the whole result as -1 but the loop goes on,
                              // so the partly filled model is still returned with that code.
                              retVal.nRetCode = -1;
                              WHelper.AppendEventLog(LogLevel.Error, "error : {0}", ex.Message);
                          }
                      }

                      // Set after the column loop so the caller's account values win over any
                      // reply columns with the same names.
                      input.Acc_Type = _acctType;
                      input.ACCOUNT = _acct;
                      retVal.retVal = input;
                  }
              }
              else
              {
                  // The service's own code and error text are passed through unchanged;
                  // retVal.retVal stays the empty model.
                  retVal.nRetCode = responseBuffer.IRetCode;
                  retVal.sErrorMsg = responseBuffer.SzErrInfo;
              }
          }
          else
          {
              // The transport failed, so nothing is parsed and its code and message are returned
              // as they are.
              retVal.nRetCode = rqRet.nRetCode;
              retVal.sErrorMsg = rqRet.sErrorMsg;
          }
          return retVal;
      }


      /// <summary>
      /// 申购委托撤单
      /// </summary>
      /// <param name="acctType"></param>
      /// <param name="acct"></param>
      /// <param name="order_id">申购委托合同号</param>
      /// <returns></returns>
      public static async Task<CRetVal<ContractVoucherInputViewModel>> GetAppBOrderCancel(string acctType, string acct, string order_id)
      {
          // Cancels a subscription order by its contract number, with the same request and reply
          // handling as the query above.
          string sendService = SvcAppBOrderCancel;
          string sendServiceName = GetAgreeMarginServiceReqName(sendService);
          // Filled in before sending so a failed or empty reply still returns a non-null model.
          CRetVal<ContractVoucherInputViewModel> retVal = new CRetVal<ContractVoucherInputViewModel>();
          retVal.retVal = new ContractVoucherInputViewModel();
          string _acctType = acctType;
          string _acct = acct;
          FlatBufferBuilder fbbuilder = new FlatBufferBuilder(1024);
          var astColVal = SetAgreeMarginCommonParam(acctType, acct, fbbuilder);
          var fundAccount = SecuritiesLendingHelper.GetFundAcctInfo(acctType, acct)?.FundAccount;
          // The contract number goes under AppNo; a blank or whitespace-only order_id is sent as
          // an empty string rather than omitted.
          Offset<ColVal>[] orderCol = [
                          ColVal.CreateColVal(fbbuilder, fbbuilder.CreateString("FundAccount"), fbbuilder.CreateString(fundAccount ?? "")),
                          ColVal.CreateColVal(fbbuilder, fbbuilder.CreateString("AppNo"), fbbuilder.CreateString(string.IsNullOrWhiteSpace(order_id) ? "" : order_id))
          ];
          int begin = 0;
          // Common columns in the first row, the cancel columns in the second, both from the same
          // builder.
          var frow = Row.CreateRow(fbbuilder, begin, Row.CreateAstColValVector(fbbuilder, [.. astColVal]));
          var rrow = Row.CreateRow(fbbuilder, begin, Row.CreateAstColValVector(fbbuilder, orderCol.ToArray()));
          var request = Request.CreateRequest(fbbuilder, fbbuilder.CreateString(sendService), frow, rrow);
          var root = RootData.CreateRootData(fbbuilder, TransData.Request, request.Value);
          // Finish before reading the bytes, otherwise the root offset is not recorded and the
          // buffer cannot be read back.
          fbbuilder.Finish(root.Value);
          var sendData = Convert.ToBase64String(fbbuilder.DataBuffer.ToSizedArray());
          var tmpstr = SecuritiesLendingHelper.DecodeFlatbufferRequest(sendData);
          WHelper.AppendEventLog(LogLevel.Info, "Info of send " + sendServiceName + ": " + tmpstr);
          // sendServiceName, not the service code, selects the query target; the code itself
          // travels inside the request.
          var rqRet = await CATSUtilityAdapter.QueryFlatBuffer(sendServiceName, sendData, CATSBizManager.GetInstance());
          if (rqRet.nRetCode == 0)
          {
              var rootBuffer = RootData.GetRootAsRootData(rqRet.retVal);
              var responseBuffer = rootBuffer.StData<zentevia.Response>().Value;
              // Nonzero IRetCode means the service refused the cancel, and its message is copied
              // below.
              if (responseBuffer.IRetCode == 0)
              {
                  // As above, only the last output row ends up in the result.
                  for (int i = 0; i < responseBuffer.AstOutputLength; i++)
                  {
                      var row = responseBuffer.AstOutput(i);
                      var input = new ContractVoucherInputViewModel();
                      for (int j = 0; j < row.Value.AstColValLength; j++)
                      {
                          try
                          {
                              var coloum = row.Value.AstColVal(j);
                              string name = coloum.Value.SzColName;
                              string value = coloum.Value.SzColValue;
                              // Only string properties can take the value; other types throw and
                              // are caught per column.
                              input.GetType().GetProperty(name)?.SetValue(input, value);
                          }
                          catch (Exception ex)
                          {
                              // The code is set to -1 for a failed column while parsing continues.
                              retVal.nRetCode = -1;
                              WHelper.AppendEventLog(LogLevel.Error, "error : {0}", ex.Message);
                          }
                      }

                      // This view model names the account type ACCOUNT_TYPE, unlike the Acc_Type
                      // used by AuctionPrameViewModel.
                      input.ACCOUNT_TYPE = _acctType;
                      input.ACCOUNT = _acct;
                      retVal.retVal = input;
                  }
              }
              else
              {
                  retVal.nRetCode = responseBuffer.IRetCode;
                  retVal.sErrorMsg = responseBuffer.SzErrInfo;
              }
          }
          else
          {
              // Transport failure leaves the pre-filled empty model in place.
              retVal.nRetCode = rqRet.nRetCode;
              retVal.sErrorMsg = rqRet.sErrorMsg;
          }
          return retVal;
      }

      /// <summary>
      /// 投标报价撤单
      /// </summary>
      /// <param name="acctType"></param>
      /// <param name="acct"></param>
      /// <param name="bid_order_id">投标报价申报合同号</param>
      /// <returns></returns>
      public static async Task<CRetVal<AuctionPrameViewModel>> GetPriceBidBidOrderCancel(string acctType, string acct, string bid_order_id)
      {
          // Cancels a bid quote by its contract number and stamps the cancel time from this
          // machine's clock.
          string sendService = SvcPriceBidCancelBidOrder;
          string sendServiceName = GetAgreeMarginServiceReqName(SvcPriceBidCancelBidOrder);
          CRetVal<AuctionPrameViewModel> retVal = new CRetVal<AuctionPrameViewModel>();
          retVal.retVal = new AuctionPrameViewModel();
          string _acctType = acctType;
          string _acct = acct;
          FlatBufferBuilder fbbuilder = new FlatBufferBuilder(1024);
          // Taken from the local clock when the request is built, not when the server handles it.
          var now = DateTime.Now;
          // 24-hour format with seconds, so 9:05:07 PM becomes "21:05:07" in the time part.
          string bid_cancel_time = now.ToString("yyyy-MM-dd HH:mm:ss");
          SecuritiesLendingHelper.GetOpSite();
          var astColVal = SetAgreeMarginCommonParam(acctType, acct, fbbuilder);
          var fundAccount = SecuritiesLendingHelper.GetFundAcctInfo(acctType, acct)?.FundAccount;
          // Three columns: fund account, BidAppNo from bid_order_id (blank sent as empty) and
          // BidCancelTime from the stamp above.
          Offset<ColVal>[] orderCol = [
                          ColVal.CreateColVal(fbbuilder, fbbuilder.CreateString("FundAccount"), fbbuilder.CreateString(fundAccount ?? "")),
                          ColVal.CreateColVal(fbbuilder, fbbuilder.CreateString("BidAppNo"), fbbuilder.CreateString(string.IsNullOrWhiteSpace(bid_order_id) ? "" : bid_order_id)),
                          ColVal.CreateColVal(fbbuilder, fbbuilder.CreateString("BidCancelTime"), fbbuilder.CreateString(bid_cancel_time))
          ];
          int begin = 0;
          // Same two-row layout as the other requests: common columns first, cancel columns
          // second.
          var frow = Row.CreateRow(fbbuilder, begin, Row.CreateAstColValVector(fbbuilder, [.. astColVal]));
          var rrow = Row.CreateRow(fbbuilder, begin, Row.CreateAstColValVector(fbbuilder, orderCol.ToArray()));
          var request = Request.CreateRequest(fbbuilder, fbbuilder.CreateString(sendService), frow, rrow);
          var root = RootData.CreateRootData(fbbuilder, TransData.Request, request.Value);
          fbbuilder.Finish(root.Value);
          // Base64 because QueryFlatBuffer takes the payload as a string.
          var sendData = Convert.ToBase64String(fbbuilder.DataBuffer.ToSizedArray());
          var tmpstr = SecuritiesLendingHelper.DecodeFlatbufferRequest(sendData);
          WHelper.AppendEventLog(LogLevel.Info, " Info of send " + sendServiceName + ": " + tmpstr);
          var rqRet = await CATSUtilityAdapter.QueryFlatBuffer(sendServiceName, sendData, CATSBizManager.GetInstance());
          if (rqRet.nRetCode == 0)
          {
              var rootBuffer = RootData.GetRootAsRootData(rqRet.retVal);
              var responseBuffer = rootBuffer.StData<zentevia.Response>().Value;
              // Only a zero IRetCode lets the reply rows be parsed.
              if (responseBuffer.IRetCode == 0)
              {
                  for (int i = 0; i < responseBuffer.AstOutputLength; i++)
                  {
                      var row = responseBuffer.AstOutput(i);
                      var input = new AuctionPrameViewModel();
                      for (int j = 0; j < row.Value.AstColValLength; j++)
                      {
                          try
                          {
                              var coloum = row.Value.AstColVal(j);
                              string name = coloum.Value.SzColName;
                              string value = coloum.Value.SzColValue;
                              // Columns with no matching property are ignored without any error.
                              input.GetType().GetProperty(name)?.SetValue(input, value);
                          }
                          catch (Exception ex)
                          {
                              retVal.nRetCode = -1;
                              WHelper.AppendEventLog(LogLevel.Error, "error : {0}", ex.Message);
                          }
                      }

                      // Written last so reply columns cannot override the caller's account.
                      input.Acc_Type = _acctType;
                      input.ACCOUNT = _acct;
                      retVal.retVal = input;
                  }
              }
              else
              {
                  // The service's code and error text reach the caller unchanged.
                  retVal.nRetCode = responseBuffer.IRetCode;
                  retVal.sErrorMsg = responseBuffer.SzErrInfo;
              }
          }
          else
          {
              retVal.nRetCode = rqRet.nRetCode;
              retVal.sErrorMsg = rqRet.sErrorMsg;
          }
          return retVal;
      }

      /// <summary>
      /// 委托报价申报预确认 : 交易令牌
      /// </summary>
      /// <param name="acctType"></param>
      /// <param name="acct"></param>
      /// <param name="symbol"></param>
      /// <param name="market"></param>
      /// <param name="busi_code"></param>
      /// <param name="app_date"></param>
      /// <param name="app_date_type"></param>
      /// <param name="order_qty"></param>
      /// <param name="sl_days"></param>
      /// <param name="fare_rate"></param>
      /// <param name="sub_fare_ratio"></param>
      /// <param name="fine_ratio"></param>
      /// <param name="fundLendRate">融出参考利率</param>
      /// <param name="isOrienteering"></param>
      /// <param name="companyId">受托方</param>
      /// <param name="companyname">受托方</param>
      /// <returns></returns>
      public static async Task<CRetVal<ContractVoucherInputViewModel>> GetAppPreConfirmInfo(string acctType, string acct, string symbol, string market, string busi_code, string app_date, string app_date_type, int order_qty, int sl_days, double fare_rate, double sub_fare_ratio, double fine_ratio, string fundLendRate, bool isOrienteering, string companyId, string companyname, string bid_flag, double sl_rate, bool IsAutoPostpone = false, string AutoPostponeFlag = "0", int PostponeDays = 0)
      {
          // Asks the service to pre-confirm a subscription order, sending every term of the order
          // in one row and parsing the reply into a ContractVoucherInputViewModel.
          string sendService = SvcAppPreConfirm;
          string sendServiceName = GetAgreeMarginServiceReqName(SvcAppPreConfirm);
          CRetVal<ContractVoucherInputViewModel> retVal = new CRetVal<ContractVoucherInputViewModel>();
          // Filled in before sending so callers always get a non-null model.
          retVal.retVal = new ContractVoucherInputViewModel();
          string _acctType = acctType;
          string _acct = acct;
          FlatBufferBuilder fbbuilder = new FlatBufferBuilder(1024);
          // The common columns are built first in the same builder that holds the order row.
          var astColVal = SetAgreeMarginCommonParam(acctType, acct, fbbuilder);
          var fundAccount = SecuritiesLendingHelper.GetFundAcctInfo(acctType, acct)?.FundAccount;
          // Blank strings and non-positive numbers are sent as empty strings, except
          // AutoPostponeAgreeFlag, which is always "1" or "0" from IsAutoPostpone. SlRate,
          // SubSlFees and FineRate are divided by 100 and rounded to four places, so 3.5 goes out
          // as 0.035 and 1.23456 as 0.0123. Order quantity and term go out as plain integers, so
          // order_qty 0 sends an empty AppQty. The value of AutoPostponeFlag is sent under
          // PostponeDeadline, and PostponeDays under PostponeNum only when positive.
          Offset<ColVal>[] orderCol = [
                          ColVal.CreateColVal(fbbuilder, fbbuilder.CreateString(FunAccount), fbbuilder.CreateString(fundAccount ?? "")),
                          ColVal.CreateColVal(fbbuilder, fbbuilder.CreateString(SecuCode), fbbuilder.CreateString(string.IsNullOrWhiteSpace(symbol) ? "" : symbol)),
                          ColVal.CreateColVal(fbbuilder, fbbuilder.CreateString(StockMkt), fbbuilder.CreateString(string.IsNullOrWhiteSpace(market) ? "" : market)),
                          ColVal.CreateColVal(fbbuilder, fbbuilder.CreateString(BusinessType), fbbuilder.CreateString(string.IsNullOrWhiteSpace(busi_code) ? "" : busi_code)),
                          ColVal.CreateColVal(fbbuilder, fbbuilder.CreateString(AppDate), fbbuilder.CreateString(string.IsNullOrWhiteSpace(app_date) ? "" : app_date)),
                          ColVal.CreateColVal(fbbuilder, fbbuilder.CreateString(AppDateType), fbbuilder.CreateString(string.IsNullOrWhiteSpace(app_date_type) ? "" : app_date_type)),
                          ColVal.CreateColVal(fbbuilder, fbbuilder.CreateString(AppQty), fbbuilder.CreateString(order_qty > 0 ? order_qty.ToString() : "")),
                          ColVal.CreateColVal(fbbuilder, fbbuilder.CreateString(SlTerm), fbbuilder.CreateString(sl_days > 0 ? sl_days.ToString() : "")),
                          ColVal.CreateColVal(fbbuilder, fbbuilder.CreateString(SlRate), fbbuilder.CreateString(sl_rate > 0 ? Math.Round(sl_rate / 100, 4).ToString() : "")),

                          ColVal.CreateColVal(fbbuilder, fbbuilder.CreateString(SubSlFees), fbbuilder.CreateString(sub_fare_ratio > 0 ? Math.Round(sub_fare_ratio / 100, 4).ToString() : "")),
                          ColVal.CreateColVal(fbbuilder, fbbuilder.CreateString(FineRate), fbbuilder.CreateString(fine_ratio > 0 ? Math.Round(fine_ratio / 100, 4).ToString() : "")),
                          ColVal.CreateColVal(fbbuilder, fbbuilder.CreateString(AgentSeatNo), fbbuilder.CreateString(string.IsNullOrWhiteSpace(companyId) ? "" : companyId)),
                          ColVal.CreateColVal(fbbuilder, fbbuilder.CreateString(TrustParty), fbbuilder.CreateString(string.IsNullOrWhiteSpace(companyname) ? "" : companyname)),

                          ColVal.CreateColVal(fbbuilder, fbbuilder.CreateString(BidFlag), fbbuilder.CreateString(string.IsNullOrWhiteSpace(bid_flag) ? "" : bid_flag)),
                          ColVal.CreateColVal(fbbuilder, fbbuilder.CreateString(FundLendRate), fbbuilder.CreateString(string.IsNullOrWhiteSpace(fundLendRate) ? "" : fundLendRate)),
                          ColVal.CreateColVal(fbbuilder, fbbuilder.CreateString(AutoPostponeAgreeFlag), fbbuilder.CreateString(IsAutoPostpone ? "1" : "0")),
                          ColVal.CreateColVal(fbbuilder, fbbuilder.CreateString(PostponeDeadline), fbbuilder.CreateString(!string.IsNullOrWhiteSpace(AutoPostponeFlag) ? AutoPostponeFlag : "")),
                          ColVal.CreateColVal(fbbuilder, fbbuilder.CreateString(PostponeNum), fbbuilder.CreateString(PostponeDays > 0 ? PostponeDays.ToString() : "")),
          ];
          int begin = 0;
          // The first row holds the common columns and the second holds the eighteen order columns
          // in the order listed above.
          var frow = Row.CreateRow(fbbuilder, begin, Row.CreateAstColValVector(fbbuilder, [.. astColVal]));
          var rrow = Row.CreateRow(fbbuilder, begin, Row.CreateAstColValVector(fbbuilder, orderCol.ToArray()));
          var request = Request.CreateRequest(fbbuilder, fbbuilder.CreateString(sendService), frow, rrow);
          var root = RootData.CreateRootData(fbbuilder, TransData.Request, request.Value);
          // Finish seals the buffer; no more objects can be added to this builder afterwards.
          fbbuilder.Finish(root.Value);
          var sendData = Convert.ToBase64String(fbbuilder.DataBuffer.ToSizedArray());
          // Only the log uses the decoded text; the service receives sendData.
          var tmpstr = SecuritiesLendingHelper.DecodeFlatbufferRequest(sendData);
          WHelper.AppendEventLog(LogLevel.Info, "Info of send " + sendServiceName + ": " + tmpstr);
          var rqRet = await CATSUtilityAdapter.QueryFlatBuffer(sendServiceName, sendData, CATSBizManager.GetInstance());
          // The transport code is checked first; the service code only exists once a reply has
          // arrived.
          if (rqRet.nRetCode == 0)
          {
              var rootBuffer = RootData.GetRootAsRootData(rqRet.retVal);
              var responseBuffer = rootBuffer.StData<zentevia.Response>().Value;
              if (responseBuffer.IRetCode == 0)
              {
                  // Each output row replaces the previous result, so only the last row's values
                  // are returned.
                  for (int i = 0; i < responseBuffer.AstOutputLength; i++)
                  {
                      var row = responseBuffer.AstOutput(i);
                      var input = new ContractVoucherInputViewModel();
                      for (int j = 0; j < row.Value.AstColValLength; j++)
                      {
                          try
                          {
                              var coloum = row.Value.AstColVal(j);
                              string name = coloum.Value.SzColName;
                              string value = coloum.Value.SzColValue;
                              // The match is by exact, case-sensitive property name, and only
                              // string-typed properties accept the value.
                              input.GetType().GetProperty(name)?.SetValue(input, value);
                          }
                          catch (Exception ex)
                          {
                              // A failing column sets -1 but does not stop the remaining columns
                              // or rows.
                              retVal.nRetCode = -1;
                              WHelper.AppendEventLog(LogLevel.Error, $"error : {ex.Message}");
                          }
                      }

                      // After the column loop, so the caller's account type and account always
                      // overwrite any reply values.
                      input.ACCOUNT_TYPE = _acctType;
                      input.ACCOUNT = _acct;
                      retVal.retVal = input;
                  }
              }
              else
              {
                  // The rejection code and message are returned with the empty pre-filled model.
                  retVal.nRetCode = responseBuffer.IRetCode;
                  retVal.sErrorMsg = responseBuffer.SzErrInfo;
              }
          }
          else
          {
              // On transport failure the reply is never parsed.
              retVal.nRetCode = rqRet.nRetCode;
              retVal.sErrorMsg = rqRet.sErrorMsg;
          }
          return retVal;
      }


  }
