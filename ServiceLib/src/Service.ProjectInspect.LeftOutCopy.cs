/*
 * Serves report data and project-repair records on the partial Service class by running stored
 * procedures and SQL batches through DataSource. Each satisfaction, efficiency and time-use report
 * method binds the same date, area, kind and style parameters, runs one stored procedure and maps
 * the filled DataTable to an NSList of an entity type. Two of those report methods also tag their
 * rows with a parent key. addProjectService gathers a flow, a service type and a consent-day
 * count, then runs one transactional batch that allocates a numbered ServicesID and inserts the
 * repair row. Inspect stores an acceptance batch as a comma-separated ID string, and getServiceIDs
 * and AddInParameters later turn that string back into IN-list parameters for the inspect queries.
 */
using System;
using System.Data;
using System.Linq;
using BelleRia;
using BelleRia.Base;
using System.Data.SqlClient;
using WorkFlowLib;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ServiceLib.Entity;
using System.Data.Common;

namespace ServiceLib
{
    public partial class Service : BusinessBase
    {
        /// <summary>
        /// Binds seven parameters, with both dates sent as VarChar(20) strings from
        /// ToDateTimeString, and maps the procedure's rows to entities. Rows get a parent key only
        /// when id is non-empty and AreaID is positive. The key is built from AreaType and AreaID
        /// and does not use the text of id: AreaType 2 and AreaID 15 give "2_15".
        /// </summary>
        public NSList<ServiceSatisfactionByHouse> ServiceSatisfactionByHouse(int TimeType, DateTime StartDate, DateTime FinishDate, int AreaType, int AreaID, int ServiceKind, string StyleID, string id)
        {
            BelleRia.Base.ParameterList parameters = new BelleRia.Base.ParameterList();
            parameters.addParameter("@TimeType", SqlDbType.Int, 4, TimeType);
            parameters.addParameter("@StartDate", SqlDbType.VarChar, 20, StartDate.ToDateTimeString());
            parameters.addParameter("@FinishDate", SqlDbType.VarChar, 20, FinishDate.ToDateTimeString());
            parameters.addParameter("@AreaType", SqlDbType.Int, 4, AreaType);
            parameters.addParameter("@AreaID", SqlDbType.Int, 4, AreaID);
            parameters.addParameter("@ServiceKind", SqlDbType.Int, 4, ServiceKind);
            parameters.addParameter("@StyleID", SqlDbType.VarChar, 20, StyleID);
            DataTable dataTable = new DataTable();
            // RunProc fills dataTable, and the NSList constructor then builds one entity per row
            // of that table.
            DataSource.RunProc("Services_Satisfaction_ReportbyHouse", parameters, dataTable);
            NSList<ServiceSatisfactionByHouse> data = new NSList<ServiceSatisfactionByHouse>(dataTable);
            // When this test fails, the rows are returned without any ParentUniqueID assignment.
            if (!string.IsNullOrEmpty(id) && AreaID > 0)
            {
                string uniqueIDKey = AreaType + "_" + AreaID;
                foreach (ServiceSatisfactionByHouse item in data)
                {
                    item.ParentUniqueID = uniqueIDKey;
                }
            }
            return data;
        }

        /// <summary>
        /// Uses the same seven parameters as the by-house report. Here ParentUniqueID is set to the
        /// id argument itself whenever id is non-empty, and AreaID plays no part in the tagging.
        /// </summary>
        public NSList<ServiceSatisfactionByServiceTypeID> ServicesSatisfactionByServiceTypeID(int TimeType, DateTime StartDate, DateTime FinishDate, int AreaType, int AreaID, int ServiceKind, string StyleID, string id)
        {
            BelleRia.Base.ParameterList parameters = new BelleRia.Base.ParameterList();
            parameters.addParameter("@TimeType", SqlDbType.Int, 4, TimeType);
            parameters.addParameter("@StartDate", SqlDbType.VarChar, 20, StartDate.ToDateTimeString());
            parameters.addParameter("@FinishDate", SqlDbType.VarChar, 20, FinishDate.ToDateTimeString());
            parameters.addParameter("@AreaType", SqlDbType.Int, 4, AreaType);
            parameters.addParameter("@AreaID", SqlDbType.Int, 4, AreaID);
            parameters.addParameter("@ServiceKind", SqlDbType.Int, 4, ServiceKind);
            parameters.addParameter("@StyleID", SqlDbType.VarChar, 20, StyleID);
            DataTable dataTable = new DataTable();
            DataSource.RunProc("Services_Satisfaction_ReportbyServiceTypeID", parameters, dataTable);
            NSList<ServiceSatisfactionByServiceTypeID> data = new NSList<ServiceSatisfactionByServiceTypeID>(dataTable);
            if (!string.IsNullOrEmpty(id))
            {
                foreach (ServiceSatisfactionByServiceTypeID item in data)
                {
                    item.ParentUniqueID = id;
                }
            }
            return data;
        }

