/*
 * Supports the service module's workflow and service records in the database. Three
 * FindDefaultFlowID overloads pick the starting workflow for a new service, each trying narrower
 * queries first and then broader ones. The wider overloads can fall back to the two-argument one
 * depending on a system parameter. ReStartFlow creates matching main and sub progress rows for an
 * existing service. The remaining methods read service lists, type names and handler rows, write
 * advice, and run two report procedures, each returning a DataTable. Every query goes through
 * DataSource with a ParameterList, and several splice the StyleID member's text straight into IN
 * lists.
 */
using System;
using System.Data;
using System.Text;
using System.Web;
using BelleRia;
using BelleRia.Base;

namespace ServiceLib
{
	public partial class Service: BusinessBase
	{
		/// <summary>
		/// Runs two queries and returns 0 when neither yields a row. The first finds flows for the
		/// style catalog whose step 1 is assigned to userID. The second, used only when the first
		/// gives 0, ignores the user assignment.
		/// </summary>
		public int FindDefaultFlowID(string styleCatalog, long userID)
		{
			// Stays 0 unless a query returns a row; the value 0 is what callers get when nothing
			// matched.
			int FlowID = 0;
			//获取默认的流程
			System.Text.StringBuilder strb_sql = new System.Text.StringBuilder();
			strb_sql.Append("  SELECT A.FlowID");
			// The comma-separated FROM list with the equality tests below acts as an inner join of
			// step users, styles and flows.
			strb_sql.Append("  FROM WF_StepUser u  WITH(NOLOCK) , [System_Style] s  WITH(NOLOCK) , WF_Flow A  WITH(NOLOCK) ");
			strb_sql.Append("  Where  s.StyleID=A.StyleID ");
            // Wrapping both InterfaceID and the pattern in commas matches whole list entries only.
            // For example, '3,21' becomes ',3,21,' and is excluded, while '121' becomes ',121,'
            // and is kept.
            strb_sql.Append(" and A.FlowID not in (select FlowID from WF_FlowStep  WITH(NOLOCK)  where ','+InterfaceID+',' like '%,21,%')");//过滤先锋式流程
			strb_sql.Append(" 	AND s.StyleCatalog=@StyleCatalog  ");
			strb_sql.Append(" 	AND u.FlowID = A.FlowID ");
			strb_sql.Append(" 	AND u.StepID=1 ");
			// userID is a long, so concatenation inserts plain digits and the value is not bound
			// as a parameter.
			strb_sql.Append("    AND u.UserID=" + userID);
			// Ascending order plus reading only the first row means the lowest qualifying FlowID
			// wins.
			strb_sql.Append("  ORDER BY  A.FlowID");

			ParameterList pList = new ParameterList();
			pList.addParameter("@StyleCatalog", SqlDbType.VarChar, 50, styleCatalog ?? "");
			DataTable dt_FlowID = new DataTable();
			DataSource.Query(strb_sql.ToString(), pList, dt_FlowID);
			if (dt_FlowID.Rows.Count > 0)
			{
				FlowID = PublicFuction.CNullToInt(dt_FlowID.Rows[0]["FlowID"]);
			}


            // The fallback is ordered descending, so here the highest FlowID in the catalog wins,
            // unlike the first query.
            if (FlowID == 0)
            {
                string FlowSql = "Select A.FlowID From WF_Flow A    WITH(NOLOCK) \r\nInner Join [System_Style] s  WITH(NOLOCK)  On s.StyleID=A.StyleID Where S.StyleCatalog=@StyleCatalog and \r\nA.FlowID not in (select FlowID from WF_FlowStep   WITH(NOLOCK) where ','+InterfaceID+',' like '%,21,%') \r\n ORDER BY  A.FlowID Desc";

                ParameterList flowList = new ParameterList();
                flowList.addParameter("@StyleCatalog", SqlDbType.VarChar, 50, styleCatalog ?? "");
                DataSource.Query(FlowSql.ToString(), flowList, dt_FlowID);
                if (dt_FlowID.Rows.Count > 0)
                {
                    // Only the first row of the fallback result is used. When it also finds
                    // nothing, control falls through to return 0.
                    return PublicFuction.CNullToInt(dt_FlowID.Rows[0]["FlowID"]);
                }
            }
			return FlowID;
		}

