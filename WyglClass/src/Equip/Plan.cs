/*
 * Reads and writes equipment maintenance plan rows in Wygl_Equip_MaintainPlan. Reads build SQL
 * text or stored procedure parameters and pass them to the inherited DataSource. Inserts, edits
 * and deletes fill the inherited Parameters list and then call submit. Query, QueryPlan and
 * QueryEquip share one join layout over equipment, equipment class, user, parameter value and
 * house tables. When the session UserID is not "1", they also join crm_operatorhouse and keep only
 * houses linked to that operator. Comma-separated ID lists become numbered BigInt parameters
 * through BuildIdList, and several methods read HttpContext session values, so they need a live
 * web request.
 */
using System;
using System.Data;
using System.Web;
using BelleRia;
using BelleRia.Base;


namespace WyglClass.Equip
{
    /// <summary>
    /// Business object for maintenance plans; the constructor hands the base class the
    /// Wygl_Equip_MaintainPlan table name, and the inherited Parameters list collects values
    /// between calls until submit runs.
    /// </summary>
    public class Plan : BelleRia.BusinessBase
    {
        public Plan()
            : base("Wygl_Equip_MaintainPlan")
        {
        }

        /// <summary>
        /// Core query shared by the Query overloads and QueryToExcel. colNames becomes the select
        /// list. strWhere is appended right after the WHERE clause, so it must start with a
        /// connector such as " and ". EquipIDs adds an IN filter on A.EquipID. OrderBy is placed
        /// before the default sort keys. A null strWhere is allowed, but a null EquipIDs or OrderBy
        /// throws at the Length checks.
        /// </summary>
        public DataTable Query(string colNames, string strWhere, string EquipIDs, string OrderBy)
        {
            // The left join to Wygl_Equip_Maintenance (A2) yields one row per maintenance record,
            // so a plan with several records appears several times unless the select list uses
            // DISTINCT, as the three-argument overload does.
            string strSql = "select " + colNames + "\r\n From Wygl_Equip_MaintainPlan A with(nolock) "
                + "\n     Left join Wygl_Equip_MaintainPlanPrimary A1 with(nolock) on A.primaryPlanID=A1.ID "
                + @"    Left join Wygl_Equip_Maintenance A2 with(nolock) on A.ID=A2.PlanID     Left Join Wygl_Equip_Equip B with(nolock) on A.EquipID=B.ID 
     Left Join Wygl_Equip_EquipClass C with(nolock) on B.ClassID=C.ID 
     Left Join System_Users U with(nolock) On A.ChargeUserID=U.UserID 
     Left join System_paramValue P with(nolock) on (A.ClassID = P.ParamValueID and P.ParamTypeId =304501) 
     Left join CRM_HouseInfo y with(nolock) on B.HouseID = y.ID " + "\r\n     left join SR_ServiceType st with(nolock) on st.ServiceTypeID = a.ServiceTypeID and st.StyleID='W' \n     left join SR_Services sr with(nolock) on sr.ID = a.ServiceID  \n     Left join Wygl_Equip_EquipClassSchdule v with(nolock) on v.ID=a.ClassSchduleID  \n";
            // A missing UserID session entry throws here. For any user other than "1", houses are
            // matched through pipe-delimited ancestor paths. A house with id 12 and AncestorID
            // "|3|" gives "|3|12|", which matches operator rows whose HouseID is 3 or 12. It also
            // matches operator rows whose AncestorID contains "|12|".
            if (!HttpContext.Current.Session["UserID"].ToString().Equals("1"))
            {
                strSql = strSql + @"    Left join crm_operatorhouse x with(nolock) on x.AncestorID like '%|'+convert(varchar(20),y.id)+'|%'  
         or y.AncestorID + convert(varchar(20),y.id) + '|'  like +'%|'+convert(varchar(20),x.HouseID)+'|%' 
 where  x.operatorcode = '" + HttpContext.Current.Session["UserID"].ToString() + "' \n";
            }
            else
            {
                // "Where 1=1" gives caller filters a WHERE to attach to, so strWhere can always
                // begin with "and", just as in the operator branch.
                strSql += " Where 1=1 ";
            }
            if (strWhere != null)
            {
                strSql += strWhere;
            }

            // paras stays null when no equipment filter is given, and DataSource.Query then
            // receives no parameter list.
            ParameterList paras = null;
            // An empty EquipIDs string skips the filter entirely; BuildIdList cannot take an empty
            // string because parsing the single empty part would throw.
            if (EquipIDs.Length != 0)
            {
                paras = new ParameterList();
                // For EquipIDs "12, 15" this appends " and  A.EquipID in ( @EquipID0,@EquipID1 )"
                // and adds two BigInt parameters holding 12 and 15.
                strSql = strSql + " and  A.EquipID in ( " + BuildIdList(EquipIDs, "@EquipID", paras) + " )";
            }
            // Caller ordering comes first and the defaults act as tie-breakers. An OrderBy of
            // "A.Status desc" gives "Order By A.Status desc, B.EquipID,A.BeginDate Asc", so
            // OrderBy must not end with its own comma.
            strSql += " Order By ";
            if (OrderBy.Length != 0)
            {
                strSql = strSql + OrderBy + ", ";
            }
            strSql += "B.EquipID,A.BeginDate Asc ";
            DataTable returnDataTable = new DataTable();
            DataSource.Query(strSql, paras, returnDataTable);
            return returnDataTable;
        }

