/*
 * Pushes the bank-card rows of one approval task to an external web service and records the
 * outcome. PushCollection loads a head table and a body table through the HR_BPM_GetBankAccount
 * procedure. It maps the first head row and each body row into the service request, calls the
 * client, then writes an operation-log entry. It also sets SyncStatus on the approval row matched
 * by TaskID: 1 on success, 2 on any other outcome. GetTaskParam supplies the @TaskID parameter for
 * those updates, and GetParamValue is a separate lookup against System_ParamValue through the
 * decrypted connection string.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.Sql;
using System.Data.SqlClient;
using System.Configuration;

using BelleRia;
using BelleRia.Base;
using BelleRia.Ado;
using WyglClass.PushBankAccountService;

namespace WyglClass.HumanResource
{
    public class SyncBankAccount
    {
        private static BelleRia.Log.ILogger DBLog = new BelleRia.Log.DBLogger();

        /// <summary>
        /// Decrypted once from the ConnectionString app setting, when the class is first used; only
        /// GetParamValue reads it.
        /// </summary>
        public static string mainConnStr = PublicFuction.Decrypt(System.Configuration.ConfigurationSettings.AppSettings["ConnectionString"].ToString());

        /// <summary>
        /// 推送发薪银行卡信息到NC---BPM
        /// </summary>
        /// <param name="TaskID">BPM审批单号</param>
        public string PushCollection(string TaskID)
        {
            // Shared column set for every status update below (who and when); SyncStatus is added
            // to it according to the outcome.
            Hashtable ms_Data = new Hashtable();
            ms_Data.Add("UpdateUserID", SystemUsers.UserID);
            ms_Data.Add("UpdateTime", System.DateTime.Now.ToString());

            // The returned value is placed before "..", so the status table is addressed through
            // it on every path, the catch block included; it is fetched before the try, so a
            // failure here is not caught by this method.
            string strID = new SystemParamValue().getParamValue("100801", "2");
            try
            {
                string TransactionNumber = System.DateTime.Now.ToString("yyyyMMddHHmmss");
                string TransactionID = GuidTo16String();
                ParameterList pl = new ParameterList();
                pl.addParameter("@TaskID", System.Data.SqlDbType.VarChar, 50, TaskID);
                DataSet ds = new DataSet();
                DataSource.RunProc("HR_BPM_GetBankAccount", pl, ds);
                // The procedure must return at least two result sets: table 0 is the head, table 1
                // the body rows. Fewer tables is logged, marked with status 2 and returns "-999".
                if (ds.Tables.Count > 1)
                {
                    DataTable dtHead = ds.Tables[0];
                    DataTable dtBody = ds.Tables[1];
                    pushPsnBank pdata = new pushPsnBank();
                    ESBPsnBankBodyVO bodyinfo = new ESBPsnBankBodyVO();
                    ESBPsnBankHeadVO headinfo = new ESBPsnBankHeadVO();
                    // Only the first head row is read; an empty head table throws here and ends in
                    // the catch block with "-100".
                    headinfo.lrr = PublicFuction.CNullToStr(dtHead.Rows[0]["OwnerAccount"]);
                    headinfo.docno = PublicFuction.CNullToStr(dtHead.Rows[0]["SerialNum"]);
                    headinfo.fromsys = "xsc";

                    if (dtBody.Rows.Count > 0)
                    {
                        // One request item per body row, kept in the order the procedure returns
                        // the rows.
                        ESBPsnBankBodyVO[] arrInfo = new ESBPsnBankBodyVO[dtBody.Rows.Count];
                        for (int i = 0; i < dtBody.Rows.Count; i++)
                        {
                            arrInfo[i] = new ESBPsnBankBodyVO();

                            arrInfo[i].type = "";
                            arrInfo[i].psncode = PublicFuction.CNullToStr(dtBody.Rows[i]["员工编号"]);
                            arrInfo[i].psnname = PublicFuction.CNullToStr(dtBody.Rows[i]["员工姓名"]);
                            arrInfo[i].sex = PublicFuction.CNullToStr(dtBody.Rows[i]["性别"]);
                            arrInfo[i].corp = PublicFuction.CNullToStr(dtBody.Rows[i]["公司名称"]);
                            arrInfo[i].dept = PublicFuction.CNullToStr(dtBody.Rows[i]["部门"]);
                            arrInfo[i].inputdate = PublicFuction.CNullToStr(dtBody.Rows[i]["入职日期"]);
                            arrInfo[i].sealaccount = PublicFuction.CNullToStr(dtBody.Rows[i]["需封存账号"]);
                            arrInfo[i].account = PublicFuction.CNullToStr(dtBody.Rows[i]["账号"]);
                            arrInfo[i].banktype = PublicFuction.CNullToStr(dtBody.Rows[i]["开户银行"]);
                            arrInfo[i].combineaccnum = PublicFuction.CNullToStr(dtBody.Rows[i]["开户银行联行号"]);
                            arrInfo[i].areacode = PublicFuction.CNullToStr(dtBody.Rows[i]["开户地区"]);
                            arrInfo[i].memo = PublicFuction.CNullToStr(dtBody.Rows[i]["回合"]);
                            arrInfo[i].def1 = PublicFuction.CNullToStr(dtBody.Rows[i]["银行全称"]);


                        }
                        pdata.bodys = arrInfo;
                        pdata.head = headinfo;

                        ESBPushPsnBankServicePortTypeClient client = new ESBPushPsnBankServicePortTypeClient();
                        pushPsnBankResponse response = client.pushPsnBank(pdata);
                        BillReturn rs = response.@return;
                        // The service reports success as the string "1", and that same string is
                        // returned, so callers see "1" for success and "-100" or "-999" otherwise.
                        if (rs.success == "1")
                        {

                            string info = "推送发薪银行卡数据到NC接口成功,TaskID：" + TaskID + rs.message;

                            ReturnCode rc = new SystemOperationLog().add(info, "10400510");

                            ms_Data.Add("SyncStatus", 1);
                            // Marks the approval row for this TaskID as synced with SyncStatus 1.
                            DataSource.Execute(PublicFunction.GetUpdateSql(ms_Data, strID + "..BPM_ELRALOR_发薪银行卡审批表", " And TaskID=@TaskID"), GetTaskParam(TaskID));


                            return rs.success;
                        }
                        else
                        {
                            // Rejected by the service: the log text carries the head's serial
                            // number and the service message, and the row gets SyncStatus 2.
                            string info = "推送发薪银行卡数据到NC接口失败,TaskID：" + TaskID + ",流水号：" + dtHead.Rows[0]["SerialNum"] + rs.message;

                            ReturnCode rc = new SystemOperationLog().add(info, "10400510");

                            ms_Data.Add("SyncStatus", 2);
                            DataSource.Execute(PublicFunction.GetUpdateSql(ms_Data, strID + "..BPM_ELRALOR_发薪银行卡审批表", " And TaskID=@TaskID"), GetTaskParam(TaskID));



                            return "-100";//推送失败
                        }

                    }
                    else
                    {
                        // Head rows exist but the body is empty: nothing is sent, the row gets
                        // status 2 and the method returns "-999".
                        string info = "未查询到有效发薪银行卡列表数据,TaskID：" + TaskID;

                        ReturnCode rc = new SystemOperationLog().add(info, "10400510");



                        ms_Data.Add("SyncStatus", 2);
                        DataSource.Execute(PublicFunction.GetUpdateSql(ms_Data, strID + "..BPM_ELRALOR_发薪银行卡审批表", " And TaskID=@TaskID"), GetTaskParam(TaskID));


                        return "-999";
                    }


                }
                else
                {
                    string info = "HR_BPM_GetBankAccount查询结果异常,TaskID：" + TaskID;

                    ReturnCode rc = new SystemOperationLog().add(info, "10400510");



                    ms_Data.Add("SyncStatus", 2);
                    DataSource.Execute(PublicFunction.GetUpdateSql(ms_Data, strID + "..BPM_ELRALOR_发薪银行卡审批表", " And TaskID=@TaskID"), GetTaskParam(TaskID));





                    return "-999";
                }
            }
            catch (Exception ex)
            {
                string info = "推送发薪银行卡数据到NC接口失败," + ex.Message;

                ReturnCode rc = new SystemOperationLog().add(info, "10400510");



                // Indexer instead of Add, because SyncStatus may already have been added in the
                // try block before the exception, for example when a status update itself failed;
                // Add would throw on the duplicate key. If this update throws, the exception
                // leaves the method.
                ms_Data["SyncStatus"] = 2;
                DataSource.Execute(PublicFunction.GetUpdateSql(ms_Data, strID + "..BPM_ELRALOR_发薪银行卡审批表", " And TaskID=@TaskID"), GetTaskParam(TaskID));

                return "-100";//推送失败
            }
        }

        private ParameterList GetTaskParam(string TaskID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@TaskID", System.Data.SqlDbType.VarChar, 50, TaskID);
            return pl;
        }

        /// <summary>
        /// Multiplies (byte + 1) over the 16 Guid bytes in an unchecked long, which wraps on
        /// overflow. It then subtracts the current tick count and formats the result as lowercase
        /// hex: a product of 255 minus 15 ticks gives "f0". A negative result prints as 16 hex
        /// digits in two's complement.
        /// </summary>
        private string GuidTo16String()
        {
            long i = 1;
            foreach (byte b in Guid.NewGuid().ToByteArray()) i *= ((int)b + 1);
            return string.Format("{0:x}", i - DateTime.Now.Ticks);
        }

        /// <summary>
        /// Both IDs are numeric types, so only digits are formatted into the statement. Returns the
        /// first row's first column trimmed, or an empty string when no row matches.
        /// </summary>
        public string GetParamValue(long ParamTypeID, int ParamValueID)
        {
            SqlConnection conn = new SqlConnection(mainConnStr);
            string strSQL = string.Format(@"Select ParamValue From System_ParamValue  WITH(NOLOCK) Where ParamTypeID={0} And ParamValueID={1} ", ParamTypeID, ParamValueID);
            DataTable dt = new System.Data.DataTable();
            DataSource.Query(conn, strSQL, null, dt);

            if (dt.Rows.Count > 0)
            {
                return dt.Rows[0][0].ToString().Trim();
            }
            else
                return string.Empty;
        }
    }
}
