/*
 * Pushes storehouse bills to the NC endpoint named by the NCStoreHouseSyncUrl app setting and
 * records each outcome. BillSubmit sends each query row as its own JSON request built by
 * BuildRequest. It judges the reply with InterfaceRepush.IsSuccessResponse, writes an interface
 * log entry and then sets the bill's NCSyncStatus through UpdateNCSyncStatus. SubmitReturnToNC
 * maps a push number to bill IDs and a bill type, checking storehouse-bill details first and
 * material-return bills second. It then reruns SH_NCSyncQuery and hands the matching rows to
 * BillSubmit. UpdateFileUploadTime stamps the current server time on whichever bill table holds
 * the given number.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Text;
using BelleRia;
using BelleRia.Base;
using Newtonsoft.Json;
using WyglClass.StoreHouse.Common.Enums;
using WyglClass.StoreHouse.Model;

namespace WyglClass.StoreHouse
{
    /// <summary>
    /// 单据同步NC：推送单据、退单重推、附件上传时间（NC接口地址 appSettings NCStoreHouseSyncUrl）
    /// </summary>
    public partial class StoreHouseNCSync
    {
        /// <summary>
        /// NC同步状态：同步成功
        /// </summary>
        public const int NCSyncSuccess = 1;

        /// <summary>
        /// NC同步状态：同步失败（可再次同步）
        /// </summary>
        public const int NCSyncFail = 5;

        /// <summary>
        /// 推送单据到NC：SH_NCSyncQuery 返回的每行为一张NC单据（PushBillNo），逐张推送并写接口日志，回写单据NC同步状态
        /// </summary>
        /// <param name="rows">SH_NCSyncQuery 的结果行（含 BillID、PushBillNo 及单据数据）</param>
        /// <param name="BillType">NC单据类型（NCBillType）</param>
        /// <param name="isAuto">是否自动同步（自动同步时日志操作人为0）</param>
        /// <returns>全部成功时 SuccessCode=1，否则为0，Message 为失败信息</returns>
        public NCOutput BillSubmit(DataRow[] rows, int BillType, bool isAuto)
        {
            // These defaults are what an empty call returns: with null or no rows the caller gets
            // SuccessCode "0" and the "no bills to sync" message, so an empty input does not count
            // as success.
            NCOutput output = new NCOutput();
            output.SuccessCode = "0";
            output.ErrCode = "";
            output.Message = "无需要同步的单据";
            if (rows == null || rows.Length == 0)
            {
                return output;
            }

            // The URL is read once per call and is used both for every row's request and in every
            // log entry.
            string url = ConfigurationManager.AppSettings["NCStoreHouseSyncUrl"];
            // Each failed row adds one "【billNo】message;" segment. The builder's length at the end
            // decides overall success, so a single failure makes the whole call return "0".
            StringBuilder failMsg = new StringBuilder();
            // Each failure with a parsed ErrCode overwrites this value, so only the last such code
            // is reported.
            string errCode = "";
            foreach (DataRow dr in rows)
            {
                // BillID and PushBillNo are optional columns. A missing BillID becomes 0, which
                // later makes UpdateNCSyncStatus skip the status write.
                long billID = dr.Table.Columns.Contains("BillID") ? PublicFuction.CNullToInt64(dr["BillID"]) : 0;
                string billNo = dr.Table.Columns.Contains("PushBillNo") ? PublicFuction.CNullToStr(dr["PushBillNo"]) : "";
                // An empty PushBillNo falls back to the BillNo column when it exists; otherwise
                // the log and failure text use an empty number.
                if (billNo.Length == 0 && dr.Table.Columns.Contains("BillNo"))
                {
                    billNo = PublicFuction.CNullToStr(dr["BillNo"]);
                }

                // Each row is posted on its own, so a failed row does not stop the rows after it.
                string request = BuildRequest(BillType, dr);
                string response = StoreHouseBillSync.SoapWebServiceApplicationJson(url, request);
                string message;
                // Success follows the shared response rules for the 单据同步 interface type rather
                // than any field of NCOutput. message receives the text used in the failure
                // summary.
                bool success = InterfaceRepush.IsSuccessResponse((int)InterfaceLogType.单据同步, response, out message);
                if (!success)
                {
                    failMsg.Append("【" + billNo + "】" + message + ";");
                    // The response is parsed only to pick up an ErrCode. A reply that is not valid
                    // JSON gives null from TryParse and adds no code.
                    NCOutput reply = TryParse(response);
                    if (reply != null && !string.IsNullOrEmpty(reply.ErrCode)) errCode = reply.ErrCode;
                }

                // A log entry is written for every row, whether it succeeded or failed, holding
                // the full request and response text.
                SHInterfaceLogE logE = new SHInterfaceLogE();
                logE.BillID = billID;
                logE.BillNo = billNo;
                logE.BillType = BillType;
                logE.InterfaceType = (int)InterfaceLogType.单据同步;
                logE.RequestURL = url;
                logE.RequestData = request;
                logE.ResponseData = response;
                logE.IsSuccess = success ? 1 : 0;
                // Automatic runs log operator 0, and manual runs log the current system user's ID.
                InterfaceRepush.AddLog(logE, isAuto ? 0 : BelleRia.Ado.SystemUsers.UserID);

                // Every row with a positive BillID ends with its own bill set to NCSyncSuccess (1)
                // or NCSyncFail (5), independent of the other rows.
                UpdateNCSyncStatus(BillType, billID, success);
            }

            // Example: with three rows where only B2 fails, SuccessCode is "0" and Message is
            // "【B2】reason;". Rows one and three are still marked as synced.
            output.SuccessCode = failMsg.Length == 0 ? "1" : "0";
            output.ErrCode = errCode;
            output.Message = failMsg.Length == 0 ? "同步成功" : failMsg.ToString();
            return output;
        }

        /// <summary>
        /// NC退单后重推：按推送单号找到单据，重新取NC同步数据并推送
        /// </summary>
        /// <param name="PushNCBillNo">推送NC单号（出入库明细 NCUniqueIdentifier 或退料单号）</param>
        public ReturnCode SubmitReturnToNC(string PushNCBillNo)
        {
            // Lookup failures return Code -100. After a push, Code is 100 only when BillSubmit
            // reports that every row succeeded.
            ReturnCode rc = new ReturnCode();
            ParameterList pl = new ParameterList();
            // The same parameter list serves both lookup queries below.
            pl.addParameter("@PushBillNo", SqlDbType.VarChar, 100, PushNCBillNo);
            DataTable dt = new DataTable();
            // DISTINCT collapses several details that share one NCUniqueIdentifier into one row
            // per bill.
            DataSource.Query(@"SELECT DISTINCT b.ID,b.BusinessFlag FROM SH_StoreHouseBillDetail d WITH(NOLOCK)
                               INNER JOIN SH_StoreHouseBill b WITH(NOLOCK) ON d.StoreHouseBillID=b.ID
                               WHERE d.NCUniqueIdentifier=@PushBillNo", pl, dt);
            int billType = 0;
            List<string> ids = new List<string>();
            foreach (DataRow dr in dt.Rows)
            {
                ids.Add(PublicFuction.CNullToStr(dr["ID"]));
                // When the push number spans several bills, the BusinessFlag of the last row read
                // sets billType for all of them.
                billType = GetNCBillType(PublicFuction.CNullToStr(dr["BusinessFlag"]));
            }
            // The material-return table is searched only when no storehouse bill matched. Bills
            // found there are always typed 退料单.
            if (ids.Count == 0)
            {
                dt = new DataTable();
                DataSource.Query("SELECT ID FROM SH_Material_Returned WITH(NOLOCK) WHERE ReturnBillNo=@PushBillNo", pl, dt);
                foreach (DataRow dr in dt.Rows)
                {
                    ids.Add(PublicFuction.CNullToStr(dr["ID"]));
                    billType = (int)NCBillType.退料单;
                }
            }
            if (ids.Count == 0)
            {
                rc.Code = -100;
                rc.Summary = "未找到推送单号为【" + PushNCBillNo + "】的单据";
                return rc;
            }

            DataTable tbNCMaster = new DataTable();
            ParameterList paramList = new ParameterList();
            // All matched IDs go to the procedure as one comma-separated string, for example
            // "12,15".
            paramList.addParameter("@BillIDs", SqlDbType.VarChar, 0, string.Join(",", ids));
            paramList.addParameter("@BillType", SqlDbType.Int, 2, billType);
            DataSource.RunProc("SH_NCSyncQuery", paramList, tbNCMaster);
            // When the result has a PushBillNo column, rows are narrowed to the requested number.
            // Single quotes are doubled so the value stays one string literal in the DataTable
            // filter expression.
            DataRow[] rows = tbNCMaster.Columns.Contains("PushBillNo")
                ? tbNCMaster.Select("PushBillNo='" + PushNCBillNo.Replace("'", "''") + "'")
                : tbNCMaster.Select();
            // If the filter matches nothing, every returned row is pushed instead, so other push
            // numbers of the same bills are sent again.
            if (rows.Length == 0)
            {
                rows = tbNCMaster.Select();
            }
            if (rows.Length == 0)
            {
                rc.Code = -100;
                rc.Summary = "单据【" + PushNCBillNo + "】无需要同步的数据";
                return rc;
            }

            // isAuto is false, so the log records the current user as operator.
            NCOutput output = BillSubmit(rows, billType, false);
            rc.Code = output.SuccessCode == "1" ? 100 : -100;
            rc.Summary = output.Message;
            return rc;
        }

        /// <summary>
        /// 修改入库/退库批次的附件上传时间
        /// </summary>
        /// <param name="BillNo">单据号（附件批次号）</param>
        public void UpdateFileUploadTime(string BillNo)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@BillNo", SqlDbType.VarChar, 100, BillNo);
            // Both updates run in one batch, matching BillNo in SH_StoreHouseBill and ReturnBillNo
            // in SH_Material_Returned. A number found in neither table changes no rows.
            DataSource.Execute(@"UPDATE SH_StoreHouseBill SET FileUploadTime=GETDATE() WHERE BillNo=@BillNo
                                 UPDATE SH_Material_Returned SET FileUploadTime=GETDATE() WHERE ReturnBillNo=@BillNo", pl);
        }

        /// <summary>
        /// 回写单据NC同步状态（退料单写 SH_Material_Returned，其它写 SH_StoreHouseBill）
        /// </summary>
        internal static void UpdateNCSyncStatus(int BillType, long BillID, bool success)
        {
            // Non-positive IDs skip the update; BillSubmit passes 0 for rows without a BillID
            // column.
            if (BillID <= 0) return;
            // 退料单 and 资产退料单 write to SH_Material_Returned, and every other type writes to
            // SH_StoreHouseBill. Only these two literals are concatenated into the SQL; ID and
            // status are bound as parameters.
            string table = (BillType == (int)NCBillType.退料单 || BillType == (int)NCBillType.资产退料单) ? "SH_Material_Returned" : "SH_StoreHouseBill";
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 8, BillID);
            pl.addParameter("@NCSyncStatus", SqlDbType.Int, 4, success ? NCSyncSuccess : NCSyncFail);
            DataSource.Execute("UPDATE " + table + " SET NCSyncStatus=@NCSyncStatus WHERE ID=@ID", pl);
        }

        /// <summary>
        /// 业务标志对应的NC单据类型
        /// </summary>
        internal static int GetNCBillType(string BusinessFlag)
        {
            // Any flag not listed, including null or empty, falls through to 入库单. For example,
            // "9016" gives 出库单 and "9008" gives 调拨出库单.
            switch (BusinessFlag)
            {
                case "9011":
                    return (int)NCBillType.红冲入库单;
                case "9005":
                case "9006":
                case "9007":
                case "9016":
                case "9017":
                    return (int)NCBillType.出库单;
                case "9008":
                    return (int)NCBillType.调拨出库单;
                case "9009":
                    return (int)NCBillType.调拨入库单;
                default:
                    return (int)NCBillType.入库单;
            }
        }

        /// <summary>
        /// NC请求：单据类型 + 单据数据（列名:值）
        /// </summary>
        internal static string BuildRequest(int BillType, DataRow dr)
        {
            // Every column of the row is copied under its own name, with DBNull turned into null.
            // The result serializes as {"BillType":…,"Data":{"BillID":…,"PushBillNo":…,…}}.
            Dictionary<string, object> data = new Dictionary<string, object>();
            foreach (DataColumn col in dr.Table.Columns)
            {
                data[col.ColumnName] = dr[col] == DBNull.Value ? null : dr[col];
            }
            Dictionary<string, object> request = new Dictionary<string, object>();
            request["BillType"] = BillType;
            request["Data"] = data;
            return JsonConvert.SerializeObject(request);
        }

        /// <summary>
        /// Swallows JSON parse errors and returns null, so a reply that is not NCOutput JSON cannot
        /// abort the push loop.
        /// </summary>
        private static NCOutput TryParse(string response)
        {
            try
            {
                return JsonConvert.DeserializeObject<NCOutput>(response);
            }
            catch (JsonException)
            {
                return null;
            }
        }
    }
}
