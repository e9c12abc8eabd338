/*
 * Plain data holders for a metering and charging exchange: meter details, a login request and its
 * response, and a paged usage query with two response shapes. Both request types nest their
 * payload object under data, beside sysID, sysName and timestamp. Every response type carries
 * code, msg and timestamp, and most also carry their own data object. The two usage responses
 * differ only in their data type: one holds per-record readings as strings, and the other holds
 * four decimal period values per time. No class has logic: each property just stores and returns
 * its backing field with no validation, so strings and lists default to null and numbers to zero.
 */
using System.Collections.Generic;
using System.Web;
using System.Data.SqlClient;


namespace WyglClass.Charge
{
    /// <summary>
    /// Describes one meter. Its rate is an int, while ResponseUsageList carries rate as a string,
    /// so moving a value between the two needs a parse or a format step.
    /// </summary>
    public class MeterInfo
    {
        /// <summary>
        /// 设备名称
        /// </summary>
        private string _devName;
        public string devName
        {
            get { return _devName; }
            set { this._devName = value; }
        }
        /// <summary>
        /// 设备编号
        /// </summary>
        private string _devNo;
        public string devNo
        {
            get { return _devNo; }
            set { this._devNo = value; }
        }


        /// <summary>
        /// 安装地址
        /// </summary>
        private string _instLocation;
        public string instLocation
        {
            get { return _instLocation; }
            set { this._instLocation = value; }
        }

        /// <summary>
        /// 倍率
        /// </summary>
        private int _rate;
        public int rate
        {
            get { return _rate; }
            set { this._rate = value; }
        }

        /// <summary>
        /// 状态
        /// </summary>
        private int _state;
        /// <summary>
        /// Stored exactly as assigned. No set of allowed values is enforced here, and a new
        /// instance reads 0.
        /// </summary>
        public int state
        {
            get { return _state; }
            set { this._state = value; }
        }

        /// <summary>
        /// 表计类型（1：水表，2：电表）
        /// </summary>
        private int _type;
        /// <summary>
        /// The setter accepts any int, so nothing stops values other than the 1 and 2 listed above.
        /// A new instance reads 0, which matches neither meter type.
        /// </summary>
        public int type
        {
            get { return _type; }
            set { this._type = value; }
        }

        /// <summary>
        /// 地区编号
        /// </summary>
        private string _regionCode;
        /// <summary>
        /// Held as a string, whereas LoginRespData and ResponseUsageList give the region as the int
        /// regionid. Comparing a meter against either of those needs a conversion, for example int
        /// 12 to the string "12".
        /// </summary>
        public string regionCode
        {
            get { return _regionCode; }
            set { this._regionCode = value; }
        }
    }

    /// <summary>
    /// 登录响应实体
    /// </summary>
    public class ResponseEntity
    {
        /// <summary>
        /// 时间戳
        /// </summary>
        private string _timestamp;
        public string timestamp
        {
            get { return _timestamp; }
            set { this._timestamp = value; }
        }

        /// <summary>
        /// 处理码 0：处理异常  1：成功
        /// </summary>
        private int _code;
        /// <summary>
        /// A fresh instance reads 0, which the comment above lists as the exception code. A
        /// response whose code was never filled therefore looks like a failure, not a success.
        /// </summary>
        public int code
        {
            get { return _code; }
            set { this._code = value; }
        }

        /// <summary>
        /// 失败原因
        /// </summary>
        private string _msg;
        public string msg
        {
            get { return _msg; }
            set { this._msg = value; }
        }

        private string _message;
        /// <summary>
        /// A second text field, independent of msg. Setting one leaves the other unchanged, so a
        /// reader that checks only msg will not see text placed here.
        /// </summary>
        public string message
        {
            get { return _message; }
            set { this._message = value; }
        }
    }

    /// <summary>
    /// 登录请求实体类
    /// </summary>
    public class LoginReqEntity
    {
        private UserEntity _data;
        /// <summary>
        /// The credentials travel nested under data rather than beside sysID and sysName. This
        /// stays null until a UserEntity is assigned, so building a login request takes two
        /// objects.
        /// </summary>
        public UserEntity data
        {
            get { return _data; }
            set { this._data = value; }
        }

