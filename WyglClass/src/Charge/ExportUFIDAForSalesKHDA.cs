/*
 * Writes a DataTable of customer rows to a UTF-8 XML base-document file for import. Export creates
 * the file and its ufinterface root on the first row, writes one complete basdoc element per row,
 * and closes the root and the file after the last row. Each basdoc has an id made from the
 * customer code and house ID, and its basdoc_head takes the company and area values from settings
 * tables. The area comes from the house's ancestor chain, with the precinct as fallback. The open
 * writer stays in Session under "FileHandler" until the last row is written.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Xml;
using System.Web.SessionState;
using BelleRia;

namespace WyglClass.Charge
{
    public class ExportUFIDAForSalesKHDA
    {
        /// <summary>
        /// Holds the open writer under "FileHandler" while an export runs.
        /// </summary>
        HttpSessionState Session;
        /// <summary>
        /// Precinct whose settings fill the header attributes and company, and the fallback key in
        /// the area lookup.
        /// </summary>
        string PrecinctID = string.Empty;
        #region 构造函数
        public ExportUFIDAForSalesKHDA(HttpSessionState Session, string PrecinctID)
        {
            this.Session = Session;
            this.PrecinctID = PrecinctID;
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
        /// Doubles each single quote so the value can sit inside a quoted SQL literal; null becomes
        /// an empty string.
        /// </summary>
        private static string EscapeSqlString(string value)
        {
            return (value ?? "").Replace("'", "''");
        }

        /// <summary>
        /// Returns the canonical number text, or NULL for text that is not a whole number, because
        /// the result is spliced into SQL unquoted.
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

        /// <summary>
        /// Returns the first AttributeValue for AttributeKey in the numeric scope, or empty when
        /// none is stored.
        /// </summary>
        public string GetInterfaceSetInfo(string AttributeScope, string AttributeKey)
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

        #region 获取属性ID
        public string GetInterfaceSetInfoForArea(string AttributeScope, string HouseID)
        {
            string AttributeValue = "";
            string SqlText = @"declare @AreaID bigint 
declare @PrecinctID bigint 
select @PrecinctID = " + ToSqlNumber(PrecinctID) + @"
select @AreaID = dbo.Get_StrArrayStrOfIndex(AncestorID,'|',4) from CRM_HouseInfo where ID = " + ToSqlNumber(HouseID) + @" 
if exists (select 1 from Wygl_Charge_K3Interface
                             where AttributeKey = @AreaID  and AttributeScope = " + ToSqlNumber(AttributeScope) + @" and len(AttributeValue) > 0)
begin 
    select AttributeValue from Wygl_Charge_K3Interface where AttributeKey = @AreaID  and AttributeScope = " + ToSqlNumber(AttributeScope) + @" 
end 
else 
begin 
    select AttributeValue from Wygl_Charge_K3Interface where AttributeKey = @PrecinctID  and AttributeScope = " + ToSqlNumber(AttributeScope) + @" 
end 
";
            DataTable dtTemp = new DataTable();
            DataSource.Query(SqlText, null, dtTemp);
            if (dtTemp.Rows.Count > 0)
            {
                AttributeValue = dtTemp.Rows[0]["AttributeValue"].ToString();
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
            // This file is UTF-8, unlike the gb2312 voucher export; receiver and sender come from
            // the khda settings keys.
            string coding = "UTF-8";
            XmlTextWriter tw = new XmlTextWriter(FileFullName, Encoding.GetEncoding(coding));
            tw.Formatting = Formatting.Indented;
            tw.WriteStartDocument();

            // The ufinterface root is left open here and is closed only by CloseFile.
            tw.WriteStartElement("ufinterface");
            tw.WriteAttributeString("account", "1");
            tw.WriteAttributeString("billtype", "bscubas");
            tw.WriteAttributeString("filename", "bscubas3afb22f031092");
            tw.WriteAttributeString("isexchange", "Y");
            tw.WriteAttributeString("receiver", GetSetInfoForPrecinct(PrecinctID, "khda_receiver"));
            tw.WriteAttributeString("replace", "Y");
            tw.WriteAttributeString("proc", "add");
            tw.WriteAttributeString("roottag", "basdoc");
            tw.WriteAttributeString("subbilltype", "");
            tw.WriteAttributeString("sender", GetSetInfoForPrecinct(PrecinctID, "khda_sender"));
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
            // Opens basdoc without closing it, because WriteFile_basdoc_head closes it. Example:
            // KSFZHSCode K01 and HouseID 88 give id K01_88.
            tw.WriteStartElement("basdoc");
            //id采用客商辅助核算唯一码加房屋主键
            tw.WriteAttributeString("id", row["KSFZHSCode"].ToString() + "_" + row["HouseID"].ToString());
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
            // pk_areacl uses scope 16 of the area lookup for this row's house.
            tw.WriteStartElement("basdoc_head");
            // 客商基本档案ID
            tw.WriteElementString("pk_cubasdoc", "");
            // 公司
            tw.WriteElementString("company", GetSetInfoForPrecinct(PrecinctID, "khda_company"));
            //区域分类
            tw.WriteElementString("pk_areacl", GetInterfaceSetInfoForArea("16", row["HouseID"].ToString()));
            // 隶属公司
            tw.WriteElementString("pk_corp1", "");
            // 隶属客商
            tw.WriteElementString("pk_cubasdoc1", "");
            //客户码
            tw.WriteElementString("custcode", row["KSFZHSCode"].ToString());
            //客户名称
            tw.WriteElementString("custname", row["KSFZHSName"].ToString());
            //客户类型
            tw.WriteElementString("custprop", "0");
            //客户简称
            tw.WriteElementString("custshortname", row["KSFZHSName"].ToString());
            //通讯地址
            tw.WriteElementString("conaddr", "");
            //信用额度
            tw.WriteElementString("creditmny", "");
            tw.WriteElementString("def1", "");
            tw.WriteElementString("def10", "");
            tw.WriteElementString("def11", "");//形成方式
            tw.WriteElementString("def12", "");
            tw.WriteElementString("def13", "");

            tw.WriteElementString("def14", "");
            tw.WriteElementString("def15", "");
            tw.WriteElementString("def16", "");
            tw.WriteElementString("def17", "");
            tw.WriteElementString("def18", "");
            tw.WriteElementString("def19", "");
            tw.WriteElementString("def2", "");
            tw.WriteElementString("def20", "");
            tw.WriteElementString("def3", "");
            tw.WriteElementString("def4", "");
            tw.WriteElementString("def5", "");
            tw.WriteElementString("def6", "");
            tw.WriteElementString("def7", "");
            tw.WriteElementString("def8", "");
            tw.WriteElementString("def9", "");
            tw.WriteElementString("drpnodeflag", "N");
            //经济类型
            tw.WriteElementString("ecotype", "");
            tw.WriteElementString("bp1", "");
            tw.WriteElementString("bp2", "");
            tw.WriteElementString("bp3", "");
            tw.WriteElementString("email", "");
            tw.WriteElementString("engname", "");
            tw.WriteElementString("fax1", "");
            tw.WriteElementString("fax2", "");
            tw.WriteElementString("freecustflag", "N");
            tw.WriteElementString("isconnflag", "N");
            tw.WriteElementString("legalbody", "");
            tw.WriteElementString("linkman1", "");
            tw.WriteElementString("linkman2", "");
            tw.WriteElementString("linkman3", "");
            tw.WriteElementString("memo", "");
            tw.WriteElementString("mnecode", "");
            tw.WriteElementString("mobilephone1", "");
            tw.WriteElementString("mobilephone2", "");
            tw.WriteElementString("mobilephone3", "");
            tw.WriteElementString("phone1", "");
            tw.WriteElementString("phone2", "");
            tw.WriteElementString("phone3", "");
            tw.WriteElementString("registerfund", "");
            tw.WriteElementString("saleaddr", "");
            tw.WriteElementString("taxpayerid", "");
            tw.WriteElementString("trade", "");
            tw.WriteElementString("url", "");
            tw.WriteElementString("zipcode", "");
            tw.WriteElementString("custtype", "");
            // These two closes end basdoc_head and then the basdoc opened by WriteFile_basdoc, so
            // the two methods must run as a pair and in that order.
            tw.WriteEndElement();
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
        private void WriteFile(XmlTextWriter tw, DataRow row)
        {
            // Each row yields one complete basdoc; rows are not grouped, so repeated rows produce
            // repeated elements.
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
            // Each basdoc is already closed at this point, so the only open element left is the
            // ufinterface root.
            tw.WriteEndElement();
            tw.WriteEndDocument();
            tw.Flush();
            tw.Close();
        }
        #endregion
    }
}
