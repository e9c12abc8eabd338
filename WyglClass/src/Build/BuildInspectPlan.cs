/*
 * Reads and writes building inspection plans in the Wygl_Build_BuildInspectPlan table, which the
 * constructor hands to BusinessBase. Reads either call stored procedures or run SQL text through
 * DataSource.Query. Inserts go through the Wygl_Build_BuildInspectPlan_Insert procedure or through
 * INSERT text that add builds. The single-row delete and the update fill the instance's shared
 * Parameters list and then call submit. The current session user is written as creator or updater.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using BelleRia;
using BelleRia.Ado;
using BelleRia.Base;

namespace WyglClass.Build
{
    /// <summary>
    /// 计划、问题单表(建筑物）
    /// </summary>
    public class BuildInspectPlan : BelleRia.BusinessBase
    {
        /// <summary>
        /// The table name passed here is what TableName returns in the SQL below and what submit
        /// acts on.
        /// </summary>
        public BuildInspectPlan()
            : base("Wygl_Build_BuildInspectPlan")
        {
        }

        /// <summary>
        /// 根据条件查询计划数据
        /// </summary>
        public DataTable SearchDataByCondition(string whereCondition, int pageIndex, int pageSize, out int totalCount)
        {
            ParameterList para = new ParameterList();
            para.addParameter("@WhereCondition", System.Data.SqlDbType.NVarChar, -1, whereCondition);
            para.addParameter("@PageIndex", System.Data.SqlDbType.Int, 4, pageIndex);
            para.addParameter("@PageSize", System.Data.SqlDbType.Int, 4, pageSize);
            para.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, SystemUsers.UserID);
            DataTable dt = new DataTable();
            ReturnCode result = BelleRia.DataSource.RunProc("Wygl_Build_SelectInspectPlanByCondition", para, dt);
            // The procedure's return code is used as the total row count for paging rather than as
            // a status, while dt holds only the requested page.
            totalCount = result.Code;
            return dt;
        }

        public DataTable queryAll()
        {
            // There is no WHERE clause, so every plan row is returned, ordered by ID.
            string sb = " Select * from " + this.TableName + "   ORDER BY ID ";
            DataTable table = new DataTable();
            DataSource.Query(sb,null,table);
            return table;
        }

        /// <summary>
        /// 根据buildID查询计划数据
        /// </summary>
        /// <param name="buildID"></param>
        /// <returns></returns>
        public DataTable GetDataByBuildID(string buildID)
        {
            string sb = "SELECT * FROM " + this.TableName + " WHERE BuildID=@BuildID";
            ParameterList para = new ParameterList();
            // buildID is sent as a query parameter rather than joined into the SQL text.
            para.addParameter("@BuildID", buildID);
            DataTable table = new DataTable();
            DataSource.Query(sb, para, table);
            sb = null;
            return table;
        }

        /// <summary>
        /// 单个记录(计划或检查单)
        /// </summary>
        /// <param name="planID"></param>
        /// <returns></returns>
        public DataTable GetDataByID(long planID)
        {
            // The left joins keep the plan row even when no user or building matches; UserName and
            // BuildName are then null.
            string sb = string.Format(@"Select A.[ID],A.[BuildID],[PlanDate],[PlanStatus],[CycleTypeID],[CheckItemCount],[CompleteCount],[OpEndTime],[OpUserID],U.[UserName],E.[BuildName],A.UnFinishReason
	FROM Wygl_Build_BuildInspectPlan A with(nolock)
	Left Join System_Users U with(nolock) On A.OpUserID=U.UserID
	Left Join Wygl_Build_Build E with(nolock) ON A.BuildID=E.ID
	where A.ID={0}",
            planID);
            DataTable table = new DataTable();
            DataSource.Query(sb, null, table);
            sb = null;
            return table;
        }


        /// <summary>
        /// 根据ID范围查询
        /// </summary>
        /// <returns></returns>
        public DataTable GetDataByIdList(string[] IdList)
        {
            DataTable table = new DataTable();
            if (IdList != null && IdList.Length > 0)
            {
                string strWhere = "";
                foreach (var strId in IdList)
                {
                    // Entries that fail Util.IsNumeric are dropped. For example, {"5", "x", "7"}
                    // builds "5,7,", and once the trailing comma is removed the query uses ID IN
                    // (5,7).
                    if (Util.IsNumeric(strId))
                        strWhere += strId + ",";
                }
                if (strWhere.Length > 0)
                {
                    strWhere = strWhere.Remove(strWhere.Length - 1);

                    string sb = "SELECT * FROM " + this.TableName + " with(nolock) WHERE ID IN (" + strWhere + ")";
                    DataSource.Query(sb, null, table);
                }


            }
            // A null or empty list, or one with no numeric entries, returns an empty table without
            // querying.
            return table;
        }

        #region Add
        /// <summary>
        /// 批量添加 
        /// </summary>
        /// <param name="BuildID">楼栋ID</param>
        /// <param name="PlanDate">计划日期</param>
        /// <param name="PlanStatus">计划状态 0:未执行 1:执行中 2:已执行</param>
        /// <param name="CycleTypeID">使用存储过程：周期类型ID 0:每天 1:每周 2:每月 3:每季度 4:每半年 5:每年 6:每两年 7:每三年 8:每五年</param>

        public ReturnCode AddByProcedure(string BuildID, string PlanDate, byte PlanStatus, byte firstHalf, byte SecondHalf, byte CycleTypeID)
        {
            // Parameters belongs to the instance and is shared with add, update and delete, so it
            // is cleared before use and again after the call.
            this.Parameters.clare();
            this.Parameters.addParameter("@BuildID", System.Data.SqlDbType.BigInt, 8, BuildID);
            // An empty PlanDate is passed as DBNull rather than as an empty string.
            if (!string.IsNullOrEmpty(PlanDate))
                this.Parameters.addParameter("@PlanDate", PlanDate);
            else
                this.Parameters.addParameter(new System.Data.SqlClient.SqlParameter("@PlanDate", System.DBNull.Value));
            this.Parameters.addParameter("@PlanStatus", System.Data.SqlDbType.TinyInt, 1, PlanStatus);

            this.Parameters.addParameter("@firstHalf", System.Data.SqlDbType.TinyInt, 1, firstHalf);
            this.Parameters.addParameter("@SecondHalf", System.Data.SqlDbType.TinyInt, 1, SecondHalf);

            this.Parameters.addParameter("@CycleTypeID", System.Data.SqlDbType.TinyInt, 1, CycleTypeID);
            // Requires a current HTTP session holding UserID; the value is sent as text.
            this.Parameters.addParameter("@CreateUserID", System.Web.HttpContext.Current.Session["UserID"].ToString());
            ReturnCode k = BelleRia.DataSource.RunProc("Wygl_Build_BuildInspectPlan_Insert", this.Parameters);
            this.Parameters.clare();
            return k;
        }
        public int add(string BuildID, string PlanDate, string PlanStatus, string CycleTypeID)
        {
            // Passes null for the six optional values. The counts and rate then default to "0",
            // and the operation columns are left out of the INSERT.
            return add(BuildID, PlanDate, PlanStatus, CycleTypeID, null, null, null, null, null, null);
        }
        public int add(string BuildID, string PlanDate, string PlanStatus, string CycleTypeID, string CheckItemCount, string CompleteCount, string CompleteRate, string OpStartTime, string OpEndTime, string OpUserID)
        {
            // The column list and the VALUES list are built side by side; every optional column
            // appended to one is appended to the other in the same position.
            StringBuilder strFields = new StringBuilder("INSERT INTO " + this.TableName + " ( BuildID, PlanDate, PlanStatus, CycleTypeID, CheckItemCount, CompleteCount, CompleteRate");
            StringBuilder strValue = new StringBuilder(" VALUES ( @BuildID, @PlanDate, @PlanStatus, @CycleTypeID, @CheckItemCount, @CompleteCount, @CompleteRate");
            this.Parameters.clare();
            // Each required field has its own return code. -11 means a bad BuildID (empty, not
            // numeric, or "0"), -12 an empty PlanDate, -13 a PlanStatus other than "0", "1" or
            // "2", and -14 a CycleTypeID that is empty or not numeric. The first failing check
            // returns before any SQL runs.
            if (!string.IsNullOrEmpty(BuildID) && Util.IsNumeric(BuildID) && !"0".Equals(BuildID))
                this.Parameters.addParameter("@BuildID", BuildID);
            else
                return -11;
            if (!string.IsNullOrEmpty(PlanDate))
                this.Parameters.addParameter("@PlanDate", System.Data.SqlDbType.DateTime, 8, PlanDate);
            else
                return -12;
            if (!string.IsNullOrEmpty(PlanStatus))
            {
                if ("0".Equals(PlanStatus) || "1".Equals(PlanStatus) || "2".Equals(PlanStatus))
                    this.Parameters.addParameter("@PlanStatus", PlanStatus);
                else
                    return -13;
            }
            else
                return -13;
            if (!string.IsNullOrEmpty(CycleTypeID) && Util.IsNumeric(CycleTypeID))
            {
                int ctid = Convert.ToInt32(CycleTypeID);
                // Only values 0 to 8 are added, matching the nine cycle types listed on
                // AddByProcedure.
                if (ctid >= 0 && ctid < 9)
                    this.Parameters.addParameter("@CycleTypeID", CycleTypeID);
            }
            else
                return -14;
            // Missing or non-numeric counts and rate are stored as "0" rather than left out,
            // because these three columns are always in the statement.
            if (!string.IsNullOrEmpty(CheckItemCount) && Util.IsNumeric(CheckItemCount))
                this.Parameters.addParameter("@CheckItemCount", CheckItemCount);
            else
                this.Parameters.addParameter("@CheckItemCount", "0");
            if (!string.IsNullOrEmpty(CompleteCount) && Util.IsNumeric(CompleteCount))
                this.Parameters.addParameter("@CompleteCount", CompleteCount);
            else
                this.Parameters.addParameter("@CompleteCount", "0");
            if (!string.IsNullOrEmpty(CompleteRate) && Util.IsNumeric(CompleteRate))
                this.Parameters.addParameter("@CompleteRate", CompleteRate);
            else
                this.Parameters.addParameter("@CompleteRate", "0");
            // Operation start and end times join the statement only when given, and are sent as
            // DateTime parameters.
            if (!string.IsNullOrEmpty(OpStartTime))
            {
                strFields.Append(", OpStartTime");
                strValue.Append(", @OpStartTime");
                this.Parameters.addParameter("@OpStartTime", System.Data.SqlDbType.DateTime, 8, OpStartTime);
            }
            if (!string.IsNullOrEmpty(OpEndTime))
            {
                strFields.Append(", OpEndTime");
                strValue.Append(", @OpEndTime");
                this.Parameters.addParameter("@OpEndTime", System.Data.SqlDbType.DateTime, 8, OpEndTime);
            }
            // An OpUserID of "0" is treated the same as an absent one, so the column is omitted.
            if (!string.IsNullOrEmpty(OpUserID) && Util.IsNumeric(OpUserID) && !"0".Equals(OpUserID))
            {
                strFields.Append(", OpUserID");
                strValue.Append(", @OpUserID");
                this.Parameters.addParameter("@OpUserID", OpUserID);
            }
            strFields.Append(", CreateUserID");
            strValue.Append(", @CreateUserID");
            // CreateUserID comes from the session, so add needs a current HTTP request whose
            // session holds UserID.
            this.Parameters.addParameter("@CreateUserID", System.Web.HttpContext.Current.Session["UserID"].ToString());
            strFields.Append(", UpdateUserID");
            strValue.Append(", @UpdateUserID");
            // A new row starts with UpdateUserID 0.
            this.Parameters.addParameter("@UpdateUserID", "0");
            strFields.Append(") ");
            // SCOPE_IDENTITY() runs in the same batch and returns the new row's ID. That value is
            // read from the first cell below and converted by CNullToInt.
            strValue.Append("); SELECT SCOPE_IDENTITY()");

            DataTable retTable = new DataTable();
            ReturnCode retCode = BelleRia.DataSource.Query(strFields.ToString() + strValue.ToString(), this.Parameters, retTable);
            return BelleRia.Base.PublicFuction.CNullToInt(retTable.Rows[0][0]);
        }
        #endregion Add

        #region Delete
        /// <summary>
        /// 删除一条计划
        /// </summary>
        public int delete(long checkItemID)
        {
            // The ID condition is added to Parameters, and submit runs a delete on the table given
            // in the constructor.
            this.Parameters.addConditions("WHERE", "ID=" + checkItemID);
            return this.submit(BusinessBase.OperatorType.Delete);
        }
        /// <summary>
        /// 批量删除计划单
        /// </summary>
        /// <param name="checkIDList">计划单id列表</param>
        /// <param name="reason">作废原因</param>
        /// <returns></returns>
        public ReturnCode delete(string[] checkIDList, string reason)
        {
            ReturnCode result = new ReturnCode();
            if (checkIDList != null && checkIDList.Length > 0)
            {
                StringBuilder sb = new StringBuilder();
                foreach (string id in checkIDList)
                {
                    // IDs are joined with commas; for example, {"3", "8"} gives "3,8" once the
                    // trailing comma is removed below.
                    sb.AppendFormat("{0},", id);
                }
                if (sb.Length > 0)
                {
                    ParameterList para = new ParameterList();
                    para.addParameter("@OpMsg", System.Data.SqlDbType.NVarChar, 50);
                    para.addParameter("@IDS", System.Data.SqlDbType.NVarChar, 1000, sb.Remove(sb.Length - 1, 1).ToString());
                    para.addParameter("@kind", System.Data.SqlDbType.Int, 0, WyglClass.Tenement.PlanKind.Build);
                    para.addParameter("@userid", System.Data.SqlDbType.BigInt, 8, SystemUsers.UserID);
                    para.addParameter("@reason", System.Data.SqlDbType.VarChar, 200, reason);
                    result = DataSource.RunProc("Wygl_Build_BuildInspectPlan_Delete", para);
                    // @OpMsg was added first, so parameter 0 holds the procedure's message, which
                    // replaces Summary whatever the code.
                    result.Summary = para.getParameter(0).Value.ToString();
                    para.clare();
                    para = null;
                }
            }
            // A null or empty list returns a default ReturnCode without calling the procedure.
            return result;
        }

        #endregion Delete

        #region Update
        /// <summary>
        /// 修改一条计划
        /// </summary>
        public int update(string BuildID, string PlanDate, string PlanStatus, string CycleTypeID, string CheckItemCount, string CompleteCount, string CompleteRate, string OpStartTime, string OpEndTime, string OpUserID, long id)
        {
            // Only fields that are given and pass the checks are added, so blank ones are not part
            // of the update.
            this.Parameters.clare();
            if (!string.IsNullOrEmpty(BuildID) && Util.IsNumeric(BuildID) && !"0".Equals(BuildID))
                this.Parameters.addParameter("BuildID", BuildID);
            if (!string.IsNullOrEmpty(PlanDate))
                this.Parameters.addParameter("PlanDate", System.Data.SqlDbType.DateTime, 8, PlanDate);
            // An invalid PlanStatus is the only value that aborts the update, returning -13; other
            // invalid values are simply skipped.
            if (!string.IsNullOrEmpty(PlanStatus))
            {
                if ("0".Equals(PlanStatus) || "1".Equals(PlanStatus) || "2".Equals(PlanStatus))
                    this.Parameters.addParameter("PlanStatus", PlanStatus);
                else
                    return -13;
            }
            if (!string.IsNullOrEmpty(CycleTypeID) && Util.IsNumeric(CycleTypeID))
            {
                int ctid = Convert.ToInt32(CycleTypeID);
                if (ctid >= 0 && ctid < 9)
                    this.Parameters.addParameter("CycleTypeID", CycleTypeID);
            }
            if (!string.IsNullOrEmpty(CheckItemCount) && Util.IsNumeric(CheckItemCount))
                this.Parameters.addParameter("CheckItemCount", CheckItemCount);
            if (!string.IsNullOrEmpty(CompleteCount) && Util.IsNumeric(CompleteCount))
                this.Parameters.addParameter("CompleteCount", CompleteCount);
            if (!string.IsNullOrEmpty(CompleteRate) && Util.IsNumeric(CompleteRate))
                this.Parameters.addParameter("CompleteRate", CompleteRate);
            if (!string.IsNullOrEmpty(OpStartTime))
                this.Parameters.addParameter("OpStartTime", System.Data.SqlDbType.DateTime, 8, OpStartTime);
            if (!string.IsNullOrEmpty(OpEndTime))
                this.Parameters.addParameter("OpEndTime", System.Data.SqlDbType.DateTime, 8, OpEndTime);
            if (!string.IsNullOrEmpty(OpUserID) && Util.IsNumeric(OpUserID) && !"0".Equals(OpUserID))
                this.Parameters.addParameter("OpUserID", OpUserID);
            // If no field qualified, nothing is submitted and 0 is returned. Otherwise the
            // updater, UpdateDate and the ID condition are added before submit.
            if (this.Parameters.ParametersCount > 0)
            {
                this.Parameters.addParameter("UpdateUserID", System.Web.HttpContext.Current.Session["UserID"].ToString());
                this.Parameters.addParameter("UpdateDate", "getdate()");
                this.Parameters.addConditions("AND", "ID=" + System.Convert.ToString(id));
                return this.submit(BusinessBase.OperatorType.Update);
            }
            else
                return 0;
        }


        #endregion Update
    }
}