        private static string BuildIdList(string ids, string prefix, ParameterList paras)
        {
            string[] parts = ids.Split(',');
            string[] names = new string[parts.Length];
            for (int i = 0; i < parts.Length; i++)
            {
                names[i] = prefix + i;
                paras.addParameter(names[i], SqlDbType.BigInt, 8, long.Parse(parts[i].Trim(' ', '\t', '\r', '\n', '\'')));
            }
            return string.Join(",", names);
        }

        /// <summary>
        /// Export column set with display aliases. Row numbers follow the same order as the default
        /// ORDER BY, and a plan Status of 2 maps to one label while anything else maps to the
        /// other. The cost column sums MaterialBalance from WygL_Equip_MaintainPlanMaterial for the
        /// plan only when a maintenance row exists; otherwise both fee columns are empty strings.
        /// </summary>
        public DataTable QueryToExcel(string strWhere)
        {
            string colNames = "     ROW_NUMBER() OVER(Order By B.EquipID,A.BeginDate Asc)  序号,   B.EquipID 设备编号,B.EquipName 设施设备名称,v.SchduleName 维保项目名称,U.UserName 负责人,case A.Status when 2 then '完成' else '新建' end 计划状态,  \n   A.BeginDate As 计划日期,A2.MaintainContent 维护记录  \n ,A2.CheckDate 维保时间, case isnull(A2.id,0)when 0 then '' else '物料使用' end  费用类别,  \n case isnull(A2.id,0) when 0 then '' else CAST( isnull((select SUM(isnull(MaterialBalance,0)) from WygL_Equip_MaintainPlanMaterial with(nolock) where MaintainPlanID=a.ID),0) as varchar(10) )end   维保费用 ";
            // Empty EquipIDs and OrderBy mean no equipment filter and only the default sort.
            // Without DISTINCT, a plan yields one export row per maintenance record.
            return Query(colNames, strWhere, "", "");
        }

        /// <summary>
        /// DISTINCT collapses the duplicate rows produced by the maintenance join, since none of
        /// the selected columns come from A2.
        /// </summary>
        public DataTable Query(string strWhere, string EquipIDs, string OrderBy)
        {
            string colNames = " DISTINCT A.ID,A.*,A1.IsAudit,\n B.EquipName ,B.EquipID as EquipCode,B.Location,P.ParamValueName As ClassName,P.ParamValue As ClassValue,  \n U.UserName As ChargeUserName,y.HouseName,st.ServiceTypeName,isnull(sr.ServicesID,'') as ServiceCode ,C.AncestorName,C.AncestorID \n";
            return Query(colNames, strWhere, EquipIDs, OrderBy);
        }

        /// <summary>
        /// Defaults to no equipment filter and the default sort.
        /// </summary>
        public DataTable Query(string strWhere)
        {
            return Query(strWhere, "");
        }

        /// <summary>
        /// Defaults to the default sort; EquipIDs must be null-free, as the core Query reads its
        /// Length.
        /// </summary>
        public DataTable Query(string strWhere, string EquipIDs)
        {
            return Query(strWhere, EquipIDs, "");
        }

