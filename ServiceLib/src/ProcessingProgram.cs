/*
 * Stores and reads the work-program rows of a service record in the SR_ProcessingProgram table.
 * The write methods share one pattern. Each pushes column values into the inherited Parameters
 * collection, adds an ID condition for updates and deletes, then hands everything to the inherited
 * submit with an operation type. Every addParameter and addConditions call must therefore come
 * before submit. The insert and update variants differ in which columns they touch and in how they
 * treat blank input: some leave a blank value out of the parameter list, others send an explicit
 * null. The reads build SQL text and fill a fresh DataTable through DataSource.Query.
 */
using System;
using System.Data;
using BelleRia;
using BelleRia.Base;

namespace ServiceLib
{
    /// <summary>
    /// The base constructor binds this class to SR_ProcessingProgram, but Query, FindBy and Delete
    /// also name that table literally in their SQL, so a table rename has to be made in all four
    /// places.
    /// </summary>
    public class ProcessingProgram :BusinessBase
    {
        public ProcessingProgram()
            : base("SR_ProcessingProgram")
        { }
        #region 查询

        /// <summary>
        /// 查询
        /// </summary>
        public DataTable Query(string Condition)
        {
            string sSql = @"Select A.*,U.UserName From SR_ProcessingProgram A  WITH(NOLOCK) 
Left Join System_Users U  WITH(NOLOCK) ON A.ChargeUserID=U.UserID 
 Where 1=1 
";
            if (!string.IsNullOrEmpty(Condition))
            {
                sSql = sSql + Condition;
            }
            // Sorting by ServiceID first keeps each service's programs together, then orders them
            // by actual start, planned start, and finally ID to break ties.
            sSql = sSql + " Order By  A.ServiceID ,A.ActualStartDate ,A.PlansStartDate,A.ID ";

            DataTable dt = new DataTable();
            DataSource.Query(sSql, null, dt);
            return dt;
        }
        #endregion

        #region  添加
        /// <summary>
		/// 添加
		/// </summary>
        public void Insert(long ServiceID, string ProgramName, string PlansStartDate, string PlansEndDate, string ActualStartDate,
			string ActualEndDate, string ChargeUserID, string Status, string WorkLoad, string Otherness, string Remark)
        {
            // ServiceID goes in as text. A null or empty date or ChargeUserID is simply not added
            // to the parameter list. The update methods differ: they send an explicit null for a
            // blank value.
            Parameters.addParameter("@ServiceID", ServiceID.ToString());
            Parameters.addParameter("@ProgramName", ProgramName);
            if ((PlansStartDate != null) && !PlansStartDate.Equals(""))
            {
                Parameters.addParameter("@PlansStartDate", PlansStartDate);
            }
            if ((PlansEndDate != null) && !PlansEndDate.Equals(""))
            {
                Parameters.addParameter("@PlansEndDate", PlansEndDate);
                // The planned end date is also copied into ActualPlanEndDate, so a row inserted
                // here starts with both end dates equal; InsertPlan does not make this copy.
                Parameters.addParameter("@ActualPlanEndDate", PlansEndDate);
            }
            if ((ActualStartDate != null) && !ActualStartDate.Equals(""))
            {
                Parameters.addParameter("@ActualStartDate", ActualStartDate);
            }
            if ((ActualEndDate != null) && !ActualEndDate.Equals(""))
            {
                Parameters.addParameter("@ActualEndDate", ActualEndDate);
            }
            if ((ChargeUserID != null) && !ChargeUserID.Equals(""))
            {
                Parameters.addParameter("@ChargeUserID", ChargeUserID);
            }
            if ((Status != null) && !Status.Equals(""))
            {
                Parameters.addParameter("@Status", Status);
            }
            else
            {
                // A blank Status defaults to "1" on every insert path, whereas the update methods
                // leave Status out of the parameter list when it is blank.
                Parameters.addParameter("@Status", "1");
            }
            // WorkLoad, Otherness and Remark are added with no blank check, null included.
            Parameters.addParameter("@WorkLoad", WorkLoad);
            Parameters.addParameter("@Otherness", Otherness);
            Parameters.addParameter("@Remark", Remark);
            // The insert is handed to the inherited submit with the InsertNoIdentity operation
            // type and the 新增 log type; submit's return value is discarded here.
            submit(OperatorType.InsertNoIdentity,LoggerType.新增);
        }

