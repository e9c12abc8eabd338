/*
 * Reads and saves monthly work notes and reviewers' opinions, and looks up a user and their
 * subordinates. It works through stored procedures and one query on the static DataSource. It does
 * not derive from BusinessBase and keeps no state between calls.
 */
using System.Data;
using BelleRia;
using BelleRia.Base;
using System.Text;

namespace ProjectManagerLib {
    public class WorkRecordDao {

        /// <summary>
        /// 获取当前用户下级员工
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public DataTable GetMyUnderlings(int userId) {
            DataTable dtResult = new DataTable();
            ParameterList parameter = new ParameterList();
            // The stored procedure decides who counts as a subordinate; this method only passes
            // the user id.
            parameter.addParameter("@UserId", System.Data.SqlDbType.Int, 0, userId);
            DataSource.RunProc("ProjectManager_WordRecord_GetMyUnderling", parameter, dtResult);
            return dtResult;
        }

        /// <summary>
        /// 获取用户信息
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public DataTable GetUserInfo(int userId) {
            DataTable dtResult = new DataTable();
            StringBuilder sql = new StringBuilder(256);
            sql.Append("select a.UserID,a.UserName,b.DepartmentID,b.DepartmentName,\r\n");
            // The post name comes from System_ParamValue with ParamTypeId '30', and isnull turns a
            // missing match into an empty string. Because of the left join, a user without a
            // department still returns a row, with null department columns.
            sql.Append("isnull((select ParamValueName from System_ParamValue where ParamTypeId = '30' and ParamValue = a.Post),'') as PostName\r\n");
            sql.Append("from System_Users a\r\n");
            sql.Append("left join System_Department b on b.DepartmentID = a.DepartmentID\r\n");
            // userId is an int, so formatting it into the text yields only digits and an optional
            // sign.
            sql.AppendFormat("where a.UserID = {0}", userId);
            DataSource.Query(sql.ToString(), null, dtResult);
            return dtResult;
        }

        /// <summary>
        /// 获取指定月份的工作笔记和查看者的意见
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="date"></param>
        /// <returns></returns>
        public DataSet GetWorkRecord(int userId, string date) {
            // The DataSet receives whatever result sets the procedure returns, and it is handed
            // back whatever code ret holds.
            DataSet dtResult = new DataSet();
            ParameterList parameter = new ParameterList();
            parameter.addParameter("@month", System.Data.SqlDbType.VarChar, 10, date);
            parameter.addParameter("@userId", System.Data.SqlDbType.Int, 0, userId);
            ReturnCode ret = DataSource.RunProc("ProjectManager_WordRecord_Search", parameter, dtResult);
            return dtResult;
        }

        /// <summary>
        /// 保存工作笔记和查看者的意见
        /// </summary>
        /// <param name="xml"></param>
        /// <param name="ideaContent"></param>
        /// <param name="month"></param>
        /// <param name="userId"></param>
        /// <param name="loginUserId"></param>
        /// <returns></returns>
        public bool Save(string xml,string ideaContent, string month, int userId,int loginUserId) {
            DataTable dtResult = new DataTable();
            ParameterList parameter = new ParameterList();
            // The XML is sent as NVarChar with size 0, while the opinion goes as VarChar with a
            // size of 500.
            parameter.addParameter("@xmlText", System.Data.SqlDbType.NVarChar,0, xml);
            parameter.addParameter("@ideaContent", System.Data.SqlDbType.VarChar,500, ideaContent);
            parameter.addParameter("@month", System.Data.SqlDbType.VarChar, 10, month);
            parameter.addParameter("@userId", System.Data.SqlDbType.Int, 0, userId);
            parameter.addParameter("@loginUserId", System.Data.SqlDbType.Int, 0,loginUserId);
            ReturnCode ret = DataSource.RunProc("ProjectManager_WordRecord_Save", parameter, dtResult);
            // Returns true only when the procedure call returns code 100.
            return (ret.Code == 100);
        }
    }
}
