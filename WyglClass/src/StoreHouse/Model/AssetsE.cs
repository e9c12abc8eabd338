/*
 * Describes one fixed asset as a flat record of get/set properties. They cover identity and codes,
 * classification, ownership and custody, accounting values, purchase details, locations, warranty
 * and attachments. The class does not derive from NSEntityBase and carries its own ID. No property
 * computes or checks another: each setter only stores its value and each getter returns it, so
 * values such as net value or residual value must be worked out by the caller. Fields that were
 * never set keep the type defaults: null for strings, 0 for numbers and DateTime.MinValue for
 * dates.
 */
using System;
namespace WyglClass.StoreHouse.Model
{
    public class AssetsE
    {
        // 资产ID
        long _ID;
        // 资产编号
        string _AssetsCode;
        // 原资产编号
        string _FormerAssetsCode;
        // 资产分类
        int _AssetsClass;
        // 资产类别
        int _AssetsType;
        // 资产名称
        string _AssetsName;
        // 品牌
        string _Brand;
        // 规格型号
        string _SpeType;
        // 备注
        string _Remark;
        // 使用部门编号
        string _DepartmentID;
        // 权属单位ID
        string _OrgnizationID;
        // 保管人ID
        long _StorageUserID;
        // 保管部门编号
        string _StorageDepartmentID;
        // 使用人ID
        long _UseUserID;
        // 使用部门ID
        string _UseDepartmentID;
        // 入账日期
        DateTime _AccountDate;
        // 原值
        double _OriginalWorth;
        // 净值
        double _NetValue;
        // 预计残值
        double _ScrapValue;
        // 预计使用时间（月）
        double _PredictUseTime;
        // 折旧时间（月）
        double _DepreciationTime;
        // 预计残值率
        double _ResidualRate;
        // 已计提残值
        double _ResidualValue;
        // 固定资产同步编号
        string _SPAAssetsCode;
        // 成本项目编码
        string _CostCode;
        // 成本项目名称
        string _CostName;
        // 原采购单编号
        string _BuyBillNo;
        // 物资来源
        int _MaterialSource;
        // 计量单位
        int _CalculateUnit;
        // 购买日期
        DateTime _BuyDate;
        // 登记日期
        DateTime _RegisterDate;
        // 资产存放地
        string _StorageLocation;
        // 使用地点
        string _UseLocation;
        // 采购人ID
        long _BuyUserID;
        // 采购理由
        string _BuyReason;
        // 供应商ID
        long _SupplierID;
        // 供应商联系人
        string _SupplierContact;
        // 联系人电话
        string _ContactPhone;
        // 采购价格
        decimal _BuyPrice;
        // 入库操作时间
        DateTime _InOpDate;
        // 质保期
        DateTime _WarrantyDate;
        // 附件ID
        long _FileID;
        // 附件IDS
        string _FileIDs;
        // 资产ID
        public long ID
        {
            // This ID is read and written like any other field; nothing assigns it automatically.
            get
            {
                return _ID;
            }
            set
            {
                _ID = value;
            }
        }
        // 资产编号
        public string AssetsCode
        {
            // AssetsCode and FormerAssetsCode are independent strings. Setting a new code does not
            // move the old one into FormerAssetsCode.
            get
            {
                return _AssetsCode;
            }
            set
            {
                _AssetsCode = value;
            }
        }
        // 原资产编号
        public string FormerAssetsCode
        {
            get
            {
                return _FormerAssetsCode;
            }
            set
            {
                _FormerAssetsCode = value;
            }
        }
        // 资产分类
        public int AssetsClass
        {
            // AssetsClass and AssetsType are plain ints with no mapping to names here, so any int
            // is accepted, including 0 when unset.
            get
            {
                return _AssetsClass;
            }
            set
            {
                _AssetsClass = value;
            }
        }
        // 资产类别
        public int AssetsType
        {
            get
            {
                return _AssetsType;
            }
            set
            {
                _AssetsType = value;
            }
        }
        // 资产名称
        public string AssetsName
        {
            // Name, brand and model are free strings with no length or empty check, so an empty
            // name is accepted.
            get
            {
                return _AssetsName;
            }
            set
            {
                _AssetsName = value;
            }
        }
        // 品牌
        public string Brand
        {
            get
            {
                return _Brand;
            }
            set
            {
                _Brand = value;
            }
        }
        // 规格型号
        public string SpeType
        {
            get
            {
                return _SpeType;
            }
            set
            {
                _SpeType = value;
            }
        }
        // 备注
        public string Remark
        {
            // Remark is null when never set, so callers reading it should expect null.
            get
            {
                return _Remark;
            }
            set
            {
                _Remark = value;
            }
        }
        // 使用部门编号
        public string DepartmentID
        {
            // Department and organisation identifiers are strings, while user identifiers are
            // longs, so the two kinds are handled as different types.
            get
            {
                return _DepartmentID;
            }
            set
            {
                _DepartmentID = value;
            }
        }
        // 权属单位ID
        public string OrgnizationID
        {
            get
            {
                return _OrgnizationID;
            }
            set
            {
                _OrgnizationID = value;
            }
        }
        // 保管人ID
        public long StorageUserID
        {
            // StorageUserID, UseUserID and BuyUserID are 0 until set, and nothing here resolves
            // them to users.
            get
            {
                return _StorageUserID;
            }
            set
            {
                _StorageUserID = value;
            }
        }
        // 保管部门编号
        public string StorageDepartmentID
        {
            // StorageDepartmentID and UseDepartmentID are kept apart from DepartmentID, and
            // nothing keeps the three in step.
            get
            {
                return _StorageDepartmentID;
            }
            set
            {
                _StorageDepartmentID = value;
            }
        }
        // 使用人ID
        public long UseUserID
        {
            get
            {
                return _UseUserID;
            }
            set
            {
                _UseUserID = value;
            }
        }
        // 使用部门ID
        public string UseDepartmentID
        {
            get
            {
                return _UseDepartmentID;
            }
            set
            {
                _UseDepartmentID = value;
            }
        }
        // 入账日期
        public DateTime AccountDate
        {
            // AccountDate is stored as given and is not checked against BuyDate or RegisterDate.
            get
            {
                return _AccountDate;
            }
            set
            {
                _AccountDate = value;
            }
        }
        // 原值
        public double OriginalWorth
        {
            // The valuation fields are double while BuyPrice is decimal, so moving a value between
            // them needs an explicit conversion. A double holds a value such as 0.1 only
            // approximately.
            get
            {
                return _OriginalWorth;
            }
            set
            {
                _OriginalWorth = value;
            }
        }
        // 净值
        public double NetValue
        {
            // NetValue is not derived. Setting OriginalWorth to 1000 leaves NetValue at whatever
            // was last assigned, or 0 if it was never set.
            get
            {
                return _NetValue;
            }
            set
            {
                _NetValue = value;
            }
        }
        // 预计残值
        public double ScrapValue
        {
            // ScrapValue may be set above OriginalWorth or below zero; no bound is applied.
            get
            {
                return _ScrapValue;
            }
            set
            {
                _ScrapValue = value;
            }
        }
        // 预计使用时间（月）
        public double PredictUseTime
        {
            // Held as a double, so a fractional count such as 30.5 is kept without rounding.
            // DepreciationTime is not capped at PredictUseTime.
            get
            {
                return _PredictUseTime;
            }
            set
            {
                _PredictUseTime = value;
            }
        }
        // 折旧时间（月）
        public double DepreciationTime
        {
            get
            {
                return _DepreciationTime;
            }
            set
            {
                _DepreciationTime = value;
            }
        }
        // 预计残值率
        public double ResidualRate
        {
            // ResidualRate is stored independently of ScrapValue and OriginalWorth. No rate is
            // applied here, so the caller must keep the three consistent.
            get
            {
                return _ResidualRate;
            }
            set
            {
                _ResidualRate = value;
            }
        }
        // 已计提残值
        public double ResidualValue
        {
            // ResidualValue is set directly and is not accumulated from DepreciationTime or any
            // other field.
            get
            {
                return _ResidualValue;
            }
            set
            {
                _ResidualValue = value;
            }
        }
        // 固定资产同步编号
        public string SPAAssetsCode
        {
            // SPAAssetsCode is kept alongside AssetsCode with no link between the two.
            get
            {
                return _SPAAssetsCode;
            }
            set
            {
                _SPAAssetsCode = value;
            }
        }
        // 成本项目编码
        public string CostCode
        {
            // CostCode and CostName are stored separately, so changing one does not update the
            // other.
            get
            {
                return _CostCode;
            }
            set
            {
                _CostCode = value;
            }
        }
        // 成本项目名称
        public string CostName
        {
            get
            {
                return _CostName;
            }
            set
            {
                _CostName = value;
            }
        }
        // 原采购单编号
        public string BuyBillNo
        {
            // BuyBillNo is a number held as a string, not a reference to a loaded order object.
            get
            {
                return _BuyBillNo;
            }
            set
            {
                _BuyBillNo = value;
            }
        }
        // 物资来源
        public int MaterialSource
        {
            // MaterialSource and CalculateUnit are raw ints with no name mapping in this class.
            get
            {
                return _MaterialSource;
            }
            set
            {
                _MaterialSource = value;
            }
        }
        // 计量单位
        public int CalculateUnit
        {
            get
            {
                return _CalculateUnit;
            }
            set
            {
                _CalculateUnit = value;
            }
        }
        // 购买日期
        public DateTime BuyDate
        {
            // BuyDate and RegisterDate default to DateTime.MinValue when unset, and no order
            // between them is enforced.
            get
            {
                return _BuyDate;
            }
            set
            {
                _BuyDate = value;
            }
        }
        // 登记日期
        public DateTime RegisterDate
        {
            get
            {
                return _RegisterDate;
            }
            set
            {
                _RegisterDate = value;
            }
        }
        // 资产存放地
        public string StorageLocation
        {
            // StorageLocation and UseLocation are free text and may differ.
            get
            {
                return _StorageLocation;
            }
            set
            {
                _StorageLocation = value;
            }
        }
        // 使用地点
        public string UseLocation
        {
            get
            {
                return _UseLocation;
            }
            set
            {
                _UseLocation = value;
            }
        }
        // 采购人ID
        public long BuyUserID
        {
            get
            {
                return _BuyUserID;
            }
            set
            {
                _BuyUserID = value;
            }
        }
        // 采购理由
        public string BuyReason
        {
            // BuyReason is free text, stored without trimming.
            get
            {
                return _BuyReason;
            }
            set
            {
                _BuyReason = value;
            }
        }
        // 供应商ID
        public long SupplierID
        {
            // SupplierID is a long ID, while the contact and phone beside it are free strings kept
            // as given.
            get
            {
                return _SupplierID;
            }
            set
            {
                _SupplierID = value;
            }
        }
        // 供应商联系人
        public string SupplierContact
        {
            get
            {
                return _SupplierContact;
            }
            set
            {
                _SupplierContact = value;
            }
        }
        // 联系人电话
        public string ContactPhone
        {
            // ContactPhone is a string, so leading zeros and separators are kept as given.
            get
            {
                return _ContactPhone;
            }
            set
            {
                _ContactPhone = value;
            }
        }
        // 采购价格
        public decimal BuyPrice
        {
            // BuyPrice is decimal, unlike the double valuation fields above, and it is not copied
            // into OriginalWorth.
            get
            {
                return _BuyPrice;
            }
            set
            {
                _BuyPrice = value;
            }
        }
        // 入库操作时间
        public DateTime InOpDate
        {
            // InOpDate is not set automatically when the record is created.
            get
            {
                return _InOpDate;
            }
            set
            {
                _InOpDate = value;
            }
        }
        // 质保期
        public DateTime WarrantyDate
        {
            // WarrantyDate holds a single DateTime rather than a length of time, and it is not
            // derived from BuyDate.
            get
            {
                return _WarrantyDate;
            }
            set
            {
                _WarrantyDate = value;
            }
        }
        // 附件ID
        public long FileID
        {
            // FileID and FileIDs are separate, so setting one does not change the other, and the
            // format of FileIDs is not parsed here.
            get
            {
                return _FileID;
            }
            set
            {
                _FileID = value;
            }
        }
        // 附件IDS
        public string FileIDs
        {
            // Unlike FileID, which starts at 0, FileIDs starts as null.
            get
            {
                return _FileIDs;
            }
            set
            {
                _FileIDs = value;
            }
        }
    }
}
