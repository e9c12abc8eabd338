/*
 * Plain data holder that pairs a numeric DbId with a string PrecinctId. Both are read-write
 * properties over private backing fields and carry no logic of their own.
 */
namespace BelleRia.Business.PrecinctSegment
{
    /// <summary>
    /// 条件分段设置Model
    /// </summary>
    public class PrecinctSegmentModel
    {
        private long _DbId;
        private string _PrecinctId;
        public long DbId
        {
            get { return _DbId; }
            set { _DbId = value; }
        }
        /// <summary>
        /// 划片标志
        /// </summary>
        public string PrecinctId
        {
            get { return _PrecinctId; }
            set { _PrecinctId = value; }
        }
    }
}
