/*
 * When a workflow task finishes, this code reads the task's form row and passes it to
 * Document.Send, which creates a released-document record. The form row comes from a table in a
 * database whose name is read from a system parameter. Before the call, the row's columns are
 * mapped into a Hashtable and the recipient accounts are resolved to user ID lists.
 * DoCustomBusiness is the workflow hook: it calls DoRelease and turns a false result or any
 * exception into an NSBPMException carrying the message. DoRelease reports failure through its
 * bool result and out message rather than by throwing, and BeforeStepApproved returns true for
 * every step.
 */
using System;
using System.Collections;
using System.Data;
using System.Xml;
using BelleRia;
using BelleRia.Base;
using BelleRia.Ado;
using BelleRia.BPMWorkFlow;
using AdministrationLib.Document;

namespace PrideNex.Process.OA
{
    /// <summary>
    /// 发文（签报）流程，审批完成后，生成一条发文公告记录
    /// </summary>
    public class DocumentRelease : CustomBPMHandler
    {
        public DocumentRelease()
        {
            this.processName = "发文审批流程-城市公司";
        }

        public DocumentRelease(int taskid)
            : base(taskid)
        {
            this.processName = "发文审批流程-城市公司";
        }
        public DocumentRelease(int taskid, string processName)
            : base(taskid, processName)
        {
            processName = "发文审批流程-城市公司";
        }

        public override string DoCustomBusiness(string TaskID, string StepID, string Method, string IsFinished, XmlDocument doc, string isSaved)
        {
            // Only a finished task creates the record; intermediate steps and saves return an
            // empty string without touching the database.
            if (IsFinished == "1")
            {
                try
                {
                    string msg = "";
                    bool result = DoRelease(out msg);
                    if (!result)
                    {                        
                        // This NSBPMException is caught just below and rewrapped, so the caller
                        // sees one NSBPMException with the same message whichever way the failure
                        // arose.
                        throw new NSBPMException(msg);
                    }
                }
                catch (Exception ex)
                {
                    throw new NSBPMException(ex.Message);
                }
            }
            return "";
        }

        public override bool BeforeStepApproved(bool isBatchApproved, string Method, System.Xml.XmlDocument doc)
        {
            return true;
        }
                
        public bool DoRelease(out string msg)
        {
            string Sql = string.Empty;
            string hrDBName = string.Empty;
            // hrDBName is a database name from system parameters and is placed in front of
            // .[dbo]., so the form table is read from that database.
            hrDBName = new SystemParamValue().getParamValue("100801", "2");
            msg = "操作成功";
            Sql = "SELECT TOP 1 [TaskID],[Number],[Title],[DraftPerson],[DraftAccount],[Department],[DepartmentFullName],[CreateDate],[主题],[紧急程度],[主送人_Account],[主送人],[主送部门_ID],[主送部门],[抄送人_Account],[抄送人],[抄送部门_ID],[抄送部门],[来源],[分类],[发文单位_ID],[发文单位],[有效期],[附件],[公文内容] " +
                      " FROM " + hrDBName + ".[dbo].[BPM_ELRALOR_发文审批流程城市公司] where TaskID=" + base.TaskID;
            try
            {
                DataSet ds = new DataSet();
                ReturnCode rc = new ReturnCode();
                rc = DataSource.Query(Sql, ds);
                if (rc.Code < 0)
                {
                    throw new Exception(rc.Summary);
                }
                // Rows[0] throws when the task has no form row, and the catch below reports that
                // through msg.
                DataRow dr = ds.Tables[0].Rows[0];

                Hashtable hashList = new Hashtable();
                hashList.Add("DocCode", PublicFuction.CNullToStr(dr["Number"]));
                hashList.Add("Title", PublicFuction.CNullToStr(dr["主题"]));
                hashList.Add("Content", PublicFuction.CNullToStr(dr["公文内容"]));
                // The source, category and attachment columns are converted to numeric values for
                // Send.
                hashList.Add("ClassID", PublicFuction.CNullToInt(dr["来源"]));
                hashList.Add("KindID", PublicFuction.CNullToInt(dr["分类"]));
                hashList.Add("FileID", PublicFuction.CNullToInt64(dr["附件"]));
                // The person names and department names are joined with one comma, so an empty
                // name column still leaves the comma, e.g. '' and 'Finance' give ',Finance'.
                hashList.Add("ChiefRelateUserName", PublicFuction.CNullToStr(dr["主送人"]) + "," + PublicFuction.CNullToStr(dr["主送部门"]));
                hashList.Add("MinorRelateUserName", PublicFuction.CNullToStr(dr["抄送人"]) + "," + PublicFuction.CNullToStr(dr["抄送部门"]));
                // SendOrgID is added only when the issuing unit ID is non-empty, so Send gets no
                // key at all rather than an empty string.
                if (!string.IsNullOrEmpty(PublicFuction.CNullToStr(dr["发文单位_ID"])))
                {
                    hashList.Add("SendOrgID", PublicFuction.CNullToStr(dr["发文单位_ID"]));
                }
                hashList.Add("SendOrg", PublicFuction.CNullToStr(dr["发文单位"]));
                // SendDate is this server's time when the release runs, formatted as text; it is
                // not a form value.
                hashList.Add("SendDate", System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                hashList.Add("ValidData", PublicFuction.CNullToStr(dr["有效期"]));
                hashList.Add("Status", 1);
                hashList.Add("SendTag", PublicFuction.CNullToStr(dr["紧急程度"]));//SendTag
                hashList.Add("CreateUserID", new SystemUsers().GetUserIdsByAccount(PublicFuction.CNullToStr(dr["DraftAccount"])));
                string chiefUsers = "";
                string minorUsers = "";
                // Only the person accounts are turned into user ID strings; the department IDs go
                // to Send as the raw form strings.
                chiefUsers = new SystemUsers().GetUserIdsByAccount(PublicFuction.CNullToStr(dr["主送人_Account"]));
                minorUsers = new SystemUsers().GetUserIdsByAccount(PublicFuction.CNullToStr(dr["抄送人_Account"]));
                long docID = 0;
                ReturnCode rReturnCode = new Document().Send(hashList, chiefUsers, PublicFuction.CNullToStr(dr["主送部门_ID"]), minorUsers, PublicFuction.CNullToStr(dr["抄送部门_ID"]), out docID);
                // A negative Code from Send counts as failure, and its Summary becomes msg through
                // the catch.
                if (rReturnCode.Code < 0)
                {
                    throw new Exception(rReturnCode.Summary);
                }
            }
            catch (Exception ex)
            {
                // Every failure ends here and is returned as false with the exception message,
                // whether it came from the query, the row lookup or Send.
                msg = ex.Message;
                return false;
            }
            return true;
        }
    }
}
