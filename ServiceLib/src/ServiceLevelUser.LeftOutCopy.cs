/*
 * Stores and lists the people or groups tied to a service level in SR_ServerLevelUser. Each row
 * pairs a LevelID with a SubmittedType code and, for some codes, a SubmittedUser id. query returns
 * these rows with display text added: the level name, a label for the type code, the matching
 * user, department or role name, and a parameter value name for Remind. add first checks through
 * sqlNumber and numberList that every value spliced into the SQL is numeric. It then replaces the
 * rows for one level, type and Remind value in a single batch. delete removes one row by ID.
 */
using System;
using System.Data;
using System.Globalization;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using BelleRia;
using BelleRia.Base;
namespace ServiceLib{
    public class ServiceLevelUser:BusinessBase{
        public ServiceLevelUser():base("SR_ServerLevelUser"){
        }
        
        /// <summary>
        /// Condition is appended after "Where 1=1", and rows come back newest ID first. Type codes
        /// 0 to 4 and A1 to A6 get a label, and any other code gets an empty string.
        /// SubmittedUserName is filled only for codes 1 to 4, where 3 and 4 both look up
        /// System_Roles by RoleID. A null Remind is matched as 0, and UpName is '' when no
        /// parameter value matches.
        /// </summary>
        public DataTable query(String Condition){
            String strSQL=" Select A.*,B.LevelName,\n"+
            " Case \n"+
            " When A.SubmittedType='0' Then '所有人' \n"+
            " When A.SubmittedType='1' Then '指定员工' \n"+
            " When A.SubmittedType='2' Then '指定部门' \n"+
            " When A.SubmittedType='3' Then '指定角色' \n"+
            " When A.SubmittedType='4' Then '指定角色名称' \n"+
            " When A.SubmittedType='A1' Then '发起人领导' \n"+
            " When A.SubmittedType='A2' Then '步骤操作人领导' \n"+
            " When A.SubmittedType='A3' Then '发起人所在部门负责人' \n"+
            " When A.SubmittedType='A4' Then '步骤操作人所在部门负责人' \n"+
            " When A.SubmittedType='A5' Then '流程监控人员' \n"+
            " When A.SubmittedType='A6' Then '流程监控人员领导' \n"+
            " Else '' End As SubmittedTypeName, \n"+
            " Case \n"+
            " When A.SubmittedType='1' Then U.UserName \n"+
            " When A.SubmittedType='2' Then D.DepartmentName \n"+
            " When A.SubmittedType='3' Then R.RoleName \n"+
            " When A.SubmittedType='4' Then R.RoleName \n"+
            " Else '' End As SubmittedUserName ,isnull(H.ParamValueName,'') as UpName \n"+
            " From SR_ServerLevelUser A  WITH(NOLOCK)  \n"+
            " Left Join SR_ServiceLevel B   WITH(NOLOCK) On A.LevelID=B.ID \n"+
            " Left Join System_Users U   WITH(NOLOCK) On A.SubmittedType='1' And A.SubmittedUser=U.UserID \n"+
            " Left Join System_Department D   WITH(NOLOCK) On A.SubmittedType='2' And A.SubmittedUser=D.DepartmentID \n"+
            " Left Join System_Roles R   WITH(NOLOCK) On (A.SubmittedType='3'or A.SubmittedType='4') And A.SubmittedUser=R.RoleID \n"+
            " Left Join System_ParamValue H   WITH(NOLOCK) on isnull(A.Remind,0) = H.ParamValueID and H.ParamTypeID = '60200015' \n"+
            " Where 1=1 \n";
            if(Condition != null){
                strSQL+=Condition;
            }
            strSQL+=" Order By A.ID Desc ";
            DataTable o=new DataTable();
            BelleRia.DataSource.Query(strSQL,null,o);
            return o;
        }
        
