/*
 * Reads and writes quality check schedule rows in Quality_QualitySchdule and the plan, task and
 * user rows linked to them, through the BelleRia DataSource helper. The typed Insert and Update
 * send values as ParameterList parameters. The Hashtable overloads and the delete methods build
 * SQL text from the supplied keys, values or id strings. Comma-separated id strings are first
 * reduced to plain numbers by ToIdList. Reads come back as DataTables from Get or the paging
 * procedures, and ConvertEntity maps each row onto a QualitySchduleEntity.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using BelleRia.Base;
using BelleRia;
using BelleRia.Ado;

namespace WyglClass.Quality
{
    /// <summary>
    /// QualitySchdule
    /// </summary>
    public class QualitySchdule
    {
        /// <summary>
        /// 保存质量检查排期
        /// </summary>
        public ReturnCode Insert(QualitySchduleEntity qualitySchdule, out long id)
        {
          

            // The out id is set to 0 up front, so a failed call still hands the caller 0.
            id = 0;
            ParameterList prams = new ParameterList();
            // @ErrMsg is added first and has no value. The failure branch below reads it back by
            // position with getParameter(0), so adding another parameter ahead of it would change
            // which value becomes the summary.
            prams.addParameter("@ErrMsg", SqlDbType.NVarChar, 100);
            prams.addParameter("@ID", SqlDbType.BigInt, 8, qualitySchdule.ID);
            prams.addParameter("@StandardID", SqlDbType.BigInt, 8, qualitySchdule.StandardID);
            prams.addParameter("@PrecinctID", SqlDbType.BigInt, 8, qualitySchdule.PrecinctID);
            prams.addParameter("@DepartmentID", SqlDbType.VarChar, 16, qualitySchdule.DepartmentID);
            prams.addParameter("@SchduleName", SqlDbType.NVarChar, 50, qualitySchdule.SchduleName);
            prams.addParameter("@CheckLayer", SqlDbType.TinyInt, 1, qualitySchdule.CheckLayer);
            prams.addParameter("@StartDate", SqlDbType.DateTime, 8, qualitySchdule.StartDate);
            prams.addParameter("@EndDate", SqlDbType.DateTime, 8, qualitySchdule.EndDate);
            prams.addParameter("@SchduleMonth", SqlDbType.DateTime, 8, qualitySchdule.SchduleMonth);
            prams.addParameter("@SchduleDate", SqlDbType.DateTime, 8, qualitySchdule.SchduleDate);
            prams.addParameter("@SchduleUserID", SqlDbType.BigInt, 8, qualitySchdule.SchduleUserID);
            prams.addParameter("@Remark", SqlDbType.NVarChar, 500, qualitySchdule.Remark);
            prams.addParameter("@CreateUserID", SqlDbType.BigInt, 8, qualitySchdule.CreateUserID);
            prams.addParameter("@CreateDate", SqlDbType.DateTime, 8, qualitySchdule.CreateDate);
            prams.addParameter("IsCreate", SqlDbType.BigInt, 8, qualitySchdule.IsCreate);
            prams.addParameter("@SchduleRule", SqlDbType.NVarChar, 10, qualitySchdule.SchduleRule);
            prams.addParameter("@ScheduleScale", SqlDbType.Int, 4, qualitySchdule.ScheduleScale);
            DataTable dt = new DataTable();
            // The save procedure signals success with a positive code and returns the saved row's
            // id in the first cell of its result table.
            ReturnCode rc = DataSource.RunProc("Quality_QualitySchdule_Save", prams, dt);
            if (rc.Code > 0)
            {
                if (dt.Rows.Count > 0)
                {
                    id = PublicFuction.CNullToInt64(dt.Rows[0][0]);
                    
                }
                else
                {
                    // A positive code with an empty result table still reports id 0.
                    id = 0;
                }
            }
            else if (rc.Code <= -9010)
            {
                // Only codes of -9010 or lower copy the procedure's @ErrMsg text into Summary. For
                // example, -9010 gets the message, while -1 is returned with whatever the data
                // layer set.
                rc.Summary = prams.getParameter(0).Value.ToString();
            }


            return rc;
        }

        /// <summary>
        /// 保存质量检查排期
        /// </summary>
        public ReturnCode Update(QualitySchduleEntity qualitySchdule)
        {
          
            // PrecinctID, CreateUserID and CreateDate are not in this parameter list or in the SET
            // clause, so an update leaves them as stored. ID only picks the row.
            ParameterList prams = new ParameterList();
            prams.addParameter("@ID", SqlDbType.BigInt, 8, qualitySchdule.ID);
            prams.addParameter("@StandardID", SqlDbType.BigInt, 8, qualitySchdule.StandardID);
            prams.addParameter("@DepartmentID", SqlDbType.VarChar, 16, qualitySchdule.DepartmentID);
            prams.addParameter("@SchduleName", SqlDbType.NVarChar, 50, qualitySchdule.SchduleName);
            prams.addParameter("@CheckLayer", SqlDbType.TinyInt, 1, qualitySchdule.CheckLayer);
            prams.addParameter("@StartDate", SqlDbType.DateTime, 8, qualitySchdule.StartDate);
            prams.addParameter("@EndDate", SqlDbType.DateTime, 8, qualitySchdule.EndDate);
            prams.addParameter("@SchduleMonth", SqlDbType.DateTime, 8, qualitySchdule.SchduleMonth);
            prams.addParameter("@SchduleDate", SqlDbType.DateTime, 8, qualitySchdule.SchduleDate);
            prams.addParameter("@SchduleUserID", SqlDbType.BigInt, 8, qualitySchdule.SchduleUserID);
            prams.addParameter("@Remark", SqlDbType.NVarChar, 500, qualitySchdule.Remark);
            prams.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, qualitySchdule.UpdateUserID);
            prams.addParameter("@UpdateDate", SqlDbType.DateTime, 8, qualitySchdule.UpdateDate);
            prams.addParameter("@IsCreate", SqlDbType.BigInt, 8, qualitySchdule.IsCreate);
            prams.addParameter("@SchduleRule", SqlDbType.NVarChar, 10, qualitySchdule.SchduleRule);
            prams.addParameter("@ScheduleScale", SqlDbType.Int, 4, qualitySchdule.ScheduleScale);
            StringBuilder stb = new StringBuilder();
            stb.AppendLine("Update Quality_QualitySchdule set StandardID=@StandardID,DepartmentID=@DepartmentID,SchduleName=@SchduleName,CheckLayer=@CheckLayer,StartDate=@StartDate,EndDate=@EndDate,SchduleMonth=@SchduleMonth,SchduleDate=@SchduleDate,SchduleUserID=@SchduleUserID,Remark=@Remark,UpdateUserID=@UpdateUserID,UpdateDate=@UpdateDate,IsCreate=@IsCreate,SchduleRule=@SchduleRule,ScheduleScale=@ScheduleScale ");
            stb.AppendLine("where ID=@ID");

            // The ReturnCode from Execute is returned as is. No check is made that a row with that
            // ID existed.
            ReturnCode rc = DataSource.Execute(stb.ToString(), prams);

            return rc;
        }

        /// <summary>
        /// 删除质量排期（物理删除）
        /// </summary>
        /// <returns></returns>
        public ReturnCode Delete(string ids)
        {
            // The id string is rebuilt as numbers only before it is placed inside the IN lists
            // below.
            ids = ToIdList(ids);
            ReturnCode rc = new ReturnCode();
            // Any Quality_QualityPlan row that points at one of these schedules blocks the whole
            // delete.
            string sql = "select count(1) from Quality_QualityPlan with(nolock) where SchduleID in (" + ids + ")";
            DataSet dataSet = new DataSet();
            BelleRia.DataSource.Query(sql, dataSet);
            // The count comes from the first cell of the first table the query returns.
            int count = PublicFuction.CNullToInt(dataSet.Tables[0].Rows[0][0]);
            if (count > 0)
            {
                // The refusal returns code -1 with a message saying the schedule still has check
                // records, and nothing is deleted. Otherwise the schedule users are removed before
                // the schedules, in one batch.
                rc.Code = -1;
                rc.Message = "要删除的计划还存在检查记录";
            }
            else
                rc = BelleRia.DataSource.Execute("Delete from Quality_QualitySchduleUser  where SchduleID in(" + ids + ");Delete from Quality_QualitySchdule where id in(" + ids + ");", null);

            return rc;
        }

        /// <summary>
        /// Deletes the schedules together with every plan detail, plan, task and schedule-user row
        /// that references them, with no check for existing records.
        /// </summary>
        public ReturnCode DeleteAll(string ids)
        {
            ids = ToIdList(ids);
            ReturnCode rc = new ReturnCode();
            // The order matters. Plan details are found through a subquery on Quality_QualityPlan,
            // so they must go before the plans are removed. Dependent rows are cleared before the
            // schedule rows.
            rc = BelleRia.DataSource.Execute("Delete from Quality_QualityPlanDetail where PlanID in (select ID from Quality_QualityPlan with(nolock) where SchduleID in(" + ids + "));Delete from Quality_QualityPlan where SchduleID in(" + ids + ");Delete from Quality_QualityTask where SchduleID in(" + ids + ");Delete from Quality_QualitySchduleUser where SchduleID in(" + ids + ");Delete from Quality_QualitySchdule where id in(" + ids + ");", null);
            return rc;
        }

        /// <summary>
        /// 删除质量排期
        /// </summary>
        /// <param name="id">质量排期主键</param> 
        /// <returns></returns>
        public ReturnCode Delete(long id)
        {

            // Goes through the string overload, so the same plan check applies to a single id.
            return Delete(id.ToString());
            
        }

        /// <summary>
        /// 标记质量排期为已生成
        /// </summary>
        /// <returns></returns>
        public ReturnCode UpdateZT(string ids)
        {
            // For example, "3,'7'" becomes "3,7", and all matching schedules get IsCreate set to 1
            // in a single statement.
            ids = ToIdList(ids);
            ReturnCode rc = new ReturnCode();
            string sql = "update Quality_QualitySchdule set IsCreate=1 where ID in (" + ids + ")";

            rc = BelleRia.DataSource.Execute(sql, null);


            return rc;
        }

        /// <summary>
        /// 获取一个实体对象
        /// </summary>
        /// <param name="id">主键</param>
        /// <returns></returns>
        public QualitySchduleEntity GetEntity(long id)
        {
            // Rows[0] throws if no schedule has this id, so callers need an id that exists.
            DataTable dt = Get(id);
            return ConvertEntity(dt.Rows[0]);
        }

        /// <summary>
        /// 根据条件获取实体对象列表
        /// </summary>
        /// <param name="pageSize">每页显示的条数</param>
        /// <param name="currentPage">当前页</param>
        /// <param name="condition">查询条件</param>
        /// <param name="orderby">排序</param>
        /// <param name="totalCount">总条数</param>
        /// <returns></returns>
        public List<QualitySchduleEntity> GetListByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // The DataTable holds one page. totalCount is the figure the paging procedure reports
            // for all matching rows.
            DataTable dt = GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
            List<QualitySchduleEntity> lst = new List<QualitySchduleEntity>();
            QualitySchduleEntity qualitySchdule;
            foreach (DataRow dr in dt.Rows)
            {
                qualitySchdule = ConvertEntity(dr);
                lst.Add(qualitySchdule);
            }
            return lst;
        }

        /// <summary>
        /// 保存质量检查排期
        /// </summary>
        public ReturnCode Insert(Hashtable ht, out long id)
        {
            // Each Hashtable entry becomes one column and one value. Both builders are filled in
            // the same pass, so the column and value lists stay in the same order.
            IDictionaryEnumerator enu = ht.GetEnumerator();
            StringBuilder sbField = new StringBuilder();
            StringBuilder sbValue = new StringBuilder();
            StringBuilder sbSetValue = new StringBuilder();
            while (enu.MoveNext())
            {
                // Each key has its spaces removed and any ']' doubled, then is wrapped in brackets
                // as a column name.
                sbField.Append("[" + PublicFuction.CStrToSqlStr(enu.Key.ToString()).Replace(" ", "").Replace("]", "]]") + "],");
                // An empty string becomes SQL Null. Any other value is passed through CStrToSqlStr
                // and quoted as text.
                if (!enu.Value.ToString().Equals(""))
                {
                    sbValue.Append("'" + PublicFuction.CStrToSqlStr(enu.Value.ToString()) + "',");
                }
                else
                {
                    sbValue.Append("Null,");
                }
            }
            StringBuilder sb = new StringBuilder();
            if (sbField.Length > 0)
            {
                sb.AppendLine("Insert into Quality_QualitySchdule ");
                sb.AppendLine("(");
                // Substring drops the trailing comma left by the loop.
                sb.AppendLine(sbField.ToString().Substring(0, sbField.ToString().Length - 1));
                sb.AppendLine(")");
                sb.AppendLine("values");
                sb.AppendLine("(");
                sb.AppendLine(sbValue.ToString().Substring(0, sbValue.ToString().Length - 1));
                sb.AppendLine(")");
                // SCOPE_IDENTITY returns the identity value created by this insert, and that value
                // becomes the out id.
                sb.AppendLine("select SCOPE_IDENTITY()");
            }
            DataTable dt = new DataTable();
            ReturnCode rc = BelleRia.DataSource.Query(sb.ToString(), null, dt);
            // With no result row, id falls back to 0.
            id = dt.Rows.Count > 0 ? PublicFuction.CNullToInt64(dt.Rows[0][0]) : 0;

            return rc;

        }

        /// <summary>
        /// 保存质量检查排期
        /// </summary>
        public ReturnCode Update(Hashtable ht, long id)
        {
            // Builds "Update Quality_QualitySchdule Set [Key]='value',..." from the Hashtable and
            // limits it to the row with the given id.
            StringBuilder stb = new StringBuilder();
            IDictionaryEnumerator enu = ht.GetEnumerator();
            stb.AppendLine("Update Quality_QualitySchdule Set");
            // i only marks the first pass. The first column is written without a leading comma and
            // i moves to 2, after which every column is prefixed with one. For example, keys A and
            // B give "[A]='x',[B]=Null".
            int i = 1;
            while (enu.MoveNext())
            {
                if (i > 1)
                {
                    stb.Append(",");
                }
                else
                {
                    i++;
                }
                stb.Append("[" + enu.Key.ToString().Replace("]", "]]") + "]=");
                // Values that are empty or only whitespace become Null. Other values have single
                // quotes doubled and are written as quoted text.
                if (!enu.Value.ToString().Trim().Equals(""))
                {
                    stb.Append("'" + enu.Value.ToString().Replace("'", "''") + "'");
                }
                else
                {
                    stb.Append("Null");
                }

            }
         
            string errMsg = string.Empty;

            if (stb.Length > 0)
            {
                // The id is a long, so it goes into the WHERE clause as a plain number.
                stb.AppendLine(" where ID=" + id);
            }
            ReturnCode rc = BelleRia.DataSource.Execute(stb.ToString(), null);

            return rc;
        }
        /// <summary>
        /// 复制
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public ReturnCode Copy(long id,long year)
        {
            // Passes the source schedule, a year and the current user to the copy procedure, and
            // returns its ReturnCode unchanged.
            ParameterList prams = new ParameterList();
            prams.addParameter("@FromSchduleID", SqlDbType.BigInt, 8, id);
            prams.addParameter("@Year", SqlDbType.BigInt, 8, year);
            // The acting user is read from SystemUsers.UserID, not passed in by the caller.
            prams.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
            ReturnCode rc = DataSource.RunProc("Quality_QualitySchdule_Copy ", prams);
            return rc;
        }
        /// <summary>
        /// 获取质量排期未分配人员预警列表
        /// </summary>
        public DataTable GetNoneUserWarnByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // Uses the same paging contract as GetByQuery. The first result table is the page and
            // the second holds the total.
            ParameterList prams = new ParameterList();
            prams.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            prams.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            prams.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            prams.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("Quality_QualitySchdule_GetNoneUserWarnByQuery", prams, ds);
            // Assumes the procedure returns a second table with at least one row.
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }
        /// <summary>
        /// 批量自动生成任务
        /// </summary>
        /// <returns></returns>
        public ReturnCode GenerateTask(string SchduleIDs)
        {
            ParameterList prams = new ParameterList();
            // The id string is handed to the procedure unchanged. Unlike the delete methods, it
            // does not go through ToIdList.
            prams.addParameter("@SchduleIDs", SqlDbType.VarChar, 0, SchduleIDs);
            ReturnCode rc = DataSource.RunProc("Quality_QualityTask_AutoGenerate", prams);
            return rc;
        }
        public DataTable GetHXMode()
        {
            // Returns every System_ParamValue row matching this fixed filter, so an empty table
            // means no such row exists.
            string sql = @"select * from System_ParamValue with(nolock) where ParamTypeID='30551210' and ParamValueID=1 and ParamValue='1'";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }
        #region 私有方法

        /// <summary>
        /// Splits on commas, trims spaces and single quotes from each part, and keeps only the
        /// parts that parse as long. For example, " 5,'6',abc" becomes "5,6".
        /// </summary>
        private static string ToIdList(string ids)
        {
            List<string> list = new List<string>();
            if (!string.IsNullOrEmpty(ids))
            {
                foreach (string part in ids.Split(','))
                {
                    long value;
                    if (long.TryParse(part.Trim().Trim('\''), out value))
                    {
                        list.Add(value.ToString());
                    }
                }
            }
            // When no part parses, the result is "NULL", so "in (NULL)" matches no rows.
            return list.Count > 0 ? string.Join(",", list.ToArray()) : "NULL";
        }

        /// <summary>
        /// Loads one schedule together with names joined from departments, users, houses and check
        /// standards. The left joins keep the schedule row even when a linked row is missing.
        /// </summary>
        private DataTable Get(long id)
        {
            StringBuilder stb = new StringBuilder();
            stb.AppendLine(@"select a.*,a2.DepartmentName as DepartmentName,a9.UserName as SchduleUserName,a11.UserName as CreateUserName,a13.UserName as UpdateUserName,b.HouseName,c.Name StandardName from Quality_QualitySchdule a with(nolock) ");
            stb.AppendLine(@"          left join CRM_HouseInfo b with(nolock) on A.PrecinctID=b.ID ");
            stb.AppendLine(@"          left join System_Department a2 with(nolock) on a.DepartmentID=a2.DepartmentID ");
            stb.AppendLine(@"          left join System_Users a9 with(nolock) on a.SchduleUserID=a9.UserID ");
            stb.AppendLine(@"          left join System_Users a11 with(nolock) on a.CreateUserID=a11.UserID ");
            stb.AppendLine(@"          left join System_Users a13 with(nolock) on a.UpdateUserID=a13.UserID ");
            stb.AppendLine(@"          left join Quality_QualityCheckStandard c with(nolock) on c.ID=A.StandardID ");
            // The id is a long, so it goes into the text as a plain number.
            stb.AppendLine("where a.Id=" + id);
            DataTable dt = new DataTable();
            DataSource.Query(stb.ToString(), null, dt);
            return dt;
        }

        /// <summary>
        /// 转换实体
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        private QualitySchduleEntity ConvertEntity(DataRow dr)
        {
            // A database null turns into "" through ToString(). Each "" check leaves that property
            // at its default instead of letting Parse throw.
            QualitySchduleEntity qualitySchdule = new QualitySchduleEntity();
            if (dr["ID"].ToString() != "")
            {
                qualitySchdule.ID = Int64.Parse(dr["ID"].ToString());
            }
            if (dr["StandardID"].ToString() != "")
            {
                qualitySchdule.StandardID = Int64.Parse(dr["StandardID"].ToString());
            }
            if (dr["PrecinctID"].ToString() != "")
            {
                qualitySchdule.PrecinctID = Int64.Parse(dr["PrecinctID"].ToString());
            }
            qualitySchdule.DepartmentID = dr["DepartmentID"].ToString();
            qualitySchdule.DepartmentName = dr["DepartmentName"].ToString();
            qualitySchdule.SchduleName = dr["SchduleName"].ToString();
            if (dr["CheckLayer"].ToString() != "")
            {
                qualitySchdule.CheckLayer = Byte.Parse(dr["CheckLayer"].ToString());
            }
            if (dr["StartDate"].ToString() != "")
            {
                qualitySchdule.StartDate = DateTime.Parse(dr["StartDate"].ToString());
            }
            if (dr["EndDate"].ToString() != "")
            {
                qualitySchdule.EndDate = DateTime.Parse(dr["EndDate"].ToString());
            }
            if (dr["SchduleMonth"].ToString() != "")
            {
                qualitySchdule.SchduleMonth = DateTime.Parse(dr["SchduleMonth"].ToString());
            }
            if (dr["SchduleDate"].ToString() != "")
            {
                qualitySchdule.SchduleDate = DateTime.Parse(dr["SchduleDate"].ToString());
            }
            if (dr["SchduleUserID"].ToString() != "")
            {
                qualitySchdule.SchduleUserID = Int64.Parse(dr["SchduleUserID"].ToString());
            }
            qualitySchdule.SchduleUserName = dr["SchduleUserName"].ToString();
            qualitySchdule.Remark = dr["Remark"].ToString();
            if (dr["CreateUserID"].ToString() != "")
            {
                qualitySchdule.CreateUserID = Int64.Parse(dr["CreateUserID"].ToString());
            }
            qualitySchdule.CreateUserName = dr["CreateUserName"].ToString();
            if (dr["CreateDate"].ToString() != "")
            {
                qualitySchdule.CreateDate = DateTime.Parse(dr["CreateDate"].ToString());
            }
            if (dr["UpdateUserID"].ToString() != "")
            {
                qualitySchdule.UpdateUserID = Int64.Parse(dr["UpdateUserID"].ToString());
            }
            qualitySchdule.UpdateUserName = dr["UpdateUserName"].ToString();
            if (dr["UpdateDate"].ToString() != "")
            {
                qualitySchdule.UpdateDate = DateTime.Parse(dr["UpdateDate"].ToString());
            }

            // HouseName, StandardName and ScheduleScaleName are read only when their columns
            // exist, so rows from result sets without those joined columns still convert.
            if (dr.Table.Columns.Contains("HouseName") && dr["HouseName"] != null)
            {
                qualitySchdule.HouseName = dr["HouseName"].ToString();
            }
            if (dr.Table.Columns.Contains("StandardName") && dr["StandardName"] != null)
            {
                qualitySchdule.StandardName = dr["StandardName"].ToString();
            }
            if (dr["IsCreate"].ToString() != "")
            {
                qualitySchdule.IsCreate = Byte.Parse(dr["IsCreate"].ToString());
            }
            
            qualitySchdule.SchduleRule = dr["SchduleRule"].ToString();
            // An empty ScheduleScale leaves the property at its default.
            if (dr["ScheduleScale"] != null && dr["ScheduleScale"].ToString() != "")
            {
                qualitySchdule.ScheduleScale = Int32.Parse(dr["ScheduleScale"].ToString());
            }
            if (dr.Table.Columns.Contains("ScheduleScaleName"))
            {
                qualitySchdule.ScheduleScaleName = dr["ScheduleScaleName"].ToString();
            }
            return qualitySchdule;
        }

        /// <summary>
        /// 根据条件获取质量排期列表
        /// </summary>
        /// <param name="pageSize">每页显示的条数</param>
        /// <param name="currentPage">当前页</param>
        /// <param name="condition">查询条件</param>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // @PageIndex takes currentPage unchanged, so its numbering is whatever the procedure
            // expects.
            ParameterList prams = new ParameterList();
            prams.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            prams.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            prams.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            prams.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("Quality_QualitySchdule_GetByQuery", prams, ds);
            // The total count is read from the first cell of the second result table.
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        /// <summary>
        /// 根据条件获取质量排期列表
        /// </summary>
        /// <param name="pageSize">每页显示的条数</param>
        /// <param name="currentPage">当前页</param>
        /// <param name="condition">查询条件</param>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            // Runs the full paged query and discards the total count.
            int totalCount = 0;
            return GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
        }

        /// <summary>
        /// 根据条件查询质量排期数据条数
        /// </summary>
        /// <param name="condition">查询条件</param>
        private int GetByQueryCount(string condition)
        {
            // Returns the count that the count procedure puts in its first result cell.
            ParameterList prams = new ParameterList();
            prams.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("Quality_QualitySchdule_GetByQueryCount", prams, ds);
            return PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
        }

        #endregion
    }
}