        /// <summary>
        /// Uses the same seven parameters and the same table-to-NSList mapping as the reports
        /// above, with no parent tagging of rows.
        /// </summary>
        public NSList<SerivceSatisfactionPie> ServicesSatisfactionPie(int TimeType, DateTime StartDate, DateTime FinishDate, int AreaType, int AreaID, int ServiceKind, string StyleID)
        {
            BelleRia.Base.ParameterList parameters = new BelleRia.Base.ParameterList();
            parameters.addParameter("@TimeType", SqlDbType.Int, 4, TimeType);
            parameters.addParameter("@StartDate", SqlDbType.VarChar, 20, StartDate.ToDateTimeString());
            parameters.addParameter("@FinishDate", SqlDbType.VarChar, 20, FinishDate.ToDateTimeString());
            parameters.addParameter("@AreaType", SqlDbType.Int, 4, AreaType);
            parameters.addParameter("@AreaID", SqlDbType.Int, 4, AreaID);
            parameters.addParameter("@ServiceKind", SqlDbType.Int, 4, ServiceKind);
            parameters.addParameter("@StyleID", SqlDbType.VarChar, 20, StyleID);
            DataTable dataTable = new DataTable();
            DataSource.RunProc("Services_SatisfactionPie", parameters, dataTable);
            NSList<SerivceSatisfactionPie> data = new NSList<SerivceSatisfactionPie>(dataTable);
            return data;
        }

        /// <summary>
        /// Follows the same pattern as ServicesSatisfactionPie but runs the reason-pie procedure
        /// and maps to its own entity type.
        /// </summary>
        public NSList<SerivceSatisfactionReasonPie> ServicesSatisfactionReasonPie(int TimeType, DateTime StartDate, DateTime FinishDate, int AreaType, int AreaID, int ServiceKind, string StyleID)
        {
            BelleRia.Base.ParameterList parameters = new BelleRia.Base.ParameterList();
            parameters.addParameter("@TimeType", SqlDbType.Int, 4, TimeType);
            parameters.addParameter("@StartDate", SqlDbType.VarChar, 20, StartDate.ToDateTimeString());
            parameters.addParameter("@FinishDate", SqlDbType.VarChar, 20, FinishDate.ToDateTimeString());
            parameters.addParameter("@AreaType", SqlDbType.Int, 4, AreaType);
            parameters.addParameter("@AreaID", SqlDbType.Int, 4, AreaID);
            parameters.addParameter("@ServiceKind", SqlDbType.Int, 4, ServiceKind);
            parameters.addParameter("@StyleID", SqlDbType.VarChar, 20, StyleID);
            DataTable dataTable = new DataTable();
            DataSource.RunProc("Services_SatisfactionReasonPie", parameters, dataTable);
            NSList<SerivceSatisfactionReasonPie> data = new NSList<SerivceSatisfactionReasonPie>(dataTable);
            return data;
        }

