/*
 * Backs the unusual-login-device prompt: it holds the LastLoginMacs and LocalMacs lists, each also
 * joined into text with one entry per line, plus the last login time, and a checkbox flag
 * persisted to configuration under GUI_UnusualDeviceLogin_PromptCheck.
 */
using System.Collections.Generic;
using System.Linq;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel
{
    public class UnusualLoginDevicePromptViewModel : CloseableViewModel
    {
        private bool _IsPromptChecked;
        public bool IsPromptChecked
        {
            get => _IsPromptChecked;
            set
            {
                if (_IsPromptChecked != value) 
                {
                    _IsPromptChecked = value;
                    OnPropertyChanged(nameof(IsPromptChecked));
                    // Every actual change writes "1" or "0" back to configuration.
                    WHelper.ModifyConfiguration(SettingConst.GUI_UnusualDeviceLogin_PromptCheck, _IsPromptChecked ? "1" : "0", "");
                }
            }
        }

        public List<string> LastLoginMacs { get; private set; }

        public List<string> LocalMacs { get; private set; }

        public string LastLoginMacsText { get; set; }

        public string LocalMacsText { get; set; }

        public string LastLoginTime { get; set; }

        public UnusualLoginDevicePromptViewModel(List<string> lastLoginMacs, List<string> localMacs, string lastLoginTime) 
        {
            LastLoginMacs = lastLoginMacs;
            LocalMacs = localMacs;
            // A null list gives empty text; otherwise entries are joined with CRLF.
            LastLoginMacsText = LastLoginMacs != null ? string.Join("\r\n", LastLoginMacs) : string.Empty;
            LocalMacsText = LocalMacs != null ? string.Join("\r\n", LocalMacs) : string.Empty;
            LastLoginTime = lastLoginTime;
            // The constructor seeds the flag through the setter: a stored "1" sets true and
            // rewrites "1"; anything else assigns false, which equals the initial field value and
            // writes nothing.
            if(WHelper.GetConfigByKey(SettingConst.GUI_UnusualDeviceLogin_PromptCheck, "") == "1")
            {
                IsPromptChecked = true;
            }
            else
            {
                IsPromptChecked = false;
            }
        }
    }
}
