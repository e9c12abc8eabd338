/*
 * Reads and writes equipment maintenance plan rows and their related building, user, house and
 * service data. Most query methods build SQL text from a fixed join list, narrow rows to the
 * houses linked to the session user unless Session["UserID"] is "1", append a caller-supplied
 * WHERE fragment and fixed ordering, and run the text through BelleRia.DataSource.Query. Paging,
 * export, batch save and list delete go through stored procedures instead. The add, update and
 * delete(int) methods fill the inherited Parameters collection and then call the inherited submit.
 * Comma-separated ID lists become numbered SQL parameters through AddIdParameters, and the session
 * values UserID and PrimaryPlanID must be set before the methods that read them are called.
 */
using System;
using System.Web;
using System.Data;
using BelleRia;
using BelleRia.Ado;
using BelleRia.Base;

namespace WyglClass.Build
{
    /// <summary>
    /// Maintenance plan data access built on BusinessBase; the inherited Parameters and submit
    /// members drive the add, update and delete(int) paths.
    /// </summary>
    public class Plan : BelleRia.BusinessBase
    {
        /// <summary>
        /// Hands the plan table name to the base class, which the inherited Parameters/submit
        /// members work against.
        /// </summary>
        public Plan()
            : base("Wygl_Build_MaintainPlan")
        { 

        }

