/*
 * Stores and queries equipment maintenance master plans. It builds parameter lists or raw SQL text
 * and hands them to DataSource. Insert, Update, the Frequency_* calls and GenerateByFrequency run
 * stored procedures, and several of them reserve the first parameter for an error message that is
 * copied into ReturnCode.Summary when the code is -9010 or lower. Query, Audit, ReverseAudit and
 * delete compose SQL batches directly, passing ID lists through SafeIDs first. AddPrimaryPlan and
 * EditPrimaryPlan instead queue values on the inherited Parameters collection and call the base
 * submit. Query, Audit and ReverseAudit read the user ID from the ASP.NET session, so they need a
 * live request.
 */
namespace WyglClass.Equip
{
    #region using

    using System;
    using System.Data;
    using BelleRia;
    using BelleRia.Base;
    using Newtonsoft.Json;
    using System.Web;

    #endregion

    //Equip  设备维保总体计划 PrimaryPlan
    public class PlanPrimary : BusinessBase
    {
        #region 属性定义
        /// <summary>
        /// Insert and Update read these through the properties of the instance passed in as o, not
        /// of this instance; the other methods take plain arguments instead.
        /// </summary>
        private long _ID;
        private string _PlanName;
        private int _PlanDate;
        private long _HouseID;
        private long _PlanEditor;
        private DateTime _EditDate;
        /// <summary>
        /// Insert and Update send 0 for FinishStatus whatever value this field holds.
        /// </summary>
        private float _FinishStatus;
        private string _Remark;

        //主键
        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        public string PlanName
        {
            get { return _PlanName; }
            set { _PlanName = value; }
        }
        public int PlanDate
        {
            get { return _PlanDate; }
            set { _PlanDate = value; }
        }
        public long HouseID
        {
            get { return _HouseID; }
            set { _HouseID = value; }
        }
        public long PlanEditor
        {
            get { return _PlanEditor; }
            set { _PlanEditor = value; }
        }
        public DateTime EditDate
        {
            get { return _EditDate; }
            set { _EditDate = value; }
        }
        public float FinishStatus
        {
            get { return _FinishStatus; }
            set { _FinishStatus = value; }
        }
        public string Remark
        {
            get { return _Remark; }
            set { _Remark = value; }
        }

        #endregion

        #region 构造方法
        /// <summary>
        /// The table name goes to BusinessBase, whose submit is what AddPrimaryPlan and
        /// EditPrimaryPlan call.
        /// </summary>
        public PlanPrimary() : base("WygL_Equip_MaintainPlanPrimary") { }
        #endregion

        #region 自定义方法
        /// <summary>
        /// 主表新增
        /// </summary>
        public ReturnCode Insert(PlanPrimary o,out long id)
        {
            // FinishStatus is always sent as 0, so a new plan starts at zero completion regardless
            // of o.FinishStatus; o.ID is not sent because the procedure supplies the key.
            ParameterList dbParam = new ParameterList();

            dbParam.addParameter("@PlanName", SqlDbType.NVarChar, 100, o.PlanName);
            dbParam.addParameter("@PlanDate", SqlDbType.Int, 4, o.PlanDate);
            dbParam.addParameter("@PlanEditor", SqlDbType.BigInt, 8, o.PlanEditor);
            dbParam.addParameter("EditDate", SqlDbType.DateTime, 8, o.EditDate);
            dbParam.addParameter("@HouseID", SqlDbType.BigInt, 8, o.HouseID);
            dbParam.addParameter("@FinishStatus", SqlDbType.Float, 8, 0);
            dbParam.addParameter("@Remark", SqlDbType.NVarChar, 500, o.Remark);

            DataTable table = new DataTable();
            ReturnCode result = DataSource.RunProc("Wygl_Equip_MaintainPlanPrimary_Add", dbParam, table);
            // The new key is read from the first column of the first returned row; if no row comes
            // back, id is set to 0, so callers can test id for 0 independently of the ReturnCode.
            if (table.Rows.Count > 0)
            {
                id = PublicFuction.CNullToInt64(table.Rows[0][0]);
            }
            else
            {
                id = 0;
            }
            return result;
        }

