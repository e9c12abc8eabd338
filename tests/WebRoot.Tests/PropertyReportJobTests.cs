/*
 * Runs the report stored procedures through DataSource.RunProc with parameter lists shaped like
 * those the report pages send, over rows each test seeds, and checks the sums that come back.
 * Seeding first deletes rows from earlier runs, found by a name or batch prefix, and then inserts
 * houses, customers, items and detail rows, using Insert to get their IDs. A RunProc code of 100
 * is taken as success. The last tests check a report call whose arguments are written in the SQL
 * text, the file-response page's limit to the site folder, and the quarterly target export.
 */
using System.Data;
using System.Linq;
using BelleRia;
using BelleRia.Base;
using Xunit;

namespace WebRoot.Tests
{
    /// <summary>
    /// PropertyManagement/Report on the database stand-in: the report procedures the report pages run, with the
    /// parameters the pages pass, sum the charge details entered for the chosen houses.
    /// </summary>
    [Collection("site database")]
    public class PropertyReportJobTests
    {
        /// <summary>
        /// Returns the new identity from the first cell. Unlike the other helpers, it does not
        /// assert the query code, so a failed insert shows up only in the row read or in later
        /// asserts.
        /// </summary>
        static long Insert(string sql)
        {
            DataTable dt = new DataTable();
            DataSource.Query(sql + "\nSELECT SCOPE_IDENTITY()", null, dt);
            return PublicFuction.CNullToInt64(dt.Rows[0][0]);
        }

