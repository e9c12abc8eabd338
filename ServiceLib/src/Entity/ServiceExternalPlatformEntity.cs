using System;
using Newtonsoft.Json;

namespace ServiceLib.Entity
{
    /// <summary>
    /// M3服务跟进与外部平台交互的实体
    /// </summary>
    public class SR_Service_PostToLS_Req
    {
        public string resultCode { get; set; }
        public string resultMsg { get; set; }
        /// <summary>
        /// data is typed as object so any payload shape can be serialized; whatever is assigned
        /// goes out as its runtime type.
        /// </summary>
        public Object data { get; set; }
    }

    /// <summary>
    /// M3服务跟进退回工单
    /// </summary>
    public class SR_Service_BackFrom_LS
    {
        public int ServiceID { get; set; }
        public string Reason { get; set; }
        public string ActionDate { get; set; }
    }
    /// <summary>
    /// M3报修退回工单
    /// </summary>
    public class SR_Service_BackFrom_GX
    {
        public int ServiceID { get; set; }
        public string Reason { get; set; }
        public string ActionDate { get; set; }
    }

    /// <summary>
    /// M3服务跟进-外部平台合同结束,工单关闭
    /// </summary>
    public class SR_Service_ServiceState_LS
    {
        /// <summary>
        /// M3服务ID
        /// </summary>
        public int ServiceID { get; set; }
        /// <summary>
        /// 服务状态:Confirmed ---》Canceled:已完成  ---》ClosedByAdmin:关闭
        /// </summary>
        public string ServiceState { get; set; }
        /// <summary>
        /// 关闭时间
        /// </summary>
        public string ActionDate { get; set; }

        /// <summary>
        /// 当成状态为Confirmed的时候需要传外部平台的工单状态
        /// </summary>
        public string ServiceCode { get; set; }

    }

    /// <summary>
    /// 服务-转回(外部平台传到M3)
    /// </summary>
    public class SR_Service_Back_Ls
    {
        /// <summary>
        /// workSheetId is a long while the other inbound messages carry ServiceID as an int, so an
        /// id above int.MaxValue fits here but not in those types.
        /// </summary>
        public long workSheetId { get; set; }
        public int workSubject { get; set; }
        public string remark { get; set; }
        public int appUDID { get; set; }
    }
    //追踪跟进-转交
    public class SR_SR_Service_Transfer_LS
    {
        /// <summary>
        /// M3服务ID
        /// </summary>
        public string outWorkId { get; set; }
        /// <summary>
        /// 关闭时间
        /// </summary>
        public string closeTime
        {
            get
            {
                // closeTime is computed on every read, so each serialization stamps the current
                // local time rather than the time the object was created; two reads can differ.
                return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            }
        }
        ///<summary>
        ///流转人ID
        ///</summary>
        public string flowPeople { get; set; }
        public string flowTime
        {
            get
            {
                // flowTime is also taken from the clock at read time, so it can differ from
                // closeTime by however long passes between the two reads during serialization.
                return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            }
        }
        ///<summary>
        ///操作记录
        ///</summary>
        public string operationRecord { get; set; }
        /// <summary>
        /// 操作类型
        /// </summary>
        public string operationType {
            get
            {
                // operationType, repairUnit, repairUnitType, isVisible and appUDID are getter-only
                // constants; callers cannot override them, and Newtonsoft.Json still writes them
                // out on serialization.
                return "工单状态跟进";
            }
        }

        /// <summary>
        /// 登记状态：
        ///  DealingFinish 1解决完成
        ///  CantDealWith 2无法解决
        ///  OnDealing 3处理中
        /// </summary>
        public string recordState { get; set; }

        public string repairUnit
        {
            get { return "物业"; }
        }
        public string repairUnitType
        {
            get
            {
                return "1";
            }
        }
        public int isVisible
        {
            get
            {
                return 1;
            }
        }
        /// <summary>
        /// 物业服务客户端
        /// </summary>
        public int appUDID {
            // 1004 is the fixed client identifier sent with every transfer message; the rating
            // message uses the same value, so change both together.
            get { return 1004; }
        }
    }
    //服务评价（外部平台传到M3）
    public class SR_Service_Asses_LS
    {
        /// <summary>
        /// 服务评价类型  type   1:报修评价  2：十类问题评价 3:架空层  4：自安居
        /// </summary>
        public int type { get; set; }
        /// <summary>
        /// 标识id
        /// </summary>
        public string taskId { get; set; }

        /// <summary>
        /// 评分
        /// </summary>
        public string assesScore { get; set; }

        /// <summary>
        /// 评价内容
        /// </summary>
        public string assesContent { get; set; }

        /// <summary>
        /// 评价时间
        /// </summary>
        public string assesTime { get; set; }
        /// <summary>
        /// 物业服务客户端
        /// </summary>
        public int appUDID {
            // Same fixed client identifier as in the transfer message; keep the two in step.
            get { return 1004; }
        }
    }

    /// <summary>
    /// 报修-撤回(外部平台传到M3)
    /// </summary>
    public class SR_Service_Back_Gx
    {
        /// <summary>
        /// 工单Id
        /// </summary>
        public string id { get; set; }
        /// <summary>
        /// 工单编号
        /// </summary>
        public string code { get; set; }
        /// <summary>
        /// 原因
        /// </summary>
        public string cause { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string remark { get; set; }
        /// <summary>
        ///时间戳-当前时间转换为毫秒时间戳
        /// </summary>
        public long timeStamp { get; set; }
    }

    /// <summary>
    /// 报修接口传输格式(M3发送到外部平台)
    /// </summary>
    public class SR_Service_PostToGX_Req
    {
        public int code { get; set; }
        public string message { get; set; }
        /// <summary>
        /// result is untyped like data in the other response; reading it back after deserialization
        /// yields a JSON token, not a typed object.
        /// </summary>
        public Object result { get; set; }
    }

}
