/*
 * Holds the one selection history shared by all frames, and the lock object FrameViewModelEx takes
 * before reading or appending to it.
 */
using System.Collections.Generic;

namespace WCATSWPF.ViewModel
{
    public class GlobalNavigate
    {
        public GlobalNavigate()
        {
            
        }

        public static List<NavigateTab> HistoryTabs = new List<NavigateTab>();
        public static readonly object SyncHistory = new object();
    }
}
