// Stand-in for the CrystalReports engine (CrystalDecisions.CrystalReports.Engine; outside product, not available): a report document that holds its file, data and parameters; no engine renders or prints it.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using CrystalDecisions.Shared;

namespace CrystalDecisions.CrystalReports.Engine
{
    /// <summary>A report: the .rpt file it was loaded from and the data handed to it.</summary>
    public class ReportDocument : Component
    {
        private readonly Subreports _subreports = new Subreports();
        private readonly ReportDefinition _reportDefinition = new ReportDefinition();
        private readonly DataDefinition _dataDefinition = new DataDefinition();
        private readonly PrintOptions _printOptions = new PrintOptions();

        /// <summary>Path of the loaded report file.</summary>
        public string FileName { get; private set; }

        /// <summary>The data set or table last handed to the report.</summary>
        public object DataSource { get; private set; }

        /// <summary>Keeps the layout's path; no engine reads the layout, so it need not be on this machine (the .rpt files are not in the repository).</summary>
        public void Load(string filename)
        {
            FileName = filename;
        }

        public void SetDataSource(DataSet dataSet)
        {
            DataSource = dataSet;
        }

        public void SetDataSource(DataTable dataTable)
        {
            DataSource = dataTable;
        }

        /// <summary>The subreports by index; this stand-in reads none from the file, so one asked for is made on first use.</summary>
        public Subreports Subreports { get { return _subreports; } }

        public ReportDefinition ReportDefinition { get { return _reportDefinition; } }

        public DataDefinition DataDefinition { get { return _dataDefinition; } }

        public PrintOptions PrintOptions { get { return _printOptions; } }

        /// <summary>No printer is driven here: the job is refused.</summary>
        public void PrintToPrinter(int nCopies, bool collated, int startPageN, int endPageN)
        {
            throw new NotSupportedException("No report engine: printing is not available.");
        }

        public void Close()
        {
            DataSource = null;
        }
    }

    /// <summary>Base of the typed reports the designer generates (an embedded .rpt).</summary>
    public class ReportClass : ReportDocument
    {
        public virtual string ResourceName { get; set; }

        public virtual bool NewGenerator { get; set; }

        public virtual string FullResourceName { get; set; }
    }

    public class Subreports
    {
        private readonly List<ReportDocument> _items = new List<ReportDocument>();

        public ReportDocument this[int index]
        {
            get
            {
                while (_items.Count <= index) _items.Add(new ReportDocument());
                return _items[index];
            }
        }
    }

    public class ReportDefinition
    {
        private readonly Sections _sections = new Sections();

        public Sections Sections { get { return _sections; } }
    }

    /// <summary>The layout's sections by index; a section asked for is made on first use.</summary>
    public class Sections
    {
        private readonly List<Section> _items = new List<Section>();

        public Section this[int index]
        {
            get
            {
                while (_items.Count <= index) _items.Add(new Section());
                return _items[index];
            }
        }
    }

    public class Section
    {
    }

    public class DataDefinition
    {
        private readonly ParameterFieldDefinitions _parameterFields = new ParameterFieldDefinitions();

        public ParameterFieldDefinitions ParameterFields { get { return _parameterFields; } }
    }

    /// <summary>The report's parameters by index; a parameter asked for is made on first use.</summary>
    public class ParameterFieldDefinitions
    {
        private readonly List<ParameterFieldDefinition> _items = new List<ParameterFieldDefinition>();

        public ParameterFieldDefinition this[int index]
        {
            get
            {
                while (_items.Count <= index) _items.Add(new ParameterFieldDefinition());
                return _items[index];
            }
        }
    }

    public class ParameterFieldDefinition : IParameterField
    {
        public string Name { get; set; }
    }

    public class PrintOptions
    {
        public string PrinterName { get; set; }
    }
}
