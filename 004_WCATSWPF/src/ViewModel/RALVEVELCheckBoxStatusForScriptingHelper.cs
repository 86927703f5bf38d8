/*
 * Lets page script report a check result. A non-blank string is converted with ToBoolean and
 * raised through RALVEVELCheckPassed, and a blank one is ignored. The window passed to the
 * constructor is kept on the instance.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Windows;

namespace WCATSWPF.ViewModel
{
    /// <summary>
    /// Exposed to COM so script in an embedded web page can call RALVEVELCheckBoxInvokeScript.
    /// </summary>
    [ComVisible(true)]
    [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
    public class RALVEVELCheckBoxStatusForScriptingHelper
    {
        public event Action<bool> RALVEVELCheckPassed;
        private Window _ExternalWPF;
        public RALVEVELCheckBoxStatusForScriptingHelper(Window window)
        {
            _ExternalWPF = window;
        }

        public void RALVEVELCheckBoxInvokeScript(string passed)
        {
            if (!string.IsNullOrWhiteSpace(passed))
                RALVEVELCheckPassed?.Invoke(passed.ToBoolean());
        }
    }
}
