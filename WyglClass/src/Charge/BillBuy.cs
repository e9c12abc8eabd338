/*
 * Records purchased bill batches: one header row in Bill_BillInfo plus detail rows in
 * Bill_BillInfoDetail, each detail holding a FromNum–ToNum number range. The insert and update
 * methods take one '§'-separated string, check the batch name through IsBatchNameExist, and (in
 * the newer variants) check number-range overlap through the ExistsRepeatBill overloads. They then
 * build one SQL batch with @-parameters from AddText and run it in a single Execute call. In new
 * batches, @MaxID takes SCOPE_IDENTITY() right after the header insert, so every detail row in the
 * same batch points at that header. A negative ReturnCode is rethrown as an Exception carrying its
 * Summary, and the write methods return an empty string on success.
 */
using System;
using System.Data;
using System.Text;
using BelleRia.Base;
using BelleRia;
using BelleRia.Ado;


namespace WyglClass.Charge
{
    public class BillBuy
    {
        public BillBuy()
        { }

        /// <summary>
        /// 添加文本参数
        /// </summary>
        private static void AddText(ParameterList pList, string name, string value)
        {
            // Every text value is sent as NVarChar(4000), and null becomes an empty string, so
            // these parameters never carry DBNull.
            pList.addParameter(name, SqlDbType.NVarChar, 4000, value == null ? string.Empty : value);
        }

        /// <summary>
        /// 检查购入批次是否重复
        /// </summary>
        public bool IsBatchNameExist(string BatchName, string RowID)
        {
            bool IsExist = false;
            string sql = "select ID from Bill_BillInfo  with (nolock) where BatchName = @BatchName";
            ParameterList pList = new ParameterList();
            AddText(pList, "@BatchName", BatchName);
            System.Data.DataTable dt = new System.Data.DataTable();
            DataSource.Query(sql, pList, dt);

            // When RowID is empty (new batch), any row with this name is a duplicate.
            if (dt.Rows.Count > 0)
            {
                #region 添加批次的修改验证，修改时不需要验证本身记录
                // When RowID is given (an edit), only the ID of the first matching row is compared
                // with it, so a batch keeping its own current name passes.
                if (RowID.Length > 0)
                {
                    if (!RowID.Equals(dt.Rows[0][0].ToString()))
                    {
                        IsExist = true;
                    }
                }
                else
                {
                    IsExist = true;
                }
                #endregion
            }
            return IsExist;
        }

        public string InsertData(string ParamValue, string UserID)
        {
            string ReturnValue = "";
            string sql = string.Empty;

            #region 构造SQL
            // Fields 0–2 are batch name, buy date and supplier, and field 4 is read as the
            // IsCalcTax flag.
            string[] Params = ParamValue.Split(new char[] { '§' });
            string BatchName = Params[0];
            string BuyDate = Params[1];
            string FromCompany = Params[2];
            // IsCalcTax goes through CNullToInt and is written into the SQL text as an integer
            // literal, not as a parameter.
            int IsCalcTax = PublicFuction.CNullToInt(Params[4]);

            if (IsBatchNameExist(BatchName, string.Empty))
            {
                throw new Exception("购入批次 " + BatchName + " 已存在！");
            }

            ParameterList pList = new ParameterList();
            AddText(pList, "@BatchName", BatchName);
            AddText(pList, "@BuyDate", BuyDate);
            AddText(pList, "@FromCompany", FromCompany);
            AddText(pList, "@UserID", UserID);

            // @MaxID captures the identity of the header just inserted. It only links the details
            // because their inserts run later in the same batch and scope.
            sql = sql + "insert into Bill_BillInfo (BatchName, BuyDate, FromCompany, UserID,IsCalcTax) values (@BatchName,@BuyDate,@FromCompany, @UserID," + IsCalcTax + ")\r\n" +
                "declare @MaxID bigint\r\n" +
                "select @MaxID = SCOPE_IDENTITY()\r\n";

            // Detail entries are read from index 3 to the end. Each splits on '￡' into name, type,
            // from, to and pre number, so each needs at least five parts or the indexing throws.
            for (int i = 3; i < Params.Length; i++)
            {
                string item = Params[i];
                string[] itemArr = item.Split(new char[] { '￡' });
                string BillDetailName = itemArr[0];
                string BillType = itemArr[1];
                string FromNum = itemArr[2];
                string ToNum = itemArr[3];
                string PreNum = itemArr[4];

                // Suffixing each parameter name with the loop index keeps names unique within the
                // batch; for example, entry 3 uses @BillDetailName3 and @FromNum3.
                AddText(pList, "@BillDetailName" + i, BillDetailName);
                AddText(pList, "@BillType" + i, BillType);
                AddText(pList, "@FromNum" + i, FromNum);
                AddText(pList, "@ToNum" + i, ToNum);
                AddText(pList, "@PreNum" + i, PreNum);

                sql = sql + "insert into Bill_BillInfoDetail (BillID, BillDetailName, BillType, FromNum, ToNum, PreNum) values (@MaxID, @BillDetailName"
                    + i + ", @BillType" + i + ", @FromNum" + i + ", @ToNum" + i + ", @PreNum" + i + ")\r\n";
            }

            #endregion

            // Header and all details go to the database in this one call.
            ReturnCode rc = DataSource.Execute(sql, pList);
            if (rc.Code < 0)
            {
                throw new Exception(rc.Summary);
            }

            return ReturnValue;
        }

