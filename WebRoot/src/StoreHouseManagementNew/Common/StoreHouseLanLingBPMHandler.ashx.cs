/*
 * Sends warehouse bills to an external BPM service over SOAP and can recall or abandon the
 * processes it starts. The bill types are purchase requests, purchase and non-purchase stock-in,
 * requisition and transfer stock-out, scrap disposal and inventory counts. ProcessRequest reads
 * Action, HouseId and userAccount, then dispatches. Each Send method loads a bill header and its
 * detail rows, and a Format method turns them into an XML fragment whose formValues element holds
 * hand-built JSON. FormatXmlData wraps that fragment in a SOAP envelope, and SendBPM posts it and
 * stores the returned process ID through UpdateIncident. HouseId, kept in ProID, selects the
 * per-project database that WyglConn returns. Every action writes its result as raw text through
 * ResponseData; an exception becomes a JSON ReturnCode, and an unknown Action writes nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.SessionState;
using WyglClass.StoreHouseNew.Entity;
using System.Data;
using System.Text;
using BelleRia.Base;
using BelleRia.Ado;
using System.Xml;
using WyglClass;
using Newtonsoft.Json;
using WyglClass.StoreHouseNew.Entity.Enums;
using System.Data.SqlClient;
using PrideNex;
using System.Security;
namespace WebRoot.StoreHouseManagementNew.Common
{
    /// <summary>
    /// StoreHouseLanLingBPMHandler 的摘要说明
    /// </summary>
    public class StoreHouseLanLingBPMHandler : BasePage, IHttpHandler, IRequiresSessionState
    {
        /// <summary>
        /// Captured when the handler object is constructed. Because IsReusable returns false,
        /// ASP.NET builds a new instance for each request, so this field always refers to the
        /// request being handled. The Send and BPM methods read their query values (CID, Incident,
        /// ProcessName) through this field. ProcessRequest reads the same values through
        /// HttpContext.Current directly.
        /// </summary>
        HttpRequest Request = HttpContext.Current.Request;
        HttpResponse Response = HttpContext.Current.Response;
        /// <summary>
        /// Project (house) ID taken from the HouseId query value in ProcessRequest. WyglConn reads
        /// it on every access to find the project database. A value of zero or below, including a
        /// missing HouseId, makes WyglConn return null, and callers then fall back to their default
        /// data source.
        /// </summary>
        private long mProID;
        public long ProID
        {
            get { return mProID; }
            set { mProID = value; }
        }
        /// <summary>
        /// 域账号
        /// </summary>
        private string muserAccount;
        /// <summary>
        /// Holds the requested account only when it equals the signed-in SystemUsers.Account,
        /// compared without regard to letter case; ProcessRequest clears it otherwise.
        /// CreatorLoginName uses it when it is non-empty and falls back to SystemUsers.Account when
        /// it is empty. The creator sent to the service is therefore the signed-in account in every
        /// case, differing at most in letter case.
        /// </summary>
        public string userAccount
        {
            get { return muserAccount; }
            set { muserAccount = value; }
        }

        /// <summary>
        /// Entry point for every call. It sets ProID and userAccount first, because WyglConn and
        /// CreatorLoginName depend on them, then runs the action named by Action. Any exception
        /// thrown inside an action is caught here. This includes an IndexOutOfRangeException when a
        /// bill ID finds no header row and row 0 is read. The exception is written back as a
        /// serialized ReturnCode with Code -100 and the exception message as Summary.
        /// </summary>
        public void ProcessRequest(HttpContext context)
        {
            try
            {
                // A missing Action becomes an empty string. An empty string matches no case in the
                // switch, so the request ends without writing anything to the response.
                string Action = HttpContext.Current.Request["Action"] != null ? HttpContext.Current.Request["Action"].ToString() : String.Empty;
                // Must run before any action, since several queries pass WyglConn, which is
                // derived from this value on each read.
                ProID = PublicFuction.CNullToInt(HttpContext.Current.Request["HouseId"]);
                userAccount = PublicFuction.CNullToStr(HttpContext.Current.Request["userAccount"]);
                // Example: a request with userAccount "ABC" from a session whose account is "abc"
                // keeps "ABC". Any other value, or no value, leaves the field empty, so
                // CreatorLoginName then uses the session account.
                if (!string.Equals(userAccount, SystemUsers.Account, StringComparison.OrdinalIgnoreCase)) userAccount = string.Empty;
                // Each case label is the exact Action string the client sends, and the comparison
                // is case-sensitive. A case added here needs a matching Send or BPM method that
                // writes its own result through ResponseData.
                switch (Action)
                {
                    case "SendApplyBuyBillBPM"://申请单
                        SendApplyBuyBillBPM();
                        break;
                    case "SendApplyBuyBillRKBPM"://购置入库单
                        SendApplyBuyBillRKBPM();
                        break;
                    case "SendUnBuyInStockBPM"://非购置入库单
                        SendUnBuyInStockBPM();
                        break;
                    case "SendOutStockBPM"://领用出库单
                        SendOutStockBPM();
                        break;
                    case "SendMoveBillBPM"://调拨出库单
                        SendMoveBillBPM();
                        break;
                    case "SendBFCLBillBPM"://报废处置单
                        SendBFCLBillBPM();
                        break;
                    case "SendInventoryBPM"://盘点
                        SendInventoryBPM();
                        break;
                    case "BPMGetBack"://蓝凌BPM撤回
                        BPMGetBack();
                        break;
                    case "BPMGiveUp"://蓝凌BPM废弃
                        BPMGiveUp();
                        break;
                }
            }
            catch (Exception ex)
            {
                // Failures come back as JSON ReturnCode text. Successful actions instead write the
                // service reply, a duplicate-submission message, or a split Summary as plain text.
                // Clients must therefore handle both shapes.
                ReturnCode RC = new ReturnCode();
                RC.Code = -100;
                RC.Summary = ex.Message;
                ResponseData(JsonConvert.SerializeObject(RC));
            }
        }
        #region 资产购置
        /// <summary>
        /// （BPM）发起申请单
        /// </summary>
        protected void SendApplyBuyBillBPM()
        {
            #region 验证条件
            //单据ID
            long CID = PublicFuction.CNullToInt64(Request["CID"]);
            // Incident is the existing BPM process ID when the purchase request is being
            // resubmitted. Empty or "0" means a first submission. This value changes the fields
            // the formatter emits (fdId and flowParam), the SOAP operation FormatXmlData chooses,
            // and what UpdateIncident writes back.
            string Incident = PublicFuction.CNullToStr(Request["Incident"]);
            // The header query is expected to return at least one row, and row 0 supplies HouseId
            // and BPMURL. An unknown CID throws when row 0 is read, and the client receives the
            // -100 reply.
            DataTable dt = new WyglClass.StoreHouseNew.AssetBuy().QueryBillInfo(CID);
            // Detail rows come one per material line. They include the FID and PicFileID columns
            // that the formatter uses to build picture links.
            DataTable DetailDt = new WyglClass.StoreHouseNew.AssetBuy().QueryBillDetailInfoAndFile(CID);
            long ProjectID = PublicFuction.CNullToInt64(dt.Rows[0]["HouseId"]);
            // The BPMURL stored on the bill decides which service address SendBPM uses. An empty
            // value takes the same address as one containing "://oa".
            string BPMUrl = PublicFuction.CNullToStr(dt.Rows[0]["BPMURL"]);
            // The order is fixed: build the bill fragment, wrap it in the envelope, then send it.
            // SendBPM only posts XML; it does not build it.
            string XmlData = FormatApplyBuyBillXml(dt, DetailDt, ProjectID, Incident);
            string ApplyInfoXmlData = FormatXmlData(XmlData, Incident);
            // SH_AssetBuyBill is the table SendBPM reads for its duplicate-submission check.
            // UpdateIncident writes the new process ID and status into the same table.
            string rlt = SendBPM(ApplyInfoXmlData, CID, Incident, "SH_AssetBuyBill", BPMUrl);
            // The result may be the service's JSON reply, the raw SOAP text when parsing fails, or
            // the duplicate-submission message.
            ResponseData(rlt);
            #endregion
        }
        /// <summary>
        ///  资产购置请求单 ， 格式化
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="DetailDt"></param>
        /// <param name="ProjectId"></param>
        /// <param name="Incident"></param>
        /// <returns></returns>
        private string FormatApplyBuyBillXml(DataTable dt, DataTable DetailDt, long ProjectId, string Incident)
        {
            // Builds the document fields and the formValues JSON for a purchase request. Detail
            // columns are collected into parallel lists in one loop over DetailDt, so index i of
            // every list describes the same detail row. Each list is later sent as one JSON array
            // under a composite table.column key. The header row supplies the flat fields.
            // Attachments found through the header's FileID become a second table.
            StringBuilder detail = new StringBuilder();
            decimal BillTotalMoney = 0;
            List<string> MaterialCode = new List<string>();
            List<string> MaterialName = new List<string>();
            string enumText = "";
            List<string> MaterialTypeName = new List<string>();
            List<string> Code = new List<string>();
            List<string> Brand = new List<string>();
            List<string> Spec = new List<string>();
            List<string> Model = new List<string>();
            List<string> Unit = new List<string>();
            List<string> Amount = new List<string>();
            List<string> TotalMoney = new List<string>();
            List<string> BuyReason = new List<string>();
            List<string> StockAmount = new List<string>();
            List<string> StockModelAmount = new List<string>();
            List<string> MinUnitName = new List<string>();
            List<string> Supplier = new List<string>();
            List<string> SupplierContact = new List<string>();
            List<string> PicFileID = new List<string>();
            // Base address for a row's picture: the current host, the image page and the project
            // ID, with the file ID appended per row. It is XML-escaped because it ends up inside
            // the text of the formValues element; for example "&" becomes "&amp;" and is restored
            // when the receiver parses the XML.
            string fileUrl = "https://" + Request.Url.Authority + "/OfficeManagement/SystemManager/system/imgshow.aspx?ProjectId=" + ProjectId + "&fileid=";
            fileUrl = SecurityElement.Escape(fileUrl);
            List<string> Remark = new List<string>();
            List<string> Price = new List<string>();
            List<string> ContractCode = new List<string>();//合约编码
            foreach (DataRow dr in DetailDt.Rows)
            {
                // Escapes the row in place, so every value read below is already XML-escaped and
                // has its double quotes JSON-escaped. It must run before any value is copied. The
                // change is made to the DataTable's own row, so the table stays altered after this
                // method returns.
                EncodeSpecialCharacters(dr);
                // Running sum of line totals, sent once as the bill total. Example: lines of 10.5
                // and 2.25 give 12.75, which is sent as "12.75" by the F2 format below.
                BillTotalMoney += PublicFuction.CNullToDec(dr["TotalMoney"]);
                MaterialCode.Add(PublicFuction.CNullToStr(dr["MaterialCode"]));
                MaterialName.Add(PublicFuction.CNullToStr(dr["MaterialName"]));
                // Gives the name of the MaterialType enum member for the numeric code.
                // Enum.GetName returns null for a code with no member, and the list then holds
                // null, which JsonConvert writes as JSON null.
                enumText = Enum.GetName(typeof(MaterialType), PublicFuction.CNullToInt(dr["MaterialType"]));
                // Code 1 gets a suffix: "地区" when IsAreaGroup converts to 0, and "集团" for any
                // other value. Other codes keep the plain member name.
                if (PublicFuction.CNullToInt(dr["MaterialType"]) == 1) //物资类型为固定资产则添加地区/集团为  问题单：63232
                {
                    enumText += PublicFuction.CNullToInt(dr["IsAreaGroup"]) == 0 ? "地区" : "集团";
                }
                MaterialTypeName.Add(enumText);
                Code.Add(PublicFuction.CNullToStr(dr["Code"]));
                Brand.Add(PublicFuction.CNullToStr(dr["Brand"]));
                Spec.Add(PublicFuction.CNullToStr(dr["Spec"]));
                Model.Add(PublicFuction.CNullToStr(dr["Model"]));
                Unit.Add(PublicFuction.CNullToStr(dr["Unit"]));
                // Amount and TotalMoney go through KeepFourDec, while Price, StockAmount and
                // StockModelAmount are passed as their raw string forms.
                Amount.Add(PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["Amount"])));
                TotalMoney.Add(PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["TotalMoney"])));
                BuyReason.Add(PublicFuction.CNullToStr(dr["BuyReason"]));
                StockAmount.Add(PublicFuction.CNullToStr(dr["StockAmount"]));
                StockModelAmount.Add(PublicFuction.CNullToStr(dr["StockModelAmount"]));
                MinUnitName.Add(PublicFuction.CNullToStr(dr["MinUnitName"]));
                Supplier.Add(PublicFuction.CNullToStr(dr["Supplier"]));
                SupplierContact.Add(PublicFuction.CNullToStr(dr["SupplierContact"]));
                // A link is produced only when FID is non-empty, but its ID part is taken from
                // PicFileID. A row without FID adds "", so the list still has exactly one entry
                // per detail row and stays aligned with the other arrays.
                PicFileID.Add(PublicFuction.CNullToStr(dr["FID"]) == "" ? "" : fileUrl + PublicFuction.CNullToStr(dr["PicFileID"]));
                var RemarkText = PublicFuction.CNullToStr(dr["Remark"]);
                // Each line break becomes the two characters backslash and n before the remark
                // joins the list that JsonConvert serializes below.
                if (RemarkText.Contains("\n"))
                {
                    RemarkText = RemarkText.Replace("\n", "\\n");
                }
                Remark.Add(RemarkText);
                Price.Add(PublicFuction.CNullToStr(dr["Price"]));
                ContractCode.Add(PublicFuction.CNullToStr(dr["ContractCode"]));
            }

            // Row 0 of the header table feeds every flat field. It is escaped in place like the
            // detail rows before its values are read.
            DataRow dr1 = dt.Rows[0];
            EncodeSpecialCharacters(dr1);
            #region 拼接数据 回传填报数据
            // A first submission (Incident empty or "0") sends only the subject. A resubmission
            // sends the same subject and then adds fdId and flowParam, which point the service at
            // the existing process and mark the step as the drafter submitting again.
            if (Incident.Length <= 0 || Incident == "0")
            {
                // Subject = applicant name + today's date as yyyy-MM-dd + fixed text + bill title,
                // joined with no separators.
                detail.AppendFormat("<docSubject>{0}</docSubject>", PublicFuction.CNullToStr(dr1["ApplyUserName"]) + DateTime.Now.ToString("yyyy-MM-dd") + "提交的资产购置申请" + PublicFuction.CNullToStr(dr1["Title"]));
            }
            else
            {
                //文档标题 需要拼接提交时间 申请人 资产购置申请
                detail.AppendFormat("<docSubject>{0}</docSubject>", PublicFuction.CNullToStr(dr1["ApplyUserName"]) + DateTime.Now.ToString("yyyy-MM-dd") + "提交的资产购置申请" + PublicFuction.CNullToStr(dr1["Title"]));
                // The process ID is XML-escaped on its own because it comes straight from the
                // request and is not passed through EncodeSpecialCharacters.
                detail.AppendFormat("<fdId>{0}</fdId>", SecurityElement.Escape(Incident));
                // The flowParam value is a fixed JSON object with an audit note and the operation
                // type drafter_submit.
                detail.AppendFormat("<flowParam>{0}</flowParam>", "{\"auditNote\":\"起草人重新提交\", \"operationType\":\"drafter_submit\" }");
            }
            // The template ID is looked up from the system parameter table. Each bill type passes
            // its own second argument to getParamValue, and this form uses "2".
            detail.AppendFormat("<fdTemplateId>{0}</fdTemplateId>", PublicFuction.CNullToStr(new BelleRia.Ado.SystemParamValue().getParamValue("305020201016", "2")));//模板ID
            detail.AppendFormat("<docContent>{0}</docContent>", "");//文档摘要 暂无数据
            detail.AppendFormat("<docStatus>{0}</docStatus>", "20");//文档状态 20草稿 30废弃 10审批中 11已驳回 31已撤销 00暂停 31已撤销 30已废弃  已完成
            // CreatorLoginName returns the account already JSON-escaped and then XML-escaped, so
            // it can sit inside this JSON text inside an XML element.
            detail.AppendFormat("<docCreator>{0}</docCreator>", "{\"LoginName\": \"" + CreatorLoginName() + "\"}");//文档创建人
            detail.AppendFormat("<fdKeyword>{0}</fdKeyword>", "");//文档关键字 暂无数据
            detail.AppendFormat("<docProperty>{0}</docProperty>", "");//扩展属性 暂无数据
            // formValues holds one JSON object built by string concatenation. Header values are
            // spliced between literal quotes, which relies on EncodeSpecialCharacters having
            // turned any double quote into backslash-quote first.
            detail.Append("<formValues>");
            detail.Append("{");
            detail.Append("\"fd_3ba2ed97fc7fa2\":\"" + PublicFuction.CNullToStr(dr1["BillNo"]) + "\",");//单据编码
            detail.Append("\"fd_3ba397ab10f7f8\":\"" + PublicFuction.CNullToStr(dr1["HouseName"]) + "\",");//物业公司
            // ProjectId is a plain key, unlike the fd_ keys. It carries HouseId converted to a
            // number and back to text.
            detail.Append("\"ProjectId\":\"" + PublicFuction.CNullToInt64(dr1["HouseId"]) + "\",");
            detail.Append("\"fd_3ba397a974e7d8\":\"" + PublicFuction.CNullToStr(dr1["BuyTypeName"]) + "\",");//购置类型
            detail.Append("\"fd_3ba2edf9a24a56\":\"" + PublicFuction.CNullToStr(dr1["Invoice"]) + "\",");//对方发票号 BPM/ERP
            // HouseType 1 maps to "项目"; every other value, including a missing one, maps to "本部".
            detail.Append("\"fd_3ba528bec28b4c\":\"" + (PublicFuction.CNullToInt(dr1["HouseType"]) == 1 ? "项目" : "本部") + "\",");//ERP/BPM
            // Person fields are sent as nested objects holding LoginName rather than as plain
            // strings. The value is the account column text from the header row.
            detail.Append("\"fd_3bb1bc11f46f94\":{\"LoginName\": \"" + PublicFuction.CNullToStr(dr1["BuyerAccount"]) + "\"},");//采购人 ERP/BPM
            detail.Append("\"fd_3ba2ef2b07c472\":{\"LoginName\": \"" + PublicFuction.CNullToStr(dr1["ReceiveAccount"]) + "\"},");//收货项目 ERP/BPM
            // InvoiceType 1 maps to "地产"; any other value maps to "物业".
            detail.Append("\"fd_3ba2ef416aa778\":\"" + (PublicFuction.CNullToInt(dr1["InvoiceType"]) == 1 ? "地产" : "物业") + "\",");//发票类型
            detail.Append("\"fd_3ba2f0f517c558\":\"" + PublicFuction.CNullToStr(dr1["ReceiveContact"]) + "\",");//收货人电话
            detail.Append("\"fd_3ba2ef58379afe\":\"" + PublicFuction.CNullToStr(dr1["ReceiveAddress"]) + "\",");//收货地址
            string RemarkText1 = PublicFuction.CNullToStr(dr1["Remark"]);//备注
            if (RemarkText1.Contains("\n"))//备注有换行符，替回bpm能解析的内容。
            {
                RemarkText1 = RemarkText1.Replace("\n", "\\n");
            }
            // Unlike the detail remarks, this value is concatenated into the JSON directly. The
            // JSON parser therefore reads the backslash-n written above as a line break.
            detail.Append("\"fd_3ba397fb7c2326\":\"" + RemarkText1 + "\",");
            // The bill total uses F2. For example, 12.75 gives "12.75" and 3 gives "3.00".
            detail.Append("\"fd_3ba52853ed8980\":\"" + BillTotalMoney.ToString("F2") + "\",");
            // Detail table: one JSON object whose keys are "<table key>.<column key>" and whose
            // values are the parallel arrays. Rows line up only if all arrays have the same
            // length, which the single loop above guarantees.
            detail.Append("\"fd_3ba2ef93d0952a\":{");
            detail.Append("\"fd_3ba2ef93d0952a.fd_3ba2f03b5eb888\":" + JsonConvert.SerializeObject(MaterialCode) + ",");
            detail.Append("\"fd_3ba2ef93d0952a.fd_3ba2f03e576496\":" + JsonConvert.SerializeObject(MaterialName) + ",");
            detail.Append("\"fd_3ba2ef93d0952a.fd_3ba2f040294338\":" + JsonConvert.SerializeObject(MaterialTypeName) + ",");//物资类型
            detail.Append("\"fd_3ba2ef93d0952a.fd_3ba2f043ac0c0c\":" + JsonConvert.SerializeObject(Code) + ",");
            detail.Append("\"fd_3ba2ef93d0952a.fd_3ba2f04483a68e\":" + JsonConvert.SerializeObject(Brand) + ",");
            detail.Append("\"fd_3ba2ef93d0952a.fd_3ba2f048756bd8\":" + JsonConvert.SerializeObject(Spec) + ",");
            detail.Append("\"fd_3ba2ef93d0952a.fd_3ba2f054c59cd4\":" + JsonConvert.SerializeObject(Model) + ",");
            detail.Append("\"fd_3ba2ef93d0952a.fd_3ba2f053a85626\":" + JsonConvert.SerializeObject(Unit) + ",");
            detail.Append("\"fd_3ba2ef93d0952a.fd_3ba2f06e9ee348\":" + JsonConvert.SerializeObject(Amount) + ",");
            detail.Append("\"fd_3ba2ef93d0952a.fd_3ba2f06f416ece\":" + JsonConvert.SerializeObject(TotalMoney) + ",");
            detail.Append("\"fd_3ba2ef93d0952a.fd_3ba2f0782270cc\":" + JsonConvert.SerializeObject(BuyReason) + ",");
            detail.Append("\"fd_3ba2ef93d0952a.fd_3ba2f07d1e857c\":" + JsonConvert.SerializeObject(StockAmount) + ",");
            detail.Append("\"fd_3ba2ef93d0952a.fd_3ba2f07dad7a7e\":" + JsonConvert.SerializeObject(StockModelAmount) + ",");
            detail.Append("\"fd_3ba2ef93d0952a.fd_3ba2f07faae2de\":" + JsonConvert.SerializeObject(MinUnitName) + ",");
            detail.Append("\"fd_3ba2ef93d0952a.fd_3ba2f08371cbcc\":" + JsonConvert.SerializeObject(Supplier) + ",");
            detail.Append("\"fd_3ba2ef93d0952a.fd_3ba2f0858c9e8e\":" + JsonConvert.SerializeObject(SupplierContact) + ",");
            detail.Append("\"fd_3ba2ef93d0952a.fd_3ba2f08778e704\":" + JsonConvert.SerializeObject(PicFileID) + ",");
            detail.Append("\"fd_3ba2ef93d0952a.fd_3c9345e7f26d36\":" + JsonConvert.SerializeObject(Price) + ",");
            detail.Append("\"fd_3ba2ef93d0952a.fd_3d73d54a4ce536\":" + JsonConvert.SerializeObject(ContractCode) + ",");
            // The last column has no trailing comma, so a column added after it must also add a
            // comma to this line.
            detail.Append("\"fd_3ba2ef93d0952a.fd_3ba2f088d77160\":" + JsonConvert.SerializeObject(Remark));
            detail.Append("},");
            #endregion
            #region 上传附件
            // Attachments are sent as two parallel arrays of names and download URLs. Both arrays
            // are sent empty when the header's FileID is zero or below, or when QueryFile returns
            // no rows.
            List<string> attfileNames = new List<string>();
            List<string> attfileUrl = new List<string>();
            // FileID is read from the header row, not from the detail rows, so per-line pictures
            // and bill attachments come from different columns.
            long FileID = PublicFuction.CNullToInt64(dt.Rows[0]["FileID"]);
            if (FileID > 0)
            {
                var fileDt = new BelleRia.Ado.SystemFile().QueryFile(FileID);
                // Download link template: {0} takes the encrypted file row ID and {1} takes the
                // project ID. Escaping happens before string.Format, so only the fixed parts are
                // XML-escaped; the output of Encrypt is inserted exactly as returned.
                string attFileUrl = "https://" + Request.Url.Authority + "/OfficeManagement/SystemManager/system/downLoad.aspx?ID={0}&ProjectId={1}";
                attFileUrl = SecurityElement.Escape(attFileUrl);
                foreach (DataRow fileRow in fileDt.Rows)
                {
                    // Each file name is XML-escaped here, and JsonConvert then applies JSON
                    // escaping when the list is serialized.
                    attfileNames.Add(SecurityElement.Escape(PublicFuction.CNullToStr(fileRow["FileName"])));
                    // One URL is added per file row, in the same order as the names, so name i
                    // pairs with URL i.
                    attfileUrl.Add(string.Format(attFileUrl, PublicFuction.Encrypt(fileRow["ID"].ToString()), ProjectId));
                }
            }
            // The purchase request sends attachments under form-specific fd_ keys. The stock,
            // transfer and scrap forms use fileList.fileName and fileList.fileUrl instead.
            detail.Append("\"fd_3ba5279a215a3c\":{");
            detail.Append("\"fd_3ba5279a215a3c.fd_39945d214fe11c\":" + JsonConvert.SerializeObject(attfileNames) + ",");
            detail.Append("\"fd_3ba5279a215a3c.fd_39945d232f9dfe\":" + JsonConvert.SerializeObject(attfileUrl));
            detail.Append("}");
            #endregion
            // Closes the formValues object opened before the header fields. The inner detail and
            // attachment tables are already closed.
            detail.Append("}");
            detail.Append("</formValues>");
            // The result is a bare sequence of sibling elements with no root. FormatXmlData
            // supplies the enclosing arg0 element.
            return detail.ToString();
        }
        /// <summary>
        /// 发起购置入库流程
        /// </summary>
        protected void SendApplyBuyBillRKBPM()
        {
            // CID identifies the stock-in bill in SH_AssetInOutStockBill, and it is passed
            // unchanged to the split, the queries and SendBPM.
            long CID = PublicFuction.CNullToInt64(Request["CID"]);
            string Incident = PublicFuction.CNullToStr(Request["Incident"]);
            #region 按合约拆分入库单
            // SplitUnBuyRK runs before anything is sent. It must return a Code greater than 0 for
            // the submission to continue.
            ReturnCode result = new WyglClass.StoreHouseNew.InOutStock().SplitUnBuyRK(CID);
            #endregion
            // On failure, the split's Summary text is the whole response, and the service is not
            // called.
            if (result.Code > 0)
            {
                //子入库单数据
                DataTable dt = new WyglClass.StoreHouseNew.InOutStock().QueryBuyInStockBillInfo(CID);
                // Both reads happen after the split, so the form reflects whatever the split
                // changed for this CID.
                DataTable DetailDt = new WyglClass.StoreHouseNew.InOutStock().QueryBuyInStockDetailInfoAndFile(CID);
                long ProjectID = PublicFuction.CNullToInt64(dt.Rows[0]["HouseId"]);

                // The address rule is the same as for purchase requests and is applied inside
                // SendBPM.
                string BPMUrl = PublicFuction.CNullToStr(dt.Rows[0]["BPMURL"]);
                string XmlData = FormatApplyBuyRKBillDetailXML(dt, DetailDt, ProjectID, Incident);
                string ApplyInfoXmlData = FormatXmlData(XmlData, Incident);
                // The stock-in, stock-out, transfer and scrap bills all use SH_AssetInOutStockBill
                // for the duplicate check and the ID update.
                string rlt = SendBPM(ApplyInfoXmlData, CID, Incident, "SH_AssetInOutStockBill", BPMUrl);
                ResponseData(rlt);
            }
            else
            {
                // The Summary is written as plain text, not as a serialized ReturnCode.
                ResponseData(result.Summary);
            }
        }
        /// <summary>
        /// 格式化购置入库单
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="DetailDt"></param>
        /// <param name="ProjectId"></param>
        /// <param name="Incident"></param>
        /// <returns></returns>
        private string FormatApplyBuyRKBillDetailXML(DataTable dt, DataTable DetailDt, long ProjectId, string Incident)
        {
            // Builds the purchase stock-in form. The layout follows FormatApplyBuyBillXml:
            // document fields, flat header fields, one parallel-array detail table and a fileList
            // attachment table. Here, money values use F2, detail row IDs are sent as a column,
            // and three date columns are blanked when they hold 1900-01-01.
            StringBuilder Detail = new StringBuilder();
            decimal BillTotalMoney = 0;
            List<string> TotalMoney = new List<string>();//入账金额(含税)
            List<string> MaterialCode = new List<string>();//物资编码
            List<string> BuyInStockDetailID = new List<string>();//单据详情ID
            List<string> MaterialName = new List<string>();//物资名称
            List<string> Brand = new List<string>();//品牌
            List<string> Spec = new List<string>();//规格
            List<string> Model = new List<string>();//型号

            List<string> AssetClassName = new List<string>();//固定资产类别
            List<string> AssetCode = new List<string>();//资产条码
            List<string> NCCode = new List<string>();//资产编码
            List<string> UnitName = new List<string>();//单位
            List<string> Amount = new List<string>();//数量
            List<string> Price = new List<string>();//购置单价(含税)
            List<string> MinUnitName = new List<string>();//最小单位
            List<string> Supplier = new List<string>();//供应商
            List<string> SupplierContact = new List<string>();//联系电话
            List<string> rkAmount = new List<string>();//入账数量

            List<string> Warranty = new List<string>();//保修日期
            List<string> WarrantyPeriod = new List<string>();//保修期
            List<string> ProductionDate = new List<string>();//出厂日期
            string fileUrl = "https://" + Request.Url.Authority + "/OfficeManagement/SystemManager/system/imgshow.aspx?ProjectId=" + ProjectId + "&fileid=";
            fileUrl = SecurityElement.Escape(fileUrl);
            List<string> PicFileID = new List<string>();//图片地址
            List<string> Remark = new List<string>();//备注
            List<string> MinUnitAmount = new List<string>();
            List<string> StockPrice = new List<string>();
            foreach (DataRow dr in DetailDt.Rows)
            {
                EncodeSpecialCharacters(dr);
                BillTotalMoney += PublicFuction.CNullToDec(dr["TotalMoney"]);
                // The line total is sent with two decimals. The same unformatted value feeds
                // BillTotalMoney, so the bill total is summed before any rounding.
                TotalMoney.Add(PublicFuction.CNullToDec(dr["TotalMoney"]).ToString("F2"));
                MaterialCode.Add(PublicFuction.CNullToStr(dr["MaterialCode"]));
                // The detail row ID is sent as its own column, placed first in the detail table.
                BuyInStockDetailID.Add(PublicFuction.CNullToStr(dr["ID"]));
                MaterialName.Add(PublicFuction.CNullToStr(dr["MaterialName"]));
                Brand.Add(PublicFuction.CNullToStr(dr["Brand"]));
                Spec.Add(PublicFuction.CNullToStr(dr["Spec"]));
                Model.Add(PublicFuction.CNullToStr(dr["Model"]));

                AssetClassName.Add(PublicFuction.CNullToStr(dr["AssetClassName"]));
                AssetCode.Add(PublicFuction.CNullToStr(dr["AssetCode"]));
                NCCode.Add(PublicFuction.CNullToStr(dr["NCCode"]));
                // Unit and quantity are read from columns named with Chinese captions, so the
                // detail query must return those exact column names.
                UnitName.Add(PublicFuction.CNullToStr(dr["单位"]));
                Amount.Add(PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["数量"])));
                Price.Add(PublicFuction.CNullToDec(dr["Price"]).ToString("F2"));
                MinUnitName.Add(PublicFuction.CNullToStr(dr["MinUnitName"]));
                Supplier.Add(PublicFuction.CNullToStr(dr["Supplier"]));
                SupplierContact.Add(PublicFuction.CNullToStr(dr["SupplierContact"]));
                // The entry quantity comes from BuyUnInStockAmount and is passed as raw text
                // without formatting.
                rkAmount.Add(PublicFuction.CNullToStr(dr["BuyUnInStockAmount"]));

                // Convert.ToDateTime throws on DBNull, so every detail row must carry values in
                // Warranty, WarrantyPeriod and ProductionDate. A date of 1900-01-01 is sent as "";
                // any other date is sent in yyyy-MM-dd form.
                Warranty.Add(Convert.ToDateTime(dr["Warranty"]).ToString("yyyy-MM-dd") == "1900-01-01" ? "" : Convert.ToDateTime(dr["Warranty"]).ToString("yyyy-MM-dd"));
                WarrantyPeriod.Add(Convert.ToDateTime(dr["WarrantyPeriod"]).ToString("yyyy-MM-dd") == "1900-01-01" ? "" : Convert.ToDateTime(dr["WarrantyPeriod"]).ToString("yyyy-MM-dd"));
                ProductionDate.Add(Convert.ToDateTime(dr["ProductionDate"]).ToString("yyyy-MM-dd") == "1900-01-01" ? "" : Convert.ToDateTime(dr["ProductionDate"]).ToString("yyyy-MM-dd"));
                // Same picture-link rule as the purchase request: the link is built only when FID
                // is non-empty, and the ID comes from PicFileID.
                PicFileID.Add(PublicFuction.CNullToStr(dr["FID"]) == "" ? "" : fileUrl + PublicFuction.CNullToStr(dr["PicFileID"]));
                var RemarkText = PublicFuction.CNullToStr(dr["Remark"]);
                if (RemarkText.Contains("\n"))
                {
                    RemarkText = RemarkText.Replace("\n", "\\n");
                }
                Remark.Add(RemarkText);//备注
                // The minimum-unit amount uses KeepFourDec, while StockPrice on the next line uses
                // F2.
                MinUnitAmount.Add(PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["MinUnitAmount"])));
                StockPrice.Add(PublicFuction.CNullToDec(dr["StockPrice"]).ToString("F2"));
            }
            DataRow dr1 = dt.Rows[0];
            EncodeSpecialCharacters(dr1);
            #region 数据 回传填报数据
            // Resubmission is handled as in the purchase request. Only the fixed text in the
            // subject differs.
            if (Incident.Length <= 0 || Incident == "0")
            {
                Detail.AppendFormat("<docSubject>{0}</docSubject>", PublicFuction.CNullToStr(dr1["ApplyUserName"]) + DateTime.Now.ToString("yyyy-MM-dd") + "提交的资产购置入库审批流程" + PublicFuction.CNullToStr(dr1["Title"]));
            }
            else
            {
                Detail.AppendFormat("<docSubject>{0}</docSubject>", PublicFuction.CNullToStr(dr1["ApplyUserName"]) + DateTime.Now.ToString("yyyy-MM-dd") + "提交的资产购置入库审批流程" + PublicFuction.CNullToStr(dr1["Title"]));
                Detail.AppendFormat("<fdId>{0}</fdId>", SecurityElement.Escape(Incident));
                Detail.AppendFormat("<flowParam>{0}</flowParam>", "{\"auditNote\":\"起草人重新提交\", \"operationType\":\"drafter_submit\" }");
            }
            // This form's template ID uses "3" as the second getParamValue argument.
            Detail.AppendFormat("<fdTemplateId>{0}</fdTemplateId>", PublicFuction.CNullToStr(new BelleRia.Ado.SystemParamValue().getParamValue("305020201016", "3")));//模板ID
            Detail.AppendFormat("<docContent>{0}</docContent>", "");//文档摘要 暂无数据
            Detail.AppendFormat("<docStatus>{0}</docStatus>", "20");//文档状态 20草稿 30废弃 10审批中 11已驳回 31已撤销 00暂停 31已撤销 30已废弃  已完成
            Detail.AppendFormat("<docCreator>{0}</docCreator>", "{\"LoginName\": \"" + CreatorLoginName() + "\"}");//文档创建人
            Detail.AppendFormat("<fdKeyword>{0}</fdKeyword>", "");//文档关键字 暂无数据
            Detail.AppendFormat("<docProperty>{0}</docProperty>", "");//扩展属性 暂无数据
            Detail.Append("<formValues>");
            Detail.Append("{");
            Detail.Append("\"fd_3bbf2a1c1e676c\":\"" + PublicFuction.CNullToStr(dr1["BillNo"]) + "\",");
            // InOutStockDate is sent as yyyy-MM-dd, or as "" when the column's text is empty.
            // DBNull.ToString() gives "", so a null date is accepted.
            Detail.Append("\"fd_3bbf2a5daf5870\":\"" + (!string.IsNullOrEmpty(dr1["InOutStockDate"].ToString()) ? Convert.ToDateTime(dr1["InOutStockDate"]).ToString("yyyy-MM-dd") : "") + "\",");
            // The bill type text is fixed for this formatter rather than read from the row.
            Detail.Append("\"fd_3bbf2a5e53f1da\":\"" + "购置入库" + "\",");
            Detail.Append("\"ProjectId\":\"" + PublicFuction.CNullToStr(dr1["HouseId"]) + "\",");
            Detail.Append("\"fd_3bc0aa8bb2c20e\":\"" + PublicFuction.CNullToStr(dr1["HouseName"]) + "\",");
            // The buyer, department receiver and finance accounts go out as LoginName objects.
            Detail.Append("\"fd_3bbf2ac6721d9a\":{\"LoginName\": \"" + PublicFuction.CNullToStr(dr1["BuyerAccount"]) + "\"},");
            Detail.Append("\"fd_3bbf2ac1a161b0\":{\"LoginName\": \"" + PublicFuction.CNullToStr(dr1["DeptReceiverAccount"]) + "\"},");
            Detail.Append("\"fd_3bbf2ac6e4deda\":{\"LoginName\": \"" + PublicFuction.CNullToStr(dr1["FinancialAccount"]) + "\"},");
            Detail.Append("\"fd_3bbf2a5fd2ce4e\":\"" + PublicFuction.CNullToStr(dr1["StoreHouseName"]) + "\",");
            // IsContainFixedAsset "" or "0" gives "否"; any other text gives "是".
            Detail.Append("\"fd_3bbf2ad050321c\":\"" + (PublicFuction.CNullToStr(dr1["IsContainFixedAsset"]) == "" ? "否" : PublicFuction.CNullToStr(dr1["IsContainFixedAsset"]) == "0" ? "否" : "是") + "\",");
            // ReceptionTime is converted without a DBNull check, so the header row must carry this
            // value or the conversion throws.
            Detail.Append("\"fd_3bbf2ad2d1ba36\":\"" + Convert.ToDateTime(dr1["ReceptionTime"]).ToString("yyyy-MM-dd") + "\",");
            Detail.Append("\"fd_3bbf2ad0be9f66\":\"" + PublicFuction.CNullToStr(dr1["CompanyName"]) + "\",");
            Detail.Append("\"fd_3bbf2ad230ed1e\":\"" + PublicFuction.CNullToStr(dr1["Invoice"]) + "\",");
            // InvoiceType "" or "0" gives "物业"; any other text gives "地产". For 0 and 1 this agrees
            // with the purchase request mapping. Other values differ: 2 gives "地产" here but "物业"
            // there.
            Detail.Append("\"fd_3bbf2ad13c8c3e\":\"" + (PublicFuction.CNullToStr(dr1["InvoiceType"]) == "" ? "物业" : PublicFuction.CNullToStr(dr1["InvoiceType"]) == "0" ? "物业" : "地产") + "\",");
            Detail.Append("\"fd_3bbf2ad99f5442\":\"" + PublicFuction.CNullToStr(BillTotalMoney.ToString("F2")) + "\",");
            Detail.Append("\"fd_3bbf2ad4117204\":\"" + PublicFuction.CNullToStr(dr1["FromBillNo"]) + "\",");
            // SupplierType "1" gives "甲供", "2" gives "乙供", and anything else gives "".
            Detail.Append("\"fd_3bbf2ad4cb383c\":\"" + PublicFuction.CNullToStr(dr1["SupplierType"].ToString() == "1" ? "甲供" : dr1["SupplierType"].ToString() == "2" ? "乙供" : "") + "\",");//非购置入库时不传供应商类型
            // The detail table key differs from the purchase request. Column keys are specific to
            // this template and must stay paired with the list sent under each one.
            Detail.Append("\"fd_3bbf290939bada\":{");
            // The detail ID column comes first. Every other array in this table has the same
            // length and order.
            Detail.Append("\"fd_3bbf290939bada.fd_3bbf2c808d0b08\":" + JsonConvert.SerializeObject(BuyInStockDetailID) + ",");
            Detail.Append("\"fd_3bbf290939bada.fd_3bbf2c89dc127a\":" + JsonConvert.SerializeObject(MaterialCode) + ",");
            Detail.Append("\"fd_3bbf290939bada.fd_3bbf2c9123f08e\":" + JsonConvert.SerializeObject(MaterialName) + ",");
            Detail.Append("\"fd_3bbf290939bada.fd_3bbf2c920a022c\":" + JsonConvert.SerializeObject(Brand) + ",");
            Detail.Append("\"fd_3bbf290939bada.fd_3bbf2c97c6ccb6\":" + JsonConvert.SerializeObject(Spec) + ",");
            Detail.Append("\"fd_3bbf290939bada.fd_3bbf2c9ab1bfbe\":" + JsonConvert.SerializeObject(Model) + ",");
            Detail.Append("\"fd_3bbf290939bada.fd_3bbf2c9f50bda6\":" + JsonConvert.SerializeObject(UnitName) + ",");
            Detail.Append("\"fd_3bbf290939bada.fd_3bbf2c9e33e3ba\":" + JsonConvert.SerializeObject(Amount) + ",");
            Detail.Append("\"fd_3bbf290939bada.fd_3bbf2ca840dc3e\":" + JsonConvert.SerializeObject(Price) + ",");
            Detail.Append("\"fd_3bbf290939bada.fd_3bbf2c9b440d30\":" + JsonConvert.SerializeObject(AssetClassName) + ",");//固定资产分类
            Detail.Append("\"fd_3bbf290939bada.fd_3bbf2c9bd7897a\":" + JsonConvert.SerializeObject(AssetCode) + ",");//资产条码
            Detail.Append("\"fd_3bbf290939bada.fd_3bbf2c9c75f156\":" + JsonConvert.SerializeObject(NCCode) + ",");//NC编码
            Detail.Append("\"fd_3bbf290939bada.fd_3bbf2ca7b9db1a\":" + JsonConvert.SerializeObject(MinUnitName) + ",");//最小单位
            Detail.Append("\"fd_3bbf290939bada.fd_3bbf2ca7322cfe\":" + JsonConvert.SerializeObject(MinUnitAmount) + ",");//最小单位数量
            Detail.Append("\"fd_3bbf290939bada.fd_3bbf2ca689d858\":" + JsonConvert.SerializeObject(StockPrice) + ",");//入账金额(不含税)
            Detail.Append("\"fd_3bbf290939bada.fd_3bbf2cf18ed2f6\":" + JsonConvert.SerializeObject(TotalMoney) + ",");//入账金额(含税)
            Detail.Append("\"fd_3bbf290939bada.fd_3bbf2ca5687346\":" + JsonConvert.SerializeObject(Supplier) + ",");//供应商
            Detail.Append("\"fd_3bbf290939bada.fd_3bbf2ca49b09e8\":" + JsonConvert.SerializeObject(SupplierContact) + ",");//联系电话
            Detail.Append("\"fd_3bbf290939bada.fd_3bbf2ca40d3de0\":" + JsonConvert.SerializeObject(Warranty) + ",");//保修日期
            Detail.Append("\"fd_3bbf290939bada.fd_3bbf2ca37336f6\":" + JsonConvert.SerializeObject(WarrantyPeriod) + ",");//保修期
            Detail.Append("\"fd_3bbf290939bada.fd_3bbf2ca2dd06d8\":" + JsonConvert.SerializeObject(ProductionDate) + ",");//出厂日期
            Detail.Append("\"fd_3bbf290939bada.fd_3bbf2ca22b0fba\":" + JsonConvert.SerializeObject(PicFileID) + ",");//图片地址
            Detail.Append("\"fd_3bbf290939bada.fd_3bbf2ca18aa7b0\":" + JsonConvert.SerializeObject(Remark));//备注
            Detail.Append("},");
            #endregion
            #region 上传附件
            // Attachments follow the same rule as the purchase request, but go out under the
            // fileList keys.
            List<string> attfileNames = new List<string>();
            List<string> attfileUrl = new List<string>();
            long FileID = PublicFuction.CNullToInt64(dt.Rows[0]["FileID"]);
            if (FileID > 0)
            {
                var fileDt = new BelleRia.Ado.SystemFile().QueryFile(FileID);
                string attFileUrl = "https://" + Request.Url.Authority + "/OfficeManagement/SystemManager/system/downLoad.aspx?ID={0}&ProjectId={1}";
                attFileUrl = SecurityElement.Escape(attFileUrl);
                foreach (DataRow fileRow in fileDt.Rows)
                {
                    attfileNames.Add(SecurityElement.Escape(PublicFuction.CNullToStr(fileRow["FileName"])));
                    attfileUrl.Add(string.Format(attFileUrl, PublicFuction.Encrypt(fileRow["ID"].ToString()), ProjectId));
                }
            }
            // fileList.fileName and fileList.fileUrl pair by index, as in the other stock forms.
            Detail.Append("\"fileList\":{");
            Detail.Append("\"fileList.fileName\":" + JsonConvert.SerializeObject(attfileNames) + ",");
            Detail.Append("\"fileList.fileUrl\":" + JsonConvert.SerializeObject(attfileUrl));
            Detail.Append("}");
            #endregion
            Detail.Append("}");
            Detail.Append("</formValues>");
            return Detail.ToString();
        }
        #endregion

        #region 购置非购置入库
        /// <summary>
        /// （BPM）发起非购置入库单
        /// </summary>
        public void SendUnBuyInStockBPM()
        {
            // The request supplies the bill ID and, for a resubmission, the existing process ID.
            long CID = PublicFuction.CNullToInt64(Request["CID"]);
            string Incident = PublicFuction.CNullToStr(Request["Incident"]);

            #region 按合约拆分入库单
            // The same split call as in purchase stock-in. On failure, the same early return of
            // Summary applies.
            ReturnCode result = new WyglClass.StoreHouseNew.InOutStock().SplitUnBuyRK(CID);
            #endregion
            if (result.Code > 0)
            {
                //子入库单数据
                DataTable dt = new WyglClass.StoreHouseNew.InOutStock().QueryBuyInStockBillInfo(CID);
                DataTable DetailDt = new WyglClass.StoreHouseNew.InOutStock().QueryBuyInStockDetailInfoAndFile(CID);
                long ProjectId = PublicFuction.CNullToInt64(dt.Rows[0]["HouseId"]);
                string BPMUrl = PublicFuction.CNullToStr(dt.Rows[0]["BPMURL"]);
                // The non-purchase formatter differs from the purchase stock-in one in its columns
                // and header fields. The envelope and sending steps below are the same.
                string ApplyBillInfoXmlData = FormatUnBuyInStockDetailXML(dt, DetailDt, ProjectId, Incident);
                string BillInfoXmlData = FormatXmlData(ApplyBillInfoXmlData, Incident);

                // Shares SH_AssetInOutStockBill with the other stock bills, so a bill whose
                // CheckStatus is neither "0" nor "3" is refused.
                string rlt = SendBPM(BillInfoXmlData, CID, Incident, "SH_AssetInOutStockBill", BPMUrl);
                ResponseData(rlt);
            }
            else
            {
                ResponseData(result.Summary);
            }
        }
        /// <summary>
        /// 格式化 非购置入库单为xml 
        /// </summary>
        /// <returns></returns>
        private string FormatUnBuyInStockDetailXML(DataTable dt, DataTable DetailDt, long ProjectId, string Incident)
        {
            // Builds the non-purchase stock-in form. It has no bill total and no supplier columns.
            // Quantities, prices and money pass through KeepFourDec, the invoice number is per
            // detail row, and the business type is sent as an enum member name.
            StringBuilder detail = new StringBuilder();


            List<string> MaterialCode = new List<string>();
            List<string> MaterialName = new List<string>();
            List<string> Brand = new List<string>();
            List<string> Spec = new List<string>();
            List<string> Model = new List<string>();

            List<string> AssetClassName = new List<string>();//固定资产类别
            List<string> AssetCode = new List<string>();//资产条码
            List<string> NCCode = new List<string>();//资产编码
            List<string> UnitName = new List<string>();//单位
            List<string> Amount = new List<string>();//数量
            List<string> Price = new List<string>();//购置单价(不含税)
            List<string> MinUnitName = new List<string>();//最小单位
            List<string> Invoice = new List<string>();//发票号

            List<string> Warranty = new List<string>();//保修日期
            List<string> WarrantyPeriod = new List<string>();//保修期
            List<string> ProductionDate = new List<string>();//出厂日期
            string fileUrl = "https://" + Request.Url.Authority + "/OfficeManagement/SystemManager/system/imgshow.aspx?ProjectId=" + ProjectId + "&fileid=";
            fileUrl = SecurityElement.Escape(fileUrl);
            List<string> PicFileID = new List<string>();//图片地址
            List<string> Remark = new List<string>();//备注
            List<string> MinUnitAmount = new List<string>();
            List<string> StockPrice = new List<string>();
            List<string> TotalMoney = new List<string>();
            foreach (DataRow dr in DetailDt.Rows)
            {
                EncodeSpecialCharacters(dr);
                MaterialCode.Add(PublicFuction.CNullToStr(dr["MaterialCode"]));
                MaterialName.Add(PublicFuction.CNullToStr(dr["MaterialName"]));
                Brand.Add(PublicFuction.CNullToStr(dr["Brand"]));
                Spec.Add(PublicFuction.CNullToStr(dr["Spec"]));
                Model.Add(PublicFuction.CNullToStr(dr["Model"]));

                AssetClassName.Add(PublicFuction.CNullToStr(dr["AssetClassName"]));
                AssetCode.Add(PublicFuction.CNullToStr(dr["AssetCode"]));
                NCCode.Add(PublicFuction.CNullToStr(dr["NCCode"]));
                UnitName.Add(PublicFuction.CNullToStr(dr["单位"]));
                Amount.Add(PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["数量"])));
                // The unit price comes from the "单价" caption column, whereas the purchase stock-in
                // form reads Price.
                Price.Add(PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["单价"])));
                MinUnitName.Add(PublicFuction.CNullToStr(dr["MinUnitName"]));
                MinUnitAmount.Add(PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["MinUnitAmount"])));
                StockPrice.Add(PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["StockPrice"])));
                TotalMoney.Add(PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["TotalMoney"])));
                // The invoice number travels per detail row here. The purchase request sends a
                // single invoice field in the header.
                Invoice.Add(PublicFuction.CNullToStr(dr["Invoice"]));
                // These dates follow the same rule as purchase stock-in: DBNull throws, 1900-01-01
                // becomes "", and other dates use yyyy-MM-dd.
                Warranty.Add(Convert.ToDateTime(dr["Warranty"]).ToString("yyyy-MM-dd") == "1900-01-01" ? "" : Convert.ToDateTime(dr["Warranty"]).ToString("yyyy-MM-dd"));
                WarrantyPeriod.Add(Convert.ToDateTime(dr["WarrantyPeriod"]).ToString("yyyy-MM-dd") == "1900-01-01" ? "" : Convert.ToDateTime(dr["WarrantyPeriod"]).ToString("yyyy-MM-dd"));
                ProductionDate.Add(Convert.ToDateTime(dr["ProductionDate"]).ToString("yyyy-MM-dd") == "1900-01-01" ? "" : Convert.ToDateTime(dr["ProductionDate"]).ToString("yyyy-MM-dd"));
                PicFileID.Add(PublicFuction.CNullToStr(dr["FID"]) == "" ? "" : fileUrl + PublicFuction.CNullToStr(dr["PicFileID"]));
                var RemarkText = PublicFuction.CNullToStr(dr["Remark"]);
                if (RemarkText.Contains("\n"))
                {
                    RemarkText = RemarkText.Replace("\n", "\\n");
                }
                Remark.Add(RemarkText);//备注
            }
            DataRow dr1 = dt.Rows[0];
            EncodeSpecialCharacters(dr1);
            #region 拼接数据 回传填报数据
            if (Incident.Length <= 0 || Incident == "0")
            {
                detail.AppendFormat("<docSubject>{0}</docSubject>", PublicFuction.CNullToStr(dr1["ApplyUserName"]) + DateTime.Now.ToString("yyyy-MM-dd") + "提交的资产非购置入库审批流程" + PublicFuction.CNullToStr(dr1["Title"]));
            }
            else
            {
                detail.AppendFormat("<docSubject>{0}</docSubject>", PublicFuction.CNullToStr(dr1["ApplyUserName"]) + DateTime.Now.ToString("yyyy-MM-dd") + "提交的资产非购置入库审批流程" + PublicFuction.CNullToStr(dr1["Title"]));
                detail.AppendFormat("<fdId>{0}</fdId>", SecurityElement.Escape(Incident));
                detail.AppendFormat("<flowParam>{0}</flowParam>", "{\"auditNote\":\"起草人重新提交\", \"operationType\":\"drafter_submit\" }");
            }
            // This form's template ID uses "4" as the second getParamValue argument.
            detail.AppendFormat("<fdTemplateId>{0}</fdTemplateId>", PublicFuction.CNullToStr(new BelleRia.Ado.SystemParamValue().getParamValue("305020201016", "4")));//模板ID
            detail.AppendFormat("<docContent>{0}</docContent>", "");//文档摘要 暂无数据
            detail.AppendFormat("<docStatus>{0}</docStatus>", "20");//文档状态 20草稿 30废弃 10审批中 11已驳回 31已撤销 00暂停 31已撤销 30已废弃  已完成
            detail.AppendFormat("<docCreator>{0}</docCreator>", "{\"LoginName\": \"" + CreatorLoginName() + "\"}");//文档创建人
            detail.AppendFormat("<fdKeyword>{0}</fdKeyword>", "");//文档关键字 暂无数据
            detail.AppendFormat("<docProperty>{0}</docProperty>", "");//扩展属性 暂无数据
            detail.Append("<formValues>");
            detail.Append("{");
            detail.Append("\"fd_3bc0aa84d33714\":\"" + PublicFuction.CNullToStr(dr1["BillNo"]) + "\",");
            detail.Append("\"fd_3bc0aa89f7053a\":\"" + PublicFuction.CNullToStr(dr1["StoreHouseName"]) + "\",");//库房名称
            detail.Append("\"fd_3bc0aa8c8a4a32\":\"" + (!string.IsNullOrEmpty(dr1["InOutStockDate"].ToString()) ? Convert.ToDateTime(dr1["InOutStockDate"]).ToString("yyyy-MM-dd") : "") + "\",");
            detail.Append("\"fd_3bc0aa8a4ffeba\":\"" + PublicFuction.CNullToStr(dr1["FromBillNo"]) + "\",");//对方单号
            // The BusType code is rendered as the BusType enum member name. A code with no member
            // gives null, which string concatenation turns into an empty value.
            detail.Append("\"fd_3bc0aa8c2a25ac\":\"" + Enum.GetName(typeof(BusType), PublicFuction.CNullToInt(dr1["BusType"])) + "\",");
            detail.Append("\"fd_3bc0aa8aad8bda\":\"" + PublicFuction.CNullToStr(dr1["CompanyName"]) + "\",");
            detail.Append("\"ProjectId\":\"" + PublicFuction.CNullToStr(dr1["HouseId"]) + "\",");
            detail.Append("\"fd_3bc0aa8bb2c20e\":\"" + PublicFuction.CNullToStr(dr1["HouseName"]) + "\",");
            // Compares the raw column text: "0" gives "否", "1" gives "是", and anything else gives
            // "".
            detail.Append("\"fd_3bc0aa8b0e91ae\":\"" + PublicFuction.CNullToStr(dr1["IsContainFixedAsset"].ToString() == "0" ? "否" : (dr1["IsContainFixedAsset"].ToString() == "1" ? "是" : "")) + "\",");
            // HouseType "0" gives "本部", "1" gives "项目", and any other text gives "".
            detail.Append("\"fd_3bc0aa8d154bfc\":\"" + PublicFuction.CNullToStr(dr1["HouseType"].ToString() == "0" ? "本部" : (dr1["HouseType"].ToString() == "1" ? "项目" : "")) + "\",");
            // The detail table key is the same one FormatOutBillXML and FormatMoveBillXml use, but
            // the column keys under it carry different columns in each form.
            detail.Append("\"fd_3bc0a9a615af82\":{");
            detail.Append("\"fd_3bc0a9a615af82.fd_3bc0aa91969b52\":" + JsonConvert.SerializeObject(MaterialCode) + ",");//物资编码
            detail.Append("\"fd_3bc0a9a615af82.fd_3bc0aa990c7f38\":" + JsonConvert.SerializeObject(MaterialName) + ",");//物资名称
            detail.Append("\"fd_3bc0a9a615af82.fd_3bc0aa99c05d52\":" + JsonConvert.SerializeObject(Brand) + ",");//品牌
            detail.Append("\"fd_3bc0a9a615af82.fd_3bc0aa9a719bd6\":" + JsonConvert.SerializeObject(Spec) + ",");//规格
            detail.Append("\"fd_3bc0a9a615af82.fd_3bc0aa9affdd50\":" + JsonConvert.SerializeObject(Model) + ",");//型号
            detail.Append("\"fd_3bc0a9a615af82.fd_3bc0aa9bfe1aba\":" + JsonConvert.SerializeObject(AssetClassName) + ",");//固定资产分类
            detail.Append("\"fd_3bc0a9a615af82.fd_3bc0aa9d52faec\":" + JsonConvert.SerializeObject(AssetCode) + ",");//资产条码
            detail.Append("\"fd_3bc0a9a615af82.fd_3bc0aa9e34bcd4\":" + JsonConvert.SerializeObject(NCCode) + ",");//NC编码
            detail.Append("\"fd_3bc0a9a615af82.fd_3bc0aabc4f136c\":" + JsonConvert.SerializeObject(UnitName) + ",");//单位
            detail.Append("\"fd_3bc0a9a615af82.fd_3bc0aabd290510\":" + JsonConvert.SerializeObject(Amount) + ",");//数量
            detail.Append("\"fd_3bc0a9a615af82.fd_3bc0aabee592e8\":" + JsonConvert.SerializeObject(Price) + ",");//单价(不含税)
            detail.Append("\"fd_3bc0a9a615af82.fd_3bc0aac03a97de\":" + JsonConvert.SerializeObject(MinUnitName) + ",");//最小单位
            detail.Append("\"fd_3bc0a9a615af82.fd_3bc0aac65a6034\":" + JsonConvert.SerializeObject(MinUnitAmount) + ",");//最小单位数量
            detail.Append("\"fd_3bc0a9a615af82.fd_3bc0aac5be44e6\":" + JsonConvert.SerializeObject(StockPrice) + ",");//入账金额(不含税)
            detail.Append("\"fd_3bc0a9a615af82.fd_3bc0aac5031c66\":" + JsonConvert.SerializeObject(TotalMoney) + ",");//入账金额(含税)
            detail.Append("\"fd_3bc0a9a615af82.fd_3bc0aac474bfb4\":" + JsonConvert.SerializeObject(Invoice) + ",");//发票号
            detail.Append("\"fd_3bc0a9a615af82.fd_3bc0aac3d920e0\":" + JsonConvert.SerializeObject(Warranty) + ",");//保修日期
            detail.Append("\"fd_3bc0a9a615af82.fd_3bc0aac34ad016\":" + JsonConvert.SerializeObject(WarrantyPeriod) + ",");//保修期
            detail.Append("\"fd_3bc0a9a615af82.fd_3bc0aac2c57d62\":" + JsonConvert.SerializeObject(ProductionDate) + ",");//出厂日期
            detail.Append("\"fd_3bc0a9a615af82.fd_3bc0aac23223b0\":" + JsonConvert.SerializeObject(PicFileID) + ",");//图片地址
            detail.Append("\"fd_3bc0a9a615af82.fd_3bc0aac1acd5e2\":" + JsonConvert.SerializeObject(Remark));//备注
            detail.Append("},");
            #endregion
            #region 上传附件
            List<string> attfileNames = new List<string>();
            List<string> attfileUrl = new List<string>();
            long FileID = PublicFuction.CNullToInt64(dt.Rows[0]["FileID"]);
            if (FileID > 0)
            {
                var fileDt = new BelleRia.Ado.SystemFile().QueryFile(FileID);
                string attFileUrl = "https://" + Request.Url.Authority + "/OfficeManagement/SystemManager/system/downLoad.aspx?ID={0}&ProjectId={1}";
                attFileUrl = SecurityElement.Escape(attFileUrl);
                foreach (DataRow fileRow in fileDt.Rows)
                {
                    attfileNames.Add(SecurityElement.Escape(PublicFuction.CNullToStr(fileRow["FileName"])));
                    attfileUrl.Add(string.Format(attFileUrl, PublicFuction.Encrypt(fileRow["ID"].ToString()), ProjectId));
                }
            }
            detail.Append("\"fileList\":{");
            detail.Append("\"fileList.fileName\":" + JsonConvert.SerializeObject(attfileNames) + ",");
            detail.Append("\"fileList.fileUrl\":" + JsonConvert.SerializeObject(attfileUrl));
            detail.Append("}");
            #endregion
            detail.Append("}");
            detail.Append("</formValues>");
            return detail.ToString();
        }
        #endregion

        #region 领用出库单
        /// <summary>
        /// 领用出库
        /// </summary>
        protected void SendOutStockBPM()
        {
            long CID = PublicFuction.CNullToInt64(Request["CID"]);
            string Incident = PublicFuction.CNullToStr(Request["Incident"]);

            #region 审批单获取
            // Header and detail are read through WyglConn. WyglConn is null when HouseId was
            // missing or matched no project database.
            DataTable dt = new WyglClass.StoreHouseNew.InOutStock().QueryBuyInStockBillInfo(CID, WyglConn);

            DataTable DetailDt = new WyglClass.StoreHouseNew.InOutStock().QueryInoutStockDetail(CID, WyglConn);

            // HouseId and BPMURL are read from header row 0, which must exist.
            long ProjectId = PublicFuction.CNullToInt64(dt.Rows[0]["HouseId"]);
            string BPMUrl = PublicFuction.CNullToStr(dt.Rows[0]["BPMURL"]);
            // A stored process ID other than "" or "0" replaces the request's Incident. A
            // requisition bill already known to the service is therefore sent as a resubmission
            // against that process, whatever the client passed.
            if (!string.IsNullOrEmpty(PublicFuction.CNullToStr(dt.Rows[0]["LanLingBPMIncident"])) && PublicFuction.CNullToStr(dt.Rows[0]["LanLingBPMIncident"]) != "0")//回退在提交的情况下不为空
            {
                Incident = PublicFuction.CNullToStr(dt.Rows[0]["LanLingBPMIncident"]);
            }
            // The Incident passed here already includes the stored-ID override, so the form and
            // the envelope agree on whether this is a resubmission.
            string XmlData = FormatOutBillXML(dt, DetailDt, ProjectId, Incident);
            string OutInfoXmlData = FormatXmlData(XmlData, Incident);
            #endregion
            // UpdateIncident receives the overridden Incident. For a resubmission it updates only
            // the status and leaves the stored process ID unchanged.
            string rlt = SendBPM(OutInfoXmlData, CID, Incident, "SH_AssetInOutStockBill", BPMUrl);
            ResponseData(rlt);
        }
        /// <summary>
        /// 格式化领用出库单
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="DetailDt"></param>
        /// <param name="ProjectId"></param>
        /// <param name="Incident"></param>
        /// <returns></returns>
        private string FormatOutBillXML(DataTable dt, DataTable DetailDt, long ProjectId, string Incident)
        {
            // Builds the requisition stock-out form. It sends no bill total. Per-row columns
            // include amount, usage, place and stock amount. The header carries the stock keeper's
            // name and phone, a requisition type derived from HouseType, and a linked repair order
            // number.
            StringBuilder detail = new StringBuilder();
            List<string> MaterialCode = new List<string>();//物资编码
            List<string> MaterialName = new List<string>();//物资名称
            List<string> MaterialType = new List<string>();//物资类型
            List<string> Brand = new List<string>();//品牌
            List<string> Spec = new List<string>();//规格
            List<string> Model = new List<string>();//型号
            List<string> AssetClassName = new List<string>();
            List<string> MinUnitName = new List<string>();
            List<string> StockPrice = new List<string>();
            List<string> MinUnitAmount = new List<string>();//最小单位数量
            List<string> Price = new List<string>();
            List<string> AssetCode = new List<string>();
            List<string> NCCode = new List<string>();
            List<string> UsedTo = new List<string>();
            List<string> UsePlace = new List<string>();
            List<string> StockAmount = new List<string>();
            List<string> PicFileID = new List<string>();
            string fileUrl = "https://" + Request.Url.Authority + "/OfficeManagement/SystemManager/system/imgshow.aspx?ProjectId=" + ProjectId + "&fileid=";
            fileUrl = SecurityElement.Escape(fileUrl);
            foreach (DataRow dr in DetailDt.Rows)
            {
                EncodeSpecialCharacters(dr);
                MaterialCode.Add(PublicFuction.CNullToStr(dr["MaterialCode"]));
                MaterialName.Add(PublicFuction.CNullToStr(dr["MaterialName"]));
                Brand.Add(PublicFuction.CNullToStr(dr["Brand"]));
                Spec.Add(PublicFuction.CNullToStr(dr["Spec"]));
                Model.Add(PublicFuction.CNullToStr(dr["Model"]));
                AssetClassName.Add(PublicFuction.CNullToStr(dr["AssetClassName"]));
                MinUnitName.Add(PublicFuction.CNullToStr(dr["MinUnitName"]));
                // StockPrice and MinUnitAmount use KeepFourDec, while the amount column on the
                // next line uses F2.
                StockPrice.Add(PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["StockPrice"])));
                MinUnitAmount.Add(PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["MinUnitAmount"])));
                // The list named Price holds each line's TotalMoney and is sent under the amount
                // column.
                Price.Add(PublicFuction.CNullToDec(dr["TotalMoney"]).ToString("F2"));
                AssetCode.Add(PublicFuction.CNullToStr(dr["AssetCode"]));
                NCCode.Add(PublicFuction.CNullToStr(dr["NCCode"]));
                UsedTo.Add(PublicFuction.CNullToStr(dr["UsedTo"]));
                UsePlace.Add(PublicFuction.CNullToStr(dr["UsePlace"]));
                StockAmount.Add(PublicFuction.CNullToStr(dr["StockAmount"]));
                // Picture links follow the same FID and PicFileID rule as the other forms.
                PicFileID.Add(PublicFuction.CNullToStr(dr["FID"]) == "" ? "" : fileUrl + PublicFuction.CNullToStr(dr["PicFileID"]));
            }
            DataRow dr1 = dt.Rows[0];
            EncodeSpecialCharacters(dr1);
            #region 拼接数据 回传填报数据
            // The requisition subject and resubmission fields follow the shared pattern. Incident
            // here may already be the stored process ID substituted by SendOutStockBPM.
            if (Incident.Length <= 0 || Incident == "0")
            {
                detail.AppendFormat("<docSubject>{0}</docSubject>", PublicFuction.CNullToStr(dr1["ApplyUserName"]) + DateTime.Now.ToString("yyyy-MM-dd") + "提交的资产领用申请审批流程" + PublicFuction.CNullToStr(dr1["Title"]));
            }
            else
            {
                detail.AppendFormat("<docSubject>{0}</docSubject>", PublicFuction.CNullToStr(dr1["ApplyUserName"]) + DateTime.Now.ToString("yyyy-MM-dd") + "提交的资产领用申请审批流程" + PublicFuction.CNullToStr(dr1["Title"]));
                detail.AppendFormat("<fdId>{0}</fdId>", SecurityElement.Escape(Incident));
                detail.AppendFormat("<flowParam>{0}</flowParam>", "{\"auditNote\":\"起草人重新提交\", \"operationType\":\"drafter_submit\" }");
            }
            // This form's template ID uses "5" as the second getParamValue argument.
            detail.AppendFormat("<fdTemplateId>{0}</fdTemplateId>", PublicFuction.CNullToStr(new BelleRia.Ado.SystemParamValue().getParamValue("305020201016", "5")));//模板ID
            detail.AppendFormat("<docContent>{0}</docContent>", "");//文档摘要 暂无数据
            detail.AppendFormat("<docStatus>{0}</docStatus>", "20");//文档状态 20草稿 30废弃 10审批中 11已驳回 31已撤销 00暂停 31已撤销 30已废弃  已完成
            detail.AppendFormat("<docCreator>{0}</docCreator>", "{\"LoginName\": \"" + CreatorLoginName() + "\"}");//文档创建人
            detail.AppendFormat("<fdKeyword>{0}</fdKeyword>", "");//文档关键字 暂无数据
            detail.AppendFormat("<docProperty>{0}</docProperty>", "");//扩展属性 暂无数据
            detail.Append("<formValues>");
            detail.Append("{");
            detail.Append("\"fd_3bc0aa84d33714\":\"" + PublicFuction.CNullToStr(dr1["BillNo"]) + "\",");//单据编码
            // ProjectId is taken as text from HouseId, while the purchase request converts it to a
            // number first.
            detail.Append("\"ProjectId\":\"" + PublicFuction.CNullToStr(dr1["HouseId"]) + "\",");//领用项目
            detail.Append("\"fd_3bc0aa89f7053a\":\"" + PublicFuction.CNullToStr(dr1["StoreHouseName"]) + "\",");//库房名称
            detail.Append("\"fd_3bc0aa8c8a4a32\":\"" + (!string.IsNullOrEmpty(dr1["InOutStockDate"].ToString()) ? Convert.ToDateTime(dr1["InOutStockDate"]).ToString("yyyy-MM-dd") : "") + "\",");//领用日期
            detail.Append("\"fd_3bc0aa8c2a25ac\":\"" + PublicFuction.CNullToStr(dr1["StockManager"]) + "\",");//库管员名称
            detail.Append("\"fd_3bc0aa8aad8bda\":\"" + PublicFuction.CNullToStr(dr1["CompanyName"]) + "\",");//物业公司
            detail.Append("\"fd_3bc0aa8bb2c20e\":\"" + PublicFuction.CNullToStr(dr1["StockManagerContact"]) + "\",");//库管员电话
            // HouseType 0 gives "本部" and any other value gives "项目". On the next line,
            // IsContainFixedAsset 0 gives "否" and any other value gives "是".
            detail.Append("\"fd_3bc0aa8b0e91ae\":\"" + (PublicFuction.CNullToInt(dr1["HouseType"]) == 0 ? "本部" : "项目") + "\",");//领用类型
            detail.Append("\"fd_3bc0aa8d154bfc\":\"" + (PublicFuction.CNullToInt(dr1["IsContainFixedAsset"]) == 0 ? "否" : "是") + "\",");//包含固定资产
            // RepairNo is passed as text and becomes "" when the header has no value.
            detail.Append("\"fd_3bc24c81631504\":\"" + PublicFuction.CNullToStr(dr1["RepairNo"]) + "\",");//关联工单号
            detail.Append("\"fd_3bc0a9a615af82\":{");
            detail.Append("\"fd_3bc0a9a615af82.fd_3bc0aa91969b52\":" + JsonConvert.SerializeObject(MaterialCode) + ",");//物资编码
            detail.Append("\"fd_3bc0a9a615af82.fd_3bc0aa990c7f38\":" + JsonConvert.SerializeObject(MaterialName) + ",");//物资名称
            detail.Append("\"fd_3bc0a9a615af82.fd_3bc0aa99c05d52\":" + JsonConvert.SerializeObject(Brand) + ",");//品牌
            detail.Append("\"fd_3bc0a9a615af82.fd_3bc0aa9a719bd6\":" + JsonConvert.SerializeObject(Spec) + ",");//规格
            detail.Append("\"fd_3bc0a9a615af82.fd_3bc0aa9affdd50\":" + JsonConvert.SerializeObject(Model) + ",");//型号
            detail.Append("\"fd_3bc0a9a615af82.fd_3bc0aa9bfe1aba\":" + JsonConvert.SerializeObject(AssetClassName) + ",");//固定资产分类
            detail.Append("\"fd_3bc0a9a615af82.fd_3bc0aac03a97de\":" + JsonConvert.SerializeObject(MinUnitName) + ",");//最小单位
            detail.Append("\"fd_3bc0a9a615af82.fd_3bc0aac5be44e6\":" + JsonConvert.SerializeObject(StockPrice) + ",");//入账金额(不含税)
            detail.Append("\"fd_3bc0a9a615af82.fd_3bc0aac65a6034\":" + JsonConvert.SerializeObject(MinUnitAmount) + ",");//最小单位数量
            detail.Append("\"fd_3bc0a9a615af82.fd_3bc0aac5031c66\":" + JsonConvert.SerializeObject(Price) + ",");//金额
            detail.Append("\"fd_3bc0a9a615af82.fd_3bc0aac474bfb4\":" + JsonConvert.SerializeObject(AssetCode) + ",");//资产条码
            detail.Append("\"fd_3bc0a9a615af82.fd_3bc0aac3d920e0\":" + JsonConvert.SerializeObject(NCCode) + ",");//NC编码
            detail.Append("\"fd_3bc0a9a615af82.fd_3bc0aac34ad016\":" + JsonConvert.SerializeObject(UsedTo) + ",");//用途
            detail.Append("\"fd_3bc0a9a615af82.fd_3bc0aac2c57d62\":" + JsonConvert.SerializeObject(UsePlace) + ",");//使用地点
            detail.Append("\"fd_3bc0a9a615af82.fd_3bc0aac1acd5e2\":" + JsonConvert.SerializeObject(StockAmount) + ",");//库存数量
            // The picture column closes the detail table, so it has no trailing comma. This form
            // has no remark column.
            detail.Append("\"fd_3bc0a9a615af82.fd_3bc222ee582e8c\":" + JsonConvert.SerializeObject(PicFileID));//图片地址
            detail.Append("},");
            #endregion
            #region 上传附件
            List<string> attfileNames = new List<string>();
            List<string> attfileUrl = new List<string>();
            long FileID = PublicFuction.CNullToInt64(dt.Rows[0]["FileID"]);
            if (FileID > 0)
            {
                var fileDt = new BelleRia.Ado.SystemFile().QueryFile(FileID);
                string attFileUrl = "https://" + Request.Url.Authority + "/OfficeManagement/SystemManager/system/downLoad.aspx?ID={0}&ProjectId={1}";
                attFileUrl = SecurityElement.Escape(attFileUrl);
                foreach (DataRow fileRow in fileDt.Rows)
                {
                    attfileNames.Add(SecurityElement.Escape(PublicFuction.CNullToStr(fileRow["FileName"])));
                    attfileUrl.Add(string.Format(attFileUrl, PublicFuction.Encrypt(fileRow["ID"].ToString()), ProjectId));
                }
            }
            detail.Append("\"fileList\":{");
            detail.Append("\"fileList.fileName\":" + JsonConvert.SerializeObject(attfileNames) + ",");
            detail.Append("\"fileList.fileUrl\":" + JsonConvert.SerializeObject(attfileUrl));
            detail.Append("}");
            #endregion
            detail.Append("}");
            detail.Append("</formValues>");
            return detail.ToString();
        }
        #endregion

        #region 调拨出库单
        /// <summary>
        /// 调拨出库
        /// </summary>
        protected void SendMoveBillBPM()
        {
            long CID = PublicFuction.CNullToInt64(Request["CID"]);
            string Incident = PublicFuction.CNullToStr(Request["Incident"]);

            #region 审批单获取
            // The transfer header comes from InOutStock.QueryBillInfo. Unlike requisition, no
            // stored process ID replaces the request's Incident.
            DataTable dt = new WyglClass.StoreHouseNew.InOutStock().QueryBillInfo(CID);

            // The detail query is given null as its second argument, so it does not use the
            // project connection from WyglConn.
            DataTable DetailDt = new WyglClass.StoreHouseNew.InOutStock().QueryBuyInStockDetailInfo(CID, null);

            long ProjectId = PublicFuction.CNullToInt64(dt.Rows[0]["HouseId"]);
            string BPMUrl = PublicFuction.CNullToStr(dt.Rows[0]["BPMURL"]);
            // The transfer form needs header fields for both the source and destination side.
            // Those come from this same header row.
            string XmlData = FormatMoveBillXml(dt, DetailDt, ProjectId, Incident);
            string OutInfoXmlData = FormatXmlData(XmlData, Incident);
            #endregion
            string rlt = SendBPM(OutInfoXmlData, CID, Incident, "SH_AssetInOutStockBill", BPMUrl);
            ResponseData(rlt);
        }
        /// <summary>
        /// Builds the internal transfer form. It sends the source and destination company, project
        /// and store, the transfer scope, the bill total, and manager accounts whose presence
        /// depends on the scope. The detail rows carry IDs, entry dates and invoice numbers.
        /// </summary>
        private string FormatMoveBillXml(DataTable dt, DataTable DetailDt, long ProjectId, string Incident)
        {
            StringBuilder Detail = new StringBuilder();
            decimal BillTotalMoney = 0;
            List<string> DetailId = new List<string>();
            List<string> MaterialCode = new List<string>();//物资编码
            List<string> MaterialName = new List<string>();//物资名称
            List<string> Brand = new List<string>();//品牌
            List<string> Spec = new List<string>();//规格
            List<string> Model = new List<string>();//型号
            List<string> AssetClass = new List<string>();//固定资产分类
            List<string> MinUnit = new List<string>();//最小单位
            List<string> MinUnitCount = new List<string>();//最小单位数量
            List<string> StockPrice = new List<string>();//入账金额(不含税)
            List<string> TotalMoney = new List<string>();//入账金额(含税)
            List<string> StockDate = new List<string>();//入账日期
            List<string> AssetCode = new List<string>();//资产条码
            List<string> NCCode = new List<string>();//NC编码
            List<string> InvoiceNo = new List<string>();//发票号
            List<string> StockAmount = new List<string>();//数量
            List<string> Remark = new List<string>();//备注
            foreach (DataRow dr in DetailDt.Rows)
            {
                EncodeSpecialCharacters(dr);
                // The bill total sums the raw TotalMoney values, while each line's TotalMoney is
                // sent with F2. The total can therefore differ from the sum of the rounded lines.
                BillTotalMoney += PublicFuction.CNullToDec(dr["TotalMoney"]);
                DetailId.Add(PublicFuction.CNullToStr(dr["ID"]));
                MaterialCode.Add(PublicFuction.CNullToStr(dr["MaterialCode"]));
                MaterialName.Add(PublicFuction.CNullToStr(dr["MaterialName"]));
                Brand.Add(PublicFuction.CNullToStr(dr["Brand"]));
                Spec.Add(PublicFuction.CNullToStr(dr["Spec"]));
                Model.Add(PublicFuction.CNullToStr(dr["Model"]));
                AssetClass.Add(PublicFuction.CNullToStr(dr["AssetClassName"]));
                MinUnit.Add(PublicFuction.CNullToStr(dr["MinUnitName"]));
                // The minimum-unit amount uses F2 here, while the stock-in forms use KeepFourDec.
                MinUnitCount.Add(PublicFuction.CNullToDec(dr["MinUnitAmount"]).ToString("F2"));
                StockPrice.Add(PublicFuction.CNullToDec(dr["StockPrice"]).ToString("F2"));
                TotalMoney.Add(PublicFuction.CNullToDec(dr["TotalMoney"]).ToString("F2"));
                // RKDate is sent as yyyy-MM-dd, or "" when the column's text is empty. This form
                // does not blank 1900-01-01.
                StockDate.Add(!string.IsNullOrEmpty(dr["RKDate"].ToString()) ? Convert.ToDateTime(dr["RKDate"]).ToString("yyyy-MM-dd") : "");
                AssetCode.Add(PublicFuction.CNullToStr(dr["AssetCode"]));
                NCCode.Add(PublicFuction.CNullToStr(dr["NCCode"]));
                InvoiceNo.Add(PublicFuction.CNullToStr(dr["Invoice"]));
                StockAmount.Add(PublicFuction.CNullToStr(dr["StockAmount"]));
                var remarkText = PublicFuction.CNullToStr(dr["Remark"]);
                if (remarkText.Contains("\n"))
                {
                    remarkText = remarkText.Replace("\n", "\\n");
                }
                Remark.Add(remarkText);
            }
            DataRow dr1 = dt.Rows[0];
            EncodeSpecialCharacters(dr1);
            #region 数据 回传填报数据
            if (Incident.Length <= 0 || Incident == "0")
            {
                Detail.AppendFormat("<docSubject>{0}</docSubject>", PublicFuction.CNullToStr(dr1["ApplyUserName"]) + DateTime.Now.ToString("yyyy-MM-dd") + "提交的内部资产调拨审批流程" + PublicFuction.CNullToStr(dr1["Title"]));
            }
            else
            {
                Detail.AppendFormat("<docSubject>{0}</docSubject>", PublicFuction.CNullToStr(dr1["ApplyUserName"]) + DateTime.Now.ToString("yyyy-MM-dd") + "提交的内部资产调拨审批流程" + PublicFuction.CNullToStr(dr1["Title"]));
                Detail.AppendFormat("<fdId>{0}</fdId>", SecurityElement.Escape(Incident));
                Detail.AppendFormat("<flowParam>{0}</flowParam>", "{\"auditNote\":\"起草人重新提交\", \"operationType\":\"drafter_submit\" }");
            }
            Detail.AppendFormat("<fdTemplateId>{0}</fdTemplateId>", PublicFuction.CNullToStr(new BelleRia.Ado.SystemParamValue().getParamValue("305020201016", "6")));//模板ID
            Detail.AppendFormat("<docContent>{0}</docContent>", "");//文档摘要 暂无数据
            Detail.AppendFormat("<docStatus>{0}</docStatus>", "20");//文档状态 20草稿 30废弃 10审批中 11已驳回 31已撤销 00暂停 31已撤销 30已废弃  已完成
            Detail.AppendFormat("<docCreator>{0}</docCreator>", "{\"LoginName\": \"" + CreatorLoginName() + "\"}");//文档创建人
            Detail.AppendFormat("<fdKeyword>{0}</fdKeyword>", "");//文档关键字 暂无数据
            Detail.AppendFormat("<docProperty>{0}</docProperty>", "");//扩展属性 暂无数据
            Detail.Append("<formValues>");
            Detail.Append("{");
            Detail.Append("\"fd_3bc0aa84d33714\":\"" + PublicFuction.CNullToStr(dr1["BillNo"]) + "\",");
            // The transfer type is fixed text, sent under the key the requisition form uses for
            // the store name.
            Detail.Append("\"fd_3bc0aa89f7053a\":\"" + "物业系统内调拨" + "\",");
            Detail.Append("\"fd_3bc0aa8c8a4a32\":\"" + (PublicFuction.CNullToInt(dr1["IsContainFixedAsset"]) == 0 ? "否" : "是") + "\",");//是否包含固定资产
            // MoveArea 0 gives "公司内"; any other value gives "公司间".
            Detail.Append("\"fd_3bc0aa8a4ffeba\":\"" + (PublicFuction.CNullToInt(dr1["MoveArea"]) == 0 ? "公司内" : "公司间") + "\",");//调拨范围
            Detail.Append("\"fd_3bc0aa8c2a25ac\":\"" + PublicFuction.CNullToStr(dr1["CompanyName"]) + "\",");//申请调出物业公司
            Detail.Append("\"fd_3bc0aa8aad8bda\":\"" + PublicFuction.CNullToStr(dr1["InCompanyName"]) + "\",");//调入物业公司
            Detail.Append("\"ProjectId\":\"" + PublicFuction.CNullToStr(dr1["HouseId"]) + "\",");//服务项目
            Detail.Append("\"fd_3bc0aa8bb2c20e\":\"" + PublicFuction.CNullToStr(dr1["HouseName"]) + "\",");//申请调出项目
            Detail.Append("\"fd_3bc0aa8b0e91ae\":\"" + PublicFuction.CNullToStr(dr1["InHouseName"]) + "\",");//调入项目
            // The finance manager is sent as plain account text, not as a LoginName object.
            Detail.Append("\"fd_3bc0aa8d154bfc\":\"" + PublicFuction.CNullToStr(dr1["FinancialAccount"]) + "\",");//财务管理员

            Detail.Append("\"fd_3bc22e00190e38\":\"" + PublicFuction.CNullToStr(dr1["StoreHouseName"]) + "\",");//申请调出项目库房
            Detail.Append("\"fd_3bc22dfd8f7058\":\"" + PublicFuction.CNullToStr(dr1["InStoreHouseName"]) + "\",");//调入项目库房
            // The two general-manager accounts are added only when MoveArea's text is exactly "1".
            // For 0 the keys are absent from the form rather than sent empty.
            if (PublicFuction.CNullToStr(dr1["MoveArea"]) == "1")
            {
                Detail.Append("\"fd_3bc22e00736850\":{\"LoginName\": \"" + PublicFuction.CNullToStr(dr1["OutDeptCheckAccount"]) + "\"},");//调出物业公司总经理
                Detail.Append("\"fd_3bc257a09a55e0\":{\"LoginName\": \"" + PublicFuction.CNullToStr(dr1["InDeptCheckAccount"]) + "\"},");//调入物业公司总经理
            }
            string Remarktext = PublicFuction.CNullToStr(dr1["Remark"]);
            if (Remarktext.Contains("\n"))
            {
                Remarktext = Remarktext.Replace("\n", "\\n");
            }
            // The header remark is spliced directly into the JSON, so the backslash-n produced
            // above becomes a line break when the receiver parses it.
            Detail.Append("\"fd_3bc22dfec4ae50\":\"" + Remarktext + "\",");//备注
            Detail.Append("\"fd_3bc22e00f73016\":\"" + PublicFuction.CNullToStr(dr1["InReason"]) + "\",");//调入原因
            // The bill total is formatted with F2 from the raw sum. For example, 10.555 + 1 gives
            // "11.56" under F2 rounding.
            Detail.Append("\"fd_3bc22e022e7946\":\"" + BillTotalMoney.ToString("F2") + "\",");//金额合计
            // The destination company's fixed-asset manager is always sent, whatever the value of
            // MoveArea.
            Detail.Append("\"fd_3bc253f7d13a20\":{\"LoginName\": \"" + PublicFuction.CNullToStr(dr1["InDeptAssetManagerAccount"]) + "\"},");//调入物业公司固定资产管理员

            // Every array below has one entry per detail row. Remark is last and has no trailing
            // comma.
            Detail.Append("\"fd_3bc0a9a615af82\":{");
            Detail.Append("\"fd_3bc0a9a615af82.fd_3bc22e1affe91a\":" + JsonConvert.SerializeObject(DetailId) + ",");//明细ID
            Detail.Append("\"fd_3bc0a9a615af82.fd_3bc0aa91969b52\":" + JsonConvert.SerializeObject(MaterialCode) + ",");//物资编码
            Detail.Append("\"fd_3bc0a9a615af82.fd_3bc0aa990c7f38\":" + JsonConvert.SerializeObject(MaterialName) + ",");//物资名称
            Detail.Append("\"fd_3bc0a9a615af82.fd_3bc0aa99c05d52\":" + JsonConvert.SerializeObject(Brand) + ",");//品牌
            Detail.Append("\"fd_3bc0a9a615af82.fd_3bc0aa9a719bd6\":" + JsonConvert.SerializeObject(Spec) + ",");//规格
            Detail.Append("\"fd_3bc0a9a615af82.fd_3bc0aa9affdd50\":" + JsonConvert.SerializeObject(Model) + ",");//型号
            Detail.Append("\"fd_3bc0a9a615af82.fd_3bc0aa9bfe1aba\":" + JsonConvert.SerializeObject(AssetClass) + ",");//固定资产分类
            Detail.Append("\"fd_3bc0a9a615af82.fd_3bc0aac03a97de\":" + JsonConvert.SerializeObject(MinUnit) + ",");//最小单位
            Detail.Append("\"fd_3bc0a9a615af82.fd_3bc22e4560c242\":" + JsonConvert.SerializeObject(MinUnitCount) + ",");//最小单位数量
            Detail.Append("\"fd_3bc0a9a615af82.fd_3bc0aac5be44e6\":" + JsonConvert.SerializeObject(StockPrice) + ",");//入账金额(不含税)
            Detail.Append("\"fd_3bc0a9a615af82.fd_3bc0aac5031c66\":" + JsonConvert.SerializeObject(TotalMoney) + ",");//入账金额(含税)
            Detail.Append("\"fd_3bc0a9a615af82.fd_3bc22e6f5a9044\":" + JsonConvert.SerializeObject(StockDate) + ",");//入账日期
            Detail.Append("\"fd_3bc0a9a615af82.fd_3bc0aac474bfb4\":" + JsonConvert.SerializeObject(AssetCode) + ",");//资产条码
            Detail.Append("\"fd_3bc0a9a615af82.fd_3bc0aac3d920e0\":" + JsonConvert.SerializeObject(NCCode) + ",");//NC编码
            Detail.Append("\"fd_3bc0a9a615af82.fd_3bc0aac34ad016\":" + JsonConvert.SerializeObject(InvoiceNo) + ",");//发票号
            Detail.Append("\"fd_3bc0a9a615af82.fd_3bc0aac1acd5e2\":" + JsonConvert.SerializeObject(StockAmount) + ",");//数量
            Detail.Append("\"fd_3bc0a9a615af82.fd_3bc222f227ee72\":" + JsonConvert.SerializeObject(Remark));//备注
            Detail.Append("},");
            #endregion
            #region 上传附件
            List<string> attfileNames = new List<string>();
            List<string> attfileUrl = new List<string>();
            long FileID = PublicFuction.CNullToInt64(dt.Rows[0]["FileID"]);
            if (FileID > 0)
            {
                var fileDt = new BelleRia.Ado.SystemFile().QueryFile(FileID);
                string attFileUrl = "https://" + Request.Url.Authority + "/OfficeManagement/SystemManager/system/downLoad.aspx?ID={0}&ProjectId={1}";
                attFileUrl = SecurityElement.Escape(attFileUrl);
                foreach (DataRow fileRow in fileDt.Rows)
                {
                    attfileNames.Add(SecurityElement.Escape(PublicFuction.CNullToStr(fileRow["FileName"])));
                    attfileUrl.Add(string.Format(attFileUrl, PublicFuction.Encrypt(fileRow["ID"].ToString()), ProjectId));
                }
            }
            Detail.Append("\"fileList\":{");
            Detail.Append("\"fileList.fileName\":" + JsonConvert.SerializeObject(attfileNames) + ",");
            Detail.Append("\"fileList.fileUrl\":" + JsonConvert.SerializeObject(attfileUrl));
            Detail.Append("}");
            #endregion
            Detail.Append("}");
            Detail.Append("</formValues>");
            return Detail.ToString();
        }
        #endregion

        #region 报废处理单
        /// <summary>
        /// （BPM）发起报废处理单
        /// </summary>
        protected void SendBFCLBillBPM()
        {
            long CID = PublicFuction.CNullToInt64(Request["CID"]);
            string Incident = PublicFuction.CNullToStr(Request["Incident"]);
            // The header is read with null as the second argument, so the project connection is
            // not used for this bill.
            DataTable dt = new WyglClass.StoreHouseNew.InOutStock().QueryBuyInStockBillInfo(CID, null);
            // The detail query includes the file columns needed for the picture links sent in the
            // FID column.
            DataTable DetailDt = new WyglClass.StoreHouseNew.InOutStock().QueryBuyInStockDetailInfoAndFile(CID);
            long ProjectId = PublicFuction.CNullToInt64(dt.Rows[0]["HouseId"]);
            string BPMUrl = PublicFuction.CNullToStr(dt.Rows[0]["BPMURL"]);

            string XmlData = FormatBFCLBillDetailXML(dt, DetailDt, ProjectId, Incident);
            string ApplyInfoXmlData = FormatXmlData(XmlData, Incident);

            string rlt = SendBPM(ApplyInfoXmlData, CID, Incident, "SH_AssetInOutStockBill", BPMUrl);
            ResponseData(rlt);
        }
        /// <summary>
        /// 格式化 报废处理单 
        /// </summary>
        /// <returns></returns>
        private string FormatBFCLBillDetailXML(DataTable dt, DataTable DetailDt, long ProjectId, string Incident)
        {
            // Builds the scrap disposal form. The header has flags for asset ownership,
            // fixed-asset content and finance-account assets. It also has several approver
            // accounts, two of them optional, and a total of line amounts. Detail columns include
            // service life, used life, disposal reason, disposal money and row IDs.
            StringBuilder detail = new StringBuilder();


            List<string> MaterialCode = new List<string>();
            List<string> MaterialName = new List<string>();
            List<string> Brand = new List<string>();
            List<string> Spec = new List<string>();
            List<string> Model = new List<string>();

            List<string> AssetClassName = new List<string>();//固定资产类别
            List<string> AssetCode = new List<string>();//资产条码
            List<string> NCCode = new List<string>();//资产编码
            List<string> InventoryDate = new List<string>();//入账日期
            List<string> MinUnitName = new List<string>();//最小单位
            List<string> Supplier = new List<string>();//对方单号
            string fileUrl = "https://" + Request.Url.Authority + "/OfficeManagement/SystemManager/system/imgshow.aspx?ProjectId=" + ProjectId + "&fileid=";
            fileUrl = SecurityElement.Escape(fileUrl);
            List<string> Remark = new List<string>();//备注
            List<string> MinUnitAmount = new List<string>();
            List<string> StockPrice = new List<string>();
            List<string> TotalMoney = new List<string>();
            List<string> Invoice = new List<string>();
            List<string> HandleMony = new List<string>();
            List<string> ID = new List<string>();
            List<string> FID = new List<string>();
            List<string> UseTime = new List<string>();
            List<string> HasUseTime = new List<string>();
            List<string> ProductionDate = new List<string>();
            List<string> Warranty = new List<string>();
            List<string> BFReason = new List<string>();

            decimal HbTotal = 0;
            foreach (DataRow dr in DetailDt.Rows)
            {
                EncodeSpecialCharacters(dr);
                MaterialCode.Add(PublicFuction.CNullToStr(dr["MaterialCode"]));
                MaterialName.Add(PublicFuction.CNullToStr(dr["MaterialName"]));
                Brand.Add(PublicFuction.CNullToStr(dr["Brand"]));
                Spec.Add(PublicFuction.CNullToStr(dr["Spec"]));
                Model.Add(PublicFuction.CNullToStr(dr["Model"]));

                AssetClassName.Add(PublicFuction.CNullToStr(dr["AssetClassName"]));
                // MinUnitAmount and StockPrice are passed as raw text with no numeric formatting,
                // unlike the other forms.
                MinUnitAmount.Add(PublicFuction.CNullToStr(dr["MinUnitAmount"]));
                StockPrice.Add(PublicFuction.CNullToStr(dr["StockPrice"]));
                MinUnitName.Add(PublicFuction.CNullToStr(dr["MinUnitName"]));
                TotalMoney.Add(PublicFuction.CNullToDec(dr["TotalMoney"]).ToString("F2"));
                // HbTotal sums the raw TotalMoney values. It is sent through CNullToStr rather
                // than F2, so the decimal keeps its own digits. For example, 10.50 + 2.25 gives
                // "12.75", and 1.5 + 1.5 gives "3.0".
                HbTotal += PublicFuction.CNullToDec(dr["TotalMoney"]);
                AssetCode.Add(PublicFuction.CNullToStr(dr["AssetCode"]));
                NCCode.Add(PublicFuction.CNullToStr(dr["NCCode"]));
                // The list named Supplier holds FromBillNo.
                Supplier.Add(PublicFuction.CNullToStr(dr["FromBillNo"]));
                // Empty text gives "", 1900-01-01 gives "", and any other date uses yyyy-MM-dd.
                // The emptiness test comes first, so DBNull is accepted in these three date
                // columns, unlike the stock-in forms.
                InventoryDate.Add(!string.IsNullOrEmpty(dr["RKDate"].ToString()) ? ((Convert.ToDateTime(dr["RKDate"]).ToString("yyyy-MM-dd") == "1900-01-01") ? "" : Convert.ToDateTime(dr["RKDate"]).ToString("yyyy-MM-dd")) : "");
                UseTime.Add(PublicFuction.CNullToStr(dr["UseTime"]));
                HasUseTime.Add(PublicFuction.CNullToStr(dr["HasUseTime"]));
                ProductionDate.Add(!string.IsNullOrEmpty(dr["ProductionDate"].ToString()) ? ((Convert.ToDateTime(dr["ProductionDate"]).ToString("yyyy-MM-dd") == "1900-01-01") ? "" : Convert.ToDateTime(dr["ProductionDate"]).ToString("yyyy-MM-dd")) : "");
                Warranty.Add(!string.IsNullOrEmpty(dr["Warranty"].ToString()) ? ((Convert.ToDateTime(dr["Warranty"]).ToString("yyyy-MM-dd") == "1900-01-01") ? "" : Convert.ToDateTime(dr["Warranty"]).ToString("yyyy-MM-dd")) : "");
                BFReason.Add(PublicFuction.CNullToStr(dr["BFReason"]));
                var RemarkText = PublicFuction.CNullToStr(dr["Remark"]);
                if (RemarkText.Contains("\n"))
                {
                    RemarkText = RemarkText.Replace("\n", "\\n");
                }
                Remark.Add(RemarkText);//备注
                Invoice.Add(PublicFuction.CNullToStr(dr["Invoice"]));
                HandleMony.Add(PublicFuction.CNullToStr(dr["HandleMony"]));
                ID.Add(PublicFuction.CNullToStr(dr["ID"]));
                // The list named FID carries the full picture link, or "" when the row has no FID.
                FID.Add(PublicFuction.CNullToStr(dr["FID"]) == "" ? "" : fileUrl + PublicFuction.CNullToStr(dr["PicFileID"]));
            }
            DataRow dr1 = dt.Rows[0];
            EncodeSpecialCharacters(dr1);
            #region 拼接数据 回传填报数据
            if (Incident.Length <= 0 || Incident == "0")
            {
                detail.AppendFormat("<docSubject>{0}</docSubject>", PublicFuction.CNullToStr(dr1["ApplyUserName"]) + DateTime.Now.ToString("yyyy-MM-dd") + "提交的资产报废处理审批流程" + PublicFuction.CNullToStr(dr1["Title"]));
            }
            else
            {
                detail.AppendFormat("<docSubject>{0}</docSubject>", PublicFuction.CNullToStr(dr1["ApplyUserName"]) + DateTime.Now.ToString("yyyy-MM-dd") + "提交的资产报废处理审批流程" + PublicFuction.CNullToStr(dr1["Title"]));
                detail.AppendFormat("<fdId>{0}</fdId>", SecurityElement.Escape(Incident));
                detail.AppendFormat("<flowParam>{0}</flowParam>", "{\"auditNote\":\"起草人重新提交\", \"operationType\":\"drafter_submit\" }");
            }
            // This form's template ID uses "7" as the second getParamValue argument.
            detail.AppendFormat("<fdTemplateId>{0}</fdTemplateId>", PublicFuction.CNullToStr(new BelleRia.Ado.SystemParamValue().getParamValue("305020201016", "7")));//模板ID
            detail.AppendFormat("<docContent>{0}</docContent>", "");//文档摘要 暂无数据
            detail.AppendFormat("<docStatus>{0}</docStatus>", "20");//文档状态 20草稿 30废弃 10审批中 11已驳回 31已撤销 00暂停 31已撤销 30已废弃  已完成
            detail.AppendFormat("<docCreator>{0}</docCreator>", "{\"LoginName\": \"" + CreatorLoginName() + "\"}");//文档创建人
            detail.AppendFormat("<fdKeyword>{0}</fdKeyword>", "");//文档关键字 暂无数据
            detail.AppendFormat("<docProperty>{0}</docProperty>", "");//扩展属性 暂无数据
            detail.Append("<formValues>");
            detail.Append("{");
            detail.Append("\"fd_3c2c3922165474\":\"" + PublicFuction.CNullToStr(dr1["BillNo"]) + "\",");
            // AssetBelong 1 gives "地产"; any other value gives "物业".
            detail.Append("\"fd_3c2c3ac6466390\":\"" + (PublicFuction.CNullToInt(dr1["AssetBelong"]) == 1 ? "地产" : "物业") + "\",");
            detail.Append("\"fd_3c2c3ac79f4d6a\":\"" + PublicFuction.CNullToStr(dr1["StoreHouseName"]) + "\",");
            detail.Append("\"fd_3c2c3af00eae32\":\"" + (!string.IsNullOrEmpty(dr1["InOutStockDate"].ToString()) ? Convert.ToDateTime(dr1["InOutStockDate"]).ToString("yyyy-MM-dd") : "") + "\",");
            detail.Append("\"fd_3c2c3ac8c2afa2\":\"" + PublicFuction.CNullToStr(dr1["CompanyName"]) + "\",");
            detail.Append("\"fd_3c2c3ae2042f30\":\"" + (PublicFuction.CNullToInt(dr1["IsContainFixedAsset"]) == 1 ? "是" : "否") + "\",");
            detail.Append("\"fd_3c2c3ac9dd7dfa\":\"" + PublicFuction.CNullToStr(dr1["HouseName"]) + "\",");
            detail.Append("\"ProjectId\":\"" + PublicFuction.CNullToStr(dr1["HouseId"]) + "\",");
            detail.Append("\"fd_3c2c3aca9fba6e\":\"" + (PublicFuction.CNullToInt(dr1["HouseType"]) == 0 ? "本部" : "项目") + "\",");
            // The finance, purchase inquirer and technical accounts are always sent as LoginName
            // objects, even when the account text is empty.
            detail.Append("\"fd_3c2c3c4a393a7c\":{\"LoginName\": \"" + PublicFuction.CNullToStr(dr1["FinancialAccount"]) + "\"},");
            detail.Append("\"fd_3c2c3b6339da2c\":\"" + (PublicFuction.CNullToInt(dr1["IsContainFinancialAccountAsset"]) == 1 ? "是" : "否") + "\",");
            detail.Append("\"fd_3c2c3c88df06be\":{\"LoginName\": \"" + PublicFuction.CNullToStr(dr1["PurchaseInquirerAccount"]) + "\"},");
            detail.Append("\"fd_3c2d1af3fc9ff4\":{\"LoginName\": \"" + PublicFuction.CNullToStr(dr1["TechAccount"]) + "\"},");
            // The total is taken from the detail loop, so a bill with no detail rows sends "0".
            detail.Append("\"fd_3c9346d1c0c3da\":\"" + PublicFuction.CNullToStr(HbTotal) + "\",");
            // The two property-management accounts are added only when their header columns have
            // text. Otherwise their keys are left out of the form rather than sent empty.
            if (!string.IsNullOrEmpty(dr1["PropertyManagement"].ToString()))
            {
                detail.Append("\"fd_3c35bf91158eaa\":{\"LoginName\": \"" + PublicFuction.CNullToStr(dr1["PropertyManagement"]) + "\"},");
            }
            if (!string.IsNullOrEmpty(dr1["PropertyManagementLeader"].ToString()))
            {
                detail.Append("\"fd_3c35bf8f9d28e6\":{\"LoginName\": \"" + PublicFuction.CNullToStr(dr1["PropertyManagementLeader"]) + "\"},");
            }
            // The detail table holds 23 parallel arrays. Warranty is last and has no trailing
            // comma.
            detail.Append("\"fd_3c2c3867c0f654\":{");
            detail.Append("\"fd_3c2c3867c0f654.fd_3c2c399fdc6876\":" + JsonConvert.SerializeObject(MaterialCode) + ",");//物资编码
            detail.Append("\"fd_3c2c3867c0f654.fd_3c2c3bc2563008\":" + JsonConvert.SerializeObject(MaterialName) + ",");//物资名称
            detail.Append("\"fd_3c2c3867c0f654.fd_3c2c3ba0b9c9e0\":" + JsonConvert.SerializeObject(Brand) + ",");//品牌
            detail.Append("\"fd_3c2c3867c0f654.fd_3c2c3bacb389ca\":" + JsonConvert.SerializeObject(Spec) + ",");//规格
            detail.Append("\"fd_3c2c3867c0f654.fd_3c2c3bad65b38a\":" + JsonConvert.SerializeObject(Model) + ",");//型号
            detail.Append("\"fd_3c2c3867c0f654.fd_3c2c3bae651f92\":" + JsonConvert.SerializeObject(AssetClassName) + ",");//固定资产分类
            detail.Append("\"fd_3c2c3867c0f654.fd_3c2c3baf3531e0\":" + JsonConvert.SerializeObject(MinUnitAmount) + ",");//最小单位数量
            detail.Append("\"fd_3c2c3867c0f654.fd_3c2c3bb53f2b10\":" + JsonConvert.SerializeObject(MinUnitName) + ",");//最小单位
            detail.Append("\"fd_3c2c3867c0f654.fd_3c2c3bb64370ea\":" + JsonConvert.SerializeObject(StockPrice) + ",");//入账金额(不含税)
            detail.Append("\"fd_3c2c3867c0f654.fd_3c2c3bb736ce2e\":" + JsonConvert.SerializeObject(TotalMoney) + ",");//入账金额(含税)
            detail.Append("\"fd_3c2c3867c0f654.fd_3c2c3bc751f504\":" + JsonConvert.SerializeObject(AssetCode) + ",");//资产条码
            detail.Append("\"fd_3c2c3867c0f654.fd_3c2c3bc8e349e2\":" + JsonConvert.SerializeObject(NCCode) + ",");//NC编码
            detail.Append("\"fd_3c2c3867c0f654.fd_3c2c3bca78c51a\":" + JsonConvert.SerializeObject(Supplier) + ",");//对方单号
            detail.Append("\"fd_3c2c3867c0f654.fd_3c2c3bcc0b996e\":" + JsonConvert.SerializeObject(InventoryDate) + ",");//入账日期
            detail.Append("\"fd_3c2c3867c0f654.fd_3c2c3bcd3948b4\":" + JsonConvert.SerializeObject(UseTime) + ",");//使用年限
            detail.Append("\"fd_3c2c3867c0f654.fd_3c2c3bce7652fa\":" + JsonConvert.SerializeObject(HasUseTime) + ",");//已使用年限
            detail.Append("\"fd_3c2c3867c0f654.fd_3c2c3bd01b486e\":" + JsonConvert.SerializeObject(ProductionDate) + ",");//出厂日期
            detail.Append("\"fd_3c2c3867c0f654.fd_3d5bc23f68cca0\":" + JsonConvert.SerializeObject(Invoice) + ",");//发票号
            detail.Append("\"fd_3c2c3867c0f654.fd_3c934794aced50\":" + JsonConvert.SerializeObject(BFReason) + ",");//报废原因
            detail.Append("\"fd_3c2c3867c0f654.fd_3c93479d5685ce\":" + JsonConvert.SerializeObject(Remark) + ",");//备注
            detail.Append("\"fd_3c2c3867c0f654.fd_3c93486f5fc9a4\":" + JsonConvert.SerializeObject(HandleMony) + ",");//处置金额
            detail.Append("\"fd_3c2c3867c0f654.fd_3cbbf40b74fdea\":" + JsonConvert.SerializeObject(ID) + ",");//明细ID
            detail.Append("\"fd_3c2c3867c0f654.fd_3d0aca8721f890\":" + JsonConvert.SerializeObject(FID) + ",");//图片地址
            detail.Append("\"fd_3c2c3867c0f654.fd_3c2c3bd135349e\":" + JsonConvert.SerializeObject(Warranty));//保修日期
            detail.Append("},");
            #endregion
            #region 上传附件
            List<string> attfileNames = new List<string>();
            List<string> attfileUrl = new List<string>();
            long FileID = PublicFuction.CNullToInt64(dt.Rows[0]["FileID"]);
            if (FileID > 0)
            {
                var fileDt = new BelleRia.Ado.SystemFile().QueryFile(FileID);
                string attFileUrl = "https://" + Request.Url.Authority + "/OfficeManagement/SystemManager/system/downLoad.aspx?ID={0}&ProjectId={1}";
                attFileUrl = SecurityElement.Escape(attFileUrl);
                foreach (DataRow fileRow in fileDt.Rows)
                {
                    attfileNames.Add(SecurityElement.Escape(PublicFuction.CNullToStr(fileRow["FileName"])));
                    attfileUrl.Add(string.Format(attFileUrl, PublicFuction.Encrypt(fileRow["ID"].ToString()), ProjectId));
                }
            }
            detail.Append("\"fileList\":{");
            detail.Append("\"fileList.fileName\":" + JsonConvert.SerializeObject(attfileNames) + ",");
            detail.Append("\"fileList.fileUrl\":" + JsonConvert.SerializeObject(attfileUrl));
            detail.Append("}");
            #endregion
            detail.Append("}");
            detail.Append("</formValues>");
            return detail.ToString();
        }
        #endregion

        #region 盘点
        /// <summary>
        /// Submits an inventory count. The formatter is called with the two tables in swapped
        /// order. The table from QueryInventoryDetailInfo becomes the formatter's header source
        /// (its row 0), and the rows from QueryInventoryResultInfo become the per-material-type
        /// rows.
        /// </summary>
        protected void SendInventoryBPM()
        {
            long CID = PublicFuction.CNullToInt64(Request["CID"]);
            string Incident = PublicFuction.CNullToStr(Request["Incident"]);

            #region 审批单获取
            DataTable dt = new WyglClass.StoreHouseNew.Inventory().QueryInventoryResultInfo(CID, WyglConn);

            DataTable DetailDt = new WyglClass.StoreHouseNew.Inventory().QueryInventoryDetailInfo(CID, WyglConn);

            // HouseId, BPMURL, the stored process ID and the scheme status all come from row 0 of
            // the QueryInventoryDetailInfo table, which must therefore have at least one row.
            long ProjectId = PublicFuction.CNullToInt64(DetailDt.Rows[0]["HouseId"]);
            string BPMUrl = PublicFuction.CNullToStr(DetailDt.Rows[0]["BPMURL"]);
            string XmlData = "";
            string OutInfoXmlData = "";
            string rlt = "";
            // The variable named ProcessXMLName holds the stored LanLingBPMIncident value, not a
            // process name.
            string ProcessXMLName = PublicFuction.CNullToStr(DetailDt.Rows[0]["LanLingBPMIncident"]);
            string schemeStatus = PublicFuction.CNullToStr(DetailDt.Rows[0]["schemeStatus"]);
            // When a process ID is already stored and schemeStatus is "2", the request's Incident
            // is replaced by "0". The form then carries no fdId, and, unless FormatXmlData's
            // requisition fallback applies, the addReview operation is used. UpdateIncident then
            // stores the newly returned ID.
            if (!string.IsNullOrEmpty(ProcessXMLName) && schemeStatus == "2")
            {
                XmlData = FormatInventoryBillDetailXML(DetailDt, dt, ProjectId, "0");
                OutInfoXmlData = FormatXmlData(XmlData, "0");
                // InventoryPlanDetail makes SendBPM check ErpProcessTaskID rather than
                // CheckStatus. On success, SchemeStatus is set to 3.
                rlt = SendBPM(OutInfoXmlData, CID, "0", "InventoryPlanDetail", BPMUrl);
            }
            else
            {
                // In this branch the request's Incident decides between a new process and a
                // resubmission.
                XmlData = FormatInventoryBillDetailXML(DetailDt, dt, ProjectId, Incident);
                OutInfoXmlData = FormatXmlData(XmlData, Incident);
                rlt = SendBPM(OutInfoXmlData, CID, Incident, "InventoryPlanDetail", BPMUrl);
            }

            #endregion

            ResponseData(rlt);
        }
        /// <summary>
        /// 格式化 盘点单为xml 
        /// </summary>
        /// <returns></returns>
        private string FormatInventoryBillDetailXML(DataTable dt, DataTable DetailDt, long ProjectId, string Incident)
        {
            // Builds the inventory form with no detail table. Each incoming row writes one group
            // of flat fields chosen by its MaterialType, "1" to "4", and rows of any other type
            // add nothing. If two rows share a type, the same keys are written twice into the JSON
            // object.
            StringBuilder detail = new StringBuilder();
            #region 数据 回传填报数据
            var dr1 = dt.Rows[0];
            EncodeSpecialCharacters(dr1);
            if (Incident.Length <= 0 || Incident == "0")
            {
                // The subject uses ActualOpeningUser and the date, with no bill title.
                detail.AppendFormat("<docSubject>{0}</docSubject>", PublicFuction.CNullToStr(dr1["ActualOpeningUser"]) + DateTime.Now.ToString("yyyy-MM-dd") + "提交的资产盘点审批流程");
            }
            else
            {
                detail.AppendFormat("<docSubject>{0}</docSubject>", PublicFuction.CNullToStr(dr1["ActualOpeningUser"]) + DateTime.Now.ToString("yyyy-MM-dd") + "提交的资产盘点审批流程");
                detail.AppendFormat("<fdId>{0}</fdId>", SecurityElement.Escape(Incident));
                detail.AppendFormat("<flowParam>{0}</flowParam>", "{\"auditNote\":\"起草人重新提交\", \"operationType\":\"drafter_submit\" }");
            }
            // This form's template ID uses "8" as the second getParamValue argument.
            detail.AppendFormat("<fdTemplateId>{0}</fdTemplateId>", PublicFuction.CNullToStr(new BelleRia.Ado.SystemParamValue().getParamValue("305020201016", "8")));//模板ID
            detail.AppendFormat("<docContent>{0}</docContent>", "");//文档摘要 暂无数据
            detail.AppendFormat("<docStatus>{0}</docStatus>", "20");//文档状态 20草稿 30废弃 10审批中 11已驳回 31已撤销 00暂停 31已撤销 30已废弃  已完成
            detail.AppendFormat("<docCreator>{0}</docCreator>", "{\"LoginName\": \"" + CreatorLoginName() + "\"}");//文档创建人
            detail.AppendFormat("<fdKeyword>{0}</fdKeyword>", "");//文档关键字 暂无数据
            detail.AppendFormat("<docProperty>{0}</docProperty>", "");//扩展属性 暂无数据
            detail.Append("<formValues>");
            detail.Append("{");
            detail.Append("\"fd_3cb428b92ee6de\":\"" + "" + "\",");//滚动公告 暂无数据
            // The opening time is the server's current time from DateTime.Now.ToString(), which
            // formats according to the current culture, not yyyy-MM-dd.
            detail.Append("\"fd_3cb428bdc2df62\":\"" + PublicFuction.CNullToStr(DateTime.Now.ToString()) + "\",");//开单时间
            detail.Append("\"fd_3cb42a9824edf8\":\"" + PublicFuction.CNullToStr(dr1["ActualOpeningDept"]) + "\",");//开单部门
            detail.Append("\"fd_3cb42a9a0cb646\":\"" + PublicFuction.CNullToStr(dr1["ActualOpeningUser"]) + "\",");//开单人
            detail.Append("\"fd_3cb428bf12505c\":\"" + PublicFuction.CNullToStr(dr1["StoreHouseName"]) + "\",");//盘点库房
            detail.Append("\"fd_3cb428c048814a\":\"" + PublicFuction.CNullToStr(dr1["InventoryType"]) + "\",");//盘点类型
            detail.Append("\"fd_3cb428c212f66c\":\"" + PublicFuction.CNullToStr(dr1["PlanName"]) + "\",");//计划名称
            // ProjectId comes from SHouseId here rather than HouseId.
            detail.Append("\"ProjectId\":\"" + PublicFuction.CNullToStr(dr1["SHouseId"]) + "\",");
            // Each branch writes the same nine measures under its own field keys. The keys differ
            // per material type, so each type fills its own section of the form.
            foreach (DataRow dr in DetailDt.Rows)
            {
                if (PublicFuction.CNullToStr(dr["MaterialType"]) == "1")//固定资产
                {
                    // Ratios arrive as text such as "12.5%". The trailing "%" is trimmed, the rest
                    // is parsed as a double and printed with F2, so "12.5%" becomes "12.50". Empty
                    // text stays "". Text that is not a number after trimming makes double.Parse
                    // throw, and the client gets the -100 reply.
                    detail.Append("\"fd_3cb426e0ed9a8e\":\"" + (PublicFuction.CNullToStr(dr["SamplingRatio"]) == "" ? "" : double.Parse((PublicFuction.CNullToStr(dr["SamplingRatio"])).TrimEnd('%')).ToString("F2")) + "\",");//拟抽样比例
                    detail.Append("\"fd_3cb42700f00268\":\"" + PublicFuction.CNullToStr(dr["TotalAmount"]) + "\",");//总数量
                    // Balances use CNullToDec with F4, so 1234.5 becomes "1234.5000". Amounts are
                    // passed as raw text.
                    detail.Append("\"fd_3cb4272957b5d8\":\"" + PublicFuction.CNullToDec(dr["TotalBalance"]).ToString("F4") + "\",");//总余额
                    // Gain and loss measures follow the same pattern: raw amounts, F4 balances,
                    // and ratios trimmed of "%" and printed with F2.
                    detail.Append("\"fd_3cb42769c73c6a\":\"" + PublicFuction.CNullToStr(dr["PYAmount"]) + "\",");//盘盈数量
                    detail.Append("\"fd_3cb42779c05608\":\"" + PublicFuction.CNullToDec(dr["PYBalance"]).ToString("F4") + "\",");//盘盈余额
                    detail.Append("\"fd_3cb427e7abaf9a\":\"" + (PublicFuction.CNullToStr(dr["PYRatio"]) == "" ? "" : double.Parse((PublicFuction.CNullToStr(dr["PYRatio"])).TrimEnd('%')).ToString("F2")) + "\",");//盘盈比例
                    detail.Append("\"fd_3cb4281eee4548\":\"" + PublicFuction.CNullToStr(dr["PKAmount"]) + "\",");//盘亏数量
                    detail.Append("\"fd_3cb4282635c150\":\"" + PublicFuction.CNullToDec(dr["PKBalance"]).ToString("F4") + "\",");//盘亏余额
                    detail.Append("\"fd_3cb428080b1230\":\"" + (PublicFuction.CNullToStr(dr["PKRatio"]) == "" ? "" : double.Parse((PublicFuction.CNullToStr(dr["PKRatio"])).TrimEnd('%')).ToString("F2")) + "\",");//盘亏比例


                }
                else if (PublicFuction.CNullToStr(dr["MaterialType"]) == "2")//低值易耗品
                {
                    detail.Append("\"fd_3cb426e081df36\":\"" + (PublicFuction.CNullToStr(dr["SamplingRatio"]) == "" ? "" : double.Parse((PublicFuction.CNullToStr(dr["SamplingRatio"])).TrimEnd('%')).ToString("F2")) + "\",");//拟抽样比例
                    detail.Append("\"fd_3cb427009c6b06\":\"" + PublicFuction.CNullToStr(dr["TotalAmount"]) + "\",");//总数量
                    detail.Append("\"fd_3cb42728f2167c\":\"" + PublicFuction.CNullToDec(dr["TotalBalance"]).ToString("F4") + "\",");//总余额
                    detail.Append("\"fd_3cb42766197bae\":\"" + PublicFuction.CNullToStr(dr["PYAmount"]) + "\",");//盘盈数量
                    detail.Append("\"fd_3cb42775f5c35c\":\"" + PublicFuction.CNullToDec(dr["PYBalance"]).ToString("F4") + "\",");//盘盈余额
                    detail.Append("\"fd_3cb427e677c6e4\":\"" + (PublicFuction.CNullToStr(dr["PYRatio"]) == "" ? "" : double.Parse((PublicFuction.CNullToStr(dr["PYRatio"])).TrimEnd('%')).ToString("F2")) + "\",");//盘盈比例
                    detail.Append("\"fd_3cb4281ddc4144\":\"" + PublicFuction.CNullToStr(dr["PKAmount"]) + "\",");//盘亏数量
                    detail.Append("\"fd_3cb42824d76a4c\":\"" + PublicFuction.CNullToDec(dr["PKBalance"]).ToString("F4") + "\",");//盘亏余额
                    detail.Append("\"fd_3cb42806afd5b0\":\"" + (PublicFuction.CNullToStr(dr["PKRatio"]) == "" ? "" : double.Parse((PublicFuction.CNullToStr(dr["PKRatio"])).TrimEnd('%')).ToString("F2")) + "\",");//盘亏比例
                }
                else if (PublicFuction.CNullToStr(dr["MaterialType"]) == "3")//存货
                {
                    detail.Append("\"fd_3cb426d7214c4c\":\"" + (PublicFuction.CNullToStr(dr["SamplingRatio"]) == "" ? "" : double.Parse((PublicFuction.CNullToStr(dr["SamplingRatio"])).TrimEnd('%')).ToString("F2")) + "\",");//拟抽样比例
                    detail.Append("\"fd_3cb426f46d7de6\":\"" + PublicFuction.CNullToStr(dr["TotalAmount"]) + "\",");//总数量
                    detail.Append("\"fd_3cb42718db454c\":\"" + PublicFuction.CNullToDec(dr["TotalBalance"]).ToString("F4") + "\",");//总余额
                    detail.Append("\"fd_3cb4275629a556\":\"" + PublicFuction.CNullToStr(dr["PYAmount"]) + "\",");//盘盈数量
                    detail.Append("\"fd_3cb42770ecba00\":\"" + PublicFuction.CNullToDec(dr["PYBalance"]).ToString("F4") + "\",");//盘盈余额
                    detail.Append("\"fd_3cb427e4e065f8\":\"" + (PublicFuction.CNullToStr(dr["PYRatio"]) == "" ? "" : double.Parse((PublicFuction.CNullToStr(dr["PYRatio"])).TrimEnd('%')).ToString("F2")) + "\",");//盘盈比例
                    detail.Append("\"fd_3cb4281cb646d6\":\"" + PublicFuction.CNullToStr(dr["PKAmount"]) + "\",");//盘亏数量
                    detail.Append("\"fd_3cb4282366aaa0\":\"" + PublicFuction.CNullToDec(dr["PKBalance"]).ToString("F4") + "\",");//盘亏余额
                    detail.Append("\"fd_3cb428056a3366\":\"" + (PublicFuction.CNullToStr(dr["PKRatio"]) == "" ? "" : double.Parse((PublicFuction.CNullToStr(dr["PKRatio"])).TrimEnd('%')).ToString("F2")) + "\",");//盘亏比例
                }
                else if (PublicFuction.CNullToStr(dr["MaterialType"])== "4")//维修基金
                {
                    detail.Append("\"fd_3cb426e1534ef8\":\"" + (PublicFuction.CNullToStr(dr["SamplingRatio"])=="" ? "" : double.Parse((PublicFuction.CNullToStr(dr["SamplingRatio"])).TrimEnd('%')).ToString("F2"))  + "\",");//拟抽样比例
                    detail.Append("\"fd_3cb427014511f6\":\"" + PublicFuction.CNullToStr(dr["TotalAmount"]) + "\",");//总数量
                    detail.Append("\"fd_3cb42729b3a93c\":\"" + PublicFuction.CNullToDec(dr["TotalBalance"]).ToString("F4") + "\",");//总余额
                    detail.Append("\"fd_3cb4276d343308\":\"" + PublicFuction.CNullToStr(dr["PYAmount"]) + "\",");//盘盈数量
                    detail.Append("\"fd_3cb4277d07706c\":\"" + PublicFuction.CNullToDec(dr["PYBalance"]).ToString("F4") + "\",");//盘盈余额
                    detail.Append("\"fd_3cb427e91e1d0a\":\"" + (PublicFuction.CNullToStr(dr["PYRatio"]) == "" ? "" : double.Parse((PublicFuction.CNullToStr(dr["PYRatio"])).TrimEnd('%')).ToString("F2")) + "\",");//盘盈比例
                    detail.Append("\"fd_3cb4282182f0c2\":\"" + PublicFuction.CNullToStr(dr["PKAmount"]) + "\",");//盘亏数量
                    detail.Append("\"fd_3cb42827d4c31e\":\"" + PublicFuction.CNullToDec(dr["PKBalance"]).ToString("F4") + "\",");//盘亏余额
                    detail.Append("\"fd_3cb4280990d660\":\"" + (PublicFuction.CNullToStr(dr["PKRatio"]) == "" ? "" : double.Parse((PublicFuction.CNullToStr(dr["PKRatio"])).TrimEnd('%')).ToString("F2")) + "\",");//盘亏比例

                }
            }
            // This closing field has no trailing comma, which is why every measure above ends with
            // one.
            detail.Append("\"fd_3cb42c37363786\":\"" + PublicFuction.CNullToStr(dr1["HouseName"]) + "\"");//表单记录名称
            detail.Append("}");
            detail.Append("</formValues>");
            #endregion
            return detail.ToString();
        }
        #endregion
        /// <summary>
        /// Wraps a bill fragment, or a recall or abandon fragment, in the SOAP envelope. The
        /// operation element is approveProcess when a non-empty, non-"0" Incident is known, and
        /// addReview otherwise. The service credentials go into a SOAP header.
        /// </summary>
        public string FormatXmlData(string BillXml, string Incident)
        {
            // ProcessName arrives encrypted and URL-encoded. It is decrypted and then URL-decoded.
            // This method always reads the current request, including when it is called from
            // BPMGetBack or BPMGiveUp with their own parameters.
            string ProcessXMLName = HttpUtility.UrlDecode(PublicFuction.CNullToStr(PublicFuction.Decrypt(Request["ProcessName"])));
            long CID = PublicFuction.CNullToInt64(Request["CID"]);

            // Only the two requisition process names get this fallback, and only when no Incident
            // was given.
            if ((string.IsNullOrEmpty(Incident) || PublicFuction.CNullToStr(Incident) == "0") && (ProcessXMLName == "蓝凌BPM_资产领用申请审批流程" || ProcessXMLName == "物业ERP_资产领用申请审批流程"))
            {
                DataTable SourceData = new WyglClass.StoreHouseNew.InOutStock().QueryBuyInStockBillInfo(CID, WyglConn);
                if (SourceData != null && SourceData.Rows.Count > 0)
                {
                    // Both stored IDs are read. When both are non-empty, LanLingBPMIncident wins
                    // because it is assigned last.
                    string JsonIncident = PublicFuction.CNullToStr(SourceData.Rows[0]["BPMIncident"]);
                    string LanLingIncident = PublicFuction.CNullToStr(SourceData.Rows[0]["LanLingBPMIncident"]);

                    if (!string.IsNullOrEmpty(JsonIncident))//原流程驳回时保存值回显
                    {
                        Incident = JsonIncident;
                    }
                    if (!string.IsNullOrEmpty(LanLingIncident))//补足撤回提交时
                    {
                        Incident = LanLingIncident;
                    }
                }
            }

            // Example: Incident "" or "0" gives addReview, and any other Incident gives
            // approveProcess. The reassignment above changes only this choice; BillXml was already
            // built by the caller with its own Incident.
            string XmlType = ((Incident.Length > 0 && Incident != "0") ? "approveProcess" : "addReview");
            // The user and password are read from system parameters on every call and inserted as
            // plain text into the header elements.
            string user = new BelleRia.Ado.SystemParamValue().getParamValue("305020201016", "9");
            string password = new BelleRia.Ado.SystemParamValue().getParamValue("305020201016", "10");
            StringBuilder detail = new StringBuilder();
            // The web prefix declared here is the one the operation element below uses. A
            // different namespace would put the operation under another qualified name.
            detail.Append("<soapenv:Envelope xmlns:soapenv=\"http://schemas.xmlsoap.org/soap/envelope/\" xmlns:web=\"http://webservice.review.km.kmss.landray.com/\">");
            detail.Append("<soapenv:Header>");
            detail.Append("<tns:RequestSOAPHeader xmlns:tns=\"http://webservice.review.km.kmss.landray.com/\">");
            detail.Append("<tns:user>" + user + "</tns:user>");
            detail.Append("<tns:password>" + password + "</tns:password>");
            detail.Append("</tns:RequestSOAPHeader>");
            detail.Append("</soapenv:Header>");
            detail.Append("<soapenv:Body>");
            detail.Append("<web:"+ XmlType + ">");
            detail.Append("<arg0>");
            // BillXml is inserted unchanged. Its builders have already escaped each value, so no
            // escaping happens here.
            detail.Append(BillXml);//子模板
            detail.Append("</arg0>");
            detail.Append("</web:" + XmlType + ">");
            detail.Append("</soapenv:Body>");
            detail.Append("</soapenv:Envelope>");
            return detail.ToString();
        }
        /// <summary>
        /// 发送BPM审批
        /// </summary>
        /// <param name="XmlData"></param>
        /// <param name="BillID">单据ID</param>
        /// <param name="Incident">蓝凌审批工单ID</param>
        /// <param name="TableName">要更新的数据表</param>
        /// <param name="BPMUrl">服务器地址</param>
        /// <returns></returns>
        public string SendBPM(string XmlData, long BillID, string Incident, string TableName, string BPMUrl)
        {
            #region 验证单据状态
            // Reads the bill row from the named table through the default data source, to see
            // whether a process has already started. Only the bill ID, a long, is appended to the
            // SQL text.
            string s = "select * from " + TableName + " where ID=" + BillID;
            DataTable CheckDt = new DataTable();
            BelleRia.DataSource.Query(s, null, CheckDt);
            // Inventory rows count as started once ErpProcessTaskID is non-empty. Other tables
            // count as started for any CheckStatus other than "0" or "3": "2" is refused with the
            // message, while "0" and "3" proceed. A missing row passes the check.
            if (TableName == "InventoryPlanDetail")
            {
                if (CheckDt != null && CheckDt.Rows.Count > 0 && PublicFuction.CNullToStr(CheckDt.Rows[0]["ErpProcessTaskID"]) != "")
                {
                    return "流程已发起，不允许重复发起！";
                }
            }
            else
            {
                if (CheckDt != null && CheckDt.Rows.Count > 0 && (PublicFuction.CNullToStr(CheckDt.Rows[0]["CheckStatus"]) != "0" && PublicFuction.CNullToStr(CheckDt.Rows[0]["CheckStatus"]) != "3"))
                {
                    return "流程已发起，不允许重复发起！";
                }
            }
            #endregion
            string url = "";
            // A BPMURL containing "://oa" and an empty BPMURL both use parameter "11". Any other
            // non-empty BPMURL uses parameter "1".
            if (!string.IsNullOrEmpty(BPMUrl) && BPMUrl.Contains("://oa"))
            {
                url = new BelleRia.Ado.SystemParamValue().getParamValue("305020201016", "11");
            }
            else if (!string.IsNullOrEmpty(BPMUrl) && !BPMUrl.Contains("://oa"))
            {
                url = new BelleRia.Ado.SystemParamValue().getParamValue("305020201016", "1");
            }
            else
            {
                url = new BelleRia.Ado.SystemParamValue().getParamValue("305020201016", "11");
            }
            // The SOAP call is outside the try block, so an exception it throws reaches
            // ProcessRequest and becomes the -100 reply.
            string rlt = Obtelix.Interface.WebServiceSoap.SoapWebService(url, XmlData);
            try
            {
                // The reply is parsed as XML only to extract the JSON result. No other element of
                // the SOAP reply is read.
                XmlDocument xc = new XmlDocument();
                xc.LoadXml(rlt);
                // The service's JSON result is the text of the first return element. If there is
                // none, SelectSingleNode gives null, and the exception from reading InnerText
                // falls to the catch block.
                string rlt1 = xc.SelectSingleNode("//return").InnerText;
                var model = JsonConvert.DeserializeObject<LanLingResData>(rlt1);
                // Only status "S" records anything locally. Any other status still returns the
                // JSON text to the client without changing the bill.
                if (model.status == "S")
                {
                    // The request's Incident is passed so UpdateIncident can tell a first
                    // submission, which stores modelId and url, from a resubmission, which updates
                    // only the status.
                    UpdateIncident(TableName, BillID, model.modelId, Incident, model.url, WyglConn);
                }
                // The client receives the inner JSON text, not the SOAP envelope.
                return rlt1;
            }
            catch (Exception)
            {
                // Any failure to parse the reply as XML, find the return element or read its JSON
                // returns the raw SOAP text unchanged.
                return rlt;
            }
        }

        #region BPM撤回、废弃
        /// <summary>
        /// （BPM）撤回申请流程
        /// </summary>
        public void BPMGetBack()
        {
            //单据ID
            long CID = PublicFuction.CNullToInt64(Request["CID"]);
            string Incident = PublicFuction.CNullToStr(Request["Incident"]);
            // Uses the same decoding as FormatXmlData, decrypting and then URL-decoding, so the
            // process name matches the literals compared below.
            string ProcessName = HttpUtility.UrlDecode(PublicFuction.CNullToStr(PublicFuction.Decrypt(Request["ProcessName"])));
            string rlt = BPMGetBack(Incident, ProcessName, CID);
            ResponseData(rlt);
        }
        /// <summary>
        /// Recalls a running process. It resolves the process ID, builds a fragment with fdId and a
        /// flowParam marked as a drafter return with the creator as handler, and picks the service
        /// address from the bill's BPMURL by process family. On success it updates the local bill
        /// with status value 3, or 5 for inventory.
        /// </summary>
        public string BPMGetBack(string Incident, string ProcessName, long BillID)
        {
            StringBuilder detail = new StringBuilder();
            // This fallback works the same way as in FormatXmlData. Here it changes the fdId sent,
            // and FormatXmlData then receives the resolved Incident.
            if ((string.IsNullOrEmpty(Incident) || PublicFuction.CNullToStr(Incident) == "0") && (ProcessName == "蓝凌BPM_资产领用申请审批流程" || ProcessName == "物业ERP_资产领用申请审批流程"))
            {
                DataTable SourceData = new WyglClass.StoreHouseNew.InOutStock().QueryBuyInStockBillInfo(BillID, WyglConn);
                if (SourceData != null && SourceData.Rows.Count > 0)
                {
                    string JsonIncident = PublicFuction.CNullToStr(SourceData.Rows[0]["BPMIncident"]);
                    string LanLingIncident = PublicFuction.CNullToStr(SourceData.Rows[0]["LanLingBPMIncident"]);

                    if (!string.IsNullOrEmpty(JsonIncident))//原流程驳回时保存值回显
                    {
                        Incident = JsonIncident;
                    }
                    if (!string.IsNullOrEmpty(LanLingIncident))// 补足撤回提交时
                    {
                        Incident = LanLingIncident;
                    }
                }
            }
            // The fragment has only fdId and flowParam. When Incident is non-empty and not "0",
            // FormatXmlData wraps it in approveProcess.
            detail.AppendFormat("<fdId>{0}</fdId>", SecurityElement.Escape(Incident));
            // The handler is the same creator account that the submission forms send as
            // docCreator.
            detail.AppendFormat("<flowParam>{0}</flowParam>", "{\"auditNote\":\"起草人撤回流程\",\"operationType\":\"drafter_return\",handler:{\"LoginName\":\"" + CreatorLoginName() + "\"}}");

            string BPMSeverUrl = "";
            // BPMURL is read from a different query per process family: purchase request,
            // inventory, or any other name treated as an in/out stock bill. The address rule is
            // the same as in SendBPM, and each query's row 0 must exist.
            if (ProcessName == "物业ERP_资产购置流程" || ProcessName == "蓝凌BPM_资产购置流程")
            {
                DataTable dt = new WyglClass.StoreHouseNew.AssetBuy().QueryBillInfo(BillID);
                string BPMUrl = PublicFuction.CNullToStr(dt.Rows[0]["BPMURL"]);
                if (!string.IsNullOrEmpty(BPMUrl) && BPMUrl.Contains("://oa"))
                {
                    BPMSeverUrl = new BelleRia.Ado.SystemParamValue().getParamValue("305020201016", "11");
                }
                else if (!string.IsNullOrEmpty(BPMUrl) && !BPMUrl.Contains("://oa"))
                {
                    BPMSeverUrl = new BelleRia.Ado.SystemParamValue().getParamValue("305020201016", "1");
                }
                else
                {
                    BPMSeverUrl = new BelleRia.Ado.SystemParamValue().getParamValue("305020201016", "11");
                }
            }
            else if (ProcessName == "蓝凌BPM_资产盘点审批流程" || ProcessName == "物业ERP_资产盘点审批流程")
            {
                DataTable dt = new WyglClass.StoreHouseNew.Inventory().QueryInventoryInfo(BillID, WyglConn);
                string BPMUrl = PublicFuction.CNullToStr(dt.Rows[0]["BPMURL"]);
                if (!string.IsNullOrEmpty(BPMUrl) && BPMUrl.Contains("://oa"))
                {
                    BPMSeverUrl = new BelleRia.Ado.SystemParamValue().getParamValue("305020201016", "11");
                }
                else if (!string.IsNullOrEmpty(BPMUrl) && !BPMUrl.Contains("://oa"))
                {
                    BPMSeverUrl = new BelleRia.Ado.SystemParamValue().getParamValue("305020201016", "1");
                }
                else
                {
                    BPMSeverUrl = new BelleRia.Ado.SystemParamValue().getParamValue("305020201016", "11");
                }
            }
            else
            {
                DataTable dt = new WyglClass.StoreHouseNew.InOutStock().QueryInStockBillInfoByID(BillID, WyglConn);
                string BPMUrl = PublicFuction.CNullToStr(dt.Rows[0]["BPMURL"]);
                if (!string.IsNullOrEmpty(BPMUrl) && BPMUrl.Contains("://oa"))
                {
                    BPMSeverUrl = new BelleRia.Ado.SystemParamValue().getParamValue("305020201016", "11");
                }
                else if (!string.IsNullOrEmpty(BPMUrl) && !BPMUrl.Contains("://oa"))
                {
                    BPMSeverUrl = new BelleRia.Ado.SystemParamValue().getParamValue("305020201016", "1");
                }
                else
                {
                    BPMSeverUrl = new BelleRia.Ado.SystemParamValue().getParamValue("305020201016", "11");
                }
            }

            // There is no duplicate or status check before the call. The service alone decides
            // whether the recall is accepted.
            string rlt = Obtelix.Interface.WebServiceSoap.SoapWebService(BPMSeverUrl, FormatXmlData(detail.ToString(), Incident));
            try
            {

                XmlDocument xc = new XmlDocument();
                xc.LoadXml(rlt);
                string rlt1 = xc.SelectSingleNode("//return").InnerText;
                var model = JsonConvert.DeserializeObject<LanLingResData>(rlt1);
                // A non-"S" status returns the reply without any local change.
                if (model.status == "S")
                {
                    // Only the names listed here update local state. Any other name, including
                    // ones accepted for address selection above, returns the service reply with
                    // the local bill untouched.
                    switch (ProcessName)
                    {
                        case "物业ERP_资产购置流程":
                            new PrideNex.Process.StoreHouse.LanLingApplyBuyBillProcess().UpdateCheckStatus(3, Incident);
                            break;
                        case "物业ERP_资产购置入库审批流程":
                            new PrideNex.Process.StoreHouse.ThirdBuyInStockProcess().UpdateCheckStatus(3, "", Incident);
                            break;
                        case "物业ERP_内部资产调拨审批流程":
                            // The transfer and requisition updates pass lists of codes to
                            // ThirdOutBillCheck as comma-separated text. The requisition call also
                            // passes WyglConn.
                            new WyglClass.StoreHouseNew.InOutStock().ThirdOutBillCheck(3, Incident, "9301,9302");
                            break;
                        case "物业ERP_资产领用申请审批流程":
                            ReturnCode RC = new WyglClass.StoreHouseNew.InOutStock().ThirdOutBillCheck(3, Incident, "9201,9202,9203,9204,9205,9206,9207,9208,9209,9210,9211",WyglConn);
                            break;
                        case "物业ERP_资产非购置入库流程":
                            new PrideNex.Process.StoreHouse.ThirdUnBuyRKProcess().UpdateCheckStatus(3, "", Incident);
                            break;
                        case "物业ERP_资产报废处置审批流程":
                            new WyglClass.StoreHouseNew.InOutStock().ThirdBFCLBillCheck(3, Incident);
                            break;
                        case "蓝凌BPM_资产盘点审批流程":
                            // Inventory uses status value 5 here and 6 when abandoning, where the
                            // other bills use 3 and 4.
                            new WyglClass.StoreHouseNew.Inventory().ThirdInventoryBillCheck(5, Incident, WyglConn);
                            break;
                    }
                }
                // The client receives the service's JSON text after any local update has been
                // applied.
                return rlt1;
            }
            catch (Exception)
            {
                return rlt;
            }
        }
        /// <summary>
        /// （BPM）废弃申请流程
        /// </summary>
        public void BPMGiveUp()
        {
            //单据ID
            long CID = PublicFuction.CNullToInt64(Request["CID"]);
            string Incident = PublicFuction.CNullToStr(Request["Incident"]);
            // The process name is decoded as in the recall action and is compared against the same
            // literal names.
            string ProcessName = HttpUtility.UrlDecode(PublicFuction.CNullToStr(PublicFuction.Decrypt(Request["ProcessName"])));
            string rlt = BPMGiveUp(Incident, ProcessName, CID);
            ResponseData(rlt);
        }
        /// <summary>
        /// Abandons a process. It follows the same flow as BPMGetBack, with operation
        /// drafter_abandon and status values 4, or 6 for inventory. Unlike BPMGetBack, the
        /// stored-ID fallback here applies to every process name.
        /// </summary>
        public string BPMGiveUp(string Incident, string ProcessName, long BillID)
        {
            // Applies whenever Incident is empty or "0", and always reads through
            // QueryBuyInStockBillInfo, whatever the process family.
            if (string.IsNullOrEmpty(Incident) || PublicFuction.CNullToStr(Incident) == "0")
            {
                DataTable SourceData = new WyglClass.StoreHouseNew.InOutStock().QueryBuyInStockBillInfo(BillID, WyglConn);
                if (SourceData != null && SourceData.Rows.Count > 0)
                {
                    string JsonIncident = PublicFuction.CNullToStr(SourceData.Rows[0]["BPMIncident"]);
                    string LanLingIncident = PublicFuction.CNullToStr(SourceData.Rows[0]["LanLingBPMIncident"]);

                    if (!string.IsNullOrEmpty(JsonIncident))//原流程驳回时保存值回显
                    {
                        Incident = JsonIncident;
                    }
                    if (!string.IsNullOrEmpty(LanLingIncident))//蓝凌在提交时处理
                    {
                        Incident = LanLingIncident;
                    }
                }
            }
            StringBuilder detail = new StringBuilder();
            // The process ID is XML-escaped, as in the submission forms.
            detail.AppendFormat("<fdId>{0}</fdId>", SecurityElement.Escape(Incident));
            // Same shape as the recall flowParam, with only the note and operation type changed.
            detail.AppendFormat("<flowParam>{0}</flowParam>", "{\"auditNote\":\"起草人废弃流程\", \"operationType\":\"drafter_abandon\",handler:{\"LoginName\":\"" + CreatorLoginName() + "\"}}");
            string BPMSeverUrl = "";
            // The address selection repeats the recall rules and queries exactly, so a change to
            // one should be mirrored in the other.
            if (ProcessName == "物业ERP_资产购置流程" || ProcessName == "蓝凌BPM_资产购置流程")
            {
                DataTable dt = new WyglClass.StoreHouseNew.AssetBuy().QueryBillInfo(BillID);
                string BPMUrl = PublicFuction.CNullToStr(dt.Rows[0]["BPMURL"]);
                if (!string.IsNullOrEmpty(BPMUrl) && BPMUrl.Contains("://oa"))
                {
                    BPMSeverUrl = new BelleRia.Ado.SystemParamValue().getParamValue("305020201016", "11");
                }
                else if (!string.IsNullOrEmpty(BPMUrl) && !BPMUrl.Contains("://oa"))
                {
                    BPMSeverUrl = new BelleRia.Ado.SystemParamValue().getParamValue("305020201016", "1");
                }
                else
                {
                    BPMSeverUrl = new BelleRia.Ado.SystemParamValue().getParamValue("305020201016", "11");
                }
            }
            else if (ProcessName == "蓝凌BPM_资产盘点审批流程" || ProcessName == "物业ERP_资产盘点审批流程")
            {
                DataTable dt = new WyglClass.StoreHouseNew.Inventory().QueryInventoryInfo(BillID, WyglConn);
                string BPMUrl = PublicFuction.CNullToStr(dt.Rows[0]["BPMURL"]);
                if (!string.IsNullOrEmpty(BPMUrl) && BPMUrl.Contains("://oa"))
                {
                    BPMSeverUrl = new BelleRia.Ado.SystemParamValue().getParamValue("305020201016", "11");
                }
                else if (!string.IsNullOrEmpty(BPMUrl) && !BPMUrl.Contains("://oa"))
                {
                    BPMSeverUrl = new BelleRia.Ado.SystemParamValue().getParamValue("305020201016", "1");
                }
                else
                {
                    BPMSeverUrl = new BelleRia.Ado.SystemParamValue().getParamValue("305020201016", "11");
                }
            }
            else
            {
                DataTable dt = new WyglClass.StoreHouseNew.InOutStock().QueryInStockBillInfoByID(BillID, WyglConn);
                string BPMUrl = PublicFuction.CNullToStr(dt.Rows[0]["BPMURL"]);
                if (!string.IsNullOrEmpty(BPMUrl) && BPMUrl.Contains("://oa"))
                {
                    BPMSeverUrl = new BelleRia.Ado.SystemParamValue().getParamValue("305020201016", "11");
                }
                else if (!string.IsNullOrEmpty(BPMUrl) && !BPMUrl.Contains("://oa"))
                {
                    BPMSeverUrl = new BelleRia.Ado.SystemParamValue().getParamValue("305020201016", "1");
                }
                else
                {
                    BPMSeverUrl = new BelleRia.Ado.SystemParamValue().getParamValue("305020201016", "11");
                }
            }
            // As with the recall request, the service decides acceptance, and no local check runs
            // first.
            string rlt = Obtelix.Interface.WebServiceSoap.SoapWebService(BPMSeverUrl, FormatXmlData(detail.ToString(), Incident));
            try
            {
                XmlDocument xc = new XmlDocument();
                xc.LoadXml(rlt);
                string rlt1 = xc.SelectSingleNode("//return").InnerText;
                var model = JsonConvert.DeserializeObject<LanLingResData>(rlt1);
                if (model.status == "S")
                {
                    // Only the listed names update the bill, and they use the same names as the
                    // recall switch.
                    switch (ProcessName)
                    {
                        case "物业ERP_资产购置流程":
                            // Passes 4 where the recall passes 3, with the same Incident argument.
                            new PrideNex.Process.StoreHouse.LanLingApplyBuyBillProcess().UpdateCheckStatus(4, Incident);
                            break;
                        case "物业ERP_资产购置入库审批流程":
                            new PrideNex.Process.StoreHouse.ThirdBuyInStockProcess().UpdateCheckStatus(4, "", Incident);
                            break;
                        case "物业ERP_内部资产调拨审批流程":
                            new WyglClass.StoreHouseNew.InOutStock().ThirdOutBillCheck(4, Incident, "9301,9302");
                            break;
                        case "物业ERP_资产领用申请审批流程":
                            ReturnCode RC = new WyglClass.StoreHouseNew.InOutStock().ThirdOutBillCheck(4, Incident, "9201,9202,9203,9204,9205,9206,9207,9208,9209,9210,9211",WyglConn);
                            break;
                        case "物业ERP_资产非购置入库流程":
                            new PrideNex.Process.StoreHouse.ThirdUnBuyRKProcess().UpdateCheckStatus(4, "", Incident);
                            break;
                        case "物业ERP_资产报废处置审批流程":
                            new WyglClass.StoreHouseNew.InOutStock().ThirdBFCLBillCheck(4, Incident);
                            break;
                        case "蓝凌BPM_资产盘点审批流程":
                            // Inventory uses 6 here, where the recall uses 5.
                            new WyglClass.StoreHouseNew.Inventory().ThirdInventoryBillCheck(6, Incident, WyglConn);
                            break;
                    }
                }
                return rlt1;
            }
            catch (Exception)
            {
                return rlt;
            }
        }
        #endregion
        /// <summary>
        /// 更新蓝凌工单ID
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="BillID"></param>
        /// <param name="Incident"></param>
        /// <param name="RqIncident"></param>
        /// <param name="URL"></param>
        public void UpdateIncident(string tableName, long BillID, string Incident, string RqIncident, string URL, SqlConnection WyglConn)
        {
            // Records a successful submission. RqIncident is the ID the request came with: empty
            // or "0" marks a first submission, so the new process ID (the service's modelId,
            // passed as Incident) and its URL are saved together with the status. Otherwise only
            // the status changes. Inventory rows get SchemeStatus 3, and other tables get
            // CheckStatus 2 plus timestamps.
            string SqlStr = "";
            ParameterList param = new ParameterList();
            // An ID of "0" counts the same as empty, matching the convention every formatter uses.
            if ((RqIncident.Length <= 0 || RqIncident == "0"))
            {
                // Only the table name is concatenated into the statement. The ID, URL and bill ID
                // are bound as parameters.
                if (tableName == "InventoryPlanDetail")
                {
                    SqlStr = "update " + tableName + " set LanLingBPMIncident=@Incident,SchemeStatus=3,BPMURL=@BPMURL where ID=@CID";
                    param.addParameter("@Incident", SqlDbType.VarChar, 50, Incident);
                    param.addParameter("@BPMURL", SqlDbType.VarChar, 500, URL);
                    param.addParameter("@CID", SqlDbType.BigInt, 64, BillID);
                }
                else
                {
                    // SubmitDate is set only on a first submission. A resubmission updates
                    // UpdateDate alone.
                    SqlStr = "update " + tableName + " set LanLingBPMIncident=@Incident,CheckStatus=2,BPMURL=@BPMURL,UpdateDate=GETDATE(),SubmitDate=GETDATE() where ID=@CID";
                    param.addParameter("@Incident", SqlDbType.VarChar, 50, Incident);
                    param.addParameter("@BPMURL", SqlDbType.VarChar, 500, URL);
                    param.addParameter("@CID", SqlDbType.BigInt, 64, BillID);
                }

            }
            else
            {
                if (tableName == "InventoryPlanDetail")
                {
                    // A resubmitted inventory keeps its stored process ID and URL, and only
                    // SchemeStatus changes.
                    SqlStr = "update " + tableName + " set SchemeStatus=3 where ID=@CID";
                    param.addParameter("@CID", SqlDbType.BigInt, 64, BillID);
                }
                else
                {
                    SqlStr = "update " + tableName + " set CheckStatus=2,UpdateDate=GETDATE() where ID=@CID";
                    param.addParameter("@CID", SqlDbType.BigInt, 64, BillID);
                }

            }
            // With no project connection, the default data source runs the statement.
            if (WyglConn != null)
            {
                BelleRia.DataSource.Execute(WyglConn, SqlStr, param);
            }
            else
            {
                BelleRia.DataSource.Execute(SqlStr, param);
            }
        }
        /// <summary>
        /// The project database connection, looked up again on every read. Its value is null when
        /// ProID is zero or below, when no configuration row matches, or when DBConn is empty.
        /// Otherwise it is a new SqlConnection built from the decrypted DBConn text. This getter
        /// does not open the connection.
        /// </summary>
        public SqlConnection WyglConn
        {
            get
            {
                // A missing or zero HouseId ends the lookup here, and no query runs.
                if (ProID <= 0)
                {
                    return null;
                }
                else
                {
                    // Joins the sub-precinct configuration to the house by DBID and SubHouseID,
                    // and to the database module by access ID, keeping only DBType 2. NOLOCK hints
                    // read without taking shared locks.
                    string businesssql = "SELECT M.DBConn FROM Wygl_System_SubPrecinctConfig A WITH (NOLOCK)\r\n" +
                                                 "INNER JOIN CRM_HouseInfo C WITH (NOLOCK) ON A.SubConnConfigID=C.DBID and A.PrecinctID=C.SubHouseID\r\n" +
                                                 "INNER JOIN System_DBModule M WITH (NOLOCK) ON A.SubConnConfigID=M.DBAccessID AND M.DBType=2\r\n" +
                                                 "WHERE C.ID=@PrecinctID";

                    ParameterList businessparam = new ParameterList();
                    businessparam.addParameter("@PrecinctID", SqlDbType.BigInt, 64, ProID);

                    DataTable dbdt = new DataTable();
                    BelleRia.DataSource.Query(businesssql, businessparam, dbdt);
                    // Only the first column of the first row is used, so further matching rows are
                    // ignored.
                    if (dbdt.Rows.Count > 0 && PublicFuction.CNullToStr(dbdt.Rows[0][0]) != "")
                    {
                        // The stored connection string is decrypted before use, so DBConn holds
                        // encrypted text.
                        return new SqlConnection(PublicFuction.Decrypt(PublicFuction.CNullToStr(dbdt.Rows[0][0])));
                    }
                    else
                    {
                        return null;
                    }
                }
            }
        }
        /// <summary>
        /// 对字段中的特殊字符进行编码
        /// </summary>
        /// <param name="dr"></param>
        public void EncodeSpecialCharacters(DataRow dr)
        {
            // Escapes every column of the row in place. Only values that contain one of the listed
            // characters are rewritten.
            for (int i = 0; i < dr.Table.Columns.Count; i++)
            {
                string str = PublicFuction.CNullToStr(dr[i]);
                // The replacements run in a fixed order. "&" goes first so the entities added
                // afterwards are not escaped again. Example: A&B "C" becomes A&amp;B \"C\".
                // Calling this twice on one row escapes again, turning &amp; into &amp;amp;.
                if (str.Contains("&") || str.Contains("<") || str.Contains(">") || str.Contains("\"") || str.Contains("'") || str.Contains(" "))
                {
                    str = str.Replace("&", "&amp;");
                    str = str.Replace("<", "&lt;");
                    str = str.Replace(">", "&gt;");
                    // A double quote becomes backslash-quote, a JSON escape rather than an XML
                    // entity, because these values are later spliced between quotes in the
                    // formValues JSON.
                    str = str.Replace("\"", "\\\"");
                    str = str.Replace("'", "&apos;");
                    dr[i] = str;
                }
            }
        }
        private string CreatorLoginName()
        {
            // Uses the validated request account when present and the signed-in account otherwise.
            string account = string.IsNullOrEmpty(userAccount) ? SystemUsers.Account : userAccount;
            // JsonConvert.ToString produces a quoted JSON string literal, and null is replaced by
            // "" first.
            string json = JsonConvert.ToString(account ?? "");
            // Stripping the first and last characters removes the surrounding quotes, and the
            // escaped content is then XML-escaped. Example: a"b becomes "a\"b", then a\"b, then
            // a\&quot;b.
            return SecurityElement.Escape(json.Substring(1, json.Length - 2));
        }
        private void ResponseData(string data)
        {
            // Writes through HttpContext.Current rather than the handler's Response field. Both
            // refer to the same request, because the handler is not reused.
            HttpContext _context = HttpContext.Current;
            // Clears buffered output first, so only this text is returned. This method sets no
            // content type.
            _context.Response.Clear();
            _context.Response.Write(data);
        }
        /// <summary>
        /// Returning false makes ASP.NET create a new handler for each request, which the Request
        /// and Response fields captured at construction depend on.
        /// </summary>
        public bool IsReusable
        {
            get
            {
                return false;
            }
        }
    }
}
