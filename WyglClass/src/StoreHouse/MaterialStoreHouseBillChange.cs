/*
 * Manages change bills that revise the quantities, amounts and tax rates of existing storehouse
 * bill lines. The methods query change headers, change lines, source bills and source lines, save
 * a change bill with its lines, approve it, and delete it. Save, Check and Delete share the source
 * bill's IsChange flag: Save sets it, and Check or Delete clear it, so a bill carries one open
 * change at a time. Save and Check also share the header's KeyLock counter: the caller must pass
 * the value it last read, and every successful write increments it. Save and Check send all their
 * writes as one script inside a transaction with XACT_ABORT ON.
 */
using System;
using System.Data;
using System.Text;
using System.Collections;
using BelleRia;
using BelleRia.Base;
using System.Data.SqlClient;
namespace WyglClass.StoreHouse
{
    /// <summary>
    /// Business object for change bills; its methods build SQL text and run it through the
    /// inherited DataSource.
    /// </summary>
    public class MaterialStoreHouseBillChange : BelleRia.BusinessBase
    {

        /// <summary>
        /// Passes the change-bill table name to the base business class.
        /// </summary>
        public MaterialStoreHouseBillChange()
            : base("SH_StoreHouseBillChange")
        {

        }

        /// <summary>
        /// Doubles every single quote so the value can sit inside a '...' SQL literal, e.g. O'Brien
        /// becomes O''Brien; null passes through as null.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Returns a comma-separated list of Int64 values rebuilt from their parsed form, or null
        /// if any piece fails to parse, e.g. " 12, 7" becomes "12,7", while "12,,7", "12," and an
        /// empty string all give null.
        /// </summary>
        private static string SqlIdList(string ids)
        {
            if (ids == null) return null;
            string[] parts = ids.Split(',');
            for (int i = 0; i < parts.Length; i++)
            {
                Int64 id;
                if (!Int64.TryParse(parts[i].Trim(), out id)) return null;
                parts[i] = id.ToString();
            }
            return string.Join(",", parts);
        }

        /// <summary>
        /// 查询入库变更单
        /// </summary>
        /// <returns></returns>
        public DataTable Query(Hashtable ht)
        {
            // Fills @UserID with the current user only when the caller left it out. The indexer
            // also returns null for a key stored with a null value, and in that case Add throws
            // because the key already exists.
            if (ht["@UserID"] == null) ht.Add("@UserID", BelleRia.Ado.SystemUsers.UserID);
            // The hashtable keys become the stored procedure's parameter names, so they must carry
            // the @ prefix.
            ParameterList pl = PublicFunction.Hashtable2Pl(ht);
            DataTable dt = new DataTable();
            DataSource.RunProc("SH_MaterialStoreHouseBillChange_Query", pl, dt);
            return dt;
        }

        /// <summary>
        /// 入库变更单查询
        /// </summary>
        /// <param name="Condtion">查询条件</param>
        /// <returns></returns>
        public DataTable QueryChangeBill(string Condtion)
        {
            
            // The ssh alias joins the same storehouse a second time, so appended conditions can
            // also refer to it by that name.
            string strSql = @" select A.*,B.StoreHouseCode,B.StoreHouseName,C.BillNo AS StoreHouseBillNo,C.InOutOpdate,
	                    C.ID AS StoreHouseBillID,U.UserName AS CreateUserName,U.Account AS CreateUserAccount,
                        U1.Account AS UpdateUserAccount,U2.Account AS CheckUserAccount
                        ,c.BusinessFlag
                    FROM SH_StoreHouseBillChange A WITH(NOLOCK)
                    LEFT JOIN SH_StoreHouse B  WITH(NOLOCK) ON A.StoreHouseID=B.ID 
                    LEFT JOIN SH_StoreHouseBill C  WITH(NOLOCK) ON A.StoreHouseBillID=C.ID
                    LEFT JOIN System_Users U  WITH(NOLOCK) ON A.CreateUserID=U.UserID
                    LEFT JOIN System_Users U1  WITH(NOLOCK) ON A.UpdateUserID=U1.UserID
                    LEFT JOIN System_Users U2  WITH(NOLOCK) ON A.CheckUserID=U2.UserID
                    LEFT JOIN SH_StoreHouse ssh with (nolock) ON ssh.ID = A.StoreHouseID
                    Where 1=1 ";
            // The condition is appended verbatim after "Where 1=1", so it must begin with AND or
            // another continuation. A null condition also passes this test and appends nothing.
            if (Condtion != "")
            {
                strSql += Condtion ;
            }
            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);
            return dt;
        }