        /// <summary>
        /// 添加计划
        /// </summary>

        public void InsertPlan(long ServiceID, string ProgramName, string PlansStartDate, string PlansEndDate, string ChargeUserID, string Status, string WorkLoad, string Otherness, string Remark)
        {
            // Inserts only the planning side of a row: no actual dates are added, and
            // ActualPlanEndDate is not filled even when PlansEndDate is given.
            Parameters.addParameter("@ServiceID", ServiceID.ToString());
            Parameters.addParameter("@ProgramName", ProgramName);
            if ((PlansStartDate != null) && !PlansStartDate.Equals(""))
            {
                Parameters.addParameter("@PlansStartDate", PlansStartDate);
            }
            if ((PlansEndDate != null) && PlansEndDate != "")
            {
                Parameters.addParameter("@PlansEndDate", PlansEndDate);
            }
            // Unlike Insert, ChargeUserID is always added, so a blank value is passed through as
            // given rather than left out.
            Parameters.addParameter("@ChargeUserID", ChargeUserID);
            if ((Status != null) && !Status.Equals(""))
            {
                Parameters.addParameter("@Status", Status);
            }
            else
            {
                Parameters.addParameter("@Status", "1");
            }
            Parameters.addParameter("@WorkLoad", WorkLoad);
            Parameters.addParameter("@Otherness", Otherness);
            Parameters.addParameter("@Remark", Remark);
            submit(OperatorType.InsertNoIdentity, LoggerType.新增);

        }

        /// <summary>
        /// 添加实际
        /// </summary>
        public void InsertActual(long ServiceID, string ProgramName, string ActualStartDate, string ActualEndDate, string ChargeUserID, string Status, string WorkLoad, string Otherness, string Remark, string ActualPlanEndDate)
        {
            // Inserts the actual-execution side of a row; blank actual dates are sent as an
            // explicit null instead of being omitted.
            Parameters.addParameter("@ServiceID", ServiceID.ToString());
            Parameters.addParameter("@ProgramName", ProgramName);
            if ((ActualStartDate != null) && !ActualStartDate.Equals(""))
            {
                Parameters.addParameter("@ActualStartDate", ActualStartDate);
            }
            else
            {
                Parameters.addParameter("@ActualStartDate", (string)null);
            }
            if ((ActualEndDate != null) && !ActualEndDate.Equals(""))
            {
                Parameters.addParameter("@ActualEndDate", ActualEndDate);
            }
            else
            {
                Parameters.addParameter("@ActualEndDate", (string)null);
            }
            Parameters.addParameter("@ChargeUserID", ChargeUserID);
            if ((Status != null) && !Status.Equals(""))
            {
                Parameters.addParameter("@Status", Status);
            }
            else
            {
                Parameters.addParameter("@Status", "1");
            }
            Parameters.addParameter("@WorkLoad", WorkLoad);
            Parameters.addParameter("@Otherness", Otherness);
            Parameters.addParameter("@Remark", Remark);
            // One value feeds both ActualPlanEndDate and PlansEndDate, the reverse of the copy in
            // Insert; a blank value sends null for both.
            if ((ActualPlanEndDate != null) && !ActualPlanEndDate.Equals(""))
            {
                Parameters.addParameter("@ActualPlanEndDate", ActualPlanEndDate);
                Parameters.addParameter("@PlansEndDate", ActualPlanEndDate);
            }
            else
            {
                Parameters.addParameter("@ActualPlanEndDate", (string)null);
                Parameters.addParameter("@PlansEndDate", (string)null);
            }
            submit(OperatorType.InsertNoIdentity, LoggerType.新增);
        }
        /// <summary>
        /// 添加－－执行程序
        /// </summary>
        public void InsertProgram(long ServiceID,string ProgramName,string PlansStartDate,string PlansEndDate,string ChargeUserID,string Status)
        {
            // Minimal insert of name, planned dates, ChargeUserID and Status only; WorkLoad,
            // Otherness and Remark are never added. Blanks become explicit nulls, and Status still
            // defaults to "1".
            Parameters.addParameter("@ServiceID", ServiceID.ToString());
            Parameters.addParameter("@ProgramName", ProgramName);
            if ((PlansStartDate != null) && !PlansStartDate.Equals(""))
            {
                Parameters.addParameter("@PlansStartDate", PlansStartDate);
            }
            else
            {
                Parameters.addParameter("@PlansStartDate", (string)null);
            }
            if ((PlansEndDate != null) && !PlansEndDate.Equals(""))
            {
                Parameters.addParameter("@PlansEndDate", PlansEndDate);
            }
            else
            {
                Parameters.addParameter("@PlansEndDate", (string)null);
            }
            if ((ChargeUserID != null) && !ChargeUserID.Equals(""))
            {
                Parameters.addParameter("@ChargeUserID", ChargeUserID);
            }
            else
            {
                Parameters.addParameter("@ChargeUserID", (string)null);
            }
            if ((Status != null) && !Status.Equals(""))
            {
                Parameters.addParameter("@Status", Status);
            }
            else
            {
                Parameters.addParameter("@Status", "1");
            }
            submit(OperatorType.InsertNoIdentity, LoggerType.新增);

        }
        #endregion

