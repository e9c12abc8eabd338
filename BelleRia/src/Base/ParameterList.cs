/*
 * Holds the SqlParameters for one command together with join-word/condition pairs and sort fields,
 * and turns them into SQL text. addParameter gives each name an @ prefix and swaps null input
 * values for DBNull. InsertText and UpdateText then use each input parameter's name, minus the @,
 * as its column, while ConditionText and OrderBysText give fragments the caller appends.
 * clareParameters resets parameters, conditions and sort fields together but keeps the table name,
 * and Copy clones the parameters.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;

namespace BelleRia.Base
{
    /// <summary>
    ///  类名：ParameterList.cs
    ///  功能：SQL参数列表。保存交给 SqlCommand 的 SqlParameter，以及业务类拼接语句用的条件、排序和表名
    /// </summary>
    public class ParameterList
    {
        #region 变量
        /// <summary>
        /// Names get their @ prefix when added through addParameter; the Parameters property hands
        /// out this same list, so entries added there skip that step.
        /// </summary>
        private List<SqlParameter> parameters = new List<SqlParameter>();
        /// <summary>
        /// Key is the join word such as AND or OR, Value the condition text; ConditionText discards
        /// the first entry's Key.
        /// </summary>
        private List<KeyValuePair<string, string>> conditions = new List<KeyValuePair<string, string>>();
        private List<string> orderBys = new List<string>();
        private string tableName;
        #endregion

        #region 构造函数
        public ParameterList()
        {
        }

        /// <summary>
        /// 指定表名，用于 InsertText / UpdateText
        /// </summary>
        public ParameterList(string tableName)
        {
            this.tableName = tableName;
        }
        #endregion

        #region 属性
        /// <summary>
        /// 表名
        /// </summary>
        public string TableName
        {
            get { return tableName; }
            set { tableName = value; }
        }

        /// <summary>
        /// 参数集合
        /// </summary>
        public List<SqlParameter> Parameters
        {
            get { return parameters; }
        }

        public int ParametersCount
        {
            get { return parameters.Count; }
        }

        public int ConditionsCount
        {
            get { return conditions.Count; }
        }

        public int OrderBysCount
        {
            get { return orderBys.Count; }
        }

        /// <summary>
        /// 条件语句：" WHERE 条件1 AND 条件2 ..."，第一个条件的连接词换成 WHERE
        /// </summary>
        public string ConditionText
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < conditions.Count; i++)
                {
                    // Example: (AND, ID=1) then (OR, Type=2) gives " WHERE ID=1 OR Type=2"; with
                    // no conditions the result is an empty string.
                    sb.Append(i == 0 ? " WHERE " : " " + conditions[i].Key + " ");
                    sb.Append(conditions[i].Value);
                }
                return sb.ToString();
            }
        }

        /// <summary>
        /// 排序语句：" ORDER BY 字段1,字段2"
        /// </summary>
        public string OrderBysText
        {
            // Example: sort fields A and B DESC give " ORDER BY A,B DESC".
            get { return orderBys.Count == 0 ? string.Empty : " ORDER BY " + string.Join(",", orderBys.ToArray()); }
        }

        /// <summary>
        /// 由参数生成的插入语句：参数名（去掉@）即字段名
        /// </summary>
        public string InsertText
        {
            get
            {
                StringBuilder fields = new StringBuilder();
                StringBuilder values = new StringBuilder();
                foreach (SqlParameter p in parameters)
                {
                    // Output parameters are not column values, so they are left out of the
                    // statement text but stay in the list for the command.
                    if (p.Direction != ParameterDirection.Input) continue;
                    if (fields.Length > 0) { fields.Append(","); values.Append(","); }
                    fields.Append(FieldName(p));
                    values.Append(ValueText(p));
                }
                // Example: table T with @Name and @CreateTime = "getdate()" gives "INSERT INTO T
                // (Name,CreateTime) VALUES (@Name,getdate())".
                return "INSERT INTO " + tableName + " (" + fields + ") VALUES (" + values + ")";
            }
        }

        /// <summary>
        /// 由参数生成的修改语句（条件由 ConditionText 追加）
        /// </summary>
        public string UpdateText
        {
            get
            {
                StringBuilder sets = new StringBuilder();
                foreach (SqlParameter p in parameters)
                {
                    if (p.Direction != ParameterDirection.Input) continue;
                    if (sets.Length > 0) sets.Append(",");
                    sets.Append(FieldName(p)).Append("=").Append(ValueText(p));
                }
                // Example: "UPDATE T SET Name=@Name,State=@State"; no WHERE is produced here.
                return "UPDATE " + tableName + " SET " + sets;
            }
        }

        /// <summary>
        /// 删除语句（条件由 ConditionText 追加）
        /// </summary>
        public string DeleteText
        {
            get { return "DELETE FROM " + tableName; }
        }
        #endregion

        #region 参数
        /// <summary>
        /// 取第index个参数
        /// </summary>
        public SqlParameter getParameter(int index)
        {
            return parameters[index];
        }

        /// <summary>
        /// 加入参数
        /// </summary>
        public void addParameter(SqlParameter parameter)
        {
            // Adding the @ here lets FieldName strip it back off and keeps the placeholders in
            // InsertText and UpdateText equal to the bound names; "ID" becomes "@ID".
            parameter.ParameterName = ParamName(parameter.ParameterName);
            // SqlClient treats an input parameter whose Value is null as not supplied, so DBNull
            // is put in to send SQL NULL; output parameters keep null.
            if (parameter.Value == null && parameter.Direction == ParameterDirection.Input)
                parameter.Value = DBNull.Value;
            parameters.Add(parameter);
        }

        /// <summary>
        /// 加入输入参数，类型由值决定
        /// </summary>
        public void addParameter(string name, object value)
        {
            // The SqlDbType is inferred from the runtime type of the value, so a null is replaced
            // before the parameter is built.
            addParameter(new SqlParameter(name, value ?? DBNull.Value));
        }

        /// <summary>
        /// 加入输出参数
        /// </summary>
        public void addParameter(string name, SqlDbType type, int size)
        {
            SqlParameter param = size > 0 ? new SqlParameter(name, type, size) : new SqlParameter(name, type);
            // With no size given, a variable-length type gets Size -1, which SqlClient treats as
            // MAX, so an output value of any length fits.
            if (size <= 0 && IsVariableLength(type))
                param.Size = -1;
            param.Direction = ParameterDirection.Output;
            addParameter(param);
        }

        /// <summary>
        /// 加入输入参数；长度为0时由值的长度决定
        /// </summary>
        public void addParameter(string name, SqlDbType type, int size, object value)
        {
            // Only size 0 leaves the size for SqlClient to infer from the value; unlike the output
            // overload, a negative size such as -1 is passed through as given.
            SqlParameter param = size != 0 ? new SqlParameter(name, type, size) : new SqlParameter(name, type);
            param.Value = value ?? DBNull.Value;
            addParameter(param);
        }

        /// <summary>
        /// 加入条件，如 addConditions("AND", "ID=1")
        /// </summary>
        public void addConditions(string logic, string condition)
        {
            // The first condition's join word is later replaced by WHERE, so its value does not
            // matter; duplicates are kept.
            conditions.Add(new KeyValuePair<string, string>(logic, condition));
        }

        /// <summary>
        /// 清除参数、条件和排序
        /// </summary>
        public void clareParameters()
        {
            // The table name is kept, so the same list can build the next statement for that
            // table.
            parameters.Clear();
            conditions.Clear();
            orderBys.Clear();
        }

        /// <summary>
        /// 清除条件
        /// </summary>
        public void clareConditions()
        {
            conditions.Clear();
        }

        /// <summary>
        /// 清除参数、条件和排序
        /// </summary>
        public void clare()
        {
            clareParameters();
        }

        /// <summary>
        /// 复制一份（SqlParameter 只能属于一个命令，所以逐个克隆）
        /// </summary>
        public ParameterList Copy()
        {
            ParameterList copy = new ParameterList(tableName);
            foreach (SqlParameter p in parameters)
                copy.parameters.Add((SqlParameter)((ICloneable)p).Clone());
            // Condition pairs and sort fields are immutable strings, so copying the entries is
            // enough to make the lists independent.
            copy.conditions.AddRange(conditions);
            copy.orderBys.AddRange(orderBys);
            return copy;
        }
        #endregion

        #region 支持函数
        private static string ParamName(string name)
        {
            // Null and empty names are returned unchanged, and names already starting with @ are
            // not prefixed twice.
            if (string.IsNullOrEmpty(name) || name.StartsWith("@")) return name;
            return "@" + name;
        }

        private static string FieldName(SqlParameter p)
        {
            return p.ParameterName.TrimStart('@');
        }

        /// <summary>
        /// 值为 getdate() 时直接写入函数，其余用参数
        /// </summary>
        private static string ValueText(SqlParameter p)
        {
            string text = p.Value as string;
            // Example: a string value " GETDATE() " matches after trimming and ignoring case, so
            // the column receives the server function getdate() instead of the text; any other
            // value, including non-strings, uses the parameter placeholder.
            if (text != null && text.Trim().Equals("getdate()", StringComparison.OrdinalIgnoreCase))
                return "getdate()";
            return p.ParameterName;
        }

        private static bool IsVariableLength(SqlDbType type)
        {
            // Only these three types get Size -1 in the output overload; any other type keeps the
            // size the constructor gave it.
            return type == SqlDbType.VarChar || type == SqlDbType.NVarChar || type == SqlDbType.VarBinary;
        }
        #endregion
    }
}
