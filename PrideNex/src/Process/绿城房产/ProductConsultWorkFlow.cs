/*
 * Workflow handler for the "产品咨询单" process. When a task leaves the step named "主责部门经办人" by
 * restart, recede, batch approval or a non-final submit, it syncs the consultation's contact into
 * a sales customer clue. Each hook resolves the step name with GetStepName and calls
 * CustomerClueAdd, and a non-empty message from it blocks the operation. CustomerClueAdd reads
 * BPM_Consult by TaskID, then creates or updates a clue matched on phone and precinct and writes
 * the clue ID back. It then adds a reception track and a flow-comment track. It reads
 * Session["UserID"], so it needs a current HTTP session.
 */
using System;
using System.Web.Services;
using System.Xml;
using System.Data;
using BelleRia.Ado;
using BelleRia;
using BelleRia.BPMWorkFlow;
using BelleRia.Base;
using System.Web;
using ObteLix.Sales.SalesProcess;

/******************************************************/
/********************专用流程客户端********************/
/******************************************************/
namespace PrideNex.Process.绿城房产
{
    public class ProductConsultWorkFlow : CustomBPMHandler
    {
        public ProductConsultWorkFlow()
        {
            this.processName = "产品咨询单";
        }
        public ProductConsultWorkFlow(int taskid)
            : base(taskid)
        {
            this.processName = "产品咨询单";
        }
        /// <summary>
        /// Unlike the other two constructors, this one takes the process name from the caller.
        /// </summary>
        public ProductConsultWorkFlow(int taskid, string processName)
            : base(taskid, processName)
        { }

        public override bool BeforeReject(bool fromBPM)
        {
            // Rejection is always allowed, with no clue sync.
            return true;
        }


