/*
 * Saves, deletes and looks up material arrival bills, each recorded against a purchase bill. Save
 * first checks that the quantities arriving on each purchase-bill detail line do not exceed what
 * is still outstanding, then inserts or updates through stored procedures. After the header row is
 * written it saves the detail lines with ArrivalBillDetail.BatchSave, and only if that returns 100
 * does it refresh the purchase bill's arrival state with BuyBill.ChangeStateArrival. Failures come
 * back as a ReturnCode whose negative code is turned into a user-facing message. Reads use either
 * a paged search procedure or a joined select with an appended filter.
 */
using System;
using System.Data;
using BelleRia;
using BelleRia.Base;

using System.Collections.Generic;
using WyglClass.StoreHouse.Model;
using BelleRia.Ado;

namespace WyglClass.StoreHouse {
    public class ArrivalBill : NSDAOBase {
        public ArrivalBill() {
            base.TableName = "SH_MaterialArrivalBill";
        }

        /// <summary>
        /// A bill with ID greater than zero is treated as already stored and updated; otherwise it
        /// is inserted. A negative code from validation stops the save before any database write.
        /// </summary>
        public ReturnCode Save(ArrivalBillEntity entity) {
            ReturnCode retv = CheckInput(entity);
            if (retv.Code < 0)
                return retv;
            if (entity.ID > 0)
                return Update(entity);
            else
                return Add(entity);
        }

        /// <summary>
        /// Returns code 100 when the bill passes, or -999 with a message naming the first material
        /// whose requested quantity is more than what is still outstanding on its purchase-bill
        /// line. A null or empty detail list passes without any check.
        /// </summary>
        private ReturnCode CheckInput(ArrivalBillEntity arrivalBill) {
            ReturnCode returnCode = new ReturnCode();
            returnCode.Code = 100;

            //以下检查是否有多次录入的情况
            if (arrivalBill.DetailList != null && arrivalBill.DetailList.Count > 0) {
                // Requested arrival quantity summed per purchase-bill detail ID, so two lines on
                // the same purchase detail are checked as one total: lines of 3 and 4 on detail 7
                // give 7 → 7.
                Dictionary<long, decimal> dic = new Dictionary<long, decimal>();
                // Quantity still outstanding per purchase-bill detail ID, built from the stored
                // purchase-bill lines below.
                Dictionary<long, decimal> dic1 = new Dictionary<long, decimal>();
                string ids = "";
                for (int i = 0; i < arrivalBill.DetailList.Count; i++) {
                    ArrivalBillDetailEntity entity = arrivalBill.DetailList[i];
                    ids += entity.MaterialBuyBillDetailID;
                    if (i < arrivalBill.DetailList.Count - 1) {
                        ids += ",";
                    }

                    if (!dic.ContainsKey(entity.MaterialBuyBillDetailID)) {
                        dic.Add(entity.MaterialBuyBillDetailID, entity.MaterialArrivalCount);
                    }
                    else {
                        dic[entity.MaterialBuyBillDetailID] += entity.MaterialArrivalCount;
                    }
                }

                BuyBillDetail buyBillDetail = new BuyBillDetail();
                // All detail lines of the purchase bill this arrival bill belongs to; the
                // outstanding amounts are computed from these.
                List<BuyBillDetailEntity> allBuyBillDetails = buyBillDetail.QueryByBuyBillID(arrivalBill.MaterialBuyBillID);

                // When editing, the quantities this bill already saved are part of
                // CountInArrivalBill, so they are subtracted out; otherwise re-saving an unchanged
                // bill would count its own lines twice.
                if (arrivalBill.ID > 0) {//更新到货单的情况

                    List<ArrivalBillDetailEntity> allArrivalBillDetails = new ArrivalBillDetail().QueryByArrivalBillID(arrivalBill.ID);

                    for (int i = 0; i < allBuyBillDetails.Count; i++) {
                        long buyDetailID = PublicFuction.CNullToInt64(allBuyBillDetails[i].ID);
                        if (!dic1.ContainsKey(buyDetailID)) {
                            decimal countInArrivalBill = allBuyBillDetails[i].CountInArrivalBill;
                            // Example: BuyMount 10, CountInArrivalBill 6, of which 4 were saved on
                            // this bill. The arrived count becomes 6 - 4 = 2, so 10 - 2 = 8 is
                            // outstanding and a request of 8 passes while 9 fails.
                            List<ArrivalBillDetailEntity> arrivalBillDetails = allArrivalBillDetails.FindAll(e => e.MaterialBuyBillDetailID == buyDetailID);
                            if (arrivalBillDetails != null && arrivalBillDetails.Count > 0) {
                                decimal materialArrivalCount = new decimal(0);
                                foreach (ArrivalBillDetailEntity entity in arrivalBillDetails) {
                                    materialArrivalCount += entity.MaterialArrivalCount;
                                }
                                countInArrivalBill -= materialArrivalCount;
                            }

                            // BuyMount is kept as decimal here, as in the new-bill branch, so a
                            // fractional ordered quantity is preserved when the outstanding
                            // amount is computed.
                            decimal buyMount = allBuyBillDetails[i].BuyMount;
                            dic1.Add(buyDetailID, buyMount - countInArrivalBill);
                        }
                    }
                }
                else {
                    // For a new bill, outstanding is simply ordered minus already arrived:
                    // BuyMount 10 with CountInArrivalBill 6 leaves 4.
                    for (int i = 0; i < allBuyBillDetails.Count; i++) {
                        long buyDetailID = PublicFuction.CNullToInt64(allBuyBillDetails[i].ID);
                        decimal buyMount = allBuyBillDetails[i].BuyMount;
                        decimal countInArrivalBill = allBuyBillDetails[i].CountInArrivalBill;
                        if (!dic1.ContainsKey(buyDetailID)) {
                            dic1.Add(buyDetailID, buyMount - countInArrivalBill);
                        }
                    }
                }

                // Requested lines whose detail ID is not on the purchase bill are not checked
                // here. An over-quantity line also passes if QueryByID returns null for it.
                foreach (KeyValuePair<long, decimal> kvp in dic) {
                    //检查到货数是否大于未到货数，如果大于表示已经有人先录入了
                    if (dic1.ContainsKey(kvp.Key)) {
                        if (dic1[kvp.Key] < kvp.Value) {
                            BuyBillDetailEntity buyDetail = buyBillDetail.QueryByID(kvp.Key);
                            if (buyDetail != null) {
                                returnCode.Code = -999;
                                // Quantities are formatted with up to four decimal places and no
                                // trailing zeros, so 12.5000 shows as 12.5.
                                returnCode.Summary = "不能保存到货明细,原因:物资[" + buyDetail.Material.MaterialName + "]本次到货数量大于剩余未到货数量。初始采购数量为" + buyDetail.BuyMount.ToString("0.####") + ",剩余未到货数量为" + dic1[kvp.Key].ToString("0.####");
                                return returnCode;
                            }
                        }
                    }
                }

            }

            // Code is still 100 here, which Save takes as passing.
            return returnCode;
        }

