/*
 * Looks up people for a workflow: a JSON condition is deserialized into BPMConditionEntity, each
 * filled-in field becomes a named parameter, and the stored procedure System_Users_BPMGetAccount
 * is run, with its rows returned as BPMAccountEntity items. BPMDB supplies the database access.
 * GetData and GetConnectionString read Server.config and fall back to a stored system parameter.
 * WYGLPROC uses a connection string taken from OUProviders/demoProvider.config, which is kept in a
 * static field once it is non-empty. Failures surface in different ways: WYGLPROC turns exceptions
 * into a ReturnCode with Code -100, which GetAccounts.GetData turns back into an exception,
 * whereas JSON errors and GetSQL errors are rethrown with the original message folded in.
 */
using System;
using System.Collections.Generic;
using BelleRia.Log;
using System.Data;
using Newtonsoft.Json;
using BelleRia.Base;
using BelleRia.Matrix;

namespace BelleRia.Matrix
{
    #region  实体模型
    /// <summary>
    /// Matrix获取人员条件
    /// </summary>
    public class BPMAccountEntity : NSEntityBase
    {
        /// <summary>
        /// 人员用户ID
        /// </summary>
        private Int64 _id;

        /// <summary>
        /// 人员用户ID
        /// </summary>
        public Int64 UserID
        {
            // Numeric here, while the matching UserID on BPMConditionEntity is a string.
            get { return _id; }
            set { _id = value; }
        }

       
        /// <summary>
        /// 人员用户登陆帐号
        /// </summary>
        private string _account;

        /// <summary>
        /// 人员用户登陆帐号
        /// </summary>
        public string Account
        {
            get { return _account; }
            set { _account = value; }
        }

        /// <summary>
        /// 人员的姓名
        /// </summary>
        private string _username;

        /// <summary>
        /// 人员的姓名
        /// </summary>
        public string UserName
        {
            get { return _username; }
            set { _username = value; }
        }
        
        /// <summary>
        /// 人员归属的部门编号
        /// </summary>
        private string _departmentid;

        /// <summary>
        /// 人员归属的部门编号
        /// </summary>
        public string DepartmentID
        {
            get { return _departmentid; }
            set { _departmentid = value; }
        }

        /// <summary>
        /// 人员的归属部门
        /// </summary>
        private string _departmentname;

        /// <summary>
        /// 人员的归属部门
        /// </summary>
        public string DepartmentName
        {
            get { return _departmentname; }
            set { _departmentname = value; }
        }

        /// <summary>
        /// 人员的归属部门
        /// </summary>
        public string AncestorName
        {
            get { return _Ancestorname; }
            set { _Ancestorname = value; }
        }

        /// <summary>
        /// Backing field for AncestorName, declared after its property; like the other backing
        /// fields it stays null until it is set.
        /// </summary>
        private string _Ancestorname;


    }


    /// <summary>
    /// Matrix获取SQL
    /// </summary>
    public class BPMSQLEntity
    {
        /// <summary>
        /// SQL
        /// </summary>
        private string _sql;

        /// <summary>
        /// SQL
        /// </summary>
        public string SQL
        {
            // The only state of BPMSQLEntity; nothing in this class runs or checks the text.
            get { return _sql; }
            set { _sql = value; }
        }
    }


    /// <summary>
    /// Matrix获取人员条件
    /// </summary>
    public class BPMConditionEntity
    {
        /// <summary>
        /// 方案TOP
        /// </summary>
        private int _top;

        /// <summary>
        /// 方案UserID
        /// </summary>
        private string _userid;

        /// <summary>
        /// 方案PostTitle
        /// </summary>
        private string _posttitle;

        /// <summary>
        /// 人员用户登陆帐号
        /// </summary>
        private string _account;

        /// <summary>
        /// 人员的姓名
        /// </summary>
        private string _username;

        /// <summary>
        /// 人员归属的部门编号
        /// </summary>
        private string _departmentid;

        /// <summary>
        /// 人员的归属部门
        /// </summary>
        private string _departmentname;

        /// <summary>
        /// 人员归属的单位编号
        /// </summary>
        private string _companyid;

        /// <summary>
        /// 人员的归属单位
        /// </summary>
        private string _companyname;

        /// <summary>
        /// 角色的编号
        /// </summary>
        private string _roleid;

        /// <summary>
        /// 角色的名称
        /// </summary>
        private string _rolename;

        /// <summary>
        /// 角色的类型编号
        /// </summary>
        private string _groupstypeid;

        /// <summary>
        /// 角色的类型名称
        /// </summary>
        private string _groupstypename;

