/*
 * Manages change bills that amend an existing material purchase bill. It saves a change bill with
 * its lines, deletes one through a stored procedure, queries bills and their lines, and confirms a
 * change so its values are written back to the purchase bill. Add and Update each build one SQL
 * batch that copies every line of the source purchase bill as DetailType 0 rows, adds each edited
 * line as a DetailType 1 row, then recomputes the change bill's BuyPrice. KeyLock is compared on
 * Update and raised by both Update and confirmation. Confirmation runs only while TaskCheckStatus
 * is 100, the value Add writes.
 */
using System;
using BelleRia;
using System.Data.SqlClient;
using System.Data;
using BelleRia.Base;
using System.Runtime.Remoting.Messaging;
using System.Net.Mail;
using System.Web;
using WyglClass.StoreHouse.Model;
namespace WyglClass.StoreHouse
{
    /// <summary>
    /// 采购需求管理
    /// </summary>
    public class MaterialBuyBillChange : BusinessBase
    {
        public MaterialBuyBillChange()
            : base("MaterialBuyBillChange")
        {

        }

        #region 2018/09/13 V2.48需求变更：物资采购变更单

        /// <summary>
        /// 新增/修改采购变更单
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public ReturnCode Save(BuyBillChangeEntity entity)
        {
            // A positive ID means the change bill already exists and is rewritten. Zero or a
            // negative ID creates a new one.
            if (entity.ID > 0)
            {
                return Update(entity);
            }
            else
            {
                return Add(entity);
            }
        }

        /// <summary>
        /// SQL 文本值转义
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string SqlText(object value)
        {
            // Doubles each single quote so the text can sit inside a quoted T-SQL literal. A null
            // value becomes an empty string, so it is stored as '' and not as NULL.
            return value == null ? "" : value.ToString().Replace("'", "''");
        }

