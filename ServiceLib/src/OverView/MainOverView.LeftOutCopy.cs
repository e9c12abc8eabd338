/*
 * Supplies home-page overview data for a user: a menu permission check, dashboard figures, service
 * reminders and the user's bound shortcut entries. Each method builds its own ParameterList and
 * hands a stored procedure name or SQL text to DataSource.Query, RunProc or Execute, then returns
 * the filled DataTable or DataSet, or the ReturnCode for writes. The class keeps no fields, so no
 * state is shared and the methods may be called in any order.
 */
using System;
using System.Data;
using BelleRia.Base;
using BelleRia;


namespace ServiceLib.OverView
{
    /// <summary>
    /// 首页OverView类
    /// </summary>
    public class MainOverView
    {

        /// <summary>
        /// 判断报修权限菜单
        /// </summary>
        public bool GetRoleMenu(string ModuleID, long UserId)
        {
            // Stays false unless a row comes back, so an empty or null result means no permission.
            bool state = false;
            // Counts menu entries reachable from the user's roles through System_RoleRight and
            // System_ModuleMenu; UserId is a long written straight into the text, while ModuleID
            // is passed as a parameter.
            string sql = "select COUNT(1) MenuCount From System_RoleUser RU       Inner Join System_RoleRight RR ON RR.RoleID=RU.RoleID      Inner Join System_ModuleMenu M On RR.MenuID=M.MenuID      Inner Join System_Module S ON M.ModuleID=S.MenuID      where RU.UserID=" + UserId + " and m.ModuleID=@ModuleID";
            ParameterList param = new ParameterList();
            // A null ModuleID is sent as DBNull; under standard SQL null semantics the equality
            // test then matches nothing, giving a count of 0 and false.
            param.addParameter("@ModuleID", SqlDbType.NVarChar, 1000, (object)ModuleID ?? DBNull.Value);
            DataTable dt = new DataTable();
            DataSource.Query(sql, param, dt);
            if (dt != null && dt.Rows.Count > 0)
                state = (Convert.ToInt32(dt.Rows[0]["MenuCount"]) > 0) ? true : false;
            return state;
        }
        /// <summary>
        /// 获取房屋数据
        /// </summary>
        public DataTable GetHouseInfoOverView()
        {
            DataTable dt = new DataTable();
            // Runs the procedure with no parameters, passing null where the other methods pass a
            // ParameterList.
            DataSource.RunProc("HouseInfo_OverView", null, dt);
            return dt;
        }


        /// <summary>
        /// 获取设施设备报修信息
        /// </summary>
        public DataTable GetEquip_OverView(long UserId)
        {
            DataTable dt = new DataTable();
            ParameterList param = new ParameterList();
            param.addParameter("@Userid", SqlDbType.BigInt, 8, UserId);
            DataSource.RunProc("Equip_OverView", param, dt);
            return dt;
        }

        /// <summary>
        /// 获取服务-维修记录报修信息
        /// </summary>
        public DataTable GetService_OverView(long UserId)
        {
            DataTable dt = new DataTable();
            ParameterList param = new ParameterList();
            param.addParameter("@Userid", SqlDbType.BigInt, 8, UserId);
            DataSource.RunProc("Service_OverView", param, dt);
            return dt;
        }

        /// <summary>
        /// 获取设施设备计划巡查
        /// </summary>
        public DataSet GetEquipInspectPlan_OverView(long UserId)
        {
            DataSet ds = new DataSet();
            ParameterList param = new ParameterList();
            param.addParameter("@Userid", SqlDbType.BigInt, 8, UserId);
            // Fills a DataSet rather than a DataTable, so callers read the results through its
            // Tables collection.
            DataSource.RunProc("EquipInspectPlan_OverView", param, ds);
            return ds;
        }

        /// <summary>
        /// 获取服务-质量管理质量计划
        /// </summary>
        public DataTable GetQualityPlan_OverView(long UserId)
        {
            DataTable dt = new DataTable();
            ParameterList param = new ParameterList();
            param.addParameter("@Userid", SqlDbType.BigInt, 8, UserId);
            DataSource.RunProc("QualityPlan_OverView", param, dt);
            return dt;
        }

