/*
 * Builds payment and receipt bill XML from expense data returned by a stored procedure, posts it
 * over HTTP to an endpoint URL held in system parameters, and writes the outcome back onto the
 * voucher table. PushReceipt drives that path. GetFkbxXml loads a header table and a detail table
 * and, based on the report type, hands them to GetFkXML or GetSkXML. ReceiptImport sends the text
 * and returns the response body. PushReceipt then reads the result code, description and content
 * from that body to update VoucherNo and IsPush. The remaining members run paged voucher and
 * service-log queries, delete vouchers with their detail rows, look up bank accounts through a
 * linked-server query and read single parameter values.
 */
using System;
using System.Configuration;
using System.Linq;
using System.Text;
using System.Net;
using System.IO;
using System.Xml;
using BelleRia;
using BelleRia.Ado;
using BelleRia.Base;
using BelleRia.Log;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
namespace WyglClass.Charge
{
    public class PushBillHH
    {
        /// <summary>
        /// Per-instance reader of configured values, keyed by a type id and a value id;
        /// QueryTidByNumber and ReceiptImport both read their database name or URL through it.
        /// </summary>
        SystemParamValue systemParamValue = new SystemParamValue();
        /// <summary>
        /// Shared by all instances; ReceiptImport and PushReceipt write each message both here and
        /// through t, so every entry appears in two logs.
        /// </summary>
        private static ILogger DBLog = new DBLogger();
        /// <summary>
        /// Decrypted once, when the type is first used. The ConnectionString app setting must
        /// exist, or type initialization fails and no member of the class can run.
        /// </summary>
        public static string mainConnStr = PublicFuction.Decrypt(ConfigurationSettings.AppSettings["ConnectionString"].ToString());
        public PushBillHH() { }
        /// <summary>
        /// Returns the trimmed first column of the first matching row, or an empty string when no
        /// row matches. Both ids are numeric types, so they are formatted straight into the SQL
        /// text. NOLOCK lets the read see uncommitted rows.
        /// </summary>
        public string GetParamValue(long ParamTypeID, int ParamValueID)
        {
            SqlConnection conn = new SqlConnection(mainConnStr);
            string SqlStr = string.Format(@"Select ParamValue From System_ParamValue  WITH(NOLOCK) Where ParamTypeID={0} And ParamValueID={1} ", ParamTypeID, ParamValueID);
            DataTable dt = new DataTable();
            // Only this method passes an explicit connection; the other queries here use
            // DataSource overloads without a connection argument.
            DataSource.Query(conn, SqlStr, null, dt);
            if (dt.Rows.Count > 0)
            {
                return dt.Rows[0][0].ToString().Trim();
            }
            return string.Empty;
        }

        /// <summary>
        /// Used only for its InsertSystemLog, alongside DBLog, in ReceiptImport and PushReceipt.
        /// </summary>
        private static Newsee.ElecInvoice.PublicTools t = new Newsee.ElecInvoice.PublicTools();
        /// <summary>
        /// Writes one message through a fresh SystemOperationLog.
        /// </summary>
        private void InsertSystemLog(string message)
        {
            SystemOperationLog systemLog = new SystemOperationLog();
            systemLog.add(message);
        }


        /// <summary>
        /// Runs the service-log procedure with a batch guid, a type, a user and a reason, and
        /// returns ReturnCode.Code. GetLog calls the same procedure name with a different parameter
        /// set. The reason parameter is declared with a length of 5000.
        /// </summary>
        public int AddLog(string voucherBatchGuid,int type, long userId, string reason)
        {
            ParameterList parameterlist = new ParameterList();
            parameterlist.addParameter("@VoucherBatchGuid", SqlDbType.VarChar, 50, voucherBatchGuid);
            parameterlist.addParameter("@Reason", SqlDbType.VarChar, 5000, reason);
            parameterlist.addParameter("@UserID", SqlDbType.BigInt, 0, userId);
            parameterlist.addParameter("@Type", SqlDbType.Int, 0, type);
            ReturnCode result = DataSource.RunProc("Charge_API_GetBillServiceLog", parameterlist);
            return result.Code;
        }

