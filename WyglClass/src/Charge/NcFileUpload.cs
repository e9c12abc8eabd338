/*
 * Keeps the attachment records of a bill batch in System_NcFile and pushes them to NC. GetFileList
 * reads a batch's records and InsertFile adds one record for the current user. FileUpload reads
 * every record of a batch and loads each file from its AbsUrl on local disk. It sends them all,
 * base64-encoded, in one JSON request to the URL in appSettings NCFileUploadUrl, logs the
 * exchange, and returns the reply as MsgEntity JSON. A record must be inserted with a readable
 * AbsUrl before FileUpload can send it.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.IO;
using BelleRia;
using BelleRia.Base;
using Newtonsoft.Json;
using WyglClass.StoreHouse.Common.Enums;
using WyglClass.StoreHouse.Model;

namespace WyglClass.Charge
{
    /// <summary>
    /// 单据附件（System_NcFile，按单据批次号保存）及附件转存NC（NC附件接口地址 appSettings NCFileUploadUrl）
    /// </summary>
    public class NcFileUpload
    {
        /// <summary>
        /// 单据批次的附件列表
        /// </summary>
        /// <param name="BatchNo">批次号（单据号）</param>
        /// <param name="BussinessType">业务类型，空为不限</param>
        /// <param name="FileType">附件类型（1 生成的单据PDF，2 上传的附件），0 为不限</param>
        /// <returns>ID,FileID,FileName,URL,AbsUrl,FileType,BussinessType,UserName,CreateTime</returns>
        public DataTable GetFileList(string BatchNo, string BussinessType, int FileType)
        {
            // Both joins are left joins, so an attachment row is kept even with no matching
            // System_File or System_Users row; URL or UserName then come back null. FileID is
            // compared with System_File.FileID as a VARCHAR(50) string.
            string strSql = @"SELECT a.ID,a.FileID,a.FileName,f.URL,a.AbsUrl,a.FileType,a.BussinessType,u.UserName,a.CreateTime
                              FROM System_NcFile a WITH(NOLOCK)
                              LEFT JOIN System_File f WITH(NOLOCK) ON f.FileID=CONVERT(VARCHAR(50),a.FileID)
                              LEFT JOIN System_Users u WITH(NOLOCK) ON u.UserID=a.CreateUserID
                              WHERE a.BatchNo=@BatchNo";
            ParameterList pl = new ParameterList();
            pl.addParameter("@BatchNo", SqlDbType.VarChar, 100, BatchNo);
            // Each filter is added only when it is given, so a null or empty BussinessType, or a
            // FileType of 0 or below, leaves that column unfiltered. FileType 2, for example, adds
            // AND a.FileType=@FileType with the value '2' sent as text.
            if (!string.IsNullOrEmpty(BussinessType))
            {
                strSql += " AND a.BussinessType=@BussinessType";
                pl.addParameter("@BussinessType", SqlDbType.VarChar, 50, BussinessType);
            }
            if (FileType > 0)
            {
                strSql += " AND a.FileType=@FileType";
                pl.addParameter("@FileType", SqlDbType.VarChar, 10, FileType.ToString());
            }
            // Rows are ordered by CreateTime with ties broken by ID, and FileUpload sends the
            // files in this order.
            strSql += " ORDER BY a.CreateTime,a.ID";
            DataTable dt = new DataTable();
            DataSource.Query(strSql, pl, dt);
            return dt;
        }

        /// <summary>
        /// 保存单据附件信息
        /// </summary>
        /// <param name="FileName">附件名称</param>
        /// <param name="FileID">附件ID（System_File.FileID）</param>
        /// <param name="BatchNo">批次号（单据号）</param>
        /// <param name="BussinessType">业务类型</param>
        /// <param name="FileType">附件类型（1 生成的单据PDF，2 上传的附件）</param>
        /// <param name="AbsUrl">文件保存的完整路径</param>
        /// <returns>新附件信息ID</returns>
        public long InsertFile(string FileName, long FileID, string BatchNo, string BussinessType, string FileType, string AbsUrl)
        {
            // SCOPE_IDENTITY in the same batch returns the identity made by this insert, and
            // CreateTime comes from the database server clock.
            string strSql = @"INSERT INTO System_NcFile(FileName,FileID,BatchNo,BussinessType,FileType,AbsUrl,CreateUserID,CreateTime)
                              VALUES(@FileName,@FileID,@BatchNo,@BussinessType,@FileType,@AbsUrl,@CreateUserID,GETDATE())
                              SELECT SCOPE_IDENTITY() AS ID";
            ParameterList pl = new ParameterList();
            pl.addParameter("@FileName", SqlDbType.NVarChar, 200, FileName);
            pl.addParameter("@FileID", SqlDbType.BigInt, 8, FileID);
            pl.addParameter("@BatchNo", SqlDbType.VarChar, 100, BatchNo);
            pl.addParameter("@BussinessType", SqlDbType.VarChar, 50, BussinessType);
            pl.addParameter("@FileType", SqlDbType.VarChar, 10, FileType);
            pl.addParameter("@AbsUrl", SqlDbType.NVarChar, 500, AbsUrl);
            // The creator is always the logged-in user from SystemUsers; it is not a parameter.
            pl.addParameter("@CreateUserID", SqlDbType.BigInt, 8, BelleRia.Ado.SystemUsers.UserID);
            DataTable dt = new DataTable();
            DataSource.Query(strSql, pl, dt);
            // Returns 0 when the batch yields no row, so 0 means no ID was read.
            return dt.Rows.Count > 0 ? PublicFuction.CNullToInt64(dt.Rows[0]["ID"]) : 0;
        }

        /// <summary>
        /// 单据批次的全部附件转存NC
        /// </summary>
        /// <param name="BillNo">单据号</param>
        /// <param name="BatchNo">附件批次号</param>
        /// <returns>NC返回的 MsgEntity JSON（code=1 成功）</returns>
        public string FileUpload(string BillNo, string BatchNo)
        {
            // code starts as "0", so both early exits below report failure without calling NC or
            // writing an interface log.
            MsgEntity me = new MsgEntity();
            me.code = "0";
            DataTable dt = GetFileList(BatchNo, "", 0);
            if (dt.Rows.Count == 0)
            {
                me.msg = "没有需要上传的附件";
                return JsonConvert.SerializeObject(me);
            }

            List<Dictionary<string, object>> files = new List<Dictionary<string, object>>();
            // Every file is checked and read before anything is sent. The first missing AbsUrl
            // ends the call with that file's name, so a batch is sent whole or not at all.
            foreach (DataRow dr in dt.Rows)
            {
                string absUrl = PublicFuction.CNullToStr(dr["AbsUrl"]);
                if (!File.Exists(absUrl))
                {
                    me.msg = "附件【" + PublicFuction.CNullToStr(dr["FileName"]) + "】不存在";
                    return JsonConvert.SerializeObject(me);
                }
                Dictionary<string, object> file = new Dictionary<string, object>();
                file["FileName"] = PublicFuction.CNullToStr(dr["FileName"]);
                file["FileType"] = PublicFuction.CNullToStr(dr["FileType"]);
                // Each file is read fully into memory and inlined as base64, which makes the
                // request about a third larger than the files themselves.
                file["FileContent"] = Convert.ToBase64String(File.ReadAllBytes(absUrl));
                files.Add(file);
            }
            Dictionary<string, object> request = new Dictionary<string, object>();
            request["BillNo"] = BillNo;
            request["BatchNo"] = BatchNo;
            request["Files"] = files;

            string url = ConfigurationManager.AppSettings["NCFileUploadUrl"];
            string requestData = JsonConvert.SerializeObject(request);
            string response = WyglClass.StoreHouse.StoreHouseBillSync.SoapWebServiceApplicationJson(url, requestData);
            // A reply that is not valid JSON, or that deserializes to null, is kept as raw text in
            // msg with code "0". The caller still receives a MsgEntity either way.
            MsgEntity reply = null;
            try
            {
                reply = JsonConvert.DeserializeObject<MsgEntity>(response);
            }
            catch (JsonException)
            {
            }
            if (reply == null)
            {
                reply = new MsgEntity();
                reply.code = "0";
                reply.msg = response;
            }

            SHInterfaceLogE logE = new SHInterfaceLogE();
            logE.BillNo = BillNo;
            // BillType comes from the first attachment row's BussinessType, read as an int.
            logE.BillType = PublicFuction.CNullToInt(dt.Rows[0]["BussinessType"]);
            logE.InterfaceType = (int)InterfaceLogType.附件上传;
            logE.RequestURL = url;
            logE.RequestData = requestData;
            logE.ResponseData = response;
            // Only code "1" is logged as success; "0", null or any other value is stored as 0.
            logE.IsSuccess = reply.code == "1" ? 1 : 0;
            WyglClass.StoreHouse.InterfaceRepush.AddLog(logE, BelleRia.Ado.SystemUsers.UserID);

            return JsonConvert.SerializeObject(reply);
        }
    }

    /// <summary>
    /// 附件接口返回信息
    /// </summary>
    public class MsgEntity
    {
        /// <summary>
        /// 返回码：1 成功
        /// </summary>
        public string code { get; set; }

        /// <summary>
        /// 返回信息
        /// </summary>
        public string msg { get; set; }
    }
}
