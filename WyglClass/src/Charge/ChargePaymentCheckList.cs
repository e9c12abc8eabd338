/*
 * Builds and runs a paged list of bills from Bill_BillUsed that are used or destroyed, with their
 * handler, checker and accounting details. It runs either through the PaginationQuery base, using
 * the SQL pieces fixed in the constructor, or through the stored procedure
 * Wygl_Charge_ChargePaymentCheckList, which gets typed parameters. GetFromAndJoinSql reads
 * ManageDepartmentsID from the web session before GetTempTableSql runs. When that value is
 * non-empty, both add the @DepartmentIDs table. SetWhereSql and GetWhereAddSql parse the same
 * BindCondition into the shared KeyValuePair field; each call overwrites it. Separate methods look
 * up names and a finance-sync flag for a single bill ID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Collections;
using System.Globalization;
using BelleRia;
using BelleRia.Base;
using BelleRia.Ado;
namespace WyglClass.Charge
{
    /// <summary>
    /// 对账管理类
    /// 对账管理 与 系统审核 不一样
    /// </summary>
    public class ChargePaymentCheckList : BelleRia.PaginationQuery
    {
        /// <summary>
        /// 管理区域编码列表信息
        /// </summary>
        private string ManageDepartmentsID = string.Empty;

        /// <summary>
        /// Filter name to value pairs parsed from BindCondition by GetStandardWhereSql, which hands
        /// them back through an out argument. SetWhereSql reads them to build extra SQL and
        /// GetWhereAddSql reads them to build procedure parameters.
        /// </summary>
        private Hashtable KeyValuePair = new Hashtable();

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="UserID">用户ID</param>
        public ChargePaymentCheckList(string SessionID, string UserID)
        {
            this.UserID = UserID;
            // The business key is the session ID plus a fixed suffix, so each session gets its own
            // key.
            DefineBusinessKey(SessionID + "_PRIMARYBUFFERKEY");
            DefineSelectKeySql(GetSelectKeySql());
            DefineSelectDataSql(GetSelectDataSql());
            // GetFromAndJoinSql has to run before GetTempTableSql below. It loads
            // ManageDepartmentsID from the session, and GetTempTableSql declares @DepartmentIDs,
            // which this join refers to, only when that same field is non-empty.
            DefineFromAndJoinSql(GetFromAndJoinSql());
            DefineWhereSql(GetWhereSql());
            DefineOrderSql(GetOrderSql());
            //存储过程中使用到的临时表

            DefineTempTableSql(GetTempTableSql());
        }
        /// <summary>
        /// 查询字段
        /// </summary>
        /// <returns></returns>
        private string GetSelectKeySql()
        {
            // The key columns are the ID plus BillType and BillNum, which GetOrderSql sorts by.
            // Distinct is needed because the detail joins repeat a bill once per matching detail,
            // business or operator-house row.
            string strSql = "select distinct a.ID,a.BillType , a.BillNum \r\n";
            return strSql;
        }

        /// <summary>
        /// 查询数据
        /// </summary>
        /// <returns></returns>
        private string GetSelectDataSql()
        {
            // Convert style 120 cuts the dates to yyyy-mm-dd text.
            string strSql = "select distinct a.ID,a.BillType, a.BillTitle,a.BillCode, b.ParamValueName BillTypeName, a.BillNum, convert(varchar(10),a.UsedDate,120) UsedDate, a.BillFund, c.UserName DealUserName,a.IsDestroy, a.IsCheck, convert(varchar(10),a.CheckDate,120) CheckDate, d.UserName CheckUserName, a.AccountBook, a.CorrectStatus,a.VoucherNum,m.UserName EnterAccountUserName,a.EnterAccountDate ";
            return strSql;
        }
        /// <summary>
        /// 表名、关联关系
        /// </summary>
        /// <returns></returns>
        private string GetFromAndJoinSql()
        {
            string strSql = "from Bill_BillUsed a WITH(NOLOCK) " + "\r\n";
            // This is an inner join, so a bill whose BillType has no value under parameter type
            // 30350005 is left out of the list.
            strSql += "inner join System_ParamValue b WITH(NOLOCK) on b.ParamTypeID = '30350005' and b.ParamValue = a.BillType" + "\r\n";
            strSql += "left join System_Users c WITH(NOLOCK) on c.UserID = a.DealUserID" + "\r\n";
            strSql += "left join System_Users d WITH(NOLOCK) on d.UserID = a.CheckUserID" + "\r\n";
            // The detail table is joined twice. e feeds the charge item, house and SubjectCode
            // filters, and h leads through i to the business rows. Rows multiply as e times h,
            // which the distinct selects collapse.
            strSql += "left join Bill_BillUsedDetail e WITH(NOLOCK) on e.BillUsedID = a.ID" + "\r\n";
            strSql += " LEFT JOIN dbo.Wygl_Charge_ChargeItem ci ON ci.ID=e.ChargeItemID " + "\r\n";
            strSql += "left join CRM_HouseInfo f WITH(NOLOCK) on f.ID = e.HouseID" + "\r\n";
            // x matches operator-house rows whose AncestorID path contains the bill's house, or
            // whose house lies on that house's own path.
            strSql += "left join CRM_OperatorHouse x WITH(NOLOCK) on x.AncestorID like '%|' + convert(varchar(20),f.ID) + '|%' or f.AncestorID + convert(varchar(20),f.ID) + '|'  like + '%|' + convert(varchar(20),x.HouseID) + '|%'" + "\r\n";
            strSql += "LEFT JOIN [Bill_BillUsedDetail] h WITH(NOLOCK) ON h.[BillUsedID] = a.[id]" + "\r\n";
            strSql += "LEFT JOIN [Bill_BillDetailBusiness] i WITH(NOLOCK) ON i.[BillDetailID] = h.[id]" + "\r\n";
            // j, k and l each match only when i.TableName names their table. Any joined row
            // therefore carries at most one of them as non-null.
            strSql += "LEFT JOIN [Wygl_Charge_ChargePayment] j WITH(NOLOCK) ON i.[TableName] = 'Wygl_Charge_ChargePayment' AND j.[id] = i.[BusinessID]" + "\r\n";
            strSql += "LEFT JOIN [Wygl_Charge_PrePaymentDetail] k WITH(NOLOCK) ON i.[TableName] = 'Wygl_Charge_PrePaymentDetail' AND k.[id] = i.[BusinessID]" + "\r\n";
            strSql += "LEFT JOIN [Wygl_Charge_ChargeDepositDetail] l WITH(NOLOCK) ON i.[TableName] = 'Wygl_Charge_ChargeDepositDetail' AND l.[id] = i.[BusinessID]" + "\r\n";
            strSql += "left join System_Users m WITH(NOLOCK) on m.UserID = a.EnterAccountUserID\r\n";
            this.ManageDepartmentsID = PublicFuction.CNullToStr(System.Web.HttpContext.Current.Session["ManageDepartmentsID"]);

            if (ManageDepartmentsID.Length > 0)
            {
                // Keeps only bills whose DrawDepartmentID is in the department list that
                // GetTempTableSql loads into @DepartmentIDs.
                strSql += "inner join @DepartmentIDs t on t.ID = a.DrawDepartmentID" + "\r\n";
            }
            return strSql;
        }
        /// <summary>
        /// 总体的查询条件
        /// </summary>
        /// <returns></returns>
        private string GetWhereSql()
        {
            string strSql = "where (a.IsUsed = 1 or a.IsDestroy = 1)" + "\r\n";//审核已使用的单据
            return strSql;
        }
        /// <summary>
        /// 排序语句
        /// </summary>
        /// <returns></returns>
        private string GetOrderSql()
        {
            return "order by a.BillType , a.BillNum ";
        }
        /// <summary>
        /// 查询条件
        /// </summary>
        /// <param name="BindCondition"></param>
        public override void SetWhereSql(string BindCondition)
        {
            // The standard fragment from BindCondition is appended first and fills KeyValuePair.
            // The filters built below all start with "and" so they can follow it.
            WhereSql += PaginationQuery.GetStandardWhereSql(BindCondition, out KeyValuePair);
            string addWhere = string.Empty;

            //房间Id
            if (KeyValuePair.ContainsKey("HouseID"))
            {
                // Matches the house and everything under it. For example, a house with AncestorID
                // '|1|5|' and ID 12 gives the path '|1|5|12|', which matches HouseID 5 or 12.
                addWhere += "and f.AncestorID + convert(varchar(10),f.ID) + '|' like '%|" + KeyValuePair["HouseID"].ToString().Replace("'", "''") + "|%'" + "\r\n";
            }
            //开始使用日期
            if (KeyValuePair.ContainsKey("BeginDate"))
            {
                // With style 120 both sides are yyyy-mm-dd text, so this text comparison is
                // chronological only if BeginDate uses that same format.
                addWhere += "and convert(varchar(10),a.UsedDate,120) >= '" + KeyValuePair["BeginDate"].ToString().Replace("'", "''") + "'" + "\r\n";
            }
            //截至使用日期
            if (KeyValuePair.ContainsKey("EndDate"))
            {
                addWhere += "and convert(varchar(10),a.UsedDate,120) <= '" + KeyValuePair["EndDate"].ToString().Replace("'", "''") + "'" + "\r\n";
            }
            //起始票据号
            if (KeyValuePair.ContainsKey("BeginBillNum"))
            {
                addWhere += "and a.BillNum >= '" + KeyValuePair["BeginBillNum"].ToString().Replace("'", "''") + "'" + "\r\n";
            }
            //结束票据号
            if (KeyValuePair.ContainsKey("EndBillNum"))
            {
                addWhere += "and a.BillNum <= '" + KeyValuePair["EndBillNum"].ToString().Replace("'", "''") + "'" + "\r\n";
            }
            //凭证编号)
            if (KeyValuePair.ContainsKey("VoucherNum"))
            {
                // This is a contains match. Doubling the quote changes only quotes, so a % or _
                // typed by the user still acts as a wildcard.
                addWhere += "and a.VoucherNum LIKE '%" + KeyValuePair["VoucherNum"].ToString().Replace("'", "''") + "%'" + "\r\n";
            }
            //收费项目
            if (KeyValuePair.ContainsKey("sChargeItem") && KeyValuePair["sChargeItem"].ToString() != "0")
            {
                // A value of "0" means no filter. The ID is converted to Int64 before it goes into
                // the SQL. Deposit-detail links and the two subject codes that the sDepositType
                // filter requires are excluded here.
                addWhere += "and (e.ChargeItemID =" + PublicFuction.CNullToInt64(KeyValuePair["sChargeItem"]) + " AND i.TableName <> 'Wygl_Charge_ChargeDepositDetail' AND e.SubjectCode NOT IN('302000','302002')) \r\n";
            }
            //押金类型
            if (KeyValuePair.ContainsKey("sDepositType") && KeyValuePair["sDepositType"].ToString() != "0")
            {
                // Same "0" rule as sChargeItem, but this one keeps only details with subject code
                // 302000 or 302002.
                addWhere += "and (e.ChargeItemID =" + PublicFuction.CNullToInt64(KeyValuePair["sDepositType"]) + " AND e.SubjectCode IN('302000','302002')) \r\n";
            }
            //票据编码
            if (KeyValuePair.ContainsKey("BillCode"))
            {
                addWhere += "and a.BillCode LIKE '%" + KeyValuePair["BillCode"].ToString().Replace("'", "''") + "%'" + "\r\n";
            }

            //结算日期
            if (KeyValuePair.ContainsKey("BeginClosingDay"))
            {
                // A row passes when its linked payment, prepayment or deposit row was closed on or
                // after the date and has isDayClosing = 1.
                addWhere += ((" and (" + "\r\n"));
                addWhere += ((("(Convert(varchar(10),j.ClosingDay,120) >= '" + KeyValuePair["BeginClosingDay"].ToString().Replace("'", "''") + "' and j.isDayClosing = 1)" + "\r\n")));
                addWhere += ((("or (Convert(varchar(10),k.ClosingDay,120) >= '" + KeyValuePair["BeginClosingDay"].ToString().Replace("'", "''") + "' and k.isDayClosing = 1)" + "\r\n")));
                addWhere += ((("or (Convert(varchar(10),l.ClosingDay,120) >= '" + KeyValuePair["BeginClosingDay"].ToString().Replace("'", "''") + "' and l.isDayClosing = 1)" + "\r\n")));
                addWhere += " )" + "\r\n";
            }
            // Each joined row has at most one of j, k and l. So when both day bounds are given,
            // the same business row's ClosingDay must fall inside the range.
            if (KeyValuePair.ContainsKey("EndClosingDay"))
            {
                addWhere += (" and (" + "\r\n");
                addWhere += (("(Convert(varchar(10),j.ClosingDay,120) <= '" + KeyValuePair["EndClosingDay"].ToString().Replace("'", "''") + "' and j.isDayClosing = 1)" + "\r\n"));
                addWhere += (("or (Convert(varchar(10),k.ClosingDay,120) <= '" + KeyValuePair["EndClosingDay"].ToString().Replace("'", "''") + "' and k.isDayClosing = 1)" + "\r\n"));
                addWhere += (("or (Convert(varchar(10),l.ClosingDay,120) <= '" + KeyValuePair["EndClosingDay"].ToString().Replace("'", "''") + "' and l.isDayClosing = 1)" + "\r\n"));
                addWhere += " )" + "\r\n";
            }

            //动态条件区域增加房间类型条件
            if (KeyValuePair.ContainsKey("SquareTypeID"))
            {
                // The value is converted to Int64, and a row passes when whichever of j, k and l
                // it links to has that square type.
                long squareTypeID = PublicFuction.CNullToInt64(KeyValuePair["SquareTypeID"]);
                addWhere = addWhere + " and (j.SquareTypeID = " + squareTypeID + " or k.SquareTypeID = " + squareTypeID + " or l.SquareTypeID = " + squareTypeID + ")" + "\r\n";
            }
            //动态条件区域增加管理区域条件
            if (KeyValuePair.ContainsKey("PrecinctID"))
            {
                object precinctID = KeyValuePair["PrecinctID"];
                // "0" means all precincts and adds no filter.
                if (precinctID.ToString() != "0")
                    addWhere = addWhere + " and (j.PrecinctID = " + PublicFuction.CNullToInt64(precinctID) + " or k.PrecinctID = " + PublicFuction.CNullToInt64(precinctID) + " or l.PrecinctID = " + PublicFuction.CNullToInt64(precinctID) + ")" + "\r\n";
            }
            //发票金额条件
            if (KeyValuePair.ContainsKey("BeginBillFund"))
            {
                object squareTypeID = KeyValuePair["BeginBillFund"];
                // Empty and "0" add no bound. Any other value goes through ToAmountLiteral, which
                // throws if the text is not a number.
                if (squareTypeID.ToString() != "" && squareTypeID.ToString() != "0")
                {
                    addWhere = addWhere + "and a.BillFund >= " + ToAmountLiteral(squareTypeID) + "" + "\r\n";
                }
            }
            if (KeyValuePair.ContainsKey("EndBillFund"))
            {
                object squareTypeID = KeyValuePair["EndBillFund"];
                if (squareTypeID.ToString() != "" && squareTypeID.ToString() != "0")
                {
                    addWhere = addWhere + "and a.BillFund <= " + ToAmountLiteral(squareTypeID) + "" + "\r\n";
                }
            }

            //对账开始日期
            if (KeyValuePair.ContainsKey("CheckBeginDate"))
            {
                object squareTypeID = KeyValuePair["CheckBeginDate"];
                // CheckDate is compared as yyyy-mm-dd text, the same way as UsedDate.
                if (!string.IsNullOrEmpty(PublicFuction.CNullToStr(squareTypeID)))
                {
                    addWhere = addWhere + "and convert(varchar(10),a.CheckDate,120) >= '" + PublicFuction.CNullToStr(squareTypeID).Replace("'", "''") + "'" + "\r\n";
                }
            }
            //截至日期
            if (KeyValuePair.ContainsKey("CheckEndDate"))
            {
                object squareTypeID = KeyValuePair["CheckEndDate"];
                if (!string.IsNullOrEmpty(PublicFuction.CNullToStr(squareTypeID)))
                {
                    addWhere = addWhere + "and convert(varchar(10),a.CheckDate,120) <= '" + PublicFuction.CNullToStr(squareTypeID).Replace("'", "''") + "'" + "\r\n";
                }
            }

            //账是否重点
            if (KeyValuePair.ContainsKey("SpecialRemark"))
            {
                object squareTypeID = KeyValuePair["SpecialRemark"];
                if (!string.IsNullOrEmpty(PublicFuction.CNullToStr(squareTypeID)))
                {
                    // "0" keeps bills with a null or empty SpecialRemark and "1" keeps bills with
                    // one. Any other value adds nothing.
                    if (PublicFuction.CNullToStr(squareTypeID) == "0")
                        addWhere += "and isnull(a.SpecialRemark,'')=''" + "  \r\n";
                    if (PublicFuction.CNullToStr(squareTypeID) == "1")
                        addWhere += "and isnull(a.SpecialRemark,'')!=''" + "  \r\n";
                }
            }

            // 收费收入类别
            if (KeyValuePair.ContainsKey("ChargeItemInTypeID"))
            {
                object chargeItemInTypeID = KeyValuePair["ChargeItemInTypeID"];
                if (!string.IsNullOrEmpty(PublicFuction.CNullToStr(chargeItemInTypeID)))
                {
                    // Takes a comma list. For example, "3, 5,,7" becomes "in (3,5,7)".
                    addWhere = addWhere + "and ci.ChargeItemInTypeID in (" + ToIdListLiteral(chargeItemInTypeID) + ") ";
                }
            }
            // WhereSql keeps the constructor's base clause, so the result is the base clause, then
            // the standard fragment, then these extra filters.
            WhereSql += addWhere;
            DefineWhereSql(WhereSql);
        }

        /// <summary>
        /// Parses with the invariant culture and NumberStyles.Number, which allows a sign, a
        /// decimal point, thousands separators and surrounding spaces. For example, "1,234.50"
        /// becomes 1234.50 and is written back as "1234.50". Whitespace-only or non-numeric text
        /// throws a FormatException, and a value beyond decimal range throws an OverflowException.
        /// </summary>
        private static string ToAmountLiteral(object value)
        {
            decimal amount = decimal.Parse(PublicFuction.CNullToStr(value).Trim(), NumberStyles.Number, CultureInfo.InvariantCulture);
            return amount.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Splits on commas, drops empty entries and converts each trimmed part with CNullToInt64.
        /// For example, "3, 5,,7" becomes "3,5,7".
        /// </summary>
        private static string ToIdListLiteral(object value)
        {
            string[] parts = PublicFuction.CNullToStr(value).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            return string.Join(",", parts.Select(p => PublicFuction.CNullToInt64(p.Trim())));
        }
        /// <summary>
        /// 获取收费项目名称
        /// </summary>
        /// <param name="BillUsedID"></param>
        /// <returns></returns>
        public string GetChargeItemNames(string BillUsedID)
        {
            // A scalar function returns exactly one row and one column, which is read as
            // Rows[0][0].
            string strSql = "select dbo.F_GetChargeItemNamesByBill(@BillUsedID)";
            ParameterList pl = new ParameterList();
            pl.addParameter("@BillUsedID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(BillUsedID));
            DataTable TempTable = new DataTable();
            DataSource.Query(strSql, pl, TempTable);
            return PublicFuction.CNullToStr(TempTable.Rows[0][0]);
        }

        /// <summary>
        /// 获取房间类型
        /// </summary>
        /// <param name="BillUsedID"></param>
        /// <returns></returns>
        public string GetSquareTypeNames(string BillUsedID)
        {
            // Works the same way as GetChargeItemNames, with a different scalar function.
            string strSql = "select dbo.F_GetSquareTypeNamesByBill(@BillUsedID)";
            ParameterList pl = new ParameterList();
            pl.addParameter("@BillUsedID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(BillUsedID));
            DataTable TempTable = new DataTable();
            DataSource.Query(strSql, pl, TempTable);
            return PublicFuction.CNullToStr(TempTable.Rows[0][0]);
        }
        /// <summary>
        /// 同步财务按钮禁用控制(针对的是当前定义的所有楼宇是不同步或者区域财务计算类型不是人工选具)
        /// </summary>
        /// <param name="ID">Bill_BillUse主表ID</param>
        /// <returns></returns>
        public int GetDataSyncToCW(string ID)
        {
            int falg = 0;
            // The query finds any business row linked to the bill whose precinct has
            // IsDataSyncToCW = 1. Payments count only when the charge item's ChargeItemInTypeID is
            // not 2, prepayments only when SubjectCode is not 301002, and deposits always count.
            string strsql = "select 1 from Bill_BillUsed a "
            + " left join Bill_BillUsedDetail e WITH(NOLOCK) on e.BillUsedID = a.ID "
            + " LEFT JOIN dbo.Wygl_Charge_ChargeItem ci ON ci.ID=e.ChargeItemID "
            + " LEFT JOIN [Bill_BillUsedDetail] h WITH(NOLOCK) ON h.[BillUsedID] = a.[id] "
            + " LEFT JOIN [Bill_BillDetailBusiness] i WITH(NOLOCK) ON i.[BillDetailID] = h.[id] "
            + " LEFT JOIN [Wygl_Charge_ChargePayment] j WITH(NOLOCK) ON i.[TableName] = 'Wygl_Charge_ChargePayment' AND j.[id] = i.[BusinessID] "
            + " LEFT JOIN [Wygl_Charge_PrePaymentDetail] k WITH(NOLOCK) ON i.[TableName] = 'Wygl_Charge_PrePaymentDetail' AND k.[id] = i.[BusinessID] "
            + " LEFT JOIN [Wygl_Charge_ChargeDepositDetail] l WITH(NOLOCK) ON i.[TableName] = 'Wygl_Charge_ChargeDepositDetail' AND l.[id] = i.[BusinessID] "
            + " left join CRM_HouseInfo p1 WITH(NOLOCK) on p1.ID = j.PrecinctID "
            + " left join CRM_HouseInfo p2 WITH(NOLOCK) on p2.ID = k.PrecinctID "
            + " left join CRM_HouseInfo p3 WITH(NOLOCK) on p3.ID = l.PrecinctID "
            + " where a.ID=@ID "
            + "and ((p1.IsDataSyncToCW=1 and ci.ChargeItemInTypeID!=2) or (p2.IsDataSyncToCW=1 and k.SubjectCode!='301002') or (p3.IsDataSyncToCW=1)) ";
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ID));
            DataTable TempTable = new DataTable();
            DataSource.Query(strsql, pl, TempTable);
            // The method returns 1 if any row matches and 0 otherwise, including when the ID
            // matches no bill.
            if (TempTable.Rows.Count > 0)
            {
                falg = 1;
            }
            return falg;
        }
        /// <summary>
        /// 用于存储过程中使用到的临时表
        /// </summary>
        /// <returns></returns>
        public string GetTempTableSql()
        {
            string strSql = "";
            if (ManageDepartmentsID.Length > 0)
            {
                // Declares @DepartmentIDs and fills it by splitting ManageDepartmentsID on commas
                // with dbo.f_splitstr. The table name must stay the same as in the join in
                // GetFromAndJoinSql. If there are no departments, the method returns an empty
                // string.
                strSql += "declare @DepartmentIDs table(ID bigint)" + "\r\n"
                       + "insert @DepartmentIDs" + "\r\n"
                       + "select F1 from dbo.f_splitstr('" + ManageDepartmentsID.Replace("'", "''") + "',',')";
            }
            return strSql;
        }
        public DataTable BindDataNew(string BindCondition, int pageSize, int curPage, out int total)
        {
            total = 0;
            ParameterList pl = new ParameterList();
            SetWhereSql(BindCondition);
            pl = GetWhereAddSql(BindCondition, pl);
            pl.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            pl.addParameter("@CurPage", SqlDbType.Int, 4, curPage);
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataSet ds = new DataSet();
            DataTable dt = new DataTable();
            DataSource.RunProc("Wygl_Charge_ChargePaymentCheckList", pl, ds);
            if (ds.Tables.Count == 2)
            {
                dt = ds.Tables[0];
                total = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            }
            return dt;
        }
        private ParameterList GetWhereAddSql(string BindCondition, ParameterList pl)
        {
            string strSql = "";
            strSql = PaginationQuery.GetStandardWhereSql(BindCondition, out KeyValuePair);
            // VarChar 8000 is the size given for the fragment.
            pl.addParameter("@PairSql", SqlDbType.VarChar, 8000, strSql);
            if (KeyValuePair.ContainsKey("HouseID"))
            {
                pl.addParameter("@HouseID", SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(KeyValuePair["HouseID"]));
            }
            if (KeyValuePair.ContainsKey("BeginDate"))
            {
                pl.addParameter("@BeginDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(KeyValuePair["BeginDate"]));
            }
            if (KeyValuePair.ContainsKey("EndDate"))
            {
                pl.addParameter("@EndDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(KeyValuePair["EndDate"]));
            }
            if (KeyValuePair.ContainsKey("BeginBillNum"))
            {
                pl.addParameter("@BeginBillNum", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(KeyValuePair["BeginBillNum"]).Trim());
            }
            if (KeyValuePair.ContainsKey("EndBillNum"))
            {
                pl.addParameter("@EndBillNum", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(KeyValuePair["EndBillNum"]));
            }
            if (KeyValuePair.ContainsKey("VoucherNum"))
            {
                pl.addParameter("@VoucherNum", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(KeyValuePair["VoucherNum"]));
            }
            if (KeyValuePair.ContainsKey("sChargeItem"))
            {
                pl.addParameter("@ChargeItemID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(KeyValuePair["sChargeItem"]));
            }
            if (KeyValuePair.ContainsKey("sDepositType"))
            {
                pl.addParameter("@DepositType", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(KeyValuePair["sDepositType"]));
            }
            if (KeyValuePair.ContainsKey("BillCode"))
            {
                pl.addParameter("@BillCode", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(KeyValuePair["BillCode"]));
            }
            if (KeyValuePair.ContainsKey("BeginClosingDay"))
            {
                pl.addParameter("@BeginClosingDay", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(KeyValuePair["BeginClosingDay"]));
            }
            if (KeyValuePair.ContainsKey("EndClosingDay"))
            {
                pl.addParameter("@EndClosingDay", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(KeyValuePair["EndClosingDay"]));
            }
            if (KeyValuePair.ContainsKey("SquareTypeID"))
            {
                // SquareTypeID is sent as text, while SetWhereSql turns it into an Int64.
                pl.addParameter("@SquareTypeID", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(KeyValuePair["SquareTypeID"]));
            }
            if (KeyValuePair.ContainsKey("PrecinctID"))
            {
                pl.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(KeyValuePair["PrecinctID"]));
            }
            if (KeyValuePair.ContainsKey("BeginBillFund"))
            {
                pl.addParameter("@BeginBillFund", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(KeyValuePair["BeginBillFund"]));
            }
            if (KeyValuePair.ContainsKey("EndBillFund"))
            {
                pl.addParameter("@EndBillFund", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(KeyValuePair["EndBillFund"]));
            }
            if (KeyValuePair.ContainsKey("CheckBeginDate"))
            {
                pl.addParameter("@CheckBeginDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(KeyValuePair["CheckBeginDate"]));
            }
            if (KeyValuePair.ContainsKey("CheckEndDate"))
            {
                pl.addParameter("@CheckEndDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(KeyValuePair["CheckEndDate"]));
            }
            if (KeyValuePair.ContainsKey("SpecialRemark"))
            {
                pl.addParameter("@SpecialRemark", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(KeyValuePair["SpecialRemark"]));
            }
            if (KeyValuePair.ContainsKey("ChargeItemInTypeID"))
            {
                pl.addParameter("@ChargeItemInTypeID", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(KeyValuePair["ChargeItemInTypeID"]));
            }

            return pl;
        }
        /// <summary>
        /// This only replaces the field, which GetTempTableSql reads on its next call. The join and
        /// temp-table SQL defined in the constructor stay as they were.
        /// </summary>
        public void SetManageDepartmentsID(string ManageDepartmentsID)
        {
            this.ManageDepartmentsID = ManageDepartmentsID;
        }
    }
}
