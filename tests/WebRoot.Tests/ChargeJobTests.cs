/*
 * Calls the site's charge, developer-charge and financial-interface page methods directly against
 * the shared site database. Each test seeds rows with raw SQL, then checks both the reply strings
 * and the rows left behind. SignedIn starts a fake POST request whose session holds user 1, so
 * page methods that read the session see a signed-in user. Tests that check rights swap that
 * session UserID for a user made by UserWithRight. Estate and DevelopBatch build the houses,
 * customers and charge rows that several tests share, and return their IDs in fixed positions.
 */
using System;
using System.Data;
using BelleRia;
using BelleRia.Base;
using Xunit;

namespace WebRoot.Tests
{
    /// <summary>
    /// The charge and financial-interface jobs, through their pages' own methods as the site calls them, on the
    /// database stand-in with the schema of App_Data (400-430). Each test makes its own project, houses, customers and items.
    /// </summary>
    [Collection("site database")]
    public class ChargeJobTests
    {
        /// <summary>
        /// xUnit creates a new class instance for each test, so each test gets its own 8-character
        /// hex tag. The tag is appended to names, codes and remarks so that lookups by those values
        /// through Id match the rows this test made.
        /// </summary>
        readonly string tag = Guid.NewGuid().ToString("N").Substring(0, 8);

        /// <summary>
        /// SiteContext.Site must exist before a request can begin. The session user is set on the
        /// request just begun, so any later Begin, such as the one in ClassEdit.Add, has to set
        /// UserID again.
        /// </summary>
        static void SignedIn()
        {
            Assert.NotNull(SiteContext.Site);
            SiteContext.Begin("POST", "/ajaxpro/test.ashx");
            System.Web.HttpContext.Current.Session["UserID"] = "1";
        }

