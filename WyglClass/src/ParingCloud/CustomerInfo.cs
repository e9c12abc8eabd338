/*
 * Plain data holders for customer, parking space, vehicle plate and parking request and response
 * payloads, each a set of get/set properties over private fields with no logic or validation.
 * CustomerInfo wraps a list of CustomerInfoDetail, which in turn holds a list of ParkingSpaceList,
 * and ParkingRequest holds lists of SpaceList and PlateList. List fields are never initialized
 * here, so callers must assign a list before adding items.
 */
using System.Collections.Generic;

namespace WyglClass.ParingCloud
{
    /// <summary>
    /// Pairs a source string with the record list; record is null until set.
    /// </summary>
    public class CustomerInfo
    {
        private string _source;
        private List<CustomerInfoDetail> _record;

        public string source { get => _source; set => _source = value; }
        public List<CustomerInfoDetail> record { get => _record; set => _record = value; }
    }
    public class CustomerInfoDetail
    {
        private string _CustomerID;
        private string _CustomerName;
        private string _MobilePhone;
        private string _LinkMan;
        private string _HurryPhone;
        private string _IDNumber;
        private string _Gender;
        /// <summary>
        /// Nested spaces for this customer; the list stays null unless assigned.
        /// </summary>
        private List<ParkingSpaceList> _ParkingSpaceList;
        private string _email;
        private string _qq;
        private string _ID;

        public string CustomerID { get => _CustomerID; set => _CustomerID = value; }
        public string CustomerName { get => _CustomerName; set => _CustomerName = value; }
        public string MobilePhone { get => _MobilePhone; set => _MobilePhone = value; }
        public string LinkMan { get => _LinkMan; set => _LinkMan = value; }
        public string HurryPhone { get => _HurryPhone; set => _HurryPhone = value; }
        public string IDNumber { get => _IDNumber; set => _IDNumber = value; }
        public string Gender { get => _Gender; set => _Gender = value; }
        public List<ParkingSpaceList> ParkingSpaceList { get => _ParkingSpaceList; set => _ParkingSpaceList = value; }
        /// <summary>
        /// The public property is named Emial while its field is _email, so name-based mapping such
        /// as ConvertHelper&lt;T&gt; matches only a column or key named Emial.
        /// </summary>
        public string Emial { get => _email; set => _email = value; }
        public string QQ { get => _qq; set => _qq = value; }
        public string ID { get => _ID; set => _ID = value; }
    }

    public class ParkingSpaceList
    {
        private string _AutoID;
        private string _AutoTypeName;

        public string AutoID { get => _AutoID; set => _AutoID = value; }
        public string AutoTypeName { get => _AutoTypeName; set => _AutoTypeName = value; }
    }

    /// <summary>
    /// Every member, including count, is a string, so numeric codes and counts arrive unparsed and
    /// callers must convert them.
    /// </summary>
    public class ParkingResponseZA
    {
        private string _rt_code;
        private string _msg;
        private string _data;
        private string _count;

        public string rt_code { get => _rt_code; set => _rt_code = value; }
        public string msg { get => _msg; set => _msg = value; }
        public string data { get => _data; set => _data = value; }
        public string count { get => _count; set => _count = value; }
    }

    public class ParkingResponse
    {
        private string _errMsg;
        /// <summary>
        /// data is a Newtonsoft JObject, so its contents stay untyped and are read by key; success
        /// is an int here, while NotifyResponse.success is a string.
        /// </summary>
        private Newtonsoft.Json.Linq.JObject _data;
        private int _success;

        public string errMsg { get => _errMsg; set => _errMsg = value; }
        public Newtonsoft.Json.Linq.JObject data { get => _data; set => _data = value; }
        public int success { get => _success; set => _success = value; }
    }

    public class NotifyResponse
    {
        private string _code;
        private string _errMsg;
        private string _success;

        public string code { get => _code; set => _code = value; }
        public string errMsg { get => _errMsg; set => _errMsg = value; }
        public string success { get => _success; set => _success = value; }
    }

    public class ParkingRequest
    {
        private string _projectCode;
        private string _packageName;
        private List<SpaceList> _spaceList;
        private string _cardId;
        private string _userName;
        private string _phoneNum;
        private string _roomNum;
        private string _cardNum;
        private List<PlateList> _plateList;
        /// <summary>
        /// Dates and price are plain strings; this class does no parsing or format checks, so their
        /// format is set wholly by whoever fills them.
        /// </summary>
        private string _startDate;
        private string _endDate;
        private string _payType;
        private string _price;

        public string projectCode { get => _projectCode; set => _projectCode = value; }
        public string packageName { get => _packageName; set => _packageName = value; }
        public List<SpaceList> spaceList { get => _spaceList; set => _spaceList = value; }
        public string cardId { get => _cardId; set => _cardId = value; }
        public string userName { get => _userName; set => _userName = value; }
        public string phoneNum { get => _phoneNum; set => _phoneNum = value; }
        public string roomNum { get => _roomNum; set => _roomNum = value; }
        public string cardNum { get => _cardNum; set => _cardNum = value; }
        public List<PlateList> plateList { get => _plateList; set => _plateList = value; }
        public string startDate { get => _startDate; set => _startDate = value; }
        public string endDate { get => _endDate; set => _endDate = value; }
        public string payType { get => _payType; set => _payType = value; }
        public string price { get => _price; set => _price = value; }
    }

    /// <summary>
    /// One entry of ParkingRequest.spaceList, holding a space code and an area name.
    /// </summary>
    public class SpaceList
    {
        private string _spaceCode;
        private string _areaName;

        public string spaceCode { get => _spaceCode; set => _spaceCode = value; }
        public string areaName { get => _areaName; set => _areaName = value; }
    }

    /// <summary>
    /// One vehicle entry of ParkingRequest.plateList; all four values are free-form strings.
    /// </summary>
    public class PlateList
    {
        private string _plate;
        private string _carType;
        private string _brand;
        private string _color;

        public string plate { get => _plate; set => _plate = value; }
        public string carType { get => _carType; set => _carType = value; }
        public string brand { get => _brand; set => _brand = value; }
        public string color { get => _color; set => _color = value; }
    }
}
