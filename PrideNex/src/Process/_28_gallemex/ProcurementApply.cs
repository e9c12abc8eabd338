/*
 * Workflow handler bound to one task ID that reads that task's rows from the procurement-or-use
 * application detail table.
 */
using System.Data;
using BelleRia;
using BelleRia.Ado;
using BelleRia.Base;
using BelleRia.BPMWorkFlow;

namespace PrideNex.Process._28_gallemex
{
    /// <summary>
    /// (专用流程)物品采购或领用申请BPM处理函数
    /// </summary>
    public class ProcurementApply : CustomBPMHandler
    {
        /// <summary>
        /// 带参数的构造函数
        /// </summary>
        /// <param name="aTaskID"></param>
        public ProcurementApply(int aTaskID)
        {
            this.TaskID = aTaskID;
        }

        /// <summary>
        /// 获取物品采购或领用申请流程子表1的数据
        /// </summary>
        /// <returns></returns>
        public DataTable GetProcurementDetail()
        {
            // DBNameSql supplies the database prefix, and the rows come back ordered by TermID.
            // TaskID is passed as an Int parameter rather than joined into the SQL text.
            string strSql = "select * from " + BPMDBSetting.DBNameSql + "BPM_物品采购或领用申请流程表子表1 where TaskID=@TaskID order by TermID";
            ParameterList parList = new ParameterList();
            parList.addParameter("@TaskID", System.Data.SqlDbType.Int, 0, this.TaskID);
            DataTable dt = new DataTable();
            DataSource.Query(strSql, parList, dt);
            return dt;
        }
    }
}
