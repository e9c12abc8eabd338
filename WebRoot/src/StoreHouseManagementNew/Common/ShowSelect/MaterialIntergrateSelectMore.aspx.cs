/*
 * Serves a multi-select material picker whose browser script fetches paged material lists through
 * AjaxPro calls. Page_Load registers the class with AjaxPro and stores the HouseID and
 * MaterialType request values. Each of the three grid methods turns its paging arguments and a
 * condition string into a Hashtable, runs one Material query, and writes every row as an Item
 * inside a TABLE envelope with count and paging values. All three use the same child element names
 * and fill missing columns with empty or fixed values. The result, or an exception message, goes
 * through JScript escape.
 */
using System;
using System.Text;
using AjaxPro;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using WyglClass.StoreHouseNew;
using System.Data;
using BelleRia.Base;
using WyglClass.StoreHouseNew.Entity;
using System.Collections;
using Microsoft.JScript;
using MaterialTypes = WyglClass.StoreHouseNew.Entity.Enums.MaterialType;
namespace WebRoot.StoreHouseManagementNew.Common.ShowSelect
{
    public partial class MaterialIntergrateSelectMore : BasePage
    {
        /// <summary>
        /// Overwritten in Page_Load with the HouseID request value, so "0" holds only until
        /// Page_Load runs.
        /// </summary>
        protected string HouseID = "0";
        /// <summary>
        /// Follows the same pattern as HouseID: the MaterialType request value replaces it on each
        /// load, so "-1" is only the value before Page_Load.
        /// </summary>
        protected string MaterialType = "-1";

        /// <summary>
        /// All three grids use this to turn a row cell into text: PublicFuction.CNullToStr converts
        /// the value, then HttpUtility.HtmlEncode escapes characters such as &lt;, &gt; and &amp;
        /// so the cell text cannot break the markup built around it.
        /// </summary>
        private static string HtmlText(object value)
        {
            return HttpUtility.HtmlEncode(PublicFuction.CNullToStr(value));
        }

        protected void Page_Load(object sender, System.EventArgs e)
        {
            // AjaxPro needs this registration to emit a client proxy for this class; the page
            // script reaches the AjaxMethod members through that proxy.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(MaterialIntergrateSelectMore));
            // Request returns null for a missing key; the stored value is whatever CNullToStr
            // makes of that.
            this.HouseID =PublicFuction.CNullToStr( this.Request["HouseID"]);
            this.MaterialType = PublicFuction.CNullToStr(this.Request["MaterialType"]);
        }

