using System;
using BelleRia.Base;

namespace WyglClass.StoreHouse.Model
{
    /// <summary>
    /// 物料
    /// </summary>
    public class MaterialEntity : NSEntityBase
    {
        /// <summary>
        /// 物料编码
        /// </summary>
        private string _MaterialCode;
        /// <summary>
        /// 物料编码
        /// </summary>
        public string MaterialCode
        {
            // This is the code text. Stock lines copy it into their own MaterialCode alongside
            // MaterialID, so a change here is not carried into lines already written.
            get { return _MaterialCode; }
            set { _MaterialCode = value; }
        }

        /// <summary>
        /// 物料名称
        /// </summary>
        private string _MaterialName;
        /// <summary>
        /// 物料名称
        /// </summary>
        public string MaterialName
        {
            get { return _MaterialName; }
            set { _MaterialName = value; }
        }

        /// <summary>
        /// 物料类型编码
        /// </summary>
        private Int64 _MaterialClassID;
        /// <summary>
        /// 物料类型编码
        /// </summary>
        public Int64 MaterialClassID
        {
            get { return _MaterialClassID; }
            set { _MaterialClassID = value; }
        }

        /// <summary>
        /// 物料类型
        /// </summary>
        private string _MaterialClassName;
        /// <summary>
        /// 物料类型
        /// </summary>
        public string MaterialClassName
        {
            get { return _MaterialClassName; }
            set { _MaterialClassName = value; }
        }

        /// <summary>
        /// 规格
        /// </summary>
        private string _Spec;
        /// <summary>
        /// 规格
        /// </summary>
        public string Spec
        {
            get { return _Spec; }
            set { _Spec = value; }
        }

        /// <summary>
        /// 计量单位  编码（单位）/物料管理/文字资料
        /// </summary>
        private string _Unit;
        /// <summary>
        /// 计量单位  编码（单位）/物料管理/文字资料
        /// </summary>
        public string Unit
        {
            // This holds the unit code, and UnitName holds its display text. Nothing here keeps
            // the two in step.
            get { return _Unit; }
            set { _Unit = value; }
        }

        /// <summary>
        /// 计量单位
        /// </summary>
        private string _UnitName;
        /// <summary>
        /// 计量单位
        /// </summary>
        public string UnitName
        {
            get { return _UnitName; }
            set { _UnitName = value; }
        }

        /// <summary>
        ///  成本分摊方式
        /// </summary>
        private string _CostArithmetic;
        /// <summary>
        /// 成本分摊方式
        /// </summary>
        public string CostArithmetic
        {
            get { return _CostArithmetic; }
            set { _CostArithmetic = value; }
        }

        /// <summary>
        /// 参考单价
        /// </summary>
        private decimal _RefPrice;
        /// <summary>
        /// 参考单价
        /// </summary>
        public decimal RefPrice
        {
            // This is a reference price only. Purchase lines carry their own BuyPrice, and nothing
            // here copies this value into them.
            get { return _RefPrice; }
            set { _RefPrice = value; }
        }

        /// <summary>
        /// 最低库存
        /// </summary>
        private decimal _AmountLow;
        /// <summary>
        /// 最低库存
        /// </summary>
        public decimal AmountLow
        {
            // This is only stored here. No check against current stock happens in this class.
            get { return _AmountLow; }
            set { _AmountLow = value; }
        }

        /// <summary>
        /// 物料类别
        /// </summary>
        private Int32 _MaterialType;
        /// <summary>
        /// 物料类别
        /// </summary>
        public Int32 MaterialType
        {
            // This is a plain integer, mapped to no enum in this class.
            get { return _MaterialType; }
            set { _MaterialType = value; }
        }

        /// <summary>
        /// 条码号
        /// </summary>
        private string _MaterialBarCode;
        /// <summary>
        /// 条码号
        /// </summary>
        public string MaterialBarCode
        {
            get { return _MaterialBarCode; }
            set { _MaterialBarCode = value; }
        }

        private Int64 _FileID;
        /// <summary>
        /// 对应附件Id  2018/1/30
        /// </summary>
        public Int64 FileID
        {
            // This is 0 until set, so 0 means no attachment is linked.
            get { return _FileID; }
            set { _FileID = value; }
        }

        private string _Brand;

        /// <summary>
        /// This is free text, and null when unset.
        /// </summary>
        public string Brand
        {
            get { return _Brand; }
            set { _Brand = value; }
        }
    }
}
