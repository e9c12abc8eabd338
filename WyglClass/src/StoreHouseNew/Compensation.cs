/*
 * Handles asset compensation bills through StoreHouseNewData: paged list, header and detail reads,
 * save, delete and a task-status update. The read methods take an optional connection so they can
 * share a caller's connection. Save hands the bill and its detail list to one procedure call.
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
    /// 资产赔偿单（固定资产报废、盘亏的赔偿）
    /// </summary>
    public class Compensation
    {
        public DataTable QueryCompensationList(Hashtable ht, out long totalCount)
        {
            return StoreHouseNewData.QueryPage("SH_AssetCompensationBill_QueryList", ht, out totalCount);
        }

        public DataTable QueryCompensationInfo(long billID, SqlConnection conn)
        {
            // conn may be null; otherwise the read runs on the caller's connection.
            return StoreHouseNewData.ProcByID("SH_AssetCompensationBill_GetByID", "@BillID", billID, conn);
        }

        public DataTable QueryCompensationDetailInfo(long billID, SqlConnection conn)
        {
            return StoreHouseNewData.ProcByID("SH_AssetCompensationBillDetail_GetByBillID", "@BillID", billID, conn);
        }

        public ReturnCode SaveBill(AssetCompensationBillE bill, List<AssetCompensationBillDetailE> details)
        {
            // The header and all detail rows go to SH_AssetCompensationBill_Save together.
            return StoreHouseNewData.SaveBill("SH_AssetCompensationBill_Save", bill, details);
        }

        public DataTable DelBill(string ids, long userID)
        {
            // ids is one string, deleted on behalf of userID, and the procedure's result table is
            // returned.
            return StoreHouseNewData.Delete("SH_AssetCompensationBill_Delete", ids, userID);
        }

        /// <summary>
        /// 更新赔偿任务状态（DBID：分库ID）
        /// </summary>
        public ReturnCode UpdatePlanTaskStatus(int status, string taskID, string id, string dbID)
        {
            // The bill ID and DBID are bound as text, not numbers, together with the task ID and
            // the new status.
            ParameterList pl = new ParameterList();
            pl.addParameter("@Status", SqlDbType.Int, 4, status);
            pl.addParameter("@TaskID", SqlDbType.NVarChar, 100, taskID);
            pl.addParameter("@ID", SqlDbType.NVarChar, 50, id);
            pl.addParameter("@DBID", SqlDbType.NVarChar, 50, dbID);
            return StoreHouseNewData.Run("SH_AssetCompensationBill_UpdateTaskStatus", pl);
        }
    }
}
