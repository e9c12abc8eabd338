/*
 * Serves a rollback list of service orders. A first, non-postback request fills the Sources
 * dropdown. When an Action parameter is present, the request is answered with text instead of the
 * page. For Action "getlist", GetList reads the filter and paging values from the request, asks
 * the shared Service object for the matching page of rows and the total count, and returns both as
 * JSON. Any other non-empty Action writes an empty response.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using BelleRia.Base;
using ServiceLib.Entity;
using WebRoot.Helper;
using BelleRia;
using Newtonsoft.Json;


namespace WebRoot.CrmManagement.ServiceManagement
{
    public partial class ServicesRollbackList : BasePage
    {
        ReturnCode code = new ReturnCode();
        /// <summary>
        /// Service instance used by GetList for the GetMyBackList query.
        /// </summary>
        ServiceLib.Service help = new ServiceLib.Service(); 
        #region WebControls
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.HtmlControls.HtmlInputButton btnSearch;
        protected System.Web.UI.HtmlControls.HtmlInputText hdnPrecinctNames;
        protected System.Web.UI.HtmlControls.HtmlInputHidden PrecinctFlag;
        protected System.Web.UI.HtmlControls.HtmlInputText txtCustomerRoomName;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hdnCustomerRoomID;
        protected System.Web.UI.HtmlControls.HtmlInputText txtServiceTypeName;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hidServiceTypeID; 
        protected System.Web.UI.HtmlControls.HtmlSelect Sources;
        
        #endregion

        protected void Page_Load(object sender, System.EventArgs e)
        {
            if (!IsPostBack)
            {

                // Binding happens before the Action check, so the dropdown is filled even on
                // requests whose output is replaced by the written result.
                BindData bd = new BindData("3015", Sources, 1, new BelleRia.Ado.SystemParamValue().getParamValue("602067", "2"));

                string action = Request["Action"];
                string result = "";
                switch (action)
                {
                    case "getlist":
                        result = GetList();
                        break;
                }
                // Response.End stops page processing, so only the result string reaches the client
                // and no page markup follows it.
                if (!string.IsNullOrEmpty(action))
                {
                    Response.Write(result);
                    Response.End();
                }
            }
        }

        #region  获取工单明细列表
        /**
        * 获取工单明细列表
        * 传入项目ID(PrecinctID)
        * 客户房间ID  CustomerRoomID
        * 费用减免标志 IsChargePay
        * 工单编号 ServiceID
        * 电话Phone
        * 联系人姓名 ContactName
        * 服务类型ID  
        * 创建日期起 CreateDateBegin
        * 创建日期止 CreateDateEnd
        * ***/
        public string GetList()
        {
            // Request values are read as raw strings here and converted with the PublicFuction
            // helpers when they are passed to the query.
            string PrecinctID = Request["PrecinctID"];
            string CustomerRoomID = Request["CustomerRoomID"];
            int IsChargePay = PublicFuction.CNullToInt(Request["IsChargePay"]);
            // Only ServiceID is decoded with an explicit UTF-8 encoding; the other text filters
            // use the default decoding.
            string ServiceID = System.Web.HttpUtility.UrlDecode(Request["ServiceID"], System.Text.Encoding.GetEncoding("utf-8"));//服务
            string Phone = Server.UrlDecode(Request["Phone"]);//客户联系电话
            string ContactName = System.Web.HttpUtility.UrlDecode(Request["ContactName"]);//客户联系人
            string ServiceTypeID = Request["ServiceTypeID"];
            string CreateDateBegin =System.Web.HttpUtility.UrlDecode(Request["CreateDateBegin"]);
            string CreateDateEnd = System.Web.HttpUtility.UrlDecode(Request["CreateDateEnd"]);//创建时间止
            int Sources = PublicFuction.CNullToInt(Request["Sources"]);

            int PageSize = PublicFuction.CNullToInt((Request["PageSize"]));
            // The client sends a 1-based page number, which is turned into a 0-based index.
            int pageindex = PublicFuction.CNullToInt(Request["page"]) - 1;
            // PStart and PEnd form an inclusive 1-based row range. PageSize 20 and page 3 give
            // pageindex 2, PStart 41 and PEnd 60.
            int PStart = PageSize * pageindex + 1;
            int PEnd = PageSize * (pageindex + 1);
            int TotalNum = 0;


            // TotalNum comes back through the out parameter and is the count the client pages by,
            // not the size of the returned page.
            NSList<ServiceRollbackList> ListServiceRollbackList = help.GetMyBackList(PublicFuction.CNullToStr(PrecinctID), PublicFuction.CNullToInt64(CustomerRoomID), PublicFuction.CNullToInt(IsChargePay), PublicFuction.CNullToStr(ServiceID), PublicFuction.CNullToStr(Phone), PublicFuction.CNullToStr(ContactName), PublicFuction.CNullToInt64(ServiceTypeID), PublicFuction.CNullToStr(CreateDateBegin), PublicFuction.CNullToStr(CreateDateEnd), PublicFuction.CNullToInt(Sources), PStart, PEnd, out TotalNum);
            // Rows and total count are wrapped together, so the client gets both in one JSON
            // object.
            ListData ld = new ListData(ListServiceRollbackList, TotalNum);
            string strResult = JsonConvert.SerializeObject(ld);
            
            return strResult;
        }
        #endregion
    }
}
