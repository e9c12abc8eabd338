// Stand-in for Aspose.Words (paid library, not to be used): the cell and paragraph formats DocumentBuilder applies when it writes into a table cell (NPOI XWPF).
using System.Drawing;

namespace Aspose.Words
{
    public enum LineStyle
    {
        None,
        Single,
        Thick,
        Double
    }

    public enum ParagraphAlignment
    {
        Left,
        Center,
        Right,
        Justify
    }

    /// <summary>Font of the text written next.</summary>
    public class Font
    {
        /// <summary>Text colour; empty keeps the document's.</summary>
        public Color Color { get; set; }
    }

    public class Border
    {
        private double lineWidth;

        /// <summary>Line width in points; 0 draws no line.</summary>
        public double LineWidth
        {
            get { return lineWidth; }
            set { lineWidth = value; WidthSet = true; }
        }

        internal bool WidthSet { get; private set; }
    }

    /// <summary>The borders of the cells written next; LineStyle and Color apply to all four sides.</summary>
    public class BorderCollection
    {
        private readonly Border left = new Border();

        public LineStyle LineStyle { get; set; }

        public Color Color { get; set; }

        public Border Left { get { return left; } }
    }
}

namespace Aspose.Words.Tables
{
    public enum CellVerticalAlignment
    {
        Top,
        Center,
        Bottom
    }

    public class CellFormat
    {
        private readonly BorderCollection borders = new BorderCollection();

        public BorderCollection Borders { get { return borders; } }

        /// <summary>Cell width in points (0: automatic).</summary>
        public double Width { get; set; }

        public CellVerticalAlignment VerticalAlignment { get; set; }
    }

    public class ParagraphFormat
    {
        public ParagraphAlignment Alignment { get; set; }
    }
}
