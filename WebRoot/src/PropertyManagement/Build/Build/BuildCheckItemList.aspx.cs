/*
 * Backs the check-item list page. Plain requests dispatch on Action: GetInspectCount, Delete and
 * Grid each write a raw response and end it. Without an Action, ClassName is taken from the query
 * string. Grid returns one page of items as tag-based text. The AjaxPro methods return escaped
 * JSON of the same item query. GenerateQRCode writes one JPG per item under QR_PATH, named by item
 * ID, which is the URL GetJsonQR gives out for each item.
 */
using System;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data;
using BelleRia.Base;
using BelleRia.Tools;
using WyglClass.Build;
using BelleRia.Ado;
using AjaxPro;

namespace Webroot.PropertyManagement.Build.Build
{
    /// <summary>
    /// 点检项目管理
    /// </summary>
    public class BuildCheckItemList : BelleRia.Base.BasePage
    {
        /// <summary>
        /// Set from the query string only on a request without a recognised Action.
        /// </summary>
        protected string ClassName;
        /// <summary>
        /// Used both as a URL prefix in GetJsonQR and, with '/' swapped for the OS separator, as a
        /// folder under Server.MapPath("..") in GenerateQRCode. Both name images by item ID plus
        /// ".jpg", so the two uses must agree.
        /// </summary>
        protected string QR_PATH = "/upload/QRCode/BuildCheckItem/";           // 巡检二维码文件存放路径

        protected HtmlForm Form1;
        protected HtmlInputButton btnSearch;
        protected HtmlInputButton btnAdd;
        protected HtmlInputButton Button1;
        protected HtmlInputButton Button2;
        protected HtmlInputButton Button3;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Registers the [AjaxMethod] members for the page's script before any Action branch
            // runs.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(BuildCheckItemList));
            string action = Request["Action"];
            switch (action)
            {
                case "GetInspectCount":
                    GetInspectCount();
                    break;
                case "Delete":
                    Delete();
                    break;
                case "Grid":
                    Grid();
                    break;
                default:
                    ClassName = Request["ClassName"];
                    break;
            }
        }

