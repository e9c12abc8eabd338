/*
 * Writes fixed-asset records when approval workflow tasks reach set points, through three handlers
 * built on CustomBPMHandler. Each handler reads the task's form rows from a workflow database with
 * a query keyed on the task id. It then builds one Begin/Commit Transaction batch of parameterized
 * statements and runs it with DataSource.Execute. The worker methods do not throw: they return
 * false and put the error text in msg. The engine hooks turn that into an NSBPMException, so the
 * task stops with that message. AssetsApplyAdd inserts new assets, AssetsChangeOwner reassigns one
 * asset and logs it, and AssetsTransfer moves the managing department of one or many assets.
 */
using System;
using System.Xml;
using System.Data;
using BelleRia;
using BelleRia.BPMWorkFlow;
using BelleRia.Base;
using System.Data.SqlClient;
using BelleRia.Ado;


namespace PrideNex.Process.OA
{
    //入库处理
    public class AssetsApplyAdd : CustomBPMHandler
    {
        /// <summary>
        /// Sets the inherited processName to the name of the approval form this handler serves.
        /// </summary>
        public AssetsApplyAdd()
            : base()
        {
            processName = "固定资产审批单";
        }

        /// <summary>
        /// Same form name as the parameterless constructor, after the base class is bound to the
        /// given task id.
        /// </summary>
        public AssetsApplyAdd(int taskid)
            : base(taskid)
        {
            processName = "固定资产审批单";
        }

        public AssetsApplyAdd(int taskid, string processName)
            : base(taskid, processName)
        {
            processName = "固定资产审批单";
        }

        /// <summary>
        /// Called by the workflow engine with the task state. Every path that does not throw
        /// returns an empty string, so the return value carries no result.
        /// </summary>
        public override string DoCustomBusiness(string TaskID, string StepID, string Method, string IsFinished,
                                                System.Xml.XmlDocument doc, string isSaved)
        {
            // Runs only on finish; errors are rethrown as NSBPMException so the engine reports the
            // message.
            if (IsFinished == "1")
            {
                try
                {
                    bool OpRet = true;
                    string msg = "";
                    // AssetAdd reports failure through its return value and msg rather than by
                    // throwing, so a false result is turned into an exception here.
                    OpRet = AssetAdd(TaskID, out msg);
                    if (!OpRet)
                    {
                        throw new NSBPMException(msg);
                    }
                }
                catch (Exception x)
                {
                    // The NSBPMException thrown just above is caught here as well and rethrown as
                    // a new NSBPMException with the same message. Any other exception is converted
                    // the same way.
                    throw new NSBPMException(x.Message);
                }
            }

            
            return "";
        }

        /// <summary>
        /// 提交前,用于检查是否可提交
        /// </summary>
        /// <param name="isBatchApproved"></param>
        /// <param name="Method"></param>
        /// <returns></returns>
        public override bool BeforeStepApproved(bool isBatchApproved, string Method, System.Xml.XmlDocument doc)
        {
            // No pre-approval check for this form: every step may be submitted.
            return true;
        }

