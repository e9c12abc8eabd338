/*
 * Reads and writes maintenance records for building maintenance plans. Some SQL is built as text
 * and run through DataSource; record fields go through the inherited Parameters and submit calls.
 * The query methods return a filled DataTable, or null when the query throws. Both add and the
 * long update first register every field through SetParamters and then call submit. They then run
 * a follow-up batch that links today's uploaded System_File rows and can also change the plan's
 * BuildStatus and finish state. BacthAdd copies one maintenance record, with its references and
 * type 2 man hours, onto other plans and then deletes the source. Values put into SQL text pass
 * through SqlText (quote doubling) or SqlNumber (a digit, comma and space check).
 */
using System;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.Security.Cryptography;
using System.Web;
using System.Web.Security;
using BelleRia;
using BelleRia.Base;


namespace WyglClass.Build
{
    public class Maintenance : BusinessBase
    {
        public Maintenance()
            : base("Wygl_Build_Maintenance")
        {

        }




        /// <summary>
        /// Returns the plan row joined with its audit flag, its maintenance rows (newest first),
        /// user names, company and building. The maintenance join is a left join, so a plan with no
        /// maintenance still gives one row, with null b columns.
        /// </summary>
        public DataTable getMaintenanceByPlanID(string PlanID)
        {
            // A non-numeric PlanID becomes NULL, so "a.id=NULL" matches nothing and the table
            // comes back empty. An empty PlanID leaves "a.id=" with no value, so the query throws
            // and the method returns null.
            string strSql = @" select a1.IsAudit,b.CheckUserName,a.BuildStatus,b.ReMark MRemark, a.UnusualFinishReason,a.FinishStatus,
 d.UserName MaintainUserName0,
 e.UserName MonitorUserName,
 f.CustomerName MaintainCompanyName0,
 g.BuildName BuildName, g.BuildID BuildID, b.* 
 from Wygl_Build_MaintainPlan a with(nolock)
 left join Wygl_Build_MaintainPlanPrimary a1 with(nolock) on a.PrimaryPlanID=a1.ID left join Wygl_Build_Maintenance b with(nolock) on a.ID = b.PlanID
 left join System_Users d with(nolock) on b.MaintainUserID = d.UserID
 left join System_Users e with(nolock) on b.MonitorUserID =  e.UserID
 left join Wygl_Tenement_CustomerInfo f with(nolock) on b.MaintainCompanyID =  f.ID
 left join Wygl_Build_Build g with(nolock) on a.BuildID = g.ID 
 where a.id=" + SqlNumber(PlanID) + @"
 order by b.ID desc";
            DataTable mainTable = new DataTable();
            try
            {
                DataSource.Query(strSql, null, mainTable);
            }
            catch
            {
                return null;
            }
            return mainTable;
        }

        /// <summary>
        /// PlanID may be a comma-separated list. For example, "3,7" passes SqlNumber unchanged and
        /// becomes "in (3,7)", giving one row per plan with its building columns.
        /// </summary>
        public DataTable getMainPlansByPlanID(string PlanID)
        {
            string strSql = @" select a1.IsAudit,a.id,b.*  from Wygl_Build_MaintainPlan a with(nolock)
 left join Wygl_Build_MaintainPlanPrimary a1 with(nolock) on a.PrimaryPlanID=a1.ID left join Wygl_Build_Build b with(nolock) on a.BuildID = b.ID
 where a.id in (" + SqlNumber(PlanID) + @")
 order by b.ID desc";
            

            DataTable mainTable = new DataTable();
            try
            {
                DataSource.Query(strSql, null, mainTable);
            }
            catch
            {
                return null;
            }
            return mainTable;

        }

        /// <summary>
        /// 根据任务一批次项目
        /// </summary>
        public DataTable GetByClassScheduleID(string planID)
        {
            // This is an inner join, so only plan items whose schedule item row exists are
            // returned, newest item first.
            string strSql = " select  a.*,b.ItemName from Wygl_Build_MaintainPlanItem  a with(nolock) ,[Wygl_Build_BuildClassSchduleItem] b with(nolock) where a.ClassSchduleItemID =b.id and a.MaintainPlanID =" + SqlNumber(planID) + "  order by a.ID desc";
            DataTable mainTable = new DataTable();
            try
            {
                DataSource.Query(strSql, null, mainTable);
            }
            catch
            {
                return null;
            }
            return mainTable;
        }

