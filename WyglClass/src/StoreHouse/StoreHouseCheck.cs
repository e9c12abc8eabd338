/*
 * Maintains stock-count schemes in SH_CheckScheme and their per-material result rows in
 * SH_CheckResult, and applies counted amounts to inventory. Query and QueryToCheck limit rows to
 * the current user's departments through System_UserDepartmentRight. add, update and delete each
 * build one T-SQL batch wrapped in BEGIN/COMMIT TRANSACTION, quoting text with SqlValue or
 * filtering IDs with FilterIdList. Result rows arrive as '&'-separated strings whose fields are
 * read by position. CheckInOutBill passes each row to the SH_AdjustingInventory procedure through
 * AdjustingInventory.
 */
using System;
using System.Collections.Generic;
using BelleRia.Base;
using System.Data;
using BelleRia;
using BelleRia.Ado;
using System.Web;

namespace WyglClass.StoreHouse
{
    public class StoreHouseCheck : BusinessBase
    {
        public StoreHouseCheck()
            : base("SH_CheckScheme")
        {
        }
        #region  获取盘点方案
        /// <summary>
        /// Lists schemes whose storehouse-code range covers a storehouse in one of the user's
        /// departments. It also lists schemes whose range matches no storehouse, or matches a
        /// storehouse with no department.
        /// </summary>
        public DataTable Query(string strWhere)
        {
            // The range join yields one row per matching storehouse; no column of d is selected,
            // so DISTINCT folds these back to one row per scheme.
            string strSql = " SELECT DISTINCT(a.ID), a.*,b.UserName as CreateUserName,c.UserName as UpdateUserName " +
                " FROM SH_CheckScheme a   with (nolock) " +
                " LEFT JOIN System_Users b   with (nolock) ON a.CreateUserID=b.UserID" +
                " LEFT JOIN System_Users c   with (nolock) ON a.UpdateUserID=c.UserID" +
                " LEFT JOIN SH_StoreHouse d   with (nolock) ON d.StoreHouseCode BETWEEN a.FromStoreHouseCode AND a.ToStoreHouseCode";
            strSql += " Where 1=1 and (d.DepartmentID is null or d.DepartmentID in (select DepartmentID from System_UserDepartmentRight   with (nolock) where UserID=@UserID))";

            if (strWhere != null)
            {
                // strWhere is appended after the built WHERE clause, so it must begin with a
                // connector such as " AND ..."; the ORDER BY comes after it. QueryToCheck and
                // QueryCheckResult follow the same rule.
                strSql += strWhere;
            }
            strSql += " Order By A.ID ";
            DataTable ut = new DataTable();
            ParameterList pList = new ParameterList();
            pList.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataSource.Query(strSql, pList, ut);
            return ut;
        }

        /// <summary>
        /// Lists balances to count: only rows with a batch number and a non-zero amount, in
        /// storehouses of the user's departments. The unit name comes from parameter values of type
        /// 1060.
        /// </summary>
        public DataTable QueryToCheck(string strWhere)
        {
            string strSql = " SELECT a.*,b.MaterialName,b.Spec,c.StoreHouseName,a1.ParamValueName as UnitName FROM SH_MaterialBalance a   with (nolock) " +
                            " LEFT JOIN SH_Material b   with (nolock) ON a.MaterialID=b.ID" +
                            " LEFT JOIN SH_StoreHouse c   with (nolock) ON a.StoreHouseID=c.ID "+
                             " Left join System_ParamValue a1 with (nolock) on b.Unit=convert(varchar(20),a1.ParamValueID) "+
                        " and a1.ParamTypeID = 1060 ";
            strSql += " Where 1=1 AND A.BatchNo IS NOT NULL AND A.Amount<>0 and c.DepartmentID in (select DepartmentID from System_UserDepartmentRight  with (nolock)  where UserID=@UserID)";

            if (strWhere != null)
            {
                strSql += strWhere;
            }
            strSql += " Order By A.StoreHouseID,A.MaterialID,A.CreateDate";
            DataTable ut = new DataTable();
            ParameterList p = new ParameterList();
            p.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataSource.Query(strSql, p, ut);
            return ut;
        }