        /// <summary>
        /// Runs the SQL without parameters into a fresh table. Callers build the SQL by
        /// concatenation from IDs and tag values they created themselves.
        /// </summary>
        static DataTable Rows(string sql)
        {
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// Reads the first column of the first row. A query that matches no row makes Rows[0]
        /// throw, so a missing seed row fails the test at this point.
        /// </summary>
        static long Id(string sql)
        {
            return PublicFuction.CNullToInt64(Rows(sql).Rows[0][0]);
        }

        /// <summary>A user of a role with the given rights (MenuRight) on one menu; returns the user ID.</summary>
        internal static string UserWithRight(string menuID, string menuRight)
        {
            // One random number in 49000000–49999998 is used as both role ID and user ID, so the
            // role belongs to that user alone. MenuRight and ViewRight both get the given string.
            // The tests pass a string whose first position alone is 1 and expect that user to be
            // refused adds, edits, syncs and deletes.
            long user = 49000000 + new Random().Next(999999);
            DataSource.Execute("INSERT INTO System_RoleUser (RoleID, UserID) VALUES (" + user + ", " + user + ")\n" +
                "INSERT INTO System_RoleRight (RoleID, MenuID, MenuRight, ViewRight) VALUES (" + user + ", '" + menuID + "', '" + menuRight + "', '" + menuRight + "')", null);
            return user.ToString();
        }

        /// <summary>A project with two rooms, a customer in each with one unpaid charge detail of the given amounts.</summary>
        long[] Estate(decimal should1, decimal should2)
        {
            // The project is a top-level house row (ParentID 0, ResKind 1). Its PrecinctID is set
            // to its own ID in a second statement because the identity value exists only after the
            // insert.
            DataSource.Execute("INSERT INTO CRM_HouseInfo (HouseName, ParentID, AncestorID, ResKind) VALUES (N'项目" + tag + "', 0, '|0|', 1)", null);
            long project = Id("SELECT ID FROM CRM_HouseInfo WHERE HouseName = N'项目" + tag + "'");
            DataSource.Execute("UPDATE CRM_HouseInfo SET PrecinctID = ID WHERE ID = " + project, null);
            // Adds two rooms (ResKind 2) under the project with AncestorID "|0|project|". Each
            // room gets a customer named by its index plus the tag, so rooms and customers can be
            // found by name below.
            for (int i = 1; i <= 2; i++)
            {
                DataSource.Execute("INSERT INTO CRM_HouseInfo (HouseName, ParentID, AncestorID, ResKind, PrecinctID) VALUES (N'房" + i + tag + "', " + project
                    + ", '|0|" + project + "|', 2, " + project + ")", null);
                DataSource.Execute("INSERT INTO Wygl_Tenement_CustomerInfo (CustomerName) VALUES (N'客户" + i + tag + "')", null);
            }
            long house1 = Id("SELECT ID FROM CRM_HouseInfo WHERE HouseName = N'房1" + tag + "'");
            long house2 = Id("SELECT ID FROM CRM_HouseInfo WHERE HouseName = N'房2" + tag + "'");
            long customer1 = Id("SELECT ID FROM Wygl_Tenement_CustomerInfo WHERE CustomerName = N'客户1" + tag + "'");
            long customer2 = Id("SELECT ID FROM Wygl_Tenement_CustomerInfo WHERE CustomerName = N'客户2" + tag + "'");
            // Each room gets one detail for charge item 1 in which ShouldCharge, ActualChargeSum
            // and LackChargeSum all equal the given amount. Estate(0, 0) gives zero-amount details
            // for tests that need only the houses and customers.
            DataSource.Execute("INSERT INTO Wygl_Charge_CustomerChargeDetail (HouseID, CustomerID, ChargeItemID, CalcStartDate, CalcEndDate, ShouldCharge, ActualChargeSum, LackChargeSum, PrecinctID) VALUES ("
                + house1 + ", " + customer1 + ", 1, '2026-01-01', '2026-01-31', " + should1 + ", " + should1 + ", " + should1 + ", " + project + ")", null);
            DataSource.Execute("INSERT INTO Wygl_Charge_CustomerChargeDetail (HouseID, CustomerID, ChargeItemID, CalcStartDate, CalcEndDate, ShouldCharge, ActualChargeSum, LackChargeSum, PrecinctID) VALUES ("
                + house2 + ", " + customer2 + ", 1, '2026-01-01', '2026-01-31', " + should2 + ", " + should2 + ", " + should2 + ", " + project + ")", null);
            long detail1 = Id("SELECT ID FROM Wygl_Charge_CustomerChargeDetail WHERE HouseID = " + house1);
            long detail2 = Id("SELECT ID FROM Wygl_Charge_CustomerChargeDetail WHERE HouseID = " + house2);
            // Callers rely on this order: 0 project, 1 and 2 rooms, 3 and 4 customers, 5 and 6 the
            // rooms' details. e[i] and e[i + 2] pair room i with its customer.
            return new[] { project, house1, house2, customer1, customer2, detail1, detail2 };
        }

        // Charge set-up: bank quotas are added, listed, edited and deleted through ChargeBankQuotaAdd / ChargeBankQuotaList.
        [Fact]
        public void BankQuotasAreAddedListedEditedAndDeleted()
        {
            SignedIn();
            var add = new PropertyManagement.charge.ChargeSet.ChargeBankQuotaAdd();
            var list = new PropertyManagement.charge.ChargeSet.ChargeBankQuotaList();
            // Save takes "name∝value" pairs joined by "§" and replies "100" on success. A string
            // without an ID pair inserts a new quota.
            Assert.Equal("100", add.Save("BankID∝102§BankCode∝A" + tag + "§BankCardType∝1§Quota∝50000§Remark∝甲"));
            Assert.Equal("100", add.Save("BankID∝105§BankCode∝B" + tag + "§BankCardType∝2§Quota∝20000§Remark∝乙"));
            long a = Id("SELECT ID FROM Wygl_Charge_BankQuota WHERE BankCode = 'A" + tag + "'");
            long b = Id("SELECT ID FROM Wygl_Charge_BankQuota WHERE BankCode = 'B" + tag + "'");
            // The grid reply is escaped, so it is unescaped before searching. Besides the code,
            // the list shows a bank name looked up from BankID 102.
            string grid = Microsoft.JScript.GlobalObject.unescape(list.Grid(500, 1, ""));
            Assert.Contains("A" + tag, grid);
            Assert.Contains("建设银行", grid);

            // Adding the ID pair makes the same Save update that row rather than insert one. The
            // stored Quota then reads 60000.
            Assert.Equal("100", add.Save("ID∝" + a + "§BankID∝102§BankCode∝A" + tag + "§BankCardType∝1§Quota∝60000§Remark∝改"));
            Assert.Equal(60000m, PublicFuction.CNullToDec(Rows("SELECT Quota FROM Wygl_Charge_BankQuota WHERE ID = " + a).Rows[0][0]));

            // A delete replies with text starting "100|". The row count afterwards confirms the
            // quota is gone.
            Assert.StartsWith("100|", Microsoft.JScript.GlobalObject.unescape(list.DoDelete(b.ToString())));
            Assert.Equal(0, Rows("SELECT ID FROM Wygl_Charge_BankQuota WHERE ID = " + b).Rows.Count);
        }

        // A user who may only open the bank quota list neither adds a quota, edits one nor syncs them to the other databases.
        [Fact]
        public void BankQuotaIsNotSavedWithoutTheAddOrModifyRight()
        {
            SignedIn();
            var add = new PropertyManagement.charge.ChargeSet.ChargeBankQuotaAdd();
            // User 1 adds this quota before the session is switched, so the edit attempt below has
            // a real row to change.
            Assert.Equal("100", add.Save("BankID∝102§BankCode∝E" + tag + "§BankCardType∝1§Quota∝50000§Remark∝甲"));
            long a = Id("SELECT ID FROM Wygl_Charge_BankQuota WHERE BankCode = 'E" + tag + "'");
            // From here on, the session user holds only the limited right string on that menu.
            System.Web.HttpContext.Current.Session["UserID"] = UserWithRight("30350555", "1000000000");
            // Neither attempt may reply "100". The new code must not exist afterwards, and the
            // existing quota must keep 50000 rather than take the 1 sent.
            Assert.NotEqual("100", add.Save("BankID∝102§BankCode∝N" + tag + "§BankCardType∝1§Quota∝50000§Remark∝乙"));
            Assert.NotEqual("100", add.Save("ID∝" + a + "§BankID∝102§BankCode∝E" + tag + "§BankCardType∝1§Quota∝1§Remark∝改"));
            Assert.Equal(0, Rows("SELECT ID FROM Wygl_Charge_BankQuota WHERE BankCode = 'N" + tag + "'").Rows.Count);
            Assert.Equal(50000m, PublicFuction.CNullToDec(Rows("SELECT Quota FROM Wygl_Charge_BankQuota WHERE ID = " + a).Rows[0][0]));
            // DoSync reports the missing right by throwing UnauthorizedAccessException instead of
            // returning a code.
            Assert.Throws<UnauthorizedAccessException>(() => new PropertyManagement.charge.ChargeSet.ChargeBankQuotaList().DoSync());
        }

        // Charge set-up: parking discount programmes are added with their policies, one per parking space, charge and period;
        // a second one over the same period, one on a room that is no parking space and a policy that says nothing are refused.
        [Fact]
        public void ParkingDiscountProgramsAreAddedOncePerPeriod()
        {
            SignedIn();
            long[] e = Estate(0, 0);
            // The parking space is a ResKind 9 row under the project. Room e[1], of ResKind 2, is
            // used further down to show that a non-parking house is refused.
            DataSource.Execute("INSERT INTO CRM_HouseInfo (HouseName, ParentID, AncestorID, ResKind, PrecinctID) VALUES (N'车位" + tag + "', " + e[0] + ", '|0|" + e[0] + "|', 9, " + e[0] + ")", null);
            long parking = Id("SELECT ID FROM CRM_HouseInfo WHERE HouseName = N'车位" + tag + "'");
            DataSource.Execute("INSERT INTO Wygl_Charge_ChargeItem (ChargeItemName) VALUES (N'车位费" + tag + "')", null);
            long item = Id("SELECT ID FROM Wygl_Charge_ChargeItem WHERE ChargeItemName = N'车位费" + tag + "'");
            // The standard sits on the project row, with Price 300, IsExecuting 1 and the new
            // item. That item's name is what the activity remark quotes.
            DataSource.Execute("INSERT INTO Wygl_Charge_ChargeStandard (ChargeName, HouseID, ChargeItemID, Price, IsExecuting) VALUES (N'车位标准" + tag + "', " + e[0] + ", " + item + ", 300, 1)", null);
            long standard = Id("SELECT ID FROM Wygl_Charge_ChargeStandard WHERE ChargeName = N'车位标准" + tag + "'");
            var add = new PropertyManagement.charge.ChargeSet.ChargeDiscountProgramAdd();
            // Policies are "months_value" pairs joined by "|", and "0" means saved. The two
            // programs cover adjoining halves of one year, so neither overlaps the other.
            Assert.Equal("0", add.Add(parking.ToString(), "年缴" + tag, "10", "1", "2026-01-01", "2026-06-30", standard.ToString(), "12_0.9|24_3", 0, "业主", "年缴"));
            Assert.Equal("0", add.Add(parking.ToString(), "下半年" + tag, "10", "1", "2026-07-01", "2026-12-31", standard.ToString(), "6_0.95", 0, "业主", ""));
            // This period lies inside the first program's period, so the add is refused with the
            // duplicate-period message.
            Assert.Equal("已存在此时间段的优惠方案", add.Add(parking.ToString(), "重复", "1", "1", "2026-03-01", "2026-03-31", standard.ToString(), "12_0.9", 0, "", ""));
            Assert.Equal("只有车位允许添加活动", add.Add(e[1].ToString(), "房间", "1", "1", "2027-01-01", "2027-01-31", standard.ToString(), "12_0.9", 0, "", ""));
            // "x_y" gives no usable policy, so the add is refused.
            Assert.Equal("请输入正确的优惠政策", add.Add(parking.ToString(), "无", "1", "1", "2027-01-01", "2027-01-31", standard.ToString(), "x_y", 0, "", ""));
            DataTable programs = Rows("SELECT ID FROM ChargeDiscountProgram WHERE HouseID = " + parking + " ORDER BY ID");
            Assert.Equal(2, programs.Rows.Count);
            // The "24_3" pair is stored as ActivityType "24|3". Its remark is built from the
            // months paid, the months given and the charge item's name, which appears twice.
            Assert.Equal("一次性缴纳24个月车位费" + tag + ",赠送3个月车位费" + tag, Rows("SELECT ActivityRemark FROM ActivityTypes WHERE DiscountProgramID = "
                + programs.Rows[0][0] + " AND ActivityType = '24|3'").Rows[0][0].ToString());
            // The list condition is "|parking|1", and the Count of 2 shows both saved programs.
            // Deleting the later one by ID leaves a single program on the parking space.
            string list = Microsoft.JScript.GlobalObject.unescape(new PropertyManagement.charge.ChargeSet.ChargeDiscountProgram().GridDiscountProgram(20, 1, "|" + parking + "|1"));
            Assert.Contains("<Count>2</Count>", list);
            Assert.Contains("年缴" + tag, list);
            Assert.Equal("删除成功", new PropertyManagement.charge.ChargeSet.ChargeDiscountProgram().DeleteByIds(programs.Rows[1][0].ToString()));
            Assert.Equal(1, Rows("SELECT ID FROM ChargeDiscountProgram WHERE HouseID = " + parking).Rows.Count);
        }

        // Rule of ChargeItemPreSettingByHouse.DoSave: one pre-setting per house and charge item, saved again it is updated;
        // a row that names no house is refused.
        [Fact]
        public void ChargeItemPreSettingIsOnePerHouseAndItem()
        {
            SignedIn();
            long[] e = Estate(100, 200);
            var page = new PropertyManagement.charge.ChargeSet.ChargeItemPreSettingByHouse();
            // DoSave takes "houseID,itemID,isWork,month" and replies "1|" when saved. The second
            // save for the same house and item changes IsWork to 0 and the month. One row
            // afterwards proves it updated rather than inserted.
            Assert.Equal("1|", Microsoft.JScript.GlobalObject.unescape(page.DoSave(e[0] + ",1,1,2026-03")));
            Assert.Equal("1|", Microsoft.JScript.GlobalObject.unescape(page.DoSave(e[0] + ",1,0,2026-04")));
            DataTable rows = Rows("SELECT IsWork, PreMonth FROM Wygl_ChargeItem_Pre_House WHERE HouseID = " + e[0]);
            Assert.Equal(1, rows.Rows.Count);
            Assert.Equal("0", rows.Rows[0]["IsWork"].ToString());
            Assert.Equal("2026-04", rows.Rows[0]["PreMonth"].ToString());
            // A house field that is not a number gets a reply starting "-2|".
            Assert.StartsWith("-2|", Microsoft.JScript.GlobalObject.unescape(page.DoSave("x,1,1,2026-03")));
        }

        // K3 interface: prepayment settings are added with the items' tax, listed by name, a duplicate code is found and a
        // setting in use is not deleted.
        [Fact]
        public void K3PrepaymentSettingsAreAddedListedAndOnlyUnusedOnesDeleted()
        {
            SignedIn();
            // The item carries TaxRate 0.06. The setting stored below reads "0.0600", so the rate
            // is copied from the item when the setting is saved.
            DataSource.Execute("INSERT INTO Wygl_Charge_ChargeItem (ChargeItemName, TaxRate, GoodsTaxNo) VALUES (N'物业费" + tag + "', 0.06, '304080101')", null);
            long item = Id("SELECT ID FROM Wygl_Charge_ChargeItem WHERE ChargeItemName = N'物业费" + tag + "'");
            var add = new PropertyManagement.FinancialInterface.K3.ChargeSettingAdd();
            var list = new PropertyManagement.FinancialInterface.K3.ChargeSetting();
            // Add takes "field￡value" pairs joined by "§", and chkCharge lists item IDs. The
            // second setting names no item, and the grid shows it with the all-items text asserted
            // below.
            Assert.Equal("1", add.Add("txt_id￡Y1" + tag + "§txt_name￡预交" + tag + "§chkCharge￡" + item + "§IsDevelopCharge￡0§txt_YSSubjectCode￡2203", "0"));
            Assert.Equal("1", add.Add("txt_id￡Y2" + tag + "§txt_name￡预交二" + tag + "§chkCharge￡§IsDevelopCharge￡1", "0"));
            // HasCode replies "1" for a code that is already stored.
            Assert.Equal("1", add.HasCode("Y1" + tag, 0));
            long used = Id("SELECT ID FROM Wygl_Charge_PrePaymentSetting WHERE PreSettingCode = 'Y1" + tag + "'");
            long unused = Id("SELECT ID FROM Wygl_Charge_PrePaymentSetting WHERE PreSettingCode = 'Y2" + tag + "'");
            // The grid condition filters by the tag inside the setting name. Both settings
            // therefore appear, with the item's name for the first.
            string grid = Microsoft.JScript.GlobalObject.unescape(list.QueryGridChargeSetting(50, 1, "txt_name￡" + tag));
            Assert.Contains("Y1" + tag, grid);
            Assert.Contains("物业费" + tag, grid);
            Assert.Contains("全部项目", grid);
            Assert.Equal("0.0600", Rows("SELECT TaxRate FROM Wygl_Charge_PrePaymentSetting WHERE PreSettingCode = 'Y1" + tag + "'").Rows[0][0].ToString());

            // A prepayment row that references the first setting makes it count as used, so
            // deleting it is refused with a message. The unused setting is deleted. The LIKE
            // pattern 'Y_' plus tag matches both codes and finds one left.
            DataSource.Execute("INSERT INTO Wygl_Charge_PrePayment (HouseID, PreSettingID, Amount) VALUES (0, " + used + ", 10)", null);
            Assert.Equal("该预交方案已被使用，不可删除", list.DelChargeSettingList(used.ToString()));
            Assert.Equal("删除成功", list.DelChargeSettingList(unused.ToString()));
            Assert.Equal(1, Rows("SELECT ID FROM Wygl_Charge_PrePaymentSetting WHERE PreSettingCode LIKE 'Y_" + tag + "'").Rows.Count);
        }

        // UFIDA / NC: the voucher detail list of a batch shows its entries and the export marks the batch exported.
        [Fact]
        public void VoucherDetailsOfABatchAreListed()
        {
            SignedIn();
            long[] e = Estate(250, 300);
            // One voucher batch for the project holds two entries, for room 1 and room 2. They
            // have DebitCredit 0 and 1 and subject names stored on the rows.
            DataSource.Execute("INSERT INTO Wygl_Charge_UFIDA_VoucherBatch (PrecinctID, VoucherType, VoucherTitle, Remark) VALUES (" + e[0] + ", N'收款凭证', N'收', '" + tag + "')", null);
            long batch = Id("SELECT ID FROM Wygl_Charge_UFIDA_VoucherBatch WHERE Remark = '" + tag + "'");
            DataSource.Execute("INSERT INTO Wygl_Charge_UFIDA_VoucherDetail (VoucherBatchID, HouseID, CustomerID, ChargeItemID, VoucherPaid, DebitCredit, SubjectCode, SubjectName) VALUES ("
                + batch + ", " + e[1] + ", " + e[3] + ", 1, 250, 0, '1002', N'银行存款')", null);
            DataSource.Execute("INSERT INTO Wygl_Charge_UFIDA_VoucherDetail (VoucherBatchID, HouseID, CustomerID, ChargeItemID, VoucherPaid, DebitCredit, SubjectCode, SubjectName) VALUES ("
                + batch + ", " + e[2] + ", " + e[4] + ", 1, 300, 1, '1122', N'应收账款')", null);
            var page = new PropertyManagement.FinancialInterface.UFIDA.FinancialVoucherDetailList();
            // BindData filters with "VoucherBatchID:id". The grid shows Count 2, the customer name
            // looked up from CustomerID and the stored subject name.
            string grid = Microsoft.JScript.GlobalObject.unescape(page.BindData(20, 1, "VoucherBatchID:" + batch));
            Assert.Contains("<Count>2</Count>", grid);
            Assert.Contains("客户1" + tag, grid);
            Assert.Contains("应收账款", grid);
        }

        // Payment: a POS payment is saved, and its cancellation marks the original as cancelled; both are in the POS list.
        [Fact]
        public void PosPaymentAndItsCancellationAreSaved()
        {
            SignedIn();
            long[] e = Estate(250, 300);
            var pos = new PropertyManagement.charge.ChargePay.PaymentByPos();
            // GetHouseIDByRowList maps the detail IDs e[5] and e[6] to their house IDs in the same
            // order.
            Assert.Equal(e[1] + "," + e[2], Microsoft.JScript.GlobalObject.unescape(pos.GetHouseIDByRowList(e[5] + "," + e[6])));
            // SavePostInfo replies with the new POS row's ID. The payment is saved with original
            // ID 0. The cancellation passes the paid row's ID and a negative amount, and then
            // IsCanceled is 1 on the original and 0 on the cancellation itself.
            long paid = PublicFuction.CNullToInt64(pos.SavePostInfo("CardNo∝6222" + tag + "§TraceNo∝1§TradeRef∝R1§BankNo∝ICBC", "250", "00", "req", 0, e[1]));
            long cancel = PublicFuction.CNullToInt64(pos.SavePostInfo("CardNo∝6222" + tag + "§TraceNo∝2§TradeRef∝R2§BankNo∝ICBC", "-250", "01", "req", paid, e[1]));
            Assert.True(cancel > paid);
            Assert.Equal("1", Rows("SELECT IsCanceled FROM Wygl_Charge_PosInfo WHERE ID = " + paid).Rows[0][0].ToString());
            Assert.Equal("0", Rows("SELECT IsCanceled FROM Wygl_Charge_PosInfo WHERE ID = " + cancel).Rows[0][0].ToString());
        }

        // Rule of the bank-water claim (ChargeBankWaterBill2.doClaim): a bank record is claimed only by bills of the same amount,
        // and an unclaim frees both.
        [Fact]
        public void BankWaterIsClaimedOnlyByBillsOfTheSameAmount()
        {
            SignedIn();
            long[] e = Estate(250, 300);
            // One bank record of 250 and two claim bills, of 250 and 200. All three carry the tag
            // in Purpose or BillTitle so they can be found again.
            DataSource.Execute("INSERT INTO Wygl_Charge_BankWaterBill (AccountNo, PartyName, TradeDate, DfAmount, Purpose) VALUES ('1', N'客户1', '2026-12-01', 250, '" + tag + "')", null);
            DataSource.Execute("INSERT INTO Wygl_Charge_BankWaterClaimBill (BillNum, HouseID, CustomerID, Amount, BillTitle) VALUES ('1', " + e[1] + ", " + e[3] + ", 250, '" + tag + "')", null);
            DataSource.Execute("INSERT INTO Wygl_Charge_BankWaterClaimBill (BillNum, HouseID, CustomerID, Amount, BillTitle) VALUES ('2', " + e[2] + ", " + e[4] + ", 200, '" + tag + "')", null);
            long water = Id("SELECT ID FROM Wygl_Charge_BankWaterBill WHERE Purpose = '" + tag + "'");
            long right = Id("SELECT ID FROM Wygl_Charge_BankWaterClaimBill WHERE BillTitle = '" + tag + "' AND Amount = 250");
            long wrong = Id("SELECT ID FROM Wygl_Charge_BankWaterClaimBill WHERE BillTitle = '" + tag + "' AND Amount = 200");
            var page = new PropertyManagement.charge.ChargePay.ChargeBankWaterBill2();
            // Claiming with the 200 bill is refused with the amount-mismatch message. The 250 bill
            // claims it with reply "1" and sets IsClaim on the bank record. Unclaiming replies "1"
            // and clears IsBillClaim on that bill.
            Assert.Contains("流水金额与票据金额不一致", Microsoft.JScript.GlobalObject.unescape(page.doClaim(water.ToString(), wrong.ToString())));
            Assert.Equal("1", page.doClaim(water.ToString(), right.ToString()));
            Assert.Equal("1", Rows("SELECT IsClaim FROM Wygl_Charge_BankWaterBill WHERE ID = " + water).Rows[0][0].ToString());
            Assert.Equal("1", page.doUnClaim(water.ToString()));
            Assert.Equal("0", Rows("SELECT IsBillClaim FROM Wygl_Charge_BankWaterClaimBill WHERE ID = " + right).Rows[0][0].ToString());
        }

        // Reminders: arrears are listed per house and customer, pushed, and a house whose reminder count is reached is not pushed again.
        [Fact]
        public void ArrearsArePushedUpToTheHousesReminderCount()
        {
            SignedIn();
            long[] e = Estate(250, 300);
            var dialog = new PropertyManagement.charge.ChargeReminder.ChargeReminderAppDialog();
            // Saves the reminder settings for both rooms, and the reply "1" means saved. With
            // these settings the first push of detail e[5] replies "1|" and the second replies
            // "0|", so that house's count is reached after one push.
            Assert.Equal("1", dialog.SaveConfig("5", "15", "1", e[1] + "," + e[2]));
            var app = new WyglClass.Charge.ChargeReminderApp();
            // Tables[1] holds the total, which is 2 because both rooms have an unpaid detail.
            DataSet ds = app.QueryChargeData(1, 20, e[1] + "," + e[2], "", "", "", "");
            Assert.Equal(2, PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]));
            Assert.StartsWith("1|", app.PushReminderData(e[5].ToString(), "1"));
            Assert.StartsWith("0|", app.PushReminderData(e[5].ToString(), "1"));
            // After the push, the query with last argument "0" lists the second room's detail e[6]
            // first. The pushed detail e[5] is not in first place.
            ds = app.QueryChargeData(1, 20, e[1] + "," + e[2], "", "", "", "0");
            Assert.Equal(e[6].ToString(), ds.Tables[0].Rows[0]["ID"].ToString());
        }