        /// <summary>
        /// 当事方物料的列表
        /// </summary>
        [AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public string PartyMaterialGrid(int PageSize,int CurrentPage,string Condition)
        {
            // Builds one page of rows from Material.QueryPartyAMaterialList and tags every row
            // with the MaterialTypes member 地方物料. ErrString stays empty unless the catch block
            // fills it.
            string ErrString = string.Empty;

            StringBuilder strReturn = new StringBuilder();

            // A zero or negative page size falls back to 10 rows: PageSize -5 becomes 10, while
            // PageSize 25 stays 25.
            PageSize = PageSize > 0 ? PageSize : 10;
            // The query's @PageNum is zero-based and CurrentPage arrives one-based from the
            // client: page 1 becomes 0 and page 3 becomes 2.
            CurrentPage = CurrentPage - 1;
            // The clamp sends page 0 or a negative page to the first page (0) instead of a
            // negative offset.
            CurrentPage = CurrentPage < 0 ? 0 : CurrentPage;
            try
            {

                // The Hashtable parsed from Condition becomes the query's parameter set, and its
                // entries pass through unchanged.
                Hashtable ht = PublicFunction.Str2HashTable(Condition);
                // A @PageNum sent inside Condition takes precedence over the CurrentPage argument.
                // The computed zero-based page is added only when that key is absent. The
                // CurrentPage element written below still reports the argument-derived value.
                if (!ht.ContainsKey("@PageNum"))
                {
                    ht.Add("@PageNum", CurrentPage);
                }
                // Page size follows the same precedence: a @PageSize in Condition is kept, and
                // otherwise the defaulted PageSize is used.
                if (!ht.ContainsKey("@PageSize"))
                {
                    ht.Add("@PageSize", PageSize);
                }
                // Receives the count reported through the query's out parameter. It is written
                // unchanged into the Count element.
                long count = 0;

                DataTable PartyMaterialList = new Material().QueryPartyAMaterialList(ht,out count);
                // The envelope holds TABLE with Count, PageSize and the zero-based CurrentPage,
                // then one Item per row. It is built from plain strings, so any text outside CDATA
                // must already be markup-safe.
                strReturn.Append("<TABLE>");
                strReturn.Append("<Count>" + count + "</Count>");
                strReturn.Append("<PageSize>" + PageSize.ToString() + "</PageSize>");
                strReturn.Append("<CurrentPage>" + CurrentPage.ToString() + "</CurrentPage>");
                // An empty result still yields the envelope with its three header elements and no
                // Item.
                foreach (DataRow rowTmp in PartyMaterialList.Rows)
                {
                    // CNullToInt converts the row's ID. That value becomes both the Item id
                    // attribute and the argument of the AddRowToRight call bound to double click.
                    strReturn.Append("<Item id=\"" + PublicFuction.CNullToInt(rowTmp["ID"]) + "\" ONDBLCLICK=\"AddRowToRight('" + PublicFuction.CNullToInt(rowTmp["ID"]) + "')\">");

                    strReturn.Append("<ID CLASS=\"Col0\" >");
                    // The first column carries a checkbox inside CDATA so its HTML survives as
                    // text. Its value and its changeColor argument are the same row ID.
                    strReturn.Append("<![CDATA[\n<input onclick=\"changeColor(this," + PublicFuction.CNullToInt(rowTmp["ID"]) + ")\" type=checkbox  value='" + PublicFuction.CNullToInt(rowTmp["ID"]) + "' ID=\"CID\" name=\"CID\" style=\"border:0:padding:0;background:null;\">\n]]>");
                    strReturn.Append("</ID>");
                    strReturn.Append("<MaterialName class=\"MaterialName\">");
                    // MaterialName is not wrapped in CDATA, so after HTML encoding every ampersand
                    // is escaped a second time. "A&B" becomes "A&amp;B" and then "A&amp;amp;B".
                    // The client must decode it twice to show the original text.
                    strReturn.Append(HtmlText(rowTmp["MaterialName"]).Replace("&", "&amp;"));
                    strReturn.Append("</MaterialName>");
                    strReturn.Append("<ContractMaterialName class=\"ContractMaterialName\">");
                    // Party rows have no contract name, so the element stays empty and the column
                    // set stays the same as in ContractMaterialGrid.
                    strReturn.Append("");
                    strReturn.Append("</ContractMaterialName>");
                    strReturn.Append("<MaterialCode class=\"MaterialCode\">");
                    // Each text cell is HTML-encoded and wrapped in CDATA with a newline and a
                    // space before the value and a newline after it, so the delivered text
                    // includes that whitespace.
                    strReturn.Append("<![CDATA[\n " + HtmlText(rowTmp["MaterialCode"]) + "\n]]>");
                    strReturn.Append("</MaterialCode>");
                    strReturn.Append("<MaterialID class=\"MaterialID\" display=\"none\">");
                    strReturn.Append("<![CDATA[\n " + HtmlText(rowTmp["MaterialID"]) + "\n]]>");
                    strReturn.Append("</MaterialID>");
                    strReturn.Append("<Unit class=\"Unit\">");
                    strReturn.Append("<![CDATA[\n " + HtmlText(rowTmp["Unit"]) + "\n]]>");
                    strReturn.Append("</Unit>");
                    strReturn.Append("<Price class=\"Price\">");
                    // CNullToDec reads Price as a decimal and KeepFourDec formats it. It is not
                    // HTML-encoded because it is numeric text.
                    strReturn.Append("<![CDATA[\n " + PublicFuction.KeepFourDec(PublicFuction.CNullToDec( rowTmp["Price"])) + "\n]]>");
                    strReturn.Append("</Price>");

                    strReturn.Append("<SupplyType class=\"SupplyType\">");
                    // Enum.GetName returns the member's identifier text, so the label shown is the
                    // name 地方物料 itself. Renaming that enum member changes this output.
                    strReturn.Append("<![CDATA[\n " + Enum.GetName(typeof(MaterialTypes),MaterialTypes.地方物料) + "\n]]>");
                    strReturn.Append("</SupplyType>");
                    
                    strReturn.Append("<Code class=\"Code\">");
                    // The Code column comes from SAPCode for party rows and from
                    // ContractMaterialCode for contract rows, and is blank for other materials.
                    strReturn.Append("<![CDATA[\n " + HtmlText(rowTmp["SAPCode"]) + "\n]]>");
                    strReturn.Append("</Code>");
                    strReturn.Append("<Supplier class=\"Supplier\">");
                    strReturn.Append("<![CDATA[\n " + HtmlText(rowTmp["Supplier"]) + "\n]]>");
                    strReturn.Append("</Supplier>");
                    strReturn.Append("<SupplierCode class=\"SupplierCode\">");
                    strReturn.Append("<![CDATA[\n " + HtmlText(rowTmp["SupplierCode"]) + "\n]]>");
                    strReturn.Append("</SupplierCode>");
                    strReturn.Append("<SupplierVersion class=\"SupplierVersion\">");
                    strReturn.Append("<![CDATA[\n " + HtmlText(rowTmp["SupplierVersion"]) + "\n]]>");
                    strReturn.Append("</SupplierVersion>");
                    strReturn.Append("<SupplierContact class=\"SupplierContact\">");
                    // This source has no column for SupplierContact or ContractCode, so both are
                    // emitted as empty CDATA sections.
                    strReturn.Append("<![CDATA[\n \n]]>");
                    strReturn.Append("</SupplierContact>");
                    strReturn.Append("<ContractCode class=\"ContractCode\">");
                    strReturn.Append("<![CDATA[\n \n]]>");
                    strReturn.Append("</ContractCode>");
                    strReturn.Append("<Brand class=\"Brand\">");
                    strReturn.Append("<![CDATA[\n " + HtmlText(rowTmp["Brand"]) + "\n]]>");
                    strReturn.Append("</Brand>");
                    strReturn.Append("<Spec class=\"Spec\">");
                    strReturn.Append("<![CDATA[\n " + HtmlText(rowTmp["Spec"]) + "\n]]>");
                    strReturn.Append("</Spec>");
                    strReturn.Append("<Model class=\"Model\">");
                    strReturn.Append("<![CDATA[\n " + HtmlText(rowTmp["Model"]) + "\n]]>");
                    strReturn.Append("</Model>");
                    strReturn.Append("<SupplyTypeValue class=\"SupplyTypeValue\" display=\"none\">");
                    // This is the numeric counterpart of SupplyType, cast from the same enum
                    // member and marked display="none".
                    strReturn.Append("<![CDATA[\n " + (int)MaterialTypes.地方物料 + "\n]]>");
                    strReturn.Append("</SupplyTypeValue>");
                    strReturn.Append("<IsAreaGroup class=\"IsAreaGroup\" display=\"none\">");
                    // Party rows always report IsAreaGroup 0, written as a bare value without
                    // CDATA.
                    strReturn.Append("0");
                    strReturn.Append("</IsAreaGroup>");
                    strReturn.Append("<MinUnitName class=\"MinUnitName\" display=\"none\">");
                    strReturn.Append("<![CDATA[\n " + HtmlText(rowTmp["MinUnitName"]) + "\n]]>");
                    strReturn.Append("</MinUnitName>");
                    strReturn.Append("<MinUnit class=\"MinUnit\" display=\"none\">");
                    strReturn.Append("<![CDATA[\n " + HtmlText(rowTmp["MinUnit"]) + "\n]]>");
                    strReturn.Append("</MinUnit>");
                    strReturn.Append("<UnitConvertRate class=\"UnitConvertRate\" display=\"none\">");
                    // "{0:F}" uses the current culture's default number of decimal digits, so with
                    // two digits a rate of 12.5 is written as 12.50.
                    strReturn.Append("<![CDATA[\n " + string.Format("{0:F}", PublicFuction.CNullToDec(rowTmp["UnitConvertRate"])) + "\n]]>");
                    strReturn.Append("</UnitConvertRate>");

                    strReturn.Append("</Item>");
                }
                strReturn.Append("</TABLE>");

                // GlobalObject.escape from Microsoft.JScript applies JavaScript escape() encoding.
                // Spaces, angle brackets and non-ASCII text become %XX or %uXXXX sequences, so the
                // client has to unescape before parsing the markup.
                return (GlobalObject.escape(strReturn.ToString()));

            }
            catch (Exception ex)
            {
                // Any failure, including one inside the query, is reduced to its message. The
                // caller then receives that escaped text instead of a TABLE document, and the
                // exception is not rethrown.
                ErrString = ex.Message;
            }
            return GlobalObject.escape(ErrString);
        }
        /// <summary>
        /// 集团合同物料Grid
        /// </summary>
        [AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public string ContractMaterialGrid(int PageSize, int CurrentPage, string Condition)
        {
            // This follows the same flow as PartyMaterialGrid but queries
            // Material.QueryContractMaterialList. Rows are tagged 合同内部物料 and filled from extra
            // columns for contract name, supplier contact, contract code and IsAreaGroup.
            string ErrString = string.Empty;

            StringBuilder strReturn = new StringBuilder();

            // As in the party grid, a zero or negative PageSize falls back to 10 rows.
            PageSize = PageSize > 0 ? PageSize : 10;
            CurrentPage = CurrentPage-1;
            CurrentPage = CurrentPage < 0 ? 0 : CurrentPage;
            try
            {
                Hashtable ht = PublicFunction.Str2HashTable(Condition);
                // The value of BelleRia.Ado.SystemUsers.UserID is added as @SearchUserID.
                // Hashtable.Add throws ArgumentException if Condition already held that key, and
                // the catch below then returns that message instead of rows.
                ht.Add("@SearchUserID", BelleRia.Ado.SystemUsers.UserID);
                if (!ht.ContainsKey("@PageNum"))
                {
                    ht.Add("@PageNum", CurrentPage);
                }
                if (!ht.ContainsKey("@PageSize"))
                {
                    ht.Add("@PageSize", PageSize);
                }
                long count = 0;

                // The user id and paging entries added above travel to the query inside the same
                // Hashtable.
                DataTable ContractMaterialList = new Material().QueryContractMaterialList(ht,out count);
                strReturn.Append("<TABLE>");
                strReturn.Append("<Count>" + count + "</Count>");
                strReturn.Append("<PageSize>" + PageSize.ToString() + "</PageSize>");
                strReturn.Append("<CurrentPage>" + CurrentPage.ToString() + "</CurrentPage>");
                foreach (DataRow rowTmp in ContractMaterialList.Rows)
                {
                    strReturn.Append("<Item id=\"" + PublicFuction.CNullToInt(rowTmp["ID"]) + "\" ONDBLCLICK=\"AddRowToRight('" + PublicFuction.CNullToInt(rowTmp["ID"]) + "')\">");

                    strReturn.Append("<ID CLASS=\"Col0\" >");
                    strReturn.Append("<![CDATA[\n<input onclick=\"changeColor(this," + PublicFuction.CNullToInt(rowTmp["ID"]) + ")\" type=checkbox  value='" + PublicFuction.CNullToInt(rowTmp["ID"]) + "' ID=\"CID\" name=\"CID\" style=\"border:0:padding:0;background:null;\">\n]]>");
                    strReturn.Append("</ID>");
                    strReturn.Append("<MaterialName class=\"MaterialName\">");
                    // ContractMaterialName, two lines down, gets the same extra ampersand escaping
                    // as MaterialName, so both name cells need the same decoding on the client.
                    strReturn.Append(HtmlText(rowTmp["MaterialName"]).Replace("&", "&amp;"));
                    strReturn.Append("</MaterialName>");
                    strReturn.Append("<ContractMaterialName class=\"ContractMaterialName\">");
                    strReturn.Append(HtmlText(rowTmp["ContractMaterialName"]).Replace("&", "&amp;"));
                    strReturn.Append("</ContractMaterialName>");
                    strReturn.Append("<MaterialCode class=\"MaterialCode\">");
                    strReturn.Append("<![CDATA[\n " + HtmlText(rowTmp["MaterialCode"]) + "\n]]>");
                    strReturn.Append("</MaterialCode>");
                    strReturn.Append("<MaterialID class=\"MaterialID\" display=\"none\">");
                    strReturn.Append("<![CDATA[\n " + HtmlText(rowTmp["MaterialID"]) + "\n]]>");
                    strReturn.Append("</MaterialID>");
                    strReturn.Append("<Unit class=\"Unit\">");
                    strReturn.Append("<![CDATA[\n " + HtmlText(rowTmp["Unit"]) + "\n]]>");
                    strReturn.Append("</Unit>");
                    strReturn.Append("<Price class=\"Price\">");
                    strReturn.Append("<![CDATA[\n " + PublicFuction.KeepFourDec(PublicFuction.CNullToDec(rowTmp["Price"])) + "\n]]>");
                    strReturn.Append("</Price>");

                    strReturn.Append("<SupplyType class=\"SupplyType\">");
                    // The CDATA section opened here is closed by the next Append. That Append puts
                    // a scope suffix directly after the enum name, with no separator.
                    strReturn.Append("<![CDATA[\n " + Enum.GetName(typeof(MaterialTypes), MaterialTypes.合同内部物料));
                    // IsAreaGroup 0 appends 地区 and any other value, such as 1, appends 集团. A row
                    // with IsAreaGroup 1 therefore shows the 合同内部物料 name immediately followed by
                    // 集团.
                    strReturn.Append((PublicFuction.CNullToInt(rowTmp["IsAreaGroup"]).Equals(0) ? "地区" : "集团") + "\n]]>");
                    strReturn.Append("</SupplyType>");

                    strReturn.Append("<Code class=\"Code\">");
                    // Contract rows fill Code from ContractMaterialCode rather than SAPCode.
                    strReturn.Append("<![CDATA[\n " + HtmlText(rowTmp["ContractMaterialCode"]) + "\n]]>");
                    strReturn.Append("</Code>");
                    strReturn.Append("<Supplier class=\"Supplier\">");
                    strReturn.Append("<![CDATA[\n " + HtmlText(rowTmp["Supplier"]) + "\n]]>");
                    strReturn.Append("</Supplier>");
                    strReturn.Append("<SupplierCode class=\"SupplierCode\">");
                    strReturn.Append("<![CDATA[\n " + HtmlText(rowTmp["SupplierCode"]) + "\n]]>");
                    strReturn.Append("</SupplierCode>");
                    strReturn.Append("<SupplierVersion class=\"SupplierVersion\">");
                    strReturn.Append("<![CDATA[\n " + HtmlText(rowTmp["SupplierVersion"]) + "\n]]>");
                    strReturn.Append("</SupplierVersion>");
                    strReturn.Append("<SupplierContact class=\"SupplierContact\">");
                    strReturn.Append("<![CDATA[\n " + HtmlText(rowTmp["SupplierContact"]) + "\n]]>");
                    strReturn.Append("</SupplierContact>");
                    strReturn.Append("<ContractCode class=\"ContractCode\">");
                    // The ContractCode cell is read from the ContractCodeNew column.
                    strReturn.Append("<![CDATA[\n " + HtmlText(rowTmp["ContractCodeNew"]) + "\n]]>");
                    strReturn.Append("</ContractCode>");
                    strReturn.Append("<Brand class=\"Brand\">");
                    strReturn.Append("<![CDATA[\n " + HtmlText(rowTmp["Brand"]) + "\n]]>");
                    strReturn.Append("</Brand>");
                    strReturn.Append("<Spec class=\"Spec\">");
                    strReturn.Append("<![CDATA[\n " + HtmlText(rowTmp["Spec"]) + "\n]]>");
                    strReturn.Append("</Spec>");
                    strReturn.Append("<Model class=\"Model\">");
                    strReturn.Append("<![CDATA[\n " + HtmlText(rowTmp["Model"]) + "\n]]>");
                    strReturn.Append("</Model>");
                    strReturn.Append("<SupplyTypeValue class=\"SupplyTypeValue\" display=\"none\">");
                    strReturn.Append("<![CDATA[\n " + (int)MaterialTypes.合同内部物料 + "\n]]>");
                    strReturn.Append("</SupplyTypeValue>");
                    strReturn.Append("<IsAreaGroup class=\"IsAreaGroup\" display=\"none\">");
                    // Unlike the other grids, this one passes through the row's own IsAreaGroup
                    // value, the same value that chose the SupplyType suffix.
                    strReturn.Append("<![CDATA[\n " + PublicFuction.CNullToInt(rowTmp["IsAreaGroup"]) + "\n]]>");
                    strReturn.Append("</IsAreaGroup>");
                    strReturn.Append("<MinUnitName class=\"MinUnitName\" display=\"none\">");
                    strReturn.Append("<![CDATA[\n " + HtmlText(rowTmp["MinUnitName"]) + "\n]]>");
                    strReturn.Append("</MinUnitName>");
                    strReturn.Append("<MinUnit class=\"MinUnit\" display=\"none\">");
                    strReturn.Append("<![CDATA[\n " + HtmlText(rowTmp["MinUnit"]) + "\n]]>");
                    strReturn.Append("</MinUnit>");
                    strReturn.Append("<UnitConvertRate class=\"UnitConvertRate\" display=\"none\">");
                    strReturn.Append("<![CDATA[\n " + string.Format("{0:F}", PublicFuction.CNullToDec(rowTmp["UnitConvertRate"])) + "\n]]>");
                    strReturn.Append("</UnitConvertRate>");

                    strReturn.Append("</Item>");
                }
                strReturn.Append("</TABLE>");

                return (GlobalObject.escape(strReturn.ToString()));

            }
            catch (Exception ex)
            {
                ErrString = ex.Message;
            }
            return GlobalObject.escape(ErrString);
        }
        /// <summary>
        /// 其他物料
        /// </summary>
        [AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public string OtherMaterialGrid(int PageSize, int CurrentPage, string Condition)
        {
            // Lists materials from Material.QueryMaterialList and tags them 一般内部物料. This source
            // fills fewer columns, so most supplier and contract cells are empty and the unit
            // cells all derive from the row's unit fields.
            string ErrString = string.Empty;

            StringBuilder strReturn = new StringBuilder();

            // This grid defaults to 20 rows per page, not 10, when PageSize is zero or negative.
            PageSize = PageSize > 0 ? PageSize : 20;
            CurrentPage = CurrentPage - 1;
            CurrentPage = CurrentPage < 0 ? 0 : CurrentPage;
            try
            {
                Hashtable ht = PublicFunction.Str2HashTable(Condition);
                
                if (!ht.ContainsKey("@PageNum"))
                {
                    ht.Add("@PageNum", CurrentPage);
                }
                if (!ht.ContainsKey("@PageSize"))
                {
                    ht.Add("@PageSize", PageSize);
                }
                long count = 0;

                // The variable is named PartyMaterialList, but it holds the rows returned by
                // QueryMaterialList.
                DataTable PartyMaterialList = new Material().QueryMaterialList(ht, out count);
                strReturn.Append("<TABLE>");
                strReturn.Append("<Count>" + count + "</Count>");
                strReturn.Append("<PageSize>" + PageSize + "</PageSize>");
                strReturn.Append("<CurrentPage>" + CurrentPage + "</CurrentPage>");
                foreach (DataRow rowTmp in PartyMaterialList.Rows)
                {
                    strReturn.Append("<Item id=\"" + PublicFuction.CNullToInt(rowTmp["ID"]) + "\" ONDBLCLICK=\"AddRowToRight('" + PublicFuction.CNullToInt(rowTmp["ID"]) + "')\">");

                    strReturn.Append("<ID CLASS=\"Col0\" >");
                    strReturn.Append("<![CDATA[\n<input onclick=\"changeColor(this," + PublicFuction.CNullToInt(rowTmp["ID"]) + ")\" type=checkbox  value='" + PublicFuction.CNullToInt(rowTmp["ID"]) + "' ID=\"CID\" name=\"CID\" style=\"border:0:padding:0;background:null;\">\n]]>");
                    strReturn.Append("</ID>");
                    strReturn.Append("<MaterialName class=\"MaterialName\">");
                    strReturn.Append(HtmlText(rowTmp["MaterialName"]).Replace("&", "&amp;"));
                    strReturn.Append("</MaterialName>");
                    strReturn.Append("<ContractMaterialName class=\"ContractMaterialName\">");
                    strReturn.Append("");
                    strReturn.Append("</ContractMaterialName>");
                    // MaterialID is taken from the row's own ID column and emitted before
                    // MaterialCode, the reverse of the other two grids' order.
                    strReturn.Append("<MaterialID class=\"MaterialID\" display=\"none\">");
                    strReturn.Append("<![CDATA[\n " + HtmlText(rowTmp["ID"]) + "\n]]>");
                    strReturn.Append("</MaterialID>");
                    strReturn.Append("<MaterialCode class=\"MaterialCode\">");
                    strReturn.Append("<![CDATA[\n " + HtmlText(rowTmp["MaterialCode"]) + "\n]]>");
                    strReturn.Append("</MaterialCode>");
                    strReturn.Append("<Unit class=\"Unit\">");
                    // The Unit cell shows UnitName. MinUnit below uses the Unit column, and
                    // MinUnitName repeats UnitName.
                    strReturn.Append("<![CDATA[\n " + HtmlText(rowTmp["UnitName"]) + "\n]]>");
                    strReturn.Append("</Unit>");
                    strReturn.Append("<Price class=\"Price\">");
                    // Price comes from RefPrice, formatted through the same CNullToDec and
                    // KeepFourDec calls.
                    strReturn.Append("<![CDATA[\n " + PublicFuction.KeepFourDec(PublicFuction.CNullToDec(rowTmp["RefPrice"])) + "\n]]>");
                    strReturn.Append("</Price>");

                    strReturn.Append("<SupplyType class=\"SupplyType\">");
                    strReturn.Append("<![CDATA[\n " + Enum.GetName(typeof(MaterialTypes), MaterialTypes.一般内部物料) + "\n]]>");
                    strReturn.Append("</SupplyType>");

                    strReturn.Append("<Code class=\"Code\">");
                    // Code, Supplier, SupplierContact, ContractCode, Brand, Spec and Model have no
                    // source here and are sent as empty CDATA. Only SupplierCode and
                    // SupplierVersion come from the row.
                    strReturn.Append("<![CDATA[\n \n]]>");
                    strReturn.Append("</Code>");
                    strReturn.Append("<Supplier class=\"Supplier\">");
                    strReturn.Append("<![CDATA[\n \n]]>");
                    strReturn.Append("</Supplier>");
                    strReturn.Append("<SupplierCode class=\"SupplierCode\">");
                    strReturn.Append("<![CDATA[\n " + HtmlText(rowTmp["SupplierCode"]) + "\n]]>");
                    strReturn.Append("</SupplierCode>");
                    strReturn.Append("<SupplierVersion class=\"SupplierVersion\">");
                    strReturn.Append("<![CDATA[\n " + HtmlText(rowTmp["SupplierVersion"]) + "\n]]>");
                    strReturn.Append("</SupplierVersion>");
                    strReturn.Append("<SupplierContact class=\"SupplierContact\">");
                    strReturn.Append("<![CDATA[\n \n]]>");
                    strReturn.Append("</SupplierContact>");
                    strReturn.Append("<ContractCode class=\"ContractCode\">");
                    strReturn.Append("<![CDATA[\n \n]]>");
                    strReturn.Append("</ContractCode>");
                    strReturn.Append("<Brand class=\"Brand\">");
                    strReturn.Append("<![CDATA[\n \n]]>");
                    strReturn.Append("</Brand>");
                    strReturn.Append("<Spec class=\"Spec\">");
                    strReturn.Append("<![CDATA[\n \n]]>");
                    strReturn.Append("</Spec>");
                    strReturn.Append("<Model class=\"Model\">");
                    strReturn.Append("<![CDATA[\n \n]]>");
                    strReturn.Append("</Model>");

                    strReturn.Append("<SupplyTypeValue class=\"SupplyTypeValue\" display=\"none\">");
                    strReturn.Append("<![CDATA[\n " + (int)MaterialTypes.一般内部物料 + "\n]]>");
                    strReturn.Append("</SupplyTypeValue>");
                    strReturn.Append("<IsAreaGroup class=\"IsAreaGroup\" display=\"none\">");
                    // Always 0, as for party rows.
                    strReturn.Append("0");
                    strReturn.Append("</IsAreaGroup>");
                    strReturn.Append("<MinUnitName class=\"MinUnitName\" display=\"none\">");
                    strReturn.Append("<![CDATA[\n " + HtmlText(rowTmp["UnitName"]) + "\n]]>");
                    strReturn.Append("</MinUnitName>");
                    strReturn.Append("<MinUnit class=\"MinUnit\" display=\"none\">");
                    strReturn.Append("<![CDATA[\n " + HtmlText(rowTmp["Unit"]) + "\n]]>");
                    strReturn.Append("</MinUnit>");
                    strReturn.Append("<UnitConvertRate class=\"UnitConvertRate\" display=\"none\">");
                    // The rate is the constant 1d, which concatenation writes as "1", not the
                    // "1.00" the other grids' {0:F} format would give. This matches MinUnitName
                    // being the same UnitName as the Unit cell.
                    strReturn.Append("<![CDATA[\n " + 1d + "\n]]>");
                    strReturn.Append("</UnitConvertRate>");

                    strReturn.Append("</Item>");
                }
                strReturn.Append("</TABLE>");

                // The result is escaped the same way as in the other grids.
                return (GlobalObject.escape(strReturn.ToString()));

            }
            catch (Exception ex)
            {
                // The error path matches the other grids: the escaped exception message is
                // returned in place of the TABLE markup.
                ErrString = ex.Message;
            }
            return GlobalObject.escape(ErrString);

        }

    }
}
