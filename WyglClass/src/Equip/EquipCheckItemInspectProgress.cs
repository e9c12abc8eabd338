/*
 * Reads equipment inspection-check records and turns them into EquipCheckItemInspectProgressEntity
 * objects. A single record comes from an inline SQL query joined to the check item, inspection
 * plan, equipment, user and file tables. Lists come from a paged stored procedure that also
 * returns a total row count. ConvertEntity is the shared step that maps a DataRow to an entity, so
 * every result set fed to it must carry the columns it reads without a presence check. Two helpers
 * return a row count for a caller-built condition and the schedule and house names for a schedule
 * ID.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using BelleRia.Ado;
using BelleRia;
using BelleRia.Base;

namespace WyglClass.Equip
{
    /// <summary>
    /// The class has no fields. Each method works only from its arguments and, for the paged query,
    /// SystemUsers.UserID.
    /// </summary>
    public class EquipCheckItemInspectProgress
    {
        /// <summary>
        /// 获取检查内容
        /// </summary>
        /// <param name="id">检查内容ID</param>
        /// <returns>检查内容实体类</returns>
        public EquipCheckItemInspectProgressEntity GetEntity(long id)
        {
            // Only the first row is used. An Id with no record leaves the table empty, and Rows[0]
            // then throws rather than returning null.
            DataTable dt = Get(id);
            EquipCheckItemInspectProgressEntity model = ConvertEntity(dt.Rows[0]);
            return model;
        }
        /// <summary>
        /// 根据条件查询设备任务列表
        /// </summary>
        /// <param name="pageSize">每页显示记录数</param>
        /// <param name="currentPage">当前第几页</param>
        /// <param name="condition">查询条件</param>
        /// <param name="orderby">表格排序</param>
        /// <param name="totalCount">总记录数</param>
        /// <returns>根据条件查询所有符合条件的设备任务信息</returns>
        public List<EquipCheckItemInspectProgressEntity> GetListByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // totalCount is taken from the stored procedure's second result set, as read in
            // GetByQuery, and is passed straight back to the caller.
            DataTable dt = GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
            List<EquipCheckItemInspectProgressEntity> lst = new List<EquipCheckItemInspectProgressEntity>();
            // Each row goes through ConvertEntity, so the procedure's rows must contain every
            // column that method reads unconditionally, such as ItemStatus, fileUrl and TaskName.
            // An empty page gives an empty list.
            foreach (DataRow dr in dt.Rows)
            {
                EquipCheckItemInspectProgressEntity model = (EquipCheckItemInspectProgressEntity)ConvertEntity(dr);
                lst.Add(model);
            }
            return lst;
        }
        /// <summary>
        /// 根据ID查询检查内容
        /// </summary>
        /// <returns>符合ID的检查内容</returns>
        private DataTable Get(long id)
        {
            StringBuilder sb = new StringBuilder();
            // a.* brings the inspection record's own columns. The aliased columns after it supply
            // the names ConvertEntity reads: CheckItemName, CheckItemContent, EquipNo, and the
            // three user names.
            sb.AppendLine("select a.*,b.InputType,b.ItemName CheckItemName,");
            // The record's own ItemContent wins when it is non-empty. ISNULL turns NULL into ''
            // before the comparison, so both NULL and '' fall back to the check item's content.
            // Example: a.ItemContent NULL and b.ItemContent 'Check oil' gives CheckItemContent
            // 'Check oil'.
            sb.AppendLine("CASE WHEN ISNULL(a.ItemContent,'')<>'' THEN a.ItemContent ELSE b.ItemContent END CheckItemContent,d.EquipID EquipNo,");
            sb.AppendLine("d.EquipName,a6.UserName as OpUserName,a8.UserName as CreateUserName,a10.UserName as UpdateUserName,b.ItemStatus,");
            // Picks the System_File row with the highest id for the record's fileID and joins
            // SavePath and URL with '|'. The result is one string of the form SavePath|URL, or
            // NULL when no file row matches.
            sb.AppendLine("(SELECT TOP 1 SavePath+'|'+URL FROM dbo.System_File WHERE FileID=a.fileID ORDER BY id DESC) AS fileUrl");
            sb.AppendLine("          from Wygl_Equip_EquipCheckItemInspect a with(nolock) ");
            // All joins are left joins, so a record whose check item, plan, equipment or users are
            // missing is still returned. Those columns come back NULL, which ConvertEntity turns
            // into empty strings or unset values.
            sb.AppendLine("          left join Wygl_Equip_EquipCheckItem b with(nolock) on b.ID=a.CheckItemID");
            // Equipment is reached through the plan (a to c to d), not directly from the record. A
            // record without a matching plan therefore has no EquipName or EquipNo.
            sb.AppendLine("          left join Wygl_Equip_EquipInspectPlan c with(nolock) on a.EquipInspectPlanID=c.ID ");
            sb.AppendLine("          left join Wygl_Equip_Equip d with(nolock) on c.EquipID=d.ID ");
            sb.AppendLine("          left join System_Users a6 with(nolock) on a.OpUserID=a6.UserID ");
            sb.AppendLine("          left join System_Users a8 with(nolock) on a.CreateUserID=a8.UserID ");
            sb.AppendLine("          left join System_Users a10 with(nolock) on a.UpdateUserID=a10.UserID ");
            // id is a long, so it is appended as plain digits, and the filter matches only that
            // one Id.
            sb.AppendLine("where a.Id=" + id);
            DataTable dt = new DataTable();
            // No parameter list is passed because the id is already in the SQL text.
            DataSource.Query(sb.ToString(), null, dt);
            return dt;
        }
        /// <summary>
        /// 填充检查内容实体
        /// </summary>
        /// <param name="dr">符合检查内容信息的数据行</param>
        /// <returns>检查内容实体类</returns>
        private EquipCheckItemInspectProgressEntity ConvertEntity(DataRow dr)
        {
            EquipCheckItemInspectProgressEntity model = new EquipCheckItemInspectProgressEntity();
            // A NULL column reads back as an empty string through ToString. Each != "" check
            // therefore skips the parse and leaves the property at its default: 0,
            // DateTime.MinValue or null.
            if (dr["ID"].ToString() != "")
            {
                model.ID = long.Parse(dr["ID"].ToString());
            }
            if (dr["CheckItemID"].ToString() != "")
            {
                model.CheckItemID = long.Parse(dr["CheckItemID"].ToString());
            }
            if (dr["CheckItemName"].ToString() != "")
            {
                model.CheckItemName = dr["CheckItemName"].ToString();
            }
            if (dr["CheckItemContent"].ToString() != "")
            {
                model.CheckItemContent = dr["CheckItemContent"].ToString();
            }
            if (dr["EquipInspectPlanID"].ToString() != "")
            {
                model.EquipInspectPlanID = long.Parse(dr["EquipInspectPlanID"].ToString());
            }
            // Columns guarded with Columns.Contains are ones a given result set may leave out.
            // Unguarded columns must exist in every table passed here, or the DataRow indexer
            // throws.
            if (dr.Table.Columns.Contains("EquipName") && dr["EquipName"].ToString() != "")
            {
                model.EquipName = dr["EquipName"].ToString();
            }
            if (dr.Table.Columns.Contains("EquipNo") && dr["EquipNo"].ToString() != "")
            {
                model.EquipNo = dr["EquipNo"].ToString();
            }
            if (dr.Table.Columns.Contains("HouseName") && dr["HouseName"].ToString() != "")
            {
                model.HouseName = dr["HouseName"].ToString();
            }
            if (dr["ItemResult"].ToString() != "")
            {
                model.ItemResult = long.Parse(dr["ItemResult"].ToString());
            }
            // ItemRemark is assigned even when empty, so a NULL remark becomes an empty string
            // rather than null. OpUserName, CreateUserName and UpdateUserName behave the same way.
            model.ItemRemark = dr["ItemRemark"].ToString();
            if (dr["FileID"].ToString() != "")
            {
                model.FileID = long.Parse(dr["FileID"].ToString());
            }
            if (dr["OpUserID"].ToString() != "")
            {
                model.OpUserID = long.Parse(dr["OpUserID"].ToString());
            }
            model.OpUserName = dr["OpUserName"].ToString();
            if (dr["OpDate"].ToString() != "")
            {
                // DateTime.Parse reads text that ToString produced under the current culture, so
                // the round trip holds while both calls run under that same culture.
                model.OpDate = DateTime.Parse(dr["OpDate"].ToString());
            }
            if (dr["CreateUserID"].ToString() != "")
            {
                model.CreateUserID = long.Parse(dr["CreateUserID"].ToString());
            }
            model.CreateUserName = dr["CreateUserName"].ToString();
            if (dr["CreateDate"].ToString() != "")
            {
                model.CreateDate = DateTime.Parse(dr["CreateDate"].ToString());
            }
            if (dr["UpdateUserID"].ToString() != "")
            {
                model.UpdateUserID = long.Parse(dr["UpdateUserID"].ToString());
            }
            model.UpdateUserName = dr["UpdateUserName"].ToString();
            if (dr["UpdateDate"].ToString() != "")
            {
                model.UpdateDate = DateTime.Parse(dr["UpdateDate"].ToString());
            }
            if (dr["ItemValue"].ToString() != "")
            {
                model.ItemValue = decimal.Parse(dr["ItemValue"].ToString());
            }
            if (dr["ItemStrValue"].ToString() != "")
            {
                model.ItemStrValue = dr["ItemStrValue"].ToString();
            }
            if (dr["RecheckStatus"].ToString() != "")
            {
                model.RecheckStatus = long.Parse(dr["RecheckStatus"].ToString());
            }
            if (dr["RecheckFileID"].ToString() != "")
            {
                model.RecheckFileID = long.Parse(dr["RecheckFileID"].ToString());
            }
            if (dr["RecheckRemark"].ToString() != "")
            {
                model.RecheckRemark = dr["RecheckRemark"].ToString();
            }
            if (dr["RecheckUserID"].ToString() != "")
            {
                model.RecheckUserID = long.Parse(dr["RecheckUserID"].ToString());
            }
            if (dr["RecheckDate"].ToString() != "")
            {
                model.RecheckDate = DateTime.Parse(dr["RecheckDate"].ToString());
            }
            if (dr.Table.Columns.Contains("InputType") && dr["InputType"].ToString() != "")
            {
                model.InputType = long.Parse(dr["InputType"].ToString());
            }
            // ItemResultName is copied whenever the column exists, so a NULL value gives an empty
            // string rather than null. ServicesNo below works the same way.
            if (dr.Table.Columns.Contains("ItemResultName"))
            {
                model.ItemResultName = dr["ItemResultName"].ToString();
            }
            // An existing but empty MaxValue becomes 9999999.9999 and an empty MinValue becomes
            // -9999999.9999, so a missing bound acts as a wide limit instead of 0. Example:
            // MinValue NULL and MaxValue 50 give the range -9999999.9999 to 50. If a column is
            // absent, that bound stays 0.
            if (dr.Table.Columns.Contains("MaxValue") && dr["MaxValue"].ToString() != "")
            {
                model.MaxValue = decimal.Parse(dr["MaxValue"].ToString());
            }
            else if (dr.Table.Columns.Contains("MaxValue") && dr["MaxValue"].ToString() == "")
            {
                model.MaxValue = decimal.Parse("9999999.9999");
            }
            if (dr.Table.Columns.Contains("MinValue") && dr["MinValue"].ToString() != "")
            {
                model.MinValue = decimal.Parse(dr["MinValue"].ToString());
            }
            else if (dr.Table.Columns.Contains("MinValue") && dr["MinValue"].ToString() == "")
            {
                model.MinValue = decimal.Parse("-9999999.9999");
            }
            if (dr.Table.Columns.Contains("PlanDate") && dr["PlanDate"].ToString() != "")
            {
                model.PlanDate = DateTime.Parse(dr["PlanDate"].ToString());
            }
            if (dr.Table.Columns.Contains("ServicesID") && dr["ServicesID"].ToString() != "")
            {
                model.ServicesID = long.Parse(dr["ServicesID"].ToString());
            }
            if (dr.Table.Columns.Contains("ServicesNo"))
            {
                model.ServicesNo = dr["ServicesNo"].ToString();
            }
            if (!string.IsNullOrEmpty(dr["ItemStatus"].ToString()))
            {
                // ItemStatus uses int.Parse to match the entity's int property, unlike the long
                // IDs. A value outside int range throws OverflowException.
                model.ItemStatus =int.Parse(dr["ItemStatus"].ToString());
            }
            // ItemStatus, fileUrl and TaskName are read without a column check, so every result
            // set passed here must include them.
            if (!string.IsNullOrEmpty(dr["fileUrl"].ToString()))
            {
                model.fileUrl = dr["fileUrl"].ToString();
            }
            if (!string.IsNullOrEmpty(dr["TaskName"].ToString()))
            {
                model.TaskName = dr["TaskName"].ToString();
            }
            return model;
        }
        /// <summary>
        /// 根据条件查询检查内容
        /// </summary>
        /// <param name="pageSize">每页显示记录数</param>
        /// <param name="currentPage">当前第几页</param>
        /// <param name="condition">查询条件</param>
        /// <param name="orderby">表格排序</param>
        /// <param name="totalCount">总记录数</param>
        /// <returns>根据条件查询所有符合条件检查内容</returns>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // Paging, filter and sort go to the stored procedure as parameters, with condition and
            // orderby passed as text. Their declared sizes are 1000 and 250 characters.
            ParameterList parameter = new ParameterList();
            parameter.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            parameter.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            parameter.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            parameter.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            // The current user's ID is taken from SystemUsers.UserID and sent with every call, so
            // callers cannot pass a different user.
            parameter.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
            DataSet ds = new DataSet();
            ReturnCode result = DataSource.RunProc("Wygl_Equip_EquipCheckItemInspectProgress_GetByQuery", parameter, ds);
            // Tables[0] holds the rows for the page and the first cell of Tables[1] holds the
            // total. If the procedure returns only one result set, Tables[1] throws.
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }
        /// <summary>
        /// 根据条件查询检查内容
        /// </summary>
        /// <param name="pageSize">每页显示记录数</param>
        /// <param name="currentPage">当前第几页</param>
        /// <param name="condition">查询条件</param>
        /// <param name="orderby">表格排序</param>
        /// <returns>根据条件查询所有符合条件检查内容</returns>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            // Discards the total for callers that need only the page rows.
            int totalCount = 0;
            return GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
        }

        public int GetByQueryCount(string condition)
        {
            // condition is appended straight after WHERE 1=1, so it must begin with a space and
            // AND and use alias A. An empty condition counts every row. Example: ' AND
            // A.ItemResult=3' gives WHERE 1=1 AND A.ItemResult=3.
            string strSql = "SELECT COUNT(*) FROM Wygl_Equip_EquipCheckItemInspect A with(nolock) WHERE 1=1" + condition;
            var dt = new DataTable();
            ReturnCode result = DataSource.Query(strSql, null, dt);
            // COUNT(*) with no GROUP BY yields exactly one row, so Rows[0][0] holds the count.
            return PublicFuction.CNullToInt(dt.Rows[0][0]);
        }
        /// <summary>
        /// 根据巡检计划查询名称
        /// </summary>
        /// <param name="scheduleID">巡检计划ID</param>
        /// <returns></returns>
        public DataTable GetName(string scheduleID)
        {
            var ht = new ParameterList();
            // scheduleID is a string bound to a BigInt parameter, so it must be numeric text.
            ht.addParameter("@ID", SqlDbType.BigInt, 8, scheduleID);
            // The house join is a left join, so a schedule without a house still returns its name
            // with a NULL HouseName. An unknown ID returns an empty table.
            string strSql = "SELECT a.ScheduleName,b.HouseName FROM Wygl_Equip_EquipSchedule a WITH(NOLOCK) LEFT JOIN CRM_HouseInfo b WITH(NOLOCK) ON a.HouseID=b.ID where a.ID=@ID";
            var dt = new DataTable();
            ReturnCode result = DataSource.Query(strSql, ht, dt);
            return dt;
        }
    }
}