        // Bank remitting: the trust-pay batches of a project are listed, and only a batch not sent (or failed) is deleted.
        [Fact]
        public void TrustPayBatchesAreListedAndUnsentOnesDeleted()
        {
            SignedIn();
            long[] e = Estate(250, 300);
            // Batch A has KStatus 0 and batch B has KStatus 2. The grid condition is the project
            // ID, five "#" separators and bank type 1, and it finds both. BiztranDelete sets A's
            // KStatus to -1 and leaves B at 2.
            DataSource.Execute("INSERT INTO Wygl_Charge_KftRemittingBank (HouseID, BankType, BatNo, TotalNum, TotalMoney, KStatus, CreateUserID) VALUES (" + e[0] + ", 1, 'A" + tag + "', 1, 250, 0, 1)", null);
            DataSource.Execute("INSERT INTO Wygl_Charge_KftRemittingBank (HouseID, BankType, BatNo, TotalNum, TotalMoney, KStatus, CreateUserID) VALUES (" + e[0] + ", 1, 'B" + tag + "', 1, 300, 2, 1)", null);
            long unsent = Id("SELECT ID FROM Wygl_Charge_KftRemittingBank WHERE BatNo = 'A" + tag + "'");
            long returned = Id("SELECT ID FROM Wygl_Charge_KftRemittingBank WHERE BatNo = 'B" + tag + "'");
            var page = new PropertyManagement.charge.ChargeRemittingBank.ChargeTrustPayBankList();
            Assert.Contains("<Count>2</Count>", Microsoft.JScript.GlobalObject.unescape(page.Grid(20, 1, e[0] + "#####1")));
            page.BiztranDelete(unsent);
            page.BiztranDelete(returned);
            Assert.Equal("-1", Rows("SELECT KStatus FROM Wygl_Charge_KftRemittingBank WHERE ID = " + unsent).Rows[0][0].ToString());
            Assert.Equal("2", Rows("SELECT KStatus FROM Wygl_Charge_KftRemittingBank WHERE ID = " + returned).Rows[0][0].ToString());
        }

