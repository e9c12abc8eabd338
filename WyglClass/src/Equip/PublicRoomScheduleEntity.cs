using System;

namespace WyglClass.Equip
{
    /// <summary>
    /// 公摊房计划实体（Wygl_Equip_PublicRoomSchedule）
    /// </summary>
    public class PublicRoomScheduleEntity
    {
        /// <summary>内码</summary>
        public long ID { get; set; }
        /// <summary>计划名称</summary>
        public string ScheduleName { get; set; }
        /// <summary>计划年度</summary>
        public int ScheduleYear { get; set; }
        /// <summary>制定日期</summary>
        public DateTime ScheduleDate { get; set; }
        /// <summary>制定人</summary>
        public long ScheduleUserID { get; set; }
        /// <summary>制定人姓名</summary>
        public string ScheduleUserName { get; set; }
        /// <summary>房产内码</summary>
        public long HouseID { get; set; }
        /// <summary>房产名称</summary>
        public string HouseName { get; set; }
        /// <summary>周期开始</summary>
        public DateTime CycleBegin { get; set; }
        /// <summary>周期结束</summary>
        public DateTime CycleEnd { get; set; }
        /// <summary>周期类型</summary>
        public int CycleTypeID { get; set; }
        /// <summary>计划状态</summary>
        public int PlanStatus { get; set; }
        /// <summary>部门内码</summary>
        public long DepartmentID { get; set; }
        /// <summary>部门名称</summary>
        public string DepartmentName { get; set; }
        /// <summary>执行人（多个时逗号分隔）</summary>
        public string OpUserID { get; set; }
        /// <summary>公摊房内码（多个时逗号分隔）</summary>
        public string RoomIDs { get; set; }
        /// <summary>备注</summary>
        public string Remark { get; set; }
        /// <summary>创建人</summary>
        public long CreateUserID { get; set; }
        /// <summary>创建人姓名</summary>
        public string CreateUserName { get; set; }
        /// <summary>创建日期</summary>
        public DateTime CreateDate { get; set; }
        /// <summary>修改人</summary>
        public long UpdateUserID { get; set; }
        /// <summary>修改人姓名</summary>
        public string UpdateUserName { get; set; }
        /// <summary>修改日期</summary>
        public DateTime UpdateDate { get; set; }
    }
}
