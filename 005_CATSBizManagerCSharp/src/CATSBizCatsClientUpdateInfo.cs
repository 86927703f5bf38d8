/*
 * Holds update data for the client as plain public string fields that all start as null: the
 * latest version, the update server's address, port and login, and the full URL of the update
 * file. ToString writes every field as name:value pairs on one line.
 */
using System;


namespace CATSBizManager_CSharp
{
    /// <summary>
    /// Cats客户端升级信息
    /// </summary>
    public class CATSBizCatsClientUpdateInfo
    {
        public System.String m_sLatestClientVersion = null;//最新客户端版本
        public System.String m_sUpdateServerIP = null;//更新服务器IP
        public System.String m_sUpdateServerPort = null;//更新服务器端口
        public System.String m_sUpdateServerUsername = null;//连接更新服务器用户名
        public System.String m_sUpdateServerPassword = null;//连接更新服务器密码
        public System.String m_sUpdateFileUrl = null;//客户端更新文件完整url

        /// <summary>
        /// Prints all six fields, including the server password, in declaration order, each
        /// followed by a space.
        /// </summary>
        public override System.String ToString()
        {
            return string.Format("m_sLatestClientVersion:{0} m_sUpdateServerIP:{1} m_sUpdateServerPort:{2} m_sUpdateServerUsername:{3} m_sUpdateServerPassword:{4} m_sUpdateFileUrl:{5} ", m_sLatestClientVersion, m_sUpdateServerIP, m_sUpdateServerPort, m_sUpdateServerUsername, m_sUpdateServerPassword, m_sUpdateFileUrl);
        }

    }
}
