using System;
using System.Data;
using System.Web;
using System.Xml;
using BelleRia;
using BelleRia.Base;
using Microsoft.JScript;
using Xunit;
using CC = WebRoot.PropertyManagement.charge.ChargeCalc;

namespace WebRoot.Tests
{
    /// <summary>
    /// Charge calculation pages: the developer expense detail list and its export, the remitting check over a
    /// long charge list, and the discount file's type column.
    /// </summary>
    [Collection("site database")]
    public class DevelopExpenseAndDiscountTests
    {
        readonly string tag = Guid.NewGuid().ToString("N").Substring(0, 8);

        public DevelopExpenseAndDiscountTests()
        {
            SiteContext.Begin("POST", "/ajaxpro/test.ashx");
            HttpContext.Current.Session["UserID"] = "1";
        }

        static long Id(string sql)
        {
            DataTable dt = new DataTable();
            Assert.True(DataSource.Query(sql + "\nSELECT SCOPE_IDENTITY()", null, dt).Code >= 0, sql);
            return PublicFuction.CNullToInt64(dt.Rows[0][0]);
        }

        /// <summary>A page opened or posted by the signed-in administrator; the workbook it sent.</summary>
        static Aspose.Cells.Cells Sent(IHttpHandler page, string verb, string path, string form)
        {
            SiteContext.Begin(verb, path, form, new System.Collections.Generic.Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } });
            HttpContext.Current.Session["UserID"] = "1";
            System.IO.MemoryStream sent = new System.IO.MemoryStream();
            HttpContext.Current.Response.Filter = sent;
            try { page.ProcessRequest(HttpContext.Current); } catch (System.Threading.ThreadAbortException) { System.Threading.Thread.ResetAbort(); }
            HttpContext.Current.Response.Flush();
            return new Aspose.Cells.Workbook(new System.IO.MemoryStream(sent.ToArray())).Worksheets[0].Cells;
        }

        /// <summary>An accounting with one detail row whose customer is named 客户A&amp;B…; returns the accounting ID.</summary>
        long Accounting()
        {
            long project = Id("INSERT INTO CRM_HouseInfo (HouseName, ParentID, AncestorID, ResKind) VALUES (N'项目" + tag + "', 0, '|0|', 1)");
            long customer = Id("INSERT INTO Wygl_Tenement_CustomerInfo (CustomerName) VALUES (N'客户A&B" + tag + "')");
            long acc = Id("INSERT INTO Wygl_Charge_DevelopExpenseAccounting (PrecinctID, CalcMonth, DevelopShouldPay, UserID) VALUES (" + project + ", '2026-12~2026-12', 100, 1)");
            Id("INSERT INTO Wygl_Charge_DevelopExpenseAccountingDetail (AccountingID, PrecinctID, HouseID, CustomerID, CalcMonth, OldChargeSum) VALUES ("
                + acc + ", " + project + ", " + project + ", " + customer + ", '2026-12~2026-12', 100)");
            return acc;
        }

        // The detail list's XML parses with a customer name holding an ampersand.
        [Fact]
        public void AccountingDetailListCarriesANameWithAnAmpersand()
        {
            XmlDocument xml = new XmlDocument();
            xml.LoadXml(GlobalObject.unescape(new CC.DevelopExpenseAccountingDetail().BindData(10, 1, "sID￡" + Accounting())));
            Assert.Equal("客户A&B" + tag, xml.SelectSingleNode("/TABLE/Item/CustomerName").InnerText);
        }

        // The export posted back from the detail page (dID in its address) holds the accounting's row.
        [Fact]
        public void AccountingDetailExportPostedBackHoldsItsRows()
        {
            long acc = Accounting();
            Aspose.Cells.Cells cells = Sent(new CC.DevelopExpenseAccountingDetail(), "POST",
                "/PropertyManagement/charge/ChargeCalc/DevelopExpenseAccountingDetail.aspx?dID=" + acc, "__VIEWSTATE=&jzr_Grid_ToExcel=1");
            Assert.Equal("客户A&B" + tag, cells[1, 2].StringValue);
        }

        // A remitting charge is found at the end of a list of some hundred charge IDs (past 1000 characters).
        [Fact]
        public void RemittingChargeIsFoundAtTheEndOfALongList()
        {
            long remitting = Id("INSERT INTO Wygl_Charge_ChargeRemittingBank (IsPaid) VALUES (0)");
            Id("INSERT INTO Wygl_Charge_ChargeRemittingBankDetail (RemittingID, ChargeDetailId) VALUES (" + remitting + ", " + (900000000 + remitting) + ")");
            string ids = "";
            for (int i = 0; i < 150; i++) ids += (800000000 + i) + ",";
            Assert.Equal("1", new CC.ShouldChargeDiscountForBPMEmpty().IsChargeInRemittingBank(ids + (900000000 + remitting)));
        }

        // The discount file of a failed task names each row's discount type (参数 30350016: 2 特殊减免).
        [Fact]
        public void DiscountFileNamesTheDiscountType()
        {
            string task = Convert.ToInt32(tag.Substring(0, 7), 16).ToString();
            Id("INSERT INTO Wygl_BPM_ShouldChargeDiscountInfoDetail (TaskID, HouseName, DiscountType, ErrorMsg) VALUES ('" + task + "', N'房" + tag + "', '2', N'失败')");
            Aspose.Cells.Cells cells = Sent(new CC.GenerateFileForDiscount(), "GET", "/PropertyManagement/charge/ChargeCalc/GenerateFileForDiscount.aspx?condition=" + task, null);
            Assert.Equal("特殊减免", cells[1, 9].StringValue);
        }
    }
}