        /// <summary>
        /// Returns the new maintenance ID as a string, or "-1" when submit does not return 100 or
        /// the follow-up batch throws.
        /// </summary>
        public string add(string PlanID, string CheckContent, string CheckDate, string CheckUserID, string CheckUserName, string MaintainContent, string MaintainCompanyID, string MaintainCompanyName, string MaintainUserName, string MaintainUserID, string MaintainBeginDate, string MaintainEndDate, string ManHour, string MonitorContent, string MonitorUserID, string MonitorDate, string Attachment, string FileID, string BatchNo, string BuildStatus, string ReMark, string FinishStatus, string UnusualFinishReason)
        {
            // PlanID is added directly, so an empty value is kept as it is instead of being turned
            // into null or "0" as SetParamters would do.
            this.Parameters.addParameter("@PlanID", PlanID);
            // Type 1 marks text and date fields, where empty becomes null; type 2 marks ID fields,
            // where empty becomes "0". BuildStatus, FinishStatus and UnusualFinishReason are not
            // parameters; they go only into the follow-up SQL.
            SetParamters("CheckContent", CheckContent, 1);
            SetParamters("CheckDate", CheckDate, 1);
            SetParamters("CheckUserID", CheckUserID, 2);
            SetParamters("CheckUserName", CheckUserName, 1);
            SetParamters("MaintainContent", MaintainContent, 1);
            SetParamters("MaintainCompanyID", MaintainCompanyID, 2);
            SetParamters("MaintainCompanyName", MaintainCompanyName, 1);
            SetParamters("MaintainUserName", MaintainUserName, 1);
            SetParamters("MaintainUserID", MaintainUserID, 2);
            SetParamters("MaintainBeginDate", MaintainBeginDate, 1);
            SetParamters("MaintainEndDate", MaintainEndDate, 1);
            SetParamters("ManHour", ManHour, 1);
            SetParamters("MonitorContent", MonitorContent, 1);
            SetParamters("MonitorUserID", MonitorUserID, 2);
            SetParamters("MonitorDate", MonitorDate, 1);
            SetParamters("Attachment", Attachment, 1);
            SetParamters("BatchNo", BatchNo, 1);
            SetParamters("FileID", FileID, 2);
            SetParamters("ReMark", ReMark, 1);
            string Sql = string.Empty;
            // FinishStatus "1" or "2" sets both FinishStatus and Status on the plan to that value
            // and stores the reason. Any other value leaves Sql empty, so the plan's finish fields
            // are not changed.
            if (FinishStatus == "1")
            {
                Sql = "Update Wygl_Build_MaintainPlan Set FinishStatus = 1,Status=1, UnusualFinishReason ='" + SqlText(UnusualFinishReason) + "' where  ID= " + SqlNumber(PlanID);
            }
            else if (FinishStatus == "2")
            {
                Sql = "Update Wygl_Build_MaintainPlan Set FinishStatus = 2,Status=2, UnusualFinishReason ='" + SqlText(UnusualFinishReason) + "' where  ID= " + SqlNumber(PlanID);
            }
            int i = this.submit(OperatorType.Insert,LoggerType.System);
            // The follow-up batch runs only when submit returns 100. Any other result returns "-1"
            // without touching files or the plan.
            if (i == 100)
            {
                // The not exists guard skips the write when the plan already has that BuildStatus.
                // An empty BuildStatus adds only a space, so the batch has no status update.
                string statusSql = string.IsNullOrEmpty(BuildStatus) ? " " : "; Update a Set a.BuildStatus = " + SqlNumber(BuildStatus) + " from Wygl_Build_MaintainPlan a  where  ID= " + SqlNumber(PlanID) + " and not exists(select 1 from Wygl_Build_MaintainPlan with(nolock) where ID= "
                    + SqlNumber(PlanID) + " and BuildStatus = " + SqlNumber(BuildStatus) + " ) ";
                // The batch first selects the highest maintenance ID for this plan and batch
                // number, with isnull turning no match into 0. It then gives files uploaded today
                // by the session user, which still have FileID 0, the passed FileID; an empty
                // FileID sets 0, so those rows stay as they are. Session["UserID"] must be set,
                // because ToString is called on it outside the try.
                string strSql = "select isnull(Max(id),0) from Wygl_Build_Maintenance with(nolock) where PlanID = " + SqlNumber(PlanID) + " and BatchNo = '" + SqlText(BatchNo) 
                    + "'; Update System_File Set FileID = " + SqlNumber(string.IsNullOrEmpty(FileID) ? "0" : FileID) + " where FileID=0 and DATEDIFF(DD,GETDATE(),DateTime)=0 and CreateUserID=" + System.Web.HttpContext.Current.Session["UserID"].ToString()
                    + statusSql + Sql + ";";
                DataTable mainTable = new DataTable();
                try
                {
                    DataSource.Query(strSql, null, mainTable);
                }
                catch
                {
                    return "-1";
                }
                // The value read is the one from the max-ID select. For example, maintenance rows
                // 41 and 45 in batch "B1" for this plan give "45".
                return mainTable.Rows[0][0].ToString();

            }
            else
                return "-1";
        }