        /// <summary>
        /// 岗位的编号
        /// </summary>
        private string _postid;

        /// <summary>
        /// 岗位的名称
        /// </summary>
        private string _postname;

        /// <summary>
        /// 业务的编号
        /// </summary>
        private string _businessid;

        /// <summary>
        /// 业务的名称
        /// </summary>
        private string _businessname;

        /// <summary>
        /// 职务的编号
        /// </summary>
        private string _gradelevelid;

        /// <summary>
        /// 职务的名称
        /// </summary>
        private string _gradelevelname;

        /// <summary>
        /// 职称的编号
        /// </summary>
        private string _salarylevelid;

        /// <summary>
        /// 职称的名称
        /// </summary>
        private string _salarylevelname;

        /// <summary>
        /// 条件
        /// </summary>
        private string _condition;

        /// <summary>
        /// 用户的用户ID
        /// </summary>
        private string _opuserid;

        /// <summary>
        /// 方案TOP
        /// </summary>
        public Int32 Top
        {
            // A value of 0 or below, including the default when the JSON omits Top, leaves @Top
            // out of the parameter list in GetAccounts.GetData.
            get { return _top; }
            set { _top = value; }
        }

        /// <summary>
        /// 方案ID
        /// </summary>
        public string UserID
        {
            // Sent as @UserID only when it is neither null nor empty, so an empty string in the
            // JSON is treated the same as a missing field.
            get { return _userid; }
            set { _userid = value; }
        }

        /// <summary>
        /// 方案标题
        /// </summary>
        public string PostTitle
        {
            get { return _posttitle; }
            set { _posttitle = value; }
        }


        /// <summary>
        /// 人员用户登陆帐号
        /// </summary>
        public string Account
        {
            get { return _account; }
            set { _account = value; }
        }

        /// <summary>
        /// 人员的姓名
        /// </summary>
        public string UserName
        {
            get { return _username; }
            set { _username = value; }
        }

        /// <summary>
        /// 人员归属的部门编号
        /// </summary>
        public string DepartmentID
        {
            get { return _departmentid; }
            set { _departmentid = value; }
        }

        /// <summary>
        /// 人员的归属部门
        /// </summary>
        public string DepartmentName
        {
            get { return _departmentname; }
            set { _departmentname = value; }
        }

        /// <summary>
        /// 人员归属的单位编号
        /// </summary>
        public string CompanyID
        {
            get { return _companyid; }
            set { _companyid = value; }
        }

        /// <summary>
        /// 人员的归属单位
        /// </summary>
        public string CompanyName
        {
            get { return _companyname; }
            set { _companyname = value; }
        }

        /// <summary>
        /// 角色的编号
        /// </summary>
        public string RoleID
        {
            get { return _roleid; }
            set { _roleid = value; }
        }

        /// <summary>
        /// 角色的名称
        /// </summary>
        public string RoleName
        {
            get { return _rolename; }
            set { _rolename = value; }
        }

        /// <summary>
        /// 角色的类型编号
        /// </summary>
        public string GroupsTypeID
        {
            get { return _groupstypeid; }
            set { _groupstypeid = value; }
        }

        /// <summary>
        ///  角色的类型名称
        /// </summary>
        public string GroupsTypeName
        {
            get { return _groupstypename; }
            set { _groupstypename = value; }
        }

        /// <summary>
        /// 岗位的编号
        /// </summary>
        public string PostID
        {
            get { return _postid; }
            set { _postid = value; }
        }

        /// <summary>
        /// 岗位的名称
        /// </summary>
        public string PostName
        {
            get { return _postname; }
            set { _postname = value; }
        }

        /// <summary>
        /// 业务的编号
        /// </summary>
        public string BusinessID
        {
            get { return _businessid; }
            set { _businessid = value; }
        }

        /// <summary>
        /// 业务的名称
        /// </summary>
        public string BusinessName
        {
            get { return _businessname; }
            set { _businessname = value; }
        }

        /// <summary>
        ///  职务的编号
        /// </summary>
        public string GradeLevelID
        {
            get { return _gradelevelid; }
            set { _gradelevelid = value; }
        }

        /// <summary>
        /// 职务的名称
        /// </summary>
        public string GradeLevelName
        {
            get { return _gradelevelname; }
            set { _gradelevelname = value; }
        }

        /// <summary>
        /// 职称的编号
        /// </summary>
        public string SalaryLevelID
        {
            get { return _salarylevelid; }
            set { _salarylevelid = value; }
        }

        /// <summary>
        /// 职称的名称
        /// </summary>
        public string SalaryLevelName
        {
            get { return _salarylevelname; }
            set { _salarylevelname = value; }
        }


