/*
 * Reads, writes and deletes safe-plan settings in Quality_SafePlanSetting, plus the per-setting
 * user rows in Quality_SafePlanUser, through BelleRia.DataSource. Typed CRUD uses ParameterList,
 * while the Hashtable overloads build literal SQL text from key/value pairs. Reads go through Get
 * or the paging procedure and are then mapped to QualitySafePlanEntity by ConvertEntity. Save and
 * the paging calls hand the work to stored procedures.
 */
using BelleRia.Base;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Text;
namespace WyglClass.Quality
{
	public class QualitySafePlan
	{
		public DataTable GetData(long ID)
		{
			  DataTable dt = new DataTable();
			StringBuilder sql = new StringBuilder();
			// ID is a long, so concatenating it puts only digits (and maybe a minus sign) into the
			// text; no lock is taken on the read.
			sql.AppendLine("select top 1 a.* from Quality_SafePlanSetting a with(nolock) WHERE ID ="+ID.ToString());
			BelleRia.DataSource.Query(sql.ToString(), null, dt);
			return dt;
		}

		public DataTable GetUserIDs(long ID)
		{
			  DataTable dt = new DataTable();
			StringBuilder sql = new StringBuilder();
			// Left join keeps user rows whose SendUserID has no System_Users match; their
			// SendUserName comes back as DBNull.
			sql.AppendLine("select a.*,s.UserName SendUserName from Quality_SafePlanUser a with(nolock) left join System_Users s with(nolock) on a.SendUserID=s.UserID WHERE A.SettingID ="+ID.ToString());
			BelleRia.DataSource.Query(sql.ToString(), null, dt);
			return dt;
		}

		public ReturnCode Insert(QualitySafePlanEntity qualitySafePlan, out long id)
		{
			ParameterList pl=new ParameterList();
			pl.addParameter("@MessageContent",SqlDbType.NVarChar,-1,qualitySafePlan.MessageContent);
			pl.addParameter("@RegularSendTime",SqlDbType.DateTime,8,qualitySafePlan.RegularSendTime);
			pl.addParameter("@RegularJobStatus",SqlDbType.Int,4,qualitySafePlan.RegularJobStatus);
			pl.addParameter("@CreateUserID",SqlDbType.BigInt,8,qualitySafePlan.CreateUserID);
			pl.addParameter("@CreateDate",SqlDbType.DateTime,8,qualitySafePlan.CreateDate);
			pl.addParameter("@StartDate",SqlDbType.DateTime,8,qualitySafePlan.StartDate);
			pl.addParameter("@EndDate",SqlDbType.DateTime,8,qualitySafePlan.EndDate);
			pl.addParameter("@Frequency",SqlDbType.Int,4,qualitySafePlan.Frequency);
			pl.addParameter("@UpdateUserID",SqlDbType.BigInt,8,qualitySafePlan.UpdateUserID);
			pl.addParameter("@UpdateDate",SqlDbType.DateTime,8,qualitySafePlan.UpdateDate);
			StringBuilder strSql=new StringBuilder();
			// Batch insert then SCOPE_IDENTITY, so the query's single result row carries the new
			// key generated in this scope.
			strSql.AppendLine("Insert into  Quality_SafePlanSetting(MessageContent,RegularSendTime,RegularJobStatus,CreateUserID,CreateDate,StartDate,EndDate,Frequency,UpdateUserID,UpdateDate)");
			strSql.AppendLine("     values(@MessageContent,@RegularSendTime,@RegularJobStatus,@CreateUserID,@CreateDate,@StartDate,@EndDate,@Frequency,@UpdateUserID,@UpdateDate)");
			strSql.AppendLine("select SCOPE_IDENTITY()");
			DataTable dt=new DataTable();
			ReturnCode rt=BelleRia.DataSource.Query(strSql.ToString(), pl,dt);
			// When the batch yields no rows, id is reported as 0 and the caller must rely on the
			// returned ReturnCode.
			if(dt.Rows.Count>0)
			{
				id=PublicFuction.CNullToInt64(dt.Rows[0][0]);
			}
			else
			{
				id=0;
			}
			return rt;
		}