        /// <summary>
        /// 新增物资采购变更单
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        private ReturnCode Add(BuyBillChangeEntity entity)
        {
            // Code 100 is the default. On the normal path it is replaced by the result of
            // DataSource.Query.
            ReturnCode returnCode = new ReturnCode();
            returnCode.Code = 100;

            // The header is inserted by selecting from the source purchase bill, so department,
            // store house and buy date come from that bill. BuyPrice starts at 0 and
            // TaskCheckStatus at 100. CreateUserID takes entity.UpdateUserID and the UpdateUserID
            // column is written as ''. SCOPE_IDENTITY is read right after the header insert,
            // before any line insert could change it. Then every line of the purchase bill is
            // copied as a DetailType 0 row with its original price, quantity, total and supplier.
            string strSql = @" INSERT INTO SH_MaterialBuyBillChange (BillNo,DepartmentID,MaterialBuyBillID,StoreHouseID,BuyPrice,BuyDate,Remark,CreateDateTime,CreateUserID,UpdateDateTime,UpdateUserID,TaskCheckStatus)
                            SELECT '"+SqlText(entity.BillNo)+@"',DepartmentID,ID,StoreHouseID,0,BuyDate,'"+SqlText(entity.Remark)+@"',GETDATE(),'" + SqlText(entity.UpdateUserID) + @"',GETDATE(),'',100 FROM SH_MaterialBuyBill  WITH(NOLOCK) WHERE ID = " + PublicFuction.CNullToInt64(entity.MaterialBuyBillID)
                                     + " DECLARE @BuyBillChangeID BIGINT\r\n                     SELECT @BuyBillChangeID=SCOPE_IDENTITY()"
                                      +@" INSERT INTO SH_MaterialBuyBillChangeDetail (MaterialBuyBillChangeID,MaterialBuyBillDetailID,MaterialID,Brand,Spec,RefPrice,MaterialCategory,TaxRate,DetailType,BuyPrice,BuyMount,BuyTotalMoney,PurveyID,PurveyPhone)
                    SELECT @BuyBillChangeID,a.ID,a.MaterialID,c.Brand,c.Spec,b.RefPrice,a.MaterialCategory,a.TaxRate,0,a.BuyPrice,a.BuyMount,a.BuyTotalMoney,a.PurveyID,b.PurveyPhone FROM SH_MaterialBuyBillDetail a  WITH(NOLOCK)
                    LEFT JOIN SH_MaterialApplyBuyBillDetail b  WITH(NOLOCK) ON a.MaterialApplyBuyBillDetailID=b.ID 
                    LEFT JOIN SH_Material c   WITH(NOLOCK) ON a.MaterialID = c.ID  WHERE a.MaterialBuyBillID =" + PublicFuction.CNullToInt64(entity.MaterialBuyBillID);
            // Each line the caller edited is added as a DetailType 1 row next to the copied
            // original.
            foreach (BuyBillChangeDetailEntity detail in entity.DetailList)
            {
                // The total is recomputed here, and the caller's entity is changed too. For
                // example, BuyPrice 12.5 times BuyMount 4 gives 50, whatever total was sent.
                detail.BuyTotalMoney = detail.BuyPrice * detail.BuyMount;

                // Material, category, RefPrice, Brand and Spec still come from the purchase line
                // named by MaterialBuyBillDetailID. Only tax rate, price, quantity, total,
                // supplier and phone come from the caller. If that ID matches no purchase line,
                // the SELECT yields no row and nothing is inserted for it.
                strSql += @" INSERT INTO SH_MaterialBuyBillChangeDetail (MaterialBuyBillChangeID,MaterialBuyBillDetailID,MaterialID,Brand,Spec,RefPrice,MaterialCategory,TaxRate,DetailType,BuyPrice,BuyMount,BuyTotalMoney,PurveyID,PurveyPhone)
                SELECT @BuyBillChangeID,a.ID,a.MaterialID,c.Brand,c.Spec,b.RefPrice,a.MaterialCategory,'" + SqlText(detail.TaxRate) + "',1,'" + detail.BuyPrice + "','" + detail.BuyMount + "','" + detail.BuyTotalMoney + "','" + SqlText(detail.PurveyID) + "','" + SqlText(detail.PurveyPhone) + @"' FROM SH_MaterialBuyBillDetail a 
                LEFT JOIN SH_MaterialApplyBuyBillDetail b  WITH(NOLOCK) ON a.MaterialApplyBuyBillDetailID=b.ID 
                LEFT JOIN SH_Material c ON a.MaterialID=c.ID WHERE a.ID = " + PublicFuction.CNullToInt64(detail.MaterialBuyBillDetailID);
            }
            // Each line is counted once, and the edited version wins. Take lines A (total 100) and
            // B (200), with A edited to 150. The rows are A0 = 100, B0 = 200 and A1 = 150. A0 is
            // excluded because A has a DetailType 1 row, so BuyPrice = 150 + 200 = 350.
            strSql += @" DECLARE @BuyPrice MONEY
                    SELECT @BuyPrice = SUM(BuyTotalMoney) FROM SH_MaterialBuyBillChangeDetail WITH(NOLOCK) 
                    WHERE MaterialBuyBillChangeID=@BuyBillChangeID AND (DetailType=1 OR MaterialBuyBillDetailID NOT IN (SELECT MaterialBuyBillDetailID FROM SH_MaterialBuyBillChangeDetail WHERE MaterialBuyBillChangeID=@BuyBillChangeID AND DetailType=1 ))
                    UPDATE SH_MaterialBuyBillChange SET BuyPrice=@BuyPrice WHERE ID=@BuyBillChangeID ";
            try
            {
                DataSet ds = new DataSet();
                // The header insert, all line inserts and the total update go to the database as a
                // single batch in one call.
                returnCode = DataSource.Query(strSql, ds);
            }
            catch (Exception ex)
            {
                // Any exception becomes code -100, with the exception message kept in Summary.
                returnCode.Code = -100;
                returnCode.Summary = ex.Message;
            }

            return returnCode;
        }

