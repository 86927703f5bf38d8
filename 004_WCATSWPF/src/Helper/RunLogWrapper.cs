/*
 * Pairs a run log with the index RunLogHolder gave it when storing it.
 */
using CATSBizManager_CSharp;
using System;

namespace WCATSWPF.Helper
{
    public class RunLogWrapper
    {
        public int Index { get; set; }
        public RunLog RunLogData { get; set; }

    }
}