        /// <summary>
        /// 盘点结果查询
        /// </summary>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public DataTable QueryCheckResult(string strWhere)
        {
            // Unlike Query and QueryToCheck, this applies no department filter. StoreHouseBillNo
            // is the number of the linked storehouse bill, or null when the row has none.
            string strSql = " SELECT a.*,b.MaterialName,b.Spec,c.StoreHouseName,d.BillNo as StoreHouseBillNo,a1.ParamValueName as UnitName FROM SH_CheckResult a   with (nolock) " +
                            " LEFT JOIN SH_Material b   with (nolock) ON a.MaterialID=b.ID" +
                            " LEFT JOIN SH_StoreHouse c  with (nolock)  ON a.StoreHouseID=c.ID" +
                            " LEFT JOIN SH_StoreHouseBill d   with (nolock) ON d.ID=a.StoreHouseBillID "+
                             " Left join System_ParamValue a1 with (nolock) on b.Unit=convert(varchar(20),a1.ParamValueID) "+
                        " and a1.ParamTypeID = 1060 ";
            strSql += " Where 1=1 ";
            if (strWhere != null)
            {
                strSql += strWhere;
            }
            strSql += " Order By A.StoreHouseID,A.MaterialID ";
            DataTable ut = new DataTable();
            DataSource.Query(strSql, null, ut);
            return ut;
        }
        #endregion

        #region 更新、删除盘点方案

        /// <summary>
        /// Each CheckResult item is split on '&amp;'. Fields 1 to 9 are storehouse, material, batch
        /// (the part named materialCode), price, balance, adjust balance, account amount, actual
        /// amount and remark; field 0 is ignored. An item with fewer than ten fields throws before
        /// any SQL runs.
        /// </summary>
        public int add(string SchemeName, string ToDate, string FromStoreHouseCode, string ToStoreHouseCode, string FromMaterialCode, string ToMaterialCode, string CreateUserID, string UpdateUserID, string Remark, string[] CheckResult)
        {
            string strSql = "INSERT INTO SH_CheckScheme(SchemeName,ToDate,FromStoreHouseCode,ToStoreHouseCode,FromMaterialCode,ToMaterialCode,CreateUserID,UpdateUserID,Remark) VALUES(" + SqlValue(SchemeName) + "," + SqlValue(ToDate) + "," + SqlValue(FromStoreHouseCode) + "," + SqlValue(ToStoreHouseCode) + "," + SqlValue(FromMaterialCode) + "," + SqlValue(ToMaterialCode) + "," + SqlValue(CreateUserID) + "," + SqlValue(UpdateUserID) + "," + SqlValue(Remark) + ") ";
            string strSql1 = "declare @CheckSchemeID bigint " + " \r\n";
            strSql1 += "declare @MaterialID bigint " + " \r\n";
            strSql1 += "declare @StoreHouseID bigint " + " \r\n";
            // SCOPE_IDENTITY() is read straight after the scheme INSERT in the same batch, so
            // every result row gets the new scheme's ID.
            strSql1 += " SELECT @CheckSchemeID=SCOPE_IDENTITY() ";
            if (CheckResult != null)
            {
                foreach (string item in CheckResult)
                {
                    string storeHouseID = item.Split('&')[1];
                    string materialID = item.Split('&')[2];
                    string materialCode = item.Split('&')[3];
                    string accountPrice = item.Split('&')[4];
                    string accountBalance = item.Split('&')[5];
                    string adjustBalance = item.Split('&')[6];
                    string accountAmount = item.Split('&')[7];
                    string actualAmount = item.Split('&')[8];
                    string remark = item.Split('&')[9];
                    // Every value, numbers included, is sent as a quoted string, so SQL Server
                    // converts the numeric text on insert.
                    strSql1 += " INSERT INTO SH_CheckResult(CheckSchemeID,MaterialID,BatchNo,StoreHouseID,AccountAmount,ActualAmount,UpdateUserID,AccountPrice,AccountBalance,AdjustBalance,LossProfitRemark )" +
                        "Values(@CheckSchemeID," + SqlValue(materialID) + "," + SqlValue(materialCode) + "," + SqlValue(storeHouseID) + "," + SqlValue(accountAmount) + "," + SqlValue(actualAmount) + "," + SqlValue(UpdateUserID) + "," + SqlValue(accountPrice) + "," + SqlValue(accountBalance) + "," + SqlValue(adjustBalance) + "," + SqlValue(remark) + ") ";
                }

            }
            strSql += strSql1;
            strSql = "BEGIN TRANSACTION \r\n" + strSql + " \r\nCOMMIT TRANSACTION";
            return DataSource.Execute(strSql, null).Code;
        }
        /// <summary>
        /// Update or insert is chosen once, from the result count taken before any change. If the
        /// scheme already has results, every item updates the row whose ID is field 0; otherwise
        /// every item is inserted under the scheme ID.
        /// </summary>
        public int update(string ID, string UpdateUserID, string UpdateDate, string[] CheckResult)
        {
            string strSql = " declare @CheckResultCount int \r\n";

            strSql += " SELECT @CheckResultCount=count(ID) FROM SH_CheckResult WHERE CheckSchemeID=" + SqlValue(ID);

            string strSql1 = "";
            if (CheckResult != null)
            {
                foreach (string item in CheckResult)
                {
                    string checkResultID = item.Split('&')[0];
                    string storeHouseID = item.Split('&')[1];
                    string materialID = item.Split('&')[2];
                    string materialCode = item.Split('&')[3];
                    string accountPrice = item.Split('&')[4];
                    string accountBalance = item.Split('&')[5];
                    string adjustBalance = item.Split('&')[6];
                    string accountAmount = item.Split('&')[7];
                    string actualAmount = item.Split('&')[8];
                    string remark = item.Split('&')[9];
                    strSql1 += " IF @CheckResultCount>0  UPDATE SH_CheckResult SET StoreHouseID=" + SqlValue(storeHouseID) + ",MaterialID=" + SqlValue(materialID) + ",BatchNo=" + SqlValue(materialCode) + ",AccountAmount=" + SqlValue(accountAmount) + ",ActualAmount=" + SqlValue(actualAmount) + ",AccountPrice=" + SqlValue(accountPrice) + ",AccountBalance=" + SqlValue(accountBalance) + ",AdjustBalance=" + SqlValue(adjustBalance) + ",LossProfitRemark=" + SqlValue(remark) + " WHERE ID=" + SqlValue(checkResultID) + " \r\n" +
                        " ELSE  INSERT INTO SH_CheckResult(CheckSchemeID,MaterialID,BatchNo,StoreHouseID,AccountAmount,ActualAmount,UpdateUserID,AccountPrice,AccountBalance,AdjustBalance,LossProfitRemark)" +
                        "Values(" + SqlValue(ID) + "," + SqlValue(materialID) + "," + SqlValue(materialCode) + "," + SqlValue(storeHouseID) + "," + SqlValue(accountAmount) + "," + SqlValue(actualAmount) + "," + SqlValue(UpdateUserID) + "," + SqlValue(accountPrice) + "," + SqlValue(accountBalance) + "," + SqlValue(adjustBalance) + "," + SqlValue(remark) + ") ";
                }

            }
            strSql += strSql1;
            strSql = "BEGIN TRANSACTION \r\n" + strSql + " \r\nCOMMIT TRANSACTION";
            return DataSource.Execute(strSql, null).Code;
        }

