namespace WyglClass.Charge.Entity
{
    /// <summary>
    /// Request body for deleting bills: who deleted them, which bills to match, and the category.
    /// Every member starts null and nothing here checks or fills it, so the caller must set
    /// whatever the receiving side requires.
    /// </summary>
    public class VoucherU8CBillDeleteModel
    {
        private U8Cdeleteinfo _deleteinfo;

        ///<summary>
        /// 基本参数
        /// 实体 0..1
        ///</summary>
        public U8Cdeleteinfo deleteinfo { get { return this._deleteinfo; } set { this._deleteinfo = value; } }

        private U8Cqueryinfo _queryinfo;

        ///<summary>
        /// 基本参数
        /// 实体 0..1
        ///</summary>
        public U8Cqueryinfo queryinfo { get { return this._queryinfo; } set { this._queryinfo = value; } }

        private string _trantype;

        ///<summary>
        /// 类别
        /// 类型 string 0..1
        ///</summary>
        public string trantype { get { return this._trantype; } set { this._trantype = value; } }
    }

    public class U8Cdeleteinfo
    {
        private string _coperator;

        ///<summary>
        /// 操作员
        /// 类型 string 0..1
        ///</summary>
        public string coperator { get { return this._coperator; } set { this._coperator = value; } }

        /// <summary>
        /// Held as text, so no date format is enforced here; the caller picks the format the
        /// receiving side accepts.
        /// </summary>
        private string _date_delete;

        ///<summary>
        /// 删除时间
        /// 类型 string 0..1
        ///</summary>
        public string date_delete { get { return this._date_delete; } set { this._date_delete = value; } }
    }

    public class U8Cqueryinfo
    {
        private string _deptid;

        ///<summary>
        /// 部门
        /// 类型 string 0..1
        ///</summary>
        public string deptid { get { return this._deptid; } set { this._deptid = value; } }

        /// <summary>
        /// With djbh_to this bounds a range of bill numbers. Both are plain strings with no
        /// ordering check, so a from value after the to value is passed on unchanged.
        /// </summary>
        private string _djbh_from;

        ///<summary>
        /// 单据编号
        /// 类型 string 0..1
        ///</summary>
        public string djbh_from { get { return this._djbh_from; } set { this._djbh_from = value; } }

        private string _djbh_to;

        ///<summary>
        /// 单据编号
        /// 类型 string 0..1
        ///</summary>
        public string djbh_to { get { return this._djbh_to; } set { this._djbh_to = value; } }

        /// <summary>
        /// Like the bill-number pair, a text range with no check that the start comes before the
        /// end.
        /// </summary>
        private string _djrq_from;

        ///<summary>
        /// 开始日期
        /// 类型 string 0..1
        ///</summary>
        public string djrq_from { get { return this._djrq_from; } set { this._djrq_from = value; } }

        private string _djrq_to;

        ///<summary>
        /// 结束日期
        /// 类型 string 0..1
        ///</summary>
        public string djrq_to { get { return this._djrq_to; } set { this._djrq_to = value; } }

        /// <summary>
        /// The code stays a string, so "-1" for all goes out as text, not as a number.
        /// </summary>
        private string _djzt;

        ///<summary>
        /// 单据状态(-1所有,0未审核,1通过,2废弃)
        /// 类型 string 0..1
        ///</summary>
        public string djzt { get { return this._djzt; } set { this._djzt = value; } }

        private string _dwbm;

        ///<summary>
        /// 供应商
        /// 类型 string 0..1
        ///</summary>
        public string dwbm { get { return this._dwbm; } set { this._dwbm = value; } }

        private string _hbbm;

        ///<summary>
        /// 货币代码(如果不填，则表示全部)
        /// 类型 string 0..1
        ///</summary>
        public string hbbm { get { return this._hbbm; } set { this._hbbm = value; } }

        private string _lrr;

        ///<summary>
        /// 录入人
        /// 类型 string 0..1
        ///</summary>
        public string lrr { get { return this._lrr; } set { this._lrr = value; } }

        /// <summary>
        /// Paging values are strings with no numeric or range check; "0" or a non-number is passed
        /// on as it is.
        /// </summary>
        private string _page_now;

        ///<summary>
        /// 当前页
        /// 类型 string 0..1
        ///</summary>
        public string page_now { get { return this._page_now; } set { this._page_now = value; } }

        private string _page_size;

        ///<summary>
        /// 每页条数
        /// 类型 string 0..1
        ///</summary>
        public string page_size { get { return this._page_size; } set { this._page_size = value; } }

        private string _shr;

        ///<summary>
        /// 审核人
        /// 类型 string 0..1
        ///</summary>
        public string shr { get { return this._shr; } set { this._shr = value; } }

        private string _wldx;

        ///<summary>
        /// 往来对象(如果不填，则表示全部,1供应商、货主,2客户、发货人,3部门,4个人、员工)
        /// 类型 string 0..1
        ///</summary>
        public string wldx { get { return this._wldx; } set { this._wldx = value; } }

        private string _ywybm;

        ///<summary>
        /// 业务员
        /// 类型 string 0..1
        ///</summary>
        public string ywybm { get { return this._ywybm; } set { this._ywybm = value; } }
    }

    /// <summary>
    /// Reply to the delete request. Every member is a string and may be null, so status and
    /// errorcode are compared as text before data is read.
    /// </summary>
    public class U8CReturn
    {
        private string _status;

        ///<summary>
        /// 结果代码
        /// 类型 string 0..1
        ///</summary>
        public string status { get { return this._status; } set { this._status = value; } }

        private string _data;

        ///<summary>
        /// 返回的数据
        /// 类型 string 0..1
        ///</summary>
        public string data { get { return this._data; } set { this._data = value; } }

        private string _taskNumber;

        ///<summary>
        /// 回执编号
        /// 类型 string 0..1
        ///</summary>
        public string taskNumber { get { return this._taskNumber; } set { this._taskNumber = value; } }

        private string _errorcode;

        ///<summary>
        /// 错误代码
        /// 类型 string 0..1
        ///</summary>
        public string errorcode { get { return this._errorcode; } set { this._errorcode = value; } }

        private string _errormsg;

        ///<summary>
        /// 错误命
        /// 类型 string 0..1
        ///</summary>
        public string errormsg { get { return this._errormsg; } set { this._errormsg = value; } }
    }
}
