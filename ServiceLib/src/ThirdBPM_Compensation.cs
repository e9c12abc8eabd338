/*
 * Builds an XML document describing one record loaded by a stored procedure, and logs the result
 * reported back for a process instance. GetInfo runs the procedure, maps the first row of the
 * first table onto DATA, and fills DATA.ATTACHMENTS with an ITEM for each file row when the record
 * has a file ID. The object is then serialized to XML with no namespace declarations. CreateResult
 * passes the reported outcome to Service for logging and returns a small JSON object. DATA and
 * ITEM define the XML shape, and members marked XmlIgnore stay out of the output.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Web;
using System.Xml;
using System.Xml.Serialization;

using BelleRia.Base;
using System.Data;

namespace ServiceLib
{
    public class ThirdBPM_Compensation
    {
        /// <summary>
        /// strBOID is bound as a BigInt parameter and type as an Int. The method returns an empty
        /// string instead of XML when the procedure yields no table or no rows.
        /// </summary>
        public string GetInfo(string strBOID, int type)
        {
            ParameterList pList = new ParameterList();
            pList.addParameter("@ID", SqlDbType.BigInt, 0, strBOID);
            pList.addParameter("@type", SqlDbType.Int, 0, type);

            DataSet ds = new DataSet();
            BelleRia.DataSource.RunProc("Services_GetThirdRepair", pList, ds);

            // Both checks are needed because a procedure can return no result set at all, or a
            // result set with zero rows.
            if (ds.Tables.Count < 1|| ds.Tables[0].Rows.Count<1)
            {
                return "";
            }

            // Only the first row is used, and any further rows are ignored.
            NSList<DATA> dlist = new NSList<DATA>(ds.Tables[0]);
            DATA m = dlist[0];

            #region 附件序列
            List<ITEM> Attachs = new List<ITEM>();
            Service bz = new Service();
            // A FileID of 0 or less skips the attachment lookup, so ATTACHMENTS keeps whatever
            // value the row mapping left in it.
            if (m.FileID > 0)
            {
                DataTable dzFile = bz.getfilename(m.FileID);
                BelleRia.Ado.SystemFile.FileInfo fileinfo = new BelleRia.Ado.SystemFile.FileInfo();
                string surl = HttpContext.Current.Request.Url.PathAndQuery;
                string jUrl = HttpContext.Current.Request.Url.AbsoluteUri.Replace(surl, "/");
                if (dzFile.Rows.Count > 0)
                {
                    foreach (DataRow dr in dzFile.Rows)
                    {
                        fileinfo = BelleRia.Ado.SystemFile.GetFileInfo(dr);
                        string url = fileinfo.URL;
                        ITEM item = new ITEM();
                        item.FILENAME = dr["FileName"].ToString();
                        // URLs that already contain "http" are kept as they are, and other URLs
                        // are prefixed with the site root.
                        item.URL = url.Contains("http") ? url : jUrl + url;
                        // Integer division truncates the size to whole kilobytes, so 1500 bytes
                        // becomes 1 and anything under 1024 becomes 0. int.Parse throws on an
                        // empty, non-numeric or out-of-range FileSize value.
                        item.FILESIZE = int.Parse(dr["FileSize"].ToString()) / 1024;
                        Attachs.Add(item);
                    }
                }
                // This line runs even when no file rows were found, which gives an empty list and
                // an empty ATTACHMENTS element.
                m.ATTACHMENTS = Attachs;
            }
            #endregion

            // Mapping the empty prefix to an empty namespace stops the serializer from adding the
            // default xsi and xsd namespace declarations to the root element.
            XmlSerializerNamespaces nsSerializer = new XmlSerializerNamespaces();
            nsSerializer.Add("", "");

            // The root element takes the type name DATA because no XmlRoot override is given.
            XmlSerializer serializer = new XmlSerializer(m.GetType());
            // The UTF-8 writer makes the XML declaration say utf-8. A plain StringWriter would
            // report utf-16.
            using (Utf8StringWriter writer = new Utf8StringWriter())
            {
                using (XmlWriter xmlWriter = XmlWriter.Create(writer))
                {
                    serializer.Serialize(xmlWriter, m, nsSerializer);
                    return writer.ToString();
                }
            }


        }

        /// <summary>
        /// XmlWriter reads the Encoding property of its TextWriter to decide the encoding written
        /// in the declaration. Only that property is changed here.
        /// </summary>
        private class Utf8StringWriter : StringWriter
        {
            public override Encoding Encoding
            {
                get
                {
                    return System.Text.Encoding.UTF8;
                }
            }
        }


        /// <summary>
        /// The log call receives all five arguments unchanged. state is true when the returned Code
        /// is zero or greater, and msg carries the returned Message.
        /// </summary>
        public string CreateResult(string strBSID, string strBOID, bool bSuccess, int iProcInstID, string strMessage)
        {

            Service bz = new Service();
            var o= bz.AddServicesThirdBPMlog_Create(strBSID, strBOID, bSuccess, iProcInstID, strMessage);

            return PublicFunction.Object2Json(new {state=(o.Code>=0),msg=o.Message });
        }

        #region XML 配置信息 	
        /// <summary>
        /// Each public property without XmlIgnore becomes a child element with exactly the
        /// property's name, so renaming a property changes the XML that consumers see. remark is
        /// serialized, but Remark, which differs only in case, is ignored.
        /// </summary>
        [Serializable]
        public class DATA : NSEntityBase
        {
            private string _startDate;
            private string _startUser;
            private string _startDep;
            private string _serviceCode;
            private string _project;
            private string _submitType;
            private string _dutyType;
            private decimal _amount;
            private string _remark;
            private string _companyNameYF;
            private decimal _dutyAmountYF;
            private string _contractCodeYF;
            private string _contractNameYF;
            private string _companyNameJF;
            private decimal _dutyAmountJF;
            private string _contractCodeJF;
            private string _contractNameJF;
            private string _serviceTitle;
            private string _serviceType;
            private string _serviceTo;
            private string _serviceState;
            private string _acceptDate;
            private string _submitUser;
            private string _submitDetail;
            private string _isMaintenancePer;
            private decimal _amountDefault;
            private string _projectCodeList;
            private string _ProjectName;

            private List<ITEM> _items;

            private long _ID;
            private string _Remark;
            private long _CreateUserID;
            private string _CreateUserName;
            private long _UpdateUserID;
            private string _UpdateUserName;
            private DateTime _UpdateDateTime;
            private DateTime _CreateDateTime;
            /// <summary>
            /// The default of 0 means no attachment lookup unless the mapped row supplies a
            /// positive value.
            /// </summary>
            private long _FileID = 0L;
            [XmlIgnore]
            public long FileID
            {
                get { return _FileID; }
                set { _FileID = value; }
            }

            public string startDate { get => _startDate; set => _startDate = value; }
            public string startUser { get => _startUser; set => _startUser = value; }
            public string startDep { get => _startDep; set => _startDep = value; }
            public string serviceCode { get => _serviceCode; set => _serviceCode = value; }
            public string project { get => _project; set => _project = value; }
            public string submitType { get => _submitType; set => _submitType = value; }
            public string dutyType { get => _dutyType; set => _dutyType = value; }
            public decimal amount { get => _amount; set => _amount = value; }
            public string remark { get => _remark; set => _remark = value; }
            public string companyNameYF { get => _companyNameYF; set => _companyNameYF = value; }
            public decimal dutyAmountYF { get => _dutyAmountYF; set => _dutyAmountYF = value; }
            public string contractCodeYF { get => _contractCodeYF; set => _contractCodeYF = value; }
            public string contractNameYF { get => _contractNameYF; set => _contractNameYF = value; }
            public string companyNameJF { get => _companyNameJF; set => _companyNameJF = value; }
            public decimal dutyAmountJF { get => _dutyAmountJF; set => _dutyAmountJF = value; }
            public string contractCodeJF { get => _contractCodeJF; set => _contractCodeJF = value; }
            public string contractNameJF { get => _contractNameJF; set => _contractNameJF = value; }
            public string serviceTitle { get => _serviceTitle; set => _serviceTitle = value; }
            public string serviceType { get => _serviceType; set => _serviceType = value; }
            public string serviceTo { get => _serviceTo; set => _serviceTo = value; }
            public string serviceState { get => _serviceState; set => _serviceState = value; }
            public string acceptDate { get => _acceptDate; set => _acceptDate = value; }
            public string submitUser { get => _submitUser; set => _submitUser = value; }
            public string submitDetail { get => _submitDetail; set => _submitDetail = value; }
            public string isMaintenancePer { get => _isMaintenancePer; set => _isMaintenancePer = value; }
            public decimal amountDefault { get => _amountDefault; set => _amountDefault = value; }
            public string projectCodeList { get => _projectCodeList; set => _projectCodeList = value; }
            public string ProjectName { get => _ProjectName; set => _ProjectName = value; }
            /// <summary>
            /// XmlSerializer writes this list as an ATTACHMENTS element with one ITEM child per
            /// entry. A null list omits the element.
            /// </summary>
            public List<ITEM> ATTACHMENTS { get => _items; set => _items = value; }
            [XmlIgnore]
            public long ID { get => _ID; set => _ID = value; }
            [XmlIgnore]
            public string Remark { get => _Remark; set => _Remark = value; }
            [XmlIgnore]
            public long CreateUserID { get => _CreateUserID; set => _CreateUserID = value; }
            [XmlIgnore]
            public string CreateUserName { get => _CreateUserName; set => _CreateUserName = value; }
            [XmlIgnore]
            public long UpdateUserID { get => _UpdateUserID; set => _UpdateUserID = value; }
            [XmlIgnore]
            public string UpdateUserName { get => _UpdateUserName; set => _UpdateUserName = value; }
            [XmlIgnore]
            public DateTime UpdateDateTime { get => _UpdateDateTime; set => _UpdateDateTime = value; }
            [XmlIgnore]
            public DateTime CreateDateTime { get => _CreateDateTime; set => _CreateDateTime = value; }
        }

        /// <summary>
        /// Describes one attachment. FILESIZE holds whole kilobytes as computed in GetInfo, not
        /// bytes.
        /// </summary>
        [Serializable]
        public class ITEM
        {
            private string _FileName;
            private string _Url;
            private int _FileSize;

            public string FILENAME { get => _FileName; set => _FileName = value; }
            public string URL { get => _Url; set => _Url = value; }
            public int FILESIZE { get => _FileSize; set => _FileSize = value; }
        }

        #endregion
    }
}
