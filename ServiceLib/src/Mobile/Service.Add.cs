/*
 * Creates a service record from a mobile-submitted entity and, when asked, starts its workflow.
 * AddService inserts the base row through ServiceLib.Service, either as an equipment-linked
 * project service or as a regular customer service. It then gathers extra columns into one
 * Hashtable keyed by column name and writes them with a single UpdateService call, optionally
 * pushing the order to a remote maintenance endpoint before that call and requesting a sync code
 * from another remote call after it. CreateServiceByPuser is the caller-facing entry: it sends
 * already-started records to UpdateServiceNew and rejects bound users that come back from
 * GetUserPower. Otherwise it calls AddService, then starts the flow and either submits to the next
 * step or completes it.
 */
using System;
using System.Collections;
using System.Data;
using Newtonsoft.Json;
using BelleRia;
using BelleRia.Base;
using BelleRia.Ado;
using BelleRia.Business.Workflow;
using BelleRia.Entities;
using BelleRia.Service;
using BelleRia.Log;
using WorkFlowLib;
using ServiceLib;
using ServiceLib.Entity;

namespace ServiceLib.Mobile
{
    public partial class Service : BusinessBase
    {
        /// <summary>
        /// Returns the new service ID. Every follow-up step after the insert runs only when that ID
        /// is positive, so a non-positive return means nothing beyond the insert attempt was
        /// written.
        /// </summary>
        public long AddService(ServiceEntity e)
        {
            ServiceLib.Service service = new ServiceLib.Service();
            // Type "1" is used whenever a customer ID is present; otherwise the type comes from
            // GetCustomerTypeID. Only the regular insert path below passes it on.
            string customerTypeID = e.CustomerID > 0 ? "1" : this.GetCustomerTypeID();
            // Captured here so the dispatching order created further down gets the same step as
            // the incoming entity.
            int StepID = e.StepID;
            long serviceID = 0;
            // A positive WyglEquipID selects the project-service insert. That path passes no
            // customer or room fields, and the maintenance hooks in the else branch do not run.
            if (e.WyglEquipID > 0)
            {
                // The reception user falls back to the current user when the entity has none. The
                // reception timestamp is always the server's current time.
                serviceID = service.addProjectService(
                    e.PrecinctID,//@PrecinctID
                    e.ContactPhone,//@ContactPhone
                    e.ContactAddress,//@ContactAddress
                    e.Title,//@Title
                    e.Content,//@Content
                    e.AppointDate,//@AppointDate
                    e.ExpectedDate,//@ExpectedDate
                    e.ReceptionDate,//@ReceptionDate
                    PublicFuction.CNullToInt(e.ReceptionUserID > 0 ? e.ReceptionUserID : SystemUsers.UserID),//@ReceptionUserID
                    DateTime.Now,//@ReceptionDateTime
                    PublicFuction.CNullToInt(SystemUsers.UserID),//@CreateUserID
                    e.WyglEquipID,//@keyID
                    e.Sources,
                    e.FlowID
                );
            }
            else
            {
                // Several columns are fixed to empty strings or zero here. IsRepeat is "1" only
                // for RepeatCount above 1, e.g. RepeatCount 1 gives "0" and 2 gives "1".
                // MultiServiceTypeID goes through CNullToStr, so a null value does not reach the
                // insert as-is.
                serviceID = service.add(
                e.PrecinctID,
                e.CustomerID.ToString(),//@CustomerID
                customerTypeID,//@CustomerTypeID
                e.CustomerName,//@CustomerName
                e.CustomerRoomID.ToString(),//@CustomerRoomID
                e.CustomerRoomName,//@CustomerRoomName
                e.ContactName,
                e.ContactPhone,//@ContactPhone
                e.ContactAddress,//@ContactAddress
                "",//@BuildServicesType
                "",//@ServiceKind
                e.ServiceTypeID,//@ServiceTypeID
                e.ServiceLevel.ToString(),//@ServiceLevel
                e.Sources,//@Sources
                e.Title,//@Title
                e.Content,//@Content
                e.AppointDate,//@AppointDate
                e.ExpectedDate,//@ExpectedDate
                e.ReceptionDate,//@ReceptionDate
                PublicFuction.CNullToInt(e.ReceptionUserID > 0 ? e.ReceptionUserID : SystemUsers.UserID),//@ReceptionUserID
                0,//@ReportPhoto
                "",//ReportPhotoID
                "",//PrecinctRoom
                0,//@IntegralNum
                e.RepeatCount > 1 ? "1" : "0",//@IsRepeat
                "0",//@Priority
                DateTime.Now,//@ReceptionDateTime
                PublicFuction.CNullToInt(SystemUsers.UserID),
                e.Remark,
                "1",//流程启动时的状态
                "",
                e.FlowID.ToString(),
                "",
                PublicFuction.CNullToStr(e.MultiServiceTypeID), e.IsWarranty, e.IsTitle);
                // These maintenance links run right after the insert and receive the ID it
                // returned. They only run on the regular path and only when an equipment or
                // building ID is positive.
                if (e.MaintainEquipID > 0)
                {
                    this.AddMaintain(e.MaintainEquipID, e.Content, SystemUsers.UserID, serviceID);
                }
                if (e.MaintainBuildID > 0)
                {
                    this.AddBuildMaintain(e.MaintainBuildID, e.Content, SystemUsers.UserID, serviceID);
                }
            }
            if (serviceID > 0)
            {
                // Extra update that runs only when the current company ID equals 229.
                if (SystemCompany.Company.CompanyID == 229)
                {
                    this.updateYGC(e.CustomerID, serviceID, e.ServiceKind);
                }
                // The ID is written back to the entity so that later helpers given the entity,
                // such as SyncRecordID, see the new record.
                e.ID = serviceID;
                // Zero stands for no photo, so a fresh file ID is allocated; e.g. a null
                // ReportPhoto converts to 0 and gets a new ID from SystemFile.
                long fileID = PublicFuction.CNullToInt64(e.ReportPhoto);
                if (fileID == 0) fileID = new SystemFile().getFileId();
                // Column name to value map for the single UpdateService call below. Hashtable.Add
                // throws on a duplicate key, which is why later blocks guard shared keys with
                // ContainsKey.
                Hashtable table = new Hashtable();
                // The remote push runs only when this system parameter read returns "1".
                if (new SystemParamValue().getParamValue("60204040", "1").Equals("1"))
                {
                    DataTable tab = new DataTable();
                    string ServicesID = string.Empty;
                    // Reads the business number of the new row, which is sent as the vendor order
                    // number.
                    DataSource.Query("select ServicesID from SR_Services WITH(NOLOCK) where ID=" + serviceID, null, tab);
                    if (tab != null && tab.Rows.Count>0)
                    {
                        ServicesID = tab.Rows[0]["ServicesID"].ToString();
                    }
                    RequestPushService rB218 = new RequestPushService();
                    rB218.vendor_house_property_id = e.PrecinctID.ToString();
                    rB218.vendor_order_sn = ServicesID; 
                    rB218.vendor_house_id = e.CustomerRoomID.ToString();
                    rB218.client = e.ContactName;
                    // The phone is cut to at most 18 characters before sending.
                    rB218.phone = e.ContactPhone.Length > 18 ? e.ContactPhone.Substring(0, 18) : e.ContactPhone;
                    rB218.address = e.CustomerRoomName;
                    // Content is sent when present; otherwise the title is used.
                    rB218.maintain_content = !string.IsNullOrEmpty(e.Content) ? e.Content : e.Title;
                    // Falls back to the current time when the appointment date renders as an empty
                    // string.
                    rB218.reservation_start_date = !string.IsNullOrEmpty(e.AppointDate.ToString()) ? Convert.ToDateTime(e.AppointDate).ToString("yyyy-MM-dd HH:mm:ss") : DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    rB218.datasource = 3; 
                    rB218.submit_date = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"); 
                    // The post returns JSON text, which is deserialized into the response type.
                    // GBID is stored only when the response reports success.
                    string rSendData = new GbHttpPosts().GetAddMaintainUrl(rB218);
                    ResponsePushService rResponseData = JsonConvert.DeserializeObject<ResponsePushService>(rSendData);
                    if (rResponseData.success)
                    {
                        table.Add("GBID", rResponseData.pay_order_sn);
                    }
                }
                 
                // ReportPhoto is always written, including a newly allocated file ID.
                table.Add("ReportPhoto", fileID);
                table.Add("ServiceKind", e.ServiceKind);
                table.Add("CustomerUserID", e.CustomerUserID);//现场联系人
                table.Add("CustomerDepartmentID", e.CustomerDepartmentID);
                table.Add("CustomerDepartmentName", e.CustomerDepartmentName);
                table.Add("IsDirectReply", e.IsDirectReply);
                table.Add("IsNightService", e.IsNightService);
                table.Add("IsChargePay", e.IsChargePay);
                table.Add("Site", e.Site);
                table.Add("CustomerRemark", e.CustomerRemark);
                table.Add("RepeatCount", e.RepeatCount);
                table.Add("StyleSoures", e.StyleSoures);
                table.Add("Material", e.Material); 
                // Optional columns from here on are added only when the entity value is set or
                // positive.
                if (!string.IsNullOrEmpty(e.FServicecode))
                    table.Add("FServicecode", e.FServicecode);
                if (!string.IsNullOrEmpty(e.NWCode))
                {
                    table.Add("NWCode", e.NWCode);
                }
                // A positive LogID also triggers SyncRecordID, whose result is stored as RecordID.
                // It receives the entity with its ID already filled in.
                if (e.LogID > 0)
                {
                    table.Add("LogID", e.LogID);
                    long recordID = SyncRecordID(e);
                    table.Add("RecordID", recordID);
                }
                if (e.OriginID > 0)
                {
                    table.Add("OriginID", e.OriginID);
                }
                if (!string.IsNullOrEmpty(e.SpotCircs))
                {
                    table.Add("SpotCircs", e.SpotCircs);
                }
                if (e.RelateID > 0)
                {
                    // RelateServiceID is stored only together with a positive RelateID.
                    table.Add("RelateID", e.RelateID);
                    table.Add("RelateServiceID", e.RelateServiceID);
                }
                if (e.PublicRoomEquipID > 0)
                {
                    table.Add("PublicRoomEquipID", e.PublicRoomEquipID);
                }
                if (e.PublicRoomFaultID > 0)
                {
                    table.Add("PublicRoomFaultID", e.PublicRoomFaultID);
                }
                // Registers the photo file ID under the ReportPhoto field name.
                this.SetFileID(fileID, "ReportPhoto");
                // InterfaceID is a comma-separated list of codes, and each block below checks
                // membership with IsInInterface. For example, "18,1" with StyleID "W" runs both
                // the dispatching block and the block for "1".
                if ((object)e.InterfaceID != (object)null && (e.InterfaceID != ""))
                {
                    string[] interfaceArray = e.InterfaceID.ToString().Split(new char[] { ',' });
                    if (IsInInterface(interfaceArray, "18"))
                    {
                        // Only the first order in the list is used to build the dispatching
                        // record.
                        if (e.Order != null && e.Order.Count > 0)
                        {
                            ServiceLib.Entity.OrderEntity order = e.Order[0];
                            order.BusinessID = serviceID;
                            order.FlowID = e.FlowID;
                            order.StepID = StepID;
                            order.SubProgressID = 1;
                            order.CreateUserID = SystemUsers.UserID;
                            order.DispatchingUserID = order.CreateUserID;
                            order.DispatchingDepartment = SystemUsers.DepartmentID;
                            long dispatchingID = 0;
                            // Dispatching.Add fills dispatchingID through the ref argument. The ID
                            // is stored on the order and then written as LastDispatchingID.
                            new Dispatching().Add(order, ref dispatchingID);//通过业务数据的ID，得到派工单
                            order.ID = dispatchingID;
                            // BaseFinishTime is added only when it formats to a non-empty date.
                            if(!string.IsNullOrEmpty(PublicFuction.CNullToDate(e.BaseFinishTime, "yyyy-MM-dd")))
                                table.Add("BaseFinishTime", e.BaseFinishTime);
                            table.Add("DistributeDate", DateTime.Now);
                            table.Add("OrderUserID", e.OrderUserID);
                            table.Add("OrderUserName", e.OrderUserName);
                            table.Add("OrderDepartment", e.OrderDepartment);
                            table.Add("OrderDepartmentName", e.OrderDepartmentName);
                            table.Add("DispatchingUserID", e.DispatchingUserID);
                            table.Add("DispatchingUserName", e.DispatchingUserName);
                            table.Add("DispatchingRemark", e.DispatchingRemark);
                            table.Add("LastDispatchingID", order.ID);
                            table.Add("OrderPostID", e.OrderPostID);
                            table.Add("OrderPostName", e.OrderPostName);
                            table.Add("ManagementType", e.ManagementType);
                            table.Add("PurveyID", e.PurveyID);
                        }
                    }
                    // Arrival and completion data apply only for code "1" with StyleID "W".
                    // SpotCircs may already be present from the earlier optional block, hence the
                    // ContainsKey guard.
                    if (IsInInterface(interfaceArray, "1") && e.StyleID == "W")
                    {
                        table.Add("ArriveDate", e.ArriveDate);
                        table.Add("AccomplishTime", e.AccomplishTime);
                        if (!table.ContainsKey("SpotCircs")) table.Add("SpotCircs", e.SpotCircs);
                        if (!table.ContainsKey("MaterialInfo")) table.Add("MaterialInfo", e.MaterialInfo);
                        table.Add("BackOrderUserID", e.BackOrderUserID);
                        table.Add("BackOrderUserName", e.BackOrderUserName);
                        table.Add("WorkHour", e.WorkHour);
                        // Each of the three attachment IDs is allocated when it is zero and
                        // registered with SetFileID under its own field name.
                        long PhotoAnnexID = e.PhotoAnnexID;
                        if (PhotoAnnexID == 0) PhotoAnnexID = new SystemFile().getFileId();
                        table.Add("PhotoAnnexID", PhotoAnnexID);
                        this.SetFileID(PhotoAnnexID, "PhotoAnnexID");
                        long DealPhoto = e.DealPhoto;
                        if (DealPhoto == 0) DealPhoto = new SystemFile().getFileId();
                        table.Add("DealPhoto", DealPhoto);
                        this.SetFileID(DealPhoto, "DealPhoto");
                        long ConfirmationForm = e.ConfirmationForm;
                        if (ConfirmationForm == 0) ConfirmationForm = new SystemFile().getFileId();
                        table.Add("ConfirmationForm", ConfirmationForm);
                        this.SetFileID(ConfirmationForm, "ConfirmationForm");
                    }
                    // Codes 15, 16 and 17 share guarded keys so that a list such as "15,16" never
                    // adds one twice. The back-order user defaults to the current user unless the
                    // block for "1" already set it.
                    if (IsInInterface(interfaceArray, "15"))
                    {
                        table.Add("ProblemReason", e.ProblemReason);
                        table.Add("Solution", e.Solution);
                        if (!table.ContainsKey("SpotCircs")) table.Add("SpotCircs", e.SpotCircs);
                        if (!table.ContainsKey("MaterialInfo")) table.Add("MaterialInfo", e.MaterialInfo);
                        if (!table.ContainsKey("BackOrderUserID")) table.Add("BackOrderUserID", PublicFuction.CNullToStr(SystemUsers.UserID));
                        if (!table.ContainsKey("BackOrderUserName")) table.Add("BackOrderUserName", PublicFuction.CNullToStr(SystemUsers.UserName));
                    }
                    if (IsInInterface(interfaceArray, "16"))
                    {
                        if (!table.ContainsKey("SpotCircs")) table.Add("SpotCircs", e.SpotCircs);
                        if (!table.ContainsKey("MaterialInfo")) table.Add("MaterialInfo", e.MaterialInfo);
                        if (!table.ContainsKey("BackOrderUserID")) table.Add("BackOrderUserID", PublicFuction.CNullToStr(SystemUsers.UserID));
                        if (!table.ContainsKey("BackOrderUserName")) table.Add("BackOrderUserName", PublicFuction.CNullToStr(SystemUsers.UserName));
                    }
                    if (IsInInterface(interfaceArray, "17"))
                    {
                        if (!table.ContainsKey("SpotCircs")) table.Add("SpotCircs", e.SpotCircs);
                        if (!table.ContainsKey("MaterialInfo")) table.Add("MaterialInfo", e.MaterialInfo);
                        if (!table.ContainsKey("BackOrderUserID")) table.Add("BackOrderUserID", PublicFuction.CNullToStr(SystemUsers.UserID));
                        if (!table.ContainsKey("BackOrderUserName")) table.Add("BackOrderUserName", PublicFuction.CNullToStr(SystemUsers.UserName));
                    }
                    // Feedback arrangement fields apply only when code "20" is in the list.
                    if (IsInInterface(interfaceArray, "20"))
                    {
                        table.Add("FeedBackUserID", e.FeedBackUserID);
                        table.Add("FeedBackUserName", e.FeedBackUserName);
                        table.Add("FeedBackArrangeUserID", e.FeedBackArrangeUserID);
                        table.Add("FeedBackArrangeUserName", e.FeedBackArrangeUserName);
                        table.Add("FeedBackArrangeDateTime", e.FeedBackArrangeDateTime);
                    }
                }
                // Writes every column collected above in one update.
                new ServiceLib.Service().UpdateService(serviceID, table);

                // The remote sync is wrapped so that a failure is only logged and the created
                // service ID is still returned.
                try
                {
                    // Runs only when the caller supplied no FServicecode and this parameter read
                    // returns "1".
                    if (string.IsNullOrEmpty(e.FServicecode))
                    {
                        if (new SystemParamValue().getParamValue("60204041", "4").Equals("1"))
                        {
                            string sCode = string.Empty;
                            Hashtable param = new Hashtable();
                            param["ID"] = serviceID;
                            // sCode is filled through the ref argument. It is saved on the record
                            // only when non-empty.
                            new ServiceLib.Service().PostToLSForSyncInfo(param, ref sCode);
                            if (!string.IsNullOrEmpty(sCode))
                            {
                                new ServiceLib.Service().UpdateFServicecode(serviceID, sCode);
                            }
                        } 
                    }
                }
                catch (Exception ex)
                {
                    logger_Err.LogException("LS远程接口调用失败:", ex);
                }
            }
            return serviceID;
        }
        /// <summary>
        /// Returns Code 100 on success. The negative codes are -10080 for a failed alarm check,
        /// -10101 for missing property rights, -1 for a failed insert and -2 for a workflow error.
        /// It throws instead when no user is logged in.
        /// </summary>
        public ReturnCode CreateServiceByPuser(ServiceEntity e)
        {
            ReturnCode rs = new ReturnCode();
            rs.Code = 100;
            if (SystemUsers.UserID <= 0)
            {
                throw new Exception("您已经离线，请重新登录系统！");
            }
            // A positive ID takes precedence over BusinessID, and a positive result means the flow
            // was already started. In that case the record is updated instead of created.
            e.BusinessID = e.ID > 0 ? e.ID : e.BusinessID;
            // An empty reception date is replaced with the current time.
            e.ReceptionDate = string.IsNullOrEmpty(PublicFuction.CNullToDate(e.ReceptionDate, "yyyy-MM-dd")) ? DateTime.Now : e.ReceptionDate;
            if (e.BusinessID > 0) //启动过流程
            {
                // This is an exact match on a single interface code with StyleID "W"; other
                // combinations go straight to UpdateServiceNew.
                if ((e.InterfaceID == "18" || e.InterfaceID == "15" || e.InterfaceID == "16" || e.InterfaceID == "17"|| e.InterfaceID == "1") && e.StyleID == "W")
                {
                    // Only choice submissions from specific source and company pairs need the
                    // external check to pass before updating. When it fails, the method returns
                    // -10080 without updating.
                    if (e.IsChoice == 1 && ((e.Sources == "6" && SystemCompany.Company.CompanyID == 172) || (e.Sources == "12" && SystemCompany.Company.CompanyID == 104)))
                    {
                        string cusTitle = SystemCompany.Company.CompanyID == 172 ? "sollenor" : "明德 ";
                        DataTable dt = new DataTable();
                        DataSource.Query("select ServicesID from SR_Services where ID=" + e.BusinessID, null, dt);
                        if (dt != null && dt.Rows.Count > 0)
                        {
                            // Logs the business number passed to the external check.
                            new SystemOperationLog().add(string.Format("传给{0}接口的值:{1}", cusTitle, dt.Rows[0]["ServicesID"]));
                            if (this.GetWelvenex(cusTitle, PublicFuction.CNullToStr(dt.Rows[0]["ServicesID"])))
                            {
                                return this.UpdateServiceNew(e);
                            }
                            else
                            {
                                rs.Code = -10080;
                                rs.Summary = "警报未解除，提交失败";
                                return rs;
                            }
                        }
                    }
                    else
                    {
                        return this.UpdateServiceNew(e);
                    }
                }
                else
                {
                    return this.UpdateServiceNew(e);
                }
            }
            // Any row returned by GetUserPower blocks creation. The user names are joined and the
            // trailing comma is trimmed, e.g. rows A and B give "A,B".
            if (!string.IsNullOrEmpty(e.BindUsers) && e.PrecinctID != 0)
            {
                string userPower = string.Empty;
                DataTable dt = this.GetUserPower(e.BindUsers, e.PrecinctID);
                if (dt != null && dt.Rows.Count > 0)
                {
                    foreach (DataRow rowNew in dt.Rows)
                    {
                        userPower += PublicFuction.CNullToStr(rowNew["UserName"]) + ",";
                    }
                    rs.Code = -10101;
                    rs.Summary = "创建失败," + userPower.TrimEnd(new char[] { ',' }) + "无房产权限,请去设置中心设置相关人员的房产权限";
                    return rs;
                }
            }
            ServiceLib.Service service = new ServiceLib.Service();
            string customerTypeID = e.CustomerID > 0 ? "1" : this.GetCustomerTypeID();
            int StepID = e.StepID;
            // The step is looked up before the insert; its action name and jump step are used once
            // the flow starts.
            FlowStep step = GetAction(e.FlowID, StepID, e.ActionId);
            long serviceID = AddService(e);
            // A non-positive ID is treated as a creation failure here; Code stays 100 otherwise.
            if (serviceID <= 0)
            {
                rs.Code = -1;
                rs.Summary = "创建失败，数据异常，请联系管理员！";
            }
            Hashtable table = new Hashtable();
            // For NWCode "2520", a second update stores Site as an integer. A positive
            // PhotoAnnexID replaces the ReportPhoto value written by AddService.
            if (serviceID > 0 && e.NWCode == "2520")
            {
                table.Add("Site", PublicFuction.CNullToInt(e.Site));
                table.Add("NWCode", PublicFuction.CNullToStr(e.NWCode));
                if (e.PhotoAnnexID > 0)
                {
                    table.Add("ReportPhoto", e.PhotoAnnexID);
                }
                new ServiceLib.Service().UpdateService(serviceID, table);
            }
            // The workflow starts only while Code is still positive, so a failed insert skips it.
            if (rs.Code > 0)
            {
                try
                {
                    // StartFlow returns the workflow data ID, and the activity for the entity's
                    // step is loaded from it.
                    int WorkFlowDataID = this.StartFlow(e.FlowID.ToString(), serviceID, e.Title);
                    Activity activity = GetActivity(WorkFlowDataID, e.FlowID, StepID, "0");
                    // The activity is saved only when not yet persisted, then read so its current
                    // progress is up to date before acting.
                    if (!activity.IsPersistent)
                    {
                        activity.save();
                    }
                    activity.read();//更新当前进度
                    EInformation info = new EInformation();
                    // Advice carries the step's action name.
                    info.Advice = string.Format("{0}", step.ActionName, step.JumpStepName);
                    info.UserId = SystemUsers.UserID;
                    //判断是否结束流程，不是，则发到下一步的相关人员，是，流程结束
                    if (e.IsChoice == 1)
                    {
                        // Submits the chosen action, then records the bound users as handlers of
                        // the step's jump step.
                        activity.CurrProgress.doAction(activity, PublicFuction.CNullToInt(e.ActionId), info);//提交到下一步
                        WorkFlow wf = new WorkFlow();
                        wf.WF_ProgressUserInsert(WorkFlowDataID, (long)e.FlowID, step.JumpStep, e.BindUsers);
                        // The message names the next-step users. Without them, a short message is
                        // set only for source "10" when the company ID is 229.
                        if (GetNextSetpUserName(e.BindUsers) != "")
                        {
                            e.Message = "报事(" + GetServicesID(serviceID) + ")已提交至: \n" + GetNextSetpUserName(e.BindUsers);
                        }
                        else
                        {
                            if (e.Sources == "10" && SystemCompany.Company.CompanyID == 229)
                                e.Message = "报事(" + GetServicesID(serviceID) + ")已提交";
                        }
                    }
                    else
                    {
                        // Without a choice, the action is performed only when its flag is 5, which
                        // marks the service as finished.
                        FlowStep ac = GetAction(e.FlowID, e.StepID, e.ActionId);
                        if (ac.ActionFlag == 5)
                        {
                            activity.CurrProgress.doAction(activity, PublicFuction.CNullToInt(e.ActionId), info);//提交到下一步
                            e.Message = "报事已完成";
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The service row already exists at this point; only the flow failed, and the
                    // reason is returned in Summary.
                    rs.Code = -2;
                    rs.Summary = "创建失败,流程异常,原因:" + ex.Message;
                }
            }
            return rs;
        }
    }
}
