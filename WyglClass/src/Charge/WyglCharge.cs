/*
 * Holds the request and response shapes for a bill-push service, plus three working classes that
 * use a shared database layer. The plain classes only hold values; in this file the working code
 * uses none of them. ReceiptCheck pages and soft-deletes receipt rows. Its PrintOrder sends an XML
 * request to a receipt web service, marks the row printed when the reply code is "0", and then
 * copies the returned file from FTP into a dated local folder. TempChargeMeterPostZH posts a meter
 * payment over HTTP and retries until it succeeds or reaches a configured limit.
 * WyglChargeReminderPlanModel pages through monthly charge plans and deletes them in bulk.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BelleRia;
using BelleRia.Base;
using BelleRia.Ado;
using System.Data;
using WyglClass.receiptPrintService;
using System.Xml;
using System.IO;
using System.Net;
using BelleRia.Log;
using Newtonsoft.Json;
namespace WyglClass.Charge
{
    /// <summary>
    /// 滨江推送登录-出参
    /// </summary>
    public class ResponsePushLogn
    {
        private string _access_token;
         /// <summary>
        /// Token
         /// </summary>
         public string access_token
         {
             get { return _access_token; }
             set { _access_token = value; }
         }

        /// <summary>
        /// Token有效期： 单位秒
        /// </summary>
        private string _expires_in;
        /// <summary>
        /// Kept as a string, so nothing here parses the lifetime in seconds or checks that it is a
        /// number.
        /// </summary>
        public string expires_in
        {
            get { return _expires_in; }
            set { _expires_in = value; }
        }

        /// <summary>
        /// 是
        /// 用户类型
        /// </summary>
        private string _user_type;
        public string user_type
        {
            get { return _user_type; }
            set { _user_type = value; }
        }

        /// <summary>
        /// 是
        /// 用户名
        /// </summary>
        private string _user_name;
        public string user_name
        {
            get { return _user_name; }
            set { _user_name = value; }
        }

        /// <summary>
        /// 创建人员标识	
        /// 进行数据推送用户的唯一标识
        /// </summary>
        private long _vendor_id;
        /// <summary>
        /// A 64-bit number, so the JSON value is read as an integer rather than as text.
        /// </summary>
        public long vendor_id
        {
            get { return _vendor_id; }
            set { _vendor_id = value; }
        }
    }
    /// <summary>
    /// 滨江推送员工账户下项目列表-出参
    /// </summary>
    public class ResponsePushHouses
    {
        /// <summary>
        /// A string here, while EntityCode.success is a bool, so the two success flags are compared
        /// in different ways.
        /// </summary>
        private string _Success;
        /// <summary>
        /// 是否成功
        /// </summary>
        public string success
        {
            get { return _Success; }
            set { _Success = value; }
        }

        /// <summary>
        /// 返回数据
        /// </summary>
        private List<DataInfo> _Data;
        /// <summary>
        /// Stays null if the reply has no data array, so check it before iterating.
        /// </summary>
        public List<DataInfo> data
        {
            get { return _Data; }
            set { _Data = value; }
        }
    }
    /// <summary>
    /// 滨江推送员工账户下项目列表-出参详情
    /// </summary>
    public class DataInfo
    {
        private string _projectID;
        /// <summary>
        /// 项目ID
        /// </summary>
        public string projectID
        {
            get { return _projectID; }
            set { _projectID = value; }
        }

        private string _ProjectName;
        /// <summary>
        /// 是
        /// 项目名称
        /// </summary>
        public string projectName
        {
            get { return _ProjectName; }
            set { _ProjectName = value; }
        }
    }
    /// <summary>
    /// 滨江推送账单-入参
    /// </summary>
    public class RequestPushPayEntity
    {
        private long _vendor_id;
        /// <summary>
        /// 创建人员标识	
        /// 进行数据推送用户的唯一标识
        /// </summary>
        public long vendor_id
        {
            get { return _vendor_id; }
            set { _vendor_id = value; }
        }

        private string _vendor_pay_order_sn;
        /// <summary>
        /// 否
        /// 推送平台数字化账单的编码，确保唯一性
        /// </summary>
        public string vendor_pay_order_sn
        {
            get { return _vendor_pay_order_sn; }
            set { _vendor_pay_order_sn = value; }
        }

        /// <summary>
        /// Typed int, so the bill source is sent as a JSON number.
        /// </summary>
        private int _datasource;
        /// <summary>
        /// 账单来源
        ///1=销售合同
        /// </summary>
        public int datasource
        {
            get { return _datasource; }
            set { _datasource = value; }
        }

        /// <summary>
        /// Decimal keeps currency values exact; nothing here checks that it equals the sum of the
        /// item amounts.
        /// </summary>
        private decimal _actual_amount;
        ///<summary>
        /// 账单合计金额（元）
        /// </summary>
        public decimal actual_amount
        {
            get { return _actual_amount; }
            set { _actual_amount = value; }
        }

        /// <summary>
        /// Kept as text, so the caller must format it; nothing here checks the format.
        /// </summary>
        private string _order_date;
        /// <summary>
        /// 账单日期
        /// 账单产生的日期
        /// yyyy-MM-dd
        /// </summary>
        public string order_date
        {
            get { return _order_date; }
            set { _order_date = value; }
        }

        private string _projectID;
        /// <summary>
        /// 项目Id
        /// </summary>
        public string projectID
        {
            get { return _projectID; }
            set { _projectID = value; }
        }

        /// <summary>
        /// Holds the line items of the bill; it is null until a caller assigns a list.
        /// </summary>
        private List<RequestPushPayDetailEntity> _items;
        /// <summary>
        /// 数字化账单具体条目
        /// </summary>
        public List<RequestPushPayDetailEntity> items
        {
            get { return _items; }
            set { _items = value; }
        }

    }
    /// <summary>
    /// 推送账单--删除接口 入参
    /// </summary>
    public class RequestPushDelPayEntity
    {
        private long _vendor_id;
        /// <summary>
        /// 是
        /// 员工ID
        /// 进行数据推送用户的唯一标识
        /// </summary>
        public long vendor_id
        {
            get { return _vendor_id; }
            set { _vendor_id = value; }
        }

        private string _vendor_pay_order_sn;
        /// <summary>
        /// 是
        /// 推送平台数字化账单的编码，确保唯一性
        /// </summary>
        public string vendor_pay_order_sn
        {
            get { return _vendor_pay_order_sn; }
            set { _vendor_pay_order_sn = value; }
        }

        private string _projectID;
        /// <summary>
        /// 是
        /// 项目id
        /// </summary>
        public string projectID
        {
            get { return _projectID; }
            set { _projectID = value; }
        }

    }
    /// <summary>
    /// 滨江推送账单-入参详情
    /// </summary>
    public class RequestPushPayDetailEntity
    {
        private string _id;
        /// <summary>
        /// ID
        /// 数字化账单条目唯一标识
        /// </summary>
        public string id
        {
            get { return _id; }
            set { _id = value; }
        }

        private string _vendor_pay_item_sn;
        /// <summary>
        /// 平台缴费ID
        /// 第三方推送发起通知单位缴费的编码，确保唯一性
        /// </summary>
        public string vendor_pay_item_sn
        {
            get { return _vendor_pay_item_sn; }
            set { _vendor_pay_item_sn = value; }
        }

        private string _pay_identification;
        /// <summary>
        /// 账单条目类型
        /// 主体内的账单条目类型 PPTY_MGT_AMT说明：物业管理费；2、GERN_WTR_AMT说明：一般用水费；3、NRM_ENR_AMT说明：一般用电费；4、PROP_TAX_AMT说明：房产税；5、PUB_AREA_PPTY_FEE说明：公共水电费；6、OTHERS_AMT说明：其他；7、MNG_PDG_AMT说明：管理押金；
        /// </summary>
        public string pay_identification
        {
            get { return _pay_identification; }
            set { _pay_identification = value; }
        }

        private string _pay_principal_name;
        /// <summary>
        /// 用于区分相同账户类型下的具体条目
        /// </summary>
        public string pay_principal_name
        {
            get { return _pay_principal_name; }
            set { _pay_principal_name = value; }
        }

        private string _account_period;
        /// <summary>
        /// yyyy-MM-dd
        /// 账期
        /// </summary>
        public string account_period
        {
            get { return _account_period; }
            set { _account_period = value; }
        }

        /// <summary>
        /// Decimal, like actual_amount on the parent bill.
        /// </summary>
        private decimal _amount;
        /// <summary>
        /// 数字化账单条目的金额
        /// 数字化账单条目的金额
        /// </summary>
        public decimal amount
        {
            get { return _amount; }
            set { _amount = value; }
        }

        private string _vendor_project_no;
        /// <summary>
        /// 推送平台项目编号
        /// </summary>
        public string vendor_project_no
        {
            get { return _vendor_project_no; }
            set { _vendor_project_no = value; }
        }

        private string _vendor_project_name;
        /// <summary>
        /// 推送平台项目名称
        /// </summary>
        public string vendor_project_name
        {
            get { return _vendor_project_name; }
            set { _vendor_project_name = value; }
        }
    }
    /// <summary>
    /// 滨江推送账单明细-入参
    /// </summary>
    public class RequestPushCustomerChargeDetailEntity
    {
        private long _vendor_id;
        /// <summary>
        /// 创建人员标识	
        /// 进行数据推送用户的唯一标识
        /// </summary>
        public long vendor_id
        {
            get { return _vendor_id; }
            set { _vendor_id = value; }
        }

        private string _projectID;
        /// <summary>
        /// 项目Id
        /// </summary>
        public string projectID
        {
            get { return _projectID; }
            set { _projectID = value; }
        }

        private string _projectName;
        /// <summary>
        /// 项目名称
        /// </summary>
        public string projectName
        {
            get { return _projectName; }
            set { _projectName = value; }
        }

        
        private string _houseID;
        /// <summary>
        /// 房产Id
        /// </summary>
        public string houseID
        {
            get { return _houseID; }
            set { _houseID = value; }
        }

        private string _houseName;
        /// <summary>
        /// 房产全名
        /// </summary>
        public string houseName
        {
            get { return _houseName; }
            set { _houseName = value; }
        }

        private string _customerID;
        /// <summary>
        /// 客户Id
        /// </summary>
        public string customerID
        {
            get { return _customerID; }
            set { _customerID = value; }
        }

        private string _customerName;
        /// <summary>
        /// 客户名
        /// </summary>
        public string customerName
        {
            get { return _customerName; }
            set { _customerName = value; }
        }

        private string _vendor_pay_item_sn;
        /// <summary>
        /// 平台缴费ID
        /// 第三方推送发起通知单位缴费的编码，确保唯一性
        /// </summary>
        public string vendor_pay_item_sn
        {
            get { return _vendor_pay_item_sn; }
            set { _vendor_pay_item_sn = value; }
        }

        private decimal _billAmount;
        /// <summary>
        /// 收费金额
        /// </summary>
        public decimal billAmount
        {
            get { return _billAmount; }
            set { _billAmount = value; }
        }

        /// <summary>
        /// The month and the year are separate integers, not one date value.
        /// </summary>
        private int _billMonth;
        /// <summary>
        /// 账期月
        /// </summary>
        public int billMonth
        {
            get { return _billMonth; }
            set { _billMonth = value; }
        }

        private int _billYear;
        /// <summary>
        /// 账期年
        /// </summary>
        public int billYear
        {
            get { return _billYear; }
            set { _billYear = value; }
        }

        private string _vendor_project_no;
        /// <summary>
        /// 推送平台项目编号
        /// </summary>
        public string vendor_project_no
        {
            get { return _vendor_project_no; }
            set { _vendor_project_no = value; }
        }

        private string _vendor_project_name;
        /// <summary>
        /// 推送平台项目名称
        /// </summary>
        public string vendor_project_name
        {
            get { return _vendor_project_name; }
            set { _vendor_project_name = value; }
        }

        private string _groupID;
        /// <summary>
        /// 账单分组id
        /// </summary>
        public string groupID
        {
            get { return _groupID; }
            set { _groupID = value; }
        }
    }
    /// <summary>
    /// 滨江推送账单明细-删除-入参
    /// </summary>
    public class RequestPushCustomerChargeDetailDeleteEntity
    {
        private long _vendor_id;
        /// <summary>
        /// 是
        /// 员工ID
        /// 进行数据推送用户的唯一标识
        /// </summary>
        public long vendor_id
        {
            get { return _vendor_id; }
            set { _vendor_id = value; }
        }

        private string _projectID;
        /// <summary>
        /// 是
        /// 项目id
        /// </summary>
        public string projectID
        {
            get { return _projectID; }
            set { _projectID = value; }
        }

        /// <summary>
        /// Along with the project and house, the billing year marks the scope of details to delete;
        /// this class has no month field.
        /// </summary>
        private int _billYear;
        /// <summary>
        /// 账期年
        /// </summary>
        public int billYear
        {
            get { return _billYear; }
            set { _billYear = value; }
        }

        private string _houseID;
        /// <summary>
        /// 房号Id
        /// </summary>
        public string houseID
        {
            get { return _houseID; }
            set { _houseID = value; }
        }
    }
    /// <summary>
    /// 滨江推送账单明细--删除接口 出参
    /// </summary>
    public class EntityCode
    {
        /// <summary>
        /// A bool here, unlike ResponsePushHouses.success, which is a string.
        /// </summary>
        private bool _success;
        /// <summary>
        /// 是否成功
        /// </summary>
        public bool success
        {
            get { return _success; }
            set { _success = value; }
        }


        private string _fail_msg;
        /// <summary>
        /// 错误信息
        /// </summary>
        public string fail_msg
        {
            get { return _fail_msg; }
            set { _fail_msg = value; }
        }
    }
    /// <summary>
    /// Reads and soft-deletes receipt rows in Wygl_Charge_ReceiptReceive, and drives receipt
    /// printing through the external receipt web service and an FTP download.
    /// </summary>
    public class ReceiptCheck
    {
        #region  私有变量
        /// <summary>
        /// Static, so every instance writes to the same two loggers.
        /// </summary>
        private static ILogger dbLog = new DBLogger();
        private static SystemOperationLog dbOperationLog = new SystemOperationLog();
        #endregion

        /// <summary>
        /// SQL字符串转义
        /// </summary>
        private static string SqlEscape(string value)
        {
            // Doubles each single quote so the value can sit inside a single-quoted SQL literal,
            // e.g. O'Neil becomes O''Neil; null stays null; it does not help values that are
            // placed outside quotes.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 查询数据
        /// </summary>
        /// <param name="strWhere"></param>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <returns></returns>
        public DataSet QueryData(string strWhere, int start, int end, string houseId)
        {
            try
            {
                DataSet ds = new DataSet();
                StringBuilder strSql = new StringBuilder();
                // When house IDs are given, the batch first fills the temporary table #House with
                // those houses and every house below them, and the main query then joins to it.
                if (!string.IsNullOrEmpty(houseId))
                {
                    strSql.Append(" create table #House(HouseID	bigint); ");
                    // The comma-separated ID list goes to dbo.f_splitstr, and its F1 column gives
                    // the root IDs; the recursive part then adds children by following ParentID;
                    // SQL Server's default recursion limit of 100 levels applies.
                    strSql.AppendFormat(" ;with cte as (select ID from CRM_HouseInfo with (nolock) where ID IN(SELECT F1 FROM dbo.f_splitstr('{0}',','))  ", SqlEscape(houseId));
                    strSql.Append(" union all   select b.ID from CRM_HouseInfo b  ");
                    strSql.Append(" with (nolock) inner join cte c on b.ParentID = c.ID )   ");
                    strSql.Append(" insert #House select ID from cte;       ");
                }
               
                // Rows are numbered by CreateTime with the newest first, and the result goes into
                // #tb, so the page and the total count below come from the same snapshot.
                strSql.Append(" SELECT  ROW_NUMBER() OVER (ORDER BY CreateTime DESC) AS OrderNumber,*	 ");
                strSql.Append(" INTO #tb                                                                                                                                     ");
                strSql.Append(" FROM (SELECT a.*,b.HouseName FROM Wygl_Charge_ReceiptReceive a WITH ( NOLOCK ) LEFT JOIN dbo.CRM_HouseInfo b WITH(NOLOCK) ON a.HouseID = b.ID      ");
                if (!string.IsNullOrEmpty(houseId))
                {
                    // An inner join, so only receipts whose HouseID is in the collected house tree
                    // are kept.
                    strSql.Append("   inner JOIN #House cte on cte.HouseID = a.HouseID                                                           ");
                }
                // strWhere is added as-is after IsDelete = 0, so it must be empty or start with a
                // connector such as AND.
                strSql.AppendFormat(" WHERE a.IsDelete = 0 {0}                                                                           ", strWhere);
                strSql.Append(" ) AS result;  ");
                // Both bounds are inclusive row numbers; with start 11 and end 20 the second page
                // of ten rows comes back.
                strSql.AppendFormat(" SELECT * FROM #tb WHERE OrderNumber BETWEEN {0} AND {1};                                            ", start, end);
                // The batch returns two result sets, the page rows and then the total row count
                // before paging; #tb is dropped in the same batch.
                strSql.Append(" SELECT COUNT(*) FROM #tb;DROP TABLE #tb;                                                                             ");
                if (!string.IsNullOrEmpty(houseId))
                {
                    // #House is dropped only when it was created, which matches the branch above.
                    strSql.Append("   drop table #House;                                                                                          ");
                }
                
                DataSource.Query(strSql.ToString(), ds);
                return ds;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        /// <summary>
        /// 删除(逻辑删除)
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public int Delete(string id)
        {
            try
            {
                StringBuilder strSql = new StringBuilder();
                // Soft delete: setting IsDelete to 1 makes QueryData skip the row, and the row
                // stays in the table.
                strSql.Append(" Update Wygl_Charge_ReceiptReceive Set IsDelete = 1 WHERE ID = '" + SqlEscape(id) + "'");
                // Returns the Code of the ReturnCode from the execute call.
                return DataSource.Execute(strSql.ToString(), null).Code;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }



        /// <summary>
        /// 打印接口操作
        /// </summary>
        /// <param name="noteCode"></param>
        /// <returns></returns>
        public string PrintOrder(string noteCode)
        {
            try
            {
                BelleRia.Ado.SystemParamValue systemparamvalue = new BelleRia.Ado.SystemParamValue();

                // Seven settings from one parameter group, slots 1 to 7: FTP base path, system
                // code, batch number, transaction code, MD5 value, FTP login and FTP password.
                string FtpPath = systemparamvalue.getParamValue("3035451001", "1");
                string SRCOUTSYSTEMCODE = systemparamvalue.getParamValue("3035451001", "2");
                string SRCBATCHNO = systemparamvalue.getParamValue("3035451001", "3");
                string TRANSCODE = systemparamvalue.getParamValue("3035451001", "4");
                string md5 = systemparamvalue.getParamValue("3035451001", "5");
                string FtpLogin = systemparamvalue.getParamValue("3035451001", "6");
                string FtpPassword = systemparamvalue.getParamValue("3035451001", "7");

                XmlDocument xmls = new XmlDocument();

                string FtpUrl = FtpPath;
                // The request is built by joining strings, and every value goes in as raw text. It
                // asks for page 1 with page size 10000, searches by notecode, and the MD5 element
                // carries the configured value as-is.
                string inputParamsPR = @"<MBS><pub><SRCOUTSYSTEMCODE>" + SRCOUTSYSTEMCODE + "</SRCOUTSYSTEMCODE><SRCBATCHNO>" + SRCBATCHNO + "</SRCBATCHNO><TRANSCODE>" +
                              TRANSCODE + "</TRANSCODE><TRANSDATETIME>" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "</TRANSDATETIME><MD5>" +
                              md5 + "</MD5></pub><req><head><COMMANDCODE>GETELERECEIPTSINFO</COMMANDCODE><PAGEINDEX>1</PAGEINDEX><PAGESIZE>10000</PAGESIZE></head><searchconditions><notecode>"
                              + noteCode + "</notecode></searchconditions></req></MBS>";

                OutServicePortTypeClient client = new OutServicePortTypeClient();

                dbLog.LogMessage(string.Format("{1},滨江回单打印接口传递XML：{0}", inputParamsPR, DateTime.Now));
                dbOperationLog.add(string.Format("{1},滨江回单打印接口传递XML：{0}", inputParamsPR, DateTime.Now));
                XmlDocument resultDoucument = new XmlDocument();
                // With no resolver, LoadXml does not fetch external DTDs or entities named in the
                // reply.
                resultDoucument.XmlResolver = null;

                string result = client.outSystemWS(inputParamsPR);
                dbOperationLog.add(string.Format("{1},滨江回单打印接口返回XML：{0}", result, DateTime.Now));

                // Trimmed first, because leading whitespace before an XML declaration stops the
                // parse.
                resultDoucument.LoadXml(result.Trim());
                // Each lookup takes the first element with that tag; if a tag is missing, [0]
                // gives null, the InnerText access throws, and the catch returns an empty string.
                XmlNode RESPCODE = resultDoucument.GetElementsByTagName("RESPCODE")[0];
                XmlNode RESPMSG = resultDoucument.GetElementsByTagName("RESPMSG")[0];
                XmlNode filepath = resultDoucument.GetElementsByTagName("filepath")[0];
                XmlNode filename = resultDoucument.GetElementsByTagName("filename")[0];

                // Only reply code "0" updates the row: it adds one to PrintCount, sets IsSuccess,
                // and stores a relative PDF path made from a fixed folder, today's yyyyMMdd and
                // the returned file name.
                if (RESPCODE.InnerText == "0")
                {
                    StringBuilder sbUpdateSql = new StringBuilder();
                    sbUpdateSql.Append(" UPDATE Wygl_Charge_ReceiptReceive SET PrintCount = PrintCount + 1,IsSuccess=1,PdfUrl='/CynoVio/" + DateTime.Now.ToString("yyyyMMdd") + "/" + SqlEscape(filename.InnerText) + "' WHERE NOTECODE = '" + SqlEscape(noteCode) + "'");
                    DataSource.Execute(sbUpdateSql.ToString(), null);
                }

                // The download runs whatever the reply code is; the remote location is the
                // configured FTP base path followed by the filepath from the reply.
                DownLoadFtpFile(filename.InnerText, FtpUrl + filepath.InnerText, FtpLogin, FtpPassword);

                // Result format is "<RESPCODE>#/<folder>/<yyyyMMdd>/<filename>". Callers can split
                // on '#' to get the code and the path. Any exception gives an empty string
                // instead.
                return RESPCODE.InnerText + "#" + @"/CynoVio/" + DateTime.Now.ToString("yyyyMMdd") + "/" + filename.InnerText;


            }
            catch (Exception ex)
            {
                dbLog.LogMessage(string.Format("{1},滨江回单打印接口出错，错误原因：{0}", ex.Message, DateTime.Now));
                dbOperationLog.add(string.Format("{1},滨江回单打印接口出错，错误原因：{0}", ex.Message, DateTime.Now));
                return "";
            }
        }

        /// <summary>
        /// Copies one file from an FTP server into a per-day folder under the application base
        /// directory; any error is logged and swallowed, so callers cannot tell whether the file
        /// arrived.
        /// </summary>
        public void DownLoadFtpFile(string filename, string FtpPath, string Login, string Password)
        {
            try
            {
                DateTime dt = DateTime.Now;
                String dt_str = dt.ToString("yyyyMMdd");

                // The local folder is named by today's date in yyyyMMdd form and is created if it
                // is missing.
                string destFilePath = System.AppDomain.CurrentDomain.BaseDirectory + "CynoVio\\" + dt_str + "\\";

                if (!Directory.Exists(destFilePath))
                {
                    Directory.CreateDirectory(destFilePath);
                }

                // FileInfo is used only to take the bare file name, without any directory part,
                // for the remote URL.
                FileInfo file = new FileInfo(filename);//获取下载文件名.
                string FTPPath = "ftp://" + System.IO.Path.Combine(FtpPath, file.Name);

               

                FtpWebRequest reqFtp = (FtpWebRequest)WebRequest.Create(new Uri(FTPPath));


                // Plain user name and password from the settings are the only credentials sent.
                reqFtp.Credentials = new NetworkCredential(Login, Password);
                FtpWebResponse response = (FtpWebResponse)reqFtp.GetResponse();
                Stream ftpStream = response.GetResponseStream();
                long cl = response.ContentLength;
                // Copies in 2048-byte chunks until Read returns 0, which marks the end of the
                // remote stream.
                int bufferSize = 2048;
                int readCount;
                byte[] buffer = new byte[bufferSize];
                readCount = ftpStream.Read(buffer, 0, bufferSize);
                // FileMode.Create overwrites a file of the same name that was already downloaded
                // that day.
                FileStream outputStream = new FileStream(destFilePath + filename, FileMode.Create);
                while (readCount > 0)
                {
                    outputStream.Write(buffer, 0, readCount);
                    readCount = ftpStream.Read(buffer, 0, bufferSize);
                }

                ftpStream.Close();
                outputStream.Close();
                response.Close();

            }
            catch (Exception ex)
            {
                // Failures are logged only, so PrintOrder still returns its path even when no
                // local file was written.
                dbLog.LogMessage(string.Format("{1},滨江回单打印下载文件出错，错误原因：{0}", ex.Message, DateTime.Now));
                dbOperationLog.add(string.Format("{1},滨江回单打印下载文件出错，错误原因：{0}", ex.Message, DateTime.Now));
            }
        }
    }
    /// <summary>
    /// 临时仪表交费--正弘智能接口
    /// </summary>
    public class TempChargeMeterPostZH
    {
        private static ILogger dbLog = new DBLogger();
        private static SystemOperationLog dbOperationLog = new SystemOperationLog();

        /// <summary>
        /// One parameter reader for each instance, used for the URL and the retry count.
        /// </summary>
        private SystemParamValue systemParamValue = new SystemParamValue();
        /// <summary>
        /// 临时仪表交费
        /// </summary>
        /// <param name="meterId">仪表id</param>
        /// <param name="meterMoney">交费金额</param>
        /// <returns></returns>
        public bool TempChargeMeterPost(long meterId, decimal meterMoney)
        { 
            // Returns true only after a reply whose status is "success"; an exception ends all
            // attempts and gives false.
            try
            {
                //重试次数
                int reqTotal = PublicFuction.CNullToInt(systemParamValue.getParamValue("3035200701", "3"));
                int reqTotal_i = 0;
                bool res_b = false;
                string post_result = "";
                //请求地址
                string post_url = systemParamValue.getParamValue("3035200701", "1");
                // Stops on the first success, or after reqTotal attempts, whichever comes first.
                while (reqTotal_i < reqTotal && !res_b)
                {
                    //流水
                    string post_liushui = GuidTo16String();
                    //秘钥算法
                    string post_privatekey = DateTime.Now.Second.ToString().PadLeft(2, '0') +
                        DateTime.Now.Minute.ToString().PadLeft(2, '0') +
                        DateTime.Now.Hour.ToString().PadLeft(2, '0') +
                        Util.MD5_32(post_liushui).ToLower() +
                        (DateTime.Now.Second + DateTime.Now.Minute + DateTime.Now.Hour).ToString();

                    //post参数
                    string postParam = string.Format("number={0}&identification={1}&liushui={2}&money={3}",
                        meterId, post_privatekey, post_liushui, Math.Round(meterMoney, 2));

                    dbLog.LogMessage(string.Format("正弘智能仪表接口，传递JSON：{0}", postParam));
                    dbOperationLog.add(string.Format("正弘智能仪表接口，传递JSON：{0}", postParam));

                    // The request body is empty; all data travels in the URL.
                    post_result = DoHttpPost.DoPostJson("", post_url + "?" + postParam);

                    dbLog.LogMessage(string.Format("正弘智能仪表接口，返回值：{0}", post_result));
                    dbOperationLog.add(string.Format("正弘智能仪表接口，返回值：{0}", post_result));

                    // A reply that is not JSON, or a null result, makes the status check throw,
                    // and the catch then returns false without trying again.
                    var model = JsonConvert.DeserializeObject<Res>(post_result);
                    //正常执行
                    if (model.status == "success")
                    {
                        res_b = true;
                    }

                    // The counter goes up after every attempt, successful or not.
                    reqTotal_i = reqTotal_i + 1;
                }

                return res_b;
            }
            catch (Exception ex)
            {
                dbLog.LogMessage(string.Format("正弘智能仪表接口出错：{0}", ex.Message));
                dbOperationLog.add(string.Format("正弘智能仪表接口出错：{0}", ex.Message));
            } 
            

            return false;
        }

        /// <summary>
        /// Builds a short hexadecimal serial from a new GUID and the current time; it is not a GUID
        /// and its length is not fixed.
        /// </summary>
        public string GuidTo16String()
        {
            long i = 1;
            // Multiplies (byte + 1) over all sixteen GUID bytes; in the default unchecked context
            // the long product wraps around instead of throwing.
            foreach (byte b in Guid.NewGuid().ToByteArray())
                i *= ((int)b + 1);
            // Subtracting DateTime.Now.Ticks mixes in the time; the "x" format drops leading
            // zeros, and a negative value prints as its 16-digit two's-complement form.
            return string.Format("{0:x}", i - DateTime.Now.Ticks);
        }


        /// <summary>
        /// Maps the JSON reply of the meter service; only status is checked by the caller.
        /// </summary>
        public class Res
        {
            /// <summary>
            /// 状态--success代表成功
            /// </summary>
            private string _status;
            /// <summary>
            /// 状态--success代表成功
            /// </summary>
            public string status
            {
                get { return _status; }
                set { _status = value; }
            }

            /// <summary>
            /// 提示信息
            /// </summary>
            private string _show;
            /// <summary>
            /// 提示信息
            /// </summary>
            public string show
            {
                get { return _show; }
                set { _show = value; }
            }
        }
    }

    /// <summary>
    /// 月度收费计划
    /// </summary>
    public class WyglChargeReminderPlanModel
    {
        /// <summary>
        /// 只保留ID列表中的数字、逗号和空格
        /// </summary>
        private static string KeepIdListChars(string ids)
        {
            // A null input stays null; other input loses every character except digits, commas and
            // spaces, so "12, 3a4;--" becomes "12, 34", and input with none of those characters
            // becomes an empty list.
            if (ids == null)
            {
                return null;
            }
            StringBuilder sb = new StringBuilder();
            foreach (char c in ids)
            {
                if ((c >= '0' && c <= '9') || c == ',' || c == ' ')
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Returns one page of charge plans and puts the number of matching rows in TotalCount; it
        /// runs two queries with the same filter.
        /// </summary>
        public DataTable GetChargeReminderPlan(int PageSize, int CurrentPage, string HouseID, int FeeType, string CalcDate, out int TotalCount)
        {
            // CurrentPage counts from zero: with PageSize 20, page 0 gives rows 1–20 and page 2
            // gives rows 41–60.
            int MinNum = (CurrentPage * PageSize + 1);
            int MaxNum = (CurrentPage + 1) * PageSize;

            #region 查询条件
            string SelectParam = " ";
            if (!string.IsNullOrEmpty(HouseID))
            {
                string houseIds = KeepIdListChars(HouseID);
                // A plan matches when either its precinct or its area is in the filtered ID list.
                SelectParam += " AND (wcr.PrecinctID in (" + houseIds + ") or  wcr.AreaID in (" + houseIds + "))";
            }
            if (FeeType > 0)
            {
                // FeeType only filters when it is above zero, so zero or a negative value returns
                // every fee type.
                SelectParam += " AND wcr.FeeType = " + FeeType;
            }

            if (!string.IsNullOrEmpty(CalcDate))
            {
                // CalcDate is expected as year-month (yyyy-MM); "-01" is added so it compares to
                // the first day of that month.
                SelectParam += " AND wcr.CalcDate ='" + CalcDate.Replace("'", "''") + "-01' ";
            }
            #endregion

            // Rows are numbered by ID with the newest first, and the outer query keeps the
            // inclusive range from MinNum to MaxNum.
            string SqlText = string.Format(@"
                                SELECT * FROM (
                                SELECT ROW_NUMBER() OVER( ORDER BY wcr.ID DESC ) Num,wcr.ID,PrecinctID ,PrecinctName ,AreaID ,AreaName ,FeeType ,CalcDate ,YearPlanChargeRate,PlanChargeRate ,PlanChargeNum ,PlanChargeSum ,OpeationDate ,u.UserName
                                FROM Wygl_Charge_ReminderPlanModel wcr WITH(nolock)
                                LEFT JOIN dbo.System_Users u ON wcr.UserID = u.UserID
                                WHERE 1=1   {0}
                                ) t WHERE t.Num BETWEEN {1} AND {2}", SelectParam, MinNum, MaxNum);

            DataTable dtValue = new DataTable();

            ReturnCode RC = DataSource.Query(SqlText, null, dtValue);

            // A negative Code counts as failure, and its Summary becomes the exception message.
            if (RC.Code < 0)
            {
                throw new Exception(RC.Summary);
            }

            DataTable dtCount = new DataTable();
            // Uses the same filter text as the page query, so TotalCount matches the rows being
            // paged.
            string SqlCount = string.Format(@"
                                SELECT count(0)
                                FROM Wygl_Charge_ReminderPlanModel wcr WITH(nolock)
                                LEFT JOIN dbo.System_Users u ON wcr.UserID = u.UserID
                                WHERE 1=1   {0} ", SelectParam);
            RC = DataSource.Query(SqlCount, null, dtCount);

            if (RC.Code < 0)
            {
                throw new Exception(RC.Summary);
            }

            // The single cell of the count query becomes the total.
            TotalCount = PublicFuction.CNullToInt(dtCount.Rows[0][0]);

            return dtValue;
        }

        /// <summary>
        /// 批量删除收费计划
        /// </summary>
        /// <param name="ReminderPlanIDs"></param>
        /// <returns></returns>
        public ReturnCode DeleteChargeReminderPlan(string ReminderPlanIDs)
        {
            //删除
            string SqlText = "DELETE FROM Wygl_Charge_ReminderPlanModel WHERE ID IN(" + KeepIdListChars(ReminderPlanIDs) + ")";

            // The ReturnCode goes back to the caller unchecked, so the caller must look at its
            // Code.
            ReturnCode RC = DataSource.Execute(SqlText, null);

            return RC;
        }
    }
}
