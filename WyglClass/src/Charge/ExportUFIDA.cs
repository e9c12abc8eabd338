/*
 * Writes the session's VoucherData rows to an XML voucher file in ufinterface layout, one page of
 * rows per Export call. Settings come from the session's VoucherSetData table, keyed by
 * AttributeScope and AttributeKey, and from Wygl_Charge_UfinterfaceForPrecinct. Layout "1", the
 * default, writes one voucher whose body starts with debit entries from
 * Wygl_Charge_UfidaExportHelp, followed by one credit entry per row; layout "2" writes a two-entry
 * voucher per row. Between calls, the open XmlTextWriter and the running entry number live in
 * session under FileHandler and EnterOrder until the last row closes the file.
 */
namespace WyglClass.Charge
{
    using BelleRia;
    using BelleRia.Base;
    using System;
    using System.Data;
    using System.Text;
    using System.Web.SessionState;
    using System.Xml;

    public class ExportUFIDA
    {
        /// <summary>
        /// Holds VoucherData, VoucherSetData and, between pages, FileHandler and EnterOrder; every
        /// Export call for one file must use the same session.
        /// </summary>
        private HttpSessionState Session;
        /// <summary>
        /// Precinct whose receiver, sender and company settings are looked up; a non-numeric value
        /// makes those lookups return an empty string.
        /// </summary>
        private string PrecinctID = string.Empty;

        public ExportUFIDA(HttpSessionState Session, string PrecinctID)
        {
            this.Session = Session;
            this.PrecinctID = PrecinctID;
        }

        /// <summary>
        /// Returns the first matching setting's value, or an empty string when none matches.
        /// AttributeScope goes into the filter unquoted, so it must be numeric text such as "5",
        /// while AttributeKey is quoted. VoucherSetData must be present in the session.
        /// </summary>
        public string GetAttributeValue(string AttributeScope, string AttributeKey)
        {
            string ReturnValue = string.Empty;
            DataTable dt = Session["VoucherSetData"] as DataTable;
            DataRow[] rows = dt.Select("AttributeScope = " + AttributeScope + " and AttributeKey = '" + AttributeKey + "'");
            if (rows.Length > 0)
            {
                ReturnValue = rows[0]["AttributeValue"].ToString();
            }
            return ReturnValue;
        }

        /// <summary>
        /// Loads the fixed debit lines together with the auxiliary setting of each line's debit
        /// subject, exposed as DebitAuxiliary; a negative ReturnCode is rethrown as an exception.
        /// </summary>
        private DataTable GetDebitItems()
        {
            string strSql = "select a.*, b.Auxiliary DebitAuxiliary\r\nfrom Wygl_Charge_UfidaExportHelp a with (nolock) \r\nleft join Wygl_Charge_UfidaSubject b  with (nolock) on b.SubjectCode = a.DebitCode";
            DataTable dataTable = new DataTable();
            ReturnCode ret = DataSource.Query(strSql, null, dataTable);
            if (ret.Code < 0)
            {
                throw new Exception(ret.Summary);
            }
            return dataTable;
        }

