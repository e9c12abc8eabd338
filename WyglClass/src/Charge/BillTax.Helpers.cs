/*
 * Helpers that support issuing electronic invoices for charge payments. The tax-setting lookups
 * take a comma-separated list of payment IDs, resolve one precinct from them and load the seller's
 * tax settings for it. Each query runs on the default DataSource, or on a routed sub-database when
 * DBID is above 1. DealResponse unpacks the invoice service's XML reply, decoding its Base64
 * content, into a DZFPResponse. Logging, Base64 conversion and customer-code lookups round this
 * out; BindCustomerTaxCode writes into class-level customer fields rather than returning them.
 */
using System;
using System.Text;
using System.Data;
using System.Xml;
using System.Web;
using BelleRia;
using BelleRia.Base;
using System.Security.Cryptography;
using System.Data.SqlClient;

namespace WyglClass.Charge
{
    public partial class BillTax
    {
        /// <summary>
        /// 获取电子发票设置
        /// </summary>
        /// <param name="paymentIDs">票据IDs</param>
        /// <returns></returns>
        private HouseTaxInfo GetHouseTaxSetting(string paymentIDs, int DBID)
        {
            StringBuilder taxinfoBuilder = new StringBuilder();
            taxinfoBuilder.AppendLine("DECLARE @PrecinctID BIGINT");
            // Only one payment row supplies the precinct: TOP 1 has no ORDER BY, so if the IDs
            // span several precincts, one precinct's settings are used. If no payment matches,
            // @PrecinctID stays NULL, h.id=NULL matches nothing, and the result is empty.
            taxinfoBuilder.AppendLine("SELECT TOP 1 @PrecinctID=PrecinctID FROM dbo.Wygl_Charge_ChargePayment WITH(NOLOCK) WHERE ID IN(Select F1 From dbo.f_splitstr(@PaymentIDs,','))");
            taxinfoBuilder.AppendLine("SELECT DISTINCT @PrecinctID AS PrecinctID,a.CompanyName,RTRIM(LTRIM(a.TaxNo)) AS TaxNo,a.Address,a.LinkPhone,a.BankName,a.BankNo,a.AppIPAddress,a.AppID,a.AppKey ");
            taxinfoBuilder.AppendLine("FROM dbo.Wygl_System_TaxSetting a WITH(NOLOCK)");
            // The joins go from the tax setting to its department by DepartmentID, then to the
            // house whose DepartmentID equals the department's ID; the house ID is the precinct.
            taxinfoBuilder.AppendLine("INNER JOIN dbo.System_Department b WITH(NOLOCK) ON a.DepartmentID=b.DepartmentID");
            taxinfoBuilder.AppendLine("INNER JOIN dbo.CRM_HouseInfo h WITH(NOLOCK) ON h.DepartmentID=b.ID");
            taxinfoBuilder.AppendLine("WHERE h.id=@PrecinctID");
            ParameterList parameterList = new ParameterList();
            // A null list is sent as an empty string, so the parameter is never DBNull.
            parameterList.addParameter("@PaymentIDs", System.Data.SqlDbType.NVarChar, 0, paymentIDs ?? string.Empty);
            DataTable taxinfoTable = new DataTable();
            // DBID 0 or 1 uses the default connection; 2 and above decrypt a routed connection
            // string and query that database instead. For example, the parameterless overloads
            // pass 0 and stay on the default connection.
            if (DBID > 1)
            {
                string subconnstringroute = SubConnStringRouteByDBID(DBID);
                 SqlConnection subConn = new SqlConnection(PublicFuction.Decrypt(subconnstringroute));
                 DataSource.Query(subConn, taxinfoBuilder.ToString(), parameterList, taxinfoTable);
            }
            else
            {
                DataSource.Query(taxinfoBuilder.ToString(), parameterList, taxinfoTable);
            }
            HouseTaxInfo taxinfo = new HouseTaxInfo();
            // DISTINCT can still yield several rows when several settings match; only the first
            // row is read.
            if (taxinfoTable.Rows.Count > 0)
            {
                taxinfo.PrecinctID = PublicFuction.CNullToInt64(taxinfoTable.Rows[0]["PrecinctID"]);
                taxinfo.CompanyName = PublicFuction.CNullToStr(taxinfoTable.Rows[0]["CompanyName"]);
                taxinfo.TaxNo = PublicFuction.CNullToStr(taxinfoTable.Rows[0]["TaxNo"]);
                taxinfo.Address = PublicFuction.CNullToStr(taxinfoTable.Rows[0]["Address"]);
                taxinfo.LinkPhone = PublicFuction.CNullToStr(taxinfoTable.Rows[0]["LinkPhone"]);
                taxinfo.BankName = PublicFuction.CNullToStr(taxinfoTable.Rows[0]["BankName"]);
                taxinfo.BankNo = PublicFuction.CNullToStr(taxinfoTable.Rows[0]["BankNo"]);
                taxinfo.AppIPAddress = PublicFuction.CNullToStr(taxinfoTable.Rows[0]["AppIPAddress"]);
                taxinfo.AppID = PublicFuction.CNullToStr(taxinfoTable.Rows[0]["AppID"]);
                taxinfo.AppKey = PublicFuction.CNullToStr(taxinfoTable.Rows[0]["AppKey"]);
            }
            else
            {
                // When nothing is found, callers get a HouseTaxInfo with default fields rather
                // than null. The log entry keeps the IDs and the SQL text for tracing.
                InsertSystemLog("电子发票返回票据信息报文:未设置税号" + paymentIDs + taxinfoBuilder.ToString());
            }
            return taxinfo;
        }

