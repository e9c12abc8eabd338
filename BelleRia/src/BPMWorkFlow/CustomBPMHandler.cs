/*
 * Provides a base class of workflow hook methods (approve, reject, delete, jump, recede, pick
 * back, abort, continue, custom business) for subclasses to override. Each Before* hook returns
 * true and each after-hook returns an empty string, so a subclass overrides only the events it
 * cares about. The task ID, step ID, step name, action type and FromBPM flag are set through the
 * constructors or properties before the hooks and helpers run. StepBtachApproved chains
 * StepApproved and then Approved. The protected helpers look up step names through BPMUtility, and
 * the public update methods write urgency, agree action type and finish stamps to the BPM tables
 * through DataSource.Execute.
 */
using System.Data.SqlClient;
using System.Data;
using System.Xml;
using BelleRia.Base;
using System.Text;


namespace BelleRia.BPMWorkFlow
{
    [System.ComponentModel.DescriptionAttribute("自定义接口执行类,开发人员可继承本类，并重写相对应的方法以达到与NS集成的目的。")]	
    public class CustomBPMHandler
    {
        /// <summary>
        /// Return code that DataSource.Execute must report for an update method to return true; any
        /// other code, including one from a statement that matched no rows in the database's own
        /// sense, becomes false.
        /// </summary>
        private const int SuccessCode = 100;

        [System.ComponentModel.DescriptionAttribute("流程的名称")]	
        public string processName;
        protected int taskID;

        /// <summary>
        /// Backs FromBPM; stays false unless a constructor taking aFromBPM or the property setter
        /// assigns it.
        /// </summary>
        private bool fromBPM;
        private int _stepID;
        private string _stepName;
        /// <summary>
        /// Starts as Unknow (0) until a caller assigns ActionType; no constructor sets it.
        /// </summary>
        private Enums.BPMActionType actionType = Enums.BPMActionType.Unknow;

        public CustomBPMHandler()
        {
            // processName is set to an empty string rather than left null, so readers can use it
            // without a null check.
            processName = "";
        }

        /// <summary>
        /// Leaves taskID at 0; the caller must set TaskID before any update helper or
        /// GetLastHumanStep runs.
        /// </summary>
        public CustomBPMHandler(bool aFromBPM)
        {
            processName = "";
            FromBPM = aFromBPM;
            
        }

        /// <summary>
        /// FromBPM stays false with this overload.
        /// </summary>
        public CustomBPMHandler(int tid)
        {
            taskID = tid;
            processName = "";
            
        }

        public CustomBPMHandler(int tid, bool aFromBPM)
        {
            taskID = tid;
            processName = "";
            FromBPM = aFromBPM;
        }

        /// <summary>
        /// Only constructor that takes a process name; fromBPM stays false here.
        /// </summary>
        public CustomBPMHandler(int tid, string aProcessName)
        {
            taskID = tid;
            processName = aProcessName;
            
        }

        [System.ComponentModel.DescriptionAttribute("任务实例ID")]	
        public int TaskID
        {
            get { return taskID; }
            set { taskID = value; }
        }

        [System.ComponentModel.DescriptionAttribute("是否从BPM调用")]	
        public bool FromBPM
        {
            get { return fromBPM; }
            set { fromBPM = value; }
        }

        public int StepID
        {
            get { return _stepID; }
            set { _stepID = value; }
        }

        public string StepName
        {
            get { return _stepName; }
            set { _stepName = value; }
        }
        /// <summary>
        /// Holds a value from Enums.BPMActionType; this class only stores it and never reads it.
        /// </summary>
        public Enums.BPMActionType ActionType
        {
            get { return actionType; }
            set { actionType = value; }
        }

        /// <summary>
        /// 任务返回事前事件触发，如果返回False则任务不返回执行到上一步骤，开发人员可在该事件中进行相关校验，该方法默认返回True
        /// </summary>
        /// <returns>是否继续进行任务返回至上一步骤动作的执行</returns>
        public virtual bool BeforeRecedeRestart(bool fromBPM)
        {
            return true;
        }

