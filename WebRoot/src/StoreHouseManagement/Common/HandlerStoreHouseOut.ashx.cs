/*
 * Saves a stock-out or return bill posted from the web, either as an HTTP handler that answers
 * with JSON or through Save, which returns an escaped string. Both paths read the same request
 * fields and check the draw user's ID against the typed name through StoreHouseBill. They then
 * generate a fresh bill number for the warehouse and pass everything to addDrawOut. The request
 * and response are captured in fields when the instance is built, so an instance serves only the
 * request that is current at that moment. The two paths differ in how the customer and service
 * model and the bill details arrive.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.SessionState;
using System.Web.Script.Serialization;
using WyglClass.StoreHouse;
using BelleRia.Base;
using WyglClass.StoreHouse.Model;

namespace WebRoot.StoreHouseManagement.Common
{
    /// <summary>
    /// 保存出库/退库单基本信息
    /// </summary>
    public class SaveOutStoreHouseBill : IHttpHandler, IRequiresSessionState
    {
        /// <summary>
        /// These initializers read HttpContext.Current when the object is constructed, not the
        /// context later passed to ProcessRequest, so Save can only be called while a request is
        /// live.
        /// </summary>
        private HttpRequest Request = HttpContext.Current.Request;
        private HttpResponse Response = HttpContext.Current.Response;

        public void ProcessRequest(HttpContext context)
        {
            // These defaults are set first, but SuccessCode and Message are always replaced by
            // addDrawOut's result once the method reaches the end; ErrCode stays empty.
            SaveOutBill sb = new SaveOutBill();
            sb.SuccessCode = "0";
            sb.Message = "保存成功";
            sb.ErrCode = "";

            string No = Request["No"] != null ? Request["No"].ToString() : "";
            // Only the exact lowercase string "true" sets this, and the value is overwritten with
            // true before saving anyway.
            bool IsManu = (Request["IsManu"] != null && Request["IsManu"] == "true") ? true : false;
            string InOutDate = Request["InOutDate"] != null ? Request["InOutDate"].ToString() : "";//单据日期
            string StoreHouseID = Request["StoreHouseID"] != null ? Request["StoreHouseID"].ToString() : "";
            string IsRed = Request["IsRed"] != null ? Request["IsRed"].ToString() : "";
            string InOutUserID = Request["InOutUserID"] != null ? Request["InOutUserID"].ToString() : "";
            string DrawUserID = Request["DrawUserID"] != null ? Request["DrawUserID"].ToString() : "";
            string DrawDepartmentID = Request["DrawDepartmentID"] != null ? Request["DrawDepartmentID"].ToString() : "";
            string Remark = Request["rmk"] != null ? PublicFuction.CNullToStr(Request["rmk"]) : "";
            string Flag = Request["Flag"] != null ? Request["Flag"].ToString() : "";
            // BillDetails is parsed as a JSON array of strings and handed to addDrawOut unchanged.
            string[] BillDetails = Newtonsoft.Json.JsonConvert.DeserializeObject<List<string>>(PublicFuction.CNullToStr(System.Web.HttpContext.Current.Request["BillDetails"])).ToArray();
            string TableName = Request["TableName"] != null ? Request["TableName"].ToString() : "";
            string BusinessID = Request["BusinessID"] != null ? Request["BusinessID"].ToString() : "";
            string Usage = Request["Usage"] != null ? Request["Usage"].ToString() : "";
            string ManuBillNo = Request["ManuBillNo"] != null ? Request["ManuBillNo"].ToString() : "";
            string RepairOrderNo = (Request["RepairOrderNo"] != null) ? Request["RepairOrderNo"].ToString() : "";
            string DrawUName = (Request["DrawUName"] != null) ? Request["DrawUName"].ToString() : "";
            // 公摊费用承担部门的部门ID
            string ShareDeptID = (Request["ShareDeptID"] != null) ? Request["ShareDeptID"].ToString() : "";
            // 发生部门ID
            string CostDeparmetID = (Request["CostDeparmetID"] != null) ? Request["CostDeparmetID"].ToString() : "";
            //领用申请单ID
            string ApplyBillID = (Request["ApplyBillID"] != null) ? Request["ApplyBillID"].ToString() : "";

            // 操作人ID
            string UserId = PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]);
            //客户及服务信息模型
            StoreHouseBillEntity storeHouseBillEntity = new StoreHouseBillEntity();
            // The model arrives as flattened form keys such as e[NCService], the way a nested
            // object is posted as form fields, and a missing key becomes an empty string. Save
            // instead reads e as a single JSON string.
            storeHouseBillEntity.NCBusinessClassCode = Request["e[NCBusinessClassCode]"] != null ? Request["e[NCBusinessClassCode]"].ToString() : "";
            storeHouseBillEntity.NCBusinessDetailCode = Request["e[NCBusinessDetailCode]"] != null ? Request["e[NCBusinessDetailCode]"].ToString() : "";
            storeHouseBillEntity.NCServiceClassCode = Request["e[NCServiceClassCode]"] != null ? Request["e[NCServiceClassCode]"].ToString() : "";
            storeHouseBillEntity.NCService = Request["e[NCService]"] != null ?Request["e[NCService]"].ToString() : "";
            storeHouseBillEntity.NCServiceCode = Request["e[NCServiceCode]"] != null ?Request["e[NCServiceCode]"].ToString() : "";

            storeHouseBillEntity.NCUsageCode = Request["e[NCUsageCode]"] != null ?Request["e[NCUsageCode]"].ToString() : "";

            storeHouseBillEntity.CostDeparmetName = Request["e[CostDeparmetName]"] != null ? Request["e[CostDeparmetName]"].ToString() : "";

            

            #region 领用人名称校验，如果领用人ID大于0，则需要校验领用人名称与领用人是否一致，1-一致则不修改领用人信息，2-不一致则将领用人ID置0，写入领用人名称；如果领用人ID为0，则搜索该名称是否在domain_vw_user_member表
            // Example: a DrawUserID of "15" whose record does not match DrawUName becomes "0". An
            // ID that converts to 0 or less is replaced by whatever UpdateDrawUserID returns for
            // the name.
            if (PublicFuction.CNullToInt64(DrawUserID) > 0)
            {
                if (!new WyglClass.StoreHouse.StoreHouseBill().CheckDrawUserName(DrawUName, PublicFuction.CNullToInt64(DrawUserID)))
                {
                    DrawUserID = "0";
                }
            }
            else
            {
                DrawUserID = PublicFuction.CNullToStr(new WyglClass.StoreHouse.StoreHouseBill().UpdateDrawUserID(DrawUName));
            }
            #endregion
            
            #region 绑定出库单
            // Any No sent by the client is discarded. A new number is built from the fixed code
            // and the warehouse ID, and it must exist before the call to addDrawOut, which
            // receives it.
            No = new WyglClass.StoreHouse.StoreHouseBill().CreateStoreHouseBillNo("305020252", StoreHouseID);
            IsManu = true;
            string errorMsg = string.Empty;
            // UserId fills two consecutive parameters. The int result becomes SuccessCode as text,
            // and errorMsg becomes Message even when it is empty.
            int iRet = new WyglClass.StoreHouse.StoreHouseBill().addDrawOut(No, IsManu, InOutDate, Flag, StoreHouseID, IsRed, InOutUserID,
                DrawUserID, DrawDepartmentID, UserId, UserId, Remark, BillDetails, TableName, BusinessID, Usage, ManuBillNo, RepairOrderNo,
                DrawUName, ShareDeptID, CostDeparmetID, ApplyBillID, storeHouseBillEntity, out errorMsg);
            sb.SuccessCode = PublicFuction.CNullToStr(iRet);
            sb.Message = errorMsg;
            // For an iRet of 1 the body is {"SuccessCode":"1","ErrCode":"","Message":"..."}, since
            // Newtonsoft writes the public property names as declared.
            ResponseData(Newtonsoft.Json.JsonConvert.SerializeObject(sb));
            #endregion
        }

        /// <summary>
        /// This is the reply object serialized by ProcessRequest: plain get and set properties over
        /// private fields, with no checks.
        /// </summary>
        public class SaveOutBill 
        {
            private string successCode;
            private string errcode;
            private string message;

            public string SuccessCode
            {
                get { return successCode; }
                set { successCode = value; }
            }
            public string ErrCode
            {
                get { return errcode; }
                set { errcode = value; }
            }
            public string Message
            {
                get { return message; }
                set { message = value; }
            }
        }

        /// <summary>
        /// 以方法方式保存出库单
        /// </summary>
        /// <returns></returns>
        public string Save()
        {
            // Save reads the same fields as ProcessRequest, except that rmk is taken with ToString
            // rather than CNullToStr.
            string No = Request["No"] != null ? Request["No"].ToString() : "";
            bool IsManu = (Request["IsManu"] != null && Request["IsManu"] == "true") ? true : false;
            string InOutDate = Request["InOutDate"] != null ? Request["InOutDate"].ToString() : "";
            string StoreHouseID = Request["StoreHouseID"] != null ? Request["StoreHouseID"].ToString() : "";
            string IsRed = Request["IsRed"] != null ? Request["IsRed"].ToString() : "";
            string InOutUserID = Request["InOutUserID"] != null ? Request["InOutUserID"].ToString() : "";
            string DrawUserID = Request["DrawUserID"] != null ? Request["DrawUserID"].ToString() : "";
            string DrawDepartmentID = Request["DrawDepartmentID"] != null ? Request["DrawDepartmentID"].ToString() : "";
            string Remark = Request["rmk"] != null ? Request["rmk"].ToString() : "";
            string Flag = Request["Flag"] != null ? Request["Flag"].ToString() : "";

            JavaScriptSerializer JSON = new JavaScriptSerializer();
            // Here BillDetails is parsed with JavaScriptSerializer, again expecting a JSON array
            // of strings.
            string[] BillDetails = JSON.Deserialize<string[]>(Request["BillDetails"]);

            string TableName = Request["TableName"] != null ? Request["TableName"].ToString() : "";
            string BusinessID = Request["BusinessID"] != null ? Request["BusinessID"].ToString() : "";
            string Usage = Request["Usage"] != null ? Request["Usage"].ToString() : "";
            string ManuBillNo = Request["ManuBillNo"] != null ? Request["ManuBillNo"].ToString() : "";
            string RepairOrderNo = (Request["RepairOrderNo"] != null) ? Request["RepairOrderNo"].ToString() : "";
            string DrawUName = (Request["DrawUName"] != null) ? Request["DrawUName"].ToString() : "";
            // 公摊费用承担部门的部门ID
            string ShareDeptID = (Request["ShareDeptID"] != null) ? Request["ShareDeptID"].ToString() : "";
            // 发生部门ID
            string CostDeparmetID = (Request["CostDeparmetID"] != null) ? Request["CostDeparmetID"].ToString() : "";

            // 领用申请单ID
            string ApplyBillID = (Request["ApplyBillID"] != null) ? Request["ApplyBillID"].ToString() : "";

            // 操作人ID
            string UserId = PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]);

            // 客户及服务信息模型
            StoreHouseBillEntity storeHouseBillEntity = Newtonsoft.Json.JsonConvert.DeserializeObject<StoreHouseBillEntity>(Request["e"].ToString());

            #region 领用人名称校验，如果领用人ID大于0，则需要校验领用人名称与领用人是否一致，1-一致则不修改领用人信息，2-不一致则将领用人ID置0，写入领用人名称；如果领用人ID为0，则搜索该名称是否在domain_vw_user_member表
            // This is the same draw user check as in ProcessRequest, and it runs before the bill
            // number is created.
            if (PublicFuction.CNullToInt64(DrawUserID) > 0)
            {
                if (!new WyglClass.StoreHouse.StoreHouseBill().CheckDrawUserName(DrawUName, PublicFuction.CNullToInt64(DrawUserID)))
                {
                    DrawUserID = "0";
                }
            }
            else
            {
                DrawUserID = PublicFuction.CNullToStr(new WyglClass.StoreHouse.StoreHouseBill().UpdateDrawUserID(DrawUName));
            }
            #endregion
            
            #region 绑定出库单
            No = new WyglClass.StoreHouse.StoreHouseBill().CreateStoreHouseBillNo("305020252", StoreHouseID);
            IsManu = true;
            string errorMsg = string.Empty;

            int iRet = new WyglClass.StoreHouse.StoreHouseBill().addDrawOut(No, IsManu, InOutDate, Flag, StoreHouseID, IsRed, InOutUserID,
                DrawUserID, DrawDepartmentID, UserId, UserId, Remark, BillDetails, TableName, BusinessID, Usage, ManuBillNo, RepairOrderNo,
                DrawUName, ShareDeptID, CostDeparmetID, ApplyBillID, storeHouseBillEntity, out errorMsg);
            // The code and message are joined with ## and then escaped the way JavaScript's escape
            // does. For an iRet of 1 and an empty message, the text before escaping is "1##", so a
            // caller unescapes the string and then splits it on ##.
            return Microsoft.JScript.GlobalObject.escape(iRet.ToString() + "##" + errorMsg);
            #endregion
        }

        /// <summary>
        /// Clears anything already buffered in the response so the JSON is the only body written.
        /// It uses HttpContext.Current rather than a context passed in.
        /// </summary>
        void ResponseData(string data)
        {
            HttpContext context = HttpContext.Current;
            context.Response.Clear();
            context.Response.Write(data);
        }

        /// <summary>
        /// Returning false makes ASP.NET build a new instance for each request, which keeps the
        /// Request and Response fields pointing at that request.
        /// </summary>
        public bool IsReusable
        {
            get { return false; }
        }
    }
}