        /// <summary>
        /// 资产入库
        /// </summary>
        /// <param name="TaskID"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public bool AssetAdd(string TaskID, out string msg)
        {
            // msg keeps this success text unless the catch below replaces it with the exception
            // message.
            msg = "执行成功!";
            // Joins each detail row of the request to its task record, for the owner account and
            // creation time. It then joins System_Users for the owner's user and department ids.
            // Left joins keep detail rows even when the task or user is missing, and those columns
            // then come back null.
            string sql = "select a.*,t.OwnerAccount,t.CreateAt,u.UserID,u.DepartmentID from " + BPMDBSetting.DBName + "..BPM_固定资产审批流程子表 a with (nolock) \n";
            sql += " left join " + BPMDBSetting.DBName + "..BPMInstTasks t with (nolock) on a.TaskID=t.TaskID \n";
            sql += " left join System_Users u with (nolock) on t.OwnerAccount=u.Account \n";
            sql += " where a.TaskID=" + PublicFuction.CNullToInt64(TaskID);
            DataTable dt = new DataTable();
            // The query runs before the try block, so if it throws, the exception reaches the
            // catch in DoCustomBusiness directly instead of turning into a false return.
            DataSource.Query(sql, null, dt);
            try
            {
                string exec = string.Empty;
                ParameterList Parameters = new ParameterList();
                // One multi-row insert statement carries every unit row of every detail line, so
                // all new assets are written by a single statement.
                exec = "Begin Transaction \n";
                exec+="insert into Assets_AssetsInfo(AssetsID,AssetsName,CatalogID,Spec,Amouts,OrgValue,NetSum,BuyDate,OpDate,FinanceDate,DealUserID,ManagerUserID,ManageDepartmentID, Status ,Remark,TypeID,Brand,Attribute) values ";
                string AssetsID, AssetsName, CatalogID, Spec, Remark, OpDate, DealUserID, ManagerUserID, ManageDepartmentID,TypeID,Brand,Attribute;/*单条记录赋值*/
                int Status, Amouts;/*单条记录赋值*/
                decimal OrgValue;
                // Each detail row gets its own parameter set with suffix i, so names never clash
                // across rows.
                for (int i = 0, iLen = dt.Rows.Count; i < iLen; i++)
                {
                    Status = 0;
                    // Remark is a fixed prefix followed by the current date in yyyyMMdd form, and
                    // it is the same for every row in the batch.
                    Remark = "流程审批导入" + System.DateTime.Now.ToString("yyyyMMdd");
                    // Amouts is the purchased quantity and sets how many unit rows are generated
                    // below. OrgValue is the unit price.
                    Amouts = PublicFuction.CNullToInt(dt.Rows[i]["购买数量"]);OrgValue = PublicFuction.CNullToDec(dt.Rows[i]["单价"]);
                    AssetsID = PublicFuction.CNullToStr(dt.Rows[i]["编号"]); AssetsName = PublicFuction.CNullToStr(dt.Rows[i]["品名"]);
                    CatalogID = PublicFuction.CNullToStr(dt.Rows[i]["分类"]); Spec = PublicFuction.CNullToStr(dt.Rows[i]["规格型号"]);
                    // The task's CreateAt is kept as text and later fills three date columns. The
                    // owner's UserID serves as both handler and manager.
                    OpDate = PublicFuction.CNullToStr(dt.Rows[i]["CreateAt"]);DealUserID = PublicFuction.CNullToStr(dt.Rows[i]["UserID"]);
                    ManagerUserID = PublicFuction.CNullToStr(dt.Rows[i]["UserID"]); ManageDepartmentID = PublicFuction.CNullToStr(dt.Rows[i]["DepartmentID"]);
                    TypeID = PublicFuction.CNullToStr(dt.Rows[i]["TypeID"]);
                    Brand = PublicFuction.CNullToStr(dt.Rows[i]["品牌"]); Attribute = PublicFuction.CNullToStr(dt.Rows[i]["属性"]);

                    // The row index becomes the parameter suffix, e.g. detail row 2 binds
                    // @AssetsID2, @Brand2 and so on.
                    string p = i.ToString();
                    Parameters.addParameter("@AssetsID" + p, System.Data.SqlDbType.NVarChar, 0, AssetsID);
                    Parameters.addParameter("@AssetsName" + p, System.Data.SqlDbType.NVarChar, 0, AssetsName);
                    Parameters.addParameter("@CatalogID" + p, System.Data.SqlDbType.NVarChar, 0, CatalogID);
                    Parameters.addParameter("@Spec" + p, System.Data.SqlDbType.NVarChar, 0, Spec);
                    // OrgValue is the only non-text parameter. Ids and dates are all sent as
                    // NVarChar.
                    Parameters.addParameter("@OrgValue" + p, System.Data.SqlDbType.Decimal, 0, OrgValue);
                    Parameters.addParameter("@OpDate" + p, System.Data.SqlDbType.NVarChar, 0, OpDate);
                    Parameters.addParameter("@DealUserID" + p, System.Data.SqlDbType.NVarChar, 0, DealUserID);
                    Parameters.addParameter("@ManagerUserID" + p, System.Data.SqlDbType.NVarChar, 0, ManagerUserID);
                    Parameters.addParameter("@ManageDepartmentID" + p, System.Data.SqlDbType.NVarChar, 0, ManageDepartmentID);
                    Parameters.addParameter("@TypeID" + p, System.Data.SqlDbType.NVarChar, 0, TypeID);
                    Parameters.addParameter("@Brand" + p, System.Data.SqlDbType.NVarChar, 0, Brand);
                    Parameters.addParameter("@Attribute" + p, System.Data.SqlDbType.NVarChar, 0, Attribute);

                    string AssetsIDSS;
                    // A quantity of 0 or below adds no tuple for this detail line.
                    for (int j = 0; j < Amouts; j++)
                    {
                        AssetsIDSS = "@AssetsID" + p;
                        // Unit ids after the first get a suffix: three units of A01 give A01,
                        // A01-1, A01-2.
                        if (j > 0) AssetsIDSS = "@AssetsID" + p + " + '-" + j.ToString() + "'";
                        // Each tuple stands for one unit. The quantity column is the literal 1,
                        // OrgValue fills both the original value and NetSum, and OpDate fills
                        // BuyDate, OpDate and FinanceDate. Each tuple ends with a comma that is
                        // trimmed once after the loop.
                        exec += " \n (" + AssetsIDSS + ",@AssetsName" + p + ",@CatalogID" + p + ",@Spec" + p + ",1,@OrgValue" + p + ",@OrgValue" + p + ",@OpDate" + p + ",@OpDate" + p + ",@OpDate" + p + ",@DealUserID" + p + ",@ManagerUserID" + p + ",@ManageDepartmentID" + p + "," + Status + ",'" + Remark + "',@TypeID" + p + ",@Brand" + p + ",@Attribute" + p + "),";
                    }
                   
                }

                // With no rows, or all quantities 0, the batch ends after "values" with no tuples
                // and the execute fails, so nothing is registered.
                exec = exec.TrimEnd(',') + "Commit Transaction";

                // A negative Code is treated as failure, and its Summary becomes the error
                // message.
                ReturnCode returnCode = DataSource.Execute(exec, Parameters);
                if (returnCode.Code < 0)
                {
                    throw new Exception(returnCode.Summary);
                }
            }
            catch (Exception x)
            {
                // The failure text goes back to DoCustomBusiness through msg.
                msg = x.Message;
                return false;
            }
            return true;
        }
    }