        /// <summary>
        /// 主表修改
        /// </summary>
        public ReturnCode Update(PlanPrimary o)
        {
            // Same parameter set as Insert plus @ID as the row key; FinishStatus is again forced
            // to 0 here.
            ParameterList dbParam = new ParameterList();
            dbParam.addParameter("@ID", SqlDbType.BigInt, 8, o.ID);
            dbParam.addParameter("@PlanName", SqlDbType.NVarChar, 100, o.PlanName);
            dbParam.addParameter("@PlanDate", SqlDbType.Int, 4, o.PlanDate);
            dbParam.addParameter("@PlanEditor", SqlDbType.BigInt, 8, o.PlanEditor);
            dbParam.addParameter("EditDate", SqlDbType.DateTime, 8, o.EditDate);
            dbParam.addParameter("@HouseID", SqlDbType.BigInt, 8, o.HouseID);
            dbParam.addParameter("@FinishStatus", SqlDbType.Float, 8, 0);
            dbParam.addParameter("@Remark", SqlDbType.NVarChar, 500, o.Remark);

            DataTable table = new DataTable();
            ReturnCode result = DataSource.RunProc("Wygl_Equip_MaintainPlanPrimary_Update", dbParam, table);
            return result;
        }

        /// <summary>
        /// 详细查询部分代码
        /// </summary>
        public DataTable Query(string strWhere)
        {
            // strWhere may carry two parts joined by '∮': an SQL fragment appended after the WHERE
            // clause, then an equipment-name keyword. For "and A.HouseID=5∮pump", strWhere becomes
            // "and A.HouseID=5" and EquipName "pump"; with no '∮', EquipName stays empty and the
            // whole string is the fragment.
            string EquipName = "";
            if (strWhere.Split('∮').Length > 1)
            {
                EquipName = strWhere.Split('∮')[1].Trim();
            }
            strWhere = strWhere.Split('∮')[0];

            //通过设备名称查询关键字段
            string sqlStr = " create table #temp (ID bigint) \r\n" + "declare @tempSql nvarchar(4000) \r\n" +
                            "select @tempSql ='  \r\nselect A.primaryPlanID from  Wygl_Equip_MaintainPlan A with(nolock)   \r\n" +
                            " Left join Wygl_Equip_Maintenance A2 with(nolock) on A.ID=A2.PlanID    \r\n" +
                            " Left Join Wygl_Equip_Equip B with(nolock) on A.EquipID=B.ID  \r\n" +
                            " where B.EquipName like ''%" + EquipName.Replace("'", "''''") + "%'' ' " + " \r\n" +
                            "insert into #temp(ID )  \r\n" + "EXEC sp_executesql @tempSql   \r\n";


            // Each plan comes back with the editor name, auditor name, house name and the editor's
            // department; the left joins with IsNull keep plans whose lookups find nothing,
            // showing blanks instead of dropping the row.
            string sqlStr1 =

                " Select A.*,\r\n IsNull(U.UserName ,'') PlanEditorName,IsNull(V.UserName ,'') AuditorName ,isnull(y.HouseName,'') HouseName,d.DepartmentID,d.DepartmentName \r\n " +
                " From Wygl_Equip_MaintainPlanPrimary A with(nolock) \r\n" +
                "  Left Join System_Users U with(nolock) On A.PlanEditor=U.UserID \r\n" +
                "  Left Join System_Users V with(nolock) On A.Auditor=v.UserID \r\n" +
                "  left join System_Department d with(nolock) on u.DepartmentID=d.DepartmentID \r\n" +
                "   Left Join CRM_HouseInfo y with(nolock) On A.HouseID=y.ID \r\n";

            // Session user "1" sees every plan. Any other user is limited through
            // crm_operatorhouse, matching on '|'-delimited ancestry paths: a house qualifies when
            // it lies on, or beneath, a house assigned to that operator. A missing session entry
            // throws before any SQL runs.
            if (!HttpContext.Current.Session["UserID"].ToString().Equals("1"))
            {
                sqlStr1 += " Left join crm_operatorhouse x with(nolock) on x.AncestorID like '%|'+convert(varchar(20),y.id)+'|%'  \r\n" +
                        "  or y.AncestorID + convert(varchar(20),y.id) + '|'  like +'%|'+convert(varchar(20),x.HouseID)+'|%' \r\n" +
                        " where  x.operatorcode = '" + HttpContext.Current.Session["UserID"].ToString() + "' \r\n";
            }
            else
            {
                // "Where 1=1" gives the appended fragment, which starts with "and", a clause to
                // attach to, just as the operator branch ends in its own where clause.
                sqlStr1 += " Where 1=1 ";
            }

            if (strWhere != null)
            {
                sqlStr1 += strWhere;
            }

            // Only when a keyword was given is the prelude prepended and the result narrowed to
            // IDs in #temp; the prelude must come first because #temp has to exist before the
            // select reads it.
            if (EquipName.Length > 0)
            {
                sqlStr1 = sqlStr + sqlStr1;
                sqlStr1 += " and A.ID in(select ID from #temp)  \r\n";
            }

            sqlStr1 += " Order By A.HouseID,A.PlanDate Asc ";

            DataTable DT = new DataTable();
            DataSource.Query(sqlStr1, null, DT);
            return DT;
        }