        public void Delete()
        {
            long delID = PublicFuction.CNullToInt64(Request["ItemID"]);

            // The item name and the class AncestorName are read before deleting because the log
            // line below needs them after the row is gone. delID is converted to a number before
            // it is joined into the SQL.
            string strSql = "select a.ItemName,b.AncestorName from Wygl_Build_BuildCheckItem a,Wygl_Build_BuildClass b " +
                            " where a.BuildClassID=b.ID and a.ID=" + delID;
            DataTable dtItem = new DataTable();
            BelleRia.DataSource.Query(strSql, null, dtItem);
            string buildItemName = PublicFuction.CNullToStr(dtItem.Rows[0]["ItemName"]);
            string buildClassAllName = PublicFuction.CNullToStr(dtItem.Rows[0]["AncestorName"]);
            
            ReturnCode rr = new BuildCheckItem().delete(delID);
            // Deletion success here is code 1, not 100 as elsewhere. An empty response body tells
            // the client the delete worked.
            string result = (rr.Code == 1 ? "" : rr.Summary);
            //记录操作日志
            if ((rr.Code == 1))
            {
                // The operation log is written only after a successful delete.
                new SystemOperationLog().add("建筑分类：" + buildClassAllName + " 点检项目：" + buildItemName + " 被操作员删除");
            }

            Response.Clear();
            Response.Write(result);
            Response.End();
        }
        //删除点检项目时需判断该点检项目是否已被使用
        public void GetInspectCount()
        {
            // Writes the plain count of inspection records whose CheckItemID is this item as the
            // whole response body.
            long itemID = PublicFuction.CNullToInt64(Request["ItemID"]);
            int inspCount = new BuildCheckItemInspect().GetByQueryCount(" and A.CheckItemID=" + itemID);
            Response.Clear();
            Response.Write(inspCount);
            Response.End();
        }
        public void Grid()
        {
            int PageSize = PublicFuction.CNullToInt(Request["PageSize"]);
            int CurrentPage = PublicFuction.CNullToInt(Request["CurrentPage"]);
            // The client sends a 1-based page. It is made 0-based here and echoed back 0-based in
            // CurrentPage.
            CurrentPage--;
            long classID = PublicFuction.CNullToInt64(Request["ClassID"]);
            long houseID = PublicFuction.CNullToInt64(Request["HouseID"]);
            string itemStatus = PublicFuction.CNullToStr(Request["ItemStatus"]);

            DataTable dt = new BuildCheckItem().findItemByClassID(classID, houseID, itemStatus);
            StringBuilder sb = new StringBuilder();
            sb.Append("<TABLE>");
            // Count is the total number of rows for the filter, not the number on this page.
            sb.AppendFormat("<Count>{0}</Count>", dt.Rows.Count);
            sb.AppendFormat("<PageSize>{0}</PageSize>", PageSize);
            sb.AppendFormat("<CurrentPage>{0}</CurrentPage>", CurrentPage);
            // With PageSize 10, a requested page of 3 and 25 rows, CurrentPage is 2, so Start is
            // 20 and End is min(30, 25) = 25, giving rows 20 to 24.
            int Start = CurrentPage * PageSize;
            int End = System.Math.Min((CurrentPage + 1) * PageSize, dt.Rows.Count);
            for (int i = Start; i < End; i++)
            {
                DataRow dr = dt.Rows[i];
                int itemType = PublicFuction.CNullToInt(dr["InputType"]);
                sb.Append("<Item>");
                sb.AppendFormat("<ItemName>{0}</ItemName>", dr["ItemName"]);
                sb.AppendFormat("<ItemContent>{0}</ItemContent>", dr["ItemContent"]);
                sb.AppendFormat("<InputType>{0}</InputType>", GetInputTypeName(itemType));
                string minValue = "";
                string maxValue = "";
                string valueUnit = "";
                // Range and unit are only filled for numeric items (type 2). Other types get empty
                // tags.
                if (itemType == 2)
                {
                    minValue = NumFix(dr["MinValue"]);
                    maxValue = NumFix(dr["MaxValue"]);
                    valueUnit = dr["ValueUnit"].ToString();
                    
                }
                sb.AppendFormat("<MinValue>{0}</MinValue>", minValue);
                sb.AppendFormat("<MaxValue>{0}</MaxValue>", maxValue);
                sb.AppendFormat("<ValueUnit>{0}</ValueUnit>", valueUnit);
                // Status "0" shows as 启用. Any other value shows as 停用.
                sb.AppendFormat("<ItemStatus>{0}</ItemStatus>", (dr["ItemStatus"].ToString() == "0" ? "启用" : "停用"));
                sb.AppendFormat("<CheckItemClass>{0}</CheckItemClass>", GetCheckItemClassName(PublicFuction.CNullToInt(dr["CheckItemClass"])));
                sb.AppendFormat("<OrderID>{0}</OrderID>", dr["OrderID"]);
                sb.AppendFormat("<HouseName>{0}</HouseName>", dr["HouseName"]);

                string op = "";
                // Edit and delete links appear only when no house filter is set, or when the row
                // belongs to the filtered house. Other rows come back with an empty OP.
                if (houseID == 0 || houseID == PublicFuction.CNullToInt(dr["HouseID"]))
                {
                    op = "<a href='###' onclick='editItem(" + dr["ID"] + ")'>修改</a>";
                    op += "<a href='###' onclick='deleteItem(" + dr["ID"] + ")'>删除</a>";
                }
                // The links are wrapped in CDATA so their markup passes through the tag-based
                // response as text.
                sb.AppendFormat("<OP CLASS='ColC'><![CDATA[{0}]]></OP>", op);
                sb.Append("</Item>");
            }
            sb.Append("</TABLE>");
            Response.Clear();
            Response.Write(sb.ToString());
            Response.End();
        }

        /// <summary>
        /// Same trailing-zero trim as the add page: "12.500" becomes "12.5", and "3.000" becomes
        /// "3".
        /// </summary>
        private string NumFix(object obj)
        {
            //需要处理结尾为0的情况
            string str = obj.ToString();
            if (str.IndexOf(".") > -1)
            {
                str = str.TrimEnd(new char[] { '0' });
            }
            return str.TrimEnd(new char[] { '.' });
        }

        /// <summary>
        /// Types other than 1, 2 or 3 give an empty label.
        /// </summary>
        private string GetInputTypeName(int inputType)
        {
            string txt = "";
            switch (inputType)
            {
                case 1:
                    txt = "是否（正常）";
                    break;
                case 2:
                    txt = "数值输入型";
                    break;
                case 3:
                    txt = "文本输入型";
                    break;
            }
            return txt;
        }

        /// <summary>
        /// Frequency codes map to labels. Codes 9 and any unlisted value fall through to "", the
        /// same as the explicit 0.
        /// </summary>
        private string GetCheckItemClassName(int checkItemClass)
        {
            string txt = "";
            switch (checkItemClass)
            {
                case 1:
                    txt = "日";
                    break;
                case 2:
                    txt = "周";
                    break;
                case 3:
                    txt = "双周";
                    break;
                case 4:
                    txt = "半月";
                    break;
                case 5:
                    txt = "月";
                    break;
                case 6:
                    txt = "季";
                    break;
                case 7:
                    txt = "半年";
                    break;
                case 8:
                    txt = "年";
                    break;
                case 10:
                    txt = "半季度";
                    break;
                case 0:
                    txt = "";
                    break;
            }
            return txt;
        }

