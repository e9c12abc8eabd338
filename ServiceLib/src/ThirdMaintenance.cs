/*
 * Builds the repair-handling document for an external purchasing system and records that system's
 * feedback. GetInfo runs a stored procedure with the business ID and type, and maps the first row
 * to DATA. When that row carries a FileID, it attaches ITEM entries with absolute URLs built from
 * the current HTTP request. It then serializes DATA to namespace-free XML through a writer that
 * declares UTF-8. CreateResult hands the feedback to Service for logging and returns a JSON
 * Result/Message pair, while UnderTakeRelationEntity is a plain holder for
 * organisation-to-approver assignments.
 */
using BelleRia.Base;
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Data.SqlClient;
namespace ServiceLib
{
    /// <summary>
    /// 维修处理表单服务类
    /// </summary>
    public class ThirdBPM_ThirdMaintenance
    {
        /// <summary>
        /// 获取维修处理业务单数据
        /// </summary>
        /// <param name="strBOID">招采系统业务单号</param>
        /// <param name="type">单据类型</param>
        /// <returns></returns>
        public string GetInfo(string strBOID, int type)
        {
            
            // strBOID goes in as the BigInt value of @ID and type as @type; these two names must
            // match what Services_GetThirdRepair declares.
            ParameterList ps = new ParameterList();
            ps.addParameter("@ID", SqlDbType.BigInt, 0, strBOID);
            ps.addParameter("@type", SqlDbType.Int, 0, type);
            DataSet ds = new DataSet();
            //取业务单基本信息
            BelleRia.DataSource.RunProc("Services_GetThirdRepair", ps, ds);
            // With no result table or no rows, the caller gets an empty string rather than an XML
            // document, so callers must test for "" before parsing.
            if (ds.Tables.Count < 1 || ds.Tables[0].Rows.Count < 1) return "";
            DataTable dtResult = ds.Tables[0];
            // NSList maps each result row onto a DATA instance, but only the first row is used and
            // any further rows are ignored.
            NSList<DATA> data = new NSList<DATA>(dtResult);
            DATA CurrItem = data[0];
            List<ITEM> list = new List<ITEM>();
            // The same Service object is reused below for the attachment lookup.
            Service baseService=new Service();
            #region 获得附件明细
            // A FileID of zero or less skips the lookup entirely and leaves ATTACHMENTS as mapped
            // from the row.
            if (CurrItem.FileID > 0)
            {
                // The returned table must expose FileName and FileSize columns, which are read
                // directly in the loop below.
                var result = baseService.getfilename(CurrItem.FileID);
                BelleRia.Ado.SystemFile.FileInfo FileInfo = new BelleRia.Ado.SystemFile.FileInfo();
                //临时加入附件路径
                string strPath = HttpContext.Current.Request.Url.PathAndQuery;
                string url = HttpContext.Current.Request.Url.AbsoluteUri.Replace(strPath, "/");
                if (result.Rows.Count > 0)
                {
                    foreach (DataRow dr in result.Rows)
                    {
                        // The stored location of each attachment row comes from the file info
                        // built from that row.
                        FileInfo = BelleRia.Ado.SystemFile.GetFileInfo(dr);
                        string filepath = FileInfo.URL;
                        ITEM item = new ITEM();
                        item.FILENAME = dr["FileName"].ToString();
                        item.URL = filepath.Contains("http") ? filepath : url + filepath;
                        // Integer division truncates to whole kilobytes, so 1500 gives 1 and
                        // anything under 1024 gives 0; int.Parse throws on an empty, non-numeric
                        // or out-of-range FileSize.
                        item.FILESIZE = int.Parse(dr["FileSize"].ToString()) / 1024;
                        list.Add(item);
                    }
                }
                // Once FileID is positive the list is assigned even if no rows came back, so the
                // XML then carries an empty ATTACHMENTS element.
                CurrItem.ATTACHMENTS = list;
            }
            #endregion
            // A single empty prefix/namespace pair stops XmlSerializer from adding its default xsi
            // and xsd declarations to the root element.
            XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
            //移除不需要的前缀命名空间
            ns.Add("", "");
            //现在XML没有Namespace与前缀了
            XmlSerializer xs = new XmlSerializer(CurrItem.GetType());
            // Utf8StringWriter makes the XmlWriter write encoding="utf-8" in the XML declaration
            // instead of the UTF-16 a plain StringWriter reports.
            using (StringWriter sw = new Utf8StringWriter())
            {
                using (XmlWriter xw = XmlWriter.Create(sw))
                {
                    xs.Serialize(xw, CurrItem, ns);
                    return sw.ToString();
                }
            }

        }
        /// <summary>
        /// 外联采方反馈结果
        /// </summary>
        /// <param name="strBSID">外部业务系统标识：送招采系统的主叫系统标识（固定：BPM）</param>
        /// <param name="strBOID">外部业务系统里面的业务单编号（唯一）：区分具体某个维修处理流程的唯一标识</param>
        /// <param name="bSuccess">是否成功：送招采系统的OA系统，BPM系统发起的流程是否创建成功：成功：1，失败：0</param>
        /// <param name="iProcInstID">流程实例ID：创建BPM流程成功后，会产生一个流程实例ID，外联采购接口需要成功后，将此ID返回</param>
        /// <param name="strMessage">备注：如果流程创建失败，记录失败原因</param>
        /// <returns></returns>
        public string CreateResult(string strBSID, string strBOID, bool bSuccess, int iProcInstID, string strMessage)
        {
 
            // The logging itself, and the meaning of each ReturnCode value, live in
            // Service.AddServicesThirdBPMlog_Create; this method only reshapes its answer.
            Service impls=new Service();
            ReturnCode code = impls.AddServicesThirdBPMlog_Create(strBSID, strBOID, bSuccess, iProcInstID, strMessage);
            // Result is true for any Code of zero or above, so zero counts as success and only
            // negative codes report failure; Message is passed through unchanged.
            var returnvalue = new
            {
                Result = code.Code >= 0,
                Message = code.Message
            };
            // The anonymous object becomes JSON with exactly two members, Result and Message,
            // which is the whole reply the caller sees.
            string json = PublicFunction.Object2Json(returnvalue);
            return json;
        }