        /// <summary>
        /// Writes rows with indexes from (DoneIndex-1)*PerSize through DoneIndex*PerSize-1,
        /// stopping early at the end of the table; PerSize "50" with DoneIndex "3" covers rows 100
        /// to 149. DoneIndex is 1-based and pages must arrive in order from 1, because only row 0
        /// creates the file and only the last row closes it. Nothing is written when VoucherData is
        /// not in the session.
        /// </summary>
        public void Export(string PerSize, string DoneIndex, string FileFullName)
        {
            DataTable dt = Session["VoucherData"] as DataTable;
            if (dt != null)
            {
                XmlTextWriter xtw = null;
                // The layout comes from scope -1 "vouchermulti"; an empty setting means layout
                // "1".
                string mp_Type = GetAttributeValue("-1", "vouchermulti");
                if (mp_Type.Length == 0)
                {
                    mp_Type = "1";
                }
                // PerSize and DoneIndex go through int.Parse, so non-numeric text throws.
                int i = (int.Parse(DoneIndex) - 1) * int.Parse(PerSize);
                while (i < (int.Parse(DoneIndex) * int.Parse(PerSize)))
                {
                    if (!(i < dt.Rows.Count))
                    {
                        break;
                    }
                    // Row 0 creates the file and parks the writer in session for later pages; an
                    // mp_Type other than "1" or "2" leaves the writer null.
                    if (i == 0)
                    {
                        if (mp_Type.Equals("1"))
                        {
                            xtw = this.CreateFile(FileFullName);
                        }
                        else if (mp_Type.Equals("2"))
                        {
                            xtw = this.CreateFile2(FileFullName);
                        }
                        Session["FileHandler"] = xtw;
                    }
                    // Later pages start with xtw null and reuse the writer stored by the first
                    // page.
                    if ((i > 0) && (xtw == null))
                    {
                        xtw = Session["FileHandler"] as XmlTextWriter;
                    }
                    if (mp_Type.Equals("1"))
                    {
                        this.WriteFile(xtw, dt.Rows[i]);
                    }
                    else if (mp_Type.Equals("2"))
                    {
                        this.WriteFile2(xtw, dt.Rows[i]);
                    }
                    // The last row closes the writer and clears both session keys so another
                    // export can start; a run that never reaches the last row leaves the file
                    // open.
                    if (i == (dt.Rows.Count - 1))
                    {
                        if (mp_Type.Equals("1"))
                        {
                            this.CloseFile(xtw);
                        }
                        else if (mp_Type.Equals("2"))
                        {
                            this.CloseFile2(xtw);
                        }
                        Session.Remove("FileHandler");
                        Session.Remove("EnterOrder");
                    }
                    i++;
                }
            }
        }

        /// <summary>
        /// Picks the precinct's own setting and falls back to the precinct-0 default. Rows sort by
        /// PrecinctID descending so the specific row comes first, and an empty specific value is
        /// replaced by the second row. Precinct 12 with an empty "company" and a default of "A"
        /// yields "A"; a non-numeric PrecinctID returns an empty string.
        /// </summary>
        private string GetSetInfoForPrecinct(string PrecinctID, string Key)
        {
            string ReturnValue = "";
            long precinct;
            if (!long.TryParse(PrecinctID, out precinct))
            {
                return ReturnValue;
            }
            string strSql = "select AttributeValue from Wygl_Charge_UfinterfaceForPrecinct with (nolock) \r\nwhere AttributeKey = '" + Key + "' and (PrecinctID = " + precinct + " or PrecinctID = 0)\r\n" + "order by PrecinctID desc";
            DataTable dataTable = new DataTable();
            DataSource.Query(strSql, null, dataTable);
            if (dataTable.Rows.Count > 0)
            {
                ReturnValue = dataTable.Rows[0][0].ToString();
                if ((ReturnValue.Length == 0) && (dataTable.Rows.Count > 1))
                {
                    ReturnValue = dataTable.Rows[1][0].ToString();
                }
            }
            return ReturnValue;
        }

        /// <summary>
        /// Allocates a per-day voucher number. It reads today's counter from
        /// Wygl_Charge_UfidaExportRecord, adds 1 (or starts at 1), and writes it back by update or
        /// insert. It returns yyyyMMdd followed by the counter zero-padded to four digits, so the
        /// third call on a day gives "yyyyMMdd0003". Every call consumes a number, so layout "2"
        /// uses one per row.
        /// </summary>
        private string GetVoucherId()
        {
            bool Exist = false;
            string VoucherId = "1";
            string Today = System.DateTime.Today.ToString("yyyyMMdd");
            string strSql = "select DateOrder from Wygl_Charge_UfidaExportRecord with (nolock) " + " where ExportDate = '" + Today + "'";
            DataTable dataTable = new DataTable();
            DataSource.Query(strSql, null, dataTable);
            if (dataTable.Rows.Count > 0)
            {
                Exist = true;
                VoucherId = (int.Parse(dataTable.Rows[0][0].ToString()) + 1).ToString();
            }
            if (Exist)
            {
                strSql = "update Wygl_Charge_UfidaExportRecord set DateOrder = " + VoucherId + " where ExportDate = '" + Today + "'";
            }
            else
            {
                strSql = "insert into Wygl_Charge_UfidaExportRecord (ExportDate, DateOrder) values ('" + Today + "', " + VoucherId + ")";
            }
            DataSource.Execute(strSql, null);
            // Pads only up to four digits; a counter above 9999 keeps all of its digits.
            while (VoucherId.Length < 4)
            {
                VoucherId = "0" + VoucherId;
            }
            return (Today + VoucherId);
        }

