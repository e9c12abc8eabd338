/*
 * Looks up documents in an external SOAP query service for a selection page and returns them as
 * JSON. Query builds the request envelope with FormatXML from the search type, code and name.
 * GetData then picks the service URL from system parameters by search type, posts the envelope,
 * and turns each return node of the reply into a ReturnDate inside an Output. On first load,
 * Page_Load reads SearchType and StoreHouseID from the query string, and getStoreHouseNCCompany
 * fills FinanceCompany for search type 4. Page_Load is attached to Load in InitializeComponent,
 * which OnInit calls.
 */
using System;
using System.Collections.Generic;
using System.Data;
using WyglClass.Tenement;
using BelleRia.Base;
using BelleRia.Ado;
using Obtelix.Interface;
using System.Xml;
using Newtonsoft.Json;

namespace WebRoot.publicInfo.OfficeManagement.ShowSelect
{
    public partial class NCProjectMono : BasePage
    {
        /// <summary>
        /// Filled only on first load, for search type 4 with a store house found; otherwise it
        /// stays empty.
        /// </summary>
        public string FinanceCompany = "";   //财务公司
        public string searchType = "";  //查询范围类型

        private void Page_Load(object sender, EventArgs e)
        {
            AjaxPro.Utility.RegisterTypeForAjax(typeof(NCProjectMono));
            if (!IsPostBack)
            {
                searchType = PublicFuction.CNullToStr(Request.QueryString["SearchType"]);//查询范围类型
                // A missing or non-numeric StoreHouseID is converted by CNullToInt64 and then only
                // used when positive.
                long StoreHouseID = PublicFuction.CNullToInt64(Request.QueryString["StoreHouseID"]);//线路仓库ID
                getStoreHouseNCCompany(StoreHouseID, searchType);

            }

        }

        /// <summary>
        /// 接口查询
        /// </summary>
        /// <param name="SearchType">1.项目名称;2.项目名称带主键;3.客商基本档案;4.费用中心;5.公司带主键</param>
        /// <param name="SearchCode">code</param>
        /// <param name="SearchName">name</param>
        /// <returns></returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string Query(string SearchType, string SearchCode, string SearchName)
        {

            // 返回值
            string retStr = FormatXML(SearchType, SearchCode, SearchName);

            // Failures while parsing the reply come back as JSON with Result "0"; an exception
            // from the web service call itself is not caught here.
            string JsonData = GetData(SearchType, retStr);

            return JsonData;
        }

        /// <summary>
        /// 根据线路仓库ID，查询所对应的NC里面的公司
        /// </summary>
        /// <param name="StoreHouseID">线路仓库ID</param>
        public void getStoreHouseNCCompany(long StoreHouseID, string searchType)
        {
            // The lookup runs only for search type 4 with a positive ID, and only the first row's
            // FinanceCompany is used.
            if (StoreHouseID > 0 && searchType == "4")
            {
                DataTable dt = new DataTable();
                dt = new WyglClass.StoreHouse.StoreHouse().QueryStoreHouseByID(StoreHouseID);
                if (dt != null && dt.Rows.Count > 0)
                {
                    FinanceCompany = PublicFuction.CNullToStr(dt.Rows[0]["FinanceCompany"]);
                }

            }
        }




        /// <summary>
        /// 获取webservice返回的数据
        /// </summary>
        /// <param name="xml"></param>
        /// <returns></returns>
        public string GetData(string SearchType, string xml)
        {


            Output outputs = new Output();

            string Url = "";
            // Types 2 and 5 use one configured URL and types 3 and 4 another; any other type
            // leaves Url empty.
            if (SearchType == "2" || SearchType == "5")
            {
                Url = PublicFuction.CNullToStr(new SystemParamValue().getParamValue("30502007", "2"));//获取NC项目项目（含主键）接口Url
            }
            else if (SearchType == "3" || SearchType == "4")
            {
                Url = PublicFuction.CNullToStr(new SystemParamValue().getParamValue("30502007", "3"));//NC对应供应商，客商基本档案的接口Url等
            }
            string ReqXmlString = WebServiceSoap.XMLSoapWebService(Url, xml);


            string JsonData = string.Empty;

            try
            {
                //处理返回内容
                XmlDocument xmldoc = new XmlDocument();
                // With no resolver, LoadXml does not fetch DTDs or external entities referenced by
                // the reply.
                xmldoc.XmlResolver = null;
                xmldoc.LoadXml(ReqXmlString);
                List<ReturnDate> returnDates = new List<ReturnDate>();

                // XPath //return finds return elements at any depth, but only those in no
                // namespace.
                XmlNodeList returnNodeList = (XmlNodeList)xmldoc.SelectNodes("//return");

                foreach (XmlNode returnNode in returnNodeList)
                {
                    // A return node missing its code or name child throws NullReferenceException,
                    // which the catch turns into Result "0". def1 is optional and becomes the key,
                    // or an empty string when absent.
                    ReturnDate returnDate = new ReturnDate();
                    //code
                    string code = returnNode["code"].InnerText;

                    //name
                    string name = returnNode["name"].InnerText;
                    //key
                    string key = "";
                    if (returnNode["def1"] != null)
                    {
                        key = returnNode["def1"].InnerText;
                    }

                    // An error node ends the scan; rows gathered before it are still returned with
                    // Result "1".
                    if (code == "error")
                    {
                        break;
                    }

                    // For search type 4, only nodes whose def1 is exactly "Y" are kept.
                    if (SearchType == "4" && (returnNode["def1"] == null || returnNode["def1"].InnerText != "Y"))
                    {
                        continue;
                    }

                    returnDate.code = code;
                    returnDate.name = name;
                    returnDate.key = key;

                    returnDates.Add(returnDate);
                }

                // Message stays null on success and ReturnDate stays null on failure; Json.NET
                // writes both as null by default.
                outputs.Result = "1";
                outputs.ReturnDate = returnDates;

                JsonData = JsonConvert.SerializeObject(outputs);
            }
            catch (Exception Exp)
            {
                outputs.Result = "0";
                outputs.Message = "获取失败:" + Exp.Message;
                JsonData = JsonConvert.SerializeObject(outputs);

            }

            return JsonData;
        }