        public string UpdateData(string ParamValue, string RowID)
        {
            string ReturnValue = "";
            string sql = string.Empty;


            // Field 3 is the bill code here and field 4 the IsCalcTax flag; RowID is the
            // Bill_BillInfo ID being edited.
            string[] Params = ParamValue.Split(new char[] { '§' });
            string BatchName = Params[0];
            string BuyDate = Params[1];
            string FromCompany = Params[2];
            string BillCode = "";
            int IsCalcTax = PublicFuction.CNullToInt(Params[4]);
            try
            {
                // If reading field 3 throws, BillCode falls back to an empty string.
                BillCode = Params[3].Trim();
            }
            catch (Exception ex)
            {
                BillCode = "";
            }

            #region 添加批次名的修改验证
            // Passing RowID lets the edited batch keep its own name without being reported as a
            // duplicate.
            if (IsBatchNameExist(BatchName, RowID))
            {
                throw new Exception("购入批次 " + BatchName + " 已存在！");
            }
            #endregion



            #region 构造SQL

            ParameterList pList = new ParameterList();
            AddText(pList, "@BatchName", BatchName);
            AddText(pList, "@BuyDate", BuyDate);
            AddText(pList, "@FromCompany", FromCompany);
            AddText(pList, "@BillCode", BillCode);
            AddText(pList, "@RowID", RowID);

            // The bill code is copied down the chain: the header, its detail rows, the usage rows
            // in Bill_BillUsed and Sales_Bill_BillUsed pointing at those details, and the tax rows
            // pointing at those usage rows.
            sql = sql + "update Bill_BillInfo set BatchName = @BatchName, BuyDate = @BuyDate, FromCompany = @FromCompany,BillCode = @BillCode,IsCalcTax=" + IsCalcTax + " where ID = @RowID\r\n" +
                "update Bill_BillInfoDetail set BillCode = @BillCode where BillID = @RowID \r\n" +
                "update Bill_BillUsed set BillCode = @BillCode where BillDetailID in (select ID from Bill_BillInfoDetail where BillID = @RowID ) \r\n" +
                "update Sales_Bill_BillUsed set BillCode = @BillCode where BillDetailID in (select ID from Bill_BillInfoDetail where BillID = @RowID ) \r\n" +
                "update Bill_BillTaxDetail set BillCode = @BillCode where BillUsedID in (select ID from Bill_BillUsed where BillDetailID in (select ID from Bill_BillInfoDetail where BillID = @RowID )) \r\n";

            #endregion

            ReturnCode rc = DataSource.Execute(sql, pList);
            if (rc.Code < 0)
            {
                throw new Exception(rc.Summary);
            }

            return ReturnValue;
        }

        public System.Data.DataTable GetBillBookSerialRule()
        {
            // Lists every System_ParamValue entry with ParamTypeID '30350005' together with its
            // serial rule. The left join keeps types that have no Bill_BillBookSerailRule row,
            // with nulls in the rule columns.
            string sql = "select a.ParamValue BillType, a.ParamValueName BillTypeName, b.SerialRule, b.PageAmount, b.SimpleName, b.Quantum,b.Limit,b.RollType,b.TaxType,b.DZTaxType\r\n" +
                "from System_ParamValue a with (nolock) \r\n" +
                "left join Bill_BillBookSerailRule b with (nolock) on b.BillType = a.ParamValue\r\n" +
                "where a.ParamTypeID = '30350005'";
            System.Data.DataTable dt = new System.Data.DataTable();
            ReturnCode rc = DataSource.Query(sql, null, dt);
            if (rc.Code < 0)
            {
                throw new Exception(rc.Summary);
            }

            return dt;
        }

