/*
 * Describes SMS message templates and their routing. Each MessageEntity ties a template text to a
 * business, message type, business type, triggering step, recipient type and contact.
 * MessageListEntity wraps a list of them so they can be passed as one object. Codes and their
 * display names sit in separate fields that are never synchronized, and no property validates its
 * value.
 */
using System.Collections.Generic;
using BelleRia.Base;

namespace ServiceLib.Entity
{
    public class MessageEntity : NSEntityBase
    {
        private long _businessID;
        /// <summary>
        /// 外键=ServiceBusiness.ID
        /// </summary>
        public long BusinessID
        {
            get { return _businessID; }
            set { _businessID = value; }
        }
        /// <summary>
        /// 短信类型  1=ActivityMsg 2=BeOwnerMsg
        /// </summary>
        private int _messageType;
        /// <summary>
        /// The int code and MessageTypeName are set independently, and changing one does not update
        /// the other.
        /// </summary>
        public int MessageType
        {
            get { return _messageType; }
            set { _messageType = value; }
        }
        /// <summary>
        /// 短信类型名称  1=ActivityMsg 2=BeOwnerMsg
        /// </summary>
        private string _messageTypeName;
        public string MessageTypeName
        {
            get { return _messageTypeName; }
            set { _messageTypeName = value; }
        }
        /// <summary>
        /// 业务类型 0所有服务 1标准服务 2增值服务
        /// </summary>
        private int _businessType;
        /// <summary>
        /// 0 is both the default and the documented all-services value, so a new entity applies to
        /// every business type until it is set.
        /// </summary>
        public int BusinessType
        {
            get { return _businessType; }
            set { _businessType = value; }
        }
        /// <summary>
        /// 触发的业务流程ID 比如：业主派单步骤ID=派单
        /// </summary>
        private int _businessStepID;
        public int BusinessStepID
        {
            get { return _businessStepID; }
            set { _businessStepID = value; }
        }
        /// <summary>
        /// 对应发送人 1=客户 2=厂家商家 3=开发商 4=物业公司
        /// </summary>
        private int _businessUserType;
        /// <summary>
        /// Same pairing as MessageType: the caller must keep the numeric type and
        /// BusinessUserTypeName below in step.
        /// </summary>
        public int BusinessUserType
        {
            get { return _businessUserType; }
            set { _businessUserType = value; }
        }
        /// <summary>
        /// 对应发送人 1=客户 2=厂家商家 3=开发商 4=物业公司
        /// </summary>
        private string _businessUserTypeName;
        public string BusinessUserTypeName
        {
            get { return _businessUserTypeName; }
            set { _businessUserTypeName = value; }
        }
        /// <summary>
        /// 联系人
        /// </summary>
        private string _contactName;
        public string ContactName
        {
            get { return _contactName; }
            set { _contactName = value; }
        }
        /// <summary>
        /// 联系电话
        /// </summary>
        private string _phone;
        /// <summary>
        /// The phone is kept as a string, so leading zeros and separators survive; no format check
        /// is applied.
        /// </summary>
        public string Phone
        {
            get { return _phone; }
            set { _phone = value; }
        }
        /// <summary>
        /// 小区ID
        /// </summary>
        private long _precinctID;
        /// <summary>
        /// Numeric ID of the residential area, a long like BusinessID, and 0 when unset.
        /// </summary>
        public long PrecinctID
        {
            get { return _precinctID; }
            set { _precinctID = value; }
        }
        /// <summary>
        /// 支持意向地址，被拼接、对应表名调整的栏位
        /// </summary>
        private string _houseInfo;
        public string HouseInfo
        {
            get { return _houseInfo; }
            set { _houseInfo = value; }
        }
        /// <summary>
        /// 客户名称
        /// </summary>
        private string _customerRoomName;
        public string CustomerRoomName
        {
            get { return _customerRoomName; }
            set { _customerRoomName = value; }
        }
        /// <summary>
        /// 短信信息
        /// </summary>
        private string _templateContent;
        /// <summary>
        /// The template text is stored verbatim; no placeholder substitution happens in this class.
        /// </summary>
        public string TemplateContent
        {
            get { return _templateContent; }
            set { _templateContent = value; }
        }

    }

    public class MessageListEntity : NSEntityBase
    {
        /// <summary>
        /// Null until assigned, so an instance created without setting List has no list to
        /// enumerate.
        /// </summary>
        private List<MessageEntity> _list;
        public List<MessageEntity> List
        {
            get { return _list; }
            set { _list = value; }
        }
    }

}