        [Fact]
        public void ArrearsAndChargeCheckReportsSumTheChargesOfTheChosenHouses()
        {
            Assert.NotNull(SiteContext.Site);
            // Detail rows are deleted before the houses because they are found through the houses'
            // IDs. Deleting the houses first would leave old details behind.
            DataSource.Execute("DELETE FROM Wygl_Charge_CustomerChargeDetail WHERE HouseID IN (SELECT ID FROM CRM_HouseInfo WHERE HouseName LIKE N'T18报表%')\n" +
                "DELETE FROM Wygl_Charge_DevelpChargeDetail WHERE HouseID IN (SELECT ID FROM CRM_HouseInfo WHERE HouseName LIKE N'T18报表%')\n" +
                "DELETE FROM CRM_HouseInfo WHERE HouseName LIKE N'T18报表%'", null);
            // The project is inserted with PrecinctID 0 and then set to its own ID, so it is its
            // own precinct. The room below names it as both parent and precinct.
            long precinct = Insert("INSERT INTO CRM_HouseInfo (HouseName, ParentID, PrecinctID) VALUES (N'T18报表项目', 0, 0)");
            DataSource.Execute("UPDATE CRM_HouseInfo SET PrecinctID = ID WHERE ID = " + precinct, null);
            long room = Insert("INSERT INTO CRM_HouseInfo (HouseName, ParentID, PrecinctID) VALUES (N'T18报表-101', " + precinct + ", " + precinct + ")");
            long customer = Insert("INSERT INTO Wygl_Tenement_CustomerInfo (CustomerName, CustomerKind) VALUES (N'T18客户', 1)");
            long item = Insert("INSERT INTO Wygl_Charge_ChargeItem (ChargeItemName) VALUES (N'T18物业费')");
            // The shared start of both detail rows: room, customer, item and precinct.
            string values = "(" + room + ", " + customer + ", " + item + ", " + precinct + ", ";
            // January: 300 due, 20 discount, 100 paid in February. February: 300 due, no discount,
            // 300 paid in March.
            DataSource.Execute("INSERT INTO Wygl_Charge_CustomerChargeDetail (HouseID, CustomerID, ChargeItemID, PrecinctID, CalcStartDate, CalcEndDate, ShouldChargeDate, ChargeSum, ShouldCharge, DiscountSum, ChargePaid, PaidDate, CreateDate) VALUES " +
                values + "'2025-01-01', '2025-01-31', '2025-01-31', 300, 300, 20, 100, '2025-02-10', '2025-01-05'),\n" +
                values + "'2025-02-01', '2025-02-28', '2025-02-28', 300, 300, 0, 300, '2025-03-20', '2025-02-05')", null);

            // @HouseArray is given the project, not the room, so the room's charges are expected
            // to be reached through the project. @PaidEndDate ends with February.
            ParameterList pl = new ParameterList();
            pl.addParameter("@ChargeItemID", SqlDbType.VarChar, 0, item.ToString());
            pl.addParameter("@StartDate", SqlDbType.VarChar, 0, "2025-01-01");
            pl.addParameter("@EndDate", SqlDbType.VarChar, 0, "2025-12-31");
            pl.addParameter("@UserID", SqlDbType.Int, 0, "1");
            pl.addParameter("@BeginChargeDate", SqlDbType.VarChar, 0, "");
            pl.addParameter("@EndChargeDate", SqlDbType.VarChar, 0, "");
            pl.addParameter("@PaidEndDate", SqlDbType.VarChar, 0, "2025-02-28");
            pl.addParameter("@HouseArray", SqlDbType.VarChar, 0, precinct.ToString());
            DataTable arrears = new DataTable();
            Assert.Equal(100, DataSource.RunProc("Charge_Calc_ArrearageCallAccount", pl, arrears).Code);
            Assert.Equal(1, arrears.Rows.Count);
            // The amount due is 600 = 300 + 300. Only the January payment of 100 counts, because
            // the February charge was paid after @PaidEndDate. The arrears are 600 − 20 − 100 =
            // 480.
            Assert.Equal(600m, PublicFuction.CNullToDec(arrears.Rows[0]["应收金额"]));
            Assert.Equal(100m, PublicFuction.CNullToDec(arrears.Rows[0]["已收金额"]));
            Assert.Equal(480m, PublicFuction.CNullToDec(arrears.Rows[0]["欠费金额"]));

            // This report is given the room itself and an operator range of January only.
            ParameterList check = new ParameterList();
            check.addParameter("@HouseArray", SqlDbType.VarChar, 2000, room.ToString());
            check.addParameter("@ChargeItemID", SqlDbType.VarChar, 2000, "");
            check.addParameter("@OperatorStartDate", SqlDbType.VarChar, 100, "2025-01-01");
            check.addParameter("@OperatorEndDate", SqlDbType.VarChar, 100, "2025-01-31");
            check.addParameter("@ReportType", SqlDbType.Int, 0, 0);
            check.addParameter("@Type", SqlDbType.Int, 0, 0);
            check.addParameter("@UserID", SqlDbType.Int, 0, "1");
            DataTable sum = new DataTable();
            Assert.Equal(100, DataSource.RunProc("Charge_Charge_ChargeCheckReport_HD", check, sum).Code);
            Assert.Equal(1, sum.Rows.Count);
            // Only the January row falls in the range, so the report shows 300 new charge, 20
            // discount and 100 paid.
            Assert.Equal(300m, PublicFuction.CNullToDec(sum.Rows[0]["NewCharge"]));
            Assert.Equal(20m, PublicFuction.CNullToDec(sum.Rows[0]["Discount"]));
            Assert.Equal(100m, PublicFuction.CNullToDec(sum.Rows[0]["ChargePaid"]));

            // ChargeDevelopReportL: the developer's gifts up to the end date, per house and customer
            DataSource.Execute("INSERT INTO Wygl_Charge_DevelpChargeDetail (PrecinctID, HouseID, CustomerID, DevelopType, ShouldCharge, ChargePaid, PreChargePaid, OperatorDate) VALUES " +
                "(" + precinct + ", " + room + ", " + customer + ", '1', 500, 200, 50, '2025-01-10'), (" + precinct + ", " + room + ", " + customer + ", '1', 100, 100, 0, '2025-03-10')", null);
            // The end date excludes the second gift, dated in March. The expected result is one
            // row for the house and customer.
            ParameterList dev = new ParameterList();
            dev.addParameter("@EndDate", SqlDbType.VarChar, 20, "2025-02-28");
            dev.addParameter("@PreSettingIDs", SqlDbType.VarChar, 500, "");
            dev.addParameter("@GiveType", SqlDbType.VarChar, 500, "");
            dev.addParameter("@CustomerName", SqlDbType.VarChar, 500, "");
            dev.addParameter("@Type", SqlDbType.Int, 0, 0);
            dev.addParameter("@AreaIds", SqlDbType.VarChar, 500, "");
            dev.addParameter("@UserID", SqlDbType.Int, 0, "1");
            dev.addParameter("@HouseID", SqlDbType.VarChar, 0, precinct.ToString());
            DataTable gifts = new DataTable();
            Assert.Equal(100, DataSource.RunProc("Charge_Develop_Report", dev, gifts).Code);
            Assert.Equal(1, gifts.Rows.Count);
            Assert.Equal("T18客户", gifts.Rows[0]["CustomerName"].ToString());
            // Only the first gift counts: 500 due, 500 − 200 = 300 still to pay, and 50 prepaid.
            Assert.Equal(500m, PublicFuction.CNullToDec(gifts.Rows[0]["TotalMoney"]));
            Assert.Equal(300m, PublicFuction.CNullToDec(gifts.Rows[0]["RestChargePaid"]));
            Assert.Equal(50m, PublicFuction.CNullToDec(gifts.Rows[0]["TotalPreChargePaid"]));
        }

