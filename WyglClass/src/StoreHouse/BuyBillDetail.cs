/*
 * Stores and reads the detail lines of a material purchase bill in table SH_MaterialBuyBillDetail.
 * BatchSave replaces every line of one purchase bill in a single SQL batch, then recomputes
 * CountInBuyBill on the linked application-detail rows. The two query methods both go through
 * QueryByCondition, which runs one joined select. It then copies the joined material and
 * application-bill columns into nested entities on each result.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Text;
using BelleRia;
using BelleRia.Base;
using BelleRia.Ado;
using WyglClass.StoreHouse.Model;


namespace WyglClass.StoreHouse
{
    /// <summary>
    /// <para>Title:物资购买审批单明细</para>
    /// <para>Decription:DAO层</para>
    /// </summary>
    public class BuyBillDetail : NSDAOBase
    {

        /// <summary>
        /// 构造函数，设置相应表名
        /// </summary>
        public BuyBillDetail()
        {
            // The table name is set here so that base-class operations act on the detail table.
            this.TableName = "SH_MaterialBuyBillDetail";
        }

        /// <summary>
        /// 添加，修改
        /// </summary>
        /// <returns></returns>
        public ReturnCode BatchSave(long BuyBillID, List<BuyBillDetailEntity> list)
        {
            // Code 100 is returned untouched when the list is null or empty, because then no SQL
            // runs at all.
            ReturnCode retCode = new ReturnCode();
            retCode.Code = 100;
            StringBuilder sb = new StringBuilder();
            StringBuilder count = new StringBuilder();
            // Collects one VALUES tuple per entity, comma-separated, to be spliced into the
            // multi-row insert built below.
            StringBuilder inserSql = new StringBuilder();

            if (list != null && list.Count > 0)
            {
                string billIds = "";
                for (int i = 0; i < list.Count; i++)
                {

                    BuyBillDetailEntity newMaterial = list[i];
                    count.AppendLine("(" + newMaterial.MaterialApplyBuyBillDetailID + "," + newMaterial.BuyMount + ")");
                    // Text values go inside single quotes in the SQL, so embedded quotes are
                    // doubled to keep the literal intact.
                    string deliveryDate = (Convert.ToString(newMaterial.MaterialDeliveryDate) ?? "").Replace("'", "''");
                    // Placeholder {8} appears twice, so the current user's ID fills both
                    // CreateUserID and UpdateUserID.
                    inserSql.AppendLine(string.Format(" ({0},{1},{2},{3},{4},{5},{6},'{7}',{8},{8},'{9}')", BuyBillID, newMaterial.MaterialApplyBuyBillID, newMaterial.MaterialApplyBuyBillDetailID, newMaterial.MaterialID, newMaterial.BuyPrice, newMaterial.BuyMount, newMaterial.BuyTotalMoney, deliveryDate, SystemUsers.UserID, (newMaterial.Remark ?? "").Replace("'", "''")));

                    //如果不是循环中最后一条记录,加入逗号操作
                    if (i < list.Count - 1)
                    {
                        count.Append(",");
                        inserSql.Append(",");
                    }
                    // Gathers the application-bill IDs for the approval check. Two lines from bill
                    // 5 give "5,5,", trimmed to "5,5"; repeated IDs are harmless inside IN.
                    billIds += newMaterial.MaterialApplyBuyBillID + ",";
                }
                billIds = billIds.TrimEnd(',');
                // If any referenced application bill has ApproveResult other than 1, the batch
                // selects -1 and changes nothing. Otherwise it first records the
                // application-detail IDs linked to the old lines, so that those rows are
                // recalculated even if the new lines no longer reference them.
                sb.AppendLine(@"
                
                IF EXISTS (SELECT 1 FROM dbo.SH_MaterialApplyBuyBill  with (nolock)  WHERE ApproveResult <> 1 AND ID IN(" + billIds + @"))    	        
                    select -1
                else
                begin
		            begin TRANSACTION 
		                declare   @tbDetail Table(
                            ID bigint
                            ) 
                        insert into @tbDetail
                        select MaterialApplyBuyBillDetailID from SH_MaterialBuyBillDetail 
                        where MaterialBuyBillID = @BuyBillID
                        delete SH_MaterialBuyBillDetail where MaterialBuyBillID=@BuyBillID
                        IF @@ERROR<>0 BEGIN ROLLBACK Return end
                        insert into SH_MaterialBuyBillDetail(MaterialBuyBillID,MaterialApplyBuyBillID,MaterialApplyBuyBillDetailID,MaterialID,BuyPrice,BuyMount,BuyTotalMoney,MaterialDeliveryDate,CreateUserID,UpdateUserID,Remark)
                        values ");
                // The tuples are spliced in directly after "values ", forming one multi-row
                // insert.
                sb.Append(inserSql);
                // After inserting, the newly linked detail IDs join @tbDetail. Per linked detail,
                // BuyMount is summed across purchase bills whose ApproveResult is not 2. Every
                // touched row is reset to 0 before the sums are written, so rows with no remaining
                // lines end at 0. Any error rolls back and returns without selecting a row.
                sb.Append(@" 
                        IF @@ERROR<>0 BEGIN ROLLBACK Return end
                        insert into @tbDetail
                        select MaterialApplyBuyBillDetailID 
                        from SH_MaterialBuyBillDetail where MaterialBuyBillID=@BuyBillID
                        
                        declare   @tb Table(
                            MaterialApplyBuyBillDetailID bigint,
                            MaterialCount	money
                        ) 
                        insert into @tb
                        select MaterialApplyBuyBillDetailID, Sum(BuyMount) as CountInBuyBill 
                        from SH_MaterialBuyBillDetail bd,SH_MaterialBuyBill b
                        where bd.MaterialBuyBillID = b.ID
                        and ApproveResult<>2
                        and bd.MaterialApplyBuyBillDetailID in (
                            select ID from @tbDetail
                        )
                        Group by MaterialApplyBuyBillDetailID
                    	
                        update SH_MaterialApplyBuyBillDetail set CountInBuyBill=0
                        where ID in (select ID from @tbDetail)
                        IF @@ERROR<>0 BEGIN ROLLBACK Return end
                        update  a set a.CountInBuyBill=b.MaterialCount
                        from SH_MaterialApplyBuyBillDetail a,@tb b
                        where a.ID = b.MaterialApplyBuyBillDetailID
                        IF @@ERROR<>0 BEGIN ROLLBACK Return end
                        select 1 as Success
                    commit TRANSACTION
                end");

                ParameterList pl = new ParameterList();
                // Only the bill ID is bound as a parameter; every other value is embedded in the
                // SQL text.
                pl.addParameter("@BuyBillID", SqlDbType.BigInt, 0, BuyBillID);

                DataTable tClass = new DataTable();

                // The Query result replaces the initial Code of 100, so on success the caller sees
                // whatever code the data layer reports.
                retCode = DataSource.Query(sb.ToString(), pl, tClass);
                // The first cell of the first row is 1 on success and -1 when the approval check
                // fails. An empty table, as after a rollback, yields 0.
                int result = tClass.Rows.Count > 0 ? PublicFuction.CNullToInt(tClass.Rows[0][0]) : 0;
                // A missing row counts as failure too, since every successful path ends by
                // selecting 1.
                if (tClass.HasErrors || tClass.Rows.Count == 0 || result == -1)
                {
                    retCode.Code = -1;
                    string message = retCode.Message;
                    // For the approval case the generic data-layer message is replaced by a
                    // specific one ("application bill not approved").
                    if (result == -1)
                    {
                        message = "申购单未审核！";
                    }
                    retCode.Summary = "保存采购明细失败! 原因:" + message;
                }
            }
            return retCode;
        }

        public List<BuyBillDetailEntity> QueryByBuyBillID(long BuyBillID)
        {
            // Returns every line of the given purchase bill, ordered by material and then line ID.
            return QueryByCondition(" and a.MaterialBuyBillID= " + BuyBillID,null);
        }

        /// <summary>
        /// 根据ID查询明细信息
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public BuyBillDetailEntity QueryByID(long ID)
        {
            // Returns the first match, or null when no detail has this ID.
            List<BuyBillDetailEntity> list = QueryByCondition(" and a.ID= " + ID,null);
            if (list != null && list.Count > 0)
            {
                return list[0];
            }
            else return null;
        }

        /// <summary>
        /// 根据条件取得信息
        /// </summary>
        /// <param name="condition"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        private List<BuyBillDetailEntity> QueryByCondition(string condition, ParameterList param)
        {
            // Left joins keep each detail line even when its material, unit value, application
            // bill, project, department or application detail is missing. The joined columns are
            // then null.
            string sql = @"
                SELECT a.*,b.MaterialCode,b.MaterialName,b.Spec,b.RefPrice,
                b.Unit,c.ParamValueName As UnitName,applyDepart.DepartmentName as ApplyBuyBillDepartmentName,
                pinfo.ProjectName ,abb.MaterialReceiveUserID,abb.MaterialReceiveAddress,
                abb.MaterialReceiveUserName,abb.MaterialReceiveUserPhone,abb.BillNo as ApplyBuyBillNo,
                abbd.Price as ApplyBuyPrice,abbd.Mount as ApplyBuyMount,b.Brand
                FROM SH_MaterialBuyBillDetail a   with (nolock) 
                LEFT JOIN Sh_Material b   with (nolock) ON a.MaterialID=b.ID 
                LEFT JOIN System_ParamValue c   with (nolock) ON c.ParamTypeID='1060' and c.ParamValueID=b.Unit 
                LEFT JOIN SH_MaterialApplyBuyBill abb   with (nolock) ON abb.ID=a.MaterialApplyBuyBillID
                left join Project_ProjectInfo pinfo   with (nolock) on pinfo.ID = abb.ProjectID
                LEFT JOIN System_Department applyDepart   with (nolock) ON applyDepart.DepartmentID = abb.DepartmentID
                LEFT JOIN SH_MaterialApplyBuyBillDetail abbd  with (nolock)  ON abbd.ID=a.MaterialApplyBuyBillDetailID

            ";
            // "Where 1=1" lets each caller's condition start with " and ".
            sql += " Where 1=1 " + condition;

            // Sorting by MaterialID groups lines of the same material together; ID keeps the order
            // stable within each group.
            sql += " Order By A.MaterialID,A.ID ";
            DataTable dtBill = new DataTable();
            DataSource.Query(sql, param, dtBill);
            NSList<BuyBillDetailEntity> list = new NSList<BuyBillDetailEntity>(dtBill);
            if (list != null && list.Count > 0)
            {
                // Pairs list[i] with dtBill.Rows[i] by position, so it relies on the list holding
                // one entry per row in the same order.
                for (int i = 0; i < list.Count; i++)
                {
                    // Material fields come from the Sh_Material join and the unit-name lookup, not
                    // from the detail row itself.
                    MaterialEntity materielNew = new MaterialEntity();
                    materielNew.MaterialName = PublicFuction.CNullToStr(dtBill.Rows[i]["MaterialName"]);
                    materielNew.MaterialCode = PublicFuction.CNullToStr(dtBill.Rows[i]["MaterialCode"]);
                    materielNew.Spec = PublicFuction.CNullToStr(dtBill.Rows[i]["Spec"]);
                    materielNew.RefPrice = PublicFuction.CNullToDec(dtBill.Rows[i]["RefPrice"]);
                    materielNew.Unit = PublicFuction.CNullToStr(dtBill.Rows[i]["Unit"]);
                    materielNew.UnitName = PublicFuction.CNullToStr(dtBill.Rows[i]["UnitName"]);
                    materielNew.Brand = PublicFuction.CNullToStr(dtBill.Rows[i]["Brand"]);
                    list[i].Material = materielNew;

                    // Application-bill fields, such as bill number, department, project and
                    // receiver details, come from the joined application bill.
                    ApplyBuyBillEntity applyBuyBillNew = new ApplyBuyBillEntity();
                    applyBuyBillNew.BillNo = PublicFuction.CNullToStr(dtBill.Rows[i]["ApplyBuyBillNo"]);
                    applyBuyBillNew.DepartmentName = PublicFuction.CNullToStr(dtBill.Rows[i]["ApplyBuyBillDepartmentName"]);
                    applyBuyBillNew.ProjectName = PublicFuction.CNullToStr(dtBill.Rows[i]["ProjectName"]);
                    applyBuyBillNew.MaterialReceiveUserID = PublicFuction.CNullToInt64(dtBill.Rows[i]["MaterialReceiveUserID"]);
                    applyBuyBillNew.MaterialReceiveAddress = PublicFuction.CNullToStr(dtBill.Rows[i]["MaterialReceiveAddress"]);
                    applyBuyBillNew.MaterialReceiveUserName = PublicFuction.CNullToStr(dtBill.Rows[i]["MaterialReceiveUserName"]);
                    applyBuyBillNew.MaterialReceiveUserPhone = PublicFuction.CNullToStr(dtBill.Rows[i]["MaterialReceiveUserPhone"]);
                    list[i].ApplyBuyBill = applyBuyBillNew;
                }
            }
            return list;
        }
    }
}
