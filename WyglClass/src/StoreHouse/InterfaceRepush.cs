/*
 * Keeps the SH_InterfaceLog table of outbound interface calls. AddLog inserts one row per call,
 * and the two LogList overloads read rows newest first. RepushInterface reads a logged row's
 * stored URL and request body and posts them again through
 * StoreHouseBillSync.SoapWebServiceApplicationJson. It judges the reply with IsSuccessResponse,
 * then overwrites that same row's response, success flag and time rather than adding a new row.
 * For bill and asset sync types it also writes the outcome back to the bill through
 * StoreHouseNCSync.UpdateNCSyncStatus. batchRepushFailed drives RepushInterface over every row
 * still flagged as failed.
 */
using System;
using System.Data;
using BelleRia;
using BelleRia.Base;
using Newtonsoft.Json;
using WyglClass.StoreHouse.Common.Enums;
using WyglClass.StoreHouse.Model;

namespace WyglClass.StoreHouse
{
    /// <summary>
    /// NC接口日志（SH_InterfaceLog）：日志写入、查询与失败重推（页面 InterfaceRepushList 调用）
    /// </summary>
    public class InterfaceRepush
    {
        /// <summary>
        /// Shared column list on alias a, so the full list, the paged list and the single-row read
        /// in RepushInterface all return the same columns; a column added here reaches all three
        /// queries and must exist on SH_InterfaceLog.
        /// </summary>
        private const string LogColumns = "a.ID,a.BillID,a.BillNo,a.BillType,a.InterfaceType,a.RequestURL,a.RequestMsg,a.ResponseMsg,a.IsSuccess,a.CreateUserID,a.CreateTime";

        /// <summary>
        /// 接口日志列表（全部）
        /// </summary>
        /// <param name="Condition">页面查询条件（PublicFrame.FormatCondition 生成，表别名 a）</param>
        public DataTable LogList(string Condition)
        {
            // Condition is appended straight after WHERE 1=1, so it must be empty or begin with
            // AND and use alias a; an empty Condition returns every log row. Ordering by ID after
            // CreateTime keeps rows that share a time in a fixed order.
            string strSql = "SELECT " + LogColumns + " FROM SH_InterfaceLog a WITH(NOLOCK) WHERE 1=1 " + Condition + " ORDER BY a.CreateTime DESC,a.ID DESC";
            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);
            return dt;
        }

        /// <summary>
        /// 接口日志列表（分页，按创建时间倒序）
        /// </summary>
        /// <param name="Condition">页面查询条件（表别名 a）</param>
        /// <param name="FromRow">开始行（从1开始）</param>
        /// <param name="ToRow">结束行</param>
        public DataTable LogList(string Condition, int FromRow, int ToRow)
        {
            // Rows are numbered from 1 in the same order as the unpaged list, and BETWEEN includes
            // both ends: FromRow 21 and ToRow 40 return the second page of 20 rows. A FromRow
            // above ToRow gives an empty table.
            string strSql = "SELECT * FROM (SELECT ROW_NUMBER() OVER(ORDER BY a.CreateTime DESC,a.ID DESC) AS RowIndex," + LogColumns +
                " FROM SH_InterfaceLog a WITH(NOLOCK) WHERE 1=1 " + Condition + ") t WHERE t.RowIndex BETWEEN @FromRow AND @ToRow ORDER BY t.RowIndex";
            ParameterList pl = new ParameterList();
            pl.addParameter("@FromRow", SqlDbType.Int, 4, FromRow);
            pl.addParameter("@ToRow", SqlDbType.Int, 4, ToRow);
            DataTable dt = new DataTable();
            DataSource.Query(strSql, pl, dt);
            return dt;
        }

        /// <summary>
        /// 重推一条接口日志：把原请求再次发往原地址，按返回更新日志；单据/资产同步成功时回写单据NC同步状态
        /// </summary>
        /// <param name="ID">日志ID</param>
        public ReturnCode RepushInterface(long ID)
        {
            ReturnCode rc = new ReturnCode();
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 8, ID);
            DataTable dt = new DataTable();
            // Reads the one log row by key so that dr holds InterfaceType, RequestURL, RequestMsg,
            // BillType and BillID for the steps below.
            DataSource.Query("SELECT " + LogColumns + " FROM SH_InterfaceLog a WITH(NOLOCK) WHERE a.ID=@ID", pl, dt);
            // An unknown ID returns -100 before anything is sent or written.
            if (dt.Rows.Count == 0)
            {
                rc.Code = -100;
                rc.Summary = "接口日志不存在";
                return rc;
            }
            DataRow dr = dt.Rows[0];
            int interfaceType = PublicFuction.CNullToInt(dr["InterfaceType"]);
            // The stored body is resent exactly as first logged to the stored URL; the request is
            // not rebuilt from the bill's current data.
            string response = StoreHouseBillSync.SoapWebServiceApplicationJson(PublicFuction.CNullToStr(dr["RequestURL"]), PublicFuction.CNullToStr(dr["RequestMsg"]));
            string message;
            // message ends up as the parsed reply text, or the raw response when the reply could
            // not be parsed.
            bool success = IsSuccessResponse(interfaceType, response, out message);

