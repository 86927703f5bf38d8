/*
 * Backs the prompt about accounts that are not logged in. It shows their count and a "don't show
 * again" box whose state is written to configuration whenever it changes.
 */
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel
{
    public class AccountUnloginedPromptViewModel : CloseableViewModel
    {
        private bool _IsPromptChecked;

        /// <summary>
        /// 不再提示？
        /// </summary>
        public bool IsPromptChecked
        {
            get
            {
                return _IsPromptChecked;
            }
            set
            {
                if (_IsPromptChecked != value)
                {
                    _IsPromptChecked = value;
                    this.OnPropertyChanged(nameof(IsPromptChecked));
                    WHelper.ModifyConfiguration(Const.SettingConst.GUI_AccountUnlogined_PromptCheck, _IsPromptChecked ? "1" : "0");
                }
            }
        }

        /// <summary>
        /// 未登录账号数量
        /// </summary>
        public int UnLoginedCount { get; set; }

        public AccountUnloginedPromptViewModel(int unloginedCount)
        {
            this.UnLoginedCount = unloginedCount;
            // Any stored value other than "1", including a missing key, leaves the box unchecked.
            // Because the backing field starts false, only a stored "1" makes this assignment
            // write the setting back.
            if (WHelper.GetConfigByKey(Const.SettingConst.GUI_AccountUnlogined_PromptCheck) == "1")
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
