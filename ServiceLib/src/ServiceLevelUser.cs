/*
 * Configures which people are linked to a service level, keyed by level, BeyondDay and remind
 * setting. query lists the rows with readable names for the submitter type and for the user,
 * department or role behind it, filtered by a caller-supplied SQL fragment. add replaces matching
 * rows in one batch: it deletes existing rows with the same level, type and remind value, then
 * inserts new ones. It inserts one row per listed user for the explicit types and a single row
 * with a null user otherwise. delete removes one row by ID.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using BelleRia.Base;
using BelleRia.Ado;
using BelleRia;

namespace ServiceLib
{
    /// <summary>
    /// 服务级别人员配置
    /// </summary>
    public class ServiceLevelUser : BusinessBase
    {
        /// <summary>
        /// 初始化SR_ServerLevelUser
        /// </summary>
        public ServiceLevelUser()
            : base("SR_ServerLevelUser")
        { 
        
        }

        /// <summary>
        /// 得到服务等级选择
        /// </summary>
        /// <param name="Condition"></param>
        /// <returns></returns>
        public DataTable query(string Condition)
        {
            // SubmittedUserName takes its value from users, departments or roles depending on
            // SubmittedType, and types '3' and '4' both resolve through System_Roles. UpName comes
            // from a parameter value matched to Remind, with a null Remind treated as 0.
            string sql = @" Select A.*,B.LevelName,
 Case 
 When A.SubmittedType='0' Then '所有人' 
 When A.SubmittedType='1' Then '指定员工' 
 When A.SubmittedType='2' Then '指定部门' 
 When A.SubmittedType='3' Then '指定角色' 
 When A.SubmittedType='4' Then '指定角色名称' 
 When A.SubmittedType='A1' Then '发起人领导' 
 When A.SubmittedType='A2' Then '步骤操作人领导' 
 When A.SubmittedType='A3' Then '发起人所在部门负责人' 
 When A.SubmittedType='A4' Then '步骤操作人所在部门负责人' 
 When A.SubmittedType='A5' Then '流程监控人员' 
 When A.SubmittedType='A6' Then '流程监控人员领导' 
 Else '' End As SubmittedTypeName, 
 Case 
 When A.SubmittedType='1' Then U.UserName 
 When A.SubmittedType='2' Then D.DepartmentName 
 When A.SubmittedType='3' Then R.RoleName 
 When A.SubmittedType='4' Then R.RoleName 
 Else '' End As SubmittedUserName ,isnull(H.ParamValueName,'') as UpName 
 From SR_ServerLevelUser A  WITH(NOLOCK)  
 Left Join SR_ServiceLevel B   WITH(NOLOCK) On A.LevelID=B.ID 
 Left Join System_Users U   WITH(NOLOCK) On A.SubmittedType='1' And A.SubmittedUser=U.UserID 
 Left Join System_Department D   WITH(NOLOCK) On A.SubmittedType='2' And A.SubmittedUser=D.DepartmentID 
 Left Join System_Roles R   WITH(NOLOCK) On (A.SubmittedType='3'or A.SubmittedType='4') And A.SubmittedUser=R.RoleID 
 Left Join System_ParamValue H   WITH(NOLOCK) on isnull(A.Remind,0) = H.ParamValueID and H.ParamTypeID = '60200015' 
 Where 1=1 
";
            // Condition is appended as raw SQL after Where 1=1, so it has to begin with a
            // connector such as And. A null Condition returns every row.
            if (Condition != null)
            {
                sql += Condition;
            }
            sql += " Order By A.ID Desc ";
            DataTable Dt = new DataTable();
            DataSource.Query(sql, null, Dt);
            return Dt;
        }

        /// <summary>
        /// 增加服务等级
        /// </summary>
        /// <returns></returns>
        public int add(string LevelID, string BeyondDay, string SubmittedType, string SubmittedUser, string Remind)
        {
            ParameterList Parameters = new ParameterList();
            Parameters.addParameter("@LevelID", SqlDbType.VarChar, 0, LevelID);
            Parameters.addParameter("@BeyondDay", SqlDbType.VarChar, 0, BeyondDay);
            Parameters.addParameter("@Remind", SqlDbType.VarChar, 0, Remind);
            Parameters.addParameter("@SubmittedType", SqlDbType.VarChar, 0, SubmittedType);

            string userList = null;
            if (SubmittedUser != null)
            {
                // Quotes are stripped and each comma-separated item becomes its own parameter.
                // userList holds the parameter names, not the values: "'5','9'" gives
                // @SubmittedUser0='5', @SubmittedUser1='9' and userList
                // "@SubmittedUser0,@SubmittedUser1".
                string[] users = SubmittedUser.Replace("'", "").Split(',');
                userList = string.Empty;
                for (int i = 0; i < users.Length; i++)
                {
                    string name = "@SubmittedUser" + i;
                    Parameters.addParameter(name, SqlDbType.VarChar, 0, users[i].Trim());
                    userList += (i > 0 ? "," : "") + name;
                }
            }

            string sql = string.Empty;
            // Existing rows with the same level, type and remind value are deleted first, so the
            // inserts below replace the setting instead of adding to it. BeyondDay plays no part
            // in the match.
            sql = sql + " --清除原先相关设置\n Delete SR_ServerLevelUser \n\t Where LevelID=@LevelID And SubmittedType=@SubmittedType and Remind = @Remind \n";
            // For types 1 to 4 the delete is narrowed to the listed users. For the other types it
            // removes all rows of that level, type and remind value.
            switch (SubmittedType)
            {
                case "0":
                    break;
                case "1":
                    sql = sql + " And  SubmittedUser IN(" + userList + ") ";
                    break;
                case "2":
                    sql = sql + " And  SubmittedUser IN(" + userList + ") ";
                    break;
                case "3":
                    sql = sql + " And  SubmittedUser IN(" + userList + ") ";
                    break;
                case "4":
                    sql = sql + " And  SubmittedUser IN(" + userList + ") ";
                    break;
                case "A1":
                    break;
                case "A2":
                    break;
                case "A3":
                    break;
                case "A4":
                    break;
                case "A5":
                    break;
                case "A6":
                    break;
            }
            sql += " \n";

            // SqlIn stops after the last comma, and each branch below appends the SubmittedUser
            // value and the closing parenthesis.
            string SqlIn = " Insert Into SR_ServerLevelUser (LevelID,BeyondDay,Remind,SubmittedType,SubmittedUser)Values( \n"
                + "@LevelID,@BeyondDay,@Remind,@SubmittedType,";

            // Types 1 to 4 insert one row per listed user. Every other value, unknown ones
            // included, inserts a single row with a null SubmittedUser.
            switch (SubmittedType)
            {
                case "0":
                    sql = sql + SqlIn + "NULL) \n";
                    break;
                case "1":
                    sql = sql + this.getSql(SqlIn, userList);
                    break;
                case "2":
                    sql = sql + this.getSql(SqlIn, userList);
                    break;
                case "3":
                    sql = sql + this.getSql(SqlIn, userList);
                    break;
                case "4":
                    sql = sql + this.getSql(SqlIn, userList);
                    break;
                case "A1":
                    sql = sql + SqlIn + "NULL) \n";
                    break;
                case "A2":
                    sql = sql + SqlIn + "NULL) \n";
                    break;
                case "A3":
                    sql = sql + SqlIn + "NULL) \n";
                    break;
                case "A4":
                    sql = sql + SqlIn + "NULL) \n";
                    break;
                case "A5":
                    sql = sql + SqlIn + "NULL) \n";
                    break;
                case "A6":
                    sql = sql + SqlIn + "NULL) \n";
                    break;
                default:
                    sql = sql + SqlIn + "NULL) \n";
                    break;
            }

            ReturnCode rc = BelleRia.DataSource.Execute(sql, Parameters);
            // A positive code counts as success, a message is popped either way, and the code
            // itself is returned to the caller.
            if (rc.Code > 0)
            {
                PublicFuction.PopMsg("处理成功!");
            }
            else
            {
                PublicFuction.PopMsg("处理失败!" + rc.Message);
            }

            return rc.Code;
        }
        /// <summary>
        /// 生成sql
        /// </summary>
        /// <param name="Isql"></param>
        /// <param name="SubmittedUser"></param>
        /// <returns></returns>
        private string getSql(string Isql, string SubmittedUser)
        {
            // Repeats the insert prefix once per comma-separated item, closing each with the item
            // and a parenthesis. "@SubmittedUser0,@SubmittedUser1" yields two inserts, and a null
            // list yields an empty string.
            string sql = string.Empty;
            if (SubmittedUser != null)
            {
                string s = SubmittedUser;
                string[] ss = s.Split(',');
                for (int i = 0; i < ss.Length; i++)
                {
                    sql += Isql + ss[i] + ") \n";
                }

            }

            return sql;
        }

        /// <summary>
        /// 删除
        /// </summary>
        public int delete(long ID)
        {
            // ID is a long, so the concatenated text is always a plain number.
            string sql = "delete from SR_ServerLevelUser where ID=" + ID;

            ReturnCode rc = BelleRia.DataSource.Execute(sql, null);
            return rc.Code;
        }
    }

}
