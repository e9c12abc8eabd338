/*
 * Runs the lend workflow for certificates through rows in the Certificate_Task table, each holding
 * a comma-separated CertIDList, a borrower and a TaskStatus. Apply inserts a task with status 0.
 * Lend re-checks availability with Verify, sets status 1 and, through AddRelationLog, writes
 * Status 1 history rows and binds the certificates with Certificate.SetTask. Return sets status 2,
 * writes Status 2 history and frees the certificates with ClearTask. Reject, ReFill and TaskDelete
 * all free the certificates first, then mark the task 3, delete it, or leave it unchanged.
 */
using System;
using System.Text;
using BelleRia.Base;
using System.Data;
using System.Collections;
using BelleRia;
using BelleRia.Ado;

namespace AdministrationLib.Certificate
{
    /// <summary>
    /// 证照申请类
    /// </summary>
    public class Certificate_Task : BusinessBase
    {
        /// <summary>
        /// 证照申请类构造函数
        /// </summary>
        public Certificate_Task()
            : base("Certificate_Task") { }

        /// <summary>
        /// 证照审核
        /// </summary>
        public ReturnCode Verify(string CertIDList)
        {
            ReturnCode code = new ReturnCode();
            StringBuilder sb = new StringBuilder();
            // A certificate blocks the request when it is already bound to a task (Status other
            // than 0) or soft-deleted. Non-numeric ids become 0, and an empty list becomes IN (0).
            sb.Append("select Name from Certificate_info(nolock) Where id in (" + Certificate.ToSqlIdList(CertIDList) + ") And (Status <> 0 OR Isdel=1)");
            DataSet ds = new DataSet();
            DataSource.Query(sb.ToString(), ds);
            if (ds != null && ds.Tables[0] != null && ds.Tables[0].Rows.Count > 0)
            {
                string erroRes = string.Empty;
                foreach (DataRow dr in ds.Tables[0].Rows)
                {
                    // Each blocked name goes on its own line after the message, so the user can
                    // see which certificates to remove; a single such row is enough for -100.
                    erroRes += "\n - " + dr[0].ToString();
                }
                code.Code = -100;
                code.Summary = "以下证照已被借出，请在页面右上角点击“退回重填”" + erroRes;
            }
            else
            {
                code.Code = 100;
                code.Summary = "";
            }
            return code;
        }

        /// <summary>
        /// 证照申请
        /// </summary>
        public ReturnCode Apply(long TaskID, string SerialNum, long UserID, string CertIDList)
        {
            ReturnCode code = new ReturnCode();
            Parameters.addParameter("@TaskID", TaskID.ToString());
            Parameters.addParameter("@SerialNum", SerialNum);
            Parameters.addParameter("@LendUserID", UserID.ToString());
            Parameters.addParameter("@TaskStatus", "0");
            // The list is stored exactly as given; Lend and Return later split it on commas.
            Parameters.addParameter("@CertIDList", CertIDList);
            // The date is stored as text formatted by the server's current culture.
            Parameters.addParameter("@CreateDate", DateTime.Now.ToString());

            // Only a result above 0 from submit counts as success here, unlike the checks against
            // 100 in Certificate.
            if (submit(OperatorType.Add, LoggerType.None) > 0)
            {
                code.Code = 100;
                code.Summary = "";
            }
            else
            {
                code.Code = -100;
                code.Summary = "申请失败";
            }
            return code;
        }
        #region 审核状态
        /// <summary>
        /// 审核通过
        /// </summary>
        public ReturnCode Lend(string TaskID)
        {
            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendFormat(@"Select CertIDList,LendUserID,SerialNum From Certificate_Task(nolock) Where TaskId='{0}'", Certificate.ToSqlText(TaskID));
            DataTable lstCertIDList = new DataTable();
            DataSource.Query(sbSql.ToString(), null, lstCertIDList);
            // Rows[0] assumes the task exists; an unknown TaskID throws here before anything is
            // changed.
            string certIDs = lstCertIDList.Rows[0]["CertIDList"].ToString();
            ArrayList myArrayList = new ArrayList(certIDs.Split(','));
            // Availability is checked again at approval, because other tasks may have taken the
            // certificates since Apply; on failure nothing is written and Verify's message is
            // returned.
            ReturnCode isok = Verify(lstCertIDList.Rows[0]["CertIDList"].ToString());
            string serialNum = lstCertIDList.Rows[0]["SerialNum"].ToString();
            string lendUserID = lstCertIDList.Rows[0]["LendUserID"].ToString();
            if (isok.Code == 100)
            {
                Parameters.addParameter("@TaskStatus", "1");
                Parameters.addParameter("@LendDate", DateTime.Now.ToString());
                Parameters.addConditions("AND", "TaskId='" + Certificate.ToSqlText(TaskID) + "'");
                // The returned code reflects only Verify; the history rows and the SetTask binding
                // follow this update whatever it returns.
                submit(OperatorType.Update, LoggerType.None);
                AddRelationLog(TaskID, serialNum, lendUserID, myArrayList, 1);
            }
            return isok;
        }