    //调拨处理
    public class AssetsChangeOwner : CustomBPMHandler
    {
        /// <summary>
        /// Sets the inherited processName to the transfer form's name.
        /// </summary>
        public AssetsChangeOwner()
            : base()
        {
            processName = "资产调拨审批单";
        }

        /// <summary>
        /// Same form name, after the base class is bound to the given task id.
        /// </summary>
        public AssetsChangeOwner(int taskid)
            : base(taskid)
        {
            processName = "资产调拨审批单";
        }

        public AssetsChangeOwner(int taskid, string processName)
            : base(taskid, processName)
        {
            processName = "资产调拨审批单";
        }

        /// <summary>
        /// Returns true on every path that does not throw. A thrown NSBPMException is what rejects
        /// the approval.
        /// </summary>
        public override bool BeforeStepApproved(bool isBatchApproved, string Method, System.Xml.XmlDocument doc)
        {
            // Runs only on the Process action at the step named 发起人确认; any failure blocks approval
            // by throwing.
            if (Method.Equals("Process"))
            {
                try
                {
                    if (base.StepName.Equals("发起人确认"))
                    {
                        bool OpRet = true;
                        string msg = "";
                        // The task id comes from the base class. ChangeOwner returns false with a
                        // message instead of throwing.
                        OpRet = ChangeOwner(base.TaskID, out msg);
                        if (!OpRet)
                        {
                            throw new NSBPMException(msg);
                        }
                    }
                }
                catch (Exception x)
                {
                    // Any exception inside the step check, including the one above, is rethrown as
                    // NSBPMException carrying only its message.
                    throw new NSBPMException(x.Message);
                }
            }
            return true;
        }