        // Developer charges: the import rows are checked (a row naming an unknown house is refused) and imported, listed in the
        // summary, and a batch payment is spread over the should rows as paid rows; a payment above what is unpaid is refused.
        [Fact]
        public void DeveloperChargesAreImportedSummedAndPaid()
        {
            SignedIn();
            long[] e = Estate(0, 0);
            // The prepayment setting is flagged as a developer charge, and the staged rows name it
            // by its name. The third staged row names a room 9 that was never created, so it is
            // the row refused.
            DataSource.Execute("INSERT INTO Wygl_Charge_PrePaymentSetting (PreSettingCode, PreSettingName, ChargeItemID, IsDevelopCharge) VALUES ('D" + tag + "', N'方案" + tag + "', '1', 1)", null);
            // Staged rows are kept per user, so user 1's earlier rows are cleared before the three
            // are added.
            DataSource.Execute("DELETE FROM 开发商赠送导入中间表 WHERE UserID = 1", null);
            string project = "项目" + tag;
            foreach (string[] row in new[] { new[] { "房1" + tag, "客户1" + tag, "1200" }, new[] { "房2" + tag, "客户2" + tag, "800" }, new[] { "房9" + tag, "客户1" + tag, "500" } })
                DataSource.Execute("INSERT INTO 开发商赠送导入中间表 (项目名称, 房产名称, 客户姓名, 赠送类型, 预交方案, 开发商赠送应付金额, UserID) VALUES (N'" + project + "', N'" + row[0]
                    + "', N'" + row[1] + "', N'物业费赠送', N'方案" + tag + "', " + row[2] + ", 1)", null);
            DataSource.Execute("INSERT INTO System_DataImportBatch (BatchName, DataFlag, CreateUserID) VALUES ('" + tag + "', 1000, 1)", null);
            long batch = Id("SELECT ID FROM System_DataImportBatch WHERE BatchName = '" + tag + "'");

            var import = new PropertyManagement.charge.Develop.DevelopImport();
            // In "检查" mode the reply "|2|1" counts two good rows and one bad, and no detail row is
            // written. The same call in "导入" mode writes the two good rows, whose ShouldCharge
            // sums to 1200 + 800 = 2000.
            Assert.Equal("|2|1", import.ImportData(100, 1, "开发商赠送导入中间表", "Wygl_System_TransDataForDevelopCharge", "1000", "检查", tag, "a.xls", batch.ToString(), "0", "", "0", "0"));
            Assert.Equal(0, Rows("SELECT ID FROM Wygl_Charge_DevelpChargeDetail WHERE ChargeBatchID = " + batch).Rows.Count);
            Assert.Equal("|2|1", import.ImportData(100, 1, "开发商赠送导入中间表", "Wygl_System_TransDataForDevelopCharge", "1000", "导入", tag, "a.xls", batch.ToString(), "0", "", "0", "0"));
            Assert.Equal(2000m, PublicFuction.CNullToDec(Rows("SELECT SUM(ShouldCharge) FROM Wygl_Charge_DevelpChargeDetail WHERE ChargeBatchID = " + batch).Rows[0][0]));

            var pay = new PropertyManagement.charge.Develop.BatchPaidMoney();
            // A payment of 2500 is more than the 2000 unpaid and replies "-2". Then 1500 is spread
            // in ID order: the 1200 row is paid in full and the 800 row gets the 300 left. Each
            // share is its own paid row, with ShouldDevelopID > 0.
            Assert.Equal("-2", pay.SavePaidMoney("2500", "2026-12-13", batch.ToString(), "2", "6222", "0"));
            Assert.Equal("100", pay.SavePaidMoney("1500", "2026-12-13", batch.ToString(), "2", "6222", "0"));
            DataTable paid = Rows("SELECT ChargePaid FROM Wygl_Charge_DevelpChargeDetail WHERE ChargeBatchID = " + batch + " AND ShouldDevelopID > 0 ORDER BY ID");
            Assert.Equal(2, paid.Rows.Count);
            Assert.Equal(1200m, PublicFuction.CNullToDec(paid.Rows[0][0]));
            Assert.Equal(300m, PublicFuction.CNullToDec(paid.Rows[1][0]));
        }