        /// <summary>
        /// Inserts the header through a stored procedure, which returns the new ID in its result
        /// table, then saves the detail lines and updates the purchase bill's state.
        /// </summary>
        private ReturnCode Add(ArrivalBillEntity entity) {

            ReturnCode returnCode = new ReturnCode();
            returnCode.Code = 100;
            // When bill numbers are not user-editable, a number is generated and any '&'
            // characters are removed from it. When they are editable, an empty number is rejected
            // with code -9 before the database is touched.
            if (!StoreHouseBill.IsStoreHouseBillNoEditable()) {
                entity.BillNo = PublicFuction.GetRoleCode(null, "30502055").Replace("&", "");
            }
            else {
                if (string.IsNullOrEmpty(entity.BillNo)) {
                    returnCode.Code = -9;
                    returnCode.Summary = "单据号不能为空!";
                    return returnCode;
                }
            }

            ParameterList param = new ParameterList();
            param.addParameter("@BillNo", SqlDbType.VarChar, 100, entity.BillNo);
            param.addParameter("@MaterialBuyBillID", SqlDbType.BigInt, 0, entity.MaterialBuyBillID);
            param.addParameter("@StoreHouseID", SqlDbType.BigInt, 0, entity.StoreHouseID);
            param.addParameter("@MaterialArrivalDate", SqlDbType.VarChar, 20, entity.MaterialArrivalDate.ToSqlDateTimeString());
            param.addParameter("@ReceiveUserID", SqlDbType.VarChar, 100, entity.ReceiveUserID);
            param.addParameter("@CheckState", SqlDbType.BigInt, 0, entity.CheckState);
            // The NVarChar size is taken from the remark's length, with 0 used for a null remark.
            param.addParameter("@Remark", SqlDbType.NVarChar, entity.Remark == null ? 0 : entity.Remark.Length, entity.Remark);
            // The creator is always the current session user, not a value taken from the entity.
            param.addParameter("@CreateUserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataTable dt = new DataTable();

            returnCode = DataSource.RunProc("SH_MaterialArrivalBill_Add", param, dt);
            if (returnCode.Code > 0) {
                // If the procedure reports success but returns no rows, its code is returned as is
                // and no detail lines are saved.
                if (dt.Rows.Count > 0) {
                    entity.ID = PublicFuction.CNullToInt64(dt.Rows[0]["ID"]);
                    // Each detail is linked to the newly issued ID before the batch save, since
                    // the entity had no ID until now.
                    foreach (ArrivalBillDetailEntity item in entity.DetailList) {
                        item.MaterialArrivalBillID = entity.ID;
                    }

                    returnCode = new ArrivalBillDetail().BatchSave(entity.ID, entity.MaterialBuyBillID, entity.DetailList);
                    // The purchase bill's arrival state is only refreshed when the detail save
                    // returns exactly 100; any other code is returned as is.
                    if (returnCode.Code == 100)
                        returnCode = new BuyBill().ChangeStateArrival(entity.MaterialBuyBillID);
                }
            }
            else {
                // Only the listed negative codes get a message here; any other failure code keeps
                // whatever summary the procedure set.
                switch (returnCode.Code) {
                    case -1:
                        returnCode.Summary = "生成到货单号出错，请重试";
                        break;
                    case -2:
                        returnCode.Summary = "创建到货单失败，原因:对应的采购单不存在";
                        break;
                    case -3:
                        returnCode.Summary = "创建到货单失败，原因:对应的仓库不存在";
                        break;
                    case -4:
                        // For -4 the procedure's own summary is kept and prefixed, so the
                        // database's reason stays visible.
                        returnCode.Summary = "创建到货单失败，原因:" + returnCode.Summary;
                        break;
                    case -5:
                        returnCode.Summary = "创建到货单失败，原因:不能对未审核的采购单创建到货信息";
                        break;
                }
            }

            return returnCode;
        }

        /// <summary>
        /// Unlike Add, the bill number is sent as the entity holds it, with no generation or empty
        /// check. On success the details and the purchase-bill state are saved in the same order as
        /// in Add.
        /// </summary>
        private ReturnCode Update(ArrivalBillEntity entity) {

            ReturnCode returnCode = new ReturnCode();
            returnCode.Code = 100;
            ParameterList param = new ParameterList();
            param.addParameter("@ID", SqlDbType.BigInt, 0, entity.ID);
            param.addParameter("@BillNo", SqlDbType.VarChar, 100, entity.BillNo);
            param.addParameter("@MaterialBuyBillID", SqlDbType.BigInt, 0, entity.MaterialBuyBillID);
            param.addParameter("@StoreHouseID", SqlDbType.BigInt, 0, entity.StoreHouseID);
            param.addParameter("@MaterialArrivalDate", SqlDbType.VarChar, 20, entity.MaterialArrivalDate.ToSqlDateTimeString());
            param.addParameter("@ReceiveUserID", SqlDbType.VarChar, 100, entity.ReceiveUserID);
            param.addParameter("@CheckState", SqlDbType.BigInt, 0, entity.CheckState);
            param.addParameter("@Remark", SqlDbType.NVarChar, entity.Remark == null ? 0 : entity.Remark.Length, entity.Remark);
            param.addParameter("@UpdateUserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataTable dt = new DataTable();

            returnCode = DataSource.RunProc("SH_MaterialArrivalBill_Update", param, dt);
            if (returnCode.Code > 0) {
                returnCode = new ArrivalBillDetail().BatchSave(entity.ID, entity.MaterialBuyBillID, entity.DetailList);
                if (returnCode.Code == 100)
                    returnCode = new BuyBill().ChangeStateArrival(entity.MaterialBuyBillID);
            }
            else {
                // -2 means the bill has already been accepted and is locked, and -3 means the bill
                // number clashes with another bill.
                switch (returnCode.Code) {
                    case -1:
                        returnCode.Summary = "更新失败,到货单不存在或已删除";
                        break;
                    case -2:
                        returnCode.Summary = "到货单已验收，不能更新";
                        break;
                    case -3:
                        returnCode.Summary = "修改到货单失败，原因：单据号有冲突。";
                        break;
                    case -4:
                        returnCode.Summary = "更新到货单失败，原因:" + returnCode.Summary;
                        break;
                }
            }

            return returnCode;
        }

        /// <summary>
        /// Returns the first row matching the ID, or null when none is found.
        /// </summary>
        public ArrivalBillEntity Query(Int64 ID) {
            List<ArrivalBillEntity> list = QueryByCondition(" and a.ID=" + ID, null);
            if (list != null && list.Count > 0) {
                return list[0];
            }
            else {
                return null;
            }
        }

        /// <summary>
        /// currentPage is zero-based, and a pageSize of 0 falls back to 20 rows.
        /// </summary>
        public NSList<ArrivalBillEntity> Query(int pageSize, int currentPage, string ArrivalBillNo, string BuyBillNo, DateTime ArrivalDateBegin, DateTime ArrivalDateEnd, DateTime CreateDateBegin, DateTime CreateDateEnd, Int64 CreateUserID, Int64 StoreHouseID, int CheckState, Int64 PurveyID) {
            if (pageSize == 0) {
                pageSize = 20;
            }
            // The procedure takes a 1-based inclusive row range: pageSize 20 and currentPage 2
            // give rows 41 to 60.
            int beginIndex = pageSize * currentPage + 1;
            int endIndex = pageSize * (currentPage + 1);

            //以下是参数设置
            ParameterList param = new ParameterList();
            param.addParameter("@ArrivalBillNo", SqlDbType.VarChar, 100, ArrivalBillNo);
            param.addParameter("@BuyBillNo", SqlDbType.VarChar, 100, BuyBillNo);
            param.addParameter("@StoreHouseID", SqlDbType.BigInt, 0, StoreHouseID);
            param.addParameter("@CreateUserID", SqlDbType.BigInt, 0, CreateUserID);
            param.addParameter("@ArrivalDateBegin", SqlDbType.VarChar, 20, ArrivalDateBegin.ToSqlDateString());
            param.addParameter("@ArrivalDateEnd", SqlDbType.VarChar, 20, ArrivalDateEnd.ToSqlDateString());
            param.addParameter("@CreateDateBegin", SqlDbType.VarChar, 20, CreateDateBegin.ToSqlDateString());
            param.addParameter("@CreateDateEnd", SqlDbType.VarChar, 20, CreateDateEnd.ToSqlDateString());
            param.addParameter("@CheckState", SqlDbType.Int, 0, CheckState);
            param.addParameter("@PurveyID", SqlDbType.BigInt, 0, PurveyID);
            param.addParameter("@BeginIndex", SqlDbType.Int, 0, beginIndex);
            param.addParameter("@EndIndex", SqlDbType.Int, 0, endIndex);
            // The sort order and the For option are always sent as 0; the current user is passed
            // as the operator.
            param.addParameter("@OrderBy", SqlDbType.Int, 0, 0);
            param.addParameter("@For", SqlDbType.Int, 0, 0);
            param.addParameter("@OpUserID", SqlDbType.BigInt, 0, SystemUsers.UserID);



            DataSet ds = new DataSet();
            ReturnCode ret = DataSource.RunProc("SH_MaterialArrivalBill_Search", param, ds);
            // The first result table holds the page rows and the second holds the total row count
            // in its first cell, which is used to fill RecodeCount.
            DataTable table = ds.Tables[0];

            return new NSList<ArrivalBillEntity>(table) {
                RecodeCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0])
            };

        }

