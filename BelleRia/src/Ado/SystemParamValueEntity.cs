/*
 * Holds one parameter value record: a string ID and name, which the only constructor requires,
 * plus three integer fields filled through their setters. Every property reads and writes its
 * field directly, with no checks.
 */
using System.Web;
using BelleRia.Base;
using System.Net.NetworkInformation;
namespace BelleRia.Ado
{
    public class SystemParamValueEntity
    {
        string _paramvalueid;
        string _paramvaluename;
        public SystemParamValueEntity(string paramvalueid, string paramvaluename)
        {
            _paramvalueid = paramvalueid;
            _paramvaluename = paramvaluename;
        }
        public string ParamValueID
        {
            get { return _paramvalueid; }
            set { _paramvalueid = value; }
        }
        public string ParamValueName
        {
            get { return _paramvaluename; }
            set { _paramvaluename = value; }
        }

        /// <summary>
        /// The constructor does not set these integers, so a new instance reports 0 for each until
        /// it is assigned.
        /// </summary>
        int paramtypeid;
        int precinctid;
        int paramvalue;
        public int ParamTypeID
        {
            get { return paramtypeid; }
            set { paramtypeid = value; }
        }
        public int PrecinctID
        {
            get { return precinctid; }
            set { precinctid = value; }
        }
        public int ParamValue
        {
            get { return paramvalue; }
            set { paramvalue = value; }
        }
    }
}