        /// <summary>
        /// 检查是否有重复的票号段 y
        /// </summary>
        /// <param name="BillType">票据类型</param>
        /// <param name="BeginNumber">票据开始号码</param>
        /// <param name="EndNumber">票据结束号码</param>
        public string ExistsRepeatBillNew(string BillType, string BeginNumber, string EndNumber, string BillCode)
        {
            SystemParamValue sysPm = new SystemParamValue();

            // System parameter '303534' (default "0") chooses the check. "0" matches on bill type
            // alone through ExistsRepeatBill; any other value also requires the same BillCode.
            string strIsEntry = sysPm.getParamValue("303534", "0");
            if (strIsEntry.Equals("0"))
            { //1 表示检查  0表示不检查
                return ExistsRepeatBill(BillType, BeginNumber, EndNumber);
            }
            else
            {
                string strRet = "0";
                ParameterList pList = new ParameterList();
                AddText(pList, "@BillType", BillType);
                AddText(pList, "@BillCode", BillCode);
                AddText(pList, "@BeginNumber", BeginNumber);
                AddText(pList, "@EndNumber", EndNumber);
                System.Text.StringBuilder strSql = new StringBuilder();
                strSql.Append("SELECT * FROM Bill_BillInfoDetail WHERE 1=1 AND BillType = @BillType AND BillCode = @BillCode\r\n");
                // The four OR branches report an existing row when the new begin number falls in
                // its range, the new end number does, its FromNum falls in the new range, or its
                // ToNum does. The text parameters compare numerically with the BIGINT casts
                // because SQL Server converts them to the higher-precedence bigint.
                strSql.AppendFormat("AND ((@BeginNumber >= CAST(FromNum AS BIGINT) AND @BeginNumber <= CAST(ToNum AS BIGINT) AND LEN(FromNum) = {0})\r\n", BeginNumber.Length);
                strSql.AppendFormat("OR (@EndNumber  >= CAST(FromNum AS BIGINT) AND @EndNumber  <= CAST(ToNum AS BIGINT) AND LEN(ToNum) = {0} )\r\n", EndNumber.Length);
                // Each branch also requires the stored strings to have the same length as the
                // input numbers, so ranges with different digit counts never clash. Example:
                // stored 00100–00199 and new 00150–00250 overlap because 150 lies in 100..199 and
                // LEN(FromNum) is 5, so "1" is returned.
                strSql.AppendFormat("OR (CAST(FromNum AS BIGINT) >= @BeginNumber AND CAST(FromNum AS BIGINT) <= @EndNumber AND LEN(FromNum) = {0} AND LEN(ToNum) = {1})\r\n", BeginNumber.Length, EndNumber.Length); //原启始号 与判断号段冲突 add 9/14/2014
                strSql.AppendFormat("OR (CAST(ToNum AS BIGINT) >= @BeginNumber AND CAST(ToNum AS BIGINT) <= @EndNumber AND LEN(FromNum) = {0} AND LEN(ToNum) = {1}))\r\n", BeginNumber.Length, EndNumber.Length);

                DataTable dtbRet = new DataTable(); ;
                ReturnCode rc = DataSource.Query(strSql.ToString(), pList, dtbRet);
                if (rc.Code < 0)
                {
                    throw new Exception(rc.Summary);
                }
                // The result is the string "1" when any overlapping row exists and "0" otherwise,
                // not a bool.
                if (dtbRet != null && dtbRet.Rows.Count > 0)
                {
                    strRet = "1";
                }

                return strRet;
            }
        }
        /// <summary>
        /// 检查是否有重复的票号段  old
        /// </summary>
        /// <param name="BillType">票据类型</param>
        /// <param name="BeginNumber">票据开始号码</param>
        /// <param name="EndNumber">票据结束号码</param>
        public string ExistsRepeatBill(string BillType, string BeginNumber, string EndNumber)
        {
            string strRet = "0";
            ParameterList pList = new ParameterList();
            AddText(pList, "@BillType", BillType);
            AddText(pList, "@BeginNumber", BeginNumber);
            AddText(pList, "@EndNumber", EndNumber);
            System.Text.StringBuilder strSql = new StringBuilder();
            // Same four-branch overlap test as ExistsRepeatBillNew, but over every detail of the
            // bill type regardless of bill code.
            strSql.Append("SELECT * FROM Bill_BillInfoDetail WHERE 1=1 AND BillType = @BillType\r\n");
            strSql.AppendFormat("AND ((@BeginNumber >= CAST(FromNum AS BIGINT) AND @BeginNumber <= CAST(ToNum AS BIGINT) AND LEN(FromNum) = {0})\r\n", BeginNumber.Length);
            strSql.AppendFormat("OR (@EndNumber  >= CAST(FromNum AS BIGINT) AND @EndNumber  <= CAST(ToNum AS BIGINT) AND LEN(ToNum) = {0} )\r\n", EndNumber.Length);
            strSql.AppendFormat("OR (CAST(FromNum AS BIGINT) >= @BeginNumber AND CAST(FromNum AS BIGINT) <= @EndNumber AND LEN(FromNum) = {0} AND LEN(ToNum) = {1})\r\n", BeginNumber.Length, EndNumber.Length); //原启始号 与判断号段冲突
            strSql.AppendFormat("OR (CAST(ToNum AS BIGINT) >= @BeginNumber AND CAST(ToNum AS BIGINT) <= @EndNumber AND LEN(FromNum) = {0} AND LEN(ToNum) = {1}))\r\n", BeginNumber.Length, EndNumber.Length);

            DataTable dtbRet = new DataTable(); ;
            ReturnCode rc = DataSource.Query(strSql.ToString(), pList, dtbRet);
            if (rc.Code < 0)
            {
                throw new Exception(rc.Summary);
            }
            if (dtbRet != null && dtbRet.Rows.Count > 0)
            {
                strRet = "1";
            }

            return strRet;
        }

