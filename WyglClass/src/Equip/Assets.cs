/*
 * Holds one item record as plain text fields: codes, names, organisation and person numbers,
 * warranty data, cost and dates. Each public property has one private backing field. Nothing here
 * parses, validates or converts a value, so every field keeps exactly the string it was given and
 * stays null until set. GXEquipAssetsList carries a list of these objects as its returned data,
 * alongside a status, code and error message.
 */
namespace WyglClass.Equip
{
    /// <summary>
    /// Each property is a plain get/set pair over its var_ field, so the object has no invariants
    /// of its own. Fields can be set in any order, left null, or set to empty strings, and anything
    /// reading them must allow for all three.
    /// </summary>
    public class Assets
    {
        /// <summary>
        /// The item code is stored as text, so leading zeros and any letters in a code are kept
        /// exactly as given.
        /// </summary>
        private string var_assetNum;///<summary>
        ///物品编码
        ///</summary>
        public string assetNum
        {
            set { var_assetNum = value; }
            get { return var_assetNum; }
        }

        private string var_assetName;///<summary>
        ///物品名称
        ///</summary>
        public string assetName
        {
            set { var_assetName = value; }
            get { return var_assetName; }
        }

        private string var_assetDesc;///<summary>
        ///物品描述
        ///</summary>
        public string assetDesc
        {
            set { var_assetDesc = value; }
            get { return var_assetDesc; }
        }

        private string var_assetProductCode;///<summary>
        ///产品代码
        ///</summary>
        public string assetProductCode
        {
            set { var_assetProductCode = value; }
            get { return var_assetProductCode; }
        }

        /// <summary>
        /// Category and status are carried as names rather than codes, so matching on them depends
        /// on the exact wording supplied.
        /// </summary>
        private string var_productCategoryName;///<summary>
        ///产品类别名称
        ///</summary>
        public string productCategoryName
        {
            set { var_productCategoryName = value; }
            get { return var_productCategoryName; }
        }

        private string var_assetStatusName;///<summary>
        ///物品状态名称
        ///</summary>
        public string assetStatusName
        {
            set { var_assetStatusName = value; }
            get { return var_assetStatusName; }
        }

        private string var_assetImportance;///<summary>
        ///物品重要性
        ///</summary>
        public string assetImportance
        {
            set { var_assetImportance = value; }
            get { return var_assetImportance; }
        }

        private string var_financialNum;///<summary>
        ///财产编号，打印出的财产卡片上显示
        ///</summary>
        public string financialNum
        {
            set { var_financialNum = value; }
            get { return var_financialNum; }
        }

        private string var_brand;///<summary>
        ///物品品牌
        ///</summary>
        public string brand
        {
            set { var_brand = value; }
            get { return var_brand; }
        }

        private string var_model;///<summary>
        ///规格型号
        ///</summary>
        public string model
        {
            set { var_model = value; }
            get { return var_model; }
        }

        private string var_serialNum;///<summary>
        ///序列号
        ///</summary>
        public string serialNum
        {
            set { var_serialNum = value; }
            get { return var_serialNum; }
        }

        private string var_trackingNum;///<summary>
        ///跟踪代码,例如资产编码
        ///</summary>
        public string trackingNum
        {
            set { var_trackingNum = value; }
            get { return var_trackingNum; }
        }

        /// <summary>
        /// The setter accepts any string. Nothing here restricts it to the two flag values the
        /// comment gives, so a null, empty or lower-case value passes through unchanged.
        /// </summary>
        private string var_maintainFlag;///<summary>
        ///禁止维修标志,Y为是,N为否
        ///</summary>
        public string maintainFlag
        {
            set { var_maintainFlag = value; }
            get { return var_maintainFlag; }
        }

        private string var_assetSourceDetail;///<summary>
        ///资产来源详细信息
        ///</summary>
        public string assetSourceDetail
        {
            set { var_assetSourceDetail = value; }
            get { return var_assetSourceDetail; }
        }

        /// <summary>
        /// This names the currency of originalCost, but the two are separate strings and nothing
        /// here links or checks them together.
        /// </summary>
        private string var_currencyName;///<summary>
        ///购价币种名称
        ///</summary>
        public string currencyName
        {
            set { var_currencyName = value; }
            get { return var_currencyName; }
        }

        /// <summary>
        /// Dates here and below are strings, not DateTime values, so they keep whatever format the
        /// source used. Comparing or sorting them as text gives date order only if every value uses
        /// the same zero-padded, year-first layout.
        /// </summary>
        private string var_receivedDate;///<summary>
        ///物品收到的日期
        ///</summary>
        public string receivedDate
        {
            set { var_receivedDate = value; }
            get { return var_receivedDate; }
        }

        private string var_startDate;///<summary>
        ///物品起始运用日期
        ///</summary>
        public string startDate
        {
            set { var_startDate = value; }
            get { return var_startDate; }
        }

        /// <summary>
        /// warrantyTypeCode and warrantyTypeRule are stored side by side with no link enforced
        /// between them, so changing one does not update the other.
        /// </summary>
        private string var_warrantyTypeCode;///<summary>
        ///质量类型CODE
        ///</summary>
        public string warrantyTypeCode
        {
            set { var_warrantyTypeCode = value; }
            get { return var_warrantyTypeCode; }
        }

        private string var_warrantyTypeRule;///<summary>
        ///质量类型规则LIKE标准结果
        ///</summary>
        public string warrantyTypeRule
        {
            set { var_warrantyTypeRule = value; }
            get { return var_warrantyTypeRule; }
        }

