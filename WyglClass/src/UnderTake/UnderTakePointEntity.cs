/*
 * Carries one point record as nine private fields, each exposed by a property that reads or writes
 * it with no checks. It has two constructors, one empty and one that sets seven of the fields.
 */
using System;



namespace WyglClass.UnderTake
{
    #region 维修点设置实体
    /// <summary>
    /// Stores values only, so any rules on them have to be kept by the code that fills and reads
    /// the object.
    /// </summary>
    public class UnderTakePointEntity
    {
        #region Defind Member Variables

        private Int64 _ID;

        private Int64 _PrecinctID;

        /// <summary>
        /// Stored as Int64 rather than bool, so any number can be set.
        /// </summary>
        private Int64 _IsExamin;

        private string _PointName;

        private string _PointAddr;

        /// <summary>
        /// Neither constructor sets this field or OldsaveStr, so both stay null until their setters
        /// are used.
        /// </summary>
        private string _NewsaveStr;

        private string _OldsaveStr;

        private int _PointType;

        private int _PointStatus;

        #endregion

        #region Constructors
        /// <summary>
        /// Leaves every numeric field at 0 and every string field at null.
        /// </summary>
        public UnderTakePointEntity()
        {

        }
        /// <summary>
        /// Sets every field except the two save strings. The parameter IsExamin shares the
        /// property's name but is assigned to the field _IsExamin, so the property setter is not
        /// called.
        /// </summary>
        public UnderTakePointEntity(Int64 iD, Int64 precinctID, Int64 IsExamin, string pointName, string pointAddr, int pointType, int pointStatus)
        {
            _ID = iD;
            _PrecinctID = precinctID;
            _IsExamin = IsExamin;
            _PointName = pointName;
            _PointAddr = pointAddr;
            _PointType = pointType;
            _PointStatus = pointStatus;
        }
        #endregion

        #region Define Public Method
        /// <summary>
        /// ID
        /// </summary>
        public Int64 ID
        {
            get
            {
                return _ID;
            }
            set
            {
                _ID = value;
            }
        }
        /// <summary>
        /// 小区ID
        /// </summary>
        public Int64 PrecinctID
        {
            get
            {
                return _PrecinctID;
            }
            set
            {
                _PrecinctID = value;
            }
        }
        public Int64 IsExamin
        {
            get
            {
                return _IsExamin;
            }
            set
            {
                _IsExamin = value;
            }
        }
        /// <summary>
        /// 维修点名称
        /// </summary>
        public string PointName
        {
            get
            {
                return _PointName;
            }
            set
            {
                _PointName = value;
            }
        }
        /// <summary>
        /// 维修点地址
        /// </summary>
        public string PointAddr
        {
            get
            {
                return _PointAddr;
            }
            set
            {
                _PointAddr = value;
            }
        }
        /// <summary>
        /// Has no summary comment. Its value comes only from this setter, because neither
        /// constructor sets it.
        /// </summary>
        public string NewsaveStr
        {
            get
            {
                return _NewsaveStr;
            }
            set
            {
                _NewsaveStr = value;
            }
        }
        /// <summary>
        /// 需要调整的位置id
        /// </summary>
        public string OldsaveStr
        {
            get
            {
                return _OldsaveStr;
            }
            set
            {
                _OldsaveStr = value;
            }
        }
        /// <summary>
        /// 维修点类型
        /// </summary>
        public int PointType
        {
            get
            {
                return _PointType;
            }
            set
            {
                _PointType = value;
            }
        }
        /// <summary>
        /// 状态
        /// </summary>
        public int PointStatus
        {
            get
            {
                return _PointStatus;
            }
            set
            {
                _PointStatus = value;
            }
        }


        #endregion
    }

    #endregion 
}