        /// <summary>
        /// 检查是否有重复的票号段with CNPrefix 
        /// </summary>
        /// <param name="BillType">票据类型</param>
        /// <param name="BeginNumber">票据开始号码</param>
        /// <param name="EndNumber">票据结束号码</param>
        public string ExistsRepeatBill(string BillType, string BeginNumber, string EndNumber, string CNPrefix)
        {
            string strRet = "0";
            ParameterList pList = new ParameterList();
            AddText(pList, "@BillType", BillType);
            AddText(pList, "@BeginNumber", BeginNumber);
            AddText(pList, "@EndNumber", EndNumber);
            AddText(pList, "@CNPrefix", CNPrefix);
            System.Text.StringBuilder strSql = new StringBuilder();
            strSql.Append("SELECT * FROM Bill_BillInfoDetail WHERE 1=1 AND BillType = @BillType\r\n");
            // Every branch also requires CNPrefix to equal the given prefix, so identical numbers
            // under different prefixes do not count as overlap.
            strSql.AppendFormat("AND ((@BeginNumber >= CAST(FromNum AS BIGINT) AND @BeginNumber <= CAST(ToNum AS BIGINT) AND LEN(FromNum) = {0} and CNPrefix = @CNPrefix )\r\n", BeginNumber.Length);
            strSql.AppendFormat("OR (@EndNumber  >= CAST(FromNum AS BIGINT) AND @EndNumber  <= CAST(ToNum AS BIGINT) AND LEN(ToNum) = {0} and CNPrefix = @CNPrefix)\r\n", EndNumber.Length);
            strSql.AppendFormat("OR (CAST(FromNum AS BIGINT) >= @BeginNumber AND CAST(FromNum AS BIGINT) <= @EndNumber AND LEN(FromNum) = {0} AND LEN(ToNum) = {1} and CNPrefix = @CNPrefix )\r\n", BeginNumber.Length, EndNumber.Length); //原启始号 与判断号段冲突
            strSql.AppendFormat("OR (CAST(ToNum AS BIGINT) >= @BeginNumber AND CAST(ToNum AS BIGINT) <= @EndNumber AND LEN(FromNum) = {0} AND LEN(ToNum) = {1} and CNPrefix = @CNPrefix))\r\n", BeginNumber.Length, EndNumber.Length);

            DataTable dtbRet = new DataTable(); ;
            ReturnCode rc = DataSource.Query(strSql.ToString(), pList, dtbRet);
            if (rc.Code < 0)
            {
                throw new Exception(rc.Summary);
            }
            if (dtbRet != null && dtbRet.Rows.Count > 0)
            {
                strRet = "1";
            }

            return strRet;
        }

