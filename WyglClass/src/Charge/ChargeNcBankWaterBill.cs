/*
 * Lists, claims and releases bank-statement lines in Wygl_Charge_NC_BankWaterBill and invoice rows
 * in Bill_BillUsed. The paged list methods build a ParameterList from a condition string through
 * GetWhereAddSql or GetWhereAddSql2. They then run a stored procedure that is expected to return
 * two tables: the page rows, and a table whose first cell is the total. Claiming goes through
 * CheckBankBill or CheckBill, then GetBankBill stamps a batch Guid and UpdateBankBill marks that
 * batch day-closed; Delete clears the batch again. DelGatherBill follows the batch Guids of chosen
 * lines to their exported vouchers, deletes those through ExportUFIDAForWygl and then releases the
 * batch.
 */
namespace WyglClass.Charge
{
    using System;
    using System.Configuration;
    using System.Data;
    using System.Data.SqlClient;
    using System.Text;
    using BelleRia;
    using BelleRia.Ado;
    using BelleRia.Base;
    using BelleRia.Log;
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>
    /// V_Wygl_SCManage_ChargeNcBankWaterBillList 的摘要说明
    /// </summary>
    public class ChargeNcBankWaterBill : PaginationQuery
    {
        #region 公共变量

        //定义1个全局的log
        private static ILogger dbLog = new DBLogger();
        /// <summary>
        /// Read from AppSettings and decrypted once, when the type is first initialised; a missing
        /// key makes ToString throw on null, so the type cannot initialise.
        /// </summary>
        private static string ConnectionString = PublicFuction.Decrypt(ConfigurationSettings.AppSettings["ConnectionString"].ToString());
        /// <summary>
        /// A single static connection is shared by every instance; only the DataSource calls that
        /// pass conn use it, while the others pick their connection inside DataSource.
        /// </summary>
        private static SqlConnection conn = new SqlConnection(ConnectionString);
        /// <summary>
        /// Filled by GetStandardWhereSql through its out argument, so each condition builder
        /// replaces its whole contents and it holds only the latest condition.
        /// </summary>
        Hashtable KeyValuePair = new Hashtable();
        #endregion

        public ChargeNcBankWaterBill()
        {

        }

        /// <summary>
        /// 只保留逗号分隔的数字ID
        /// </summary>
        private static string SafeIdList(string ids)
        {
            // Null and empty input are returned unchanged.
            if (string.IsNullOrEmpty(ids))
            {
                return ids;
            }
            List<string> list = new List<string>();
            // Each comma-separated part is trimmed and parsed as a long, and parts that fail to
            // parse are dropped; for example " 12, x ,7,," becomes "12,7".
            foreach (string part in ids.Split(','))
            {
                long id;
                if (long.TryParse(part.Trim(), out id))
                {
                    // Writing the parsed number back out normalises the text, so "007" becomes "7"
                    // and "+5" becomes "5".
                    list.Add(id.ToString());
                }
            }
            // If no part parses, the result is the empty string.
            return string.Join(",", list.ToArray());
        }