        /// <summary>
        /// Passes the filter and paging values to the same procedure that AddLog uses and returns
        /// every table it produces. The ReturnCode is not inspected. Dates go in as strings of up
        /// to 10 characters, such as a yyyy-MM-dd value.
        /// </summary>
        public DataSet GetLog(long PrecinctID, string beginDate, string endDate, int pageSize, int currentPage, int type)
        {
            ParameterList pList = new ParameterList();
            pList.addParameter("@Type", SqlDbType.Int, 0, type);
            pList.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PrecinctID);
            pList.addParameter("@BeginDate", SqlDbType.VarChar, 10, beginDate);
            pList.addParameter("@EndDate", SqlDbType.VarChar, 10, endDate);
            pList.addParameter("@PageSize", SqlDbType.Int, 0, pageSize);
            pList.addParameter("@CurPage", SqlDbType.Int, 0, currentPage);
            DataSet DS = new DataSet();
            ReturnCode Result = DataSource.RunProc("Charge_API_GetBillServiceLog", pList, DS);
            return DS;
        }


        /// <summary>
        /// Condition must split on '|' into at least four parts: account number, bank key, name,
        /// and a hyphen-joined precinct list; with fewer parts, the indexing below throws. For
        /// example, "6222||Branch|12-34" filters ACCNUM containing 6222 and NAME containing Branch,
        /// and looks up the organization for precinct 12.
        /// </summary>
        public DataTable findBank(string Condition)
        {
            string ConditionT = Condition;
            string[] ConditionArr = ConditionT.Split('|');
            string PK_ORG = "";
            if (ConditionArr[3] != "")
            {
                // Only the first hyphen-separated id is used. Its 'account_name' attribute, if a
                // row exists, becomes the PK_ORG filter below.
                string[] PrecinctIDs = ConditionArr[3].Split('-');

                string strsql = "select AttributeValue from Wygl_Charge_UfinterfaceForPrecinct where DepartmentID=@DepartmentID and AttributeKey='account_name'";
                ParameterList acList = new ParameterList();
                acList.addParameter("@DepartmentID", SqlDbType.VarChar, 50, PrecinctIDs[0]);

                DataTable dtac = new DataTable();
                DataSource.Query(strsql, acList, dtac);
                if (dtac.Rows.Count > 0) {
                    PK_ORG = PublicFuction.CNullToStr(dtac.Rows[0]["AttributeValue"].ToString());
                }
            }

            // This text is run by the remote server through OPENQUERY, so it is embedded in a
            // single-quoted literal. Literal quotes are doubled ('' around each pattern), and a
            // quote typed by the user becomes four. Example: O'Neil becomes O''''Neil here,
            // O''Neil once the outer literal is read, and O'Neil on the remote side. rownum <= 100
            // caps the rows remotely, and ROW_NUMBER adds the ID column.
            string Sql = @" select  ROW_NUMBER() OVER (ORDER BY PK_BANK) AS ID,A.* from banaccView A where rownum <=100 and ACCNUM is not null  
";
            // Each empty part is skipped, so "|||" returns up to 100 accounts with any non-null
            // number.
            if (ConditionArr[0] != "")
            {
                Sql = Sql + @" and ACCNUM like ''%" + ConditionArr[0].Replace("'", "''''") + @"%'' 
"; 
            }

            if (ConditionArr[1] != "")
            {
                Sql = Sql + @" and PK_BANK like ''%" + ConditionArr[1].Replace("'", "''''") + @"%'' 
";
            }

            if (ConditionArr[2] != "")
            {
                Sql = Sql + @" and NAME like ''%" + ConditionArr[2].Replace("'", "''''") + @"%'' 
";
            }

            // Applied only when a precinct list was given and its attribute row was found.
            // Otherwise PK_ORG stays "" and no organization filter is added.
            if (PK_ORG !="")
            {
                Sql = Sql + @" and PK_ORG = ''" + PK_ORG.Replace("'", "''''") + @"'' 
";
            }
            
            // The whole remote query becomes the OPENQUERY string. The columns returned are
            // whatever the remote view exposes, plus ID.
            string testsql = "SELECT * FROM OPENQUERY(NCDB,'" + Sql + "')";
            DataTable dt = new DataTable();
            DataSource.Query(testsql, null, dt);
            return dt;
        }

        /// <summary>
        /// Same quoting scheme as findBank, but matches ACCNUM exactly. An empty AccNum adds no
        /// filter and returns up to 100 accounts.
        /// </summary>
        public DataTable findBankByAcc(string AccNum)
        {
            string Sql = @" select  ROW_NUMBER() OVER (ORDER BY PK_BANK) AS ID,A.* from banaccView A where rownum <=100 and ACCNUM is not null  
";
            if (AccNum != "")
            {
                Sql = Sql + @" and ACCNUM  = ''" + AccNum.Replace("'", "''''") + @"'' 
";
            }

            string testsql = "SELECT * FROM OPENQUERY(NCDB,'" + Sql + "')";
            DataTable dt = new DataTable();
            DataSource.Query(testsql, null, dt);
            return dt;
        }

