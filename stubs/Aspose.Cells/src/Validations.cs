// Stand-in for Aspose.Cells: data validation (in-cell lists) and named ranges, written through NPOI when the workbook is saved.
using System;
using System.Collections.Generic;
using NPOI.SS.UserModel;
using NPOI.SS.Util;

namespace Aspose.Cells
{
    public enum ValidationType
    {
        AnyValue,
        List
    }

    public enum OperatorType
    {
        None
    }

    public enum ValidationAlertType
    {
        Stop,
        Warning,
        Information
    }

    /// <summary>A block of cells (first and last row and column, all inclusive).</summary>
    public struct CellArea
    {
        public int StartRow;
        public int EndRow;
        public int StartColumn;
        public int EndColumn;
    }

    /// <summary>A rule limiting what may be typed into its areas; a List takes Formula1 as "a,b,c" or "=RangeName".</summary>
    public class Validation
    {
        private readonly List<CellArea> areaList = new List<CellArea>();

        public ValidationType Type { get; set; }
        public OperatorType Operator { get; set; }
        public bool InCellDropDown { get; set; }
        public string Formula1 { get; set; }
        public bool ShowError { get; set; }
        public ValidationAlertType AlertStyle { get; set; }
        public string ErrorTitle { get; set; }
        public string ErrorMessage { get; set; }
        public List<CellArea> AreaList { get { return areaList; } }
    }

    /// <summary>The validations of a sheet; Add returns the index of a new one.</summary>
    public class ValidationCollection
    {
        private readonly List<Validation> validations = new List<Validation>();

        public int Add()
        {
            validations.Add(new Validation());
            return validations.Count - 1;
        }

        public Validation this[int index] { get { return validations[index]; } }

        public int Count { get { return validations.Count; } }

        internal IEnumerable<Validation> All { get { return validations; } }
    }

    /// <summary>The same collection under its older name.</summary>
    public class Validations : ValidationCollection
    {
    }

    /// <summary>A rectangle of cells of a sheet, addressed from its first cell, that can be given a workbook-wide name.</summary>
    public class Range
    {
        private readonly Cells cells;

        internal Range(Cells cells, int firstRow, int firstColumn, int rowCount, int columnCount)
        {
            this.cells = cells;
            FirstRow = firstRow;
            FirstColumn = firstColumn;
            RowCount = rowCount;
            ColumnCount = columnCount;
        }

        public string Name { get; set; }
        public int FirstRow { get; private set; }
        public int FirstColumn { get; private set; }
        public int RowCount { get; private set; }
        public int ColumnCount { get; private set; }

        /// <summary>A cell by its position inside the range.</summary>
        public Cell this[int rowOffset, int columnOffset]
        {
            get { return cells[FirstRow + rowOffset, FirstColumn + columnOffset]; }
        }
    }

    public partial class Cells
    {
        private readonly List<Range> ranges = new List<Range>();

        /// <summary>The range from the first cell to the last cell (A1 names, inclusive).</summary>
        public Range CreateRange(string upperLeftCell, string lowerRightCell)
        {
            int r1, c1, r2, c2;
            CellName(upperLeftCell, out r1, out c1);
            CellName(lowerRightCell, out r2, out c2);
            Range range = new Range(this, Math.Min(r1, r2), Math.Min(c1, c2), Math.Abs(r2 - r1) + 1, Math.Abs(c2 - c1) + 1);
            ranges.Add(range);
            return range;
        }

        internal IEnumerable<Range> Ranges { get { return ranges; } }
    }

    public partial class Worksheet
    {
        private readonly Validations validations = new Validations();

        public Validations Validations { get { return validations; } }
    }

    public partial class Workbook
    {
        private static void ApplyNamesAndValidations(IWorkbook book, ISheet sheet, Worksheet worksheet)
        {
            foreach (Range range in worksheet.Cells.Ranges)
            {
                if (string.IsNullOrEmpty(range.Name)) continue;
                IName name = book.CreateName();
                name.NameName = range.Name;
                name.RefersToFormula = "'" + worksheet.Name.Replace("'", "''") + "'!" +
                    new CellRangeAddress(range.FirstRow, range.FirstRow + range.RowCount - 1, range.FirstColumn, range.FirstColumn + range.ColumnCount - 1).FormatAsString(null, true);
            }

            IDataValidationHelper helper = null;
            foreach (Validation validation in worksheet.Validations.All)
            {
                if (validation.Type != ValidationType.List || validation.AreaList.Count == 0) continue;
                if (helper == null) helper = sheet.GetDataValidationHelper();
                string formula = validation.Formula1 ?? string.Empty;
                IDataValidationConstraint constraint = formula.StartsWith("=")
                    ? helper.CreateFormulaListConstraint(formula.Substring(1))
                    : helper.CreateExplicitListConstraint(formula.Split(','));
                CellRangeAddressList regions = new CellRangeAddressList();
                foreach (CellArea area in validation.AreaList)
                    regions.AddCellRangeAddress(area.StartRow, area.StartColumn, area.EndRow, area.EndColumn);
                IDataValidation rule = helper.CreateValidation(constraint, regions);
                rule.ShowErrorBox = validation.ShowError;
                rule.ErrorStyle = validation.AlertStyle == ValidationAlertType.Stop ? 0 : validation.AlertStyle == ValidationAlertType.Warning ? 1 : 2;
                if (validation.ShowError)
                    rule.CreateErrorBox(validation.ErrorTitle ?? string.Empty, validation.ErrorMessage ?? string.Empty);
                // the .xls writer reads the flag as "hide the arrow", the .xlsx writer as "show it"
                rule.SuppressDropDownArrow = book is NPOI.XSSF.UserModel.XSSFWorkbook ? validation.InCellDropDown : !validation.InCellDropDown;
                sheet.AddValidationData(rule);
            }
        }
    }
}
