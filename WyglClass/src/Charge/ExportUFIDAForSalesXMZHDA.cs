/*
 * Writes a DataTable of project rows to a UTF-8 XML base-document file for import, one complete
 * basdoc per row inside a ufinterface root. Export creates the file on the first row, keeps the
 * writer in Session under "FileHandler", and closes the root and the file after the last row. The
 * root's proc attribute is add or delete depending on IsDelete. Company, sender and receiver come
 * from per-precinct settings, with the shared row as fallback.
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
    public class ExportUFIDAForSalesXMZHDA
    {
        /// <summary>
        /// Holds the open writer under "FileHandler" while an export runs.
        /// </summary>
        HttpSessionState Session;
        string PrecinctID = string.Empty;
        /// <summary>
        /// "1" writes proc delete in the root; any other value, including the default "0", writes
        /// add.
        /// </summary>
        string IsDelete = "0";
        #region 构造函数
        public ExportUFIDAForSalesXMZHDA(HttpSessionState Session, string PrecinctID)
        {
            this.Session = Session;
            this.PrecinctID = PrecinctID;
        }
        public ExportUFIDAForSalesXMZHDA(HttpSessionState Session, string PrecinctID, string IsDelete)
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
            // A null or empty table creates no file, because creation happens only at the first
            // row.
            if (dt != null)
            {
                XmlTextWriter tw = null;
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    if (i == 0)
                    {
                        tw = CreateFile(FileFullName);
                        Session["FileHandler"] = tw;
                    }
                    if (i > 0 && tw == null)
                    {
                        // Falls back to the writer parked in the session when no local writer is
                        // held.
                        tw = Session["FileHandler"] as XmlTextWriter;
                    }
                    WriteFile(tw, dt.Rows[i]);
                    // After the last row the root and document are closed and the session slot is
                    // cleared.
                    if (i == dt.Rows.Count - 1)
                    {
                        CloseFile(tw);
                        Session.Remove("FileHandler");
                    }
                }
            }
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal.
        /// </summary>
        private static string EscapeSqlString(string value)
        {
            return (value ?? "").Replace("'", "''");
        }

        /// <summary>
        /// Canonical number text or NULL, for splicing into SQL unquoted.
        /// </summary>
        private static string ToSqlNumber(string value)
        {
            long number;
            return long.TryParse(value, out number) ? number.ToString() : "NULL";
        }

        #region 获取接口中的账套信息
        /// <summary>
        /// Returns the precinct's own value for Key, or the shared PrecinctID 0 value when the
        /// precinct's value is empty or missing; returns empty when neither row exists.
        /// </summary>
        public string GetSetInfoForPrecinct(string PrecinctID, string Key)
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
        #endregion

        #region 文件头
        /// <summary>
        /// 文件头
        /// </summary>
        /// <param name="FileFullName">文件全名</param>
        public XmlTextWriter WriteFile_ufinterface(string FileFullName)
        {
            // Root attributes mark a project base document, with receiver and sender taken from
            // the xmzhda settings keys.
            string coding = "UTF-8";
            XmlTextWriter tw = new XmlTextWriter(FileFullName, Encoding.GetEncoding(coding));
            tw.Formatting = Formatting.Indented;
            tw.WriteStartDocument();

            tw.WriteStartElement("ufinterface");
            tw.WriteAttributeString("account", "1");
            tw.WriteAttributeString("billtype", "bsjobbas");
            tw.WriteAttributeString("filename", "bsjobbas3afb22f031092");
            tw.WriteAttributeString("isexchange", "Y");
            tw.WriteAttributeString("receiver", GetSetInfoForPrecinct(PrecinctID, "xmzhda_receiver"));
            tw.WriteAttributeString("replace", "Y");
            if (IsDelete == "1")
            {
                tw.WriteAttributeString("proc", "delete");
            }
            else
            {
                tw.WriteAttributeString("proc", "add");
            }
            tw.WriteAttributeString("roottag", "basdoc");
            tw.WriteAttributeString("subbilltype", "");
            tw.WriteAttributeString("sender", GetSetInfoForPrecinct(PrecinctID, "xmzhda_sender"));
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
        public XmlTextWriter WriteFile_basdoc(XmlTextWriter tw, DataRow row)
        {
            tw.WriteStartElement("basdoc");
            // The id joins ItemTypeShortName and JobCode with no separator, so AB and 001 give
            // AB001. Basdoc is left open for WriteFile_basdoc_head to close.
            tw.WriteAttributeString("id", row["ItemTypeShortName"].ToString() + row["JobCode"].ToString());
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
        public XmlTextWriter WriteFile_basdoc_head(XmlTextWriter tw, DataRow row)
        {
            tw.WriteStartElement("basdoc_head");
            tw.WriteElementString("pk_jobbasfil", "");
            tw.WriteElementString("pk_jobtype", row["ItemType"].ToString());
            // pk_corp reads the same khda_company setting that the customer export uses for its
            // company.
            tw.WriteElementString("pk_corp", GetSetInfoForPrecinct(PrecinctID, "khda_company"));
            tw.WriteElementString("jobcode", row["JobCode"].ToString());
            tw.WriteElementString("jobname", row["JobName"].ToString());
            tw.WriteElementString("begindate", "");
            tw.WriteElementString("forecastenddate", "");
            tw.WriteElementString("enddate", "");
            tw.WriteElementString("finishedflag", "");
            tw.WriteElementString("def1", "");
            tw.WriteElementString("def2", "");
            tw.WriteElementString("def3", "");
            tw.WriteElementString("def4", "");
            tw.WriteElementString("def5", "");
            tw.WriteElementString("def6", "");
            tw.WriteElementString("def7", "");
            tw.WriteElementString("def8", "");
            tw.WriteElementString("def9", "");
            tw.WriteElementString("def10", "");
            tw.WriteElementString("def20", "");
            tw.WriteElementString("def11", "");
            tw.WriteElementString("def12", "");
            tw.WriteElementString("def13", "");
            tw.WriteElementString("def14", "");
            tw.WriteElementString("def15", "");
            tw.WriteElementString("def16", "");
            tw.WriteElementString("def17", "");
            tw.WriteElementString("def18", "");
            tw.WriteElementString("def19", "");
            tw.WriteEndElement();
            // These two closes end basdoc_head and then the basdoc opened by WriteFile_basdoc.
            tw.WriteEndElement();
            return tw;
        }
        #endregion

        #region 创建文件
        /// <summary>
        /// 创建文件
        /// </summary>
        public XmlTextWriter CreateFile(string FileFullName)
        {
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
        private void WriteFile(XmlTextWriter tw, DataRow row)
        {
            // The order is required, because the head method closes the element the first method
            // opens.
            WriteFile_basdoc(tw, row);
            WriteFile_basdoc_head(tw, row);
        }
        #endregion

        #region 关闭文件
        /// <summary>
        /// 关闭文件
        /// </summary>
        private void CloseFile(XmlTextWriter tw)
        {
            // Only the ufinterface root is still open here, since every basdoc has already been
            // closed.
            tw.WriteEndElement();
            tw.WriteEndDocument();
            tw.Flush();
            tw.Close();
        }
        #endregion
    }
}