        /// <summary>
        /// 当执行任务返回上一步骤后，重新启动上一个人工处理步骤的事件，开发人员可在此事件中进行发送提示信息的业务。
        /// 返回值可参考错误返回结果规范中定义。
        /// </summary>
        /// <returns></returns>
        public virtual string RecedeRestart(bool fromBPM)
        {
            return "";
        }

        /// <summary>
        /// 任务否决前事件触发，如果返回False则任务不会执行否决任务，开发人员可以在该事件中进行相关操作，该方法默认返回True。
        /// </summary>
        /// <returns></returns>
        public virtual bool BeforeReject(bool fromBPM)
        {
            return true;
        }

        /// <summary>
        /// 执行否决任务后事件触发，开发人员可以在该事件中进行相关操作。
        /// 返回值可参考错误返回结果规范中定义。
        /// </summary>
        /// <returns></returns>
        public virtual string Reject(bool fromBPM)
        {
            return "";
        }

        /// <summary>
        /// 删除任务前事件触发，如果返回False则任务不会被删除，开发人员可以在该事件中进行相关操作。
        /// </summary>
        /// <returns></returns>
        public virtual bool BeforeDelete(bool fromBPM)
        {
            return true;
        }

        /// <summary>
        /// 删除任务后事件触发，开发人员可以在该事件中进行相关操作。
        /// 返回值可参考错误返回结果规范中定义。
        /// </summary>
        /// <returns></returns>
        public virtual string TaskDelete(bool fromBPM)
        {
            return "";
        }

        /// <summary>
        /// 任务跳转前事件触发，如果返回False则任务不会跳转至被目标步骤，开发人员可以在该事件中进行相关操作，该方法默认返回True。
        /// </summary>
        /// <returns></returns>
        public virtual bool BeforeJump(bool fromBPM, int[] fromStepIds, string toStepName)
        {
            return true;
        }

        /// <summary>
        /// 任务跳转后事件触发，开发人员可以在该事件中进行相关操作。
        /// 返回值可参考错误返回结果规范中定义。
        /// </summary>
        /// <returns></returns>
        public virtual string Jump(bool fromBPM, int[] fromStepIds, string toStepName)
        {
            return "";
        }

        /// <summary>
        /// 任务第一步骤抢办后如果有其他人要重新打开，提示信息处理。
        /// 返回值可参考错误返回结果规范中定义。
        /// </summary>
        /// <returns></returns>
        public virtual string TaskDestroy(bool fromBPM)
        {
            return "";
        }

        /// <summary>
        /// 任务返回前事件触发，如果返回False则任务不会返回至目标前置步骤，开发人员可以在该事件中进行相关操作，该方法默认返回True。
        /// </summary>
        /// <returns></returns>
        public virtual bool BeforeRecedeBack(int fromStepID, int [] toStepIDs)
        {
            return true;
        }

        /// <summary>
        /// 执行任务返回前置步骤，开发人员可以在该事件中进行相关操作。
        /// 返回值可参考错误返回结果规范中定义。
        /// </summary>
        /// <returns></returns>
        public virtual string RecedeBack(bool fromBPM, int fromStepID, int [] toStepIDs)
        {
            return "";
        }

        /// <summary>
        /// 执行自定义业务方法
        /// </summary>
        /// <returns>返回Json</returns>
        public virtual string DoCustomBusiness(string TaskID, string StepID, string Method, string IsFinished, XmlDocument doc, string isSaved)
        {
            return "";
        }

        /// <summary>
        /// 任务取回重新开始事件触发，开发人员可以在该事件中进行相关操作
        /// 返回值可参考错误返回结果规范中定义
        /// </summary>
        /// <returns></returns>
        public virtual string PickBackRestart(bool fromBPM)
        {
            return "";
        }

        /// <summary>
        /// 任务取回重新开始时始前事件触发，如果返回False则任务不会重新开始，开发人员可在该事件中进行相关校验，该方法默认返回True。
        /// </summary>
        /// <returns></returns>
        public virtual bool BeforePickBackRestart(bool fromBPM)
        {
            return true;
        }

        /// <summary>
        /// 任务中止
        /// </summary>
        /// <returns></returns>
        public virtual string Abort(bool fromBPM)
        {
            return "";
        }

