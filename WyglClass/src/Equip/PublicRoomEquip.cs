/*
 * Reads and writes public-facility records through stored procedures and a few direct SQL
 * statements. Most members are paged queries of one shape: they send page index, page size, a
 * condition string and an order-by string. The procedure returns the page rows as its first result
 * set and the total count in the first cell of the second. Delete and PublicRoomUpdateRent build
 * SQL text from ID lists that are first passed through SafeIdList, and QueryEquip reads the user
 * ID from the current HTTP session.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using BelleRia;
using BelleRia.Ado;
using BelleRia.Base;
using WyglClass;

namespace WyglClass.Equip
{
    /// <summary>
    /// 公共设施信息操作类
    /// </summary>
    public class PublicRoomEquip: BusinessBase
    {
        /// <summary>
        /// 初始化对像
        /// </summary>
        public PublicRoomEquip()
            : base("Wygl_Equip_PublicRoomEquip")
        {
        }

        #region "公共设施查询"

        /// <summary>
        /// 数据分页查询GridViewPublicRoomEquip
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <param name="condition"></param>
        /// <param name="orderby"></param>
        /// <param name="totalCount"></param>
        /// <returns></returns>
        public DataTable PublicRoomEquipGetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // currentPage is sent as @PageIndex, and the procedure decides whether counting starts
            // at 0 or 1. condition and orderby are passed as text for the procedure to apply and
            // are not checked or escaped here.
            ParameterList parms = new ParameterList();
            parms.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            parms.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            parms.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            parms.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            DataSet dsTemp = new DataSet();
            ReturnCode rtn = DataSource.RunProc("Wygl_Equip_PublicRoomEquipGetByQuery", parms, dsTemp);
            // Reads the total from row 0, column 0 of the second result set. If the procedure
            // returns fewer than two sets, or an empty second set, this line throws before any
            // page is returned.
            totalCount = PublicFuction.CNullToInt(dsTemp.Tables[1].Rows[0][0]);
            return dsTemp.Tables[0];
        }

        /// <summary>
        /// 数据分页查询GridRentList
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <param name="condition"></param>
        /// <param name="orderby"></param>
        /// <param name="totalCount"></param>
        /// <returns></returns>
        public DataTable GridRentList(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // Same paging contract as PublicRoomEquipGetByQuery, run against the
            // Wygl_Equip_PublicRoomRentList procedure.
            ParameterList parms = new ParameterList();
            parms.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            parms.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            parms.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            parms.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            DataSet dsTemp = new DataSet();
            ReturnCode rtn = DataSource.RunProc("Wygl_Equip_PublicRoomRentList", parms, dsTemp);
            totalCount = PublicFuction.CNullToInt(dsTemp.Tables[1].Rows[0][0]);
            return dsTemp.Tables[0];
        }

        /// <summary>
        /// 数据分页查询GridRentStateList
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <param name="condition"></param>
        /// <param name="orderby"></param>
        /// <param name="totalCount"></param>
        /// <returns></returns>
        public DataTable GridRentStateList(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // Rent-state list with the same parameters and two-result-set layout; its page columns
            // are whatever this procedure selects.
            ParameterList parms = new ParameterList();
            parms.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            parms.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            parms.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            parms.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            DataSet dsTemp = new DataSet();
            ReturnCode rtn = DataSource.RunProc("Wygl_Equip_PublicRoomRentStateList", parms, dsTemp);
            totalCount = PublicFuction.CNullToInt(dsTemp.Tables[1].Rows[0][0]);
            return dsTemp.Tables[0];
        }

        /// <summary>
        /// 数据分页查询公共设施设备到房间视图
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <param name="condition"></param>
        /// <param name="orderby"></param>
        /// <param name="totalCount">总记录数</param>
        /// <returns></returns>
        public DataTable PublicRoomEquipToRoomGetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // Paged view of facilities matched to rooms. Parameter handling and result reading
            // follow the other paged queries.
            ParameterList parms = new ParameterList();
            parms.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            parms.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            parms.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            parms.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            DataSet dsTemp = new DataSet();
            ReturnCode rtn = DataSource.RunProc("Wygl_Equip_PublicRoomEquipToRoomGetByQuery", parms, dsTemp);
            totalCount = PublicFuction.CNullToInt(dsTemp.Tables[1].Rows[0][0]);
            return dsTemp.Tables[0];
        }


        /// <summary>
        /// 数据分页查询公共设施预警
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <param name="condition"></param>
        /// <param name="orderby"></param>
        /// <param name="totalCount"></param>
        /// <returns></returns>
        public DataTable PublicRoomEquipWarningGetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // The procedure name puts "Warning" before "Equip" while the method name does the
            // reverse; search for Wygl_Equip_PublicRoomWarningEquipGetByQuery when tracing this
            // call.
            ParameterList parms = new ParameterList();
            parms.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            parms.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            parms.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            parms.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            DataSet dsTemp = new DataSet();
            ReturnCode rtn = DataSource.RunProc("Wygl_Equip_PublicRoomWarningEquipGetByQuery", parms, dsTemp);
            totalCount = PublicFuction.CNullToInt(dsTemp.Tables[1].Rows[0][0]);
            return dsTemp.Tables[0];
        }



        /// <summary>
        /// 获取公共设施内容
        /// </summary>
        /// <param name="condition">条件（包含了公共设施ID、指标月份、内容项ID）</param>
        /// <returns></returns>
        public DataTable PublicRoomEquipWarningGetData(string condition)
        {
            // Returns only the first table of the procedure's output; any further result sets are
            // ignored, and the method throws if there is no result set at all.
            ParameterList parms = new ParameterList();
            parms.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            DataSet dsTemp = new DataSet();
            ReturnCode rtn = DataSource.RunProc("Wygl_Equip_PublicRoomEquipWarningGetData", parms, dsTemp);
            return dsTemp.Tables[0];
        }



        public DataTable PublicRoomEquipRentGetData(string condition)
        {
            // Like the warning-data call, this takes one condition string and returns only
            // Tables[0].
            ParameterList parms = new ParameterList();
            parms.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            DataSet dsTemp = new DataSet();
            ReturnCode rtn = DataSource.RunProc("Wygl_Equip_PublicRoomEquipRentGetData", parms, dsTemp);
            return dsTemp.Tables[0];
        }

        public DataTable PublicRoomEquipRentMGetData(string condition)
        {
            // Same shape as PublicRoomEquipRentGetData, but runs the RentM procedure instead.
            ParameterList parms = new ParameterList();
            parms.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            DataSet dsTemp = new DataSet();
            ReturnCode rtn = DataSource.RunProc("Wygl_Equip_PublicRoomEquipRentMGetData", parms, dsTemp);
            return dsTemp.Tables[0];
        }

        /// <summary>
        /// 根据ID获取公共设施数据
        /// </summary>
        /// <param name="selfID">ID</param>
        /// <returns></returns>
        public DataTable GetRetData(long selfID)
        {
            // selfID is typed BigInt, so only a number reaches the procedure, and the first result
            // table is returned as is.
            ParameterList parms = new ParameterList();
            parms.addParameter("@SelfID", SqlDbType.BigInt, 8, selfID);
            DataSet dsTemp = new DataSet();
            ReturnCode rtn = DataSource.RunProc("Wygl_Equip_PublicRoomEquipGetRetData", parms, dsTemp);
            return dsTemp.Tables[0];
        }

        #endregion


        #region "公共设施保存"

        /// <summary>
        /// 房间配置公共设施图层点
        /// </summary>
        /// <param name="ID">房间ID</param>
        /// <param name="userID">户主ID</param>
        /// <param name="equipInfo">公共设施信息（公共设施映射设施ID|公共设施Y坐标|公共设施X坐标）</param>
        /// <returns></returns>
        public ReturnCode Save(Int64 ID, Int64 userID, string equipInfo)
        {
            // ID and userID go in as BigInt, and the whole equipInfo string goes in one
            // NVarChar(500) parameter. The procedure's ReturnCode is handed back unchanged for the
            // caller to inspect.
            ParameterList para = new ParameterList();
            para.addParameter("@ID", SqlDbType.BigInt, 8, ID);
            para.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            para.addParameter("@EquipInfo", SqlDbType.NVarChar, 500, equipInfo);
            ReturnCode rtn = DataSource.RunProc("Wygl_Equip_PublicRoomEquip_Save", para);
            return rtn;
        }

        #endregion

        /// <summary>
        /// 删除公共设施信息
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public ReturnCode Delete(string ids)
        {
            ReturnCode rc = new ReturnCode();
            // Only numeric IDs survive SafeIdList, so "3,'8',x" deletes IDs 3 and 8. If no piece
            // is numeric, the statement ends in "in()", which SQL Server rejects.
            rc = DataSource.Execute("Delete from Wygl_Equip_PublicRoomEquip where id in(" + SafeIdList(ids) + ")", null);
            return rc;
        }

        #region 公共设施停开用更新方法
        public ReturnCode PublicRoomUpdateRent(string ids, int type)
        {
            ReturnCode rc = new ReturnCode();
            // This updates CRM_HouseInfo, not this class's table. type is an int, so its text
            // holds only digits and an optional sign. A type of 0 clears DisposeRentDate to NULL
            // and any other value stamps the server's getdate(); for example, type 1 gives
            // "DisposeRent=1,DisposeRentDate=getdate()".
            rc = DataSource.Execute("Update CRM_HouseInfo set DisposeRent=" + type + ",DisposeRentDate=" + ((type == 0) ? "NULL" : "getdate()") + " where id in(" + SafeIdList(ids) + ")", null);
            return rc;
        }
        #endregion

        /// <summary>
        /// 只保留数字ID，组成逗号分隔的列表
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        private static string SafeIdList(string ids)
        {
            // Splits on commas, trims spaces and then single quotes from each piece, and keeps
            // pieces that parse as a long. Kept values are written back from the parsed number, so
            // " '012' " becomes "12". A null or wholly non-numeric input gives an empty string.
            StringBuilder builder = new StringBuilder();
            if (ids != null)
            {
                foreach (string item in ids.Split(','))
                {
                    long id;
                    // long.TryParse with its default style accepts surrounding white space and a
                    // leading sign, so "-4" is kept. Pieces with letters, decimals or inner spaces
                    // are dropped silently.
                    if (long.TryParse(item.Trim().Trim('\''), out id))
                    {
                        // A comma goes before every value except the first, so the list never has
                        // a leading or trailing comma.
                        if (builder.Length > 0) builder.Append(",");
                        builder.Append(id);
                    }
                }
            }
            return builder.ToString();
        }

        #region "设施项目参数设置Grid"

        /// <summary>
        /// 数据分页查询公共设施参数设置Grid
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <param name="condition"></param>
        /// <param name="orderby"></param>
        /// <param name="totalCount"></param>
        /// <returns></returns>
        public DataTable PublicRoomSettingEquipGetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // Paged parameter-setting grid with the same paging parameters and result layout as
            // the other paged queries.
            ParameterList parms = new ParameterList();
            parms.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            parms.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            parms.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            parms.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            DataSet dsTemp = new DataSet();
            ReturnCode rtn = DataSource.RunProc("Wygl_Equip_PublicRoomSettingGetByQuery", parms, dsTemp);
            totalCount = PublicFuction.CNullToInt(dsTemp.Tables[1].Rows[0][0]);
            return dsTemp.Tables[0];
        }

        #endregion

        #region 公共设施出租模块用统计方法


        #region
        /// <summary>
        /// 数据分页查询出租
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <param name="condition"></param>
        /// <param name="orderby"></param>
        /// <param name="totalCount"></param>
        /// <returns></returns>
        public DataTable PublicRoomRentEquipGetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // This procedure, Wygl_Equip_PublicRoomRentGetByQuery, is a different one from the
            // Wygl_Equip_PublicRoomRentList procedure used by GridRentList, though the paging
            // contract is the same.
            ParameterList parms = new ParameterList();
            parms.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            parms.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            parms.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            parms.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            DataSet dsTemp = new DataSet();
            ReturnCode rtn = DataSource.RunProc("Wygl_Equip_PublicRoomRentGetByQuery", parms, dsTemp);
            totalCount = PublicFuction.CNullToInt(dsTemp.Tables[1].Rows[0][0]);
            return dsTemp.Tables[0];
        }
        #endregion

        #region
        /// <summary>
        /// 数据分页查询停开
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <param name="condition"></param>
        /// <param name="orderby"></param>
        /// <param name="totalCount"></param>
        /// <returns></returns>
        public DataTable PublicRoomRentMEquipGetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // Paged RentM listing; totalCount again comes from the second result set.
            ParameterList parms = new ParameterList();
            parms.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            parms.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            parms.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            parms.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            DataSet dsTemp = new DataSet();
            ReturnCode rtn = DataSource.RunProc("Wygl_Equip_PublicRoomRentMGetByQuery", parms, dsTemp);
            totalCount = PublicFuction.CNullToInt(dsTemp.Tables[1].Rows[0][0]);
            return dsTemp.Tables[0];
        }
        #endregion

        /// <summary>
        /// 获取公共设施出租关联房间详情
        /// </summary>
        /// <param name="id">出租公共设施ID</param>
        /// <returns></returns>
        public DataTable PublicRoomEquipRentGetRoomDetail(long id)
        {
            ParameterList parms = new ParameterList();

            // id goes in as BigInt, and the first result table of the room-detail procedure is
            // returned.
            parms.addParameter("@ID", SqlDbType.BigInt, 8, id);

            DataSet dsTemp = new DataSet();
            ReturnCode rtn = DataSource.RunProc("Wygl_Equip_PublicRoomEquipRentGetRoomDetail", parms, dsTemp);
            return dsTemp.Tables[0];
        }

        /// <summary>
        /// 公共设施出租分析首页饼状图
        /// </summary>
        /// <returns></returns>
        public DataTable PublicRoomEquipRentPieData()
        {
            DataSet dsTemp = new DataSet();
            // No parameters are needed, so a null list is passed; the procedure's first table
            // feeds the pie chart.
            ReturnCode rtn = DataSource.RunProc("Wygl_Equip_PublicRoomEquipRentGetDataView", null, dsTemp);
            return dsTemp.Tables[0];
        }

        /// <summary>
        /// 公共设施出租业主服务首页饼状图
        /// </summary>
        /// <returns></returns>
        public DataTable PublicRoomEquipRentServiceData()
        {
            DataSet dsTemp = new DataSet();
            // A parameterless call like PublicRoomEquipRentPieData, but through the service-data
            // view procedure.
            ReturnCode rtn = DataSource.RunProc("Wygl_Equip_PublicRoomEquipRentGetServiceDataView", null, dsTemp);
            return dsTemp.Tables[0];
        }

        /// <summary>
        /// 公共设施出租业主服务首页折线图
        /// </summary>
        /// <returns></returns>
        public DataTable PublicRoomEquipRentServiceLineData()
        {
            DataSet dsTemp = new DataSet();
            // Line-chart data from its own procedure, using the same null-parameter call and
            // first-table return.
            ReturnCode rtn = DataSource.RunProc("Wygl_Equip_PublicRoomEquipRentGetServiceLineDataView", null, dsTemp);
            return dsTemp.Tables[0];
        }

        #endregion
        #region 公共设施出租统计方法

        /// <summary>
        /// 数据分页查询公共设施出租数据统计表格
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <param name="condition"></param>
        /// <param name="orderby"></param>
        /// <param name="totalCount"></param>
        /// <returns></returns>
        public DataTable PublicRoomOverviewGetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // Paged overview table; it needs the same two result sets as the other paged queries.
            ParameterList parms = new ParameterList();
            parms.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            parms.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            parms.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            parms.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            DataSet dsTemp = new DataSet();
            ReturnCode rtn = DataSource.RunProc("Wygl_Equip_PublicRoomOverviewGetByQuery", parms, dsTemp);
            totalCount = PublicFuction.CNullToInt(dsTemp.Tables[1].Rows[0][0]);
            return dsTemp.Tables[0];
        }

        /// <summary>
        /// 获取公共设施出租数据
        /// </summary>
        /// <param name="condition">条件</param>
        /// <returns></returns>
        public DataTable PublicRoomEquipRentOverviewData(string condition)
        {
            // A condition-only call that returns the first table of the overview-data procedure.
            ParameterList parms = new ParameterList();
            parms.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            DataSet dsTemp = new DataSet();
            ReturnCode rtn = DataSource.RunProc("Wygl_Equip_PublicRoomOverviewGetData", parms, dsTemp);
            return dsTemp.Tables[0];
        }

        #endregion

        /// <summary>
        /// 获取设施项目明指定节点的下级所有节点（公共设施巡检项目表）
        /// </summary>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public DataTable QueryEquip(string strWhere)
        {
            DataTable dt = new DataTable();
            ParameterList parms = new ParameterList();
            parms.addParameter("@Condition", SqlDbType.NVarChar, 4000, strWhere);
            // The user ID comes from the current HTTP session, so this needs a live request with
            // Session["UserID"] set, or ToString throws NullReferenceException. The value is
            // passed as text for a BigInt parameter.
            parms.addParameter("@UserID", SqlDbType.BigInt, 8, System.Web.HttpContext.Current.Session["UserID"].ToString());
            // This RunProc overload fills dt directly rather than a DataSet.
            DataSource.RunProc("Wygl_Equip_PublicRoomClassPlan_GetByQuery", parms, dt);
            return dt;
        }
    }
}