        /// <summary>
        /// 获取点检项目二维码列表的JSON格式
        /// </summary>
        /// <param name="Condition">查询条件</param>
        /// <returns></returns>
        [AjaxMethod(HttpSessionStateRequirement.Read)]
        public string GetJsonQR(int PageSize, int CurrentPage, string Condition)
        {
            // Condition must hold at least three '@'-separated parts, in the order class ID, house
            // ID and status, or the indexing throws.
            long Expenditure_Category_ID = PublicFuction.CNullToInt64(Condition.Split('@')[0]);
            long House_ID = PublicFuction.CNullToInt64(Condition.Split('@')[1]);
            string Expenditure_Show_Type = PublicFuction.CNullToStr(Condition.Split('@')[2]);
            DataTable dt = new BuildCheckItem().findItemByClassID(Expenditure_Category_ID, House_ID, Expenditure_Show_Type);
            // Columns are renamed to the short keys NM, CD and LT, and PT is added. Only these
            // four keys are written to the JSON.
            dt.Columns.Add("PT");
            dt.Columns["ItemName"].ColumnName = "NM";
            dt.Columns["ID"].ColumnName = "CD";
            dt.Columns["BuildClassAllName"].ColumnName = "LT";

            foreach (DataRow row in dt.Rows)
            {
                // An item with ID 42 gets "/upload/QRCode/BuildCheckItem/42.jpg", the file
                // GenerateQRCode writes for it.
                row["PT"] = QR_PATH + row["CD"] + ".jpg";
            }
            return Microsoft.JScript.GlobalObject.escape(PublicFunction.Data2Json(dt, new string[] {"PT","NM","CD","LT"}));
        }

        /// <summary>
        /// 获取点检项目ID列表的JSON格式
        /// </summary>
        /// <param name="Condition">查询条件</param>
        /// <returns></returns>
        [AjaxMethod(HttpSessionStateRequirement.Read)]
        public string GetJsonID(int PageSize, int CurrentPage, string Condition)
        {
            // Same Condition layout and query as GetJsonQR, but only the ID column is returned.
            long Expenditure_Category_ID = PublicFuction.CNullToInt64(Condition.Split('@')[0]);
            long House_ID = PublicFuction.CNullToInt64(Condition.Split('@')[1]);
            string Expenditure_Show_Type = PublicFuction.CNullToStr(Condition.Split('@')[2]);
            DataTable dt = new BuildCheckItem().findItemByClassID(Expenditure_Category_ID, House_ID, Expenditure_Show_Type);
            return Microsoft.JScript.GlobalObject.escape(PublicFunction.Data2Json(dt, new string[] { "ID"}));
        }

        #region 生成二维码
        /// <summary>
        /// 生成二维码
        /// </summary>
        /// <param name="IDS">点检项目ID(多个用逗号分隔)</param>
        /// <returns>成功返回"N#"，否则返回"0#错误原因"</returns>
        [AjaxMethod(HttpSessionStateRequirement.Read)]
        public string GenerateQRCode(string IDS)
        {
            // R counts the images written. The result is "R#" on success or "0#" plus the
            // exception message on failure.
            int R = 0;
            try
            {
                // The image folder is created if it does not exist before any image is saved into
                // it.
                string P = Server.MapPath("..").ToString() + QR_PATH.Replace('/', System.IO.Path.DirectorySeparatorChar);
                System.IO.DirectoryInfo DI = new System.IO.DirectoryInfo(P);
                if (!DI.Exists)
                {
                    DI.Create();
                }

                DI = null;
                string[] strIDs = IDS.Split(',');
                // IDS is passed as the whole comma-separated list, and one image is made per
                // returned row.
                DataTable dtItemPatrol = new BuildCheckItem().findItemByIDs(IDS);

                string str_info = string.Empty;
                string str_fileName = string.Empty;
                QRCodeLib.QRCodeEncoder q = new QRCodeLib.QRCodeEncoder();
                if (dtItemPatrol != null)
                {
                    for (int i = 0; i < dtItemPatrol.Rows.Count; i++)
                    {
                        // The payload joins ID, BuildClassID, HouseID and ItemName with "∝", for
                        // example "42∝7∝3∝Pump". Each file is named by ID, so regenerating
                        // overwrites that item's earlier image.
                        str_info = dtItemPatrol.Rows[i]["ID"].ToString() + "∝" + dtItemPatrol.Rows[i]["BuildClassID"].ToString().Trim() + "∝" +
                            dtItemPatrol.Rows[i]["HouseID"].ToString().Trim() + "∝" + dtItemPatrol.Rows[i]["ItemName"].ToString().Trim();
                        str_fileName = P + string.Format("{0}.jpg", dtItemPatrol.Rows[i]["ID"].ToString().Trim());
                        q.EncodeAndSave(str_info, str_fileName);
                        R++;
                    }
                }
                dtItemPatrol.Clear();
                dtItemPatrol.Dispose();
                dtItemPatrol = null;
                P = null;
                return R.ToString() + "#";
            }
            catch (Exception e)
            {
                // Images written before the failure stay on disk, but the reply reports 0 as the
                // count.
                return "0#" + e.Message;
            }
        }
        #endregion
    }
}
