/*
 * Reads and rewrites the detail lines of a material arrival bill. QueryByArrivalBillID loads one
 * bill's lines with joined material, unit, purchase-order and apply-buy fields, then builds nested
 * Material, ApplyBuyBill and BuyBillDetail objects on each line from the same rows. BatchSave
 * sends one SQL batch that, inside a transaction, deletes the bill's lines, inserts the given
 * list, and recomputes CountInArrivalBill on the referenced purchase-order and apply-buy detail
 * lines. ArrivalBill calls BatchSave only after the header has been written, so the bill ID passed
 * in already exists.
 */
using System;
using System.Data;
using BelleRia;
using BelleRia.Base;
using BelleRia.Ado;
using System.Collections.Generic;
using WyglClass.StoreHouse.Model;
using System.Text;

namespace WyglClass.StoreHouse {
    public class ArrivalBillDetail : NSDAOBase {
        public ArrivalBillDetail() {
            base.TableName = "SH_MaterialArrivalBillDetail";
        }

        /**
        * 函数名: QueryByArrivalBillID
        * 功  能: 查询到货单的明细数据
        */
        public List<ArrivalBillDetailEntity> QueryByArrivalBillID(Int64 ArrivalBillID) {

            // Every join is a left join, so a line is still returned when its material,
            // purchase-order line or apply-buy bill is missing; those columns then come back as
            // DBNull and pass through the CNullTo helpers below.
            string commandText = @"
              SELECT a.*,b.MaterialCode,b.MaterialName,b.Spec,b.RefPrice,
                b.Unit,c.ParamValueName As UnitName,bbd.BuyMount,bbd.CountInArrivalBill,
                applyDepart.DepartmentName as ApplyBuyBillDepartmentName,
                pinfo.ProjectName ,abb.MaterialReceiveUserID,abb.MaterialReceiveAddress,
                abb.MaterialReceiveUserName,abb.MaterialReceiveUserPhone,abb.BillNo as ApplyBuyBillNo,
                bbd.BuyPrice,bbd.BuyMount,bbd.BuyTotalMoney,bbd.MaterialDeliveryDate
                FROM SH_MaterialArrivalBillDetail a   with (nolock) 
                LEFT JOIN Sh_Material b  with (nolock)  ON a.MaterialID=b.ID 
                LEFT JOIN System_ParamValue c   with (nolock) ON c.ParamTypeID='1060' and c.ParamValueID=b.Unit 
                LEFT JOIN SH_MaterialBuyBillDetail bbd   with (nolock) ON bbd.ID=a.MaterialBuyBillDetailID
                left join SH_MaterialApplyBuyBill abb   with (nolock) on a.MaterialApplyBuyBillID = abb.ID
                left join Project_ProjectInfo pinfo   with (nolock) on pinfo.ID = abb.ProjectID
                LEFT JOIN System_Department applyDepart   with (nolock) ON applyDepart.DepartmentID = abb.DepartmentID
                   
            ";

            // The query orders by project, then by latest delivery date first.
            commandText += " Where a.MaterialArrivalBillID= " + ArrivalBillID;
            commandText += " Order By abb.ProjectID,bbd.MaterialDeliveryDate desc";

            DataTable dt = new DataTable();
            // No parameters are passed because the bill ID is already written into the command
            // text.
            DataSource.Query(commandText, null, dt);
            // Entity i is built from table row i, so the row index lines up with list index in the
            // loop below.
            NSList<ArrivalBillDetailEntity> list = new NSList<ArrivalBillDetailEntity>(dt);
            if (list != null && list.Count > 0) {
                for (int i = 0; i < list.Count; i++) {

                    // Material is set on every line even when the join found no material row; its
                    // fields then hold whatever the CNullTo helpers return for DBNull.
                    MaterialEntity material = new MaterialEntity();
                    material.MaterialName = PublicFuction.CNullToStr(dt.Rows[i]["MaterialName"]);
                    material.MaterialCode = PublicFuction.CNullToStr(dt.Rows[i]["MaterialCode"]);
                    material.Spec = PublicFuction.CNullToStr(dt.Rows[i]["Spec"]);
                    material.RefPrice = PublicFuction.CNullToDec(dt.Rows[i]["RefPrice"]);
                    material.Unit = PublicFuction.CNullToStr(dt.Rows[i]["Unit"]);
                    material.UnitName = PublicFuction.CNullToStr(dt.Rows[i]["UnitName"]);
                    list[i].Material = material;

                    // ProjectName reaches this object through the apply-buy bill's ProjectID, so a
                    // line without an apply-buy bill also has no project name.
                    ApplyBuyBillEntity applyBuyBill = new ApplyBuyBillEntity();
                    applyBuyBill.BillNo = PublicFuction.CNullToStr(dt.Rows[i]["ApplyBuyBillNo"]);
                    applyBuyBill.DepartmentName = PublicFuction.CNullToStr(dt.Rows[i]["ApplyBuyBillDepartmentName"]);
                    applyBuyBill.ProjectName = PublicFuction.CNullToStr(dt.Rows[i]["ProjectName"]);
                    applyBuyBill.MaterialReceiveUserID = PublicFuction.CNullToInt64(dt.Rows[i]["MaterialReceiveUserID"]);
                    applyBuyBill.MaterialReceiveAddress = PublicFuction.CNullToStr(dt.Rows[i]["MaterialReceiveAddress"]);
                    applyBuyBill.MaterialReceiveUserName = PublicFuction.CNullToStr(dt.Rows[i]["MaterialReceiveUserName"]);
                    applyBuyBill.MaterialReceiveUserPhone = PublicFuction.CNullToStr(dt.Rows[i]["MaterialReceiveUserPhone"]);
                    list[i].ApplyBuyBill = applyBuyBill;

                    // Only quantity, price, delivery date and CountInArrivalBill are filled in
                    // here; the purchase-order line's ID and other fields keep the entity
                    // defaults. CountInArrivalBill is the stored total across all arrival bills,
                    // as BatchSave last wrote it.
                    BuyBillDetailEntity buyBillDetail = new BuyBillDetailEntity();
                    buyBillDetail.BuyMount = PublicFuction.CNullToDec(dt.Rows[i]["BuyMount"]);
                    buyBillDetail.BuyPrice = PublicFuction.CNullToDec(dt.Rows[i]["BuyPrice"]);
                    buyBillDetail.MaterialDeliveryDate = PublicFuction.CNullToDate(dt.Rows[i]["MaterialDeliveryDate"]);
                    buyBillDetail.CountInArrivalBill = PublicFuction.CNullToDec(dt.Rows[i]["CountInArrivalBill"]);
                    list[i].BuyBillDetail = buyBillDetail;

                }

            }

            return list;

        }


