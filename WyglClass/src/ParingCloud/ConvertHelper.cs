/*
 * Maps ADO.NET data to instances of T and back by reflection, pairing column names with public
 * property names. The FillModel overloads take a DataSet, DataTable or DataRow[] and pass each row
 * to FillModel(DataRow), which converts each non-null cell by a switch on the property's type
 * name. FillDataSet and FillDataTable go the other way: CreateData builds columns from T's
 * properties, then one row is added per item. ReaderToModel and ReaderToList read from an
 * IDataReader, dispose it when done, and convert cells through HackType, which also handles
 * Nullable and enum properties.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.ComponentModel;
using System.Reflection;

namespace WyglClass.ParingCloud
{
    /// <summary>
    /// The new() constraint lets FillModel(DataRow) and the reader methods create T with new T();
    /// all members are static and the class keeps no fields, so calls share no state.
    /// </summary>
    public static class ConvertHelper<T> where T: new()
    {
        /// <summary>
        /// 将DataSet第0个表转化成实体类
        /// </summary>
        /// <param name="ds">DataSet</param>
        public static List<T> FillModel(DataSet ds)
        {
            // Unlike FillModel(DataTable), an empty first table yields null here rather than an
            // empty list, so callers must check for null.
            if (ds == null || ds.Tables.Count == 0 || ds.Tables[0] == null || ds.Tables[0].Rows.Count == 0)
            {
                return null;
            }

            return FillModel(ds.Tables[0]);
        }

        /// <summary>
        /// 将DataSet第index个表转化为实体类
        /// </summary>
        /// <param name="ds">DataSet</param>
        /// <param name="index">表索引位置</param>
        public static List<T> FillModel(DataSet ds, int index)
        {
            // A table at index with zero rows also returns null, and an index equal to or past
            // Tables.Count is caught by the Count check before Tables[index] is read.
            if (ds == null || ds.Tables.Count <= index || ds.Tables[index].Rows.Count == 0)
            {
                return null;
            }

            return FillModel(ds.Tables[index]);
        }

        /// <summary>
        /// 将DataTable转化为实体类
        /// </summary>
        /// <param name="dt">DataTable</param>
        public static List<T> FillModel(DataTable dt)
        {
            if (dt == null)
            {
                return null;
            }
            else if (dt.Rows.Count <= 0)
            {
                // An existing table with no rows gives an empty list, not null.
                return new List<T>();
            }

            var modelList = new List<T>();
            // One model per row in row order, so the result has exactly dt.Rows.Count items.
            foreach (DataRow dr in dt.Rows)
            {
                var model = FillModel(dr);

                modelList.Add(model);
            }
            return modelList;
        }

        /// <summary>
        /// 将DataRow[]转化为实体类
        /// </summary>
        /// <param name="drs">DataRow[]</param>
        public static List<T> FillModel(DataRow[] drs)
        {
            var modelList = new List<T>();
            // Each array element becomes one item in the same order; a null element passes through
            // FillModel(DataRow) and adds default(T).
            foreach (DataRow dr in drs)
            {
                var model = FillModel(dr);

                modelList.Add(model);
            }
            return modelList;
        }

        /// <summary>
        /// 填充对象
        /// </summary>
        /// <param name="dr">DataRow</param>
        public static T FillModel(DataRow dr)
        {
            if (dr == null)
            {
                return default(T);
            }
            // For a reference type T, default(T) is null, so a new T() is created; for a value
            // type the default value is non-null and is kept as the starting model.
            T model = default(T);
            if (model != null)
            {
                model = default(T);
            }
            else
            {
                model = new T();
            }
            for (int i = 0; i < dr.Table.Columns.Count; i++)
            {
                // GetProperty(string) matches the column name case-sensitively against public
                // properties; columns with no such property, and DBNull cells, are skipped,
                // leaving the property at its initial value.
                PropertyInfo propertyInfo = model.GetType().GetProperty(dr.Table.Columns[i].ColumnName);
                if (propertyInfo != null && dr[i] != DBNull.Value)
                {
                    // The switch compares full type names, so a Nullable property such as
                    // DateTime? (named System.Nullable`1[System.DateTime]) matches no case and the
                    // default branch assigns the raw cell value, which must already be of the
                    // underlying type or SetValue throws.
                    switch (propertyInfo.PropertyType.ToString())
                    {
                        case "System.String":
                            propertyInfo.SetValue(model, Convert.ToString(dr[i]), null);
                            break;
                        case "System.Int16":
                            propertyInfo.SetValue(model, Convert.ToInt16(dr[i]), null);
                            break;
                        case "System.Int32":
                            // Example: a decimal cell 42m bound to an int property passes through
                            // Convert.ToInt32 and is stored as 42; a value outside the Int32 range
                            // throws OverflowException.
                            propertyInfo.SetValue(model, Convert.ToInt32(dr[i]), null);
                            break;
                        case "System.Int64":
                            propertyInfo.SetValue(model, Convert.ToInt64(dr[i]), null);
                            break;
                        case "System.DateTime":
                            propertyInfo.SetValue(model, Convert.ToDateTime(dr[i]), null);
                            break;
                        case "System.Boolean":
                            propertyInfo.SetValue(model, Convert.ToBoolean(dr[i]), null);
                            break;
                        case "System.Double":
                            propertyInfo.SetValue(model, Convert.ToDouble(dr[i]), null);
                            break;
                        case "System.Decimal":
                            propertyInfo.SetValue(model, Convert.ToDecimal(dr[i]), null);
                            break;
                        default:
                            propertyInfo.SetValue(model, dr[i], null);
                            break;
                    }
                }
            }
            return model;
        }

        /// <summary>
        /// 将List<>实体化对象转化为DataSet
        /// </summary>
        /// <param name="modelList">List<>实体化对象</param>
        public static DataSet FillDataSet(List<T> modelList)
        {
            // A null or empty list gives null rather than an empty DataSet.
            if (modelList == null || modelList.Count == 0)
            {
                return null;
            }
            else
            {
                DataSet ds = new DataSet();
                ds.Tables.Add(FillDataTable(modelList));
                return ds;
            }
        }

        /// <summary>
        /// 将List<>实体化对象转化为DataTable
        /// </summary>
        /// <param name="modelList">List<>实体化对象</param>
        public static DataTable FillDataTable(List<T> modelList)
        {
            if (modelList == null || modelList.Count == 0)
            {
                return null;
            }
            // The schema comes from T's public properties, not from the first item's values, so
            // every row shares the same columns.
            DataTable dt = CreateData(modelList[0]);

            foreach (T model in modelList)
            {
                DataRow dataRow = dt.NewRow();
                // This is the same property set CreateData used, so each property name is a valid
                // column name here.
                foreach (PropertyInfo propertyInfo in typeof(T).GetProperties())
                {
                    // A null property value is stored as DBNull, which every column accepts.
                    dataRow[propertyInfo.Name] = propertyInfo.GetValue(model, null) ?? DBNull.Value;
                }
                dt.Rows.Add(dataRow);
            }
            return dt;
        }

        /// <summary>
        /// 根据实体类得到表结构
        /// </summary>
        /// <param name="model">实体类</param>
        /// <returns>表结构</returns>
        private static DataTable CreateData(T model)
        {
            // The table is named after T's simple type name, e.g. QualityRecordForeignEntity.
            DataTable dataTable = new DataTable(typeof(T).Name);
            foreach (PropertyInfo propertyInfo in typeof(T).GetProperties())
            {
                // A Nullable property type is unwrapped to its underlying type for the DataColumn.
                dataTable.Columns.Add(new DataColumn(propertyInfo.Name, Nullable.GetUnderlyingType(propertyInfo.PropertyType) ?? propertyInfo.PropertyType));
            }
            return dataTable;
        }

        /// <summary>
        /// 数据库查询结果映射为实体类
        /// </summary>
        public static T ReaderToModel(IDataReader dr)
        {
            try
            {
                // Disposing dr closes the caller's reader even when a row is returned, so the
                // reader cannot be read again after this call.
                using (dr)
                {
                    // Only the first row is mapped and later rows are ignored; an empty result
                    // returns default(T), which is null for class types.
                    if (dr.Read())
                    {
                        Type type = typeof(T);
                        T model = new T();
                        for (var i = 0; i < dr.FieldCount; i++)
                        {
                            //字段名称
                            string dbFiled = dr.GetName(i);

                            PropertyInfo propertyInfo = model.GetType().GetProperty(dbFiled);

                            if (propertyInfo != null && dr[i] != DBNull.Value)
                            {
                                // Conversion goes through HackType, so unlike FillModel(DataRow)
                                // this path handles Nullable and enum properties.
                                propertyInfo.SetValue(model, HackType(dr[i], propertyInfo.PropertyType),
                                    null);
                            }
                        }

                        return model;
                    }
                    return default(T);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public static List<T> ReaderToList(IDataReader dr)
        {
            using (dr)
            {
                var list = new List<T>();

                Type type = typeof(T);

                // Each row gets its own new T(); an empty reader gives an empty list, and the
                // reader is disposed when the loop ends or throws.
                while (dr.Read())
                {
                    T model = new T();

                    for (var i = 0; i < dr.FieldCount; i++)
                    {
                        //字段名称
                        string dbFiled = dr.GetName(i);

                        PropertyInfo propertyInfo = model.GetType().GetProperty(dbFiled);


                        if (propertyInfo != null && dr[i] != DBNull.Value)
                        {
                            propertyInfo.SetValue(model, HackType(dr[i], propertyInfo.PropertyType),
                                null);
                        }
                    }

                    list.Add(model);
                }

                return list;
            }
        }

        private static object HackType(object value, Type conversionType)
        {

            // Nullable<X> is unwrapped to X because Convert.ChangeType cannot target a Nullable
            // type; e.g. an int 5 for an int? property is converted with typeof(int).
            if (conversionType.IsGenericType && conversionType.GetGenericTypeDefinition().Equals(typeof(Nullable<>)))
            {
                if (value == null)
                    return null;

                System.ComponentModel.NullableConverter nullableConverter
                    = new System.ComponentModel.NullableConverter(conversionType);

                conversionType = nullableConverter.UnderlyingType;

            }

            // Enum.ToObject turns an integral value into the enum, e.g. 2 into the member whose
            // value is 2; this also runs for Nullable enums after unwrapping.
            if (conversionType.IsEnum)
                return Enum.ToObject(conversionType, value);

            // Other types go through IConvertible, e.g. a long 7 for an int property gives 7;
            // incompatible values throw InvalidCastException or FormatException.
            return Convert.ChangeType(value, conversionType);
        }
    }
}