        /// <summary>
        /// 查询入库变更明细
        /// </summary>
        /// <param name="Condtion">查询条件</param>
        /// <returns></returns>
        public DataTable QueryChangeBillDetail(string Condtion)
        {
            // T is the change line and A is the source line it edits. The Old* columns expose A's
            // values next to T's new ones. aa sums Amount over every detail line whose
            // FromDetialID points at a source line, giving OutAmount, the quantity already issued
            // from it.
            string strSql = @" select T.*,B.BillNo,C.MaterialCode,C.MaterialName,C.Spec,C.Brand,C.FileID,E.Code AS PurveyCode,E.CompanyName AS PurveyCompanyName,
                        E.CompanyPhone AS PurveyPhone,C.Unit,P.ParamValueName AS UnitName,PB.ParamValueName AS BigUnitName,P2.ParamValueName AS TaxRateName,
                        A.NoTaxPrice AS OldNoTaxPrice,A.NoTaxAmount AS OldNoTaxAmount,A.TaxRate AS OldTaxRate,A.Amount as OldAmount,A.Balance as OldBalance,
                        P1.ParamValueName AS OldTaxRateName,aa.OutAmount,A.UnitExchangeRatio,
                        A.ActualAmount as OldActualAmount,A.ActualPrice as OldActualPrice,A.ActualNoTaxPrice as OldActualNoTaxPrice
                    FROM SH_StoreHouseBillChangeDetail T WITH(NOLOCK)
                    LEFT JOIN SH_StoreHouseBillChange S WITH(NOLOCK) ON T.StoreHouseBillChangeID=S.ID
                    LEFT JOIN SH_StoreHouseBillDetail A WITH(NOLOCK) ON T.StoreHouseBillDetailID=A.ID
                    LEFT JOIN SH_StoreHouseBill B WITH(NOLOCK) ON A.StoreHouseBillID=B.ID
                    LEFT JOIN (SELECT FromDetialID,SUM(Amount) AS OutAmount FROM SH_StoreHouseBillDetail WITH(NOLOCK) GROUP BY FromDetialID ) aa ON a.ID = aa.FromDetialID
                    LEFT JOIN SH_Material C WITH(NOLOCK) ON T.MaterialID=C.ID
                    LEFT JOIN CRM_PurveyCompany E with (nolock)  ON E.ID = A.PurveyID
                    LEFT JOIN System_Paramvalue P with (nolock) ON C.Unit=cast(P.ParamValueID as varchar(20)) AND P.ParamTypeID='1060'
                    LEFT JOIN System_Paramvalue PB with (nolock) ON A.ActualUnit=cast(PB.ParamValueID as varchar(20)) AND PB.ParamTypeID='1060'
                    LEFT JOIN System_Paramvalue P1 with (nolock) ON A.TaxRate=P1.ParamValueID AND P1.ParamTypeID='30506235'
                    LEFT JOIN System_Paramvalue P2 with (nolock) ON T.TaxRate=P2.ParamValueID AND P2.ParamTypeID='30506235'
                    WHERE 1=1 ";


            // Same verbatim-append rule as in QueryChangeBill.
            if (Condtion != "")
            {
                strSql += Condtion;
            }
            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);
            return dt;
        }

        /// <summary>
        /// 查询入库单
        /// </summary>
        /// <param name="Condtion"></param>
        /// <returns></returns>
        public DataTable QueryStoreHouseBill(string Condtion)
        {
            // Joins the issuing storehouse (B), the receiving storehouse (C) and three users:
            // in/out, draw and create.
            string strSql = @" SELECT a.*,B.StoreHouseCode,B.StoreHouseName,C.StoreHouseCode AS InStoreHouseCode,
	                    C.StoreHouseName AS InStoreHouseName,D.Account AS InOutUserAccount,D.UserName AS InOutUserName,
	                    E.Account AS DrawUserAccount,E.UserName AS DrawUserName,F.Account AS CreateUserAccount,
	                    F.UserName AS CreateUserName
                    FROM SH_StoreHouseBill a with (nolock)
                    LEFT JOIN SH_StoreHouse B with (nolock) ON a.StoreHouseID=B.ID 
                    LEFT JOIN SH_StoreHouse C with (nolock) ON a.InStoreHouseID=C.ID 
                    LEFT JOIN System_Users D with (nolock) ON a.InOutUserID=D.UserID 
                    LEFT JOIN System_Users E with (nolock) ON a.DrawUserID=E.UserID 
                    LEFT JOIN System_Users F with (nolock) ON a.CreateUserID=F.UserID 
                    Where 1=1 ";
            if (Condtion != "")
            {
                strSql += Condtion;
            }
            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);
            return dt;
        }

        /// <summary>
        /// 查询入库单明细
        /// </summary>
        /// <param name="Condtion"></param>
        /// <returns></returns>
        public DataTable QueryStoreHouseBillDetail(string Condtion)
        {
            string strSql = @" 
                    DECLARE @strAssets VARCHAR(50)
                    SELECT @strAssets=ParamValue FROM System_ParamValue WHERE ParamTypeID = '30502020' AND ParamValueID='11'

                    SELECT A.*,B.BillNo,C.MaterialCode,C.MaterialName,C.Spec,C.Brand,C.FileID,E.Code AS PurveyCode,E.CompanyName AS PurveyCompanyName,
                        E.CompanyPhone AS PurveyPhone,C.Unit,P.ParamValueName AS UnitName,PB.ParamValueName AS BigUnitName,P2.ParamValueName AS TaxRateName,a.Amount - smb.Amount + smb.FreezeAmount AS OutAmount
                    FROM SH_StoreHouseBillDetail A WITH(NOLOCK)
                    LEFT JOIN SH_StoreHouseBill B WITH(NOLOCK) ON A.StoreHouseBillID=B.ID
                    LEFT JOIN SH_MaterialBalance smb ON a.BatchNo = smb.BatchNo AND a.MaterialID=smb.MaterialID AND b.StoreHouseID = smb.StoreHouseID
                    LEFT JOIN SH_Material C WITH(NOLOCK) ON A.MaterialID=C.ID
                    LEFT JOIN CRM_PurveyCompany E with (nolock)  ON E.ID = A.PurveyID
                    LEFT JOIN System_Paramvalue P with (nolock) ON C.Unit=cast(P.ParamValueID as varchar(20)) AND P.ParamTypeID='1060'
                    LEFT JOIN System_Paramvalue PB with (nolock) ON A.ActualUnit=cast(PB.ParamValueID as varchar(20)) AND PB.ParamTypeID='1060'
                    LEFT JOIN System_Paramvalue P2 with (nolock) ON A.TaxRate=P2.ParamValueID AND P2.ParamTypeID='30506235'
                    Where 1=1 AND A.MaterialCategory NOT IN (Select F1 AS AssetsCategoryID From f_splitstr(@strAssets,',')) ";
            if (Condtion != "")
            {
                strSql += Condtion;
            }
            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);
            return dt;
        }
        /// <summary>
        /// 存储
        /// </summary>
        /// <param name="SaveString"></param>
        /// <returns></returns>
        public ReturnCode Save(string SaveString)
        {
            // The new bill number is used only on the insert path. This call runs before the try
            // block, so an exception here reaches the caller instead of becoming a ReturnCode.
            string strBillNo = PublicFuction.GetRoleCode(null, "30502068").Replace("&", "");
            ReturnCode rc = new ReturnCode();
            DataTable dt = new DataTable(); 
            StringBuilder sb = new StringBuilder();
            try
            {
                // Segment 0 holds the header fields and each later segment holds one edited line.
                string[] SaveStrings = SaveString.Split('ζ');

                Hashtable ht = PublicFunction.Str2HashTable(SaveStrings[0]);


                string sSQL = string.Empty;

                // A positive ID edits an existing change bill; a missing or non-positive ID
                // creates a new one.
                if (ht["ID"] != null &&PublicFuction.CNullToInt64(ht["ID"]) > 0)//更新
                {
                    Int64 ID = PublicFuction.CNullToInt64(ht["ID"]);
                    // Finds no row when another save has bumped KeyLock or the bill is already
                    // approved. A missing KeyLock key throws on ToString and ends in the catch
                    // block.
                    sSQL = "SELECT COUNT(0) FROM SH_StoreHouseBillChange WHERE ID=" + ID + " AND KeyLock='" + SqlText(ht["KeyLock"].ToString()) + "' AND IsCheck = 0";
                    DataSource.Query(sSQL, null, dt);
                    if (dt.Rows[0][0].ToString() == "0")
                    {
                        rc.Code = -100;
                        rc.Summary = "单据已被变更，请刷新页面！";
                        return rc;
                    }
                    ht.Remove("ID");

                    sb.Append("Declare @ID bigint \n");
                    sb.Append("Select @ID=" + ID + " \n");

                    sb.Append("UPDATE B SET IsChange=0 \n" +
                                "FROM SH_StoreHouseBillChange A WITH(NOLOCK) \n" +
                                "LEFT JOIN SH_StoreHouseBill B WITH(NOLOCK) ON A.StoreHouseBillID=B.ID \n" +
                                "WHERE A.ID=@ID \n");
                    // StoreHouseID is copied from the newly chosen source bill through the join on
                    // B.ID.
                    sb.Append("UPDATE A SET StoreHouseBillID='" + SqlText(ht["StoreHouseBillID"].ToString()) + "', StoreHouseID=B.StoreHouseID" +
                                ",Memo='" + SqlText(ht["Memo"].ToString()) + "',Remark='" + SqlText(ht["Remark"].ToString()) + "',UpdateDateTime=GETDATE(), UpdateUserID='" + BelleRia.Ado.SystemUsers.UserID + "'" + ",KeyLock = KeyLock + 1" +
                                " FROM SH_StoreHouseBillChange A  LEFT JOIN SH_StoreHouseBill B WITH(NOLOCK) ON B.ID= '" + SqlText(ht["StoreHouseBillID"].ToString()) + "' WHERE A.ID=@ID \n");

                    // All existing lines are deleted because both line sets are rebuilt from
                    // scratch below.
                    sb.Append("DELETE FROM SH_StoreHouseBillChangeDetail WHERE StoreHouseBillChangeID=@ID \n");
                }
                else
                {
                    // A new change is refused while the source bill already has an open change
                    // (IsChange=1).
                    sSQL = "SELECT COUNT(0) FROM SH_StoreHouseBill WHERE IsChange=1 AND ID='" + SqlText(ht["StoreHouseBillID"] .ToString())+ "'";
                    dt = new DataTable();
                    DataSource.Query(sSQL, null, dt);
                    if (dt.Rows[0][0].ToString() != "0")
                    {
                        rc.Code = -100;
                        rc.Summary = "入库单存在正在变更中的入库变更单，无法变更！";
                        return rc;
                    }


                    sb.Append("Declare @ID bigint \n");
                    sb.Append("INSERT INTO SH_StoreHouseBillChange(BillNo,StoreHouseBillID,StoreHouseID,Memo,Remark,KeyLock, \n");
                    sb.Append("CreateDateTime,CreateUserID,UpdateDateTime,UpdateUserID) \n");
                    // INSERT...SELECT takes StoreHouseID from the source bill row. If no bill
                    // matches that ID, nothing is inserted.
                    sb.Append("SELECT '" + strBillNo + "','" + SqlText(ht["StoreHouseBillID"].ToString()) + "',StoreHouseID,'" + SqlText(ht["Memo"].ToString()) + "'" +
                              ",'" + SqlText(ht["Remark"].ToString()) + "',0,GETDATE(),'" + BelleRia.Ado.SystemUsers.UserID + "'" + ",GETDATE(),'" + BelleRia.Ado.SystemUsers.UserID + "'" +
                              " FROM SH_StoreHouseBill WITH(NOLOCK) WHERE ID= '" + SqlText(ht["StoreHouseBillID"].ToString()) + "' \n");
                    // SCOPE_IDENTITY gives the header ID generated in this batch, and every line
                    // insert below uses it.
                    sb.Append("Select @ID=SCOPE_IDENTITY() \n");

                }
                // Runs on both paths, marking the source bill as having an open change.
                sb.Append("UPDATE SH_StoreHouseBill SET IsChange=1 WHERE ID='" + SqlText(ht["StoreHouseBillID"].ToString()) + "' \n");

                // Snapshots every source line unchanged as DetailType 0. Check reads only
                // DetailType 1 rows, so these rows only record the values before the change.
                sb.Append("INSERT INTO SH_StoreHouseBillChangeDetail(StoreHouseBillChangeID,StoreHouseBillDetailID, MaterialID,DetailType,Amount,Price,Balance,NoTaxAmount,TaxRate,NoTaxPrice,Remark,ActualAmount,ActualPrice,ActualNoTaxPrice)");
                sb.Append("SELECT @ID,ID,MaterialID,0,Amount,Price,Balance,NoTaxAmount,TaxRate,NoTaxPrice,Remark,ActualAmount,ActualPrice,ActualNoTaxPrice  FROM SH_StoreHouseBillDetail WITH(NOLOCK) WHERE StoreHouseBillID='" + SqlText(ht["StoreHouseBillID"].ToString()) + "' \n");
                //插入变更明细表
                for (int i = 1; i < SaveStrings.Length; i++)
                {
                    // Skips empty segments, such as one left by a trailing separator.
                    if (SaveStrings[i].Trim().Length > 0)
                    {
                        Hashtable htm = PublicFunction.Str2HashTable(SaveStrings[i]);
                        sb.Append("INSERT INTO SH_StoreHouseBillChangeDetail(StoreHouseBillChangeID,StoreHouseBillDetailID, MaterialID,DetailType,Amount,Price,Balance,NoTaxAmount,TaxRate,NoTaxPrice,Remark,ActualAmount,ActualPrice,ActualNoTaxPrice)");
                        // Each edited line becomes a DetailType 1 row. MaterialID, Price and
                        // Remark come from the source line; quantity, amounts, tax rate and no-tax
                        // price come from the client as quoted text. The Actual* values pass
                        // through CNullToDec and are written as numbers.
                        sb.Append("SELECT @ID,'" + SqlText(htm["StoreHouseBillDetailID"].ToString()) + "',MaterialID,1,'" + SqlText(htm["Amount"].ToString()) + "'" +
                            ",Price,'" + SqlText(htm["Balance"].ToString()) + "', '" + SqlText(htm["NoTaxAmount"].ToString()) + "','" + SqlText(htm["TaxRate"].ToString()) + "','" + SqlText(htm["NoTaxPrice"].ToString()) + "',Remark ,'" + PublicFuction.CNullToDec(htm["ActualAmount"])
                            + "','" + PublicFuction.CNullToDec(htm["ActualPrice"]) + "','" + PublicFuction.CNullToDec(htm["ActualNoTaxPrice"]) + "'" +
                            "  FROM SH_StoreHouseBillDetail WITH(NOLOCK) WHERE ID='" + SqlText(htm["StoreHouseBillDetailID"].ToString()) + "' \n");
                    }
                }

                if (sb.Length > 0)
                {
                    dt = new DataTable();
                    // With XACT_ABORT ON, a runtime error in any statement rolls back the whole
                    // batch, including the IsChange and KeyLock changes.
                    rc = DataSource.Query("SET XACT_ABORT ON \nBEGIN TRANSACTION \n" + sb.ToString() + " \nCOMMIT TRANSACTION", null, dt);
                }
                else
                {
                    rc.Code = -100;
                    rc.Summary = "传入的参数有误";
                }
                return rc;
            }
            catch (Exception e)
            {
                // A missing hashtable key (NullReferenceException from ToString) or a database
                // error becomes code -100 with the exception message.
                rc.Code = -100;
                rc.Summary = e.Message;
                return rc;
            }
        }

        /// <summary>
        /// 审核
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="CheckUserID"></param>
        /// <param name="KeyLock"></param>
        /// <returns></returns>
        public ReturnCode Check(string ID, string CheckUserID, string KeyLock)
        {
            ReturnCode rc = new ReturnCode();
            DataTable dt = new DataTable();
            StringBuilder sb = new StringBuilder();

            Int64 lID;
            // The ID is concatenated unquoted into several statements, so it must parse as Int64.
            // It is then rewritten in canonical form.
            if (!Int64.TryParse(ID, out lID))
            {
                rc.Code = -100;
                rc.Summary = "传入的参数有误";
                return rc;
            }
            ID = lID.ToString();

            // Same optimistic check as in Save: the stored KeyLock must equal the caller's value
            // and the bill must not be approved yet.
            string sSQL = "SELECT COUNT(0) FROM SH_StoreHouseBillChange WHERE ID=" + ID + " AND KeyLock='" + SqlText(KeyLock) + "' AND IsCheck = 0";
            try
            {
                DataSource.Query(sSQL, null, dt);
                if (dt.Rows[0][0].ToString() == "0")
                {
                    rc.Code = -100;
                    rc.Summary = "单据已被变更，请刷新页面！";
                    return rc;
                }

                dt = new DataTable();
                // A tax-rate change is refused for a source line that has at least one detail line
                // pointing back to it through FromDetialID. Only the first offending material is
                // reported.
                sSQL = @"SELECT DISTINCT sm.MaterialCode,sm.MaterialName FROM SH_StoreHouseBillChangeDetail sshbcd WITH(NOLOCK)
                                LEFT JOIN SH_StoreHouseBillDetail sshbd WITH(NOLOCK) ON sshbd.ID = sshbcd.StoreHouseBillDetailID
                                LEFT JOIN SH_StoreHouseBillDetail  sshbd2 WITH(NOLOCK) ON sshbd.ID = sshbd2.FromDetialID
                                LEFT JOIN SH_Material sm WITH(NOLOCK) ON sshbcd.MaterialID = sm.ID
                                WHERE sshbcd.TaxRate <> sshbd.TaxRate AND sshbd2.ID IS NOT NULL AND DetailType=1 AND StoreHouseBillChangeID=" + ID;
                DataSource.Query(sSQL, null, dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    rc.Code = -100;
                    rc.Summary = "物料：" + PublicFuction.CNullToStr(dt.Rows[0]["MaterialCode"]) + "【" + PublicFuction.CNullToStr(dt.Rows[0]["MaterialName"]) 
                        + "】，存在出库记录，无法变更税率！";
                    return rc;
                }

                dt = new DataTable();
                // A quantity change is refused when it drops below the total already issued, e.g.
                // original 100 with 30 issued: 20 is rejected, 40 passes. With no issue rows the
                // sum is NULL, the comparison is unknown, and any quantity passes.
                sSQL = @"SELECT DISTINCT sm.MaterialCode,sm.MaterialName,sshbd2.Amount FROM SH_StoreHouseBillChangeDetail sshbcd WITH(NOLOCK)
                                LEFT JOIN SH_StoreHouseBillDetail sshbd WITH(NOLOCK) ON sshbd.ID = sshbcd.StoreHouseBillDetailID
                                LEFT JOIN (SELECT FromDetialID,SUM(Amount) AS Amount FROM SH_StoreHouseBillDetail WITH(NOLOCK)  GROUP BY FromDetialID) sshbd2 ON sshbd.ID = sshbd2.FromDetialID
                                LEFT JOIN SH_Material sm WITH(NOLOCK) ON sshbcd.MaterialID = sm.ID
                                WHERE sshbcd.Amount <> sshbd.Amount AND sshbcd.Amount < sshbd2.Amount AND DetailType=1 AND StoreHouseBillChangeID=" + ID;
                DataSource.Query(sSQL, null, dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    rc.Code = -100;
                    rc.Summary = "物料：" + PublicFuction.CNullToStr(dt.Rows[0]["MaterialCode"]) + "【" + PublicFuction.CNullToStr(dt.Rows[0]["MaterialName"]) + "】，已出库数：" + PublicFuction.CNullToStr(dt.Rows[0]["Amount"]) + "，变更数量失败！";
                    return rc;
                }



                // Marks the bill approved and bumps KeyLock, so a save or check that still holds
                // the old value finds no row.
                sb.Append("UPDATE SH_StoreHouseBillChange SET CheckDateTime=GETDATE(),CheckUserID='" + SqlText(CheckUserID) + "' ,IsCheck=1,KeyLock=KeyLock+1 WHERE ID=" + ID + " \n");

                // Shifts the batch balance by the quantity difference, valued at the source line's
                // old Price and NoTaxPrice, e.g. 100 at price 2 changed to 80 lowers Amount by 20
                // and Balance by 40. This must run before the next statement, which overwrites
                // sshbd.Amount.
                sb.Append(@" UPDATE smb SET smb.Amount = smb.Amount + sshbcd.Amount - sshbd.Amount,
                            smb.Balance = smb.Balance + (sshbcd.Amount - sshbd.Amount) * sshbd.Price,
                            smb.NoTaxBalance = smb.NoTaxBalance + (sshbcd.Amount - sshbd.Amount) * sshbd.NoTaxPrice
                            FROM SH_StoreHouseBillChangeDetail sshbcd WITH(NOLOCK) 
                            LEFT JOIN SH_StoreHouseBillDetail sshbd WITH(NOLOCK) ON sshbcd.StoreHouseBillDetailID = sshbd.ID
                            LEFT JOIN SH_StoreHouseBill sshb WITH(NOLOCK) ON sshb.ID = sshbd.StoreHouseBillID
                            LEFT JOIN SH_MaterialBalance smb WITH(NOLOCK) ON smb.StoreHouseID = sshb.StoreHouseID AND smb.MaterialID = sshbd.MaterialID AND smb.BatchNo = sshbd.BatchNo
                            WHERE sshbcd.DetailType=1 AND sshbcd.Amount <> sshbd.Amount AND sshbcd.StoreHouseBillChangeID=" + ID + " \n");
                // Copies the edited values onto the source lines. Price itself is not among the
                // copied columns.
                sb.Append(@" UPDATE sshbd SET sshbd.Amount=sshbcd.Amount,sshbd.Balance=sshbcd.Balance,
                            sshbd.TaxRate = sshbcd.TaxRate,sshbd.NoTaxPrice=sshbcd.NoTaxPrice,sshbd.NoTaxAmount = sshbcd.NoTaxAmount,
                            sshbd.ActualAmount=sshbcd.ActualAmount,sshbd.ActualPrice=sshbcd.ActualPrice,sshbd.ActualNoTaxPrice=sshbcd.ActualNoTaxPrice
                            FROM SH_StoreHouseBillChangeDetail sshbcd WITH(NOLOCK) 
                            LEFT JOIN SH_StoreHouseBillDetail sshbd WITH(NOLOCK) ON sshbcd.StoreHouseBillDetailID = sshbd.ID
                            WHERE sshbcd.DetailType=1 AND sshbcd.StoreHouseBillChangeID=" + ID + " \n");
                // Clears the source bill's open-change flag so a new change can be started.
                sb.Append("UPDATE B SET IsChange=0 " +
                            " FROM SH_StoreHouseBillChange A WITH(NOLOCK)  "+
                            "LEFT JOIN SH_StoreHouseBill B WITH(NOLOCK) ON A.StoreHouseBillID=B.ID " +
                            "WHERE A.ID=" + ID + " \n");
                // The checks above run outside this transaction; only the writes are atomic.
                sSQL = "SET XACT_ABORT ON \r\nBEGIN TRANSACTION \r\n" + sb.ToString() + " \r\nCOMMIT TRANSACTION";
                rc = DataSource.Execute(sSQL, null);
                return rc;
            }
            catch (Exception e)
            {
                rc.Code = -100;
                rc.Summary = e.Message;
                return rc;
            }

        }


        /// <summary>
        /// 删除变更单
        /// </summary>
        /// <param name="IDs"></param>
        /// <returns></returns>
        public ReturnCode Delete(string IDs)
        {
            ReturnCode rc = new ReturnCode();
            // Normalises the list, so only integer IDs reach the IN clauses.
            IDs = SqlIdList(IDs);
            if (IDs == null)
            {
                rc.Code = -100;
                rc.Summary = "传入的参数有误";
                return rc;
            }
            
            // The flag is cleared first because it is found by joining through the change header,
            // which the last statement deletes. Lines go before the header.
            string strSQL = "UPDATE B SET IsChange=0 \n " +
                            "FROM SH_StoreHouseBillChange A WITH(NOLOCK) \n " +
                            "LEFT JOIN SH_StoreHouseBill B WITH(NOLOCK) ON A.StoreHouseBillID=B.ID \n " +
                            "WHERE A.ID IN(" + IDs + ") \n";
            strSQL += " Delete FROM SH_StoreHouseBillChangeDetail WHERE StoreHouseBillChangeID IN(" + IDs + ") \n";
            strSQL += " Delete FROM SH_StoreHouseBillChange WHERE ID IN(" + IDs + ") \n";
            rc = DataSource.Execute(strSQL, null);
            return rc;
        }

    }
}
