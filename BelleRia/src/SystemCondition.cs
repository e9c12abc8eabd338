/*
 * Reads and writes condition rows in the System_Condition table, one row per set of logic
 * operator, parenthesis, name, comparison and value columns. The base class receives the table
 * name, and each write method fills the inherited Parameters object with column values and AND
 * conditions and then calls submit with the operation type. add numbers rows separately within
 * each conditionCode by reading the current maximum through getMaxBusinessId first, so numbering
 * starts again at 1 for every new code.
 */
using BelleRia.Base;
using System;
using System.Data;

namespace BelleRia
{
    /// <summary>
    /// 系统条件管理业务组件
    /// </summary>
    public class SystemCondition : BusinessBase
    {
        public SystemCondition()
            : base("System_Condition")
        {
        }

        /// <summary>
        /// 获取指定条件代码下最大的条件ID值。
        /// </summary>
        /// <returns></returns>
        public long getMaxBusinessId(string conditionCode)
        {
            // MAX is taken only over rows of the given code, and ISNULL turns an empty match into
            // 0. For example, code "C1" holding conditionId 1, 2 and 5 gives 5, and an unused code
            // gives 0. A null code is searched as the empty string, and doubling single quotes
            // keeps a code such as O'Neil inside the SQL string literal.
            string strSQL = " SELECT ISNULL(MAX(conditionId),0) AS MaxID FROM " + TableName + " WHERE conditionCode = '" + (conditionCode ?? string.Empty).Replace("'", "''") + "'";
            DataTable table = new DataTable();
            DataSource.Query(strSQL, null, table);
            // The base class value is used only when the query leaves no row in the table.
            if (table != null && table.Rows.Count > 0)
                return Convert.ToInt64(table.Rows[0].ItemArray[0]);
            else
                return base.getMaxBusinessId();
        }
        /// <summary>
        /// Add
        /// </summary>
        /// <param name="conditionCode"></param>
        /// <param name="logicOperate"></param>
        /// <param name="leftParenThesis"></param>
        /// <param name="compareName"></param>
        /// <param name="compare"></param>
        /// <param name="compareValue"></param>
        /// <param name="rightParenThesis"></param>
        /// <returns></returns>
        public int add(string conditionCode, string logicOperate, string leftParenThesis, string compareName, string compare, string compareValue, string rightParenThesis)
        {
            // The new conditionId is one past the current maximum for this code. With 1, 2 and 5
            // stored it becomes 6, and for a fresh code it becomes 1.
            long id = getMaxBusinessId(conditionCode) + 1;
            Parameters.addParameter("@conditionId", Convert.ToString(id));
            Parameters.addParameter("@conditionCode", conditionCode);
            Parameters.addParameter("@logicOperate", logicOperate);
            Parameters.addParameter("@leftParenThesis", leftParenThesis);
            Parameters.addParameter("@compareName", compareName);
            Parameters.addParameter("@compare", compare);
            Parameters.addParameter("@compareValue", compareValue);
            Parameters.addParameter("@rightParenThesis", rightParenThesis);
            return submit(OperatorType.INSERT);
        }

        /// <summary>
        /// Delete
        /// </summary>
        /// <param name="Id"></param>
        /// <returns></returns>
        public int delete(long Id)
        {
            // This matches the ID column, not conditionId, so the caller needs the row identifier
            // and not the per-code number.
            Parameters.addConditions("AND", "ID=" + Convert.ToString(Id));
            return submit(OperatorType.DELETE);
        }

        /// <summary>
        /// Delete
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        public int delete(string condition)
        {
            // The caller's text is added as an AND condition just as it is given, so it must
            // already be a valid SQL predicate with its values quoted.
            Parameters.addConditions("AND", condition);
            return submit(OperatorType.DELETE);
        }

        /// <summary>
        /// Update
        /// </summary>
        /// <param name="logicOperate"></param>
        /// <param name="leftParenThesis"></param>
        /// <param name="compareName"></param>
        /// <param name="compare"></param>
        /// <param name="compareValue"></param>
        /// <param name="rightParenThesis"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public int update(string logicOperate, string leftParenThesis, string compareName, string compare, string compareValue, string rightParenThesis,long id)
        {
           
            // Each null argument is skipped, so its column is not in the update and keeps its
            // stored value, while an empty string is still written. Passing only compareValue, for
            // example, changes that one column.
            if (logicOperate != null)
                Parameters.addParameter("@logicOperate", logicOperate);
            if (leftParenThesis != null)
                Parameters.addParameter("@leftParenThesis", leftParenThesis);
            if (compareName != null)
            Parameters.addParameter("@compareName", compareName);
            if (compare != null)
                Parameters.addParameter("@compare", compare);
             if (compareValue != null)
                Parameters.addParameter("@compareValue", compareValue);
            if (rightParenThesis != null)
                Parameters.addParameter("@rightParenThesis", rightParenThesis);

            Parameters.addConditions("AND", "ID=" + Convert.ToString(id));

            return submit(OperatorType.UPDATE);
        }

        /// <summary>
        /// Update
        /// </summary>
        /// <param name="logicOperate"></param>
        /// <param name="leftParenThesis"></param>
        /// <param name="compareName"></param>
        /// <param name="compare"></param>
        /// <param name="compareValue"></param>
        /// <param name="rightParenThesis"></param>
        /// <param name="condition"></param>
        public int update(string logicOperate, string leftParenThesis, string compareName, string compare, string compareValue, string rightParenThesis,string condition)
        {
            if (logicOperate != null)
                Parameters.addParameter("@logicOperate", logicOperate);
            if (leftParenThesis != null)
                Parameters.addParameter("@leftParenThesis", leftParenThesis);
            if (compareName != null)
                Parameters.addParameter("@compareName", compareName);
            if (compare != null)
                Parameters.addParameter("@compare", compare);
            if (compareValue != null)
                Parameters.addParameter("@compareValue", compareValue);
            if (rightParenThesis != null)
                Parameters.addParameter("@rightParenThesis", rightParenThesis);
            // When condition is null, no condition is added before submit, unlike the id overload,
            // which always limits the update to one ID.
            if (condition != null)
                Parameters.addConditions("AND", condition);

            return submit(OperatorType.UPDATE);
        }
    }
}