		/// <summary>
		/// Overwrites every column, CreateUserID and CreateDate included, so the entity must carry
		/// values loaded from the row or those columns are replaced.
		/// </summary>
		public ReturnCode Update(QualitySafePlanEntity qualitySafePlan)
		{
			ParameterList pl=new ParameterList();
			pl.addParameter("@ID",SqlDbType.BigInt,8,qualitySafePlan.ID);
			pl.addParameter("@MessageContent",SqlDbType.NVarChar,-1,qualitySafePlan.MessageContent);
			pl.addParameter("@RegularSendTime",SqlDbType.DateTime,8,qualitySafePlan.RegularSendTime);
			pl.addParameter("@RegularJobStatus",SqlDbType.Int,4,qualitySafePlan.RegularJobStatus);
			pl.addParameter("@CreateUserID",SqlDbType.BigInt,8,qualitySafePlan.CreateUserID);
			pl.addParameter("@CreateDate",SqlDbType.DateTime,8,qualitySafePlan.CreateDate);
			pl.addParameter("@StartDate",SqlDbType.DateTime,8,qualitySafePlan.StartDate);
			pl.addParameter("@EndDate",SqlDbType.DateTime,8,qualitySafePlan.EndDate);
			pl.addParameter("@Frequency",SqlDbType.Int,4,qualitySafePlan.Frequency);
			pl.addParameter("@UpdateUserID",SqlDbType.BigInt,8,qualitySafePlan.UpdateUserID);
			pl.addParameter("@UpdateDate",SqlDbType.DateTime,8,qualitySafePlan.UpdateDate);
			StringBuilder strSql=new StringBuilder();
			strSql.AppendLine("Update Quality_SafePlanSetting set MessageContent=@MessageContent,RegularSendTime=@RegularSendTime,RegularJobStatus=@RegularJobStatus,CreateUserID=@CreateUserID,CreateDate=@CreateDate,StartDate=@StartDate,EndDate=@EndDate,Frequency=@Frequency,UpdateUserID=@UpdateUserID,UpdateDate=@UpdateDate");
			strSql.AppendLine("where ID=@ID");
			ReturnCode rt=BelleRia.DataSource.Execute(strSql.ToString(), pl);
			return rt;
		}

		public ReturnCode Delete(string ids)
		{
			ReturnCode rt=new ReturnCode();
			// Only the normalised numeric list is spliced into both statements, so the setting
			// rows and their user rows are removed by the same id set in one batch.
			string safeIds = ToSafeIdList(ids);
			rt = BelleRia.DataSource.Execute("Delete from Quality_SafePlanSetting where id in("+safeIds+");Delete from Quality_SafePlanUser where SettingID in ("+safeIds+")", null);
			return rt;
		}

		/// <summary>
		/// Splits on commas, strips spaces and single quotes, keeps parts that parse as long and
		/// re-formats them; e.g. " 3,'7', x" gives "3,7", and null or no numeric parts gives "".
		/// </summary>
		private static string ToSafeIdList(string ids)
		{
			List<string> list = new List<string>();
			if (ids != null)
			{
				foreach (string part in ids.Split(','))
				{
					long value;
					if (long.TryParse(part.Trim().Trim('\'').Trim(), out value))
					{
						list.Add(value.ToString());
					}
				}
			}
			return string.Join(",", list.ToArray());
		}
    
		public ReturnCode Delete(long id)
		{
			return Delete(id.ToString());
		}

		/// <summary>
		/// Needs an existing id: with no matching row, dt.Rows[0] throws instead of returning null.
		/// </summary>
		public QualitySafePlanEntity GetEntity(long id)
		{
			DataTable dt=Get(id);
			return ConvertEntity(dt.Rows[0]);
		}

		public List<QualitySafePlanEntity> GetListByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
		{
			DataTable dt=GetByQuery(pageSize,currentPage,condition,orderby,out totalCount);
			List<QualitySafePlanEntity> list=new List<QualitySafePlanEntity>();
			foreach(DataRow dr in dt.Rows)
			{
				QualitySafePlanEntity entity=ConvertEntity(dr);
				list.Add(entity);
			}
			return list;
		}