        public int delete(string CID)
        {
            CID = FilterIdList(CID);
            string strSql = "declare @countofnotnullresult int declare @count int";
            strSql += " Select @count= Count(*) From SH_CheckScheme   with (nolock) Where ID IN( " + CID + ") \n";
            //删除前要判断是否有生成过盘点单
            foreach (string id in CID.Split(','))
            {
                // A result with a non-zero StoreHouseBillID means a bill was already produced from
                // the scheme, so that scheme and its results are kept.
                strSql += " SELECT  @countofnotnullresult=count(ID) FROM SH_CheckResult   with (nolock) WHERE StoreHouseBillID <>0 AND CheckSchemeID=" + id + " \n";
                strSql += " IF  @countofnotnullresult<1  BEGIN " + " DELETE SH_CheckResult WHERE CheckSchemeID=" + id + " DELETE SH_CheckScheme WHERE ID=" + id + " END";

            }
            // The schemes still present are subtracted from the earlier count to give the number
            // deleted: for IDs "4,5,6" with scheme 5 kept, 3 - 1 = 2.
            strSql += " Select @count=@count- Count(*) From SH_CheckScheme   with (nolock) Where ID IN( " + CID + ") \n";
            strSql += " Select @count \n";
            strSql = "BEGIN TRANSACTION \r\n" + strSql + " \r\nCOMMIT TRANSACTION";

            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);

            // The SELECT ... = assignments return no result set, so the only one is the final
            // SELECT, and row 0 column 0 is the deleted count.
            return PublicFuction.CNullToInt(dt.Rows[0][0]);

        }
        #endregion