        /// <summary>
        /// Updates the record chosen by MaintenanceID and returns the submit result. Unlike add,
        /// the follow-up batch runs whatever submit returned, and any exception from it reaches the
        /// caller.
        /// </summary>
        public int update(string MaintenanceID, string PlanID, string CheckContent, string CheckDate, string CheckUserID, string CheckUserName, string MaintainContent, string MaintainCompanyID, string MaintainCompanyName, string MaintainUserName, string MaintainUserID, string MaintainBeginDate, string MaintainEndDate, string ManHour, string MonitorContent, string MonitorUserID, string MonitorDate, string Attachment, string FileID, string BatchNo, string BuildStatus, string ReMark, string FinishStatus, string UnusualFinishReason)
        {
            this.Parameters.addParameter("@PlanID", PlanID);
            SetParamters("CheckContent", CheckContent, 1);
            SetParamters("CheckDate", CheckDate, 1);
            SetParamters("CheckUserID", CheckUserID, 2);
            SetParamters("CheckUserName", CheckUserName, 1);
            SetParamters("MaintainContent", MaintainContent, 1);
            SetParamters("MaintainCompanyID", MaintainCompanyID, 2);
            SetParamters("MaintainCompanyName", MaintainCompanyName, 1);
            SetParamters("MaintainUserName", MaintainUserName, 1);
            SetParamters("MaintainUserID", MaintainUserID, 2);
            SetParamters("MaintainBeginDate", MaintainBeginDate, 1);
            SetParamters("MaintainEndDate", MaintainEndDate, 1);
            SetParamters("ManHour", ManHour, 1);
            SetParamters("MonitorContent", MonitorContent, 1);
            SetParamters("MonitorUserID", MonitorUserID, 2);
            SetParamters("MonitorDate", MonitorDate, 1);
            SetParamters("Attachment", Attachment, 1);
            SetParamters("BatchNo", BatchNo, 1);
            SetParamters("FileID", FileID, 2);
            SetParamters("ReMark", ReMark, 1);
            string Sql = string.Empty;
            if (FinishStatus == "1")
            {
                Sql = "Update Wygl_Build_MaintainPlan Set FinishStatus = 1,Status=1, UnusualFinishReason ='" + SqlText(UnusualFinishReason) + "' where  ID= " + SqlNumber(PlanID) ;
            }
            else if (FinishStatus == "2")
            {
                Sql = "Update Wygl_Build_MaintainPlan Set FinishStatus = 2,Status=2, UnusualFinishReason ='" + SqlText(UnusualFinishReason) + "' where  ID= " + SqlNumber(PlanID);
            }
            this.Parameters.addConditions("AND", "ID=" + SqlNumber(MaintenanceID));
            int i = this.submit(OperatorType.Update, LoggerType.System);

            // When BuildStatus is empty, the value is still "; ", so the file update stays
            // separated from the finish-status statement in Sql.
            string statusSql = string.IsNullOrEmpty(BuildStatus) ? "; " : "; Update a Set a.BuildStatus = " + SqlNumber(BuildStatus) + " from Wygl_Build_MaintainPlan a  where  ID= " + SqlNumber(PlanID) + " and not exists(select 1 from Wygl_Build_MaintainPlan with(nolock) where ID= " + SqlNumber(PlanID) + " and BuildStatus = " + SqlNumber(BuildStatus) + " );";
            string strSql = "Update System_File Set FileID = " + SqlNumber(string.IsNullOrEmpty(FileID) ? "0" : FileID) + " where FileID=0 and DATEDIFF(DD,GETDATE(),DateTime)=0 and CreateUserID=" + System.Web.HttpContext.Current.Session["UserID"].ToString() + statusSql + Sql + ";";
            DataSource.Execute(strSql, null);
            return i;

        }

