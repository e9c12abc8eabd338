/*
 * Gives the asset in/out-stock screens one entry point for listing, reading, saving, deleting and
 * workflow write-back of stock bills, cross-group bills and cross-area transfers. Each method
 * fills a ParameterList and hands a procedure name to a StoreHouseNewData helper, so the business
 * rules sit in those procedures rather than here. Optional SqlConnection arguments are passed
 * straight through, which lets a caller direct a call at another database. Cross-area handling
 * takes two calls: CheckCrossAreaTransfer finds the transfer and its two warehouses, and
 * CreateCrossAreaUnBuyRKBill then rebuilds the bill through a second connection.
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
    /// 资产出入库单（SH_AssetInOutStockBill / SH_AssetInOutStockBillDetail）：购置入库、非购置入库、领用出库、调拨、报废、退库、跨集团调拨
    /// </summary>
    public class InOutStock
    {
        #region 查询
        /// <summary>
        /// 出入库单分页列表（条件及 @PageIndex/@PageSize 由 Hashtable 传入）
        /// </summary>
        public DataTable QueryInOutBillList(Hashtable ht, out long totalCount)
        {
            // totalCount is filled by QueryPage, so the pager gets the full match count rather
            // than only this page's rows.
            return StoreHouseNewData.QueryPage("SH_AssetInOutStockBill_QueryList", ht, out totalCount);
        }

        /// <summary>
        /// 出入库单主表信息
        /// </summary>
        public DataTable QueryBuyInStockBillInfo(long billID, SqlConnection conn = null)
        {
            // This runs the same procedure as QueryInStockBillInfoByID. The default-null conn lets
            // callers omit it, and CreateCrossAreaUnBuyRKBill passes its local project connection
            // here.
            return StoreHouseNewData.ProcByID("SH_AssetInOutStockBill_GetByID", "@BillID", billID, conn);
        }

        /// <summary>
        /// 出入库单明细
        /// </summary>
        public DataTable QueryBuyInStockDetailInfo(long billID, SqlConnection conn = null)
        {
            // CreateCrossAreaUnBuyRKBill uses these rows and serialises every column of them into
            // the detail XML for the receiving side.
            return StoreHouseNewData.ProcByID("SH_AssetInOutStockBillDetail_GetByBillID", "@BillID", billID, conn);
        }

        /// <summary>
        /// 出入库单明细（含附件）
        /// </summary>
        public DataTable QueryBuyInStockDetailInfoAndFile(long billID)
        {
            return StoreHouseNewData.ProcByID("SH_AssetInOutStockBillDetail_GetWithFile", "@BillID", billID, null);
        }

        /// <summary>
        /// 出入库单信息（调拨单：含调出、调入仓库）
        /// </summary>
        public DataTable QueryBillInfo(long billID)
        {
            // For transfer bills the rows include both the source and target warehouse, which the
            // plain by-ID query is not documented to return.
            return StoreHouseNewData.ProcByID("SH_AssetInOutStockBill_GetBillInfo", "@BillID", billID, null);
        }

        /// <summary>
        /// This runs the same procedure as QueryBuyInStockBillInfo, except that conn must be
        /// written out; null is still accepted.
        /// </summary>
        public DataTable QueryInStockBillInfoByID(long billID, SqlConnection conn)
        {
            return StoreHouseNewData.ProcByID("SH_AssetInOutStockBill_GetByID", "@BillID", billID, conn);
        }

        /// <summary>
        /// This is the required-connection counterpart of QueryBuyInStockDetailInfo and uses the
        /// same procedure.
        /// </summary>
        public DataTable QueryInoutStockDetail(long billID, SqlConnection conn)
        {
            return StoreHouseNewData.ProcByID("SH_AssetInOutStockBillDetail_GetByBillID", "@BillID", billID, conn);
        }

        /// <summary>
        /// 仓库内物资库存（选择物资出库）
        /// </summary>
        public DataTable QueryMaterialInStock(Hashtable ht, out long totalCount)
        {
            return StoreHouseNewData.QueryPage("SH_AssetStock_QueryMaterial", ht, out totalCount);
        }

        /// <summary>
        /// 仓库内物资库存，按入库批次
        /// </summary>
        public DataTable QueryMaterialInStockByBatch(Hashtable ht, out long totalCount)
        {
            return StoreHouseNewData.QueryPage("SH_AssetStock_QueryMaterialByBatch", ht, out totalCount);
        }

        /// <summary>
        /// 已领用（出库）资产，供退库选择
        /// </summary>
        public DataTable QueryUseAssetDetail(Hashtable ht, out long totalCount)
        {
            return StoreHouseNewData.QueryPage("SH_AssetInOutStockBillDetail_QueryUseAsset", ht, out totalCount);
        }

        /// <summary>
        /// 按出库明细ID（逗号分隔）取出库资产
        /// </summary>
        public DataTable QueryOutAssetDetailInfo(string detailIDs)
        {
            ParameterList pl = new ParameterList();
            // The comma list is sent whole as one string, for example "12,15,20"; any splitting is
            // left to the procedure.
            pl.addParameter("@DetailIDs", SqlDbType.NVarChar, 0, detailIDs);
            return StoreHouseNewData.Proc("SH_AssetInOutStockBillDetail_GetOutAsset", pl);
        }
        #endregion

        #region 跨集团调拨
        public DataTable CrossGroupQueryInOutBillList(Hashtable ht, out long totalCount)
        {
            return StoreHouseNewData.QueryPage("SH_AssetCrossGroupBill_QueryList", ht, out totalCount);
        }

        public DataTable CrossGroupQueryBillInfo(long billID)
        {
            return StoreHouseNewData.ProcByID("SH_AssetCrossGroupBill_GetByID", "@BillID", billID, null);
        }

        public DataTable CrossGroupQueryBuyOutStockBillInfo(long billID)
        {
            return StoreHouseNewData.ProcByID("SH_AssetCrossGroupBill_GetOutStockBill", "@BillID", billID, null);
        }

        public DataTable CrossGroupQueryBuyInStockDetailInfo(long billID)
        {
            // This overload is for callers without a connection and forwards null.
            return CrossGroupQueryBuyInStockDetailInfo(billID, null);
        }

        public DataTable CrossGroupQueryBuyInStockDetailInfo(long billID, SqlConnection conn)
        {
            return StoreHouseNewData.ProcByID("SH_AssetCrossGroupBillDetail_GetByBillID", "@BillID", billID, conn);
        }

        public ReturnCode SaveCrossGroupBillStock(AssetCrossGroupBillE bill, List<AssetInOutStockBillDetailE> details)
        {
            // Cross-group bills use the same SaveBill helper and the same detail entity type as
            // ordinary stock bills; only the header type and the procedure differ.
            return StoreHouseNewData.SaveBill("SH_AssetCrossGroupBill_Save", bill, details);
        }

        public DataTable DeleteCrossGroupOutBill(string ids, long userID)
        {
            // The result is a DataTable from StoreHouseNewData.Delete, unlike the save methods,
            // which return a ReturnCode.
            return StoreHouseNewData.Delete("SH_AssetCrossGroupBill_Delete", ids, userID);
        }

        /// <summary>
        /// 更新跨集团调拨任务状态（5：作废）
        /// </summary>
        public ReturnCode UpdateCrossGroupMoveStatus(int status, string taskID, string detailID, string remark)
        {
            ParameterList pl = new ParameterList();
            // The status is passed on unchecked. Only 5 is documented above, so what other values
            // do depends on the procedure.
            pl.addParameter("@Status", SqlDbType.Int, 4, status);
            // TaskID and DetailID are declared as text of up to 100 characters, so callers pass
            // them as strings even when they hold numbers.
            pl.addParameter("@TaskID", SqlDbType.NVarChar, 100, taskID);
            pl.addParameter("@DetailID", SqlDbType.NVarChar, 100, detailID);
            pl.addParameter("@Remark", SqlDbType.NVarChar, 0, remark);
            return StoreHouseNewData.Run("SH_AssetCrossGroupBill_UpdateStatus", pl);
        }
        #endregion

        #region 保存
        /// <summary>
        /// 购置入库单保存
        /// </summary>
        public ReturnCode SaveBuyBillInStock(AssetInOutStockBillE bill, List<AssetInOutStockBillDetailE> details)
        {
            // Every Save method in this region differs only in the procedure name given to
            // SaveBill; the header and its detail list go over in a single call.
            return StoreHouseNewData.SaveBill("SH_AssetInOutStockBill_SaveBuyIn", bill, details);
        }

        /// <summary>
        /// 非购置入库单保存
        /// </summary>
        public ReturnCode SaveUnBuyBillInStock(AssetInOutStockBillE bill, List<AssetInOutStockBillDetailE> details)
        {
            return StoreHouseNewData.SaveBill("SH_AssetInOutStockBill_SaveUnBuyIn", bill, details);
        }

        /// <summary>
        /// 领用出库单保存
        /// </summary>
        public ReturnCode SaveBillOutStock(AssetInOutStockBillE bill, List<AssetInOutStockBillDetailE> details)
        {
            return StoreHouseNewData.SaveBill("SH_AssetInOutStockBill_SaveOut", bill, details);
        }

        /// <summary>
        /// 调拨单保存
        /// </summary>
        public ReturnCode SaveDBBillStock(AssetInOutStockBillE bill, List<AssetInOutStockBillDetailE> details)
        {
            return StoreHouseNewData.SaveBill("SH_AssetInOutStockBill_SaveMove", bill, details);
        }

        /// <summary>
        /// 报废单保存
        /// </summary>
        public ReturnCode SaveBFBillStock(AssetInOutStockBillE bill, List<AssetInOutStockBillDetailE> details)
        {
            // Scrap and scrap disposal share the entity types but save through separate
            // procedures, and disposal has its own write-back below.
            return StoreHouseNewData.SaveBill("SH_AssetInOutStockBill_SaveScrap", bill, details);
        }

        /// <summary>
        /// 报废处置单保存
        /// </summary>
        public ReturnCode SaveBFCLBillStock(AssetInOutStockBillE bill, List<AssetInOutStockBillDetailE> details)
        {
            return StoreHouseNewData.SaveBill("SH_AssetInOutStockBill_SaveScrapDisposal", bill, details);
        }

        /// <summary>
        /// 退库单保存
        /// </summary>
        public ReturnCode SaveBackBillStock(AssetInOutStockBillE bill, List<AssetInOutStockBillDetailE> details)
        {
            return StoreHouseNewData.SaveBill("SH_AssetInOutStockBill_SaveBack", bill, details);
        }

        /// <summary>
        /// 盘盈生成入库单（conn 不为空时在分库上执行），msgInfo 返回生成的单号或失败原因
        /// </summary>
        public ReturnCode AddBuyBillInStock(AssetInOutStockBillE bill, List<AssetInOutStockBillDetailE> details, ref string msgInfo, SqlConnection conn)
        {
            // This shares AddBill with AddBillOutStock; the two differ only in the procedure name.
            return AddBill("SH_AssetInOutStockBill_AddIn", bill, details, ref msgInfo, conn);
        }

        /// <summary>
        /// 盘亏生成出库单
        /// </summary>
        public ReturnCode AddBillOutStock(AssetInOutStockBillE bill, List<AssetInOutStockBillDetailE> details, ref string msgInfo, SqlConnection conn)
        {
            return AddBill("SH_AssetInOutStockBill_AddOut", bill, details, ref msgInfo, conn);
        }

        /// <summary>
        /// Returns the ReturnCode from Run and also reports through msgInfo: the error summary on
        /// failure, or the generated bill number on success.
        /// </summary>
        private ReturnCode AddBill(string procName, AssetInOutStockBillE bill, List<AssetInOutStockBillDetailE> details, ref string msgInfo, SqlConnection conn)
        {
            // Starts from the parameters EntityParameters builds from the bill header, then
            // appends the detail XML, the operator and a slot for the new bill number.
            ParameterList pl = StoreHouseNewData.EntityParameters(bill);
            pl.addParameter("@DetailXml", SqlDbType.NVarChar, 0, StoreHouseNewData.ToXml(details));
            // The operator comes from the logged-in SystemUsers.UserID, not from the bill, so a
            // caller cannot choose it.
            pl.addParameter("@OperatorID", SqlDbType.BigInt, 8, SystemUsers.UserID);
            // This parameter is added without a value; its Value is read back after Run as the
            // generated bill number.
            pl.addParameter("@NewBillNo", SqlDbType.NVarChar, 100);
            // The index is captured right after @NewBillNo is appended, so it points at that
            // parameter. Adding another parameter between these two lines would make it point at
            // the wrong one.
            int billNoIndex = pl.ParametersCount - 1;
            ReturnCode rc = StoreHouseNewData.Run(procName, pl, conn);
            // On a negative code msgInfo gets rc.Summary; otherwise it gets the @NewBillNo value
            // passed through CNullToStr. Example: code −1 gives the error text, and code 0 gives
            // the new bill number.
            msgInfo = rc.Code < 0 ? rc.Summary : PublicFuction.CNullToStr(pl.getParameter(billNoIndex).Value);
            return rc;
        }

        /// <summary>
        /// 盘盈处理：更新盘盈入库单
        /// </summary>
        public ReturnCode UpdateInventoryProfit(AssetInOutStockBillE bill)
        {
            // No detail list is passed here; only the bill header is given to the procedure.
            return StoreHouseNewData.SaveBill("SH_AssetInOutStockBill_UpdateInventoryProfit", bill, null);
        }

        /// <summary>
        /// 非购置入库单按合约拆分
        /// </summary>
        public ReturnCode SplitUnBuyRK(long billID)
        {
            ParameterList pl = new ParameterList();
            // Only the bill ID is sent; how lines are grouped into separate bills is decided
            // inside the procedure.
            pl.addParameter("@BillID", SqlDbType.BigInt, 8, billID);
            return StoreHouseNewData.Run("SH_AssetInOutStockBill_SplitUnBuyRK", pl);
        }

        /// <summary>
        /// 发起调拨入库审批
        /// </summary>
        public ReturnCode AllotInApproval(long billID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@BillID", SqlDbType.BigInt, 8, billID);
            // The submitter is the current SystemUsers.UserID rather than an argument.
            pl.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
            return StoreHouseNewData.Run("SH_AssetInOutStockBill_AllotInApproval", pl);
        }
        #endregion

        #region 删除
        public DataTable DeleteBuyInBill(string ids, long userID)
        {
            return StoreHouseNewData.Delete("SH_AssetInOutStockBill_DeleteBuyIn", ids, userID);
        }

        public DataTable DeleteUnBuyInBill(string ids, long userID)
        {
            return StoreHouseNewData.Delete("SH_AssetInOutStockBill_DeleteUnBuyIn", ids, userID);
        }

        public DataTable DeleteOutBill(string ids, long userID)
        {
            return StoreHouseNewData.Delete("SH_AssetInOutStockBill_DeleteOut", ids, userID);
        }

        public DataTable DeleteBackBill(string ids, long userID)
        {
            return StoreHouseNewData.Delete("SH_AssetInOutStockBill_DeleteBack", ids, userID);
        }
        #endregion

        #region 审核（流程回写）
        /// <summary>
        /// 退库单审核（1 通过，4 拒绝）
        /// </summary>
        public ReturnCode BackBillCheck(long billID, int checkStatus, long userID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@BillID", SqlDbType.BigInt, 8, billID);
            // checkStatus is forwarded unchanged. This method does not restrict it to the two
            // documented values.
            pl.addParameter("@CheckStatus", SqlDbType.Int, 4, checkStatus);
            pl.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            return StoreHouseNewData.Run("SH_AssetInOutStockBill_BackCheck", pl);
        }

        /// <summary>
        /// 出库类单据（busTypes：业务类型，逗号分隔）流程回写状态
        /// </summary>
        public ReturnCode OutBillCheck(int checkStatus, string incident, string busTypes)
        {
            // This overload has no connection and forwards null.
            return OutBillCheck(checkStatus, incident, busTypes, null);
        }

        public ReturnCode OutBillCheck(int checkStatus, string incident, string busTypes, SqlConnection conn)
        {
            // The standard workflow path names the incident @BPMIncident. ThirdOutBillCheck calls
            // the same procedure but binds the incident to the third-party incident parameter
            // instead.
            return BillCheck("SH_AssetInOutStockBill_OutCheck", checkStatus, incident, busTypes, "@BPMIncident", conn);
        }

        /// <summary>
        /// 报废处置单流程回写状态
        /// </summary>
        public ReturnCode BFCLBillCheck(int checkStatus, string incident)
        {
            // Scrap disposal has no business-type filter, so an empty busTypes string is sent.
            return BillCheck("SH_AssetInOutStockBill_ScrapDisposalCheck", checkStatus, incident, "", "@BPMIncident", null);
        }

        /// <summary>
        /// 第三方（蓝凌）流程回写：出库类单据
        /// </summary>
        public ReturnCode ThirdOutBillCheck(int checkStatus, string incident, string busTypes)
        {
            return ThirdOutBillCheck(checkStatus, incident, busTypes, null);
        }

        public ReturnCode ThirdOutBillCheck(int checkStatus, string incident, string busTypes, SqlConnection conn)
        {
            // Same procedure as OutBillCheck; only the name of the incident parameter differs.
            return BillCheck("SH_AssetInOutStockBill_OutCheck", checkStatus, incident, busTypes, "@LanLingBPMIncident", conn);
        }

        /// <summary>
        /// 第三方（蓝凌）流程回写：报废处置单
        /// </summary>
        public ReturnCode ThirdBFCLBillCheck(int checkStatus, string incident)
        {
            return BillCheck("SH_AssetInOutStockBill_ScrapDisposalCheck", checkStatus, incident, "", "@LanLingBPMIncident", null);
        }

        /// <summary>
        /// This is shared by all four write-back methods; only the procedure, the incident
        /// parameter name and the connection vary between them.
        /// </summary>
        private ReturnCode BillCheck(string procName, int checkStatus, string incident, string busTypes, string incidentParam, SqlConnection conn)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@CheckStatus", SqlDbType.Int, 4, checkStatus);
            // The parameter name comes from the caller, so a single helper can fill either
            // incident column; the value is declared with size 100.
            pl.addParameter(incidentParam, SqlDbType.NVarChar, 100, incident);
            // busTypes is a comma list of BusType codes declared with size 500, for example
            // "9201,9202".
            pl.addParameter("@BusTypes", SqlDbType.NVarChar, 500, busTypes);
            return StoreHouseNewData.Run(procName, pl, conn);
        }
        #endregion

        #region 跨分区调拨
        /// <summary>
        /// 按流程实例查调拨单：是否跨分区及调出、调入仓库
        /// </summary>
        public void CheckCrossAreaTransfer(string bpmIncident, SqlConnection conn, out long assetTransferID, out bool isCrossArea, out int outHouseID, out int inHouseID)
        {
            // This is the standard workflow lookup; the third-party variant below differs only in
            // the incident parameter name.
            CrossAreaTransfer("@BPMIncident", bpmIncident, conn, out assetTransferID, out isCrossArea, out outHouseID, out inHouseID);
        }

        public void ThirdCheckCrossAreaTransfer(string bpmIncident, SqlConnection conn, out long assetTransferID, out bool isCrossArea, out int outHouseID, out int inHouseID)
        {
            CrossAreaTransfer("@LanLingBPMIncident", bpmIncident, conn, out assetTransferID, out isCrossArea, out outHouseID, out inHouseID);
        }

        private void CrossAreaTransfer(string incidentParam, string incident, SqlConnection conn, out long assetTransferID, out bool isCrossArea, out int outHouseID, out int inHouseID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter(incidentParam, SqlDbType.NVarChar, 100, incident);
            DataTable dt = StoreHouseNewData.Proc("SH_AssetInOutStockBill_GetCrossAreaTransfer", pl, conn);
            // The out values are reset first so every out parameter is set even when nothing
            // matches; callers then see ID 0 and isCrossArea false.
            assetTransferID = 0; isCrossArea = false; outHouseID = 0; inHouseID = 0;
            // When no transfer matches the incident, the method returns with the defaults above.
            if (dt.Rows.Count == 0) return;
            // Only the first row is used; any further rows are ignored.
            DataRow dr = dt.Rows[0];
            assetTransferID = PublicFuction.CNullToInt64(dr["ID"]);
            outHouseID = PublicFuction.CNullToInt(dr["OutHouseId"]);
            inHouseID = PublicFuction.CNullToInt(dr["InHouseId"]);
            // 调出、调入城市不同即为跨分区
            isCrossArea = outHouseID != inHouseID;
        }

        /// <summary>
        /// 跨分区调拨：在调入分区生成非购置入库单，返回处理信息（空为成功）
        /// </summary>
        public string CreateCrossAreaUnBuyRKBill(long assetTransferID, int inHouseID, int outHouseID, SqlConnection conn, SqlConnection localProjectConn)
        {
            // The source transfer is read through localProjectConn, while the new bill is written
            // through conn in the Run call below.
            DataTable bill = QueryBuyInStockBillInfo(assetTransferID, localProjectConn);
            // The details are fetched before the existence check, so this query runs even when the
            // header turns out to be missing.
            DataTable detail = QueryBuyInStockDetailInfo(assetTransferID, localProjectConn);
            // The method stops before anything is written when the header is missing.
            if (bill.Rows.Count == 0) return "调拨单不存在!";
            ParameterList pl = new ParameterList();
            pl.addParameter("@FromBillID", SqlDbType.BigInt, 8, assetTransferID);
            pl.addParameter("@InHouseId", SqlDbType.Int, 4, inHouseID);
            pl.addParameter("@OutHouseId", SqlDbType.Int, 4, outHouseID);
            // The source bill number is taken from the first header row and sent along with the
            // new bill.
            pl.addParameter("@BillNo", SqlDbType.NVarChar, 100, PublicFuction.CNullToStr(bill.Rows[0]["BillNo"]));
            System.IO.StringWriter sw = new System.IO.StringWriter();
            // Renaming the table makes WriteXml emit each detail row as a Row element under the
            // document root.
            detail.TableName = "Row";
            // WriteXml writes every column the detail query returned, so the procedure receives
            // whatever that query selects.
            detail.WriteXml(sw);
            pl.addParameter("@DetailXml", SqlDbType.NVarChar, 0, sw.ToString());
            ReturnCode rc = StoreHouseNewData.Run("SH_AssetInOutStockBill_CreateCrossAreaUnBuyRK", pl, conn);
            // Failures come back as rc.Summary; a non-negative code yields the empty string that
            // the summary describes as success.
            return rc.Code < 0 ? rc.Summary : "";
        }
        #endregion
    }
}