        /// <summary>
        /// 将意向客户带入销售系统，资料库引用
        /// </summary>
        /// <param name="fromBPM">是否从工作流操作类调用的</param>
        /// <returns></returns>
        public override bool BeforeRecedeRestart(bool fromBPM)
        {
            string tiID = TaskID.ToString();
            string stepID = StepID.ToString();
            string stepName = base.GetStepName(PublicFuction.CNullToInt(stepID));
            // Only the named step triggers the sync. A non-empty message makes this return false,
            // and the message text itself is not passed on.
            if (stepName == "主责部门经办人")
            {
                string Strs = CustomerClueAdd(Convert.ToInt32(TaskID), Convert.ToInt32(stepID));
                if (Strs != "")
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 退回
        /// </summary>
        /// <param name="fromBPM">是否从工作流操作类调用的</param>
        /// <param name="fromStepID">退回来源步骤</param>
        /// <param name="toStepIDs">退回目标步骤</param>
        /// <returns>返回自定义错误消息，空则表示通过检查</returns>
        public override string RecedeBack(bool fromBPM, int fromStepID, int[] toStepIDs)
        {
            // The step is taken from the recede source, not from any target step. A non-empty
            // message is returned as the refusal text.
            string stepName = base.GetStepName(PublicFuction.CNullToInt(fromStepID));
            if (stepName == "主责部门经办人")
            {
                string str = CustomerClueAdd(Convert.ToInt32(TaskID), Convert.ToInt32(fromStepID));
                if (str != "")
                {
                    return str;
                }
            }
            return "";
        }

        /// <summary>
        /// 同步、并行分支的批准检查
        /// </summary>
        /// <param name="isTaskFinish">批准后是否会导致任务结束</param>
        /// <param name="stepid">同步或并行分支的步骤ID</param>
        /// <returns>返回自定义错误消息，空则表示检查通过</returns>
        public override string StepBtachApproved(bool isTaskFinish, int stepid)
        {
            // The given step ID is both the step checked and the step whose comments are read into
            // the flow track.
            string stepName = base.GetStepName(PublicFuction.CNullToInt(stepid));
            if (stepName == "主责部门经办人")
            {
                string str = CustomerClueAdd(Convert.ToInt32(TaskID), Convert.ToInt32(stepid));
                if (str != "")
                {
                    return str;
                }
            }
            return "";
        }


        /// <summary>
        /// 提交任务后执行的业务处理，传入的dataset中被附加了WorkFlow的节点数据（供提交后跳转用）
        /// </summary>
        /// <param name="TaskID">任务ID</param>
        /// <param name="StepID">步骤ID,批次号或会签号</param>
        /// <param name="Method">提交方式，Save/Submit</param>
        /// <param name="IsFinished">是否最终提交</param>
        /// <param name="doc"></param>
        /// <param name="isSaved">1表示已保存</param>
        public override string DoCustomBusiness(string TaskID, string StepID, string Method, string IsFinished, XmlDocument doc, string isSaved)
        {
            XmlNode RecordID = doc.SelectSingleNode("XForm/FormData/BPM_Consult/RecordID");
            // The sync runs only when all of these hold: the method is not "Save", IsFinished is
            // "0", the RecordID node exists and is non-empty, and TaskID is neither empty nor
            // "-1".
            if (Method != "Save" && IsFinished.Equals("0") && RecordID != null && !RecordID.InnerText.Equals("")
                && !TaskID.Equals("") && !TaskID.Equals("-1"))
            {

                //业务处理
                string stepName = base.GetStepName(PublicFuction.CNullToInt(StepID));
                if (stepName == "主责部门经办人")
                {
                    string Strs = CustomerClueAdd(Convert.ToInt32(TaskID), Convert.ToInt32(StepID));
                    if (Strs != "")
                    {
                        return Strs;
                    }
                }
            }
            return "";
        }

        /// <summary>
        /// 产品咨询单完成时，同步意向客户生成跟踪信息
        /// </summary>
        /// <param name="TaskID">TaskID</param>
        /// <param name="StepID">StepID</param>
        private string CustomerClueAdd(int TaskID, int StepID)
        {
            // codt feeds clue creation, cfdt the reception track and cadt the flow-comment track.
            DataTable codt = new DataTable();
            DataTable cfdt = new DataTable();
            DataTable cadt = new DataTable();
            long ClueID = 0;
            bool IsNewCustomer = false;
            string strSql = "";

            //用于意向客户生成
            strSql = @" select a.precinctID, a.ContactName,a.CustomerID, a.CustomerTypeID, a.ContactPhone,b.UserID,c.CustomerMPhone,c.id
                        from " + BPMDBSetting.DBName + @"..BPM_Consult a left join system_users b on a.主责部门单位经办人账号 = b.Account
                        left join Sales_CustomerClue c on a.ContactPhone = c.CustomerMPhone and a.precinctID = c.PrecinctID 
                        where  TaskID = " + TaskID + @" 
                        ";
            // The left joins can return several rows, and only the first is used. When no clue has
            // the same phone and precinct, the clue id column is DBNull, and its ToString gives
            // "".
            DataSource.Query(strSql, null, codt);

            if (codt.Rows.Count > 0)
            {
                SalesCustomerClue CustomerClue = new SalesCustomerClue();

                // An empty clue id means no matching clue exists, so a new one is created and
                // IsNewCustomer triggers the birthday reset below.
                if (codt.Rows[0]["id"].ToString() == "")
                {
                    IsNewCustomer = true;
                    // Session["UserID"] must be set, because ToString is called on it directly.
                    // ClueID stays at whatever AddClueBaseInfo returns.
                    ClueID = CustomerClue.AddClueBaseInfo(PublicFuction.CNullToInt64(codt.Rows[0]["precinctID"]), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                            codt.Rows[0]["ContactName"].ToString(), PublicFuction.CNullToInt64((codt.Rows[0]["CustomerID"]).ToString()),
                            PublicFuction.CNullToInt(string.Empty), 0, codt.Rows[0]["ContactPhone"].ToString(), "", "", PublicFuction.CNullToInt64((codt.Rows[0]["UserID"]).ToString()), 0,
                            "", "", "由【产品咨询单】自动生成", 0, PublicFuction.CNullToInt64((HttpContext.Current.Session["UserID"]).ToString()), true);

                }
                else
                {
                    // The existing clue is updated in place, and its id becomes ClueID.
                    CustomerClue.Update(PublicFuction.CNullToInt64(codt.Rows[0]["precinctID"]), codt.Rows[0]["ContactName"].ToString(), PublicFuction.CNullToInt64((codt.Rows[0]["CustomerID"]).ToString()),
                        0, 0, codt.Rows[0]["ContactPhone"].ToString(), "", "", PublicFuction.CNullToInt64((codt.Rows[0]["UserID"]).ToString()), 0,
                        PublicFuction.CNullToInt64(codt.Rows[0]["ID"]), 0, true);
                    ClueID = PublicFuction.CNullToInt64(codt.Rows[0]["id"]);

                }
            }
            //ClueID存到BPM_Consult
            if (ClueID > 0)
            {
                // The clue ID is written back to the consultation row. For a newly created clue,
                // the birthday is also set to null in the same batch.
                strSql = " update " + BPMDBSetting.DBName + @"..BPM_Consult set CustomerClueID = " + ClueID + " where TaskID = " + TaskID + @" 
                        ";
                if (IsNewCustomer)
                {
                    strSql = strSql + @" update Sales_CustomerClue set CustomerBirthday = null where ID = " + ClueID + @" 
                        ";
                }
                DataSource.Execute(strSql, null);
                //生成意向客户生成后的第一条跟踪（接待记录）
                strSql = @"
                    select a.precinctID,content,Sources,
                         b.userid,ReceptionDate,d.VisiteDate 
                      from " + BPMDBSetting.DBName + @"..BPM_Consult a left join system_users b on a.DraftAccount = b.Account
                          left join Sales_CustomerClue c on a.ContactPhone = c.CustomerMPhone and a.precinctID = c.PrecinctID
                          left join Sales_CustomerTrack d on c.PrecinctID = d.PrecinctID and c.ID = d.ClueID
                      where   TaskID = " + TaskID + @" 
                        ";
                DataSource.Query(strSql, null, cfdt);

                SalesCustomerTrack CustomerTrack = new SalesCustomerTrack();

                if (cfdt.Rows.Count > 0)
                {
                    // The reception track is skipped when any joined track row's VisiteDate equals
                    // the first row's ReceptionDate as text. For example, if one of three joined
                    // tracks has that date, no new track is added.
                    if (cfdt.Select(" VisiteDate='" + cfdt.Rows[0]["ReceptionDate"] + "'").Length <= 0)
                    {
                        // Both time arguments are the ReceptionDate formatted as "HH:mm", and both
                        // date arguments are its raw text.
                        CustomerTrack.CreateTackInfo(ClueID, PublicFuction.CNullToInt64(cfdt.Rows[0]["precinctID"]), 0, cfdt.Rows[0]["content"].ToString(),
                                                     "", "", PublicFuction.CNullToInt64((cfdt.Rows[0]["userid"]).ToString()), "", "",
                                                     1, PublicFuction.CNullToInt64((HttpContext.Current.Session["UserID"]).ToString()),
                                                     PublicFuction.CNullToDate((cfdt.Rows[0]["ReceptionDate"]).ToString()).ToString("HH:mm"),
                                                     PublicFuction.CNullToInt(cfdt.Rows[0]["Sources"]),
                                                     PublicFuction.CNullToDate((cfdt.Rows[0]["ReceptionDate"]).ToString()).ToString("HH:mm"),
                                                     cfdt.Rows[0]["ReceptionDate"].ToString(),
                                                     cfdt.Rows[0]["ReceptionDate"].ToString(),
                                                     1);

                    }

                }

                //“流转跟踪”读取的地方
                strSql = @"
                    select a.precinctID,c.Comments,Sources, 
                         b.userid 
                      from " + BPMDBSetting.DBName + @"..BPM_Consult a left join system_users b on a.主责部门单位经办人账号 = b.Account
                       left join " + BPMDBSetting.DBName + @"..BPMInstProcSteps c on c.TaskID = a.TaskID and c.StepID = " + StepID + @"
                        where a.TaskID = " + TaskID + @" 
                        ";
                // Comments come from the step row matching StepID. Because of the left join they
                // may be empty, and an empty string is then passed as the content.
                DataSource.Query(strSql, null, cadt);

                if (cadt.Rows.Count > 0)
                {
                    // Unlike the reception track, this track has no duplicate check and uses the
                    // current time, so each successful call adds another one.
                    CustomerTrack.CreateTackInfo(ClueID, PublicFuction.CNullToInt64(cadt.Rows[0]["precinctID"]), 0, cadt.Rows[0]["Comments"].ToString(),
                                                 "", "", PublicFuction.CNullToInt64((cadt.Rows[0]["userid"]).ToString()), "", "",
                                                 1, PublicFuction.CNullToInt64((HttpContext.Current.Session["UserID"]).ToString()),
                                                 DateTime.Now.ToString("HH:mm"),
                                                 PublicFuction.CNullToInt(cadt.Rows[0]["Sources"]),
                                                 DateTime.Now.ToString("HH:mm"),
                                                 DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                                                 DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                                                 1);

                }
                // Once ClueID is positive, success is reported whether or not any track was
                // created.
                return "";
            }
            else
            {
                // This is reached when no BPM_Consult row was found for the task, or when clue
                // creation returned a non-positive ID.
                return "插入客户跟踪记录时出错！";
            }
        }
    }
}
