using System;
using System.Data;
using BelleRia;
using BelleRia.Base;
using Xunit;

namespace WebRoot.Tests
{
    /// <summary>
    /// Developer charges: the import marks its file on the staged rows, and the summary and detail pages delete
    /// by the schema's names (Wygl_Charge_DevelpChargeDetail.DevelpChargeID, System_DataImportBatch.IsCanceled) and by the
    /// lists' own checkboxes and conditions.
    /// </summary>
    [Collection("site database")]
    public class ChargeDevelopDeleteTests
    {
        readonly string tag = Guid.NewGuid().ToString("N").Substring(0, 8);

        static void SignedIn()
        {
            Assert.NotNull(SiteContext.Site);
            SiteContext.Begin("POST", "/ajaxpro/test.ashx");
            System.Web.HttpContext.Current.Session["UserID"] = "1";
        }

        static DataTable Rows(string sql)
        {
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }

        static long Id(string sql)
        {
            return PublicFuction.CNullToInt64(Rows(sql).Rows[0][0]);
        }

        /// <summary>A project with two rooms (a customer each) and a developer batch as the import leaves it: its summary row
        /// and a should row of 1200 and 800. Returns project, batch, summary, should row 1, should row 2.</summary>
        long[] Batch(string name)
        {
            DataSource.Execute("INSERT INTO CRM_HouseInfo (HouseName, ParentID, AncestorID, ResKind) VALUES (N'项目" + name + "', 0, '|0|', 1)", null);
            long project = Id("SELECT ID FROM CRM_HouseInfo WHERE HouseName = N'项目" + name + "'");
            DataSource.Execute("INSERT INTO System_DataImportBatch (BatchName, DataFlag, CreateUserID) VALUES ('" + name + "', 1000, 1)", null);
            long batch = Id("SELECT ID FROM System_DataImportBatch WHERE BatchName = '" + name + "'");
            DataSource.Execute("INSERT INTO Wygl_Charge_DevelpCharge (BatchID, PrecinctID, UserID) VALUES (" + batch + ", " + project + ", 1)", null);
            long charge = Id("SELECT ID FROM Wygl_Charge_DevelpCharge WHERE BatchID = " + batch);
            foreach (int should in new[] { 1200, 800 })
            {
                DataSource.Execute("INSERT INTO CRM_HouseInfo (HouseName, ParentID, AncestorID, ResKind, PrecinctID) VALUES (N'房" + should + name + "', "
                    + project + ", '|0|" + project + "|', 2, " + project + ")", null);
                DataSource.Execute("INSERT INTO Wygl_Tenement_CustomerInfo (CustomerName) VALUES (N'客户" + should + name + "')", null);
                DataSource.Execute("INSERT INTO Wygl_Charge_DevelpChargeDetail (DevelpChargeID, BatchID, ChargeBatchID, PrecinctID, HouseID, CustomerID, ShouldCharge) VALUES ("
                    + charge + ", " + batch + ", " + batch + ", " + project + ", " + Id("SELECT ID FROM CRM_HouseInfo WHERE HouseName = N'房" + should + name + "'")
                    + ", " + Id("SELECT ID FROM Wygl_Tenement_CustomerInfo WHERE CustomerName = N'客户" + should + name + "'") + ", " + should + ")", null);
            }
            DataTable rows = Rows("SELECT ID FROM Wygl_Charge_DevelpChargeDetail WHERE DevelpChargeID = " + charge + " ORDER BY ID");
            return new[] { project, batch, charge, PublicFuction.CNullToInt64(rows.Rows[0][0]), PublicFuction.CNullToInt64(rows.Rows[1][0]) };
        }

        // DevelopSummary.DelDevelop: the summary goes with its rows and its batch is marked cancelled; another summary stays.
        [Fact]
        public void DeletedSummaryTakesItsRowsAndCancelsItsBatch()
        {
            SignedIn();
            long[] a = Batch("A" + tag), b = Batch("B" + tag);
            Assert.Equal("操作成功", new PropertyManagement.charge.Develop.DevelopSummary().DelDevelop(a[2].ToString()));
            Assert.Equal(0, Rows("SELECT ID FROM Wygl_Charge_DevelpChargeDetail WHERE DevelpChargeID = " + a[2]).Rows.Count);
            Assert.Equal(0, Rows("SELECT ID FROM Wygl_Charge_DevelpCharge WHERE ID = " + a[2]).Rows.Count);
            Assert.Equal("1", Rows("SELECT IsCanceled FROM System_DataImportBatch WHERE ID = " + a[1]).Rows[0][0].ToString());
            Assert.Equal(2, Rows("SELECT ID FROM Wygl_Charge_DevelpChargeDetail WHERE DevelpChargeID = " + b[2]).Rows.Count);
            Assert.Equal("0", Rows("SELECT IsCanceled FROM System_DataImportBatch WHERE ID = " + b[1]).Rows[0][0].ToString());
        }

