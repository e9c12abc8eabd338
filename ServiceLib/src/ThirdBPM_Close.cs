/*
 * Builds the XML document that an external workflow system reads for closing a service order, and
 * records the result that the workflow sends back. GetInfo loads one closing record by ID through
 * Service.findServiceClose and maps it into a DATA object. It adds an ITEM for each attached file,
 * then serializes the whole object to UTF-8 XML. CreateResult passes the workflow's outcome to
 * Service.AddServicesCloselog_Create and reports the return code as a small JSON object. GetInfo
 * reads the current HttpContext to build file URLs, so it needs a live web request whenever the
 * record has attachments.
 */
using System;
using BelleRia.Base;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Xml;
using System.Text;
using System.IO;
using System.Xml.Serialization;

namespace ServiceLib
{
    public class ThirdBPM_Close
    {

        /// <summary>
        /// Returns the serialized DATA as a string. It throws when no service matches the given ID.
        /// </summary>
        public string GetInfo(string strBOID)
        {
            //obj返回的
            Service serServices = new Service();
            long lBOID;
            // A non-numeric strBOID parses to 0. The filter then becomes " And A.ID=0", and the
            // method ends at the row-count check unless a row with ID 0 exists.
            long.TryParse(strBOID, out lBOID);
            string strWhere = string.Format(" And A.ID={0}", lBOID);
            DataTable myDtServices = serServices.findServiceClose(strWhere);
            // Only the first row is used when the filter matches more than one.
            if (myDtServices.Rows.Count < 1) { throw new Exception("无法查询到单据，请确认参数正确！"); }
            NSList<Entity.ServiceEntity> MylistServices = new NSList<ServiceLib.Entity.ServiceEntity>(myDtServices);
            Entity.ServiceEntity myServiceEntity = MylistServices[0]; ;

            //obj返回对象
            DATA mydata = new DATA();
            // Dates with a year outside 1900–3000 become an empty string rather than a formatted
            // value. For example, an unset DateTime has year 1 and turns into "". The same rule
            // applies to DispatchingTime and SubmitDate.
            mydata.AppointDate = myServiceEntity.AppointDate.Year >= 1900 && myServiceEntity.AppointDate.Year <= 3000 ? myServiceEntity.AppointDate.ToString("yyyy-MM-dd") : "";
            mydata.PurveyCompanyName = myServiceEntity.PurveyCompanyName;
            mydata.ContactName = myServiceEntity.ContactName;
            mydata.ContactPhone = myServiceEntity.ContactPhone;
            mydata.Content = myServiceEntity.Content;
            mydata.CustomerName = myServiceEntity.CustomerName;
            mydata.CustomerRoomID = myServiceEntity.CustomerRoomName;
            mydata.DelayDays = myServiceEntity.DelayDays;
            mydata.DispatchingTime = myServiceEntity.DispatchingTime.Year >= 1900 && myServiceEntity.DispatchingTime.Year <= 3000 ? myServiceEntity.DispatchingTime.ToString("yyyy-MM-dd") : "";
            mydata.DispatchingUserName = myServiceEntity.DispatchingUserName;
            mydata.OrderDepartmentName = myServiceEntity.OrderDepartmentName;
            mydata.OrderUserName = myServiceEntity.OrderUserName;
            mydata.Remark = myServiceEntity.CustomerRemark;
            mydata.ServiceID = myServiceEntity.ServicesID;
            mydata.ServiceLevelName = myServiceEntity.LevelName;
            mydata.ServiceTypeName = myServiceEntity.ServiceTypeName;
            mydata.SourcesName = myServiceEntity.SourcesName;
            mydata.SubmitDate = myServiceEntity.SubmitDate.Year >= 1900 && myServiceEntity.SubmitDate.Year <= 3000 ? myServiceEntity.SubmitDate.ToString("yyyy-MM-dd") : "";
            mydata.SubmitDetail = myServiceEntity.SubmitDetail;
            mydata.SubmitReason = myServiceEntity.SubmitReason;
            mydata.SubmitTitle = myServiceEntity.SubmitTitle;
            mydata.SubmitUser = myServiceEntity.SubmitUser;
            mydata.TaskContent = myServiceEntity.TaskContent;
            mydata.Title = myServiceEntity.Title;
            mydata.ProjectCodeList = myServiceEntity.ProjectCode;
            mydata.ProjectName = myServiceEntity.myProjectName;
            

            //附件
            List<ITEM> listItem = new List<ITEM>();
            // A FileID of 0 or less skips the file lookup, and ATTACHMENTS is then an empty list
            // rather than null.
            if (myServiceEntity.FileID > 0)
            {
                DataTable dtFile = serServices.getfilename(myServiceEntity.FileID);
                BelleRia.Ado.SystemFile.FileInfo fi = new BelleRia.Ado.SystemFile.FileInfo();
                string strPath = HttpContext.Current.Request.Url.PathAndQuery;
                string strPath2 = HttpContext.Current.Request.Url.AbsoluteUri.Replace(strPath, "/");
                if (dtFile.Rows.Count > 0)
                {
                    foreach (DataRow dr in dtFile.Rows)
                    {
                        fi = BelleRia.Ado.SystemFile.GetFileInfo(dr);
                        string strURL = fi.URL;
                        ITEM item = new ITEM();
                        item.FILENAME = dr["FileName"].ToString();
                        // A stored URL that contains "http" is used as it is. Any other URL is
                        // appended to the site root, so a relative URL should not begin with "/",
                        // or the result has a double slash.
                        item.URL = strURL.Contains("http") ? strURL : strPath2 + strURL;
                        // The size is converted to whole kilobytes by integer division, so 1500
                        // bytes becomes 1 and anything under 1024 bytes becomes 0. int.Parse
                        // throws if FileSize is empty or not an integer.
                        item.FILESIZE = int.Parse(dr["FileSize"].ToString()) / 1024;
                        listItem.Add(item);
                    }
                }
            }
            mydata.ATTACHMENTS = listItem;


            // Adding an empty prefix and namespace keeps the serializer from writing the xsi and
            // xsd namespace declarations on the root element.
            XmlSerializerNamespaces ns = new XmlSerializerNamespaces();//设定命名空间
            ns.Add("", "");
            XmlSerializer xmlSerializer = new XmlSerializer(mydata.GetType());
            // The UTF-8 writer makes the XML declaration say utf-8. A plain StringWriter would
            // report utf-16.
            using (var sww = new Utf8StringWriter())
            {
                using (XmlWriter writer = XmlWriter.Create(sww))
                {
                    xmlSerializer.Serialize(writer, mydata, ns);
                    return sww.ToString();
                }
            }
            
        }