        /// <summary>
        /// Opens the file with the encoding named by scope-0 "encoding" and writes the ufinterface
        /// root, with each scope-1 setting as an attribute. receiver and sender take the precinct
        /// settings instead of their scope-1 values. The root stays open until CloseFile or
        /// CloseFile2.
        /// </summary>
        public XmlTextWriter WriteFile_ufinterface(string FileFullName)
        {
            string encoding = this.GetAttributeValue("0", "encoding");
            XmlTextWriter tw = new XmlTextWriter(FileFullName, Encoding.GetEncoding(encoding));
            tw.Formatting = Formatting.Indented;
            tw.WriteStartDocument();
            tw.WriteStartElement("ufinterface");
            DataTable dt = Session["VoucherSetData"] as DataTable;
            DataRow[] rows = dt.Select("AttributeScope = 1");
            foreach (DataRow dr in rows)
            {
                string key = dr["AttributeKey"].ToString();
                string value = dr["AttributeValue"].ToString();
                if (key.Equals("receiver") || key.Equals("sender"))
                {
                    tw.WriteAttributeString(key, this.GetSetInfoForPrecinct(this.PrecinctID, key));
                }
                else
                {
                    tw.WriteAttributeString(key, value);
                }
            }
            return tw;
        }

        /// <summary>
        /// Opens a voucher element with a freshly allocated id and leaves it open for the head and
        /// body.
        /// </summary>
        public XmlTextWriter WriteFile_voucher(XmlTextWriter tw)
        {
            tw.WriteStartElement("voucher");
            tw.WriteAttributeString("id", this.GetVoucherId());
            return tw;
        }

        /// <summary>
        /// Writes a complete voucher_head from the precinct's company, the scope-3 settings and
        /// today's date; voucher_id and attachment_number are fixed at "0".
        /// </summary>
        public XmlTextWriter WriteFile_voucher_head(XmlTextWriter tw)
        {
            tw.WriteStartElement("voucher_head");
            tw.WriteElementString("company", this.GetSetInfoForPrecinct(this.PrecinctID, "company"));
            tw.WriteElementString("voucher_type", this.GetAttributeValue("3", "voucher_type"));
            string FiscalYear = string.Empty;
            string AccountingPeriod = string.Empty;
            // The year is the first four characters and the period is the two month characters of
            // today's yyyy-MM-dd text.
            FiscalYear = System.DateTime.Today.ToString("yyyy-MM-dd").Substring(0, 4);
            AccountingPeriod = System.DateTime.Today.ToString("yyyy-MM-dd").Substring(5, 2);
            tw.WriteElementString("fiscal_year", FiscalYear);
            tw.WriteElementString("accounting_period", AccountingPeriod);
            tw.WriteElementString("voucher_id", "0");
            tw.WriteElementString("attachment_number", "0");
            tw.WriteElementString("date", System.DateTime.Today.ToString("yyyy-MM-dd"));
            tw.WriteElementString("enter", "");
            tw.WriteElementString("cashier", "");
            tw.WriteElementString("signature", "N");
            tw.WriteElementString("checker", "");
            tw.WriteElementString("posting_date", "");
            tw.WriteElementString("posting_person", "");
            tw.WriteElementString("voucher_making_system", this.GetAttributeValue("3", "voucher_making_system"));
            tw.WriteElementString("memo1", "");
            tw.WriteElementString("memo2", "");
            tw.WriteElementString("reserve1", "");
            tw.WriteElementString("reserve2", "");
            tw.WriteEndElement();
            return tw;
        }

