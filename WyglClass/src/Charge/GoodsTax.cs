/*
 * Keeps goods-tax categories in Wygl_Charge_GoodsTax and per-house charge-item tax rows in
 * Wygl_ChargeItem_Tax_House through DataSource. Read methods fill DataTables, and write methods
 * return the ReturnCode from DataSource.Execute or RunProc. Add and SaveChargeItemTax record the
 * current SystemUsers.UserID, and GetChargeItemTaxByHouse limits rows to houses assigned to that
 * user. Delete first checks Wygl_Charge_ChargeItem and refuses to remove a category that a charge
 * item still uses. No state is kept between calls.
 */
using System;
using System.Text;
using System.Data;
using BelleRia;
using BelleRia.Base;
using BelleRia.Ado;
using System.Collections;
using System.Collections.Generic;

namespace WyglClass.Charge
{
    public partial class GoodsTax
    {
        public DataTable Query(string Condition)
        {
            // The where 1=1 lets the caller's Condition be appended verbatim, so it must begin
            // with its own connector such as "and". The left joins keep rows whose create or
            // update user has no System_Users entry.
            string strSQL = @"select a.* ,u.UserName as UpdateUserName,u2.UserName as CreateUserName 
from Wygl_Charge_GoodsTax a  with (nolock) 
Left Join System_Users u  with (nolock) on a.UpdateUserID = u.UserID 
Left Join System_Users u2  with (nolock) on a.CreateUserID = u2.UserID 
 where 1=1 ";
            // A null Condition returns every row, ordered by CreateDate.
            if (Condition != null)
            {
                strSQL += Condition;
            }
            strSQL += " order by a.CreateDate  ";
            DataTable dtRtn = new DataTable();
            DataSource.Query(strSQL, null, dtRtn);

            return dtRtn;
        }
        public ReturnCode Delete(long id)
        {
            ReturnCode rc = new ReturnCode();
            DataTable dtBankDetail = new DataTable();
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ID", SqlDbType.BigInt, 0, id);

            // A row comes back only when this ID's GoodsTaxNo appears in some charge item, so an
            // empty result means no charge item uses it.
            string strSql = "select GoodsTaxNo from Wygl_Charge_GoodsTax  with (nolock) where ID=@ID and GoodsTaxNo in (select GoodsTaxNo " +
                " from Wygl_Charge_ChargeItem) ";
            DataSource.Query(strSql, paramList, dtBankDetail);
            // When the category is in use, Code is -1 and Summary names the tax number, and no
            // delete runs.
            if (dtBankDetail.Rows.Count > 0)
            {
                rc.Summary = "收费项目设置中有此税目分类(" + dtBankDetail.Rows[0]["GoodsTaxNo"] + ")，不能删除!";
                rc.Code = -1;
            }
            else
            {
                ParameterList List = new ParameterList();
                List.addParameter("@ID", SqlDbType.BigInt, 0, id);
                string strSql4 = " delete Wygl_Charge_GoodsTax where ID=@ID";
                rc = DataSource.Execute(strSql4, List);
            }
            return rc;
        }
        public DataTable Query(long id)
        {
            // Returns an empty table when no row has this ID.
            string strSql = @"select a.* from Wygl_Charge_GoodsTax a  with (nolock) where a.ID=@ID  
";
            DataTable dt = new DataTable();
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ID", SqlDbType.BigInt, 0, id);
            DataSource.Query(strSql, paramList, dt);
            return dt;
        }
        public ReturnCode Edit(Hashtable ht)
        {
            StringBuilder sqlString = new StringBuilder();
            ReturnCode result = null;
            sqlString.Append("Update Wygl_Charge_GoodsTax Set ");
            // Without an ID, no statement runs and a new default ReturnCode is returned.
            if (ht["ID"] != null)
            {
                long id = Convert.ToInt32(ht["ID"]);

                // ID is removed from the caller's Hashtable so that it is not written as a SET
                // column.
                ht.Remove("ID");
                ParameterList paramList = new ParameterList();
                int paramIndex = 0;
                IDictionaryEnumerator enumerator = ht.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    string paramName = "@P" + paramIndex++;
                    // Each remaining key becomes a bracketed column name with "]" doubled, bound
                    // to @P0, @P1 and so on as VarChar. For example, {GoodsTaxName:"A",
                    // GoodsTaxNo:"B"} gives "[GoodsTaxName]=@P0,[GoodsTaxNo]=@P1," in Hashtable
                    // enumeration order.
                    sqlString.Append("\n [" + enumerator.Key.ToString().Replace("]", "]]") + "]=");
                    sqlString.Append(paramName + ",");
                    paramList.addParameter(paramName, SqlDbType.VarChar, 0, enumerator.Value.ToString());
                }
                // Drops the trailing comma after the last assignment.
                if (sqlString.Length > 0)
                    sqlString.Remove(sqlString.Length - 1, 1);

                sqlString.Append(" where ID=").Append(id);
                result = DataSource.Execute(sqlString.ToString(), paramList);
            }
            else
            {
                result = new ReturnCode();
            }
            return result;
        }
        public ReturnCode Add(Hashtable ht)
        {
            string strInsSql = "insert into Wygl_Charge_GoodsTax(GoodsTaxNo,GoodsTaxName,CreateUserID,UpdateUserID)" +
                "values(@GoodsTaxNo,@GoodsTaxName,@CreateUserID,@UpdateUserID)";
            string GoodsTaxNo = PublicFuction.CNullToStr(ht["GoodsTaxNo"]);
            string GoodsTaxName = PublicFuction.CNullToStr(ht["GoodsTaxName"]);
            ParameterList insParam = new ParameterList();
            insParam.addParameter("@GoodsTaxNo", SqlDbType.VarChar, 500, GoodsTaxNo);
            insParam.addParameter("@GoodsTaxName", SqlDbType.VarChar, 500, GoodsTaxName);
            // A new row records the current user as both creator and last updater.
            insParam.addParameter("@CreateUserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            insParam.addParameter("@UpdateUserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            return DataSource.Execute(strInsSql, insParam);
        }

        public DataTable GetChargeItemTaxByHouse(int pageSize, int currentPage, string houseID, out int totalCount)
        {
            StringBuilder sb = new StringBuilder();
            ParameterList paramList = new ParameterList();
            // The inner query lists distinct house and charge-item pairs that have a charge
            // standard. Tax data comes from a left join, so TaxID is 0 when no tax row exists yet,
            // and rows are numbered by the house's OrderStr.
            sb.AppendLine("SELECT ROW_NUMBER() OVER(ORDER BY p.OrderStr) RowIndex,* FROM(");
            sb.AppendLine("SELECT DISTINCT a.ID AS HouseID,a.HouseName,c.ID AS ChargeItemID,c.ChargeItemName,d.TaxRate,d.GoodsTaxNo,u.UserName,d.UpdateDate,a.OrderStr,ISNULL(d.ID,0) AS TaxID");
            sb.AppendLine("FROM dbo.CRM_HouseInfo a with (nolock) ");
            sb.AppendLine("INNER JOIN dbo.Wygl_Charge_ChargeStandard b with (nolock) ON a.ID=b.HouseID");
            sb.AppendLine("INNER JOIN dbo.Wygl_Charge_ChargeItem c with (nolock) ON b.ChargeItemID=c.ID");
            sb.AppendLine("INNER JOIN dbo.CRM_OperatorHouse t with (nolock) ON t.HouseID=a.ID");
            sb.AppendLine("LEFT JOIN Wygl_ChargeItem_Tax_House d with (nolock) ON d.HouseID=a.ID AND d.ChargeItemID=c.ID");
            sb.AppendLine("LEFT JOIN dbo.System_Users u with (nolock) ON u.UserID=d.UserID");
            // Only houses with ResKind 1 and charge items whose IsWork is 1 or null are included.
            sb.AppendLine("WHERE 1=1 AND a.ResKind=1 and isnull(c.IsWork,1)=1 ");

            if (!string.IsNullOrEmpty(houseID))
            {
                sb.AppendLine("AND a.ID=@HouseID");
                paramList.addParameter("@HouseID", SqlDbType.VarChar, 0, houseID);
            }

            // Limits the list to houses that CRM_OperatorHouse assigns to the current user.
            sb.AppendLine("AND t.OperatorCode=" + SystemUsers.UserID);
            sb.AppendLine(") p");

            // currentPage is zero-based. With pageSize 20 and currentPage 2, rows 41 to 60 are
            // returned.
            int startRowIndex = (currentPage) * pageSize + 1;
            int endRowIndex = (currentPage + 1) * pageSize;

            StringBuilder insideSb = new StringBuilder();

            insideSb.AppendLine("SELECT * FROM (");
            insideSb.AppendLine(sb.ToString());
            insideSb.AppendLine(") t");
            insideSb.AppendLine("WHERE t.RowIndex BETWEEN " + startRowIndex + " AND " + endRowIndex);

            // A second statement in the same batch counts all matching rows, so QueryDataSet
            // yields two tables: the page first, then the count.
            insideSb.AppendLine("SELECT COUNT(*) CNT FROM (");
            insideSb.AppendLine(sb.ToString());
            insideSb.AppendLine(") t");

            DataSet ds = new DataSet();
            DataSource.QueryDataSet(insideSb.ToString(), paramList, ds);
            // The total comes from the single cell of the second table.
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        public ReturnCode SaveChargeItemTax(string saveList)
        {
            ParameterList Parm = new ParameterList();
            Parm.addParameter("@SaveList", SqlDbType.VarChar, 0, saveList);
            Parm.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            // saveList is passed unchanged to the stored procedure together with the current
            // user's ID.
            var rc = DataSource.RunProc("Charge_ChargeItemTaxHouse_Save", Parm);
            return rc;
        }

        public ReturnCode DeleteChargeItemTax(string taxIDs)
        {
            List<string> idList = new List<string>();
            // The list is split on commas, and any part that is not a long is dropped. For
            // example, "5, x,7" becomes "5,7".
            foreach (string part in (taxIDs ?? string.Empty).Split(','))
            {
                long taxID;
                if (long.TryParse(part.Trim(), out taxID))
                    idList.Add(taxID.ToString());
            }
            // Only the re-serialized parsed numbers go into the IN list.
            string sql ="DELETE FROM Wygl_ChargeItem_Tax_House WHERE ID IN(" + string.Join(",", idList.ToArray()) + ")";
            var rc = DataSource.Execute(sql, null);
            return rc;
        }
    }
}
