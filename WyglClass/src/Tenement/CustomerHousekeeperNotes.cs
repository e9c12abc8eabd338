/*
 * Reads and writes rows of the WygL_Tenement_CustomerHousekeeperNotes table through DataSource.
 * Writes come either from a typed CustomerHousekeeperNotesEntity with bound parameters or from a
 * Hashtable of column names to values that is built into SQL text. Inserts return the new identity
 * through an out parameter by appending select SCOPE_IDENTITY(), and each write passes back the
 * ReturnCode from DataSource. Reads go through Get, which joins System_Users for the creator's
 * name, or through a paging stored procedure; both feed rows to ConvertEntity, which maps columns
 * onto an entity. Delete accepts a comma-separated id list and keeps only the parts that parse as
 * long.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Text;
using System.Data;
using BelleRia;
using BelleRia.Base;

namespace WyglClass.Tenement
{
    /// <summary>
    /// Holds no fields, so each call builds its own SQL and parameters, and instances share no
    /// state between calls.
    /// </summary>
    public  class  CustomerHousekeeperNotes
    {
		/// <summary>
		/// Binds each entity field as a typed parameter and runs the insert and select
		/// SCOPE_IDENTITY() as one query, so the identity read back is the one generated in this
		/// statement's scope; ID is not bound and is assigned by the database.
		/// </summary>
		public ReturnCode Insert(CustomerHousekeeperNotesEntity customerHousekeeperNotes,out long id )
        {
			ParameterList paraList =new ParameterList();
			paraList.addParameter("@CustomerID", SqlDbType.BigInt, 8,customerHousekeeperNotes.CustomerID);
		    paraList.addParameter("@NoteType", SqlDbType.Int, 4,customerHousekeeperNotes.NoteType);
		    paraList.addParameter("@NoteContent", SqlDbType.VarChar, 200,customerHousekeeperNotes.NoteContent);
		    paraList.addParameter("@NoteContentID", SqlDbType.Int, 4,customerHousekeeperNotes.NoteContentID);
		    paraList.addParameter("@CreateUserID", SqlDbType.BigInt, 8,customerHousekeeperNotes.CreateUserID);
		    paraList.addParameter("@CreateDate", SqlDbType.DateTime, 8,customerHousekeeperNotes.CreateDate);
		    paraList.addParameter("@InTime", SqlDbType.DateTime, 8,customerHousekeeperNotes.InTime);
		    paraList.addParameter("@OutTime", SqlDbType.DateTime, 8,customerHousekeeperNotes.OutTime);
		    paraList.addParameter("@NoteReason", SqlDbType.VarChar, 200,customerHousekeeperNotes.NoteReason);
		    paraList.addParameter("@Remarks", SqlDbType.VarChar, 200,customerHousekeeperNotes.Remarks);
		    StringBuilder sql=new StringBuilder();
            sql.AppendLine("Insert into  WygL_Tenement_CustomerHousekeeperNotes(CustomerID,NoteType,NoteContent,NoteContentID,CreateUserID,CreateDate,InTime,OutTime,NoteReason,Remarks)");
            sql.AppendLine("     values(@CustomerID,@NoteType,@NoteContent,@NoteContentID,@CreateUserID,@CreateDate,@InTime,@OutTime,@NoteReason,@Remarks)");
            sql.AppendLine("select SCOPE_IDENTITY()");

            DataTable dt = new DataTable();
            ReturnCode returnCode = DataSource.Query(sql.ToString(), paraList, dt);

            // When the query yields no row, id is set to 0, and the ReturnCode is returned either
            // way.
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
        /// Rewrites every column of the row whose ID matches, including CreateUserID and
        /// CreateDate, so any entity field the caller left unset overwrites the stored value with
        /// whatever the entity holds.
        /// </summary>
        public ReturnCode Update(CustomerHousekeeperNotesEntity customerHousekeeperNotes)
        {
			ParameterList paraList =new ParameterList();
			paraList.addParameter("@ID",SqlDbType.BigInt,8, customerHousekeeperNotes.ID);
            paraList.addParameter("@CustomerID",SqlDbType.BigInt,8, customerHousekeeperNotes.CustomerID);
		    paraList.addParameter("@NoteType",SqlDbType.Int,4, customerHousekeeperNotes.NoteType);
		    paraList.addParameter("@NoteContent",SqlDbType.VarChar,200, customerHousekeeperNotes.NoteContent);
		    paraList.addParameter("@NoteContentID",SqlDbType.Int,4, customerHousekeeperNotes.NoteContentID);
		    paraList.addParameter("@CreateUserID",SqlDbType.BigInt,8, customerHousekeeperNotes.CreateUserID);
		    paraList.addParameter("@CreateDate",SqlDbType.DateTime,8, customerHousekeeperNotes.CreateDate);
		    paraList.addParameter("@InTime",SqlDbType.DateTime,8, customerHousekeeperNotes.InTime);
		    paraList.addParameter("@OutTime",SqlDbType.DateTime,8, customerHousekeeperNotes.OutTime);
		    paraList.addParameter("@NoteReason",SqlDbType.VarChar,200, customerHousekeeperNotes.NoteReason);
		    paraList.addParameter("@Remarks",SqlDbType.VarChar,200, customerHousekeeperNotes.Remarks);
		    StringBuilder sql = new StringBuilder();

            sql.AppendLine("Update WygL_Tenement_CustomerHousekeeperNotes set CustomerID=@CustomerID,NoteType=@NoteType,NoteContent=@NoteContent,NoteContentID=@NoteContentID,CreateUserID=@CreateUserID,CreateDate=@CreateDate,InTime=@InTime,OutTime=@OutTime,NoteReason=@NoteReason,Remarks=@Remarks");
            sql.AppendLine("where ID=@ID");

            ReturnCode returnCode = DataSource.Execute(sql.ToString(), paraList);
            return returnCode;
        }
        
        /// <summary>
        /// Accepts ids such as "12, x ,7": each part is trimmed and kept only if long.TryParse
        /// succeeds, then rendered again from the parsed number, giving "in(12,7)".
        /// </summary>
        public ReturnCode Delete(string ids)
        {
            ReturnCode returnCode = new ReturnCode();

            List<string> safeIds = new List<string>();
            foreach (string part in (ids ?? string.Empty).Split(','))
            {
                long value;
                if (long.TryParse(part.Trim(), out value))
                {
                    safeIds.Add(value.ToString());
                }
            }

            // The text joined into the IN list comes only from long.ToString of parsed values,
            // never from the raw input; if no part parses, the list between the parentheses is
            // empty.
            returnCode = DataSource.Execute("Delete from WygL_Tenement_CustomerHousekeeperNotes where id in(" + string.Join(",", safeIds) + ")", null);

            return returnCode;
        }
        /// <summary>
        /// Routes one id through the string overload, so both overloads share the same parsing and
        /// statement.
        /// </summary>
        public ReturnCode Delete(long id)
        {
            return Delete(id.ToString());
        }

        
        /// <summary>
        /// Expects Get to return at least one row; for an id with no row, Rows[0] throws
        /// IndexOutOfRangeException instead of returning null.
        /// </summary>
        public CustomerHousekeeperNotesEntity GetEntity(long id)
        {
            DataTable dt = Get(id);
            
            return ConvertEntity(dt.Rows[0]);
        }

        /// <summary>
        /// Converts the page rows in the order the stored procedure returned them; totalCount comes
        /// from the procedure's second result set, not from the list length.
        /// </summary>
        public List<CustomerHousekeeperNotesEntity> GetListByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            DataTable dt = GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
            List<CustomerHousekeeperNotesEntity> list = new List<CustomerHousekeeperNotesEntity>();

            CustomerHousekeeperNotesEntity customerHousekeeperNotes;
            foreach (DataRow drCur in dt.Rows)
            {
                customerHousekeeperNotes = ConvertEntity(drCur);
                list.Add(customerHousekeeperNotes);
            }

            return list;
        }

      public ReturnCode Insert(Hashtable ht, out long id)
        {
            IDictionaryEnumerator  dict = ht.GetEnumerator();
            StringBuilder sql = new StringBuilder();

            StringBuilder fieldname = new StringBuilder();
            StringBuilder fieldvalue = new StringBuilder();


            // Name and value are appended in the same iteration, so the column list and the value
            // list stay aligned even though Hashtable enumeration order is unspecified. Example:
            // {NoteType:"2", Remarks:""} yields ([NoteType],[Remarks]) values ('2',Null), possibly
            // with the pairs in the other order.
            while (dict.MoveNext())
            {
                // Keys pass through CStrToSqlStr, lose all spaces, and are then bracketed by
                // QuoteColumnName; each value is written as a quoted string literal, and an empty
                // value becomes Null.
                fieldname.Append(QuoteColumnName(PublicFuction.CStrToSqlStr(dict.Key.ToString()).Replace(" ", "")) + ",");
                if (!dict.Value.ToString().Equals(""))
                {
                    fieldvalue.Append("'" + PublicFuction.CStrToSqlStr(dict.Value.ToString()) + "',");
                }
                else
                {
                    fieldvalue.Append("Null" + ",");

                }
            }
            // Each entry leaves a trailing comma, which the Substring calls below remove; an empty
            // Hashtable builds no statement text.
            if (fieldname.Length>0) 
            {
                sql.AppendLine("Insert into WygL_Tenement_CustomerHousekeeperNotes ");
                sql.AppendLine("(");
                sql.AppendLine(fieldname.ToString().Substring(0, fieldname.ToString().Length - 1));
                sql.AppendLine(")");
                sql.AppendLine("values");
                sql.AppendLine("(");
                sql.AppendLine(fieldvalue.ToString().Substring(0, fieldvalue.ToString().Length - 1));
                sql.AppendLine(")");
                sql.AppendLine("select SCOPE_IDENTITY()");
            }
          
            DataTable dt = new DataTable();
            ReturnCode returnCode = DataSource.Query(sql.ToString(), null, dt);

            // Reads the SCOPE_IDENTITY cell; if the query yields no row, the out id is 0.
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
        /// Writes each Hashtable entry as a column assignment on the row with the given ID.
        /// </summary>
        public ReturnCode Update(Hashtable ht, long id)
        {
            StringBuilder sql = new StringBuilder();

            IDictionaryEnumerator  dict = ht.GetEnumerator();

            sql.AppendLine("Update WygL_Tenement_CustomerHousekeeperNotes Set");
             // i starts at 1, so the first entry gets no leading comma; after it, i is 2 and every
             // later entry is prefixed with one.
             int i = 1;
             while (dict.MoveNext())
             {
                 if (i > 1)
                     {
                        sql.Append(",");
                    }
                    else
                    {
                        i = i + 1;
                    }
                    // Unlike the Hashtable Insert, keys are bracketed as given, with spaces kept
                    // and no CStrToSqlStr step.
                    sql.Append(QuoteColumnName(dict.Key.ToString()) + "=");

                    // A value that is empty after trimming, such as " ", becomes Null; other
                    // values stay untrimmed with each single quote doubled. Example:
                    // {Remarks:"it's"} with id 5 gives Set [Remarks]='it''s' where ID=5.
                    if (!dict.Value.ToString().Trim().Equals(""))
                    {
                        sql.Append("'" + dict.Value.ToString().Replace("'", "''") + "'");
                    }
                    else
                    {
                        sql.Append("Null");
                    }
                }

                if (sql.Length > 0) 
                {
                sql.AppendLine(" where ID="+id);
                }
           
            ReturnCode returnCode = DataSource.Execute(sql.ToString(), null);
            return returnCode;
        }
        #region 基本

        /// <summary>
        /// 返回某表某行的数据
        /// </summary>
        private DataTable Get(long id)
        {
            // The left join keeps the note row even when the creator has no System_Users record,
            // and CreateUserName is then NULL; with(nolock) reads without shared locks, so rows
            // from uncommitted transactions can be returned.
            StringBuilder strSql = new StringBuilder();
                  
		    strSql.AppendLine("select a.*,a5.UserName as CreateUserName from WygL_Tenement_CustomerHousekeeperNotes a with(nolock) ");
            strSql.AppendLine("          left join System_Users a5 with(nolock) on a.CreateUserID=a5.UserID ");
			
			strSql.AppendLine("where a.Id="+id);

            DataTable dt = new DataTable();
            DataSource.Query(strSql.ToString(), null, dt);

            return dt;
        }      

        /// <summary>
        /// Wraps a name in square brackets and doubles any closing bracket inside it, so "a]b"
        /// becomes "[a]]b]" and is read as one identifier.
        /// </summary>
        private static string QuoteColumnName(string name)
        {
            return "[" + name.Replace("]", "]]") + "]";
        }

        #endregion

        #region 自动生成过来的


        /// <summary>
        /// DataRow转成CustomerHousekeeperNotesEntity对象
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        private CustomerHousekeeperNotesEntity ConvertEntity(DataRow dr)
        {
            // A NULL column reads as DBNull, whose ToString is empty. Numeric and date fields are
            // therefore parsed only when the string is not empty and otherwise keep the entity's
            // initial value; string fields receive the empty string.
            CustomerHousekeeperNotesEntity customerHousekeeperNotes = new CustomerHousekeeperNotesEntity();
				if (dr["ID"].ToString() != "")
				{
					customerHousekeeperNotes.ID = Int64.Parse(dr["ID"].ToString());
				}
				if (dr["CustomerID"].ToString() != "")
				{
					customerHousekeeperNotes.CustomerID = Int64.Parse(dr["CustomerID"].ToString());
				}
				if (dr["NoteType"].ToString() != "")
				{
					customerHousekeeperNotes.NoteType = Int32.Parse(dr["NoteType"].ToString());
				}
				customerHousekeeperNotes.NoteContent = dr["NoteContent"].ToString();
				if (dr["NoteContentID"].ToString() != "")
				{
					customerHousekeeperNotes.NoteContentID = Int32.Parse(dr["NoteContentID"].ToString());
				}
				if (dr["CreateUserID"].ToString() != "")
				{
					customerHousekeeperNotes.CreateUserID = Int64.Parse(dr["CreateUserID"].ToString());
				}
				// CreateUserName comes from Get's join; if a DataRow has no column of that name,
				// this indexer throws ArgumentException.
				customerHousekeeperNotes.CreateUserName =dr["CreateUserName"].ToString();
				if (dr["CreateDate"].ToString() != "")
				{
					// Dates go through the string that ToString produces and are parsed back with
					// the current culture.
					customerHousekeeperNotes.CreateDate = DateTime.Parse(dr["CreateDate"].ToString());
				}
				if (dr["InTime"].ToString() != "")
				{
					customerHousekeeperNotes.InTime = DateTime.Parse(dr["InTime"].ToString());
				}
				if (dr["OutTime"].ToString() != "")
				{
					customerHousekeeperNotes.OutTime = DateTime.Parse(dr["OutTime"].ToString());
				}
				customerHousekeeperNotes.NoteReason = dr["NoteReason"].ToString();
				customerHousekeeperNotes.Remarks = dr["Remarks"].ToString();
            return customerHousekeeperNotes;
        }


        /// <summary>
        /// 返回某表某行的数据
        /// </summary>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // Passes the page number, page size, condition text and order text to the stored
            // procedure as parameters; the procedure does the selection.
            ParameterList paraList = new ParameterList();
            paraList.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            paraList.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            paraList.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            paraList.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);


            DataSet ds = new DataSet();
            // Expects two result sets: the page rows in Tables[0] and the total count in the first
            // cell of Tables[1]; if fewer tables come back, the indexing below throws.
            ReturnCode returnCode = DataSource.RunProc("WygL_Tenement_CustomerHousekeeperNotes_GetByQuery", paraList, ds);

            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }
       
        /// <summary>
        /// 返回某表某行的数据
        /// </summary>
        private System.Data.DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            // Discards the total count, for callers that need only the page rows.
            int totalCount = 0;
            return GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
        }

        /// <summary>
        /// 返回某表某行的数据
        /// </summary>
        private int GetByQueryCount( string condition)
        {
            // Reads the count from the first cell of the procedure's first result set.
            ParameterList paraList = new ParameterList();
            paraList.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);

            DataSet ds = new DataSet ();
            ReturnCode returnCode = DataSource.RunProc("WygL_Tenement_CustomerHousekeeperNotes_GetByQueryCount", paraList, ds);
            return PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
        }
        
        #endregion
    }
}