        [Fact]
        public void ReceivableDetailsGiveTheBookedLateFeeDiscountAndTheSourceOfTheReceivable()
        {
            Assert.NotNull(SiteContext.Site);
            // The detail rows are deleted before their houses for the same reason as at 347. This
            // test uses its own name prefix.
            DataSource.Execute("DELETE FROM Wygl_Charge_CustomerChargeDetail WHERE HouseID IN (SELECT ID FROM CRM_HouseInfo WHERE HouseName LIKE N'T18违约%')\n" +
                "DELETE FROM CRM_HouseInfo WHERE HouseName LIKE N'T18违约%'", null);
            long room = Insert("INSERT INTO CRM_HouseInfo (HouseName, ParentID, PrecinctID) VALUES (N'T18违约-101', 0, 0)");
            // A receivable of 200 with a late fee of 30.
            long detail = Insert("INSERT INTO Wygl_Charge_CustomerChargeDetail (HouseID, CalcStartDate, CalcEndDate, ShouldChargeDate, ChargeSum, ShouldCharge, DelaySum) VALUES (" +
                room + ", '2025-05-01', '2025-05-31', '2025-05-31', 200, 200, 30)");
            // One modify-log row supplies the receivable's source. There are two discount rows, 12
            // and 5; only the 12 carries the success message.
            DataSource.Execute("INSERT INTO Wygl_Charge_ChargeModifyLog (ChargeDetailID, ModifyType, OccurBalance, Source) VALUES (" + detail + ", 1, 10, N'导入')\n" +
                "INSERT INTO Wygl_BPM_ShouldChargeDelayDiscountInfoDetail (ChargeDetailID, Discount, ErrorMsg) VALUES (" + detail + ", 12, N'成功'), (" + detail + ", 5, N'减免金额大于欠费金额')", null);
            ParameterList pl = new ParameterList();
            pl.addParameter("@HouseArray", SqlDbType.VarChar, 0, room.ToString());
            pl.addParameter("@ReportType", SqlDbType.Int, 0, 1);
            DataTable dt = new DataTable();
            Assert.Equal(100, DataSource.RunProc("Charge_ShouldGet_HD", pl, dt).Code);
            // Only the successful discount is counted: 12. The late fee left to pay is 30 − 12 =
            // 18.
            Assert.Equal(12m, PublicFuction.CNullToDec(dt.Rows[0]["DelayDiscountTotal"]));
            Assert.Equal(18m, PublicFuction.CNullToDec(dt.Rows[0]["DelayShouldPay"]));
            Assert.Equal("导入", dt.Rows[0]["Source"].ToString());
        }

