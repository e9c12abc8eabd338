/*
 * Holds one asset record as a plain mutable object: each property reads and writes its own private
 * field with no checks, conversion or side effects, so whatever a caller assigns is returned
 * unchanged. Identifiers mix types: user and supplier ids are Int64, while department and
 * organization ids are strings. Money is split between double fields and a decimal BuyPrice.
 * Nothing is computed between fields, so NetValue, ResidualValue and DepreciationTime agree with
 * each other only if the code filling the object sets them together. A new instance holds zero in
 * numeric fields, null in strings and DateTime.MinValue in dates.
 */
using System;

namespace WyglClass.StoreHouse.Model
{
    public class AssetsE
    {
        private Int64 _id;
        /// <summary>
        /// Int64 key. Copying it into an int field such as AssetsInventorySchemeModel.AssetsID
        /// needs an explicit cast. A value above 2147483647, such as 3000000000, wraps to a
        /// negative number in an unchecked context or throws OverflowException in a checked one.
        /// </summary>
        public Int64 ID
        {
            set { _id = value; }
            get { return _id; }
        }
        private string _assetscode;
        public string AssetsCode
        {
            set { _assetscode = value; }
            get { return _assetscode; }
        }
        private string _formerassetscode;
        public string FormerAssetsCode
        {
            set { _formerassetscode = value; }
            get { return _formerassetscode; }
        }
        private int _assetsclass;
        public int AssetsClass
        {
            set { _assetsclass = value; }
            get { return _assetsclass; }
        }
        private int _assetstype;
        public int AssetsType
        {
            set { _assetstype = value; }
            get { return _assetstype; }
        }
        private string _assetsname;
        public string AssetsName
        {
            set { _assetsname = value; }
            get { return _assetsname; }
        }
        private string _brand;
        public string Brand
        {
            set { _brand = value; }
            get { return _brand; }
        }
        private string _spetype;
        public string SpeType
        {
            set { _spetype = value; }
            get { return _spetype; }
        }
        private string _remark;
        public string Remark
        {
            set { _remark = value; }
            get { return _remark; }
        }
        private string _departmentid;
        /// <summary>
        /// Department and organization ids here are strings, while the user ids below are Int64.
        /// Comparing them with numeric keys needs a parse first, and an unassigned id reads as
        /// null.
        /// </summary>
        public string DepartmentID
        {
            set { _departmentid = value; }
            get { return _departmentid; }
        }
        private string _orgnizationid;
        public string OrgnizationID
        {
            set { _orgnizationid = value; }
            get { return _orgnizationid; }
        }
        private Int64 _storageuserid;
        /// <summary>
        /// Int64 has no null, so this reads 0 both when it was never set and when 0 was assigned.
        /// The field alone cannot tell those two cases apart; the same holds for UseUserID,
        /// BuyUserID and SupplierID.
        /// </summary>
        public Int64 StorageUserID
        {
            set { _storageuserid = value; }
            get { return _storageuserid; }
        }
        private string _storagedepartmentid;
        public string StorageDepartmentID
        {
            set { _storagedepartmentid = value; }
            get { return _storagedepartmentid; }
        }
        private Int64 _useuserid;
        public Int64 UseUserID
        {
            set { _useuserid = value; }
            get { return _useuserid; }
        }
        private string _usedepartmentid;
        public string UseDepartmentID
        {
            set { _usedepartmentid = value; }
            get { return _usedepartmentid; }
        }
        private DateTime _accountdate;
        /// <summary>
        /// Not nullable, so an unset date reads as DateTime.MinValue. Code that shows or stores
        /// AccountDate, BuyDate, RegisterDate, InOpDate or WarrantyDate has to treat that value as
        /// empty.
        /// </summary>
        public DateTime AccountDate
        {
            set { _accountdate = value; }
            get { return _accountdate; }
        }
        /// <summary>
        /// 原值
        /// </summary>		
        private double _originalworth;
        /// <summary>
        /// The values and rates from here on are double, while BuyPrice is decimal. Combining them
        /// needs an explicit cast such as (decimal)OriginalWorth. Double arithmetic also carries
        /// binary rounding, so 0.1 + 0.2 is not exactly 0.3.
        /// </summary>
        public double OriginalWorth
        {
            set { _originalworth = value; }
            get { return _originalworth; }
        }
        /// <summary>
        /// 净值
        /// </summary>		
        private double _netvalue;
        public double NetValue
        {
            set { _netvalue = value; }
            get { return _netvalue; }
        }
        private double _scrapvalue;
        public double ScrapValue
        {
            set { _scrapvalue = value; }
            get { return _scrapvalue; }
        }
        private double _predictusetime;
        public double PredictUseTime
        {
            set { _predictusetime = value; }
            get { return _predictusetime; }
        }
        private double _depreciationtime;
        public double DepreciationTime
        {
            set { _depreciationtime = value; }
            get { return _depreciationtime; }
        }
        private double _residualrate;
        public double ResidualRate
        {
            set { _residualrate = value; }
            get { return _residualrate; }
        }
        private double _residualvalue;
        public double ResidualValue
        {
            set { _residualvalue = value; }
            get { return _residualvalue; }
        }
        private string _spaassetscode;
        /// <summary>
        /// A plain string. The inventory scheme model has a string property named SAPAssetsCode, so
        /// mapping by property name will not pair it with this one; the two must be assigned
        /// explicitly.
        /// </summary>
        public string SPAAssetsCode
        {
            set { _spaassetscode = value; }
            get { return _spaassetscode; }
        }
        private string _costcode;
        public string CostCode
        {
            set { _costcode = value; }
            get { return _costcode; }
        }
        private string _costname;
        public string CostName
        {
            set { _costname = value; }
            get { return _costname; }
        }
        private string _buybillno;
        public string BuyBillNo
        {
            set { _buybillno = value; }
            get { return _buybillno; }
        }
        private int _materialsource;
        /// <summary>
        /// Kept as a bare int code, as is CalculateUnit. No range is enforced here, so any int
        /// value is stored and returned.
        /// </summary>
        public int MaterialSource
        {
            set { _materialsource = value; }
            get { return _materialsource; }
        }
        private int _calculateunit;
        public int CalculateUnit
        {
            set { _calculateunit = value; }
            get { return _calculateunit; }
        }
        private DateTime _buydate;
        public DateTime BuyDate
        {
            set { _buydate = value; }
            get { return _buydate; }
        }
        private DateTime _registerdate;
        public DateTime RegisterDate
        {
            set { _registerdate = value; }
            get { return _registerdate; }
        }
        private string _storagelocation;
        public string StorageLocation
        {
            set { _storagelocation = value; }
            get { return _storagelocation; }
        }
        private string _uselocation;
        public string UseLocation
        {
            set { _uselocation = value; }
            get { return _uselocation; }
        }
        private Int64 _buyuserid;
        public Int64 BuyUserID
        {
            set { _buyuserid = value; }
            get { return _buyuserid; }
        }
        private string _buyreason;
        public string BuyReason
        {
            set { _buyreason = value; }
            get { return _buyreason; }
        }
        private Int64 _supplierid;
        public Int64 SupplierID
        {
            set { _supplierid = value; }
            get { return _supplierid; }
        }
        private string _suppliercontact;
        public string SupplierContact
        {
            set { _suppliercontact = value; }
            get { return _suppliercontact; }
        }
        private string _contactphone;
        public string ContactPhone
        {
            set { _contactphone = value; }
            get { return _contactphone; }
        }
        private decimal _buyprice;
        /// <summary>
        /// Decimal, unlike the double amounts above, so it keeps base-10 amounts exactly, up to
        /// about 28 significant digits.
        /// </summary>
        public decimal BuyPrice
        {
            set { _buyprice = value; }
            get { return _buyprice; }
        }

        private DateTime _inOpDate;
        public DateTime InOpDate
        {
            set { _inOpDate = value; }
            get { return _inOpDate; }
        }

        private DateTime _warrantyDate;
        public DateTime WarrantyDate
        {
            set { _warrantyDate = value; }
            get { return _warrantyDate; }
        }

        /// <summary>
        /// 发货单Id
        /// </summary>
        private Int64 _fileId;
        public Int64 FileID
        {
            get { return _fileId; }
            set { _fileId = value; }
        }

        /// <summary>
        /// 发货单编号
        /// </summary>
        private string _fileIds;
        public string FileIDs
        {
            get { return _fileIds; }
            set { _fileIds = value; }
        }
    }
}
