/*
 * Plain data holder for one quality point: its key, the project it belongs to, an examine flag,
 * name, address, type, status, and two free-form save strings. Every property reads and writes its
 * own backing field with no checks.
 */
namespace WyglClass.Quality
{
    /// <summary>
    /// Quality_QualityPoint 的摘要说明 
    /// </summary>
    public class QualityPointEntity
    {
        #region Constructor

        /// <summary>
        /// Leaves numeric fields at 0 and string fields at null.
        /// </summary>
        public QualityPointEntity()
        {

        }

        /// <summary>
        /// Fills every field except NewsaveStr and OldsaveStr, which stay null until set.
        /// </summary>
        public QualityPointEntity(long iD, long precinctID, long IsExamin, string pointName, string pointAddr, int pointType, int pointStatus)
        {
            this._ID = iD;
            this._PrecinctID = precinctID;
            this._IsExamin = IsExamin;
            this._PointName = pointName;
            this._PointAddr = pointAddr;
            this._PointType = pointType;
            this._PointStatus = pointStatus;
        }
        #endregion

        #region Public Properties
        private long _ID;
        /// <summary>
        /// ID
        /// </summary>
        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        private long _PrecinctID;
        /// <summary>
        /// 项目ID
        /// </summary>
        public long PrecinctID
        {
            get { return _PrecinctID; }
            set { _PrecinctID = value; }
        }

        /// <summary>
        /// Held as a long rather than a bool, so any numeric flag value is kept as given.
        /// </summary>
        private long _IsExamin;
        /// <summary>
        /// 是否检查点位
        /// </summary>
        public long IsExamin
        {
            get { return _IsExamin; }
            set { _IsExamin = value; }
        }

        private string _PointName;
        /// <summary>
        /// 点位名称
        /// </summary>
        public string PointName
        {
            get { return _PointName; }
            set { _PointName = value; }
        }

        private string _PointAddr;
        /// <summary>
        /// 点位地址
        /// </summary>
        public string PointAddr
        {
            get { return _PointAddr; }
            set { _PointAddr = value; }
        }

        /// <summary>
        /// No value is given here; whatever the caller stores is kept as is.
        /// </summary>
        private string _NewsaveStr;
        public string NewsaveStr
        {
            get { return _NewsaveStr; }
            set { _NewsaveStr = value; }
        }
        private string _OldsaveStr;
        public string OldsaveStr
        {
            get { return _OldsaveStr; }
            set { _OldsaveStr = value; }
        }

        private int _PointType;
        /// <summary>
        /// 点位类别
        /// </summary>
        public int PointType
        {
            get { return _PointType; }
            set { _PointType = value; }
        }

        /// <summary>
        /// Stored as a raw int with no range check.
        /// </summary>
        private int _PointStatus;
        /// <summary>
        /// 启用状态

        /// </summary>
        public int PointStatus
        {
            get { return _PointStatus; }
            set { _PointStatus = value; }
        }

        #endregion

    }


}
