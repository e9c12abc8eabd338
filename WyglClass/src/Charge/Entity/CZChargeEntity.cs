/*
 * Holds two plain property bags: U8Cqueryinfo gathers the filter and paging values of a query, and
 * U8CReturn carries the status, payload and error fields of a reply. Each property reads and
 * writes its own private field with no checks, so every value starts as null and anything
 * assigned, including empty text, is stored as given. Every member is a string, so page_now,
 * page_size and the two date bounds are never parsed here.
 */
using System.Data.SqlClient;
using WyglClass.Charge.Entity;
namespace WyglClass.Charge.Entity
{
    public class U8Cqueryinfo 
    {

        private string _deptid;
        private string _djbh_from;
        private string _djbh_to;
        private string _djrq_from;
        private string _djrq_to;
        private string _djzt;
        private string _dwbm;
        private string _hbbm;
        private string _lrr;
        /// <summary>
        /// Paging is held as text, so a value like "2" reaches its reader unparsed, and a zero,
        /// negative or non-numeric value is not rejected here.
        /// </summary>
        private string _page_now;
        private string _page_size;
        private string _shr;
        private string _wldx;
        private string _ywybm;

        public string deptid { get => _deptid; set => _deptid = value; }
        public string djbh_from { get => _djbh_from; set => _djbh_from = value; }
        public string djbh_to { get => _djbh_to; set => _djbh_to = value; }
        public string djrq_from { get => _djrq_from; set => _djrq_from = value; }
        public string djrq_to { get => _djrq_to; set => _djrq_to = value; }
        public string djzt { get => _djzt; set => _djzt = value; }
        public string dwbm { get => _dwbm; set => _dwbm = value; }
        public string hbbm { get => _hbbm; set => _hbbm = value; }
        public string lrr { get => _lrr; set => _lrr = value; }
        public string page_now { get => _page_now; set => _page_now = value; }
        public string page_size { get => _page_size; set => _page_size = value; }
        public string shr { get => _shr; set => _shr = value; }
        public string wldx { get => _wldx; set => _wldx = value; }
        public string ywybm { get => _ywybm; set => _ywybm = value; }
    }

    public class U8CReturn 
    {
        private string _status;
        /// <summary>
        /// data is a single string, so a structured payload can only be held here as text.
        /// </summary>
        private string _data;
        private string _taskNumber;
        private string _errorcode;
        private string _errormsg;


        public string status { get => _status; set => _status = value; }
        public string data { get => _data; set => _data = value; }
        public string taskNumber { get => _taskNumber; set => _taskNumber = value; }
        public string errorcode { get => _errorcode; set => _errorcode = value; }
        public string errormsg { get => _errormsg; set => _errormsg = value; }
    }
}