        #region 修改

        /// <summary>
		/// 修改
		/// </summary>
        public void Update(long ID, string ProgramName, string PlansStartDate, string PlansEndDate, string ActualStartDate, string ActualEndDate, string ChargeUserID, string Status, string WorkLoad, string Otherness, string Remark)
        {
            // No ID parameter is added; the row is chosen by the condition built before submit, so
            // ID 42 yields the condition "ID=42" joined with AND. Every date and ChargeUserID is
            // always sent, so a blank argument sends null for that column.
            Parameters.addParameter("@ProgramName", ProgramName);
            if ((PlansStartDate != null) && !PlansStartDate.Equals(""))
            {
                Parameters.addParameter("@PlansStartDate", PlansStartDate);
            }else{
                Parameters.addParameter("@PlansStartDate", (string)null);
            }
            if ((PlansEndDate != null) && !PlansEndDate.Equals(""))
            {
                Parameters.addParameter("@PlansEndDate", PlansEndDate);
            }else{
                Parameters.addParameter("@PlansEndDate", (string)null);
            }
            if ((ActualStartDate != null) && !ActualStartDate.Equals(""))
            {
                Parameters.addParameter("@ActualStartDate", ActualStartDate);
            }else{
                Parameters.addParameter("@ActualStartDate", (string)null);
            }
            if ((ActualEndDate != null) && !ActualEndDate.Equals(""))
            {
                Parameters.addParameter("@ActualEndDate", ActualEndDate);
            }else{
                Parameters.addParameter("@ActualEndDate", (string)null);
            }
            if ((ChargeUserID != null) && !ChargeUserID.Equals(""))
            {
                Parameters.addParameter("@ChargeUserID", ChargeUserID);
            }else{
                Parameters.addParameter("@ChargeUserID", (string)null);
            }
            // A blank Status is left out of the parameter list rather than defaulted to "1" as the
            // inserts do.
            if ((Status != null) && !Status.Equals(""))
            {
                Parameters.addParameter("@Status", Status);
            }            
            Parameters.addParameter("@WorkLoad", WorkLoad);
            Parameters.addParameter("@Otherness", Otherness);
            Parameters.addParameter("@Remark", Remark);
            Parameters.addConditions("AND", "ID=" + Convert.ToString(ID));
            // The update is passed the same 新增 log type that the inserts use.
            submit(OperatorType.Update, LoggerType.新增);
        }
        /// <summary>
        /// 编辑时间－－执行程序用
        /// </summary>
        public void Update(long ID, string ProgramName,string ActualStartDate, string ActualEndDate, string ChargeUserID, string Status, string WorkLoad, string Otherness, string Remark)
        {
            // This overload is for the execution side: it writes actual dates but never adds
            // PlansStartDate, PlansEndDate or ActualPlanEndDate.
            Parameters.addParameter("@ProgramName", ProgramName);
            if ((ActualStartDate != null) && !ActualStartDate.Equals(""))
            {
                Parameters.addParameter("@ActualStartDate", ActualStartDate);
            }
            else
            {
                Parameters.addParameter("@ActualStartDate", (string)null);
            }
            if ((ActualEndDate != null) && !ActualEndDate.Equals(""))
            {
                Parameters.addParameter("@ActualEndDate", ActualEndDate);
            }
            else
            {
                Parameters.addParameter("@ActualEndDate", (string)null);
            }
            if ((ChargeUserID != null) && !ChargeUserID.Equals(""))
            {
                Parameters.addParameter("@ChargeUserID", ChargeUserID);
            }
            else
            {
                Parameters.addParameter("@ChargeUserID", (string)null);
            }
            if ((Status != null) && !Status.Equals(""))
            {
                Parameters.addParameter("@Status", Status);
            }
            Parameters.addParameter("@WorkLoad", WorkLoad);
            Parameters.addParameter("@Otherness", Otherness);
            Parameters.addParameter("@Remark", Remark);
            Parameters.addConditions("AND", "ID=" + Convert.ToString(ID));
            submit(OperatorType.Update, LoggerType.新增);
        }