		/// <summary>
		/// Same user-and-step-1 lookup, but also limited to the precinct. When the service type
		/// names a flow, it is limited to that flow as well. A precinct-only query runs next. If
		/// both miss, a system parameter equal to 1 sends the call to the two-argument overload;
		/// otherwise the result is 0.
		/// </summary>
		public int FindDefaultFlowID(string styleCatalog, long userID, long precinctID, int ServiceTypeID)
		{
			//获取默认的流程
			System.Text.StringBuilder strb_sql = new System.Text.StringBuilder();
			strb_sql.Append("  SELECT A.FlowID");
			strb_sql.Append("  FROM WF_StepUser u  WITH(NOLOCK) , [System_Style] s  WITH(NOLOCK) , WF_Flow A  WITH(NOLOCK) ");
			strb_sql.Append("  Where  s.StyleID=A.StyleID ");
            strb_sql.Append(" and A.FlowID not in (select FlowID from WF_FlowStep   WITH(NOLOCK) where ','+InterfaceID+',' like '%,21,%')");//过滤先锋式流程
			strb_sql.Append(" 	AND s.StyleCatalog=@StyleCatalog  ");
			strb_sql.Append(" 	AND u.FlowID = A.FlowID ");
			strb_sql.Append(" 	AND u.StepID=1 ");
			strb_sql.Append("    AND u.UserID=" + userID);
			// Flows stored with PrecinctID -1 qualify for every precinct; other flows qualify only
			// for the given precinctID.
			strb_sql.Append("    AND (A.PrecinctID=-1 OR A.PrecinctID=" + precinctID + ")");
            //先找同服务项目的流程
            if (ServiceTypeID > 0)
            {
                DataTable DTsql = new DataTable();
                // Reads the flow linked to the service type, so a type bound to a flow restricts
                // the first query to that single flow.
                string strSql = "select FlowId from SR_ServiceType  WITH(NOLOCK) where ServiceTypeID=" + ServiceTypeID;
                DataSource.Query(strSql, null, DTsql);
                // The extra filter is added only when a row exists and its FlowId converts to more
                // than 0. A type with no flow leaves the first query unrestricted.
                if (DTsql != null && DTsql.Rows.Count > 0 && PublicFuction.CNullToInt64(DTsql.Rows[0]["FlowId"]) > 0)
                    strb_sql.Append(" 	AND A.FlowID=" + DTsql.Rows[0]["FlowId"]);
            }
			// Ascending order again makes the lowest FlowID the answer when several flows qualify.
			strb_sql.Append("  ORDER BY  A.FlowID");

			ParameterList pList = new ParameterList();
			pList.addParameter("@StyleCatalog", SqlDbType.VarChar, 50, styleCatalog ?? "");
			DataTable dt_FlowID = new DataTable();
			DataSource.Query(strb_sql.ToString(), pList, dt_FlowID);
			if (dt_FlowID.Rows.Count > 0)
			{
				// Returns as soon as the user-specific query hits, so the precinct-only query and
				// the legacy fallback never run.
				return PublicFuction.CNullToInt(dt_FlowID.Rows[0]["FlowID"]);
			}


            // 动态配置的流程
            {
                // Drops the user and service-type conditions but keeps the precinct rule. There is
                // no ORDER BY, so which row comes first is left to the database.
                string FlowSql = string.Format(@"Select A.FlowID From WF_Flow A   WITH(NOLOCK)  Inner Join [System_Style] s   WITH(NOLOCK) On s.StyleID=A.StyleID Where S.StyleCatalog=@StyleCatalog and A.FlowID not in (select FlowID from WF_FlowStep   WITH(NOLOCK) where ','+InterfaceID+',' like '%,21,%') And (A.PrecinctID=-1 OR A.PrecinctID={0}) ",precinctID);

                    ParameterList flowList = new ParameterList();
                    flowList.addParameter("@StyleCatalog", SqlDbType.VarChar, 50, styleCatalog ?? "");
                    DataSource.Query(FlowSql.ToString(), flowList, dt_FlowID);
                    if (dt_FlowID.Rows.Count > 0)
                    {
                        // The legacy fallback on the following lines runs only when this query
                        // also returns no rows.
                        return PublicFuction.CNullToInt(dt_FlowID.Rows[0]["FlowID"]);
                    }
            }
			// 遇不到判断是否配置遇不到是否继续用旧流程
			if (PublicFuction.CNullToInt(new BelleRia.Ado.SystemParamValue().getParamValue("60204005", "1")) == 1)
				return FindDefaultFlowID(styleCatalog, userID);

			// Reached only when the system parameter read just above does not convert to 1.
			return 0;
		}


        /// <summary>
        /// Same as the four-argument overload without the service-type narrowing. It tries the
        /// user-and-step-1 query, then the precinct-only query, then the parameter-gated
        /// two-argument fallback.
        /// </summary>
        public int FindDefaultFlowID(string styleCatalog, long userID, long precinctID)
        {
            //获取默认的流程
            System.Text.StringBuilder strb_sql = new System.Text.StringBuilder();
            strb_sql.Append("  SELECT A.FlowID");
            strb_sql.Append("  FROM WF_StepUser u  WITH(NOLOCK) , [System_Style] s  WITH(NOLOCK) , WF_Flow A  WITH(NOLOCK) ");
            strb_sql.Append("  Where  s.StyleID=A.StyleID ");
            strb_sql.Append(" and A.FlowID not in (select FlowID from WF_FlowStep   WITH(NOLOCK) where ','+InterfaceID+',' like '%,21,%')");//过滤先锋式流程
            strb_sql.Append(" 	AND s.StyleCatalog=@StyleCatalog  ");
            strb_sql.Append(" 	AND u.FlowID = A.FlowID ");
            strb_sql.Append(" 	AND u.StepID=1 ");
            strb_sql.Append("    AND u.UserID=" + userID);
            strb_sql.Append("    AND (A.PrecinctID=-1 OR A.PrecinctID=" + precinctID + ")");
            // Lowest FlowID first, matching the other overloads' first query.
            strb_sql.Append("  ORDER BY  A.FlowID");

            ParameterList pList = new ParameterList();
            pList.addParameter("@StyleCatalog", SqlDbType.VarChar, 50, styleCatalog ?? "");
            DataTable dt_FlowID = new DataTable();
            DataSource.Query(strb_sql.ToString(), pList, dt_FlowID);
            if (dt_FlowID.Rows.Count > 0)
            {
                return PublicFuction.CNullToInt(dt_FlowID.Rows[0]["FlowID"]);
            }


            // 动态配置的流程
            {
                // The precinct is formatted into the text, while the catalog stays a bound
                // parameter.
                string FlowSql = string.Format(@"Select A.FlowID From WF_Flow A   WITH(NOLOCK)  Inner Join [System_Style] s   WITH(NOLOCK) On s.StyleID=A.StyleID Where S.StyleCatalog=@StyleCatalog and A.FlowID not in (select FlowID from WF_FlowStep   WITH(NOLOCK) where ','+InterfaceID+',' like '%,21,%') And (A.PrecinctID=-1 OR A.PrecinctID={0}) ", precinctID);

                ParameterList flowList = new ParameterList();
                flowList.addParameter("@StyleCatalog", SqlDbType.VarChar, 50, styleCatalog ?? "");
                DataSource.Query(FlowSql.ToString(), flowList, dt_FlowID);
                if (dt_FlowID.Rows.Count > 0)
                {
                    return PublicFuction.CNullToInt(dt_FlowID.Rows[0]["FlowID"]);
                }
            }
            // 遇不到判断是否配置遇不到是否继续用旧流程
            if (PublicFuction.CNullToInt(new BelleRia.Ado.SystemParamValue().getParamValue("60204005", "1")) == 1)
                return FindDefaultFlowID(styleCatalog, userID);

            // Returns 0 only when both precinct queries miss and the system parameter is not 1.
            return 0;
        }