        /// <summary>
        /// 调拨
        /// </summary>
        /// <param name="TaskID"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public bool ChangeOwner(long TaskID, out string msg)
        {
            string sql = string.Empty;
            string Bucket = string.Empty;
            string oldOwnerID = string.Empty;
            string newOwnerID = string.Empty;
            string managerUserID = string.Empty;
            string newDepartmentID = string.Empty;
            string oldDepartmentID = string.Empty;
            string remark = string.Empty;
            string place = string.Empty;
            string MIS_DB_NAME = string.Empty;
            string remark2 = string.Empty;
            string chuchang = string.Empty;
            // msg keeps this text on success and is replaced by the exception message on failure.
            msg = "操作成功";
            // The workflow database name here comes from system parameter 100801/2, whereas
            // AssetsApplyAdd uses BPMDBSetting.DBName.
            MIS_DB_NAME = new SystemParamValue().getParamValue("100801", "2").ToString();
            // Asset numbers have line breaks removed before the match, since form text may carry
            // CR or LF.
            sql = "select 调出部门,调入部门,调入部门_ID,使用人,领用人,领用日期,存放地点,领用日期,情况说明,u1.UserID as 领用人ID,u2.UserID as 保管人ID,b.* from " + MIS_DB_NAME + "..BPM_ZTWY_资产调拨审批单 a\n";
            sql += " LEFT JOIN  Assets_AssetsInfo b on replace(replace(a.资产编号,char(10),''),char(13),'')=b.AssetsID \n";
            // 领用人_Account and 保管人_Account are turned into user ids through System_Users. With left
            // joins, an account with no user gives a null id.
            sql += " LEFT JOIN  System_Users u1 with (nolock) on u1.Account=a.领用人_Account \n";
            sql += " LEFT JOIN  System_Users u2 with (nolock) on u2.Account=a.保管人_Account \n";
            // TaskID is a long, so it is written into the query text as plain digits.
            sql = sql + " where a.TaskID=" + TaskID + " \n ";

            try
            {

                DataSet ds = new DataSet();
                DataSource.Query(sql, ds);
                // Only the first row is read; with no rows, Rows[0] throws and the message is
                // returned through msg.
                newOwnerID = PublicFuction.CNullToStr(ds.Tables[0].Rows[0]["使用人"]);
                // These fields are read from the single row described by the form.
                chuchang = PublicFuction.CNullToStr(ds.Tables[0].Rows[0]["调出部门"]);
                Bucket = PublicFuction.CNullToStr(ds.Tables[0].Rows[0]["调入部门"]);
                newDepartmentID = PublicFuction.CNullToStr(ds.Tables[0].Rows[0]["调入部门_ID"]);
                place = PublicFuction.CNullToStr(ds.Tables[0].Rows[0]["存放地点"]);
                remark2 = PublicFuction.CNullToStr(ds.Tables[0].Rows[0]["情况说明"]);

                // oldOwnerID holds the recipient's user id from 领用人ID. It is written as the
                // asset's new ManagerUserID and as NowUserID in the change log.
                oldOwnerID = PublicFuction.CNullToStr(ds.Tables[0].Rows[0]["领用人ID"]);

                // remark holds the 领用日期 value and is written into ActionDate of the change log.
                remark = PublicFuction.CNullToStr(ds.Tables[0].Rows[0]["领用日期"]);

                // DepartmentID and ManagerUserID come from the matched Assets_AssetsInfo row
                // before the update, and are logged as OrgDepartmentID and OrgUserID.
                oldDepartmentID = PublicFuction.CNullToStr(ds.Tables[0].Rows[0]["DepartmentID"]);
                managerUserID = PublicFuction.CNullToStr(ds.Tables[0].Rows[0]["ManagerUserID"]);
                string baoguan = PublicFuction.CNullToStr(ds.Tables[0].Rows[0]["保管人ID"]);

                // ID is the matched asset's key and selects the single row the update changes.
                long id = PublicFuction.CNullToInt64(ds.Tables[0].Rows[0]["ID"]);

                if (string.IsNullOrEmpty(newDepartmentID))
                {
                    throw new Exception("调入部门不能为空!");
                }

                // The department field is prefixed: characters from index 11 up to the first '-'
                // are the id. A value shorter than 11 characters makes Substring throw.
                newDepartmentID = newDepartmentID.Substring(11, newDepartmentID.Length - 11).Split('-')[0];



                // The asset update and its change-log insert run as one batch inside a
                // transaction.
                sql = "Begin Transaction \n";

                // ManagerUserID is set to the recipient id taken from 领用人ID.
                sql += "update Assets_AssetsInfo set Place=@Place, ManagerUserID=@OldOwnerID ,DepartmentID=@NewDepartmentID where ID=@ID \n";

                // The log row records where the asset came from (old department and manager) and
                // where it went (new department and recipient). It also records the custodian from
                // 保管人ID and the asset's key as AssetsID.
                sql += "insert into Assets_AssetsChange(OrgDepartmentID,OrgUserID,NowDepartmentID,NowUserID,CustodianID,AssetsID,SubjectCode,Amount,OpDate,DealUserID,ActionDate,ActionUserID,Remark) \n";
                // SystemUsers.UserID is written straight into the text as both DealUserID and
                // ActionUserID, and OpDate is the server time from getdate().
                sql += "values(@OldDepartmentID,@ManagerUserID,@NewDepartmentID,@OldOwnerID,@CustodianID,@ID,6003,1,getdate()," + SystemUsers.UserID + ",@Remark," + SystemUsers.UserID + ",@Remark2) \n";

                sql += "Commit Transaction";

                ParameterList parameters = new ParameterList();
                parameters.addParameter("@Place", System.Data.SqlDbType.NVarChar, 0, place);
                parameters.addParameter("@OldOwnerID", System.Data.SqlDbType.NVarChar, 0, oldOwnerID);
                parameters.addParameter("@NewDepartmentID", System.Data.SqlDbType.NVarChar, 0, newDepartmentID);
                // @ID is BigInt here, matching the long read from the asset row.
                parameters.addParameter("@ID", System.Data.SqlDbType.BigInt, 0, id);
                parameters.addParameter("@OldDepartmentID", System.Data.SqlDbType.NVarChar, 0, oldDepartmentID);
                parameters.addParameter("@ManagerUserID", System.Data.SqlDbType.NVarChar, 0, managerUserID);
                parameters.addParameter("@CustodianID", System.Data.SqlDbType.NVarChar, 0, baoguan);
                parameters.addParameter("@Remark", System.Data.SqlDbType.NVarChar, 0, remark);
                parameters.addParameter("@Remark2", System.Data.SqlDbType.NVarChar, 0, remark2);

                // Failure is signalled by a negative Code, and its Summary is rethrown so that the
                // catch reports it through msg.
                ReturnCode returnCode = DataSource.Execute(sql, parameters);
                if (returnCode.Code < 0)
                {
                    throw new Exception(returnCode.Summary);
                }
            }
            catch (Exception x)
            {
                msg = x.Message;
                return false;
            }

            return true;
        }
    }