        /// <summary>
        /// 条件表达式
        /// </summary>
        public string Condition
        {
            // Passed through as @Condition without any parsing or checking in this class.
            get { return _condition; }
            set { _condition = value; }
        }

        /// <summary>
        /// 用户的用户ID
        /// </summary>
        public string OPUserID
        {
            get { return _opuserid; }
            set { _opuserid = value; }
        }

    }
    #endregion

    #region DB
    /// <summary>
    /// BPM操作数据库
    /// </summary>
    public class BPMDB
    {
        /// <summary>
        /// 执行SQL语句，返回datatable
        /// </summary>
        /// <param name="dt">datatable</param>
        /// <param name="sql">sql查询语句</param>
        public static void GetData(DataTable dt, string sql)
        {
            // The using block disposes the connection even if Open or Fill throws, so the explicit
            // Close below only runs on success.
            using (System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(GetConnectionString()))
            {
                conn.Open();
                System.Data.SqlClient.SqlDataAdapter DA = new System.Data.SqlClient.SqlDataAdapter(sql, conn);
                // Fill adds rows to the caller's table, and rows already in dt stay; columns the
                // table lacks are added from the query result.
                DA.Fill(dt);
                conn.Close();
            }
        }

        /// <summary>
        /// SQLServer连接字符串
        /// </summary>
        /// <returns></returns>
        public static string GetConnectionString()
        {
            string ConnetionString = "";
            // Any failure in this block sends control to the fallback. That includes Server.config
            // missing from the working directory, or an absent node, where SelectSingleNode
            // returns null and InnerText throws.
            try
            {
                System.Xml.XmlDocument xd = new System.Xml.XmlDocument();
                xd.Load("Server.config");
                string server = xd.SelectSingleNode("/configuration/application/database/Server").InnerText.ToString();
                string uid = xd.SelectSingleNode("/configuration/application/database/Uid").InnerText.ToString();
                string password = xd.SelectSingleNode("/configuration/application/database/Password").InnerText.ToString();
                string database = xd.SelectSingleNode("/configuration/application/database/Database").InnerText.ToString();
                // Example: Server db1, Database hr, Uid u1 and Password p give
                // server=db1;database=hr;UId=u1;Pwd='p', with the password wrapped in single
                // quotes.
                ConnetionString = "server=" + server + ";database=" + database + ";UId=" + uid + ";Pwd='" + password + "'";
            }
            catch
            {
                // The fallback reads a stored system parameter and passes it through Util.Decode;
                // an exception here is not caught and reaches the caller.
                ConnetionString = Util.Decode(new BelleRia.Ado.SystemParamValue().GetParamValue(100801L, 3));
            }

            return ConnetionString;
        }

        /// <summary>
        /// 获取物业管理系统连接字符串
        /// </summary>
        /// <returns></returns>
        public static string GetWyglConnectionString()
        {
            // Returned empty when the file or the attribute can't be read, because the catch below
            // only logs.
            string ConnetionString = "";

            try
            {
                System.Xml.XmlDocument xd = new System.Xml.XmlDocument();
                xd.Load("OUProviders/demoProvider.config");
                // Reads the ConnectionString attribute of the first provider element. A missing
                // element makes this line throw a NullReferenceException, which the catch logs the
                // same way as a missing attribute.
                System.Xml.XmlAttribute attri = xd.SelectSingleNode("/configuration/demoProvider/provider").Attributes["ConnectionString"];
                if (attri != null)
                {
                    ConnetionString = attri.Value;
                }
                else
                {
                    // Raised so that a missing attribute goes through the same logging path as a
                    // load failure.
                    throw new Exception("未能获取ConnectionString属性节点");
                }
            }
            catch (Exception exc)
            {
                // The exception is logged through DBLogger and swallowed, so callers get an empty
                // string rather than an error.
                ILogger logerr = new DBLogger();
                logerr.LogException("OUProviders/demoProvider.config下节点文件配置异常", exc);
            }
            return ConnetionString;
        }

        /// <summary>
        /// Cache for the provider connection string, shared by every call to WYGLPROC.
        /// </summary>
        private static string _ConnectionString = string.Empty;
        private static string ConnectionString
        {
            get
            {
                // An empty result is never cached. If the config read failed, the next access
                // reads the file again instead of reusing the empty string.
                if (!string.IsNullOrEmpty(_ConnectionString))
                    return _ConnectionString;

                _ConnectionString = GetWyglConnectionString();
                return _ConnectionString;
            }
        }

