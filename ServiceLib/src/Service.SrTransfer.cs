/*
 * Reads and closes service requests waiting for transfer. Lookups fetch a request with its room,
 * creator and precinct details, walk a room's house hierarchy upward, and read a service type,
 * while closing and the paged repair listing go through stored procedures. Each method builds its
 * own ParameterList and result container and runs one call through DataSource, so methods share no
 * state apart from the static fields at the end of the class.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using BelleRia;
using BelleRia.Base;
using BelleRia.Ado;
using System.Linq;

namespace ServiceLib
{
    /// <summary>
    /// Service Lib 的摘要说明
    /// </summary>
    public partial class Service : BusinessBase
    {

        #region 等待转移的服务请求
        /// <summary>
        /// Returns at most the matching request row. The left joins keep the request even when the
        /// room, creator, floor or precinct row is missing, leaving nulls in those columns, and an
        /// unknown ID gives an empty table.
        /// </summary>
        public DataTable GetSrTransferById(long Id)
        {
            DataTable Dt = new DataTable();
            ParameterList Parameters = new ParameterList();
            Parameters.addParameter("@ID", SqlDbType.BigInt, 8, Id);

            string sSQL = @"  select a.ServicesID,a.ContactName,a.ContactPhone,a.Content,c.UserName,c.MobilePhone, b.Resname,a.CustomerRoomID,a.ServiceLevel,d.BelongFloor,f.HouseName from SR_Services a with(nolock) left join CRM_HouseInfo b with(nolock) on a.CustomerRoomID=b.ID left join System_Users c with(nolock) on a.CreateUserID=c.UserID left join CRM_RoomInfo d with(nolock) on a.CustomerRoomID=d.HouseID left join CRM_HouseInfo f with(nolock) on a.precinctID=f.ID where a.ID=@ID";
            DataSource.Query(sSQL, Parameters, Dt);

            return Dt;
        }
        #endregion

        #region 根据客户房间ID获取向上递归的所有ID
        /// <summary>
        /// The recursive query starts at the row whose ID is id and repeatedly joins each row's
        /// ParentID to its parent's ID. The first row therefore describes the room itself and later
        /// rows its ancestors, ending when a ParentID has no matching row.
        /// </summary>
        public DataTable GetHouseInfoById(int id)
        {
            DataTable Dt = new DataTable();
            ParameterList Parameters = new ParameterList();
            Parameters.addParameter("@ID", SqlDbType.BigInt, 8, id);

            string sSQL = " ;with temp as ( select ParentID,ResName,ResKind from CRM_HouseInfo where ID=@ID union all select a.ParentID,a.ResName,a.ResKind  from CRM_HouseInfo a inner join temp on a.ID = temp.ParentID )select * from  temp";
            DataSource.Query(sSQL, Parameters, Dt);

            return Dt;
        }
        #endregion

        #region 服务产生移交单之后关闭服务请求
        /// <summary>
        /// 服务产生移交单之后关闭服务请求
        /// </summary>
        /// <param name="serviceId">要关闭的服务请求ID</param>
        /// <param name="serviceTypeName">服务请求类型名称</param>
        /// <returns></returns>
        public ReturnCode CloseSrTransfer(Int64 serviceId, string serviceTypeName)
        {
            DataTable Dt = new DataTable();
            ParameterList Parameters = new ParameterList();
            Parameters.addParameter("@ID", SqlDbType.BigInt, 8, serviceId);
            Parameters.addParameter("@serviceTypeName", SqlDbType.VarChar, 100, serviceTypeName);
            Parameters.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);

            // The closing work happens inside Services_TransferClose, which also receives the
            // current user's ID. Dt only collects whatever the procedure selects and is then
            // dropped, so the caller sees just the ReturnCode.
            return DataSource.RunProc("Services_TransferClose", Parameters, Dt);
        }
        #endregion

        #region 根据ID查询服务请求类型
        public DataTable GetServiceTypeById(int id)
        {
            DataTable Dt = new DataTable();
            ParameterList Parameters = new ParameterList();
            Parameters.addParameter("@ID", SqlDbType.BigInt, 8, id);

            string sSQL = " select * from  sr_servicetype where servicetypeid=@ID ";           
            DataSource.Query(sSQL, Parameters, Dt);

            return Dt;
        }
        #endregion

        #region 获取综合报修数据
        /// <summary>
        /// The procedure must return two result sets: the requested page of rows as table 0, and
        /// the total row count in the first cell of table 1, which fills totalCount. Condition and
        /// OrderBy are passed as text for the procedure to apply.
        /// </summary>
        public DataTable GetDCServiceByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            ParameterList Parameters = new ParameterList();
            Parameters.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            Parameters.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            Parameters.addParameter("@Condition", SqlDbType.NVarChar, 4000, condition);
            Parameters.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);

            DataSet Ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("SR_DCServiceByQuery", Parameters, Ds);

            totalCount = PublicFuction.CNullToInt(Ds.Tables[1].Rows[0][0]);

            return Ds.Tables[0];
        }
        #endregion

        /// <summary>
        /// Quoted, comma-separated codes shaped for a SQL IN list. Like the fields below it, it is
        /// static, so one value is shared by every instance in the process.
        /// </summary>
        private static string _StyleID = "'8','J','K','W'";  //可以响应的服务类别
        private static bool _IsShowAccomplishDate_Load = false;  //标记是否已取数 IsShowAccomplishDate
        private static bool _IsShowAccomplishDate = false;       //'完工时间'录入开关
        public static int _ShowMode = -1; //服务处理模式
        private static string _ServiceType = string.Empty; //取得请求类型

    }
}