        public NSList<ServiceEfficiency> ServicesEfficiencyPie(int TimeType, DateTime StartDate, DateTime FinishDate, int AreaType, int AreaID, int ServiceKind, string StyleID, int TypeID)
        {
            BelleRia.Base.ParameterList parameters = new BelleRia.Base.ParameterList();
            parameters.addParameter("@TimeType", SqlDbType.Int, 4, TimeType);
            parameters.addParameter("@StartDate", SqlDbType.VarChar, 20, StartDate.ToDateTimeString());
            parameters.addParameter("@FinishDate", SqlDbType.VarChar, 20, FinishDate.ToDateTimeString());
            parameters.addParameter("@AreaType", SqlDbType.Int, 4, AreaType);
            parameters.addParameter("@AreaID", SqlDbType.Int, 4, AreaID);
            parameters.addParameter("@ServiceKind", SqlDbType.Int, 4, ServiceKind);
            parameters.addParameter("@StyleID", SqlDbType.VarChar, 20, StyleID);
            parameters.addParameter("@TypeID", SqlDbType.Int, 4, TypeID);
            DataTable dataTable = new DataTable();
            DataSource.RunProc("Services_Efficiency", parameters, dataTable);
            NSList<ServiceEfficiency> data = new NSList<ServiceEfficiency>(dataTable);
            return data;
        }

        /// <summary>
        /// Binds the same eight parameters as ServicesEfficiencyPie and differs only in the
        /// procedure it runs and the entity type it maps to.
        /// </summary>
        public NSList<ServiceTimeUse> ServicesTimeUse(int TimeType, DateTime StartDate, DateTime FinishDate, int AreaType, int AreaID, int ServiceKind, string StyleID, int TypeID)
        {
            BelleRia.Base.ParameterList parameters = new BelleRia.Base.ParameterList();
            parameters.addParameter("@TimeType", SqlDbType.Int, 4, TimeType);
            parameters.addParameter("@StartDate", SqlDbType.VarChar, 20, StartDate.ToDateTimeString());
            parameters.addParameter("@FinishDate", SqlDbType.VarChar, 20, FinishDate.ToDateTimeString());
            parameters.addParameter("@AreaType", SqlDbType.Int, 4, AreaType);
            parameters.addParameter("@AreaID", SqlDbType.Int, 4, AreaID);
            parameters.addParameter("@ServiceKind", SqlDbType.Int, 4, ServiceKind);
            parameters.addParameter("@StyleID", SqlDbType.VarChar, 20, StyleID);
            parameters.addParameter("@TypeID", SqlDbType.Int, 4, TypeID);
            DataTable dataTable = new DataTable();
            DataSource.RunProc("Services_TimeUse", parameters, dataTable);
            NSList<ServiceTimeUse> data = new NSList<ServiceTimeUse>(dataTable);
            return data;
        }