        /// <summary>
        /// 系统标识
        /// </summary>
        private string _sysID;
        public string sysID
        {
            get { return _sysID; }
            set { _sysID = value; }
        }

        /// <summary>
        /// 系统名称
        /// </summary>
        private string _sysName;
        public string sysName
        {
            get { return _sysName; }
            set { _sysName = value; }
        }

        private string _timestamp;
        /// <summary>
        /// A plain string, so this class neither checks nor fixes any timestamp format.
        /// </summary>
        public string timestamp
        {
            get { return _timestamp; }
            set { this._timestamp = value; }
        }
    }

    /// <summary>
    /// 登录信息
    /// </summary>
    public class UserEntity
    {
        /// <summary>
        /// 密码
        /// </summary>
        private string _password;
        /// <summary>
        /// Kept exactly as assigned. Nothing in this class transforms, hides or checks it.
        /// </summary>
        public string password
        {
            get { return _password; }
            set { this._password = value; }
        }

        /// <summary>
        /// 用户名
        /// </summary>
        private string _username;
        public string username
        {
            get { return _username; }
            set { this._username = value; }
        }
    }

    /// <summary>
    /// 登录响应实体
    /// </summary>
    public class LoginRespEntity
    {
        private string _timestamp;
        public string timestamp
        {
            get { return _timestamp; }
            set { this._timestamp = value; }
        }

        private int _code;
        /// <summary>
        /// Same int shape as ResponseEntity.code, and it also reads 0 when never set.
        /// </summary>
        public int code
        {
            get { return _code; }
            set { this._code = value; }
        }

        private string _msg;
        public string msg
        {
            get { return _msg; }
            set { this._msg = value; }
        }

        private int _expire;
        /// <summary>
        /// An int with no unit stated here. It is stored as received and never compared with a
        /// clock in this class.
        /// </summary>
        public int expire
        {
            get { return _expire; }
            set { this._expire = value; }
        }

        private string _token;
        /// <summary>
        /// Null until assigned, so a caller must check for null before using it in a later request.
        /// </summary>
        public string token
        {
            get { return _token; }
            set { this._token = value; }
        }

        private LoginRespData _data;
        /// <summary>
        /// Null until set. Reading regionid through it needs a null check on data first.
        /// </summary>
        public LoginRespData data
        {
            get { return _data; }
            set { this._data = value; }
        }
    }

    /// <summary>
    /// 登录响应实体-data
    /// </summary>
    public class LoginRespData
    {
        /// <summary>
        /// 区域编码，对应每个客户来进行区分
        /// </summary>
        private int _regionid;
        /// <summary>
        /// An int, while MeterInfo holds its region as the string regionCode. Matching the two
        /// needs a conversion.
        /// </summary>
        public int regionid
        {
            get { return _regionid; }
            set { this._regionid = value; }
        }

        /// <summary>
        /// 区域名称
        /// </summary>
        private string _regionName;
        public string regionName
        {
            get { return _regionName; }
            set { this._regionName = value; }
        }
    }

    /// <summary>
    /// 请求本期用量实体
    /// </summary>
    public class RequestUsageEntity
    {
        /// <summary>
        /// 系统标识
        /// </summary>
        private string _sysID;
        public string sysID
        {
            get { return _sysID; }
            set { this._sysID = value; }
        }

        /// <summary>
        /// 系统名称
        /// </summary>
        private string _sysName;
        public string sysName
        {
            get { return _sysName; }
            set { this._sysName = value; }
        }

        private string _timestamp;
        public string timestamp
        {
            get { return _timestamp; }
            set { this._timestamp = value; }
        }

        private RequsetDataEntity _data;
        /// <summary>
        /// The query parameters sit in a separate RequsetDataEntity under data. This stays null
        /// until one is set.
        /// </summary>
        public RequsetDataEntity data
        {
            get { return _data; }
            set { this._data = value; }
        }
    }