        /// <summary>
        /// Variant of the core query that replaces the A2 join with Maintenance as D plus the
        /// monitoring user U2, and adds recheck columns. ReCheckStatus is -1 when
        /// D.ReCheckScheduleID is null or 0; otherwise it is D.ReCheckStatus, defaulting to 0.
        /// IsReCheck is derived from the same test. It has no equipment filter, no caller ordering
        /// and no parameters, so strWhere must carry any filter as plain SQL text.
        /// </summary>
        public DataTable QueryPlan(string strWhere)
        {
            string colNames = " A.*,A1.IsAudit,\n B.EquipName ,B.EquipID as EquipCode,B.Location,P.ParamValueName As ClassName,P.ParamValue As ClassValue,  \n U.UserName As ChargeUserName,y.HouseName,st.ServiceTypeName,isnull(sr.ServicesID,'') as ServiceCode ,C.AncestorName, case when isnull(d.ReCheckScheduleID,0)>0  THEN ISNULL(d.ReCheckStatus,0) else -1 End ReCheckStatus ,D.IsReCheckPass,D.MonitorDate,U2.UserName MonitorUserName,case when isnull(d.ReCheckScheduleID,0)>0  THEN '是'else '否' end IsReCheck  \n";
            string strSql = "select " + colNames + "\r\n From Wygl_Equip_MaintainPlan A  with(nolock) "
                + "\n     Left join Wygl_Equip_MaintainPlanPrimary A1 with(nolock) on A.primaryPlanID=A1.ID "
                + @"
     Left Join Wygl_Equip_Equip B with(nolock) on A.EquipID=B.ID 
     Left Join Wygl_Equip_EquipClass C with(nolock) on B.ClassID=C.ID 
     Left Join System_Users U with(nolock) On A.ChargeUserID=U.UserID 
     Left join System_paramValue P with(nolock) on (A.ClassID = P.ParamValueID and P.ParamTypeId =304501) 
     Left join CRM_HouseInfo y with(nolock) on B.HouseID = y.ID " + "\r\n     left join SR_ServiceType st with(nolock) on st.ServiceTypeID = a.ServiceTypeID and st.StyleID='W' \n     left join SR_Services sr with(nolock) on sr.ID = a.ServiceID  \n     left  join Wygl_Equip_Maintenance  D with(nolock) on A.ID= D.PlanID \n     Left Join System_Users U2 with(nolock) On D.MonitorUserID=U2.UserID \n";
            if (!HttpContext.Current.Session["UserID"].ToString().Equals("1"))
            {
                strSql = strSql + @"    Left join crm_operatorhouse x with(nolock) on x.AncestorID like '%|'+convert(varchar(20),y.id)+'|%'  
         or y.AncestorID + convert(varchar(20),y.id) + '|'  like +'%|'+convert(varchar(20),x.HouseID)+'|%' 
 where  x.operatorcode = '" + HttpContext.Current.Session["UserID"].ToString() + "' \n";
            }
            else
            {
                strSql += " Where 1=1 ";
            }

            if (strWhere != null)
            {
                strSql += strWhere;
            }
            strSql += " Order By ";
            strSql += "B.EquipID,A.BeginDate Asc ";
            DataTable returnDataTable = new DataTable();
            DataSource.Query(strSql, null, returnDataTable);
            return returnDataTable;
        }

        /// <summary>
        /// Paging runs inside the Wygl_Equip_MaintainPlan_GetByQuery procedure, which must return
        /// two result sets: the page rows first and a single total-count cell second. A missing
        /// second table throws when totalCount is read. An empty orderby falls back to the default
        /// equipment and begin-date order. The user id comes from BelleRia.Ado.SystemUsers.UserID
        /// rather than the session.
        /// </summary>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            ParameterList paras = new ParameterList();
            orderby = string.IsNullOrEmpty(orderby) ? " B.EquipID,A.BeginDate Asc" : orderby;
            paras.addParameter("@PageSize", SqlDbType.BigInt, 8, pageSize);
            paras.addParameter("@PageIndex", SqlDbType.BigInt, 8, currentPage);
            paras.addParameter("@Condition", SqlDbType.NVarChar, -1, condition);
            paras.addParameter("@Orderby", SqlDbType.NVarChar, 500, orderby);
            paras.addParameter("@UserID", SqlDbType.BigInt, 8, BelleRia.Ado.SystemUsers.UserID);

