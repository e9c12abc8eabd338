/*
 * Manages equipment inspection-plan rows in Wygl_Equip_EquipInspectPlan through a base class built
 * with that table name, which supplies TableName, the shared Parameters list and submit.
 * Single-record and list lookups build SQL text, while the paged search, the procedure insert and
 * the batch delete call stored procedures. add and update check string inputs field by field and
 * return negative codes for rejected values: -11 for equipment, -12 for date, -13 for status and
 * -14 for cycle type. add inserts through a parameterized statement and returns the new ID, while
 * update fills Parameters and hands them to submit.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using BelleRia;
using BelleRia.Base;
using WyglClass.Tenement;
using System.Web;

namespace WyglClass.Equip
{
    /// <summary>
    /// 名 称:设备巡检计划（管理设备巡检）
    /// 功 能:设备巡检计划（管理设备巡检）封装类
    /// 说 明:无
    /// </summary>
    public class EquipInspectPlan : BelleRia.BusinessBase
    {
        /// <summary>
        /// 构造方法
        /// </summary>
        public EquipInspectPlan()
            : base("Wygl_Equip_EquipInspectPlan")
        { }

        /// <summary>
        /// 设备巡检 根据条件查找记录
        /// </summary>
        /// <param name="whereCondition">筛选条件</param>
        /// <param name="pageIndex">当前页数</param>
        /// <param name="pageSize">每页显示的条数</param>
        /// <param name="totalCount">输出参数 行数</param>
        /// <returns>查询结果以DataTable的形式返回</returns>
        public DataTable SearchDataByCondition(string whereCondition, int pageIndex, int pageSize, out int totalCount)
        {
            ParameterList pList = new ParameterList();
            // Size -1 sends the filter as NVarChar(max).
            pList.addParameter("@WhereCondition", SqlDbType.NVarChar, -1, whereCondition);
            pList.addParameter("@PageIndex", SqlDbType.Int, sizeof(int), pageIndex);
            pList.addParameter("@PageSize", SqlDbType.Int, sizeof(int), pageSize);
            DataTable dtResult = new DataTable();//返回结果集
            ReturnCode code = BelleRia.DataSource.RunProc("Wygl_Equip_SelectInspectPlanByCondition", pList, dtResult);

            // The total row count is the procedure's return code, not a value from the result
            // table.
            totalCount = code.Code;
            return dtResult;
        }

        /// <summary>
        /// 设备巡检 查询全部数据
        /// </summary>
        /// <returns>查询结果以DataTable的形式返回</returns>
        public DataTable queryAll()
        {
            // TableName is the name given to the base constructor, so this reads the whole plan
            // table in ID order.
            string s = " Select * from " + TableName + "   ORDER BY ID ";
            DataTable dt = new DataTable();
            BelleRia.DataSource.Query(s, null, dt);
            return dt;
        }

        /// <summary>
        /// 设备巡检 查询设备id 的所有数据
        /// </summary>
        /// <param name="equipID">设备id</param>
        /// <returns></returns>
        public DataTable GetDataByEquipID(string equipID)
        {
            // Single quotes are doubled inside the literal. A null equipID concatenates as empty
            // text, giving EquipID=''.
            string s = "SELECT * FROM " + TableName + " WHERE EquipID='" + (equipID == null ? null : equipID.Replace("'", "''")) + "'";
            DataTable dt = new DataTable();
            BelleRia.DataSource.Query(s, null, dt);
            s = null;
            return dt;
        }
        /// <summary>
        /// 设备巡检 根据巡检计划ID查询巡检单数据
        /// </summary>
        /// <param name="planID">任务ID</param>
        /// <returns></returns>
        public DataTable GetDataByID(Int64 planID)
        {
            // The left joins add the operator's UserName and the EquipName without dropping plans
            // that lack either one.
            string s = @"Select A.[ID],A.[EquipID],[PlanDate],[PlanStatus],[CycleTypeID],[CheckItemCount],[CompleteCount],[OpEndTime],[OpUserID],U.[UserName],E.[EquipName]
	FROM Wygl_Equip_EquipInspectPlan A with(nolock)
	Left Join System_Users U with(nolock) On A.OpUserID=U.UserID
	Left Join Wygl_Equip_Equip E with(nolock) ON A.EquipID=E.ID
	where A.ID=" + planID.ToString();
            DataTable dt = new DataTable();
            BelleRia.DataSource.Query(s, null, dt);
            s = null;
            return dt;
        }

        /// <summary>
        /// 设备巡检 根据ID列表查询数据
        /// </summary>
        /// <param name="IdList">ID列表</param>
        /// <returns></returns>
        public DataTable GetDataByIdList(string[] IdList)
        {
            DataTable dt = new DataTable();
            // A null or empty list returns an empty DataTable without querying.
            if (IdList != null && IdList.Length > 0)
            {
                string idStr = "";
                foreach (string ID in IdList)
                {
                    long idValue;
                    // Entries that do not parse as long are skipped, e.g. {"5","x","7"} builds
                    // "5,7,". If none parse, no query runs.
                    if (long.TryParse(ID, out idValue)) idStr = idStr + idValue + ",";
                }
                if (idStr.Length > 0)
                {
                    // Removes the trailing comma, so "5,7," becomes "5,7" for the IN list.
                    idStr = idStr.Remove(idStr.Length - 1);
                    string s = "SELECT * FROM " + TableName + " with(nolock) WHERE ID IN (" + idStr + ")";
                    BelleRia.DataSource.Query(s, null, dt);
                }
            }
            return dt;
        }

        /// <summary>
        /// 设备巡检 添加记录 存储过程用
        /// </summary>
        /// <returns></returns>
        public ReturnCode AddByProcedure(string EquipID, string PlanDate, byte PlanStatus,byte firstHalf,byte SecondHalf, byte CycleTypeID)
        {
            Parameters.clare();
            // The equipment ID arrives as a string but is declared as BigInt.
            Parameters.addParameter("@EquipID", SqlDbType.BigInt, 8, EquipID);
            // An empty PlanDate is sent as DBNull rather than as an empty string.
            if (!string.IsNullOrEmpty(PlanDate)) Parameters.addParameter("@PlanDate", PlanDate); else Parameters.addParameter(new SqlParameter("@PlanDate", System.DBNull.Value));
            Parameters.addParameter("@PlanStatus", SqlDbType.TinyInt, 1, PlanStatus);
            Parameters.addParameter("@firstHalf", SqlDbType.TinyInt, 1, firstHalf);
            Parameters.addParameter("@SecondHalf", SqlDbType.TinyInt, 1, SecondHalf);
            Parameters.addParameter("@CycleTypeID", SqlDbType.TinyInt, 1, CycleTypeID);
            // The creator is taken from the session, so this needs an active request with UserID
            // set.
            Parameters.addParameter("@CreateUserID", HttpContext.Current.Session["UserID"].ToString());
            ReturnCode returncode = BelleRia.DataSource.RunProc("Wygl_Equip_EquipInspectPlan_Insert", Parameters);
            Parameters.clare();
            return returncode;
        }
        /// <summary>
        /// 设备巡检 添加记录
        /// </summary>
        /// <returns></returns>
        public int add(string EquipID, string PlanDate, string PlanStatus, string CycleTypeID)
        {
            // Passes null for every optional field, so the three counts are stored as "0" and the
            // optional time and operator columns are left out.
            return add(EquipID, PlanDate, PlanStatus, CycleTypeID, null, null, null, null, null, null);
        }
        /// <summary>
        /// 设备巡检 添加记录
        /// </summary>
        /// <returns></returns>
        public int add(string EquipID, string PlanDate, string PlanStatus, string CycleTypeID, string CheckItemCount, string CompleteCount, string CompleteRate, string OpStartTime, string OpEndTime, string OpUserID)
        {
            // insertFields and insertValues grow in step: each optional column appended later adds
            // a name to the first builder and its @parameter to the second, so the two lists keep
            // the same order.
            StringBuilder insertFields = new StringBuilder("INSERT INTO " + TableName + " ( EquipID, PlanDate, PlanStatus, CycleTypeID, CheckItemCount, CompleteCount, CompleteRate");
            StringBuilder insertValues = new StringBuilder(" VALUES ( @EquipID, @PlanDate, @PlanStatus, @CycleTypeID, @CheckItemCount, @CompleteCount, @CompleteRate");
            Parameters.clare();
            // EquipID must be non-empty, numeric and not "0"; otherwise the call returns -11
            // before any insert.
            if (!string.IsNullOrEmpty(EquipID) && Util.IsNumeric(EquipID) && !"0".Equals(EquipID)) Parameters.addParameter("@EquipID", EquipID); else return -11;
            if (!string.IsNullOrEmpty(PlanDate)) Parameters.addParameter("@PlanDate", SqlDbType.DateTime, 8, PlanDate); else return -12;
            if (!string.IsNullOrEmpty(PlanStatus))
            {
                // Only the status values "0", "1" and "2" are accepted; anything else, including
                // empty, returns -13.
                if ("0".Equals(PlanStatus) || "1".Equals(PlanStatus) || "2".Equals(PlanStatus)) Parameters.addParameter("@PlanStatus", PlanStatus); else return -13;
            }
            else return -13;
            int cycleTypeID = 0;
            // An empty or non-numeric cycle type returns -14; numeric values 0 through 8 are
            // bound.
            if (!string.IsNullOrEmpty(CycleTypeID) && Util.IsNumeric(CycleTypeID))
            {
                cycleTypeID = Convert.ToInt32(CycleTypeID);
                if (cycleTypeID >= 0 && cycleTypeID < 9) Parameters.addParameter("@CycleTypeID", CycleTypeID);
            }
            else return -14;
            // Missing or non-numeric counts and rate are stored as "0".
            if (!string.IsNullOrEmpty(CheckItemCount) && Util.IsNumeric(CheckItemCount)) Parameters.addParameter("@CheckItemCount", CheckItemCount);
            else Parameters.addParameter("@CheckItemCount", "0");
            if (!string.IsNullOrEmpty(CompleteCount) && Util.IsNumeric(CompleteCount)) Parameters.addParameter("@CompleteCount", CompleteCount);
            else Parameters.addParameter("@CompleteCount", "0");
            if (!string.IsNullOrEmpty(CompleteRate) && Util.IsNumeric(CompleteRate)) Parameters.addParameter("@CompleteRate", CompleteRate);
            else Parameters.addParameter("@CompleteRate", "0");
            // Optional columns are added only when a value is given, so absent times and operators
            // take the column's database default.
            if (!string.IsNullOrEmpty(OpStartTime))
            {
                insertFields.Append(", OpStartTime");
                insertValues.Append(", @OpStartTime");
                Parameters.addParameter("@OpStartTime", SqlDbType.DateTime, 8, OpStartTime);
            }
            if (!string.IsNullOrEmpty(OpEndTime))
            {
                insertFields.Append(", OpEndTime");
                insertValues.Append(", @OpEndTime");
                Parameters.addParameter("@OpEndTime", SqlDbType.DateTime, 8, OpEndTime);
            }
            if (!string.IsNullOrEmpty(OpUserID) && Util.IsNumeric(OpUserID) && !"0".Equals(OpUserID))
            {
                insertFields.Append(", OpUserID");
                insertValues.Append(", @OpUserID");
                Parameters.addParameter("@OpUserID", OpUserID);
            }
            // CreateUserID is the session user, and UpdateUserID is set to "0" on insert.
            insertFields.Append(", CreateUserID");
            insertValues.Append(", @CreateUserID");
            Parameters.addParameter("@CreateUserID", HttpContext.Current.Session["UserID"].ToString());
            insertFields.Append(", UpdateUserID");
            insertValues.Append(", @UpdateUserID");
            Parameters.addParameter("@UpdateUserID", "0");
            insertFields.Append(") ");
            // The identity query makes the first cell of dtTable the new plan's ID, which is
            // returned as an int.
            insertValues.Append("); SELECT SCOPE_IDENTITY()");
            DataTable dtTable = new DataTable();
            ReturnCode returncode = DataSource.Query(insertFields.ToString() + insertValues.ToString(), Parameters, dtTable);
            return PublicFuction.CNullToInt(dtTable.Rows[0][0]);
        }

        /// <summary>
        /// 设备巡检 删除记录
        /// </summary>
        /// <param name="checkItemID">巡检任务ID</param>
        /// <returns></returns>
        public int delete(long checkItemID)
        {
            // Deletes the single plan by ID through the base class's submit and returns its
            // result.
            Parameters.addConditions("WHERE", "ID=" + checkItemID.ToString());
            return submit(OperatorType.Delete);
        }

        /// <summary>
        /// 批量删除数据
        /// </summary>
        /// <param name="checkIDList">数据库ID列表</param>
        /// <param name="reason">原因</param>
        /// <returns></returns>
        public ReturnCode delete(string[] checkIDList, string reason)
        {
            ReturnCode returnCode = new ReturnCode();
            // A null or empty array returns a fresh ReturnCode without calling the procedure.
            if (checkIDList != null && checkIDList.Length > 0)
            {
                StringBuilder sb_idList = new StringBuilder();
                foreach (string ID in checkIDList)
                {
                    // IDs are joined as given, and the trailing comma is removed below, e.g.
                    // {"3","9"} becomes "3,9".
                    sb_idList.AppendFormat("{0},", ID);
                }
                if (sb_idList.Length > 0)
                {
                    ParameterList list = new ParameterList();
                    // @OpMsg stays first so that its value can be read back through
                    // getParameter(0) into Summary after the call.
                    list.addParameter("@OpMsg", SqlDbType.NVarChar, 50);
                    list.addParameter("@IDS", SqlDbType.NVarChar,1000, sb_idList.Remove(sb_idList.Length - 1, 1).ToString());
                    // PlanKind.Equip tells the shared delete procedure which kind of plan the IDs
                    // belong to.
                    list.addParameter("@kind", SqlDbType.Int, 0, PlanKind.Equip);
                    list.addParameter("@userid", SqlDbType.BigInt, 8, BelleRia.Ado.SystemUsers.UserID);
                    list.addParameter("@reason", SqlDbType.VarChar, 200, reason);

                    returnCode = BelleRia.DataSource.RunProc("Wygl_Equip_EquipInspectPlan_Delete", list);
                    returnCode.Summary = list.getParameter(0).Value.ToString();
                    list.clare();
                    list = null;
                }
            }
            return returnCode;
        }

        /// <summary>
        /// 修改 设备巡检 记录
        /// </summary>
        /// <returns>0 -失败，1-成功</returns>
        public int update(string EquipID, string PlanDate, string PlanStatus, string CycleTypeID, string CheckItemCount, string CompleteCount, string CompleteRate, string OpStartTime, string OpEndTime, string OpUserID, Int64 id)
        {
            Parameters.clare();
            // Only non-empty, valid fields are added, so an empty argument leaves that column
            // unchanged. Names here carry no @ prefix, unlike in add.
            if (!string.IsNullOrEmpty(EquipID) && Util.IsNumeric(EquipID) && !"0".Equals(EquipID)) Parameters.addParameter("EquipID", EquipID);
            if (!string.IsNullOrEmpty(PlanDate)) Parameters.addParameter("PlanDate", SqlDbType.DateTime, 8, PlanDate);
            if (!string.IsNullOrEmpty(PlanStatus))
            {
                // An invalid PlanStatus returns -13. Invalid values in the other fields are
                // skipped without an error code.
                if ("0".Equals(PlanStatus) || "1".Equals(PlanStatus) || "2".Equals(PlanStatus)) Parameters.addParameter("PlanStatus", PlanStatus); else return -13;
            }
            if (!string.IsNullOrEmpty(CycleTypeID) && Util.IsNumeric(CycleTypeID))
            {
                int cycleType = Convert.ToInt32(CycleTypeID);
                if (cycleType >= 0 && cycleType < 9) Parameters.addParameter("CycleTypeID", CycleTypeID);
            }
            if (!string.IsNullOrEmpty(CheckItemCount) && Util.IsNumeric(CheckItemCount)) Parameters.addParameter("CheckItemCount", CheckItemCount);
            if (!string.IsNullOrEmpty(CompleteCount) && Util.IsNumeric(CompleteCount)) Parameters.addParameter("CompleteCount", CompleteCount);
            if (!string.IsNullOrEmpty(CompleteRate) && Util.IsNumeric(CompleteRate)) Parameters.addParameter("CompleteRate", CompleteRate);
            if (!string.IsNullOrEmpty(OpStartTime)) Parameters.addParameter("OpStartTime", SqlDbType.DateTime, 8, OpStartTime);
            if (!string.IsNullOrEmpty(OpEndTime)) Parameters.addParameter("OpEndTime", SqlDbType.DateTime, 8, OpEndTime);
            if (!string.IsNullOrEmpty(OpUserID) && Util.IsNumeric(OpUserID) && !"0".Equals(OpUserID)) Parameters.addParameter("OpUserID", OpUserID);
            // If no field was supplied, nothing is written and 0 is returned. The update-user,
            // update-date and ID condition are added only when at least one field changes.
            if (Parameters.ParametersCount > 0)
            {
                Parameters.addParameter("UpdateUserID", System.Web.HttpContext.Current.Session["UserID"].ToString());
                Parameters.addParameter("UpdateDate", "getdate()");
                Parameters.addConditions("AND", "ID=" + System.Convert.ToString(id));
                return submit(OperatorType.Update);
            }
            return 0;
        }
    }
}