        /// <summary>
        /// 插入购入票据数据
        /// </summary>
        public string InsertNewData(string ParamValue, string UserID)
        {
            string ReturnValue = "";
            string sql = string.Empty;
            #region 构造SQL
            // Expected layout: 0 batch name, 1 buy date, 2 supplier, 3 bill type, 4 name of the
            // first book, 5 book count, 6 numbers per book, 7 page balance text, 8 bill code, 9
            // begin number, 10 end number, 11 IsCalcTax flag. int.Parse throws if the count or
            // size is not numeric.
            string[] Params = ParamValue.Split(new char[] { '§' });
            string BatchName = Params[0];
            string BuyDate = Params[1];
            string FromCompany = Params[2];
            string BillType = Params[3];
            string BillTypeName = Params[4];
            int BillTotal = int.Parse(Params[5]);
            int PageBalance = int.Parse(Params[6]);
            string PageBalanceStr = Params[7];
            // An empty page balance text is stored as "0".
            if (PageBalanceStr.Length == 0)
            {
                PageBalanceStr = "0";
            }
            string BillCode = Params[8].Trim();
            string BeginNumber = Params[9];
            string EndNumber = Params[10];
            int IsCalcTax = PublicFuction.CNullToInt(Params[11]);


            // The begin number's length fixes the zero-padded width of every generated number.
            int BeginLen = BeginNumber.Length;

            if (IsBatchNameExist(BatchName, string.Empty))
            {
                throw new Exception("购入批次 " + BatchName + " 已存在！");
            }


            // The end number is used only for this overlap check; the generated ranges come from
            // begin number, book count and numbers per book.
            string result = ExistsRepeatBillNew(BillType, BeginNumber, EndNumber, BillCode);
            if (result.Equals("1"))
            {
                throw new Exception("购入票据号码有重复！");
            }

            ParameterList pList = new ParameterList();
            AddText(pList, "@BatchName", BatchName);
            AddText(pList, "@BuyDate", BuyDate);
            AddText(pList, "@FromCompany", FromCompany);
            AddText(pList, "@BillCode", BillCode);
            AddText(pList, "@UserID", UserID);
            AddText(pList, "@BillType", BillType);
            AddText(pList, "@PageBalanceStr", PageBalanceStr);

            sql = string.Empty;
            sql = sql + "insert into Bill_BillInfo (BatchName, BuyDate, FromCompany,BillCode, UserID,IsCalcTax) values (@BatchName,@BuyDate,@FromCompany,@BillCode, @UserID," + IsCalcTax + ")\r\n" +
                "declare @MaxID bigint\r\n" +
                "select @MaxID = SCOPE_IDENTITY()\r\n";

            for (int i = 0; i < BillTotal; i++)
            {
                string tempBillFromDetailName = BillTypeName;

                // The current year must appear in the name, or IndexOf returns -1 and Substring
                // throws. Everything from the year onward is parsed as a long and increased by i,
                // so a prefix followed by digits starting with the year yields consecutive names
                // for consecutive books.
                int iNo = tempBillFromDetailName.IndexOf(System.DateTime.Today.Year.ToString());
                string Str1 = tempBillFromDetailName.Substring(0, iNo);
                string Str2 = tempBillFromDetailName.Substring(iNo);
                tempBillFromDetailName = Str1 + (long.Parse(Str2) + i);

                string tempBillNumFrom = string.Empty;
                string tempBillNumTo = BeginNumber;
                // Book i starts at begin + i × size. With begin "00100" and size 50, book 1 starts
                // at 150, which the padding turns into "00150".
                tempBillNumTo = (long.Parse(BeginNumber) + i * PageBalance).ToString();

                // tempBillNumFrom only collects zero padding here. The loop bound stays fixed
                // because tempBillNumTo does not change inside the loop.
                for (int x = 0; x < BeginLen - tempBillNumTo.Length; x++)
                {
                    tempBillNumFrom += "0";
                }
                tempBillNumTo = tempBillNumFrom + tempBillNumTo;

                // The padding buffer is cleared before it is reused for the end number.
                tempBillNumFrom = string.Empty;
                string tempBillNumFromEnd = BeginNumber;
                // Book i ends at begin + (i + 1) × size − 1, so in the same example book 1 ends at
                // "00199", and consecutive books never share a number.
                tempBillNumFromEnd = (long.Parse(BeginNumber) + (i + 1) * PageBalance - 1).ToString();
                for (int x = 0; x < BeginLen - tempBillNumFromEnd.Length; x++)
                {
                    tempBillNumFrom += "0";
                }
                tempBillNumFromEnd = tempBillNumFrom + tempBillNumFromEnd;

                AddText(pList, "@BillDetailName" + i, tempBillFromDetailName);

                // Generated numbers and the per-book size are written as literals. PreNum receives
                // the numeric size, while the PageBalance column receives the page balance text.
                sql = sql + "insert into Bill_BillInfoDetail (BillID, BillDetailName, BillType, PageBalance, FromNum, ToNum, PreNum,BillCode, UserID) values (@MaxID, @BillDetailName"
                    + i + ", @BillType,@PageBalanceStr ,'" + tempBillNumTo + "', '" + tempBillNumFromEnd + "', " + PageBalance.ToString() + ",@BillCode, @UserID)\r\n";
            }
            #endregion

            ReturnCode rc = DataSource.Execute(sql, pList);
            if (rc.Code < 0)
            {
                throw new Exception(rc.Summary);
            }

            return ReturnValue;
        }