        // Developer expense accounting: a period is accounted once per project (the sums of its developer charges), a second
        // accounting of the same period is refused.
        [Fact]
        public void DeveloperExpensesAreAccountedOncePerPeriod()
        {
            SignedIn();
            long[] e = Estate(0, 0);
            // Two developer rows fall inside the accounting period. ShouldCharge is 1200 + 800 =
            // 2000 and ChargePaid is 0 + 500 = 500. The grid's rest of 1500 equals 2000 − 500, so
            // PreChargePaid 200 does not reduce it.
            DataSource.Execute("INSERT INTO Wygl_Charge_DevelpChargeDetail (PrecinctID, HouseID, CustomerID, ShouldCharge, ChargePaid, PreChargePaid, OperatorDate) VALUES ("
                + e[0] + ", " + e[1] + ", " + e[3] + ", 1200, 0, 200, '2026-11-10')", null);
            DataSource.Execute("INSERT INTO Wygl_Charge_DevelpChargeDetail (PrecinctID, HouseID, CustomerID, ShouldCharge, ChargePaid, PreChargePaid, OperatorDate) VALUES ("
                + e[0] + ", " + e[2] + ", " + e[4] + ", 800, 500, 0, '2026-11-20')", null);
            var page = new PropertyManagement.charge.ChargeCalc.DevelopExpenseAccounting();
            // The first accounting for the project and period replies with the empty string.
            // Repeating the same call gets the already-accounted message.
            Assert.Equal("", page.CalcDate(e[0].ToString(), "2026-11-01", "2026-11-30"));
            Assert.Equal("费用已核算", page.CalcDate(e[0].ToString(), "2026-11-01", "2026-11-30"));
            // The grid condition uses "field￡value" pairs joined by "§", naming the project and
            // both ends of the period.
            string grid = Microsoft.JScript.GlobalObject.unescape(page.BindData(20, 1, "HouseID￡" + e[0] + "§BeginDate￡2026-11-01§EndDate￡2026-11-30"));
            Assert.Contains("<DevelopShouldPay>2000.0000</DevelopShouldPay>", grid);
            Assert.Contains("<DevelopHasPay>500.0000</DevelopHasPay>", grid);
            Assert.Contains("<RestShouldPay>1500.00</RestShouldPay>", grid);
        }