        /// <summary>
        /// 异地受理 时重启流程数据。
        /// </summary>
        /// <param name="BusinessID">ServicesID</param>
        /// <returns></returns>
        public ReturnCode ReStartFlow(long BusinessID)
        {
            #region 创建事由，发起流程
            // One batch computes the next ProgressID as the table's maximum plus 1, or 1 when the
            // table is empty. For example, a maximum of 41 gives 42, which is used as ProgressID
            // in both inserts and as SubProgressID. Both inserts copy FlowID, creator and creation
            // date from the SR_Services row. If no service has that ID, the INSERT…SELECT
            // statements insert nothing.
            string SQLStr = @"Declare @ProgressID bigint 
Select @ProgressID=Max(ProgressID)+1 From WF_MainProgress   WITH(NOLOCK) 
Insert Into WF_MainProgress(ProgressID,FlowID,BusinessID,Title,Writer,ProgressStatus,BeginDate,EndDate)
Select IsNull(@ProgressID,1),FlowID,ID,Title,CreateUserID,1,CreateDate,'1900-01-01' From SR_Services   WITH(NOLOCK) Where ID=@BusinessID 
Insert Into WF_SubProgress(SubProgressID,FlowID,ProgressID,StepID,UserID,OperatorStatus,StartDate,DealDate)
Select IsNull(@ProgressID,1),FlowID,IsNull(@ProgressID,1),1,CreateUserID,3,CreateDate,'1900-01-01' From SR_Services   WITH(NOLOCK) Where ID=@BusinessID 
";

            // Only the service ID is bound; every other value in the batch comes from the service
            // row itself.
            ParameterList pList = new ParameterList();
            pList.addParameter("@BusinessID", SqlDbType.BigInt, 0, BusinessID);

            // The ReturnCode from Execute is passed back unchanged, so callers must inspect it
            // themselves.
            return DataSource.Execute(SQLStr, pList);
            #endregion
        }

        /// <summary>
        /// 查用户的服务
        /// </summary>
        /// <param name="PrecinctID"></param>
        /// <param name="CustomerID"></param>
        /// <param name="CustomerName"></param>
        /// <param name="CustomerRoomID"></param>
        /// <returns></returns>
        public System.Data.DataTable findServicebyUser(string PrecinctID,string CustomerID,string CustomerName,string CustomerRoomID, long UserID)
        {
            

            // Lists a customer's services newest first, with display columns for reception user,
            // type, level, source and progress state. When the room ID is non-empty, the lookup is
            // by room; otherwise it is by precinct and customer name.
            string Str = "";
            Str += "select a.*,b.UserName ReceptionUserName,c.ServiceTypeName, \n";
            // Titles longer than 10 characters are cut to the first 10 plus '...'; a 12-character
            // title shows as 10 characters followed by '...'.
            Str += " case When len(a.Title)>10 then left(a.Title,10)+'...' ELSE a.Title end TitleName, f.ServiceTypeName TypeName,P.LevelName LevelName,h.ParamValueName SourcesName,case \n";
            // ProgressStatus codes 1 to 6 map to fixed labels. Any other value, including NULL
            // when no progress row joins, gets the final ELSE label.
            Str += "WHEN d.ProgressStatus='1' THEN '新建' ";
            Str += " WHEN d.ProgressStatus='2' THEN '暂停' ";
            Str += "WHEN d.ProgressStatus='3' THEN '处理' ";
            Str += "WHEN d.ProgressStatus='4' THEN '催办' ";
            Str += "WHEN d.ProgressStatus='5' THEN '完成' ";
            Str += "WHEN d.ProgressStatus='6' THEN '撤销' else '异常' end ProgressStatus from SR_Services a WITH(NOLOCK) \n";
            Str += "left join System_Users b WITH(NOLOCK) on a.ReceptionUserID=b.UserID \n";
            Str += "left join SR_ServiceType c WITH(NOLOCK) on a.ServiceTypeID=c.ServiceTypeID \n";
            // The progress row must match both the service ID and its FlowID, and the flow's style
            // catalog must be in the StyleID text. That text is inserted raw, so it must already
            // be a valid SQL IN list.
            Str += "left join WF_MainProgress d WITH(NOLOCK) on a.id=d.BusinessID  And A.FlowID=D.FlowID and d.FlowID in ( select x.FlowID from WF_Flow x,System_Style y where x.StyleID=y.StyleID and y.StyleCatalog in (" + StyleID + ")) \n";
            Str += "left join SR_ServiceType f WITH(NOLOCK) on a.ServiceTypeID=f.ServiceTypeID \n";
            Str += " LEFT JOIN WF_Flow WF WITH(NOLOCK) ON WF.FlowId=D.FlowId \n";
            Str += " Left JOIN System_Style SS WITH(NOLOCK) ON WF.StyleID= SS.StyleID AND SS.StyleCatalog in ( " + StyleID + " ) \n";
            // Level names are looked up per style catalog, so when the style join finds nothing,
            // LevelName comes back NULL.
            Str += "left join SR_ServiceLevel P WITH(NOLOCK) on A.ServiceLevel=P.LevelID and P.StyleID=SS.StyleCatalog \n";
            Str += "left join System_ParamValue h WITH(NOLOCK) on a.Sources=h.ParamValueID and h.ParamTypeID='3015' \n";
            Str += "where 1=1 ";
            ParameterList pList = new ParameterList();
            // A null CustomerRoomID is not equal to "", so it takes this branch and binds an empty
            // string.
            if (CustomerRoomID != "")
            {
                Str += " and a.CustomerRoomID=@CustomerRoomID";
                pList.addParameter("@CustomerRoomID", SqlDbType.VarChar, 100, CustomerRoomID ?? "");
            }
            else
            {
                // Both precinct and customer name must match exactly; the name is NVarChar so
                // non-ASCII names compare correctly.
                Str += " and a.PrecinctID=@PrecinctID and a.CustomerName=@CustomerName";
                pList.addParameter("@PrecinctID", SqlDbType.VarChar, 50, PrecinctID ?? "");
                pList.addParameter("@CustomerName", SqlDbType.NVarChar, 200, CustomerName ?? "");
            }

            // Newest reception date first.
            Str += " order by a.ReceptionDate desc";

            System.Data.DataTable Result = new System.Data.DataTable();
            DataSource.Query(Str, pList, Result);

            return Result;

        }

