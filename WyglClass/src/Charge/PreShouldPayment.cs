/*
 * Reads and maintains pre-receivable charge rows in Wygl_Charge_PreShouldPayment by building T-SQL
 * batches as strings, some with a ParameterList, and running them through DataSource.Query or
 * DataSource.Execute. The list views filter by house, pull in every descendant house through a
 * recursive ParentID CTE, number rows with ROW_NUMBER into a temp table, and return one page. The
 * payment methods change PaidChargeSum and recompute IsPaid (0 unpaid, 1 partly paid, 2 fully
 * paid). They write Wygl_Charge_PreShouldPayOpLog entries and link rows to prepayment details in
 * Wygl_Charge_PrePaymentToPreShouldPay, and UpdateActualPaidBack later reads those links to undo a
 * payment. Instances hold no state, so every call is a self-contained batch.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using BelleRia;
using BelleRia.Tools;
using BelleRia.Base;

namespace WyglClass.Charge
{
    /// <summary>
    /// 预收应收款业务处理类。预收款的类别属于在本期的计费开始日前开始使用的费用（纯预收款单子除外）或者计费开始时间和结束时间中包含本期某
    /// 费用项目（注意一个单子可以包含多个项目）。具体包含下面两种情况。费用测算的时候
    /// (1)如果客户房间某项目没有结转则先取当前应收款的时间段减预收款的时间段
    /// (2)如果客户房间某项目已有结转金额则取预收款结转日期的时间段减
    /// 预收款的时间段
    /// </summary>
    public class PreShouldPayment
    {
        /// <summary>
        /// 只保留ID列表中的数字、逗号、负号和空格
        /// </summary>
        /// <param name="ids">逗号分隔的ID列表</param>
        /// <returns>过滤后的ID列表</returns>
        private static string ToIdList(string ids)
        {
            // A null or empty input is returned as is. Input made only of other characters, such
            // as "abc", comes back empty, and callers that test for emptiness then skip their
            // house filter altogether.
            if (string.IsNullOrEmpty(ids))
            {
                return ids;
            }
            StringBuilder sb = new StringBuilder();
            // Every character other than a digit, comma, minus sign or space is dropped before the
            // list is spliced into SQL text, so "12, 3;4x" becomes "12, 34".
            foreach (char ch in ids)
            {
                if ((ch >= '0' && ch <= '9') || ch == ',' || ch == '-' || ch == ' ')
                {
                    sb.Append(ch);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// 获取预收应收款数据
        /// </summary>
        /// <param name="start">开始条数</param>
        /// <param name="end">结束条数</param>
        /// <param name="strWhere">查询条件</param>
        /// <param name="houseId">多个房间ID  标准格式   1,2,3,4 逗号分隔的SQL数组</param>
        /// <returns>预收应收款数据表</returns>
        public DataSet GetPreShouldPayment(long start,long end,string strWhere,string houseId)
        {
            // The filtered house list is embedded directly in the batch text, both inside the
            // f_splitstr call and in the later emptiness checks.
            houseId = ToIdList(houseId);
            StringBuilder strSql = new StringBuilder();
            #region 自定义查询
            // When houses are given, #House is filled with the listed IDs plus every house below
            // them, found recursively through ParentID. Passing a parent ID therefore includes all
            // of its child rooms.
            if (!string.IsNullOrEmpty(houseId))
            {
                strSql.Append(" create table #House(HouseID	bigint); ");
                strSql.AppendFormat(" ;with cte as (select ID from CRM_HouseInfo with (nolock) where ID IN(SELECT F1 FROM dbo.f_splitstr('{0}',','))  ", houseId);
                strSql.Append(" union all   select b.ID from CRM_HouseInfo b  ");
                strSql.Append(" with (nolock) inner join cte c on b.ParentID = c.ID )   ");
                strSql.Append(" insert #House select ID from cte;       ");
            }
            #endregion
            // Results go into #tb first so that the page and the total count below come from the
            // same filtered and numbered set.
            strSql.Append(" SELECT ROW_NUMBER() OVER (ORDER BY a.HouseID,a.CustomerID,a.ChargeItemID,a.CalcStartDate,a.CalcEndDate DESC) AS OrderNumber, ");
            // Because the charge item join is a LEFT JOIN, a row with no matching item still
            // appears and is labelled with the fixed comprehensive pre-receipt text.
            strSql.Append("  a.ID,a.HouseID,a.CustomerID,a.ChargeItemID,b.ResName,b.HouseName,c.CustomerName,isnull(d.ChargeItemName,'综合预收款') ChargeItemName, ");
            strSql.Append(" Convert(varchar(10),a.CalcStartDate,121)+'-'+Convert(varchar(10),a.CalcEndDate,121) CalcDate,a.ShouldPaid,a.PaidChargeSum, ");
            // ShouldPay is the amount still outstanding, e.g. 500 due and 200 paid gives 300. An
            // IsPaid value outside 0, 1 and 2 gives NULL text.
            strSql.Append(" (a.ShouldPaid - a.PaidChargeSum) AS ShouldPay,CASE a.IsPaid WHEN 0 THEN '未缴清' WHEN 1 THEN '部分缴清' WHEN 2 THEN '已缴清' END AS IsPaid, ");
            strSql.Append(" a.ChargeSource,a.Remark INTO #tb ");
            strSql.Append(" FROM    Wygl_Charge_PreShouldPayment a ");
            strSql.Append(" LEFT JOIN dbo.CRM_HouseInfo b ON a.HouseID = b.ID ");
            strSql.Append(" LEFT JOIN dbo.Wygl_Tenement_CustomerInfo c ON a.CustomerID = c.ID ");
            #region 自定义查询
            if (!string.IsNullOrEmpty(houseId))
            {
                // This inner join is added only when #House exists and restricts the rows to the
                // expanded house set.
                strSql.Append("   inner JOIN #House cte on cte.HouseID = a.HouseID                                                           ");
            }
            #endregion
            strSql.Append(" LEFT JOIN dbo.Wygl_Charge_ChargeItem d ON a.ChargeItemID = d.ID ");
            // strWhere is appended verbatim after "a.IsUse = 1", so it has to start with a
            // connector such as AND and may refer to the aliases a, b, c and d.
            strSql.AppendFormat(" WHERE a.IsUse = 1 {0}; ", string.IsNullOrEmpty(strWhere)?"":strWhere);
            // start and end are inclusive row numbers starting at 1, so start 11 and end 20
            // returns the second page of ten.
            strSql.AppendFormat(" SELECT * FROM #tb WHERE OrderNumber BETWEEN {0} AND {1};                                            ", start, end);
            // The batch returns the page first and the total matching count second, then drops
            // #tb.
            strSql.Append(" SELECT COUNT(*) FROM #tb;DROP TABLE #tb;                                                                             ");
            #region 自定义查询
            if (!string.IsNullOrEmpty(houseId))
            {
                // #House is dropped only in the branch that created it.
                strSql.Append("   drop table #House;                                                                                          ");
            }
            #endregion
            DataSet ds = new DataSet();
            DataSource.Query(strSql.ToString(), ds);
            return ds;
        }

        /// <summary>
        /// 导出Excel
        /// </summary>
        /// <param name="chargeItemId">费用类型</param>
        /// <param name="dbTableName">新的表名称</param>
        /// <param name="houseId">多个房间ID  标准格式   1,2,3,4 逗号分隔的SQL数组</param>
        public void GetPreShouldPaymentExcel(string chargeItemId, string houseId, string dbTableName)
        {
            // Both lists are filtered because each is spliced into the SQL text, chargeItemId
            // inside an IN list and houseId inside the f_splitstr call.
            chargeItemId = ToIdList(chargeItemId);
            houseId = ToIdList(houseId);
            StringBuilder strSql = new StringBuilder();
            #region 自定义查询
            if (!string.IsNullOrEmpty(houseId))
            {
                strSql.Append(" create table #House(HouseID	bigint); ");
                strSql.AppendFormat(" ;with cte as (select ID from CRM_HouseInfo with (nolock) where ID IN(SELECT F1 FROM dbo.f_splitstr('{0}',','))  ", houseId);
                strSql.Append(" union all   select b.ID from CRM_HouseInfo b  ");
                strSql.Append(" with (nolock) inner join cte c on b.ParentID = c.ID )   ");
                strSql.Append(" insert #House select ID from cte;       ");
            }
            #endregion
            // The quoted aliases become the column headers of the exported sheet. SysID carries
            // the row key.
            strSql.Append(" SELECT ROW_NUMBER() OVER (ORDER BY a.HouseID,a.CustomerID,a.ChargeItemID,a.CalcStartDate,a.CalcEndDate DESC) AS '序号', ");
            strSql.Append(" a.ID 'SysID',b.HouseName '房号',c.CustomerName '客户名称',isnull(d.ChargeItemName,'综合预收款') '收费项目', ");
            strSql.Append(" Convert(varchar(10),a.CalcStartDate,121)+'-'+Convert(varchar(10),a.CalcEndDate,121) '计费周期',a.ShouldPaid '预收应收金额',a.PaidChargeSum '预收实收金额', ");
            // These three columns are always empty strings and give the sheet blank columns after
            // the amounts.
            strSql.Append(" '' AS '结转金额','' AS '结算方式','' AS '票据号码' INTO #tb ");
            strSql.Append(" FROM    Wygl_Charge_PreShouldPayment a ");
            strSql.Append(" LEFT JOIN dbo.CRM_HouseInfo b ON a.HouseID = b.ID ");
            strSql.Append(" LEFT JOIN dbo.Wygl_Tenement_CustomerInfo c ON a.CustomerID = c.ID ");
            #region 自定义查询
            if (!string.IsNullOrEmpty(houseId))
            {
                strSql.Append("   inner JOIN #House cte on cte.HouseID = a.HouseID                                                           ");
            }
            #endregion
            strSql.Append(" LEFT JOIN dbo.Wygl_Charge_ChargeItem d ON a.ChargeItemID = d.ID ");
            // Only in-use rows that are not fully paid and belong to the listed charge items are
            // exported. The list sits inside IN (...), so it needs at least one ID.
            strSql.AppendFormat(" WHERE a.IsUse = 1 AND IsPaid != 2 AND a.ChargeItemID IN ({0}); ",chargeItemId);
            strSql.AppendFormat(" SELECT * FROM #tb ;                                            ");
            strSql.Append(" DROP TABLE #tb;                                                                             ");
            #region 自定义查询
            if (!string.IsNullOrEmpty(houseId))
            {
                strSql.Append("   drop table #House;                                                                                          ");
            }
            #endregion
            DataTable dt = new DataTable();
            DataSource.Query(strSql.ToString(), null, dt);
            Excel excel = new Excel();
            // The finished table and dbTableName are handed to Excel.ToExcel, and the method
            // returns nothing.
            excel.ToExcel(dt,dbTableName);
        }

        /// <summary>
        /// 删除预收应付款数据
        /// </summary>
        /// <param name="ids">批量ID，格式，用逗号分开  </param>
        /// <returns>小于0为执行失败，大于等于0为受影响的记录个数</returns>
        public int Delete(string ids)
        {
            ids = ToIdList(ids);
            StringBuilder strSql = new StringBuilder();
            // Deleting is soft: IsUse is set to 0. Any row that has received money (PaidChargeSum
            // > 0) is left untouched.
            strSql.AppendFormat(" Update Wygl_Charge_PreShouldPayment Set IsUse = 0 WHERE ID IN ({0}) AND PaidChargeSum <= 0 ", ids);
            ReturnCode rtn = DataSource.Execute(strSql.ToString(), null);
            return rtn.Code;
        }

        /// <summary>
        /// 删除预收应付款数据前检查
        /// </summary>
        /// <param name="ids">批量ID，格式，用逗号分开  </param>
        /// <returns>数据表</returns>
        public DataTable CheckDelete(string ids)
        {
            ids = ToIdList(ids);
            StringBuilder strSql = new StringBuilder();
            // Counts the selected rows that already hold payments, which are the rows Delete would
            // skip. The result is a one-row, one-column table, and a count above 0 means some IDs
            // cannot be deleted.
            strSql.AppendFormat(" SELECT count(*) FROM Wygl_Charge_PreShouldPayment WITH(NOLOCK) WHERE ID IN ({0}) AND PaidChargeSum > 0  ", ids);
            DataTable dt = new DataTable();
            DataSource.Query(strSql.ToString(), null, dt);
            return dt;
        }

        
        /// <summary>
        /// 检查是否已经加入到预收表或者已经预收
        /// </summary>
        /// <param name="id">主键ID</param>
        /// <param name="customerId">客户ID</param>
        /// <param name="houseId">房间ID</param>
        /// <param name="chargeItemId">费用项目</param>
        /// <param name="calcStartDate">计费开始时间</param>
        /// <param name="calcEndDate">计费结束时间</param>
        /// <returns>数据表</returns>
        public DataTable Check(long id,long customerId,long houseId,int chargeItemId,string calcStartDate,string calcEndDate)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@ID", SqlDbType.BigInt, 100, id);
            p.addParameter("@CustomerID", SqlDbType.BigInt, 100, customerId);
            p.addParameter("@HouseID", SqlDbType.BigInt, 100, houseId);
            p.addParameter("@ChargeItemID", SqlDbType.BigInt, 100, chargeItemId);
            p.addParameter("@CalcStartDate", SqlDbType.VarChar, 20, calcStartDate);
            p.addParameter("@CalcEndDate", SqlDbType.VarChar, 20, calcEndDate);
            StringBuilder strSql = new StringBuilder();
            // The single returned cell is 1 when an in-use pre-receivable row has the same
            // customer, house, item and exact start and end dates. It is 2 when there is no such
            // row but a customer charge detail with that key exists. Otherwise it is 3. The
            // pre-receivable table is tested first, so a key present in both tables gives 1.
            strSql.Append(" IF EXISTS(SELECT 1 FROM Wygl_Charge_PreShouldPayment with (nolock) WHERE CustomerID = @CustomerID AND HouseID = @HouseID AND ChargeItemID = @ChargeItemID AND CalcStartDate = @CalcStartDate AND CalcEndDate = @CalcEndDate AND ISUSE = 1) BEGIN SELECT 1 END ");
            strSql.Append(" ELSE IF EXISTS(SELECT * FROM Wygl_Charge_CustomerChargeDetail with (nolock) WHERE CustomerID = @CustomerID AND HouseID = @HouseID AND ChargeItemID = @ChargeItemID AND CalcStartDate = @CalcStartDate AND CalcEndDate = @CalcEndDate) BEGIN SELECT 2 END ELSE BEGIN SELECT 3 END ");
            DataTable dt = new DataTable();
            DataSource.Query(strSql.ToString(), p, dt);
            return dt;
        }

        /// <summary>
        /// 检查是否已经存在未结清的预收应付款
        /// </summary>
        /// <param name="houseId">房号</param>
        /// <param name="customerId">客户ID</param>
        /// <param name="chargeItemId">费用项目</param>
        /// <param name="calcStartDate">计费开始时间</param>
        /// <param name="calcEndDate">计费结束时间</param>
        /// <returns>数据表</returns>
        public DataTable CheckExistPreShouldPay(long houseId, long customerId, int chargeItemId, string calcStartDate, string calcEndDate)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@CustomerID", SqlDbType.BigInt, 100, customerId);
            p.addParameter("@HouseID", SqlDbType.BigInt, 100, houseId);
            p.addParameter("@ChargeItemID", SqlDbType.BigInt, 100, chargeItemId);
            p.addParameter("@CalcStartDate", SqlDbType.VarChar, 20, calcStartDate);
            p.addParameter("@CalcEndDate", SqlDbType.VarChar, 20, calcEndDate);
            StringBuilder strSql = new StringBuilder();
            // Each matching in-use row that is not fully paid yields a row holding 1, and an empty
            // table means none exists.
            strSql.Append(" SELECT 1 FROM Wygl_Charge_PreShouldPayment with (nolock) WHERE CustomerID = @CustomerID AND HouseID = @HouseID AND ChargeItemID = @ChargeItemID AND CalcStartDate = @CalcStartDate AND CalcEndDate = @CalcEndDate AND ISUSE = 1 AND IsPaid != 2  ");
            DataTable dt = new DataTable();
            DataSource.Query(strSql.ToString(), p, dt);
            return dt;
        }




        /// <summary>
        /// 添加或者编辑预收应付款业务
        /// </summary>
        /// <param name="id">预收表主键</param>
        /// <param name="customerId">客户Id</param>
        /// <param name="houseId">房间Id</param>
        /// <param name="chargeItemId">收费项目Id</param>
        /// <param name="calcStartDate">计费开始日期</param>
        /// <param name="calcEndDate">计费结束日期</param>
        /// <param name="shouldPaid">预收款金额</param>
        /// <param name="remark">备注</param>
        /// <returns>小于0为执行失败，大于等于0为受影响的记录个数</returns>
        public int AddOrEdit(long id,long customerId,long houseId,int chargeItemId,string calcStartDate,string calcEndDate,decimal shouldPaid,string remark)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@ID", SqlDbType.BigInt, 100, id);
            p.addParameter("@CustomerID", SqlDbType.BigInt, 100, customerId);
            p.addParameter("@HouseID", SqlDbType.BigInt, 100, houseId);
            p.addParameter("@ChargeItemID", SqlDbType.BigInt, 100, chargeItemId);
            p.addParameter("@CalcStartDate", SqlDbType.VarChar, 20, calcStartDate);
            p.addParameter("@CalcEndDate", SqlDbType.VarChar, 20, calcEndDate);
            p.addParameter("@ShouldPaid", SqlDbType.Decimal, 4, shouldPaid);
            p.addParameter("@Remark", SqlDbType.VarChar, 1000, remark);
            StringBuilder strSql = new StringBuilder();
            // An id above 0 edits that row, and any other id inserts a new one.
            if (id > 0)
            {
                // The log row is written before the UPDATE so that its summary can read the old
                // ShouldPaid next to the new amount.
                strSql.Append(" INSERT INTO Wygl_Charge_PreShouldPayOpLog(HouseID,Summary,UserID,CreateTime,PreShouldPayID) ");
                strSql.AppendFormat(" SELECT HouseID,CASE IsPaid WHEN 0 THEN '未缴款' WHEN 1 THEN '部分缴款' END + '的预收应收金额从' + CAST(ShouldPaid AS VARCHAR(100)) +'调整到了' + CAST({0} AS VARCHAR(100)) AS 'Summary',",shouldPaid);
                // The current SystemUsers.UserID is formatted into the text as the log's user.
                strSql.AppendFormat("{0} AS 'UserID',GETDATE() AS 'CreateTime',ID AS 'PreShouldPayID' FROM Wygl_Charge_PreShouldPayment WHERE ID = {1}; ", BelleRia.Ado.SystemUsers.UserID, id);
                strSql.Append(" UPDATE Wygl_Charge_PreShouldPayment SET CustomerID = @CustomerID,HouseID = @HouseID,");
                strSql.Append(" ChargeItemID = @ChargeItemID,CalcStartDate = @CalcStartDate,CalcEndDate = @CalcEndDate,");
                strSql.Append(" Remark = @Remark,ShouldPaid = @ShouldPaid,UpdateTime = GETDATE(), ");
                // IsPaid is recomputed from the money already paid against the new amount. With
                // 300 paid, a new ShouldPaid of 500 gives 1 and a new ShouldPaid of 300 gives 2.
                // With nothing paid, the result is always 0.
                strSql.Append(" IsPaid = (CASE WHEN PaidChargeSum = 0 THEN 0 WHEN @ShouldPaid > PaidChargeSum THEN 1 ELSE 2 END) ");
                strSql.Append(" WHERE ID = @ID; ");
            }
            else
            {
                // A new row starts unpaid, with IsPaid 0, PaidChargeSum 0 and an empty
                // ChargeSource.
                strSql.Append(" INSERT INTO [dbo].[Wygl_Charge_PreShouldPayment] ");
                strSql.Append(" (CustomerID,HouseID,ChargeItemID,CalcStartDate,CalcEndDate,ShouldPaid, ");
                strSql.Append(" IsPaid,ChargeSource,Remark,UserID,PaidChargeSum,PrecinctID) ");
                strSql.Append(" VALUES (@CustomerID,@HouseID,@ChargeItemID,@CalcStartDate,@CalcEndDate,@ShouldPaid,0,'',@Remark, ");
                // PrecinctID is taken from the house: the first character of its AncestorID is
                // dropped, its own ID is appended, and the element at index 2 of the '|'-separated
                // result is used.
                strSql.AppendFormat(" {0}, 0,(SELECT dbo.Get_StrArrayStrOfIndex(SUBSTRING(AncestorID, 2,LEN(AncestorID) - 1) + CONVERT(VARCHAR(10), ID),'|', 2) FROM CRM_HouseInfo WHERE ID = @HouseID) ) ", BelleRia.Ado.SystemUsers.UserID);
            }
           
            ReturnCode rtn = DataSource.Execute(strSql.ToString(), p);
            return rtn.Code;
        }

        /// <summary>
        /// 预应收转预收
        /// </summary>
        /// <param name="preShouldPayId">预收应收表主键</param>
        /// <param name="customerId">客户Id</param>
        /// <param name="actualPaid">实收金额</param>
        /// <returns>小于0为执行失败，大于等于0为受影响的记录个数</returns>
        public int UpdateActualPaid(long preShouldPayId,long customerId,decimal actualPaid)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append(" DECLARE @preShouldPay BIGINT;DECLARE @prePay BIGINT; ");
            // @preShouldPay is set only for an in-use row of this customer that is not fully paid.
            // Otherwise it stays NULL, and the link inserted at the end records NULL.
            strSql.AppendFormat(" SELECT  TOP 1 @preShouldPay = ID FROM Wygl_Charge_PreShouldPayment with (nolock) WHERE ID = {0} AND CustomerID = {1} AND IsPaid != 2 AND IsUse = 1; ", preShouldPayId, customerId);
            // Logging runs before the update so the summary shows the old PaidChargeSum and the
            // sum after actualPaid is added.
            strSql.Append(" INSERT INTO Wygl_Charge_PreShouldPayOpLog(HouseID,Summary,UserID,CreateTime,PreShouldPayID) ");
            strSql.AppendFormat(" SELECT HouseID,CASE IsPaid WHEN 0 THEN '未缴款' WHEN 1 THEN '部分缴款' END + '的预收实收金额从' + CAST(PaidChargeSum AS VARCHAR(100)) +'调整到了' + CAST((PaidChargeSum + {0}) AS VARCHAR(100)) AS 'Summary',", actualPaid);
            strSql.AppendFormat("{0} AS 'UserID',GETDATE() AS 'CreateTime',ID AS 'PreShouldPayID' FROM Wygl_Charge_PreShouldPayment with (nolock) WHERE ID = {1} AND CustomerID = {2} AND IsPaid != 2; ", BelleRia.Ado.SystemUsers.UserID, preShouldPayId, customerId);
            // In SQL Server, every SET expression reads the pre-update values, so the IsPaid CASE
            // adds actualPaid again. For example, ShouldPaid 500, PaidChargeSum 200 and actualPaid
            // 300 give 500 >= 500, which is 2.
            strSql.AppendFormat(" UPDATE Wygl_Charge_PreShouldPayment SET PaidChargeSum = PaidChargeSum + {0},PaidDate = GETDATE(), ", actualPaid);
            strSql.AppendFormat(" IsPaid = (CASE WHEN PaidChargeSum + {0} >= ShouldPaid THEN 2 WHEN PaidChargeSum + {0} > 0 THEN 1 ELSE 0 END),UpdateTime = GETDATE() ", actualPaid);
            strSql.AppendFormat(" WHERE ID = {0} AND CustomerID = {1} AND IsPaid != 2 AND IsUse = 1; ", preShouldPayId, customerId);
            // House and item are read without an IsPaid filter, so they are found even after this
            // call has just made the row fully paid.
            strSql.AppendFormat(" DECLARE @houseid BIGINT,@chargeitemid INT; SELECT @houseid = HouseID,@chargeitemid = ChargeItemID FROM Wygl_Charge_PreShouldPayment WHERE ID = {0} AND CustomerID = {1};", preShouldPayId,customerId);
            // The newest prepayment detail for the same house, item and customer, ordered by
            // OperatorDate, is taken. That detail must already be recorded, or @prePay stays NULL
            // in the link.
            strSql.AppendFormat(" SELECT TOP 1 @prePay = ID FROM Wygl_Charge_PrePaymentDetail with (nolock) WHERE HouseID = @houseid AND ChargeItemID = @chargeitemid AND CustomerID = {0} ORDER BY OperatorDate DESC; ", customerId);
            strSql.Append(" INSERT INTO Wygl_Charge_PrePaymentToPreShouldPay(PreShouldPayID,PrePaymentID) VALUES(@preShouldPay,@prePay); ");
            ReturnCode rtn = DataSource.Execute(strSql.ToString(), null);
            return rtn.Code;
        }

        /// <summary>
        /// 预应收转预收批量
        /// </summary>
        /// <param name="preShouldPayId">预收表主键</param>
        /// <param name="customerId">客户Id</param>
        /// <param name="actualPaid">实收总金额</param>
        /// <returns>小于0为执行失败，大于等于0为受影响的记录个数</returns>
        public int UpdateActualPaidIds(string preShouldPayId, long customerId, decimal actualPaid)
        {
            // Applies the batch version of the conversion: every listed row becomes fully paid,
            // and each one is linked to a single prepayment detail.
            preShouldPayId = ToIdList(preShouldPayId);
            StringBuilder strSql = new StringBuilder();
            strSql.Append(" DECLARE @preShouldPay BIGINT;DECLARE @prePay BIGINT; ");
            // House and item come from one of the listed rows (TOP 1 without ORDER BY). Only that
            // pair is used to find the prepayment detail that every listed ID is linked to.
            strSql.AppendFormat(" DECLARE @houseid BIGINT,@chargeitemid INT; SELECT TOP 1 @houseid = HouseID,@chargeitemid = ChargeItemID FROM Wygl_Charge_PreShouldPayment WHERE ID IN ({0}) AND CustomerID = {1};", preShouldPayId, customerId);
            strSql.AppendFormat(" SELECT TOP 1 @prePay = ID FROM Wygl_Charge_PrePaymentDetail with (nolock) WHERE HouseID = @houseid AND ChargeItemID = @chargeitemid AND CustomerID = {0} ORDER BY OperatorDate DESC; ", customerId);
            // One link row is inserted per ID produced by f_splitstr from the filtered list, each
            // pointing at the same @prePay.
            strSql.Append(" INSERT INTO Wygl_Charge_PrePaymentToPreShouldPay(PreShouldPayID,PrePaymentID) SELECT f1,@prePay FROM dbo.f_splitstr('" + preShouldPayId + "',','); ");
            // Each link's Money is the outstanding amount, and it must be computed before the
            // UPDATE below sets PaidChargeSum to ShouldPaid, which would make it 0. For example,
            // ShouldPaid 800 and PaidChargeSum 300 store 500.
            strSql.AppendFormat(" UPDATE a SET a.Money = b.ShouldPaid-b.PaidChargeSum FROM Wygl_Charge_PrePaymentToPreShouldPay a WITH (NOLOCK) LEFT JOIN Wygl_Charge_PreShouldPayment b WITH (NOLOCK) ON a.PreShouldPayID = b.ID WHERE b.ID IN ({0}); ", preShouldPayId);
            // The rows are marked fully paid outright. The amount settled per row is what the link
            // Money above recorded, which UpdateActualPaidBack later subtracts.
            strSql.AppendFormat(" UPDATE Wygl_Charge_PreShouldPayment SET PaidChargeSum = ShouldPaid,PaidDate = GETDATE(), ");
            strSql.AppendFormat(" IsPaid =2,UpdateTime = GETDATE() ");
            strSql.AppendFormat(" WHERE ID IN ({0}) AND CustomerID = {1} AND IsPaid != 2 AND IsUse = 1; ", preShouldPayId, customerId);
            ReturnCode rtn = DataSource.Execute(strSql.ToString(), null);
            return rtn.Code;
        }
        

        /// <summary>
        /// 实收退款
        /// </summary>
        /// <param name="prepaymentId">预收退款明细表ID</param>
        /// <returns>小于0为执行失败，大于等于0为受影响的记录个数</returns>
        public int UpdateActualPaidBack(long prepaymentId)
        {
            StringBuilder strSql = new StringBuilder();
            // The number of links held by this prepayment decides how the payment is undone. More
            // than one link comes from a batch conversion.
            strSql.AppendFormat(" SELECT COUNT(1) FROM Wygl_Charge_PrePaymentToPreShouldPay with (nolock) WHERE PrePaymentID = {0} ", prepaymentId);
            DataTable dt = new DataTable();
            DataSource.Query(strSql.ToString(), null, dt);
            #region 当查询到结果数据多于1条时执行
            // Handles the multi-link branch: each linked row loses its own link Money, and IsPaid
            // is worked out from the same difference. For example, PaidChargeSum 800 minus Money
            // 500 leaves 300, which is 1. No log entry is written in this branch.
            if (dt.Rows.Count > 0 && PublicFuction.CNullToInt(dt.Rows[0][0]) > 1)
            {
                strSql = new StringBuilder();
                strSql.Append(" DECLARE @preShouldPay BIGINT;DECLARE @actualPay DECIMAL; ");
                strSql.AppendFormat(" UPDATE a SET a.PaidChargeSum = a.PaidChargeSum - b.Money,a.IsPaid = (CASE WHEN a.PaidChargeSum - b.Money >= a.ShouldPaid THEN 2 WHEN a.PaidChargeSum - b.Money > 0 THEN 1 ELSE 0 END),UpdateTime = GETDATE() FROM  Wygl_Charge_PreShouldPayment a WITH (NOLOCK) LEFT JOIN Wygl_Charge_PrePaymentToPreShouldPay b WITH (NOLOCK) ON a.ID = b.PreShouldPayID WHERE b.PrePaymentID = {0} ", prepaymentId);
                // Removing the links means that a repeat call for the same prepayment finds a
                // count of 0, leaves @preShouldPay NULL, and updates no row.
                strSql.AppendFormat(" DELETE FROM  Wygl_Charge_PrePaymentToPreShouldPay WHERE PrePaymentID = {0} ", prepaymentId);
            }
            #endregion
            #region 当查询到结果数据只有0或1条时执行
            else
            {
                strSql = new StringBuilder();
                strSql.Append(" DECLARE @preShouldPay BIGINT;DECLARE @actualPay DECIMAL; ");
                // Handles the zero-or-one-link branch: the paid amount is reduced by the
                // prepayment detail's OccurBalance, and with no link the update matches nothing.
                strSql.AppendFormat(" SELECT @preShouldPay = PreShouldPayID FROM Wygl_Charge_PrePaymentToPreShouldPay with (nolock) WHERE PrePaymentID = {0} ", prepaymentId);
                // @actualPay holds the negated OccurBalance, so adding it subtracts the refunded
                // amount.
                strSql.AppendFormat(" SELECT @actualPay = -OccurBalance FROM Wygl_Charge_PrePaymentDetail with (nolock) WHERE ID = {0} ", prepaymentId);
                strSql.Append(" INSERT INTO Wygl_Charge_PreShouldPayOpLog(HouseID,Summary,UserID,CreateTime,PreShouldPayID) ");
                // The log is written before the update so it can show the old PaidChargeSum beside
                // the clamped new value.
                strSql.AppendFormat(" SELECT HouseID,CASE IsPaid WHEN 0 THEN '未缴款' WHEN 1 THEN '部分缴款' END + '的预收实收金额从' + CAST(PaidChargeSum AS VARCHAR(100)) +'调整到了' + CAST(((CASE WHEN PaidChargeSum + @actualPay >0 THEN PaidChargeSum + @actualPay ELSE 0 END)) AS VARCHAR(100)) AS 'Summary',");
                strSql.AppendFormat("{0} AS 'UserID',GETDATE() AS 'CreateTime',ID AS 'PreShouldPayID' FROM Wygl_Charge_PreShouldPayment with (nolock) WHERE ID = @preShouldPay; ", BelleRia.Ado.SystemUsers.UserID);
                // PaidChargeSum never goes below 0. For example, 200 paid and an OccurBalance of
                // 300 give -100, which is stored as 0 with IsPaid 0.
                strSql.AppendFormat(" UPDATE Wygl_Charge_PreShouldPayment SET PaidChargeSum = (CASE WHEN PaidChargeSum + @actualPay >0 THEN PaidChargeSum + @actualPay ELSE 0 END),PaidDate = GETDATE(), ");
                strSql.AppendFormat(" IsPaid = (CASE WHEN PaidChargeSum + @actualPay >= ShouldPaid THEN 2 WHEN PaidChargeSum + @actualPay > 0 THEN 1 ELSE 0 END),UpdateTime = GETDATE() ");
                strSql.Append(" WHERE ID = @preShouldPay ; ");
                strSql.AppendFormat(" DELETE FROM  Wygl_Charge_PrePaymentToPreShouldPay WHERE PrePaymentID = {0} ", prepaymentId);
            }
            #endregion
            ReturnCode rtn = DataSource.Execute(strSql.ToString(), null);
            return rtn.Code;
        }

        /// <summary>
        /// 获取调整日志数据
        /// </summary>
        /// <param name="houseId">房间ID</param>
        /// <param name="start">起始ID</param>
        /// <param name="end">结束ID</param>
        /// <returns>数据表</returns>
        public DataTable GetLog(string houseId,int start,int end)
        {
            // Applies the same house expansion through #House as the list view. start and end are
            // row numbers taken in log ID order, not log IDs.
            houseId = ToIdList(houseId);
            StringBuilder strSql = new StringBuilder();
            #region 自定义查询
            if (!string.IsNullOrEmpty(houseId))
            {
                strSql.Append(" create table #House(HouseID	bigint); ");
                strSql.AppendFormat(" ;with cte as (select ID from CRM_HouseInfo with (nolock) where ID IN(SELECT F1 FROM dbo.f_splitstr('{0}',','))  ", houseId);
                strSql.Append(" union all   select b.ID from CRM_HouseInfo b  ");
                strSql.Append(" with (nolock) inner join cte c on b.ParentID = c.ID )   ");
                strSql.Append(" insert #House select ID from cte;       ");
            }
            #endregion
            // Rows are numbered by log ID, so the pages list the entries in the order they were
            // written.
            strSql.Append(" SELECT ROW_NUMBER() OVER (ORDER BY a.ID) AS OrderNumber, b.ResName,a.Summary,a.CreateTime,c.UserName ");
            strSql.Append(" INTO #temp FROM dbo.Wygl_Charge_PreShouldPayOpLog a WITH(NOLOCK) ");
            strSql.Append(" LEFT JOIN dbo.CRM_HouseInfo b WITH(NOLOCK) ON a.HouseID = b.ID ");
            strSql.Append(" LEFT JOIN dbo.System_Users c WITH(NOLOCK) ON a.UserID = c.UserID ");
            #region 自定义查询
            if (!string.IsNullOrEmpty(houseId))
            {
                strSql.Append("   inner JOIN #House cte on cte.HouseID = a.HouseID                                                           ");
            }
            #endregion
            // Only the requested page is returned, with no total count, and #temp is dropped in
            // the same batch.
            strSql.AppendFormat(" SELECT * FROM #temp WITH(NOLOCK) WHERE OrderNumber BETWEEN {0} AND {1}; DROP TABLE #temp; ", start, end);
            DataTable dt = new DataTable();
            DataSource.Query(strSql.ToString(), null, dt);
            return dt;
        }

        /// <summary>
        /// 核销费用项目
        /// </summary>
        /// <param name="customerId">客户ID</param>
        /// <param name="houseId">房间ID</param>
        /// <param name="chargeItemId">收费项目ID</param>
        /// <param name="chargeId">非当前费用主键</param>
        /// <param name="calcType">计费方式</param>
        /// <param name="calcStartDate">计费开始时间</param>
        /// <param name="calcEndDate">计费结束时间</param>
        /// <param name="remark">备注</param>
        /// <returns></returns>
        public int Calc(long customerId, long houseId, int chargeItemId, int chargeId, int calcType, string calcStartDate, string calcEndDate,string remark)
        {
            // Calc hands all the work to the Wygl_Charge_PreShouldPaymentCalc stored procedure,
            // which receives these values plus the current SystemUsers.UserID, and returns its
            // ReturnCode.Code.
            ParameterList p = new ParameterList();
            p.addParameter("@CustomerID", SqlDbType.BigInt, 20, customerId);
            p.addParameter("@HouseID", SqlDbType.BigInt, 20, houseId);
            p.addParameter("@ChargeItemID", SqlDbType.Int, 20, chargeItemId);
            p.addParameter("@ChargeID", SqlDbType.Int, 20, chargeId);
            p.addParameter("@CalcType", SqlDbType.Int, 20, calcType);
            p.addParameter("@CalcStartDate", SqlDbType.VarChar, 20, calcStartDate);
            p.addParameter("@CalcEndDate", SqlDbType.VarChar, 20, calcEndDate);
            p.addParameter("@Remark", SqlDbType.VarChar, 1000, remark);
            p.addParameter("@UserID", SqlDbType.BigInt, 20, BelleRia.Ado.SystemUsers.UserID);
            ReturnCode rtn = DataSource.Execute("Wygl_Charge_PreShouldPaymentCalc", p);
            return rtn.Code;
        }
    }
}