        /// <summary>
        /// 修改物资采购变更单
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        private ReturnCode Update(BuyBillChangeEntity entity)
        {
            ReturnCode returnCode = new ReturnCode();
            returnCode.Code = 100;
            // Reads the stored KeyLock so it can be compared with the value the caller opened the
            // bill with.
            string strSql = "SELECT KeyLock FROM SH_MaterialBuyBillChange WITH(NOLOCK) WHERE ID =" + entity.ID;
            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                // The check runs only when the caller sends a positive KeyLock. A zero or null
                // KeyLock skips it and the save proceeds.
                if (PublicFuction.CNullToInt64(entity.KeyLock) > 0)
                {
                    // A different value means another save or a confirmation raised KeyLock after
                    // the caller read the bill.
                    if (PublicFuction.CNullToInt64(entity.KeyLock) != PublicFuction.CNullToInt64(dt.Rows[0][0]))
                    {
                        // Code -109 is returned before anything is written.
                        returnCode.Code = -109;
                        returnCode.Summary = "订单状态已变更，请重新选择打开变更单！";
                        return returnCode;
                    }
                }
            }
            // Header fields are refreshed from the purchase bill named by
            // entity.MaterialBuyBillID, so an update can point the change bill at another purchase
            // bill. KeyLock + 1 makes any later save carrying the old value fail the check above.
            strSql = "UPDATE  a SET  a.DepartmentID = b.DepartmentID,a.MaterialBuyBillID = b.ID,a.StoreHouseID=b.StoreHouseID,a.BuyDate=b.BuyDate,Remark='"+SqlText(entity.Remark)+@"',UpdateDateTime=GETDATE(),UpdateUserID='"+SqlText(entity.UpdateUserID)+@"',KeyLock = KeyLock+1
                    FROM SH_MaterialBuyBillChange a,SH_MaterialBuyBill b 
                    WHERE a.ID=" + entity.ID + @" AND b.ID =" + PublicFuction.CNullToInt64(entity.MaterialBuyBillID);
            // All existing lines are deleted and rebuilt from scratch, so no line from an earlier
            // save survives. Lines the caller leaves out of DetailList end up as only their
            // DetailType 0 copy.
            strSql += " DELETE FROM SH_MaterialBuyBillChangeDetail WHERE MaterialBuyBillChangeID=" + entity.ID;
            // The variable is set to the known ID so the line-insert and total SQL shared with Add
            // works unchanged.
            strSql+= " DECLARE @BuyBillChangeID BIGINT\r\n                     SELECT @BuyBillChangeID="+entity.ID;
            strSql += @" INSERT INTO SH_MaterialBuyBillChangeDetail (MaterialBuyBillChangeID,MaterialBuyBillDetailID,MaterialID,Brand,Spec,RefPrice,MaterialCategory,TaxRate,DetailType,BuyPrice,BuyMount,BuyTotalMoney,PurveyID,PurveyPhone)
                    SELECT @BuyBillChangeID,a.ID,a.MaterialID,c.Brand,c.Spec,b.RefPrice,a.MaterialCategory,a.TaxRate,0,a.BuyPrice,a.BuyMount,a.BuyTotalMoney,a.PurveyID,b.PurveyPhone FROM SH_MaterialBuyBillDetail a  WITH(NOLOCK)
                    LEFT JOIN SH_MaterialApplyBuyBillDetail b  WITH(NOLOCK) ON a.MaterialApplyBuyBillDetailID=b.ID 
                    LEFT JOIN SH_Material c   WITH(NOLOCK) ON a.MaterialID = c.ID  WHERE a.MaterialBuyBillID =" + PublicFuction.CNullToInt64(entity.MaterialBuyBillID);
            // Same per-line handling as Add: each edited line becomes a DetailType 1 row, with its
            // total recomputed as price times quantity.
            foreach (BuyBillChangeDetailEntity detail in entity.DetailList)
            {
                detail.BuyTotalMoney = detail.BuyPrice * detail.BuyMount;

                strSql += @" INSERT INTO SH_MaterialBuyBillChangeDetail (MaterialBuyBillChangeID,MaterialBuyBillDetailID,MaterialID,Brand,Spec,RefPrice,MaterialCategory,TaxRate,DetailType,BuyPrice,BuyMount,BuyTotalMoney,PurveyID,PurveyPhone)
                SELECT @BuyBillChangeID,a.ID,a.MaterialID,c.Brand,c.Spec,b.RefPrice,a.MaterialCategory,'" + SqlText(detail.TaxRate) + "',1,'" + detail.BuyPrice + "','" + detail.BuyMount + "','" + detail.BuyTotalMoney + "','" + SqlText(detail.PurveyID) + "','" + SqlText(detail.PurveyPhone) + @"' FROM SH_MaterialBuyBillDetail a 
                LEFT JOIN SH_MaterialApplyBuyBillDetail b  WITH(NOLOCK) ON a.MaterialApplyBuyBillDetailID=b.ID 
                LEFT JOIN SH_Material c ON a.MaterialID=c.ID WHERE a.ID = " + PublicFuction.CNullToInt64(detail.MaterialBuyBillDetailID);
            }
            // Same once-per-line total as in Add, where an edited DetailType 1 row replaces its
            // DetailType 0 original in the sum.
            strSql += @" DECLARE @BuyPrice MONEY
                    SELECT @BuyPrice = SUM(BuyTotalMoney) FROM SH_MaterialBuyBillChangeDetail  WITH(NOLOCK) 
                    WHERE MaterialBuyBillChangeID=@BuyBillChangeID AND (DetailType=1 OR MaterialBuyBillDetailID NOT IN (SELECT MaterialBuyBillDetailID FROM SH_MaterialBuyBillChangeDetail WHERE MaterialBuyBillChangeID=@BuyBillChangeID AND DetailType=1 ))
                    UPDATE SH_MaterialBuyBillChange SET BuyPrice=@BuyPrice WHERE ID=@BuyBillChangeID ";
            try
            {
                DataSet ds = new DataSet();
                returnCode = DataSource.Query(strSql, ds);
            }
            catch (Exception ex)
            {
                returnCode.Code = -100;
                returnCode.Summary = ex.Message;
            }

