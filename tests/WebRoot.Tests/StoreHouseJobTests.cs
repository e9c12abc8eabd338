/*
 * Drives the storehouse pages' Ajax methods and form handlers end to end against the site database
 * as the signed-in administrator, then checks the rows they leave in the SH_ tables. Ajax and
 * PostForm open a request through SiteContext.Begin, fill the session and run the handler. The
 * helpers below them build bill and line JSON, save it, and find the new ids by MAX(ID) or by
 * code. Most tests create a material, stock it in with StockIn and hang their out, move,
 * inventory, compensation or report checks on that stock line's RKDetailId. Reading by MAX(ID)
 * assumes no other test writes the same table at the same time, which membership in the shared
 * xUnit collection provides by running its tests one after another.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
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
    /// The storehouse jobs (old and new storehouse pages) on the database stand-in, each through its pages' Ajax methods as
    /// ajaxpro/*.ashx invokes them for the signed-in administrator: materials, buy bills, stock in / out, scrap disposal,
    /// stock query, assets, inventory, compensation, contract and party-A materials, pickers, reports, workflow write-back.
    /// The storehouse (ID 1), material classes and the inventory plan are the schema's base rows.
    /// </summary>
    [Collection("site database")]
    public partial class StoreHouseJobTests
    {
        /// <summary>
        /// Suffix added to every code, name, incident and remark a test creates, so LIKE conditions
        /// and lookups by code find only this run's rows even when the database keeps rows from
        /// earlier runs. It holds the tick count's digits after the first eight; an 18-digit tick
        /// count leaves its last ten.
        /// </summary>
        static readonly string Run = DateTime.Now.Ticks.ToString().Substring(8);

        /// <summary>Invokes an [AjaxMethod] of a page class as the site does; answers the method's value (unescaped when escaped).</summary>
        static string Ajax(string pageClass, string method, object args, string sessionKey = null, object sessionValue = null)
        {
            // The class name is prefixed with the WebRoot namespace, so pageClass passes folder
            // and class as in "StoreHouseManagementNew.MaterialAdd".
            string url = "/ajaxpro/WebRoot." + pageClass + ",WebRoot.ashx";
            // Args are serialized as one JSON object whose property names must match the method's
            // parameter names. The header tells the AjaxPro factory which method to call.
            FakeWorkerRequest wr = SiteContext.Begin("POST", url, JsonConvert.SerializeObject(args),
                new Dictionary<string, string> { { AjaxHandlerFactory.MethodHeader, method } });
            // The session is filled after Begin, so the handler sees the administrator with user 1
            // and department 1 as its signed-in user.
            HttpContext.Current.Session["UserID"] = "1";
            HttpContext.Current.Session["UserName"] = "系统管理员";
            HttpContext.Current.Session["Account"] = "admin";
            HttpContext.Current.Session["DepartmentID"] = "1";
            // An extra entry can be set for a method that reads data from the session, as the
            // party-A import does with its uploaded sheet.
            if (sessionKey != null) HttpContext.Current.Session[sessionKey] = sessionValue;
            IHttpHandler handler = new AjaxHandlerFactory().GetHandler(HttpContext.Current, "POST", url, null);
            handler.ProcessRequest(HttpContext.Current);
            // The AjaxPro reply wraps the method's return in "value". If "value" is missing, the
            // assertion fails and shows the whole reply, which carries any error the handler
            // reported.
            JToken value = JObject.Parse(wr.ResponseJson)["value"];
            Assert.True(value != null, wr.ResponseJson);
            // A string value is used as is; an object or array is turned back into compact JSON so
            // callers can parse it with JObject.Parse.
            string text = value.Type == JTokenType.String ? (string)value : value.ToString(Formatting.None);
            // Any "%" in the text makes the whole answer pass through JScript unescape, so
            // "%u4E2D" style sequences that the pages write come back as Chinese text.
            return text.Contains("%") ? Microsoft.JScript.GlobalObject.unescape(text) : text;
        }

        /// <summary>Posts a form to a handler (made under the request, as its fields read it) for the signed-in administrator; answers its reply.</summary>
        static string PostForm(string path, string form, Func<IHttpHandler> handler)
        {
            // Only the content type is sent as a header, so the handler reads the body as form
            // fields, some of them percent-encoded in the form string.
            FakeWorkerRequest wr = SiteContext.Begin("POST", path, form, new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } });
            HttpContext.Current.Session["UserID"] = "1";
            // The handler is made only now, inside the request that Begin opened.
            handler().ProcessRequest(HttpContext.Current);
            return wr.ResponseJson;
        }

        static string Grid(string pageClass, string condition, string method = "Grid")
        {
            return Ajax(pageClass, method, new { PageSize = 100, CurrentPage = 1, Condition = condition });
        }

        /// <summary>
        /// Reads the total row count out of a grid reply. For
        /// "&lt;TABLE&gt;&lt;Count&gt;45&lt;/Count&gt;" a is 7 and b is 16, so the 2 characters
        /// from 14 give 45; the 7 skips "&lt;Count&gt;".
        /// </summary>
        static int Count(string grid)
        {
            int a = grid.IndexOf("<Count>"), b = grid.IndexOf("</Count>");
            // A reply without a Count element fails here and shows the reply, rather than failing
            // later inside Substring.
            Assert.True(a >= 0 && b > a, grid);
            return int.Parse(grid.Substring(a + 7, b - a - 7));
        }

        static DataTable Query(string sql, params object[] values)
        {
            ParameterList pl = new ParameterList();
            for (int i = 0; i < values.Length; i++) pl.addParameter("@p" + i, values[i]);
            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);
            return dt;
        }

        /// <summary>
        /// Reads the first column of the first row; a query that returns no row makes Rows[0]
        /// throw, and a DBNull there is converted by CNullToInt64.
        /// </summary>
        static long Scalar(string sql, params object[] values)
        {
            return PublicFuction.CNullToInt64(Query(sql, values).Rows[0][0]);
        }

        /// <summary>
        /// Saves through the new material page and finds the ID by code, so each code passed must
        /// be unique in SH_Material.
        /// </summary>
        static long NewMaterial(string code, string name)
        {
            JObject rc = JObject.Parse(Ajax("StoreHouseManagementNew.MaterialAdd", "SaveMaterial",
                new { MaterialJson = JsonConvert.SerializeObject(new { MaterialCode = code, MaterialName = name, FileID = 0 }) }));
            // A Code of zero or less fails with the page's Summary as the message.
            Assert.True((int)rc["Code"] > 0, (string)rc["Summary"]);
            return Scalar("SELECT ID FROM SH_Material WHERE MaterialCode = @p0", code);
        }

        /// <summary>
        /// Builds a stock bill header with ID 0 and CheckStatus 0. BusType picks the kind of bill;
        /// the date and the applicant fields are fixed.
        /// </summary>
        static string Bill(string busType, long storeHouseID = 1, long id = 0)
        {
            return JsonConvert.SerializeObject(new
            {
                ID = id, CheckStatus = 0, CompanyId = "1", HouseId = "0", InOutStockDate = "2026-12-13", BusType = busType,
                StoreHouseId = storeHouseID, ApplyUserAccount = "admin", ApplyUserName = "系统管理员", ApplyDeptId = "1"
            });
        }

        /// <summary>
        /// Builds a detail line. The asset code joins Run and the material ID, so two materials of
        /// one run never share it. Amount is copied into MinUnitAmount and price into StockPrice.
        /// FromDetailID is 0 for an in-bill; for an out, move, loss or return line it names the
        /// line it draws from.
        /// </summary>
        static object Line(long materialID, decimal amount, decimal price, long fromDetailID = 0)
        {
            return new
            {
                MaterialID = materialID, AssetClass = 1, AssetCode = "ZC-" + Run + "-" + materialID, Brand = "联想", Unit = "2", Amount = amount, Price = price,
                MinUnitAmount = amount, StockPrice = price, Warranty = "2027-12-31", WarrantyPeriod = "2027-12-31", ProductionDate = "2026-01-01", FromDetailID = fromDetailID
            };
        }

        /// <summary>
        /// Sends the header as BillJson and all lines as one JSON array in DetailListJson, the two
        /// parameters the bill pages' Save methods take.
        /// </summary>
        static JObject Save(string page, string bill, params object[] lines)
        {
            return JObject.Parse(Ajax(page, "Save", new { BillJson = bill, DetailListJson = JsonConvert.SerializeObject(lines) }));
        }

        /// <summary>A buy-in bill of one material saved through its page: answers the bill's detail line (its stock row's RKDetailId).</summary>
        static long StockIn(long materialID, decimal amount, decimal price, out long billID)
        {
            // Uses BusType 9101 on the enterprise in-bill page, the in-bill that the later out,
            // move and loss bills draw from.
            JObject rc = Save("StoreHouseManagement.StoreHouseBillEnterpriseDetail", Bill("9101"), Line(materialID, amount, price));
            Assert.True((int)rc["Code"] > 0, (string)rc["Summary"]);
            // The newest 9101 bill is the one just saved. Its only detail line is returned, and
            // its ID is the RKDetailId that SH_MaterialBalance and the other bills use to reach
            // this stock.
            billID = Scalar("SELECT MAX(ID) FROM SH_AssetInOutStockBill WHERE BusType = '9101'");
            return Scalar("SELECT MIN(ID) FROM SH_AssetInOutStockBillDetail WHERE BillID = @p0", billID);
        }

        [Fact]
        public void NewMaterialIsAddedFoundEditedAndDeletedAndADuplicateCodeIsRefused()
        {
            // The first save creates the material; a second save with the same code and no ID must
            // be refused with Code -3 and a Summary naming the duplicate code.
            long id = NewMaterial("NM" + Run, "笔记本电脑" + Run);
            JObject dup = JObject.Parse(Ajax("StoreHouseManagementNew.MaterialAdd", "SaveMaterial",
                new { MaterialJson = JsonConvert.SerializeObject(new { MaterialCode = "NM" + Run, MaterialName = "另一个" }) }));
            Assert.Equal(-3, (int)dup["Code"]);
            Assert.Contains("物料编码已存在", (string)dup["Summary"]);

            // Exactly one row matches, since the name carries Run.
            Assert.Equal(1, Count(Grid("StoreHouseManagementNew.MaterialList", "@MaterialName∝笔记本电脑" + Run)));
            // Passing the material's ID edits it in place: after the rename, a search by code
            // finds the new name.
            Ajax("StoreHouseManagementNew.MaterialAdd", "SaveMaterial",
                new { MaterialJson = JsonConvert.SerializeObject(new { ID = id, MaterialCode = "NM" + Run, MaterialName = "台式电脑" + Run }) });
            Assert.Contains("台式电脑" + Run, Grid("StoreHouseManagementNew.MaterialList", "@MaterialCode∝NM" + Run));

            // A successful delete answers the empty list "[]", and the grid then counts no row for
            // the code.
            Assert.Equal("[]", Ajax("StoreHouseManagementNew.MaterialList", "Delete", new { ids = id.ToString() }));
            Assert.Equal(0, Count(Grid("StoreHouseManagementNew.MaterialList", "@MaterialCode∝NM" + Run)));
        }

        [Fact]
        public void MaterialsKeepTheClassUnitAndPriceTheyAreSavedWith()
        {
            // Two materials with different class IDs, units and prices; the grid must show each
            // class's name.
            foreach (var m in new[] { new { Code = "MC" + Run, ClassID = 2L, Unit = "2", Price = 2999.5m }, new { Code = "MD" + Run, ClassID = 3L, Unit = "1", Price = 320m } })
            {
                // MaterialClassID 2 and 3 are base rows of the schema, which the class names
                // asserted below show.
                JObject rc = JObject.Parse(Ajax("StoreHouseManagementNew.MaterialAdd", "SaveMaterial", new { MaterialJson = JsonConvert.SerializeObject(new
                    { MaterialCode = m.Code, MaterialName = "带价物料" + Run, MaterialClassID = m.ClassID, MaterialAttributeId = "1", Unit = m.Unit, RefPrice = m.Price, MinOrder = 2 }) }));
                Assert.True((int)rc["Code"] > 0, (string)rc["Summary"]);
            }
            string grid = Grid("StoreHouseManagementNew.MaterialList", "@MaterialName∝带价物料" + Run);
            Assert.Equal(2, Count(grid));
            Assert.Contains("资产-办公设备", grid);
            Assert.Contains("资产-办公家具", grid);
            // MaterialAdd.aspx?ID= reads the material back through QueryMaterialInfoById
            DataRow edit = new WyglClass.StoreHouseNew.Material().QueryMaterialInfoById(Scalar("SELECT ID FROM SH_Material WHERE MaterialCode = @p0", "MD" + Run)).Rows[0];
            // The edit read joins the class and unit tables, so ClassName and UnitName come back
            // as text; unit "1" reads as "个".
            Assert.Equal("办公家具", edit["ClassName"].ToString());
            Assert.Equal("个", edit["UnitName"].ToString());
            Assert.Equal(320m, PublicFuction.CNullToDec(edit["RefPrice"]));
        }

        [Fact]
        public void EnterpriseMaterialIsAddedAndFoundByItsConditionAndADuplicateCodeIsRefused()
        {
            // The enterprise page's SaveMaterial takes each field as its own parameter rather than
            // one JSON string, so every parameter must be present, PurveyPrice as a null array.
            Func<string, string> add = code => Ajax("StoreHouseManagement.MaterialAddEnterprise", "SaveMaterial", new
            {
                MaterialCode = code, IsManuCode = true, MaterialName = "打印机" + Run, MaterialClassID = "2", Spec = "A4", Unit = "2", CostArithmetic = "1",
                RefPrice = "3999", MaterialType = "1", Remark = "", AmountLow = "1", MaterialBarCode = "", FileID = "0", brand = "惠普", package = "",
                minorder = "1", PurveyPrice = (string[])null, AmountHigh = "10", IsDisable = "0", MaterialAttributeId = "1", NCCode = "NC" + Run,
                AssistUnit = "", AssistToMain = "", Model = "M1"
            });
            // This page answers bare string codes: "100" when saved and "-3" when the code already
            // exists.
            Assert.Equal("100", add("EM" + Run));
            Assert.Equal("-3", add("EM" + Run));
            // The enterprise list uses its own condition format and grid method, not the
            // "@Field∝value" terms of the new pages.
            string grid = Grid("StoreHouseManagement.MaterialListEnterprise", "A_MaterialName_S_LIKE_打印机" + Run + "§@0@", "GridMaterialListDataBand");
            Assert.Equal(1, Count(grid));
            Assert.Contains("EM" + Run, grid);
        }

        [Fact]
        public void BuyBillIsSavedListedAndDeletedAndOneWithoutProjectIsRefused()
        {
            const string page = "StoreHouseManagement.MaterialApplyBuyBillEnterpriseDetail";
            // A bill with an empty HouseId is refused before its details are read; the Summary
            // asks for a project to be chosen.
            JObject refused = JObject.Parse(Ajax(page, "Save", new { DataJson = JsonConvert.SerializeObject(new { HouseId = "", CheckStatus = 0 }), DetailDataJson = "[{}]" }));
            Assert.Contains("请选择项目", (string)refused["Summary"]);

            JObject saved = JObject.Parse(Ajax(page, "Save", new
            {
                DataJson = JsonConvert.SerializeObject(new { HouseId = "1", CheckStatus = 0, Remark = "采购" + Run }),
                DetailDataJson = JsonConvert.SerializeObject(new[] { new { Remark = "电脑两台" } })
            }));
            Assert.True((int)saved["Code"] > 0, (string)saved["Summary"]);
            // The newest buy bill is the one just saved; its generated BillNo is then used to find
            // it in the list.
            long id = Scalar("SELECT MAX(ID) FROM SH_AssetBuyBill");
            string billNo = Query("SELECT BillNo FROM SH_AssetBuyBill WHERE ID = @p0", id).Rows[0][0].ToString();
            Assert.Equal(1, Count(Grid("StoreHouseManagement.MaterialApplyBuyBillEnterpriseList", "@BillNo∝" + billNo)));

            // After the delete the list no longer counts the bill, so the delete removes or hides
            // it from the grid.
            Assert.Equal("[]", Ajax("StoreHouseManagement.MaterialApplyBuyBillEnterpriseList", "Delete", new { ids = id.ToString() }));
            Assert.Equal(0, Count(Grid("StoreHouseManagement.MaterialApplyBuyBillEnterpriseList", "@BillNo∝" + billNo)));
        }

        [Fact]
        public void InBillAddsStockOutBillFreezesItAndIsRefusedBeyondItAndItsApprovalTakesItOut()
        {
            long material = NewMaterial("SM" + Run, "办公桌" + Run);
            long inBill;
            // Three in stock at 800; rk is the stock line the out bills below draw from.
            long rk = StockIn(material, 3, 800, out inBill);
            Assert.Equal(1, Count(Grid("StoreHouseManagement.StoreHouseBillEnterpriseList", "@BusType∝9101§@MaterialName∝办公桌" + Run)));

            // Asking for 4 of the 3 in stock is refused with Code -4 and a Summary saying stock is
            // short.
            JObject tooMany = Save("StoreHouseManagement.OutStoreHouseBillEnterpriseDetail", Bill("9201"), Line(material, 4, 800, rk));
            Assert.Equal(-4, (int)tooMany["Code"]);
            Assert.Contains("库存不足", (string)tooMany["Summary"]);

            // Two of the three go out; until the bill is approved they are only frozen, so
            // FreezeAmount becomes 2 and Amount stays 3.
            JObject outSaved = Save("StoreHouseManagement.OutStoreHouseBillEnterpriseDetail", Bill("9201"), Line(material, 2, 800, rk));
            Assert.True((int)outSaved["Code"] > 0, (string)outSaved["Summary"]);
            Assert.Equal(2m, PublicFuction.CNullToDec(Query("SELECT FreezeAmount FROM SH_MaterialBalance WHERE RKDetailId = @p0", rk).Rows[0][0]));

            // the in-bill's stock is used: it can be deleted no more
            string refused = Ajax("StoreHouseManagement.StoreHouseBillEnterpriseList", "Delete", new { ids = inBill.ToString() });
            Assert.Contains("不能删除", refused);

            // the workflow writes the approval back by its incident
            long outBill = Scalar("SELECT MAX(ID) FROM SH_AssetInOutStockBill WHERE BusType = '9201'");
            // OutBillCheck finds its bill by BPMIncident, so the test writes an incident onto the
            // out bill first.
            DataSource.Execute("UPDATE SH_AssetInOutStockBill SET BPMIncident = 'INC-" + Run + "' WHERE ID = " + outBill, null);
            // Status 2 takes the frozen stock out: Amount 3 - 2 = 1 and FreezeAmount 2 - 2 = 0.
            // Balance is then 1 x 800 = 800, which the asserts below check.
            Assert.True(new WyglClass.StoreHouseNew.InOutStock().OutBillCheck(2, "INC-" + Run, "9201,9202").Code > 0);
            DataTable balance = Query("SELECT Amount, FreezeAmount, Balance FROM SH_MaterialBalance WHERE RKDetailId = @p0", rk);
            Assert.Equal(1m, PublicFuction.CNullToDec(balance.Rows[0]["Amount"]));
            Assert.Equal(0m, PublicFuction.CNullToDec(balance.Rows[0]["FreezeAmount"]));
            Assert.Equal(800m, PublicFuction.CNullToDec(balance.Rows[0]["Balance"]));
        }

        [Fact]
        public void OutBillKeepsItsWorkOrderNumber()
        {
            long material = NewMaterial("RN" + Run, "灯管" + Run);
            long inBill;
            long rk = StockIn(material, 1, 50, out inBill);
            JObject bill = JObject.Parse(Bill("9201"));
            bill["RepairNo"] = "WX-" + Run;
            // RepairNo is added to the header JSON, so the save must keep a header field that Bill
            // does not set.
            Assert.True((int)Save("StoreHouseManagement.OutStoreHouseBillEnterpriseDetail", bill.ToString(Formatting.None), Line(material, 1, 50, rk))["Code"] > 0);
            // the page shows the bill's RepairNo as QueryBuyInStockBillInfo reads it
            long outBill = Scalar("SELECT MAX(ID) FROM SH_AssetInOutStockBill WHERE BusType = '9201'");
            // Reading the bill back through QueryBuyInStockBillInfo shows the RepairNo was stored
            // with the bill.
            Assert.Equal("WX-" + Run, new WyglClass.StoreHouseNew.InOutStock().QueryBuyInStockBillInfo(outBill).Rows[0]["RepairNo"].ToString());
        }

        [Fact]
        public void OldOutBillIsMadeByTheSignedInUserNotTheUserIdItsFormPosts()
        {
            // The form posts UserId=90015 while the session holds user 1. The bill must record 1
            // as both creator and updater, so the handler takes the user from the session.
            JObject saved = JObject.Parse(PostForm("/StoreHouseManagement/Common/HandlerStoreHouseOut.ashx",
                "InOutDate=2026-12-13&StoreHouseID=1&IsRed=0&InOutUserID=1&DrawUserID=1&DrawDepartmentID=1&Flag=9002&BillDetails=%5B%5D&UserId=90015&rmk=OP" + Run,
                () => new StoreHouseManagement.Common.SaveOutStoreHouseBill()));
            // The old handler answers JSON with SuccessCode "100" on success.
            Assert.Equal("100", (string)saved["SuccessCode"]);
            DataRow bill = Query("SELECT CreateUserID, UpdateUserID FROM SH_StoreHouseBill WHERE Remark = @p0", "OP" + Run).Rows[0];
            Assert.Equal(1L, PublicFuction.CNullToInt64(bill["CreateUserID"]));
            Assert.Equal(1L, PublicFuction.CNullToInt64(bill["UpdateUserID"]));
        }

        [Fact]
        public void DeniedOutBillReleasesItsFrozenStock()
        {
            long material = NewMaterial("DN" + Run, "投影仪" + Run);
            long inBill;
            long rk = StockIn(material, 2, 3000, out inBill);
            // A loss bill of all 2 in stock freezes both.
            Assert.True((int)Save("StoreHouseManagement.LossStoreHouseBillEnterpriseDetail", Bill("9401"), Line(material, 2, 3000, rk))["Code"] > 0);
            long lossBill = Scalar("SELECT MAX(ID) FROM SH_AssetInOutStockBill WHERE BusType = '9401'");
            // ThirdOutBillCheck finds its bill by LanLingBPMIncident, so the test writes that
            // incident and CheckStatus 1 onto the bill directly.
            DataSource.Execute("UPDATE SH_AssetInOutStockBill SET CheckStatus = 1, LanLingBPMIncident = 'LL-" + Run + "' WHERE ID = " + lossBill, null);
            Assert.Equal(2m, PublicFuction.CNullToDec(Query("SELECT FreezeAmount FROM SH_MaterialBalance WHERE RKDetailId = @p0", rk).Rows[0][0]));

            // Status 4 gives the bill up: Amount stays 2 and FreezeAmount drops from 2 to 0.
            Assert.True(new WyglClass.StoreHouseNew.InOutStock().ThirdOutBillCheck(4, "LL-" + Run, "9401").Code > 0);
            DataTable balance = Query("SELECT Amount, FreezeAmount FROM SH_MaterialBalance WHERE RKDetailId = @p0", rk);
            Assert.Equal(2m, PublicFuction.CNullToDec(balance.Rows[0]["Amount"]));
            Assert.Equal(0m, PublicFuction.CNullToDec(balance.Rows[0]["FreezeAmount"]));
        }

        [Fact]
        public void ReturnOfAnIssuedAssetIsAuditedBackIntoStockAndNotAuditedTwice()
        {
            long material = NewMaterial("BK" + Run, "电钻" + Run);
            long inBill;
            long rk = StockIn(material, 2, 300, out inBill);
            // Both of the stock go out on a 9205 bill, and the incident check below takes them out
            // of stock, leaving Amount 0.
            Assert.True((int)Save("StoreHouseManagement.OutStoreHouseBillEnterpriseDetail", Bill("9205"), Line(material, 2, 300, rk))["Code"] > 0);
            long outBill = Scalar("SELECT MAX(ID) FROM SH_AssetInOutStockBill WHERE BusType = '9205'");
            DataSource.Execute("UPDATE SH_AssetInOutStockBill SET BPMIncident = 'BK-" + Run + "' WHERE ID = " + outBill, null);
            Assert.True(new WyglClass.StoreHouseNew.InOutStock().OutBillCheck(2, "BK-" + Run, "9205").Code > 0);
            // The out bill's line, not the stock line, is what a return draws from.
            long outLine = Scalar("SELECT ID FROM SH_AssetInOutStockBillDetail WHERE BillID = @p0", outBill);
            // Once out of stock the asset is offered by the issued-asset picker the return page
            // uses.
            Assert.Contains("电钻" + Run, Grid("StoreHouseManagementNew.Common.ShowSelect.OutAssetSelectMulti", "@MaterialName∝电钻" + Run));

            // Returns 1 of the 2 issued. FromDetailID is the out line, so the return is tied to
            // that issue.
            Assert.True((int)Save("StoreHouseManagementNew.OutStoreHouseBillBackDetail", Bill("9501"), Line(material, 1, 300, outLine))["Code"] > 0);
            long back = Scalar("SELECT MAX(ID) FROM SH_AssetInOutStockBill WHERE BusType = '9501'");
            Assert.Equal(1, Count(Grid("StoreHouseManagementNew.OutStoreHouseBillBackList", "@BusType∝9501§@MaterialName∝电钻" + Run)));
            // Auditing the return puts it back on the original stock line: Amount 0 + 1 = 1.
            Assert.True((int)JObject.Parse(Ajax("StoreHouseManagementNew.OutStoreHouseBillBackList", "Check", new { id = back, CheckStatus = 1 }))["Code"] > 0);
            Assert.Equal(1m, PublicFuction.CNullToDec(Query("SELECT Amount FROM SH_MaterialBalance WHERE RKDetailId = @p0", rk).Rows[0][0]));
            // A second audit of the same return is refused, so the stock is not added twice.
            Assert.Contains("不能重复审核", (string)JObject.Parse(Ajax("StoreHouseManagementNew.OutStoreHouseBillBackList", "Check", new { id = back, CheckStatus = 1 }))["Summary"]);
        }

        [Fact]
        public void CrossGroupMoveIsRefusedBeyondTheStockSavedListedAndItsApprovalTakesTheStockOut()
        {
            long material = NewMaterial("CG" + Run, "会议桌" + Run);
            long inBill;
            long rk = StockIn(material, 2, 1500, out inBill);
            const string page = "StoreHouseManagement.CrossGroupMoveStoreHouseDetail";
            // The cross-group header is only a remark, not a Bill header. Moving 3 of the 2 in
            // stock is refused as short.
            JObject refused = Save(page, JsonConvert.SerializeObject(new { Remark = "调往集团" + Run }), Line(material, 3, 1500, rk));
            Assert.Contains("库存不足", (string)refused["Summary"]);
            Assert.True((int)Save(page, JsonConvert.SerializeObject(new { Remark = "调往集团" + Run }), Line(material, 2, 1500, rk))["Code"] > 0);
            long id = Scalar("SELECT MAX(ID) FROM SH_AssetCrossGroupStockBill");
            string billNo = Query("SELECT BillNo FROM SH_AssetCrossGroupStockBill WHERE ID = @p0", id).Rows[0][0].ToString();
            Assert.Equal(1, Count(Grid("StoreHouseManagement.CrossGroupMoveStoreHouseList", "@BillNo∝" + billNo)));

            // Status 2 for the move's id takes both out of stock: Amount 2 - 2 = 0.
            Assert.True(new WyglClass.StoreHouseNew.InOutStock().UpdateCrossGroupMoveStatus(2, "CG-" + Run, id.ToString(), "").Code > 0);
            Assert.Equal(0m, PublicFuction.CNullToDec(Query("SELECT Amount FROM SH_MaterialBalance WHERE RKDetailId = @p0", rk).Rows[0][0]));
        }

        [Fact]
        public void ScrapDisposalBillIsSavedListedAndDeleted()
        {
            long material = NewMaterial("SD" + Run, "旧椅子" + Run);
            long inBill;
            long rk = StockIn(material, 1, 100, out inBill);
            // A scrap disposal bill of the single item, drawing from its stock line.
            JObject saved = Save("StoreHouseManagement.ScrapDisposalDetail", Bill("9402"), Line(material, 1, 100, rk));
            Assert.True((int)saved["Code"] > 0, (string)saved["Summary"]);
            long id = Scalar("SELECT MAX(ID) FROM SH_AssetInOutStockBill WHERE BusType = '9402'");
            string billNo = Query("SELECT BillNo FROM SH_AssetInOutStockBill WHERE ID = @p0", id).Rows[0][0].ToString();
            Assert.Equal(1, Count(Grid("StoreHouseManagement.ScrapDisposalList", "@BusType∝9402§@BillNo∝" + billNo)));
            // Deleting it answers "[]", and the list by BillNo then counts no row.
            Assert.Equal("[]", Ajax("StoreHouseManagement.ScrapDisposalList", "Delete", new { ids = id.ToString() }));
            Assert.Equal(0, Count(Grid("StoreHouseManagement.ScrapDisposalList", "@BusType∝9402§@BillNo∝" + billNo)));
        }

        [Fact]
        public void StockQueryListsTheRemainingStockOfTheInBills()
        {
            long material = NewMaterial("SQ" + Run, "文件柜" + Run);
            long inBill;
            // Four in at 250 each.
            StockIn(material, 4, 250, out inBill);
            string grid = Grid("StoreHouseManagementNew.StockQueryList", "@MaterialName∝文件柜" + Run);
            Assert.Equal(1, Count(grid));
            // The stock query shows the line's money as 4 x 250 = 1000 with four decimals.
            Assert.Contains("1000.0000", grid);
        }

        [Fact]
        public void AssetCardIsEditedAndItsQrDataRead()
        {
            long material = NewMaterial("AS" + Run, "空调" + Run);
            long inBill;
            long rk = StockIn(material, 1, 4200, out inBill);
            Assert.Equal(1, Count(Grid("StoreHouseManagementNew.AssetManageList", "@MaterialName∝空调" + Run)));
            // The asset card is saved by its stock line, so RKDetailId is the key of the edit.
            JObject rc = JObject.Parse(Ajax("StoreHouseManagementNew.AssetInfoEdit", "Save", new { strJson = JsonConvert.SerializeObject(new { RKDetailId = rk, Remark = "三楼" }) }));
            Assert.True((int)rc["Code"] > 0, (string)rc["Summary"]);
            // The QR read takes a string of stock line IDs and joins material and unit names; unit
            // "2" reads as "台".
            DataTable qr = new WyglClass.StoreHouseNew.AssetManage().GetAssetInfoByRKIDS(rk.ToString());
            Assert.Equal("空调" + Run, qr.Rows[0]["MaterialName"].ToString());
            Assert.Equal("台", qr.Rows[0]["UnitName"].ToString());
            // The asset's log grid takes the stock line ID as its whole condition, and its in-bill
            // appears as a GZRK entry.
            Assert.Contains("GZRK", Grid("StoreHouseManagementNew.AssetInOutLog", rk.ToString()));
        }

        [Fact]
        public void MoveBillFreezesTheStockItMovesAndItsDeletionReleasesIt()
        {
            long material = NewMaterial("MV" + Run, "档案柜" + Run);
            long inBill;
            long rk = StockIn(material, 3, 600, out inBill);
            // Moving 2 of the 3 freezes them, just as an out bill does.
            Assert.True((int)Save("StoreHouseManagement.MoveStoreHouseBillEnterpriseDetail", Bill("9301"), Line(material, 2, 600, rk))["Code"] > 0);
            long id = Scalar("SELECT MAX(ID) FROM SH_AssetInOutStockBill WHERE BusType = '9301'");
            Assert.Equal(1, Count(Grid("StoreHouseManagement.MoveStoreHouseBillEnterpriseList", "@BusType∝9301§@MaterialName∝档案柜" + Run)));
            Assert.Equal(2m, PublicFuction.CNullToDec(Query("SELECT FreezeAmount FROM SH_MaterialBalance WHERE RKDetailId = @p0", rk).Rows[0][0]));

            // Deleting the move bill releases its freeze, so FreezeAmount goes from 2 back to 0.
            Assert.Equal("[]", Ajax("StoreHouseManagement.MoveStoreHouseBillEnterpriseList", "Delete", new { ids = id.ToString() }));
            Assert.Equal(0m, PublicFuction.CNullToDec(Query("SELECT FreezeAmount FROM SH_MaterialBalance WHERE RKDetailId = @p0", rk).Rows[0][0]));
        }

        [Fact]
        public void InventorySurplusMakesAProfitInBillThatItsPageEdits()
        {
            long material = NewMaterial("PY" + Run, "保险柜" + Run);
            long inBill;
            long rk = StockIn(material, 1, 900, out inBill);
            // Plan and task rows are inserted directly. The task uses storehouse 1 and
            // SchemeStatus 0, with MAX(ID) giving each new row.
            DataSource.Execute("INSERT INTO SH_AssetInventoryPlan (PlanName, PlanBeginDate, PlanEndDate, CreateUserID) VALUES (N'盘盈" + Run + "', GETDATE(), GETDATE(), 1)", null);
            long plan = Scalar("SELECT MAX(ID) FROM SH_AssetInventoryPlan");
            DataSource.Execute("INSERT INTO SH_AssetInventoryPlanDetail (PlanID, StoreHouseID, SchemeStatus) VALUES (" + plan + ", 1, 0)", null);
            long task = Scalar("SELECT MAX(ID) FROM SH_AssetInventoryPlanDetail");
            const string page = "StoreHouseManagementNew.InventoryDetail";
            // Opening the task's edit grid fills SH_AssetInventoryDetail with a line per stock
            // line of the storehouse; the query below reads those lines.
            Grid(page, "@PlanDetailID∝" + task + "§@Action∝Edit", "GridDataBand");
            var counts = new List<object>();
            // Counts the asset's stock line as 2 against the 1 booked and every other line at its
            // booked amount, so only this line differs.
            foreach (DataRow dr in Query("SELECT ID, RKDetailId, AccountAmount FROM SH_AssetInventoryDetail WHERE PlanDetailID = @p0", task).Rows)
                counts.Add(new { ID = PublicFuction.CNullToInt64(dr["ID"]), ActualAmount = PublicFuction.CNullToInt64(dr["RKDetailId"]) == rk ? 2 : PublicFuction.CNullToDec(dr["AccountAmount"]) });
            Ajax(page, "Save", new { PlanDetailID = task, Action = "Edit", DetailListJson = JsonConvert.SerializeObject(counts) });
            // SaveAdjuestBill turns the surplus into an in-bill of BusType 9102.
            Ajax(page, "SaveAdjuestBill", new { PlanDetailID = task });

            long profit = Scalar("SELECT MAX(b.ID) FROM SH_AssetInOutStockBill b INNER JOIN SH_AssetInOutStockBillDetail d ON d.BillID = b.ID WHERE b.BusType = '9102' AND d.MaterialID = @p0", material);
            // The surplus line is 2 counted - 1 booked = 1.
            Assert.Equal(1m, PublicFuction.CNullToDec(Query("SELECT Amount FROM SH_AssetInOutStockBillDetail WHERE BillID = @p0", profit).Rows[0][0]));
            Assert.Equal(1, Count(Grid("StoreHouseManagementNew.InventoryProfitManageList", "@BusType∝9102§@MaterialName∝保险柜" + Run)));
            // The profit bill's page saves a header-only edit by ID; the new remark is then read
            // back.
            JObject rc = JObject.Parse(Ajax("StoreHouseManagementNew.InventoryProfitManageDetail", "Save", new { BillJson = JsonConvert.SerializeObject(new { ID = profit, Remark = "盘盈" + Run }) }));
            Assert.True((int)rc["Code"] > 0, (string)rc["Summary"]);
            Assert.Equal("盘盈" + Run, Query("SELECT Remark FROM SH_AssetInOutStockBill WHERE ID = @p0", profit).Rows[0][0].ToString());
        }

        [Fact]
        public void InventoryCountsAreSavedTheDeficitListedAndClosingRefusedWhileUncounted()
        {
            long material = NewMaterial("IV" + Run, "书柜" + Run);
            long inBill;
            long rk = StockIn(material, 2, 500, out inBill);
            // The task uses the storehouse found by its code CK001 rather than ID 1.
            long store = Scalar("SELECT ID FROM SH_StoreHouse WHERE StoreHouseCode = 'CK001'");
            DataSource.Execute("INSERT INTO SH_AssetInventoryPlan (PlanName, PlanBeginDate, PlanEndDate, CreateUserID) VALUES (N'盘点" + Run + "', GETDATE(), GETDATE(), 1)", null);
            long plan = Scalar("SELECT MAX(ID) FROM SH_AssetInventoryPlan");
            DataSource.Execute("INSERT INTO SH_AssetInventoryPlanDetail (PlanID, StoreHouseID, SchemeStatus) VALUES (" + plan + ", " + store + ", 0)", null);
            long task = Scalar("SELECT MAX(ID) FROM SH_AssetInventoryPlanDetail");

            const string page = "StoreHouseManagementNew.InventoryDetail";
            Assert.True(Count(Grid(page, "@PlanDetailID∝" + task + "§@Action∝Edit", "GridDataBand")) > 0);
            // Closing before the counts are saved is refused with a Summary about uncounted lines.
            JObject refused = JObject.Parse(Ajax(page, "CloseInventory", new { PlanDetailID = task, Action = "Edit" }));
            Assert.Contains("未盘点", (string)refused["Summary"]);

            DataTable lines = Query("SELECT ID, RKDetailId, AccountAmount FROM SH_AssetInventoryDetail WHERE PlanDetailID = @p0", task);
            var counts = new List<object>();
            foreach (DataRow dr in lines.Rows)
                counts.Add(new { ID = PublicFuction.CNullToInt64(dr["ID"]), ActualAmount = PublicFuction.CNullToInt64(dr["RKDetailId"]) == rk ? 1 : PublicFuction.CNullToDec(dr["AccountAmount"]) });
            JObject saved = JObject.Parse(Ajax(page, "Save", new { PlanDetailID = task, Action = "Edit", DetailListJson = JsonConvert.SerializeObject(counts) }));
            Assert.True((int)saved["Code"] > 0, (string)saved["Summary"]);
            // With a counted difference the page answers "1".
            Assert.Equal("1", Ajax(page, "IsExistsAdjuestAmount", new { PlanDetailID = task }));
            Assert.True((int)JObject.Parse(Ajax(page, "CloseInventory", new { PlanDetailID = task, Action = "Edit" }))["Code"] > 0);

            // After closing, the deficit list found by the plan's name holds this asset's line.
            string deficit = Grid("StoreHouseManagementNew.InventoryDeficitManageList", "@PlanName∝盘点" + Run);
            Assert.Equal(1, Count(deficit));
            Assert.Contains("书柜" + Run, deficit);
        }

        [Fact]
        public void ClosedCountIsOfferedForApprovalAndMakesItsDeficitOutBillAndNamesItsSurplusBill()
        {
            // Two materials: 2 of the first are in stock and 1 will be counted, 3 of the second
            // are in stock and 4 will be counted.
            long lost = NewMaterial("KA" + Run, "文件架" + Run), found = NewMaterial("KB" + Run, "台灯" + Run);
            long inBill;
            // Both StockIn calls write inBill; only the stock lines are used later.
            long rkLost = StockIn(lost, 2, 500, out inBill), rkFound = StockIn(found, 3, 100, out inBill);
            DataSource.Execute("INSERT INTO SH_AssetInventoryPlan (PlanName, PlanBeginDate, PlanEndDate, CreateUserID) VALUES (N'结盘" + Run + "', GETDATE(), GETDATE(), 1)", null);
            DataSource.Execute("INSERT INTO SH_AssetInventoryPlanDetail (PlanID, StoreHouseID, SchemeStatus) VALUES (" + Scalar("SELECT MAX(ID) FROM SH_AssetInventoryPlan") + ", 1, 0)", null);
            long task = Scalar("SELECT MAX(ID) FROM SH_AssetInventoryPlanDetail");
            const string page = "StoreHouseManagementNew.InventoryDetail";
            Grid(page, "@PlanDetailID∝" + task + "§@Action∝Edit", "GridDataBand");
            var counts = new List<object>();
            foreach (DataRow dr in Query("SELECT ID, RKDetailId, AccountAmount FROM SH_AssetInventoryDetail WHERE PlanDetailID = @p0", task).Rows)
            {
                long rk = PublicFuction.CNullToInt64(dr["RKDetailId"]);
                // Counts 1 for the lost line (deficit 1) and 4 for the found line (surplus 1);
                // every other line keeps its booked amount.
                counts.Add(new { ID = PublicFuction.CNullToInt64(dr["ID"]), ActualAmount = rk == rkLost ? 1 : rk == rkFound ? 4 : PublicFuction.CNullToDec(dr["AccountAmount"]) });
            }
            Ajax(page, "Save", new { PlanDetailID = task, Action = "Edit", DetailListJson = JsonConvert.SerializeObject(counts) });
            Assert.True((int)JObject.Parse(Ajax(page, "CloseInventory", new { PlanDetailID = task, Action = "Edit" }))["Code"] > 0);
            // After closing, the plan list offers the task for approval.
            Assert.Contains("发起审批", Ajax("StoreHouseManagementNew.InventoryList", "GridDetail", new { PageSize = 100, CurrentPage = 1, Condition = "@PlanName∝结盘" + Run }));

            // One call makes both adjusting bills and answers their bill numbers.
            string made = Ajax(page, "SaveAdjuestBill", new { PlanDetailID = task });
            // The deficit out-bill is BusType 9209, tied to the task by InventoryPlanDetailId. Its
            // line draws from the lost asset's stock line.
            DataTable deficit = Query("SELECT b.BillNo, d.FromDetailID FROM SH_AssetInOutStockBill b INNER JOIN SH_AssetInOutStockBillDetail d ON d.BillID = b.ID WHERE b.BusType = '9209' AND b.InventoryPlanDetailId = @p0", task);
            Assert.Equal(rkLost, PublicFuction.CNullToInt64(deficit.Rows[0]["FromDetailID"]));
            Assert.Contains("盘亏出库单:" + deficit.Rows[0]["BillNo"], made);
            Assert.Contains("盘盈入库单:" + Query("SELECT b.BillNo FROM SH_AssetInOutStockBill b INNER JOIN SH_AssetInOutStockBillDetail d ON d.BillID = b.ID WHERE b.BusType = '9102' AND d.MaterialID = @p0", found).Rows[0][0], made);

            // sent for approval: the engine's address (parameter 305020201016) is this machine, where no engine answers
            Assert.Contains("ConnectFailure", PostForm("/StoreHouseManagementNew/Common/StoreHouseLanLingBPMHandler.ashx",
                "Action=SendInventoryBPM&HouseId=0&userAccount=admin&CID=" + task, () => new StoreHouseManagementNew.Common.StoreHouseLanLingBPMHandler()));
            // After the send, the task's SchemeStatus is 2.
            Assert.Equal(2L, Scalar("SELECT SchemeStatus FROM SH_AssetInventoryPlanDetail WHERE ID = @p0", task));
        }

        [Fact]
        public void CompensationBillSavesItsDeficitLinesRefusesMoreThanTheDeficitAndOnlyAnUnsubmittedOneIsDeleted()
        {
            // a closed count that found 2 of 3 chairs missing: the deficit line the bills compensate
            long material = NewMaterial("PC" + Run, "椅子" + Run);
            long inBill;
            long rk = StockIn(material, 3, 50, out inBill);
            DataSource.Execute("INSERT INTO SH_AssetInventoryPlan (PlanName, PlanBeginDate, PlanEndDate, CreateUserID) VALUES (N'赔偿" + Run + "', GETDATE(), GETDATE(), 1)", null);
            long plan = Scalar("SELECT MAX(ID) FROM SH_AssetInventoryPlan");
            // SchemeStatus 3 and the detail row below stand for a closed count. AccountAmount 3,
            // ActualAmount 1 and AdjustAmount -2 give a deficit of 2 to compensate.
            DataSource.Execute("INSERT INTO SH_AssetInventoryPlanDetail (PlanID, StoreHouseID, SchemeStatus) VALUES (" + plan + ", 1, 3)", null);
            long task = Scalar("SELECT MAX(ID) FROM SH_AssetInventoryPlanDetail");
            DataSource.Execute("INSERT INTO SH_AssetInventoryDetail (PlanDetailID, RKDetailId, MaterialID, AccountAmount, ActualAmount, AdjustAmount, AccountPrice) VALUES ("
                + task + ", " + rk + ", " + material + ", 3, 1, -2, 50)", null);
            long inv = Scalar("SELECT MAX(ID) FROM SH_AssetInventoryDetail");

            const string page = "StoreHouseManagementNew.CompensationDetail";
            // Each call saves one compensation bill of one line against that deficit line, with
            // the given compensator and amount.
            Func<string, decimal, JObject> save = (who, amount) => JObject.Parse(Ajax(page, "Save", new
            {
                BillJson = JsonConvert.SerializeObject(new { Title = "赔偿" + Run, StoreHouseId = 1, CompensatorUserName = who }),
                DetailListJson = JsonConvert.SerializeObject(new[] { new { MaterialID = material, AssetClass = 1, Amount = amount, AccountPrice = 50m,
                    CompensatorGap = 30m, CompensatorReason = "丢失", RKDetailID = rk, InventoryDetailID = inv } })
            }));
            // Compensating 3 of a deficit of 2 is refused.
            Assert.Contains("超过盘亏未赔偿数量", (string)save("张三", 3)["Summary"]);
            Assert.True((int)save("张三", 1)["Code"] > 0);
            long first = Scalar("SELECT MAX(ID) FROM SH_AssetCompensationBill");
            // Two bills of 1 each use up the deficit of 2, so a third bill of 1 is refused.
            Assert.True((int)save("王五", 1)["Code"] > 0);
            long second = Scalar("SELECT MAX(ID) FROM SH_AssetCompensationBill");
            Assert.Contains("超过盘亏未赔偿数量", (string)save("赵六", 1)["Summary"]);

            // This grid takes the bill ID followed by "#" as its condition and ignores paging, so
            // page size and page 0 still list the bill's one line.
            string lines = Ajax(page, "GridDataBand", new { PageSize = 0, CurrentPage = 0, Condition = first + "#" });
            Assert.Equal(1, Count(lines));
            Assert.Contains("丢失", lines);
            // The line's TotalMoney is 1 x AccountPrice 50 = 50; CompensatorGap 30 is not part of
            // it.
            Assert.Equal(50m, PublicFuction.CNullToDec(Query("SELECT TotalMoney FROM SH_AssetCompensationBillDetail WHERE BillID = @p0", first).Rows[0][0]));
            string billNo = Query("SELECT BillNo FROM SH_AssetCompensationBill WHERE ID = @p0", first).Rows[0][0].ToString();
            Assert.Equal(1, Count(Grid("StoreHouseManagementNew.CompensationManageList", "@BillNo∝" + billNo)));

            // Marks the first bill as submitted to a task, so only the second stays unsubmitted.
            Ajax("StoreHouseManagementNew.CompensationManageList", "UpdatePlanTaskStatus", new { Status = 1, TaskID = "T" + Run, ID = first.ToString(), DBID = "0" });
            // Deleting both names the first as not deletable, and only one of the two, by the
            // test's name the second, is flagged IsDel = 1.
            Assert.Contains("不能删除", Ajax("StoreHouseManagementNew.CompensationManageList", "Delete", new { ids = first + "," + second }));
            Assert.Equal(1L, Scalar("SELECT COUNT(*) FROM SH_AssetCompensationBill WHERE ID IN (" + first + "," + second + ") AND IsDel = 1"));
        }

        [Fact]
        public void ContractAndPartyAMaterialsAreSavedListedAndTheirMistakesRefused()
        {
            const string contract = "StoreHouseManagementNew.ContractMaterialDetail";
            // An end date before the start date is refused before the lines are read.
            JObject badDate = JObject.Parse(Ajax(contract, "Save", new
            {
                ContractInfoJson = JsonConvert.SerializeObject(new { ContractCode = "HT" + Run, ContractBeginDate = "2026-06-01", ContractEndDate = "2026-01-01" }),
                ContractMaterialJson = "[]"
            }));
            Assert.Contains("结束日期不能早于开始日期", (string)badDate["Summary"]);
            JObject saved = JObject.Parse(Ajax(contract, "Save", new
            {
                ContractInfoJson = JsonConvert.SerializeObject(new { ContractCode = "HT" + Run, ContractBeginDate = "2026-01-01", ContractEndDate = "2026-12-31", Supplier = "家具公司" }),
                ContractMaterialJson = "[]"
            }));
            Assert.True((int)saved["Code"] > 0, (string)saved["Summary"]);
            Assert.Equal(1, Count(Grid("StoreHouseManagementNew.ContractMaterialList", "@ContractCode∝HT" + Run)));

            const string partyA = "StoreHouseManagementNew.PartyAMaterialDetail";
            string json = JsonConvert.SerializeObject(new { SAPCode = "SAP" + Run, MaterialCode = "PA" + Run, MaterialName = "水泥", SupplierCode = "S1", SupplierVersion = "V1", Price = 350 });
            Assert.True((int)JObject.Parse(Ajax(partyA, "Save", new { PartyAMaterialJson = json }))["Code"] > 0);
            // Saving the same party-A JSON twice is refused the second time as already existing.
            Assert.Contains("已存在", (string)JObject.Parse(Ajax(partyA, "Save", new { PartyAMaterialJson = json }))["Summary"]);
            Assert.Equal(1, Count(Grid("StoreHouseManagementNew.PartyAMaterialList", "@SAPCode∝SAP" + Run)));
        }

        [Fact]
        public void EditedContractKeepsItsLinesAndItsGridListsThemWithAnEmptySearch()
        {
            const string page = "StoreHouseManagementNew.ContractMaterialDetail";
            var lines = new List<Dictionary<string, object>>();
            foreach (string name in new[] { "合同椅", "合同桌" })
                lines.Add(new Dictionary<string, object> { { "MaterialCode", "HM" + Run }, { "ContractMaterialName", name + Run }, { "Price", 300m } });
            Func<long, JObject> save = id => JObject.Parse(Ajax(page, "Save", new
            {
                ContractInfoJson = JsonConvert.SerializeObject(new { ID = id, ContractCode = "HL" + Run, ContractBeginDate = "2026-01-01", ContractEndDate = "2026-12-31" }),
                ContractMaterialJson = JsonConvert.SerializeObject(lines)
            }));
            Assert.True((int)save(0)["Code"] > 0);
            long contract = Scalar("SELECT ID FROM SH_Contract WHERE ContractCode = @p0", "HL" + Run);
            // The grid lists the contract's lines by its CID, and the empty MaterialName term must
            // not filter any out.
            Func<string> grid = () => Ajax(page, "Grid", new { PageSize = 20, CurrentPage = 1, Condition = "@CID∝" + contract + "§@MaterialName∝" });
            Assert.Equal(2, Count(grid()));

            // the page posts its grid's lines back with their IDs
            DataTable saved = Query("SELECT ID FROM SH_ContractMaterial WHERE ContractID = @p0 ORDER BY ID", contract);
            // The lines are posted back with their IDs, so the second save updates them: the count
            // stays 2 and the second line's price is 280.
            for (int i = 0; i < 2; i++) lines[i]["ID"] = saved.Rows[i]["ID"];
            lines[1]["Price"] = 280m;
            Assert.True((int)save(contract)["Code"] > 0);
            Assert.Equal(2, Count(grid()));
            Assert.Equal(280m, PublicFuction.CNullToDec(Query("SELECT Price FROM SH_ContractMaterial WHERE ID = @p0", saved.Rows[1]["ID"]).Rows[0][0]));
        }

        [Fact]
        public void PartyAMaterialImportSavesTheRowsOfKnownAssetCodesAndRefusesTheOthers()
        {
            // Only the first sheet row's asset code matches a material; the second's code does not
            // exist.
            NewMaterial("IM" + Run, "地砖" + Run);
            // the uploaded sheet as PartyAMaterialUploadFull keeps it in the session (its template's columns)
            DataTable sheet = new DataTable("dt0");
            // Column names as the upload template has them; SaveList reads the cells by these
            // headers.
            string[] columns = { "甲供材类型", "材料类别", "资产分类编码", "SAP物料编码", "资产名称", "品牌", "规格", "型号", "色号", "单位", "单价", "单位/最小单位换算比例", "供应商编码", "供应商", "供应商版本", "供货周期", "使用位置", "备注" };
            foreach (string c in columns) sheet.Columns.Add(c);
            foreach (string code in new[] { "IM" + Run, "NO" + Run })
                sheet.Rows.Add("主材", "瓷砖", code, "SAPI" + code, "地砖", "东鹏", "600x600", "M1", "白", "片", "45", "1", "S1", "建材公司", "V1", "7", "大堂", "");
            DataSet ds = new DataSet();
            ds.Tables.Add(sheet);

            // The sheet is passed as the session's PartyAMaterialS DataSet. With one known and one
            // unknown code the answer is "1,1", and only the known row is then listed.
            Assert.Equal("1,1", Ajax("StoreHouseManagementNew.PartyAMaterialUploadFull", "SaveList", new { startIndex = 1, PageSize = 10 }, "PartyAMaterialS", ds));
            Assert.Equal(1, Count(Grid("StoreHouseManagementNew.PartyAMaterialList", "@SAPCode∝SAPIIM" + Run)));
            Assert.Equal(0, Count(Grid("StoreHouseManagementNew.PartyAMaterialList", "@SAPCode∝SAPINO" + Run)));
        }

        [Fact]
        public void StoreHousePickerListsTheStorehousesTheUserManages()
        {
            // An empty condition lists the storehouses the administrator manages; the schema's
            // base storehouse must be among them.
            string grid = Grid("StoreHouseManagementNew.Common.ShowSelect.StoreHouseSelectMore", "");
            Assert.True(Count(grid) >= 1);
            Assert.Contains("总部资产仓库", grid);
        }

        [Fact]
        public void OutBillSentToTheOutsideWorkflowEngineGetsItsRefusalAndStaysUnsubmitted()
        {
            long material = NewMaterial("LL" + Run, "扫描枪" + Run);
            long inBill;
            long rk = StockIn(material, 1, 80, out inBill);
            // A fresh out bill of the single item, left unsubmitted with CheckStatus 0.
            Assert.True((int)Save("StoreHouseManagement.OutStoreHouseBillEnterpriseDetail", Bill("9201"), Line(material, 1, 80, rk))["Code"] > 0);
            long outBill = Scalar("SELECT MAX(ID) FROM SH_AssetInOutStockBill WHERE BusType = '9201'");

            // the engine's address (parameter 305020201016) is this machine, where no engine answers
            Assert.Contains("ConnectFailure", PostForm("/StoreHouseManagementNew/Common/StoreHouseLanLingBPMHandler.ashx",
                "Action=SendOutStockBPM&HouseId=1&userAccount=admin&CID=" + outBill, () => new StoreHouseManagementNew.Common.StoreHouseLanLingBPMHandler()));
            // The failed send leaves CheckStatus at 0, so the bill can be sent again.
            Assert.Equal(0L, Scalar("SELECT CheckStatus FROM SH_AssetInOutStockBill WHERE ID = @p0", outBill));
        }

        [Fact]
        public void BuyBillKeepsItsBuyTypeInvoiceAndReceiverAndTheReportSumsTheLinesOfTheBuyBillsEntered()
        {
            long material = NewMaterial("BR" + Run, "碎纸机" + Run);
            // Two buy bills of the same material, 2 and 3 at 150. The header keeps BuyType "1,3",
            // the invoice and the receiver fields.
            foreach (int amount in new[] { 2, 3 })
                Ajax("StoreHouseManagement.MaterialApplyBuyBillEnterpriseDetail", "Save", new
                {
                    DataJson = JsonConvert.SerializeObject(new { HouseId = "1", CheckStatus = 0, BuyType = "1,3", InvoiceType = 1, Invoice = "地产公司",
                        ReceiveName = "系统管理员", ReceiveAccount = "admin", ReceiveContact = "13800000000", ReceiveAddress = "一楼库房" }),
                    DetailDataJson = JsonConvert.SerializeObject(new[] { new { MaterialID = material, Amount = amount, Price = 150m } })
                });
            // the page's edit form reads them back (MaterialApplyBuyBillEnterpriseDetail.InitForm)
            DataRow bill = new WyglClass.StoreHouseNew.AssetBuy().QueryBillInfo(Scalar("SELECT MAX(ID) FROM SH_AssetBuyBill")).Rows[0];
            Assert.Equal("1,3", bill["BuyType"].ToString());
            Assert.Equal("地产公司", bill["Invoice"].ToString());
            Assert.Equal("系统管理员|admin|一楼库房", bill["ReceiveName"] + "|" + bill["ReceiveAccount"] + "|" + bill["ReceiveAddress"]);
            ParameterList pl = new ParameterList();
            foreach (string name in new[] { "@CompanyId", "@HouseID", "@StoreHouseTypeId", "@SupplyType", "@BuyType", "@AssetName", "@MaterialClassID", "@ApplyDepartmentId", "@StartDate", "@EndDate" })
                pl.addParameter(name, SqlDbType.VarChar, 0, name == "@AssetName" ? "碎纸机" + Run : "");
            DataTable dt = new DataTable();
            // The report runs through the segment command list built for its procedure, with
            // @HouseID passed as the segment parameter.
            ReturnCode rc = DataSource.RunProc(SegmentCommandRule.Instance().CreateSegmentCommandList("Report_MaterialBuyBillDetail", pl, "@HouseID"), dt);
            Assert.True(rc.Code >= 0, rc.Summary);
            Assert.Equal(2, dt.Rows.Count);
            decimal total = 0;
            foreach (DataRow dr in dt.Rows) total += PublicFuction.CNullToDec(dr["TotalMoney"]);
            // The two lines sum to 2 x 150 + 3 x 150 = 750.
            Assert.Equal(750m, total);
            // the columns the export (MaterialBuyBillDetailView) reads
            Assert.Equal("集中采购,常规采购|总部|0.0000", dt.Rows[0]["BusinessType"] + "|" + dt.Rows[0]["ApplyDep"] + "|" + PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dt.Rows[0]["HasInAmount"])));
        }

        [Fact]
        public void UseSummaryReportSumsTheInAndOutBillsOfAMaterial()
        {
            long material = NewMaterial("RP" + Run, "打孔机" + Run);
            long inBill;
            // Five in at 20; 2 go out on the next bill.
            long rk = StockIn(material, 5, 20, out inBill);
            Assert.True((int)Save("StoreHouseManagement.OutStoreHouseBillEnterpriseDetail", Bill("9201"), Line(material, 2, 20, rk))["Code"] > 0);
            // a gift stock-in (9103) through the non-purchase stock-in page: listed under its kind's name, summed in its own column
            Assert.True((int)Save("StoreHouseManagement.MaterialStoreHouseBillEnterpriseDetail", Bill("9103"), Line(material, 4, 20))["Code"] > 0);
            Assert.Contains("赠品礼品入库", Grid("StoreHouseManagement.MaterialStoreHouseBillEnterpriseList", "@BusType∝9103§@MaterialName∝打孔机" + Run));

            ParameterList pl = new ParameterList();
            foreach (string name in new[] { "@CompanyId", "@HouseID", "@StoreHouseTypeId", "@MaterialCode", "@AssetName", "@MaterialType", "@MaterialClassID", "@StartDate", "@EndDate" })
                pl.addParameter(name, SqlDbType.VarChar, 0, name == "@MaterialCode" ? "RP" + Run : "");
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc(SegmentCommandRule.Instance().CreateSegmentCommandList("Report_MaterialUseSummary", pl, "@HouseID"), dt);
            Assert.True(rc.Code >= 0, rc.Summary);
            Assert.Equal(1, dt.Rows.Count);
            // The gift bill's 4 get their own ZP column, and the totals add both in-bills: 5 + 4 =
            // 9 in, 9 x 20 = 180 in money, 2 out.
            Assert.Equal(4m, PublicFuction.CNullToDec(dt.Rows[0]["ZPInAmount"]));
            Assert.Equal(9m, PublicFuction.CNullToDec(dt.Rows[0]["TotalInAmount"]));
            Assert.Equal(180m, PublicFuction.CNullToDec(dt.Rows[0]["TotalInMoney"]));
            Assert.Equal(2m, PublicFuction.CNullToDec(dt.Rows[0]["TotalOutAmount"]));
        }

        [Fact]
        public void ScrapAndDisposalReportsEachSumTheirOwnBills()
        {
            long material = NewMaterial("SR" + Run, "旧沙发" + Run);
            long inBill;
            long rk = StockIn(material, 3, 400, out inBill);
            // The lines are turned into JObjects so fields Line lacks can be added: the scrap
            // reason, and the handling type and money of the disposal.
            JObject scrap = JObject.FromObject(Line(material, 2, 400, rk));
            scrap["BFReason"] = "腿断了";
            Assert.True((int)Save("StoreHouseManagement.LossStoreHouseBillEnterpriseDetail", Bill("9401"), scrap)["Code"] > 0);
            JObject disposal = JObject.FromObject(Line(material, 1, 400, rk));
            disposal["HandleType"] = "1";
            disposal["HandleMony"] = "50";
            Assert.True((int)Save("StoreHouseManagement.ScrapDisposalDetail", Bill("9402"), disposal)["Code"] > 0);
            foreach (string proc in new[] { "Report_MaterialScrapBillDetail", "Report_MaterialScrapDisposalBillDetail" })
            {
                ParameterList pl = new ParameterList();
                // @HandleType is added only for the disposal procedure; the scrap procedure is
                // called without it.
                foreach (string name in new[] { "@CompanyId", "@HouseID", "@StoreHouseTypeId", "@AssetName", "@MaterialType", "@HandleType", "@MaterialClassID", "@StartDate", "@EndDate" })
                    if (name != "@HandleType" || proc.Contains("Disposal"))
                        pl.addParameter(name, SqlDbType.VarChar, 0, name == "@AssetName" ? "旧沙发" + Run : "");
                DataTable dt = new DataTable();
                ReturnCode rc = DataSource.RunProc(SegmentCommandRule.Instance().CreateSegmentCommandList(proc, pl, "@HouseID"), dt);
                Assert.True(rc.Code >= 0, rc.Summary);
                Assert.Equal(1, dt.Rows.Count);
                // Scrap sums 2 x 400 = 800 and disposal 1 x 400 = 400, so each report counts only
                // its own kind of bill.
                Assert.Equal(proc.Contains("Disposal") ? 400m : 800m, PublicFuction.CNullToDec(dt.Rows[0]["TotalMoney"]));
                // 每行的报废原因、处置款随明细保存，报表按行读出
                Assert.Equal(proc.Contains("Disposal") ? "50.0000" : "腿断了",
                    proc.Contains("Disposal") ? PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dt.Rows[0]["HandleMony"])) : PublicFuction.CNullToStr(dt.Rows[0]["BFReasON"]));
            }
        }

        [Fact]
        public void NCHandlerWithItsSwitchOnSendsTheApprovedBillsAndReportsAndRecordsTheNCRefusal()
        {
            Assert.NotNull(SiteContext.Site);
            // old-storehouse bills approved in a storehouse synced per storehouse (IsAutoSyncNc 1): their pages are not in the build
            DataSource.Execute("INSERT INTO SH_StoreHouse (StoreHouseCode, StoreHouseName, IsAutoSyncNc, Status) VALUES ('NC" + Run + "', N'NC仓库', 1, 0)", null);
            long store = Scalar("SELECT MAX(ID) FROM SH_StoreHouse");
            Func<string, string, long> bill = (no, flag) =>
            {
                // Each bill is inserted already checked, dated the day before and with
                // NCSyncStatus 0. Every bill's line gets BatchNo "NA"+Run, the first in-bill's
                // number, which ties the reversal to it.
                DataSource.Execute("INSERT INTO SH_StoreHouseBill (BillNo, BusinessFlag, StoreHouseID, InOutOpdate, IsCheck, NCSyncStatus) VALUES ('" + no + "', " + flag + ", " + store + ", DATEADD(day, -1, GETDATE()), 1, 0)", null);
                long id = Scalar("SELECT MAX(ID) FROM SH_StoreHouseBill");
                DataSource.Execute("INSERT INTO SH_StoreHouseBillDetail (StoreHouseBillID, StoreHouseID, BatchNo, Amount) VALUES (" + id + ", " + store + ", 'NA" + Run + "', 2)", null);
                return id;
            };
            // Two 9001 bills go out together as a comma list; the 9011 bill is the reversal, sent
            // on its own.
            string list = bill("NA" + Run, "9001") + "," + bill("NB" + Run, "9001"), reversal = bill("NH" + Run, "9011").ToString();
            // the switch is a deployment setting (parameter 30502007 / 1); the NC address (NCStoreHouseSyncUrl) is this machine, where no NC answers
            DataSource.Execute("INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName) VALUES (30502007, 1, '1', N'NC对接开关')", null);
            // Type is the URL-encoded "1,3". IDs is the comma list of bill IDs.
            Func<string, JObject> sync = ids => JObject.Parse(PostForm("/StoreHouseManagement/Common/StoreHouseNCHandler.ashx", "Type=1%2C3&IDs=" + ids,
                () => new StoreHouseManagement.Common.StoreHouseNCHandler()));
            JObject output, reversed;
            try
            {
                output = sync(list);
                reversed = sync(reversal);
            }
            finally
            {
                // The switch row is removed in finally, so a failed send cannot leave it on for
                // other tests.
                DataSource.Execute("DELETE FROM System_ParamValue WHERE ParamTypeID = 30502007 AND ParamValueID = 1", null);
            }
            // Both sends fail: SuccessCode is "0" and the message names each bill in 【】 brackets.
            Assert.Equal("0", (string)output["SuccessCode"]);
            Assert.Contains("【NA" + Run + "】", (string)output["Message"]);
            Assert.Contains("【NB" + Run + "】", (string)output["Message"]);
            // Each failed bill gets a failure row in SH_InterfaceLog and NCSyncStatus 5.
            Assert.Equal(2L, Scalar("SELECT COUNT(*) FROM SH_InterfaceLog WHERE IsSuccess = 0 AND BillID IN (" + list + ")"));
            Assert.Equal(2L, Scalar("SELECT COUNT(*) FROM SH_StoreHouseBill WHERE NCSyncStatus = 5 AND ID IN (" + list + ")"));
            // a reversal waits for the in-bill it reverses (its lines' BatchNo) to reach NC
            Assert.Equal("请将入库单先同步NC后，再同步红冲的入库单。", (string)reversed["Message"]);
        }
    }
}