        /// <summary>
        /// Throws FormatException before any SQL runs in three cases: LevelID, BeyondDay or Remind
        /// is null or not a plain number, or, for types 1 to 4, any item of SubmittedUser is not a
        /// plain number. Returns the Code from DataSource.Execute and shows a success or failure
        /// popup.
        /// </summary>
        public int add(String LevelID,String BeyondDay ,String SubmittedType,String SubmittedUser,String Remind){
            String strSql=string.Empty;
            LevelID=sqlNumber(LevelID);
            BeyondDay=sqlNumber(BeyondDay);
            Remind=sqlNumber(Remind);
            String typeText=SubmittedType==null?null:SubmittedType.Replace("'","''");
            // Quotes are doubled twice because this value sits inside Exec('...'). For a type x'y,
            // the text becomes x''''y; Exec's own literal reads that as x''y, and the inner DELETE
            // then reads x'y.
            String typeExecText=SubmittedType==null?null:SubmittedType.Replace("'","''''");
            strSql+= ""+
                " --清除原先相关设置\n"+
                " Exec('Delete SR_ServerLevelUser \n"+
                "\t Where LevelID="+LevelID+" And SubmittedType=''"+typeExecText+"'' and Remind = "+Remind+" \n";
            // Types 1 to 4 limit the delete to the listed SubmittedUser values, so other users'
            // rows for that level, type and Remind stay. Every other code deletes all matching
            // rows.
            switch(SubmittedType){
                case "0"://所有人
                    break;
                case "1"://指定员工UserID
                    strSql+=" And  SubmittedUser IN("+numberList(SubmittedUser)+") ";
                    break;
                case "2"://指定部门DepartmentID
                    strSql+=" And  SubmittedUser IN("+numberList(SubmittedUser)+") ";
                    break;
                case "3"://指定角色RoleID
                    strSql+=" And  SubmittedUser IN("+numberList(SubmittedUser)+") ";
                    break;
                case "4"://指定角色RoleName
                    strSql+=" And  SubmittedUser IN("+numberList(SubmittedUser)+") ";
                    break;
                case "A1"://发起人领导
                    break;
                case "A2"://步骤操作人领导
                    break;
                case "A3"://发起人所在部门负责人
                    break;
                case "A4"://步骤操作人所在部门负责人
                    break;
                case "A5"://流程监控人员
                    break;
                case "A6"://流程监控人领导
                    break;
            }
            // Closes the inner literal and the Exec call, so the inserts that follow run in the
            // same batch, after the delete.
            strSql+=" \t') \n";
            // The insert prefix ends with a comma after the quoted type. Each branch then appends
            // the SubmittedUser value and a closing ")". A null SubmittedType concatenates as an
            // empty string, which stores ''.
            String strSqlIns=" Insert Into SR_ServerLevelUser (LevelID,BeyondDay,Remind,SubmittedType,SubmittedUser)Values( \n"+LevelID+","+BeyondDay+","+Remind+",'"+typeText+"',";
            switch(SubmittedType){
                // Types 0 and A1 to A6, along with any unmatched code (null included), insert
                // exactly one row with SubmittedUser NULL.
                case "0"://所有人
                    strSql+=strSqlIns+"NULL) \n";
                    break;
                case "1"://指定员工UserID
                    // getSql writes one insert for each comma-separated id.
                    strSql+=getSql(strSqlIns,numberList(SubmittedUser));
                    break;
                case "2"://指定部门DepartmentID
                    strSql+=getSql(strSqlIns,numberList(SubmittedUser));
                    break;
                case "3"://指定角色RoleID
                    strSql+=getSql(strSqlIns,numberList(SubmittedUser));
                    break;
                case "4"://指定角色RoleName
                    strSql+=getSql(strSqlIns,numberList(SubmittedUser));
                    break;
                case "A1"://发起人领导
                    strSql+=strSqlIns+"NULL) \n";
                    break;
                case "A2"://步骤操作人领导
                    strSql+=strSqlIns+"NULL) \n";
                    break;
                case "A3"://发起人所在部门负责人
                    strSql+=strSqlIns+"NULL) \n";
                    break;
                case "A4"://步骤操作人所在部门负责人
                    strSql+=strSqlIns+"NULL) \n";
                    break;
                case "A5"://流程监控人员
                    strSql+=strSqlIns+"NULL) \n";
                    break;
                case "A6"://流程监控人领导
                    strSql+=strSqlIns+"NULL) \n";
                    break;
                default:
                    strSql+=strSqlIns+"NULL) \n";
                    break;
            }
            ReturnCode returnCode=DataSource.Execute(strSql,null);
			if (returnCode.Code>0){
				PublicFuction.PopMsg("处理成功!");
			}
			else{
				PublicFuction.PopMsg("处理失败!"+returnCode.Message);
			}
			return returnCode.Code;
        }
        /// <summary>
        /// Accepts surrounding whitespace, a sign and a decimal point under the invariant culture.
        /// It rejects thousands separators, exponents and the empty string. On success it returns
        /// the input unchanged, so " -3.5 " comes back with its spaces.
        /// </summary>
        private static String sqlNumber(String value){
            decimal number;
            NumberStyles styles=NumberStyles.AllowLeadingWhite|NumberStyles.AllowTrailingWhite|NumberStyles.AllowLeadingSign|NumberStyles.AllowDecimalPoint;
            if(value==null||!decimal.TryParse(value,styles,CultureInfo.InvariantCulture,out number)){
                throw new FormatException("Invalid number: "+value);
            }
            return value;
        }
        /// <summary>
        /// Strips every single quote and then checks each comma-separated item. "12,'34'" becomes
        /// "12,34", while "1,,2" or a trailing comma throws, because the empty item fails
        /// sqlNumber. A null input returns null.
        /// </summary>
        private static String numberList(String values){
            if(values==null){
                return null;
            }
            String list=values.Replace("'","");
            foreach(String item in list.Split(',')){
                sqlNumber(item);
            }
            return list;
        }
        /// <summary>
        /// 获取组合SQL
        /// </summary>
        private String getSql(String Isql,String SubmittedUser){
            // For "7,9", the prefix is repeated twice, once ending "7) " and once ending "9) ". A
            // null list returns an empty string, so no insert is written.
            String strSql=string.Empty;
            if(SubmittedUser!=null){
                String[] Users=SubmittedUser.Split(',');
                for(int i=0;i<Users.Length;i++){
                    strSql+=Isql+Users[i]+") \n";
                }
            }
            return strSql;
        }
        
        /// <summary>
        /// Unlike add, this shows no popup and only returns Code.
        /// </summary>
        public int delete(long ID){
            String strSql="delete from SR_ServerLevelUser where ID="+ID+"";
            ReturnCode returnCode=DataSource.Execute(strSql,null);
            return returnCode.Code;
        }
    }
}
