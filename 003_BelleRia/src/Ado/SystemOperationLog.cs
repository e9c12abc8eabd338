using System;
using System.Data;
using System.Web;
using BelleRia.Base;

namespace BelleRia.Ado
{
    /// <summary>
    ///  类名：SystemOperationLog.cs
    ///  功能：系统操作日志（System_OperationLog：UserID、Summary、OperatorDate、IP、TypeID）
    /// </summary>
    public class SystemOperationLog
    {
        /// <summary>
        /// 记录当前用户的操作日志
        /// </summary>
        public ReturnCode add(string summary)
        {
            return Insert(SystemUsers.UserID, summary, CurrentIP(), null);
        }

        /// <summary>
        /// 记录当前用户某类操作的日志
        /// </summary>
        /// <param name="summary">内容</param>
        /// <param name="typeID">日志类型</param>
        public ReturnCode add(string summary, string typeID)
        {
            return Insert(SystemUsers.UserID, summary, CurrentIP(), typeID);
        }

        /// <summary>
        /// 记录指定用户和客户端地址的操作日志
        /// </summary>
        public ReturnCode add(string userID, string summary, string ip)
        {
            return Insert(PublicFuction.CNullToInt64(userID), summary, ip, null);
        }

        /// <summary>
        /// 记录指定用户、客户端地址和日志类型的操作日志（最后一个参数不入库）
        /// </summary>
        public ReturnCode add(string userID, string summary, string ip, string typeID, int flag)
        {
            return Insert(PublicFuction.CNullToInt64(userID), summary, ip, typeID);
        }

        /// <summary>
        /// 记录指定用户、客户端地址和日志类型的操作日志（类型名称与最后一个参数不入库）
        /// </summary>
        public ReturnCode add(string userID, string summary, string ip, string typeID, string typeName, int flag)
        {
            return Insert(PublicFuction.CNullToInt64(userID), summary, ip, typeID);
        }

        private static string CurrentIP()
        {
            return HttpContext.Current != null ? SystemUsers.UserHostAddress : string.Empty;
        }

        private static ReturnCode Insert(long userID, string summary, string ip, string typeID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, userID);
            pl.addParameter("@Summary", SqlDbType.NVarChar, 0, summary);
            pl.addParameter("@IP", SqlDbType.VarChar, 50, ip);
            pl.addParameter("@TypeID", SqlDbType.VarChar, 50, typeID);
            return DataSource.Execute("INSERT INTO System_OperationLog(UserID,Summary,OperatorDate,IP,TypeID) VALUES(@UserID,@Summary,GETDATE(),@IP,@TypeID)", pl);
        }
    }
}