        /// <summary>
        /// Core query: colNames is pasted straight after "select", so it decides the result
        /// columns, and strWhere must start with a connector such as " and A.Status=1" because it
        /// follows an existing WHERE. BuildIDs and OrderBy must not be null, since their Length is
        /// read; pass "" to skip them.
        /// </summary>
        public DataTable Query(string colNames, string strWhere, string BuildIDs, string OrderBy)
        {
            // The left join to the maintenance table A2 is one-to-many on PlanID, so a plan with
            // several maintenance records comes back once per record unless the column list
            // collapses them.
            string mySql = "select " + colNames + @"
 From Wygl_Build_MaintainPlan A with(nolock) 
 Left join Wygl_Build_MaintainPlanPrimary A1 with(nolock) on A.primaryPlanID=A1.ID 
Left join Wygl_Build_Maintenance A2 with(nolock) on A.ID=A2.PlanID 
 Left Join Wygl_Build_Build B with(nolock) on A.BuildID=B.ID 
 Left Join Wygl_Build_BuildClass C with(nolock) on B.ClassID=C.ID 
 Left Join System_Users U with(nolock) On A.ChargeUserID=U.UserID 
 Left join System_paramValue P with(nolock) on (A.ClassID = P.ParamValueID and P.ParamTypeId =304501) 
 Left join CRM_HouseInfo y with(nolock) on B.HouseID = y.ID 
 left join SR_ServiceType st with(nolock) on st.ServiceTypeID = a.ServiceTypeID and st.StyleID='W' 
 left join SR_Services sr with(nolock) on sr.ID = a.ServiceID  
 Left join Wygl_Build_BuildClassSchdule v with(nolock) on v.ID=a.ClassSchduleID  
";
            // Reading Session["UserID"] throws when there is no session value. Any user other than
            // "1" gets the operator-house join and a WHERE on operatorcode, so only plans whose
            // house is linked to that operator remain.
            if (!HttpContext.Current.Session["UserID"].ToString().Equals("1"))
            {

                // Matches in both directions over pipe-delimited ancestor paths: the operator
                // row's AncestorID contains the house id, or the house's path plus its own id
                // contains the operator's HouseID. For example a house with id 7 and AncestorID
                // "|1|3|" gives "|1|3|7|", which matches an operator row with HouseID 3. A house
                // linked through several operator rows repeats.
                mySql = mySql + @"    Left join crm_operatorhouse x with(nolock) on x.AncestorID like '%|'+convert(varchar(20),y.id)+'|%'  
         or y.AncestorID + convert(varchar(20),y.id) + '|'  like +'%|'+convert(varchar(20),x.HouseID)+'|%' 
where  x.operatorcode = @SessionUserID " + "\n";
            }
            else
            {
                // "Where 1=1" lets every strWhere fragment begin with " and" whichever branch ran.
                mySql += " Where 1=1 ";
            }
            // A null strWhere adds no filter; an empty string does the same.
            if (strWhere != null)
            {
                mySql += strWhere;
            }

            // Created before the ID filter so AddIdParameters can add its numbered parameters to
            // the same list that is passed to the query.
            ParameterList parameters = new ParameterList();
            if (BuildIDs.Length != 0)
            {
                // For BuildIDs "3,5" this appends " and  A.BuildID in ( @BuildID0,@BuildID1 )",
                // binding 3 and 5 as separate values.
                mySql += " and  A.BuildID in ( " + AddIdParameters(parameters, "BuildID", BuildIDs) + " )";
            }

            mySql += " Order By ";

            // A caller order goes first and the default order follows as a tie-breaker. "A.Status
            // desc" yields "Order By A.Status desc, B.BuildID,A.BeginDate Asc".
            if (OrderBy.Length != 0)
            {
                mySql += OrderBy + ", ";
            }

            mySql += "B.BuildID,A.BeginDate Asc ";
            DataTable myDataTable = new DataTable();
            // Added on every call, even when the "1" branch never references @SessionUserID.
            parameters.addParameter("@SessionUserID", System.Data.SqlDbType.NVarChar, 50, HttpContext.Current.Session["UserID"].ToString());
            BelleRia.DataSource.Query(mySql, parameters, myDataTable);
            return myDataTable;
        }
        //不走分页导出excel
        public DataTable QueryToExcel(string strWhere)
        {
            // Export column list with display aliases as column headers. ROW_NUMBER numbers rows
            // in the same order as the final ORDER BY. The two cost columns stay empty when no
            // maintenance record joined (A2.id null → 0); otherwise the cost is the plan's summed
            // MaterialBalance cast to varchar(10). Status 2 maps to one label and every other
            // value to the other.
            string querySql = @"     ROW_NUMBER() OVER(Order By B.BuildID,A.BeginDate Asc)  序号,   B.BuildID 设备编号,B.BuildName 设施设备名称,A.Comment 维保方案,v.SchduleName 维保项目名称,U.UserName 负责人,case A.Status when 2 then '完成' else '新建' end 计划状态,  
   A.BeginDate As 计划日期,A2.MaintainContent 维护记录  
 ,A2.CheckDate 维保时间, case isnull(A2.id,0)when 0 then '' else '物料使用' end  费用类别,  
 case isnull(A2.id,0) when 0 then '' else CAST( isnull((select SUM(isnull(MaterialBalance,0)) from WygL_Build_MaintainPlanMaterial with(nolock) where MaintainPlanID=a.ID),0) as varchar(10) )end   维保费用 ";
            // Empty BuildIDs and OrderBy mean no ID filter and the default order only, with no
            // paging.
            return Query(querySql, strWhere, "", "");

        }
        public DataTable Query(string strWhere, string BuildIDs, string OrderBy)
        {
            // DISTINCT over these columns collapses rows that differed only in the unselected A2
            // maintenance columns, so each plan appears once unless the operator-house join or
            // other joins still vary a selected column.
            string querySql = @" DISTINCT A.ID,A.*,A1.IsAudit,
 B.BuildName ,B.BuildID as BuildCode,B.Location,P.ParamValueName As ClassName,P.ParamValue As ClassValue,  
 U.UserName As ChargeUserName,y.HouseName,st.ServiceTypeName,isnull(sr.ServicesID,'') as ServiceCode ,C.AncestorName,C.AncestorID \n";
            return Query(querySql, strWhere, BuildIDs, OrderBy);
        }
        /// <summary>
        /// Defaults BuildIDs to "", which passes the Length check and skips the ID filter.
        /// </summary>
        public DataTable Query(string strWhere)
        {
            return Query(strWhere, "");
        }
        /// <summary>
        /// Defaults OrderBy to "", leaving only the built-in order.
        /// </summary>
        public DataTable Query(string strWhere, string BuildIDs)
        {
            return Query(strWhere, BuildIDs, "");
        }