            DataSet returnDs = new DataSet();
            ReturnCode result = DataSource.RunProc("Wygl_Equip_MaintainPlan_GetByQuery", paras, returnDs);
            totalCount = PublicFuction.CNullToInt(returnDs.Tables[1].Rows[0][0]);
            return returnDs.Tables[0];
        }

        /// <summary>
        /// Lists each piece of equipment that has at least one plan matching strWhere, with its
        /// class ancestor path, and sorts by that path so equipment of the same class branch sits
        /// together. The GROUP BY repeats the DISTINCT columns and adds no aggregation. Plans whose
        /// EquipID matches no equipment row still yield one row with null equipment columns.
        /// </summary>
        public DataTable QueryEquip(string strWhere)
        {
            string strSql = @" Select DISTINCT B.ID,B.EquipID,B.EquipName, c.AncestorID 
 From Wygl_Equip_MaintainPlan A with(nolock) 
 Left Join Wygl_Equip_Equip B with(nolock) on A.EquipID=B.ID 
 Left Join Wygl_Equip_EquipClass C with(nolock) on B.ClassID=C.ID 
 Left Join System_Users U with(nolock) On A.ChargeUserID=U.UserID 
 Left join System_paramValue P with(nolock) on (A.ClassID = P.ParamValueID and P.ParamTypeId =304501) 
 Left join CRM_HouseInfo y with(nolock) on B.HouseID = y.ID " + "\r\n";
            if (!HttpContext.Current.Session["UserID"].ToString().Equals("1"))
            {
                strSql = strSql + " Left join crm_operatorhouse x with(nolock) on x.AncestorID like '%|'+convert(varchar(20),y.id)+'|%'  \n  or y.AncestorID + convert(varchar(20),y.id) + '|'  like +'%|'+convert(varchar(20),x.HouseID)+'|%' \n" +
                    " where  x.operatorcode = '" + HttpContext.Current.Session["UserID"].ToString() + "' \n";
            }
            else
            {
                strSql += " Where 1=1 ";
            }

            if (strWhere != null)
            {
                strSql += strWhere;
            }
            strSql += " Group By B.ID,B.EquipID,B.EquipName, c.AncestorID  \n";
            strSql += " order by c.AncestorID";
            DataTable returnDataTable = new DataTable();
            DataSource.Query(strSql, null, returnDataTable);
            return returnDataTable;
        }
        //检查计划开始月份是否重复
        public DataTable QueryEquipPlan(string EquipID, string TypeID, string StartDate)
        {
            // The parameter list is created first because BuildIdList adds the equipment ID
            // parameters into it. The query returns one row of 1 for each existing plan on those
            // equipment ids with the same TypeID, in the same calendar year as StartDate and on or
            // after it. Any row means the start month clashes. StartDate is sent as NVarChar, so
            // SQL Server must be able to convert the text to a date.
            ParameterList paras = new ParameterList();
            string strSql = @" Select 1 
 From Wygl_Equip_MaintainPlan A with(nolock) 
 where EquipID in (" + BuildIdList(EquipID, "@EquipID", paras) + @") 
 and TypeID=@TypeID and datepart(yy,BeginDate)=datepart(yy,@StartDate) and BeginDate>=@StartDate";
            paras.addParameter("@TypeID", SqlDbType.NVarChar, -1, TypeID);
            paras.addParameter("@StartDate", SqlDbType.NVarChar, -1, StartDate);

            DataTable returnDataTable = new DataTable();
            DataSource.Query(strSql, paras, returnDataTable);
            return returnDataTable;
        }

        /// <summary>
        /// Returns every column of the plan whose ID matches. The text ID is compared against the
        /// ID column through SQL Server's implicit conversion. An unknown ID gives an empty table.
        /// </summary>
        public DataTable QueryEquipPlanByID(string ID)
        {
            string strSql = @" Select * 
 From Wygl_Equip_MaintainPlan A with(nolock) 
 where ID=@ID " + "\n";

            ParameterList paras = new ParameterList();
            paras.addParameter("@ID", SqlDbType.NVarChar, -1, ID);

            DataTable returnDataTable = new DataTable();
            DataSource.Query(strSql, paras, returnDataTable);
            return returnDataTable;
        }