            return returnCode;
        }

        /// <summary>
        /// 删除 【物资采购变更单】
        /// </summary>
        /// <param name="BuyBillID"></param>
        /// <returns></returns>
        public ReturnCode Delete(Int64 BuyBillID)
        {
            ReturnCode returnCode = new ReturnCode();
            returnCode.Code = 100;

            ParameterList lstParam = new ParameterList();
            // The ID is passed as a BigInt parameter instead of being joined into the SQL text.
            lstParam.addParameter("@ID", SqlDbType.BigInt, 0, BuyBillID);

            returnCode = DataSource.RunProc(@"SH_MaterialBuyBillChange_Delete", lstParam);
            // Codes -1 to -5 from the procedure get fixed messages, and -4 and -5 append the
            // procedure's Message. Other negative codes are returned with whatever Summary the
            // call produced.
            if (returnCode.Code < 0)
            {
                switch (returnCode.Code)
                {
                    case -1:
                        returnCode.Summary = "采购变更单不存在或已删除";
                        break;
                    case -2:
                        returnCode.Summary = "该采购变更单已经发起审批或已审批，不能删除";
                        break;
                    case -3:
                        returnCode.Summary = "不能对该采购变更单进行删除，原因：该采购变更单已做过其他后续业务。";
                        break;
                    case -4:
                        returnCode.Summary = "删除采购明细时失败，原因：" + returnCode.Message;
                        break;
                    case -5:
                        returnCode.Summary = "删除采购变更单时失败，原因：" + returnCode.Message;
                        break;
                    default:
                        break;
                }
                return returnCode;
            }
            return returnCode;
        }
        /// <summary>
        /// 物资采购变更单详细
        /// </summary>
        /// <param name="BillID"></param>
        /// <returns></returns>
        public DataTable QueryDetailByBillID(Int64 BillID)
        {
            // Filters on the change bill ID of each line, so both the DetailType 0 and DetailType
            // 1 rows of that bill are returned.
            return QueryDetailByCondition(" AND smbbcd.MaterialBuyBillChangeID= " + BillID);
        }
        /// <summary>
        /// 物资采购变更单详细
        /// </summary>
        /// <param name="BillNo"></param>
        /// <returns></returns>
        public DataTable QueryDetailByBillNo(string BillNo)
        {
            // The bill number is quoted with SqlText before it goes into the filter.
            return QueryDetailByCondition(" AND smbbc.BillNo= '" + SqlText(BillNo) + "'");
        }
        /// <summary>
        /// 采购变更单信息
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        public DataTable QueryDetailByCondition(string condition)
        {
            // @strAssets is read from one parameter row and split on commas. A line gets IsAssets
            // = 1 only when it is a DetailType 1 row whose category is in that list. Values from
            // the change line sit beside the purchase line's values in the MaterialBuyBill*
            // columns. A missing tax rate name shows as '0%'. TotalInAmount sums Amount per
            // purchase line across store-house buy details.
            string strSql = @"DECLARE @strAssets VARCHAR(50)
                        SELECT @strAssets=ParamValue FROM System_ParamValue WHERE ParamTypeID = '30502020' AND ParamValueID='11'
                        SELECT smbbcd.*,smbb.BillNo AS BuyBillNo,sm.MaterialCode,sm.MaterialName,sp1.ParamValueName AS MaterialCategoryName,smbbd.PurveyChangeExplain,smbbd.PriceChangeExplain,abbd.Mount as ApplyBuyMount,
                            sp2.ParamValueName AS UnitName,ISNULL(sp3.ParamValueName,'0%') AS TaxRateName,cpc.CompanyName AS PurveyName,smbbd.MaterialDeliveryDate,abbd.Usage,sm.FileID,
                            smbbd.BuyPrice AS MaterialBuyBillBuyPrice,smbbd.BuyMount AS MaterialBuyBillBuyMount,smbbd.TaxRate AS MaterialBuyBillTaxRate,ISNULL(sp4.ParamValueName,'0%') AS MaterialBuyBillTaxRateName,
                            smbbd.PurveyID AS MaterialBuyBillPurveyID,cpc2.CompanyName AS MaterialBuyBillPurveyName, CASE WHEN ff.AssetsCategoryID IS NULL THEN 0 ELSE 1 END AS IsAssets,
                            shmapd.Mount AS ApplyQuantity,sp5.ParamValueName AS ApplyClassify,shmap.BuyType,sp6.ParamValueName AS ApplyType,MBI.TotalInAmount
                            FROM SH_MaterialBuyBillChangeDetail smbbcd WITH(NOLOCK) 
                            LEFT JOIN SH_MaterialBuyBillChange smbbc WITH(NOLOCK) ON smbbc.ID = smbbcd.MaterialBuyBillChangeID
                            LEFT JOIN SH_MaterialBuyBillDetail smbbd WITH(NOLOCK) ON smbbcd.MaterialBuyBillDetailID = smbbd.ID
                            LEFT JOIN SH_MaterialApplyBuyBillDetail shmapd WITH(NOLOCK) ON smbbd.MaterialApplyBuyBillDetailID = shmapd.ID
                            LEFT JOIN SH_MaterialApplyBuyBill shmap WITH(NOLOCK) ON smbbd.MaterialApplyBuyBillID = shmap.ID
                            LEFT JOIN SH_MaterialBuyBill smbb WITH(NOLOCK) ON smbb.ID = smbbd.MaterialBuyBillID
                            LEFT JOIN SH_Material sm WITH(NOLOCK) ON smbbcd.MaterialID = sm.ID
                            LEFT JOIN CRM_PurveyCompany cpc WITH(NOLOCK) ON cpc.ID = smbbcd.PurveyID
                            LEFT JOIN CRM_PurveyCompany cpc2 WITH(NOLOCK) ON cpc2.ID = smbbd.PurveyID
                            LEFT JOIN System_ParamValue sp1 WITH(NOLOCK) ON smbbcd.MaterialCategory = sp1.ParamValue AND sp1.ParamTypeID = '3050200525'
                            LEFT JOIN System_ParamValue sp2 WITH(NOLOCK) ON sp2.ParamValueID=sm.Unit AND sp2.ParamTypeID='1060'  
                            LEFT JOIN System_ParamValue sp3 WITH(NOLOCK) ON smbbcd.TaxRate=convert(varchar(20),sp3.ParamValueID) AND sp3.ParamTypeID = '30506235'
                            LEFT JOIN System_ParamValue sp4 WITH(NOLOCK) ON smbbd.TaxRate=convert(varchar(20),sp4.ParamValueID) AND sp4.ParamTypeID = '30506235'
                            LEFT JOIN System_ParamValue sp5 WITH(NOLOCK) ON shmap.BuyClass = sp5.ParamValue AND sp5.ParamTypeID = '90100655'
                            LEFT JOIN System_ParamValue sp6 WITH(NOLOCK) ON shmap.BuyType = sp6.ParamValue AND sp6.ParamTypeID = '30502001'
                            LEFT JOIN SH_MaterialApplyBuyBillDetail abbd  with (nolock)  ON abbd.ID=smbbd.MaterialApplyBuyBillDetailID
                            LEFT JOIN (Select F1 AS AssetsCategoryID From f_splitstr(@strAssets,',')) ff ON smbbcd.MaterialCategory = ff.AssetsCategoryID AND smbbcd.DetailType = 1
                            LEFT JOIN (SELECT MaterialBuyDetailID,SUM(Amount) AS TotalInAmount FROM SH_StoreHouseBill_BuyDetail with (nolock) GROUP BY MaterialBuyDetailID) MBI ON smbbd.ID = MBI.MaterialBuyDetailID
            ";

            // The condition is appended after "Where 1=1", so it must be empty or start with AND.
            strSql += @" Where 1=1 " + condition;

            // Rows are ordered by line ID.
            strSql += @" Order By smbbcd.ID ";

            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);