        /// <summary>
        /// The condition is appended straight after "where 1=1", so it must begin with " and ". The
        /// parameter list may be null when the condition has no placeholders.
        /// </summary>
        private List<ArrivalBillEntity> QueryByCondition(string Condition, ParameterList param) {

            // Left joins keep a bill in the result even when its purchase bill, storehouse,
            // receiver or supplier row is missing; those columns then come back null. The nolock
            // hints read without taking shared locks, so uncommitted rows can appear.
            string commandText = @"select a.*,bb.BillNo as MaterialBuyBillNo,sh.StoreHouseName,
                u.UserName as ReceiveUserName, pc.CompanyName as PurveyName,
                pc.ID as PurveyID 
                from SH_MaterialArrivalBill a  with (nolock) 
                left join SH_MaterialBuyBill bb   with (nolock) on a.MaterialBuyBillID = bb.ID
                left join SH_StoreHouse sh   with (nolock) on sh.ID = a.StoreHouseID
                left join System_Users u   with (nolock) on u.UserID = a.ReceiveUserID
                left join CRM_PurveyCompany pc  with (nolock)  on pc.ID = bb.PurveyID
                where 1=1";

            if (!string.IsNullOrEmpty(Condition)) {
                commandText += Condition;
            }

            DataTable dt = new DataTable();
            DataSource.Query(commandText, param, dt);

            return new NSList<ArrivalBillEntity>(dt);
        }

