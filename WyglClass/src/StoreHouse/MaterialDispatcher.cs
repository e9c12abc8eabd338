/*
 * Manages delivery records that belong to a purchase bill. QueryDispatcher joins the bill's detail
 * lines with any live dispatch header and its detail rows, and Save rereads that query to learn
 * the current dispatch number, id and state. Save then builds one SQL batch that inserts or
 * updates the header and its detail lines, sharing a single parameter list and the @indentity
 * variable. delete soft-deletes headers and their details, update marks a dispatch as arrived, and
 * List pages results through a stored procedure. Delivery state 2 blocks both Save and update.
 */
using System;

using System.Data;
using System.Collections.Generic;
using System.Collections;
using System.Linq;

using BelleRia.Ado;
using BelleRia.Base;
using Newtonsoft.Json.Linq;

namespace WyglClass.StoreHouse
{
    /// <summary>
    /// 配送申请
    /// </summary>
    public class MaterialDispatcher : BelleRia.BusinessBase
    {
        /// <summary>
        /// 构造
        /// </summary>
        public MaterialDispatcher() : base("SH_MaterialDispatcher")
        { }


        #region 配送申请




        /// <summary>
        /// 查询配送详细信息
        /// </summary>
        /// <param name="MaterialBuyBillId"> 采购单id</param>
        /// <returns></returns>
        public DataTable QueryDispatcher(string MaterialBuyBillId)
        {

            // The purchase bill drives the query through left joins, so a bill with no dispatch
            // still returns its detail rows with defaults: BillNo '', MaterialDispatcherId 0,
            // DeliveryState 0 and the current date. Save treats an empty BillNo as meaning no live
            // dispatch exists yet.
            string strSql = @" SELECT ISNULL(c.BillNo,'') BillNo,ISNULL(c.Id,0) MaterialDispatcherId,a.PurveyName,a.BillNo MaterialBuyBillBillNo,a.StoreHouseName,
            ISNULL(c.DeliveryState,0) DeliveryState,ISNULL(c.DeliveryDate,GETDATE()) DeliveryDate,ISNULL(c.DeliveryUserId,'') DeliveryUserId,ISNULL(e.UserName,'') UserName,
            ISNULL(c.Remarks,'') Remark,ISNULL(c.ContactNumber,'') ContactNumber,b.ID MaterialBuyBillDetailId,f.MaterialCode,f.MaterialName,b.BuyPrice,b.BuyMount,b.BuyTotalMoney,
            ISNULL(d.Amount,0) Amount,ISNULL(d.Id,0) MaterialDispatcherDetailId,ISNULL(d.TotalAmount,0) TotalAmount,ISNULL(d.Explain,'') Explain,ISNULL(d.Remarks,'') Remarks
            FROM SH_MaterialBuyBill a WITH(NOLOCK)
            LEFT JOIN  SH_MaterialBuyBillDetail b WITH(NOLOCK) ON a.id = b.MaterialBuyBillID
            LEFT JOIN SH_MaterialDispatcher c WITH(NOLOCK) ON a.id = c.MaterialBuyBillID AND c.IsDelete = 0
            LEFT JOIN SH_MaterialDispatcherDetail d WITH(NOLOCK) ON b.id = d.MaterialBuyBillDetailId and d.IsDelete = 0
            LEFT JOIN System_Users e WITH(NOLOCK) ON c.DeliveryUserId = e.UserID
            LEFT JOIN SH_Material f WITH(NOLOCK) ON b.MaterialID = f.ID
            WHERE a.id = @MaterialBuyBillId";
            // Newest purchase detail lines come first. The header columns come from a join on the
            // bill id alone, which is why Save can read them from row 0.
            strSql += " Order By b.ID DESC ";
            BelleRia.Base.ParameterList pl = new BelleRia.Base.ParameterList();
            // A null id is passed as an empty string rather than as null.
            pl.addParameter("@MaterialBuyBillId", MaterialBuyBillId ?? "");
            DataTable dt = new DataTable();
            BelleRia.DataSource.Query(strSql, pl, dt);
            return dt;
        }