        /// <summary>
        /// 修改计划
        /// </summary>
        public int UpdatePlan(long ID, string ProgramName, string PlansStartDate, string PlansEndDate, string ChargeUserID, string Status, string WorkLoad, string Otherness, string Remark)
        {
            // Writes the planning columns only and, unlike the other update methods, returns
            // submit's integer result to the caller.
            Parameters.addParameter("@ProgramName", ProgramName);
            if ((PlansStartDate != null) && !PlansStartDate.Equals(""))
            {
                Parameters.addParameter("@PlansStartDate", PlansStartDate);
            }
            else
            {
                Parameters.addParameter("@PlansStartDate", (string)null);
            }
            if ((PlansEndDate != null) && !PlansEndDate.Equals(""))
            {
                Parameters.addParameter("@PlansEndDate", PlansEndDate);
            }
            else
            {
                Parameters.addParameter("@PlansEndDate", (string)null);
            }
            if ((ChargeUserID != null) && !ChargeUserID.Equals(""))
            {
                Parameters.addParameter("@ChargeUserID", ChargeUserID);
            }
            else
            {
                Parameters.addParameter("@ChargeUserID", (string)null);
            }
            if ((Status != null) && !Status.Equals(""))
            {
                Parameters.addParameter("@Status", Status);
            }
            Parameters.addParameter("@WorkLoad", WorkLoad);
            Parameters.addParameter("@Otherness", Otherness);
            Parameters.addParameter("@Remark", Remark);
            Parameters.addConditions("AND", "ID=" + Convert.ToString(ID));
           return submit(OperatorType.Update, LoggerType.新增);
        }
        /// <summary>
		/// 修改实际
		/// </summary>
        public void UpdateActual(long ID, string ProgramName,string ActualStartDate, string ActualEndDate, string ChargeUserID, string Status, string WorkLoad, string Otherness, string Remark, string ActualPlanEndDate)
        {
            // Performs the same actual-side writes as the nine-argument Update, plus
            // ActualPlanEndDate.
            Parameters.addParameter("@ProgramName", ProgramName);
            if ((ActualStartDate != null) && !ActualStartDate.Equals(""))
            {
                Parameters.addParameter("@ActualStartDate", ActualStartDate);
            }
            else
            {
                Parameters.addParameter("@ActualStartDate", (string)null);
            }
            if ((ActualEndDate != null) && !ActualEndDate.Equals(""))
            {
                Parameters.addParameter("@ActualEndDate", ActualEndDate);
            }
            else
            {
                Parameters.addParameter("@ActualEndDate", (string)null);
            }
            if ((ChargeUserID != null) && !ChargeUserID.Equals(""))
            {
                Parameters.addParameter("@ChargeUserID", ChargeUserID);
            }
            else
            {
                Parameters.addParameter("@ChargeUserID", (string)null);
            }
            if ((Status != null) && !Status.Equals(""))
            {
                Parameters.addParameter("@Status", Status);
            }
            Parameters.addParameter("@WorkLoad", WorkLoad);
            Parameters.addParameter("@Otherness", Otherness);
            Parameters.addParameter("@Remark", Remark);
            // As in InsertActual, the value is mirrored into PlansEndDate; a blank value sends
            // null for both end dates.
            if ((ActualPlanEndDate != null) && !ActualPlanEndDate.Equals(""))
            {
                Parameters.addParameter("@ActualPlanEndDate", ActualPlanEndDate);
                Parameters.addParameter("@PlansEndDate",ActualPlanEndDate);
            }
            else
            {
                Parameters.addParameter("@ActualPlanEndDate", (string)null);
                Parameters.addParameter("@PlansEndDate", (string)null);
            }
            Parameters.addConditions("AND", "ID=" + Convert.ToString(ID));
            submit(OperatorType.Update, LoggerType.新增);
        }
        /// <summary>
        /// 修改－－执行程序
        /// </summary>
        public void UpdateProgram(long ID,string ProgramName,string PlansStartDate,string PlansEndDate,string ChargeUserID,string Status)
        {
            // Update counterpart of InsertProgram: only name, planned dates, ChargeUserID and
            // Status are sent, and a blank Status is omitted.
            Parameters.addParameter("@ProgramName", ProgramName);
            if ((PlansStartDate != null) && !PlansStartDate.Equals(""))
            {
                Parameters.addParameter("@PlansStartDate", PlansStartDate);
            }
            else
            {
                Parameters.addParameter("@PlansStartDate", (string)null);
            }
            if ((PlansEndDate != null) && !PlansEndDate.Equals(""))
            {
                Parameters.addParameter("@PlansEndDate", PlansEndDate);
            }
            else
            {
                Parameters.addParameter("@PlansEndDate", (string)null);
            }
            if ((ChargeUserID != null) && !ChargeUserID.Equals(""))
            {
                Parameters.addParameter("@ChargeUserID", ChargeUserID);
            }
            else
            {
                Parameters.addParameter("@ChargeUserID", (string)null);
            }
            if ((Status != null) && !Status.Equals(""))
            {
                Parameters.addParameter("@Status", Status);
            }           
            Parameters.addConditions("AND", "ID=" + Convert.ToString(ID));
            submit(OperatorType.Update, LoggerType.新增);
        }
        #endregion