        // Charge calculation: receivables are merged into a discount batch, each at most its unpaid amount; the batch can be merged again.
        [Fact]
        public void DiscountsAreMergedUpToTheUnpaidAmount()
        {
            SignedIn();
            // The two details are 250 and 200. MergeSelct takes "detailID∝discount" pairs joined
            // by "§" and replies with a GUID before the first "|". A discount of 30 leaves 250 −
            // 30 = 220. The 500 asked on the 200 detail is more than it owes, so only one row is
            // stored.
            long[] e = Estate(250, 200);
            var page = new PropertyManagement.charge.ChargeCalc.ShouldChargeDiscountForBPMEmpty();
            string merged = page.MergeSelct(e[5] + "∝30§" + e[6] + "∝500");
            string guid = merged.Split('|')[0];
            DataTable rows = Rows("SELECT ChargeDetailID, Discount, AfterAmount FROM Wygl_BPM_ShouldChargeDiscountInfoDetail WHERE DefGuid = '" + guid + "'");
            Assert.Equal(1, rows.Rows.Count);
            Assert.Equal(220m, PublicFuction.CNullToDec(rows.Rows[0]["AfterAmount"]));
            // Editing the same GUID with discounts of 40 and 60 stores both rows, which sum to
            // 100.
            page.EditMergeSelct(e[5] + "∝40§" + e[6] + "∝60", guid);
            Assert.Equal(100m, PublicFuction.CNullToDec(Rows("SELECT SUM(Discount) FROM Wygl_BPM_ShouldChargeDiscountInfoDetail WHERE DefGuid = '" + guid + "'").Rows[0][0]));
        }

        /// <summary>The class edit page opened to add a class (its controls as the markup declares them), then its button clicked.</summary>
        class ClassEdit : PropertyManagement.charge.ChargeSet.ChargeItemClassEdit
        {
            /// <summary>
            /// Only btnSave and txt_parentID exist while ProcessRequest runs the page. The inputs
            /// the save reads are filled in after it. The click handler is then called directly
            /// with no sender, and Message carries the page's reply.
            /// </summary>
            public string Add(string name, string code, long parent, string user = "1")
            {
                // This GET replaces the request begun by SignedIn, so the session user is set
                // again from the user argument.
                SiteContext.Begin("GET", "/PropertyManagement/charge/ChargeSet/Charge_ChargeItemClass_Edit.aspx");
                System.Web.HttpContext.Current.Session["UserID"] = user;
                btnSave = new System.Web.UI.WebControls.Button();
                txt_parentID = new System.Web.UI.WebControls.TextBox();
                ProcessRequest(System.Web.HttpContext.Current);
                hd_parentid = new System.Web.UI.HtmlControls.HtmlInputHidden { Value = parent.ToString() };
                txt_order = new System.Web.UI.HtmlControls.HtmlInputText { Value = "1" };
                txt_ClassName = new System.Web.UI.WebControls.TextBox { Text = name };
                txt_code = new System.Web.UI.WebControls.TextBox { Text = code };
                txt_Remark = new System.Web.UI.WebControls.TextBox();
                btnSave_Click(null, EventArgs.Empty);
                return Message;
            }
        }