        /// <summary>
        /// 根据单号查询Tid
        /// </summary>
        public string QueryTidByNumber(string Number)
        {
            // The database name comes from a system parameter and is concatenated as the prefix of
            // a database..table name. The method returns the TaskID of the first row with that
            // serial number, or "" when none matches.
            string BPMInstTasksDbName = systemParamValue.getParamValue("100801", "2");
            string insql = "select TaskID from " + BPMInstTasksDbName + "..[BPMInstTasks] with(nolock) where SerialNum=@SerialNum";
            ParameterList pList = new ParameterList();
            pList.addParameter("@SerialNum", SqlDbType.VarChar, 100, Number);
            DataTable dt = new DataTable();
            DataSource.Query(insql, pList, dt);
            if (dt.Rows.Count > 0)
            {
                return dt.Rows[0][0].ToString().Trim();
            }
            return "";
        }

        /// <summary>
        /// Runs the expense procedure in query mode as user 1. It expects table 0 to hold the
        /// header, whose first row is used, and table 1 to hold the detail lines. An empty header
        /// table returns "".
        /// </summary>
        public string GetFkbxXml(string Number)
        {
            ParameterList pList = new ParameterList();
            pList.addParameter("@UserID", SqlDbType.BigInt, 0, 1);
            pList.addParameter("@ExpenseReportNum", SqlDbType.VarChar, 50, Number);
            pList.addParameter("@IsQuery", SqlDbType.BigInt, 0, 1);
            DataSet DS = new DataSet();
            DataSource.RunProc("Charge_UFIDA_Expense_HH", pList, DS);
            DataTable dtMain = DS.Tables[0];
            DataTable dtDetail = DS.Tables[1];
            string xml = "";
            if (dtMain.Rows.Count > 0)
            {
                string ReportType = dtMain.Rows[0]["ReportType"].ToString();
                // Report types not listed below, such as "1" or "5", keep this default trade type.
                string trade_type = "F5-Cxx-5";
                if (ReportType == "2")
                {
                    trade_type = "F5-Cxx-6";
                }
                else if (ReportType == "3")
                {
                    trade_type = "F5-Cxx-7";
                }
                else if (ReportType == "4")
                {
                    trade_type = "F5-Cxx-8";
                }
                else if (ReportType == "6")
                {
                    trade_type = "F4-Cxx-4";
                }
                // Only type "6" produces a receipt bill; every other type, including the default,
                // produces a payment bill. For example, type "3" selects F5-Cxx-7 and GetFkXML,
                // which then adds its repayment fields.
                if (ReportType == "6")
                {
                    xml = GetSkXML(dtMain, dtDetail, xml, ReportType, trade_type);
                }
                else {
                    xml = GetFkXML(dtMain, dtDetail, xml, ReportType, trade_type);
                }
            }
            return xml;
        }

        private static string XmlText(object value)
        {
            // Replaces <, >, &, quotes and apostrophes with entities. A DBNull cell becomes an
            // empty string.
            return System.Security.SecurityElement.Escape(value.ToString());
        }

