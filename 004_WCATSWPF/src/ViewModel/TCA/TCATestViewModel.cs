/*
 * Provides a developer test panel in which each command sends one TCA manager request with fixed
 * arguments and shows the outcome as text in TestResult. Each command's RelayCommand is created on
 * first access and cached in its backing field. Each test method first sets TestResult to "Sending
 * request...", and the callback then replaces it with either a dump of the response from DumpResp
 * or the return code and error message. TestLogin differs: instead of dumping the table, it shows
 * the first column of the response rows.
 */
using CATSBizManager_CSharp;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.Windows.Threading;
using WCATSWPF.Common;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.TCA
{
    public class TCATestViewModel : BaseViewModel
    {
        /// <summary>
        /// Lazily created on the first get and then reused. This pattern repeats for every command
        /// below, each one forwarding to its matching Test method with no CanExecute check.
        /// </summary>
        public ICommand TestLoginCommand
        {
            get
            {
                if (_TestLoginCommand == null)
                {
                    _TestLoginCommand = new RelayCommand(
                        param =>
                        {
                            TestLogin();
                        }
                    );
                }
                return _TestLoginCommand;
            }
        }
        private ICommand _TestLoginCommand;

        public ICommand TestQueryUiConfigCommand
        {
            get
            {
                if (_TestQueryUiConfigCommand == null)
                {
                    _TestQueryUiConfigCommand = new RelayCommand(
                        param =>
                        {
                            TestQueryUiConfig();
                        }
                    );
                }
                return _TestQueryUiConfigCommand;
            }
        }
        private ICommand _TestQueryUiConfigCommand;

        public ICommand TestQuerySlippageSummaryCommand
        {
            get
            {
                if (_TestQuerySlippageSummaryCommand == null)
                {
                    _TestQuerySlippageSummaryCommand = new RelayCommand(
                        param =>
                        {
                            TestQuerySlippageSummary();
                        }
                    );
                }
                return _TestQuerySlippageSummaryCommand;
            }
        }
        private ICommand _TestQuerySlippageSummaryCommand;

        public ICommand TestQuerySlippageDetailCommand
        {
            get
            {
                if (_TestQuerySlippageDetailCommand == null)
                {
                    _TestQuerySlippageDetailCommand = new RelayCommand(
                        param =>
                        {
                            TestQuerySlippageDetail();
                        }
                    );
                }
                return _TestQuerySlippageDetailCommand;
            }
        }
        private ICommand _TestQuerySlippageDetailCommand;

        public ICommand TestQuerySlippageDetail2Command
        {
            get
            {
                if (_TestQuerySlippageDetail2Command == null)
                {
                    _TestQuerySlippageDetail2Command = new RelayCommand(
                        param =>
                        {
                            TestQuerySlippageDetail2();
                        }
                    );
                }
                return _TestQuerySlippageDetail2Command;
            }
        }
        private ICommand _TestQuerySlippageDetail2Command;


        public ICommand TestQueryMMSQuoteCommand
        {
            get
            {
                if (_TestQueryMMSQuoteCommand == null)
                {
                    _TestQueryMMSQuoteCommand = new RelayCommand(
                        param =>
                        {
                            TestQueryMMSQuote();
                        }
                    );
                }
                return _TestQueryMMSQuoteCommand;
            }
        }
        private ICommand _TestQueryMMSQuoteCommand;

        public ICommand TestQueryMMSTradeCommand
        {
            get
            {
                if (_TestQueryMMSTradeCommand == null)
                {
                    _TestQueryMMSTradeCommand = new RelayCommand(
                        param =>
                        {
                            TestQueryMMSTrade();
                        }
                    );
                }
                return _TestQueryMMSTradeCommand;
            }
        }
        private ICommand _TestQueryMMSTradeCommand;

        public ICommand TestQueryOESChildOrderCommand
        {
            get
            {
                if (_TestQueryOESChildOrderCommand == null)
                {
                    _TestQueryOESChildOrderCommand = new RelayCommand(
                        param =>
                        {
                            TestQueryOESChildOrder();
                        }
                    );
                }
                return _TestQueryOESChildOrderCommand;
            }
        }
        private ICommand _TestQueryOESChildOrderCommand;

        /// <summary>
        /// A placeholder that is shown until the first test runs.
        /// </summary>
        private string _TestResult = "####";
        /// <summary>
        /// Raises PropertyChanged only when the text changes, so a repeated identical result does
        /// not notify the view.
        /// </summary>
        public string TestResult
        {
            get
            {
                return _TestResult;
            }
            set
            {
                if (_TestResult != value)
                {
                    _TestResult = value;
                    OnPropertyChanged("TestResult");
                }
            }
        }

        /// <summary>
        /// On success the text is set to "call function success" and then overwritten once per row
        /// with that row's first column. Zero rows leave the success message. Several rows leave
        /// only the last row's value.
        /// </summary>
        private void TestLogin()
        {
            TestResult = "Sending request...";
            TCAClientBizManager.BizInstance.GetCatsTcaManager().Login("000005", (CRetVal<CommonTcaFuncResp> cb) =>
            {
                if (cb.nRetCode == (int)CATSBizErrCode.CATSBIZ_OK)
                {
                    TestResult = "call function success";
                    foreach(var row in cb.retVal.tableResult)
                    {
                        TestResult = "user role:" + row[0];
                    }
                }
                else
                {
                    TestResult = "call function failed. "  + cb.nRetCode + ":" + cb.sErrorMsg;
                }

            });

        }

        /// <summary>
        /// Builds text with the column names joined by commas on the first line, then one
        /// comma-joined line per row. Columns A and B with rows [1,2] and [3,4] give
        /// "A,B\n1,2\n3,4". An empty response gives an empty string.
        /// </summary>
        private string DumpResp(CommonTcaFuncResp resp)
        {
            string ret = "";
            foreach(var col in resp.tableColumns)
            {
                // Adds a comma before every name except the first, by checking whether anything
                // has been written yet.
                if (ret != "") ret += ",";
                ret += col.name;
            }
            foreach (var row in resp.tableResult)
            {
                ret += "\n" + string.Join(",", row);
            }
            return ret;
        }
        /// <summary>
        /// Takes no filter arguments and shows the whole response table.
        /// </summary>
        private void TestQueryUiConfig()
        {
            TestResult = "Sending request...";

            TCAClientBizManager.BizInstance.GetCatsTcaManager().QueryUiConfig( (CRetVal<CommonTcaFuncResp> cb) =>
            {
                if (cb.nRetCode == (int)CATSBizErrCode.CATSBIZ_OK)
                {
                    TestResult = DumpResp(cb.retVal);
                }
                else
                {
                    TestResult = "call function failed. " + cb.nRetCode + ":" + cb.sErrorMsg;
                }

            });
        }

        /// <summary>
        /// Groups by the single field name also used by the summary screen's CATS account option.
        /// This test takes the account from CATSAccountInfoAdapter, while the detail tests use
        /// TCAUtils.CatsAcct.
        /// </summary>
        private void TestQuerySlippageSummary()
        {
            TestResult = "Sending request...";
            var groupFields = new List<string>();
            groupFields.Add("CATSACCT");

            TCAClientBizManager.BizInstance.GetCatsTcaManager().QuerySlippageSummary(WCATSWPF.CATSAdapter.CATSAccountInfoAdapter.GetCATSAccountInfo().CatsAccount, TCAUtils.Role, 20180401, 20180430,
            groupFields, (CRetVal<CommonTcaFuncResp> cb) =>
            {
                if (cb.nRetCode == (int)CATSBizErrCode.CATSBIZ_OK)
                {
                    TestResult = DumpResp(cb.retVal);
                    // After dumping, the response is also passed to TCAUtils.BuildDynamicRespRows.
                    TCAUtils.BuildDynamicRespRows(cb.retVal);

                }
                else
                {
                    TestResult = "call function failed. " + cb.nRetCode + ":" + cb.sErrorMsg;
                }

            }
        );
        }

        /// <summary>
        /// Sends the fixed date range with all six string filters empty, so the result reflects the
        /// server's handling of unfiltered detail queries.
        /// </summary>
        private void TestQuerySlippageDetail()
        {
            TestResult = "Sending request...";
            TCAClientBizManager.BizInstance.GetCatsTcaManager().QuerySlippageDetail(TCAUtils.CatsAcct, TCAUtils.Role, 20180401, 20180430,
                "", "", "", "", "", "", (CRetVal<CommonTcaFuncResp> cb) =>
                {
                    if (cb.nRetCode == (int)CATSBizErrCode.CATSBIZ_OK)
                    {
                        TestResult = DumpResp(cb.retVal);

                    }
                    else
                    {
                        TestResult = "call function failed. " + cb.nRetCode + ":" + cb.sErrorMsg;
                    }

                }
            );
        }

        /// <summary>
        /// Same range as the previous test, but with the last two filter arguments filled with
        /// fixed values and the first four left empty.
        /// </summary>
        private void TestQuerySlippageDetail2()
        {
            TestResult = "Sending request...";
            TCAClientBizManager.BizInstance.GetCatsTcaManager().QuerySlippageDetail(TCAUtils.CatsAcct, TCAUtils.Role, 20180401, 20180430,
                "", "", "", "", "ZJVWAP@AlgoNode_1@1523831533.9@931", "BJ", (CRetVal<CommonTcaFuncResp> cb) =>
                {
                    if (cb.nRetCode == (int)CATSBizErrCode.CATSBIZ_OK)
                    {
                        TestResult = DumpResp(cb.retVal);

                    }
                    else
                    {
                        TestResult = "call function failed. " + cb.nRetCode + ":" + cb.sErrorMsg;
                    }

                }
            );
        }

        /// <summary>
        /// Requests quotes for one fixed day and one fixed symbol, then dumps whatever table comes
        /// back.
        /// </summary>
        private void TestQueryMMSQuote()
        {
            TestResult = "Sending request...";
        
            TCAClientBizManager.BizInstance.GetCatsTcaManager().QueryMMSQuote(20180416, "600963.SH",
                (CRetVal<CommonTcaFuncResp> cb) =>
                {
                    if (cb.nRetCode == (int)CATSBizErrCode.CATSBIZ_OK)
                    {
                        TestResult = DumpResp(cb.retVal);

                    }
                    else
                    {
                        TestResult = "call function failed. " + cb.nRetCode + ":" + cb.sErrorMsg;
                    }

                }
            );
        }

        /// <summary>
        /// Same day and symbol as the quote test, but for trades, so the two outputs can be
        /// compared.
        /// </summary>
        private void TestQueryMMSTrade()
        {
            TestResult = "Sending request...";

            TCAClientBizManager.BizInstance.GetCatsTcaManager().QueryMMSTrade(20180416, "600963.SH",
                (CRetVal<CommonTcaFuncResp> cb) =>
                {
                    if (cb.nRetCode == (int)CATSBizErrCode.CATSBIZ_OK)
                    {
                        TestResult = DumpResp(cb.retVal);

                    }
                    else
                    {
                        TestResult = "call function failed. " + cb.nRetCode + ":" + cb.sErrorMsg;
                    }

                }
            );
        }

        /// <summary>
        /// Queries child orders for a fixed day using the same two identifier values as the second
        /// detail test.
        /// </summary>
        private void TestQueryOESChildOrder()
        {
            TestResult = "Sending request...";

            TCAClientBizManager.BizInstance.GetCatsTcaManager().QueryOESChildOrder(20180416, "ZJVWAP@AlgoNode_1@1523831533.9@931","BJ",
                (CRetVal<CommonTcaFuncResp> cb) =>
                {
                    if (cb.nRetCode == (int)CATSBizErrCode.CATSBIZ_OK)
                    {
                        TestResult = DumpResp(cb.retVal);

                    }
                    else
                    {
                        TestResult = "call function failed. " + cb.nRetCode + ":" + cb.sErrorMsg;
                    }

                }
            );
        }
    }
}