            ParameterList pu = new ParameterList();
            pu.addParameter("@ID", SqlDbType.BigInt, 8, ID);
            pu.addParameter("@ResponseMsg", SqlDbType.NVarChar, 0, response);
            pu.addParameter("@IsSuccess", SqlDbType.Int, 4, success ? 1 : 0);
            // Updates the existing row and resets CreateTime to the database time, so the row
            // keeps only the latest attempt and moves to the top of the time-ordered lists. A row
            // that now succeeds gets IsSuccess 1 and drops out of the set that batchRepushFailed
            // selects.
            DataSource.Execute("UPDATE SH_InterfaceLog SET ResponseMsg=@ResponseMsg,IsSuccess=@IsSuccess,CreateTime=GETDATE() WHERE ID=@ID", pu);

            // Only bill and asset sync rows have a bill whose NC sync status is written back;
            // other interface types only update the log row.
            if (interfaceType == (int)InterfaceLogType.单据同步 || interfaceType == (int)InterfaceLogType.资产同步)
            {
                StoreHouseNCSync.UpdateNCSyncStatus(PublicFuction.CNullToInt(dr["BillType"]), PublicFuction.CNullToInt64(dr["BillID"]), success);
            }

            // 100 means success and -100 failure; the failure summary appends the parsed message,
            // or the raw response when parsing failed.
            rc.Code = success ? 100 : -100;
            rc.Summary = success ? "重推成功" : "重推失败：" + message;
            return rc;
        }

        /// <summary>
        /// 批量重推全部调用失败的接口日志
        /// </summary>
        public void batchRepushFailed()
        {
            DataTable dt = new DataTable();
            // The failed IDs are read once up front and resent in ascending ID order. Each call's
            // return code is not checked, so a failed resend does not stop the loop; an exception
            // thrown inside RepushInterface does.
            DataSource.Query("SELECT ID FROM SH_InterfaceLog WITH(NOLOCK) WHERE IsSuccess=0 ORDER BY ID", null, dt);
            foreach (DataRow dr in dt.Rows)
            {
                RepushInterface(PublicFuction.CNullToInt64(dr["ID"]));
            }
        }

        /// <summary>
        /// 写接口日志
        /// </summary>
        /// <param name="e">日志内容（RequestData/ResponseData 存入 RequestMsg/ResponseMsg）</param>
        /// <param name="CreateUserID">操作人，自动同步时为0</param>
        internal static void AddLog(SHInterfaceLogE e, long CreateUserID)
        {
            // CreateTime comes from the database clock via GETDATE(), which is the same clock
            // RepushInterface uses when it refreshes a row.
            string strSql = @"INSERT INTO SH_InterfaceLog(BillID,BillNo,BillType,InterfaceType,RequestURL,RequestMsg,ResponseMsg,IsSuccess,CreateUserID,CreateTime)
                              VALUES(@BillID,@BillNo,@BillType,@InterfaceType,@RequestURL,@RequestMsg,@ResponseMsg,@IsSuccess,@CreateUserID,GETDATE())";
            ParameterList pl = new ParameterList();
            pl.addParameter("@BillID", SqlDbType.BigInt, 8, e.BillID);
            pl.addParameter("@BillNo", SqlDbType.VarChar, 100, e.BillNo);
            pl.addParameter("@BillType", SqlDbType.Int, 4, (int)e.BillType);
            pl.addParameter("@InterfaceType", SqlDbType.Int, 4, e.InterfaceType);
            pl.addParameter("@RequestURL", SqlDbType.VarChar, 500, e.RequestURL);
            // RequestData is the body that RepushInterface later resends verbatim, so it must hold
            // exactly what was posted.
            pl.addParameter("@RequestMsg", SqlDbType.NVarChar, 0, e.RequestData);
            pl.addParameter("@ResponseMsg", SqlDbType.NVarChar, 0, e.ResponseData);
            // IsSuccess is stored as given; batchRepushFailed selects rows where it equals 0.
            pl.addParameter("@IsSuccess", SqlDbType.Int, 4, e.IsSuccess);
            // Zero for automatic syncs, which is what StoreHouseNCAssetSync passes when isAuto is
            // true.
            pl.addParameter("@CreateUserID", SqlDbType.BigInt, 8, CreateUserID);
            DataSource.Execute(strSql, pl);
        }

        /// <summary>
        /// 按接口类型解析返回：单据/资产同步返回 NCOutput（SuccessCode=1 成功），附件/影像上传返回 MsgEntity（code=1 成功）
        /// </summary>
        internal static bool IsSuccessResponse(int interfaceType, string response, out string message)
        {
            // Defaults message to the raw response, so callers still get text when the reply
            // yields no object or is not valid JSON.
            message = response;
            try
            {
                // Bill and asset sync replies are read as NCOutput, where success is the string
                // "1" in SuccessCode. Every other interface type falls through to MsgEntity, where
                // success is the string "1" in code.
                if (interfaceType == (int)InterfaceLogType.单据同步 || interfaceType == (int)InterfaceLogType.资产同步)
                {
                    NCOutput output = JsonConvert.DeserializeObject<NCOutput>(response);
                    // A reply that deserializes to no object counts as a failure, and message
                    // stays the raw response.
                    if (output == null) return false;
                    message = output.Message;
                    return output.SuccessCode == "1";
                }
                WyglClass.Charge.MsgEntity me = JsonConvert.DeserializeObject<WyglClass.Charge.MsgEntity>(response);
                if (me == null) return false;
                message = me.msg;
                return me.code == "1";
            }
            catch (JsonException)
            {
                // Malformed JSON is reported as a failure, not thrown to the caller, and message
                // keeps the raw text. Only JsonException is caught here.
                return false;
            }
        }
    }
}
