/*
 * Reads and writes per-user named settings in System_UserSetting, as SettingValue rows keyed by
 * UserID and SettingName. Methods without a user id argument act on SystemUsers.UserID, and the
 * others act on the id passed in. A single value is upserted in place. The array overload replaces
 * the rows for the name with one row per non-empty value, so a name can hold several rows, and Get
 * then returns only the first row the query yields. Each call builds its own ParameterList and
 * runs one statement through DataSource, so calls share no state.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using BelleRia.Base;
using System.Web;
namespace BelleRia.Ado
{
	/// <summary>
	/// 系统用户
	/// 用来存储用户对系统与模块设置的参数
	/// </summary>
	public class SystemUserSetting : BusinessBase
	{
		/// <summary>
		/// Binds the instance to the System_UserSetting table through the BusinessBase constructor.
		/// </summary>
		public SystemUserSetting(): base("System_UserSetting")
		{}

		/// <summary>
		/// 设置用户的个性化参数
		/// </summary>
		/// <param name="name"></param>
		/// <param name="value"></param>
		/// <returns></returns>
		public ReturnCode Set(string name, string value)
		{
			// Delegates to the three-argument overload with SystemUsers.UserID, so the same upsert
			// rule applies.
			return Set(name, value, SystemUsers.UserID);
		}


        /// <summary>
        /// 设置用户的个性化参数
        /// </summary>
        /// <param name="name"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public ReturnCode Set(string name, string value, long UserID)
        {
            // The IF EXISTS branch updates instead of inserting, so repeated calls keep one row
            // per user and name. If the array overload has left several rows under the name, this
            // UPDATE overwrites all of them with the same value. Only the update branch stamps
            // LastDate.
            string sql = @"IF Exists(Select top 1 1  From System_UserSetting WITH(NOLOCK) Where UserID=@UserID And SettingName=@Name) 
                Begin 
                 Update System_UserSetting Set SettingValue=@Value,LastDate=GetDate() Where  UserID=@UserID And SettingName=@Name 
                End
                Else 
                Begin 
                 Insert Into System_UserSetting (UserID,SettingName,SettingValue)
                     Select @UserID,@Name,@Value 
                End ";
            ParameterList p = new ParameterList();
            p.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);
            p.addParameter("@Name", SqlDbType.VarChar, 200, name);
            p.addParameter("@Value", SqlDbType.VarChar, 500, value);
            return DataSource.Execute(sql, p);
        }

		/// <summary>
		/// 设置用户的个性化参数
		/// </summary>
		/// <param name="name"></param>
		/// <param name="value"></param>
		/// <returns></returns>
		public ReturnCode Set(string name,string[] value)
		{
			// Builds one batch that is sent in a single Execute call. A table variable collects
			// the values, then the old rows for the name are deleted and the collected values are
			// inserted.
			StringBuilder sql = new StringBuilder();
			sql.Append("Declare @Table Table(Val nvarchar(500))\n");
			int i=0;
			int count = value.Length;
			for(;i<count;i++)
			{
				// Null or empty elements are skipped, so {"a", "", "b"} yields two rows. An empty
				// array still runs the delete and leaves the name with no rows.
				if(!string.IsNullOrEmpty(value[i]))
				{
					// Each value is embedded as an N'' literal after passing through CStrToSqlStr.
					// The user id and the name stay as parameters.
					sql.Append("Insert Into @Table(Val)\n"
						+ "Select N'" + BelleRia.Base.PublicFuction.CStrToSqlStr(value[i])
						+	"' \n");
				}
			}
			sql.Append("Delete System_UserSetting Where UserID=@UserID And SettingName=@Name\n");
			sql.Append("Insert Into System_UserSetting (UserID,SettingName,SettingValue)\n"
				+ "     Select @UserID,@Name,A.Val From @Table A\n");
			ParameterList p = new ParameterList();
			p.addParameter("@UserID",SqlDbType.BigInt,0,SystemUsers.UserID);
			p.addParameter("@Name",SqlDbType.VarChar,200,name);
			// The log entry is written before the batch runs, so it is recorded whatever Execute
			// returns.
			SystemOperationLog log = new SystemOperationLog();
			log.add("批量修改参数："+name);
			return DataSource.Execute(sql.ToString(),p);
		}

		/// <summary>
		/// 获取用户的个性化参数
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		public string Get(string name)
		{
			string sql = "Select * From System_UserSetting WITH(NOLOCK) Where UserID=@UserID And SettingName=@Name \n";
			ParameterList p = new ParameterList();
			p.addParameter("@UserID",SqlDbType.BigInt,0,SystemUsers.UserID);
			p.addParameter("@Name",SqlDbType.VarChar,500,name);
			DataTable _dt = new System.Data.DataTable();
			DataSource.Query(sql,p,_dt);
			// A missing row and a stored empty value both yield string.Empty. Stored values come
			// back trimmed.
			if(_dt.Rows.Count>0)
			{
				return _dt.Rows[0]["SettingValue"].ToString().Trim();
			}
			else
			{
				return string.Empty;
			}
		}

        /// <summary>
        /// 获取用户的个性化参数
        /// </summary>
        /// <param name="name"></param>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public string Get(string name,long UserID)
        {
            // Same lookup as Get(string), but for the user id passed in instead of
            // SystemUsers.UserID.
            string sql = "Select * From System_UserSetting WITH(NOLOCK) Where UserID=@UserID And SettingName=@Name \n";
            ParameterList p = new ParameterList();
            p.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);
            p.addParameter("@Name", SqlDbType.VarChar, 500, name);
            DataTable _dt = new System.Data.DataTable();
            DataSource.Query(sql, p, _dt);
            if (_dt.Rows.Count > 0)
            {
                return _dt.Rows[0]["SettingValue"].ToString().Trim();
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// 删除用户的个性化参数
        /// </summary>       
        /// <param name="name"></param>       
        /// <param name="UserID"></param>
        /// <returns></returns>
        public ReturnCode Del(string name, long UserID)
        {
            StringBuilder sql = new StringBuilder();
            sql.Append("Delete System_UserSetting Where UserID=@UserID And SettingName=@Name\n");

            ParameterList p = new ParameterList();
            p.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);
            p.addParameter("@Name", SqlDbType.VarChar, 200, name);

            // As in the array Set, logging happens before the delete executes. Every row for the
            // name is removed, however many the array Set created.
            SystemOperationLog log = new SystemOperationLog();
            log.add("删除员工["+UserID+"]自定义参数[" + name + "]");

            return DataSource.Execute(sql.ToString(), p);
        }

        /// <summary>
        /// 根据条件查询设置参数
        /// </summary>
        /// <param name="Condition"></param>
        /// <returns></returns>
        public DataTable Query(string Condition)
        {
            // Condition is appended verbatim after the user filter, so it must start with text
            // that can follow WHERE, such as "AND SettingName='x'" or an ORDER BY. An empty string
            // returns all of the user's rows.
            string sql = "Select A.* From System_UserSetting A WITH(NOLOCK) Where A.UserID=@UserID  \n" + Condition;

            ParameterList p = new ParameterList();
            p.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);

            DataTable dt = new DataTable();

            DataSource.Query(sql, p, dt);

            return dt;
        }
	}
}