        /// <summary>
        /// 获取用户需要提醒的计划
        /// </summary>
        public DataTable QueryWakePlan(string UserID)
        {
            // The batch first sets @BeForeDays to the largest BeForeDays among WakeType=5 setups
            // for any role of the session user, or 0 when none exist. It then returns plans
            // charged to the session user with Status 1 whose BeginDate is at most that many days
            // ahead. With BeForeDays 3, a plan three days out is included, one four days out is
            // not, and overdue plans (negative difference) are always included.
            string strSql = "Declare @RoleID bigint \r\n" +
                            " Select @RoleID=IsNull(RoleID,0) From System_RoleUser with(nolock) Where UserID=@UserID\r\n" +
                            " Declare @BeForeDays int\r\n" +
                            " Select @BeForeDays=IsNull(Max(BeForeDays),0)  FROM System_WakeSetup with(nolock) Where WakeType=5 And Roles  IN( \n" +
                            " Select RoleID From System_RoleUser with(nolock) Where UserID=" + HttpContext.Current.Session["UserID"].ToString() + " \n)\r\n" +
                            @" Select A.*,
 B.EquipName ,B.EquipID as EquipCode,P.ParamValueName As ClassName,P.ParamValue As ClassValue,  
 U.UserName As ChargeUserName,y.HouseName,mpp.PlanName 
 From Wygl_Equip_MaintainPlan A with(nolock) 
 Left Join WygL_Equip_MaintainPlanPrimary mpp with(nolock) on A.PrimaryPlanID = mpp.ID  
 Left Join Wygl_Equip_Equip B with(nolock) on A.EquipID=B.ID 
 Left Join Wygl_Equip_EquipClass C with(nolock) on B.ClassID=C.ID 
 Left Join System_Users U with(nolock) On A.ChargeUserID=U.UserID 
 Left join System_paramValue P with(nolock) on (A.ClassID = P.ParamValueID and P.ParamTypeId =304501) 
 Left join CRM_HouseInfo y with(nolock) on B.HouseID = y.ID " + "\r\n" +
                            " Where A.ChargeUserID=" + HttpContext.Current.Session["UserID"].ToString() + "\r\n" +
                            " And a.Status=1 \r\n" +
                            " \tAnd DateDiff(d,GetDate(),a.BeginDate)<=@BeForeDays ";

            // @UserID feeds only the @RoleID lookup; the plan filter and the role list both use
            // the session UserID instead.
            ParameterList paras = new ParameterList();
            paras.addParameter("@UserID", SqlDbType.NVarChar, -1, UserID);

            DataTable returnDataTable = new DataTable();
            DataSource.Query(strSql, paras, returnDataTable);
            return returnDataTable;
        }