    /// <summary>
    /// 请求本期用量实体-data
    /// </summary>
    public class RequsetDataEntity
    {
        /// <summary>
        /// 通讯地址
        /// </summary>
        private string _commaddress;
        /// <summary>
        /// A string with the same name as the commaddress fields in both usage row types. That lets
        /// the address sent here be compared directly with the address on each returned row.
        /// </summary>
        public string commaddress
        {
            get { return _commaddress; }
            set { this._commaddress = value; }
        }

        /// <summary>
        /// 查询开始时间
        /// </summary>
        private string _datatime;
        /// <summary>
        /// Both bounds, this one and datatime2, are plain strings. Neither a date format nor the
        /// order of datatime before datatime2 is checked here.
        /// </summary>
        public string datatime
        {
            get { return _datatime; }
            set { this._datatime = value; }
        }

        /// <summary>
        /// 查询结束时间
        /// </summary>
        private string _datatime2;
        public string datatime2
        {
            get { return _datatime2; }
            set { this._datatime2 = value; }
        }

        /// <summary>
        /// 分页大小
        /// </summary>
        private int _limit;
        /// <summary>
        /// Both limit and pageIndex default to 0 when left unset. This class does not decide
        /// whether index 0 or 1 is the first page.
        /// </summary>
        public int limit
        {
            get { return _limit; }
            set { this._limit = value; }
        }

        /// <summary>
        /// 当前页
        /// </summary> 
        private int _pageIndex;
        public int pageIndex
        {
            get { return _pageIndex; }
            set { this._pageIndex = value; }
        }

        /// <summary>
        /// 用量方案ID
        /// </summary> 
        private int _schemeid;
        /// <summary>
        /// Stored as given. A new request sends 0 unless a scheme is chosen.
        /// </summary>
        public int schemeid
        {
            get { return _schemeid; }
            set { this._schemeid = value; }
        }

        /// <summary>
        /// 用量类型
        /// </summary> 
        private int _type;
        /// <summary>
        /// An int with no range check. Compare ResponseUsageList.type, whose comment lists 1 to 3.
        /// </summary>
        public int type
        {
            get { return _type; }
            set { this._type = value; }
        }
    }

    /// <summary>
    /// 返回本期用量实体
    /// </summary>
    public class ResponseUsageEntity
    {
        /// <summary>
        /// 错误信息
        /// </summary>
        private string _msg;
        public string msg
        {
            get { return _msg; }
            set { this._msg = value; }
        }

        /// <summary>
        /// 状态
        /// </summary>
        private int _code;
        public int code
        {
            get { return _code; }
            set { this._code = value; }
        }

        /// <summary>
        /// 数据
        /// </summary>
        private ResponseUsageData _data;
        /// <summary>
        /// Null until set. A response carrying only code and msg leaves it null, so callers check
        /// it before reading list.
        /// </summary>
        public ResponseUsageData data
        {
            get { return _data; }
            set { this._data = value; }
        }

        private string _timestamp;
        public string timestamp
        {
            get { return _timestamp; }
            set { this._timestamp = value; }
        }
    }



    /// <summary>
    /// 返回本期用量实体
    /// </summary>
    public class ResponseUsageEntityJFPG
    {
        /// <summary>
        /// 错误信息
        /// </summary>
        private string _msg;
        public string msg
        {
            get { return _msg; }
            set { this._msg = value; }
        }

        /// <summary>
        /// 状态
        /// </summary>
        private int _code;
        public int code
        {
            get { return _code; }
            set { this._code = value; }
        }

        /// <summary>
        /// 数据
        /// </summary>
        private ResponseUsageDataJFPG _data;
        /// <summary>
        /// The envelope is the same as ResponseUsageEntity except for this field's type. The two
        /// classes share no base type, so code handling both must treat them separately.
        /// </summary>
        public ResponseUsageDataJFPG data
        {
            get { return _data; }
            set { this._data = value; }
        }

        private string _timestamp;
        public string timestamp
        {
            get { return _timestamp; }
            set { this._timestamp = value; }
        }
    }
    /// <summary>
    /// 返回本期用量实体-data
    /// </summary>
    public class ResponseUsageData
    {
        /// <summary>
        /// 记录总数
        /// </summary>
        private int _totalCount;
        public int totalCount
        {
            get { return _totalCount; }
            set { this._totalCount = value; }
        }

