/*
 * Runs a daily reconciliation for one precinct between charge records and the bank statement of
 * its configured merchant, and lists the latest runs. start looks up the merchant settings, logs a
 * run row with VerifyStatus 1, imports the statement for that merchant and date when none is
 * stored yet, and then hands the comparison to a stored procedure. Any exception along the way is
 * caught and written onto the run row as VerifyStatus 2 with its message, so callers learn the
 * outcome only by reading the record table, for example with query. The precinct and date are kept
 * as instance state set at the start of query and start, and the private helpers read them from
 * there.
 */
using System;
using WyglClass;
using BelleRia;
using BelleRia.Base;
using System.Data;
using System.Linq;
using System.Data.SqlClient;
using System.Net.Mail;
using System.Data.Common;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using WyglClass.Build;

namespace WyglClass.Charge.ChargeVerify 
{
    // 收费对账
    public class ChargeVerify 
    {
        /// <summary>
        /// Set by query and start; addVerifyRecoed and doVerify read it instead of taking it as an
        /// argument, so start must set it before they run.
        /// </summary>
        private string precinctShortName {
            get { return ex;}
            set { ex = value;}
        }
        string ex;
        /// <summary>
        /// Holds the date as yyyy-MM-dd text, the form sent as a VarChar parameter to every query
        /// here.
        /// </summary>
        private string transDate {
            get { return ey;}
            set { ey = value;}
        }
        string ey;

        public DataSet query(string precinctShortName, DateTime transDate)
        {
            this.precinctShortName = precinctShortName;
            // Only the date part is kept, so any time of day given by the caller maps to the same
            // records.
            this.transDate = transDate.ToString("yyyy-MM-dd");

            ParameterList paras = new ParameterList();
            DataSet dtResult = new DataSet();

            // Returns at most the 50 newest runs for the precinct and date, newest first by ID.
            string sql = "select top 50 ID, PrecinctShortName, MerchantId, TransDate, StartTime, EndTime, VerifyStatus, AbnormalMsg from Wygl_Charge_BankAccount_VerifyRecord where PrecinctShortName = @PrecinctShortName and TransDate = @TransDate order by ID desc";
            paras.addParameter("@PrecinctShortName", SqlDbType.VarChar, 50, PublicFuction.CNullToStr((this.precinctShortName)));
            paras.addParameter("@TransDate", SqlDbType.VarChar, 50, this.transDate);
            DataSource.Query(sql, paras, dtResult);
            return dtResult;
        }

        public void start(string precinctShortName, DateTime transDate)
        {

            this.precinctShortName = precinctShortName;
            this.transDate = transDate.ToString("yyyy-MM-dd");

            ParameterList paras = new ParameterList();
            DataTable dtResult = new DataTable();
            string sql = string.Empty;
            long verifyID = 0;

            try
            {
                // Takes the first payment setting linked through the precinct's AllInPay column;
                // the merchant ID, partition, UUID and remark come from that row.
                sql = "SELECT top 1 b.* FROM Wygl_System_SubPrecinctConfig a INNER JOIN Wygl_System_WappaySetting b ON a.AllInPay=b.ID WHERE a.PrecinctShortName=@PrecinctShortName";
                paras.addParameter("@PrecinctShortName", SqlDbType.VarChar, 50, PublicFuction.CNullToStr((this.precinctShortName)));
                DataSource.Query(sql, paras, dtResult);
                // The parameter list is cleared so the catch block can reuse it for the status
                // update.
                paras.clareParameters();
                string cusid = string.Empty;
                string partitionID = string.Empty;
                string uuid = string.Empty;
                string remark = string.Empty;
                if (dtResult.Rows != null && dtResult.Rows.Count > 0)
                {
                    cusid = PublicFuction.CNullToStr(dtResult.Rows[0]["AllInAccount"]);
                    partitionID = PublicFuction.CNullToStr(dtResult.Rows[0]["PartitionID"]);
                    uuid = PublicFuction.CNullToStr(dtResult.Rows[0]["AllInUUID"]);
                    remark = PublicFuction.CNullToStr(dtResult.Rows[0]["AllInRemark"]);
                    
                    verifyID = addVerifyRecoed(cusid);
                }
                else
                {
                    // A run row is written before the exception is thrown, so a missing merchant
                    // configuration still leaves a record, with an empty merchant ID, that the
                    // catch marks as failed.
                    verifyID = addVerifyRecoed(cusid);
                    throw new Exception("商户信息未配置");
                }
                // Rows already stored for this merchant and date are reused, so repeated runs for
                // the same day import the statement only once.
                if (hasBankAccountImported(cusid) != 1)
                {
                    // A company ID of 147 selects one importer; any other company uses the other
                    // one, which also receives the remark.
                    if (BelleRia.Ado.SystemCompany.Company.CompanyID == 147)
                    {
                        new WenZouYinHang().ImportBankAccount(this.precinctShortName, this.transDate, cusid, partitionID, uuid);
                    }
                    else
                    {
                        new TongLian().ImportBankAccount(this.precinctShortName, this.transDate, cusid, partitionID, uuid, remark);//通联
                    }
                }

                doVerify(verifyID);
            }
            catch (Exception e)
            {
                // Closes the run with EndTime and VerifyStatus 2. If the exception came before a
                // run row was inserted, verifyID is still 0 and the update targets ID 0.
                sql = "update Wygl_Charge_BankAccount_VerifyRecord set EndTime = GETDATE(), VerifyStatus = 2, AbnormalMsg = @AbnormalMsg where ID = @ID";
                paras.addParameter("@ID", SqlDbType.BigInt, 10, verifyID);
                paras.addParameter("@AbnormalMsg", SqlDbType.VarChar, 500, e.Message);
                DataSource.Query(sql, paras, dtResult);
                paras.clareParameters();
            }
        }