         /// <summary>
        /// 保存配送
        /// </summary>
        /// <param name="SaveString">保存的Json数据</param>
        /// <param name="Type"> 1 添加，2 修改</param>
        /// <returns></returns>
        public ReturnCode Save(string SaveString, int Type)
        {
            // Save returns these codes on early exit: -100 empty input, -102 bad type, -101 no
            // purchase data, -105 already completed, -104 dispatch already exists on add, -103
            // bill number taken. Otherwise it returns the result of the batch execution.
            ReturnCode rc = new ReturnCode();
            if (string.IsNullOrWhiteSpace(SaveString))
            {
                rc.Code = -100;
                rc.Summary = "没有保存数据！";
                return rc;
            }
            if (Type != 1 && Type != 2)
            {
                rc.Code = -102;
                rc.Summary = "类型有误！";
                return rc;
            }
            string all_sql = "";
            JObject JsonData = JObject.Parse(SaveString);
            string MaterialBuyBillId = JsonData["MaterialBuyBillId"].ToString();
            // Reloading the bill takes the dispatch number, id and state from the database rather
            // than from the JSON payload.
            DataTable dtAll = QueryDispatcher(MaterialBuyBillId);
            if (dtAll.Rows.Count == 0)
            {
                rc.Code = -101;
                rc.Summary = "没有找到采购数据！";
                return rc;
            }
            string strBillNo = dtAll.Rows[0]["BillNo"].ToString();
            // On edit, this id is assigned to @indentity so that the detail updates touch only
            // this header's rows. On add it is 0 and is not used.
            string strMaterialDispatcherId = dtAll.Rows[0]["MaterialDispatcherId"].ToString();//配送申请id
            //配送状态 0 未配送  1配送中 2 配送完成 
            string DeliveryState = dtAll.Rows[0]["DeliveryState"].ToString();
            // The state is compared as a string because it arrives through ToString on the ISNULL
            // result.
            if (DeliveryState == "2") {
                rc.Code = -105;
                rc.Summary = "已完成配送单不允许修改！";
                return rc;
            }
            string BillNo = JsonData["BillNo"].ToString();
            if (Type == 1)
            {
                // On add, a non-empty stored BillNo means a live dispatch already exists for this
                // purchase bill, so the caller must use Type 2 instead.
                if (!string.IsNullOrWhiteSpace(strBillNo))
                {
                    rc.Code = -104;
                    rc.Summary = "已存在配送单，请直接修该配送单，配送单号："+ strBillNo  +"！";
                    return rc;
                }
                // Only the BillNo field from the JSON is checked here. Rows flagged IsDelete 1 do
                // not count as taken.
                string str1 = "SELECT  1  FROM SH_MaterialDispatcher WHERE IsDelete = 0 and BillNo = @BillNo";
                BelleRia.Base.ParameterList pl1 = new BelleRia.Base.ParameterList();
                pl1.addParameter("@BillNo", BillNo);
                DataTable dt1 = new DataTable();
                BelleRia.DataSource.Query(str1, pl1, dt1);
                if (dt1.Rows.Count > 0)
                {
                    rc.Code = -103;
                    rc.Summary = "该单据号："+ BillNo + "已被使用，返回重新生成配送单据号！";
                    return rc;
                }

            }
             

            string BillNoHidden = JsonData["BillNoHidden"].ToString();
            string DeliveryDate = JsonData["DeliveryDate"].ToString();
            string DeliveryUserId = JsonData["DeliveryUserId"].ToString();
            string ContactNumber = JsonData["ContactNumber"].ToString();
            string Remarks = JsonData["Remarks"].ToString();
            // Each DataList element must carry MaterialDispatcherDetailId,
            // MaterialBuyBillDetailId, Amount, TotalAmount, Explain and Remark. A missing key
            // yields null, and the ToString call on it throws.
            JArray DataList = JArray.Parse(JsonData["DataList"].ToString());
            string sql1 = "";
            decimal TotalDeliveryCount = 0; // 配送总量
            decimal TotalDeliveryPrice = 0; // 配送总价
            // One list holds both the per-row parameters and the header parameters added after the
            // loop, because everything runs as a single batch.
            BelleRia.Base.ParameterList pl = new BelleRia.Base.ParameterList();
            int rowIndex = 0;
            foreach (JToken rows in DataList)
            {
                string strMaterialDispatcherDetailId = rows["MaterialDispatcherDetailId"].ToString();// 配送申请详情id
                string strMaterialBuyBillDetailId = rows["MaterialBuyBillDetailId"].ToString();//采购单id
                decimal Amount = BelleRia.Base.PublicFuction.CNullToDec(rows["Amount"].ToString());//本次配送数量
                // Convert.ToDecimal throws on an empty or non-numeric TotalAmount, while Amount
                // goes through CNullToDec.
                decimal TotalAmount = Convert.ToDecimal(rows["TotalAmount"].ToString() );//总配送金额
                string Explain = rows["Explain"].ToString();//说明
                string Remark = rows["Remark"].ToString(); //备注
                 
                // Example: two rows with Amount 3 and 2 and TotalAmount 30 and 12 give the header
                // DeliveryCount 5 and DeliveryPrice 42.
                TotalDeliveryCount = TotalDeliveryCount + Amount;
                TotalDeliveryPrice = TotalDeliveryPrice + TotalAmount;

                // The row index keeps parameter names unique: the first row uses @Explain0 and
                // @Remark0, the second @Explain1 and @Remark1.
                pl.addParameter("@Explain" + rowIndex, Explain);
                pl.addParameter("@Remark" + rowIndex, Remark);
                if (Type == 1)
                {
                    pl.addParameter("@BuyBillDetailId" + rowIndex, strMaterialBuyBillDetailId);
                    // Amount and TotalAmount are written into the SQL text as decimal literals.
                    // @indentity is set by the header statements, which run earlier in the batch.
                    sql1 += @"INSERT INTO dbo.SH_MaterialDispatcherDetail(MaterialDispatcherId,MaterialBuyBillDetailId,Amount,TotalAmount,Explain,UpdateDate,Remarks)
                    VALUES(@indentity,@BuyBillDetailId" + rowIndex + "," + Amount
                    + "," + TotalAmount + ",@Explain" + rowIndex + ",getdate(),@Remark" + rowIndex + ") \r\n";
                }
                else {
                    pl.addParameter("@DetailId" + rowIndex, strMaterialDispatcherDetailId);
                    // The extra MaterialDispatcherId=@indentity condition means a detail id that
                    // belongs to another dispatch matches no row.
                    sql1 += @"UPDATE SH_MaterialDispatcherDetail set Amount=" + Amount
                    + ",TotalAmount=" + TotalAmount + ",Explain=@Explain" + rowIndex
                    + ",Remarks=@Remark" + rowIndex + ",UpdateDate=getdate() where id = @DetailId" 
                    + rowIndex + " and MaterialDispatcherId=@indentity \r\n";
                }
                rowIndex++;
               
            }

            // The header statements form the start of the batch and the detail statements are
            // appended after them, because the details depend on @indentity being set.
            string sql2 = "declare @indentity bigint \r\n";
            if (Type == 1)
            {


                string compile_id = "30502012";
                // BillNoHidden needs at least three '&'-separated parts. With fewer, the index
                // access throws IndexOutOfRangeException.
                string[] compile = BillNoHidden.Split('&');
                // On add, strBillNo is replaced by the number built from these parts, and that
                // number is what @BillNo receives.
                strBillNo = BelleRia.Base.PublicFuction.ConfirmRoleCode(compile_id, compile[0], compile[1], compile[2]);

                // select SELECT @@IDENTITY  和select @@IDENTITY 作用一样取的是最新的IDENTITY,当然他们取的最新的IDENTITY指的是同一个数据库的不同数据表的主键自动增长的IDENTITY    
                // select scope_identity() 和@@identity ：返回插入到同一连接中的表的标识列的最后一个标识值，并且是在同一个作用域中，就只取一个
                sql2 += @"INSERT INTO dbo.SH_MaterialDispatcher( BillNo ,MaterialBuyBillId ,DeliveryDate,DeliveryUserId ,DeliveryState ,CreateUserId ,UpdateUserId,ContactNumber,CreateDate,UpdateDate,Remarks,IsDelete,DeliveryCount,DeliveryPrice)
                VALUES  (@BillNo,@MaterialBuyBillId,@DeliveryDate,@DeliveryUserId,1," + BelleRia.Ado.SystemUsers.UserID.ToString() + "," + BelleRia.Ado.SystemUsers.UserID.ToString()
                + ",@ContactNumber,getdate(),getdate(),@Remarks,0," + TotalDeliveryCount + "," + TotalDeliveryPrice + ") \r\n";
                sql2 += "select @indentity = @@IDENTITY  \r\n";
            }
            else {
                // On edit, the stored header id is inlined as @indentity. The header is then
                // matched by bill id and stored BillNo, its totals are overwritten, and
                // DeliveryState is set back to 1.
                sql2 += @"select @indentity = " + strMaterialDispatcherId + "  \r\n";
                // 更新配送总记录
                sql2 += @"UPDATE dbo.SH_MaterialDispatcher set UpdateDate= GETDATE(),DeliveryState=1,UpdateUserId=" + BelleRia.Ado.SystemUsers.UserID.ToString() +
                ",DeliveryDate=@DeliveryDate,DeliveryUserId=@DeliveryUserId,ContactNumber=@ContactNumber"
                + ",Remarks=@Remarks,DeliveryCount=" + TotalDeliveryCount + ",DeliveryPrice=" + TotalDeliveryPrice
                + " where MaterialBuyBillId = @MaterialBuyBillId and BillNo=@BillNo \r\n";
            }
            // On edit, strBillNo still holds the number read from the database, so the header's
            // WHERE clause matches the stored record.
            pl.addParameter("@BillNo", strBillNo);
            pl.addParameter("@MaterialBuyBillId", MaterialBuyBillId);
            pl.addParameter("@DeliveryDate", DeliveryDate);
            pl.addParameter("@DeliveryUserId", DeliveryUserId);
            pl.addParameter("@ContactNumber", ContactNumber);
            pl.addParameter("@Remarks", Remarks);
            all_sql = sql2 + sql1;
            // Header and detail statements run in one Execute call, and its ReturnCode is passed
            // back unchanged.
            rc = BelleRia.DataSource.Execute(all_sql, pl);
            return rc;
        }
        #endregion
         /// <summary>
        /// 删除配送申请
        /// </summary>
        /// <param name="IdStr"></param>
        /// <returns></returns>
        public ReturnCode delete(string IdStr)
        {
            // 只保留数字id
            string safeIds = string.Join(",", (IdStr ?? "").Split(',').Select(s => s.Trim()).Where(s => { long n; return long.TryParse(s, out n); }));
            // DeliveryState 0 未配送，1 已配送 2 到货完成
            string strsql = @"UPDATE SH_MaterialDispatcher SET IsDelete=1,UpdateDate=GETDATE(),UpdateUserId=" + BelleRia.Ado.SystemUsers.UserID.ToString() + " WHERE id IN (" + safeIds + ")  \r\n";
            // This statement only reaches headers that the first statement has just flagged
            // (a.IsDelete = 1), so the two must run in this order.
            strsql += @"UPDATE b SET b.IsDelete = 1,UpdateDate=GETDATE()
                    FROM SH_MaterialDispatcher a WITH(NOLOCK) 
                    LEFT JOIN dbo.SH_MaterialDispatcherDetail b WITH(NOLOCK) ON a.id = b.MaterialDispatcherId
                    WHERE a.ID IN(" + safeIds + ") AND a.IsDelete = 1";
            DataTable dt = new DataTable();
            // The ids are inlined into the SQL, so no parameter list is passed.
            return BelleRia.DataSource.Query(strsql, null, dt);
        }



        /// <summary>
        ///  配送更新
        /// </summary>
        /// <param name="Id"></param>
        /// <param name="ArriveDate"></param>
        /// <returns></returns>
        public ReturnCode update(string Id,string ArriveDate)
        {
            ReturnCode rc = new ReturnCode();
            // The query returns one row per detail line. A dispatch without details still yields
            // one row with Amount 0 and BuyMount 0, which passes the equality check below.
            string strSql = @"SELECT a.ID,ISNULL(a.DeliveryState,0) DeliveryState,ISNULL(b.Amount,0) Amount,ISNULL(c.BuyMount,0) BuyMount FROM 
            dbo.SH_MaterialDispatcher a WITH(NOLOCK)
            LEFT JOIN dbo.SH_MaterialDispatcherDetail b WITH(NOLOCK) ON a.ID = b.MaterialDispatcherId
            LEFT JOIN dbo.SH_MaterialBuyBillDetail c WITH(NOLOCK) ON b.MaterialBuyBillDetailId = c.ID
            WHERE a.id  = @Id";
            BelleRia.Base.ParameterList pl = new BelleRia.Base.ParameterList();
            pl.addParameter("@Id", Id ?? "");
            DataTable dt = new DataTable();
            BelleRia.DataSource.Query(strSql, pl, dt);
            // update returns these codes on early exit: -100 not found, -102 already completed,
            // -101 quantities not matched.
            if (dt.Rows.Count == 0) {
                rc.Code = -100;
                rc.Summary = "没有找打对应配送单。";
                return rc;
            }
            // DeliveryState is a header column, so the first row's value holds for every row.
            string DeliveryState = dt.Rows[0]["DeliveryState"].ToString();
            if (DeliveryState == "2") {
                rc.Code = -102;
                rc.Summary = "已完成单不可以再修改。";
                return rc;
            }
            bool IsError = false;
            // Every detail line must match its purchase quantity. For example, amounts 5 and 3
            // against bought 5 and 4 set IsError, and the dispatch stays open.
            for (int i = 0; i < dt.Rows.Count; i++) {
                decimal Amount = Convert.ToDecimal(dt.Rows[i]["Amount"].ToString()); //配送数量
                decimal BuyMount = Convert.ToDecimal(dt.Rows[i]["BuyMount"].ToString()); //实际采购数量
                if (Amount != BuyMount)
                {
                    IsError = true;
                }
            }
            //记录到实际数量不等于采购数量数据
            if (IsError) {
                rc.Code = -101;
                rc.Summary = "该配送单据内物资未配送完成。";
                return rc;
            }
            // This is reached only for an unfinished dispatch whose amounts all match. Setting
            // state 2 makes later Save and update calls refuse this dispatch.
            strSql = "UPDATE SH_MaterialDispatcher SET ArriveDate =@ArriveDate,UpdateDate=GETDATE(),UpdateUserId=" + BelleRia.Ado.SystemUsers.UserID.ToString() + ",DeliveryState=2 WHERE id=@Id";
            BelleRia.Base.ParameterList plUpdate = new BelleRia.Base.ParameterList();
            plUpdate.addParameter("@ArriveDate", ArriveDate ?? "");
            plUpdate.addParameter("@Id", Id ?? "");
            // dt is reused as the result table for the update query.
            return BelleRia.DataSource.Query(strSql, plUpdate, dt);
        }



         /// <summary>
        ///  配送申请查询
        /// </summary>
        /// <param name="ht"></param>
        /// <param name="PageSize"></param>
        /// <param name="PageNum"></param>
        /// <param name="AllTotalCount"></param>
        /// <returns></returns>
        public DataTable List(Hashtable ht, int PageSize, int PageNum, ref long AllTotalCount)
        {
            //表头数据
            BelleRia.Base.ParameterList pl = BelleRia.Base.PublicFunction.Hashtable2Pl(ht);
            // The current user id is added to the filter keys taken from ht, and the paging values
            // are sent as typed int parameters.
            pl.addParameter("@UserId", BelleRia.Ado.SystemUsers.UserID.ToString());
            pl.addParameter("@PageSize", SqlDbType.Int, 4, PageSize);
            pl.addParameter("@PageNum", SqlDbType.Int, 4, PageNum);

            DataSet dt = new DataSet();
            BelleRia.DataSource.RunProc("SH_MaterialDispatcher_List", pl, dt);

            // The procedure's first result set carries the total count in its first cell and the
            // second carries the page rows. An empty first table makes the Rows[0] access throw.
            AllTotalCount = BelleRia.Base.PublicFuction.CNullToInt64(dt.Tables[0].Rows[0][0]);
            return dt.Tables[1];
        }

    }
}