        /// <summary>
        /// 页面大小
        /// </summary>
        private int _pageSize;
        public int pageSize
        {
            get { return _pageSize; }
            set { this._pageSize = value; }
        }

        /// <summary>
        /// 总页数
        /// </summary>
        private int _totalPage;
        /// <summary>
        /// Stored as given, not derived from totalCount and pageSize. With 45 records at 20 per
        /// page, 3 pages is consistent only if whoever fills the object sets it that way.
        /// </summary>
        public int totalPage
        {
            get { return _totalPage; }
            set { this._totalPage = value; }
        }

        /// <summary>
        /// 当前页
        /// </summary>
        private int _currPage;
        public int currPage
        {
            get { return _currPage; }
            set { this._currPage = value; }
        }

        /// <summary>
        /// 用量列表
        /// </summary>
        private List<ResponseUsageList> _list;
        /// <summary>
        /// Null until assigned, not an empty list. Iterating it without a null check throws
        /// NullReferenceException.
        /// </summary>
        public List<ResponseUsageList> list
        {
            get { return _list; }
            set { this._list = value; }
        }

        /// <summary>
        /// 扩展信息
        /// </summary>
        private string _extInfo;
        /// <summary>
        /// A free string that only this data type carries. ResponseUsageDataJFPG has no
        /// counterpart.
        /// </summary>
        public string extInfo
        {
            get { return _extInfo; }
            set { this._extInfo = value; }
        }
    }


    /// <summary>
    /// 返回本期用量实体-data
    /// </summary>
    public class ResponseUsageDataJFPG
    {
        /// <summary>
        /// 记录总数
        /// </summary>
        private int _totalCount;
        public int totalCount
        {
            get { return _totalCount; }
            set { this._totalCount = value; }
        }

        /// <summary>
        /// 页面大小
        /// </summary>
        private int _pageSize;
        public int pageSize
        {
            get { return _pageSize; }
            set { this._pageSize = value; }
        }

        /// <summary>
        /// 总页数
        /// </summary>
        private int _totalPage;
        public int totalPage
        {
            get { return _totalPage; }
            set { this._totalPage = value; }
        }

        /// <summary>
        /// 当前页
        /// </summary>
        private int _currPage;
        public int currPage
        {
            get { return _currPage; }
            set { this._currPage = value; }
        }

        /// <summary>
        /// 用量列表
        /// </summary>
        private List<ResponseUsageListJFPG> _list;
        /// <summary>
        /// Null by default like ResponseUsageData.list. Each entry holds decimal period values
        /// rather than string readings.
        /// </summary>
        public List<ResponseUsageListJFPG> list
        {
            get { return _list; }
            set { this._list = value; }
        }
    }

    /// <summary>
    /// 返回本期用量实体-用量列表
    /// </summary>
    public class ResponseUsageList
    {
        private string _hh;
        /// <summary>
        /// A plain string, stored and returned unchanged, like hm below.
        /// </summary>
        public string hh
        {
            get { return _hh; }
            set { this._hh = value; }
        }

        private string _hm;
        public string hm
        {
            get { return _hm; }
            set { this._hm = value; }
        }

        /// <summary>
        /// 客户ID
        /// </summary>
        private string _customerid;
        public string customerid
        {
            get { return _customerid; }
            set { this._customerid = value; }
        }

        /// <summary>
        /// 用量类型 1：基础用量，2：补量，3：赋量
        /// </summary>
        private int _type;
        /// <summary>
        /// The setter accepts any int, not just the three values listed above, and a new row reads
        /// 0.
        /// </summary>
        public int type
        {
            get { return _type; }
            set { this._type = value; }
        }

        /// <summary>
        /// 备注
        /// </summary>
        private string _disc;
        public string disc
        {
            get { return _disc; }
            set { this._disc = value; }
        }

        private int _pointid;
        /// <summary>
        /// An int identifier stored as given. A new row reads 0.
        /// </summary>
        public int pointid
        {
            get { return _pointid; }
            set { this._pointid = value; }
        }