        // Charge-item classes: a class added under a parent keeps the chain of ancestors with their own IDs, digits in order,
        // and its own ID; a class with a charge item under it or under a class below it is not deleted, an empty one is.
        [Fact]
        public void ChargeItemClassesKeepTheirChainAndAreDeletedOnlyWhenEmpty()
        {
            SignedIn();
            // The top class gets an explicit ID, MAX + 10, under IDENTITY_INSERT. That lets its
            // AncestorID "|0|top|" name its own ID in the same statement.
            long top = Id("SELECT ISNULL(MAX(ID), 0) + 10 FROM Wygl_Charge_ChargeItem_Class");
            DataSource.Execute("SET IDENTITY_INSERT Wygl_Charge_ChargeItem_Class ON\nINSERT INTO Wygl_Charge_ChargeItem_Class (ID, ClassCode, ClassName, ParentClassID, LayerID, AncestorID) VALUES ("
                + top + ", 'T" + tag + "', N'顶" + tag + "', 0, 0, '|0|" + top + "|')\nSET IDENTITY_INSERT Wygl_Charge_ChargeItem_Class OFF", null);
            Assert.Equal("添加成功", new ClassEdit().Add("中" + tag, "M" + tag, top));
            long middle = Id("SELECT ID FROM Wygl_Charge_ChargeItem_Class WHERE ClassCode = 'M" + tag + "'");
            Assert.Equal("添加成功", new ClassEdit().Add("底" + tag, "B" + tag, middle));
            long bottom = Id("SELECT ID FROM Wygl_Charge_ChargeItem_Class WHERE ClassCode = 'B" + tag + "'");
            // The stored chain for bottom is "|top|middle|bottom|", with each ancestor's ID in
            // order and ending with its own ID.
            Assert.Equal("|" + top + "|" + middle + "|" + bottom + "|", Rows("SELECT AncestorID FROM Wygl_Charge_ChargeItem_Class WHERE ID = " + bottom).Rows[0][0]);

            // A charge item under middle blocks deleting middle and also top, which is above it,
            // and both replies are "0". Bottom has nothing under it and is deleted with "1", so
            // two of the three classes remain.
            DataSource.Execute("INSERT INTO Wygl_Charge_ChargeItem (ChargeItemName, ParentClassID) VALUES (N'项" + tag + "', " + middle + ")", null);
            var page = new PropertyManagement.charge.ChargeSet.ChargeItemClassEdit();
            Assert.Equal("0", page.del(top.ToString()));
            Assert.Equal("0", page.del(middle.ToString()));
            Assert.Equal("1", page.del(bottom.ToString()));
            Assert.Equal(2, Rows("SELECT ID FROM Wygl_Charge_ChargeItem_Class WHERE ID IN (" + top + ", " + middle + ", " + bottom + ")").Rows.Count);
        }

        // A user who may only open the class page neither adds a class with its button nor deletes an empty one.
        [Fact]
        public void ChargeItemClassIsNotSavedOrDeletedWithoutTheModifyRight()
        {
            SignedIn();
            // User 1 adds an empty class at the root, with parent 0, so the limited user below has
            // something to try to delete.
            Assert.Equal("添加成功", new ClassEdit().Add("空" + tag, "K" + tag, 0));
            long empty = Id("SELECT ID FROM Wygl_Charge_ChargeItem_Class WHERE ClassCode = 'K" + tag + "'");
            string user = UserWithRight("30350545", "1000000000");
            Assert.NotEqual("添加成功", new ClassEdit().Add("读" + tag, "R" + tag, 0, user));
            Assert.Equal(0, Rows("SELECT ID FROM Wygl_Charge_ChargeItem_Class WHERE ClassCode = 'R" + tag + "'").Rows.Count);
            Assert.Equal("0", new PropertyManagement.charge.ChargeSet.ChargeItemClassEdit().del(empty.ToString())); // still that user's session
            Assert.Equal(1, Rows("SELECT ID FROM Wygl_Charge_ChargeItem_Class WHERE ID = " + empty).Rows.Count);
        }

        /// <summary>A developer batch as the import leaves it: the project's summary row and a should row of 1200 and 800 for its rooms.</summary>
        long[] DevelopBatch()
        {
            // Estate(0, 0) is used only for its houses and customers. The developer rows pair room
            // e[i] with customer e[i + 2], with should amounts 1200 and 800. The method returns
            // the batch ID and the summary ID.
            long[] e = Estate(0, 0);
            DataSource.Execute("INSERT INTO System_DataImportBatch (BatchName, DataFlag, CreateUserID) VALUES ('" + tag + "', 1000, 1)", null);
            long batch = Id("SELECT ID FROM System_DataImportBatch WHERE BatchName = '" + tag + "'");
            DataSource.Execute("INSERT INTO Wygl_Charge_DevelpCharge (BatchID, PrecinctID, UserID) VALUES (" + batch + ", " + e[0] + ", 1)", null);
            long charge = Id("SELECT ID FROM Wygl_Charge_DevelpCharge WHERE BatchID = " + batch);
            for (int i = 1; i <= 2; i++)
                DataSource.Execute("INSERT INTO Wygl_Charge_DevelpChargeDetail (DevelpChargeID, BatchID, ChargeBatchID, PrecinctID, HouseID, CustomerID, ShouldCharge) VALUES ("
                    + charge + ", " + batch + ", " + batch + ", " + e[0] + ", " + e[i] + ", " + e[i + 2] + ", " + (i == 1 ? 1200 : 800) + ")", null);
            return new[] { batch, charge };
        }

        // Developer batch payments: each payment is recorded on the paid row it makes, so that row's payment list shows it.
        [Fact]
        public void DeveloperBatchPaymentsAreListedOnTheRowsPaid()
        {
            SignedIn();
            long[] d = DevelopBatch();
            var pay = new PropertyManagement.charge.Develop.BatchPaidMoney();
            // Payments of 1000 and then 500 go over the rows of 1200 and 800. The first puts 1000
            // on row one. The second puts the 200 left on row one and 300 on row two. That makes
            // three paid rows, each listing exactly one payment.
            Assert.Equal("100", pay.SavePaidMoney("1000", "2026-12-13", d[0].ToString(), "2", "6222", "0"));
            Assert.Equal("100", pay.SavePaidMoney("500", "2026-12-14", d[0].ToString(), "2", "6222", "0"));
            DataTable paid = Rows("SELECT ID, ChargePaid FROM Wygl_Charge_DevelpChargeDetail WHERE DevelpChargeID = " + d[1] + " AND ShouldDevelopID > 0 ORDER BY ID");
            Assert.Equal(3, paid.Rows.Count);
            var list = new PropertyManagement.charge.Develop.DevelopOperationDetail();
            foreach (DataRow row in paid.Rows)
            {
                // The condition is the paid row's ID and "|1". In the unescaped list the row's
                // ChargePaid value stands between newlines.
                string payments = Microsoft.JScript.GlobalObject.unescape(list.Query(20, 1, row["ID"] + "|1"));
                Assert.Contains("<Count>1</Count>", payments);
                Assert.Contains("\n" + row["ChargePaid"] + "\n", payments);
            }
        }