        /// <summary>
        /// Produces one payment bill: header fields come from dtMain row 0, and each detail row
        /// yields one item that repeats the header's organization, accounts, settlement type, memo
        /// and dates. Only columns passed through XmlText are escaped.
        /// </summary>
        private static string GetFkXML(DataTable dtMain, DataTable dtDetail, string xml, string ReportType, string trade_type)
        {
            // The incoming xml argument is overwritten, so its value is never used. Free-text
            // values are passed through XmlText so that characters such as < or & stay valid XML.
            xml = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>";
            xml = xml + "<ufinterface sender=\"xsc\" roottag=\"\" isexchange=\"Y\" groupcode=\"\" filename=\"\" billtype=\"cmppaybill_xsc\" account=\"001\">";
            xml = xml + "<bill id=\"\">";
            xml = xml + "<billhead>";
            xml = xml + "<pk_org>" + dtMain.Rows[0]["费用归属组织"].ToString() + "</pk_org>";
            xml = xml + "<pk_group>001</pk_group>";
            xml = xml + "<source_flag>2</source_flag>";
            xml = xml + "<bill_type>F5</bill_type>";
            xml = xml + "<billclass>fj</billclass>";
            xml = xml + "<trade_type>" + trade_type + "</trade_type>";
            // DateTime.Parse uses the current culture. An empty or unparsable VoucherDate throws,
            // and in PushReceipt that ends as "0|" plus the exception message. The 24-hour HH
            // format gives, for example, 2 pm as 14:00:00.
            xml = xml + "<bill_date>" + DateTime.Parse(dtMain.Rows[0]["VoucherDate"].ToString()).ToString("yyyy-MM-dd HH:mm:ss") + "</bill_date>";
            xml = xml + "<bill_status>-1</bill_status>";
            xml = xml + "<billmaker>99997</billmaker>";
            xml = xml + "<billmaker_date>" + DateTime.Parse(dtMain.Rows[0]["VoucherDate"].ToString()).ToString("yyyy-MM-dd HH:mm:ss") + "</billmaker_date>";
            xml = xml + "<creator>99997</creator>";
            xml = xml + "<creationtime>" + DateTime.Parse(dtMain.Rows[0]["VoucherDate"].ToString()).ToString("yyyy-MM-dd HH:mm:ss") + "</creationtime>";
            xml = xml + "<pk_account>" + dtMain.Rows[0]["收款账号"].ToString() + "</pk_account>";
            xml = xml + "<pk_oppaccount>" + dtMain.Rows[0]["付款账号"].ToString() + "</pk_oppaccount>";
            xml = xml + "<def3>" + dtMain.Rows[0]["Number"].ToString() + "</def3>";
            // def6 holds the full check date, and def7 holds only its two-digit month; for
            // example, a check date on 5 March yields "03".
            xml = xml + "<def6>" + DateTime.Parse(dtMain.Rows[0]["CheckDate"].ToString()).ToString("yyyy-MM-dd") + "</def6>";
            xml = xml + "<def7>" + DateTime.Parse(dtMain.Rows[0]["CheckDate"].ToString()).ToString("MM") + "</def7>";
            xml = xml + "<def8>" + XmlText(dtMain.Rows[0]["标题"]) + "</def8>";
            xml = xml + "<def11>" + XmlText(dtMain.Rows[0]["付款组织"]) + "</def11>";
            xml = xml + "<memo>" + XmlText(dtMain.Rows[0]["Remark"]) + "</memo>";
            xml = xml + "<pk_balatype>" + dtMain.Rows[0]["结算方式"].ToString() + "</pk_balatype>";
            // Only repayment-type reports (type "3") carry these four extra header fields; their
            // columns must exist in the header table whenever this branch runs.
            if (ReportType == "3")
            {
                xml = xml + "<def30>" + dtMain.Rows[0]["还款金额"].ToString() + "</def30>";
                xml = xml + "<def40>" + dtMain.Rows[0]["备用金流程流水号"].ToString() + "</def40>";
                xml = xml + "<def32>" + dtMain.Rows[0]["还票已领备用金"].ToString() + "</def32>";
                xml = xml + "<def33>" + dtMain.Rows[0]["支付金额"].ToString() + "</def33>";
            }
            xml = xml + "<pk_currtype>CNY</pk_currtype>";
            xml = xml + "<items>";
            
            // With no detail rows, the document still contains an empty items element.
            if (dtDetail.Rows.Count > 0)
            {
                for (int i = 0; i < dtDetail.Rows.Count; i++)
                {
                    xml = xml + "<item>";
                    xml = xml + "<pk_org>" + dtMain.Rows[0]["费用归属组织"].ToString() + "</pk_org>";
                    xml = xml + "<pk_group>001</pk_group>";
                    xml = xml + "<pk_balatype>" + dtMain.Rows[0]["结算方式"].ToString() + "</pk_balatype>";
                    xml = xml + "<pk_currtype>CNY</pk_currtype>";
                    xml = xml + "<pk_account>" + dtMain.Rows[0]["收款账号"].ToString() + "</pk_account>";
                    xml = xml + "<pk_oppaccount>" + dtMain.Rows[0]["付款账号"].ToString() + "</pk_oppaccount>";
                    xml = xml + "<memo>" + XmlText(dtMain.Rows[0]["Remark"]) + "</memo>";
                    xml = xml + "<direction>-1</direction>";
                    xml = xml + "<billclass>fj</billclass>";
                    xml = xml + "<pk_jobid/>";
                    xml = xml + "<local_rate>1.00</local_rate>";
                    // The same ReportMoney value fills both the original and local amount,
                    // consistent with the fixed CNY currency and the local rate of 1.00.
                    xml = xml + "<pay_primal>" + dtDetail.Rows[i]["ReportMoney"].ToString() + "</pay_primal>";
                    xml = xml + "<pay_local>" + dtDetail.Rows[i]["ReportMoney"].ToString() + "</pay_local>";
                    xml = xml + "<def35>" + dtDetail.Rows[i]["可抵扣税额"].ToString() + "</def35>";//可抵扣税额
                    // Type "5" adds three withholding amounts per item; those columns are read
                    // only for that type.
                    if (ReportType == "5")
                    {
                        xml = xml + "<def3>" + dtDetail.Rows[i]["代扣公积金"].ToString() + "</def3>";
                        xml = xml + "<def15>" + dtDetail.Rows[i]["代扣社保"].ToString() + "</def15>";
                        xml = xml + "<def16>" + dtDetail.Rows[i]["代扣个税"].ToString() + "</def16>";
                    }
                    xml = xml + "<def18>" + dtDetail.Rows[i]["税率"].ToString() + "</def18>";
                    xml = xml + "<def19>" + dtDetail.Rows[i]["税额"].ToString() + "</def19>";
                    xml = xml + "<def20>" + dtDetail.Rows[i]["不含税金额"].ToString() + "</def20>";
                    xml = xml + "<def31>" + dtDetail.Rows[i]["SubjectCode"].ToString() + "</def31>";
                    xml = xml + "<def32>" + XmlText(dtDetail.Rows[i]["项目"]) + "</def32>";
                    xml = xml + "<def33>" + dtDetail.Rows[i]["发票类型"].ToString() + "</def33>";
                    xml = xml + "<def34>" + dtDetail.Rows[i]["纳税人类型"].ToString() + "</def34>";
                    xml = xml + "<zyx25>" + dtDetail.Rows[i]["业务板块"].ToString() + "</zyx25>";
                    xml = xml + "<zyx30>" + dtDetail.Rows[i]["主体类型"].ToString() + "</zyx30>";
                    xml = xml + "<objecttype/>";
                    xml = xml + "<pk_supplier/>";
                    xml = xml + "<bill_date>" + DateTime.Parse(dtMain.Rows[0]["VoucherDate"].ToString()).ToString("yyyy-MM-dd HH:mm:ss") + "</bill_date>";
                    xml = xml + "<bill_type>F5</bill_type>";
                    xml = xml + "<trade_type>" + trade_type + "</trade_type>";
                    xml = xml + "<creator>99997</creator>";
                    xml = xml + "<creationtime>" + DateTime.Parse(dtMain.Rows[0]["VoucherDate"].ToString()).ToString("yyyy-MM-dd HH:mm:ss") + "</creationtime>";
                    xml = xml + "</item>";
                 
                }
            }
            xml = xml + "</items>";
            xml = xml + "</billhead>";
            xml = xml + "</bill>";
            xml = xml + "</ufinterface>";
            return xml;
        }