        public void SetParamters(string ParamterName, string ParamterValue, int Type)
        {
            string paramterValue = null;
            paramterValue = !(ParamterValue == null || ParamterValue.Equals("")) ? ParamterValue : null;    //设置参数
            if (paramterValue == null)
            {
                switch (Type)
                {
                    case 1:         //若类型为char型则将值赋为空
                        paramterValue = null;
                        break;
                    case 2:          //若类型为int型则将值赋为0
                        paramterValue = "0";
                        break;
                    default:
                        paramterValue = null;
                        break;
                }
            }
            this.Parameters.addParameter("@" + ParamterName, paramterValue);
        }

        /// <summary>
        /// Sends every statement as one batch in a single Execute call and returns its Code, or -1
        /// if it throws.
        /// </summary>
        public int BacthAdd(string BatchNo, string MaintenanceID, string PlanID)
        {
            StringBuilder sb = new StringBuilder();
            //复制记录
            sb.Append(" insert into Wygl_Build_Maintenance(PlanID,CheckContent,CheckUserID ,CheckUserName, CheckDate,MaintainContent ,\r\n");
            sb.Append(" MaintainCompanyName ,MaintainCompanyID ,MaintainUserName ,MaintainUserID,\r\n");
            sb.Append(" MaintainBeginDate,MaintainEndDate,ManHour  ,MonitorContent\t,\r\n");
            sb.Append(" MonitorUserID,MonitorDate,Attachment ,BatchNo)\r\n");
            // The two tables are joined with no join condition, so one copy of the source record
            // is inserted for each plan ID in the PlanID list. FileID, ReMark and status columns
            // are not copied.
            sb.Append(" select b.id,a.CheckContent,a.CheckUserID ,a.CheckUserName, a.CheckDate,a.MaintainContent ,\r\n");
            sb.Append(" a.MaintainCompanyName ,a.MaintainCompanyID ,a.MaintainUserName ,a.MaintainUserID,\r\n");
            sb.Append(" a.MaintainBeginDate,a.MaintainEndDate,a.ManHour  ,a.MonitorContent\t,\r\n");
            sb.Append(" a.MonitorUserID,a.MonitorDate,a.Attachment ,a.BatchNo\t from Wygl_Build_Maintenance a with(nolock) , Wygl_Build_MaintainPlan b with(nolock) \r\n");
            sb.Append(" where a.id =" + SqlNumber(MaintenanceID) + "  and b.id in (" + SqlNumber(PlanID) + ")\r\n");

            //复制关联单据
            sb.Append(" insert into Wygl_Charge_Business_RefDetail(BusinessTableName,BusinessID,ReferTableName,ReferID)\r\n");
            // Every maintenance row carrying this BatchNo gets a copy of the source's reference
            // rows, with ReferTableName fixed to 'SH_StoreHouseBill'. This includes the new copies
            // and also the source itself, which is still present at this point.
            sb.Append(" select 'Wygl_Build_Maintenance',a.id,'SH_StoreHouseBill',b.ReferID from \r\n");
            sb.Append(" Wygl_Build_Maintenance a with(nolock),Wygl_Charge_Business_RefDetail b with(nolock) \r\n");
            sb.Append(" where b.BusinessTableName='Wygl_Build_Maintenance' and b.BusinessID=" + SqlNumber(MaintenanceID) + "and a.BatchNo = '" + SqlText(BatchNo) + "'\r\n");

            //复制工时
            sb.Append(" insert into Wygl_Build_MaintainManHour(MaintainID,MaintianManID,MaintianManName,ManHour,ReMark,[Type])\r\n");
            // Only the source's man-hour rows of type '2' are copied, once for each maintenance
            // row carrying this BatchNo.
            sb.Append(" select b.id,a.MaintianManID,a.MaintianManName,a.ManHour,a.ReMark,a.[Type] \r\n");
            sb.Append(" from Wygl_Build_MaintainManHour a with(nolock) , Wygl_Build_Maintenance b with(nolock) \r\n");
            sb.Append(" where b.BatchNo ='" + SqlText(BatchNo) + "' and a.MaintainID='" + SqlNumber(MaintenanceID) + "' and a.type='2'");

            //删除原记录
            sb.Append(" delete  from Wygl_Build_Maintenance  where ID=" + SqlNumber(MaintenanceID) + " and PlanID in (" + SqlNumber(PlanID) + ")");
          
            // The delete comes last so the copy steps can still read the source. It removes the
            // source only if its PlanID is in the list; otherwise the source record is kept.
            try
            {
                return DataSource.Execute(sb.ToString(), null).Code;
            }
            catch
            {
                return -1;
            }
        }