        /// <summary>
        /// Adds auxiliary_accounting to a credit entry only when scope-5 "isauxiliary" is "1" and
        /// the row's CreditAuxiliary text contains at least one of the three bracketed tags. Each
        /// tag present adds one item; when none matches, the wrapper element is omitted.
        /// </summary>
        public XmlTextWriter WriteFile_auxiliary_accounting(XmlTextWriter tw, DataRow row)
        {
            string isauxiliary = this.GetAttributeValue("5", "isauxiliary");
            if (isauxiliary.Equals("1"))
            {
                string Auxiliary = row["CreditAuxiliary"].ToString();
                if (((Auxiliary.IndexOf("[客户辅助核算]") != -1) || (Auxiliary.IndexOf("[项目管理档案]") != -1)) || (Auxiliary.IndexOf("[部门档案]") != -1))
                {
                    tw.WriteStartElement("auxiliary_accounting");
                    if (Auxiliary.IndexOf("[客户辅助核算]") != -1)
                    {
                        tw.WriteStartElement("item");
                        tw.WriteAttributeString("name", "客户辅助核算");
                        string value = string.Empty;
                        string customerauxiliary = this.GetAttributeValue("5", "customerauxiliary");
                        if (customerauxiliary.IndexOf("[CustomerName]") != -1)
                        {
                            string customer = row["CustomerName"].ToString();
                            value = value + customer;
                        }
                        // The house part keeps the last two '-'-separated segments of HelpInput
                        // and drops one leading "0". "A-01-0203" becomes "01-0203" and then
                        // "1-0203"; with fewer than two segments the house part is empty.
                        if (customerauxiliary.IndexOf("[HouseInfo]") != -1)
                        {
                            string[] helpinput;
                            int i;
                            string house = row["HelpInput"].ToString();
                            string house2 = string.Empty;
                            if (house.Length > 0)
                            {
                                helpinput = house.Split(new char[] { '-' });
                                if (helpinput.Length >= 2)
                                {
                                    i = helpinput.Length - 2;
                                    while (i < helpinput.Length)
                                    {
                                        house2 = house2 + helpinput[i] + "-";
                                        i++;
                                    }
                                }
                                if (house2.Length > 0)
                                {
                                    house2 = house2.Substring(0, house2.Length - 1);
                                }
                                if (house2.StartsWith("0"))
                                {
                                    house2 = house2.Substring(1, house2.Length - 1);
                                }
                            }
                            value = value + house2;
                        }
                        // Customer name and house part are concatenated with no separator between
                        // them.
                        tw.WriteString(value);
                        tw.WriteEndElement();
                    }
                    if (Auxiliary.IndexOf("[项目管理档案]") != -1)
                    {
                        string project = row["PrecinctName"].ToString();
                        tw.WriteStartElement("item");
                        tw.WriteAttributeString("name", "项目管理档案");
                        tw.WriteString(project);
                        tw.WriteEndElement();
                    }
                    if (Auxiliary.IndexOf("[部门档案]") != -1)
                    {
                        string department = row["PrecinctName"].ToString();
                        tw.WriteStartElement("item");
                        tw.WriteAttributeString("name", "部门档案");
                        tw.WriteString(department);
                        tw.WriteEndElement();
                    }
                    tw.WriteEndElement();
                }
            }
            return tw;
        }

        /// <summary>
        /// Layout "1" header: root, voucher, head, an open voucher_body and then the debit entries.
        /// Three elements are left open for CloseFile.
        /// </summary>
        public XmlTextWriter CreateFile(string FileFullName)
        {
            XmlTextWriter tw = this.WriteFile_ufinterface(FileFullName);
            this.WriteFile_voucher(tw);
            this.WriteFile_voucher_head(tw);
            tw.WriteStartElement("voucher_body");
            this.WriteFile_all_debit(tw);
            return tw;
        }