        /// <summary>
        /// 序列化自定义类
        /// </summary>
        public class DATA: NSEntityBase
        {
            #region 业务单信息
            /// <summary>
            /// 发起日期 时间
            /// </summary>
            public string startDate { get; set; }

            /// <summary>
            /// 发起人
            /// </summary>
            public string startUser { get; set; }

            /// <summary>
            /// 发起人部门
            /// </summary>
            public string startDep { get; set; }

            /// <summary>
            /// 服务商编码
            /// </summary>
            public string serviceCode { get; set; }

            /// <summary>
            /// 项目名称
            /// </summary>
            public string project { get; set; }

            /// <summary>
            /// 提交类型
            /// </summary>
            public string submitType { get; set; }

            /// <summary>
            /// 责任人类型
            /// </summary>
            public string dutyType { get; set; }

            /// <summary>
            /// 责任单位
            /// </summary>
            public string companyNameThird { get; set; }

            /// <summary>
            /// 责任合同编号
            /// </summary>
            public string contractCodeThird { get; set; }

            /// <summary>
            /// 责任合同名称
            /// </summary>
            public string contractNameThird { get; set; }

            /// <summary>
            /// 责任金额
            /// </summary>
            public decimal amount { get; set; }

            /// <summary>
            /// 备注内容
            /// </summary>
            public string remark { get; set; }

            /// <summary>
            /// 责任单位1-运服
            /// </summary>
            public string companyNameYF { get; set; }

            /// <summary>
            /// 承担金额1-运服
            /// </summary>
            public decimal dutyAmountYF { get; set; }

            /// <summary>
            /// 责任合同编号1-运服
            /// </summary>
            public string contractCodeYF { get; set; }

            /// <summary>
            /// 责任合同名称1-运服
            /// </summary>
            public string contractNameYF { get; set; }

            /// <summary>
            /// 责任单位2-集服
            /// </summary>
            public string companyNameJF { get; set; }

            /// <summary>
            /// 承担金额2-集服
            /// </summary>
            public decimal dutyAmountJF { get; set; }

            /// <summary>
            /// 责任合同编号2-集服
            /// </summary>
            public string contractCodeJF { get; set; }

            /// <summary>
            /// 责任合同名称2-集服
            /// </summary>
            public string contractNameJF { get; set; }

            /// <summary>
            /// 服务事宜名称
            /// </summary>
            public string serviceTitle { get; set; }

            /// <summary>
            /// 维修类型
            /// </summary>
            public string serviceType { get; set; }

            /// <summary>
            /// 报修人
            /// </summary>
            public string serviceTo { get; set; }

            /// <summary>
            /// 报修状态
            /// </summary>
            public string serviceState { get; set; }