        /// <summary>
        /// 根据客户ID查找服务列表（棚改保障类型使用）
        /// </summary>
        /// <param name="CustomerID"></param>
        /// <returns></returns>
        public System.Data.DataTable FindServiceByCustomerID(string CustomerID)
        {
            // Same columns and joins as findServicebyUser, filtered by customer ID. Unlike that
            // method, it throws when the query reports failure.
            string Str = "";
            Str += "select a.*,b.UserName ReceptionUserName,c.ServiceTypeName, \n";
            Str += " case When len(a.Title)>10 then left(a.Title,10)+'...' ELSE a.Title end TitleName, f.ServiceTypeName TypeName,P.LevelName LevelName,h.ParamValueName SourcesName,case \n";
            Str += "WHEN d.ProgressStatus='1' THEN '新建' ";
            Str += " WHEN d.ProgressStatus='2' THEN '暂停' ";
            Str += "WHEN d.ProgressStatus='3' THEN '处理' ";
            Str += "WHEN d.ProgressStatus='4' THEN '催办' ";
            Str += "WHEN d.ProgressStatus='5' THEN '完成' ";
            Str += "WHEN d.ProgressStatus='6' THEN '撤销' else '异常' end ProgressStatus from SR_Services a WITH(NOLOCK) \n";
            Str += "left join System_Users b WITH(NOLOCK) on a.ReceptionUserID=b.UserID \n";
            Str += "left join SR_ServiceType c WITH(NOLOCK) on a.ServiceTypeID=c.ServiceTypeID \n";
            Str += "left join WF_MainProgress d WITH(NOLOCK) on a.id=d.BusinessID  And A.FlowID=D.FlowID and d.FlowID in ( select x.FlowID from WF_Flow x,System_Style y where x.StyleID=y.StyleID and y.StyleCatalog in (" + StyleID + ")) \n";
            Str += "left join SR_ServiceType f WITH(NOLOCK) on a.ServiceTypeID=f.ServiceTypeID \n";
            Str += " LEFT JOIN WF_Flow WF WITH(NOLOCK) ON WF.FlowId=D.FlowId \n";
            Str += " Left JOIN System_Style SS WITH(NOLOCK) ON WF.StyleID= SS.StyleID AND SS.StyleCatalog in ( " + StyleID + " ) \n";
            Str += "left join SR_ServiceLevel P WITH(NOLOCK) on A.ServiceLevel=P.LevelID and P.StyleID=SS.StyleCatalog \n";
            Str += "left join System_ParamValue h WITH(NOLOCK) on a.Sources=h.ParamValueID and h.ParamTypeID='3015' \n";
            // The customer ID is bound as a parameter. A null ID is sent as an empty string.
            Str += "where a.CustomerID = @CustomerID";
            Str += " order by a.ReceptionDate desc";

            ParameterList pList = new ParameterList();
            pList.addParameter("@CustomerID", SqlDbType.VarChar, 100, CustomerID ?? "");
          
            System.Data.DataTable Result = new System.Data.DataTable();
            ReturnCode ret =
            DataSource.Query(Str, pList, Result);

            // A Code of zero or below is treated as failure, and the query's Summary becomes the
            // exception message.
            if (ret.Code <= 0)
            {
                throw new Exception(ret.Summary);
            }

            return Result;
        }

