/*
 * Reads client instructions from the CSV files in one directory and renames each file once it is
 * handled, so it is not read again. ReadInstructions lists the top-level "*.csv" files whose names
 * do not end in ".read". It parses each one through CSVInstructionReader, rejects files with
 * duplicate instructions, and renames each file with MarkFileDone, adding an "Error." prefix when
 * the file failed. The public entry points share one lock, so listing, parsing and renaming from
 * different callers do not interleave.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using WCATSWPF.Const;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Trade.ClientTrade.CSVClientTrade
{
    /// <summary>
    /// CSV Files of FSD Instruction Input
    /// </summary>
    public class CSVFileInstructoinInput : IClientInstructionInput
    {        
        /// <summary>
        /// Stored only; nothing in this class reads it.
        /// </summary>
        public int InputIntervalMillseconds { get; set; }

        /// <summary>
        /// Save the directory of the received FSD instruction files
        /// </summary>
        private string CSVFileDir { get; set; }

        public CSVFileInstructoinInput(string fileDir, int intervalMillseconds)
        {
            CSVFileDir = fileDir;
            InputIntervalMillseconds = intervalMillseconds;
        }
        
        /// <summary>
        /// Taken by all three public entry points; the Internal methods expect it to be held
        /// already.
        /// </summary>
        private object _ReadLock = new object();

        /// <summary>
        /// Reads and resolves one or more unresolved command statements
        /// </summary>
        /// <returns></returns>
        public IList<ClientInstruction> ReadInstructions()
        {
            lock (_ReadLock)
            {
                try
                {
                    // A failure while listing, such as a missing directory, is logged and yields
                    // an empty list, so the caller sees no instructions rather than an exception.
                    var files = GetInstructionFilesInternal();
                    return ReadInstructionsInternal(files);
                }
                catch (Exception ex )
                {
                    WHelper.AppendEventLog(LogLevel.Error, string.Format("Exception in reading single instruction flow:{0}",ex.Message));
                }
                return new List<ClientInstruction>();
            }
        }

        /// <summary>
        /// Reads a caller-chosen list of paths instead of scanning the folder; failures are still
        /// caught per file inside.
        /// </summary>
        public IList<ClientInstruction > ReadInstructions(IList<string> files)
        {
            lock (_ReadLock)
            {
                return ReadInstructionsInternal(files);
            }
        }

        private IList<ClientInstruction > ReadInstructionsInternal(IList<string> files)
        {
            List < ClientInstruction > results = new List<ClientInstruction>();
            // A null or empty list returns an empty result.
            if (files != null && files.Count > 0)
            {
                foreach (string file in files)
                {
                    try
                    {
                        var fileName = Path.GetFileName(file);
                        bool succeed = false;
                        var lines = CSVInstructionReader.ReadCSVInstructionFile(file);
                        if (lines != null && lines.Count() > 0)
                        {
                            // A null from the reader covers an empty file or any rejected row.
                            // CheckRepeat then rejects the file when two lines share a key, so a
                            // file is taken whole or not at all.
                            if (CSVInstructionReader.CheckRepeat(lines))
                            {
                                succeed = true;
                            }
                            else
                            {
                                WHelper.AppendEventLog(LogLevel.Error, string.Format("Instruction file ({0}) There are multiple instructions that account, subject and single direction are identical", fileName));
                            }
                        }
                        else
                        {
                            WHelper.AppendEventLog(LogLevel.Error, string.Format("No command file from ({0}) A valid line was read", fileName));                            
                        }
                        //  Mark if the file is processed(if not marked Read.Next Time, it will be re-read and processed)
                        MarkFileDone(file, !succeed);
                        // Lines are added only after the rename has succeeded. If parsing or the
                        // rename throws, the catch below logs it and the file contributes nothing.
                        // A file that was not renamed is picked up again on the next scan.
                        if (succeed && lines != null)
                        {
                            results.AddRange(lines);
                            WHelper.AppendEventLog(LogLevel.Info, "Read to file {0} in total {1} Instructions ", fileName, lines.Count());
                        }
                    }
                    catch(Exception ex)
                    {
                        WHelper.AppendEventLog(LogLevel.Error, string.Format("Processing instruction file {0} There is an exception:{1}", Path.GetFileName(file),ex.Message));
                    }
                }
            }
            return results;
        }

        /// <summary>
        /// Get the files to be processed (not added ".read")
        /// </summary>
        /// <returns></returns>
        public IList<string> GetInstructionFiles()
        {
            lock (_ReadLock)
            {
                return GetInstructionFilesInternal();
            }
        }

        private IList<string> GetInstructionFilesInternal()
        {
            var allfiles = Directory.GetFiles(CSVFileDir, "*.csv", SearchOption.TopDirectoryOnly);
            // Handled files end in ".read" after renaming, so they drop out here.
            return allfiles.Where(x => !Path.GetFileName(x).EndsWith(".read")).ToList();
        }
       

        /// <summary>
        /// Release Resources
        /// </summary>
        public void Close()
        {
        }

        /// <summary>
        /// Mark the treatment complete
        /// </summary>
        /// <param name="filePath"></param>
        public static void MarkFileDone(string filePath, bool hasError = false)
        {
            // Example: "dir\A01.csv" handled with an error becomes
            // "dir\Error.A01.csv.<stamp>.read", where the stamp is local time down to
            // ten-thousandths of a second.
            string path = Path.GetDirectoryName(filePath);
            // Path of the generated file
            var newName = $"{(hasError ? "Error." : "")}{Path.GetFileName(filePath)}.{DateTime.Now.ToString("yyyyMMddHHmmssffff")}.read";
            string newPath = System.IO.Path.Combine(path, newName);
            int index = 1;
            // If that name already exists, the timestamp is taken again and a counter starting at
            // 1 is inserted before ".read", looping until a free name is found.
            while (File.Exists(newPath))
            {
                newName = $"{(hasError ? "Error." : "")}{Path.GetFileName(filePath)}.{DateTime.Now.ToString("yyyyMMddHHmmssffff")}.{index++}.read";
                newPath = System.IO.Path.Combine(path, newName);
            }

            // An exception from the move propagates; in ReadInstructionsInternal the per-file
            // catch logs it.
            File.Move(filePath, newPath);            
            WHelper.AppendEventLog(LogLevel.Info, "File {0} Add suffix read", filePath);
        }
    }
}
