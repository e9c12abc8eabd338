using System;
using System.Collections.Generic;
using System.Data;
using BelleRia.Base;
using BelleRia.Log;
using Newtonsoft.Json;

namespace WyglClass.Charge
{
    /// <summary>
    /// 银行托收-代扣批次（Wygl_Charge_KftRemittingBank，明细 Wygl_Charge_KftRemittingBankDetail）发送银行、回盘、支付入账、删除；通联托收文件数据
    /// 批次状态 KStatus：0待发送，1待回盘，2已回盘，3业务存疑，4失败，-1已删除；明细状态：4待回盘，3已回盘(扣款成功)，5扣款失败
    /// 银行地址取 web.config appSettings["TrustPayBankUrl" + 银行类型]（1..5）
    /// </summary>
    public partial class ChargeRemittingBank
    {
        /// <summary>
        /// Shared by all instances; PostToBank writes each outgoing message and each raw reply
        /// here.
        /// </summary>
        private static ILogger trustPayLog = new DBLogger();

        #region 发送
        /// <summary>
        /// Each numbered send entry fixes a bank type from 1 to 5, which selects the appSettings
        /// key TrustPayBankUrl1 to TrustPayBankUrl5.
        /// </summary>
        public string TrustPaySend(Int64 ID) { return TrustPaySendBank(ID, 1); }
        public string TrustPaySend2(Int64 ID) { return TrustPaySendBank(ID, 2); }
        public string TrustPaySend3(Int64 ID) { return TrustPaySendBank(ID, 3); }
        public string TrustPaySend4(Int64 ID) { return TrustPaySendBank(ID, 4); }
        public string TrustPaySend5(Int64 ID) { return TrustPaySendBank(ID, 5); }

