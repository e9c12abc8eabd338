/*
 * Serves the asset stock-count screens: listing count tasks and lines, seeding, saving, closing
 * and reopening a count, and recording surplus and shortage assets. Each method packs its
 * arguments into a ParameterList and runs a named procedure through StoreHouseNewData, with the
 * helpers ScalarInt, RunPlan and RunDetails holding the repeated patterns. Detail lists travel as
 * one XML string built by ToXml. Methods that record a user take it from SystemUsers.UserID rather
 * than from an argument, and methods taking a SqlConnection pass it through unchanged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using BelleRia;
using BelleRia.Base;
using BelleRia.Ado;
using WyglClass.StoreHouseNew.Entity;

namespace WyglClass.StoreHouseNew
{
    /// <summary>
    /// 资产盘点（盘点计划明细任务、盘点明细、盘盈盘亏）
    /// </summary>
    public class Inventory
    {
        /// <summary>
        /// 盘点任务列表
        /// </summary>
        public DataTable QueryPlanDetailList(Hashtable ht, out long totalCount)
        {
            // Filters and paging keys are whatever ht holds; totalCount comes back from QueryPage.
            return StoreHouseNewData.QueryPage("SH_AssetInventory_QueryPlanDetailList", ht, out totalCount);
        }

        public DataTable QueryInventoryPlanDetailById(long planDetailID)
        {
            // Same procedure as QueryInventoryInfo, but with null for the connection.
            return StoreHouseNewData.ProcByID("SH_AssetInventory_GetPlanDetailByID", "@PlanDetailID", planDetailID, null);
        }

        /// <summary>
        /// 盘点明细（分页）
        /// </summary>
        public DataTable QueryInventoryDetail(Hashtable ht, out long totalCount)
        {
            return StoreHouseNewData.QueryPage("SH_AssetInventory_QueryDetail", ht, out totalCount);
        }

        /// <summary>
        /// 盘亏资产、盘盈资产（生成出库、入库单用）
        /// </summary>
        public DataTable QueryPanKuiAsset(long planDetailID, SqlConnection conn)
        {
            // conn is passed through, so the caller decides which database the shortage rows are
            // read from.
            return StoreHouseNewData.ProcByID("SH_AssetInventory_GetDeficitAsset", "@PlanDetailID", planDetailID, conn);
        }

        public DataTable QueryPanYiAsset(long planDetailID, SqlConnection conn)
        {
            // Same shape as QueryPanKuiAsset, using the surplus procedure.
            return StoreHouseNewData.ProcByID("SH_AssetInventory_GetProfitAsset", "@PlanDetailID", planDetailID, conn);
        }

        public DataTable QueryInventoryDeficitList(Hashtable ht, out long totalCount)
        {
            return StoreHouseNewData.QueryPage("SH_AssetInventory_QueryDeficitList", ht, out totalCount);
        }

        public DataTable QueryCompensateList(Hashtable ht, out long totalCount)
        {
            return StoreHouseNewData.QueryPage("SH_AssetInventory_QueryCompensateList", ht, out totalCount);
        }

        public DataTable QueryInventoryInfo(long planDetailID, SqlConnection conn)
        {
            // This is the connection-taking counterpart of QueryInventoryPlanDetailById.
            return StoreHouseNewData.ProcByID("SH_AssetInventory_GetPlanDetailByID", "@PlanDetailID", planDetailID, conn);
        }

        public DataTable QueryInventoryDetailInfo(long planDetailID, SqlConnection conn)
        {
            return StoreHouseNewData.ProcByID("SH_AssetInventory_GetDetailByPlanDetailID", "@PlanDetailID", planDetailID, conn);
        }

        public DataTable QueryInventoryResultInfo(long planDetailID, SqlConnection conn)
        {
            return StoreHouseNewData.ProcByID("SH_AssetInventory_GetResult", "@PlanDetailID", planDetailID, conn);
        }

        /// <summary>
        /// 分区（城市）数据库连接串（加密），无分库时为空
        /// </summary>
        public string QuerySubHouseConnStr(string houseID)
        {
            // houseID is a string here, although the other lookups in this class send numeric IDs;
            // it goes to ProcByID as it is.
            DataTable dt = StoreHouseNewData.ProcByID("SH_AssetInventory_GetSubHouseConnStr", "@HouseId", houseID, null);
            // Reads the first column of the first row. With no row, the method returns an empty
            // string without calling CNullToStr.
            return dt.Rows.Count > 0 ? PublicFuction.CNullToStr(dt.Rows[0][0]) : "";
        }

        /// <summary>
        /// 同一仓库是否已有未结盘的盘点任务（大于0为重复）
        /// </summary>
        public int CheckInventoryStoreHouseRepeat(long planDetailID)
        {
            // Like the two checks below, this only names its procedure and leaves the row handling
            // to ScalarInt.
            return ScalarInt("SH_AssetInventory_CheckStoreHouseRepeat", planDetailID);
        }

        /// <summary>
        /// 盘点任务是否已提交审批（大于0为已提交）
        /// </summary>
        public int CheckTaskSubmitted(long planDetailID)
        {
            return ScalarInt("SH_AssetInventory_CheckTaskSubmitted", planDetailID);
        }

        /// <summary>
        /// 是否存在调整数量（大于0为存在）
        /// </summary>
        public int IsExistsAdjuestAmount(long planDetailID)
        {
            return ScalarInt("SH_AssetInventory_ExistsAdjustAmount", planDetailID);
        }

        /// <summary>
        /// Helper for the three check methods: each passes just its procedure name and the plan
        /// detail ID.
        /// </summary>
        private int ScalarInt(string procName, long planDetailID)
        {
            DataTable dt = StoreHouseNewData.ProcByID(procName, "@PlanDetailID", planDetailID, null);
            // Reads the first column of the first row. An empty result yields 0, the value the
            // checks treat as none; a row holding 2 yields 2.
            return dt.Rows.Count > 0 ? PublicFuction.CNullToInt(dt.Rows[0][0]) : 0;
        }

        /// <summary>
        /// 盘点任务的流程步骤ID
        /// </summary>
        public string GetInventoryBPMStepID(string taskID)
        {
            // taskID is passed as text to @TaskID.
            DataTable dt = StoreHouseNewData.ProcByID("SH_AssetInventory_GetBPMStepID", "@TaskID", taskID, null);
            // When no row is found, the method returns an empty string.
            return dt.Rows.Count > 0 ? PublicFuction.CNullToStr(dt.Rows[0][0]) : "";
        }

        /// <summary>
        /// 首次盘点：按仓库库存生成盘点明细
        /// </summary>
        public ReturnCode InventoryInitData(long planDetailID)
        {
            // Initialisation sends an empty action, while closing and reopening pass the caller's
            // action through.
            return RunPlan("SH_AssetInventory_InitData", planDetailID, "");
        }

        /// <summary>
        /// 结盘
        /// </summary>
        public ReturnCode CloseInventory(long planDetailID, string action)
        {
            return RunPlan("SH_AssetInventory_Close", planDetailID, action);
        }

        /// <summary>
        /// 反结盘
        /// </summary>
        public ReturnCode ReturnInventory(long planDetailID, string action)
        {
            return RunPlan("SH_AssetInventory_Return", planDetailID, action);
        }

        /// <summary>
        /// Shared by init, close and reopen; it always sends the plan detail ID, the action and the
        /// current user, in that order.
        /// </summary>
        private ReturnCode RunPlan(string procName, long planDetailID, string action)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@PlanDetailID", SqlDbType.BigInt, 8, planDetailID);
            // action is declared with size 50; this method does not check its value.
            pl.addParameter("@Action", SqlDbType.NVarChar, 50, action);
            pl.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
            return StoreHouseNewData.Run(procName, pl);
        }

        /// <summary>
        /// 更新盘点任务状态
        /// </summary>
        public ReturnCode UpdatePlanTaskStatus(int status, string planDetailID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@Status", SqlDbType.Int, 4, status);
            // The plan detail ID is sent as NVarChar(50) here, unlike the BigInt used elsewhere in
            // this class, so callers pass it as text.
            pl.addParameter("@PlanDetailID", SqlDbType.NVarChar, 50, planDetailID);
            return StoreHouseNewData.Run("SH_AssetInventory_UpdatePlanTaskStatus", pl);
        }

        /// <summary>
        /// 保存盘点结果
        /// </summary>
        public ReturnCode UpdateInventoryDetail(long planDetailID, string action, List<InventoryDetail> details)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@PlanDetailID", SqlDbType.BigInt, 8, planDetailID);
            pl.addParameter("@Action", SqlDbType.NVarChar, 50, action);
            // All lines go to the procedure together as one XML string, along with the plan and
            // the action.
            pl.addParameter("@DetailXml", SqlDbType.NVarChar, 0, StoreHouseNewData.ToXml(details));
            pl.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
            return StoreHouseNewData.Run("SH_AssetInventory_UpdateDetail", pl);
        }

        /// <summary>
        /// 批量盘点（实盘数量取账面数量）
        /// </summary>
        public ReturnCode BatchInventory(List<InventoryDetail> details)
        {
            // Batch, add and delete share RunDetails and differ only in the procedure.
            return RunDetails("SH_AssetInventory_Batch", details);
        }

        /// <summary>
        /// 盘点新增资产（盘盈）、删除新增资产
        /// </summary>
        public ReturnCode AddInventoryAsset(List<InventoryDetail> details)
        {
            return RunDetails("SH_AssetInventory_AddAsset", details);
        }

        public ReturnCode DeleteInventoryAsset(List<InventoryDetail> details)
        {
            return RunDetails("SH_AssetInventory_DeleteAsset", details);
        }

        /// <summary>
        /// Sends just the detail XML and the user; no plan ID is passed, unlike
        /// UpdateInventoryDetail.
        /// </summary>
        private ReturnCode RunDetails(string procName, List<InventoryDetail> details)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@DetailXml", SqlDbType.NVarChar, 0, StoreHouseNewData.ToXml(details));
            pl.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
            return StoreHouseNewData.Run(procName, pl);
        }

        /// <summary>
        /// 单条盘点明细的账面数量
        /// </summary>
        public DataTable GetNowAccountAmount(string detailID)
        {
            // detailID is text, and the procedure's rows are returned unchanged.
            return StoreHouseNewData.ProcByID("SH_AssetInventory_GetNowAccountAmount", "@DetailID", detailID, null);
        }

        /// <summary>
        /// 按当前库存刷新账面数量，返回刷新后的明细
        /// </summary>
        public DataTable UpdateNowAccountAmount(string detailID)
        {
            // This changes data even though it goes through ProcByID: per the summary, the
            // procedure refreshes the line, and the rows it returns come back to the caller.
            return StoreHouseNewData.ProcByID("SH_AssetInventory_UpdateNowAccountAmount", "@DetailID", detailID, null);
        }

        /// <summary>
        /// 修改单条盘点明细（调整数量）
        /// </summary>
        public ReturnCode UpdateInventoryAsset(InventoryDetail detail)
        {
            ParameterList pl = new ParameterList();
            // The ID and both decimal amounts are all declared NVarChar(50), so the amounts reach
            // the procedure as text.
            pl.addParameter("@DetailID", SqlDbType.NVarChar, 50, detail.ID);
            pl.addParameter("@AccountAmount", SqlDbType.NVarChar, 50, detail.AccountAmount);
            pl.addParameter("@AdjustAmount", SqlDbType.NVarChar, 50, detail.AdjustAmount);
            // The editing user is the logged-in user, not a value from the detail.
            pl.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
            return StoreHouseNewData.Run("SH_AssetInventory_UpdateAsset", pl);
        }

        /// <summary>
        /// 第三方（蓝凌）流程回写盘点单状态
        /// </summary>
        public ReturnCode ThirdInventoryBillCheck(int checkStatus, string incident, SqlConnection conn)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@CheckStatus", SqlDbType.Int, 4, checkStatus);
            // Only the third-party incident parameter is sent, so this write-back matches counts
            // by that incident alone.
            pl.addParameter("@LanLingBPMIncident", SqlDbType.NVarChar, 100, incident);
            // conn is passed through, so the caller chooses the database the status is written to.
            return StoreHouseNewData.Run("SH_AssetInventory_BillCheck", pl, conn);
        }
    }
}