        /// <summary>
        /// 根据条件查找服务
        /// </summary>
        /// <param name="Condtion"></param>
        /// <returns></returns>
        public System.Data.DataTable findService(string Condtion)
        {
// Builds the full service detail row. The order user shown depends on ServiceState: for state 2,
// the sub-progress user's name, falling back to OrderUserName; for states 3, 7 and 8,
// BackOrderUserName; otherwise OrderUserName. The phone column follows the same rule. The
// WF_SubProgress_View join yields one row per matching sub-progress row, so a service can appear
// more than once. Equipment uses WyglEquipID when it is above 0 and the text EquipID otherwise.
string Str = @" 
Select 
case when ServiceState=2 then (case when wspu.UserName is null then a.OrderUserName else wspu.UserName end )  when ServiceState  in (3,7,8) then a.BackOrderUserName  else a.OrderUserName end  as OrderUserName,
A.*,
TI.Remark As CustomerInfoRemark,
d.BusinessID,
d.ProgressID,
d.CurrentStep,wfs.StepFlag,wfs.InterfaceID,
b.UserName As ReceptionUserName, b.MobilePhone as ReceptionUserPhone,
c.StyleID,c.AncestorName As ServiceTypeName,dbo.F_GetMultiServiceTypeName(ISNULL(a.MultiServiceTypeID,'')) MultiServiceTypeName,
case When len(a.Title)>10 then left(a.Title,10)+'...' ELSE a.Title end TitleName,
S.ParamValueName As ServiceStateName,
f.AncestorName TypeName,
P.LevelName LevelName,
h.ParamValueName SourcesName,SS.StyleCatalog,
wsp.SubProgressID,case
WHEN d.ProgressStatus='1' THEN '新建'
WHEN d.ProgressStatus='2' THEN '暂停'
WHEN d.ProgressStatus='3' THEN '处理' 
WHEN d.ProgressStatus='4' THEN '催办' 
WHEN d.ProgressStatus='5' THEN '完成' 
WHEN d.ProgressStatus='6' THEN '撤销' else '异常' end ProgressStatus,d.ProgressStatus ProgressStatusValue ,fb.Attitude,fb.BackResult,fb.CustomerIdea,fb.Satisfaction,fb.Timeliness
,wspu.UserName as SubUserName ,wspu.MobilePhone ,wsp.UserID as SubUserID
,ee.EquipID as EquipNo,case when isnull(a.WyglEquipID,0)>0 then  ee.EquipName else ee2.EquipName end  as EquipName
,ee.Location,ee.DoupCompanyName,ee.QualityDate
,house.py+'_'+house.HouseName as PrecinctName,backorderU.MobilePhone as BackOrderUserPhone,
case when ServiceState=2 then wspu.MobilePhone  when ServiceState in (3,7,8) then backorderU.MobilePhone else orderU.MobilePhone end  as OrderUserPhone,
fb.BackDate  from SR_Services a with(nolock)
Left Join Wygl_Tenement_IndividualInfo TI   WITH(NOLOCK) On A.CustomerID=TI.CustomerID
left join System_Users b   WITH(NOLOCK) on a.ReceptionUserID=b.UserID 
left join SR_ServiceType c   WITH(NOLOCK) on a.ServiceTypeID=c.ServiceTypeID
left join WF_MainProgress d   WITH(NOLOCK) on a.id=d.BusinessID  And A.FlowID=D.FlowID  
left join WF_SubProgress_View wsp   WITH(NOLOCK) on wsp.ProgressID=d.ProgressID
left join System_Users wspu   WITH(NOLOCK) on wsp.UserID=wspu.UserID
left join SR_ServiceType f   WITH(NOLOCK) on a.ServiceTypeID=f.ServiceTypeID
LEFT JOIN WF_Flow WF   WITH(NOLOCK) ON WF.FlowId=D.FlowId
Left JOIN System_Style SS   WITH(NOLOCK) ON WF.StyleID= SS.StyleID
left join System_ParamValue S   WITH(NOLOCK) on S.ParamTypeID='3040' and a.ServiceState=S.ParamValue
left join SR_ServiceLevel P   WITH(NOLOCK) on A.ServiceLevel=P.LevelID and P.StyleID=SS.StyleCatalog
left join System_ParamValue h   WITH(NOLOCK) on a.Sources=h.ParamValueID and h.ParamTypeID='3015'
Left Join SR_Feedback FB   WITH(NOLOCK) ON A.LastFeedBackID=FB.ID
left join WF_FlowStep  wfs   WITH(NOLOCK) on wfs.FlowId=wf.FlowId and wfs.StepID=d.CurrentStep
left join CRM_HouseInfo house   WITH(NOLOCK) on house.ID=a.PrecinctID  
left join Wygl_Equip_Equip ee   WITH(NOLOCK) on ee.ID=a.WyglEquipID 
left join Wygl_Equip_Equip ee2   WITH(NOLOCK) on convert(varchar,ee2.ID)=a.EquipID 
left join System_Users backorderU   WITH(NOLOCK) on A.BackOrderUserID=convert(varchar,backorderU.UserID)
left join System_Users orderU   WITH(NOLOCK) on A.OrderUserID=convert(varchar,orderU.UserID)
                 where 1=1 ";
            
            // Condtion is appended after "where 1=1" as raw SQL, so it must begin with a connector
            // such as " and …" and carry its own literals.
            if (Condtion != null)
            {
                Str += Condtion;
            }
            // The sort column is chosen per call by a system parameter: "1" sorts by ServicesID
            // descending, and anything else sorts by ID descending.
            Str += new BelleRia.Ado.SystemParamValue().getParamValue("60200018", "1").Equals("1") ? " ORDER BY A.ServicesID desc " :" order by a.ID desc ";
          
            System.Data.DataTable Result = new System.Data.DataTable();
            // No parameters are bound; every filter value must already be inside Condtion.
            DataSource.Query(Str, null, Result);

            return Result;
        }
         

        #region 查询最近的五条服务记录

