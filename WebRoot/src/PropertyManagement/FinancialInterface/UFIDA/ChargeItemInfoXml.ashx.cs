/*
 * Serves charge items to the browser as an XML list of option elements inside a complete root,
 * with the ID as the value and the item name in a CDATA block. ProcessRequest reads the query
 * parameters and picks one of three writers: WriteRowChargeStandard for type-ID or Type requests,
 * WriteRows for plain lists, and WriteRowsHouse for lists tied to a house. Each writer first
 * resolves a per-database connection string through SubConnStringRouteByDBID using DbID, then
 * queries that database. Each writer ends with Response.End, so the first writer that runs is the
 * only one whose output is sent.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data;
using System.Text;
using System.Data.SqlClient;
using System.Configuration;
using BelleRia;
using BelleRia.Base;
using BelleRia.Ado;

namespace WebRoot.PropertyManagement.FinancialInterface.UFIDA
{
    public class ChargeItemInfoXml : IHttpHandler
    {
        public void ProcessRequest(HttpContext context)
        {
            context.Response.ContentType = "text/xml";
            string HouseID=PublicFuction.CNullToStr(context.Request["HouseID"]);
            string Condition=PublicFrame.FormatCondition(PublicFuction.CNullToStr(context.Request["Condition"]));
            string type = PublicFuction.CNullToStr(context.Request["Type"]);
            string DbID = PublicFuction.CNullToStr(context.Request["DbID"]);
            string ChargeItemTypeID = PublicFuction.CNullToStr(context.Request["ChargeItemTypeID"]);

            // Checked first, so a ChargeItemTypeID request wins over Type and HouseID, because
            // Response.End in the writer stops the rest of this method.
            if (!string.IsNullOrEmpty(ChargeItemTypeID))
            {
                // Keeps only the comma-separated entries that parse as long, after trimming; for
                // example "3, x ,5" becomes "3,5".
                string SafeTypeIDs = string.Join(",", ChargeItemTypeID.Split(',').Select(s => s.Trim()).Where(s => { long v; return long.TryParse(s, out v); }).ToArray());
                string Temp = " And  A.ChargeItemTypeID IN(" + SafeTypeIDs + ") ";
                // Opens two nested IN subqueries: items that have a charge standard on a top-level
                // house (ParentID=0) or on any house whose AncestorID contains "|id|" of that
                // top-level house. The parentheses stay open here and are closed by one of the two
                // branches below.
                Temp += " and a.id in(\r\nselect distinct ChargeItemID from Wygl_Charge_ChargeStandard  with (nolock) where HouseID in(\r\nSelect A.ID from CRM_HouseInfo A  with (nolock) \r\nLeft join CRM_HouseInfo b  with (nolock) on b.AncestorID like +'%|'+convert(varchar(20),a.ID)+'|%' OR A.ID=B.ID\r\nWhere a.ParentID=0";
                if (!string.IsNullOrEmpty(HouseID))
                {
                    // Single quotes in HouseID are doubled, and the whole value becomes one quoted
                    // literal, so "12" gives B.ID in('12'). The two closing parentheses end both
                    // subqueries before the IsWork filter is added.
                    Temp = Temp + " And  B.ID in('" + HouseID.Replace("'", "''") + "')))  and isnull(a.IsWork,'1')='1'";
                }
                else
                {
                    Temp += "))  and isnull(a.IsWork,'1')='1'";
                }
                // Passing "1" makes the option text the plain ChargeItemName instead of the name
                // with the tax rate.
                WriteRowChargeStandard(context, Temp, DbID, "1");
            }

            // Any non-empty Type sends the standard listing filtered by the formatted Condition,
            // and the request ends there.
            if(type!="")
            {
                WriteRowChargeStandard(context, Condition, DbID);
            }
            // Only reached when neither branch above wrote a response.
            if (string.IsNullOrEmpty(HouseID))
            {
                WriteRows(context, Condition, DbID);
            }
            else
            {
                WriteRowsHouse(context, HouseID, Condition, DbID);
            }
        }
        
        /// <summary>
        /// False, so ASP.NET creates a new handler instance for each request.
        /// </summary>
        public bool IsReusable
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// 根据DBID获取指定数据库的链接字符串
        /// </summary>
        /// <param name="DBID"></param>
        /// <returns></returns>
        private string SubConnStringRouteByDBID(string DBID)
        {
            //初始化
            string ConnRoute="";
            // The main connection string is stored encrypted in AppSettings and is decrypted
            // before use.
            string strConnsql = PublicFuction.Decrypt(ConfigurationSettings.AppSettings["ConnectionString"].ToString());
            SqlConnection Conn = new SqlConnection(strConnsql);
            string sql="SELECT ConnString FROM Wygl_System_SubConnConfig  with(nolock) WHERE DBID=@DBID";

            ParameterList pl = new ParameterList();
            pl.addParameter("@DBID", SqlDbType.VarChar, 0, DBID);
            DataTable dt = new DataTable();
            DataSource.Query(Conn, sql, pl, dt);
            // With no row for this DBID, the result stays an empty string. Callers decrypt the
            // result before opening their connection, so the stored ConnString is expected in
            // encrypted form.
            if (dt.Rows.Count > 0)
            {
                ConnRoute = PublicFuction.CNullToStr(dt.Rows[0]["ConnString"]);
            }
            return ConnRoute;
        }
        /// <summary>
        /// 入参编辑
        /// </summary>
        /// <param name="context"></param>
        /// <param name="Condition"></param>
        private void WriteRows(HttpContext context, string Condition, string DbID)
        {
            string ConnSubStr=SubConnStringRouteByDBID(DbID);
            SqlConnection SubConn = new SqlConnection(PublicFuction.Decrypt(ConnSubStr));
            DataTable dt = new DataTable();
            // Condition is appended as-is after "where 1=1", so it must begin with a connective
            // such as " and". Items whose IsWork is NULL count as active.
            string sql = @"select ID,ChargeItemName from Wygl_Charge_ChargeItem A  where 1=1 " + Condition + " and isnull(IsWork,'1')='1' ";
            DataSource.Query(SubConn, sql, null, dt);

            //配置数据集xml
            StringBuilder str = new StringBuilder();
            str.Append("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
            str.Append("<complete>");
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // When the query returns exactly one row, that option is marked selected, so
                    // the list preselects the only choice. With zero rows, the output is an empty
                    // complete element.
                    if (dt.Rows.Count == 1)
                    {

                        str.Append("<option  selected='selected' value=\"" + dt.Rows[i]["ID"].ToString() + "\"><![CDATA[" + dt.Rows[i]["ChargeItemName"].ToString() + "]]></option>");
                    }
                    else
                    {

                        str.Append("<option value=\"" + dt.Rows[i]["ID"].ToString() + "\"><![CDATA[" + dt.Rows[i]["ChargeItemName"].ToString() + "]]></option>");
                    }
                }
            }
            str.Append("</complete>");

            // Clear drops any output written earlier in the request, so the response holds only
            // this XML.
            context.Response.Clear();
            context.Response.Write(str.ToString());
            context.Response.End();
        }
        /// <summary>
        /// 出参编辑
        /// </summary>
        /// <param name="context"></param>
        /// <param name="Condition"></param>
        private void WriteRowChargeStandard(HttpContext context, string Condition, string DbID, string type = "0")
        {
            string ConnSubStr = SubConnStringRouteByDBID(DbID);
            SqlConnection SubConn = new SqlConnection(PublicFuction.Decrypt(ConnSubStr));
            DataTable dt = new DataTable();
            WyglClass.Charge.ChargeItem charge = new WyglClass.Charge.ChargeItem();
            #region 查询代码
            //从数据库获取数据
            string where = Condition;
            //考虑到权限问题,管理员设置了角色下的收费项目权限后才会用到这个.
            string strSql = @" declare @count int 
set @count=1
if exists(select * from  System_RoleChargeItem  with (nolock) where roleid in (select roleid from system_roleuser  with (nolock) where userid = @UserID))
begin
select @count=0
end	
select @count as NeedRoleCheck";
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.Int, 0, SystemUsers.UserID);
            // This check runs on the default connection given by DataSource (no connection
            // argument), while the item query below runs on SubConn. The batch always returns
            // exactly one row, which makes Rows[0] safe to read.
            DataSource.Query(strSql, pl, dt);
            // NeedRoleCheck is 0 when any of the user's roles has rows in System_RoleChargeItem.
            // In that case the list is narrowed to the items granted to those roles. Otherwise
            // every item that matches the condition is shown.
            if (PublicFuction.CNullToInt(dt.Rows[0][0]) == 0)
            {
                where += " and a.ID in (select ChargeItemID from System_RoleChargeItem where roleid in (select roleid from system_roleuser where userid = " + SystemUsers.UserID + ")) \n";
            }
            // ChargeItemName2 adds the tax rate in brackets, with NULL read as 0; for example
            // "Water" with no rate gives "Water[0]". ChargeItemName3 and ChargeItemName4 are
            // selected but not written out below.
            strSql = @" Select A.*,B.ParamValueName As ChargeItemTypeName,C.ParamValueName As MeterTypeName, 
 D.ParamValueName as ChargeItemClassName,E.ParamValueName as ChargeItemInTypeName,ISNULL(u1.UserName,'') AS OperatorUserName, 
 a.ChargeItemName+'['+CONVERT(VARCHAR,isnull(a.TaxRate,0))+']' AS ChargeItemName2,  case when isnull(a.IsWork,'1')!='1' then a.ChargeItemName+'[停用]' else  a.ChargeItemName end as ChargeItemName3,  a.ChargeItemName+'['+CONVERT(VARCHAR,isnull(a.TaxRate,0))+'|'+isnull(a.GoodsTaxNo,'')+']' AS ChargeItemName4 
 From Wygl_Charge_ChargeItem A  with (nolock) 
 Left Join System_ParamValue B  with (nolock) On B.ParamTypeID=30350000 And A.ChargeItemTypeID=B.ParamValue 
 Left Join System_ParamValue C  with (nolock) On C.ParamTypeID=30350001 And A.MeterTypeID=C.ParamValue 
 Left Join System_ParamValue D  with (nolock) On D.ParamTypeID=30350019 And A.ChargeItemClassID=D.ParamValue 
 Left Join System_ParamValue E  with (nolock) On E.ParamTypeID=30350020 And A.ChargeItemInTypeID=E.ParamValue 
 LEFT JOIN dbo.System_Users u1  with (nolock) ON u1.UserID = A.OperatorUserID 
 LEFT JOIN dbo.Wygl_Charge_ChargeItem_Class u2  with (nolock) ON u2.ID = A.ParentClassID 
 Where 1=1 
";
            if (where != null && !where.Equals(""))
            {
                strSql += where;
            }
            strSql += " Order By A.ChargeItem ";
            // A fresh table is needed so the NeedRoleCheck row is not mixed with the item rows.
            dt = new DataTable();
            DataSource.Query(SubConn, strSql, null, dt);
            #endregion

            //配置数据集xml
            StringBuilder str = new StringBuilder();
            str.Append("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");

            str.Append("<complete>");
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    if (dt.Rows.Count == 1)
                    {
                        // The type argument only picks the option text: "1" uses ChargeItemName,
                        // and any other value uses ChargeItemName2 with the rate.
                        if (type == "1")
                        {
                            str.Append("<option  selected='selected' value=\"" + dt.Rows[i]["ID"].ToString() + "\"><![CDATA[" + dt.Rows[i]["ChargeItemName"].ToString() + "]]></option>");
                        }
                        else
                        {
                            str.Append("<option  selected='selected' value=\"" + dt.Rows[i]["ID"].ToString() + "\"><![CDATA[" + dt.Rows[i]["ChargeItemName2"].ToString() + "]]></option>");
                        }
                    }
                    else
                    {
                        if (type == "1")
                        {
                            str.Append("<option value=\"" + dt.Rows[i]["ID"].ToString() + "\"><![CDATA[" + dt.Rows[i]["ChargeItemName"].ToString() + "]]></option>");
                        }
                        else
                        {
                            str.Append("<option value=\"" + dt.Rows[i]["ID"].ToString() + "\"><![CDATA[" + dt.Rows[i]["ChargeItemName2"].ToString() + "]]></option>");
                        }
                    }
                }
            }
            str.Append("</complete>");

            context.Response.Clear();
            context.Response.Write(str.ToString());
            context.Response.End();
        }
        /// <summary>
        /// 入参编辑
        /// </summary>
        /// <param name="context"></param>
        /// <param name="Condition"></param>
        private void WriteRowsHouse(HttpContext context,string HouseID,string Condition, string DbID)
        {
            string strConnsql = SubConnStringRouteByDBID(DbID);
            SqlConnection Conn = new SqlConnection(PublicFuction.Decrypt(strConnsql));
            string where = "";
            //考虑到权限问题,管理员设置了角色下的收费项目权限后才会用到这个.
            string strSql = @" declare @count int 
set @count=1
if exists(select * from  System_RoleChargeItem  with (nolock) where roleid in (select roleid from system_roleuser with (nolock)  where userid = @UserID))
begin
select @count=0
end	
select @count as NeedRoleCheck";
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.Int, 0, SystemUsers.UserID);
            DataTable dt = new DataTable();
            // Same role check as in WriteRowChargeStandard, on the default connection. Here the
            // role filter text is added right after the WHERE clause.
            DataSource.Query(strSql, pl, dt);
            if (PublicFuction.CNullToInt(dt.Rows[0][0]) == 0)
            {
                where += " and a.ID in (select ChargeItemID from System_RoleChargeItem  with (nolock) where roleid in (select roleid from system_roleuser  with (nolock) where userid = " + SystemUsers.UserID + ")) \n";
            }
            
            // Looks up the house's PrecinctID first. If no house row matches, @PrecinctID stays
            // NULL, the b.HouseID comparison is never true, and the list comes back empty.
            strSql = " DECLARE @PrecinctID BIGINT \r\n";
            strSql += " select @PrecinctID=PrecinctID from CRM_HouseInfo  with (nolock) where ID = @HouseID \r\n";
            // DISTINCT collapses duplicates, because an item joined to several charge standards
            // would otherwise appear once for each standard.
            strSql += " SELECT DISTINCT a.ID,a.ChargeItemName FROM Wygl_Charge_ChargeItem a  with (nolock) \r\n";
            strSql += " INNER JOIN Wygl_Charge_ChargeStandard b  with (nolock) ON a.id=b.ChargeItemID \r\n";
            //忽略状态为否的费项发到k3
            SystemParamValue paramValue = new SystemParamValue();
            // When this system parameter is "1", items whose IsWork is set to anything other than
            // '1' are left out. Otherwise all items are listed, whatever their IsWork value.
            string IgnoreStatu = paramValue.GetParamValue(3035402080, 1);
            if (IgnoreStatu.Equals("1"))
            {
                strSql += " Where isnull(a.IsWork,'1')='1' " + where;
            }
            else 
            {
                strSql += " Where 1=1 " + where;
            }
            // Standards are matched against the house's precinct, not the house ID itself. A
            // HouseID of "0" skips this filter and lists items from all standards.
            if (!string.IsNullOrEmpty(HouseID) && HouseID != "0")
            {
                strSql += " and b.HouseID=@PrecinctID ";
            }
            if(!string.IsNullOrEmpty(Condition))
            {
                // Condition comes last, after the role and precinct filters, so it must start with
                // a connective such as " and".
                strSql+=Condition;
            }
            dt = new DataTable();
            ParameterList ChargeInfo1 = new ParameterList();
            // HouseID is bound as a parameter here, unlike the quoted literal used in
            // ProcessRequest.
            ChargeInfo1.addParameter("@HouseID", SqlDbType.VarChar, 0, HouseID);
            DataSource.Query(Conn, strSql, ChargeInfo1, dt);

            //配置数据集xml
            StringBuilder str = new StringBuilder();
            str.Append("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");

            str.Append("<complete>");
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    if (dt.Rows.Count == 1)
                    {

                        str.Append("<option  selected='selected' value=\"" + dt.Rows[i]["ID"].ToString() + "\"><![CDATA[" + dt.Rows[i]["ChargeItemName"].ToString() + "]]></option>");
                    }
                    else
                    {

                        str.Append("<option value=\"" + dt.Rows[i]["ID"].ToString() + "\"><![CDATA[" + dt.Rows[i]["ChargeItemName"].ToString() + "]]></option>");
                    }
                }
            }
            str.Append("</complete>");

            context.Response.Clear();
            context.Response.Write(str.ToString());
            context.Response.End();
        }
    }
}