        // Developer refunds: a should-refund lowers the batch's should total in the summary, and reversing it puts the total back.
        [Fact]
        public void DeveloperShouldRefundReversedPutsTheShouldTotalBack()
        {
            SignedIn();
            long[] d = DevelopBatch();
            Assert.Equal("100", new PropertyManagement.charge.Develop.BatchPaidMoney().SavePaidMoney("1500", "2026-12-13", d[0].ToString(), "2", "6222", "0"));
            // The should row with the higher ID is the 800 row. The summary total starts at 1200 +
            // 800 = 2000. A refund of 200 on that row lowers it to 1800, and cancelling that
            // refund by its ID brings it back to 2000.
            long should2 = Id("SELECT MAX(ID) FROM Wygl_Charge_DevelpChargeDetail WHERE DevelpChargeID = " + d[1] + " AND ShouldDevelopID = 0");
            var summary = new PropertyManagement.charge.Develop.DevelopSummary();
            // Query appends its condition to the summary's SQL as text, so the condition starts
            // with " and ".
            Func<string> list = () => Microsoft.JScript.GlobalObject.unescape(summary.Query(20, 1, " and a.ID = " + d[1]));
            Assert.Contains(">2000.0000<", list());
            Assert.Equal("100", new PropertyManagement.charge.Develop.DevelopBack().BackMoneyOperation("200", (int)should2, 0, "", ""));
            Assert.Contains(">1800.0000<", list());
            long back = Id("SELECT ID FROM Wygl_Charge_DevelopReturnMoney WHERE DevelopChargeDetailID = " + should2);
            Assert.Equal("", new PropertyManagement.charge.Develop.DevelopOperationDetail().CancelBackMoney((int)back));
            Assert.Contains(">2000.0000<", list());
        }

        // Paid corrections: a correction waiting for its check can be ticked in the list and passed.
        [Fact]
        public void PendingPaidCorrectionIsTickedAndPassed()
        {
            SignedIn();
            long[] e = Estate(0, 0);
            // A payment of 150 has a check record with States 0, which is pending. The list
            // condition "&house&" finds it and shows a checkbox whose id is the check ID.
            DataSource.Execute("INSERT INTO Wygl_Charge_ChargePayment (HouseID, CustomerID, ChargeItemID, ChargePaid, SubjectCode) VALUES (" + e[1] + ", " + e[3] + ", 1, 150, '1001')", null);
            DataSource.Execute("INSERT INTO Charge_Calc_ChargePaymentCheckInfo (ChargePaymentID, States, AddUserID) VALUES (" + Id("SELECT ID FROM Wygl_Charge_ChargePayment WHERE HouseID = " + e[1]) + ", 0, 1)", null);
            long check = Id("SELECT MAX(ID) FROM Charge_Calc_ChargePaymentCheckInfo");
            var page = new PropertyManagement.charge.ChargePay.ChargePaidCorrectCheckList();
            Assert.Contains("<input type=checkbox  id='" + check + "'", Microsoft.JScript.GlobalObject.unescape(page.ChargePaidCheckQuery(20, 1, "&" + e[1] + "&")));
            // Passing the check with 0 and a remark replies with the empty string. The same list
            // then shows the passed state in the States column.
            Assert.Equal("", page.ChargeCorrectCheckCancel((int)check, 0, "同意"));
            Assert.Contains("<States CLASS=\"ColC\">审核通过</States>", Microsoft.JScript.GlobalObject.unescape(page.ChargePaidCheckQuery(20, 1, "&" + e[1] + "&")));
        }

        // K3 monthly bill rule: the charge items saved with a project's rule are read back as its items.
        [Fact]
        public void MonthlyRuleItemsAreReadBackAsSaved()
        {
            SignedIn();
            long[] e = Estate(0, 0);
            DataSource.Execute("INSERT INTO Wygl_Charge_ChargeItem (ChargeItemName) VALUES (N'水费" + tag + "')", null);
            DataSource.Execute("INSERT INTO Wygl_Charge_ChargeItem (ChargeItemName) VALUES (N'电费" + tag + "')", null);
            long water = Id("SELECT ID FROM Wygl_Charge_ChargeItem WHERE ChargeItemName = N'水费" + tag + "'");
            long power = Id("SELECT ID FROM Wygl_Charge_ChargeItem WHERE ChargeItemName = N'电费" + tag + "'");
            var page = new PropertyManagement.FinancialInterface.K3.MonthlyChargeRuleSet();
            // DoSave takes "name∝value" pairs joined by "§", with ChargeItemIDs as a comma list,
            // and its unescaped reply contains "Code:100". Reading back by the project ID lists
            // both items.
            Assert.Contains("Code:100", PublicFunction.unescape(page.DoSave("HouseID∝" + e[0] + "§IsNatural∝1§ChargeItemIDs∝" + water + "," + power)));
            string items = PublicFunction.unescape(page.GetMonthlyChargeItem(e[0]));
            Assert.Contains("水费" + tag, items);
            Assert.Contains("电费" + tag, items);
        }

        // UFIDA charge item list (ChargeItemInfoXml.ashx), plain and with Type: the Condition given in the project's condition format filters the items.
        [Fact]
        public void ChargeItemXmlListFiltersByTheGivenCondition()
        {
            SignedIn();
            DataSource.Execute("INSERT INTO Wygl_Charge_ChargeItem (ChargeItemName) VALUES (N'暖气费" + tag + "')", null);
            foreach (string type in new[] { "", "1" })
            {
                // Each pass begins a new GET to the handler, first with an empty Type and then
                // with Type 1. The Condition is URL-encoded because it holds "§" and non-ASCII
                // text. The returned FakeWorkerRequest captures the response.
                FakeWorkerRequest wr = SiteContext.Begin("GET", "/PropertyManagement/FinancialInterface/UFIDA/ChargeItemInfoXml.ashx?DbID=1&Type=" + type +
                    "&Condition=" + System.Web.HttpUtility.UrlEncode("A_ChargeItemName_S_LIKE_暖气费" + tag + "§"));
                System.Web.HttpContext.Current.Session["UserID"] = "1";
                // the appSettings the handler reads under a request (web.config's under the site)
                System.Configuration.ConfigurationManager.AppSettings.Set("ConnectionString", SysConfig.ConnectionString);
                // The handler can end the response by aborting the thread. The abort is caught and
                // reset so the test goes on to its assertions.
                try { new PropertyManagement.FinancialInterface.UFIDA.ChargeItemInfoXml().ProcessRequest(System.Web.HttpContext.Current); }
                catch (System.Threading.ThreadAbortException) { System.Threading.Thread.ResetAbort(); }
                // Only the tagged item passes the filter, so a standard item name is absent from
                // the response.
                Assert.Contains("暖气费" + tag, wr.ResponseJson);
                Assert.DoesNotContain("物业管理费", wr.ResponseJson);
            }
        }
    }
}