        /// <summary>
        /// Produces one receipt bill, with direction 1 instead of -1, bill type F4 and a fixed
        /// balance type of 4 on each item. It needs at least one detail row, because def6 reads the
        /// first detail row's 项目 before the loop.
        /// </summary>
        private static string GetSkXML(DataTable dtMain, DataTable dtDetail, string xml, string ReportType, string trade_type)
        {
            xml = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>";
            xml = xml + "<ufinterface account=\"001\" billtype=\"cmprecbill_xsc\"   filename=\"\"  groupcode=\"\" isexchange=\"Y\"  roottag=\"\" sender=\"xsc\"  >";
            xml = xml + "<bill id=\"\">";
            xml = xml + "<billhead>";
            xml = xml + "<pk_org>" + dtMain.Rows[0]["费用归属组织"].ToString() + "</pk_org>";
            xml = xml + "<pk_group>001</pk_group>";
            xml = xml + "<source_flag>2</source_flag>";
            xml = xml + "<bill_type>F4</bill_type>";
            xml = xml + "<billclass>sj</billclass>";
            xml = xml + "<trade_type>" + trade_type + "</trade_type>";
            xml = xml + "<bill_date>" + DateTime.Parse(dtMain.Rows[0]["VoucherDate"].ToString()).ToString("yyyy-MM-dd HH:mm:ss") + "</bill_date>";
            xml = xml + "<bill_status>-1</bill_status>";
            xml = xml + "<billmaker>99997</billmaker>";
            xml = xml + "<billmaker_date>" + DateTime.Parse(dtMain.Rows[0]["VoucherDate"].ToString()).ToString("yyyy-MM-dd HH:mm:ss") + "</billmaker_date>";
            xml = xml + "<creator>99997</creator>";
            xml = xml + "<creationtime>" + DateTime.Parse(dtMain.Rows[0]["VoucherDate"].ToString()).ToString("yyyy-MM-dd HH:mm:ss") + "</creationtime>";
            xml = xml + "<pk_account>" + dtMain.Rows[0]["收款账号"].ToString() + "</pk_account>";
            xml = xml + "<def6>" + XmlText(dtDetail.Rows[0]["项目"]) + "</def6>";
            xml = xml + "<def7>" + DateTime.Parse(dtMain.Rows[0]["CheckDate"].ToString()).ToString("yyyy-MM-dd") + "</def7>";
            xml = xml + "<def8>" + DateTime.Parse(dtMain.Rows[0]["CheckDate"].ToString()).ToString("MM") + "</def8>";
            // The header's def11 carries the bill number here, while the payment bill puts it in
            // def3.
            xml = xml + "<def11>" + dtMain.Rows[0]["Number"].ToString() + "</def11>";//单据编号
            xml = xml + "<memo>" + XmlText(dtMain.Rows[0]["Remark"]) + "</memo>";
            xml = xml + "<def13>" + dtMain.Rows[0]["付款账号"].ToString() + "</def13>";
            xml = xml + "<items>";
            if (dtDetail.Rows.Count > 0)
            {
                for (int i = 0; i < dtDetail.Rows.Count; i++)
                {
                    xml = xml + "<item>";
                    xml = xml + "<pk_org>" + dtMain.Rows[0]["费用归属组织"].ToString() + "</pk_org>";
                    xml = xml + "<pk_group>001</pk_group>";
                    xml = xml + "<pk_balatype>4</pk_balatype>";
                    xml = xml + "<pk_currtype>CNY</pk_currtype>";
                    xml = xml + "<memo>" + XmlText(dtMain.Rows[0]["Remark"]) + "</memo>";
                    xml = xml + "<direction>1</direction>";
                    xml = xml + "<billclass>sj</billclass>";
                    xml = xml + "<local_rate>1.00</local_rate>";
                    xml = xml + "<pk_account>" + dtMain.Rows[0]["收款账号"].ToString() + "</pk_account>";
                    xml = xml + "<pk_oppaccount>" + dtMain.Rows[0]["付款账号"].ToString() + "</pk_oppaccount>";
                    // The detail amount fills both rec_primal and rec_local, mirroring the pay
                    // fields of the payment bill.
                    xml = xml + "<rec_primal>" + dtDetail.Rows[i]["ReportMoney"].ToString() + "</rec_primal>";
                    xml = xml + "<rec_local>" + dtDetail.Rows[i]["ReportMoney"].ToString() + "</rec_local>";
                    xml = xml + "<def7>" + dtDetail.Rows[i]["纳税人类型"].ToString() + "</def7>";
                    xml = xml + "<def8>" + dtDetail.Rows[i]["SubjectCode"].ToString() + "</def8>";
                    // def10 to def12 come from the header's UpdateTime, not CheckDate: the year
                    // alone, then the date twice.
                    xml = xml + "<def10>" + DateTime.Parse(dtMain.Rows[0]["UpdateTime"].ToString()).ToString("yyyy") + "</def10>";
                    xml = xml + "<def11>" + DateTime.Parse(dtMain.Rows[0]["UpdateTime"].ToString()).ToString("yyyy-MM-dd") + "</def11>";
                    xml = xml + "<def12>" + DateTime.Parse(dtMain.Rows[0]["UpdateTime"].ToString()).ToString("yyyy-MM-dd") + "</def12>";
                    xml = xml + "<def16>" + dtDetail.Rows[i]["费用项目编码"].ToString() + "</def16>";
                    xml = xml + "<def17>" + dtDetail.Rows[i]["税率"].ToString() + "</def17>";
                    xml = xml + "<def18>" + dtDetail.Rows[i]["税额"].ToString() + "</def18>";
                    xml = xml + "<def19>" + dtDetail.Rows[i]["不含税金额"].ToString() + "</def19>";
                    xml = xml + "<def13>" + dtDetail.Rows[i]["业务板块"].ToString() + "</def13>";
                    // CustomerID is taken per detail row, so items in one bill can name different
                    // customers.
                    xml = xml + "<zyx22>" + dtDetail.Rows[i]["CustomerID"].ToString() + "</zyx22>";
                    xml = xml + "<bill_date>" + DateTime.Parse(dtMain.Rows[0]["VoucherDate"].ToString()).ToString("yyyy-MM-dd HH:mm:ss") + "</bill_date>";
                    xml = xml + "<bill_type>F4</bill_type>";
                    xml = xml + "<trade_type>" + trade_type + "</trade_type>";
                    xml = xml + "<creator>99997</creator>";
                    xml = xml + "<creationtime>" + DateTime.Parse(dtMain.Rows[0]["VoucherDate"].ToString()).ToString("yyyy-MM-dd HH:mm:ss") + "</creationtime>";
                    xml = xml + "</item>";
                  
                }
            }
            xml = xml + "</items>";
            xml = xml + "</billhead>";
            xml = xml + "</bill>";
            xml = xml + "</ufinterface>";
            return xml;
        }