        /// <summary>
        /// 频次维护查询语句
        /// </summary>
        /// <param name="pageSize">行数</param>
        /// <param name="currentPage">当前页数</param>
        /// <param name="condition">条件</param>
        /// <param name="orderby">排序条件</param>
        /// <param name="totalCount">总条数</param>
        /// <param name="type">频次类型</param>
        public DataTable Frequency_GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount, int type)
        {
            ParameterList dbParam = new ParameterList();
            // Paging is done by the procedure: PageIndex and PageSize pick the page, and Condition
            // and OrderBy are passed through as text.
            dbParam.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            dbParam.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            dbParam.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            dbParam.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);

            DataSet ds = new DataSet();
            ReturnCode dr;
            // Type 1 selects the plan-level frequency procedure; every other value selects the
            // equipment-level one.
            if (type == 1)
            {
                dr = DataSource.RunProc("Wygl_Equip_MaintainPlanPrimary_Frequency_GetByQuery", dbParam, ds);
            }
            else
            {
                dr = DataSource.RunProc("Wygl_Equip_MaintainPlanPrimary_Frequency_Equip_GetByQuery", dbParam, ds);
            }
            // The procedure must return two result sets: the first cell of the second is the total
            // row count across all pages, and the first set is the current page. If the second set
            // is absent, this line throws.
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        /// <summary>
        /// 频次维护删除方法
        /// </summary>
        /// <param name="ids">设备ID</param>
        /// <param name="type">频次类型</param>
        public ReturnCode Frequency_Delete(string ids, int type)
        {
            ParameterList dbParam = new ParameterList();
            // @ErrMsg is added first on purpose: the failure branch reads it back at position 0,
            // so putting another parameter ahead of it would copy the wrong value into Summary.
            dbParam.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            dbParam.addParameter("@ids", SqlDbType.NVarChar, 4000, ids);
            dbParam.addParameter("@Type", SqlDbType.Int, 4, type);

            ReturnCode result = DataSource.RunProc("Wygl_Equip_MaintainPlanPrimary_Frequency_Delete", dbParam);
            // Codes of -9010 or lower carry the procedure's message; other codes, success
            // included, leave Summary as RunProc set it.
            if (result.Code <= -9010)
                result.Summary = dbParam.getParameter(0).Value.ToString();
            return result;
        }

        /// <summary>
        /// 频次维护添加方法
        /// </summary>
        /// <param name="MaintainPlanPrimaryID">维护保养总体计划ID</param>
        /// <param name="ScheduleIDs">日程表ID集合</param>
        public ReturnCode Frequency_Add(long MaintainPlanPrimaryID, string ScheduleIDs)
        {
            ParameterList dbParam = new ParameterList();
            dbParam.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            dbParam.addParameter("@MaintainPlanPrimaryID", SqlDbType.BigInt, 8, MaintainPlanPrimaryID);
            // ScheduleIDs is sent as text of up to 4000 characters and is not filtered here,
            // unlike the IDs in the audit methods.
            dbParam.addParameter("@ScheduleIDs", SqlDbType.NVarChar, 4000, ScheduleIDs);

            ReturnCode result = DataSource.RunProc("Wygl_Equip_MaintainPlanPrimary_Frequency_Add", dbParam);
            if (result.Code <= -9010)
                result.Summary = dbParam.getParameter(0).Value.ToString();
            return result;
        }