        /**
        * 函数名: BatchSave
        * 功  能: 批量保存到货单明细
        */
        internal ReturnCode BatchSave(Int64 arrivalBillID, Int64 buyBillID, List<ArrivalBillDetailEntity> list) {
            // A null or empty list skips the SQL entirely and returns 100, so the bill's existing
            // detail lines are left in the database unchanged.
            ReturnCode returnCode = new ReturnCode();
            returnCode.Code = 100;

            StringBuilder strSql = new StringBuilder();

            StringBuilder strDetails = new StringBuilder();
            StringBuilder strVars = new StringBuilder();
            if (list != null && list.Count > 0) {
                for (int i = 0; i < list.Count; i++) {
                    // The arrival count and purchase-order line ID are formatted into the text as
                    // literals, while the bill IDs, user and remark go in as parameters.
                    ArrivalBillDetailEntity d = list[i];
                    // Each line copies its purchase-order line's IDs and material from
                    // SH_MaterialBuyBillDetail; a line whose MaterialBuyBillDetailID matches no
                    // row inserts nothing. Remark{i} pairs with the parameter added below for the
                    // same index.
                    strVars.AppendLine(string.Format("select @ArrivalBillID,@BuyBillID,bbd.ID,bbd.MaterialApplyBuyBillID,bbd.MaterialApplyBuyBillDetailID,bbd.MaterialID,{0},@CreateUserID,@CreateUserID,@Remark{1} from SH_MaterialBuyBillDetail bbd where bbd.ID={2}", d.MaterialArrivalCount, i, d.MaterialBuyBillDetailID));
                    // Selects are joined by "union all" with none after the last, so three lines
                    // give two separators and one combined insert source.
                    if (i < list.Count - 1) {
                        strVars.AppendLine("union all");
                    }

                }

                // Old purchase-order line IDs are captured before the delete, so lines removed
                // from the bill still have their arrived totals recomputed.
                strSql.AppendLine(@"
                begin TRANSACTION 
                    declare   @tbDetail Table(
                            ID bigint
                        ) 
                    insert into @tbDetail
                    select MaterialBuyBillDetailID from SH_MaterialArrivalBillDetail 
                    where MaterialArrivalBillID = @ArrivalBillID
                    delete SH_MaterialArrivalBillDetail where MaterialArrivalBillID=@ArrivalBillID
                    IF @@ERROR<>0 BEGIN ROLLBACK Return end
                    insert into SH_MaterialArrivalBillDetail(MaterialArrivalBillID,MaterialBuyBillID,MaterialBuyBillDetailID,MaterialApplyBuyBillID,MaterialApplyBuyBillDetailID,MaterialID,MaterialArrivalCount,CreateUserID,UpdateUserID,Remark) ");

                // The select columns line up one to one with the ten insert columns above. In the
                // block that follows, @tb sums arrival quantities per purchase-order and apply-buy
                // line; a second insert adds a zero row for each captured purchase-order line that
                // no arrival line references any more, so a line removed from every bill has its
                // count reset to 0 rather than left stale.
                strSql.Append(strVars);

                // The new line IDs are added as well, so the recalculation covers both the removed
                // lines and the added ones.
                strSql.Append(@"                    
                    IF @@ERROR<>0 BEGIN ROLLBACK Return end
                    insert into @tbDetail
                    select MaterialBuyBillDetailID 
                    from SH_MaterialArrivalBillDetail where MaterialArrivalBillID=@ArrivalBillID
                    
                    declare   @tb Table(
                        MaterialBuyBillDetailID bigint,
                        MaterialApplyBuyBillDetailID bigint,
                        MaterialCount			money
                    ) 
                    insert into @tb
                    select MaterialBuyBillDetailID,MaterialApplyBuyBillDetailID, Sum(bd.MaterialArrivalCount) as CountInBuyBill 
                    from SH_MaterialArrivalBillDetail bd
                    where bd.MaterialBuyBillDetailID in (
                        select ID from @tbDetail
                    )
                    Group by MaterialBuyBillDetailID,MaterialApplyBuyBillDetailID

                    insert into @tb
                    select bbd.ID,bbd.MaterialApplyBuyBillDetailID,0
                    from SH_MaterialBuyBillDetail bbd
                    where bbd.ID in (
                        select ID from @tbDetail
                    )
                    and not exists (
                        select 1 from SH_MaterialArrivalBillDetail bd where bd.MaterialBuyBillDetailID = bbd.ID
                    )
                
                    update  a set a.CountInArrivalBill=b.MaterialCount
                    from SH_MaterialBuyBillDetail a,@tb b
                    where a.ID = b.MaterialBuyBillDetailID
                    IF @@ERROR<>0 BEGIN ROLLBACK Return end
                    
                    update  c set 
                    c.CountInArrivalBill = b.MaterialCount
                    from @tb b,
                    SH_MaterialApplyBuyBillDetail c
                    where  b.MaterialApplyBuyBillDetailID = c.ID
                    IF @@ERROR<>0 BEGIN ROLLBACK Return end

                    select 1 as Success
                commit TRANSACTION 
	            ");


                ParameterList param = new ParameterList();
                param.addParameter("@ArrivalBillID", SqlDbType.BigInt, 0, arrivalBillID);
                param.addParameter("@BuyBillID", SqlDbType.BigInt, 0, buyBillID);
                // This single value fills both the CreateUserID and UpdateUserID columns of each
                // inserted line, since the generated select uses it twice.
                param.addParameter("@CreateUserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
                // One remark parameter per line, indexed to match @Remark{i} in the generated
                // select; a null remark is sent as an empty string.
                for (int i = 0; i < list.Count; i++) {
                    string remark = list[i].Remark ?? "";
                    // The parameter size follows the remark's length, so an empty remark is sent
                    // with size 0.
                    param.addParameter("@Remark" + i, SqlDbType.NVarChar, remark.Length, remark);
                }



                DataTable dtRet = new DataTable();
                // When the Success row comes back, the ReturnCode from DataSource.Query is
                // returned as is; ArrivalBill moves on to ChangeStateArrival only when that code
                // is 100.
                returnCode = DataSource.Query(strSql.ToString(), param, dtRet);
                // The script returns a Success row only after commit, so no row means a rollback
                // or an error part way.
                if (dtRet.HasErrors || dtRet.Rows.Count == 0) {
                    // The failure keeps the Summary from DataSource.Query as the reason text
                    // appended to the message.
                    returnCode.Code = -1;
                    returnCode.Summary = "保存到货明细失败! 原因:" + returnCode.Summary;
                }

            }

            return returnCode;
        }







    }
}
