// Stand-in for DevExpress.XtraPrinting (outside product, not available): the .xls export options the pages set.
namespace DevExpress.XtraPrinting
{
    public class XlsExportOptions
    {
        /// <summary>Name of the worksheet written; empty gives "Sheet1".</summary>
        public string SheetName { get; set; }
    }
}