            /// <summary>
            /// 受理日期
            /// </summary>
            public string acceptDate { get; set; }

            /// <summary>
            /// 受理人
            /// </summary>
            public string submitUser { get; set; }

            /// <summary>
            /// 报修详情
            /// </summary>
            public string submitDetail { get; set; }

            /// <summary>
            /// 是否经常性维修
            /// </summary>
            public string isMaintenancePer { get; set; }

            /// <summary>
            /// 默认金额
            /// </summary>
            public decimal amountDefault { get; set; }

            /// <summary>
            /// 项目编码
            /// </summary>
            public string projectCodeList { get; set; }

            /// <summary>
            /// 项目名称
            /// </summary>
            public string ProjectName { get; set; }
            /// <summary>
            /// 附件信息ID
            /// </summary>
            [XmlIgnore]
            public long FileID { get; set; }

            /// <summary>
            /// 明细信息
            /// </summary>
            public List<ITEM> ATTACHMENTS { get; set; }

            #endregion

            #region 审核历史
            /// <summary>
            /// 创建ID
            /// </summary>
            [XmlIgnore]
            public new long ID { get; set; }

            /// <summary>
            /// 备注
            /// </summary>
            [XmlIgnore]
            public string Remark { get; set; }

            /// <summary>
            /// 创建人/上传人
            /// </summary>
            [XmlIgnore]
            public long CreateUserID { get; set; }

            /// <summary>
            /// 创建人/上传人姓名
            /// </summary>
            [XmlIgnore]
            public string CreateUserName { get; set; }

            /// <summary>
            /// 修改人
            /// </summary>
            [XmlIgnore]
            public long UpdateUserID { get; set; }

            /// <summary>
            /// 修改人姓名
            /// </summary>
            [XmlIgnore]
            public string UpdateUserName { get; set; }
            /// <summary>
            /// 修改时间
            /// </summary>
            [XmlIgnore]
            public DateTime UpdateDateTime { get; set; }


            /// <summary>
            /// 发起时间
            /// </summary>
            [XmlIgnore]
            public DateTime CreateDateTime { get; set; }
            #endregion

        }
        /// <summary>
        /// 序列化自定义类
        /// </summary>
        [Serializable]
        public class ITEM
        {
            /// <summary>
            /// 附件名称
            /// </summary>
            public string FILENAME { get; set; } //附件名称
            /// <summary>
            /// 附件路径
            /// </summary>
            public string URL { get; set; }//附件路径 url
            /// <summary>
            /// 文件大小
            /// </summary>
            public int FILESIZE { get; set; }//附件大小  （单位K）
        }
        /// <summary>
        /// StringWriter always holds UTF-16 text in memory, but XmlWriter copies the writer's
        /// Encoding into the declaration; overriding it to UTF-8 changes only that declared name,
        /// not the characters returned by ToString.
        /// </summary>
        private class Utf8StringWriter : StringWriter
        {
            public override Encoding Encoding
            {
                get
                {
                    return Encoding.UTF8;
                }
            }
        }
    }