        /// <summary>
        /// The result is state true when the log call's return code is 0 or more, and false
        /// otherwise. msg carries the return code's message, whichever way the state goes.
        /// </summary>
        public string CreateResult(string strBOID, bool bSuccess, int iProcInstID, string strMessage)
        {
            Service serService = new Service();
            ReturnCode rc = serService.AddServicesCloselog_Create(strBOID, bSuccess, iProcInstID, strMessage);
            
            var dic = new { state = (rc.Code >= 0), msg = rc.Message };
            return PublicFunction.Object2Json(dic);
        }

        /// <summary>
        /// StringWriter reports UTF-16 by default. Overriding Encoding changes only the encoding
        /// named in the XML declaration, while the returned text is still a .NET string.
        /// </summary>
        private class Utf8StringWriter : StringWriter
        {
            public override Encoding Encoding
            {
                get { return Encoding.UTF8; }
            }
        }

        /// <summary>
        /// The root object of the XML. XmlSerializer writes each public property as a child element
        /// named exactly like the property, so renaming a property changes the output the workflow
        /// receives.
        /// </summary>
        [Serializable]
        public class DATA
        {
            private string _ServiceID;
            public string ServiceID
            {
                get { return _ServiceID; }
                set { _ServiceID = value; }
            }

            private string _CustomerRoomID;
            public string CustomerRoomID
            {
                get { return _CustomerRoomID; }
                set { _CustomerRoomID = value; }
            }

            private string _CustomerName;
            public string CustomerName
            {
                get { return _CustomerName; }
                set { _CustomerName = value; }
            }

            private string _Remark;
            public string Remark
            {
                get { return _Remark; }
                set { _Remark = value; }
            }

            private string _ContactName;
            public string ContactName
            {
                get { return _ContactName; }
                set { _ContactName = value; }
            }

