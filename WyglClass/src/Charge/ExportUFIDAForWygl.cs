/*
 * Turns voucher rows into an XML import file and exchanges voucher and bill data with an external
 * finance interface and with database procedures. Export drives the XML path. CreateFile opens the
 * document and root, and each change of VoucherNumber closes the previous voucher and opens
 * voucher, head and, in add mode, details elements. WriteFile then adds one entry per row, and
 * CloseFile ends the root; meanwhile the open writer is kept in Session under "FileHandler".
 * Settings such as sender and company come from Wygl_Charge_UfinterfaceForPrecinct through the
 * instance's PrecinctID or DepartmentID, chosen by VoucherType, while IsDelete switches element
 * names, bill type and whether entries are written. The other methods wrap procedures and SQL
 * batches that generate, list, audit and revoke summary and recognized vouchers, push or void
 * bills over HTTP at the base URL in system parameter 30320002, and record the returned keys or an
 * "error" mark in the interface tables.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Text;
using BelleRia;
using BelleRia.Ado;
using BelleRia.Base;
using System.Data.SqlClient;
using WyglClass.EASLogin;
using System.Web.Script.Serialization;
using WyglClass.WSserviceForBACS;

namespace WyglClass.Charge
{
    /// <summary>
    /// $导出UFIDA
    /// </summary>
    public class ExportUFIDAForWygl
    {
        #region 属性
        /// <summary>
        /// Shared by every instance and every static method. It is used for both plain messages and
        /// exceptions, and the HTTP helpers log each request URL, request JSON and raw reply
        /// through it, so it is the main trace of what was sent to the finance interface.
        /// </summary>
        private static BelleRia.Log.ILogger dbLog = new BelleRia.Log.DBLogger();
        private static object _lock = new object();
        private static Dictionary<string, string> DicPostData = new Dictionary<string, string>();
        private static Dictionary<string, string> DicDateTime = new Dictionary<string, string>();
        /// <summary>
        /// Holds the session given to the constructors. Export parks its writer here under
        /// "FileHandler" while a file is being written, so Export needs an instance created with
        /// one of the session-taking constructors.
        /// </summary>
        HttpSessionState Session;
        /// <summary>
        /// Precinct key for the settings lookups. GetSetInfoForPrecinct uses it for "company" in
        /// every head and for "sender" when VoucherType is 1, and GetVoucherId left-pads it with
        /// zeros to seven characters.
        /// </summary>
        string PrecinctID = string.Empty;
        string DepartmentID = string.Empty;//计算凭证部门ID
        /// <summary>
        /// Only "0" makes Export open a details element and write entries. Only "1" switches the
        /// root bill type to voucherdel and the head element to voucherhead, so any other value,
        /// such as "2", gives a vouchergl file whose vouchers carry heads but no entries.
        /// </summary>
        string IsDelete = "0";//0：增加  1:修改  2:删除
        /// <summary>
        /// Decides where WriteFile_ufinterface reads the sender: 1 looks it up by PrecinctID and
        /// any other value by DepartmentID. The head's pk_vouchertype is written the same way in
        /// both cases.
        /// </summary>
        int VoucherType = 1;//1：记账凭证生成  2:独立凭证生成
        #endregion

        /// <summary>
        /// Leaves Session null and keeps the field defaults: IsDelete "0", VoucherType 1 and empty
        /// IDs. This suits the database and HTTP methods, but not Export, which stores its writer
        /// in the session.
        /// </summary>
        public ExportUFIDAForWygl()
        { }

        /// <summary>
        /// Department-driven constructor. PrecinctID stays empty, so the precinct lookups made
        /// while writing a file, "company" always and "sender" when _VoucherType is 1, run with an
        /// empty precinct value and depend on the precinct-0 default rows.
        /// </summary>
        public ExportUFIDAForWygl(HttpSessionState _Session, string _DepartmentID, int _VoucherType, string _IsDelete)
        {
            Session = _Session;
            DepartmentID = _DepartmentID;
            VoucherType = _VoucherType;
            IsDelete = _IsDelete;
        }

        /// <summary>
        /// Same as the four-argument form, except that IsDelete keeps "0", so Export writes details
        /// and entries.
        /// </summary>
        public ExportUFIDAForWygl(HttpSessionState _Session, string _DepartmentID, int _VoucherType)
        {
            Session = _Session;
            DepartmentID = _DepartmentID;
            VoucherType = _VoucherType;
        }

        /// <summary>
        /// Precinct-driven constructor. VoucherType stays 1 and IsDelete stays "0", so the sender
        /// comes from the precinct settings and entries are written.
        /// </summary>
        public ExportUFIDAForWygl(HttpSessionState _Session, string _PrecinctID)
        {
            Session = _Session;
            PrecinctID = _PrecinctID;
        }

        /// <summary>
        /// Same as the two-argument precinct constructor, but with an explicit IsDelete code that
        /// controls layout and entries as described on the field.
        /// </summary>
        public ExportUFIDAForWygl(HttpSessionState _Session, string _PrecinctID, string _IsDelete)
        {
            Session = _Session;
            PrecinctID = _PrecinctID;
            IsDelete = _IsDelete;
        }


        #region 生成

        /// <summary>
        /// Streams a table of entry rows into one XML file. Rows with the same VoucherNumber must
        /// be adjacent, because each row is only compared with the previous one: numbers A, B, A
        /// give three voucher elements. A null table is ignored, and an empty table writes nothing
        /// and creates no file.
        /// </summary>
        public void Export(DataTable dt, string FileFullName)
        {
            if (dt != null)
            {
                XmlTextWriter tw = null;
                // VoucherNumber of the voucher currently open. It starts empty, so the first row
                // opens a voucher unless its own VoucherNumber is empty; in that case no voucher
                // is opened and the first entries land directly under the root.
                string VoucherNumberTemp = "";//1ufinterface1 凭证序号
                // Entry counter written as detailindex. It is reset to 1 at each new voucher and
                // incremented for every row, including in non-"0" modes, where no entry is
                // written.
                int EntryID = 1;
                try
                {
                for (int row = 0; row < dt.Rows.Count; row++)
                {
                    // The root attributes GroupCode and Account, and the file itself, are taken
                    // from row 0 only. Later rows with other group or account values do not change
                    // them.
                    if (row == 0)
                    {
                        tw = CreateFile(FileFullName, dt.Rows[row]);
                        // The writer is also stored in the session under "FileHandler" and removed
                        // after the last row. If an exception is thrown mid-loop, the catch below
                        // closes the file and removes the entry.
                        Session["FileHandler"] = tw;
                    }
                    if (row > 0 && tw == null)
                    {
                        tw = Session["FileHandler"] as XmlTextWriter;
                    }
                    // Voucher boundary. Example: numbers A, A, B give A entries with detailindex 1
                    // and 2; then A's elements are closed and B starts again at detailindex 1.
                    if (VoucherNumberTemp != dt.Rows[row]["VoucherNumber"].ToString())
                    {
                        // Closes the previous voucher in the reverse of its opening order: details
                        // (only opened when IsDelete is "0"), then the head element, which stays
                        // open around details, then voucher. Skipping a close would nest the next
                        // voucher inside the previous one.
                        if (row > 0)
                        {
                            if (IsDelete == "0")
                            {
                                tw.WriteEndElement();
                            }
                            tw.WriteEndElement();
                            tw.WriteEndElement();
                        }
                        EntryID = 1;
                        // The voucher and head elements are opened here and left open. Details
                        // nests inside the head, which is why three end calls are needed at the
                        // next boundary and after the last row.
                        WriteFile_voucher(tw, dt.Rows[row]);
                        WriteFile_voucher_head(tw, dt.Rows[row]);
                        if (IsDelete == "0")
                        {
                            tw.WriteStartElement("details");
                        }
                        VoucherNumberTemp = dt.Rows[row]["VoucherNumber"].ToString();
                    }
                    // In non-"0" modes a row still advances EntryID and can start a voucher, but
                    // it contributes no item element.
                    if (IsDelete == "0")
                    {
                        WriteFile(tw, dt.Rows[row], EntryID);
                    }
                    EntryID++;
                    // After the last row the open voucher is closed the same way. CloseFile then
                    // ends the root left open by CreateFile and releases the file, and the session
                    // entry is dropped.
                    if (row == dt.Rows.Count - 1)
                    {
                        if (IsDelete == "0")
                        {
                            tw.WriteEndElement();
                        }
                        tw.WriteEndElement();
                        tw.WriteEndElement();
                        CloseFile(tw);
                        Session.Remove("FileHandler");
                    }
                }
                }
                catch
                {
                    // Any failure, such as decimal.Parse rejecting a Balance in WriteFile, ends up
                    // here. The partly written file is closed but left on disk, the session entry
                    // is removed, and the original exception is rethrown.
                    if (tw != null)
                    {
                        tw.Close();
                    }
                    Session.Remove("FileHandler");
                    throw;
                }
            }
        }



        /// <summary>
        /// $获取与物管接口配置信息
        /// </summary>
        /// <param name="PrecinctID"></param>
        /// <param name="Key"></param>
        /// <returns></returns>
        public string GetSetInfoForPrecinct(string PrecinctID, string Key)
        {
            #region 获取配置表标准信息
            // Returns "" when no row matches the key, and also when both candidate values are
            // empty.
            string setValue = "";
            ParameterList pl = new ParameterList();
            pl.addParameter("@Key", SqlDbType.VarChar, 0, Key);
            pl.addParameter("@PrecinctID", SqlDbType.VarChar, 0, PrecinctID);
            // Matches the precinct's own row and the precinct-0 default; descending order puts a
            // positive precinct ID first. Example: precinct 15 holds "" and precinct 0 holds "X",
            // so row 0 is empty and row 1 gives "X". Only the first two rows are consulted.
            string Sql = @"select AttributeValue from Wygl_Charge_UfinterfaceForPrecinct with (nolock) 
where AttributeKey = @Key and (PrecinctID = @PrecinctID or PrecinctID = 0)
order by PrecinctID desc";
            DataTable dt = new DataTable();
            DataSource.Query(Sql, pl, dt);
            if (dt.Rows.Count > 0)
            {
                setValue = dt.Rows[0][0].ToString();
                if (setValue.Length == 0)
                {
                    if (dt.Rows.Count > 1)
                    {
                        setValue = dt.Rows[1][0].ToString();
                    }
                }
            }
            #endregion
            return setValue;
        }


        /// <summary>
        /// 功能：获取与物管接口配置信息
        /// </summary>
        /// <param name="DepartmentID"></param>
        /// <param name="Key"></param>
        /// <returns></returns>
        public string GetSetInfoForDepartment(string DepartmentID, string Key)
        {
            #region 获取配置表标准信息
            // Same fallback as GetSetInfoForPrecinct: an empty first value is replaced by the
            // second row's value, and "" comes back when nothing matches. PrecinctID plays no part
            // in the match; it only orders rows of the same kind.
            string setValue = "";
            ParameterList pl = new ParameterList();
            pl.addParameter("@Key", SqlDbType.VarChar, 0, Key);
            pl.addParameter("@DepartmentID", SqlDbType.VarChar, 0, DepartmentID);
            // Department-specific rows sort ahead of the '0' default row; among rows of the same
            // kind, the order follows PrecinctID.
            string Sql = @"select AttributeValue from Wygl_Charge_UfinterfaceForPrecinct with (nolock) 
where AttributeKey = @Key and (DepartmentID = @DepartmentID or DepartmentID = '0')
order by case when DepartmentID = @DepartmentID then 0 else 1 end, PrecinctID desc";
            DataTable dt = new DataTable();
            DataSource.Query(Sql, pl, dt);
            if (dt.Rows.Count > 0)
            {
                setValue = dt.Rows[0][0].ToString();
                if (setValue.Length == 0)
                {
                    if (dt.Rows.Count > 1)
                    {
                        setValue = dt.Rows[1][0].ToString();
                    }
                }
            }
            #endregion
            return setValue;
        }


        /// <summary>
        /// $金蝶K3接口配置信息
        /// </summary>
        /// <param name="AttributeScope"></param>
        /// <param name="AttributeKey"></param>
        /// <returns></returns>
        public string GetInterfaceSetInfo(string AttributeScope, string AttributeKey)
        {
            #region 获取列表

            string setValue = "";
            ParameterList pl = new ParameterList();
            pl.addParameter("@AttributeKey", SqlDbType.VarChar, 0, AttributeKey);
            pl.addParameter("@AttributeScope", SqlDbType.VarChar, 0, AttributeScope);
            // No default-scope fallback: returns the value of the first row for exactly this scope
            // and key, or "" when there is none. With several such rows, the first one returned
            // wins, and the query sets no order.
            string Sql = @"select AttributeValue from Wygl_Charge_K3Interface with (nolock) 
where AttributeKey = @AttributeKey and AttributeScope = @AttributeScope
";
            DataTable dt = new DataTable();
            DataSource.Query(Sql, pl, dt);
            if (dt.Rows.Count > 0)
            {
                setValue = dt.Rows[0]["AttributeValue"].ToString();
            }

            #endregion
            return setValue;
        }


        /// <summary>
        /// $生成凭证序号
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        private string GetVoucherId(DataRow row)
        {
            // Builds a fixed-layout key by concatenating: begin date and end date with dashes
            // removed, PrecinctID padded to 7, VoucherBatchID padded to 6, the bank account value
            // without dashes padded to 5, InOutType as is, and CustomerID padded to 6.
            string pkVoucher = PrecinctID;
            // Each of these loops only left-pads with zeros. Longer values are not cut, so they
            // lengthen the key and shift the later parts. Example: PrecinctID "42" becomes
            // "0000042".
            for (; pkVoucher.Length < 7; pkVoucher = "0" + pkVoucher) ;
            // Dashes are removed before padding. Example: "12-3" becomes "123" and then "00123".
            string BankCode = row["BankAccountValue"].ToString().Replace("-", "");
            string InOutType = row["InOutType"].ToString();
            for (; BankCode.Length < 5; BankCode = "0" + BankCode) ;
            string CustomerCode = row["CustomerID"].ToString();
            for (; CustomerCode.Length < 6; CustomerCode = "0" + CustomerCode) ;
            string VoucherBatchID = row["VoucherBatchID"].ToString();
            for (; VoucherBatchID.Length < 6; VoucherBatchID = "0" + VoucherBatchID) ;
            // Example with precinct "42", batch "123", bank "12-3", InOutType "1" and customer
            // "7": after the two date strings comes "0000042" + "000123" + "00123" + "1" +
            // "000007".
            string pkVoucherNo = row["BeginRealDoDate"].ToString().Replace("-", "") + row["EndRealDoDate"].ToString().Replace("-", "") + pkVoucher + VoucherBatchID + BankCode + InOutType + CustomerCode;
            return pkVoucherNo;
        }

        /// <summary>
        /// $生成NC凭证主表
        /// </summary>
        /// <param name="FileFullName"></param>
        /// <param name="row"></param>
        /// <returns></returns>
        public XmlTextWriter WriteFile_ufinterface(string FileFullName, DataRow row)
        {
            // Opens the output file and writes the declaration and the ufinterface root with its
            // attributes. The root is left open for the vouchers, so CloseFile must end it after
            // the last one.
            string fileCode = "utf-8";
            // Constructing XmlTextWriter with a path creates the file, replacing any existing file
            // with that name.
            XmlTextWriter tw = new XmlTextWriter(FileFullName, System.Text.Encoding.GetEncoding(fileCode));
            tw.Formatting = Formatting.Indented;
            // The declaration has to come before the first element, so WriteStartDocument runs
            // right after the writer is created.
            tw.WriteStartDocument();
            tw.WriteStartElement("ufinterface");
            tw.WriteAttributeString("roottag", "voucher");
            tw.WriteAttributeString("replace", "Y");
            // Only "1" selects voucherdel. Every other IsDelete value, "2" included, writes
            // vouchergl plus the businessunitcode attribute.
            if (IsDelete == "1")
            {
                tw.WriteAttributeString("billtype", "voucherdel");
            }
            else
            {
                tw.WriteAttributeString("billtype", "vouchergl");
                tw.WriteAttributeString("businessunitcode", "develop");
            }
            tw.WriteAttributeString("groupcode", PublicFuction.CNullToStr(row["GroupCode"]));
            tw.WriteAttributeString("account", PublicFuction.CNullToStr(row["Account"]));
            // For VoucherType 1 the sender comes from the precinct settings, otherwise from the
            // department settings. Either lookup can return "", which is then written as an empty
            // attribute.
            if (VoucherType == 1)//记账凭证
            {
                tw.WriteAttributeString("sender", GetSetInfoForPrecinct(PrecinctID, "sender"));
            }
            else//独立凭证
            {
                tw.WriteAttributeString("sender", GetSetInfoForDepartment(DepartmentID, "sender"));
            }
            tw.WriteAttributeString("isexchange", "Y");
            return tw;
        }


        /// <summary>
        /// $生成NC凭证头
        /// </summary>
        /// <param name="tw"></param>
        /// <param name="row"></param>
        /// <returns></returns>
        public XmlTextWriter WriteFile_voucher(XmlTextWriter tw, DataRow row)
        {
            // Opens voucher and leaves it open for the head and entries, which Export closes. The
            // id is "XSC_" followed by the row's VoucherNo; for example, VoucherNo "V9" gives
            // "XSC_V9".
            tw.WriteStartElement("voucher");
            string VoucherId = PublicFuction.CNullToStr(row["VoucherNo"]);
            tw.WriteAttributeString("id", "XSC_" + VoucherId);
            return tw;
        }



        /// <summary>
        /// $获取凭证证字
        /// </summary>
        /// <returns></returns>
        public string GetVoucherType(string houseId)
        {
            // Starts from the default voucher word literal and returns it unless the query
            // produces a row.
            string result = "记账凭证";
            ParameterList pl = new ParameterList();
            pl.addParameter("@HouseID", SqlDbType.VarChar, 0, houseId);
            StringBuilder sbSql = new StringBuilder();
            // The batch returns the house's ResName only when the house (ResKind 1) belongs to a
            // department whose KindID and TypeID are both 2 or 3. The IF has no ELSE, so otherwise
            // no rows come back and the default is kept.
            sbSql.Append("IF EXISTS(\r\n");
            sbSql.Append("SELECT * FROM dbo.System_Department \r\n");
            sbSql.Append("WHERE ID = (SELECT DepartmentID FROM dbo.CRM_HouseInfo  with (nolock) WHERE ID = @HouseID AND ResKind = 1) \r\n");
            sbSql.Append("AND  KindID IN(2,3) AND TypeID IN(2,3))\r\n");
            sbSql.Append("BEGIN\r\n");
            sbSql.Append("SELECT ResName FROM dbo.CRM_HouseInfo  with (nolock) WHERE ID = @HouseID AND ResKind = 1\r\n");
            sbSql.Append("END\r\n");
            DataTable dt = new DataTable();
            DataSource.Query(sbSql.ToString(), pl, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                result = PublicFuction.CNullToStr(dt.Rows[0]["ResName"]);
            }
            return result;
        }

        public string GetBudgetVoucherType(string departmentId)
        {
            // Same default pattern, but keyed by the department's DepartmentID column rather than
            // by a house.
            string result = "记账凭证";
            ParameterList pl = new ParameterList();
            pl.addParameter("@DepartmentID", SqlDbType.VarChar, 0, departmentId);
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append("IF EXISTS(\r\n");
            sbSql.Append("SELECT 1 FROM dbo.System_Department  with (nolock) WHERE DepartmentID = @DepartmentID AND KindID IN(2,3) AND TypeID IN(2,3)\r\n");
            sbSql.Append(")\r\n");
            sbSql.Append("BEGIN\r\n");
            // Maps the DepartmentID value to the department's ID, then reads ResName from houses
            // whose DepartmentID is that ID. The query has no ORDER BY, so when several houses
            // match, which house's name comes back first is not fixed.
            sbSql.Append("SELECT ResName FROM dbo.CRM_HouseInfo  with (nolock) WHERE DepartmentID = (\r\n");
            sbSql.Append("SELECT ID FROM dbo.System_Department  with (nolock) WHERE DepartmentID = @DepartmentID\r\n");
            sbSql.Append(")\r\n");
            sbSql.Append("END\r\n");
            DataTable dt = new DataTable();
            DataSource.Query(sbSql.ToString(), pl, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                result = PublicFuction.CNullToStr(dt.Rows[0]["ResName"]);
            }
            return result;
        }

        /// <summary>
        /// $生成NC凭证身
        /// </summary>
        /// <param name="tw"></param>
        /// <param name="row"></param>
        /// <returns></returns>
        public XmlTextWriter WriteFile_voucher_head(XmlTextWriter tw, DataRow row)
        {
            // Opens the head element and leaves it open for Export to close after details. Its
            // name is "voucherhead" when IsDelete is "1" and "voucher_head" otherwise.
            if (IsDelete == "1")
            {
                tw.WriteStartElement("voucherhead");
            }
            else
            {
                tw.WriteStartElement("voucher_head");
            }
            string VoucherCode = PublicFuction.CNullToStr(row["NC_VoucherCode"]);
            // The company code always comes from the precinct settings, whatever VoucherType is.
            // It is also used below to build pk_accountingbook.
            string pk_org = GetSetInfoForPrecinct(PrecinctID, "company");

            tw.WriteElementString("pk_voucher", "");
            // Both branches write NC_VoucherCode, so VoucherType does not change this element.
            if (VoucherType == 1)//记账凭证
            {
                tw.WriteElementString("pk_vouchertype", VoucherCode);
            }
            else//独立凭证
            {
                tw.WriteElementString("pk_vouchertype", VoucherCode);
            }

            DateTime date = PublicFuction.CNullToDate(row["VoucherDate"].ToString());
            string calcYear = string.Empty;
            string period = string.Empty;
            // Year and period are cut from the date rendered as yyyy-MM-dd, taking characters 0 to
            // 3 and 5 to 6. For a March date the period is "03", with the leading zero kept. The
            // "-" in the format is a literal, so the culture does not move these positions.
            calcYear = date.ToString("yyyy-MM-dd").Substring(0, 4);
            period = date.ToString("yyyy-MM-dd").Substring(5, 2);

            tw.WriteElementString("year", calcYear);
            tw.WriteElementString("pk_system", "GL");
            tw.WriteElementString("voucherkind", "0");
            // The accounting book code is the company code plus "-0001". With an empty company
            // code it is just "-0001".
            tw.WriteElementString("pk_accountingbook", pk_org + "-0001");
            tw.WriteElementString("discardflag", "N");
            tw.WriteElementString("attachment", "0");//附件数
            tw.WriteElementString("period", period);
            tw.WriteElementString("no", "");
            // prepareddate takes VoucherDate's raw string form rather than the yyyy-MM-dd
            // rendering used for year and period, so its format follows whatever the column's
            // ToString gives.
            tw.WriteElementString("prepareddate", PublicFuction.CNullToStr(row["VoucherDate"]));
            tw.WriteElementString("pk_prepared", PublicFuction.CNullToStr(row["NC_UserCode"]));
            tw.WriteElementString("pk_casher", "");
            tw.WriteElementString("signflag", "N");
            tw.WriteElementString("pk_checked", "");
            tw.WriteElementString("tallydate", "");
            tw.WriteElementString("pk_manager", "");
            tw.WriteElementString("pk_org", pk_org);
            tw.WriteElementString("pk_org_v", "");
            // pk_group repeats the row's GroupCode, the same value the root carries as groupcode
            // when this row is row 0.
            tw.WriteElementString("pk_group", PublicFuction.CNullToStr(row["GroupCode"]));
            return tw;
        }

        /// <summary>
        /// $写入明细文件 
        /// </summary>
        /// <param name="tw"></param>
        /// <param name="row"></param>
        /// <returns></returns>
        public XmlTextWriter WriteFile_otheruserdata(XmlTextWriter tw, DataRow row)
        {
            // The cashflow block is written only when XJLLCode is non-empty. The raw text of
            // Balance then fills both money and moneymain.
            if (row["XJLLCode"].ToString().Length > 0)
            {
                tw.WriteStartElement("otheruserdata");
                tw.WriteStartElement("cashflowcase");
                if (row["XJLLCode"].ToString().Length > 0)
                {
                    tw.WriteElementString("pk_cashflow", row["XJLLCode"].ToString());
                    tw.WriteElementString("money", row["Balance"].ToString());
                    tw.WriteElementString("moneymain", row["Balance"].ToString());
                }
                tw.WriteEndElement();
                tw.WriteEndElement();
            }
            return tw;
        }


        /// <summary>
        /// 组织NC临时表辅助core内容
        /// </summary>
        public XmlTextWriter GetAssItem(XmlTextWriter tw, string type, string value)
        {
            // Writes one item holding a check type and a value under the caller's open ass
            // element. The braces only group the two writes visually.
            tw.WriteStartElement("item");//辅助核算开始
            {
                tw.WriteElementString("pk_Checktype", type);
                tw.WriteElementString("pk_Checkvalue", value);
            }
            tw.WriteEndElement();//辅助核算结束
            return tw;
        }

        /// <summary>
        /// $写入明细文件 辅助会计明细账
        /// </summary>
        /// <param name="tw"></param>
        /// <param name="row"></param>
        /// <returns></returns>
        public XmlTextWriter WriteFile_auxiliary_accounting(XmlTextWriter tw, DataRow row)
        {
            // CalcYear counts as a dimension only above 1900, so 0, or any year up to 1900, is
            // left out.
            int CalcYear = PublicFuction.CNullToInt(row["CalcYear"]);
            // The ass element is written only when at least one dimension applies, so no empty ass
            // appears. Example: NC_CustomerCode "C1", the other codes empty and CalcYear 0 give a
            // single item with type "0004" and value "C1".
            if (row["NC_CustomerCode"].ToString().Length > 0 ||
               row["BankCode"].ToString().Length > 0 ||
                row["NC_DepartmentCode"].ToString().Length > 0 || row["DepositCode"].ToString().Length > 0 ||
                row["CashDepositCode"].ToString().Length > 0 || CalcYear > 1900)
            {
                tw.WriteStartElement("ass");
                // Items are written in this fixed order, each one only when its source value is
                // non-empty.
                if (row["NC_CustomerCode"].ToString().Length > 0)
                {
                    GetAssItem(tw, "0004", row["NC_CustomerCode"].ToString());
                }
                if (row["BankCode"].ToString().Length > 0)
                {
                    GetAssItem(tw, "0011", row["BankCode"].ToString());
                }
                if (row["NC_DepartmentCode"].ToString().Length > 0)
                {
                    GetAssItem(tw, "0001", row["NC_DepartmentCode"].ToString());
                }
                if (row["DepositCode"].ToString().Length > 0)
                {
                    GetAssItem(tw, "0044", row["DepositCode"].ToString());
                }
                if (row["CashDepositCode"].ToString().Length > 0)
                {
                    GetAssItem(tw, "0043", row["CashDepositCode"].ToString());
                }
                if (CalcYear > 1900)
                {
                    GetAssItem(tw, "0045", CalcYear.ToString());
                }
                tw.WriteEndElement();
            }
            return tw;
        }

        /// <summary>
        /// $生成NC临时表
        /// </summary>
        /// <param name="FileFullName"></param>
        /// <param name="row"></param>
        /// <returns></returns>
        public XmlTextWriter CreateFile(string FileFullName, DataRow row)
        {
            // Thin wrapper. Export calls it only for row 0, so the root attributes and the sender
            // lookup come from that row and from the instance fields.
            XmlTextWriter tw = WriteFile_ufinterface(FileFullName, row);
            return tw;
        }

        /// <summary>
        /// $写入明细文件
        /// </summary>
        /// <param name="tw"></param>
        /// <param name="row"></param>
        private void WriteFile(XmlTextWriter tw, DataRow row, int EntryID)
        {
            // Writes one entry as an item element under the details element that Export has
            // opened.
            string DebitCode = row["DebitCode"].ToString();
            string CreditCode = row["CreditCode"].ToString();
            // decimal.Parse uses the current culture and throws on empty or non-numeric text;
            // inside Export this aborts the file through its catch. Parsing keeps the scale, so
            // "100.50" is written back as "100.50".
            decimal Balance = decimal.Parse(row["Balance"].ToString());
            string Remark = row["Remark"].ToString();
            tw.WriteStartElement("item");//分录开始
            tw.WriteElementString("detailindex", EntryID.ToString());
            tw.WriteElementString("explanation", Remark);
            tw.WriteElementString("verifydate", PublicFuction.CNullToStr(row["VoucherDate"]));
            tw.WriteElementString("price", "");
            tw.WriteElementString("excrate2", "1");
            tw.WriteElementString("pk_currtype", "CNY");
            // A non-empty DebitCode makes the entry a debit; otherwise a credit is written with
            // CreditCode, even when that is empty. Amount and local amount both take Balance,
            // matching the fixed rate "1" written above.
            if (DebitCode.Length > 0)
            {
                tw.WriteElementString("debitquantity", "");
                tw.WriteElementString("debitamount", Balance.ToString());
                tw.WriteElementString("localdebitamount", Balance.ToString());
                tw.WriteElementString("groupdebitamount", "");
                tw.WriteElementString("globaldebitamount", "");
                tw.WriteElementString("pk_accasoa", DebitCode);
            }
            else
            {
                tw.WriteElementString("creditquantity", "");
                tw.WriteElementString("creditamount", Balance.ToString());
                tw.WriteElementString("localcreditamount", Balance.ToString());
                tw.WriteElementString("groupcreditamount", "");
                tw.WriteElementString("globalcreditamount", "");
                tw.WriteElementString("pk_accasoa", CreditCode);
            }

            // Cashflow data and then auxiliary data follow the amounts inside the same item,
            // before the item element is closed.
            WriteFile_otheruserdata(tw, row);

            WriteFile_auxiliary_accounting(tw, row);

            tw.WriteEndElement();//分录结束
        }


        /// <summary>
        /// $关闭临时表
        /// </summary>
        /// <param name="tw"></param>
        private void CloseFile(XmlTextWriter tw)
        {
            // Ends the ufinterface root. This must come after every voucher is closed, because
            // WriteEndElement closes the innermost open element. WriteEndDocument then closes
            // anything still open, and Flush and Close release the file.
            tw.WriteEndElement();
            tw.WriteEndDocument();
            tw.Flush();
            tw.Close();
        }
        #endregion



        #region 服务端方法
        /// <summary>
        /// 获取主数据
        /// <param name="Flag">数据类型：1项目合并财务主体，2管理范围，3账单类型，4收入支出类型，5客户，6银行账户，7项目</param>
        /// <param name="cw_CompanyCode">财务公司code(Flag=1时传空)</param>
        /// <param name="condition">json</param>
        /// </summary>
        public static List<DetailData> GetNCData(int Flag, string cw_CompanyCode, string condition)
        {
            // Returns an empty list when the URL parameter is empty, when the call or parsing
            // throws, or when the reply is not marked successful. Exceptions are logged here and
            // not passed on.
            List<DetailData> Detail = new List<DetailData>();

            string method = string.Empty;

            try
            {
                //获取nc接口URL
                DBAccessPageUrl dbUrl = new DBAccessPageUrl();
                string connStr1 = dbUrl.GetMainServer();
                SqlConnection conn = new SqlConnection(connStr1);
                SystemParamValue spv = new SystemParamValue();
                // The base URL is item 1 of system parameter 30320002, read on the main server.
                // PostCWToInterface and DelGatherBill use the same lookup.
                string URL = spv.getParamValue(conn, "30320002", "1").ToString();
                if (string.IsNullOrEmpty(URL)) return Detail;

                string param = string.Empty;
                // Flag selects the endpoint and the query key. Flags 1 and 3 send only condition,
                // flag 4 sends an empty company code, and the others send cw_CompanyCode. An
                // unlisted Flag leaves both empty, so the request goes to URL + "/?".
                switch (Flag)
                {
                    case 1: method = "mappOrgs"; param = "orgs=" + GetUrlParam(1, "", condition); break;
                    case 2: method = "mappOrgdept"; param = "orgdept=" + GetUrlParam(2, cw_CompanyCode, condition); break;
                    case 3: method = "mappBalatype"; param = "balatype=" + GetUrlParam(1, "", condition); break;
                    case 4: method = "mappInoutbusi"; param = "inoutbusi=" + GetUrlParam(2, "", condition); break;
                    case 5: method = "mappCustomerInfo"; param = "customerinfo=" + GetUrlParam(2, cw_CompanyCode, condition); break;
                    case 6: method = "mappBankaccbas"; param = "bankaccbas=" + GetUrlParam(2, cw_CompanyCode, condition); break;
                    case 7: method = "mappProjectInfo"; param = "projectinfo=" + GetUrlParam(2, cw_CompanyCode, condition); break;
                }

                // Example: Flag 5, company "C01" and condition "x" request
                // URL/mappCustomerInfo?customerinfo={"parm1":"C01","parm2":"x"}. The text is not
                // URL-encoded here.
                Detail = GetResonseData(URL + "/" + method + "?" + param);
            }
            catch (Exception error)
            {
                dbLog.LogException("NC接口数据(GetPostData):", error);
            }
            return Detail;
        }

        /// <summary>
        /// 组织参数(Post)
        /// </summary>
        private static string GetUrlParam(int flag, string cw_CompanyCode, string condition)
        {
            // Builds the JSON text by concatenation, inserting the values verbatim. Callers must
            // keep quote and backslash characters out of them for the text to stay valid JSON.
            string param = string.Empty;
            if (flag == 1)
            {
                // With flag 1 the form is {"parm1":"<condition>"}. With any other flag, parm1 is
                // the company code and parm2 the condition.
                param = "{\"parm1\":\"" + condition + "\"}";
            }
            else
            {
                param = "{\"parm1\":\"" + cw_CompanyCode + "\",\"parm2\":\"" + condition + "\"}";
            }
            return param;
        }


        /// <summary>
        /// 保存nc接口数据
        /// </summary>
        public static ReturnCode SaveNcInterface(System.Collections.Hashtable ht, string bankList, string posList)
        {
            // The Hashtable entries become procedure parameters through
            // PublicFunction.Hashtable2Pl. The current user ID and the bank and POS list strings
            // are appended, and the procedure's ReturnCode is passed back unchanged.
            ReturnCode rc = new ReturnCode();
            ParameterList pl = PublicFunction.Hashtable2Pl(ht);
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            pl.addParameter("@BankList", SqlDbType.VarChar, 0, bankList);
            pl.addParameter("@PosList", SqlDbType.VarChar, 0, posList);

            rc = DataSource.RunProc("Charge_Interface_NC_Save", pl);
            return rc;
        }

        /// <summary>
        /// 获取nc接口数据
        /// </summary>
        public static System.Data.DataTable GetNcInterface(long houseID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@HouseID", SqlDbType.BigInt, 0, houseID);
            StringBuilder sb = new StringBuilder();
            // Although written as a LEFT JOIN, the filter on b.ID keeps only the interface rows
            // that the house's NCID points to, so a house without an NCID yields an empty table.
            sb.AppendLine("SELECT a.* FROM Wygl_Charge_NCInterface a WITH(NOLOCK)");
            sb.AppendLine("LEFT JOIN dbo.CRM_HouseInfo b WITH(NOLOCK) ON a.ID=b.NCID");
            sb.AppendLine("WHERE b.ID=@HouseID");
            DataTable dt = new DataTable();
            DataSource.Query(sb.ToString(), pl, dt);
            return dt;
        }

        /// <summary>
        /// 获取nc接口数据(不管CRM_HouseInfo.NCID是否有数据，一律返回nc数据；如果不是原注册公司将NCID设置为空)
        /// </summary>
        public static System.Data.DataTable GetNcInterface2(long houseID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@HouseID", SqlDbType.BigInt, 0, houseID);
            StringBuilder sb = new StringBuilder();
            // House-driven join: the house row comes back whenever it exists, and the NCID alias
            // is null when the house's NCID matches no interface row.
            sb.AppendLine("SELECT b.*,a.ID as NCID FROM  dbo.CRM_HouseInfo b WITH(NOLOCK)");
            sb.AppendLine("LEFT JOIN Wygl_Charge_NCInterface a WITH(NOLOCK) ON a.ID=b.NCID");
            sb.AppendLine("WHERE b.ID=@HouseID");
            DataTable dt = new DataTable();
            DataSource.Query(sb.ToString(), pl, dt);
            return dt;
        }

        /// <summary>
        /// 获取公司Code
        /// </summary>
        public static string GetNcCode(long houseID)
        {
            // Resolves the company code for a house in one T-SQL batch that tries several levels
            // of settings in turn and stops at the first non-empty value.
            string result = string.Empty;
            ParameterList pl = new ParameterList();
            pl.addParameter("@HouseID", SqlDbType.BigInt, 0, houseID);

            StringBuilder sb = new StringBuilder();
            sb.AppendLine("DECLARE @DepID VARCHAR(100),@FatherDepartmentID VARCHAR(100),@NCCode VARCHAR(200),@PrecinctID BIGINT");
            sb.AppendLine("SELECT @NCCode='',@FatherDepartmentID=''");
            // Derives the precinct from the house's AncestorID path. It drops the first character,
            // appends the house's own ID, and passes the result with separator '|' and index 2 to
            // dbo.Get_StrArrayStrOfIndex.
            sb.AppendLine("SELECT @PrecinctID=dbo.Get_StrArrayStrOfIndex(substring(AncestorID,2,len(AncestorID)-1)+convert(varchar(10),ID),'|',2) from CRM_HouseInfo WITH(NOLOCK) where ID = @HouseID");
            sb.AppendLine("SELECT @DepID=b.DepartmentID,@FatherDepartmentID=FatherDepartmentID FROM dbo.CRM_HouseInfo a");
            sb.AppendLine("LEFT JOIN dbo.System_Department b WITH(NOLOCK) ON a.DepartmentID=b.ID WHERE a.ID=@PrecinctID");
            // First level: the row for the precinct house's department, with PrecinctID 0. The
            // loop that follows climbs the parent chain while nothing has been found.
            sb.AppendLine("SELECT @NCCode=AttributeValue from Wygl_Charge_UfinterfaceForPrecinct WITH(NOLOCK) WHERE AttributeKey='company' and DepartmentID = @DepID AND PrecinctID=0");
            // The loop ends when a code is found or the parent chain reaches an empty
            // FatherDepartmentID. A parent row that does not exist clears the variable, which
            // ends the loop.
            sb.AppendLine("WHILE(@NCCode='' AND @FatherDepartmentID<>'')");
            sb.AppendLine("BEGIN");
            sb.AppendLine("     SELECT @NCCode=AttributeValue from Wygl_Charge_UfinterfaceForPrecinct WITH(NOLOCK)");
            sb.AppendLine("     WHERE AttributeKey='company' and DepartmentID = @FatherDepartmentID AND PrecinctID=0");
            sb.AppendLine("     SET @DepID=@FatherDepartmentID");
            sb.AppendLine("     SET @FatherDepartmentID=''");
            sb.AppendLine("     SELECT @FatherDepartmentID=FatherDepartmentID FROM dbo.System_Department WITH(NOLOCK) WHERE DepartmentID=@DepID");
            sb.AppendLine("END");
            // Second level: any row stored for the precinct itself.
            sb.AppendLine("IF(@NCCode='')");
            sb.AppendLine("BEGIN");
            sb.AppendLine("     SELECT @NCCode=AttributeValue from Wygl_Charge_UfinterfaceForPrecinct WITH(NOLOCK) WHERE AttributeKey='company' and PrecinctID = @PrecinctID");
            sb.AppendLine("END");
            // Last level: the global default, with PrecinctID 0 and no department.
            sb.AppendLine("IF(@NCCode='')");
            sb.AppendLine("BEGIN");
            sb.AppendLine("     SELECT @NCCode=AttributeValue from Wygl_Charge_UfinterfaceForPrecinct WITH(NOLOCK)WHERE AttributeKey='company' and PrecinctID = 0 AND ISNULL(DepartmentID,'')=''");
            sb.AppendLine("END");
            // The batch always ends with a single-row select, so Rows[0] exists even when no level
            // matched; in that case '' comes back.
            sb.AppendLine("SELECT @NCCode");

            DataTable dt = new DataTable();
            DataSource.Query(sb.ToString(), pl, dt);
            if (dt != null)
            {
                result = PublicFuction.CNullToStr(dt.Rows[0][0]);
            }
            return result;
        }
        /// <summary>
        /// 获取返回数据
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public static List<DetailData> GetResonseData(string url)
        {
            // Posts through GetPostData and deserializes any non-empty reply into ResponseData.
            // Data is taken only when issuccess or issuccessful equals "Y"; otherwise a message is
            // logged and the empty list is returned. A reply that cannot be parsed throws to the
            // caller.
            string date = DateTime.Now.ToString("yyyyMMdd");
            string ResonseJson = string.Empty;

            List<DetailData> Detail = new List<DetailData>();
            ResonseJson = GetPostData(url);

            if (!string.IsNullOrEmpty(ResonseJson))
            {
                //将接口返回的数据反序列化为对象
                ResponseData Post = Newtonsoft.Json.JsonConvert.DeserializeObject<ResponseData>(ResonseJson);
                // Either field can signal success; both are compared with "Y" after CNullToStr.
                if (PublicFuction.CNullToStr(Post.issuccess).Equals("Y") || PublicFuction.CNullToStr(Post.issuccessful).Equals("Y"))
                {
                    Detail = Post.data;
                }
                else
                {
                    dbLog.LogMessage("获取不到NC接口数据(GetPostData),dada为空,Url:" + url);
                }
            }
            return Detail;
        }
        /// <summary>
        /// 获取NC返回数据
        /// </summary>
        public static string GetPostData(string url)
        {
            // Posts an empty body to the URL; the try only guards the logging. An empty reply is
            // logged and "" is returned; otherwise the URL is logged and the raw text is returned.
            string ResonseJson = DoHttpPost.DoPost("", url);
            try
            {
                if (string.IsNullOrEmpty(ResonseJson))
                {
                    dbLog.LogMessage("获取不到NC接口数据(GetPostData),URL=" + url);
                    return "";
                }
                else
                {
                    dbLog.LogMessage("NC接口数据访问地址URL:" + url);
                }
            }
            catch (Exception error)
            {
                ResonseJson = "";
                dbLog.LogException("NC接口数据(GetPostData)：" + ResonseJson + ",url=" + url, error);
            }
            return ResonseJson;
        }

        /// <summary>
        /// 调用凭证所有汇总方案单据列表接口
        /// </summary>
        public System.Data.DataTable GetVoucherList_ForHX(int PageSize, int CurrentPage, System.Collections.Hashtable ht, out int total)
        {
            // Pages summary voucher batches through a procedure that returns two result sets: the
            // page rows first, and the total count in the first cell of the second set.
            total = 0;
            System.Data.DataTable dt = new System.Data.DataTable();
            ParameterList pl = new ParameterList();
            pl.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ht["PrecinctID"]));
            // Date filters are passed as strings of at most 10 characters, which fits a yyyy-MM-dd
            // value.
            pl.addParameter("@PaidBeginDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["PaidBeginDate"]));
            pl.addParameter("@PaidEndDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["PaidEndDate"]));
            pl.addParameter("@SendStatus", SqlDbType.Int, 0, PublicFuction.CNullToInt(ht["SendStatus"]));
            pl.addParameter("@ItemClassID", SqlDbType.Int, 0, PublicFuction.CNullToInt(ht["ItemClassID"]));
            pl.addParameter("@SquareTypeID", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ht["SquareTypeID"]));
            pl.addParameter("@ChargeItemID", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ht["ChargeItemID"]));
            pl.addParameter("@CalcStartDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["CalcStartDate"]));
            pl.addParameter("@CalcEndDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["CalcEndDate"]));
            pl.addParameter("@VoucherNo", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(ht["VoucherNo"]));

            pl.addParameter("@PageSize", SqlDbType.Int, 0, PageSize);
            pl.addParameter("@CurrentPage", SqlDbType.Int, 0, CurrentPage);
            // The same filter set, paging pair and user ID pattern repeats in the other _ForHX
            // list and detail methods; only the procedure and some filters differ.
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            System.Data.DataSet ds = new System.Data.DataSet();
            ReturnCode rc = DataSource.RunProc("Charge_UFIDA_VoucherList_HX", pl, ds);
            if (ds != null)
            {
                total = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            }
            return ds.Tables[0];
        }

        /// <summary>
        /// 调用凭证所有确认表单据列表接口
        /// </summary>
        public System.Data.DataTable GetVoucherRecognizedList_ForHX(int PageSize, int CurrentPage, System.Collections.Hashtable ht, out int total)
        {
            // Same two-result-set contract as GetVoucherList_ForHX, using the procedure for
            // recognized vouchers.
            total = 0;
            System.Data.DataTable dt = new System.Data.DataTable();
            ParameterList pl = new ParameterList();
            pl.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ht["PrecinctID"]));
            pl.addParameter("@PaidBeginDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["PaidBeginDate"]));
            pl.addParameter("@PaidEndDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["PaidEndDate"]));
            pl.addParameter("@SendStatus", SqlDbType.Int, 0, PublicFuction.CNullToInt(ht["SendStatus"]));
            pl.addParameter("@ItemClassID", SqlDbType.Int, 0, PublicFuction.CNullToInt(ht["ItemClassID"]));
            pl.addParameter("@SquareTypeID", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ht["SquareTypeID"]));
            pl.addParameter("@ChargeItemID", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ht["ChargeItemID"]));
            pl.addParameter("@CalcStartDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["CalcStartDate"]));
            pl.addParameter("@CalcEndDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["CalcEndDate"]));
            pl.addParameter("@VoucherNo", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(ht["VoucherNo"]));

            pl.addParameter("@PageSize", SqlDbType.Int, 0, PageSize);
            pl.addParameter("@CurrentPage", SqlDbType.Int, 0, CurrentPage);
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            System.Data.DataSet ds = new System.Data.DataSet();
            ReturnCode rc = DataSource.RunProc("Charge_UFIDA_VoucherRecognizedList_HX", pl, ds);
            if (ds != null)
            {
                total = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            }
            return ds.Tables[0];
        }

        /// <summary>
        /// 调用凭证所有汇总方案单据明细列表接口
        /// </summary>
        public System.Data.DataTable GetVoucherDetail_ForHX(int PageSize, int CurrentPage, System.Collections.Hashtable ht, out int total)
        {
            total = 0;
            System.Data.DataTable dt = new System.Data.DataTable();
            ParameterList pl = new ParameterList();
            // Detail page for one summary voucher. It passes the VoucherID plus the list filters,
            // and adds ChargeType, SquareType and PayBankNo.
            pl.addParameter("@VoucherID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ht["VoucherID"]));
            pl.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ht["PrecinctID"]));
            pl.addParameter("@PaidBeginDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["PaidBeginDate"]));
            pl.addParameter("@PaidEndDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["PaidEndDate"]));
            pl.addParameter("@ChargeType", SqlDbType.Int, 0, PublicFuction.CNullToStr(ht["ChargeType"]));
            pl.addParameter("@ItemClassID", SqlDbType.Int, 0, PublicFuction.CNullToInt(ht["ItemClassID"]));
            pl.addParameter("@SquareType", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ht["SquareType"]));
            pl.addParameter("@PayBankNo", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ht["PayBankNo"]));
            pl.addParameter("@ChargeItemID", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ht["ChargeItemID"]));
            pl.addParameter("@CalcStartDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["CalcStartDate"]));
            pl.addParameter("@CalcEndDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["CalcEndDate"]));

            pl.addParameter("@PageSize", SqlDbType.Int, 0, PageSize);
            pl.addParameter("@CurrentPage", SqlDbType.Int, 0, CurrentPage);
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            System.Data.DataSet ds = new System.Data.DataSet();
            ReturnCode rc = DataSource.RunProc("Charge_UFIDA_ChargePaidDetail_HX", pl, ds);
            if (ds != null)
            {
                total = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            }
            return ds.Tables[0];
        }

        /// <summary>
        /// 调用凭证所有确认表单据明细列表接口
        /// </summary>
        public System.Data.DataTable GetVoucherRecognizedDetail_ForHX(int PageSize, int CurrentPage, System.Collections.Hashtable ht, out int total)
        {
            total = 0;
            System.Data.DataTable dt = new System.Data.DataTable();
            ParameterList pl = new ParameterList();
            // Recognized detail is filtered by CaleMonth instead of by date ranges.
            pl.addParameter("@VoucherID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ht["VoucherID"]));
            pl.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ht["PrecinctID"]));
            pl.addParameter("@ItemClassID", SqlDbType.Int, 0, PublicFuction.CNullToInt(ht["ItemClassID"]));
            pl.addParameter("@SquareType", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ht["SquareType"]));
            pl.addParameter("@PayBankNo", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ht["PayBankNo"]));
            pl.addParameter("@ChargeItemID", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ht["ChargeItemID"]));
            pl.addParameter("@CaleMonth", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["CaleMonth"]));

            pl.addParameter("@PageSize", SqlDbType.Int, 0, PageSize);
            pl.addParameter("@CurrentPage", SqlDbType.Int, 0, CurrentPage);
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            System.Data.DataSet ds = new System.Data.DataSet();
            ReturnCode rc = DataSource.RunProc("Charge_UFIDA_ChargePaidRecognizedDetail_HX", pl, ds);
            if (ds != null)
            {
                total = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            }
            return ds.Tables[0];
        }

        /// <summary>
        /// 调用凭证所有汇总方案单据列表接口
        /// </summary>
        public System.Data.DataTable GetVoucherDetailByID(long voucherID)
        {
            // Returns the summary batch header row with this ID, or an empty table when there is
            // none.
            ParameterList pl = new ParameterList();
            pl.addParameter("@VoucherID", SqlDbType.BigInt, 0, voucherID);
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.Query("SELECT * FROM Wygl_Charge_VoucherBatch_HX  with (nolock) WHERE ID=@VoucherID", pl, dt);
            return dt;
        }

        /// <summary>
        /// 调用凭证确认表单据列表接口
        /// </summary>
        public System.Data.DataTable GetVoucherRecognizedDetailByID(long voucherID)
        {
            // Same lookup, against the header table for recognized vouchers.
            ParameterList pl = new ParameterList();
            pl.addParameter("@VoucherID", SqlDbType.BigInt, 0, voucherID);
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.Query("SELECT * FROM Wygl_Charge_VoucherRecognized_HX  with (nolock) WHERE ID=@VoucherID", pl, dt);
            return dt;
        }


        public ReturnCode DoVoucher_HX(Hashtable ht)
        {
            // Generates summary vouchers by running Charge_UFIDA_ChargePaid_HX with filter values
            // read from ht and converted by the PublicFuction helpers. The ReturnCode reports the
            // outcome.
            ParameterList pl = new ParameterList();
            pl.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ht["PrecinctID"]));
            pl.addParameter("@PaidBeginDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["PaidBeginDate"]));
            pl.addParameter("@PaidEndDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["PaidEndDate"]));
            pl.addParameter("@ChargeType", SqlDbType.Int, 0, PublicFuction.CNullToStr(ht["ChargeType"]));
            pl.addParameter("@ItemClassID", SqlDbType.Int, 0, PublicFuction.CNullToInt(ht["ItemClassID"]));
            pl.addParameter("@SquareType", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ht["SquareType"]));
            pl.addParameter("@PayBankNo", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ht["PayBankNo"]));
            pl.addParameter("@ChargeItemID", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ht["ChargeItemID"]));
            pl.addParameter("@CalcStartDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["CalcStartDate"]));
            pl.addParameter("@CalcEndDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["CalcEndDate"]));

            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            System.Data.DataSet ds = new System.Data.DataSet();

            ReturnCode rc = DataSource.RunProc("Charge_UFIDA_ChargePaid_HX", pl);

            return rc;
        }

        /// <summary>
        /// 根据参数生成凭证
        /// 用于财务报表处理
        /// </summary>
        /// <param name="ht"></param>
        /// <param name="paramString">参数描述</param>
        /// <returns></returns>
        public ReturnCode DoVoucher_HX(Hashtable ht, string paramString)
        {
            // Same call as the overload without paramString, plus @ParamString, which is passed to
            // the same procedure.
            ParameterList pl = new ParameterList();
            pl.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ht["PrecinctID"]));
            pl.addParameter("@PaidBeginDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["PaidBeginDate"]));
            pl.addParameter("@PaidEndDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["PaidEndDate"]));
            pl.addParameter("@ChargeType", SqlDbType.Int, 0, PublicFuction.CNullToStr(ht["ChargeType"]));
            pl.addParameter("@ItemClassID", SqlDbType.Int, 0, PublicFuction.CNullToInt(ht["ItemClassID"]));
            pl.addParameter("@SquareType", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ht["SquareType"]));
            pl.addParameter("@PayBankNo", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ht["PayBankNo"]));
            pl.addParameter("@ChargeItemID", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ht["ChargeItemID"]));
            pl.addParameter("@CalcStartDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["CalcStartDate"]));
            pl.addParameter("@CalcEndDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["CalcEndDate"]));
            pl.addParameter("@ParamString", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(paramString));

            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            System.Data.DataSet ds = new System.Data.DataSet();

            ReturnCode rc = DataSource.RunProc("Charge_UFIDA_ChargePaid_HX", pl);

            return rc;
        }

        public ReturnCode DoVoucherRecognized_HX(Hashtable ht)
        {
            // Recognized generation: passes the precinct, item class, settlement, bank, charge
            // item and CaleMonth filters to Charge_UFIDA_ChargePaidRecognized_HX.
            ParameterList pl = new ParameterList();
            pl.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ht["PrecinctID"]));
            pl.addParameter("@ItemClassID", SqlDbType.Int, 0, PublicFuction.CNullToInt(ht["ItemClassID"]));
            pl.addParameter("@SquareType", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ht["SquareType"]));
            pl.addParameter("@PayBankNo", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ht["PayBankNo"]));
            pl.addParameter("@ChargeItemID", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ht["ChargeItemID"]));
            pl.addParameter("@CaleMonth", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["CaleMonth"]));

            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            System.Data.DataSet ds = new System.Data.DataSet();

            ReturnCode rc = DataSource.RunProc("Charge_UFIDA_ChargePaidRecognized_HX", pl);

            return rc;
        }


        /// <summary>
        /// 根据参数生成凭证
        /// 用于财务报表处理
        /// </summary>
        /// <param name="ht"></param>
        /// <param name="paramString">参数描述</param>
        /// <returns></returns>
        public ReturnCode DoVoucherRecognized_HX(Hashtable ht, string paramString)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ht["PrecinctID"]));
            pl.addParameter("@ItemClassID", SqlDbType.Int, 0, PublicFuction.CNullToInt(ht["ItemClassID"]));
            pl.addParameter("@SquareType", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ht["SquareType"]));
            pl.addParameter("@PayBankNo", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ht["PayBankNo"]));
            pl.addParameter("@ChargeItemID", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ht["ChargeItemID"]));
            pl.addParameter("@CaleMonth", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["CaleMonth"]));

            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            // Here @ParamString is declared with size 8000, while the summary overload passes size
            // 0 for it.
            pl.addParameter("@ParamString", SqlDbType.VarChar, 8000, PublicFuction.CNullToStr(paramString));
            System.Data.DataSet ds = new System.Data.DataSet();

            ReturnCode rc = DataSource.RunProc("Charge_UFIDA_ChargePaidRecognized_HX", pl);

            return rc;
        }


        /// <summary>
        /// 检查生成的凭证,凭证明细中没有成本中心、预算科目的行
        /// </summary>
        public int CheckVoucherDetailCostCode(long voucherID)
        {
            // Returns 1 when at least one detail line of the voucher has a null or empty CostCode
            // or SubjectCode, and 0 otherwise. A voucher with no detail lines gives 0.
            int type = 0;
            ParameterList pl = new ParameterList();
            pl.addParameter("@VoucherID", SqlDbType.BigInt, 0, voucherID);
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.Query("SELECT 1 FROM Wygl_Charge_VoucherDetail_HX  with (nolock) WHERE VoucherID=@VoucherID and (isnull(CostCode,'')='' or isnull(SubjectCode,'')='') "
                           , pl, dt);
            if (dt.Rows.Count > 0)
            {
                type = 1;
            }
            return type;
        }


        /// <summary>
        /// 审核凭证
        /// </summary>
        public ReturnCode CheckVoucher_HX(long voucherID, int type)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@VoucherID", SqlDbType.BigInt, 0, voucherID);

            StringBuilder sb = new StringBuilder();
            // type selects the action: 0 deletes, 1 audits, 2 revokes the audit, and any other
            // value marks the voucher as exported.
            if (type == 0)//删除
            {
                // Besides removing the header and its lines, deletion resets VoucherBatchID to 0
                // on payment, prepayment and deposit rows, freeing them for a later generation
                // run.
                sb.AppendLine("DELETE FROM Wygl_Charge_VoucherBatch_HX WHERE ID = @VoucherID");
                sb.AppendLine("DELETE FROM Wygl_Charge_VoucherDetail_HX WHERE VoucherID = @VoucherID");
                sb.AppendLine("UPDATE dbo.Wygl_Charge_ChargePayment SET VoucherBatchID=0 WHERE VoucherBatchID=@VoucherID");
                sb.AppendLine("UPDATE dbo.Wygl_Charge_PrePaymentDetail SET VoucherBatchID=0 WHERE VoucherBatchID=@VoucherID");
                sb.AppendLine("UPDATE dbo.Wygl_Charge_ChargeDepositDetail SET VoucherBatchID=0 WHERE VoucherBatchID=@VoucherID");
            }
            else if (type == 1)
            {
                // Blank cost-center or subject codes block the audit only for company 129, which
                // gets code -100. For any other company the audit goes ahead.
                if (CheckVoucherDetailCostCode(voucherID) == 1)//检查生成的凭证,凭证明细中没有成本中心、预算科目的行
                {
                    if (SystemCompany.Company.CompanyID == 129)
                    {
                        return new ReturnCode { Code = -100, Summary = "凭证明细中成本中心、预算科目有空行或选择了（停用）标记的收费项目！" };//凭证生成的金蝶中，如果会计科目需要设置对应的辅助账，但没有收费标准设置科目，在Wygl_Charge_VoucherDetail_HX表中有预算科目为空的行，那么该凭证在审核时就会报错
                    }
                }
                //管理系统审核
                pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
                pl.addParameter("@UserName", SqlDbType.VarChar, 100, SystemUsers.UserName);
                // RecordCode is read from System_Users for the current user. The audit then stamps
                // the user ID, that code, the name and the server's current time.
                sb.AppendLine("DECLARE @RecordCode VARCHAR(200)");
                sb.AppendLine("SELECT @RecordCode=RecordCode FROM System_Users WITH(NOLOCK) WHERE UserID=@UserID");
                sb.AppendLine("UPDATE Wygl_Charge_VoucherBatch_HX SET IsCheck=1,CheckUserID=@UserID,CheckUserCode=@RecordCode,CheckUserName=@UserName,CheckDate=GETDATE() WHERE ID = @VoucherID");
            }
            else if (type == 2)//取消审核
            {
                // Revoking clears both the audit stamps and the voucher-user stamps in a single
                // update.
                sb.AppendLine("UPDATE Wygl_Charge_VoucherBatch_HX SET IsCheck=0,CheckUserID=null,CheckUserCode=null,CheckUserName=null,CheckDate=null,VoucherUserID=null,VoucherUserCode=null,VoucherUserName=null,VoucherDate=null WHERE ID = @VoucherID");
            }
            else
            {
                pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
                pl.addParameter("@UserName", SqlDbType.VarChar, 100, SystemUsers.UserName);
                sb.AppendLine("DECLARE @RecordCode VARCHAR(200)");
                sb.AppendLine("SELECT @RecordCode=RecordCode FROM System_Users WITH(NOLOCK) WHERE UserID=@UserID");
                // Sets IsExport and IsEasVoucher to 1 and stamps the voucher user.
                // CancelVoucher_HX(string, int) later sets both flags back to 0.
                sb.AppendLine("UPDATE Wygl_Charge_VoucherBatch_HX SET IsExport=1,IsEasVoucher=1,VoucherUserID=@UserID,VoucherUserCode=@RecordCode,VoucherUserName=@UserName,VoucherDate=GETDATE() WHERE ID = @VoucherID");
            }
            // All statements of the chosen branch go to the server as one batch sharing this
            // parameter list.
            return DataSource.Execute(sb.ToString(), pl);

        }


        /// <summary>
        /// 审核确认表凭证
        /// </summary>
        public ReturnCode CheckVoucherRecognized_HX(long voucherID, int type)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@VoucherID", SqlDbType.BigInt, 0, voucherID);

            StringBuilder sb = new StringBuilder();
            if (type == 0)//删除
            {
                // Deleting a recognized voucher resets RecognizedID to 0 on the summary detail
                // lines that pointed to it, so they can be recognized again.
                sb.AppendLine("DELETE FROM Wygl_Charge_VoucherRecognized_HX WHERE ID = @VoucherID");
                sb.AppendLine("DELETE FROM Wygl_Charge_VoucherRecognizedDetail_HX WHERE VoucherID = @VoucherID");
                sb.AppendLine("UPDATE dbo.Wygl_Charge_VoucherDetail_HX SET RecognizedID=0 WHERE RecognizedID=@VoucherID");
            }
            else if (type == 1)
            {
                //管理系统审核
                pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
                pl.addParameter("@UserName", SqlDbType.VarChar, 100, SystemUsers.UserName);
                // Unlike CheckVoucher_HX, auditing a recognized voucher has no cost-code or
                // company check before the update.
                sb.AppendLine("DECLARE @RecordCode VARCHAR(200)");
                sb.AppendLine("SELECT @RecordCode=RecordCode FROM System_Users WITH(NOLOCK) WHERE UserID=@UserID");
                sb.AppendLine("UPDATE Wygl_Charge_VoucherRecognized_HX SET IsCheck=1,CheckUserID=@UserID,CheckUserCode=@RecordCode,CheckUserName=@UserName,CheckDate=GETDATE() WHERE ID = @VoucherID");
            }
            else if (type == 2)//取消审核
            {
                sb.AppendLine("UPDATE Wygl_Charge_VoucherRecognized_HX SET IsCheck=0,CheckUserID=null,CheckUserCode=null,CheckUserName=null,CheckDate=null,VoucherUserID=null,VoucherUserCode=null,VoucherUserName=null,VoucherDate=null WHERE ID = @VoucherID");
            }
            else
            {
                pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
                pl.addParameter("@UserName", SqlDbType.VarChar, 100, SystemUsers.UserName);
                sb.AppendLine("DECLARE @RecordCode VARCHAR(200)");
                sb.AppendLine("SELECT @RecordCode=RecordCode FROM System_Users WITH(NOLOCK) WHERE UserID=@UserID");
                sb.AppendLine("UPDATE Wygl_Charge_VoucherRecognized_HX SET IsExport=1,IsEasVoucher=1,VoucherUserID=@UserID,VoucherUserCode=@RecordCode,VoucherUserName=@UserName,VoucherDate=GETDATE() WHERE ID = @VoucherID");
            }
            return DataSource.Execute(sb.ToString(), pl);
        }

        /// <summary>
        /// 根据楼盘ID与部门ID查询对应的财务公司编号
        /// </summary>
        /// <param name="houseID"></param>
        /// <param name="departmentID"></param>
        /// <returns></returns>
        public static string GetCompanyCode(long houseID, long departmentID)
        {
            // Calls Wygl_Charge_GetCompanyCode with the house and department and returns the first
            // column of the first row, or "" when no row comes back.
            string result = string.Empty;
            ParameterList pl = new ParameterList();
            pl.addParameter("@HouseID", SqlDbType.BigInt, 0, houseID);
            pl.addParameter("@DepartmentID", SqlDbType.BigInt, 0, departmentID);
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("Wygl_Charge_GetCompanyCode", pl, dt);
            if (dt.Rows.Count > 0)
            {
                result = PublicFuction.CNullToStr(dt.Rows[0][0]);
            }

            return result;
        }

        public static string GetCompanyName(long houseID, long departmentID)
        {
            // Same procedure and parameters as GetCompanyCode(houseID, departmentID), but it reads
            // the second column of the first row.
            string result = string.Empty;
            ParameterList pl = new ParameterList();
            pl.addParameter("@HouseID", SqlDbType.BigInt, 0, houseID);
            pl.addParameter("@DepartmentID", SqlDbType.BigInt, 0, departmentID);
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("Wygl_Charge_GetCompanyCode", pl, dt);
            if (dt.Rows.Count > 0)
            {
                result = PublicFuction.CNullToStr(dt.Rows[0][1]);
            }

            return result;
        }
        /// <summary>
        /// 根据部门ID查询对应的财务公司编号
        /// </summary>
        /// <param name="departmentID"></param>
        /// <returns></returns>
        public static string GetCompanyCode(long departmentID)
        {
            string result = string.Empty;
            ParameterList pl = new ParameterList();
            // This overload passes only @ID to the same procedure, without @HouseID or
            // @DepartmentID.
            pl.addParameter("@ID", SqlDbType.BigInt, 0, departmentID);
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("Wygl_Charge_GetCompanyCode", pl, dt);
            if (dt.Rows.Count > 0)
            {
                result = PublicFuction.CNullToStr(dt.Rows[0][0]);
            }

            return result;
        }

        /// <summary>
        /// 生成财务数据
        /// </summary>
        /// <returns></returns>
        public ResultData PostCWToInterface(int BatchType, string SessionID, long PrecinctID, string VoucherNo, decimal VoucherAmount, string VoucherBatchGuid, string CW_Code, string ChargeItemBusiness, string ClosingDay)
        {
            // Saves a batch through Charge_API_CWInterface_Save, turns its result tables into
            // JSON, posts them to the finance URL and records the reply for each batch. Without
            // the raised MaxJsonLength, large payloads would make Serialize throw.
            JavaScriptSerializer Serializer = new JavaScriptSerializer();
            Serializer.MaxJsonLength = int.MaxValue;

            ResultData rs = new ResultData();

            string postJson = string.Empty;
            string responseStr = string.Empty;
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            pl.addParameter("@VoucherBatchGuid", SqlDbType.VarChar, 50, VoucherBatchGuid);
            pl.addParameter("@SessionID", SqlDbType.VarChar, 50, SessionID);
            pl.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PrecinctID);
            pl.addParameter("@BatchType", SqlDbType.Int, 0, BatchType);
            pl.addParameter("@VoucherNo", SqlDbType.VarChar, 50, VoucherNo);
            pl.addParameter("@VoucherAmount", SqlDbType.Decimal, 50, VoucherAmount);
            pl.addParameter("@CW_Code", SqlDbType.VarChar, 100, CW_Code);
            pl.addParameter("@ChargeItemBusiness", SqlDbType.VarChar, 100, ChargeItemBusiness);
            DataSet ds = new DataSet();
            // Table 0 is read as the main rows and table 1 as the detail rows. With fewer tables,
            // postJson stays empty but the post below is still attempted.
            ReturnCode rc = DataSource.RunProc("Charge_API_CWInterface_Save", pl, ds);
            if (ds.Tables.Count > 1)
            {
                #region 生成JSON数据
                // BatchType ranges choose the payload and the endpoint together: 3 to 9 use
                // CWInterFaceMain and addRecBillInfo, 2 or below use CWInterFaceMain2 and
                // addGatherBillInfo, and 10 or more use CWInterFaceMain3 and createSubmitBill.
                // These ranges must stay aligned with the URL choice below.
                if (BatchType > 2 && BatchType < 10)//应收调整单
                {
                    List<CWInterFaceMain> list = new List<CWInterFaceMain>();
                    DataTable dtMain = ds.Tables[0];
                    DataTable dtDetail = ds.Tables[1];
                    CWInterFaceMain cwMain = new CWInterFaceMain();
                    // This branch uses only the first main row, and every detail row is placed
                    // under it.
                    cwMain.receiveid = PublicFuction.CNullToStr(dtMain.Rows[0]["VoucherNo"]);
                    cwMain.org_code = PublicFuction.CNullToStr(dtMain.Rows[0]["Org_Code"]);
                    cwMain.dept_code = PublicFuction.CNullToStr(dtMain.Rows[0]["Dep_Code"]);
                    // billdate comes from ClosingDay, not from the stored voucher date, and it
                    // includes a time part.
                    cwMain.billdate = PublicFuction.CNullToDate(ClosingDay).ToString("yyyy-MM-dd HH:mm:ss");
                    cwMain.creator = PublicFuction.CNullToStr(dtMain.Rows[0]["VoucherUserAccount"]);
                    cwMain.allpaymny = PublicFuction.CNullToStr(dtMain.Rows[0]["VoucherAmount"]);
                    cwMain.billcount = PublicFuction.CNullToStr(dtMain.Rows[0]["BillCount"]);
                    cwMain.batchmny = PublicFuction.CNullToStr(dtMain.Rows[0]["VoucherBatchAmount"]);
                    cwMain.batchsno = PublicFuction.CNullToStr(dtMain.Rows[0]["VoucherBatchGuid"]);
                    cwMain.servicetype = PublicFuction.CNullToStr(dtMain.Rows[0]["ServiceType"]);
                    cwMain.raetype = PublicFuction.CNullToStr(dtMain.Rows[0]["VoucherType"]);
                    cwMain.business = PublicFuction.CNullToStr(dtMain.Rows[0]["ChargeItemBusiness"]);
                    cwMain.dbid = PublicFuction.CNullToInt(dtMain.Rows[0]["DBID"]).ToString();
                    cwMain.def42 = PublicFuction.CNullToInt(dtMain.Rows[0]["IsDz"]).ToString();
                    List<CWInterFaceDetail> detailList = new List<CWInterFaceDetail>();
                    for (int i = 0; i < dtDetail.Rows.Count; i++)
                    {
                        CWInterFaceDetail cwDetail = new CWInterFaceDetail();
                        DataRow dr = dtDetail.Rows[i];
                        cwDetail.customertype = PublicFuction.CNullToStr(dr["CustomerType"]);
                        cwDetail.project = PublicFuction.CNullToStr(dr["ChargeItemCode"]);
                        cwDetail.bankaccount = PublicFuction.CNullToStr(dr["BankAccount"]);
                        cwDetail.settlementmethod = PublicFuction.CNullToStr(dr["SquareTypeCode"]);
                        cwDetail.customer = PublicFuction.CNullToStr(dr["CustomerCode"]);
                        cwDetail.invoiceno = PublicFuction.CNullToStr(dr["BillNum"]);
                        cwDetail.raetype = PublicFuction.CNullToStr(dr["VoucherType"]);
                        cwDetail.firstquarter = PublicFuction.CNullToStr(dr["FirstQuarter"]);
                        cwDetail.secondquarter = PublicFuction.CNullToStr(dr["SecondQuarter"]);
                        cwDetail.thirdquarter = PublicFuction.CNullToStr(dr["ThirdQuarter"]);
                        cwDetail.fourthquarter = PublicFuction.CNullToStr(dr["FourthQuarter"]);
                        cwDetail.taxmny = PublicFuction.CNullToStr(dr["TotalAmount"]);
                        // The tax rate is sent as an integer string, and paymentdate below is
                        // formatted as a date without time.
                        cwDetail.taxrate = PublicFuction.CNullToInt(dr["TaxRate"]).ToString();
                        cwDetail.taxcount = PublicFuction.CNullToStr(dr["TaxAmount"]);
                        cwDetail.pamount = PublicFuction.CNullToStr(dr["BeforeYearAmount"]);
                        cwDetail.aamount = PublicFuction.CNullToStr(dr["AfterAmount"]);
                        cwDetail.remark = PublicFuction.CNullToStr(dr["Remark"]);
                        cwDetail.paymentno = PublicFuction.CNullToStr(dr["PayBillNo"]);
                        cwDetail.othermoney = PublicFuction.CNullToStr(dr["NotTaxAmount"]);
                        cwDetail.paymentdate = PublicFuction.CNullToDate(dr["PaymentDate"]).ToString("yyyy-MM-dd");
                        cwDetail.yajinleixing = PublicFuction.CNullToStr(dr["DepositType"]);
                        cwDetail.def54 = PublicFuction.CNullToStr(dr["BillPDFUrl"]);
                        cwDetail.def55 = PublicFuction.CNullToStr(dr["BillTypeName"]);
                        cwDetail.def57 = PublicFuction.CNullToStr(dr["Fpqqlsh"]);
                        cwDetail.def58 = PublicFuction.CNullToStr(dr["BillTaxNo"]);
                        cwDetail.def59 = PublicFuction.CNullToStr(dr["BillIdentity"]);
                        detailList.Add(cwDetail);
                    }
                    cwMain.receivdetail = detailList;
                    list.Add(cwMain);
                    postJson = Serializer.Serialize(list).Replace("\\u003e", ">");
                }
                else if (BatchType <= 2)//应收发票
                {
                    List<CWInterFaceMain2> list = new List<CWInterFaceMain2>();
                    DataTable dtMain = ds.Tables[0];
                    DataTable dtDetail = ds.Tables[1];
                    CWInterFaceMain2 cwMain = new CWInterFaceMain2();
                    cwMain.receiptid = PublicFuction.CNullToStr(dtMain.Rows[0]["VoucherNo"]);
                    cwMain.org_code = PublicFuction.CNullToStr(dtMain.Rows[0]["Org_Code"]);
                    cwMain.dept_code = PublicFuction.CNullToStr(dtMain.Rows[0]["Dep_Code"]);
                    cwMain.billdate = PublicFuction.CNullToDate(ClosingDay).ToString("yyyy-MM-dd HH:mm:ss");
                    cwMain.creator = PublicFuction.CNullToStr(dtMain.Rows[0]["VoucherUserAccount"]);
                    cwMain.allpaymny = PublicFuction.CNullToStr(dtMain.Rows[0]["VoucherAmount"]);
                    cwMain.billcount = PublicFuction.CNullToStr(dtMain.Rows[0]["BillCount"]);
                    cwMain.batchmny = PublicFuction.CNullToStr(dtMain.Rows[0]["VoucherBatchAmount"]);
                    cwMain.batchsno = PublicFuction.CNullToStr(dtMain.Rows[0]["VoucherBatchGuid"]);
                    cwMain.servicetype = PublicFuction.CNullToStr(dtMain.Rows[0]["ServiceType"]);
                    cwMain.raetype = PublicFuction.CNullToStr(dtMain.Rows[0]["VoucherType"]);
                    cwMain.dbid = PublicFuction.CNullToInt(dtMain.Rows[0]["DBID"]).ToString();
                    cwMain.business = PublicFuction.CNullToStr(dtMain.Rows[0]["ChargeItemBusiness"]);
                    cwMain.def42 = PublicFuction.CNullToInt(dtMain.Rows[0]["IsDz"]).ToString();
                    List<CWInterFaceDetail> detailList = new List<CWInterFaceDetail>();
                    for (int i = 0; i < dtDetail.Rows.Count; i++)
                    {
                        CWInterFaceDetail cwDetail = new CWInterFaceDetail();
                        DataRow dr = dtDetail.Rows[i];
                        cwDetail.customertype = PublicFuction.CNullToStr(dr["CustomerType"]);
                        cwDetail.project = PublicFuction.CNullToStr(dr["ChargeItemCode"]);
                        cwDetail.bankaccount = PublicFuction.CNullToStr(dr["BankAccount"]);
                        cwDetail.settlementmethod = PublicFuction.CNullToStr(dr["SquareTypeCode"]);
                        cwDetail.customer = PublicFuction.CNullToStr(dr["CustomerCode"]);
                        cwDetail.invoiceno = PublicFuction.CNullToStr(dr["BillNum"]);
                        cwDetail.raetype = PublicFuction.CNullToStr(dr["VoucherType"]);
                        cwDetail.firstquarter = PublicFuction.CNullToStr(dr["FirstQuarter"]);
                        cwDetail.secondquarter = PublicFuction.CNullToStr(dr["SecondQuarter"]);
                        cwDetail.thirdquarter = PublicFuction.CNullToStr(dr["ThirdQuarter"]);
                        cwDetail.fourthquarter = PublicFuction.CNullToStr(dr["FourthQuarter"]);
                        cwDetail.taxmny = PublicFuction.CNullToStr(dr["TotalAmount"]);
                        cwDetail.taxrate = PublicFuction.CNullToInt(dr["TaxRate"]).ToString();
                        cwDetail.taxcount = PublicFuction.CNullToStr(dr["TaxAmount"]);
                        cwDetail.pamount = PublicFuction.CNullToStr(dr["BeforeYearAmount"]);
                        cwDetail.aamount = PublicFuction.CNullToStr(dr["AfterAmount"]);
                        cwDetail.remark = PublicFuction.CNullToStr(dr["Remark"]);
                        cwDetail.paymentno = PublicFuction.CNullToStr(dr["PayBillNo"]);
                        cwDetail.othermoney = PublicFuction.CNullToStr(dr["NotTaxAmount"]);
                        cwDetail.paymentdate = PublicFuction.CNullToDate(dr["PaymentDate"]).ToString("yyyy-MM-dd");
                        // The receipt payload always sends an empty deposit type, whatever the
                        // DepositType column holds.
                        cwDetail.yajinleixing = "";
                        cwDetail.def54 = PublicFuction.CNullToStr(dr["BillPDFUrl"]);
                        cwDetail.def55 = PublicFuction.CNullToStr(dr["BillTypeName"]);
                        cwDetail.def57 = PublicFuction.CNullToStr(dr["Fpqqlsh"]);
                        cwDetail.def58 = PublicFuction.CNullToStr(dr["BillTaxNo"]);
                        cwDetail.def59 = PublicFuction.CNullToStr(dr["BillIdentity"]);
                        detailList.Add(cwDetail);
                    }
                    cwMain.receiptdetail = detailList;
                    list.Add(cwMain);
                    postJson = Serializer.Serialize(list).Replace("\\u003e", ">");
                }
                else
                {
                    List<CWInterFaceMain3> list = new List<CWInterFaceMain3>();
                    DataTable dtMain = ds.Tables[0];
                    DataTable dtDetail = ds.Tables[1];
                    // Builds one CWInterFaceMain3 per main row, each paired with the detail rows
                    // that share its VoucherBatchGuid. Every one uses the VoucherNo argument as
                    // receiveid.
                    for (int i = 0; i < dtMain.Rows.Count; i++)
                    {
                        CWInterFaceMain3 cwMain = new CWInterFaceMain3();
                        List<CWInterFaceDetail3> detailList = new List<CWInterFaceDetail3>();

                        cwMain.receiveid = VoucherNo;
                        cwMain.org_code = PublicFuction.CNullToStr(dtMain.Rows[i]["Org_Code"]);
                        cwMain.dept_code = PublicFuction.CNullToStr(dtMain.Rows[i]["Dep_Code"]);
                        cwMain.billdate = PublicFuction.CNullToDate(ClosingDay).ToString("yyyy-MM-dd HH:mm:ss");
                        cwMain.creator = PublicFuction.CNullToStr(dtMain.Rows[i]["VoucherUserAccount"]);
                        cwMain.billcount = PublicFuction.CNullToStr(dtMain.Rows[i]["BillCount"]);
                        cwMain.psndoc = PublicFuction.CNullToStr(dtMain.Rows[i]["VoucherUserAccount"]);
                        cwMain.batchsno = PublicFuction.CNullToStr(dtMain.Rows[i]["VoucherBatchGuid"]);
                        cwMain.dbid = PublicFuction.CNullToInt(dtMain.Rows[i]["DBID"]).ToString();
                        cwMain.business = PublicFuction.CNullToStr(dtMain.Rows[i]["ChargeItemBusiness"]);
                        cwMain.batchmny = PublicFuction.CNullToStr(dtMain.Rows[i]["VoucherBatchAmount"]);
                        // zyx18 reads IsDz from main row 0 for every main row, not from the row
                        // being built.
                        cwMain.zyx18 = PublicFuction.CNullToInt(dtMain.Rows[0]["IsDz"]).ToString();
                        for (int j = 0; j < dtDetail.Rows.Count; j++)
                        {
                            DataRow dr = dtDetail.Rows[j];
                            // Nested scan: each main row checks every detail row, so the work
                            // grows with the product of the two row counts.
                            if (PublicFuction.CNullToStr(dtMain.Rows[i]["VoucherBatchGuid"]) == PublicFuction.CNullToStr(dr["VoucherBatchGuid"]))
                            {
                                CWInterFaceDetail3 cwDetail = new CWInterFaceDetail3();
                                // These header fields are overwritten by each matching detail row,
                                // so the last match decides tradeobject, bankaccount and customer.
                                // With no match they stay unset.
                                cwMain.tradeobject = PublicFuction.CNullToStr(dr["CustomerType"]);
                                cwMain.bankaccount = PublicFuction.CNullToStr(dr["BankAccount"]);
                                cwMain.customer = PublicFuction.CNullToStr(dr["CustomerCode"]);
                                cwDetail.invoiceno = PublicFuction.CNullToStr(dr["BillNum"]);
                                cwDetail.taxmny = PublicFuction.CNullToStr(dr["TotalAmount"]);
                                cwDetail.taxrate = PublicFuction.CNullToInt(dr["TaxRate"]).ToString();
                                cwDetail.taxcount = PublicFuction.CNullToStr(dr["TaxAmount"]);
                                cwDetail.firstquarter = PublicFuction.CNullToStr(dr["FirstQuarter"]);
                                cwDetail.secondquarter = PublicFuction.CNullToStr(dr["SecondQuarter"]);
                                cwDetail.thirdquarter = PublicFuction.CNullToStr(dr["ThirdQuarter"]);
                                cwDetail.fourthquarter = PublicFuction.CNullToStr(dr["FourthQuarter"]);
                                cwDetail.pamount = PublicFuction.CNullToStr(dr["BeforeYearAmount"]);
                                cwDetail.aamount = PublicFuction.CNullToStr(dr["AfterAmount"]);
                                cwDetail.othermoney = PublicFuction.CNullToStr(dr["NotTaxAmount"]);
                                cwDetail.remark = PublicFuction.CNullToStr(dr["Remark"]);
                                cwDetail.szxmid = PublicFuction.CNullToStr(dr["ChargeItemCode"]);
                                cwDetail.defitem39 = PublicFuction.CNullToStr(dr["BillPDFUrl"]);
                                cwDetail.defitem40 = PublicFuction.CNullToStr(dr["BillTypeName"]);
                                cwDetail.defitem41 = PublicFuction.CNullToStr(dr["Fpqqlsh"]);
                                cwDetail.def58 = PublicFuction.CNullToStr(dr["BillTaxNo"]);
                                cwDetail.def59 = PublicFuction.CNullToStr(dr["BillIdentity"]);
                                detailList.Add(cwDetail);
                            }
                        }
                        cwMain.receivdetail = detailList;
                        list.Add(cwMain);
                    }
                    postJson = Serializer.Serialize(list).Replace("\\u003e", ">");
                }
                #endregion
            }
            DBAccessPageUrl dbUrl = new DBAccessPageUrl();
            string connStr1 = dbUrl.GetMainServer();
            SqlConnection conn = new SqlConnection(connStr1);
            SystemParamValue spv = new SystemParamValue();
            // The URL is read after the payload is built. An empty URL means nothing is posted and
            // responseStr stays "".
            string URL = spv.getParamValue(conn, "30320002", "1").ToString();

            try
            {
                if (!string.IsNullOrEmpty(URL))
                {
                    if (BatchType > 2 && BatchType < 10)
                    {
                        URL = URL + "/addRecBillInfo";
                    }
                    else if (BatchType <= 2)
                    {
                        URL = URL + "/addGatherBillInfo";
                    }
                    else
                    {
                        URL = URL + "/createSubmitBill";
                    }
                    // The full request JSON goes to both the operation log and the database log
                    // before it is posted.
                    new SystemOperationLog().add("推送财务数据到财务接口请求数据:" + postJson);
                    dbLog.LogMessage("推送财务数据到财务接口请求数据:" + postJson);
                    responseStr = DoHttpPost.DoPost(postJson, URL);
                }
                if (PublicFuction.CNullToStr(responseStr) != "")
                {
                    rs = Newtonsoft.Json.JsonConvert.DeserializeObject<ResultData>(responseStr);
                    // Success needs result "0" and at least one success entry. Each entry's pk is
                    // then stored as ReceiveID for its batchno in both the main and the detail
                    // table.
                    if (PublicFuction.CNullToStr(rs.result).Equals("0") && rs.success.Count > 0)
                    {
                        for (int i = 0; i < rs.success.Count; i++)
                        {
                            UpdateReceivePK(rs.success[i].batchno, rs.success[i].pk);
                        }
                        new SystemOperationLog().add("推送财务数据到财务接口成功,postUrl:" + postJson);
                        new SystemOperationLog().add("推送财务数据到财务接口成功,responseStr:" + responseStr);
                        dbLog.LogMessage("推送财务数据到财务接口成功,postUrl:" + postJson);
                        dbLog.LogMessage("推送财务数据到财务接口成功,responseStr:" + responseStr);
                    }
                    else
                    {
                        // Any other parsed reply marks each failed batch's ReceiveID as "error"
                        // and clears its VoucherBatchGuid on payment, prepayment and deposit rows,
                        // so those rows can be batched again.
                        for (int i = 0; i < rs.fail.Count; i++)
                        {
                            UpdateReceivePK(rs.fail[i].batchno, "error");
                            DeleteVoucherBatchGuid(rs.fail[i].batchno);
                        }
                        new SystemOperationLog().add("推送财务数据到财务接口失败,postUrl:" + postJson);
                        new SystemOperationLog().add("推送财务数据到财务接口失败,responseStr:" + responseStr);
                        dbLog.LogMessage("推送财务数据到财务接口失败,postUrl:" + postJson);
                        dbLog.LogMessage("推送财务数据到财务接口失败,responseStr:" + responseStr);
                    }
                }
                else
                {
                    // With no reply, including the case of an empty URL, every batch under
                    // VoucherNo is marked "error" and its source rows are released.
                    UpdateReceivePK(VoucherNo);
                    DeleteVoucherNo(VoucherNo);
                    new SystemOperationLog().add("推送财务数据到财务接口失败,postUrl:" + postJson);
                    new SystemOperationLog().add("推送财务数据到财务接口失败,responseStr:" + responseStr);
                    dbLog.LogMessage("推送财务数据到财务接口失败,postUrl:" + postJson);
                    dbLog.LogMessage("推送财务数据到财务接口失败,responseStr:" + responseStr);
                }
            }
            catch (Exception)
            {
                // On an exception, the batches under VoucherNo are marked "error" and the URL is
                // logged. A new exception is then thrown whose message is the reply text, which
                // may be empty; the original exception is not attached.
                UpdateReceivePK(VoucherNo);
                new SystemOperationLog().add("推送财务数据到财务接口失败,postUrl:" + URL);
                new SystemOperationLog().add("推送财务数据到财务接口失败,responseStr:" + responseStr);
                dbLog.LogMessage("推送财务数据到财务接口失败,postUrl:" + URL);
                dbLog.LogMessage("推送财务数据到财务接口失败,responseStr:" + responseStr);
                throw new Exception(responseStr);
            }

            return rs;
        }
        private string GuidTo16String()
        {
            long i = 1;
            foreach (byte b in Guid.NewGuid().ToByteArray())
                i *= ((int)b + 1);
            return string.Format("{0:x}", i - DateTime.Now.Ticks);
        }

        /// <summary>
        /// Three-argument form, used by the resend overload. Besides the key, it writes VoucherNo
        /// onto the main rows of the batch, so those rows carry the number that was sent.
        /// </summary>
        public void UpdateReceivePK(string voucherBatchGuid, string receivePK, string VoucherNo)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@receivePK", SqlDbType.VarChar, 0, receivePK);
            pl.addParameter("@VoucherNo", SqlDbType.VarChar, 0, VoucherNo);
            pl.addParameter("@voucherBatchGuid", SqlDbType.VarChar, 0, voucherBatchGuid);
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("UPDATE dbo.Wygl_Charge_CW_Interface_Main SET ReceiveID=@receivePK,VoucherNo=@VoucherNo WHERE VoucherBatchGuid=@voucherBatchGuid");
            sb.AppendLine("UPDATE dbo.Wygl_Charge_CW_Interface_Detail SET ReceiveID=@receivePK WHERE VoucherBatchGuid=@voucherBatchGuid");
            DataSource.Execute(sb.ToString(), pl);
        }
        /// <summary>
        /// Stores the remote key, or "error", for one batch GUID in both the main and the detail
        /// interface table.
        /// </summary>
        public void UpdateReceivePK(string voucherBatchGuid, string receivePK)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@receivePK", SqlDbType.VarChar, 0, receivePK);
            pl.addParameter("@voucherBatchGuid", SqlDbType.VarChar, 0, voucherBatchGuid);
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("UPDATE dbo.Wygl_Charge_CW_Interface_Main SET ReceiveID=@receivePK WHERE VoucherBatchGuid=@voucherBatchGuid");
            sb.AppendLine("UPDATE dbo.Wygl_Charge_CW_Interface_Detail SET ReceiveID=@receivePK WHERE VoucherBatchGuid=@voucherBatchGuid");
            DataSource.Execute(sb.ToString(), pl);
        }
        /// <summary>
        /// Marks every main row with this VoucherNo, and the detail rows of those batches, with
        /// 'error'.
        /// </summary>
        public void UpdateReceivePK(string VoucherNo)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@VoucherNo", SqlDbType.VarChar, 0, VoucherNo);
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("UPDATE dbo.Wygl_Charge_CW_Interface_Main SET ReceiveID='error' WHERE VoucherNo=@VoucherNo");
            sb.AppendLine("UPDATE dbo.Wygl_Charge_CW_Interface_Detail SET ReceiveID='error' WHERE VoucherBatchGuid in (select VoucherBatchGuid from Wygl_Charge_CW_Interface_Main WHERE VoucherNo=@VoucherNo)");
            DataSource.Execute(sb.ToString(), pl);
        }
        /// <summary>
        /// Clears one batch GUID from the payment, prepayment and deposit tables, so those rows
        /// count as unbatched again.
        /// </summary>
        public void DeleteVoucherBatchGuid(string voucherBatchGuid)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@voucherBatchGuid", SqlDbType.VarChar, 0, voucherBatchGuid);
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("UPDATE dbo.Wygl_Charge_ChargePayment SET VoucherBatchGuid='' WHERE VoucherBatchGuid=@voucherBatchGuid");
            sb.AppendLine("UPDATE dbo.Wygl_Charge_PrePaymentDetail SET VoucherBatchGuid='' WHERE VoucherBatchGuid=@voucherBatchGuid");
            sb.AppendLine("UPDATE dbo.Wygl_Charge_ChargeDepositDetail SET VoucherBatchGuid='' WHERE VoucherBatchGuid=@voucherBatchGuid");
            DataSource.Execute(sb.ToString(), pl);
        }
        /// <summary>
        /// Same release for every batch listed under VoucherNo in the main interface table. It
        /// depends on those main rows still existing, because the GUIDs are read from them.
        /// </summary>
        public void DeleteVoucherNo(string VoucherNo)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@VoucherNo", SqlDbType.VarChar, 0, VoucherNo);
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("UPDATE dbo.Wygl_Charge_ChargePayment SET VoucherBatchGuid='' WHERE VoucherBatchGuid in (select VoucherBatchGuid from Wygl_Charge_CW_Interface_Main WHERE VoucherNo=@VoucherNo)");
            sb.AppendLine("UPDATE dbo.Wygl_Charge_PrePaymentDetail SET VoucherBatchGuid='' WHERE VoucherBatchGuid in (select VoucherBatchGuid from Wygl_Charge_CW_Interface_Main WHERE VoucherNo=@VoucherNo)");
            sb.AppendLine("UPDATE dbo.Wygl_Charge_ChargeDepositDetail SET VoucherBatchGuid='' WHERE VoucherBatchGuid in (select VoucherBatchGuid from Wygl_Charge_CW_Interface_Main WHERE VoucherNo=@VoucherNo)");
            DataSource.Execute(sb.ToString(), pl);
        }

        public decimal GetVoucherAmount(string SessionID)
        {
            // Returns the first cell of the procedure's result for the current user and session,
            // or 0 when no row comes back.
            decimal voucherAmount = 0;

            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            pl.addParameter("@SessionID", SqlDbType.VarChar, 50, SessionID);

            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("Charge_API_CWInterface_VoucherAmount", pl, dt);
            if (dt.Rows.Count > 0)
            {
                voucherAmount = PublicFuction.CNullToDec(dt.Rows[0][0]);
            }
            return voucherAmount;
        }

        /// <summary>
        /// 解析U8C接口返回的json串：status为success时result为1，并从data中第index张单据的表头(parentvo)取单据编号(djbh)；
        /// 否则result为0，返回错误信息
        /// </summary>
        /// <param name="json">接口返回</param>
        /// <param name="billKind">1:单据</param>
        /// <param name="index">data中单据的序号</param>
        public string GetU8CJsonValue(string json, int billKind, int index, out string result, out string BillNo)
        {
            // result "0" and an empty BillNo are preset, so every early return leaves both out
            // values defined.
            result = "0";
            BillNo = "";
            RetU8Json ret = Newtonsoft.Json.JsonConvert.DeserializeObject<RetU8Json>(json);
            if (ret == null) return "";
            if (PublicFuction.CNullToStr(ret.status) != "success") return PublicFuction.CNullToStr(ret.errormsg);
            result = "1";
            // data is a JSON string that holds an array. It is parsed only when non-empty, and
            // JArray.Parse throws if the text is not an array.
            Newtonsoft.Json.Linq.JArray bills = string.IsNullOrEmpty(ret.data) ? null : Newtonsoft.Json.Linq.JArray.Parse(ret.data);
            if (billKind == 1 && bills != null && bills.Count > index)
            {
                // ?[ gives null when parentvo is missing. Example: data
                // [{"parentvo":{"djbh":"B1"}}] with index 0 gives BillNo "B1"; with index 1,
                // BillNo stays "".
                BillNo = PublicFuction.CNullToStr(bills[index]["parentvo"]?["djbh"]);
            }
            return "";
        }

        /// <summary>
        /// NC接口作废账单
        /// </summary>
        /// <returns></returns>
        public ResultData DelGatherBill(string pk_bill, int VoucherType)
        {
            // Voids a bill remotely. The endpoint is chosen by the same VoucherType ranges as the
            // push methods, with pk_bill in the query string and an empty body. Only the outcome
            // is logged, and the method returns the parsed reply, or an empty ResultData when
            // there is no URL or reply.
            ResultData rs = new ResultData();

            string responseStr = string.Empty;
            DBAccessPageUrl dbUrl = new DBAccessPageUrl();
            string connStr1 = dbUrl.GetMainServer();
            SqlConnection conn = new SqlConnection(connStr1);
            SystemParamValue spv = new SystemParamValue();
            string URL = spv.getParamValue(conn, "30320002", "1").ToString();
            if (!string.IsNullOrEmpty(URL))
            {
                if (VoucherType > 2 && VoucherType < 10)
                {
                    URL = URL + "/delRecBill?pk_bill=" + pk_bill;
                }
                else if (VoucherType <= 2)
                {
                    URL = URL + "/delGatherBill?pk_bill=" + pk_bill;
                }
                else
                {
                    URL = URL + "/delSubmitBill?pk_bill=" + pk_bill;
                }

                responseStr = DoHttpPost.DoPost("", URL);
            }

            if (PublicFuction.CNullToStr(responseStr) != "")
            {
                try
                {
                    rs = Newtonsoft.Json.JsonConvert.DeserializeObject<ResultData>(responseStr);
                    // A reply counts as success only with result "0" and a non-empty success list.
                    // In either case nothing in the database is changed here.
                    if (PublicFuction.CNullToStr(rs.result).Equals("0") && rs.success != null)
                    {
                        if (rs.success.Count > 0)
                        {
                            dbLog.LogMessage("推送财务数据到财务接口成功,postUrl:" + URL);
                            dbLog.LogMessage("推送财务数据到财务接口成功,responseStr:" + responseStr);
                        }
                        else
                        {
                            dbLog.LogMessage("推送财务数据到财务接口失败,postUrl:" + URL);
                            dbLog.LogMessage("推送财务数据到财务接口失败,responseStr:" + responseStr);
                        }
                    }
                    else
                    {
                        dbLog.LogMessage("推送财务数据到财务接口失败,postUrl:" + URL);
                        dbLog.LogMessage("推送财务数据到财务接口失败,responseStr:" + responseStr);
                    }
                }
                catch (Exception)
                {
                    dbLog.LogMessage("推送财务数据到财务接口失败,postUrl:" + URL);
                    dbLog.LogMessage("推送财务数据到财务接口失败,responseStr:" + responseStr);
                    // A reply that cannot be parsed is rethrown as an exception whose message is
                    // the raw reply.
                    throw new Exception(responseStr);
                }
            }

            return rs;
        }

        public int CreateCWToInterface(int BatchType, string SessionID, long PrecinctID, string VoucherNo, decimal VoucherAmount, string VoucherBatchGuid, string CW_Code, string ChargeItemBusiness)
        {
            // Runs the same save procedure as PostCWToInterface, but with @Flag 1, and returns the
            // first cell of the second table as an int. It returns 0 when fewer than two tables
            // come back or when anything throws; errors are only logged.
            int type = 0;

            try
            {
                ResultData rs = new ResultData();
                string postJson = string.Empty;
                string responseStr = string.Empty;
                ParameterList pl = new ParameterList();
                pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
                pl.addParameter("@VoucherBatchGuid", SqlDbType.VarChar, 50, VoucherBatchGuid);
                pl.addParameter("@SessionID", SqlDbType.VarChar, 50, SessionID);
                pl.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PrecinctID);
                pl.addParameter("@BatchType", SqlDbType.Int, 0, BatchType);
                pl.addParameter("@VoucherNo", SqlDbType.VarChar, 50, VoucherNo);
                pl.addParameter("@VoucherAmount", SqlDbType.Decimal, 50, VoucherAmount);
                pl.addParameter("@CW_Code", SqlDbType.VarChar, 100, CW_Code);
                pl.addParameter("@ChargeItemBusiness", SqlDbType.VarChar, 100, ChargeItemBusiness);
                pl.addParameter("@Flag", SqlDbType.Int, 0, 1);//是否测试数据(0正式)
                DataSet ds = new DataSet();
                ReturnCode rc = DataSource.RunProc("Charge_API_CWInterface_Save", pl, ds);
                if (ds.Tables.Count > 1)
                {
                    type = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
                }
            }
            catch (Exception ex)
            {
                dbLog.LogMessage("生成NC财务数据失败:" + ex.Message);
            }

            return type;
        }


        /// <summary>
        /// 尾差处理
        /// </summary>
        /// <param name="VoucherNo"></param>
        /// <returns></returns>
        public int UpdateCWTax(string VoucherNo)
        {
            // Runs the tax tail-difference procedure for VoucherNo. type is never changed, so the
            // return value is always 0, and failures show only in the log.
            int type = 0;

            try
            {
                ResultData rs = new ResultData();
                string postJson = string.Empty;
                string responseStr = string.Empty;
                ParameterList pl = new ParameterList();
                pl.addParameter("@VoucherNo", SqlDbType.VarChar, 100, VoucherNo);
                pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
                DataSet ds = new DataSet();
                ReturnCode rc = DataSource.RunProc("Charge_API_CWInterface_UpdateTax", pl, ds);

            }
            catch (Exception ex)
            {
                dbLog.LogMessage("处理票据税额尾差处理数据失败:" + ex.Message);
            }

            return type;
        }
        /// <summary>
        /// 获取主表信息
        /// </summary>
        public System.Data.DataTable GetCWToInterfaceMain(string ID)
        {
            // Returns the main interface row for ID, with the column names that the resend
            // overload of PostCWToInterface reads.
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt(ID));
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("   SELECT  VoucherNo,VoucherAmount,VoucherBatchGuid,VoucherBatchAmount,ReceiveID,BillCount,Org_Code,Org_Name,Dep_Code,Dept_Name,VoucherDate, ");
            // ServiceType 1 and 2 become text labels and other values become ''. DBID comes from
            // System_Configs.DBPartitionID, with 1 used when it is null.
            strSql.AppendLine("   CASE when ServiceType=1 THEN '包干制' WHEN  ServiceType=2 THEN '酬金制' ELSE '' END AS ServiceType,VoucherUserID,VoucherUserAccount,VoucherUserName,VoucherType,(select isnull(DBPartitionID,1) from System_Configs) AS DBID,ChargeItemBusiness ");
            strSql.AppendLine("  ,IsDz FROM  Wygl_Charge_CW_Interface_Main  with (nolock)  WHERE ID=@ID  ");
            DataTable dt = new DataTable();
            DataSource.Query(strSql.ToString(), pl, dt);
            return dt;
        }
        /// <summary>
        /// 获取明细表信息
        /// </summary>
        public System.Data.DataTable GetCWToInterfaceDetail(string ID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt(ID));
            StringBuilder strSql = new StringBuilder();
            // Detail rows are found through the main row's VoucherBatchGuid, so an ID with no main
            // row gives an empty table.
            strSql.AppendLine(" SELECT * FROM Wygl_Charge_CW_Interface_Detail with (nolock) WHERE VoucherBatchGuid=(SELECT  VoucherBatchGuid from Wygl_Charge_CW_Interface_Main WHERE ID=@ID)");
            DataTable dt = new DataTable();
            DataSource.Query(strSql.ToString(), pl, dt);
            return dt;
        }

        /// <summary>
        /// 生成财务数据
        /// </summary>
        /// <returns></returns>
        public ResultData PostCWToInterface(DataTable dtMain, DataTable dtDetail, string VoucherNo, string ClosingDay)
        {
            // Resend overload: builds the same payload shapes from tables laid out like those
            // returned by GetCWToInterfaceMain and GetCWToInterfaceDetail. BatchType comes from
            // the main row's VoucherType. An empty dtMain returns a fresh ResultData without
            // posting anything.
            ResultData rs = new ResultData();

            string responseStr = string.Empty;
            string postJson = string.Empty;
            JavaScriptSerializer
       Serializer = new JavaScriptSerializer();
            Serializer.MaxJsonLength = int.MaxValue;
            if (dtMain.Rows.Count > 0)
            {
                int BatchType = PublicFuction.CNullToInt(dtMain.Rows[0]["VoucherType"]);
                string VoucherBatchGuid = PublicFuction.CNullToStr(dtMain.Rows[0]["VoucherBatchGuid"]);

                #region 生成JSON数据
                if (BatchType > 2 && BatchType < 10)//应收调整单
                {
                    List<CWInterFaceMain> list = new List<CWInterFaceMain>();
                    CWInterFaceMain cwMain = new CWInterFaceMain();
                    cwMain.receiveid = VoucherNo;
                    cwMain.org_code = PublicFuction.CNullToStr(dtMain.Rows[0]["Org_Code"]);
                    cwMain.dept_code = PublicFuction.CNullToStr(dtMain.Rows[0]["Dep_Code"]);
                    cwMain.billdate = PublicFuction.CNullToDate(ClosingDay).ToString("yyyy-MM-dd HH:mm:ss");
                    cwMain.creator = PublicFuction.CNullToStr(dtMain.Rows[0]["VoucherUserAccount"]);
                    cwMain.allpaymny = PublicFuction.CNullToStr(dtMain.Rows[0]["VoucherAmount"]);
                    cwMain.billcount = PublicFuction.CNullToStr(dtMain.Rows[0]["BillCount"]);
                    cwMain.batchmny = PublicFuction.CNullToStr(dtMain.Rows[0]["VoucherBatchAmount"]);
                    cwMain.batchsno = PublicFuction.CNullToStr(dtMain.Rows[0]["VoucherBatchGuid"]);
                    cwMain.servicetype = PublicFuction.CNullToStr(dtMain.Rows[0]["ServiceType"]);
                    cwMain.raetype = PublicFuction.CNullToStr(dtMain.Rows[0]["VoucherType"]);
                    cwMain.dbid = PublicFuction.CNullToInt(dtMain.Rows[0]["DBID"]).ToString();
                    cwMain.business = PublicFuction.CNullToStr(dtMain.Rows[0]["ChargeItemBusiness"]);
                    cwMain.def42 = PublicFuction.CNullToInt(dtMain.Rows[0]["IsDz"]).ToString();
                    List<CWInterFaceDetail> detailList = new List<CWInterFaceDetail>();
                    for (int i = 0; i < dtDetail.Rows.Count; i++)
                    {
                        CWInterFaceDetail cwDetail = new CWInterFaceDetail();
                        DataRow dr = dtDetail.Rows[i];
                        cwDetail.customertype = PublicFuction.CNullToStr(dr["CustomerType"]);
                        cwDetail.project = PublicFuction.CNullToStr(dr["ChargeItemCode"]);
                        cwDetail.bankaccount = PublicFuction.CNullToStr(dr["BankAccount"]);
                        cwDetail.settlementmethod = PublicFuction.CNullToStr(dr["SquareTypeCode"]);
                        cwDetail.customer = PublicFuction.CNullToStr(dr["CustomerCode"]);
                        cwDetail.invoiceno = PublicFuction.CNullToStr(dr["BillNum"]);
                        cwDetail.raetype = PublicFuction.CNullToStr(dr["VoucherType"]);
                        // Amounts are rounded to 2 decimals with Math.Round's default
                        // round-to-even rule, so 10.125 becomes 10.12 and 10.135 becomes 10.14.
                        // TaxAmount and NotTaxAmount are sent unrounded.
                        cwDetail.firstquarter = PublicFuction.CNullToStr(Math.Round(PublicFuction.CNullToDec(dr["FirstQuarter"]), 2));
                        cwDetail.secondquarter = PublicFuction.CNullToStr(Math.Round(PublicFuction.CNullToDec(dr["SecondQuarter"]), 2));
                        cwDetail.thirdquarter = PublicFuction.CNullToStr(Math.Round(PublicFuction.CNullToDec(dr["ThirdQuarter"]), 2));
                        cwDetail.fourthquarter = PublicFuction.CNullToStr(Math.Round(PublicFuction.CNullToDec(dr["FourthQuarter"]), 2));
                        cwDetail.taxmny = PublicFuction.CNullToStr(Math.Round(PublicFuction.CNullToDec(dr["TotalAmount"]), 2));
                        cwDetail.taxrate = PublicFuction.CNullToInt(dr["TaxRate"]).ToString();
                        cwDetail.taxcount = PublicFuction.CNullToStr(dr["TaxAmount"]);
                        cwDetail.pamount = PublicFuction.CNullToStr(Math.Round(PublicFuction.CNullToDec(dr["BeforeYearAmount"]), 2));
                        cwDetail.aamount = PublicFuction.CNullToStr(Math.Round(PublicFuction.CNullToDec(dr["AfterAmount"]), 2));
                        cwDetail.remark = PublicFuction.CNullToStr(dr["Remark"]);
                        cwDetail.paymentno = PublicFuction.CNullToStr(dr["PayBillNo"]);
                        cwDetail.othermoney = PublicFuction.CNullToStr(dr["NotTaxAmount"]);
                        cwDetail.paymentdate = PublicFuction.CNullToDate(dr["PaymentDate"]).ToString("yyyy-MM-dd");
                        cwDetail.yajinleixing = PublicFuction.CNullToStr(dr["DepositType"]);
                        cwDetail.def54 = PublicFuction.CNullToStr(dr["BillPDFUrl"]);
                        cwDetail.def55 = PublicFuction.CNullToStr(dr["BillTypeName"]);
                        cwDetail.def57 = PublicFuction.CNullToStr(dr["Fpqqlsh"]);
                        cwDetail.def58 = PublicFuction.CNullToStr(dr["BillTaxNo"]);
                        cwDetail.def59 = PublicFuction.CNullToStr(dr["BillIdentity"]);
                        detailList.Add(cwDetail);
                    }
                    cwMain.receivdetail = detailList;
                    list.Add(cwMain);
                    postJson = Serializer.Serialize(list).Replace("\\u003e", ">");
                }
                else if (BatchType <= 2)//应收发票
                {
                    List<CWInterFaceMain2> list = new List<CWInterFaceMain2>();
                    CWInterFaceMain2 cwMain = new CWInterFaceMain2();
                    cwMain.receiptid = VoucherNo;
                    cwMain.org_code = PublicFuction.CNullToStr(dtMain.Rows[0]["Org_Code"]);
                    cwMain.dept_code = PublicFuction.CNullToStr(dtMain.Rows[0]["Dep_Code"]);
                    cwMain.billdate = PublicFuction.CNullToDate(ClosingDay).ToString("yyyy-MM-dd HH:mm:ss");
                    cwMain.creator = PublicFuction.CNullToStr(dtMain.Rows[0]["VoucherUserAccount"]);
                    // The receipt branch also rounds the header totals, allpaymny and batchmny, to
                    // 2 decimals.
                    cwMain.allpaymny = PublicFuction.CNullToStr(Math.Round(PublicFuction.CNullToDec(dtMain.Rows[0]["VoucherAmount"]), 2));
                    cwMain.billcount = PublicFuction.CNullToStr(dtMain.Rows[0]["BillCount"]);
                    cwMain.batchmny = PublicFuction.CNullToStr(Math.Round(PublicFuction.CNullToDec(dtMain.Rows[0]["VoucherBatchAmount"]), 2));
                    cwMain.batchsno = PublicFuction.CNullToStr(dtMain.Rows[0]["VoucherBatchGuid"]);
                    cwMain.servicetype = PublicFuction.CNullToStr(dtMain.Rows[0]["ServiceType"]);
                    cwMain.raetype = PublicFuction.CNullToStr(dtMain.Rows[0]["VoucherType"]);
                    cwMain.dbid = PublicFuction.CNullToInt(dtMain.Rows[0]["DBID"]).ToString();
                    cwMain.business = PublicFuction.CNullToStr(dtMain.Rows[0]["ChargeItemBusiness"]);
                    cwMain.def42 = PublicFuction.CNullToInt(dtMain.Rows[0]["IsDz"]).ToString();
                    List<CWInterFaceDetail> detailList = new List<CWInterFaceDetail>();
                    for (int i = 0; i < dtDetail.Rows.Count; i++)
                    {
                        CWInterFaceDetail cwDetail = new CWInterFaceDetail();
                        DataRow dr = dtDetail.Rows[i];
                        cwDetail.customertype = PublicFuction.CNullToStr(dr["CustomerType"]);
                        cwDetail.project = PublicFuction.CNullToStr(dr["ChargeItemCode"]);
                        cwDetail.bankaccount = PublicFuction.CNullToStr(dr["BankAccount"]);
                        cwDetail.settlementmethod = PublicFuction.CNullToStr(dr["SquareTypeCode"]);
                        cwDetail.customer = PublicFuction.CNullToStr(dr["CustomerCode"]);
                        cwDetail.invoiceno = PublicFuction.CNullToStr(dr["BillNum"]);
                        cwDetail.raetype = PublicFuction.CNullToStr(dr["VoucherType"]);
                        cwDetail.firstquarter = PublicFuction.CNullToStr(Math.Round(PublicFuction.CNullToDec(dr["FirstQuarter"]), 2));
                        cwDetail.secondquarter = PublicFuction.CNullToStr(Math.Round(PublicFuction.CNullToDec(dr["SecondQuarter"]), 2));
                        cwDetail.thirdquarter = PublicFuction.CNullToStr(Math.Round(PublicFuction.CNullToDec(dr["ThirdQuarter"]), 2));
                        cwDetail.fourthquarter = PublicFuction.CNullToStr(Math.Round(PublicFuction.CNullToDec(dr["FourthQuarter"]), 2));
                        cwDetail.taxmny = PublicFuction.CNullToStr(Math.Round(PublicFuction.CNullToDec(dr["TotalAmount"]), 2));
                        cwDetail.taxrate = PublicFuction.CNullToInt(dr["TaxRate"]).ToString();
                        cwDetail.taxcount = PublicFuction.CNullToStr(dr["TaxAmount"]);
                        cwDetail.pamount = PublicFuction.CNullToStr(Math.Round(PublicFuction.CNullToDec(dr["BeforeYearAmount"]), 2));
                        cwDetail.aamount = PublicFuction.CNullToStr(Math.Round(PublicFuction.CNullToDec(dr["AfterAmount"]), 2));
                        cwDetail.remark = PublicFuction.CNullToStr(dr["Remark"]);
                        cwDetail.paymentno = PublicFuction.CNullToStr(dr["PayBillNo"]);
                        cwDetail.othermoney = PublicFuction.CNullToStr(dr["NotTaxAmount"]);
                        cwDetail.paymentdate = PublicFuction.CNullToDate(dr["PaymentDate"]).ToString("yyyy-MM-dd");
                        cwDetail.yajinleixing = "";
                        cwDetail.def54 = PublicFuction.CNullToStr(dr["BillPDFUrl"]);
                        cwDetail.def55 = PublicFuction.CNullToStr(dr["BillTypeName"]);
                        cwDetail.def57 = PublicFuction.CNullToStr(dr["Fpqqlsh"]);
                        cwDetail.def58 = PublicFuction.CNullToStr(dr["BillTaxNo"]);
                        cwDetail.def59 = PublicFuction.CNullToStr(dr["BillIdentity"]);
                        detailList.Add(cwDetail);
                    }
                    cwMain.receiptdetail = detailList;
                    list.Add(cwMain);
                    postJson = Serializer.Serialize(list).Replace("\\u003e", ">");
                }
                else
                {
                    List<CWInterFaceMain3> list = new List<CWInterFaceMain3>();
                    for (int i = 0; i < dtMain.Rows.Count; i++)
                    {
                        CWInterFaceMain3 cwMain = new CWInterFaceMain3();
                        List<CWInterFaceDetail3> detailList = new List<CWInterFaceDetail3>();

                        cwMain.receiveid = VoucherNo;
                        cwMain.org_code = PublicFuction.CNullToStr(dtMain.Rows[i]["Org_Code"]);
                        cwMain.dept_code = PublicFuction.CNullToStr(dtMain.Rows[i]["Dep_Code"]);
                        cwMain.billdate = PublicFuction.CNullToDate(ClosingDay).ToString("yyyy-MM-dd HH:mm:ss");
                        cwMain.creator = PublicFuction.CNullToStr(dtMain.Rows[i]["VoucherUserAccount"]);
                        cwMain.billcount = PublicFuction.CNullToStr(dtMain.Rows[i]["BillCount"]);
                        cwMain.psndoc = PublicFuction.CNullToStr(dtMain.Rows[i]["VoucherUserAccount"]);
                        cwMain.batchsno = PublicFuction.CNullToStr(dtMain.Rows[i]["VoucherBatchGuid"]);
                        cwMain.dbid = PublicFuction.CNullToInt(dtMain.Rows[i]["DBID"]).ToString();
                        cwMain.business = PublicFuction.CNullToStr(dtMain.Rows[i]["ChargeItemBusiness"]);
                        cwMain.batchmny = PublicFuction.CNullToStr(dtMain.Rows[i]["VoucherBatchAmount"]);
                        cwMain.zyx18 = PublicFuction.CNullToInt(dtMain.Rows[0]["IsDz"]).ToString();
                        for (int j = 0; j < dtDetail.Rows.Count; j++)
                        {
                            DataRow dr = dtDetail.Rows[j];
                            if (PublicFuction.CNullToStr(dtMain.Rows[i]["VoucherBatchGuid"]) == PublicFuction.CNullToStr(dr["VoucherBatchGuid"]))
                            {
                                CWInterFaceDetail3 cwDetail = new CWInterFaceDetail3();
                                cwMain.tradeobject = PublicFuction.CNullToStr(dr["CustomerType"]);
                                cwMain.bankaccount = PublicFuction.CNullToStr(dr["BankAccount"]);
                                cwMain.customer = PublicFuction.CNullToStr(dr["CustomerCode"]);
                                cwDetail.invoiceno = PublicFuction.CNullToStr(dr["BillNum"]);
                                // The submit branch sends amounts unrounded, as the first overload
                                // does.
                                cwDetail.taxmny = PublicFuction.CNullToStr(dr["TotalAmount"]);
                                cwDetail.taxrate = PublicFuction.CNullToInt(dr["TaxRate"]).ToString();
                                cwDetail.taxcount = PublicFuction.CNullToStr(dr["TaxAmount"]);
                                cwDetail.firstquarter = PublicFuction.CNullToStr(dr["FirstQuarter"]);
                                cwDetail.secondquarter = PublicFuction.CNullToStr(dr["SecondQuarter"]);
                                cwDetail.thirdquarter = PublicFuction.CNullToStr(dr["ThirdQuarter"]);
                                cwDetail.fourthquarter = PublicFuction.CNullToStr(dr["FourthQuarter"]);
                                cwDetail.pamount = PublicFuction.CNullToStr(dr["BeforeYearAmount"]);
                                cwDetail.aamount = PublicFuction.CNullToStr(dr["AfterAmount"]);
                                cwDetail.othermoney = PublicFuction.CNullToStr(dr["NotTaxAmount"]);
                                cwDetail.remark = PublicFuction.CNullToStr(dr["Remark"]);
                                cwDetail.szxmid = PublicFuction.CNullToStr(dr["ChargeItemCode"]);
                                cwDetail.defitem39 = PublicFuction.CNullToStr(dr["BillPDFUrl"]);
                                cwDetail.defitem40 = PublicFuction.CNullToStr(dr["BillTypeName"]);
                                cwDetail.defitem41 = PublicFuction.CNullToStr(dr["Fpqqlsh"]);
                                cwDetail.def58 = PublicFuction.CNullToStr(dr["BillTaxNo"]);
                                cwDetail.def59 = PublicFuction.CNullToStr(dr["BillIdentity"]);
                                detailList.Add(cwDetail);
                            }
                        }
                        cwMain.receivdetail = detailList;
                        list.Add(cwMain);
                    }
                    postJson = Serializer.Serialize(list).Replace("\\u003e", ">");
                }
                #endregion
                DBAccessPageUrl dbUrl = new DBAccessPageUrl();
                string connStr1 = dbUrl.GetMainServer();
                SqlConnection conn = new SqlConnection(connStr1);
                SystemParamValue spv = new SystemParamValue();
                string URL = spv.getParamValue(conn, "30320002", "1").ToString();
                if (!string.IsNullOrEmpty(URL))
                {
                    if (BatchType > 2 && BatchType < 10)
                    {
                        URL = URL + "/addRecBillInfo";
                    }
                    else if (BatchType <= 2)
                    {
                        URL = URL + "/addGatherBillInfo";
                    }
                    else if (BatchType >= 10)
                    {
                        URL = URL + "/createSubmitBill";
                    }
                    dbLog.LogMessage("推送财务数据到财务接口请求数据:" + postJson);
                    new SystemOperationLog().add("推送财务数据到财务接口请求数据:" + postJson);
                    responseStr = DoHttpPost.DoPost(postJson, URL);
                }
                // When no URL is set or no reply arrives, rs stays a fresh ResultData and nothing
                // is logged or marked.
                if (PublicFuction.CNullToStr(responseStr) != "")
                {
                    rs = Newtonsoft.Json.JsonConvert.DeserializeObject<ResultData>(responseStr);
                    if (PublicFuction.CNullToStr(rs.result).Equals("0") && rs.success.Count > 0)
                    {
                        for (int i = 0; i < rs.success.Count; i++)
                        {
                            // On success, the pk is stored and VoucherNo is written onto the main
                            // rows. A failure reply here is only logged: no batch is marked
                            // "error" and no source row is released.
                            UpdateReceivePK(rs.success[i].batchno, rs.success[i].pk, VoucherNo);
                        }
                        new SystemOperationLog().add("推送财务数据到财务接口成功,postUrl:" + postJson);
                        new SystemOperationLog().add("推送财务数据到财务接口成功,responseStr:" + responseStr);
                        dbLog.LogMessage("推送财务数据到财务接口成功,postUrl:" + postJson);
                        dbLog.LogMessage("推送财务数据到财务接口成功,responseStr:" + responseStr);
                    }
                    else
                    {
                        new SystemOperationLog().add("推送财务数据到财务接口失败,postUrl:" + postJson);
                        new SystemOperationLog().add("推送财务数据到财务接口失败,responseStr:" + responseStr);
                        dbLog.LogMessage("推送财务数据到财务接口失败,postUrl:" + postJson);
                        dbLog.LogMessage("推送财务数据到财务接口失败,responseStr:" + responseStr);
                    }
                }
            }
            return rs;
        }

        public string EASLogin()
        {
            // Reads the user, password, solution and data-center names from items 2 to 5 of system
            // parameter 30320004. It logs in through the proxy with the fixed arguments "12" and 1
            // and returns the session ID as text.
            string sessionId = "";

            #region EAS登录
            SystemParamValue paramvalue = new SystemParamValue();
            EASLoginRequest eas = new EASLoginRequest();
            eas.userName = PublicFuction.CNullToStr(paramvalue.getParamValue("30320004", "2"));
            eas.password = PublicFuction.CNullToStr(paramvalue.getParamValue("30320004", "3"));
            eas.slnName = PublicFuction.CNullToStr(paramvalue.getParamValue("30320004", "4"));
            eas.dcName = PublicFuction.CNullToStr(paramvalue.getParamValue("30320004", "5"));
            eas.language = "12";
            eas.dbType = "1";
            WyglClass.EASLogin.WSContext easwsc = new WyglClass.EASLogin.WSContext();
            easwsc.userName = PublicFuction.CNullToStr(paramvalue.getParamValue("30320004", "2"));
            easwsc.password = PublicFuction.CNullToStr(paramvalue.getParamValue("30320004", "3"));
            easwsc.slnName = PublicFuction.CNullToStr(paramvalue.getParamValue("30320004", "4"));
            easwsc.dcName = PublicFuction.CNullToStr(paramvalue.getParamValue("30320004", "5"));
            EASLoginProxyService easls = new EASLoginProxyService();
            WyglClass.EASLogin.WSContext loginResult = easls.login(easwsc.userName, easwsc.password, easwsc.slnName, easwsc.dcName, "12", 1);
            sessionId = PublicFuction.CNullToStr(loginResult.sessionId);
            #endregion
            return sessionId;
        }
        public string CancelVoucher_HX(string sourceBillId,string Sourcefunc)
        {
            // Deletes the remote bill by its source ID and, on success, resets the matching local
            // voucher's export flags. It returns a message string rather than a code, including
            // the remote error message on failure.
            string rs = "删除失败:";
            string sessionId = EASLogin();
            if (PublicFuction.CNullToStr(sessionId) == "")
            {
                rs = "金蝶删除单据接口登录失败";
            }
            else
            {
                SystemParamValue spv = new SystemParamValue();
                DeleteBySourceIdRequest sb = new DeleteBySourceIdRequest();
                sb.sourceBillId = sourceBillId;
                sb.sourceFunc = Sourcefunc;
                // The source system is fixed at "208", and Sourcefunc is passed through unchanged.
                sb.sourceSys = "208";


                WyglClass.WSserviceForBACS.WSserviceForBACSSrvProxyService wss = new WSserviceForBACSSrvProxyService();

                string result = string.Empty;
                string json = string.Empty;
                json = Newtonsoft.Json.JsonConvert.SerializeObject(sb);
                dbLog.LogMessage("金蝶删除单据接口请求:" + json);
                // The request JSON and the reply are both logged around the proxy call.
                result = wss.deleteBySourceId(json);
                dbLog.LogMessage("金蝶删除单据接口返回:" + result);

                DeleteBySourceIdResponse sbRes = Newtonsoft.Json.JsonConvert.DeserializeObject<DeleteBySourceIdResponse>(result);
                if (sbRes.success)
                {
                    rs = "删除成功";
                    // "2081" resets the summary batch table (type 0) and "2082" the recognized
                    // table (type 1). The int argument selects the ReturnCode overload, whose
                    // result is not checked. Any other Sourcefunc changes nothing locally.
                    if(Sourcefunc=="2081")
                    {
                        CancelVoucher_HX(sourceBillId, 0);
                    }
                    if (Sourcefunc == "2082")
                    {
                        CancelVoucher_HX(sourceBillId, 1);
                    } 
                }
                else
                {
                    rs += PublicFuction.CNullToStr(sbRes.message);
                }
            }
            return rs;
        }
        /// <summary>
        /// 取消审核
        /// </summary>
        public ReturnCode CancelVoucher_HX(string  voucherID, int type)
        {

            // Clears IsExport and IsEasVoucher so the voucher can be exported again. The
            // voucher-user fields are stamped with the current user and time rather than cleared.
            // type 1 targets the recognized table and any other value the summary table.
            ParameterList pl = new ParameterList();
            pl.addParameter("@VoucherID", SqlDbType.BigInt, 0, voucherID);
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            pl.addParameter("@UserName", SqlDbType.VarChar, 100, SystemUsers.UserName);
            StringBuilder sb = new StringBuilder();
            if (type == 1)
            {//确认
                sb.AppendLine("DECLARE @RecordCode VARCHAR(200)");
                sb.AppendLine("SELECT @RecordCode=RecordCode FROM System_Users WITH(NOLOCK) WHERE UserID=@UserID");
                sb.AppendLine("UPDATE Wygl_Charge_VoucherRecognized_HX SET IsExport=0,IsEasVoucher=0,VoucherUserID=@UserID,VoucherUserCode=@RecordCode,VoucherUserName=@UserName,VoucherDate=GETDATE() WHERE ID = @VoucherID");
            }
            else
            {//汇总
                sb.AppendLine("DECLARE @RecordCode VARCHAR(200)");
                sb.AppendLine("SELECT @RecordCode=RecordCode FROM System_Users WITH(NOLOCK) WHERE UserID=@UserID");
                sb.AppendLine("UPDATE Wygl_Charge_VoucherBatch_HX SET IsExport=0,IsEasVoucher=0,VoucherUserID=@UserID,VoucherUserCode=@RecordCode,VoucherUserName=@UserName,VoucherDate=GETDATE() WHERE ID = @VoucherID");
            }
            return DataSource.Execute(sb.ToString(), pl);
        }
        #endregion

    }
}
