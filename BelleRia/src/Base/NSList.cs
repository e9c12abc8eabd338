/*
 * A List<T> built from a DataTable or an array of rows, with one entity per row filled by
 * NSEntityBase.Fill.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace BelleRia.Base
{
    /// <summary>
    ///  类名：NSList.cs
    ///  功能：实体列表。由 DataTable 或 DataRow[] 的每一行生成一个实体；RecodeCount 为分页查询的总记录数
    /// </summary>
    [Serializable]
    public class NSList<T> : List<T> where T : new()
    {
        private int _RecodeCount;

        public NSList()
        {
        }

        public NSList(DataTable table)
        {
            // A null table gives an empty list with RecodeCount 0.
            if (table == null) return;
            foreach (DataRow row in table.Rows)
                Add(CreateEntity(row));
            // Defaults to the number of rows loaded. Paged queries overwrite it through the setter
            // with the total match count.
            _RecodeCount = Count;
        }

        public NSList(DataRow[] rows)
        {
            if (rows == null) return;
            foreach (DataRow row in rows)
                Add(CreateEntity(row));
            _RecodeCount = Count;
        }

        /// <summary>
        /// 总记录数
        /// </summary>
        public int RecodeCount
        {
            get { return _RecodeCount; }
            set { _RecodeCount = value; }
        }

        private static T CreateEntity(DataRow row)
        {
            // T must have a public parameterless constructor, which the new() constraint enforces.
            T entity = new T();
            NSEntityBase.Fill(entity, row);
            return entity;
        }
    }
}