        [Fact]
        public void VoucherReceiptReportTakesThePagesQuotedCompanyListAndSumsTheBatchLines()
        {
            Assert.NotNull(SiteContext.Site);
            // Lines are deleted before their batches. Both are found by the 'T18ESB' prefix.
            DataSource.Execute("DELETE FROM Wygl_Charge_CW_Interface_Detail WHERE VoucherBatchGuid LIKE 'T18ESB%'\n" +
                "DELETE FROM Wygl_Charge_CW_Interface_Main WHERE VoucherBatchGuid LIKE 'T18ESB%'", null);
            // Two batches in June for different companies. Batch 1 has lines of 120 and 30; batch
            // 2 has one line of 80.
            DataSource.Execute("INSERT INTO Wygl_Charge_CW_Interface_Main (VoucherBatchGuid, VoucherNo, CompanyCode, VoucherDate, NcState) VALUES " +
                "('T18ESB1', 'T18V1', 'T18C1', '2024-06-05', 3), ('T18ESB2', 'T18V2', 'T18C2', '2024-06-06', 2)\n" +
                "INSERT INTO Wygl_Charge_CW_Interface_Detail (VoucherBatchGuid, ChargeItemID, Amount) VALUES ('T18ESB1', 1, 120), ('T18ESB1', 2, 30), ('T18ESB2', 1, 80)", null);
            ParameterList pl = new ParameterList();
            pl.addParameter("@BeginDate", SqlDbType.VarChar, 10, "2024-06-01");
            pl.addParameter("@EndDate", SqlDbType.VarChar, 10, "2024-06-30");
            // ESBReceiptReport 把所选公司写成 'T18C1','X'
            pl.addParameter("@CompanyList", SqlDbType.VarChar, -1, "'T18C1','X'");
            DataTable dt = new DataTable();
            Assert.Equal(100, DataSource.RunProc("Charge_API_GetESBReceiptList", pl, dt).Code);
            // Only T18C1's batch matches the quoted list, because 'X' matches no company. Its
            // lines add up to 120 + 30 = 150. Its NcState 3 is shown as the status text checked
            // here.
            Assert.Equal(1, dt.Rows.Count);
            Assert.Equal("T18V1", dt.Rows[0]["凭证号"].ToString());
            Assert.Equal(150m, PublicFuction.CNullToDec(dt.Rows[0]["金额"]));
            Assert.Equal("已退单", dt.Rows[0]["状态"].ToString());
        }

