/*
 * Reads and writes equipment maintenance records tied to maintenance plans. The query methods
 * build SQL over the plan, primary plan, record, user, customer and equipment tables, and return a
 * filled DataTable or null when the query throws. add and both update overloads load column values
 * into the inherited Parameters collection and call base.submit. They then run follow-up SQL that
 * links the session user's files from today to FileID and, in add and the first update, may set
 * the plan's EquipStatus. BacthAdd copies one record to several plans, and SqlNumber and SqlText
 * filter or escape every value concatenated into SQL text.
 */
using System;
using System.Linq;
using System.Text;
using BelleRia;
using System.Data;
using BelleRia.Base;

namespace WyglClass.Equip
{
    /// <summary>
    /// 设备日常保养VC类
    /// </summary>
    public class Maintenance : BusinessBase
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public Maintenance()
            : base("Wygl_Equip_Maintenance")
        {
        }
        /// <summary>
        /// 获取保养保养计划信息
        /// </summary>
        public DataTable getMaintenanceByPlanID(string PlanID)
        {
            // Starts from the plan row and left-joins its records, so a plan with no records still
            // yields one row whose record columns are null. Rows come newest record first. An
            // empty or wholly non-numeric PlanID leaves nothing after "a.id=", so the query fails
            // and null is returned.
            string SQLStr = @" select a1.IsAudit,b.CheckUserName,a.EquipStatus, 
 d.UserName MaintainUserName0,
 e.UserName MonitorUserName,
 f.CustomerName MaintainCompanyName0,
 g.EquipName EquipName, g.EquipID EquipID, b.* 
 from Wygl_Equip_MaintainPlan a with(nolock)
 left join Wygl_Equip_MaintainPlanPrimary a1 with(nolock) on a.PrimaryPlanID=a1.ID left join Wygl_Equip_Maintenance b with(nolock) on a.ID = b.PlanID
 left join System_Users d with(nolock) on b.MaintainUserID = d.UserID
 left join System_Users e with(nolock) on b.MonitorUserID =  e.UserID
 left join Wygl_Tenement_CustomerInfo f with(nolock) on b.MaintainCompanyID =  f.ID
 left join Wygl_Equip_Equip g with(nolock) on a.EquipID = g.ID 
 where a.id=" + SqlNumber(PlanID) + @"
 order by b.ID desc";
            // Callers must tell null (the query threw) apart from an empty table (no plan
            // matched).
            DataTable PropTable = new DataTable();
            try
            {
                DataSource.Query(SQLStr, null, PropTable);
            }
            catch
            {
                return null;
            }
            return PropTable;
        }
        /// <summary>
        /// 获取保养保养计划信息
        /// </summary>
        public DataTable getMainPlansByPlanID(string PlanID)
        {
            // PlanID may be a comma-separated list because it lands inside IN (...). For example
            // "12, 15" reaches SQL as "12,15".
            string SQLStr = @" select a1.IsAudit,a.id,b.*  from Wygl_Equip_MaintainPlan a with(nolock)
 left join Wygl_Equip_MaintainPlanPrimary a1 with(nolock) on a.PrimaryPlanID=a1.ID left join Wygl_Equip_Equip b with(nolock) on a.EquipID = b.ID
 where a.id in (" + SqlNumber(PlanID) + @")
 order by b.ID desc";
            DataTable PropTable = new DataTable();
            try
            {
                DataSource.Query(SQLStr, null, PropTable);
            }
            catch
            {
                return null;
            }
            return PropTable;
        }
        /// <summary>
        /// 根据保养计划，获取保养计划项
        /// </summary>
        /// <param name="planID">保养计划ID</param>
        /// <returns>计划表</returns>
        public DataTable GetByClassScheduleID(string planID)
        {
            // The comma join acts as an inner join, so plan items with no matching schedule item
            // row are left out, unlike the left joins above.
            string strSql = " select  a.*,b.ItemName from Wygl_Equip_MaintainPlanItem  a with(nolock) ,[Wygl_Equip_EquipClassSchduleItem] b with(nolock) where a.ClassSchduleItemID =b.id and a.MaintainPlanID =" + SqlNumber(planID) + "  order by a.ID desc";
            DataTable PropTable = new DataTable();
            try
            {
                DataSource.Query(strSql, null, PropTable);
            }
            catch
            {
                return null;
            }
            return PropTable;
        }
        /// <summary>
        /// 新增保养记录
        /// </summary>
        public string add(string PlanID, string CheckContent,
            string CheckDate, string CheckUserID, string CheckUserName, string MaintainContent, 
            string MaintainCompanyID, string MaintainCompanyName, 
            string MaintainUserName, string MaintainUserID, string MaintainBeginDate, string MaintainEndDate,
            string ManHour, string MonitorContent, string MonitorUserID, string MonitorDate, string Attachment,string FileID,string BatchNo,string EquipStatus)
        {
            // PlanID is bound as given and bypasses SetParamters, so it gets none of that method's
            // empty-value mapping.
            Parameters.addParameter("@PlanID", PlanID);
            // Type 1 marks text and date columns that become null when empty. Type 2 marks id
            // columns that become "0".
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
            SetParamters("FileID", FileID,2);
            // Only a result of 100 counts as success. Any other value returns "-1" without running
            // the follow-up batch.
            int ret = base.submit(OperatorType.Insert, LoggerType.Add);
            if (ret == 100)
            {
                // An empty EquipStatus contributes only a space, so the batch holds no status
                // update. The not exists guard skips the update when the plan already has that
                // status.
                string statusSql = string.IsNullOrEmpty(EquipStatus) ? " " :
                    "Update a Set a.EquipStatus = " + SqlNumber(EquipStatus) + " from Wygl_Equip_MaintainPlan a  where  ID= " + SqlNumber(PlanID) + " and not exists(select 1 from Wygl_Equip_MaintainPlan with(nolock) where ID= " + SqlNumber(PlanID) + " and EquipStatus = " + SqlNumber(EquipStatus) + " ) ";
                // The first statement yields the value this method returns: the highest record id
                // for this plan and batch number, or 0 if none. The file update claims rows with
                // FileID 0 that the session user created today. Session["UserID"] is read here,
                // outside the try, so a missing session value throws to the caller.
                string sql =
                    "select isnull(Max(id),0) from Wygl_Equip_Maintenance with(nolock) where PlanID = " + SqlNumber(PlanID) + " and BatchNo = '" + SqlText(BatchNo) + "'; " +
                    "Update System_File Set FileID = " + SqlNumber(string.IsNullOrEmpty(FileID) ? "0" : FileID) + " where FileID=0 and DATEDIFF(DD,GETDATE(),DateTime)=0 and CreateUserID=" + System.Web.HttpContext.Current.Session["UserID"].ToString()+"; " +
                    statusSql;
                
                DataTable project = new DataTable();
                try
                {
                    DataSource.Query(sql, null, project);
                }
                catch
                {
                    return "-1";
                }
                // For example, if plan 7 has records 40 and 41 with the same BatchNo, this returns
                // "41".
                return project.Rows[0][0].ToString();
            }
            else
                return "-1";
        }
        /// <summary>
        /// 修改保养记录
        /// </summary>
        public int update(string MaintenanceID, string PlanID, string CheckContent,
           string CheckDate, string CheckUserID, string CheckUserName, string MaintainContent, 
           string MaintainCompanyID, string MaintainCompanyName, 
           string MaintainUserName, string MaintainUserID, string MaintainBeginDate, string MaintainEndDate,
           string ManHour, string MonitorContent, string MonitorUserID, string MonitorDate, string Attachment,string FileID,string BatchNo,string EquipStatus)
        {
            // Uses the same parameter mapping as add. The row to change is chosen by the
            // MaintenanceID condition added below.
            Parameters.addParameter("@PlanID", PlanID);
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

            Parameters.addConditions("AND", "ID=" + SqlNumber(MaintenanceID));
            // Unlike add, the follow-up SQL runs whatever submit returns. That SQL is also outside
            // any try, so its failures propagate while ret is returned on success.
            int ret = base.submit(OperatorType.Update, LoggerType.Add);
            // Uses the same status guard as add: no update when EquipStatus is empty or already
            // equal.
            string statusSql = string.IsNullOrEmpty(EquipStatus) ? " " :
                    "Update a Set a.EquipStatus = " + SqlNumber(EquipStatus) + " from Wygl_Equip_MaintainPlan a  where  ID= " + SqlNumber(PlanID) + " and not exists(select 1 from Wygl_Equip_MaintainPlan with(nolock) where ID= " + SqlNumber(PlanID) + " and EquipStatus = " + SqlNumber(EquipStatus) + " ) ";
            string sql =
                    "Update System_File Set FileID = " + SqlNumber(string.IsNullOrEmpty(FileID) ? "0" : FileID) + " where FileID=0 and DATEDIFF(DD,GETDATE(),DateTime)=0 and CreateUserID=" + System.Web.HttpContext.Current.Session["UserID"].ToString() + "; " +
                    statusSql;
            DataSource.Execute(sql, null);
            return ret;
        }
        /// <summary>
        /// 设置参数
        /// </summary>
        /// <param name="ParamterName">参数名称</param>
        /// <param name="ParamterValue">参数值</param>
        /// <param name="Type">类型</param>
        public void SetParamters(string ParamterName, string ParamterValue, int Type)
        {
            // A value that is neither null nor "" passes unchanged, including whitespace such as "
            // ".
            string ParamV = null;
            if (ParamterValue != null && !ParamterValue.Equals(""))
                ParamV = ParamterValue;
            else
            {
                // Worked example: ("MaintainUserID", "", 2) binds "@MaintainUserID" to "0", while
                // ("CheckDate", null, 1) binds "@CheckDate" to null.
                switch (Type)
                {
                    case 1: ParamV = null; break;
                    case 2: ParamV = "0"; break;
                    default: ParamV = null; break;
                }

            }
            // Prefixes "@" so the names match the "@PlanID" style used when binding directly.
            Parameters.addParameter("@" + ParamterName, ParamV);
        }
        /// <summary>
        /// 保养记录批量添加
        /// </summary>
        public int BacthAdd(string BatchNo, string MaintenanceID, string PlanID)
        {
            // Every statement goes into one text batch. The first insert pairs the source record
            // with each plan id in the list, producing one copy per plan that carries the source's
            // BatchNo. FileID is not among the copied columns.
            StringBuilder strSql = new StringBuilder();
            strSql.Append(" insert into Wygl_Equip_Maintenance(PlanID,CheckContent,CheckUserID ,CheckUserName, CheckDate,MaintainContent ,\r\n");
            strSql.Append(" MaintainCompanyName ,MaintainCompanyID ,MaintainUserName ,MaintainUserID,\r\n");
            strSql.Append(" MaintainBeginDate,MaintainEndDate,ManHour  ,MonitorContent\t,\r\n");
            strSql.Append(" MonitorUserID,MonitorDate,Attachment ,BatchNo)\r\n");
            strSql.Append(" select b.id,a.CheckContent,a.CheckUserID ,a.CheckUserName, a.CheckDate,a.MaintainContent ,\r\n");
            strSql.Append(" a.MaintainCompanyName ,a.MaintainCompanyID ,a.MaintainUserName ,a.MaintainUserID,\r\n");
            strSql.Append(" a.MaintainBeginDate,a.MaintainEndDate,a.ManHour  ,a.MonitorContent\t,\r\n");
            strSql.Append(" a.MonitorUserID,a.MonitorDate,a.Attachment ,a.BatchNo\t from Wygl_Equip_Maintenance a with(nolock) , Wygl_Equip_MaintainPlan b with(nolock) \r\n");
            strSql.Append(" where a.id =" + SqlNumber(MaintenanceID) + "  and b.id in (" + SqlNumber(PlanID) + ")\r\n");

            // Gives every record with this BatchNo, including the source, a copy of the source's
            // reference rows. ReferTableName is always written as 'SH_StoreHouseBill', whatever
            // the source row held.
            strSql.Append(" insert into Wygl_Charge_Business_RefDetail(BusinessTableName,BusinessID,ReferTableName,ReferID)\r\n");
            strSql.Append(" select 'Wygl_Equip_Maintenance',a.id,'SH_StoreHouseBill',b.ReferID from \r\n");
            strSql.Append(" Wygl_Equip_Maintenance a with(nolock),Wygl_Charge_Business_RefDetail b with(nolock) \r\n");
            strSql.Append(" where b.BusinessTableName='Wygl_Equip_Maintenance' and b.BusinessID=" + SqlNumber(MaintenanceID) + "and a.BatchNo = '" + SqlText(BatchNo) + "'\r\n");

            // Copies only the source's man-hour rows of type '2' to every record carrying this
            // BatchNo.
            strSql.Append(" insert into Wygl_Equip_MaintainManHour(MaintainID,MaintianManID,MaintianManName,ManHour,ReMark,[Type])\r\n");
            strSql.Append(" select b.id,a.MaintianManID,a.MaintianManName,a.ManHour,a.ReMark,a.[Type] \r\n");
            strSql.Append(" from Wygl_Equip_MaintainManHour a with(nolock) , Wygl_Equip_Maintenance b with(nolock) \r\n");
            strSql.Append(" where b.BatchNo ='" + SqlText(BatchNo) + "' and a.MaintainID='" + SqlNumber(MaintenanceID) + "' and a.type='2'");
            
            // Deletes the source record when its plan is among the listed plans, since that plan
            // has received a copy above. Older records of the listed plans are kept.
            strSql.Append(" delete  from Wygl_Equip_Maintenance  where ID=" + SqlNumber(MaintenanceID) + " and PlanID in (" + SqlNumber(PlanID) + ")");
            try
            {
                // Returns the Code of the batch result, or -1 if execution throws.
                return DataSource.Execute(strSql.ToString(), null).Code;
            }
            catch
            {
                return -1;
            }
        }
        /// <summary>
        /// 复验
        /// </summary>
        public int update(string MaintenanceID, string PlanID, string MonitorContent, string MonitorUserID, string MonitorDate, string FileID2, string IsReCheckPass)
        {
            // The recheck overload writes only the monitor fields. ReCheckStatus is always set to
            // "1", so the mapping to "0" never applies to it.
            Parameters.addParameter("@PlanID", PlanID);
            SetParamters("MonitorContent", MonitorContent, 1);
            SetParamters("MonitorUserID", MonitorUserID, 2);
            SetParamters("MonitorDate", MonitorDate, 1);
            SetParamters("ReCheckStatus", "1", 2);
            Parameters.addConditions("AND", "ID=" + SqlNumber(MaintenanceID));
            int ret = base.submit(OperatorType.Update, LoggerType.Add);
            // Runs the same file link as the other writes, using FileID2, with no status update.
            // It runs even when submit did not succeed.
            string sql =
                    "Update System_File Set FileID = " + SqlNumber(string.IsNullOrEmpty(FileID2) ? "0" : FileID2) + " where FileID=0 and DATEDIFF(DD,GETDATE(),DateTime)=0 and CreateUserID=" + System.Web.HttpContext.Current.Session["UserID"].ToString();
            DataSource.Execute(sql, null);
            return ret;
        }
        /// <summary>
        /// 数字或逗号分隔的数字列表，去掉其他字符
        /// </summary>
        private static string SqlNumber(string value)
        {
            // Null or empty input comes back unchanged. When it is concatenated into SQL it adds
            // nothing.
            if (string.IsNullOrEmpty(value))
                return value;
            StringBuilder sb = new StringBuilder();
            foreach (char c in value)
            {
                // Keeps digits, commas and a minus sign, but drops a minus whose kept predecessor
                // is also a minus. This stops the output from holding "--", which starts a T-SQL
                // line comment. For example "1, 2;x--3" becomes "1,2-3".
                if ((c >= '0' && c <= '9') || c == ',' || (c == '-' && (sb.Length == 0 || sb[sb.Length - 1] != '-')))
                    sb.Append(c);
            }
            return sb.ToString();
        }
        /// <summary>
        /// 文本值中的单引号转义
        /// </summary>
        private static string SqlText(string value)
        {
            // Doubles each single quote so the value stays inside the '...' literals used for
            // BatchNo. For example, O'Neil becomes O''Neil.
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