        private string FormatXML(string SearchType, string SearchCode, string SearchName)
        {
            string type = "";
            // Types 2 and 5 get their own names. Type 4 is overridden after the else, and every
            // other type, including 1 and 3, is sent as 客商基本档案.
            if (SearchType == "2")
            {
                type = "项目名称带主键";
            }
            else if (SearchType == "5")
            {
                type = "公司带主键";
            }
            else
            {
                type = "客商基本档案";
            }

            if (SearchType == "4")
            {
                type = "费用中心";
            }


            string StringXml = "<soapenv:Envelope xmlns:soapenv=\"http://schemas.xmlsoap.org/soap/envelope/\" xmlns:iqu=\"http://erp.example/IQueryDefdocService\">";
            StringXml = StringXml + "<soapenv:Header/>";
            StringXml = StringXml + "<soapenv:Body>";
            StringXml = StringXml + "<iqu:queryDefdoc>";
            StringXml = StringXml + "<string>" + type + "</string>";
            // SecurityElement.Escape replaces &, <, >, quotes and apostrophes so the code and name
            // stay text inside their elements. A null value comes back as null and adds nothing to
            // the string.
            StringXml = StringXml + "<stringItem>" + System.Security.SecurityElement.Escape(SearchCode) + "</stringItem>";
            StringXml = StringXml + "<stringItem>" + System.Security.SecurityElement.Escape(SearchName) + "</stringItem>";
            StringXml = StringXml + "</iqu:queryDefdoc>";
            StringXml = StringXml + "</soapenv:Body>";
            StringXml = StringXml + "</soapenv:Envelope>";

            return StringXml;
        }

        protected override void OnInit(EventArgs e)
        {
            // Page_Load is private and is attached to Load only through InitializeComponent, which
            // runs before base.OnInit.
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            this.Load += new EventHandler(Page_Load);
        }

    }

    /// <summary>
    /// JSON envelope for Query: Result "1" on success or "0" on failure, Message with the error
    /// text, and ReturnDate with the rows.
    /// </summary>
    public class Output
    {
        private string _Result;

        /// <summary>
        /// 返回标志
        /// </summary>
        public string Result
        {
            get { return _Result; }
            set { _Result = value; }
        }

        private string _Message;

        /// <summary>
        /// 错误说明
        /// </summary>
        public string Message
        {
            get { return _Message; }
            set { _Message = value; }
        }

        private List<ReturnDate> _ReturnDate;

        /// <summary>
        /// 返回数据
        /// </summary>
        public List<ReturnDate> ReturnDate
        {
            get { return _ReturnDate; }
            set { _ReturnDate = value; }
        }

    }

    /// <summary>
    /// One entry per kept return node: code and name come from their child elements, and key comes
    /// from def1 or is empty.
    /// </summary>
    public class ReturnDate
    {

        private string _code;

        /// <summary>
        /// 编码
        /// </summary>
        public string code
        {
            get { return _code; }
            set { _code = value; }
        }

        private string _name;

        /// <summary>
        /// 名称
        /// </summary>
        public string name
        {
            get { return _name; }
            set { _name = value; }
        }

        private string _key;

        /// <summary>
        /// key
        /// </summary>
        public string key
        {
            get { return _key; }
            set { _key = value; }
        }
    }
}