        // TrustPayReport / ChargeRemittingBankToNc: the bank trust-pay batches of the month (by their creation date) and their lines;
        // the NC report counts only returned batches (KStatus 2) and sums as success what Charge_TrustPayBack booked.
        [Fact]
        public void TrustPayReportsSumTheBatchLinesOfTheMonth()
        {
            Assert.NotNull(SiteContext.Site);
            // Lines are deleted before their batches, because the lines are found through the
            // batch IDs.
            DataSource.Execute("DELETE FROM Wygl_Charge_KftRemittingBankDetail WHERE KftID IN (SELECT ID FROM Wygl_Charge_KftRemittingBank WHERE BatNo LIKE 'T18TP%')\n" +
                "DELETE FROM Wygl_Charge_KftRemittingBank WHERE BatNo LIKE 'T18TP%'", null);
            long precinct = Insert("INSERT INTO CRM_HouseInfo (HouseName, ParentID, PrecinctID) VALUES (N'T18托收项目', 0, 0)");
            long room = Insert("INSERT INTO CRM_HouseInfo (HouseName, ParentID, PrecinctID) VALUES (N'T18托收-101', " + precinct + ", " + precinct + ")");
            // An open charge of 100 that the successful bank line below settles.
            long detail = Insert("INSERT INTO Wygl_Charge_CustomerChargeDetail (HouseID, ChargeSum, ShouldCharge, ChargePaid, LackChargeSum) VALUES (" + room + ", 100, 100, 0, 100)");
            // Both batches are created in July. The first is returned (KStatus 2); the second is
            // only sent (KStatus 1).
            long returned = Insert("INSERT INTO Wygl_Charge_KftRemittingBank (HouseID, BankType, BatNo, KStatus, CreateTime) VALUES (" + precinct + ", 1, 'T18TP1', 2, '2024-07-10')");
            long sent = Insert("INSERT INTO Wygl_Charge_KftRemittingBank (HouseID, BankType, BatNo, KStatus, CreateTime) VALUES (" + precinct + ", 1, 'T18TP2', 1, '2024-07-20')");
            // 银行回执：第一笔成功、第二笔失败；另一批次待回盘
            DataSource.Execute("INSERT INTO Wygl_Charge_KftRemittingBankDetail (KftID, HouseID, ChargeDetailID, Money, KStatus) VALUES (" +
                returned + ", " + room + ", " + detail + ", 100, 3), (" + returned + ", " + room + ", 0, 60, 5), (" + sent + ", " + room + ", 0, 40, 4)\n" +
                "EXEC Charge_TrustPayBack @KftID = " + returned + ", @BankType = 1, @UserID = 1", null);
            // This report is given the project, so both batches' lines for the room are reached.
            ParameterList pl = new ParameterList();
            pl.addParameter("@BankType", SqlDbType.VarChar, 0, "1");
            pl.addParameter("@EndMonth", SqlDbType.VarChar, 7, "2024-07");
            pl.addParameter("@BeginMonth", SqlDbType.VarChar, 7, "2024-07");
            pl.addParameter("@DeptName", SqlDbType.VarChar, 0, "");
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, 1);
            pl.addParameter("@HouseID", SqlDbType.VarChar, 0, precinct.ToString());
            DataTable dt = new DataTable();
            Assert.Equal(100, DataSource.RunProc("Wygl_Charge_TrustPayReport", pl, dt).Code);
            Assert.Equal("2024-07", dt.Rows[0]["ChargeMonth"].ToString());
            // All three lines of the month count: 100 + 60 + 40 = 200 in trust. Only the line
            // booked as success, 100, counts as success.
            Assert.Equal(3, PublicFuction.CNullToInt(dt.Rows[0]["TrustCount"]));
            Assert.Equal(200m, PublicFuction.CNullToDec(dt.Rows[0]["TrustAmount"]));
            Assert.Equal(100m, PublicFuction.CNullToDec(dt.Rows[0]["SuccessAmount"]));

            // Given the room, this report counts only the returned batch: 2 lines, 100 + 60 = 160,
            // with 100 of it a success.
            ParameterList toNc = new ParameterList();
            toNc.addParameter("@BankType", SqlDbType.VarChar, 0, "1");
            toNc.addParameter("@EndMonth", SqlDbType.VarChar, 7, "2024-07");
            toNc.addParameter("@BeginMonth", SqlDbType.VarChar, 7, "2024-07");
            toNc.addParameter("@UserID", SqlDbType.BigInt, 0, 1);
            toNc.addParameter("@HouseID", SqlDbType.VarChar, 0, room.ToString());
            DataTable nc = new DataTable();
            Assert.Equal(100, DataSource.RunProc("Wygl_Charge_TrustPayToNcReport", toNc, nc).Code);
            Assert.Equal(2, PublicFuction.CNullToInt(nc.Rows[0]["笔数"]));
            Assert.Equal(160m, PublicFuction.CNullToDec(nc.Rows[0]["托收金额"]));
            Assert.Equal(100m, PublicFuction.CNullToDec(nc.Rows[0]["成功金额"]));
        }

