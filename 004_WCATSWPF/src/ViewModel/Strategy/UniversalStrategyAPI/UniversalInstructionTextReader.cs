/*
 * Parses instructions pasted as text instead of read from a file, reusing the CSV rules of
 * UniversalInstructionReader. Empty text yields null. The label "TextBox" stands in for the file
 * name in error logs, and SourceGroup is left unset.
 */
using System.Collections.Generic;
using WCATSCS.Utils.CSVFile;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Strategy.UniversalStrategyAPI
{
    public class UniversalInstructionTextReader : UniversalInstructionReader
    {
        public override IEnumerable<UniversalInstruction> ReadInstructionFile(string text)
        {
            if (string.IsNullOrEmpty(text))
                return null;
            using (CSVReader cr = new CSVReader(Helpers.GetStringStreamReader(text)))
            {
                return Read("TextBox", cr);
            }
        }
    }
}
