/*
 * Collects the property-service reporting and engineering-repair operations of the partial Service
 * class. Most report methods follow one pattern: they pack a shared filter set into a
 * ParameterList, run a named stored procedure into a DataTable and wrap the rows in an NSList of
 * the matching entity type. A few then stamp each row with a parent key so the rows can hang under
 * a node in a tree grid. addProjectService builds one T-SQL batch that picks a service number not
 * yet in SR_Services, inserts the repair and returns the new row ID. The inspection methods store
 * a comma-separated list of service row IDs, mark those services accepted, and read the list back;
 * every place that splices that list into an IN clause first passes it through ToIdList, which
 * keeps only numeric IDs.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using BelleRia;
using BelleRia.Base;
using BelleRia.Ado;

namespace ServiceLib
{
    /// <summary>
    /// 物业服务。 所有的物业服务都继承本类
    /// </summary>
    public partial class Service : BusinessBase
    {
        #region 服务工作量统计

        /// <summary>
        /// 服务工作量统计(按服务类型-图形显示)
        /// </summary>
        /// <param name="TimeType">统计类型</param>
        /// <param name="StartDate">开始日期</param>
        /// <param name="FinishDate">结束日期</param>
        /// <param name="AreaType">区域类型</param>
        /// <param name="AreaID">区域ID</param>
        /// <param name="ServiceKind">服务种类</param>
        /// <param name="HouseID">楼盘ID</param>
        /// <returns></returns>
        public NSList<Entity.ServiceWorkLoadChartByStyleID> ServicesWorkLoadChartByStyleID(int TimeType, DateTime StartDate, DateTime FinishDate, int AreaType, long AreaID, int ServiceKind, Int64 HouseID)
        {
            // The same filter set is shared by all the report methods below, except that some add
            // StyleID, HouseID, TypeID or FatherID. Dates are sent as VarChar(20) text made by
            // DateTimeExtend.ToDateTimeString rather than as SQL datetime values, so the procedure
            // receives strings.
            ParameterList pars = new ParameterList();
            pars.addParameter("@TimeType", SqlDbType.Int, 4, TimeType);
            pars.addParameter("@StartDate", SqlDbType.VarChar, 20, DateTimeExtend.ToDateTimeString(StartDate));
            pars.addParameter("@FinishDate", SqlDbType.VarChar, 20, DateTimeExtend.ToDateTimeString(FinishDate));
            pars.addParameter("@AreaType", SqlDbType.Int, 4, AreaType);
            // Here AreaID goes as a 4-byte Int, although the method takes a long.
            // ServicesWorkLoadByHouse and ServicesWorkLoadByServiceTypeID send the same value as
            // an 8-byte BigInt. Keep each declaration in step with its own procedure's parameter.
            pars.addParameter("@AreaID", SqlDbType.Int, 4, AreaID);
            pars.addParameter("@ServiceKind", SqlDbType.Int, 4, ServiceKind);
            pars.addParameter("@HouseID", SqlDbType.BigInt, 8, HouseID);

            DataTable dt = new DataTable();
            // RunProc fills dt with the procedure's result set, and the NSList constructor turns
            // that table into the typed list used by the chart.
            DataSource.RunProc("Services_WorkLoad_ReportbyStyleID", pars, dt);
            NSList<Entity.ServiceWorkLoadChartByStyleID> chart = new NSList<Entity.ServiceWorkLoadChartByStyleID>(dt);
            // The padding below only runs when a list was built. Whatever comes back here is
            // returned unchanged at the end.
            if (chart != null)
            {
                //有些服务类型分组可能不存在，系统必须要具有这样的结果集
                Entity.ServiceWorkLoadChartByStyleID item1 = chart.Find(item => item.StyleID == 1);
                // Each of the four lookups checks that a row for one StyleID, from 1 to 4, exists.
                // A placeholder carrying only StyleID and StyleName is appended when it is absent,
                // so the result holds every one of the four IDs. For example, if the procedure
                // returns rows for styles 1 and 3, placeholders for 2 and then 4 are appended
                // after them. The list is therefore not sorted by StyleID, and the placeholders'
                // other properties keep their default values.
                if (item1 == null)
                {
                    chart.Add(new Entity.ServiceWorkLoadChartByStyleID() { StyleID = 1, StyleName = "维修" });
                }
                // The same padding is applied for StyleID 2.
                Entity.ServiceWorkLoadChartByStyleID item2 = chart.Find(item => item.StyleID == 2);
                if (item2 == null)
                {
                    chart.Add(new Entity.ServiceWorkLoadChartByStyleID() { StyleID = 2, StyleName = "投诉" });
                }
                // The same padding is applied for StyleID 3.
                Entity.ServiceWorkLoadChartByStyleID item3 = chart.Find(item => item.StyleID == 3);
                if (item3 == null)
                {
                    chart.Add(new Entity.ServiceWorkLoadChartByStyleID() { StyleID = 3, StyleName = "咨询" });
                }
                // The same padding is applied for StyleID 4, which is the last fixed group.
                Entity.ServiceWorkLoadChartByStyleID item4 = chart.Find(item => item.StyleID == 4);
                if (item4 == null)
                {
                    chart.Add(new Entity.ServiceWorkLoadChartByStyleID() { StyleID = 4, StyleName = "服务" });
                }
            }
            // Rows returned by the procedure are left as they were. Only missing groups are added,
            // in the order 1 to 4 of the checks above.
            return chart;
        }

        /// <summary>
        /// 服务工作量统计(按楼盘-来显示)
        /// </summary>
        /// <param name="TimeType">统计类型</param>
        /// <param name="StartDate">开始日期</param>
        /// <param name="FinishDate">结束日期</param>
        /// <param name="AreaType">区域类型</param>
        /// <param name="AreaID">区域ID</param>
        /// <param name="ServiceKind">服务种类</param>
        /// <param name="HouseID">楼盘ID</param>
        /// <returns></returns>
        public NSList<Entity.ServiceWorkLoadByHouse> ServicesWorkLoadByHouse(int TimeType, DateTime StartDate, DateTime FinishDate, int AreaType, long AreaID, int ServiceKind, string StyleID, string id, Int64 HouseID)
        {
            // Unlike the chart method, this one also sends StyleID as a VarChar(20) string. The id
            // argument is not sent to the procedure; it only controls the parent tagging below.
            ParameterList pars = new ParameterList();
            pars.addParameter("@TimeType", SqlDbType.Int, 4, TimeType);
            pars.addParameter("@StartDate", SqlDbType.VarChar, 20, DateTimeExtend.ToDateTimeString(StartDate));
            pars.addParameter("@FinishDate", SqlDbType.VarChar, 20, DateTimeExtend.ToDateTimeString(FinishDate));
            pars.addParameter("@AreaType", SqlDbType.Int, 4, AreaType);
            pars.addParameter("@AreaID", SqlDbType.BigInt, 8, AreaID);
            pars.addParameter("@ServiceKind", SqlDbType.Int, 4, ServiceKind);
            pars.addParameter("@StyleID", SqlDbType.VarChar, 20, StyleID);
            pars.addParameter("@HouseID", SqlDbType.BigInt, 8, HouseID);

            DataTable dt = new DataTable();
            // Services_WorkLoad_ReportbyHouse yields one entity per house row of the report.
            DataSource.RunProc("Services_WorkLoad_ReportbyHouse", pars, dt);
            NSList<Entity.ServiceWorkLoadByHouse> houses = new NSList<Entity.ServiceWorkLoadByHouse>(dt);
            //easyui专用
            if (!String.IsNullOrEmpty(id))
            {
                // The parent key is the area type and area ID joined by an underscore. For
                // example, AreaType 2 and AreaID 15 give "2_15". When id is null or empty no row
                // is touched, and ParentUniqueID keeps whatever the mapping gave it.
                String FatherID = AreaType + "_" + AreaID;
                foreach (var house in houses)
                {
                    // Every house row gets the same parent key, so all of them attach under the
                    // one area node that was expanded.
                    house.ParentUniqueID = FatherID;
                }
            }
            // The list is returned whether or not the rows were tagged.
            return houses;
        }

        /// <summary>
        /// 服务工作量统计(按服务类型-来显示)
        /// </summary>
        /// <param name="TimeType">统计类型</param>
        /// <param name="StartDate">开始日期</param>
        /// <param name="FinishDate">结束日期</param>
        /// <param name="AreaType">区域类型</param>
        /// <param name="AreaID">区域ID</param>
        /// <param name="ServiceKind">服务种类</param>
        /// <param name="HouseID">楼盘ID</param>
        /// <returns></returns>
        public NSList<Entity.ServiceWorkLoadByServiceTypeID> ServicesWorkLoadByServiceTypeID(int TimeType, DateTime StartDate, DateTime FinishDate, int AreaType, long AreaID, int ServiceKind, String StyleID, String id, Int64 HouseID)
        {
            // This uses the same parameters as the by-house report, plus @FatherID. Here id is
            // passed straight to the procedure as VarChar(20) without any conversion.
            ParameterList pars = new ParameterList();
            pars.addParameter("@TimeType", SqlDbType.Int, 4, TimeType);
            pars.addParameter("@StartDate", SqlDbType.VarChar, 20, DateTimeExtend.ToDateTimeString(StartDate));
            pars.addParameter("@FinishDate", SqlDbType.VarChar, 20, DateTimeExtend.ToDateTimeString(FinishDate));
            pars.addParameter("@AreaType", SqlDbType.Int, 4, AreaType);
            pars.addParameter("@AreaID", SqlDbType.BigInt, 8, AreaID);
            pars.addParameter("@ServiceKind", SqlDbType.Int, 4, ServiceKind);
            pars.addParameter("@StyleID", SqlDbType.VarChar, 20, StyleID);
            pars.addParameter("@HouseID", SqlDbType.BigInt, 8, HouseID);
            pars.addParameter("@FatherID", SqlDbType.VarChar, 20, id);

            DataTable dt = new DataTable();
            DataSource.RunProc("Services_WorkLoad_ReportbyServiceTypeID", pars, dt);
            // Service-type rows are built from the procedure's result set in the same way as the
            // house rows.
            NSList<Entity.ServiceWorkLoadByServiceTypeID> types = new NSList<Entity.ServiceWorkLoadByServiceTypeID>(dt);

            // Here the parent key is id itself, not a type_area composite. A service-type row
            // therefore nests directly under the node whose key the caller passed in.
            if (!String.IsNullOrEmpty(id))
            {
                foreach (var type in types)
                {
                    // Every row gets the same parent key. With an empty id, ParentUniqueID is left
                    // as the mapping set it.
                    type.ParentUniqueID = id;
                }
            }
            return types;
        }

        /// <summary>
        /// 服务工作量统计(按部门显示)
        /// </summary>
        /// <param name="TimeType">统计类型</param>
        /// <param name="StartDate">开始日期</param>
        /// <param name="FinishDate">结束日期</param>
        /// <param name="AreaType">区域类型</param>
        /// <param name="AreaID">区域ID</param>
        /// <param name="ServiceKind">服务种类</param>
        /// <param name="StyleID">服务分类标识</param>
        /// <returns></returns>
        public NSList<Entity.ServiceWorkLoadByDepartment> ServicesWorkLoadByDepartment(int TimeType, DateTime StartDate, DateTime FinishDate, int AreaType, int AreaID, int ServiceKind, String StyleID)
        {
            // The department report takes no HouseID or id, and AreaID arrives as an int and is
            // sent as Int.
            ParameterList pars = new ParameterList();
            pars.addParameter("@TimeType", SqlDbType.Int, 4, TimeType);
            pars.addParameter("@StartDate", SqlDbType.VarChar, 20, DateTimeExtend.ToDateTimeString(StartDate));
            pars.addParameter("@FinishDate", SqlDbType.VarChar, 20, DateTimeExtend.ToDateTimeString(FinishDate));
            pars.addParameter("@AreaType", SqlDbType.Int, 4, AreaType);
            pars.addParameter("@AreaID", SqlDbType.Int, 4, AreaID);
            pars.addParameter("@ServiceKind", SqlDbType.Int, 4, ServiceKind);
            pars.addParameter("@StyleID", SqlDbType.VarChar, 20, StyleID);

            DataTable dt = new DataTable();
            // The rows are returned as the procedure produced them, with no padding or parent
            // tagging.
            DataSource.RunProc("Services_WorkLoad_ReportbyDepartment", pars, dt);
            NSList<Entity.ServiceWorkLoadByDepartment> departments = new NSList<Entity.ServiceWorkLoadByDepartment>(dt);
            return departments;
        }
        #endregion

        #region 满意率统计
        /// <summary>
        /// 满意率统计(按楼盘显示)
        /// </summary>
        /// <param name="TimeType">统计类型</param>
        /// <param name="StartDate">开始日期</param>
        /// <param name="FinishDate">结束日期</param>
        /// <param name="AreaType">区域类型</param>
        /// <param name="AreaID">区域ID</param>
        /// <param name="ServiceKind">服务种类</param>
        /// <param name="StyleID">服务分类标识</param>
        /// <param name="id">前页链接值</param>
        /// <returns></returns>
        public NSList<Entity.ServiceSatisfactionByHouse> ServiceSatisfactionByHouse(int TimeType, DateTime StartDate, DateTime FinishDate, int AreaType, int AreaID, int ServiceKind, String StyleID, String id)
        {
            // This sends the same seven filters as the department report, but to the satisfaction
            // procedure for houses.
            ParameterList pars = new ParameterList();
            pars.addParameter("@TimeType", SqlDbType.Int, 4, TimeType);
            pars.addParameter("@StartDate", SqlDbType.VarChar, 20, DateTimeExtend.ToDateTimeString(StartDate));
            pars.addParameter("@FinishDate", SqlDbType.VarChar, 20, DateTimeExtend.ToDateTimeString(FinishDate));
            pars.addParameter("@AreaType", SqlDbType.Int, 4, AreaType);
            pars.addParameter("@AreaID", SqlDbType.Int, 4, AreaID);
            pars.addParameter("@ServiceKind", SqlDbType.Int, 4, ServiceKind);
            pars.addParameter("@StyleID", SqlDbType.VarChar, 20, StyleID);

            DataTable dt = new DataTable();
            DataSource.RunProc("Services_Satisfaction_ReportbyHouse", pars, dt);
            NSList<Entity.ServiceSatisfactionByHouse> houses = new NSList<Entity.ServiceSatisfactionByHouse>(dt);

            // Tagging needs both a non-empty id and a positive AreaID. For example, id "x" with
            // AreaID 0 leaves ParentUniqueID untouched, while AreaType 1 with AreaID 8 gives every
            // row the key "1_8".
            if (!String.IsNullOrEmpty(id) && AreaID > 0)
            {
                String FatherID = AreaType + "_" + AreaID;
                foreach (var house in houses)
                {
                    house.ParentUniqueID = FatherID;
                }
            }
            return houses;
        }

        /// <summary>
        /// 满意率统计(按服务类型显示)
        /// </summary>
        /// <param name="TimeType">统计类型</param>
        /// <param name="StartDate">开始日期</param>
        /// <param name="FinishDate">结束日期</param>
        /// <param name="AreaType">区域类型</param>
        /// <param name="AreaID">区域ID</param>
        /// <param name="ServiceKind">服务种类</param>
        /// <param name="StyleID">服务分类标识</param>
        /// <param name="id">前页链接值</param>
        /// <returns></returns>
        public NSList<Entity.ServiceSatisfactionByServiceTypeID> ServicesSatisfactionByServiceTypeID(int TimeType, DateTime StartDate, DateTime FinishDate, int AreaType, int AreaID, int ServiceKind, String StyleID, String id)
        {
            // The filters match the satisfaction-by-house report. Only the procedure and the way
            // rows are tagged differ.
            ParameterList pars = new ParameterList();
            pars.addParameter("@TimeType", SqlDbType.Int, 4, TimeType);
            pars.addParameter("@StartDate", SqlDbType.VarChar, 20, DateTimeExtend.ToDateTimeString(StartDate));
            pars.addParameter("@FinishDate", SqlDbType.VarChar, 20, DateTimeExtend.ToDateTimeString(FinishDate));
            pars.addParameter("@AreaType", SqlDbType.Int, 4, AreaType);
            pars.addParameter("@AreaID", SqlDbType.Int, 4, AreaID);
            pars.addParameter("@ServiceKind", SqlDbType.Int, 4, ServiceKind);
            pars.addParameter("@StyleID", SqlDbType.VarChar, 20, StyleID);

            DataTable dt = new DataTable();
            DataSource.RunProc("Services_Satisfaction_ReportbyServiceTypeID", pars, dt);
            NSList<Entity.ServiceSatisfactionByServiceTypeID> servicetypes = new NSList<Entity.ServiceSatisfactionByServiceTypeID>(dt);

            // As in the workload report by service type, the caller's id becomes the parent key of
            // every row. An empty id skips the tagging.
            if (!String.IsNullOrEmpty(id))
            {
                foreach (var type in servicetypes)
                {
                    type.ParentUniqueID = id;
                }
            }

            return servicetypes;
        }

        /// <summary>
        /// 满意率统计(按饼状图显示)
        /// </summary>
        /// <param name="TimeType">统计类型</param>
        /// <param name="StartDate">开始日期</param>
        /// <param name="FinishDate">结束日期</param>
        /// <param name="AreaType">区域类型</param>
        /// <param name="AreaID">区域ID</param>
        /// <param name="ServiceKind">服务种类</param>
        /// <param name="StyleID">服务分类标识</param>
        /// <returns></returns>
        public NSList<Entity.SerivceSatisfactionPie> ServicesSatisfactionPie(int TimeType, DateTime StartDate, DateTime FinishDate, int AreaType, int AreaID, int ServiceKind, String StyleID)
        {
            // This uses the same seven filters as the satisfaction reports. The pie rows are
            // returned directly with no changes.
            ParameterList pars = new ParameterList();
            pars.addParameter("@TimeType", SqlDbType.Int, 4, TimeType);
            pars.addParameter("@StartDate", SqlDbType.VarChar, 20, DateTimeExtend.ToDateTimeString(StartDate));
            pars.addParameter("@FinishDate", SqlDbType.VarChar, 20, DateTimeExtend.ToDateTimeString(FinishDate));
            pars.addParameter("@AreaType", SqlDbType.Int, 4, AreaType);
            pars.addParameter("@AreaID", SqlDbType.Int, 4, AreaID);
            pars.addParameter("@ServiceKind", SqlDbType.Int, 4, ServiceKind);
            pars.addParameter("@StyleID", SqlDbType.VarChar, 20, StyleID);

            DataTable dt = new DataTable();
            // Services_SatisfactionPie gives the slices of the overall satisfaction pie.
            DataSource.RunProc("Services_SatisfactionPie", pars, dt);
            NSList<Entity.SerivceSatisfactionPie> pies = new NSList<Entity.SerivceSatisfactionPie>(dt);

            return pies;
        }

        /// <summary>
        /// 满意率统计(按饼状图显示_满意原因)
        /// </summary>
        /// <param name="TimeType">统计类型</param>
        /// <param name="StartDate">开始日期</param>
        /// <param name="FinishDate">结束日期</param>
        /// <param name="AreaType">区域类型</param>
        /// <param name="AreaID">区域ID</param>
        /// <param name="ServiceKind">服务种类</param>
        /// <param name="StyleID">服务分类标识</param>
        /// <returns></returns>
        public NSList<Entity.SerivceSatisfactionReasonPie> ServicesSatisfactionReasonPie(int TimeType, DateTime StartDate, DateTime FinishDate, int AreaType, int AreaID, int ServiceKind, String StyleID)
        {
            // This is the same filter set, sent to the procedure that breaks satisfaction down by
            // reason.
            ParameterList pars = new ParameterList();
            pars.addParameter("@TimeType", SqlDbType.Int, 4, TimeType);
            pars.addParameter("@StartDate", SqlDbType.VarChar, 20, DateTimeExtend.ToDateTimeString(StartDate));
            pars.addParameter("@FinishDate", SqlDbType.VarChar, 20, DateTimeExtend.ToDateTimeString(FinishDate));
            pars.addParameter("@AreaType", SqlDbType.Int, 4, AreaType);
            pars.addParameter("@AreaID", SqlDbType.Int, 4, AreaID);
            pars.addParameter("@ServiceKind", SqlDbType.Int, 4, ServiceKind);
            pars.addParameter("@StyleID", SqlDbType.VarChar, 20, StyleID);
            DataTable dt = new DataTable();
            // The rows become SerivceSatisfactionReasonPie entities without any change after the
            // call.
            DataSource.RunProc("Services_SatisfactionReasonPie", pars, dt);
            NSList<Entity.SerivceSatisfactionReasonPie> pies = new NSList<Entity.SerivceSatisfactionReasonPie>(dt);

            return pies;
        }
        #endregion

        #region 服务效率及时间统计
        /// <summary>
        /// 服务类型统计饼图
        /// </summary>
        /// <param name="TimeType">时间类型（年月周）</param>
        /// <param name="StartDate">开始时间</param>
        /// <param name="FinishDate">结束时间</param>
        /// <param name="AreaType">区域类型（公司、行政区、街道）</param>
        /// <param name="AreaID">区域类型ID（公司、行政区、街道）</param>
        /// <param name="ServiceKind">服务类型（2投诉，1维修，3咨询）</param>
        /// <param name="StyleID">服务类型（2投诉，1维修，3咨询）</param>
        /// <param name="TypeID">服务类型（2投诉，1维修，3咨询）</param>
        /// <returns></returns>
        public NSList<Entity.ServiceEfficiency> ServicesEfficiencyPie(int TimeType, DateTime StartDate, DateTime FinishDate, int AreaType, int AreaID, int ServiceKind, String StyleID, int TypeID)
        {
            // Besides the shared filters, this sends TypeID as an Int, so the procedure can narrow
            // the result by that value as well as by StyleID.
            ParameterList pars = new ParameterList();
            pars.addParameter("@TimeType", SqlDbType.Int, 4, TimeType);
            pars.addParameter("@StartDate", SqlDbType.VarChar, 20, DateTimeExtend.ToDateTimeString(StartDate));
            pars.addParameter("@FinishDate", SqlDbType.VarChar, 20, DateTimeExtend.ToDateTimeString(FinishDate));
            pars.addParameter("@AreaType", SqlDbType.Int, 4, AreaType);
            pars.addParameter("@AreaID", SqlDbType.Int, 4, AreaID);
            pars.addParameter("@ServiceKind", SqlDbType.Int, 4, ServiceKind);
            pars.addParameter("@StyleID", SqlDbType.VarChar, 20, StyleID);
            pars.addParameter("@TypeID", SqlDbType.Int, 4, TypeID);
            DataTable dt = new DataTable();
            // Services_Efficiency fills the table that becomes the efficiency pie.
            DataSource.RunProc("Services_Efficiency", pars, dt);
            NSList<Entity.ServiceEfficiency> pies = new NSList<Entity.ServiceEfficiency>(dt);

            return pies;
        }

        /// <summary>
        /// 服务时间统计饼图
        /// </summary>
        /// <param name="TimeType">时间类型（年月周）</param>
        /// <param name="StartDate">开始时间</param>
        /// <param name="FinishDate">结束时间</param>
        /// <param name="AreaType">区域类型（公司、行政区、街道）</param>
        /// <param name="AreaID">区域类型ID（公司、行政区、街道）</param>
        /// <param name="ServiceKind">服务类型（2投诉，1维修，3咨询）</param>
        /// <param name="StyleID">服务类型（2投诉，1维修，3咨询）</param>
        /// <param name="TypeID">服务类型（2投诉，1维修，3咨询）</param>
        /// <returns></returns>
        public NSList<Entity.ServiceTimeUse> ServicesTimeUse(int TimeType, DateTime StartDate, DateTime FinishDate, int AreaType, int AreaID, int ServiceKind, String StyleID, int TypeID)
        {
            // This sends exactly the same parameter list as ServicesEfficiencyPie, but to
            // Services_TimeUse. Only the procedure and the entity type differ.
            ParameterList pars = new ParameterList();
            pars.addParameter("@TimeType", SqlDbType.Int, 4, TimeType);
            pars.addParameter("@StartDate", SqlDbType.VarChar, 20, DateTimeExtend.ToDateTimeString(StartDate));
            pars.addParameter("@FinishDate", SqlDbType.VarChar, 20, DateTimeExtend.ToDateTimeString(FinishDate));
            pars.addParameter("@AreaType", SqlDbType.Int, 4, AreaType);
            pars.addParameter("@AreaID", SqlDbType.Int, 4, AreaID);
            pars.addParameter("@ServiceKind", SqlDbType.Int, 4, ServiceKind);
            pars.addParameter("@StyleID", SqlDbType.VarChar, 20, StyleID);
            pars.addParameter("@TypeID", SqlDbType.Int, 4, TypeID);
            DataTable dt = new DataTable();
            DataSource.RunProc("Services_TimeUse", pars, dt);
            NSList<Entity.ServiceTimeUse> pies = new NSList<Entity.ServiceTimeUse>(dt);

            return pies;
        }
        #endregion


        /// <summary>
        /// 增加工程项目报修
        /// </summary>
        /// <param name="PrecinctID"></param>
        /// <param name="ContactPhone"></param>
        /// <param name="ContactAddress"></param>
        /// <param name="Title"></param>
        /// <param name="Content"></param>
        /// <param name="AppointDate"></param>
        /// <param name="ExpectedDate"></param>
        /// <param name="ReceptionDate"></param>
        /// <param name="ReceptionUserID"></param>
        /// <param name="CreateDate"></param>
        /// <param name="CreateUserID"></param>
        /// <param name="WyglEquipID"></param>
        /// <param name="Sources"></param>
        /// <returns></returns>
        public long addProjectService(long PrecinctID, string ContactPhone, string ContactAddress, string Title, string Content, DateTime AppointDate, DateTime ExpectedDate, DateTime ReceptionDate, int ReceptionUserID, DateTime CreateDate, int CreateUserID,long WyglEquipID, string Sources,int FlowID)
        {
            // sql gathers the whole batch as one string. ServiceTypeID and ServiceLevelID stay 0
            // unless the lookups below find values.
            string sql = string.Empty;
            int ServiceTypeID = 0;
            long ServiceLevelID = 0;

            // The stored parameter is converted with CNullToInt. Only the value 1 keeps the
            // WyglEquipID the caller passed; any other value clears it to 0 before anything uses
            // it.
            int GetWyglEquipID = PublicFuction.CNullToInt(new SystemParamValue().getParamValue("60203006", "7"));//从参数获取工程设备标记报修是否启用

            if (GetWyglEquipID != 1)
                WyglEquipID = 0;

            // 增加项目服务类型及服务等级的设置,服务类型为-项目服务,服务等级为-境外报修

            //1.获取项目服务类型
            DataTable dt1 = new ServiceLib.Mobile.Service().GetProjectServiceTypeID();

            if (dt1.Rows.Count > 0)
            {
                ServiceTypeID = PublicFuction.CNullToInt(dt1.Rows[0]["ServiceTypeID"]);

                // The level lookup runs only when no equipment ID is left. With an equipment ID,
                // ServiceLevelID stays 0 and is written as 0.
                if (WyglEquipID == 0) //临时报修
                {
                    //2.获取服务等级 -境外报修
                    ServiceLevelID = new ServiceLib.Mobile.Service().GetProjectServiceLevelID();
                }
            }
            //3:获取工程 响应时限
            ServiceLevel Sl = new ServiceLevel();

            // This filters service levels to StyleID 'W' and reads ConsentDay from the first
            // matching row. With no row, Level stays empty and converts to 0.
            DataTable eng_slevel = Sl.query(" and a.StyleID='W' ");

            string Level = "";
            if (eng_slevel.Rows.Count > 0)
            {
                Level = PublicFuction.CNullToStr(eng_slevel.Rows[0]["ConsentDay"]);
            }
          
            // ConsentDay is read as a whole number of days. For example, 3 makes eng_hours the
            // reception time plus 3 days, formatted "yyyy-MM-dd HH:mm:ss". A value of 0, or one
            // that is not numeric, leaves eng_hours empty, so @FinishiDate is set to null in the
            // batch.
            int engineer_Alert = PublicFuction.CNullToInt(Level);//工程响应时限
            string eng_hours = string.Empty;

            if (engineer_Alert != 0)
            { 
                eng_hours = ReceptionDate.AddDays(engineer_Alert).ToString("yyyy-MM-dd HH:mm:ss");
            }

            // This check runs before any SQL is sent, so a zero FlowID writes nothing.
            if (FlowID == 0)
                throw new Exception(string.Format("事务创建失败！\n详细错误：{0}", "未设置正确的工程报修流程"));


            // The batch opens a transaction and sets the flow and finish-date variables.
            // Services_GetServiceID returns a prefix in @ServiceID, a counter in @id and a width
            // in @ServiceIDLen. The loop raises @id until the prefix plus right(1000000+@id,
            // width) is not yet in SR_Services. For example, a prefix X, counter 42 and width 4
            // give 1000042, whose right 4 digits are 0042, so the number is X0042. @flag becomes
            // '1,2' only when both the system parameter check and the 'W' style check on the
            // service type succeed, and it is stored in TreatmentTimeOut. The insert writes fixed
            // literal values for CustomerID, CustomerTypeID, HouseType and ServiceState. It stores
            // the equipment ID in both WyglEquipID and EquipID, and the level from above in
            // ServiceLevel.
            sql += @" declare @ServiceID varchar(50),@FinishiDate datetime,@TempServiceID varchar(50),@PrecinctName varchar(100),@year VarChar(2),@month VarChar(4),@day varchar(2),@id int,@ServiceIDLen int,@format varchar(500),@Source int,@FlowID bigint,@CodeRegular varchar(500),@IsOK int 
 BEGIN TRANSACTION 
 select @year='',@month='',@day='', @ServiceID='',@FlowID=" + FlowID + ",@CodeRegular='',@IsOK=0,@FinishiDate=" + (!String.IsNullOrWhiteSpace(eng_hours) ? "convert(datetime,'" + eng_hours + "')" : "null") + @" 
Select @Source=(Case When TypeID=2 Then 1 Else 2 End )  From System_Department Where DepartmentID IN(Select DepartmentID From System_Users Where UserID=" + CreateUserID + ") " +
                     @"
 Exec Services_GetServiceID @PrecinctID=" + PrecinctID + @",@FlowID=@FlowID,@id=@id output,@ServiceID=@ServiceID output,@ServiceIDLen=@ServiceIDLen output 
  While(@IsOK IN(0)) 
  Begin 
 IF Exists(Select 1 From SR_Services  with(nolock)   Where ServicesID=(@ServiceID + right(convert(varchar(20),1000000+@id),@ServiceIDLen) )) 
  Begin 
         Set @id=IsNull(@id,0)+1 
End 
Else 
Begin
     Set @IsOK=1 
End
 End 
 select @TempServiceID=@ServiceID 
 select @ServiceID=@ServiceID + right(convert(varchar(20),1000000+@id),@ServiceIDLen) 
declare @flag varchar(20) =''  
IF EXISTS(SELECT 1 FROM System_ParamValue WHERE ParamTypeID='60200016' AND ParamValueID=6 and ParamValue='2') AND  
 EXISTS(SELECT 1 FROM	 SR_ServiceType c  where c.ServiceTypeID ='" + ServiceTypeID + "' and  C.StyleID='W' ) " +
                     @"
begin  
 select @flag='1,2' 
 End 
 insert into SR_Services(ServicesID,PrecinctID,CustomerID,CustomerTypeID,HouseType,ContactPhone,ContactAddress,CustomerRoomName,ServiceTypeID,Title,Content,AppointDate, 
 ExpectedDate,ReceptionDate,ReceptionUserID,CreateDate,CreateUserID,FlowID,LastTime,FinishDate,ServiceState,WyglEquipID,EquipID,Sources,TreatmentTimeOut,ServiceLevel) 
 values(@ServiceID,'" + PrecinctID + "',0,5,1,@ContactPhone,@ContactAddress,@ContactAddress,'" + ServiceTypeID + "',@Title,@Content,'" +
                        PublicFuction.CNullToDate(AppointDate) + "','" + PublicFuction.CNullToDate(ExpectedDate) + "','" + PublicFuction.CNullToDate(ReceptionDate) + "','" + ReceptionUserID + "','" +
                        PublicFuction.CNullToDate(CreateDate, "yyyy-MM-dd HH:mm:ss") + "','" + CreateUserID + "','" + FlowID +
                        "',GetDate(),@FinishiDate,0," + WyglEquipID + "," + WyglEquipID + ",@Sources,@flag," + ServiceLevelID + @") 
	IF @@Error  !=0  
	BEGIN 
	ROLLBACK TRANSACTION 
	END ";
            // SCOPE_IDENTITY gives the ID of the row just inserted. If more than one row now
            // carries the chosen number, which can happen when another insert took it between the
            // check and the insert, @id is raised and @IsOK is reset to 0. That row is then
            // renumbered with the next counter value that is not duplicated. The batch then
            // selects @SID as its result row and commits.
            sql += @"Declare @SID bigint 
 Select @SID=SCOPE_IDENTITY() 
 While Exists(Select 1 From ( Select Count(*) C From SR_Services with(nolock)   Where ServicesID=(@TempServiceID+ right(convert(varchar(20),1000000+@id),@ServiceIDLen)) ) G Where G.C>1 ) 
   Begin 
         Select @id=IsNull(@id,0)+1,@IsOK=0 
 End 
IF(@IsOK=0) 
Begin 
  Update SR_Services Set ServicesID=(@TempServiceID+ right(convert(varchar(20),1000000+@id),@ServiceIDLen)) Where ID=@SID 
End 
Select @SID As ID 
 COMMIT TRANSACTION 
 SET NOCOUNT OFF 
";

            // The free-text fields are sent as parameters rather than spliced into the batch. A
            // null value becomes an empty string.
            BelleRia.Base.ParameterList pars = new BelleRia.Base.ParameterList();
            pars.addParameter("@ContactPhone", SqlDbType.VarChar, 8000, ContactPhone ?? "");
            pars.addParameter("@ContactAddress", SqlDbType.VarChar, 8000, ContactAddress ?? "");
            pars.addParameter("@Title", SqlDbType.VarChar, 8000, Title ?? "");
            pars.addParameter("@Content", SqlDbType.VarChar, 8000, Content ?? "");
            pars.addParameter("@Sources", SqlDbType.VarChar, 50, Sources ?? "");

            DataTable dt = new DataTable();
            // Query runs the whole batch at once. The selected @SID comes back as the only row of
            // dt.
            BelleRia.Base.ReturnCode rtc = BelleRia.DataSource.Query(sql, pars, dt);

            // A negative code turns the data layer's Summary into an exception, so callers never
            // receive an error code from this method.
            if (rtc.Code < 0)
            {
                throw new Exception(string.Format("事务创建失败！\n详细错误：{0}", rtc.Summary));
            }

            if (dt != null && dt.Rows.Count > 0)
            {
                // The first cell is the new SR_Services row ID selected at the end of the batch.
                // The method returns -1 when the batch produced no row.
                return PublicFuction.CNullToInt64(dt.Rows[0][0]);
            }
            else
            {
                return -1;
            }
        }


        /// <summary>
        ///  工程 - 提交式样书
        /// </summary>
        /// <param name="ServiceIDs"></param>
        /// <param name="Remark"></param>
        /// <param name="CreateUserID"></param>
        /// <param name="CreateTime"></param>
        /// <param name="Number"></param>
        /// <returns></returns>
        public BelleRia.Base.ReturnCode Inspect(string ServiceIDs, string Remark, Int64 CreateUserID, System.DateTime CreateTime, int Number)
        {
            // One inspection record stores the raw comma-separated list of service IDs as it was
            // given. The methods below read that list back to find the services it covers.
            String sql = @"insert into  SR_Service_Inspect (ServiceIDs,Number,Remark,CreateUserID,CreateTime) 
values (@ServiceIDs,@Number,@Remark,@CreateUserID,@CreateTime) ";

            BelleRia.Base.ParameterList p = new BelleRia.Base.ParameterList();
            p.addParameter("@CreateUserID", System.Data.SqlDbType.BigInt, 0, CreateUserID);
            p.addParameter("@ServiceIDs", System.Data.SqlDbType.VarChar, 8000, ServiceIDs);
            p.addParameter("@Number", System.Data.SqlDbType.Int, 0, Number);
            p.addParameter("@Remark", System.Data.SqlDbType.VarChar, 1000, Remark);
            // CreateTime is sent as a VarChar(20) string made by ToSqlDateTime, not as a datetime
            // parameter.
            p.addParameter("@CreateTime", System.Data.SqlDbType.VarChar, 20, DateTimeExtend.ToSqlDateTime(CreateTime));

            // Only a positive return code leads to marking the services accepted. The insert and
            // the acceptance update run as two separate Execute calls.
            BelleRia.Base.ReturnCode rs = BelleRia.DataSource.Execute(sql, p);
            if (rs.Code > 0)
            {
                //更新工程验收状态
                UpdateInspect(ServiceIDs);
            }
            // The caller gets the insert's ReturnCode, whatever the later update did.
            return rs;
        }


        /// <summary>
        /// Sets IsAcceptance to 1 on every SR_Services row whose ID appears in the list. ToIdList
        /// reduces the list to numeric IDs first. If none of them parse, the clause becomes "in
        /// (0)".
        /// </summary>
        public void UpdateInspect(String ServiceIDs)
        {
            String sql = @"update  SR_Services set  IsAcceptance=1 where id in ("+ToIdList(ServiceIDs)+")";
            // No parameters are passed because the IDs are already in the SQL text. The ReturnCode
            // of this update is not returned to anyone.
            BelleRia.DataSource.Execute(sql, null);

        }

        /// <summary>
        ///  查询所有式样书
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="txtBeginDate"></param>
        /// <param name="txtEndDate"></param>
        /// <returns></returns>
        public DataTable GetServiceInspect(string userName, string txtBeginDate, string txtEndDate)
        {
            DataTable dt = new DataTable();
            String sqlTemp = "";
            // "where 1=1" lets each optional filter below be appended as an "and ..." fragment
            // without checking whether it is the first one.
            String sql = @"select s.ID,s.Number ,s.Remark,s.CreateTime, u.UserName  from   SR_Service_Inspect s   WITH(NOLOCK) left join System_Users u   WITH(NOLOCK) on s.CreateUserID=u.UserID where 1=1 ";

            BelleRia.Base.ParameterList pars = new BelleRia.Base.ParameterList();
            // For each filter, "-1" means no filter. A null argument is not "-1", so its filter is
            // still added with an empty value. A null userName therefore becomes like '%%', which
            // matches every user name that is not null.
            if (userName != "-1")
            {
                sqlTemp = sqlTemp + "and u.UserName like  '%' + @UserName + '%' ";
                pars.addParameter("@UserName", SqlDbType.VarChar, 8000, userName ?? "");
            }
            if (txtBeginDate != "-1")
            {
                // Style 120 cut to 10 characters gives a year-month-day text, and the comparison
                // is between strings. The inputs therefore need the same zero-padded
                // year-month-day form for string order to match date order.
                sqlTemp = sqlTemp + "and Convert(varchar(10),s.CreateTime,120) >=@BeginDate ";
                pars.addParameter("@BeginDate", SqlDbType.VarChar, 8000, txtBeginDate ?? "");
            }
            if (txtEndDate != "-1")
            {
                sqlTemp = sqlTemp + "and Convert(varchar(10),s.CreateTime,120) <=@EndDate ";
                pars.addParameter("@EndDate", SqlDbType.VarChar, 8000, txtEndDate ?? "");
            }

            // The ordering is appended after all the optional filters, so it stays at the end of
            // the statement.
            sqlTemp += " order by  s.CreateTime desc ";

            sql += sqlTemp;
            BelleRia.DataSource.Query(sql, pars, dt);
            return dt;
        }

        /// <summary>
        /// 获取式样书，关联的服务单
        /// </summary>
        /// <param name="inspectID"></param>
        /// <returns></returns>
        public DataTable GetProjectInspect(string inspectID)
        {
            DataTable dt = new DataTable();
            // The service list is read from the inspection record. An unknown inspection gives
            // "0", which selects no service unless a row has ID 0.
            string ServiceIDs= getServiceIDs(inspectID);
            // The inner join to Wygl_Equip_Equip leaves out services without a matching equipment
            // row. AcceptanceResult checks ServiceState 11 first. For any other state it shows the
            // pass text only when IsAcceptance is 1 and ServiceState is 3, and the fail text in
            // every remaining case.
            String sql = @"select s.ID,s.Title,s.ServicesID,s.ReceptionDate,u.UserName,s.ContactPhone,s.AccomplishTime, s.MaterialsAmount,   ee.EquipID as EquipNo,ee.EquipName,ee.Location,ee.DoupCompanyName,ee.QualityDate,  case when s.ServiceState=11 then '未验收' when s.IsAcceptance=1 and s.ServiceState=3 then '合格'  else '不合格' end as AcceptanceResult  from SR_Services s   WITH(NOLOCK)  inner join Wygl_Equip_Equip ee   WITH(NOLOCK) on s.WyglEquipID=ee.ID  left join System_Users u   WITH(NOLOCK) on u.UserID=s.ReceptionUserID  where s.id  in  (" + ToIdList(ServiceIDs) + ") ";

            BelleRia.DataSource.Query(sql, null, dt);
            return dt;
        }


        /// <summary>
        /// 获取服务单ID
        /// </summary>
        /// <param name="inspectID"></param>
        /// <returns></returns>
        public string getServiceIDs(String inspectID)
        {
            DataTable dt = new DataTable();
            // The record is looked up by its ID, which is sent as a VarChar(50) parameter. Only
            // the stored list column is read.
            String sql = @"select ServiceIDs from SR_Service_Inspect   WITH(NOLOCK) where id=@InspectID";
            BelleRia.Base.ParameterList pars = new BelleRia.Base.ParameterList();
            pars.addParameter("@InspectID", SqlDbType.VarChar, 50, inspectID ?? "");
            BelleRia.DataSource.Query(sql, pars, dt);
            if (dt.Rows.Count>0)
            {
                return PublicFuction.CNullToStr(dt.Rows[0]["ServiceIDs"]);
            }
            // "0" is the fallback when no record matches. It passes through ToIdList unchanged, so
            // later IN clauses stay valid.
            return "0";
        }

        /// <summary>
        /// Finds another service of the same inspection that still has ServiceState 11, skipping
        /// the one given in sid. It returns that service's ID as text, or "0" when none is left.
        /// </summary>
        public string NextProjectInspect(string inspectID, string sid)
        {
            DataTable dt = new DataTable();
            string ServiceIDs = getServiceIDs(inspectID);
            // Rows are sorted by AccomplishTime, newest first, so the most recently completed
            // service in state 11 is the one returned.
            String sql = @"select ID from SR_Services  WITH(NOLOCK)  where id  in  (" + ToIdList(ServiceIDs) + ") and  ServiceState=11 and id!=@SID order  by AccomplishTime desc ";
            BelleRia.Base.ParameterList pars = new BelleRia.Base.ParameterList();
            pars.addParameter("@SID", SqlDbType.VarChar, 50, sid ?? "");
            BelleRia.DataSource.Query(sql, pars, dt);
            if (dt.Rows.Count>0)
            {
                return PublicFuction.CNullToStr(dt.Rows[0]["ID"]);
            }
            // "0" signals that no other service of this inspection is in state 11.
            return "0";
        }

        /// <summary>
        /// 只保留逗号分隔的数字ID
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        internal static string ToIdList(string ids)
        {
            // Splits the input on commas and trims spaces and single quotes from each part. Each
            // part that parses as a long is re-rendered with ToString. For example, "
            // 12,'34',abc,,007" gives "12,34,7". A null or empty input, or one with no numeric
            // part, gives "0", so an IN clause built from the result is never empty.
            System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>();
            foreach (string part in (ids ?? "").Split(','))
            {
                long value;
                // long.TryParse accepts a leading sign, so "-5" is kept as -5. Parts too large for
                // a long are dropped like any other text that does not parse.
                if (long.TryParse(part.Trim().Trim('\''), out value))
                    list.Add(value.ToString());
            }
            return list.Count > 0 ? string.Join(",", list.ToArray()) : "0";
        }
    }
}
