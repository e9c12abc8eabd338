// Stand-in for the Grove ORM's entity factory: loads, inserts, updates and removes attribute-mapped entities through System.Data.SqlClient.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Reflection;
using System.Text;

namespace Grove.ORM
{
    public class EntityFactory
    {
        private readonly string connectionString;

        /// <summary>Connection string of factories made without one: the appSettings value "ConnectionString".</summary>
        private static string DefaultConnectionString
        {
            get { return System.Configuration.ConfigurationManager.AppSettings["ConnectionString"]; }
        }

        /// <summary>Uses DefaultConnectionString.</summary>
        public EntityFactory()
            : this(null)
        {
        }

        public EntityFactory(string connectionString)
        {
            this.connectionString = connectionString;
        }

        private string ConnectionString
        {
            get { return string.IsNullOrEmpty(connectionString) ? DefaultConnectionString : connectionString; }
        }

        /// <summary>First entity of the type matching the condition (a SQL WHERE fragment), or null.</summary>
        public object GetObject(Type type, string condition)
        {
            return GetObject(type, condition, null);
        }

        public object GetObject(Type type, string condition, string order)
        {
            ArrayList list = GetObjectSet(type, condition, order);
            return list.Count > 0 ? list[0] : null;
        }

        /// <summary>All entities of the type matching the condition, in the given order.</summary>
        public ArrayList GetObjectSet(Type type, string condition)
        {
            return GetObjectSet(type, condition, null);
        }

        public ArrayList GetObjectSet(Type type, string condition, string order)
        {
            EntityMap map = EntityMap.Of(type);
            string sql = "SELECT * FROM " + map.TableName;
            if (!string.IsNullOrEmpty(condition)) sql += " WHERE " + condition;
            if (!string.IsNullOrEmpty(order)) sql += " ORDER BY " + order;
            DataTable table = new DataTable();
            using (SqlConnection conn = new SqlConnection(ConnectionString))
            using (SqlDataAdapter adapter = new SqlDataAdapter(sql, conn))
            {
                adapter.Fill(table);
            }
            ArrayList result = new ArrayList();
            foreach (DataRow row in table.Rows)
                result.Add(map.Create(row));
            return result;
        }

        /// <summary>Inserts the entity; the key property gets the new identity.</summary>
        public void Insert(object entity)
        {
            EntityMap map = EntityMap.Of(entity.GetType());
            StringBuilder fields = new StringBuilder();
            StringBuilder values = new StringBuilder();
            using (SqlConnection conn = new SqlConnection(ConnectionString))
            using (SqlCommand cmd = conn.CreateCommand())
            {
                int i = 0;
                foreach (KeyValuePair<string, PropertyInfo> field in map.Fields)
                {
                    if (i > 0) { fields.Append(","); values.Append(","); }
                    fields.Append("[").Append(field.Key).Append("]");
                    values.Append("@p").Append(i);
                    cmd.Parameters.AddWithValue("@p" + i, field.Value.GetValue(entity, null) ?? DBNull.Value);
                    i++;
                }
                cmd.CommandText = "INSERT INTO " + map.TableName + " (" + fields + ") VALUES (" + values + "); SELECT SCOPE_IDENTITY()";
                conn.Open();
                object id = cmd.ExecuteScalar();
                if (map.Key != null && id != null && id != DBNull.Value)
                    map.Key.Value.Value.SetValue(entity, Convert.ChangeType(id, Nullable.GetUnderlyingType(map.Key.Value.Value.PropertyType) ?? map.Key.Value.Value.PropertyType), null);
            }
        }