    //转移
    public class AssetsTransfer : CustomBPMHandler
    {
        /// <summary>
        /// Sets the inherited processName to the asset transfer request form's name.
        /// </summary>
        public AssetsTransfer()
            : base()
        {
            processName = "固定资产转移申请流程";
        }

        /// <summary>
        /// Same form name, after the base class is bound to the given task id.
        /// </summary>
        public AssetsTransfer(int taskid)
            : base(taskid)
        {
            processName = "固定资产转移申请流程";
        }

        public AssetsTransfer(int taskid, string processName)
            : base(taskid, processName)
        {
            processName = "固定资产转移申请流程";
        }

        /// <summary>
        /// Acts only when the task is finished, and returns an empty string whenever it does not
        /// throw.
        /// </summary>
        public override string DoCustomBusiness(string TaskID, string StepID, string Method, string IsFinished,
                                                System.Xml.XmlDocument doc, string isSaved)
        {
            if (IsFinished == "1")
            {
                try
                {
                    bool OpRet = true;
                    string msg = "";
                    // SystemCompany supplies the current company id, and that id chooses the
                    // transfer mode below.
                    int CompanyID=new SystemCompany().CompanyID;

                    // Company 104 moves each listed asset by managing unit; every other company
                    // moves the single asset named in the form.
                    if (CompanyID == 104)
                    {
                        OpRet = ChangeManageDepartment(TaskID, out msg);
                    }
                    else
                    {
                        OpRet = DoTransferBusiness(TaskID, out msg);
                    }
                   
                    if (!OpRet)
                    {
                        throw new NSBPMException(msg);
                    }
                }
                catch (Exception x)
                {
                    // Failures from either branch are rethrown as NSBPMException with their
                    // message.
                    throw new NSBPMException(x.Message);
                }
            }
            return "";
        }

        /// <summary>
        /// 提交前,用于检查是否可提交
        /// </summary>
        /// <param name="isBatchApproved"></param>
        /// <param name="Method"></param>
        /// <returns></returns>
        public override bool BeforeStepApproved(bool isBatchApproved, string Method, System.Xml.XmlDocument doc)
        {
            // No pre-approval check for the transfer form.
            return true;
        }

