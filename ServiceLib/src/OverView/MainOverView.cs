/*
 * Supplies data for the overview dashboard. Most methods pass the user ID, and in one case also
 * the house ID, to a named stored procedure through DataSource.RunProc and return what it fills.
 * Two of them fill a DataSet, so more than one table can come back. GetRoleMenu checks whether a
 * user's roles grant a menu of a module. The remaining methods add, list and delete the overview
 * panels a user has bound in Service_BindOverviewShow.
 */
using System;
using BelleRia;
using System.Data;
using BelleRia.Base;

namespace ServiceLib.OverView
{
    /// <summary>
    /// 概览数据
    /// </summary>
    public class MainOverView
    {

        /// <summary>
        /// Counts role-right rows that link the user's roles to menus of the module, and any count
        /// above 0 means access. A user holding the same menu through two roles gives 2 and still
        /// returns true. A null ModuleID is sent as an empty string.
        /// </summary>
        public Boolean GetRoleMenu(String ModuleID, Int64 UserId)
        {
            Boolean exists = false;
            String sql = @"select COUNT(1) MenuCount From System_RoleUser RU       Inner Join System_RoleRight RR ON RR.RoleID=RU.RoleID
      Inner Join System_ModuleMenu M On RR.MenuID=M.MenuID
      Inner Join System_Module S ON M.ModuleID=S.MenuID
      where RU.UserID=" + UserId + " and m.ModuleID=@ModuleID";
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@ModuleID", System.Data.SqlDbType.NVarChar, 4000, ModuleID ?? string.Empty);
            DataTable dataTable = new DataTable();
            DataSource.Query(sql, parameters, dataTable);
            // COUNT returns one row even without matches, so with no access the value is 0 and the
            // result stays false.
            if ((dataTable != null) && (dataTable.Rows.Count > 0))
            {
                exists = Convert.ToInt32(dataTable.Rows[0]["MenuCount"]) > 0;
            }
            return exists;
        }

        /// <summary>
        /// 描述:获取住户信息中心概览
        /// </summary>
        /// <returns></returns>
        ///  
        public DataTable GetHouseInfoOverView()
        {
            DataTable dt = new DataTable();
            // Runs with no parameters, so the result does not depend on the caller.
            DataSource.RunProc("HouseInfo_OverView", null, dt);
            return dt;
        }

        /// <summary>
        /// 获取设备中心概览
        /// </summary>
        /// <returns></returns>
        public DataTable GetEquip_OverView(Int64 UserId)
        {
            DataTable dt = new DataTable();
            ParameterList parameters = new ParameterList();
            // The user ID goes as an 8-byte BigInt named @Userid, the same pattern the other
            // overview procedures use.
            parameters.addParameter("@Userid", System.Data.SqlDbType.BigInt, 8, UserId);
            DataSource.RunProc("Equip_OverView", parameters, dt);
            return dt;
        }

        /// <summary>
        ///获取服务中心概览
        /// </summary>
        /// <returns></returns>
        public DataTable GetService_OverView(Int64 UserId)
        {
            DataTable dt = new DataTable();
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@Userid", System.Data.SqlDbType.BigInt, 8, UserId);
            DataSource.RunProc("Service_OverView", parameters, dt);
            return dt;
        }

        /// <summary>
        /// 设备巡检任务管理概览
        /// </summary>
        /// <param name="UserId"></param>
        /// <returns></returns>
        public DataSet GetEquipInspectPlan_OverView(Int64 UserId)
        {
            // A DataSet is filled instead of a DataTable, so the caller reads the results from
            // ds.Tables.
            DataSet ds = new DataSet();
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@Userid", System.Data.SqlDbType.BigInt, 8, UserId);
            DataSource.RunProc("EquipInspectPlan_OverView", parameters ,ds);
            return ds;
        }


        /// <summary>
        /// 品质工作汇报
        /// </summary>
        /// <param name="UserId"></param>
        /// <returns></returns>
        public DataTable GetQualityPlan_OverView(Int64 UserId)
        {
            DataTable dt = new DataTable();
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@Userid", System.Data.SqlDbType.BigInt, 8, UserId);
            DataSource.RunProc("QualityPlan_OverView", parameters ,dt);
            return dt;
        }


        /// <summary>
        /// 巡检记录描述问题概览
        /// </summary>
        /// <param name="UserId"></param>
        /// <returns></returns>
        public DataSet GetRecordDetailProblem_OverView(Int64 UserId)
        {
            DataSet ds = new DataSet();
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@Userid", System.Data.SqlDbType.BigInt, 8, UserId);
            DataSource.RunProc("RecordDetailProblem_OverView", parameters ,ds);
            return ds;
        }



