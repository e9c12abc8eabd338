/*
 * Reads and writes rows of the System_GroupsType table. update and add pass a hashtable of column
 * values to PublicFunction SQL builders and run the resulting text through DataSource.Execute. The
 * two select methods append a caller-supplied condition fragment to a fixed query and fill a new
 * DataTable ordered by OrderID.
 */
using System.Data;
using System.Collections;
using BelleRia.Base;
namespace BelleRia.Ado
{
    /// <summary>
    /// 群组类别管理数据库表转换类
    ///</summary>
    public class SystemGroupsType : BusinessBase
    {
        /// <summary>
        /// The table name goes to BusinessBase, but every statement below spells System_GroupsType
        /// out literally.
        /// </summary>
        public SystemGroupsType()
            : base("System_GroupsType")
        {

        }

        /// <summary>
        /// 更新群组类别信息
        /// </summary>
        /// <param name="ht"></param>
        /// <param name="ID"></param>
        /// <returns></returns>
        public ReturnCode update(Hashtable ht, long ID)
        {
            // ID picks the row and the hashtable entries supply the columns; the statement is run
            // with no parameter list.
            string strSql = PublicFunction.GetUpdateSql(ht, "System_GroupsType", ID);
            return DataSource.Execute(strSql, null);

        }

        /// <summary>
        /// 添加群组类别信息
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public ReturnCode add(Hashtable ht)
        {
            string strSql = PublicFunction.GetInsertSql(ht, "System_GroupsType");
            return DataSource.Execute(strSql, null);
        }

        /// <summary>
        /// 获取群组列表
        /// </summary>
        /// <param name="Condition"></param>
        /// <returns></returns>
        public DataTable selectParam(string Condition)
        {
            // Condition is pasted in after State=0, so it must begin with a connector such as "
            // And Name='x'". An empty string returns every row whose State is 0.
            string strsql = " Select * From System_GroupsType WITH(NOLOCK) \nWhere State=0 " + Condition + " \nOrder By OrderID \n";
            DataTable InputData = new DataTable();
            DataSource.Query(strsql, null, InputData);
            return InputData;
        }

        /// <summary>
        /// 获取群组列表全部
        /// </summary>
        /// <param name="Condition"></param>
        /// <returns></returns>
        public DataTable selectParamAll(string Condition)
        {
            // Same as selectParam, except that the 1=1 placeholder keeps rows of every State.
            string strsql = " Select * From System_GroupsType WITH(NOLOCK) \nWhere 1=1 " + Condition + " \nOrder By OrderID \n";
            DataTable InputData = new DataTable();
            DataSource.Query(strsql, null, InputData);
            return InputData;
        }
    }
}