        /// <summary>
        /// Plan list with recheck details from the first matching maintenance record join (D).
        /// ReCheckStatus is -1 when D has no positive ReCheckScheduleID; otherwise it is
        /// D.ReCheckStatus with null read as 0. There is no DISTINCT, so a plan with several
        /// maintenance rows appears once per row.
        /// </summary>
        public DataTable QueryPlan(string strWhere)
        {
            string querySql = @" A.*,A1.IsAudit,
 B.BuildName ,B.BuildID as BuildCode,B.Location,P.ParamValueName As ClassName,P.ParamValue As ClassValue,  
 U.UserName As ChargeUserName,y.HouseName,st.ServiceTypeName,isnull(sr.ServicesID,'') as ServiceCode ,C.AncestorName, case when isnull(d.ReCheckScheduleID,0)>0  THEN ISNULL(d.ReCheckStatus,0) else -1 End ReCheckStatus ,D.IsReCheckPass,D.MonitorDate,U2.UserName MonitorUserName,case when isnull(d.ReCheckScheduleID,0)>0  THEN '是'else '否' end IsReCheck  \n";
            string mySql = "select " + querySql + @"
 From Wygl_Build_MaintainPlan A  with(nolock) 
 Left join Wygl_Build_MaintainPlanPrimary A1 with(nolock) on A.primaryPlanID=A1.ID 
 Left Join Wygl_Build_Build B with(nolock) on A.BuildID=B.ID 
 Left Join Wygl_Build_BuildClass C with(nolock) on B.ClassID=C.ID 
 Left Join System_Users U with(nolock) On A.ChargeUserID=U.UserID 
 Left join System_paramValue P with(nolock) on (A.ClassID = P.ParamValueID and P.ParamTypeId =304501) 
 Left join CRM_HouseInfo y with(nolock) on B.HouseID = y.ID 
 left join SR_ServiceType st with(nolock) on st.ServiceTypeID = a.ServiceTypeID and st.StyleID='W' 
 left join SR_Services sr with(nolock) on sr.ID = a.ServiceID  
 left  join Wygl_Build_Maintenance  D with(nolock) on A.ID= D.PlanID 
 Left Join System_Users U2 with(nolock) On D.MonitorUserID=U2.UserID 
";
            // Same per-operator house restriction as Query, bound to @SessionUserID below.
            if (!HttpContext.Current.Session["UserID"].ToString().Equals("1"))
            {

                mySql = mySql + @"    Left join crm_operatorhouse x with(nolock) on x.AncestorID like '%|'+convert(varchar(20),y.id)+'|%'  
         or y.AncestorID + convert(varchar(20),y.id) + '|'  like +'%|'+convert(varchar(20),x.HouseID)+'|%' 
where  x.operatorcode = @SessionUserID " + "\n";
            }
            else
            {
                mySql += " Where 1=1 ";
            }
            if (strWhere != null)
            {
                mySql += strWhere;
            }


            mySql += " Order By ";



            // Order is fixed here; there is no caller-supplied order.
            mySql += "B.BuildID,A.BeginDate Asc ";
            DataTable myDataTable = new DataTable();
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@SessionUserID", System.Data.SqlDbType.NVarChar, 50, HttpContext.Current.Session["UserID"].ToString());
            BelleRia.DataSource.Query(mySql, parameters, myDataTable);
            return myDataTable;
        }
        /// <summary>
        /// 根据Id获取维保计划主信息
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public DataTable GetPlanPrimaryItem(long ID)
        {
            // Returns the primary plan row with that ID, or an empty table when none exists.
            DataTable myDataTable = new DataTable();
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@ID", System.Data.SqlDbType.BigInt, 8, ID);
            BelleRia.DataSource.Query("select * from Wygl_Build_MaintainPlanPrimary with(nolock) where ID=@ID", parameters, myDataTable);
            return myDataTable;
        }