        /// <summary>
        /// 插入购入票据数据  
        /// </summary>
        public string InsertNewData2(string ParamValue, string UserID)
        {
            string ReturnValue = "";
            string sql = string.Empty;
            #region 构造SQL CNPrefix + Number
            // Layout differs from InsertNewData: 9 is the CNPrefix, 10 the begin number and 12 the
            // end number. Index 11 is not read, there is no IsCalcTax value, and the bill code is
            // taken without trimming.
            string[] Params = ParamValue.Split(new char[] { '§' });
            String BatchName = Params[0];
            String BuyDate = Params[1];
            String FromCompany = Params[2];
            String BillType = Params[3];
            String BillTypeName = Params[4];
            Int32 BillTotal = Int32.Parse(Params[5]);
            Int32 PageBalance = Int32.Parse(Params[6]);
            String PageBalanceStr = Params[7];
            if (PageBalanceStr.Length == 0)
            {
                PageBalanceStr = "0";
            }
            String BillCode = Params[8];
            String CNPrefix = Params[9];
            String BeginNumber = Params[10];
            String EndNumber = Params[12];

            Int32 BeginLen = BeginNumber.Length;

            if (IsBatchNameExist(BatchName, string.Empty))
            {
                throw new Exception("购入批次 " + BatchName + " 已存在！");
            }

            // Overlap is checked per bill type and prefix, not per bill code.
            string result = ExistsRepeatBill(BillType, BeginNumber, EndNumber, CNPrefix);
            if (result.Equals("1"))
            {
                throw new Exception("购入票据号码有重复！");
            }

            ParameterList pList = new ParameterList();
            AddText(pList, "@BatchName", BatchName);
            AddText(pList, "@BuyDate", BuyDate);
            AddText(pList, "@FromCompany", FromCompany);
            AddText(pList, "@BillCode", BillCode);
            AddText(pList, "@UserID", UserID);
            AddText(pList, "@BillType", BillType);
            AddText(pList, "@PageBalanceStr", PageBalanceStr);
            AddText(pList, "@CNPrefix", CNPrefix);

            sql = string.Empty;
            // This header insert sets no IsCalcTax column.
            sql = sql + "insert into Bill_BillInfo (BatchName, BuyDate, FromCompany,BillCode, UserID) values (@BatchName,@BuyDate,@FromCompany,@BillCode, @UserID)\r\n" +
                "declare @MaxID bigint\r\n" +
                "select @MaxID = SCOPE_IDENTITY()\r\n";

            for (Int32 i = 0; i < BillTotal; i++)
            {
                String tempBillFromDetailName = BillTypeName;

                Int32 iNo = tempBillFromDetailName.IndexOf(System.DateTime.Today.Year.ToString());
                String Str1 = tempBillFromDetailName.Substring(0, iNo);
                String Str2 = tempBillFromDetailName.Substring(iNo);
                tempBillFromDetailName = Str1 + (long.Parse(Str2) + i);

                String tempBillNumFrom = String.Empty;
                String tempBillNumTo = BeginNumber;
                tempBillNumTo = (long.Parse(BeginNumber) + i * PageBalance).ToString();

                for (Int32 x = 0; x < BeginLen - tempBillNumTo.Length; x++)
                {
                    tempBillNumFrom += "0";
                }
                tempBillNumTo = tempBillNumFrom + tempBillNumTo;

                tempBillNumFrom = String.Empty;
                String tempBillNumFromEnd = BeginNumber;
                tempBillNumFromEnd = (long.Parse(BeginNumber) + (i + 1) * PageBalance - 1).ToString();
                for (Int32 x = 0; x < BeginLen - tempBillNumFromEnd.Length; x++)
                {
                    tempBillNumFrom += "0";
                }
                tempBillNumFromEnd = tempBillNumFrom + tempBillNumFromEnd;

                AddText(pList, "@BillDetailName" + i, tempBillFromDetailName);

                // Each detail row also stores the prefix; names and ranges are generated exactly
                // as in InsertNewData.
                sql = sql + "insert into Bill_BillInfoDetail (BillID, BillDetailName, BillType, PageBalance, FromNum, ToNum, PreNum,BillCode, UserID,CNPrefix) values (@MaxID, @BillDetailName"
                    + i + ", @BillType,@PageBalanceStr ,'" + tempBillNumTo + "', '" + tempBillNumFromEnd + "', " + PageBalance.ToString() + ",@BillCode, @UserID,@CNPrefix)\r\n";
            }
            #endregion

            ReturnCode rc = DataSource.Execute(sql, pList);
            if (rc.Code < 0)
            {
                throw new Exception(rc.Summary);
            }

            return ReturnValue;
        }

