/*
 * Reads and changes data fill-in forms, their detail rows and the BPM decision tasks linked to
 * them, and looks up users and departments for flow participants. Paged lists and form saving go
 * through stored procedures that return DataTables. Other reads return raw DataTables instead of
 * entities. ID lists given as strings pass through ToIdList, which keeps only digits and commas,
 * before they are placed inside IN(...). GetTaskIDList, CheckItemState and DetailItemDelete each
 * take or produce comma-separated task IDs, so one method's output fits another's input.
 */
using System;
using System.Text;
using System.Data;
using BelleRia.Base;
using BelleRia;
using BelleRia.BPMWorkFlow;
using System.Data.SqlClient;
using System.Text.RegularExpressions;

namespace WyglClass.DashBorad
{
    public class DataFillIn
    {
        /// <summary>
        /// Passes the page, the condition and a department ID list of up to 2000 characters to the
        /// procedure. Page rows come back in the first table and the total count in the second.
        /// </summary>
        public DataTable GetListByQuery(string manageDepartmentsID,int pageSize, int currentPage, string condition, out int totalCount)
        {
            DataTable dt = new DataTable();
            ParameterList para = new ParameterList();
            para.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            para.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            para.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            para.addParameter("@ManageDepartmentsID", SqlDbType.NVarChar, 2000, manageDepartmentsID);
            DataSet myds = new DataSet();
            ReturnCode rsCode = DataSource.RunProc("Data_FillIn_Main_GetByQuery", para, myds);
            totalCount = PublicFuction.CNullToInt(myds.Tables[1].Rows[0][0]);
            return myds.Tables[0];
        }

        public DataTable GetDetailByQuery(int pageSize, int currentPage, string condition, out int totalCount)
        {
            ParameterList para = new ParameterList();
            para.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            para.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            para.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            DataSet myds = new DataSet();
            ReturnCode rsCode = DataSource.RunProc("Data_FillIn_Detail_GetByQuery", para, myds);
            totalCount = PublicFuction.CNullToInt(myds.Tables[1].Rows[0][0]);
            return myds.Tables[0];
        }

        /// <summary>
        /// Returns the main form row with creator and updater names resolved by left joins. The
        /// table is empty when the id matches nothing.
        /// </summary>
        public DataTable GetEntity(long id)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("select a.*,a6.UserName as CreateUserName,a8.UserName as UpdateUserName from Data_FillIn_Main a ");
            strSql.AppendLine(" left join System_Users a6 on a.CreateUserID=a6.UserID ");
            strSql.AppendLine(" left join System_Users a8 on a.UpdateUserID=a8.UserID ");
            strSql.AppendLine("where a.Id=" + id);
            DataTable dataTable = new DataTable();
            DataSource.Query(strSql.ToString(), null, dataTable);
            return dataTable;
        }

        /// <summary>
        /// 流程参与人
        /// </summary>
        public DataTable GetFlowUserInfo(long userID)
        {
            // UserFlowName joins the department path, the account in parentheses and the user
            // name, for example "Ops(a01)--User1". Because the department join is a left join, a
            // user without a department gets NULL department columns, and under SQL Server's
            // default null concatenation the whole UserFlowName is NULL.
            string sql = @"select a.UserID,a.UserName,a.Account,b.DepartmentName,b.AncestorName,(b.AncestorName+'('+a.Account+')'+'--'+a.UserName) UserFlowName 
from System_Users a left join System_Department b on a.DepartmentID=b.DepartmentID where a.UserID=" + userID;
            DataTable dataTable = new DataTable();
            DataSource.Query(sql, null, dataTable);
            return dataTable;
        }

        /// <summary>
        /// Saves a form through Data_FillIn_DataSave, with the detail items given as XML of up to
        /// 5000 characters. startMonth is a string sent in a DateTime parameter, so it must be a
        /// date the parameter can convert. id is the first cell of the first returned row, or 0 if
        /// none comes back.
        /// </summary>
        public ReturnCode SaveData(long mainID, string title, string startMonth, int sendType, string itemXml, string remark, long userID,string departmentID,out long id)
        {
            ParameterList para = new ParameterList();
            para.addParameter("@ID", SqlDbType.BigInt, 8, mainID);
            para.addParameter("@Title", SqlDbType.NVarChar, 2000, title);
            para.addParameter("@StatMonth", SqlDbType.DateTime, 8, startMonth);
            para.addParameter("@SendType", SqlDbType.Int, 4, sendType);
            para.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            para.addParameter("@DepartmentID", SqlDbType.VarChar, 16, departmentID);
            para.addParameter("@Remark", SqlDbType.NVarChar, 2000, remark);
            para.addParameter("@ItemXML", SqlDbType.VarChar, 5000, itemXml);
            StringBuilder strSql = new StringBuilder();
            DataTable oldTable = new DataTable();

            ReturnCode rsCode = DataSource.RunProc("Data_FillIn_DataSave", para, oldTable);
            if (oldTable.Rows.Count > 0)
            {
                id = PublicFuction.CNullToInt64(oldTable.Rows[0][0]);
            }
            else
            {
                id = 0;
            }
            return rsCode;
        }