        /// <summary>
        /// 获取电子发票设置
        /// </summary>
        /// <param name="paymentIDs">票据IDs</param>
        /// <returns></returns>
        private HouseTaxInfo GetHouseTaxSetting2(string paymentIDs)
        {
            // Passes DBID 0, so the query always runs on the default connection.
            return GetHouseTaxSetting2(paymentIDs, 0);
        }

        /// <summary>
        /// 获取电子发票设置
        /// </summary>
        /// <param name="paymentIDs">票据IDs</param>
        /// <returns></returns>
        private HouseTaxInfo GetHouseTaxSetting2(string paymentIDs, int DBID)
        {
            StringBuilder taxinfoBuilder = new StringBuilder();
            taxinfoBuilder.AppendLine("DECLARE @PrecinctID BIGINT");
            // Same lookup as GetHouseTaxSetting, except the precinct comes from prepayment detail
            // rows rather than charge payments; all of that method's rules for empty input and
            // multiple rows apply here too.
            taxinfoBuilder.AppendLine("SELECT TOP 1 @PrecinctID=PrecinctID FROM dbo.Wygl_Charge_PrePaymentDetail WITH(NOLOCK) WHERE ID IN(Select F1 From dbo.f_splitstr(@PaymentIDs,','))");
            taxinfoBuilder.AppendLine("SELECT DISTINCT @PrecinctID AS PrecinctID,a.CompanyName,RTRIM(LTRIM(a.TaxNo)) AS TaxNo,a.Address,a.LinkPhone,a.BankName,a.BankNo,a.AppIPAddress,a.AppID,a.AppKey ");
            taxinfoBuilder.AppendLine("FROM dbo.Wygl_System_TaxSetting a WITH(NOLOCK)");
            taxinfoBuilder.AppendLine("INNER JOIN dbo.System_Department b WITH(NOLOCK) ON a.DepartmentID=b.DepartmentID");
            taxinfoBuilder.AppendLine("INNER JOIN dbo.CRM_HouseInfo h WITH(NOLOCK) ON h.DepartmentID=b.ID");
            taxinfoBuilder.AppendLine("WHERE h.id=@PrecinctID");
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@PaymentIDs", System.Data.SqlDbType.NVarChar, 0, paymentIDs ?? string.Empty);
            DataTable taxinfoTable = new DataTable();
            if (DBID > 1)
            {
                string subconnstringroute = SubConnStringRouteByDBID(DBID);
                 SqlConnection subConn = new SqlConnection(PublicFuction.Decrypt(subconnstringroute));
                 DataSource.Query(subConn, taxinfoBuilder.ToString(), parameterList, taxinfoTable);
            }
            else
            {
                DataSource.Query(taxinfoBuilder.ToString(), parameterList, taxinfoTable);
            }
            HouseTaxInfo taxinfo = new HouseTaxInfo();
            if (taxinfoTable.Rows.Count > 0)
            {
                taxinfo.PrecinctID = PublicFuction.CNullToInt64(taxinfoTable.Rows[0]["PrecinctID"]);
                taxinfo.CompanyName = PublicFuction.CNullToStr(taxinfoTable.Rows[0]["CompanyName"]);
                taxinfo.TaxNo = PublicFuction.CNullToStr(taxinfoTable.Rows[0]["TaxNo"]);
                taxinfo.Address = PublicFuction.CNullToStr(taxinfoTable.Rows[0]["Address"]);
                taxinfo.LinkPhone = PublicFuction.CNullToStr(taxinfoTable.Rows[0]["LinkPhone"]);
                taxinfo.BankName = PublicFuction.CNullToStr(taxinfoTable.Rows[0]["BankName"]);
                taxinfo.BankNo = PublicFuction.CNullToStr(taxinfoTable.Rows[0]["BankNo"]);
                taxinfo.AppIPAddress = PublicFuction.CNullToStr(taxinfoTable.Rows[0]["AppIPAddress"]);
                taxinfo.AppID = PublicFuction.CNullToStr(taxinfoTable.Rows[0]["AppID"]);
                taxinfo.AppKey = PublicFuction.CNullToStr(taxinfoTable.Rows[0]["AppKey"]);
            }
            else
            {
                InsertSystemLog("电子发票返回票据信息报文:未设置税号" + paymentIDs + taxinfoBuilder.ToString());
            }
            return taxinfo;
        }

        

        
        /// <summary>
        /// Fills the caller's response object in place and never throws. ReturnCode is 0 on
        /// success, -100 when the service returns any code other than the string 0000, and -200
        /// when parsing fails.
        /// </summary>
        private void DealResponse(string responseXml, DZFPResponse response)
        {
            try
            {
                 
                
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(responseXml);
                string code = xmlDoc.DocumentElement.SelectSingleNode("returnStateInfo").SelectSingleNode("returnCode").InnerText;

                // The message is stored before the code is checked, so a -100 result keeps the
                // service's own message.
                response.ReturnMsg = xmlDoc.DocumentElement.SelectSingleNode("returnStateInfo").SelectSingleNode("returnMessage").InnerText;
                if (code == "0000")
                {
                    string content = xmlDoc.DocumentElement.SelectSingleNode("Data").SelectSingleNode("content").InnerText;
                    // FromBase64String returns an empty string for invalid input. LoadXml then
                    // throws on it, so a bad payload ends up as -200.
                    string contentStr = FromBase64String(content);
                    InsertSystemLog("电子发票返回票据信息报文:" + contentStr);
                    XmlDocument subXmlDoc = new XmlDocument();
                    subXmlDoc.LoadXml(contentStr);
                    // ReturnCode is set to 0 before the invoice fields are read. If a node is then
                    // missing, SelectSingleNode returns null and the resulting exception resets it
                    // to -200, though fields already assigned keep their values.
                    response.ReturnCode = 0;
                    response.BillCode = subXmlDoc.DocumentElement.SelectSingleNode("FP_DM").InnerText;
                    response.BillNum = subXmlDoc.DocumentElement.SelectSingleNode("FP_HM").InnerText;
                    // The bill type comes from the default database's rule table, not from the
                    // service reply.
                    response.BillType = GetDZBillType();
                    response.BillDate = subXmlDoc.DocumentElement.SelectSingleNode("KPRQ").InnerText;
                    response.BillPDFUrl = subXmlDoc.DocumentElement.SelectSingleNode("PDF_URL").InnerText;
                    response.BillJPGUrl = subXmlDoc.DocumentElement.SelectSingleNode("JPG_URL").InnerText;


                }
                else
                {
                    response.ReturnCode = -100;
                }
                
                
            }
            catch (Exception e)
            {
                // Any failure, including malformed XML or a missing node, replaces the service
                // message with the exception text.
                response.ReturnCode = -200;
                response.ReturnMsg = e.Message;
            }
        }

