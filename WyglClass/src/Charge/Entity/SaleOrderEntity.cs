/*
 * Defines plain data holders for a sales-order message. SaleOrderEntity pairs one shead header
 * with a list of arSalesOrders records, and each arSalesOrders carries its own list of
 * arSalesOrdersLinesList rows. Every property is a get/set pair over a private backing field with
 * no checks. Every constructor is empty, so all strings and lists start as null until assigned.
 * All scalar values, amounts and timestamps included, are typed as string, so parsing and
 * formatting happen wherever these objects are filled or read.
 */
using System.Collections.Generic;
using BelleRia;
using BelleRia.Ado;
using BelleRia.Base;

namespace WyglClass.Charge.Entity
{
    /// <summary>
    /// Nothing here links the header to the order list beyond holding both in one object.
    /// </summary>
    public class SaleOrderEntity
    {
        /// <summary>
        /// Backing field for the header; the public property below has the same name as its type,
        /// which C# accepts.
        /// </summary>
        private shead item;

        /// <summary>
        /// 头节点
        /// </summary>
        public shead shead
        {
            get { return item; }
            set { item = value; }
        }
        /// <summary>
        /// The order list stays null unless a list is assigned, so code that iterates arSalesOrders
        /// must check for null or create the list first.
        /// </summary>
        private List<arSalesOrders> arSalesOrders1;

        /// <summary>
        /// 明细
        /// </summary>
        public List<arSalesOrders> arSalesOrders
        {
            get { return arSalesOrders1; }
            set { arSalesOrders1 = value; }
        }
        /// <summary>
        /// The empty constructor lets callers create the object and then set properties one by one.
        /// </summary>
        public SaleOrderEntity()
        {
        }
    }
    /// <summary>
    /// Header block that holds the request identifiers together with the result fields retType,
    /// retCode and ret; every member is a string except ret.
    /// </summary>
    public class shead
    {
        private string requestId1;

        /// <summary>
        /// 请求号
        /// </summary>
        public string requestId
        {
            get { return requestId1; }
            set { requestId1 = value; }
        }
        /// <summary>
        /// targetId, serviceId and the other identifiers are stored exactly as given; no format or
        /// length is enforced.
        /// </summary>
        private string targetId1;

        /// <summary>
        /// 目标系统
        /// </summary>
        public string targetId
        {
            get { return targetId1; }
            set { targetId1 = value; }
        }
        private string serviceId1;

        /// <summary>
        /// 服务编码
        /// </summary>
        public string serviceId
        {
            get { return serviceId1; }
            set { serviceId1 = value; }
        }
        /// <summary>
        /// timestamp is kept as text, so its format is whatever the producer writes; nothing here
        /// parses it.
        /// </summary>
        private string timestamp1;

        /// <summary>
        /// 时间戳
        /// </summary>
        public string timestamp
        {
            get { return timestamp1; }
            set { timestamp1 = value; }
        }
        private string seqNo1;

        /// <summary>
        /// 序列号
        /// </summary>
        public string seqNo
        {
            get { return seqNo1; }
            set { seqNo1 = value; }
        }
        private string transNo1;

        /// <summary>
        /// 业务编号
        /// </summary>
        public string transNo
        {
            get { return transNo1; }
            set { transNo1 = value; }
        }
        private string retType1;

        /// <summary>
        /// 返回内容类型
        /// </summary>
        public string retType
        {
            get { return retType1; }
            set { retType1 = value; }
        }
        /// <summary>
        /// retCode is a string, so any success check compares text and depends on exact case and
        /// spelling.
        /// </summary>
        private string retCode1;

        /// <summary>
        /// 返回码
        /// </summary>
        public string retCode
        {
            get { return retCode1; }
            set { retCode1 = value; }
        }
        /// <summary>
        /// ret starts as null rather than an empty list, so readers must check for null before
        /// iterating.
        /// </summary>
        private List<ret> ret1;

        /// <summary>
        /// 返回信息
        /// </summary>
        public List<ret> ret
        {
            get { return ret1; }
            set { ret1 = value; }
        }
        public shead()
        {
        }
    }

    /// <summary>
    /// One order record; despite the plural name, each instance is a single element of
    /// SaleOrderEntity.arSalesOrders.
    /// </summary>
    public class arSalesOrders
    {
        /// <summary>
        /// status and salesOrderStatus are separate strings, and nothing here keeps them consistent
        /// with each other.
        /// </summary>
        private string status1;

        /// <summary>
        /// 状态
        /// </summary>
        public string status
        {
            get { return status1; }
            set { status1 = value; }
        }
        private string salesOrderStatus1;

        /// <summary>
        /// 订单状态
        /// </summary>
        public string salesOrderStatus
        {
            get { return salesOrderStatus1; }
            set { salesOrderStatus1 = value; }
        }
        /// <summary>
        /// The operator number and name are independent fields, with no check that they refer to
        /// the same person.
        /// </summary>
        private string orderOperatorNum1;

        /// <summary>
        /// 订单操作人工号
        /// </summary>
        public string orderOperatorNum
        {
            get { return orderOperatorNum1; }
            set { orderOperatorNum1 = value; }
        }
        private string orderOperatorName1;