        /// <summary>
        /// 转移
        /// </summary>
        /// <param name="TaskID"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public bool DoTransferBusiness(string TaskID, out string msg)
        {
            string sql = string.Empty;
            string MIS_DB_NAME = string.Empty;
            string OldDepartment, NewDepartment, newDepartmentID;
            // Depreciate carries the form's current net value (当前净值) into NetSum.
            decimal Depreciate = 0;
            string remark = "";
            msg = "操作成功";

            // This method reads from BPMDBSetting.DBName, while ChangeManageDepartment reads from
            // the database named by a system parameter.
            MIS_DB_NAME = BPMDBSetting.DBName;
            // 变动流水 is aliased as ID and used as the key of the asset to update.
            sql = "select 调出部门,调入部门,调入部门_ID,变动流水 as ID,当前净值 from " + MIS_DB_NAME + "..BPM_固定资产转移审批流程 where TaskID=" + PublicFuction.CNullToInt64(TaskID) + " \n ";
            try
            {
                DataTable dt = new DataTable();
                DataSource.Query(sql, null, dt);
                DataRow dr = null;
                // Only the first form row is used. With no row, the else branch throws and the
                // message is returned through msg.
                if (dt.Rows.Count > 0)
                {
                    dr = dt.Rows[0];
                    OldDepartment = PublicFuction.CNullToStr(dr["调出部门"]);
                    NewDepartment = PublicFuction.CNullToStr(dr["调入部门"]);
                    newDepartmentID = PublicFuction.CNullToStr(dr["调入部门_ID"]);
                    Depreciate = PublicFuction.CNullToDec(dr["当前净值"]);
                    if (string.IsNullOrEmpty(newDepartmentID))
                    {
                        throw new Exception("调入部门不能为空!");
                    }
                    // Same prefix rule as above: the id is the text from index 11 up to the first
                    // '-'.
                    newDepartmentID = newDepartmentID.Substring(11, newDepartmentID.Length - 11).Split('-')[0];
                    // The remark is the two department names joined by 转移到, e.g. old unit A and
                    // new unit B give "A 转移到 B".
                    remark = OldDepartment + " 转移到 " + NewDepartment;
                }
                else
                {
                    throw new Exception("找不到需转移的资产信息");
                }
                sql = "Begin Transaction \n";
                // Only ManageDepartmentID and NetSum change. The log row records the move together
                // with the remark.
                sql += "update Assets_AssetsInfo set ManageDepartmentID=@NewDepartmentID,NetSum=@Depreciate where ID=@ID \n";
                sql += "insert into Assets_AssetsChange(AssetsID,SubjectCode,Amount,OpDate,DealUserID,ActionDate,ActionUserID,Remark) \n";
                sql += "values(@ID,6012,1,getdate()," + SystemUsers.UserID + ",getdate()," + SystemUsers.UserID + ",@Remark) \n";
                sql += "Commit Transaction";
                ParameterList parameters = new ParameterList();
                parameters.addParameter("@NewDepartmentID", System.Data.SqlDbType.NVarChar, 0, newDepartmentID);
                parameters.addParameter("@Depreciate", System.Data.SqlDbType.Decimal, 0, Depreciate);
                // Here @ID is sent as NVarChar text taken from 变动流水.
                parameters.addParameter("@ID", System.Data.SqlDbType.NVarChar, 0, PublicFuction.CNullToStr(dr["ID"]));
                parameters.addParameter("@Remark", System.Data.SqlDbType.NVarChar, 0, remark);
                // A negative Code is rethrown as an exception and comes back as msg with a false
                // result.
                ReturnCode returnCode = DataSource.Execute(sql, parameters);
                if (returnCode.Code < 0)
                {
                    throw new Exception(returnCode.Summary);
                }
            }
            catch (Exception x)
            {
                msg = x.Message;
                return false;
            }

            return true;
        }