        /// <summary>
        /// -1=到货单不存在或已删除
        /// </summary>
        public ReturnCode Delete(Int64 ID) {
            ReturnCode returnCode = new ReturnCode();
            returnCode.Code = 100;

            ParameterList param = new ParameterList();
            param.addParameter("@ID", SqlDbType.BigInt, 0, ID);
            param.addParameter("@OpUserID", SqlDbType.BigInt, 0, SystemUsers.UserID);

            returnCode = DataSource.RunProc("SH_MaterialArrivalBill_Delete", param);


            // Only negative codes are mapped to messages; -4 to -6 keep the procedure's summary
            // and add a prefix to it.
            if (returnCode.Code < 0) {
                switch (returnCode.Code) {
                    case -1:
                        returnCode.Summary = "到货单不存在或已删除";
                        break;
                    case -2:
                        returnCode.Summary = "该到货单已经验收，不能删除";
                        break;
                    case -3:
                        returnCode.Summary = "不能对该到货单进行删除，原因：该到货单已做过其他后续业务。";
                        break;
                    case -4:
                        returnCode.Summary = "删除到货明细时失败，原因：" + returnCode.Summary;
                        break;
                    case -5:
                        returnCode.Summary = "删除到货单时失败，原因：" + returnCode.Summary;
                        break;
                    case -6:
                        returnCode.Summary = "删除失败，原因：更新到货数量时出错," + returnCode.Summary;
                        break;
                }
            }

            return returnCode;
        }