        /// <summary>
        /// 调用物业管理系统存储过程
        /// </summary>
        /// <param name="ProcedureName">存储过程名称</param>
        /// <param name="sqlParameters">参数列表</param>
        /// <param name="SqlDT">执行成功，存储结果，否则为null </param>
        public static ReturnCode WYGLPROC(string ProcedureName, ParameterList sqlParameters, DataTable SqlDT)
        {
            // Declared outside the try so that the finally block can reach it.
            System.Data.SqlClient.SqlConnection conn = null;
            DataSet resultset = new DataSet();
            // This default is what gets returned when an exception is thrown before RunProc
            // returns; otherwise RunProc's own result replaces it.
            ReturnCode ret = new ReturnCode();
            try
            {
                // An empty ConnectionString, left by a failed config read, makes Open throw, which
                // lands in the catch with Code -100.
                conn = new System.Data.SqlClient.SqlConnection(ConnectionString);
                // A freshly created connection is Closed, so this check always opens it.
                if (conn.State == System.Data.ConnectionState.Closed)
                    conn.Open();

                Database Db = new Database(conn);
                // SqlDT is the same table instance the caller passed, so whatever RunProc puts
                // into it is visible to the caller after return.
                ret = Db.RunProc(ProcedureName, sqlParameters, SqlDT);
            }
            catch (Exception e)
            {
                ILogger logerr = new DBLogger();
                logerr.LogException(string.Format("WYGLPROC执行出错,{0}", ProcedureName), e);
                // -100 marks a failure inside this method. GetAccounts.GetData treats any negative
                // Code as an error, so this becomes an exception there.
                ret.Code = -100;
                ret.Summary = e.Message;
            }
            finally
            {
                // Only a connection that is still open is closed and disposed here.
                if (conn != null && conn.State == ConnectionState.Open)
                {
                    conn.Close();
                    conn.Dispose();
                }
            }
            return ret;
        }
    }
    #endregion

    #region Condition
    /// <summary>
    /// Entry points that turn a condition, given either as JSON or as query text, into a list of
    /// BPMAccountEntity items.
    /// </summary>
    public class GetAccounts
    {
        /// <summary>
        /// 返回符合条件的人员表
        /// </summary>
        /// <returns></returns>
        public static List<BPMAccountEntity> GetList(string ConditionJson)
        {


            BPMConditionEntity Condition;
            try
            {
                // JSON property names are matched to BPMConditionEntity without regard to case,
                // and unknown keys are ignored by default. A null or malformed string throws and
                // is rewrapped below.
                Condition = JsonConvert.DeserializeObject<BPMConditionEntity>(ConditionJson);
            }
            catch (Exception e)
            {
                // Only the inner message is kept; the original exception is not attached as
                // InnerException.
                throw new Exception(string.Format("条件Json转换异常，错误:{0}", e.Message));
            }

            return GetData(Condition);

        }

        /// <summary>
        /// 返回符合条件的人员表
        /// </summary>
        /// <returns></returns>
        public static List<BPMAccountEntity> GetSQL(string sql)
        {
            try
            {
                // Runs the given text through DataSource.Query with no parameters, then wraps the
                // filled table in an NSList.
                DataTable dt = new DataTable();
                DataSource.Query(sql, null, dt);
                // NSList<BPMAccountEntity> is assignable to List<BPMAccountEntity>, so it is
                // returned directly.
                List<BPMAccountEntity> ret = new NSList<BPMAccountEntity>(dt);
                return ret;
            }
            catch (Exception e)
            {
                // Any failure from the query or from the conversion is rethrown with its message
                // only.
                throw new Exception(string.Format("条件Json转换异常，错误:{0}", e.Message));
            }
        }