        /// <summary>
        /// 用量数据时间
        /// </summary>
        private string _datatime;
        public string datatime
        {
            get { return _datatime; }
            set { this._datatime = value; }
        }

        /// <summary>
        /// 起始用量标码
        /// </summary>
        private string _startBm;
        /// <summary>
        /// Readings are strings, so arithmetic needs parsing first, for example
        /// decimal.Parse("12.5") gives 12.5m. A null value makes decimal.Parse throw, so
        /// decimal.TryParse suits input that may be blank.
        /// </summary>
        public string startBm
        {
            get { return _startBm; }
            set { this._startBm = value; }
        }

        /// <summary>
        /// 结束用量标码
        /// </summary>
        private string _endBm;
        /// <summary>
        /// A string like startBm, with no check that it is numeric or not below startBm.
        /// </summary>
        public string endBm
        {
            get { return _endBm; }
            set { this._endBm = value; }
        }

        /// <summary>
        /// 用量
        /// </summary>
        private string _userEnergy;
        /// <summary>
        /// A string, so it is not recomputed from startBm, endBm or rate. It holds whatever text
        /// was assigned.
        /// </summary>
        public string userEnergy
        {
            get { return _userEnergy; }
            set { this._userEnergy = value; }
        }

        /// <summary>
        /// 倍率
        /// </summary>
        private string _rate;
        /// <summary>
        /// A string here but an int in MeterInfo. A value such as "80" must be parsed before it can
        /// be compared with MeterInfo.rate.
        /// </summary>
        public string rate
        {
            get { return _rate; }
            set { this._rate = value; }
        }

        /// <summary>
        /// 通讯地址
        /// </summary>
        private string _commaddress;
        public string commaddress
        {
            get { return _commaddress; }
            set { this._commaddress = value; }
        }

        /// <summary>
        /// 区域ID
        /// </summary>
        private int _regionid;
        /// <summary>
        /// An int, matching the type of LoginRespData.regionid, so rows can be compared with the
        /// logged-in region without conversion.
        /// </summary>
        public int regionid
        {
            get { return _regionid; }
            set { this._regionid = value; }
        }

        /// <summary>
        /// 区域名称
        /// </summary>
        private string _regionName;
        public string regionName
        {
            get { return _regionName; }
            set { this._regionName = value; }
        }
    }


    /// <summary>
    /// 返回本期用量实体-用量列表
    /// </summary>
    public class ResponseUsageListJFPG
    {
        /// <summary>
        /// 用量数据时间
        /// </summary>
        private string _datatime;
        /// <summary>
        /// A string in whatever format was assigned. Sorting rows by it compares text, not dates.
        /// </summary>
        public string datatime
        {
            get { return _datatime; }
            set { this._datatime = value; }
        }

        /// <summary>
        /// 尖用量
        /// </summary>
        private decimal _zyj;
        /// <summary>
        /// Decimal values default to 0m, and adding them keeps base-10 fractions exact. For
        /// example, 0.1m + 0.2m gives exactly 0.3m, so totals over zyj, zyf, zyp and zyg carry no
        /// binary rounding.
        /// </summary>
        public decimal zyj
        {
            get { return _zyj; }
            set { this._zyj = value; }
        }

        /// <summary>
        /// 峰用量
        /// </summary>
        private decimal _zyf;
        public decimal zyf
        {
            get { return _zyf; }
            set { this._zyf = value; }
        }

        /// <summary>
        /// 平用量
        /// </summary>
        private decimal _zyp;
        public decimal zyp
        {
            get { return _zyp; }
            set { this._zyp = value; }
        }

        /// <summary>
        /// 谷用量
        /// </summary>
        private decimal _zyg;
        public decimal zyg
        {
            get { return _zyg; }
            set { this._zyg = value; }
        }

        /// <summary>
        /// 通讯地址
        /// </summary>
        private string _commaddress;
        /// <summary>
        /// Same name and type as the commaddress in RequsetDataEntity, so returned rows can be
        /// matched to the address queried.
        /// </summary>
        public string commaddress
        {
            get { return _commaddress; }
            set { this._commaddress = value; }
        }
    }
}
