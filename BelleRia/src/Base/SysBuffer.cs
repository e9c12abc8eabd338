/*
 * Caches system metadata in one static DataSet shared by all instances: column definitions of user
 * tables, parameter types, parameter values and menus. Each new instance runs the four queries
 * again into that set. Callers then use it for schema lookups or read a whole cached table by
 * BufferType. A failed load shows the -111 message and marks the instance empty.
 */
using System;
using System.Data;
using System.Collections;

namespace BelleRia.Base
{
	public class SysBuffer
	{
		/// <summary>
		/// tableName, getBufferSql and BufferType are matched by index, so all three must keep the
		/// same order and length.
		/// </summary>
		private static string[] tableName = {
												"Structure",
												"ParamterType",
												"ParamterValue" ,
												"Menu"
											};
		private static string[] getBufferSql = {
												   // Structure,
												   @"SELECT 
									    SysO.name AS tableName,
									    ISNULL(SysC.colorder,0) AS columnOrder,
									    SysC.name AS columnName,
									    SysT.name AS typeName,
									    ISNULL(SysT.xtype,0) AS columnType,
									    ISNULL(SysC.length,0) AS columnSize,
									    ISNULL(SysC.xscale,0) AS columnScale,
									    ISNULL(SysC.isnullable,0) AS columnIsnullable
									    FROM syscolumns SysC
									    INNER JOIN systypes SysT ON SysC.xtype=SysT.xtype
									    INNER JOIN sysobjects SysO ON SysC.id = SysO.id
									      AND SysO.xtype = 'U' 
									    WHERE SysT.name <> 'sysname' And SysO.name<>'HR_SalaryTotalTemp' 
									    ORDER BY SysO.id",
												   // ParamterType,
												   "SELECT id,paramTypeID,paramTypeName,paramInModel,paramTypeFlag,modifyFlag FROM System_ParamType with(nolock) ORDER BY paramTypeID ",
												   // ParamterValue,
												   "SELECT ID,paramTypeID,paramValueID,paramValueName,paramValue  FROM System_ParamValue with(nolock) ORDER BY paramTypeID,paramValueID",
												   //Menu
												   "SELECT id,menuID,menuName,fatherMenuID,url,layer,isLeaf,iconIndex,orderID,hotKey FROM System_Menu with(nolock) ORDER BY menuID"
											   };

		public enum BufferType : short
		{
			Structure = 0,
			ParamterType,
			ParamterValue,
			Menu
		};

		/// <summary>
		///  用于判断一个SysBuffer是否是有效
		/// </summary>
		private bool isEmpty = false;		

		Database db = new Database();
		public SysBuffer()
		{
			load();
		}
		public bool load()
		{
			bool isOk = false;		
			try
			{
				// Query i fills the table named tableName[i], so the loading order decides which
				// table sits at index 0.
				for(int i = 0 ; i < getBufferSql.Length ; i++)
					db.Query(getBufferSql[i],null,tableName[i],buffer);					
				isOk = true;

			}
			catch
			{
                // An exception from any query ends the loop and shows the cache-load failure for
                // code -111. IsEmpty then reports true for this instance.
                PublicFuction.PopMsg(new ReturnCode() { Code = -111 });				                
				isOk = false;
			}
			isEmpty = !isOk;
			return isOk;
		}

		public bool IsEmpty
		{
			get{ return isEmpty ; }
		}

		private static DataSet buffer = new DataSet();

		public  Hashtable getStructures()
		{
			Hashtable structures = new Hashtable(360);
			string key = "";
			// Assumes the Structure result is Tables[0]. Keys are "table.column" in lower case,
			// and the first row for a key wins, so a second row for the same table and column is
			// skipped.
			for(int i = 0 , iCount = buffer.Tables[0].Rows.Count ; i < iCount ; i++){
				DataRow row = buffer.Tables[0].Rows[i];	
				key = string.Format("{0}.{1}",row["tableName"].ToString().ToLower(),row["columnName"].ToString().ToLower());
				if(structures[key] == null) structures.Add(key,new FieldInfo(row) );
			}
			return structures;
		}
		
		public  object[] getFieldNames(string tableName)
		{
			ArrayList names = new ArrayList();
			for(int i = 0 , iCount = buffer.Tables[0].Rows.Count ; i < iCount ; i++){
				DataRow row = buffer.Tables[0].Rows[i];
				// Matching ignores case, and the names are returned in lower case. An unknown
				// table gives an empty array.
				if(PublicFuction.CNullToStr(row["tableName"]).ToLower().Equals(tableName.ToLower()))
					names.Add(PublicFuction.CNullToStr(row["columnName"]).ToLower());
			}
			return names.ToArray();
		}
		public DataTable getBuffer(BufferType type)
		{
			// Casts the enum to an index into tableName. For example, BufferType.Menu (3) selects
			// the "Menu" table.
			return buffer.Tables[tableName[(short)type]];			
		}

		public static string[] TableNames
		{
			get{return tableName;}
		}

	}
}