        /// <summary>
        /// Counts bills for this receiver, updated at or after the given time, that are still at
        /// CheckState 0. Returns 0 when the query gives no row.
        /// </summary>
        public int QueryNewCountByUser(DateTime UpdateDateTime, Int64 UserID) {

            string commandText = @"select COUNT(*) as RecordCount from SH_MaterialArrivalBill  with (nolock) 
                    where ReceiveUserID=@ReceiveUserID
                    and UpdateDateTime>=@UpdateDateTime
                    and CheckState = 0";

            ParameterList param = new ParameterList();
            param.addParameter("@ReceiveUserID", SqlDbType.BigInt, 0, UserID);
            param.addParameter("UpdateDateTime", SqlDbType.DateTime, 0, UpdateDateTime.ToSqlDateTime());

            DataTable dt = new DataTable();
            DataSource.Query(commandText, param, dt);
            int RecordCount = 0;
            if (dt != null && dt.Rows.Count > 0) {
                RecordCount = PublicFuction.CNullToInt(dt.Rows[0]["RecordCount"]);
            }
            return RecordCount;
        }

        /// <summary>
        /// Uses the same filter as QueryNewCountByUser, but returns the full joined rows instead of
        /// a count.
        /// </summary>
        public List<ArrivalBillEntity> GetNewArrivalBillList(DateTime UpdateDateTime, Int64 UserID) {

            ParameterList param = new ParameterList();
            param.addParameter("@ReceiveUserID", SqlDbType.BigInt, 0, UserID);
            param.addParameter("@UpdateDateTime", SqlDbType.DateTime, 0, UpdateDateTime.ToSqlDateTime());

            List<ArrivalBillEntity> list = QueryByCondition(" and a.ReceiveUserID=@ReceiveUserID and a.UpdateDateTime>=@UpdateDateTime and a.CheckState=0 ", param);

            return list;
        }


    }
}
