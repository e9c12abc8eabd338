/*
 * Serves the develop charge summary page and the AJAX methods it calls for paging, attachments and
 * deletion. Permission code 30356503, read through AuthorizationNoMsg, decides whether the upload
 * link (Modify) and the delete links and actions (Delete) are offered; several methods recompute
 * the operationMenu and deleteMenu flags themselves. Query builds an escaped XML page of summary
 * rows with numbered checkboxes and attachment lists. GetEditList, QueryFile and Delete work on
 * System_File rows and choose the connection by the UsingDBAccess setting. DelDevelop removes the
 * selected summaries together with their details in one ordered SQL batch.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Text;
using System.Data;
using WyglClass.Charge;
using BelleRia.Base;
using BelleRia;
using BelleRia.Ado;

namespace WebRoot.PropertyManagement.charge.Develop
{
    public class DevelopSummary : BasePage
    {
        protected System.Web.UI.HtmlControls.HtmlForm paramForm;
        /// <summary>
        /// 1 when the user holds Modify permission for code 30356503, otherwise 0; controls the
        /// upload link in Query.
        /// </summary>
        protected int operationMenu = 0;
        /// <summary>
        /// 1 when the user holds Delete permission for the same code, otherwise 0; controls delete
        /// links in attachment lists.
        /// </summary>
        protected int deleteMenu = 0;
        protected TextBox txtBatchID;
        protected void Page_Load(object sender, EventArgs e)
        {

            AjaxPro.Utility.RegisterTypeForAjax(typeof(DevelopSummary));
            AuthorizationNoMsg info = new AuthorizationNoMsg("30356503");
            operationMenu = info.Modify ? 1 : 0;
            deleteMenu = info.Delete ? 1 : 0;
        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public string Query(int PageSize, int CurrentPage, string Condition)
        {
            // The flags are set again here rather than taken from Page_Load, so each Query call
            // reflects the permission read at that call.
            AuthorizationNoMsg info = new AuthorizationNoMsg("30356503");
            deleteMenu = info.Delete ? 1 : 0;
            operationMenu = info.Modify ? 1 : 0;
            StringBuilder TableData = new StringBuilder();
            // A non-positive size becomes 20, and the 1-based page is made 0-based and never goes
            // below 0.
            PageSize = PageSize > 0 ? PageSize : 20;
            CurrentPage--;
            CurrentPage = CurrentPage < 0 ? 0 : CurrentPage;
            // The total count and the page of rows both filter by Condition and by the session's
            // UserID; GetDevelopCharge receives the 0-based page.
            int count = new ChargeDevelop().GetTotalDevelopByBatchName
                (Condition, Session["UserID"].ToString());
            TableData.Append("<TABLE>");
            TableData.Append("<Count>" + count + "</Count>");
            TableData.Append("<PageSize>" + PageSize.ToString() + "</PageSize>");
            TableData.Append("<CurrentPage>" + CurrentPage.ToString() + "</CurrentPage>");

            // Offset of the first row on this page, used to number rows: with PageSize 20 and
            // client page 2, id is 20, so the rows are numbered 21, 22 and so on.
            int id = PageSize * CurrentPage;

            DataTable dt = new ChargeDevelop().GetDevelopCharge
                (PageSize, CurrentPage, Condition, Session["UserID"].ToString());
            int ids = 0;
            foreach (DataRow row in dt.Rows)
            {
                TableData.Append("<Item>");
                TableData.Append("<ID CLASS=\"Col0\" CID=\"" + row["ID"].ToString() + "\">");
                // Rows with any paid or prepaid amount get a checkbox value prefixed with 'a', so
                // the client can tell them apart from rows where nothing is paid.
                if (BelleRia.Base.PublicFuction.CNullToDec(row["ActualChargePaid"]) == 0
                    && BelleRia.Base.PublicFuction.CNullToDec(row["ActualPreChargePaid"]) == 0)
                {
                    TableData.Append("<![CDATA[\n<input type=checkbox value='" + row["ID"].ToString() + "' ID=\"CID" + row["ID"].ToString() + "\" name=\"CID\" style=\"border:0:padding:0;background:null;\">\n]]>");
                }
                else
                {
                    TableData.Append("<![CDATA[\n<input type=checkbox value='a" + row["ID"].ToString() + "' ID=\"CID" + row["ID"].ToString() + "\" name=\"CID\" style=\"border:0:padding:0;background:null;\">\n]]>");
                }
             
                TableData.Append((id + ids+1)+"</ID>");
                TableData.Append("<PrecinctName>");
                TableData.Append("<![CDATA[\n");
                TableData.Append(PublicFuction.CNullToStr(row["HouseName"]));
                TableData.Append("\n]]>");
                TableData.Append("</PrecinctName>");
                TableData.Append("<ShouldCharge>");
                TableData.Append("<![CDATA[\n");
                // The second argument of showDetail identifies the column clicked: 1 for
                // should-charge, 2 for paid and 3 for prepaid.
                TableData.Append("<a href=\"javascript:showDetail(" + row["ID"].ToString() + ",1)\">"+PublicFuction.CNullToStr(row["ActualShouldCharge"])+"</a>");
                TableData.Append("\n]]>");
                TableData.Append("</ShouldCharge>");
                TableData.Append("<ChargePaid>");
                TableData.Append("<![CDATA[\n");
                TableData.Append("<a href=\"javascript:showDetail(" + row["ID"].ToString() + ",2)\">" + PublicFuction.CNullToStr(row["ActualChargePaid"]) + "</a>");
                TableData.Append("\n]]>");
                TableData.Append("</ChargePaid>");
                TableData.Append("<PreChargePaid>");
                TableData.Append("<![CDATA[\n");
                TableData.Append("<a href=\"javascript:showDetail(" + row["ID"].ToString() + ",3)\">" + PublicFuction.CNullToStr(row["ActualPreChargePaid"]) + "</a>");
                TableData.Append("\n]]>");
                TableData.Append("</PreChargePaid>");
                TableData.Append("<DevelopBatchName>");
                TableData.Append("<![CDATA[\n");
                TableData.Append(PublicFuction.CNullToStr(row["DevelopBatchName"]));
                TableData.Append("\n]]>");
                TableData.Append("</DevelopBatchName>");
                TableData.Append("<CreateDate>");
                TableData.Append("<![CDATA[\n");
                TableData.Append(BelleRia.Base.PublicFuction.CNullToDateString(row["CreateDate"]));
                TableData.Append("\n]]>");
                TableData.Append("</CreateDate>");

                TableData.Append("<FileID id=\"FF" + row["ID"].ToString() + "\">");
                TableData.Append("<![CDATA[\n");
                // A FileID of 0 leaves the attachment cell empty; otherwise SystemFile renders the
                // list, with delete links governed by deleteMenu.
                if (PublicFuction.CNullToInt64(row["FileID"]) != 0)
                {
                    TableData.Append(new SystemFile().GetEditList(PublicFuction.CNullToInt64(row["FileID"]), deleteMenu));
                }
                else
                { TableData.Append(""); }
                TableData.Append("\n]]>");
                TableData.Append("</FileID>");
                TableData.Append("<Operation>");
                TableData.Append("<![CDATA[\n");
                if (operationMenu == 1)
                {
                    // The upload link carries the row's FileID, which is 0 when no attachment
                    // group exists yet.
                    TableData.Append("<a href=\"javascript:FileUpload('" + PublicFuction.CNullToInt64(row["FileID"]) + "')\" id=\"a_" + row["ID"].ToString() + "\" class=\"Blue\">上传附件</a>");
                }
                else
                {
                    TableData.Append("");
                }
                TableData.Append("\n]]>");
                TableData.Append("</Operation>");
                TableData.Append("</Item>");
                ids++;
            }
            TableData.Append("</TABLE>");
            return Microsoft.JScript.GlobalObject.escape(TableData.ToString());
        }


        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public string GetResID(string HouseID)
        {
            // The first row is read without a count check, so the house ID has to exist.
            string strSql = "select ResKind from CRM_HouseInfo where ID=@HouseID";
            ParameterList param = new ParameterList();
            param.addParameter("@HouseID", System.Data.SqlDbType.VarChar, 50, (object)HouseID ?? DBNull.Value);
            DataTable dt = new DataTable();
            DataSource.Query(strSql, param, dt);
            return PublicFuction.CNullToStr(dt.Rows[0][0]);
        }
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public void DelPatch(long id)
        {
            AuthorizationNoMsg info = new AuthorizationNoMsg("30356503");
            // Without Delete permission the call returns silently and the caller gets no error.
            if (!info.Delete)
            {
                return;
            }
            new ChargeDevelop().DelPatchByID(id);
        }
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public void UpdateService(int fileID, int businessID)
        {
            // Passes businessID, widened to long, and fileID on to UpdateFileID.
            new WyglClass.Charge.ChargeDevelop().UpdateFileID((long)businessID, fileID);
        }
        /// <summary>
        /// 附件管理删除
        /// </summary>
        /// <param name="id"></param>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public void DelFile(long id)
        {
            AuthorizationNoMsg info = new AuthorizationNoMsg("30356503");
            if (!info.Delete)
            {
                return;
            }
            Delete(id);
        }
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public string GetEditList(long FileID)
        {
            // Renders the attachments of one FileID as HTML divs, with a delete link in each only
            // when the user holds Delete permission.
            AuthorizationNoMsg info = new AuthorizationNoMsg("30356503");
            deleteMenu = info.Delete ? 1 : 0;
            SystemFile sf = new SystemFile();
            StringBuilder s = new StringBuilder();
            DataTable dt = QueryFile(FileID);
            // An application at the site root has the path "/", which becomes empty so that links
            // start with a single slash; an application under /app gets links of the form
            // /app/url.
            string appPath = System.Web.HttpContext.Current.Request.ApplicationPath == "/" ? "" : System.Web.HttpContext.Current.Request.ApplicationPath;
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // The anchor id carries the encrypted row ID, while the div id and the delete link
                // use the plain ID.
                string fileSYId = BelleRia.Base.PublicFuction.Encrypt(dt.Rows[i]["ID"].ToString());
                s.Append("<div id=\"div_" + dt.Rows[i]["ID"].ToString() + "\">");

                s.Append("<a href=\"" + appPath + "/" + HttpUtility.HtmlAttributeEncode(dt.Rows[i]["url"].ToString()) + "\" class=\"File\" id=\"" + fileSYId
                    + "\" url=\"" + HttpUtility.HtmlAttributeEncode(dt.Rows[i]["url"].ToString()) + "\"><span class=\"ico\" style=\"background-image:url("
                    + appPath + "/images/file/" + sf.GetFileType
                    (dt.Rows[i]["FileName"].ToString()) + ");\"></span>");
                s.Append(sf.GetFileName(dt.Rows[i]));
                s.Append("</a>");
                if (deleteMenu == 1)
                {
                    s.Append("<a href=\"#\" id=F" + dt.Rows[i]["ID"].ToString()
                        + " onclick=\"Del('" + dt.Rows[i]["ID"].ToString() + "',event)\">删除</a>");
                }
                s.Append("</div>");
            }
            return s.ToString();
        }
        /// <summary>
        /// 查询附件
        /// </summary>
        /// <param name="FileID"></param>
        /// <returns></returns>
        public DataTable QueryFile(long FileID)
        {
            // A FileID of 0 returns an empty table without touching the database.
            if (FileID == 0)
            {
                return new DataTable();
            }

            // When UsingDBAccess is "1", the query runs on a connection built from the decrypted
            // connection string for database 1. When the setting is missing or has any other
            // value, the default data source is used.
            string useDBAccess = System.Configuration.ConfigurationSettings.AppSettings["UsingDBAccess"] != null ? System.Configuration.ConfigurationSettings.AppSettings["UsingDBAccess"] : "0";
            string select = @"select * from System_File With(NOLOCK) where FileID=@FileID";
            DataTable dt = new DataTable();
            ParameterList param = new ParameterList();
            param.addParameter("@FileID", System.Data.SqlDbType.BigInt, 0, FileID);
            string cs = new DBAccessPageUrl().GetServerConnStringByDBID(1);
            if (useDBAccess == "1")
            {
                System.Data.SqlClient.SqlConnection myCn = new System.Data.SqlClient.SqlConnection(PublicFuction.Decrypt(cs));
                DataSource.Query(myCn, select, param, dt);
            }
            else
            {
                DataSource.Query(select, param, dt);
            }
            DataTable rst = dt.Copy();
            DataView dataView = dt.DefaultView;
            // Rows come back ordered by OrderNO through the view's ToTable copy.
            dataView.Sort = "OrderNO";
            rst = dataView.ToTable();

            dt.Dispose();
            dataView.Dispose();
            return rst;
        }
        /// <summary>
        /// 删除数据库信息数据表
        /// </summary>
        /// <param name="id">删除的Id</param>
        public ReturnCode Delete(long id)
        {
            // The connection is chosen the same way as in QueryFile, and the ReturnCode from the
            // execute is passed back to the caller.
            string useDBAccess = System.Configuration.ConfigurationSettings.AppSettings["UsingDBAccess"] != null ? System.Configuration.ConfigurationSettings.AppSettings["UsingDBAccess"] : "0";
            string delete = "DELETE System_File " +
                               "WHERE 1=1 " +
                               " AND ID=" + id;
            string cs = new DBAccessPageUrl().GetServerConnStringByDBID(1);
            if (useDBAccess == "1")
            {
                System.Data.SqlClient.SqlConnection myCn = new System.Data.SqlClient.SqlConnection(PublicFuction.Decrypt(cs));
                return DataSource.Execute(myCn, delete, null);
            }
            else
            {
                return DataSource.Execute(delete, null);
            }

        }
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public string DelDevelop(string CIDs)
        {
            AuthorizationNoMsg info = new AuthorizationNoMsg("30356503");
            if (!info.Delete)
            {
                return "操作失败:无删除权限";
            }
            try
            {
                // The order of the statements matters. Paid rows linked through ShouldDevelopID
                // are deleted while their should-charge rows still exist for the join to find
                // them. The import batch is flagged canceled before the summary rows holding its
                // BatchID are deleted. CIDs is a comma-separated list of summary IDs split by
                // f_splitstr.
                string sql = @"declare @DevelopChargeID varchar(500)
set @DevelopChargeID=@CIDs
--删除应付对应的已付数据
delete from Wygl_Charge_DevelpChargeDetail where isnull(ShouldDevelopID,0) in(select b.ID from Wygl_Charge_DevelpCharge a with(nolock)
inner join Wygl_Charge_DevelpChargeDetail b with(nolock)
on a.ID=b.DevelpChargeID where a.ID in(select F1 from dbo.f_splitstr(@DevelopChargeID,',')))
--删除应付数据
delete from Wygl_Charge_DevelpChargeDetail where ID in(select b.ID from Wygl_Charge_DevelpCharge a with(nolock)
inner join Wygl_Charge_DevelpChargeDetail b with(nolock)
on a.ID=b.DevelpChargeID where a.ID in(select F1 from dbo.f_splitstr(@DevelopChargeID,',')))
--删除批次
update System_DataImportBatch set IsCanceled=1 where ID in(select BatchID from Wygl_Charge_DevelpCharge where ID in(select F1 from dbo.f_splitstr(@DevelopChargeID,',')))
--删除汇总数据
delete from Wygl_Charge_DevelpCharge where ID in(select F1 from dbo.f_splitstr(@DevelopChargeID,','))";
                ParameterList param = new ParameterList();
                // A null CIDs is bound as an empty string in a VarChar(500) parameter.
                param.addParameter("@CIDs", System.Data.SqlDbType.VarChar, 500, CIDs ?? "");
                DataSource.Execute(sql, param);
                return "操作成功";
            }
            catch (Exception ex)
            {
                // Failures come back as text that starts with the failure prefix, rather than
                // being thrown.
                return "操作失败:" + ex.Message;
            }
        }
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public void UnLock(string rowId)
        {
            // rowId goes through CNullToInt64 before being passed with the constant 2 to
            // ChargeOperatorLock.UnLock.
            new ChargeOperatorLock().UnLock(2, PublicFuction.CNullToInt64(rowId));
        }
    }
}
