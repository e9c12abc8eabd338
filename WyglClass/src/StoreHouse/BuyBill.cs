/*
 * Reads and writes purchase bills and their detail lines in SH_MaterialBuyBill, mostly through
 * stored procedures that receive the current user's ID. Save first runs CheckInput to make sure no
 * detail line buys more than its linked apply-buy detail still allows. It then sends the bill to
 * Add or Update, and each of those writes the header before handing the detail lines to
 * BuyBillDetail.BatchSave. Check, UnCheck and Delete turn the negative procedure codes into
 * readable Summary text. The Query overloads share QueryByCondition's join, and two state methods
 * work out BillState from the arrival and storehouse bills.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using BelleRia;
using BelleRia.Base;
using BelleRia.Ado;
using WyglClass.StoreHouse.Model;

namespace WyglClass.StoreHouse
{
    /// <summary>
    /// 采购信息
    /// </summary>
    public class BuyBill : NSDAOBase
    {
        public BuyBill()
        {
            // Names the table this data-access object works on for its NSDAOBase base.
            this.TableName = "SH_MaterialBuyBill";
        }

        /// <summary>
        /// Validation always runs first, and a negative code from CheckInput returns before
        /// anything is written. An ID above zero goes to Update; zero or negative goes to Add.
        /// </summary>
        public ReturnCode Save(BuyBillEntity BuyBill)
        {
            // CheckInput gives back Code 100 when the lines are within limits, or -999 with a
            // message naming the first material that goes over.
            ReturnCode rc = CheckInput(BuyBill);
            if (rc.Code < 0)
            {
                return rc;
            }
            else
            {
                if (BuyBill.ID > 0)
                {
                    return Update(BuyBill);
                }
                else
                {
                    return Add(BuyBill);
                }
            }
        }

        /// <summary>
        /// Adds up the requested BuyMount for each MaterialApplyBuyBillDetailID. It loads those
        /// apply-buy details and works out how much is still available as Mount minus
        /// CountInBuyBill, then compares the two. A null or empty DetailList skips every check and
        /// returns Code 100.
        /// </summary>
        private ReturnCode CheckInput(BuyBillEntity BuyBill)
        {
            ReturnCode rc = new ReturnCode();
            rc.Code = 100;
            if (BuyBill.DetailList != null && BuyBill.DetailList.Count > 0)
            {
                Dictionary<long, decimal> BuyMountDict = new Dictionary<long, decimal>();
                
                Dictionary<long, decimal> applyMountDict = new Dictionary<long, decimal>();
                
                // Builds a comma-joined ID list for the IN clause. Lines pointing at apply details
                // 5, 5 and 7 give "5,5,7", and the repeated ID does no harm inside IN.
                string ApplyDetailIDStr = "";
                for (int b = 0; b < BuyBill.DetailList.Count; b++)
                {
                    BuyBillDetailEntity item = BuyBill.DetailList[b];
                    ApplyDetailIDStr += item.MaterialApplyBuyBillDetailID;
                    if (b < BuyBill.DetailList.Count - 1)
                        ApplyDetailIDStr += ",";
                    // Several lines can point at the same apply detail, so their amounts are added
                    // together. Two lines for detail 5 with 3 and 2 are checked as one request of
                    // 5.
                    if (BuyMountDict.ContainsKey(item.MaterialApplyBuyBillDetailID))
                    {
                        BuyMountDict[item.MaterialApplyBuyBillDetailID] = BuyMountDict[item.MaterialApplyBuyBillDetailID] + item.BuyMount;
                    }
                    else
                    {
                        BuyMountDict.Add(item.MaterialApplyBuyBillDetailID, item.BuyMount);
                    }
                }
                ApplyBuyBill applyBuyBillDal = new ApplyBuyBill();
                DataTable dt = applyBuyBillDal.QueryDetail(" and a.ID in(" + ApplyDetailIDStr + ")");
                // When editing a saved bill, CountInBuyBill already includes this bill's own
                // stored lines. Those are taken back out so that re-saving the same amounts is not
                // counted twice.
                if (BuyBill.ID > 0)
                {
                    // Loads this bill's detail lines as stored right now, before the new ones
                    // replace them.
                    List<BuyBillDetailEntity> detailList = (new BuyBillDetail()).QueryByBuyBillID(BuyBill.ID);
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        long ApplyDetailID = PublicFuction.CNullToInt64(dt.Rows[i]["ID"]);
                        // Only the first row for each apply-detail ID is used; later rows with the
                        // same ID are ignored.
                        if (!applyMountDict.ContainsKey(ApplyDetailID))
                        {
                            decimal CountInSheBill = PublicFuction.CNullToDec(dt.Rows[i]["CountInBuyBill"]);
                            decimal CountInSheBillInMyBill = 0;
                            List<BuyBillDetailEntity> FindList = detailList.FindAll(delegate(BuyBillDetailEntity s)
                            {
                                if (s.MaterialApplyBuyBillDetailID == ApplyDetailID)
                                {
                                    return true;
                                }
                                else
                                {
                                    return false;
                                }
                            });
                            if (FindList != null && FindList.Count > 0)
                            {
                                CountInSheBillInMyBill = 0;
                                foreach (BuyBillDetailEntity item in FindList)
                                {
                                    CountInSheBillInMyBill += item.BuyMount;
                                }
                                // Example: Mount 10 and CountInBuyBill 8, of which this bill holds
                                // 3, leaves CountInSheBill at 5 and 5 still available. A new
                                // request of 5 for that detail therefore passes.
                                CountInSheBill = CountInSheBill - CountInSheBillInMyBill;
                            }
                            decimal mount = PublicFuction.CNullToDec(dt.Rows[i]["Mount"]);
                            // Stores what can still be bought: the applied amount minus what other
                            // purchase bills already hold.
                            applyMountDict.Add(ApplyDetailID, mount - CountInSheBill);
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // For a new bill nothing of its own has been counted yet, so available is
                        // simply Mount minus CountInBuyBill.
                        long ApplyDetailID = PublicFuction.CNullToInt64(dt.Rows[i]["ID"]);
                        decimal mount = PublicFuction.CNullToDec(dt.Rows[i]["Mount"]);
                        decimal CountInSheBill = PublicFuction.CNullToDec(dt.Rows[i]["CountInBuyBill"]);
                        if (!applyMountDict.ContainsKey(ApplyDetailID))
                        {
                            applyMountDict.Add(ApplyDetailID, mount - CountInSheBill);
                        }
                    }
                }
                foreach (KeyValuePair<long, decimal> kvp in BuyMountDict)
                {
                    // Requested IDs that the query did not return have no entry here, so they are
                    // not compared.
                    if (applyMountDict.ContainsKey(kvp.Key))
                    {
                        if (applyMountDict[kvp.Key] < kvp.Value)
                        {
                            // Runs the query again for just the one apply detail, to get its
                            // material name and first Mount for the message. The "0.####" format
                            // shows up to four decimals with trailing zeros dropped.
                            DataTable tableTemp = applyBuyBillDal.QueryDetail(" and a.ID=" + kvp.Key);
                            if (tableTemp != null)
                            {
                                // A negative code makes Save return before any write.
                                rc.Code = -999;
                                rc.Summary = "不能保存采购明细,原因:物资[" + tableTemp.Rows[0]["MaterialName"] +
                                    "]本次采购数量大于可采购数量。初始申购数量为" + PublicFuction.CNullToDec(tableTemp.Rows[0]["Mount"]).ToString("0.####") +
                                    ",当前可采购数量为" + applyMountDict[kvp.Key].ToString("0.####");
                                return rc;
                            }

                        }
                    }
                }
            }
            return rc; 
        }

        /// <summary>
        /// Sends the approval fields and the current user to SH_MaterialBuyBill_Check. rc is
        /// replaced by the procedure result, so Code 100 is only a starting value. Codes -1 to -3
        /// get a Summary written here, and any other negative code keeps whatever Summary the
        /// result already has.
        /// </summary>
        public ReturnCode Check(long BuyBillID, long ApproverID, DateTime ApproveDate, int ApproveResult, string ApproveRemark)
        {
            ReturnCode rc = new ReturnCode();
            rc.Code = 100;
            ParameterList param = new ParameterList();
            param.addParameter("@ID", SqlDbType.BigInt, 0, BuyBillID);
            param.addParameter("@ApproverID", SqlDbType.BigInt, 0, ApproverID);
            param.addParameter("@ApproveDate", SqlDbType.DateTime, 0, ApproveDate.ToSqlDateTime());
            param.addParameter("@ApproveResult", SqlDbType.Int, 0, ApproveResult);
            param.addParameter("@ApproveRemark", SqlDbType.VarChar, 250, ApproveRemark);
            param.addParameter("@OpUserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            rc = DataSource.RunProc("SH_MaterialBuyBill_Check", param);
            if (rc.Code < 0)
            {
                switch (rc.Code)
                {
                    case -1:
                        rc.Summary =  "采购单不存在或已删除";
                        break;
                    case -2:
                        rc.Summary =  "该采购单已做过审核";
                        break;
                    case -3:
                        // For -3, the procedure's Message is added to the text.
                        rc.Summary =  "审核失败，原因：" + rc.Message;
                        break;
                }
            }
            return rc;
        }

        /// <summary>
        /// Reverses approval through SH_MaterialBuyBill_UnCheck. -2 means the bill was never
        /// approved, and -3 means later business has already been done against it.
        /// </summary>
        public ReturnCode UnCheck(long BuyBillID)
        {
            ReturnCode rc = new ReturnCode();
            rc.Code = 100;
            ParameterList param = new ParameterList();
            param.addParameter("@ID", SqlDbType.BigInt, 0, BuyBillID);
            param.addParameter("@OpUserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            rc = DataSource.RunProc("SH_MaterialBuyBill_UnCheck", param);
            if (rc.Code < 0)
            {
                switch (rc.Code)
                {
                    case -1:
                        rc.Summary =  "采购单不存在或已删除";
                        break;
                    case -2:
                        rc.Summary =  "该采购单未审核，不能进行反审核";
                        break;
                    case -3:
                        rc.Summary = "不能对该采购单进行反审核，原因：该采购单已做过其他后续业务。";
                        break;
                    case -4:
                        rc.Summary = "反审核失败，原因：" + rc.Message;
                        break;
                }
            }
            return rc; 
        }

        /// <summary>
        /// Deletes through SH_MaterialBuyBill_Delete. An approved bill gives -2 and a bill with
        /// later business gives -3. Codes -4 to -6 are failures inside the procedure, reported as
        /// deleting details, deleting the bill, and updating quantities.
        /// </summary>
        public ReturnCode Delete(long BuyBillID)
        {
            ReturnCode rc = new ReturnCode();
            rc.Code = 100;
            ParameterList param = new ParameterList();
            param.addParameter("@ID", SqlDbType.BigInt, 0, BuyBillID);
            param.addParameter("@OpUserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            rc = DataSource.RunProc("SH_MaterialBuyBill_Delete", param);
            if (rc.Code < 0)
            {
                switch (rc.Code)
                {
                    case -1:
                        rc.Summary =  "采购单不存在或已删除";
                        break;
                    case -2:
                        rc.Summary =  "该采购单已经审核，不能删除";
                        break;
                    case -3:
                        rc.Summary = "不能对该采购单进行删除，原因：该采购单已做过其他后续业务。";
                        break;
                    case -4:
                        rc.Summary = "删除采购明细时失败，原因：" + rc.Message;
                        break;
                    case -5:
                        rc.Summary = "删除采购单时失败，原因：" + rc.Message;
                        break;
                    case -6:
                        rc.Summary = "删除失败，原因：更新采购数量时出错," + rc.Message;
                        break;
                }
            }
            return rc;
        }

        /// <summary>
        /// Looks up one bill by ID with a parameterised condition and gives back the first row, or
        /// null when nothing matches.
        /// </summary>
        public BuyBillEntity Query(long ID)
        {
            ParameterList param = new ParameterList();
            param.addParameter("@ID", SqlDbType.BigInt, 0, ID);
            NSList<BuyBillEntity> list = this.QueryByCondition(" and a.ID=@ID", param);
            if (list != null && list.Count > 0)
            {
                return list[0];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Looks up by bill number. If several bills share a number, only the first row returned is
        /// used.
        /// </summary>
        public BuyBillEntity Query(string BillNo)
        {
            ParameterList param = new ParameterList();
            param.addParameter("@BillNo", SqlDbType.VarChar, 100, BillNo);
            NSList<BuyBillEntity> list = this.QueryByCondition(" and a.BillNo=@BillNo", param);
            if (list != null && list.Count > 0)
            {
                return list[0];
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// Runs a paged search with SH_MaterialBuyBill_Search. The procedure must return the page
        /// rows in the first table and the total count in the first cell of the second table; that
        /// count goes into RecodeCount.
        /// </summary>
        public NSList<BuyBillEntity> Query(int pageSize, int currentPage, string BillNo, DateTime BuyDateBegin, DateTime BuyDateEnd, int ApproveResult, int IsCheck, long DepartmentID, long OperatorID, long PurveyID, int BillState, decimal MinBuyPrice, decimal MaxBuyPrice, long  StoreHouseID)
        {
            // A pageSize of 0 falls back to 20 rows.
            if (pageSize == 0)
            {
                pageSize = 20;
            }
            // currentPage counts from zero, and the index range is 1-based and includes both ends.
            // With pageSize 20 and currentPage 2, the range is 41 to 60.
            int beginIndex = pageSize * currentPage + 1;
            int endIndex = pageSize * (currentPage + 1);
            ParameterList param = new ParameterList();
            param.addParameter("@BillNo", SqlDbType.VarChar, 100, BillNo);
            param.addParameter("@DepartmentID", SqlDbType.BigInt, 0, DepartmentID);
            param.addParameter("@OperatorID", SqlDbType.BigInt, 0, OperatorID);
            // Dates are sent as strings of up to 20 characters instead of as DateTime values.
            param.addParameter("@BuyDateBegin", SqlDbType.VarChar, 20, BuyDateBegin.ToSqlDateString());
            param.addParameter("@BuyDateEnd", SqlDbType.VarChar, 20, BuyDateEnd.ToSqlDateString());
            param.addParameter("@ApproveResult", SqlDbType.Int, 0, ApproveResult);
            param.addParameter("@IsCheck", SqlDbType.Int, 0, IsCheck);
            param.addParameter("@PurveyID", SqlDbType.BigInt, 0, PurveyID);
            param.addParameter("@BillState", SqlDbType.Int, 0, BillState);
            param.addParameter("@MinBuyPrice", SqlDbType.Money, 0, MinBuyPrice);
            param.addParameter("@MaxBuyPrice", SqlDbType.Money, 0, MaxBuyPrice);
            param.addParameter("@StoreHouseID", SqlDbType.BigInt, 0, StoreHouseID);
            
            param.addParameter("@BeginIndex", SqlDbType.Int, 0, beginIndex);
            param.addParameter("@EndIndex", SqlDbType.Int, 0, endIndex);
            // Ordering and the @For switch are always sent as 0.
            param.addParameter("@OrderBy", SqlDbType.Int, 0, 0);
            param.addParameter("@For", SqlDbType.Int, 0, 0);
            param.addParameter("@OpUserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataSet dataset = new DataSet();
            ReturnCode rc = DataSource.RunProc("SH_MaterialBuyBill_Search", param, dataset);
            DataTable dataList = dataset.Tables[0];
            NSList<BuyBillEntity> list = new NSList<BuyBillEntity>(dataList);
            list.RecodeCount = PublicFuction.CNullToInt(dataset.Tables[1].Rows[0][0]);
            return list;
        }

        /// <summary>
        /// 采购单状态变更为 已发货
        /// </summary>
        /// <param name="buyBillID"></param>
        /// <returns></returns>
        public ReturnCode ChangeStateArrival(long buyBillID)
        {
            // Sets BillState to 2 ("in delivery") if any arrival detail points at this purchase
            // bill, otherwise back to 1 ("submitted"). The check and the update run as one batch.
            string sql = @"
DECLARE @State INT = 1
IF EXISTS (	SELECT 1 FROM SH_MaterialArrivalBillDetail WHERE MaterialBuyBillID = @BuyBillID )
	SET @State = 2	 --发货中
ELSE
	SET @State = 1	 --已提交

UPDATE SH_MaterialBuyBill SET BillState = @State WHERE ID = @BuyBillID";

            var p = new ParameterList();
            p.addParameter("@BuyBillID", SqlDbType.BigInt, 0, buyBillID);
            // The ReturnCode from Execute is passed back unchanged.
            var code = DataSource.Execute(sql, p);

            return code;
        }

        /// <summary>
        /// 采购单状态改为 验收(目前有入库单，才有验收)
        /// </summary>
        /// <param name="billID"></param>
        /// <returns></returns>
        public ReturnCode ChangeCheckState(long billID)
        {
            // billID is a storehouse bill ID, not a purchase bill ID. The batch finds the purchase
            // bill through its arrival bill, then sets state 4 ("accepted") when at least one
            // linked storehouse bill is checked and none is unchecked, otherwise 3. Example: one
            // checked and one unchecked storehouse bill gives 3; both checked gives 4; none
            // checked keeps 3. If no join row matches, @BuyBillID stays 0 and the UPDATE targets
            // ID 0.
            string sql = @"
DECLARE @State INT = 3  --验收中

DECLARE @BuyBillID BIGINT = 0
SELECT @BuyBillID = a.ID FROM SH_MaterialBuyBill a
	   JOIN	SH_MaterialArrivalBill b ON a.ID = b.MaterialBuyBillID
	   JOIN SH_StoreHouseBill c ON b.ID = c.ArrivalBillID AND c.ID = @BillID

--存在验收记录
IF EXISTS 
(
	SELECT 1 FROM SH_MaterialArrivalBill a 
	JOIN SH_StoreHouseBill b ON a.ID = b.ArrivalBillID AND b.IsCheck = 1
	WHERE a.MaterialBuyBillID = @BuyBillID
)
BEGIN	  	
	IF NOT EXISTS --全部验收
	(   
		SELECT 1 FROM SH_MaterialArrivalBill a 
		JOIN SH_StoreHouseBill b ON a.ID = b.ArrivalBillID  AND b.IsCheck = 0 
		WHERE a.MaterialBuyBillID = @BuyBillID 
	)
		SET @State = 4	  --已验收
	ELSE
		SET @State = 3    --验收中
END

IF(@State <> 0)
BEGIN
    UPDATE SH_MaterialBuyBill SET BillState = @State WHERE ID = @BuyBillID
END";

            var p = new ParameterList();
            // Only @BillID is supplied; @BuyBillID and @State are declared inside the batch.
            p.addParameter("@BillID", SqlDbType.BigInt, 0, billID);
            var code = DataSource.Execute(sql, p);

            return code;
        }


        /// <summary>
        /// 根据条件查询返回列表
        /// </summary>
        /// <param name="Condition">查询条件</param>
        /// <param name="param">参数</param>
        /// <returns></returns>
        public NSList<BuyBillEntity> QueryByCondition(string Condition, ParameterList param)
        {
            // Left joins keep bills whose department or users are missing, with the joined names
            // then null. The nolock hints read without waiting for locks, and "where 1=1" lets
            // every condition start with " and ".
            string strSql = @" select a.*,d.DepartmentName,uOperator.UserName as OperatorName,
                 uApprover.UserName as ApproverName 
                 from SH_MaterialBuyBill a  with (nolock) 
                 left join System_Department d   with (nolock) on a.DepartmentID = d.DepartmentID
                 left join System_Users uOperator   with (nolock) on uOperator.UserID = a.OperatorID
                 left join System_Users uApprover   with (nolock) on uApprover.UserID = a.ApproverID where 1=1 ";
            if (!string.IsNullOrEmpty(Condition))
            {
                // Condition is pasted into the SQL as given. Callers in this class pass fixed text
                // and put their values in @ parameters.
                strSql = strSql + Condition;
            }
            DataTable dataList = new DataTable();
            DataSource.Query(strSql, param, dataList);
            // Builds the entity list from whatever columns the query returned.
            return new NSList<BuyBillEntity>(dataList);
        }

        /// <summary>
        /// Inserts the header with SH_MaterialBuyBill_Add, reads the new ID from the first result
        /// row, and puts that ID on every detail line. BatchSave's result then becomes the return
        /// value. If the procedure succeeds but returns no row, no details are saved and the
        /// procedure's code is returned.
        /// </summary>
        private ReturnCode Add(BuyBillEntity entity)
        {
            ReturnCode rc = new ReturnCode();
            rc.Code = 100;
            // When bill numbers are not editable, any number the caller gave is replaced by a
            // generated code with "&" characters removed.
            if (!StoreHouseBill.IsStoreHouseBillNoEditable())
            {
                entity.BillNo = PublicFuction.GetRoleCode((Hashtable)null, "30502050").Replace("&","");
            }
            // Totals are only worked out when BuyPrice is 0. Lines with money 100 and 250 and
            // amounts 2 and 5 give BuyPrice 350, and BuyCount goes up by 7 from whatever it held
            // before.
            if (entity.BuyPrice == 0 && entity.DetailList != null && entity.DetailList.Count > 0)
            {
                foreach (BuyBillDetailEntity item in entity.DetailList)
                {
                    entity.BuyPrice += item.BuyTotalMoney;
                    entity.BuyCount += item.BuyMount;
                }
            }
            ParameterList param = new ParameterList();
            param.addParameter("@BillNo", SqlDbType.VarChar, 100, entity.BillNo);
            param.addParameter("@DepartmentID", SqlDbType.BigInt, 0, entity.DepartmentID);
            param.addParameter("@OperatorID", SqlDbType.BigInt, 0, entity.OperatorID);
            param.addParameter("@BuyDate", SqlDbType.VarChar, 20, entity.BuyDate.ToSqlDateString());
            param.addParameter("@ContractNumber", SqlDbType.VarChar, 100, entity.ContractNumber);
            param.addParameter("@ContractFileID", SqlDbType.BigInt, 0, entity.ContractFileID);
            param.addParameter("@BuyPrice", SqlDbType.Decimal, 0, entity.BuyPrice);
            param.addParameter("@BuyCount", SqlDbType.Decimal, 0, entity.BuyCount);
            param.addParameter("@PurveyID", SqlDbType.BigInt, 0, entity.PurveyID);
            param.addParameter("@PurveyName", SqlDbType.VarChar, 100, entity.PurveyName);
            param.addParameter("@PurveyUserName", SqlDbType.VarChar, 100, entity.PurveyUserName);
            param.addParameter("@PurveyPhone", SqlDbType.VarChar, 100, entity.PurveyPhone);
            param.addParameter("@PurveyFax", SqlDbType.VarChar, 100, entity.PurveyFax);
            param.addParameter("@PurveyAddress", SqlDbType.NVarChar, 500, entity.PurveyAddress);
            // New bills always start in the submitted state, whatever the entity carries.
            param.addParameter("@BillState", SqlDbType.Int, 0, Common.Enums.EBillState.已提交);
            // The Remark size is its current length, or 0 when it is null.
            param.addParameter("@Remark", SqlDbType.NVarChar, entity.Remark == null ? 0 : entity.Remark.Length, entity.Remark);
            param.addParameter("@CreateUserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            param.addParameter("@PurveyTerm", SqlDbType.Int, 0, entity.PurveyTerm);
            param.addParameter("@StoreHouseID", SqlDbType.BigInt, 0, entity.StoreHouseID);
            param.addParameter("@StoreHouseName", SqlDbType.VarChar, 500, entity.StoreHouseName);
            DataTable dataList = new DataTable();
            rc = DataSource.RunProc("SH_MaterialBuyBill_Add", param, dataList);
            if (rc.Code > 0)
            {
                if (dataList.Rows.Count > 0)
                {
                    // The new ID is written back to the entity, so callers can read it after Save.
                    entity.ID = PublicFuction.CNullToInt64(dataList.Rows[0]["ID"]);
                    foreach (BuyBillDetailEntity item in entity.DetailList)
                    {
                        item.MaterialBuyBillID = entity.ID;
                    }
                    BuyBillDetail detailDal = new BuyBillDetail();
                    rc = detailDal.BatchSave(entity.ID, entity.DetailList);
                }
            }
            else
            {
                // -1 reports a failure to generate the bill number and -2 reports an insert
                // failure with the procedure's message. Other negative codes keep the procedure's
                // Summary.
                switch (rc.Code)
                {
                    case -1:
                        rc.Summary = "生成采购单号出错，请重试";
                        break;
                    case -2:
                        rc.Summary = "创建采购单失败，原因：" + rc.Message;
                        break;
                }
            }
            return rc;
        }

        /// <summary>
        /// Updates the header with SH_MaterialBuyBill_Update, using the same totals rule as Add.
        /// BillState is not sent, so the stored state is left as it is.
        /// </summary>
        private ReturnCode Update(BuyBillEntity entity)
        {
            ReturnCode rc = new ReturnCode();
            rc.Code = 100;
            if (entity.BuyPrice == 0 && entity.DetailList != null && entity.DetailList.Count > 0)
            {
                foreach (BuyBillDetailEntity item in entity.DetailList)
                {
                    entity.BuyPrice += item.BuyTotalMoney;
                    entity.BuyCount += item.BuyMount;
                }
            }
            ParameterList param = new ParameterList();
            param.addParameter("@ID", SqlDbType.BigInt, 0, entity.ID);
            param.addParameter("@BillNo", SqlDbType.VarChar, 100, entity.BillNo);
            param.addParameter("@DepartmentID", SqlDbType.BigInt, 0, entity.DepartmentID);
            param.addParameter("@OperatorID", SqlDbType.BigInt, 0, entity.OperatorID);
            param.addParameter("@BuyDate", SqlDbType.VarChar, 20, entity.BuyDate.ToSqlDateString());
            param.addParameter("@ContractNumber", SqlDbType.VarChar, 100, entity.ContractNumber);
            param.addParameter("@ContractFileID", SqlDbType.BigInt, 0, entity.ContractFileID);
            param.addParameter("@BuyPrice", SqlDbType.Decimal, 0, entity.BuyPrice);
            param.addParameter("@BuyCount", SqlDbType.Decimal, 0, entity.BuyCount);
            param.addParameter("@PurveyID", SqlDbType.BigInt, 0, entity.PurveyID);
            param.addParameter("@PurveyName", SqlDbType.VarChar, 100, entity.PurveyName);
            param.addParameter("@PurveyUserName", SqlDbType.VarChar, 100, entity.PurveyUserName);
            param.addParameter("@PurveyPhone", SqlDbType.VarChar, 100, entity.PurveyPhone);
            param.addParameter("@PurveyFax", SqlDbType.VarChar, 100, entity.PurveyFax);
            param.addParameter("@PurveyAddress", SqlDbType.NVarChar, 500, entity.PurveyAddress);
            param.addParameter("@Remark", SqlDbType.NVarChar, entity.Remark == null ? 0 : entity.Remark.Length, entity.Remark);
            param.addParameter("@UpdateUserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            param.addParameter("@PurveyTerm", SqlDbType.Int, 0, entity.PurveyTerm);
            param.addParameter("@StoreHouseID", SqlDbType.BigInt, 0, entity.StoreHouseID);
            param.addParameter("@StoreHouseName", SqlDbType.VarChar, 500, entity.StoreHouseName);
            rc = DataSource.RunProc("SH_MaterialBuyBill_Update", param);
            if (rc.Code > 0)
            {
                // Reloads the bill after the update. Detail lines are only replaced while it is
                // not approved (IsCheck 0); otherwise the header result is returned and the detail
                // list is left alone.
                BuyBillEntity BuyBill = this.Query<BuyBillEntity>(entity.ID);
                if (BuyBill != null && BuyBill.IsCheck == 0)
                {
                    BuyBillDetail detailDal = new BuyBillDetail();
                    rc = detailDal.BatchSave(entity.ID, entity.DetailList);
                }
            }
            else
            {
                // The codes cover a missing bill, an approved bill, a bill-number conflict and a
                // general failure with the procedure's message.
                switch (rc.Code)
                {
                    case -1:
                        rc.Summary = "采购单不存在或已删除。";
                        break;
                    case -2:
                        rc.Summary = "采购单已审核，不能修改。";
                        break;
                    case -3:
                        rc.Summary = "修改采购单失败，原因：单据号有冲突。";
                        break;
                    case -4:
                        rc.Summary = "修改采购单失败，原因：" + rc.Message;
                        break;
                }
            }
            return rc;
        }
    }
}
