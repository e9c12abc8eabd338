/*
 * Serves warehouse bills that are either a returned-material record (type 4) or a warehouse bill
 * (any other type). GetNCStatus reads a bill's NC sync status. UploadFileToFinanceShare walks a
 * comma-separated ID list, looks up each bill number, lists its attachments and sends each one
 * through UploadFile. UploadFile posts the file as Base64 JSON to the configured image URL, judges
 * the reply through InterfaceRepush.IsSuccessResponse and logs the call. GetTableName and
 * GetNCBillType translate the local type number into a table name and an NC bill type.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.IO;
using System.Text;
using BelleRia;
using BelleRia.Base;
using Newtonsoft.Json;
using WyglClass.Charge;
using WyglClass.StoreHouse.Common.Enums;
using WyglClass.StoreHouse.Model;

namespace WyglClass.StoreHouse
{
    /// <summary>
    /// 仓库单据公共处理：NC同步状态、附件上传财务共享影像（影像接口地址 appSettings FinanceShareImageUrl）。
    /// 单据类型：1 入库，2 出库，3 红冲入库，4 退料（SH_Material_Returned），5 调拨出库，6 调拨入库
    /// </summary>
    public class CommonHandler
    {
        /// <summary>
        /// 单据的NC同步状态
        /// </summary>
        /// <param name="BillID">单据ID</param>
        /// <param name="TableType">单据类型（4 退料单，其它出入库单）</param>
        /// <returns>Code=100 时 ReturnData 为 NCSyncStatus；单据不存在时 Code=-100</returns>
        public ReturnCode GetNCStatus(long BillID, int TableType)
        {
            ReturnCode rc = new ReturnCode();
            ParameterList pl = new ParameterList();
            pl.addParameter("@BillID", SqlDbType.BigInt, 8, BillID);
            DataTable dt = new DataTable();
            // ISNULL turns a missing status into 0, so a bill that was never synced reports 0
            // rather than null; only a missing row counts as not found.
            DataSource.Query("SELECT ISNULL(NCSyncStatus,0) AS NCSyncStatus FROM " + GetTableName(TableType) + " WITH(NOLOCK) WHERE ID=@BillID", pl, dt);
            if (dt.Rows.Count == 0)
            {
                rc.Code = -100;
                rc.Summary = "单据不存在";
                return rc;
            }
            rc.Code = 100;
            rc.ReturnData = PublicFuction.CNullToInt(dt.Rows[0]["NCSyncStatus"]);
            return rc;
        }

        /// <summary>
        /// 单据的全部附件（System_NcFile，批次号为单据号）逐个上传财务共享影像，并写接口日志
        /// </summary>
        /// <param name="IDs">单据ID，逗号分隔</param>
        /// <param name="Type">单据类型</param>
        /// <returns>全部成功 Code=100；无附件 Code=99；有失败 Code=-100，Summary 为失败信息</returns>
        public ReturnCode UploadFileToFinanceShare(string IDs, int Type)
        {
            ReturnCode rc = new ReturnCode();
            string url = ConfigurationManager.AppSettings["FinanceShareImageUrl"];
            // Returned-material records keep their own number in ReturnBillNo, while their BillNo
            // column holds the source bill number. For type 4 the attachment batch is therefore
            // looked up by ReturnBillNo.
            string billNoColumn = Type == 4 ? "ReturnBillNo" : "BillNo";
            StringBuilder failMsg = new StringBuilder();
            int count = 0;
            // Null IDs become one empty entry, and blank or non-numeric entries are skipped; for
            // example, "12, x,15" uploads attachments for 12 and 15 only.
            foreach (string id in (IDs ?? "").Split(','))
            {
                long billID;
                if (!long.TryParse(id.Trim(), out billID))
                {
                    continue;
                }
                ParameterList pl = new ParameterList();
                pl.addParameter("@BillID", SqlDbType.BigInt, 8, billID);
                DataTable bill = new DataTable();
                DataSource.Query("SELECT " + billNoColumn + " AS BillNo FROM " + GetTableName(Type) + " WITH(NOLOCK) WHERE ID=@BillID", pl, bill);
                // An ID with no matching bill is skipped silently and adds no failure text.
                if (bill.Rows.Count == 0)
                {
                    continue;
                }
                string billNo = PublicFuction.CNullToStr(bill.Rows[0]["BillNo"]);
                DataTable files = new NcFileUpload().GetFileList(billNo, "", 0);
                foreach (DataRow file in files.Rows)
                {
                    // count includes every file tried, failed or not, so the 99 result means that
                    // no bill had any attachment.
                    count++;
                    string message;
                    if (!UploadFile(url, billID, billNo, Type, file, out message))
                    {
                        failMsg.Append("【" + billNo + "】" + PublicFuction.CNullToStr(file["FileName"]) + "：" + message + ";");
                    }
                }
            }
            // Failure takes precedence: one failed file among many still yields -100. Each failure
            // is listed with its bill number, file name and message.
            if (failMsg.Length > 0)
            {
                rc.Code = -100;
                rc.Summary = "上传财务共享失败：" + failMsg.ToString();
            }
            else if (count == 0)
            {
                rc.Code = 99;
                rc.Summary = "单据无附件";
            }
            else
            {
                rc.Code = 100;
                rc.Summary = "上传财务共享成功";
            }
            return rc;
        }

        /// <summary>
        /// 上传一个附件到财务共享影像，返回 MsgEntity（code=1 成功）
        /// </summary>
        private bool UploadFile(string url, long BillID, string BillNo, int Type, DataRow file, out string message)
        {
            string absUrl = PublicFuction.CNullToStr(file["AbsUrl"]);
            // A missing local file fails before any request is made, so no interface log row is
            // written for it.
            if (!File.Exists(absUrl))
            {
                message = "附件不存在";
                return false;
            }
            Dictionary<string, object> request = new Dictionary<string, object>();
            request["BillID"] = BillID;
            request["BillNo"] = BillNo;
            request["BillType"] = Type;
            request["FileName"] = PublicFuction.CNullToStr(file["FileName"]);
            request["FileType"] = PublicFuction.CNullToStr(file["FileType"]);
            // The whole file is read into memory and sent Base64-encoded inside the JSON body.
            request["FileContent"] = Convert.ToBase64String(File.ReadAllBytes(absUrl));
            string requestData = JsonConvert.SerializeObject(request);
            string response = StoreHouseBillSync.SoapWebServiceApplicationJson(url, requestData);
            // Success is judged by the image-upload rules of IsSuccessResponse, which also
            // supplies the message used in the caller's failure text.
            bool success = InterfaceRepush.IsSuccessResponse((int)InterfaceLogType.影像上传, response, out message);

            SHInterfaceLogE logE = new SHInterfaceLogE();
            logE.BillID = BillID;
            logE.BillNo = BillNo;
            logE.BillType = GetNCBillType(Type);
            logE.InterfaceType = (int)InterfaceLogType.影像上传;
            logE.RequestURL = url;
            logE.RequestData = requestData;
            logE.ResponseData = response;
            logE.IsSuccess = success ? 1 : 0;
            // A log row is written for every request that is sent, successful or not, with the
            // request and response bodies and the current user's ID.
            InterfaceRepush.AddLog(logE, BelleRia.Ado.SystemUsers.UserID);
            return success;
        }

        private static string GetTableName(int Type)
        {
            // Only type 4 maps to the returned-material table; every other value, including
            // unknown ones, maps to SH_StoreHouseBill.
            return Type == 4 ? "SH_Material_Returned" : "SH_StoreHouseBill";
        }

        /// <summary>
        /// 单据类型对应的NC单据类型（调拨出库、调拨入库两者编号互换）
        /// </summary>
        private static int GetNCBillType(int Type)
        {
            // Local 5 (transfer out) becomes NCBillType 6, and local 6 (transfer in) becomes 5.
            // Types 1 to 4 already share NC numbering and pass through unchanged.
            if (Type == 5) return (int)NCBillType.调拨出库单;
            if (Type == 6) return (int)NCBillType.调拨入库单;
            return Type;
        }
    }
}