            private string _ContactPhone;
            public string ContactPhone
            {
                get { return _ContactPhone; }
                set { _ContactPhone = value; }
            }

            private string _ServiceTypeName;
            public string ServiceTypeName
            {
                get { return _ServiceTypeName; }
                set { _ServiceTypeName = value; }
            }

            private string _ServiceLevelName;
            public string ServiceLevelName
            {
                get { return _ServiceLevelName; }
                set { _ServiceLevelName = value; }
            }

            private string _SourcesName;
            public string SourcesName
            {
                get { return _SourcesName; }
                set { _SourcesName = value; }
            }

            private string _AppointDate;
            public string AppointDate
            {
                get { return _AppointDate; }
                set { _AppointDate = value; }
            }

            private string _Title;
            public string Title
            {
                get { return _Title; }
                set { _Title = value; }
            }

            private string _Content;
            public string Content
            {
                get { return _Content; }
                set { _Content = value; }
            }

            private string _DispatchingTime;
            public string DispatchingTime
            {
                get { return _DispatchingTime; }
                set { _DispatchingTime = value; }
            }

            private string _OrderUserName;
            public string OrderUserName
            {
                get { return _OrderUserName; }
                set { _OrderUserName = value; }
            }

            private string _DispatchingUserName;
            public string DispatchingUserName
            {
                get { return _DispatchingUserName; }
                set { _DispatchingUserName = value; }
            }

            private string _OrderDepartmentName;
            public string OrderDepartmentName
            {
                get { return _OrderDepartmentName; }
                set { _OrderDepartmentName = value; }
            }

            private int _DelayDays;
            public int DelayDays
            {
                get { return _DelayDays; }
                set { _DelayDays = value; }
            }

            private string _SubmitTitle;
            public string SubmitTitle
            {
                get { return _SubmitTitle; }
                set { _SubmitTitle = value; }
            }

            private string _SubmitReason;
            public string SubmitReason
            {
                get { return _SubmitReason; }
                set { _SubmitReason = value; }
            }

            private string _PurveyCompanyName;
            public string PurveyCompanyName
            {
                get { return _PurveyCompanyName; }
                set { _PurveyCompanyName = value; }
            }

            private string _TaskContent;
            public string TaskContent
            {
                get { return _TaskContent; }
                set { _TaskContent = value; }
            }

            private string _SubmitDate;
            public string SubmitDate
            {
                get { return _SubmitDate; }
                set { _SubmitDate = value; }
            }

            private string _SubmitUser;
            public string SubmitUser
            {
                get { return _SubmitUser; }
                set { _SubmitUser = value; }
            }

            /// <summary>
            /// Each list entry is serialized as an ITEM element inside an ATTACHMENTS element.
            /// </summary>
            private List<ITEM> _ATTACHMENTS;
            public List<ITEM> ATTACHMENTS
            {
                get { return _ATTACHMENTS; }
                set { _ATTACHMENTS = value; }
            }


            /// <summary>
            /// 客户意见详细说明
            /// </summary>
            private string _SubmitDetail;
            public string SubmitDetail
            {
                get { return _SubmitDetail; }
                set { _SubmitDetail = value; }
            }


            /// <summary>
            /// Filled from the entity's ProjectCode, so the element name here differs from the
            /// source field name.
            /// </summary>
            private string _ProjectCodeList;
            public string ProjectCodeList
            {
                get { return _ProjectCodeList; }
                set { _ProjectCodeList = value; }
            }

            private string _ProjectName;
            public string ProjectName
            {
                get { return _ProjectName; }
                set { _ProjectName = value; }
            }
        }

        /// <summary>
        /// One attached file. Its property names become the element names FILENAME, URL and
        /// FILESIZE.
        /// </summary>
        [Serializable]
        public class ITEM
        {
            private string _FILENAME;
            public string FILENAME
            {
                get { return _FILENAME; }
                set { _FILENAME = value; }
            }

            private string _URL;
            public string URL
            {
                get { return _URL; }
                set { _URL = value; }
            }

            /// <summary>
            /// The size in whole kilobytes, rounded down, as computed in GetInfo.
            /// </summary>
            private int _FILESIZE;
            public int FILESIZE
            {
                get { return _FILESIZE; }
                set { _FILESIZE = value; }
            }
        }





    }
    
}