        /// <summary>
        /// 获取电子票个数据票据类型
        /// </summary>
        /// <returns></returns>
        private string GetDZBillType(int DBID)
        {
            // Returns an empty string when no rule has DZTaxType=1. When several do, the first
            // returned row wins, since the query has no ORDER BY.
            string BillType = string.Empty;
            string strSql = "SELECT * FROM Bill_BillBookSerailRule WITH(NOLOCK) WHERE DZTaxType=1";
            DataTable taxinfoTable = new DataTable();
            // Uses the same routing as the tax-setting lookups: sub-database only for DBID above
            // 1.
            if (DBID > 1)
            {
                string subconnstringroute = SubConnStringRouteByDBID(DBID);
                 SqlConnection subConn = new SqlConnection(PublicFuction.Decrypt(subconnstringroute));
                 DataSource.Query(subConn, strSql, null, taxinfoTable);
            }
            else
            {
                DataSource.Query(strSql, null, taxinfoTable);
            }
            if (taxinfoTable.Rows.Count > 0)
            {
                BillType = PublicFuction.CNullToStr(taxinfoTable.Rows[0]["BillType"]);
            }
            return BillType;
        }
        private string GetDZBillType()
        {
            // DBID 0 keeps the lookup on the default connection; DealResponse relies on this
            // overload.
            return GetDZBillType(0);
        }



        /// <summary>
        /// 转化为Base64编码格式
        /// </summary>
        /// <param name="content"></param>
        /// <returns></returns>
        private string ToBase64String(string content)
        {
            try
            {
                // Encodes the text as UTF-8 before Base64. For example, "abc" gives the bytes 61
                // 62 63 and then "YWJj".
                byte[] bytes = Encoding.UTF8.GetBytes(content);
                string base64 = Convert.ToBase64String(bytes);
                return base64;
            }
            catch (Exception)
            {
                // A null argument makes GetBytes throw, which is turned into an empty string.
                // Callers cannot tell this apart from encoding an empty string.
                return "";
            }

        }

