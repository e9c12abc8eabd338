/*
 * Updates and reads service work orders in SR_Services by building T-SQL text and passing it to
 * BelleRia.DataSource to execute or query. UpdateService is the main path. It builds one batch
 * that first moves System_File rows from a service's stored attachment IDs to new ones, then
 * writes the hashtable's columns, and may also relink or re-status a Crm_Record row and
 * maintenance-plan rows; the batch runs inside one explicit transaction. Before running the batch
 * it reads the current state through GetRecordID and GetServiceState, and it may call ESBInterFace
 * and post HTTP notifications. Single-column updaters, parameter lookups, the SearchService
 * overloads built on the Services_SearchService procedure, and findFlowID, which restarts a
 * missing workflow and queries again, complete the class; several queries insert the StyleID
 * member as raw text into an SQL IN list.
 */
using System;
using System.Text;
using System.Data;
using System.Collections;
using BelleRia.Base;
namespace ServiceLib
{
    /// <summary>
    /// 服务申请类
    /// </summary>
    public partial class Service : BelleRia.BusinessBase
    {
        #region 外部作用域方法
        /// <summary>
        /// 更新服务信息
        /// </summary>
        /// <param name="ServiceID">服务ID</param>
        /// <param name="ht">更新的列名键值对</param>
        /// <returns>返回码 大于0成功，小于0失败</returns>
        public BelleRia.Base.ReturnCode UpdateService(Int64 ServiceID, Hashtable ht)
        {
            // Holds an optional statement that is appended after the main batch. It is set only
            // when ServiceState is being set to 3 or 4, and its AccomplishTime Is Null filter
            // stamps the completion time once, never overwriting an earlier one.
            string SQLText = string.Empty;
            StringBuilder sb = new StringBuilder();
            // Declares every batch variable up front so later statements can use them, and sets
            // @ServiceID once from the argument. For example, ServiceID 42 yields "Select
            // @ServiceID=42". @T is only assigned in the final SET list.
            sb.AppendLine(" Declare @T bigint ,@ServiceID bigint,@PhotoAnnexID bigint,@ReportPhoto bigint,@DealPhoto bigint,@ConfirmationForm bigint,@AcceptancePhoto bigint,@ThirdUnitPhoto bigint \nSelect @ServiceID=" + ServiceID + "  \n");

              // Runs only when a positive new attachment ID is supplied. The generated SQL reads
              // the ID currently stored on the service; if that ID is positive and differs,
              // System_File rows carrying the old FileID are moved to the new one. For example,
              // stored 100 and new 250 turn FileID 100 rows into 250, while a stored 0 or an equal
              // value changes nothing. These reads come before the Update SR_Services below, so
              // they still see the old values.
              if (ht["PhotoAnnexID"] != null && PublicFuction.CNullToInt64(ht["PhotoAnnexID"]) > 0)
              {
                  sb.AppendLine("Select @PhotoAnnexID=PhotoAnnexID From SR_Services Where ID=@ServiceID");
                  sb.AppendLine("IF(@PhotoAnnexID>0 and @PhotoAnnexID!=" + PublicFuction.CNullToInt64(ht["PhotoAnnexID"]) + ")");
                  sb.AppendLine("Begin\n");
                  sb.AppendLine("Update System_File Set FileID=" + PublicFuction.CNullToInt64(ht["PhotoAnnexID"]) + " Where FileID=@PhotoAnnexID");
                  sb.AppendLine("End\n");
              }
              // Same read-compare-repoint pattern as the block above, applied to the ReportPhoto
              // column.
              if (ht["ReportPhoto"] != null && PublicFuction.CNullToInt64(ht["ReportPhoto"]) > 0)
              {
                  sb.AppendLine("Select @ReportPhoto=ReportPhoto From SR_Services Where ID=@ServiceID");
                  sb.AppendLine("IF(@ReportPhoto>0 and @ReportPhoto!=" + PublicFuction.CNullToInt64(ht["ReportPhoto"]) + ")");
                  sb.AppendLine("Begin\n");
                  sb.AppendLine("Update System_File Set FileID=" + PublicFuction.CNullToInt64(ht["ReportPhoto"]) + " Where FileID=@ReportPhoto");
                  sb.AppendLine("End\n");
              }
              // Same pattern for the DealPhoto column.
              if (ht["DealPhoto"] != null && PublicFuction.CNullToInt64(ht["DealPhoto"]) > 0)
              {
                  sb.AppendLine("Select @DealPhoto=DealPhoto From SR_Services Where ID=@ServiceID");
                  sb.AppendLine("IF(@DealPhoto>0 and @DealPhoto!=" + PublicFuction.CNullToInt64(ht["DealPhoto"]) + ")");
                  sb.AppendLine("Begin\n");
                  sb.AppendLine("Update System_File Set FileID=" + PublicFuction.CNullToInt64(ht["DealPhoto"]) + " Where FileID=@DealPhoto");
                  sb.AppendLine("End\n");
              }
              // Same pattern for the ConfirmationForm column.
              if (ht["ConfirmationForm"] != null && PublicFuction.CNullToInt64(ht["ConfirmationForm"]) > 0)
              {
                  sb.AppendLine("Select @ConfirmationForm=ConfirmationForm From SR_Services Where ID=@ServiceID");
                  sb.AppendLine("IF(@ConfirmationForm>0 and @ConfirmationForm!=" + PublicFuction.CNullToInt64(ht["ConfirmationForm"]) + ")");
                  sb.AppendLine("Begin\n");
                  sb.AppendLine("Update System_File Set FileID=" + PublicFuction.CNullToInt64(ht["ConfirmationForm"]) + " Where FileID=@ConfirmationForm");
                  sb.AppendLine("End\n");
              }
              // Same pattern for the AcceptancePhoto column.
              if (ht["AcceptancePhoto"] != null && PublicFuction.CNullToInt64(ht["AcceptancePhoto"]) > 0)
              {
                  sb.AppendLine("Select @AcceptancePhoto=AcceptancePhoto From SR_Services Where ID=@ServiceID");
                  sb.AppendLine("IF(@AcceptancePhoto>0 and @AcceptancePhoto!=" + PublicFuction.CNullToInt64(ht["AcceptancePhoto"]) + ")");
                  sb.AppendLine("Begin\n");
                  sb.AppendLine("Update System_File Set FileID=" + PublicFuction.CNullToInt64(ht["AcceptancePhoto"]) + " Where FileID=@AcceptancePhoto");
                  sb.AppendLine("End\n");
              }

              // Same pattern for the ThirdUnitPhoto column; after this point the attachment keys
              // are also written as ordinary columns by the loop below.
              if (ht["ThirdUnitPhoto"] != null && PublicFuction.CNullToInt64(ht["ThirdUnitPhoto"]) > 0)
              {
                  sb.AppendLine("Select @ThirdUnitPhoto=ThirdUnitPhoto From SR_Services Where ID=@ServiceID");
                  sb.AppendLine("IF(@ThirdUnitPhoto>0 and @ThirdUnitPhoto!=" + PublicFuction.CNullToInt64(ht["ThirdUnitPhoto"]) + ")");
                  sb.AppendLine("Begin\n");
                  sb.AppendLine("Update System_File Set FileID=" + PublicFuction.CNullToInt64(ht["ThirdUnitPhoto"]) + " Where FileID=@ThirdUnitPhoto");
                  sb.AppendLine("End\n");
              }


            // Starts the SET list. Each hashtable entry except LastTime becomes one assignment,
            // and every assignment ends with a comma that the closing LastTime clause completes.
            sb.AppendLine("Update SR_Services set \n");
            // Walks every entry, including attachment keys, RecordID and ServiceState, so every
            // key other than LastTime must name a column of SR_Services, since each one is written
            // into the SET list.
            IDictionaryEnumerator ide = ht.GetEnumerator();
            BelleRia.Base.ReturnCode rc = new BelleRia.Base.ReturnCode();
            if (ht != null && ht.Count < 0)
            {
                rc.Summary = "没有需要更新的数据";
                rc.Code = -99;
                return rc;
            }

            while (ide.MoveNext())
            {
                // The LastTime key is skipped in any letter case because both sides are
                // upper-cased; LastTime is always set from the server clock instead.
                if (ide.Key.ToString().ToUpper() != "LastTime".ToUpper())
                {
                    // The column name is bracket-quoted by QuoteColumnName. A value whose text is
                    // NULL in any case becomes SQL Null; any other value goes through CStrToSqlStr
                    // and is sent as a quoted string, leaving type conversion to SQL Server. For
                    // example, {Title: "abc"} yields [Title]='abc',.
                    sb.Append(QuoteColumnName(PublicFuction.CNullToStr(ide.Key)) + "="
                        + (PublicFuction.CNullToStr(ide.Value).ToUpper().Equals("NULL")
                        ? "Null" : "'" + PublicFuction.CStrToSqlStr(PublicFuction.CNullToStr(ide.Value)) + "'") + ",");
                    // Here the key is matched regardless of case, and the value is compared by its
                    // string form, so both a string "3" and a number 3 queue the AccomplishTime
                    // statement.
                    if (ide.Key.ToString().ToUpper().Equals("SERVICESTATE") && (ide.Value.ToString().Equals("3") || ide.Value.ToString().Equals("4")))
                    {
                        SQLText = "  Update SR_Services set AccomplishTime=GetDate() Where AccomplishTime Is Null And ID=" + ServiceID.ToString() + " \n";
                    }
                }
            }
            // Closes the SET list with the server-side LastTime stamp and @T=1, limited to the one
            // service row.
            sb.Append("LastTime=GetDate(),@T=1 Where ID=" + ServiceID.ToString());
            // With a positive RecordID, the matching Crm_Record is linked to this service with
            // Status 1. ESBInterFace(1, id) is called right away, while the SQL is still only
            // being built and before the transaction runs.
            if (ht["RecordID"] != null && PublicFuction.CNullToInt64(ht["RecordID"]) > 0)
            {
                sb.Append("Update Crm_Record Set ServiceID=@ServiceID,Status=1 Where ID=" + PublicFuction.CNullToInt64(ht["RecordID"]).ToString() + " \n");
                 new ServiceLib.CallCenter.Record().ESBInterFace(1, PublicFuction.CNullToInt64(ht["RecordID"]));
            }
            // The checks below use ht["ServiceState"].Equals, which matches only when the stored
            // value is the string "3", "4" or "2"; any other type or value falls to the else
            // branch or skips the notifications.
            if (ht.ContainsKey("ServiceState"))
            {
                if (ht["ServiceState"].Equals("3") || ht["ServiceState"].Equals("4"))
                {
                    // A completed or cancelled state (3 or 4) sets the service's maintenance-plan
                    // rows to status '2'.
                    sb.Append("\n update wygl_equip_maintainplan set status ='2' where ServiceID = " + ServiceID.ToString());
                }
                else
                {
                    // Every other state, including 1 and 2, sets those maintenance-plan rows back
                    // to status '1'.
                    sb.Append("\n update wygl_equip_maintainplan set status ='1' where ServiceID = " + ServiceID.ToString());
                }

                // OLDStatus is filled by GetRecordID through ref and reset to 0 there, so it stays
                // 0 when no linked record exists.
                int OLDStatus=0;
                // Finds the Crm_Record linked to this service and its stored status; a result of 0
                // means no link, and then the record sync below is skipped.
                Int64 recordID=this.GetRecordID(ServiceID, ref OLDStatus);
                //如果数据库中工单状态与当前状态不符，更改工单状态
                if (recordID>0 && OLDStatus != PublicFuction.CNullToInt(ht["ServiceState"]))
                {
                    // Aligns the linked record's status with the new service state, only when the
                    // two differ. ESBInterFace is then called with the new state; like the
                    // RecordID call, this happens before the batch executes.
                    sb.Append("\n Update Crm_Record Set Status=" + PublicFuction.CNullToInt(ht["ServiceState"]).ToString() + " Where ID=" + recordID + " \n");
                    new ServiceLib.CallCenter.Record().ESBInterFace(PublicFuction.CNullToInt(ht["ServiceState"].ToString()),recordID);
                }
                //新线上工单的推送
                if (new BelleRia.Ado.SystemParamValue().getParamValue("10000102", "1").Equals("1"))
                {
                    // Filled by GetServiceState through ref; it stays 0 when the service row is
                    // not found.
                    decimal costs = new decimal();
                    // Reads the state and costs as stored before this update, because the batch
                    // has not run yet. Each notification below therefore fires only on a
                    // transition into state 2, 4 or 3, never when the stored state already equals
                    // the new one.
                    long oldstate = this.GetServiceState(ServiceID, ref costs);

                    //派单
                    if (ht["ServiceState"].Equals("2") && oldstate != 2)
                    {
                        // Posts an empty body to the accept URL built for this service when it
                        // moves into state 2.
                        string result = BelleRia.Service.DoPostHttps
                            .DoHttpPost("", new BelleRia.Service.DoPostHttps().GetAcceptMaintainOrderUrl(PublicFuction.CNullToStr(ServiceID)));
                    }


                    //撤销
                    if (ht["ServiceState"].Equals("4") && oldstate != 4)
                    {
                        // Posts an empty body to the cancel URL when the service moves into state
                        // 4.
                        string result = BelleRia.Service.DoPostHttps
                            .DoHttpPost("", new BelleRia.Service.DoPostHttps().GetCancelMaintainOrderUrl(PublicFuction.CNullToStr(ServiceID)));
                    }

                    //完成
                    if (ht["ServiceState"].Equals("3") && oldstate != 3)
                    {
                        // costs is the stored value, so a Costs entry passed in this same
                        // hashtable is not yet visible here. For example, a stored cost of 15.5
                        // sends "true" and "15.5"; a stored cost of 0 sends "false" and "null".
                        if (costs > 0)
                        {
                            string result = BelleRia.Service.DoPostHttps
                                .DoHttpPost("", new BelleRia.Service.DoPostHttps().GetAccomplishMaintainOrderUrl(PublicFuction.CNullToStr(ServiceID), "true", costs.ToString()));
                        }
                        else
                        {
                            string result = BelleRia.Service.DoPostHttps
                                  .DoHttpPost("", new BelleRia.Service.DoPostHttps().GetAccomplishMaintainOrderUrl(PublicFuction.CNullToStr(ServiceID), "false", "null"));
                        }
                    }

                }
            }
            // Wraps the SET batch and the optional AccomplishTime statement in one explicit
            // transaction and returns the code from Execute. The ESB calls and HTTP posts made
            // above have already happened, whatever the batch's outcome.
            rc = BelleRia.DataSource.Execute("Begin Transaction \n" + sb.ToString() + SQLText + " \nCommit Transaction", null);
            return rc;
        }
        /// <summary>
        /// 获得工单状态
        /// </summary>
        public Int64 GetServiceState(Int64 ID, ref decimal costs)
        {
            // Reads without locks, so it may see uncommitted values. If several rows matched, only
            // the first would be used.
            string SQLText = string.Format("Select ServiceState,costs From SR_Services   WITH(NOLOCK) Where ID={0}", ID);
            DataTable dt = new DataTable();
            BelleRia.DataSource.Query(SQLText, null, dt);
            Int64 result = 0;
            // Resets the ref output first, so callers get 0 when no row is found and never see
            // their own earlier value.
            costs = 0;
            if (dt.Rows.Count > 0)
            {
               result = PublicFuction.CNullToInt64(dt.Rows[0]["ServiceState"]);
               costs = PublicFuction.CNullToDec(dt.Rows[0]["Costs"]);
            }
            return result;
        }
        /// <summary>
        /// 获取工单对应的接待的ID
        /// </summary>
        /// <param name="ServiceID">工单ID</param>
        /// <param name="OLDStatus">当前工单状态</param>
        public Int64 GetRecordID(Int64 ServiceID, ref int OLDStatus)
        {
            // Looks up the reception record whose ServiceID points at this service; if several
            // match, the first returned row wins, and no ORDER BY fixes which one that is.
            string SQLText = string.Format("Select ID,Status From Crm_Record  WITH(NOLOCK) Where ServiceID={0}", ServiceID);
            DataTable dt = new DataTable();
            BelleRia.DataSource.Query(SQLText, null, dt);
            Int64 result = 0;
            // Both outputs default to 0 when no record is found, which UpdateService reads as "no
            // linked record".
            OLDStatus = 0;
            if (dt.Rows.Count > 0)
            {
                result = PublicFuction.CNullToInt64(dt.Rows[0]["ID"]);
                OLDStatus = PublicFuction.CNullToInt(dt.Rows[0]["Status"]);
            }
            return result;
        }
        /// <summary>
        /// 更新工单附件信息
        /// </summary>
        /// <param name="ServiceID">服务ID</param>
        /// <param name="column">附件列名</param>
        /// <param name="values">附件值</param>
        public void UpdateAnnex(Int64 ServiceID, string column, string values)
        {
            // Writes one column as a quoted string literal and stamps LastTime. The Execute result
            // is discarded, so the caller cannot tell whether a row changed; UpdateColumn is the
            // variant that returns the code.
            string SQLText = @" update SR_Services set 
" + QuoteColumnName(column) + "='" + PublicFuction.CStrToSqlStr(PublicFuction.CNullToStr(values)) + "',LastTime=GetDate() where ID=" + ServiceID;
            BelleRia.DataSource.Execute(SQLText, null);
        }
        /// <summary>
        /// 更新服务信息
        /// </summary>
        /// <param name="ServiceID">服务ID</param>
        /// <param name="column">更新的列名</param>
        /// <param name="values">更新的列值</param>
        public int UpdateColumn(Int64 ServiceID, string column, string values)
        {
            string SQLText = @" update SR_Services set 
" + QuoteColumnName(column) + "='" + PublicFuction.CStrToSqlStr(PublicFuction.CNullToStr(values)) + "',LastTime=GetDate() where ID=" + ServiceID;
            // Returns the ReturnCode's Code from Execute; per the class's convention, a value
            // above 0 means success.
            BelleRia.Base.ReturnCode rc = BelleRia.DataSource.Execute(SQLText, null);
            return rc.Code;
        }
        /// <summary>
        /// 将列名包装为SQL标识符
        /// </summary>
        private static string QuoteColumnName(string column)
        {
            // Trims the name, doubles any closing bracket and wraps it in brackets. For example, "
            // a]b " becomes "[a]]b]", so the whole text stays one identifier.
            return "[" + PublicFuction.CNullToStr(column).Trim().Replace("]", "]]") + "]";
        }
        /// <summary>
        /// Records the cost and repeat flag in one statement, setting CostsTime and LastTime from
        /// the server clock. Both values are written as quoted strings and the result is discarded.
        /// </summary>
        public void Fulfil(Int64 ServiceID, string Costs, string IsRepeat)
        {
            string SQLText = @"update SR_Services set 
 Costs='" + PublicFuction.CStrToSqlStr(PublicFuction.CNullToStr(Costs)) + @"',  CostsTime=getdate(),  IsRepeat='" + PublicFuction.CStrToSqlStr(PublicFuction.CNullToStr(IsRepeat)) + @"',LastTime=GetDate() where ID=" + ServiceID;
            BelleRia.DataSource.Execute(SQLText, null);
        }
        /// <summary>
        /// 获取待办工单是否存在
        /// </summary>
        /// <param name="ServiceID">服务ID</param>
        /// <returns>true 存在   false 不存在</returns>
        public bool IsToMeService(Int64 ServiceID)
        {
            // Takes the user from the HTTP session's UserID, so it needs a live session holding
            // that key; ToString on a missing value throws. It matches sub-progress rows of
            // workflows whose BusinessID is this service, excluding operator statuses 4, 5 and 6.
            // A row counts when it is assigned to the user directly, or when it is unassigned
            // (userid 0) and the user is listed in WF_ProgressUser for the same step and flow.
            string SQLText = @" Declare @UserID Bigint 
 Set @UserID=" + System.Web.HttpContext.Current.Session["UserID"].ToString() + @" 

 Select distinct wsp.progressid  from wf_subprogress wsp   WITH(NOLOCK) 
 Left join WF_ProgressUser wsu   WITH(NOLOCK) On wsp.progressid = wsu.progressid  
 And wsu.stepid=wsp.stepid  
 And wsu.flowid=wsp.flowid  
 Where wsp.progressid IN( 
 	Select ProgressID From WF_MainProgress   WITH(NOLOCK) 
 	Where BusinessID IN( " + ServiceID.ToString() + @") 
 ) 
 And wsp.operatorstatus not in ('4','5','6')  
 and (wsp.userid=@UserID or ( 
	wsp.userid=0 	
	and wsu.userid =@UserID 
 ) ) 
";
            DataTable dt = new DataTable();
            BelleRia.DataSource.Query(SQLText, null, dt);
            // Any matching row means the service is pending for this user; zero rows means it is
            // not.
            if (dt.Rows.Count > 0)
            {
                return true;
            }
            else
            {
                return false;
            }

        }
        /// <summary>
        /// 获取来源名称
        /// </summary>
        /// <returns>来源名称表</returns>
        public DataTable GetSourcesName()
        {
            // Returns name/ID pairs from System_ParamValue for one fixed parameter type, read
            // without locks and in no set order.
            string SQLText = @"select ParamValueName,ParamValueID from System_ParamValue    WITH(NOLOCK) WHERE ParamTypeID='3015'";
            DataTable dt = new DataTable();
            BelleRia.DataSource.Query(SQLText, null, dt);
            return dt;
        }
        /// <summary>
        /// 获取工单状态
        /// </summary>
        /// <returns>工单状态表</returns>
        public DataTable GetServiceState()
        {
            // Same shape as GetSourcesName but for a different fixed parameter type; callers get
            // ParamValueName and ParamValueID columns.
            string SQLText = @"select ParamValueName,ParamValueID from System_ParamValue    WITH(NOLOCK) WHERE ParamTypeID='3040'";
            DataTable dt = new DataTable();
            BelleRia.DataSource.Query(SQLText, null, dt);
            return dt;
        }
        /// <summary>
        /// 获取工单满意度名称
        /// </summary>
        /// <returns>满意度名称集合</returns>
        public DataTable GetSatisfactionNameDT()
        {
            // Unlike the two lookups above, it returns ParamValue instead of ParamValueID, orders
            // by ID and reads with normal locking.
            string SQLText = "select ParamValueName,ParamValue from System_ParamValue where ParamTypeID='3025' order by ID ";
            DataTable dt = new DataTable();
            BelleRia.DataSource.Query(SQLText, null, dt);
            return dt;
        }
        /// <summary>
        /// 打印工单
        /// </summary>
        /// <param name="ID">服务ID</param>
        /// <returns>表集</returns>
        public DataTable PrintService(Int64 ID)
        {
            // Builds one print row per service with display names from many left joins.
            // OriginUserName uses OriginName if non-empty, otherwise BackOrderUserName, otherwise
            // the name of the OriginID user. HouseType and CustomerTypeID map to fixed labels, and
            // any unlisted code gets the "other" label. ProtocolName and PhotoName both come from
            // the same joined file. Because the WHERE clause also requires SS.StyleCatalog in
            // StyleID, a service with no matching style returns no rows. A service with several
            // feedback or main-progress rows returns one row per combination.
            string SQLText = "select a.*,MP.ProgressID,b.UserName ReceptionUserName,U1.UserName ReceiveUserName ,Case When IsNull(A.OriginName,'')<>'' Then A.OriginName when ISNULL(A.BackOrderUserName,'')!='' then A.BackOrderUserName Else c.UserName End As "
                + @" OriginUserName,d.FileName ProtocolName,d.FileName PhotoName, 
 f.ServiceTypeName TypeName,P.LevelName LevelName,h.ParamValueName SourcesName ,SS.StyleCatalog,
    H1.HouseName PrecinctName,D1.DepartmentName ReceptionDepartmentName, UC.UserName CustomerManagerName ,HP.Telephone As PrecinctPhone,"
        + @"P2.ParamValueName As IsToolsName,P3.ParamValueName As IsMaterialsName,P4.ParamValueName As AffordName,P5.ParamValueName As DisposalName, case  
 When A.HouseType='1' then '交付物业' 
 When A.HouseType='2' then '未交付物业' 
 When A.HouseType='4' then '其他' 
 Else '其他' 
 End HouseTypeName, 
 Case 
 When A.CustomerTypeID='1' Then '业主' 
 When A.CustomerTypeID='2' Then '准业主'
 When A.CustomerTypeID='3' Then '门市客户'
 When A.CustomerTypeID='4' Then '其他' 
 Else '其他' 
 End CustomerTypeName, 
 du.UserName as DispatchingUserName, 
  P6.ParamValueName FeedbackMode,fb.BackActionDate,P7.ParamValueName SatisfactionName,S1.UserName BackUserName,fb.CustomerIdea 
 from SR_Services a   WITH(NOLOCK) "
        + @"
 Left Join CRM_HouseInfo H1   WITH(NOLOCK) On A.PrecinctID=H1.ID 
 Left Join Wygl_Res_Precinct HP   WITH(NOLOCK) On A.PrecinctID=HP.HouseID 
 left join System_Users b   WITH(NOLOCK) on a.ReceptionUserID=b.UserID 
 left join System_Users du   WITH(NOLOCK) on a.DispatchingUserID=du.UserID 
 left join System_Users UC   WITH(NOLOCK) on a.CustomerManager=UC.UserID 
 left join System_Users U1   WITH(NOLOCK) on a.ReceiveUserID=U1.UserID 
 Left Join System_Department D1   WITH(NOLOCK) On b.DepartmentID= D1.DepartmentID 
 left join System_Users c   WITH(NOLOCK) on a.OriginID=c.UserID 
 left join System_File d   WITH(NOLOCK) on a.AnnexProtocolID=d.fileID and a.AnnexProtocolID<>0 
 left join SR_ServiceType f   WITH(NOLOCK) on a.ServiceTypeID=f.ServiceTypeID 
 Left Join WF_MainProgress MP   WITH(NOLOCK) On A.ID=MP.BusinessID  And A.FlowID=MP.FlowID
 LEFT JOIN WF_Flow WF   WITH(NOLOCK) ON WF.FlowId=MP.FlowId 
 Left JOIN System_Style SS   WITH(NOLOCK) ON WF.StyleID= SS.StyleID AND SS.StyleCatalog in ( " + StyleID + @" ) 
 left join SR_ServiceLevel P   WITH(NOLOCK) on A.ServiceLevel=P.LevelID and P.StyleID=SS.StyleCatalog 
 left join System_ParamValue h   WITH(NOLOCK) on a.Sources=h.ParamValueID and h.ParamTypeID='3015' 
 left join System_ParamValue p2   WITH(NOLOCK) on a.IsTool=p2.ParamValueID and p2.ParamTypeID='3' 
 left join System_ParamValue P3   WITH(NOLOCK) on a.IsMaterials=P3.ParamValueID and P3.ParamTypeID='602062' 
 left join System_ParamValue P4   WITH(NOLOCK) on a.Afford=P4.ParamValueID and P4.ParamTypeID='602063' 
 left join System_ParamValue P5   WITH(NOLOCK) on a.Disposal=P5.ParamValueID and P5.ParamTypeID='602064' 
  left join SR_Feedback fb with(nolock) on fb.ServiceID=A.ID 
  LEFT JOIN System_ParamValue P6 WITH(NOLOCK) ON P6.ParamValueID=FB.Mode AND P6.ParamTypeID='3038' 
  LEFT JOIN System_ParamValue P7 WITH(NOLOCK) ON P7.ParamValueID=FB.Satisfaction AND P7.ParamTypeID='3025' 
  LEFT JOIN System_Users S1 WITH(NOLOCK) ON S1.UserID=FB.BackUserID 
 where a.ID=" + PublicFuction.CNullToStr(ID) + @"
 and SS.StyleCatalog in ( " + StyleID + " ) ";
            DataTable dt = new DataTable();
            BelleRia.DataSource.Query(SQLText, null, dt);
            return dt;
        }
        /// <summary>
        /// 通过ID,返回工作流类型
        /// </summary>
        /// <param name="ID">服务ID</param>
        /// <returns>工作流类型</returns>
        public DataTable GetServiceStyle(Int64 ID)
        {
            // Returns the style catalog of the service's workflow, or '' when no workflow, flow or
            // style is joined. There is one row per WF_MainProgress row with that BusinessID, and
            // no row when the service ID does not exist.
            string SQLText = @"select isnull(K.StyleCatalog ,'')  StyleCatalog from  SR_Services a   WITH(NOLOCK) left join WF_MainProgress i   WITH(NOLOCK) on a.ID=i.BusinessID 
 left join WF_Flow j   WITH(NOLOCK) on i.FlowID=j.FlowID 
 left join System_Style k   WITH(NOLOCK) on j.StyleID=k.StyleID  
 where a.id = " + PublicFuction.CNullToStr(ID);
            DataTable dt = new DataTable();
            BelleRia.DataSource.Query(SQLText, null, dt);
            return dt;
        }
        /// <summary>
        /// 获取有偿的维修项目,微服务的维修项目（最底层的类型，FatherID等于不存在的值）
        /// </summary>
        public DataTable GetPayServiceTypeWList()
        {
            string SQLText = @"select ServiceTypeID,ServiceTypeName from SR_ServiceType with(nolock) where StyleID='W' and  not exists(select b.ServiceTypeID from SR_ServiceType b where b.FatherID=ServiceTypeID)"; ;
            DataTable dt = new DataTable();
            BelleRia.DataSource.Query(SQLText, null, dt);
            return dt;
        }
        #region 搜索 服务申请
        /// <summary>
        /// 搜索 服务申请
        /// </summary>
        /// <param name="ht"></param>
        public DataTable SearchService(Hashtable ht)
        {
            DataTable dt = new DataTable();
          
            // Supplies the current user when the caller did not, by adding it to the caller's own
            // hashtable, which keeps the entry after the call.
            if (ht["@UserID"] == null)
            {
                ht.Add("@UserID", BelleRia.Ado.SystemUsers.UserID);
            }
            // Hashtable keys become procedure parameter names, so they must include the leading @,
            // as the other overloads do.
            ParameterList pl = PublicFunction.Hashtable2Pl(ht);
            BelleRia.DataSource.RunProc("Services_SearchService", pl, dt);
            pl.clareParameters();
            if (dt == null)
            {
                throw new Exception();
            }
            return dt;
        }
        /// <summary>
        /// 搜索 服务申请
        /// </summary>
        /// <param name="CustomerID">客户ID</param>
        /// <param name="UserID">当前用户ID</param>
        public DataTable SearchService(string CustomerID, Int64 UserID)
        {
            // Convenience overload: searches by customer and an explicit user, with all other
            // procedure parameters left to their defaults.
            Hashtable ht = new Hashtable();
            ht.Add("@CustomerID", CustomerID);
            ht.Add("@UserID", UserID);
            return this.SearchService(ht);
        }
        /// <summary>
        /// 搜索 服务申请
        /// </summary>
        /// <param name="CustomerID">客户ID</param>
        /// <param name="HouseID">客户房间ID</param>
        /// <param name="UserID">当前用户ID</param>
        public DataTable SearchService(string CustomerID, string HouseID, Int64 UserID)
        {
            // Like the customer overload but also narrows by room, passing HouseID as
            // @CustomerRoomID.
            Hashtable ht = new Hashtable();
            ht.Add("@CustomerID", CustomerID);
            ht.Add("@CustomerRoomID", HouseID);
            ht.Add("@UserID", UserID);
            return this.SearchService(ht);
        }
        /// <summary>
        /// 搜索 服务申请
        /// </summary>
        /// <param name="HouseID">项目ID</param>
        /// <param name="CustomerTypeID">客户类型</param>
        /// <param name="CustomerName">服务联系人</param>
        /// <param name="CustomerID">客户ID</param>
        /// <param name="CustomerRoomID">客户房间ID</param>
        /// <param name="ServicesID">内容ID</param>
        /// <param name="ProgressStatus">工单状态</param>
        /// <param name="IsRepeat">是否重复</param>
        /// <param name="StyleCatalog">工作流分类</param>
        /// <param name="ServiceLevel">工单级别</param>
        /// <param name="Sources">工单来源</param>
        /// <param name="ServiceTypeID">工单类型</param>
        /// <param name="ReceptionUserID">接报人ID</param>
        /// <param name="SubUserID">接报人ID</param>
        /// <param name="BeginDate">接报开始时间</param>
        /// <param name="EndDate">接报结束时间</param>
        /// <param name="ServiceStatus">工单状态</param>
        /// <param name="UserID">当前用户ID</param>
        /// <param name="UserName">当前用户名称</param>
        public DataTable SearchService(string HouseID, string CustomerTypeID, string CustomerName, string CustomerID, string CustomerRoomID, string ServicesID, string ProgressStatus, string IsRepeat, string StyleCatalog, string ServiceLevel, string Sources, string ServiceTypeID,  string ReceptionUserID, string SubUserID, string BeginDate, string EndDate, string ServiceStatus, string IsCallBack, string IsIssue, Int64 UserID, string UserName, string HouseType, string IsDelay)
        {

            
            // Forwards to the full overload with an empty Title and an empty WorkerID.
            return SearchService(HouseID, CustomerTypeID, CustomerName, CustomerID, CustomerRoomID, ServicesID, "", ProgressStatus, IsRepeat, StyleCatalog, ServiceLevel, Sources, ServiceTypeID,ReceptionUserID, SubUserID, BeginDate, EndDate, ServiceStatus,IsCallBack,IsIssue, UserID, UserName,HouseType,IsDelay,"");
        }
        
        
        /// <summary>
        /// Builds a typed parameter list for Services_SearchService. Multi-valued filters have each
        /// comma replaced with ',' so a list reads as separate quoted items once wrapped in outer
        /// quotes; for example, "1,3" becomes "1','3". The arguments passed through Replace must be
        /// non-null. Any failure is rethrown as a plain Exception that carries only the message.
        /// </summary>
        public DataTable SearchService(string HouseID, string CustomerTypeID, string CustomerName, string CustomerID, string CustomerRoomID, string ServicesID,string Title, string ProgressStatus, string IsRepeat, string StyleCatalog, string ServiceLevel, string Sources, string ServiceTypeID,  string ReceptionUserID, string SubUserID, string BeginDate, string EndDate, string ServiceStatus, string IsCallBack, string IsIssue, Int64 UserID, string UserName, string HouseType, string IsDelay, string WorkerID)
        {
            DataTable dt = new DataTable();
            try
            {
                ParameterList pl = new ParameterList();
                pl.addParameter("@HouseID", SqlDbType.VarChar, 20, HouseID);
                pl.addParameter("@CustomerTypeID", SqlDbType.VarChar, 50, CustomerTypeID.Replace(",","','"));
              
                pl.addParameter("@CustomerName", SqlDbType.VarChar, 50, CustomerName);
                pl.addParameter("@CustomerID", SqlDbType.VarChar, 50, CustomerID);
                pl.addParameter("@CustomerRoomID", SqlDbType.VarChar, 50, CustomerRoomID);
                pl.addParameter("@ServicesID", SqlDbType.VarChar, 50, ServicesID);
                pl.addParameter("@Title", SqlDbType.VarChar, 200, Title);
                pl.addParameter("@ProgressStatus", SqlDbType.VarChar, 50, ProgressStatus.Replace(",","','"));
                pl.addParameter("@IsRepeat", SqlDbType.VarChar, 50, IsRepeat.Replace(",","','"));
                pl.addParameter("@StyleCatalog", SqlDbType.VarChar, 200, StyleCatalog.Replace(",", "','"));
                pl.addParameter("@ServiceLevel", SqlDbType.VarChar, 200, ServiceLevel.Replace(",", "','"));
                pl.addParameter("@Sources", SqlDbType.VarChar, 200, Sources.Replace(",", "','"));
                pl.addParameter("@ServiceTypeID", SqlDbType.VarChar, 200, ServiceTypeID);
                pl.addParameter("@ReceptionUserID", SqlDbType.VarChar, 200, ReceptionUserID);
                pl.addParameter("@SubUserID", SqlDbType.VarChar, 200, SubUserID);
                pl.addParameter("@BeginDate", SqlDbType.VarChar, 20, BeginDate);
                pl.addParameter("@EndDate", SqlDbType.VarChar, 20, EndDate);
                pl.addParameter("@ServiceStatus", SqlDbType.VarChar, 50, ServiceStatus.Replace(",","','"));
                pl.addParameter("@IsCallBack", SqlDbType.VarChar, 50, IsCallBack.Replace(",", "','"));
                pl.addParameter("@IsIssue", SqlDbType.VarChar, 50, IsIssue.Replace(",", "','"));
                pl.addParameter("@HouseType", SqlDbType.VarChar, 20, HouseType.Replace(",", "','"));

                pl.addParameter("@IsDelay", SqlDbType.VarChar, 40, IsDelay);
                
                
                // UserID is the only numeric parameter; every other filter is sent as varchar with
                // the sizes shown.
                pl.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);
                pl.addParameter("@WorkerID", SqlDbType.VarChar, 20, WorkerID);
                
                
                BelleRia.DataSource.RunProc("Services_SearchService", pl, dt);
                pl.clareParameters();
                if (dt == null)
                {
                    throw new Exception();
                }
                return dt;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }
        /// <summary>
        /// 搜索 服务申请
        /// </summary>
        public DataTable SearchService(string Catalog)
        {
           // Lists issued services only (IsIssue '1'). Titles longer than 10 characters are cut to
           // 10 plus "...", and ServiceState and the workflow ProgressStatus get text labels, with
           // unknown progress codes labelled as abnormal. A null ServiceState counts as '1'. The
           // workflow join is limited to flows whose style catalog is in StyleID.
           string SQLText= @"select a.*,b.UserName ReceptionUserName,c.ServiceTypeName, 
 case When len(a.Title)>10 then left(a.Title,10)+'...' ELSE a.Title end TitleName, case Isnull(a.ServiceState,'1') when '1' then '新建' when '2' then '处理' when '3' then '完成' when '4' then '撤销' end ServiceStateName, f.ServiceTypeName TypeName,P.LevelName LevelName,h.ParamValueName SourcesName,case 
 WHEN d.ProgressStatus='1' THEN '新建'  WHEN d.ProgressStatus='2' THEN '暂停'  WHEN d.ProgressStatus='3' THEN '处理'  WHEN d.ProgressStatus='4' THEN '催办'  WHEN d.ProgressStatus='5' THEN '完成'  WHEN d.ProgressStatus='6' THEN '撤销' else '异常' end ProgressStatus from SR_Services a   WITH(NOLOCK) 
 left join System_Users b   WITH(NOLOCK) on a.ReceptionUserID=b.UserID 
 left join SR_ServiceType c   WITH(NOLOCK) on a.ServiceTypeID=c.ServiceTypeID 
 left join WF_MainProgress d   WITH(NOLOCK) on a.id=d.BusinessID   And A.FlowID=D.FlowID and d.FlowID in ( select x.FlowID from WF_Flow x,System_Style y where x.StyleID=y.StyleID and y.StyleCatalog in (" + StyleID + @")) 
 left join SR_ServiceType f   WITH(NOLOCK) on a.ServiceTypeID=f.ServiceTypeID 
 LEFT JOIN WF_Flow WF  WITH(NOLOCK)  ON WF.FlowId=d.FlowId 
 Left JOIN System_Style SS   WITH(NOLOCK) ON WF.StyleID= SS.StyleID AND SS.StyleCatalog in ( " + StyleID + @" ) 
 left join SR_ServiceLevel P   WITH(NOLOCK) on A.ServiceLevel=P.LevelID and P.StyleID=SS.StyleCatalog 
 left join System_ParamValue h   WITH(NOLOCK) on a.Sources=h.ParamValueID and h.ParamTypeID='3015' 
 where 1=1 and isnull(a.IsIssue,'0')='1' ";
            // Any Catalog other than "0" keeps services received in the current month: style 112
            // cut to six characters gives yyyyMM on both sides, and the right side is built from
            // DateTime.Now.
            if (Catalog != "0")// 1统计本月创建
            {
                SQLText += " and convert(varchar(6),a.ReceptionDate,112) = convert(varchar(6),convert(datetime,'" + System.DateTime.Now + @"'),112) ";
            }
            else                 //0 没关闭的
            {
                // "0" keeps services not yet closed, meaning state neither 3 nor 4, with a null
                // state treated as '1' and so kept.
                SQLText += " and isnull(a.ServiceState,'1') not in ('3','4') ";
            }
            // Newest receptions first.
            SQLText += " order by a.ReceptionDate desc";
            DataTable dt = new DataTable();
            BelleRia.DataSource.Query(SQLText, null, dt);
            return dt;
        }
        #endregion
        #region 待提交工单相关函数
        /// <summary>
        /// 获取工作流Ｉｄ,如果没有则重新发起
        /// </summary>
        /// <param name="BusinessID">业务ID</param>
        /// <returns>DataTable</returns>
        public DataTable findFlowID(Int64 BusinessID)
        {
            // Returns null when Get finds no service row; if Get itself returns null, the code
            // goes on to the workflow query.
            DataTable dt = Get(BusinessID);
            if (dt != null && dt.Rows.Count == 0)
            {
                return null;
            }
            // Finds this business ID's main progress rows whose flow belongs to a style in
            // StyleID, adding the related flow ID and style catalog.
            string SQLText = @"select a.*,B.RelateFlowID,C.StyleCatalog from WF_MainProgress a   WITH(NOLOCK) 
 left join WF_Flow b   WITH(NOLOCK) on a.FlowID=b.FlowID 
 inner join System_Style c   WITH(NOLOCK) on b.StyleID=c.StyleID and c.stylecatalog in (" + StyleID + ") where a.BusinessID=" + BusinessID;
            DataTable dtt = new DataTable();
            BelleRia.DataSource.Query(SQLText, null, dtt);
            if (dtt.Rows.Count == 0)
            {
                
                // With no matching workflow, ReStartFlow is called and the lookup repeats through
                // recursion. The recursion continues for as long as a restart still leaves no
                // matching row.
                ReStartFlow(BusinessID);
                dtt = this.findFlowID(BusinessID);
            }
            return dtt;
        }
        #endregion

        #endregion
    }
}