		/// <summary>
		/// Builds an insert from key/value pairs; field and value lists are filled in the same
		/// pass, so they stay aligned whatever order the Hashtable enumerates in.
		/// </summary>
		public ReturnCode Insert(Hashtable ht,out long id)
		{
			IDictionaryEnumerator em = ht.GetEnumerator();
            StringBuilder sb = new StringBuilder();
            StringBuilder sbField = new StringBuilder();
            StringBuilder sbValue = new StringBuilder();
            while (em.MoveNext())
            {
                // Keys lose all spaces and are bracket-quoted to be used as column names.
                sbField.Append(QuoteColumnName(PublicFuction.CStrToSqlStr(em.Key.ToString()).Replace(" ", "")) + ",");
                // Only an exactly empty value becomes Null; whitespace is kept and quoted as text.
                // E.g. {Frequency:"2", EndDate:""} gives ([Frequency],[EndDate]) values
                // ('2',Null).
                if (!em.Value.ToString().Equals(""))
                {
                    sbValue.Append("'" + PublicFuction.CStrToSqlStr(em.Value.ToString()) + "',");
                }
                else
                {
                    sbValue.Append("Null,");
                }                
            }
            if (sbField.Length > 0)
            {
                sb.AppendLine("Insert into Quality_SafePlanSetting ");
                sb.AppendLine("(");
                // Substring drops the trailing comma added after the last field and value.
                sb.AppendLine(sbField.ToString().Substring(0, sbField.ToString().Length - 1));
                sb.AppendLine(")");
                sb.AppendLine("values");
                sb.AppendLine("(");
                sb.AppendLine(sbValue.ToString().Substring(0, sbValue.ToString().Length - 1));
                sb.AppendLine(")");
                sb.AppendLine("select SCOPE_IDENTITY()");          
            }
            DataTable dt = new DataTable();
            ReturnCode rc = BelleRia.DataSource.Query(sb.ToString(), null, dt);
            id = dt.Rows.Count > 0 ? PublicFuction.CNullToInt64(dt.Rows[0][0]) : 0;
            return rc;
		}

		/// <summary>
		/// Builds "Update ... Set col='v',..." from the pairs; keys are bracket-quoted but not
		/// passed through CStrToSqlStr as Insert does.
		/// </summary>
		public ReturnCode Update(Hashtable ht,long id)
		{
			StringBuilder sb = new StringBuilder(); 
            IDictionaryEnumerator em = ht.GetEnumerator();   
            sb.AppendLine("Update Quality_SafePlanSetting Set");
            int i = 1;
            while (em.MoveNext())
            {
                // i acts as a first-item flag: the first pair skips the comma and bumps i to 2,
                // every later pair is prefixed with a comma.
                if (i > 1)
                {
                    sb.Append(",");
                }
                else
                {
                    i++;
                }
                sb.Append(QuoteColumnName(em.Key.ToString()) + "=");              
                // Here a whitespace-only value is also written as Null, because the value is
                // trimmed before the test; other values have single quotes doubled.
                if (!em.Value.ToString().Trim().Equals(""))
                {
                    sb.Append("'" + em.Value.ToString().Replace("'", "''") + "'");
                }
                else
                {
                    sb.Append("Null");
                }
            }
            // The header line already makes sb non-empty, so the where clause is always appended.
            if (sb.Length > 0)
            {
                sb.AppendLine(" where ID=" + id);
            }
			
			ReturnCode rt=BelleRia.DataSource.Execute(sb.ToString(), null);
			return rt;
		}

		/// <summary>
		/// Wraps a name in T-SQL brackets and doubles any closing bracket, e.g. "a]b" becomes
		/// "[a]]b]".
		/// </summary>
		private static string QuoteColumnName(string name)
		{
			return "[" + name.Replace("]", "]]") + "]";
		}
		
		public ReturnCode Save(QualitySafePlanEntity e)
		{
			ParameterList pl = new ParameterList();
			pl.addParameter("@ID", SqlDbType.BigInt, 8, e.ID);
			pl.addParameter("@MessageContent", SqlDbType.NVarChar, 0, e.MessageContent);
			pl.addParameter("@SendUserIDs", SqlDbType.NVarChar, 0,e.SendUserIDs);
			pl.addParameter("@RegularSendTime", SqlDbType.NVarChar, 0, e.RegularSendTime);
			pl.addParameter("@RegularJobStatus", SqlDbType.Int, 4, e.RegularJobStatus);
			pl.addParameter("@Frequency", SqlDbType.Int, 4, e.Frequency);
			pl.addParameter("@StartDate", SqlDbType.DateTime, 4, e.StartDate);
			pl.addParameter("@EndDate", SqlDbType.DateTime, 4, e.EndDate);
			// The acting user comes from BelleRia.Ado.SystemUsers.UserID rather than from the
			// entity.
			pl.addParameter("@UserID", SqlDbType.BigInt, 8, BelleRia.Ado.SystemUsers.UserID);
			
			ReturnCode rt = BelleRia.DataSource.RunProc("Quality_SafePlan_Save", pl);
			return rt;
		}
		
