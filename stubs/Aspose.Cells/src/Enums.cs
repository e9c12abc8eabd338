// Stand-in for Aspose.Cells: the enumerations the project names.
namespace Aspose.Cells
{
    /// <summary>File format a workbook is saved in.</summary>
    public enum SaveFormat
    {
        Excel97To2003 = 5,
        Excel2007Xlsx = 6,
        Xlsx = Excel2007Xlsx
    }

    /// <summary>Cell fill pattern.</summary>
    public enum BackgroundType
    {
        None = 0,
        Solid = 1,
        HorizontalStripe = 2
    }

    /// <summary>Horizontal text alignment.</summary>
    public enum TextAlignmentType
    {
        General = 0,
        Left = 1,
        Center = 2,
        Right = 3
    }
}