        /// <summary>
        /// 修改购入票据数据  
        /// </summary>
        public string UpdateNewData(string ParamValue, string UserID)
        {
            string ReturnValue = "";
            string sql = string.Empty;
            #region 构造SQL
            // Adds books to an existing batch. Indexes 0 and 1 are not read; 2 is bill type, 3 the
            // first book's name, 4 count, 5 size, 6 page balance text, 7 bill code, 8 begin, 9 end
            // and 10 the Bill_BillInfo ID.
            string[] Params = ParamValue.Split(new char[] { '§' });
            string BillType = Params[2];
            string BillDetailName = Params[3];
            int BillTotal = int.Parse(Params[4]);
            int PageBalance = int.Parse(Params[5]);
            string PageBalanceStr = Params[6];
            if (PageBalanceStr.Length == 0)
            {
                PageBalanceStr = "0";
            }
            string BillCode = Params[7].Trim();
            string BeginNumber = Params[8];
            string EndNumber = Params[9];

            int BeginLen = BeginNumber.Length;
            string RowID = Params[10];

            // No batch name check runs on this path; only number overlap is tested before
            // inserting.
            string result = ExistsRepeatBillNew(BillType, BeginNumber, EndNumber, BillCode);
            if (result.Equals("1"))
            {
                throw new Exception("购入票据号码有重复！");
            }

            ParameterList pList = new ParameterList();
            AddText(pList, "@RowID", RowID);
            AddText(pList, "@BillType", BillType);
            AddText(pList, "@PageBalanceStr", PageBalanceStr);
            AddText(pList, "@BillCode", BillCode);
            AddText(pList, "@UserID", UserID);

            sql = string.Empty;

            // Only inserts are built: no header row is written and existing detail rows of the
            // batch are left as they are.
            for (int i = 0; i < BillTotal; i++)
            {
                string tempBillFromDetailName = BillDetailName;

                // Name and range generation match InsertNewData, including the need for the
                // current year to appear in the name.
                int iNo = tempBillFromDetailName.IndexOf(System.DateTime.Today.Year.ToString());
                string Str1 = tempBillFromDetailName.Substring(0, iNo);
                string Str2 = tempBillFromDetailName.Substring(iNo);
                tempBillFromDetailName = Str1 + (long.Parse(Str2) + i);

                string tempBillNumFrom = string.Empty;
                string tempBillNumTo = BeginNumber;
                tempBillNumTo = (long.Parse(BeginNumber) + i * PageBalance).ToString();

                for (int x = 0; x < BeginLen - tempBillNumTo.Length; x++)
                {
                    tempBillNumFrom += "0";
                }
                tempBillNumTo = tempBillNumFrom + tempBillNumTo;

                tempBillNumFrom = string.Empty;
                string tempBillNumFromEnd = BeginNumber;
                tempBillNumFromEnd = (long.Parse(BeginNumber) + (i + 1) * PageBalance - 1).ToString();
                for (int x = 0; x < BeginLen - tempBillNumFromEnd.Length; x++)
                {
                    tempBillNumFrom += "0";
                }
                tempBillNumFromEnd = tempBillNumFrom + tempBillNumFromEnd;

                AddText(pList, "@BillDetailName" + i, tempBillFromDetailName);

                // Detail rows point at @RowID instead of a freshly inserted identity.
                sql = sql + "insert into Bill_BillInfoDetail (BillID, BillDetailName, BillType, PageBalance, FromNum, ToNum, PreNum,BillCode, UserID) values (@RowID, @BillDetailName"
                    + i + ", @BillType,@PageBalanceStr ,'" + tempBillNumTo + "', '" + tempBillNumFromEnd + "', " + PageBalance.ToString() + ",@BillCode, @UserID)\r\n";
            }
            #endregion

            ReturnCode rc = DataSource.Execute(sql, pList);
            if (rc.Code < 0)
            {
                throw new Exception(rc.Summary);
            }

            return ReturnValue;
        }

        /// <summary>
        /// 修改购入票据数据  
        /// </summary>
        public string UpdateNewData2(string ParamValue, string UserID)
        {
            string ReturnValue = "";
            string sql = string.Empty;
            #region 构造SQL CNPrefix + Number
            // Prefix variant of UpdateNewData: 8 is CNPrefix, 9 begin, 11 end and 12 the batch ID.
            // Index 10 is not read, and the bill code is not trimmed.
            string[] Params = ParamValue.Split(new char[] { '§' });
            String BillType = Params[2];
            String BillDetailName = Params[3];
            Int32 BillTotal = Int32.Parse(Params[4]);
            Int32 PageBalance = Int32.Parse(Params[5]);
            String PageBalanceStr = Params[6];
            if (PageBalanceStr.Length == 0)
            {
                PageBalanceStr = "0";
            }
            String BillCode = Params[7];
            String CNPrefix = Params[8];
            String BeginNumber = Params[9];
            String EndNumber = Params[11];

            Int32 BeginLen = BeginNumber.Length;
            String RowID = Params[12];

            // Overlap is checked by bill type and prefix.
            string result = ExistsRepeatBill(BillType, BeginNumber, EndNumber, CNPrefix);
            if (result.Equals("1"))
            {
                throw new Exception("购入票据号码有重复！");
            }

            ParameterList pList = new ParameterList();
            AddText(pList, "@RowID", RowID);
            AddText(pList, "@BillType", BillType);
            AddText(pList, "@PageBalanceStr", PageBalanceStr);
            AddText(pList, "@BillCode", BillCode);
            AddText(pList, "@UserID", UserID);
            AddText(pList, "@CNPrefix", CNPrefix);

            sql = string.Empty;

            for (Int32 i = 0; i < BillTotal; i++)
            {
                String tempBillFromDetailName = BillDetailName;

                Int32 iNo = tempBillFromDetailName.IndexOf(System.DateTime.Today.Year.ToString());
                String Str1 = tempBillFromDetailName.Substring(0, iNo);
                String Str2 = tempBillFromDetailName.Substring(iNo);
                tempBillFromDetailName = Str1 + (long.Parse(Str2) + i);

                String tempBillNumFrom = String.Empty;
                String tempBillNumTo = BeginNumber;
                tempBillNumTo = (long.Parse(BeginNumber) + i * PageBalance).ToString();

                for (Int32 x = 0; x < BeginLen - tempBillNumTo.Length; x++)
                {
                    tempBillNumFrom += "0";
                }
                tempBillNumTo = tempBillNumFrom + tempBillNumTo;

                tempBillNumFrom = String.Empty;
                String tempBillNumFromEnd = BeginNumber;
                tempBillNumFromEnd = (long.Parse(BeginNumber) + (i + 1) * PageBalance - 1).ToString();
                for (Int32 x = 0; x < BeginLen - tempBillNumFromEnd.Length; x++)
                {
                    tempBillNumFrom += "0";
                }
                tempBillNumFromEnd = tempBillNumFrom + tempBillNumFromEnd;

                AddText(pList, "@BillDetailName" + i, tempBillFromDetailName);

                // Rows carry the existing batch ID and the prefix, with ranges built as in the
                // other generators.
                sql = sql + "insert into Bill_BillInfoDetail (BillID, BillDetailName, BillType, PageBalance, FromNum, ToNum, PreNum,BillCode, UserID,CNPrefix) values (@RowID, @BillDetailName"
                    + i + ", @BillType,@PageBalanceStr ,'" + tempBillNumTo + "', '" + tempBillNumFromEnd + "', " + PageBalance.ToString() + ",@BillCode, @UserID,@CNPrefix)\r\n";
            }
            #endregion

            ReturnCode rc = DataSource.Execute(sql, pList);
            if (rc.Code < 0)
            {
                throw new Exception(rc.Summary);
            }

            return ReturnValue;
        }