        /// <summary>
        /// 批次发送银行：报文 {"service":"trustpay.send","batNo":..,"totalNum":..,"totalMoney":..,"details":[{"detailNo","bankCardID","bankCardName","money"}]}；
        /// 银行受理(code 0)后批次待回盘、明细待回盘，否则批次失败
        /// </summary>
        private string TrustPaySendBank(Int64 ID, int BankType)
        {
            // A missing or soft-deleted batch (KStatus -1) returns early without contacting the
            // bank.
            DataTable dtBatch = GetTrustPayBatch(ID);
            if (dtBatch.Rows.Count == 0)
            {
                return "批次不存在";
            }
            DataTable dtDetail = new DataTable();
            ParameterList pl = new ParameterList();
            pl.addParameter("@KftID", SqlDbType.BigInt, 0, ID);
            // Lines are read in ID order, and each line ID is sent as detailNo, which the result
            // query later maps back to the row.
            BelleRia.DataSource.Query("select ID,BankCardID,BankCardName,Money from Wygl_Charge_KftRemittingBankDetail with(nolock) where KftID=@KftID order by ID", pl, dtDetail);

            List<object> details = new List<object>();
            foreach (DataRow dr in dtDetail.Rows)
            {
                details.Add(new
                {
                    detailNo = PublicFuction.CNullToStr(dr["ID"]),
                    bankCardID = PublicFuction.CNullToStr(dr["BankCardID"]),
                    bankCardName = PublicFuction.CNullToStr(dr["BankCardName"]),
                    money = PublicFuction.CNullToDec(dr["Money"])
                });
            }
            // Totals come from the stored batch row rather than from summing the lines, so the
            // message carries whatever TotalNum and TotalMoney were saved.
            string json = JsonConvert.SerializeObject(new
            {
                service = "trustpay.send",
                batNo = PublicFuction.CNullToStr(dtBatch.Rows[0]["BatNo"]),
                totalNum = PublicFuction.CNullToInt(dtBatch.Rows[0]["TotalNum"]),
                totalMoney = PublicFuction.CNullToDec(dtBatch.Rows[0]["TotalMoney"]),
                details = details
            });
            TrustPayResponse rsp = PostToBank(BankType, json);
            // Only the exact code "0" counts as accepted; a missing URL or an unparseable reply
            // arrives here as "-1" and marks the batch failed.
            bool accepted = rsp.code == "0";
            pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 0, ID);
            // Accepted sets the batch to 1 (awaiting result), otherwise to 4 (failed), a status
            // that BiztranDelete later allows to be deleted.
            pl.addParameter("@KStatus", SqlDbType.Int, 0, accepted ? 1 : 4);
            pl.addParameter("@Remark", SqlDbType.NVarChar, 500, PublicFuction.CNullToStr(rsp.msg));
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, BelleRia.Ado.SystemUsers.UserID);
            // Both statements run in one Execute call; the detail update is appended only on
            // acceptance, so lines of a rejected batch keep their earlier status.
            string sql = "update Wygl_Charge_KftRemittingBank set KStatus=@KStatus,SubDate=getdate(),Remark=@Remark,UpdateUserID=@UserID where ID=@ID \r\n";
            if (accepted)
            {
                sql += "update Wygl_Charge_KftRemittingBankDetail set KStatus=4 where KftID=@ID \r\n";
            }
            BelleRia.DataSource.Execute(sql, pl);
            return accepted ? "发送成功" : "发送失败：" + rsp.msg;
        }
        #endregion

        #region 回盘
        /// <summary>
        /// All five entries forward the caller's bank type unchanged; the number in the name does
        /// not select the bank.
        /// </summary>
        public string TrustPayBack(Int64 ID, int BankType) { return TrustPayBackBank(ID, BankType); }
        public string TrustPayBack2(Int64 ID, int BankType) { return TrustPayBackBank(ID, BankType); }
        public string TrustPayBack3(Int64 ID, int BankType) { return TrustPayBackBank(ID, BankType); }
        public string TrustPayBack4(Int64 ID, int BankType) { return TrustPayBackBank(ID, BankType); }
        public string TrustPayBack5(Int64 ID, int BankType) { return TrustPayBackBank(ID, BankType); }

        /// <summary>
        /// 查询批次扣款结果：报文 {"service":"trustpay.query","batNo":..}，回执 details 每笔 status S成功/F失败/P处理中；
        /// 成功明细已回盘、失败明细扣款失败；没有处理中的明细时批次已回盘，并由存储过程 Charge_TrustPayBack 对成功明细入账
        /// </summary>
        private string TrustPayBackBank(Int64 ID, int BankType)
        {
            DataTable dtBatch = GetTrustPayBatch(ID);
            if (dtBatch.Rows.Count == 0)
            {
                return "批次不存在";
            }
            string json = JsonConvert.SerializeObject(new
            {
                service = "trustpay.query",
                batNo = PublicFuction.CNullToStr(dtBatch.Rows[0]["BatNo"])
            });
            // A bank type of 0 posts to bank 1, while Charge_TrustPayBack below still receives the
            // original value.
            TrustPayResponse rsp = PostToBank(BankType == 0 ? 1 : BankType, json);
            // On a rejected query nothing is written, so the batch stays awaiting its result and
            // can be queried again.
            if (rsp.code != "0")
            {
                return "回盘失败：" + rsp.msg;
            }
            int success = 0, fail = 0, pending = 0;
            // A null details list is treated as empty, which leaves pending at zero and lets the
            // batch be closed below.
            foreach (TrustPayDetailResult item in rsp.details ?? new List<TrustPayDetailResult>())
            {
                int kStatus;
                if (item.status == "S") { kStatus = 3; success++; }
                else if (item.status == "F") { kStatus = 5; fail++; }
                else { pending++; continue; }
                ParameterList pd = new ParameterList();
                // Matching on both the line ID and this batch's ID limits the update to lines that
                // belong to this batch.
                pd.addParameter("@ID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(item.detailNo));
                pd.addParameter("@KftID", SqlDbType.BigInt, 0, ID);
                pd.addParameter("@KStatus", SqlDbType.Int, 0, kStatus);
                pd.addParameter("@Remark", SqlDbType.NVarChar, 500, PublicFuction.CNullToStr(item.msg));
                BelleRia.DataSource.Execute("update Wygl_Charge_KftRemittingBankDetail set KStatus=@KStatus,Remark=@Remark where ID=@ID and KftID=@KftID", pd);
            }
            // The batch is closed and booked only once no line is still processing; with any
            // pending line the caller has to query again.
            if (pending == 0)
            {
                ParameterList pl = new ParameterList();
                pl.addParameter("@ID", SqlDbType.BigInt, 0, ID);
                pl.addParameter("@UserID", SqlDbType.BigInt, 0, BelleRia.Ado.SystemUsers.UserID);
                // The batch is set to 2 before the procedure runs, so a booking failure reported
                // below leaves the batch already marked as returned.
                BelleRia.DataSource.Execute("update Wygl_Charge_KftRemittingBank set KStatus=2,UpdateTime=getdate(),UpdateUserID=@UserID where ID=@ID", pl);
                pl = new ParameterList();
                pl.addParameter("@KftID", SqlDbType.BigInt, 0, ID);
                pl.addParameter("@BankType", SqlDbType.Int, 0, BankType);
                pl.addParameter("@UserID", SqlDbType.BigInt, 0, BelleRia.Ado.SystemUsers.UserID);
                ReturnCode rc = BelleRia.DataSource.RunProc("Charge_TrustPayBack", pl);
                if (rc.Code < 0)
                {
                    return "回盘入账失败：" + rc.Summary;
                }
            }
            // Counts cover only this reply, e.g. 3 successes and 2 still processing give
            // "成功3笔，失败0笔，处理中2笔".
            return string.Format("回盘完成：成功{0}笔，失败{1}笔，处理中{2}笔", success, fail, pending);
        }
        #endregion

        #region 支付入账、删除
        /// <summary>
        /// 支付入账（快付通）：报文 {"service":"trustpay.settle","settleDate":..}，银行确认后由存储过程 Charge_TrustPaySettle 记结算日期的入账
        /// </summary>
        public string SettleRequest(string SettleDate)
        {
            // The settlement request always goes to bank type 1 and is keyed only by the
            // settlement date.
            string json = JsonConvert.SerializeObject(new { service = "trustpay.settle", settleDate = SettleDate });
            TrustPayResponse rsp = PostToBank(1, json);
            if (rsp.code != "0")
            {
                return "支付入账失败：" + rsp.msg;
            }
            ParameterList pl = new ParameterList();
            pl.addParameter("@SettleDate", SqlDbType.VarChar, 10, SettleDate);
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, BelleRia.Ado.SystemUsers.UserID);
            // The procedure runs only after the bank answered code "0"; a negative return code is
            // reported as a failure message.
            ReturnCode rc = BelleRia.DataSource.RunProc("Charge_TrustPaySettle", pl);
            return rc.Code < 0 ? "支付入账失败：" + rc.Summary : "支付入账成功";
        }

        /// <summary>
        /// 删除待发送或失败的批次（标记 KStatus=-1）
        /// </summary>
        public string BiztranDelete(Int64 ID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 0, ID);
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, BelleRia.Ado.SystemUsers.UserID);
            // The KStatus in(0,4) condition restricts deletion to batches waiting to be sent or
            // failed; the row stays with status -1, which GetTrustPayBatch then filters out.
            ReturnCode rc = BelleRia.DataSource.Execute("update Wygl_Charge_KftRemittingBank set KStatus=-1,UpdateTime=getdate(),UpdateUserID=@UserID where ID=@ID and KStatus in(0,4)", pl);
            return rc.Code < 0 ? rc.Summary : "删除成功";
        }
        #endregion

        #region 通联托收文件
        /// <summary>
        /// 通联托收文件的明细：每张托收单一行（不含手动缴款），带银行账户信息及项目的商户号(PreSaleNo)
        /// </summary>
        public System.Data.DataTable BindDataTL(string BindCondition)
        {
            long houseID = 0;
            string tableSql = string.Empty;
            // GetWhereAddSql turns the condition string into a WHERE fragment and a house ID; a
            // positive house ID switches on both the #TempHouse join and its drop below.
            string whereSql = this.GetWhereAddSql(BindCondition, out houseID);
            if (houseID > 0)
            {
                tableSql = "inner join #TempHouse hh on hh.ID=a.HouseID \r\n";
            }
            // The CTE text from GetCteSql is prepended so the whole query runs as one batch.
            string cteSql = GetCteSql(houseID) + "\r\n";
            string sqlStr = cteSql + " Select a.ID,a.HouseName,a.CustomerName,a.BankCardID,isnull(b.BankCardName,'') as BankCardName,isnull(a.ShouldPaidBalance,0) as ShouldPaidBalance,a.RemittingBankDate, \r\n";
            sqlStr += "isnull(c.ParamValueName,'') as BankName,isnull(b.BankAddress,'') as BankAddress,isnull(b.AgreementNo,'') as Agrmno,isnull(b.BankCode,'') as BankCode, \r\n";
            // PreSaleNo is read from CRM_HouseInfo for the @HouseID parameter, so every row
            // carries the same value.
            sqlStr += "isnull(b.IDNumber,'') as IDNumber,isnull(b.MobilePhone,'') as MobilePhone,(select top 1 PreSaleNo from CRM_HouseInfo with (nolock) where ID=@HouseID) as PreSaleNo \r\n";
            sqlStr += "FROM Wygl_Charge_ChargeRemittingBank_View a  with (nolock) \r\n";
            sqlStr += tableSql;
            sqlStr += "left join Wygl_Tenement_IndividualInfo b  with (nolock) on b.CustomerID = a.CustomerID \r\n";
            // Bank names come from parameter type 30250025, matched on the text form of BankID;
            // with no match the name is an empty string.
            sqlStr += "left join system_paramvalue c  with (nolock) on c.ParamValue = convert(varchar,a.BankID) and c.paramtypeid='30250025' \r\n";
            // Manually paid bills are left out through IsManualPaid = 0.
            sqlStr += "where 1 = 1 and a.IsManualPaid = 0 " + whereSql + " \r\n";
            sqlStr += "order by a.ID \r\n";
            if (houseID > 0)
            {
                // The temporary table is dropped in the same batch, after the select has read it.
                sqlStr += "drop table #TempHouse \r\n";
            }
            ParameterList pl = new ParameterList();
            pl.addParameter("@HouseID", SqlDbType.BigInt, 0, houseID);
            System.Data.DataTable dtResust = new System.Data.DataTable();
            ReturnCode iReturnCode = BelleRia.DataSource.Query(sqlStr, pl, dtResust);
            // Only a positive return code yields the table; otherwise the summary is thrown as an
            // exception, so callers get rows or an exception.
            if (iReturnCode.Code > 0)
            {
                return dtResust;
            }
            else
            {
                throw new Exception(iReturnCode.Summary);
            }
        }
        #endregion

        #region 内部
        private static DataTable GetTrustPayBatch(Int64 ID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 0, ID);
            DataTable dt = new DataTable();
            // KStatus>=0 hides soft-deleted batches, so sending and querying both treat them as
            // missing.
            BelleRia.DataSource.Query("select ID,BatNo,TotalNum,TotalMoney,KStatus,BankType from Wygl_Charge_KftRemittingBank with(nolock) where ID=@ID and KStatus>=0", pl, dt);
            return dt;
        }

        /// <summary>
        /// 发送银行并解析回执 {"code":"0","msg":..,"details":[..]}；地址未配置或回执不能解析时为失败 -1
        /// </summary>
        private static TrustPayResponse PostToBank(int BankType, string json)
        {
            // The key is built from the bank type, e.g. 3 reads TrustPayBankUrl3.
            string url = System.Configuration.ConfigurationManager.AppSettings["TrustPayBankUrl" + BankType];
            if (string.IsNullOrEmpty(url))
            {
                // Without a URL nothing is sent or logged, and the caller sees code "-1" with this
                // message.
                return new TrustPayResponse() { code = "-1", msg = "未配置银行[" + BankType + "]地址" };
            }
            trustPayLog.LogMessage("银行托收[" + BankType + "]json:" + json);
            string result = DoHttpPost.DoPostJson(json, url);
            trustPayLog.LogMessage("银行托收[" + BankType + "]返回:" + result);
            return TrustPayResponse.Parse(result);
        }
        #endregion
    }

    /// <summary>
    /// 银行托收回执：code 0 为成功
    /// </summary>
    public class TrustPayResponse
    {
        public string code { get; set; }
        public string msg { get; set; }
        public List<TrustPayDetailResult> details { get; set; }

        /// <summary>
        /// 解析回执；不是回执 JSON 时（如网络错误文本）为失败 -1，信息为原文
        /// </summary>
        public static TrustPayResponse Parse(string result)
        {
            TrustPayResponse rsp = null;
            try
            {
                // A JSON reply whose code is missing or empty is handled the same as one that
                // cannot be parsed.
                rsp = JsonConvert.DeserializeObject<TrustPayResponse>(result);
            }
            catch (Exception)
            {
                rsp = null;
            }
            if (rsp == null || string.IsNullOrEmpty(rsp.code))
            {
                // The raw reply text becomes msg, so callers show it as the failure reason.
                rsp = new TrustPayResponse() { code = "-1", msg = result };
            }
            return rsp;
        }
    }

    /// <summary>
    /// 单笔扣款结果：status S成功，F失败，P处理中
    /// </summary>
    public class TrustPayDetailResult
    {
        /// <summary>
        /// Holds the line ID that was sent as detailNo; it is converted back to a number when
        /// updating the line.
        /// </summary>
        public string detailNo { get; set; }
        public string status { get; set; }
        public string msg { get; set; }
    }
}
