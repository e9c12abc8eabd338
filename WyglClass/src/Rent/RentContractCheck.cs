/*
 * Maintains rent contract check notices and their detail rows. Insert and Update each send one SQL
 * batch: the header statement from GetInsertSql or GetUpdateSql, then a @CheckId variable, then
 * detail statements built by the RentContract helper. Because it is one batch, the details are
 * tied to the header. Delete removes details before headers, and ClearRece resets the receipt
 * fields of one notice inside a transaction. The private builders add the session user and date
 * columns to the caller's hashtable before turning it into SQL.
 */
using System;
using System.Collections;
using System.Data;
using System.Text;
using System.Web;
using BelleRia;
using BelleRia.Base;
namespace WyglClass.Rent
{
    public class RentContractCheck
    {
        public System.Data.DataTable Query(string strWhere)
        {
            StringBuilder strSql = new StringBuilder();

            // The two joins to System_Users turn the joining and receiving user IDs into user
            // names.
            strSql.AppendLine("select a.*,b.userName as JoinUserName,c.userName as ReceUserName from Wygl_Rent_RentContractCheck a ");
            strSql.AppendLine("    left join System_Users b on b.UserID=a.JoinUserID");
            strSql.AppendLine("    left join System_Users c on c.UserID=a.ReceUserID");

            strSql.AppendLine("where 1=1 " + strWhere);

            System.Data.DataTable dt = new System.Data.DataTable();
            DataSource.Query(strSql.ToString(), null, dt);
            return dt;
        }

        public ReturnCode Delete(string id)
        {
            StringBuilder strSql = new StringBuilder();
            string idList = ToIdList(id);
            // Detail rows go before their headers, so none are left pointing at a removed notice;
            // both statements use the same parsed ID list.
            strSql.AppendLine("Delete from Wygl_Rent_RentContractCheckDetail where CheckID in(" + idList + ")");
            strSql.AppendLine("Delete from Wygl_Rent_RentContractCheck where ID in (" + idList + ")");
            return DataSource.Execute(strSql.ToString(), null);
        }

        public ReturnCode Insert(Hashtable ht,string strCheckDetail)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine(GetInsertSql(ht));
            strSql.AppendLine("declare @CheckId bigint   ");
            // SCOPE_IDENTITY is read in this batch right after the header insert, so @CheckId
            // holds the new notice's ID. The detail SQL added next has its quoted '@CheckId' text
            // replaced by the bare variable, so every detail row refers to that ID.
            strSql.AppendLine("Set @CheckId = SCOPE_IDENTITY()  ");
            //明细表
            strSql.AppendLine(bllRentCont.ConvertToAllInsertUpdateSql(strCheckDetail, "Wygl_Rent_RentContractCheckDetail", "CheckId∝@CheckId").Replace("'@CheckId'", "@CheckId"));
            strSql.AppendLine("");
            strSql.AppendLine("");
            strSql.AppendLine("");
            strSql.AppendLine("");
            return DataSource.Execute(strSql.ToString(), null);
        }

        public ReturnCode Update(Hashtable ht, string strCheckDetail)
        {
            string id="0";
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine(GetUpdateSql(ht,out id));
            strSql.AppendLine("declare @CheckId bigint   ");
            // @CheckId takes the numeric ID parsed by GetUpdateSql, and the quoted '@CheckId' in
            // the detail SQL is turned into this variable, so the details attach to the existing
            // notice.
            strSql.AppendLine("Set @CheckId = "+id);
            //明细表
            strSql.AppendLine(bllRentCont.ConvertToAllInsertUpdateSql(strCheckDetail, "Wygl_Rent_RentContractCheckDetail", "CheckId∝@CheckId").Replace("'@CheckId'", "@CheckId"));
            return DataSource.Execute(strSql.ToString(), null);
        }

        public ReturnCode ClearRece(string checkId)
        {
            System.Text.StringBuilder strSql = new System.Text.StringBuilder();
            strSql.AppendLine("Begin Transaction");
            // Receipt results on the details are blanked first; then the header's receipt date,
            // user, contact, key count and remark are reset.
            strSql.AppendLine("Update  Wygl_Rent_RentContractCheckDetail  set ReceCheckResult='' where checkID=@CheckID");
            strSql.AppendLine("if @@Error<>0  begin   rollback transaction  end ");
            strSql.AppendLine("Update  Wygl_Rent_RentContractCheck  set ReceDate=null,ReceUserID=0,ReceRentUser='',ReceRentUserContact='',ReceKeys=0,");
            // The session UserID is concatenated in as the modifier; if it is missing, ToString
            // throws before any SQL runs.
            strSql.AppendLine("    ReceRemark='',ModifyDate=getdate() ,ModifyUserID=" + HttpContext.Current.Session["UserID"].ToString() + " where ID=@CheckID");
            strSql.AppendLine("if @@Error<>0  begin   rollback transaction  end ");
            strSql.AppendLine("Commit transaction");
            ParameterList param = new ParameterList();
            param.addParameter("@CheckID", SqlDbType.BigInt, 8, checkId);
            return DataSource.Execute(strSql.ToString(), param);
        }