        /// <summary>
        /// 频次维护保存方法
        /// </summary>
        public ReturnCode Frequency_Save(string saveStr, string saveStr2, int type)
        {
            ParameterList dbParam = new ParameterList();
            dbParam.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            // A size of -1 maps to nvarchar(max), so the save strings may exceed 4000 characters.
            dbParam.addParameter("@SaveStr", SqlDbType.NVarChar, -1, saveStr);
            dbParam.addParameter("@SaveStr2", SqlDbType.NVarChar, -1, saveStr2);
            dbParam.addParameter("@Type", SqlDbType.Int, 4, type);

            ReturnCode result = DataSource.RunProc("Wygl_Equip_MaintainPlanPrimary_Frequency_Save", dbParam);
            if (result.Code <= -9010)
                result.Summary = dbParam.getParameter(0).Value.ToString();
            return result;
        }

        /// <summary>
        /// 根据频次生成任务方法
        /// </summary>
        /// <param name="id">维护保养总体计划ID</param>
        /// <param name="userID">生成人ID</param>
        public ReturnCode GenerateByFrequency(long id, long userID)
        {
            ParameterList dbParam = new ParameterList();
            dbParam.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            dbParam.addParameter("@MaintainPlanPrimaryID", SqlDbType.BigInt, 8, id);
            dbParam.addParameter("@UserID", SqlDbType.BigInt, 8, userID);

            // Follows the same @ErrMsg convention as the frequency calls, with id naming the
            // master plan and userID passed alongside it.
            ReturnCode result = DataSource.RunProc("Wygl_Equip_MaintainPlanPrimary_GenerateByFrequency", dbParam);
            if (result.Code <= -9010)
                result.Summary = dbParam.getParameter(0).Value.ToString();
            return result;
        }

        /// <summary>
        /// 导出统计报表数据查询
        /// </summary>
        /// <param name="id">设备维保总计划ID</param>
        public DataSet QueryMaintainPlanPrimaryFrequencyReport(long id)
        {
            ParameterList dbParam = new ParameterList();
            dbParam.addParameter("@MaintainPlanPrimaryID", SqlDbType.BigInt, 8, id);
            DataSet ds = new DataSet();
            // ds is returned as RunProc filled it; the ReturnCode stays local.
            ReturnCode result = DataSource.RunProc("Wygl_Equip_MaintainPlanPrimary_FrequencyReport", dbParam, ds);
            return ds;
        }

