/*
 * Drives the new storehouse pages' Ajax methods and one tree page in-process, then checks the rows
 * and grids they leave behind. Ajax and Page each open a request through SiteContext, put an
 * administrator into session and run the handler, while Scalar reads single values back from the
 * database with positional parameters. InStock and Issue chain a material save, a buy-in bill and
 * an approved out bill; Issue needs the stock line that InStock answers. Codes, plan names and
 * incident strings carry the Run suffix, so rows made in one run can be told apart from those of
 * earlier runs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text.RegularExpressions;
using System.Web;
using AjaxPro;
using BelleRia;
using BelleRia.Base;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace WebRoot.Tests
{
    /// <summary>
    /// The new storehouse's asset card, stock-count line, status names, class picker, house pickers and return lines
    /// on the database stand-in, through the pages' Ajax methods as ajaxpro/*.ashx invokes them
    /// for the signed-in administrator. The storehouse (ID 1), material classes and the seeded project are base rows.
    /// </summary>
    [Collection("site database")]
    public class StoreHouseNewListsTests
    {
        /// <summary>
        /// Drops the first eight digits of the tick count, which change slowest, and keeps the
        /// fast-changing tail; it is computed once per test process, so every test in a run shares
        /// the same suffix.
        /// </summary>
        static readonly string Run = DateTime.Now.Ticks.ToString().Substring(8);

        /// <summary>
        /// Posts args as JSON to the AjaxPro URL for the page class, naming the method in a header,
        /// with session UserID 1 and account admin set before the handler runs.
        /// </summary>
        static string Ajax(string pageClass, string method, object args)
        {
            string url = "/ajaxpro/WebRoot." + pageClass + ",WebRoot.ashx";
            FakeWorkerRequest wr = SiteContext.Begin("POST", url, JsonConvert.SerializeObject(args),
                new Dictionary<string, string> { { AjaxHandlerFactory.MethodHeader, method } });
            HttpContext.Current.Session["UserID"] = "1";
            HttpContext.Current.Session["Account"] = "admin";
            new AjaxHandlerFactory().GetHandler(HttpContext.Current, "POST", url, null).ProcessRequest(HttpContext.Current);
            JToken value = JObject.Parse(wr.ResponseJson)["value"];
            // The whole response is the assertion message, so a server-side error shows up in the
            // failure when no value comes back.
            Assert.True(value != null, wr.ResponseJson);
            // String values are taken as they are; any other token is serialized compactly, so
            // arrays and objects come back as JSON text that callers parse.
            string text = value.Type == JTokenType.String ? (string)value : value.ToString(Formatting.None);
            // Text holding a percent sign is passed through unescape, so escaped grids and
            // messages can be matched as plain text.
            return text.Contains("%") ? Microsoft.JScript.GlobalObject.unescape(text) : text;
        }

        /// <summary>
        /// Runs a page handler directly on a GET request with session user 1 and answers the raw
        /// body the page wrote.
        /// </summary>
        static string Page(string url, IHttpHandler page)
        {
            FakeWorkerRequest wr = SiteContext.Begin("GET", url);
            HttpContext.Current.Session["UserID"] = "1";
            page.ProcessRequest(HttpContext.Current);
            return wr.ResponseJson;
        }

        static long Scalar(string sql, params object[] values)
        {
            ParameterList pl = new ParameterList();
            for (int i = 0; i < values.Length; i++) pl.addParameter("@p" + i, values[i]);
            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);
            return PublicFuction.CNullToInt64(dt.Rows[0][0]);
        }

        /// <summary>
        /// One bill header serves both directions; only BusType varies, 9101 for the buy-in bill
        /// and 9205 for the out bill in the helpers below.
        /// </summary>
        static string Bill(string busType)
        {
            return JsonConvert.SerializeObject(new { CheckStatus = 0, CompanyId = "1", HouseId = "0", InOutStockDate = "2026-12-13", BusType = busType,
                StoreHouseId = 1, ApplyUserAccount = "admin", ApplyUserName = "系统管理员", ApplyDeptId = "1" });
        }

        /// <summary>A new material with 3 in stock (a buy-in bill through its page): answers its stock line (RKDetailId).</summary>
        static long InStock(string code, out long material)
        {
            Ajax("StoreHouseManagementNew.MaterialAdd", "SaveMaterial",
                new { MaterialJson = JsonConvert.SerializeObject(new { MaterialCode = code, MaterialName = "资产" + code, MaterialClassID = 2, Unit = "2", FileID = 0 }) });
            // The code carries the Run suffix, so this lookup finds the material just saved.
            material = Scalar("SELECT ID FROM SH_Material WHERE MaterialCode = @p0", code);
            // One line of 3 units at price 100; tests below rely on this stock amount.
            string lines = JsonConvert.SerializeObject(new[] { new { MaterialID = material, AssetClass = 1, Unit = "2", Amount = 3, Price = 100, MinUnitAmount = 3, StockPrice = 100 } });
            Ajax("StoreHouseManagement.StoreHouseBillEnterpriseDetail", "Save", new { BillJson = Bill("9101"), DetailListJson = lines });
            // MIN(ID) takes the material's first detail line, the buy-in line, even after later
            // bills add lines for the same material.
            return Scalar("SELECT MIN(ID) FROM SH_AssetInOutStockBillDetail WHERE MaterialID = @p0", material);
        }

        /// <summary>One of the stock line issued (an out bill through its page, approved as the workflow writes it back): answers the issue line.</summary>
        static long Issue(long material, long rk)
        {
            // FromDetailID ties the issued unit to the stock line rk.
            string lines = JsonConvert.SerializeObject(new[] { new { MaterialID = material, AssetClass = 1, Unit = "2", Amount = 1, Price = 100, MinUnitAmount = 1, StockPrice = 100, FromDetailID = rk } });
            Ajax("StoreHouseManagement.OutStoreHouseBillEnterpriseDetail", "Save", new { BillJson = Bill("9205"), DetailListJson = lines });
            // The newest 9205 bill is taken to be the one just saved.
            long bill = Scalar("SELECT MAX(ID) FROM SH_AssetInOutStockBill WHERE BusType = '9205'");
            // Stamps an incident string built from Run and rk on the bill, so the approval call
            // that follows finds this bill by it.
            DataSource.Execute("UPDATE SH_AssetInOutStockBill SET BPMIncident = 'LY-" + Run + "-" + rk + "' WHERE ID = " + bill, null);
            // A Code above zero means the approval was accepted.
            Assert.True(new WyglClass.StoreHouseNew.InOutStock().OutBillCheck(2, "LY-" + Run + "-" + rk, "9205").Code > 0);
            return Scalar("SELECT ID FROM SH_AssetInOutStockBillDetail WHERE BillID = @p0", bill);
        }

        [Fact]
        public void AssetCardKeepsTheNcCodeAndUsePlaceItsPagePosts()
        {
            long material;
            long rk = InStock("N8" + Run, out material);
            // The page posts the card as JSON keyed by the stock line; the card is then read back
            // through AssetManage to see what was stored.
            JObject rc = JObject.Parse(Ajax("StoreHouseManagementNew.AssetInfoEdit", "Save",
                new { strJson = JsonConvert.SerializeObject(new { RKDetailId = rk, NCCode = "NC" + Run, UsePlace = "三楼会议室", Remark = "" }) }));
            Assert.True((int)rc["Code"] > 0, (string)rc["Summary"]);
            DataRow card = new WyglClass.StoreHouseNew.AssetManage().GetAssetInfoByRKDetailId(rk).Rows[0];
            Assert.Equal("NC" + Run, card["NCCode"].ToString());
            Assert.Equal("三楼会议室", card["UsePlace"].ToString());
        }

        [Fact]
        public void CountLineIsUpdatedToTheStockAndTheAssetsInUse()
        {
            long material;
            long rk = InStock("N9" + Run, out material);
            Issue(material, rk);
            // A count plan with one task for storehouse 1, inserted directly with SchemeStatus 0.
            DataSource.Execute("INSERT INTO SH_AssetInventoryPlan (PlanName, PlanBeginDate, PlanEndDate, CreateUserID) VALUES (N'账面" + Run + "', GETDATE(), GETDATE(), 1)", null);
            DataSource.Execute("INSERT INTO SH_AssetInventoryPlanDetail (PlanID, StoreHouseID, SchemeStatus) VALUES (" + Scalar("SELECT MAX(ID) FROM SH_AssetInventoryPlan") + ", 1, 0)", null);
            long task = Scalar("SELECT MAX(ID) FROM SH_AssetInventoryPlanDetail");
            // Opening the task's grid in Edit mode is what creates its count lines; the condition
            // joins @Key∝value pairs with §.
            Ajax("StoreHouseManagementNew.InventoryDetail", "GridDataBand", new { PageSize = 100, CurrentPage = 1, Condition = "@PlanDetailID∝" + task + "§@Action∝Edit" });
            long line = Scalar("SELECT ID FROM SH_AssetInventoryDetail WHERE PlanDetailID = @p0 AND RKDetailId = @p1", task, rk);

            // the page posts a stale account amount (2 in stock); the line's is 2 in stock and 1 in use
            JObject rc = JObject.Parse(Ajax("StoreHouseManagementNew.Common.ShowSelect.InventoryAsset", "UpdateInventoryAsset",
                new { DetailJson = JsonConvert.SerializeObject(new { ID = line, AccountAmount = 2, ActualAmount = 3, AdjustAmount = 1 }) }));
            Assert.True((int)rc["Code"] > 0, (string)rc["Summary"]);
            // Account amount becomes 3, the 2 still in stock plus the 1 issued, instead of the 2
            // the page posted.
            Assert.Equal(3L, Scalar("SELECT AccountAmount FROM SH_AssetInventoryDetail WHERE ID = @p0", line));
            // With actual 3 against account 3 the adjustment is 3 − 3 = 0, not the posted 1.
            Assert.Equal(0L, Scalar("SELECT AdjustAmount FROM SH_AssetInventoryDetail WHERE ID = @p0", line));
        }

        [Fact]
        public void CompensationListShowsTheStatusByItsChineseName()
        {
            long material;
            long rk = InStock("NA" + Run, out material);
            DataSource.Execute("INSERT INTO SH_AssetInventoryPlan (PlanName, PlanBeginDate, PlanEndDate, CreateUserID) VALUES (N'状态" + Run + "', GETDATE(), GETDATE(), 1)", null);
            // This task is inserted with SchemeStatus 3, and its count line below shows a loss of
            // one (account 3, actual 2, adjust −1).
            DataSource.Execute("INSERT INTO SH_AssetInventoryPlanDetail (PlanID, StoreHouseID, SchemeStatus) VALUES (" + Scalar("SELECT MAX(ID) FROM SH_AssetInventoryPlan") + ", 1, 3)", null);
            DataSource.Execute("INSERT INTO SH_AssetInventoryDetail (PlanDetailID, RKDetailId, MaterialID, AccountAmount, ActualAmount, AdjustAmount, AccountPrice) VALUES ("
                + Scalar("SELECT MAX(ID) FROM SH_AssetInventoryPlanDetail") + ", " + rk + ", " + material + ", 3, 2, -1, 100)", null);
            long inv = Scalar("SELECT MAX(ID) FROM SH_AssetInventoryDetail");
            // The compensation bill names that count line through InventoryDetailID and the stock
            // line through RKDetailID.
            Ajax("StoreHouseManagementNew.CompensationDetail", "Save", new
            {
                BillJson = JsonConvert.SerializeObject(new { Title = "状态" + Run, StoreHouseId = 1, CompensatorUserName = "张三" }),
                DetailListJson = JsonConvert.SerializeObject(new[] { new { MaterialID = material, AssetClass = 1, Amount = 1, AccountPrice = 100m, RKDetailID = rk, InventoryDetailID = inv } })
            });
            long bill = Scalar("SELECT MAX(ID) FROM SH_AssetCompensationBill");
            DataTable no = new DataTable();
            DataSource.Query("SELECT BillNo FROM SH_AssetCompensationBill WHERE ID = " + bill, null, no);
            // Re-queries the list by bill number on each call and takes the first non-blank text
            // inside the CheckStatusName CDATA cell.
            Func<string> status = () => Regex.Match(Ajax("StoreHouseManagementNew.CompensationManageList", "Grid",
                new { PageSize = 10, CurrentPage = 1, Condition = "@BillNo∝" + no.Rows[0][0] }), @"CheckStatusName"">\s*<!\[CDATA\[\s*(\S*)").Groups[1].Value;
            Assert.Equal("待审核", status());
            // Status 1 sent through the list's task callback should turn the name from 待审核 into
            // 审批中.
            Ajax("StoreHouseManagementNew.CompensationManageList", "UpdatePlanTaskStatus", new { Status = 1, TaskID = "S" + Run, ID = bill.ToString(), DBID = "0" });
            Assert.Equal("审批中", status());
        }

        [Fact]
        public void ClassPickerListsTheMaterialClasses()
        {
            // The filter 办公 should match exactly two of the base material classes, one of them
            // 办公家具.
            string grid = Ajax("StoreHouseManagementNew.Common.ShowSelect.MaterialClassCheckBox", "MaterialClassGrid", new { PageSize = 10, CurrentPage = 1, Condition = "@ClassName∝办公" });
            Assert.Contains("<Count>2</Count>", grid);
            Assert.Contains("办公家具", grid);
        }

        [Fact]
        public void DepartmentPickersOfferTheProjectsOfTheHeadOffice()
        {
            // Both picker pages are checked with the same calls and expectations.
            foreach (string page in new[] { "StoreHouseManagementNew.HouseForSelect", "StoreHouseManagementNew.Common.ShowSelect.HouseForSelect" })
            {
                JArray offered = JArray.Parse(Ajax(page, "GetHouseInfoByDepartmentID", new { DepartmentID = "1", DBAccessID = "0" }));
                // Department 1 offers the seeded project 锦绣花园 as a house, with IsDept "0";
                // department 0 offers 总部 by its department name.
                Assert.Contains(offered, o => (string)o["HouseName"] == "锦绣花园" && (string)o["IsDept"] == "0");
                Assert.Contains(JArray.Parse(Ajax(page, "GetHouseInfoByDepartmentID", new { DepartmentID = "0", DBAccessID = "0" })), o => (string)o["DepartmentName"] == "总部");
            }
        }

        [Fact]
        public void HouseTreeOpensTheProjectOnItsBuilding()
        {
            const string dir = "/StoreHouseManagementNew/Common/ShowSelect/";
            string first = Page(dir + "QueryChildren.aspx?FatherDepartmentID=1", new WebRoot.StoreHouseManagementNew.Common.ShowSelect.QueryChildren());
            // Captures the src of the node whose text begins with -1|锦绣花园|, which is the address
            // that opens that project.
            Match link = Regex.Match(first, "text=\"-1\\|锦绣花园\\|[^\"]*\" src=\"([^\"]*)\"");
            Assert.True(link.Success, first);
            // The src is read from HTML, so entities are decoded before it is requested relative
            // to the same directory.
            string second = Page(dir + HttpUtility.HtmlDecode(link.Groups[1].Value), new WebRoot.StoreHouseManagementNew.Common.ShowSelect.QueryChildren());
            Assert.Contains("|1栋|", second);
        }

        [Fact]
        public void HouseTreeOfAnOperatorWithoutProjectsStaysEmptyWhateverItsAddressAsks()
        {
            Assert.NotNull(SiteContext.Site);
            // MIN(ID) among houses with ParentID 0 picks a top-level project to address directly.
            long project = Scalar("SELECT MIN(ID) FROM CRM_HouseInfo WHERE ParentID = 0");
            // Covers both the department entry point and a direct project address, each with
            // NoPower=1.
            foreach (string query in new[] { "FatherDepartmentID=1&NoPower=1", "ParentID=" + project + "&NoPower=1" })
            {
                FakeWorkerRequest wr = SiteContext.Begin("GET", "/StoreHouseManagementNew/Common/ShowSelect/QueryChildren.aspx?" + query);
                HttpContext.Current.Session["UserID"] = "9055";
                new WebRoot.StoreHouseManagementNew.Common.ShowSelect.QueryChildren().ProcessRequest(HttpContext.Current);
                // No text= in the body means the page wrote no tree nodes.
                Assert.DoesNotContain("text=", wr.ResponseJson);
            }
        }

        [Fact]
        public void NewReturnListsTheIssuedLineWithItsUnreturnedAmount()
        {
            long material;
            long rk = InStock("NE" + Run, out material);
            long issued = Issue(material, rk);
            // The issued line's ID goes in the third #-separated field of the condition.
            string grid = Ajax("StoreHouseManagementNew.OutStoreHouseBillBackDetail", "GridDataBand", new { PageSize = 10, CurrentPage = 1, Condition = "0#0#" + issued });
            Assert.Contains("<Count>1</Count>", grid);
            // One unit was issued and none returned, so the unreturned amount reads 1 with four
            // decimals.
            Assert.Equal("1.0000", Regex.Match(grid, @"class='UnBackAmount'[^>]*>\s*<!\[CDATA\[\s*(\S*)").Groups[1].Value);
        }
    }
}