        /// <summary>
        /// Returns at most the five newest services created by the user, with the same display
        /// columns as findServicebyUser.
        /// </summary>
        public System.Data.DataTable findlastservice(long UserID)
        {
            string Str = "";
            Str += "select top 5 a.*,b.UserName ReceptionUserName,c.ServiceTypeName, \n";
            Str += " case When len(a.Title)>10 then left(a.Title,10)+'...' ELSE a.Title end TitleName, f.ServiceTypeName TypeName,P.LevelName LevelName,h.ParamValueName SourcesName,case \n";
            Str += "WHEN d.ProgressStatus='1' THEN '新建' ";
            Str += " WHEN d.ProgressStatus='2' THEN '暂停' ";
            Str += "WHEN d.ProgressStatus='3' THEN '处理' ";
            Str += "WHEN d.ProgressStatus='4' THEN '催办' ";
            Str += "WHEN d.ProgressStatus='5' THEN '完成' ";
            Str += "WHEN d.ProgressStatus='6' THEN '撤销' else '异常' end ProgressStatus from SR_Services a WITH(NOLOCK) \n";
            Str += "left join System_Users b WITH(NOLOCK) on a.ReceptionUserID=b.UserID \n";
            Str += "left join SR_ServiceType c WITH(NOLOCK) on a.ServiceTypeID=c.ServiceTypeID \n";
            Str += "left join WF_MainProgress d WITH(NOLOCK) on a.id=d.BusinessID  And A.FlowID=D.FlowID and d.FlowID in ( select x.FlowID from WF_Flow x,System_Style y where x.StyleID=y.StyleID and y.StyleCatalog in (" + StyleID + ")) \n";
            Str += "left join SR_ServiceType f WITH(NOLOCK) on a.ServiceTypeID=f.ServiceTypeID \n";
            Str += " LEFT JOIN WF_Flow WF WITH(NOLOCK) ON WF.FlowId=D.FlowId \n";
            Str += " Left JOIN System_Style SS WITH(NOLOCK) ON WF.StyleID= SS.StyleID AND SS.StyleCatalog in ( " + StyleID + " ) \n";
            Str += "left join SR_ServiceLevel P WITH(NOLOCK) on A.ServiceLevel=P.LevelID and P.StyleID=SS.StyleCatalog \n";
            Str += "left join System_ParamValue h WITH(NOLOCK) on a.Sources=h.ParamValueID and h.ParamTypeID='3015' \n";

            Str += "where 1=1 ";
            // UserID is a long, so only digits are concatenated into the filter.
            Str += " and a.CreateUserID=" + UserID;
  
            // TOP 5 together with this ordering keeps the five latest by creation date.
            Str += " order by a.CreateDate desc";

            System.Data.DataTable Result = new System.Data.DataTable();
            DataSource.Query(Str, null, Result);
            return Result;
        }
        // 按业态来区分 最近5条记录
        public System.Data.DataTable findlastservice(long UserID,string StyleCatalog)
        {
             
            // Like the user-only overload, but it adds joins i, j and k to reach the style catalog
            // of any progress row for the service, not only the one matching the service's FlowID.
            string Str = "";
           Str += "select top 5 a.*,b.UserName ReceptionUserName,c.ServiceTypeName, \n";
            Str += " case When len(a.Title)>10 then left(a.Title,10)+'...' ELSE a.Title end TitleName, f.ServiceTypeName TypeName,P.LevelName LevelName,h.ParamValueName SourcesName,case \n";
            Str += "WHEN d.ProgressStatus='1' THEN '新建' ";
            Str += " WHEN d.ProgressStatus='2' THEN '暂停' ";
            Str += "WHEN d.ProgressStatus='3' THEN '处理' ";
            Str += "WHEN d.ProgressStatus='4' THEN '催办' ";
            Str += "WHEN d.ProgressStatus='5' THEN '完成' ";
            Str += "WHEN d.ProgressStatus='6' THEN '撤销' else '异常' end ProgressStatus from SR_Services a WITH(NOLOCK) \n";
            Str += "left join System_Users b WITH(NOLOCK) on a.ReceptionUserID=b.UserID \n";
            Str += "left join SR_ServiceType c WITH(NOLOCK) on a.ServiceTypeID=c.ServiceTypeID \n";
            Str += "left join WF_MainProgress d WITH(NOLOCK) on a.id=d.BusinessID  And A.FlowID=D.FlowID and d.FlowID in ( select x.FlowID from WF_Flow x,System_Style y where x.StyleID=y.StyleID and y.StyleCatalog in (" + StyleID + ")) \n";
            Str += "left join SR_ServiceType f WITH(NOLOCK) on a.ServiceTypeID=f.ServiceTypeID \n";
            Str += " LEFT JOIN WF_Flow WF WITH(NOLOCK) ON WF.FlowId=D.FlowId \n";
            Str += " Left JOIN System_Style SS WITH(NOLOCK) ON WF.StyleID= SS.StyleID AND SS.StyleCatalog in ( " + StyleID + " ) \n";
            Str += "left join SR_ServiceLevel P WITH(NOLOCK) on A.ServiceLevel=P.LevelID and P.StyleID=SS.StyleCatalog \n";
            Str += "left join System_ParamValue h WITH(NOLOCK) on a.Sources=h.ParamValueID and h.ParamTypeID='3015' \n";
            Str += " left join WF_MainProgress i WITH(NOLOCK) on a.ID=i.BusinessID \n";
            Str += "left join WF_Flow j WITH(NOLOCK) on i.FlowID=j.FlowID \n";
            // This string has no trailing space, so the next fragment starts with spaces to keep
            // "k.StyleID" and "where" apart.
            Str += "left join System_Style k WITH(NOLOCK) on j.StyleID=k.StyleID" ;
              Str += "  where 1=1 ";
            Str += " and a.CreateUserID=" + UserID;
            // Filtering on k in WHERE drops services with no progress row in that catalog. A
            // service with several progress rows in the catalog can appear more than once and use
            // up TOP 5 slots.
            Str += " and K.StyleCatalog=@StyleCatalog";
            Str += " order by a.CreateDate desc";

            ParameterList pList = new ParameterList();
            pList.addParameter("@StyleCatalog", SqlDbType.VarChar, 50, StyleCatalog ?? "");

            System.Data.DataTable Result = new System.Data.DataTable();
            DataSource.Query(Str, pList, Result);
            return Result;
        }

