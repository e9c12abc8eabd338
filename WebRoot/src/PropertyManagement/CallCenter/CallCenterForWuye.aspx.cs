/*
 * Receives a service request posted as form fields and saves it as one work-order record.
 * Page_Load checks that building, contact person and contact phone are present. It then resolves
 * the building name to a precinct ID through GetPrecinctID and packs every column into one string
 * of name∝value§ pairs. Save passes that string to PublicFunction.Str2HashTable and inserts the
 * result through Record.Add. The caller gets a reply whose success flag depends on Save returning
 * exactly "100". Add builds a single transactional INSERT into CRM_Record from a Hashtable, first
 * setting CustomerID, LogID and ToCheckDate as SQL variables.
 */
using System;
using System.Data;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Text;
using BelleRia.Ado;
using ServiceLib.CallCenter;
using BelleRia.Base;

namespace webroot.PropertyManagement.CallCenter
{
    public partial class CallCenterForWuye : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {


            Encoding encode = this.Request.ContentEncoding;
            string encodeNm = encode.EncodingName;
            //param : building
            //param : house
            //param : contactMan
            //param : contactTel
            //param : content
            //param : createTime
            //param : soundURL

            string precinct = this.Request.Form["building"];
            string house = this.Request.Form["house"];
            string contactMan = this.Request.Form["contactMan"];
            string contactTel = this.Request.Form["contactTel"];
            string strContent = this.Request.Form["content"];
            string createTime = this.Request.Form["createTime"];

            string soundURL = this.Request.Form["soundURL"];

            BelleRia.Ado.SystemCompany CompanyField = new BelleRia.Ado.SystemCompany();
            bool isWuYeCompany = CompanyField.CompanyID == 26;




            // The checks run in order, and the first missing field among building, contact person
            // and contact phone decides the one message written. House, title and content are
            // optional. These branches only write the message and let the page go on rendering,
            // while the success path clears and ends the response.
            if (string.IsNullOrEmpty(precinct))
            {
                Response.Write("项目名称不能为空!");

            }
            else if (string.IsNullOrEmpty(contactMan))
            {
                Response.Write("联系人!");
            }
            else if (string.IsNullOrEmpty(contactTel))
            {
                Response.Write("联系电话不能为空!");
            }
            else
            {
                System.Text.StringBuilder mapField = new System.Text.StringBuilder();
                // GetPrecinctID returns 0 when no building matches, so the record is still saved,
                // with PrecinctID 0.
                int precinctId = GetPrecinctID(precinct);
                string title = PublicFuction.CNullToStr(Request.Form["title"]);
                // The house is appended in brackets, so title "Leak" and house "3-201" give
                // "Leak[3-201]".
                title = title + "[" + house + "]";

                // An empty content falls back to the composed title. The title holds at least the
                // brackets, so Content is never stored empty.
                if (string.IsNullOrEmpty(strContent))
                {
                    strContent = title;
                }

                // Removes one trailing slash: "a/b/" becomes "a/b". LastIndexOf finds that final
                // slash because EndsWith has just confirmed it is there.
                if (!string.IsNullOrEmpty(soundURL) && soundURL.EndsWith("/"))
                {
                    soundURL = soundURL.Remove(soundURL.LastIndexOf("/"));
                }

                // HouseID is written empty. CreateTime takes the server clock rather than the
                // posted createTime.
                mapField.Append("Title").Append("∝").Append(title).Append("§");
                mapField.Append("PrecinctID").Append("∝").Append(precinctId).Append("§");
                mapField.Append("HouseID").Append("∝").Append("").Append("§");
                mapField.Append("HouseName").Append("∝").Append(house).Append("§");
                mapField.Append("ContactName").Append("∝").Append(contactMan).Append("§");
                mapField.Append("CallInPhone").Append("∝").Append(contactTel).Append("§");
                mapField.Append("CallerNum").Append("∝").Append(contactTel).Append("§");
                mapField.Append("Content").Append("∝").Append(strContent).Append("§");
                mapField.Append("CreateTime").Append("∝").Append(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")).Append("§");
                mapField.Append("SoundURL").Append("∝").Append(soundURL).Append("§");
                // Kind, KindID, Status, CreateUserID and IsFromWuye get fixed values for every
                // request through this page.
                mapField.Append("Kind").Append("∝").Append("8").Append("§");
                mapField.Append("KindID").Append("∝").Append("8").Append("§");
                mapField.Append("Status").Append("∝").Append("1").Append("§");
                mapField.Append("CreateUserID").Append("∝").Append("1").Append("§");
                mapField.Append("IsFromWuye").Append("∝").Append(1).Append("§");

                // Only the exact text "100" counts as success. Any other code or message from Save
                // is reported as a failure, with that text as data.
                string returnResult = Save(mapField.ToString());
                string responseData = "";
                if (returnResult.Equals("100"))
                {
                    // The reply uses unquoted keys, so it is a JavaScript object literal rather
                    // than strict JSON.
                    responseData = "{success:true, data: ''}";
                }
                else
                {
                    responseData = "{success:false, data: '" + returnResult + "'}";
                }
                // Clear drops anything already buffered and End stops further processing, so the
                // client receives only this reply.
                Response.Clear();
                Response.Write(responseData);
                Response.End();
            }
        }