        /// <summary>
        /// 任务中止前
        /// </summary>
        /// <returns></returns>
        public virtual bool BeforeAbort(bool fromBPM)
        {
            return true;
        }

        /// <summary>
        /// 任务继续
        /// </summary>
        /// <returns></returns>
        public virtual string Continue(bool fromBPM)
        {
            return "";
        }

        /// <summary>
        /// 任务继续前
        /// </summary>
        /// <returns></returns>
        public virtual bool BeforeContinue(bool fromBPM)
        {
            return true;
        }

        /// <summary>
        /// 任务批准事前事件，如果返回False则任务不会批准通过。
        /// </summary>
        /// <returns>是否继续任务的批准</returns>
        public virtual bool BeforeApproved()
        {
            return true;
        }

        /// <summary>
        /// 任务批准后事件触发,开发人员可以在该事件中进行相关操作
        /// 如返回大于0的INT值则标识将该任务至倒数INT（取正数）所代表的步骤前置步骤处理。
        /// 返回值可参考错误返回结果规范中定义
        /// </summary>
        /// <returns></returns>
        public virtual string Approved()
        {
            return "";
        }

        /// <summary>
        /// 批量批准时调用
        /// 如返回大于0的INT值则标识将该任务至倒数INT（取正数）所代表的步骤前置步骤处理。
        /// 返回值可参考错误返回结果规范中定义
        /// </summary>
        /// <returns></returns>
        public virtual string StepBtachApproved(bool isTaskFinish, int stepid)
        {
            // Runs the step-level hook first; a non-empty result from it is returned as is, and
            // Approved is skipped.
            string jsonstring = string.Empty;
            jsonstring = StepApproved(stepid);
            // Example: when StepApproved returns "" and isTaskFinish is true, Approved's result is
            // returned; when isTaskFinish is false, "" is returned.
            if (string.IsNullOrEmpty(jsonstring))
            {
                if (isTaskFinish)
                {
                    jsonstring = Approved();
                }
            }
            return jsonstring;
        }

        /// <summary>
        /// 步骤批准后事件触发,开发人员可以在该事件中进行相关操作
        /// 如返回大于0的INT值则标识将该任务至倒数INT（取正数）所代表的步骤前置步骤处理。
        /// 返回值可参考错误返回结果规范中定义
        /// </summary>
        /// <returns></returns>
        public virtual string StepApproved(int stepid)
        {
            return "";
        }

        /// <summary>
        /// 步骤批准前事件触发,开发人员可以在该事件中进行相关操作
        /// </summary>
        /// <returns></returns>
        public virtual bool BeforeStepApproved(bool isBatchApproved, string Method, XmlDocument doc)
        {
            return true;
          
        }

        /// <summary>
        /// 任务返回上一步骤，可重写此方法进行其他处理。
        /// </summary>
        /// <param name="fromBPM"></param>
        /// <returns></returns>
        public virtual string RecedeToPrevStep(bool fromBPM)
        {
            return "";
        }

        /// <summary>
        /// 任务返回上一步骤动作事前事件，如果返回False则任务不会返回到目标步骤
        /// </summary>
        /// <returns></returns>
        public virtual bool BeforeRecedeToPrevStep(bool fromBPM)
        {
            return true;
        }

        /// <summary>
        /// 根据步骤编号获取步骤名称
        /// </summary>
        /// <param name="stepID">步骤编号</param>
        /// <returns></returns>
        protected string GetStepName(int stepID)
        {
            // Delegates to BPMUtility, so the name comes from whatever store that class reads.
            return BPMUtility.GetStepName(stepID);
        }

        /// <summary>
        /// 根据步骤编号获取步骤名称
        /// </summary>
        /// <param name="stepIDs"></param>
        /// <returns></returns>
        protected string[] GetStepNames(int[] stepIDs)
        {
            // The result is parallel to the input: index i holds the name of stepIDs[i]. An empty
            // array gives an empty array, and a null array throws when Length is read.
            string[] stepNams = new string[stepIDs.Length];

            for (int i = 0; i < stepIDs.Length; i++)
            {
                // Looks up each ID separately, one BPMUtility call per element, and keeps
                // duplicates as repeated entries.
                stepNams[i] = BPMUtility.GetStepName(stepIDs[i]);
            }

            return stepNams;
        }

