/*
 * Reads and deletes public-facility inspection plans in this class's table. The paged search and
 * the multi-ID delete go through stored procedures that also receive SystemUsers.UserID. The
 * single-plan lookups use direct SQL that is either parameterised or built only from parsed
 * numbers, while delete(long) works through the inherited condition list and submit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using BelleRia;
using BelleRia.Base;
using BelleRia.Ado;

namespace WyglClass.Equip
{
    /// <summary>
    /// 公共设施巡检计划操作类
    /// </summary>
    public class PublicRoomPlan : BusinessBase
    {
        /// <summary>
        /// 初始化对像
        /// </summary>
        public PublicRoomPlan()
            : base("Wygl_Equip_PublicRoomInspectPlan")
        {
        }

        #region  根据筛选条件得到巡检计划数据集表 with pagination
        /// <summary>
        /// 根据筛选条件得到巡检计划数据集表 with pagination
        /// </summary>
        /// <param name="whereCondition">筛选条件,不包含where字符</param>
        /// <param name="pageIndex">起始索引值</param>
        /// <param name="pageSize">每页记录数</param>
        /// <param name="totalCount">返回的总记录数</param>
        /// <returns>查询到的巡检计划</returns>
        public DataTable SearchDataByCondition(string whereCondition, int pageIndex, int pageSize, out int totalCount)
        {
            ParameterList para = new ParameterList();
            // whereCondition is sent with size -1, the max-length NVarChar form, and is applied by
            // the procedure without checks here.
            para.addParameter("@WhereCondition", SqlDbType.NVarChar, -1, whereCondition);
            para.addParameter("@PageIndex", SqlDbType.Int, 4, pageIndex);
            para.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            para.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
            DataTable dt = new DataTable();
            ReturnCode rtn = DataSource.RunProc("Wygl_Equip_PublicRoomInspectPlanByCondition", para, dt);
            // Unlike the paged queries elsewhere, the total count here is the procedure's return
            // code, not a second result set.
            totalCount = rtn.Code;
            return dt;
        }

        #endregion


        /// <summary>
        /// 无条件全部记录
        /// </summary>
        /// <returns></returns>
        public DataTable queryAll()
        {
            // Rows are read without a nolock hint and ordered by ID alone.
            string strSQL = " Select * from " + this.TableName + "   ORDER BY ID ";
            DataTable dt = new DataTable();
            DataSource.Query(strSQL, null, dt);
            return dt;
        }

        /// <summary>
        /// 根据公共设施ID，获取相应的巡检计划
        /// </summary>
        /// <param name="equipID">设施ID</param>
        /// <returns>计划</returns>
        public DataTable GetDataByEquipID(string equipID)
        {
            string sql = "SELECT * FROM " + this.TableName + " WHERE EquipID=@EquipID";
            ParameterList para = new ParameterList();
            // A null equipID is sent as DBNull and matches no row.
            para.addParameter("@EquipID", SqlDbType.NVarChar, 50, (object)equipID ?? DBNull.Value);
            DataTable dt = new DataTable();
            DataSource.Query(sql, para, dt);
            sql = null;
            return dt;
        }

        /// <summary>
        /// 根据计划ID获取相应的公共设施巡检计划
        /// </summary>
        /// <param name="planID">计划id</param>
        /// <returns>计划</returns>
        public DataTable GetDataByID(long planID)
        {
            // This reads this class's table. planID is a long, so
            // adding it as text can only add digits.
            string sql = @"Select A.[ID],A.[EquipID],[PlanDate],[PlanStatus],[CycleTypeID],[CheckItemCount],[CompleteCount],[OpEndTime],[OpUserID],U.[UserName],E.[EquipName]
	FROM " + this.TableName + @" A with(nolock)
	Left Join System_Users U with(nolock) On A.OpUserID=U.UserID
	Left Join Wygl_Equip_Equip E with(nolock) ON A.EquipID=E.ID
	where A.ID=" + planID.ToString();
            // The left joins above keep a plan whose user or equipment row is missing; UserName or
            // EquipName is then NULL.
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            sql = null;
            return dt;
        }

        /// <summary>
        /// 根据公共设施ID列表，得到指定的公共设施
        /// </summary>
        /// <param name="IdList">公共设施ID列表</param>
        /// <returns></returns>
        public DataTable GetDataByIdList(string[] IdList)
        {
            DataTable dt = new DataTable();
            if (IdList != null && IdList.Length > 0)
            {
                string ids = "";
                foreach (string id in IdList)
                {
                    long parsedID;
                    // Null or non-numeric entries are skipped, and each kept value is written from
                    // the parsed long. Example: {"3", " 8 ", "x"} gives "IN (3,8)" once the
                    // trailing comma is removed. With no valid ID no query runs, and an empty
                    // table with no columns is returned.
                    if (id != null && long.TryParse(id.Trim(), out parsedID))
                    {
                        ids += parsedID + ",";
                    }
                }
                if (ids.Length > 0)
                {
                    ids = ids.Remove(ids.Length - 1);
                    string strSQL = "SELECT * FROM " + this.TableName + " with(nolock) WHERE ID IN (" + ids + ")";
                    DataSource.Query(strSQL, null, dt);
                }
            }
            return dt;
        }

        /// <summary>
        /// 删除计划
        /// </summary>
        /// <param name="checkItemID"></param>
        /// <returns></returns>
        public int delete(long checkItemID)
        {
            // Adds "ID=<id>" under WHERE before the Delete submit, because submit reads the
            // conditions collected so far.
            this.Parameters.addConditions("WHERE", "ID=" + checkItemID.ToString());
            return this.submit(BelleRia.BusinessBase.OperatorType.Delete);
        }

        /// <summary>
        /// 按公共设施巡检计划ID数组删除记录
        /// </summary>
        /// <param name="checkIDList"></param>
        /// <returns></returns>
        public ReturnCode delete(string[] checkIDList)
        {
            ReturnCode rtn = new ReturnCode();
            // A null or empty array returns a default ReturnCode without calling the procedure.
            if (checkIDList != null && checkIDList.Length > 0)
            {
                StringBuilder builder = new StringBuilder();
                foreach (string item in checkIDList)
                {
                    // Entries are joined as given, with no parsing here. For example, {"4","9"}
                    // becomes "4,9" once the trailing comma is removed.
                    builder.AppendFormat("{0},", item);
                }
                if (builder.Length > 0)
                {
                    ParameterList para = new ParameterList();
                    // This parameter is added first and without a value, so getParameter(0) reads
                    // it after the call and its value becomes rtn.Summary; adding other parameters
                    // ahead of it would change what index 0 returns.
                    para.addParameter("@OpMsg", SqlDbType.NVarChar,50);
                    para.addParameter("@IDS", SqlDbType.NVarChar, 1000, builder.Remove(builder.Length - 1, 1).ToString());
                    para.addParameter("@kind", SqlDbType.Int, 0, Tenement.PlanKind.Equip);
                    para.addParameter("@userid", SqlDbType.BigInt, 8,SystemUsers.UserID);
                    rtn = DataSource.RunProc("Wygl_Equip_PublicRoomInspectPlan_Delete", para);
                    rtn.Summary = para.getParameter(0).Value.ToString();
                    para.clare();
                    para = null;
                }
            }
            return rtn;
        }

    }
}
