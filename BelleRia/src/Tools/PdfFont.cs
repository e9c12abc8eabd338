/*
 * Installs a PdfSharp font resolver once per process that answers every family, bold and italic
 * request with one face backed by a single font file. That file is appSettings PdfFontFile when it
 * exists, otherwise the first existing path from a fixed list. If no file is found, the failure
 * surfaces only when PdfSharp asks for the font bytes. Ensure has to run before any PDF text is
 * rendered.
 */
using System;
using System.Configuration;
using System.IO;
using PdfSharp.Fonts;

namespace BelleRia.Tools
{
    /// <summary>
    /// 生成 PDF 用的字体：所有字样都用同一字体文件，由 appSettings 的 PdfFontFile 指定（中文需中文字体），
    /// 未指定时取本机找到的第一个常见字体
    /// </summary>
    public static class PdfFont
    {
        private static readonly object fontLock = new object();

        /// <summary>
        /// 尚未设置字体时设置
        /// </summary>
        public static void Ensure()
        {
            lock (fontLock)
            {
                // The lock and the null check mean concurrent first calls install only one
                // resolver, and a resolver already set elsewhere is never replaced.
                if (GlobalFontSettings.FontResolver == null)
                {
                    GlobalFontSettings.FontResolver = new FileFontResolver(ConfigurationManager.AppSettings["PdfFontFile"]);
                }
            }
        }

        /// <summary>
        /// 所有字样都用同一字体文件
        /// </summary>
        private class FileFontResolver : IFontResolver
        {
            private const string FaceName = "PdfFont";

            /// <summary>
            /// The paths are tried in order and the first existing file wins.
            /// </summary>
            private static readonly string[] Candidates =
            {
                "/usr/share/fonts/truetype/arphic-gbsn00lp/gbsn00lp.ttf",
                "/usr/share/fonts/truetype/dejavu/DejaVuSans.ttf",
                @"C:\Windows\Fonts\simsun.ttc"
            };

            private readonly string fontFile;

            public FileFontResolver(string configured)
            {
                fontFile = configured;
                if (string.IsNullOrEmpty(fontFile) || !File.Exists(fontFile))
                {
                    // Array.Find returns null when no candidate exists, which leaves fontFile
                    // null.
                    fontFile = Array.Find(Candidates, File.Exists);
                }
            }

            public FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic)
            {
                // Family, bold and italic are ignored, so all text maps to the same face.
                return new FontResolverInfo(FaceName);
            }

            public byte[] GetFont(string faceName)
            {
                // Building the resolver never fails; the missing-font error is raised here
                // instead.
                if (fontFile == null)
                {
                    throw new FileNotFoundException("没有可用的字体文件，请在 appSettings 的 PdfFontFile 中指定");
                }
                // The font file is read from disk on every call.
                return File.ReadAllBytes(fontFile);
            }
        }
    }
}
