/*
 * Reads repayment instructions from the CSV files in one directory and renames each file once it
 * has been parsed so it is not read again. ReadInstructions() lists the top-level .csv files and
 * parses each one through PaymentCSVInstructionReader. The overload taking a list parses the given
 * paths instead, such as ones obtained earlier from GetInstructionFiles. Both read methods and
 * GetInstructionFiles take the same lock, so listing, parsing and renaming never interleave
 * between callers. After a successful parse a file gets a .read suffix, plus an Error. prefix when
 * it yielded no instructions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WCATSCS.Utils.CSVFile;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.Common;
using System.IO;

namespace WCATSWPF.ViewModel.FinancingMargin
{
    public class PaymentCSVFileInstructionInput : IPaymentInstructionInput
    {
        public int RepaymentInputIntervalMillseconds { get; set; }

        private string RepaymentCSVFileDir { get; set; }

        /// <summary>
        /// Shared by both ReadInstructions overloads and GetInstructionFiles, so one caller cannot
        /// list a file while another is renaming it.
        /// </summary>
        private object _ReadLock = new object();

        public PaymentCSVFileInstructionInput(String fileDir, int intervalMillseconds)
        {
            this.RepaymentCSVFileDir = fileDir;
            this.RepaymentInputIntervalMillseconds = intervalMillseconds;
        }

        public IList<PaymentInstruction> ReadInstructions()
        {
            lock (this._ReadLock)
            {
                // Exceptions from listing the directory, for example when it does not exist, are
                // logged here and an empty list is returned; failures in single files are handled
                // inside ReadInstructionsInternal.
                try
                {
                    // get instruction files                    
                    var files = GetInstructionFilesInternal();

                    return ReadInstructionsInternal(files);
                }
                catch (Exception e)
                {
                    WHelper.AppendEventLog(LogLevel.Error, String.Format("Exception in reading single Repayment CSV instruction flow:{0}", e.Message));
                }
                return new List<PaymentInstruction>();
            }
        }

        public IList<PaymentInstruction> ReadInstructions(IList<String> files)
        {
            lock (this._ReadLock)
            {
                return ReadInstructionsInternal(files);
            }
        }

        private IList<PaymentInstruction> ReadInstructionsInternal(IList<String> files)
        {
            List<PaymentInstruction> instructions = new List<PaymentInstruction>();
            if (files != null && files.Count > 0)
            {
                // try to read files
                foreach (var file in files)
                {
                    // Each file has its own try block so one unreadable file does not stop the
                    // rest; a file whose read throws is not renamed, so it is listed again on the
                    // next scan.
                    try
                    {
                        String fileName = Path.GetFileName(file);
                        // pass is true when the file gave no instructions and is handed to
                        // MarkFileDone as hasError, so such files get the Error. prefix, while
                        // files with instructions are added to the result.
                        bool pass = true;

                        var insts = PaymentCSVInstructionReader.ReadCSVInstructionFile(file);

                        if (insts == null || insts.Count() == 0)
                        {
                            // Log error                            
                            WHelper.AppendEventLog(LogLevel.Error, String.Format("No command Repayment CSV  file from ({0}) A valid line was read", fileName));                            
                        }
                        else
                        {                            
                            pass = false;
                        }
                        MarkFileDone(file, pass);

                        if (!pass && insts != null)
                        {
                            instructions.AddRange(insts);

                            WHelper.AppendEventLog(LogLevel.Info, ("Read to Repayment CSV file {0} in total {1} Instructions "), 
                                fileName, insts.Count());
                        }
                    }
                    catch (Exception e)
                    {
                        WHelper.AppendEventLog(LogLevel.Error, String.Format("Processing Repayment CSV instruction file {0} There is an exception:{1}", Path.GetFileName(file), e.Message));
                    }
                }
            }

            return instructions;
        }

        public IList<String> GetInstructionFiles()
        {
            lock (this._ReadLock)
            {
                return GetInstructionFilesInternal();
            }
        }

        private IList<String> GetInstructionFilesInternal()
        {
            // Processed files end in .read, so this filter keeps them out of later scans.
            return Directory.GetFiles(this.RepaymentCSVFileDir, "*.csv", SearchOption.TopDirectoryOnly)
                    .Where(x => !Path.GetFileName(x).EndsWith(".read")).ToList();
        }

        public void Close()
        {

        }

        public static void MarkFileDone(String filePath, bool hasError)
        {
            String directory = Path.GetDirectoryName(filePath);
            // Builds [Error.]<name>.<stamp>.read with an 18-digit yyyyMMddHHmmssffff stamp, so
            // pay.csv becomes pay.csv.<stamp>.read; on a name clash it retries with .1, .2 and so
            // on before .read, taking a new stamp each time.
            String newFileName = String.Format("{0}{1}.{2}.read", hasError ? "Error." : "",
                Path.GetFileName(filePath), DateTime.Now.ToString("yyyyMMddHHmmssffff"));
            string newFilePath = Path.Combine(directory, newFileName);
            int cnt = 1;
            while (File.Exists(newFilePath))
            {
                newFileName = String.Format("{0}{1}.{2}.{3}.read", hasError ? "Error." : "",
                    Path.GetFileName(filePath), DateTime.Now.ToString("yyyyMMddHHmmssffff"), cnt++);
                newFilePath = Path.Combine(directory, newFileName);
            }
            File.Move(filePath, newFilePath);

            WHelper.AppendEventLog(LogLevel.Info, ("Repayment CSV File {0} Add suffix read"), filePath);
        }
    }
}
