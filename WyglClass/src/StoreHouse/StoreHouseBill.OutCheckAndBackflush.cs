/*
 * Wraps stored procedures and direct queries for storehouse bills: checking and unchecking
 * out-bills, backflush and red offset of in- and out-bills and undoing them, print queries, user
 * and department lookups, and a material-code change on detail lines. Most methods follow one
 * pattern: build a ParameterList, call DataSource.RunProc or DataSource.Query, then turn known
 * negative return codes into Chinese Summary text on the ReturnCode. OutBillUnCheck and
 * AdjustMaterial first call IsBackflushOrRedOffset and stop with -9100 when a detail line of the
 * bill has already been backflushed or offset. Three Bind methods read one System_ParamValue group
 * each and render it as a named checkbox group into a PlaceHolder. AdjustMaterial builds one
 * transactional SQL batch that records the outcome of each detail line in a temp table and reads
 * those rows back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using BelleRia;
using BelleRia.Base;

namespace WyglClass.StoreHouse
{
    public partial class StoreHouseBill : BusinessBase
    {
        #region 出库审核
        /// <summary>
        /// 出库审核
        /// </summary>
        /// <param name="BillID">业务单据ID(出库单ID)</param>
        /// <param name="CheckUserID">出库审核者ID</param>
        /// <param name="UpdateUserID">修改者ID</param>
        /// <returns>
        /// 0 成功 ,-1 发生异常,-9010 其他错误
        /// </returns>
        public int OutBillCheck(string BillID, string CheckUserID, string UpdateUserID)
        {
            // The three IDs are bound as BigInt, so the caller must pass numeric text. The method
            // returns only the integer code, and the Summary text set below stays on this local
            // ReturnCode, so callers must map the codes to messages themselves.
            ParameterList Param = new ParameterList();
            Param.addParameter("@OutBillID", SqlDbType.BigInt, 8, BillID);
            Param.addParameter("@CheckUserID", SqlDbType.BigInt, 8, CheckUserID);
            Param.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, UpdateUserID);
            // SH_OutStoreHouseBill_Check decides the result. Per the summary, 0 means success and
            // -1 an exception; the cases below cover the procedure's business refusals.
            ReturnCode objReturnCode = DataSource.RunProc("SH_OutStoreHouseBill_Check", Param);

            int returnCode = objReturnCode.Code;
            // Any code not listed here, including 0 and -1, keeps whatever Summary the data layer
            // set.
            switch (returnCode)
            {
                case -9030:
                    objReturnCode.Summary = "来自入库ID不明确，不能进行出库审核";
                    break;
                case -9020:
                    objReturnCode.Summary = "只有领料出库、其它出库，才能进行出库审核";
                    break;
                case -9010:
                    objReturnCode.Summary = "出库单已审核，不能再次审核";
                    break;
                default:
                    break;
            }
            return objReturnCode.Code;
        }
        #endregion

        #region 出库反审核
        /// <summary>
        /// 出库反审核
        /// </summary>
        /// <param name="BillID">业务单据ID(出库单ID)</param>
        /// <param name="UpdateUserID">修改者ID</param>
        /// <returns>
        /// 0 成功 ,-1 发生异常,-9010 其他错误
        /// </returns>
        public int OutBillUnCheck(string BillID, string UpdateUserID)
        {
            // The bill is refused before any other check when one of its detail lines is the
            // source of a backflush or red-offset line. -9100 is returned directly and is not one
            // of the procedure's codes.
            if (IsBackflushOrRedOffset(BillID))
            {
                return -9100;
            }

            //出库单被退货不能够反审核
            ReturnCode objRCode = new ReturnCode();
            // A result of 1 means a return bill exists for this out-bill, so the return bill must
            // be deleted first. Any other value lets the uncheck go ahead.
            int rntrn = new MaterialReturned().IsRetunedBill(BillID);
            if (rntrn == 1)
            {
                // This ReturnCode exists only to carry the refusal code. The caller receives just
                // the integer -9030, not the message.
                objRCode.Code = -9030;
                objRCode.Summary = "出库单已被退货，请先删除退货单后再反审核";
                return objRCode.Code;
            }

            ParameterList Param = new ParameterList();
            Param.addParameter("@OutBillID", SqlDbType.BigInt, 8, BillID);
            Param.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, UpdateUserID);
            // This replaces the local ReturnCode with the procedure's result, so the procedure's
            // code is what the method returns.
            objRCode = DataSource.RunProc("SH_OutStoreHouseBill_UnCheck", Param);

            int returnCode = objRCode.Code;
            // -9020 and -9010 get messages; every other code is returned unchanged.
            switch (returnCode)
            {
                case -9020:
                    objRCode.Summary = "只有领料出库、其它出库，才能进行出库反审核";
                    break;
                case -9010:
                    objRCode.Summary = "出库单未审核，不能反审核";
                    break;

            }
            return objRCode.Code;
        }
        #endregion

        #region 绑定用料分类
        /// <summary>
        /// Renders the checkbox group named MaterialUsage from the System_ParamValue rows of one
        /// ParamTypeID, in OrderID order. Because every box shares the same name, a form post sends
        /// all checked ParamValue values under that single name.
        /// </summary>
        public void BindMaterialUsage(PlaceHolder ph)
        {
            DataTable SourceTable = new DataTable();
            string strSql = " Select * From System_ParamValue   with (nolock) Where ParamTypeID='90100630' order by OrderID \n";
            DataSource.Query(strSql, null, SourceTable);
            // SourceTable was created just above, so this test always passes. When the query
            // returns no rows, the placeholder gets nothing at all, not even the select-all links.
            if (SourceTable != null)
            {
                if (SourceTable.Rows.Count > 0)
                {
                    // Emits the global CheckedAll and UnCheckedAll functions once, before the
                    // boxes. BindBuyClass and BindBuyType emit the same two functions with
                    // identical bodies, so several groups on one page still behave the same.
                    ph.Controls.Add(new LiteralControl("<script language=\"javascript\">function CheckedAll(name){var objs = document.getElementsByName(name); for(var i=0; i<objs.length; i++){objs[i].checked = true;}}function UnCheckedAll(name){var objs = document.getElementsByName(name);for(var i=0; i<objs.length; i++){objs[i].checked = false;}}</script>"));
                    // Each link passes the group name, so it toggles only the boxes whose name
                    // attribute is MaterialUsage.
                    ph.Controls.Add(new LiteralControl("<a href='javascript:CheckedAll(\"MaterialUsage\")'>全选</a> <a href='javascript:UnCheckedAll(\"MaterialUsage\")'>不全选</a><br/>"));
                }
                for (int i = 0; i < SourceTable.Rows.Count; i++)
                {
                    // The id is MaterialUsage_ followed by the ParamValue, and the label's for
                    // attribute uses the same text. That pairing lets a click on the label toggle
                    // its checkbox, so the value must stay the same in both places.
                    ph.Controls.Add(new LiteralControl("<input type=\"checkbox\" class=\"CheckBox\" name=\"MaterialUsage\"  value=\"" + SourceTable.Rows[i]["ParamValue"].ToString() + "\" id=\"MaterialUsage_" + SourceTable.Rows[i]["ParamValue"].ToString() + "\"><Label for=\"MaterialUsage_" + SourceTable.Rows[i]["ParamValue"].ToString() + "\">" + SourceTable.Rows[i]["ParamValueName"].ToString() + "</Label>"));
                }
            }
        }
        #endregion

        #region 绑定物资分类
        /// <summary>
        /// Same rendering as BindMaterialUsage, for another ParamTypeID, with the group and id
        /// prefix BuyClass.
        /// </summary>
        public void BindBuyClass(PlaceHolder ph)
        {
            DataTable SourceTable = new DataTable();
            string strSql = " Select * From System_ParamValue   with (nolock) Where ParamTypeID='90100655' order by OrderID \n";
            DataSource.Query(strSql, null, SourceTable);
            if (SourceTable != null)
            {
                if (SourceTable.Rows.Count > 0)
                {
                    ph.Controls.Add(new LiteralControl("<script language=\"javascript\">function CheckedAll(name){var objs = document.getElementsByName(name); for(var i=0; i<objs.length; i++){objs[i].checked = true;}}function UnCheckedAll(name){var objs = document.getElementsByName(name);for(var i=0; i<objs.length; i++){objs[i].checked = false;}}</script>"));
                    ph.Controls.Add(new LiteralControl("<a href='javascript:CheckedAll(\"BuyClass\")'>全选</a> <a href='javascript:UnCheckedAll(\"BuyClass\")'>不全选</a><br/>"));
                }
                for (int i = 0; i < SourceTable.Rows.Count; i++)
                {
                    // The BuyClass_ id prefix keeps these ids distinct from other groups' ids on
                    // the same page, as long as ParamValue is unique within the group.
                    ph.Controls.Add(new LiteralControl("<input type=\"checkbox\" class=\"CheckBox\" name=\"BuyClass\"  value=\"" + SourceTable.Rows[i]["ParamValue"].ToString() + "\" id=\"BuyClass_" + SourceTable.Rows[i]["ParamValue"].ToString() + "\"><Label for=\"BuyClass_" + SourceTable.Rows[i]["ParamValue"].ToString() + "\">" + SourceTable.Rows[i]["ParamValueName"].ToString() + "</Label>"));
                }
            }
        }
        #endregion

        #region 绑定收货类型
        /// <summary>
        /// Same rendering as BindMaterialUsage, for a third ParamTypeID, with the group and id
        /// prefix BuyType.
        /// </summary>
        public void BindBuyType(PlaceHolder ph)
        {
            DataTable SourceTable = new DataTable();
            string strSql = " Select * From System_ParamValue   with (nolock) Where ParamTypeID='30502001' order by OrderID \n";
            DataSource.Query(strSql, null, SourceTable);
            if (SourceTable != null)
            {
                if (SourceTable.Rows.Count > 0)
                {
                    ph.Controls.Add(new LiteralControl("<script language=\"javascript\">function CheckedAll(name){var objs = document.getElementsByName(name); for(var i=0; i<objs.length; i++){objs[i].checked = true;}}function UnCheckedAll(name){var objs = document.getElementsByName(name);for(var i=0; i<objs.length; i++){objs[i].checked = false;}}</script>"));
                    ph.Controls.Add(new LiteralControl("<a href='javascript:CheckedAll(\"BuyType\")'>全选</a> <a href='javascript:UnCheckedAll(\"BuyType\")'>不全选</a><br/>"));
                }
                for (int i = 0; i < SourceTable.Rows.Count; i++)
                {
                    // The label text comes from ParamValueName, while the posted value comes from
                    // ParamValue.
                    ph.Controls.Add(new LiteralControl("<input type=\"checkbox\" class=\"CheckBox\" name=\"BuyType\"  value=\"" + SourceTable.Rows[i]["ParamValue"].ToString() + "\" id=\"BuyType_" + SourceTable.Rows[i]["ParamValue"].ToString() + "\"><Label for=\"BuyType_" + SourceTable.Rows[i]["ParamValue"].ToString() + "\">" + SourceTable.Rows[i]["ParamValueName"].ToString() + "</Label>"));
                }
            }
        }
        #endregion
        #region 单据是否已审核
        /// <summary>
        /// 单据是否已审核
        /// </summary>
        /// <param name="BillID">单据ID</param>
        /// <returns></returns>
        public bool IsBillCheck(string BillID)
        {
            // Reads IsCheck for a single bill ID.
            string strSql = "SELECT IsCheck FROM SH_StoreHouseBill   with (nolock) WHERE ID=@BillID \r\n";
            ParameterList Param = new ParameterList();
            Param.addParameter("@BillID", SqlDbType.BigInt, 8, BillID);
            DataTable dt = new DataTable();
            DataSource.Query(strSql, Param, dt);
            // A missing bill gives no rows and therefore false.
            if (dt.Rows.Count > 0)
            {
                // Only a value whose text is exactly "1" counts as checked. Any other text,
                // including an empty string from DBNull, returns false.
                if (dt.Rows[0]["IsCheck"].ToString() == "1")
                {
                    return true;
                }
            }
            return false;
        }
        #endregion
        #region 获取部门部门
        /// <summary>
        /// 获取部门部门
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public DataTable GetDepartment(string userId)
        {
            // The left join keeps the user's row even when no department matches, and the
            // department fields are then null. An unknown user gives an empty table.
            // departmentName is taken from the department's AncestorName column.
            string strSql = "select a.departmentId,b.AncestorName departmentName from system_users a   with (nolock)   \nleft join system_Department b   with (nolock) on a.departmentID=b.departmentID \nwhere a.userId=@UserId";
            ParameterList Param = new ParameterList();
            Param.addParameter("@UserId", SqlDbType.BigInt, 8, userId);
            DataTable dt = new DataTable();
            DataSource.Query(strSql, Param, dt);
            return dt;
        }
        #endregion

        #region 回冲   新增
        /// <summary>
        /// 回冲   新增
        /// </summary>
        /// <param name="billId"></param>
        /// <param name="inOutUserID"></param>
        /// <param name="inOutOpDate"></param>
        /// <param name="invoiceNo"></param>
        /// <param name="manuBillNo"></param>
        /// <param name="remark"></param>
        /// <param name="saveStr"></param>
        /// <param name="opUserId"></param>
        /// <returns></returns>
        public ReturnCode Backflush(string billId, string inOutUserID, string inOutOpDate, string invoiceNo, string manuBillNo, string remark, string saveStr, string opUserId, string open)
        {
            // Every argument is text that the data layer converts to the declared SQL type.
            // inOutOpDate must therefore parse as a date, and the IDs as numbers. saveStr carries
            // the detail lines that SH_Backflush parses, and it is limited by the parameter size
            // of 4000. open is passed through unchanged.
            ParameterList Param = new ParameterList();
            //单据ID
            Param.addParameter("@InBillID", SqlDbType.BigInt, 8, billId);
            //领取人
            Param.addParameter("@InOutUserID", SqlDbType.BigInt, 8, inOutUserID);
            //领取日期
            Param.addParameter("@InOutOpDate", SqlDbType.DateTime, 8, inOutOpDate);
            //发票号码
            Param.addParameter("@InvoiceNo", SqlDbType.VarChar, 100, invoiceNo);
            //生产单号
            Param.addParameter("@ManuBillNo", SqlDbType.VarChar, 100, manuBillNo);
            //备注
            Param.addParameter("@Remark", SqlDbType.VarChar, 255, remark);
            //回冲的详细信息
            Param.addParameter("@DetailInfo", SqlDbType.VarChar, 4000, saveStr);
            //操作人ID
            Param.addParameter("@OpUserID", SqlDbType.BigInt, 8, opUserId);
            //处理批次（回冲入库单，另开新单保存）
            Param.addParameter("@Open", SqlDbType.VarChar, 100, open);

            //调用存储过程
            ReturnCode objReturnCode = DataSource.RunProc("SH_Backflush", Param);
            //失败  
            if (objReturnCode.Code == -9000)
                objReturnCode.Summary = @"入库单不存在";
            // Each code is tested by its own if, but a code can match only one of them. -9001 and
            // -9004 end up with the same message.
            if (objReturnCode.Code == -9001)
                objReturnCode.Summary = @"不是估价入库不能回冲";
            if (objReturnCode.Code == -9002)
                objReturnCode.Summary = @"入库单未审核，不能回冲";
            // -9003 and -9008 cover the month-end rules: this month is already closed, or last
            // month is not yet closed.
            if (objReturnCode.Code == -9003)
                objReturnCode.Summary = @"该月已月结";
            if (objReturnCode.Code == -9008)
                objReturnCode.Summary = @"上月未月结";
            if (objReturnCode.Code == -9004)
                objReturnCode.Summary = @"不是估价入库不能回冲";
            if (objReturnCode.Code == -9005)
                objReturnCode.Summary = @"当月入库的不能回冲";
            // -9006 and -9007 refuse when the batch is not closed or when an out-bill already uses
            // the batch.
            if (objReturnCode.Code == -9006)
                objReturnCode.Summary = @"该批次没有月结，不能回冲";
            if (objReturnCode.Code == -9007)
                objReturnCode.Summary = @"存在使用批次出库，不能回冲";
            // Codes without a message, including success, come back with the procedure's own
            // Summary.
            return objReturnCode;
        }
        #endregion

        #region 删除回冲信息   （已经被出库的回冲入库记录不能被删除）
        /// <summary>
        /// 删除回冲信息
        /// 已经被出库的回冲入库记录不能被删除
        /// </summary>
        /// <param name="billId"></param>
        /// <param name="opUserId"></param>
        /// <returns></returns>
        public ReturnCode UnBackflush(string billId, string opUserId)
        {
            // This overload sends only the bill ID and operator, so SH_UnBackflush receives no
            // @DetailID, @OpType or @Open. Only -9001 gets a message.
            ParameterList Param = new ParameterList();
            //单据ID
            Param.addParameter("@InBillID", SqlDbType.BigInt, 8, billId);
            //操作人ID
            Param.addParameter("@OpUserID", SqlDbType.BigInt, 8, opUserId);
            //调用存储过程
            ReturnCode objReturnCode = DataSource.RunProc("SH_UnBackflush", Param);
            //失败  
            if (objReturnCode.Code == -9001)
                objReturnCode.Summary = @"蓝字回冲入库已有被出库，不能撤消回冲";
            return objReturnCode;
        }

        /// <summary>
        /// 红冲、回冲撤消
        /// </summary>
        /// <param name="billId"></param>
        /// <param name="opUserId"></param>
        /// <returns></returns>
        public ReturnCode UnBackflush(string billId, string detailId, string opUserId, string open)
        {
            // This overload also sends the detail ID, a fixed @OpType of 3 and the @Open flag, so
            // the same procedure undoes a single red offset or backflush line. Its codes differ
            // from the other overload: here -9000 carries the "already issued" message that -9001
            // carries there.
            ParameterList Param = new ParameterList();
            //单据ID
            Param.addParameter("@InBillID", SqlDbType.BigInt, 8, billId);
            //明细ID
            Param.addParameter("@DetailID", SqlDbType.BigInt, 8, detailId);
            //操作人ID
            Param.addParameter("@OpUserID", SqlDbType.BigInt, 8, opUserId);
            //撤消类型
            Param.addParameter("@OpType", SqlDbType.BigInt, 8, 3);
            //是否打开冲销单
            Param.addParameter("@Open", SqlDbType.VarChar, 100, open);
            //调用存储过程
            ReturnCode objReturnCode = DataSource.RunProc("SH_UnBackflush", Param);
            //失败  
            if (objReturnCode.Code == -9000)
                objReturnCode.Summary = @"蓝字回冲入库已有被出库，不能撤消回冲";
            // -9100 and -9200 are the month-end refusals for this path.
            if (objReturnCode.Code == -9100)
                objReturnCode.Summary = @"该月已月结";
            if (objReturnCode.Code == -9200)
                objReturnCode.Summary = @"上月未月结";

            return objReturnCode;
        }
        #endregion

        #region 查询回冲详细信息
        /// <summary>
        /// 查询回冲详细信息
        /// </summary>
        /// <param name="billId"></param>
        /// <returns></returns>
        public DataTable QueryBackflushDetail(string billId)
        {
            //查询参数
            ParameterList Param = new ParameterList();
            //要查词物资入库的单据ID
            Param.addParameter("@InBillID", SqlDbType.BigInt, 8, billId);
            //查询类型
            Param.addParameter("@queryType", SqlDbType.SmallInt, 8, 2);
            // The same procedure serves both queries; @queryType 2 returns the backflush detail
            // already recorded for the in-bill. The ReturnCode is ignored, so on failure the
            // caller gets whatever the table holds.
            DataTable dt = new DataTable();
            //调用查询存储过程
            ReturnCode objReturnCode = DataSource.RunProc("SH_GetBackflushDetail", Param, dt);
            return dt;
        }
        #endregion

        #region 查询要进行回冲的入库物资
        /// <summary>
        /// 查询要进行回冲的入库物资
        /// </summary>
        /// <param name="billId"></param>
        /// <returns></returns>
        public DataTable QueryBackflush(string billId)
        {
            //查询参数
            ParameterList Param = new ParameterList();
            //要查词物资入库的单据ID
            Param.addParameter("@InBillID", SqlDbType.BigInt, 8, billId);
            //查询类型
            Param.addParameter("@queryType", SqlDbType.SmallInt, 8, 1);
            // @queryType 1 returns the in-bill's materials that can be backflushed, as opposed to
            // type 2 in QueryBackflushDetail.
            DataTable dt = new DataTable();
            //调用查询存储过程
            ReturnCode objReturnCode = DataSource.RunProc("SH_GetBackflushDetail", Param, dt);
            return dt;
        }
        #endregion

        #region 入库红冲
        /// <summary>
        /// 入库红冲
        /// </summary>
        /// <param name="billId"></param>
        /// <param name="inOutUserID"></param>
        /// <param name="inOutOpDate"></param>
        /// <param name="invoiceNo"></param>
        /// <param name="manuBillNo"></param>
        /// <param name="remark"></param>
        /// <param name="opUserId"></param>
        /// <returns></returns>
        public ReturnCode InBillOffset(string billId, string inOutUserID, string inOutOpDate, string invoiceNo, string manuBillNo, string remark, string opUserId)
        {
            // This overload offsets the whole in-bill: it sends no @DetailInfo and limits Remark
            // to 255 characters. The eight-argument overload below sends detail lines and allows
            // an 800-character remark.
            ParameterList Param = new ParameterList();
            //单据ID
            Param.addParameter("@InBillID", SqlDbType.BigInt, 8, billId);
            //领取人
            Param.addParameter("@InOutUserID", SqlDbType.BigInt, 8, inOutUserID);
            //领取日期
            Param.addParameter("@InOutOpDate", SqlDbType.DateTime, 8, inOutOpDate);
            //发票号码
            Param.addParameter("@InvoiceNo", SqlDbType.VarChar, 100, invoiceNo);
            //生产单号
            Param.addParameter("@ManuBillNo", SqlDbType.VarChar, 100, manuBillNo);
            //备注
            Param.addParameter("@Remark", SqlDbType.VarChar, 255, remark);
            //操作人ID
            Param.addParameter("@OpUserID", SqlDbType.BigInt, 8, opUserId);

            //调用存储过程
            ReturnCode objReturnCode = DataSource.RunProc("SH_InBillOffset", Param);
            //失败  
            if (objReturnCode.Code == -9100)
                objReturnCode.Summary = @"入（出）库单不存在";
            if (objReturnCode.Code == -9200)
                objReturnCode.Summary = @"入（出）库单未审核，不能回冲";
            if (objReturnCode.Code == -9300)
                objReturnCode.Summary = @"该月已月结";
            if (objReturnCode.Code == -9400)
                objReturnCode.Summary = @"上月未月结";
            // -9500 refuses a second red offset, while -9510 refuses when either a red offset or a
            // backflush already exists.
            if (objReturnCode.Code == -9500)
                objReturnCode.Summary = @"入（出）库单已经红冲，不能重复红冲";
            if (objReturnCode.Code == -9510)
                objReturnCode.Summary = @"入（出）库单已经红冲或回冲，不能再次红冲";
            // -9600 refuses when goods from this in-bill have already been issued.
            if (objReturnCode.Code == -9600)
                objReturnCode.Summary = @"该入库的物资存在出库，不能红冲";
            if (objReturnCode.Code == -9700)
                objReturnCode.Summary = @"该批次没有月结，不能回冲";

            return objReturnCode;
        }
        /// <summary>
        /// 入库红冲
        /// </summary>
        /// <param name="inBillID"></param>
        /// <param name="inOutUserID"></param>
        /// <param name="inOutOpDate"></param>
        /// <param name="invoiceNo"></param>
        /// <param name="manuBillNo"></param>
        /// <param name="remark"></param>
        /// <param name="detailInfo"></param>
        /// <param name="opUserID"></param>
        /// <returns></returns>
        public ReturnCode InBillOffset(string inBillID, string inOutUserID, string inOutOpDate, string invoiceNo, string manuBillNo, string remark, string detailInfo, string opUserID)
        {
            // detailInfo lists the lines to offset, up to 8000 characters, and goes to the same
            // SH_InBillOffset procedure as the overload above. The messages are shorter, and -9500
            // here covers both an existing red offset and an existing backflush.
            ParameterList Param = new ParameterList();
            //入库单ID
            Param.addParameter("@InBillID", SqlDbType.BigInt, 8, inBillID);
            //领取人ID
            Param.addParameter("@InOutUserID", SqlDbType.BigInt, 8, inOutUserID);
            //领取日期
            Param.addParameter("@InOutOpDate", SqlDbType.DateTime, 8, inOutOpDate);
            //发票号码
            Param.addParameter("@InvoiceNo", SqlDbType.VarChar, 100, invoiceNo);
            //生产单号
            Param.addParameter("@ManuBillNo", SqlDbType.VarChar, 100, manuBillNo);
            //备注
            Param.addParameter("@Remark", SqlDbType.VarChar, 800, remark);
            //回冲的详细信息
            Param.addParameter("@DetailInfo", SqlDbType.VarChar, 8000, detailInfo);
            //操作人ID
            Param.addParameter("@OpUserID", SqlDbType.BigInt, 8, opUserID);
            //调用存储过程
            ReturnCode objReturnCode = DataSource.RunProc("SH_InBillOffset", Param);
            //失败  
            if (objReturnCode.Code == -9100)
                objReturnCode.Summary = @"入库单不存在";
            if (objReturnCode.Code == -9200)
                objReturnCode.Summary = @"入库单未审核";
            if (objReturnCode.Code == -9300)
                objReturnCode.Summary = @"该月已月结";
            if (objReturnCode.Code == -9400)
                objReturnCode.Summary = @"上月未月结";
            if (objReturnCode.Code == -9500)
                objReturnCode.Summary = @"已经存在红冲或回冲，不能红冲";
            if (objReturnCode.Code == -9600)
                objReturnCode.Summary = @"该入库的物资存在出库，不能红冲";
            if (objReturnCode.Code == -9700)
                objReturnCode.Summary = @"该批次没有月结，不能红冲";

            return objReturnCode;
        }
        /// <summary>
        /// 出库红冲
        /// </summary>
        /// <param name="inBillID"></param>
        /// <param name="inOutUserID"></param>
        /// <param name="inOutOpDate"></param>
        /// <param name="invoiceNo"></param>
        /// <param name="manuBillNo"></param>
        /// <param name="remark"></param>
        /// <param name="detailInfo"></param>
        /// <param name="opUserID"></param>
        /// <returns></returns>
        public ReturnCode OutBillOffset(string inBillID, string inOutUserID, string inOutOpDate, string invoiceNo, string manuBillNo, string remark, string detailInfo, string opUserID)
        {
            // The inBillID argument is bound to @OutBillID, so callers pass the out-bill's ID here
            // despite the name.
            ParameterList Param = new ParameterList();
            //出库单ID
            Param.addParameter("@OutBillID", SqlDbType.BigInt, 8, inBillID);
            //领取人ID
            Param.addParameter("@InOutUserID", SqlDbType.BigInt, 8, inOutUserID);
            //领取日期
            Param.addParameter("@InOutOpDate", SqlDbType.DateTime, 8, inOutOpDate);
            //发票号码
            Param.addParameter("@InvoiceNo", SqlDbType.VarChar, 100, invoiceNo);
            //生产单号
            Param.addParameter("@ManuBillNo", SqlDbType.VarChar, 100, manuBillNo);
            //备注
            Param.addParameter("@Remark", SqlDbType.VarChar, 800, remark);
            //回冲的详细信息
            Param.addParameter("@DetailInfo", SqlDbType.VarChar, 8000, detailInfo);
            //操作人ID
            Param.addParameter("@OpUserID", SqlDbType.BigInt, 8, opUserID);
            //调用存储过程
            ReturnCode objReturnCode = DataSource.RunProc("SH_OutBillOffset", Param);
            //失败  
            if (objReturnCode.Code == -9100)
                objReturnCode.Summary = @"出库单不存在";
            if (objReturnCode.Code == -9200)
                objReturnCode.Summary = @"出库单未审核，不能红冲";
            if (objReturnCode.Code == -9300)
                objReturnCode.Summary = @"该月已月结";
            if (objReturnCode.Code == -9400)
                objReturnCode.Summary = @"上月未月结";
            if (objReturnCode.Code == -9500)
                objReturnCode.Summary = @"出库单已经红冲，不能重复红冲";
            if (objReturnCode.Code == -9510)
                objReturnCode.Summary = @"出库单已经红冲或回冲，不能再次红冲";
            // For this procedure -9600 means the bill is not an out-bill, unlike the in-bill path
            // where it means goods were issued.
            if (objReturnCode.Code == -9600)
                objReturnCode.Summary = @"不是出库单";
            if (objReturnCode.Code == -9700)
                objReturnCode.Summary = @"该批次没有月结，不能红冲";
            // Because this test runs after the earlier -9500 test, a -9500 result ends with this
            // message.
            if (objReturnCode.Code == -9500)
                objReturnCode.Summary = @"已经存在红冲或回冲";

            return objReturnCode;
        }
        #endregion

        #region 撤消入库红冲
        /// <summary>
        /// 撤消入库红冲
        /// </summary>
        /// <param name="detailId"></param>
        /// <param name="opUserId"></param>
        /// <returns></returns>
        public ReturnCode InBillUnOffset(string detailId, string opUserId)
        {
            // The red offset is undone by the ID of the red in-bill's detail line, not by a bill
            // ID.
            ParameterList Param = new ParameterList();
            //红字入库单明细ID
            Param.addParameter("@DetailId", SqlDbType.BigInt, 8, detailId);
            //操作人
            Param.addParameter("@OpUserId", SqlDbType.BigInt, 8, opUserId);
            ReturnCode objReturnCode = DataSource.RunProc("SH_InBillUnOffset", Param);
            //失败  
            if (objReturnCode.Code == -9100)
                objReturnCode.Summary = @"红字入库单不存在";
            // -9110 refuses when a backflush was recorded after the red offset.
            if (objReturnCode.Code == -9110)
                objReturnCode.Summary = @"红冲后，存在单到回冲，不能撤消红冲";
            if (objReturnCode.Code == -9200)
                objReturnCode.Summary = @"该月已月结";
            if (objReturnCode.Code == -9300)
                objReturnCode.Summary = @"上月未月结";
            return objReturnCode;
        }

        /// <summary>
        /// 撤消出库红冲
        /// </summary>
        /// <param name="detailId"></param>
        /// <param name="opUserId"></param>
        /// <returns></returns>
        public ReturnCode OutBillUnOffset(string detailId, string opUserId)
        {
            // Works like InBillUnOffset, using the red out-bill's detail line ID.
            ParameterList Param = new ParameterList();
            //红字出库单明细ID
            Param.addParameter("@DetailId", SqlDbType.BigInt, 8, detailId);
            //操作人
            Param.addParameter("@OpUserId", SqlDbType.BigInt, 8, opUserId);
            ReturnCode objReturnCode = DataSource.RunProc("SH_OutBillUnOffset", Param);
            //失败  
            if (objReturnCode.Code == -9100)
                objReturnCode.Summary = @"红字出库单不存在";
            if (objReturnCode.Code == -9200)
                objReturnCode.Summary = @"该月已月结";
            if (objReturnCode.Code == -9300)
                objReturnCode.Summary = @"上月未月结";
            // -9400 refuses when there is not enough stock in the in-bills to put the issued
            // quantity back.
            if (objReturnCode.Code == -9400)
                objReturnCode.Summary = @"入库的数量不够，不能撤消红冲";
            return objReturnCode;
        }
        #endregion
        /// <summary>
        /// 判断出库单据物资是否红冲或回充过
        /// </summary>
        /// <param name="billId"></param>
        /// <returns></returns>
        public bool IsBackflushOrRedOffset(string billId)
        {
            // Counts pairs where a detail of the given bill or bills is referenced by another
            // detail's BackflushDetailId. billId may be a comma-separated list; ToIdList keeps
            // only numeric IDs, so the list text can safely be placed inside IN(...).
            string strSql = @"select COUNT(1) from SH_StoreHouseBillDetail a  with (nolock) ,SH_StoreHouseBillDetail a2   with (nolock) 
where a.ID=a2.BackflushDetailId and a.StoreHouseBillID in(" + ToIdList(billId) + @") 
";
            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);
            // Any count above zero means at least one line was backflushed or offset, and callers
            // then refuse with -9100.
            return PublicFuction.CNullToInt(dt.Rows[0][0])>0;
        }

        /// <summary>
        /// 只保留逗号分隔列表中的数字ID
        /// </summary>
        private static string ToIdList(string ids)
        {
            // Splits on commas and keeps only entries that parse as a long, after trimming. For
            // example, "12, x, 034" gives "12,34": "x" is dropped and "034" is written back as 34.
            // A null input gives an empty string.
            List<string> list = new List<string>();
            foreach (string item in (ids ?? "").Split(','))
            {
                long id;
                // TryParse rejects values outside the long range, so an entry that would overflow
                // is dropped rather than causing an exception.
                if (long.TryParse(item.Trim(), out id))
                    list.Add(id.ToString());
            }
            return string.Join(",", list.ToArray());
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string SqlQuote(string value)
        {
            // Doubles every single quote so the value stays inside a '...' SQL literal; for
            // example, ab'c becomes ab''c. A null value becomes an empty string.
            return value == null ? "" : value.Replace("'", "''");
        }

        #region 企业汉字库申领单打印查询
        /// <summary>
        /// 企业汉字库申领单打印查询
        /// </summary>
        /// <param name="condition"></param>
        /// <returns>申领打印表</returns>
        public DataTable ApplyStoreHouseBillPrintQuery(string condition)
        {
            // condition holds key=value pairs separated by '§', parsed by
            // ApplyBuyBill.StringToHashTable. Only the BillIDs key is read, and its value is sent
            // as one NVarChar of up to 4000 characters. The ReturnCode is ignored.
            Hashtable Hash = new Hashtable();
            Hash = new ApplyBuyBill().StringToHashTable(condition, '§', '=', true);
            ParameterList Param = new ParameterList();
            Param.addParameter("@BillIDs", SqlDbType.NVarChar, 4000, PublicFuction.CNullToStr(Hash["BillIDs"]));
            DataTable dt = new DataTable();
            ReturnCode objReturnCode = DataSource.RunProc("SH_ApplyStoreHouseBillPrintQuery", Param, dt);
            return dt;
        }

        /// <summary>
        /// 出库领料单打印查询
        /// </summary>
        /// <param name="condition"></param>
        /// <returns>领料单打印表</returns>
        public DataTable OutStoreHouseBillPrintQuery(string condition)
        {
            // Same parsing as ApplyStoreHouseBillPrintQuery, with a different procedure for the
            // out-bill print layout.
            Hashtable Hash = new Hashtable();
            Hash = new ApplyBuyBill().StringToHashTable(condition, '§', '=', true);
            ParameterList Param = new ParameterList();
            Param.addParameter("@BillIDs", SqlDbType.NVarChar, 4000, PublicFuction.CNullToStr(Hash["BillIDs"]));
            DataTable dt = new DataTable();
            ReturnCode objReturnCode = DataSource.RunProc("SH_OutStoreHouseBillPrintQuery", Param, dt);
            return dt;
        }
        #endregion

        #region 判断是否可修改物资编号
        /// <summary>
        /// 判断是否可修改物资编号
        /// </summary>
        /// <param name="ID">出库单ID</param>
        /// <param name="BillNo">物资入库单据号</param>
        /// <returns></returns>
        public int CanEdit(string ID, string BillNo)
        {
            //判断发出的物资编号是否被使用
            string strSql = "SELECT 1 FROM SH_StoreHouseBillDetail   with (nolock) WHERE StoreHouseBillID <>@ID and BatchNo=@BatchNo \r\n";
            // Returns 0 when the batch number appears on a detail of any bill other than ID, and 1
            // otherwise. The BillNo argument is bound to @BatchNo.
            ParameterList Param = new ParameterList();
            Param.addParameter("@ID", SqlDbType.BigInt, 8, ID);
            Param.addParameter("@BatchNo", SqlDbType.VarChar, 255, BillNo);
            DataTable dt = new DataTable();
            DataSource.Query(strSql, Param, dt);
            if (dt.Rows.Count > 0)
            {
                return 0;
            }
            else
                return 1;
        }
        #endregion

        #region 调整出库单物资
        /// <summary>
        /// 调整出库单物资
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="BillNo"></param>
        /// <param name="InOutOpDate"></param>
        /// <param name="Flag"></param>
        /// <param name="StoreHouseID"></param>
        /// <param name="PurveyID"></param>
        /// <param name="PurveyCompanyName"></param>
        /// <param name="IsEstimated"></param>
        /// <param name="InOutUserID"></param>
        /// <param name="UpdateUserID"></param>
        /// <param name="UpdateDate"></param>
        /// <param name="BillDetails"></param>
        /// <param name="InvoiceNo"></param>
        /// <param name="ManuBillNo"></param>
        /// <returns></returns>
        public int AdjustMaterial(string ID, string BillNo, string InOutOpDate, string Flag, string StoreHouseID,
        string PurveyID, string PurveyCompanyName, string IsEstimated, string InOutUserID, string UpdateUserID,
        string UpdateDate, string Remark, string[] BillDetails, string InvoiceNo, string ManuBillNo)
        {
            // First guard: a bill with a backflushed or offset line is refused with -9100 before
            // any change is attempted.
            if (IsBackflushOrRedOffset(ID))
            {
                return -9100;
            }
            // Second guard: refuses with -9101 when any detail carrying this batch number belongs
            // to a bill whose BusinessFlag is '9008'. BillNo is quoted with SqlQuote because it is
            // placed inside a literal.
            string strSql = @"select * from SH_StoreHouseBillDetail a   with (nolock) 
 left join SH_StoreHouseBill b   with (nolock) on a.StoreHouseBillID=b.ID   where a.BatchNo in('" + SqlQuote(BillNo) + @"') and b.BusinessFlag='9008' 
";
            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);
            if (dt.Rows.Count > 0)
            {
                return -9101;
            }

            string a = "";
            string strSql1 = "";
            // The batch opens with its variables and #tempMaterialLog, which receives one row per
            // detail line that was found: Code 1 means the material was changed, -1 means the
            // change was refused, and 0 means the code was unchanged.
            strSql1 = @"declare @MaterialID bigint 
declare @BillID bigint 
declare @scount int 
declare @count int 
 create table #tempMaterialLog(
      OldMC varchar(50)	,
      NewMC varchar(50)	,
      Code int)	 ";
            string strWYLog = "";

            if (BillDetails != null)
            {
                // Each entry is '&'-separated: field 0 is the detail ID, 1 the requested material
                // code, 2 the batch number, and 4 and 5 are also read. An entry with fewer than
                // six fields throws IndexOutOfRangeException.
                foreach (string BillDetailStr in BillDetails)
                {
                    string ID1 = BillDetailStr.Split('&')[0];
                    string oldMaterialCode = BillDetailStr.Split('&')[1];
                    string batchNo = BillDetailStr.Split('&')[2];
                    string OldNumber = BillDetailStr.Split('&')[4];
                    string FakeBalance = BillDetailStr.Split('&')[5];

                    string strSql2 = "SELECT a.*,b.MaterialCode,b.MaterialName FROM SH_StoreHouseBillDetail a   with (nolock) \r\n left join Sh_Material b   with (nolock) on a.MaterialID=b.ID \r\n WHERE a.ID =@ID \r\n";
                    ParameterList DetailParam = new ParameterList();
                    DetailParam.addParameter("@ID", SqlDbType.BigInt, 8, ID1);
                    DataTable dt2 = new DataTable();
                    DataSource.Query(strSql2, DetailParam, dt2);
                    // A detail ID that is not found adds nothing to the batch and gets no log row.
                    if (dt2.Rows.Count > 0)
                    {
                        // MaterialID and DetailID come from the database row and are written into
                        // the SQL as numbers without quoting.
                        string MaterialID = dt2.Rows[0]["MaterialID"].ToString();
                        string Amount = dt2.Rows[0]["Amount"].ToString();
                        string Price = dt2.Rows[0]["Price"].ToString();
                        string Balance = dt2.Rows[0]["Balance"].ToString();
                        string DetailID = dt2.Rows[0]["ID"].ToString();
                        // After trimming, if the stored code differs from the requested code, a
                        // change is attempted; otherwise a Code 0 row is logged.
                        if (dt2.Rows[0]["MaterialCode"].ToString().Trim() != oldMaterialCode.Trim())
                        {
                            // If no material has this code, @MaterialID stays NULL and the
                            // entry is refused. The bill is
                            // looked up by BillNo, not by the ID parameter.
                            strSql1 += @" SET @MaterialID=NULL SELECT @MaterialID=ID FROM Sh_Material   with (nolock) WHERE MaterialCode='" + SqlQuote(oldMaterialCode.Trim()) + @"' SELECT @BillID=ID FROM SH_StoreHouseBill  with (nolock)  where BillNo='" + SqlQuote(BillNo);
                            // @count counts the other lines on the same bill that already use the
                            // current or the new material, so a change that would repeat a
                            // material on the bill is refused. Example: lines D1 and D2 both hold
                            // M1; changing D1 to M2 finds D2, so @count is 1 and a -1 row is
                            // logged.
                            strSql1 += @"' SELECT @count=COUNT(*) FROM SH_StoreHouseBillDetail   with (nolock) WHERE StoreHouseBillID=@BillID AND (MaterialID='" + MaterialID + @"' OR MaterialID=@MaterialID) AND ID<>" + DetailID + " IF @MaterialID IS NULL SET @count=1 ";

                            // When refused, only the log row is written. Otherwise every detail
                            // row with this batch number and the current material is moved to the
                            // new material, in any bill.
                            strSql1 += @" IF @count>0 insert into #tempMaterialLog(OldMC,NewMC,Code) SELECT '" + SqlQuote(dt2.Rows[0]["MaterialCode"].ToString()) + @"' as OldMC,'" + SqlQuote(oldMaterialCode.Trim()) + @"' as NewMC, -1 AS code ELSE 
 BEGIN
       UPDATE SH_StoreHouseBillDetail SET MaterialID=@MaterialID
       WHERE BatchNo='" + SqlQuote(batchNo) + @"' AND MaterialID=" + MaterialID;
                            // The matching balance row in the storehouse given by @StoreHouseID is
                            // moved as well, so stock stays under the new material. A Code 1 row
                            // is then logged.
                            strSql1 += @"     UPDATE SH_MaterialBalance SET MaterialID=@MaterialID 
        WHERE MaterialID=" + MaterialID + @" AND StoreHouseID=@StoreHouseID AND BatchNo='" + SqlQuote(batchNo) + @"' 
    insert into #tempMaterialLog(OldMC,NewMC,Code) SELECT '" + SqlQuote(dt2.Rows[0]["MaterialCode"].ToString()) + @"' as OldMC,'" + SqlQuote(oldMaterialCode.Trim()) + @"' as NewMC,1 AS code 
 END ";
                        }
                        else
                        {
                            strSql1 += @"  insert into #tempMaterialLog(OldMC,NewMC,Code) SELECT '" + SqlQuote(dt2.Rows[0]["MaterialCode"].ToString()) + @"' as OldMC,'" + SqlQuote(oldMaterialCode.Trim()) + @"' as NewMC,0 AS code ";
                        }

                    }
                }
            }

            a += strSql1;
            // Wraps all generated statements in a single transaction, returns the log rows as the
            // query result, then drops the temp table.
            a = @"BEGIN TRANSACTION 
" + a + @" select * from #tempMaterialLog 
 drop table #tempMaterialLog COMMIT TRANSACTION";
            int x = 0;
            int x1 = 0;
            int x2 = 0;
            ParameterList BatchParam = new ParameterList();
            // @StoreHouseID is the only bound parameter; the batch text uses it only in the
            // balance update.
            BatchParam.addParameter("@StoreHouseID", SqlDbType.BigInt, 8, StoreHouseID);
            DataTable dt3 = new DataTable();
            // x starts as the data layer's code for the whole batch, and it is kept only when no
            // line was changed or refused.
            x = DataSource.Query(a, BatchParam, dt3).Code;
            if (dt3.Rows.Count > 0)
            {
                // Counts changed lines (Code 1) into x1 and refused lines (Code -1) into x2; Code
                // 0 rows only pass through.
                for (int i = 0, j = dt3.Rows.Count; i < j; i++)
                {
                    //判断是否成功
                    if (dt3.Rows[i]["Code"].ToString() == "1")
                    {
                        // Each successful change adds "old code changed to new code" to the text
                        // for the operation log.
                        strWYLog += " 物资编号:[" + dt3.Rows[i]["OldMC"].ToString() + "]修改为[" + dt3.Rows[i]["NewMC"].ToString() + "]；";
                        x1++;
                    }
                    else if (dt3.Rows[i]["Code"].ToString() == "-1")
                    {
                        x2++;
                    }
                }
            }
            // Changes take precedence over refusals. Example: two lines changed and one refused
            // gives x2=1 and then x=2. Since both counts are positive, the return value alone does
            // not tell the caller whether a change or a refusal happened.
            if (x2 > 0)
                x = x2;
            if (x1 > 0)
                x = x1;
            if (x > 0)
            {
                // The operation log is written only when at least one line was changed, with the
                // bill number placed at the front.
                if (!strWYLog.ToString().Equals(""))
                {
                    strWYLog = "仓储管理入库单物资变更操作：入库单据号:[" + BillNo + "]," + strWYLog;
                    BelleRia.Ado.SystemOperationLog LOG = new BelleRia.Ado.SystemOperationLog();
                    LOG.add(strWYLog, null);
                }
            }
            return x;
        }
        #endregion

        #region 把读入的制卡用户名转换为UserID;
        /// <summary>
        /// Returns the UserID of the first System_Users row whose UserName matches, or 0 when there
        /// is none. A null name is sent as an empty string.
        /// </summary>
        public long UpdateDrawUserID(string UserName)
        {
            long UserID = 0;
            DataTable sysDT = new DataTable();
            string Sqlopr = "select * from  System_Users   with (nolock) where UserName=@UserName";
            ParameterList Param = new ParameterList();
            Param.addParameter("@UserName", SqlDbType.VarChar, 255, UserName ?? "");
            DataSource.Query(Sqlopr, Param, sysDT);
            if (sysDT.Rows.Count > 0)
            {
                UserID = PublicFuction.CNullToInt64(sysDT.Rows[0]["UserID"]);
            }
            return UserID;

        }
        #endregion

        #region 检查制卡人姓名是否在数据库中有效;
        public bool CheckDrawUserName(string UserName, long UserID)
        {
            // Returns true only when a single row matches both the UserID and the UserName. UserID
            // is a long, so its text placed in the SQL is always numeric.
            bool isOK = false;
            DataTable sysDT = new DataTable();
            string Sqlopr = "select * from  System_Users  with (nolock)  where UserID=" + UserID + " and UserName=@UserName";
            ParameterList Param = new ParameterList();
            Param.addParameter("@UserName", SqlDbType.VarChar, 255, UserName ?? "");
            DataSource.Query(Sqlopr, Param, sysDT);
            if (sysDT.Rows.Count > 0)
            {
                isOK = true;
            }
            return isOK;

        }
        #endregion
    }
}
