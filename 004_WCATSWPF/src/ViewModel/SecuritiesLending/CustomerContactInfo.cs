using System;

namespace WCATSWPF.ViewModel.SecuritiesLending
{
    /// <summary>
    /// 客户联系方式Info
    /// </summary>
    public class CustomerContactInfo : BaseViewModel
    {
        /// <summary>
        /// This is compared against the borrow and rent constants below.
        /// </summary>
        public string InfoType { get; set; }
        //0 借入账户 1借出账户
        public const String borrow="0";
        /// <summary>
        /// "0" marks a borrowing account and "1" marks a lending account.
        /// </summary>
        public const string rent = "1";
        /// <summary>
        /// 资金账户
        /// </summary>
        public string FundAccount { get; set; }
        /// <summary>
        /// 资金账户类型
        /// </summary>
        public string AcctType { get; set; }
        /// <summary>
        /// 客户名称
        /// </summary>
        public string ClientName { get; set; }
        /// <summary>
        /// 微信
        /// </summary>
        public string wechat { get; set; }
        /// <summary>
        ///电话
        /// </summary>
        public string Tel { get; set; }
        /// <summary>
        /// 邮箱
        /// </summary>
        public string Email { get; set; }
        /// <summary>
        /// 地址
        /// </summary>
        public string Address { get; set; }
        /// <summary>
        ///公司邮箱
        /// </summary>
        public string CaNoticeEmail { get; set; }
        /// <summary>
        /// 更新时间
        /// </summary>
        public string UpdateTime { get; set; }

        public string ShortName { get; set; }
    }
}