        public static List<BPMAccountEntity> GetData(BPMConditionEntity c)
        {

            ParameterList pl = new ParameterList();
            if (c.Top > 0)
            {
                // Top is the only integer parameter; the size argument 0 is passed the same way
                // for every parameter.
                pl.addParameter("@Top", SqlDbType.Int, 0, c.Top);
            }

            if (!string.IsNullOrEmpty(c.UserID))
            {
                pl.addParameter("@UserID", SqlDbType.NVarChar, 0, c.UserID);
            }

            if (!string.IsNullOrEmpty(c.PostTitle))
            {
                pl.addParameter("@PostTitle", SqlDbType.NVarChar, 0, c.PostTitle);
            }

            if (!string.IsNullOrEmpty(c.Account))
            {
                pl.addParameter("@Account", SqlDbType.NVarChar, 0, c.Account);
            }

            if (!string.IsNullOrEmpty(c.UserName))
            {
                pl.addParameter("@UserName", SqlDbType.NVarChar, 0, c.UserName);
            }

            if (!string.IsNullOrEmpty(c.DepartmentID))
            {
                pl.addParameter("@DepartmentID", SqlDbType.NVarChar, 0, c.DepartmentID);
            }

            if (!string.IsNullOrEmpty(c.DepartmentName))
            {
                pl.addParameter("@DepartmentName", SqlDbType.NVarChar, 0, c.DepartmentName);
            }

            if (!string.IsNullOrEmpty(c.CompanyID))
            {
                pl.addParameter("@CompanyID", SqlDbType.NVarChar, 0, c.CompanyID);
            }

            if (!string.IsNullOrEmpty(c.CompanyName))
            {
                pl.addParameter("@CompanyName", SqlDbType.NVarChar, 0, c.CompanyName);
            }

            if (!string.IsNullOrEmpty(c.RoleID))
            {
                pl.addParameter("@RoleID", SqlDbType.NVarChar, 0, c.RoleID);
            }

            if (!string.IsNullOrEmpty(c.RoleName))
            {
                pl.addParameter("@RoleName", SqlDbType.NVarChar, 0, c.RoleName);
            }

            if (!string.IsNullOrEmpty(c.GroupsTypeID))
            {
                pl.addParameter("@GroupsTypeID", SqlDbType.NVarChar, 0, c.GroupsTypeID);
            }

            if (!string.IsNullOrEmpty(c.GroupsTypeName))
            {
                pl.addParameter("@GroupsTypeName", SqlDbType.NVarChar, 0, c.GroupsTypeName);
            }

            if (!string.IsNullOrEmpty(c.PostID))
            {
                pl.addParameter("@PostID", SqlDbType.NVarChar, 0, c.PostID);
            }

            if (!string.IsNullOrEmpty(c.PostName))
            {
                pl.addParameter("@PostName", SqlDbType.NVarChar, 0, c.PostName);
            }

            if (!string.IsNullOrEmpty(c.BusinessID))
            {
                pl.addParameter("@BusinessID", SqlDbType.NVarChar, 0, c.BusinessID);
            }

            if (!string.IsNullOrEmpty(c.BusinessName))
            {
                pl.addParameter("@BusinessName", SqlDbType.NVarChar, 0, c.BusinessName);
            }

            if (!string.IsNullOrEmpty(c.GradeLevelID))
            {
                pl.addParameter("@GradeLevelID", SqlDbType.NVarChar, 0, c.GradeLevelID);
            }

            if (!string.IsNullOrEmpty(c.GradeLevelName))
            {
                pl.addParameter("@GradeLevelName", SqlDbType.NVarChar, 0, c.GradeLevelName);
            }

            if (!string.IsNullOrEmpty(c.SalaryLevelID))
            {
                pl.addParameter("@SalaryLevelID", SqlDbType.NVarChar, 0, c.SalaryLevelID);
            }

            if (!string.IsNullOrEmpty(c.SalaryLevelName))
            {
                pl.addParameter("@SalaryLevelName", SqlDbType.NVarChar, 0, c.SalaryLevelName);
            }

            // @OPUserID and @Condition, added last, follow the same null-or-empty rule as the
            // other strings.
            if (!string.IsNullOrEmpty(c.OPUserID))
            {
                pl.addParameter("@OPUserID", SqlDbType.NVarChar, 0, c.OPUserID);
            }

            if (!string.IsNullOrEmpty(c.Condition))
            {
                pl.addParameter("@Condition", SqlDbType.NVarChar, 0, c.Condition);
            }
            // This empty table receives the procedure's results through WYGLPROC.
            DataTable dt = new DataTable();
            ReturnCode ret = BPMDB.WYGLPROC("System_Users_BPMGetAccount", pl, dt);
            // Negative codes, including -100 from WYGLPROC's catch, become an exception carrying
            // ret.Summary; zero and positive codes are treated as success.
            if (ret.Code < 0)
            {
                throw new Exception(string.Format("获取人员异常，错误:{0}", ret.Summary));
            }
            // The same conversion as in GetSQL: the filled table is wrapped in an NSList, which is
            // returned as the list.
            List<BPMAccountEntity> aa = new NSList<BPMAccountEntity>(dt);
            return aa;


        }
    }
    #endregion

}

namespace System.Runtime.CompilerServices
{
	/// <summary>
	/// Empty attribute in the System.Runtime.CompilerServices namespace, with the name the C#
	/// compiler uses to mark extension methods; it declares no members of its own.
	/// </summary>
	public class ExtensionAttribute: Attribute
	{
	}
}
