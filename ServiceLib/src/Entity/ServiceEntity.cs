using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using BelleRia;
using ServiceLib.Entity;
using System.IO;
using System.Web.Script.Serialization;
using ServiceLib;
using BelleRia.Base;
namespace ServiceLib.Entity
{
    //  服务类

    public class ServiceEntity:NSEntityBase
    {
        /// <summary>
        /// Backing field for CustomerRoomID. Its default of 0 means "no room set", and the getter
        /// below treats it that way.
        /// </summary>
        private long _customerRoomID;
        /// <summary>
        /// 业务ID
        /// </summary>
        public long BusinessID { get; set; }
        /// <summary>
        /// 进展状态ID
        /// </summary>
        public int ProgressID { get; set; }
        /// <summary>
        /// 当前步骤
        /// </summary>
        public int CurrentStep { get; set; }
        /// <summary>
        /// 流程日志ID
        /// </summary>
        public long LogID { get; set; }
        /// <summary>
        /// 服务号
        /// </summary>
        public string ServicesID { get; set; }
        /// <summary>
        /// 服务点
        /// </summary>
        public long PrecinctID { get; set; }
        /// <summary>
        /// 服务点名称
        /// </summary>
        public string ProjectName { get; set; }
        /// <summary>
        /// 客户类型编码
        /// </summary>
        public string CustomerTypeID { get; set; }
        /// <summary>
        /// 业主单位ID
        /// </summary>
        public long CustomerID { get; set; }
        /// <summary>
        /// 业主单位名称
        /// </summary>
        public string CustomerName { get; set; }
        /// <summary>
        /// 服务类别（1业务办理 ，2故障处理，3报修，4物业范围外服务）
        /// </summary>
        public int ServiceKind { get; set; }
        /// <summary>
        /// 业主单位联系人ID
        /// </summary>
        public long CustomerUserID { get; set; }
        /// <summary>
        /// 单位部门ID
        /// </summary>
        public long CustomerDepartmentID { get; set; }
        /// <summary>
        /// 单位部门名称
        /// </summary>
        public string CustomerDepartmentName { get; set; }
        /// <summary>
        /// 会所类型  
        /// </summary>
        public int HouseType { get; set; }
        /// <summary>
        /// 服务点房屋
        /// </summary>
        public long CustomerRoomID
        {
            // The getter can write to the field. Reading CustomerRoomID can therefore change what
            // later reads return, even though no setter was called.
            get {
                // Zero is the only value that triggers the fallback. Any non-zero value, including
                // a negative one, is returned as stored.
                if (_customerRoomID == 0)
                {
                    // When no room is set, the property falls back to PrecinctID and copies it
                    // into the field. The copy makes the fallback stick after the first read. For
                    // example, with the room unset and PrecinctID = 12, the first read returns 12
                    // and stores it. If PrecinctID is later changed to 40, reads still return 12.
                    // If PrecinctID is still 0 at the first read, the field stays 0. The fallback
                    // then runs again on the next read and picks up whatever PrecinctID is by
                    // then. So the order matters: set PrecinctID before anything reads
                    // CustomerRoomID. Anything that reads every getter, such as a JSON serializer,
                    // counts as a read.
                    _customerRoomID=PrecinctID;

                }
                // Returns either the explicitly set room, the latched PrecinctID, or 0 when both
                // are unset.
                return _customerRoomID;
            }
            // An explicit value always replaces whatever the getter latched earlier. Setting 0
            // clears it, so the next read falls back to PrecinctID again.
            set
            {
                // No validation is applied. The value is stored as given and only interpreted by
                // the getter's zero check.
                _customerRoomID = value;
            }
        }
        /// <summary>
        /// 进展状态
        /// </summary>
        public string ProgressStatus { get; set; }
        /// <summary>
        /// 服务管理登记单状态
        /// </summary>
        public string ServiceState { get; set; }
        /// <summary>
        /// 服务管理登记单状态名称
        /// </summary>
        public string ServiceStateName { get; set; }
        /// <summary>
        /// 服务点房屋名称(完整)
        /// </summary>
        public string CustomerRoomName { get; set; }
        /// <summary>
        /// 客户联系人姓名
        /// </summary>
        public string ContactName { get; set; }
        /// <summary>
        /// 客户联系人电话
        /// </summary>
        public string ContactPhone { get; set; }
        /// <summary>
        /// 客户联系人地址
        /// </summary>
        public string ContactAddress { get; set; }
        /// <summary>
        /// 服务类型
        /// </summary>
        public string ServiceTypeName { get; set; }
        /// <summary>
        /// 服务类别
        /// </summary>
        public int ServiceTypeID { get; set; }
        /// <summary>
        /// 服务级别
        /// </summary>
        public int ServiceLevel { get; set; }
        /// <summary>
        /// 故障现象
        /// </summary>
        public string Sources { get; set; }
        /// <summary>
        /// 服务主题
        /// </summary>
        public string Title { get; set; }
        /// <summary>
        /// 服务内容
        /// </summary>
        public string Content { get; set; }
        /// <summary>
        /// 客户预约上门时间
        /// </summary>
        public DateTime AppointDate { get; set; }
        /// <summary>
        /// 预约开始时间
        /// </summary>
        public DateTime AppointBeginTime { get; set; }
        /// <summary>
        /// 预约结束时间
        /// </summary>
        public DateTime AppointEndTime { get; set; }
        /// <summary>
        /// 客户要求上门时间
        /// </summary>
        public DateTime ExpectedDate { get; set; }
        /// <summary>
        /// 服务受理时间
        /// </summary>
        public DateTime ReceptionDate { get; set; }
        /// <summary>
        /// 服务受理人ID
        /// </summary>
        public int ReceptionUserID { get; set; }
        /// <summary>
        /// 服务受理人
        /// </summary>
        public string ReceptionUserName { get; set; }
        /// <summary>
        /// 服务登记日期
        /// </summary>
        public DateTime CreateDate { get; set; }
        /// <summary>
        /// 领导指示
        /// </summary>
        public string LeaderRemark { get; set; }
        /// <summary>
        /// 服务单样式
        /// </summary>
        public string StyleID { get; set; }
        /// <summary>
        /// 服务流程代码
        /// </summary>
        public int FlowID { get; set; }
        /// <summary>
        /// 现场图片
        /// </summary>
        public string SpotPictureName { get; set; }
        /// <summary>
        /// 服务点合同附件ID
        /// </summary>
        public long PhotoAnnexID { get; set; }
        /// <summary>
        /// 维修前图片
        /// </summary>
        public long ReportPhoto { get; set; }
        /// <summary>
        /// 维修后图片
        /// </summary>
        public long DealPhoto { get; set; }
        /// <summary>
        /// 客委确认单
        /// </summary>
        public long ConfirmationForm { get; set; }
        /// <summary>
        /// 广场ID
        /// </summary>
        public int Site { get; set; }
        /// <summary>
        /// 当前办理人
        /// </summary>
        public int StepID { get; set; }
        /// <summary>
        /// 物业管家建议
        /// </summary>
        public string Advice { get; set; }
        /// <summary>
        /// 服务点物业经理
        /// </summary>
        public int CustomerManager { get; set; }
        /// <summary>
        /// 附件ID
        /// </summary>
        public long FileID { get; set; }
        /// <summary>
        /// 客户签字返回
        /// </summary>
        public string AfterContent { get; set; }
        /// <summary>
        /// 客户的签字
        /// </summary>
        public List<FileInfoE> FileInfo { get; set; }
        /// <summary>
        /// 客户驻场备注
        /// </summary>
        public string CustomerRemark { get; set; }
        /// <summary>
        /// 客户服务备注
        /// </summary>
        public string CustomerInfoRemark { get; set; }
        /// <summary>
        /// 收费信息
        /// </summary>
        public int IsChargePay { get; set; }
        /// <summary>
        /// 派工人时间
        /// </summary>
        public DateTime DistributeDate { get; set; }
        /// <summary>
        /// 基准完成时间
        /// </summary>
        public DateTime BaseFinishTime { get; set; }
        /// <summary>
        /// 是否客户报修0当前服务业站1客户报修
        /// </summary>
        public int OriginID { get; set; }
        /// <summary>
        /// 最后一次派单ID
        /// </summary>
        public long LastDispatchingID { get; set; }
        /// <summary>
        /// 派工人ID
        /// </summary>
        public string OrderUserID { get; set; }
        /// <summary>
        /// 派工人登录名
        /// </summary>
        public string OrderUserName { get; set; }
        /// <summary>
        /// 派工部门ID
        /// </summary>
        public long OrderDepartment { get; set; }
        /// <summary>
        /// 派工部门
        /// </summary>
        public string OrderDepartmentName { get; set; }
        /// <summary>
        /// 派工人职位ID
        /// </summary>
        public long OrderPostID { get; set; }
        /// <summary>
        /// 派工人职位
        /// </summary>
        public string OrderPostName { get; set; }
        /// <summary>
        /// 维修人员的ID
        /// </summary>
        public long DispatchingUserID { get; set; }
        /// <summary>
        /// 维修人员姓名
        /// </summary>
        public string DispatchingUserName { get; set; }
        /// <summary>
        /// 派单备注
        /// </summary>
        public string DispatchingRemark { get; set; }
        /// <summary>
        /// 工单交接时间
        /// </summary>
        public DateTime DispatchingTime { get; set; }
        /// <summary>
        /// 到达现场时间
        /// </summary>
        public DateTime ArriveDate { get; set; }
        /// <summary>
        /// 完成服务的时间
        /// </summary>
        public DateTime AccomplishTime { get; set; }
        /// <summary>
        /// 现场情况
        /// </summary>
        public string SpotCircs { get; set; }
        /// <summary>
        /// 工时
        /// </summary>
        public decimal WorkHour { get; set; }
        /// <summary>
        /// 最后反馈人
        /// </summary>
        public string BackOrderUserID { get; set; }
        /// <summary>
        /// 最后反馈姓名
        /// </summary>
        public string BackOrderUserName { get; set; }
        /// <summary>
        /// 最后反馈电话
        /// </summary>
        public string BackOrderUserPhone { get; set; }
        /// <summary>
        /// 最后一次反馈ID
        /// </summary>
        public long LastFeedBackID { get; set; }
        /// <summary>
        /// 是否归档
        /// </summary>
        public int IsArchive { get; set; }
        /// <summary>
        /// 归档时间
        /// </summary>
        public DateTime ArchiveTime { get; set; }
        /// <summary>
        /// 归档备注
        /// </summary>
        public string ArchiveRemark { get; set; }
        /// <summary>
        /// 是否作废
        /// </summary>
        public int IsCancel { get; set; }
        /// <summary>
        /// 是否催办
        /// </summary>
        public int IsFollowDelay { get; set; }
        /// <summary>
        /// 客户报修单
        /// </summary>
        public List<OrderEntity> Order { get; set; }
        /// <summary>
        /// 接口ID
        /// </summary>
        public string InterfaceID { get; set; }
        /// <summary>
        /// 派工方式（0手动派单，1固定派单）
        /// </summary>
        public int FixStepUserWay { get; set; }
        /// <summary> 
        /// 维修人员
        /// </summary>
        public string BindUsers { get; set; }

