/*
 * Converts records returned by the portfolio services into the values the WPF view models show,
 * and keeps a small cache of fund account records. A request payload arrives as Base64 FlatBuffers
 * and is turned into "name=value" text. Reply rows are mapped onto TradePlanItem properties by
 * column name through reflection. The Copy methods move an item's fields onto a view model.
 * Numeric strings are applied only when they pass IsDoubleNotNaN, and are then wrapped in a
 * UIPrice with a per-field format string. Embedded JSON fields are deserialized with Newtonsoft,
 * and their failures are logged and shown in a message box. Several copiers look up a market-data
 * Commodity by "code.exchange" to get a price precision, tick size or lot size. The account cache
 * is a static list that is only touched under one shared lock.
 */
using CATSBizManager_CSharp;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Strategy.PortfolioService
{
    using wellavex = zentevia;
    /// <summary>
    /// Static helper class with no instance state. The only shared state is the account cache with
    /// its lock and the placeholder DefRnfValue, so the Copy methods depend only on their arguments
    /// and the market-data manager.
    /// </summary>
    public class PortfolioServiceUtils
    {
        public const int UpdateInterval = 5;
        /// <summary>
        /// Lock taken by each of the four cache methods at the end of the class. It is public, so
        /// other code can lock on it too, and would then block those methods for as long as it
        /// holds the lock.
        /// </summary>
        public static object SyncAcctInfoCacheObject = new ();
        /// <summary>
        /// List&lt;T&gt; is not thread-safe, so every read or write goes through the lock. Records
        /// are matched on the (acctType, acct) pair, but nothing stops the same pair from being
        /// added twice.
        /// </summary>
        private static List<FundAcctInfoItem> FundAcctInfoCache { get; set; } = new List<FundAcctInfoItem>();
        /// <summary>
        /// One shared instance wrapping NaN with NAString "--". It is assigned to LeverRatio for
        /// negative ratios. Every view model that receives it refers to this same object, so
        /// changing it would change all of them at once.
        /// </summary>
        public static readonly WCATSWPF.Common.UIPrice DefRnfValue = new WCATSWPF.Common.UIPrice(double.NaN) { NAString = "--" };

        /// <summary>
        /// Turns a Base64-encoded FlatBuffers request into flat "name=value" text for its single
        /// input row. Any column named PASSWORD, in any letter case, is left out. Invalid Base64
        /// makes Convert.FromBase64String throw FormatException, which this method does not catch.
        /// An input row with no columns yields the empty string this starts from.
        /// </summary>
        public static string DecodeFlatbufferRequest(string req)
        {
            string reqParm = "";
            // The root table is read straight from the decoded bytes. Its StData union is taken as
            // a Request, and that request's StInput is the row to print. Each .Value below assumes
            // the optional field is present and throws if it is absent.
            wellavex.RootData root = wellavex.RootData.GetRootAsRootData(new Google.FlatBuffers.ByteBuffer(Convert.FromBase64String(req)));
            wellavex.Request pck = root.StData<wellavex.Request>().Value;
            wellavex.Row row = pck.StInput.Value;
            for (int i = 0; i < row.AstColValLength; i++)
            {
                wellavex.ColVal colVal = row.AstColVal(i).Value;
                // The column name is upper-cased before the comparison, so "password", "Password"
                // and "PASSWORD" are all skipped. The value of such a column never reaches the
                // returned text.
                if (colVal.SzColName.ToUpper() == "PASSWORD")
                {
                    continue;
                }
                reqParm += colVal.SzColName;
                reqParm += "=";
                reqParm += colVal.SzColValue;
                // A comma follows a written pair only when its index is not the last one. Example:
                // columns USER=a, PASSWORD=x and TYPE=1 give "USER=a,TYPE=1". The skipped middle
                // column adds neither a pair nor a comma, while index 0 adds its comma.
                if (i < row.AstColValLength - 1)
                {
                    reqParm += ",";
                }
            }
            return reqParm;
        }

        /// <summary>
        /// The trade plans of a service reply: one TradePlanItem per output row, each column set on
        /// the property of the same name (columns without one are skipped; a column that cannot be
        /// set is logged and skipped).
        /// </summary>
        public static List<TradePlanItem> ParseTradePlanResponse(wellavex.Response response)
        {
            var items = new List<TradePlanItem>();
            for (int i = 0; i < response.AstOutputLength; ++i)
            {
                // Rows are read in reply order, so the list holds exactly AstOutputLength items in
                // that order. A row whose columns all failed still adds an empty TradePlanItem.
                var row = response.AstOutput(i).Value;
                var item = new TradePlanItem();
                for (int j = 0; j < row.AstColValLength; ++j)
                {
                    // The try sits inside the column loop, so one bad column costs only that
                    // property; the rest of the row and the remaining rows are still filled.
                    // GetProperty matches the name case-sensitively against public instance
                    // properties. SetValue passes the raw string, so a property of any type other
                    // than string throws ArgumentException and lands in the catch.
                    try
                    {
                        var colVal = row.AstColVal(j).Value;
                        typeof(TradePlanItem).GetProperty(colVal.SzColName)?.SetValue(item, colVal.SzColValue);
                    }
                    catch (Exception ex)
                    {
                        WHelper.AppendEventLog(LogLevel.Error, $"ParseTradePlanResponse {ex.Message}");
                    }
                }
                items.Add(item);
            }
            return items;
        }

        /// <summary>
        /// Copies a product record onto its view model. Text fields are assigned directly. Each
        /// numeric string becomes a UIPrice only when it passes IsDoubleNotNaN. Otherwise the
        /// view-model property keeps whatever it held before, so a reused view model can still show
        /// an earlier number for a field that is now missing.
        /// </summary>
        public static void CopyProduct(ProductViewModel vm, ProductItem product)
        {
            vm.AcctType = product.acctType;
            vm.Acct = product.finAcNo;
            vm.ProdCode = product.prodCode;
            vm.ProdCode2 = product.prodCode2;
            vm.ProdName = product.prodName;
            vm.OpenDir = product.openDir;
            vm.ProdDesc = product.prodDesc;
            // LeverCap is formatted with "p0", while LeverFloor just below uses "p2". The two
            // bounds therefore appear with different precision, and CopyClientHolding formats its
            // LeverCap with "p2".
            if (ExtensionMethods.IsDoubleNotNaN(product.leverCap))
            {
                vm.LeverCap = new UIPrice(double.Parse(product.leverCap), 0, "p0");
            }
            if (ExtensionMethods.IsDoubleNotNaN(product.leverFloor))
            {
                vm.LeverFloor = new UIPrice(double.Parse(product.leverFloor), 0, "p2");
            }
            if (ExtensionMethods.IsDoubleNotNaN(product.assetFloor))
            {
                vm.AssetFloor = new UIPrice(double.Parse(product.assetFloor), 0, "n0");
            }
            if (ExtensionMethods.IsDoubleNotNaN(product.assetCap))
            {
                vm.AssetCap = new UIPrice(double.Parse(product.assetCap), 0, "n0");
            }
            vm.InvObj = product.invObj;
            vm.InvType = product.invType;
            vm.InvSubType = product.invSubType;
            // opTime must not be null, because Length is read without a check. A longer string
            // keeps only its first 8 characters: a 14-character "AAAAAAAABBBBBB" becomes
            // "AAAAAAAA". Strings of 8 characters or fewer pass through unchanged.
            if (product.opTime.Length > 8)
            {
                vm.OpTime = product.opTime.Substring(0, 8);
            }
            else
            {
                vm.OpTime = product.opTime;
            }
            if (ExtensionMethods.IsDoubleNotNaN(product.interestRate))
            {
                vm.InterestRate = new UIPrice(double.Parse(product.interestRate), 0, "p2");
            }
            vm.ProdBasis = product.prodBasis;
            vm.ProdBasisCode = product.prodBasisCode;
            vm.WeightType = product.weightType;
            vm.ProdBasis2 = product.prodBasis2;
            vm.ProdBasis2Code = product.prodBasis2Code;

            if (ExtensionMethods.IsDoubleNotNaN(product.avg20Amt))
            {
                // The raw amount is divided by 100000000 before display. For example, 2500000000
                // becomes 25 and 1234567890 becomes 12.3456789, which is then shown with the "n2"
                // format.
                vm.Avg20Amt = new UIPrice(double.Parse(product.avg20Amt) / 100000000.0, 0, "n2");
            }
            if (ExtensionMethods.IsDoubleNotNaN(product.returns))
            {
                vm.Returns = new UIPrice(double.Parse(product.returns), 0, "p2");
            }
            vm.UpdWeight = product.updWeight;
        }

        /// <summary>
        /// Copies a client holding onto its view model using the same gate as CopyProduct: a
        /// numeric field is set only when its string passes IsDoubleNotNaN, and otherwise keeps its
        /// previous value. Amounts use "n2" and ratios use "p2". Two fields get special handling: a
        /// negative lever ratio, and the flag comparing the lever ratio with leverInit. opTime and
        /// updTime must both be non-null.
        /// </summary>
        public static void CopyClientHolding(ClientHoldingViewModel vm, ClientHoldingItem item)
        {
            vm.AcctType = item.acctType;
            vm.Acct = item.finAcNo;
            vm.ProdCode = item.prodCode;
            vm.OpenMode = item.openMode;
            vm.ExtendFlag = item.extendFlag;
            vm.OpenDir = item.openDir;
            if (ExtensionMethods.IsDoubleNotNaN(item.initAmount))
            {
                vm.InitAmount = new UIPrice(double.Parse(item.initAmount), 0, "n2");
            }
            if (ExtensionMethods.IsDoubleNotNaN(item.initLever))
            {
                // InitLever and LeverInit are separate source fields, initLever and leverInit.
                // Only leverInit takes part in the IsLeverRatioBigLeverCap comparison further
                // down.
                vm.InitLever = new UIPrice(double.Parse(item.initLever), 0, "p2");
            }
            if (ExtensionMethods.IsDoubleNotNaN(item.leverInit))
            {
                vm.LeverInit = new UIPrice(double.Parse(item.leverInit), 0, "p2");
            }
            vm.VacId = item.vacId;
            vm.VacName = item.vacName;
            vm.Status = item.status;
            vm.ProdName = item.prodName;
            if (ExtensionMethods.IsDoubleNotNaN(item.totalAsset))
            {
                vm.TotalAsset = new UIPrice(double.Parse(item.totalAsset), 0, "n2");
            }
            if (ExtensionMethods.IsDoubleNotNaN(item.totalDebt))
            {
                vm.TotalDebt = new UIPrice(double.Parse(item.totalDebt), 0, "n2");
            }
            if (ExtensionMethods.IsDoubleNotNaN(item.cacheAsset))
            {
                vm.CacheAsset = new UIPrice(double.Parse(item.cacheAsset), 0, "n2");
            }
            if (ExtensionMethods.IsDoubleNotNaN(item.scrAsset))
            {
                vm.ScrAsset = new UIPrice(double.Parse(item.scrAsset), 0, "n2");
            }
            if (ExtensionMethods.IsDoubleNotNaN(item.osPrincipal))
            {
                vm.OsPrincipal = new UIPrice(double.Parse(item.osPrincipal), 0, "n2");
            }
            if (ExtensionMethods.IsDoubleNotNaN(item.osInterest))
            {
                vm.OsInterest = new UIPrice(double.Parse(item.osInterest), 0, "n2");
            }
            if (ExtensionMethods.IsDoubleNotNaN(item.intRate))
            {
                vm.IntRate = new UIPrice(double.Parse(item.intRate), 0, "p2");
            }
            if (ExtensionMethods.IsDoubleNotNaN(item.netAsset))
            {
                vm.NetAsset = new UIPrice(double.Parse(item.netAsset), 0, "n2");
            }
            if (ExtensionMethods.IsDoubleNotNaN(item.costNetAsset))
            {
                vm.CostNetAsset = new UIPrice(double.Parse(item.costNetAsset), 0, "n2");
            }
            if (ExtensionMethods.IsDoubleNotNaN(item.pnl))
            {
                vm.Pnl = new UIPrice(double.Parse(item.pnl), 0, "n2");
            }
            if (ExtensionMethods.IsDoubleNotNaN(item.pnlRatio))
            {
                vm.PnlRatio = new UIPrice(double.Parse(item.pnlRatio), 0, "p2");
            }
            if (ExtensionMethods.IsDoubleNotNaN(item.leverRatio))
            {
                // double.Parse runs twice on the same string, once for the sign test and once for
                // the value. A negative ratio shows the shared "--" placeholder, while zero and
                // positive ratios are formatted with "p2". A string that fails IsDoubleNotNaN
                // leaves LeverRatio untouched.
                if(double.Parse(item.leverRatio) < 0)
                {
                    vm.LeverRatio = DefRnfValue;
                }
                else
                {
                    vm.LeverRatio = new UIPrice(double.Parse(item.leverRatio), 0, "p2");
                }
            }
            if (ExtensionMethods.IsDoubleNotNaN(item.deviation))
            {
                vm.Deviation = new UIPrice(double.Parse(item.deviation), 0, "p2");
            }
            // This uses the same 8-character truncation as CopyProduct, and updTime below follows
            // the same rule. Both strings must be non-null, because their Length is read directly.
            if (item.opTime.Length > 8)
            {
                vm.OpTime = item.opTime.Substring(0, 8);
            }
            else
            {
                vm.OpTime = item.opTime;
            }
            vm.VacType = item.vacType;
            if (item.updTime.Length > 8)
            {
                vm.UpdTime = item.updTime.Substring(0, 8);
            }
            else
            {
                vm.UpdTime = item.updTime;
            }
            vm.VacStatus = item.vacStatus;
            // Both lever bounds use "p2" here, unlike CopyProduct, which formats LeverCap with
            // "p0".
            if (ExtensionMethods.IsDoubleNotNaN(item.leverCap))
            {
                vm.LeverCap = new UIPrice(double.Parse(item.leverCap), 0, "p2");
            }
            if (ExtensionMethods.IsDoubleNotNaN(item.leverFloor))
            {
                vm.LeverFloor = new UIPrice(double.Parse(item.leverFloor), 0, "p2");
            }

            // The flag is set to true when the current lever ratio exceeds leverInit, and to
            // false otherwise, so a reused view model reflects the latest values.
            if (ExtensionMethods.IsDoubleNotNaN(item.leverRatio)
                && ExtensionMethods.IsDoubleNotNaN(item.leverInit))
            {
                // The comparison is strict, so equal values such as 0.8 and 0.8 set the flag to
                // false. If either string fails IsDoubleNotNaN, this block is skipped entirely and
                // the flag keeps whatever value it had.
                if (double.Parse(item.leverRatio) > double.Parse(item.leverInit))
                {
                    vm.IsLeverRatioBigLeverCap = true;
                }
                else
                {
                    vm.IsLeverRatioBigLeverCap = false;
                }
            }

            if (ExtensionMethods.IsDoubleNotNaN(item.totalPnl))
            {
                vm.TotalPnl = new UIPrice(double.Parse(item.totalPnl), 0, "n2");
            }
            if (ExtensionMethods.IsDoubleNotNaN(item.totalPnlRatio))
            {
                vm.TotalPnlRatio = new UIPrice(double.Parse(item.totalPnlRatio), 0, "p2");
            }
            vm.ProdCode2 = item.prodCode2;
            vm.ProdBasis = item.prodBasis;
            vm.UpdWeight = item.updWeight;
            // transferBalance is the last field copied. Like the other amounts, it stays unchanged
            // on the view model when its string does not pass the check.
            if (ExtensionMethods.IsDoubleNotNaN(item.transferBalance))
            {
                vm.TransferBalance = new UIPrice(double.Parse(item.transferBalance), 0, "n2");
            }
        }

        /// <summary>
        /// Copies a historical holding with the same gate and format choices as CopyClientHolding,
        /// over a smaller set of fields. Profit amounts use "n2" and profit ratios use "p2". Both
        /// opTime and updTime are cut to their first 8 characters when longer, and must be
        /// non-null.
        /// </summary>
        public static void CopyClientHisHolding(ClientHisHoldingViewModel vm, ClientHisHoldingItem item)
        {
            vm.Acct = item.finAcNo;
            vm.AcctType = item.acctType;
            vm.VacId = item.vacId;
            vm.VacName = item.vacName;
            vm.VacType = item.vacType;
            vm.Status = item.status;
            vm.OpenMode = item.openMode;
            if (ExtensionMethods.IsDoubleNotNaN(item.pnl))
            {
                vm.Pnl = new UIPrice(double.Parse(item.pnl), 0, "n2");
            }
            if (ExtensionMethods.IsDoubleNotNaN(item.pnlRatio))
            {
                vm.PnlRatio = new UIPrice(double.Parse(item.pnlRatio), 0, "p2");
            }
            if (ExtensionMethods.IsDoubleNotNaN(item.totalPnl))
            {
                vm.TotalPnl = new UIPrice(double.Parse(item.totalPnl), 0, "n2");
            }
            if (ExtensionMethods.IsDoubleNotNaN(item.totalPnlRatio))
            {
                vm.TotalPnlRatio = new UIPrice(double.Parse(item.totalPnlRatio), 0, "p2");
            }
            if (item.opTime.Length > 8)
            {
                vm.OpTime = item.opTime.Substring(0, 8);
            }
            else
            {
                vm.OpTime = item.opTime;
            }
            vm.VacType = item.vacType;
            if (item.updTime.Length > 8)
            {
                vm.UpdTime = item.updTime.Substring(0, 8);
            }
            else
            {
                vm.UpdTime = item.updTime;
            }
            // initAmt is the only amount after the time fields. It is formatted with "n2" and left
            // as it was when its string fails the check.
            if (ExtensionMethods.IsDoubleNotNaN(item.initAmt))
            {
                vm.InitAmt = new UIPrice(double.Parse(item.initAmt), 0, "n2");
            }
        }

        /// <summary>
        /// Copies one distribution row: text fields, a full market symbol with a price format taken
        /// from market data, the weight both as a UIPrice and as a plain percentage, a scaled
        /// market value, a JSON list of performance entries pushed through SetRnf, and DIOPV. A
        /// JSON failure is reported but does not stop the fields after it from being copied.
        /// </summary>
        public static void CopyProductDist(ProductDistViewModel vm, ProductDistItem item)
        {
            vm.AcctType = item.acctType;
            vm.Acct = item.acct;
            vm.ScrCode = item?.scrCode;
            vm.MarketCode = item?.marketCode;
            vm.ScrName = item?.scrName;
            vm.CompName = item.compName;
            vm.WeightType = item.weightType;
            // The full symbol is built only when GetExchgeTypeText returns non-blank text for the
            // market code. Otherwise this call does not set SymbolFull or priceFormat. A security
            // code C with exchange text X gives the symbol "C.X".
            if (!string.IsNullOrWhiteSpace(EExchgeType.GetExchgeTypeText(vm.MarketCode)))
            {
                vm.SymbolFull = vm.ScrCode + "." + EExchgeType.GetExchgeTypeText(vm.MarketCode);
                // The commodity is fetched from the shared market-data manager by the full symbol
                // and passed to GetPricePrecision. The view model's format is "f" followed by that
                // precision, so a precision of 3 gives "f3".
                Commodity cmdy = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(vm.SymbolFull);
                var priceFormat = "f" + WHelper.GetPricePrecision(cmdy);
                vm.priceFormat = priceFormat;
            }
            if (ExtensionMethods.IsDoubleNotNaN(item.weight))
            {
                vm.Weight = new UIPrice(double.Parse(item.weight), 0, "p2");
                // WeightPercentage is the weight times 100: a weight string of "0.0375" gives
                // 3.75, while Weight keeps 0.0375 and formats it with "p2".
                vm.WeightPercentage = double.Parse(item.weight) * 100;
            }
            if (ExtensionMethods.IsDoubleNotNaN(item.marketValue))
            {
                // The market value is divided by 100000000, as Avg20Amt is in CopyProduct. For
                // example, 1234500000 becomes 12.345, which is shown with "n2".
                vm.MarketValue = new UIPrice(double.Parse(item.marketValue) / 100000000.0, 0, "n2");
            }
            vm.Industry = item.industry;
            // perf holds a JSON array of objects with period and returns. Each entry becomes a new
            // PerfViewModel, handed to SetRnf in array order. A JSON null literal deserializes to
            // null and adds nothing.
            if (!ExtensionMethods.IsNullOrEmptyOrWhiteSpace(item.perf))
            {
                try
                {
                    JsonTextReader reader = new JsonTextReader(new StringReader(item.perf));
                    List<Perf> perfs = Newtonsoft.Json.JsonConvert.DeserializeObject<List<Perf>>(item.perf);

                    if (perfs != null)
                    {
                        foreach (Perf eachPerf in perfs)
                        {
                            PerfViewModel pm = new PerfViewModel();
                            pm.Period = eachPerf.period;
                            pm.Returns = eachPerf.returns;
                            vm.SetRnf(pm);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A deserialization or mapping error is logged at Info level and shown in a
                    // message box titled with the Res_Remind resource. Entries already passed to
                    // SetRnf stay applied. MarginBit and DIOPV below are still copied.
                    WHelper.AppendEventLog(LogLevel.Info, "JsonConvert.DeserializeObject Error:" + ex.Message);
                    MessageBoxUtils.WPFMessageBox.Show(ex.Message, System.ResourcesHelper.GetResource("Res_Remind"), true);
                }
            }
            vm.MarginBit = item.marginBit;
            if (ExtensionMethods.IsDoubleNotNaN(item.diopv))
            {
                // DIOPV is formatted with "n3", one more decimal than the amount fields in this
                // method.
                vm.DIOPV = new UIPrice(double.Parse(item.diopv), 0, "n3");
            }

        }

        /// <summary>
        /// Sets the product code, then reads periodItem.perfs as a JSON array of period/returns
        /// entries, in the same way CopyProductDist reads perf. Each entry is passed to
        /// SetPeriodRnf in array order. A blank string skips parsing, and a malformed one is logged
        /// at Info level and shown in a message box.
        /// </summary>
        public static void CopyPeriodItem(PeriodViewModel vm, PeriodItem periodItem)
        {
            vm.ProdCode = periodItem.prodCode;
            if (!ExtensionMethods.IsNullOrEmptyOrWhiteSpace(periodItem.perfs))
            {
                try
                {
                    JsonTextReader reader = new JsonTextReader(new StringReader(periodItem.perfs));
                    List<Perf> perfs = Newtonsoft.Json.JsonConvert.DeserializeObject<List<Perf>>(periodItem.perfs);

                    if (perfs != null)
                    {
                        foreach (Perf eachPerf in perfs)
                        {
                            PerfViewModel pm = new PerfViewModel();
                            pm.Period = eachPerf.period;
                            pm.Returns = eachPerf.returns;
                            vm.SetPeriodRnf(pm);
                        }
                    }
                }
                catch (Exception ex)
                {
                    WHelper.AppendEventLog(LogLevel.Info, "JsonConvert.DeserializeObject Error:" + ex.Message);
                    MessageBoxUtils.WPFMessageBox.Show(ex.Message, System.ResourcesHelper.GetResource("Res_Remind"), true);
                }
            }
        }

        /// <summary>
        /// Unlike most copiers, this one writes all four values on every call. A string that fails
        /// IsDoubleNotNaN becomes 0 with the same format, "n2" for amounts and "p2" for ratios. A
        /// reused view model therefore never keeps an earlier number; for example, a blank pnl
        /// shows as 0.
        /// </summary>
        public static void CopyClientPnlItem(ClientPnlViewModel vm, ClientPnlItem item)
        {
            vm.TradeDate = item.tradeDate;
            if (ExtensionMethods.IsDoubleNotNaN(item.pnl))
            {
                vm.Pnl = new UIPrice(double.Parse(item.pnl), 0, "n2");
            }
            else
            {
                vm.Pnl = new UIPrice(0d, 0, "n2");
            }
            if (ExtensionMethods.IsDoubleNotNaN(item.pnlRatio))
            {
                vm.PnlRatio = new UIPrice(double.Parse(item.pnlRatio), 0, "p2");
            }
            else
            {
                vm.PnlRatio = new UIPrice(0d, 0, "p2");
            }
            if (ExtensionMethods.IsDoubleNotNaN(item.totalPnl))
            {
                vm.TotalPnl = new UIPrice(double.Parse(item.totalPnl), 0, "n2");
            }
            else
            {
                vm.TotalPnl = new UIPrice(0d, 0, "n2");
            }
            if (ExtensionMethods.IsDoubleNotNaN(item.totalPnlRatio))
            {
                vm.TotalPnlRatio = new UIPrice(double.Parse(item.totalPnlRatio), 0, "p2");
            }
            else
            {
                vm.TotalPnlRatio = new UIPrice(0d, 0, "p2");
            }
        }

        /// <summary>
        /// Copies the identifying fields, then reads historyItem.perfs as a single JSON object
        /// holding x, y1 and y2 arrays. The elements of those arrays are appended to vm.Perfs.X, Y1
        /// and Y2 after whatever those lists already hold, so each call adds its points to the ones
        /// already there.
        /// </summary>
        public static void CopyHistoryItme(HistoryViewModel vm, HistoryItem historyItem)
        {
            vm.ProdCode = historyItem.prodCode;
            vm.Index = historyItem.index;
            vm.Period = historyItem.period;
            vm.UpdTime = historyItem.updTime;
            if (!ExtensionMethods.IsNullOrEmptyOrWhiteSpace(historyItem.perfs))
            {
                try
                {
                    JsonTextReader reader = new JsonTextReader(new StringReader(historyItem.perfs));
                    Perfs perfs = Newtonsoft.Json.JsonConvert.DeserializeObject<Perfs>(historyItem.perfs);

                    if (perfs != null)
                    {
                        // The three series are appended in the order X, Y1, Y2. If a later array
                        // is missing, AddRange throws ArgumentNullException, which the catch below
                        // reports, and the series already extended keep their new points.
                        vm.Perfs.X.AddRange(perfs.x);
                        vm.Perfs.Y1.AddRange(perfs.y1);
                        vm.Perfs.Y2.AddRange(perfs.y2);
                    }
                }
                catch (Exception ex)
                {
                    WHelper.AppendEventLog(LogLevel.Info, "JsonConvert.DeserializeObject Error:" + ex.Message);
                    MessageBoxUtils.WPFMessageBox.Show(ex.Message, System.ResourcesHelper.GetResource("Res_Remind"), true);
                }
            }
        }

        /// <summary>
        /// Copies an asset position: identifiers as text and most numbers as "n2", with "n3" for
        /// two price fields. The lot size comes from the market-data commodity for the stock.
        /// Amount is reset to NaN at the end. As elsewhere, a numeric property is set only when its
        /// string passes IsDoubleNotNaN.
        /// </summary>
        public static void CopyClientAsset(ClientAssetViewModel vm, ClientAssetItem clientAssetItem)
        {
            vm.AcctType = clientAssetItem.acctType;
            vm.FundAccount = clientAssetItem.fundAccount;
            vm.ExchangeType = clientAssetItem.exchangeType;
            vm.StockAccount = clientAssetItem.stockAccount;
            vm.StockCode = clientAssetItem.stockCode;
            vm.StockName = clientAssetItem.stockName;
            if (ExtensionMethods.IsDoubleNotNaN(clientAssetItem.currentAmount))
            {
                vm.CurrentAmount = new UIPrice(double.Parse(clientAssetItem.currentAmount), 0, "n2");
            }
            if (ExtensionMethods.IsDoubleNotNaN(clientAssetItem.holdAmount))
            {
                vm.HoldAmount = new UIPrice(double.Parse(clientAssetItem.holdAmount), 0, "n2");
            }
            if (ExtensionMethods.IsDoubleNotNaN(clientAssetItem.enableAmount))
            {
                vm.EnableAmount = new UIPrice(double.Parse(clientAssetItem.enableAmount), 0, "n2");
            }
            if (ExtensionMethods.IsDoubleNotNaN(clientAssetItem.lastPrice))
            {
                // LastPrice and CostPrice use "n3". The other price-like fields in this method,
                // such as AvBuyPrice, FairPrice, AssetPrice and AvCostPrice, use "n2".
                vm.LastPrice = new UIPrice(double.Parse(clientAssetItem.lastPrice), 0, "n3");
            }
            if (ExtensionMethods.IsDoubleNotNaN(clientAssetItem.costPrice))
            {
                vm.CostPrice = new UIPrice(double.Parse(clientAssetItem.costPrice), 0, "n3");
            }
            if (ExtensionMethods.IsDoubleNotNaN(clientAssetItem.incomeBalance))
            {
                vm.IncomeBalance = new UIPrice(double.Parse(clientAssetItem.incomeBalance), 0, "n2");
            }
            if (ExtensionMethods.IsDoubleNotNaN(clientAssetItem.incomeBalanceNofare))
            {
                vm.IncomeBalanceNofare = new UIPrice(double.Parse(clientAssetItem.incomeBalanceNofare), 0, "n2");
            }
            vm.HandFlag = clientAssetItem.handFlag;
            if (ExtensionMethods.IsDoubleNotNaN(clientAssetItem.marketValue))
            {
                vm.MarketValue = new UIPrice(double.Parse(clientAssetItem.marketValue), 0, "n2");
            }
            if (ExtensionMethods.IsDoubleNotNaN(clientAssetItem.avBuyPrice))
            {
                vm.AvBuyPrice = new UIPrice(double.Parse(clientAssetItem.avBuyPrice), 0, "n2");
            }
            if (ExtensionMethods.IsDoubleNotNaN(clientAssetItem.avIncomeBalance))
            {
                vm.AvIncomeBalance = new UIPrice(double.Parse(clientAssetItem.avIncomeBalance), 0, "n2");
            }
            if (ExtensionMethods.IsDoubleNotNaN(clientAssetItem.costBalance))
            {
                vm.CostBalance = new UIPrice(double.Parse(clientAssetItem.costBalance), 0, "n2");
            }
            if (ExtensionMethods.IsDoubleNotNaN(clientAssetItem.fairPrice))
            {
                vm.FairPrice = new UIPrice(double.Parse(clientAssetItem.fairPrice), 0, "n2");
            }
            vm.FairPriceFlag = clientAssetItem.fairPriceFlag;
            if (ExtensionMethods.IsDoubleNotNaN(clientAssetItem.uncomeBuyAmount))
            {
                vm.UncomeBuyAmount = new UIPrice(double.Parse(clientAssetItem.uncomeBuyAmount), 0, "n2");
            }
            if (ExtensionMethods.IsDoubleNotNaN(clientAssetItem.uncomeSellAmount))
            {
                vm.UncomeSellAmount = new UIPrice(double.Parse(clientAssetItem.uncomeSellAmount), 0, "n2");
            }
            if (ExtensionMethods.IsDoubleNotNaN(clientAssetItem.entrustSellAmount))
            {
                vm.EntrustSellAmount = new UIPrice(double.Parse(clientAssetItem.entrustSellAmount), 0, "n2");
            }
            if (ExtensionMethods.IsDoubleNotNaN(clientAssetItem.realBuyAmount))
            {
                vm.RealBuyAmount = new UIPrice(double.Parse(clientAssetItem.realBuyAmount), 0, "n2");
            }
            if (ExtensionMethods.IsDoubleNotNaN(clientAssetItem.realSellAmount))
            {
                vm.RealSellAmount = new UIPrice(double.Parse(clientAssetItem.realSellAmount), 0, "n2");
            }
            if (ExtensionMethods.IsDoubleNotNaN(clientAssetItem.assetPrice))
            {
                vm.AssetPrice = new UIPrice(double.Parse(clientAssetItem.assetPrice), 0, "n2");
            }
            if (ExtensionMethods.IsDoubleNotNaN(clientAssetItem.assureRatio))
            {
                // AssureRatio, ProfitRatio and the other ratio fields in this method use "n2", not
                // the percent-style "p2" used for ratios in the holding copiers.
                vm.AssureRatio = new UIPrice(double.Parse(clientAssetItem.assureRatio), 0, "n2");
            }
            if (ExtensionMethods.IsDoubleNotNaN(clientAssetItem.profitRatio))
            {
                vm.ProfitRatio = new UIPrice(double.Parse(clientAssetItem.profitRatio), 0, "n2");
            }
            vm.PositionStr = clientAssetItem.positionStr;
            if (ExtensionMethods.IsDoubleNotNaN(clientAssetItem.sumBuyAmount))
            {
                vm.SumBuyAmount = new UIPrice(double.Parse(clientAssetItem.sumBuyAmount), 0, "n2");
            }
            if (ExtensionMethods.IsDoubleNotNaN(clientAssetItem.sumBuyBalance))
            {
                vm.SumBuyBalance = new UIPrice(double.Parse(clientAssetItem.sumBuyBalance), 0, "n2");
            }
            if (ExtensionMethods.IsDoubleNotNaN(clientAssetItem.sumSellAmount))
            {
                vm.SumSellAmount = new UIPrice(double.Parse(clientAssetItem.sumSellAmount), 0, "n2");
            }
            if (ExtensionMethods.IsDoubleNotNaN(clientAssetItem.sumSellBalance))
            {
                vm.SumSellBalance = new UIPrice(double.Parse(clientAssetItem.sumSellBalance), 0, "n2");
            }
            if (ExtensionMethods.IsDoubleNotNaN(clientAssetItem.realBuyBalance))
            {
                vm.RealBuyBalance = new UIPrice(double.Parse(clientAssetItem.realBuyBalance), 0, "n2");
            }
            if (ExtensionMethods.IsDoubleNotNaN(clientAssetItem.realSellBalance))
            {
                vm.RealSellBalance = new UIPrice(double.Parse(clientAssetItem.realSellBalance), 0, "n2");
            }
            if (ExtensionMethods.IsDoubleNotNaN(clientAssetItem.stockConcRatio))
            {
                vm.StockConcRatio = new UIPrice(double.Parse(clientAssetItem.stockConcRatio), 0, "n2");
            }
            if (ExtensionMethods.IsDoubleNotNaN(clientAssetItem.avCostPrice))
            {
                vm.AvCostPrice = new UIPrice(double.Parse(clientAssetItem.avCostPrice), 0, "n2");
            }
            vm.StockType = clientAssetItem.stockType;
            vm.StockNameLong = clientAssetItem.stockNameLong;
            if (ExtensionMethods.IsDoubleNotNaN(clientAssetItem.marketValueFair))
            {
                vm.MarketValueFair = new UIPrice(double.Parse(clientAssetItem.marketValueFair), 0, "n2");
            }
            if (ExtensionMethods.IsDoubleNotNaN(clientAssetItem.finCompactAmount))
            {
                vm.FinCompactAmount = new UIPrice(double.Parse(clientAssetItem.finCompactAmount), 0, "n2");
            }
            if (ExtensionMethods.IsDoubleNotNaN(clientAssetItem.finUncomeAmount))
            {
                vm.FinUncomeAmount = new UIPrice(double.Parse(clientAssetItem.finUncomeAmount), 0, "n2");
            }
            if (ExtensionMethods.IsDoubleNotNaN(clientAssetItem.correctAmount))
            {
                vm.CorrectAmount = new UIPrice(double.Parse(clientAssetItem.correctAmount), 0, "n2");
            }
            if (ExtensionMethods.IsDoubleNotNaN(clientAssetItem.frozenAmount))
            {
                vm.FrozenAmount = new UIPrice(double.Parse(clientAssetItem.frozenAmount), 0, "n2");
            }
            if (ExtensionMethods.IsDoubleNotNaN(clientAssetItem.finCurrentAmount))
            {
                vm.FinCurrentAmount = new UIPrice(double.Parse(clientAssetItem.finCurrentAmount), 0, "n2");
            }
            if (ExtensionMethods.IsDoubleNotNaN(clientAssetItem.finMarketValue))
            {
                vm.FinMarketValue = new UIPrice(double.Parse(clientAssetItem.finMarketValue), 0, "n2");
            }
            if (ExtensionMethods.IsDoubleNotNaN(clientAssetItem.csfcSloAmount))
            {
                vm.CsfcSloAmount = new UIPrice(double.Parse(clientAssetItem.csfcSloAmount), 0, "n2");
            }
            if (ExtensionMethods.IsDoubleNotNaN(clientAssetItem.sloMarketValue))
            {
                vm.SloMarketValue = new UIPrice(double.Parse(clientAssetItem.sloMarketValue), 0, "n2");
            }
            if (ExtensionMethods.IsDoubleNotNaN(clientAssetItem.netStockAmount))
            {
                vm.NetStockAmount = new UIPrice(double.Parse(clientAssetItem.netStockAmount), 0, "n2");
            }
            if (ExtensionMethods.IsDoubleNotNaN(clientAssetItem.netMarketValue))
            {
                vm.NetMarketValue = new UIPrice(double.Parse(clientAssetItem.netMarketValue), 0, "n2");
            }
            if (ExtensionMethods.IsDoubleNotNaN(clientAssetItem.buyProfitRatio))
            {
                vm.BuyProfitRatio = new UIPrice(double.Parse(clientAssetItem.buyProfitRatio), 0, "n2");
            }
            if (ExtensionMethods.IsDoubleNotNaN(clientAssetItem.avCostpriceProfitRatio))
            {
                vm.AvCostpriceProfitRatio = new UIPrice(double.Parse(clientAssetItem.avCostpriceProfitRatio), 0, "n2");
            }

            // The lot size is looked up only when both ExchangeType and StockCode are non-blank.
            // The symbol is the stock code, a dot, and the exchange text. If the market-data
            // manager returns no commodity, LotSize keeps its previous value.
            if (!string.IsNullOrWhiteSpace(vm.ExchangeType) && !string.IsNullOrWhiteSpace(vm.StockCode))
            {
                string symbolFull = vm.StockCode + "." + EExchgeType.GetExchgeTypeText(vm.ExchangeType);
                Commodity cmdy = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(symbolFull);
                if (cmdy != null)
                {
                    vm.LotSize = CATSBizBase.GetCommodityLotSize(cmdy, "");
                }
            }
            // Amount is set to NaN on every copy, so any earlier value on this view model is
            // cleared whenever the row is copied again.
            vm.Amount = Double.NaN;

        }

        

        /// <summary>
        /// Copies a job record as text. The only transformation is a reformatting of opTime when it
        /// matches the compact 14-digit timestamp pattern.
        /// </summary>
        public static void CopyClientJob(ClientJobViewModel vm,ClientJobItrem jobitem)
        {
            vm.AcctType = jobitem.acctType;
            vm.Acct = jobitem.acct;
            vm.JobId = jobitem.jobId;
            vm.JobType = jobitem.jobType;
            vm.JobStatus = jobitem.jobStatus;
            vm.ProdCode = jobitem.prodCode;
            vm.ProdName = jobitem.prodName;
            vm.ClientNo = jobitem.clientNo;
            vm.FinAcNo = jobitem.finAcNo;
            vm.SubAcNo = jobitem.subAcNo;
            vm.VacId = jobitem.vacId;
            vm.Remark = jobitem.remark;
            // Only a string that passes IsDateTime for "yyyyMMddHHmmss" is reformatted as
            // "yyyyMMdd HH:mm:ss". That adds a space after the eight date digits and colons
            // between hour, minute and second. Any other value, including a blank one, is shown
            // exactly as received.
            if (ExtensionMethods.IsDateTime(jobitem.opTime, "yyyyMMddHHmmss"))
            {
                DateTime dateTime = DateTime.ParseExact(jobitem.opTime, "yyyyMMddHHmmss",
                                System.Globalization.CultureInfo.CurrentCulture);
                vm.OpTime = dateTime.ToString("yyyyMMdd HH:mm:ss");
            }
            else
            {
                vm.OpTime = jobitem.opTime;
            }
        }

        /// <summary>
        /// Copies a trade task: amounts and quantities use "n2", the average price "n4" and the
        /// limit price "n3". It then derives a completion fraction and stores it both in the source
        /// item's completionPercent and in the view model.
        /// </summary>
        public static void CopyTaskTrade(TaskTradeViewModel vm,TaskTradeItem tradeTask)
        {
            vm.AcctType = tradeTask.acctType;
            vm.Acct = tradeTask.acct;
            vm.JobId = tradeTask.jobId;
            vm.VacId = tradeTask.vacId;
            vm.AlgoId = tradeTask.algoId;
            vm.ScrCode = tradeTask.scrCode;
            vm.ScrName = tradeTask.scrName;
            vm.TxnDrc = tradeTask.txnDrc;
            vm.AlgoType = tradeTask.algoType;
            if (ExtensionMethods.IsDoubleNotNaN(tradeTask.targetAmt))
            {
                vm.TargetAmt = new UIPrice(double.Parse(tradeTask.targetAmt), 0, "n2");
            }
            if (ExtensionMethods.IsDoubleNotNaN(tradeTask.targetQty))
            {
                vm.TargetQty = new UIPrice(double.Parse(tradeTask.targetQty), 0, "n2");
            }
            if (ExtensionMethods.IsDoubleNotNaN(tradeTask.dealAmt))
            {
                vm.DealAmt = new UIPrice(double.Parse(tradeTask.dealAmt), 0, "n2");
            }
            if (ExtensionMethods.IsDoubleNotNaN(tradeTask.dealQty))
            {
                vm.DealQty = new UIPrice(double.Parse(tradeTask.dealQty), 0, "n2");
            }
            if (ExtensionMethods.IsDoubleNotNaN(tradeTask.avgPrice))
            {
                vm.AvgPrice = new UIPrice(double.Parse(tradeTask.avgPrice), 0, "n4");
            }
            vm.Remark = tradeTask.remark;
            // The fraction uses amounts first, when both amount strings pass and targetAmt is
            // positive: 2500 dealt of a 10000 target gives 0.25. Otherwise it uses quantities,
            // when targetQty is positive: 300 of 1200 gives 0.25. Otherwise it is 0. A zero or
            // negative target therefore never reaches the division.
            if (ExtensionMethods.IsDoubleNotNaN(tradeTask.dealAmt) && ExtensionMethods.IsDoubleNotNaN(tradeTask.targetAmt)
                && double.Parse(tradeTask.targetAmt) > 0)
            {
                // The ratio is written back into the caller's TaskTradeItem as a string and read
                // again below. This call changes the source item as well as the view model.
                tradeTask.completionPercent = (double.Parse(tradeTask.dealAmt) / double.Parse(tradeTask.targetAmt)).ToString();
            }
            else if (ExtensionMethods.IsDoubleNotNaN(tradeTask.targetQty) && ExtensionMethods.IsDoubleNotNaN(tradeTask.dealQty)
                && double.Parse(tradeTask.targetQty) > 0)
            {
                tradeTask.completionPercent = (double.Parse(tradeTask.dealQty) / double.Parse(tradeTask.targetQty)).ToString();
            }
            else
            {
                tradeTask.completionPercent = "0.0";
            }
            // The fraction goes through ToString and double.Parse, both using the current culture.
            // The "0.0" fallback relies on the current culture reading "." as the decimal point.
            // If the string fails IsDoubleNotNaN, CompletionPercent keeps its previous value.
            if (ExtensionMethods.IsDoubleNotNaN(tradeTask.completionPercent))
            {
                vm.CompletionPercent = double.Parse(tradeTask.completionPercent);
            }
            vm.InstnId = tradeTask.instnId;
            if (ExtensionMethods.IsDoubleNotNaN(tradeTask.limitPrice))
            {
                vm.LimitPrice = new UIPrice(double.Parse(tradeTask.limitPrice), 0, "n3");
            }
        }

        /// <summary>
        /// Applies the same field mapping, formats and completion rule as CopyTaskTrade, including
        /// the write-back into the source item's completionPercent. It then also copies the two
        /// product basis pairs and the second product code as text.
        /// </summary>
        public static void CopyClientAllTaskTrade(ClientAllTaskTradeViewModel vm, ClientAllTaskTradeItem tradeTask)
        {
            vm.AcctType = tradeTask.acctType;
            vm.Acct = tradeTask.acct;
            vm.JobId = tradeTask.jobId;
            vm.VacId = tradeTask.vacId;
            vm.AlgoId = tradeTask.algoId;
            vm.ScrCode = tradeTask.scrCode;
            vm.ScrName = tradeTask.scrName;
            vm.TxnDrc = tradeTask.txnDrc;
            vm.AlgoType = tradeTask.algoType;
            if (ExtensionMethods.IsDoubleNotNaN(tradeTask.targetAmt))
            {
                vm.TargetAmt = new UIPrice(double.Parse(tradeTask.targetAmt), 0, "n2");
            }
            if (ExtensionMethods.IsDoubleNotNaN(tradeTask.targetQty))
            {
                vm.TargetQty = new UIPrice(double.Parse(tradeTask.targetQty), 0, "n2");
            }
            if (ExtensionMethods.IsDoubleNotNaN(tradeTask.dealAmt))
            {
                vm.DealAmt = new UIPrice(double.Parse(tradeTask.dealAmt), 0, "n2");
            }
            if (ExtensionMethods.IsDoubleNotNaN(tradeTask.dealQty))
            {
                vm.DealQty = new UIPrice(double.Parse(tradeTask.dealQty), 0, "n2");
            }
            if (ExtensionMethods.IsDoubleNotNaN(tradeTask.avgPrice))
            {
                vm.AvgPrice = new UIPrice(double.Parse(tradeTask.avgPrice), 0, "n4");
            }
            vm.Remark = tradeTask.remark;
            // The branch order matches CopyTaskTrade: the amount ratio first, the quantity ratio
            // second, 0 last. The two methods need to change together to keep their completion
            // values consistent.
            if (ExtensionMethods.IsDoubleNotNaN(tradeTask.dealAmt) && ExtensionMethods.IsDoubleNotNaN(tradeTask.targetAmt)
                && double.Parse(tradeTask.targetAmt) > 0)
            {
                tradeTask.completionPercent = (double.Parse(tradeTask.dealAmt) / double.Parse(tradeTask.targetAmt)).ToString();
            }
            else if (ExtensionMethods.IsDoubleNotNaN(tradeTask.targetQty) && ExtensionMethods.IsDoubleNotNaN(tradeTask.dealQty)
                && double.Parse(tradeTask.targetQty) > 0)
            {
                tradeTask.completionPercent = (double.Parse(tradeTask.dealQty) / double.Parse(tradeTask.targetQty)).ToString();
            }
            else
            {
                tradeTask.completionPercent = "0.0";
            }
            if (ExtensionMethods.IsDoubleNotNaN(tradeTask.completionPercent))
            {
                vm.CompletionPercent = double.Parse(tradeTask.completionPercent);
            }
            vm.InstnId = tradeTask.instnId;
            if (ExtensionMethods.IsDoubleNotNaN(tradeTask.limitPrice))
            {
                vm.LimitPrice = new UIPrice(double.Parse(tradeTask.limitPrice), 0, "n3");
            }
            vm.ProdBasis = tradeTask.prodBasis;
            vm.ProdBasisCode = tradeTask.prodBasisCode;
            vm.ProdBasis2 = tradeTask.prodBasis2;
            vm.ProdBasis2Code = tradeTask.prodBasis2Code;
            vm.ProdCode2 = tradeTask.prodCode2;
        }

        /// <summary>
        /// Copies an order row. Quantities and amounts use "n2", the order price "n4" and the deal
        /// price "n2". The order time is first normalized to six characters when it arrives with
        /// five.
        /// </summary>
        public static void CopyClientOrder(ClientOrderViewModel vm, ClientOrderItem item)
        {
            vm.Acct = item.acct;
            vm.AcctType = item.acctType;
            vm.AlgoId = item.algoId;
            vm.OrderId = item.orderId;
            vm.ScrCode = item.scrCode;
            vm.ScrName = item.scrName;
            vm.TxnDrc = item.txnDrc;
            vm.TxnDate = item.txnDate;
            vm.EntrtNo = item.entrtNo;
            // A 5-character entrtTime gets one leading zero, so "93000" becomes "093000". The
            // padded value is stored back into item before being copied. Other lengths pass
            // through unchanged, and a null entrtTime throws here.
            if (item.entrtTime.Length == 5)
            {
                item.entrtTime = item.entrtTime.PadLeft(6, '0');
            }
            vm.EntrtTime = item.entrtTime;
            if (ExtensionMethods.IsDoubleNotNaN(item.entrtQty))
            {
                vm.EntrtQty = new UIPrice(double.Parse(item.entrtQty), 0, "n2");
            }
            if (ExtensionMethods.IsDoubleNotNaN(item.entrtPrc))
            {
                vm.EntrtPrc = new UIPrice(double.Parse(item.entrtPrc), 0, "n4");
            }
            if (ExtensionMethods.IsDoubleNotNaN(item.dealAmt))
            {
                vm.DealAmt = new UIPrice(double.Parse(item.dealAmt), 0, "n2");
            }
            if (ExtensionMethods.IsDoubleNotNaN(item.dealQty))
            {
                vm.DealQty = new UIPrice(double.Parse(item.dealQty), 0, "n2");
            }
            if (ExtensionMethods.IsDoubleNotNaN(item.dealPrc))
            {
                vm.DealPrc = new UIPrice(double.Parse(item.dealPrc), 0, "n2");
            }
            vm.SubOrdrStCode = item.subOrdrStCode;
        }

        /// <summary>
        /// Copies credit limits and bounds. Amounts use "n2", and the lever fields use "p2". A
        /// minimum/maximum initial amount pair whose minimum is above its maximum is replaced by
        /// zeros.
        /// </summary>
        public static void CopyClientCreditInfo(ClientMarginCreditInfoViewModel vm, ClientMarginCreditInfoItem item)
        {
            if (ExtensionMethods.IsDoubleNotNaN(item.freeMargin))
            {
                vm.FreeMargin = new UIPrice(double.Parse(item.freeMargin), 0, "n2");
            }
            if (ExtensionMethods.IsDoubleNotNaN(item.finCredit))
            {
                vm.FinCredit = new UIPrice(double.Parse(item.finCredit), 0, "n2");
            }
            if (ExtensionMethods.IsDoubleNotNaN(item.lendCredit))
            {
                vm.LendCredit = new UIPrice(double.Parse(item.lendCredit), 0, "n2");
            }
            if (ExtensionMethods.IsDoubleNotNaN(item.finMarginRatio))
            {
                vm.FinMarginRatio = new UIPrice(double.Parse(item.finMarginRatio), 0, "n2");
            }
            if (ExtensionMethods.IsDoubleNotNaN(item.lendMarginRatio))
            {
                vm.LendMarginRatio = new UIPrice(double.Parse(item.lendMarginRatio), 0, "n2");
            }
            if (ExtensionMethods.IsDoubleNotNaN(item.minInitAmt))
            {
                vm.MinInitAmt = new UIPrice(double.Parse(item.minInitAmt), 0, "n2");
            }
            if (ExtensionMethods.IsDoubleNotNaN(item.maxInitAmt))
            {
                vm.MaxInitAmt = new UIPrice(double.Parse(item.maxInitAmt), 0, "n2");
            }

            // When both bounds parse and the minimum exceeds the maximum, both are replaced with
            // 0: a minimum of 500000 and a maximum of 100000 both show 0. Equal bounds are kept.
            // This check runs after the two assignments above, so it overrides them.
            if (ExtensionMethods.IsDoubleNotNaN(item.minInitAmt) && ExtensionMethods.IsDoubleNotNaN(item.maxInitAmt)
                && double.Parse(item.minInitAmt) > double.Parse(item.maxInitAmt))
            {
                vm.MinInitAmt = new UIPrice(0, 0, "n2");
                vm.MaxInitAmt = new UIPrice(0, 0, "n2");
            }


            // MaxLever, LeverCap, LeverFloor and LeverInit are formatted with "p2". FinWeight and
            // the asset bounds are formatted with "n2".
            if (ExtensionMethods.IsDoubleNotNaN(item.maxLever))
            {
                vm.MaxLever = new UIPrice(double.Parse(item.maxLever), 0, "p2");
            }
            if (ExtensionMethods.IsDoubleNotNaN(item.finWeight))
            {
                vm.FinWeight = new UIPrice(double.Parse(item.finWeight), 0, "n2");
            }
            if (ExtensionMethods.IsDoubleNotNaN(item.leverCap))
            {
                vm.LeverCap = new UIPrice(double.Parse(item.leverCap), 0, "p2");
            }
            if (ExtensionMethods.IsDoubleNotNaN(item.leverFloor))
            {
                vm.LeverFloor = new UIPrice(double.Parse(item.leverFloor), 0, "p2");
            }
            if (ExtensionMethods.IsDoubleNotNaN(item.assetFloor))
            {
                vm.AssetFloor = new UIPrice(double.Parse(item.assetFloor), 0, "n2");
            }
            if (ExtensionMethods.IsDoubleNotNaN(item.assetCap))
            {
                vm.AssetCap = new UIPrice(double.Parse(item.assetCap), 0, "n2");
            }
            if (ExtensionMethods.IsDoubleNotNaN(item.assureEnbuyBalance))
            {
                vm.AssureEnbuyBalance = new UIPrice(double.Parse(item.assureEnbuyBalance), 0, "n2");
            }
            if (ExtensionMethods.IsDoubleNotNaN(item.leverInit))
            {
                vm.LeverInit = new UIPrice(double.Parse(item.leverInit), 0, "p2");
            }
            vm.VacId = item.vacId;
            if (ExtensionMethods.IsDoubleNotNaN(item.frozenAmt))
            {
                vm.FrozenAmt = new UIPrice(double.Parse(item.frozenAmt), 0, "n2");
            }
        }

        /// <summary>
        /// Copies a trade plan's header fields, then rebuilds the Detail list from the JSON array
        /// in item.detail. Each array entry becomes a TradeDetailViewModel with symbol, tick size,
        /// price format, targets, direction, margin flag and task id.
        /// </summary>
        public static void CopyTradePlan(TradePlanViewModel vm, TradePlanItem item)
        {
            vm.PlanId = item.planId;
            vm.PlanType = item.planType;
            vm.VacId = item.vacId;
            vm.ProdCode = item.prodCode;
            vm.OpTime = item.opTime;
            // Earlier detail rows are removed first, so the list reflects only this item's JSON.
            // When detail is blank, the list is simply left empty.
            if (vm.Detail != null)
            {
                vm.Detail.Clear();
            }
            if (!ExtensionMethods.IsNullOrEmptyOrWhiteSpace(item.detail))
            {
                try
                {
                    JsonTextReader reader = new JsonTextReader(new StringReader(item.detail));
                    List<TradeDetail> details = Newtonsoft.Json.JsonConvert.DeserializeObject<List<TradeDetail>>(item.detail);

                    // An empty array or a JSON null adds no rows.
                    if (details != null && details.Count > 0)
                    {
                        foreach (TradeDetail eachDetail in details)
                        {
                            TradeDetailViewModel dvm = new TradeDetailViewModel();
                            dvm.ScrCode = eachDetail.scrCode;
                            dvm.ScrName = eachDetail.scrName;
                            string symbolFull = string.Empty;
                            // SymbolFull, Increment and priceFormat are set only when both the
                            // market code and the security code are non-blank. Otherwise those
                            // three keep the defaults of a new TradeDetailViewModel.
                            if (!string.IsNullOrWhiteSpace(eachDetail.marketCode) && !string.IsNullOrWhiteSpace(eachDetail.scrCode))
                            {
                                symbolFull = eachDetail.scrCode + "." + EExchgeType.GetExchgeTypeText(eachDetail.marketCode);
                                dvm.SymbolFull = symbolFull;
                                // Increment takes the tick size for the full symbol. The price
                                // format is "f" plus the commodity's price precision, so a
                                // precision of 2 gives "f2".
                                dvm.Increment = WHelper.GetCommodityTickSize(symbolFull);
                                Commodity cmdy = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(symbolFull);
                                var priceFormat = "f" + WHelper.GetPricePrecision(cmdy);
                                dvm.priceFormat = priceFormat;
                            }
                            if (ExtensionMethods.IsDoubleNotNaN(eachDetail.targetAmt))
                            {
                                dvm.TargetAmt = new UIPrice(double.Parse(eachDetail.targetAmt), 0, "n2");
                            }
                            
                            if (ExtensionMethods.IsDoubleNotNaN(eachDetail.targetQty))
                            {
                                dvm.TargetQty = new UIPrice(double.Parse(eachDetail.targetQty), 0, "n2");
                            }
                            dvm.TxnDrc = eachDetail.txnDrc;
                            dvm.IsMargin = eachDetail.isMargin;
                            dvm.TaskId = eachDetail.taskId;
                            // Rows are added in JSON array order. If a later row fails, the rows
                            // added before it stay in Detail and the error is reported by the
                            // catch below.
                            vm.Detail.Add(dvm);
                        }
                    }
                }
                catch (Exception ex)
                {
                    WHelper.AppendEventLog(LogLevel.Info, "JsonConvert.DeserializeObject Error:" + ex.Message);
                    MessageBoxUtils.WPFMessageBox.Show(ex.Message, System.ResourcesHelper.GetResource("Res_Remind"), true);
                }
            }
        }
        /// <summary>
        /// Sets the product code and weight type, then rebuilds ComponentWeight from the JSON array
        /// in item.componentWeight. It clears the list first, then adds one view model per entry
        /// with code, name and weight. Parse errors are logged at Info level and shown in a message
        /// box.
        /// </summary>
        public static void CopyProductProdCalculationWeight(ProductProdCalculationWeightViewModel vm, ProductProdCalculationWeightItem item)
        {
            vm.ProdCode = item.prodCode;
            vm.WeightType = item.weightType;
            if (vm.ComponentWeight != null)
            {
                vm.ComponentWeight.Clear();
            }
            if (!ExtensionMethods.IsNullOrEmptyOrWhiteSpace(item.componentWeight))
            {
                try
                {
                    JsonTextReader reader = new JsonTextReader(new StringReader(item.componentWeight));
                    List<ComponentWeightItem> details = Newtonsoft.Json.JsonConvert.DeserializeObject<List<ComponentWeightItem>>(item.componentWeight);

                    if (details != null && details.Count > 0)
                    {
                        foreach (ComponentWeightItem eachDetail in details)
                        {
                            ComponentWeightViewModel dvm = new ComponentWeightViewModel();
                            dvm.ScrCode = eachDetail.scrCode;
                            dvm.ScrName = eachDetail.scrName;
                            dvm.Weight = eachDetail.weight.ToDouble(-1);
                            vm.ComponentWeight.Add(dvm);
                        }
                    }
                }
                catch (Exception ex)
                {
                    WHelper.AppendEventLog(LogLevel.Info, "JsonConvert.DeserializeObject Error:" + ex.Message);
                    MessageBoxUtils.WPFMessageBox.Show(ex.Message, System.ResourcesHelper.GetResource("Res_Remind"), true);
                }
            }

        }

        /// <summary>
        /// Copies an operation log row as text. Only amount is numeric: it is set with "n2" when
        /// its string passes the check, and otherwise keeps its previous value.
        /// </summary>
        public static void CopyClientOperateLog(ClientOperateLogViewModel vm, ClientOperateLogItem item)
        {
            vm.AcctType = item.acctType;
            vm.Acct = item.acct;
            vm.OperateType = item.operateType;
            vm.ProdCode2 = item.prodCode2;
            vm.ProdName = item.prodName;
            vm.CreateDate = item.createDate;
            vm.CreateTime = item.createTime;
            vm.SubAccount = item.subAccount;
            if (ExtensionMethods.IsDoubleNotNaN(item.amount))
            {
                vm.Amount = new UIPrice(double.Parse(item.amount), 0, "n2");
            }
            vm.Remark = item.remark;
        }

        public static void CopyCreditContract(CreditContractViewModel vm, CreditContractItem item)
        {
            vm.OpenDate = item.openDate;
            vm.CompactId = item.compactId;
            vm.FundAccount = item.fundAccount;
            vm.MoneyType = item.moneyType;
            vm.ExchangeType = item.exchangeType;
            vm.StockAccount = item.stockAccount;
            vm.StockCode = item.stockCode;
            if (ExtensionMethods.IsDoubleNotNaN(item.crdtRatio))
            {
                vm.CrdtRatio = new UIPrice(item.crdtRatio.ToDouble(-1), 0, "p2");
            }
            vm.EntrustNo = item.entrustNo;
            if (ExtensionMethods.IsDoubleNotNaN(item.entrustPrice))
            {
                vm.EntrustPrice = new UIPrice(item.entrustPrice.ToDouble(-1), 0, "n2");
            }
            if (ExtensionMethods.IsDoubleNotNaN(item.entrustAmount))
            {
                vm.EntrustAmount = new UIPrice(item.entrustAmount.ToDouble(-1), 0, "n2");
            }
            if (ExtensionMethods.IsDoubleNotNaN(item.businessAmount))
            {
                vm.BusinessAmount = new UIPrice(item.businessAmount.ToDouble(-1), 0, "n2");
            }
            if (ExtensionMethods.IsDoubleNotNaN(item.businessBalance))
            {
                vm.BusinessBalance = new UIPrice(item.businessBalance.ToDouble(-1), 0, "n2");
            }
            if (ExtensionMethods.IsDoubleNotNaN(item.businessFare))
            {
                vm.BusinessFare = new UIPrice(item.businessFare.ToDouble(-1), 0, "n2");
            }
            vm.CompactType = item.compactType;
            vm.CompactStatus = item.compactStatus;
            if (ExtensionMethods.IsDoubleNotNaN(item.beginCompactAmount))
            {
                vm.BeginCompactAmount = new UIPrice(item.beginCompactAmount.ToDouble(-1), 0, "n2");
            }
            if (ExtensionMethods.IsDoubleNotNaN(item.beginCompactBalance))
            {
                vm.BeginCompactBalance = new UIPrice(item.beginCompactBalance.ToDouble(-1), 0, "n2");
            }
            if (ExtensionMethods.IsDoubleNotNaN(item.beginCompactFare))
            {
                vm.BeginCompactFare = new UIPrice(item.beginCompactFare.ToDouble(-1), 0, "n2");
            }
            if (ExtensionMethods.IsDoubleNotNaN(item.realCompactBalance))
            {
                vm.RealCompactBalance = new UIPrice(item.realCompactBalance.ToDouble(-1), 0, "n2");
            }
            if (ExtensionMethods.IsDoubleNotNaN(item.realCompactAmount))
            {
                vm.RealCompactAmount = new UIPrice(item.realCompactAmount.ToDouble(-1), 0, "n2");
            }
            if (ExtensionMethods.IsDoubleNotNaN(item.realCompactFare))
            {
                vm.RealCompactFare = new UIPrice(item.realCompactFare.ToDouble(-1), 0, "n2");
            }
            if (ExtensionMethods.IsDoubleNotNaN(item.realCompactInterest))
            {
                vm.RealCompactInterest = new UIPrice(item.realCompactInterest.ToDouble(-1), 0, "n2");
            }
            if (ExtensionMethods.IsDoubleNotNaN(item.repaidInterest))
            {
                vm.RepaidInterest = new UIPrice(item.repaidInterest.ToDouble(-1), 0, "n2");
            }
            if (ExtensionMethods.IsDoubleNotNaN(item.repaidAmount))
            {
                vm.RepaidAmount = new UIPrice(item.repaidAmount.ToDouble(-1), 0, "n2");
            }
            if (ExtensionMethods.IsDoubleNotNaN(item.repaidBalance))
            {
                vm.RepaidBalance = new UIPrice(item.repaidBalance.ToDouble(-1), 0, "n2");
            }
            if (ExtensionMethods.IsDoubleNotNaN(item.compactInterest))
            {
                vm.CompactInterest = new UIPrice(item.compactInterest.ToDouble(-1), 0, "n2");
            }
            if (ExtensionMethods.IsDoubleNotNaN(item.usedBailBalance))
            {
                vm.UsedBailBalance = new UIPrice(item.usedBailBalance.ToDouble(-1), 0, "n2");
            }
            if (ExtensionMethods.IsDoubleNotNaN(item.yearRate))
            {
                vm.YearRate = new UIPrice(item.yearRate.ToDouble(-1), 0, "p2");
            }
            vm.RetEndDate = item.retEndDate;
            vm.DateClear = item.dateClear;
            vm.CashgroupNo = item.cashgroupNo;
            vm.CompactSource = item.compactSource;
            if (ExtensionMethods.IsDoubleNotNaN(item.finIncome))
            {
                vm.FinIncome = new UIPrice(item.finIncome.ToDouble(-1), 0, "n2");
            }
            if (ExtensionMethods.IsDoubleNotNaN(item.sloIncome))
            {
                vm.SloIncome = new UIPrice(item.sloIncome.ToDouble(-1), 0, "n2");
            }
            vm.PostponeEndDate = item.postponeEndDate;
            if (ExtensionMethods.IsDoubleNotNaN(item.businessPrice))
            {
                vm.BusinessPrice = new UIPrice(item.businessPrice.ToDouble(-1), 0, "n2");
            }
            vm.StockName = item.stockName;
            if (ExtensionMethods.IsDoubleNotNaN(item.totalDebit))
            {
                vm.TotalDebit = new UIPrice(item.totalDebit.ToDouble(-1), 0, "n2");
            }
            // The postpone count and status are copied as text, unchanged, together with
            // fineIntegral just below.
            vm.CompactPostponeTimes = item.compactPostponeTimes;
            vm.CompactPostponeStatus = item.compactPostponeStatus;
            vm.FineIntegral = item.fineIntegral;
            if (ExtensionMethods.IsDoubleNotNaN(item.fineRate))
            {
                vm.FineRate = new UIPrice(item.fineRate.ToDouble(-1), 0, "p2");
            }
            if (ExtensionMethods.IsDoubleNotNaN(item.realCompactPreInterest))
            {
                vm.RealCompactPreInterest = new UIPrice(item.realCompactPreInterest.ToDouble(-1), 0, "n2");
            }
            if (ExtensionMethods.IsDoubleNotNaN(item.hisRepaidBalance))
            {
                vm.HisRepaidBalance = new UIPrice(item.hisRepaidBalance.ToDouble(-1), 0, "n2");
            }
            if (ExtensionMethods.IsDoubleNotNaN(item.todayRepaidBalance))
            {
                vm.TodayRepaidBalance = new UIPrice(item.todayRepaidBalance.ToDouble(-1), 0, "n2");
            }
            vm.HisRepaidAmount = item.hisRepaidAmount;
            vm.TodayRepaidAmount = item.todayRepaidAmount;
            if (ExtensionMethods.IsDoubleNotNaN(item.hisRepaidInterest))
            {
                vm.HisRepaidInterest = new UIPrice(item.hisRepaidInterest.ToDouble(-1), 0, "n2");
            }
            if (ExtensionMethods.IsDoubleNotNaN(item.todayRepaidInterest))
            {
                vm.TodayRepaidInterest = new UIPrice(item.todayRepaidInterest.ToDouble(-1), 0, "n2");
            }
            if (ExtensionMethods.IsDoubleNotNaN(item.wholeSloIncome))
            {
                vm.WholeSloIncome = new UIPrice(item.wholeSloIncome.ToDouble(-1), 0, "n2");
            }
            vm.StockType = item.stockType;
            if (ExtensionMethods.IsDoubleNotNaN(item.sloCostprice))
            {
                vm.SloCostprice = new UIPrice(item.sloCostprice.ToDouble(-1), 0, "n2");
            }
            vm.FollowdateFlag = item.followdateFlag;
            if (ExtensionMethods.IsDoubleNotNaN(item.followdateDayFineRate))
            {
                vm.FollowdateDayFineRate = new UIPrice(item.followdateDayFineRate.ToDouble(-1), 0, "p2");
            }
            if (ExtensionMethods.IsDoubleNotNaN(item.followdateDayPostponeRate))
            {
                vm.FollowdateDayPostponeRate = new UIPrice(item.followdateDayPostponeRate.ToDouble(-1), 0, "p2");
            }
            if (ExtensionMethods.IsDoubleNotNaN(item.followdateDayYearRate))
            {
                vm.FollowdateDayYearRate = new UIPrice(item.followdateDayYearRate.ToDouble(-1), 0, "p2");
            }
            if (ExtensionMethods.IsDoubleNotNaN(item.unrepaidFineInterest))
            {
                vm.UnrepaidFineInterest = new UIPrice(item.unrepaidFineInterest.ToDouble(-1), 0, "n2");
            }
            vm.FundOccupedDays = item.fundOccupedDays;
            if (ExtensionMethods.IsDoubleNotNaN(item.unrepaidInterest))
            {
                vm.UnrepaidInterest = new UIPrice(item.unrepaidInterest.ToDouble(-1), 0, "n2");
            }
            vm.StockNameLong = item.stockNameLong;
            vm.PreengageDirretFlag = item.preengageDirretFlag;
            vm.SloCompactEndDate = item.sloCompactEndDate;
            vm.OrigEndDate = item.origEndDate;
        }

        /// <summary>
        /// Returns the first cached record whose acctType and acct both equal the arguments under
        /// ordinal string equality, or null when none matches. The lock covers only the search; the
        /// returned record is shared and is not protected afterwards.
        /// </summary>
        public static FundAcctInfoItem GetFundAcctInfo(string acctType, string acct)
        {
            lock (SyncAcctInfoCacheObject)
            {
                return FundAcctInfoCache.FirstOrDefault(x => x.acctType == acctType && x.acct == acct);
            }
        }

        /// <summary>
        /// Appends without checking for a record with the same acctType and acct. After a second
        /// add the list holds two entries, and GetFundAcctInfo keeps returning the first one.
        /// </summary>
        public static void AddFundAcctInfo(FundAcctInfoItem acctInfo)
        {
            lock (SyncAcctInfoCacheObject)
            {
                FundAcctInfoCache.Add(acctInfo);
            }
        }
        /// <summary>
        /// Removes one record matching the sub-account's acctType and acct; later duplicates left
        /// by repeated adds remain. When nothing matches, the cache is left unchanged.
        /// </summary>
        public static void RemoveFundAcctInfo(CATSSubAcct subAcct)
        {
            lock (SyncAcctInfoCacheObject)
            {
                var item = FundAcctInfoCache.Find(x => x.acctType == subAcct.acctType && x.acct == subAcct.acct);
                if (item != null)
                    FundAcctInfoCache.Remove(item);
            }
        }
        /// <summary>
        /// The count is read under the lock, so it is a snapshot that can change as soon as the
        /// lock is released.
        /// </summary>
        public static int GetFundAcctInfoCount()
        {
            lock (SyncAcctInfoCacheObject)
            {
                return FundAcctInfoCache.Count();
            }
        }
    }
}