        /// <summary>
        /// Resets the session entry counter to 0 and writes one debit entry per help row, numbered
        /// from 1, with the absolute OccurBalance as the debit amount. Credit entries from
        /// WriteFile continue this numbering.
        /// </summary>
        public XmlTextWriter WriteFile_all_debit(XmlTextWriter tw)
        {
            Session["EnterOrder"] = 0;
            decimal OccurBalance;
            DataTable dt = this.GetDebitItems();
            foreach (DataRow dr in dt.Rows)
            {
                Session["EnterOrder"] = int.Parse(Session["EnterOrder"].ToString()) + 1;
                tw.WriteStartElement("entry");
                tw.WriteElementString("entry_id", Session["EnterOrder"].ToString());
                tw.WriteElementString("account_code", dr["DebitCode"].ToString());
                tw.WriteElementString("abstract", dr["Remark"].ToString());
                tw.WriteElementString("settlement", "");
                tw.WriteElementString("document_id", "");
                tw.WriteElementString("document_date", "");
                tw.WriteElementString("currency", "人民币");
                tw.WriteElementString("unit_price", "");
                tw.WriteElementString("exchange_rate1", "");
                tw.WriteElementString("exchange_rate2", "0");
                // A negative balance is written as its absolute value; the sign is not carried
                // into the entry.
                OccurBalance = decimal.Parse(dr["OccurBalance"].ToString());
                if (OccurBalance < 0M)
                {
                    OccurBalance = Math.Abs(OccurBalance);
                }
                tw.WriteElementString("debit_quantity", "0");
                tw.WriteElementString("primary_debit_amount", OccurBalance.ToString());
                tw.WriteElementString("secondary_debit_amount", "");
                tw.WriteElementString("natural_debit_currency", OccurBalance.ToString());
                tw.WriteElementString("credit_quantity", "0");
                tw.WriteElementString("primary_credit_amount", "0");
                tw.WriteElementString("secondary_credit_amount", "");
                tw.WriteElementString("natural_credit_currency", "0");
                tw.WriteElementString("bill_type", "");
                tw.WriteElementString("bill_id", "");
                tw.WriteElementString("bill_date", "");
                tw.WriteElementString("detail", "");
                tw.WriteEndElement();
            }
            return tw;
        }

        /// <summary>
        /// Fills the scope-5 "abstract" template by replacing bracketed placeholders with row
        /// values, then cuts it to scope-5 "abstractlength" characters. When setting "housename" is
        /// "0", both "-&gt;" and any '$' in HouseName become "-" through a split and join; any
        /// other value replaces only "-&gt;". [IsCalcDate] becomes a billing-period phrase only
        /// when both dates are non-empty.
        /// </summary>
        private string GetAbstract(DataRow row)
        {
            string CustomerName = row["CustomerName"].ToString();
            string ChargeItem = row["ChargeItemName"].ToString();
            string SubjectName = row["SubjectName"].ToString();
            string SquareType = row["SquareTypeName"].ToString();
            string BillNum = row["BillNum"].ToString();
            string housename = row["HouseName"].ToString();
            string setinfo1 = this.GetAttributeValue("5", "housename");
            if (setinfo1.Equals("0"))
            {
                housename = row["HouseName"].ToString().Replace("->", "$");
                string[] housename3 = housename.Split(new char[] { '$' });
                if (housename3.Length > 1)
                {
                    housename = string.Empty;
                    foreach (string s in housename3)
                    {
                        housename = housename + s + "-";
                    }
                    housename = housename.Substring(0, housename.Length - 1);
                }
            }
            else
            {
                housename = row["HouseName"].ToString().Replace("->", "-");
            }
            string CalcStartDate = row["CalcStartDate"].ToString();
            string CalcEndDate = row["CalcEndDate"].ToString();
            decimal OccurBalance = decimal.Parse(row["OccurBalance"].ToString());
            if (OccurBalance < 0M)
            {
                OccurBalance = Math.Abs(OccurBalance);
            }
            string Abstract = this.GetAttributeValue("5", "abstract");
            Abstract = Abstract.Replace("[HouseName]", housename);
            Abstract = Abstract.Replace("[CustomerName]", CustomerName);
            Abstract = Abstract.Replace("[SubjectName]", SubjectName);
            Abstract = Abstract.Replace("[SquareTypeName]", SquareType);
            Abstract = Abstract.Replace("[ChargeItemName]", ChargeItem);
            Abstract = Abstract.Replace("[OccurBalance]", OccurBalance.ToString());
            Abstract = Abstract.Replace("[BillNum]", BillNum);
            if (Abstract.IndexOf("[IsCalcDate]") != -1)
            {
                if ((CalcStartDate.Length > 0) && (CalcEndDate.Length > 0))
                {
                    Abstract = Abstract.Replace("[IsCalcDate]", "计费周期从" + CalcStartDate + "到" + CalcEndDate);
                }
                else
                {
                    Abstract = Abstract.Replace("[IsCalcDate]", string.Empty);
                }
            }
            // abstractlength must hold integer text, since int.Parse throws otherwise.
            int abstractlength = int.Parse(this.GetAttributeValue("5", "abstractlength"));
            if (Abstract.Length > abstractlength)
            {
                Abstract = Abstract.Substring(0, abstractlength);
            }
            return Abstract;
        }