    /// <summary>
    /// UnderTakeRelationEntity实体类
    /// </summary>
    public class UnderTakeRelationEntity
    {
        /// <summary>
        /// Leaves every field at its default, with null strings, zero IDs and DateTime.MinValue
        /// dates, until properties are set one by one.
        /// </summary>
        public UnderTakeRelationEntity()
        { }
        /// <summary>
        /// Copies all fifteen values straight into the backing fields with no checks. Many
        /// neighbouring parameters are strings, so swapping for example houseID and houseName still
        /// compiles and silently stores them in the wrong fields.
        /// </summary>
        public UnderTakeRelationEntity(long iD, string houseID, string houseName, string areaUserID, string areaUserName, string leaderUserID, string leaderUserName, string managerUserID, string managerUserName, long createUserID, string createUserName, DateTime createDate, long updateUserID, string updateUserName, DateTime updateDate)
        {
            _ID = iD;
            _HouseID = houseID;
            _HouseName = houseName;
            _AreaUserID = areaUserID;
            _AreaUserName = areaUserName;
            _LeaderUserID = leaderUserID;
            _LeaderUserName = leaderUserName;
            _ManagerUserID = managerUserID;
            _ManagerUserName = managerUserName;
            _CreateUserID = createUserID;
            _CreateUserName = createUserName;
            _CreateDate = createDate;
            _UpdateUserID = updateUserID;
            _UpdateUserName = updateUserName;
            _UpdateDate = updateDate;
        }
        #region Model
        /// <summary>
        /// Backing fields for the properties below; each property reads and writes its field
        /// directly, so these fields are the only state the class holds.
        /// </summary>
        private long _ID;
        private string _HouseID;
        private string _HouseName;
        private string _AreaUserID;
        private string _AreaUserName;
        private string _LeaderUserID;
        private string _LeaderUserName;
        private string _ManagerUserID;
        private string _ManagerUserName;
        private long _CreateUserID;
        private string _CreateUserName;
        private DateTime _CreateDate;
        private long _UpdateUserID;
        private string _UpdateUserName;
        private DateTime _UpdateDate;
        /// <summary>
        /// 序号ID
        /// </summary>
        public long ID
        {
            // The setter stores any value, zero and negative included, without validation.
            set { _ID = value; }
            get { return _ID; }
        }
        /// <summary>
        /// 组织ID
        /// </summary>
        public string HouseID
        {
            // HouseID is kept as a string, unlike the long ID above, so no numeric format is
            // enforced.
            set { _HouseID = value; }
            get { return _HouseID; }
        }
        /// <summary>
        /// 组织名称
        /// </summary>
        public string HouseName
        {
            // A null or empty name is accepted and returned unchanged.
            set { _HouseName = value; }
            get { return _HouseName; }
        }
        /// <summary>
        /// 对应监理/综合部经理ID
        /// </summary>
        public string AreaUserID
        {
            // The approver user IDs are strings, whereas CreateUserID and UpdateUserID are longs,
            // so comparing them needs a conversion.
            set { _AreaUserID = value; }
            get { return _AreaUserID; }
        }
        /// <summary>
        /// 对应监理/综合部经理名称
        /// </summary>
        public string AreaUserName
        {
            // The name is kept apart from AreaUserID, and nothing here keeps the two consistent.
            set { _AreaUserName = value; }
            get { return _AreaUserName; }
        }
        /// <summary>
        /// 对应5级权签-项目负责人ID
        /// </summary>
        public string LeaderUserID
        {
            // Stored as given, just like AreaUserID.
            set { _LeaderUserID = value; }
            get { return _LeaderUserID; }
        }
        /// <summary>
        /// 对应5级权签-项目负责人名称
        /// </summary>
        public string LeaderUserName
        {
            // Paired with LeaderUserID only by convention; nothing links the two.
            set { _LeaderUserName = value; }
            get { return _LeaderUserName; }
        }
        /// <summary>
        /// 对应11级权签（大额或公司定额以上）或10级权签（公司定额及以下）人员ID
        /// </summary>
        public string ManagerUserID
        {
            // A single ID field covers both approval levels named in the summary, so the class
            // does not record which level applies.
            set { _ManagerUserID = value; }
            get { return _ManagerUserID; }
        }
        /// <summary>
        /// 对应11级权签（大额或公司定额以上）或10级权签（公司定额及以下）人员名称
        /// </summary>
        public string ManagerUserName
        {
            // Stored as given, independent of ManagerUserID.
            set { _ManagerUserName = value; }
            get { return _ManagerUserName; }
        }
        /// <summary>
        /// 创建人/上传人
        /// </summary>
        public long CreateUserID
        {
            // Holds a numeric ID that defaults to 0 when the parameterless constructor is used.
            set { _CreateUserID = value; }
            get { return _CreateUserID; }
        }
        /// <summary>
        /// 创建人/上传人姓名
        /// </summary>
        public string CreateUserName
        {
            // No link is enforced between this name and CreateUserID.
            set { _CreateUserName = value; }
            get { return _CreateUserName; }
        }
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreateDate
        {
            // Stays DateTime.MinValue unless set, which code saving this entity may need to
            // handle.
            set { _CreateDate = value; }
            get { return _CreateDate; }
        }
        /// <summary>
        /// 修改人
        /// </summary>
        public long UpdateUserID
        {
            // Defaults to 0, like CreateUserID, when never assigned.
            set { _UpdateUserID = value; }
            get { return _UpdateUserID; }
        }
        /// <summary>
        /// 修改人姓名
        /// </summary>
        public string UpdateUserName
        {
            // Stored as given, without being checked against UpdateUserID.
            set { _UpdateUserName = value; }
            get { return _UpdateUserName; }
        }
        /// <summary>
        /// 修改时间
        /// </summary>
        public DateTime UpdateDate
        {
            // Nothing updates this automatically on changes, so callers must set it themselves.
            set { _UpdateDate = value; }
            get { return _UpdateDate; }
        }
        #endregion Model

    }
}
