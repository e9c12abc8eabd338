/*
 * Ties the start and end of a BPM approval task to a contract's process status in the business
 * database. DoCustomBusiness works out the phase from the step and finish flags and passes a
 * status code to SetProcessStatus. SetProcessStatus reads the contract code from the submitted
 * form XML and hands both values to a stored procedure. Any failure reaches the workflow as an
 * NSBPMException carrying either the procedure's summary or the caught message.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using System.Data.OleDb;

using BelleRia.Base;
using BelleRia.Ado;
using BelleRia.BPMWorkFlow;
using System.Xml;
using Newtonsoft.Json;
using ServiceLib;
using BelleRia;

namespace PrideNex.Process.OA
{
    public class ThirdContractProcess : CustomBPMHandler
    {
        
        public ThirdContractProcess()
        {
            this.processName = "工程项目保修责任完结审批表";
        }

        public ThirdContractProcess(int taskid)
            : base(taskid)
        {
            this.processName = "工程项目保修责任完结审批表";
        }

        public ThirdContractProcess(int taskid, string processName)
            : base(taskid, processName)
        {
            this.processName = "工程项目保修责任完结审批表";
        }

        public override string DoCustomBusiness(string TaskID, string StepID, string Method, string IsFinished, XmlDocument doc, string isSaved)
        {

            // An empty StepID marks the first submission and writes status 1, while a finished
            // task writes status 2. A TaskID of "-1" skips both branches. A step that is neither
            // the start nor finished writes nothing and returns an empty string.
            if (StepID == "" && TaskID != "-1")
            {
                try
                {
                    //流程发起
                    string msg = "";
                    bool start1 = SetProcessStatus(doc, 1, out msg);
                    if (!start1)
                    {
                        throw new NSBPMException(msg);
                    }
                }
                catch (Exception exp1)
                {
                    // Every exception is wrapped again, including the NSBPMException thrown just
                    // above, so only the message text reaches the caller.
                    throw new NSBPMException(exp1.Message);
                }
            }
            else if (IsFinished == "1" && TaskID != "-1")
            {
                //流程结束
                try
                {
                    string msg = "";
                    bool start1 = SetProcessStatus(doc, 2, out msg);
                    if (!start1)
                    {
                        throw new NSBPMException(msg);
                    }
                }
                catch (Exception exp1)
                {
                    throw new NSBPMException(exp1.Message); 
                }
            }

            return "";
        }

        private  bool SetProcessStatus(XmlDocument doc,int ProcessStatus,out string msg)
        {
            // Only a missing node fails here; a node that is present but empty still passes its
            // empty text to the procedure.
            XmlNode ContractCodeNode = doc.SelectSingleNode("XForm/FormData/BPM_工程项目保修责任完结审批表/合同编号");
            if (ContractCodeNode != null)
            {
                string ContractCode = ContractCodeNode.InnerText;
                ParameterList pl = new ParameterList();
                pl.addParameter("@ProcessStatus", SqlDbType.Int, 8, ProcessStatus);
                pl.addParameter("@ContractCode", SqlDbType.Char, 400, ContractCode);
                ReturnCode rc = DataSource.RunProc("BPM_ThirdContract_SetProcessStatus", pl);
                // A code of 100 is the only success value; any other code passes the procedure's
                // summary back through msg.
                if (rc.Code == 100)
                {

                    msg = "";
                    return true;
                }
                else
                {
                    msg = rc.Summary;
                    return false;
                }
                
            }
            else
            {
                msg = "合同编号为空！";
                return false;
            }

        }
        
        
    }
}
