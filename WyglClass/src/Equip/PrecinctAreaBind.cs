/*
 * Stores and reads rows of Wygl_Equip_PrecinctAreaBind, each linking a house (HouseID and
 * HouseName) to an area (AreaID). PrecinctAreaBindEntity carries one row's columns, and
 * PrecinctAreaBind builds SQL for inserts, updates, deletes, a duplicate-house check and paged
 * reads, then hands it to DataSource. The typed Insert and Update send entity values as parameters
 * and take the acting user from BelleRia.Ado.SystemUsers.UserID, while the Hashtable overloads
 * build column lists from whatever keys the caller supplies. Paged reads come from a stored
 * procedure, and ConvertEntity turns each returned row into an entity.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using BelleRia;
using BelleRia.Base;
using System.Collections;

namespace WyglClass.Equip
{
	
	/// <summary>
	/// PrecinctAreaBindEntity 的摘要说明
	/// </summary>
	public class PrecinctAreaBindEntity
	{
		#region Model
		private long _ID;
		private long _HouseID;
		private string _HouseName;
		private long _AreaID;
		private string _Remark;
		private long _CreateUserID;
		private string _CreateUserName;
		private DateTime _CreateDate;
		private long _UpdateUserID;
		private string _UpdateUserName;
		private DateTime _UpdateDate;
		#endregion
		/// <summary>
		/// Leaves every field at its default (0, null or DateTime.MinValue); ConvertEntity relies
		/// on this for columns that come back empty.
		/// </summary>
		public PrecinctAreaBindEntity()
		{
		}

		/// <summary>
		/// Sets all eleven fields from the arguments in parameter order; several neighbouring
		/// parameters share a type, so arguments in the wrong order still compile.
		/// </summary>
		public PrecinctAreaBindEntity(long iD, long houseID, string houseName, long areaID, string remark, long createUserID, string createUserName, DateTime createDate, long updateUserID, string updateUserName, DateTime updateDate)
		{          
			_ID=iD;
			_HouseID=houseID;
			_HouseName=houseName;
			_AreaID=areaID;
			_Remark=remark;
			_CreateUserID=createUserID;
			_CreateUserName=createUserName;
			_CreateDate=createDate;
			_UpdateUserID=updateUserID;
			_UpdateUserName=updateUserName;
			_UpdateDate=updateDate;
		}
		#region "公共属性"
		public long ID
        {
			get{return _ID;}
			set{_ID=value;}
		}
		public long HouseID
        {
			get{return _HouseID;}
			set{_HouseID=value;}
		}
		public string HouseName
        {
			get{return _HouseName;}
			set{_HouseName=value;}
		}
		public long AreaID
        {
			get{return _AreaID;}
			set{_AreaID=value;}
		}
		public string Remark
        {
			get{return _Remark;}
			set{_Remark=value;}
		}
		public long CreateUserID
        {
			get{return _CreateUserID;}
			set{_CreateUserID=value;}
		}
		public string CreateUserName
        {
			get{return _CreateUserName;}
			set{_CreateUserName=value;}
		}
		public DateTime CreateDate
        {
			get{return _CreateDate;}
			set{_CreateDate=value;}
		}
		public long UpdateUserID
        {
			get{return _UpdateUserID;}
			set{_UpdateUserID=value;}
		}
		public string UpdateUserName
        {
			get{return _UpdateUserName;}
			set{_UpdateUserName=value;}
		}
		public DateTime UpdateDate
        {
			get{return _UpdateDate;}
			set{_UpdateDate=value;}
		}
		#endregion
	}

	/// <summary>
	/// Holds no state; each call builds its own SQL text and parameter list, so one instance can
	/// serve any number of calls.
	/// </summary>
	public class PrecinctAreaBind
	{
		/// <summary>
		/// Only HouseID, HouseName and AreaID are read from the entity; ID, Remark, dates and user
		/// names are ignored. The new key comes back through id: the batch's first row holds it,
		/// and id is 0 when no row is returned, so check id as well as returnCode.
		/// </summary>
		public ReturnCode Insert(PrecinctAreaBindEntity precinctAreaBind ,out long id)
		{
			ParameterList parameterList = new ParameterList();
			parameterList.addParameter( "@HouseID" ,SqlDbType.BigInt  , 8 , precinctAreaBind.HouseID );
			parameterList.addParameter( "@HouseName" ,SqlDbType.VarChar  , 50 , precinctAreaBind.HouseName );
			parameterList.addParameter( "@AreaID" ,SqlDbType.BigInt  , 8 , precinctAreaBind.AreaID );
			// The creating user comes from the shared session value, so setting
			// precinctAreaBind.CreateUserID has no effect here.
			parameterList.addParameter( "@CreateUserID" ,SqlDbType.BigInt  , 8 , BelleRia.Ado.SystemUsers.UserID );

			StringBuilder strSql = new StringBuilder();
			strSql.AppendLine("Insert into  Wygl_Equip_PrecinctAreaBind(HouseID,HouseName,AreaID,CreateUserID)");
			strSql.AppendLine("     values(@HouseID,@HouseName,@AreaID,@CreateUserID)");
			// Runs in the same batch as the insert, so SCOPE_IDENTITY returns the identity of the
			// row just added in this scope.
			strSql.AppendLine("select SCOPE_IDENTITY()");

			DataTable dt=new DataTable();
			ReturnCode returnCode = DataSource.Query(strSql.ToString(), parameterList ,dt);
            if (dt.Rows.Count > 0)
            {
                id = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            }
            else
            {
                id = 0;
            }
			return returnCode;
		}

		/// <summary>
		/// Rewrites HouseID, HouseName and AreaID on the row whose ID equals precinctAreaBind.ID,
		/// stamps UpdateUserID from the session and UpdateDate from the server clock; Remark is not
		/// written. An ID that matches no row changes nothing.
		/// </summary>
		public ReturnCode Update(PrecinctAreaBindEntity precinctAreaBind)
		{
			ParameterList parameterList = new ParameterList();
        	parameterList.addParameter( "@ID" ,SqlDbType.BigInt  , 8 , precinctAreaBind.ID );
			parameterList.addParameter( "@HouseID" ,SqlDbType.BigInt  , 8 , precinctAreaBind.HouseID );
			parameterList.addParameter( "@HouseName" ,SqlDbType.VarChar  , 50 , precinctAreaBind.HouseName );
			parameterList.addParameter( "@AreaID" ,SqlDbType.BigInt  , 8 , precinctAreaBind.AreaID );
			parameterList.addParameter( "@UpdateUserID" ,SqlDbType.BigInt  , 8 , BelleRia.Ado.SystemUsers.UserID );

			StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("Update Wygl_Equip_PrecinctAreaBind set HouseID=@HouseID,HouseName=@HouseName,AreaID=@AreaID,UpdateUserID=@UpdateUserID,UpdateDate=getdate()");
			strSql.AppendLine("where ID=@ID");
		    ReturnCode returnCode = DataSource.Execute(strSql.ToString(),parameterList);

			return returnCode;
		}

		/// <summary>
		/// Only ids that ToIdList accepts reach the statement, so "3, x,7" deletes rows 3 and 7.
		/// </summary>
		public ReturnCode Delete(string ids)
		{
			ReturnCode returnCode =new  ReturnCode();
			returnCode = DataSource.Execute("Delete from Wygl_Equip_PrecinctAreaBind where id in(" + ToIdList(ids) + ")");
			return returnCode;
		}

		/// <summary>
		/// Trims each comma-separated part and keeps it only if it parses as a long; blanks, text
		/// and values beyond the long range are dropped, and commas are added only between kept
		/// values. Example: " 12,,abc, 5 " gives "12,5"; null gives an empty string.
		/// </summary>
		private static string ToIdList(string ids)
		{
			StringBuilder sb = new StringBuilder();
			if (ids != null)
			{
				foreach (string part in ids.Split(','))
				{
					long value;
					if (long.TryParse(part.Trim(), out value))
					{
						if (sb.Length > 0)
						{
							sb.Append(",");
						}
						sb.Append(value);
					}
				}
			}
			return sb.ToString();
		}

		/// <summary>
		/// Returns 1 when a row other than id already binds houseid, and 0 otherwise, because the
		/// query selects the constant 1. Before an insert, pass an id that matches no row, such as
		/// the 0 an unsaved entity carries, so nothing is excluded.
		/// </summary>
		public int CheckHouse(long houseid, long id)
		{
			int result = 0;
			System.Data.DataSet ds = new System.Data.DataSet();
			ReturnCode returnCode = DataSource.Query("select 1 from Wygl_Equip_PrecinctAreaBind where houseid in(" + houseid + ") and id <>" + id, ds);
			// Only the first row is read; several rows come back when the house is bound more than
			// once.
			if (ds.Tables[0].Rows.Count > 0)
			{
				result = PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
			}
			else
			{
                result = 0;
			}
			return result;
		}

		/// <summary>
		/// Sends the single id through the string overload, so it passes the same ToIdList
		/// filtering.
		/// </summary>
		public ReturnCode Delete(long id)
		{
			return Delete(id.ToString());
		}

		/// <summary>
		/// Returns the raw joined table rather than an entity; the table is empty when no row has
		/// that id.
		/// </summary>
		public DataTable GetEntity(long id)
		{
			DataTable dt = Get(id);
			return dt; 
		}

		public List<PrecinctAreaBindEntity> GetListByQuery( int pageSize , int currentPage, string condition,string orderby, out int totalCount)
		{
			// totalCount is the count across all pages, not just this one, and comes from the
			// procedure's second result table.
			DataTable tb = GetByQuery( pageSize, currentPage, condition ,  orderby, out totalCount);
			List<PrecinctAreaBindEntity> entityList = new List<PrecinctAreaBindEntity>();
        		PrecinctAreaBindEntity entity;
	
			foreach (DataRow dr in tb.Rows)
			{
				entity = ConvertEntity(dr);
				entityList.Add(entity);
			}

			return entityList;
		}

		/// <summary>
		/// 根据Hashtable插入数据，如果ht中有此表中主键且值不为空，则从插入指定的主键，如果值为空则报错。
		/// 如果插入成功返回插入记录的主键值。
		/// </summary>
		/// <param name="ht"></param>
		/// <param name="id"></param>
		/// <returns></returns>	
		public ReturnCode Insert(Hashtable ht,out long id)
		{
			// Each key becomes a bracketed column name with spaces removed, and each value becomes
			// a quoted literal, or Null when its text is exactly empty. Keys and values are
			// appended in the same pass, so the nth column always pairs with the nth value even
			// though Hashtable order is unspecified; {HouseID:5, Remark:""} gives [HouseID] with
			// '5' and [Remark] with Null.
			IDictionaryEnumerator myEnumerator = ht.GetEnumerator();

			StringBuilder strSql = new StringBuilder();
			StringBuilder strSql1 = new StringBuilder();
			StringBuilder strSqlValues = new StringBuilder();
			while (myEnumerator.MoveNext())
			{
				strSql1.Append("["+myEnumerator.Key.ToString().CStrToSqlStr().Replace(" ","")+"],");
				
				if(!myEnumerator.Value.ToString().Equals(""))
			    {
        			strSqlValues.Append("'"+myEnumerator.Value.ToString().CStrToSqlStr()+"',");
			    }
				else
				{
				    strSqlValues.Append("Null,");
				}

			}

			// Cuts the trailing comma each loop pass left behind; an empty Hashtable builds no
			// statement at all.
			if (strSql1.Length > 0)
			{
				strSql.AppendLine("Insert into Wygl_Equip_PrecinctAreaBind ");
				strSql.AppendLine("(");
				strSql.AppendLine(strSql1.ToString().Substring(0,strSql1.ToString().Length-1));
				strSql.AppendLine(")");
				strSql.AppendLine("values");
				strSql.AppendLine("(");
				strSql.AppendLine(strSqlValues.ToString().Substring(0,strSqlValues.ToString().Length-1));
				strSql.AppendLine(")");
				strSql.AppendLine("select SCOPE_IDENTITY()");
			}
			DataTable dt=new DataTable();
		    ReturnCode returnCode = DataSource.Query(strSql.ToString(), null, dt);
            // Reads the new key from the first row that the trailing select SCOPE_IDENTITY()
            // returns.
            id = PublicFuction.CNullToInt64(dt.Rows[0][0]);
			return returnCode;
		}
		/// <summary>
		/// 根据Hashtable更新数据
		/// </summary>
		/// <param name="ht"></param>
		/// <param name="id"></param>
		/// <returns></returns>
		public ReturnCode Update(Hashtable ht, long id)
		{
			StringBuilder strSql = new StringBuilder();

			IDictionaryEnumerator myEnumerator = ht.GetEnumerator();

			strSql.AppendLine("Update Wygl_Equip_PrecinctAreaBind Set");
			// i only records whether the first assignment has been written, so a comma precedes
			// every assignment after the first.
			int i = 1;

			while (myEnumerator.MoveNext())
			{
				if (i>1)
				{
					strSql.Append(",");
				}
                else
                {
                    i++;
                }
				
                // Whitespace-only values count as empty here and become Null, whereas the
                // Hashtable Insert treats only the exact empty string as Null.
                if (!myEnumerator.Value.ToString().Trim().Equals(""))
				{
					// Single quotes inside the value are doubled, so a'b is written as 'a''b'.
					strSql.Append("["+myEnumerator.Key.ToString()+"]='" + myEnumerator.Value.ToString().Replace("'", "''") + "'");
				}
				else
				{
					strSql.Append("["+myEnumerator.Key.ToString()+"]=Null");
				}
			}

			if (strSql.Length > 0)
			{
                strSql.AppendLine(" where ID=" + id);
			}
		    ReturnCode returnCode = DataSource.Execute(strSql.ToString());
		
			return returnCode;
		}

		#region 保护类函数
		/// <summary>
		/// ID 获取_PrecinctAreaBind记录
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		private DataTable Get(long id)
        {
            // The left join to the area class table supplies AreaName for AreaID and keeps the
            // binding row even when no area matches; AreaName is then null.
            StringBuilder sbSql=new StringBuilder();
			sbSql.AppendLine("select a.*,b.ClassName AreaName from Wygl_Equip_PrecinctAreaBind a ");
			sbSql.AppendLine("          left join Wygl_Equip_PrecinctAreaClass b on a.areaid=b.id ");
			
			sbSql.AppendLine("          left join System_Users a7 on a.UpdateUserID=a7.UserID ");

			sbSql.AppendLine("where a.Id=" + id);

			DataTable tb=new DataTable();
			DataSource.Query(sbSql.ToString(), null, tb);

			return tb;
        }

		/// <summary>
		/// 将DataRow的值赋值entity
		/// </summary>
		/// <param name="dr"></param>
		/// <returns></returns>
		private PrecinctAreaBindEntity ConvertEntity(DataRow dr)
		{
			// Reads every column by name, so the row must carry ID, HouseID, HouseName, AreaID,
			// Remark, CreateUserID, CreateUserName, CreateDate, UpdateUserID, UpdateUserName and
			// UpdateDate, or the DataRow indexer throws. Numbers and dates are parsed only when
			// their text is non-empty, so DBNull leaves 0 or DateTime.MinValue, and string columns
			// turn DBNull into "".
			PrecinctAreaBindEntity entity = new  PrecinctAreaBindEntity();
			if(dr["ID"].ToString()!="")
			{
				entity.ID=long.Parse(dr["ID"].ToString());
			}
			if(dr["HouseID"].ToString()!="")
			{
				entity.HouseID=long.Parse(dr["HouseID"].ToString());
			}
			entity.HouseName=dr["HouseName"].ToString();
			if(dr["AreaID"].ToString()!="")
			{
				entity.AreaID=long.Parse(dr["AreaID"].ToString());
			}
			entity.Remark=dr["Remark"].ToString();
			if(dr["CreateUserID"].ToString()!="")
			{
				entity.CreateUserID=long.Parse(dr["CreateUserID"].ToString());
			}
			entity.CreateUserName=dr["CreateUserName"].ToString();
			if(dr["CreateDate"].ToString()!="")
			{
				entity.CreateDate=DateTime.Parse(dr["CreateDate"].ToString());
			}
			if(dr["UpdateUserID"].ToString()!="")
			{
				entity.UpdateUserID=long.Parse(dr["UpdateUserID"].ToString());
			}
			entity.UpdateUserName=dr["UpdateUserName"].ToString();
			if(dr["UpdateDate"].ToString()!="")
			{
				entity.UpdateDate=DateTime.Parse(dr["UpdateDate"].ToString());
			}
			return entity;
		}

		/// <summary>
		/// 返回_PrecinctAreaBind 绑定DataTable
		/// </summary>
		/// <param name="pageSize"></param>
		/// <param name="currentPage"></param>
		/// <param name="condition"></param>
		/// <returns></returns>
		public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
		{
			// condition goes to the procedure as an NVarChar of up to 1000 characters. The
			// procedure must return the page as its first table and the total as the single cell
			// of its second table; missing either table makes the indexing throw.
			ParameterList parameterList = new ParameterList();

			parameterList.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
			parameterList.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
			parameterList.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
			DataSet ds = new System.Data.DataSet();
			ReturnCode returnCode = DataSource.RunProc("Wygl_Equip_PrecinctAreaBind_GetByQuery", parameterList, ds);
			totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
			return ds.Tables[0];
		}
		/// <summary>
		/// Same query, with the total count discarded.
		/// </summary>
		private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
		{
		    int totalCount=0;
			return GetByQuery(pageSize, currentPage, condition,  orderby, out totalCount);
		}

		/// <summary>
		/// 返回_PrecinctAreaBind 绑定的记录数
		/// </summary>
		/// <param name="condition"></param>
		/// <returns></returns>
		private int GetByQueryCount(string condition)
		{
			// Asks a separate procedure for the count alone and reads the first cell of its first
			// result table.
			ParameterList parameterList = new ParameterList();

			parameterList.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
			DataSet ds = new System.Data.DataSet();
			ReturnCode returnCode = DataSource.RunProc("Wygl_Equip_PrecinctAreaBind_GetByQueryCount", parameterList, ds);
			return PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
		}
		#endregion
	}
}
