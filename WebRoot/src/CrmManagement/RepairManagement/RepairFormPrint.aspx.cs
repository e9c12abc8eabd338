/*
 * Builds a printable repair form and writes it as one HTML response. Page_Load reads the repair,
 * detail and report IDs from the query string. It loads a merged table for the report header and a
 * data set of repair items with their detail rows, then picks a content formatter by the report's
 * name. The report template is rendered from the merged table and its placeholders are filled with
 * totals, disabled satisfaction checkboxes, the simplified room name and the table rows from the
 * chosen FormatContent method. In formatters 2 to 4, Tables[0] holds the numbered items keyed by
 * ID and Tables[1] holds the detail rows for each ID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using BelleRia.Base;
using System.Data;
using ServiceLib.RepairManagement;
using BelleRia.Ado;
using ReportManagerLib;

namespace WebRoot.CrmManagement.RepairManagement
{
    public partial class RepairFormPrint : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            string RepairID = PublicFuction.CNullToStr(Request.QueryString["RepairID"]);
            // A detail ID sent as the literal text "undefined" is treated as no detail ID, so the
            // data calls below receive an empty string instead.
            string RepairDetailID = PublicFuction.CNullToStr(Request.QueryString["RepairDetailID"]) == "undefined" ? "" : PublicFuction.CNullToStr(Request.QueryString["RepairDetailID"]);
            Repair _Repair = new Repair();

            //合并打印
            DataTable dt = new DataTable();
            //打印明细
            DataSet ds = new DataSet();
            //获取合并打印数据
            dt = _Repair.GetMergePrintData(RepairID, RepairDetailID);
            //获取打印明细
            ds = _Repair.GetRepairDetail(RepairID, RepairDetailID);

            // The report ID picks both the template that ReportView renders and, through its name,
            // which formatter builds the item rows.
            long ReportID = PublicFuction.CNullToInt64(Request.QueryString["ReportID"]);

            Report _Report = new Report();
            string rpt = "";
            string Total = "", TotalChN = "", Content = "";
            string ReportName = _Repair.GetReportName(ReportID);
            // The report name must match one of these five labels exactly; any other name leaves
            // Content empty, so (RepairContent) is replaced by nothing.
            switch (ReportName)
            {
                case "签证单（仅报修）":
                    Content = FormatContent1(ds);
                    break;
                case "签证单（带工程量）":
                    Content = FormatContent2(ds);
                    break;
                case "签证单（旧）":
                    DataTable dt3 = new DataTable();
                    // Only this case loads totals, and only from the first returned row; for every
                    // other report Total and TotalChN stay empty, so the (SpecialTotal) and
                    // (SpecialTotalChN) placeholders print blank.
                    dt3 = _Repair.GetSpecialTotal(RepairID, RepairDetailID);
                    if (dt3.Rows.Count > 0)
                    {
                        Total = dt3.Rows[0]["Total"].ToString();
                        TotalChN = dt3.Rows[0]["TotalChN"].ToString();
                    }
                    rpt = rpt.Replace("(Total)", Total);
                    rpt = rpt.Replace("(TotalChN)", TotalChN);
                    Content = FormatContent3(ds);
                    break;
                case "签证单（无地产）":
                    Content = FormatContent4(ds);
                    break;
                // The last two report names share the same six-column detail layout from
                // FormatContent4.
                case "签证单（新）":                    
                    Content = FormatContent4(ds);
                    break;
            }


            string strRoomName = "";
            // The room name comes from the first merged row only, and with no rows the placeholder
            // becomes empty. It is encoded after simplification, so the removed substrings are
            // matched in the raw text.
            if (dt.Rows.Count > 0)
            {
                strRoomName = HttpUtility.HtmlEncode(SimplifyRoomName(PublicFuction.CNullToStr(dt.Rows[0]["RoomName"])));
            }

            // rpt is overwritten here with the rendered template, so every placeholder replacement
            // must come after this call to take effect.
            rpt = _Report.ReportView(ReportID.ToString(), dt);


            rpt = rpt.Replace("(SpecialTotal)", Total);
            rpt = rpt.Replace("(SpecialTotalChN)", TotalChN);
            rpt = rpt.Replace("(Satisfaction)", SetSatisfactionNoValue());           
            rpt = rpt.Replace("(CustomerRoomName)", strRoomName);
            // Content goes in unencoded because each formatter already encodes every field and
            // returns table markup.
            rpt = rpt.Replace("(RepairContent)", Content);

            Response.Write(rpt);
            // Response.End stops the request right after the write, so nothing else from the page
            // lifecycle is added to the printed output.
            Response.End();
        }

        
        //设置满意度为空值
        private string SetSatisfactionNoValue()
        {

            ///签证满意度设置 3025
            SystemParamValue _sysvalue = new SystemParamValue();
            // Each value of system parameter type 3025 becomes one disabled checkbox with a bold,
            // HTML-encoded label. A null table or a table with no rows gives an empty string.
            DataTable dt = _sysvalue.GetParamValueName("3025");
            string content = "";
            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (System.Data.DataRow dr in dt.Rows)
                {

                    content = content + " <INPUT type=checkbox  disabled='disabled' /><font style='font-weight:bold'>" + HttpUtility.HtmlEncode(dr["ParamValueName"].ToString()) + "</font>&nbsp&nbsp";


                }

            }

            return content;
        }

        //没有工程量与业主确认
        private string FormatContent1(DataSet ds)
        {
            // All items go into a single cell spanning four columns, one numbered line per item.
            string Content = "<tr><td colspan='4' align='left' style='font-weight:bold;padding-top:5px;padding-bottom:5px;'>";
            DataTable dt = ds.Tables[0];
            int strike = 1;
            foreach (DataRow dr in dt.Rows)
            {

                // An empty item writes only "&nbsp" with no line break, but strike still advances.
                // A later item's number therefore counts the empty rows too, so rows "a", "", "b"
                // print as 1. and 3.
                Content += dr["Content"].ToString() == "" ? "&nbsp" : strike.ToString() + ". " + HttpUtility.HtmlEncode(dr["Content"].ToString()) + "<br />";
                strike++;
            }
            Content += "</td></tr>";

            return Content;
        }

        //有工程量与业主确认
        private string FormatContent2(DataSet ds)
        {
            DataTable dt = ds.Tables[0];
            DataTable dt2 = ds.Tables[1];
            // The first pass counts the detail rows for each item in the same order as the main
            // loop below, so list[strike] is the rowspan for the item being written.
            List<int> list = new List<int>();
            
            foreach (DataRow dr1 in dt.Rows)
            {
                // Select returns every detail row whose ID equals the item's ID; its count becomes
                // that item's rowspan.
                DataRow[] dw = dt2.Select("ID='" + dr1["ID"] + "'");
                list.Add(dw.Count());
            }
            string content = "";

            //主个数
            int strike = 0;

            //汇报内容
            string visaname = "";

            //工程量
            string projectcount = "";

            //单位
            string unit = "";

            foreach (DataRow dr in dt.Rows)
            {
                // Opens the item's row with a cell spanning all its detail rows. For example, the
                // first item (strike 0) with 2 detail rows writes rowspan='2' and the label "1.
                // ...". The <tr> is left open for the first detail row.
                content = content + "<tr><td rowspan='" + list[strike].ToString() + "' style='text-align:center;font-family:宋体;font-weight:bold;height:60px;'>" + (strike + 1).ToString() + ". " + HttpUtility.HtmlEncode(dr["Content"].ToString()) + "</td>";

                int strike2 = 1;
                foreach (DataRow dr2 in dt2.Select("ID='" + dr["ID"] + "'"))
                {

                    // A field that reads as empty prints as &nbsp so the cell is not empty; any
                    // other value is HTML-encoded.
                    visaname = PublicFuction.CNullToStr(dr2["VisaName"]) == "" ? "&nbsp" : HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr2["VisaName"]));
                    projectcount = PublicFuction.CNullToStr(dr2["ProjectCount"]) == "" ? "&nbsp" : HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr2["ProjectCount"]));
                    unit = PublicFuction.CNullToStr(dr2["Unit"]) == "" ? "&nbsp" : HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr2["Unit"]));

                    // The first detail row completes the <tr> opened with the item cell, and each
                    // later one starts its own <tr> that the rowspan covers. Two detail rows thus
                    // give two <tr> elements, the first with 4 cells and the second with 3.
                    if (strike2 == 1)
                    {
                        content = content + "<td style='text-align:center;font-family:新宋体;height:60px;'>" + visaname + "</td><td style='text-align:center;font-family:新宋体;height:60px;'>" + projectcount + "</td><td style='text-align:center;font-family:新宋体;height:60px;'>" + unit + "</td></tr>";
                    }
                    else
                    {
                        content = content + "<tr><td style='text-align:center;font-family:新宋体;height:60px;'>" + visaname + "</td><td style='text-align:center;font-family:新宋体;height:60px;'>" + projectcount + "</td><td style='text-align:center;font-family:新宋体;height:60px;'>" + unit + "</td></tr>";
                    }
                    strike2++;
                }
                strike++;
            }
            return content;
        }

        //业主确认单
        private string FormatContent3(DataSet ds)
        {

            // Uses the same rowspan scheme as FormatContent2, with CalcPrice and Subtotal added.
            // The Subtotal cell spans two columns, so each detail row fills six columns after the
            // item cell.
            DataTable dt = ds.Tables[0];
            DataTable dt2 = ds.Tables[1];
            List<int> list = new List<int>();
            foreach (DataRow dr1 in dt.Rows)
            {
                DataRow[] dw = dt2.Select("ID='" + dr1["ID"] + "'");
                list.Add(dw.Count());
            }
            string content = "";

            //主个数
            int strike = 0;

            //汇报内容
            string visaname = "";

            //工程量
            string projectcount = "";

            //单价
            string calcprice = "";

            //单位
            string unit = "";

            //小计
            string subtotal = "";
            foreach (DataRow dr in dt.Rows)
            {
                content = content + "<tr><td rowspan='" + list[strike].ToString() + "' style='font-weight:bold'>" + (strike + 1).ToString() + ". " + HttpUtility.HtmlEncode(dr["Content"].ToString()) + "</td>";

                int strike2 = 1;
                foreach (DataRow dr2 in dt2.Select("ID='" + dr["ID"] + "'"))
                {

                    visaname = PublicFuction.CNullToStr(dr2["VisaName"]) == "" ? "&nbsp" : HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr2["VisaName"]));
                    projectcount = PublicFuction.CNullToStr(dr2["ProjectCount"]) == "" ? "&nbsp" : HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr2["ProjectCount"]));
                    calcprice = PublicFuction.CNullToStr(dr2["CalcPrice"]) == "" ? "&nbsp" : HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr2["CalcPrice"]));
                    unit = PublicFuction.CNullToStr(dr2["Unit"]) == "" ? "&nbsp" : HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr2["Unit"]));
                    subtotal = PublicFuction.CNullToStr(dr2["Subtotal"]) == "" ? "&nbsp" : HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr2["Subtotal"]));
                    if (strike2 == 1)
                    {
                        content = content + "<td style='text-align:center;font-family:新宋体;height:60px;padding-top:5px;padding-bottom:5px;'>" + visaname + "</td><td style='text-align:center;font-family:新宋体;height:60px;'>" + projectcount + "</td><td style='text-align:center;font-family:新宋体;height:60px;'>" + calcprice + "</td><td style='text-align:center;font-family:新宋体;height:60px;'>" + unit + "</td><td colspan='2' style='text-align:center;font-family:新宋体;height:60px;'>" + subtotal + "</td></tr>";
                    }
                    else
                    {
                        content = content + "<tr><td style='text-align:center;font-family:新宋体;height:60px;padding-top:5px;padding-bottom:5px;'>" + visaname + "</td><td style='text-align:center;font-family:新宋体;height:60px;'>" + projectcount + "</td><td style='text-align:center;font-family:新宋体;height:60px;'>" + calcprice + "</td><td style='text-align:center;font-family:新宋体;height:60px;'>" + unit + "</td><td colspan='2' style='text-align:center;font-family:新宋体;height:60px;'>" + subtotal + "</td></tr>";
                    }
                    strike2++;
                }
                strike++;
            }
            return content;
        }


        //100格式化后面内容
        private string FormatContent4(DataSet ds)
        {

            // Uses the same rowspan scheme as FormatContent2 and 3, with six single-column detail
            // cells: VisaName, ProjectCount, CalcPrice, Unit, Subtotal and Total.
            DataTable dt = ds.Tables[0];
            DataTable dt2 = ds.Tables[1];
            List<int> list = new List<int>();
            foreach (DataRow dr1 in dt.Rows)
            {
                DataRow[] dw = dt2.Select("ID='" + dr1["ID"] + "'");
                list.Add(dw.Count());
            }
            string content = "";

            //主个数
            int strike = 0;

            //汇报内容
            string visaname = "";

            //工程量
            string projectcount = "";

            //单价
            string calcprice = "";

            //单位
            string unit = "";

            //小计
            string subtotal = "";

            //合计
            string total = "";

            foreach (DataRow dr in dt.Rows)
            {
                content = content + "<tr><td rowspan='" + list[strike].ToString() + "' style='font-weight:bold'>" + (strike + 1).ToString() + ". " + HttpUtility.HtmlEncode(dr["Content"].ToString()) + "</td>";

                int strike2 = 1;
                foreach (DataRow dr2 in dt2.Select("ID='" + dr["ID"] + "'"))
                {

                    visaname = PublicFuction.CNullToStr(dr2["VisaName"]) == "" ? "&nbsp" : HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr2["VisaName"]));
                    projectcount = PublicFuction.CNullToStr(dr2["ProjectCount"]) == "" ? "&nbsp" : HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr2["ProjectCount"]));
                    calcprice = PublicFuction.CNullToStr(dr2["CalcPrice"]) == "" ? "&nbsp" : HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr2["CalcPrice"]));
                    unit = PublicFuction.CNullToStr(dr2["Unit"]) == "" ? "&nbsp" : HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr2["Unit"]));
                    subtotal = PublicFuction.CNullToStr(dr2["Subtotal"]) == "" ? "&nbsp" : HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr2["Subtotal"]));
                    // Total is read from each detail row, so it prints on every detail line rather
                    // than once per item.
                    total = PublicFuction.CNullToStr(dr2["Total"]) == "" ? "&nbsp" : HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr2["Total"]));

                    if (strike2 == 1)
                    {
                        content = content + "<td style='text-align:center;font-family:新宋体;height:60px;padding-top:5px;padding-bottom:5px;'>" + visaname + "</td><td style='text-align:center;font-family:新宋体;height:60px;'>" + projectcount + "</td><td style='text-align:center;font-family:新宋体;height:60px;'>" + calcprice + "</td><td style='text-align:center;font-family:新宋体;height:60px;'>" + unit + "</td><td style='text-align:center;font-family:新宋体;height:60px;'>" + subtotal + "</td><td style='text-align:center;font-family:新宋体;height:60px;'>" + total + "</td></tr>";
                    }
                    else
                    {
                        content = content + "<tr><td style='text-align:center;font-family:新宋体;height:60px;padding-top:5px;padding-bottom:5px;'>" + visaname + "</td><td style='text-align:center;font-family:新宋体;height:60px;'>" + projectcount + "</td><td style='text-align:center;font-family:新宋体;height:60px;'>" + calcprice + "</td><td style='text-align:center;font-family:新宋体;height:60px;'>" + unit + "</td><td style='text-align:center;font-family:新宋体;height:60px;'>" + subtotal + "</td><td style='text-align:center;font-family:新宋体;height:60px;'>" + total + "</td></tr>";
                    }
                    strike2++;
                }
                strike++;
            }
            return content;
        }

        //简化房间显示（去掉“物业服务中心”和“->”）
        private string SimplifyRoomName(string RoomName)
        {
            // Every occurrence of both substrings is removed, not only the first; for example,
            // "A->B->101" becomes "AB101".
            RoomName = RoomName.Replace("物业服务中心", "");
            RoomName = RoomName.Replace("->", "");
            return RoomName;
        }

      
    }
}
