/*
 * Turns answer-sheet data into PDF files. SavePDF fetches the DataSet from
 * UserTestPaper.GetExportData and passes it to Write, which prints the header row and then each
 * question row through the nested Page writer. SavePdfZIP calls SavePDF for each id and copies
 * each produced file into one zip. Every file goes into the same folder under the temp path, and
 * the PDFs stay there after zipping.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.IO;
using System.IO.Compression;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;

namespace ExamManagerLib
{
    /// <summary>
    /// 答卷导出为 PDF：答卷信息在前，逐题作答在后；多份答卷打成 zip。
    /// 文件写在临时目录下的 ExamPDF 文件夹；字体文件由 appSettings 的 PdfFontFile 指定（中文需中文字体）
    /// </summary>
    public static class ExportPDF
    {
        private const string FontFamily = "ExamFont";

        /// <summary>
        /// 导出一份答卷，返回 PDF 文件路径；答卷不存在时返回空串
        /// </summary>
        public static string SavePDF(long userTestPaperId)
        {
            DataSet ds = new UserTestPaper().GetExportData(userTestPaperId);
            // When there is no result set or no header row, the method returns an empty string,
            // and SavePdfZIP uses that to skip the id.
            if (ds.Tables.Count == 0 || ds.Tables[0].Rows.Count == 0)
            {
                return string.Empty;
            }
            // The name depends only on the id, so exporting the same sheet again overwrites the
            // earlier file.
            string path = Path.Combine(ExportFolder(), "TestPaper_" + userTestPaperId + ".pdf");
            Write(ds, path);
            return path;
        }

        /// <summary>
        /// 导出多份答卷，返回 zip 文件路径
        /// </summary>
        public static string SavePdfZIP(List<long> userTestPaperIds)
        {
            string zipPath = Path.Combine(ExportFolder(), "Score_" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + ".zip");
            // The nested usings dispose the ZipArchive before the FileStream, so the archive
            // directory is written before the file closes. A zip with no entries is still produced
            // when no id has data.
            using (FileStream stream = new FileStream(zipPath, FileMode.Create))
            using (ZipArchive zip = new ZipArchive(stream, ZipArchiveMode.Create))
            {
                foreach (long id in userTestPaperIds)
                {
                    string pdf = SavePDF(id);
                    if (pdf.Length == 0)
                    {
                        continue;
                    }
                    ZipArchiveEntry entry = zip.CreateEntry(Path.GetFileName(pdf));
                    using (Stream target = entry.Open())
                    using (FileStream source = File.OpenRead(pdf))
                    {
                        source.CopyTo(target);
                    }
                }
            }
            return zipPath;
        }

        /// <summary>
        /// 写 PDF：第一个表的第一行为答卷信息（列名: 值），第二个表每行一题
        /// </summary>
        private static void Write(DataSet ds, string path)
        {
            // This runs before any XFont is built, so whatever PdfFont.Ensure prepares is in place
            // when ExamFont is requested.
            EnsureFont();
            XFont titleFont = new XFont(FontFamily, 16);
            XFont textFont = new XFont(FontFamily, 10);
            using (PdfDocument document = new PdfDocument())
            {
                Page page = new Page(document);
                DataRow head = ds.Tables[0].Rows[0];
                // Without a TestPaperName column the literal heading is used; when the column
                // exists, it is printed again in the loop below.
                string title = head.Table.Columns.Contains("TestPaperName") ? Convert.ToString(head["TestPaperName"]) : "答卷";
                page.Line(title, titleFont);
                foreach (DataColumn column in head.Table.Columns)
                {
                    page.Line(column.ColumnName + "：" + Convert.ToString(head[column]), textFont);
                }
                if (ds.Tables.Count > 1)
                {
                    int number = 1;
                    foreach (DataRow row in ds.Tables[1].Rows)
                    {
                        // An empty string still draws one blank line, because the do-while in Line
                        // runs once before testing; this spaces the questions apart.
                        page.Line("", textFont);
                        page.Line("第" + number++ + "题", textFont);
                        foreach (DataColumn column in row.Table.Columns)
                        {
                            page.Line(column.ColumnName + "：" + Convert.ToString(row[column]), textFont);
                        }
                    }
                }
                // Disposes the last page's graphics before Save; NewPage disposes the earlier
                // ones.
                page.Close();
                document.Save(path);
            }
        }

        private static string ExportFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "ExamPDF");
            Directory.CreateDirectory(folder);
            return folder;
        }

        private static void EnsureFont()
        {
            BelleRia.Tools.PdfFont.Ensure();
        }

        /// <summary>
        /// 逐行书写，过长的行按字数折行，写满一页换新页
        /// </summary>
        private class Page
        {
            private const double Margin = 50;
            private readonly PdfDocument document;
            private PdfPage page;
            private XGraphics graphics;
            private double top;

            public Page(PdfDocument document)
            {
                this.document = document;
                NewPage();
            }

            public void Line(string text, XFont font)
            {
                // Lines wrap by character count, treating each character as one font size wide.
                // Example: a 595-point page gives width 495, so 10-point text breaks every 49
                // characters and the 16-point title every 30.
                double width = page.Width.Point - Margin * 2;
                double height = font.Size * 1.5;
                int chars = Math.Max(1, (int)(width / font.Size));
                int start = 0;
                do
                {
                    // The check runs before each chunk, so a wrapped line can continue onto a new
                    // page.
                    if (top + height > page.Height.Point - Margin)
                    {
                        NewPage();
                    }
                    // Min shortens the final chunk, e.g. 120 characters at 49 per line give chunks
                    // of 49, 49 and 22.
                    string part = text.Substring(start, Math.Min(chars, text.Length - start));
                    graphics.DrawString(part, font, XBrushes.Black, new XRect(Margin, top, width, height), XStringFormats.TopLeft);
                    top += height;
                    start += chars;
                }
                while (start < text.Length);
            }

            public void Close()
            {
                graphics.Dispose();
            }

            private void NewPage()
            {
                if (graphics != null)
                {
                    graphics.Dispose();
                }
                page = document.AddPage();
                graphics = XGraphics.FromPdfPage(page);
                top = Margin;
            }
        }
    }
}