        /// <summary>
        /// 获取流程意见表的最后一个人工步骤
        /// </summary>
        protected DataTable GetLastHumanStep(bool fromBPM)
        {
            // Uses the taskID field, not a parameter, so the instance must already carry the task.
            return BPMUtility.GetLastHumanStep(fromBPM, taskID);
        }


        /// <summary>
        /// 步骤批准后更新急件
        /// </summary>
        /// <returns>是否继续进行任务处理</returns>

        public bool UpdateTaskAndStep(int UrgentLevel)
        {           
            // -1 is a skip value: nothing is written and the call still reports success, so
            // callers go on processing.
            if (UrgentLevel == -1)
            {
                return true;
            }
            // Changes only the task row; step rows are left as they are.
            string sqlUpdate = "update BPMInstTasks set UrgentLevel=@UrgentLevel where TaskID = @TaskID";

            ParameterList parameters = new ParameterList();
            parameters.addParameter("@UrgentLevel", SqlDbType.Int, 0, UrgentLevel);
            parameters.addParameter("@TaskID", SqlDbType.Int, 0, TaskID);

            // A new connection object is built for every call from BPMUtility's connection string.
            SqlConnection connection = new SqlConnection(BPMUtility.BPMDBConnectionString);

            ReturnCode rCode = DataSource.Execute(connection, sqlUpdate, parameters);

            // True only when the returned code equals SuccessCode (100).
            return rCode.Code == SuccessCode;
        }

        /// <summary>
        /// 步骤批准后更新急件
        /// </summary>
        /// <returns>是否继续进行任务处理</returns>

        public bool UpdateTaskAndStep(int UrgentLevel,int stepAgreeActionType)
        {
           
            // Same -1 skip rule as the one-argument overload; none of the three statements below
            // run.
            if (UrgentLevel == -1)
            {
                return true;
            }
            // The three statements are sent as one batch string over a single Execute call,
            // sharing the same parameters.
            string sqlUpdate = "update BPMInstTasks set UrgentLevel=@UrgentLevel where TaskID = @TaskID";
            // Sets AgreeActionType unconditionally on the step identified by the StepID property,
            // so StepID must be set first.
            sqlUpdate += " update  BPMInstProcSteps set AgreeActionType=@AgreeActionType where StepID = @StepID";
            // Closes any still-open step of the task, stamping the current time and 'admin' as
            // handler, but only when the task row itself already has FinishAt set.
            sqlUpdate += " UPDATE BPMInstProcSteps SET FinishAt= GETDATE(),HandlerAccount='admin' WHERE TaskID=@TaskID " +
                  " AND FinishAt IS NULL AND EXISTS(SELECT 1 FROM BPMInstTasks WHERE TaskID=@TaskID AND FinishAt IS NOT NULL)";

            ParameterList parameters = new ParameterList();
            parameters.addParameter("@UrgentLevel", SqlDbType.Int, 0, UrgentLevel);
            parameters.addParameter("@TaskID", SqlDbType.Int, 0, TaskID);
            parameters.addParameter("@AgreeActionType", SqlDbType.Int, 0, stepAgreeActionType);
            parameters.addParameter("@StepID", SqlDbType.Int, 0, StepID);
            SqlConnection connection = new SqlConnection(BPMUtility.BPMDBConnectionString);

            ReturnCode rCode = DataSource.Execute(connection, sqlUpdate, parameters);

            return rCode.Code == SuccessCode;
        }