        public DataTable GetBillInfoDetail(string BillID, string BillType, string BeginBillNum, string EndBillNum,
                                string BeginDate, string EndDate, string BeginBillDetailName, string EndBillDetailName, string BillCode)
        {
            ParameterList pList = new ParameterList();
            // Only details with IsDraw 0 or 2 are listed, and each non-empty filter appends one
            // clause plus its parameter. The BillID argument filters by a partial match on batch
            // name, not by ID.
            string sql = "select a.*,b.BatchName from Bill_BillInfoDetail a \r\n inner join Bill_BillInfo b on a.BillID = b.ID \r\n where ( a.IsDraw = 0  or IsDraw = 2 ) \r\n";
            if (!string.IsNullOrEmpty(BillCode)) { sql += " and a.BillCode like '%' + @BillCode + '%' \r\n"; AddText(pList, "@BillCode", BillCode.Trim()); }
            if (BillID != "") { sql = sql + " and b.BatchName like '%' + @BatchName + '%' \r\n"; AddText(pList, "@BatchName", BillID); }
            if (BeginDate != "") { sql = sql + " and b.BuyDate >=@BeginDate \r\n"; AddText(pList, "@BeginDate", BeginDate); }
            if (EndDate != "") { sql = sql + " and b.BuyDate <=@EndDate \r\n"; AddText(pList, "@EndDate", EndDate); }
            if (BillType != "") { sql = sql + " and a.BillType =@BillType \r\n"; AddText(pList, "@BillType", BillType); }

            string strTemp1 = "";//启始号
            string strTemp2 = "";//结束号
            // The number filter keeps a row when its FromNum or its ToNum lies within the bounds.
            // With only a begin number it reads (FromNum >= begin) or (ToNum >= begin); with
            // neither bound both sides are 1=1.
            if (BeginBillNum != "")
            {
                strTemp1 = strTemp1 + "a.FromNum >= @BeginBillNum \r\n";
                strTemp2 = strTemp2 + "a.ToNum >= @BeginBillNum \r\n";
                AddText(pList, "@BeginBillNum", BeginBillNum);
            }
            else
            {
                strTemp1 = strTemp1 + "1=1 \r\n";
                strTemp2 = strTemp2 + "1=1 \r\n";
            }
            if (EndBillNum != "")
            {
                strTemp1 = strTemp1 + " and a.FromNum <= @EndBillNum \r\n";
                strTemp2 = strTemp2 + " and a.ToNum <= @EndBillNum \r\n";
                AddText(pList, "@EndBillNum", EndBillNum);
            }
            // strTemp1 is never empty here, so this clause is always added.
            if (strTemp1 != "") sql = sql + " and ((" + strTemp1 + ") or (" + strTemp2 + ")) \r\n";

            if (BeginBillDetailName != "") { sql = sql + " and a.BillDetailName >=@BeginBillDetailName \r\n"; AddText(pList, "@BeginBillDetailName", BeginBillDetailName); }
            if (EndBillDetailName != "") { sql = sql + " and a.BillDetailName <=@EndBillDetailName \r\n"; AddText(pList, "@EndBillDetailName", EndBillDetailName); }

            // When system parameter '303535' is "0", only rows belonging to the current
            // SystemUsers.UserID are returned, with that ID placed directly in the text.
            string strIsEntry = new SystemParamValue().getParamValue("303535", "0");
            if (strIsEntry == "0")
            {//0可以查看其它收费员的票号 允许 1 是

                sql = sql + " and a.UserID= " + BelleRia.Ado.SystemUsers.UserID;
            }

            // Results are sorted by bill code, then by starting number.
            sql += " ORDER BY a.BillCode,a.FromNum ";
            System.Data.DataTable dt = new System.Data.DataTable();
            ReturnCode rc = DataSource.Query(sql, pList, dt);
            if (rc.Code < 0)
            {
                throw new Exception(rc.Summary);
            }

            return dt;
        }

    }
}
