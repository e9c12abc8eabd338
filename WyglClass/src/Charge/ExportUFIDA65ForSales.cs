/*
 * Builds an XML voucher file in the ufinterface format from a DataTable of accounting rows. The
 * constructors read the voucher type and company from per-precinct settings, and a sender account
 * from the interface settings keyed by the session user. Export walks the rows once and opens a
 * new voucher whenever VoucherNumber changes. Each helper leaves its element open for the next
 * helper to nest into, so the writer calls must keep their order. When IsDelete is "1", each
 * voucher gets only a bare head under a voucherdel bill type and no details. The open writer stays
 * in the session under FileHandler until the file is closed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.SessionState;
using System.Data;

using System.Xml;
using BelleRia;
using BelleRia.Base;
using BelleRia.Ado;

namespace WyglClass.Charge
{
    public class ExportUFIDA65ForSales
    {
        private HttpSessionState Session;
        private string PrecinctID = string.Empty;
        private string IsDelete = "0";
        private string VoucherType = "";

        private string Company = "";

        private string SendAcount = "";

        /// <summary>
        /// Both constructors read Session["UserID"] as the key of the sender account lookup, so a
        /// missing entry throws before any export starts.
        /// </summary>
        public ExportUFIDA65ForSales(HttpSessionState Session, string PrecinctID)
        {
            this.Session = Session;
            this.PrecinctID = PrecinctID;
            VoucherType = GetSetInfoForPrecinct(PrecinctID, "voucher_type");
            Company = GetSetInfoForPrecinct(PrecinctID, "company");
            SendAcount = GetInterfaceSetInfo("6", Session["UserID"].ToString());
        }
        /// <summary>
        /// IsDelete is only compared with "0" and "1". Any other value, such as "2", gets the
        /// normal root attributes and a normal voucher_head, but neither details nor items are
        /// written.
        /// </summary>
        public ExportUFIDA65ForSales(HttpSessionState Session, string PrecinctID, string IsDelete)
        {
            this.Session = Session;
            this.PrecinctID = PrecinctID;
            this.IsDelete = IsDelete;
            VoucherType = GetSetInfoForPrecinct(PrecinctID, "voucher_type");
            Company = GetSetInfoForPrecinct(PrecinctID, "company");
            SendAcount = GetInterfaceSetInfo("6", Session["UserID"].ToString());
        }

        /// <summary>
        /// Rows are grouped only by runs of equal VoucherNumber, so the table must be ordered by
        /// that column. A number that reappears later starts a second voucher element. entryId
        /// restarts at 1 with each voucher, so three rows of one voucher get detailindex 1, 2 and
        /// 3. A null or empty table creates no file.
        /// </summary>
        public void Export(DataTable dt, string FileFullName)
        {
            if (dt != null)
            {
                XmlTextWriter tw = null;
                string oldVoucherNumber = "";
                int entryId = 1;
                try
                {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    if (i == 0)
                    { tw = CreateFile(FileFullName); Session["FileHandler"] = tw; }
                    if (i > 0 && tw == null)
                    { tw = Session["FileHandler"] as XmlTextWriter; }

                    // A new voucher number first closes the previous voucher's details (outside
                    // delete mode), its head and its voucher element, and then opens the new one.
                    // On the first row there is nothing to close.
                    if (oldVoucherNumber != dt.Rows[i]["VoucherNumber"].ToString())
                    {
                        if (i > 0)
                        {
                            if (IsDelete == "0")
                            {
                                tw.WriteEndElement();//details
                            }
                            tw.WriteEndElement();//voucher_head
                            tw.WriteEndElement();//voucher
                        }
                        entryId = 1;
                        WriteFile_voucher(tw, dt.Rows[i]);
                        if (IsDelete == "1")
                        {
                            WriteFile_voucher_head_forDelete(tw, dt.Rows[i]);
                        }
                        else
                        {
                            WriteFile_voucher_head(tw, dt.Rows[i]);
                        }
                        if (IsDelete == "0")
                        {
                            tw.WriteStartElement("details");
                        }
                        oldVoucherNumber = dt.Rows[i]["VoucherNumber"].ToString();
                    }
                    if (IsDelete == "0")
                    {
                        WriteFile(tw, dt.Rows[i], entryId);
                    }
                    entryId++;
                    // Only the last row finishes the file, by closing the open voucher, then the
                    // root, and then the writer.
                    if (i == dt.Rows.Count - 1)
                    {
                        if (IsDelete == "0")
                        {
                            tw.WriteEndElement();//details
                        }
                        tw.WriteEndElement();//voucher_head
                        tw.WriteEndElement();//voucher
                        CloseFile(tw);
                        Session.Remove("FileHandler");
                    }
                }
                }
                catch
                {
                    // On any failure, such as an unparsable Balance, the partly written file is
                    // closed without its end tags. The FileHandler entry is removed and the
                    // exception is rethrown to the caller.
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
        /// Doubles single quotes so the value can sit inside a quoted SQL literal; null becomes an
        /// empty string.
        /// </summary>
        private static string SqlText(string value)
        {
            return (value ?? "").Replace("'", "''");
        }

        /// <summary>
        /// Reads a setting both for the precinct and from the shared row stored under PrecinctID 0,
        /// and sorting by PrecinctID descending puts the precinct's own row first. If that first
        /// value is empty, the second row is used, so a precinct row holding "" plus a shared row
        /// holding X yields X. With no matching rows, the result is an empty string.
        /// </summary>
        public string GetSetInfoForPrecinct(string PrecinctID, string Key)
        {
            string reStr = "";

            string sql = @"select AttributeValue from Wygl_Charge_UfinterfaceForPrecinct
where AttributeKey = '" + SqlText(Key) + @"' and (PrecinctID = '" + SqlText(PrecinctID) + "' or PrecinctID = 0)\r\n" +
             @"order by PrecinctID desc";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            if (dt.Rows.Count > 0)
            {
                reStr = dt.Rows[0][0].ToString();
                if (reStr.Length == 0)
                {
                    if (dt.Rows.Count > 1)
                    {
                        reStr = dt.Rows[1][0].ToString();
                    }
                }
            }
            return reStr;
        }
        /// <summary>
        /// Returns the first AttributeValue for the key and scope, or an empty string when none
        /// exists. The query has no ORDER BY, so with several matches the pick follows the
        /// database's row order.
        /// </summary>
        public string GetInterfaceSetInfo(string AttributeScope, string AttributeKey)
        {
            string reStr = "";

            string sql = @"select AttributeValue from Wygl_Charge_K3Interface
where AttributeKey = '" + SqlText(AttributeKey) + @"' and AttributeScope = '" + SqlText(AttributeScope) + "'\r\n";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            if (dt.Rows.Count > 0)
            {
                reStr = dt.Rows[0]["AttributeValue"].ToString();
            }
            return reStr;
        }

        /// <summary>
        /// Concatenates, in order: the begin date and end date with hyphens removed, the precinct
        /// padded to 7, the batch padded to 6, the bank account (hyphens removed) padded to 5,
        /// InOutType as is, and the customer padded to 6. Padding only adds leading zeros, so a
        /// longer value keeps its full length and shifts the later parts. For example, PrecinctID
        /// 12, batch 345, account 1-02 and customer 78 become 0000012, 000345, 00102 and 000078.
        /// </summary>
        private string GetVoucherId(DataRow row)
        {
            string sPrecinctID = PrecinctID;
            while (sPrecinctID.Length < 7)
            {
                sPrecinctID = "0" + sPrecinctID;
            }

            string BankAccountValue = row["BankAccountValue"].ToString().Replace("-", "");
            string InOutType = row["InOutType"].ToString();
            while (BankAccountValue.Length < 5)
            {
                BankAccountValue = "0" + BankAccountValue;
            }

            string CustomerID = row["CustomerID"].ToString();
            while (CustomerID.Length < 6)
            {
                CustomerID = "0" + CustomerID;
            }
            string VoucherBatchID = row["VoucherBatchID"].ToString();
            while (VoucherBatchID.Length < 6)
            {
                VoucherBatchID = "0" + VoucherBatchID;
            }
            return row["BeginRealDoDate"].ToString().Replace("-", "") + row["EndRealDoDate"].ToString().Replace("-", "") + sPrecinctID + VoucherBatchID + BankAccountValue + InOutType + CustomerID;

        }

        /// <summary>
        /// Opens the file in GB2312 with indentation, writes the declaration and starts the
        /// ufinterface root, which stays open until CloseFile. Delete mode uses billtype voucherdel
        /// and an empty groupcode. Other modes use vouchergl, groupcode 001 and extra organisation
        /// attributes.
        /// </summary>
        public XmlTextWriter WriteFile_ufinterface(string FileFullName)
        {
            string EncodingName = "gb2312";
            XmlTextWriter tw_All = new XmlTextWriter(FileFullName, Encoding.GetEncoding(EncodingName));
            tw_All.Formatting = Formatting.Indented;
            tw_All.WriteStartDocument();

            tw_All.WriteStartElement("ufinterface");
            if (IsDelete == "1")
            {
                tw_All.WriteAttributeString("account", "develop");
                tw_All.WriteAttributeString("billtype", "voucherdel");
                tw_All.WriteAttributeString("filename", "");
                tw_All.WriteAttributeString("groupcode", "");
                tw_All.WriteAttributeString("isexchange", "Y");
                tw_All.WriteAttributeString("replace", "Y");
                tw_All.WriteAttributeString("roottag", "");
                tw_All.WriteAttributeString("sender", "default");
            }
            else
            {
                tw_All.WriteAttributeString("account", "develop");
                tw_All.WriteAttributeString("billtype", "vouchergl");
                tw_All.WriteAttributeString("businessunitcode", "develop");
                tw_All.WriteAttributeString("filename", "");
                tw_All.WriteAttributeString("groupcode", "001");
                tw_All.WriteAttributeString("isexchange", "Y");
                tw_All.WriteAttributeString("orgcode", "");
                tw_All.WriteAttributeString("receiver", "");
                tw_All.WriteAttributeString("replace", "Y");
                tw_All.WriteAttributeString("roottag", "");
                tw_All.WriteAttributeString("sender", "default");
            }
            return tw_All;
        }

        /// <summary>
        /// Opens the voucher element with the id from GetVoucherId and leaves it open; Export
        /// closes it when the number changes or the rows run out.
        /// </summary>
        public XmlTextWriter WriteFile_voucher(XmlTextWriter tw, DataRow row)
        {
            tw.WriteStartElement("voucher");
            tw.WriteAttributeString("id", GetVoucherId(row));
            return tw;
        }

        /// <summary>
        /// Opens a head named voucherhead, without the underscore, holding two empty fields. It is
        /// left open for Export to close, and no details follow it.
        /// </summary>
        public XmlTextWriter WriteFile_voucher_head_forDelete(XmlTextWriter tw, DataRow row)
        {
            tw.WriteStartElement("voucherhead");
            tw.WriteElementString("pk_voucher", "");
            tw.WriteElementString("pk_prepared", "");
            return tw;
        }

        /// <summary>
        /// Opens voucher_head and writes the header fields but never closes it, so the details
        /// element that Export opens next ends up nested inside the head.
        /// </summary>
        public XmlTextWriter WriteFile_voucher_head(XmlTextWriter tw, DataRow row)
        {
            tw.WriteStartElement("voucher_head");
            tw.WriteElementString("pk_voucher", "");
            tw.WriteElementString("pk_vouchertype", VoucherType);
            string year = string.Empty;
            string period = string.Empty;
            DateTime dtDate = PublicFuction.CNullToDate(row["VoucherDate"].ToString());
            // Year is the first four characters of the yyyy-MM-dd form, and the default period is
            // its two month digits.
            year = dtDate.ToString("yyyy-MM-dd").Substring(0, 4);
            period = dtDate.ToString("yyyy-MM-dd").Substring(5, 2);

            // For company IDs 26 and 107, the period uses a cut-off on the 25th: the date, read as
            // a yyyyMMdd number, is matched against ranges where days from the 26th count toward
            // the next month. June runs to the 30th, July starts on the 1st, and 1126 to 1231 is
            // period 12. For example, MMdd 0126 gives 02, 0627 gives 06 and 1228 gives 12. The
            // ranges cover every day of the year.
            if ((new SystemCompany().CompanyID == 26) || (new SystemCompany().CompanyID == 107))
            {
                long lngDateStr = Convert.ToInt64(dtDate.ToString("yyyy-MM-dd").Replace("-", ""));
                if ((lngDateStr >= Convert.ToInt64(year + "0101")) && (lngDateStr <= Convert.ToInt64(year + "0125")))
                { period = "01"; }
                else if ((lngDateStr >= Convert.ToInt64(year + "0126")) && (lngDateStr <= Convert.ToInt64(year + "0225")))
                { period = "02"; }
                else if ((lngDateStr >= Convert.ToInt64(year + "0226")) && (lngDateStr <= Convert.ToInt64(year + "0325")))
                { period = "03"; }
                else if ((lngDateStr >= Convert.ToInt64(year + "0326")) && (lngDateStr <= Convert.ToInt64(year + "0425")))
                { period = "04"; }
                else if ((lngDateStr >= Convert.ToInt64(year + "0426")) && (lngDateStr <= Convert.ToInt64(year + "0525")))
                { period = "05"; }
                else if ((lngDateStr >= Convert.ToInt64(year + "0526")) && (lngDateStr <= Convert.ToInt64(year + "0630")))
                { period = "06"; }
                else if ((lngDateStr >= Convert.ToInt64(year + "0701")) && (lngDateStr <= Convert.ToInt64(year + "0725")))
                { period = "07"; }
                else if ((lngDateStr >= Convert.ToInt64(year + "0726")) && (lngDateStr <= Convert.ToInt64(year + "0825")))
                { period = "08"; }
                else if ((lngDateStr >= Convert.ToInt64(year + "0826")) && (lngDateStr <= Convert.ToInt64(year + "0925")))
                { period = "09"; }
                else if ((lngDateStr >= Convert.ToInt64(year + "0926")) && (lngDateStr <= Convert.ToInt64(year + "1025")))
                { period = "10"; }
                else if ((lngDateStr >= Convert.ToInt64(year + "1026")) && (lngDateStr <= Convert.ToInt64(year + "1125")))
                { period = "11"; }
                else if ((lngDateStr >= Convert.ToInt64(year + "1126")) && (lngDateStr <= Convert.ToInt64(year + "1231")))
                { period = "12"; }
            }
            tw.WriteElementString("year", year);
            tw.WriteElementString("pk_system", "XSC");
            tw.WriteElementString("voucherkind", "0");
            // The accounting book code is the company setting with -0001 appended, so company C01
            // gives C01-0001.
            tw.WriteElementString("pk_accountingbook", Company + "-0001");
            tw.WriteElementString("discardflag", "N");
            tw.WriteElementString("period", period);
            tw.WriteElementString("no", "");
            tw.WriteElementString("attachment", row["AttachCount"].ToString());
            tw.WriteElementString("prepareddate", row["VoucherDate"].ToString());
            // The sender account from the interface settings wins. Only when it is empty does
            // Session["UserName"] fill pk_prepared, and that entry must then exist.
            tw.WriteElementString("pk_prepared", SendAcount == "" ? Session["UserName"].ToString() : SendAcount);
            tw.WriteElementString("pk_casher", "");
            tw.WriteElementString("signflag", "");
            tw.WriteElementString("pk_checked", "");
            tw.WriteElementString("tallydate", "");
            tw.WriteElementString("pk_manager", "");
            tw.WriteElementString("memo1", "");
            tw.WriteElementString("memo2", "");
            tw.WriteElementString("reserve1", "");
            tw.WriteElementString("reserve2", "");
            tw.WriteElementString("siscardflag", "");
            tw.WriteElementString("pk_org", Company);
            tw.WriteElementString("pk_org_v", "");
            tw.WriteElementString("pk_group", "");

            return tw;
        }

        /// <summary>
        /// Writes an ass block only when at least one of SZXMCode, XJLLXMCode, XMQSFZHSCode,
        /// HouseNumCode, ClientCode or HouseTypeCode is non-empty. ClientCode2 and ClientCode3 are
        /// not part of that test, so they appear only inside a block already opened by one of those
        /// six.
        /// </summary>
        public XmlTextWriter WriteFile_auxiliary_accounting(XmlTextWriter tw, DataRow row)
        {
            if (row["SZXMCode"].ToString().Length > 0 || row["XJLLXMCode"].ToString().Length > 0 ||
                row["XMQSFZHSCode"].ToString().Length > 0 || row["HouseNumCode"].ToString().Length > 0 ||
                row["ClientCode"].ToString().Length > 0 || row["HouseTypeCode"].ToString().Length > 0)
            {
                // Each item pairs a fixed check type with the column value. All three client
                // columns use J32Ass, so one row can carry up to three J32Ass items.
                tw.WriteStartElement("ass");
                if (row["SZXMCode"].ToString().Length > 0)
                {
                    tw.WriteStartElement("item");
                    tw.WriteElementString("pk_Checktype", "0008");
                    tw.WriteElementString("pk_Checkvalue", row["SZXMCode"].ToString());
                    tw.WriteEndElement();
                }

                if (row["XJLLXMCode"].ToString().Length > 0)
                {
                    tw.WriteStartElement("item");
                    tw.WriteElementString("pk_Checktype", "0007");
                    tw.WriteElementString("pk_Checkvalue", row["XJLLXMCode"].ToString());
                    tw.WriteEndElement();
                }


                if (row["XMQSFZHSCode"].ToString().Length > 0)
                {
                    tw.WriteStartElement("item");
                    tw.WriteElementString("pk_Checktype", "J03Ass");
                    tw.WriteElementString("pk_Checkvalue", row["XMQSFZHSCode"].ToString() ?? "");
                    tw.WriteEndElement();
                }
                if (row["HouseNumCode"].ToString().Length > 0)
                {
                    tw.WriteStartElement("item");
                    tw.WriteElementString("pk_Checktype", "J31Ass");
                    tw.WriteElementString("pk_Checkvalue", row["HouseNumCode"].ToString() ?? "");
                    tw.WriteEndElement();
                }
                if (row["ClientCode"].ToString().Length > 0)
                {
                    tw.WriteStartElement("item");
                    tw.WriteElementString("pk_Checktype", "J32Ass");
                    tw.WriteElementString("pk_Checkvalue", row["ClientCode"].ToString() ?? "");
                    tw.WriteEndElement();
                }
                if (row["ClientCode2"].ToString().Length > 0)
                {
                    tw.WriteStartElement("item");
                    tw.WriteElementString("pk_Checktype", "J32Ass");
                    tw.WriteElementString("pk_Checkvalue", row["ClientCode2"].ToString() ?? "");
                    tw.WriteEndElement();
                }
                if (row["ClientCode3"].ToString().Length > 0)
                {
                    tw.WriteStartElement("item");
                    tw.WriteElementString("pk_Checktype", "J32Ass");
                    tw.WriteElementString("pk_Checkvalue", row["ClientCode3"].ToString() ?? "");
                    tw.WriteEndElement();
                }
                if (row["HouseTypeCode"].ToString().Length > 0)
                {
                    tw.WriteStartElement("item");
                    tw.WriteElementString("pk_Checktype", "J04Ass");
                    tw.WriteElementString("pk_Checkvalue", row["HouseTypeCode"].ToString());
                    tw.WriteEndElement();
                }

                tw.WriteEndElement();
            }

            return tw;
        }

        /// <summary>
        /// Returns the writer with the declaration written and the ufinterface root already open.
        /// </summary>
        public XmlTextWriter CreateFile(string FileFullName)
        {
            XmlTextWriter tw = WriteFile_ufinterface(FileFullName);


            return tw;
        }

        /// <summary>
        /// Writes one detail item numbered by EntryID. The account is CreditCode when non-empty,
        /// otherwise DebitCode, while the amount side is chosen by DebitCode alone: a set DebitCode
        /// gives debit amounts, anything else gives credit amounts. Balance goes through
        /// decimal.Parse with the current culture, so an empty or non-numeric value throws and
        /// aborts the export.
        /// </summary>
        private void WriteFile(XmlTextWriter tw, DataRow row, int EntryID)
        {
            string Debit = row["DebitCode"].ToString();
            string Credit = row["CreditCode"].ToString();
            decimal Balance = decimal.Parse(row["Balance"].ToString());
            string Remark = row["Remark"].ToString();

            tw.WriteStartElement("item");
            tw.WriteElementString("detailindex", EntryID.ToString());
            tw.WriteElementString("pk_accasoa", Credit.Length > 0 ? Credit : Debit);
            tw.WriteElementString("explanation", Remark);
            tw.WriteElementString("verifydate", "");
            tw.WriteElementString("price", "");
            tw.WriteElementString("excrate2", "");
            tw.WriteElementString("pk_currtype", "CNY");
            if (Debit.Length > 0)
            {
                tw.WriteElementString("debitquantity", "");
                tw.WriteElementString("debitamount", Balance.ToString());
                tw.WriteElementString("localdebitamount", Balance.ToString());
                tw.WriteElementString("groupdebitamount", "");
                tw.WriteElementString("globaldebitamount", "");
            }
            else
            {
                tw.WriteElementString("creditquantity", "");
                tw.WriteElementString("creditamount", Balance.ToString());
                tw.WriteElementString("localcreditamount", Balance.ToString());
                tw.WriteElementString("groupcreditamount", "");
                tw.WriteElementString("globalcreditamount", "");

            }
            // The auxiliary check items are nested inside this item, after the amount fields.
            WriteFile_auxiliary_accounting(tw, row);

            tw.WriteEndElement();//item             
        }

        /// <summary>
        /// Ends the ufinterface root and the document, then flushes and closes the file. Every
        /// voucher element must already be closed before this call.
        /// </summary>
        private void CloseFile(XmlTextWriter tw)
        {
            tw.WriteEndElement();//ufinterface
            tw.WriteEndDocument();
            tw.Flush();
            tw.Close();
        }
    }
}