        /// <summary>
        /// 还回状态
        /// </summary>
        public ReturnCode Return(string TaskID)
        {
            ReturnCode code = new ReturnCode();
            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendFormat(@"Select CertIDList,LendUserID,SerialNum From Certificate_Task(nolock) Where TaskId='{0}'", Certificate.ToSqlText(TaskID));
            DataTable lstCertIDList = new DataTable();
            DataSource.Query(sbSql.ToString(), null, lstCertIDList);
            string certIDs = lstCertIDList.Rows[0]["CertIDList"].ToString();
            ArrayList myArrayList = new ArrayList(certIDs.Split(','));
            string serialNum = lstCertIDList.Rows[0]["SerialNum"].ToString();
            string lendUserID = lstCertIDList.Rows[0]["LendUserID"].ToString();
            Parameters.addParameter("@TaskStatus", "2");
            Parameters.addParameter("@ReturnDate", DateTime.Now.ToString());
            // FinishUserID records the user who completes the return, taken from SystemUsers
            // rather than the borrower.
            Parameters.addParameter("@FinishUserID", SystemUsers.UserID.ToString());
            Parameters.addConditions("AND", "TaskId='" + Certificate.ToSqlText(TaskID) + "'");
            int reCode = submit(OperatorType.Update, LoggerType.None);
            // History and the release of certificates run before reCode is examined, so they
            // happen even when the update returns 0 or less.
            AddRelationLog(TaskID, serialNum, lendUserID, myArrayList, 2);
            if (reCode > 0)
            {
                code.Code = 100;
                code.Summary = "";
            }
            else
            {
                code.Code = -100;
                code.Summary = "申请失败";
            }
            return code;
        }

        /// <summary>
        /// 领用驳回
        /// </summary>
        public void Reject(int TaskID)
        {
            // Certificates are freed first so they can be requested again; the task row then gets
            // status 3 and is kept.
            new Certificate().ClearTask(TaskID.ToString());
            SetReject(TaskID.ToString());
        }

        /// <summary>
        /// 领用退回重填
        /// </summary>
        public void ReFill(int TaskID)
        {
            // Unlike Reject, the task row is deleted after the certificates are freed, so the
            // request can be filled in again from scratch.
            new Certificate().ClearTask(TaskID.ToString());
            Delete(TaskID.ToString());
        }

        /// <summary>
        /// 设置驳回状态
        /// </summary>
        private void SetReject(string TaskID)
        {
            Parameters.addParameter("@TaskStatus", "3");
            Parameters.addConditions("AND", "TaskId='" + TaskID + "'");
            submit(OperatorType.Update, LoggerType.None);
        }

        /// <summary>
        /// 删除信息
        /// </summary>
        private void Delete(string TaskID)
        {
            Parameters.addConditions("AND", "TaskId='" + TaskID + "'");
            submit(OperatorType.Delete, LoggerType.None);
        }
        #endregion

        /// <summary>
        /// 删除领用
        /// </summary>
        public void TaskDelete(int TaskID)
        {
            // Only frees the certificates; the task row itself is neither changed nor removed.
            new Certificate().ClearTask(TaskID.ToString());
        }

        /// <summary>
        /// 验证审核状态
        /// </summary>
        public Boolean VeryifTask(int TaskID)
        {
            StringBuilder sbSql = new StringBuilder();
            // True when at least one task row has this TaskId; the int argument keeps the filter
            // numeric.
            sbSql.AppendFormat(@"Select ID From Certificate_Task(nolock) Where TaskId='{0}'", TaskID);
            DataTable ds = new DataTable();
            DataSource.Query(sbSql.ToString(), null, ds);
            if (ds != null && ds.Rows.Count > 0)
            {
                return true;
            }
            return false;

        }
        /// <summary>
        /// 获取领用列表
        /// </summary>
        public DataTable TaskList(Hashtable Ht, int PageSize, int PageNum, ref long AllTotalCount)
        {
            DataSet oDS = new DataSet();
            ParameterList oParams = new ParameterList();
            oParams.addParameter("@SerialNum", PublicFuction.CNullToStr(Ht["SerialNum"]));//单号
            // A missing TaskStatus is sent as "-1"; as with the other paged lists, the first
            // result set holds the total and the second the page.
            oParams.addParameter("@TaskStatus", Ht["TaskStatus"] == null ? "-1" : PublicFuction.CNullToStr(Ht["TaskStatus"]));//领用状态
            oParams.addParameter("@CreateDateBegin", PublicFuction.CNullToStr(Ht["BeginDate"]));//时间起始
            oParams.addParameter("@CreateDateEnd", PublicFuction.CNullToStr(Ht["EndDate"]));//时间截止
            oParams.addParameter("@UserID", PublicFuction.CNullToStr(Ht["UserID"]));//申请人
            oParams.addParameter("@DepartmentID", PublicFuction.CNullToStr(Ht["DepartmentID"]));//领用部门
            oParams.addParameter("@PageSize", SqlDbType.Int, 0, PageSize);//页大小
            oParams.addParameter("@PageNum", SqlDbType.Int, 0, PageNum);//页数
            DataSource.RunProc("Proc_Certificate_Task_List", oParams, oDS);
            AllTotalCount = PublicFuction.CNullToInt64(oDS.Tables[0].Rows[0][0]);
            return oDS.Tables[1];
        }