        /// <summary>
        /// 获取项目ID
        /// </summary>
        /// <param name="precinctName">项目名称</param>
        /// <returns></returns>
        private int GetPrecinctID(string precinctName)
        {
            int result = 0;
            ReturnCode rc = new ReturnCode();
            // Matches every level-1 CRM_HouseInfo row whose ResName contains the given name
            // anywhere, so a short name can match several buildings.
            string sqlStr = "select ID from CRM_HouseInfo where ResName like '%' + @PrecinctName + '%' and Level=1";
            ParameterList pl = new ParameterList();
            pl.addParameter("PrecinctName", SqlDbType.NVarChar, 100, precinctName);
            DataTable dt = new DataTable();
            rc = BelleRia.DataSource.Query(sqlStr, pl, dt);
            // When several rows match, the first one returned wins. A failed query (Code not above
            // 0) or no match leaves the result at 0.
            if (rc.Code > 0 && dt.Rows.Count > 0)
            {
                result = Convert.ToInt32(dt.Rows[0]["ID"]);
            }
            return result;
        }
        /// <summary>
        /// 保存工单
        /// </summary>
        /// <param name="SaveString"></param>
        /// <returns></returns>
        public string Save(string SaveString)
        {
            ReturnCode rc = new ReturnCode();
            Hashtable ht = PublicFunction.Str2HashTable(SaveString); ;
            // Calls Record.Add, not the Add method below. A positive code comes back as its number
            // text and anything else as the Summary message.
            rc = new Record().Add(ht);
            if (rc.Code > 0)
            {
                return rc.Code.ToString();
            }
            return rc.Summary;
        }
        public ReturnCode Add(Hashtable ht)
        {
            ReturnCode rc = new ReturnCode();

            StringBuilder sbKeys = new StringBuilder("");
            StringBuilder sbValues = new StringBuilder("");
            // The batch declares @CustomerID, @LogID and @ToCheckDate so the INSERT can use them.
            // CustomerID is written as a 64-bit number, and LogID as the literal Null when the key
            // is absent.
            string strSql = @"Begin Transaction 
 Declare @CustomerID bigint,@LogID int,@ToCheckDate DateTime 
Select @CustomerID="
          + PublicFuction.CNullToInt64(ht["CustomerID"]) + @", 
@LogID=" + (ht["LogID"] == null ? "Null" : PublicFuction.CNullToInt(ht["LogID"]).ToString()) + @"
";
            // When a GUID is given, a CRM_CallInOut row with that Guid replaces @LogID only if its
            // LogID is not null. With no matching row the earlier value stays.
            if (ht["GUID"] != null)
            {
                strSql = strSql + @"Select Top 1 @LogID=(Case When LogID Is Not Null Then LogID Else @LogID End ) From CRM_CallInOut Where Guid='" + PublicFuction.CStrToSqlStr(ht["GUID"].ToString()) + @"' 
";
            }
            // Only the text "1" sets @ToCheckDate to the server time; otherwise it stays NULL.
            if (ht["IsToCheck"] != null && ht["IsToCheck"].ToString().Equals("1"))
            {
                strSql += @" Select @ToCheckDate=GetDate() 
";
            }

            // These keys are removed because their values already live in the SQL variables, and
            // their columns are appended explicitly below. Keeping them would list the columns
            // twice.
            if (ht["CustomerID"] != null) ht.Remove("CustomerID");
            if (ht["LogID"] != null) ht.Remove("LogID");

            strSql = strSql + @"Insert Into CRM_Record
(";
            // Hashtable order is not defined, but each key and its value are appended in the same
            // pass, so columns and values stay aligned.
            IDictionaryEnumerator myEnumerator = ht.GetEnumerator();
            while (myEnumerator.MoveNext())
            {
                sbKeys.Append("[" + PublicFuction.CStrToSqlStr(myEnumerator.Key.ToString()) + "],");
                // Empty strings become SQL NULL. Other values go through CStrToSqlStr and are
                // written as quoted string literals.
                if (!myEnumerator.Value.ToString().Equals(""))
                {
                    sbValues.Append("'" + PublicFuction.CStrToSqlStr(myEnumerator.Value.ToString()) + "',");
                }
                else
                {
                    sbValues.Append("NULL,");
                }
            }
            // These three columns are always appended, so neither list is empty below. Substring
            // drops the final comma of each.
            sbKeys.Append("[CustomerID],[LogID],[ToCheckDate],");
            sbValues.Append("@CustomerID,@LogID,@ToCheckDate,");

            if (!sbKeys.ToString().Equals(""))
            {
                strSql = strSql + sbKeys.ToString().Substring(0, sbKeys.ToString().Length - 1) + @"
)Values(
" + sbValues.ToString().Substring(0, sbValues.ToString().Length - 1) + @")
";
            }

            // The variable setup and the insert run as one batch inside one transaction through a
            // single Execute call.
            strSql = strSql + @"Commit Transaction";
            rc = BelleRia.DataSource.Execute(strSql);
            return rc;
        }
    }
}