            return dt;
        }
        /// <summary>
        /// 物资采购变更单
        /// </summary>
        /// <param name="BillID"></param>
        /// <returns></returns>
        public DataTable QueryByBillID(Int64 BillID)
        {
            // Page 0 with size 0 becomes rows 1 to 20. Only Tables[0], the page rows, is returned,
            // and the count table is dropped.
            return QueryByCondition(" AND a.ID= " + BillID, 0, 0).Tables[0];
        }
        /// <summary>
        /// 物资采购变更单
        /// </summary>
        /// <param name="BillNo"></param>
        /// <returns></returns>
        public DataTable QueryByBillNo(string BillNo)
        {
            // Same as QueryByBillID, but filtered on the quoted bill number.
            return QueryByCondition(" AND a.BillNo= '" + SqlText(BillNo) + "'", 0, 0).Tables[0];
        }
        /// <summary>
        /// 采购变更单信息
        /// </summary>
        /// <param name="condition"></param>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <returns></returns>
        public DataSet QueryByCondition(string condition, int pageSize, int currentPage)
        {
            string limit = "";

            if (pageSize == 0)
            {
                // A page size of zero falls back to 20 rows.
                pageSize = 20;
            }

            // currentPage is zero-based. With pageSize 20 and currentPage 2, the range is rows 41
            // to 60.
            int pageLower = pageSize * currentPage + 1;
            int pageUpper = pageSize * (currentPage + 1);

            limit = string.Format(" WHERE rowIndex BETWEEN {0} AND {1} ", pageLower, pageUpper);

            // Rows are numbered by UpdateDateTime descending, so the newest changes come first.
            // CROSS APPLY takes one detail row of the purchase bill (TOP 1 with no ORDER BY) to
            // reach the apply-buy bill and its applicant. A change whose purchase bill has no
            // lines is left out of the results entirely.
            string strSql = @"SELECT row_number()over ( order by a.UpdateDateTime desc) rowIndex,a.*,b.BillNo AS MaterialBuyBillNo,su1.UserName AS CreateUserName,su2.UserName AS MaterBuyBillUserName,su3.UserName AS CheckUserName,uAppler.UserName AS MaterialApplyerName,ssh.StoreHouseName,
                            b.MaterialReceiveUserName,b.MaterialReceiveAddress,b.MaterialReceiveUserPhone,sd2.DepartmentName AS MaterialApplyDepartmentName,
                            sd.DepartmentName,sp1.ParamValueName AS TaskCheckStatusName,smabb.ApplyBuyDate,uAppler.MobilePhone AS ApplyerPhone,smabb.BuyType,b.IsOverProof
                            FROM SH_MaterialBuyBillChange a WITH(NOLOCK)
                            LEFT JOIN SH_MaterialBuyBill b WITH(NOLOCK) ON a.MaterialBuyBillID = b.ID
                            CROSS APPLY (SELECT TOP 1 * FROM SH_MaterialBuyBillDetail smbbd WITH (nolock) WHERE b.ID = smbbd.MaterialBuyBillID) detail
                            LEFT JOIN SH_MaterialApplyBuyBill smabb with (nolock) ON detail.MaterialApplyBuyBillID = smabb.ID
                            LEFT JOIN System_Users uAppler with (nolock) ON uAppler.UserID = smabb.OperatorID 
                            LEFT JOIN System_Department sd WITH(NOLOCK) ON a.DepartmentID = sd.DepartmentID
                            LEFT JOIN System_Department sd2 WITH(NOLOCK) ON smabb.DepartmentID = sd2.DepartmentID
                            LEFT JOIN System_Users su1 WITH(NOLOCK) ON a.CreateUserID = su1.UserID
                            LEFT JOIN System_Users su2 WITH(NOLOCK) ON b.OperatorID = su2.UserID
                            LEFT JOIN System_Users su3 WITH(NOLOCK) ON a.CheckUserID = su3.UserID
                            LEFT JOIN System_ParamValue sp1 WITH(NOLOCK) ON a.TaskCheckStatus = sp1.ParamValue AND sp1.ParamTypeID = '3050202001'
                            LEFT JOIN SH_StoreHouse ssh WITH(NOLOCK) ON a.StoreHouseID = ssh.ID

            ";

            // Caller text is appended after "Where 1=1" and must start with AND.
            strSql += @" Where 1=1 " + condition;

            // The count wraps the unpaged query, so it gives the total across all pages.
            string strSql1 = " SELECT COUNT(0) FROM (" + strSql + ") tt";

            // The row range is applied in an outer query because rowIndex is an alias that its own
            // SELECT's WHERE cannot use.
            strSql = " SELECT * FROM (" + strSql + ") t " + limit;

            DataSet ds = new DataSet();
            // Both statements run in one batch. The DataSet then holds the page rows in table 0
            // and the total count in table 1.
            DataSource.QueryDataSet(strSql + strSql1, null, ds);

            return ds;
        }
        /// <summary>
        /// 物资采购变更确认
        /// </summary>
        /// <param name="BillID"></param>
        /// <param name="CheckUserID"></param>
        /// <param name="OpearteUserID"></param>
        /// <returns></returns>
        public ReturnCode CheckBuyBillChange(string BillID, string CheckUserID,string OpearteUserID)
        {
            // Only a bill with TaskCheckStatus 100 is confirmed; otherwise the batch selects 0.
            // Confirming sets status 1 and raises KeyLock. It writes every DetailType 1 row back
            // onto its purchase line, with net figures computed from the tax rate name. For
            // example, "13%" becomes 13, so iTaxRate is 1.13 and a price of 113 gives NoTaxPrice
            // 100. A missing or 0% rate gives a divisor of 1. Last, the purchase bill's BuyPrice
            // and BuyCount are re-summed over all its lines.
            string strSql = @" DECLARE @TaskCheckStatus INT
                SELECT @TaskCheckStatus=TaskCheckStatus FROM SH_MaterialBuyBillChange WHERE ID =@BillID
                IF @TaskCheckStatus <> 100
                    BEGIN
	                    SELECT 0
                    END
                ELSE
                    BEGIN
                        UPDATE SH_MaterialBuyBillChange SET TaskCheckStatus=1,UpdateDateTime=GETDATE(),UpdateUserID=@OpearteUserID,CheckDate=GETDATE(),CheckUserID=@CheckUserID,keylock=keylock+1 WHERE ID = @BillID

                        UPDATE smbb SET smbb.BuyPrice = changedetail.BuyPrice,smbb.BuyMount = changedetail.BuyMount,smbb.BuyTotalMoney=changedetail.BuyTotalMoney,smbb.PurveyID=changedetail.PurveyID,smbb.TaxRate = changedetail.TaxRate,
                            smbb.NoTaxPrice=changedetail.BuyPrice/changedetail.iTaxRate,smbb.NoTaxAmount=changedetail.BuyTotalMoney/changedetail.iTaxRate
                            FROM SH_MaterialBuyBillDetail  smbb WITH(NOLOCK)
                            LEFT JOIN (
	                            SELECT a.*,CASE WHEN REPLACE(ISNULL(sp.ParamValueName,'0%'),'%','') = 0 THEN 1 ELSE 1+CAST(REPLACE(ISNULL(sp.ParamValueName,'0%'),'%','') AS DECIMAL)/100 END AS iTaxRate FROM SH_MaterialBuyBillChangeDetail a 
	                            LEFT JOIN System_ParamValue sp WITH(NOLOCK) ON a.TaxRate=convert(varchar(20),sp.ParamValueID) AND sp.ParamTypeID = '30506235'
                            ) changedetail ON smbb.ID = changedetail.MaterialBuyBillDetailID
                            LEFT JOIN SH_MaterialBuyBillChange b WITH(NOLOCK) ON changedetail.MaterialBuyBillChangeID = b.ID 
                            WHERE b.ID=@BillID AND changedetail.DetailType=1
                
                        UPDATE SH_MaterialBuyBill SET BuyPrice = b.BuyTotalMoney,BuyCount=b.BuyMount
                            FROM SH_MaterialBuyBill a WITH(NOLOCK)
                            LEFT JOIN  (SELECT MaterialBuyBillID,SUM(BuyMount) AS BuyMount,SUM(BuyTotalMoney) AS BuyTotalMoney FROM SH_MaterialBuyBillDetail WITH(NOLOCK) GROUP BY  MaterialBuyBillID) b ON a.ID=b.MaterialBuyBillID
                            LEFT JOIN SH_MaterialBuyBillChange c WITH(NOLOCK) ON c.MaterialBuyBillID = a.ID
                            WHERE c.ID=@BillID

                        SELECT 1
                    END
                ";

            ParameterList lstParam = new ParameterList();
            // The IDs arrive as strings and are passed as BigInt parameters.
            lstParam.addParameter("@BillID", SqlDbType.BigInt, 0, BillID);
            lstParam.addParameter("@CheckUserID", SqlDbType.BigInt, 0, CheckUserID);
            lstParam.addParameter("@OpearteUserID", SqlDbType.BigInt, 0, OpearteUserID);

            // BEGIN and COMMIT TRANSACTION wrap the status change and both write-backs so they
            // commit together.
            strSql = "BEGIN TRANSACTION \r\n" + strSql + " \r\nCOMMIT TRANSACTION";

            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.Query(strSql, lstParam,dt);

            // The batch ends with SELECT 0 or SELECT 1. Any value other than "1" means the status
            // was not 100 and becomes code -100. If no row comes back, rc is returned as Query
            // gave it.
            if (dt != null && dt.Rows.Count > 0)
            {
                if (PublicFuction.CNullToStr(dt.Rows[0][0]) != "1")
                {
                    rc.Code =-100;
                    rc.Summary="单据状态已变更！";
                }
            }
            return rc;
        }
        #endregion



    }
}