        /// <summary>
        /// 按管理单位转移
        /// </summary>
        /// <param name="TaskID"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public bool ChangeManageDepartment(string TaskID, out string msg)
        {
            // Moves every asset listed in the request's detail rows to one new managing unit and
            // logs each move.
            string sql = string.Empty;
            string MIS_DB_NAME = string.Empty;
            string OldDepartment, NewDepartment, newDepartmentID;
            msg = "操作成功";
            // The database name comes from the same system parameter that ChangeOwner uses.
            MIS_DB_NAME = new SystemParamValue().getParamValue("100801", "2").ToString();
            // Both queries run in one batch and return two result sets. The first is the header
            // with the source department and the requested unit. The second holds every detail
            // row, matched to its asset by 设备编号 after line breaks are removed.
            sql = "select Department,申请转入单位,申请转入单位_ID from " + MIS_DB_NAME + "..BPM_固定资产转移申请流程 where TaskID=" + PublicFuction.CNullToInt64(TaskID) + " \n ";
            sql += "select a.*,b.ID from " + MIS_DB_NAME + "..BPM_固定资产转移申请流程子表 a LEFT JOIN  Assets_AssetsInfo b on replace(replace(a.设备编号,char(10),''),char(13),'')=b.AssetsID where a.TaskID=" + PublicFuction.CNullToInt64(TaskID) + " \n ";
            try
            {

                DataSet ds = new DataSet();
                DataSource.Query(sql, ds);
                // Only the first header row is used. An empty header makes Rows[0] throw, and that
                // message comes back through msg.
                OldDepartment = PublicFuction.CNullToStr(ds.Tables[0].Rows[0]["Department"]);
                NewDepartment = PublicFuction.CNullToStr(ds.Tables[0].Rows[0]["申请转入单位"]);
                newDepartmentID = PublicFuction.CNullToStr(ds.Tables[0].Rows[0]["申请转入单位_ID"]);
                if (string.IsNullOrEmpty(newDepartmentID))
                {
                    throw new Exception("转入单位不能为空!");
                }
                // Same prefix rule as the other handlers. For example, eleven leading characters
                // followed by D01-Sales give D01, and text with no '-' after index 11 is kept
                // whole.
                newDepartmentID = newDepartmentID.Substring(11, newDepartmentID.Length - 11).Split('-')[0];

                string Remarks = "";

                // @NewDepartmentID is shared by every row's update, so all listed assets go to the
                // same unit.
                ParameterList parameters = new ParameterList();
                parameters.addParameter("@NewDepartmentID", System.Data.SqlDbType.NVarChar, 0, newDepartmentID);
                int rowIndex = 0;

                sql = "Begin Transaction \n";
                // Each row gets its own @ID parameter; with no detail rows, only the transaction
                // wrapper runs and nothing changes.
                foreach (DataRow dr in ds.Tables[1].Rows)
                {
                    // Remarks is the same for every row. Because it is set inside the loop,
                    // @Remark stays an empty string when there are no detail rows.
                    Remarks = OldDepartment + " 转移到 " + NewDepartment;
                    string idParam = "@ID" + rowIndex.ToString();
                    // Detail rows with no matching asset give an empty id, so their update matches
                    // no row while the change-log row is still inserted.
                    parameters.addParameter(idParam, System.Data.SqlDbType.NVarChar, 0, PublicFuction.CNullToStr(dr["ID"]));
                    sql += "update Assets_AssetsInfo set ManageDepartmentID=@NewDepartmentID where ID=" + idParam + " \n";
                    sql += "insert into Assets_AssetsChange(AssetsID,SubjectCode,Amount,OpDate,DealUserID,ActionDate,ActionUserID,Remark) \n";
                    sql += "values(" + idParam + ",6012,1,getdate()," + SystemUsers.UserID + ",getdate()," + SystemUsers.UserID + ",@Remark) \n";
                    // The index gives the next row a fresh @ID name: @ID0, @ID1 and so on.
                    rowIndex++;
                }
                sql += "Commit Transaction";
                // @Remark is added once after the loop and serves every insert in the batch.
                parameters.addParameter("@Remark", System.Data.SqlDbType.NVarChar, 0, Remarks);
                ReturnCode returnCode = DataSource.Execute(sql, parameters);
                if (returnCode.Code < 0)
                {
                    throw new Exception(returnCode.Summary);
                }
            }
            catch (Exception x)
            {
                // Any failure, from the query, the prefix parsing or the batch, is returned as a
                // false result with its message in msg.
                msg = x.Message;
                return false;
            }

            return true;
        }
    }
}
