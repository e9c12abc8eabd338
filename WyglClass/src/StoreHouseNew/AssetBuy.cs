/*
 * Gives pages access to asset purchase bills through StoreHouseNewData stored-procedure helpers.
 * It covers a paged list, header and detail reads with long or string ID overloads, save with
 * optional submit, delete, and push to bidding purchase. Save sends the header fields, the details
 * as one XML value and the current user in a single procedure call. PushBiddingPurchaseBatch reads
 * the unpushed bills and pushes each one in turn.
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
    /// 资产购置单（SH_AssetBuyBill / SH_AssetBuyBillDetail）
    /// </summary>
    public class AssetBuy
    {
        /// <summary>
        /// 购置单分页列表
        /// </summary>
        public DataTable QueryGZGLList(Hashtable ht, out long totalCount)
        {
            // ht carries the filter and paging values for the procedure; totalCount receives the
            // total number of matching bills.
            return StoreHouseNewData.QueryPage("SH_AssetBuyBill_QueryList", ht, out totalCount);
        }

        public DataTable QueryBillInfo(long billID)
        {
            // The long and string overloads call the same procedure with the same parameter name;
            // only the type of the ID value differs.
            return StoreHouseNewData.ProcByID("SH_AssetBuyBill_GetByID", "@BillID", billID, null);
        }

        public DataTable QueryBillInfo(string billID)
        {
            return StoreHouseNewData.ProcByID("SH_AssetBuyBill_GetByID", "@BillID", billID, null);
        }

        public DataTable QueryBillDetailInfo(string billID)
        {
            return StoreHouseNewData.ProcByID("SH_AssetBuyBillDetail_GetByBillID", "@BillID", billID, null);
        }

        public DataTable QueryBillDetailInfo(long billID)
        {
            return StoreHouseNewData.ProcByID("SH_AssetBuyBillDetail_GetByBillID", "@BillID", billID, null);
        }

        public DataTable QueryBillDetailInfoAndFile(long billID)
        {
            // Unlike QueryBillDetailInfo, this calls a procedure that returns details together
            // with their attached files.
            return StoreHouseNewData.ProcByID("SH_AssetBuyBillDetail_GetWithFile", "@BillID", billID, null);
        }

        /// <summary>
        /// 保存购置单，isSubmit 为真时保存后即提交
        /// </summary>
        public ReturnCode Save(AssetBuyBillE bill, List<AssetBuyBillDetailE> details, bool isSubmit)
        {
            // The header entity's properties become parameters, and the whole detail list travels
            // as one XML parameter, so header and details are saved by one procedure call.
            ParameterList pl = StoreHouseNewData.EntityParameters(bill);
            pl.addParameter("@DetailXml", SqlDbType.NVarChar, 0, StoreHouseNewData.ToXml(details));
            // When isSubmit is true the same call also submits the bill, so no second call is
            // needed.
            pl.addParameter("@IsSubmit", SqlDbType.Bit, 1, isSubmit);
            // The operator always comes from the current system user, not from the bill.
            pl.addParameter("@OperatorID", SqlDbType.BigInt, 8, SystemUsers.UserID);
            return StoreHouseNewData.Run("SH_AssetBuyBill_Save", pl);
        }

        public DataTable DeleteGZBill(string ids, long userID)
        {
            // ids is passed as a single string together with the deleting user's ID, and the
            // procedure's result table is returned as is.
            return StoreHouseNewData.Delete("SH_AssetBuyBill_Delete", ids, userID);
        }

        /// <summary>
        /// 推送招标采购
        /// </summary>
        public ReturnCode PushBiddingPurchase(long billID, SqlConnection conn)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@BillID", SqlDbType.BigInt, 8, billID);
            // conn lets the push run on a connection supplied by the caller; the batch push passes
            // null.
            return StoreHouseNewData.Run("SH_AssetBuyBill_PushBiddingPurchase", pl, conn);
        }

        /// <summary>
        /// 批量推送未推送的已审核购置单
        /// </summary>
        public void PushBiddingPurchaseBatch()
        {
            // Each unpushed bill is pushed separately. The returned codes are discarded, so a
            // failed push neither stops the loop nor is reported.
            DataTable dt = StoreHouseNewData.Proc("SH_AssetBuyBill_GetUnPushed", null);
            foreach (DataRow dr in dt.Rows)
                PushBiddingPurchase(PublicFuction.CNullToInt64(dr["ID"]), null);
        }

        /// <summary>
        /// 部门所属的分公司
        /// </summary>
        public static DataTable QueryBranchCompany(string departmentID)
        {
            // Static, so the branch-company lookup by department needs no instance.
            return StoreHouseNewData.ProcByID("SH_AssetBuyBill_QueryBranchCompany", "@DepartmentID", departmentID, null);
        }
    }
}