        /// <summary>
        /// 订单操作人姓名
        /// </summary>
        public string orderOperatorName
        {
            get { return orderOperatorName1; }
            set { orderOperatorName1 = value; }
        }
        /// <summary>
        /// Both order timestamps are plain strings, so comparing or sorting them as times needs a
        /// parse by the caller.
        /// </summary>
        private string orderRecordTimestamp1;

        /// <summary>
        /// 订单记录时间
        /// </summary>
        public string orderRecordTimestamp
        {
            get { return orderRecordTimestamp1; }
            set { orderRecordTimestamp1 = value; }
        }
        private string orderExchangeTimestamp1;

        /// <summary>
        /// 订单换取时间
        /// </summary>
        public string orderExchangeTimestamp
        {
            get { return orderExchangeTimestamp1; }
            set { orderExchangeTimestamp1 = value; }
        }
        private string generationMethod1;

        /// <summary>
        /// 订单生成方式
        /// </summary>
        public string generationMethod
        {
            get { return generationMethod1; }
            set { generationMethod1 = value; }
        }
        /// <summary>
        /// currencyCode and currencyName are set separately, and nothing here checks that they
        /// match.
        /// </summary>
        private string currencyCode1;

        /// <summary>
        /// 币种代码
        /// </summary>
        public string currencyCode
        {
            get { return currencyCode1; }
            set { currencyCode1 = value; }
        }
        private string currencyName1;

        /// <summary>
        /// 币种名称
        /// </summary>
        public string currencyName
        {
            get { return currencyName1; }
            set { currencyName1 = value; }
        }
        private string signCompany1;

        /// <summary>
        /// 签约公司
        /// </summary>
        public string signCompany
        {
            get { return signCompany1; }
            set { signCompany1 = value; }
        }
        private string sourceSystem1;

        /// <summary>
        /// 来源系统
        /// </summary>
        public string sourceSystem
        {
            get { return sourceSystem1; }
            set { sourceSystem1 = value; }
        }
        /// <summary>
        /// sourceSystemNum is held next to sourceSystem as text, with no check that it is present
        /// when sourceSystem is set.
        /// </summary>
        private string sourceSystemNum1;

        /// <summary>
        /// 来源系统单号
        /// </summary>
        public string sourceSystemNum
        {
            get { return sourceSystemNum1; }
            set { sourceSystemNum1 = value; }
        }
        private string documentType1;

        /// <summary>
        /// 单据类型
        /// </summary>
        public string documentType
        {
            get { return documentType1; }
            set { documentType1 = value; }
        }
        /// <summary>
        /// settleAmount is a string, so converting it to a number is left to the caller and can
        /// fail on non-numeric text.
        /// </summary>
        private string settleAmount1;

        /// <summary>
        /// 结算金额
        /// </summary>
        public string settleAmount
        {
            get { return settleAmount1; }
            set { settleAmount1 = value; }
        }
        /// <summary>
        /// Merchant and store values come as number/name and name/id pairs that are not validated
        /// against each other.
        /// </summary>
        private string merchantNumber1;

        /// <summary>
        /// 商户号
        /// </summary>
        public string merchantNumber
        {
            get { return merchantNumber1; }
            set { merchantNumber1 = value; }
        }
        private string merchantName1;

        /// <summary>
        /// 商户名称
        /// </summary>
        public string merchantName
        {
            get { return merchantName1; }
            set { merchantName1 = value; }
        }
        private string storeName1;

        /// <summary>
        /// 门店名称
        /// </summary>
        public string storeName
        {
            get { return storeName1; }
            set { storeName1 = value; }
        }
        private string storeId1;

        /// <summary>
        /// 门店ID
        /// </summary>
        public string storeId
        {
            get { return storeId1; }
            set { storeId1 = value; }
        }
        private string operationUnit1;

        /// <summary>
        /// 操作单元
        /// </summary>
        public string operationUnit
        {
            get { return operationUnit1; }
            set { operationUnit1 = value; }
        }
        private string comments1;

        /// <summary>
        /// 备注
        /// </summary>
        public string comments
        {
            get { return comments1; }
            set { comments1 = value; }
        }
        private string distributionChannel1;

        /// <summary>
        /// 分销渠道
        /// </summary>
        public string distributionChannel
        {
            get { return distributionChannel1; }
            set { distributionChannel1 = value; }
        }
        private string salesOrganization1;

        /// <summary>
        /// 销售机构
        /// </summary>
        public string salesOrganization
        {
            get { return salesOrganization1; }
            set { salesOrganization1 = value; }
        }
        private string productGroup1;

        /// <summary>
        /// 产品组
        /// </summary>
        public string productGroup
        {
            get { return productGroup1; }
            set { productGroup1 = value; }
        }
        private string contractName1;

        /// <summary>
        /// 合同名称
        /// </summary>
        public string contractName
        {
            get { return contractName1; }
            set { contractName1 = value; }
        }
        /// <summary>
        /// The line list starts as null, like every list in these classes, and must be assigned
        /// before lines are added.
        /// </summary>
        private List<arSalesOrdersLinesList> arSalesOrdersLinesList1;

        /// <summary>
        /// 订单行表
        /// </summary>
        public List<arSalesOrdersLinesList> arSalesOrdersLinesList
        {
            get { return arSalesOrdersLinesList1; }
            set { arSalesOrdersLinesList1 = value; }
        }
        /// <summary>
        /// The empty constructor leaves every field at its default of null.
        /// </summary>
        public arSalesOrders()
        {
        }
    }
}