        /// <summary>
        /// 批量替换责任人
        /// </summary>
        /// <param name="condition">条件</param>
        /// <param name="UserID">替换责任人ID</param>
        public ReturnCode ChangeFrequencyUser(string condition, long UserID)
        {
            ParameterList dbParam = new ParameterList();
            dbParam.addParameter("@UserID", SqlDbType.BigInt, 8, UserID);
            // The condition text, up to 3000 characters, is passed as-is and picks which frequency
            // rows get UserID.
            dbParam.addParameter("@Condition", SqlDbType.NVarChar, 3000, condition);
            ReturnCode result = DataSource.RunProc("Wygl_MaintainPlanPrimary_Frequency_ChangeFrequencyUser", dbParam);
            return result;
        }
        /// <summary>
        /// 过滤ID列表，只保留数字、逗号和空格
        /// </summary>
        private static string SafeIDs(string ids)
        {
            // Null becomes "", and every character other than 0-9, comma and space is dropped.
            // Dropped characters can join neighbouring digits: "12, 3a;4" becomes "12, 34".
            if (ids == null)
                return "";
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            foreach (char ch in ids)
            {
                if ((ch >= '0' && ch <= '9') || ch == ',' || ch == ' ')
                    sb.Append(ch);
            }
            return sb.ToString();
        }
        /// <summary>
        /// 审核
        /// </summary>
        public int Audit(string ID)
        {
            // The batch first counts the listed plans not yet audited, then marks those rows
            // audited by the session user, with the current time and CheckTaskID reset to 0. That
            // count is the only result set, so DT.Rows[0][0] is the number of listed plans that
            // were still unaudited; a plan that is already audited is left alone and adds nothing.
            // If filtering leaves an empty string, "ID IN( )" is not valid SQL.
            ID = SafeIDs(ID);
            string User = HttpContext.Current.Session["UserID"].ToString();
            string sqlStr = " begin transaction " +
                            " Select Count(*) As Count From Wygl_Equip_MaintainPlanPrimary with(nolock) Where isnull(IsAudit,0)<>1 and ID IN( " + ID + ") " + " update Wygl_Equip_MaintainPlanPrimary set Auditor= " + User + " ,IsAudit=1 ,AuditDate=getdate(),CheckTaskID=0 where  isnull(IsAudit,0)<>1 and  ID IN( " + ID + ") " +
                            "commit transaction";


            DataTable DT = new DataTable();
            DataSource.Query(sqlStr, null, DT);
            return PublicFuction.CNullToInt(DT.Rows[0][0]);
        }
        /// <summary>
        /// 取消审核
        /// </summary>
        public int ReverseAudit(string ID)
        {
            // Mirror of Audit: it counts and resets only plans that are currently audited. It sets
            // IsAudit back to 0 while still writing the session user into Auditor and stamping
            // AuditDate.
            ID = SafeIDs(ID);
            string User = HttpContext.Current.Session["UserID"].ToString();
            string sqlStr = " begin transaction " +
                            " Select Count(*) As Count From Wygl_Equip_MaintainPlanPrimary with(nolock) Where isnull(IsAudit,0)=1 and ID IN( " + ID + ") " + " update Wygl_Equip_MaintainPlanPrimary set Auditor= " + User + " ,IsAudit=0 ,AuditDate=getdate(),CheckTaskID=0  where  isnull(IsAudit,0)=1 and  ID IN( " + ID + ") " +
                            "commit transaction";

            DataTable DT = new DataTable();
            DataSource.Query(sqlStr, null, DT);
            return PublicFuction.CNullToInt(DT.Rows[0][0]);
        }
        /// <summary>
        /// 删除总体计划
        /// </summary>
        public int delete(string ID)
        {
            ID = SafeIDs(ID);
            // Only unaudited plans are touched. Their IDs go into @tempPlanPrimary and their
            // detail plans into @tmpPlan. Child rows are deleted first (man-hours, charge
            // references, maintenance records, detail plans, both frequency tables) and the master
            // rows last. With xact_abort on, a runtime error in any step rolls back the whole
            // batch. The leading count is what the method returns: for IDs "7,8" with plan 8
            // already audited, it returns 1.
            string sqlStr = " set xact_abort on begin transaction " +
                            " Select Count(*) As Count From Wygl_Equip_MaintainPlanPrimary with(nolock) Where isnull(IsAudit,0) <>1  and ID IN( " + ID + ") " + "declare @tempPlanPrimary table(PrimaryID bigint) \r\n" + "declare @tmpPlan table(PlanID bigint) \r\n" + "insert into @tempPlanPrimary(PrimaryID) select  a.ID from WygL_Equip_MaintainPlanPrimary a with(nolock) where  isnull(IsAudit,0) <>1 and a.ID IN( " + ID + ") \r\n" + "insert into @tmpPlan (PlanID) select a.ID  from  Wygl_Equip_MaintainPlan  a with(nolock),@tempPlanPrimary b  \r\n" +
                            "  where a.PrimaryPlanID=b.PrimaryID  \r\n" + "  Delete WygL_Equip_MaintainManHour where MaintainID IN(select ID from Wygl_Equip_Maintenance where PlanID IN( select PlanID from @tmpPlan ))--删除维保记录中的维护人员\r\n" + "  Delete Wygl_Charge_Business_RefDetail where BusinessTableName ='Wygl_Equip_Maintenance' and BusinessID IN(select ID from Wygl_Equip_Maintenance where PlanID IN(select PlanID from @tmpPlan)) --删除维保记录中的物料使用的关联--\r\n" +
                            "  Delete Wygl_Equip_Maintenance where PlanID IN(select PlanID from @tmpPlan) --维保记录\r\n" + "  Delete Wygl_Equip_MaintainPlan Where  ID IN( select PlanID from @tmpPlan) --详细维保计划\r\n" + "delete WygL_Equip_MaintainPlanPrimary_Frequency  where  MaintainPlanPrimaryID in (select PrimaryID from @tempPlanPrimary) --频次生产表\r\n" +
                            "delete WygL_Equip_MaintainPlanPrimary_Frequency_Equip  where  MaintainPlanPrimaryID in (select PrimaryID from @tempPlanPrimary) --频次生产表\r\n" + "Delete Wygl_Equip_MaintainPlanPrimary Where isnull(IsAudit,0) <>1 and ID IN(select PrimaryID from @tempPlanPrimary) \r\n" + "commit transaction";

            DataTable DT = new DataTable();
            DataSource.Query(sqlStr, null, DT);
            return PublicFuction.CNullToInt(DT.Rows[0][0]);
        }


