/*
 * Turns each listed warehouse bill or returned-material record into a PDF attachment.
 * CreateBillPdf parses the IDs and, for each bill, calls LoadBill for the header row and detail
 * lines and then SaveBillPdf. It collects one failure text per bill, so one bad bill does not stop
 * the rest. SaveBillPdf renders the file through Write, deletes the attachments that
 * SH_GeneratePDF records for earlier runs, registers the new file in System_File and through
 * NcFileUpload.InsertFile, records it in SH_GeneratePDF and clears NeedReGenerate. Write lays out
 * the title, the header fields, a detail table that spills onto new pages and a totals row.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.IO;
using System.Text;
using BelleRia;
using BelleRia.Base;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;

namespace WyglClass.StoreHouse
{
    /// <summary>
    /// 生成单据PDF附件（出入库、调拨、退料单），保存为单据批次附件（System_NcFile，附件类型1）并记入 SH_GeneratePDF。
    /// 文件存于站点上传目录 upload/file/NcFile（附件 URL 即此）；字体文件由 appSettings 的 PdfFontFile 指定（中文需中文字体）
    /// </summary>
    public class GeneratePDF
    {
        /// <summary>
        /// Every XFont in Write asks for this family name. Write calls EnsureFont before creating
        /// them, so the font setup is in place first.
        /// </summary>
        private const string FontFamily = "StoreHouseBillFont";

        /// <summary>
        /// 生成单据PDF
        /// </summary>
        /// <param name="BillIDs">单据ID，逗号分隔</param>
        /// <param name="Type">单据类型：1 入库，2 出库，3 红冲入库，4 退料，5 调拨出库，6 调拨入库</param>
        public ReturnCode CreateBillPdf(string BillIDs, int Type)
        {
            ReturnCode rc = new ReturnCode();
            StringBuilder failMsg = new StringBuilder();
            int count = 0;
            // IDs are parsed the same way as for attachment upload: null becomes empty, and
            // non-numeric entries are skipped without a message.
            foreach (string id in (BillIDs ?? "").Split(','))
            {
                long billID;
                if (!long.TryParse(id.Trim(), out billID))
                {
                    continue;
                }
                DataTable head;
                DataTable detail;
                LoadBill(billID, Type, out head, out detail);
                // Unlike a skipped non-numeric entry, a numeric ID with no header row is reported
                // as a failure.
                if (head.Rows.Count == 0)
                {
                    failMsg.Append("单据【" + billID + "】不存在;");
                    continue;
                }
                string billNo = PublicFuction.CNullToStr(head.Rows[0]["BillNo"]);
                // An exception in rendering or in any database step fails only this bill. count
                // grows only when SaveBillPdf completes.
                try
                {
                    SaveBillPdf(billID, Type, head.Rows[0], detail);
                    count++;
                }
                catch (Exception ex)
                {
                    failMsg.Append("【" + billNo + "】" + ex.Message + ";");
                }
            }
            // Any failure gives -100 even if other bills succeeded. Otherwise Code is 100, and an
            // ID list with no usable numbers, such as "" or "a,b", still returns 100 with the
            // nothing-to-generate message.
            if (failMsg.Length > 0)
            {
                rc.Code = -100;
                rc.Summary = "生成附件失败：" + failMsg.ToString();
            }
            else
            {
                rc.Code = 100;
                rc.Summary = count > 0 ? "生成附件成功" : "没有需要生成附件的单据";
            }
            return rc;
        }

        /// <summary>
        /// 单据表头与明细（退料单取 SH_Material_Returned，其它取 SH_StoreHouseBill）
        /// </summary>
        private void LoadBill(long BillID, int Type, out DataTable head, out DataTable detail)
        {
            string headSql;
            string detailSql;
            // For a returned-material record, its own ReturnBillNo is shown as BillNo and the
            // source bill number as SourceBillNo, and the warehouse is reached through the source
            // bill. Detail quantities come from the return lines, the unit price comes from the
            // matching source detail line, and the amount column is the return line's NoTaxAmount.
            if (Type == 4)
            {
                headSql = @"SELECT a.ID,a.ReturnBillNo AS BillNo,CONVERT(VARCHAR(10),a.ReturnDate,121) AS BillDate,a.BillNo AS SourceBillNo,
                              sh.StoreHouseName,a.Remark
                            FROM SH_Material_Returned a WITH(NOLOCK)
                            LEFT JOIN SH_StoreHouseBill b WITH(NOLOCK) ON a.BillNo=b.BillNo
                            LEFT JOIN SH_StoreHouse sh WITH(NOLOCK) ON b.StoreHouseID=sh.ID
                            WHERE a.ID=@BillID";
                detailSql = @"SELECT m.MaterialCode,m.MaterialName,m.Spec,rd.Amount,d.Price,rd.NoTaxAmount AS Balance
                              FROM SH_Material_Returned_Detail rd WITH(NOLOCK)
                              LEFT JOIN SH_StoreHouseBillDetail d WITH(NOLOCK) ON rd.StoreHouseBillDetailID=d.ID
                              LEFT JOIN SH_Material m WITH(NOLOCK) ON d.MaterialID=m.ID
                              WHERE rd.ReturnedID=@BillID ORDER BY rd.ID";
            }
            else
            {
                // Other types use the bill's own number and in/out date. SourceBillNo is empty, so
                // Write leaves out the source-number text. Style 121 cut to VARCHAR(10) keeps only
                // the yyyy-mm-dd part.
                headSql = @"SELECT a.ID,a.BillNo,CONVERT(VARCHAR(10),a.InOutOpdate,121) AS BillDate,'' AS SourceBillNo,
                              sh.StoreHouseName,a.Remark
                            FROM SH_StoreHouseBill a WITH(NOLOCK)
                            LEFT JOIN SH_StoreHouse sh WITH(NOLOCK) ON a.StoreHouseID=sh.ID
                            WHERE a.ID=@BillID";
                detailSql = @"SELECT m.MaterialCode,m.MaterialName,m.Spec,d.Amount,d.Price,d.Balance
                              FROM SH_StoreHouseBillDetail d WITH(NOLOCK)
                              LEFT JOIN SH_Material m WITH(NOLOCK) ON d.MaterialID=m.ID
                              WHERE d.StoreHouseBillID=@BillID ORDER BY d.ID";
            }
            // One parameter list serves both queries, because both use the same @BillID name.
            ParameterList pl = new ParameterList();
            pl.addParameter("@BillID", SqlDbType.BigInt, 8, BillID);
            head = new DataTable();
            DataSource.Query(headSql, pl, head);
            detail = new DataTable();
            DataSource.Query(detailSql, pl, detail);
        }

        /// <summary>
        /// 写PDF、登记附件，替换该单据之前生成的PDF，清除“需重新生成”标志
        /// </summary>
        private void SaveBillPdf(long BillID, int Type, DataRow head, DataTable detail)
        {
            string billNo = PublicFuction.CNullToStr(head["BillNo"]);
            // Files go under the site upload root, so the relative URL stored below resolves to
            // them; the folder is created on first use.
            string folderPath = Path.Combine(BelleRia.Tools.FileUoload.ServerPath, "upload", "file", "NcFile"); //站点上传目录（附件 URL 所指）
            if (!Directory.Exists(folderPath))
            {
                Directory.CreateDirectory(folderPath);
            }
            // A millisecond timestamp plus the bill ID (17 digits followed by, for example,
            // "_123.pdf") keeps runs for the same bill from overwriting each other's files.
            string fileName = DateTime.Now.ToString("yyyyMMddHHmmssfff") + "_" + BillID + ".pdf";
            string saveFullName = Path.Combine(folderPath, fileName);
            // Rendering comes first, so if Write throws, the earlier PDF and its records are left
            // untouched.
            Write(GetTitle(Type), head, detail, saveFullName);

            //删除之前生成的单据PDF
            ParameterList pl = new ParameterList();
            pl.addParameter("@BillID", SqlDbType.BigInt, 8, BillID);
            pl.addParameter("@BillType", SqlDbType.Int, 4, Type);
            DataTable old = new DataTable();
            // Earlier PDFs are matched by both bill ID and type, so a type-4 record and a
            // warehouse bill with the same ID do not remove each other's PDFs.
            DataSource.Query("SELECT NcFileID FROM SH_GeneratePDF WITH(NOLOCK) WHERE BillID=@BillID AND BillType=@BillType", pl, old);
            foreach (DataRow dr in old.Rows)
            {
                new StoreHouseBill().delNcFile(PublicFuction.CNullToInt64(dr["NcFileID"]), true);
            }

            //插入到附件信息表
            long fileID = new BelleRia.Ado.SystemFile().getFileId();
            string showName = billNo + ".pdf";
            ParameterList pf = new ParameterList();
            pf.addParameter("@FileID", SqlDbType.VarChar, 50, fileID.ToString());
            pf.addParameter("@FileName", SqlDbType.NVarChar, 200, showName);
            pf.addParameter("@URL", SqlDbType.NVarChar, 500, "upload\\file\\NcFile\\" + fileName);
            pf.addParameter("@CreateUserID", SqlDbType.BigInt, 8, BelleRia.Ado.SystemUsers.UserID);
            pf.addParameter("@FileSize", SqlDbType.BigInt, 8, new FileInfo(saveFullName).Length);
            DataSource.Execute("INSERT INTO System_File(FileID,[FileName],URL,[DateTime],CreateUserID,FileSize,Hits) VALUES(@FileID,@FileName,@URL,GETDATE(),@CreateUserID,@FileSize,0)", pf);

            // The attachment is registered with the bill number as batch, the type number as a
            // string and attachment type "1". Its returned ID goes into SH_GeneratePDF so that the
            // next run can find and delete it.
            long ncFileID = new WyglClass.Charge.NcFileUpload().InsertFile(showName, fileID, billNo, Type.ToString(), "1", saveFullName);

            ParameterList pg = new ParameterList();
            pg.addParameter("@BillID", SqlDbType.BigInt, 8, BillID);
            pg.addParameter("@BillType", SqlDbType.Int, 4, Type);
            pg.addParameter("@NcFileID", SqlDbType.BigInt, 8, ncFileID);
            pg.addParameter("@CreateUserID", SqlDbType.BigInt, 8, BelleRia.Ado.SystemUsers.UserID);
            // The history row and the flag reset are sent in one Execute call, using the same
            // table choice as LoadBill (type 4 versus all others).
            string table = Type == 4 ? "SH_Material_Returned" : "SH_StoreHouseBill";
            DataSource.Execute(@"INSERT INTO SH_GeneratePDF(BillID,BillType,NcFileID,CreateUserID,CreateTime) VALUES(@BillID,@BillType,@NcFileID,@CreateUserID,GETDATE())
                                 UPDATE " + table + " SET NeedReGenerate=0 WHERE ID=@BillID", pg);
        }

        private static string GetTitle(int Type)
        {
            switch (Type)
            {
                case 1: return "入库单";
                case 2: return "出库单";
                case 3: return "红冲入库单";
                case 4: return "退料单";
                case 5: return "调拨出库单";
                case 6: return "调拨入库单";
                // Types outside 1 to 6 get the generic title, although LoadBill still reads them
                // from SH_StoreHouseBill.
                default: return "单据";
            }
        }

        /// <summary>
        /// 写PDF：标题、表头信息、明细表格（物料编码、名称、规格、数量、单价、金额）及合计
        /// </summary>
        internal static void Write(string title, DataRow head, DataTable detail, string path)
        {
            EnsureFont();
            XFont titleFont = new XFont(FontFamily, 16);
            XFont textFont = new XFont(FontFamily, 9);
            // These are the x positions in points of the seven columns, index-aligned with
            // columnNames; the totals row reuses indexes 0, 4 and 6.
            double[] columnX = { 40, 70, 160, 300, 390, 440, 490 };
            string[] columnNames = { "序号", "物料编码", "物料名称", "规格", "数量", "单价", "金额" };
            using (PdfDocument document = new PdfDocument())
            {
                PdfPage page = document.AddPage();
                XGraphics gfx = XGraphics.FromPdfPage(page);
                // top is the running y position in points from the top of the page. Trace: title
                // at 40, bill line at 76, warehouse line at 92, remark at 108, column headers at
                // 130, first detail row at 146, then 14 more per row.
                double top = 40;
                gfx.DrawString(title, titleFont, XBrushes.Black, new XRect(0, top, page.Width.Point, 24), XStringFormats.TopCenter);
                top += 36;
                gfx.DrawString("单据编号：" + PublicFuction.CNullToStr(head["BillNo"]) + "    业务日期：" + PublicFuction.CNullToStr(head["BillDate"]), textFont, XBrushes.Black, 40, top);
                top += 16;
                string source = PublicFuction.CNullToStr(head["SourceBillNo"]);
                gfx.DrawString("仓库：" + PublicFuction.CNullToStr(head["StoreHouseName"]) + (source.Length > 0 ? "    原单号：" + source : ""), textFont, XBrushes.Black, 40, top);
                top += 16;
                gfx.DrawString("备注：" + PublicFuction.CNullToStr(head["Remark"]), textFont, XBrushes.Black, 40, top);
                top += 22;
                for (int c = 0; c < columnNames.Length; c++)
                {
                    gfx.DrawString(columnNames[c], textFont, XBrushes.Black, columnX[c], top);
                }
                // The rule under the headers spans the page width, leaving a 40-point margin on
                // each side.
                gfx.DrawLine(XPens.Black, 40, top + 4, page.Width.Point - 40, top + 4);
                top += 16;

                decimal totalAmount = 0;
                decimal totalBalance = 0;
                for (int i = 0; i < detail.Rows.Count; i++)
                {
                    // When top has passed 60 points above the bottom, the row moves to a fresh
                    // page with top reset to 40, and the column headers are not redrawn there. The
                    // old XGraphics is disposed before the new page gets its own.
                    if (top > page.Height.Point - 60)
                    {
                        gfx.Dispose();
                        page = document.AddPage();
                        gfx = XGraphics.FromPdfPage(page);
                        top = 40;
                    }
                    DataRow dr = detail.Rows[i];
                    // The totals are summed from the same decimal values that are printed, so the
                    // totals row matches the column sums.
                    decimal amount = PublicFuction.CNullToDec(dr["Amount"]);
                    decimal balance = PublicFuction.CNullToDec(dr["Balance"]);
                    totalAmount += amount;
                    totalBalance += balance;
                    // Quantity uses "0.##", printing 3.50 as 3.5 and 2 as 2. Price uses "0.00##",
                    // keeping 2 to 4 decimals, so 1.23456 prints as 1.2346. Amount always has 2
                    // decimals.
                    string[] values = { (i + 1).ToString(), PublicFuction.CNullToStr(dr["MaterialCode"]), PublicFuction.CNullToStr(dr["MaterialName"]),
                        PublicFuction.CNullToStr(dr["Spec"]), amount.ToString("0.##"), PublicFuction.CNullToDec(dr["Price"]).ToString("0.00##"), balance.ToString("0.00") };
                    for (int c = 0; c < values.Length; c++)
                    {
                        gfx.DrawString(values[c], textFont, XBrushes.Black, columnX[c], top);
                    }
                    top += 14;
                }
                // Each row advances top by 14, so top - 10 puts the closing rule 4 points below
                // the last row. With no rows it sits at 136, just under the header rule at 134.
                gfx.DrawLine(XPens.Black, 40, top - 10, page.Width.Point - 40, top - 10);
                top += 4;
                // The totals row prints only the quantity and amount sums; unit price has no
                // total.
                gfx.DrawString("合计", textFont, XBrushes.Black, columnX[0], top);
                gfx.DrawString(totalAmount.ToString("0.##"), textFont, XBrushes.Black, columnX[4], top);
                gfx.DrawString(totalBalance.ToString("0.00"), textFont, XBrushes.Black, columnX[6], top);
                // The last XGraphics is disposed before Save, and the using block disposes the
                // document afterwards.
                gfx.Dispose();
                document.Save(path);
            }
        }

        private static void EnsureFont()
        {
            BelleRia.Tools.PdfFont.Ensure();
        }
    }
}