        /// <summary>
        /// Writes one credit entry for the row using the next session entry number, CreditCode, the
        /// abstract and the absolute OccurBalance as the credit amount, followed by auxiliary
        /// accounting. It relies on EnterOrder having been set by WriteFile_all_debit.
        /// </summary>
        private void WriteFile(XmlTextWriter tw, DataRow row)
        {
            string CreditCode = row["CreditCode"].ToString();
            decimal Sum = decimal.Parse(row["OccurBalance"].ToString());
            if (Sum < 0M)
            {
                Sum = Math.Abs(Sum);
            }
            string Abstract = this.GetAbstract(row);
            Session["EnterOrder"] = int.Parse(Session["EnterOrder"].ToString()) + 1;
            tw.WriteStartElement("entry");
            tw.WriteElementString("entry_id", Session["EnterOrder"].ToString());
            tw.WriteElementString("account_code", CreditCode);
            tw.WriteElementString("abstract", Abstract);
            tw.WriteElementString("settlement", "");
            tw.WriteElementString("document_id", "");
            tw.WriteElementString("document_date", "");
            tw.WriteElementString("currency", "人民币");
            tw.WriteElementString("unit_price", "");
            tw.WriteElementString("exchange_rate1", "");
            tw.WriteElementString("exchange_rate2", "0");
            tw.WriteElementString("debit_quantity", "0");
            tw.WriteElementString("primary_debit_amount", "0");
            tw.WriteElementString("secondary_debit_amount", "");
            tw.WriteElementString("natural_debit_currency", "0");
            tw.WriteElementString("credit_quantity", "0");
            tw.WriteElementString("primary_credit_amount", Sum.ToString());
            tw.WriteElementString("secondary_credit_amount", "");
            tw.WriteElementString("natural_credit_currency", Sum.ToString());
            tw.WriteElementString("bill_type", "");
            tw.WriteElementString("bill_id", "");
            tw.WriteElementString("bill_date", "");
            this.WriteFile_auxiliary_accounting(tw, row);
            tw.WriteElementString("detail", "");
            tw.WriteEndElement();
        }

        /// <summary>
        /// Ends voucher_body, voucher and ufinterface in that order, then the document, and closes
        /// the file.
        /// </summary>
        private void CloseFile(XmlTextWriter tw)
        {
            tw.WriteEndElement();
            tw.WriteEndElement();
            tw.WriteEndElement();
            tw.WriteEndDocument();
            tw.Flush();
            tw.Close();
        }