        /// <summary>
        /// 添加总体计划参数
        /// </summary>
        private void AddParameter(string ColumnName, string Value, bool IsSetBlankToNull)
        {
            // With IsSetBlankToNull, a null or "" value is sent as an explicit NULL. Without it, a
            // null value adds no parameter at all, leaving that column out, while "" is sent as an
            // empty string. Every call in this class passes false.
            if (IsSetBlankToNull)
            {
                if (Value != null && Value != "")
                    this.Parameters.addParameter("@" + ColumnName, Value);
                else
                    this.Parameters.addParameter("@" + ColumnName, (string)null);
            }
            else
            {
                if (Value != null)
                    this.Parameters.addParameter("@" + ColumnName, Value);
            }
        }
        /// <summary>
        /// 添加总体计划
        /// </summary>
        /// <param name="PlanName">总体计划名称</param>
        /// <param name="PlanDate">计划编制日期</param>
        /// <param name="HouseID">楼宇ID</param>
        /// <param name="PlanEditor">计划编制人ID</param>
        /// <param name="EditDate">编制日期</param>
        /// <param name="IsAudit">是否审核通过(0否，1是)</param>
        /// <param name="Auditor">审批人ID</param>
        /// <param name="AuditDate">审批日期</param>
        /// <param name="FinishStatus">完成率</param>
        /// <param name="Remark">备注</param>
        public int AddPrimaryPlan(string PlanName, string PlanDate, string HouseID, string PlanEditor, string EditDate, string IsAudit, string Auditor, string AuditDate, string FinishStatus, string Remark)
        {
            this.AddParameter("PlanName", PlanName, false);
            this.AddParameter("PlanDate", PlanDate, false);
            this.AddParameter("HouseID", HouseID, false);
            this.AddParameter("PlanEditor", PlanEditor, false);
            this.AddParameter("EditDate", EditDate, false);
            // FinishStatus is always queued as "0", so a new plan starts with no completion.
            this.AddParameter("FinishStatus", "0", false);
            this.AddParameter("Remark", Remark, false);
            return this.submit(BusinessBase.OperatorType.Insert, BusinessBase.LoggerType.Insert);
        }
        /// <summary>
        /// 编辑总体计划
        /// </summary>
        /// <param name="PlanName">总体计划名称</param>
        /// <param name="PlanDate">计划编制日期</param>
        /// <param name="HouseID">楼宇ID</param>
        /// <param name="PlanEditor">计划编制人ID</param>
        /// <param name="EditDate">编制日期</param>
        /// <param name="IsAudit">是否审核通过(0否，1是)</param>
        /// <param name="Auditor">审批人ID</param>
        /// <param name="AuditDate">审批日期</param>
        /// <param name="FinishStatus">完成率</param>
        /// <param name="Remark">备注</param>
        /// <param name="ID">总体计划ID</param>
        public int EditPrimaryPlan(string PlanName, string PlanDate, string HouseID, string PlanEditor, string EditDate, string IsAudit, string Auditor, string AuditDate, string FinishStatus, string Remark, string ID)
        {
            // FinishStatus is not queued here, so an edit leaves completion as stored.
            this.AddParameter("PlanName", PlanName, false);
            this.AddParameter("PlanDate", PlanDate, false);
            this.AddParameter("HouseID", HouseID, false);
            this.AddParameter("PlanEditor", PlanEditor, false);
            this.AddParameter("EditDate", EditDate, false);
            this.AddParameter("Remark", Remark, false);
            // ID passes through SafeIDs before becoming the condition, so "15" yields "ID=15".
            this.Parameters.addConditions("AND", "ID=" + SafeIDs(ID));
            return this.submit(BusinessBase.OperatorType.Update, BusinessBase.LoggerType.Insert);
        }
        /// <summary>
        /// 根据总体计划ID查询
        /// </summary>
        /// <param name="PlanID">总体计划ID</param>
        public DataTable GetPrimaryPlanByID(string PlanID)
        {
            // The fragment contains no '∮', so Query runs without the equipment-name prelude but
            // still applies the session user's house restriction; "42" gives " and A.ID = 42".
            return Query(" and A.ID = " + SafeIDs(PlanID));
        }
        #endregion
    }

}
