/*
 * Pushes the asset-class lines of an out bill or a returned-material bill to the NC asset
 * interface. Each public method supplies its own query, and Submit runs it. Submit builds one JSON
 * request, taking the header from the first row and a Details list from all rows, and posts it to
 * the NCAssetSyncUrl setting. It then logs the call through InterfaceRepush.AddLog and writes the
 * outcome to the bill with StoreHouseNCSync.UpdateNCSyncStatus. Because the logged body is exactly
 * what was sent, InterfaceRepush can later resend it unchanged. A bill with no matching lines
 * returns a failure result without posting, logging or touching the sync status.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using BelleRia;
using BelleRia.Base;
using Newtonsoft.Json;
using WyglClass.StoreHouse.Common.Enums;
using WyglClass.StoreHouse.Model;

namespace WyglClass.StoreHouse
{
    /// <summary>
    /// 资产类物料（物料类别 4、5）出库单/退料单同步NC资产（NC接口地址 appSettings NCAssetSyncUrl）
    /// </summary>
    public class StoreHouseNCAssetSync
    {
        /// <summary>
        /// 资产出库单同步NC
        /// </summary>
        /// <param name="BillID">出库单ID（SH_StoreHouseBill.ID）</param>
        /// <param name="isAuto">是否自动同步（自动同步时日志操作人为0）</param>
        public NCOutput OutBillSubmit(long BillID, bool isAuto)
        {
            // Keeps only detail lines with MaterialCategory 4 or 5; a NULL category counts as 0
            // and is excluded. Header columns repeat on every row.
            string strSql = @"SELECT b.ID AS BillID,b.BillNo,b.BusinessFlag,CONVERT(VARCHAR(10),b.InOutOpdate,121) AS BillDate,b.StoreHouseID,sh.StoreHouseName,
                                d.ID AS BillDetailID,d.MaterialID,m.MaterialCode,m.MaterialName,m.Spec,d.MaterialCategory,d.BatchNo,d.Amount,d.Price,d.Balance,d.NoTaxAmount,d.TaxRate
                              FROM SH_StoreHouseBill b WITH(NOLOCK)
                              INNER JOIN SH_StoreHouseBillDetail d WITH(NOLOCK) ON d.StoreHouseBillID=b.ID
                              LEFT JOIN SH_StoreHouse sh WITH(NOLOCK) ON b.StoreHouseID=sh.ID
                              LEFT JOIN SH_Material m WITH(NOLOCK) ON d.MaterialID=m.ID
                              WHERE b.ID=@BillID AND ISNULL(d.MaterialCategory,0) IN (4,5)
                              ORDER BY d.ID";
            // This bill type value is sent in the request, stored in the log and used for the
            // status write-back.
            return Submit(strSql, BillID, (int)NCBillType.资产出库单, isAuto);
        }

        /// <summary>
        /// 资产退料单同步NC
        /// </summary>
        /// <param name="ReturnID">退料单ID（SH_Material_Returned.ID）</param>
        /// <param name="isAuto">是否自动同步（自动同步时日志操作人为0）</param>
        public NCOutput ReturnBillSubmit(long ReturnID, bool isAuto)
        {
            // Return lines are joined back to their original out-bill detail for material,
            // category, batch, price and tax rate, while quantity and no-tax amount come from the
            // return line. Lines with a no-tax amount of 0 or less are skipped. BillNo here is the
            // return bill number, and the warehouse comes from the original out bill.
            string strSql = @"SELECT r.ID AS BillID,r.ReturnBillNo AS BillNo,r.BillNo AS StoreHouseBillNo,CONVERT(VARCHAR(10),r.ReturnDate,121) AS BillDate,b.StoreHouseID,sh.StoreHouseName,
                                rd.ID AS BillDetailID,d.MaterialID,m.MaterialCode,m.MaterialName,m.Spec,d.MaterialCategory,d.BatchNo,rd.Amount,d.Price,rd.NoTaxAmount,d.TaxRate
                              FROM SH_Material_Returned r WITH(NOLOCK)
                              INNER JOIN SH_Material_Returned_Detail rd WITH(NOLOCK) ON rd.ReturnedID=r.ID
                              LEFT JOIN SH_StoreHouseBillDetail d WITH(NOLOCK) ON rd.StoreHouseBillDetailID=d.ID
                              LEFT JOIN SH_StoreHouseBill b WITH(NOLOCK) ON d.StoreHouseBillID=b.ID
                              LEFT JOIN SH_StoreHouse sh WITH(NOLOCK) ON b.StoreHouseID=sh.ID
                              LEFT JOIN SH_Material m WITH(NOLOCK) ON d.MaterialID=m.ID
                              WHERE r.ID=@BillID AND ISNULL(d.MaterialCategory,0) IN (4,5) AND rd.NoTaxAmount>0
                              ORDER BY rd.ID";
            return Submit(strSql, ReturnID, (int)NCBillType.资产退料单, isAuto);
        }

        /// <summary>
        /// 取单据的资产明细，表头取第一行，明细为全部行，推送NC并写日志、回写同步状态
        /// </summary>
        private NCOutput Submit(string strSql, long BillID, int BillType, bool isAuto)
        {
            // Starts as a failure result, so the early return below reports SuccessCode "0".
            NCOutput output = new NCOutput();
            output.SuccessCode = "0";
            output.ErrCode = "";

            ParameterList pl = new ParameterList();
            pl.addParameter("@BillID", SqlDbType.BigInt, 8, BillID);
            DataTable dt = new DataTable();
            DataSource.Query(strSql, pl, dt);
            // No asset lines means nothing is posted, logged or written back, and the caller gets
            // a failure code with a message saying no sync is needed.
            if (dt.Rows.Count == 0)
            {
                output.Message = "单据无资产类明细，无需同步";
                return output;
            }

            // Header fields are taken from the first row only, which is the lowest detail ID.
            DataRow head = dt.Rows[0];
            Dictionary<string, object> request = new Dictionary<string, object>();
            request["BillType"] = BillType;
            request["BillID"] = BillID;
            request["BillNo"] = PublicFuction.CNullToStr(head["BillNo"]);
            request["BillDate"] = PublicFuction.CNullToStr(head["BillDate"]);
            request["StoreHouseID"] = PublicFuction.CNullToInt64(head["StoreHouseID"]);
            request["StoreHouseName"] = PublicFuction.CNullToStr(head["StoreHouseName"]);
            List<Dictionary<string, object>> details = new List<Dictionary<string, object>>();
            // One Details entry per row, in the query's detail-ID order.
            foreach (DataRow dr in dt.Rows)
            {
                Dictionary<string, object> detail = new Dictionary<string, object>();
                detail["BillDetailID"] = PublicFuction.CNullToInt64(dr["BillDetailID"]);
                detail["MaterialID"] = PublicFuction.CNullToInt64(dr["MaterialID"]);
                detail["MaterialCode"] = PublicFuction.CNullToStr(dr["MaterialCode"]);
                detail["MaterialName"] = PublicFuction.CNullToStr(dr["MaterialName"]);
                detail["Spec"] = PublicFuction.CNullToStr(dr["Spec"]);
                detail["MaterialCategory"] = PublicFuction.CNullToInt(dr["MaterialCategory"]);
                detail["BatchNo"] = PublicFuction.CNullToStr(dr["BatchNo"]);
                detail["Amount"] = PublicFuction.CNullToDec(dr["Amount"]);
                detail["Price"] = PublicFuction.CNullToDec(dr["Price"]);
                detail["NoTaxAmount"] = PublicFuction.CNullToDec(dr["NoTaxAmount"]);
                detail["TaxRate"] = PublicFuction.CNullToStr(dr["TaxRate"]);
                details.Add(detail);
            }
            request["Details"] = details;

            // The same URL is stored in the log, so a later resend goes to the address this call
            // used.
            string url = ConfigurationManager.AppSettings["NCAssetSyncUrl"];
            string requestData = JsonConvert.SerializeObject(request);
            string response = StoreHouseBillSync.SoapWebServiceApplicationJson(url, requestData);
            string message;
            // Judged as an asset-sync reply, that is an NCOutput whose SuccessCode must be "1".
            bool success = InterfaceRepush.IsSuccessResponse((int)InterfaceLogType.资产同步, response, out message);

            SHInterfaceLogE logE = new SHInterfaceLogE();
            logE.BillID = BillID;
            logE.BillNo = PublicFuction.CNullToStr(head["BillNo"]);
            logE.BillType = BillType;
            logE.InterfaceType = (int)InterfaceLogType.资产同步;
            logE.RequestURL = url;
            logE.RequestData = requestData;
            logE.ResponseData = response;
            logE.IsSuccess = success ? 1 : 0;
            // Automatic syncs log operator 0, and manual ones log the current user's ID.
            InterfaceRepush.AddLog(logE, isAuto ? 0 : BelleRia.Ado.SystemUsers.UserID);
            // The sync status is written back on both success and failure.
            StoreHouseNCSync.UpdateNCSyncStatus(BillType, BillID, success);

            output.SuccessCode = success ? "1" : "0";
            // Failure messages are prefixed with the bill number in 【】 brackets, followed by the
            // parsed reply message or the raw response.
            output.Message = success ? "同步成功" : "【" + logE.BillNo + "】" + message;
            return output;
        }
    }
}