        /// <summary>
        /// Five newest services for a customer in one style catalog. The extra i/j/k joins and the
        /// WHERE filter behave as in the previous overload.
        /// </summary>
        public System.Data.DataTable findlastservice(string CustomerID, string StyleCatalog)
        {
            string Str = "";
            Str += "select top 5 a.*,b.UserName ReceptionUserName,c.ServiceTypeName, \n";
            // A NULL ServiceState is treated as '1'. States outside '1'–'4' give a NULL
            // ServiceStateName because the CASE has no ELSE.
            Str += " case When len(a.Title)>10 then left(a.Title,10)+'...' ELSE a.Title end TitleName, case Isnull(a.ServiceState,'1') when '1' then '新建' when '2' then '处理' when '3' then '完成' when '4' then '撤销' end ServiceStateName, f.ServiceTypeName TypeName,P.LevelName LevelName,h.ParamValueName SourcesName,case \n";
            Str += "WHEN d.ProgressStatus='1' THEN '新建' ";
            Str += " WHEN d.ProgressStatus='2' THEN '暂停' ";
            Str += "WHEN d.ProgressStatus='3' THEN '处理' ";
            Str += "WHEN d.ProgressStatus='4' THEN '催办' ";
            Str += "WHEN d.ProgressStatus='5' THEN '完成' ";
            Str += "WHEN d.ProgressStatus='6' THEN '撤销' else '异常' end ProgressStatus from SR_Services a WITH(NOLOCK) \n";
            Str += "left join System_Users b WITH(NOLOCK) on a.ReceptionUserID=b.UserID \n";
            Str += "left join SR_ServiceType c WITH(NOLOCK) on a.ServiceTypeID=c.ServiceTypeID \n";
            Str += "left join WF_MainProgress d WITH(NOLOCK) on a.id=d.BusinessID  And a.FlowID=d.FlowID and d.FlowID in ( select x.FlowID from WF_Flow x,System_Style y where x.StyleID=y.StyleID and y.StyleCatalog in (" + StyleID + ")) \n";
            Str += "left join SR_ServiceType f WITH(NOLOCK) on a.ServiceTypeID=f.ServiceTypeID \n";
            Str += " LEFT JOIN WF_Flow WF WITH(NOLOCK) ON WF.FlowId=D.FlowId \n";
            Str += " Left JOIN System_Style SS WITH(NOLOCK) ON WF.StyleID= SS.StyleID AND SS.StyleCatalog in ( " + StyleID + " ) \n";
            Str += "left join SR_ServiceLevel P WITH(NOLOCK) on A.ServiceLevel=P.LevelID and P.StyleID=SS.StyleCatalog \n";
            Str += "left join System_ParamValue h WITH(NOLOCK) on a.Sources=h.ParamValueID and h.ParamTypeID='3015' \n";
            Str += " left join WF_MainProgress i WITH(NOLOCK) on a.ID=i.BusinessID \n";
            Str += "left join WF_Flow j WITH(NOLOCK) on i.FlowID=j.FlowID \n";
            Str += "left join System_Style k WITH(NOLOCK) on j.StyleID=k.StyleID" ;

            Str += "  where 1=1 ";
            // Both filters are bound parameters; null arguments are sent as empty strings.
            Str += " and a.CustomerID=@CustomerID";
            Str += " and K.StyleCatalog=@StyleCatalog";
            Str += " order by a.CreateDate desc";

            ParameterList pList = new ParameterList();
            pList.addParameter("@CustomerID", SqlDbType.VarChar, 100, CustomerID ?? "");
            pList.addParameter("@StyleCatalog", SqlDbType.VarChar, 50, StyleCatalog ?? "");

            System.Data.DataTable Result = new System.Data.DataTable();
            DataSource.Query(Str, pList, Result);

            return Result;
        }
        #endregion