        /// <summary>
        /// 获取领用列表用于EXCEL
        /// </summary>
        public DataTable ExcelTaskList(Hashtable Ht)
        {
            DataSet ds = new DataSet();
            StringBuilder sbSql = new StringBuilder();

            sbSql.Append("select ct.*,su.UserName,su2.UserName FinishUserName,sd.AncestorName,sd.DepartmentName from Certificate_Task(nolock) ct ");
            sbSql.Append(" Left Join system_users(nolock) su on su.UserID = ct.LendUserID");
            sbSql.Append(" Left Join system_users(nolock) su2 on su2.UserID = ct.FinishUserID");
            sbSql.Append(" Left join System_Department(nolock) sd on su.DepartmentID = sd.DepartmentID");
            sbSql.Append(" Where 1=1 ");
            if (Ht["SerialNum"] != null && !string.IsNullOrEmpty(Ht["SerialNum"].ToString()))
                sbSql.AppendFormat(" And ct.SerialNum like '%{0}%' ", Ht["SerialNum"].ToString().Replace("'", "''"));
            if (Ht["TaskStatus"] != null && !string.IsNullOrEmpty(Ht["TaskStatus"].ToString()))
                sbSql.AppendFormat(" And ct.TaskStatus = {0} ", Certificate.ToSqlId(Ht["TaskStatus"]));
            // LendUserID and LendDepartmentID may hold several comma-separated ids and match any
            // of them.
            if (Ht["LendUserID"] != null && !string.IsNullOrEmpty(Ht["LendUserID"].ToString()))
                sbSql.AppendFormat(" And ct.LendUserID in({0}) ", Certificate.ToSqlIdList(Ht["LendUserID"].ToString()));
            if (Ht["LendDepartmentID"] != null && !string.IsNullOrEmpty(Ht["LendDepartmentID"].ToString()))
                sbSql.AppendFormat(" And ct.LendDepartmentID in ({0})", Certificate.ToSqlIdList(Ht["LendDepartmentID"].ToString()));
            // Datediff in days compares calendar days only, so both limits include the whole day:
            // BeginDate keeps tasks created on or after that day, EndDate those created on or
            // before it.
            if (Ht["BeginDate"] != null && !string.IsNullOrEmpty(Ht["BeginDate"].ToString()))
                sbSql.AppendFormat(" And Datediff(d,'{0}',ct.CreateDate) >=0 ", Certificate.ToSqlText(Ht["BeginDate"]));
            if (Ht["EndDate"] != null && !string.IsNullOrEmpty(Ht["EndDate"].ToString()))
                sbSql.AppendFormat(" And Datediff(d,'{0}',ct.CreateDate) <=0 ", Certificate.ToSqlText(Ht["EndDate"]));
            sbSql.Append(" Order By ct.ID desc");
            DataSource.Query(sbSql.ToString(), ds);
            return ds.Tables[0];
        }

        /// <summary>
        /// 获取领用单证照清单
        /// </summary>
        public DataTable TaskCertList(string TaskID, int PageSize, int PageNum, ref long AllTotalCount)
        {
            DataSet ds = new DataSet();
            ParameterList param = new ParameterList();
            param.addParameter("@TaskID", TaskID);//单号
            param.addParameter("@PageSize", SqlDbType.Int, 0, PageSize);
            param.addParameter("@PageNum", SqlDbType.Int, 0, PageNum);
            DataSource.RunProc("Proc_Certificate_TaskCert_List", param, ds);
            AllTotalCount = PublicFuction.CNullToInt64(ds.Tables[0].Rows[0][0]);
            return ds.Tables[1];
        }

        /// <summary>
        /// 添加关系进入历史表中
        /// </summary>
        private void AddRelationLog(string TaskID, string SerialNum, string UserID, ArrayList CertIDs, int Status)
        {
            StringBuilder sbSql = new StringBuilder();
            foreach (string s in CertIDs)
            {
                // One insert per certificate with the same task, user and Status; every value goes
                // through ToSqlId, so a bad id is recorded as 0. All inserts reach the server as
                // one batch.
                sbSql.AppendFormat(@"insert into Certificate_History(TaskID,UserID,CertID,Status,adddate) values({0},{1},{2},{3},getdate());", Certificate.ToSqlId(TaskID), Certificate.ToSqlId(UserID), Certificate.ToSqlId(s), Status);
            }
            DataSet ds = new DataSet();
            DataSource.Query(sbSql.ToString(), ds);
            if (Status == 1)//领用经过
            {
                // Status 1 binds the listed certificates to the task. Status 2 releases every
                // certificate bound to TaskID, keyed by task rather than by this list. Any other
                // Status only writes history.
                new Certificate().SetTask(TaskID, SerialNum, CertIDs);
            }
            else if (Status == 2)//归还经过 
            {
                new Certificate().ClearTask(TaskID);
            }
        }
    }
}