        /// <summary>
        /// Layout "2" only opens the root; each row then writes its own complete voucher.
        /// </summary>
        public XmlTextWriter CreateFile2(string FileFullName)
        {
            return this.WriteFile_ufinterface(FileFullName);
        }

        /// <summary>
        /// Writes a whole voucher for one row: entry 1 debits DebitCode and entry 2 credits
        /// CreditCode, both with the same absolute amount and abstract. Only the credit entry gets
        /// auxiliary accounting. It ends by closing voucher_body and voucher, leaving the root
        /// open.
        /// </summary>
        private void WriteFile2(XmlTextWriter tw, DataRow row)
        {
            this.WriteFile_voucher(tw);
            this.WriteFile_voucher_head(tw);
            tw.WriteStartElement("voucher_body");
            string DebitCode = row["DebitCode"].ToString();
            string CreditCode = row["CreditCode"].ToString();
            decimal Sum = decimal.Parse(row["OccurBalance"].ToString());
            if (Sum < 0M)
            {
                Sum = Math.Abs(Sum);
            }
            string Abstract = this.GetAbstract(row);
            tw.WriteStartElement("entry");
            tw.WriteElementString("entry_id", "1");
            tw.WriteElementString("account_code", DebitCode);
            tw.WriteElementString("abstract", Abstract);
            tw.WriteElementString("settlement", "");
            tw.WriteElementString("document_id", "");
            tw.WriteElementString("document_date", "");
            tw.WriteElementString("currency", "人民币");
            tw.WriteElementString("unit_price", "");
            tw.WriteElementString("exchange_rate1", "");
            tw.WriteElementString("exchange_rate2", "0");
            tw.WriteElementString("debit_quantity", "0");
            tw.WriteElementString("primary_debit_amount", Sum.ToString());
            tw.WriteElementString("secondary_debit_amount", "");
            tw.WriteElementString("natural_debit_currency", Sum.ToString());
            tw.WriteElementString("credit_quantity", "0");
            tw.WriteElementString("primary_credit_amount", "0");
            tw.WriteElementString("secondary_credit_amount", "");
            tw.WriteElementString("natural_credit_currency", "0");
            tw.WriteElementString("bill_type", "");
            tw.WriteElementString("bill_id", "");
            tw.WriteElementString("bill_date", "");
            tw.WriteElementString("detail", "");
            tw.WriteEndElement();
            tw.WriteStartElement("entry");
            tw.WriteElementString("entry_id", "2");
            tw.WriteElementString("account_code", CreditCode);
            tw.WriteElementString("abstract", Abstract);
            tw.WriteElementString("settlement", "");
            tw.WriteElementString("document_id", "");
            tw.WriteElementString("document_date", "");
            tw.WriteElementString("currency", "人民币");
            tw.WriteElementString("unit_price", "");
            tw.WriteElementString("exchange_rate1", "");
            tw.WriteElementString("exchange_rate2", "0");
            tw.WriteElementString("debit_quantity", "0");
            tw.WriteElementString("primary_debit_amount", "0");
            tw.WriteElementString("secondary_debit_amount", "");
            tw.WriteElementString("natural_debit_currency", "0");
            tw.WriteElementString("credit_quantity", "0");
            tw.WriteElementString("primary_credit_amount", Sum.ToString());
            tw.WriteElementString("secondary_credit_amount", "");
            tw.WriteElementString("natural_credit_currency", Sum.ToString());
            tw.WriteElementString("bill_type", "");
            tw.WriteElementString("bill_id", "");
            tw.WriteElementString("bill_date", "");
            this.WriteFile_auxiliary_accounting(tw, row);
            tw.WriteElementString("detail", "");
            tw.WriteEndElement();
            tw.WriteEndElement();
            tw.WriteEndElement();
        }

        /// <summary>
        /// Closes only the ufinterface root, because each layout "2" voucher is closed as it is
        /// written.
        /// </summary>
        private void CloseFile2(XmlTextWriter tw)
        {
            tw.WriteEndElement();
            tw.WriteEndDocument();
            tw.Flush();
            tw.Close();
        }
    }
}
