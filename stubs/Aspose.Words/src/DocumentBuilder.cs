// Stand-in for Aspose.Words (paid library, not to be used): DocumentBuilder moving to a bookmark and writing text there, on NPOI's XWPF paragraphs (body and table cells).
using System.Collections.Generic;
using NPOI.OpenXmlFormats.Wordprocessing;
using NPOI.XWPF.UserModel;

namespace Aspose.Words
{
    public class DocumentBuilder
    {
        private readonly Document _document;
        private XWPFParagraph _paragraph;
        private int _runIndex;

        public DocumentBuilder(Document doc)
        {
            _document = doc;
        }

        public Document Document { get { return _document; } }

        /// <summary>Puts the cursor at the start of the named bookmark; false when the document has no such bookmark.</summary>
        public bool MoveToBookmark(string bookmarkName)
        {
            foreach (XWPFParagraph paragraph in AllParagraphs(_document.Inner.BodyElements))
            {
                int runs = 0;
                CT_P ctp = paragraph.GetCTP();
                foreach (object item in ctp.Items)
                {
                    if (item is CT_R)
                        runs++;
                    CT_Bookmark bookmark = item as CT_Bookmark;
                    if (bookmark != null && bookmark.name == bookmarkName)
                    {
                        _paragraph = paragraph;
                        _runIndex = runs;
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>Writes the text at the cursor and moves the cursor past it; with no cursor yet, at the end of the document.</summary>
        public void Write(string text)
        {
            if (_paragraph == null)
            {
                _paragraph = _document.Inner.CreateParagraph();
                _runIndex = 0;
            }
            XWPFRun run = _runIndex >= _paragraph.Runs.Count ? _paragraph.CreateRun() : _paragraph.InsertNewRun(_runIndex);
            run.SetText(text ?? string.Empty);
            _runIndex++;
        }

        private static IEnumerable<XWPFParagraph> AllParagraphs(IList<IBodyElement> elements)
        {
            foreach (IBodyElement element in elements)
            {
                XWPFParagraph paragraph = element as XWPFParagraph;
                if (paragraph != null)
                {
                    yield return paragraph;
                    continue;
                }
                XWPFTable table = element as XWPFTable;
                if (table == null)
                    continue;
                foreach (XWPFTableRow row in table.Rows)
                    foreach (XWPFTableCell cell in row.GetTableCells())
                        foreach (XWPFParagraph inner in AllParagraphs(cell.BodyElements))
                            yield return inner;
            }
        }
    }
}