        /// <summary>
        /// Runs one batch. If any task IDs remain after filtering, their decision rows get
        /// ItemStatus 5 first; the detail rows are then deleted. An empty TaskID skips the update.
        /// </summary>
        public ReturnCode DetailItemDelete(string itemIDs,string TaskID)
        {
            ReturnCode rs = new ReturnCode();
            StringBuilder strSql = new StringBuilder();
            string taskIdList = ToIdList(TaskID);
            if (taskIdList != "")
            {
                strSql.AppendLine(" update BPM_Decision_DataFillIn set ItemStatus = 5 where TaskID in(" + taskIdList + ")");
            }
            strSql.AppendLine(" delete from Data_FillIn_Detail where ID in(" + ToIdList(itemIDs) + ")");
            rs = DataSource.Execute(strSql.ToString(),null);
            return rs;
        }

        /// <summary>
        /// Queries the BPM database through its own connection and counts tasks whose State,
        /// lowercased and trimmed, is not "deleted". For example, states "Running", " DELETED " and
        /// "" give 2. No matching tasks give 0.
        /// </summary>
        public int CheckItemState(string taskIDs)
        {
            int flag = 0;

            SqlConnection sqlConnection = new SqlConnection(BPMUtility.BPMDBConnectionString);

            string tSql = "select * from BPMInstTasks where TaskID in(" + ToIdList(taskIDs) + ")";
            DataTable dt = new DataTable();
            DataSource.Query(sqlConnection, tSql, null, dt);
            if (dt != null)
            {
                if (dt.Rows.Count > 0)
                {
                    for(int i=0;i<dt.Rows.Count;i++)
                    {
                        string state = PublicFuction.CNullToStr(dt.Rows[i]["State"]);
                        state = state.ToLower().Trim();
                        if (!state.Equals("deleted"))
                        {
                            flag = flag + 1;
                        }

                    }
                }
            }
            return flag;
        }

        /// <summary>
        /// Looks up tasks by FillInID when isMain is true, or by FillInDetailID otherwise. Each ID
        /// is added after a comma and the leading comma is cut off, so rows 12 and 15 give ",12,15"
        /// and then "12,15". No rows give "". Each TaskID is converted to int on the way.
        /// </summary>
        public string GetTaskIDList(string itemID,bool isMain)
        {
            string TaskID = "";

            string strSql = "";
            if (isMain)
            {
                strSql = "select TaskID from BPM_Decision_DataFillIn where FillInID in(" + ToIdList(itemID) + ")";
            }
            else
            {
                strSql = "select TaskID from BPM_Decision_DataFillIn where FillInDetailID in(" + ToIdList(itemID) + ")";
            }

            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);
            if (dt != null)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    int taskID = PublicFuction.CNullToInt(dt.Rows[i]["TaskID"]);
                    TaskID = TaskID + "," + taskID;
                }
            }
            if (TaskID != "")
            {
                TaskID = TaskID.Substring(1);
            }
            return TaskID;
        }

        /// <summary>
        /// Deletes the detail rows before their main rows, in one batch, using the same filtered
        /// list for both statements.
        /// </summary>
        public ReturnCode MainItemDelete(string itemIDs)
        {
            ReturnCode rs = new ReturnCode();
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine(" delete from Data_FillIn_Detail where FillInID in(" + ToIdList(itemIDs) + ")");
            strSql.AppendLine(" delete from Data_FillIn_Main where id  in(" + ToIdList(itemIDs) + ")");
            rs = DataSource.Execute(strSql.ToString(), null);
            return rs;
        }

        /// <summary>
        /// 流程参与人
        /// </summary>
        public DataTable GetFlowUserInfos(string conditions)
        {
            // conditions is appended as it is after "where 1=1", so it must begin with its own "
            // and ...". Only the first 10 matching users are returned.
            string sql = @"select top 10 a.UserID,a.UserName,a.Account,b.DepartmentID,b.DepartmentName,b.AncestorName,(b.AncestorName+'('+a.Account+')'+'--'+a.UserName) UserFlowName 
from System_Users a left join System_Department b on a.DepartmentID=b.DepartmentID where 1=1" + (string.IsNullOrEmpty(conditions) ? "" : conditions);
            DataTable dataTable = new DataTable();
            DataSource.Query(sql, null, dataTable);
            return dataTable;
        }


        /// <summary>
        /// Uses an inner join, so a user whose department row does not exist yields "" just like an
        /// unknown user.
        /// </summary>
        public string GetDepartmentID(long userID)
        {
            string departmentID = "";

            string strSql = "";
            strSql = @" select a.DepartmentID from System_Users a ";
            strSql += " inner join System_Department b on a.DepartmentID=b.DepartmentID ";
            strSql += @" where a.UserID= " + userID;
           

            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);
            if (dt != null)
            {
                if (dt.Rows.Count > 0)
                {
                    departmentID = PublicFuction.CNullToStr(dt.Rows[0]["DepartmentID"]);
                }
            }

            return departmentID;
        }

        public DataTable GetBPMDecisionDataFillIn(string taskid)
        {
            DataTable oldTable = new DataTable();
            ParameterList para = new ParameterList();
            // A null taskid is sent as an empty string.
            para.addParameter("@TaskID", SqlDbType.NVarChar, 50, taskid ?? "");
            string strSql = "select * from BPM_Decision_DataFillIn where TaskID = @TaskID";

            DataSource.Query(strSql, para, oldTable);
            return oldTable;
        }

        /// <summary>
        /// Keeps only digits and commas, so "12, 15;x" becomes "12,15" and null becomes "".
        /// </summary>
        private static string ToIdList(string ids)
        {
            return Regex.Replace(ids ?? "", "[^0-9,]", "");
        }
    }
}
