/*
 * Base for entities with a long ID key. Its static helpers copy a DataRow into an object by
 * matching column names to writable properties, converting each value to the property's type.
 * NSList relies on Fill to build each list item.
 */
using System;
using System.Data;
using System.Reflection;

namespace BelleRia.Base
{
    /// <summary>
    ///  类名：NSEntityBase.cs
    ///  功能：实体基类。ID 为主键；可由 DataRow 按列名给同名属性赋值
    /// </summary>
    [Serializable]
    public class NSEntityBase
    {
        private long _ID;

        public NSEntityBase()
        {
        }

        /// <summary>
        /// 主键
        /// </summary>
        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// 最后修改人
        /// </summary>
        public long UpdateUserID { get; set; }

        /// <summary>
        /// 按列名给同名（不分大小写）的可写属性赋值，空值不赋
        /// </summary>
        public static void Fill(object entity, DataRow row)
        {
            Type type = entity.GetType();
            foreach (DataColumn column in row.Table.Columns)
            {
                object value = row[column];
                // Null and DBNull columns are skipped, so the property keeps whatever value it
                // held before.
                if (value == null || value == DBNull.Value) continue;
                PropertyInfo property = type.GetProperty(column.ColumnName, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                // Read-only properties and indexers are skipped, and so are columns with no
                // matching property.
                if (property == null || !property.CanWrite || property.GetIndexParameters().Length > 0) continue;
                property.SetValue(entity, ConvertValue(value, property.PropertyType), null);
            }
        }

        /// <summary>
        /// 把数据库值转换成属性类型
        /// </summary>
        public static object ConvertValue(object value, Type type)
        {
            // Nullable properties are converted to their underlying type, so int? receives an int.
            Type target = Nullable.GetUnderlyingType(type) ?? type;
            if (target.IsInstanceOfType(value)) return value;
            if (target.IsEnum)
                return value is string ? Enum.Parse(target, (string)value, true) : Enum.ToObject(target, Convert.ChangeType(value, Enum.GetUnderlyingType(target)));
            if (target == typeof(string)) return Convert.ToString(value);
            if (target == typeof(bool))
            {
                string text = Convert.ToString(value);
                // Example: a column value of 1 becomes "1", which yields true. "FALSE" and an
                // empty string yield false.
                if (text == "1" || text.Equals("true", StringComparison.OrdinalIgnoreCase)) return true;
                // Any other text falls through to Convert.ChangeType below.
                if (text == "0" || text.Equals("false", StringComparison.OrdinalIgnoreCase) || text.Length == 0) return false;
            }
            if (target == typeof(Guid)) return new Guid(Convert.ToString(value));
            // Any other type goes through Convert.ChangeType, which throws when the value has no
            // conversion.
            return Convert.ChangeType(value, target);
        }
    }
}