        /// <summary>
        /// 最后处理内容ID
        /// </summary>
        public long ActionId { get; set; }
        /// <summary>
        /// 流程实例ID
        /// </summary>
        public long StepFlag { get; set; }
        /// <summary>
        /// 是否已抢单
        /// </summary>
        public int IsChoice { get; set; }
        /// <summary>
        /// 操作方式（0预约后上门，1直接回复）
        /// </summary>
        public int IsDirectReply { get; set; }
        /// <summary>
        /// 夜间服务
        /// </summary>
        public int IsNightService { get; set; }
        /// <summary>
        /// 问题原因
        /// </summary>
        public string ProblemReason { get; set; }

        /// <summary>
        /// 处理过程
        /// </summary>
        public string Solution { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string Message { get; set; }
        /// <summary>
        /// 处理人ID
        /// </summary>
        public string FeedBackUserID { get; set; }
        /// <summary>
        /// 处理人
        /// </summary>
        public string FeedBackUserName { get; set; }

        /// <summary>
        /// 最后一次继续派单ID
        /// </summary>
        public long LastID { get; set; }
        /// <summary>
        /// 升级次数
        /// </summary>
        public int UpgradeTimes { get; set; }
        /// <summary>
        /// 受理时间
        /// </summary>
        public int ReceptionUseTime { get; set; }
        /// <summary>
        /// 处理时间
        /// </summary>
        public int ProcessUseTime { get; set; }
        /// <summary>
        /// 反馈次数
        /// </summary>
        public int FeedBackCount { get; set; }
        /// <summary>
        /// 反馈明细
        /// </summary>
        public long RecordID { get; set; }
        /// <summary>
        /// 是否已读（1已读，0未读）
        /// </summary>
        public int IsRead { get; set; }
        /// <summary>
        /// 是否违规（1是，0否）
        /// </summary>
        public int IsPi { get; set; }
        /// <summary>
        /// 是否驳回（1是，0否）
        /// </summary>
        public int IsBao { get; set; }
        /// <summary>
        /// 完工日期
        /// </summary>
        public DateTime FinishDate { get; set; }
        /// <summary> 
        /// 子进展状态ID
        /// </summary>
        public int SubProgressID { get; set; }
        /// <summary>
        /// 维修人ID
        /// </summary>
        public long FeedBackArrangeUserID { get; set; }
        /// <summary>
        /// 维修人员姓名
        /// </summary>
        public string FeedBackArrangeUserName { get; set; }
        /// <summary>
        /// 维修日期
        /// </summary>
        public DateTime FeedBackArrangeDateTime { get; set; }
        /// <summary>
        /// 合并单id
        /// </summary>
        public long MergeID { get; set; }

        /// <summary>
        /// 关联单Id
        /// </summary>
        public long RelateID { get; set; }
        /// <summary>
        /// 关联单的服务号
        /// </summary>
        public string RelateServiceID { get; set; }
        /// <summary>
        /// 受托人ID
        /// </summary>
        public long SubUserID { get; set; }
        /// <summary>
        /// 受托人姓名
        /// </summary>
        public string SubUserName { get; set; }
        /// <summary>
        /// 反馈人手机
        /// </summary>
        public string MobilePhone { get; set; }
        /// <summary>
        /// 设备主键Id
        /// </summary>
        public string EquipID { get; set; }
        /// <summary>
        /// 请修设备ID
        /// </summary>
        public long WyglEquipID { get; set; }
        /// <summary>
        /// 设备编号
        /// </summary>
        public string EquipNo { get; set; }
        /// <summary>
        /// 设备名称
        /// </summary>
        public string EquipName { get; set; }
        /// <summary>
        /// 安装位置
        /// </summary>
        public string Location { get; set; }
        /// <summary>
        /// 设备维保单位
        /// </summary>
        public string DoupCompanyName { get; set; }
        /// <summary>
        /// 质保日期
        /// </summary>
        public DateTime QualityDate { get; set; }
        /// <summary>
        /// 小区名称
        /// </summary>
        public string PrecinctName { get; set; }
        /// <summary>
        /// 耗材费
        /// </summary>
        public decimal MaterialsAmount { get; set; }
        /// <summary>
        /// 最后反馈手机号码
        /// </summary>
        public string ReceptionUserPhone { get; set; }

        /// <summary>
        /// 检查时间
        /// </summary>
        public DateTime CheckDate { get; set; }
        /// <summary>
        /// 检查人ID
        /// </summary>
        public long CheckUserID { get; set; }
        /// <summary>
        /// 检查人姓名
        /// </summary>
        public string CheckUserName { get; set; }
        /// <summary>
        /// 检查部门ID
        /// </summary>
        public long CheckDepartment { get; set; }
        /// <summary>
        /// 检查部门
        /// </summary>
        public string CheckDepartmentName { get; set; }
        /// <summary>
        /// 检查备注
        /// </summary>
        public string CheckRemark { get; set; }
        /// <summary>
        /// 回访时间
        /// </summary>
        public DateTime ReviewDate { get; set; }
        /// <summary>
        /// 回访人ID
        /// </summary>
        public long ReviewUserID { get; set; }
        /// <summary>
        /// 回访人
        /// </summary>
        public string ReviewUserName { get; set; }
        /// <summary>
        /// 回访部门ID
        /// </summary>
        public long ReviewDepartment { get; set; }
        /// <summary>
        /// 回访部门
        /// </summary>
        public string ReviewDepartmentName { get; set; }
        /// <summary>
        /// 回访意见
        /// </summary>
        public string ReviewRemark { get; set; }

        /// <summary>
        /// 验收人ID
        /// </summary>
        public long AcceptanceUserID { get; set; }
        /// <summary>
        /// 验收人员
        /// </summary>
        public string AcceptanceUserName { get; set; }
        /// <summary>
        /// 验收时间
        /// </summary>
        public DateTime AcceptanceDate { get; set; }
        /// <summary>
        /// 是否验收合格
        /// </summary>
        public int AcceptanceResult { get; set; }
        /// <summary>
        /// 验收备注
        /// </summary>
        public string AcceptanceRemark { get; set; }
        /// <summary>
        /// 验收照片
        /// </summary>
        public long AcceptancePhoto { get; set; }
        /// <summary>
        /// 是否需要验收
        /// </summary>
        public int IsAcceptance { get; set; }
        /// <summary>
        /// 升级类别
        /// </summary>
        public int UpgradeType { get; set; }
        /// <summary>
        /// 升级转换类别
        /// </summary>
        public int UpgradeServiceTypeID { get; set; }
        /// <summary>
        /// 微信公众号NWCode
        /// </summary>
        public string NWCode { get; set; }
        /// <summary>
        /// 收费员工姓名
        /// </summary>
        public string RepairUserName { get; set; }
        /// <summary>
        /// 延期天数
        /// </summary>
        public int DelayDays { get; set; }
        /// <summary>
        /// 延期原因
        /// </summary>
        public string DelayReason { get; set; }
        /// <summary>
        /// 预计回访日期
        /// </summary>
        public DateTime BackDate { get; set; }

        /// <summary>
        /// 联系单位
        /// </summary>
        public string ContactUnitName { get; set; }
        /// <summary>
        /// 联系日期
        /// </summary>
        public DateTime ContactDateTime { get; set; }
        /// <summary>
        /// 联系反馈
        /// </summary>
        public string ContactFeedBackDetail { get; set; }
        /// <summary>
        /// 是否第三方联系
        /// </summary>
        public int ThirdUnit { get; set; }
        /// <summary>
        /// 联系反馈图片
        /// </summary>
        public long ThirdUnitPhoto { get; set; }
        /// <summary>
        /// 第三方联系单位
        /// </summary>
        public string ThirdContactUnitName { get; set; }
        /// <summary>
        /// 第三方联系反馈
        /// </summary>
        public string ThirdContactFeedBackDetail { get; set; }
        /// <summary>
        /// 是否第三方现场查看
        /// </summary>
        public int SiteSurvey { get; set; }
        /// <summary>
        /// 现场查看日期
        /// </summary>
        public DateTime SiteDateTime { get; set; }
        /// <summary>
        /// 第三方现场查看反馈
        /// </summary>
        public string SiteFeedBackDetail { get; set; }
        /// <summary>
        /// 现场预约时间
        /// </summary>
        public DateTime SiteReservationDateTime { get; set; }
        /// <summary>
        /// 重复报修次数
        /// </summary>
        public int RepeatCount { get; set; }
        /// <summary>
        /// 合同结算Id
        /// </summary>
        public long LastFollowID { get; set; }

        /// <summary>
        /// 是否修缮原因
        /// </summary>
        public int IsBuildReason { get; set; }

        /// <summary>
        /// 派工人电话
        /// </summary>
        public string OrderUserPhone { get; set; }

        /// <summary>
        /// 策划类型(多个用|分隔)
        /// </summary>
        public string MultiServiceTypeID { get; set; }
        /// <summary>
        /// 策划类型名称
        /// </summary>
        public string MultiServiceTypeName { get; set; }
        /// <summary>
        /// 客户性质
        /// </summary>
        public string CustomerClass { get; set; }
        /// <summary>
        /// 参数类型
        /// </summary>
        public int ParamValue { get; set; }
        /// <summary>
        /// 客户电话
        /// </summary>
        public string CustomerPhone { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }
        /// <summary>
        /// 是否保修
        /// </summary>
        public int IsWarranty { get; set; }
        /// <summary>
        /// 是否有责（标题）
        /// </summary>
        public int IsTitle { get; set; }
        /// <summary>
        /// 管理方式（0自送，1外送）
        /// </summary>
        public int ManagementType { get; set; }
        /// <summary>
        /// 供方ID
        /// </summary>
        public string PurveyID { get; set; }
        /// <summary>
        /// 供方名称
        /// </summary>
        public string PurveyCompanyName { get; set; }
        /// <summary>
        /// 材料信息
        /// </summary>
        public string MaterialInfo { get; set; }
        /// <summary>
        /// 材料
        /// </summary>
        public string Material { get; set; }
        /// <summary>
        /// 性质
        /// </summary>
        public string Nature { get; set; }
        /// <summary>
        /// 维修价格
        /// </summary>
        public decimal RepairPrice { get; set; }
        /// <summary>
        /// 服务等级名称
        /// </summary>
        public string LevelName { get; set; }
        /// <summary>
        /// 服务来源名称
        /// </summary>
        public string SourcesName { get; set; }
        /// <summary>
        /// 服务来源类别
        /// </summary>
        public string StyleSoures { get; set; }
        /// <summary>
        /// 外部系统工单号
        /// </summary>
        public string FServicecode { get; set; }
        /// <summary>
        /// 公区设备ID
        /// </summary>
        public long PublicRoomEquipID { get; set; }
        /// <summary>
        /// 公区故障ID
        /// </summary>
        public long PublicRoomFaultID { get; set; }
        /// <summary>
        /// 维保设备ID
        /// </summary>
        public long MaintainEquipID { get; set; }
        /// <summary>
        /// 维保建筑ID
        /// </summary>
        public long MaintainBuildID { get; set; }
        /// <summary>
        /// 项目编码
        /// </summary>
        public string ProjectCode { get; set; }
        /// <summary>
        /// 项目名称
        /// </summary>
        public string myProjectName { get; set; }
        /// <summary>
        /// 结案申请标题
        /// </summary>
        public string SubmitTitle { get; set; }
        /// <summary>
        /// 结案申请原因
        /// </summary>
        public string SubmitReason { get; set; }
        /// <summary>
        /// 结案任务内容
        /// </summary>
        public string TaskContent { get; set; }
        /// <summary>
        /// 结案申请明细
        /// </summary>
        public string SubmitDetail { get; set; }
        /// <summary>
        /// 结案申请日期
        /// </summary>
        public DateTime SubmitDate { get; set; }
        /// <summary>
        /// 结案申请人
        /// </summary>
        public string SubmitUser { get; set; }

        /// <summary>
        /// 附件信息
        /// </summary>
        public class FileInfoE
        {
            /// <summary>
            /// 文件名
            /// </summary>
            public string FileName { get; set; }
            /// <summary>
            /// 文件地址
            /// </summary>
            public string URL { get; set; }
        }

    }

}
