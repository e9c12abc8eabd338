/*
 * Writes an XML file in the ufinterface format with billtype defdoc, in UTF-8. Each DataTable row
 * becomes one bill entry built from ItemType, ItemTypeShortName, JobCode and JobName, plus the
 * precinct's company setting. Export opens the file on the first row, appends a complete bill for
 * each row and closes the root on the last row. While the file is open, the writer is kept in the
 * session under FileHandler. Unlike the voucher export, rows are not grouped, so their order only
 * sets the order of the bills.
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
    public class ExportUFIDA65ForSalesXMZHDA
    {
        private HttpSessionState Session;
        private string PrecinctID = string.Empty;
        private string IsDelete = "0";

        private string Company = "";

        public ExportUFIDA65ForSalesXMZHDA(HttpSessionState Session, string PrecinctID)
        {
            this.Session = Session;
            this.PrecinctID = PrecinctID;
            Company = GetSetInfoForPrecinct(PrecinctID, "company");
        }
        public ExportUFIDA65ForSalesXMZHDA(HttpSessionState Session, string PrecinctID, string IsDelete)
        {
            this.Session = Session;
            this.PrecinctID = PrecinctID;
            this.IsDelete = IsDelete;
            Company = GetSetInfoForPrecinct(PrecinctID, "company");
        }

        /// <summary>
        /// A null or empty table creates no file. The writer is created on the first row and closed
        /// only after the last row.
        /// </summary>
        public void Export(DataTable dt, string FileFullName)
        {
            if (dt != null)
            {
                XmlTextWriter tw = null;
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    if (i == 0)
                    { tw = CreateFile(FileFullName); Session["FileHandler"] = tw; }
                    if (i > 0 && tw == null)
                    { tw = Session["FileHandler"] as XmlTextWriter; }

                    WriteFile(tw, dt.Rows[i]);

                    if (i == dt.Rows.Count - 1)
                    {
                        CloseFile(tw);
                        Session.Remove("FileHandler");
                    }
                }
            }
        }

        private static string SqlText(string value)
        {
            return (value ?? "").Replace("'", "''");
        }

        /// <summary>
        /// Works like the voucher export's lookup: the precinct's own row sorts before the shared
        /// PrecinctID 0 row, and an empty first value falls back to the second row.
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
        /// Creates an indented UTF-8 writer and opens the ufinterface root with roottag rootorg;
        /// the root stays open until CloseFile.
        /// </summary>
        public XmlTextWriter WriteFile_ufinterface(string FileFullName)
        {
            string EncodingName = "UTF-8";
            XmlTextWriter tw_All = new XmlTextWriter(FileFullName, Encoding.GetEncoding(EncodingName));
            tw_All.Formatting = Formatting.Indented;
            tw_All.WriteStartDocument();

            tw_All.WriteStartElement("ufinterface");

            tw_All.WriteAttributeString("account", "develop");
            tw_All.WriteAttributeString("billtype", "defdoc");
            tw_All.WriteAttributeString("businessunitcode", "");
            tw_All.WriteAttributeString("filename", "");
            tw_All.WriteAttributeString("groupcode", "001");
            tw_All.WriteAttributeString("isexchange", "Y");
            tw_All.WriteAttributeString("orgcode", "");
            tw_All.WriteAttributeString("receiver", "");
            tw_All.WriteAttributeString("replace", "Y");
            tw_All.WriteAttributeString("roottag", "rootorg");
            tw_All.WriteAttributeString("sender", "default");

            return tw_All;
        }


        /// <summary>
        /// Opens a bill element whose id is ItemTypeShortName followed by JobCode, so AB and 001
        /// give AB001. The element is left open for WriteFile_basdoc_head.
        /// </summary>
        public XmlTextWriter WriteFile_basdoc(XmlTextWriter tw, DataRow row)
        {
            tw.WriteStartElement("bill");
            tw.WriteAttributeString("id", row["ItemTypeShortName"].ToString() + row["JobCode"].ToString());
            return tw;
        }

        /// <summary>
        /// Writes the billhead fields, taking pk_defdoclist from ItemType and code and name from
        /// the row. It then closes both billhead and the bill opened by WriteFile_basdoc, so the
        /// two calls must run as a pair in that order.
        /// </summary>
        public XmlTextWriter WriteFile_basdoc_head(XmlTextWriter tw, DataRow row)
        {
            tw.WriteStartElement("billhead");
            tw.WriteElementString("pk_defdoclist", row["ItemType"].ToString());
            tw.WriteElementString("pk_defdoc", "");
            tw.WriteElementString("pk_group", "001");
            tw.WriteElementString("pk_org", Company);
            tw.WriteElementString("code", row["JobCode"].ToString());
            tw.WriteElementString("name", row["JobName"].ToString());
            tw.WriteElementString("shortname", "");
            tw.WriteElementString("mnecode", "");
            tw.WriteElementString("pid", "");
            tw.WriteElementString("memo", "");
            tw.WriteEndElement();//billhead
            tw.WriteEndElement();//bill

            return tw;
        }

        public XmlTextWriter CreateFile(string FileFullName)
        {
            XmlTextWriter tw = WriteFile_ufinterface(FileFullName);

            return tw;
        }

        /// <summary>
        /// Each row becomes one self-contained bill, so no element stays open between rows.
        /// </summary>
        private void WriteFile(XmlTextWriter tw, DataRow row)
        {
            WriteFile_basdoc(tw, row);
            WriteFile_basdoc_head(tw, row);
        }

        /// <summary>
        /// Closes the ufinterface root, ends the document, and then flushes and releases the file.
        /// </summary>
        private void CloseFile(XmlTextWriter tw)
        {
            tw.WriteEndElement();
            tw.WriteEndDocument();
            tw.Flush();
            tw.Close();
        }

    }
}