		private DataTable Get(long id)
		{
			StringBuilder sql = new StringBuilder();
			 // Two joins to System_Users supply CreateUserName and UpdateUserName, columns that
			 // ConvertEntity reads by name.
			 sql.AppendLine("select a.*,a4.UserName as CreateUserName,a9.UserName as UpdateUserName from Quality_SafePlanSetting a ");
			sql.AppendLine("          left join System_Users a4 on a.CreateUserID=a4.UserID ");
			sql.AppendLine("          left join System_Users a9 on a.UpdateUserID=a9.UserID ");
			sql.AppendLine("where a.Id=" + id);
			DataTable dt = new DataTable();
			BelleRia.DataSource.Query(sql.ToString(), null, dt);
			return dt;
		}

  		/// <summary>
  		/// DBNull.ToString() is "", so each guarded column is parsed only when present; null
  		/// columns leave the entity default (0 or DateTime.MinValue). Any missing column makes the
  		/// dr indexer throw.
  		/// </summary>
  		private QualitySafePlanEntity ConvertEntity(DataRow dr)
		{
			QualitySafePlanEntity entity = new QualitySafePlanEntity();
			if(dr["ID"].ToString() !="")
			{
				entity.ID = long.Parse(dr["ID"].ToString());
			}
			entity.MessageContent = dr["MessageContent"].ToString();
			if(dr["RegularSendTime"].ToString() !="")
			{
				entity.RegularSendTime = DateTime.Parse(dr["RegularSendTime"].ToString());
			}
			if(dr["RegularJobStatus"].ToString() !="")
			{
				entity.RegularJobStatus = int.Parse(dr["RegularJobStatus"].ToString());
			}
			if(dr["CreateUserID"].ToString()!="")
			{
				entity.CreateUserID = long.Parse(dr["CreateUserID"].ToString());
			}
			entity.CreateUserName = dr["CreateUserName"].ToString();
			if(dr["CreateDate"].ToString() !="")
			{
				entity.CreateDate = DateTime.Parse(dr["CreateDate"].ToString());
			}
			if(dr["StartDate"].ToString() !="")
			{
				entity.StartDate = DateTime.Parse(dr["StartDate"].ToString());
			}
			if(dr["EndDate"].ToString() !="")
			{
				entity.EndDate = DateTime.Parse(dr["EndDate"].ToString());
			}
			if(dr["Frequency"].ToString() !="")
			{
				entity.Frequency = int.Parse(dr["Frequency"].ToString());
			}
			if(dr["UpdateUserID"].ToString()!="")
			{
				entity.UpdateUserID = long.Parse(dr["UpdateUserID"].ToString());
			}
			entity.UpdateUserName = dr["UpdateUserName"].ToString();
			if(dr["UpdateDate"].ToString() !="")
			{
				entity.UpdateDate = DateTime.Parse(dr["UpdateDate"].ToString());
			}
			return entity;
		}

		public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
		{
			ParameterList pl = new ParameterList();
			pl.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
			pl.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
			pl.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
			pl.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
			DataSet ds = new DataSet();
			ReturnCode rt = BelleRia.DataSource.RunProc("Quality_SafePlanSetting_GetByQuery", pl, ds);
			// The procedure must return two tables: the page rows first, then a single cell with
			// the total match count.
			totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
			return ds.Tables[0];
		}

		/// <summary>
		/// Overload for callers that need only the page and discard the total.
		/// </summary>
		DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
		{
			int totalCount = 0;
			return GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
		}
		
		/// <summary>
		/// Count comes from the first cell of the first table of a separate procedure.
		/// </summary>
		private int GetByQueryCount(string condition)
		{
			ParameterList pl = new ParameterList();
			pl.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
			DataSet ds = new DataSet();
			ReturnCode rt = BelleRia.DataSource.RunProc("Quality_SafePlanSetting_GetByQueryCount", pl, ds);
			
			return PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);			
		}

	}
}
