/*
 * Writes a DataTable of voucher entry rows to a gb2312-encoded XML file for a general-ledger
 * import. Export creates the file and its open ufinterface root through CreateFile, then walks the
 * rows in order. Each time VoucherNumber changes it opens a voucher with its head and body, and it
 * writes one entry per row. Settings tables supply company, voucher type, sender and receiver per
 * precinct, and the session supplies the operator name. The writer is kept in Session under
 * "FileHandler" while the file is open and is removed once the last row closes the document or any
 * step throws. Rows must arrive grouped by VoucherNumber, because a number that reappears after a
 * different one starts a second voucher.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Xml;
using System.Web.SessionState;
using BelleRia;
using BelleRia.Base;

namespace WyglClass.Charge
{
    public class ExportUFIDAForSales
    {
        /// <summary>
        /// Session state that holds the open writer under "FileHandler" during an export and
        /// supplies UserID and UserName for the enter element.
        /// </summary>
        HttpSessionState Session;
        /// <summary>
        /// Precinct used for every settings lookup; it is also left-padded with zeros into each
        /// voucher id.
        /// </summary>
        string PrecinctID = string.Empty;
        /// <summary>
        /// "1" makes the root proc attribute delete; any other value, including the default "0",
        /// writes add.
        /// </summary>
        string IsDelete = "0";
        #region 构造函数
        public ExportUFIDAForSales(HttpSessionState Session, string PrecinctID)
        {
            this.Session = Session;
            this.PrecinctID = PrecinctID;
        }
        public ExportUFIDAForSales(HttpSessionState Session, string PrecinctID, string IsDelete)
        {
            this.Session = Session;
            this.PrecinctID = PrecinctID;
            this.IsDelete = IsDelete;
        }

        #endregion

        /// <summary>
        /// 导出
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="FileFullName"></param>
        public void Export(DataTable dt, string FileFullName)
        {
            // A null table writes nothing, and so does an empty one, because the file is only
            // created when the first row is reached.
            if (dt != null)
            {
                XmlTextWriter tw = null;
                // Voucher number of the voucher currently open; it starts empty, so a first row
                // with a non-empty VoucherNumber opens the first voucher.
                string tw_str = "";
                // Entry number within the current voucher, reset to 1 whenever a new voucher
                // starts.
                int times = 1;
                try
                {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    if (i == 0)
                    {
                        // The new writer is also parked in the session, where it stays until the
                        // export finishes or fails.
                        tw = CreateFile(FileFullName);
                        Session["FileHandler"] = tw;
                    }
                    if (i > 0 && tw == null)
                    {
                        // Falls back to the writer parked in the session when no local writer is
                        // held.
                        tw = Session["FileHandler"] as XmlTextWriter;
                    }
                    // A change of VoucherNumber starts a new voucher. Example: numbers A, A, B
                    // give entries 1 and 2 under A and entry 1 under B.
                    if (tw_str != dt.Rows[i]["VoucherNumber"].ToString())
                    {
                        // Closes voucher_body and then voucher of the previous group; row 0 skips
                        // this because nothing is open yet.
                        if (i > 0)
                        {
                            //闭合节点
                            tw.WriteEndElement();
                            tw.WriteEndElement();
                        }
                        times = 1;
                        // Order matters here: voucher is opened and left open, voucher_head is
                        // written complete inside it, then voucher_body is opened to receive the
                        // entries.
                        WriteFile_voucher(tw, dt.Rows[i]);
                        WriteFile_voucher_head(tw, dt.Rows[i]);
                        tw.WriteStartElement("voucher_body");
                        tw_str = dt.Rows[i]["VoucherNumber"].ToString();
                    }
                    WriteFile(tw, dt.Rows[i], times);
                    times++;

                    // After the last row the open voucher_body and voucher are closed here, and
                    // CloseFile then closes the root and the document.
                    if (i == dt.Rows.Count - 1)
                    {
                        //闭合节点
                        tw.WriteEndElement();
                        tw.WriteEndElement();

                        CloseFile(tw);
                        Session.Remove("FileHandler");
                    }
                }
                }
                catch
                {
                    // On any failure the partly written file is closed, the session slot is
                    // cleared, and the exception is rethrown unchanged.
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
        /// Doubles each single quote so the value can sit inside a quoted SQL literal; null becomes
        /// an empty string.
        /// </summary>
        private static string EscapeSqlString(string value)
        {
            return (value ?? "").Replace("'", "''");
        }

        /// <summary>
        /// Returns the number in canonical form ("007" becomes "7") or the word NULL when the text
        /// is not a whole number, because the result is spliced into SQL unquoted.
        /// </summary>
        private static string ToSqlNumber(string value)
        {
            long number;
            return long.TryParse(value, out number) ? number.ToString() : "NULL";
        }

        #region 获取接口中的账套信息
        /// <summary>
        /// Reads the setting for Key from either the precinct's own row or the shared row stored
        /// with PrecinctID 0. Descending order puts the precinct's row first when its ID is
        /// positive, and an empty first value falls through to the second row. Example: precinct 15
        /// has an empty receiver and the shared row holds R, so R is returned. A non-numeric
        /// PrecinctID becomes NULL, which matches nothing, so only the shared row can be found.
        /// Returns empty when no row exists.
        /// </summary>
        public string GetSetInfoForPrecinct(string PrecinctID,string Key)
        {
            string AttributeValue = "";
            string SqlText = @"select AttributeValue from Wygl_Charge_UfinterfaceForPrecinct
where AttributeKey = '" + EscapeSqlString(Key) + "' and (PrecinctID = " + ToSqlNumber(PrecinctID) + " or PrecinctID = 0)\r\n" +
"order by PrecinctID desc";
            DataTable dtTemp = new DataTable();
            DataSource.Query(SqlText, null, dtTemp);
            if (dtTemp.Rows.Count > 0)
            {
                AttributeValue = dtTemp.Rows[0][0].ToString();
                if (AttributeValue.Length == 0)
                {
                    if (dtTemp.Rows.Count > 1)
                    {
                        AttributeValue = dtTemp.Rows[1][0].ToString();
                    }
                }
            }
            return AttributeValue;
        }

        /// <summary>
        /// Returns the first AttributeValue stored for AttributeKey in the given numeric scope, or
        /// empty when there is none; a non-numeric scope becomes NULL and finds nothing.
        /// </summary>
        public string GetInterfaceSetInfo(string AttributeScope,string AttributeKey)
        {
            string AttributeValue = "";
            string SqlText = @"select AttributeValue from Wygl_Charge_K3Interface
where AttributeKey = '" + EscapeSqlString(AttributeKey) + "' and AttributeScope = " + ToSqlNumber(AttributeScope) + "\r\n";
            DataTable dtTemp = new DataTable();
            DataSource.Query(SqlText, null, dtTemp);
            if (dtTemp.Rows.Count > 0)
            {
                AttributeValue = dtTemp.Rows[0]["AttributeValue"].ToString();
            }
            return AttributeValue;
        }
        #endregion

        #region 获取凭证ID
        /// <summary>
        /// Builds the voucher id from the begin and end dates with hyphens removed, followed by the
        /// precinct ID zero-padded to 7 characters, the batch ID to 6, the bank account value
        /// without hyphens to 5, the in/out type as is, and the customer ID to 6. Padding only
        /// lengthens, so longer values pass through whole. Example: precinct 12, batch 9, account
        /// 1-2, type 1 and customer 345 give 0000012000009000121000345 after the date part.
        /// </summary>
        private string GetVoucherId(DataRow row)
        {
            string voucherPrecinctID = PrecinctID;
            for (; voucherPrecinctID.Length < 7;)
            {
                voucherPrecinctID = "0" + voucherPrecinctID;
            }
            string voucherFinanceBankAccountValue = row["BankAccountValue"].ToString().Replace("-", "");
            string voucherInOutType = row["InOutType"].ToString();
            for (; voucherFinanceBankAccountValue.Length < 5;)
            {
                voucherFinanceBankAccountValue = "0" + voucherFinanceBankAccountValue;
            }
            string voucherCustomerID = row["CustomerID"].ToString();
            for (; voucherCustomerID.Length < 6;)
            {
                voucherCustomerID = "0" + voucherCustomerID;
            }
            string voucherVoucherBatchID = row["VoucherBatchID"].ToString();
            for (; voucherVoucherBatchID.Length < 6;)
            {
                voucherVoucherBatchID = "0" + voucherVoucherBatchID;
            }

            return row["BeginRealDoDate"].ToString().Replace("-", "")
                + row["EndRealDoDate"].ToString().Replace("-", "") + voucherPrecinctID + voucherVoucherBatchID
                + voucherFinanceBankAccountValue + voucherInOutType + voucherCustomerID;
        }
        #endregion

        #region 文件头
        /// <summary>
        /// 文件头
        /// </summary>
        /// <param name="FileFullName">文件全名</param>
        public XmlTextWriter WriteFile_ufinterface(string FileFullName)
        {
            // The writer is created on the target path with gb2312 encoding and indented output,
            // and the declaration written next carries that encoding.
            string coding = "gb2312";
            XmlTextWriter tw = new XmlTextWriter(FileFullName, Encoding.GetEncoding(coding));
            tw.Formatting = Formatting.Indented;
            tw.WriteStartDocument();  //写入<?xml version=” 1.0”encoding=”gb2312”?>

            // The ufinterface root is left open here and is closed only by CloseFile.
            tw.WriteStartElement("ufinterface");
            tw.WriteAttributeString("roottag", "voucher");
            tw.WriteAttributeString("billtype", "gl");
            tw.WriteAttributeString("replace", "Y");
            // receiver and sender come from the precinct settings, falling back to the shared row
            // as GetSetInfoForPrecinct does.
            tw.WriteAttributeString("receiver", GetSetInfoForPrecinct(PrecinctID, "receiver"));
            tw.WriteAttributeString("sender", GetSetInfoForPrecinct(PrecinctID, "sender"));
            tw.WriteAttributeString("isexchange", "Y");
            tw.WriteAttributeString("filename", "vouchernc6.0.xml");

            if (IsDelete == "1")
            {
                tw.WriteAttributeString("proc", "delete");
            }
            else
            {
                tw.WriteAttributeString("proc", "add");
            }
            tw.WriteAttributeString("operation", "req");

            return tw;
        }
        #endregion

        #region 创建主节点
        /// <summary>
        /// 创建主节点
        /// </summary>
        /// <param name="tw">XmlTextWriter</param>
        /// <param name="row">数据行</param>
        /// <returns>做到这一步的xml writer</returns>
        public XmlTextWriter WriteFile_voucher(XmlTextWriter tw, DataRow row)
        {
            // Opens voucher without closing it; Export closes it when VoucherNumber changes or
            // after the last row.
            tw.WriteStartElement("voucher");
            tw.WriteAttributeString("id", GetVoucherId(row));
            return tw;
        }
        #endregion

        #region 创建子节点
        /// <summary>
        /// 创建子节点
        /// </summary>
        /// <param name="tw">XmlTextWriter</param>
        /// <param name="row">数据行</param>
        /// <returns>做到这一步的xml writer</returns>
        public XmlTextWriter WriteFile_voucher_head(XmlTextWriter tw, DataRow row)
        {
            // voucher_head is opened and closed within this method, so the writer is still inside
            // voucher afterwards.
            tw.WriteStartElement("voucher_head");
            tw.WriteElementString("company", GetSetInfoForPrecinct(PrecinctID, "company")); // 账套
            tw.WriteElementString("voucher_type", GetSetInfoForPrecinct(PrecinctID, "voucher_type")); // 凭证类型
            string FiscalYear = string.Empty; // 会计年度
            string AccountingPeriod = string.Empty; // 会计期
            DateTime dateValue = PublicFuction.CNullToDate((object)row["VoucherDate"].ToString());
            // Year and period are cut from the yyyy-MM-dd text: characters 0 to 3 give the year
            // and 5 to 6 the month, which is the default period.
            FiscalYear = dateValue.ToString("yyyy-MM-dd").Substring(0, 4);
            AccountingPeriod = dateValue.ToString("yyyy-MM-dd").Substring(5, 2);
            // For companies 26 and 107, periods are chosen by comparing the date as a yyyyMMdd
            // integer, and most periods run from day 26 of the previous month to day 25. Period 06
            // ends on day 30 of month 6, period 07 starts on day 1 of month 7, and period 12 runs
            // to the end of month 12, so the year never rolls over. Example: day 26 of month 3
            // gives 0326, which lies inside 0326 to 0425, so the period is 04.
            if (new BelleRia.Ado.SystemCompany().CompanyID == 26 || new BelleRia.Ado.SystemCompany().CompanyID == 107)
            {
                Int64 date = Convert.ToInt64(dateValue.ToString("yyyy-MM-dd").Replace("-", ""));
                if (date >= Convert.ToInt64(FiscalYear + "0101") && date <= Convert.ToInt64(FiscalYear + "0125"))
                {
                    AccountingPeriod = "01";
                }
                else if (date >= Convert.ToInt64(FiscalYear + "0126") && date <= Convert.ToInt64(FiscalYear + "0225"))
                {
                    AccountingPeriod = "02";
                }
                else if (date >= Convert.ToInt64(FiscalYear + "0226") && date <= Convert.ToInt64(FiscalYear + "0325"))
                {
                    AccountingPeriod = "03";
                }
                else if (date >= Convert.ToInt64(FiscalYear + "0326") && date <= Convert.ToInt64(FiscalYear + "0425"))
                {
                    AccountingPeriod = "04";
                }
                else if (date >= Convert.ToInt64(FiscalYear + "0426") && date <= Convert.ToInt64(FiscalYear + "0525"))
                {
                    AccountingPeriod = "05";
                }
                else if (date >= Convert.ToInt64(FiscalYear + "0526") && date <= Convert.ToInt64(FiscalYear + "0630"))
                {
                    AccountingPeriod = "06";
                }
                else if (date >= Convert.ToInt64(FiscalYear + "0701") && date <= Convert.ToInt64(FiscalYear + "0725"))
                {
                    AccountingPeriod = "07";
                }
                else if (date >= Convert.ToInt64(FiscalYear + "0726") && date <= Convert.ToInt64(FiscalYear + "0825"))
                {
                    AccountingPeriod = "08";
                }
                else if (date >= Convert.ToInt64(FiscalYear + "0826") && date <= Convert.ToInt64(FiscalYear + "0925"))
                {
                    AccountingPeriod = "09";
                }
                else if (date >= Convert.ToInt64(FiscalYear + "0926") && date <= Convert.ToInt64(FiscalYear + "1025"))
                {
                    AccountingPeriod = "10";
                }
                else if (date >= Convert.ToInt64(FiscalYear + "1026") && date <= Convert.ToInt64(FiscalYear + "1125"))
                {
                    AccountingPeriod = "11";
                }
                else if (date >= Convert.ToInt64(FiscalYear + "1126") && date <= Convert.ToInt64(FiscalYear + "1231"))
                {
                    AccountingPeriod = "12";
                }
            }

            tw.WriteElementString("fiscal_year", FiscalYear);
            tw.WriteElementString("accounting_period", AccountingPeriod); 
            tw.WriteElementString("voucher_id", "0");
            // prepareddate takes the raw VoucherDate text, not the parsed value that produced the
            // year and period.
            tw.WriteElementString("attachment_number", row["AttachCount"].ToString());
            tw.WriteElementString("prepareddate", row["VoucherDate"].ToString());
            //制单人
            string enter = GetInterfaceSetInfo("6", Session["UserID"].ToString());
            // The operator name is looked up in scope 6 keyed by the session UserID; when no value
            // is set, the session UserName is written instead.
            tw.WriteElementString("enter", enter == "" ? Session["UserName"].ToString() : enter);
            tw.WriteElementString("cashier", ""); // 出纳
            tw.WriteElementString("signature", "N");
            tw.WriteElementString("checker", ""); // 审核人
            tw.WriteElementString("posting_date", "");
            tw.WriteElementString("posting_person", "");
            tw.WriteElementString("voucher_making_system", GetSetInfoForPrecinct(PrecinctID, "voucher_making_system")); // 凭证制作系统
            tw.WriteElementString("memo1", "");
            tw.WriteElementString("memo2", "");
            tw.WriteElementString("reserve1", "");
            tw.WriteElementString("reserve2", "");
            tw.WriteEndElement();
            return tw;
        }
        #endregion

        #region 创建辅助核算子节点
        /// <summary>
        /// 创建辅助核算子节点
        /// </summary>
        /// <param name="tw">XmlTextWriter</param>
        /// <param name="row">数据行</param>
        /// <returns>做到这一步的xml writer</returns>
        public XmlTextWriter WriteFile_auxiliary_accounting(XmlTextWriter tw, DataRow row)
        {
            // The auxiliary_accounting block is written only when one of these seven codes is
            // non-empty. ClientCode2 and ClientCode3 are not part of this test, so they appear
            // only inside a block that another code has opened.
            if (row["SZXMCode"].ToString().Length > 0 ||
                row["XJLLXMCode"].ToString().Length > 0 ||
                row["KSFZHSCode"].ToString().Length > 0 ||
                row["XMQSFZHSCode"].ToString().Length > 0 ||
                    row["HouseNumCode"].ToString().Length > 0 || row["ClientCode"].ToString().Length > 0 || row["HouseTypeCode"].ToString().Length > 0)
            {
                tw.WriteStartElement("auxiliary_accounting");
                if (row["SZXMCode"].ToString().Length > 0)
                {
                    tw.WriteStartElement("item");
                    tw.WriteAttributeString("name", "收支项目");
                    // The first two items write the Name column, while the remaining items write
                    // the code value itself.
                    tw.WriteString(row["SZXMName"].ToString());
                    tw.WriteEndElement();
                }
                if (row["XJLLXMCode"].ToString().Length > 0)
                {
                    tw.WriteStartElement("item");
                    tw.WriteAttributeString("name", "现金流量项目");
                    tw.WriteString(row["XJLLXMName"].ToString());
                    tw.WriteEndElement();
                }
                if (row["KSFZHSCode"].ToString().Length > 0)
                {
                    tw.WriteStartElement("item");
                    tw.WriteAttributeString("name", "客商辅助核算");
                    tw.WriteString(row["KSFZHSCode"].ToString());
                    tw.WriteEndElement();
                }
                if (row["XMQSFZHSCode"].ToString().Length > 0)
                {
                    tw.WriteStartElement("item");
                    tw.WriteAttributeString("name", "项目期数辅助核算");
                    tw.WriteString(row["XMQSFZHSCode"].ToString());
                    tw.WriteEndElement();
                }
				if (row["HouseNumCode"].ToString().Length > 0)
				{
					tw.WriteStartElement("item");
					tw.WriteAttributeString("name", "门牌号辅助核算");
					tw.WriteString(row["HouseNumCode"].ToString());
					tw.WriteEndElement();
				}
                if (row["ClientCode"].ToString().Length > 0)
                {
                    tw.WriteStartElement("item");
                    tw.WriteAttributeString("name", "购房客户辅助核算");
                    tw.WriteString(row["ClientCode"].ToString());
                    tw.WriteEndElement();
                }
                // A second and third buyer code reuse the same item name as ClientCode, so up to
                // three such items can appear.
                if (row["ClientCode2"].ToString().Length > 0)
                {
                    tw.WriteStartElement("item");
                    tw.WriteAttributeString("name", "购房客户辅助核算");
                    tw.WriteString(row["ClientCode2"].ToString());
                    tw.WriteEndElement();
                }
                if (row["ClientCode3"].ToString().Length > 0)
                {
                    tw.WriteStartElement("item");
                    tw.WriteAttributeString("name", "购房客户辅助核算");
                    tw.WriteString(row["ClientCode3"].ToString());
                    tw.WriteEndElement();
                }
                if (row["HouseTypeCode"].ToString().Length > 0)
                {
                    tw.WriteStartElement("item");
                    tw.WriteAttributeString("name", "房屋类别辅助核算");
                    tw.WriteString(row["HouseTypeCode"].ToString());
                    tw.WriteEndElement();
                }
                tw.WriteEndElement();
            }
            return tw;
        }
        #endregion

        #region 创建文件
        /// <summary>
        /// 创建文件
        /// </summary>
        public XmlTextWriter CreateFile(string FileFullName)
        {
            // Writes only the declaration and the open root; the writer must later be finished
            // through CloseFile.
            XmlTextWriter tw = WriteFile_ufinterface(FileFullName);
            return tw;
        }
        #endregion

        #region 
        /// <summary>
        /// 写入文件
        /// </summary>
        /// <param name="tw">XmlTextWriter</param>
        /// <param name="row">数据行</param>
        private void WriteFile(XmlTextWriter tw, DataRow row, int EntryID)
        {
            string DDebitCode = row["DebitCode"].ToString();
            string DCreditCode = row["CreditCode"].ToString();
            // Balance is parsed as a decimal, so an empty or non-numeric value throws, and Export
            // then closes the file and rethrows.
            Decimal DBalance = Decimal.Parse(row["Balance"].ToString());
            string DRemark = row["Remark"].ToString();

            tw.WriteStartElement("entry");
            tw.WriteElementString("entry_id", EntryID.ToString());
            // account_code takes the credit code when one is present and the debit code otherwise.
            tw.WriteElementString("account_code", DCreditCode.Length > 0 ? DCreditCode : DDebitCode);
            tw.WriteElementString("abstract", DRemark);
            tw.WriteElementString("settlement", "");
            tw.WriteElementString("document_id", "");
            tw.WriteElementString("document_date", "");
            tw.WriteElementString("currency", "人民币");
            tw.WriteElementString("unit_price", "");
            tw.WriteElementString("exchange_rate1", "");
            tw.WriteElementString("exchange_rate2", "0");
            // A non-empty DebitCode puts the balance into the debit amounts with zero credit;
            // otherwise the balance goes into the credit amounts. Only the credit branch adds an
            // empty detail element.
            if (DDebitCode.Length > 0)
            {
                tw.WriteElementString("debit_quantity", "0");
                tw.WriteElementString("primary_debit_amount", DBalance.ToString());
                tw.WriteElementString("secondary_debit_amount", "");
                tw.WriteElementString("natural_debit_currency", DBalance.ToString());

                tw.WriteElementString("credit_quantity", "0");
                tw.WriteElementString("primary_credit_amount", "0");
                tw.WriteElementString("secondary_credit_amount", "");
                tw.WriteElementString("natural_credit_currency", "0");

                tw.WriteElementString("bill_type", "");
                tw.WriteElementString("bill_id", "");
                tw.WriteElementString("bill_date", "");
            }
            else
            {
                tw.WriteElementString("debit_quantity", "0");
                tw.WriteElementString("primary_debit_amount", "0");
                tw.WriteElementString("secondary_debit_amount", "");
                tw.WriteElementString("natural_debit_currency", "0");

                tw.WriteElementString("credit_quantity", "0");
                tw.WriteElementString("primary_credit_amount", DBalance.ToString());
                tw.WriteElementString("secondary_credit_amount", "");
                tw.WriteElementString("natural_credit_currency", DBalance.ToString());

                tw.WriteElementString("bill_type", "");
                tw.WriteElementString("bill_id", "");
                tw.WriteElementString("bill_date", "");
                tw.WriteElementString("detail", "");
            }

            // Auxiliary items are written inside the entry, before the entry is closed.
            WriteFile_auxiliary_accounting(tw, row);
            tw.WriteEndElement();
        }
        #endregion

        #region 关闭文件
        /// <summary>
        /// 关闭文件
        /// </summary>
        private void CloseFile(XmlTextWriter tw)
        {
            // Closes the last open element, which is the ufinterface root only because Export has
            // already closed voucher_body and voucher; it then ends the document and releases the
            // file.
            tw.WriteEndElement();
            tw.WriteEndDocument();
            tw.Flush();
            tw.Close();
        }
        #endregion
    }
}
