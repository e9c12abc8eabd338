/*
 * Maintains single-transaction limits per bank and card type in Wygl_Charge_BankQuota. Query pages
 * the limits, resolving bank and card-type names from System_ParamValue and the editor's name from
 * System_Users. GetBankQuotaByID reads one row, while AddBankQuota, EditBankQuota and Delete write
 * rows. Add and edit take a Hashtable of values keyed by column name, and AddBankQuota records the
 * current user as both creator and editor.
 */
using System;
using System.Text;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using BelleRia;
using BelleRia.Base;
using BelleRia.Ado;

namespace WyglClass.Basic
{
    /// <summary>
    /// 银行卡单笔限额设置（通联代扣，页面 ChargeBankQuotaList / ChargeBankQuotaAdd 调用）
    /// 银行：参数类型 30250025；卡类型：参数类型 30250020
    /// </summary>
    public class ChargeAllinpayBank
    {
        /// <summary>
        /// 分页查询银行限额
        /// </summary>
        /// <param name="pageSize">页大小</param>
        /// <param name="currentPage">当前页（从0开始）</param>
        /// <param name="totalCount">总条数</param>
        public DataTable Query(int pageSize, int currentPage, out int totalCount)
        {
            StringBuilder sb = new StringBuilder();
            // ROW_NUMBER numbers the limits from 1, ordered by bank and then ID, and the outer
            // query pages on that number; ID is exposed as TaxID, the name Delete's argument uses.
            sb.AppendLine("SELECT ROW_NUMBER() OVER(ORDER BY a.BankID,a.ID) RowIndex,a.ID AS TaxID,a.BankID,p1.ParamValueName AS BankName,a.BankCode,");
            sb.AppendLine("a.BankCardType,p2.ParamValueName AS BankCardTypeName,a.Quota,a.Remark,u.UserName,a.UpdateDate");
            sb.AppendLine("FROM Wygl_Charge_BankQuota a with (nolock)");
            // LEFT JOINs keep a limit even when its bank, card type or editor has no match; the
            // name columns are then null.
            sb.AppendLine("LEFT JOIN System_ParamValue p1 with (nolock) ON p1.ParamValue=a.BankID AND p1.ParamTypeID='30250025'");
            sb.AppendLine("LEFT JOIN System_ParamValue p2 with (nolock) ON p2.ParamValue=a.BankCardType AND p2.ParamTypeID='30250020'");
            sb.AppendLine("LEFT JOIN System_Users u with (nolock) ON u.UserID=a.UpdateUserID");

            // Pages are 0-based, so pageSize 20 and currentPage 2 give rows 41 through 60.
            int startRowIndex = currentPage * pageSize + 1;
            int endRowIndex = (currentPage + 1) * pageSize;

            StringBuilder query = new StringBuilder();
            query.AppendLine("SELECT * FROM (");
            query.AppendLine(sb.ToString());
            query.AppendLine(") t WHERE t.RowIndex BETWEEN " + startRowIndex + " AND " + endRowIndex);
            // A second statement in the same batch counts the whole table, and that count arrives
            // as the second table of the DataSet.
            query.AppendLine("SELECT COUNT(*) CNT FROM Wygl_Charge_BankQuota with (nolock)");

            DataSet ds = new DataSet();
            DataSource.QueryDataSet(query.ToString(), null, ds);
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        /// <summary>
        /// 得到一条银行限额
        /// </summary>
        public DataTable GetBankQuotaByID(long id)
        {
            string strSql = "select a.* from Wygl_Charge_BankQuota a with (nolock) where a.ID=@ID";
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ID", SqlDbType.BigInt, 0, id);
            DataTable dt = new DataTable();
            DataSource.Query(strSql, paramList, dt);
            return dt;
        }

        /// <summary>
        /// 新增银行限额
        /// </summary>
        public ReturnCode AddBankQuota(Hashtable ht)
        {
            string strInsSql = "insert into Wygl_Charge_BankQuota(BankID,BankCode,BankCardType,Quota,Remark,CreateUserID,CreateDate,UpdateUserID,UpdateDate)" +
                "values(@BankID,@BankCode,@BankCardType,@Quota,@Remark,@UserID,getdate(),@UserID,getdate())";
            ParameterList insParam = new ParameterList();
            insParam.addParameter("@BankID", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(ht["BankID"]));
            insParam.addParameter("@BankCode", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(ht["BankCode"]));
            // A missing key reads as null from the Hashtable and is handed to the CNullTo
            // converters.
            insParam.addParameter("@BankCardType", SqlDbType.Int, 0, PublicFuction.CNullToInt(ht["BankCardType"]));
            insParam.addParameter("@Quota", SqlDbType.Decimal, 0, PublicFuction.CNullToDec(ht["Quota"]));
            insParam.addParameter("@Remark", SqlDbType.VarChar, 500, PublicFuction.CNullToStr(ht["Remark"]));
            // The single @UserID fills both CreateUserID and UpdateUserID, and getdate() fills
            // both dates.
            insParam.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            return DataSource.Execute(strInsSql, insParam);
        }

        /// <summary>
        /// 修改银行限额（Hashtable 的键为列名，ID 为主键）
        /// </summary>
        public ReturnCode EditBankQuota(Hashtable ht)
        {
            StringBuilder sqlString = new StringBuilder();
            // ID is read and then removed from the caller's Hashtable so it is not written into
            // the Set list, which means the caller's table is changed by this call.
            long id = PublicFuction.CNullToInt64(ht["ID"]);
            ht.Remove("ID");
            sqlString.Append("Update Wygl_Charge_BankQuota Set ");
            ParameterList paramList = new ParameterList();
            int paramIndex = 0;
            IDictionaryEnumerator enumerator = ht.GetEnumerator();
            while (enumerator.MoveNext())
            {
                string paramName = "@P" + paramIndex++;
                // Each remaining key becomes a bracketed column name with any ] doubled, and its
                // value is bound to a numbered parameter @P0, @P1 and so on; every value is bound
                // as VarChar text for the database to convert.
                sqlString.Append("\n [" + enumerator.Key.ToString().Replace("]", "]]") + "]=");
                sqlString.Append(paramName + ",");
                paramList.addParameter(paramName, SqlDbType.VarChar, 0, PublicFuction.CNullToStr(enumerator.Value));
            }
            // This drops the comma after the last assignment, so keys Quota and Remark give "Set
            // [Quota]=@P0, [Remark]=@P1 where ID=@ID", in Hashtable enumeration order and ignoring
            // the newlines.
            sqlString.Remove(sqlString.Length - 1, 1);
            sqlString.Append(" where ID=@ID");
            paramList.addParameter("@ID", SqlDbType.BigInt, 0, id);
            return DataSource.Execute(sqlString.ToString(), paramList);
        }

        /// <summary>
        /// 删除银行限额
        /// </summary>
        /// <param name="taxIDs">ID，逗号分隔</param>
        public ReturnCode Delete(string taxIDs)
        {
            List<string> idList = new List<string>();
            foreach (string part in (taxIDs ?? string.Empty).Split(','))
            {
                long id;
                // Each part is trimmed and kept only if it parses as a long, then rewritten from
                // the parsed number, so only numbers reach the IN list; for example "3, x,5"
                // yields IN(3,5).
                if (long.TryParse(part.Trim(), out id))
                    idList.Add(id.ToString());
            }
            string sql = "DELETE FROM Wygl_Charge_BankQuota WHERE ID IN(" + string.Join(",", idList.ToArray()) + ")";
            return DataSource.Execute(sql, null);
        }
    }
}
