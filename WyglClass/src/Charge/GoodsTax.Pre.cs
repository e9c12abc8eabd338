/*
 * Lists charge items per house with any per-house pre-setting, one page at a time, and saves or
 * deletes those pre-settings. The listing joins houses with their charge standards and items,
 * left-joins an existing pre-setting row, limits houses to those linked to the current user in
 * CRM_OperatorHouse, and runs the page query and a count query in one batch. Saving hands a packed
 * list to a stored procedure; deleting removes rows by a comma-separated ID list.
 */
using System;
using System.Text;
using System.Data;
using BelleRia;
using BelleRia.Base;
using BelleRia.Ado;
using System.Collections.Generic;

namespace WyglClass.Charge
{
    /// <summary>
    /// 房间个性收费项目预设置（页面 ChargeItemPreSettingByHouse 调用），与房间税率设置同样的做法
    /// </summary>
    public partial class GoodsTax
    {
        /// <summary>
        /// 根据条件，得到房间个性收费项目（分页）
        /// </summary>
        /// <param name="pageSize">每页条数</param>
        /// <param name="currentPage">当前页（从0开始）</param>
        /// <param name="condition">查询条件（以 and 开头的条件串）</param>
        /// <param name="totalCount">总条数</param>
        public DataTable GetChargeItemPreByHouse(int pageSize, int currentPage, string condition, out int totalCount)
        {
            StringBuilder sb = new StringBuilder();
            // Row numbers follow OrderStr, so pages keep the house order.
            sb.AppendLine("SELECT ROW_NUMBER() OVER(ORDER BY p.OrderStr) RowIndex,* FROM(");
            // TaxID is 0 when a house and item have no pre-setting row yet, which tells new rows
            // from saved ones.
            sb.AppendLine("SELECT DISTINCT a.ID AS HouseID,a.HouseName,c.ID AS ChargeItemID,c.ChargeItemName,d.IsWork,d.PreMonth,u.UserName,d.UpdateDate,a.OrderStr,ISNULL(d.ID,0) AS TaxID");
            sb.AppendLine("FROM dbo.CRM_HouseInfo a with (nolock) ");
            sb.AppendLine("INNER JOIN dbo.Wygl_Charge_ChargeStandard b with (nolock) ON a.ID=b.HouseID");
            sb.AppendLine("INNER JOIN dbo.Wygl_Charge_ChargeItem c with (nolock) ON b.ChargeItemID=c.ID");
            sb.AppendLine("INNER JOIN dbo.CRM_OperatorHouse t with (nolock) ON t.HouseID=a.ID");
            sb.AppendLine("LEFT JOIN Wygl_ChargeItem_Pre_House d with (nolock) ON d.HouseID=a.ID AND d.ChargeItemID=c.ID");
            sb.AppendLine("LEFT JOIN dbo.System_Users u with (nolock) ON u.UserID=d.UserID");
            // Only houses with ResKind 1 and items whose IsWork is 1 or null are listed.
            sb.AppendLine("WHERE 1=1 AND a.ResKind=1 and isnull(c.IsWork,1)=1 ");
            if (!string.IsNullOrEmpty(condition))
            {
                // The condition text is appended as given, so it has to start with "and".
                sb.AppendLine(condition);
            }
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            // The user filter sits inside the inner query, so the page and the count both use it.
            sb.AppendLine("AND t.OperatorCode=@UserID");
            sb.AppendLine(") p");

            // Pages start at 0; e.g. pageSize 20 and currentPage 2 give rows 41 to 60.
            int startRowIndex = (currentPage) * pageSize + 1;
            int endRowIndex = (currentPage + 1) * pageSize;

            StringBuilder insideSb = new StringBuilder();
            insideSb.AppendLine("SELECT * FROM (");
            insideSb.AppendLine(sb.ToString());
            insideSb.AppendLine(") t");
            insideSb.AppendLine("WHERE t.RowIndex BETWEEN " + startRowIndex + " AND " + endRowIndex);
            // The same inner query is repeated for the count, which arrives as the second result
            // table.
            insideSb.AppendLine("SELECT COUNT(*) CNT FROM (");
            insideSb.AppendLine(sb.ToString());
            insideSb.AppendLine(") t");

            DataSet ds = new DataSet();
            DataSource.QueryDataSet(insideSb.ToString(), paramList, ds);
            // Tables[1] holds the count and Tables[0] the page rows.
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        /// <summary>
        /// 批量保存房间个性收费项目预设置
        /// </summary>
        public ReturnCode SaveChargeItemPre(string saveList)
        {
            ParameterList Parm = new ParameterList();
            Parm.addParameter("@SaveList", SqlDbType.VarChar, 0, saveList);
            Parm.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            return DataSource.RunProc("Charge_ChargeItemPreHouse_Save", Parm);
        }

        /// <summary>
        /// 删除房间个性收费项目预设置
        /// </summary>
        public ReturnCode DeleteChargeItemPre(string taxIDs)
        {
            List<string> idList = new List<string>();
            // A null list is treated as empty, and pieces that are not whole numbers are dropped,
            // e.g. "5, x,7" keeps 5 and 7.
            foreach (string part in (taxIDs ?? string.Empty).Split(','))
            {
                long taxID;
                if (long.TryParse(part.Trim(), out taxID))
                    idList.Add(taxID.ToString());
            }
            string sql = "DELETE FROM Wygl_ChargeItem_Pre_House WHERE ID IN(" + string.Join(",", idList.ToArray()) + ")";
            return DataSource.Execute(sql, null);
        }
    }
}