        #region 查询
        /// <summary>
        /// Returns one service's programs. The responsible user's name comes back as
        /// ChargeUserName, and the status label as StatusName, taken from System_ParamValue rows
        /// whose ParamTypeID is 3020. ServiceID is a long, so the text concatenated into the Where
        /// clause is always a number. Unlike Query, the sort does not start with ServiceID because
        /// only one service is selected.
        /// </summary>
        public DataTable FindBy(long ServiceID)
        {
            string sSql = @" select a.ID,a.ServiceID,a.ProgramName,a.PlansStartDate,a.PlansEndDate,b.UserName ChargeUserName, 
  a.ActualStartDate,a.ActualEndDate,
 a.ChargeUserID,a.Status,a.Remark,a.WorkLoad,a.Otherness,c.ParamValueName StatusName ,a.ActualPlanendDate 
 from SR_ProcessingProgram a  WITH(NOLOCK) 
  left join System_Users b  WITH(NOLOCK) on a.ChargeUserID=b.UserID 
 left join System_ParamValue c  WITH(NOLOCK) on a.Status=c.ParamValueID and c.ParamTypeID='3020' 
 where a.ServiceID=" + ServiceID + @" 
 Order By a.ActualStartDate ,A.PlansStartDate,A.ID ";

            DataTable dt = new DataTable();
            DataSource.Query(sSql, null, dt);
            return dt;
        }
        #endregion

        #region 删除
        /// <summary>
        /// 删除—执行程序
        /// </summary>
        public int DeleteProgram(long ID)
        {
             // Deletes through the inherited submit with an ID condition and returns its integer
             // result. Delete below reaches the same table with a literal statement through
             // DataSource.Execute and returns a ReturnCode instead.
             Parameters.addConditions("AND", "ID=" + Convert.ToString(ID));
            return submit(OperatorType.Delete);
        }
   

		/// <summary>
		/// 删除
		/// </summary>
        public ReturnCode Delete(long ID)
        {
            // ID.ToString() on a long yields only digits with an optional minus sign, so the
            // statement reads, for example, "Delete SR_ProcessingProgram Where ID=7".
            string strSQL = "Delete SR_ProcessingProgram Where ID=" + ID.ToString();
            return DataSource.Execute(strSQL,null);
        }
       

        #endregion
    }
}
