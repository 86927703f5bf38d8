/*
 * Maps a string command parameter from "0" to "43" to a documentation or sample file path, then
 * opens that file with the program the operating system associates with its type. One shared
 * static RelayCommand holds the whole dispatch. Each branch builds a relative path, mostly from a
 * resource string with a doc\ prefix and an extension, and passes it to OpenDoc. OpenDoc checks
 * that the file exists and starts it through the shell. It shows an error message box when the
 * file is missing or the launch throws.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Input;
using WCATSWPF;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Strategy
{
    /// <summary>
    /// All members are static and there is no instance state, so callers read StrategyDocCommand
    /// directly without creating an object.
    /// </summary>
    public class StrategyDescDocHelper
    {
        /// <summary>
        /// Stays null until StrategyDocCommand is first read; after that it holds the single cached
        /// command.
        /// </summary>
        private static ICommand _StrategyDocCommand = null;
        /// <summary>
        /// One command serves every document link, because the parameter value alone decides which
        /// file opens.
        /// </summary>
        public static ICommand StrategyDocCommand
        {
            get
            {
                // The command is created on the first read and reused afterwards, so every caller
                // gets the same RelayCommand object.
                if (_StrategyDocCommand == null)
                    _StrategyDocCommand = new RelayCommand(param =>
                    {
                        // Matching is exact and case-sensitive. A parameter that is not a string
                        // becomes null through the as cast, and like any unlisted value it matches
                        // no branch, so the command does nothing.
                        string strOutRight = (param as string);
                        if (strOutRight == "0")
                        {
                            // In this branch, and in the others whose resource key ends in Xls,
                            // the resource value goes to OpenDoc unchanged. It must therefore hold
                            // the full relative path, including folder and extension.
                            OpenDoc(ResourcesHelper.GetResource("Res_DocGridTransactionFileFormatDescriptionXls", LocalizationHelper.Chs));
                        }
                        else if (strOutRight == "1")
                        {
                            // Most branches build doc\ + resource value + a fixed extension. The
                            // result is relative, so both the existence check and the launch
                            // resolve it against the process's current working directory, not the
                            // executable's folder.
                            OpenDoc(@"doc\" + ResourcesHelper.GetResource("Res_ExampleOfGridTransactionInstruction", LocalizationHelper.Chs) + ".csv");
                        }
                        else if (strOutRight == "2")
                        {
                            OpenDoc(ResourcesHelper.GetResource("Res_DocRedshiftCombinedOrderImportFileDescriptionXls", LocalizationHelper.Chs));
                        }
                        else if (strOutRight == "3")
                        {
                            OpenDoc(@"doc\" + ResourcesHelper.GetResource("Res_CombinationOrderExample", LocalizationHelper.Chs) + ".csv");
                        }
                        else if (strOutRight == "4")
                        {
                            OpenDoc(ResourcesHelper.GetResource("Res_DocPolicyGeneralFormatDescriptionXls", LocalizationHelper.Chs));
                        }
                        else if (strOutRight == "5")
                        {
                            // Reuses the public ExampleOfPolicyGeneralInstructionFileName
                            // property, so this branch and any other code reading that property
                            // point at the same file.
                            OpenDoc(ExampleOfPolicyGeneralInstructionFileName);
                        }
                        else if (strOutRight == "6")
                        {
                            OpenDoc(ResourcesHelper.GetResource("Res_DocAccountWarehouseCreationFormatDescriptionXls", LocalizationHelper.Chs));
                        }
                        else if (strOutRight == "7")
                        {
                            // A fixed name prefix sits between the folder and the resource text,
                            // so the file on disk must start with that prefix.
                            OpenDoc(@"doc\" + "s000001_S0_" + ResourcesHelper.GetResource("Res_ExampleOfAccountEstablishment", LocalizationHelper.Chs) + ".csv");
                        }
                        else if (strOutRight == "8")
                        {
                            OpenDoc(ResourcesHelper.GetResource("Res_DocProfitStopLossParameterDescriptionXls", LocalizationHelper.Chs));
                        }
                        else if (strOutRight == "9")
                        {
                            OpenDoc(@"doc\" + ResourcesHelper.GetResource("Res_ExamplesOfStopProfitAndStopLossParameters", LocalizationHelper.Chs) + ".csv");
                        }
                        else if (strOutRight == "10")
                        {
                            OpenDoc(@"doc\" + ResourcesHelper.GetResource("Res_InstructionsForUsingPythonBasedCustomerStrategyFrameworkOfCats", LocalizationHelper.Chs) + ".pdf");
                        }
                        else if (strOutRight == "11")
                        {
                            // The literal after doc\ is joined to the resource text with no
                            // separator, so the file name is those letters followed directly by
                            // the resource value.
                            OpenDoc(@"doc\CATS" + ResourcesHelper.GetResource("Res_SystemClientStrategyBackTestAndTransactionFunctionInstructions", LocalizationHelper.Chs) + ".pdf");
                        }
                        else if (strOutRight == "12")
                        {
                            OpenDoc(@"doc\" + ResourcesHelper.GetResource("Res_MultiStrategyCombinationOrderInstruction", LocalizationHelper.Chs) + ".pdf");
                        }
                        else if (strOutRight == "13")
                        {
                            OpenDoc(@"doc\" + ResourcesHelper.GetResource("Res_InstructionsForBatchCreationOfAlgorithmTransactionImportFile", LocalizationHelper.Chs) + ".docx");
                        }
                        else if (strOutRight == "14")
                        {
                            OpenDoc(@"doc\" + ResourcesHelper.GetResource("Res_MultiVarietyArbitrageSingleTool", LocalizationHelper.Chs) + ".pdf");
                        }
                        else if (strOutRight == "15")
                        {
                            OpenDoc(@"doc\" + ResourcesHelper.GetResource("Res_ExampleOfLimitBoardAndPurchaseOrder", LocalizationHelper.Chs) + ".csv");
                        }
                        else if (strOutRight == "16")
                        {
                            OpenDoc(@"doc\" + ResourcesHelper.GetResource("Res_ApplicationOfClientPolicyFrameworkOfCatsSystemBasedOnJava", LocalizationHelper.Chs) + ".pdf");
                        }
                        else if (strOutRight == "17")
                        {
                            OpenDoc(@"doc\" + ResourcesHelper.GetResource("Res_GeneralPolicyImportFileBatchCreateInstanceInstructions", LocalizationHelper.Chs) + ".docx");
                        }
                        else if (strOutRight == "18")
                        {
                            // Same joined-prefix pattern as for "11", but with a .doc extension
                            // instead of .pdf.
                            OpenDoc(@"doc\CATS" + ResourcesHelper.GetResource("Res_SystemFastTransaction", LocalizationHelper.Chs) +".doc");
                        }
                        else if (strOutRight == "19")
                        {
                            OpenDoc(ResourcesHelper.GetResource("Res_ExplanationoftradingformatforvolumecombinationXls", LocalizationHelper.Chs));
                        }
                        else if (strOutRight == "20")
                        {
                            OpenDoc(@"doc\" + ResourcesHelper.GetResource("Res_Exampletradinginstructionsvolumefollowingcombinations", LocalizationHelper.Chs) + ".csv");
                        }
                        else if (strOutRight == "21")
                        {
                            // From here on, several branches append .xls themselves. The Xls-keyed
                            // branches above instead take the whole path from the resource.
                            OpenDoc(@"doc\" + ResourcesHelper.GetResource("Res_CreditClosePositionImportForamtDesc", LocalizationHelper.Chs) + ".xls");
                        }else if (strOutRight == "22")
                        {
                            OpenDoc(@"doc\" + ResourcesHelper.GetResource("Res_CATSSystemBacktestV2FrameworkInstructions", LocalizationHelper.Chs) + ".pdf");
                        }else if (strOutRight == "23")
                        {
                            OpenDoc(@"doc\" + ResourcesHelper.GetResource("Res_EQDImportInstructions", LocalizationHelper.Chs) + ".xls");
                        }
                        else if (strOutRight == "24")
                        {
                            OpenDoc(@"doc\" + ResourcesHelper.GetResource("Res_TradeSvcInstructions", LocalizationHelper.Chs) + ".xls");
                        }
                        else if (strOutRight == "25")
                        {
                            OpenDoc(@"doc\" + ResourcesHelper.GetResource("Res_TradeSvcTemplate", LocalizationHelper.Chs) + ".csv");
                        }
                        else if (strOutRight == "26" || strOutRight == "27")
                        {
                            // "26" and "27" open the same PDF.
                            OpenDoc(@"doc\" + ResourcesHelper.GetResource("Res_InstructionForBasketDerivativesArbitrage", LocalizationHelper.Chs) + ".pdf");
                        }
                        else if (strOutRight == "28")
                        {
                            OpenDoc(@"doc\" + ResourcesHelper.GetResource("Res_RepaymentImportTemplate", LocalizationHelper.Chs) + ".csv");
                        }
                        else if (strOutRight == "29")
                        {
                            OpenDoc(@"doc\" + ResourcesHelper.GetResource("Res_SampleCouponReservation", LocalizationHelper.Chs) + ".csv");
                        }
                        else if (strOutRight == "30")
                        {
                            OpenDoc(@"doc\" + ResourcesHelper.GetResource("Res_AlgorithmInstruction", LocalizationHelper.Chs) + ".csv");
                        }
                        else if (strOutRight == "31")
                        {
                            OpenDoc(@"doc\" + ResourcesHelper.GetResource("Res_SampleCreditLimitApplication", LocalizationHelper.Chs) + ".csv");
                        }else if (strOutRight == "32")
                        {
                            // A fixed literal path with no resource lookup, so the file opened
                            // does not depend on what the resources return; "43" works the same
                            // way.
                            OpenDoc(@"doc\期现套利系统使用说明.pdf");
                        }
                        else if (strOutRight == "33")
                        {
                            OpenDoc(@"doc\" + ResourcesHelper.GetResource("Res_FormatExplanationForMultiStrategyCombinationOrdering", LocalizationHelper.Chs) + ".xls");
                        }else if (strOutRight == "34")
                        {
                            OpenDoc(@"doc\" + ResourcesHelper.GetResource("Res_MultiStrategyCombinationExample", LocalizationHelper.Chs) + ".csv");
                        }
                        else if (strOutRight == "35")
                        {
                            OpenDoc(@"doc\" + ResourcesHelper.GetResource("Res_UpLimitBoardAndBuyInstructions", LocalizationHelper.Chs) + ".pdf");
                        }
                        else if (strOutRight == "36")
                        {
                            OpenDoc(@"doc\" + ResourcesHelper.GetResource("Res_ExplanationOfPositionImportForFuturesAndCashArbitrageAdjustment", LocalizationHelper.Chs) + ".xls");
                        }
                        else if (strOutRight == "37")
                        {
                            // This lookup passes null as the second argument, where every other
                            // lookup passes LocalizationHelper.Chs.
                            OpenDoc(@"doc\" + ResourcesHelper.GetResource("Res_ImportTemplateforCashDifferenceDetails", null) + ".xls");
                        }
                        else if (strOutRight == "38")
                        {
                            OpenDoc(@"doc\" + ResourcesHelper.GetResource("Res_OffSiteBulkOrderImportInstructions", LocalizationHelper.Chs) + ".xls");
                        }
                        else if (strOutRight == "39")
                        {
                            OpenDoc(@"doc\" + ResourcesHelper.GetResource("Res_Dailyalgorithmwhitelistimporttemplate", LocalizationHelper.Chs) + ".xls");
                        }
                        else if (strOutRight == "43")
                        {
                            // "40" through "42" have no branch, so the command silently does
                            // nothing for them, as for any other unmatched value.
                            OpenDoc(@"doc\Pairs3配对交易导入说明.xls");
                        }
                    });
                // Returns the cached instance; the lambda and command are not rebuilt on later
                // reads.
                return _StrategyDocCommand;
            }
        }

        /// <summary>
        /// Expression-bodied, so the resource lookup and concatenation run again on every read
        /// instead of being cached.
        /// </summary>
        public static string ExampleOfPolicyGeneralInstructionFileName => @"doc\" + ResourcesHelper.GetResource("Res_ExampleOfPolicyGeneralInstruction", LocalizationHelper.Chs) + ".csv";

        /// <summary>
        /// Every branch ends here. There is no return value; the only visible outcome is either the
        /// launched program or an error message box.
        /// </summary>
        private static void OpenDoc(string fileName)
        {
            // Checking existence first means a missing file gets the dedicated not-found message,
            // not the exception text the shell launch would produce.
            if (File.Exists(fileName))
            {
                // Only the launch is wrapped. A file that exists but cannot be opened, for example
                // with no program registered for its extension, is reported using the exception's
                // own message.
                try
                {
                    using Process process = new Process();
                    // Shell execution is what lets a document path, rather than an executable, be
                    // started: the OS picks the registered viewer. On .NET Core and later this
                    // defaults to false, and starting a .pdf or .csv without it fails.
                    process.StartInfo.UseShellExecute = true;
                    process.StartInfo.FileName = fileName;
                    // The using block only releases this Process object when the scope ends; the
                    // viewer that was opened keeps running.
                    process.Start();
                }
                catch (Exception ex)
                {
                    // Both error boxes share the same resource-based title and the same trailing
                    // flags; only the message text differs.
                    MessageBoxUtils.WPFMessageBox.Show(ex.Message, ResourcesHelper.GetResource("Res_AbnormalInformation", null), MessageBoxButton.OK, MessageBoxImage.Error, true, false);
                }
            }
            else
            {
                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_SpecifiedFileDoseNotFound", null), ResourcesHelper.GetResource("Res_AbnormalInformation", null), MessageBoxButton.OK, MessageBoxImage.Error, true, false);
            }
        }
    }
}
