/*
 * Holds a table name and a map from field name to FieldInfo. addField is the only way fields are
 * added, and it also clears the IsEmpty flag once the map holds an entry.
 */
using System;
using System.Collections;
using Grove;
using BelleRia;

namespace BelleRia
{
    public class TableInfo
    {
        String tableName;
        private bool isEmpty = true;
        private Hashtable fields = new Hashtable();

        public TableInfo()
		{
        }

        public TableInfo(String name) {
            tableName = name;
        }

        public String Name {
            get {
                return tableName; 
            }
            set {
                tableName = value; 
            }
        }

        public bool IsEmpty {
            get {
                return isEmpty;
            }
        }

        public int FieldCount
        {
            get { return fields == null ? 0 : fields.Count; }
        }

        public void addField(FieldInfo field) {
            // Hashtable.Add throws on a duplicate or null field name, so each name can be added
            // once. Since fields are never removed, IsEmpty can only go from true to false.
            fields.Add(field.Name, field);
            isEmpty = fields == null || !(fields.Count > 0);
        }

        public FieldInfo getField(String fieldName) {
            if (fields.ContainsKey(fieldName)) return (FieldInfo)fields[fieldName];
            else return null;
        }

        public String[] getFiledNames() {
            String[] colNames = new String[fields.Count];
            // Names come back in Hashtable key order, not in the order they were added.
            fields.Keys.CopyTo(colNames, 0);
            return colNames;
        }
    }
}