        /// <summary>
        /// Returns the identity of the inserted SR_Services row, read back from the batch. It
        /// returns -1 when the batch yields no rows. It throws when no flow is configured or when
        /// the query reports a negative code.
        /// </summary>
        public long addProjectService(long PrecinctID, string ContactPhone, string ContactAddress, string Title, string Content, DateTime AppointDate,
                                  DateTime ExpectedDate, DateTime ReceptionDate, int ReceptionUserID, DateTime CreateDate,
                                  int CreateUserID, long WyglEquipID, string Sources)
        {
            string sql = string.Empty;
            long FlowID = 0;
            int ServiceTypeID = 0;
            // Only the first row of each lookup is used. With no flow row, FlowID stays 0 and the
            // check below throws. With no service-type row, ServiceTypeID stays 0 and is still
            // written into the insert.
            DataTable dtFlowID = new Mobile.Service().GetProjectFlowID();
            if (dtFlowID.Rows.Count > 0)
            {
                FlowID = CNullToInt64(dtFlowID.Rows[0]["FlowID"]);
            }
            DataTable dtServiceTypeID = new Mobile.Service().GetProjectServiceTypeID();
            if (dtServiceTypeID.Rows.Count > 0)
            {
                ServiceTypeID = CNullToInt(dtServiceTypeID.Rows[0]["ServiceTypeID"]);
            }
            // Reads the consent days from the first service level with StyleID 'W'. When that
            // value converts to 0, finishDate stays empty and the batch stores a NULL FinishDate.
            // A value of 3 instead gives ReceptionDate plus three days, formatted with seconds.
            DataTable consentDayTable = new ServiceLevel().query(" and a.StyleID='W' ");
            string consentDay = "";
            if (consentDayTable.Rows.Count > 0)
            {
                consentDay = CNullToStr(consentDayTable.Rows[0]["ConsentDay"]);
            }
            int day = CNullToInt(consentDay);
            string finishDate = string.Empty;
            if (day != 0)
            {
                finishDate = ReceptionDate.AddDays(day).ToString("yyyy-MM-dd HH:mm:ss");
            }
            // This check runs after all three lookups, so those queries always execute even when
            // the call then fails.
            if (FlowID == 0)
            {
                throw new Exception(string.Format("事务创建失败！\n详细错误：{0}", "未设置正确的工程报修流程"));
            }
            ParameterList parameters = new ParameterList();
            // Only these text fields go in as parameters, with nulls turned into empty strings.
            // The IDs, dates and flow values are written straight into the batch text.
            parameters.addParameter("@ContactPhone", SqlDbType.VarChar, 100, ContactPhone ?? string.Empty);
            parameters.addParameter("@ContactAddress", SqlDbType.VarChar, 1000, ContactAddress ?? string.Empty);
            parameters.addParameter("@Title", SqlDbType.VarChar, 1000, Title ?? string.Empty);
            parameters.addParameter("@Content", SqlDbType.VarChar, 8000, Content ?? string.Empty);
            parameters.addParameter("@Sources", SqlDbType.VarChar, 50, Sources ?? string.Empty);
            // Inside one transaction, the batch gets a prefix, a counter @id and a width from
            // Services_GetServiceID, then raises @id until prefix plus padded counter is unused.
            // Padding works through right(1000000+@id, width): @id 42 with width 4 gives
            // '1000042', which becomes '0042'. @flag becomes '1,2' only when the system parameter
            // and the 'W' service type both match, and it is stored in TreatmentTimeOut. After the
            // insert, if more than one row shares the new ServicesID, @id keeps rising until the
            // count drops to one, and the new row is renamed to that ID. The batch then selects
            // the new identity.
            sql += sql + " declare @ServiceID varchar(50),@FinishiDate datetime,@TempServiceID varchar(50),@PrecinctName varchar(100),@year VarChar(2),@month VarChar(4),@day varchar(2),@id int,@ServiceIDLen int,@format varchar(500),@Source int,@FlowID bigint,@CodeRegular varchar(500),@IsOK int " +
                     " BEGIN TRANSACTION " +
                     " select @year='',@month='',@day='', @ServiceID='',@FlowID=" + FlowID + ",@CodeRegular='',@IsOK=0,@FinishiDate= case when '" + finishDate + "'='' then null else convert(datetime,'" + finishDate + "') end " +
                     "Select @Source=(Case When TypeID=2 Then 1 Else 2 End )  From System_Department Where DepartmentID IN(Select DepartmentID From System_Users Where UserID=" + CreateUserID + ")" +
                     " Exec Services_GetServiceID @PrecinctID=" + PrecinctID + ",@FlowID=@FlowID,@id=@id output,@ServiceID=@ServiceID output,@ServiceIDLen=@ServiceIDLen output " +
                     "  While(@IsOK IN(0)) " +
                     "  Begin " +
                     " IF Exists(Select 1 From SR_Services  with(nolock)   Where ServicesID=(@ServiceID + right(convert(varchar(20),1000000+@id),@ServiceIDLen) )) " +
                     "  Begin " +
                     "         Set @id=IsNull(@id,0)+1 " +
                     "End " +
                     "Else " +
                     "Begin" +
                     "     Set @IsOK=1 " +
                     "End" +
                     " End " +
                     " select @TempServiceID=@ServiceID " +
                     " select @ServiceID=@ServiceID + right(convert(varchar(20),1000000+@id),@ServiceIDLen) " +
                     "declare @flag varchar(20) =''  " +
                     "IF EXISTS(SELECT 1 FROM System_ParamValue WHERE ParamTypeID='60200016' AND ParamValueID=6 and ParamValue='2') AND  " +
                     " EXISTS(SELECT 1 FROM SR_ServiceType c  where c.ServiceTypeID ='"+ ServiceTypeID + "' and  C.StyleID='W' ) " +
                     "begin  " +
                     " select @flag='1,2' " +
                     " End " +
                     " insert into SR_Services(ServicesID,PrecinctID,CustomerID,CustomerTypeID,HouseType,ContactPhone,ContactAddress,CustomerRoomName,ServiceTypeID,Title,Content,AppointDate, " +
                     " ExpectedDate,ReceptionDate,ReceptionUserID,CreateDate,CreateUserID,FlowID,LastTime,FinishDate,ServiceState,WyglEquipID,EquipID,Sources,TreatmentTimeOut) " +
                     " values(@ServiceID,'" + PrecinctID + "',0,5,1,@ContactPhone,@ContactAddress,@ContactAddress,'"+ ServiceTypeID +"',@Title,@Content,'" + CNullToDate(AppointDate) + "','" + CNullToDate(ExpectedDate) + "','" + CNullToDate(ReceptionDate) + "','" + ReceptionUserID + "','" + CNullToDate(CreateDate, "yyyy-MM-dd HH:mm:ss") + "','" + CreateUserID + "','" + FlowID + "',GetDate(),@FinishiDate,0," + WyglEquipID + "," + WyglEquipID + ",@Sources,@flag) " +
                     "	IF @@Error  !=0  " +
                     "	BEGIN " +
                     "	ROLLBACK TRANSACTION " +
                     "	END " +
                     "Declare @SID bigint " +
                     " Select @SID=SCOPE_IDENTITY() " +
                     " While Exists(Select 1 From ( Select Count(*) C From SR_Services with(nolock)   Where ServicesID=(@TempServiceID+ right(convert(varchar(20),1000000+@id),@ServiceIDLen)) ) G Where G.C>1 ) " +
                     "   Begin " +
                     "         Select @id=IsNull(@id,0)+1,@IsOK=0 " +
                     " End " +
                     "IF(@IsOK=0) " +
                     "Begin " +
                     "  Update SR_Services Set ServicesID=(@TempServiceID+ right(convert(varchar(20),1000000+@id),@ServiceIDLen)) Where ID=@SID " +
                     "End " +
                     "Select @SID As ID " +
                     " COMMIT TRANSACTION " +
                     " SET NOCOUNT OFF " +
                     " ";
            DataTable dt = new DataTable();
            ReturnCode rc;
            // The whole batch runs as a single query, and any negative return code is rethrown
            // using rc.Summary as the detail.
            rc = DataSource.Query(sql, parameters, dt);
            if (rc.Code < 0)
            {
                throw new Exception(string.Format("事务创建失败！\n详细错误：{0}", rc.Summary));
            }
            if (dt != null && dt.Rows.Count > 0)
            {
                // Column 0 of the first row is the @SID value that the batch selects just before
                // it commits.
                return CNullToInt64(dt.Rows[0][0]);
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// 工程验收
        /// </summary>
        /// <param name="ServiceIDs"></param>
        /// <param name="Remark"></param>
        /// <param name="CreateUserID"></param>
        /// <param name="CreateTime"></param>
        /// <param name="Number"></param>
        /// <returns></returns>
        public ReturnCode Inspect(string ServiceIDs, string Remark, long CreateUserID, DateTime CreateTime, int Number)
        {
            // Stores the comma-separated ServiceIDs string as given, up to 8000 characters,
            // together with the count and remark. CreateTime is sent as a string produced by
            // ToSqlDateTime.
            string sql = "insert into  SR_Service_Inspect (ServiceIDs,Number,Remark,CreateUserID,CreateTime) "
                + "values (@ServiceIDs,@Number,@Remark,@CreateUserID,@CreateTime) ";
            ParameterList p = new ParameterList();
            p.addParameter("@CreateUserID", SqlDbType.BigInt, 0, CreateUserID);
            p.addParameter("@ServiceIDs", SqlDbType.VarChar, 8000, ServiceIDs);
            p.addParameter("@Number", SqlDbType.Int, 0, Number);
            p.addParameter("@Remark", SqlDbType.VarChar, 1000, Remark);
            p.addParameter("@CreateTime", SqlDbType.VarChar, 20, CreateTime.ToSqlDateTime());
            ReturnCode rc = DataSource.Execute(sql, p);
            // The acceptance flags are set only after a positive insert code. UpdateInspect's own
            // ReturnCode is discarded, so callers receive only the insert's result.
            if (rc.Code > 0)
            {
                UpdateInspect(ServiceIDs);
            }
            return rc;
        }
        /// <summary>
        /// Sets IsAcceptance to 1 on every SR_Services row whose id appears in the comma-separated
        /// list.
        /// </summary>
        public void UpdateInspect(string ServiceIDs)
        {
            ParameterList p = new ParameterList();
            string sql = "update  SR_Services set  IsAcceptance=1 where id in (" + AddInParameters(p, "@ServiceID", ServiceIDs) + ")";
            DataSource.Execute(sql, p);
        }

        private static string AddInParameters(ParameterList p, string prefix, string values)
        {
            string[] items = (values ?? string.Empty).Split(',');
            string[] names = new string[items.Length];
            for (int i = 0; i < items.Length; i++)
            {
                names[i] = prefix + i;
                p.addParameter(names[i], SqlDbType.VarChar, 50, items[i].Trim());
            }
            return string.Join(",", names);
        }

        /// <summary>
        /// Each argument equal to "-1" leaves its filter out. The user name filter is a substring
        /// match. Both date bounds are inclusive and compare the 'yyyy-mm-dd' text of CreateTime
        /// produced by style 120, so the bounds must use that format to compare correctly as
        /// strings. Results are ordered newest first.
        /// </summary>
        public DataTable GetServiceInspect(string userName, string txtBeginDate, string txtEndDate)
        {

            DataTable DT = new DataTable();
            ParameterList p = new ParameterList();
            string sqlWhere = "";
            string sql = "select s.ID,s.Number ,s.Remark,s.CreateTime, u.UserName  from   SR_Service_Inspect s   WITH(NOLOCK) "
                + "left join System_Users u   WITH(NOLOCK) on s.CreateUserID=u.UserID where 1=1 ";
            if (userName != "-1")
            {
                sqlWhere = sqlWhere +
                          "and u.UserName like  '%' + @UserName + '%' ";
                p.addParameter("@UserName", SqlDbType.VarChar, 100, userName ?? string.Empty);
            }
            if (txtBeginDate != "-1")
            {
                sqlWhere = sqlWhere +
                          "and Convert(varchar(10),s.CreateTime,120) >=@BeginDate ";
                p.addParameter("@BeginDate", SqlDbType.VarChar, 20, txtBeginDate ?? string.Empty);
            }
            if (txtEndDate != "-1")
            {
                sqlWhere = sqlWhere +
                           "and Convert(varchar(10),s.CreateTime,120) <=@EndDate ";
                p.addParameter("@EndDate", SqlDbType.VarChar, 20, txtEndDate ?? string.Empty);
            }
            sqlWhere += " order by  s.CreateTime desc ";
            sql += sqlWhere;
            DataSource.Query(sql, p, DT);
            return DT;
        }

        public DataTable GetProjectInspect(string inspectID)
        {

            DataTable DT = new DataTable();
            // An unknown inspection ID makes getServiceIDs return "0", so the IN list then matches
            // only a service with id 0.
            string serviceids = getServiceIDs(inspectID);
            ParameterList p = new ParameterList();
            string inList = AddInParameters(p, "@ServiceID", serviceids);
            // The inner join on equipment drops services that have no matching Wygl_Equip_Equip
            // row. AcceptanceResult returns the not-yet-accepted label for state 11 and the pass
            // label only for IsAcceptance 1 together with state 3. Every other combination gets
            // the fail label.
            string sql = "select s.ID,s.Title,s.ServicesID,s.ReceptionDate,u.UserName,s.ContactPhone,s.AccomplishTime, s.MaterialsAmount, "
            + "  ee.EquipID as EquipNo,ee.EquipName,ee.Location,ee.DoupCompanyName,ee.QualityDate,  case when s.ServiceState=11 then '未验收' when s.IsAcceptance=1 and s.ServiceState=3 then '合格'  else '不合格' end as AcceptanceResult"
            + "  from SR_Services s   WITH(NOLOCK) " +
            " inner join Wygl_Equip_Equip ee   WITH(NOLOCK) on s.WyglEquipID=ee.ID "
            + " left join System_Users u   WITH(NOLOCK) on u.UserID=s.ReceptionUserID "
            + " where s.id  in  (" + inList + ") ";
            DataSource.Query(sql, p, DT);
            return DT;
        }

        /// <summary>
        /// Returns the ServiceIDs string from the first matching inspection row. It returns "0"
        /// when no row matches, which the callers then expand into a one-item IN list.
        /// </summary>
        public string getServiceIDs(string inspectID)
        {
            DataTable DT = new DataTable();
            string sql = "select ServiceIDs from SR_Service_Inspect   WITH(NOLOCK) where id=@InspectID";
            ParameterList p = new ParameterList();
            p.addParameter("@InspectID", SqlDbType.VarChar, 50, inspectID ?? string.Empty);
            DataSource.Query(sql, p, DT);
            if (DT.Rows.Count > 0)
            {
                return CNullToStr(DT.Rows[0]["ServiceIDs"]);
            }
            return "0";
        }

        /// <summary>
        /// Picks another service from the same inspection that is still in state 11, excluding sid,
        /// and prefers the one with the latest AccomplishTime. It returns "0" when no such service
        /// remains.
        /// </summary>
        public string NextProjectInspect(string inspectID, string sid)
        {
            DataTable DT = new DataTable();
            string serviceids = getServiceIDs(inspectID);
            ParameterList p = new ParameterList();
            string sql = "select ID from SR_Services  WITH(NOLOCK) " +
            " where id  in  (" + AddInParameters(p, "@ServiceID", serviceids) + ") and  ServiceState=11 and id!=@Sid order  by AccomplishTime desc ";
            // @Sid is added after the IN-list parameters. Its name differs from every @ServiceID
            // index name, so the order of addition does not matter.
            p.addParameter("@Sid", SqlDbType.VarChar, 50, sid ?? string.Empty);
            DataSource.Query(sql, p, DT);
            if (DT.Rows.Count > 0)
            {
                return CNullToStr(DT.Rows[0]["ID"]);
            }
            return "0";
        }

        public DataTable getPrecinctIDbyShortName(string HouseShortName)
        {
            DataTable DT = new DataTable();
            // Returns one row per room of the house with that short name, so PrecinctID, HouseID
            // and HouseName repeat across rows.
            string sql = "select r.PrecinctID,r.HouseID,h.HouseName from  CRM_RoomInfo r   WITH(NOLOCK) inner join CRM_HouseInfo h   WITH(NOLOCK) on  r.HouseID=h.ID and h.HouseShortName=@HouseShortName";
            ParameterList p = new ParameterList();
            p.addParameter("@HouseShortName", SqlDbType.VarChar, 200, HouseShortName ?? string.Empty);
            DataSource.Query(sql, p, DT);
            return DT;
        }

        /// <summary>
        /// 根据房屋ID获取片区ID
        /// </summary>
        /// <param name="roomid"></param>
        public long GetPrecinctIDbyRoomID(string roomid)
        {
            // The argument is compared with HouseID, not with a room key. The method returns the
            // PrecinctID of the first matching row, or -1 when no row matches.
            string sql = "select PrecinctID from CRM_RoomInfo   WITH(NOLOCK) where HouseID=@RoomID";
            ParameterList p = new ParameterList();
            p.addParameter("@RoomID", SqlDbType.VarChar, 50, roomid ?? string.Empty);
            DataTable dt = new DataTable();
            DataSource.Query(sql, p, dt);
            if (dt.Rows.Count == 0)
            {
                return -1;
            }
            return CNullToInt64(dt.Rows[0]["PrecinctID"]);
        }

        /// <summary>
        /// 更新完工时间
        /// </summary>
        /// <param name="ServiceLevel"></param>
        /// <param name="StyleID"></param>
        /// <param name="ID"></param>
        public void UpdateFinishDate(string ServiceLevel, string StyleID, long ID)
        {
            long levelID;
            // A ServiceLevel that does not parse as a long after trimming makes the method return
            // without touching any row.
            if (!long.TryParse((ServiceLevel ?? string.Empty).Trim(), out levelID))
            {
                return;
            }
            // Single quotes in StyleID are doubled before the value is placed in the filter text
            // that ServiceLevel.query receives.
            DataTable dt = new ServiceLevel().query(" and a.StyleID  in ( '" + (StyleID ?? string.Empty).Replace("'", "''") + "' ) and a.LevelID=" + levelID);
            if (dt != null && dt.Rows.Count > 0)
            {
                long ConsentDay = CNullToInt64(dt.Rows[0]["ConsentDay"]);
                // Only a positive ConsentDay triggers the update. The date is computed in the
                // database from the stored ReceptionDate, so a ConsentDay of 5 sets FinishDate to
                // five days after reception.
                if (ConsentDay > 0)
                {
                    string updsql = "update SR_Services set FinishDate=DATEADD(DAY," + ConsentDay + ",ReceptionDate) where id=" + ID + "";
                    DataSource.Execute(updsql, null);
                }
            }
        }




        #region 转单
        /// <summary>
        /// 转单列表
        /// </summary>
        public DataTable TransferList(string UserID)
        {
            // Lists the sub-progress rows assigned to the user whose main progress status is 1
            // through 4. The query returns both the service row ID, as PID, and the sub-progress
            // ID, as ID, which is the value Transferbatch expects. The state name is looked up in
            // System_ParamValue.
            string sql = @" select s.ServicesID,s.Title, sp.ParamValueName as   ServiceStateName,s.ID as PID,   s.CustomerRoomName,st.ServiceTypeName,s.Content,p.ID as ID, s.ReceptionDate,s.CustomerName
  from WF_MainProgress m   WITH(NOLOCK) 
   inner join  WF_SubProgress_View p   WITH(NOLOCK)  on m.ProgressID=p.ProgressID  
   inner join SR_Services s   WITH(NOLOCK) on m.BusinessID=s.ID
   Left Join System_ParamValue sp   WITH(NOLOCK) On sp.ParamTypeID='3040' And S.ServiceState=sp.ParamValue
   Left join SR_ServiceType st   WITH(NOLOCK) on S.ServiceTypeID=st.ServiceTypeID  
   where m.ProgressStatus in (1,2,3,4) and p.UserID=@UserID";
            ParameterList p = new ParameterList();
            p.addParameter("@UserID", SqlDbType.VarChar, 50, UserID ?? string.Empty);
            DataTable dt = new DataTable();
            DataSource.Query(sql, p, dt);
            return dt;
        }
        /// <summary>
        /// Reassigns every WF_SubProgress row in the comma-separated ID list to ToUserID and writes
        /// Reason into Advice. The ReturnCode created first is replaced by the Execute result.
        /// </summary>
        public ReturnCode Transferbatch(string ID, long ToUserID, string Reason)
        {
            ReturnCode rc = new ReturnCode();
            ParameterList p = new ParameterList();
            string sql = " update  WF_SubProgress set  UserID=" + ToUserID + ",Advice=@Advice where ID in (" + AddInParameters(p, "@ID", ID) + ") ";
            p.addParameter("@Advice", SqlDbType.VarChar, 1000, Reason ?? string.Empty);
            rc = DataSource.Execute(sql, p);
            return rc;
        }
        public string GetHouseName(long ID)
        {
            // Top 1 keeps only the first house with this ID.
            string strSQL = @" Select Top 1 HouseName From Crm_HouseInfo   WITH(NOLOCK) Where ID =" + ID.ToString() + " ";
            DataTable dts = new DataTable();
            DataSource.Query(strSQL, null, dts);
            string rt = string.Empty;
            if (dts.Rows.Count > 0)
            {
                // A NULL HouseName is read as DBNull, whose ToString gives an empty string, so the
                // method then returns the same value as when no row is found.
                rt = dts.Rows[0][0].ToString();
            }
            return rt;
        }
        #endregion
    }
}