        /// <summary>
        /// 条件
        /// </summary>
        /// <param name="BindCondition"></param>
        /// <returns></returns>
        private ParameterList GetWhereAddSql(string BindCondition, ParameterList pl)
        {
            // Turns BindCondition into key/value pairs in the KeyValuePair field; the checks below
            // read only that table.
            GetStandardWhereSql(BindCondition, out KeyValuePair);
            // Only keys present in the condition become parameters, so the procedure gets no
            // parameter at all for an absent key.
            if (KeyValuePair.ContainsKey("BeginDate"))
            {
                pl.addParameter("@BeginDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(KeyValuePair["BeginDate"]));
            }
            if (KeyValuePair.ContainsKey("EndDate"))
            {
                pl.addParameter("@EndDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(KeyValuePair["EndDate"]));
            }
            if (KeyValuePair.ContainsKey("BeginAmount"))
            {
                pl.addParameter("@BeginAmount", SqlDbType.Decimal, 0, PublicFuction.CNullToDec(KeyValuePair["BeginAmount"]));
            }
            if (KeyValuePair.ContainsKey("EndAmount"))
            {
                pl.addParameter("@EndAmount", SqlDbType.Decimal, 0, PublicFuction.CNullToDec(KeyValuePair["EndAmount"]));
            }
            if (KeyValuePair.ContainsKey("AccountNo"))
            {
                pl.addParameter("@AccountNo", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(KeyValuePair["AccountNo"]));
            }
            if (KeyValuePair.ContainsKey("Name"))
            {
                pl.addParameter("@Name", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(KeyValuePair["Name"]));
            }
            if (KeyValuePair.ContainsKey("PartyAccountNo"))
            {
                pl.addParameter("@PartyAccountNo", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(KeyValuePair["PartyAccountNo"]));
            }
            if (KeyValuePair.ContainsKey("Guid"))
            {
                pl.addParameter("@Guid", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(KeyValuePair["Guid"]));
            }
            if (KeyValuePair.ContainsKey("IsClaim"))
            {
                pl.addParameter("@IsClaim", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(KeyValuePair["IsClaim"]));
            }
            if (KeyValuePair.ContainsKey("IsDelete"))
            {
                pl.addParameter("@IsDelete", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(KeyValuePair["IsDelete"]));
            }
            if (KeyValuePair.ContainsKey("Remark"))
            {
                pl.addParameter("@Remark", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(KeyValuePair["Remark"]));
            }
            // HouseID counts only when it converts to a number above zero; zero or an
            // unconvertible value skips both @PayBankNo and @HouseID.
            if (KeyValuePair.ContainsKey("HouseID") && PublicFuction.CNullToInt64(KeyValuePair["HouseID"]) > 0)
            {
                // Runs an extra query per call, yielding the comma-joined receiving accounts of
                // the house, or "" when none exist.
                String PayBankNo = GetPayBankNo(PublicFuction.CNullToInt64(KeyValuePair["HouseID"]));
                pl.addParameter("@PayBankNo", SqlDbType.VarChar, 0, PayBankNo);
                pl.addParameter("@HouseID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(KeyValuePair["HouseID"]));
            }
            return pl;
        }

        /// <summary>
        /// 认领账单条件
        /// </summary>
        /// <param name="BindCondition"></param>
        /// <returns></returns>
        private ParameterList GetWhereAddSql2(string BindCondition, ParameterList pl)
        {
            // Builds the invoice-claim condition; several keys are renamed on the way, so
            // BillBeginDate, BillEndDate, BeginBillAmount and EndBillAmount reach the procedure as
            // @BeginDate, @EndDate, @BeginAmount and @EndAmount.
            GetStandardWhereSql(BindCondition, out KeyValuePair);

            if (KeyValuePair.ContainsKey("CustomerName"))
            {
                pl.addParameter("@CustomerName", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(KeyValuePair["CustomerName"]));
            }

            if (KeyValuePair.ContainsKey("BillBeginDate"))
            {
                pl.addParameter("@BeginDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(KeyValuePair["BillBeginDate"]));
            }
            if (KeyValuePair.ContainsKey("BillEndDate"))
            {
                pl.addParameter("@EndDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(KeyValuePair["BillEndDate"]));
            }

            if (KeyValuePair.ContainsKey("BeginBillNum"))
            {
                pl.addParameter("@BeginBillNum", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(KeyValuePair["BeginBillNum"]));
            }
            if (KeyValuePair.ContainsKey("EndBillNum"))
            {
                pl.addParameter("@EndBillNum", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(KeyValuePair["EndBillNum"]));
            }
            if (KeyValuePair.ContainsKey("BillGuid"))
            {
                pl.addParameter("@BillGuid", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(KeyValuePair["BillGuid"]));
            }
            if (KeyValuePair.ContainsKey("IsBillClaim"))
            {
                pl.addParameter("@IsBillClaim", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(KeyValuePair["IsBillClaim"]));
            }
            // Unlike GetWhereAddSql, a positive HouseID here adds only @HouseID and no @PayBankNo.
            if (KeyValuePair.ContainsKey("HouseID") && PublicFuction.CNullToInt64(KeyValuePair["HouseID"]) > 0)
            {

                pl.addParameter("@HouseID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(KeyValuePair["HouseID"]));
            }
            if (KeyValuePair.ContainsKey("BeginBillAmount"))
            {
                pl.addParameter("@BeginAmount", SqlDbType.Decimal, 0, PublicFuction.CNullToDec(KeyValuePair["BeginBillAmount"]));
            }
            if (KeyValuePair.ContainsKey("EndBillAmount"))
            {
                pl.addParameter("@EndAmount", SqlDbType.Decimal, 0, PublicFuction.CNullToDec(KeyValuePair["EndBillAmount"]));
            }
            if (KeyValuePair.ContainsKey("BillType"))
            {
                // BillType is converted to a long and sent as BigInt, not as text.
                pl.addParameter("@BillType", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(KeyValuePair["BillType"]));
            }            
            return pl;
        }


        /// <summary>
        /// 获取一个房屋的收款账户
        /// </summary>
        /// <param name="HouseID"></param>
        /// <returns></returns>
        public string GetPayBankNo(long HouseID)
        {
            string BankNo = "";
            // The first statement takes the house's AncestorID without its first character,
            // appends the house ID and picks item 2 of the '|'-split list as the precinct. The
            // second statement returns the distinct ParamText values with the fixed ParamTypeID
            // for that precinct.
            string strsql = @"   declare @PrecinctID  bigint
                             select @PrecinctID=dbo.Get_StrArrayStrOfIndex(substring(AncestorID,2,len(AncestorID)-1)+convert(varchar(10),ID),'|',2)
                             from CRM_HouseInfo WITH(NOLOCK) where ID =@HouseID 

                             select distinct convert(varchar(100),ParamText) PayBankNo FROM dbo.System_ParamValue WITH(NOLOCK)  WHERE ParamTypeID=25051530  and PrecinctID=@PrecinctID ";
            DataTable dt = new DataTable();
            ParameterList pl = new ParameterList();
            pl.addParameter("@HouseID", SqlDbType.BigInt, 0, HouseID);
            DataSource.Query(strsql, pl, dt);
            // Each row is appended with a trailing comma; rows "A" and "B" give "A,B,".
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    BankNo = BankNo + PublicFuction.CNullToStr(dt.Rows[i][0]) + ",";
                }
            }
            // Drops the final comma, so "A,B," becomes "A,B"; with no rows BankNo stays "" and is
            // returned as is.
            if (BankNo.Length > 0)
            {
                BankNo = BankNo.Substring(0, BankNo.Length - 1);
            }
            return BankNo;
        }
        /// <summary>
        /// 绑定数据
        /// </summary>
        /// <param name="BindCondition"></param>
        /// <returns></returns>
        public DataTable BindDataNew(string BindCondition, int pageSize, int curPage, out int total)
        {
            // Stays 0, and an empty DataTable is returned, whenever the procedure does not yield
            // exactly two tables.
            total = 0;

            ParameterList pl = new ParameterList();
            // GetWhereAddSql adds to the list it is given and returns that same list, so the
            // paging parameters land in the same ParameterList.
            pl = GetWhereAddSql(BindCondition, pl);
            pl.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            pl.addParameter("@CurPage", SqlDbType.Int, 4, curPage);
            // The current user's ID is passed to the procedure together with the filters.
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataSet ds = new DataSet();
            DataTable dt = new DataTable();
            // Runs on the shared static connection.
            DataSource.RunProc(conn, "Wygl_Charge_ChargeNcBankWaterBillList", pl, ds);

            if (ds.Tables.Count == 2)
            {
                dt = ds.Tables[0];
                // Takes the total from the first cell of the second table; if that table has no
                // rows, Rows[0] throws.
                total = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            }
            return dt;
        }


        /// <summary>
        /// 绑定HF未认领数据
        /// </summary>
        /// <param name="BindCondition"></param>
        /// <returns></returns>
        public DataTable BindDataNew2(string BindCondition, int pageSize, int curPage, out int total)
        {
            // Same paging flow as BindDataNew, but with the invoice-claim condition from
            // GetWhereAddSql2.
            total = 0;

            ParameterList pl = new ParameterList();
            pl = GetWhereAddSql2(BindCondition, pl);
            pl.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            pl.addParameter("@CurPage", SqlDbType.Int, 4, curPage);
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataSet ds = new DataSet();
            DataTable dt = new DataTable();
            // Called without conn, unlike BindDataNew.
            DataSource.RunProc("Wygl_Charge_ChargeNcBankWaterClaimBillList", pl, ds);

            if (ds.Tables.Count == 2)
            {
                dt = ds.Tables[0];
                total = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            }
            return dt;
        }

        /// <summary>
        /// 绑定GB未认领数据
        /// </summary>
        /// <param name="BindCondition"></param>
        /// <returns></returns>
        public DataTable BindDataNewGB2(string BindCondition, int pageSize, int curPage, out int total)
        {
            // Same condition builder as BindDataNew2, paired with a different list procedure.
            total = 0;

            ParameterList pl = new ParameterList();
            pl = GetWhereAddSql2(BindCondition, pl);
            pl.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            pl.addParameter("@CurPage", SqlDbType.Int, 4, curPage);
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataSet ds = new DataSet();
            DataTable dt = new DataTable();
            DataSource.RunProc("Wygl_Charge_ChargeBankWaterClaimBillList", pl, ds);

            if (ds.Tables.Count == 2)
            {
                dt = ds.Tables[0];
                total = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            }
            return dt;
        }

        /// <summary>
        /// 绑定GB数据
        /// </summary>
        /// <param name="BindCondition"></param>
        /// <returns></returns>
        public DataTable BindDataNewGB(string BindCondition, int pageSize, int curPage, out int total)
        {
            // Same condition builder as BindDataNew, paired with a different list procedure on the
            // shared connection.
            total = 0;

            ParameterList pl = new ParameterList();
            pl = GetWhereAddSql(BindCondition, pl);
            pl.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            pl.addParameter("@CurPage", SqlDbType.Int, 4, curPage);
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataSet ds = new DataSet();
            DataTable dt = new DataTable();
            DataSource.RunProc(conn, "Wygl_Charge_ChargeBankWaterBillList", pl, ds);

            if (ds.Tables.Count == 2)
            {
                dt = ds.Tables[0];
                total = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            }
            return dt;
        }

        //核销缴款释放
        public ReturnCode DoDelete(string CID, int type)
        {
            // Reduces CID to numeric IDs before it is placed inside the IN list.
            CID = SafeIdList(CID);
            // The default action sets IsDelete only on lines not yet claimed; claimed lines in the
            // list are left as they are.
            string sql = " update Wygl_Charge_NC_BankWaterBill set IsDelete=1 where ID in (" + CID + ") and IsClaim=0 ";
            //恢复标识
            if (type == 1)
            {
                // Type 1 restores lines by clearing IsDelete, whatever their claim state.
                sql = " update Wygl_Charge_NC_BankWaterBill set IsDelete=0 where ID in (" + CID + ")  ";
            }

            // The ReturnCode from Execute goes back to the caller unchanged.
            ReturnCode RC = DataSource.Execute(conn, sql, null);
            return RC;
        }

        //核销缴款选择同一批次流水
        public string CheckBankBill(string CID)
        {
            DataTable dTb = new DataTable();
            // The selected IDs are reduced to numbers by SafeIdList before they enter the IN list.
            string sqlNew = " select Guid,IsDelete,IsClaim,BillNo from Wygl_Charge_NC_BankWaterBill with(nolock) where ID in (" + SafeIdList(CID) + ") ";
            DataSource.Query(conn, sqlNew, null, dTb);
            // Returns at the first bad row, and the query has no ORDER BY, so which line is
            // reported is up to the database. An empty string means every matched line passed, and
            // it is also returned when no line matched.
            if (dTb.Rows.Count > 0)
            {
                for (int i = 0; i < dTb.Rows.Count; i++)
                {
                    // Removal is checked before claim, so a line that is both removed and claimed
                    // is reported as removed.
                    if (PublicFuction.CNullToInt(dTb.Rows[i]["IsDelete"]) == 1)
                    {
                        return "银行流水" + PublicFuction.CNullToStr(dTb.Rows[i]["BillNo"]) + "已被移除，请重新查询后认领";
                    }
                    if (PublicFuction.CNullToInt(dTb.Rows[i]["IsClaim"]) == 1)
                    {
                        return "银行流水" + PublicFuction.CNullToStr(dTb.Rows[i]["BillNo"]) + "已被认领，认领批次号" + PublicFuction.CNullToStr(dTb.Rows[i]["Guid"]) + "，请重新查询后认领";
                    }
                }

            }
            return "";
        }

        //核销缴款Guid
        public string GetBankBill(string CID, string Guid)
        {
            string sql = "";
            string sqlNew = "";
            long userid = SystemUsers.UserID;

            try
            {
                DataTable dt1 = new DataTable();
                ParameterList pl = new ParameterList();
                pl.addParameter("@Guid", SqlDbType.VarChar, 100, Guid);
                // Only lines that are still unclaimed and not removed get the Guid; lines claimed
                // or removed since CheckBankBill are left out of the batch.
                sqlNew = " update Wygl_Charge_NC_BankWaterBill set Guid=@Guid,IsClaim=1,UpdateUserID=" + userid + ",UpdateDate=getdate() where ID in (" + SafeIdList(CID) + ") and IsClaim=0 and IsDelete=0 ";
                DataSource.Execute(conn, sqlNew, pl);

                ParameterList pl2 = new ParameterList();
                pl2.addParameter("@Guid", SqlDbType.VarChar, 100, Guid);
                // FOR XML PATH joins ",BillNo" for every line carrying this Guid, and STUFF cuts
                // the leading comma; lines B1 and B2 give "B1,B2". Lines that carried this Guid
                // before this call are included too.
                sqlNew = " select stuff((select ','+cast(BillNo as varchar(100)) from  Wygl_Charge_NC_BankWaterBill with(nolock) where Guid =@Guid FOR xml PATH('')), 1, 1, '') as BillNo ";
                DataSource.Query(conn, sqlNew, pl2, dt1);
                if (dt1.Rows.Count > 0)
                {
                    // Returns the joined bill numbers of the batch.
                    return PublicFuction.CNullToStr(dt1.Rows[0]["BillNo"]);
                }
            }
            catch (Exception ex)
            {
                ParameterList pl3 = new ParameterList();
                pl3.addParameter("@Guid", SqlDbType.VarChar, 100, Guid);
                // On any exception every line with this Guid is unclaimed again and its Guid
                // cleared; UpdateUserID is not reset here.
                sqlNew = " update Wygl_Charge_NC_BankWaterBill set Guid='',IsClaim=0,UpdateDate=getdate() where Guid =@Guid ";
                DataSource.Execute(conn, sqlNew, pl3);
            }


            // Reached after the catch block, or when the query returned no row; the caller then
            // gets the empty string.
            return sql;
        }

        /// <summary>
        /// 认领缴款选择同一批次单据
        /// </summary>
        /// <param name="BID"></param>
        /// <returns></returns>
        public string CheckBill(string BID)
        {
            DataTable dTb = new DataTable();
            // Reads Bill_BillUsed through DataSource's own connection, not the shared conn.
            string sqlNew = " select ClaimGuid,IsDayClosing,IsClaim,BillNum from Bill_BillUsed with(nolock)  where ID in (" + SafeIdList(BID) + ") ";
            DataSource.Query(sqlNew, null, dTb);
            if (dTb.Rows.Count > 0)
            {
                for (int i = 0; i < dTb.Rows.Count; i++)
                {
                    // Only IsClaim decides the result: the first claimed invoice produces a
                    // message naming its number and claim batch, and otherwise "" is returned.
                    if (PublicFuction.CNullToInt(dTb.Rows[i]["IsClaim"]) == 1)
                    {
                        return "发票号码" + PublicFuction.CNullToStr(dTb.Rows[i]["BillNum"]) + "已被认领，认领批次号" + PublicFuction.CNullToStr(dTb.Rows[i]["ClaimGuid"]) + "，请重新查询后认领";
                    }
                }
            }
            return "";
        }

        //更新银行流水通过查询账单
        public void UpdateBankBill(string Guid)
        {
            long userid = SystemUsers.UserID;

            try
            {
                DataTable dt1 = new DataTable();

                ParameterList pl = new ParameterList();
                pl.addParameter("@Guid", SqlDbType.VarChar, 100, Guid);
                // Marks as day-closed every bank line in the claim batch, whatever its claim
                // state. Exceptions are passed on to the caller.
                string sql = " update Wygl_Charge_NC_BankWaterBill set IsDayClosing=1,UpdateUserID=" + userid + ",UpdateDate=getdate() where  Guid =@Guid ";                
                ReturnCode rc = DataSource.Execute(conn, sql, pl);                
                // A negative Code is turned into an exception carrying the Summary text.
                if (rc.Code < 0)
                {
                    throw new Exception(rc.Summary);
                }
            }
            catch (Exception ex)
            {
                // throw without an argument rethrows while keeping the original stack trace.
                throw;
            }

          
        }


        /// <summary>
        /// 释放账单
        /// </summary>
        public int Delete(string voucherBatchGuid, string guid, int flag)
        {
            // Unless flag is 1, the returned Code is that of this default-constructed ReturnCode.
            ReturnCode resultCode = new ReturnCode();

            ParameterList pl = new ParameterList();
            pl.addParameter("@Guid", SqlDbType.VarChar, 100, guid);
            // Releases the bank lines of the batch: Guid cleared, claim and day-closing flags
            // reset and UpdateUserID set to 0.
            string sql = " update Wygl_Charge_NC_BankWaterBill set Guid='',IsClaim=0,IsDayClosing=0,UpdateUserID=0,UpdateDate=getdate() where Guid=@Guid";
            DataSource.Execute(conn, sql, pl);

            ParameterList pl2 = new ParameterList();
            pl2.addParameter("@Guid", SqlDbType.VarChar, 100, guid);
            // Releases the invoices claimed under the same Guid by clearing ClaimGuid, the claim
            // flag, the user and the time.
            sql = " update Bill_BillUsed set ClaimGuid='',IsClaim=0,ClaimUserID=0,ClaimTime=null where ClaimGuid=@Guid";
            // This update runs through DataSource's own connection, while the bank-line update
            // above runs on conn.
            DataSource.Execute(sql, pl2);


            // Flag 1 also clears the voucher batch from the payment, prepayment and deposit detail
            // tables, then deletes the interface detail rows and then the main rows. All five
            // statements go as one batch sharing the single @VoucherBatchGuid parameter.
            if (flag == 1)
            {
                ParameterList pl3 = new ParameterList();
                pl3.addParameter("@VoucherBatchGuid", SqlDbType.VarChar, 100, voucherBatchGuid);
                StringBuilder sb = new StringBuilder();
                sb.AppendLine("UPDATE dbo.Wygl_Charge_ChargePayment SET VoucherBatchGuid='',IsDayClosing=0,DayClosingUserID=0 WHERE VoucherBatchGuid=@VoucherBatchGuid");
                sb.AppendLine("UPDATE dbo.Wygl_Charge_PrePaymentDetail SET VoucherBatchGuid='',IsDayClosing=0,DayClosingUserID=0  WHERE VoucherBatchGuid=@VoucherBatchGuid");
                sb.AppendLine("UPDATE dbo.Wygl_Charge_ChargeDepositDetail SET VoucherBatchGuid='',IsDayClosing=0,DayClosingUserID=0 WHERE VoucherBatchGuid=@VoucherBatchGuid");
                sb.AppendLine("delete from Wygl_Charge_CW_Interface_Detail  WHERE VoucherBatchGuid=@VoucherBatchGuid");
                sb.AppendLine("delete from Wygl_Charge_CW_Interface_Main  WHERE VoucherBatchGuid=@VoucherBatchGuid");
                resultCode = DataSource.Execute(sb.ToString(), pl3);
            }

            return resultCode.Code;
        }

        /// <summary>
        ///未认领的删除时检查如果已经导出到U8则一起删除
        /// </summary>
        /// <param name="CID"></param>
        /// <returns></returns>
        public string DelGatherBill(string CID)
        {
            string res = "";
            DataTable dt = new DataTable();
            // Distinct batch Guids of the chosen lines; unclaimed lines carry an empty Guid and so
            // add nothing further.
            string sqlNew = " select Distinct Guid from Wygl_Charge_NC_BankWaterBill with(nolock) where  ID in (" + SafeIdList(CID) + ") ";
            DataSource.Query(conn, sqlNew, null, dt);
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Created fresh for each Guid, so an empty Guid leaves it empty and the check
                    // below skips that Guid.
                    DataTable dt2 = new DataTable();

                    string claimguid = PublicFuction.CNullToStr(dt.Rows[i][0]);
                    if (claimguid != "") 
                    {
                        //没有认领过不删单据
                        ParameterList pg = new ParameterList();
                        pg.addParameter("@ClaimGuid", SqlDbType.VarChar, 100, claimguid);
                        // Finds the interface vouchers that were created for this claim batch.
                        sqlNew = " select VoucherBatchGuid,ReceiveID,VoucherType from Wygl_Charge_CW_Interface_Main with(nolock) where ClaimGuid=@ClaimGuid";
                        DataSource.Query(sqlNew, pg, dt2);
                    }
                    if (dt2.Rows.Count > 0)
                    {
                        for (int j = 0; j < dt2.Rows.Count; j++)
                        {
                            string voucherBatchGuid = PublicFuction.CNullToStr(dt2.Rows[j]["VoucherBatchGuid"]);
                            string receiveid = PublicFuction.CNullToStr(dt2.Rows[j]["ReceiveID"]);
                            int voucherType = PublicFuction.CNullToInt(dt2.Rows[j]["VoucherType"]);
                            // With no ReceiveID nothing is deleted externally; Delete with flag 1
                            // releases the claim and the voucher batch tables directly. A later
                            // voucher of the same Guid then finds its bank lines already released.
                            if (receiveid == "")
                            {
                                Delete(voucherBatchGuid, claimguid, 1);
                                continue;
                            }

                            //检查缴费单收付款户头数量和户房关系对照
                            DataTable dA = new DataTable();

                            ParameterList pm = new ParameterList();
                            pm.addParameter("@VoucherBatchGuid", SqlDbType.VarChar, 100, voucherBatchGuid);
                            pm.addParameter("@UserID", SqlDbType.VarChar, 10, SystemUsers.UserID);

                            // Prepares the release of the batch; a negative Code throws and ends
                            // the whole method, while releases done for earlier vouchers stay in
                            // place.
                            ReturnCode rcA = DataSource.RunProc("Charge_UnDayClosing_ByList2Prepare", pm, dA);

                            if (rcA.Code < 0)
                            {
                                throw new Exception(rcA.Summary);
                            }

                            DataRow drRes;

                            //弹出删除不成功提示信息
                            if (dA.Rows.Count > 0)
                            {
                                drRes = dA.Rows[0];
                                // A non-empty first column in the first row is taken as an error
                                // message and thrown, so nothing is deleted externally for this
                                // voucher.
                                if (PublicFuction.CNullToStr(drRes[0]).Length > 0)
                                {
                                    throw new Exception(PublicFuction.CNullToStr(drRes[0]));
                                }
                            }
                            //删除U8
                            ResultData rd = new ExportUFIDAForWygl().DelGatherBill(receiveid, voucherType);

                            // Success needs result "0" together with at least one success entry;
                            // every other outcome appends the text of the first fail entry.
                            if (PublicFuction.CNullToStr(rd.result).Equals("0"))
                            {
                                //成功始终有success其中一条信息
                                if (rd.success != null)
                                {
                                    if (rd.success.Count > 0)
                                    {
                                        // Flag 0 clears only the claim on bank lines and invoices;
                                        // the voucher batch tables are left to the procedure run
                                        // just below.
                                        Delete(voucherBatchGuid, claimguid, 0);
                                        DataTable dt1 = new DataTable();

                                        ParameterList pm1 = new ParameterList();
                                        pm1.addParameter("@VoucherBatchGuid", SqlDbType.VarChar, 50, voucherBatchGuid);
                                        pm1.addParameter("@UserID", SqlDbType.VarChar, 10, SystemUsers.UserID);

                                        ReturnCode rc = DataSource.RunProc("Charge_UnDayClosing_ByList2", pm1, dt1);

                                        //释放失败
                                        if (rc.Code < 0)
                                        {
                                            // Messages are chained without a separator, each
                                            // prefixed by its ReceiveID; for example
                                            // "[R1]msgA[R2]msgB".
                                            res = res + "[" + receiveid + "]" + rc.Summary;
                                        }
                                        else
                                        {
                                            if (dt1 != null && dt1.Rows.Count > 0)
                                            {
                                                drRes = dt1.Rows[0];
                                                // A non-empty first cell of the procedure's first
                                                // row is treated as a release message and collected
                                                // rather than thrown.
                                                if (drRes[0].ToString().Length > 0)
                                                {
                                                    res = res + "[" + receiveid + "]" + drRes[0].ToString();
                                                }
                                            }
                                        }
                                    }
                                    else if (rd.fail != null && rd.fail.Count > 0)
                                    {
                                        res = res + "[" + receiveid + "]" + rd.fail[0].errorinfo;
                                    }
                                }
                                else//无success信息
                                {
                                    res = res + "[" + receiveid + "]" + rd.fail[0].errorinfo;
                                }
                            }
                            else
                            {
                                res = res + "[" + receiveid + "]" + rd.fail[0].errorinfo;
                            }
                        }
                    }
                }
            }

            // An empty result means no message was collected; exceptions raised by the preparation
            // step reach the caller instead.
            return res;
        }


    }
}