        // Charge_Permanent_ResidenceReport (ToExcel=1): the owners' and the tenant's residence and remark come from their own
        // resident rows in the house (by name), the family's remark from the house's first resident row, as its other family columns.
        [Fact]
        public void ResidenceReportGivesTheOwnersTenantsAndFamilysResidenceAndRemark()
        {
            Assert.NotNull(SiteContext.Site);
            // The project is made its own precinct, as at 350.
            long precinct = Insert("INSERT INTO CRM_HouseInfo (HouseName, ParentID, PrecinctID) VALUES (N'T28常住项目', 0, 0)");
            DataSource.Execute("UPDATE CRM_HouseInfo SET PrecinctID = ID WHERE ID = " + precinct, null);
            long room = Insert("INSERT INTO CRM_HouseInfo (HouseName, ParentID, PrecinctID) VALUES (N'T28常住-101', " + precinct + ", " + precinct + ")");
            long first = Insert("INSERT INTO Wygl_Tenement_CustomerInfo (CustomerName, CustomerKind) VALUES (N'T28甲', 1)");
            long second = Insert("INSERT INTO Wygl_Tenement_CustomerInfo (CustomerName, CustomerKind) VALUES (N'T28乙', 1)");
            long tenant = Insert("INSERT INTO Wygl_Tenement_CustomerInfo (CustomerName, CustomerKind) VALUES (N'T28丙', 1)");
            // Two owners and one tenant in the room. The owner's first resident row is another
            // person, T28丁. Each owner and the tenant also has a resident row under their own
            // name.
            DataSource.Execute("INSERT INTO Wygl_Tenement_Sales (HouseID, CustomerID, TenementStatus) VALUES (" + room + ", " + first + ", '1'), (" + room + ", " + second + ", '1')\n" +
                "INSERT INTO Wygl_Tenement_RentMaster (HouseID, RentCustomerID, IsCeased) VALUES (" + room + ", " + tenant + ", 1)\n" +
                "INSERT INTO Wygl_Tenement_ResidentMember (HouseID, CustomerID, MemberName, IsCz, Remark) VALUES (" + room + ", " + first + ", N'T28丁', 1, N'家属'), (" +
                room + ", " + first + ", N'T28甲', 1, N'甲住'), (" + room + ", " + second + ", N'T28乙', 0, N'乙外地'), (" + room + ", " + tenant + ", N'T28丙', 1, N'丙租住')", null);
            ParameterList pl = new ParameterList();
            pl.addParameter("@HouseKind", SqlDbType.VarChar, 100, "");
            pl.addParameter("@DepartmentID", SqlDbType.VarChar, 8000, "");
            pl.addParameter("@HouseID", SqlDbType.VarChar, 8000, precinct.ToString());
            pl.addParameter("@HouseType", SqlDbType.VarChar, 100, "");
            pl.addParameter("@CustomerType", SqlDbType.VarChar, 100, "");
            pl.addParameter("@RentCustomerType", SqlDbType.VarChar, 100, "");
            pl.addParameter("@UserID", SqlDbType.Int, 0, "1");
            DataTable dt = new DataTable();
            Assert.Equal(100, DataSource.RunProc("Charge_Permanent_Residence", pl, dt).Code);
            DataRow row = dt.Rows[0];
            // Each owner's and the tenant's flag and remark come from the resident row that bears
            // their name, not from the customer's first row. The family remark comes from the
            // house's first resident row. IsCz 1 is shown as 是 and 0 as 否.
            Assert.Equal(new object[] { "是", "甲住", "否", "乙外地", "是", "丙租住", "家属" }, new[] { row["PermanentResidence"], row["Remark"],
                row["PermanentResidence2"], row["Remark2"], row["RentPermanentResidence"], row["RentRemark"], row["FamilyRemark"] });
        }

