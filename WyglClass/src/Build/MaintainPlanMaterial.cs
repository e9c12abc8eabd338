/*
 * Reads and saves the material lines of a maintenance plan. Reading joins each line to SH_Material
 * for its unit, code and name, ordered by line ID. Saving hands the whole set to a procedure as
 * one string and returns the procedure's code.
 */
using System.Data;
using System.Data.SqlClient;
using BelleRia;
using BelleRia.Base;

namespace WyglClass.Build
{
    /// <summary>
    /// 维修计划用料DAO类
    /// </summary>
    public class MaintainPlanMaterial
    {

        /// <summary>
        /// 获取明细数据
        /// </summary>
        /// <param name="planID">计划ID</param>
        /// <returns>返回DataTable</returns>
        public DataTable GetByMaintainPlanID(long planID)
        {
            // planID is a long, so only digits enter the SQL; with(nolock) lets uncommitted rows
            // appear.
            string sqlString = "SELECT a.*,b.Unit,b.MaterialCode,b.MaterialName FROM Wygl_Build_MaintainPlanMaterial a with(nolock),SH_Material b with(nolock) where a.MaterialID=b.ID and a.MaintainPlanID= " + planID + " order by a.ID";
            DataTable dt = new DataTable();
            DataSource.Query(sqlString, null, dt);
            return dt;
        }

        //保存维修计划明细记录
        public int add(string saveStr, string MaintainPlanID)
        {
            ParameterList ps = new ParameterList();
            ps.addParameter("@MaintainPlanID", SqlDbType.NVarChar, -1, MaintainPlanID);
            ps.addParameter("@SaveStr", SqlDbType.VarChar, -1, saveStr);
            return DataSource.RunProc("Wygl_Build_MaintainPlanMaterial_Save", ps).Code;
        }
    }
}
