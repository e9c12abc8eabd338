/*
 * Account changes for users. upInfo updates the columns named by hashtable keys through the base
 * submit. UpdatePassword stores the encoded password and the change date, and writes an operation
 * log when the update succeeds. GetAccountByUserIds maps a comma list of IDs to their accounts.
 * UpdateAccountLog records an account rename in the user change history.
 */
using System;
using System.Collections;
using System.Data;
using BelleRia.Base;

namespace BelleRia.Ado
{
    /// <summary>
    /// 系统用户：个人信息、密码和帐号变更
    /// </summary>
    public partial class SystemUsers
    {
        /// <summary>
        /// 按字段修改用户信息（键为字段名）
        /// </summary>
        /// <returns>返回代码，100 成功</returns>
        public int upInfo(Hashtable ht, string userID)
        {
            foreach (DictionaryEntry entry in ht)
                Parameters.addParameter("@" + entry.Key, entry.Value == null ? null : entry.Value.ToString());
            // userID is converted to long before it is written into the condition text.
            Parameters.addConditions("AND", "UserID=" + PublicFuction.CNullToInt64(userID));
            return submit(OperatorType.Update);
        }

        /// <summary>
        /// 修改密码：保存加密后的密码和修改时间，并记操作日志
        /// </summary>
        /// <param name="userID">用户</param>
        /// <param name="password">新密码（明文）</param>
        /// <param name="changeDate">修改时间</param>
        /// <param name="type">1 本人修改，2 管理员重置</param>
        /// <param name="opUserID">操作人</param>
        public ReturnCode UpdatePassword(long userID, string password, DateTime changeDate, int type, long opUserID)
        {
            ParameterList pl = new ParameterList();
            // The plain password goes through Util.Encode and is stored in that encoded form.
            pl.addParameter("@Password", SqlDbType.VarChar, 100, Util.Encode(password));
            pl.addParameter("@ChargePwdDate", SqlDbType.DateTime, 0, changeDate);
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, userID);
            ReturnCode rc = DataSource.Execute("UPDATE System_Users SET Password=@Password,ChargePwdDate=@ChargePwdDate WHERE UserID=@UserID", pl);
            // The log is written only on a positive code. The message says reset when type is 2
            // and change for any other value.
            if (rc.Code > 0)
            {
                new SystemOperationLog().add(opUserID.ToString(), string.Format("{0}用户{1}的密码", type == 2 ? "重置" : "修改", userID),
                    System.Web.HttpContext.Current != null ? UserHostAddress : string.Empty);
            }
            return rc;
        }

        /// <summary>
        /// 按逗号分隔的用户ID取帐号，逗号连接
        /// </summary>
        public string GetAccountByUserIds(string userIDs)
        {
            // FormatIN builds the IN list. When that list is empty, the method returns an empty
            // string without querying.
            string ids = PublicFuction.FormatIN(userIDs ?? string.Empty);
            if (ids.Length == 0) return string.Empty;
            DataTable dt = new DataTable();
            DataSource.Query("select Account from System_Users with (nolock) where UserID in (" + ids + ")", null, dt);
            System.Collections.Generic.List<string> accounts = new System.Collections.Generic.List<string>();
            foreach (DataRow dr in dt.Rows)
                accounts.Add(PublicFuction.CNullToStr(dr[0]));
            // Accounts are joined in the order the rows come back, which need not follow the order
            // of the given IDs.
            return string.Join(",", accounts.ToArray());
        }

        /// <summary>
        /// 记录帐号变更到用户变更历史
        /// </summary>
        public ReturnCode UpdateAccountLog(long userID, string oldAccount, string newAccount)
        {
            // The history row names Account as the changed field and keeps both the old and new
            // values in its text.
            return HistoryInsert(userID, "Account", newAccount, EUserHistoryChangeType.Modify, "Account", "帐号由" + oldAccount + "改为" + newAccount);
        }
    }
}