        /// <summary>
        /// 获取服务-质量管理质检问题单
        /// </summary>
        public DataSet GetRecordDetailProblem_OverView(long UserId)
        {
            DataSet ds = new DataSet();
            ParameterList param = new ParameterList();
            param.addParameter("@Userid", SqlDbType.BigInt, 8, UserId);
            DataSource.RunProc("RecordDetailProblem_OverView", param, ds);
            return ds;
        }

        /// <summary>
        /// 绑定首页快捷菜单(插入记录,已绑定就更新)
        /// </summary>
        public ReturnCode InsertBindOverviewShow(long UserId, string BindOverviewID)
        {
            ReturnCode rc = new ReturnCode();
            ParameterList param = new ParameterList();
            param.addParameter("@UserId", SqlDbType.BigInt, 8, UserId);
            param.addParameter("@BindOverviewID", SqlDbType.NVarChar, 1000, BindOverviewID);
            // The ReturnCode from the procedure replaces the one created above and is returned
            // unchanged.
            rc = DataSource.RunProc("Services_InertBindOverviewShow", param);
            return rc;
        }

        /// <summary>
        /// 查询绑定的快捷入口
        /// </summary>
        public DataTable GetMenuOverView(long UserId)
        {
            // Plain query with no parameter list; returns the BindOverviewID of each stored row
            // for the user, or an empty table when there are none.
            string sql = string.Format("select BindOverviewID from Service_BindOverviewShow where UserId={0}", UserId);
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;

        }

        /// <summary>
        /// 删除快捷入口
        /// </summary>
        public ReturnCode DelMenuOverView(long UserId, string BindOverviewID)
        {
            // Deletes only rows matching both the user and the given shortcut id, so the user's
            // other shortcuts stay bound; a null id, sent as DBNull, matches no row under standard
            // SQL null semantics.
            string sql = string.Format("delete from Service_BindOverviewShow where  UserId={0} and BindOverviewID=@BindOverviewID", UserId);
            ParameterList param = new ParameterList();
            param.addParameter("@BindOverviewID", SqlDbType.NVarChar, 1000, (object)BindOverviewID ?? DBNull.Value);
            var rc = DataSource.Execute(sql, param);
            return rc;

        }
        /// <summary>
        /// 获取首页服务提醒
        /// </summary>
        public DataTable GetServiceNews(long UserId)
        {
            DataTable dt = new DataTable();
            ParameterList param = new ParameterList();
            param.addParameter("@UserID", SqlDbType.BigInt, 8, UserId);
            DataSource.RunProc("Sr_GetTimeMessageByUserId", param, dt);
            return dt;
        }

        /// <summary>
        /// Returns overview detail for one user and one house, both passed to the procedure as
        /// BigInt parameters.
        /// </summary>
        public DataTable GetServiceOverViewDetailed(long UserId,long houseId)
        {
            DataTable dt = new DataTable();
            ParameterList param = new ParameterList();
            param.addParameter("@UserID", SqlDbType.BigInt, 8, UserId);
            param.addParameter("@HouseID", SqlDbType.BigInt, 8, houseId);
            DataSource.RunProc("Service_OverViewDetailed", param, dt);
            return dt;
        }

        /// <summary>
        /// 获取首页用户详细信息
        /// </summary>
        public DataTable GetUserOverViewDetailed()
        {
            DataTable dt = new DataTable();
            ParameterList param = new ParameterList();
            // Sends an empty ParameterList where GetHouseInfoOverView passes null; neither gives
            // the procedure any argument.
            DataSource.RunProc("HouseInfo_OverViewDetailed", param, dt);
            return dt;
        }

        /// <summary>
        /// 获取物企服务质检单
        /// </summary>
        public DataTable GetCompanyQuality(long UserId)
        {
            DataTable dt = new DataTable();
            ParameterList param = new ParameterList();
            param.addParameter("@UserID", SqlDbType.BigInt, 8, UserId);
            // Like the other per-user readers, the user id is the only argument passed to the
            // procedure.
            DataSource.RunProc("QualityRecord_OverView", param, dt);
            return dt;
        }

    }
}