        /// <summary>
        /// Here field 0 is the result-row ID and field 6 the actual amount, which are different
        /// positions from those in add and update. Empty items are skipped, and a null array
        /// throws.
        /// </summary>
        public int CheckInOutBill(string UpdateUserID, string UpdateDate, string[] CheckResult,out string result)
        {
            int successNum = 0;
            int load = 0;
            string fullInFormation="";
            foreach (string item in CheckResult)
            {
                if (!string.IsNullOrEmpty(item))
                {
                    string id = item.Split('&')[0];
                    string actualAmount = item.Split('&')[6];
                    ReturnCode rt = AdjustingInventory(id, actualAmount, UpdateUserID, UpdateDate);
                    if (rt.Code < 0)
                    {
                        load++;
                        // Each failure appends "id|summary&". Once the trailing '&' is cut,
                        // failures on IDs 5 and 8 read "5|summary&8|summary" after the '#' in
                        // result. The return value is the success count only.
                        fullInFormation = fullInFormation+id + "|" + rt.Summary+"&";

                    }
                    else
                    {
                        successNum++;
                    }

                }

            }
            if (fullInFormation.Length>0)fullInFormation=fullInFormation.Substring(0, fullInFormation.Length - 1);
            result = "盘亏盘赢，" + successNum + "条成功，" + load + "条失败#"+ fullInFormation;
            return successNum;
        }
        /// <summary>
        /// Runs SH_AdjustingInventory for one result row and sets a user message for known negative
        /// codes; any other code keeps the summary the procedure returned. -9400 and -9004 share a
        /// message, as do -9300 and -9003.
        /// </summary>
        public ReturnCode AdjustingInventory(string id, string actualAmount, string opUserID, string inOutOpdate)
        {
            ParameterList pList = new ParameterList();
            pList.addParameter("@ID", SqlDbType.BigInt, 8, id);
            pList.addParameter("@ActualAmount", SqlDbType.Decimal, 9, actualAmount);
            pList.addParameter("@OpUserID", SqlDbType.BigInt, 8, opUserID);
            pList.addParameter("@InOutOpdate", SqlDbType.DateTime, 8, inOutOpdate);
            ReturnCode rt = DataSource.RunProc("SH_AdjustingInventory", pList);
            if (rt.Code == -9100) rt.Summary = "帐存数量与库存数量一致";
            if (rt.Code == -9200) rt.Summary = "已经存在盘亏盘盈单";
            if (rt.Code == -9300) rt.Summary = "该月已月结";
            if (rt.Code == -9400) rt.Summary = "上月未月结";
            if (rt.Code == -9900) rt.Summary = "没有足够剩余的数量";
            if (rt.Code == -9004) rt.Summary = "上月未月结";
            if (rt.Code == -9003) rt.Summary = "该月已月结";
            return rt;

        }

        /// <summary>
        /// True only when the scheme exists and its IsCheck is 1. ISNULL turns a null flag into 0,
        /// and a missing scheme gives no row, so the result is false.
        /// </summary>
        public bool IsCheck(long Id)
        {
            string strsql = "SELECT  ISNULL(IsCheck,0) as IsCheck FROM SH_CheckScheme   with (nolock) WHERE ID="+Id+" \r\n";
            DataTable dt = new DataTable();
            DataSource.Query(strsql, null, dt);
            if (dt.Rows.Count > 0)
            {
                if (dt.Rows[0]["IsCheck"].ToString()=="1")
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// 审核盘点任务
        /// </summary>
        /// <returns></returns>
        public int SchemeCheck(long Id,long CheckUserId)
        {
            // Marks the scheme approved with the checker and the server's current time. It does
            // not look at the current IsCheck, so approving again overwrites CheckUserId and
            // CheckDate.
            string strSql = "update SH_CheckScheme set IsCheck=1,CheckUserId=@CheckUserId,CheckDate=GETDATE() where ID=@ID";
            ParameterList paralist = new ParameterList();
            paralist.addParameter("@CheckUserId", SqlDbType.BigInt, 0, CheckUserId);
            paralist.addParameter("@ID", SqlDbType.BigInt, 0, Id);
            ReturnCode result = DataSource.Execute(strSql,paralist);
            return result.Code;
        }

        /// <summary>
        /// 生成带引号的SQL字符串值
        /// </summary>
        private static string SqlValue(string value)
        {
            // Wraps the value in single quotes and doubles embedded quotes so it stays one SQL
            // literal: it's becomes 'it''s', and null becomes ''.
            return "'" + (value ?? "").Replace("'", "''") + "'";
        }

        /// <summary>
        /// 只保留数字形式的ID
        /// </summary>
        private static string FilterIdList(string ids)
        {
            // Uses the same filter as StoreHouseBill: "3, x,04" becomes "3,4", and if nothing
            // parses the result is empty.
            List<string> list = new List<string>();
            foreach (string part in (ids ?? "").Split(','))
            {
                long value;
                if (long.TryParse(part.Trim(), out value))
                {
                    list.Add(value.ToString());
                }
            }
            return string.Join(",", list.ToArray());
        }
    }
}
