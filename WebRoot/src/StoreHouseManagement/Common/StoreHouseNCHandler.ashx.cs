/*
 * Receives a list of bill IDs and a type string, pushes the qualifying warehouse bills to NC and
 * writes one JSON result. ProcessRequest keeps only the integer IDs and stops unless a system
 * parameter equals "1". It then runs prerequisite checks in a fixed order: attachments, upstream
 * sync status, warehouse settings, bill date, then approval and regeneration flags. For the
 * matching type it selects bills per warehouse (settings 1 or 2) or per bill (settings 3 or 4),
 * loads push rows from SH_NCSyncQuery or calls the asset sync, and uploads attachments after a "1"
 * result. One NCOutput is carried and overwritten across all passes, and the finally block
 * serializes whatever it holds at exit.
 */
using System;
using System.Data;
using System.Web;
using WyglClass.StoreHouse;
using WyglClass.StoreHouse.Model;
using BelleRia;
using BelleRia.Ado;
using BelleRia.Base;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace WebRoot.StoreHouseManagement.Common
{
    /// <summary>
    /// Pushes approved warehouse bills to NC for one request and always answers with a serialized
    /// NCOutput. Instance fields hold per-request state, which is why IsReusable returns false.
    /// </summary>
    public class StoreHouseNCHandler : IHttpHandler, System.Web.SessionState.IRequiresSessionState
    {

        /// <summary>
        /// Field initializers read HttpContext.Current when the handler is constructed. This works
        /// because a new instance is created inside each request.
        /// </summary>
        private HttpRequest Request = System.Web.HttpContext.Current.Request;
        private HttpResponse Response = System.Web.HttpContext.Current.Response;
        /// <summary>
        /// Set from the IDs parameter and narrowed by FilterIDs before any query uses it. The three
        /// Check methods take a parameter with the same name, which hides this field inside them,
        /// but ProcessRequest always passes this field's value.
        /// </summary>
        string BillIDs;
        /// <summary>
        /// Holds the raw Type parameter. It is only compared with fixed strings and handed to the
        /// Check methods; it is never placed into SQL text.
        /// </summary>
        string BillType;
        /// <summary>
        /// Runs the whole sync for one request in three stages: read the input, run prerequisite
        /// checks that can each end the request, then dispatch on BillType to one branch of
        /// submission passes. Within a branch the passes run one after another, and each can
        /// replace Output.
        /// </summary>
        public void ProcessRequest(HttpContext context)
        {
            // This default answer is what the caller receives when no branch submits anything, for
            // example when no bill matches any query.
            NCOutput Output = new NCOutput();
            // SuccessCode is a string. Every test in this method compares it with "1", so any
            // other value, including this "0", counts as not successful.
            Output.SuccessCode = "0";
            // The text tells the user that nothing needed syncing and asks them to check the sync
            // and month-end status. It survives only if no branch replaces Output or its message.
            Output.Message = "无需要同步信息，请检同步状态,月结状态！";
            // This handler never assigns ErrCode again. When a submission returns a new NCOutput,
            // the response carries whatever ErrCode that object holds.
            Output.ErrCode = "";
            // All queries, updates, submissions and uploads sit inside this try. An exception from
            // any of them lands in the catch, and the finally still writes a response.
            try
            {
                // The HttpRequest indexer looks in the query string, form, cookies and server
                // variables, in that order.
                BillIDs = System.Web.HttpContext.Current.Request["IDs"] != null ? PublicFuction.CNullToStr(System.Web.HttpContext.Current.Request["IDs"]) : "";
                // Only integer IDs survive, e.g. "12, 7,abc,,3" becomes "12,7,3". The result is
                // concatenated into every IN (...) clause below and may be empty.
                BillIDs = FilterIDs(BillIDs);
                // Type is read the same way as IDs, but it is only compared with fixed strings and
                // passed to the Check methods.
                BillType = System.Web.HttpContext.Current.Request["Type"] != null ? PublicFuction.CNullToStr(System.Web.HttpContext.Current.Request["Type"]) : "";

                // Only the exact value "1" enables the integration; anything else ends the request
                // here.
                if (PublicFuction.CNullToStr(new SystemParamValue().getParamValue("30502007", "1")) != "1")
                {
                    Output.SuccessCode = "0";
                    // Replacing the default text lets the caller tell a disabled integration apart
                    // from a request in which no bill qualified.
                    Output.Message = "NC对接未开启";
                    // Returning inside try still runs finally, so the JSON answer is written on
                    // every exit path.
                    return;
                }

                // sql is reused for every statement in the branches. Each pass assigns a fresh
                // SELECT first, because the += line that follows nests the current text as a
                // derived table and would otherwise pick up the previous statement.
                string sql = string.Empty;
                string sqlAdd = string.Empty;
                // Starts true; only the attachment query below can clear it.
                bool isAttachment = true;
                // Holds only the bill number returned by the attachment query. The full message is
                // assembled in the pre-check region.
                string message = string.Empty;
                // Starts true and can only be cleared by the prerequisite loops, never set back.
                bool isRush = true;

                // Remains empty unless BillType is "1,3".
                string isAutoSyncNcSql = string.Empty;
                #region 校验附件
                // BillType is compared as an exact string: "1,3", "2", "4" or "5,6". Any other
                // value matches none of the branches.
                if (BillType == "1,3")
                {
                    // Only for type "1,3". Lists approved bills with pending status (0, 5, 6, 8)
                    // in warehouses set to 2 or 4, excluding flag 9011, that have no System_NcFile
                    // row with a matching BatchNo. A file row counts only if no SH_GeneratePDF row
                    // references it.
                    isAutoSyncNcSql = @"SELECT shb.BillNo FROM SH_StoreHouseBill shb WITH(NOLOCK) 
                            LEFT JOIN SH_StoreHouse sh WITH(NOLOCK) ON shb.StoreHouseID = sh.ID
                            LEFT JOIN (SELECT DISTINCT snf.BatchNo FROM System_NcFile snf WITH(NOLOCK) WHERE NOT EXISTS (SELECT 1 FROM SH_GeneratePDF shgp WITH(NOLOCK) WHERE snf.ID=shgp.NcFileID)) sf  ON shb.BillNo =sf.BatchNo
                            WHERE sh.IsAutoSyncNc IN(2,4) AND ISNULL(sf.BatchNo,'') = ''
                            AND shb.BusinessFlag!='9011'
                            AND shb.NCSyncStatus IN (0,5,6,8) AND shb.IsCheck=1 AND shb.ID IN (" + BillIDs + ")";
                }
                #endregion 校验附件

                // An empty query string skips the attachment check entirely, so for types "2", "4"
                // and "5,6" isAttachment stays true.
                if (isAutoSyncNcSql.Length > 0)
                {
                    System.Data.DataTable tbIsAutoSyncNc = new System.Data.DataTable();
                    // DataSource.Query fills the table passed to it. The table was created just
                    // above, so the row count is what decides the outcome.
                    DataSource.Query(isAutoSyncNcSql, null, tbIsAutoSyncNc);
                    if (tbIsAutoSyncNc != null && tbIsAutoSyncNc.Rows.Count > 0)
                    {
                        // Only the first bill number found is reported. The prerequisite queries
                        // below still run, but this failure takes precedence.
                        message = PublicFuction.CNullToStr(tbIsAutoSyncNc.Rows[0]["BillNo"]);
                        isAttachment = false;
                    }
                }

                #region 校验出入库
                //入库单红冲的时候，是否有相应的出库单同步成功
                if (BillType == "1,3")
                {
                    // For reversal bills (flag 9011), reads the status of each bill whose BillNo
                    // equals a detail line's BatchNo. Every such bill must have status 1 or 4.
                    string checkSql = @"select NCSyncStatus from SH_StoreHouseBill where BillNo in( select distinct shbd.BatchNo from SH_StoreHouseBill shb left join SH_StoreHouseBillDetail shbd on shb.ID=shbd.StoreHouseBillID where shb.ID in(" + BillIDs + ") and BusinessFlag='9011')";
                    // If no requested bill carries flag 9011, the subquery yields no BatchNo, the
                    // table stays empty and this check passes. A detail line with a NULL BatchNo,
                    // or with a BatchNo that names no existing bill, adds no row and so never
                    // blocks.
                    System.Data.DataTable tb = new System.Data.DataTable();
                    DataSource.Query(checkSql, null, tb);
                    if (tb != null && tb.Rows.Count > 0)
                    {
                        foreach (System.Data.DataRow dr in tb.Rows)
                        {
                            // Statuses 1 and 4 are accepted; any other value blocks the whole
                            // request.
                            if (PublicFuction.CNullToStr(dr["NCSyncStatus"]) != "1" && PublicFuction.CNullToStr(dr["NCSyncStatus"]) != "4")
                            {
                                isRush = false;
                                // The loop does not stop at the first failure. Every failing row
                                // writes the same message.
                                Output.Message = "请将入库单先同步NC后，再同步红冲的入库单。";
                            }
                        }
                    }
                }

                //出库单的时候，先查询出入库对应的入库单是否已经同步成功
                if (BillType == "2")
                {
                    // For out-bill flags, the bills named by the detail BatchNo values must
                    // already be synced.
                    string checkSql = @"select NCSyncStatus from SH_StoreHouseBill where BillNo in ( select  distinct shbd.BatchNo from SH_StoreHouseBill shb left join SH_StoreHouseBillDetail shbd on shb.ID=shbd.StoreHouseBillID where shb.ID in (" + BillIDs + ") and shb.BusinessFlag in ('9005','9006','9007','9016','9017'))";
                    // If no requested bill carries one of these five out-bill flags, nothing is
                    // read and isRush is unchanged. A NULL or unmatched BatchNo adds no row here
                    // either, as in the reversal check.
                    System.Data.DataTable tb = new System.Data.DataTable();
                    DataSource.Query(checkSql, null, tb);
                    if (tb != null && tb.Rows.Count > 0)
                    {
                        foreach (System.Data.DataRow dr in tb.Rows)
                        {
                            if (PublicFuction.CNullToStr(dr["NCSyncStatus"]) != "1" && PublicFuction.CNullToStr(dr["NCSyncStatus"]) != "4")
                            {
                                isRush = false;
                                Output.Message = "请先将入库单同步NC，再进行此操作！原因：出库单中有物料对应的入库单未同步NC。";
                            }
                        }
                    }
                }


                //调拨单的时候，先查询出入库对应的入库单是否已经同步成功
                if (BillType == "5,6")
                {
                    // Transfers (flags 9008, 9009) apply the same rule to the bills named by their
                    // detail BatchNo values.
                    string checkSql = @"select NCSyncStatus,BillNo from SH_StoreHouseBill where BillNo in ( select  distinct shbd.BatchNo from SH_StoreHouseBill shb left join SH_StoreHouseBillDetail shbd on shb.ID=shbd.StoreHouseBillID where shb.ID in (" + BillIDs + ") and shb.BusinessFlag in ('9009','9008'))";
                    // BillNo is selected but not read; only NCSyncStatus decides. Example: source
                    // bills with statuses 1 and 4 pass, while a third bill with status 0 clears
                    // isRush.
                    System.Data.DataTable tb = new System.Data.DataTable();
                    DataSource.Query(checkSql, null, tb);
                    if (tb != null && tb.Rows.Count > 0)
                    {
                        foreach (System.Data.DataRow dr in tb.Rows)
                        {
                            if (PublicFuction.CNullToStr(dr["NCSyncStatus"]) != "1" && PublicFuction.CNullToStr(dr["NCSyncStatus"]) != "4")
                            {
                                isRush = false;
                                Output.Message = "请先将入库单同步NC，再进行此操作！原因：调拨单中有物料对应的入库单未同步NC。";
                            }
                        }
                    }
                }
                //退货单的时候，先查询出入库对应的入库单是否已经同步成功
                if (BillType == "4")
                {
                    // Returns are matched to stock bills by BillNo, and every matched status must
                    // be 1 or 4.
                    string checkSql = @"select shb.NCSyncStatus from SH_Material_Returned smr left join SH_StoreHouseBill shb on smr.BillNo=shb.BillNo where smr.ID in (" + BillIDs + ")";
                    // A return whose BillNo matches no stock bill is still kept by the LEFT JOIN.
                    // It yields a row whose NCSyncStatus is NULL, and that row goes through the
                    // same comparison as the others.
                    System.Data.DataTable tb = new System.Data.DataTable();
                    DataSource.Query(checkSql, null, tb);
                    if (tb != null && tb.Rows.Count > 0)
                    {
                        foreach (System.Data.DataRow dr in tb.Rows)
                        {
                            if (PublicFuction.CNullToStr(dr["NCSyncStatus"]) != "1" && PublicFuction.CNullToStr(dr["NCSyncStatus"]) != "4")
                            {
                                isRush = false;
                                Output.Message = "请先将出库或入库单同步NC，再进行此操作！原因：退货单中有物料对应的出入库单未同步NC。";
                            }
                        }
                    }
                }
                #endregion 校验出入库


                #region 前置校验
                // A missing attachment is reported first, replacing any prerequisite message set
                // above.
                if (!isAttachment)
                {
                    Output.SuccessCode = "0";
                    Output.Message = "单据：" + message + ",尚未上传附件！";
                    return;
                }

                // Only SuccessCode is reset, so the caller sees the message set by the failing
                // prerequisite loop.
                if (!isRush)
                {
                    Output.SuccessCode = "0";
                    return;
                }

                // The checks run in this order: warehouse settings, bill date, then approval and
                // regeneration flags. The first failure ends the request. On failure each check
                // runs its query a second time to read Summary.
                if (CheckStoreHouseNCStatus(BillType, BillIDs).Code < 0)
                {
                    Output.SuccessCode = "0";
                    Output.Message = CheckStoreHouseNCStatus(BillType, BillIDs).Summary;
                    return;
                }

                // Reached only after every requested bill's warehouse passed the setting and
                // status test.
                if (CheckBillDate(BillType, BillIDs).Code < 0)
                {
                    Output.SuccessCode = "0";
                    Output.Message = CheckBillDate(BillType, BillIDs).Summary;
                    return;
                }

                // This is the last gate. When it passes, BillType selects one of the four branches
                // below; a value that matches none of them leaves Output as it was.
                if (CheckIsCheckAndGenPDFStatus(BillType, BillIDs).Code < 0)
                {
                    Output.SuccessCode = "0";
                    Output.Message = CheckIsCheckAndGenPDFStatus(BillType, BillIDs).Summary;
                    return;
                }
                #endregion

                #region 入库
                // Inbound bills are processed in four passes: warehouses set to 1 or 2 are grouped
                // per warehouse, first for regular flags (type 1) and then for reversals (type 3);
                // warehouses set to 3 or 4 are then handled per bill, in the same two steps.
                if (BillType == "1,3")
                {
                    // Selects the distinct warehouses that still have something to push. These are
                    // approved bills with a pending status, no regeneration flag, one of the seven
                    // regular inbound flags and a warehouse set to 1 or 2. Because the WHERE
                    // clause tests sh columns, a bill whose warehouse row is missing drops out
                    // despite the LEFT JOIN.
                    sql = @"SELECT DISTINCT shb.StoreHouseID FROM SH_StoreHouseBill shb WITH(NOLOCK) 
                        LEFT JOIN SH_StoreHouse sh WITH(NOLOCK) ON shb.StoreHouseID = sh.ID
                        WHERE sh.IsAutoSyncNc IN(1,2) AND shb.NCSyncStatus IN (0,5,6,8) AND shb.IsCheck=1 AND ISNULL(shb.NeedReGenerate,0)=0 AND shb.BusinessFlag IN ('9001','9003','9004','9020','9021','9025','9027') AND shb.ID IN (" + BillIDs + ") ";
                    // The batch returns two result sets: the distinct warehouse IDs, then the same
                    // IDs joined by commas. FOR XML PATH('') builds ',10,12' and STUFF drops the
                    // first character, giving '10,12'; an empty first set gives NULL. The
                    // right-hand side reads sql before the assignment, so the first SELECT is sent
                    // on its own and also nested as derived table A.
                    sql += " SELECT STUFF((SELECT ','+ CAST(StoreHouseID AS VARCHAR(MAX)) FROM  ( " + sql + " ) A FOR xml path('')),1,1,'') ";

                    System.Data.DataSet ds = new System.Data.DataSet();
                    // QueryDataSet fills one table per SELECT in the batch, so Tables[0] holds the
                    // warehouse IDs and Tables[1] holds the single joined string.
                    DataSource.QueryDataSet(sql, null, ds);
                    if (ds != null && ds.Tables.Count > 0)
                    {
                        // Both result sets must be present. In the per-warehouse passes the joined
                        // string is used only as a non-empty guard.
                        if (ds.Tables[0] != null && ds.Tables[0].Rows.Count > 0 && ds.Tables[1] != null && ds.Tables[1].Rows.Count > 0)
                        {
                            // A SELECT without FROM returns exactly one row, so Tables[1] has a
                            // row even when nothing qualified. The length test on its value is
                            // what rejects an empty selection.
                            if (PublicFuction.CNullToStr(ds.Tables[1].Rows[0][0]).Length > 0)
                            {
                                System.Data.DataTable tbNCMaster = new System.Data.DataTable();
                                // Each pass builds its own parameter list and result table, so
                                // rows from one pass are never read by another.
                                ParameterList paramList = new ParameterList();
                                // In the per-warehouse passes the procedure receives every
                                // requested ID, not only the qualifying ones; its rows are
                                // narrowed afterwards by StoreHouseID.
                                paramList.addParameter("@BillIDs", System.Data.SqlDbType.VarChar, 0, BillIDs);
                                // Type 1 asks the procedure for regular inbound rows; the reversal
                                // passes use 3.
                                paramList.addParameter("@BillType", System.Data.SqlDbType.Int, 2, 1);
                                // The code below reads the rows by StoreHouseID, BillDetailIDs and
                                // PushBillNo, and the per-bill passes also read BillID. The
                                // procedure's result must keep these column names.
                                DataSource.RunProc("SH_NCSyncQuery", paramList, tbNCMaster);
                                if (tbNCMaster != null && tbNCMaster.Rows.Count > 0)
                                {
                                    if (isRush)
                                    {
                                        // Walks the warehouses in Tables[0]. A warehouse with no
                                        // procedure rows is skipped, and Output does not change
                                        // for it.
                                        foreach (System.Data.DataRow drm in ds.Tables[0].Rows)
                                        {
                                            // DataTable.Select with a numeric literal, e.g.
                                            // "StoreHouseID=12". Going through Int64 keeps the
                                            // filter expression a plain number.
                                            DataRow[] rows = tbNCMaster.Select("StoreHouseID=" + PublicFuction.CNullToInt64(drm[0]));
                                            if (rows.Length > 0)
                                            {
                                                // A new sync object is made for each warehouse. That
                                                // warehouse's rows go to BillSubmit as one group
                                                // with type 1.
                                                StoreHouseNCSync stoneHouseNCSync = new StoreHouseNCSync();
                                                foreach (DataRow dr in rows)
                                                {
                                                    // A row with no detail IDs skips only the update. It
                                                    // is still part of the group passed to BillSubmit.
                                                    if (!string.IsNullOrEmpty(PublicFuction.CNullToStr(dr["BillDetailIDs"])))
                                                    {
                                                        // Each row's PushBillNo is written to its detail
                                                        // lines before BillSubmit runs. Single quotes are
                                                        // doubled so the value stays one SQL literal. These
                                                        // updates are not undone here if the submission
                                                        // fails.
                                                        sql = " update SH_StoreHouseBillDetail set NCUniqueIdentifier='" + PublicFuction.CNullToStr(dr["PushBillNo"]).Replace("'", "''") + "' where ID in(" + PublicFuction.CNullToStr(dr["BillDetailIDs"]) + ")";
                                                        DataSource.Execute(sql, null);
                                                    }
                                                }
                                                // Output is replaced for each warehouse, so only the
                                                // last warehouse's result reaches the upload check
                                                // and the response.
                                                Output = stoneHouseNCSync.BillSubmit(rows, 1, false);
                                            }
                                        }
                                    }

                                    // If the procedure returned rows but none matched a selected
                                    // warehouse, Output is still the default with SuccessCode "0",
                                    // so nothing is uploaded.
                                    if (Output.SuccessCode == "1")
                                    {
                                        WyglClass.StoreHouse.CommonHandler commonHandler = new WyglClass.StoreHouse.CommonHandler();
                                        // Uploads attachments for all requested IDs with type 1,
                                        // but only if the last submission returned '1'.
                                        commonHandler.UploadFileToFinanceShare(BillIDs, 1);
                                    }
                                }
                            }
                        }
                    }

                    // The second grouped pass is the same as the first, except that it keeps only
                    // reversal bills with flag 9011.
                    sql = @"SELECT DISTINCT shb.StoreHouseID FROM SH_StoreHouseBill shb WITH(NOLOCK) 
                        LEFT JOIN SH_StoreHouse sh WITH(NOLOCK) ON shb.StoreHouseID = sh.ID
                        WHERE sh.IsAutoSyncNc IN(1,2) AND shb.NCSyncStatus IN (0,5,6,8) AND shb.IsCheck=1 AND ISNULL(shb.NeedReGenerate,0)=0 AND shb.BusinessFlag='9011' AND shb.ID IN (" + BillIDs + ") ";
                    sql += " SELECT STUFF((SELECT ','+ CAST(StoreHouseID AS VARCHAR(MAX)) FROM  ( " + sql + " ) A FOR xml path('')),1,1,'') ";

                    // A new DataSet replaces the earlier one, so the first pass's tables are not
                    // read again.
                    ds = new System.Data.DataSet();
                    DataSource.QueryDataSet(sql, null, ds);
                    if (ds != null && ds.Tables.Count > 0)
                    {
                        if (ds.Tables[0] != null && ds.Tables[0].Rows.Count > 0 && ds.Tables[1] != null && ds.Tables[1].Rows.Count > 0)
                        {
                            if (PublicFuction.CNullToStr(ds.Tables[1].Rows[0][0]).Length > 0)
                            {
                                System.Data.DataTable tbNCMaster = new System.Data.DataTable();
                                ParameterList paramList = new ParameterList();
                                paramList.addParameter("@BillIDs", System.Data.SqlDbType.VarChar, 0, BillIDs);
                                // Reversal bills (flag 9011) use type 3 for the procedure, the
                                // submission and the upload.
                                paramList.addParameter("@BillType", System.Data.SqlDbType.Int, 2, 3);
                                DataSource.RunProc("SH_NCSyncQuery", paramList, tbNCMaster);
                                if (tbNCMaster != null && tbNCMaster.Rows.Count > 0)
                                {
                                    if (isRush)
                                    {
                                        foreach (System.Data.DataRow drm in ds.Tables[0].Rows)
                                        {
                                            DataRow[] rows = tbNCMaster.Select("StoreHouseID=" + PublicFuction.CNullToInt64(drm[0]));
                                            if (rows.Length > 0)
                                            {
                                                StoreHouseNCSync stoneHouseNCSync = new StoreHouseNCSync();
                                                foreach (DataRow dr in rows)
                                                {
                                                    if (!string.IsNullOrEmpty(PublicFuction.CNullToStr(dr["BillDetailIDs"])))
                                                    {
                                                        // Reversal detail lines also get
                                                        // NCUniqueIdentifier2, built on the server from the
                                                        // row's own BatchNo, an underscore and
                                                        // ISNULL(TaxRate,'').
                                                        sql = " update SH_StoreHouseBillDetail set NCUniqueIdentifier='" + PublicFuction.CNullToStr(dr["PushBillNo"]).Replace("'", "''") + "',NCUniqueIdentifier2=BatchNo+'_'+ISNULL(TaxRate,'') where ID in(" + PublicFuction.CNullToStr(dr["BillDetailIDs"]) + ")";
                                                        DataSource.Execute(sql, null);

                                                    }
                                                }

                                                // Submits the warehouse's reversal rows with type 3,
                                                // replacing the result left by the regular pass.
                                                Output = stoneHouseNCSync.BillSubmit(rows, 3, false);
                                            }
                                        }
                                    }

                                    // Output is shared by all passes. If the procedure returned
                                    // rows but none matched a selected warehouse, this test reads
                                    // the result left by the earlier regular pass.
                                    if (Output.SuccessCode == "1")
                                    {
                                        WyglClass.StoreHouse.CommonHandler commonHandler = new WyglClass.StoreHouse.CommonHandler();
                                        commonHandler.UploadFileToFinanceShare(BillIDs, 3);
                                    }
                                }

                            }
                        }
                    }

                    // Warehouses set to 3 or 4 push bill by bill. The batch is the same
                    // two-result-set query keyed on bill ID, and the procedure receives only the
                    // joined qualifying IDs.
                    sql = @"SELECT DISTINCT shb.ID FROM SH_StoreHouseBill shb WITH(NOLOCK) 
                        LEFT JOIN SH_StoreHouse sh WITH(NOLOCK) ON shb.StoreHouseID = sh.ID
                        WHERE sh.IsAutoSyncNc IN(3,4) AND shb.NCSyncStatus IN (0,5,6,8) AND shb.IsCheck=1 AND ISNULL(shb.NeedReGenerate,0)=0  AND shb.BusinessFlag IN ('9001','9003','9004','9020','9021','9025','9027') AND shb.ID IN (" + BillIDs + ") ";
                    // In the per-bill passes the derived table lists bill IDs, so the joined
                    // string is an ID list such as "15,18".
                    sql += " SELECT STUFF((SELECT ','+ CAST(ID AS VARCHAR(MAX)) FROM  ( " + sql + " ) A FOR xml path('')),1,1,'') ";

                    ds = new System.Data.DataSet();
                    DataSource.QueryDataSet(sql, null, ds);
                    if (ds != null && ds.Tables.Count > 0)
                    {
                        // Both result sets are required, as in the grouped passes. Here the joined
                        // string is more than a guard: it becomes the procedure argument.
                        if (ds.Tables[0] != null && ds.Tables[0].Rows.Count > 0 && ds.Tables[1] != null && ds.Tables[1].Rows.Count > 0)
                        {
                            if (PublicFuction.CNullToStr(ds.Tables[1].Rows[0][0]).Length > 0)
                            {
                                System.Data.DataTable tbNCMaster = new System.Data.DataTable();
                                ParameterList paramList = new ParameterList();
                                paramList.addParameter("@BillIDs", System.Data.SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ds.Tables[1].Rows[0][0]));
                                paramList.addParameter("@BillType", System.Data.SqlDbType.Int, 2, 1);
                                DataSource.RunProc("SH_NCSyncQuery", paramList, tbNCMaster);
                                if (tbNCMaster != null && tbNCMaster.Rows.Count > 0)
                                {
                                    // Walks the qualifying bills one at a time, and each bill gets
                                    // its own submission and upload.
                                    foreach (System.Data.DataRow drm in ds.Tables[0].Rows)
                                    {
                                        // Filtering by BillID means each bill's rows are submitted
                                        // and uploaded separately.
                                        DataRow[] rows = tbNCMaster.Select("BillID=" + PublicFuction.CNullToInt64(drm[0]));
                                        if (rows.Length > 0)
                                        {
                                            // isRush is always true here, because a false value
                                            // already returned before any submission.
                                            if (isRush)
                                            {
                                                // A new sync object for every bill. Unlike the
                                                // grouped passes, one bill's rows never share a call
                                                // with another bill's rows.
                                                StoreHouseNCSync stoneHouseNCSync = new StoreHouseNCSync();
                                                foreach (DataRow dr in rows)
                                                {
                                                    if (!string.IsNullOrEmpty(PublicFuction.CNullToStr(dr["BillDetailIDs"])))
                                                    {
                                                        sql = " update SH_StoreHouseBillDetail set NCUniqueIdentifier='" + PublicFuction.CNullToStr(dr["PushBillNo"]).Replace("'", "''") + "' where ID in(" + PublicFuction.CNullToStr(dr["BillDetailIDs"]) + ")";
                                                        DataSource.Execute(sql, null);
                                                    }
                                                }
                                                // Type 1, as in the grouped regular pass; only the
                                                // filter column differs.
                                                Output = stoneHouseNCSync.BillSubmit(rows, 1, false);
                                            }
                                            // This check sits outside the isRush block. Since
                                            // isRush is true, Output holds the result just
                                            // returned for this bill.
                                            if (Output.SuccessCode == "1")
                                            {
                                                WyglClass.StoreHouse.CommonHandler commonHandler = new WyglClass.StoreHouse.CommonHandler();
                                                // Uploads only this bill's attachments, identified
                                                // by its own ID.
                                                commonHandler.UploadFileToFinanceShare(PublicFuction.CNullToStr(drm[0]), 1);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }


                    // The last inbound pass handles per-bill reversals with flag 9011 in
                    // warehouses set to 3 or 4.
                    sql = @"SELECT DISTINCT shb.ID FROM SH_StoreHouseBill shb WITH(NOLOCK) 
                        LEFT JOIN SH_StoreHouse sh WITH(NOLOCK) ON shb.StoreHouseID = sh.ID
                        WHERE sh.IsAutoSyncNc IN(3,4) AND shb.NCSyncStatus IN (0,5,6,8) AND shb.IsCheck=1 AND ISNULL(shb.NeedReGenerate,0)=0  AND shb.BusinessFlag='9011' AND shb.ID IN (" + BillIDs + ") ";
                    sql += " SELECT STUFF((SELECT ','+ CAST(ID AS VARCHAR(MAX)) FROM  ( " + sql + " ) A FOR xml path('')),1,1,'') ";

                    ds = new System.Data.DataSet();
                    DataSource.QueryDataSet(sql, null, ds);
                    if (ds != null && ds.Tables.Count > 0)
                    {
                        if (ds.Tables[0] != null && ds.Tables[0].Rows.Count > 0 && ds.Tables[1] != null && ds.Tables[1].Rows.Count > 0)
                        {
                            if (PublicFuction.CNullToStr(ds.Tables[1].Rows[0][0]).Length > 0)
                            {
                                System.Data.DataTable tbNCMaster = new System.Data.DataTable();
                                ParameterList paramList = new ParameterList();
                                // Only the qualifying reversal IDs are sent, with type 3.
                                paramList.addParameter("@BillIDs", System.Data.SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ds.Tables[1].Rows[0][0]));
                                paramList.addParameter("@BillType", System.Data.SqlDbType.Int, 2, 3);
                                DataSource.RunProc("SH_NCSyncQuery", paramList, tbNCMaster);
                                if (tbNCMaster != null && tbNCMaster.Rows.Count > 0)
                                {
                                    foreach (System.Data.DataRow drm in ds.Tables[0].Rows)
                                    {
                                        DataRow[] rows = tbNCMaster.Select("BillID=" + PublicFuction.CNullToInt64(drm[0]));
                                        if (rows.Length > 0)
                                        {
                                            if (isRush)
                                            {
                                                StoreHouseNCSync stoneHouseNCSync = new StoreHouseNCSync();
                                                foreach (DataRow dr in rows)
                                                {
                                                    if (!string.IsNullOrEmpty(PublicFuction.CNullToStr(dr["BillDetailIDs"])))
                                                    {
                                                        // This is the same two-column update as in the
                                                        // grouped reversal pass, so both reversal paths
                                                        // leave NCUniqueIdentifier2 set on their detail
                                                        // lines.
                                                        sql = " update SH_StoreHouseBillDetail set NCUniqueIdentifier='" + PublicFuction.CNullToStr(dr["PushBillNo"]).Replace("'", "''") + "',NCUniqueIdentifier2=BatchNo+'_'+ISNULL(TaxRate,'') where ID in(" + PublicFuction.CNullToStr(dr["BillDetailIDs"]) + ")";
                                                        DataSource.Execute(sql, null);
                                                    }
                                                }

                                                Output = stoneHouseNCSync.BillSubmit(rows, 3, false);
                                            }
                                            // Checked for each bill right after its own
                                            // submission, so a failure skips only that bill's
                                            // upload.
                                            if (Output.SuccessCode == "1")
                                            {
                                                WyglClass.StoreHouse.CommonHandler commonHandler = new WyglClass.StoreHouse.CommonHandler();
                                                // Uploads this bill's attachments by its ID with
                                                // type 3.
                                                commonHandler.UploadFileToFinanceShare(PublicFuction.CNullToStr(drm[0]), 3);
                                            }
                                        }
                                    }

                                }

                            }
                        }
                    }

                }
                #endregion 入库
                #region 出库
                else if (BillType == "2")
                {
                    // A bill qualifies when at least one detail line has a category other than 1,
                    // 4 or 5. A bill that also has lines of category 4 or 5 matches the asset
                    // query further down as well.
                    sql = @"SELECT DISTINCT shb.StoreHouseID FROM SH_StoreHouseBill shb WITH(NOLOCK) 
                        LEFT JOIN SH_StoreHouse sh WITH(NOLOCK) ON shb.StoreHouseID = sh.ID
                        LEFT JOIN SH_StoreHouseBillDetail shbd WITH(NOLOCK) ON shbd.StoreHouseBillID  = shb.ID
                        WHERE sh.IsAutoSyncNc IN(1,2) AND shb.NCSyncStatus IN (0,5,6,8) AND shb.IsCheck=1 AND ISNULL(shb.NeedReGenerate,0)=0 AND shb.BusinessFlag IN ('9005','9006','9007','9016','9017') AND ISNULL(shbd.MaterialCategory,0) NOT IN (1,4,5) AND shb.ID IN (" + BillIDs + ") ";
                    // The DISTINCT warehouse list comes from the detail join. A warehouse appears
                    // once no matter how many qualifying lines its bills have.
                    sql += " SELECT STUFF((SELECT ','+ CAST(StoreHouseID AS VARCHAR(MAX)) FROM  ( " + sql + " ) A FOR xml path('')),1,1,'') ";

                    System.Data.DataSet ds = new System.Data.DataSet();
                    DataSource.QueryDataSet(sql, null, ds);
                    if (ds != null && ds.Tables.Count > 0)
                    {
                        if (ds.Tables[0] != null && ds.Tables[0].Rows.Count > 0 && ds.Tables[1] != null && ds.Tables[1].Rows.Count > 0)
                        {
                            if (PublicFuction.CNullToStr(ds.Tables[1].Rows[0][0]).Length > 0)
                            {
                                System.Data.DataTable tbNCMaster = new System.Data.DataTable();
                                ParameterList paramList = new ParameterList();
                                paramList.addParameter("@BillIDs", System.Data.SqlDbType.VarChar, 0, BillIDs);
                                // Type 2 asks the procedure for out-bill rows.
                                paramList.addParameter("@BillType", System.Data.SqlDbType.Int, 2, 2);
                                DataSource.RunProc("SH_NCSyncQuery", paramList, tbNCMaster);
                                // Here isRush encloses the null check, and the upload check below
                                // runs even when the procedure returns nothing. In that case
                                // Output still has SuccessCode '0' from the start of the request,
                                // so nothing is uploaded.
                                if (isRush)
                                {
                                    if (tbNCMaster != null && tbNCMaster.Rows.Count > 0)
                                    {
                                        foreach (System.Data.DataRow drm in ds.Tables[0].Rows)
                                        {

                                            DataRow[] rows = tbNCMaster.Select("StoreHouseID=" + PublicFuction.CNullToInt64(drm[0]));
                                            if (rows.Length > 0)
                                            {
                                                StoreHouseNCSync stoneHouseNCSync = new StoreHouseNCSync();
                                                // Out-bill rows go straight to BillSubmit with type
                                                // 2. No out-bill or return pass writes detail
                                                // identifiers; only the inbound passes do.
                                                Output = stoneHouseNCSync.BillSubmit(rows, 2, false);
                                            }
                                        }
                                    }
                                }
                                // Uploads for every requested ID once the last per-warehouse
                                // submission returns '1'.
                                if (Output.SuccessCode == "1")
                                {
                                    WyglClass.StoreHouse.CommonHandler commonHandler = new WyglClass.StoreHouse.CommonHandler();
                                    commonHandler.UploadFileToFinanceShare(BillIDs, 2);
                                }
                            }
                        }
                    }

                    // Per-bill counterpart for warehouses set to 3 or 4, with the same flag and
                    // category conditions.
                    sql = @"SELECT DISTINCT shb.ID FROM SH_StoreHouseBill shb WITH(NOLOCK) 
                        LEFT JOIN SH_StoreHouse sh WITH(NOLOCK) ON shb.StoreHouseID = sh.ID
                        LEFT JOIN SH_StoreHouseBillDetail shbd WITH(NOLOCK) ON shbd.StoreHouseBillID  = shb.ID
                        WHERE sh.IsAutoSyncNc IN(3,4) AND shb.NCSyncStatus IN (0,5,6,8) AND shb.IsCheck=1 AND ISNULL(shb.NeedReGenerate,0)=0 AND shb.BusinessFlag IN ('9005','9006','9007','9016','9017') AND ISNULL(shbd.MaterialCategory,0) NOT IN (1,4,5) AND shb.ID IN (" + BillIDs + ") ";
                    sql += " SELECT STUFF((SELECT ','+ CAST(ID AS VARCHAR(MAX)) FROM  ( " + sql + " ) A FOR xml path('')),1,1,'') ";

                    ds = new System.Data.DataSet();
                    DataSource.QueryDataSet(sql, null, ds);
                    if (ds != null && ds.Tables.Count > 0)
                    {
                        if (ds.Tables[0] != null && ds.Tables[0].Rows.Count > 0 && ds.Tables[1] != null && ds.Tables[1].Rows.Count > 0)
                        {
                            if (PublicFuction.CNullToStr(ds.Tables[1].Rows[0][0]).Length > 0)
                            {
                                System.Data.DataTable tbNCMaster = new System.Data.DataTable();
                                ParameterList paramList = new ParameterList();
                                // Only the joined qualifying bill IDs are passed here.
                                paramList.addParameter("@BillIDs", System.Data.SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ds.Tables[1].Rows[0][0]));
                                paramList.addParameter("@BillType", System.Data.SqlDbType.Int, 2, 2);
                                DataSource.RunProc("SH_NCSyncQuery", paramList, tbNCMaster);
                                // If the procedure returns nothing for these IDs, no bill in this
                                // pass is submitted or uploaded.
                                if (tbNCMaster != null && tbNCMaster.Rows.Count > 0)
                                {
                                    foreach (System.Data.DataRow drm in ds.Tables[0].Rows)
                                    {

                                        DataRow[] rows = tbNCMaster.Select("BillID=" + PublicFuction.CNullToInt64(drm[0]));
                                        if (rows.Length > 0)
                                        {
                                            if (isRush)
                                            {
                                                StoreHouseNCSync stoneHouseNCSync = new StoreHouseNCSync();
                                                // Each bill's rows are submitted on their own with
                                                // type 2.
                                                Output = stoneHouseNCSync.BillSubmit(rows, 2, false);
                                            }
                                            if (Output.SuccessCode == "1")
                                            {
                                                WyglClass.StoreHouse.CommonHandler commonHandler = new WyglClass.StoreHouse.CommonHandler();
                                                // Uploads with the bill's own ID and type 2.
                                                commonHandler.UploadFileToFinanceShare(PublicFuction.CNullToStr(drm[0]), 2);
                                            }
                                        }
                                    }
                                }
                            }
                        }

                    }

                    // Asset out-bills (detail category 4 or 5) take a separate path. Any warehouse
                    // with a non-zero setting qualifies, only statuses 0 and 6 count, and each
                    // bill gets one OutBillSubmit call. LimitDay is the day after the latest
                    // closed 'SH' month for the department. For closing month 3: adding one month
                    // gives the first of month 4, subtracting a day gives the last of month 3, and
                    // adding one gives the first of month 4 again. Bills dated before LimitDay are
                    // left out. With no closed month, ISNULL compares the date with itself, so the
                    // bill stays in. Warehouses set to 2 or 4 also need a System_NcFile row whose
                    // BatchNo equals the BillNo; any other setting yields 'YES' and passes.
                    sql = @"SELECT DISTINCT shb.ID FROM SH_StoreHouseBill shb WITH(NOLOCK) 
	                            LEFT JOIN SH_StoreHouse sh WITH(NOLOCK) ON shb.StoreHouseID = sh.ID
	                            LEFT JOIN SH_StoreHouseBillDetail shbd WITH(NOLOCK) ON shbd.StoreHouseBillID  = shb.ID
	                            LEFT JOIN System_Department shsd WITH(NOLOCK) ON sh.DepartmentID=shsd.DepartmentID
	                            LEFT JOIN (SELECT DepartmentID,MAX(DATEADD(DAY,-1,DATEADD(MONTH,1,CAST(ClosingYear AS VARCHAR(4)) + '-' +CAST(ClosingMonth AS VARCHAR(2)) + '-1')) + 1) AS LimitDay FROM System_MonthClosing WITH(NOLOCK) WHERE ClosingType='SH' AND IsClosing=1 GROUP BY DepartmentID) mc ON mc.DepartmentID=shsd.DepartmentID
	                            LEFT JOIN (SELECT DISTINCT BatchNo FROM  System_NcFile WITH(NOLOCK)) sf  ON shb.BillNo =sf.BatchNo
                            WHERE sh.IsAutoSyncNc!=0 AND shb.NCSyncStatus IN (0,6) AND shb.IsCheck=1 AND ISNULL(shb.NeedReGenerate,0)=0 AND shb.BusinessFlag IN ('9005','9006','9007','9016','9017') AND ISNULL(shbd.MaterialCategory,0) IN (4,5)
	                            AND shb.InOutOpdate >= ISNULL(mc.LimitDay,shb.InOutOpdate)
	                            AND (CASE WHEN sh.IsAutoSyncNc IN(2,4) THEN ISNULL(sf.BatchNo,'') ELSE 'YES' END) != '' AND shb.ID IN (" + BillIDs + ") ";


                    // This is a single SELECT, so one table is enough; the asset path builds no
                    // joined string.
                    System.Data.DataTable tbIds = new System.Data.DataTable();
                    DataSource.Query(sql, null, tbIds);
                    if (tbIds != null && tbIds.Rows.Count > 0)
                    {
                        // One iteration per qualifying asset bill. SH_NCSyncQuery is not called on
                        // this path; the asset sync receives only the bill ID.
                        foreach (System.Data.DataRow dr in tbIds.Rows)
                        {
                            if (isRush)
                            {
                                // Each asset bill is submitted alone by ID, and Output keeps the
                                // result of the last one.
                                Output = new StoreHouseNCAssetSync().OutBillSubmit(PublicFuction.CNullToInt64(dr["ID"]), false);
                            }
                            // Tested after each bill's own submission, so each upload depends only
                            // on that bill's result.
                            if (Output.SuccessCode == "1")
                            {
                                WyglClass.StoreHouse.CommonHandler commonHandler = new WyglClass.StoreHouse.CommonHandler();
                                // The upload type is 2, the same as for non-asset out-bills.
                                commonHandler.UploadFileToFinanceShare(PublicFuction.CNullToStr(dr["ID"]), 2);
                            }
                        }
                    }


                }
                #endregion 出库
                #region 退料单
                else if (BillType == "4")
                {
                    // Returns reach a warehouse through the stock bill behind each detail line.
                    // Only returns with BillType 1 are picked, with the same category exclusion as
                    // out-bills.
                    sql = @"SELECT DISTINCT shb.StoreHouseID FROM SH_Material_Returned_Detail smrd WITH(NOLOCK)
                        LEFT JOIN SH_Material_Returned smr WITH(NOLOCK) ON smrd.ReturnedID = smr.id
                        LEFT JOIN SH_StoreHouseBillDetail shbd WITH(NOLOCK) ON smrd.StoreHouseBillDetailID  = shbd.ID
                        LEFT JOIN SH_StoreHouseBill shb WITH(NOLOCK) ON shb.ID = shbd.StoreHouseBillID
                        LEFT JOIN SH_StoreHouse sh WITH(NOLOCK) ON shb.StoreHouseID = sh.ID
                        WHERE sh.IsAutoSyncNc IN(1,2) AND smr.NCSyncStatus IN (0,5,6,8) AND smr.IsCheck=1 AND ISNULL(smr.NeedReGenerate,0)=0 AND smr.BillType=1 AND ISNULL(shbd.MaterialCategory,0) NOT IN (1,4,5) AND smr.ID IN (" + BillIDs + ")";
                    // Warehouse IDs come from the stock bills reached through each return's detail
                    // lines, so a return whose lines span two warehouses lists both.
                    sql += " SELECT STUFF((SELECT ','+ CAST(StoreHouseID AS VARCHAR(MAX)) FROM  ( " + sql + " ) A FOR xml path('')),1,1,'') ";

                    System.Data.DataSet ds = new System.Data.DataSet();
                    DataSource.QueryDataSet(sql, null, ds);
                    if (ds != null && ds.Tables.Count > 0)
                    {
                        if (ds.Tables[0] != null && ds.Tables[0].Rows.Count > 0 && ds.Tables[1] != null && ds.Tables[1].Rows.Count > 0)
                        {
                            if (PublicFuction.CNullToStr(ds.Tables[1].Rows[0][0]).Length > 0)
                            {
                                System.Data.DataTable tbNCMaster = new System.Data.DataTable();
                                ParameterList paramList = new ParameterList();
                                // All requested return IDs are sent with type 4, and the rows are
                                // narrowed by StoreHouseID below.
                                paramList.addParameter("@BillIDs", System.Data.SqlDbType.VarChar, 0, BillIDs);
                                paramList.addParameter("@BillType", System.Data.SqlDbType.Int, 2, 4);
                                DataSource.RunProc("SH_NCSyncQuery", paramList, tbNCMaster);
                                if (tbNCMaster != null && tbNCMaster.Rows.Count > 0)
                                {
                                    if (isRush)
                                    {
                                        foreach (System.Data.DataRow drm in ds.Tables[0].Rows)
                                        {
                                            DataRow[] rows = tbNCMaster.Select("StoreHouseID=" + PublicFuction.CNullToInt64(drm[0]));
                                            if (rows.Length > 0)
                                            {
                                                StoreHouseNCSync stoneHouseNCSync = new StoreHouseNCSync();
                                                // Returns are submitted with type 4 and no detail
                                                // identifier update.
                                                Output = stoneHouseNCSync.BillSubmit(rows, 4, false);
                                            }
                                        }
                                    }
                                    // As in the other grouped passes, the upload covers every
                                    // requested ID and depends on the last warehouse's result.
                                    if (Output.SuccessCode == "1")
                                    {
                                        WyglClass.StoreHouse.CommonHandler commonHandler = new WyglClass.StoreHouse.CommonHandler();
                                        commonHandler.UploadFileToFinanceShare(BillIDs, 4);
                                    }
                                }
                            }
                        }
                    }

                    // Per-return counterpart that selects return IDs for warehouses set to 3 or 4.
                    sql = @"SELECT DISTINCT smr.ID FROM SH_Material_Returned_Detail smrd WITH(NOLOCK)
                        LEFT JOIN SH_Material_Returned smr WITH(NOLOCK) ON smrd.ReturnedID = smr.id
                        LEFT JOIN SH_StoreHouseBillDetail shbd WITH(NOLOCK) ON smrd.StoreHouseBillDetailID  = shbd.ID
                        LEFT JOIN SH_StoreHouseBill shb WITH(NOLOCK) ON shb.ID = shbd.StoreHouseBillID
                        LEFT JOIN SH_StoreHouse sh WITH(NOLOCK) ON shb.StoreHouseID = sh.ID
                        WHERE sh.IsAutoSyncNc IN(3,4) AND smr.NCSyncStatus IN (0,5,6,8) AND smr.IsCheck=1 AND ISNULL(smr.NeedReGenerate,0)=0 AND smr.BillType=1 AND ISNULL(shbd.MaterialCategory,0) NOT IN (1,4,5) AND smr.ID IN (" + BillIDs + ")";
                    sql += " SELECT STUFF((SELECT ','+ CAST(ID AS VARCHAR(MAX)) FROM  ( " + sql + " ) A FOR xml path('')),1,1,'') ";

                    ds = new System.Data.DataSet();
                    DataSource.QueryDataSet(sql, null, ds);
                    if (ds != null && ds.Tables.Count > 0)
                    {
                        if (ds.Tables[0] != null && ds.Tables[0].Rows.Count > 0 && ds.Tables[1] != null && ds.Tables[1].Rows.Count > 0)
                        {
                            if (PublicFuction.CNullToStr(ds.Tables[1].Rows[0][0]).Length > 0)
                            {
                                System.Data.DataTable tbNCMaster = new System.Data.DataTable();
                                ParameterList paramList = new ParameterList();
                                paramList.addParameter("@BillIDs", System.Data.SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ds.Tables[1].Rows[0][0]));
                                paramList.addParameter("@BillType", System.Data.SqlDbType.Int, 2, 4);
                                DataSource.RunProc("SH_NCSyncQuery", paramList, tbNCMaster);
                                if (tbNCMaster != null && tbNCMaster.Rows.Count > 0)
                                {
                                    foreach (System.Data.DataRow drm in ds.Tables[0].Rows)
                                    {

                                        // The procedure's BillID is compared with return IDs here.
                                        // For type 4 the procedure must therefore report the
                                        // return's own ID in that column.
                                        DataRow[] rows = tbNCMaster.Select("BillID=" + PublicFuction.CNullToInt64(drm[0]));
                                        if (rows.Length > 0)
                                        {
                                            if (isRush)
                                            {
                                                StoreHouseNCSync stoneHouseNCSync = new StoreHouseNCSync();
                                                Output = stoneHouseNCSync.BillSubmit(rows, 4, false);
                                            }
                                            if (Output.SuccessCode == "1")
                                            {
                                                WyglClass.StoreHouse.CommonHandler commonHandler = new WyglClass.StoreHouse.CommonHandler();
                                                // Uploads by the return's ID with type 4.
                                                commonHandler.UploadFileToFinanceShare(PublicFuction.CNullToStr(drm[0]), 4);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }



                    // Asset returns follow the same rules as the asset out-bill query. ReturnDate
                    // is checked against the closing limit, and a return qualifies only through
                    // detail lines whose NoTaxAmount is positive.
                    sql = @"SELECT DISTINCT smr.ID FROM SH_Material_Returned_Detail smrd WITH(NOLOCK)
                                LEFT JOIN SH_Material_Returned smr WITH(NOLOCK) ON smrd.ReturnedID = smr.id
                                LEFT JOIN SH_StoreHouseBillDetail shbd WITH(NOLOCK) ON smrd.StoreHouseBillDetailID  = shbd.ID
                                LEFT JOIN SH_StoreHouseBill shb WITH(NOLOCK) ON shb.ID = shbd.StoreHouseBillID
                                LEFT JOIN SH_StoreHouse sh WITH(NOLOCK) ON shb.StoreHouseID = sh.ID
                                LEFT JOIN System_Department shsd WITH(NOLOCK) ON sh.DepartmentID=shsd.DepartmentID
                                LEFT JOIN (SELECT DepartmentID,MAX(DATEADD(DAY,-1,DATEADD(MONTH,1,CAST(ClosingYear AS VARCHAR(4)) + '-' +CAST(ClosingMonth AS VARCHAR(2)) + '-1')) + 1) AS LimitDay FROM System_MonthClosing WITH(NOLOCK) WHERE ClosingType='SH' AND IsClosing=1 GROUP BY DepartmentID) mc ON mc.DepartmentID=shsd.DepartmentID
                                LEFT JOIN (SELECT DISTINCT BatchNo FROM  System_NcFile WITH(NOLOCK)) sf  ON shb.BillNo =sf.BatchNo
                            WHERE sh.IsAutoSyncNc!=0 AND smr.NCSyncStatus IN (0,6) AND smr.IsCheck=1 AND ISNULL(smr.NeedReGenerate,0)=0 AND smr.BillType=1 AND ISNULL(shbd.MaterialCategory,0) IN (4,5)
                                AND smr.ReturnDate >= ISNULL(mc.LimitDay,smr.ReturnDate) AND smrd.NoTaxAmount > 0
                                AND (CASE WHEN sh.IsAutoSyncNc IN(2,4) THEN ISNULL(sf.BatchNo,'') ELSE 'YES' END) != '' AND smr.ID IN (" + BillIDs + ") ";


                    // A single SELECT of return IDs; each ID gets its own ReturnBillSubmit call.
                    System.Data.DataTable tbIds = new System.Data.DataTable();
                    DataSource.Query(sql, null, tbIds);
                    if (tbIds != null && tbIds.Rows.Count > 0)
                    {
                        foreach (System.Data.DataRow dr in tbIds.Rows)
                        {
                            if (isRush)
                            {
                                // ReturnBillSubmit takes the return ID. The flag argument is false
                                // here, as in every submission call in this file.
                                Output = new StoreHouseNCAssetSync().ReturnBillSubmit(PublicFuction.CNullToInt64(dr["ID"]), false);
                            }
                            // Evaluated per return, so one failed asset return does not block the
                            // uploads of the others.
                            if (Output.SuccessCode == "1")
                            {
                                WyglClass.StoreHouse.CommonHandler commonHandler = new WyglClass.StoreHouse.CommonHandler();
                                commonHandler.UploadFileToFinanceShare(PublicFuction.CNullToStr(dr["ID"]), 4);
                            }
                        }
                    }

                }
                #endregion
                #region 调拨
                else if (BillType == "5,6")
                {
                    // Transfers handle flags 9008 and 9009 separately. 9008 bills are queried and
                    // submitted with type 6 and uploaded with type 5. 9009 bills use type 5 and
                    // are uploaded with type 6. The per-bill passes keep the same pairing.
                    sql = @"SELECT DISTINCT shb.StoreHouseID FROM SH_StoreHouseBill shb WITH(NOLOCK) 
                        LEFT JOIN SH_StoreHouse sh WITH(NOLOCK) ON shb.StoreHouseID = sh.ID
                        WHERE sh.IsAutoSyncNc IN(1,2) AND shb.NCSyncStatus IN (0,5,6,8) AND shb.IsCheck=1 AND ISNULL(shb.NeedReGenerate,0)=0 AND shb.BusinessFlag='9008' AND shb.ID IN (" + BillIDs + ")";
                    // Grouped pass for flag 9008 in warehouses set to 1 or 2.
                    sql += " SELECT STUFF((SELECT ','+ CAST(StoreHouseID AS VARCHAR(MAX)) FROM  ( " + sql + " ) A FOR xml path('')),1,1,'') ";

                    System.Data.DataSet ds = new System.Data.DataSet();
                    DataSource.QueryDataSet(sql, null, ds);
                    if (ds != null && ds.Tables.Count > 0)
                    {
                        if (ds.Tables[0] != null && ds.Tables[0].Rows.Count > 0 && ds.Tables[1] != null && ds.Tables[1].Rows.Count > 0)
                        {
                            if (PublicFuction.CNullToStr(ds.Tables[1].Rows[0][0]).Length > 0)
                            {
                                System.Data.DataTable tbNCMaster = new System.Data.DataTable();
                                ParameterList paramList = new ParameterList();
                                paramList.addParameter("@BillIDs", System.Data.SqlDbType.VarChar, 0, BillIDs);
                                paramList.addParameter("@BillType", System.Data.SqlDbType.Int, 2, 6);
                                DataSource.RunProc("SH_NCSyncQuery", paramList, tbNCMaster);
                                if (tbNCMaster != null && tbNCMaster.Rows.Count > 0)
                                {
                                    if (isRush)
                                    {
                                        foreach (System.Data.DataRow drm in ds.Tables[0].Rows)
                                        {
                                            DataRow[] rows = tbNCMaster.Select("StoreHouseID=" + PublicFuction.CNullToInt64(drm[0]));
                                            if (rows.Length > 0)
                                            {

                                                StoreHouseNCSync stoneHouseNCSync = new StoreHouseNCSync();
                                                Output = stoneHouseNCSync.BillSubmit(rows, 6, false);
                                            }
                                        }
                                    }
                                    if (Output.SuccessCode == "1")
                                    {
                                        WyglClass.StoreHouse.CommonHandler commonHandler = new WyglClass.StoreHouse.CommonHandler();
                                        // The upload covers every requested ID, including 9009
                                        // bills whose own pass has not run yet.
                                        commonHandler.UploadFileToFinanceShare(BillIDs, 5);
                                    }
                                }
                            }
                        }
                    }

                    // Grouped pass for flag 9009. It runs whether or not the 9008 pass found
                    // anything.
                    sql = @"SELECT DISTINCT shb.StoreHouseID FROM SH_StoreHouseBill shb WITH(NOLOCK) 
                        LEFT JOIN SH_StoreHouse sh WITH(NOLOCK) ON shb.StoreHouseID = sh.ID
                        WHERE sh.IsAutoSyncNc IN(1,2) AND shb.NCSyncStatus IN (0,5,6,8) AND shb.IsCheck=1 AND ISNULL(shb.NeedReGenerate,0)=0 AND shb.BusinessFlag='9009' AND shb.ID IN (" + BillIDs + ")";
                    sql += " SELECT STUFF((SELECT ','+ CAST(StoreHouseID AS VARCHAR(MAX)) FROM  ( " + sql + " ) A FOR xml path('')),1,1,'') ";

                    ds = new System.Data.DataSet();
                    DataSource.QueryDataSet(sql, null, ds);
                    if (ds != null && ds.Tables.Count > 0)
                    {
                        if (ds.Tables[0] != null && ds.Tables[0].Rows.Count > 0 && ds.Tables[1] != null && ds.Tables[1].Rows.Count > 0)
                        {
                            if (PublicFuction.CNullToStr(ds.Tables[1].Rows[0][0]).Length > 0)
                            {
                                System.Data.DataTable tbNCMaster = new System.Data.DataTable();
                                ParameterList paramList = new ParameterList();
                                paramList.addParameter("@BillIDs", System.Data.SqlDbType.VarChar, 0, BillIDs);
                                paramList.addParameter("@BillType", System.Data.SqlDbType.Int, 2, 5);
                                DataSource.RunProc("SH_NCSyncQuery", paramList, tbNCMaster);
                                if (tbNCMaster != null && tbNCMaster.Rows.Count > 0)
                                {
                                    if (isRush)
                                    {
                                        foreach (System.Data.DataRow drm in ds.Tables[0].Rows)
                                        {

                                            DataRow[] rows = tbNCMaster.Select("StoreHouseID=" + PublicFuction.CNullToInt64(drm[0]));
                                            if (rows.Length > 0)
                                            {
                                                StoreHouseNCSync stoneHouseNCSync = new StoreHouseNCSync();
                                                Output = stoneHouseNCSync.BillSubmit(rows, 5, false);
                                            }
                                        }
                                    }
                                    // If this pass's procedure rows match no selected warehouse,
                                    // Output still holds the 9008 pass's result.
                                    if (Output.SuccessCode == "1")
                                    {
                                        WyglClass.StoreHouse.CommonHandler commonHandler = new WyglClass.StoreHouse.CommonHandler();
                                        commonHandler.UploadFileToFinanceShare(BillIDs, 6);
                                    }
                                }
                            }
                        }
                    }

                    // Per-bill pass for 9008 in warehouses set to 3 or 4.
                    sql = @"SELECT DISTINCT shb.ID FROM SH_StoreHouseBill shb WITH(NOLOCK) 
                        LEFT JOIN SH_StoreHouse sh WITH(NOLOCK) ON shb.StoreHouseID = sh.ID
                        WHERE sh.IsAutoSyncNc IN(3,4) AND shb.NCSyncStatus IN (0,5,6,8) AND shb.IsCheck=1 AND ISNULL(shb.NeedReGenerate,0)=0 AND shb.BusinessFlag='9008' AND shb.ID IN (" + BillIDs + ")";
                    sql += " SELECT STUFF((SELECT ','+ CAST(ID AS VARCHAR(MAX)) FROM  ( " + sql + " ) A FOR xml path('')),1,1,'') ";

                    ds = new System.Data.DataSet();
                    DataSource.QueryDataSet(sql, null, ds);
                    if (ds != null && ds.Tables.Count > 0)
                    {
                        if (ds.Tables[0] != null && ds.Tables[0].Rows.Count > 0 && ds.Tables[1] != null && ds.Tables[1].Rows.Count > 0)
                        {
                            if (PublicFuction.CNullToStr(ds.Tables[1].Rows[0][0]).Length > 0)
                            {
                                System.Data.DataTable tbNCMaster = new System.Data.DataTable();
                                ParameterList paramList = new ParameterList();
                                // Only the qualifying IDs are sent, with type 6.
                                paramList.addParameter("@BillIDs", System.Data.SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ds.Tables[1].Rows[0][0]));
                                paramList.addParameter("@BillType", System.Data.SqlDbType.Int, 2, 6);
                                DataSource.RunProc("SH_NCSyncQuery", paramList, tbNCMaster);
                                if (tbNCMaster != null && tbNCMaster.Rows.Count > 0)
                                {
                                    foreach (System.Data.DataRow drm in ds.Tables[0].Rows)
                                    {
                                        DataRow[] rows = tbNCMaster.Select("BillID=" + PublicFuction.CNullToInt64(drm[0]));
                                        if (rows.Length > 0)
                                        {
                                            if (isRush)
                                            {
                                                StoreHouseNCSync stoneHouseNCSync = new StoreHouseNCSync();
                                                Output = stoneHouseNCSync.BillSubmit(rows, 6, false);
                                            }
                                            if (Output.SuccessCode == "1")
                                            {
                                                WyglClass.StoreHouse.CommonHandler commonHandler = new WyglClass.StoreHouse.CommonHandler();
                                                // Each 9008 bill is uploaded on its own with type 5.
                                                commonHandler.UploadFileToFinanceShare(PublicFuction.CNullToStr(drm[0]), 5);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }


                    // Per-bill pass for 9009, the last transfer step.
                    sql = @"SELECT DISTINCT shb.ID FROM SH_StoreHouseBill shb WITH(NOLOCK) 
                        LEFT JOIN SH_StoreHouse sh WITH(NOLOCK) ON shb.StoreHouseID = sh.ID
                        WHERE sh.IsAutoSyncNc IN(3,4) AND shb.NCSyncStatus IN (0,5,6,8) AND shb.IsCheck=1 AND ISNULL(shb.NeedReGenerate,0)=0 AND shb.BusinessFlag='9009' AND shb.ID IN (" + BillIDs + ")";
                    sql += " SELECT STUFF((SELECT ','+ CAST(ID AS VARCHAR(MAX)) FROM  ( " + sql + " ) A FOR xml path('')),1,1,'') ";

                    ds = new System.Data.DataSet();
                    DataSource.QueryDataSet(sql, null, ds);
                    if (ds != null && ds.Tables.Count > 0)
                    {
                        if (ds.Tables[0] != null && ds.Tables[0].Rows.Count > 0 && ds.Tables[1] != null && ds.Tables[1].Rows.Count > 0)
                        {
                            if (PublicFuction.CNullToStr(ds.Tables[1].Rows[0][0]).Length > 0)
                            {
                                System.Data.DataTable tbNCMaster = new System.Data.DataTable();
                                ParameterList paramList = new ParameterList();
                                paramList.addParameter("@BillIDs", System.Data.SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ds.Tables[1].Rows[0][0]));
                                paramList.addParameter("@BillType", System.Data.SqlDbType.Int, 2, 5);
                                DataSource.RunProc("SH_NCSyncQuery", paramList, tbNCMaster);
                                if (tbNCMaster != null && tbNCMaster.Rows.Count > 0)
                                {
                                    foreach (System.Data.DataRow drm in ds.Tables[0].Rows)
                                    {
                                        DataRow[] rows = tbNCMaster.Select("BillID=" + PublicFuction.CNullToInt64(drm[0]));
                                        if (rows.Length > 0)
                                        {
                                            if (isRush)
                                            {
                                                StoreHouseNCSync stoneHouseNCSync = new StoreHouseNCSync();
                                                Output = stoneHouseNCSync.BillSubmit(rows, 5, false);
                                            }
                                            if (Output.SuccessCode == "1")
                                            {
                                                WyglClass.StoreHouse.CommonHandler commonHandler = new WyglClass.StoreHouse.CommonHandler();
                                                // Each 9009 bill is uploaded by its ID with type 6.
                                                commonHandler.UploadFileToFinanceShare(PublicFuction.CNullToStr(drm[0]), 6);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                }
                #endregion
            }
            catch (Exception ex)
            {
                // Any exception replaces Output's failure message with the exception text. A
                // submission that already succeeded earlier in the request is not reported.
                Output.SuccessCode = "0";
                Output.Message = ex.Message;
            }
            finally
            {
                // Runs on every path, including the early returns, so exactly one JSON body is
                // written.
                ResponseData(JsonConvert.SerializeObject(Output));
            }
        }

        /// <summary>
        /// 只保留逗号分隔的数字ID
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        private string FilterIDs(string ids)
        {
            // Null is treated as empty. long.TryParse accepts a leading sign and surrounding
            // whitespace, and ToString normalizes the value, so "007" becomes "7". Duplicates are
            // kept.
            List<string> list = new List<string>();
            // Example: null becomes "", Split returns one empty piece, TryParse rejects it and the
            // method returns "". A number outside the long range, such as a twenty-digit value,
            // also fails TryParse and is dropped.
            foreach (string id in (ids ?? "").Split(','))
            {
                long value;
                if (long.TryParse(id.Trim(), out value))
                {
                    list.Add(value.ToString());
                }
            }
            // With no valid IDs the list is empty and Join returns an empty string.
            return string.Join(",", list);
        }

        /// <summary>
        /// 校验仓库状态
        /// </summary>
        /// <param name="BillType"></param>
        /// <param name="BillIDs"></param>
        /// <returns></returns>
        private ReturnCode CheckStoreHouseNCStatus(string BillType, string BillIDs)
        {
            // Code 100 means pass and -100 means fail. The query fails when any bill's warehouse
            // has IsAutoSyncNc NULL or 0, or Status 1. A bill without a warehouse row also fails,
            // because the LEFT JOIN gives NULL and ISNULL turns it into 0. Only the first row is
            // reported.
            ReturnCode returnCode = new ReturnCode();
            // The default of 100 stands unless the query finds a row.
            returnCode.Code = 100;

            string sql = "";

            // For types "1,3", "2" and "5,6" the IDs are stock bill IDs, so the query reads
            // SH_StoreHouseBill directly.
            if (BillType == "1,3" || BillType == "2" || BillType == "5,6")
            {
                //出入库或调拨
                sql = @"SELECT sh.StoreHouseName,sh.IsAutoSyncNc,sh.Status FROM SH_StoreHouseBill shb WITH(NOLOCK) 
                            LEFT JOIN SH_StoreHouse sh WITH(NOLOCK) ON shb.StoreHouseID = sh.ID
                            WHERE (ISNULL(sh.IsAutoSyncNc,0)=0 OR ISNULL(sh.Status,0)=1)
                            AND shb.ID IN (" + BillIDs + ")";
            }
            else if (BillType == "4")
            {
                //退料单
                sql = @"SELECT sh.StoreHouseName,sh.IsAutoSyncNc,sh.Status FROM SH_Material_Returned_Detail smrd WITH(NOLOCK)
                            LEFT JOIN SH_Material_Returned smr WITH(NOLOCK) ON smrd.ReturnedID = smr.id
                            LEFT JOIN SH_StoreHouseBillDetail shbd WITH(NOLOCK) ON smrd.StoreHouseBillDetailID  = shbd.ID
                            LEFT JOIN SH_StoreHouseBill shb WITH(NOLOCK) ON shb.ID = shbd.StoreHouseBillID
                            LEFT JOIN SH_StoreHouse sh WITH(NOLOCK) ON shb.StoreHouseID = sh.ID
                            WHERE (ISNULL(sh.IsAutoSyncNc,0)=0 OR ISNULL(sh.Status,0)=1)
                            AND smr.ID IN (" + BillIDs + ")";
            }

            // For returns the query starts from detail lines. A return with no detail lines yields
            // no row and passes, while a line whose stock detail or bill is missing yields NULL
            // warehouse columns and fails.
            System.Data.DataTable tbSH = new System.Data.DataTable();
            DataSource.Query(sql, null, tbSH);
            if (tbSH != null && tbSH.Rows.Count > 0)
            {
                returnCode.Code = -100;
                // A missing sync setting is reported in preference to a disabled warehouse.
                if (PublicFuction.CNullToInt(tbSH.Rows[0]["IsAutoSyncNc"]) == 0)
                {
                    returnCode.Summary = "【" + PublicFuction.CNullToStr(tbSH.Rows[0]["StoreHouseName"]) + "】仓库未设置同步，请设置后再进行同步操作";
                }
                else
                {
                    // Reached when the setting is non-zero, which by the WHERE clause means Status
                    // is 1.
                    returnCode.Summary = "【" + PublicFuction.CNullToStr(tbSH.Rows[0]["StoreHouseName"]) + "】仓库已停用，同步失败！";
                }
            }

            return returnCode;
        }

        /// <summary>
        /// 校验业务日期
        /// </summary>
        /// <param name="BillType"></param>
        /// <param name="BillIDs"></param>
        /// <returns></returns>
        private ReturnCode CheckBillDate(string BillType, string BillIDs)
        {
            // Fails when any bill is dated after GETDATE(), which uses the database server's
            // clock, not the web server's.
            ReturnCode returnCode = new ReturnCode();
            // The default of 100 stands unless a bill dated after the database clock is found.
            returnCode.Code = 100;

            string sql = "";

            if (BillType == "1,3" || BillType == "2" || BillType == "5,6")
            {
                //出入库或调拨
                sql = @"SELECT shb.BillNo FROM SH_StoreHouseBill shb WITH(NOLOCK) 
                            WHERE shb.InOutOpdate > GETDATE()
                            AND shb.ID IN (" + BillIDs + ")";
            }
            else if (BillType == "4")
            {
                //退料单
                sql = @"SELECT smr.ReturnBillNo AS BillNo FROM SH_Material_Returned_Detail smrd WITH(NOLOCK)
                            LEFT JOIN SH_Material_Returned smr WITH(NOLOCK) ON smrd.ReturnedID = smr.id
                            WHERE smr.ReturnDate > GETDATE()
                            AND smr.ID IN (" + BillIDs + ")";
            }

            // For returns the rows come from detail lines. A future-dated return appears once per
            // line, and a return without lines is not checked.
            System.Data.DataTable tbSH = new System.Data.DataTable();
            DataSource.Query(sql, null, tbSH);
            if (tbSH != null && tbSH.Rows.Count > 0)
            {
                returnCode.Code = -100;
                // Only the first row's number is reported. The return query aliases ReturnBillNo
                // as BillNo, so this one read serves both queries.
                returnCode.Summary = "【" + PublicFuction.CNullToStr(tbSH.Rows[0]["BillNo"]) + "】业务时间大于当前系统时间，不能同步";
            }

            return returnCode;
        }

        /// <summary>
        /// 校验是否附件生成等状态
        /// </summary>
        /// <param name="BillType"></param>
        /// <param name="BillIDs"></param>
        /// <returns></returns>
        private ReturnCode CheckIsCheckAndGenPDFStatus(string BillType, string BillIDs)
        {
            // Only bills with pending status (0, 5, 6, 8) are checked. Summary ends up holding the
            // last failing row. For the same row, the approval message overrides the regeneration
            // message because it is assigned later.
            ReturnCode returnCode = new ReturnCode();
            // Starts at 100; the first failing row switches it to -100, and it never goes back.
            returnCode.Code = 100;

            string sql = "";

            // Bills whose NCSyncStatus is outside 0, 5, 6 and 8 are not examined, so a bill that
            // is already synced passes whatever its flags.
            if (BillType == "1,3" || BillType == "2" || BillType == "5,6")
            {
                //出入库或调拨
                sql = @"SELECT shb.BillNo,ISNULL(shb.NeedReGenerate,0) AS NeedReGenerate,IsCheck FROM SH_StoreHouseBill shb WITH(NOLOCK) 
                            WHERE shb.NCSyncStatus IN (0,5,6,8)
                            AND shb.ID IN (" + BillIDs + ")";
            }
            else if (BillType == "4")
            {
                //退料单
                sql = @"SELECT smr.ReturnBillNo AS BillNo,ISNULL(smr.NeedReGenerate,0) AS NeedReGenerate,IsCheck  FROM SH_Material_Returned_Detail smrd WITH(NOLOCK)
                            LEFT JOIN SH_Material_Returned smr WITH(NOLOCK) ON smrd.ReturnedID = smr.id
                            WHERE smr.NCSyncStatus IN (0,5,6,8)
                            AND smr.ID IN (" + BillIDs + ")";
            }

            System.Data.DataTable tbSH = new System.Data.DataTable();
            DataSource.Query(sql, null, tbSH);
            if (tbSH != null && tbSH.Rows.Count > 0)
            {
                // Every row is visited. Example: bill A has NeedReGenerate 1 and IsCheck 1, then
                // bill B has 0 and 0. A sets the regeneration message, B overwrites it with the
                // approval message, and Code stays -100.
                foreach (DataRow dr in tbSH.Rows)
                {
                    // NeedReGenerate NULL is read as 0 by the query, so only an explicit 1 blocks.
                    if (PublicFuction.CNullToInt(dr["NeedReGenerate"]) == 1)
                    {
                        returnCode.Code = -100;
                        returnCode.Summary = "【" + PublicFuction.CNullToStr(dr["BillNo"]) + "】未自动生成附件，请自行操作重新生成附件";
                    }
                    // IsCheck is not wrapped in ISNULL in either query. The test accepts only 1,
                    // so a row counts as approved only when CNullToInt yields exactly 1.
                    if (PublicFuction.CNullToInt(dr["IsCheck"]) != 1)
                    {
                        returnCode.Code = -100;
                        returnCode.Summary = "【" + PublicFuction.CNullToStr(dr["BillNo"]) + "】单据尚未审核通过，不能同步";
                    }
                }
            }

            return returnCode;
        }


        /// <summary>
        /// Called only from the finally block of ProcessRequest, with the serialized NCOutput.
        /// </summary>
        private void ResponseData(string data)
        {
            // Clear discards anything already buffered, so the body contains only the JSON text.
            HttpContext context = HttpContext.Current;
            context.Response.Clear();
            // Writes the text as given. This method sets no content type or status code.
            context.Response.Write(data);
        }
        /// <summary>
        /// Must stay false, because BillIDs, BillType and the captured request and response belong
        /// to a single request.
        /// </summary>
        public bool IsReusable
        {
            get
            {
                return false;
            }
        }
    }
}