        // A report's stored call with its arguments written in it (Report.ReportProc, no parameter names set) runs with them.
        [Fact]
        public void ReportStoredCallRunsWithTheArgumentsWrittenInIt()
        {
            Assert.NotNull(SiteContext.Site);
            // The whole call, with its literal argument, is passed as text. At least one returned
            // city must match the expected one.
            DataTable dt = new ReportManagerLib.Report().ReportProc("Exec Register_CompanyMember_GetProvinceCitys N'广东省'");
            Assert.Contains(dt.Rows.Cast<DataRow>(), r => r["City"].ToString() == "广州市");
        }

        // GetFileResponse.aspx sends a file of the site's folder, and none from outside it.
        [Fact]
        public void FileResponseSendsFilesOfTheSiteFolderOnly()
        {
            Assert.NotNull(SiteContext.Site);
            // A real temporary file, so a refusal cannot come from a missing file.
            string outside = System.IO.Path.GetTempFileName();
            System.IO.File.WriteAllText(outside, "T29");
            // One file inside the site folder and one outside it.
            foreach (string name in new[] { SiteContext.Site + "upload/DevelopInfoChange/DevelopInfoChangeTemplate.docx", outside })
            {
                SiteContext.Begin("GET", "/PropertyManagement/Report/GetFileResponse.aspx?FullName=" + System.Web.HttpUtility.UrlEncode(name));
                bool sent = true;
                // A ThreadAbortException, which Response.End raises, means the file was sent, and
                // the abort is reset so the test can continue. An HttpException counts as a
                // refusal.
                try { new PropertyManagement.Report.GetFileResponse().ProcessRequest(System.Web.HttpContext.Current); }
                catch (System.Threading.ThreadAbortException) { System.Threading.Thread.ResetAbort(); }
                catch (System.Web.HttpException) { sent = false; }
                // A file must be sent exactly when it is not the one outside the site. The
                // temporary file is deleted only if both checks pass.
                Assert.Equal(name != outside, sent);
            }
            System.IO.File.Delete(outside);
        }

        // TargetDataFill.GetTargetDataListToExcel: a quarterly export for one quarter ("2025-2") gives that quarter's saved report
        [Fact]
        public void QuarterlyTargetExportGivesTheReportOfTheChosenQuarter()
        {
            Assert.NotNull(SiteContext.Site);
            SiteContext.Begin("GET", "/");
            // The session user is stored as an int, not a string. The department right inserted
            // below gives this user department 9059.
            System.Web.HttpContext.Current.Session["UserID"] = 9059;
            // Clears the details before their lists, and replaces the user's department right, so
            // a rerun starts clean.
            DataSource.Execute("DELETE FROM Target_Data_Detail WHERE TargetItem LIKE N'T59%'\n" +
                "DELETE FROM Target_Data_List WHERE DepartmentID = 9059\n" +
                "DELETE FROM System_UserDepartmentRight WHERE UserID = 9059\n" +
                "INSERT INTO System_UserDepartmentRight (UserID, DepartmentID) VALUES (9059, 9059)", null);
            // Saved quarterly reports (type 2) for quarters 1 and 2 of the same year, each with
            // one item named after its quarter.
            foreach (int quarter in new[] { 1, 2 })
            {
                long target = Insert("INSERT INTO Target_Data_List (DepartmentID, DepartmentName, ReportType, FillYear, FillQuarter, IsSave) VALUES (9059, N'T59公司', 2, 2025, " + quarter + ", 1)");
                DataSource.Execute("INSERT INTO Target_Data_Detail (TargetID, TargetType, TargetItem, ShouldTarget) VALUES (" + target + ", '1', N'T59收缴率" + quarter + "', '95')", null);
            }
            // "2025-2" picks the year and the quarter. The export must hold only quarter 2's item.
            DataTable dt = new WyglClass.DashBorad.TargetDataFill().GetTargetDataListToExcel("9059", "2025-2", 2, "");
            Assert.Equal(1, dt.Rows.Count);
            Assert.Equal("T59收缴率2", dt.Rows[0]["指标项"].ToString());
        }
    }
}
