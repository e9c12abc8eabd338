// Stand-in for the Grove ORM's mapping attributes: table, key field and data field names of an entity class.
using System;

namespace Grove.ORM
{
    /// <summary>Names the table an entity class is stored in.</summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public class DataTableAttribute : Attribute
    {
        public DataTableAttribute(string tableName)
        {
            TableName = tableName;
        }

        public string TableName { get; private set; }
    }

    /// <summary>Marks the identity key column; it is filled by the database on insert.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class KeyFieldAttribute : Attribute
    {
        public KeyFieldAttribute(string fieldName)
        {
            FieldName = fieldName;
        }

        public string FieldName { get; private set; }
    }

    /// <summary>Maps a property to a column.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class DataFieldAttribute : Attribute
    {
        public DataFieldAttribute(string fieldName)
        {
            FieldName = fieldName;
        }

        public string FieldName { get; private set; }
    }
}
