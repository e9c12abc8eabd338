/*
 * Reads check-item inspection records for building maintenance plans and maps them to
 * BuildCheckItemInspectProgressEntity objects. A single record comes from an inline SQL join in
 * Get, which adds the check item, building and user names and the newest attachment path. Lists
 * come from the stored procedure Wygl_Build_BuildCheckItemInspectProgress_GetByQuery, which pages
 * the rows and also returns a total count. Both paths pass their rows through ConvertEntity, which
 * tests for several optional columns so that both result shapes can share it. The class holds no
 * state, and the current user's ID is read from SystemUsers at call time.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Text;
using System.Data.SqlClient;
using BelleRia;
using BelleRia.Base;

namespace WyglClass.Build
{
    /// <summary>
    /// 检查项维保进度数据访问
    /// </summary>
    public class BuildCheckItemInspectProgress
    {  /// <summary>
        /// 根据ID返回检查项实体
        /// </summary>
        /// <param name="id">检查项ID</param>
        /// <returns></returns>
        public BuildCheckItemInspectProgressEntity GetEntity(long id)
        {
            // The id must match a row, because Rows[0] throws when Get returns no rows. Only the
            // first row is converted.
            DataTable dt = Get(id);
            return ConvertEntity(dt.Rows[0]);
        }
        /// <summary>
        /// 分页查询并返回实体列表
        /// </summary>
        /// <param name="pageSize">页大小</param>
        /// <param name="currentPage">当前页</param>
        /// <param name="condition">查询条件(不要带where)</param>
        /// <param name="orderby">排序语句(不要带order by)</param>
        /// <param name="totalCount">总条目数</param>
        /// <returns></returns>
        public List<BuildCheckItemInspectProgressEntity> GetListByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {

            // The stored procedure does the paging, filtering and counting. This method only maps
            // each returned row to an entity, keeping the procedure's order.
            DataTable getAll = GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);

            var lis = new List<BuildCheckItemInspectProgressEntity>();
            foreach(DataRow dr in getAll.Rows)
            {
                var wiis = ConvertEntity(dr);
                lis.Add(wiis);
            }

            return lis;
        }
        /// <summary>
        /// 根据ID返回任务明细表
        /// </summary>
        /// <param name="id">任务ID</param>
        /// <returns></returns>
        private DataTable Get(long id)
        {
            StringBuilder sbSql = new StringBuilder();
          
            // a.* supplies the inspection columns that ConvertEntity reads without a test. The
            // aliases CheckItemName, CheckItemContent, BuildNo, OpUserName, CreateUserName and
            // UpdateUserName match the column names that ConvertEntity looks up.
            sbSql.AppendLine("select a.*,b.InputType,b.ItemName CheckItemName,");
            // The record's own ItemContent is used when it is neither NULL nor empty; otherwise
            // the check item's ItemContent is used. For example, a.ItemContent '' and
            // b.ItemContent 'Check seals' gives 'Check seals'.
            sbSql.AppendLine("CASE WHEN ISNULL(a.ItemContent,'')<>'' THEN a.ItemContent ELSE b.ItemContent END CheckItemContent,d.BuildID BuildNo,");

            sbSql.AppendLine("d.BuildName,a6.UserName as OpUserName,a8.UserName as CreateUserName,a10.UserName as UpdateUserName,b.ItemStatus,");
            // Picks the System_File row with the highest id for the record's FileID and joins
            // SavePath and URL with '|', so fileUrl carries both parts in one string.
            sbSql.AppendLine("(SELECT TOP 1 SavePath+'|'+URL FROM dbo.System_File WHERE FileID=a.fileID ORDER BY id DESC) AS fileUrl");
            sbSql.AppendLine("          from Wygl_Build_BuildCheckItemInspect a with(nolock) "); 
            sbSql.AppendLine("          left join Wygl_Build_BuildCheckItem b with(nolock) on b.ID=a.CheckItemID");
            // The building is reached through the inspection plan, not through the record itself.
            // BuildName and BuildNo are NULL when the plan or its building is missing.
            sbSql.AppendLine("          left join Wygl_Build_BuildInspectPlan c with(nolock) on a.BuildInspectPlanID=c.ID ");
            sbSql.AppendLine("          left join Wygl_Build_Build d with(nolock) on c.BuildID=d.ID ");
            sbSql.AppendLine("          left join System_Users a6 with(nolock) on a.OpUserID=a6.UserID ");
            sbSql.AppendLine("          left join System_Users a8 with(nolock) on a.CreateUserID=a8.UserID ");
            sbSql.AppendLine("          left join System_Users a10 with(nolock) on a.UpdateUserID=a10.UserID ");
            sbSql.AppendLine("where a.Id="+id);
            
            DataTable dt=new DataTable();
            DataSource.Query(sbSql.ToString(),null, dt);

            return dt;
        }
        /// <summary>
        /// 根据datarow转实体
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        private BuildCheckItemInspectProgressEntity ConvertEntity(DataRow dr)
        {
            // Value-type properties that are skipped keep their defaults (0 or DateTime.MinValue),
            // so an empty column reads back as 0 or MinValue. DBNull.ToString() gives "", which is
            // what each != "" test catches.
            BuildCheckItemInspectProgressEntity entity = new BuildCheckItemInspectProgressEntity();

            // Numbers and dates are parsed from their string form, so parsing follows the current
            // culture.
            if (dr["ID"].ToString() != "")
            {
                entity.ID = long.Parse(dr["ID"].ToString());
            }
            if (dr["CheckItemID"].ToString() != "")
            {
                entity.CheckItemID = long.Parse(dr["CheckItemID"].ToString());
            }
            if (dr["CheckItemName"].ToString() != "")
            {
                entity.CheckItemName = dr["CheckItemName"].ToString();
            }
            if (dr["CheckItemContent"].ToString() != "")
            {
                entity.CheckItemContent = dr["CheckItemContent"].ToString();
            }
            if (dr["BuildInspectPlanID"].ToString() != "")
            {
                entity.BuildInspectPlanID = long.Parse(dr["BuildInspectPlanID"].ToString());
            }
            // Columns guarded by Contains may be absent from a result and are then skipped.
            // Unguarded columns must exist in every table passed in, or the DataRow indexer
            // throws.
            if (dr.Table.Columns.Contains("BuildName") && dr["BuildName"].ToString() != "")
            {
                entity.BuildName = dr["BuildName"].ToString();
            }
            if (dr.Table.Columns.Contains("BuildNo") && dr["BuildNo"].ToString() != "")
            {
                entity.BuildNo = dr["BuildNo"].ToString();
            }
            if (dr.Table.Columns.Contains("HouseName") && dr["HouseName"].ToString() != "")
            {
                entity.HouseName = dr["HouseName"].ToString();
            }
            if (dr["ItemResult"].ToString() != "")
            {
                entity.ItemResult = long.Parse(dr["ItemResult"].ToString());
            }
            // Text columns assigned without a test become "" rather than null when the database
            // value is NULL.
            entity.ItemRemark = dr["ItemRemark"].ToString();
            if (dr["FileID"].ToString() != "")
            {
                entity.FileID = long.Parse(dr["FileID"].ToString());
            }
            if (dr["OpUserID"].ToString() != "")
            {
                entity.OpUserID = long.Parse(dr["OpUserID"].ToString());
            }
            entity.OpUserName = dr["OpUserName"].ToString();
            if (dr["OpDate"].ToString() != "")
            {
                entity.OpDate = DateTime.Parse(dr["OpDate"].ToString());
            }
            if (dr["CreateUserID"].ToString() != "")
            {
                entity.CreateUserID = long.Parse(dr["CreateUserID"].ToString());
            }
            entity.CreateUserName = dr["CreateUserName"].ToString();
            if (dr["CreateDate"].ToString() != "")
            {
                entity.CreateDate = DateTime.Parse(dr["CreateDate"].ToString());
            }
            if (dr["UpdateUserID"].ToString() != "")
            {
                entity.UpdateUserID = long.Parse(dr["UpdateUserID"].ToString());
            }
            entity.UpdateUserName = dr["UpdateUserName"].ToString();
            if (dr["UpdateDate"].ToString() != "")
            {
                entity.UpdateDate = DateTime.Parse(dr["UpdateDate"].ToString());
            }
            if (dr["ItemValue"].ToString() != "")
            {
                entity.ItemValue = decimal.Parse(dr["ItemValue"].ToString());
            }
            if (dr["ItemStrValue"].ToString() != "")
            {
                entity.ItemStrValue = dr["ItemStrValue"].ToString();
            }
            if (dr["RecheckStatus"].ToString() != "")
            {
                entity.RecheckStatus = long.Parse(dr["RecheckStatus"].ToString());
            }
            if (dr["RecheckFileID"].ToString() != "")
            {
                entity.RecheckFileID = long.Parse(dr["RecheckFileID"].ToString());
            }
            if (dr["RecheckRemark"].ToString() != "")
            {
                entity.RecheckRemark = dr["RecheckRemark"].ToString();
            }
            if (dr["RecheckUserID"].ToString() != "")
            {
                entity.RecheckUserID = long.Parse(dr["RecheckUserID"].ToString());
            }
            if (dr["RecheckDate"].ToString() != "")
            {
                entity.RecheckDate = DateTime.Parse(dr["RecheckDate"].ToString());
            }
            if (dr.Table.Columns.Contains("InputType") && dr["InputType"].ToString() != "")
            {
                entity.InputType = long.Parse(dr["InputType"].ToString());
            }
            // ItemResultName is copied whenever the column exists, so a NULL value becomes "" here
            // instead of leaving the property null.
            if (dr.Table.Columns.Contains("ItemResultName") )
            {
                entity.ItemResultName = dr["ItemResultName"].ToString();
            }
            // When the MaxValue column is present but empty, the fixed 9999999.9999 is stored
            // instead of 0. When the column is absent, MaxValue stays 0. MinValue below follows
            // the same pattern with -9999999.9999.
            if (dr.Table.Columns.Contains("MaxValue") && dr["MaxValue"].ToString() != "")
            {
                entity.MaxValue = decimal.Parse(dr["MaxValue"].ToString());
            }
            else if (dr.Table.Columns.Contains("MaxValue") && dr["MaxValue"].ToString() == "")
            {
                entity.MaxValue = decimal.Parse("9999999.9999");
            }
            if (dr.Table.Columns.Contains("MinValue") && dr["MinValue"].ToString() != "")
            {
                entity.MinValue = decimal.Parse(dr["MinValue"].ToString());
            }
            else if (dr.Table.Columns.Contains("MinValue") && dr["MinValue"].ToString() == "")
            {
                entity.MinValue = decimal.Parse("-9999999.9999");
            }
            if (dr.Table.Columns.Contains("PlanDate") && dr["PlanDate"].ToString() != "")
            {
                entity.PlanDate = DateTime.Parse(dr["PlanDate"].ToString());
            }
            if (dr.Table.Columns.Contains("ServicesID") && dr["ServicesID"].ToString() != "")
            {
                entity.ServicesID = long.Parse(dr["ServicesID"].ToString());
            }
            if (dr.Table.Columns.Contains("ServicesNo") )
            {
                entity.ServicesNo = dr["ServicesNo"].ToString();
            }
            // ItemStatus, fileUrl and TaskName have no Contains check, so any table passed here
            // must carry all three columns. Get supplies the first two through its joins.
            if (!string.IsNullOrEmpty(dr["ItemStatus"].ToString()))
            {
                entity.ItemStatus = int.Parse(dr["ItemStatus"].ToString());
            }
            if (!string.IsNullOrEmpty(dr["fileUrl"].ToString()))
            {
                entity.fileUrl = dr["fileUrl"].ToString();
            }
            if (!string.IsNullOrEmpty(dr["TaskName"].ToString()))
            {
                entity.TaskName = dr["TaskName"].ToString();
            }
            return entity;
        }
        /// <summary>
        /// 返回GetByQuery DataTable (主要提供给dropgrid调用)
        /// </summary>
        /// <param name="pageSize">页大小</param>
        /// <param name="currentPage">当前页</param>
        /// <param name="condition">查询条件(不要带where)</param>
        /// <param name="orderby">排序语句(不要带order by)</param>
        /// <param name="totalCount">总条目数</param>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
           
            // condition and orderby go to the procedure as text without the WHERE and ORDER BY
            // keywords, in NVarChar parameters of 1000 and 250 characters.
            ParameterList prams = new ParameterList();
            prams.addParameter("@PageIndex", System.Data.SqlDbType.Int, 4, currentPage);
            prams.addParameter("@PageSize", System.Data.SqlDbType.Int, 4, pageSize);
            prams.addParameter("@Condition", System.Data.SqlDbType.NVarChar, 1000, condition);
            prams.addParameter("@OrderBy", System.Data.SqlDbType.NVarChar, 250, orderby);

            // The user ID comes from SystemUsers at call time, not from the caller.
            prams.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, BelleRia.Ado.SystemUsers.UserID);
            DataSet ds = new DataSet();

            ReturnCode result = DataSource.RunProc("Wygl_Build_BuildCheckItemInspectProgress_GetByQuery", prams, ds);

            // The procedure returns two result sets. Table 0 is the requested page, and the first
            // cell of table 1 is the total count.
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }
        /// <summary>
        /// 返回GetByQuery DataTable (主要提供给dropgrid调用)
        /// </summary>
        /// <param name="pageSize">页大小</param>
        /// <param name="currentPage">当前页</param>
        /// <param name="condition">查询条件(不要带where)</param>
        /// <param name="orderby">排序语句(不要带order by)</param>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            // For callers that need no count; the value written into totalCount is discarded.
            int totalCount = 0;

            return GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
        }
        /// <summary>
        /// 得到最大条目数
        /// </summary>
        /// <param name="condition">查询条件(不要带where)</param>
        /// <returns></returns>
        public int GetByQueryCount(string condition)
        {
            // condition is appended right after WHERE 1=1 with no space or keyword added, so it
            // must begin with a space and a connective. For example, " AND A.BuildInspectPlanID=3"
            // gives "... WHERE 1=1 AND A.BuildInspectPlanID=3". An empty condition counts every
            // row, and columns are referenced through the alias A.
            string sqlStr = @"SELECT COUNT(*) FROM Wygl_Build_BuildCheckItemInspect A with(nolock) WHERE 1=1" + condition;
             
            DataTable dtTmp = new DataTable();
            ReturnCode result = DataSource.Query(sqlStr, null, dtTmp);
            // COUNT(*) yields exactly one row, so Rows[0] exists whenever the query runs.
            return PublicFuction.CNullToInt(dtTmp.Rows[0][0]);
        }
     
        /// <summary>
        /// 根据计划ID返回计划名称和房间名称
        /// </summary>
        /// <param name="scheduleID"></param>
        /// <returns></returns>
        public DataTable GetName(string scheduleID)
        {
            ParameterList paras = new ParameterList();
            // The string scheduleID is bound to a BigInt parameter, so it needs to be numeric
            // text.
            paras.addParameter("@ID", System.Data.SqlDbType.BigInt, 8, scheduleID);

            // The LEFT JOIN keeps a schedule that has no house and leaves HouseName NULL. An
            // unknown ID returns an empty table.
            string sqlStr = @"SELECT a.ScheduleName,b.HouseName FROM Wygl_Build_BuildSchedule a WITH(NOLOCK) LEFT JOIN CRM_HouseInfo b WITH(NOLOCK) ON a.HouseID=b.ID where a.ID=@ID";

            DataTable tmpDt = new DataTable();
            ReturnCode result = DataSource.Query(sqlStr, paras, tmpDt);
            return tmpDt;
        }
     
    }
    
}
