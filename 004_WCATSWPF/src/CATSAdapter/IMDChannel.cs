/*
 * Declares the four calls that start and stop market data for one symbol or for a list of symbols.
 */
using System.Collections.Generic;

namespace WCATSWPF.CATSAdapter
{
    interface IMDChannel
    {
        void SubMD(string symbol);
        void UnsubMD(string symbol);
        void BatchSubMD(List<string> symbols);
        void BatchUnsubMD(List<string> symbols);
    }
}