        /// <summary>
        /// 批量生成设备计划
        /// </summary>
        public ReturnCode MaintainPlanSave(long primaryPlanID, string equipIDs, string beginDates, 
            string typeID, int classID, string status, string comment, string extent, long chargeUserID, string remark, long userID, long scheduleID)
        {
            // Sends all values to the Wygl_Equip_MaintainPlanSave procedure in one call. equipIDs
            // and beginDates each travel as one NVarChar(4000) text value, and the procedure's
            // ReturnCode is passed back unchanged.
            ParameterList spPara = new ParameterList();
            spPara.addParameter("@PrimaryPlanID", System.Data.SqlDbType.BigInt, 8, primaryPlanID);
            spPara.addParameter("@EquipIDs", System.Data.SqlDbType.NVarChar, 4000, equipIDs);
            spPara.addParameter("@BeginDates", System.Data.SqlDbType.NVarChar, 4000, beginDates);
            spPara.addParameter("@TypeID", System.Data.SqlDbType.VarChar, 10, typeID);
            spPara.addParameter("@ClassID", System.Data.SqlDbType.Int, 4, classID);
            spPara.addParameter("@Status", System.Data.SqlDbType.VarChar, 10, status);
            spPara.addParameter("@Comment", System.Data.SqlDbType.VarChar, 800, comment);
            spPara.addParameter("@Extent", System.Data.SqlDbType.VarChar, 400, extent);
            spPara.addParameter("@ChargeUserID", System.Data.SqlDbType.BigInt, 8, chargeUserID);
            spPara.addParameter("@Remark", System.Data.SqlDbType.VarChar, 400, remark);
            spPara.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, userID);
            spPara.addParameter("@ScheduleID", System.Data.SqlDbType.BigInt, 8, scheduleID);
            ReturnCode returnCode = DataSource.RunProc("Wygl_Equip_MaintainPlanSave", spPara);
            return returnCode;
        }

        /// <summary>
        /// 更新设备维保的负责人
        /// </summary>
        public ReturnCode UpdateChargeUserID(long chargeUserID, string ids)
        {
            ParameterList paras = new ParameterList();
            // chargeUserID is a long, so only digits enter the SQL text. For ids "4,9" this
            // becomes "where ID in(@ID0,@ID1)".
            string sql = "Update Wygl_Equip_MaintainPlan set chargeUserID=" + chargeUserID + " where ID in(" + BuildIdList(ids, "@ID", paras) + ")";
            return DataSource.Execute(sql, paras);

        }

        /// <summary>
        /// 更新整个设备维保计划的负责人
        /// </summary>
        public ReturnCode UpdateChargeUserID(long chargeUserID, long primaryPlanID, String condtion)
        {
            // Updates every plan under primaryPlanID. condtion is appended raw after that test, so
            // it must start with a connector such as " and ". It may refer to the joined aliases
            // B, C, U, P and y, which exist only so such conditions can filter by equipment,
            // class, user or house.
            string sql = "Update a  set chargeUserID=" + chargeUserID + @" from Wygl_Equip_MaintainPlan a 
     Left Join Wygl_Equip_Equip B on A.EquipID=B.ID 
     Left Join Wygl_Equip_EquipClass C on B.ClassID=C.ID 
     Left Join System_Users U On A.ChargeUserID=U.UserID 
     Left join System_paramValue P on (A.ClassID = P.ParamValueID and P.ParamTypeId =304501) 
     Left join CRM_HouseInfo y on B.HouseID = y.ID 
   where A.primaryPlanID = " + primaryPlanID +" "+condtion;
            return DataSource.Execute(sql, null);
        }

        /// <summary>
        /// Passes empty strings for the four service fields, which the full add skips because of
        /// its length checks, so those columns get no value from this call.
        /// </summary>
        public int add(
            string EquipID,
            string TypeID,
            string ClassID,
            string Status,
            string Comment,
            string Extent,
            string ChargeUserID,
            string BeginDate,
            string EndDate,
            string OperatorDate,
            string Remark,
            string ScheduleID
        )
        {
            return add(EquipID, TypeID, ClassID, Status, Comment, Extent, ChargeUserID, BeginDate,
            EndDate, OperatorDate, Remark, ScheduleID, "", "", "", "");
        }
        /// <summary>
        /// 设备计划增加
        /// </summary>
        public int add(
            string EquipID,
            string TypeID,
            string ClassID,
            string Status,
            string Comment,
            string Extent,
            string ChargeUserID,
            string BeginDate,
            string EndDate,
            string OperatorDate,
            string Remark,
            string ScheduleID,
            string ServiceFlow,
            string ServiceLevel,
            string ServiceTypeID,
            string Sources
        )
        {
            // PrimaryPlanID must be in the session before add is called; a missing key throws
            // here.
            string PrimaryPlanID = HttpContext.Current.Session["PrimaryPlanID"].ToString();
            Parameters.addParameter("@PrimaryPlanID", PrimaryPlanID);
            Parameters.addParameter("@EquipID", EquipID);
            // Empty TypeID, Extent, BeginDate and EndDate are sent as explicit nulls. ClassID,
            // Status, Comment, ChargeUserID and Remark are skipped only when null, so an empty
            // string for them is passed through as is.
            if (TypeID != null && !TypeID.Equals(""))
                Parameters.addParameter("@TypeID", TypeID);
            else
                Parameters.addParameter("@TypeID", null);
            if (ClassID != null)
                Parameters.addParameter("@ClassID", ClassID);
            if (Status != null)
                Parameters.addParameter("@Status", Status);
            if (Comment != null)
                Parameters.addParameter("@Comment", Comment);
            if (Extent != null && !Extent.Equals(""))
                Parameters.addParameter("@Extent", Extent);
            else
                Parameters.addParameter("@Extent", null);
            if (ChargeUserID != null)
                Parameters.addParameter("@ChargeUserID", ChargeUserID);
            if (BeginDate != null && !BeginDate.Equals(""))
                Parameters.addParameter("@BeginDate", BeginDate);
            else
                Parameters.addParameter("@BeginDate", null);

            if (EndDate != null && !EndDate.Equals(""))
                Parameters.addParameter("@EndDate", EndDate);
            else
                Parameters.addParameter("@EndDate", null);
            // Service fields are added only when non-empty; unlike the full update, an empty value
            // leaves the parameter out instead of sending null.
            if (ServiceFlow != null && ServiceFlow.Length > 0)
                Parameters.addParameter("@ServiceFlow", ServiceFlow);
            if (ServiceLevel != null && ServiceLevel.Length > 0)
                Parameters.addParameter("@ServiceLevel", ServiceLevel);
            if (ServiceTypeID != null && ServiceTypeID.Length > 0)
                Parameters.addParameter("@ServiceTypeID", ServiceTypeID);
            if (Sources != null && Sources.Length > 0)
                Parameters.addParameter("@Sources", Sources);

            // The stored operator date is the current server time formatted by DateTime.ToString
            // under the current culture.
            Parameters.addParameter("@OperatorDate", System.DateTime.Now.ToString());
            if (Remark != null)
                Parameters.addParameter("@Remark", Remark);
            // The schedule id is stored under @ClassSchduleID, and a null or empty ScheduleID
            // becomes "0".
            if (ScheduleID != null && ScheduleID.Length > 0)
            {

                Parameters.addParameter("@ClassSchduleID", ScheduleID);
            }
            else
            {
                Parameters.addParameter("@ClassSchduleID", "0");
            }
            // The insert uses whatever has accumulated in Parameters, logged as an add, and
            // returns submit's integer result.
            return submit(BelleRia.BusinessBase.OperatorType.Add, BelleRia.BusinessBase.LoggerType.Add);
        }

        /// <summary>
        /// 设备计划删除
        /// </summary>
        public int delete(int ID)
        {
            // The int ID is turned into an "ID=<n>" condition, so only that row is deleted through
            // submit.
            Parameters.addConditions("AND", "ID=" + ID.ToString());//添加条件
            return submit(OperatorType.Delete);
        }

        public int delete(string ID)
        {
            ParameterList pList = new ParameterList();
            pList.addParameter("@IDs", System.Data.SqlDbType.NVarChar, -1, ID);
            return DataSource.RunProc("Wygl_Equip_MaintainPlan_Delete",
                                            pList).Code;
        }
        /// <summary>
        /// 设备计划修改
        /// </summary>
        public int update(
            string EquipID,
            string TypeID,
            string ClassID,
            string Status,
            string Comment,
            string Extent,
            string ChargeUserID,
            string BeginDate,
            string EndDate,
            string OperatorDate,
            string Remark,
            string FileID,
            string userID,
            string id)
        {
            // Passes null for MaintainUserName, CheckerName and CompletedDate. The first two are
            // then left out, while CompletedDate is sent as null.
            return update(EquipID, TypeID, ClassID, Status, null, null, null, Comment,
                Extent, ChargeUserID, BeginDate, EndDate, OperatorDate, Remark, FileID, userID, id);
        }
        /// <summary>
        /// 设备计划修改
        /// </summary>
     
        public int update(string EquipID,
            string TypeID,
            string ClassID,
            string Status,
            string MaintainUserName,
            string CheckerName,
            string CompletedDate,
            string Comment,
            string Extent,
            string ChargeUserID,
            string BeginDate,
            string EndDate,
            string OperatorDate,
            string Remark,
            string FileID,
            string userID,
            string id)
        {
            // Passes empty strings for the four service fields, which the full update turns into
            // nulls, so saving through this overload sends null for all four.
            return update(EquipID, TypeID, ClassID, Status, MaintainUserName, CheckerName, CompletedDate, Comment,
                Extent, ChargeUserID, BeginDate, EndDate, OperatorDate, Remark, FileID, userID, id, "", "", "", "");
        }
        /// <summary>
        /// Full edit of one plan identified by id. It also links pending uploaded files to FileID
        /// before the plan row is submitted.
        /// </summary>
        public int update(
            string EquipID,
            string TypeID,
            string ClassID,
            string Status,
            string MaintainUserName,
            string CheckerName,
            string CompletedDate,
            string Comment,
            string Extent,
            string ChargeUserID,
            string BeginDate,
            string EndDate,
            string OperatorDate,
            string Remark,
            string FileID,
            string userID,
            string id,
            string ServiceFlow,
            string ServiceLevel,
            string ServiceTypeID,
            string Sources)
        {
            // Same handling as add: empty TypeID, CompletedDate, Extent, BeginDate and EndDate
            // become nulls, while the other text fields are skipped only when null.
            if (TypeID != null && !TypeID.Equals(""))
                Parameters.addParameter("@TypeID", TypeID);
            else
                Parameters.addParameter("@TypeID", null);

            if (ClassID != null)
                Parameters.addParameter("@ClassID", ClassID);
            if (Status != null)
                Parameters.addParameter("@Status", Status);
            if (MaintainUserName != null)
                Parameters.addParameter("@MaintainUserName", MaintainUserName);
            if (CheckerName != null)
                Parameters.addParameter("@CheckerName", CheckerName);
            if (CompletedDate != null && !CompletedDate.Equals(""))
                Parameters.addParameter("@CompletedDate", CompletedDate);
            else
                Parameters.addParameter("@CompletedDate", null);

            if (Comment != null)
                Parameters.addParameter("@Comment", Comment);
            if (Extent != null && !Extent.Equals(""))
                Parameters.addParameter("@Extent", Extent);
            else
                Parameters.addParameter("@Extent", null);
            if (ChargeUserID != null)
                Parameters.addParameter("@ChargeUserID", ChargeUserID);
            if (BeginDate != null && !BeginDate.Equals(""))
                Parameters.addParameter("@BeginDate", BeginDate);
            else
                Parameters.addParameter("@BeginDate", null);

            if (EndDate != null && !EndDate.Equals(""))
                Parameters.addParameter("@EndDate", EndDate);
            else
                Parameters.addParameter("@EndDate", null);
            // Here an empty service field is sent as null rather than left out.
            if (ServiceFlow != null && ServiceFlow.Length > 0)
                Parameters.addParameter("@ServiceFlow", ServiceFlow);
            else
                Parameters.addParameter("@ServiceFlow", null);
            if (ServiceLevel != null && ServiceLevel.Length > 0)
                Parameters.addParameter("@ServiceLevel", ServiceLevel);
            else
                Parameters.addParameter("@ServiceLevel", null);
            if (ServiceTypeID != null && ServiceTypeID.Length > 0)
                Parameters.addParameter("@ServiceTypeID", ServiceTypeID);
            else
                Parameters.addParameter("@ServiceTypeID", null);
            if (Sources != null && Sources.Length > 0)
                Parameters.addParameter("@Sources", Sources);
            else
                Parameters.addParameter("@Sources", null);
            Parameters.addParameter("@OperatorDate", System.DateTime.Now.ToString());
            if (Remark != null)
                Parameters.addParameter("@Remark", Remark);
            if (FileID != null)
                Parameters.addParameter("@FileID", FileID);
            // id is trimmed and parsed as a long. A null, empty or non-numeric id throws before
            // any SQL is sent.
            Parameters.addConditions("AND", "ID=" + long.Parse(Convert.ToString(id).Trim()));

            System.Text.StringBuilder sqlString = new System.Text.StringBuilder();
            // Before the plan row is saved, System_File rows still carrying FileID 0 and created
            // by userID are given this FileID. userID must parse as an int or the method throws
            // here.
            sqlString.AppendLine("update System_File set FileID =@FileID where FileID=0 and CreateUserID =" + int.Parse(userID));
            ParameterList fileParas = new ParameterList();
            fileParas.addParameter("@FileID", SqlDbType.NVarChar, -1, FileID);
            DataTable returnDataTable = new DataTable();
            // This statement runs on its own through DataSource.Query before submit. The file rows
            // are therefore relinked even if the following plan update returns a failure.
            ReturnCode spResult = DataSource.Query(sqlString.ToString(), fileParas, returnDataTable);

            // Submits the accumulated parameters and the ID condition as an edit, while the logger
            // type passed is Add.
            return submit(BelleRia.BusinessBase.OperatorType.Edit, BelleRia.BusinessBase.LoggerType.Add);
        }


    }
}