        /// <summary>
        /// Stores the monitor fields and always sets ReCheckStatus to 1 on the record chosen by
        /// MaintenanceID, then returns the submit result.
        /// </summary>
        public int update(string MaintenanceID,string PlanID,string MonitorContent, string MonitorUserID, string MonitorDate, string FileID2, string IsReCheckPass)
        {
            this.Parameters.addParameter("@PlanID", PlanID);
            SetParamters("MonitorContent", MonitorContent, 1);
            SetParamters("MonitorUserID", MonitorUserID, 2);
            SetParamters("MonitorDate", MonitorDate, 1);
            SetParamters("ReCheckStatus","1", 2);
           
            this.Parameters.addConditions("AND", "ID=" + SqlNumber(MaintenanceID));
            int i = this.submit(OperatorType.Update, LoggerType.System);

            // Links today's unassigned uploads of the session user to FileID2, in the same way add
            // does; an empty FileID2 writes 0.
            string strSql = "Update System_File Set FileID = " + SqlNumber(string.IsNullOrEmpty(FileID2) ? "0" : FileID2) + " where FileID=0 and DATEDIFF(DD,GETDATE(),DateTime)=0 and CreateUserID=" + System.Web.HttpContext.Current.Session["UserID"].ToString();
            DataSource.Execute(strSql, null);
            return i;
        }

        /// <summary>
        /// The ID is compared as a quoted text literal rather than a number. Returns the Execute
        /// Code, or -1 if it throws.
        /// </summary>
        public int SaveItem(string ID, string ProjectCompletor, string ProjectCompletTime)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(" update Wygl_Build_MaintainPlanItem set ProjectCompletor='" + SqlText(ProjectCompletor) + "', ProjectCompletTime='" + SqlText(ProjectCompletTime) + "'\r\n");
            sb.Append(" where ID ='" + SqlText(ID) + "'");


            try
            {
                return DataSource.Execute(sb.ToString(), null).Code;
            }
            catch
            {
                return -1;
            }
        }

        private static string SqlText(string value)
        {
            // Doubles single quotes, so O'Neil becomes O''Neil inside a quoted literal; null stays
            // null.
            return value == null ? null : value.Replace("'", "''");
        }

        private static string SqlNumber(string value)
        {
            // Null or empty is returned as it is, so callers that concatenate the result get no
            // value at all, not NULL.
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }
            for (int index = 0; index < value.Length; index++)
            {
                char c = value[index];
                // A minus is allowed only as the first character and only when a digit follows. So
                // "-3" passes, while "-" and "3-4" give "NULL".
                bool leadingMinus = c == '-' && index == 0 && value.Length > 1 && value[1] >= '0' && value[1] <= '9';
                // Digits, commas and spaces are allowed so that lists such as "12, 15" work inside
                // IN clauses. Any other character, such as the dot in "1.5", makes the whole value
                // "NULL".
                if ((c < '0' || c > '9') && c != ',' && c != ' ' && !leadingMinus)
                {
                    return "NULL";
                }
            }
            return value;
        }
    }
}