        /// <summary>
        /// 付款单数据发送接口
        /// </summary>
        public string ReceiptImport(string saleOrder)
        {
            // The request body is the given XML, sent as UTF-8. The method returns the response
            // body, a "POST failed" message for a response that is not 200 OK, or "" on any
            // exception. HttpWebRequest throws for 4xx and 5xx responses, so those failures also
            // end in the empty-string branch.
            try
            {
                string xml = "";
                DBLog.LogMessage(string.Format("NC接口，凭证单业务数据接口传递XML：{0}", saleOrder));
                t.InsertSystemLog(string.Format("NC接口，凭证单业务数据接口传递XML：{0}", saleOrder));
                byte[] encoding = System.Text.Encoding.UTF8.GetBytes(saleOrder);
                // The endpoint URL is read from system parameters on every call.
                string serviceTypeURL = systemParamValue.getParamValue("3035151074", "1");
                 HttpWebRequest req = (HttpWebRequest)WebRequest.Create(serviceTypeURL);
                req.Method = "POST";
                req.ContentType = "application/xml";
                // The length is the UTF-8 byte count, not the string length, so the Chinese text
                // in the bill is counted correctly.
                req.ContentLength = encoding.Length;

                // The body must be fully written and its stream closed before GetResponse sends
                // the request.
                using (Stream stream = req.GetRequestStream())
                {
                    stream.Write(encoding, 0, encoding.Length);
                }

                HttpWebResponse response = (HttpWebResponse)req.GetResponse();

                if (response.StatusCode != HttpStatusCode.OK)
                    xml=string.Format("POST failed. Received HTTP {0}", response.StatusCode);
                else
                {
                    Stream responseStream = response.GetResponseStream();

                    StreamReader responseReader = new StreamReader(responseStream);
                    xml = responseReader.ReadToEnd();
                    responseReader.Close();
                    responseStream.Close();
                }
                // The response is closed only on this path; an exception thrown after GetResponse
                // skips it.
                response.Close();
                DBLog.LogMessage(string.Format("NC接口，付款单业务数据接口返回XML：{0}", xml));
                t.InsertSystemLog(string.Format("NC接口，付款单业务数据接口返回XML：{0}", xml));
                return xml;
            }
            catch (Exception ex)
            {
                DBLog.LogMessage(string.Format("NC接口，付款单业务数据接口出错，错误原因：{0}", ex.Message));
                t.InsertSystemLog(string.Format("NC接口，付款单业务数据接口出错，错误原因：{0}", ex.Message));
                return "";
            }
        }

