/*
 * Holds the main counter account's identity, login session, client-terminal and account-manager
 * details as public, mutable fields with no behaviour of its own. Every string field starts as
 * null, the login count starts at 0 and the password flag starts at false. Callers fill and read
 * the fields directly, so nothing here checks formats or ties one field to another.
 */
using System.Collections.Concurrent;
using System.Data.SQLite;


namespace CATSBizManager_CSharp
{
    /// <summary>
        /// 柜台主账户
        /// </summary>
        public class CATSAcct
        {
            // 账户信息表
            public string m_sCatsAcct = null;                       // 用户名
            public string m_sClientName = null;                     // 客户名称
            public string m_sClientType = null;                     // 客户类型
            public string m_sCertType = null;                       // 证件类型
            public string m_sCertNo = null;                     // 证件号码
            public string m_sCatsToken = null;                  // token 值
            public string m_sLoginType = null;                  //上次登录方式
            /// <summary>
            /// Has no initializer, but as a reference field it still starts as null, like the
            /// fields that set null explicitly.
            /// </summary>
            public string m_sQuestion;                            //上次登录回复的的问题
            public string m_sMobile;                            //手机
            public string m_sVersion = null;                    // 服务端版本号
            public string m_sManagerId = null;                  // 被开户用户归属的客户经理编码
            public string m_sBranch = null;                     // 客户经理营业部代码
            public string m_sServiceLine = null;                // 客户经理线归属代码
            public string m_sBranchManager = null;              // 营业部负责人名称
            /// <summary>
            /// Stays null until a caller sets it, so readers must handle a third state beyond the
            /// two listed values.
            /// </summary>
            public string m_sOrgOrPerson = null;                // 该用户所属组织机构或人员标识，Org：机构，人员：Person
            public string m_sServiceStation = null;         //服务总站
            public string m_sLastLoginTime = null;          //上次登录时间
            /// <summary>
            /// Stored as an int count even though the prefix differs from the other numeric fields.
            /// </summary>
            public int m_dLoginTimes = 0;                       //登录次数
            public string m_sRemind = null;              //消息提示
            /// <summary>
            /// Starts false, so a fresh object reports no forced password change until a caller
            /// sets it.
            /// </summary>
            public bool m_bMustModifyPassword = false;        //密码是否过期
            public string m_sLastLoginIPAddr = null;        // 上次登录服务器的 IP 地址
            public string m_sLastLoginInternetIPAddr = null;// 上次登录客户终端的外网 IP 地址
            public string m_sLastLoginPhyAddr = null;       // 上次登录客户终端的物理地址
            public string m_sLastLoginHdSerialNo = null;    // 上次登录客户终端硬盘的序列号
            public string m_sServerTime = null;             // 服务端时间
            public string m_sLocalTime = null;              // 客户端时间
        };


    }
