/*
 * Records the result of lending or exchanging an IC card. Add turns the caller's hashtable plus
 * the session user into one INSERT inside a transaction, then selects the new row's identity.
 */
using System;
using System.Text;
using System.Web;
using System.Collections;
using System.Data;
using BelleRia;
using BelleRia.Base;

namespace WyglClass.Satellite
{
    /// <summary>
    /// 借换IC卡 帐务处理
    /// </summary>
    public class CardChangeDetail : BusinessBase
    {
        /// <summary>
        /// The table name is passed to the BusinessBase constructor.
        /// </summary>
        public CardChangeDetail()
            : base("Satellite_CardChangeDetail")
        { }

        /// <summary>
        /// 新增借换卡结果
        /// </summary>
        public ReturnCode Add(Hashtable ht)
        {
            ReturnCode rt = new ReturnCode();
            System.Text.StringBuilder tmp = new System.Text.StringBuilder();
            System.Text.StringBuilder tmp1 = new System.Text.StringBuilder();

            System.Text.StringBuilder strSql = new System.Text.StringBuilder();
            strSql.Append("Begin Transaction \n Declare @ID bigint \n");
            strSql.Append("Insert Into Satellite_CardChangeDetail\n(");

            // Hashtable.Add throws if the caller already set OperatorUserID, and the key stays in
            // the caller's table afterwards.
            ht.Add("OperatorUserID", HttpContext.Current.Session["UserID"].ToString());

            IDictionaryEnumerator div = ht.GetEnumerator();
            while (div.MoveNext())
            {
                tmp.Append("[" + PublicFuction.CStrToSqlStr(div.Key.ToString()) + "],");
                // Empty strings become NULL; other values are quoted after CStrToSqlStr, appended
                // in the same pass as their column names.
                if (!div.Value.ToString().Equals(""))
                {
                    tmp1.Append("'" + PublicFuction.CStrToSqlStr(div.Value.ToString()) + "',");
                }
                else
                {
                    tmp1.Append("NULL,");
                }
            }

            if (!tmp.ToString().Equals(""))
            {
                strSql.Append(tmp.ToString().Substring(0, tmp.ToString().Length - 1) + "\n)Values(\n" + tmp1.ToString().Substring(0, tmp1.ToString().Length - 1) + ")\n");
            }
            // SCOPE_IDENTITY is read in the same batch and transaction right after the insert, so
            // it returns this row's ID.
            strSql.Append("Select @ID=SCOPE_IDENTITY() \n");
            strSql.Append("Select @ID \nCommit Transaction");

            DataTable dtValue = new System.Data.DataTable();
            // Query is used rather than Execute because the final select of @ID returns a result
            // set.
            rt = DataSource.Query(strSql.ToString(), null, dtValue);

            return rt;
        }
    }
}