        // 在收费对账记录表中插入一条记录
        private long addVerifyRecoed(string cusid)
        {
            // Inserts the run with StartTime from the database clock and VerifyStatus 1, then
            // returns its new key from SCOPE_IDENTITY in the same batch. Any failure is rethrown
            // with a prefixed message, which start then records.
            long verifyID = 0;
            try
            {
                ParameterList paras = new ParameterList();
                DataTable dtResult = new DataTable();
                string sql = "insert into Wygl_Charge_BankAccount_VerifyRecord (PrecinctShortName, MerchantId, TransDate, StartTime, VerifyStatus) values (@PrecinctShortName, @MerchantId, @TransDate, GETDATE(), 1); SELECT SCOPE_IDENTITY()";
                paras.addParameter("@PrecinctShortName", SqlDbType.VarChar, 50, precinctShortName);
                paras.addParameter("@MerchantId", SqlDbType.VarChar, 50, cusid);
                paras.addParameter("@TransDate", SqlDbType.VarChar, 50, transDate);
                DataSource.Query(sql, paras, dtResult);
                verifyID = PublicFuction.CNullToInt64(dtResult.Rows[0][0]);
            }
            catch (Exception e)
            {
                throw new Exception("对账记录插入失败：" + e.Message);
            }

            return verifyID;
        }

        // 检查是否已经导入过银行流水
        private int hasBankAccountImported(string cusid)
        {
            // Returns 1 when at least one statement row exists for the merchant and the current
            // transDate, otherwise 0.
            int result = 0;
            try
            {
                ParameterList paras = new ParameterList();
                DataTable dtResult = new DataTable();
                string sql = "select 1 from Wygl_Charge_BankAccount where MerchantId = @MerchantId and TransDate = @TransDate";
                paras.addParameter("@MerchantId", SqlDbType.VarChar, 50, cusid);
                paras.addParameter("@TransDate", SqlDbType.VarChar, 50, transDate);
                DataSource.Query(sql, paras, dtResult);
                if (dtResult != null && dtResult.Rows.Count > 0)
                {
                    result = 1;
                }
            }
            catch (Exception e)
            {
                throw e;
            }

            return result;
        }

        /// <summary>
        /// Passes the precinct, date and run ID to the reconciliation procedure and wraps any
        /// failure with a prefixed message. start does not use the returned data set.
        /// </summary>
        private DataSet doVerify(long verifyResultID)
        {
            DataSet results = new DataSet();
            try
            {
                ParameterList paras = new ParameterList();
                paras.addParameter("@PrecinctShortName", SqlDbType.VarChar, 50, precinctShortName);
                paras.addParameter("@TransDate", SqlDbType.VarChar, 50, transDate);
                paras.addParameter("@VerifyResultID", SqlDbType.BigInt, 10, verifyResultID);

                ReturnCode ret = DataSource.RunProc("Charge_API_VerifyWithBankAccount", paras, results);
            }
            catch (Exception e)
            {
                throw new Exception("对账过程异常：" + e.Message);
            }

            return results;
        }

    }
}
