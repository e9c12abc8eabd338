/*
 * Workflow handler bound to one task ID that reads that task's rows from the goods purchase
 * approval detail table.
 */
using System.Data;
using BelleRia;
using BelleRia.Ado;
using BelleRia.Base;
using BelleRia.BPMWorkFlow;

namespace PrideNex.Process._65_佰全物业
{
    /// <summary>
    /// (专用流程)物品申购审批BPM处理函数
    /// </summary>
    public class GoodsPurchaseApply : CustomBPMHandler
    {
        /// <summary>
        /// 带参数的构造函数
        /// </summary>
        /// <param name="aTaskID"></param>
        public GoodsPurchaseApply(int aTaskID)
        {
            this.TaskID = aTaskID;
        }

        /// <summary>
        /// 获取物品申购审批表子表的数据
        /// </summary>
        /// <returns></returns>
        public DataTable GoodsPurchaseDetail()
        {
            // DBNameSql supplies the database prefix, and the rows come back ordered by TermID.
            // TaskID is passed as an Int parameter rather than joined into the SQL text.
            string strSql = "select * from " + BPMDBSetting.DBNameSql + "BPM_BQ_物品申购审批流程子表 where TaskID=@TaskID order by TermID";
            ParameterList parList = new ParameterList();
            parList.addParameter("@TaskID", System.Data.SqlDbType.Int, 0, this.TaskID);
            DataTable dt = new DataTable();
            DataSource.Query(strSql, parList, dt);
            return dt;
        }
    }
}