        /// <summary>
        /// Nothing checks that the warranty start comes before the warranty expiry, or that either
        /// string is a valid date.
        /// </summary>
        private string var_warrantyStartDate;///<summary>
        ///保修起始日期
        ///</summary>
        public string warrantyStartDate
        {
            set { var_warrantyStartDate = value; }
            get { return var_warrantyStartDate; }
        }

        private string var_warrantyExpireDate;///<summary>
        ///保修终止日期
        ///</summary>
        public string warrantyExpireDate
        {
            set { var_warrantyExpireDate = value; }
            get { return var_warrantyExpireDate; }
        }

        private string var_acceptanceNum;///<summary>
        ///验收编号
        ///</summary>
        public string acceptanceNum
        {
            set { var_acceptanceNum = value; }
            get { return var_acceptanceNum; }
        }

        private string var_sourceContractId;///<summary>
        ///来源合同编号
        ///</summary>
        public string sourceContractId
        {
            set { var_sourceContractId = value; }
            get { return var_sourceContractId; }
        }

        private string var_sourceProjectId;///<summary>
        ///来源项目编号
        ///</summary>
        public string sourceProjectId
        {
            set { var_sourceProjectId = value; }
            get { return var_sourceProjectId; }
        }

        /// <summary>
        /// The using and owning organisation and person fields are four independent strings.
        /// Nothing requires the user and the owner to match, or both to be set.
        /// </summary>
        private string var_usingOrgNum;///<summary>
        ///使用部门
        ///</summary>
        public string usingOrgNum
        {
            set { var_usingOrgNum = value; }
            get { return var_usingOrgNum; }
        }

        private string var_owningOrgNum;///<summary>
        ///拥有部门
        ///</summary>
        public string owningOrgNum
        {
            set { var_owningOrgNum = value; }
            get { return var_owningOrgNum; }
        }

        private string var_userPersonNum;///<summary>
        ///领用人编码
        ///</summary>
        public string userPersonNum
        {
            set { var_userPersonNum = value; }
            get { return var_userPersonNum; }
        }

        private string var_owningPersonNum;///<summary>
        ///责任人编码
        ///</summary>
        public string owningPersonNum
        {
            set { var_owningPersonNum = value; }
            get { return var_owningPersonNum; }
        }

        private string var_assetSourceTypeCode;///<summary>
        ///物品来源类型CODE
        ///</summary>
        public string assetSourceTypeCode
        {
            set { var_assetSourceTypeCode = value; }
            get { return var_assetSourceTypeCode; }
        }

        private string var_assetSpecialtyName;///<summary>
        ///专业名称
        ///</summary>
        public string assetSpecialtyName
        {
            set { var_assetSpecialtyName = value; }
            get { return var_assetSpecialtyName; }
        }

        /// <summary>
        /// The purchase price is kept as a string, so any arithmetic on it needs a parse first. An
        /// empty or null value has no numeric meaning here.
        /// </summary>
        private string var_originalCost;///<summary>
        ///购入原价
        ///</summary>
        public string originalCost
        {
            set { var_originalCost = value; }
            get { return var_originalCost; }
        }

        private string var_supplierOrgNum;///<summary>
        ///供应商编码
        ///</summary>
        public string supplierOrgNum
        {
            set { var_supplierOrgNum = value; }
            get { return var_supplierOrgNum; }
        }

        private string var_manufacturerNum;///<summary>
        ///制造商编码
        ///</summary>
        public string manufacturerNum
        {
            set { var_manufacturerNum = value; }
            get { return var_manufacturerNum; }
        }

        /// <summary>
        /// Unlike the code fields, the warranty notes are free text with no length or format limit
        /// in this class.
        /// </summary>
        private string var_warrantyNotes;///<summary>
        ///物品担保注释
        ///</summary>
        public string warrantyNotes
        {
            set { var_warrantyNotes = value; }
            get { return var_warrantyNotes; }
        }

        private string var_scrapDate;///<summary>
        ///报废日期
        ///</summary>
        public string scrapDate
        {
            set { var_scrapDate = value; }
            get { return var_scrapDate; }
        }

        private string var_assetLocationDesc;///<summary>
        ///物品当前储存地点
        ///</summary>
        public string assetLocationDesc
        {
            set { var_assetLocationDesc = value; }
            get { return var_assetLocationDesc; }
        }

        /// <summary>
        /// Owning and using company codes are separate fields, so a record can name one company as
        /// owner and another as user. Nothing here requires both to be set.
        /// </summary>
        private string var_owningCompanyNum;///<summary>
        ///固定资产所属公司编码
        ///</summary>
        public string owningCompanyNum
        {
            set { var_owningCompanyNum = value; }
            get { return var_owningCompanyNum; }
        }

        private string var_usingCompanyNum;///<summary>
        ///固定资产使用公司编码
        ///</summary>
        public string usingCompanyNum
        {
            set { var_usingCompanyNum = value; }
            get { return var_usingCompanyNum; }
        }

        private string var_creationDate;///<summary>
        ///物品的建立时间
        ///</summary>
        public string creationDate
        {
            set { var_creationDate = value; }
            get { return var_creationDate; }
        }

        private string var_lastUpdateDate;///<summary>
        ///返回值：时间戳（物品最后一次变更的日期，已记录后面维护的数据，也就是说，不用保存到报修的数据库中）
        ///</summary>
        public string lastUpdateDate
        {
            set { var_lastUpdateDate = value; }
            get { return var_lastUpdateDate; }
        }

    }
}
