/*
 * Prepares a workflow form page for display and builds a task's step history, both as HTML inside
 * the page and as plain text for printing. SetViewStyle styles the top-level input controls for
 * the current step and reads TaskId from the "tid" query value. SetProcessComments loads a task's
 * steps and drops system and hidden actions. It then appends one HTML block per remaining step to
 * each Label or XObteLixSign whose ProcessName matches the step's node name. ReadDataInfo applies
 * similar filters and builds a "###"/"$$$" delimited text. The HTML builders read DtHumanStep,
 * which loads only once TaskId is positive, so TaskId should be set before comments are rendered.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Data.SqlClient;
using System.Text;

using XFormDesigner.Framework.Web.UI;
using PrideNexControl;
using BPM.Client;
using BPM;
using BelleRia.BPMWorkFlow;
using BelleRia.Ado;
using BelleRia.Base;

namespace PrideNex
{
    /// <summary>
    /// Each instance keeps its state across calls: TaskId, the cached human-step table, the urgency
    /// flag and the node data filled for new tasks.
    /// </summary>
    public class FormProcess
    {
        /// <summary>
        /// Cache behind DtHumanStep; it stays null until that property is read while TaskId is
        /// positive, or until a caller assigns it.
        /// </summary>
        DataTable _dtHumanStep;
        /// <summary>
        /// Zero means no task is known; SetViewStyle overwrites it on every call, while
        /// SetProcessComments fills it only when it is not yet positive.
        /// </summary>
        int _taskId;
        public int TaskId 
        {
            get
            {
                return _taskId;
            }
            set
            {
                _taskId = value;
            }
        }
        public DataTable DtHumanStep {
            get
            {
                // Lazy load: with TaskId at 0 the getter returns null and tries again on a later
                // read; once loaded, the table is kept even if TaskId changes afterwards.
                if ( _dtHumanStep == null && TaskId > 0 )
                {
                    _dtHumanStep = BelleRia.BPMWorkFlow.BPMUtility.FindHumanStepByTask( TaskId ); 
                }
                return _dtHumanStep;
            }
            set
            {
                _dtHumanStep = value;
            }
        }
        /// <summary>
        /// Makes SetUrgentLevelValue assign at most once per instance; it stays false when no
        /// drop-down or no task row is found, so later calls try again.
        /// </summary>
        bool UrgentLevelValueSeted = false;
        /// <summary>
        /// Replaced by the node collection of the latest process version when SetProcessComments
        /// runs for a task that has no id yet.
        /// </summary>
        TaskTrace.NodeItemCollection _nodes = new TaskTrace.NodeItemCollection();

        /// <summary>
        /// The ref overload of SetProcessComments copies this value out as StepID; no method shown
        /// here assigns it, so it holds 0 unless a caller sets it.
        /// </summary>
        public int _StepID = 0;

        /// <summary>
        /// Comma-joined node names of the latest process version, in trace order, e.g.
        /// "Start,Approve,End"; it is filled only by SetProcessComments when TaskID is empty, and
        /// GetStepID can split it again.
        /// </summary>
        public string _StepNameArs = string.Empty;

        /// <summary>
        /// Read once when the instance is built; a value of 2 switches the consign marker in the
        /// HTML builders to a database lookup.
        /// </summary>
        int companyID = new SystemCompany().CompanyID;

        /// <summary>
        /// 设置表单展示时的样式
        /// </summary>
        /// <param name="StepName">当前步骤，如果不存在或为空，则只改变可输入控件的只读样式；如果为非空，则还需要检查控件是否可编辑，输出不同样式</param>
        /// <param name="cssStyle">将表单中的可输入控件(分支流程的radio控件除外)的样式改为指定的样式</param>
        public void SetViewStyle(string StepName, string cssStyle, Page objPage)
        {
            // Only the form's direct children are visited; the styling helpers do not recurse into
            // nested containers.
            ControlCollection clist = objPage.Form.Controls;
            // There are three cases: an empty step name applies cssStyle as a flat class; a name
            // ending in "§" uses cssStyle as a class-name prefix with per-control rules; any other
            // name changes no styles.
            if (string.IsNullOrEmpty(StepName))
            {
                DoSetViewStyle(clist, cssStyle);
            }
            else if (StepName.EndsWith("§"))
            {
                // Strips the trailing marker before matching, e.g. "Approve§" becomes step name
                // "Approve".
                DoSetViewStyle(clist, StepName.Remove(StepName.Length - 1), cssStyle);
            }
            // Runs whatever the StepName was, so every call resets TaskId from the "tid" query
            // value, with CNullToInt converting a missing value.
            string strTaskID = objPage.Request.QueryString["tid"];
            this.TaskId = PublicFuction.CNullToInt( strTaskID );
        }

        

        /// <summary>
        /// Flat styling: the same class goes onto five control types, matched by exact full type
        /// name, so subclasses and XObteLixSign controls keep their class.
        /// </summary>
        private void DoSetViewStyle(ControlCollection clist, string cssStyle)
        {
            Type objType;
            foreach (Control objControl in clist)
            {
                objType = objControl.GetType();
                // Type.ToString() yields the namespace-qualified name, so only the exact type
                // matches; a derived control type falls through every check.
                if (objType.ToString() == "XFormDesigner.Framework.Web.UI.XTextBox")
                {
                    ((XTextBox)objControl).CssClass = cssStyle;
                }
                if (objType.ToString() == "PrideNexControl.XObteLixTextBox")
                {
                    ((PrideNexControl.XObteLixTextBox)objControl).CssClass = cssStyle;
                }
                if (objType.ToString() == "PrideNexControl.XObteLixSelectUser")
                {
                    ((PrideNexControl.XObteLixSelectUser)objControl).CssClass = cssStyle;
                }
                if (objType.ToString() == "PrideNexControl.XObteLixSelectDepartment")
                {
                    ((PrideNexControl.XObteLixSelectDepartment)objControl).CssClass = cssStyle;
                }
                if (objType.ToString() == "PrideNexControl.XObteLixDateTime")
                {
                    ((PrideNexControl.XObteLixDateTime)objControl).CssClass = cssStyle;
                }
            }
        }
        /// <summary>
        /// Applies the prefixed styling to each direct child of the form in turn.
        /// </summary>
        private void DoSetViewStyle(ControlCollection clist, string stepName, string cssNameBase)
        {
            foreach (Control objControl in clist)
            {
                DoSetViewStyle(objControl, stepName, cssNameBase);
            }
        }
        /// <summary>
        /// Builds class names from a shared prefix. For example, prefix "view" gives
        /// "viewXObteLixText viewXObtelixSelect" on a select control, plus " viewReadOnly" when it
        /// is disabled.
        /// </summary>
        private void DoSetViewStyle(Control objControl, string stepName, string cssNameBase)
        {
            // The four class names all come from one prefix; with base "view" they are
            // "viewXObteLixText", "viewXObtelixSelect", "viewXObtelixWdate" and "viewReadOnly".
            string cssTextName = cssNameBase + "XObteLixText";
            string cssSelectName = cssNameBase + "XObtelixSelect";
            string cssWDateName = cssNameBase + "XObtelixWdate";
            string cssReadOnlyName = cssNameBase + "ReadOnly";
            Type objType = objControl.GetType();
            // Text boxes take their read-only marker from the ReadOnly property, unlike the select
            // controls below, which use Enabled.
            if (objType.ToString() == "XFormDesigner.Framework.Web.UI.XTextBox")
            {
                ((XTextBox)objControl).CssClass = cssTextName;
                if (((XTextBox)objControl).ReadOnly)
                {
                    ((XTextBox)objControl).CssClass += " " + cssReadOnlyName;
                }
            }
            if (objType.ToString() == "PrideNexControl.XObteLixTextBox")
            {
                ((PrideNexControl.XObteLixTextBox)objControl).CssClass = cssTextName;
                if (((PrideNexControl.XObteLixTextBox)objControl).ReadOnly)
                {
                    ((PrideNexControl.XObteLixTextBox)objControl).CssClass += " " + cssReadOnlyName;
                }
            }
            // A sign control gets the read-only class when stepName appears in its comma-separated
            // CanSelectStepNames. It matches the whole value, a name followed by a comma, or a
            // name preceded by a comma. With "Draft,Approve" and step "Approve", the ",Approve"
            // test matches.
            if (objType.ToString() == "PrideNexControl.XObteLixSign")
            {
                ((PrideNexControl.XObteLixSign)objControl).CssClass = cssTextName + " " + cssSelectName;
                string sDataStepName = ((PrideNexControl.XObteLixSign)objControl).CanSelectStepNames;
                if (sDataStepName == stepName
                    || sDataStepName.IndexOf(stepName + ",") > -1
                    || sDataStepName.IndexOf("," + stepName) > -1)
                {
                    ((PrideNexControl.XObteLixSign)objControl).CssClass += " " + cssReadOnlyName;
                }
            }
            // User and department pickers are marked read-only when disabled, not by a ReadOnly
            // flag.
            if (objType.ToString() == "PrideNexControl.XObteLixSelectUser")
            {
                ((PrideNexControl.XObteLixSelectUser)objControl).CssClass = cssTextName + " " + cssSelectName;
                if (!((PrideNexControl.XObteLixSelectUser)objControl).Enabled)
                {
                    ((PrideNexControl.XObteLixSelectUser)objControl).CssClass += " " + cssReadOnlyName;
                }
            }
            if (objType.ToString() == "PrideNexControl.XObteLixSelectDepartment")
            {
                ((PrideNexControl.XObteLixSelectDepartment)objControl).CssClass = cssTextName + " " + cssSelectName;
                if (!((PrideNexControl.XObteLixSelectDepartment)objControl).Enabled)
                {
                    ((PrideNexControl.XObteLixSelectDepartment)objControl).CssClass += " " + cssReadOnlyName;
                }
            }
            // Date controls get the text and date classes only; no read-only state is checked for
            // them.
            if (objType.ToString() == "PrideNexControl.XObteLixDateTime")
            {
                ((PrideNexControl.XObteLixDateTime)objControl).CssClass = cssTextName + " " + cssWDateName;
            }
        }
        /// <summary>
        /// Returns the first direct child of prl that is exactly an XDropDownList with ID
        /// "ddlUrgentLevel"; null when prl is null or no such child exists.
        /// </summary>
        private XDropDownList GetDdlUrgentLevelControl(XProcessRadioList prl)
        {
            XDropDownList ddl = null;
            Type objType;
            if (prl != null)
            {
                foreach (Control objControl in prl.Controls)
                {
                    objType = objControl.GetType();
                    if (objType.ToString() == "XFormDesigner.Framework.Web.UI.XDropDownList")
                    {
                        if (objControl.ID == "ddlUrgentLevel")
                        {
                            ddl = objControl as XDropDownList;
                            break;
                        }
                    }
                }
            }
            return ddl;
        }
        /// <summary>
        /// Searches only the direct children of parent and returns the first XProcessRadioList, or
        /// null when there is none.
        /// </summary>
        private XProcessRadioList GetXProcessRadioListControl(Control parent)
        {
            XProcessRadioList prl = null;
            Type objType;
            foreach (Control objControl in parent.Controls)
            {
                objType = objControl.GetType();
                if (objType.ToString() == "PrideNexControl.XProcessRadioList")
                {
                    prl = objControl as XProcessRadioList;
                    break;
                }
            }
            return prl;
        }
        /// <summary>
        /// Resolves a node name. An empty stepID with a process name gives the start node of the
        /// latest process version; otherwise the step is loaded by its numeric id.
        /// </summary>
        public string GetStepName(string stepID, string pn)
        {
            // Returns "" early, without opening a connection: stepID "" with pn "" gives "", and
            // stepID "0" gives "" whatever pn is.
            if ((string.IsNullOrEmpty(stepID)
                && string.IsNullOrEmpty(pn))
                || "0".Equals(stepID))
            {
                return "";
            }
            else
            {
                string sStepName = "";
                BPMConnection cn = new BPMConnection();
                try
                {
                    cn.WebOpen();
                    if (string.IsNullOrEmpty(stepID)) //第一步
                    {
                        Version ver = cn.GetGlobalObjectLastVersion(StoreZoneType.ProcessStore, pn);
                        sStepName = BPMProcess.GetStartNodeName(cn, pn, ver);
                    }
                    else
                    {
                        // Convert.ToInt32 throws FormatException for a non-numeric stepID; the
                        // finally block still closes the connection and the exception reaches the
                        // caller.
                        sStepName = ((BPMProcStep)(BPMProcStep.Load(cn, Convert.ToInt32(stepID)))).NodeName;
                    }
                }
                finally
                {
                    cn.Close();
                }
                return sStepName;
            }
        }
        /// <summary>
        /// Position of StepName in a comma list by exact, case-sensitive comparison:
        /// ("Start,Approve,End", "Approve") gives 1, and a name not in the list gives -1.
        /// </summary>
        private int GetStepID(string StepArs, string StepName)
        {
            string[] StepArr = StepArs.Split(',');
            for (int i = 0; (i < StepArr.Length); i++)
            {
                if (StepArr[i] == StepName) return i;
            }
            return -1;
        }


        /// <summary>
        /// Runs the full overload, then copies the _StepID field into the ref StepID parameter.
        /// </summary>
        public void SetProcessComments(BPMConnection cn, Page objPage, string pn, string TaskID, ref string StepName,ref int StepID)
        {
            SetProcessComments(cn, objPage, pn, TaskID, ref StepName);
            StepID = _StepID;
        }

        /// <summary>
        /// 获取所有步骤节点
        /// </summary>
        public string GetAllSteps(BPMConnection cn, string pn)
        {
            // Builds a JavaScript-style array literal of the latest version's nodes, with unquoted
            // keys, e.g.
            // [{Name:"Start",TypeName:"StartNode"},{Name:"Approve",TypeName:"HumanNode"}].
            TaskTrace.NodeItemCollection nodes = new TaskTrace.NodeItemCollection();
            TaskTrace.LinkItemCollection links = new TaskTrace.LinkItemCollection();

            
                // Opens the caller's connection and reads the trace graph of the newest stored
                // version of process pn.
                cn.WebOpen();
                Version ver = cn.GetGlobalObjectLastVersion(StoreZoneType.ProcessStore, pn);
                BPMProcess.GetTaskTraceInfo(cn, pn, ver, out nodes, out links);

                var _sb = new System.Text.StringBuilder();
                _sb.Append("[");
                foreach (BPM.Client.TaskTrace.NodeItem item in nodes)
                {
                    // A comma is written before every node whose type is not StartNode, so the
                    // list is comma-separated as intended when the StartNode is enumerated first.
                    _sb.Append(item.TypeName == "StartNode" ? string.Empty : ",");
                    _sb.Append("{");
                    _sb.Append("Name:\"" + item.Name + "\",");
                    _sb.Append("TypeName:\"" + item.TypeName + "\"");
                    _sb.Append("}");
                }
                _sb.Append("]");
                return _sb.ToString() ;

        }





        //处理意见
        public void SetProcessComments(BPMConnection cn, System.Web.UI.Page objPage,string pn,string TaskID,ref string StepName)
        {
            // The TaskID argument fills TaskId only when no positive id is held yet, so an id set
            // earlier by SetViewStyle takes precedence.
            if (!(TaskId>0))
            {
                TaskId = PublicFuction.CNullToInt(TaskID);
            }
            TaskTrace.NodeItemCollection nodes = new TaskTrace.NodeItemCollection();
            TaskTrace.LinkItemCollection links = new TaskTrace.LinkItemCollection();
            BPMStepCollection steps = null;
            BPMTask task = new BPMTask();
            // A task that has no id yet is treated as a fresh start. StepName becomes the
            // process's start node name, and _nodes and _StepNameArs are filled from the latest
            // version's trace.
            if (string.IsNullOrEmpty(TaskID))
            {
                TaskID = "0";
                try
                {
                    cn.WebOpen();
                    Version ver = cn.GetGlobalObjectLastVersion(StoreZoneType.ProcessStore, pn);
                    BPMProcess.GetTaskTraceInfo(cn, pn, ver, out nodes, out links);
                    _nodes = nodes;
                    foreach (BPM.Client.TaskTrace.NodeItem item in nodes)
                    {
                        if (item.TypeName == "StartNode")
                        {
                           // If the trace contained more than one StartNode, the last one
                           // enumerated would set StepName.
                           StepName = item.Name.ToString();
                        }
                    }
                }
                finally
                {
                    cn.Close();

                }
                // Runs after the connection is closed and uses the loaded nodes only; for nodes
                // Start, Approve, End it stores "Start,Approve,End".
                System.Text.StringBuilder _sb = new System.Text.StringBuilder();
                for (int i = 0; (i < nodes.Count); i++)
                {
                    BPM.Client.TaskTrace.NodeItem item = nodes[i];
                    _sb.Append((i == 0?(string.Empty):(",")) +  item.Name );
                }
                _StepNameArs = _sb.ToString();
            }
            else
            {
                try
                {
                    // An existing task: the steps and the task are loaded while the page-bound
                    // connection is open, and the connection is closed before any rendering.
                    cn.WebOpen(objPage);
                    steps = BPMTask.GetAllSteps(cn, int.Parse(TaskID));
                    task.Open(cn, int.Parse(TaskID));
                }
                finally
                {
                    cn.Close();
                }
                // Each step passes these filters in turn. It must have an action or be a human
                // step, and it must not be a sysTaskOpt node. It must have an owner position (not
                // -1) or be shared. Its Memo must not be "sysPickBackTo", and it must not carry
                // the excluded system actions.
                foreach (BPMProcStep step in steps)
                {
                    //使带发送的不显示处理意见
                    if (string.IsNullOrEmpty(step.SelAction) && !step.IsHumanStep)
                    {
                        continue;
                    }
                    // GetNodeNameHTML returns "" only for the sysTaskOpt node, so this check drops
                    // that node's steps.
                    if (string.IsNullOrEmpty(GetNodeNameHTML(step)))
                    {
                        continue;
                    }
                    // A position id of -1 means the step has no owning position; such steps are
                    // shown only when marked Share.
                    if (step.OwnerPositionID == -1 && !step.Share )
                    {
                        continue;
                    }
                    if (step.Memo != null && step.Memo.Equals("sysPickBackTo"))
                    {
                        continue;
                    }

                    // Action names are compared in lower case, so "SysJump" and "sysjump" are both
                    // skipped.
                    if (!string.IsNullOrEmpty(step.SelAction))
                    {
                        if (step.SelAction.ToLower() == "syspickback"
                            || step.SelAction.ToLower() == "syspickbackrestart"       //反馈撤销
                            || step.SelAction.ToLower() == "sysjump")
                        {
                            continue;
                        }
                        // A recede-restart step is kept only when the account that should act is
                        // the one that did. With no agent the owner must equal the handler; with
                        // an agent the agent must equal the handler. Owner "u1" handled by "u2"
                        // with no agent is skipped.
                        if (step.SelAction.ToLower() == "sysrecederestart" //撤回到指定步骤
                            && ((string.IsNullOrEmpty(step.AgentAccount) && step.OwnerAccount != step.HandlerAccount)
                                  || (!string.IsNullOrEmpty(step.AgentAccount) && step.AgentAccount != step.HandlerAccount))
                            )
                        {
                            continue;
                        }
                    }

                    // Every matching top-level control gets its own copy, so two labels bound to
                    // the same node both receive the step. Steps are appended in the order
                    // GetAllSteps returned them.
                    foreach (Control c in objPage.Form.Controls)
                    {
                        Type objType = c.GetType();
                        if (objType.ToString() == "System.Web.UI.WebControls.Label")
                        {
                            if (((Label)c).Attributes["ProcessName"] != null)
                            {
                                // Labels are bound to a node through a custom ProcessName
                                // attribute and receive the plain HTML variant.
                                if (((Label)c).Attributes["ProcessName"].ToString() == step.NodeName)
                                    ((Label)c).Text += GetUserCommentsInfoHTML(step);
                            }

                        }
                        else if (objType.ToString() == "PrideNexControl.XObteLixSign")
                        {
                            if (((XObteLixSign)c).ProcessName != null)
                            {
                                // Sign controls receive the variant that follows their FontType
                                // and FontColor settings.
                                if (((XObteLixSign)c).ProcessName.ToString() == step.NodeName )
                                    ((XObteLixSign)c).ProcessCommentsText +=  GetUserCommentsInfoHTML(step, ((XObteLixSign)c));
                            }

                        }
                    }

                }
            }
        }

        /// <summary>
        /// 设置紧急程度下拉框的值
        /// </summary>
        public void SetUrgentLevelValue(System.Web.UI.Page objPage, string TaskID)
        {
            // Skips all work once a value has been applied on this instance.
            if (UrgentLevelValueSeted) return;
            XProcessRadioList prl = null;
            XDropDownList ddl = null;
            Type objType;
            // Scans top-level controls. A workspace is searched one level down for a radio list,
            // and a radio list may also sit directly on the form. The scan stops at the first
            // control that yields a list, even if that list has no urgency drop-down.
            foreach (Control objControl in objPage.Form.Controls)
            {
                objType = objControl.GetType();
                if (objType.ToString() == "PrideNexControl.XObteLixWorkSpace")
                {
                    prl = GetXProcessRadioListControl(objControl);
                }
                if (objType.ToString() == "PrideNexControl.XProcessRadioList")
                {
                    prl = objControl as XProcessRadioList;
                }
                if (prl != null)
                {
                    ddl = GetDdlUrgentLevelControl(prl);
                    break;
                }
            }
            if (ddl != null)
            {
                // Reads the task row by numeric id and copies its UrgentLevel into the drop-down;
                // the flag is set only when a row was found.
                DataTable dt = BelleRia.BPMWorkFlow.BPMUtility.FindTask(BelleRia.Base.PublicFuction.CNullToInt(TaskID)); //流程实例任务
                if (dt.Rows.Count > 0)
                {
                    string strUrgentLevel = PublicFuction.CNullToStr(dt.Rows[0]["UrgentLevel"]);
                    ddl.SelectedValue = strUrgentLevel;
                    UrgentLevelValueSeted = true;
                }
            }
        }

        


        /// <summary>
        /// 读取分支办理流程的设置项
        /// </summary>
        public string ReadDataInfo(string strAll, string strComment, int TaskId, System.Web.UI.Page objPage)
        {
            // Builds print text. strAll is the prefix; strComment is a comma list of
            // "NodeName_attr" entries. Each entry adds sections of the form "label###values$$$",
            // and the final trailing "$$$" is removed.
            BPMConnection cn = new BPMConnection();
            BPMStepCollection steps = null;
            BPMTask task = new BPMTask();
            string HumanActionInfo = strAll;
            try
            {
                cn.WebOpen(objPage);
                steps = BPMTask.GetAllSteps(cn, TaskId);
                task.Open(cn, TaskId);
            }
            finally
            {
                cn.Close();
            }
            string StepNames = strComment;
            // Four parallel lists are kept per entry index. listStepName holds display names, or
            // full lines for "all". listComments holds handler accounts used as keys. listDate and
            // listCComments hold dates and contents, aligned by position with the other two.
            string[] arrStepName = StepNames.Split(',');
            List<List<string>> listStepName = new List<List<string>>();
            for (int i = 0; i < arrStepName.Length; i++)
            {
                List<string> list = new List<string>();
                listStepName.Add(list);
            }
            List<List<string>> listComments = new List<List<string>>();
            for (int i = 0; i < arrStepName.Length; i++)
            {
                List<string> list = new List<string>();
                listComments.Add(list);
            }
            List<List<string>> listDate = new List<List<string>>();
            for (int i = 0; i < arrStepName.Length; i++)
            {
                List<string> list = new List<string>();
                listDate.Add(list);
            }
            List<List<string>> listCComments = new List<List<string>>();
            for (int i = 0; i < arrStepName.Length; i++)
            {
                List<string> list = new List<string>();
                listCComments.Add(list);
            }

            // Orders steps by FinishAt ascending, so a later handling is processed after an
            // earlier one and ends up last in each list.
            steps.Sort(delegate(BPMProcStep x, BPMProcStep y)
            {
                if (x.Equals(y)) return 0;
                else if (y.FinishAt > x.FinishAt) return -1;
                else return 1;
            });
            // These filters differ from SetProcessComments. Only finished steps count, and an
            // owner position of 0 or below is dropped unless shared. sysassignowner is also
            // excluded, and recede-restart steps are compared only as owner against handler.
            foreach (BPMProcStep step in steps)
            {
                //使带发送的不显示处理意见
                if (string.IsNullOrEmpty(step.SelAction) && !step.IsHumanStep)
                {
                    continue;
                }
                //只显示办理完成的
                if (!step.Finished)
                {
                    continue;
                }
                if (string.IsNullOrEmpty(GetNodeNameHTML(step)))
                {
                    continue;
                }
                if (step.OwnerPositionID <= 0 && !step.Share)
                {
                    continue;
                }

                if (step.Memo != null && step.Memo.Equals("sysPickBackTo"))
                {
                    continue;
                }

                if (!string.IsNullOrEmpty(step.SelAction))
                {
                    if (step.SelAction.ToLower() == "syspickback"
                        || step.SelAction.ToLower() == "syspickbackrestart"       //反馈撤销
                        || step.SelAction.ToLower() == "sysjump"
                        || step.SelAction.ToLower() == "sysassignowner"
                        )
                    {
                        continue;
                    }
                    if (step.SelAction.ToLower() == "sysrecederestart"    //撤回到指定步骤
                        && step.OwnerAccount != step.HandlerAccount
                        )
                    {
                        continue;
                    }
                }

                //stepName
                for (int i = 0; i < arrStepName.Length; i++)
                {
                    // An entry must split on '_' into exactly two parts, e.g. "Approve_namedate"
                    // gives node "Approve" and attribute "namedate"; a node name containing '_'
                    // gives more parts and the entry is ignored.
                    string str = arrStepName[i];
                    char[] splitCharLast = { '_' };
                    string[] arrStr = str.Split(splitCharLast);
                    if (arrStr.Length == 2)
                    {
                        string sname = arrStr[0].ToString();
                        string attr = arrStr[1].ToString();
                        if (step.NodeName == sname)
                        {
                            switch (attr)
                            {
                                // One name per account: when an account handles again, its old
                                // slot is removed and the name is re-appended. Accounts a, b, a in
                                // finish order leave [b, a].
                                case "name":
                                    if (!listComments[i].Contains(step.HandlerAccount))
                                    {
                                        listStepName[i].Add(step.HandlerFullName);
                                        listComments[i].Add(step.HandlerAccount); 
                                    }
                                    else
                                    {
                                        int findex = listComments[i].IndexOf(step.HandlerAccount);
                                        listComments[i].RemoveAt(findex);
                                        listStepName[i].RemoveAt(findex);
                                        listStepName[i].Add(step.HandlerFullName);
                                        listComments[i].Add(step.HandlerAccount);
                                    }
                                    break;
                                // Same de-duplication as "name", and the date list is updated at
                                // the same index so the three lists stay aligned.
                                case "namedate":
                                    if (listComments[i].Contains(step.HandlerAccount))
                                    {
                                        int findex = listComments[i].IndexOf(step.HandlerAccount);
                                        listComments[i].RemoveAt(findex);
                                        listStepName[i].RemoveAt(findex);
                                        // The index from listComments is valid for listDate
                                        // because, within one entry, this case always adds to both
                                        // lists together.
                                        listDate[i].RemoveAt(findex);
                                        listDate[i].Add(GetCommentsDateInfoWord(step));
                                        listStepName[i].Add(step.HandlerFullName);
                                        listComments[i].Add(step.HandlerAccount);   
                                    } 
                                    else
                                    {
                                       listStepName[i].Add(step.HandlerFullName);
                                       listComments[i].Add(step.HandlerAccount); 
                                       listDate[i].Add(GetCommentsDateInfoWord(step));
                                    }
                                    break;
                                // Keeps the step's comment text (with consign marker) next to the
                                // name, replacing an earlier entry from the same account.
                                case "contentname":
                                    if (listComments[i].Contains(step.HandlerAccount))
                                    {
                                        int findex = listComments[i].IndexOf(step.HandlerAccount);
                                        listComments[i].RemoveAt(findex);
                                        listStepName[i].RemoveAt(findex);
                                        listStepName[i].Add(step.HandlerFullName);
                                        listComments[i].Add(step.HandlerAccount);
                                        listCComments[i].RemoveAt(findex);
                                        listCComments[i].Add(GetCommentsContentInfoWord(step));
                                    }
                                    else
                                    {
                                        listStepName[i].Add(step.HandlerFullName);
                                        listComments[i].Add(step.HandlerAccount);
                                        listCComments[i].Add(GetCommentsContentInfoWord(step));
                                    }
                                    break;
                                // Combines both cases above: name, date and content are all
                                // replaced together for a repeat account.
                                case "contentnamedate":
                                    if (listComments[i].Contains(step.HandlerAccount))
                                    {
                                        int findex = listComments[i].IndexOf(step.HandlerAccount);
                                        listComments[i].RemoveAt(findex);
                                        listStepName[i].RemoveAt(findex);
                                        listDate[i].RemoveAt(findex);
                                        listCComments[i].RemoveAt(findex);
                                        listDate[i].Add(GetCommentsDateInfoWord(step));
                                        listCComments[i].Add(GetCommentsContentInfoWord(step));
                                        listStepName[i].Add(step.HandlerFullName);
                                        listComments[i].Add(step.HandlerAccount);
                                    }
                                    else
                                    {
                                        listStepName[i].Add(step.HandlerFullName);
                                        listComments[i].Add(step.HandlerAccount);
                                        listDate[i].Add(GetCommentsDateInfoWord(step));
                                        listCComments[i].Add(GetCommentsContentInfoWord(step));
                                    }
                                    break;
                                // No de-duplication here: every matching step adds one full line
                                // with department, name, time and comments.
                                case "all":
                                    listStepName[i].Add(GetUserCommentsInfoWord(step));
                                    listComments[i].Add(step.HandlerAccount);
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                }
            }
            // Renders the entries in their order in strComment, each with its own list index i.
            for (int i = 0; i < arrStepName.Length; i++)
            {
                string str = arrStepName[i];
                char[] splitCharLast = { '_' };
                string[] arrStr = str.Split(splitCharLast);
                if (arrStr.Length == 2)
                {
                    string sname = arrStr[0].ToString();
                    string attr = arrStr[1].ToString();
                    if (attr == "namedate")
                    {
                        // namedate gives two sections, e.g.
                        // "Approve人###A\n\nB$$$Approve日期###d1\n\nd2$$$"; the values are separated
                        // by a blank line.
                        HumanActionInfo += sname + "人###";
                        for (int k = 0; k < listStepName[i].Count; k++)
                        {
                            HumanActionInfo += k == listStepName[i].Count - 1 ? listStepName[i][k] : listStepName[i][k] + "\n" + "\n";
                        }
                        HumanActionInfo += "$$$";
                        HumanActionInfo += sname + "日期###";
                        for (int k = 0; k < listDate[i].Count; k++)
                        {
                            HumanActionInfo += k == listDate[i].Count - 1 ? listDate[i][k] : listDate[i][k] + "\n" + "\n";
                        }
                        HumanActionInfo += "$$$";
                    }
                    else if (attr == "contentnamedate")
                    {
                        // contentnamedate gives three sections: content under the bare node name,
                        // names under "人" and dates under "日期".
                        HumanActionInfo += sname + "###";
                        for (int k = 0; k < listCComments[i].Count; k++)
                        {
                            HumanActionInfo += k == listCComments[i].Count - 1 ? listCComments[i][k] : listCComments[i][k] + "\n" + "\n";
                        }
                        HumanActionInfo += "$$$";
                        HumanActionInfo += sname + "人###";
                        for (int k = 0; k < listStepName[i].Count; k++)
                        {
                            HumanActionInfo += k == listStepName[i].Count - 1 ? listStepName[i][k] : listStepName[i][k] + "\n" + "\n";
                        }
                        HumanActionInfo += "$$$";
                        HumanActionInfo += sname + "日期###";
                        for (int k = 0; k < listDate[i].Count; k++)
                        {
                            HumanActionInfo += k == listDate[i].Count - 1 ? listDate[i][k] : listDate[i][k] + "\n" + "\n";
                        }
                        HumanActionInfo += "$$$";
                    }
                    else if (attr == "contentname")
                    {
                        // contentname gives two sections: content under the bare node name, then
                        // names under "人".
                        HumanActionInfo += sname + "###";
                        for (int k = 0; k < listCComments[i].Count; k++)
                        {
                            HumanActionInfo += k == listCComments[i].Count - 1 ? listCComments[i][k] : listCComments[i][k] + "\n" + "\n";
                        }
                        HumanActionInfo += "$$$";
                        HumanActionInfo += sname + "人###";
                        for (int k = 0; k < listStepName[i].Count; k++)
                        {
                            HumanActionInfo += k == listStepName[i].Count - 1 ? listStepName[i][k] : listStepName[i][k] + "\n" + "\n";
                        }
                        HumanActionInfo += "$$$";
                    }
                    else if (attr == "name")
                    {
                        // name joins with commas instead of blank lines, e.g. "Approve###A,B$$$";
                        // the trailing comma is cut only when there was at least one name.
                        HumanActionInfo += sname + "###";
                        for (int k = 0; k < listStepName[i].Count; k++)
                        {
                            HumanActionInfo += listStepName[i][k]+",";
                        }
                        if (listStepName[i].Count > 0)
                        {
                            HumanActionInfo = HumanActionInfo.Substring(0, HumanActionInfo.Length - 1);
                        }
                        HumanActionInfo += "$$$";
                        
                    }
                    else
                    {
                        // Covers "all" and unknown attributes; an unknown attribute leaves its
                        // lists empty and yields "Approve###$$$".
                        HumanActionInfo += sname + "###";
                        for (int k = 0; k < listStepName[i].Count; k++)
                        {
                            HumanActionInfo += k == listStepName[i].Count - 1 ? listStepName[i][k] : listStepName[i][k] + "\n" + "\n";
                        }
                        HumanActionInfo += "$$$";
                    }
                }
            }
            // Removes one trailing "$$$" so sections are separated but not terminated; if no entry
            // rendered and strAll itself ends in "$$$", that marker is removed instead.
            if (HumanActionInfo.LastIndexOf("$$$")==HumanActionInfo.Length-3)
            {
                HumanActionInfo = HumanActionInfo.Substring(0, HumanActionInfo.Length - 3);
            }
            return HumanActionInfo;
        }

        /// <summary>
        /// 流程文档打印：获取处理日期
        /// </summary>
        private string GetCommentsDateInfoWord(BPMProcStep step)
        {
            // Formats the finish time with the current culture's long-date pattern ("D"), giving a
            // date with no time.
            string strComments = "";
            if (!string.IsNullOrEmpty(step.FinishAt.ToString()))
            {
                strComments = step.FinishAt.ToString("D");
            }
            return strComments;

        }

        /// <summary>
        /// 流程文档打印：获取处理内容
        /// </summary>
        private string GetCommentsContentInfoWord(BPMProcStep step)
        {
            // Returns the comment text, or "" when there is none, followed by "(加签)" when the step
            // belongs to a consign (BelongConsignID not -1).
            string strComments = "";
            if (!string.IsNullOrEmpty(step.Comments))
            {
                strComments = step.Comments;
            }
            if (step.BelongConsignID != -1) strComments += "(加签)";
            return strComments;
        }


        /// <summary>
        /// 流程文档打印：获取办理意见
        /// </summary>
        private string GetUserCommentsInfoWord(BPMProcStep step)
        {
            // Builds one print line of "department--full name--(yyyy-MM-dd HH:mm)", adds "(加签)"
            // for consign steps, then adds the comments after a CRLF when there are any.
            string strComments = "";
            BPMConnection cn = new BPMConnection();
            string strLoginName = string.IsNullOrEmpty(step.AgentAccount) ? (string.IsNullOrEmpty(step.HandlerAccount) ? step.OwnerAccount : step.HandlerAccount) : step.AgentAccount;
            strComments += GetDepartmentName(step) + "--";  //部门名称
            strComments += step.HandlerFullName + "--(";
            if (!string.IsNullOrEmpty(step.FinishAt.ToString()))
            {
                strComments += step.FinishAt.ToString("yyyy-MM-dd HH:mm");
            }
            strComments += ")";
            if (step.BelongConsignID != -1) strComments += "(加签)";
            if (!string.IsNullOrEmpty(step.Comments))
            {
                strComments += "\r\n" + step.Comments;
            }
            return strComments;
        }
        /// <summary>
        /// 办理意见的HTML
        /// </summary>
        private string GetUserCommentsInfoHTML(BPMProcStep step)
        {
            // Builds one comment block. The outer div carries finished, the attribute-encoded
            // handler account and stepID for client script, plus attr-commentCopy='1' when the
            // action is "保存". A header span shows department, person and time, followed by an
            // optional action icon and a hidden comments div.
            string strComments = "";
            string sActComment = "";   //默认办理动作为空，不输出
            string sActName = "";     //默认办理动作说明为空
            string attrTitle = step.SelAction == "保存" ? " attr-commentCopy='1' " : "";

            string strDivSpan = "<div " + attrTitle + " finished='" + step.Finished.ToString().ToLower() + "' handlerAccount='" + System.Web.HttpUtility.HtmlAttributeEncode(step.HandlerAccount) + "' stepID='" + step.StepID + "' class=\"comments\"><span class=\"commentsTop\">";   //将步骤节点和办理人信息，作为参数。
            string sDptName = System.Web.HttpUtility.HtmlEncode(GetDepartmentName(step)) + "--";  //部门名称                       
            strDivSpan += sDptName;  
            if (step.Finished)   //办理完成
            {
                // An overtime step shows the owner's name and time plus "自动同意". A standard of -1
                // means none is set. sActName stays empty here, so no action icon is drawn.
                if (step.StandardMinutesWork > -1     //有标准工作时间
                    && step.UsedMinutesWork > step.StandardMinutesWork) //实际工作时间超过标准工作时间
                {
                    strDivSpan +=  System.Web.HttpUtility.HtmlEncode(step.OwnerFullName) + "--(";
                    if (!string.IsNullOrEmpty(step.FinishAt.ToString()))
                    {
                        strDivSpan +=  step.FinishAt.ToString("yyyy-MM-dd HH:mm") + "自动同意";
                    }      
                }
                else
                { 
                    //获取办理动作，不包括带发送（保存）

                    sActComment = BPMGlobal.StepAction.GetStepActionName(DtHumanStep, step);
                    // Both lookups take DtHumanStep, which is null unless TaskId was positive when
                    // it was first read.
                    sActName = BPMGlobal.StepAction.GetStepActionClass(DtHumanStep, step);


                    strDivSpan += System.Web.HttpUtility.HtmlEncode(step.HandlerFullName) + "--(";
                    if (!string.IsNullOrEmpty(step.FinishAt.ToString()))
                    {
                        strDivSpan += step.FinishAt.ToString("yyyy-MM-dd HH:mm");
                    }
                }
            }
            else
            {
                // For an unfinished step the name shown is the agent's, else the handler's, else
                // the owner's, followed by "处理中...".
                strDivSpan += System.Web.HttpUtility.HtmlEncode(string.IsNullOrEmpty(step.AgentFullName) ? (string.IsNullOrEmpty(step.HandlerFullName) ? step.OwnerFullName : step.HandlerFullName) : step.AgentFullName) + "--(";
                if (!string.IsNullOrEmpty(step.FinishAt.ToString()))
                {
                    strDivSpan +=  "处理中...";
                }
            }
            strDivSpan += ") ";
            // Consign steps get a marker. When companyID is 2, the first step of the same task
            // whose RisedConsignID equals this BelongConsignID is read. "委托" in its Comments gives
            // "(委托)"; any other result or any exception gives "(加签)".
            if (step.BelongConsignID != -1)
            {
                if (companyID == 2)
                {
                    try
                    {
                        DataTable dt = new DataTable();
                        // Task and consign ids are bound as parameters; only the configured
                        // database-name prefix is concatenated into the statement.
                        string sql = "SELECT TOP 1 Comments FROM " + BPMDBSetting.DBNameSql + "BPMInstProcSteps With(NOLOCK) WHERE TaskID=@TaskID AND RisedConsignID=@RisedConsignID";
                        ParameterList param = new ParameterList();
                        param.addParameter("@TaskID", SqlDbType.Int, 0, step.TaskID);
                        param.addParameter("@RisedConsignID", SqlDbType.Int, 0, step.BelongConsignID);

                        BelleRia.DataSource.Query(sql, param, dt);
                        if (dt != null && dt.Rows.Count > 0 && dt.Rows[0]["Comments"].ToString().Contains("委托"))
                        {
                            strDivSpan += "(委托)";
                        }
                        else
                        {
                            strDivSpan += "(加签)";
                        }
                    }
                    catch
                    {
                        strDivSpan += "(加签)";
                    }
                }
                else
                {
                    strDivSpan += "(加签)";
                }
            }


            strDivSpan += "</span>";

            //办理动作
            if (!string.IsNullOrEmpty(sActName) && !"sa".Equals(step.HandlerAccount) && !string.IsNullOrEmpty(step.SelAction))
            {
                // The icon appears only when an action class was found, the handler is not "sa"
                // and an action was chosen; the class, title and action values are inserted
                // unencoded.
                strDivSpan += "<span class=\"StepActionIcon " + sActName + "\" title=\"" + sActComment + "\" action=\"" + step.SelAction + "\" >&nbsp;</span>";
            }


            //办理意见

            if (!string.IsNullOrEmpty(step.Comments))
            {
                // The toggle and the hidden div share the step id, e.g. StepID 57 gives
                // "imgstep_57" and "stepcomments_57" for showstepcomments.
                strDivSpan += "<span>&nbsp;<span class='StepcommentOption' id=\"imgstep_" + step.StepID + "\" title=\"显示意见\" onclick=\"showstepcomments('imgstep_" + step.StepID + "','stepcomments_" + step.StepID + "');\">&nbsp;</span></span>";
                strDivSpan += "<div id=\"stepcomments_" + step.StepID + "\" class=\"divHide\">";
                // Encoding comes before the newline replacement; reversing the order would escape
                // the inserted <br/> tags.
                strDivSpan += System.Web.HttpUtility.HtmlEncode(step.Comments).Replace("\r\n", "<br/>");
                strDivSpan += "</div>";
            }

            
            strDivSpan += "</div>";
            strComments += strDivSpan;
            return strComments;
        }

        /// <summary>
        /// Same block as the single-argument variant, except that the department text follows the
        /// sign control's FontType and the comment div takes its FontColor.
        /// </summary>
        private string GetUserCommentsInfoHTML(BPMProcStep step, PrideNexControl.XObteLixSign c)
        {
            string strComments = "";
            string sActComment = "";   //默认办理动作为空，不输出
            string sActName = "";     //默认办理动作说明为空
            string attrTitle = step.SelAction == "保存" ? " attr-commentCopy='1' " : "";


            string strDivSpan = "<div " + attrTitle + " finished='" + step.Finished.ToString().ToLower() + "' handlerAccount='" + System.Web.HttpUtility.HtmlAttributeEncode(step.HandlerAccount) + "' stepID='" + step.StepID + "' class=\"comments\"><span class=\"commentsTop\">";   //将步骤节点和办理人信息，作为参数。

            string sDptName = GetDepartmentName(step);  //部门名称
            try
            {
                // Full keeps only the last "->" segment, so "Head->Sales->East" becomes "East--".
                // Short drops the department entirely. Any other type, or an exception, keeps the
                // whole path plus "--".
                if (c.FontType == PrideNexControl.XObteLixSign.FontTypeEnum.Full)
                {
                    if (sDptName.LastIndexOf("->") > -1)
                    {
                        sDptName = sDptName.Substring(sDptName.LastIndexOf("->") + 2, (sDptName.Length - (sDptName.LastIndexOf("->") + 2)));
                    }
                    sDptName += "--";
                }
                else if (c.FontType == PrideNexControl.XObteLixSign.FontTypeEnum.Short)
                {
                    sDptName = "";
                }
                else
                {
                    sDptName += "--";
                }
            }
            catch
            {
                sDptName += "--";
            }


            // Encoding is applied after trimming, so the "->" search works on the raw department
            // name.
            strDivSpan += System.Web.HttpUtility.HtmlEncode(sDptName);  
            if (step.Finished)   //办理完成
            {
                if (step.StandardMinutesWork > -1     //有标准工作时间
                    && step.UsedMinutesWork > step.StandardMinutesWork) //实际工作时间超过标准工作时间
                {
                    strDivSpan += System.Web.HttpUtility.HtmlEncode(step.OwnerFullName) + "--(";
                    if (!string.IsNullOrEmpty(step.FinishAt.ToString()))
                    {
                        strDivSpan += step.FinishAt.ToString("yyyy-MM-dd HH:mm") + "自动同意";
                    }
                }
                else
                {
                    //获取办理动作，不包括带发送（保存）

                    sActComment = BPMGlobal.StepAction.GetStepActionName(DtHumanStep, step);
                    sActName = BPMGlobal.StepAction.GetStepActionClass(DtHumanStep, step);


                    strDivSpan += System.Web.HttpUtility.HtmlEncode(step.HandlerFullName) + "--(";
                    if (!string.IsNullOrEmpty(step.FinishAt.ToString()))
                    {
                        strDivSpan += step.FinishAt.ToString("yyyy-MM-dd HH:mm");
                    }
                }
            }
            else
            {
                strDivSpan += System.Web.HttpUtility.HtmlEncode(string.IsNullOrEmpty(step.AgentFullName) ? (string.IsNullOrEmpty(step.HandlerFullName) ? step.OwnerFullName : step.HandlerFullName) : step.AgentFullName) + "--(";
                if (!string.IsNullOrEmpty(step.FinishAt.ToString()))
                {
                    strDivSpan += "处理中...";
                }
            }
            strDivSpan += ") ";
            if (step.BelongConsignID != -1)
            {
                if (companyID == 2)
                {
                    try
                    {
                        DataTable dt = new DataTable();
                        string sql = "SELECT TOP 1 Comments FROM " + BPMDBSetting.DBNameSql + "BPMInstProcSteps With(NOLOCK) WHERE TaskID=@TaskID AND RisedConsignID=@RisedConsignID";
                        ParameterList param = new ParameterList();
                        param.addParameter("@TaskID", SqlDbType.Int, 0, step.TaskID);
                        param.addParameter("@RisedConsignID", SqlDbType.Int, 0, step.BelongConsignID);

                        BelleRia.DataSource.Query(sql, param, dt);
                        if (dt != null && dt.Rows.Count > 0 && dt.Rows[0]["Comments"].ToString().Contains("委托"))
                        {
                            strDivSpan += "(委托)";
                        }
                        else
                        {
                            strDivSpan += "(加签)";
                        }
                    }
                    catch
                    {
                        strDivSpan += "(加签)";
                    }
                }
                else
                {
                    strDivSpan += "(加签)";
                }
            }


            strDivSpan += "</span>";

            //办理动作
            if (!string.IsNullOrEmpty(sActName) && !"sa".Equals(step.HandlerAccount) && !string.IsNullOrEmpty(step.SelAction))
            {
                strDivSpan += "<span class=\"StepActionIcon " + sActName + "\" title=\"" + sActComment + "\" action=\"" + step.SelAction + "\" >&nbsp;</span>";
            }


            //办理意见

            if (!string.IsNullOrEmpty(step.Comments))
            {
                string strColor = "";
                try
                {
                    // ColorTranslator.ToHtml returns "" for an empty color, which leaves the div
                    // unstyled; named colors give names such as "Red", others "#RRGGBB".
                    strColor = string.IsNullOrEmpty(System.Drawing.ColorTranslator.ToHtml(c.FontColor)) ? "" : "style=\"color: " + System.Drawing.ColorTranslator.ToHtml(c.FontColor) + ";\"";
                }
                catch
                {
                    strColor = "";
                }

                strDivSpan += "<span>&nbsp;<span class='StepcommentOption' id=\"imgstep_" + step.StepID + "\" title=\"显示意见\" onclick=\"showstepcomments('imgstep_" + step.StepID + "','stepcomments_" + step.StepID + "');\">&nbsp;</span></span>";
                // The inline style goes only on the hidden comments div, so only the comment text
                // takes the sign's color.
                strDivSpan += "<div id=\"stepcomments_" + step.StepID + "\" class=\"divHide\" " + strColor + ">";
                strDivSpan += System.Web.HttpUtility.HtmlEncode(step.Comments).Replace("\r\n", "<br/>");
                strDivSpan += "</div>";
            }



            strDivSpan += "</div>";
            strComments += strDivSpan;
            return strComments;
        }

        /// <summary>
        /// The account is chosen in the order handler, then agent, then owner. The consign owner,
        /// step id, position and finish time are passed so the department can be resolved as of
        /// that step.
        /// </summary>
        private string GetDepartmentName(BPMProcStep step)
        {
            string strAccount = "";
            strAccount = string.IsNullOrEmpty(step.HandlerAccount) ? (string.IsNullOrEmpty(step.AgentAccount) ? step.OwnerAccount : step.AgentAccount) : step.HandlerAccount;
            return BPMUserDepartmentManager.GetHistoryDepartmentName(strAccount, step.ConsignOwnerAccount, step.StepID, step.OwnerPositionID, step.FinishAt);

        }
        /// <summary>
        /// Returns "" for the sysTaskOpt node (compared through NameCompare.EquName); otherwise the
        /// node name, or "Node\SubNode" when there is a sub-node. Callers test only whether it is
        /// empty.
        /// </summary>
        private string GetNodeNameHTML(BPMProcStep step)
        {
            if (BPM.NameCompare.EquName(step.NodeName, "sysTaskOpt"))
                return "";

            string stepshow = string.Empty;
            if (string.IsNullOrEmpty(step.SubNodeName))
                stepshow = step.NodeName;
            else
                stepshow = step.NodeName + "\\" + step.SubNodeName;


            return stepshow;
        }


        /// <summary>
        /// 获取已办理过的步骤
        /// </summary>
        public string GetDoneStepStr(int taskID)
        {
            // A task id of 0 returns "" without a query; otherwise distinct node names of finished
            // human steps are each followed by "$", e.g. "Approve$Start$".
            if (taskID != 0)
            {
                string sql = "select distinct NodeName from BPMInstProcSteps where TaskID=@TaskID and HumanStep=1 and FinishAt is not null ";
                ParameterList param = new ParameterList();
                param.addParameter("@TaskID", SqlDbType.Int, 0, taskID);
                DataTable dt = new DataTable();
                // This query uses its own SqlConnection built from the HandleMinoFenOA connection
                // string, and its table name has no database prefix, unlike the consign lookup
                // above.
                BelleRia.DataSource.Query(new SqlConnection(Obtelix.Interface.HandleMinoFenOA.BPMConnectionString), sql, param, dt);
                StringBuilder sbStepName = new StringBuilder();
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        sbStepName.Append(dt.Rows[i]["NodeName"]);
                        sbStepName.Append("$");
                    }
                }
                return sbStepName.ToString();
            }
            else
            {
                return "";
            }

        }
    }
}