        /// <summary>
        /// 推送单据到NC付款单（调用付款单数据发送xml方法）
        /// </summary>
        public string PushReceipt(string Number)
        {
            // Returns "1|description" when resultcode is 1, "0|description" otherwise, and "0|"
            // plus the exception message for any exception. That covers an empty or non-XML reply
            // from ReceiptImport, which makes LoadXml throw, and missing elements, whose null [0]
            // throws on InnerText.
            try
            {
                string sql = "";//记录修改数据
                ParameterList pList = new ParameterList();
                int IsPush = 1;
                string sendXmlStr = GetFkbxXml(Number);
                string returnXmlStr = ReceiptImport(sendXmlStr);
                XmlDocument doc = new XmlDocument();
                // The reply is trimmed first because leading whitespace before the XML declaration
                // would make LoadXml fail.
                doc.LoadXml(returnXmlStr.Trim());
                XmlNode xnresult = doc.GetElementsByTagName("resultcode")[0];
                XmlNode xnmeno = doc.GetElementsByTagName("resultdescription")[0];
                XmlNode xyngxmlid = doc.GetElementsByTagName("content")[0];
                if (xnresult.InnerText == "1")
                {
                    // On success, the returned content text is stored as VoucherNo and IsPush is
                    // set to 1.
                    sql = "update Wygl_Charge_VoucherBudget_VerHH set VoucherNo=@VoucherNo,IsPush=1 where Number=@Number   ";
                    pList.addParameter("@VoucherNo", SqlDbType.VarChar, 4000, xyngxmlid.InnerText);
                    pList.addParameter("@Number", SqlDbType.VarChar, 100, Number);
                    DataSource.Execute(sql, pList);
                }
                else
                {
                    IsPush = 0;
                    // On failure, the description is stored in VoucherNo and the IsPush column is
                    // left unchanged. The 0 is only in the returned string.
                    sql = "update Wygl_Charge_VoucherBudget_VerHH set VoucherNo=@VoucherNo where Number=@Number";
                    pList.addParameter("@VoucherNo", SqlDbType.VarChar, 4000, xnmeno.InnerText);
                    pList.addParameter("@Number", SqlDbType.VarChar, 100, Number);
                    DBLog.LogMessage(string.Format("NC接口，凭证单业务数据接口出错，错误原因：{0}", xnmeno.InnerText));
                    t.InsertSystemLog(string.Format("NC接口，凭证单业务数据接口出错，错误原因：{0}", xnmeno.InnerText));
                    DataSource.Execute(sql, pList);
                }
                // The description is returned in both cases; callers split on the first '|' to get
                // the flag.
                return IsPush + "|" + xnmeno.InnerText;
            }
            catch (Exception ex)
            {
                return 0 + "|" + ex.Message;
            }
        }