        /// <summary>
        /// Paged list through a stored procedure. An empty orderby falls back to the default order,
        /// and condition goes over whole as NVarChar(max) (size -1). The procedure must return two
        /// result sets: the page rows first, then a single cell with the total count; otherwise the
        /// Tables[1].Rows[0] lookup throws.
        /// </summary>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            ParameterList myParameter = new ParameterList();
            orderby = (string.IsNullOrEmpty(orderby)) ? " B.BuildID,A.BeginDate Asc" : orderby;
            myParameter.addParameter("@PageSize", System.Data.SqlDbType.BigInt, 8, pageSize);
            myParameter.addParameter("@PageIndex", System.Data.SqlDbType.BigInt, 8, currentPage);
            myParameter.addParameter("@Condition", System.Data.SqlDbType.NVarChar, -1, condition);
            myParameter.addParameter("@Orderby", System.Data.SqlDbType.NVarChar, 500, orderby);
            // The user comes from SystemUsers.UserID, not from the session value used by the
            // SQL-text queries.
            myParameter.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, SystemUsers.UserID);
            DataSet ds = new DataSet();
            ReturnCode rtnCode = BelleRia.DataSource.RunProc("Wygl_Build_MaintainPlan_GetByQuery", myParameter, ds);
            // CNullToInt converts the count cell into totalCount.
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        /// <summary>
        /// Takes the same parameters as GetByQuery but calls the export procedure and reads only
        /// its first result set, so no total count is produced.
        /// </summary>
        public DataTable MaintenanceRecordToExcel(int pageSize, int currentPage, string condition, string orderby)
        {
            ParameterList myParameter = new ParameterList();
            orderby = (string.IsNullOrEmpty(orderby)) ? " B.BuildID,A.BeginDate Asc" : orderby;
            myParameter.addParameter("@PageSize", System.Data.SqlDbType.BigInt, 8, pageSize);
            myParameter.addParameter("@PageIndex", System.Data.SqlDbType.BigInt, 8, currentPage);
            myParameter.addParameter("@Condition", System.Data.SqlDbType.NVarChar, -1, condition);
            myParameter.addParameter("@Orderby", System.Data.SqlDbType.NVarChar, 500, orderby);
            myParameter.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, SystemUsers.UserID);
            DataSet ds = new DataSet();
            ReturnCode rtnCode = BelleRia.DataSource.RunProc("Wygl_Build_MaintenanceRecordToExcel", myParameter, ds);
            return ds.Tables[0];
        }
        public DataTable QueryBuild(string strWhere)
        {
            // Lists the distinct buildings that have plans. Columns from U and P are joined only
            // so strWhere can refer to them.
            string mySql = @" Select DISTINCT B.ID,B.BuildID,B.BuildName, c.AncestorID
 From Wygl_Build_MaintainPlan A with(nolock) 
 Left Join Wygl_Build_Build B with(nolock) on A.BuildID=B.ID 
 Left Join Wygl_Build_BuildClass C with(nolock) on B.ClassID=C.ID 
 Left Join System_Users U with(nolock) On A.ChargeUserID=U.UserID 
 Left join System_paramValue P with(nolock) on (A.ClassID = P.ParamValueID and P.ParamTypeId =304501) 
 Left join CRM_HouseInfo y with(nolock) on B.HouseID = y.ID 
";
            if (!HttpContext.Current.Session["UserID"].ToString().Equals("1"))
            {

                mySql = mySql + @" Left join crm_operatorhouse x with(nolock) on x.AncestorID like '%|'+convert(varchar(20),y.id)+'|%'  
  or y.AncestorID + convert(varchar(20),y.id) + '|'  like +'%|'+convert(varchar(20),x.HouseID)+'|%' 
where  x.operatorcode = @SessionUserID " + "\n";
            }
            else
            {
                mySql += " Where 1=1 ";
            }
            // strWhere lands before GROUP BY, so it filters plan rows rather than groups.
            if (strWhere != null)
            {
                mySql += strWhere;
            }



            // Grouping on the selected columns removes duplicates in the same way as DISTINCT, and
            // the result is ordered by the class ancestor path.
            mySql += " Group By B.ID,B.BuildID,B.BuildName, c.AncestorID  \n";


            mySql += " order by c.AncestorID";
            DataTable myDataTable = new DataTable();
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@SessionUserID", System.Data.SqlDbType.NVarChar, 50, HttpContext.Current.Session["UserID"].ToString());
            BelleRia.DataSource.Query(mySql, parameters, myDataTable);
            return myDataTable;
        }


        //判断这个设备是否已经做了这个维保项目
        public DataTable QueryBuildPlan(string BuildID, string TypeID, string StartDate)
        {
            // Returns one row holding 1 for each matching plan, so an empty table means the
            // equipment has no plan of that type. The date test keeps plans in the same calendar
            // year as StartDate and on or after it: a StartDate in March matches plans from that
            // day through the end of that year.
            ParameterList parameters = new ParameterList();
            // BuildID may be a comma list, and each element becomes its own @BuildIDn parameter.
            string mySql = @" Select 1
 From Wygl_Build_MaintainPlan A with(nolock) 
 where BuildID in (" + AddIdParameters(parameters, "BuildID", BuildID) + ") \n"
             + "\n and TypeID=@TypeID and datepart(yy,BeginDate)=datepart(yy,@StartDate) and BeginDate>=@StartDate";

            DataTable myDataTable = new DataTable();
            parameters.addParameter("@TypeID", System.Data.SqlDbType.NVarChar, 50, TypeID);
            // StartDate is bound as text, so SQL Server converts it to a date for datepart and the
            // comparison.
            parameters.addParameter("@StartDate", System.Data.SqlDbType.NVarChar, 50, StartDate);
            BelleRia.DataSource.Query(mySql, parameters, myDataTable);
            return myDataTable;
        }


        public DataTable QueryBuildPlanByID(string ID)
        {
            // Returns every column of the plan with that ID, or an empty table.
            string mySql = @" Select *
 From Wygl_Build_MaintainPlan A with(nolock) 
 where ID=@ID " + "\n";

            DataTable myDataTable = new DataTable();
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@ID", System.Data.SqlDbType.NVarChar, 50, ID);
            BelleRia.DataSource.Query(mySql, parameters, myDataTable);
            return myDataTable;
        }

        public DataTable QueryWakePlan(string UserID)
        {
            // @BeForeDays is the largest BeForeDays among wake setups of type 5 for any role of
            // the session user, or 0 when there are none. The result is status-1 plans charged to
            // the session user whose BeginDate is at most that many days ahead, including dates
            // already past: with 3, a plan due in 2 days is returned and one due in 5 is not.
            string mySql = @"Declare @RoleID bigint 
 Select @RoleID=IsNull(RoleID,0) From System_RoleUser with(nolock) Where UserID=@UserID
 Declare @BeForeDays int
 Select @BeForeDays=IsNull(Max(BeForeDays),0)  FROM System_WakeSetup with(nolock) Where WakeType=5 And Roles  IN( 
 Select RoleID From System_RoleUser with(nolock) Where UserID=@SessionUserID 
)
 Select A.*,
 B.BuildName ,B.BuildID as BuildCode,P.ParamValueName As ClassName,P.ParamValue As ClassValue,  
 U.UserName As ChargeUserName,y.HouseName,mpp.PlanName 
 From Wygl_Build_MaintainPlan A with(nolock) 
 Left Join WygL_Build_MaintainPlanPrimary mpp with(nolock) on A.PrimaryPlanID = mpp.ID  
 Left Join Wygl_Build_Build B with(nolock) on A.BuildID=B.ID 
 Left Join Wygl_Build_BuildClass C with(nolock) on B.ClassID=C.ID 
 Left Join System_Users U with(nolock) On A.ChargeUserID=U.UserID 
 Left join System_paramValue P with(nolock) on (A.ClassID = P.ParamValueID and P.ParamTypeId =304501) 
 Left join CRM_HouseInfo y with(nolock) on B.HouseID = y.ID 
 Where A.ChargeUserID=@SessionUserID
 And a.Status=1 
	And DateDiff(d,GetDate(),a.BeginDate)<=@BeForeDays ";
            DataTable myDataTable = new DataTable();
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@UserID", System.Data.SqlDbType.NVarChar, 50, UserID);
            parameters.addParameter("@SessionUserID", System.Data.SqlDbType.NVarChar, 50, HttpContext.Current.Session["UserID"].ToString());
            BelleRia.DataSource.Query(mySql, parameters, myDataTable);
            return myDataTable;
        }
        /// <summary>
        /// Saves plans in one stored procedure call. buildIDs and beginDates travel as strings of
        /// up to 4000 characters, and splitting them is left to the procedure. Its ReturnCode is
        /// returned unchanged.
        /// </summary>
        public ReturnCode MaintainPlanSave(long primaryPlanID, string buildIDs, string beginDates, string typeID, int classID, string status, string comment, string extent, long chargeUserID, string remark, long userID, long scheduleID)
        {
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@PrimaryPlanID", System.Data.SqlDbType.BigInt, 8, primaryPlanID);
            parameters.addParameter("@BuildIDs", System.Data.SqlDbType.NVarChar, 4000, buildIDs);
            parameters.addParameter("@BeginDates", System.Data.SqlDbType.NVarChar, 4000, beginDates);
            parameters.addParameter("@TypeID", System.Data.SqlDbType.VarChar, 10, typeID);
            parameters.addParameter("@ClassID", System.Data.SqlDbType.Int, 4, classID);
            parameters.addParameter("@Status", System.Data.SqlDbType.VarChar, 10, status);
            parameters.addParameter("@Comment", System.Data.SqlDbType.VarChar, 800, comment);
            parameters.addParameter("@Extent", System.Data.SqlDbType.VarChar, 400, extent);
            parameters.addParameter("@ChargeUserID", System.Data.SqlDbType.BigInt, 8, chargeUserID);
            parameters.addParameter("@Remark", System.Data.SqlDbType.VarChar, 400, remark);
            parameters.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, userID);
            parameters.addParameter("@ScheduleID", System.Data.SqlDbType.BigInt, 8, scheduleID);
            ReturnCode rtnCode = BelleRia.DataSource.RunProc("Wygl_Build_MaintainPlanSave", parameters);
            return rtnCode;
        }
        public ReturnCode UpdateChargeUserID(long chargeUserID, string ids)
        {
            ParameterList parameters = new ParameterList();
            // chargeUserID is a long, so only digits enter the text. For ids "4,9" the filter
            // becomes "ID in(@ID0,@ID1)".
            string strSql = "Update Wygl_Build_MaintainPlan set chargeUserID=" + chargeUserID + " where ID in(" + AddIdParameters(parameters, "ID", ids) + ")";
            return BelleRia.DataSource.Execute(strSql, parameters);
        }
        public ReturnCode UpdateChargeUserID(long chargeUserID, long primaryPlanID, string condtion)
        {
            // Reassigns every plan of a primary plan that matches condtion. condtion follows
            // "where A.primaryPlanID = n " and must begin with " and"; the joins let it refer to
            // the B, C, U, P and y aliases. No parameters are bound.
            string strSql = "Update a  set chargeUserID=" + chargeUserID + " from Wygl_Build_MaintainPlan a " +
             @"
     Left Join Wygl_Build_Build B on A.BuildID=B.ID 
     Left Join Wygl_Build_BuildClass C on B.ClassID=C.ID 
      Left Join System_Users U On A.ChargeUserID=U.UserID 
      Left join System_paramValue P on (A.ClassID = P.ParamValueID and P.ParamTypeId =304501) 
      Left join CRM_HouseInfo y on B.HouseID = y.ID 
  where A.primaryPlanID = " + primaryPlanID + " " + condtion;
            return BelleRia.DataSource.Execute(strSql, null);
        }

        /// <summary>
        /// 保存建设信息
        /// </summary>
        /// <param name="ID">主键ID</param>
        /// <returns></returns>
        public ReturnCode Save(long ID, string infoList)
        {
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@ID", System.Data.SqlDbType.BigInt, 8, ID);   
            parameters.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, BelleRia.Ado.SystemUsers.UserID);
            parameters.addParameter("@InfoList", System.Data.SqlDbType.NVarChar, 8000, infoList);
            ReturnCode rtnCode = BelleRia.DataSource.RunProc("Wygl_Build_BuildConstructionInfo_Save", parameters);
            return rtnCode;
        }

        public int  add(string BuildID,string TypeID,string ClassID,string Status,string Comment,string Extent,string ChargeUserID,string BeginDate,string EndDate,string OperatorDate,String Remark,string ScheduleID)
        {
            // Passes "" for the four service fields, which the full overload then leaves out
            // because of its Length > 0 checks.
            return add(BuildID, TypeID, ClassID, Status, Comment, Extent, ChargeUserID, BeginDate, EndDate, OperatorDate, Remark, ScheduleID, "", "", "", "");
        }

        public int add(string BuildID, string TypeID, string ClassID, string Status, string Comment, string Extent, string ChargeUserID, string BeginDate, string EndDate, string OperatorDate, String Remark, string ScheduleID, string ServiceFlow, string ServiceLevel, string ServiceTypeID, string Sources)
        {
            // Session["PrimaryPlanID"] must already be set, since ToString on a missing value
            // throws.
            string primaryplanID = HttpContext.Current.Session["PrimaryPlanID"].ToString();
            /*******参数基础字段信息*******/
            Parameters.addParameter("@PrimaryPlanID", primaryplanID);
            Parameters.addParameter("@BuildID", BuildID);
            // Two patterns follow: empty TypeID, Extent, BeginDate and EndDate are added as
            // explicit nulls, while null ClassID, Status, Comment, ChargeUserID and Remark are not
            // added at all.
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
            // Service fields are added only when non-empty; in this insert path they are never
            // sent as null.
            if(ServiceFlow!=null && ServiceFlow.Length>0)
                Parameters.addParameter("@ServiceFlow", ServiceFlow);
            if (ServiceLevel != null && ServiceLevel.Length > 0)
                Parameters.addParameter("@ServiceLevel", ServiceLevel);
            if(ServiceTypeID!=null && ServiceTypeID.Length>0)
                Parameters.addParameter("@ServiceTypeID", ServiceTypeID);
            if (Sources != null && Sources.Length > 0)
                Parameters.addParameter("@Sources", Sources);

            // @OperatorDate always takes the server's current time as text.
            Parameters.addParameter("@OperatorDate",System.DateTime.Now.ToString());
            if (Remark != null)
                Parameters.addParameter("@Remark",Remark);
            // A missing or empty ScheduleID is stored as "0" in @ClassSchduleID.
            if (ScheduleID != null && ScheduleID.Length>0)
            {
                Parameters.addParameter("@ClassSchduleID", ScheduleID);
            }
            else
            {
                Parameters.addParameter("@ClassSchduleID", "0");
            }
            // Inserts with the collected parameters and logs it as an insert; the int result comes
            // from submit.
            return submit(OperatorType.Insert, LoggerType.Insert);
        }
        public int delete(int ID)
        {
            // Adds "AND ID=n" to the inherited conditions, so submit deletes only that row.
            Parameters.addConditions("AND", "ID=" + ID.ToString());
            return submit(OperatorType.Delete);
        }

        public int delete(string ID)
        {
            ParameterList parameters = new ParameterList();
            // The whole ID string goes to the delete procedure as NVarChar(max), and only the
            // ReturnCode's Code is returned.
            parameters.addParameter("@IDs", System.Data.SqlDbType.NVarChar, -1, ID);
            return BelleRia.DataSource.RunProc("Wygl_Build_MaintainPlan_Delete", parameters).Code;
        }
        
        public int update(string BuildID, string TypeID, string ClassID, string Status, string Comment, string Extent, string ChargeUserID, string BeginDate, string EndDate, string OperatorDate, String Remark,string FileID, string userID, string id)
        {
            // Passes null for maintain user name, checker name and completed date, so the first
            // two are left out and @CompletedDate is sent as null.
            return update(BuildID, TypeID, ClassID, Status,null, null, null, Comment, Extent, ChargeUserID, BeginDate, EndDate, OperatorDate, Remark, FileID, userID,id);
        }
        public int update(string BuildID, string TypeID, string ClassID, string Status,string MaintainUserName,string CheckerName,string CompletedDate, string Comment, string Extent, string ChargeUserID, string BeginDate, string EndDate, string OperatorDate, String Remark, string FileID, string userID, string id)
        {
            // Passes "" for the service fields, which the full overload sends as nulls.
            return update(BuildID, TypeID, ClassID, Status, MaintainUserName, CheckerName, CompletedDate, Comment, Extent, ChargeUserID, BeginDate, EndDate, OperatorDate, Remark, FileID, userID,id, "", "", "", "");
        }
        /// <summary>
        /// Unlike add, empty service fields are sent as explicit nulls here, so an update can clear
        /// them; null Remark and FileID are left out.
        /// </summary>
        public int update(string BuildID, string TypeID, string ClassID, string Status, string MaintainUserName, string CheckerName, string CompletedDate, string Comment, string Extent, string ChargeUserID, string BeginDate, string EndDate, string OperatorDate, String Remark, string FileID, string userID, string id,string ServiceFlow, string ServiceLevel, string ServiceTypeID, string Sources)
        {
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

            if (ServiceFlow != null && ServiceFlow.Length>0)
                Parameters.addParameter("@ServiceFlow", ServiceFlow);
            else
                Parameters.addParameter("@ServiceFlow", null);

            if (ServiceLevel != null && ServiceLevel.Length>0)
                Parameters.addParameter("@ServiceLevel", ServiceLevel);
            else
                Parameters.addParameter("@ServiceLevel", null);

            if (ServiceTypeID != null && ServiceTypeID.Length>0)
                Parameters.addParameter("@ServiceTypeID", ServiceTypeID);
            else
                Parameters.addParameter("@ServiceTypeID", null);

            if (Sources != null && Sources.Length>0)
                Parameters.addParameter("@Sources", Sources);
            else
                Parameters.addParameter("@Sources", null);

            Parameters.addParameter("@OperatorDate",System.DateTime.Now.ToString());
            if (Remark != null)
                Parameters.addParameter("@Remark", Remark);
            if (FileID != null)
                Parameters.addParameter("@FileID", FileID);
            // long.Parse throws on a non-numeric id before anything is sent to the database.
            Parameters.addConditions("AND", "ID=" + long.Parse(id));

            System.Text.StringBuilder cmdText = new System.Text.StringBuilder();
            // Before the plan update, this links the user's uploaded System_File rows that still
            // have FileID 0 to this FileID. int.Parse throws on a non-numeric userID.
            cmdText.AppendLine("update System_File set FileID =@FileID where FileID=0 and CreateUserID =" + int.Parse(userID) + "");
            DataTable dt = new DataTable();
            ParameterList fileParameters = new ParameterList();
            fileParameters.addParameter("@FileID", System.Data.SqlDbType.NVarChar, 50, FileID);
            ReturnCode returnCode = BelleRia.DataSource.Query(cmdText.ToString(), fileParameters, dt);
            // Runs after the file statement, as a modify with the conditions gathered above, and
            // its result is the method's result.
            return submit(OperatorType.Modify, LoggerType.Insert);
        }

        private static string AddIdParameters(ParameterList parameters, string prefix, string ids)
        {
            string[] parts = ids.Split(',');
            string[] names = new string[parts.Length];
            for (int i = 0; i < parts.Length; i++)
            {
                names[i] = "@" + prefix + i;
                parameters.addParameter(names[i], System.Data.SqlDbType.NVarChar, 50, parts[i].Trim().Trim('\''));
            }
            return string.Join(",", names);
        }
    }
}
