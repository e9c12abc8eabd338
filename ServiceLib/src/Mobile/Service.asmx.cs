/*
 * Escalates an existing service record by copying it into a new follow-up record, giving that
 * record a suffixed number, starting a workflow on it and routing its first handler. A helper
 * query finds a record's handlers together with their direct supervisors. Both escalation methods
 * run in the same order: load the original row by ID, check its step and routing sources, insert
 * the copy with add, write the remaining columns with UpdateService, start the flow, load and
 * advance the step activity, insert the next handler with WF_ProgressUserInsert, and finally call
 * UpdateOldService on the original. Results come back in a ReturnCode whose Code is 100 on success
 * and negative for each failed check, and whose Summary carries either the message or the routed
 * user names. The current user comes from SystemUsers. UpgradeService also handles a changed
 * service type, a caller-chosen handler and a bound reviewer, while UpgradeProject routes only to
 * a department manager or a direct supervisor.
 */
using System;
using System.Collections;
using System.Data;
using System.Web.Services;
using BelleRia.Base;
using BelleRia.Ado;
using WorkFlowLib;
using BelleRia.Entities;

namespace ServiceLib.Mobile
{
    /// <summary>
    /// 报事升级
    /// </summary>
    public partial class Service : BelleRia.BusinessBase
    {
        #region 报事升级
        /// <summary>
        /// 报事升级
        /// </summary>
        /// <param name="ID">报事ID</param>
        /// <param name="FlowID">步骤</param>
        /// <param name="ServiceTypeID">升级后服务类型</param>
        /// <param name="Assigner">指定处理人</param>
        /// <returns></returns>
        public BelleRia.Base.ReturnCode UpgradeService(long ID, long FlowID, string ServiceTypeID,string Assigner)
        {
            // Holds the flow the follow-up record will run. Zero means no flow has been found yet,
            // and the check further down treats any value of 0 or less as missing.
            long tempFlowID = 0;
            BelleRia.Base.ReturnCode returnCode = new BelleRia.Base.ReturnCode();
            // Code starts at 100. Each failed check below sets a negative value and returns, and
            // the catch sets -2. So 100 is returned after a successful routing, and also when no
            // record matches the ID or add yields no positive ID.
            returnCode.Code = 100;
            // An offline session throws instead of returning a code, so callers must handle the
            // exception.
            if (SystemUsers.UserID <= 0)//判断登录是否离线
            {
                throw new Exception("您已经离线，请重新登录系统！");
            }
            ServiceLib.Service cService = new ServiceLib.Service();
            // Only the first matching row is used. When no row matches, the method returns code
            // 100 with no summary.
            System.Data.DataTable dt = cService.findService(" And A.ID=" + ID);
            if (dt.Rows.Count > 0)
            {
                //判断如果这个单已经被升级过,返回code -103
                if (PublicFuction.CNullToInt(dt.Rows[0]["IsToUpgrade"]) == 1)
                {
                    // This is checked before any flow or reviewer lookup. A record that was
                    // already escalated therefore stops here even if its flow settings are
                    // missing, and nothing is written.
                    returnCode.Code = -103;
                    returnCode.Summary = "该报事已经升级，无需重复升级，请确认后闭单！";
                    return returnCode;
                }
                System.Data.DataTable customerFlowdt;
                // ServiceTypeID "0" means keep the original type and use the caller's FlowID. Any
                // other value looks up the flow configured for the new type in this precinct. If
                // that lookup returns no row, tempFlowID stays 0.
                if (ServiceTypeID != "0")
                {
                    // Only FlowId from the first result row is read. The precinct passed is the
                    // original record's, not one chosen by the caller.
                    customerFlowdt = GetNextProcessUser("8", PublicFuction.CNullToStr(dt.Rows[0]["PrecinctID"]), "1", "1", "0", ServiceTypeID);
                    if (customerFlowdt.Rows.Count > 0)
                        tempFlowID = PublicFuction.CNullToInt64(customerFlowdt.Rows[0]["FlowId"]);
                }
                else if (ServiceTypeID == "0")
                {
                    // With "0", the caller's FlowID is used unchanged, so a caller passing 0 or a
                    // negative FlowID gets -3 below.
                    tempFlowID = FlowID;
                }
                // A non-positive flow to start (tempFlowID) stops the call with -3 before any
                // record is created.
                if (tempFlowID <= 0)
                {
                    // The missing-reviewer check below also uses -3, so callers can tell the two
                    // failures apart only by Summary.
                    returnCode.Code = -3;
                    returnCode.Summary = "找不到当前项目对应投诉流程，请先设置相应投诉流程！";
                    return returnCode;
                }
                //判断回访是否要求报事指定审核人
                string bindUser = new BelleRia.Ado.SystemParamValue().getParamValue("60203006", "34");
                //如果不存在报事审核人,提示
                if (bindUser == "1" && string.IsNullOrEmpty(GetBindUsers(ID)))
                {

                    // This is returned before the step check, so a missing reviewer is reported
                    // even for a record that has not yet passed step 2.
                    returnCode.Code = -3;
                    returnCode.Summary = "找不到相关报事审核人，请先设置相应报事审核人";
                    return returnCode;
                }
                // The escalation is allowed only once the original has moved past step 2.
                // Otherwise it returns -102.
                if (PublicFuction.CNullToInt64(dt.Rows[0]["CurrentStep"]) > 2)
                {
                    // A positive result is treated as a department manager to route to. On its own
                    // it is enough to continue, even when no operator or supervisor row is found.
                    long tempUserID = GetDepartmentUserID(ID);
                    // This empty table only serves as a starting value. The operator lookup below
                    // replaces it, using the caller's FlowID even when a new service type chose a
                    // different tempFlowID.
                    System.Data.DataTable dRes = new System.Data.DataTable();
                    // 去检查下一步骤有没有经理。
                    dRes = GetOperatorSet(PublicFuction.CNullToInt(FlowID), ID);
                    // If the step has no configured operator, the supervisors of the original
                    // record's handlers are used instead.
                    if (dRes == null || dRes.Rows.Count <= 0) //如果该环节没有操作人 则把接待人的上级当操作人
                        dRes = GetDirectSupervisor(PublicFuction.CNullToInt(FlowID), ID);
                    // Continues when any routing source exists: an operator or supervisor row, a
                    // department manager, a chosen handler, or a bound reviewer.
                    if (dRes.Rows.Count > 0 || tempUserID > 0 || Assigner != "0" || bindUser == "1")
                    {
                        // A row alone is not enough. It must name a direct supervisor unless a
                        // department manager was found, a handler was chosen or a bound reviewer
                        // is required. Otherwise the call returns -100.
                        if ((dRes.Rows.Count > 0 && PublicFuction.CNullToInt64(dRes.Rows[0]["DirectSupervisor"]) > 0) || tempUserID > 0 || Assigner != "0" || bindUser == "1")
                        {
                            ServiceLib.Service ssPro = new ServiceLib.Service();
                            // Creates the follow-up as a copy of the original. Only the service
                            // type (when not "0"), the flow ID, both timestamps (now) and the
                            // creator (the current user) differ. It returns the new ID, and a
                            // non-positive result skips all later steps and leaves code 100.
                            long intServices = ssPro.add(PublicFuction.CNullToInt64(dt.Rows[0]["PrecinctID"]),
                                            PublicFuction.CNullToStr(dt.Rows[0]["CustomerID"]),
                                            PublicFuction.CNullToStr(dt.Rows[0]["CustomerTypeID"]),
                                            PublicFuction.CNullToStr(dt.Rows[0]["CustomerName"]),
                                            PublicFuction.CNullToStr(dt.Rows[0]["CustomerRoomID"]),
                                            PublicFuction.CNullToStr(dt.Rows[0]["CustomerRoomName"]),
                                            PublicFuction.CNullToStr(dt.Rows[0]["ContactName"]),
                                            PublicFuction.CNullToStr(dt.Rows[0]["ContactPhone"]),
                                            PublicFuction.CNullToStr(dt.Rows[0]["ContactAddress"]),
                                            PublicFuction.CNullToStr(dt.Rows[0]["AgentName"]),
                                            PublicFuction.CNullToStr(dt.Rows[0]["AgentPhoto"]),
                                            PublicFuction.CNullToInt(ServiceTypeID == "0" ? dt.Rows[0]["ServiceTypeID"] : ServiceTypeID),
                                            PublicFuction.CNullToStr(dt.Rows[0]["ServiceLevel"]),
                                            PublicFuction.CNullToStr(dt.Rows[0]["Sources"]),
                                            PublicFuction.CNullToStr(dt.Rows[0]["Title"]),
                                            PublicFuction.CNullToStr(dt.Rows[0]["Content"]),
                                            PublicFuction.CNullToDate(dt.Rows[0]["AppointDate"]),
                                            PublicFuction.CNullToDate(dt.Rows[0]["ExpectedDate"]),
                                            DateTime.Now,
                                            PublicFuction.CNullToInt(dt.Rows[0]["ReceptionUserID"]),
                                            PublicFuction.CNullToInt(dt.Rows[0]["CustomerManager"]),
                                            PublicFuction.CNullToStr(dt.Rows[0]["Annex"]),
                                            PublicFuction.CNullToStr(dt.Rows[0]["RecordingAnnex"]),
                                            PublicFuction.CNullToDec(dt.Rows[0]["Costs"]),
                                            PublicFuction.CNullToStr(dt.Rows[0]["IsRepeat"]),
                                            PublicFuction.CNullToStr(dt.Rows[0]["RelatedServicesID"]),
                                            DateTime.Now,
                                            PublicFuction.CNullToInt(SystemUsers.UserID),
                                            PublicFuction.CNullToStr(dt.Rows[0]["Remark"]),
                                            PublicFuction.CNullToStr(dt.Rows[0]["HouseType"]),
                                            PublicFuction.CNullToStr((object)dt.Rows[0]["ItemTypeID"]),
                                            PublicFuction.CNullToStr(tempFlowID),
                                            PublicFuction.CNullToStr(dt.Rows[0]["LeaderRemark"]),
                                            ""
                                            );
                            if (intServices > 0)
                            {
                                
                                // Fields that add does not take are written onto the new record by
                                // UpdateService after the insert.
                                System.Collections.Hashtable uphsTable = new System.Collections.Hashtable();
                                // Every key matches the column it is read from in the original
                                // row. Hashtable.Add throws on a key that is already present, so
                                // each key in this first group is added exactly once.
                                uphsTable.Add("ReportPhoto", PublicFuction.CNullToStr(dt.Rows[0]["ReportPhoto"]));
 
                                // ServiceKind and the flag columns are read as int, the department
                                // ID and Site as 64-bit numbers, and the customer user ID as text.
                                uphsTable.Add("ServiceKind", PublicFuction.CNullToInt(dt.Rows[0]["ServiceKind"]));
                                uphsTable.Add("CustomerUserID", PublicFuction.CNullToStr(dt.Rows[0]["CustomerUserID"]));
                                uphsTable.Add("CustomerDepartmentID", PublicFuction.CNullToInt64(dt.Rows[0]["CustomerDepartmentID"]));
                                uphsTable.Add("CustomerDepartmentName", PublicFuction.CNullToStr(dt.Rows[0]["CustomerDepartmentName"]));
                                uphsTable.Add("IsDirectReply", PublicFuction.CNullToInt(dt.Rows[0]["IsDirectReply"]));
                                uphsTable.Add("IsNightService", PublicFuction.CNullToInt(dt.Rows[0]["IsNightService"]));
                                uphsTable.Add("IsChargePay", PublicFuction.CNullToInt(dt.Rows[0]["IsChargePay"]));
                                uphsTable.Add("Site", PublicFuction.CNullToInt64(dt.Rows[0]["Site"]));
                                uphsTable.Add("CustomerRemark", PublicFuction.CNullToStr(dt.Rows[0]["CustomerRemark"]));

                                // OriginID is copied unchanged, unlike LastID further down, which
                                // points at the record being escalated.
                                uphsTable.Add("OriginID", PublicFuction.CNullToInt(dt.Rows[0]["OriginID"]));
                                string[] infTemp;
                                // InterfaceID is the comma-separated list of form configurations
                                // for the routed step. It decides which handling fields are
                                // carried over. Form "1" copies the original handling result only
                                // for StyleCatalog "W". Forms 15, 16 and 17 record the current
                                // user as the back-order user.
                                if (dRes.Rows.Count > 0 && dRes.Rows[0]["InterfaceID"] != null && PublicFuction.CNullToStr(dRes.Rows[0]["InterfaceID"]) != "")
                                {
                                    //将表单配置表对应的字段 添加到 Table中,复制值使用。
                                    infTemp = dRes.Rows[0]["InterfaceID"].ToString().Split(',');
                                    // IsInInterface receives the split list and one form number.
                                    // Split does not trim spaces around items, so a list written
                                    // as "1, 15" yields the item " 15".
                                    if (IsInInterface(infTemp, "1") && PublicFuction.CNullToStr(dt.Rows[0]["StyleCatalog"]) == "W")
                                    {
                                        // The original's arrival and completion times, site notes,
                                        // back-order user, work hours, photos and confirmation
                                        // form are copied. The follow-up therefore starts with
                                        // that handling already recorded.
                                        uphsTable.Add("ArriveDate", PublicFuction.CNullToDate(dt.Rows[0]["ArriveDate"]));
                                        uphsTable.Add("AccomplishTime", PublicFuction.CNullToDate(dt.Rows[0]["AccomplishTime"]));
                                        uphsTable.Add("SpotCircs", PublicFuction.CNullToStr(dt.Rows[0]["SpotCircs"]));
                                        uphsTable.Add("BackOrderUserID", PublicFuction.CNullToStr(dt.Rows[0]["BackOrderUserID"]));
                                        uphsTable.Add("BackOrderUserName", PublicFuction.CNullToStr(dt.Rows[0]["BackOrderUserName"]));
                                        uphsTable.Add("WorkHour", PublicFuction.CNullToDec(dt.Rows[0]["WorkHour"]));
                                        uphsTable.Add("PhotoAnnexID", PublicFuction.CNullToStr(dt.Rows[0]["PhotoAnnexID"]));
                                        uphsTable.Add("DealPhoto", PublicFuction.CNullToStr(dt.Rows[0]["DealPhoto"]));
                                        uphsTable.Add("ConfirmationForm", PublicFuction.CNullToStr(dt.Rows[0]["ConfirmationForm"]));
                                    }
                                    // When form 15 is listed, the fault reason and the solution
                                    // are copied as well.
                                    if (IsInInterface(infTemp, "15"))
                                    {
                                        //故障类型，
                                        uphsTable.Add("ProblemReason", PublicFuction.CNullToStr(dt.Rows[0]["ProblemReason"]));
                                        //解决方案
                                        uphsTable.Add("Solution", PublicFuction.CNullToStr(dt.Rows[0]["Solution"]));
                                        // The indexer is used instead of Add because the form "1"
                                        // block may already have added SpotCircs and the
                                        // back-order keys. Hashtable.Add would throw on such a
                                        // duplicate key, while the indexer simply overwrites it.
                                        uphsTable["SpotCircs"] = PublicFuction.CNullToStr(dt.Rows[0]["SpotCircs"]);
                                        // Here the escalating user is recorded as the handler, not
                                        // the original handler.
                                        uphsTable["BackOrderUserID"] = PublicFuction.CNullToStr(SystemUsers.UserID);
                                        uphsTable["BackOrderUserName"] = PublicFuction.CNullToStr(SystemUsers.UserName);
                                    }
                                    if (IsInInterface(infTemp, "16"))
                                    {
                                        //公共办需要字段

                                        uphsTable["SpotCircs"] = PublicFuction.CNullToStr(dt.Rows[0]["SpotCircs"]);
                                        // Forms 16 and 17 set the same three keys to the same
                                        // values as form 15. When several of these forms are
                                        // listed, the later block just rewrites identical values.
                                        uphsTable["BackOrderUserID"] = PublicFuction.CNullToStr(SystemUsers.UserID);
                                        uphsTable["BackOrderUserName"] = PublicFuction.CNullToStr(SystemUsers.UserName);
                                    }
                                    if (IsInInterface(infTemp, "17"))
                                    {
                                        //道闸需要字段

                                        uphsTable["SpotCircs"] = PublicFuction.CNullToStr(dt.Rows[0]["SpotCircs"]);
                                        uphsTable["BackOrderUserID"] = PublicFuction.CNullToStr(SystemUsers.UserID);
                                        uphsTable["BackOrderUserName"] = PublicFuction.CNullToStr(SystemUsers.UserName);
                                    }
                                }
                                // Both variables start as the original number. gsServicesid is
                                // rebuilt below, while strSourceServicesID keeps the original
                                // number for LastServicesID.
                                string strSourceServicesID = PublicFuction.CNullToStr(dt.Rows[0]["ServicesID"]);
                                string gsServicesid = PublicFuction.CNullToStr(dt.Rows[0]["ServicesID"]);
                                // The suffix is replaced only when the dash is past the first
                                // character and the record has been escalated before; otherwise a
                                // new suffix is appended.
                                if (strSourceServicesID.IndexOf("-") > 0 && PublicFuction.CNullToInt(dt.Rows[0]["UpgradeTimes"]) > 0)
                                {
                                    // The new number keeps the root of the original and bumps the
                                    // suffix. For example, "S001-2" with UpgradeTimes 2 becomes
                                    // "S001-3", while "S001" with UpgradeTimes 0 becomes "S001-1".
                                    // A number that has a dash but UpgradeTimes 0 gets a suffix
                                    // appended, so "A-B" becomes "A-B-1".
                                    gsServicesid = strSourceServicesID.Substring(0, strSourceServicesID.LastIndexOf("-")) + "-" + (PublicFuction.CNullToInt(dt.Rows[0]["UpgradeTimes"]) + 1).ToString();
                                }
                                else
                                {
                                    // This branch also covers a number whose only dash is its
                                    // first character. For example, "-7" with UpgradeTimes 4 has
                                    // IndexOf 0, which fails the test, so it becomes "-7-5".
                                    gsServicesid = strSourceServicesID + "-" + (PublicFuction.CNullToInt(dt.Rows[0]["UpgradeTimes"]) + 1).ToString();
                                }
                                uphsTable.Add("ServicesID", gsServicesid);
                                // LastID and LastServicesID link the follow-up to the original
                                // record. UpgradeTimes is one more than the original's, which
                                // feeds the next suffix.
                                uphsTable.Add("LastID", PublicFuction.CNullToInt64(ID));
                                uphsTable.Add("LastServicesID", PublicFuction.CNullToStr(strSourceServicesID));
                                // RepairType is set to 1 on every follow-up, whatever value the
                                // original held.
                                uphsTable.Add("RepairType", 1);
                                uphsTable.Add("UpgradeTimes",PublicFuction.CNullToInt(dt.Rows[0]["UpgradeTimes"]) + 1);
                                uphsTable.Add("PublicRoomEquipID", PublicFuction.CNullToInt(dt.Rows[0]["PublicRoomEquipID"]));
                                uphsTable.Add("PublicRoomFaultID", PublicFuction.CNullToInt(dt.Rows[0]["PublicRoomFaultID"]));
                                ServiceLib.Service s = new ServiceLib.Service();
                                s.UpdateService(intServices, uphsTable);
                                //表单分支。 
                                if (returnCode.Code > 0)
                                {
                                    try
                                    {
                                        
                                        // The step-1 action of the follow-up flow is read before
                                        // the flow starts. Its JumpStep is the step the handler is
                                        // attached to after the action runs.
                                        FlowStep paus = GetAction(PublicFuction.CNullToInt(tempFlowID), 1);
                                         
                                        // StartFlow returns the flow instance ID. GetActivity and
                                        // WF_ProgressUserInsert use that ID, not the record ID.
                                        int intRes = StartFlow(PublicFuction.CNullToStr(tempFlowID), intServices, PublicFuction.CNullToStr(dt.Rows[0]["Title"]));
                                        // The activity for step 1 of tempFlowID in the new
                                        // instance intRes may not be stored yet, which the
                                        // IsPersistent test below handles.
                                        BelleRia.Business.Workflow.Activity activity = GetActivity(intRes, tempFlowID, 1);
                                        // A new activity is saved first if needed, then read, so
                                        // that CurrProgress is loaded before doAction uses it.
                                        if (!activity.IsPersistent)
                                        {
                                            activity.save();
                                        }
                                        activity.read();
                                        // The advice text becomes paus.ActionName, and the action
                                        // is recorded under the escalating user's ID.
                                        EInformation ei = new EInformation();
                                        ei.Advice = string.Format("{0}",
                                            paus.ActionName, paus.JumpStepName);
                                        ei.UserId = SystemUsers.UserID;
                                        // Performs the step-1 action as the current user, which
                                        // moves the flow on to paus.JumpStep.
                                        activity.CurrProgress.doAction(activity, PublicFuction.CNullToInt(paus.ActionID), ei);
                                        // Routing order: the bound reviewer wins when the
                                        // parameter is on. Next comes the department manager, but
                                        // only when no handler was chosen. Then the chosen
                                        // handler, and last the direct supervisor from dRes.
                                        if (bindUser == "1")
                                        {
                                            // GetBindUsers is called again here and twice more in
                                            // the summary line. The inserted handler and the names
                                            // shown therefore come from separate reads of the
                                            // reviewer list.
                                            new WorkFlow().WF_ProgressUserInsert(intRes, tempFlowID, paus.JumpStep, GetBindUsers(ID));
                                            // The summary starts with the name of the handler on
                                            // the first dRes row, or with nothing when there is no
                                            // row. For example, an empty dRes yields "的报事审核人："
                                            // followed by the reviewer names.
                                            returnCode.Summary = (dRes.Rows.Count > 0 ? GetNextSetpUserName(PublicFuction.CNullToInt64(dRes.Rows[0]["UserID"]).ToString()) : "") + "的报事审核人：" + GetNextSetpUserName(GetBindUsers(ID));
                                            // As in every successful branch, the original is
                                            // updated last, after the handler insert and the
                                            // summary have been produced.
                                            UpdateOldService(PublicFuction.CNullToInt64(ID));
                                        }
                                        else
                                        {
                                            // The department manager is used only when no handler
                                            // was chosen. A chosen handler always takes precedence
                                            // over the manager.
                                            if (tempUserID > 0 && Assigner == "0")
                                            {
                                                // tempUserID is positive here, and its text form is
                                                // passed as the handler for paus.JumpStep.
                                                new WorkFlow().WF_ProgressUserInsert(intRes, tempFlowID, paus.JumpStep, tempUserID.ToString());
                                                returnCode.Summary = (dRes.Rows.Count > 0 ? GetNextSetpUserName(PublicFuction.CNullToInt64(dRes.Rows[0]["UserID"]).ToString()) : "") + "的部门经理：" + GetNextSetpUserName(tempUserID.ToString());
                                                UpdateOldService(PublicFuction.CNullToInt64(ID));

                                            }
                                            else
                                            {
                                                // This is reached either when no manager was found
                                                // or when a handler was chosen. A chosen handler is
                                                // inserted as given and is not checked against the
                                                // operator rows.
                                                if (Assigner != "0")
                                                {
                                                    new WorkFlow().WF_ProgressUserInsert(intRes, tempFlowID, paus.JumpStep, Assigner);
                                                    // The summary names only the chosen handler, not the
                                                    // original handler from dRes.
                                                    returnCode.Summary = "指定处理人：" + GetNextSetpUserName(Assigner);
                                                }
                                                else
                                                {
                                                    // Reaching this branch means there is no manager, no
                                                    // chosen handler and no reviewer. The guard above
                                                    // must then have passed through its first clause, so
                                                    // dRes has a row with a positive DirectSupervisor.
                                                    new WorkFlow().WF_ProgressUserInsert(intRes, tempFlowID, paus.JumpStep, PublicFuction.CNullToInt64(dRes.Rows[0]["DirectSupervisor"]).ToString());
                                                    // The summary has the form
                                                    // "<handler>的直属领导：<supervisor>", with both names
                                                    // resolved from the first dRes row.
                                                    returnCode.Summary = GetNextSetpUserName(PublicFuction.CNullToInt64(dRes.Rows[0]["UserID"]).ToString()) + "的直属领导：" + GetNextSetpUserName(PublicFuction.CNullToInt64(dRes.Rows[0]["DirectSupervisor"]).ToString());
                                                }
                                                // The original record is updated only after the
                                                // follow-up has been routed.
                                                UpdateOldService(PublicFuction.CNullToInt64(ID));

                                            }
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        // Any exception from starting the flow or routing becomes
                                        // code -2. The new record written by add and UpdateService
                                        // is kept, and UpdateOldService is not reached.
                                        returnCode.Code = -2;
                                        // ex.Message is appended to the fixed text, so the caller
                                        // sees the underlying error from StartFlow, GetActivity,
                                        // doAction or the handler insert.
                                        returnCode.Summary = "创建失败,流程异常,原因:" + ex.Message;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // This is reached only when no manager, chosen handler or reviewer
                            // applies and the first row's DirectSupervisor is 0 or less. The outer
                            // test then guarantees a row exists, so the ternary below always finds
                            // one.
                            returnCode.Code = -100;
                            returnCode.Summary = "该流程第二步处理人" + (dRes.Rows.Count > 0 ? GetNextSetpUserName(PublicFuction.CNullToInt64(dRes.Rows[0]["UserID"]).ToString()) : "") + "没有直属领导!";
                        }
                    }
                    else
                    {
                        // This is reached when there is no operator or supervisor row, no
                        // department manager and no chosen handler (Assigner "0"), and the
                        // reviewer rule is off.
                        returnCode.Code = -101;
                        returnCode.Summary = "该流程第二步没有处理人";
                    }
                }
                else
                {
                    // For example, CurrentStep 2 lands here with -102, while CurrentStep 3 passes
                    // the step check.
                    returnCode.Code = -102;
                    returnCode.Summary = "该流程设置有误,回访步骤必须在第三步或之后!";
                }
            }
            // Every path that did not return early ends here, including the catch path with -2 and
            // the case where no record matched.
            return returnCode;
        }
        #endregion

        #region 报事项目升级
        /// <summary>
        /// 报事工程项目升级
        /// </summary>
        /// <param name="ID">报事ID</param>
        /// <param name="FlowID">流程ID</param>
        /// <returns></returns>
        public BelleRia.Base.ReturnCode UpgradeProject(long ID, long FlowID)
        {
            // Same contract as UpgradeService: 100 on success or when nothing is found, negative
            // codes for failed checks, and an exception when the session is offline.
            BelleRia.Base.ReturnCode returnCode = new BelleRia.Base.ReturnCode();
            returnCode.Code = 100;
            if (SystemUsers.UserID <= 0)//判断登录是否离线
            {
                throw new Exception("您已经离线，请重新登录系统！");
            }
            ServiceLib.Service cService = new ServiceLib.Service();
            // Unlike UpgradeService, there is no IsToUpgrade check, no service type lookup and no
            // test that FlowID is positive. The caller's FlowID is used as given.
            System.Data.DataTable dt = cService.findService(" And A.ID=" + ID);
            if (dt.Rows.Count > 0)
            {
                // Project escalation requires the original to be past step 4. Otherwise it returns
                // -102.
                if (PublicFuction.CNullToInt64(dt.Rows[0]["CurrentStep"]) > 4)
                {
                    // A positive result is used as the department manager and is enough on its own
                    // to continue, even with no supervisor rows.
                    long tempUserID = GetDepartmentUserID(ID);
                    System.Data.DataTable dRes;
                    // Unlike service escalation, there is no configured-operator lookup here.
                    // Routing relies only on the handlers' direct supervisors and the department
                    // manager.
                    dRes = GetDirectSupervisor(PublicFuction.CNullToInt(FlowID), ID);
                    // With no chosen handler or reviewer in this method, only these two sources
                    // count. If neither is present, the call returns -101.
                    if (dRes.Rows.Count > 0 || tempUserID>0)
                    {
                        // A direct supervisor on the first row is required unless a department
                        // manager exists. Otherwise the call returns -100.
                        if (tempUserID > 0 || PublicFuction.CNullToInt64(dRes.Rows[0]["DirectSupervisor"]) > 0)
                        {
                            ServiceLib.Service ssPro = new ServiceLib.Service();
                            // The copy keeps the original ServiceTypeID and takes the caller's
                            // FlowID as its flow. The other arguments match the copy made in
                            // UpgradeService.
                            long intServices = ssPro.add(PublicFuction.CNullToInt64(dt.Rows[0]["PrecinctID"]),
                                            PublicFuction.CNullToStr(dt.Rows[0]["CustomerID"]),
                                            PublicFuction.CNullToStr(dt.Rows[0]["CustomerTypeID"]),
                                            PublicFuction.CNullToStr(dt.Rows[0]["CustomerName"]),
                                            PublicFuction.CNullToStr(dt.Rows[0]["CustomerRoomID"]),
                                            PublicFuction.CNullToStr(dt.Rows[0]["CustomerRoomName"]),
                                            PublicFuction.CNullToStr(dt.Rows[0]["ContactName"]),
                                            PublicFuction.CNullToStr(dt.Rows[0]["ContactPhone"]),
                                            PublicFuction.CNullToStr(dt.Rows[0]["ContactAddress"]),
                                            PublicFuction.CNullToStr(dt.Rows[0]["AgentName"]),
                                            PublicFuction.CNullToStr(dt.Rows[0]["AgentPhoto"]),
                                            PublicFuction.CNullToInt(dt.Rows[0]["ServiceTypeID"]),
                                            PublicFuction.CNullToStr(dt.Rows[0]["ServiceLevel"]),
                                            PublicFuction.CNullToStr(dt.Rows[0]["Sources"]),
                                            PublicFuction.CNullToStr(dt.Rows[0]["Title"]),
                                            PublicFuction.CNullToStr(dt.Rows[0]["Content"]),
                                            PublicFuction.CNullToDate(dt.Rows[0]["AppointDate"]),
                                            PublicFuction.CNullToDate(dt.Rows[0]["ExpectedDate"]),
                                            DateTime.Now,
                                            PublicFuction.CNullToInt(dt.Rows[0]["ReceptionUserID"]),
                                            PublicFuction.CNullToInt(dt.Rows[0]["CustomerManager"]),
                                            PublicFuction.CNullToStr(dt.Rows[0]["Annex"]),
                                            PublicFuction.CNullToStr(dt.Rows[0]["RecordingAnnex"]),
                                            PublicFuction.CNullToDec(dt.Rows[0]["Costs"]),
                                            PublicFuction.CNullToStr(dt.Rows[0]["IsRepeat"]),
                                            PublicFuction.CNullToStr(dt.Rows[0]["RelatedServicesID"]),
                                            DateTime.Now,
                                            PublicFuction.CNullToInt(SystemUsers.UserID),
                                            PublicFuction.CNullToStr(dt.Rows[0]["Remark"]),
                                            PublicFuction.CNullToStr(dt.Rows[0]["HouseType"]),
                                            PublicFuction.CNullToStr((object)dt.Rows[0]["ItemTypeID"]),
                                            PublicFuction.CNullToStr(FlowID),
                                            PublicFuction.CNullToStr(dt.Rows[0]["LeaderRemark"]),
                                            ""
                                            );
                            // A non-positive ID skips all routing, and the method returns 100 with
                            // no summary.
                            if (intServices > 0)
                            {
                                System.Collections.Hashtable uphsTable = new System.Collections.Hashtable();
                                // This column set differs from UpgradeService's. It covers order,
                                // dispatch, check and review details and the equipment ID, and has
                                // no handling, back-order or public room fields.
                                uphsTable.Add("ReportPhoto", PublicFuction.CNullToStr(dt.Rows[0]["ReportPhoto"]));
                                uphsTable.Add("ServiceKind", PublicFuction.CNullToInt(dt.Rows[0]["ServiceKind"]));
                                //外管系统添加。
                                uphsTable.Add("WyglEquipID", PublicFuction.CNullToInt(dt.Rows[0]["WyglEquipID"]));
                                //以下是工程项目添加。
                                if (!string.IsNullOrEmpty(PublicFuction.CNullToDate(dt.Rows[0]["BaseFinishTime"], "yyyy-MM-dd")))
                                    uphsTable.Add("BaseFinishTime", dt.Rows[0]["BaseFinishTime"]);
                                // The date is formatted only to test that it holds a value. When
                                // it does, the raw column value is stored rather than the
                                // formatted text. BaseFinishTime above follows the same rule.
                                if (!string.IsNullOrEmpty(PublicFuction.CNullToDate(dt.Rows[0]["DistributeDate"], "yyyy-MM-dd")))
                                    uphsTable.Add("DistributeDate", dt.Rows[0]["DistributeDate"]);

                                uphsTable.Add("OriginID", PublicFuction.CNullToInt(dt.Rows[0]["OriginID"]));
                                // Ordering user, department and post are copied with the same text
                                // or 64-bit conversion as their original columns.
                                uphsTable.Add("OrderUserID", PublicFuction.CNullToStr(dt.Rows[0]["OrderUserID"]));
                                uphsTable.Add("OrderUserName", PublicFuction.CNullToStr(dt.Rows[0]["OrderUserName"]));
                                uphsTable.Add("OrderDepartment", PublicFuction.CNullToInt64(dt.Rows[0]["OrderDepartment"]));
                                uphsTable.Add("OrderDepartmentName", PublicFuction.CNullToStr(dt.Rows[0]["OrderDepartmentName"]));
                                uphsTable.Add("DispatchingUserID", PublicFuction.CNullToInt64(dt.Rows[0]["DispatchingUserID"]));
                                uphsTable.Add("DispatchingUserName", PublicFuction.CNullToStr(dt.Rows[0]["DispatchingUserName"]));
                                uphsTable.Add("DispatchingRemark", PublicFuction.CNullToStr(dt.Rows[0]["DispatchingRemark"]));
                                uphsTable.Add("OrderPostID", PublicFuction.CNullToInt64(dt.Rows[0]["OrderPostID"]));
                                uphsTable.Add("OrderPostName", PublicFuction.CNullToStr(dt.Rows[0]["OrderPostName"]));

                                // Unlike the two dates above, the materials amount and the check
                                // and review details are added whether or not they hold a value.
                                uphsTable.Add("MaterialsAmount", PublicFuction.CNullToDec(dt.Rows[0]["MaterialsAmount"]));
                                uphsTable.Add("CheckDate", PublicFuction.CNullToDate(dt.Rows[0]["CheckDate"]));
                                uphsTable.Add("CheckUserID", PublicFuction.CNullToInt64(dt.Rows[0]["CheckUserID"]));
                                uphsTable.Add("CheckUserName", PublicFuction.CNullToStr(dt.Rows[0]["CheckUserName"]));
                                uphsTable.Add("CheckDepartment", PublicFuction.CNullToInt64(dt.Rows[0]["CheckDepartment"]));
                                uphsTable.Add("CheckDepartmentName", PublicFuction.CNullToStr(dt.Rows[0]["CheckDepartmentName"]));
                                uphsTable.Add("CheckRemark", PublicFuction.CNullToStr(dt.Rows[0]["CheckRemark"]));
                                uphsTable.Add("ReviewDate", PublicFuction.CNullToDate(dt.Rows[0]["ReviewDate"]));
                                uphsTable.Add("ReviewUserID", PublicFuction.CNullToInt64(dt.Rows[0]["ReviewUserID"]));
                                uphsTable.Add("ReviewUserName", PublicFuction.CNullToStr(dt.Rows[0]["ReviewUserName"]));
                                uphsTable.Add("ReviewDepartment", PublicFuction.CNullToInt64(dt.Rows[0]["ReviewDepartment"]));
                                uphsTable.Add("ReviewDepartmentName", PublicFuction.CNullToStr(dt.Rows[0]["ReviewDepartmentName"]));
                                uphsTable.Add("ReviewRemark", PublicFuction.CNullToStr(dt.Rows[0]["ReviewRemark"]));
                                string strSourceServicesID = PublicFuction.CNullToStr(dt.Rows[0]["ServicesID"]);
                                string gsServicesid = PublicFuction.CNullToStr(dt.Rows[0]["ServicesID"]);
                                // The numbering rule is the same as in UpgradeService. For
                                // example, "P9-1" with UpgradeTimes 1 has its dash at index 2, so
                                // it becomes "P9" + "-" + "2" = "P9-2".
                                if (strSourceServicesID.IndexOf("-") > 0 && PublicFuction.CNullToInt(dt.Rows[0]["UpgradeTimes"]) > 0)
                                {
                                    gsServicesid = strSourceServicesID.Substring(0, strSourceServicesID.LastIndexOf("-")) + "-" + (PublicFuction.CNullToInt(dt.Rows[0]["UpgradeTimes"]) + 1).ToString();
                                }
                                else
                                {
                                    gsServicesid = strSourceServicesID + "-" + (PublicFuction.CNullToInt(dt.Rows[0]["UpgradeTimes"]) + 1).ToString();
                                }
                                uphsTable.Add("ServicesID", gsServicesid);
                                // LastID, LastServicesID, RepairType and UpgradeTimes are set as
                                // in UpgradeService and link the copy to the original.
                                uphsTable.Add("LastID", PublicFuction.CNullToInt64(ID));
                                uphsTable.Add("LastServicesID", PublicFuction.CNullToStr(strSourceServicesID));
                                uphsTable.Add("RepairType", 1);
                                uphsTable.Add("UpgradeTimes",PublicFuction.CNullToInt(dt.Rows[0]["UpgradeTimes"]) + 1);
                                ServiceLib.Service s = new ServiceLib.Service();
                                s.UpdateService(intServices, uphsTable);
                                //表单分支。             
                                if (returnCode.Code > 0)
                                {
                                    try
                                    {
                                        //使用项目流程的第一步。
                                        int intSetpId = GetPGStepID(FlowID);
                                        // The step comes from GetPGStepID for this flow rather
                                        // than being fixed at 1, and the same step is used when
                                        // fetching the activity below.
                                        FlowStep paus = GetAction(PublicFuction.CNullToInt(FlowID), intSetpId);
                                        //流程发起
                                        int intRes = StartFlow(PublicFuction.CNullToStr(FlowID), intServices, PublicFuction.CNullToStr(dt.Rows[0]["Title"]));
                                        // The activity is fetched for instance intRes at
                                        // intSetpId, matching the step whose action was read
                                        // above.
                                        BelleRia.Business.Workflow.Activity activity = GetActivity(intRes, FlowID, intSetpId);
                                        if (!activity.IsPersistent)
                                        {
                                            activity.save();
                                        }
                                        activity.read();
                                        EInformation ei = new EInformation();
                                        ei.Advice = string.Format("{0}",
                                            paus.ActionName, paus.JumpStepName);
                                        ei.UserId = SystemUsers.UserID;
                                        // This advances the flow from intSetpId to paus.JumpStep
                                        // as the current user, before any handler is attached to
                                        // that step.
                                        activity.CurrProgress.doAction(activity, PublicFuction.CNullToInt(paus.ActionID), ei);
                                        //表单分支。          
                                        if (tempUserID > 0)
                                        {

                                            // This method has no chosen handler or reviewer, so a
                                            // department manager, when present, always takes
                                            // precedence over the direct supervisor.
                                            new WorkFlow().WF_ProgressUserInsert(intRes, FlowID, paus.JumpStep, tempUserID.ToString());
                                            returnCode.Summary = (dRes.Rows.Count > 0 ? GetNextSetpUserName(PublicFuction.CNullToInt64(dRes.Rows[0]["UserID"]).ToString()) : "") + "的部门经理：" + GetNextSetpUserName(tempUserID.ToString());
                                            UpdateOldService(PublicFuction.CNullToInt64(ID));

                                        }
                                        else
                                        {
                                            // tempUserID is 0 or less here, so the outer tests
                                            // passed through dRes. A first row with a positive
                                            // DirectSupervisor therefore exists.
                                            new WorkFlow().WF_ProgressUserInsert(intRes, FlowID, paus.JumpStep, PublicFuction.CNullToInt64(dRes.Rows[0]["DirectSupervisor"]).ToString());
                                            returnCode.Summary = GetNextSetpUserName(PublicFuction.CNullToInt64(dRes.Rows[0]["UserID"]).ToString()) + "的直属领导：" + GetNextSetpUserName(PublicFuction.CNullToInt64(dRes.Rows[0]["DirectSupervisor"]).ToString());
                                            UpdateOldService(PublicFuction.CNullToInt64(ID));

                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        // As in UpgradeService, the new record is kept and
                                        // UpdateOldService is not reached when an exception lands
                                        // here.
                                        returnCode.Code = -2;
                                        returnCode.Summary = "创建失败,流程异常,原因:" + ex.Message;
                                    }
                                }
                            }
                        }
                        else
                        {
                            returnCode.Code = -100;
                            // There is no manager on this path, so the outer test means a row
                            // exists and its DirectSupervisor is 0 or less. Rows[0] is always
                            // present here.
                            returnCode.Summary = "该流程处理环节处理人" + GetNextSetpUserName(PublicFuction.CNullToInt64(dRes.Rows[0]["UserID"]).ToString()) + "没有直属领导!";
                        }
                    }
                    else
                    {
                        returnCode.Code = -101;
                        // No supervisor row was found and no department manager exists.
                        returnCode.Summary = "该流程处理环节没有处理人";
                    }
                }
                else
                {
                    returnCode.Code = -102;
                    // CurrentStep values up to 4 land here. CurrentStep 5 is the first value that
                    // passes.
                    returnCode.Summary = "该流程设置有误,验收步骤必须在第四步或之后!";
                }
            }
            return returnCode;
        }
        #endregion

        #region 获取直属领导通过id步骤
        /// <summary>
        /// 获取直属领导通过id步骤  20130805
        /// </summary>
        /// <param name="FlowID">流程ID</param>
        /// <param name="ID">报事登记ID</param>
        /// <returns></returns>
        public DataTable GetDirectSupervisor(int FlowID,long ID)
        {
            // The table is created here and filled in place, so callers get a non-null table,
            // possibly with no rows. UpgradeProject reads its Rows without a null test.
            System.Data.DataTable dRes = new System.Data.DataTable();
            // The record's BackOrderUserID text is matched as a comma-separated list of user IDs
            // (user -1 always matches); it is compared as text, never run. Each row pairs a
            // handler with a step-1 action whose ActionFlag is 2 or 3 and carries JumpStep,
            // UserID, InterfaceID and DirectSupervisor. Callers read only the first row.
            string strSql = @"  select  wsa.JumpStep ,s.UserID,sr.BackOrderUserID,wf.InterfaceID,s.DirectSupervisor    from SR_Services sr   WITH(NOLOCK) inner  join System_UserPermission  s   WITH(NOLOCK)    on  sr.BackOrderUserID is not null and (s.UserID=-1 or ','+replace(sr.BackOrderUserID,' ','')+',' like '%,'+cast(s.UserID as varchar(20))+',%')  inner join   WF_FlowStep wf  WITH(NOLOCK) on sr.FlowID=wf.FlowID   inner join WF_StepAction wsa  WITH(NOLOCK) on wf.FlowID=wsa.FlowId and wf.StepID=wsa.StepId   and wsa.ActionFlag in (2,3)     where  wf.FlowID=" + FlowID + "  and wf.StepID=1  and sr.ID=" + ID + " ";
            
            // Fills dRes. When nothing matches, the table has no rows.
            BelleRia.DataSource.Query(strSql, (ParameterList)null, dRes);
            return dRes;
        }
        #endregion
    }
}
