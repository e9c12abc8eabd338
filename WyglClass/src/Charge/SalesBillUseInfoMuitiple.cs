/*
 * Builds a paged, filterable list of used bills from Sales_Bill_BillUsed. It joins them to bill
 * detail, batch, the users who checked, dealt, destroyed, drew, changed or corrected them, the
 * draw department, the non-canceled payment and that payment's house. The constructor passes fixed
 * SQL fragments to the PaginationQuery base, and SetWhereSql appends filters read from the bound
 * condition. The BillStatus value decides both which state filter is added and which date column
 * the BeginDate and EndDate range applies to. SetManageDepartmentsID must run before SetWhereSql
 * for the department restriction to be included.
 */
using System;
using System.Collections;

namespace WyglClass.Charge
{
    public class SalesBillUseInfoMuitiple : BelleRia.PaginationQuery
    {
        /// <summary>
        /// Comma-separated department IDs, inserted as they are into an IN list on
        /// a.DrawDepartmentID; empty means no restriction.
        /// </summary>
        private string ManageDepartmentsID = string.Empty;
        public void SetManageDepartmentsID(string ManageDepartmentsID)
        {
            this.ManageDepartmentsID = ManageDepartmentsID;
        }
        public SalesBillUseInfoMuitiple(string SessionID)
        {
            DefineBusinessKey(SessionID + "_PRIMARYBUFFERKEY");
            DefineSelectKeySql(GetSelectKeySql());
            DefineSelectDataSql(GetSelectDataSql());
            DefineFromAndJoinSql(GetFromAndJoinSql());
            DefineWhereSql(GetWhereSql());
            DefineOrderSql(GetOrderSql());
        }
        private string GetSelectKeySql()
        {
            return @"select distinct a.ID
";
        }
        private string GetSelectDataSql()
        {
            // distinct keeps one row per bill even though the payment and house joins can repeat
            // it. The case expressions turn 0/1 flags into display text, and any other flag value
            // gives NULL.
            return @"select distinct a.ID, a.IsDayClosing, c.BatchName, b.BillDetailName, a.BillType, o.ParamValueName BillTypeName, a.BillNum, a.BillDirection, BillDirectionName = case a.BillDirection when 0 then '开票' when 1 then '收票' end,
a.BillTitle, convert(varchar(10),a.UsedDate,120) UsedDate, a.BillFund, a.IsCheck, IsCheckName = case a.IsCheck when 0 then '否' when 1 then '是' end, a.CheckUserID, d.UserName CheckUserName, convert(varchar(10),a.CheckDate,120) CheckDate,
a.IsDestroy, IsDestroyName = case a.IsDestroy when 0 then '否' when 1 then '是' end, convert(varchar(10),a.DestroyDate,120) DestroyDate, convert(varchar(10),a.OpDate,120) OpDate, a.DealUserID, e.UserName DealUserName, f.UserName DestroyUserName, a.Remark,
b.PageBalance,a.HouseNameList as HouseList,a.BillCode,
a.DrawUserID, m.UserName as DrawUserName,
convert(varchar(10),a.DrawDate,120) DrawDate,a.IsChange,convert(varchar(10),a.ChangeDate,120) ChangeDate ,a.ChangeUserID,p.UserName as ChangeUserName
,a.IsCorrect,convert(varchar(10),a.CorrectDate,120) CorrectDate ,a.CorrectUserID,q.UserName as CorrectUserName 
";
        }
        private string GetFromAndJoinSql()
        {
            // Maps BillType to its display name through System_ParamValue rows of one fixed
            // parameter type.
            return @"from Sales_Bill_BillUsed a with (nolock) 
left join Bill_BillInfoDetail b  with (nolock) on b.ID = a.BillDetailID
left join Bill_BillInfo c  with (nolock) on c.ID = b.BillID
left join System_Users d  with (nolock) on d.UserID = a.CheckUserID
left join System_Users e  with (nolock) on e.UserID = a.DealUserID
left join System_Users f  with (nolock) on f.UserID = a.DestroyUserID
left join System_Department g  with (nolock) on g.DepartmentID = a.DrawDepartmentID
LEFT JOIN [Sales_Charge_ChargePayment] h with (nolock)  ON h.[BillUsedID] = a.[id] and h.IsCanceled = 0
LEFT JOIN [System_Users] m  with (nolock) ON m.UserID = a.DrawUserID
LEFT JOIN [CRM_HouseInfo] n  with (nolock) ON n.ID = h.HouseID
left join System_ParamValue o  with (nolock) on o.ParamTypeID = '30350005' and o.ParamValue = a.BillType
left join System_Users p  with (nolock) on p.UserID = a.ChangeUserID
left join System_Users q  with (nolock) on q.UserID = a.CorrectUserID
";
        }
        private string GetWhereSql()
        {
            // 1 = 1 lets each appended filter start with and.
            return @"where 1 = 1 ";
        }
        private string GetOrderSql()
        {
            return @"";
        }
        public override void SetWhereSql(string BindCondition)
        {
            Hashtable hashTable;
            // GetStandardWhereSql appends the base filters and outputs the condition values as a
            // Hashtable, which the checks below read.
            WhereSql += GetStandardWhereSql(BindCondition, out hashTable);

            if (hashTable.ContainsKey("BeginBillNum"))
            {
                WhereSql += " and a.BillNum >= '" + hashTable["BeginBillNum"].ToString().Replace("'", "''") + @"'
";
            }
            if (hashTable.ContainsKey("EndBillNum"))
            {
                WhereSql += " and a.BillNum <= '" + hashTable["EndBillNum"].ToString().Replace("'", "''") + @"'
";
            }
            string tmpBillStatus = string.Empty;
            if (hashTable.ContainsKey("BillStatus"))
            {
                tmpBillStatus = hashTable["BillStatus"].ToString(); ;
            }
            // The status string is searched for digits in the fixed order 0, 1, 2, 3, 4, 7, 8, and
            // only the first digit found adds a filter. Example: "3,1" contains 1, which comes
            // before 3 in this order, so only a.IsUsed = 1 is added. A missing or unmatched
            // BillStatus adds no state filter.
            if (tmpBillStatus.IndexOf("0") != -1)
            {
                //未使用
                WhereSql += " and a.IsUsed = 0 and a.IsDestroy = 0 and a.IsCheck = 0 and a.IsChange = 0 and a.IsCorrect = 0 \r\n";
            }
            else if (tmpBillStatus.IndexOf("1") != -1)
            {
                //票据使用
                WhereSql += " and a.IsUsed = 1 \r\n";
            }
            else if (tmpBillStatus.IndexOf("2") != -1)
            {
                //票据已核销
                WhereSql += " and (a.IsUsed = 1 or a.IsDestroy = 1) and a.IsCheck = 1 \r\n";
            }
            else if (tmpBillStatus.IndexOf("3") != -1)
            {
                //票据已销毁
                WhereSql += " and a.IsDestroy = 1 \r\n";
            }
            else if (tmpBillStatus.IndexOf("4") != -1)
            {
                //票据已使用 待核销
                WhereSql += " and (a.IsUsed = 1 or a.IsDestroy = 1) and a.IsCheck = 0 \r\n";
            }
            else if (tmpBillStatus.IndexOf("7") != -1)
            {
                //票据已作废
                WhereSql += " and a.IsChange = 1 \r\n";
            }
            else if (tmpBillStatus.IndexOf("8") != -1)
            {
                //票据已冲红
                WhereSql += " and a.IsCorrect = 1 \r\n";
            }

            //按时间段查询
            if (hashTable.ContainsKey("BeginDate"))
            {
                // The date column follows the status: 2 uses CheckDate, 4 or 1 uses UsedDate, 3
                // DestroyDate, 7 ChangeDate and 8 CorrectDate. Here 2 is tested before 1, so "1,2"
                // filters on IsUsed = 1 but ranges on CheckDate. Status 0, or no status, ignores
                // BeginDate and EndDate entirely.
                if (tmpBillStatus.IndexOf("2") != -1)
                {
                    WhereSql += " and Convert(varchar(10),a.CheckDate,120) >= '" + hashTable["BeginDate"].ToString().Replace("'", "''") + @"'
";
                }
                else if (tmpBillStatus.IndexOf("4") != -1 || tmpBillStatus.IndexOf("1") != -1)
                {
                    WhereSql += " and Convert(varchar(10),a.UsedDate,120) >= '" + hashTable["BeginDate"].ToString().Replace("'", "''") + @"'
";
                }
                else if (tmpBillStatus.IndexOf("3") != -1)
                {
                    WhereSql += " and Convert(varchar(10),a.DestroyDate,120) >= '" + hashTable["BeginDate"].ToString().Replace("'", "''") + @"'
";
                }
                else if (tmpBillStatus.IndexOf("7") != -1)
                {
                    WhereSql += " and Convert(varchar(10),a.ChangeDate,120) >= '" + hashTable["BeginDate"].ToString().Replace("'", "''") + @"'
";
                }
                else if (tmpBillStatus.IndexOf("8") != -1)
                {
                    WhereSql += " and Convert(varchar(10),a.CorrectDate,120) >= '" + hashTable["BeginDate"].ToString().Replace("'", "''") + @"'
";
                }
            }
            // Mirrors the BeginDate branch with the same column choice and gives an inclusive
            // upper bound on the yyyy-mm-dd text.
            if (hashTable.ContainsKey("EndDate"))
            {

                if (tmpBillStatus.IndexOf("2") != -1)
                {
                    WhereSql += " and Convert(varchar(10),a.CheckDate,120) <= '" + hashTable["EndDate"].ToString().Replace("'", "''") + @"'
";
                }
                else if (tmpBillStatus.IndexOf("4") != -1 || tmpBillStatus.IndexOf("1") != -1)
                {
                    WhereSql += " and Convert(varchar(10),a.UsedDate,120) <= '" + hashTable["EndDate"].ToString().Replace("'", "''") + @"'
";
                }
                else if (tmpBillStatus.IndexOf("3") != -1)
                {
                    WhereSql += " and Convert(varchar(10),a.DestroyDate,120) <= '" + hashTable["EndDate"].ToString().Replace("'", "''") + @"'
";
                }
                else if (tmpBillStatus.IndexOf("7") != -1)
                {
                    WhereSql += " and Convert(varchar(10),a.ChangeDate,120) <= '" + hashTable["EndDate"].ToString().Replace("'", "''") + @"'
";
                }
                else if (tmpBillStatus.IndexOf("8") != -1)
                {
                    WhereSql += " and Convert(varchar(10),a.CorrectDate,120) <= '" + hashTable["EndDate"].ToString().Replace("'", "''") + @"'
";
                }
            }

            if (hashTable.ContainsKey("SquareTypeID"))
            {
                string tmpSquareTypeID = hashTable["SquareTypeID"].ToString().Replace("'", "''");
                // Filters on the payment row h, so bills without a non-canceled payment drop out
                // when SquareTypeID is given.
                WhereSql += " and h.SquareTypeID = '" + tmpSquareTypeID + @"'
";
            }
            if (hashTable.ContainsKey("HouseID"))
            {
                string tmpHouseID = hashTable["HouseID"].ToString().Replace("'", "''");
                // The house's AncestorID, with its own ID and a '|' appended, is matched as a
                // substring, so a house matches when the given HouseID text appears anywhere in
                // that path.
                WhereSql += " and n.AncestorID + convert(varchar(10),n.ID) + '|' like '%" + tmpHouseID + @"%' 
";
            }
            else
            {
                // HouseName is used only when HouseID is absent, and it matches any part of the
                // stored HouseNameList text.
                if (hashTable.ContainsKey("HouseName"))
                {
                    string tmpHouseName = hashTable["HouseName"].ToString().Replace("'", "''");
                    WhereSql += " and a.HouseNameList like '%" + tmpHouseName + @"%' 
";
                }
            }
            if (ManageDepartmentsID.Length > 0)
            {
                WhereSql += " and a.DrawDepartmentID in (" + ManageDepartmentsID + @")
";
            }

            // Hands the fully built clause back to the base query.
            DefineWhereSql(WhereSql);
        }

    }
}
