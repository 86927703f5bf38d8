/*
 * Holds the logged-in account's profile and login metadata as bindable properties, and reads
 * account roles and build flags from a few coded string fields. The first block of setters
 * compares by hand and raises PropertyChanged only when the value differs. The password-related
 * block leaves that check to the base class's UpdateProperty. The computed properties have no
 * backing fields and are worked out on every read: roles from ClientType through the static
 * predicates, secure login from LoginType. IsDebugVersion and IsAEVersion parse Version on every
 * call.
 */
using System;
using CATSBizManager_CSharp;
using System.Linq;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Mine
{
    /// <summary>
    /// 客户信息
    /// </summary>
    public class CATSAccountInfoViewModel : BindableBase
    {
        #region 客户信息
        /// <summary>
        /// 登录账户
        /// </summary>
        #region CatsAccount
        private string _CatsAccount;
        /// <summary>
        /// String setters compare with !=, which compares string contents, so assigning an equal
        /// string raises no notification; the same pattern repeats for every property in this
        /// block.
        /// </summary>
        public string CatsAccount
        {
            get { return this._CatsAccount; }
            set
            {
                if (this._CatsAccount != value)
                {
                    this._CatsAccount = value;
                    this.OnPropertyChanged("CatsAccount");
                }
            }
        }
        #endregion

        /// <summary>
        /// CATS版本
        /// </summary>
        #region Version
        private string _Version;
        /// <summary>
        /// Version may carry several semicolon-separated segments; IsDebugVersion scans those
        /// segments, while IsAEVersion looks only at the start of the whole string.
        /// </summary>
        public string Version
        {
            get { return this._Version; }
            set
            {
                if (this._Version != value)
                {
                    this._Version = value;
                    this.OnPropertyChanged("Version");
                }
            }
        }
        #endregion

        /// <summary>
        /// 客户名称
        /// </summary>
        #region ClientName
        private string _ClientName;
        public string ClientName
        {
            get { return this._ClientName; }
            set
            {
                if (this._ClientName != value)
                {
                    this._ClientName = value;
                    this.OnPropertyChanged("ClientName");
                }
            }
        }
        #endregion
        /// <summary>
        /// 客户类别; 该参数为数值枚举
        /// </summary>
        #region ClientType
        private string _ClientType;
        /// <summary>
        /// Kept as the string form of a numeric code; the static predicates below compare it with
        /// exact strings, so a value such as " 4" or "04" matches none of them.
        /// </summary>
        public string ClientType
        {
            get { return this._ClientType; }
            set
            {
                if (this._ClientType != value)
                {
                    this._ClientType = value;
                    this.OnPropertyChanged("ClientType");
                }
            }
        }
        #endregion
        /// <summary>
        /// 证件类型
        /// </summary>
        #region IDType
        private string _IDType;
        public string IDType
        {
            get { return this._IDType; }
            set
            {
                if (this._IDType != value)
                {
                    this._IDType = value;
                    this.OnPropertyChanged("IDType");
                }
            }
        }
        #endregion

        /// <summary>
        /// 证件号码
        /// </summary>
        #region IDNumber
        private string _IDNumber;
        public string IDNumber
        {
            get { return this._IDNumber; }
            set
            {
                if (this._IDNumber != value)
                {
                    this._IDNumber = value;
                    this.OnPropertyChanged("IDNumber");
                }
            }
        }

        #endregion

        /// <summary>
        /// 客户所属管理人代码
        /// </summary>
        #region ManagerID
        private string _ManagerID;
        public string ManagerID
        {
            get { return this._ManagerID; }
            set
            {
                if (this._ManagerID != value)
                {
                    this._ManagerID = value;
                    this.OnPropertyChanged("ManagerID");
                }
            }
        }
        #endregion
        /// <summary>
        /// 登录方式; 该参数标识是否启用安全登录(0:未启用; 1:启用短信终端密码; 2-9:扩展), 且为数值枚举
        /// </summary>
        #region LoginType
        private string _LoginType;
        /// <summary>
        /// Stored as text; IsSafeLogin is what turns it into a yes/no.
        /// </summary>
        public string LoginType
        {
            get { return this._LoginType; }
            set
            {
                if (this._LoginType != value)
                {
                    this._LoginType = value;
                    this.OnPropertyChanged("LoginType");
                }
            }
        }
        #endregion
        /// <summary>
        /// 登录问题
        /// </summary>
        #region SafeLoginQuestion
        private string _SafeLoginQuestion;
        public string SafeLoginQuestion
        {
            get { return this._SafeLoginQuestion; }
            set
            {
                if (this._SafeLoginQuestion != value)
                {
                    this._SafeLoginQuestion = value;
                    this.OnPropertyChanged("SafeLoginQuestion");
                }
            }
        }
        #endregion
        /// <summary>
        /// 服务团队
        /// </summary>
        #region ServiceLine
        private string _ServiceLine;
        public string ServiceLine
        {
            get { return this._ServiceLine; }
            set
            {
                if (this._ServiceLine != value)
                {
                    this._ServiceLine = value;
                    this.OnPropertyChanged("ServiceLine");
                }
            }
        }
        #endregion
        /// <summary>
        /// 客户经理
        /// </summary>
        #region BranchManager
        private string _BranchManager;
        public string BranchManager
        {
            get { return this._BranchManager; }
            set
            {
                if (this._BranchManager != value)
                {
                    this._BranchManager = value;
                    this.OnPropertyChanged("BranchManager");
                }
            }
        }
        #endregion
        /// <summary>
        /// 服务机构联系人
        /// </summary>
        #region OrgOrPerson
        private string _OrgOrPerson;
        public string OrgOrPerson
        {
            get { return this._OrgOrPerson; }
            set
            {
                if (this._OrgOrPerson != value)
                {
                    this._OrgOrPerson = value;
                    this.OnPropertyChanged("OrgOrPerson");
                }
            }
        }
        #endregion
        /// <summary>
        /// 服务机构
        /// </summary>
        #region ServiceStation
        private string _ServiceStation;
        public string ServiceStation
        {
            get { return this._ServiceStation; }
            set
            {
                if (this._ServiceStation != value)
                {
                    this._ServiceStation = value;
                    this.OnPropertyChanged("ServiceStation");
                }
            }
        }
        #endregion

        /// <summary>
        /// 最近登录时间
        /// </summary>
        #region LastLoginTime
        private DateTime _LastLoginTime;
        /// <summary>
        /// DateTime equality compares ticks only, so an equal instant with a different Kind raises
        /// no notification.
        /// </summary>
        public DateTime LastLoginTime
        {
            get { return this._LastLoginTime; }
            set
            {
                if (this._LastLoginTime != value)
                {
                    this._LastLoginTime = value;
                    this.OnPropertyChanged("LastLoginTime");
                }
            }
        }
        #endregion

        /// <summary>
        /// 累计登录次数
        /// </summary>
        #region LoginTimes
        private int _LoginTimes;
        /// <summary>
        /// Value type with the same compare-then-notify pattern; assigning the current count again
        /// is ignored.
        /// </summary>
        public int LoginTimes
        {
            get { return this._LoginTimes; }
            set
            {
                if (this._LoginTimes != value)
                {
                    this._LoginTimes = value;
                    this.OnPropertyChanged("LoginTimes");
                }
            }
        }
        #endregion
        #endregion
        #region 计算属性
        /// <summary>
        /// IsConsultant
        /// </summary>
        public bool IsConsultant
        {
            // True only for ClientType "4" or "7"; a null or empty ClientType gives false.
            get { return CATSAccountInfoViewModel.IsConsultantClientType(this.ClientType); }
        }

        /// <summary>
        /// IsManager
        /// </summary>
        public bool IsManager
        {
            // True only for ClientType "3" or "6".
            get { return CATSAccountInfoViewModel.IsManagerClientType(this.ClientType); }
        }

        /// <summary>
        /// 是顾问或是经理
        /// </summary>
        public bool IsManagerOrConsultant
        {
            // True for ClientType "3", "4", "6" or "7"; ORs the two predicates above.
            get { return CATSAccountInfoViewModel.IsConsultantClientType(this.ClientType) || CATSAccountInfoViewModel.IsManagerClientType(this.ClientType); }
        }

        /// <summary>
        /// 是安全登录方式
        /// </summary>
        public bool IsSafeLogin
        {
            // The empty check runs first, so IsInt never sees null. A code that IsInt rejects
            // gives false, "0" gives false, and any other integer (for example "1" or "9") gives
            // true.
            get { return !string.IsNullOrEmpty(this.LoginType) && this.LoginType.IsInt() && this.LoginType.ToInt(-1) != 0; }
        }
        #endregion

        #region 密码携带信息
        /// <summary>
        /// 提示消息
        /// </summary>
        #region Remind
        private string _Remind;
        public string Remind
        {
            get { return this._Remind; }
            // From here on the setters hand the field by ref to the base's UpdateProperty, which
            // owns the change check and the notification.
            set { this.UpdateProperty(ref this._Remind, value); }
        }
        #endregion

        /// <summary>
        /// 是否必须修改密码才算是成功登录
        /// </summary>
        #region MustModifyPassword
        private bool _MustModifyPassword;
        public bool MustModifyPassword
        {
            get { return this._MustModifyPassword; }
            // Set together with the login result; says whether login only counts as complete once
            // the password has been changed.
            set { this.UpdateProperty(ref this._MustModifyPassword, value); }
        }
        #endregion

        /// <summary>
        /// 上次登录时的内网Ip地址
        /// </summary>
        #region LastLoginIPAddr
        private string _LastLoginIPAddr;
        public string LastLoginIPAddr
        {
            get { return this._LastLoginIPAddr; }
            set { this.UpdateProperty(ref this._LastLoginIPAddr, value); }
        }
        #endregion

        /// <summary>
        /// 上次登录时的外网Ip地址
        /// </summary>
        #region LastLoginInternetIPAddr
        private string _LastLoginInternetIPAddr;
        public string LastLoginInternetIPAddr
        {
            get { return this._LastLoginInternetIPAddr; }
            set { this.UpdateProperty(ref this._LastLoginInternetIPAddr, value); }
        }
        #endregion

        /// <summary>
        /// 上次登录login时的mac地址
        /// </summary>
        #region LastLoginPhyAddr
        private string _LastLoginPhyAddr;
        public string LastLoginPhyAddr
        {
            get { return this._LastLoginPhyAddr; }
            set { this.UpdateProperty(ref this._LastLoginPhyAddr, value); }
        }
        #endregion

        /// <summary>
        /// 上次登录login时的硬盘序列号
        /// </summary>
        #region LastLoginHdSerialNo
        private string _LastLoginHdSerialNo;
        public string LastLoginHdSerialNo
        {
            get { return this._LastLoginHdSerialNo; }
            set { this.UpdateProperty(ref this._LastLoginHdSerialNo, value); }
        }
        #endregion

        /// <summary>
        /// 服务器时间
        /// </summary>
        #region ServerTime
        private DateTime _ServerTime;
        /// <summary>
        /// Kept beside LocalTime so the two clocks can be compared; this class only stores both
        /// values.
        /// </summary>
        public DateTime ServerTime
        {
            get { return this._ServerTime; }
            set { this.UpdateProperty(ref this._ServerTime, value); }
        }
        #endregion

        /// <summary>
        /// 本地时间
        /// </summary>
        #region LocalTime
        private DateTime _LocalTime;
        public DateTime LocalTime
        {
            get { return this._LocalTime; }
            set { this.UpdateProperty(ref this._LocalTime, value); }
        }
        #endregion
        #endregion

        /// <summary>
        /// 是不是内部测试版本
        /// </summary>
        /// <returns></returns>
        public bool IsDebugVersion()
        {
            // Splits on ';' and trims each segment, then needs an exact, case-sensitive match.
            // Example: "AE1.2; version_debug" splits into "AE1.2" and " version_debug", which
            // trims to a match, so the result is true. "Version_Debug" would not match.
            if(!string.IsNullOrEmpty(this.Version))
            {
                var verSplits = this.Version.Split(new char[] { ';' });
                return verSplits.Any(seg => seg.Trim() == "version_debug");
            }

            return false;
        }
        
        /// <summary>
        /// 是不是AE版本
        /// </summary>
        /// <returns></returns>
        public bool IsAEVersion()
        {
            // A prefix test on the whole string, so "AE1.2;version_debug" is both an AE and a
            // debug version. The test is case-sensitive: "ae1.2" gives false.
            return !string.IsNullOrEmpty(this.Version) && this.Version.StartsWith("AE");
        }

        /// <summary>
        /// 指定的客户类别是否是服务顾问
        /// </summary>
        /// <param name="clientType"></param>
        /// <returns></returns>
        public static bool IsConsultantClientType(string clientType)
        {
            // Static so a raw code can be classified without an instance; null gives false.
            return clientType == "4" || clientType == "7";
        }

        /// <summary>
        /// 指定的客户类别是否是客户经理
        /// </summary>
        /// <param name="clientType"></param>
        /// <returns></returns>
        public static bool IsManagerClientType(string clientType)
        {
            // Together with the other predicates this covers codes "0" to "4", "6" and "7"; "5"
            // matches none of them.
            return clientType == "3" || clientType == "6";
        }

        /// <summary>
        /// 指定的客户类别是否是自然人
        /// </summary>
        /// <param name="clientType"></param>
        /// <returns></returns>
        public static bool IsCommonUserClientType(string clientType)
        {
            // Only the exact string "0" matches.
            return clientType == "0";
        }

        /// <summary>
        /// 指定的客户类别是否是系统用户
        /// </summary>
        /// <param name="clientType"></param>
        /// <returns></returns>
        public static bool IsSystemUserClientType(string clientType)
        {
            // Only the exact string "1" matches.
            return clientType == "1";
        }

        /// <summary>
        /// 指定的客户类别是否是风控经理
        /// </summary>
        /// <param name="clientType"></param>
        /// <returns></returns>
        public static bool IsRiskManagerClientType(string clientType)
        {
            // Only the exact string "2" matches.
            return clientType == "2";
        }
    }
}