        /// <summary>
        /// 获取服务名字。
        /// </summary>
        /// <returns></returns>
        public string GetItemName(string ItemTypeID)
        {
            // Returns the service type names for a comma-separated ID list, joined by commas. Null
            // or empty input returns an empty string. Any exception inside is caught and also
            // yields an empty string.
            if (ItemTypeID == null || ItemTypeID.Equals(""))
            { return string.Empty; }
            else
            {
                try
                {
                    string Str = string.Empty;
                    ParameterList pList = new ParameterList();
                    StringBuilder inList = new StringBuilder();
                    int index = 0;
                    // Each token is trimmed of spaces, quotes, tabs and line breaks, and then
                    // becomes its own BigInt parameter. For example, "3, '7',," gives
                    // @ItemTypeID0=3 and @ItemTypeID1=7, and the IN list becomes
                    // "@ItemTypeID0,@ItemTypeID1".
                    foreach (string item in ItemTypeID.Split(','))
                    {
                        string token = item.Trim(' ', '\'', '\t', '\r', '\n');
                        if (token.Length == 0)
                        {
                            continue;
                        }
                        long typeID;
                        // A single non-numeric token makes the whole call return an empty string,
                        // even if other tokens are valid.
                        if (!long.TryParse(token, out typeID))
                        {
                            return string.Empty;
                        }
                        string paramName = "@ItemTypeID" + index;
                        if (inList.Length > 0)
                        {
                            inList.Append(",");
                        }
                        inList.Append(paramName);
                        pList.addParameter(paramName, SqlDbType.BigInt, 0, typeID);
                        index++;
                    }
                    // Input made only of separators or whitespace, such as ",,", produces no
                    // parameters and returns empty without querying.
                    if (index == 0)
                    {
                        return string.Empty;
                    }
                    // Only parameter names go into the IN list text; the ID values travel as bound
                    // parameters.
                    string Sql = " select * from SR_ServiceType  WITH(NOLOCK)  where ServiceTypeID in (" + inList.ToString() + ") \n";
                    DataTable dt = new DataTable();
                    DataSource.Query(Sql, pList, dt);
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        // Names are joined in the order the database returns them. There is no
                        // ORDER BY, and repeated IDs in the input yield one name because IN
                        // matches each row once.
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            if (i == dt.Rows.Count - 1)
                            {
                                Str += dt.Rows[i]["ServiceTypeName"].ToString();
                            }
                            else
                            {
                                Str += dt.Rows[i]["ServiceTypeName"].ToString() + ",";
                            }
                        }
                    }
                    return Str;
                }
                catch { return string.Empty; }
            }

        }

        /// <summary>
        /// 是否是进度的处理人。
        /// </summary>
        public bool IsProgressUser(int ProgressID, int FlowID, int StepID, long UserID)
        {
            // Stays false unless a matching row is found, and is also returned when the query
            // throws.
            bool flag = false;
            try
            {
                // The match uses ProgressID, FlowID and UserID. Any number of matching rows counts
                // as true.
                string Sql = " select * from WF_ProgressUser   WITH(NOLOCK) where ProgressID=" + ProgressID + " and FlowID=" + FlowID + " and UserID=" + UserID + " \n";
                
                DataTable dt = new DataTable();
                 DataSource.Query(Sql, null, dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    flag = true;
                }
                return flag;
            }
            catch { return flag; }
        }

        public void Updateadvice(int ProgressID, int SubProgressID, long UserID, string advice)
        {
            try
            {
                // Writes the advice to every WF_SubProgress row matching progress, sub-progress
                // and user. The IDs are concatenated and the advice text is bound as
                // NVarChar(4000).
                string Sql = " update WF_SubProgress set advice=@advice where ProgressID=" + ProgressID + " and SubProgressID=" + SubProgressID + " and UserID=" + UserID + " \n";
                ParameterList pList = new ParameterList();
                // A null advice is stored as an empty string.
                pList.addParameter("@advice", SqlDbType.NVarChar, 4000, advice ?? "");
                // The ReturnCode is discarded and exceptions are swallowed below, so callers get
                // no signal when nothing was updated or the update failed.
                DataSource.Execute(Sql, pList);

            }
            catch { }
        }


        /// <summary>
        /// 按月份统计
        /// </summary>
        /// <param name="BeginDate"></param>
        /// <param name="EndDate"></param>
        /// <param name="HouseID"></param>
        /// <param name="HouseType"></param>
        /// <param name="ServiceType"></param>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public DataTable MonthBind(string BeginDate, string EndDate, string HouseID, string HouseType, string ServiceType, long UserID, string StyleID, string ServiceLevel, string ReceptionUserID, string SubUserID)
        {
            // Monthly statistics come entirely from the Services_MonthBind stored procedure; this
            // method only binds the filters and returns the filled table.
            DataTable DT = new DataTable();
            try
            {
                ParameterList pList = new ParameterList();
                pList.addParameter("@BeginDate", SqlDbType.VarChar, 20, BeginDate);
                pList.addParameter("@EndDate", SqlDbType.VarChar, 20, EndDate);
                pList.addParameter("@HouseID", SqlDbType.VarChar, 20, HouseID);
                // Each comma becomes quote-comma-quote, so "A,B" is sent as "A','B". This
                // parameter's declared size is 20 characters, and the expansion adds two
                // characters per comma. A null HouseType throws here.
                pList.addParameter("@HouseType", SqlDbType.VarChar, 20, HouseType.Replace(",", "','"));
                pList.addParameter("@StyleID", SqlDbType.VarChar, 50, StyleID); //业态
                pList.addParameter("@ServiceType", SqlDbType.VarChar, 200, ServiceType); // 服务类型
                pList.addParameter("@ServiceLevel", SqlDbType.VarChar, 50, ServiceLevel); // 服务等级
                pList.addParameter("@ReceptionUserID", SqlDbType.VarChar, 2000, ReceptionUserID); // 接待人id
                pList.addParameter("@SubUserID", SqlDbType.VarChar, 2000, SubUserID); // SubUserID
                pList.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);
                DataSource.RunProc("Services_MonthBind", pList, DT);
                // The parameter list is cleared after the procedure has run, so it is not reused
                // with stale values.
                pList.clareParameters();
                if (DT == null)
                {
                    throw new Exception();
                }
                return DT;
            }
            catch (Exception Exp)
            {
                // Any failure is rethrown as a plain Exception carrying only the message; the
                // original exception type and stack trace are not kept.
                throw new Exception(Exp.Message);
            }
        }

        /// <summary>
        /// 前台反馈情况表
        /// </summary>
        /// <param name="BeginDate"></param>
        /// <param name="EndDate"></param>
        /// <param name="HouseID"></param>
        /// <param name="ServiceType"></param>
        /// <param name="HouseType"></param>
        /// <param name="UserID"></param>
        /// <param name="UserName"></param>
        /// <returns></returns>
        public DataTable RepeatBind(string BeginDate, string EndDate, string HouseID, string HouseType, string ServiceType, long UserID, string UserName)
        {
            // Repeat-feedback report from the Services_RepeatBind procedure. It takes the same
            // kind of filters as MonthBind without the style, level and user-list arguments.
            // UserName is accepted but not sent.
            DataTable DT = new DataTable();
            try
            {
                ParameterList pList = new ParameterList();
                pList.addParameter("@BeginDate", SqlDbType.VarChar, 20, BeginDate);
                pList.addParameter("@EndDate", SqlDbType.VarChar, 20, EndDate);
                pList.addParameter("@HouseID", SqlDbType.VarChar, 20, HouseID);
                // Same quote-comma-quote expansion as in MonthBind, so "A,B" is sent as "A','B"; a
                // null HouseType throws here.
                pList.addParameter("@HouseType", SqlDbType.VarChar, 20, HouseType.Replace(",", "','"));
                pList.addParameter("@ServiceType", SqlDbType.VarChar, 20, ServiceType);
                pList.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);
                // The procedure fills DT directly, and its ReturnCode is not checked.
                DataSource.RunProc("Services_RepeatBind", pList, DT);
                pList.clareParameters();
                if (DT == null)
                {
                    throw new Exception();
                }
                return DT;
            }
            catch (Exception Exp)
            {
                // Errors are rethrown as a plain Exception with the original message only, as in
                // MonthBind.
                throw new Exception(Exp.Message);
            }
        }
	}
}