        /// <summary>Updates every mapped field of the row with the entity's key.</summary>
        public void Update(object entity)
        {
            EntityMap map = EntityMap.Of(entity.GetType());
            StringBuilder sets = new StringBuilder();
            using (SqlConnection conn = new SqlConnection(ConnectionString))
            using (SqlCommand cmd = conn.CreateCommand())
            {
                int i = 0;
                foreach (KeyValuePair<string, PropertyInfo> field in map.Fields)
                {
                    if (i > 0) sets.Append(",");
                    sets.Append("[").Append(field.Key).Append("]=@p").Append(i);
                    cmd.Parameters.AddWithValue("@p" + i, field.Value.GetValue(entity, null) ?? DBNull.Value);
                    i++;
                }
                cmd.CommandText = "UPDATE " + map.TableName + " SET " + sets + " WHERE " + map.KeyCondition(cmd, entity);
                conn.Open();
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>Deletes the row with the entity's key.</summary>
        public void Remove(object entity)
        {
            EntityMap map = EntityMap.Of(entity.GetType());
            using (SqlConnection conn = new SqlConnection(ConnectionString))
            using (SqlCommand cmd = conn.CreateCommand())
            {
                cmd.CommandText = "DELETE FROM " + map.TableName + " WHERE " + map.KeyCondition(cmd, entity);
                conn.Open();
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>Table, key and field mapping read from the attributes of an entity type.</summary>
        private class EntityMap
        {
            private static readonly Dictionary<Type, EntityMap> maps = new Dictionary<Type, EntityMap>();

            public string TableName;
            public KeyValuePair<string, PropertyInfo>? Key;
            public List<KeyValuePair<string, PropertyInfo>> Fields = new List<KeyValuePair<string, PropertyInfo>>();
            private Type type;

            public static EntityMap Of(Type type)
            {
                lock (maps)
                {
                    EntityMap map;
                    if (!maps.TryGetValue(type, out map))
                    {
                        map = new EntityMap(type);
                        maps[type] = map;
                    }
                    return map;
                }
            }

            private EntityMap(Type type)
            {
                this.type = type;
                DataTableAttribute table = (DataTableAttribute)Attribute.GetCustomAttribute(type, typeof(DataTableAttribute), true);
                if (table == null)
                    throw new InvalidOperationException(type.FullName + " has no DataTable attribute");
                TableName = table.TableName;
                foreach (PropertyInfo p in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
                {
                    KeyFieldAttribute key = (KeyFieldAttribute)Attribute.GetCustomAttribute(p, typeof(KeyFieldAttribute));
                    if (key != null)
                    {
                        Key = new KeyValuePair<string, PropertyInfo>(key.FieldName, p);
                        continue;
                    }
                    DataFieldAttribute field = (DataFieldAttribute)Attribute.GetCustomAttribute(p, typeof(DataFieldAttribute));
                    if (field != null && p.CanRead && p.CanWrite)
                        Fields.Add(new KeyValuePair<string, PropertyInfo>(field.FieldName, p));
                }
            }

            public object Create(DataRow row)
            {
                object entity = Activator.CreateInstance(type);
                if (Key != null) Set(entity, Key.Value, row);
                foreach (KeyValuePair<string, PropertyInfo> field in Fields)
                    Set(entity, field, row);
                return entity;
            }

            public string KeyCondition(SqlCommand cmd, object entity)
            {
                if (Key == null)
                    throw new InvalidOperationException(type.FullName + " has no KeyField attribute");
                cmd.Parameters.AddWithValue("@key", Key.Value.Value.GetValue(entity, null));
                return "[" + Key.Value.Key + "]=@key";
            }

            private static void Set(object entity, KeyValuePair<string, PropertyInfo> field, DataRow row)
            {
                if (!row.Table.Columns.Contains(field.Key)) return;
                object value = row[field.Key];
                if (value == DBNull.Value) return;
                Type target = Nullable.GetUnderlyingType(field.Value.PropertyType) ?? field.Value.PropertyType;
                if (target.IsEnum)
                    value = Enum.ToObject(target, Convert.ToInt64(value));
                else if (target == typeof(char) && value is string)
                    value = ((string)value).Length > 0 ? ((string)value)[0] : '\0';
                else if (!target.IsInstanceOfType(value))
                    value = Convert.ChangeType(value, target);
                field.Value.SetValue(entity, value, null);
            }
        }
    }
}