        // DevelopImport.UpdateFileID marks the file on the user's staged rows; the import's task rows carry the file.
        [Fact]
        public void ImportMarksItsFileOnTheStagedAndTaskRows()
        {
            SignedIn();
            long[] e = Batch("F" + tag);
            DataSource.Execute("DELETE FROM 开发商赠送导入中间表 WHERE UserID = 1", null);
            DataSource.Execute("INSERT INTO 开发商赠送导入中间表 (项目名称, 房产名称, 客户姓名, 赠送类型, 预交方案, 开发商赠送应付金额, UserID) VALUES (N'项目F" + tag
                + "', N'房1200F" + tag + "', N'客户1200F" + tag + "', N'物业费赠送', N'无', 100, 1)", null);
            var import = new PropertyManagement.charge.Develop.DevelopImport();
            Assert.Equal("", import.UpdateFileID("7" + e[1]));
            Assert.Equal("7" + e[1], Rows("SELECT FileID FROM 开发商赠送导入中间表 WHERE UserID = 1").Rows[0][0].ToString());
            import.ImportData(100, 1, "开发商赠送导入中间表", "Wygl_System_TransDataForDevelopCharge", "1000", "检查", tag, "a.xls", e[1].ToString(), "0", "", "0", "7" + e[1]);
            Assert.Equal("7" + e[1], Rows("SELECT FileID FROM 开发商赠送导入中间表_TaskDetail WHERE TaskID = '" + e[1] + "'").Rows[0][0].ToString());
        }

        // DevelopDetail / DevelopDetailSum.DelBatchByIDs take the ticked detail rows' IDs: an unpaid row is deleted, a row
        // with a payment is refused and stays, and the summary stays.
        [Fact]
        public void TickedUnpaidDetailRowsAreDeletedAndAPaidOneRefused()
        {
            SignedIn();
            long[] d = Batch("T" + tag);
            Assert.Equal("100", new PropertyManagement.charge.Develop.BatchPaidMoney().SavePaidMoney("100", "2026-12-13", d[1].ToString(), "2", "6222", "0"));
            Assert.NotEqual("1", new PropertyManagement.charge.Develop.DevelopDetail().DelBatchByIDs(d[3] + ","));
            Assert.Equal(2, Rows("SELECT ID FROM Wygl_Charge_DevelpChargeDetail WHERE ID = " + d[3] + " OR ShouldDevelopID = " + d[3]).Rows.Count);
            Assert.Equal("1", new PropertyManagement.charge.Develop.DevelopDetailSum().DelBatchByIDs(d[4] + ","));
            Assert.Equal(0, Rows("SELECT ID FROM Wygl_Charge_DevelpChargeDetail WHERE ID = " + d[4]).Rows.Count);
            Assert.Equal(1, Rows("SELECT ID FROM Wygl_Charge_DevelpCharge WHERE ID = " + d[2]).Rows.Count);
        }

        // DelBatchAll takes the list's own condition (HouseID|CustomerID|PreSettingID|name|types|DevelopChargeID) and deletes
        // the unpaid rows it lists; a should row with a payment and its paid row stay.
        [Fact]
        public void DeleteByConditionRemovesTheListsUnpaidRows()
        {
            SignedIn();
            long[] d = Batch("C" + tag);
            Assert.Equal("100", new PropertyManagement.charge.Develop.BatchPaidMoney().SavePaidMoney("100", "2026-12-13", d[1].ToString(), "2", "6222", "0"));
            Assert.Equal("1", new PropertyManagement.charge.Develop.DevelopDetail().DelBatchAll(d[0] + "|||||" + d[2]));
            DataTable left = Rows("SELECT ID FROM Wygl_Charge_DevelpChargeDetail WHERE DevelpChargeID = " + d[2] + " ORDER BY ID");
            Assert.Equal(2, left.Rows.Count);
            Assert.Equal(d[3], PublicFuction.CNullToInt64(left.Rows[0][0]));
        }

        // DevelopDetailSum.ClosingAll / unClosingAll close and reopen a batch's rows with the modify right of the list's menu;
        // a user who may only read it does neither.
        [Fact]
        public void BatchIsClosedAndReopenedOnlyWithTheModifyRight()
        {
            SignedIn();
            long[] d = Batch("D" + tag);
            var page = new PropertyManagement.charge.Develop.DevelopDetailSum();
            string closed = "SELECT ID FROM Wygl_Charge_DevelpChargeDetail WHERE BatchID = " + d[1] + " AND IsDayClosing = 1";
            string reader = ChargeJobTests.UserWithRight("30356504", "1000000000");
            System.Web.HttpContext.Current.Session["UserID"] = reader;
            Assert.NotEqual("1", page.ClosingAll("2026-12-13", d[1].ToString(), "", "", ""));
            Assert.Equal(0, Rows(closed).Rows.Count);
            System.Web.HttpContext.Current.Session["UserID"] = "1";
            Assert.Equal("1", page.ClosingAll("2026-12-13", d[1].ToString(), "", "", ""));
            Assert.Equal(2, Rows(closed).Rows.Count);
            System.Web.HttpContext.Current.Session["UserID"] = reader;
            Assert.NotEqual("1", page.unClosingAll("", d[1].ToString(), "", "", ""));
            Assert.Equal(2, Rows(closed).Rows.Count);
        }
    }
}
