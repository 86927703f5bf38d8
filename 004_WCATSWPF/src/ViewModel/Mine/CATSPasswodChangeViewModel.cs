/*
 * Supplies the CATS login-password rules to the shared password-change view model. It overrides
 * two hooks: a strength check that returns an error text (empty when the password passes), and the
 * change call, which goes to the account adapter and passes its success flag and message back
 * through the caller's callback.
 */
using System;
using WCATSWPF.CATSAdapter;

namespace WCATSWPF.ViewModel.Mine
{
    /// <summary>
    /// 修改客户登录密码ViewModel
    /// </summary>
    public class CATSPasswodChangeViewModel : PasswodChangeViewModel
    {
        #region 构造函数
        /// <summary>
        /// 修改客户登录密码ViewModel
        /// </summary>
        public CATSPasswodChangeViewModel(string originPwd)
            : base(originPwd)
        { }
        #endregion

        #region 请继承
        /// <summary>
        /// 检查密码强度; 需求->密码长度不少于8位，且要有数字和大小写字母, 密码可以是任何可输入的字符
        /// </summary>
        protected override string CheckPwdStrength(string pwd)
        {
            // Every failure returns this same message; string.Empty means the password passed. The
            // checks run in order: empty, length under 8, no uppercase, no lowercase, no digit.
            // Example: "abcdefg1" fails at the uppercase check, while "Abcdefg1" passes. Only
            // ASCII A-Z, a-z and 0-9 count toward the classes, and any other characters are
            // allowed.
            var errMsg = ResourcesHelper.GetResource("Res_TheLengthOfThePasswordShouldNotBeLessThan8DigitsAndAtLeast");
            if (string.IsNullOrEmpty(pwd))
            {
                return errMsg;
            }
            if (pwd.Length < 8)
            {
                return errMsg;
            }
            System.Text.RegularExpressions.Regex reUp = new System.Text.RegularExpressions.Regex("[A-Z]");
            if (!reUp.IsMatch(pwd))
            {
                return errMsg;
            }
            System.Text.RegularExpressions.Regex reLW = new System.Text.RegularExpressions.Regex("[a-z]");
            if (!reLW.IsMatch(pwd))
            {
                return errMsg;
            }
            System.Text.RegularExpressions.Regex reNUM = new System.Text.RegularExpressions.Regex("[0-9]");
            if (!reNUM.IsMatch(pwd))
            {
                return errMsg;
            }

            return string.Empty;
        }

        /// <summary>
        /// (执行)修改登录密码
        /// </summary>
        protected override void DoChangePwd(string oldPwd, string newPwd, Action<bool,string> callback)
        {
            // Forwards the adapter's result unchanged; ?.Invoke lets a null callback go through
            // without error.
            CATSAccountInfoAdapter.ChangeCatsPassword(oldPwd, newPwd, (bool ret, string msg) =>
            {
                callback?.Invoke(ret, msg);
            });
        }
        #endregion
    }
}