        /// <summary>
        /// 步骤批准后更新急件
        /// </summary>
        /// <returns>是否继续进行任务处理</returns>
        public bool UpdateTaskAndStep(int UrgentLevel, int stepAgreeActionType,bool isFinish)
        {

            // -1 again means "no update, report success".
            if (UrgentLevel == -1)
            {
                return true;
            }
            // Unlike the other overloads, this one also refreshes the task's UpdateDateTime.
            string sqlUpdate = "update BPMInstTasks set UrgentLevel=@UrgentLevel,UpdateDateTime=getdate() where TaskID = @TaskID ";
            // When isFinish is true, every unfinished step of the task is closed, with no check of
            // the task's own FinishAt.
            if (isFinish)
            {
                sqlUpdate += " UPDATE BPMInstProcSteps SET FinishAt= GETDATE(),HandlerAccount='admin' WHERE TaskID=@TaskID " +
                      " AND FinishAt IS NULL ";
            }
            // Only values above 1 are written; for example 2 updates AgreeActionType, while 0 or 1
            // leaves the column unchanged.
            if (stepAgreeActionType>1)
            {
                sqlUpdate += " update  BPMInstProcSteps set AgreeActionType=@AgreeActionType where StepID = @StepID";
            }
            

            ParameterList parameters = new ParameterList();
            parameters.addParameter("@UrgentLevel", SqlDbType.Int, 0, UrgentLevel);
            parameters.addParameter("@TaskID", SqlDbType.Int, 0, TaskID);
            // Both step parameters are bound on every call, even when the batch omits the
            // AgreeActionType statement.
            parameters.addParameter("@AgreeActionType", SqlDbType.Int, 0, stepAgreeActionType);
            parameters.addParameter("@StepID", SqlDbType.Int, 0, StepID);
            SqlConnection connection = new SqlConnection(BPMUtility.BPMDBConnectionString);

            ReturnCode rCode = DataSource.Execute(connection, sqlUpdate, parameters);

            return rCode.Code == SuccessCode;
        }
        /// <summary>
        /// handleUnFinishStep
        /// </summary>
        /// <returns>是否继续进行任务处理</returns>
        public bool handleUnFinishStep( bool isFinish)
        {

            // When isFinish is false no SQL runs, and the result is the default Code of a fresh
            // ReturnCode compared with SuccessCode.
            ReturnCode rc = new ReturnCode();
            string sqlUpdate = "";
            if (isFinish)
            {
                // Closes every open step of the task with the current time and 'admin' as handler;
                // it does not check the task row.
                sqlUpdate += " UPDATE BPMInstProcSteps SET FinishAt= GETDATE(),HandlerAccount='admin'" +
                      " WHERE TaskID=@TaskID AND FinishAt IS NULL ";

               
                ParameterList parameters = new ParameterList();
                parameters.addParameter("@TaskID", SqlDbType.Int, 0, TaskID);
                SqlConnection connection = new SqlConnection(BPMUtility.BPMDBConnectionString);
                rc = DataSource.Execute(connection, sqlUpdate, parameters);
            }

            return rc.Code == SuccessCode;
        }

        public bool UpdateDraftModifyDate(string DraftID)
        {
            // Stamps the draft's ModifyDate with the database server's clock, not the
            // application's.
            StringBuilder sqlBuilder = new StringBuilder();
            sqlBuilder.Append(" UPDATE BPMInstDrafts");
            sqlBuilder.Append(" SET ModifyDate = GETDATE()");
            sqlBuilder.Append(" WHERE DraftID = @DraftID");

            ParameterList parameters = new ParameterList();
            // Binds DraftID through the two-argument addParameter overload, which is passed no SQL
            // type.
            parameters.addParameter("@DraftID", DraftID);
            SqlConnection connection = new SqlConnection(BPMUtility.BPMDBConnectionString);

            ReturnCode rCode = DataSource.Execute(connection, sqlBuilder.ToString(), parameters);

            // Success again means the code equals SuccessCode, with the same meaning as in the
            // other update methods.
            return rCode.Code == SuccessCode;
        }
    }

    /// <summary>
    /// Wraps the BPMActionType enum used by CustomBPMHandler.ActionType.
    /// </summary>
    public class Enums
    {
        /// <summary>
        /// Each named action other than Unknow has its own power of two (1, 2, 4, 8, 16).
        /// </summary>
        public enum BPMActionType
        {
            /// <summary>
            /// First member with no initializer, so Unknow is 0, the default that actionType starts
            /// with.
            /// </summary>
            Unknow,
            Post = 1,
            Process = 2,
            Approved = 4,
            Save = 8,
            SaveAsDraft = 16
        }
    }
}
