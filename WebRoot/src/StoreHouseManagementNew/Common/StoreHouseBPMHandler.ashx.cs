/*
 * Builds approval-workflow forms from storehouse bills (purchase, purchase stock-in, non-purchase
 * stock-in, internal transfer, scrapping, requisition, scrap disposal), sends them to an external
 * workflow service over SOAP and records the returned form ID and URL on the bill. ProcessRequest
 * reads Action, HouseId and userAccount, then dispatches to one Send… method or to the withdraw
 * and void handlers. Each Send… method loads a header and a detail table and builds header, detail
 * and optional attachment XML. The detail pass can sum a total that replaces the header's $$$$$$
 * placeholder. FormatXmlData wraps the pieces and SendBPM submits them. ProID and userAccount must
 * be set before dispatch, because WyglConn and the service calls read them.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.SessionState;
using System.Data;
using System.Collections;
using System.Text;
using System.Xml;
using System.IO;
using System.Security;
using System.Data.SqlClient;
using Newtonsoft.Json;
using Obtelix.Interface;
using BelleRia.Ado;
using BelleRia.Base;
using BelleRia;
using PrideNex.Process.StoreHouse;
using WyglClass.StoreHouseNew;
using WyglClass.StoreHouseNew.Entity;
using Newtonsoft.Json.Linq;

namespace WebRoot.StoreHouseManagementNew.Common {
    /// <summary>
    /// StoreHouseBPMHandler 的摘要说明
    /// </summary>
    public class StoreHouseBPMHandler : BasePage, IHttpHandler, IRequiresSessionState {
        #region 构造器
        /// <summary>
        /// Initialised from HttpContext.Current when the handler object is constructed, so an
        /// instance can only be created while a request is active. The Send… and Format… methods
        /// read CID, Incident and Url.Authority from this captured request rather than from the
        /// context passed to ProcessRequest.
        /// </summary>
        HttpRequest Request = HttpContext.Current.Request;
        HttpResponse Response = HttpContext.Current.Response;
        #endregion 构造器
        #region 属性
        /// <summary>
        /// Backing field for ProID. ProcessRequest fills it from the HouseId request value before
        /// any action runs. WyglConn reads it on every access, and a value of zero or below makes
        /// WyglConn return null without querying.
        /// </summary>
        private long proID;
        /// <summary>
        /// 项目ID
        /// </summary>
        public long ProID {
            get { return proID; }
            set { proID = value; }
        }
        /// <summary>
        /// Backing field for userAccount. After ProcessRequest it holds either the request's
        /// account, when that matches SystemUsers.Account ignoring case, or an empty string. The
        /// three service-calling methods fall back to SystemUsers.Account when it is empty.
        /// </summary>
        private string _userAccount;
        /// <summary>
        /// 用户账号
        /// </summary>
        public string userAccount {
            get { return _userAccount; }
            set { _userAccount = value; }
        }
        /// <summary>
        /// Looks up the stored connection string for the current project and returns a new,
        /// unopened SqlConnection built from its decrypted text. Returns null when ProID is not
        /// positive, no row matches or the stored value converts to an empty string. Each read of
        /// the property repeats the query and constructs another connection object, so a single
        /// request such as a requisition submission evaluates it several times.
        /// </summary>
        public SqlConnection WyglConn {
            get {
                // Short-circuit for requests without a usable project: ProID 0 or negative returns
                // null at once, and UpdateIncident then falls back to the default data source.
                if (ProID <= 0) return null;
                // Walks from the house record (C.ID = ProID) through the sub-precinct
                // configuration, matched on DBID and SubHouseID, to the module table filtered on
                // DBType 2, and selects its DBConn column. NOLOCK lets the read proceed without
                // waiting on concurrent writers, at the cost of possibly seeing uncommitted rows.
                string sql = @"SELECT M.DBConn FROM Wygl_System_SubPrecinctConfig A WITH (NOLOCK)
INNER JOIN CRM_HouseInfo C WITH (NOLOCK) ON A.SubConnConfigID=C.DBID and A.PrecinctID=C.SubHouseID
INNER JOIN System_DBModule M WITH (NOLOCK) ON A.SubConnConfigID=M.DBAccessID AND M.DBType=2
WHERE C.ID=@PrecinctID";
                ParameterList paramList = new ParameterList();
                // The house ID is bound as a BigInt parameter, so ProID never becomes part of the
                // SQL text itself.
                paramList.addParameter("@PrecinctID", SqlDbType.BigInt, 64, ProID);
                DataTable dt = new DataTable();
                DataSource.Query(sql, paramList, dt);
                // Only the first column of the first returned row is considered. If several
                // configuration rows match the same house, the rest are ignored and the choice
                // depends on the row order the query happens to return.
                if (dt.Rows.Count > 0 && PublicFuction.CNullToStr(dt.Rows[0][0]) != "") {
                    // The stored value is passed through PublicFuction.Decrypt and the result
                    // becomes the connection string. The connection is not opened here, so opening
                    // and disposing it are left to whatever data method receives it.
                    return new SqlConnection(PublicFuction.Decrypt(PublicFuction.CNullToStr(dt.Rows[0][0])));
                }
                else {
                    return null;
                }
            }
        }
        #endregion
        #region  公共方法 
        /// <summary>
        /// 请求方法MAIN
        /// </summary>
        public void ProcessRequest(HttpContext context) {
            // Every action runs inside this try, so exceptions from data access, XML building,
            // date conversion or the service call all end up in the catch below and are reported
            // to the client in one JSON shape.
            try {
                // A missing Action becomes an empty string, which matches no case in the switch
                // below. No output is written in that case, so the client receives an empty
                // response rather than an error.
                string action = HttpContext.Current.Request["Action"] != null ? HttpContext.Current.Request["Action"].ToString() : string.Empty;
                // ProID has to be assigned before the switch, because WyglConn, and through it
                // SendBPM and the requisition and withdraw/void paths, depend on it during the
                // action.
                ProID = PublicFuction.CNullToInt(HttpContext.Current.Request["HouseId"]);
                // The raw request account is stored first and then checked on the next line; it is
                // never used unless that check keeps it.
                userAccount = PublicFuction.CNullToStr(HttpContext.Current.Request["userAccount"]);
                // Example: request userAccount "ABC" with SystemUsers.Account "abc" keeps "ABC".
                // Any other value, or a missing one, becomes empty, and the service calls then
                // send SystemUsers.Account. The account sent to the workflow service therefore
                // always matches SystemUsers.Account apart from letter case.
                if (!string.Equals(userAccount, SystemUsers.Account, StringComparison.OrdinalIgnoreCase)) userAccount = string.Empty;

                // Each Action string maps to exactly one handler method. The Send… actions build
                // and submit a form, BPMGetBack withdraws one and BPMGiveUp voids one; unmatched
                // strings fall through with no response body.
                switch (action) {
                    case "SendApplyBuyBillBPM":
                        SendApplyBuyBillBPM();
                        break;
                    case "SendApplyBuyBillRKBPM":
                        SendApplyBuyBillRKBPM();
                        break;
                    case "SendMoveBillBPM":
                        SendMoveBillBPM();
                        break;
                    case "SendLossBillBPM":
                        SendLossBillBPM();
                        break;
                    case "SendOutStockBPM":
                        SendOutStockBPM();
                        break;
                    case "SendUnBuyInStockBPM":
                        SendUnBuyInStockBPM();
                        break;
                    case "SendBFCLBillBPM":
                        SendBFCLBillBPM();
                        break;
                    case "BPMGetBack":
                        BPMGetBack();
                        break;
                    case "BPMGiveUp":
                        BPMGiveUp();
                        break;
                }
            }
            catch (Exception ex) {
                // Failures go back as a serialized ReturnCode with Code -100 and the exception
                // message as Summary. Success paths instead write the service's JSON text, the raw
                // SOAP reply or a plain summary string, so clients must cope with several response
                // shapes.
                ReturnCode r = new ReturnCode();
                r.Code = -100;
                r.Summary = ex.Message;
                ResponseData(JsonConvert.SerializeObject(r));
            }

        }
        #endregion 公共方法


        #region 购置单
        /// <summary>
        /// 提交BPM
        /// </summary>
        protected void SendApplyBuyBillBPM() {
            // CID is the bill's ID. Incident is the workflow form ID already stored on the bill,
            // where the exact string "0" means the bill has never been submitted; SendBPM and
            // UpdateIncident both branch on that.
            long CID = PublicFuction.CNullToInt64(Request["CID"]);
            string Incident = PublicFuction.CNullToStr(Request["Incident"]);
            // Header and detail rows are loaded by two separate AssetBuy instances; the header
            // table is expected to hold the bill as its first row.
            DataTable dt = new AssetBuy().QueryBillInfo(CID);
            DataTable dtDetail = new AssetBuy().QueryBillDetailInfoAndFile(CID);
            // Rows[0] is read before any row-count check, so a CID with no matching bill throws
            // here and the client gets the -100 error JSON from ProcessRequest.
            long ProjectId = PublicFuction.CNullToInt64(dt.Rows[0]["HouseId"]);
            // The header XML is produced before the detail rows are summed, so its TotalMoney
            // element holds the literal placeholder $$$$$$ at this point.
            string BillXML = FormatApplyBuyBillXml(dt);
            decimal TotalMoney = 0;
            // The detail formatter writes one element per row and adds each row's TotalMoney
            // column to this variable through the ref parameter. Example: rows of 120 and 30.5
            // leave TotalMoney at 150.5.
            string DetailXML = FormatApplyBuyBillDetailXml(dtDetail, ProjectId, ref TotalMoney);
            // Replaces the placeholder with the formatted total. This has to happen after the
            // detail pass; moving it earlier would send a zero total, and dropping it would leave
            // the literal $$$$$$ in the submitted form.
            BillXML = BillXML.Replace("$$$$$$", PublicFuction.KeepFourDec(TotalMoney));

            string AttachXml = "";

            // The attachment block is added only when the header row carries a positive FileID;
            // zero, negative or unconvertible IDs leave AttachXml empty, and the form then has no
            // WF_attachment elements.
            if (dt.Rows.Count > 0) {
                long FileID = PublicFuction.CNullToInt64(dt.Rows[0]["FileID"]);
                // 格式化附件XML
                if (FileID > 0) {
                    AttachXml = FormatAttachXml(FileID, ProjectId);
                }
            }
            // Header, detail rows and attachments are concatenated in that order inside one
            // NewDataSet root.
            string XmlData = FormatXmlData(BillXML, DetailXML, AttachXml);
            // The process name string selects the remote workflow, and withdraw/void later match
            // the same string to pick the local status update. The table name tells UpdateIncident
            // which table receives the returned form ID.
            string result = SendBPM(XmlData, "物业ERP_资产购置流程", CID, Incident, "SH_AssetBuyBill");
            // Whatever SendBPM returns, parsed JSON text or the raw SOAP reply, is written to the
            // client unchanged.
            ResponseData(result);
        }
        /// <summary>
        /// 格式化购置单主信息XML
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        private string FormatApplyBuyBillXml(DataTable dt) {
            // Builds the single PROC_WY_AssetPurchase header element from the first row only;
            // further rows are ignored. Text columns pass through SecurityElement.Escape, which
            // turns <, >, &, quotes and apostrophes into entities so values cannot break the
            // element structure. Values from fixed choices or integer conversions are appended
            // without escaping.
            StringBuilder XML = new StringBuilder();
            DataRow dr = dt.Rows[0];
            XML.Append("<PROC_WY_AssetPurchase>");
            XML.AppendFormat("<PurchSingleUID>{0}</PurchSingleUID>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["ID"])));
            XML.AppendFormat("<PurchaseSingleNumber>{0}</PurchaseSingleNumber>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["BillNo"])));
            XML.AppendFormat("<ApplicationProject>{0}</ApplicationProject>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["HouseName"])));
            XML.AppendFormat("<BusinessType>{0}</BusinessType>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["BuyType"])));
            XML.AppendFormat("<BusinessTypeName>{0}</BusinessTypeName>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["BuyTypeName"])));
            XML.AppendFormat("<RegionalCorporation>{0}</RegionalCorporation>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["CompanyName"])));
            XML.AppendFormat("<InvoicesAreRaised>{0}</InvoicesAreRaised>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["Invoice"])));
            XML.AppendFormat("<Buyer>{0}</Buyer>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["BuyerAccount"])));
            XML.AppendFormat("<BuyerName>{0}</BuyerName>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["BuyerName"])));
            // HouseType 0 writes 本部; every other value writes 项目, so an unexpected code is
            // silently reported as a project.
            XML.AppendFormat("<Project>{0}</Project>", PublicFuction.CNullToInt(dr["HouseType"]) == 0 ? "本部" : "项目");
            XML.AppendFormat("<Consignee>{0}</Consignee>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["ReceiveAccount"])));
            XML.AppendFormat("<ConsigneeName>{0}</ConsigneeName>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["ReceiveName"])));
            // InvoiceType 0 writes 物业 and any other value writes 地产; the same two-way mapping
            // appears in the purchase stock-in header.
            XML.AppendFormat("<UnitofInvoice>{0}</UnitofInvoice>", PublicFuction.CNullToInt(dr["InvoiceType"]) == 0 ? "物业" : "地产");
            XML.AppendFormat("<AssetManager>{0}</AssetManager>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["AssetManagerAccount"])));
            XML.AppendFormat("<AssetManagerName>{0}</AssetManagerName>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["AssetManagerName"])));
            XML.AppendFormat("<ConsigneePhoneNumber>{0}</ConsigneePhoneNumber>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["ReceiveContact"])));
            XML.AppendFormat("<HRCharge>{0}</HRCharge>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["HRLeaderAccount"])));
            XML.AppendFormat("<HRChargeName>{0}</HRChargeName>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["HRLeaderName"])));
            XML.AppendFormat("<DivisionOfLeadership>{0}</DivisionOfLeadership>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["CompanyLeaderAccount"])));
            XML.AppendFormat("<DivisionOfLeadershipName>{0}</DivisionOfLeadershipName>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["CompanyLeaderName"])));
            XML.AppendFormat("<ReceivingAddress>{0}</ReceivingAddress>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["ReceiveAddress"])));
            XML.AppendFormat("<Remarks>{0}</Remarks>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["Remark"])));
            XML.AppendFormat("<PropertyCompanyLeader>{0}</PropertyCompanyLeader>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["DeptApproverAccount"])));
            XML.AppendFormat("<PropertyCompanyLeaderName>{0}</PropertyCompanyLeaderName>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["DeptApproverName"])));
            XML.AppendFormat("<AbstractTitle>{0}</AbstractTitle>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["Title"])));
            XML.AppendFormat("<ProjectId>{0}</ProjectId>", PublicFuction.CNullToInt(dr["HouseId"]));
            XML.AppendFormat("<CompanyEngineering>{0}</CompanyEngineering>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["CompanyEngineering"])));
            XML.AppendFormat("<PropertyManagement>{0}</PropertyManagement>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["PropertyManagement"])));
            XML.AppendFormat("<DepartmentMaterial>{0}</DepartmentMaterial>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["DepartmentMaterial"])));
            XML.AppendFormat("<SupplierType>{0}</SupplierType>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["SupplierType"])));
            XML.AppendFormat("<CompanyEngineeringName>{0}</CompanyEngineeringName>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["CompanyEngineeringName"])));
            // PropertyLeader and PropertyManagement both come from the PropertyManagement column,
            // and DepartmentAssetsAdmin repeats DepartmentMaterial, so each pair carries identical
            // values under different tag names.
            XML.AppendFormat("<PropertyLeader>{0}</PropertyLeader>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["PropertyManagement"])));
            XML.AppendFormat("<PropertyLeaderName>{0}</PropertyLeaderName>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["PropertyManagementName"])));
            XML.AppendFormat("<DepartmentAssetsAdmin>{0}</DepartmentAssetsAdmin>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["DepartmentMaterial"])));
            XML.AppendFormat("<DepartmentAssetsAdminName>{0}</DepartmentAssetsAdminName>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["DepartmentMaterialName"])));
            XML.AppendFormat("<PropertyServiceAdmin>{0}</PropertyServiceAdmin>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["PropertyCenterManagerAccount"])));
            XML.AppendFormat("<PropertyServiceAdminName>{0}</PropertyServiceAdminName>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["PropertyCenterManager"])));
            // The chief asset manager columns go under DepartmentAdmin tags for every BuyType
            // except "5", which writes the same two columns under GuaranteeCaptain tags instead.
            // The test compares strings, so a stored value such as "05" would take the
            // DepartmentAdmin branch.
            if (PublicFuction.CNullToStr(dr["BuyType"]) != "5") {
                XML.AppendFormat("<DepartmentAdmin>{0}</DepartmentAdmin>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["ChiefAssetManagerAccount"])));
                XML.AppendFormat("<DepartmentAdminName>{0}</DepartmentAdminName>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["ChiefAssetManager"])));
            }
            else {
                XML.AppendFormat("<GuaranteeCaptain>{0}</GuaranteeCaptain>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["ChiefAssetManagerAccount"])));
                XML.AppendFormat("<GuaranteeCaptainName>{0}</GuaranteeCaptainName>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["ChiefAssetManager"])));
            }
            // GuaranteeLeader reuses the DeptApprover columns already written as
            // PropertyCompanyLeader above.
            XML.AppendFormat("<GuaranteeLeader>{0}</GuaranteeLeader>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["DeptApproverAccount"])));
            XML.AppendFormat("<GuaranteeLeaderName>{0}</GuaranteeLeaderName>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["DeptApproverName"])));
            // Placeholder that SendApplyBuyBillBPM replaces with the detail total. The
            // UNIQUEIDENTITY element written next joins BillNo and HouseId with no separator, e.g.
            // BillNo "CG001" with HouseId "12" gives "CG00112".
            XML.AppendFormat("<TotalMoney>{0}</TotalMoney>", "$$$$$$");
            //唯一标识
            XML.AppendFormat("<UNIQUEIDENTITY>{0}</UNIQUEIDENTITY>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["BillNo"]) + PublicFuction.CNullToStr(dr["HouseId"])));

            // Closes the header element. The header is one root-level fragment that FormatXmlData
            // places ahead of the detail rows.
            XML.Append("</PROC_WY_AssetPurchase> ");
            return XML.ToString();
        }
        /// <summary>
        /// 格式化购置单从表XML
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        private string FormatApplyBuyBillDetailXml(DataTable dt, long ProjectId, ref decimal TotalMoney) {
            // Writes one PROC_WY_AssetPurchase_DT element per detail row, numbered from 1 in
            // ROWNO, and adds each row's TotalMoney column to the caller's total through the ref
            // parameter. An empty table returns an empty string and leaves the total unchanged.
            StringBuilder XML = new StringBuilder();
            int rowno = 0;
            // Picture link base made from https, the current request's host authority, the image
            // page path, ProjectId and an open fileid parameter that each row completes. Escaping
            // turns the & into &amp;, so the link is valid element text; e.g. project 12 yields
            // …?ProjectId=12&amp;fileid= followed by the row's file ID.
            string prefix = "https://" + Request.Url.Authority + "/OfficeManagement/SystemManager/system/imgshow.aspx?ProjectId=" + ProjectId + "&fileid=";
            prefix = SecurityElement.Escape(prefix);
            string url = "";
            foreach (DataRow dr in dt.Rows) {
                // ROWNO is a running position starting at 1, independent of the row's own
                // DetailID.
                rowno++;
                XML.Append("<PROC_WY_AssetPurchase_DT>");
                XML.AppendFormat("<ROWNO>{0}</ROWNO>", rowno);

                XML.AppendFormat("<DetailID>{0}</DetailID>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["ID"])));
                XML.AppendFormat("<AssetClassificationCoding>{0}</AssetClassificationCoding>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["MaterialCode"])));
                XML.AppendFormat("<AssetName>{0}</AssetName>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["MaterialName"])));
                //供应类型
                XML.AppendFormat("<SupplyType>{0}</SupplyType>", Enum.GetName(typeof(WyglClass.StoreHouseNew.Entity.Enums.MaterialType), PublicFuction.CNullToInt(dr["MaterialType"])));
                XML.AppendFormat("<MaterialCoding>{0}</MaterialCoding>", PublicFuction.CNullToStr(dr["Code"]));
                XML.AppendFormat("<Brand>{0}</Brand>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["Brand"])));
                XML.AppendFormat("<Specifications>{0}</Specifications>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["Spec"])));
                XML.AppendFormat("<ModelName>{0}</ModelName>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["Model"])));
                XML.AppendFormat("<Unit>{0}</Unit>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["Unit"])));
                // Quantity and, on the next line, unit price are converted to decimal and
                // formatted by KeepFourDec before being written.
                XML.AppendFormat("<Amount>{0}</Amount>", SecurityElement.Escape(PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["Amount"]))));
                XML.AppendFormat("<UnitPrice>{0}</UnitPrice>", PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["Price"])));
                XML.AppendFormat("<MinimumUnitOfMeasurement>{0}</MinimumUnitOfMeasurement>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["MinUnitName"])));
                //转换比例
                XML.AppendFormat("<ConversionRatio>{0}</ConversionRatio>", string.Format("{0:F}", PublicFuction.CNullToDec(dr["UnitConvertRate"])));
                // TotalAmount is also formatted by KeepFourDec, while the running total below adds
                // the unformatted column value.
                XML.AppendFormat("<TotalAmount>{0}</TotalAmount> ", PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["TotalMoney"])));
                XML.AppendFormat("<PurchaseReason>{0}</PurchaseReason>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["BuyReason"])));
                XML.AppendFormat("<purchasefloatingCargo>{0}</purchasefloatingCargo>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["BuyUnReveiveAmount"])));
                XML.AppendFormat("<ModelNumber>{0}</ModelNumber>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["StockModelAmount"])));
                XML.AppendFormat("<InventoryNumber>{0}</InventoryNumber>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["StockAmount"])));
                XML.AppendFormat("<Supplier>{0}</Supplier>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["Supplier"])));
                XML.AppendFormat("<SupplierContactMethod>{0}</SupplierContactMethod>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["SupplierContact"])));
                // The link is always built from PicFileID, but FID decides whether it is kept:
                // when FID converts to an empty string, Picture is written empty even if PicFileID
                // has a value.
                url = prefix + PublicFuction.CNullToStr(dr["PicFileID"]);
                if (PublicFuction.CNullToStr(dr["FID"]) == "") {
                    url = "";
                }
                XML.AppendFormat("<Picture>{0}</Picture>", url);
                XML.AppendFormat("<Memo>{0}</Memo>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["Remark"])));
                XML.Append("</PROC_WY_AssetPurchase_DT>");
                // The raw TotalMoney column is summed, not the formatted TotalAmount text, and the
                // caller writes this sum into the header.
                TotalMoney += PublicFuction.CNullToDec(dr["TotalMoney"]);
            }
            return XML.ToString();
        }
        #endregion
        #region 购置入库单
        /// <summary>
        /// 提交BPM
        /// </summary>
        protected void SendApplyBuyBillRKBPM() {
            // CID and Incident have the same meaning as in SendApplyBuyBillBPM: bill ID and
            // existing form ID, with "0" for a first submission.
            long CID = PublicFuction.CNullToInt64(Request["CID"]);
            string Incident = PublicFuction.CNullToStr(Request["Incident"]);
            // SplitUnBuyRK is called with the bill ID before anything is loaded. Only a positive
            // Code continues to loading, formatting and sending.
            ReturnCode r = new InOutStock().SplitUnBuyRK(CID);
            if (r.Code > 0) {
                // Header and detail are loaded after the split call returns, so the XML reflects
                // the bill as it stands after that call.
                DataTable dt = new InOutStock().QueryBuyInStockBillInfo(CID, null);
                DataTable dtDetail = new InOutStock().QueryBuyInStockDetailInfoAndFile(CID);
                // As in the purchase path, an empty header table throws here and surfaces as the
                // -100 error JSON.
                long ProjectId = PublicFuction.CNullToInt64(dt.Rows[0]["HouseId"]);
                string BillXML = FormatApplyBuyRKBillXML(dt);
                decimal TotalMoney = 0;
                // The detail formatter sums each row's TotalMoney after it has been formatted by
                // KeepFourDec and converted back, so the header total matches the SumMoney figures
                // written per row.
                string DetailXML = FormatApplyBuyRKBillDetailXML(dtDetail, ProjectId, ref TotalMoney);
                // Fills the header's $$$$$$ placeholder; this must follow the detail pass, which
                // produces the total.
                BillXML = BillXML.Replace("$$$$$$", PublicFuction.KeepFourDec(TotalMoney));

                string AttachXml = "";

                if (dt.Rows.Count > 0) {
                    long FileID = PublicFuction.CNullToInt64(dt.Rows[0]["FileID"]);
                    // 格式化附件XML
                    if (FileID > 0) {
                        AttachXml = FormatAttachXml(FileID, ProjectId);
                    }
                }
                string XmlData = FormatXmlData(BillXML, DetailXML, AttachXml);
                // Every stock-related bill type, including this one, records its form ID in
                // SH_AssetInOutStockBill; only the purchase bill uses its own table.
                string result = SendBPM(XmlData, "物业ERP_资产购置入库审批流程", CID, Incident, "SH_AssetInOutStockBill");
                ResponseData(result);
            }
            else {
                // A non-positive Code writes the Summary text as is, not JSON, so the client sees
                // plain text for this failure.
                ResponseData(r.Summary);
            }
        }
        /// <summary>
        /// 格式化购置入库单主信息XML
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        private string FormatApplyBuyRKBillXML(DataTable dt) {
            // Builds the PROC_WY_PURCHSTORAGE header from the first row, with text columns escaped
            // and TotalMoney left as a placeholder for the caller.
            StringBuilder XML = new StringBuilder();
            DataRow dr = dt.Rows[0];
            XML.Append("<PROC_WY_PURCHSTORAGE>");
            XML.AppendFormat("<PurchStorageUID>{0}</PurchStorageUID>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["ID"])));
            XML.AppendFormat("<StorageNumber>{0}</StorageNumber>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["BillNo"])));
            // PurchaseSingleNumber carries FromBillNo, the source bill number, while StorageNumber
            // above is this bill's own number.
            XML.AppendFormat("<PurchaseSingleNumber>{0}</PurchaseSingleNumber>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["FromBillNo"])));
            // The stock-in date is formatted by CNullToDateString, unlike the acceptance date
            // below, which uses an explicit yyyy-MM-dd format.
            XML.AppendFormat("<StorageDate>{0}</StorageDate>", PublicFuction.CNullToDateString(dr["InOutStockDate"]));
            // StorageType and StorageTypeName are fixed literals here, whereas the non-purchase
            // stock-in header takes them from the BusType column.
            XML.AppendFormat("<StorageType>{0}</StorageType>", "9001");
            XML.AppendFormat("<StorageTypeName>{0}</StorageTypeName>", "购置入库");
            XML.AppendFormat("<ApplicationProject>{0}</ApplicationProject>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["HouseName"])));
            XML.AppendFormat("<Buyer>{0}</Buyer>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["BuyerAccount"])));
            XML.AppendFormat("<BuyerName>{0}</BuyerName>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["BuyerName"])));
            XML.AppendFormat("<DemandAcceptance>{0}</DemandAcceptance>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["DeptReceiverAccount"])));
            XML.AppendFormat("<DemandAcceptanceName>{0}</DemandAcceptanceName>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["DeptReceiveName"])));
            XML.AppendFormat("<FinancialUser>{0}</FinancialUser>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["FinancialAccount"])));
            XML.AppendFormat("<FinancialUserName>{0}</FinancialUserName>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["FinancialName"])));
            XML.AppendFormat("<WarehouseName>{0}</WarehouseName>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["StoreHouseName"])));
            // IsFixed is written as the column's raw string without escaping.
            XML.AppendFormat("<IsFixed>{0}</IsFixed>", PublicFuction.CNullToStr(dr["IsContainFixedAsset"]));
            // Convert.ToDateTime throws InvalidCastException when ReceptionTime is DBNull, which
            // ends the request with the -100 error; a valid value is written as yyyy-MM-dd.
            XML.AppendFormat("<AcceptanceDate>{0}</AcceptanceDate>", Convert.ToDateTime(dr["ReceptionTime"]).ToString("yyyy-MM-dd"));
            XML.AppendFormat("<AreaCompany>{0}</AreaCompany>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["CompanyName"])));
            XML.AppendFormat("<Invoice>{0}</Invoice>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["Invoice"])));
            // InvoiceType 0 gives 物业, anything else 地产.
            XML.AppendFormat("<InvoiceCompany>{0}</InvoiceCompany>", PublicFuction.CNullToInt(dr["InvoiceType"]) == 0 ? "物业" : "地产");
            XML.AppendFormat("<AbstractTitle>{0}</AbstractTitle>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["Title"])));
            XML.AppendFormat("<ProjectId>{0}</ProjectId>", PublicFuction.CNullToInt(dr["HouseId"]));
            XML.AppendFormat("<AreaBusManagementAsset>{0}</AreaBusManagementAsset>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["PropertyManagement"])));
            XML.AppendFormat("<WarehouseType>{0}</WarehouseType>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["StoreHouseTypeId"])));
            XML.AppendFormat("<SupplierType>{0}</SupplierType>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["SupplierType"])));
            // ProjectRepaireManager reuses the PropertyManagement column that also fills
            // AreaBusManagementAsset above.
            XML.AppendFormat("<ProjectRepaireManager>{0}</ProjectRepaireManager>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["PropertyManagement"])));
            XML.AppendFormat("<ProjectRepaireManagerName>{0}</ProjectRepaireManagerName>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["PropertyManagementName"])));
            // Placeholder replaced by SendApplyBuyBillRKBPM with the detail sum; the following
            // UNIQUEIDENTITY joins BillNo and HouseId without a separator.
            XML.AppendFormat("<TotalMoney>{0}</TotalMoney>", "$$$$$$");
            XML.AppendFormat("<UNIQUEIDENTITY>{0}</UNIQUEIDENTITY>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["BillNo"]) + PublicFuction.CNullToStr(dr["HouseId"])));
            XML.Append("</PROC_WY_PURCHSTORAGE>");
            return XML.ToString();
        }
        /// <summary>
        /// 格式化购置入库单从表XML
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        private string FormatApplyBuyRKBillDetailXML(DataTable dt, long ProjectId, ref decimal TotalMoney) {
            // Writes one PROC_WY_PURCHSTORAGE_DT element per row, numbered from 1, and accumulates
            // the caller's total. The unit, quantity and price columns are read by the Chinese
            // aliases 单位, 数量 and 单价, so the detail query must keep those column names or the reads
            // throw.
            StringBuilder XML = new StringBuilder();
            int rowno = 0;
            // Same image-link base as the purchase detail: request authority, image page,
            // ProjectId, then an escaped &amp;fileid= awaiting each row's file ID.
            string prefix = "https://" + Request.Url.Authority + "/OfficeManagement/SystemManager/system/imgshow.aspx?ProjectId=" + ProjectId + "&fileid=";
            prefix = SecurityElement.Escape(prefix);
            string url = "";
            foreach (DataRow dr in dt.Rows) {
                rowno++;
                XML.Append("<PROC_WY_PURCHSTORAGE_DT>");
                XML.AppendFormat("<ROWNO>{0}</ROWNO>", rowno);

                XML.AppendFormat("<DetailID>{0}</DetailID>", PublicFuction.CNullToStr(dr["ID"]));
                // BatchNO is always written empty.
                XML.AppendFormat("<BatchNO>{0}</BatchNO>", "");
                XML.AppendFormat("<AssetClassCode>{0}</AssetClassCode>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["MaterialCode"])));
                XML.AppendFormat("<AssetName>{0}</AssetName>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["MaterialName"])));
                XML.AppendFormat("<Brand>{0}</Brand>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["Brand"])));
                XML.AppendFormat("<Rules>{0}</Rules>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["Spec"])));
                XML.AppendFormat("<ModelName>{0}</ModelName>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["Model"])));
                XML.AppendFormat("<AssetClassName>{0}</AssetClassName>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["AssetClassName"])));
                XML.AppendFormat("<AssetNumber>{0}</AssetNumber>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["AssetCode"])));
                XML.AppendFormat("<FinancialNCNumber>{0}</FinancialNCNumber>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["NCCode"])));
                // 单位 supplies the purchase unit name; MinUnit below holds the minimum unit name
                // separately.
                XML.AppendFormat("<Unit>{0}</Unit>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["单位"])));

                // Quantity (数量) and unit price (单价) are converted to decimal, formatted by
                // KeepFourDec and escaped.
                XML.AppendFormat("<Amount>{0}</Amount>", SecurityElement.Escape(PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["数量"]))));
                XML.AppendFormat("<UnitPrice>{0}</UnitPrice>", SecurityElement.Escape(PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["单价"]))));
                XML.AppendFormat("<MinUnit>{0}</MinUnit>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["MinUnitName"])));
                // UnitScale uses the "F" format, which applies the current culture's default
                // decimal count; e.g. a rate of 12 becomes 12.00 where that default is two.
                XML.AppendFormat("<UnitScale>{0}</UnitScale>", string.Format("{0:F}", PublicFuction.CNullToDec(dr["UnitConvertRate"])));
                XML.AppendFormat("<SumMoney>{0}</SumMoney>", PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["TotalMoney"])));
                XML.AppendFormat("<Supplier>{0}</Supplier>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["Supplier"])));
                XML.AppendFormat("<SupplierPhone>{0}</SupplierPhone>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["SupplierContact"])));
                // IsStorage carries the BuyUnInStockAmount column.
                XML.AppendFormat("<IsStorage>{0}</IsStorage>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["BuyUnInStockAmount"])));
                // Dates are formatted as yyyy-MM-dd and the text 1900-01-01 is replaced with an
                // empty element. Because the test is on formatted text, any time of day on that
                // date is blanked too. A DBNull Warranty throws in Convert.ToDateTime before the
                // check.
                string warrantyDate = Convert.ToDateTime(dr["Warranty"]).ToString("yyyy-MM-dd"); if (warrantyDate == "1900-01-01")
                    warrantyDate = "";
                XML.AppendFormat("<WarrantyDate>{0}</WarrantyDate>", warrantyDate);
                // WarrantyPeriod follows the same rule: 1900-01-01 becomes empty, other dates are
                // written as yyyy-MM-dd.
                string warrantyPeriod = Convert.ToDateTime(dr["WarrantyPeriod"]).ToString("yyyy-MM-dd");
                if (warrantyPeriod == "1900-01-01")
                    warrantyPeriod = "";
                XML.AppendFormat("<WarrantyPeriod>{0}</WarrantyPeriod>", warrantyPeriod);
                // ProductionDate uses the same blanking rule as the two warranty dates.
                string productionDate = Convert.ToDateTime(dr["ProductionDate"]).ToString("yyyy-MM-dd"); if (productionDate == "1900-01-01")
                    productionDate = "";
                XML.AppendFormat("<ProductionDate>{0}</ProductionDate>", productionDate);
                // PicFileID completes the link, but an empty FID blanks Picture regardless of
                // PicFileID.
                url = prefix + PublicFuction.CNullToStr(dr["PicFileID"]);
                if (PublicFuction.CNullToStr(dr["FID"]) == "") {
                    url = "";
                }
                XML.AppendFormat("<Picture>{0}</Picture>", url);
                XML.AppendFormat("<Memo>{0}</Memo>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["Remark"])));

                // MinUnitAmount and, next, StockPrice describe the row in the minimum unit,
                // alongside the purchase-unit Amount and UnitPrice above.
                XML.AppendFormat("<MinUnitAmount>{0}</MinUnitAmount>", PublicFuction.KeepFourDec(PublicFuction.CNullToDec((dr["MinUnitAmount"]))));
                XML.AppendFormat("<MinUnitPrice>{0}</MinUnitPrice>", PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["StockPrice"])));

                XML.Append(" </PROC_WY_PURCHSTORAGE_DT>");
                // Adds the value after formatting it with KeepFourDec and converting it back with
                // CNullToDec, so the header total is the sum of the figures as written in SumMoney
                // rather than of the raw column values.
                TotalMoney += PublicFuction.CNullToDec(PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["TotalMoney"])));
            }
            return XML.ToString();
        }
        #endregion
        #region 内部调拨单
        /// <summary>
        /// 提交BPM
        /// </summary>
        protected void SendMoveBillBPM() {
            // Transfer bills send neither an attachment nor a total: the header has no placeholder
            // and the detail formatter takes no ref total.
            long CID = PublicFuction.CNullToInt64(Request["CID"]);
            string Incident = PublicFuction.CNullToStr(Request["Incident"]);
            // Header and detail come from QueryBillInfo and QueryBuyInStockDetailInfo, different
            // queries from those the other stock bills use.
            DataTable dt = new InOutStock().QueryBillInfo(CID);
            DataTable dtDetail = new InOutStock().QueryBuyInStockDetailInfo(CID, null);
            string BillXML = FormatMoveBillXml(dt);
            string DetailXML = FormatMoveBillDetailXML(dtDetail);
            // An empty string is passed for attachments, so the form holds only header and detail.
            string XmlData = FormatXmlData(BillXML, DetailXML, "");
            // Withdraw and void match this same process name to run the transfer status update.
            string result = SendBPM(XmlData, "物业ERP_内部资产调拨审批流程", CID, Incident, "SH_AssetInOutStockBill");
            ResponseData(result);
        }
        /// <summary>
        /// 格式化内部调拨单主信息XML
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        private string FormatMoveBillXml(DataTable dt) {
            // Builds the PROC_WY_IsideAssetMove header; the target warehouse name may be replaced
            // by a lookup before any XML is written.
            StringBuilder XML = new StringBuilder();
            DataRow dr = dt.Rows[0];
            // Default target warehouse name is the bill's own InStoreHouseName.
            string StockName = PublicFuction.CNullToStr(dr["InStoreHouseName"]);
            // A non-zero CrossAreaRelationDBID triggers a lookup by InStoreHouseId and InHouseId.
            // If that returns null or no rows, the bill's InStoreHouseName stays in use.
            if (PublicFuction.CNullToInt(dr["CrossAreaRelationDBID"]) != 0) {
                //根据代管查询目标项目仓库
                DataTable dtIn = new StoreHouse().QueryStoreHouseInfoById(PublicFuction.CNullToInt64(dr["InStoreHouseId"]), PublicFuction.CNullToInt64(dr["InHouseId"]));
                if (dtIn != null && dtIn.Rows.Count > 0) {
                    // Only the first row's StoreHouseName is taken from the lookup.
                    StockName = PublicFuction.CNullToStr(dtIn.Rows[0]["StoreHouseName"]);
                }
            }
            XML.Append("<PROC_WY_IsideAssetMove>");
            //调出单唯一标识
            XML.AppendFormat("<AllocationUID>{0}</AllocationUID>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["BillNo"])));
            // AllocationNumber repeats BillNo, which the AllocationUID element above also carries,
            // so a transfer's unique ID is its bill number.
            XML.AppendFormat("<AllocationNumber>{0}</AllocationNumber>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["BillNo"])));
            // AllocationType is a fixed literal for every transfer.
            XML.AppendFormat("<AllocationType>{0}</AllocationType>", "物业系统内调拨");
            // IsfixedAssets is written as an integer conversion of IsContainFixedAsset.
            XML.AppendFormat("<IsfixedAssets>{0}</IsfixedAssets>", PublicFuction.CNullToInt(dr["IsContainFixedAsset"]));
            // MoveArea 0 writes 公司内; any other value writes 公司间.
            XML.AppendFormat("<AllocationRange>{0}</AllocationRange>", PublicFuction.CNullToInt(dr["MoveArea"]) == 0 ? "公司内" : "公司间");
            XML.AppendFormat("<CallOutCompany>{0}</CallOutCompany> ", SecurityElement.Escape(PublicFuction.CNullToStr(dr["CompanyName"])));
            XML.AppendFormat("<CallinCompany>{0}</CallinCompany>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["InCompanyName"])));
            XML.AppendFormat("<CallOutProject>{0}</CallOutProject>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["HouseName"])));
            XML.AppendFormat("<CallinProject>{0}</CallinProject>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["InHouseName"])));
            XML.AppendFormat("<FinancialAccounting>{0}</FinancialAccounting>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["FinancialAccount"])));
            XML.AppendFormat("<FinancialAccountingName>{0}</FinancialAccountingName>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["FinancialName"])));
            XML.AppendFormat("<CallOutDepart>{0}</CallOutDepart>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["DeptName"])));
            XML.AppendFormat("<CallinDepart>{0}</CallinDepart>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["InDeptName"])));
            XML.AppendFormat("<TubeCenterAssetAdmin>{0}</TubeCenterAssetAdmin>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["AssetManageAccount"])));
            XML.AppendFormat("<TubeCenterAssetAdminName>{0}</TubeCenterAssetAdminName>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["AssetManageName"])));
            // Uses StockName, which is either the bill's InStoreHouseName or the name found by the
            // lookup above.
            XML.AppendFormat("<CallinWarehouse>{0}</CallinWarehouse>", SecurityElement.Escape(StockName));  //调入仓库
            XML.AppendFormat("<CallOutWarehouse>{0}</CallOutWarehouse>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["StoreHouseName"])));//调出仓库
            XML.AppendFormat("<CallOutDivisionDepart>{0}</CallOutDivisionDepart>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["OutDeptCheckAccount"])));
            XML.AppendFormat("<CallOutDivisionDepartName>{0}</CallOutDivisionDepartName>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["OutDeptCheckName"])));
            XML.AppendFormat("<CallOutReason>{0}</CallOutReason>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["Remark"])));
            XML.AppendFormat("<CallinReason>{0}</CallinReason>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["InReason"])));

            XML.AppendFormat("<CallinDivisionDepart>{0}</CallinDivisionDepart>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["InDeptCheckAccount"])));
            XML.AppendFormat("<CallinDivisionDepartName>{0}</CallinDivisionDepartName>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["InDeptCheckName"])));
            XML.AppendFormat("<CallinDepartAssetAdmin>{0}</CallinDepartAssetAdmin>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["InDeptAssetManagerAccount"])));
            XML.AppendFormat("<AbstractTitle>{0}</AbstractTitle>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["Title"])));
            // ProjectId is written as an integer conversion of HouseId.
            XML.AppendFormat("<ProjectId>{0}</ProjectId>", PublicFuction.CNullToInt(dr["HouseId"]));
            // Unlike the other headers, the transfer header has no TotalMoney or UNIQUEIDENTITY
            // element.
            XML.Append("</PROC_WY_IsideAssetMove>");
            return XML.ToString();
        }
        /// <summary>
        /// 格式化内部调拨单从表XML
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        private string FormatMoveBillDetailXML(DataTable dt) {
            // Writes one PROC_WY_IsideAssetMove_DT element per row, numbered from 1, with price
            // and quantity taken in the minimum unit (StockPrice and MinUnitAmount). No picture
            // link or total is produced.
            StringBuilder XML = new StringBuilder();
            int rowno = 0;
            foreach (DataRow dr in dt.Rows) {
                rowno++;
                XML.Append("<PROC_WY_IsideAssetMove_DT>");
                XML.AppendFormat("<ROWNO>{0}</ROWNO>", rowno);
                //代表从表ID
                XML.AppendFormat("<DetailID>{0}</DetailID>", PublicFuction.CNullToStr(dr["ID"]));
                //资产分类编码
                XML.AppendFormat("<AssetClassificationCoding>{0}</AssetClassificationCoding>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["MaterialCode"])));
                //资产名称
                XML.AppendFormat("<AssetName>{0}</AssetName>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["MaterialName"])));
                //品牌
                XML.AppendFormat("<Brand>{0}</Brand>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["Brand"])));
                //规格
                XML.AppendFormat("<Specifications>{0}</Specifications>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["Spec"])));
                //型号
                XML.AppendFormat("<ModelName>{0}</ModelName>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["Model"])));
                //资产类别
                XML.AppendFormat("<AssetClass>{0}</AssetClass>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["AssetClassName"])));
                //单位
                XML.AppendFormat("<MinimumUnitOfMeasurement>{0}</MinimumUnitOfMeasurement>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["MinUnitName"])));
                //单价
                XML.AppendFormat("<UnitPrice>{0}</UnitPrice>", SecurityElement.Escape(PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["StockPrice"]))));
                //数量
                XML.AppendFormat("<AllocationNumber>{0}</AllocationNumber>", SecurityElement.Escape(PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["MinUnitAmount"]))));
                //合计金额
                XML.AppendFormat("<TotalAmount>{0}</TotalAmount>", PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["TotalMoney"])));
                //采购日期
                XML.AppendFormat("<PurchaseDate>{0}</PurchaseDate>", Convert.ToDateTime(dr["RKDate"]).ToString("yyyy-MM-dd"));
                //资产编码
                XML.AppendFormat("<AssetCoding>{0}</AssetCoding>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["AssetCode"])));
                //财务（NC）编码
                XML.AppendFormat("<FinanceNCCoding>{0}</FinanceNCCoding>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["NCCode"])));
                //发票
                XML.AppendFormat("<InvoicesAreRaised>{0}</InvoicesAreRaised>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["Invoice"])));
                //库存余额
                XML.AppendFormat("<InventoryBalance>{0}</InventoryBalance>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["StockAmount"])));
                //备注
                XML.AppendFormat("<Remarks>{0}</Remarks>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["Remark"])));
                // PurchaseDate above converts RKDate with Convert.ToDateTime and has no 1900-01-01
                // blanking, so that date is written whatever its value; a DBNull RKDate throws.
                XML.Append("</PROC_WY_IsideAssetMove_DT>");
            }
            return XML.ToString();
        }
        #endregion
        #region 资产报废单
        /// <summary>
        /// 提交BPM
        /// </summary>
        protected void SendLossBillBPM() {
            // Scrap bills read CID and Incident from the request in the same way as the other
            // submissions.
            long CID = PublicFuction.CNullToInt64(Request["CID"]);
            string Incident = PublicFuction.CNullToStr(Request["Incident"]);
            // Header comes from the general stock-bill header query and rows from
            // QueryInoutStockDetail.
            DataTable dt = new InOutStock().QueryBuyInStockBillInfo(CID, null);
            DataTable dtDetail = new InOutStock().QueryInoutStockDetail(CID, null);
            // An empty header table throws at Rows[0] and becomes the -100 error response.
            long ProjectId = PublicFuction.CNullToInt64(dt.Rows[0]["HouseId"]);
            string BillXML = FormatLossBillXML(dt);
            // Starts the ref total at zero; new decimal(0) is the same value as the literal 0 used
            // elsewhere.
            decimal TotalMoney = new decimal(0);
            // The detail formatter adds each row's raw TotalMoney column to this total.
            string DetailXML = FormatLossBillDetailXML(dtDetail, ProjectId, ref TotalMoney);
            // Fills the header's $$$$$$ placeholder with the scrap total formatted by KeepFourDec.
            BillXML = BillXML.Replace("$$$$$$", PublicFuction.KeepFourDec(TotalMoney));

            string AttachXml = "";

            if (dt.Rows.Count > 0) {
                long FileID = PublicFuction.CNullToInt64(dt.Rows[0]["FileID"]);
                // 格式化附件XML
                if (FileID > 0) {
                    AttachXml = FormatAttachXml(FileID, ProjectId);
                }
            }
            string XmlData = FormatXmlData(BillXML, DetailXML, AttachXml);
            // Withdraw and void recognise this process name and update scrap bills through
            // OutBillCheck.
            string result = SendBPM(XmlData, "物业ERP_资产报废审批流程", CID, Incident, "SH_AssetInOutStockBill");
            ResponseData(result);
        }
        /// <summary>
        /// 格式化资产报废主信息XML
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        private string FormatLossBillXML(DataTable dt) {
            // Builds the PROC_WY_PURCHSCRAPPED header from the first row, leaving TotalMoney as a
            // placeholder for SendLossBillBPM.
            StringBuilder XML = new StringBuilder();
            DataRow dr = dt.Rows[0];
            XML.Append("<PROC_WY_PURCHSCRAPPED>");
            // PurchScrappedUID and the next element, ScrappedNumber, both carry BillNo.
            XML.AppendFormat("<PurchScrappedUID>{0}</PurchScrappedUID>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["BillNo"])));
            XML.AppendFormat("<ScrappedNumber>{0}</ScrappedNumber>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["BillNo"])));
            XML.AppendFormat("<ScrappedDate>{0}</ScrappedDate>", PublicFuction.CNullToDateString(dr["InOutStockDate"]));
            XML.AppendFormat("<WarehouseName>{0}</WarehouseName>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["StoreHouseName"])));
            XML.AppendFormat("<AreaCompany>{0}</AreaCompany>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["CompanyName"])));
            // ApplicationCompany repeats CompanyName, which AreaCompany above also carries.
            XML.AppendFormat("<ApplicationCompany>{0}</ApplicationCompany>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["CompanyName"])));
            XML.AppendFormat("<IsFixed>{0}</IsFixed>", PublicFuction.CNullToInt(dr["IsContainFixedAsset"]));
            XML.AppendFormat("<ApplicationProject>{0}</ApplicationProject>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["HouseName"])));
            XML.AppendFormat("<ProfessionalUser>{0}</ProfessionalUser>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["TechAccount"])));
            XML.AppendFormat("<ProfessionalUserName>{0}</ProfessionalUserName>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["TechName"])));
            // AssetBelong 0 writes 物业; any other value writes 地产.
            XML.AppendFormat("<AssetOwnership>{0}</AssetOwnership>", PublicFuction.CNullToInt(dr["AssetBelong"]) == 0 ? "物业" : "地产");
            XML.AppendFormat("<PropertyChargeLeader>{0}</PropertyChargeLeader>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["PropertyManagementLeader"])));
            XML.AppendFormat("<PropertyChargeLeaderName>{0}</PropertyChargeLeaderName>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["PropertyManagementLeaderName"])));
            XML.AppendFormat("<AreaCompanyChargeLeader>{0}</AreaCompanyChargeLeader>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["CompanyLeaderAccount"])));
            XML.AppendFormat("<AreaCompanyChargeLeaderName>{0}</AreaCompanyChargeLeaderName>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["CompanyLeader"])));
            // HouseType 0 writes 本部, otherwise 项目.
            XML.AppendFormat("<BelongProject>{0}</BelongProject>", PublicFuction.CNullToInt(dr["HouseType"]) == 0 ? "本部" : "项目");
            XML.AppendFormat("<FinancialAssetAccount>{0}</FinancialAssetAccount>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["FinancialAccount"])));
            XML.AppendFormat("<FinancialAssetAccountName>{0}</FinancialAssetAccountName>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["FinancialName"])));
            XML.AppendFormat("<AbstractTitle>{0}</AbstractTitle>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["Title"])));
            XML.AppendFormat("<ProjectId>{0}</ProjectId>", PublicFuction.CNullToInt(dr["HouseId"]));
            XML.AppendFormat("<WarehouseType>{0}</WarehouseType>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["StoreHouseTypeId"])));
            //项目综合管理部资产管理人
            XML.AppendFormat("<AreaBusManagementAdmin>{0}</AreaBusManagementAdmin>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["PropertyManagement"])));
            //区域机构维保管理人
            XML.AppendFormat("<AreaMaintenanceAdmin>{0}</AreaMaintenanceAdmin>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["PropertyManagementLeader"])));

            //是否财务账资产
            XML.AppendFormat("<IsFinancialAccountAsset>{0}</IsFinancialAccountAsset>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["IsContainFinancialAccountAsset"]) == "1" ? "是" : "否"));

            // The IsFinancialAccountAsset element above writes 是 only when the column's string
            // form is exactly "1"; any other value, including empty, writes 否.
            XML.AppendFormat("<DepartmentAdmin>{0}</DepartmentAdmin>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["ChiefAssetManagerAccount"])));
            XML.AppendFormat("<DepartmentAdminName>{0}</DepartmentAdminName>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["ChiefAssetManager"])));
            // The PropertyCenterManager columns fill both PropertyServiceAdmin here and
            // PropertyCenterManager two lines down, so the two tag pairs always match.
            XML.AppendFormat("<PropertyServiceAdmin>{0}</PropertyServiceAdmin>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["PropertyCenterManagerAccount"])));
            XML.AppendFormat("<PropertyServiceAdminName>{0}</PropertyServiceAdminName>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["PropertyCenterManager"])));
            XML.AppendFormat("<PropertyCenterManager>{0}</PropertyCenterManager>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["PropertyCenterManagerAccount"])));
            XML.AppendFormat("<PropertyCenterManagerName>{0}</PropertyCenterManagerName>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["PropertyCenterManager"])));
            // PropertyLeader repeats PropertyManagement, also used for AreaBusManagementAdmin
            // above; RegionCompanyLeader repeats the CompanyLeader columns.
            XML.AppendFormat("<PropertyLeader>{0}</PropertyLeader>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["PropertyManagement"])));
            XML.AppendFormat("<PropertyLeaderName>{0}</PropertyLeaderName>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["PropertyManagementName"])));
            XML.AppendFormat("<RegionCompanyLeader>{0}</RegionCompanyLeader>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["CompanyLeaderAccount"])));
            XML.AppendFormat("<RegionCompanyLeaderName>{0}</RegionCompanyLeaderName>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["CompanyLeader"])));

            // Placeholder for the detail sum; the UNIQUEIDENTITY after it joins BillNo and HouseId
            // without a separator.
            XML.AppendFormat("<TotalMoney>{0}</TotalMoney>", "$$$$$$");
            //唯一标识
            XML.AppendFormat("<UNIQUEIDENTITY>{0}</UNIQUEIDENTITY>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["BillNo"]) + PublicFuction.CNullToStr(dr["HouseId"])));

            XML.Append("</PROC_WY_PURCHSCRAPPED>");
            return XML.ToString();
        }
        /// <summary>
        /// 格式化资产报废单从表XML
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        private string FormatLossBillDetailXML(DataTable dt, long ProjectId, ref decimal TotalMoney) {
            // Writes one PROC_WY_PURCHSCRAPPED_DT element per row, numbered from 1, and adds each
            // row's raw TotalMoney column to the caller's total.
            StringBuilder XML = new StringBuilder();
            int rowno = 0;
            // Image-link base built from the request authority and ProjectId, with & escaped to
            // &amp; for use as element text.
            string prefix = "https://" + Request.Url.Authority + "/OfficeManagement/SystemManager/system/imgshow.aspx?ProjectId=" + ProjectId + "&fileid=";
            prefix = SecurityElement.Escape(prefix);
            foreach (DataRow dr in dt.Rows) {
                rowno++;
                XML.Append("<PROC_WY_PURCHSCRAPPED_DT>");
                XML.AppendFormat("<ROWNO>{0}</ROWNO>", rowno);

                XML.AppendFormat("<DetailID>{0}</DetailID>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["ID"])));
                XML.AppendFormat("<AssetClassCode>{0}</AssetClassCode>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["MaterialCode"])));
                XML.AppendFormat("<AssetName>{0}</AssetName>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["MaterialName"])));
                XML.AppendFormat("<Brand>{0}</Brand>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["Brand"])));
                XML.AppendFormat("<Rules>{0}</Rules>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["Spec"])));
                XML.AppendFormat("<ModelName>{0}</ModelName>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["Model"])));
                XML.AppendFormat("<AssetClassName>{0}</AssetClassName>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["AssetClassName"])));
                XML.AppendFormat("<MinUnit>{0}</MinUnit>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["MinUnitName"])));
                // The Unit element is filled from StockPrice formatted by KeepFourDec; MinUnit
                // above carries the unit name.
                XML.AppendFormat("<Unit>{0}</Unit>", SecurityElement.Escape(PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["StockPrice"]))));
                XML.AppendFormat("<ScrappedAmount>{0}</ScrappedAmount>", SecurityElement.Escape(PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["MinUnitAmount"]))));
                XML.AppendFormat("<SumMoney>{0}</SumMoney>", SecurityElement.Escape(PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["TotalMoney"]))));

                XML.AppendFormat("<AssetNumber>{0}</AssetNumber>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["AssetCode"])));
                XML.AppendFormat("<FinancialNCNumber>{0}</FinancialNCNumber>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["NCCode"])));
                // StorageNumber holds FromBillNo, the originating stock-in bill number.
                XML.AppendFormat("<StorageNumber>{0}</StorageNumber>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["FromBillNo"])));
                // StorageDate converts RKDate with no 1900-01-01 blanking; DBNull throws.
                XML.AppendFormat("<StorageDate>{0}</StorageDate>", Convert.ToDateTime(dr["RKDate"]).ToString("yyyy-MM-dd"));
                // MakeYears takes UseTime and the next element, UsedYears, takes HasUseTime, both
                // as raw strings.
                XML.AppendFormat("<MakeYears>{0}</MakeYears>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["UseTime"])));

                XML.AppendFormat("<UsedYears>{0}</UsedYears>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["HasUseTime"])));
                XML.AppendFormat("<Invoice>{0}</Invoice>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["Invoice"])));
                XML.AppendFormat("<ScrappedReason>{0}</ScrappedReason>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["BFReason"])));

                XML.AppendFormat("<Memo>{0}</Memo>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["Remark"])));
                // PicFileID completes the link, but an empty FID leaves Picture empty.
                string url = prefix + PublicFuction.CNullToStr(dr["PicFileID"]);
                if (PublicFuction.CNullToStr(dr["FID"]) == "") {
                    url = "";
                }
                XML.AppendFormat("<Picture>{0}</Picture>", url);
                XML.Append("</PROC_WY_PURCHSCRAPPED_DT>");
                // The unformatted TotalMoney is summed, not the SumMoney text written above.
                TotalMoney += PublicFuction.CNullToDec(dr["TotalMoney"]);
            }
            return XML.ToString();
        }
        #endregion
        #region 资产领用申请单
        /// <summary>
        /// 提交BPM
        /// </summary>
        public void SendOutStockBPM() {
            // Requisition bills read CID and Incident from the request like the other submissions.
            long CID = PublicFuction.CNullToInt64(Request["CID"]);
            string Incident = PublicFuction.CNullToStr(Request["Incident"]);
            // Requisition header and detail are queried through WyglConn. Each of these two reads,
            // and SendBPM's later read, runs the connection lookup again and creates a separate
            // connection object.
            DataTable dt = new InOutStock().QueryBuyInStockBillInfo(CID, WyglConn);
            DataTable dtDetail = new InOutStock().QueryInoutStockDetail(CID, WyglConn);
            // An empty header table throws here and yields the -100 error JSON.
            long ProjectId = PublicFuction.CNullToInt64(dt.Rows[0]["HouseId"]);
            string BillXML = FormatOutBillXML(dt);
            // No ref total is passed, and the requisition header has no placeholder to replace.
            string DetailXML = FormatOutBillDetailXML(dtDetail, ProjectId);

            string AttachXml = "";

            if (dt.Rows.Count > 0) {
                long FileID = PublicFuction.CNullToInt64(dt.Rows[0]["FileID"]);
                // 格式化附件XML
                if (FileID > 0) {
                    AttachXml = FormatAttachXml(FileID, ProjectId);
                }
            }
            string XmlData = FormatXmlData(BillXML, DetailXML, AttachXml);
            // Withdraw and void match this process name and, for this bill type only, pass
            // WyglConn to OutBillCheck.
            string result = SendBPM(XmlData, "物业ERP_资产领用申请审批流程", CID, Incident, "SH_AssetInOutStockBill");
            ResponseData(result);
        }
        /// <summary>
        /// 格式化资产领用申请单主信息XML
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        private string FormatOutBillXML(DataTable dt) {
            // Builds the PROC_WY_AssetUSE header from the first row. Several account and name
            // columns here are appended without escaping, unlike most other headers.
            StringBuilder XML = new StringBuilder();
            DataRow dr = dt.Rows[0];
            XML.Append("<PROC_WY_AssetUSE>");
            // UseUID and OutLibraryNumber below both carry BillNo.
            XML.AppendFormat("<UseUID>{0}</UseUID>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["BillNo"])));

            XML.AppendFormat("<OutLibraryNumber>{0}</OutLibraryNumber>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["BillNo"])));
            XML.AppendFormat("<WarehouseName>{0}</WarehouseName>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["StoreHouseName"])));
            XML.AppendFormat("<OutLibraryDate>{0}</OutLibraryDate>", PublicFuction.CNullToDateString(dr["InOutStockDate"]));
            // OutLibraryType is the raw BusType string; the next line writes the matching enum
            // constant name.
            XML.AppendFormat("<OutLibraryType>{0}</OutLibraryType>", PublicFuction.CNullToStr(dr["BusType"]));
            // Enum.GetName returns null when BusType matches no constant of the enum, and
            // AppendFormat writes a null argument as empty, so an unknown type produces an empty
            // OutLibraryTypeName.
            XML.AppendFormat("<OutLibraryTypeName>{0}</OutLibraryTypeName>", Enum.GetName(typeof(WyglClass.StoreHouseNew.Entity.Enums.BusType), PublicFuction.CNullToInt(dr["BusType"])));
            XML.AppendFormat("<AreaProperty>{0}</AreaProperty>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["CompanyName"])));
            //仓库管理员
            XML.AppendFormat("<WarehouseManager>{0}</WarehouseManager>", new SystemUsers().GetAccountByUserIds(PublicFuction.CNullToStr(dr["StockManagerUserID"])));
            // WarehouseManager above is resolved from StockManagerUserID through
            // SystemUsers.GetAccountByUserIds, while the manager's name is taken straight from the
            // row.
            XML.AppendFormat("<WarehouseManagerName>{0}</WarehouseManagerName>", PublicFuction.CNullToStr(dr["StockManager"]));
            //仓库联系方式
            XML.AppendFormat("<WarehouseManagerPhone>{0}</WarehouseManagerPhone>", PublicFuction.CNullToStr(dr["StockManagerContact"]));
            //所属项目取本部项目辨别
            XML.AppendFormat("<BelongProject>{0}</BelongProject>", PublicFuction.CNullToInt(dr["HouseType"]) == 0 ? "本部" : "项目");
            // IsFixed is an integer conversion of IsContainFixedAsset here, whereas the stock-in
            // headers write its raw string.
            XML.AppendFormat("<IsFixed>{0}</IsFixed>", PublicFuction.CNullToInt(dr["IsContainFixedAsset"]));
            XML.AppendFormat("<UseProjcet>{0}</UseProjcet>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["HouseName"])));
            // WarrantyNumber comes from RepairNo.
            XML.AppendFormat("<WarrantyNumber>{0}</WarrantyNumber>", PublicFuction.CNullToStr(dr["RepairNo"]));
            //发放接收人
            XML.AppendFormat("<receive>{0}</receive>", PublicFuction.CNullToStr(dr["ApplyUserAccount"]));
            // The receiving person's name comes from ApplyUserName; the account element above uses
            // ApplyUserAccount.
            XML.AppendFormat("<receivename>{0}</receivename>", PublicFuction.CNullToStr(dr["ApplyUserName"]));
            XML.AppendFormat("<AbstractTitle>{0}</AbstractTitle>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["Title"])));

            // Role mapping: OutDeptCheck fills DepartmentAdmin, CompanyLeader fills
            // AssetsHumanDepartmentAdmin, InDeptCheck fills PropertyServiceAdmin and AssetManage
            // fills DepartmentAssetsAdmin.
            XML.AppendFormat("<DepartmentAdmin>{0}</DepartmentAdmin>", PublicFuction.CNullToStr(dr["OutDeptCheckAccount"]));
            XML.AppendFormat("<AssetsHumanDepartmentAdmin>{0}</AssetsHumanDepartmentAdmin>", PublicFuction.CNullToStr(dr["CompanyLeaderAccount"]));
            XML.AppendFormat("<PropertyServiceAdmin>{0}</PropertyServiceAdmin>", PublicFuction.CNullToStr(dr["InDeptCheckAccount"]));
            XML.AppendFormat("<DepartmentAssetsAdmin>{0}</DepartmentAssetsAdmin>", PublicFuction.CNullToStr(dr["AssetManageAccount"]));
            XML.AppendFormat("<ProjectId>{0}</ProjectId>", PublicFuction.CNullToInt(dr["HouseId"]));
            XML.AppendFormat("<WarehouseType>{0}</WarehouseType>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["StoreHouseTypeId"])));
            XML.AppendFormat("<ProjectBusAsset>{0}</ProjectBusAsset>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["PropertyManagement"])));
            // The requisition header has a UNIQUEIDENTITY of BillNo followed by HouseId but no
            // TotalMoney element.
            XML.AppendFormat("<UNIQUEIDENTITY>{0}</UNIQUEIDENTITY>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["BillNo"]) + PublicFuction.CNullToStr(dr["HouseId"])));
            XML.Append("</PROC_WY_AssetUSE>");
            return XML.ToString();
        }
        /// <summary>
        /// 格式化资产领用申请单从表XML
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        private string FormatOutBillDetailXML(DataTable dt, long ProjectId) {
            // Writes one PROC_WY_AssetUSE_DT element per row, numbered from 1, with price and
            // quantity in the minimum unit. No total is accumulated.
            StringBuilder XML = new StringBuilder();
            int rowno = 0;
            // Same escaped image-link base as the other detail formatters, keyed by ProjectId.
            string prefix = "https://" + Request.Url.Authority + "/OfficeManagement/SystemManager/system/imgshow.aspx?ProjectId=" + ProjectId + "&fileid=";
            prefix = SecurityElement.Escape(prefix);
            foreach (DataRow dr in dt.Rows) {
                rowno++;
                XML.Append("<PROC_WY_AssetUSE_DT>");
                XML.AppendFormat("<ROWNO>{0}</ROWNO>", rowno);
                XML.AppendFormat("<DetailID>{0}</DetailID>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["ID"])));
                XML.AppendFormat("<AssetClassificationCoding>{0}</AssetClassificationCoding>", PublicFuction.CNullToStr(dr["MaterialCode"]));
                XML.AppendFormat("<AssetName>{0}</AssetName>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["MaterialName"])));
                XML.AppendFormat("<Brand>{0}</Brand>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["Brand"])));
                XML.AppendFormat("<Specifications>{0}</Specifications>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["Spec"])));
                XML.AppendFormat("<ModelName>{0}</ModelName>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["Model"])));
                XML.AppendFormat("<AssetClassName>{0}</AssetClassName>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["AssetClassName"])));
                XML.AppendFormat("<MinUnit>{0}</MinUnit>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["MinUnitName"])));
                // MinUnitPrice comes from StockPrice and UseCount below from MinUnitAmount, both
                // formatted by KeepFourDec.
                XML.AppendFormat("<MinUnitPrice>{0}</MinUnitPrice>", PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["StockPrice"])));
                XML.AppendFormat("<UseCount>{0}</UseCount>", PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["MinUnitAmount"])));
                XML.AppendFormat("<TotalAmount>{0}</TotalAmount>", SecurityElement.Escape(PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["TotalMoney"]))));
                XML.AppendFormat("<AssetNumber>{0}</AssetNumber>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["AssetCode"])));
                XML.AppendFormat("<FinancialNCNumber>{0}</FinancialNCNumber>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["NCCode"])));

                XML.AppendFormat("<UseScenes>{0}</UseScenes>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["UsedTo"])));  //用途
                XML.AppendFormat("<UtilizedLocation>{0}</UtilizedLocation>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["UsePlace"])));
                // StockBalance is the raw StockAmount string.
                XML.AppendFormat("<StockBalance>{0}</StockBalance>", PublicFuction.CNullToStr(dr["StockAmount"]));
                XML.AppendFormat("<Memo>{0}</Memo>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["Remark"])));
                // PicFileID completes the link unless FID is empty, in which case Picture is
                // empty.
                string url = prefix + PublicFuction.CNullToStr(dr["PicFileID"]);
                if (PublicFuction.CNullToStr(dr["FID"]) == "") {
                    url = "";
                }
                XML.AppendFormat("<Picture>{0}</Picture>", url);
                XML.Append("</PROC_WY_AssetUSE_DT>");
            }
            return XML.ToString();
        }
        #endregion
        #region 非购置入库单
        /// <summary>
        /// 提交BPM
        /// </summary>
        public void SendUnBuyInStockBPM() {
            // Non-purchase stock-in bills read CID and Incident from the request like the other
            // submissions.
            long CID = PublicFuction.CNullToInt64(Request["CID"]);
            string Incident = PublicFuction.CNullToStr(Request["Incident"]);
            // Same gate as the purchase stock-in path: SplitUnBuyRK runs first, and only a
            // positive Code continues.
            ReturnCode r = new InOutStock().SplitUnBuyRK(CID);
            if (r.Code > 0) {
                // Header and detail use the same two queries as the purchase stock-in path.
                DataTable dt = new InOutStock().QueryBuyInStockBillInfo(CID, null);
                DataTable dtDetail = new InOutStock().QueryBuyInStockDetailInfoAndFile(CID);
                // An empty header table throws at Rows[0] and becomes the -100 error.
                long ProjectId = PublicFuction.CNullToInt64(dt.Rows[0]["HouseId"]);
                string BillXML = FormatUnBuyInStockXML(dt);
                decimal TotalMoney = 0;
                // The detail formatter sums quantity × unit price per row into this total, not the
                // TotalMoney column.
                string DetailXML = FormatUnBuyInStockDetailXML(dtDetail, ProjectId, ref TotalMoney);
                // Puts that quantity × price sum into the header's placeholder.
                BillXML = BillXML.Replace("$$$$$$", PublicFuction.KeepFourDec(TotalMoney));

                string AttachXml = "";

                if (dt.Rows.Count > 0) {
                    long FileID = PublicFuction.CNullToInt64(dt.Rows[0]["FileID"]);
                    // 格式化附件XML
                    if (FileID > 0) {
                        AttachXml = FormatAttachXml(FileID, ProjectId);
                    }
                }
                string XmlData = FormatXmlData(BillXML, DetailXML, AttachXml);
                // Withdraw and void recognise this process name and update via UnBuyRKProcess.
                string result = SendBPM(XmlData, "物业ERP_资产非购置入库流程", CID, Incident, "SH_AssetInOutStockBill");
                ResponseData(result);
            }
            else {
                // A non-positive Code from the split writes its Summary as plain text.
                ResponseData(r.Summary);
            }
        }
        /// <summary>
        /// 格式化非购置入库单主信息XML
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        private string FormatUnBuyInStockXML(DataTable dt) {
            // Builds the PROC_WY_NOTPURCHSTORAGE header from the first row, with TotalMoney left
            // as a placeholder.
            StringBuilder XML = new StringBuilder();
            DataRow dr = dt.Rows[0];
            XML.Append("<PROC_WY_NOTPURCHSTORAGE>");
            XML.AppendFormat("<PurchStorageUID>{0}</PurchStorageUID>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["ID"])));
            XML.AppendFormat("<StorageNumber>{0}</StorageNumber>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["BillNo"])));
            XML.AppendFormat("<WarehouseName>{0}</WarehouseName>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["StoreHouseName"])));
            XML.AppendFormat("<StorageDate>{0}</StorageDate>", PublicFuction.CNullToDateString(dr["InOutStockDate"]));

            // StorageType is the raw BusType string; StorageTypeName is its enum constant name,
            // empty when no constant matches.
            XML.AppendFormat("<StorageType>{0}</StorageType>", PublicFuction.CNullToStr(dr["BusType"]));
            XML.AppendFormat("<StorageTypeName>{0}</StorageTypeName>", Enum.GetName(typeof(WyglClass.StoreHouseNew.Entity.Enums.BusType), PublicFuction.CNullToInt(dr["BusType"])));

            // CrossSingleNumber carries FromBillNo without escaping.
            XML.AppendFormat("<CrossSingleNumber>{0}</CrossSingleNumber>", PublicFuction.CNullToStr(dr["FromBillNo"]));

            XML.AppendFormat("<ApplicationProject>{0}</ApplicationProject>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["HouseName"])));
            // IsFixed is written as the raw IsContainFixedAsset string.
            XML.AppendFormat("<IsFixed>{0}</IsFixed>", PublicFuction.CNullToStr(dr["IsContainFixedAsset"]));
            XML.AppendFormat("<AreaProperty>{0}</AreaProperty>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["CompanyName"])));
            // HouseType 0 writes 本部, otherwise 项目.
            XML.AppendFormat("<BelongProject>{0}</BelongProject>", PublicFuction.CNullToInt(dr["HouseType"]) == 0 ? "本部" : "项目");
            XML.AppendFormat("<AbstractTitle>{0}</AbstractTitle>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["Title"])));
            XML.AppendFormat("<ProjectId>{0}</ProjectId>", PublicFuction.CNullToInt(dr["HouseId"]));
            XML.AppendFormat("<WarehouseType>{0}</WarehouseType>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["StoreHouseTypeId"])));
            XML.AppendFormat("<PropertyManagementLeader>{0}</PropertyManagementLeader>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["PropertyManagementLeader"])));
            XML.AppendFormat("<ProjectMaterial>{0}</ProjectMaterial>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["PropertyManagement"])));

            // PropertyManagementName is always written empty.
            XML.AppendFormat("<PropertyManagementName>{0}</PropertyManagementName>", "");

            // The PropertyManagement account and name fill both the DepartmentAdmin pair here and
            // the GuaranteeCaptain pair below, so the two pairs always match.
            XML.AppendFormat("<DepartmentAdminName>{0}</DepartmentAdminName>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["PropertyManagementName"])));
            XML.AppendFormat("<DepartmentAdmin>{0}</DepartmentAdmin>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["PropertyManagement"])));
            XML.AppendFormat("<GuaranteeCaptain>{0}</GuaranteeCaptain>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["PropertyManagement"])));
            XML.AppendFormat("<GuaranteeCaptainName>{0}</GuaranteeCaptainName>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["PropertyManagementName"])));
            XML.AppendFormat("<PropertyServiceAdmin>{0}</PropertyServiceAdmin>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["PropertyCenterManagerAccount"])));
            XML.AppendFormat("<PropertyServiceAdminName>{0}</PropertyServiceAdminName>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["PropertyCenterManager"])));
            // GuaranteeCaptainLeader repeats PropertyManagementLeader, which also fills
            // PropertyManagementLeader above.
            XML.AppendFormat("<GuaranteeCaptainLeader>{0}</GuaranteeCaptainLeader>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["PropertyManagementLeader"])));
            XML.AppendFormat("<GuaranteeCaptainLeaderName>{0}</GuaranteeCaptainLeaderName>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["PropertyManagementLeaderName"])));

            // Placeholder for the quantity × price total; the UNIQUEIDENTITY after it joins BillNo
            // and HouseId.
            XML.AppendFormat("<TotalMoney>{0}</TotalMoney>", "$$$$$$");
            //唯一标识
            XML.AppendFormat("<UNIQUEIDENTITY>{0}</UNIQUEIDENTITY>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["BillNo"]) + PublicFuction.CNullToStr(dr["HouseId"])));
            XML.Append("</PROC_WY_NOTPURCHSTORAGE>");
            return XML.ToString();
        }
        /// <summary>
        /// 格式化非购置入库单从表XML
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        private string FormatUnBuyInStockDetailXML(DataTable dt, long ProjectId, ref decimal TotalMoney) {
            // Writes one PROC_WY_NOTPURCHSTORAGE_DT element per row, numbered from 1, and adds
            // quantity × unit price to the caller's total. Like the purchase stock-in detail, it
            // depends on the aliases 单位, 数量 and 单价 being present.
            StringBuilder XML = new StringBuilder();
            int rowno = 0;
            string prefix = "https://" + Request.Url.Authority + "/OfficeManagement/SystemManager/system/imgshow.aspx?ProjectId=" + ProjectId + "&fileid=";
            prefix = SecurityElement.Escape(prefix);
            foreach (DataRow dr in dt.Rows) {
                rowno++;
                XML.Append("<PROC_WY_NOTPURCHSTORAGE_DT>");
                XML.AppendFormat("<ROWNO>{0}</ROWNO>", rowno);

                XML.AppendFormat("<DetailID>{0}</DetailID>", PublicFuction.CNullToStr(dr["ID"]));
                XML.AppendFormat("<AssetClassCode>{0}</AssetClassCode>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["MaterialCode"])));
                XML.AppendFormat("<AssetName>{0}</AssetName>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["MaterialName"])));
                XML.AppendFormat("<Brand>{0}</Brand>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["Brand"])));
                XML.AppendFormat("<Rules>{0}</Rules>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["Spec"])));
                XML.AppendFormat("<ModelName>{0}</ModelName>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["Model"])));
                XML.AppendFormat("<AssetClassName>{0}</AssetClassName>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["AssetClassName"])));
                XML.AppendFormat("<AssetNumber>{0}</AssetNumber>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["AssetCode"])));
                XML.AppendFormat("<FinancialNCNumber>{0}</FinancialNCNumber>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["NCCode"])));
                // The purchase unit name comes from the 单位 alias.
                XML.AppendFormat("<Unit>{0}</Unit>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["单位"])));
                // Quantity and unit price are formatted by KeepFourDec here; the running total
                // below multiplies the unformatted values.
                XML.AppendFormat("<Amount>{0}</Amount>", SecurityElement.Escape(PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["数量"]))));
                XML.AppendFormat("<UnitPrice>{0}</UnitPrice>", SecurityElement.Escape(PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["单价"]))));
                XML.AppendFormat("<MinUnit>{0}</MinUnit>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["MinUnitName"])));
                // MinUnitPrice is StockPrice formatted by KeepFourDec.
                XML.AppendFormat("<MinUnitPrice>{0}</MinUnitPrice>", PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["StockPrice"])));

                // UnitScale and SumMoney use the "F" format, which takes the current culture's
                // default decimal count; e.g. 7.5 becomes 7.50 where that default is two.
                XML.AppendFormat("<UnitScale>{0}</UnitScale>", string.Format("{0:F}", PublicFuction.CNullToDec(dr["UnitConvertRate"])));
                XML.AppendFormat("<SumMoney>{0}</SumMoney>", string.Format("{0:F}", PublicFuction.CNullToDec(dr["TotalMoney"])));
                XML.AppendFormat("<Invoice>{0}</Invoice>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["Invoice"])));
                // Dates formatting as 1900-01-01 are written empty, others as yyyy-MM-dd; a DBNull
                // Warranty throws.
                string warrantyDate = Convert.ToDateTime(dr["Warranty"]).ToString("yyyy-MM-dd"); if (warrantyDate == "1900-01-01")
                    warrantyDate = "";
                XML.AppendFormat("<WarrantyDate>{0}</WarrantyDate>", warrantyDate);
                // WarrantyPeriod follows the same 1900-01-01 blanking rule.
                string warrantyPeriod = Convert.ToDateTime(dr["WarrantyPeriod"]).ToString("yyyy-MM-dd");
                if (warrantyPeriod == "1900-01-01")
                    warrantyPeriod = "";
                XML.AppendFormat("<WarrantyPeriod>{0}</WarrantyPeriod>", warrantyPeriod);
                // ProductionDate follows the same blanking rule.
                string productionDate = Convert.ToDateTime(dr["ProductionDate"]).ToString("yyyy-MM-dd"); if (productionDate == "1900-01-01")
                    productionDate = "";
                XML.AppendFormat("<ProductionDate>{0}</ProductionDate>", productionDate);
                // PicFileID completes the link unless FID is empty.
                string url = prefix + PublicFuction.CNullToStr(dr["PicFileID"]);
                if (PublicFuction.CNullToStr(dr["FID"]) == "") {
                    url = "";
                }
                XML.AppendFormat("<Picture>{0}</Picture>", url);
                XML.AppendFormat("<Memo>{0}</Memo>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["Remark"])));
                // MinUnitAmount also uses the "F" format.
                XML.AppendFormat("<MinUnitAmount>{0}</MinUnitAmount>", string.Format("{0:F}", PublicFuction.CNullToDec(dr["MinUnitAmount"])));
                XML.Append(" </PROC_WY_NOTPURCHSTORAGE_DT>");
                // Total is quantity × unit price from 数量 and 单价, not the TotalMoney column that
                // fills SumMoney above. Example: 3 × 2.5 adds 7.5.
                TotalMoney += PublicFuction.CNullToDec(dr["数量"]) * PublicFuction.CNullToDec(dr["单价"]);
            }
            return XML.ToString();
        }
        #endregion
        #region 报废处置单
        /// <summary>
        /// 提交BPM
        /// </summary>
        protected void SendBFCLBillBPM() {
            // Disposal bills read CID and Incident from the request like the other submissions.
            long CID = PublicFuction.CNullToInt64(Request["CID"]);
            string Incident = PublicFuction.CNullToStr(Request["Incident"]);
            // Header and detail use the same queries as the scrap bill.
            DataTable dt = new InOutStock().QueryBuyInStockBillInfo(CID, null);
            DataTable dtDetail = new InOutStock().QueryInoutStockDetail(CID, null);
            // An empty header table throws at Rows[0] and becomes the -100 error.
            long ProjectId = PublicFuction.CNullToInt64(dt.Rows[0]["HouseId"]);
            string BillXML = FormatBFCLBillXML(dt);
            decimal TotalMoney = new decimal(0);
            // The detail formatter adds each row's raw TotalMoney to this total.
            string DetailXML = FormatBFCLBillDetailXML(dtDetail, ProjectId, ref TotalMoney);
            // Fills the disposal header's placeholder with the formatted sum.
            BillXML = BillXML.Replace("$$$$$$", PublicFuction.KeepFourDec(TotalMoney));

            string AttachXml = "";

            if (dt.Rows.Count > 0) {
                long FileID = PublicFuction.CNullToInt64(dt.Rows[0]["FileID"]);
                // 格式化附件XML
                if (FileID > 0) {
                    AttachXml = FormatAttachXml(FileID, ProjectId);
                }
            }
            string XmlData = FormatXmlData(BillXML, DetailXML, AttachXml);
            // Withdraw and void match this process name and update through BFCLBillCheck.
            string result = SendBPM(XmlData, "物业ERP_资产报废处置审批流程", CID, Incident, "SH_AssetInOutStockBill");
            ResponseData(result);
        }
        /// <summary>
        /// 格式化报废处置单主信息XML
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        private string FormatBFCLBillXML(DataTable dt) {
            // Builds the PROC_WY_PURCHSCRPROCESS header from the first row. Several role tags
            // repeat the same columns under different names.
            StringBuilder XML = new StringBuilder();
            DataRow dr = dt.Rows[0];
            XML.Append("<PROC_WY_PURCHSCRPROCESS>");
            // PurchScrappedUID and ScrappedNumber below both carry BillNo.
            XML.AppendFormat("<PurchScrappedUID>{0}</PurchScrappedUID>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["BillNo"])));
            XML.AppendFormat("<ScrappedNumber>{0}</ScrappedNumber>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["BillNo"])));
            // AssetBelong 0 writes 物业, otherwise 地产.
            XML.AppendFormat("<AssetOwnership>{0}</AssetOwnership>", PublicFuction.CNullToInt(dr["AssetBelong"]) == 0 ? "物业" : "地产");
            XML.AppendFormat("<ScrappedDate>{0}</ScrappedDate>", PublicFuction.CNullToDateString(dr["InOutStockDate"]));
            XML.AppendFormat("<WarehouseName>{0}</WarehouseName>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["StoreHouseName"])));
            XML.AppendFormat("<AreaProperty>{0}</AreaProperty>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["CompanyName"])));
            XML.AppendFormat("<IsFixed>{0}</IsFixed>", PublicFuction.CNullToInt(dr["IsContainFixedAsset"]));
            XML.AppendFormat("<ApplicationProject>{0}</ApplicationProject>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["HouseName"])));
            // ProfessionalUserName is always written empty.
            XML.AppendFormat("<ProfessionalUserName>{0}</ProfessionalUserName>", "");
            XML.AppendFormat("<BelongProject>{0}</BelongProject>", PublicFuction.CNullToInt(dr["HouseType"]) == 0 ? "本部" : "项目");
            //采购询价人/报废申请人
            XML.AppendFormat("<PurchasingInquiryPerson>{0}</PurchasingInquiryPerson>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["BuyerAccount"])));
            XML.AppendFormat("<FinancialAssetAccount>{0}</FinancialAssetAccount>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["FinancialAccount"])));
            XML.AppendFormat("<ProjectId>{0}</ProjectId>", PublicFuction.CNullToInt(dr["HouseId"]));
            // TechAccount fills RegionCompanyCapitalLeader here and later RegionCompanyLeader and
            // DQGSFGLD.
            XML.AppendFormat("<RegionCompanyCapitalLeader>{0}</RegionCompanyCapitalLeader>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["TechAccount"])));
            XML.AppendFormat("<CEOOfficeAssetAdmin>{0}</CEOOfficeAssetAdmin>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["ChiefAssetManagerAccount"])));
            XML.AppendFormat("<AbstractTitle>{0}</AbstractTitle>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["Title"])));
            // FromBillNo fills ScrapNumber here and ScrappedAPPLYNumber further down.
            XML.AppendFormat("<ScrapNumber>{0}</ScrapNumber>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["FromBillNo"])));
            // PropertyManagement fills ProjectMaterial, PropertyManagement, PropertyLeader and
            // WYJTFGLD.
            XML.AppendFormat("<ProjectMaterial>{0}</ProjectMaterial>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["PropertyManagement"])));
            XML.AppendFormat("<PropertyManagement>{0}</PropertyManagement>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["PropertyManagement"])));
            XML.AppendFormat("<PropertyManagementLeader>{0}</PropertyManagementLeader>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["PropertyManagementLeader"])));
            XML.AppendFormat("<WarehouseType>{0}</WarehouseType>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["StoreHouseTypeId"])));
            XML.AppendFormat("<FinancialAssetAccountName>{0}</FinancialAssetAccountName>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["FinancialName"])));
            XML.AppendFormat("<PropertyLeader>{0}</PropertyLeader>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["PropertyManagement"])));
            XML.AppendFormat("<PropertyLeaderName>{0}</PropertyLeaderName>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["PropertyManagementName"])));
            XML.AppendFormat("<RegionCompanyLeader>{0}</RegionCompanyLeader>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["TechAccount"])));
            XML.AppendFormat("<RegionCompanyLeaderName>{0}</RegionCompanyLeaderName>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["TechName"])));
            XML.AppendFormat("<RegionWYCompanyLeader>{0}</RegionWYCompanyLeader>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["PropertyManagementLeader"])));
            XML.AppendFormat("<RegionWYCompanyLeaderName>{0}</RegionWYCompanyLeaderName>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["PropertyManagementLeaderName"])));

            // Writes 是 only for the exact string "1"; IsFinancialAsset below applies the same test
            // to the same column.
            XML.AppendFormat("<IsFinancialAccountAsset>{0}</IsFinancialAccountAsset>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["IsContainFinancialAccountAsset"]) == "1" ? "是" : "否"));

            // WYJTFGLD and its name repeat the PropertyManagement pair, and DQGSFGLD below repeats
            // the Tech pair.
            XML.AppendFormat("<WYJTFGLD>{0}</WYJTFGLD>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["PropertyManagement"])));
            XML.AppendFormat("<WYJTFGLDName>{0}</WYJTFGLDName>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["PropertyManagementName"])));
            XML.AppendFormat("<DQGSFGLD>{0}</DQGSFGLD>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["TechAccount"])));
            XML.AppendFormat("<DQGSFGLDName>{0}</DQGSFGLDName>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["TechName"])));
            //资产管理员改为部门负责人取值
            XML.AppendFormat("<BMFZR>{0}</BMFZR>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["ChiefAssetManagerAccount"])));
            // BMFZR above and this name take the chief asset manager columns.
            XML.AppendFormat("<BMFZRName>{0}</BMFZRName>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["ChiefAssetManager"])));

            // WXFWZXFZR takes the property center manager; DCWYWBXFGLD below repeats
            // PropertyManagementLeader.
            XML.AppendFormat("<WXFWZXFZR>{0}</WXFWZXFZR>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["PropertyCenterManagerAccount"])));
            XML.AppendFormat("<WXFWZXFZRName>{0}</WXFWZXFZRName>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["PropertyCenterManager"])));
            XML.AppendFormat("<DCWYWBXFGLD>{0}</DCWYWBXFGLD>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["PropertyManagementLeader"])));
            XML.AppendFormat("<DCWYWBXFGLDName>{0}</DCWYWBXFGLDName>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["PropertyManagementLeaderName"])));
            XML.AppendFormat("<PurchasingInquiryPersonName>{0}</PurchasingInquiryPersonName>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["BuyerName"])));
            XML.AppendFormat("<ScrappedAPPLYNumber>{0}</ScrappedAPPLYNumber>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["FromBillNo"])));
            XML.AppendFormat("<IsFinancialAsset>{0}</IsFinancialAsset>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["IsContainFinancialAccountAsset"]) == "1" ? "是" : "否"));

            // Placeholder for the detail sum; the UNIQUEIDENTITY after it joins BillNo and
            // HouseId.
            XML.AppendFormat("<TotalMoney>{0}</TotalMoney>", "$$$$$$");
            //唯一标识
            XML.AppendFormat("<UNIQUEIDENTITY>{0}</UNIQUEIDENTITY>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["BillNo"]) + PublicFuction.CNullToStr(dr["HouseId"])));
            XML.Append("</PROC_WY_PURCHSCRPROCESS>");
            return XML.ToString();
        }
        /// <summary>
        /// 格式化报废处置单从表XML
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        private string FormatBFCLBillDetailXML(DataTable dt, long ProjectId, ref decimal TotalMoney) {
            // Writes one PROC_WY_PURCHSCRPROCESS_DT element per row, numbered from 1, and adds
            // each row's raw TotalMoney to the caller's total.
            StringBuilder XML = new StringBuilder();
            int rowno = 0;
            string prefix = "https://" + Request.Url.Authority + "/OfficeManagement/SystemManager/system/imgshow.aspx?ProjectId=" + ProjectId + "&fileid=";
            prefix = SecurityElement.Escape(prefix);
            foreach (DataRow dr in dt.Rows) {
                rowno++;
                XML.Append("<PROC_WY_PURCHSCRPROCESS_DT>");
                XML.AppendFormat("<ROWNO>{0}</ROWNO>", rowno);

                XML.AppendFormat("<DetailID>{0}</DetailID>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["ID"])));
                XML.AppendFormat("<AssetName>{0}</AssetName>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["MaterialName"])));
                XML.AppendFormat("<Brand>{0}</Brand>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["Brand"])));
                XML.AppendFormat("<Rules>{0}</Rules>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["Spec"])));
                XML.AppendFormat("<ModelName>{0}</ModelName>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["Model"])));
                XML.AppendFormat("<AssetClassName>{0}</AssetClassName>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["AssetClassName"])));
                XML.AppendFormat("<MinUnit>{0}</MinUnit>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["MinUnitName"])));
                // MinUnitPrice, ScrappedAmount and SumMoney are formatted by KeepFourDec and
                // escaped.
                XML.AppendFormat("<MinUnitPrice>{0}</MinUnitPrice>", SecurityElement.Escape(PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["StockPrice"]))));
                XML.AppendFormat("<ScrappedAmount>{0}</ScrappedAmount>", SecurityElement.Escape(PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["MinUnitAmount"]))));
                XML.AppendFormat("<SumMoney>{0}</SumMoney>", SecurityElement.Escape(PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["TotalMoney"]))));

                XML.AppendFormat("<AssetNumber>{0}</AssetNumber>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["AssetCode"])));
                XML.AppendFormat("<FinancialNCNumber>{0}</FinancialNCNumber>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["NCCode"])));

                // Unit, Amount and UnitPrice repeat MinUnitName, MinUnitAmount and StockPrice as
                // raw column text without KeepFourDec, so the same figures can appear in two
                // formats within one row.
                XML.AppendFormat("<Unit>{0}</Unit>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["MinUnitName"])));
                XML.AppendFormat("<Amount>{0}</Amount>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["MinUnitAmount"])));
                XML.AppendFormat("<UnitPrice>{0}</UnitPrice>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["StockPrice"])));
                // StorageDate converts RKDate without blanking; DBNull throws.
                XML.AppendFormat("<StorageDate>{0}</StorageDate>", Convert.ToDateTime(dr["RKDate"]).ToString("yyyy-MM-dd"));
                XML.AppendFormat("<MakeYears>{0}</MakeYears>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["UseTime"])));
                XML.AppendFormat("<UsedYears>{0}</UsedYears>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["HasUseTime"])));
                // ProductionDate and the warranty date below are blanked when they format as
                // 1900-01-01.
                string productDate = Convert.ToDateTime(dr["ProductionDate"]).ToString("yyyy-MM-dd");
                if (productDate == "1900-01-01")
                    productDate = "";
                XML.AppendFormat("<ProductionDate>{0}</ProductionDate>", productDate);
                string warrantyDate = Convert.ToDateTime(dr["Warranty"]).ToString("yyyy-MM-dd");
                if (warrantyDate == "1900-01-01")
                    warrantyDate = "";
                XML.AppendFormat("<WarrantyDate>{0}</WarrantyDate>", warrantyDate);
                XML.AppendFormat("<Invoice>{0}</Invoice>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["Invoice"])));
                XML.AppendFormat("<ScrappedReason>{0}</ScrappedReason>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["BFReason"])));
                XML.AppendFormat("<Memo>{0}</Memo>", SecurityElement.Escape(PublicFuction.CNullToStr(dr["Remark"])));
                // HandleType carries HandleTypeName as raw text.
                XML.AppendFormat("<HandleType>{0}</HandleType>", PublicFuction.CNullToStr(dr["HandleTypeName"]));
                // HandleMony is formatted by KeepFourDec and escaped.
                XML.AppendFormat("<HandleMony>{0}</HandleMony>", SecurityElement.Escape(PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["HandleMony"]))));
                // Picture is written empty for every disposal row.
                XML.AppendFormat("<Picture>{0}</Picture>", "");

                XML.Append("</PROC_WY_PURCHSCRPROCESS_DT>");
                // Sums the unformatted TotalMoney column for the header.
                TotalMoney += PublicFuction.CNullToDec(dr["TotalMoney"]);
            }
            return XML.ToString();
        }
        #endregion
        #region BPM
        #region XML
        /// <summary>
        /// 格式化XML数据
        /// </summary>
        /// <param name="BillXml"></param>
        /// <param name="DetailXml"></param>
        /// <param name="AttachXml"></param>
        /// <returns></returns>
        public string FormatXmlData(string BillXml, string DetailXml, string AttachXml) {
            // Wraps the three fragments in an XML declaration and a NewDataSet root in header,
            // detail, attachment order; an empty fragment adds nothing. The pieces are joined as
            // plain text, so each must already be well-formed, with values escaped by its
            // formatter.
            StringBuilder XML = new StringBuilder();
            // The declaration names utf-8, but the result is a .NET string, and whatever encodes
            // it for transport decides the actual bytes.
            XML.Append("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
            XML.Append("<NewDataSet>");
            XML.Append(BillXml);
            XML.Append(DetailXml);
            XML.Append(AttachXml);
            XML.Append("</NewDataSet>");
            return XML.ToString();
        }
        /// <summary>
        /// 格式化附件XML
        /// </summary>
        /// <param name="FileId"></param>
        /// <param name="ProjectId"></param>
        /// <returns></returns>
        public string FormatAttachXml(long FileId, long ProjectId) {
            // Produces one WF_attachment element per file row returned for FileId. Each element
            // has the escaped file name, the extension taken from the stored URL and a download
            // link carrying the encrypted row ID and ProjectId.
            StringBuilder XML = new StringBuilder();
            // All rows returned for the one FileId become attachments; no rows yields an empty
            // string.
            DataTable dtFile = new SystemFile().QueryFile(FileId);
            // Escaping the template turns & into &amp; but leaves the {0} and {1} placeholders
            // intact, so string.Format below can still fill them.
            string prefix = "https://" + Request.Url.Authority + "/OfficeManagement/SystemManager/system/downLoad.aspx?ID={0}&ProjectId={1}";
            prefix = SecurityElement.Escape(prefix);
            foreach (DataRow dr in dtFile.Rows) {
                string url = PublicFuction.CNullToStr(dr["URL"]);
                // Path.GetExtension keeps the leading dot, e.g. a URL ending in report.pdf gives
                // .pdf; a URL with no extension gives an empty string.
                string fileExtension = Path.GetExtension(url);
                // The file row's ID is encrypted before it goes into the link's ID parameter.
                string fileId = PublicFuction.Encrypt(dr["ID"].ToString());
                XML.Append("<WF_attachment>");
                XML.Append("<Filename>" + SecurityElement.Escape(PublicFuction.CNullToStr(dr["FileName"])) + "</Filename>");
                XML.Append("<Filetype>" + fileExtension + "</Filetype>");
                // Fills {0} with the encrypted ID and {1} with ProjectId.
                XML.Append("<Fileurl>" + string.Format(prefix, fileId, ProjectId) + "</Fileurl>");
                XML.Append("</WF_attachment>");
            }
            return XML.ToString();
        }

        #endregion
        /// <summary>
        /// Submits the form to the workflow service. When the reply's resultCode is 1, it stores
        /// the returned form ID and URL on the bill row through UpdateIncident. Returns the JSON
        /// text extracted from the SOAP reply, or the raw reply when parsing or the follow-up
        /// update throws.
        /// </summary>
        public string SendBPM(string XmlData, string ProcessName, long BillID, string Incident, string TableName) {
            // The value read by getParamValue is passed as the first argument to
            // WebServiceSoap.SoapWebService; withdraw and void read it the same way.
            string BpmWebServiceTel = new SystemParamValue().getParamValue("305001", "1");
            Hashtable ht = new Hashtable();
            ht.Add("token", "BPM_TOKEN_PLACEHOLDER");
            // Sends the request's account only when ProcessRequest kept it; otherwise
            // SystemUsers.Account.
            ht.Add("userAccount", string.IsNullOrEmpty(userAccount) ? SystemUsers.Account : userAccount);
            // processName selects the remote workflow; it is the same string withdraw and void
            // later match.
            ht.Add("processName", ProcessName);
            //没有流程ID走提交，有流程ID走重新提交
            if (Incident != "0") {
                // formID is added only for a resubmission. Incident "0" marks a first submission,
                // and any other string, including an empty one, is treated as an existing form ID.
                ht.Add("formID", Incident);
            }
            // The full XML document from FormatXmlData goes in the xmlData entry.
            ht.Add("xmlData", XmlData);
            //正式发送BPM
            string url = "";
            // A first submission calls SubmitProcess; every other Incident value calls
            // ReSubmitProcess with the formID added above.
            if (Incident == "0") {
                url = WebServiceSoap.SoapWebService(BpmWebServiceTel, "SubmitProcess", ht);
            }
            else {
                url = WebServiceSoap.SoapWebService(BpmWebServiceTel, "ReSubmitProcess", ht);
            }
            try {
                // The SOAP reply is parsed as XML. With XmlResolver set to null, no external DTDs
                // or entities are fetched during parsing.
                XmlDocument xdoc = new XmlDocument();
                xdoc.XmlResolver = null;
                xdoc.LoadXml(url);
                // InnerText concatenates all text nodes of the reply, which this code then treats
                // as the JSON payload.
                string result = xdoc.InnerText;
                // Expects JSON with resultCode and a data object holding formID and url. A null
                // result or missing data throws below and is caught.
                Root<Data> Result = JsonConvert.DeserializeObject<Root<Data>>(result);
                // Only resultCode 1 updates the bill; other codes return the JSON text unchanged,
                // and the client must read the code itself.
                if (Result.resultCode == 1) {
                    // WyglConn is evaluated again here. The update therefore goes to the project
                    // database whenever one resolves for ProID, including bill types whose data
                    // was loaded with a null connection.
                    UpdateIncident(TableName, BillID, Result.data.formID, Incident, Result.data.url, WyglConn);
                }
                // Returns the JSON text, not the parsed object.
                return result;
            }
            catch (Exception ex) {
                // Any parse or update failure returns the raw SOAP reply, and the exception is not
                // reported further.
                return url;
            }
        }
        /// <summary>
        /// 撤回BPM
        /// </summary>
        public void BPMGetBack() {
            // CID is read and passed through, but the withdraw overload does not use it to update
            // anything.
            long CID = PublicFuction.CNullToInt64(Request["CID"]);
            string Incident = PublicFuction.CNullToStr(Request["Incident"]);
            // ProcessName arrives encrypted. It is decrypted, converted to a string and
            // URL-decoded, and it must equal one of the process name strings used by the Send…
            // methods for a local status update to run.
            string ProcessName = System.Web.HttpUtility.UrlDecode(PublicFuction.CNullToStr(PublicFuction.Decrypt(Request["ProcessName"])));
            string result = BPMGetBack(Incident, ProcessName, CID);
            ResponseData(result);
        }
        /// <summary>
        /// Asks the workflow service to withdraw form Incident via WithdrawUpdate. On resultCode 1,
        /// it marks the local bill cancelled using the data class that matches ProcessName. Returns
        /// the JSON text, or the raw reply on any exception.
        /// </summary>
        public string BPMGetBack(string Incident, string ProcessName, long BillID) {
            string BpmWebServiceTel = new SystemParamValue().getParamValue("305001", "1");
            Hashtable ht = new Hashtable();
            ht.Add("token", "BPM_TOKEN_PLACEHOLDER");
            ht.Add("userAccount", string.IsNullOrEmpty(userAccount) ? SystemUsers.Account : userAccount);
            ht.Add("processName", ProcessName);
            // formID is always sent, whatever the Incident value.
            ht.Add("formID", Incident);
            // Same endpoint lookup and parameter set as SendBPM, but calls WithdrawUpdate with no
            // xmlData.
            string url = WebServiceSoap.SoapWebService(BpmWebServiceTel, "WithdrawUpdate", ht);
            try {
                XmlDocument xdoc = new XmlDocument();
                xdoc.XmlResolver = null;
                xdoc.LoadXml(url);
                string result = xdoc.InnerText;
                // Only resultCode is read here, so the payload is deserialized with a string data
                // type.
                Root<string> r = JsonConvert.DeserializeObject<Root<string>>(result);
                if (r.resultCode == 1) {
                    // Each process name maps to its data class and the Cancel status for that bill
                    // type, keyed by the Incident form ID rather than the bill ID. The stock-bill
                    // cases pass a comma-separated list of business type codes to OutBillCheck. A
                    // name matching no case leaves local data untouched but still returns the
                    // service result.
                    switch (ProcessName) {
                        case "物业ERP_资产购置流程":
                            new ApplyBuyBillProcess().UpdateCheckStatus((int)WyglClass.StoreHouseNew.Entity.Enums.BuyBillProcess_CheckStatus.Cancel, "", Incident);
                            break;
                        case "物业ERP_资产购置入库审批流程":
                            new BuyInStockProcess().UpdateCheckStatus((int)WyglClass.StoreHouseNew.Entity.Enums.BuyInStockProcess_CheckStatus.Cancel, "", Incident);
                            break;
                        case "物业ERP_内部资产调拨审批流程":
                            new InOutStock().OutBillCheck((int)WyglClass.StoreHouseNew.Entity.Enums.InOutStockBillNew_Status.Cancel, Incident, "9301,9302");
                            break;
                        case "物业ERP_资产报废审批流程":
                            new InOutStock().OutBillCheck((int)WyglClass.StoreHouseNew.Entity.Enums.InOutStockBillNew_Status.Cancel, Incident, "9401");
                            break;
                        case "物业ERP_资产领用申请审批流程":
                            // Only the requisition case passes WyglConn, matching SendOutStockBPM,
                            // which also reads those bills through it.
                            new InOutStock().OutBillCheck((int)WyglClass.StoreHouseNew.Entity.Enums.InOutStockBillNew_Status.Cancel, Incident, "9201,9202,9203,9204,9205,9206,9207,9208,9209,9210,9211", WyglConn);
                            break;
                        case "物业ERP_资产非购置入库流程":
                            new UnBuyRKProcess().UpdateCheckStatus((int)WyglClass.StoreHouseNew.Entity.Enums.UnBuyRKProcess_CheckStatus.Cancel, "", Incident);
                            break;
                        case "物业ERP_资产报废处置审批流程":
                            new InOutStock().BFCLBillCheck((int)WyglClass.StoreHouseNew.Entity.Enums.InOutStockBillNew_Status.Cancel, Incident);
                            break;
                    }
                }
                // Returns the service's JSON text whether or not a local update ran.
                return result;
            }
            catch (Exception ex) {
                // A malformed reply or an exception in the local update returns the raw SOAP
                // reply.
                return url;
            }
        }
        /// <summary>
        /// 作废BPM
        /// </summary>
        public void BPMGiveUp() {
            // CID is read and passed through, but the void overload does not use it.
            long CID = PublicFuction.CNullToInt64(Request["CID"]);
            string Incident = PublicFuction.CNullToStr(Request["Incident"]);
            // Same decrypt-then-URL-decode step as BPMGetBack; the result must match a Send…
            // process name exactly.
            string ProcessName = System.Web.HttpUtility.UrlDecode(PublicFuction.CNullToStr(PublicFuction.Decrypt(Request["ProcessName"])));
            string result = BPMGiveUp(Incident, ProcessName, CID);
            ResponseData(result);
        }
        /// <summary>
        /// Same flow as the withdraw overload but calls ActiveDel, and on resultCode 1 sets each
        /// bill type's Deny status instead of Cancel.
        /// </summary>
        public string BPMGiveUp(string Incident, string ProcessName, long BillID) {
            string BpmWebServiceTel = new SystemParamValue().getParamValue("305001", "1");
            Hashtable ht = new Hashtable();
            ht.Add("token", "BPM_TOKEN_PLACEHOLDER");
            ht.Add("userAccount", string.IsNullOrEmpty(userAccount) ? SystemUsers.Account : userAccount);
            ht.Add("processName", ProcessName);
            ht.Add("formID", Incident);
            // ActiveDel receives the same token, account, process name and form ID as
            // WithdrawUpdate.
            string url = WebServiceSoap.SoapWebService(BpmWebServiceTel, "ActiveDel", ht);
            try {
                XmlDocument xdoc = new XmlDocument();
                xdoc.XmlResolver = null;
                xdoc.LoadXml(url);
                string result = xdoc.InnerText;
                Root<string> r = JsonConvert.DeserializeObject<Root<string>>(result);
                // Local status changes only when the service reports resultCode 1.
                if (r.resultCode == 1) {
                    // Mapping mirrors BPMGetBack case for case, with Deny values in place of
                    // Cancel.
                    switch (ProcessName) {
                        case "物业ERP_资产购置流程":
                            new ApplyBuyBillProcess().UpdateCheckStatus((int)WyglClass.StoreHouseNew.Entity.Enums.BuyBillProcess_CheckStatus.Deny, "", Incident);
                            break;
                        case "物业ERP_资产购置入库审批流程":
                            new BuyInStockProcess().UpdateCheckStatus((int)WyglClass.StoreHouseNew.Entity.Enums.BuyInStockProcess_CheckStatus.Deny, "", Incident);
                            break;
                        case "物业ERP_内部资产调拨审批流程":
                            new InOutStock().OutBillCheck((int)WyglClass.StoreHouseNew.Entity.Enums.InOutStockBillNew_Status.Deny, Incident, "9301,9302");
                            break;
                        case "物业ERP_资产报废审批流程":
                            new InOutStock().OutBillCheck((int)WyglClass.StoreHouseNew.Entity.Enums.InOutStockBillNew_Status.Deny, Incident, "9401");
                            break;
                        case "物业ERP_资产领用申请审批流程":
                            // The requisition case again passes WyglConn so the status change
                            // reaches the same database the bill was read from.
                            ReturnCode r1 = new InOutStock().OutBillCheck((int)WyglClass.StoreHouseNew.Entity.Enums.InOutStockBillNew_Status.Deny, Incident, "9201,9202,9203,9204,9205,9206,9207,9208,9209,9210,9211", WyglConn);
                            break;
                        case "物业ERP_资产非购置入库流程":
                            new UnBuyRKProcess().UpdateCheckStatus((int)WyglClass.StoreHouseNew.Entity.Enums.UnBuyRKProcess_CheckStatus.Deny, "", Incident);
                            break;
                        case "物业ERP_资产报废处置审批流程":
                            new InOutStock().BFCLBillCheck((int)WyglClass.StoreHouseNew.Entity.Enums.InOutStockBillNew_Status.Deny, Incident);
                            break;
                    }
                }
                // Returns the service's JSON text to the caller.
                return result;
            }
            catch (Exception ex) {
                // Parse or update failures return the raw reply.
                return url;
            }
        }
        /// <summary>
        /// 根据BPM操作结果更新表单状态
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="BillID"></param>
        /// <param name="Incident"></param>
        /// <param name="RqIncident"></param>
        /// <param name="URL"></param>
        public void UpdateIncident(string tableName, long BillID, string Incident, string RqIncident, string URL,SqlConnection WyglConn) {
            // Records the service's form ID and URL on the bill row and sets CheckStatus to 2 for
            // both first submissions and resubmissions.
            string sql = "";
            // RqIncident is the Incident sent with the request. "0" marks a first submission,
            // which also stamps SubmitDate. A resubmission updates UpdateDate only and keeps the
            // original submit time.
            if (RqIncident == "0") {
                // tableName is concatenated into the SQL text, so it must be a fixed table name.
                // In this handler it only ever arrives from SendBPM, whose callers pass
                // SH_AssetBuyBill or SH_AssetInOutStockBill.
                sql = "update " + tableName + " set BPMIncident=@Incident,CheckStatus=2,BPMURL=@BPMURL,UpdateDate=GETDATE(),SubmitDate=GETDATE() where ID=@CID";
            }
            else {
                sql = "update " + tableName + " set BPMIncident=@Incident,CheckStatus=2,BPMURL=@BPMURL,UpdateDate=GETDATE() where ID=@CID";
            }
            ParameterList paramList = new ParameterList();
            // The new form ID, URL and bill ID are bound as parameters; only the table name is
            // part of the SQL text.
            paramList.addParameter("@Incident", SqlDbType.VarChar, 50, Incident);
            paramList.addParameter("@BPMURL", SqlDbType.VarChar, 500, URL);
            paramList.addParameter("@CID", SqlDbType.BigInt, 64, BillID);
            // A non-null connection runs the update on that project database; null uses the
            // default DataSource connection.
            if (WyglConn != null) {
                DataSource.Execute(WyglConn, sql, paramList);
            }
            else {
                DataSource.Execute(sql, paramList);
            }
        }
        #endregion BPM

        #region 公告方法
        /// <summary>
        /// 提示到页面前端
        /// </summary>
        /// <param name="data">要提示的信息</param>
        private void ResponseData(string data) {
            // Writes to the current context's response, the same one ProcessRequest received.
            HttpContext context = HttpContext.Current;
            // Clear discards anything already buffered, so the client receives only this text. No
            // content type is set here.
            context.Response.Clear();
            context.Response.Write(data);
        }
        /// <summary>
        /// 是否可重用
        /// </summary>
        public bool IsReusable {
            // False makes ASP.NET create a new handler for each request. This class needs that,
            // because ProID, userAccount and the captured Request field are per-request instance
            // state.
            get {
                return false;
            }
        }
        #endregion 公告方法
    }
}