        /// <summary>
        /// 转化为Base64编码格式
        /// </summary>
        /// <param name="content"></param>
        /// <returns></returns>
        private string ToBase64String2(Byte[] content)
        {
            try
            {
                // Encodes raw bytes directly with no text encoding step; a null array yields an
                // empty string through the catch.
                String base64 = Convert.ToBase64String(content);
                return base64;
            }
            catch (Exception)
            {
                return "";
            }

        }

        /// <summary>
        /// 解码Base64编码
        /// </summary>
        /// <param name="content"></param>
        /// <returns></returns>
        private string FromBase64String(string content)
        {
            try
            {
                // Malformed Base64 throws FormatException, and the result is an empty string
                // rather than an error. The decoded bytes are read as UTF-8, matching
                // ToBase64String.
                Byte[] bytes = Convert.FromBase64String(content);
                string base64 = Encoding.UTF8.GetString(bytes);
                return base64;
            }
            catch (Exception)
            {
                return "";
            }

        }

        /// <summary>
        /// 记录日志
        /// </summary>
        private void InsertSystemLog(string message)
        {
            // Creates a new log writer for every message; no instance is kept on the class.
            new BelleRia.Ado.SystemOperationLog().add(message);
        }

        #region 富文有权企业
        public string GetBW_BillCode(long UserID)
        {
            string BillCode = "";
           
            // Always reads the default connection, with no DBID routing. Returns an empty string
            // when the user has no row, and the first row's code when there are several.
            string strSql = "SELECT BillCode FROM Wygl_Charge_BW_BillCode WITH(NOLOCK) WHERE UserID=@UserID";
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, UserID);
            DataTable codeTable = new DataTable();
            DataSource.Query(strSql, parameterList, codeTable);
            if (codeTable.Rows.Count > 0)
            {
                BillCode = PublicFuction.CNullToStr(codeTable.Rows[0]["BillCode"]);
            }
            return BillCode;
        }

       

        /// <summary>
        /// 查询客商
        /// </summary>
        /// <param name="paymentIDs"></param>
        private void BindCustomerTaxCode(string paymentIDs)
        {
            // This local is never used; the query text is built in the StringBuilder below.
            string strSql = string.Empty;
            StringBuilder builder = new StringBuilder();
            // Takes the customer of one of the listed payments; with no ORDER BY, the customer
            // used is not fixed when the IDs belong to different customers.
            builder.AppendLine("SELECT TOP 1 b.CustomerTaxCode, b.CustomerBankAccount, b.CustomerAddressPhone FROM ");
            builder.AppendLine(" dbo.Wygl_Charge_ChargePayment a WITH(NOLOCK) inner join dbo.Wygl_Tenement_CustomerInfo b  WITH(NOLOCK) on a.CustomerID=b.ID ");
            builder.AppendLine("WHERE a.ID IN(Select F1 From dbo.f_splitstr(@PaymentIDs,','))");
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@PaymentIDs", System.Data.SqlDbType.NVarChar, 0, paymentIDs ?? string.Empty);
            DataTable dt = new DataTable();
            DataSource.Query(builder.ToString(), parameterList, dt);
            // The class-level fields change only when a row is found. Otherwise they keep whatever
            // values they held before, so a stale customer's data can carry over.
            if (dt.Rows.Count > 0)
            {
                // These assignments target class members, the same names that PostDZFPBillInfo's
                // parameters shadow inside that method.
                CustomerTaxCode = PublicFuction.CNullToStr(dt.Rows[0]["CustomerTaxCode"]);
                CustomerAddressPhone = PublicFuction.CNullToStr(dt.Rows[0]["CustomerAddressPhone"]);
                CustomerBankAccount = PublicFuction.CNullToStr(dt.Rows[0]["CustomerBankAccount"]);
            }
        }
        #endregion

        #region 业户新
        public void PostDZFPBillInfo(string FPQQLSH, string CustomerName, string CustomerTaxCode, string CustomerAddressPhone, string CustomerBankAccount, string Remark, string ChargePaymentID, string ChargePreID, string kPRUserName, string fHRUserName, string sKRUserName, string MobilePhone, string SessionID)
        {
            // Forwards every argument unchanged, plus a trailing 0, to the fuller overload. Inside
            // this method, CustomerTaxCode, CustomerAddressPhone and CustomerBankAccount are the
            // parameters, not the class fields that BindCustomerTaxCode fills.
            PostDZFPBillInfo(FPQQLSH, CustomerName, CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, Remark, ChargePaymentID, ChargePreID, kPRUserName, fHRUserName, sKRUserName, MobilePhone, SessionID, 0);
        }
        #endregion
    }
}
