/*
 * Reads and maintains rows of Wygl_Charge_CnapsCode, each pairing a code with a bank name and the
 * users who created and last updated it. Reads return DataTables filled by DataSource, and the
 * list query joins System_Users twice to get both user names. Writes return the ReturnCode from
 * DataSource. Edit builds its SET list from whatever keys the Hashtable holds, while Add and
 * Delete bind parameters.
 */
using System;
using System.Collections;
using System.Data;
using System.Text;
using System.Data.SqlClient;
using BelleRia;
using BelleRia.Ado;
using BelleRia.Base;

namespace WyglClass.Charge
{
    /// <summary>
    /// CnapsCode类。
    /// </summary>
    public class CnapsCode
    {
        public DataTable Query(string Condition)
        {
            string sql = @"select a.* ,u.UserName as UpdateUserName,u2.UserName as CreateUserName 
from Wygl_Charge_CnapsCode a  with (nolock) 
Left Join System_Users u  with (nolock) on a.UpdateUserID = u.UserID 
Left Join System_Users u2  with (nolock) on a.CreateUserID = u2.UserID 
 where 1=1 ";
            // Condition is raw SQL appended after where 1=1, so it must begin with its own AND,
            // for example " and a.ID > 5". Null leaves the full list.
            if (Condition != null)
            {

                sql += Condition;
            }
            // Rows come back ordered by CreateDate, oldest first.
            sql += " order by a.CreateDate  ";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }
        /// <summary>
        /// 根据id删除
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public ReturnCode Delete(Int64 id)
        {
            ReturnCode rc = new ReturnCode();
            DataTable dt = new DataTable();
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", System.Data.SqlDbType.BigInt, 0, id);
            // Removes the row with that ID; when no row matches, nothing is deleted.
            string sql = " delete Wygl_Charge_CnapsCode where ID=@ID";
            rc = DataSource.Execute(sql, pl);
            return rc;
        }
        public DataTable Query(Int64 id)
        {
            string sql = @"select a.* from Wygl_Charge_CnapsCode a  with (nolock) where a.ID=@ID  
";
            DataTable dt = new DataTable();
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", System.Data.SqlDbType.BigInt, 0, id);
            DataSource.Query(sql, pl, dt);
            return dt;
        }
        public ReturnCode Edit(Hashtable ht)
        {
            StringBuilder sql = new StringBuilder();
            ReturnCode rc = null;
            sql.Append("Update Wygl_Charge_CnapsCode Set ");
            if (ht["ID"] != null)
            {
                Int64 ID = Convert.ToInt64(ht["ID"]);
                // With ID removed, each remaining key/value pair becomes one bracketed, quoted SET
                // assignment. The trailing comma is dropped before the WHERE clause is appended.
                ht.Remove("ID");
                System.Collections.IDictionaryEnumerator ide = ht.GetEnumerator();

                while (ide.MoveNext())
                {
                    sql.Append("\n [" + ide.Key.ToString().Replace("]", "]]") + "]=");
                    sql.Append("'" + ide.Value.ToString().Replace("'", "''") + "',");
                }
                if (sql.Length > 0)
                {
                    sql.Remove(sql.Length - 1, 1);
                }
                sql.Append(" where ID=").Append(ID);
                rc = DataSource.Execute(sql.ToString(), null);
            }
            else
            {
                // Without an ID nothing is updated and a new ReturnCode is returned.
                rc = new ReturnCode();
            }
            return rc;
        }


        /// <summary>
        /// 添加CnapsCode
        /// </summary>
        public ReturnCode Add(Hashtable ht)
        {

            string strSql ="insert into Wygl_Charge_CnapsCode(CnapsCode,BankName,CreateUserID,UpdateUserID)values(@CnapsCode,@BankName,@CreateUserID,@UpdateUserID)";
            string CnapsCode = PublicFuction.CNullToStr(ht["CnapsCode"]);
            string BankName = PublicFuction.CNullToStr(ht["BankName"]);
            ParameterList pl = new ParameterList();
            pl.addParameter("@CnapsCode", System.Data.SqlDbType.VarChar, 500, CnapsCode);
            pl.addParameter("@BankName", System.Data.SqlDbType.VarChar, 500, BankName);
            // Both user columns get the current SystemUsers.UserID, so a new row starts with the
            // same creator and updater.
            pl.addParameter("@CreateUserID", System.Data.SqlDbType.BigInt, 0, SystemUsers.UserID);
            pl.addParameter("@UpdateUserID", System.Data.SqlDbType.BigInt, 0, SystemUsers.UserID);
            return DataSource.Execute(strSql, pl);
        }

    }
}
