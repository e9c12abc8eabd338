/*
 * Maintains per-user printer code settings in Wygl_Charge_BW_BillCode: bill code, key password and
 * print margins. Query lists settings with owner and operator names, optionally filtered by user
 * name or limited to the current user, and Query(long) fetches one setting by ID. Add works as an
 * upsert keyed on UserID, checking for the user's row before inserting. Edit updates the columns
 * named in a hashtable, and Delete removes a row by ID.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using BelleRia;
using BelleRia.Base;
using BelleRia.Ado;


namespace WyglClass.Charge
{
    public class BillPelraVelting
    {
        /// <summary>
        /// 查询打印机编码设置
        /// </summary>
        /// <param name="userName">用户名</param>
        /// <param name="isOnly">是否只查询自己的编码设置(1是0否)</param>
        /// <returns></returns>
        public DataTable Query(string userName, int isOnly)
        {
            StringBuilder sb = new StringBuilder();
            ParameterList pl = new ParameterList();
            sb.AppendLine("SELECT a.*,b.UserName,c.UserName AS OptUserName ");
            sb.AppendLine("FROM Wygl_Charge_BW_BillCode a  with (nolock) ");
            sb.AppendLine("LEFT JOIN dbo.System_Users b  with (nolock) ON a.UserID=b.UserID");
            sb.AppendLine("LEFT JOIN dbo.System_Users c  with (nolock) ON a.OptUserID=c.UserID");
            sb.AppendLine("WHERE 1=1 ");
            // A null name skips the filter. An empty string still adds the LIKE test, which then
            // matches every non-null user name.
            if (userName != null)
            {
                sb.AppendLine("AND b.UserName LIKE '%' + @UserName + '%'");
                pl.addParameter("@UserName", SqlDbType.VarChar, 500, userName);
            }
            // With isOnly set to 1, only the current user's row is returned; any other value shows
            // every user.
            if (isOnly == 1) { sb.AppendLine("AND a.UserID=" + SystemUsers.UserID); }
            DataTable dt = new DataTable();
            DataSource.Query(sb.ToString(), pl, dt);
            return dt;
        }
        /// <summary>
        /// 根据打印机编码设置ID查询详细信息
        /// </summary>
        /// <param name="id">打印机编码设置ID</param>
        /// <returns></returns>
        public DataTable Query(long id)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("SELECT a.*,u.UserName ");
            sb.AppendLine("FROM Wygl_Charge_BW_BillCode a with (nolock) ");
            // This is an inner join, so a setting whose UserID has no System_Users row is not
            // returned, unlike the left joins in the list query.
            sb.AppendLine("INNER JOIN dbo.System_Users u  with (nolock) ON a.UserID=u.UserID");
            sb.AppendLine("WHERE a.ID=@ID");
            DataTable dt = new DataTable();
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 0, id);
            DataSource.Query(sb.ToString(), pl, dt);
            return dt;
        }

        /// <summary>
        ///  删除
        /// </summary>
        /// <returns></returns>
        public ReturnCode Delete(long id)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 0, id);
            string strSql = " Delete from Wygl_Charge_BW_BillCode where ID=@ID";
            ReturnCode Rt = DataSource.Execute(strSql, pl);
            return Rt;
        }

        /// <summary>
        ///  编辑打印机编码设置
        /// </summary>
        /// <returns></returns>
        public ReturnCode Edit(System.Collections.Hashtable ht)
        {
            StringBuilder sb = new StringBuilder();
            ReturnCode Rt = null;
            sb.Append("Update Wygl_Charge_BW_BillCode Set ");
            if (ht["ID"] != null)
            {
                // The ID goes through Convert.ToInt32, so an ID outside the int range throws
                // OverflowException.
                long ID = Convert.ToInt32(ht["ID"]);
                // ID is removed from the caller's hashtable so that every remaining entry becomes
                // a SET column. The caller's table is changed by this call.
                ht.Remove("ID");
                System.Collections.IDictionaryEnumerator mEnumerator = ht.GetEnumerator();
                while (mEnumerator.MoveNext())
                {
                    // Keys are bracketed with ] doubled, and values are quoted with ' doubled, all
                    // written as text. For {ID: 5, TopMargin: 10} the statement becomes Update ...
                    // Set [TopMargin]='10' where ID=5.
                    sb.Append("\n [" + mEnumerator.Key.ToString().Replace("]", "]]") + "]=");
                    sb.Append("'" + mEnumerator.Value.ToString().Replace("'", "''") + "',");
                }
                if (sb.Length > 0)
                {
                    // Drops the trailing comma after the last assignment.
                    sb.Remove(sb.Length - 1, 1);
                }
                sb.Append(" where ID=").Append(ID);
                Rt = DataSource.Execute(sb.ToString(), null);
            }
            else
            {
                // Without an ID nothing is executed, and a fresh ReturnCode is returned.
                Rt = new ReturnCode();
            }
            return Rt;
        }

        /// <summary>
        /// 添加编码设置
        /// </summary>
        /// <returns></returns>
        public ReturnCode Add(System.Collections.Hashtable ht)
        {
            string userID = PublicFuction.CNullToStr(ht["UserID"]);
            string billCode = PublicFuction.CNullToStr(ht["BillCode"]);
            string keyPwd = PublicFuction.CNullToStr(ht["KeyPwd"]);
            int topMargin = PublicFuction.CNullToInt(ht["TopMargin"]);
            int leftMargin = PublicFuction.CNullToInt(ht["LeftMargin"]);
            int pTopMargin = PublicFuction.CNullToInt(ht["PTopMargin"]);
            int pLeftMargin = PublicFuction.CNullToInt(ht["PLeftMargin"]);
            StringBuilder sb = new StringBuilder();
            // Inserts when the user has no row yet and otherwise updates that row. Both branches
            // record the current user as OptUserID and the server time as OptDate.
            sb.AppendLine("IF NOT EXISTS (SELECT 1 FROM Wygl_Charge_BW_BillCode  with (nolock) WHERE UserID=@UserID)");
            sb.AppendLine("BEGIN");
            sb.AppendLine("     INSERT INTO Wygl_Charge_BW_BillCode(UserID,BillCode,KeyPwd,OptUserID,OptDate,TopMargin,LeftMargin,PTopMargin,PLeftMargin)");
            sb.AppendLine("     SELECT @UserID,@BillCode,@KeyPwd,@OptUserID,GETDATE(),@TopMargin,@LeftMargin,@PTopMargin,@PLeftMargin");
            sb.AppendLine("END");
            sb.AppendLine("ELSE");
            sb.AppendLine("BEGIN");
            sb.AppendLine("     UPDATE Wygl_Charge_BW_BillCode SET BillCode=@BillCode,KeyPwd=@KeyPwd,OptUserID=@OptUserID,OptDate=GETDATE(),");
            sb.AppendLine("     TopMargin=@TopMargin,LeftMargin=@LeftMargin,PTopMargin=@PTopMargin,PLeftMargin=@PLeftMargin Where UserID=@UserID");
            sb.AppendLine("END");
            ParameterList pl = new ParameterList();
            // UserID is sent as text, while OptUserID below is sent as a bigint.
            pl.addParameter("@UserID", System.Data.SqlDbType.VarChar, 500, userID);
            pl.addParameter("@BillCode", System.Data.SqlDbType.VarChar, 500, billCode);
            pl.addParameter("@KeyPwd", System.Data.SqlDbType.VarChar, 500, keyPwd);
            pl.addParameter("@TopMargin", System.Data.SqlDbType.Int, 10, topMargin);
            pl.addParameter("@LeftMargin", System.Data.SqlDbType.Int, 10, leftMargin);
            pl.addParameter("@PTopMargin", System.Data.SqlDbType.Int, 10, pTopMargin);
            pl.addParameter("@PLeftMargin", System.Data.SqlDbType.Int, 10, pLeftMargin);
            pl.addParameter("@OptUserID", System.Data.SqlDbType.BigInt, 0, SystemUsers.UserID);
            ReturnCode rt = DataSource.Execute(sb.ToString(), pl);
            return rt;
        }
    }
}
