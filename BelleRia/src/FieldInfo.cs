/*
 * Holds one column's schema details, filled either through the setters or from a result row, and
 * maps the stored type code to a SqlDbType each time it is asked.
 */
using System;
using System.Data;
using BelleRia.Base;

namespace BelleRia
{
    /// <summary>
    ///  类名：FieldInfo.cs
    ///  功能：表字段的结构信息，由 SysBuffer 的 Structure 结果行构造
    /// </summary>
    public class FieldInfo
    {
        private string tableName;
        private string name;
        private string typeName;
        private int order;
        private int type;
        private int size;
        private int scale;
        private bool isNullable;

        /// <summary>
        /// Leaves every field at its default, to be filled through the properties.
        /// </summary>
        public FieldInfo()
        {
        }

        /// <summary>
        /// Reads the columns tableName, columnName, typeName, columnOrder, columnType, columnSize,
        /// columnScale and columnIsnullable by name; a row lacking any of them makes the DataRow
        /// indexer throw.
        /// </summary>
        public FieldInfo(DataRow row)
        {
            tableName = PublicFuction.CNullToStr(row["tableName"]);
            name = PublicFuction.CNullToStr(row["columnName"]);
            typeName = PublicFuction.CNullToStr(row["typeName"]);
            order = PublicFuction.CNullToInt(row["columnOrder"]);
            type = PublicFuction.CNullToInt(row["columnType"]);
            size = PublicFuction.CNullToInt(row["columnSize"]);
            scale = PublicFuction.CNullToInt(row["columnScale"]);
            // Any non-zero value counts as nullable.
            isNullable = PublicFuction.CNullToInt(row["columnIsnullable"]) != 0;
        }

        public string TableName { get { return tableName; } set { tableName = value; } }
        public string Name { get { return name; } set { name = value; } }
        public string TypeName { get { return typeName; } set { typeName = value; } }
        public int Order { get { return order; } set { order = value; } }
        /// <summary>
        /// 字段类型（systypes.xtype，见 SqlDbTypeMap）
        /// </summary>
        public int Type { get { return type; } set { type = value; } }
        public int Size { get { return size; } set { size = value; } }
        public int Scale { get { return scale; } set { scale = value; } }
        public bool IsNullable { get { return isNullable; } set { isNullable = value; } }

        /// <summary>
        /// 对应的 SqlDbType
        /// </summary>
        public SqlDbType SqlDbType
        {
            // Computed on each read from the current Type, so setting Type changes the result.
            get { return BelleRia.Base.SqlDbTypeMap.getSqlDbType(type); }
        }
    }
}