        /// <summary>
        /// 获取凭证单列表
        /// </summary>
        public System.Data.DataTable GetVoucherList_ForHH(int PageSize, int CurrentPage, System.Collections.Hashtable ht, out int total)
        {
            // Filters come from the hashtable; missing keys become 0 or "" through the CNullTo
            // helpers. The VoucherNo key feeds the @Number parameter. The procedure must return
            // the page rows in table 0 and the total count in the first cell of table 1; with
            // fewer tables, the indexing below throws.
            total = 0;
            DataTable DT = new DataTable();
            ParameterList pList = new ParameterList();
            pList.addParameter("@DepartmentID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ht["hidDepartmentID"]));
            pList.addParameter("@CheckBeginDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["CheckBeginDate"]));
            pList.addParameter("@CheckEndDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["CheckEndDate"]));
            pList.addParameter("@VoucherBeginDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["VoucherBeginDate"]));
            pList.addParameter("@VoucherEndDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["VoucherEndDate"]));
            pList.addParameter("@SendStatus", SqlDbType.Int, 0, PublicFuction.CNullToInt(ht["SendStatus"]));//是否推送 
            pList.addParameter("@Number", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(ht["VoucherNo"]));//付款单号 
            pList.addParameter("@VoucherType", SqlDbType.Int, 0, PublicFuction.CNullToInt(ht["VoucherType"]));//凭证类型(付款单/付款单及日记账/日记帐) 
            pList.addParameter("@PageSize", SqlDbType.Int, 0, PageSize);//每页记录数 
            pList.addParameter("@CurrentPage", SqlDbType.Int, 0, CurrentPage);//当前页码 
            // The current user is taken from SystemUsers.UserID, not from a parameter of this
            // method.
            pList.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);

            DataSet DS = new DataSet();
            ReturnCode ret = DataSource.RunProc("Charge_UFIDA_VoucherList_HH", pList, DS);
            if (DS != null)
                total = PublicFuction.CNullToInt(DS.Tables[1].Rows[0][0]);
            return DS.Tables[0];
        }


        /// <summary>
        /// 删除付款单
        /// </summary>
        public ReturnCode DelVoucher_HH(string IDs)
        {
            // IDs is comma-separated. Empty entries are dropped and each id is trimmed and bound
            // as its own parameter. Example: "12, 15,,20" gives "@ID0,@ID1,@ID2" with the values
            // 12, 15 and 20. Callers must pass at least one id, since an empty list leaves the IN
            // () clause empty.
            ParameterList pList = new ParameterList();
            StringBuilder idNames = new StringBuilder();
            string[] idArr = (IDs ?? "").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < idArr.Length; i++)
            {
                if (i > 0)
                {
                    idNames.Append(",");
                }
                idNames.Append("@ID" + i);
                pList.addParameter("@ID" + i, SqlDbType.VarChar, 50, idArr[i].Trim());
            }
            StringBuilder builder = new StringBuilder();
            // Detail rows are deleted first, through the header Number. Once the headers are gone,
            // this subquery would find no numbers and the detail rows would remain.
            builder.AppendLine("DELETE FROM Wygl_Charge_VoucherBudgetDetail_VerHH WHERE Number In ( select Number FROM Wygl_Charge_VoucherBudget_VerHH WHERE ID in( " + idNames.ToString() + ")) ");
            builder.AppendLine("DELETE FROM Wygl_Charge_VoucherBudget_VerHH WHERE ID in(" + idNames.ToString() + " )");
            // Both statements go to the database as one batch with the same parameter list.
            return DataSource.Execute(builder.ToString(), pList);
        }
    }
}
