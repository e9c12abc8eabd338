/*
 * Handles to-do tasks that come from outside the workflow engine. The entity classes hold task
 * data, and NSTaskEntity works out display values from its stored fields each time they are read.
 * ThirdSystemTaskCollection builds parameterised INSERT and UPDATE statements against
 * ThirdSystemTasks from a Hashtable's key/value pairs. AddThirdSystemTask checks system parameters
 * and then pulls pending items from the customer-complaint interface and from ThirdSystemTasks
 * through GetTaskLists. It appends them to the collection it is given and returns that same
 * collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;

using BPM;
using BPM.Client;
using System.Data;
using BelleRia;
using System.Web.Services;
using XFormDesigner.Framework;
using BelleRia.BPMWorkFlow;
using System.Collections;
using BelleRia.Ado;
using BelleRia.Base;

namespace PrideNex.Client
{
    /// <summary>
    /// 移动审批应用到的流程名
    /// </summary>
    public class MobileProcessNameEntity
    {
        private string p;

        public string ProcessName
        {
            get { return p; }
            set { p = value; }
        }
    }


    /// <summary>
    /// 一个待办任务对象
    /// </summary>
    public class NSTaskEntity : BelleRia.Base.NSEntityBase
    {
        #region 成员变量
        /// <summary>
        /// Backing field for OwnerDepartmentName. The getter recomputes it from
        /// DepartmentAncestorName on every read, so a value assigned through the setter is replaced
        /// the next time the property is read.
        /// </summary>
        private string _ownerDepartmentName;
        private int _TaskID;
        private int _StepID;
        private string _ProcessName;
        private string _OwnerPosition;
        private string _OwnerAccount;
        private DateTime _CreateAt;
        private string _Description;
        private DateTime _FinishAt;
        private string _State;
        private string _AgentAccount;
        private string _serialNum;
        private string _OptUser;
        private DateTime _OptAt;
        private string _OptMemo;
        private int _FormDataSetID;
        private int _UrgentLevel;
        private string _OwnerUserName;
        private string _departmentAncestorName;
        private string _taskSource;
        private string _dealUrl;
        #endregion

        #region 构造函数
        /// <summary>
        /// 初始化一个TaskEntity对象
        /// </summary>
        public NSTaskEntity()
            : base()
        {
        }
        #endregion

        public int TaskID
        {
            get { return _TaskID; }
            set { _TaskID = value; }
        }

        public int StepID
        {
            get { return _StepID; }
            set { _StepID = value; }
        }

        public string ProcessName
        {
            get { return _ProcessName; }
            set { _ProcessName = value; }
        }

        public string OwnerPosition
        {
            get { return _OwnerPosition; }
            set { _OwnerPosition = value; }
        }

        public string OwnerAccount
        {
            get { return _OwnerAccount; }
            set { _OwnerAccount = value; }
        }

        public DateTime CreateAt
        {
            get { return _CreateAt; }
            set { _CreateAt = value; }
        }
        /// <summary>
        /// Computed from CreateAt on each read; nothing is stored.
        /// </summary>
        public string CreateAtDisplayStr
        {
            get
            {
                return BelleRia.Base.DateTimeExtend.ToFriendlyString(CreateAt);
            }
        }

        public string Description
        {
            get { return _Description; }
            set { _Description = value; }
        }

        public DateTime FinishAt
        {
            get { return _FinishAt; }
            set { _FinishAt = value; }
        }
        public string FinishAtDisplayStr
        {
            get
            {
                return BelleRia.Base.DateTimeExtend.ToFriendlyString(FinishAt);
            }
        }

        public string State
        {
            get { return _State; }
            set { _State = value; }
        }

        public string AgentAccount
        {
            get { return _AgentAccount; }
            set { _AgentAccount = value; }
        }

        public string SerialNum
        {
            get { return _serialNum; }
            set { _serialNum = value; }
        }

        public string OptUser
        {
            get { return _OptUser; }
            set { _OptUser = value; }
        }

        public DateTime OptAt
        {
            get { return _OptAt; }
            set { _OptAt = value; }
        }

        public string OptMemo
        {
            get { return _OptMemo; }
            set { _OptMemo = value; }
        }

        public int FormDataSetID
        {
            get { return _FormDataSetID; }
            set { _FormDataSetID = value; }
        }

        public int UrgentLevel
        {
            get { return _UrgentLevel; }
            set { _UrgentLevel = value; }
        }

        public string OwnerUserName
        {
            get { return _OwnerUserName; }
            set { _OwnerUserName = value; }
        }
        
        /// <summary>
        /// Read-only alias that returns OwnerUserName unchanged.
        /// </summary>
        public string OwnerDisplayName
        {
            get
            {
                return OwnerUserName;
            }
        }
        /// <summary>
        /// Read-only alias of TaskID that differs only in letter case.
        /// </summary>
        public int TaskId
        {
            get { return this.TaskID; }
        }
        /// <summary>
        /// CreateAtStr goes through ToDateTimeString, while FinishAtStr below uses ToDateString, so
        /// the two values are formatted by different helpers.
        /// </summary>
        public string CreateAtStr
        {
            get
            {
                return BelleRia.Base.DateTimeExtend.ToDateTimeString(this.CreateAt);
            }
        }
        public string FinishAtStr
        {
            get
            {
                return BelleRia.Base.DateTimeExtend.ToDateString(this.FinishAt);
            }
        }
        /// <summary>
        /// The State code is mapped to a name on each read; no name is stored.
        /// </summary>
        public string StateName
        {
            get { return BelleRia.BPMWorkFlow.BPMUtility.GetTaskStateName(this.State); }
        }
        public string DepartmentAncestorName
        {
            get { return _departmentAncestorName; }
            set { _departmentAncestorName = value; }
        }
        /// <summary>
        /// 办理人的主属文件夹（一级或二级）名称
        /// </summary>
        public string OwnerDepartmentName
        {
            get
            {
                // A null or empty ancestor path yields an empty string, not null.
                if (string.IsNullOrEmpty(this.DepartmentAncestorName))
                {
                    _ownerDepartmentName = "";
                }
                else
                {
                    string dot = "";
                    // ">" is checked first, so it wins as the separator even when "--" also
                    // appears. The result is the text before the first separator, for example
                    // "Sales>East" gives "Sales" and "Sales--Branch" gives "Sales".
                    if (this.DepartmentAncestorName.IndexOf(">") > -1)
                    {
                        dot = ">";
                    }
                    else if (this.DepartmentAncestorName.IndexOf("--") > -1)
                    {
                        dot = "--";
                    }
                    if (!string.IsNullOrEmpty(dot))
                    {
                        _ownerDepartmentName = this.DepartmentAncestorName.Substring(0, this.DepartmentAncestorName.IndexOf(dot));
                        // Only one trailing "-" is removed. For example, "Head Office->Branch" is
                        // cut at ">" to "Head Office-" and becomes "Head Office".
                        if (_ownerDepartmentName.EndsWith("-"))
                        {
                            //去除NC系统部门名称的"--分支机构"后缀
                            _ownerDepartmentName = _ownerDepartmentName.Remove(_ownerDepartmentName.Length - 1);
                        }
                    }
                    else
                    {
                        // With neither separator present, the whole ancestor path is used.
                        _ownerDepartmentName = DepartmentAncestorName;
                    }
                }
                return _ownerDepartmentName;
            }
            set
            {
                _ownerDepartmentName = value;
            }
        }

        /// <summary>
        /// NC系统调用进来的任务的标记
        /// </summary>
        public string Token
        {
            get
            {
                // Regenerated from TaskID on every read, so it changes whenever TaskID changes.
                return XFormDesigner.Framework.SecurityHelper.GenToken(this.TaskID.ToString());
            }
        }

        /// <summary>
        /// 第三方系统待办的来源系统
        /// </summary>
        public string TaskSource
        {
            get { return _taskSource; }
            set { _taskSource = value; }
        }

        /// <summary>
        /// 处理链接URL
        /// </summary>
        public string DealUrl
        {
            get { return _dealUrl; }
            set { _dealUrl = value; }
        }
    }

    /// <summary>
    /// 第三方工作流接口类
    /// </summary>
    public class ThirdSystemTaskCollection
    {
        /// <summary>
        /// 插入第三方待办数据
        /// </summary>
        public ReturnCode AddTask(Hashtable ht)
        {
            // Each Hashtable entry becomes a bracket-quoted column and a VarChar parameter named
            // @p0, @p1 and so on. Both lists are appended in the same enumeration step, so columns
            // and values stay aligned even though Hashtable order is not fixed.
            string strSql = string.Empty;
            StringBuilder strSqlLeft = new StringBuilder();
            StringBuilder strSqlRight = new StringBuilder();
            ParameterList parList = new ParameterList();
            int parIndex = 0;
            System.Collections.IDictionaryEnumerator iDictEnum = ht.GetEnumerator();

            while (iDictEnum.MoveNext())
            {
                string parName = "@p" + parIndex++;
                // ToString is called on every value, so a null value throws here.
                string value = iDictEnum.Value.ToString();
                strSqlLeft.Append(QuoteColumnName(iDictEnum.Key.ToString()) + ",");
                strSqlRight.Append(parName + ",");
                // Math.Max gives an empty string a declared size of 1 instead of 0.
                parList.addParameter(parName, System.Data.SqlDbType.VarChar, Math.Max(value.Length, 1), value);
            }
            // Substring removes the trailing comma of each list. An empty Hashtable makes the
            // length -1 and throws ArgumentOutOfRangeException. For example, {Title:"x",
            // Status:"0"} can give "Insert into ThirdSystemTasks ([Title],[Status])
            // Values(@p0,@p1)".
            strSql = "Insert into ThirdSystemTasks (" + strSqlLeft.ToString().Substring(0, strSqlLeft.ToString().Length - 1) + ") Values(" + strSqlRight.ToString().Substring(0, strSqlRight.ToString().Length - 1) + ")";

            return DataSource.Execute(strSql, parList);
        }

        private static string QuoteColumnName(string name)
        {
            // Closing brackets inside the name are doubled so the name stays one bracketed
            // identifier, for example "a]b" becomes "[a]]b]".
            return "[" + name.Replace("]", "]]") + "]";
        }

        /// <summary>
        /// 更新第三方系统的待办
        /// </summary>
        public ReturnCode UpdateTasks(Hashtable ht, long MessageID)
        {
            string strSql = string.Empty;
            StringBuilder strSb = new StringBuilder();
            ParameterList parList = new ParameterList();
            int parIndex = 0;
            System.Collections.IDictionaryEnumerator iDictEnum = ht.GetEnumerator();

            while (iDictEnum.MoveNext())
            {
                strSb.Append("\n " + QuoteColumnName(iDictEnum.Key.ToString()) + "=");
                // A blank or whitespace-only value writes SQL Null instead of a parameter.
                // parIndex only advances for non-blank values, so {A:"1", B:"  "} gives
                // "[A]=@p0,[B]=Null".
                if (!iDictEnum.Value.ToString().Trim().Equals(""))
                {
                    string parName = "@p" + parIndex++;
                    string value = iDictEnum.Value.ToString();
                    strSb.Append(parName + ",");
                    parList.addParameter(parName, System.Data.SqlDbType.VarChar, Math.Max(value.Length, 1), value);
                }
                else
                {
                    strSb.Append("Null,");
                }
            }
            // The same comma trimming applies as in AddTask, so an empty Hashtable throws here.
            strSql = "Update ThirdSystemTasks set " + strSb.ToString().Substring(0, strSb.ToString().Length - 1) + " where MessageID=" + MessageID;
            // The update and the delete of the System_TimeMessage row with the same ID are sent as
            // one batch in a single Execute call.
            strSql += "; delete System_TimeMessage where ID=" + MessageID;     //处理完成后删除
            return DataSource.Execute(strSql, parList);
        }

        /// <summary>
        /// 查询当前用户的第三方系统传递的待办
        /// </summary>
        public DataTable GetTaskLists(string Account)
        {

            DataTable dt = new DataTable();
            // Only rows whose Status is 0 are returned for the account.
            string strSql = "select * from  ThirdSystemTasks where DealAccount=@Account and Status=0";
            ParameterList parList = new ParameterList();
            parList.addParameter("@Account", System.Data.SqlDbType.VarChar, 200, PublicFuction.CNullToStr(Account));

            DataSource.Query(strSql, parList, dt);
            return dt;
            
        }

        /// <summary>
        /// 将第三方待办加入待办集合
        /// </summary>
        public NSBPMTaskListCollection AddThirdSystemTask(NSBPMTaskListCollection mytasklistNew)
        {
            #region 加载客户投诉模块的待办任务
            // Both the system parameter check and the current user's menu right must pass before
            // the complaint interface is called.
            if (new SystemParamValue().getParamValue("90100900", "1") == "1"
                && new SystemMenu().IsMenuRightByUserID(SystemUsers.UserID, "6027"))
            {
                System.Collections.Generic.List<Obtelix.Interface.CloudCustomerPlatform.InterfaceHelper.DataItem> dt = new System.Collections.Generic.List<Obtelix.Interface.CloudCustomerPlatform.InterfaceHelper.DataItem>();
                dt = new Obtelix.Interface.CloudCustomerPlatform.InterfaceHelper().GetWaitTaskList();
                for (int i = 0; i < dt.Count; i++)
                {
                    NSBPMTaskListItem mytask = new NSBPMTaskListItem();
                    mytask.CreateAt = Convert.ToDateTime(dt[i].beginTime);
                    mytask.ReceiveAt = Convert.ToDateTime(dt[i].beginTime);

                    mytask.Description = dt[i].Title;
                    mytask.StepName = dt[i].curNodeName;
                    mytask.OwnerPosition = dt[i].createUser;

                    mytask.AgentAccount = "";
                    // Every imported item gets the same TaskID, so these items cannot be told
                    // apart by TaskID.
                    mytask.TaskID = 1;   //1随机数，不要影响阅批程序
                    mytask.ProcessName = dt[i].workType;
                    mytask.SerialNum = "";
                    // A warningType above 2 maps to urgency 2, and anything else maps to 1. For
                    // example, "3" gives 2 and "2" gives 1.
                    mytask.Extend.UrgentLevel = PublicFuction.CNullToInt(dt[i].warningType) > 2 ? 2 : 1;
                    mytask.Extend.TaskSource = "客诉工单";
                    // The interface's dealUrl is URL-encoded into the reurl query value of the
                    // menu proxy link.
                    mytask.Extend.DealUrl = "/MainUI/MenuProxy.aspx?SystemFlag=CloudCustomer&reurl=" + System.Web.HttpUtility.UrlEncode(dt[i].dealUrl);
                    mytasklistNew.InterAdd(mytask);
                }
            }
            #endregion

            #region 其它自行开发的一些第三方系统
            // This source is checked on its own, independent of the complaint block, so both
            // sources can add items in the same call.
            if (new SystemParamValue().getParamValue("30320002", "5") == "1") //加载新优易进来的待办
            {
                DataTable dt = GetTaskLists(SystemUsers.Account);

                foreach (DataRow dr in dt.Rows)
                {
                    NSBPMTaskListItem mytask = new NSBPMTaskListItem();
                    mytask.CreateAt = Convert.ToDateTime(PublicFuction.CNullToStr(dr["CreateTime"]));
                    mytask.ReceiveAt = Convert.ToDateTime(PublicFuction.CNullToStr(dr["CreateTime"]));

                    mytask.Description = PublicFuction.CNullToStr(dr["Title"]);
                    mytask.StepName = PublicFuction.CNullToStr(dr["CurStep"]);
                    mytask.OwnerPosition = PublicFuction.CNullToStr(dr["CreateUser"]);

                    mytask.AgentAccount = "";
                    mytask.TaskID = 1;
                    mytask.ProcessName = PublicFuction.CNullToStr(dr["ProcessName"]);
                    mytask.SerialNum = PublicFuction.CNullToStr(dr["SerialNum"]);
                    // Unlike the complaint source, the stored urgency is copied without being
                    // mapped.
                    mytask.Extend.UrgentLevel = PublicFuction.CNullToInt(dr["UrgentLevel"]);
                    mytask.Extend.TaskSource = "NC";
                    mytask.Extend.DealUrl = PublicFuction.CNullToStr(dr["DealUrl"]);
                    mytasklistNew.InterAdd(mytask);
                }
            }
            #endregion
            // The same instance that was passed in is returned, with the new items added to it.
            return mytasklistNew;
        }
    }
}