        #region //私有方法
        /// <summary>
        /// Shared helper whose ConvertToAllInsertUpdateSql produces the detail-table statements for
        /// both Insert and Update.
        /// </summary>
        private RentContract bllRentCont = new RentContract();

        private static string ToIdList(string ids)
        {
            string[] parts = ids.Split(',');
            for (int i = 0; i < parts.Length; i++)
                parts[i] = long.Parse(parts[i].Trim()).ToString();
            return string.Join(",", parts);
        }

        //取INSERT SQL语句
        private string GetInsertSql(Hashtable ht)
        {
            System.Text.StringBuilder tmp = new System.Text.StringBuilder();
            System.Text.StringBuilder tmp1 = new System.Text.StringBuilder();

            // Hashtable.Add throws if the caller already supplied CreateUserID or CreateDate, and
            // both keys stay in the caller's table afterwards.
            ht.Add("CreateUserID", HttpContext.Current.Session["UserID"].ToString());
            ht.Add("CreateDate", "getdate()");

            IDictionaryEnumerator div = ht.GetEnumerator();
            while (div.MoveNext())
            {
                // Keys and values are appended in the same enumeration pass, so columns and values
                // line up whatever order the hashtable yields. Null or empty values become NULL.
                tmp.Append("[" + PublicFuction.CStrToSqlStr(div.Key.ToString()).Replace("]", "]]") + "],");
                if (div.Value != null && !div.Value.ToString().Equals(""))
                {
                    tmp1.Append("'" + PublicFuction.CStrToSqlStr(div.Value.ToString()) + "',");
                }
                else
                {
                    tmp1.Append("NULL,");
                }
            }
            string strSql = "Insert into Wygl_Rent_RentContractCheck \n (";
            if (!tmp.ToString().Equals(""))
            {
                // Substring drops the trailing comma the loop leaves on both lists.
                strSql += tmp.ToString().Substring(0, tmp.ToString().Length - 1) + " \n)Values(\n " + tmp1.ToString().Substring(0, tmp1.ToString().Length - 1) + ")\n ";
            }

            // Removes the quotes around the literal getdate() so the column gets the server time;
            // any value exactly equal to getdate() is treated the same way.
            return strSql.Replace("'getdate()'", "getdate()");
        }

        //取Update SQL
        private string GetUpdateSql(Hashtable ht, out string id)
        {
            ht.Add("ModifyUserID", HttpContext.Current.Session["UserID"].ToString());
            ht.Add("ModifyDate", "getdate()");

            System.Text.StringBuilder tmp = new System.Text.StringBuilder();
            IDictionaryEnumerator div = ht.GetEnumerator();
            string tid = "";
            while (div.MoveNext())
            {
                // The id key, matched case-insensitively, becomes the WHERE target and is parsed
                // as a long. Every other key becomes a SET assignment, with single quotes doubled
                // and blank values set to Null.
                if (div.Key.ToString().ToLower() == "id" && !div.Value.ToString().Equals(""))
                {
                    tid = long.Parse(div.Value.ToString().Trim()).ToString();
                }
                else
                {
                    tmp.Append("\n [" + div.Key.ToString().Replace("]", "]]") + "]=");
                    if (div.Value != null && !div.Value.ToString().Trim().Equals(""))
                    {
                        tmp.Append("'" + div.Value.ToString().Replace("'", "''") + "',");
                    }
                    else
                    {
                        tmp.Append("Null,");
                    }
                }
            }
            string strSql = "Update Wygl_Rent_RentContractCheck Set ";
            if (!tmp.ToString().Equals(""))
                strSql = strSql + tmp.ToString().Substring(0, tmp.ToString().Length - 1) + " \n Where ID=" + tid + " \n";
            id = tid;
            return strSql.Replace("'getdate()'", "getdate()");
        }
        #endregion
    }
}
