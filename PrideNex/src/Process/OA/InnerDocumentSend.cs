/*
 * This code hooks an internal document approval workflow. On a 'post' it may assign the document
 * number, and on a 'process' step whose StepFlag is 2 it asks an external data service to build
 * the document's related user groups. Both paths first load the task's Office_InnerDocument row
 * through GetByTaskID and stop with a message unless exactly one row exists. UpdateDocNumeber maps
 * the document kind to a role code, gets a number from PublicFuction.ConfirmRoleCode and writes it
 * into DocNumeber. ResultEntity is the result/message shape that the meeting handler deserializes
 * from service replies.
 */
using System;
using System.Collections;
using System.Data;
using System.Linq;
using System.Xml;
using BelleRia;
using BelleRia.BPMWorkFlow;
using Obtelix.Interface;
using BelleRia.Base;
using BelleRia.Ado;

namespace PrideNex.Process.OA
{
    /// <summary>
    /// 发文流程，审批完成后，生成一条发文公告记录
    /// </summary>
    public class InnerDocumentSend : BelleRia.BPMWorkFlow.CustomBPMHandler
    {

        public InnerDocumentSend()
        {
            this.processName = "项目呈批表(发)";
        }

        public InnerDocumentSend(int taskid)
            : base(taskid)
        {
            this.processName = "项目呈批表(发)";
        }
        /// <summary>
        /// Unlike the other two constructors, this one keeps the processName handed to the base.
        /// </summary>
        public InnerDocumentSend(int taskid, string processName)
            : base(taskid, processName)
        {
        }

        
        public override string DoCustomBusiness(string TaskID, string StepID, string Method, string IsFinished, System.Xml.XmlDocument doc, string isSaved)
        {
            // Method is compared in lower case, so 'POST' and 'post' behave the same; any other
            // method returns an empty string without reading the row.
            if ("post".Equals(Method.ToLower()) || "process".Equals(Method.ToLower()))
            {
                DataTable dt = GetByTaskID();
                DataRow dr = null;
                // Zero rows and several rows both produce the error message returned to the
                // workflow, not an exception.
                if (dt != null && dt.Rows.Count == 1)
                {
                    dr = dt.Rows[0];
                }
                else
                {
                    return "更新数据失败，找不到对应的流程信息。";
                }

                if ("post".Equals(Method.ToLower()))
                {
                    // Numbering runs only when the stored row's IsContentAutoLoad equals 1.
                    bool isContentAutoLoad = PublicFuction.CNullToInt(dr["IsContentAutoLoad"])==1;
                    if (isContentAutoLoad)
                    {                        
                        //自动为发文编号赋值  市公司级发文编码：XXXX年第xxx号市公司级发文 “XXXX”为年份；“xxx”为一年内连续发文号
                        ReturnCode rc = UpdateDocNumeber(PublicFuction.CNullToStr(dr["DocumentKind"]));
                        if (rc.Code < 0)
                        {
                            // A failed number update returns the ReturnCode summary as the step's
                            // message.
                            return rc.Summary;
                        }
                    }
                }
                else 
                {
                    // StepFlag is read from the submitted form XML, not from the stored row, and
                    // only the value 2 triggers the service call.
                    XmlNode stepFlagNode = doc.SelectSingleNode("XForm/FormData/Office_InnerDocument/StepFlag");
                    if (stepFlagNode != null && PublicFuction.CNullToInt64(stepFlagNode.InnerText) == 2)
                    {
                        //调用新的生成关联用户组的方法
                        V9DataInterface dataInterface = new V9DataInterface();
                        Hashtable param1 = GetParams(dr);
                        string result1 = dataInterface.Submit("OA_generateDocumentRelateUser", param1);
                    }
                }

                return "";
            }
            else
            {
                return "";
            }
        }

        ///公文文号
        public ReturnCode UpdateDocNumeber(string documentKind)
        {
            //市公司级发文编码：XXXX年第xxx号市公司级发文 “XXXX”为年份；“xxx”为一年内连续发文号 如：2017年第001号市公司级发文；
            string roleCode = "10092005";
            // Any kind not listed here, including null or empty, keeps the default role code; for
            // example '工程' selects 10092009.
            switch (documentKind)
            {
                case "行人":
                    roleCode = "10092006";
                    break;
                case "工会":
                    roleCode = "10092007";
                    break;
                case "品质":
                    roleCode = "10092008";
                    break;
                case "工程":
                    roleCode = "10092009";
                    break;
                case "例会":
                    roleCode = "10092010";
                    break;
                case "酒管":
                    roleCode = "10092011";
                    break;
                case "商运":
                    roleCode = "10092012";
                    break;
                case "财":
                    roleCode = "10092013";
                    break;
                case "团":
                    roleCode = "10092014";
                    break;
            }
            // The code returned by ConfirmRoleCode gets the 号 suffix and overwrites DocNumeber on
            // this task's row; the ReturnCode from Execute goes back to the caller.
            string sql = " update Office_InnerDocument set DocNumeber='" + PublicFuction.ConfirmRoleCode(roleCode,"","","") + "号' where TaskID=" + base.TaskID;
            return DataSource.Execute(sql, null);
        }

        private DataTable GetByTaskID()
        {
            string sql = "select a.* from Office_InnerDocument a where TaskID=" + base.TaskID;
            DataTable dt = new DataTable();
            // Callers judge success by the row count of the returned table, not by this
            // ReturnCode.
            ReturnCode rc = DataSource.Query(sql, null, dt);
            return dt;
        }

        private Hashtable GetParams(DataRow dr)
        {
            // The delivery ID columns are passed on as the stored strings, docID is the row's ID,
            // and userId is the static SystemUsers.UserID.
            Hashtable hashTable = new Hashtable()
            {
                {"docID", PublicFuction.CNullToInt64(dr["ID"])},
                {"mainDeliveryIDs", PublicFuction.CNullToStr(dr["MainDeliveryID"])},
                {"carbonCopyIDs", PublicFuction.CNullToStr(dr["CarbonCopyID"])},
                {"insideDeliveryIDs", PublicFuction.CNullToStr(dr["InsideDeliveryID"])},
                {"userId",SystemUsers.UserID}
            };

            return hashTable;
        }


    }

    /// <summary>
    /// Holds one item of a JSON service reply; JSON.NET fills result and message by name.
    /// </summary>
    public class ResultEntity
    {
        private bool _result;
        private string _message;

        public bool result
        {
            get { return _result; }
            set { _result = value; }
        }

        public string message
        {
            get { return _message; }
            set { _message = value; }
        }

    }
}