        /// <summary>
        /// 保存绑定关系
        /// </summary>
        /// <param name="UserId"></param>
        /// <param name="BindOverviewID"></param>
        /// <returns></returns>
       public ReturnCode InsertBindOverviewShow(Int64 UserId,String BindOverviewID)
       {
           ReturnCode rt = new ReturnCode();
           ParameterList paras = new ParameterList();
           paras.addParameter("@UserId", System.Data.SqlDbType.BigInt, 8, UserId);
           paras.addParameter("@BindOverviewID", System.Data.SqlDbType.NVarChar, 1000, BindOverviewID);
           // BindOverviewID goes to the procedure as NVarChar(1000), and the procedure's
           // ReturnCode replaces the one created above.
           rt = DataSource.RunProc("Services_InertBindOverviewShow", paras);
           return rt;
       }

        /// <summary>
       /// 菜单概览菜单查询
        /// </summary>
        /// <param name="UserId"></param>
        /// <returns></returns>
       public DataTable GetMenuOverView(Int64 UserId)
       {
           // Returns one row per overview bound to the user; the Int64 UserId is formatted into
           // the text as digits.
           String strSql = string.Format(@"select BindOverviewID from Service_BindOverviewShow where UserId={0}", UserId);
           DataTable dt = new DataTable();
           DataSource.Query(strSql, null, dt);
           return dt;
       }


        /// <summary>
       /// 菜单概览删除
        /// </summary>
        /// <param name="UserId"></param>
        /// <returns></returns>
       public ReturnCode DelMenuOverView(Int64 UserId, String BindOverviewID)
       {
           // Removes only the row matching both the user and the overview ID; a null
           // BindOverviewID is sent as an empty string, which matches only rows stored with an
           // empty ID.
           string strSql = string.Format(@"delete from Service_BindOverviewShow where  UserId={0} and BindOverviewID=@BindOverviewID", UserId);
           ParameterList paras = new ParameterList();
           paras.addParameter("@BindOverviewID", System.Data.SqlDbType.NVarChar, 1000, BindOverviewID ?? string.Empty);
           ReturnCode rt = DataSource.Execute(strSql, paras);
           return rt;
       }

       /// <summary>
       /// 最新服务消息
       /// </summary>
       /// <param name="UserId"></param>
       /// <returns></returns>
       public DataTable GetServiceNews(Int64 UserId)
       {
           DataTable dt = new DataTable();
           ParameterList paras = new ParameterList();
           paras.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, UserId);
           DataSource.RunProc("Sr_GetTimeMessageByUserId", paras, dt);
           return dt;
       }


       /// <summary>
       /// 服务概览详细
       /// </summary>
       /// <param name="UserId"></param>
       /// <returns></returns>
       public DataTable GetServiceOverViewDetailed(Int64 UserId, Int64 houseId)
       {
           DataTable dt = new DataTable();
           ParameterList paras = new ParameterList();
           paras.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, UserId);
           // Unlike GetService_OverView, this passes both the user and the house ID, as @UserID
           // and @HouseID.
           paras.addParameter("@HouseID", System.Data.SqlDbType.BigInt, 8, houseId);
           DataSource.RunProc("Service_OverViewDetailed", paras, dt);
           return dt;
       }

       /// <summary>
       /// 用户概览详细
       /// </summary>
       /// <returns></returns>
       public DataTable GetUserOverViewDetailed()
       {
           DataTable dt = new DataTable();
           ParameterList paras = new ParameterList();
           // An empty ParameterList is passed here, where GetHouseInfoOverView passes null; both
           // call their procedure without arguments.
           DataSource.RunProc("HouseInfo_OverViewDetailed", paras, dt);
           return dt;
       }


       /// <summary>
       /// 获取品质汇报概览
       /// </summary>
       /// <param name="UserId"></param>
       /// <returns></returns>
       public DataTable GetCompanyQuality(Int64 UserId)
       {
           DataTable dt = new DataTable();
           ParameterList paras = new ParameterList();
           paras.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, UserId);
           // Same pattern as GetQualityPlan_OverView, but it calls QualityRecord_OverView with
           // @UserID.
           DataSource.RunProc("QualityRecord_OverView", paras, dt);
           return dt;
       }

    }

}
